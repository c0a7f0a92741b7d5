/*
 * Connects the chat rotator dialog to the rest of the game. When the dialog is created, and again
 * whenever CHAT_ROTATOR_UPDATED arrives, it pushes the rotator data held by ChatRotatorProxy into
 * the dialog view. A click on a rotator item is routed by the item's destination string to a
 * dialog, a notification or an external URL. Most routes first close the dialogs that are already
 * open.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

public class ChatRotatorDialogMediator : DialogMediator<ChatRotatorDialog>
{
	public const string NAME = "ChatRotatorDialogMediator";

	public ChatRotatorDialogMediator() : base(NAME, "chatrotators") { }

	public override IList<string> ListNotificationInterests()
	{
		var lst = base.ListNotificationInterests();
		lst.Add("CHAT_ROTATOR_UPDATED");
		return lst;
	}

	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
		switch (notification.Name)
		{
			case "CHAT_ROTATOR_UPDATED":
				{
					ChatRotatorProxy proxy = (ChatRotatorProxy)Facade.RetrieveProxy("ChatRotatorProxy");
					// The update can arrive while the dialog is not open. The null check skips the
					// refresh in that case, and OnDialogCreated loads the current data once the
					// dialog does open.
					if (DialogContentComponent != null)
					{
						DialogContentComponent.UpdateData(proxy.chatRotatorVO);
					}
				}
				break;
		}
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		var proxy = (ChatRotatorProxy)Facade.RetrieveProxy("ChatRotatorProxy");
		DialogContentComponent.UpdateData(proxy.chatRotatorVO);

		// The click handler is attached after the first UpdateData, and it is attached again on
		// every creation of the dialog.
		DialogContentComponent.ChatRotatorItemClicked += OnChatRotatorItemClicked;
	}

	void OnChatRotatorItemClicked(ChatRotatorItemVO chatrotatorVO)
	{
		DialogsProxy dialogProxy = (DialogsProxy)Facade.RetrieveProxy("dialogs");
		// Unknown destinations fall to the default case and do nothing. Both "inventory" and
		// "shop" lead to shopDialog.
		switch (chatrotatorVO.destination)
		{
			case "inventory":
				dialogProxy.CloseAllDialogs();
				dialogProxy.OpenDialog("shopDialog");
				break;

			case "alliance":
				{
					dialogProxy.CloseAllDialogs();
					// A player with an alliance gets the alliance dialog. A player without one
					// gets the no-alliance screen, and a step log is saved. In both cases the join
					// source is then recorded as the chat rotator.
					if (PlayerProxy.Instance.PlayerVO.alliance != null)
					{
						dialogProxy.OpenDialog("allianceDialog");
					}
					else
					{
						AllianceProxy ap = (AllianceProxy)Facade.RetrieveProxy("AllianceProxy");
						ap.OpenNoAllianceUI();
						ap.SaveAllianceStepLogs("chatrotator_enter_alliance");
					}
					AllianceProxy.CurrentJoinAllianceBI = (int)BIJoinAlliance.FromChatrotator;
				}
				break;

			case "growth_event":
				dialogProxy.CloseAllDialogs();
				dialogProxy.OpenDialog("expBackActivity");
				break;

			case "shop":
				dialogProxy.CloseAllDialogs();
				dialogProxy.OpenDialog("shopDialog");
				break;

			case "quest":
				dialogProxy.CloseAllDialogs();
				dialogProxy.OpenDialog("quests");
				break;

			case "getgems":
				// Only the current dialog is closed here, not all of them, before the quick-shop
				// payment list is requested.
				dialogProxy.CloseCurrentDialog();
				SendNotification("requestPaymentList", StoreKitManager.TYPE_QUICK_SHOP);
				break;

			case "signup":
				dialogProxy.CloseAllDialogs();
				// The login panel is opened only if it is not already open.
				if (!dialogProxy.IsDialogOpened("privetor_pop_login_panel"))
					dialogProxy.OpenDialog("privetor_pop_login_panel");

				break;

			case "url":
				// Opens link_url externally without closing any dialog.
				Application.OpenURL(chatrotatorVO.link_url);
				break;

			case "linkgame":
				{
					dialogProxy.CloseAllDialogs();
					LinkGameProxy linkGameProxy = (LinkGameProxy)Facade.RetrieveProxy("GreatDragonChestProxy");
					// With no current event, the handler returns after all dialogs have been
					// closed, so no new dialog opens.
					if (linkGameProxy.CurrentEvent == null)
					{
						return;
					}

					dialogProxy.OpenDialog("LinkGameMediator_DIALOG");
				}
				break;

			default:
				break;
		}
	}
}
