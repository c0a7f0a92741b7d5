/*
 * On a new day, refreshes daily activities, requests the seven-day login reward state and requests
 * the wild boss available times.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class NextDayComeCommand : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        DailyActivityProxy.Instance.RefreshWhenNextDay();
        SevenLoginRewardProxy.Instance.GetCurrentLoginRewardState();
        FieldBossProxy.Instance.ReqWildBossAvailableTimes();
    }
}
