/*
 * Advances time-driven state on each heartbeat. City resources are incremented first. Then the
 * city, rust, alliance base and buff jobs are updated to the current server time. Finally,
 * notifications, promotions, festival, pending chat messages, minigame time (converted from Unix
 * time), AvA, world boss and realms are refreshed.
 */
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class HeartBeatCommand : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        base.Execute(notification);
        var cityProxy = (CityProxy)Facade.RetrieveProxy("cityProxy");
        cityProxy.City.IncrementResources();
        cityProxy.UpdateJob(ApplicationVO.CurrentServerTime);
        RustProxy.Instance.UpdateJob(ApplicationVO.CurrentServerTime);
        AllianceBaseProxy.Instance.UpdateJob(ApplicationVO.CurrentServerTime);
        (Facade.RetrieveProxy("buffinfProxy") as BuffInfoProxy).UpdateJobs(ApplicationVO.CurrentServerTime);
        (Facade.RetrieveProxy("NotificationProxy") as NotificationProxy).Update();
        (Facade.RetrieveProxy("PromotionsProxy") as PromotionsProxy).Update();
        (Facade.RetrieveProxy("festivalProxy") as FestivalProxy).Update();
        (Facade.RetrieveProxy("chat") as ChatProxy).UpdatePendingMessages();
        (Facade.RetrieveProxy("minigame") as MinigameProxy).UpdateTime(Utils.FromUnixTime(ApplicationVO.CurrentServerTime));
        (Facade.RetrieveProxy("AvAProxy") as AvAProxy).Update();
        (Facade.RetrieveProxy("worldbossproxy") as WorldBossProxy).Update(ApplicationVO.CurrentServerTime);
        (Facade.RetrieveProxy("realms") as RealmsProxy).Update();
    }
}
