/// <summary>
/// Records whether starting a private chat succeeded, together with the room type and recipient,
/// all set through the constructor.
/// </summary>
public class StartPrivateChatDiscussionResultVO
{
    public bool Success;
    public ChatRoomType.RoomType Room;
    public string Recipient;

    public StartPrivateChatDiscussionResultVO(bool success, ChatRoomType.RoomType room, string recipient)
    {
        this.Success = success;
        this.Room = room;
        this.Recipient = recipient;
    }
}
