
/// <summary>
/// Response whose nested result object carries one CityDetail in city.
/// </summary>
public class BaseResponseVO : BaseVO
{
	public ResponseResult result;

	public class ResponseResult
	{
		public CityDetail city;
	}
}
