using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// Container for player messages.
public class ChatBarMessagesContainer : MonoBehaviour 
{
	/// Height of ChatBarMessageItem.  Like a compile-time thing.
	public const float MESSAGE_ITEM_HEIGHT = 30;
	
	/// Compile-time max number of messages to appear concurrently.
	private const int MAX_NUM_MESSAGES = 2;
	
	// Parent of message items
	public GameObject MessageItemsContainer;
	
	/// Message display template
	public ChatBarMessageItem MessageItemTemplate;
	
	/// Message displays that are part of the layout (and not ready to be garbage-collected)
	/// Sequenced such that the oldest appears first.
	private List<ChatBarMessageItem> messageItems = new List<ChatBarMessageItem>();

	/// Display a message, which might update the state of an existing item.
	public void PushMessage(PlayerChatMessageVO message)
	{	
		// See if we already have this message.  If so, we'll update its display.
		ChatBarMessageItem item = messageItems.Find(delegate(ChatBarMessageItem obj) {
			return obj.Message.Signature == message.Signature;	
		});
		
		if (null == item)
		{
			float w = NGUITools.FindInParents<UIRoot>(this.gameObject).manualWidth;
			// Difference between the actual chrome width and the root's design width; new rows
			// widen their label and shift their time label by it.
			int deltaWidth = Convert.ToInt32(Mainchrome.Size().x - w);
			
			// At most two rows exist; once full, the oldest row is reused and moved to the end as
			// the newest.
			if (messageItems.Count < MAX_NUM_MESSAGES)
			{

				item = Instantiate(MessageItemTemplate) as ChatBarMessageItem;

				Transform tr = item.transform;

				tr.parent = MessageItemsContainer.transform;
				tr.localScale = Vector3.one;
				
				// initialize width startup of low profile chat bar
				item.TextLabel.lineWidth = item.TextLabel.lineWidth + deltaWidth;
				
				Vector3 labelPos = item.TimeLabel.gameObject.transform.localPosition;
				labelPos.x += deltaWidth;
				item.TimeLabel.gameObject.transform.localPosition = labelPos;
				
				
			}
			else // get the oldest existing message, and recycle it
			{	
				item = messageItems[0];
				messageItems.RemoveAt(0);
			}
			
			
			// add to the open rows
			messageItems.Add(item);
			UpdateMessageItemsLayout();
		}
		
		
		
		item.Message = message;
	}
	
	public void Clear()
	{
		// Iterates over a copy because items are removed from the list inside the loop.
		foreach (ChatBarMessageItem item in messageItems.ToArray())
		{
			Object.Destroy(item.gameObject);
			messageItems.Remove(item);
		}
	}
	
	/// Vertical layout based on age of message.
	private void UpdateMessageItemsLayout()
	{
		// Older messages appear above newer.
		
		for (int i = 0; i < messageItems.Count; i++)
		{
			// Row 0, the oldest, sits at y 0, and each newer row is 30 units lower.
			messageItems[i].transform.localPosition = new Vector3(0, i * -MESSAGE_ITEM_HEIGHT, 0);	
			
		}
	}
}
