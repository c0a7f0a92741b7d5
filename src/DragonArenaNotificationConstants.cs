/// <summary>
/// Notification names of the dragon arena: the arena dialog opening and closing, the server
/// answers (the same names as on ApplicationFacade) and the first-time walkthrough steps.
/// </summary>
public static class DragonArenaNotificationConstants
{
	public const string DRAGON_ARENA_DIALOG_OPENED = "dragonArenaDialogOpened";
	public const string DRAGON_ARENA_DIALOG_CLOSED = "dragonArenaDialogClosed";
	public const string DRAGON_ARENA_REWARD_RESPONSE = ApplicationFacade.DRAGON_ARENA_REWARD_RESPONSE;
	public const string DRAGON_ARENA_FORMATION_RESPONSE = ApplicationFacade.DRAGON_ARENA_FORMATION_RESPONSE;
	public const string DRAGON_ARENA_FTE_STATRT = "dragonArenaFteStart";
	public const string DRAGON_ARENA_BATTLE_FTE_COMPLETE = "dragonArenaBattleFteComplete";
}
