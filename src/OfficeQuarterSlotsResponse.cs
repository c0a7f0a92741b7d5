/// <summary>
/// Response body whose result field carries the office quarter slot data.
/// </summary>
public class OfficeQuarterSlotsResponse : BaseVO 
{
	public OfficeQuarterSlotsVO result;
}
