/*
 * Runs the client side of in-game chat. Socket packets are parsed in OnSocketData and turned into
 * message objects in HandleIncomingMessage, then placed in per-room incoming buffers. A 0.5 s
 * timer moves one message from each buffer into the cached display queues through
 * DispatchIncomingMessage, which raises PureMVC notifications for the views. Outgoing messages are
 * built as hand-made JSON fragments, shown locally at once as pending, and flipped to sent when
 * the server echoes their signature; messages still pending after 30 seconds are marked failed.
 * Private and AvA private discussions are grouped per interlocutor, trimmed to 100 messages per
 * room type and saved as JSON files under the player's persistent data folder; OnRegister sets up
 * this state and must run before anything else.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PureMVC.Patterns;
using UnityEngine;

using JsonFx.Json;
using PrivetorUtilities;

/// <summary>
/// PureMVC proxy whose data object is the SocketConnection given to the constructor; the socket
/// property casts m_data back to that type.
/// </summary>
public class ChatProxy : Proxy
{
	/// <summary>
	/// Proxy name
	/// </summary>
	public const string NAME                       = "chat";
	/// <summary>
	/// Notifications about the selected chat view, sent here and by the AvA map and chat panels
	/// </summary>
	public const string SELECT_VIEW                = "chatSelectView";
	public const string SHOW_AVA_VIEW              = "show_ava_view";
	public const string HIDE_AVA_VIEW              = "hide_ava_view";
	public const string PRIVATE_DISCUSSIONLIST_EMPTY = "private_discussionlist_empty";
	public const string PRIVATE_CHAT_DISCUSSION_IN_CHATBAR_TO_UPDATE = "private_chat_discussion_in_chatbar_toupdate";
	/// <summary>
	/// OwnerMsg
	/// </summary>
	private List<string> ownMessageSignaturesBuffer = new List<string>();
	/// <summary>
	/// AllianceId
	/// </summary>
	private int currentAllianceID                  = -1;
	/// <summary>
	/// Maximum number of messages allowed of all types in private discussions of a player
	/// </summary>
	private const int PRIVATE_DISCUSSIONS_HISTORY_MAX_NUM_MESSAGES = 100;
	/// <summary>
	/// The file name for the file containing all private discussions
	/// </summary>
	private const string PRIVATE_DISCUSSIONS_HISTORY_PATH          = "private_chat_history";
	/// <summary>
	/// The file name for the file containing all AvA private discussions
	/// </summary>
	private const string AVA_PRIVATE_DISCUSSIONS_HISTORY_PATH      = "AvA_private_chat_history";

	/// <summary>
	/// Maximum of setting message cache
	/// </summary>
	private const int    MAX_NUM_CACHED_MESSAGES = 30;
	/// <summary>
	/// Message timeout period
	/// </summary>
    private const int    PENDING_MESSAGE_TIME_OUT       = 30;
	/// <summary>
	/// Buffer capacity
	/// </summary>
    private const int    INCOMING_MESSAGES_BUFFER_SIZE  = 1000;
	/// <summary>
	/// Buffer request interval
	/// </summary>
    private const float  INCOMING_MESSAGES_BUFFER_DEQUEUE_DELAY = 0.5f;
	/// <summary>
	/// Maximum number of reconnections
	/// </summary>
	private const int    MAX_RECONNECTION_TIMES = 15;

	/// <summary>
	/// Buffer request timer
	/// </summary>
    private MonoTimer incomingMessagesBufferTimer;

	/// <summary>
	/// Set AV local parameter
	/// </summary>
	public int alliance_battle_copyId;
	/// <summary>
	/// These AvA values are set from outside and copied as quoted strings into outgoing AvA chat
	/// JSON by SendMessage and SendMessage_AvA; JoinRoom_AvA writes the copy id and index as
	/// unquoted numbers.
	/// </summary>
	public int alliance_battle_copyIndex;
	public int alliance_battle_playerId;
	public int alliance_battle_alliance_id;
	
	/// <summary>
	/// List of Sensitive words to determine
	/// </summary>
	private static readonly IEnumerable<string> FORBIDDEN_PLAYER_MESSAGE_STRINGS = new string[] { "\n", "\r", "\t" };

	/// <summary>
	/// Testing the restoration message look locally
	/// </summary>
    public static readonly PlayerChatMessageVO DEFAULT_VIEW_SETTINGS = new PlayerChatMessageVO();

	/// <summary>
	/// Sets the view of the default message (using a static configuration message AV)
	/// </summary>
    public static readonly PlayerChatMessageVO AVA_DEFAULT_VIEW_SETTINGS = new PlayerChatMessageVO(){
        Room = ChatRoomType.RoomType.AVA_MSG
    };

	/// <summary>
	/// Non player message buffer
	/// </summary>
	public List<SystemChatMessageVO> systemMainListVO = new List<SystemChatMessageVO> ();

	/// <summary>
	/// The message buffer queue
	/// </summary>
	private ChatMessagesQueues messagesQueues = new ChatMessagesQueues();
	/// <summary>
	/// List of private chat
	/// </summary>
	private List<PrivateChatDiscussionVO> privateDiscussions = new List<PrivateChatDiscussionVO>();
	/// <summary> 
	/// List of avaPrivate chat
	/// </summary>
	private List<PrivateChatDiscussionVO> privateDiscussions_AvA = new List<PrivateChatDiscussionVO>();
	/// <summary>
	/// Incoming queue chat buffer 
	/// </summary>
    private ChatMessagesQueues incommingMessagesBuffers = new ChatMessagesQueues();
	/// <summary>
	/// Chat room Status
	/// </summary>
	private Dictionary<ChatRoomType.RoomType, bool> roomJoinedStatus = new Dictionary<ChatRoomType.RoomType, bool>();
	/// <summary>
	/// Used to determine if the message has been a welcome message
	/// </summary>
	private List<ChatRoomType.RoomType> roomWelcomeMessages = new List<ChatRoomType.RoomType>();
	/// <summary>
	/// Mute list
	/// </summary>
	private List<int> mutedPlayerIDs = new List<int>();
	/// <summary>
	/// Look at the news VO message
	/// </summary>
	private PlayerChatMessageVO selectedViewSettings = DEFAULT_VIEW_SETTINGS;
	
	/// <summary>
	/// Only stores the socket as proxy data; hooks, timers and file loading happen in OnRegister.
	/// </summary>
	public ChatProxy(SocketConnection socket) : base(NAME, socket)
	{
	}


	/// <summary>
	/// Setup order matters: join flags, then the dispatch timer, then saved private history, and
	/// the socket hooks last, because hooking can call JoinRooms straight away.
	/// </summary>
	public override void OnRegister()
	{
		base.OnRegister();

		// Seeds a false flag for each room in ChatRoomType.PublicRooms; JoinRooms reads
		// roomJoinedStatus[REALM] with the dictionary indexer, which throws when the key has no
		// entry, so this has to precede InitSocketConnection.
		ResetRoomJoinedStatus();
		InitIncomingMessagesBufferTimer();
        // Each load rebuilds the discussion list for its room type from the saved file, so private
        // messages arriving afterwards join existing discussions.
        LoadPrivateDiscussionsFromFileSystem(ChatRoomType.RoomType.PRIVATE);
        LoadPrivateDiscussionsFromFileSystem(ChatRoomType.RoomType.AVA_PRIV);
		InitSocketConnection();
	}

	/// <summary>
	/// Processing message AllianceRequest
	/// </summary>
	/// <param name='request'>
	/// Request.
	/// </param>
	/// <param name='isNewRequest'>
	/// Is new request.
	/// </param>
	//add 加入军团
	public void HandleAllianceRequest(AllianceRequestVO request, bool isNewRequest = true)
	{
		// Reading alliance.name dereferences the local player's alliance, so this throws if the
		// player has none; the sender's alliance name is replaced by the local player's alliance
		// name.
		var message = new AllianceRequestChatMessageVO(request);
		//add 加入军团(军团名字拿领袖发出的消息，看看好了)
		message.Sender.alliance.name = alliance.name;
		// Sets IsOwnMessage by comparing the sender id with the local player id.
		UpdatePlayerMessageOwner(message);

		// A new request that is already past its deadline or fully donated is dropped instead of
		// buffered; an update to a known request goes through CheckIfAllianceRequestExpired, which
		// deletes an expired one from its queue.
		if (isNewRequest) {
			//isNewRequest为true表示有新请求
			if (!IsAllianceRequestExpired(message)) {
				//如果请求未过期，将消息放入缓存队列
				//邀请长时间不响应处理掉old,就是Alliance push 协议时会检查下，如果过期了要处理掉
				EnqueueIncomingMessageInBuffer(message);
			}
		} else {
			//isNewRequest为false表示请求状态发生变化
			var isRequestExpired = CheckIfAllianceRequestExpired(message);
			// A request still open replaces its queued copy, matched by signature, so the shown
			// state follows the server.
			if (!isRequestExpired) {
				//如果请求未过期，检查请求状态，刷新下消息队列里这条消息的展示状态，有accept and pending
				UpdateQueuedPlayerChatMessage(message);
			}
		}
	}

	/// <summary>
	/// Unix seconds: compared with Utils.ToUnixTime results and passed to Utils.FromUnixTime
	/// elsewhere in this class.
	/// </summary>
	protected int ServerTime
	{
		get
		{
			return ApplicationVO.CurrentServerTime;
		}
	}

	/// <summary>
	/// Looked up from the facade on every access, so the player data read by the properties below
	/// comes from the currently registered PlayerProxy.
	/// </summary>
	protected PlayerProxy playerProxy
	{
		get
		{
			return Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
		}
	}
	
	protected PlayerVO player
	{
		get
		{
			return playerProxy.PlayerVO;
		}
	}
	
	protected int playerID
	{
		get
		{
			return player.id;
		}
	}

	protected AllianceVO alliance
	{
		get
		{
			return player.alliance;
		}
	}
	
	/// <summary>
	/// AllianceID and alliance.name throw without an alliance, so callers check this first.
	/// </summary>
	protected bool HasAlliance
	{
		get
		{
			return alliance != null;
		}
	}
	
	protected int AllianceID
	{
		get
		{
			return alliance.id;
		}
	}

	protected SocketConnection socket
	{
		get
		{
			return m_data as SocketConnection;
		}
	}

	/// <summary>
	/// Subscribes to socket data, connect and disconnect; the anonymous handlers cannot be
	/// unsubscribed later.
	/// </summary>
	private void InitSocketConnection()
	{
		socket.OnSocketData += OnSocketData;

		// When login already happened before registration, rooms are joined at once; every later
		// connect joins through the Connected handler.
		if (socket.Logined)
			JoinRooms();

		socket.Connected += delegate(object sender, EventArgs e) {
			JoinRooms();
		};

		// On disconnect the join flags go back to false so JoinRooms rejoins REALM on the next
		// connect, and the drop counts toward the reload threshold in LostConnectionAgian.
		socket.Disconnected += delegate(object sender, EventArgs e) {

			ResetRoomJoinedStatus();

			LostConnectionAgian();

			//断线是消除发送缓存中的消息
			ownMessageSignaturesBuffer.Clear();
			// With the signature buffer cleared, a server echo arriving after the drop no longer
			// matches and is handled like any other received message.
			SendNotification ("chatConnectionLost");
		};
	}
	
	private void OnSocketData(object sender, DefaultSocketConnection.SocketEventArgs e)
	{
		// Packets that MapProxy claims are left to it; all chat handling below applies to the
		// rest.
		if ((Facade.RetrieveProxy("mapProxy") as MapProxy).IsMapSocket(e.Data))
			return;
		
		if (e.Data != null)
		{
			// Payloads of two characters or fewer, such as an empty JSON object, are ignored; a
			// parse failure is logged and the packet dropped.
			if(e.Data.Length > 2)
			{
				SocketData msg = null;
				try
				{
					msg = JsonReader.Deserialize<SocketData>(e.Data);
				}
				catch (Exception ex) {
					AltatixLogger.Error(MiteTo.ErrorType.DataInterpretCommunicationError, (int)DataInterpretCommunicationError.ChatProxyOnSocketData, e.Data + "\r\n" + ex.ToString()); 
					return;
				}
				var body = msg.data;
				// Unknown packet types are ignored; chat_message and chat_private share one path
				// because HandleIncomingMessage works out the room from the payload keys.
				switch (msg.type)
				{
				case "chat_join":
					OnJoinRoom(body);break;
				case "chat_message":
				case "chat_private":
					HandleIncomingMessage(body);break;
				case "block_chat_list":
					InitBlockList(body);break;
				case "ava_player_notification":
					// Passes the highest notification id to AvAMailProxy so it can decide whether
					// mails need downloading.
					AvAMailProxy.GetInstance().CheckHasMailsToDownload(Convert.ToInt32(body["max_notification_id"]));break;
				}
			}
		}
	}
	
	/// <summary>
	/// Builds the request JSON by concatenation: realm_id, player_id, the optional body fragment,
	/// alliance_id for the ALLIANCE room, and login_token. The body must be bare "key" : value
	/// pairs without a leading comma, for example "timestamp" : "-1". The alliance id is
	/// currentAllianceID as captured by JoinRooms, not a fresh read.
	/// </summary>
	protected void SendSocketRequest(string type, ChatRoomType.RoomType room = ChatRoomType.RoomType.REALM, string body = null)
	{
		string content = "{\"realm_id\" : \"" + player.realm_id + "\", " +
			"\"player_id\" : \"" + playerID + "\"" + 
				(body != null ? ", " + body : string.Empty) + 
				((room == ChatRoomType.RoomType.ALLIANCE) ? ", \"alliance_id\" : \"" + currentAllianceID + "\"" : string.Empty) +
			", \"login_token\" : \"" + ApplicationVO.loginToken.ToString() + "\"}";
		
		// The string is parsed back only to tell chat messages (which carry a message key) apart
		// from join and leave requests; the raw string is what gets sent.
		Dictionary<string, object> jsonContent = JsonReader.Deserialize<Dictionary<string, object>>(content);
		
		// The outgoing message is fed back through HandleIncomingMessage with sendStatus pending,
		// so it is dispatched straight to the display queue and the sender sees it before the
		// server replies.
		if (jsonContent.ContainsKey("message"))
		{
			jsonContent.Add("sendStatus", "pending");
			HandleIncomingMessage(jsonContent);
			
			// The signature is added only after the local echo; added earlier,
			// HandleIncomingMessage would take the echo for a server confirmation and try to
			// update a queued copy that does not exist yet.
			ownMessageSignaturesBuffer.Add(jsonContent["message_signature"] as string);

            //It won't proceed to send those non public rooms message if the user is still outside the room 
            if(room != ChatRoomType.RoomType.PRIVATE && room != ChatRoomType.RoomType.AVA_PRIV && !GetJoinedStatus(room))
			    return;
		}
        // Join and leave requests and private messages are sent whatever the join state; a
        // public-room message that returned above stays pending locally and later turns failed
        // through UpdatePendingMessages.
        socket.SendMessage(type, content);
	}
	
	/// <summary>
	/// Turns one chat payload into a player or system message and buffers it; any missing key or
	/// bad cast throws and is logged by the catch, and that message is dropped.
	/// </summary>
	private void HandleIncomingMessage(Dictionary<string, object> data)
	{
        try
        {
            ChatMessageVO message;

            string messageText = data["message"] as string;

            // Payloads with an i18n key carry a translation key in message, which DI18n.T
            // resolves, with args when present.
            if (data.ContainsKey("i18n"))
            {
                if (data.ContainsKey("args"))
                    messageText = DI18n.T(messageText, (data["args"] as Dictionary<string, object>));
                else
                    messageText = DI18n.T(messageText);
            }

            // Room rules: ava_copy_id means AVA_MSG, or AVA_PRIV when to_player_id is present;
            // otherwise no alliance_id means REALM, or PRIVATE with to_player_id; anything else is
            // ALLIANCE. CreatePlayerMessage can still move a relic-type message to ALLIANCE_RELIC.
            ChatRoomType.RoomType room;
            string recipient              = null;
            string recipientName          = null;
            string recipientAllianceName  = null;
            if(data.ContainsKey("ava_copy_id"))
            {
                if(!data.ContainsKey("to_player_id"))
                    room = ChatRoomType.RoomType.AVA_MSG;
                else
                {
                    room                  = ChatRoomType.RoomType.AVA_PRIV;
                    recipient             = data["to_player_id"] as string;
                    recipientName         = data["recipient_name"] as string;
                    recipientAllianceName = data["recipient_alliance_name"] as string;
                }
            }
            else if (!data.ContainsKey("alliance_id"))
            {
                if (!data.ContainsKey("to_player_id"))
                    room = ChatRoomType.RoomType.REALM;
                else
                {
                    room = ChatRoomType.RoomType.PRIVATE;
                    recipient = data["to_player_id"] as string;
                    recipientName = data["recipient_name"] as string;
                    recipientAllianceName = data["recipient_alliance_name"] as string;
                }
            }
            else
                room = ChatRoomType.RoomType.ALLIANCE;

            // The time value is read as a string of Unix seconds; messages built in SendMessage
            // put ServerTime there.
            var timeString = data["time"] as string;
            var time = Utils.FromUnixTime(Convert.ToInt32(timeString));
            // A player_id of "-1" marks a system message; any other id is a player message.
            if (data["player_id"].ToString() != "-1")
            {
                var playerMessage = CreatePlayerMessage(data,
                    messageText,
                    room,
                    time,
                    recipient,
                    recipientName,
                    recipientAllianceName);

                var playerID = playerMessage.Sender.id;

                // Own messages take one of three routes: server confirmation, local pending echo,
                // or neither, which falls through to normal handling.
                if (playerMessage.IsOwnMessage)
                {
                    var signature = playerMessage.Signature;

                    // Server confirmation of a message sent from this client: its signature is
                    // consumed, the queued pending copy is replaced by signature and marked sent
                    // and read, and nothing is buffered, so the message is not shown twice.
                    if(ownMessageSignaturesBuffer.Contains(signature))
                    {
                        ownMessageSignaturesBuffer.Remove(signature);
                        playerMessage.SendStatus = PlayerChatMessageVO.SendStatusValues.Sent;
                        playerMessage.HasBeenRead = true;

                        this.UpdateQueuedPlayerChatMessage(playerMessage);
                        return;
                    }

                    // Local echo from SendSocketRequest: dispatched immediately instead of waiting
                    // for the buffer timer.
                    if (data.ContainsKey("sendStatus") && data["sendStatus"].ToString() == "pending")
                    {
                        playerMessage.SendStatus = PlayerChatMessageVO.SendStatusValues.Pending;
                        DispatchIncomingMessage(playerMessage);
                        return;
                    }
                }

                // Mute is checked after the own-message routes, so a muted id only drops messages
                // that reach this point.
                if (GetPlayerMuteStatus(playerID))
                {
                    return;
                }
                message = playerMessage;
            }
            else
            {
                // System messages with type "general" read general_template_id from the extra
                // dictionary; other types keep id 0.
                string type = string.Empty;
                int general_id = 0;
                if(data.ContainsKey("type"))
                {
                    type = data["type"] as string;
                    general_id = 0;
                    if (type == "general")
                    {
                        var systemMessageObject = data["extra"] as Dictionary<string, object>;
                        general_id = int.Parse(systemMessageObject["general_template_id"].ToString());
                    }
                }
                message = CreateSystemMessage(data,
                    messageText,
                    room,
                    time,
                    type,
                    general_id);
            }

            EnqueueIncomingMessageInBuffer(message);
        }
        catch (Exception  ex)
        {
            // Errors are only logged; the socket handler continues with the next packet.
            Debuger.Log("ChatProxy::HandleIncomingMessage CATCH EXCEPTION : " + ex);
            GATABI.Log("ChatProxy::HandleIncomingMessage CATCH EXCEPTION : " + ex.ToString(), string.Empty);
        }
	}

	/// <summary> 
	/// Send notification 
	/// </summary>
	/// <param name="message">Message.</param>
	private void UpdateQueuedPlayerChatMessage(PlayerChatMessageVO message)
	{
        // Replaces the queued message whose signature matches; when none is found, for example
        // after it was flushed from the 30-message cache, nothing is sent or saved.
        var queue = GetQueueFromMessage(message);
		var findMessage = CreateFindPlayerMessagePredicate(message);
		var foundIndex = queue.FindIndex(findMessage);
		if(foundIndex == -1) //No message found to be replaced
            return;

        queue[foundIndex] = message;
        
		// Listeners get a clone, so changes they make do not reach the queued object.
		SendNotification("chatMessageUpdated", message.Clone());
        if (message.Room == ChatRoomType.RoomType.PRIVATE || message.Room == ChatRoomType.RoomType.AVA_PRIV)
            SavePrivateDiscussionsToFileSystem(message.Room);
	}

	/// <summary>
	/// Check that the message content
	/// </summary>
	/// <returns>The player message text.</returns>
	/// <param name="text">Text.</param>
	private string ValidPlayerMessageText(string text) 
	{
        // Strips newline, carriage return and tab; for example "a\nb\tc" becomes "abc".
        foreach (var forbidden in FORBIDDEN_PLAYER_MESSAGE_STRINGS)
            text = text.Replace(forbidden, string.Empty);

        return text;
	}
	
	/// <summary>
	/// Create a message VO
	/// </summary>
	private PlayerChatMessageVO CreatePlayerMessage (Dictionary<string, object> data, string messageText, ChatRoomType.RoomType room, DateTime time, string recipient = null, string recipientName = null, string recipientAllianceName = null)
	{
		// Requires player_id, sender_name, sender_level and sender_might in the payload; user id,
		// AvA ids, arena title and alliance data are filled only when their keys are present.
		var senderPlayerVO = new PlayerVO();
		senderPlayerVO.id = Convert.ToInt32(data["player_id"]);
		senderPlayerVO.name = data["sender_name"] as string;
		senderPlayerVO.level = Convert.ToInt32(data["sender_level"]);
		senderPlayerVO.Might = Convert.ToInt64(data["sender_might"]);
		if (data.ContainsKey("user_id"))
		{
			senderPlayerVO.user_id = Convert.ToInt32(data["user_id"]);
		}
		
		if(data.ContainsKey("ava_player_id"))
		{
			senderPlayerVO.alliance_battle_player_id = Convert.ToInt32(data["ava_player_id"]);
			senderPlayerVO.alliance_battle_player_alliance_id = Convert.ToInt32(data["ava_alliance_id"]);
		}
		
		if(data.ContainsKey("sender_arena_title"))
		{
			senderPlayerVO.arena_title = data["sender_arena_title"].ToString();
		}
		if (data.ContainsKey("sender_allianceID"))
		{
			var allianceVO = new AllianceVO();
			allianceVO.id = Convert.ToInt32(data["sender_allianceID"]);
			allianceVO.name = data["sender_alliance_name"] as string;
			senderPlayerVO.alliance = allianceVO;
			
			if (data.ContainsKey("sender_alliance_role"))
			{
				senderPlayerVO.alliance_role = data["sender_alliance_role"] as string;
			}
		}

        // A message without message_signature gets an empty signature and so cannot be told apart
        // from another such message by the signature predicate.
        string signature = data.ContainsKey("message_signature") ? data["message_signature"] as string : string.Empty;

        PlayerVO recipientPlayer = null;
        // A recipient is built only for private rooms, where HandleIncomingMessage supplied
        // to_player_id; its alliance is set only for a non-empty alliance name.
        if(recipient != null)
        {
            recipientPlayer = new PlayerVO();
            recipientPlayer.id = Convert.ToInt32(recipient);
            recipientPlayer.name = recipientName;
            if(!string.IsNullOrEmpty(recipientAllianceName))
            {
                recipientPlayer.alliance = new AllianceVO() {
                    name = recipientAllianceName
                };
            }
        }

        messageText = ValidPlayerMessageText(messageText);

        //Get the message type and the info dictionary if the message is not of type "normal"
        string type = string.Empty;
        Dictionary<string, object> extra = null;
        // A "relic" type keeps its extra dictionary and overrides the room with ALLIANCE_RELIC,
        // which has its own queue returned by AllianceRelicMessageQueue.
        if(data.ContainsKey("type"))
        {
            type = data["type"] as string;
            if(type == "relic")
            {
                extra = data["extra"] as Dictionary<string, object>;
                room = ChatRoomType.RoomType.ALLIANCE_RELIC;
            }
        }

        var playerMessage = new PlayerChatMessageVO(messageText, room, time, false, senderPlayerVO, false, PlayerChatMessageVO.SendStatusValues.Sent, signature, recipientPlayer, type, extra);
        // Ownership is computed here so HandleIncomingMessage can route own messages.
        UpdatePlayerMessageOwner(playerMessage);

        return playerMessage;
	}

    private void UpdatePlayerMessageOwner(PlayerChatMessageVO message)
    {
        message.IsOwnMessage = message.Sender.id == playerID;
    }

    private SystemChatMessageVO CreateSystemMessage(Dictionary<string, object> data, string messageText, ChatRoomType.RoomType room, DateTime time, string type = "", int general_id = 0)
    {
        return new SystemChatMessageVO(messageText, room, time, true, true, type, general_id);
    }

	/// <summary>
	/// Handle message queuing
	/// </summary>
	/// <param name="message">Message.</param>
	protected void DispatchIncomingMessage(ChatMessageVO message)
	{
		// Appends to the display queue for the message, marks read what the open view shows,
		// updates private discussions, and caps the queue at 30: the 31st message dequeues the
		// oldest and announces it with oldestChatMessageInRoomFlushed.
		var queue = GetQueueFromMessage(message);
		queue.Enqueue(message);
        // Saving is disabled here because the private path below saves the history file itself.
        MarkReadItems(message, false);

        // Only private and AvA private rooms feed the per-interlocutor discussion lists; the cast
        // assumes such messages are player messages.
        if(message.Room == ChatRoomType.RoomType.PRIVATE || message.Room == ChatRoomType.RoomType.AVA_PRIV)
            AddMessageToPrivateDiscussion(message as PlayerChatMessageVO);
		if (queue.Count > MAX_NUM_CACHED_MESSAGES)
		{
			var flushedMessage = queue.Dequeue();
			SendNotification("oldestChatMessageInRoomFlushed", flushedMessage);
		}

		// Listeners receive a clone of the message, not the queued object.
		SendNotification("chatMessageReceived", message.Clone());
	}

    /// <summary>
    /// Keeps the discussion list for PRIVATE or AVA_PRIV in step with the message queues; the room
    /// must be one of these two, otherwise discussions stays null and Find throws. Trim first,
    /// optionally save, find or create the discussion for the other party, drop empty ones, sort
    /// newest first, then notify.
    /// </summary>
    private void AddMessageToPrivateDiscussion(PlayerChatMessageVO message, bool save = true)
    {
        var roomType = message.Room;

        // Trimming before the save keeps the written history within the 100-message limit for that
        // room type.
        TrimPrivateDiscussions(roomType);
        if (save)
            SavePrivateDiscussionsToFileSystem(roomType);

        PlayerVO interlocutor = GetPrivateMessageInterlocutor(message);
        List<PrivateChatDiscussionVO> discussions = null;
        if (roomType == ChatRoomType.RoomType.PRIVATE)
            discussions = privateDiscussions;
        else if (roomType == ChatRoomType.RoomType.AVA_PRIV)
            discussions = privateDiscussions_AvA;

        // Discussions are matched by interlocutor id, not by PlayerVO instance.
        var roomDiscussion = discussions.Find(obj => obj.Interlocutor.id == interlocutor.id);
        if (roomDiscussion == null)
        {
            roomDiscussion = new PrivateChatDiscussionVO(interlocutor, GetQueueFromMessage(message));
            // A new discussion wraps the queue that GetQueueFromMessage returns for this message
            // and is listed only when that queue already holds messages.
            if (roomDiscussion.Messages.Count != 0)
            {
                discussions.Add(roomDiscussion);
            }
        }

        // An empty discussion is neither sorted nor announced.
        if (roomDiscussion.Messages.Count == 0)
        {
            return;
        }


        roomDiscussion.Room = roomType;

        discussions.RemoveAll(queue => queue.Messages.Count == 0);
        // Newest discussion first: the comparison returns the seconds between the most recent
        // messages, so if y's latest is 100 s newer than x's the result is 100 and x sorts after
        // y.
        discussions.Sort(delegate(PrivateChatDiscussionVO x, PrivateChatDiscussionVO y) {
            return (int)(y.MostRecentMessage.Time - x.MostRecentMessage.Time).TotalSeconds;
        });

        MarkReadItems(message, false);

        SendNotification("privateChatDiscussionUpdated", roomDiscussion);
    }
    /// <summary>
    /// Holds the total message count across all discussions of one room type to the limit by
    /// removing the single oldest message per call; with 101 messages it removes the one at index
    /// 100 after sorting, leaving 100.
    /// </summary>
    private void TrimPrivateDiscussions(ChatRoomType.RoomType roomType)
    {
        IDictionary<PlayerVO, ChatMessagesQueueVO> discussions = null;
        if (roomType == ChatRoomType.RoomType.PRIVATE)
            discussions = PrivateDiscussionQueues;
        else if (roomType == ChatRoomType.RoomType.AVA_PRIV)
            discussions = PrivateDiscussionQueues_AvA;

        // All messages across interlocutors are flattened and sorted newest first, so the last
        // element is the oldest.
        var allMessages = discussions.Values.SelectMany(x => x).ToList();
        allMessages.Sort(delegate(ChatMessageVO x, ChatMessageVO y) {
            return (int)(y.Time - x.Time).TotalSeconds;
        });

        var numMessages = allMessages.Count;
        // At 100 messages or fewer nothing is removed.
        if (numMessages <= PRIVATE_DISCUSSIONS_HISTORY_MAX_NUM_MESSAGES)
            return;

        // Iterates a copy of the keys so an emptied interlocutor can be removed from the
        // dictionary inside the loop.
        var playerList = new List<PlayerVO>(discussions.Keys);
        foreach (var playerVO in playerList)
        {
            var queue = discussions[playerVO];
            // Removes by reference; a queue that loses its last message is removed along with its
            // now empty discussion, and private_single_discussion_queue_empty is sent with that
            // player's id.
            var numRemoved = queue.RemoveAll(obj => obj == allMessages[numMessages - 1]);
            if (queue.Count == 0)
            {
                discussions.Remove(playerVO);

                List<PrivateChatDiscussionVO> privateDiscussions = null;
                if (roomType == ChatRoomType.RoomType.PRIVATE)
                    privateDiscussions = this.privateDiscussions;
                else if (roomType == ChatRoomType.RoomType.AVA_PRIV)
                    privateDiscussions = this.privateDiscussions_AvA;
                if(privateDiscussions != null)
                    privateDiscussions.RemoveAll(delegate(PrivateChatDiscussionVO discussionQueue) { return discussionQueue.Messages.Count == 0; });

                ApplicationFacade.Instance.SendNotification("private_single_discussion_queue_empty", playerVO.id);
            }
            // Stops after the first queue that held the oldest message, so only one message is
            // removed per call.
            if (numRemoved > 0)
                break;
        }
    }

    /// <summary>
    /// Path per realm and player, for example
    /// persistentDataPath/realm_3/player_42/private_chat_history; the AvA room uses the AvA file
    /// name, every other room the private one. The caller must close the returned stream.
    /// </summary>
    private Stream OpenPrivateDiscussionsStream(ChatRoomType.RoomType room)
    {
        var basePath = Application.persistentDataPath + "/realm_" + player.realm_id + "/player_" + player.id + "/";
        var historyPath = basePath;

        if (room == ChatRoomType.RoomType.AVA_PRIV)
            historyPath += AVA_PRIVATE_DISCUSSIONS_HISTORY_PATH;
        else
            historyPath += PRIVATE_DISCUSSIONS_HISTORY_PATH;

        if (!Directory.Exists(basePath))
            Directory.CreateDirectory(basePath);

        // OpenOrCreate neither truncates nor fails on a missing file, so readers see length 0 for
        // a new history.
        return File.Open(historyPath, FileMode.OpenOrCreate);
    }

    /// <summary>
    /// Writes every discussion queue of one room type as one JSON document, replacing the previous
    /// file content.
    /// </summary>
    private void SavePrivateDiscussionsToFileSystem(ChatRoomType.RoomType roomType)
    {
        var data = string.Empty;

        if (roomType == ChatRoomType.RoomType.PRIVATE)
            data = JsonWriter.Serialize(new SerializablePrivateChatDiscussions(PrivateDiscussionQueues));
        else if(roomType == ChatRoomType.RoomType.AVA_PRIV)
            data = JsonWriter.Serialize(new SerializablePrivateChatDiscussions(PrivateDiscussionQueues_AvA));

        var historyFile = OpenPrivateDiscussionsStream(roomType);
        // Truncation is needed because OpenOrCreate keeps old bytes; a shorter JSON would
        // otherwise leave the tail of the previous one.
        historyFile.SetLength(0);
        var writer = new StreamWriter(historyFile);
        writer.Write(data);
        writer.Flush();
        historyFile.Close();
    }

    /// <summary>
    /// Replaces the in-memory queues for the room type with the saved ones and rebuilds the
    /// discussion list by replaying each stored message; an empty or new file leaves state
    /// unchanged.
    /// </summary>
    public void LoadPrivateDiscussionsFromFileSystem(ChatRoomType.RoomType roomType)
    {
        var historyFile = OpenPrivateDiscussionsStream(roomType);
        if (historyFile.Length == 0)
        {
            historyFile.Close();
            return;
        }

        var reader = new StreamReader(historyFile);
        var data = reader.ReadToEnd();
        historyFile.Close();

        // discussions stays null for room types other than PRIVATE and AVA_PRIV, and the method
        // then stops after reading.
        IDictionary<PlayerVO, ChatMessagesQueueVO> discussions = null;
        if (roomType == ChatRoomType.RoomType.PRIVATE)
        {
            PrivateDiscussionQueues = SerializablePrivateChatDiscussions.Deserialize(data);
            discussions = PrivateDiscussionQueues;
        }
        else if (roomType == ChatRoomType.RoomType.AVA_PRIV)
        {
            PrivateDiscussionQueues_AvA = SerializablePrivateChatDiscussions.Deserialize(data);
            discussions = PrivateDiscussionQueues_AvA;
        }

        if (discussions == null)
            return;

        // A copy of the values is iterated because the replay trims and can remove entries from
        // the dictionary.
        var playerList = new List<ChatMessagesQueueVO>(discussions.Values);

        for (int i = playerList.Count - 1; i >= 0; --i)
        {
            var queue = playerList[i];
            for (int j = queue.Count - 1; j >= 0; --j)
            {
                ChatMessageVO message = queue[j];
                // save is false so replaying does not rewrite the file once per message; each
                // replayed message still sends privateChatDiscussionUpdated.
                AddMessageToPrivateDiscussion(message as PlayerChatMessageVO, false);
            }
        }
    }

	/// <summary>
	/// 队列字典
	/// </summary>
    private IDictionary<PlayerVO, ChatMessagesQueueVO> PrivateDiscussionQueues
    {
        // Per-interlocutor private queues live inside messagesQueues; loading swaps the whole
        // dictionary through the setter.
        get
        {
            return messagesQueues.PrivateDiscussions;
        }
        set
        {
            messagesQueues.PrivateDiscussions = value;
        }
    }
    private IDictionary<PlayerVO, ChatMessagesQueueVO> PrivateDiscussionQueues_AvA
    {
        get
        {
            return messagesQueues.PrivateDiscussions_AvA;
        }
        set
        {
            messagesQueues.PrivateDiscussions_AvA = value;
        }
    }
    private IDictionary<ChatRoomType.RoomType, ChatMessagesQueueVO> RoomMessagesQueues
    {
        get
        {
            return messagesQueues.PublicRooms;
        }
    }

    /// <summary>
    /// Public rooms return a new ChatMessagesQueueVO built from the stored queue, or an empty one
    /// when the room has none; ALLIANCE_RELIC returns the stored relic queue object itself.
    /// </summary>
    public ChatMessagesQueueVO GetRoomMessagesQueue (ChatRoomType.RoomType room)
    {
        if (room == ChatRoomType.RoomType.ALLIANCE_RELIC)
            return AllianceRelicMessageQueue();

		return RoomMessagesQueues.ContainsKey(room) ? 
			new ChatMessagesQueueVO(RoomMessagesQueues[room]) : 
				new ChatMessagesQueueVO();
	}

	/// <summary>
	/// 返回军团遗迹队列数据
	/// </summary>
    public ChatMessagesQueueVO AllianceRelicMessageQueue()
    {
        // Returns the shared relic queue that relic-type messages are routed to.
        return messagesQueues.AllianceRelics;
    }

	/// <summary>
	/// Clear the AV chat message queue
	/// </summary>
	public void ClearAvAPublicRoomMessagesQueue()
	{
		// Drops the cached AvA public messages so a later JoinRoom_AvA sends timestamp -1.
		var hasAvaMsgQueueInRoom = RoomMessagesQueues.ContainsKey(ChatRoomType.RoomType.AVA_MSG);
		if(hasAvaMsgQueueInRoom)
		    RoomMessagesQueues.Remove(ChatRoomType.RoomType.AVA_MSG);
	}
	/// <summary>
	/// 清理Ava 下私聊信息
	/// </summary>
	public void ClearAvAPrivateDiscussions()
	{
		// Clears both the discussion list and the queues, then saves, which writes an empty AvA
		// history file.
		privateDiscussions_AvA.Clear();
		PrivateDiscussionQueues_AvA.Clear();
        SavePrivateDiscussionsToFileSystem(ChatRoomType.RoomType.AVA_PRIV);
	}

	/// <summary>
	/// Walks every queue: pending player messages older than 30 s become failed, and expired
	/// alliance requests are deleted.
	/// </summary>
	public void UpdatePendingMessages()
	{
		foreach (var queue in messagesQueues.AllQueues)
		{
			// A snapshot of each queue is iterated because the updates below replace or remove
			// items in the live queue.
			foreach (var message in queue.ToList())
			{
				switch (message.Type)
				{
					case ChatMessageType.PLAYER:
						UpdatePendingPlayerMessage(message);
						break;
					case ChatMessageType.ALLIANCE_REQUEST:
						CheckIfAllianceRequestExpired(message as AllianceRequestChatMessageVO);
						break;
					default:
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// The cast assumes every PLAYER-type message is a PlayerChatMessageVO.
	/// </summary>
	private void UpdatePendingPlayerMessage(ChatMessageVO message)
	{
		var playerMessage = message as PlayerChatMessageVO;
		if (playerMessage.SendStatus == PlayerChatMessageVO.SendStatusValues.Pending)
		{
			// Fails once the message is more than 30 s older than server time: sent at 1000, it
			// fails at ServerTime 1031 (1000 < 1001) but not at 1030 (1000 < 1000 is false).
			if (Utils.ToUnixTime(playerMessage.Time) < ServerTime - PENDING_MESSAGE_TIME_OUT)
			{
				playerMessage.SendStatus = PlayerChatMessageVO.SendStatusValues.Failed;
                UpdateQueuedPlayerChatMessage(playerMessage);
			}
		}
	}

    /// <summary>
    /// &amp;&amp; binds tighter than ||: expired when the deadline has passed and the request is
    /// not yet flagged, or when the donated amount reaches the target. With end_at 500 and server
    /// time 500 the first part holds; once flagged, only full donation makes it true.
    /// </summary>
    private bool IsAllianceRequestExpired(AllianceRequestChatMessageVO message)
	{
		var allianceRequest = message.AllianceRequest;
		// A request already flagged as expired returns false here unless it is fully donated.
		return  allianceRequest.end_at <= ServerTime && !allianceRequest.isExpired || 
                allianceRequest.donated_quantity >= allianceRequest.quantity; //The invite is expired if the required amount is donated
	}
	
	/// <summary>
	/// Flags an expired request and deletes it from its queue, sending chatMessageDeleted; returns
	/// whether that happened.
	/// </summary>
	private bool CheckIfAllianceRequestExpired(AllianceRequestChatMessageVO message)
	{
		var isRequestExpired = IsAllianceRequestExpired(message);
        if (isRequestExpired)
        {
            // The flag is set before deletion so the deleted message object carries the expired
            // state to listeners.
            message.AllianceRequest.isExpired = true;
            this.DeletePlayerChatMessage(message);
            return true;
        }
        return false;
	}

    /// <summary>
    /// 建议的私聊列表
    /// </summary>
    public IList<PrivateChatDiscussionVO> PrivateDiscussions
    {
        get
        {
            // Returns a new list so callers cannot add or remove discussions; the discussion
            // objects are shared with the proxy.
            return new List<PrivateChatDiscussionVO>(privateDiscussions);
        }
    }
	/// <summary>
	/// Advocacy of Ava private chat list
	/// </summary>
	public IList<PrivateChatDiscussionVO> PrivateDiscussions_AvA
	{
		get
		{
			return new List<PrivateChatDiscussionVO>(privateDiscussions_AvA);
		}
	}
	/// <summary>
	/// The queue corresponding to the type
	/// </summary>
	protected ChatMessagesQueueVO GetQueueFromMessage(ChatMessageVO message)
	{
		return messagesQueues.GetQueueFromMessage(message);
	}

	/// <summary>
	/// Matches player messages by signature alone; other message types never match.
	/// </summary>
	protected static Predicate<ChatMessageVO> CreateFindPlayerMessagePredicate(PlayerChatMessageVO message)
	{
		return delegate(ChatMessageVO arg)
		{
			var playerMessage = arg as PlayerChatMessageVO;
			return playerMessage != null && playerMessage.Signature == message.Signature;
		};
	}
	
	/// <summary>
	/// Puts a message in the incoming buffer for its room; the timer later releases it. Alliance
	/// player messages are dropped when the player has no alliance or the sender's alliance id
	/// differs.
	/// </summary>
	private void EnqueueIncomingMessageInBuffer(ChatMessageVO message)
	{
		if (message.Type == ChatMessageType.PLAYER && message.Room == ChatRoomType.RoomType.ALLIANCE)
			if (!HasAlliance || (message as PlayerChatMessageVO).Sender.alliance.id != AllianceID)
				return;

        ChatMessagesQueueVO queue = incommingMessagesBuffers.GetQueueFromMessage(message);
        // Each buffer queue holds at most 1000 messages; at capacity the oldest is discarded
        // before adding, so bursts lose the oldest unshown messages.
        if (queue.Count == INCOMING_MESSAGES_BUFFER_SIZE)
			queue.Dequeue();

        queue.Enqueue(message);
	}

	/// <summary>
	/// Every 0.5 s the timer moves at most one message from each non-empty buffer queue to the
	/// display queues; ten buffered realm messages therefore take five seconds to appear.
	/// </summary>
	private void InitIncomingMessagesBufferTimer()
	{
		incomingMessagesBufferTimer = MonoTimer.Create(INCOMING_MESSAGES_BUFFER_DEQUEUE_DELAY, "IncomingChatMessagesBufferTimer");
		// Parenting under the main container ties the timer object's lifetime to that container.
		incomingMessagesBufferTimer.transform.parent = ApplicationFacade.Instance.MainContainer.transform;
		incomingMessagesBufferTimer.Tick += delegate(object sender, EventArgs e) {

			var queueList = incommingMessagesBuffers.AllQueues;
			for (int i = 0, n = queueList.Count; i < n; ++i)
			{
				var queue = queueList[i];
				if (queue.Count > 0)
				    DispatchIncomingMessage(queue.Dequeue());
			}
		};
	}
	
	/// <summary>
	/// Looks up the player by name over HTTP; on success sends the first message to the returned id
	/// and notifies a positive result, on error notifies failure without a recipient.
	/// </summary>
	public void StartPrivateDiscussion(ChatRoomType.RoomType room, string messageText, string playerName)
	{
        Action<FindPlayerIDByNameResponse> callback = obj =>
        {
            var result = obj.result;
            var recipient = obj.result.to_player_id;
            SendMessage(messageText, room, recipient, playerName, result.to_player_alliance_name);
            SendPrivateDiscussionResultNotification(true, room, recipient);
        };

        ErrorCallBack errorCallback = (vo) =>
        {
            SendPrivateDiscussionResultNotification(false, room);
        };

        var content = new Dictionary<string, string>() {
            { "player_name", playerName },
        };

        DServerConnection.instance.Get("player/find_player", content, callback, errorCallback, true, true, false);
	}

	private void SendPrivateDiscussionResultNotification(bool result, ChatRoomType.RoomType room, string recipient = null)
	{
		SendNotification("startPrivateChatDiscussionResult", new StartPrivateChatDiscussionResultVO(result, room, recipient));
	}
	/// <summary>
	/// Player id, underscore, local clock ticks, for example "42_" followed by the tick count; it
	/// is the key that matches server echoes and queued copies.
	/// </summary>
	protected string GenerateNewMessageSignature()
	{
		return this.playerID + "_" + System.DateTime.Now.Ticks;
	}

	/// <summary>
	/// Removes every queued message with the same signature from its display queue and notifies
	/// listeners with the message.
	/// </summary>
	private void DeletePlayerChatMessage(PlayerChatMessageVO message)
	{
        var predicate = CreateFindPlayerMessagePredicate(message);
        GetQueueFromMessage(message).RemoveAll(predicate);
		SendNotification("chatMessageDeleted", message);
	}
	
	/// <summary>
	/// Removes the failed copy, then sends the same text again, which creates a new signature and
	/// time; private rooms need a recipient, and the recipient alliance name goes out as null.
	/// </summary>
	public void ResendFailedMessage(PlayerChatMessageVO message)
	{
		DeletePlayerChatMessage(message);

        var roomType = message.Room;
        string recipientID = null;
        string recipientName = null;
        if (roomType == ChatRoomType.RoomType.PRIVATE || roomType == ChatRoomType.RoomType.AVA_PRIV)
        {
            var recipient = message.Recipient;
            recipientID = recipient.id.ToString();
            recipientName = recipient.name;
        }
		SendMessage(message.Text, message.Room, recipientID, recipientName);
	}

	/// <summary>
	/// Same as ResendFailedMessage but sends through SendMessage_AvA.
	/// </summary>
	public void ResendFailedMessage_AvA(PlayerChatMessageVO message)
	{
		DeletePlayerChatMessage(message);
		
		var roomType = message.Room;
		string recipientID = null;
		string recipientName = null;
		if (roomType == ChatRoomType.RoomType.PRIVATE || roomType == ChatRoomType.RoomType.AVA_PRIV)
		{
			var recipient = message.Recipient;
			recipientID = recipient.id.ToString();
			recipientName = recipient.name;
		}
		SendMessage_AvA(message.Text, message.Room, recipientID, recipientName);
	}

	/// <summary>
	/// Builds the message fields as a JSON fragment and passes it to SendSocketRequest, which wraps
	/// it, shows it locally as pending and sends it. Text that JsonWriter cannot serialize is
	/// logged and nothing is sent.
	/// </summary>
	public void SendMessage(string text, ChatRoomType.RoomType roomType, string recipient = null, string recipientName = null, string recipientAllianceName = null)
	{
        string formattedText = null;
        try
        {
            // Serializing yields a quoted, escaped JSON string literal, so quotes or backslashes
            // in the text keep the fragment valid.
            formattedText = JsonWriter.Serialize(text);
        }
        catch(Exception ex)
        {
            Debuger.LogError("CharProxy::SendMessage() - Bad Message Text Format: [MSG] " + ex.Message);
            Debuger.LogError("CharProxy::SendMessage() - Bad Message Text Format: [STACK] " + ex.StackTrace);
            return;
        }

		string formatedName = JsonWriter.Serialize(player.name);
		
		// Most values are written as quoted strings, while sender_might is a bare number;
		// HandleIncomingMessage reads both with Convert.
		string content = "\"message\" : " + formattedText + 
			", \"message_signature\" : \"" + GenerateNewMessageSignature() + "\"" +
			", \"time\" : \"" + ServerTime + "\"" +
			", \"sender_name\" : " + formatedName + "" +
			", \"sender_level\" : \"" + player.level + "\"" +
			", \"sender_arena_title\" : \"" + player.arena_title + "\"" +
			", \"sender_might\" : " + player.Might;
		
		// Alliance fields are added only when the player has an alliance, which
		// CreatePlayerMessage reads back as sender alliance data.
		if (HasAlliance)
		{
			var formattedAllianceName = JsonWriter.Serialize(alliance.name);
			content += ", \"sender_allianceID\" : \"" + AllianceID + "\"" +
					   ", \"sender_alliance_name\" : " + formattedAllianceName + "" +
					   ", \"sender_alliance_role\" : \"" + player.alliance_role + "\"";
		}

        var requestType = "chat_message";
		// Private rooms switch the request type to chat_private and add the recipient id, name and
		// alliance name that HandleIncomingMessage uses to pick the room.
		if (roomType == ChatRoomType.RoomType.PRIVATE || roomType == ChatRoomType.RoomType.AVA_PRIV)
		{
			var formattedRecipientName = JsonWriter.Serialize(recipientName);
			var formattedRecipientAllianceName = JsonWriter.Serialize(recipientAllianceName);

            requestType = "chat_private";
            content += ", \"to_player_id\" : \"" + recipient + "\"";
			content += ", \"recipient_name\" : " + formattedRecipientName + "";
			content += ", \"recipient_alliance_name\" : " + formattedRecipientAllianceName + "";
		}
        // AvA copy and player ids are added for AvA rooms only; ava_copy_id is the key that routes
        // the echo to an AvA room.
        if(roomType == ChatRoomType.RoomType.AVA_MSG || roomType == ChatRoomType.RoomType.AVA_PRIV)
        {
            content += ", \"ava_copy_id\" : \"" + alliance_battle_copyId + "\"";
			content += ", \"ava_copy_index\" : \"" + alliance_battle_copyIndex + "\"";
            content += ", \"ava_player_id\" : \"" + alliance_battle_playerId + "\"";
            content += ", \"ava_alliance_id\" : \"" + alliance_battle_alliance_id + "\"";
        }
        // The room decides whether alliance_id is appended and whether the join check applies.
        SendSocketRequest(requestType, roomType, content);
	}

	/// <summary>
	/// Builds the same fragment as SendMessage; the AvA player and alliance ids are appended for
	/// every room type.
	/// </summary>
	public void SendMessage_AvA(string text, ChatRoomType.RoomType roomType, string recipient = null, string recipientName = null, string recipientAllianceName = null)
	{
		string formattedText = null;
		try
		{
			formattedText = JsonWriter.Serialize(text);
		}
		catch(Exception ex)
		{
			Debuger.LogError("CharProxy::SendMessage() - Bad Message Text Format: [MSG] " + ex.Message);
			Debuger.LogError("CharProxy::SendMessage() - Bad Message Text Format: [STACK] " + ex.StackTrace);
			return;
		}
		
		string formatedName = JsonWriter.Serialize(player.name);
		
		string content = "\"message\" : " + formattedText + 
			", \"message_signature\" : \"" + GenerateNewMessageSignature() + "\"" +
				", \"time\" : \"" + ServerTime + "\"" +
				", \"sender_name\" : " + formatedName + "" +
				", \"sender_level\" : \"" + player.level + "\"" +
				", \"sender_arena_title\" : \"" + player.arena_title + "\"" +
				", \"sender_might\" : " + player.Might;
		
		if (HasAlliance)
		{
			var formattedAllianceName = JsonWriter.Serialize(alliance.name);
			content += ", \"sender_allianceID\" : \"" + AllianceID + "\"" +
				", \"sender_alliance_name\" : " + formattedAllianceName + "" +
					", \"sender_alliance_role\" : \"" + player.alliance_role + "\"";
		}
		
		var requestType = "chat_message";
		if (roomType == ChatRoomType.RoomType.PRIVATE || roomType == ChatRoomType.RoomType.AVA_PRIV)
		{
			var formattedRecipientName = JsonWriter.Serialize(recipientName);
			var formattedRecipientAllianceName = JsonWriter.Serialize(recipientAllianceName);
			
			requestType = "chat_private";
			content += ", \"to_player_id\" : \"" + recipient + "\"";
			content += ", \"recipient_name\" : " + formattedRecipientName + "";
			content += ", \"recipient_alliance_name\" : " + formattedRecipientAllianceName + "";
		}
		if(roomType == ChatRoomType.RoomType.AVA_MSG || roomType == ChatRoomType.RoomType.AVA_PRIV)
		{
			content += ", \"ava_copy_id\" : \"" + alliance_battle_copyId + "\"";
			content += ", \"ava_copy_index\" : \"" + alliance_battle_copyIndex + "\"";
		}
		// Added outside the room check, so a non-AvA message sent here carries these two keys as
		// well; room detection relies on ava_copy_id, not on them.
		content += ", \"ava_player_id\" : \"" + alliance_battle_playerId + "\"";
		content += ", \"ava_alliance_id\" : \"" + alliance_battle_alliance_id + "\"";
		SendSocketRequest(requestType, roomType, content);
	}

	/// <summary>
	/// Drops buffered and cached messages for the room, tells the server, and resets the view if it
	/// was showing that room.
	/// </summary>
	public void LeaveRoom(ChatRoomType.RoomType room)
	{
		incommingMessagesBuffers.PublicRooms.Remove(room);
		RoomMessagesQueues.Remove(room); //Void any algorithm that uses the older messages from countdown (ie Alliance relic)

		// A leave request carries no message key, so it is sent without a join check.
		SendSocketRequest("chat_leave", room, null);

        // Assigning through the property marks items read and sends chatSelectView.
        if (SelectedViewSettings.Room == room)
            SelectedViewSettings = DEFAULT_VIEW_SETTINGS;
	}

	public void JoinRooms()
	{
		// REALM is joined only when not already flagged; the alliance room is requested on every
		// call.
		if (!roomJoinedStatus[ChatRoomType.RoomType.REALM])
			JoinRoom(ChatRoomType.RoomType.REALM);

		if (HasAlliance)
		{
			// Captured here because SendSocketRequest uses this value, not a fresh read, for
			// alliance_id.
			currentAllianceID = this.AllianceID;
			JoinRoom(ChatRoomType.RoomType.ALLIANCE);
		}
		
	}
	/// <summary>
	/// Asks the server to join a room, passing the time of the newest sent player message already
	/// cached, or "-1" when there is none.
	/// </summary>
	protected void JoinRoom(ChatRoomType.RoomType room)
	{
		var lastTimestamp = "-1";
		if (RoomMessagesQueues.ContainsKey(room))
		{
			var recentMessages = RoomMessagesQueues[room];
			// Scans from the newest end and skips system messages and unsent player messages; for
			// cached [system, sent at 1000, pending at 1010] the timestamp is "1000".
			for (int i = recentMessages.Count - 1; i >= 0; --i)
			{
				var playerChatMessage = recentMessages[i] as PlayerChatMessageVO;
				if (playerChatMessage != null && playerChatMessage.SendStatus == PlayerChatMessageVO.SendStatusValues.Sent)
				{
					lastTimestamp = Utils.ToUnixTime(playerChatMessage.Time).ToString();
					break;
				}
			}
		}

		// The fragment carries no message key, so SendSocketRequest sends it without a join check.
		var body = "\"timestamp\" : \"" + lastTimestamp + "\"";
		SendSocketRequest("chat_join", room , body);
	}

	/// <summary>
	/// Same timestamp lookup as JoinRoom for AVA_MSG, plus the copy id and index as unquoted
	/// numbers.
	/// </summary>
	public void JoinRoom_AvA()
	{
		var room = ChatRoomType.RoomType.AVA_MSG;
		var lastTimestamp = "-1";
		if (RoomMessagesQueues.ContainsKey(room))
		{
			var recentMessages = RoomMessagesQueues[room];
			for (int i = recentMessages.Count - 1; i >= 0; --i)
			{
				var playerChatMessage = recentMessages[i] as PlayerChatMessageVO;
				if (playerChatMessage != null && playerChatMessage.SendStatus == PlayerChatMessageVO.SendStatusValues.Sent)
				{
					lastTimestamp = Utils.ToUnixTime(playerChatMessage.Time).ToString();
					break;
				}
			}
		}
		
		var body = string.Empty;
		body += "\"timestamp\" : \"" + lastTimestamp + "\"";
		body += ", \"ava_copy_id\" : " + alliance_battle_copyId.ToString();
		body += ", \"ava_copy_index\" : " + alliance_battle_copyIndex.ToString();
		SendSocketRequest("chat_join", room , body);
	}

	/// <summary>
	/// Rooms outside ChatRoomType.PublicRooms get a flag only once OnJoinRoom sets one.
	/// </summary>
	private void ResetRoomJoinedStatus()
	{
		foreach (var publicRoom in ChatRoomType.PublicRooms)
			roomJoinedStatus[publicRoom] = false;
	}

	/// <summary>
	/// Uses the dictionary indexer, so a room without a flag throws instead of returning false.
	/// </summary>
	public bool GetJoinedStatus(ChatRoomType.RoomType room)
	{
		return roomJoinedStatus[room];
	}

	/// <summary>
	/// Maps the server room name to a room type: containing ":alliance_" gives ALLIANCE, containing
	/// "ava" gives AVA_MSG (checked second, so it wins), otherwise REALM.
	/// </summary>
	private void OnJoinRoom(Dictionary<string, object> data)
	{
		string serverRoom = data["room"] as string;
		ChatRoomType.RoomType room = ChatRoomType.RoomType.REALM;
		if(serverRoom.Contains(":alliance_")) //Alliance room check 
		{
			room = ChatRoomType.RoomType.ALLIANCE;
		}
        if(serverRoom.Contains("ava"))
        {
            room = ChatRoomType.RoomType.AVA_MSG;
        }

		// A confirmed join sets the flag that lets public-room messages be sent and resets the
		// disconnect counter.
		roomJoinedStatus[room] = true;
		// Reset the reconnection counter
		ClearReconnectionTimes();

		// A welcome message is shown once per room for the life of this proxy, marked read and
		// dispatched directly rather than through the buffer.
		if(!roomWelcomeMessages.Contains(room))
		{
			var welcomeMessage = new SystemChatMessageVO(DI18n.T("chat.welcome-message"), room, Utils.FromUnixTime(ServerTime), false, true, string.Empty, 0);
			welcomeMessage.HasBeenRead = true;
			DispatchIncomingMessage(welcomeMessage);
			roomWelcomeMessages.Add(room);
		}

		SendNotification("joinChatRoom", room);
	}
	/// <summary>
	/// 初始化屏蔽列表
	/// </summary>
	/// <param name='data'>
	/// Data.
	/// </param>
	private void InitBlockList(Dictionary<string, object> data)
	{
		// Ids come as one pipe-separated string, for example "12|34" giving 12 and 34; an empty
		// string returns early and leaves the current list unchanged.
		var playerIDs = data["player_ids"].ToString();
		if (string.IsNullOrEmpty(playerIDs))
			return;
		// A non-empty list replaces the previous mute list instead of merging with it.
		mutedPlayerIDs = new List<int>();
		foreach (var playerID in playerIDs.Split('|'))
			mutedPlayerIDs.Add(Convert.ToInt32(playerID));
	}
	
	/// <summary>
	/// Updates the local mute list and, when asked, the server block list; a call that matches the
	/// current state does nothing.
	/// </summary>
	public void SetPlayerMuteStatus(int playerID, bool mute, bool sendBlockListRequest = false)
	{
		// Check if the status is the same..
		var muteStatus = GetPlayerMuteStatus(playerID);
		// True when the requested state equals the current one, so ids are not duplicated or
		// removed twice.
		if ((muteStatus && mute || !muteStatus && !mute))
			return;
		
		var blockListProxy = Facade.RetrieveProxy("BlockListProxy") as BlockListProxy;
		if (mute)
		{
			mutedPlayerIDs.Add(playerID);
			if (sendBlockListRequest)
				blockListProxy.BlockPlayer(BlockListProxy.BlockType.CHAT, new string[] {playerID.ToString()}, null);
		}
		else
		{
			mutedPlayerIDs.Remove(playerID);
			if (sendBlockListRequest)
				blockListProxy.UnBlockPlayer(BlockListProxy.BlockType.CHAT, new string[] {playerID.ToString()}, false);
		}
	}
	
	/// <summary>
	/// HandleIncomingMessage uses this to drop messages from muted senders.
	/// </summary>
	public bool GetPlayerMuteStatus(int playerID)
	{
		return mutedPlayerIDs.Contains(playerID);
	}

	//重连次数记录
	private int reconnectionTimes = 0;
	/// <summary>
	/// 重新连接计数
	/// </summary>
	private void LostConnectionAgian()
	{
		// Counts disconnects since the last confirmed room join; the 15th triggers
		// RefreshApplicationData and the count starts again from zero.
		reconnectionTimes++;
		if (reconnectionTimes >= MAX_RECONNECTION_TIMES)
		{
			var asp = Facade.RetrieveProxy("ApplicationProxy") as ApplicationProxy;
			// Always restart..
			asp.RefreshApplicationData();
			ClearReconnectionTimes();
		}
	}
	
	/// <summary>
	/// 重连计数器清零
	/// </summary>
	private void ClearReconnectionTimes()
	{
		// Called on each confirmed room join and after a refresh.
		reconnectionTimes = 0;
	}

    /// <summary>
    /// Delegates to messagesQueues, which decides which side of a private message is the other
    /// party.
    /// </summary>
    private PlayerVO GetPrivateMessageInterlocutor(PlayerChatMessageVO message)
    {
        return messagesQueues.GetPrivateMessageInterlocutor(message);
    }

	/// <summary>
	/// 保存要查看的聊天配置
	/// </summary>
	public PlayerChatMessageVO SelectedViewSettings
	{
		// The view settings object is a PlayerChatMessageVO used as a view key: its Room picks the
		// queue, and for private rooms a null Sender means the discussion list rather than one
		// discussion.
		get
		{
			return selectedViewSettings;
		}

		set
		{
			// Marking read right after the change makes the newly shown queue count as read.
			selectedViewSettings = value;
            MarkReadItems();
			SendNotification("chatSelectView", SelectedViewSettings);
		}
	}

    /// <summary>
    /// True for the private discussion list view, where MarkReadItems marks nothing.
    /// </summary>
    public bool IsSelectedViewSettingsPrivateDiscussionsList
    {
        get
        {
            return SelectedViewSettings.Room == ChatRoomType.RoomType.PRIVATE && SelectedViewSettings.Sender == null;
        }
    }

	public bool IsSelectedViewSettingsAvAPrivateDiscussionsList
	{
		get
		{
			return SelectedViewSettings.Room == ChatRoomType.RoomType.AVA_PRIV && SelectedViewSettings.Sender == null;
		}
	}

    /// <summary>
    /// When a single room or discussion is shown, marks every message in its queue as read; the
    /// private file is saved only when saving is allowed, the view is private and at least one
    /// message changed.
    /// </summary>
    private void MarkReadItems(ChatMessageVO incommingMessage = null, bool checkSavePrivate = true)
    {
        var isPrivateDiscussion = false;
        var hasNewlyReadMessages = false;
        // In the list views no single queue is open, so nothing is marked.
        if(!IsSelectedViewSettingsPrivateDiscussionsList && !IsSelectedViewSettingsAvAPrivateDiscussionsList)
		{
            isPrivateDiscussion = SelectedViewSettings.Room == ChatRoomType.RoomType.PRIVATE || SelectedViewSettings.Room == ChatRoomType.RoomType.AVA_PRIV;
			var queue = GetQueueFromMessage(SelectedViewSettings);
            foreach (var queueMessage in queue)
            {
                if (!queueMessage.HasBeenRead)
                {
                    queueMessage.HasBeenRead = true;
                    hasNewlyReadMessages = true;
                }
            }
		}

        // Dispatch passes false here because the private path saves the history itself.
        if (checkSavePrivate && isPrivateDiscussion && hasNewlyReadMessages)
        {
            Debuger.LogWarning("save unread chat message");
            SavePrivateDiscussionsToFileSystem(selectedViewSettings.Room);
        }
    }

    /// <summary>
    /// Removes discussions flagged Selected, deletes their queues, saves the private history when
    /// anything was removed, and returns the removed interlocutor ids.
    /// </summary>
    public List<int> DeleteSelectedPrivateDiscussions()
    {
        var interlocutorIDs = new List<int>();

        // Iterating backwards keeps indexes valid while RemoveAt shifts later items.
        for(int i = privateDiscussions.Count - 1; i >= 0; --i)
        {
            if(privateDiscussions[i].Selected)
            {
                var interlocutorID = privateDiscussions[i].Interlocutor.id;
                interlocutorIDs.Add(interlocutorID);
                privateDiscussions.RemoveAt(i);
            }
        }

        if (interlocutorIDs.Count > 0)
        {
            this.messagesQueues.DeletePrivateMessageQueue(interlocutorIDs);
            SavePrivateDiscussionsToFileSystem(ChatRoomType.RoomType.PRIVATE);
        }

        return interlocutorIDs;
    }

    /// <summary>
    /// Reports whether any private discussion is flagged Selected.
    /// </summary>
    public bool IsHaveSelectedPrivateDiscussions()
    {
        for (int i = privateDiscussions.Count - 1; i >= 0; --i)
        {
            if (privateDiscussions[i].Selected)
            {
                return true;
            }
        }
		return false;
    }

	/// <summary>
	/// AvA counterpart of DeleteSelectedPrivateDiscussions, working on the AvA list, queues and
	/// file.
	/// </summary>
	public List<int> DeleteSelectedAvAPrivateDiscussions()
	{
		var interlocutorIDs = new List<int>();
		
		for(int i = privateDiscussions_AvA.Count - 1; i >= 0; --i)
		{
			if(privateDiscussions_AvA[i].Selected)
			{
				interlocutorIDs.Add(privateDiscussions_AvA[i].Interlocutor.id);
				privateDiscussions_AvA.RemoveAt(i);
			}
		}
		
		if (interlocutorIDs.Count > 0)
		{
			this.messagesQueues.DeleteAvAPrivateMessageQueue(interlocutorIDs);
			SavePrivateDiscussionsToFileSystem(ChatRoomType.RoomType.AVA_PRIV);
		}
		
		return interlocutorIDs;
	}

	/// <summary>
	/// Shape of the find_player reply; field names match the JSON keys the reader fills.
	/// </summary>
	private class FindPlayerIDByNameResponse
	{
		public class Result
		{
			public string to_player_id;
			public string to_player_alliance_name;
		}
		
		public FindPlayerIDByNameResponse.Result result;
    }
}
