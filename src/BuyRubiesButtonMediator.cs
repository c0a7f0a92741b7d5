/*
 * Keeps every live buy-rubies button showing the player's current ruby balance and opens the
 * payment list when any of them is clicked. Buttons form a stack: the one passed to the
 * constructor sits at the bottom. Creating a dialog of the main-default, main-no-background or
 * payment type pushes its button, and closing a dialog of those types pops the most recently added
 * one. Each "updateRuby" notification rewrites the balance on every button in the stack.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;
using PureMVC.Patterns;
using PureMVC.Interfaces;

public class BuyRubiesButtonMediator : Mediator
{
	public new const string NAME = "buyRubiesButton";
	
	private List<BuyRubiesButton> buttons = new List<BuyRubiesButton>();
	
	public BuyRubiesButtonMediator ( BuyRubiesButton button ) :
	base ( NAME )
	{
		RegisterButton(button);
	}
	
	public void RegisterButton(BuyRubiesButton button)
	{
		buttons.Add(button);
		button.Clicked += OnButtonClicked;
		// A newly added button gets the current balance right away rather than waiting for the
		// next "updateRuby".
		UpdateButtonsBalance();
	}
	
	protected void UnregisterButton(BuyRubiesButton button)
	{
		buttons.Remove(button);
		button.Clicked -= OnButtonClicked;
	}
	
	void OnButtonClicked (object sender, EventArgs e) {
		OpenBuyRubiesDialog();
	}
	
	protected DialogsProxy dialogsProxy
	{
		get 
		{ 
			// Looked up on every access, not cached.
			return Facade.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy;
		}
	}
	
	public override IList<string> ListNotificationInterests ()
	{
		var notificationList = base.ListNotificationInterests();
		notificationList.Add("updateRuby");
		notificationList.Add(NotificationConstant.DIALOGS_DIALOG_CREATED);
		notificationList.Add(NotificationConstant.DIALOGS_CLOSE_CURRENT_DIALOG);
		return notificationList;
	}
	
	public override void HandleNotification (INotification notification)
	{
		base.HandleNotification(notification);
		switch ( notification.Name )
		{
			case "updateRuby":
			{
				UpdateButtonsBalance();
			}
			break;
			
			case NotificationConstant.DIALOGS_DIALOG_CREATED:
			case NotificationConstant.DIALOGS_CLOSE_CURRENT_DIALOG:
			{
				HandleOpenCloseDialog(notification) ;
			}
			break;
		}
	}
	
	private void UpdateButtonsBalance()
	{
		int rubies = (Facade.RetrieveProxy(PlayerProxy.NAME) as PlayerProxy).PlayerVO.rubies;
		foreach(var button in buttons)
		{
			button.Balance = Utils.FormattedNumber(rubies);
		}
	}
	
	private void HandleOpenCloseDialog (INotification notification)
	{
		// The notification type holds the dialog's id, which is used to find the dialog and read
		// its type.
		string dialogType = dialogsProxy.GetDialog(notification.Type).Type;
		
		if ( dialogType != DialogsTypes.MAIN_DEFAULT && 
			dialogType != DialogsTypes.MAIN_NO_BACKGROUND &&
			dialogType != DialogsTypes.PAYMENT ) 
		{
			return;
		}
		
		switch ( notification.Name )
	    {
			case NotificationConstant.DIALOGS_DIALOG_CREATED:
			{
				// The creation body carries the dialog template, whose dialog is expected to be a
				// MainDialog holding its own buy-rubies button.
				DialogTypeTemplateVO dialogInfo = (notification.Body as DialogOpeningRequestVO).DialogTypeTemplate;
				BuyRubiesButton button = (dialogInfo.Dialog as MainDialog).BuyRubiesButton;
				RegisterButton(button);
			 }
			break;
			case NotificationConstant.DIALOGS_CLOSE_CURRENT_DIALOG:
			{
				// Closing pops the last button added, so close notifications must come in the
				// reverse order of creation.
				UnregisterButton(buttons[buttons.Count-1]);
			}
			break;
		}
	}
	
	private void OpenBuyRubiesDialog () 
	{
		SendNotification("requestPaymentList", StoreKitManager.TYPE_CHROME);
	}
}
