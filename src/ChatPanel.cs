/*
 * Drives the chat dialog. On Open it builds a main page and a private-message compose page inside
 * a swap panel, wires the message input, the block-list button and the back or close button, and
 * lays out the feeds around the input and an optional rotator banner. Callers push, update and
 * remove messages through pass-through methods, and the panel reports user actions back as events
 * rather than handling them. MessagesFeeds and the rotator widgets read through the instantiated
 * main page, so nothing touching them may run before Open creates it. Close drops the input and
 * swap-panel subscriptions and destroys the block-list button.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using PrivetorUtilities;

#pragma warning disable 219
public class ChatPanel : DialogContent
{
	public class PlayerMessageClickedEventArgs : EventArgs
	{
		private PlayerChatMessageVO message;

		public PlayerMessageClickedEventArgs(PlayerChatMessageVO message)
		{
			this.message = message;
		}

		public PlayerChatMessageVO Message
		{
			get { return message; }
		}
	}

	public class ViewSelectedEventArgs : EventArgs
	{
		public PlayerChatMessageVO FeedSettings;
	}

	public class AllianceRequestEventArgs : EventArgs
	{
		public AllianceRequestVO AllianceRequest;
	}

	public ChatMessageInput MessageInput;
	public GameObject BlockListButtonTemplate;
	public ComposePrivateChatMessagePage ComposePrivateMessagePageTemplate;
	public ChatMainPage MainPageTemplate;
	public SwapPanel MainSwapPanel;

	/// <summary>
	/// Public so callers can compare it with swap panel page IDs; the same ID decides the dialog
	/// title and where a sent message's recipient comes from.
	/// </summary>
	public const string COMPOSE_PRIVATE_MESSAGE_PAGE_ID = "composePrivateMessage";
	private const string MAIN_PAGE_ID = "mainPage";
	/// <summary>
	/// Used as the Z of the bottom edge computed in SetEditPosition.
	/// </summary>
	private const float MESSAGE_INPUT_HEIGHT_CORRECTION = -10.0f;

	private GameObject blockListButton;
	private ComposePrivateChatMessagePage composePrivateMessagePage;
	private ChatMainPage mainPage;
	
	/// <summary>
	/// Feed size recorded after the footer offset is applied; UpdateMessagesFeedsLayout starts from
	/// it and replaces only the height.
	/// </summary>
	private Vector2 messagesFeedsDefaultSize;
	/// <summary>
	/// x holds the feeds' top Y and y the gap left below the feeds once the input's Y is
	/// subtracted; see InitMessagesFeedsLayout.
	/// </summary>
	private Vector2 messagesFeedsVerticalSpacing;
	
	public event ChatMessageSentEventHandler MessageSent;
	public event EventHandler NoAllianceNoticeClicked;
	public event EventHandler BlockListButtonClicked;
	public event EventHandler<PlayerMessageClickedEventArgs> PlayerMessageItemClicked;
	public event EventHandler<PlayerMessageClickedEventArgs> PlayerTextLabelItemClicked;
	public event EventHandler<PlayerMessageClickedEventArgs> MessageSendFailureButtonClicked; 
	public event EventHandler<ViewSelectedEventArgs> OnViewSelected;
	public event EventHandler OnChatRotatorClicked;


	/// <summary>
	/// Set through SetChatRotator; null or an empty list hides the rotator.
	/// </summary>
	public ChatRotatorVO chatrotatorVO;
	/// <summary>
	/// Position of the next non-urgent rotator item; wraps to 0 once it reaches the list count.
	/// </summary>
	private int index = 0;

	public ChatRoomType.RoomType CurrentRoom
	{
		get { return MessagesFeeds.CurrentRoom; }
	}

	public ChatPanelMessagesFeeds MessagesFeeds 
	{
		get { return this.mainPage.MessagesFeeds; }
	}

	/// <summary>
	/// Every RoomType value is set to true in Open, so lookups by room find a key after Open has
	/// run; before that the indexer throws KeyNotFoundException.
	/// </summary>
	private Dictionary<ChatRoomType.RoomType, bool> roomInputEnabledStatus = new Dictionary<ChatRoomType.RoomType, bool>();

	private MainDialog MainDialog
	{
		get { return Dialog as MainDialog; }
	}

	/// <summary>
	/// InitMainPage must come before every step that reads MessagesFeeds or the rotator, and
	/// AdaptLayoutToScreenSize must grow the feeds before InitMessagesFeedsLayout records their
	/// default size and spacing.
	/// </summary>
	public override void Open()
	{
		base.Open();
		InitMainSwapPanel();
		InitMainPage();
		
		AdaptLayoutToScreenSize();
		InitRoomInputEnabledStatus();
		InitMessagesFeedsLayout();
		
		MainDialog.HasRubiesButton = false;
		InitMessageInput();
		InitMessagesFeeds();
		InitBlockListButton();
		InitComposePrivateMessagePage();
		ShowExitButton();
	}

	/// <summary>
	/// Undoes the MessageInput and MainSwapPanel subscriptions made in Open, and destroys the
	/// block-list button because each Open instantiates a new one.
	/// </summary>
	public override void Close()
	{
		base.Close();

		MessageInput.Close();
		MainSwapPanel.PageOpened -= OnMainSwapPanelPageOpened;
		MessageInput.MessageSent -= OnMessageInputMessageSent;
		MessageInput.KeyboardMoveComplete -= OnMessageInputKeyboardMoveComplete;

		MainDialog.MenuB.RemoveButton(blockListButton, /*destroyButton:*/ true);
	}
	
	public void OpenFeed(ChatRoomType.RoomType room, string privateRecipient = null)
	{
		MessagesFeeds.OpenFeed(room, privateRecipient);
	}
	
	private void InitBlockListButton()
	{
		blockListButton = Instantiate(BlockListButtonTemplate) as GameObject;
		MainDialog.MenuB.AddButton(blockListButton);

		// UIButtonMessage calls OnBlockListButtonClicked on this object by method name, so
		// renaming that method breaks the button without a compile error.
		var buttonMessage = blockListButton.AddComponent<UIButtonMessage>();
		buttonMessage.target = gameObject;
		buttonMessage.functionName = "OnBlockListButtonClicked";
	}

	private void OnBlockListButtonClicked()
	{
		if (BlockListButtonClicked != null)
			BlockListButtonClicked(this, EventArgs.Empty);
	}

	private void InitMessagesFeeds()
	{
		// Each time a feed page opens the rotator is refreshed, which also recomputes the feeds
		// layout.
		MessagesFeeds.PageOpened += delegate { UpdateChatRotator(); };

	}

	private void InitComposePrivateMessagePage()
	{
		composePrivateMessagePage = Instantiate(ComposePrivateMessagePageTemplate) as ComposePrivateChatMessagePage;
		MainSwapPanel.AddPage(COMPOSE_PRIVATE_MESSAGE_PAGE_ID, composePrivateMessagePage.gameObject);
	}

	private void OnComposePrivateMessageButtonClicked(object sender, EventArgs eventArgs)
	{
		OpenComposePrivateMessage();
	}

	public void OpenComposePrivateMessage(string recipientName = null)
	{
		composePrivateMessagePage.Recipient = recipientName;

		MainSwapPanel.OpenPage(COMPOSE_PRIVATE_MESSAGE_PAGE_ID);
	}

	private void InitMainSwapPanel()
	{
		MainSwapPanel.PageOpened += OnMainSwapPanelPageOpened;
	}

	private void OnMainSwapPanelPageOpened(object sender, UIPageDataContainer.PageOpenedEventArgs e)
	{
		// Only the compose page gets the compose title; every other page ID gets the general chat
		// title.
		Dialog.Title = (e.PageID == COMPOSE_PRIVATE_MESSAGE_PAGE_ID) ? DI18n.T("chat.compose-private-message.title") : DI18n.T("chat.title");
	}

	private void InitMainPage()
	{
		// Adds and opens the main page, then relays its no-alliance notice and compose-button
		// clicks to this panel; the rotator button's message target is pointed at this object.
		mainPage = Instantiate(MainPageTemplate) as ChatMainPage;
		MainSwapPanel.AddPage(MAIN_PAGE_ID, mainPage.gameObject);
		MainSwapPanel.OpenPage(MAIN_PAGE_ID);


		MessagesFeeds.NoAllianceNoticeClicked += (sender, e) =>
		{
			if (NoAllianceNoticeClicked != null)
			{
				NoAllianceNoticeClicked(this, EventArgs.Empty);
			}
		};

		MessagesFeeds.PageOpened += (object sender, UIPageDataContainer.PageOpenedEventArgs e) =>
		{
			UpdateInputEnabledStatus();
		};

		MessagesFeeds.ComposePrivateMessageButtonClicked += OnComposePrivateMessageButtonClicked;
		ChatRotator.GetComponent<UIButtonMessage>().target = gameObject;
	}

	public ChatRoomType.RoomType OpenedFeed
	{
		// Derived from the feeds' current page ID, whereas CurrentRoom asks the feeds for their
		// room directly.
		get { return ChatPanelMessagesFeeds.PageIDToRoomType(MessagesFeeds.CurrentPageID); }
	}

	private void OnPlayerMessageItemClicked(PlayerChatMessageVO message)
	{
		if (PlayerMessageItemClicked != null)
			PlayerMessageItemClicked(this, new PlayerMessageClickedEventArgs(message));
	}

	private void OnMessageTextClicked(PlayerChatMessageVO message)
	{
		if (PlayerTextLabelItemClicked != null)
			PlayerTextLabelItemClicked(this, new PlayerMessageClickedEventArgs(message));
	}

	private void OnSystemMessageItemClicked(SystemChatMessageVO message)
	{
		// Only system messages of type "general" react: a general is built from the message's
		// template ID and shown in a detail dialog, and nothing opens when creation yields null.
		// Other types are ignored.
		if (!string.IsNullOrEmpty(message.type) && message.type == "general")
		{
			GeneralVO newgeneral = GeneralProxy.Instance.CreateInitializeGeneral(message.general_template_id);
			
			if(null == newgeneral)
			{
				return;
			}
			DialogsProxy dialogsProxy = 
				PureMVC.Patterns.Facade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
			dialogsProxy.OpenDialog("GNEERAL_DETAIL", new GeneralDetail.OpenRequest {general = newgeneral}, false);
			return;
		}
	}

	private void OnPlayerMessageSendFailureButtonClicked(PlayerChatMessageVO message)
	{
		// The retry event is raised only while the message's room still accepts input.
		if (roomInputEnabledStatus[message.Room] && MessageSendFailureButtonClicked != null)
		{
			MessageSendFailureButtonClicked(this, new PlayerMessageClickedEventArgs(message));
		}
	}

	public void SetStartPrivateDiscussionResult(StartPrivateChatDiscussionResultVO result)
	{
		// On success returns to the main page and opens the private feed for the recipient; a
		// failed result changes nothing.
		if (result.Success)
		{
			MainSwapPanel.OpenPage(MAIN_PAGE_ID);
			MessagesFeeds.OpenFeed(ChatRoomType.RoomType.PRIVATE, result.Recipient);
		}
	}
	
	private void InitMessageInput()
	{
		//Event forwarding
		MessageInput.MessageSent += OnMessageInputMessageSent;

		MessageInput.KeyboardMoveComplete += OnMessageInputKeyboardMoveComplete;
	}

	private void OnMessageInputKeyboardMoveComplete(object sender, EventArgs e)
	{
		UpdateMessagesFeedsLayout();
	}

	private void OnMessageInputMessageSent(object sender, ChatMessageSentEventArgs args)
	{
		// Re-wraps the input text with room, recipient and page override before forwarding. On the
		// compose page the recipient comes from that page and overridePage is true; otherwise the
		// room is set to auto-scroll, and only the private room takes the selected discussion as
		// recipient, leaving it null elsewhere. With no MessageSent subscriber nothing happens,
		// not even the auto-scroll.
		if (MessageSent != null)
		{
			string recipient = null;
			bool overridePage = false;

			if (MainSwapPanel.CurrentPageID == COMPOSE_PRIVATE_MESSAGE_PAGE_ID)
			{
				recipient = composePrivateMessagePage.Recipient;
				overridePage = true;
			}
			else
			{
				MessagesFeeds.SetRoomAutoScroll(CurrentRoom, true);
				
				if (CurrentRoom == ChatRoomType.RoomType.PRIVATE)
					recipient = PrivateDiscussionPage.SelectedRecipient;
			}

			args = new ChatMessageSentEventArgs(args.Text, CurrentRoom, recipient, overridePage);
			MessageSent(this, args);
		}
	}

	private void ChangeMessageInputVisibility(bool visible)
	{
		MessageInput.Hidden = !visible;
	}

	private void AdaptLayoutToScreenSize()
	{
		// Resets the input to its original local position and lengthens the feeds by the footer
		// offset; InitMessagesFeedsLayout then records this enlarged size as the default.
		MessageInput.transform.localPosition = MessageInput.OriLocalPosition();

		MessagesFeeds.FeedsSize += new Vector2(0.0f, ScreenAdapter.GetFooterOffset(0.6f));
	}

	public void PushMessage(ChatMessageVO message)
	{
		// These pass-throughs route by the message's own Room field, not by the feed currently
		// shown.
		MessagesFeeds.PushMessage(message, message.Room);
	}

	public void UpdatePlayerMessageSendStatus(PlayerChatMessageVO message)
	{
		MessagesFeeds.UpdatePlayerMessageSendStatus(message, message.Room);
	}

	public void RemovePlayerMessage(PlayerChatMessageVO message)
	{
		MessagesFeeds.RemovePlayerMessage(message, message.Room);
	}

	public void RemoveOldestMessageInRoom(ChatMessageVO message)
	{
		MessagesFeeds.RemoveOldestMessageInRoom(message, message.Room);
	}

	public void ClearRoom(ChatRoomType.RoomType room)
	{
		MessagesFeeds.ClearRoom(room);
	}

	public bool ShowNoAllianceNotice
	{
		get
		{
			return MessagesFeeds.ShowNoAllianceNotice;
		}

		set
		{
			MessagesFeeds.ShowNoAllianceNotice = value;
		}
	}
	
	private void InitRoomInputEnabledStatus()
	{
		foreach (ChatRoomType.RoomType room in Enum.GetValues(typeof(ChatRoomType.RoomType)))
			roomInputEnabledStatus[room] = true;
	}

	public void SetInputEnabledForRoom(ChatRoomType.RoomType room, bool enabled)
	{
		// GetInputEnabledForRoom and the send-failure retry read this flag back.
		roomInputEnabledStatus[room] = enabled;
		UpdateInputEnabledStatus();
	}

	public bool GetInputEnabledForRoom(ChatRoomType.RoomType room)
	{
		return roomInputEnabledStatus[room];
	}

	private void UpdateInputEnabledStatus()
	{
	}

	private void InitMessagesFeedsLayout()
	{
		// Example: feeds top Y 300, height 500 and input Y -250 give bottomY = 300 - 500 + 250 =
		// 50, so the spacing is (300, 50).
		messagesFeedsDefaultSize = MessagesFeeds.FeedsSize;

		float topY = MessagesFeeds.FeedsPosition.y;
		float bottomY = MessagesFeeds.FeedsPosition.y - MessagesFeeds.FeedsSize.y - this.messageInputY;

		messagesFeedsVerticalSpacing = new Vector2(topY, bottomY);
	}

	private void UpdateMessagesFeedsLayout()
	{
		// Height is recomputed from the current input Y, so the feeds follow keyboard moves and
		// the rotator. With the example from InitMessagesFeedsLayout and the rotator hidden,
		// -((-250 - 300) + 50) = 500, the default height; with it shown and RotatorPadding -60 the
		// top becomes 240 and the height -((-250 - 240) + 50) = 440.
		float topHeight = ChatRotator.gameObject.activeSelf ? messagesFeedsVerticalSpacing.x + RotatorPadding : messagesFeedsVerticalSpacing.x;

		Vector3 feedsPosition = MessagesFeeds.FeedsPosition;
		feedsPosition.y = topHeight;

		Vector2 feedsSize = messagesFeedsDefaultSize;
		feedsSize.y = -((messageInputY - topHeight) + messagesFeedsVerticalSpacing.y);

		MessagesFeeds.SetFeedsLayout(feedsPosition, feedsSize);

		// The private discussions list takes the same height plus the input widget's bounds
		// height, minus its own bottom edit area.
		feedsSize.y += NGUIMath.CalculateRelativeWidgetBounds(this.transform, MessageInput.transform, true).size.y;
		feedsSize.y -= PrivateDiscussionsList.BottomEditHeight();
		PrivateDiscussionsList.Size = feedsSize;

	}

	/// <summary>
	/// Re-read on every call, so layout picks up the input's position after keyboard moves.
	/// </summary>
	private float messageInputY { get { return MessageInput.transform.localPosition.y; } }

	//Private discussions components. Meant to be temporary.
	public PrivateChatDiscussionsList PrivateDiscussionsList
	{
		get
		{
			return GetComponentInChildren<PrivateChatDiscussionsList>();
		}
	}

	public PrivateChatDiscussionsPage PrivateDiscussionPage
	{
		get
		{
			return GetComponentInChildren<PrivateChatDiscussionsPage>();
		}
	}

	private void MessagesFeedOpened(PlayerChatMessageVO feedSettings)
	{
		RaiseOnMessagesFeedOpened(feedSettings);
	}

	private void OpenPrivateDiscussionsList()
	{
		// Reports a view holding only the private room, then places the list's bottom edit.
		RaiseOnMessagesFeedOpened(new PlayerChatMessageVO { Room = ChatRoomType.RoomType.PRIVATE });
		SetEditPosition();
	}


	private void SetEditPosition()
	{
		//Relative to screen
		float bottomY = (640.0f / Screen.width) * Screen.height;

		Vector3 bottomEdge = new Vector3(0.0f, -bottomY + 84.0f + PrivateDiscussionsList.BottomEditHeight(), MESSAGE_INPUT_HEIGHT_CORRECTION);
		//Relative to panel
		Vector3 panelTopLeftEdge = Utils.LocalToParentPosition(PrivateDiscussionsList.transform, transform);

		// The screen-relative edge is made relative to the list's position within this panel
		// before being applied.
		PrivateDiscussionsList.SetBottomEditY(bottomEdge.y - panelTopLeftEdge.y);
	}

	private void RaiseOnMessagesFeedOpened(PlayerChatMessageVO feedSettings = null)
	{
		if (OnViewSelected != null)
		{
			OnViewSelected(this, new ViewSelectedEventArgs { FeedSettings = feedSettings });
		}
	}

	protected GameObject ChatRotator
	{
		get
		{
			// These getters read through mainPage, so they throw NullReferenceException until
			// InitMainPage has run.
			return mainPage.ChatRotator;
		}
	}

	protected UITexture ChatRotatorIcon
	{
		get
		{
			return mainPage.ChatRotatorIcon;
		}
	}

	protected UILabel ChatRotatorTitle
	{
		get
		{
			return mainPage.ChatRotatorTitle;
		}
	}

	/// <summary>
	/// Called when on BUTTON (ChatRotato)  press
	/// </summary>
	public void ClickChatRotator()
	{
		if (OnChatRotatorClicked != null)
		{
			OnChatRotatorClicked(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Sets the chatrotator VO.
	/// </summary>
	/// <param name="chatRotatorVO">Chat rotator VO.</param>
	public void SetChatRotator(ChatRotatorVO chatRotatorVO)
	{
		this.chatrotatorVO = chatRotatorVO;
		UpdateChatRotator();
	}

	/// <summary>
	/// Added to the feeds' top Y while the rotator is visible; the negative default moves the feeds
	/// down to make room.
	/// </summary>
	public float RotatorPadding = -60.0f;
	/// <summary>
	/// Updates the chat rotator.
	/// </summary>
	public void UpdateChatRotator()
	{
		// Safety checks
		if (chatrotatorVO == null || chatrotatorVO.chat_rotators == null || chatrotatorVO.chat_rotators.Count == 0)
		{
			ChatRotator.gameObject.SetActive(false);
		}
		else
		{
			ChatRotator.gameObject.SetActive(true);
			ChatRotatorItemVO urgentRotator = chatrotatorVO.UrgentChatRotator();
			// An urgent item is shown on its own and schedules no rotation.
			if (urgentRotator != null)
			{
				ChatRotatorTitle.text = urgentRotator.title;
				LoadRotator("UITextures/chat_rotator/", "cr_" + urgentRotator.img_file);
			}
			else
			{
				// Items cycle in order, each shown for its roll_seconds before Invoke calls this
				// method again; CancelInvoke first keeps a single pending call. With three items,
				// index 3 wraps to 0, item 0 is shown and index becomes 1.
				if(index >= chatrotatorVO.chat_rotators.Count) index = 0;
				ChatRotatorItemVO item = chatrotatorVO.chatRotators[index];
				ChatRotatorTitle.text = item.title;
				LoadRotator("UITextures/chat_rotator/", "cr_" + item.img_file);
				index++;
				
				CancelInvoke("UpdateChatRotator");
				Invoke("UpdateChatRotator", item.roll_seconds);
			}
		}

		// Runs on every path because showing or hiding the rotator moves the feeds' top.
		UpdateMessagesFeedsLayout();
	}

	private void LoadRotator(string path, string fileName)
	{
		// The previous icon stays when loading yields no texture; the full path is the folder plus
		// the cr_-prefixed file name.
		AssetManager.Instance.LoadTexture(fileName, (Texture2D tex) =>
		{
			if (tex)
				ChatRotatorIcon.mainTexture = tex;
		}, ChatRotatorIcon, path + fileName);
	}

	private void ShowExitButton()
	{
		// When opened with data, earlier back handlers are cleared so only this one raises the
		// go-back event; without data the dialog gets a close button instead.
		if (Data != null)
		{
			MainDialog.HasGoBackButton = true;
			MainDialog.ClearGoBackHandlers();
			MainDialog.GoBack += delegate(object sender, System.EventArgs e)
			{
				RaiseGoBackEvent();
			
			};
		}
		else
		{
			Dialog.HasCloseButton = true;
		}
	}

	private void AllianceRequestDonate(AllianceRequestVO request)
	{
		// Donate and reinforce requests are passed on unchanged as events; nothing is raised when
		// no one subscribes.
		if (OnAllianceRequestDonate != null)
		{
			OnAllianceRequestDonate(this, new AllianceRequestEventArgs { AllianceRequest = request });
		}
	}

	private void AllianceRequestReinforce(AllianceRequestVO request)
	{
		if (OnAllianceRequestReinforce != null)
		{
			OnAllianceRequestReinforce(this, new AllianceRequestEventArgs { AllianceRequest = request });
		}
	}
	public event EventHandler<AllianceRequestEventArgs> OnAllianceRequestDonate;
	public event EventHandler<AllianceRequestEventArgs> OnAllianceRequestReinforce;
}
#pragma warning restore 219
