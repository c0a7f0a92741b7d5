/*
 * Mediates the dragon arena main dialog, registered under the id "DRAGON_ARENA_DIALOG".
 * Registering it also registers four child mediators (main, fight list, rank and reward), and
 * removing it removes them. When the dialog is created, it wires the page-switch callbacks, loads
 * the arena music if it is not already in the playlist, and broadcasts "dragonArenaDialogOpened"
 * with the content component so the children can take their pages. It then routes to the arena
 * list or the battle list. While the dialog is open, HandleDialogNotification mostly reacts by
 * calling LeaveArena and re-requesting entry to the current arena.
 */
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using UnityEngine;
using System;
using PrivetorUtilities;

public class DragonArenaDialogMediator : DialogMediator<DragonArenaDialog>
{
    /// <summary>
    /// `new` hides the inherited NAME; the value is this mediator's registration name.
    /// </summary>
    public new const string NAME = "dragonArenaDialog";

    public DragonArenaDialogMediator()
        : base(NAME, "DRAGON_ARENA_DIALOG")
    {
    }

    private static readonly string BGMAssetName = "dragon_pvp_bgm";

    public override void OnRegister()
    {
        // The children are registered here, before any dialog opens, so they are already listening
        // when "dragonArenaDialogOpened" is sent.
        base.OnRegister();
        Facade.RegisterMediator(new DragonArenaMainMediator());
        Facade.RegisterMediator(new DragonArenaFightListMediator());
        Facade.RegisterMediator(new DragonArenaRankMediator());
        Facade.RegisterMediator(new DragonArenaRewardMediator());
    }

    public override void OnRemove()
    {
        base.OnRemove();
        Facade.RemoveMediator(DragonArenaMainMediator.NAME);
        Facade.RemoveMediator(DragonArenaFightListMediator.NAME);
        Facade.RemoveMediator(DragonArenaRankMediator.NAME);
        // The reward mediator is removed by a literal name, which must equal the name it registers
        // under.
        Facade.RemoveMediator("dragonArenaRewardMediator");
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        // The base call must run first: it sets the view component and DialogOpened, and until
        // then DialogContentComponent returns null.
        base.OnDialogCreated(request);
        DialogContentComponent.switchHomeToBackHandler = SwitchHomeToBack;
        DialogContentComponent.switchBackToHomeHandler = SwitchBackToHome;
       
        MainDialog dialog = Dialog as MainDialog;
        // Dialog is cast to MainDialog. Clicking close switches back to the default main music.
        dialog.CloseButtonClicked += ReturnToMainChrome;


		// The load is only started when the arena track is not already in the main playlist;
		// OnBGMComplete runs once the asset has loaded.
		if(!SoundProxy.MainBGMPlaylist.Contains(BGMAssetName))
		{
			AssetManager.Instance.LoadBGM(BGMAssetName, OnBGMComplete, new AnimationClip());
		}
        // This is sent before routing, so the child mediators hold their pages and the main
        // mediator has asked for the arena list before any enter request goes out.
        SendNotification("dragonArenaDialogOpened", DialogContentComponent);
        // request.Data must be a DragonArenaOpenPara. ArenaList shows the list. BattleList with a
        // current arena re-requests entry, and the later "dragonArenaEnterResponse" switches to
        // the battle list. Any other status does nothing here.
        if ((request.Data as DragonArenaDialog.DragonArenaOpenPara).targetStat == DragonArenaDialog.Status.ArenaList)
        {
            DialogContentComponent.LeaveArena();
        }
        else if ((request.Data as DragonArenaDialog.DragonArenaOpenPara).targetStat == DragonArenaDialog.Status.BattleList && DragonArenaProxy.CurrentArenaInfo != null)
        {
            DragonArenaProxy.RequestEnterArena(DragonArenaProxy.CurrentArenaInfo.baseInfo.id);
        }
    }

    protected override void OnDialogClosed(DialogVO dialog)
    {
        base.OnDialogClosed(dialog);
        SendNotification("dragonArenaDialogClosed");
    }

    private DragonArenaProxy DragonArenaProxy
    {
        get { return Facade.RetrieveProxy("DragonArenaProxy") as DragonArenaProxy; }
    }

    /// <summary>
    /// These are only acted on while the dialog is open, because the base calls
    /// HandleDialogNotification only when DialogOpened is true.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        IList<string> notifications = base.ListNotificationInterests();
        notifications.Add("dragonArenaEnterResponse");

        notifications.Add("DragonArenaBattleRewardNext");
        notifications.Add("DragonArenaBattleNext");
        notifications.Add("heartBeatCmd");
        notifications.Add("OTA_PRELOAD_CANCEL");
        notifications.Add("DragonArenaBattleRefreshArena");
        notifications.Add("DragonArenaBattleRefreshMatch");
        return notifications;
    }

    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);
        switch (notification.Name)
        {
            case "dragonArenaEnterResponse":
                DialogContentComponent.EnterArena();
                break;
            case "DragonArenaBattleRefreshArena":
                DialogContentComponent.LeaveArena();
                break;
            case "DragonArenaBattleRefreshMatch":
                DialogContentComponent.LeaveArena();
                // With no current arena, a match refresh only leaves; otherwise it leaves and then
                // re-enters, so the fight list is fetched again.
                if (DragonArenaProxy.CurrentArenaInfo != null)
                {
                    DragonArenaProxy.RequestEnterArena(DragonArenaProxy.CurrentArenaInfo.baseInfo.id);
                }
                break;
            case "DragonArenaBattleRewardNext":
                // The reward-next and battle-next notifications only act when one of these three
                // flags is true; otherwise they do nothing here.
                if (PrivetorUtilities.Utils.IsLowMemoryDevice || PrivetorUtilities.Utils.IsSkipFight || DragonArenaProxy.IsHaveUnkownDragon)
                {
                    DialogContentComponent.LeaveArena();
                }
                break;
            case "DragonArenaBattleNext":
                if (PrivetorUtilities.Utils.IsLowMemoryDevice || PrivetorUtilities.Utils.IsSkipFight || DragonArenaProxy.IsHaveUnkownDragon)
                {
                    DialogContentComponent.LeaveArena();
                    if (DragonArenaProxy.CurrentArenaInfo != null)
                    {
                        DragonArenaProxy.RequestEnterArena(DragonArenaProxy.CurrentArenaInfo.baseInfo.id);
                    }
                }
                break;
            case "heartBeatCmd":
                if (DragonArenaProxy.CurrentArenaInfo != null)
                {
                    // The comparison is <=, so an arena with end_at 1000 counts as ended at server
                    // time 1000. On expiry, any running guidance task is stopped, main page data
                    // and the current arena are cleared, and the list is re-requested.
                    if (DragonArenaProxy.CurrentArenaInfo.baseInfo.end_at <= ApplicationVO.CurrentServerTime)
                    {
                        if(GuidanceProxy.HasTaskRunning)
                        {
                            GuidanceProxy.StopCurrentTask();
                        }

                        DialogContentComponent.mainPage.ClearData();
                        DragonArenaProxy.CurrentArenaInfo = null;
                        DragonArenaProxy.RequestArenaList(DragonArenaDialog.ENTRY_ARENA_END);
                        DialogContentComponent.LeaveArena();
                    }
                }
                else
                {
                    // Outside an arena, the first ended arena triggers one list refresh. The inner
                    // break ends the foreach, so at most one request is made per heartbeat.
                    foreach (DragonArenaProxy.DragonArenaBaseInfoVO arena in DragonArenaProxy.ArenaBaseInfos.Values)
                    {
                        if (arena.end_at <= ApplicationVO.CurrentServerTime)
                        {
                            if(GuidanceProxy.HasTaskRunning)
                            {
                                GuidanceProxy.StopCurrentTask();
                            }

                            DialogContentComponent.mainPage.ClearData();
                            DragonArenaProxy.RequestArenaList(DragonArenaDialog.ENTRY_ARENA_END);
                            break;
                        }
                    }
                }
                break;
            case "OTA_PRELOAD_CANCEL":
                // This re-sends a refresh notification that this same method handles: a match
                // refresh when inside an arena, otherwise an arena refresh.
                if (DragonArenaProxy.CurrentArenaInfo != null)
                {
                    Facade.SendNotification("DragonArenaBattleRefreshMatch");
                }
                else
                {
                    Facade.SendNotification("DragonArenaBattleRefreshArena");
                }
                break;
            default:
                break;
        }
    }
    void SwitchHomeToBack()
    {
        MainDialog dialog = Dialog as MainDialog;
        dialog.HasGoBackButton = true;
        // Clearing the handlers first means repeated switches attach only one LeaveArena handler.
        dialog.ClearGoBackHandlers();
        dialog.GoBack += delegate (object sender, EventArgs e) {
            DialogContentComponent.LeaveArena();
        };
    }


    void SwitchBackToHome()
    {
        MainDialog dialog = Dialog as MainDialog;
        dialog.HasCloseButton = true;
        dialog.ClearGoBackHandlers();
    }

    private void ReturnToMainChrome(object target, EventArgs args)
    {
        SoundProxy.PlayDefaultMainBGM();
    }

    void OnBGMComplete(UnityEngine.Object asset)
    {
        // The playlist and the component are checked again because the dialog may have changed
        // while loading. Invoke runs ChangeBGM on the component after 0.5 seconds.
        if (!SoundProxy.MainBGMPlaylist.Contains(BGMAssetName) && DialogContentComponent != null)
        {
            DialogContentComponent.Invoke("ChangeBGM", 0.5f);
        }
    }

    SoundProxy SoundProxy
    { 
        get{ return ApplicationFacade.Instance.RetrieveProxy("sound") as SoundProxy;}
    }
}
