/// <summary>
/// One reward of a level-up: a resource (key: food, wood, stone, ore or gold) and its amount.
/// </summary>
public class RewardVO
{
	public string key;
	public int num;

	public RewardVO(string key, int num)
	{
		this.key = key;
		this.num = num;
	}
}
