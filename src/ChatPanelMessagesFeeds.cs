using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// The chat panel's message feeds: one sliding page a room, each a column of message rows, the
/// newest at the bottom. A room's page is made the first time the room is opened or gets a
/// message; the private rooms share one page, the discussions list with the feed of the opened
/// discussion. The alliance page shows a notice instead of its messages while the player has no
/// alliance. Opening a feed tells the chat panel (by message name) which view is shown.
/// </summary>
public class ChatPanelMessagesFeeds : SliderSwapPanel
{
	public const string REALM_PAGE_ID = "realm";
	public const string ALLIANCE_PAGE_ID = "alliance";
	public const string ALLIANCE_RELIC_PAGE_ID = "allianceRelic";
	public const string AVA_PAGE_ID = "ava";
	public const string PRIVATE_PAGE_ID = "private";

	private static readonly Dictionary<ChatRoomType.RoomType, string> ROOM_PAGE_IDS = new Dictionary<ChatRoomType.RoomType, string>
	{
		{ ChatRoomType.RoomType.REALM, REALM_PAGE_ID },
		{ ChatRoomType.RoomType.ALLIANCE, ALLIANCE_PAGE_ID },
		{ ChatRoomType.RoomType.ALLIANCE_RELIC, ALLIANCE_RELIC_PAGE_ID },
		{ ChatRoomType.RoomType.AVA_MSG, AVA_PAGE_ID },
		{ ChatRoomType.RoomType.PRIVATE, PRIVATE_PAGE_ID },
		{ ChatRoomType.RoomType.AVA_PRIV, PRIVATE_PAGE_ID },
	};

	public PlayerChatMessageItem PlayerMessageItemTemplate;
	public AllianceDonateItem AllianceRequestItemTemplate;
	public SystemChatMessageItem SystemMessageItemTemplate;
	public PrivateChatDiscussionsPage PrivateDiscussionsPageTemplate;
	public GameObject NoAllianceNotice;
	public UIImageButton ComposePrivateMessageButton;

	public event EventHandler NoAllianceNoticeClicked;
	public event EventHandler ComposePrivateMessageButtonClicked;

	private readonly Dictionary<string, Feed> feeds = new Dictionary<string, Feed>();
	private PrivateChatDiscussionsPage privatePage;
	private ChatRoomType.RoomType privateRoom = ChatRoomType.RoomType.PRIVATE;
	private bool showNoAllianceNotice;

	/// <summary>
	/// Makes the private page and hooks the notice and compose buttons, once.
	/// </summary>
	public void Open()
	{
		if (privatePage != null)
			return;

		privatePage = Instantiate(PrivateDiscussionsPageTemplate) as PrivateChatDiscussionsPage;
		privatePage.Feeds = this;
		AddPage(PRIVATE_PAGE_ID, privatePage.gameObject);
		PageOpened += OnFeedPageOpened;

		Hook(NoAllianceNotice, "OnNoAllianceNoticeClicked");
		Hook(ComposePrivateMessageButton.gameObject, "OnComposePrivateMessageButtonClicked");
		NoAllianceNotice.SetActive(false);
	}

	public static ChatRoomType.RoomType PageIDToRoomType(string pageID)
	{
		foreach (KeyValuePair<ChatRoomType.RoomType, string> room in ROOM_PAGE_IDS)
		{
			if (room.Value == pageID)
				return room.Key;
		}
		return ChatRoomType.RoomType.REALM;
	}

	public ChatRoomType.RoomType CurrentRoom
	{
		get
		{
			ChatRoomType.RoomType room = PageIDToRoomType(CurrentPageID);
			return room == ChatRoomType.RoomType.PRIVATE ? privateRoom : room;
		}
	}

	public Vector3 FeedsPosition
	{
		get { return transform.localPosition; }
	}

	/// <summary>
	/// The size of the area the feeds show (the panel's clip area).
	/// </summary>
	public Vector2 FeedsSize
	{
		get { return new Vector2(clipRange.z, clipRange.w); }
		set { clipRange = new Vector4(clipRange.x, clipRange.y, value.x, value.y); }
	}

	public void SetFeedsLayout(Vector3 position, Vector2 size)
	{
		transform.localPosition = position;
		FeedsSize = size;
		foreach (Feed feed in feeds.Values)
		{
			feed.Layout(size.y);
		}
		privatePage.Feed.Layout(size.y);
	}

	public bool ShowNoAllianceNotice
	{
		get { return showNoAllianceNotice; }
		set
		{
			showNoAllianceNotice = value;
			UpdateNoAllianceNotice();
		}
	}

	/// <summary>
	/// Opens a room's feed; for a private room, the discussion with the player whose id is given,
	/// or the discussions list when none is.
	/// </summary>
	public void OpenFeed(ChatRoomType.RoomType room, string privateRecipient = null)
	{
		if (IsPrivate(room))
		{
			privateRoom = room;
			if (privateRecipient != null)
				privatePage.OpenDiscussion(privateRecipient);
			else
				privatePage.BackToDiscussionsList();
			OpenPage(PRIVATE_PAGE_ID);
			return;
		}
		OpenPage(GetFeed(room).PageID);
	}

	public void PushMessage(ChatMessageVO message, ChatRoomType.RoomType room)
	{
		if (IsPrivate(room))
		{
			privatePage.PushMessage(message as PlayerChatMessageVO);
			return;
		}
		GetFeed(room).Push(message);
	}

	public void UpdatePlayerMessageSendStatus(PlayerChatMessageVO message, ChatRoomType.RoomType room)
	{
		Feed feed = FeedOf(message, room);
		if (feed != null)
			feed.Update(message);
	}

	public void RemovePlayerMessage(PlayerChatMessageVO message, ChatRoomType.RoomType room)
	{
		Feed feed = FeedOf(message, room);
		if (feed != null)
			feed.Remove(message);
	}

	public void RemoveOldestMessageInRoom(ChatMessageVO message, ChatRoomType.RoomType room)
	{
		Feed feed = FeedOf(message as PlayerChatMessageVO, room);
		if (feed != null)
			feed.RemoveOldest();
	}

	public void ClearRoom(ChatRoomType.RoomType room)
	{
		if (IsPrivate(room))
			privatePage.Feed.Clear();
		else if (feeds.ContainsKey(ROOM_PAGE_IDS[room]))
			feeds[ROOM_PAGE_IDS[room]].Clear();
	}

	/// <summary>
	/// Whether a room's feed follows its newest message.
	/// </summary>
	public void SetRoomAutoScroll(ChatRoomType.RoomType room, bool autoScroll)
	{
		Feed feed = IsPrivate(room) ? privatePage.Feed : GetFeed(room);
		feed.AutoScroll = autoScroll;
		feed.Layout(FeedsSize.y);
	}

	public void SetPrivateDiscussionsListData(IList<PrivateChatDiscussionVO> discussions, EventHandler deleteSelectedHandler)
	{
		privatePage.DiscussionsList.SetData(discussions, deleteSelectedHandler);
	}

	public void UpdatePrivateDiscussion(PrivateChatDiscussionVO discussion)
	{
		privatePage.DiscussionsList.UpdateDiscussion(discussion);
	}

	private static bool IsPrivate(ChatRoomType.RoomType room)
	{
		return room == ChatRoomType.RoomType.PRIVATE || room == ChatRoomType.RoomType.AVA_PRIV;
	}

	/// <summary>
	/// The feed showing a message of the room, if one is made (a private message's feed only
	/// while its discussion is open).
	/// </summary>
	private Feed FeedOf(PlayerChatMessageVO message, ChatRoomType.RoomType room)
	{
		if (IsPrivate(room))
			return message != null && privatePage.IsOpenPrivateFeed() && message.PrivateInterlocutor != null
				&& privatePage.GetCurrentPrivateFeedId() == message.PrivateInterlocutor.id ? privatePage.Feed : null;
		Feed feed;
		return feeds.TryGetValue(ROOM_PAGE_IDS[room], out feed) ? feed : null;
	}

	private Feed GetFeed(ChatRoomType.RoomType room)
	{
		string pageID = ROOM_PAGE_IDS[room];
		Feed feed;
		if (!feeds.TryGetValue(pageID, out feed))
		{
			GameObject content = new GameObject(pageID);
			content.layer = gameObject.layer;
			feed = new Feed(this, pageID, content);
			feeds[pageID] = feed;
			// The public rooms come before the private page.
			AddPageAt(NumPages - 1, pageID, content);
			feed.Layout(FeedsSize.y);
			UpdateNoAllianceNotice();
		}
		return feed;
	}

	private void UpdateNoAllianceNotice()
	{
		Feed alliance;
		bool hasAlliancePage = feeds.TryGetValue(ALLIANCE_PAGE_ID, out alliance);
		if (hasAlliancePage)
		{
			Transform notice = NoAllianceNotice.transform;
			notice.parent = alliance.Content.transform;
			notice.localPosition = Vector3.zero;
			alliance.Root.SetActive(!showNoAllianceNotice);
		}
		NoAllianceNotice.SetActive(hasAlliancePage && showNoAllianceNotice);
	}

	private void OnFeedPageOpened(object sender, PageOpenedEventArgs e)
	{
		if (e.PageID == PRIVATE_PAGE_ID && !privatePage.IsOpenPrivateFeed())
		{
			SendMessageUpwards("OpenPrivateDiscussionsList", SendMessageOptions.DontRequireReceiver);
			return;
		}
		PlayerChatMessageVO feedSettings = new PlayerChatMessageVO { Room = CurrentRoom };
		if (e.PageID == PRIVATE_PAGE_ID)
			feedSettings.Sender = privatePage.Interlocutor;
		SendMessageUpwards("MessagesFeedOpened", feedSettings, SendMessageOptions.DontRequireReceiver);
	}

	private void Hook(GameObject button, string functionName)
	{
		UIButtonMessage buttonMessage = button.AddComponent<UIButtonMessage>();
		buttonMessage.target = gameObject;
		buttonMessage.functionName = functionName;
	}

	void OnNoAllianceNoticeClicked()
	{
		if (NoAllianceNoticeClicked != null)
			NoAllianceNoticeClicked(this, EventArgs.Empty);
	}

	void OnComposePrivateMessageButtonClicked()
	{
		if (ComposePrivateMessageButtonClicked != null)
			ComposePrivateMessageButtonClicked(this, EventArgs.Empty);
	}

	/// <summary>
	/// A column of message rows under Root, made from the feeds' templates: a player message, an
	/// alliance request (donation progress and its donate or reinforce button) or a system line.
	/// With AutoScroll the column is moved so that its newest row stays in view.
	/// </summary>
	public class Feed
	{
		private readonly ChatPanelMessagesFeeds templates;
		private readonly List<KeyValuePair<ChatMessageVO, GameObject>> rows = new List<KeyValuePair<ChatMessageVO, GameObject>>();
		private float height;

		public string PageID;
		public GameObject Content;
		public GameObject Root;
		public bool AutoScroll = true;

		public Feed(ChatPanelMessagesFeeds templates, string pageID, GameObject content)
		{
			this.templates = templates;
			PageID = pageID;
			Content = content;
			Root = new GameObject("messages");
			Root.layer = content.layer;
			Root.transform.parent = content.transform;
			Root.transform.localPosition = Vector3.zero;
			Root.transform.localScale = Vector3.one;
		}

		public int Count
		{
			get { return rows.Count; }
		}

		public void Push(ChatMessageVO message)
		{
			PlayerChatMessageVO playerMessage = message as PlayerChatMessageVO;
			if (playerMessage != null && Find(playerMessage) >= 0)
			{
				Update(playerMessage);
				return;
			}
			rows.Add(new KeyValuePair<ChatMessageVO, GameObject>(message, MakeRow(message)));
			Layout(height);
		}

		public void Update(PlayerChatMessageVO message)
		{
			int index = Find(message);
			if (index < 0)
				return;
			GameObject row = rows[index].Value;
			rows[index] = new KeyValuePair<ChatMessageVO, GameObject>(message, row);
			Fill(row, message);
		}

		public void Remove(PlayerChatMessageVO message)
		{
			RemoveAt(Find(message));
		}

		public void RemoveOldest()
		{
			RemoveAt(rows.Count > 0 ? 0 : -1);
		}

		public void Clear()
		{
			while (rows.Count > 0)
				RemoveAt(0);
		}

		/// <summary>
		/// Stacks the rows downward from the top, then scrolls the newest into the given height.
		/// </summary>
		public void Layout(float viewHeight)
		{
			height = viewHeight;
			float y = 0f;
			foreach (KeyValuePair<ChatMessageVO, GameObject> row in rows)
			{
				row.Value.transform.localPosition = new Vector3(0f, y, 0f);
				y -= RowHeight(row.Value);
			}
			float overflow = Mathf.Max(0f, -y - viewHeight);
			Root.transform.localPosition = new Vector3(0f, AutoScroll ? overflow : 0f, 0f);
		}

		private int Find(PlayerChatMessageVO message)
		{
			return rows.FindIndex(row =>
			{
				PlayerChatMessageVO held = row.Key as PlayerChatMessageVO;
				return held != null && held.Signature == message.Signature;
			});
		}

		private void RemoveAt(int index)
		{
			if (index < 0)
				return;
			UnityEngine.Object.Destroy(rows[index].Value);
			rows[index].Value.transform.parent = null;
			rows.RemoveAt(index);
			Layout(height);
		}

		private GameObject MakeRow(ChatMessageVO message)
		{
			Component template;
			if (message.Type == ChatMessageType.ALLIANCE_REQUEST)
				template = templates.AllianceRequestItemTemplate;
			else if (message is PlayerChatMessageVO)
				template = templates.PlayerMessageItemTemplate;
			else
				template = templates.SystemMessageItemTemplate;
			GameObject row = NGUITools.AddChild(Root, template.gameObject);
			Fill(row, message);
			return row;
		}

		private static void Fill(GameObject row, ChatMessageVO message)
		{
			AllianceRequestChatMessageVO request = message as AllianceRequestChatMessageVO;
			if (request != null)
				row.GetComponent<AllianceDonateItem>().Data = request.AllianceRequest;
			else if (message is PlayerChatMessageVO)
				row.GetComponent<PlayerChatMessageItem>().Message = message as PlayerChatMessageVO;
			else
				row.GetComponent<SystemChatMessageItem>().Message = message as SystemChatMessageVO;
		}

		private static float RowHeight(GameObject row)
		{
			return Mathf.Max(NGUIMath.CalculateRelativeWidgetBounds(row.transform, row.transform, true).size.y, MIN_ROW_HEIGHT);
		}
	}

	private const float MIN_ROW_HEIGHT = 30f;
}
