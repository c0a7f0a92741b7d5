/*
 * Connects the game's in-app purchasing to a native Android payment object, and declares iOS
 * native entry points too. Static methods pass product queries, purchases and consumption to the
 * Java object, and skip the call in the editor. The native side reports back through the public
 * string-taking instance methods, which hide the loading screen and raise the static events. Awake
 * must run before any static call that uses androidPayment.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class StoreKitManager : MonoBehaviour
{
    public static event Action<List<StoreKitProduct>> productListReceivedEvent;
    public static event Action<string> productListRequestFailedEvent;
    public static event Action<StoreKitTransaction> productPurchaseAwaitingConfirmationEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<string> purchaseCanceledEvent;

    public static string TYPE_SHOP = "Shop";
    public static string TYPE_CHROME = "Chrome";
    public static string TYPE_SPEED_UP = "SpeedUp";
    public static string TYPE_UPSELL_MODEL = "Upsell";
    public static string TYPE_OFFER = "Offer";
    public static string TYPE_BUFF = "Buff";
    public static string TYPE_RES = "Resource";
    public static string TYPE_QUICK_SHOP = "QuickShop";

    public static string currentSource = string.Empty;

    public static AndroidJavaObject androidPayment;

    private void Awake()
    {
        // Setting the object's name to "StoreKitManager" gives native code a fixed name that
        // UnitySendMessage can target.
        gameObject.name = GetType().ToString();        
        if (!Application.isEditor)
        {
            // In the editor androidPayment stays null, so each static method that uses it checks
            // Application.isEditor first.
            androidPayment = new AndroidJavaObject("com.privetor.doamobile.Payment");
        }
    }

    #region Native

    [DllImport("__Internal")]
    private static extern void _AddNativePaymentObserver();

    [DllImport("__Internal")]
    private static extern void _RequestProducts(string ids);

    [DllImport("__Internal")]
    private static extern void _AddPayment(string productid, int quantity, string usrname);

    [DllImport("__Internal")]
    private static extern void _FinishTransaction(string transactionId);

    [DllImport("__Internal")]
    private static extern void _FinishTransactionOfMobileAppTracking(string product_price, string currency_code, int paymentQuantity);

    #endregion

    #region Events and delegates

    private void HideScreenLoading()
    {
        ShowScreenLoading = false;
    }

    public void productPurchaseAwaitingConfirmation(string json)
    {
        HideScreenLoading();
        // The JSON is parsed only when a listener is attached. Either way the loading screen is
        // hidden first.
        if (productPurchaseAwaitingConfirmationEvent != null)
        {
            var transaction = StoreKitTransaction.transactionFromJson(json);
            productPurchaseAwaitingConfirmationEvent(transaction);
        }
    }

    public void productPurchaseNeedRetry(string error)
    {
        // Unlike HideScreenLoading, this guards against a missing MainContainer. It then asks the
        // facade to show a localized restart-required confirmation.
        if (ApplicationFacade.Instance.MainContainer != null)
        {
            ApplicationFacade.Instance.MainContainer.screenLoading.Visible = false;
        }

        ConfirmationVO confirmationVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("confirm.payment-need-restart-game"), PrivetorUtilities.DI18n.T("confirm.error.title"), true, 2, string.Empty, null, null, false, false, string.Empty, null, string.Empty);
        ApplicationFacade.Instance.SendNotification("showConfirmation", confirmationVO);
    }

    public void productPurchaseFailed(string error)
    {
        HideScreenLoading();

        if (purchaseFailedEvent != null)
            purchaseFailedEvent(error);
    }

    public void productsReceived(string json)
    {
        // The event receives the whole product list parsed from the single JSON string.
        if (productListReceivedEvent != null)
            productListReceivedEvent(StoreKitProduct.productsFromJson(json));
    }

    public void productsRequestDidFail(string error)
    {
        if (productListRequestFailedEvent != null)
            productListRequestFailedEvent(error);
    }

    public void purchaseCanceled(string error)
    {
        HideScreenLoading();

        if (purchaseCanceledEvent != null)
            purchaseCanceledEvent(error);
    }

    #endregion

    #region Static Api

    /// <summary>
    /// This does nothing on any platform other than iPhone.
    /// </summary>
    public static void AddNativePaymentObserver()
    {
        if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _AddNativePaymentObserver();
        }
    }

    public static void RequestProducts(string[] ids)
    {
        // For example, {"gold1","gold2"} becomes "gold1,gold2". Any exception from the Java call
        // is swallowed, so a failure is visible only if the native side calls
        // productsRequestDidFail.
        string skuListParams = String.Join(",", ids);

        if (!Application.isEditor)
        {
            try
            {
                androidPayment.CallStatic("getSkuDetails", skuListParams);
            }
            catch (Exception)
            {
            }
        }
    }

    public static void getPurchases()
    {
        if (!Application.isEditor)
        {
            androidPayment.CallStatic("getPurchases");
        }
    }

    public static void AddPayment(PayoutVo.Payout payout)
    {
        // The loading screen is shown before the native purchase starts. It is hidden by the
        // awaiting-confirmation, failure or cancel callbacks.
        ShowScreenLoading = true;
        GATABI.SetEvent("pay_start");
        if (!Application.isEditor)
        {
            // The call sends three fields joined by "@=>@" in this order: tracking id, payout id,
            // product id. ApplicationVO.payoutResponse must already be loaded.
            androidPayment.CallStatic("getBuyIntent", ApplicationVO.payoutResponse.result.externalTrkid + "@=>@" + payout.payoutid + "@=>@" + payout.itunes_productid);
        }
    }

    public static void FinishTransaction(StoreKitTransaction transaction)
    {
        if (!Application.isEditor)
        {
            // Consumes the purchase identified by the transaction's id.
            androidPayment.CallStatic("consumePurchase", transaction.transactionIdentifier);
        }
    }

    public static void FinishTransactionOfMobileAppTracking(StoreKitTransaction transaction, StoreKitProduct product)
    {
        if (!Application.isEditor)
        {
            // Micros become currency units, so "1990000" becomes 1.99. decimal.Parse throws if the
            // string is not numeric.
            decimal price = decimal.Parse(product.price_amount_micros) / 1000000;
            androidPayment.CallStatic("finishTransactionOfMobileAppTracking", price.ToString(), product.currencyCode, transaction.quantity);
        }
    }

    #endregion

    /// <summary>
    /// This property simply wraps the static flag. Nothing in this class changes it.
    /// </summary>
    public static bool IsPaying 
    {
        get 
        {
            return isPaying;
        }
        set
        {
            isPaying = value;
        }
    }

    /// <summary>
    /// This reads and writes MainContainer's screen directly, so MainContainer must exist.
    /// </summary>
    private static bool ShowScreenLoading
    {
        get
        {
            return ApplicationFacade.Instance.MainContainer.screenLoading.Visible;
        }
        set
        {
            ApplicationFacade.Instance.MainContainer.screenLoading.Visible = value;
        }
    }
    
    private static bool isPaying;
}
