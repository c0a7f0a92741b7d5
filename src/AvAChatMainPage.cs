/*
 * Opening the AvA chat page also opens its message feeds, after the base page opens.
 */
using UnityEngine;

public class AvAChatMainPage : BasicUIPage
{
	public ChatPanelMessagesFeeds MessagesFeeds;
	
	public override void Open()
	{
		base.Open();
		this.MessagesFeeds.Open();
	}
}
