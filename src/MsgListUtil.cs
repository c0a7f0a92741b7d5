/// <summary>
/// Notification names the job bar and the hospital listen to.
/// </summary>
public static class MsgListUtil
{
    /// <summary>
    /// Has the same value as NotificationConstants.HEART_BEAT_COMMAND. Notifications are matched by
    /// their string, so the two must stay equal.
    /// </summary>
    public const string HeartBeatCmd = "heartBeatCmd";
    /// <summary>
    /// Sent with a ConfirmationVO body, as the mail dialog does for its delete-all prompt and its
    /// no-details tip.
    /// </summary>
    public const string CmdShowConfirmation = "showConfirmation";
    public const string PreloadingCompleted = "preloadingCompleted";
    /// <summary>
    /// CITY_UPDATED, JOB_UPDATED and JOB_COMPLETED repeat NotificationConstants' values, so either
    /// class's constant reaches the same listeners.
    /// </summary>
    public const string CITY_UPDATED = "CITY_UPDATED";
    public const string JOB_ADDED = "JOB_ADDED";
    public const string JOB_UPDATED = "JOB_UPDATED";
    public const string JOB_COMPLETED = "JOB_COMPLETED";
    public const string JOB_RUST_ADDED = "JOB_RUST_ADDED";
    public const string JOB_RUST_UPDATED = "JOB_RUST_UPDATED";
    public const string JOB_RUST_COMPLETED = "JOB_RUST_COMPLETED";
    public const string JOB_RUST_CANCELED = "JOB_RUST_CANCELED";
    public const string JOB_RUST_INIT = "JOB_RUST_INIT";
    public const string ToggleJobView = "TOGGLE_JOB_VIEW";
    public const string ShowAvaView = "show_ava_view";
    public const string HideAvaView = "hide_ava_view";
    public const string OpenAllianceBaseHome = "alliancebase_home_show";
    public const string CloseAllianceBaseHome = "alliancebase_home_close";
    public const string OpenWorldBossHome = "world_boss_show";
    public const string CloseWorldBossHome = "world_boss_hide";
}
