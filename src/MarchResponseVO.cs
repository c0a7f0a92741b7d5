/// <summary>
/// Carries a march result holding a job, a city detail and an alliance request.
/// </summary>
public class MarchResponseVO
{
    public MarchResult result;
	
	public class MarchResult
	{
		public JobVO job;	
		public CityDetail city;
		public AllianceRequestVO alliance_request;
	}
}
