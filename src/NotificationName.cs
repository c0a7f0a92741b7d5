/// <summary>
/// Notification names of the city scene that the dragon island listens to, under the values
/// their senders use.
/// </summary>
public static class NotificationName
{
	public const string SHOW_DRAGONISLAND = "dragon_island_show";
	public const string HIDE_DRAGONISLAND = "hide_dragonisland";
	public const string DRAGON_LEVEL_UP = "dragon_level_up";
	public const string NEW_JOB = "JOB_ADDED";
	public const string UPDATED_JOB = "JOB_UPDATED";
	public const string COMPLETED_JOB = "JOB_COMPLETED";
	public const string CANCEL_JOB = "CANCEL_BUILDING";
	public const string CITY_UPDATED = "CITY_UPDATED";
	public const string REFRESH_DRAGON_VISIBILITY_IN_VIEW = "refreshdragonVISIBILITYinview";
	public const string SHOW_CONFIRMATION = ApplicationFacade.SHOW_CONFIRMATION;
}
