/// <summary>
/// Job queue names (JobVO.queue) and building types the job bar looks up.
/// </summary>
public static class DataConstUtil
{
    public const string BUILDING = "building";
    public const string RESEARCH = "research";
    public const string UNITS = "units";
    public const string RECOVER_UNITS = "recover_units";
    public const string GARRISON = "Garrison";
}
