/// <summary>
/// Carries a success flag, and its nested result type holds one too.
/// </summary>
public class AllianceFlagViewResponse
{
	public bool success;
	
	public class AllianceFlagViewResult
	{
		public bool success;
	}
}
