/*
 * Bridges the native store's purchase events to the game server and the PureMVC facade, sharing
 * state through static ApplicationVO fields. RequestPayout fetches the server's package list once,
 * keeps the response, stores the caller's callback and asks the store for prices.
 * productListReceived then merges those prices into the visible and invisible package lists and
 * hands the visible list to the stored callback. A purchase awaiting confirmation is posted to the
 * server for verification; a success finishes the transaction, reports it to analytics, plays
 * feedback, reloads the player and schedules a delayed pop. OnEnable and OnDisable subscribe and
 * unsubscribe the store event handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Patterns;
using JsonFx.Json;
using ErrorType = MiteTo.ErrorType;

public class StoreKitListener : MonoBehaviour {
    /// <summary>
    /// Overwritten by each server fetch in RequestPayout and never cleared, so every later product
    /// list also reaches the last callback stored.
    /// </summary>
    public static Action<List<PayoutVo.Payout>> payoutListCallback;
    /// <summary>
    /// Invoked with no arguments when the store's product request fails; while it is null the
    /// failure goes unreported.
    /// </summary>
    public static Action payoutListFailedCallback;

    private static void DebugPut(string method, string msg) {
        Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@\n"+method+"\n"+msg);
    }

    /// <summary>
    /// ApplicationVO.payoutList stays null until the first productListReceived, so until then each
    /// call starts a server fetch, and the callback fires only after the store answers, not when
    /// the server does. Once the list is cached, the callback runs synchronously with it.
    /// </summary>
    public static void RequestPayout(Action<List<PayoutVo.Payout>> callBack = null, bool hasLoadingMask = false, bool retry = true) {

        if (ApplicationVO.payoutList == null) {
			// Several calls made before the store answers each start a fetch, and only the
			// callback from the last response survives.
			DServerConnection.instance.Get<PayoutVo>("payouts", payoutResponse => {
				ApplicationVO.payoutResponse = payoutResponse;

				// delegate receiveing iTunes product list
				payoutListCallback = callBack;

				// The product request is answered through productListReceived or
				// productListReuestFailed, which need this component enabled to be subscribed.
				StoreKitManager.AddNativePaymentObserver ();
				StoreKitManager.RequestProducts (payoutResponse.ProductIds ());

			}, null, hasLoadingMask, retry, false);
		} else {
			// A null callback is allowed; on the cached path nothing else happens.
			if (callBack != null) {
				callBack(ApplicationVO.payoutList);
            }
        }
    }
    #region StoreKit(iTunes)
    /// <summary>
    /// Each += here must have a matching -= in OnDisable, or a disabled listener keeps receiving
    /// events and re-enabling it adds duplicate handlers.
    /// </summary>
    void OnEnable () {
        RegisterCallback();
    }

    void RegisterCallback()
    {
        StoreKitManager.productPurchaseAwaitingConfirmationEvent += productPurchaseAwaitingConfirmationEvent;
        StoreKitManager.purchaseFailedEvent += purchaseFailed;
        StoreKitManager.purchaseCanceledEvent += purchaseCanceled;
        StoreKitManager.productListReceivedEvent += productListReceived;
        StoreKitManager.productListRequestFailedEvent += productListReuestFailed;
    }

    void OnDisable() {
        StoreKitManager.productPurchaseAwaitingConfirmationEvent -= productPurchaseAwaitingConfirmationEvent;
        StoreKitManager.purchaseFailedEvent -= purchaseFailed;
        StoreKitManager.purchaseCanceledEvent -= purchaseCanceled;
        StoreKitManager.productListReceivedEvent -= productListReceived;
        StoreKitManager.productListRequestFailedEvent -= productListReuestFailed;
    }

    /// <summary>
    /// A package is kept only if the store returned a product with the same id, and its price is
    /// overwritten with the store's formatted price. The order follows the server's packages:
    /// server A, B, C and store C, A gives A, C, with B dropped. An empty store list is logged but
    /// still processed, leaving payoutList empty.
    /// </summary>
    void productListReceived(List<StoreKitProduct> allProducts) {
        if (allProducts.Count == 0) {
            AltatixLogger.Error(ErrorType.PaymentError, 0, "Empty payout list from itunes");
        }
        // Must be read before the assignment below, since that makes allProducts non-null for
        // every later list.
        bool signInsFirstList = ApplicationVO.allProducts == null;
        ApplicationVO.allProducts = allProducts; // DEBUG
        // A new list rather than a cleared one, so lists already handed to callbacks keep their
        // old contents.
        ApplicationVO.payoutList = new List<PayoutVo.Payout>();
        for (int i = 0; i < ApplicationVO.payoutResponse.result.packages.Count; i++) {
            for (int j = 0; j < allProducts.Count; j++) {
                if (ApplicationVO.payoutResponse.result.packages [i].itunes_productid == allProducts [j].productIdentifier) {
                    ApplicationVO.payoutResponse.result.packages [i].price = allProducts [j].formattedPrice;
                    ApplicationVO.payoutList.Add (ApplicationVO.payoutResponse.result.packages [i]);
                }
            }
        }
        // Matched the same way; a null list from the server leaves invisible_products empty rather
        // than null.
        ApplicationVO.invisible_products = new List<PayoutVo.Payout>();
        if (ApplicationVO.payoutResponse.result.invisible_products != null){
           for (int i = 0; i < ApplicationVO.payoutResponse.result.invisible_products.Count; i++) {
               for (int j = 0; j < allProducts.Count; j++) {
                   if (ApplicationVO.payoutResponse.result.invisible_products [i].itunes_productid == allProducts [j].productIdentifier) {
                       ApplicationVO.payoutResponse.result.invisible_products [i].price = allProducts [j].formattedPrice;
                       ApplicationVO.invisible_products.Add (ApplicationVO.payoutResponse.result.invisible_products [i]);
                   }
               }
           }
        }
        // The beginner protection's offer waits for its product's price; it shows once a start, on the
        // sign-in's first product list.
        if (signInsFirstList)
            (ApplicationFacade.Instance.RetrieveProxy(BeginnerProtectionProxy.NAME) as BeginnerProtectionProxy).CheckBeginnerProtection();
        if (payoutListCallback != null) {
            // The loading screen is hidden only when a callback is waiting for the list.
            ApplicationFacade.Instance.MainContainer.screenLoading.Visible = false;
            payoutListCallback(ApplicationVO.payoutList);
        }
    }

    /// <summary>
    /// The error text is ignored.
    /// </summary>
    void productListReuestFailed(string error) {
        if (payoutListFailedCallback != null) {
            payoutListFailedCallback();
        }
    }

    void purchaseCanceled(string error)
    {
        // Without a main container, neither the loading screen change nor the paymentCanceled
        // notification happens.
        if(ApplicationFacade.Instance.MainContainer != null)
        {
            ApplicationFacade.Instance.MainContainer.screenLoading.Visible = false;
            ApplicationFacade.Instance.SendNotification("paymentCanceled");
        }
    }

    /// <summary>
    /// Unlike cancellation, both notifications are sent even when the main container is missing;
    /// only hiding the loading screen depends on it.
    /// </summary>
    void purchaseFailed(string error) {
        AltatixLogger.Error(ErrorType.PaymentError, 0, "Error log: " + error.ToString());

        //show confirm
        string message = "confirm.googleplay-payment-request-list-fail.description";
        ConfirmationVO vo = new ConfirmationVO(PrivetorUtilities.DI18n.T(message), PrivetorUtilities.DI18n.T("confirm.error.title"),
             true, ConfirmationVO.CONFIRM_BIT);

        ApplicationFacade.Instance.SendNotification("showConfirmation", vo);
        
        ApplicationFacade.Instance.SendNotification("paymentFailed");

        //close peyment's loading
        if (ApplicationFacade.Instance.MainContainer != null)
        {
            ApplicationFacade.Instance.MainContainer.screenLoading.Visible = false;
        }
    }
    
    /// <summary>
    /// A missing product list or product is only logged, and the flow continues with product null.
    /// If the server response has no package for the id, it returns before posting and without
    /// finishing the transaction.
    /// </summary>
    void productPurchaseAwaitingConfirmationEvent(StoreKitTransaction transaction) {
        var soundProxy = ApplicationFacade.Instance.RetrieveProxy("sound") as SoundProxy;
        var product = ApplicationVO.allProducts != null ? ApplicationVO.allProducts.Find(p => p.productIdentifier == transaction.productIdentifier) : null;
        if (ApplicationVO.allProducts == null) {
            Debuger.LogError("ApplicationVO.allProductions is null");
            GATABI.Log("pay_serverresponse", "ApplicationVO.allProductions is null when productPurchaseAwaitingConfirmationEvent");
        }
        if(product == null)
        {
            DebugPut("productPurchaseAwaitingConfirmationEvent", "Product == null");
            GATABI.Log("pay_serverresponse", "AProduct == null when productPurchaseAwaitingConfirmationEvent");
        }
        if (ApplicationVO.payoutResponse.PayoutByProductId(transaction.productIdentifier) == null){
            GATABI.Log("pay_serverresponse", "PayoutByProductId is null when productPurchaseAwaitingConfirmationEvent");
            return;
        }
        // The verification body nests every field under a single "receipt" key.
        var postData = new Dictionary<string, IDictionary<string, string>>
        {{ "receipt",
            new Dictionary<string, string> {
                {"response-data", transaction.purchaseData},
                {"source", StoreKitManager.currentSource},
                {"externalTrkid", transaction.externalTrkid},
                {"payoutid", transaction.payoutid}, // In case of result of pay.json/status
                {"response-signature", transaction.dataSignature} // Used by receipt verification
            }
        }};

        string requestURL = "pay?payment_api=verifyresponse";

        GATABI.SetEvent("pay_waitforserver");
        // Arguments after the callbacks are passed through to the connection; the second lambda
        // handles request errors.
        DServerConnection.instance.Post<PayResultVO>(requestURL, postData, payResponse => {
            // Cleared on any server reply, whether or not the purchase was accepted.
            StoreKitManager.currentSource = string.Empty;
            // Compared case-insensitively; "true" and "alreadyactivated" both count as verified,
            // and any other value finishes the transaction with none of the success effects.
            switch(payResponse.result.success.ToLower()) {
            case "true":
            case "alreadyactivated":
                SODAImpl.Instance.PurchaseVerified(transaction.purchaseData);
				DebugPut("productPurchaseAwaitingConfirmationEvent", "Pay.json Success");

				StoreKitManager.FinishTransaction(transaction);
                StoreKitManager.FinishTransactionOfMobileAppTracking(transaction,product);

                string EIMS_PAYMETHOD = "Google";
                
                // purchaseData is read as a flat JSON string map; its orderId becomes the reported
                // transaction id, otherwise the literal below is used.
                Dictionary<string, string> dict = JsonReader.Deserialize<  Dictionary <string, string >  >(transaction.purchaseData);
                string EIMS_TID = "Test Purchased";
                if (dict.ContainsKey("orderId")) EIMS_TID = dict["orderId"];
                
                // Micros to currency units: "4990000" gives 4.99 and EIMS_REVENUE "4.99"; with no
                // product it reports "0.00".
                decimal num = product != null ? decimal.Parse(product.price_amount_micros) / 1000000 : 0;
                string EIMS_REVENUE = num.ToString("F2");

                // The empty catch keeps an analytics exception from stopping the rest of the
                // success path.
                try {
                    if(transaction != null && product != null ){
                         GATA.OnRecharge(EIMS_TID,transaction.productIdentifier,EIMS_REVENUE,product.currencyCode,EIMS_PAYMETHOD,0);
                    }
                } catch (System.Exception) {}

                soundProxy.PlaySound("SFX/purchase_complete", SoundChannel.SFX, 0);
                var toaster = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
                toaster.ShowMessage(PrivetorUtilities.DI18n.T("confirm.payment-success.description"), "toaster_i");
                // After the player reloads, the bought id is compared with the first package
                // flagged extendprotection "1", visible list first, to send the extra
                // beginner-protection notification; paymentSucess is sent in every case.
                PlayerProxy.Instance.load(()=>{
                    PayoutVo.Payout bpPackage = ApplicationVO.payoutList.Find(p => p.extendprotection == "1");
                    if(bpPackage == null){
                        bpPackage = ApplicationVO.invisible_products.Find(p => p.extendprotection == "1");
                    }
                    if (bpPackage != null && transaction.productIdentifier == bpPackage.itunes_productid) {
                            ApplicationFacade.Instance.SendNotification ("beginner_protection_payment_sucess");
                    }
                    ApplicationFacade.Instance.SendNotification("paymentSucess");
                });
				PayoutVo.Payout payoutPackage = ApplicationVO.payoutResponse.result.packages.Find (package => package.itunes_productid == transaction.productIdentifier);
				if (payoutPackage == null && ApplicationVO.payoutResponse.result.invisible_products != null) {
					payoutPackage = ApplicationVO.payoutResponse.result.invisible_products.Find(package=> package.itunes_productid == transaction.productIdentifier);
				}
                if (payoutPackage != null) {
                    // The tracked value is 70 percent of the package's cents, truncated: 499 cents
                    // gives 349.3 and "349".
                    NativeCaller.TrackNanigansPurchase (ApplicationVO.naid.ToString (), ((int)(payoutPackage.cents * 0.7f)).ToString ());
                }

                // The pop is scheduled 10 seconds later and can be cancelled through
                // CancelPopPrivetor.
                Invoke("PreparePop", 10f);

				RubymineProxy rubymineProxy = ApplicationFacade.Instance.RetrieveProxy("RubymineProxy") as RubymineProxy;
                // With the feature on, the status goes through the proxy's update; otherwise it is
                // only stored on ApplicationProxy.
                if (rubymineProxy.IsRubyMineFeaturedOn) {
					rubymineProxy.UpdateRubyMineState(payResponse.result.ruby_mine_status, true);
                } else {
                    ApplicationProxy applicationProxy = Facade.Instance.RetrieveProxy("ApplicationProxy") as ApplicationProxy;
                    applicationProxy.ruby_mine_status = payResponse.result.ruby_mine_status;
                }

                break;
            default:
                StoreKitManager.FinishTransaction(transaction);
                break;
            }
        }, vo => {
            if (postData != null)
            {
                string info = string.Empty;

                foreach (KeyValuePair<string, IDictionary<string, string>> item in postData)
                {
                    if (!string.IsNullOrEmpty(info))
                    {
                        info += ", ";
                    }

                    info += item.Key + " : ";

                    foreach (KeyValuePair<string, string> field in item.Value)
                    {
                        info += "[" + field.Key + ", " + field.Value + "]";
                    }
                }

                GATABI.Log("pay_serverresponse", info);
            }
			DebugPut("productPurchaseAwaitingConfirmationEvent", "pay error callback : "+vo.ToString());
        }, true, true, false);
    }

	#region Instance
	/// <summary>
	/// Set in Awake, so with several instances the last one awakened wins.
	/// </summary>
	public static StoreKitListener Instance { get { return instance; } }
	static StoreKitListener instance;

	void Awake(){ instance = this; }
	#endregion

	public void CancelPopPrivetor(){
		// Cancels every pending PreparePop on this component, not just the latest.
		CancelInvoke ("PreparePop");
	}

	void PreparePop(){
		ApplicationFacade.Instance.SendNotification ("show_privetor_pop_login");
		// Cancelling after sending means purchases within ten seconds of each other, each
		// scheduling a pop, produce a single pop.
		CancelPopPrivetor ();
	}
	#endregion
}
