/// <summary>
/// Notification names of the dragon food shop, the job bar and the loading scene's emergency
/// notice.
/// </summary>
public static class NotiConst
{
    public const string UPDATE_DRAGON_FOOD = "UPDATE_DRAGON_FOOD";
    public const string REQUEST_PAYMENT = "requestPaymentList";
    public const string SWITCH_JOB_BAR = "switchJobBar";
    public const string SHOW_EMERGENCY = "showEmergency";
    public const string REFRESH_GAME = "refreshGame";
}
