/*
 * Drives the payment dialog, which lists promotion offers and a blue light progress bar.
 * OnRegister fetches the dialog, blue light and promotion proxies, and the dialog callbacks and
 * handlers below all depend on them. The global notifications "requestPaymentList" and
 * "requestPaymentListFilter" call PlayerProxy.Instance.Pay, and the callback opens the dialog. For
 * the filtered variant, the threshold field is passed along inside a FilterRuby and read back in
 * OnDialogCreated, which then fills the offer list. StoreKitManager.IsPaying is cleared when the
 * dialog is built and set when a purchase starts, so that a second tap cannot start another
 * payment while the first is running.
 */
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;

/// <summary>
/// 计费相关
/// </summary>
public class PaymentMediator : DialogMediator<PaymentDialog>
{
    #region constant
    /// <summary>
    /// Declared with new, so it hides the base NAME and this mediator registers under its own name.
    /// </summary>
    public new const string NAME = "paymentMediator";
    /// <summary>
    /// Request data that carries a ruby threshold. ProductionFilterListCallBack creates it, and
    /// OnDialogCreated unpacks it.
    /// </summary>
    public class FilterRuby
    {
        public int threshold;

        public FilterRuby(int threshold)
        {
            this.threshold = threshold;
        }
    }
    #endregion

    #region field
    /// <summary>
    /// dialog proxy
    /// </summary>
    private DialogsProxy dialogProxy;

    /// <summary>
    /// blue light proxy
    /// </summary>
    private BlueLightProxy blueLightProxy;

    /// <summary>
    /// Owns PromotionList, the shared list of PromotionVO objects that this mediator fills with
    /// payout and price data.
    /// </summary>
    private PromotionsProxy promoProxy;

    /// <summary>
    /// Threshold of Ruby to Filter Promotion
    /// </summary>
    private int threshold;
    #endregion

    #region init
    /// <summary>
    /// "paymentDialog" is the same ID that the callbacks compare with CurrentOpenedDialogID and
    /// that HandleOnPaymentHandler closes.
    /// </summary>
    public PaymentMediator() : 
        base(NAME, "paymentDialog")
    {
    }
    #endregion

    #region impletion

    public override void OnRegister()
    {
        base.OnRegister();
        dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        blueLightProxy = Facade.RetrieveProxy("blueLightProxy") as BlueLightProxy;
        promoProxy = Facade.RetrieveProxy("PromotionsProxy") as PromotionsProxy;
    }


    /// <summary>
    ///
    ///计费相关的回调。
    ///这里要保证DialogCreat 后必须update 数据。
    ///
    /// </summary>
    /// <param name="request"></param>
    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        (Dialog as MainDialog).HasRubiesButton = false;

        // Subscribes the component events on every dialog creation.
        InitEventHandler();

        InitBlueLight();

        // Reset to 0 first so that a plain open does not keep a threshold from an earlier filtered
        // open.
        threshold = 0;

        // Only FilterRuby data changes the threshold. For example, FilterRuby(200) sets it to 200,
        // while a payout list sent by ProductListCallBack leaves it at 0.
        if (request.Data != null && request.Data is FilterRuby)
        {
            threshold = (request.Data as FilterRuby).threshold;
        }

        // Fills the offers right away when the proxy already has promotions. Otherwise it only
        // sends a request, so the reload below draws no offers yet.
        InitOfferList();

        
        DialogContentComponent.tableView.ReloadData();

        // Scrolls to the entry for the stored source, then clears the static value so that later
        // opens do not jump to it again.
        DialogContentComponent.JumpTableView(PromotionsProxy.currentSource);
        PromotionsProxy.currentSource = null;

    }

    private void InitEventHandler()
    {
        DialogContentComponent.OnChestHandler += HandleOnChestHandler;
        DialogContentComponent.OnOpenMoreHandler += HandleOnOpenMoreHandler;
        DialogContentComponent.OnPaymentHandler += HandleOnPaymentHandler;
        DialogContentComponent.OnGetFreeRubiesHandler += HandleGetFreeRubiesButtonClicked;
        DialogContentComponent.OnUpdatePromotionHandler += this.HandleOnUpdatePromotionHandler;
    }

    /// <summary>
    /// 初始化blue light
    /// </summary>
    private void InitBlueLight()
    {
        // If the proxy is already initialised, the bar is drawn right away. Otherwise the callback
        // draws it later and reloads the table.
        if (blueLightProxy.isInitBlueLight)
        {
            UpdateBlueLightBar();
        }
        else
        {
            blueLightProxy.InitBlueLight(delegate(bool result)
            {
                UpdateBlueLightBar();
                // The callback can run after the dialog has closed, so the component and the table
                // are checked before the reload.
                if (DialogContentComponent != null && DialogContentComponent.tableView != null)
                {
                    DialogContentComponent.tableView.ReloadData();
                }
            });
        }
    }

    /// <summary>
    /// 更新Light Bar
    /// </summary>
    private void UpdateBlueLightBar()
    {
        if (DialogContentComponent != null)
        {
            // When the status is on, the bar shows the player's total rubies out of the tier's
            // ruby amount at the current tier level. When it is off, any bar is removed.
            if (blueLightProxy.Blue_light.status)
            {
                int ruby = blueLightProxy.Player_blue_light.total_rubies;
                int level = blueLightProxy.Player_blue_light.tier_level;
                int maxRuby = blueLightProxy.Player_blue_light.tier_rubies;

                DialogContentComponent.AddBlueLightBar(new BlueLightVO(ruby, maxRuby, level));
            }
            else
            {
                DialogContentComponent.RemoveBlueLightBar();
            }
        }
    }

    /// <summary>
    /// 初始化Offer列表
    /// </summary>
    private void InitOfferList()
    {
        // Clears the in-progress flag each time the dialog is built, so a payment flag left from
        // an earlier purchase no longer blocks HandleOnPaymentHandler.
        StoreKitManager.IsPaying = false;

        if (promoProxy.PromotionList != null)
        {
            UpdateOfferList(threshold);
        }
        else
        {
            promoProxy.RequestPromotions(null, false);
        }
    }

    /// <summary>
    /// 更新Offer列表
    /// </summary>
    /// <param name="thresholdValue"></param>
    private void UpdateOfferList(int thresholdValue)
    {
        //DialogContentComponent被 destroied也会报异常，做check
        if (DialogContentComponent != null && promoProxy.PromotionList != null)
        {
            // Writes data into the proxy's own PromotionVO objects. Each one gets its payout and a
            // price string.
            foreach (PromotionVO v in promoProxy.PromotionList)
            {
                PayoutVo.Payout p = promoProxy.GetPayoutByPromotion(v);
                v.payout = p;
                if (p != null)
                {
                    // The price is taken from the store product whose identifier equals the
                    // payout's itunes_productid. If allProducts is null or no product matches, the
                    // price is an empty string.
                    StoreKitProduct product = ApplicationVO.allProducts == null ? null : ApplicationVO.allProducts.Find(pro => pro.productIdentifier == p.itunes_productid);
                    v.formattedPrice = product != null ? product.formattedPrice : string.Empty;
                }
                else
                {
                    // A promotion without a payout shows "0" as its price.
                    v.formattedPrice = "0";
                }
            }
            // The threshold goes to the component together with the list; the mediator itself
            // filters nothing.
            DialogContentComponent.UpdateOffertList(promoProxy.PromotionList, thresholdValue);
        }
    }

    #region Dialog Event Handler
    private void HandleOnChestHandler(object sender, System.EventArgs e)
    {
        // Flag 0 and the items for the player's current tier are passed as dialog data. The blue
        // light dialog opens only when items are returned.
        Dictionary<string, object> val = new Dictionary<string, object>();
        val["flag"] = 0;
        val["items"] = blueLightProxy.GetItemByTierLevel();

        if (val["items"] != null)
        {
            dialogProxy.OpenDialog("blueLightDialog", val, false, null);
        }
    }

    private void HandleOnOpenMoreHandler(object sender, ListItem.ItemEventArgs e)
    {
        PromotionVO vo = e.body as PromotionVO;
        promoProxy.OpenPromotionDialogByTheme(vo, false);
    }

    private void HandleOnPaymentHandler(object sender, ListItem.ItemEventArgs e)
    {
        PromotionVO promotion = e.body as PromotionVO;
        // Ignores taps while a payment is in progress or when the event body is not a PromotionVO.
        if (promotion != null && !StoreKitManager.IsPaying)
        {
            // The promotion must still be in the proxy's current list, matched by id. Otherwise
            // the tap is dropped.
            PromotionVO find = promoProxy.PromotionList.Find(it => it.id == promotion.id);
            if (find != null)
            {
                promoProxy.ValidateOffer(promotion.id);
                PayoutVo.Payout p = promoProxy.GetPayoutByPromotion(promotion);
                // The purchase starts only when a payout exists. The list entry is marked as paid,
                // the dialog closes, the loading screen shows, and IsPaying is set before
                // AddPayment.
                if (p != null)
                {
                    find.havePay = true;
                    dialogProxy.CloseDialogByID("paymentDialog");
                    ApplicationFacade.Instance.MainContainer.screenLoading.Visible = true;
                    StoreKitManager.IsPaying = true;
                    StoreKitManager.AddPayment(p);
                }
            }
        }
    }

    private void HandleOnUpdatePromotionHandler(object sender, ListItem.ItemEventArgs e)
    {
        // Asks the promotion proxy for a fresh list without closing the dialog.
        promoProxy.RequestPromotions(null, false);
    }
    #endregion
    #region component event handler
    private void HandleGetFreeRubiesButtonClicked(object sender, System.EventArgs e)
    {
        TrialPayProxy trialPayProxy = Facade.RetrieveProxy("trialPay") as TrialPayProxy;
        trialPayProxy.OpenTrialPay();
    }
    #endregion
    #region NotificationInterests and handle
    public override IList<string> ListNotificationInterests()
    {
        // The first two names are handled in HandleNotification. The others are handled in
        // HandleDialogNotification.
        IList<string> result = base.ListNotificationInterests();
        result.Add("requestPaymentList");//请求商品列表
        result.Add("requestPaymentListFilter");//请求商品列表过滤
        result.Add("update_blue_light");// light bar
        result.Add("promotionUpdated");//活动更新了
        result.Add("show_alliance_gift");
        result.Add("update_rubymine_status");

        return result;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "requestPaymentList":
                // An optional string body is kept as StoreKitManager.currentSource. The loading
                // screen stays up until ProductListCallBack hides it.
                if (notification.Body != null)
                    StoreKitManager.currentSource = notification.Body as string;
                ApplicationFacade.Instance.MainContainer.screenLoading.Visible = true;
                PlayerProxy.Instance.Pay(ProductListCallBack);
                break;
            case "requestPaymentListFilter":
                // The body must be a boxed int: null throws here, and any other type throws on the
                // cast. The stored threshold is later wrapped in FilterRuby by
                // ProductionFilterListCallBack.
                if (notification.Body == null)
                {
                    throw new System.Exception("need one int value for filter");
                }
                threshold = (int)notification.Body;
                ApplicationFacade.Instance.MainContainer.screenLoading.Visible = true;
                PlayerProxy.Instance.Pay(ProductionFilterListCallBack);
                break;

            default:
                break;
        }
    }

    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);
        switch (notification.Name)
        {
            case "update_blue_light":
                UpdateBlueLightBar();
                DialogContentComponent.tableView.ReloadData();
                break;
            case "promotionUpdated":
                // Clears the component and rebuilds both the bar and the offers, keeping the
                // current threshold.
                DialogContentComponent.RemoveAll();
                UpdateBlueLightBar();
                UpdateOfferList(threshold);
                DialogContentComponent.tableView.ReloadData();
                break;
            case "show_alliance_gift"://显示联盟活动
            case "update_alliacne_gift_list"://更新联盟活动
                // Both alliance gift names share this refresh of the per-offer extra data, and the
                // component is null-checked first.
                if (DialogContentComponent != null) DialogContentComponent.UpdateOfferListExtraData();
                break;
            case "update_rubymine_status":
                if (DialogContentComponent != null) DialogContentComponent.UpdateOfferListExtraData();
                break;
            default:
                break;
        }
    }
    #endregion

    #region callback
    private void ProductListCallBack(List<PayoutVo.Payout> data)
    {
        // Opens the dialog only when it is not already built and not the current dialog. The
        // loading screen is hidden in either case.
        if (DialogContentComponent == null && dialogProxy.CurrentOpenedDialogID != "paymentDialog")
        {
            SendNotification("payout_list_ready");
            dialogProxy.OpenDialog("paymentDialog", data);
        }
        ApplicationFacade.Instance.MainContainer.screenLoading.Visible = false;
    }
    /// <summary>
    /// Sends the threshold set by "requestPaymentListFilter". For example, a body of 200 becomes
    /// FilterRuby(200), and OnDialogCreated restores 200 after its reset to 0.
    /// </summary>
    private void ProductionFilterListCallBack(List<PayoutVo.Payout> data)
    {
        if (DialogContentComponent == null && dialogProxy.CurrentOpenedDialogID != "paymentDialog")
        {
            SendNotification("payout_list_ready");
            dialogProxy.OpenDialog("paymentDialog", new FilterRuby(threshold));
        }
        ApplicationFacade.Instance.MainContainer.screenLoading.Visible = false;
    }
    #endregion

    #endregion
}
