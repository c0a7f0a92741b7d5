/*
 * Drives the rank page of the dragon arena dialog. On "dragonArenaDialogOpened" it keeps the rank
 * page and subscribes so that each page open requests the rank list. The resulting
 * "dragonArenaRankResponse" fills the page with the current arena and player info. Heartbeats
 * refresh the page's time while it is open, and closing the dialog drops the page.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using PrivetorUtilities;

public class DragonArenaRankMediator : Mediator
{
    public new const string NAME = "dragonArenaRankMediator";
    private DragonArenaRankPage _rankPage;

    public DragonArenaRankMediator() : base(NAME)
    {
    }

    DragonArenaProxy DragonArenaProxy
    {
        get { return Facade.RetrieveProxy("DragonArenaProxy") as DragonArenaProxy; }
    }

    public override void OnRegister()
    {
        base.OnRegister();
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> notifications = base.ListNotificationInterests();
        notifications.Add("dragonArenaDialogOpened");
        notifications.Add("dragonArenaDialogClosed");
        notifications.Add("heartBeatCmd");
        notifications.Add("dragonArenaRankResponse");
        return notifications;
    }

    DateTime CurrentServerTime
    {
        // ApplicationVO.CurrentServerTime is treated as Unix time and converted to a DateTime.
        get { return Utils.FromUnixTime(ApplicationVO.CurrentServerTime); }
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "dragonArenaDialogOpened":
                DragonArenaRankPage page = (notification.Body as DragonArenaDialog).rankPage;
                InitRankPage(page);
                break;
            case "dragonArenaRankResponse":
                var ranklist = notification.Body as List<DragonArenaProxy.DragonArenaRankResponseVO.DragonArenaRankVO>;
                // The response is paired with the current arena's base info, the player VO, and
                // the server time at the moment of the response.
                DragonArenaProxy.DragonArenaBaseInfoVO baseinfo = DragonArenaProxy.CurrentArenaInfo.baseInfo;
                PlayerVO playerInfo = (Facade.RetrieveProxy("PlayerProxy") as PlayerProxy).PlayerVO;
                _rankPage.SeedData(ranklist, baseinfo, playerInfo, CurrentServerTime);
                break;
            case "dragonArenaDialogClosed":
                _rankPage = null;
                break;
            case "heartBeatCmd":
                // The time only updates while the page is shown and holds arena info.
                if (_rankPage != null && _rankPage.Opened && _rankPage.ArenaInfo != null)
                {
                    _rankPage.UpdateTime(CurrentServerTime);
                }
                break;
            default:
                break;
        }
    }

    private void InitRankPage(DragonArenaRankPage page)
    {
        _rankPage = page;
        // A handler is added on every dialog open; each PageOpen asks the proxy for the rank list.
        _rankPage.PageOpen += delegate(object sender, EventArgs e)
        {
            DragonArenaProxy.RequestRankList();
        };
    }
}
