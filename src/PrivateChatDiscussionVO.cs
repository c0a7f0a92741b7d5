/*
 * Pairs a private-chat partner with their message queue and a selection flag.
 */
using UnityEngine;
using System;
using System.Linq;

	public class PrivateChatDiscussionVO
	{
		public PlayerVO Interlocutor;
		public ChatMessagesQueueVO Messages;
		public ChatRoomType.RoomType Room = ChatRoomType.RoomType.PRIVATE;
		
		public PrivateChatDiscussionVO(PlayerVO interlocutor, ChatMessagesQueueVO messages)
		{
			Interlocutor = interlocutor;
			Messages = messages;
		}
		
		private bool selected = false;
		public bool Selected
		{
			set { selected = value; }
			get { return selected; }
		}
		
		public ChatMessageVO MostRecentMessage
		{
			get
			{
				// Takes the last queued message; an empty queue makes the index -1.
				return Messages[Messages.Count - 1];
			}
		}
		
		public int NumUnreadMessages
		{
			get
			{
				// Recounted on every read.
				return Messages.Where(arg => !arg.HasBeenRead).Count();
			}
		}
		
	}
