/*
 * Builds a dialog for one dragon type that lists where that dragon's egg can be obtained and lets
 * the player merge crest fragments into an egg. When the dialog opens, the dragon type in the
 * request drives a pass over the item manifest. Chests and mystery boxes holding the egg, then the
 * egg itself, become shop items in a shared list that a table view reads through two callbacks.
 * Row buttons route to buy, use, buy-and-use or detail handlers, and the purchase and use handlers
 * close the dialog. The stored dragon type is read again by the combine handler, so that handler
 * depends on the dialog having been created first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;
using PrivetorUtilities;

public class DragonEggMediator : DialogMediator<DragonEgg>
{
    public new const string NAME = "DragonEggMediator";
    private DialogsProxy dialogsProxy;
    /// <summary>
    /// Rows shown by the table view, in this order: chests, then mystery boxes, then at most one
    /// egg. Each entry is a ShopItemVO, and the list is replaced on every OnDialogCreated.
    /// </summary>
    private ArrayList contents;
    /// <summary>
    /// Set from the request data and read again by HandleCombineCrests after the dialog is built.
    /// </summary>
    private string dragonType = string.Empty;

    public DragonEggMediator() : base(NAME, "dragon_egg_dialog")
    {
    }

    override protected void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        // The combine callback is wired before the dragon-type check, so it is attached even when
        // the method returns early below.
        DialogContentComponent.OnCombineEggCrest = HandleCombineCrests;
        dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        contents = new ArrayList();

        // A missing or non-string Data value gives null here, and the method then returns before
        // the table callbacks, texts or title are set.
        dragonType = request.Data as string;
        if (String.IsNullOrEmpty(dragonType))
        {
            return;
        }

        // Matches egg manifests whose ext_args.dragon_type equals the dragon type exactly, with
        // case counting.
        List<ItemManifestVO> list = GetItemFromTypeAndSpecialType("Items::Types::DragonEgg", dragonType);

        foreach (ItemManifestVO vo in list)
        {
            // No duplicates are removed: a chest holding two matching eggs is added once per egg.
            List<ItemManifestVO> chests = GetChestContainsItem(vo.name);
            foreach (ItemManifestVO item in chests)
            {
                if (!item.buyable || !item.visible)
                {
                    continue;
                }
                ShopItemVO shopItem = ItemProxy.getInstance().ItemManifestToShopItem(item, string.Empty, true);
                contents.Add(shopItem);
            }
        }
        foreach (ItemManifestVO vo in list)
        {
            List<ItemManifestVO> chests = GetMysteryChestContainsItem(vo.name);
            foreach (ItemManifestVO item in chests)
            {
                if (!item.buyable || !item.visible)
                {
                    continue;
                }
                ShopItemVO shopItem = ItemProxy.getInstance().ItemManifestToShopItem(item, string.Empty, true);
                contents.Add(shopItem);
            }
        }
        string title = string.Empty;
        // The title is taken from every egg visited, so if no egg is buyable and visible it ends
        // as the last egg's manifest title. The first buyable, visible egg adds a single row and
        // uses its shop title. If there is no matching egg, the title stays empty.
        foreach (ItemManifestVO vo in list)
        {
            title = vo.title;
            if (!vo.buyable || !vo.visible)
            {
                continue;
            }
            ShopItemVO shopItem = ItemProxy.getInstance().ItemManifestToShopItem(vo, string.Empty, false);
            contents.Add(shopItem);
            title = shopItem.title;
            break;
        }

        string crestTitle = string.Empty;
        List<ItemManifestVO> fragments = GetItemFromTypeAndSpecialType("Items::Types::DragonFragment", dragonType);
        int count = 0;
        DragonProxy dragonProxy = Facade.RetrieveProxy("DragonProxy") as DragonProxy;
        // Only the first fragment manifest counts. For example, holding 7 with a limit of 10 gives
        // status false and the label "7/10". A limit of 0 is never combinable.
        if (fragments.Count != 0)
        {
            ItemManifestVO item = fragments[0];
            crestTitle = item.title;
            int itemQuantity = PlayerProxy.Instance.PlayerVO.GetItemQuantity(item.name);
            count = dragonProxy.GetDragonEggFragmentCountLimit(dragonType);
            bool status = itemQuantity >= count && count > 0;
            DialogContentComponent.UpdateCombineStatus(status, itemQuantity + "/" + count);
            DialogContentComponent.crestIcon.spriteName = item.icon;
        }
        // Visibility of the crest section depends only on the unlock flag, not on whether a
        // fragment manifest was found.
        bool isUnlock = dragonProxy.IsDragonEggFragmentUnlocked(dragonType);
        if (isUnlock)
        {
            DialogContentComponent.dragonCrestRoot.SetActive(true);
        }
        else
        {
            DialogContentComponent.dragonCrestRoot.SetActive(false);
        }
        // The callbacks are set after contents is filled, so ReloadData pulls the finished rows
        // through CellOfList and GetTotalNum.
        DialogContentComponent.tableView.itemForRowAtIndexPath = new TableView.GetItem(CellOfList);
        DialogContentComponent.tableView.numOfRows = new TableView.NumOfRows(GetTotalNum);
        DialogContentComponent.tableView.ReloadData();

        // The type is lowercased for the lookup key, so a type "Fire" reads the key
        // "common.dragon-name.fire". The fragment text key below is built the same way.
        string langDragon = DI18n.T("common.dragon-name." + dragonType.ToLower());
        Dictionary<string, object> parmaters = new Dictionary<string, object>();
        parmaters["dragon"] = langDragon;
        parmaters["dragon-egg"] = title;
        parmaters["dragon-egg-crest"] = crestTitle;
        // This stays "0" when no fragment manifest matched the type.
        parmaters["dragon-egg-count-limit"] = count.ToString();
        parmaters["dragon-egg-crest-droplevel"] = dragonProxy.GetDragonEggFragmentDropLevel(dragonType);
        DialogContentComponent.introduce.text = DI18n.T("dialogs.obtain-dragon-egg.hatch", parmaters);

        DialogContentComponent.UpdateContentPosition();
        DialogContentComponent.dragonCrestDesc.text = DI18n.T("dialogs.obtain-dragon-egg.fragment-obtain-" + dragonType.ToLower(), parmaters);
        DialogContentComponent.dragonCrestCombine.text = DI18n.T("dialogs.obtain-dragon-egg.combine");

        Dialog.Title = (DI18n.T("dialogs.title.obtain-dragon-egg"));
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> list = base.ListNotificationInterests();
        return list;
    }

    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);
    }

    private void HandleOpenDetailsHandler(object sender, EventArgs e)
    {
        ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
        dialogsProxy.OpenDialog("shopItemDetails", args.body as ShopItemVO, false);
    }

    private void HandleUseItemHandler(object sender, EventArgs e)
    {
        ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
        ShopItemVO item = args.body as ShopItemVO;
        PlayerProxy playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        playerProxy.UseItem(item.name);
        dialogsProxy.CloseDialogByID("dragon_egg_dialog");
    }

    private void HandleBuyItemHandler(object sender, EventArgs e)
    {
        ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
        PlayerProxy playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        ShopItemVO shopItem = args.body as ShopItemVO;
        // The purchase request is sent, then this dialog closes, and only then is the keep dialog
        // checked.
        playerProxy.BuyItem(shopItem.name, shopItem.tabType, StoreKitManager.TYPE_SHOP);
        dialogsProxy.CloseDialogByID("dragon_egg_dialog");
        TryCloseDragonEggKeepDialog(shopItem.name, 1);
    }

    private void HandleBuyAndUseItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        ListItem.ItemEventArgs args = e;
        PlayerProxy playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        ShopItemVO shopItem = args.body as ShopItemVO;
        playerProxy.BuyAndUse(shopItem.name, shopItem.tabType, StoreKitManager.TYPE_SHOP);
        dialogsProxy.CloseDialogByID("dragon_egg_dialog");
        TryCloseDragonEggKeepDialog(shopItem.name, 1);
    }

    /// <summary>
    /// Closes "dragon_keep_dialog", when it is open, only when VerifyRuby returns false for the
    /// item and quantity.
    /// </summary>
    private void TryCloseDragonEggKeepDialog(string item_type, int quantity = 1)
    {
        if (!PlayerProxy.Instance.VerifyRuby(item_type, quantity))
        {
            if (dialogsProxy.IsDialogOpened("dragon_keep_dialog"))
            {
                dialogsProxy.CloseDialogByID("dragon_keep_dialog");
            }
        }
    }

    /// <summary>
    /// Quantity and limit are read again here rather than reused from dialog creation, so the check
    /// uses the player's current stock. When the check fails, nothing happens.
    /// </summary>
    private void HandleCombineCrests()
    {
        List<ItemManifestVO> list = GetItemFromTypeAndSpecialType("Items::Types::DragonFragment", dragonType);
        if (list.Count != 0)
        {
            ItemManifestVO item = list[0];
            int itemQuantity = PlayerProxy.Instance.PlayerVO.GetItemQuantity(item.name);
            DragonProxy dragonProxy = Facade.RetrieveProxy("DragonProxy") as DragonProxy;
            int count = dragonProxy.GetDragonEggFragmentCountLimit(dragonType);
            bool status = itemQuantity >= count && count > 0;
            if (status)
            {
                PlayerProxy playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
                Dictionary<string, string> options = new Dictionary<string, string>();
                options["item_type"] = item.name;
                // The request asks for exactly the limit, not all held: holding 12 with a limit of
                // 10 sends "10".
                options["quantity"] = count.ToString();
                playerProxy.UseItem(item.name, options, (vo) =>
                    {
                        ToasterProxy toasterProxy = Facade.RetrieveProxy("toaster") as ToasterProxy;
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param["DragonType"] = DI18n.T("common.dragon-name." + dragonType.ToLower());
                        toasterProxy.ShowMessage(DI18n.T("items.dragonfragment.toaster-use", param), "toaster_i");
                    });
                // The dialog closes right after the request is sent; the toast appears later, from
                // the UseItem callback.
                dialogsProxy.CloseDialogByID("dragon_egg_dialog");
            }
        }
    }

    /// <summary>
    /// Manifests with null ext_args or a null dragon_type are skipped. Results follow the
    /// dictionary's enumeration order.
    /// </summary>
    private List<ItemManifestVO> GetItemFromTypeAndSpecialType(string type, string specialType)
    {
        List<ItemManifestVO> list = new List<ItemManifestVO>();
        Dictionary<string, ItemManifestVO> dic = ItemsManifestProxy.itemsManifestVO.GetItemsByType(type);
        foreach (ItemManifestVO vo in dic.Values)
        {
            if (vo.ext_args != null && vo.ext_args.dragon_type != null && vo.ext_args.dragon_type == specialType)
            {
                list.Add(vo);
            }
        }
        return list;
    }

    private List<ItemManifestVO> GetChestContainsItem(string name)
    {
        List<ItemManifestVO> list = new List<ItemManifestVO>();
        // Only buyable chests whose ContainedItems has the name as a key are returned.
        Dictionary<string, ItemManifestVO> dic = ItemsManifestProxy.itemsManifestVO.GetItemsByType("Items::Types::Chest", true);
        foreach (ItemManifestVO vo in dic.Values)
        {

            if (vo.buyable && vo.ContainedItems != null && vo.ContainedItems.ContainsKey(name))
            {
                list.Add(vo);
            }
        }
        return list;
    }

    private List<ItemManifestVO> GetMysteryChestContainsItem(string name)
    {
        List<ItemManifestVO> list = new List<ItemManifestVO>();
        // A box is added once for each matching group entry, so a box that lists the item in two
        // groups appears twice. Buyable and visible filtering is left to the caller.
        Dictionary<string, ItemManifestVO> dic = ItemsManifestProxy.itemsManifestVO.GetItemsByType("Items::Types::MysteryBox", true);
        foreach (ItemManifestVO vo in dic.Values)
        {
            if (vo.ext_args != null && vo.ext_args.groups != null)
            {
                List<privetor.ProtoItemsManifest.ExtendedGroups> groups = vo.ext_args.groups;
                if (groups == null) continue;
                foreach (privetor.ProtoItemsManifest.ExtendedGroups grouc in groups)
                {
                    if (grouc == null || grouc.group_content == null)continue;
                    foreach(privetor.ProtoItemsManifest.GroupContent content in grouc.group_content){
                        if (content.type == "item" && content.item == name) {
                            list.Add(vo);
                        }
                    }
                }
            }
        }
        return list;
    }

    private ListItem CellOfList(TableView tableView, int index)
    {
        // Event handlers are attached only when a new cell is created, so reused cells are not
        // subscribed twice.
        ShopListItem item = tableView.DequeueReusableItem(ShopListItem.TypeName) as ShopListItem;
        if (item == null)
        {
            item = tableView.CreatNewItem(DialogContentComponent.itemTemplate) as ShopListItem;
            item.BuyItemHandler += HandleBuyItemHandler;
            item.UseItemHandler += HandleUseItemHandler;
            item.OpenDetailsHandler += HandleOpenDetailsHandler;
            item.BuyAndUseItemHandler += HandleBuyAndUseItemHandler;
        }

        // An out-of-range index returns the cell unchanged, with whatever data it last held.
        if (index >= 0 && index < contents.Count)
        {
            ShopItemVO vo = contents[index] as ShopItemVO;
            // Egg rows are not marked usable, while chest and mystery box rows are.
            item.usable = vo.type != "Items::Types::DragonEgg";
            item.Data = contents[index];
            item.UpdateContent();
        }
        return item;
    }

    private int GetTotalNum(TableView tableView)
    {
        // The null check covers the table asking for its row count before OnDialogCreated has
        // built contents.
        return contents != null ? contents.Count : 0;
    }

}
