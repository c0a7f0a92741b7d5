/// <summary>
/// The page the AvA chat dialog goes back to when it was opened from the AvA alliance dialog's
/// chat bar.
/// </summary>
public static class AvAChatID
{
	public const string AVA_ALLIANCE_NAME = PrivetorUtilities.DialogsTypes.AVA_ALLIANCE;
}
