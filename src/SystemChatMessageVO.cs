using System;


/*
 * I currently only use three parameters in constructor, if in the future we need more parameters, please check this class to add more params.
 */
public class SystemChatMessageVO : ChatMessageVO
{
	/// <summary>
	/// Leaves every field at its default; the base class is built with its own parameterless
	/// constructor.
	/// </summary>
	public SystemChatMessageVO()
	{
	}
	public SystemChatMessageVO(DateTime time, String type="", int general_id=0)
	{
		// Text, room and read state stay at base defaults here; only the timestamp goes to
		// dataTime rather than Time.
		this.general_template_id = general_id;
		this.type = type;
		this.dataTime = time;
	}

	/// <summary>
	/// Always tagged as ChatMessageType.SYSTEM; dataTime is not set by this overload.
	/// </summary>
	public SystemChatMessageVO(string text, ChatRoomType.RoomType room, DateTime time, bool hasBeenRead, bool hasIcon = true, String type="", int general_id=0):base(ChatMessageType.SYSTEM, text, room, time, hasBeenRead)
	{
		this.HasIcon = hasIcon;
		this.general_template_id = general_id;
		this.type = type;
	}

	public bool HasIcon;
	public DateTime dataTime;
	public String type;
	public int general_template_id;

	public override ChatMessageVO Clone()
	{
		// Copies through the full overload, then carries dataTime over to the clone.
		SystemChatMessageVO clone = new SystemChatMessageVO(this.Text, this.Room, this.Time, this.HasBeenRead, this.HasIcon, this.type, this.general_template_id);
		clone.dataTime = this.dataTime;
		return clone;
	}
}
