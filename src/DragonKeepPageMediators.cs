/*
 * Connects the dragon keep pages to game proxies through PureMVC mediators: each one takes its
 * view and proxies on register, turns view events into proxy calls or notifications, and refreshes
 * its view when notifications arrive. Feeding is capped at the next level that needs an upgrade
 * item and a tip reports the trimmed amount; buying checks rubies and otherwise requests the
 * payment list; upgrading checks the upgrade item and injury first. UPDATE_DRAGON_FOOD links the
 * feed and stats pages, and the stats page reports its shown level with UPDATE_DRAGON_ATTR.
 */
using UnityEngine;
using System.Collections.Generic;

using PureMVC.Patterns;
using PureMVC.Interfaces;

using System;


/// <summary>
/// Mediator for DragonKeepFeed
/// </summary>
public class DragonKeepFeedMediator : Mediator
{
	DragonFeedProxy dragonFeedProxy;
	DragonKeepFeed dragonKeepFeed;

	public new const string NAME = "dragonKeepFeedMediator";
	
	/// <summary>
	/// The view passed here must be a DragonKeepFeed, since OnRegister casts it and calls into it
	/// without a null check.
	/// </summary>
	public DragonKeepFeedMediator(object viewComponent) : base(NAME, viewComponent){}

    /// <summary>
    /// PostAwake runs before the handlers are attached and the list is seeded, so the view is
    /// prepared before any item event or data reaches it.
    /// </summary>
    public override void OnRegister()
    {
        base.OnRegister();
        dragonFeedProxy = Facade.RetrieveProxy(DragonFeedProxy.NAME) as DragonFeedProxy;
        dragonKeepFeed = ViewComponent as DragonKeepFeed;
        dragonKeepFeed.PostAwake();

        dragonKeepFeed.UseItemHandler = UseItemHandler;
        dragonKeepFeed.BuyItemHandler = BuyItemHandler;

		// init data
		dragonKeepFeed.SeedFoodList(dragonFeedProxy.FoodList, GetShopItems());
    }

    /// <summary>
    /// Bundles and extended foods are used as player items with no level checks; other foods are
    /// refused at max level or at a gated level, and the quantity is trimmed before DragonFeedProxy
    /// feeds the current dragon.
    /// </summary>
    void UseItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        DragonFoodVO dragonFoodVO = e.body as DragonFoodVO;
        if (dragonFoodVO.IsFoodBundle || dragonFoodVO is DragonFoodExVO)
        {
            PlayerProxy playerProxy = Facade.RetrieveProxy(PlayerProxy.NAME) as PlayerProxy;
            playerProxy.UseItem((dragonFoodVO as DragonFoodExVO).itemTemplate.name, null, e.quantity);
            return;
        }


       
        // A CurrentLevel at or above the number of level templates counts as max level, and a
        // toaster replaces the feed.
        if (dragonFeedProxy.CurrentDragon.CurrentLevel >= dragonFeedProxy.CurrentDragon.template.Count)
        {
            ShowToaster(PrivetorUtilities.DI18n.T("toaster.dragonmaxlevel"));
            return;
        }

		// Exp already full while an upgrade item is needed means feeding cannot advance the
		// dragon, so the player is told the level is gated.
		if (dragonFeedProxy.CurrentDragon.CurrentExp == dragonFeedProxy.CurrentDragon.TotalExp 
			&& dragonFeedProxy.CurrentDragon.NeedUpgradeItem)
		{
			
			ShowToaster(PrivetorUtilities.DI18n.T("toaster.dragongatinglevel"));
			return;
		}


        // Can come back lower than requested, or 0 when current exp already covers the break
        // point.
        int foodQuantity = GetFeedQuantity(dragonFoodVO, e.quantity);

        dragonFeedProxy.FeedDragon(dragonFeedProxy.CurrentDragon.ID, dragonFoodVO.template.id, foodQuantity,
            () =>
            {
            });
    }

    /// <summary>
    /// Both branches compare the player's rubies with the food's Price and, when short, request the
    /// payment list tagged "dragonfeed"; extended foods are bought as store items, plain foods one
    /// unit at a time through DragonFeedProxy.
    /// </summary>
    void BuyItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        DragonFoodVO dragonFoodVO = e.body as DragonFoodVO;

        if (dragonFoodVO is DragonFoodExVO)
        {
            if (PlayerProxy.Instance.PlayerVO.rubies >= dragonFoodVO.Price)
            {
                DragonFoodExVO dragonFoodEx = e.body as DragonFoodExVO;
                PlayerProxy playerProxy = Facade.RetrieveProxy(PlayerProxy.NAME) as PlayerProxy;
                playerProxy.BuyItem(dragonFoodEx.itemTemplate.name, dragonFoodEx.itemTemplate.type, StoreKitManager.TYPE_CHROME,
                    () =>
                    {
                        // Sent with no body, which this mediator reads as no price change, so the
                        // feed list is reseeded without popups and the stats page refreshes its
                        // upgrade button.
                        SendNotification("UPDATE_DRAGON_FOOD");
                    });
            }
            else
            {
                OpenPayMent("dragonfeed");
            }
        }
        else
        {
            if (PlayerProxy.Instance.PlayerVO.rubies >= dragonFoodVO.Price)
            {
                dragonFeedProxy.BuyDragonFood(dragonFoodVO.template.id, 1);
                return;
            }
            else
            {
                this.OpenPayMent("dragonfeed");
            }
        }
    }

    private void OpenPayMent(string source)
    {
        SendNotification(NotificationConstants.REQUEST_PAYMENT_LIST, source);
    }


    /// <summary>
    /// Trims a feed so it stops at the next level whose template names an upgrade item. Example:
    /// current level 3, break point 5, levels 4 and 5 with totalExp 100 and 200, CurrentExp 50:
    /// needs is 300 - 50 = 250; with food exp 40 the count is ceil(6.25) = 7; asking for 10 feeds 7
    /// and shows the tip, asking for 5 feeds 5 with no tip.
    /// </summary>
    int GetFeedQuantity(DragonFoodVO food, int quantity)
    {

        int feedQuantity = 0;
        int maxLevel = 0;
        int curLevel = dragonFeedProxy.CurrentDragon.CurrentLevel;

        //find next break point
        foreach (DragonLevelTemplateVO level in dragonFeedProxy.CurrentDragon.template)
        {

            // The first template level above the current one that names an item is the break
            // point; with no such level, maxLevel stays 0 and the requested quantity is fed whole.
            if (!string.IsNullOrEmpty(level.item) &&
                level.level > curLevel)
            {
                maxLevel = level.level;
                break;
            }

        }

        // No gated level ahead, so nothing caps the amount and no tip is shown.
        if (maxLevel == 0)
            return quantity;

        int exps = 0;
        // Each level from curLevel+1 to maxLevel must have a template, because the Find result is
        // read without a null check.
        for (int i = curLevel + 1; i <= maxLevel; i++)
        {
            exps += dragonFeedProxy.CurrentDragon.template
                .Find(vo => vo.level == i).totalExp;

        }

        int needs = exps - dragonFeedProxy.CurrentDragon.CurrentExp;

        if (needs > 0)
        {
            // Multiplying by a float keeps the division fractional, so a partly used last food
            // still counts as one more; integer division would drop it.
            int needCount = UnityEngine.Mathf.CeilToInt(needs * 1.000f / food.template.exp);
            if (needCount > quantity)
            {
                // The requested amount falls short of the break point, so it is fed whole and no
                // tip appears.
                feedQuantity = quantity;
            }
            else
            {
                // At least one food is fed, and the tip reports the trimmed count and the food
                // name.
                feedQuantity = needCount == 0 ? 1 : needCount;
				PopUpTip(feedQuantity, food.Name);
            }
        }

        else
        {
            // Exp already meets the break point, so zero food is requested.
            feedQuantity = 0;
        }
  


        return feedQuantity;
    }

    /// <summary>
    /// Builds an OK-only confirmation whose text takes the count and food name; pressing OK closes
    /// the "confirmation" dialog, then sends JUMP_DRAGON_KEEP_STATS for the keep dialog's mediator.
    /// </summary>
    void PopUpTip(int foodQuantity, string foodName)
    {
        Dictionary<string,object> param = new Dictionary<string,object>();
        param["number"] = foodQuantity;
        param["foodtype"] = foodName;

        string txt = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.maxleveltip", param);
        string title = PrivetorUtilities.DI18n.T("dialogs.title.chatrotator");


        ConfirmationVO confirmData = new ConfirmationVO
            (
                txt,
                title,
                false,
                ConfirmationVO.CONFIRM_BIT,
                PrivetorUtilities.DI18n.T("common.ok"),
                () =>
                {
                    (Facade.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy).CloseDialogByID("confirmation");
                    SendNotification(DragonKeepMediator.JUMP_DRAGON_KEEP_STATS);
                },
                null,
                false,
                false,
                string.Empty,
                null,
                string.Empty
                );

        SendNotification("showConfirmation", confirmData);
    }

    void ShowToaster(string message)
    {
        ToasterProxy toaster = Facade.RetrieveProxy(ToasterProxy.NAME) as ToasterProxy;
        toaster.ShowMessage(message, "toaster_i", false);
    }

	List<DragonFoodVO> GetShopItems()
	{
		return dragonFeedProxy.GetShopItems();
	}

	// interest UPDATE_DRAGON_FOOD..
	public override IList<string> ListNotificationInterests()
	{
		IList<string> notiInterest = base.ListNotificationInterests();

		notiInterest.Add("UPDATE_DRAGON_FOOD");
		return notiInterest;
	}

	// handle UPDATE_DRAGON_FOOD..
	public override void HandleNotification(INotification notification)
	{
		switch (notification.Name)
		{
			case "UPDATE_DRAGON_FOOD":
				// The list is reseeded before any price popups, so the page already shows new
				// prices while they are announced.
				dragonKeepFeed.SeedFoodList(dragonFeedProxy.FoodList, GetShopItems());
			
				// The body is an optional bool flag; null means no price changed.
				bool isDragonFoodPriceChange = (notification.Body != null && (bool)notification.Body);
				if (isDragonFoodPriceChange)
				{
					// One confirmation per food whose PriceChange is set, each naming that food.
					foreach (DragonFoodVO foodVO in dragonFeedProxy.FoodList)
					{
						if (foodVO.PriceChange)
						{
							Dictionary<string, object> param = new Dictionary<string, object>();
							param["itemname"] = foodVO.Name;

							ConfirmationVO confirmationVO = new ConfirmationVO(
								PrivetorUtilities.DI18n.T("dialog.dragonfeed.pricechanged", param),
								string.Empty,
								false,
								ConfirmationVO.CONFIRM_BIT,
								PrivetorUtilities.DI18n.T("common.ok"),
								null);
							ApplicationFacade.Instance.PopupConfirmDialog(confirmationVO);
						}
					}
				}
				break;
		}
	}
}
/// <summary>
/// DragonKeepLevelUp
/// </summary>
public class DragonKeepLevelUpMediator : DialogMediator<DragonKeepLevelUp>
{
    public new const string NAME = "dragonKeepLevelUpMediator";
    DragonKeepProxy dragonKeepProxy;

    /// <summary>
    /// The dialog id "dragon_keep_levelup" given to the base is the same id the OK handler closes.
    /// </summary>
    public DragonKeepLevelUpMediator()
        : base(DragonKeepLevelUpMediator.NAME, "dragon_keep_levelup")
    {

    }


    public override void OnRegister()
    {
        base.OnRegister();

    }

    /// <summary>
    /// request.Data must be a Dictionary&lt;string,long&gt; holding "old", plus "exp" when
    /// NEW_DRAGON_SKILL is on; with the flag off, -1 is passed as the last exp.
    /// </summary>
    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        dragonKeepProxy = Facade.RetrieveProxy(DragonKeepProxy.NAME) as DragonKeepProxy;
        Dictionary<string, long> param = request.Data as Dictionary<string, long>;

        long lastLevel = param["old"];
        long lastExp = ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.NEW_DRAGON_SKILL) ? param["exp"] : -1;

        // The current dragon from DragonKeepProxy is passed alongside the old level and exp.
        DialogContentComponent.UpdateUI(dragonKeepProxy.CurrentDragon, (int)lastLevel, lastExp);
        DialogContentComponent.OnClickOKHander += this.HandleOnClickOKHander;

        (Dialog as PopupDialog).Title = PrivetorUtilities.DI18n.T("common.levelupsuccess");
    }

    void HandleOnClickOKHander(object sender, System.EventArgs e)
    {
        (Facade.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy).CloseDialogByID("dragon_keep_levelup");
    }

    /// <summary>
    /// Adds nothing to the base interests, and HandleDialogNotification below only defers to the
    /// base.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        IList<string> notiInterest = base.ListNotificationInterests();

        return notiInterest;
    }

    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);
    }



}
/// <summary>
/// DragonKeepSkillMediator
/// </summary>
public class DragonKeepSkillMediator : Mediator
{
	public new const string NAME = "dragonKeepSkillMediator";

	public DragonKeepSkillMediator(object viewComponent) : base(NAME, viewComponent){}

    public override void OnRegister()
    {
        base.OnRegister();
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> notiInterest = base.ListNotificationInterests();
        notiInterest.Add("dragonbattleskillchange");  //人龙大战技能改变
        notiInterest.Add("CITY_UPDATED");  //城市科技改变
        notiInterest.Add("dragon_level_up");  //人龙升级改变
        notiInterest.Add("dragonfeedskillupcomplete");  //人龙进食技能改变
		notiInterest.Add("buffjobupdate");
        return notiInterest;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        
		// Both locals hold the same cast of ViewComponent, so every case acts on the one
		// DragonSkills view, and a view of another type leaves them null.
		DragonSkills dragonSkillMain = ViewComponent as DragonSkills;
		
		DragonSkills dragonSkillBattle = ViewComponent as DragonSkills;

        switch (notification.Name)
        {
            // Battle skill and city changes reload battle skill data before redrawing the skill
            // list.
            case "dragonbattleskillchange":  //人龙大战技能改变
			case "CITY_UPDATED":  //城市科技改变

				dragonSkillBattle = ViewComponent as DragonSkills;
                
				if (dragonSkillBattle != null) 
				{
					dragonSkillBattle.dragonBattleSkills.RefreshSkillData();
                    dragonSkillBattle.UpdateSkills();
                }
                break;
                
            // A level-up touches both: battle skill data is reloaded, then the PVP skill and the
            // skill list are redrawn.
            case "dragon_level_up":  //人龙升级改变
                if (dragonSkillBattle != null) 
				{
                    dragonSkillBattle.dragonBattleSkills.RefreshSkillData();
                    dragonSkillBattle.UpdateSkills();
                }
                
                if (dragonSkillMain != null) 
				{
                    dragonSkillMain.UpdatePVPSkill();
                    dragonSkillMain.UpdateSkills();
                }
                break;
            case "dragonfeedskillupcomplete":  //人龙进食技能改变

                if (dragonSkillMain != null) 
				{
					dragonSkillMain.UpdatePVPSkill();
                    dragonSkillMain.UpdateSkills();
                }
                break;              

			case "buffjobupdate":
				// Buff progress is redrawn only while the view reports isShow, which the other
				// cases do not check.
				if(ViewComponent as DragonSkills != null && 
					(ViewComponent as DragonSkills).isShow)
				{
					(ViewComponent as DragonSkills).UpdateBuffProgress();
				}
				break;
        }

    }
}
/// <summary>
/// Mediator  for DragonKeepStats
/// </summary>
public class DragonKeepStatsMediator : Mediator
{

	public new const string NAME = "dragonKeepStatsMediator";

	DragonKeepProxy dragonKeepProxy;
	DragonKeepStats dragonKeepStats;

	public DragonKeepStatsMediator(object viewComponent) : base(NAME, viewComponent){}

    /// <summary>
    /// Called by the View when the Mediator is registered
    /// </summary>
    public override void OnRegister()
    {
        base.OnRegister();
        dragonKeepProxy = Facade.RetrieveProxy(DragonKeepProxy.NAME) as DragonKeepProxy;
        dragonKeepStats = ViewComponent as DragonKeepStats;

        dragonKeepStats.OnClickUpgradeHandler += this.HandleOnClickUpgradeHandler;
		dragonKeepStats.OnUpdateAttrHandler += this.HandleOnUpdateAttrHandler;

    }

	/// <summary>
	/// Reports the level the stats page is showing, so listeners of UPDATE_DRAGON_ATTR can update
	/// for that level.
	/// </summary>
	void HandleOnUpdateAttrHandler (object sender, EventArgs e)
	{
		SendNotification(DragonKeepMediator.UPDATE_DRAGON_ATTR, dragonKeepStats.show_level);
	}


    /// <summary>
    /// Checks run in order: a missing required upgrade item shows a warning and stops; an injured
    /// dragon type shows a warning; only otherwise is DragonKeepProxy asked to upgrade by dragon
    /// ID.
    /// </summary>
    void HandleOnClickUpgradeHandler(object sender, ListItem.ItemEventArgs e)
    {

        DragonDetailsVO dragon = e.body as DragonDetailsVO;

        string itemName = dragon.UpgradeItemName;
        // An empty UpgradeItemName means this upgrade needs no item, so the count check is
        // skipped.
        if (!string.IsNullOrEmpty(itemName))
        {
            int itemNum = PlayerProxy.Instance.PlayerVO.GetItemQuantity(itemName);
            if (itemNum < 1)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                // The item's display name is looked up as "items.<name>.name" before it is placed
                // in the warning text.
                param["item_name"] = PrivetorUtilities.DI18n.T("items." + itemName + ".name");
                ConfirmationVO confirmationVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("dialogs.dragonprofile.notenoughitem", param),
                    PrivetorUtilities.DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT, string.Empty, null);

                SendNotification(ApplicationFacade.SHOW_CONFIRMATION, confirmationVO);

				return;
            }
        }

		if (DragonProxy.Instance.IsDragonInjured(dragon.dragonType))
		{
			ConfirmationVO confirmationVO = new ConfirmationVO(
				PrivetorUtilities.DI18n.T("cannot-enhanced-dragon-for-hurt-dragon"),
				PrivetorUtilities.DI18n.T("common.warning"),
				true,
				ConfirmationVO.CONFIRM_BIT,
				string.Empty, null);

			ApplicationFacade.Instance.SendNotification(ApplicationFacade.SHOW_CONFIRMATION, confirmationVO);
		}
		else
		{
			dragonKeepProxy.UpgradeDragon(dragon.ID);
		}
    }


	public override IList<string> ListNotificationInterests()
	{
		IList<string> notiInterest = base.ListNotificationInterests();
		notiInterest.Add("CITY_UPDATED");  //城市科技等级改变		
		notiInterest.Add("updateDragonArmor");
		notiInterest.Add("dragon_level_up");  //人龙升级改变
		notiInterest.Add("dragonfeedupgradecomplete");  //人龙喂食顺时改变
		notiInterest.Add("UPDATE_DRAGON_FOOD");

		return notiInterest;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		switch (notification.Name)
		{
			case "CITY_UPDATED":
			case "updateDragonArmor":
				// A show_level of 0 or below skips the attribute refresh.
				int level = dragonKeepStats.show_level;
				if(level > 0)
				{
					dragonKeepStats.UpdateAttr(level, dragonKeepProxy.IsNewReam);
				}
				break;
			case "UPDATE_DRAGON_FOOD":
				dragonKeepStats.UpdateBtnUpgrade();
				break;

			case "dragon_level_up":
				// A level-up reloads the whole page from the current dragon rather than just the
				// attributes.
				dragonKeepStats.SetData(dragonKeepProxy.CurrentDragon, dragonKeepProxy.IsNewReam);
				break;

		}
	}
}
