/// <summary>
/// The page the chat dialog goes back to when it was opened from the alliance dialog's chat bar.
/// </summary>
public static class AllianceChatID
{
	public const string NAME = PrivetorUtilities.DialogsTypes.ALLIANCE;
}
