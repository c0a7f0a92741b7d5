/*
 * Drives the fight list page of the dragon arena dialog. It takes the dialog and its fight list
 * page from "dragonArenaDialogOpened" and drops them on "dragonArenaDialogClosed". In between,
 * enter and formation responses fill the page. The page's battle and formation callbacks go to
 * DragonArenaProxy and to the dialogs proxy.
 */
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;

public class DragonArenaFightListMediator : Mediator
{
    public new const string NAME = "dragonArenaFightListMediator";
    private DragonArenaDialog _dragonArenaDialog;
    private DragonArenaFightListPage _fightListPage;

    public DragonArenaFightListMediator() : base(NAME)
    {
    }

    public override void OnRegister()
    {
        base.OnRegister();
    }


    DragonArenaProxy DragonArenaProxy
    {
        get { return Facade.RetrieveProxy("DragonArenaProxy") as DragonArenaProxy; }

    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> notifications = base.ListNotificationInterests();
        notifications.Add("dragonArenaDialogOpened");
        notifications.Add("dragonArenaDialogClosed");
        notifications.Add("dragonArenaEnterResponse");
        notifications.Add("dragonArenaFormationResponse");
        return notifications;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "dragonArenaDialogOpened":
                _dragonArenaDialog = notification.Body as DragonArenaDialog;
                _fightListPage = (notification.Body as DragonArenaDialog).fightlistPage;
                // The page calls these back when the player picks an opponent or asks to change
                // formation.
                _fightListPage.requestBattleHandler = RequestBattle;
                _fightListPage.requestChangeFormation = RequestChangeFormation;
                break;
            case "dragonArenaDialogClosed":
                _dragonArenaDialog = null;
                _fightListPage = null;
                break;
            case "dragonArenaEnterResponse":
                // The page is filled from the enter info plus the current arena info. If a
                // guidance task is running, the first opponent's battle button is registered for
                // it.
                _fightListPage.SetData(notification.Body as DragonArenaProxy.DragonArenaEnterResponseVO.DragonArenaEnterInfo, DragonArenaProxy.CurrentArenaInfo);
                GuidanceProxy guidanceProxy = ApplicationFacade.Instance.RetrieveProxy("guidance") as GuidanceProxy;
                if (guidanceProxy.HasTaskRunning)
                {
                    InitGuidance();
                }
                break;
            case "dragonArenaFormationResponse":
                // The formation response body is a Dictionary<int, string>, shown together with
                // the current arena's power.
                _fightListPage.SetData(notification.Body as Dictionary<int, string>, DragonArenaProxy.CurrentArenaInfo.power);
                break;
            default:
                break;
        }
    }

    private void InitGuidance()
    {
        GuidanceProxy guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
        // If row 0 has no cell yet, the table is reloaded so that the cell exists before its
        // battle sprite is registered under "dragonPVP_chooseOpponent".
        if (_dragonArenaDialog.fightlistPage.tvEnemies.CellForRowAtIndexPath(0) as DragonArenaFightListItem == null)
        {
            _fightListPage.tvEnemies.ReloadData();
        }

        UnityEngine.GameObject obj = (_dragonArenaDialog.fightlistPage.tvEnemies.CellForRowAtIndexPath(0) as DragonArenaFightListItem).sprBattle.gameObject;
        guidanceProxy.RegisterDisplayObject(obj, "dragonPVP_chooseOpponent");
    }

    void RequestBattle(int enemyidx)
    {
        DragonArenaProxy.RequestBattle(enemyidx);
    }

    void RequestChangeFormation()
    {
        var dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        // The formation dialog opens by id with no data.
        dialogProxy.OpenDialog("DRAGON_BATTLEFOMATION_DIALOG", null, false);
    }
}
