/*
 * Runs the alliance-versus-alliance chat panel. It wires the ChatPanel view's events to ChatProxy
 * and other proxies, and it passes chat, alliance, dialog and toaster notifications back into the
 * view. OnDialogCreated subscribes the view events, sets room input and alliance status, loads
 * private discussions, opens the selected feed and replays the cached public-room messages.
 * HandleNotification ignores everything while the dialog is not open. The selected feed is stored
 * on ChatProxy, and LastOpenedFeedSettings copies it when a room tab is chosen; OnDialogClosed
 * writes it back. A player-details sub-dialog is hooked when it is created, and its buttons lead
 * to private chat, alliance view, mail, mute or abuse reporting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PureMVC.Interfaces;
using UnityEngine;
using PrivetorUtilities;
 
public class AvAChatPanelMediator : DialogMediator<ChatPanel>
{
	/// <summary>
	/// Hides the base NAME. The constructor passes it together with the dialog id "AVA_chat", and
	/// the dialog-stack checks below compare against that id.
	/// </summary>
	public new const string NAME = "AvA_chatPanel";
 	
 	private const int MAX_NUM_CACHED_MESSAGES = 30;
 	
 	/// <summary>
 	/// Written only when a dialog is pushed directly above the panel. It is read back when the
 	/// panel becomes the current dialog again.
 	/// </summary>
 	private bool extraDialogPreOpeningInputHidden = false; // saves "hidden" state of the message input before opening extra dialogs on top of the panel
	
	/// <summary>
	/// OnDialogClosed copies this into SelectedViewSettings. DeleteSelectedPrivateDiscussions
	/// retargets it when its private interlocutor's discussion is deleted.
	/// </summary>
	private PlayerChatMessageVO LastOpenedFeedSettings = null; // holds last opened room's settings till switching to the player search view
	
	/// <summary>
	/// Component of the most recently hooked player-details dialog. The MUTE branch writes its
	/// MuteOn flag after toggling.
	/// </summary>
	private ChatPlayerDetails playerDetailsPanel = null;
	
	public AvAChatPanelMediator() 
		: base(NAME, "AVA_chat")
	{
		
	}
		
	/// <summary>
	/// Proxies are looked up through the Facade on every access instead of being cached. A missing
	/// or differently typed registration gives null through the as cast.
	/// </summary>
	new protected ChatProxy chatProxy
	{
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
	
	protected PlayerProxy playerProxy
	{
		get { return Facade.RetrieveProxy("PlayerProxy") as PlayerProxy; }
	}

	protected PlayerVO player
	{
		get { return playerProxy.PlayerVO; }
	}
	
	/// <summary>
	/// Drives both the no-alliance notice and the disabling of input for the ALLIANCE and
	/// ALLIANCE_RELIC rooms.
	/// </summary>
	protected bool hasAlliance
	{
		get { return player.alliance != null; }
	}
	
	protected void ShowToasterMessage(string text, string iconName = null)
	{
		ToasterProxy proxy = Facade.RetrieveProxy("toaster") as ToasterProxy;
		proxy.ShowMessage(text, iconName, false);
	}
	
	new protected IList<PrivateChatDiscussionVO> PrivateDiscussionQueues
	{
		get { return chatProxy.PrivateDiscussions_AvA; }
	}
	
	/// <summary>
	/// Stored on ChatProxy instead of in this mediator, so the value is shared with any other code
	/// that reads the proxy.
	/// </summary>
	private PlayerChatMessageVO SelectedViewSettings
	{
		get
		{
			return chatProxy.SelectedViewSettings;
		}
		set
		{
			chatProxy.SelectedViewSettings = value;
		}
	}

	private ChatPanelMessagesFeeds MessagsFeeds
	{
		get { return DialogContentComponent.MessagesFeeds; }
	}

    /// <summary>
    /// Extends the base interest list. The dialogSystem_* cases and the private queue case handled
    /// below are not added here.
    /// </summary>
    public override IList<string> ListNotificationInterests()
	{
		IList<string> notificationInterests = base.ListNotificationInterests();
		notificationInterests.Add("chatMessageReceived");
		notificationInterests.Add("oldestChatMessageInRoomFlushed");
		notificationInterests.Add("chatMessageUpdated");
		notificationInterests.Add("chatMessageDeleted");
		notificationInterests.Add("joinChatRoom");
		notificationInterests.Add("chatConnectionLost");
		notificationInterests.Add("allianceAccept");
		notificationInterests.Add("allianceCreated");
		notificationInterests.Add("allianceDismiss");
		notificationInterests.Add("allianceRemove");
		notificationInterests.Add("startPrivateChatDiscussionResult");
		notificationInterests.Add("privateChatDiscussionUpdated");
		notificationInterests.Add("dialogClosingComplete");
		notificationInterests.Add("showToasterMessage");
		notificationInterests.Add("toasterCloseComplete");
		return notificationInterests;
	}

	public override void HandleNotification(INotification notification)
	{
		// The base handler always runs first. The switch runs only while the panel is open, so
		// notifications that arrive while it is closed are not replayed; OnDialogCreated rebuilds
		// the view from the proxies instead.
		base.HandleNotification(notification);
		
		string noti = notification.Name;
		object data = notification.Body;
		
		if (!DialogOpened) return;
		switch (noti)
		{
			case "dialogSystem_dialogCreated":
			{
				// Only the chatPlayerDetails dialog is hooked; its button events are subscribed in
				// OnPlayerDetailsDialogCreated.
				if (notification.Type == "chatPlayerDetails")
				{
					OnPlayerDetailsDialogCreated(data as DialogOpeningRequestVO);
				}
			}
			break;
			
			case "chatMessageReceived":
			{
				DialogContentComponent.PushMessage(data as ChatMessageVO);
			}
			break;
			
			case "joinChatRoom":
			{
				UpdateRoomsEnabledStatus();
			}
			break;
				
			case "allianceAccept":
			case "allianceCreated":
			{
				UpdateAllianceStatus();
			}
			break;
				
			case "allianceDismiss":
			case "allianceRemove":
			{
				// If the alliance feed is on screen when membership ends, the panel first switches
				// to the feed in SelectedViewSettings, and then alliance input is disabled.
				if (DialogContentComponent.OpenedFeed == ChatRoomType.RoomType.ALLIANCE)
				{
					OpenCurrentSelectedViewFeed();
				}
				
				UpdateAllianceStatus();
			}
			break;

			case "chatConnectionLost":
			{
				OnConnectionLost();
			}
			break;
			
			case "startPrivateChatDiscussionResult":
			{
				StartPrivateChatDiscussionResultVO result = data as StartPrivateChatDiscussionResultVO;
				// Failed results are dropped here; the view hears only about successful starts.
				if (result.Success)
				{
					DialogContentComponent.SetStartPrivateDiscussionResult(result);
				}
			}
			break;
			
			case "oldestChatMessageInRoomFlushed":
			{
				DialogContentComponent.RemoveOldestMessageInRoom(data as ChatMessageVO);
			}
			break;
			
			case "chatMessageUpdated":
			{
				DialogContentComponent.UpdatePlayerMessageSendStatus(data as PlayerChatMessageVO);
			}
			break;
			
			case "chatMessageDeleted":
			{
				DialogContentComponent.RemovePlayerMessage(data as PlayerChatMessageVO);
			}
			break;
			
			case "privateChatDiscussionUpdated":
			{
				MessagsFeeds.UpdatePrivateDiscussion(data as PrivateChatDiscussionVO);
			}
			break;
			
			case "dialogSystem_openDialog":
			{
				// Example: with a stack of n dialogs whose entry n-2 is "AVA_chat", the new dialog
				// sits directly on the panel. The input's current hidden state is saved and the
				// input is then hidden. When the panel is not directly below the new dialog,
				// nothing is saved.
				var openedDialogs = dialogsProxy.OpenedDialogIdentifiers;
				int numOpenedDialogs = openedDialogs.Count;
				// if there is an another dialog opened on top of the panel - hide and block message input
				if (numOpenedDialogs > 1 && openedDialogs[numOpenedDialogs-2] == "AVA_chat")
				{
					extraDialogPreOpeningInputHidden = MessageInput.Hidden;
					MessageInput.Hidden = true;
				}
			}
			break;
				
			case "dialogSystem_closeCurrentDialog":
			{
				// when an another dialog is closed restore the hidden state of the message input
				if (dialogsProxy.CurrentOpenedDialogID == "AVA_chat")
				{
					var currentPageID = DialogContentComponent.MainSwapPanel.CurrentPageID;
					if(currentPageID != "composePrivateMessage")
					{
						MessageInput.Hidden = extraDialogPreOpeningInputHidden;
						
					}
					else
					{
						MessageInput.Hidden = false;
					}
				}
			}
			break;
			
			// update the private discussions' list on one of discussions queue getting empty
			case "private_single_discussion_queue_empty":
			{
				// The body is unboxed directly as int, so this notification has to carry the
				// interlocutor's player id.
				int playerId = (int)notification.Body;
				DialogContentComponent.PrivateDiscussionsList.RemoveDiscusstion(playerId);
				
				// If that interlocutor's feed is the one on screen, the page returns to the
				// discussions list.
				if (DialogContentComponent.PrivateDiscussionPage.IsOpenPrivateFeed() &&
				    DialogContentComponent.PrivateDiscussionPage.GetCurrentPrivateFeedId() == playerId)
				{
					DialogContentComponent.PrivateDiscussionPage.BackToDiscussionsList();
				}
			}
			break;
			
			// toaster open/close messages are used to hide message input (notification is hidden under a toaster message otherwise) 
			case "showToasterMessage":
			{
				// A separate master flag is set here, so toasts do not overwrite the Hidden value
				// saved for stacked dialogs.
				MessageInput.HiddenMasterSetting = true;
			}
			break;
			
			case "toasterCloseComplete":
			{
				MessageInput.HiddenMasterSetting = false;
			}
			break;
		}
	}
	
	ChatMessageInput MessageInput
	{
		get { return DialogContentComponent.MessageInput; }
	}

	new protected ChatMessagesQueueVO GetRoomMessagesQueue(ChatRoomType.RoomType room)
	{
	    return chatProxy.GetRoomMessagesQueue(room);
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		// The request data is cast straight to string. It is the id of the dialog the panel came
		// from, and both GoBack and the block-list return callback reuse it.
		string previousPageID = (string)request.Data;
		
		// Each OnDialogCreated call adds these anonymous handlers to the view's events, and they
		// capture this request's previousPageID.
		DialogContentComponent.MessageSent += delegate(object sender, ChatMessageSentEventArgs args)
		{
			if (!args.StartPrivateDiscussion)
			{
				var room = args.Room;
				chatProxy.SendMessage_AvA(args.Text, room, args.Recipient);
				
				// The message is sent first. For any room other than AVA_PRIV, a not-connected
				// alert follows if ChatProxy reports the room as not joined.
				if (room != ChatRoomType.RoomType.AVA_PRIV && !chatProxy.GetJoinedStatus(room))
				{
					SendNotification("showConfirmation", new ConfirmationVO(DI18n.T("chat.not-connected-alert.description"),
						DI18n.T("chat.not-connected-alert.title"),
						true,
						2u,
						string.Empty,
						null,
						null,
						false, false));
				}
			}	
			else // start a new private discussion
			{
				
				MessageInput.CloseNativeKeyboard();  // on iOS we need to nicely close native keyboard before private tab's swap transition
				// The outcome arrives later as startPrivateChatDiscussionResult, which
				// HandleNotification handles.
				chatProxy.StartPrivateDiscussion(ChatRoomType.RoomType.AVA_PRIV, args.Text, args.Recipient);
			}
		};
		
		DialogContentComponent.PlayerMessageItemClicked += delegate(object target, ChatPanel.PlayerMessageClickedEventArgs args)
		{
			var message = args.Message;
			
			// For another player's message, the sender's ChatMuted flag is refreshed from
			// ChatProxy, and the details dialog opens for every room except ALLIANCE. For one's
			// own message, only a failed send does something: it offers a resend.
			if (!message.IsOwnMessage)
			{
				var player = message.Sender;
				player.ChatMuted = chatProxy.GetPlayerMuteStatus(player.id);
				
				if (message.Room != ChatRoomType.RoomType.ALLIANCE)
				{
					OpenDialog("chatPlayerDetails", message);
				}
			}
			else
			{
				if (message.SendStatus == PlayerChatMessageVO.SendStatusValues.Failed)
				{
					OpenResendFailedMessageConfirmation(message);
				}
			}
		};
		
		DialogContentComponent.PlayerTextLabelItemClicked+= delegate(object target, ChatPanel.PlayerMessageClickedEventArgs args)
		{
			var message = args.Message;
			
			// Only labels of type "relic" do anything. They close the current dialog and call
			// GrottoProxy.JumpToAllianceGrotto with 2.
			if (message.type != null)
			{
				if (message.type == "relic")
				{
					dialogsProxy.CloseCurrentDialog();
					GrottoProxy.JumpToAllianceGrotto(2);
				}
			}
		};
		
		DialogContentComponent.OnChatRotatorClicked += delegate(object sender, EventArgs args)
		{
			OpenDialog("chatrotators");
		};
		
		DialogContentComponent.NoAllianceNoticeClicked += delegate(object sender, EventArgs e)
		{
		    AllianceProxy allianceProxy = Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
		    allianceProxy.OpenNoAllianceUI(3, false);
		};

		DialogContentComponent.PrivateDiscussionPage.RetrieveDiscussion = delegate(string interlocutor)
		{
		    // Ids are compared as text because the view passes the interlocutor as a string. First
		    // throws InvalidOperationException when no discussion matches.
		    PrivateChatDiscussionVO discussion = PrivateDiscussionQueues.First(arg => arg.Interlocutor.id.ToString() == interlocutor);
			return discussion.Messages;
		};

		DialogContentComponent.BlockListButtonClicked += delegate(object sender, EventArgs e)
		{
		    // Returning from the block list reopens this panel with the original previousPageID
		    // and goBack set, so the panel's own GoBack still leads to the same dialog.
		    Action goBackCallback = () =>
		    {
                this.OpenDialog("AVA_chat", previousPageID, true);
		    };

		    BlockListDialog.DialogContentParams contentParams = new BlockListDialog.DialogContentParams()
		    {
		        GoBackCallback = goBackCallback,
		    };

		    OpenDialog("blockListDialog", contentParams);
		};

		DialogContentComponent.OnViewSelected += delegate(object sender, ChatPanel.ViewSelectedEventArgs e) 
		{
			// The choice is stored before RefreshLastOpenedFeedSettings runs. Choosing the private
			// discussions list therefore leaves the last room tab as the target to restore.
			SelectedViewSettings = e.FeedSettings;
			
			// container for settings of last opened room tab - needed for dialog's going back
			RefreshLastOpenedFeedSettings();
		};
		
		DialogContentComponent.GoBack += delegate {
            OpenDialog(previousPageID, null, true);
		};

		DialogContentComponent.OnAllianceRequestDonate += delegate(object sender, ChatPanel.AllianceRequestEventArgs e) {
			allianceRequestProxy.DonateRequest(e.AllianceRequest);
		};

		DialogContentComponent.OnAllianceRequestReinforce += delegate(object sender, ChatPanel.AllianceRequestEventArgs e) {
			allianceRequestProxy.ReinforceRequest(e.AllianceRequest);
		};

		
		// Input availability and the alliance notice are set first, then the stored feed opens,
		// then each cached public-room message is pushed in queue order. The final refresh fills
		// LastOpenedFeedSettings before the user selects any view.
		UpdateRoomsEnabledStatus();
		UpdateAllianceStatus();
		
		// DeleteSelectedPrivateDiscussions is handed to the view as the callback that deletes the
		// checked discussions.
		MessagsFeeds.SetPrivateDiscussionsListData(PrivateDiscussionQueues, DeleteSelectedPrivateDiscussions);
		
		// on the Chat panel opening we update the state of the view with the settings of last used tab
		OpenCurrentSelectedViewFeed();
		
		// fill public rooms' messages
		foreach (var kvRoomTypeToMessagesQueue in ChatRoomType.PublicRooms)
		{
			var room = kvRoomTypeToMessagesQueue;
			var messagesQueue = GetRoomMessagesQueue(room);
			
			foreach (ChatMessageVO message in messagesQueue)
			{
				DialogContentComponent.PushMessage(message);
			}
		}
		
		RefreshLastOpenedFeedSettings();
	}
	
	private void DeleteSelectedPrivateDiscussions(object sender, EventArgs e)
	{
		// ChatProxy deletes the selected AvA discussions and returns their interlocutor ids, which
		// are then removed from the view list one at a time.
		List<int> deltedDiscussionsIds = chatProxy.DeleteSelectedAvAPrivateDiscussions();
		// update the content of the discussions list
		for (int i = 0; i < deltedDiscussionsIds.Count; ++i)
		{
			DialogContentComponent.PrivateDiscussionsList.RemoveDiscusstion(deltedDiscussionsIds[i]);
		}
	
		// Example: if the last feed was a private chat with player 42 and 42 was deleted, the feed
		// moves to the first remaining AvA discussion, stored with that interlocutor as Sender. If
		// no discussion remains, it moves to AVA_DEFAULT_VIEW_SETTINGS and
		// private_discussionlist_empty is sent.
		if (LastOpenedFeedSettings != null)
		{
			// update last opened messages queue if it was in the list of deleted private discussions
			if (LastOpenedFeedSettings.PrivateInterlocutor != null)
			{
				if (deltedDiscussionsIds.Contains(LastOpenedFeedSettings.PrivateInterlocutor.id))
				{
					// set last opened private message tab to the first available private dialog, if any, or set it to the default room
					if (chatProxy.PrivateDiscussions_AvA.Count > 0)
					{
						int firstAvailablePrivateDiscussionInterlocutorId = chatProxy.PrivateDiscussions_AvA[0].Interlocutor.id;
						LastOpenedFeedSettings = new PlayerChatMessageVO()
						{
							Room = ChatRoomType.RoomType.AVA_PRIV, 
							Sender = new PlayerVO() 
							{
								id = firstAvailablePrivateDiscussionInterlocutorId
							}
						};
					}
					else
					{
						LastOpenedFeedSettings = ChatProxy.AVA_DEFAULT_VIEW_SETTINGS;
						SendNotification("private_discussionlist_empty");
					}
				}
			}
			else // update an active private discussions list in the chatbar - the opened discussion is one of those that were deleted
			{
				SendNotification("private_chat_discussion_in_chatbar_toupdate", deltedDiscussionsIds);
			}
		}
	}
	
	private void OpenCurrentSelectedViewFeed()
	{
		// opens currently selected room in the panel
		var senderId = SelectedViewSettings.Sender != null ? SelectedViewSettings.Sender.id.ToString() : null;
		DialogContentComponent.OpenFeed(SelectedViewSettings.Room, senderId);
	}
	
	private void RefreshLastOpenedFeedSettings()
	{
		// Selecting the AvA private discussions list is skipped, so LastOpenedFeedSettings keeps
		// the previous tab.
		if(!chatProxy.IsSelectedViewSettingsAvAPrivateDiscussionsList) LastOpenedFeedSettings = SelectedViewSettings;
	}
	
	protected override void OnDialogClosed(DialogVO dialog)
	{
		base.OnDialogClosed(dialog);
		
	   // on going back (closing) to the panel from an another dialog - update last selected room in the view settings
		SelectedViewSettings = LastOpenedFeedSettings;
	}
	
	protected void OpenResendFailedMessageConfirmation(PlayerChatMessageVO message)
	{
		// Only a confirm callback is supplied, and it resends this same message object through
		// ChatProxy.
		ConfirmationVO.ConfirmCallback proceed = () => {
			chatProxy.ResendFailedMessage_AvA(message);
		};
		
		ConfirmationVO confirmationVO = new ConfirmationVO(DI18n.T("chat.resend-failed-message-confirmation.description"),
			DI18n.T("chat.resend-failed-message-confirmation.title"),
			true,
			ConfirmationVO.CANCEL_BIT | ConfirmationVO.CONFIRM_BIT,
			DI18n.T("chat.resend-failed-message-confirmation.confirm-button"),
			proceed,
			null,
			false, false, string.Empty, null, string.Empty);
		
		SendNotification("showConfirmation", confirmationVO);
	}
	
	private void OnConnectionLost()
	{
		UpdateRoomsEnabledStatus();
	}
	
	private void UpdateRoomsEnabledStatus()
	{
		// Each public room's input follows its joined status in ChatProxy. Without an alliance,
		// both alliance rooms are then forced off after the loop, overriding anything the loop set
		// for them.
		foreach (var kvRoomTypeGeometry in ChatRoomType.PublicRooms)
		{
			var room = kvRoomTypeGeometry;
			DialogContentComponent.SetInputEnabledForRoom(room, chatProxy.GetJoinedStatus(room));
		}
		
		if (!hasAlliance)
		{
			DialogContentComponent.SetInputEnabledForRoom(ChatRoomType.RoomType.ALLIANCE, false);
			DialogContentComponent.SetInputEnabledForRoom(ChatRoomType.RoomType.ALLIANCE_RELIC, false);
		}
	}
	
	private void UpdateAllianceStatus()
	{
		DialogContentComponent.ShowNoAllianceNotice = !hasAlliance;
		
		UpdateRoomsEnabledStatus();
	}
	
	protected TDialog GetDialogComponentFromDialogOpeningRequest<TDialog>(DialogOpeningRequestVO request) where TDialog : Component
	{
		// Unity's GetComponent returns null when the dialog content has no component of that type.
		return request.DialogSettings.Content.GetComponent<TDialog>();
	}
	
	private void OnPlayerDetailsDialogCreated(DialogOpeningRequestVO openingRequest)
	{
		//set player details panel title to the player's name
		var message = openingRequest.Data as PlayerChatMessageVO;
		var player = message.Sender;
		if (message.Room == ChatRoomType.RoomType.ALLIANCE)
		{
			// For alliance-room messages, a zero alliance_battle_player_id becomes -1. That makes
			// the PRIVATE_CHAT and SEND_MESSAGE buttons show the warning instead of acting.
			if (player.alliance_battle_player_id == 0) player.alliance_battle_player_id = -1;
		}
		openingRequest.DialogTypeTemplate.Dialog.Title = player.name;
		
		// Kept so the MUTE branch can update the panel. ButtonClicked is subscribed each time a
		// details dialog is created.
		playerDetailsPanel = GetDialogComponentFromDialogOpeningRequest<ChatPlayerDetails>(openingRequest);
		playerDetailsPanel.parentDialogId = "AVA_chat";
		playerDetailsPanel.ButtonClicked += OnPlayerDetailsPanelButtonClicked;
	}
	
	private void OnPlayerDetailsPanelButtonClicked(object sender, ChatPlayerDetails.ButtonClickedEventArgs e)
	{
		var message = e.Message;
		var player = message.Sender;

		switch (e.Button)
		{
			case ChatPlayerDetails.ButtonID.PRIVATE_CHAT:
			{
				// Any negative id, including the -1 set above, blocks private chat with a warning.
				// Otherwise the compose view opens in the panel and the details dialog closes.
				if(player.alliance_battle_player_id < 0)
				{
					ConfirmationVO confirmationVO = new ConfirmationVO(DI18n.T("ava.warning.sendmessage"),
						DI18n.T("confirm.error.title"),
						true,
						2u,
						string.Empty,
						null,
						null,
						false, false);
					
					SendNotification("showConfirmation", confirmationVO);
					return;
				}
				else
				{
					DialogContentComponent.OpenComposePrivateMessage(player.name);
					CloseCurrentDialog();
				}
			}
			break;
			
			case ChatPlayerDetails.ButtonID.VIEW_ALLIANCE:
			{
				if (player.alliance == null)
				{
					return;
				}
							
				// retrieve alliance info, then open an alliance dialog
				Dictionary<string,object> dialogdata = new Dictionary<string,object>();
				AllianceProxy allianceProxy = Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
				// Alliance data loads asynchronously. The callback replaces the loaded alliance's
				// might with AvAProxy's value for the player's battle alliance id, and then opens
				// allianceDetailsInfo. A null city_ids list is shown as a city count of "1".
				allianceProxy.LoadAllianceData(player.alliance.id, 
				                               (alliance) => {   
                                 dialogdata["dialogId"] = "AVA_chat";
                                 alliance.might = AvAProxy.Instance.GetAllianceById(player.alliance_battle_player_alliance_id).might;
				                     dialogdata["vo"] = alliance;
				                     var content = new CreateAllianceVO();
				                     content.allianceId = player.alliance.id;
				                     content.cities = player.city_ids == null? (1 + ""):player.city_ids.Count.ToString();
				                     content.distance = AllianceVO.GetDistanceByLevel(player.alliance.distance_level);
				                     content.PlayerName = player.name;
				                     content.playerLevel = player.level;
				                     dialogdata[CreateAllianceVO.CREATE_ALLIANCE] = content;
				                     AllianceProxy.CurrentJoinAllianceBI = 2;
				                     OpenDialog("allianceDetailsInfo", dialogdata);
				});
			}
			break;
			
			case ChatPlayerDetails.ButtonID.SEND_MESSAGE:
			{
				if(player.alliance_battle_player_id < 0)
				{
					ConfirmationVO confirmationVO = new ConfirmationVO(DI18n.T("ava.warning.sendmessage"),
					                                                   DI18n.T("confirm.error.title"),
					                                                   true,
					                                                   2u,
					                                                   string.Empty,
					                                                   null,
					                                                   null,
					                                                   false, false);
					
					SendNotification("showConfirmation", confirmationVO);
				}
				else
				{
					// Mail is addressed by player name, with the battle player id as text.
					// Messages from the alliance room use type ALLIANCE1 and all others use
					// BATTLE.
					SendMessageVO messageVO = new SendMessageVO()
					{ 
						to = player.name,
					    to_alliance_battle_player = ""+player.alliance_battle_player_id,
						type = message.Room == ChatRoomType.RoomType.ALLIANCE ? "ALLIANCE1": "BATTLE"
					};
					OpenDialog("composeMessageDialog", messageVO);
				}
			}
				break;
			
			case ChatPlayerDetails.ButtonID.MUTE:
			{
				// e.MuteON is the state before the click, so the new state is its negation.
				// Example: MuteON true sets mute to false, the panel shows unmuted, and the
				// player-unmuted toast is filled with the player's name.
				bool isPlayerMuted = e.MuteON;
				chatProxy.SetPlayerMuteStatus(player.id, !isPlayerMuted, true);
				
				playerDetailsPanel.MuteOn = !isPlayerMuted;
				
				string toasterText = DI18n.T(isPlayerMuted ? "toaster.chat.player-unmuted" : "toaster.chat.player-muted");
				toasterText = string.Format(toasterText, player.name);
				
				ShowToasterMessage(toasterText);
			}
			break;

			case ChatPlayerDetails.ButtonID.REPORT_ABUSE:
			{
				ReportAbuse(message);
			}
			break;
		}
	}
	
	private void ReportAbuse(PlayerChatMessageVO message)
	{
		// Passed to ReportChatAbuse. When invoked, it closes the current dialog and shows a toast
		// naming the reported sender.
		Action callback = delegate
		{
			dialogsProxy.CloseCurrentDialog();
			
			string toasterText = string.Format(DI18n.T("toaster.chat.abuse-reported"), message.Sender.name);
			ShowToasterMessage(toasterText);
		};
		
		
		// The whole cached queue of the message's room is sent along with the reported message.
		playerProxy.ReportChatAbuse(GetRoomMessagesQueue(message.Room).ToArray(), message, callback);
	}
	
}
