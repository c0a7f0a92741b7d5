/// <summary>
/// Report categories of the AvA alliance report tabs (0 is the tab of all reports): incoming, the
/// attacks on the alliance, is the tab's 1 and outgoing, its own attacks, its 2 (as the realm's
/// tabs list incoming before outgoing).
/// </summary>
public static class ReportVO
{
	public enum Categories
	{
		YOUR_DEFENSE = 1,
		YOUR_ADVENTURE = 2,
	}
}
