/*
 * Mediates the dragon feed shop dialog, filling its list from DragonFeedProxy food and shop items
 * and routing the list's buy and use events to the proxies. OnDialogCreated fetches the feed proxy
 * and attaches the handlers, so it has to run before any UPDATE_DRAGON_FOOD handling or item event
 * reads dragonFeedProxy. Purchases first check the player's rubies against the item price and send
 * a payment request instead when the rubies fall short. An UPDATE_DRAGON_FOOD notification reseeds
 * the list, and if its body is true it also pops one confirmation dialog for each food whose price
 * changed.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class FeedShopDialogMediator : DialogMediator<FeedShopDialog>
{
    /// <summary>
    /// The name
    /// </summary>
    public new const string NAME = "feedShopDialogMediator";

    private DragonFeedProxy dragonFeedProxy;

    public FeedShopDialogMediator() :
        base(NAME, "feedShopDialog")
    {
    }

    public override void OnRegister()
    {
        base.OnRegister();
    }

    override public IList<string> ListNotificationInterests()
    {
        var list = base.ListNotificationInterests();

        list.Add(NotiConst.UPDATE_DRAGON_FOOD);

        return list;
    }

    override public void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);

        switch (notification.Name)
        {
            case NotiConst.UPDATE_DRAGON_FOOD:
                // The list is reseeded on every update, whether or not the price-change flag is
                // set.
                DialogContentComponent.SeedFoodList(dragonFeedProxy.FoodList, GetShopItems());

                // A null body counts as no price change; any other body is cast to bool.
                bool isPriceChange = notification.Body != null && (bool)notification.Body;
                if (isPriceChange)
                {
                    foreach (DragonFoodVO vo in dragonFeedProxy.FoodList)
                    {
                        // Each changed food opens its own dialog, so two changed items give two
                        // confirmations.
                        if (vo.PriceChange)
                        {
                            Debuger.Log("HandleDialogNotification");
                            var tempDict=new Dictionary<string,object>();
                            tempDict["itemname"]=vo.Name;

                            var confirmationVO = new ConfirmationVO(
                                PrivetorUtilities.DI18n.T("dialog.dragonfeed.pricechanged",tempDict),
                                string.Empty,
                                false,
                                ConfirmationVO.CONFIRM_BIT,
                                PrivetorUtilities.DI18n.T("common.ok"),
                                null,
                                null
                                );
                            ApplicationFacade.Instance.PopupConfirmDialog(confirmationVO);
                        }
                    }
                }
                break;
        }
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        DialogContentComponent.PostAwake();

        // Kept in a field because the notification handler and the item handlers read it later.
        dragonFeedProxy = Facade.RetrieveProxy(DragonFeedProxy.NAME) as DragonFeedProxy;
        DialogContentComponent.BuyItemHandler = BuyItemHandler;
        DialogContentComponent.UseItemHandler = UseItemHandler;
        DialogContentComponent.SeedFoodList(dragonFeedProxy.FoodList, GetShopItems());
    }

    private List<DragonFoodVO> GetShopItems()
    {
        return dragonFeedProxy.GetShopItems();
    }

    private void BuyItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        DragonFoodVO vo = e.body as DragonFoodVO;
        // Extended items go through the player's item store with the chrome currency type, while
        // plain foods are bought one at a time through the feed proxy. Either way the player must
        // hold at least the price in rubies: with 50 rubies and a price of 80 the payment request
        // is sent instead.
        if (vo is DragonFoodExVO)
        {
            if (PlayerProxy.Instance.PlayerVO.rubies >= vo.Price)
            {
                var voEx = e.body as DragonFoodExVO;
                PlayerProxy proxy = Facade.RetrieveProxy(PlayerProxy.NAME) as PlayerProxy;
                proxy.BuyItem(voEx.itemTemplate.name, voEx.itemTemplate.type, StoreKitManager.TYPE_CHROME, () =>
                {
                    // Once the purchase callback runs, the same notification this mediator listens
                    // to triggers the list reseed.
                    SendNotification(NotiConst.UPDATE_DRAGON_FOOD);
                });
            }
            else
            {
                OpenPayMent("dragonfeed");
            }
        }
        else
        {
            if (PlayerProxy.Instance.PlayerVO.rubies >= vo.Price)
            {
                dragonFeedProxy.BuyDragonFood(vo.template.id, 1);
            }
            else
            {
                OpenPayMent("dragonfeed");
            }
        }
    }
    private void OpenPayMent(string source)
    {
        SendNotification(NotiConst.REQUEST_PAYMENT, source);
    }

    private void UseItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        var itemARg = e;
        // This handler only reads extended items, taking the quantity from the event args.
        DragonFoodExVO vo = itemARg.body as DragonFoodExVO;

        PlayerProxy proxy = Facade.RetrieveProxy(PlayerProxy.NAME) as PlayerProxy;
        // Bundles pass no callback, so the list is not reseeded here after use; single items
        // reseed it once the use completes.
        if (vo.IsFoodBundle)
        {
            proxy.UseItem(vo.itemTemplate.name, null, itemARg.quantity);
        }
        else
        {
            proxy.UseItem(vo.itemTemplate.name, () =>
            {
                DialogContentComponent.SeedFoodList(dragonFeedProxy.FoodList, GetShopItems());
            }, itemARg.quantity);
        }
    }
}
