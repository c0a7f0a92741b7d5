using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Chat bar with modes to display different chat streams.
public class ChatBarWithViewSelector : ChatBar 
{
	public ChatBarSelectedViewMonitor SelectedViewMonitor; // Shows which view is active.
	
	public event EventHandler<RoomSelectedEventArgs> RoomSelected; // User wishes to switch to a new chat room.
	
	// Ordered array of chat rooms used to map between numbers appearing in the UI and chat rooms.
	private IList<ChatRoomType.RoomType> roomsMap;
	
	/// <summary>
	/// The default button message is removed so the gesture handler alone decides between click and
	/// swipe on the background.
	/// </summary>
	public void Start()
	{		
		GameObject bg = MainContainer.BackgroundButton;
		
		NGUITools.Destroy(bg.GetComponent<UIButtonMessage>());
		
		// Hook up gesture events
		ChatBarGestureHandler swiper = bg.GetComponent<ChatBarGestureHandler>();
		if (swiper == null)
			swiper = bg.AddComponent<ChatBarGestureHandler>();
	}
	
	// Gesture event received from the gesture handler
	private void ChatBarSwipeGesture(int delta)
	{  
		int roomOffset = GetRoomIndex(SelectedRoom);
	
		// A right swipe (+1) moves to the previous room and a left swipe (-1) to the next; nothing
		// happens past either end.
		roomOffset -= delta;
		
		if (roomOffset < 0 || roomOffset >= RoomsMap.Count)
			return;
		
		ChatRoomType.RoomType r = RoomsMap[roomOffset];
		
		// Only raises RoomSelected; SelectedRoom is not changed here, so the listener must set it
		// for the dots to follow.
		if (RoomSelected != null)
			RoomSelected(this, new RoomSelectedEventArgs { Room = r });
	}
	
	// Gesture event received from the gesture handler
	private void ChatBarClickGesture()
	{
		RaiseMessagesContainerClicked();
	}
	
	// Channels to show, and also controls switching between them.
	// In-order ensemble of room types.
	public IList<ChatRoomType.RoomType> RoomsMap 
	{
		// Returns a copy, so editing the returned list does not change the map; each access
		// allocates a new list.
		get { return new List<ChatRoomType.RoomType>(roomsMap); }
		set 
		{
			roomsMap = new List<ChatRoomType.RoomType>(value);
			
			int n = roomsMap.Count;
			SelectedViewMonitor.NumItems = n;
			// The dot row is hidden when there is only one room or none.
			SelectedViewMonitor.gameObject.SetActive(n > 1);
		}
	}
	
	// Map from a room to its position in the rooms map e.g. for positioning a monitor dot.
	// Result is undefined if that room is not listed in the map.
	private int GetRoomIndex(ChatRoomType.RoomType room)
	{
		// IndexOf gives -1 for an unlisted room, which unchecks every dot and makes a swipe of -1
		// select index 0.
		return RoomsMap.IndexOf(room);
	}

	private ChatRoomType.RoomType selectedRoom;
	
	public ChatRoomType.RoomType SelectedRoom
	{
		get { return selectedRoom;}
		set 
		{
			selectedRoom = value;
		
			int tabOffset = GetRoomIndex(SelectedRoom);
		
			SelectedViewMonitor.SelectedIndex = tabOffset;
		}
	}
	
	public class RoomSelectedEventArgs : EventArgs{
		public ChatRoomType.RoomType Room;
	}

	public override void Layout(float width, float height, bool isInChrome)
	{
		base.Layout(width, height, isInChrome);
		
		// Position the chat tab monitor in the middle of the chat bar
		Transform tr = SelectedViewMonitor.transform;
		Vector3 pos = tr.localPosition;
		pos.x = width/2;
		tr.localPosition = pos;
	}
	
}
