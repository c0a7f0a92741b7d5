/*
 * Claim response body with level-up messages and the updated city.
 */
using static privetor.ProtoItemsManifest;

public class LevelClaimResponse : BaseVO
{
	public ClaimResult result;
	
	/** Modules  **/
	public class ClaimResult
	{
		public LevelupMessage[] levelup_message;
		public CityDetail city;
	}
}
