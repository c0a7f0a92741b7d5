/// <summary>
/// String constants naming the two FTE guidance tasks, fteA and fteB.
/// </summary>
public class GuidanceTaskID
{
	public const string FTE_A = "fteA";
	public const string FTE_B = "fteB";
	public GuidanceTaskID(){}

}
