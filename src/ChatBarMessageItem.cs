using UnityEngine;

/// Message information to be displayed in the low profile chat bar.
public class ChatBarMessageItem : PlayerChatMessageItem
{
	public override PlayerChatMessageVO Message 
	{
		get {return base.Message;}
		set
		{
			base.Message = value;
			UpdateLabels();
		}
	}
	
	private void UpdateLabels()
	{
		// Only the sender name is escaped; the message text is shown with any markup it contains.
		TextLabel.text = EscapeLabelEncoding(SenderName) + ": " + MessageText;
	}
	
	private static string EscapeLabelEncoding(string text)
	{
		// Dynamically rendered text and URLs can receive 
		// arbitrary strings including text markup "[red]", 
		// coding e.g. "\n", and color markup (one suspects
		// css styling might even be accepted).  These must be
		// escaped to prevent bad behavior.
		
		text = text.Replace("[", "[[-]");
		text = text.Replace("\n", "\\n");

		return text;
	}
}
