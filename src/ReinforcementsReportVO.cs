/// <summary>
/// A report type that adds no fields to BaseReportVO; its constructor is empty.
/// </summary>
public class ReinforcementsReportVO : BaseReportVO
{
	public ReinforcementsReportVO()
	{
	}
}
