/// <summary>
/// Notification names of the city's dialogs (troops, fortress, generals, dummy items), as their
/// senders and listeners write them.
/// </summary>
public static class NotificationConstants
{
    public const string JOB_UPDATED = "JOB_UPDATED";
    public const string JOB_COMPLETED = "JOB_COMPLETED";
    public const string CITY_UPDATED = "CITY_UPDATED";
    public const string RESOURCE_RATE_CHANGED = "RESOURCE_RATE_CHANGED";
    public const string TROOPS_NUM_CHANGED = "troopsNumChanged";
    public const string HEART_BEAT_COMMAND = "heartBeatCmd";
    /// <summary>
    /// Sent with a ConfirmationVO body. Has the same value as MsgListUtil.CmdShowConfirmation.
    /// </summary>
    public const string SHOW_CONFIRMATION = "showConfirmation";
    /// <summary>
    /// Has the same value as NotiConst.REQUEST_PAYMENT. A system mail's gems link sends it with
    /// StoreKitManager.TYPE_QUICK_SHOP as its body.
    /// </summary>
    public const string REQUEST_PAYMENT_LIST = "requestPaymentList";
    public const string GENERAL_DIALOG_OPENED = "generalDialogOpened";
    public const string GENERAL_DIALOG_CLOSED = "generalDialogClosed";
    public const string SHOW_GACHA_FREE_TIMES = "show_gacha_free_times";
    public const string ABANDON_TERRAIN_SUCCESS = "abandonTerrainSuccess";
    public const string ABANDON_WILD = "abandon_wild";
    /// <summary>
    /// Listeners match this string exactly as it is written here, not the constant's name.
    /// </summary>
    public const string UPDATE_FORTRESS = "upate_fortress";
    /// <summary>
    /// The mail dialog sends it with a Dictionary&lt;string, int&gt; of "x" and "y" map
    /// coordinates, then closes all dialogs.
    /// </summary>
    public const string MAP_COMMAND = "mapcommand";
    public const string DUMMY_ITEM_DIALOG_OPENED = "dummyItemDialogOpened";
    public const string DUMMY_ITEM_DIALOG_CLOSED = "dummyItemDialogClosed";
    public const string DUMMY_ITEM_EVENT_REWARDS = "dummyitemeventrewards";
}
