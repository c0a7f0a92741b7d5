/*
 * Drives a promotion dialog that lists the offer's bonus items, shows its price and countdown, and
 * turns a purchase tap into a store payment. OnDialogCreated reads the PromotionVO from the
 * opening request, looks up its payout, fills the header and labels, and wires the table view to
 * GetItem and NumOfRows, which lay the bonus items out two per row. HandlePaymentHandler starts at
 * most one payment while StoreKitManager.IsPaying is set, then closes the dialog. Each
 * heartBeatCmd notification refreshes the remaining time and closes the dialog once it reaches
 * zero.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

public class BeginnerOfferBonusDialogMediator : DialogMediator<BeginnerOfferBonusDialog>
{
    public const string NAME = "beginnerOfferBonusDialog";
    IList<PromotionVO.ItemDataVO> items;
    PromotionsProxy promotionProxy;
    PayoutVo.Payout payout;

    public BeginnerOfferBonusDialogMediator() : base(NAME, NAME)
    {
    }

    /// <summary>
    /// Set in OnDialogCreated; Promotion reads through it, so Promotion and everything built on it
    /// only work after that call.
    /// </summary>
    DialogOpeningRequestVO request;

    PromotionVO Promotion
    {
        // Gives null if the request data is not a PromotionVO.
        get { return request.Data as PromotionVO; }
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        this.request = request;

        promotionProxy = Facade.RetrieveProxy("PromotionsProxy") as PromotionsProxy;
        (Dialog as PopupDialog).Title = Promotion.title;
        payout = promotionProxy.GetPayoutByPromotion(Promotion);

        DialogContentComponent.tableView.numOfRows = NumOfRows;
        DialogContentComponent.tableView.itemForRowAtIndexPath = GetItem;
        // Must be assigned before ReloadData below, because ReloadData asks NumOfRows, which reads
        // items.Count.
        items = Promotion.attr_bonus_items;
        DialogContentComponent.tableView.ReloadData();
        DialogContentComponent.offerHeader.BindData(Promotion);
        DialogContentComponent.lblDesc.text = Promotion.description;
        DialogContentComponent.offerHeader.UpdatePromotionTime(Promotion.RemainingTime);
        if (payout != null)
        {
            // The price stays empty when the product list is not loaded yet or holds no product
            // whose identifier matches the payout's.
            StoreKitProduct product = ApplicationVO.allProducts == null ? null : ApplicationVO.allProducts.Find(p => p.productIdentifier == payout.itunes_productid);
            string price = product != null ? product.formattedPrice : string.Empty;
            DialogContentComponent.offerHeader.lblDollar.text = price;
            DialogContentComponent.lblPrice.text = price;
        }
        else
        {
            DialogContentComponent.offerHeader.lblDollar.text = string.Empty;
            DialogContentComponent.lblPrice.text = string.Empty;
        }

        // The rubymine group is shown only for "beginner" offers with the feature on and
        // RubyEnd(0) not -1; with the feature off, the group keeps whatever active state the
        // prefab has.
        if (Promotion.offer_type == "beginner")
        {
            RubymineProxy rubymineProxy = Facade.RetrieveProxy("RubymineProxy") as RubymineProxy;
            if (rubymineProxy.IsRubyMineFeaturedOn)
            {
                if (rubymineProxy.RubyEnd(0) != -1)
                {
                    DialogContentComponent.rubymineGroup.SetActive(true);
                    DialogContentComponent.AdjustColliderForRubymine();
                    DialogContentComponent.rubyLabel1.text = PrivetorUtilities.DI18n.T("dialogs.rubymine.lifetimefree");
                }
                else
                {
                    DialogContentComponent.rubymineGroup.SetActive(false);
                }
            }
        }
        else
        {
            DialogContentComponent.rubymineGroup.SetActive(false);
        }

        DialogContentComponent.PaymentHandler += HandlePaymentHandler;

        AltatixLogger.Debug("offertitle:==>" + Promotion.offer_type);
    }

    void HandlePaymentHandler(object sender, EventArgs e)
    {
        // IsPaying is set before AddPayment, so repeated taps while a payment is pending do
        // nothing.
        if (payout != null && !StoreKitManager.IsPaying)
        {
            this.promotionProxy.ValidateOffer(Promotion.id);
			StoreKitManager.IsPaying = true;
			StoreKitManager.AddPayment(payout);

			// Closes this dialog and also the payment dialog if it is open underneath.
			if (DialogContentComponent != null) 
			{
				this.DialogsProxy.CloseDialogByID(BeginnerOfferBonusDialogMediator.NAME);
				if (this.DialogsProxy.IsDialogOpened("paymentDialog")) 
				{
					this.DialogsProxy.CloseDialogByID("paymentDialog");
				}
			}
        }
    }

    public IListItem GetItem(TableView tableView, int index)
    {
        ShopItemDetailsDoubleItem listItem = tableView.DequeueReusableItem(ShopItemDetailsDoubleItem.TypeName) as ShopItemDetailsDoubleItem;
        if (listItem == null)
        {
            listItem = tableView.CreatNewItem(DialogContentComponent.doubleItem) as ShopItemDetailsDoubleItem;
        }
        listItem.Visible = true;

        // Two items per row, rounded up. Example: 5 items give 3 rows; row 2 binds item 4 on the
        // left, and index 5 is not below 5, so the right half is hidden.
        int RowNum = Mathf.CeilToInt(items.Count / (float)2);
        if (index < RowNum)
        {
            int left_i = index * 2;
            DialogContentComponent.BindData(listItem.leftItem, items[left_i]);
            int right_i = index * 2 + 1;
            bool enable = right_i < items.Count;
            if (enable)
            {
                DialogContentComponent.BindData(listItem.rightItem, items[right_i]);
            }
            // Set on every call because a reused cell may still have its right half hidden or
            // shown from an earlier row.
            listItem.rightItem.gameObject.SetActive(enable);

        }

        return listItem;
    }

    public int NumOfRows(TableView tableView)
    {
        // Same rounding as in GetItem, so the two always agree on the row count.
        int totalNum = Mathf.CeilToInt(items.Count / (float)2);
        return totalNum;
    }

    #region INotificationHandler implementation
    
    public override IList<string> ListNotificationInterests()
    {
        IList<string> notificationInterests = base.ListNotificationInterests();
        notificationInterests.Add("heartBeatCmd");

        return notificationInterests;
    }
    
    public override void HandleDialogNotification(PureMVC.Interfaces.INotification notification)
    {
        base.HandleDialogNotification(notification);
        
        switch (notification.Name)
        {
            case "heartBeatCmd":
                // The proxy recomputes the time first, so the header and the zero check both see
                // the updated value.
                promotionProxy.UpdatePromotionRemainingTime(Promotion);
                DialogContentComponent.offerHeader.UpdatePromotionTime(Promotion.RemainingTime);
                if (Promotion.RemainingTime <= 0)
                {
                    DialogsProxy.CloseDialogByID(NAME);
                }
                break;
        }
    }

    #endregion

}
