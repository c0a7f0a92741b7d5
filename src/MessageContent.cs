/// <summary>
/// The common part of a mail's message_detail JSON: its text. The mail list reads it for the
/// summary line of any kind of mail.
/// </summary>
public class MessageContent
{
	public string message;
}
