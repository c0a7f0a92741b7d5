/// <summary>
/// The chat page for writing to a player with whom there is no discussion yet: the recipient's
/// name is typed here, the text in the chat's input bar.
/// </summary>
public class ComposePrivateChatMessagePage : BasicUIPage
{
	public UIInput RecipientInput;

	public string Recipient
	{
		get { return RecipientInput.text; }
		set { RecipientInput.text = value ?? string.Empty; }
	}
}
