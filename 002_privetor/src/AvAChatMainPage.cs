using UnityEngine;

public class AvAChatMainPage : BasicUIPage
{
	public AvAChatPanelMessagesFeeds MessagesFeeds;
	
	/// <summary>
	/// Opens the base page first, then the message feed inside it.
	/// </summary>
	public override void Open()
	{
		base.Open();
		this.MessagesFeeds.Open();
	}
}
