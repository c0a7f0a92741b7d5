/// <summary>
/// What the dragon-quest entrance in the city shows: locked, a training running, rewards to
/// claim, a quest to explore, or idle.
/// </summary>
public enum DragonQuestStates
{
	NORMAL,
	LOCKED,
	JOB,
	AWARD,
	EXPLORE,
}
