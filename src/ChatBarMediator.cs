/*
 * Shows the latest messages of the selected chat room on a compact bar and opens the chat dialog
 * when the bar is clicked. The mediator's view component is swapped: while an alliance dialog is
 * open it drives that dialog's own chat bar, and on close it returns to the default bar. The room
 * in view is kept in the chat proxy's selected view settings, which this class saves on alliance
 * open and restores on close. New and updated messages are pushed one by one, and "chatSelectView"
 * refills the bar from the room's stored messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class ChatBarMediator : Mediator
{
	public new const string NAME = "chatBar";
	
	// How many message we want to display on the compact version of the bar
	private const int NUM_MESSAGES_TO_DISPLAY = 2;
	
	private const uint CONFIRMATION_TWO_OPTIONS = 2;
	
	private ChatBar defaultChatBar;
	
	/// <summary>
	/// Kept so the same delegate can be detached from the current bar before the view component is
	/// replaced.
	/// </summary>
	private EventHandler OnMessagesContainerClickedHandler;
	
	//For alliance open close
	private PlayerChatMessageVO preAllianceDiagSelectedViewSettings;
	
	protected DialogsProxy DialogsProxy {
		get { return Facade.RetrieveProxy (DialogsProxy.NAME) as DialogsProxy; }
	}
	
	private ChatProxy ChatProxy {
		get { return Facade.RetrieveProxy (ChatProxy.NAME) as ChatProxy; }
	}
	
	private PlayerProxy PlayerProxy {
		get { return Facade.RetrieveProxy (PlayerProxy.NAME) as PlayerProxy; }
	}
	
	private PlayerChatMessageVO SelectedViewSettings {
		get { return ChatProxy.SelectedViewSettings; }
		set { ChatProxy.SelectedViewSettings = value; }
	}
	
	public ChatBarMediator ( ChatBar defaultChatBar ) : base(NAME)
	{
		this.defaultChatBar = defaultChatBar;
		SetChatBar(defaultChatBar);
	}
	
	public ChatBar DefaultChatBar
	{
		get { return defaultChatBar; }
	}
	
	public ChatBar ChatBar
	{
		get { return m_viewComponent as ChatBar; }
	}
	
	private void SetChatBar(ChatBar bar, bool isAlliance = false )
	{
		// Detaching from the old bar must come before m_viewComponent changes, because ChatBar
		// reads that field.
		if ( OnMessagesContainerClickedHandler != null )
		{
			ChatBar.MessagesContainerClicked -= OnMessagesContainerClickedHandler;
		}
		
		OnMessagesContainerClickedHandler = delegate ( object sender, EventArgs e ) {
			MainchromeMediator _cmd = ApplicationFacade.Instance.RetrieveMediator(MainchromeMediator.NAME) as MainchromeMediator;
			bool isAvA = _cmd.ViewStateValue == MainchromeMediator.ViewState.AVA;
			// In the alliance view the chat dialog opens on the alliance room, or on the AvA
			// alliance room in AvA view; otherwise it gets null.
			Action chat = ( ) => DialogsProxy.OpenDialog ( isAvA ? DialogsTypes.AVA_CHAT : DialogsTypes.CHAT, isAlliance ? ( isAvA? AvAChatID.AVA_ALLIANCE_NAME : AllianceChatID.NAME ) : null , false );
			string levelLimit;
			// The world-chat level limit is looked up by server type; a missing or unparsable
			// value gives 0, so no limit applies.
			ApplicationVO.worldChatLvLimit.TryGetValue(ApplicationVO.server_type.ToString(), out levelLimit);
			int limit = 0;
			Int32.TryParse(levelLimit,out limit);
			// With a limit of 10 and a player at level 8, a confirmation asking for level "10" is
			// shown and no chat dialog opens.
			if(limit > PlayerProxy.PlayerVO.level)
			{
				var dict = new Dictionary< string, object >{{ "level", limit.ToString() }};
				ConfirmationVO cvo = new ConfirmationVO (DI18n.T("worldtalk.description",dict),
					string.Empty,true,CONFIRMATION_TWO_OPTIONS);
				SendNotification ("showConfirmation", cvo);
				
				return;
			}
			if(!PlayerProxy.PlayerVO.name_unchanged)
			{
				chat();
			}else
			{
				// A player whose name is still unchanged gets the name-choosing dialog first, with
				// the chat-opening action passed as its data.
				DialogsProxy.OpenDialog(ChoosePlayerNameMediator.NAME, chat, false);
			}
		};
		
		m_viewComponent = bar;
		
		ChatBar.MessagesContainerClicked += OnMessagesContainerClickedHandler;
		
		// Removing first keeps the expand handler from being added twice to the same bar.
		ChatBar.ExpandButtonClicked -= OnExpandButtonClicked;
		ChatBar.ExpandButtonClicked += OnExpandButtonClicked;
	}
	
	private void OnExpandButtonClicked(object sender, System.EventArgs e)
	{
		Facade.SendNotification("chatExpandButtonClicked");
	}
	
	public override IList<string> ListNotificationInterests ()
	{
		var notificationList = base.ListNotificationInterests ();
		notificationList.Add ( "chatMessageReceived" );
		notificationList.Add ( "chatMessageUpdated" );
		notificationList.Add ( ChatProxy.SELECT_VIEW );
		notificationList.Add (NotificationConstant.DIALOGS_DIALOG_CREATED);
		notificationList.Add (NotificationConstant.DIALOGS_CLOSE_CURRENT_DIALOG);
		return notificationList;
	}
	
	private static bool IsMessageDisplayable (ChatMessageVO message)
	{
		// System messages are hidden; any other message is treated as a player message and shown
		// only once its send status is Sent.
		if (message.Type == ChatMessageType.SYSTEM) {
			return false;
		}
		
		var playerMessage = message as PlayerChatMessageVO;
		if (playerMessage.SendStatus != PlayerChatMessageVO.SendStatusValues.Sent) {
			return false;
		}
		
		return true;
	}
	
	public override void HandleNotification ( INotification notification )
	{
		base.HandleNotification ( notification );
		// While the private-discussions list is selected the bar is left alone for every
		// notification.
		if (ChatProxy.IsSelectedViewSettingsPrivateDiscussionsList || ChatProxy.IsSelectedViewSettingsAvAPrivateDiscussionsList) {
			return;
		}
		
		ChatRoomType.RoomType currRoom = SelectedViewSettings.Room;
		int currSenderId = SelectedViewSettings.Sender == null ? 0 : SelectedViewSettings.Sender.id;
		bool isAlliance = notification.Type == DialogsTypes.ALLIANCE || notification.Type == DialogsTypes.AVA_ALLIANCE;
		
		switch ( notification.Name ) {
		case "chatMessageReceived":
		case "chatMessageUpdated":
			{
				var message = notification.Body as ChatMessageVO;
				var room = message.Room;
				bool roommissmatch = ! ( room == currRoom );
				bool isHidden = ! IsMessageDisplayable ( message );
				var msg = message as PlayerChatMessageVO;
				// In a private room, a message only matches when its interlocutor is the selected
				// sender.
				bool pvchanelfilter = ( room == ChatRoomType.RoomType.PRIVATE || room == ChatRoomType.RoomType.AVA_PRIV) && currRoom == room && msg.PrivateInterlocutor.id != SelectedViewSettings.Sender.id;
				
				if ( roommissmatch || isHidden || pvchanelfilter ) {
					break;
				}

				ChatBar.PushMessage ( message );
			}
			break;
		case "chatSelectView":
			{
				ChatBar.Clear ();
				#region set chatbar setting
				IEnumerable< ChatMessageVO > queue = null;
				switch ( currRoom ) {
				case ChatRoomType.RoomType.REALM:
				case ChatRoomType.RoomType.ALLIANCE:
				case ChatRoomType.RoomType.AVA_MSG:
					queue = ChatProxy.GetRoomMessagesQueue ( currRoom );
					break;
				case ChatRoomType.RoomType.PRIVATE:
					// With no private discussions the bar stays cleared.
					if ( ChatProxy.PrivateDiscussions.Count == 0 ) return;
					queue = ChatProxy.PrivateDiscussions.First ( ( arg ) => arg.Interlocutor.id == currSenderId ).Messages;
					break;
				case ChatRoomType.RoomType.AVA_PRIV:
					queue = ChatProxy.PrivateDiscussions_AvA.First ( ( arg ) => arg.Interlocutor.id == currSenderId ).Messages;
					break;
				case ChatRoomType.RoomType.ALLIANCE_RELIC:
					queue = ChatProxy.AllianceRelicMessageQueue();
					break;
				}

				queue = queue.Where(IsMessageDisplayable);
				// Keeps the last two displayable messages: with 5, it skips 3 and takes 2; with 1,
				// it skips 0 and takes the one.
				queue = queue.Skip(Mathf.Max(0, queue.Count() - NUM_MESSAGES_TO_DISPLAY)).Take(NUM_MESSAGES_TO_DISPLAY);
				#endregion
				foreach (var message in queue) {
					ChatBar.PushMessage(message);
				}
			}
			break;
			
		case NotificationConstant.DIALOGS_DIALOG_CREATED:
		{
			// Only alliance and AvA alliance dialogs switch the bar.
			if ( !isAlliance ) break;
			// handle alliance chat dialog open
			var body = notification.Body as DialogOpeningRequestVO;
			GameObject dialog = body.DialogTypeTemplate.Dialog.Content;
			
			if ( notification.Type == DialogsTypes.ALLIANCE ) {
				var chatBar = dialog.GetComponent<AllianceDialog>().ChatBar;
				SetChatBar(chatBar,true);
			}
			if(notification.Type == DialogsTypes.AVA_ALLIANCE )
			{
				var chatBar = dialog.GetComponent<AvAAllianceDialog>().ChatBar;
				SetChatBar(chatBar,true);
			}
			
			// The current room is saved unless this dialog replaces a chat dialog, in which case
			// the selection saved earlier is kept.
			if(!body.ReplaceCurrentDialog || !(body.PreviousDialogID == "chat" || body.PreviousDialogID == "AVA_chat"))
				preAllianceDiagSelectedViewSettings = SelectedViewSettings;
			
			// The alliance chat bar always starts on the alliance room.
			SelectedViewSettings = new PlayerChatMessageVO(){ Room = ChatRoomType.RoomType.ALLIANCE };
		}
			break;
			
		case NotificationConstant.DIALOGS_CLOSE_CURRENT_DIALOG:
		{
			if ( !isAlliance ) break;
			
			// handle alliance chat dialog close
			SetChatBar(defaultChatBar);
			// When the alliance dialog is only being replaced, the alliance room stays selected
			// and the saved selection is kept.
			bool isSwitchingToAnotherTab = (notification.Body as DialogVO).IsBeingReplaced;
			if ( !isSwitchingToAnotherTab ) 
			{
				var hasAlliance = PlayerProxy.PlayerVO.alliance != null;
				// If nothing was saved, or the saved room is alliance but the player no longer has
				// an alliance, the current selection is kept.
				if(preAllianceDiagSelectedViewSettings == null || (preAllianceDiagSelectedViewSettings.Room == ChatRoomType.RoomType.ALLIANCE && !hasAlliance))
					preAllianceDiagSelectedViewSettings = ChatProxy.SelectedViewSettings;
				SelectedViewSettings = preAllianceDiagSelectedViewSettings;
				preAllianceDiagSelectedViewSettings=null;
			}
		}
			break;
		}
	}
}
