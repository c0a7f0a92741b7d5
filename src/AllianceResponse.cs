/// <summary>
/// Wraps a single alliance inside a result object.
/// </summary>
public class AllianceResponse : BaseVO
{
	public AllianceResponse.AllianceResult result;

	public class AllianceResult
	{
		public AllianceVO alliance;
	}
}
