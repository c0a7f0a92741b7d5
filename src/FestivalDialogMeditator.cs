/*
 * Shows a festival sale popup that lists shop items and reacts to PureMVC notifications. When the
 * dialog is created, it gets the festival and dialog proxies from the facade. It then fills in the
 * title, countdown, description and skins, connects the table view's row-count and cell callbacks,
 * and loads the items. Clicks on item rows go to the player and dialog proxies. An ITEM_UPDATED
 * notification reloads the list, and each heartbeat either refreshes the countdown or closes the
 * dialog once time runs out.
 */
using PureMVC.Interfaces;
using System.Collections.Generic;

public class FestivalDialogMeditator : DialogMediator<FestivalDialog>
{
    public const string NAME = "festivalDialog";
    /// <summary>
    /// Stays null until UpdateItems first runs, so GetTotalNum guards against that and reports zero
    /// rows.
    /// </summary>
    private List<ShopItemVO> items;
    private FestivalProxy festivalProxy = null;
    private DialogsProxy dialogsProxy;

    public FestivalDialogMeditator()
        : base(NAME, "festival_dialog")
    {
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // The click handlers and notification handling use these proxies, so they depend on this
        // method having run first.
        festivalProxy = Facade.RetrieveProxy("festivalProxy") as FestivalProxy;
        dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;

        (Dialog as PopupDialog).Title = festivalProxy.Festival.title;

        DialogContentComponent.lblTimeLeft.text = PrivetorUtilities.DI18n.T("dialogs.offer.timeleft");
        DialogContentComponent.UpdateTime(festivalProxy.FestivalRemainingTime);
        DialogContentComponent.lblDesc.text = festivalProxy.Festival.desc;

        DialogContentComponent.SetHeaderSkin(festivalProxy.Festival.headerSkin);
        DialogContentComponent.SetItemSkin(festivalProxy.Festival.itemSkin);

        // These callbacks are assigned before UpdateItems, so the ReloadData call it makes can
        // query them.
        DialogContentComponent.tableView.numOfRows = GetTotalNum;
        DialogContentComponent.tableView.itemForRowAtIndexPath = GetCellList;

        UpdateItems();
    }

    private void UpdateItems()
    {
        items = festivalProxy.GetItems();
        DialogContentComponent.tableView.ReloadData();
    }

    private ListItem GetCellList(TableView tableView, int index)
    {
        var listItem = tableView.DequeueReusableItem(ShopListItem.TypeName) as ShopListItem;

        if (listItem == null)
        {
            listItem = tableView.CreatNewItem(DialogContentComponent.itemTemplate) as ShopListItem;

            // Handlers are subscribed only on newly created rows, so a recycled row does not get a
            // second subscription and fire twice.
            listItem.BuyAndUseItemHandler += HandleBuyAndUseItemHandler;
            listItem.UseItemHandler += HandleUseItemHandler;
            listItem.BuyItemHandler += HandleBuyItemHandler;
            listItem.OpenDetailsHandler += HandleOpenDetailsHandler;
        }

        // An index outside the item list returns the row without new data, so a recycled row keeps
        // its previous content.
        if (index >= 0 && index < items.Count)
        {
            listItem.Data = items[index];
            listItem.UpdateContent();
        }

        return listItem;
    }

    private void HandleOpenDetailsHandler(object sender, ListItem.ItemEventArgs e)
    {
        dialogsProxy.OpenDialog("shopItemDetails", e.body as ShopItemVO, false);
    }

    private void HandleBuyItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        var playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        var itemVo = e.body as ShopItemVO;
        // Buys a single unit tagged with the "EventSale" source and passes no completion callback.
        playerProxy.BuyItem(itemVo.name, itemVo.tabType, "EventSale", null, 1, null);
    }

    private void HandleUseItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        var playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        var itemVo = e.body as ShopItemVO;
        playerProxy.UseItem(itemVo.name, (System.Action)null, 1);
    }

    private void HandleBuyAndUseItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        var playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        var itemVo = e.body as ShopItemVO;
        playerProxy.BuyAndUse(itemVo.name, itemVo.tabType, "EventSale", (System.Action)null, 1, 1, (Dictionary<string, string>)null);
    }

    private int GetTotalNum(TableView tableView)
    {
        return items != null ? items.Count : 0;
    }

    private void CloseDialog()
    {
        dialogsProxy.CloseDialogByID("festival_dialog");
    }


    public override IList<string> ListNotificationInterests()
    {
        // Extends the base list, so base dialog notifications are still delivered.
        IList<string> interests = base.ListNotificationInterests();

        interests.Add("ITEM_UPDATED");
        interests.Add("heartBeatCmd");

        return interests;
    }

    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);

        switch (notification.Name)
        {
            case "ITEM_UPDATED":
                UpdateItems();
                break;
            case "heartBeatCmd":
                // Once remaining time reaches zero or below, the dialog closes by the same ID
                // passed to the base constructor.
                if (festivalProxy.FestivalRemainingTime > 0)
                {
                    DialogContentComponent.UpdateTime(festivalProxy.FestivalRemainingTime);
                }
                else
                {
                    CloseDialog();
                }
                break;
        }
    }
}
