/*
 * Mediates the city status dialog. OnDialogCreated runs once the view exists: it fetches the
 * proxies, wires table data sources, page events and back navigation, and fills every tab. After
 * that, HandleDialogNotification refreshes parts of the dialog on resource, item, buff and
 * heartbeat notifications. Resource rows flow from CityDetail through ResetData into
 * ResourceInfolist and ResourceDetail, and UpdateSummary computes the hourly breakdown for the
 * resource held in info. On the buff tab, clicking a row fills buffInfoItems, and CellOfDetailList
 * renders those shop items followed by queue slot rows. Rows with timers are recorded in
 * shopListItems and shopListSlots so updateTimeD can count them down on each heartbeat, while
 * currentIndex tracks the open top tab to choose the back or close button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

public class CityStatusDialogMediator : DialogMediator<CityStatusDialog>
{
	/// <summary>
	/// Registration name of this mediator, also passed to PlayerProxy.BuyAndUse in
	/// BuyAndUseItemHandler as the source of the purchase.
	/// </summary>
	public const string NAME = "cityStatusDialogMediator";
	/// <summary>
	/// Resource currently selected on the resources tab; null until Boost or
	/// SetResourceInfoAboutTaskAndUpdateItems sets it, so ITEM_UPDATED is ignored and ResetInfo
	/// does nothing until then.
	/// </summary>
	private ResourceItem.ResourceInfo info;
    /// <summary>
    /// Taxes panel of the dialog; it is fetched again from DialogContentComponent before each
    /// SetCityPanelData call.
    /// </summary>
    private FortressOverview fortressOverview;
    /// <summary>
    /// Shop rows for the selected resource, rebuilt by UpdateItems; stays null until the first
    /// selection, which is why GetTotalNum checks it.
    /// </summary>
    private ArrayList shopItems;
    //ruby mine
    private BuffInfoProxy buffInfoProxy;
    /// <summary>
    /// Retrieved in OnDialogCreated; the buff detail handlers use it to buy or use items.
    /// </summary>
    private PlayerProxy playerProxy;
    /// <summary>
    /// Visible shop items of the clicked buff; they fill the first rows of the detail table, and
    /// the queue slot rows come after them.
    /// </summary>
    private ArrayList buffInfoItems = new ArrayList();
    /// <summary>
    /// Used by ResetData to hide resources whose dragon type is still locked, so it must be
    /// retrieved before the first ResetData call.
    /// </summary>
    private DragonProxy dragonProxy;
    //buff det
    private List<BuffInfoVO> infos;
    /// <summary>
    /// Index of the buff row last clicked. A value of 1 selects build queue rows and 0 selects
    /// training queue rows in CellOfDetailList, while any other value adds no queue rows (see
    /// GetDetailTotalNum).
    /// </summary>
    private int clickIndex = 0;
    /// <summary>
    /// Top tab last reported by TopTabPanel.PageOpened; -1 means no tab event has arrived since the
    /// dialog was created.
    /// </summary>
    private int currentIndex = -1;
    /// <summary>
    /// Queue slot of the row most recently matched in CellOfDetailList; each use sets it just
    /// before reading it.
    /// </summary>
    private int currentIndexX = -1;


    /// <summary>
    /// The second argument ties this mediator to the "cityStatusDialog" identifier, the same one
    /// updateTimeD reopens when a timer runs out.
    /// </summary>
    public CityStatusDialogMediator()
        : base(NAME, "cityStatusDialog")
    {}

    #region implement methods

    /// <summary>
    /// Extends the base interests; each name added here must match a case in
    /// HandleDialogNotification or it is received and ignored.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        var list = base.ListNotificationInterests();
        list.Add("RESOURCE_CHANGED");
        list.Add("RESOURCE_RATE_CHANGED");
        list.Add("ITEM_UPDATED");
        //for buff info
        list.Add("buffinfoupdate");
        list.Add("buffjobupdate");
        list.Add("heartBeatCmd");
        return list;
    }

    /// <summary>
    /// The base handler runs first, then the notification name selects which part of the dialog to
    /// refresh.
    /// </summary>
    public override void HandleDialogNotification(PureMVC.Interfaces.INotification notification)
    {
        base.HandleDialogNotification(notification);

        switch (notification.Name)
        {

            // Sent on every heartbeat; it only updates the countdown labels of tracked queue rows.
            case "heartBeatCmd":
                updateTimeD();
                break;
            // Both resource notifications rebuild the resource list, which also refreshes the
            // summary of the selected resource, and then recompute the city panel figures.
            case "RESOURCE_CHANGED":
			case "RESOURCE_RATE_CHANGED":
                this.ResetData();
                fortressOverview = DialogContentComponent.Taxes;
				fortressOverview.SetCityPanelData(GetCityPanelData());
				break;
			// Rebuilds the shop rows only when a resource is selected.
			case "ITEM_UPDATED":
				if(info!=null)
					UpdateItems(info);
                break;
            //for ruby mine
            case "buffinfoupdate":
                // Skipped while the dialog content does not exist. Otherwise the list is
                // re-filtered from the proxy and the buff tab returns to its list page.
                if(DialogContentComponent != null)
                {
                    this.UpdateInfo(buffInfoProxy.GetBoosts());
                    ((SliderSwapPanel)DialogContentComponent.Buffs).OpenPageAt(0, this.infos);
                    this.DialogContentComponent.Buffs.tableView.ReloadData();
                }
               
                break;
            //for buff info
            case "buffjobupdate":

                // Only a body that converts to true triggers the update. The progress bars are
                // refreshed in place without reloading the table.
                if (DialogContentComponent != null 
                    && notification.Body != null && Convert.ToBoolean(notification.Body)
                    && DialogContentComponent.Buffs != null && buffInfoProxy != null)
                {
                    DialogContentComponent.Buffs.UpateProgress(buffInfoProxy.GetBoosts());
                }
                    
                break;
            default:
                break;
        }
    }
    #endregion

    #region implement methods

    /// <summary>
    /// Walks ResourceType.RESOURCE_LIST in order and builds one ResourceInfo per resource, using
    /// CityDetail rates and owned amounts, then hands the list to ResourceDetail. Example: a key
    /// present in DRAGON_RESOUCES whose dragon is locked is absent from both datalist and
    /// ResourceInfolist.
    /// </summary>
    protected void ResetData()
    {
        List<object> datalist = new List<object>();
        // The list is cleared and rebuilt on every call; the chosen resource's info is replaced by
        // its new one (ResetInfo), which rewrites the summary.
        ResourceInfolist.Clear();
        // Maps a resource key to the dragon type that gates it; keys missing from this map are
        // always listed.
        Dictionary<string, string> dic = ResourceType.DRAGON_RESOUCES;
        foreach(string key in ResourceType.RESOURCE_LIST)
        {
            ResourceItem.ResourceInfo resInfo = new ResourceItem.ResourceInfo();

            if(dic.ContainsKey(key))
            {
                string dragonType = dic[key];
                if(!dragonProxy.IsDragonUnlocked(dragonType))
                {
                    continue;
                }
            }

            // Indexing throws KeyNotFoundException if resource_rates or resources lacks the key.
            resInfo.rate = CityDetail.resource_rates[key];

            // Gold's rate dictionary loses its unit_consumption entry here; the gold branch of
            // UpdateSummary never reads that key.
            if(key == "gold" && resInfo.rate.ContainsKey("unit_consumption"))
            {
                resInfo.rate.Remove("unit_consumption");
            }
            
            resInfo.owned = CityDetail.resources[key];
            resInfo.type = key;
            resInfo.name = key;
            resInfo.image = key;
            datalist.Add(resInfo);

            // Added before ResetInfo so the list and the summary describe the same ResourceInfo
            // instance.
            ResourceInfolist.Add(resInfo); 
            ResetInfo(resInfo);
        }

        // ResourceDetail must be non-null here; BackHome and the resource notifications are the
        // callers.
        ResourceDetail.SetResourceInfo(datalist);
    }

    /// <summary>
    /// Linear search by name where the first match wins. When nothing matches, it returns a new,
    /// empty ResourceInfo rather than null.
    /// </summary>
    public ResourceItem.ResourceInfo GetResourceInfoByName(string name)
    {
        ResourceItem.ResourceInfo res = new ResourceItem.ResourceInfo();
        for (int i = 0; i < ResourceInfolist.Count; i++)
        {
            if (name == ResourceInfolist[i].name)
            {
                res = ResourceInfolist[i];
                break;
            }
        }

        return res;
    }

    /// <summary>
    /// Swaps in the rebuilt entry only when the selected resource has the same type, so the summary
    /// follows the fresh rates without changing the selection.
    /// </summary>
    private void ResetInfo(ResourceItem.ResourceInfo resInfo)
    {
        if (info != null && info.type == resInfo.type)
        {
            info = resInfo;
            UpdateSummary(resInfo);
        }
    }

    /// <summary>
    /// Looks up cityProxy through the facade on every access, with no caching.
    /// </summary>
    protected CityDetail CityDetail
    {
        get
        {
            CityProxy city_proxy = (CityProxy)Facade.RetrieveProxy("cityProxy");
            return city_proxy.City;
        }
    }

    public override void OnRegister()
    {
        base.OnRegister();
    }
    #endregion


	/**
	 * 资源部分
	 * */
	public ResourceDetail ResourceDetail
	{
		// Null until the dialog content exists; OnDialogCreated returns early in that case.
		get
		{
			if(DialogContentComponent != null)
				return DialogContentComponent.Resources;
			return null; 
		}
	}
	
	/// <summary>
	/// Same result as Boost, but callable with a ResourceInfo directly instead of event arguments.
	/// </summary>
	public void SetResourceInfoAboutTaskAndUpdateItems(ResourceItem.ResourceInfo resourceInfo)
	{
		this.info = resourceInfo;

		UpdateItems(info);
	}

    /// <summary>
    /// Rebuilt from scratch by ResetData; GetResourceInfoByName searches it.
    /// </summary>
    List<ResourceItem.ResourceInfo> ResourceInfolist = new List<ResourceItem.ResourceInfo>();
    /// <summary>
    /// Detail rows whose timers updateTimeD refreshes. It is cleared on each buff click, and a row
    /// is dropped again whenever its cell is reused.
    /// </summary>
    private List<ShopListItem> shopListItems = new List<ShopListItem>();
    /// <summary>
    /// Queue slot of each row in shopListItems, passed to rubymineProxy.TimeLeft; entries are added
    /// and removed together with that list.
    /// </summary>
    private Dictionary<ShopListItem, int> shopListSlots = new Dictionary<ShopListItem, int>();
    /// <summary>
    /// Inserted between each label and its number in UpdateSummary.
    /// </summary>
    private string SepreateStr = ": [fde2ac]";

    /// <summary>
    /// Resolved when the mediator is constructed, unlike the other proxies, which are fetched in
    /// OnDialogCreated.
    /// </summary>
    RubymineProxy rubymineProxy = ApplicationFacade.Instance.RetrieveProxy("RubymineProxy") as RubymineProxy;

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        // NOTE Cannot move this to HandleDialogNotification. Dialog is still not instantiated there.
        base.OnDialogCreated(request);

        // Without the resources component nothing is wired and the proxies stay unset.
        if(this.ResourceDetail == null)
            return;

        //加成
        buffInfoProxy = Facade.RetrieveProxy("buffinfProxy") as BuffInfoProxy;
        // Both proxies are needed before BackHome below, because ResetData calls
        // dragonProxy.IsDragonUnlocked.
        playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        this.dragonProxy = Facade.RetrieveProxy("DragonProxy") as DragonProxy;

        // Resets tab tracking so the first TopTabPanel event sets the buttons.
        this.currentIndex = -1;

        // Wires the resource panel callbacks before BackHome, which reloads the table through
        // them.
        this.ResourceDetail.clickHandler = Boost;
        this.ResourceDetail.swapPanel.tableView.itemForRowAtIndexPath = CellOfList;
        this.ResourceDetail.swapPanel.tableView.numOfRows = GetTotalNum;
        this.ResourceDetail.swapPanel.BackHomeHandler += this.BackHome;
        this.BackHome();

        // On the resource tab, or before any tab event, page 1 of the resource panel (the shop
        // page) gets a back button and every other page gets a close button.
        ResourceDetail.swapPanel.PageOpened += delegate(object sender, UIPageDataContainer.PageOpenedEventArgs e)
        {
            if (currentIndex == 0 || currentIndex == -1)
            {
                ((MainDialog)this.Dialog).HasGoBackButton = this.ResourceDetail.swapPanel.CurrentPageIndex == 1;
                ((MainDialog)this.Dialog).HasCloseButton = this.ResourceDetail.swapPanel.CurrentPageIndex != 1;
            }
        };

        // Fills the taxes panel from current city population and tax figures.
        this.fortressOverview = DialogContentComponent.Taxes;
        fortressOverview.SetCityPanelData(this.GetCityPanelData());

        // The buff detail table reads buffInfoItems and clickIndex through these two callbacks.
        this.DialogContentComponent.Buffs.buffinfoDetails.tableView.itemForRowAtIndexPath = this.CellOfDetailList;
        this.DialogContentComponent.Buffs.buffinfoDetails.tableView.numOfRows = this.GetDetailTotalNum;

        buffInfoProxy.isUpdate = false;

        // Calls ReSetBoost only when HasBootsBuff is false and HasNewBootsBuff reports true.
        if(!buffInfoProxy.HasBootsBuff && buffInfoProxy.HasNewBootsBuff())
        {
            buffInfoProxy.ReSetBoost();
        }

        List<BuffInfoVO> buffs = buffInfoProxy.GetBoosts();

        // These three types go to UpdateDragonBuff; UpdateInfo removes the same three types, so
        // they never appear as rows.
        for(int i = 0;i<buffs.Count;i++)
        {
            if(buffs[i].type == "dragon_attack" || buffs[i].type == "dragon_defense" || buffs[i].type == "population")
            {
                buffInfoProxy.UpdateDragonBuff(buffs[i]);
            }
        }

        // Builds infos before the buff tab opens its list page with it.
        this.UpdateInfo(buffs);

        ((SliderSwapPanel)DialogContentComponent.Buffs).OpenPageAt(0, this.infos);
        this.DialogContentComponent.Buffs.tableView.ReloadData();

        ((MainDialog)this.Dialog).GoBack += delegate (object sender, System.EventArgs e)
         {

         };

        // Acts only on the buff tab: the detail page (1) shows back, and the list page (0) shows
        // close.
        DialogContentComponent.Buffs.PageOpened += delegate (object sender, UIPageDataContainer.PageOpenedEventArgs e)
        {
            if (currentIndex == 2)
             {
                 ((MainDialog)this.Dialog).HasGoBackButton = this.DialogContentComponent.Buffs.CurrentPageIndex == 1;
                 ((MainDialog)this.Dialog).HasCloseButton = this.DialogContentComponent.Buffs.CurrentPageIndex == 0;
             }
         };

         ((MainDialog)this.Dialog).GoBack += delegate (object sender, System.EventArgs e)
         {
             // Back on the resource tab steps to the previous page of its panel. On the buff
             // detail page it rebuilds infos from the proxy and returns to the list, and it does
             // nothing on tab 1.
             if (DialogContentComponent.TopTabPanel.CurrentPageIndex == 0)
             {
                 ResourceDetail.swapPanel.OpenPreviousPage();
             }
             else if (DialogContentComponent.TopTabPanel.CurrentPageIndex == 2)
             {
                 if (DialogContentComponent.Buffs.CurrentPageIndex == 1)
                 {
                     this.UpdateInfo(buffInfoProxy.GetBoosts());
                     ((SliderSwapPanel)DialogContentComponent.Buffs).OpenPageAt(0, this.infos);
                     this.DialogContentComponent.Buffs.tableView.ReloadData();
                 } 
             }
         };

         // A change of tab resets the buttons to close-only. Entering tab 0 returns its panel to
         // home, which rebuilds the resource data. Entering tab 2 reopens the list page with the
         // existing infos, without re-filtering.
         DialogContentComponent.TopTabPanel.PageOpened += delegate (object sender, UIPageDataContainer.PageOpenedEventArgs e)
         {
             if (currentIndex != e.PageIndex)
             {
                 currentIndex = e.PageIndex;
                 ((MainDialog)this.Dialog).HasGoBackButton = false;
                 ((MainDialog)this.Dialog).HasCloseButton = true;
             }

             if (currentIndex == 0)
             {
                 if (ResourceDetail.swapPanel.CurrentPageIndex != 0)
                 {
                     BackHome();
                 }
             }
             if (currentIndex == 2)
             {
                 if (DialogContentComponent.Buffs.CurrentPageIndex != 0)
                 {
                     ((SliderSwapPanel)DialogContentComponent.Buffs).OpenPageAt(0, this.infos);
                 }
             }
         };



        // The buff list table reads infos through these callbacks, so infos must be set before it
        // asks for rows.
        DialogContentComponent.Buffs.tableView.itemForRowAtIndexPath = CellOfBuffList;
        DialogContentComponent.Buffs.tableView.numOfRows = GetBuffTotalNum;
    }

    #region buff info
    /// <summary>
    /// Opens top tab 1, which sits between the resource tab (0) and the buff tab (2).
    /// </summary>
    public void DialogContentOpenTaxPanel()
    {
        DialogContentComponent.TopTabPanel.OpenPageAt(1, null);
    }

    /// <summary>
    /// FindAll returns a new list, so infos does not share its list with the proxy. Example: boosts
    /// typed build_queue, dragon_attack and troop_train leave build_queue and troop_train.
    /// </summary>
    void UpdateInfo(List<BuffInfoVO> buffs)
    {
        this.infos = buffs.FindAll(delegate (BuffInfoVO buff) {
            return buff.type != "dragon_attack" && buff.type != "dragon_defense" && buff.type != "population";
            });
    }

    /// <summary>
    /// Buys and uses in one step, tagged with NAME and TYPE_BUFF; the resource tab handlers pass
    /// TYPE_RES instead.
    /// </summary>
    void BuyAndUseItemHandler(object sender, System.EventArgs e)
    {
        ListItem.ItemEventArgs eventArgs = e as ListItem.ItemEventArgs;
        ShopItemVO shopItemVO = eventArgs.body as ShopItemVO;
        playerProxy.BuyAndUse(shopItemVO.name, NAME, StoreKitManager.TYPE_BUFF);
    }

    /// <summary>
    /// Uses an item the player already owns, identified by its shop name.
    /// </summary>
    void UseItemHandler(object sender, System.EventArgs e)
    {
        ListItem.ItemEventArgs eventArgs = e as ListItem.ItemEventArgs;
        ShopItemVO shopItemVO = eventArgs.body as ShopItemVO;
        playerProxy.UseItem(shopItemVO.name);
    }

    /// <summary>
    /// Closes this dialog first, then opens rubymine_dialog unless its identifier is already open.
    /// </summary>
    void GoToRubyMinePanel(object sender, System.EventArgs e)
    {
        this.CloseCurrentDialog();
        DialogsProxy dp = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;

        if (dp.OpenedDialogIdentifiers.Contains("rubymine_dialog"))
        {
            return;
        }

        dp.OpenDialog("rubymine_dialog");
    }

    /// <summary>
    /// Rows with canClick false do nothing. Otherwise all three collections are cleared so no timer
    /// row from the previous buff keeps being updated. buffInfo.index selects the queue rows, and
    /// only sub-items that ItemProxy marks visible are kept.
    /// </summary>
    private void HandleItemClickHandler(object sender, ListItem.ItemEventArgs e)
    {
        BuffInfoVO buffInfo = e.body as BuffInfoVO;

        if (buffInfo.canClick == false)
            return;
        this.buffInfoItems.Clear();
        shopListItems.Clear();
        shopListSlots.Clear();
        clickIndex = buffInfo.index;
        List<string> subItems = buffInfo.subItems;

        for (int i = 0; i < subItems.Count; i++)
        {
            ShopItemVO shopItem = ItemProxy.getInstance().GetShopItemByName(subItems[i], string.Empty, true);

            if(ItemProxy.getInstance().CheckVisible(shopItem))
            {
                this.buffInfoItems.Add(shopItem);
            }
        }

        // The no-message label follows the shop items alone; for clickIndex 0 or 1 the queue rows
        // rendered during the reload hide it again.
        if (this.buffInfoItems.Count > 0)
        {
            DialogContentComponent.Buffs.buffinfoDetails.lblNoMessage.gameObject.SetActive(false);
        }
        else
        {
            DialogContentComponent.Buffs.buffinfoDetails.lblNoMessage.gameObject.SetActive(true);
        }

        // Reloads before switching pages so the detail page opens with the new rows.
        this.DialogContentComponent.Buffs.buffinfoDetails.tableView.ReloadData();
        ((SliderSwapPanel)DialogContentComponent.Buffs).OpenPageAt(1, buffInfo);
    }

    /// <summary>
    /// Renders one row of the buff detail table. Rows below buffInfoItems.Count show shop items,
    /// and the rows after them show queue slots: build queue for clickIndex 1, training queue for
    /// clickIndex 0. Each call first strips any queue state a reused cell may carry, then rebuilds
    /// the row from rubymineProxy data.
    /// </summary>
    private ListItem CellOfDetailList(TableView tableView, int index)
    {

        ShopListItem item = tableView.DequeueReusableItem(ShopListItem.TypeName) as ShopListItem;

        // Only new cells subscribe the buy and use handlers, so a reused cell never gets a second
        // subscription.
        if (item == null)
        {
            item = tableView.CreatNewItem(DialogContentComponent.Buffs.buffinfoDetails.itemTemplate) as ShopListItem;
            item.BuyAndUseItemHandler += BuyAndUseItemHandler;
            item.UseItemHandler += UseItemHandler;
        }

        // A shop item row; indices past the shop items are left to the queue code below.
        if (index >= 0 && index < this.buffInfoItems.Count)
        {
            item.gameObject.SetActive (true);
            item.Data = this.buffInfoItems[index];
            item.UpdateContent();
        }
            
        // Reset of a reused cell: hides its timer, drops the ruby mine handler and its timer
        // registration, so a row never keeps a slot from its previous use.
        item.TimerGroup.SetActive(false);
        item.BuyItemHandler -= GoToRubyMinePanel;
        shopListItems.Remove(item);
        shopListSlots.Remove(item);

        // Guarantees a list for the Count checks below; when it was null, CurrentRubyMine is
        // cleared as well.
        if (rubymineProxy.CurrentMineLevels == null)
        {
            rubymineProxy.CurrentMineLevels = new List<int>();
            rubymineProxy.CurrentRubyMine = null;
        }
        // Build queue rows: index is rebased to the slot number. Example: with 2 shop items, row 3
        // becomes slot 1.
        if (clickIndex == 1 && index >= buffInfoItems.Count)
        {
            index -= buffInfoItems.Count;
            if (rubymineProxy.CurrentMineLevels.Count > 0 && rubymineProxy.CurrentMineLevels != null)
            {
                // Iterations that do not match apply the inactive layout and continue, and a later
                // match overwrites it and breaks. If no level matches, the last iteration's
                // inactive layout remains.
                for (int i = 0; i < rubymineProxy.CurrentMineLevels.Count; i++)
                {
                    // For build queue rows index has been rebased past the shop items, so it is
                    // the slot number. Slot 0 reads the items.buildingqueue1.name title.
                    if(index == rubymineProxy.CurrentMineLevels[i])
                    {
                        // A matched slot is registered with its number so updateTimeD can count it
                        // down while its timer is active.
                        shopListItems.Add(item);
                        this.currentIndexX = index;
                        shopListSlots[item] = this.currentIndexX;
                        item.buyAndUseButton.transform.gameObject.SetActive(false);
                        item.gemGroup.transform.gameObject.SetActive(false);
                        item.saleIco.transform.gameObject.SetActive(false);
                        item.useButton.transform.gameObject.SetActive(false);
                        item.ownedLabel.transform.gameObject.SetActive(false);
                        item.buyButton.transform.gameObject.SetActive(false);
                        item.buyButtonlbl.text = PrivetorUtilities.DI18n.T("infobar.name.goto ");
                        DialogContentComponent.Buffs.buffinfoDetails.lblNoMessage.gameObject.SetActive(false);
                        item.image.spriteName = "buildqueue";
                        item.title.text = PrivetorUtilities.DI18n.T("items.buildingqueue" + (index + 1) + ".name");
                        item.description.text = PrivetorUtilities.DI18n.T("items.buildingqueue_open.desc");
                        item.BuyItemHandler -= GoToRubyMinePanel;
                        item.BuyItemHandler += GoToRubyMinePanel;
                        // Slots above 0 always show the timer. TimeLeft acts as an end time:
                        // TimeLeft minus CurrentServerTime plus 3 is the seconds left, as in
                        // updateTimeD. Example: with CurrentServerTime 1000, a TimeLeft of 1500 is
                        // below 1000 + 2678400, so the timer shows; 3001000 is not, so the buy
                        // button and build_queue_desc show.
                        if (index > 0)
                        {
                            item.TimerGroup.SetActive(true);
                        }
                        else if (rubymineProxy.TimeLeft(this.currentIndexX) < 0)
                        {
                            item.TimerGroup.SetActive(false);
                            item.buyButton.transform.gameObject.SetActive(false);
                            item.description.text = PrivetorUtilities.DI18n.T("items.buildingqueue_open.desc");
                        }
                        else if (rubymineProxy.TimeLeft(this.currentIndexX) < ApplicationVO.CurrentServerTime + 2678400)
                        {
                            item.TimerGroup.SetActive(true);
                        }
                        else
                        {
                            item.buyButton.transform.gameObject.SetActive(true);
                            if(rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                            {
                                item.buyButton.transform.gameObject.SetActive(false);
                            }

                            item.description.text = PrivetorUtilities.DI18n.T("buff-build_queue_desc");
                        }

                        // Expiry test. Example: with CurrentServerTime 1000, TimeLeft 990 gives
                        // 990 - 1000 + 3 = -7, so the slot has ended. A negative TimeLeft also
                        // passes this test whenever CurrentServerTime is at least 3, and then the
                        // close text and buy button here replace what the slot 0 branch set.
                        if (rubymineProxy.TimeLeft(this.currentIndexX) - ApplicationVO.CurrentServerTime + 3 <= 0)
                        {
                            if (rubymineProxy.TimeLeft(this.currentIndexX) < 0)
                            {
                                item.TimerGroup.SetActive(false);
                                item.buyButton.transform.gameObject.SetActive(true);

                                if (rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                                {
                                    item.buyButton.transform.gameObject.SetActive(false);
                                }
                                item.description.text = PrivetorUtilities.DI18n.T("items.buildingqueue_close.desc"); 
                            }
                            else
                            {
                                item.buyButton.transform.gameObject.SetActive(true);
                                if (rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                                {
                                    item.buyButton.transform.gameObject.SetActive(false);
                                }
                                item.buyButtonlbl.text = PrivetorUtilities.DI18n.T("infobar.name.goto ");
                                DialogContentComponent.Buffs.buffinfoDetails.lblNoMessage.gameObject.SetActive(false);
                                item.TimerGroup.SetActive(false);
                                item.image.spriteName = "buildqueue";
                                item.title.text = PrivetorUtilities.DI18n.T("items.buildingqueue" + (index + 1) + ".name");
                                item.description.text = PrivetorUtilities.DI18n.T("items.buildingqueue_close.desc");
                                item.BuyItemHandler -= GoToRubyMinePanel;
                                item.BuyItemHandler += GoToRubyMinePanel;
                            }

                        }
                        break;

                    }
                    // Inactive layout for a slot that does not match this level: a goto button
                    // leading to GoToRubyMinePanel. The button is hidden when no levels exist and
                    // the ruby mine feature is off.
                    item.buyAndUseButton.transform.gameObject.SetActive(false);
                    item.gemGroup.transform.gameObject.SetActive(false);
                    item.saleIco.transform.gameObject.SetActive(false);
                    item.useButton.transform.gameObject.SetActive(false);
                    item.ownedLabel.transform.gameObject.SetActive(false);
                    item.buyButton.transform.gameObject.SetActive(true);
                    if (rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                    {
                        item.buyButton.transform.gameObject.SetActive(false);
                    }
                    item.buyButtonlbl.text = PrivetorUtilities.DI18n.T("infobar.name.goto ");
                    DialogContentComponent.Buffs.buffinfoDetails.lblNoMessage.gameObject.SetActive(false);
                    item.image.spriteName = "buildqueue";
                    item.title.text = PrivetorUtilities.DI18n.T("items.buildingqueue" + (index + 1) + ".name");
                    item.description.text = PrivetorUtilities.DI18n.T("buff-build_queue_desc");
                    item.BuyItemHandler -= GoToRubyMinePanel;
                    item.BuyItemHandler += GoToRubyMinePanel;

                    // Slot 0 with a negative TimeLeft gets the open description and no buy button.
                    if (index== 0 && rubymineProxy.TimeLeft(index) < 0)
                    {
                        item.TimerGroup.SetActive(false);
                        item.buyButton.transform.gameObject.SetActive(false);
                        item.description.text = PrivetorUtilities.DI18n.T("items.buildingqueue_open.desc");
                    }
                }
            }
            else
            {
                // No mine levels: every queue row gets the inactive layout. The handler was
                // already removed at the top of this method, so += leaves a single subscription.
                item.buyAndUseButton.transform.gameObject.SetActive(false);
                item.gemGroup.transform.gameObject.SetActive(false);
                item.saleIco.transform.gameObject.SetActive(false);
                item.useButton.transform.gameObject.SetActive(false);
                item.ownedLabel.transform.gameObject.SetActive(false);
                item.buyButton.transform.gameObject.SetActive(true);
                if (rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                {
                    item.buyButton.transform.gameObject.SetActive(false);
                }
                item.buyButtonlbl.text = PrivetorUtilities.DI18n.T("infobar.name.goto ");
                DialogContentComponent.Buffs.buffinfoDetails.lblNoMessage.gameObject.SetActive(false);
                item.image.spriteName = "buildqueue";
                item.title.text = PrivetorUtilities.DI18n.T("items.buildingqueue" + (index + 1) + ".name");
                item.description.text = PrivetorUtilities.DI18n.T("buff-build_queue_desc");
                item.BuyItemHandler += GoToRubyMinePanel;

                if (index == 0 && rubymineProxy.TimeLeft(index) < 0)
                {
                    item.TimerGroup.SetActive(false);
                    item.buyButton.transform.gameObject.SetActive(false);
                    item.description.text = PrivetorUtilities.DI18n.T("items.buildingqueue_open.desc");
                }
            }
        }
        // Training queue rows: unlike the build queue, index is not rebased first and is compared
        // against level + buffInfoItems.Count. Example: with 2 shop items and a level of 1, row 3
        // matches slot 1 and gets the items.trainingqueue2.name title.
        if (clickIndex == 0)
        {
            if (rubymineProxy.CurrentMineLevels.Count > 0 && rubymineProxy.CurrentMineLevels != null)
            {
                for (int i = 0; i < rubymineProxy.CurrentMineLevels.Count; i++)
                {
                    if (buffInfoItems.Count > 0)
                    {
                        // Shop item rows keep the content set above and skip every level.
                        if (index<buffInfoItems.Count)
                        {
                            continue;
                        }
                        if (index  == rubymineProxy.CurrentMineLevels[i] + buffInfoItems.Count)
                        {
                            shopListItems.Add(item);
                            this.currentIndexX = index - buffInfoItems.Count;
                            shopListSlots[item] = this.currentIndexX;
                            item.buyAndUseButton.transform.gameObject.SetActive(false);
                            item.gemGroup.transform.gameObject.SetActive(false);
                            item.saleIco.transform.gameObject.SetActive(false);
                            item.useButton.transform.gameObject.SetActive(false);
                            item.ownedLabel.transform.gameObject.SetActive(false);
                            item.buyButton.transform.gameObject.SetActive(false);
                            item.buyButtonlbl.text = PrivetorUtilities.DI18n.T("infobar.name.goto ");
                            DialogContentComponent.Buffs.buffinfoDetails.lblNoMessage.gameObject.SetActive(false);
                            item.image.spriteName = "trainningqueue";
                            item.title.text = PrivetorUtilities.DI18n.T("items.trainingqueue" + (this.currentIndexX + 1) + ".name");
                            item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_open.desc");
                            item.BuyItemHandler -= GoToRubyMinePanel;
                            item.BuyItemHandler += GoToRubyMinePanel;
                            // Same timer rules as the build queue branch, applied to the rebased
                            // slot in currentIndexX.
                            if (this.currentIndexX > 0)
                            {
                                item.TimerGroup.SetActive(true);
                            }
                            else if (rubymineProxy.TimeLeft(this.currentIndexX) < 0)
                            {
                                item.TimerGroup.SetActive(false);
                                item.buyButton.transform.gameObject.SetActive(false);
                                item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_open.desc");
                            }
                            else if (rubymineProxy.TimeLeft(this.currentIndexX) < ApplicationVO.CurrentServerTime + 2678400)
                            {
                                item.TimerGroup.SetActive(true);
                            }
                            else
                            {
                                item.buyButton.transform.gameObject.SetActive(true);
                                if (rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                                {
                                    item.buyButton.transform.gameObject.SetActive(false);
                                }
                                item.description.text = PrivetorUtilities.DI18n.T("items.buildingqueue_close.desc");
                            }

                            // Expiry test on the same slot as currentIndexX, written out as index
                            // - buffInfoItems.Count.
                            if (rubymineProxy.TimeLeft(index - buffInfoItems.Count) - ApplicationVO.CurrentServerTime + 3 <= 0)
                            {
                                if (rubymineProxy.TimeLeft(this.currentIndexX) < 0)
                                {
                                    item.TimerGroup.SetActive(false);
                                    item.buyButton.transform.gameObject.SetActive(true);

                                    if (rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                                    {
                                        item.buyButton.transform.gameObject.SetActive(false);
                                    }
                                    item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_close.desc");
                                }
                                else
                                {
                                    item.buyButton.transform.gameObject.SetActive(true);
                                    if (rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                                    {
                                        item.buyButton.transform.gameObject.SetActive(false);
                                    }
                                    item.buyButtonlbl.text = PrivetorUtilities.DI18n.T("infobar.name.goto ");
                                    DialogContentComponent.Buffs.buffinfoDetails.lblNoMessage.gameObject.SetActive(false);
                                    item.TimerGroup.SetActive(false);
                                    item.image.spriteName = "trainningqueue";
                                    item.title.text = PrivetorUtilities.DI18n.T("items.trainingqueue" + (index - buffInfoItems.Count + 1) + ".name");
                                    item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_close.desc");
                                    item.BuyItemHandler -= GoToRubyMinePanel;
                                    item.BuyItemHandler += GoToRubyMinePanel;
                                }
                                    
                            }
                            break;
                        }
                        else
                        {
                            item.buyAndUseButton.transform.gameObject.SetActive(false);
                            item.gemGroup.transform.gameObject.SetActive(false);
                            item.saleIco.transform.gameObject.SetActive(false);
                            item.useButton.transform.gameObject.SetActive(false);
                            item.ownedLabel.transform.gameObject.SetActive(false);
                            item.buyButton.transform.gameObject.SetActive(true);
                            if (rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                            {
                                item.buyButton.transform.gameObject.SetActive(false);
                            }
                            item.buyButtonlbl.text = PrivetorUtilities.DI18n.T("infobar.name.goto ");
                            DialogContentComponent.Buffs.buffinfoDetails.lblNoMessage.gameObject.SetActive(false);
                            item.image.spriteName = "trainningqueue";
                            item.title.text = PrivetorUtilities.DI18n.T("items.trainingqueue" + (index - buffInfoItems.Count + 1) + ".name");
                            item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_close.desc");
                            item.BuyItemHandler -= GoToRubyMinePanel;
                            item.BuyItemHandler += GoToRubyMinePanel;
                            // Row buffInfoItems.Count is slot 0, which is why this test uses
                            // TimeLeft(0).
                            if ((index == buffInfoItems.Count && rubymineProxy.TimeLeft(0) < 0))
                            {
                                item.TimerGroup.SetActive(false);
                                item.buyButton.transform.gameObject.SetActive(false);
                                item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_open.desc");
                            }
                        }

                    }
                    else
                    {
                        // Without shop items the row index is the slot number itself.
                        if (index == rubymineProxy.CurrentMineLevels[i])
                        {
                            shopListItems.Add(item);
                            this.currentIndexX = index;
                            shopListSlots[item] = this.currentIndexX;
                            item.buyAndUseButton.transform.gameObject.SetActive(false);
                            item.gemGroup.transform.gameObject.SetActive(false);
                            item.saleIco.transform.gameObject.SetActive(false);
                            item.useButton.transform.gameObject.SetActive(false);
                            item.ownedLabel.transform.gameObject.SetActive(false);
                            item.buyButton.transform.gameObject.SetActive(false);
                            item.buyButtonlbl.text = PrivetorUtilities.DI18n.T("infobar.name.goto ");
                            DialogContentComponent.Buffs.buffinfoDetails.lblNoMessage.gameObject.SetActive(false);
                            item.image.spriteName = "trainningqueue";
                            item.title.text = PrivetorUtilities.DI18n.T("items.trainingqueue" + (index + 1) + ".name");
                            item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_open.desc");
                            item.BuyItemHandler -= GoToRubyMinePanel;
                            item.BuyItemHandler += GoToRubyMinePanel;
                            if (index > 0)
                            {
                                item.TimerGroup.SetActive(true);
                            }
                            else if (rubymineProxy.TimeLeft(this.currentIndexX) < 0)
                            {
                                item.TimerGroup.SetActive(false);
                                item.buyButton.transform.gameObject.SetActive(true);
                                if (rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                                {
                                    item.buyButton.transform.gameObject.SetActive(false);
                                }
                                item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_open.desc");
                            }
                            else if (rubymineProxy.TimeLeft(this.currentIndexX) < ApplicationVO.CurrentServerTime + 2678400)
                            {
                                item.TimerGroup.SetActive(true);
                            }
                            else
                            {
                                item.buyButton.transform.gameObject.SetActive(true);
                                if (rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                                {
                                    item.buyButton.transform.gameObject.SetActive(false);
                                }
                                item.description.text = PrivetorUtilities.DI18n.T("items.buildingqueue_close.desc");
                            }
                            if (rubymineProxy.TimeLeft(index) - ApplicationVO.CurrentServerTime + 3<= 0)
                            {
                                if (rubymineProxy.TimeLeft(this.currentIndexX) < 0)
                                {
                                    item.TimerGroup.SetActive(false);
                                    item.buyButton.transform.gameObject.SetActive(true);

                                    if (rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                                    {
                                        item.buyButton.transform.gameObject.SetActive(false);
                                    }
                                    item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_close.desc");

                                }
                                else
                                {
                                    item.buyButton.transform.gameObject.SetActive(true);
                                    if (rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                                    {
                                        item.buyButton.transform.gameObject.SetActive(false);
                                    }
                                    item.buyButtonlbl.text = PrivetorUtilities.DI18n.T("infobar.name.goto ");
                                    DialogContentComponent.Buffs.buffinfoDetails.lblNoMessage.gameObject.SetActive(false);
                                    item.TimerGroup.SetActive(false);
                                    item.image.spriteName = "trainningqueue";
                                    item.title.text = PrivetorUtilities.DI18n.T("items.trainingqueue" + (index + 1) + ".name");
                                    item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_close.desc");
                                    item.BuyItemHandler -= GoToRubyMinePanel;
                                    item.BuyItemHandler += GoToRubyMinePanel;
                                }

                                  
                            }
                            break;

                        }
                        item.buyAndUseButton.transform.gameObject.SetActive(false);
                        item.gemGroup.transform.gameObject.SetActive(false);
                        item.saleIco.transform.gameObject.SetActive(false);
                        item.useButton.transform.gameObject.SetActive(false);
                        item.ownedLabel.transform.gameObject.SetActive(false);
                        item.buyButton.transform.gameObject.SetActive(true);
                        if (rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                        {
                            item.buyButton.transform.gameObject.SetActive(false);
                        }
                        item.buyButtonlbl.text = PrivetorUtilities.DI18n.T("infobar.name.goto ");
                        DialogContentComponent.Buffs.buffinfoDetails.lblNoMessage.gameObject.SetActive(false);
                        item.image.spriteName = "trainningqueue";
                        item.title.text = PrivetorUtilities.DI18n.T("items.trainingqueue" + (index + 1) + ".name");
                        item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_close.desc");
                        item.BuyItemHandler -= GoToRubyMinePanel;
                        item.BuyItemHandler += GoToRubyMinePanel;

                        if (index == 0 && rubymineProxy.TimeLeft(index) < 0)
                        {
                            item.TimerGroup.SetActive(false);
                            item.buyButton.transform.gameObject.SetActive(false);
                            item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_open.desc");
                        }
                    }
                }
            }
            else if(buffInfoItems.Count > 0)
            {
                // No mine levels but some shop items: only rows past the shop items are rebased
                // and given the inactive training queue layout.
                if (index >= buffInfoItems.Count)
                {
                    index -= buffInfoItems.Count;
                    item.buyAndUseButton.transform.gameObject.SetActive(false);
                    item.gemGroup.transform.gameObject.SetActive(false);
                    item.saleIco.transform.gameObject.SetActive(false);
                    item.useButton.transform.gameObject.SetActive(false);
                    item.ownedLabel.transform.gameObject.SetActive(false);
                    item.buyButton.transform.gameObject.SetActive(true);
                    if (rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                    {
                        item.buyButton.transform.gameObject.SetActive(false);
                    }
                    item.buyButtonlbl.text = PrivetorUtilities.DI18n.T("infobar.name.goto ");
                    DialogContentComponent.Buffs.buffinfoDetails.lblNoMessage.gameObject.SetActive(false);
                    item.image.spriteName = "trainningqueue";
                    item.title.text = PrivetorUtilities.DI18n.T("items.trainingqueue" + (index + 1) + ".name");
                    item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_close.desc");
                    item.BuyItemHandler += GoToRubyMinePanel;
                    if (index == 0 && rubymineProxy.TimeLeft(0) < 0)
                    {
                        item.TimerGroup.SetActive(false);
                        item.buyButton.transform.gameObject.SetActive(false);
                        item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_open.desc");
                    }
                }

            }
            else
            {
                // No mine levels and no shop items: each row is its own slot number.
                item.buyAndUseButton.transform.gameObject.SetActive(false);
                item.gemGroup.transform.gameObject.SetActive(false);
                item.saleIco.transform.gameObject.SetActive(false);
                item.useButton.transform.gameObject.SetActive(false);
                item.ownedLabel.transform.gameObject.SetActive(false);
                item.buyButton.transform.gameObject.SetActive(true);
                if (rubymineProxy.CurrentMineLevels.Count == 0 && !rubymineProxy.IsRubyMineFeaturedOn)
                {
                    item.buyButton.transform.gameObject.SetActive(false);
                }
                item.buyButtonlbl.text = PrivetorUtilities.DI18n.T("infobar.name.goto ");
                DialogContentComponent.Buffs.buffinfoDetails.lblNoMessage.gameObject.SetActive(false);
                item.image.spriteName = "trainningqueue";
                item.title.text = PrivetorUtilities.DI18n.T("items.trainingqueue" + (index + 1) + ".name");
                item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_close.desc");
                item.BuyItemHandler += GoToRubyMinePanel;

                if (index == 0 && rubymineProxy.TimeLeft(0) < 0)
                {
                    item.TimerGroup.SetActive(false);
                    item.buyButton.transform.gameObject.SetActive(false);
                    item.description.text = PrivetorUtilities.DI18n.T("items.trainingqueue_open.desc");
                }
            }
        }
        // Returns the same cell object the table supplied or created.
        return item;
    }
    /// <summary>
    /// Holds the smallest positive time most recently computed by CellOfBuffList.
    /// </summary>
    long TrainTime = 0;

    /// <summary>
    /// Runs on each heartbeat. Every tracked row whose timer is visible shows the time left for its
    /// own slot. Example: TimeLeft 1010 with CurrentServerTime 1005 shows 8 seconds.
    /// </summary>
    private void updateTimeD()
    {
        if (shopListItems.Count > 0)
        {
            for (int i = 0; i < shopListItems.Count; i++)
            {
                if (shopListItems[i].TimerGroup.activeSelf)
                {

                   // Every active timer label counts down the slot of its own row, recorded when
                   // CellOfDetailList matched it.
                   int slot = shopListSlots[shopListItems[i]];
                   shopListItems[i].TimerLabel.text = StringFormatter.FormatTime(rubymineProxy.TimeLeft(slot) - ApplicationVO.CurrentServerTime+3);

                    // When a slot runs out, the dialog is closed and reopened so every tab is
                    // rebuilt from fresh proxy data; the return stops the loop over rows that no
                    // longer exist.
                    if (rubymineProxy.TimeLeft(slot)- ApplicationVO.CurrentServerTime+ 3 <= 0)
                    {
                        this.CloseCurrentDialog();
                        this.DialogsProxy.OpenDialog("cityStatusDialog");
                        return;
                    }     
                }

            }
        }

    }

    /// <summary>
    /// Queue buffs (clickIndex 0 or 1) get three extra rows after the shop items. Example: 2
    /// visible items give 5 rows, with rows 2 to 4 as slots 0 to 2.
    /// </summary>
    private int GetDetailTotalNum(TableView tableView)
    {
        int count = 0;
        if(this.buffInfoItems != null)
        {
            if (clickIndex == 1 || clickIndex == 0)
            {
                count = 3 + this.buffInfoItems.Count;
            }
            else
            {
                count = this.buffInfoItems.Count;
            }
        }
        else
        {
            if (clickIndex == 1 || clickIndex == 0)
            {
                count = 3;
            }
            else
            {
                count = 0;
            }
        }

        return count;
    }
    #endregion

    #region buff item method
    /// <summary>
    /// Renders one buff row. For troop_train and build_queue buffs the shown time becomes the
    /// smallest positive value among the three slot remainders and the buff's own time, and it is
    /// written back into infos.
    /// </summary>
    private ListItem CellOfBuffList(TableView tableView, int index)
    {
        BuffinfoListItem item = tableView.DequeueReusableItem(BuffinfoListItem.TypeName) as BuffinfoListItem;

        if (item == null)
        {
            item = tableView.CreatNewItem(DialogContentComponent.Buffs.itemTemplate) as BuffinfoListItem;
            item.clickHandler += this.HandleItemClickHandler;
        }

        if (index >= 0 && index < infos.Count)
        {
            List<long> dataList = new List<long>();
            List<long> allBuffTimes = new List<long>();

            if (infos[index].type == "troop_train" || infos[index].type == "build_queue")
            {
                // A slot 0 remainder above 86400 * 31 is set to 0, which keeps it out of the
                // minimum.
                int plusQueue3Time = rubymineProxy.TimeLeft(0) - ApplicationVO.CurrentServerTime + 3;
                if (plusQueue3Time > 86400 * 31)
                {
                    plusQueue3Time = 0;
                }
                long buildTime2 = rubymineProxy.TimeLeft(1) - ApplicationVO.CurrentServerTime + 3;
                long buildTime3 = rubymineProxy.TimeLeft(2) - ApplicationVO.CurrentServerTime + 3;
                long benefitsTime = infos[index].buffTime;
                dataList.Add(plusQueue3Time); 
                dataList.Add(buildTime2);
                dataList.Add(buildTime3);
                dataList.Add(benefitsTime);
                // Example: remainders 0, 500 and -3 plus a buffTime of 1200 give a minimum of 500.
                // If none is positive, TrainTime is 0. Because the result replaces buffTime, the
                // next render compares against it.
                for(int i=0;i< dataList.Count;i++)
                {
                    if (dataList[i] > 0)
                        allBuffTimes.Add(dataList[i]);
                }
                if (allBuffTimes.Count == 0)
                    TrainTime = 0;
                else
                    TrainTime = allBuffTimes.Min();
                infos[index].buffTime = TrainTime;
            }
            item.Data = infos[index];
            item.UpdateContent();
        }
        return item;
    }

    /// <summary>
    /// Requires infos to be set, which OnDialogCreated does through UpdateInfo before the table
    /// asks for rows.
    /// </summary>
    private int GetBuffTotalNum(TableView tableView)
    {
        return this.infos.Count;
    }

    #endregion

//**----city
    private CityProxy city_proxy
    {
        // Uses the CityProxy singleton, whereas the CityDetail property looks cityProxy up through
        // the facade.
        get
        {
            return CityProxy.GetInstance();
        }
    }
    /// <summary>
    /// Builds the figures for the taxes panel, keyed by the names SetCityPanelData reads. idle is
    /// min(current, limit) - (armed_forces + laborers); example: current 1200, limit 1000, armed
    /// 300 and laborers 200 give 500. It goes below zero when troops and laborers exceed the capped
    /// population.
    /// </summary>
    private Dictionary<string, long> GetCityPanelData()
    {
        Dictionary<string, long> data = new Dictionary<string, long>();
        long troopCount = city_proxy.City.population["armed_forces"];
        long laborCount = city_proxy.City.population["laborers"];
        long idle = Math.Min(city_proxy.City.population["current"], city_proxy.City.population["limit"]) - (troopCount + laborCount);
        data.Add("taxrate", (long)city_proxy.City.tax_rate);
        data.Add("population", (long)city_proxy.City.population["current"]);
        data.Add("happiness", (long)city_proxy.City.happiness);
        data.Add("idle", idle);
        data.Add("in_training", troopCount);
        data.Add("workers", (long)city_proxy.City.population["laborers"]);
        data.Add("pop_limit", (long)city_proxy.City.population["limit"]);
        return data;
    }
    /// <summary>
    /// Resource shop handlers pass the item's tabType and TYPE_RES, and each fetches PlayerProxy
    /// again instead of using the field.
    /// </summary>
    private void HandleBuyAndUseItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        ListItem.ItemEventArgs eventArgs = e;
        PlayerProxy playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        playerProxy.BuyAndUse((eventArgs.body as ShopItemVO).name, (eventArgs.body as ShopItemVO).tabType, StoreKitManager.TYPE_RES);
    }

    private void HandleUseItemHandler(object sender, System.EventArgs e)
    {
        ListItem.ItemEventArgs eventArgs = e as ListItem.ItemEventArgs;
        PlayerProxy playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        playerProxy.UseItem((eventArgs.body as ShopItemVO).name);
    }

    /// <summary>
    /// Buys without using; the last argument passed is null.
    /// </summary>
    private void HandleBuyItemHandler(object sender, System.EventArgs e)
    {
        ListItem.ItemEventArgs eventArgs = e as ListItem.ItemEventArgs;
        PlayerProxy playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        playerProxy.BuyItem((eventArgs.body as ShopItemVO).name, (eventArgs.body as ShopItemVO).tabType,
					StoreKitManager.TYPE_RES, null);
    }

	/// <summary>
	/// Click handler of ResourceDetail rows. args must be non-null, and its body becomes the
	/// selected resource.
	/// </summary>
	public void Boost(object target=null, ListItem.ItemEventArgs args=null)
	{
		info = args.body as ResourceItem.ResourceInfo;

		UpdateItems(info);
	}

	/// <summary>
	/// Collects resource bundle items whose ext_args.target equals info.type, appends the sub-items
	/// of the first boost matching the resource, updates the summary and opens the shop page.
	/// shopItems is rebuilt before the reload so CellOfList and GetTotalNum read the new list.
	/// </summary>
	public void UpdateItems(ResourceItem.ResourceInfo info)
	{    
		List<ItemManifestVO> items = ItemsManifestProxy.itemsManifestVO.GetItemByShopTabKey(ItemType.resource);

		items = items.FindAll(delegate(ItemManifestVO item){
			return (item.type == "Items::Types::ResourceBundle" && item.ext_args!=null && item.ext_args.target!=null && item.ext_args.target.ToString() == info.type)?true:false;
		});

		//add buff item
		List<BuffInfoVO> buffInfos = BuffInfoProxy.Instance.GetBoosts();
		for(int i=0;i<buffInfos.Count;i++)
		{
			// Substring match on the lowercased boost type. Example: any boost type containing
			// "food" matches the food resource, and only the first match is used because of the
			// break.
			if(buffInfos[i].type.ToLower().Contains(info.type.ToString()))
			{
				for(int j=0; j< buffInfos[i].subItems.Count ;j++)
				{
					items.Add(ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(buffInfos[i].subItems[j]));
				}
				break;
			}
		}


        UpdateSummary(info);

		(this.ResourceDetail.swapPanel as SliderSwapPanel).OpenPageAt(1, items);

		shopItems = ItemProxy.getInstance().ItemManifestToShopItem(items, ItemType.resource, true, true, true);
	
		this.ResourceDetail.swapPanel.tableView.ResetPosition();
		this.ResourceDetail.swapPanel.tableView.ReloadData();
	}

    /// <summary>
    /// Maps four resource keys to other names and returns string.Empty for any other key.
    /// </summary>
    string getResourceName(string name)
    {
        string resName = string.Empty;
        switch (name)
        {
            case "pearl":
                resName = "water";
                break;
            case "seed":
                resName = "nightshade";
                break;
            case "geodes":
                resName = "earth";
                break;
            case "brimstone":
                resName = "fire";
                break;
        }

        return resName;
    }

    /// <summary>
    /// Fills the hourly breakdown of one resource: total = base + research + wilderness + items +
    /// general bonus - troop consumption + alliance. Missing rate keys throw KeyNotFoundException.
    /// </summary>
    private void UpdateSummary(ResourceItem.ResourceInfo info)
	{
        // The translated resource name fills the Resource placeholder of the title.
        var bundle = new Dictionary<string, object>();
        bundle["Resource"] = PrivetorUtilities.DI18n.T("common." + info.name);
        ResourceDetail.lblTitle.text = PrivetorUtilities.DI18n.T("dialogs.fortress.hourly", bundle);

        Dictionary<string, long> resRate = info.rate;
        long fortressRate;
        long idlePopulationRate;
        long wildRate;
        long eventRate;
        long taxRate;
        long totalRate;
        long bonusRate;
        long allianceRate;

        // Gold counts only production, its boost percentage and alliance research; the other parts
        // are 0.
        if (info.name == "gold")
        {
            fortressRate = resRate["production"];
            idlePopulationRate = 0;
            wildRate = 0;
            eventRate = (resRate["boosts"] * (fortressRate)) / 100;
            taxRate = 0;
            allianceRate = resRate["alliance_base_research"];
        }
        else
        {
            // With the feature flag on, research and boost percentages apply to base plus
            // wilderness. Example: research 10 on 120 + 30 gives 15.
            if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.WILD_PRODUCTION_CHANGE))
            {
                fortressRate = resRate["production"] + resRate["base_rate"];
                idlePopulationRate = resRate["research"] * (fortressRate + resRate["wilderness"]) / 100;
                wildRate = resRate["wilderness"];
                eventRate = resRate["boosts"] * (fortressRate + resRate["wilderness"]) / 100;
                allianceRate = resRate["alliance_base_research"];
                if (info.name == "food")
                {
                    taxRate = resRate["unit_consumption"] + resRate["stationed_consumption"];
                }
                else
                {
                    taxRate = 0;
                }
            }
            else
            {
                // Flag off. Example: production 100 and base_rate 20 give 120; research 10 gives
                // 12; boosts 25 gives 30; for food, consumption 15 + 5 gives 20. Integer division
                // truncates, so 10 * 125 / 100 is 12.
                fortressRate = resRate["production"] + resRate["base_rate"];
                idlePopulationRate = resRate["research"] * fortressRate / 100;
                wildRate = resRate["wilderness"];
                allianceRate = resRate["alliance_base_research"];
                eventRate = (resRate["boosts"] * (fortressRate)) / 100;
                if (info.name == "food")
                {
                    taxRate = resRate["unit_consumption"] + resRate["stationed_consumption"];
                }
                else
                {
                    taxRate = 0;
                }
            }
        }

        // Example: a bonus factor of 0.1 on 120 floors to 12, so the example total is 120 + 12 +
        // 30 + 30 + 12 - 20 + alliance.
        if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.WILD_PRODUCTION_CHANGE))
        {
            bonusRate = Mathf.FloorToInt(GeneralProxy.Instance.ResourceBonus(info.name) * (fortressRate + wildRate));
        }
        else
        {
            bonusRate = Mathf.FloorToInt(GeneralProxy.Instance.ResourceBonus(info.name) * fortressRate);
        }

        totalRate = fortressRate + idlePopulationRate + wildRate + eventRate + bonusRate - taxRate + allianceRate;

        // The translation key, not the field name, decides what each label shows: lPopulation
        // carries the base rate, lPopulationCap the wilderness rate, happy the item rate, taxRate
        // the troop consumption and protections the total.
        ResourceDetail.lPopulation.text = PrivetorUtilities.DI18n.T("dialogs.fortress.baserate")+ SepreateStr + PrivetorUtilities.Utils.FormattedNumber(fortressRate);
        ResourceDetail.lblAllianceBonus.text = PrivetorUtilities.DI18n.T("dialogs.resource.allianceresearch")+ SepreateStr + PrivetorUtilities.Utils.FormattedNumber(allianceRate);
        ResourceDetail.lIdlePopulation.text = PrivetorUtilities.DI18n.T("dialogs.resource.researchrate")+ SepreateStr + PrivetorUtilities.Utils.FormattedNumber(idlePopulationRate);
        ResourceDetail.lPopulationCap.text = PrivetorUtilities.DI18n.T("dialogs.resource.wildsrate")+ SepreateStr + PrivetorUtilities.Utils.FormattedNumber(wildRate);
        ResourceDetail.happy.text = PrivetorUtilities.DI18n.T("dialogs.resource.itemsrate")+ SepreateStr + PrivetorUtilities.Utils.FormattedNumber(eventRate);
        ResourceDetail.taxRate.text = PrivetorUtilities.DI18n.T("dialogs.resource.trooprate")+ SepreateStr + PrivetorUtilities.Utils.FormattedNumber(taxRate);
        ResourceDetail.protections.text = PrivetorUtilities.DI18n.T("dialogs.resource.totalrate")+ SepreateStr + PrivetorUtilities.Utils.FormattedNumber(totalRate);
        ResourceDetail.lblGeneralBonus.text = PrivetorUtilities.DI18n.T("dialogs.resource.generalbonus") + SepreateStr + PrivetorUtilities.Utils.FormattedNumber(bonusRate);
    }

	/// <summary>
	/// Wired as BackHomeHandler, called once in OnDialogCreated and again on returning to tab 0. It
	/// rebuilds the resource list before showing page 0.
	/// </summary>
	public void BackHome(object target=null, System.EventArgs args=null)
	{
		ResetData();
		(this.ResourceDetail.swapPanel as SliderSwapPanel).OpenPageAt(0, null);
	}
	
	/// <summary>
	/// Renders one shop row of the resource page; only new cells subscribe the three resource
	/// handlers.
	/// </summary>
	private ListItem CellOfList(TableView tableView, int index)
	{	
		ShopListItem item = tableView.DequeueReusableItem(ShopListItem.TypeName) as ShopListItem;

		if(item == null)
		{
			item = tableView.CreatNewItem(ResourceDetail.swapPanel.itemTemplate) as ShopListItem;
			item.BuyItemHandler += HandleBuyItemHandler;
            item.BuyAndUseItemHandler += HandleBuyAndUseItemHandler;
            item.UseItemHandler += HandleUseItemHandler;
		}

		if(index >= 0 && index < shopItems.Count)
		{
			item.Data = shopItems[index];
            item.UpdateContent();
		}
        return item;
	}
	
	/// <summary>
	/// Zero rows until UpdateItems has built shopItems.
	/// </summary>
	private int GetTotalNum(TableView tableView)
	{
		return this.shopItems != null ? this.shopItems.Count : 0;
	}
}
