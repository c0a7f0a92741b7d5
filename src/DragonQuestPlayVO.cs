/// <summary>
/// Response wrapper whose nested result carries success, a city detail, a job and the played cave.
/// </summary>
public class DragonQuestPlayVO : BaseVO
{
    public DragonQuestPlayVO.Result result;

    public class Result
    {
        public bool success;
        public CityDetail city;
        public JobVO job;
        public DragonQuestCaveVO dragon_cave;
    }

    public DragonQuestPlayVO()
    {
    }
}
