/// <summary>
/// Holds four strings: task, view, build and task item types.
/// </summary>
public class TaskGuidanceYieldVO
{
	public string taskType;
	
	public string viewType;
	
	public string buildType;
	
	public string taskItemType;
}
