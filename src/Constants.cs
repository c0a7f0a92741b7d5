/// <summary>
/// Notification names, dragon types and job queues that the dragon quest, job speed-up, alliance
/// join and loading scene screens share.
/// </summary>
public static class Constants
{
    /// <summary>
    /// Dragon type names kept as plain strings. A name with other casing or spacing is a different
    /// string and equals none of these three.
    /// </summary>
    public const string EARTH_DRAGON = "EarthDragon";
    public const string WATER_DRAGON = "WaterDragon";
    public const string FIRE_DRAGON = "FireDragon";

    /// <summary>
    /// Job queue names (JobVO.queue).
    /// </summary>
    public static class JobQueue
    {
        public const string AVAMARCH = "avamarch";
    }

    /// <summary>
    /// Short aliases for notification names. Several carry the same string as a Notification_
    /// constant below: HeartBeatCmd and Notification_heartBeatCmd are both "heartBeatCmd", and
    /// CityUpdated and Notification_CITY_UPDATED are both "CITY_UPDATED". Either name therefore
    /// sends or matches the same notification.
    /// </summary>
    public const string HeartBeatCmd = "heartBeatCmd";
    public const string CityUpdated = "CITY_UPDATED";
    public const string JobUpdated = "JOB_UPDATED";
    public const string JobCompleted = "JOB_COMPLETED";
    public const string ItemUpdated = "ITEM_UPDATED";
    /// <summary>
    /// Its twin is Notification_updateRuby, both "updateRuby". The constant name differs from the
    /// string it holds.
    /// </summary>
    public const string UpdateRubyDisplay = "updateRuby";
    public const string FreeSpeedUpChanged = "application_free_speed_changed";
    public const string RequestPaymentList = "requestPaymentList";
    public const string OpenRetryDialog = "openRetryDialog";
    public const string SearchAllianceByField = "searchAllianceByField";

    /// <summary>
    /// The Notification_ set. JOB_ADDED, RESOURCE_CHANGED and the dialog and dragon notifications
    /// have no short alias above.
    /// </summary>
    public const string Notification_heartBeatCmd = "heartBeatCmd";
    public const string Notification_CITY_UPDATED = "CITY_UPDATED";
    public const string Notification_JOB_ADDED = "JOB_ADDED";
    public const string Notification_JOB_UPDATED = "JOB_UPDATED";
    public const string Notification_JOB_COMPLETED = "JOB_COMPLETED";
    public const string Notification_ITEM_UPDATED = "ITEM_UPDATED";
    public const string Notification_RESOURCE_CHANGED = "RESOURCE_CHANGED";
    public const string Notification_updateRuby = "updateRuby";
    public const string Notification_requestPaymentList = "requestPaymentList";
    /// <summary>
    /// These pair as "dialogOpeningComplete" and "dialogClosingComplete"; each is its own string
    /// and neither matches the other.
    /// </summary>
    public const string Notification_dialogOpeningComplete = "dialogOpeningComplete";
    public const string Notification_dialogClosingComplete = "dialogClosingComplete";
    public const string Notification_quest_reward_dialog_cloased = "quest_reward_dialog_cloased";
    public const string Notification_dragonTransformOver = "dragonTransformOver";
    public const string Notification_dragonInjured = "dragonInjured";
    public const string Notification_dragon_heal_complete = "dragon_heal_complete";
    /// <summary>
    /// Dragon quest notifications. Each is a separate string, so a listener for one does not
    /// receive any of the others.
    /// </summary>
    public const string Notification_dragon_quest_opening = "dragon_quest_opening";
    public const string Notification_dragon_quest_opened = "dragon_quest_opened";
    public const string Notification_dragon_quest_closed = "dragon_quest_closed";
    public const string Notification_dragon_quest_started = "dragon_quest_started";
    public const string Notification_dragon_quest_update = "dragon_quest_update";
    public const string Notification_dragon_quest_refresh = "dragon_quest_refresh";
}
