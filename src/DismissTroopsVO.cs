/// <summary>
/// Response wrapper whose nested result carries a city detail.
/// </summary>
public class DismissTroopsVO : BaseVO
{
	public DismissTroopsVO()
	{
	}


    public DismissTroopsVO.DismissResult result;
    public class DismissResult
    {
		public CityDetail city;
    }
}
