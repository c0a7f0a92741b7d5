/*
 * Routes chat messages to their queues: public rooms by room type, one shared alliance relic
 * queue, and private discussions keyed by the other player, with separate maps for normal and AvA
 * private chats. Public and private queues are created the first time a message arrives for them.
 * Private lookups match players by id, so a stored PlayerVO key is reused for later messages with
 * the same player.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ChatMessagesQueues
{
	public ChatMessagesQueues()
	{
	}

	/// <summary>
	/// Builds a new list on every read, in this order: public rooms, private discussions, AvA
	/// private discussions, then alliance relics.
	/// </summary>
	public List<ChatMessagesQueueVO> AllQueues
	{
		get
		{
			List<ChatMessagesQueueVO> result = new List<ChatMessagesQueueVO>();
			result.AddRange(this.PublicRooms.Values);
			result.AddRange(this.PrivateDiscussions.Values);
			result.AddRange(this.PrivateDiscussions_AvA.Values);
			result.Add(this.AllianceRelics);
			return result;
		}
	}

	/// <summary>
	/// Public room types send messages of type "relic" to the alliance relic queue. Private types
	/// reuse the queue found by the other player's id or create one, and any other room type
	/// returns null.
	/// </summary>
	public ChatMessagesQueueVO GetQueueFromMessage(ChatMessageVO message)
	{
		ChatRoomType.RoomType room = message.Room;
		switch (room)
		{
		case ChatRoomType.RoomType.REALM:
		case ChatRoomType.RoomType.ALLIANCE:
		case ChatRoomType.RoomType.AVA_MSG:
			if ("relic" == message.type) 
			{
				Debuger.LogError("return relic when type is relic");
				return AllianceRelics;
			}

			if (!PublicRooms.ContainsKey(room)) 
				PublicRooms[room] = new ChatMessagesQueueVO();
			return PublicRooms[room];

		case ChatRoomType.RoomType.PRIVATE:
		case ChatRoomType.RoomType.AVA_PRIV:
			PlayerVO playerInterlocutor = GetPrivateMessageInterlocutor(message as PlayerChatMessageVO);
			KeyValuePair<PlayerVO, ChatMessagesQueueVO> interlocutorKVPair =
				GetPrivateDiscussionPair(room, playerInterlocutor.id.ToString());

			ChatMessagesQueueVO queue;
			if (interlocutorKVPair.Key == null)
			{
				queue = new ChatMessagesQueueVO();
				if (room == ChatRoomType.RoomType.PRIVATE)
					PrivateDiscussions[playerInterlocutor] = queue;
				else if (room == ChatRoomType.RoomType.AVA_PRIV)
					PrivateDiscussions_AvA[playerInterlocutor] = queue;
			}
			else
			{
				queue = interlocutorKVPair.Value;
			}
			return queue;
		case ChatRoomType.RoomType.ALLIANCE_RELIC:
			return AllianceRelics;
		default: return null;
		}
	}

	/// <summary>
	/// Returns a default pair with a null key when no discussion matches the id.
	/// </summary>
	private KeyValuePair<PlayerVO, ChatMessagesQueueVO> GetPrivateDiscussionPair(ChatRoomType.RoomType room, string interlocutorID)
	{
		IDictionary<PlayerVO, ChatMessagesQueueVO> privateRoom = null;
		if (room == ChatRoomType.RoomType.PRIVATE)
			privateRoom = PrivateDiscussions;
		else if (room == ChatRoomType.RoomType.AVA_PRIV)
			privateRoom = PrivateDiscussions_AvA;

		return privateRoom.FirstOrDefault(arg => arg.Key.id == Convert.ToInt32(interlocutorID));
	}

	/// <summary>
	/// For the player's own messages, returns the PlayerVO already stored as a key with the same id
	/// if there is one, so that object is used in place of the one carried by the message.
	/// </summary>
	public PlayerVO GetPrivateMessageInterlocutor(PlayerChatMessageVO message)
	{
		PlayerVO interlocutor = message.PrivateInterlocutor;
		if (message.IsOwnMessage)
		{
			PlayerVO alreadyKnownInterlocutor = GetPrivateDiscussionPair(message.Room, interlocutor.id.ToString()).Key;
			if (alreadyKnownInterlocutor != null)
				interlocutor = alreadyKnownInterlocutor;
		}
		return interlocutor;
	}

	public void DeletePrivateMessageQueue(List<int> playerIds)
	{
		// The keys are copied first because removing entries while enumerating the dictionary's
		// own keys would throw.
		List<PlayerVO> privateKeys = new List<PlayerVO>(this.PrivateDiscussions.Keys);
		for (int i = 0; i < privateKeys.Count; i++)
		{
			if (playerIds.Contains(privateKeys[i].id))
			{
				this.PrivateDiscussions.Remove(privateKeys[i]);
			}
		}
	}
	
	public void DeleteAvAPrivateMessageQueue(List<int> playerIds)
	{
		// Copied for the same reason as in DeletePrivateMessageQueue.
		List<PlayerVO> privateKeys = new List<PlayerVO>(this.PrivateDiscussions_AvA.Keys);
		for (int i = 0; i < privateKeys.Count; i++)
		{
			if (playerIds.Contains(privateKeys[i].id))
			{
				this.PrivateDiscussions_AvA.Remove(privateKeys[i]);
			}
		}
	}

	public IDictionary<ChatRoomType.RoomType, ChatMessagesQueueVO> PublicRooms = new Dictionary<ChatRoomType.RoomType, ChatMessagesQueueVO>();

	public ChatMessagesQueueVO AllianceRelics = new ChatMessagesQueueVO();

	public IDictionary<PlayerVO, ChatMessagesQueueVO> PrivateDiscussions = new Dictionary<PlayerVO, ChatMessagesQueueVO>();
	public IDictionary<PlayerVO, ChatMessagesQueueVO> PrivateDiscussions_AvA = new Dictionary<PlayerVO, ChatMessagesQueueVO>();
}
