/// <summary>
/// Extends the minigame event with a key count and info text, and the play result with a chase
/// prize item.
/// </summary>
public class WheelGameEventVO : MinigameEventVO
{
	public const string KEY_ITEM_TYPE = "key";
	public int NumKeys;
	public string Info;
}

public class WheelGamePlayResultVO : MinigamePlayResultVO
{
	public MinigameItemVO ChasePrizeItem;
}
