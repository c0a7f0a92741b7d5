/// <summary>
/// Dialog ids named through constants.
/// </summary>
public static class DialogNames
{
	public const string JOIN_ALLIANCE_SELECT_PANEL = "joinAllianceSelectPanel";
}
