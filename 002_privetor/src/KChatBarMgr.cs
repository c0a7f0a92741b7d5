/// <summary>
/// The native chat input bar of Android devices, which the chat shows over its panel while the
/// player types: whether it shows, its text, hint, length limit and send button label. Where there
/// is no native bar (any other platform) it keeps that state only.
/// </summary>
public static class KChatBarMgr
{
	private static bool visible;
	private static bool keyboardShown;
	private static string text = string.Empty;
	private static string hint = string.Empty;
	private static int maxChars;
	private static string sendButtonText = string.Empty;

	public static void showChatBar(bool showKeyboard)
	{
		visible = true;
		keyboardShown = showKeyboard;
	}

	public static void closeChatBar()
	{
		visible = false;
		keyboardShown = false;
	}

	public static void SetText(string value)
	{
		text = value;
	}

	public static void SetHint(string value)
	{
		hint = value;
	}

	public static void SetMaxChars(int value)
	{
		maxChars = value;
	}

	public static void setSendButtonText(string value)
	{
		sendButtonText = value;
	}
}
