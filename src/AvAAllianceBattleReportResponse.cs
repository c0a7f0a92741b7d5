
/// <summary>
/// Response body that carries a single battle report in report.
/// </summary>
public class AvAAllianceBattleReportResponse
{
	public BattleReportVO report;
}
