/*
 * Drives the chat dialog by relaying chat, alliance, dialog and toaster notifications to the
 * ChatPanel view, and by routing the view's events to ChatProxy, DialogsProxy and other proxies.
 * Alliance join and leave notifications change room membership even while the dialog is closed;
 * every other case runs only while DialogOpened is true. OnDialogCreated subscribes the view
 * events, syncs room and alliance state, opens the selected feed and replays cached public-room
 * messages. The selected feed lives in ChatProxy.SelectedViewSettings, and LastOpenedFeedSettings
 * mirrors it except for the private discussions list. On close, LastOpenedFeedSettings is written
 * back, so the next opening shows the last real feed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Hashtable = System.Collections.Hashtable;
using System.Xml.Schema;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PureMVC.Core;
using UnityEngine;
using PrivetorUtilities;
using System.Security.AccessControl;

public class ChatPanelMediator : DialogMediator<ChatPanel> {
	public new const	string						NAME					= "chatPanel";
	
	
	private const int MAX_NUM_CACHED_MESSAGES = 30;

	/// <summary>
	/// Holds the message input's Hidden value from just before another dialog was stacked over
	/// chat, so that closing that dialog can restore it.
	/// </summary>
	private bool extraDialogPreOpeningInputHidden;
	/// <summary>
	/// Last feed the player actually viewed. It is copied from SelectedViewSettings except while
	/// the private discussions list is shown, and it is restored into ChatProxy on close.
	/// </summary>
	private PlayerChatMessageVO LastOpenedFeedSettings = null;

	/// <summary>
	/// Set when a player-details dialog is created; the MUTE button handler writes the new mute
	/// state back through this reference.
	/// </summary>
	private ChatPlayerDetails playerDetailsPanel;

	public ChatPanelMediator():base(NAME, "chat")
	{

	}

	protected ChatProxy chatProxy
	{
		// Proxies are looked up on every access rather than cached, so each call sees whatever
		// proxy is currently registered under that name.
		get { return Facade.RetrieveProxy("chat") as ChatProxy; }
	}

	protected DialogsProxy dialogsProxy
	{
		get { return Facade.RetrieveProxy("dialogs") as DialogsProxy; }
	}

	protected AllianceRequestProxy allianceRequestProxy
	{
		get { return Facade.RetrieveProxy("AllianceRequestProxy") as AllianceRequestProxy; }
	}

	protected void OpenDialog(string dialogID, object data = null, bool goBack = false)
	{
		dialogsProxy.OpenDialog(dialogID, data, goBack);
	}

	protected PlayerProxy playerProxy {
		get { return Facade.RetrieveProxy("PlayerProxy") as PlayerProxy; }
	}

	protected PlayerVO player{get{ return playerProxy.PlayerVO; }}
	/// <summary>
	/// Reads through playerProxy.PlayerVO on each call, so it reflects alliance changes as soon as
	/// the proxy's player data changes.
	/// </summary>
	protected bool hasAlliance{get{ return player.alliance != null; }}

	protected void ShowToasterMessage(string text, string iconName = null)
	{
		ToasterProxy toasterProxy = (ToasterProxy)Facade.RetrieveProxy("toaster");
		toasterProxy.ShowMessage(text, iconName, false);
	}

	protected IList<PrivateChatDiscussionVO> PrivateDiscussionQueues
	{
		get { return this.chatProxy.PrivateDiscussions; }
	}

	private PlayerChatMessageVO SelectedViewSettings 
	{ 
		get {return this.chatProxy.SelectedViewSettings;}
		set {this.chatProxy.SelectedViewSettings = value;}
	}

	private ChatPanelMessagesFeeds MessagsFeeds
	{
		get{ return this.DialogContentComponent.MessagesFeeds;}
	}

	public override IList<string> ListNotificationInterests ()
	{
		IList<string> notifications = base.ListNotificationInterests();
		notifications.Add("chatMessageReceived");
		notifications.Add("oldestChatMessageInRoomFlushed");
		notifications.Add("chatMessageUpdated");
		notifications.Add("chatMessageDeleted");
		notifications.Add("joinChatRoom");
		notifications.Add("chatConnectionLost");
		notifications.Add("CHAT_ROTATOR_UPDATED");
		notifications.Add("allianceAccept");
		notifications.Add("allianceCreated");
		notifications.Add("allianceDismiss");
		notifications.Add("allianceRemove");
		notifications.Add("startPrivateChatDiscussionResult");
		notifications.Add("privateChatDiscussionUpdated");
		notifications.Add("dialogClosingComplete");
		notifications.Add("showToasterMessage");
		notifications.Add("toasterCloseComplete");
		notifications.Add("private_single_discussion_queue_empty");

		return notifications;
	}

	public override void HandleNotification (INotification notification)
	{
		// This first switch runs even when the chat dialog is closed, so room membership keeps up
		// with alliance changes; "allianceAccept" and "allianceDismiss" are handled again below
		// once the dialog is open.
		base.HandleNotification(notification);

		string type = notification.Name;
		object body = notification.Body;

		switch(type)
		{
		case "allianceCreated":
		case "allianceAccept":
			chatProxy.JoinRooms();
			break;
		case "allianceDismiss":
		case "allianceRemove":
			chatProxy.LeaveRoom(ChatRoomType.RoomType.ALLIANCE);
			break;
		}

		// Everything below touches the view, so it is skipped while the dialog is not open.
		if (!DialogOpened) return;
		
		switch(type)
		{
		case "dialogSystem_dialogCreated":
			if(notification.Type == "chatPlayerDetails")
			{
				OnPlayerDetailsDialogCreated( body as DialogOpeningRequestVO );
			} 
			break;
		case "chatMessageReceived":
			DialogContentComponent.PushMessage(body as ChatMessageVO);
			break;
		case "joinChatRoom":
			UpdateRoomsEnabledStatus();
			break;
		
		case "CHAT_ROTATOR_UPDATED":
			ChatRotatorProxy chatRotatiorProxy = Facade.RetrieveProxy("ChatRotatorProxy") as ChatRotatorProxy;
			this.DialogContentComponent.SetChatRotator(chatRotatiorProxy.chatRotatorVO);
			break;
		
		case "allianceAccept":
			UpdateAllianceStatus();
			break;
		case "allianceDismiss":
			// If the player was looking at the alliance feed when leaving the alliance, the view
			// is switched back to the stored selected feed before the inputs are disabled.
			if (this.DialogContentComponent.OpenedFeed == ChatRoomType.RoomType.ALLIANCE)
			{
				OpenCurrentSelectedViewFeed();
			}
			UpdateAllianceStatus();
			break;

		case "chatConnectionLost":
			OnConnectionLost();
			break;

		case "startPrivateChatDiscussionResult":
			StartPrivateChatDiscussionResultVO startDiscussonResult = body as StartPrivateChatDiscussionResultVO;
			// Only a successful start is passed to the view; failed results are ignored here.
			if(startDiscussonResult.Success)
			{
				this.DialogContentComponent.SetStartPrivateDiscussionResult(startDiscussonResult);
			}
			break;

		case "oldestChatMessageInRoomFlushed":
			this.DialogContentComponent.RemoveOldestMessageInRoom(body as ChatMessageVO);
			break;

		case "chatMessageUpdated":
			this.DialogContentComponent.UpdatePlayerMessageSendStatus(body as PlayerChatMessageVO);
			break;

		case "chatMessageDeleted":
			this.DialogContentComponent.RemovePlayerMessage(body as PlayerChatMessageVO);
			break;

		case "privateChatDiscussionUpdated":
			this.MessagsFeeds.UpdatePrivateDiscussion(body as PrivateChatDiscussionVO);
			break;

		case "dialogSystem_openDialog":
			IList<string> openedDialogsIdentifiers = this.dialogsProxy.OpenedDialogIdentifiers;
			int dialogNum = openedDialogsIdentifiers.Count;
			// Checks whether chat sits directly beneath the newly opened dialog. For example, with
			// identifiers ["map","chat","blockListDialog"] the count is 3 and index 1 is "chat",
			// so the input's state is saved and the input is hidden.
			if(dialogNum > 1 && openedDialogsIdentifiers[dialogNum - 2] == "chat")
			{
				this.extraDialogPreOpeningInputHidden = this.MessageInput.Hidden;
				this.MessageInput.Hidden = true;
			}
			break;
		case "dialogSystem_closeCurrentDialog":
			// Runs when chat becomes the top dialog again. The saved input visibility is restored,
			// except on the compose-private-message page, where the input must stay visible.
			if(this.dialogsProxy.CurrentOpenedDialogID == "chat")
			{
				if(DialogContentComponent.MainSwapPanel.CurrentPageID != "composePrivateMessage")
					this.MessageInput.Hidden = this.extraDialogPreOpeningInputHidden;
				else
					this.MessageInput.Hidden = false;
			}
			break;
		case "private_single_discussion_queue_empty":
			// The body must be a boxed int; the discussion row is removed, and if that
			// discussion's feed is open the page returns to the list.
			int cachedId = (int)notification.Body;
			this.DialogContentComponent.PrivateDiscussionsList.RemoveDiscusstion(cachedId);
			if(this.DialogContentComponent.PrivateDiscussionPage.IsOpenPrivateFeed() && this.DialogContentComponent.PrivateDiscussionPage.GetCurrentPrivateFeedId() == cachedId)
			{
				this.DialogContentComponent.PrivateDiscussionPage.BackToDiscussionsList();
			}
			break;
		case "showToasterMessage":
			// HiddenMasterSetting hides the input while a toaster is on screen and is cleared when
			// the toaster finishes closing.
			MessageInput.HiddenMasterSetting = true;
			break;
		case "toasterCloseComplete":
			MessageInput.HiddenMasterSetting = false;
			break;
		}

	}

	private ChatMessageInput MessageInput
	{
		get{ return DialogContentComponent.MessageInput;}
	}
	
	protected ChatMessagesQueueVO GetRoomMessagesQueue(ChatRoomType.RoomType room)
	{
		return this.chatProxy.GetRoomMessagesQueue(room);
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);

		// The opening request's data must be a string page ID; the cast throws otherwise. The ID
		// is captured by the GoBack and block-list handlers to return to the caller.
		string previousPageID = (string)request.Data;

		this.DialogContentComponent.MessageSent += delegate(object sender, ChatMessageSentEventArgs args) {
			if (!args.StartPrivateDiscussion)
			{
				ChatRoomType.RoomType  room = args.Room;
				this.chatProxy.SendMessage(args.Text, room, args.Recipient);
				// The message is sent first; if the target public room is not joined, a
				// confirmation alert is shown afterwards. Private messages skip this check.
				if(room!= ChatRoomType.RoomType.PRIVATE && !this.chatProxy.GetJoinedStatus(room))
				{
					SendNotification("showConfirmation", new ConfirmationVO(DI18n.T("chat.not-connected-alert.description"), DI18n.T("chat.not-connected-alert.title"), true, ConfirmationVO.CONFIRM_BIT, string.Empty, null, null, false, false, string.Empty, null, string.Empty));
				}
			}
			else
			{
				// Starting a private discussion closes the native keyboard before the request; the
				// result arrives later as "startPrivateChatDiscussionResult".
				this.MessageInput.CloseNativeKeyboard();
				this.chatProxy.StartPrivateDiscussion(ChatRoomType.RoomType.PRIVATE, args.Text, args.Recipient);
			}
		};

		this.DialogContentComponent.PlayerMessageItemClicked += delegate(object target, ChatPanel.PlayerMessageClickedEventArgs args) {
			PlayerChatMessageVO message = args.Message;

			if ( !message.IsOwnMessage )
			{
				PlayerVO player = message.Sender;
				// The sender's mute flag is refreshed from ChatProxy before the details dialog
				// opens, so the dialog can show the current mute state.
				player.ChatMuted = this.chatProxy.GetPlayerMuteStatus(player.id);
				this.OpenDialog("chatPlayerDetails", message);
			}
			else if(message.SendStatus == PlayerChatMessageVO.SendStatusValues.Failed)
			{
				this.OpenResendFailedMessageConfirmation(message);
			}
		};

		this.DialogContentComponent.PlayerTextLabelItemClicked += delegate(object target, ChatPanel.PlayerMessageClickedEventArgs args) {
			PlayerChatMessageVO message = args.Message;
			if ( message.type != null )
			{
				// Only "relic" labels act: the chat closes and the view jumps to the alliance
				// grotto.
				if (message.type == "relic")
				{
					dialogsProxy.CloseCurrentDialog();
					GrottoProxy.JumpToAllianceGrotto(2);
				}
			}
		};

		this.DialogContentComponent.OnChatRotatorClicked += delegate(object sender, EventArgs args) {
			OpenDialog("chatrotators");
		};

		this.DialogContentComponent.NoAllianceNoticeClicked += delegate(object sender, EventArgs e) {
			AllianceProxy allianceProxy = Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
			allianceProxy.OpenNoAllianceUI();
		};

		this.DialogContentComponent.PrivateDiscussionPage.RetrieveDiscussion = delegate(string interlocutor) {
			// Matches on the interlocutor's id as a string. A discussion with that id must exist
			// in the proxy's list, because First throws when nothing matches.
			PrivateChatDiscussionVO vo = this.PrivateDiscussionQueues.First(arg => arg.Interlocutor.id.ToString() == interlocutor);
			return vo.Messages;
		};

		this.DialogContentComponent.BlockListButtonClicked += delegate(object sender, EventArgs e) {
			// After the block list is closed, the callback reopens chat with the same previous
			// page ID and goBack set.
			System.Action goBackCallback = delegate() {
				this.OpenDialog("chat", previousPageID, true);
			};
			BlockListDialog.DialogContentParams contentParams = new BlockListDialog.DialogContentParams();
			contentParams.GoBackCallback = goBackCallback;
			this.OpenDialog("blockListDialog", contentParams);
		};

		this.DialogContentComponent.OnViewSelected += delegate(object sender, ChatPanel.ViewSelectedEventArgs e) {
			this.SelectedViewSettings = e.FeedSettings;
			// Each view selection updates ChatProxy and, unless it is the private discussions
			// list, the last opened feed.
			this.RefreshLastOpenedFeedSettings();
		};

		this.DialogContentComponent.GoBack += delegate(object sender, EventArgs e) 
		{
			this.OpenDialog(previousPageID, null, true);
		};


		this.DialogContentComponent.OnAllianceRequestDonate += delegate(object sender, ChatPanel.AllianceRequestEventArgs e) {
			allianceRequestProxy.DonateRequest(e.AllianceRequest);
		};
		this.DialogContentComponent.OnAllianceRequestReinforce += delegate(object sender, ChatPanel.AllianceRequestEventArgs e) {
			allianceRequestProxy.ReinforceRequest(e.AllianceRequest);
		};

		ChatRotatorProxy chatRotatiorProxy = Facade.RetrieveProxy("ChatRotatorProxy") as ChatRotatorProxy;
		this.DialogContentComponent.SetChatRotator(chatRotatiorProxy.chatRotatorVO);

		this.UpdateRoomsEnabledStatus();
		this.UpdateAllianceStatus();

		// DeleteSelectedPrivateDiscussions is passed as the list's delete handler.
		MessagsFeeds.SetPrivateDiscussionsListData(PrivateDiscussionQueues, DeleteSelectedPrivateDiscussions);

		// The feed must be opened before messages are pushed so that the view has an active feed.
		this.OpenCurrentSelectedViewFeed();

		// Replays the proxy's cached messages for each public room into the freshly created view.
		foreach ( ChatRoomType.RoomType room in ChatRoomType.PublicRooms )
		{
			foreach ( ChatMessageVO message in GetRoomMessagesQueue(room) )
			{
				DialogContentComponent.PushMessage(message);
			}
		}
		
		// Captures the initial selection so that closing without changing views restores the same
		// feed.
		this.RefreshLastOpenedFeedSettings();
	}

	private void DeleteSelectedPrivateDiscussions(object sender, EventArgs e)
	{
		// The proxy removes the selected discussions and returns their interlocutor ids, which are
		// then removed from the list view. If the last opened feed was one of those private
		// discussions, it falls back to the first remaining discussion or to the default settings.
		// If the last opened feed was not private, the chat bar is notified with the removed ids.
		List<int> cachedSelectedDiscussions = this.chatProxy.DeleteSelectedPrivateDiscussions();
		for(int i=0; i< cachedSelectedDiscussions.Count; ++i)
		{
			this.DialogContentComponent.PrivateDiscussionsList.RemoveDiscusstion(cachedSelectedDiscussions[i]);
		}
		if(this.LastOpenedFeedSettings != null)
		{
			if(this.LastOpenedFeedSettings.PrivateInterlocutor != null)
			{
				if(cachedSelectedDiscussions.Contains(this.LastOpenedFeedSettings.PrivateInterlocutor.id))
				{
					if(this.chatProxy.PrivateDiscussions.Count > 0)
					{
						int cachedId = this.chatProxy.PrivateDiscussions[0].Interlocutor.id;
						// The replacement settings carry only the room and a sender with an id,
						// which is all OpenCurrentSelectedViewFeed reads.
						this.LastOpenedFeedSettings = new PlayerChatMessageVO(){
							Room = ChatRoomType.RoomType.PRIVATE, Sender=new PlayerVO(){id = cachedId}
						};
					}
					else 
					{
						this.LastOpenedFeedSettings = ChatProxy.DEFAULT_VIEW_SETTINGS;
	
						SendNotification("private_discussionlist_empty");
					}
				}
			}
			else
			{
				SendNotification("private_chat_discussion_in_chatbar_toupdate", cachedSelectedDiscussions);
			}
		}
		
	}

	private void OpenCurrentSelectedViewFeed()
	{
		// Public-room settings have no Sender, so a null interlocutor is passed; private settings
		// pass the sender id as text.
		string interlocutor = this.SelectedViewSettings.Sender == null ? null : this.SelectedViewSettings.Sender.id.ToString();
		this.DialogContentComponent.OpenFeed(this.SelectedViewSettings.Room, interlocutor);
	}

	private void RefreshLastOpenedFeedSettings()
	{
		// The private discussions list is never recorded as the last feed, so reopening chat
		// returns to a real feed.
		if(!this.chatProxy.IsSelectedViewSettingsPrivateDiscussionsList)
		{
			this.LastOpenedFeedSettings = this.SelectedViewSettings;
		}
	}
	
	protected override void OnDialogClosed(DialogVO dialog)
	{
		base.OnDialogClosed(dialog);
		// Restores the last real feed into ChatProxy, so the next OnDialogCreated opens it through
		// SelectedViewSettings.
		this.SelectedViewSettings = this.LastOpenedFeedSettings;
	}

	protected void OpenResendFailedMessageConfirmation(PlayerChatMessageVO message)
	{
		ConfirmationVO.ConfirmCallback confirmCallback = () => {
			this.chatProxy.ResendFailedMessage(message);
		};
		// Shows Cancel and Confirm buttons; only Confirm runs the callback, which resends the
		// captured message.
		ConfirmationVO confirmationVO = new ConfirmationVO( DI18n.T("chat.resend-failed-message-confirmation.description"),DI18n.T("chat.resend-failed-message-confirmation.title") ,true, (uint) (ConfirmationVO.CANCEL_BIT | ConfirmationVO.CONFIRM_BIT), DI18n.T("chat.resend-failed-message-confirmation.confirm-button"),confirmCallback, null, false, false, string.Empty, null, string.Empty);

		SendNotification("showConfirmation", confirmationVO);
		
	}

	private void OnConnectionLost()
	{
		UpdateRoomsEnabledStatus();
	}

	private void UpdateRoomsEnabledStatus()
	{
        // Each public room's input follows its joined status. The alliance rooms are then disabled
        // without an alliance, so that check must run after the loop to override it.
        foreach ( ChatRoomType.RoomType room in ChatRoomType.PublicRooms ) 
		{
			DialogContentComponent.SetInputEnabledForRoom(room, chatProxy.GetJoinedStatus(room));
		}
		if (!hasAlliance)
		{
			DialogContentComponent.SetInputEnabledForRoom(ChatRoomType.RoomType.ALLIANCE_RELIC, false);
			DialogContentComponent.SetInputEnabledForRoom(ChatRoomType.RoomType.ALLIANCE, false);
		}
	}

	private void UpdateAllianceStatus()
	{
		DialogContentComponent.ShowNoAllianceNotice = !hasAlliance;
		UpdateRoomsEnabledStatus();
	}

	protected TDialog GetDialogComponentFromDialogOpeningRequest<TDialog>(DialogOpeningRequestVO request) where TDialog : Component
	{
		return request.DialogSettings.Content.GetComponent<TDialog>();
	}

	private void OnPlayerDetailsDialogCreated(DialogOpeningRequestVO openingRequest)
	{
		// The opening data must be the PlayerChatMessageVO passed by the message-click handler;
		// its sender's name becomes the dialog title.
		PlayerVO player = (openingRequest.Data as PlayerChatMessageVO).Sender;
		openingRequest.DialogTypeTemplate.Dialog.Title = player.name;

		playerDetailsPanel = this.GetDialogComponentFromDialogOpeningRequest<ChatPlayerDetails>(openingRequest);
		playerDetailsPanel.parentDialogId = "chat";

		// The handler is attached to each new details panel instance as it is created.
		playerDetailsPanel.ButtonClicked += OnPlayerDetailsPanelButtonClicked;
	}

	private void OnPlayerDetailsPanelButtonClicked(object sender, ChatPlayerDetails.ButtonClickedEventArgs e)
	{
		PlayerChatMessageVO message = e.Message;
		PlayerVO player = message.Sender;

		switch(e.Button)
		{
		case ChatPlayerDetails.ButtonID.PRIVATE_CHAT:
			// Prefills the compose-private-message page with the player's name, then closes the
			// details dialog.
			DialogContentComponent.OpenComposePrivateMessage(player.name);
			this.CloseCurrentDialog();
			break;
		case ChatPlayerDetails.ButtonID.VIEW_ALLIANCE:
			// Players without an alliance leave the button without any action.
			if(player.alliance == null) return;
			Dictionary<string, object> openDialogData = new Dictionary<string, object>();
			AllianceProxy allianceProxy = Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
			allianceProxy.LoadAllianceData(player.alliance.id, (AllianceVO alliance) => {
				openDialogData["dialogId"] = "chat";
				openDialogData["vo"] = alliance;
				CreateAllianceVO vo = new CreateAllianceVO();
				vo.allianceId = player.alliance.id;
				// The city count is the number of city ids, or "1" when the list is null; for
				// example, three ids give "3".
				vo.cities = player.city_ids == null ?  "1" + string.Empty : player.city_ids.Count.ToString();
				vo.distance = AllianceVO.GetDistanceByLevel(player.alliance.distance_level);
				vo.PlayerName = player.name;
				vo.playerLevel = player.level;
				openDialogData[CreateAllianceVO.CREATE_ALLIANCE] = vo;
				AllianceProxy.CurrentJoinAllianceBI = (int)CreateAllianceVO.JoinAction.JOIN_REVIEW;
				this.OpenDialog("allianceDetailsInfo", openDialogData);

			});
			break;
		case ChatPlayerDetails.ButtonID.SEND_MESSAGE:
			SendMessageVO sendMessageVO = new SendMessageVO();
			sendMessageVO.to = player.name;
			OpenDialog("composeMessageDialog",sendMessageVO);
			break;
		case ChatPlayerDetails.ButtonID.MUTE:
			bool muteOn = e.MuteON;
			// MuteON is the state shown before the click and is inverted. For example, if it is
			// true, the player is unmuted, the panel shows unmuted and the "player-unmuted" toast
			// is displayed with the player's name.
			chatProxy.SetPlayerMuteStatus(player.id, !muteOn, true);
			playerDetailsPanel.MuteOn = ! muteOn;
			
			string text = DI18n.T(muteOn ? "toaster.chat.player-unmuted": "toaster.chat.player-muted");
			text = string.Format(text, player.name);
			
			ShowToasterMessage(text);
			break;
		case ChatPlayerDetails.ButtonID.REPORT_ABUSE:
			this.ReportAbuse(message);
			break;
		}
	}

	private void ReportAbuse(PlayerChatMessageVO message)
	{
		
		System.Action onSuccess = delegate() {
			dialogsProxy.CloseCurrentDialog();
			
			string text = string.Format(DI18n.T("toaster.chat.abuse-reported"), message.Sender.name);
			ShowToasterMessage(text);
		};
		
		// Sends the whole queue of the reported message's room along with the message. The details
		// dialog closes and a toast is shown only when the report succeeds.
		this.playerProxy.ReportChatAbuse(this.GetRoomMessagesQueue(message.Room).ToArray(), message, onSuccess);
	}

}
