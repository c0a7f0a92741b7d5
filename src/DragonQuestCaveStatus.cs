/// <summary>
/// The cave_status values of a dragon training cave (DragonQuestDialog.ShowCave shows each).
/// </summary>
public static class DragonQuestCaveStatus
{
	public const int LOCKED = 0;
	public const int AVAILABLE = 1;
	public const int TRAINNING = 2;
	public const int COMPLETED = 3;
}
