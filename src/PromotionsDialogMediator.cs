/*
 * Drives a promotion offer dialog that can be opened under either of two dialog IDs, and links its
 * buy button to an in-app store purchase. On creation the mediator stores the opening request,
 * whose Data is the PromotionVO. It then refreshes the countdown, shows the store price when one
 * is found and logs an analytics event. A purchase looks for the payout whose currency equals the
 * promotion's ruby_package, first in the visible list and then in the invisible products; if no
 * match is found, it fetches payouts and retries. Store outcomes and heartbeats arrive as
 * notifications that close the dialog, clear the paying flag or re-enable the button.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using PureMVC.Interfaces;

/// <summary>
/// This mediator handles all the dialog's specific logic
/// </summary>
public class PromotionsDialogMediator : DialogMediator<PromotionsDialog>
{
	/// <summary>
	/// Registration name of the mediator; the dialog IDs it serves are passed separately in the
	/// constructor.
	/// </summary>
	public const string NAME = "promotions";

	/// <summary>
	/// Set in OnDialogCreated; Promotion reads through it, so any helper that touches Promotion
	/// must run after it is assigned.
	/// </summary>
	private DialogOpeningRequestVO request;

	/// <summary>
	/// Binds one mediator to both dialog IDs, so CloseDialog has to close whichever of the two is
	/// open.
	/// </summary>
	public PromotionsDialogMediator() : base( 
		PromotionsDialogMediator.NAME,
		new string[] { "beginner_offer_dialog", "offer_tool" } )
	{
	}

	#region Attributes 

	protected PromotionsProxy PromotionsProxy 
	{
		// Looked up through the facade on each access instead of being cached.
		get { return Facade.RetrieveProxy( "PromotionsProxy" ) as PromotionsProxy; }
	}

	/// <summary>
	/// Turned off on click and back on after a cancel or failure, or when a dialog of type
	/// "paymentDialog" is closed, so a purchase cannot be started twice at once.
	/// </summary>
	bool PayButtonEnabled 
	{ 
		get { return this.DialogContentComponent.BuyButtonEnabled; }
		set { this.DialogContentComponent.BuyButtonEnabled = value; }
	}

	private PromotionVO Promotion 
	{ 
		// The as-cast yields null when the request's Data is not a PromotionVO.
		get { return this.request.Data as PromotionVO; }
	}

	/// <summary>
	/// Both lists are read from static ApplicationVO fields on each access, so lookups see whatever
	/// those fields hold at call time.
	/// </summary>
	private List<PayoutVo.Payout> PayoutList{get{return ApplicationVO.payoutList;}}
	private List<PayoutVo.Payout> Invisible_products{get{return ApplicationVO.invisible_products;}}

	#endregion
	 

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);

		// Must precede UpdatePromotion, which reads Promotion through the stored request.
		this.request = request;

		// This can already close the dialog if the time has run out, but the setup below still
		// runs.
		this.UpdatePromotion();

		// Only the offer-tool variant exposes a details event, so the beginner dialog skips this.
		OfferToolDialog offerToolDialog = DialogContentComponent as OfferToolDialog;
		if (offerToolDialog != null)
		{
			offerToolDialog.OpenDetailsHandler += HandleOpenDetailsHandler;
		}

		this.DialogContentComponent.Promotion = this.Promotion;
		// The button is disabled first, then the click is logged and the payment is tried; if no
		// product matches, payouts are fetched and OnRequestPayoutComplete retries.
		this.DialogContentComponent.PayMentHandler += delegate(object sender, EventArgs e) { 
			this.PayButtonEnabled = false; 
			this.PromotionsProxy.LogBI("payer_reactivation_click_buy_now", this.Promotion.offer_type);
			ShowStorekitDebug();
			if(!AddPaymentToStoreKitManager())
						StoreKitListener.RequestPayout(OnRequestPayoutComplete, true, true);
		};

		SoundProxy soundProxy = Facade.RetrieveProxy( "sound" ) as SoundProxy;
		soundProxy.PlaySound("SFX/chest_open", SoundChannel.SFX);

		// showText stays empty unless a matching payout exists, in which case the button keeps its
		// default text.
		string showText = string.Empty;
		if (GetPriceFromStoreKitManager(ref showText))
			this.DialogContentComponent.UpdateBuyButtonText(showText);

		this.PromotionsProxy.LogBI("payer_reactivation_offer_popup", this.Promotion.offer_type);
	}


		/// <summary>
		/// Returns true only when a matching payout was found and queued. A null or empty
		/// PayoutList returns false without checking the invisible products. For example, if
		/// ruby_package "X" is missing from PayoutList but present in the invisible products, that
		/// entry is bought.
		/// </summary>
		bool AddPaymentToStoreKitManager()
		{
			bool hascontain = false;
			bool result = (PayoutList != null && PayoutList.Count > 0);
			if(result)
			{
				PayoutVo.Payout selectedProduct =  PayoutList.Find(p=> p.currency == Promotion.ruby_package);
				if(selectedProduct == null)
					selectedProduct =  Invisible_products.Find(p=> p.currency == Promotion.ruby_package);

				if(selectedProduct != null)
				{
						// The offer is validated before the payment is handed to the store.
						PromotionsProxy.ValidateOffer(Promotion.id);
						StoreKitManager.AddPayment(selectedProduct);	
						hascontain = true;
				}
			}
			return hascontain;
		}

		/// <summary>
		/// A null list closes the dialog. Otherwise the purchase is retried once, and if it still
		/// finds no product, a new payment list is requested for the offer type.
		/// </summary>
		void OnRequestPayoutComplete(List<PayoutVo.Payout> payoutList)
		{
			if(payoutList == null)
				CloseDialog();
			else if(!(AddPaymentToStoreKitManager()))
				SendNotification("requestPaymentList", StoreKitManager.TYPE_OFFER);
		}

		private void ShowStorekitDebug()
		{
			string normalTT = string.Empty;

			normalTT += ">>> Storekit debug \n";
			normalTT += "Offer ruby pack : " + this.Promotion.ruby_package + " \n\n";

			if(PayoutList == null)
				normalTT += "Payout list NULL";
			else
				foreach(PayoutVo.Payout payout in PayoutList)
				normalTT += " / " + payout.currency;
		}

	
	/// @see PureMVC.Patterns.Mediator.listNotificationInterests()
	public override IList<string> ListNotificationInterests()
	{
		// These names must match the strings the senders use exactly.
		IList<string> notifications = base.ListNotificationInterests();
		notifications.Add( "heartBeatCmd" );
		notifications.Add("paymentSucess");
		notifications.Add("paymentCanceled");
		notifications.Add("paymentFailed");
		return notifications;
	}
	
	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);

		switch (notification.Name) {
		// Clears the global paying flag here; the pay button is re-enabled in
		// HandleDialogNotification instead.
		case "paymentSucess":
			this.CloseDialog();

			// Refreshes promotions so the purchased offer's state is reloaded.
			this.PromotionsProxy.RequestPromotions(null , false);

			SoundProxy soundProxy = Facade.RetrieveProxy( "sound" ) as SoundProxy;
			soundProxy.PlaySound("SFX/purchase_complete", SoundChannel.SFX);

			StoreKitManager.IsPaying = false;
				break;
		case "paymentCanceled":
		case "paymentFailed":
			StoreKitManager.IsPaying = false;
			break;
		}
	}
	
	
	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
		
		switch (notification.Name)
		{
		case "heartBeatCmd":
			// Each heartbeat recomputes the remaining time and may close the dialog.
			this.UpdatePromotion();
			break;
		case "paymentCanceled":
		case "paymentFailed":
			this.PayButtonEnabled = true;
			break;
		case "dialogSystem_closeCurrentDialog":
			// Only the closing of a dialog of type "paymentDialog" re-enables buying; other closes
			// leave the button as it is.
			if(notification.Type == "paymentDialog")
			{
				this.PayButtonEnabled = true;
			}
			break;
		}
	}
	
	
	
	#region Helpers
	
	/// <summary>
	/// Pushes the remaining time to the view and closes both offer dialogs when it is zero or
	/// negative; for example, RemainingTime -1 shows -1 and then closes.
	/// </summary>
	private void UpdatePromotion()
	{
			
		int timeLeft = this.Promotion.RemainingTime;
		this.DialogContentComponent.UpdatePromotionTime( timeLeft );

		if ( timeLeft <= 0 )
		{ 
			this.CloseDialog();
		}

		// Closes when the theme of the view's promotion differs from the request's; the check is
		// skipped if either promotion is null.
		if (this.DialogContentComponent.Promotion != null && this.Promotion != null && 
			this.DialogContentComponent.Promotion.theme != this.Promotion.theme)
		{
			this.CloseDialog();
		}
	}

	private void CloseDialog()
	{
		// Each ID is checked before closing, so only the dialogs that are actually open are
		// closed.
		if ( this.DialogsProxy.IsDialogOpened("beginner_offer_dialog") )
		{
			this.DialogsProxy.CloseDialogByID("beginner_offer_dialog");
		}

		if ( this.DialogsProxy.IsDialogOpened("offer_tool") )
		{
			this.DialogsProxy.CloseDialogByID("offer_tool");
		}
	}

		private void HandleOpenDetailsHandler(object sender, ListItem.ItemEventArgs e)
		{
			ListItem.ItemEventArgs itemEventArgs = e;
			// The item body is cast to ShopItemVO, so anything else is passed on as null.
			this.DialogsProxy.OpenDialog("shopItemDetails", itemEventArgs.body as ShopItemVO, false);
		}

		/// <summary>
		/// Uses the same two-list lookup as AddPaymentToStoreKitManager but only reads the price;
		/// price is left unchanged when it returns false.
		/// </summary>
		bool GetPriceFromStoreKitManager(ref string price)
		{
			bool haspayout = false;
			bool result = (PayoutList != null && PayoutList.Count > 0);
			if(result)
			{
				PayoutVo.Payout selectedProduct =  PayoutList.Find(p=> p.currency == Promotion.ruby_package);
				if(selectedProduct == null)
					selectedProduct =  Invisible_products.Find(p=> p.currency == Promotion.ruby_package);

				if(selectedProduct != null)
				{
					price = selectedProduct.price;
					haspayout = true;
				}
			}
			return haspayout;
		}

	#endregion
}
