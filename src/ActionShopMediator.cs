/*
 * Runs a quick-shop dialog built from a requirements object and a list of shop items passed in the
 * opening request. When the dialog is created, it reads those two values from the request, hooks
 * buy and use handlers on the dialog view and shows the data. Buying and using both go through the
 * player proxy. On each item update while this dialog is the one open, items the player now owns
 * are dropped from the list. An emptied list closes the dialog; otherwise the view is redrawn with
 * what is left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionShopMediator : DialogMediator<QuickShopDialog>
{
    public new const string NAME = "actionShopDialogPanel";

    /// <summary>
    /// Stays null until OnDialogCreated, so item updates that arrive earlier are ignored.
    /// </summary>
    private DialogsProxy dialogyProxy;
    private ItemProxy itemProxy;
    private RequirementsVO requireVO;
    private ArrayList list;

	public ActionShopMediator() : base(NAME, "action_shop_dialog")
    {
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> obs = base.ListNotificationInterests();
        obs.Add(Events.ITEM_UPDATED);
        return obs;
    }

    public override void HandleDialogNotification(PureMVC.Interfaces.INotification notification)
    {
        base.HandleDialogNotification(notification);

        switch (notification.Name)
        {
            case Events.ITEM_UPDATED:
                // The mediator keeps receiving ITEM_UPDATED, so it only reacts while its own
                // dialog is the current one.
                if (dialogyProxy != null && dialogyProxy.CurrentOpenedDialogID == "action_shop_dialog")
                {
                    UpdateQuickShopList();
                    // Once every listed item is owned, nothing is left to offer, so the dialog
                    // closes itself.
                    if( null == list || list.Count == 0 )
                    {
                        dialogyProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
                        dialogyProxy.CloseCurrentDialog();
                    }
                    else
                    {
                        DialogContentComponent.UpdateData(requireVO, list);
                    }
                }
                
                break;
        }
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        dialogyProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        itemProxy = Facade.RetrieveProxy("itemsProxy") as ItemProxy;

        // Both keys "res" and "items" must be present, because the dictionary indexer is used
        // rather than TryGetValue.
        Dictionary<string, object> param = request.Data as Dictionary<string, object>;
        if (param != null)
        {
            if (param["res"] != null)
            {
                this.requireVO = param["res"] as RequirementsVO;
            }
            else
            {
                this.requireVO = null;
            }
            // If "items" is null, the list keeps whatever it held before.
            if (param["items"] != null)
            {
                this.list = param["items"] as ArrayList;
            }
        }

        DialogContentComponent.BuyItemHandler  +=HandleShopDlgshopListBuyItemHandler;
        DialogContentComponent.UseItemHandler  += HandleShopDlgshopListUseItemHandler;

        DialogContentComponent.UpdateData(this.requireVO, this.list);
    }

    void HandleShopDlgshopListUseItemHandler(object sender, System.EventArgs   e)
    {

        ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
        PlayerProxy pp = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;

        ShopItemVO item = args.body as ShopItemVO;

        pp.UseItem(item.name, null);
    }

    void HandleShopDlgshopListBuyItemHandler(object sender, System.EventArgs   e)
    {
        ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
        PlayerProxy pp = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;

        ShopItemVO item = args.body as ShopItemVO;

        // Buys exactly one unit of the tapped item and tags the purchase as a quick-shop buy.
        pp.BuyItem(item.name, item.tabType, StoreKitManager.TYPE_QUICK_SHOP, null, 1, null);
    }

    /// <summary>
    /// Refreshes each item's owned count from the item proxy and removes owned items in place.
    /// After a removal, i-- makes the loop look again at the element that shifted into that slot.
    /// Example: with [A, B, C] and A owned, A is removed at i = 0, i becomes -1, and the loop's
    /// increment brings it back to 0, which is now B.
    /// </summary>
    private void UpdateQuickShopList()
    {
        if (null != this.list)
        {
            for (int i = 0; i < this.list.Count; i++)
            {
                ShopItemVO item = this.list[i] as ShopItemVO;
                item.ownedNum = this.itemProxy.GetShopItemByName(item.name, string.Empty).ownedNum;
                if (item.ownedNum > 0)
                {
                    this.list.Remove(item);
                    i--;
                }
            }
        }
    }
    
}
