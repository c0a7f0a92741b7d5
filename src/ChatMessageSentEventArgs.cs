/*
 * Read-only event data for a sent chat message: its text, target room, optional recipient and
 * whether it starts a private discussion. The constructor sets every value once, defaulting to the
 * realm room with no recipient.
 */
using System;

public class ChatMessageSentEventArgs : EventArgs
{
    private string text;
    private ChatRoomType.RoomType room;
    private string recipient;
    private bool startPrivateDiscussion;

    public ChatMessageSentEventArgs(string text = null, ChatRoomType.RoomType room = ChatRoomType.RoomType.REALM, string recipient = null, bool startPrivateDiscussion = false)
    {
        this.text = text;
        this.room = room;
        this.recipient = recipient;
        this.startPrivateDiscussion = startPrivateDiscussion;
    }

    public string Text { get { return text; } }
    public ChatRoomType.RoomType Room { get { return room; } }
    public string Recipient { get { return recipient; } }
    public bool StartPrivateDiscussion { get { return startPrivateDiscussion; } }
}
