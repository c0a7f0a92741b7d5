/// <summary>
/// Response whose result carries an updated city and player together.
/// </summary>
public class InstantResponse : BaseVO
{
	public ResponseResult result;

	/** Modules  **/
	public class ResponseResult
	{
		public CityDetail city;
		public PlayerVO player;
	}
}
