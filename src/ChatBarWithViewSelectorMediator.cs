/*
 * Builds the room tabs of the chat bar's selector and maps a picked tab onto the chat proxy's
 * selected view settings. One private discussion is cached to back the private tab, PRIVATE in
 * normal view or AVA_PRIV in AvA view. The cache is seeded from the first discussion, replaced
 * when the user picks a private view, and dropped when the AvA view opens, the list empties or its
 * interlocutor appears in an update. The tab list depends on the main view state, the player's
 * alliance and the server type.
 */
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class ChatBarWithViewSelectorMediator : Mediator {

	public new const string NAME = "chatBarWithViewSelector";

	private ChatProxy ChatProxy {
		get { return Facade.RetrieveProxy (ChatProxy.NAME) as ChatProxy; }
	}

	public ChatBarWithViewSelectorMediator(ChatBarWithViewSelector chatBar) : base (NAME, chatBar) {}

	private ChatBarWithViewSelector ChatBar {
		get { return m_viewComponent as ChatBarWithViewSelector; }
	}

	private PlayerChatMessageVO SelectedViewSettings {
		get { return ChatProxy.SelectedViewSettings; }
		set { ChatProxy.SelectedViewSettings = value; }
	}

	private ChatRoomType.RoomType SelectedRoom {
		get { return SelectedViewSettings.Room; }
	}
	
	/// <summary>
	/// The private discussion behind the private tab; null means no private tab is offered.
	/// </summary>
	private PlayerChatMessageVO cachedPrivateDiscussion;

	public override void OnRegister() {
		base.OnRegister();
		InitChatBar();
	}

	public override IList<string> ListNotificationInterests() {
		var notificationList = base.ListNotificationInterests();
		notificationList.Add(ChatProxy.SELECT_VIEW);
		notificationList.Add(ChatProxy.SHOW_AVA_VIEW);
		notificationList.Add(ChatProxy.HIDE_AVA_VIEW);
		notificationList.Add(ChatProxy.PRIVATE_DISCUSSIONLIST_EMPTY);
		notificationList.Add(ChatProxy.PRIVATE_CHAT_DISCUSSION_IN_CHATBAR_TO_UPDATE);
		return notificationList;
	}

	public override void HandleNotification (INotification notification)
	{
		base.HandleNotification (notification);

		switch (notification.Name) {
		case ChatProxy.SHOW_AVA_VIEW:
		{
			// Entering the AvA view drops the cached discussion and selects the AvA message room.
			cachedPrivateDiscussion = null;
			SelectedViewSettings = new PlayerChatMessageVO () {
				Room = ChatRoomType.RoomType.AVA_MSG
			};
		}
			break;
		case ChatProxy.HIDE_AVA_VIEW:
		{
			SelectedViewSettings = new PlayerChatMessageVO ();
		}
			break;
		case ChatProxy.SELECT_VIEW: {
			
			if (SelectedRoom == ChatRoomType.RoomType.PRIVATE ||
				SelectedRoom == ChatRoomType.RoomType.AVA_PRIV) {
				// Only a private selection with an interlocutor replaces the cache.
				if (SelectedViewSettings.PrivateInterlocutor != null) {
					cachedPrivateDiscussion = SelectedViewSettings;
				}
			}
			UpdateChatBar();
		}
			break;
		case ChatProxy.PRIVATE_DISCUSSIONLIST_EMPTY: {
			cachedPrivateDiscussion = null;
			UpdateChatBar();
		}
			break;
		case ChatProxy.PRIVATE_CHAT_DISCUSSION_IN_CHATBAR_TO_UPDATE:
		{
			if(cachedPrivateDiscussion == null)
			{
				return;
			}
			List<int> ids = notification.Body as List<int>;
			for (int i = 0; i < ids.Count; ++i) 
			{
				// If the cached interlocutor's id is among the updated ids, the cache is dropped
				// so it can be refilled below.
				if(cachedPrivateDiscussion.PrivateInterlocutor.id == ids[i])
				{
					cachedPrivateDiscussion = null;
					break;
				}
			}
			MainchromeMediator.ViewState state = ((MainchromeMediator)Facade.RetrieveMediator(MainchromeMediator.NAME)).ViewStateValue;
			IList<PrivateChatDiscussionVO> discussion = null;
			bool isAVA = false;
			if(state == MainchromeMediator.ViewState.AVA )
			{
				discussion = ChatProxy.PrivateDiscussions_AvA;
				isAVA = true;
			}else {
				discussion = ChatProxy.PrivateDiscussions;
			}
			// An empty cache is refilled from the first discussion of the current view, AvA or
			// normal; the tabs are not rebuilt here.
			if(cachedPrivateDiscussion == null && discussion.Count > 0)
			{
				PlayerVO player =  discussion[0].Interlocutor;
				cachedPrivateDiscussion = new PlayerChatMessageVO () {
					Room = isAVA?  ChatRoomType.RoomType.AVA_PRIV :ChatRoomType.RoomType.PRIVATE,
					Sender = player
				};
			}
		}
			break;
		}
	}
	private void UpdateChatBar()
	{
		MainchromeMediator.ViewState state = ((MainchromeMediator)Facade.RetrieveMediator(MainchromeMediator.NAME)).ViewStateValue;
		List<ChatRoomType.RoomType> rooms = new List<ChatRoomType.RoomType>();
		if (state == MainchromeMediator.ViewState.AVA) {
			rooms.Add (ChatRoomType.RoomType.AVA_MSG);
			rooms.Add (ChatRoomType.RoomType.ALLIANCE);
			if( !ApplicationVO.IsNewServer() )
				rooms.Add(ChatRoomType.RoomType.ALLIANCE_RELIC);
			// The AvA private tab appears only when the cached discussion is an AvA one.
			if(cachedPrivateDiscussion != null && cachedPrivateDiscussion.Room == ChatRoomType.RoomType.AVA_PRIV )
				rooms.Add(ChatRoomType.RoomType.AVA_PRIV);
		}else {
			rooms.Add (ChatRoomType.RoomType.REALM);
			bool hasAlliance = ((PlayerProxy)Facade.RetrieveProxy(PlayerProxy.NAME)).PlayerVO.alliance != null;
			// Outside AvA, the alliance and relic tabs need an alliance; with an alliance, an
			// older server and a cached private chat the tabs are REALM, ALLIANCE, ALLIANCE_RELIC,
			// PRIVATE.
			if (hasAlliance) {
				rooms.Add (ChatRoomType.RoomType.ALLIANCE);
				if( !ApplicationVO.IsNewServer() )
					rooms.Add(ChatRoomType.RoomType.ALLIANCE_RELIC);
			}
			if(cachedPrivateDiscussion != null && cachedPrivateDiscussion.Room == ChatRoomType.RoomType.PRIVATE)
				rooms.Add(ChatRoomType.RoomType.PRIVATE);

		}
		ChatBar.RoomsMap = rooms;
		ChatBar.SelectedRoom = SelectedRoom;
	}

	private void InitChatBar() {
		IList<PrivateChatDiscussionVO> discussions = ChatProxy.PrivateDiscussions;
		
		// The cache is seeded from the normal-view discussions only.
		if(cachedPrivateDiscussion == null && discussions.Count > 0)
		{
			PlayerVO player = discussions[0].Interlocutor;
			cachedPrivateDiscussion = new PlayerChatMessageVO () {
				Room = ChatRoomType.RoomType.PRIVATE,
				Sender = player
			}; 
		}
		SendNotification("chatSelectView");
		
		ChatBar.RoomSelected += delegate(object sender, ChatBarWithViewSelector.RoomSelectedEventArgs e) {
			ChatRoomType.RoomType targetRoom = e.Room;
			PlayerChatMessageVO vo = null;
				
			// Both private tabs reuse the cached discussion; every other tab selects a fresh
			// setting holding just its room.
			if(targetRoom == ChatRoomType.RoomType.PRIVATE)
			{
				vo = cachedPrivateDiscussion;
			}else if(targetRoom == ChatRoomType.RoomType.AVA_PRIV)
			{
				vo = cachedPrivateDiscussion;
			}else {
				vo = new PlayerChatMessageVO () {
					Room = targetRoom
				};
			}
			SelectedViewSettings = vo;
		};
		
	}

}
