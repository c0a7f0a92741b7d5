/*
 * Page inside the chat swap panel that holds the message feeds and rotator widgets, and opens the
 * feeds whenever it opens.
 */
using UnityEngine;
using PrivetorUtilities;

#pragma warning disable 219
public class ChatMainPage : BasicUIPage
{

    public ChatPanelMessagesFeeds MessagesFeeds;
    public GameObject ChatRotator;
    public UITexture ChatRotatorIcon;
    public UILabel ChatRotatorTitle;
    
    public override void Open()
    {
        base.Open();
        MessagesFeeds.Open();
	}

}
#pragma warning restore 219
