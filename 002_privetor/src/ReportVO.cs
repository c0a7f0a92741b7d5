/// <summary>
/// Report categories of the AvA alliance report tabs (0 is the tab of all reports).
/// </summary>
public static class ReportVO
{
	public enum Categories
	{
		YOUR_ADVENTURE = 1,
		YOUR_DEFENSE = 2,
	}
}
