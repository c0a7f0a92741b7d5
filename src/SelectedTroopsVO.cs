/// <summary>
/// Troop name with wanted count and limit, read by CalcRecoverableRubies.
/// </summary>
public class SelectedTroopsVO
{
	public int max_limit;
	public int you_want;
	public string troop_name;

	public SelectedTroopsVO(int limit, int want, string name)
	{
		max_limit = limit;
		you_want = want;
		troop_name = name;
	}
}
