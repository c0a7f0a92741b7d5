/*
 * Fills the dragon action buttons with the shop items for one dragon type and refreshes them
 * whenever ITEM_UPDATED arrives. Using an item sends a dragonAct notification with the item name
 * and dragon type. Buying opens an item dialog that can either use the item or buy it and then use
 * it.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class DragonKeepRight : UIPageMediator
{
    public UIImageButton useFire;

    public UIImageButton useRoar;

    public List<DragonActionItem> actionItems;

    string dragonType;

    ShopItemVO[] actions;

    public Vector3 originPos;

    public override string NAME
    {
        get
        {
            return "DragonKeepRightMediator";
        }
    }

    public override void Awake()
    {
        base.Awake();
        // Each action item's buy and use events are wired once, in Awake.
        for (int i = 0; i < actionItems.Count; i++ )
        {
            actionItems[i].buy += BuySkill;
            actionItems[i].use += UseSkill;
        }

    }

    public void Start()
    {
        this.originPos = transform.localPosition;
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> list = base.ListNotificationInterests();
        list.Add("ITEM_UPDATED");
        return list;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "ITEM_UPDATED":
                UpdateActions();
                break;
        }
    }

    public void Show(string dragonType)
    {
        this.dragonType = dragonType;
        UpdateActions();
    }

    /// <summary>
    /// actions[i] goes to actionItems[i], so there must be no more actions than items; any extra
    /// items keep the data they had before.
    /// </summary>
    void UpdateActions()
    {
        actions = (Facade as ApplicationFacade).ItemProxy.GetDragonActions(dragonType);
        for (int i = 0; i < actions.Length; i++)
        {
            actionItems[i].Data = actions[i];
        }
    }

    /// <summary>
    /// Opens the single-item dialog for the chosen skill, passing it both the plain-use and
    /// buy-and-use paths.
    /// </summary>
    void BuySkill(object target, System.EventArgs args)
    {
        var skill = (args as ListItem.ItemEventArgs).body as ShopItemVO;
		ItemDialogArgs dialogArgs = new ItemDialogArgs();
		dialogArgs.title = PrivetorUtilities.DI18n.T("dialogs.title.dragonactions");

		dialogArgs.useHandler = UseSkill;
		dialogArgs.buyAndUseHandler = BuyAndUseSkill;
		dialogArgs.item = skill;

		DialogsProxy.OpenDialog("singleItemUsage", dialogArgs);
    }

    void UseSkill(object target, System.EventArgs args)
    {
        var skill = (args as ListItem.ItemEventArgs).body as ShopItemVO;
        UseSkill(skill);
    }

    void UseSkill(ShopItemVO skill)
    {
        Facade.SendNotification("dragonAct", skill.name, dragonType);
    }

    /// <summary>
    /// Buys one unit through the quick shop; only in the purchase callback is the skill used and
    /// the dialog closed.
    /// </summary>
    void BuyAndUseSkill(ShopItemVO skill)
    {
        playerProxy.BuyItem(skill.name, 
        		skill.tabType, 
        		StoreKitManager.TYPE_QUICK_SHOP,
        		delegate () {  
        			UseSkill(skill);
        			DialogsProxy.CloseCurrentDialog();
        		},
        		1);
    }

	protected DialogsProxy DialogsProxy
	{
		get
		{
			return this.Facade.RetrieveProxy("dialogs") as DialogsProxy;
		}
	}

    protected PlayerProxy playerProxy
    {
        get
        {
            return Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        }
    }

}
