/// <summary>
/// The native text field of the iOS build that stands over the chat input. On this host there is
/// no native field: it is never enabled, and its text is kept here.
/// </summary>
public static class TextField
{
	private static string currentText = string.Empty;

	public static bool enable;

	public static string text()
	{
		return currentText;
	}

	public static void setText(string value)
	{
		currentText = value ?? string.Empty;
	}
}
