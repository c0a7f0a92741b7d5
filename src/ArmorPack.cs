/*
 * Shows one dragon's equipped armor for a single armor type, above a scrollable table of the
 * armors of that type. Setting Data records the dragon and the equipped armor, lays out the
 * equipped panel and asks the dragon proxy for the first page of armors. The table lists a
 * gear-chest shop row first, then one row per armor, then a "load more" row while the pack is
 * incomplete. The "updateDragonArmor" notification refreshes the equipped panel, fetches the pack
 * and reloads the table. Equipping, unequipping, selling after a confirmation, buying or using the
 * chest, and loading more all go through proxies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;

public class ArmorPack : UIPageMediator
{
    public SetArmorPart equipedArmor;
    public ArmorPackItem unequipedTemplate;
    public SetArmorPart setArmorPartTemplate;
    public TableViewItemMore loadMoreTemplate;
    public ShopListItem gearChest;

    public TableView armorList;
    public UILabel lEquip;
    /// <summary>
    /// Together with listY, this is the table's base height and top; ResetListArea measures every
    /// layout change from these two values.
    /// </summary>
    public float listHeight;
    public float listY;
    public UISprite seperateLine;
    public UISprite setArmorBG;
    public UIButton btnFold;
    public UIImageButton btnGoTo;

    /// <summary>
    /// Assigned only in the "updateDragonArmor" handler, so the table reports zero rows until that
    /// notification arrives.
    /// </summary>
    private DragonArmorPack pack;
    private DragonArmor equipedArmorVO;
    private string armorType;
    private string dragonType;
    /// <summary>
    /// Tracks whether the set-armor details of the equipped piece are collapsed;
    /// FoldEquipedSetArmor flips it.
    /// </summary>
    private bool bFold = false;

    public override string NAME
    {
        get { return "ArmorPackMediator"; }
    }

    public override void Awake()
    {
        base.Awake();

        equipedArmor.OnEquip += Unequip;
        armorList.itemForRowAtIndexPath = CellOfArmorList;
        armorList.numOfRows = GetTotalNum;
        armorList.heightForRowAtIndexPath = CellHeightOfArmorList;
    }

    /// <summary>
    /// Row count is the loaded armors plus one chest row, plus one load-more row unless the pack is
    /// complete. Example: 5 armors in an incomplete pack give 7 rows.
    /// </summary>
    int GetTotalNum(TableView tableView)
    {
        if (pack == null || pack.list == null) return 0;
        return pack.list.Count + 1 + (pack.ContainAll?0:1);
    }

    /// <summary>
    /// Row 0 is always the dragon's gear chest, looked up by the dragon type followed by "Chest".
    /// </summary>
    ListItem CellOfArmorList(TableView tableView, int index)
    {
        if (index == 0)
        {
            ShopListItem item = tableView.DequeueReusableItem(ShopListItem.TypeName) as ShopListItem;
            // Handlers are attached only when a new cell is created, so a reused cell never gets
            // them twice.
            if (null == item)
            {
                item = tableView.CreatNewItem(gearChest) as ShopListItem;
                item.SetGemsBaseHeight(-109);
                item.BuyItemHandler += HandleShopDlgshopListBuyItemHandler;
                item.UseItemHandler += HandleShopDlgshopListUseItemHandler;
                item.OpenDetailsHandler += HandleShopDlgshopListOpenDetailsHandler;
            }
            ItemProxy ip = (Facade as ApplicationFacade).ItemProxy;
            item.Data = ip.GetShopItemByName(dragonType + "Chest", ItemType.chest);
            item.UpdateContent();
            return item;
        }

        // Rows from 1 onward index the armor list at index - 1. Any row past the list is the
        // load-more row, which exists only while the pack is incomplete.
        if (pack.ContainAll || (index - 1) < pack.list.Count)
        {
            return GetArmorItem(tableView, index);
        }

        TableViewItemMore itemMore = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;

        if (null == itemMore)
        {
            itemMore = tableView.CreatNewItem(loadMoreTemplate) as TableViewItemMore;
            itemMore.clickItemHandler += LoadMore;
            itemMore.loadMoreLabel.color = new Color(80/255f, 48/255f, 27/255f);
        }
        // A reused load-more cell is put back into its normal state every time it is shown.
        itemMore.state = TableViewItemMore.State.Normal;
        return itemMore;
    }

    /// <summary>
    /// Set-armor rows are 225 units taller than plain rows so the set details fit. Example: with a
    /// cell height of 100, a set-armor row is 325.
    /// </summary>
    float CellHeightOfArmorList(TableView tableView, int index)
    {
        if (index > 0)
        {
            if (pack.ContainAll || (index - 1) < pack.list.Count)
            {
                if (pack.list[index - 1].set_armor_id != 0)
                {
                    return tableView.cellHeight + 225;
                }
            }
        }
        return tableView.cellHeight;
    }

    /// <summary>
    /// Picks a template by set_armor_id (0 means a plain piece). Plain pieces and set pieces are
    /// reused from separate pools keyed by their type names. The set UI is filled before Data is
    /// assigned.
    /// </summary>
    ArmorPackItem GetArmorItem(TableView tableView, int index)
    {

        ArmorPackItem item;
        // normal armor
        if (pack.list[index - 1].set_armor_id == 0)
        {
            item = tableView.DequeueReusableItem(ArmorPackItem.TypeName) as ArmorPackItem;

            if (null == item)
            {
                item = tableView.CreatNewItem(unequipedTemplate) as ArmorPackItem;
                item.OnEquip += Equip;
                item.OnSell += Sell;
            }
        }
        // set armor
        else
        {
            item = tableView.DequeueReusableItem(SetArmorPart.TypeName) as SetArmorPart;

            if (null == item)
            {
                item = tableView.CreatNewItem(setArmorPartTemplate) as ArmorPackItem;
                item.OnEquip += Equip;
                item.OnSell += Sell;
            }

            SetArmorPart setArmorItem = item as SetArmorPart;
            SetSetarmorUI(setArmorItem, pack.list[index - 1]);

        }


        item.Data = pack.list[index - 1];


        return item;
    }

    /// <summary>
    /// Looks up the set configuration by the armor's set id and passes it to the part together with
    /// the dragon's current armors.
    /// </summary>
    void SetSetarmorUI(SetArmorPart setArmorPart, DragonArmor armor)
    {
        int setArmorID = armor.set_armor_id;
        SetArmorConfig setArmorConfig = dragonProxy.GetSetArmorByID(setArmorID);

        DragonArmors dragonArmors = DragonVO.armors;

        setArmorPart.SetSetarmorUI(setArmorConfig, armor, dragonArmors);
    }

    /// <summary>
    /// Expects a dictionary holding "dragon_type" and "armor". If the equipped armor belongs to a
    /// set, its set group is shown and the panel ends up folded: it is folded now if it was open,
    /// or the list is just moved to listY - 60 if it was already folded. A plain armor hides the
    /// group and puts the list back at listY. Finally, page 1 of the armors is requested.
    /// </summary>
    public override object Data
    {
        get
        {
            return base.Data;
        }
        set
        {
            base.Data = value;
            Dictionary<string, object> data = value as Dictionary<string, object>;
            this.dragonType = data["dragon_type"] as string;

            this.equipedArmorVO = data["armor"] as DragonArmor;
            this.equipedArmor.Data = this.equipedArmorVO;
            if (equipedArmorVO.set_armor_id > 0)
            {
                equipedArmor.setArmorGroup.gameObject.SetActive(true);
                SetSetarmorUI(equipedArmor, equipedArmorVO);
                if (!bFold)
                {
                    FoldEquipedSetArmor();
                }
                else
                {
                    ResetListArea(listY - 60);
                }
            }
            else
            {
                equipedArmor.setArmorGroup.gameObject.SetActive(false);
                ResetListArea(listY);
            }
            this.armorType = equipedArmorVO.armor_type;
            this.lEquip.gameObject.SetActive(equipedArmorVO.IsEmpty);

            dragonProxy.LoadMoreArmors(armorType, dragonType, 1);
        }
    }

    /// <summary>
    /// Moves the table's top to `top` and changes the clip height by the same distance from listY.
    /// Example: with listY 0, listHeight 600 and top -60, pos_diff is -60, so the clip is 540 high
    /// and centred at -270. The separator line sits 20 above the list and keeps its own x.
    /// </summary>
    private void ResetListArea(float top)
    {
        // Leaves early when the list already sits at the requested top.
        if( top == armorList.transform.localPosition.y)
            return;
        float pos_diff = top - listY;
        Vector3 localPos = armorList.transform.localPosition;
        Vector4 clipRange = armorList.dragPanel.GetComponentInChildren<UIPanel>().clipRange;
        localPos.y = top;
        armorList.transform.localPosition = localPos;

        clipRange = new Vector4(clipRange.z / 2, -listHeight / 2 - pos_diff / 2, clipRange.z, listHeight + pos_diff);
        armorList.transform.localPosition = localPos;
        localPos.y += 20;
        localPos.x = seperateLine.transform.localPosition.x;
        seperateLine.transform.localPosition = localPos;
        armorList.ResetPosition();
        armorList.dragPanel.GetComponentInChildren<UIPanel>().clipRange = clipRange;
        armorList.UpdateBounds();
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> obs = base.ListNotificationInterests();
        obs.Add("updateDragonArmor");
        obs.Add(Events.ITEM_UPDATED);

        return obs;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);

        switch (notification.Name)
        {
            case "updateDragonArmor":
                // A null equipped armor means Data was never set, so the dragon and armor type are
                // not yet known.
                if( equipedArmorVO != null)
                {
                    // Re-reads the equipped armor from the city's dragon, then applies the same
                    // fold layout as the Data setter.
                    equipedArmorVO = city.GetDragonByType(dragonType).GetArmor(armorType);
                    this.equipedArmor.Data = this.equipedArmorVO;
                    if (equipedArmorVO.set_armor_id > 0)
                    {
                        equipedArmor.setArmorGroup.gameObject.SetActive(true);
                        SetSetarmorUI(equipedArmor, equipedArmorVO);
                        if (!bFold)
                        {
                            FoldEquipedSetArmor();
                        }
                        else
                        {
                            ResetListArea(listY - 60);
                        }
                    }
                    else
                    {
                        equipedArmor.setArmorGroup.gameObject.SetActive(false);
                        ResetListArea(listY);
                    }
                    this.lEquip.gameObject.SetActive(equipedArmorVO.IsEmpty);
                    // Replaces the pack with this armor type's pack from the proxy's current state
                    // before the table reloads.
                    pack = DragonProxy.Instance.GetArmorPackByDragonType(dragonType)[armorType];
                    armorList.ReloadData();
                }
                break;
            case Events.ITEM_UPDATED:
                armorList.ReloadData();
                break;
        }
    }

    private void HandleShopDlgshopListOpenDetailsHandler(object sender, System.EventArgs e)
    {
        ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
        dialogsProxy.OpenDialog("shopItemDetails", args.body as ShopItemVO, false);
    }

    void HandleShopDlgshopListUseItemHandler(object sender, System.EventArgs e)
    {
        ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
        ShopItemVO item = args.body as ShopItemVO;
        PlayerProxy pp = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        // After the item is used, the first page of armors is reloaded so new pieces appear.
        pp.UseItem(item.name, delegate() { dragonProxy.LoadMoreArmors(armorType, dragonType, 1);});
    }

    void HandleShopDlgshopListBuyItemHandler(object sender, System.EventArgs e)
    {
        ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
        PlayerProxy pp = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        // Buys one of the tapped shop item as a quick-shop purchase.
        pp.BuyItem((args.body as ShopItemVO).name, (args.body as ShopItemVO).tabType, StoreKitManager.TYPE_QUICK_SHOP, null, 1, null);
    }

    private void Equip(object target, ListItem.ItemEventArgs args)
    {
        
        // The cell's ItemIndex is passed along so the proxy knows which piece in the pack to
        // equip.
        dragonProxy.EquipArmor((args.body as ArmorPackItem).Armor, dragonType, (args.body as ArmorPackItem).ItemIndex);
    }

    private void Unequip(object target, ListItem.ItemEventArgs args)
    {
        dragonProxy.UnEquipArmor((args.body as ArmorPackItem).Armor, dragonType);
    }

    private void Sell(object target, ListItem.ItemEventArgs args)
    {
        DragonArmor armor = (args.body as ArmorPackItem).Armor;
        int itemIndex = (args.body as ArmorPackItem).ItemIndex;

        Dictionary<string, object> contentParams = new Dictionary<string, object>();
        contentParams.Add("armor_name", armor.Name);
        contentParams.Add("price", armor.sell_price);
        // The sale runs only from the confirm callback, which uses the armor and index taken from
        // the cell when sell was tapped.
        ConfirmationVO confirmationVO = new ConfirmationVO(
            PrivetorUtilities.DI18n.T("confirm.sell_armor.description", contentParams),
            PrivetorUtilities.DI18n.T("confirm.sell_armor.title"),
            true, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
            PrivetorUtilities.DI18n.T("common.confirm"),
            delegate
            {  dragonProxy.SellArmor(dragonType, armor, itemIndex);}, null, false, false, string.Empty, null, string.Empty);

        this.SendNotification("showConfirmation", confirmationVO);
    }

    /// <summary>
    /// Requests the page after the armors already loaded. Example: if 10 armors fit on a page and
    /// 20 are loaded, floor(20 / 10) + 1 asks for page 3.
    /// </summary>
    private void LoadMore(object target, ListItem.ItemEventArgs args)
    {
        dragonProxy.LoadMoreArmors(armorType, dragonType, Mathf.FloorToInt(1f * pack.list.Count / DragonArmorPack.numPerPage) + 1);
    }

    /// <summary>
    /// Toggles the fold. The fold button's target is flipped vertically, the background's y scale
    /// shrinks by 180 when folded and grows back when opened, and the icons and slots are hidden
    /// while folded. The list top becomes listY - 60 when folded or listY - 235 when open.
    /// </summary>
    public void FoldEquipedSetArmor()
    {
        Vector3 v = btnFold.tweenTarget.transform.localScale;
        v.y = -v.y;
        btnFold.tweenTarget.transform.localScale = v;
        bFold = !bFold;
        v = setArmorBG.transform.localScale;
        v.y = v.y + (bFold ? -180 : 180);
        setArmorBG.transform.localScale = v;
        equipedArmor.iconsAndSlotsRoot.gameObject.SetActive(!bFold);
        ResetListArea(listY - (bFold ? 60 : 235));
    }

    /// <summary>
    /// Each of these properties looks up its proxy or the city again on every access instead of
    /// caching it.
    /// </summary>
    protected GreatDragon DragonVO
    {
        get
        {
            return city.GetDragonByType(dragonType);
        }
    }
    protected DialogsProxy DialogsProxy
    {
        get { return Facade.RetrieveProxy("dialogs") as DialogsProxy; }

    }
    protected CityProxy CityProxy
    {
        get { return Facade.RetrieveProxy("cityProxy") as CityProxy; }
    }
    /// <summary>
    /// Resolves the city detail through the id of the proxy's current city.
    /// </summary>
    protected CityDetail city
    {
        get
        {
            return this.CityProxy.GetCityById(this.CityProxy.City.id).city;
        }
    }

    protected DragonProxy dragonProxy
    {
        get { return Facade.RetrieveProxy("DragonProxy") as DragonProxy; }
    }

    protected DialogsProxy dialogsProxy
    {
        get { return Facade.RetrieveProxy("dialogs") as DialogsProxy; }
    }

    /// <summary>
    /// If the dragon keep dialog is open, it is closed and the main container is told to show the
    /// quest campaign. Otherwise all dialogs close, the quests dialog opens and its mediator jumps
    /// straight to the campaign map.
    /// </summary>
    private void go2Campaign()
    {
        if ( Facade.RetrieveMediator("dragonKeepDialog") != null)
        {
            (Facade.RetrieveMediator("dragonKeepDialog").ViewComponent as DragonDialog).OnClickClose();
            MainContainer.Instance.specialAction = MainContainer.SpecialActionInMain.SHOW_QUEST_CAMPAIGN;
            return;
        }

        DialogsProxy.CloseAllDialogs();
        DialogsProxy.OpenDialog("quests", null);
        (Facade.RetrieveMediator("questsDialog") as QuestsDialogMediator).openCampaignMapDirectly();
    }
    
}
