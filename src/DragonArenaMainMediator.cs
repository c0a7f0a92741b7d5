/*
 * Drives the arena list page of the dragon arena dialog. On "dragonArenaDialogOpened" it keeps the
 * dialog and main page, requests the arena list for the dialog's entryPoint, and hooks the
 * dialog's opening transition. The list response either fills the page or, if it is empty, shows a
 * warning and closes the dialog. InitGuidance starts the arena tutorial at most once, after both
 * the opening transition and the list response have happened.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using UnityEngine;
using PrivetorUtilities;

public class DragonArenaMainMediator : Mediator
{
    public new const string NAME = "dragonArenaMainMediator";
    private DragonArenaDialog _dragonArenaDialog;
    private DragonArenaMainPage _mainPage;
    /// <summary>
    /// This is reset on each open and set once the list is shown; it is one of InitGuidance's
    /// gates.
    /// </summary>
    private bool arenaListResponseComplete = false;

    public DragonArenaMainMediator(): base(NAME)
    {
    }

    public override void OnRegister()
    {
        base.OnRegister  ();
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
        notifications.Add("dragonArenaListResponse");
        notifications.Add("dragonArenaEnterResponse");
        return notifications;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "dragonArenaDialogOpened":
                arenaListResponseComplete = false;
                _dragonArenaDialog = (notification.Body as DragonArenaDialog);
                _mainPage = (notification.Body as DragonArenaDialog).mainPage;
                _mainPage.requestEnterArenaHandler = RequestEnterArena;
                DragonArenaProxy.RequestArenaList(_dragonArenaDialog.entryPoint);
                // Guidance is tried both when the transition completes and when the list arrives.
                // Only the later of the two passes every check in InitGuidance.
                Dialog.OpeningComplete += delegate(object sender, EventArgs e)
                {
                    InitGuidance();
                };
                break;
            case "dragonArenaDialogClosed":
                _dragonArenaDialog = null;
                _mainPage = null;
                break;
            case "dragonArenaListResponse":
                {
                    var arenaList = notification.Body as List<DragonArenaProxy.DragonArenaBaseInfoVO>;
                    // An empty list shows a warning, closes the arena dialog, and returns straight
                    // out of HandleNotification.
                    if (arenaList.Count == 0)
                    {
                        ConfirmationVO confirmationVO = new ConfirmationVO(
                            DI18n.T("dragon-arenas.errors.arena-time-out"),
                            DI18n.T("common.warning"), true, 2u, string.Empty, null, null, false, false, string.Empty, null, string.Empty);
                        ApplicationFacade.Instance.SendNotification("showConfirmation", confirmationVO);
                        var dialogProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
                        dialogProxy.CloseDialogByID("DRAGON_ARENA_DIALOG");
                        return;
                    }

                	// _mainPage is null if the dialog closed before the response arrived; the list
                	// is then dropped.
                	if (_mainPage != null)
                    {
                        _mainPage.SetData(PlayerProxy.Instance.PlayerVO.GetItemQuantity("DragonArenaChance"), arenaList);
                        arenaListResponseComplete = true;
                        InitGuidance();
                    }
                    break;
                }
             case "dragonArenaEnterResponse":
                if (_mainPage != null)
                {
                    _mainPage.tvArenas.ReloadData();
                    // After entering, the table is reloaded and the "DragonArenaChance" quantity
                    // is read again.
                    _mainPage.SetData(PlayerProxy.Instance.PlayerVO.GetItemQuantity("DragonArenaChance"));
                }
                break;
            default:
                break;
        }
    }

    private void RequestEnterArena(int arenaid)
    {
        // A buy prompt appears only when all four conditions hold. For example, with times 0, no
        // chance items and rubies_needed 50, the prompt shows "50". Confirming with 30 rubies
        // sends "requestPaymentList", while confirming with 50 or more enters the arena. In every
        // other case, such as times 1, the arena is entered directly.
        if (DragonArenaProxy.ArenaBaseInfos.ContainsKey(arenaid) &&
            DragonArenaProxy.ArenaBaseInfos[arenaid].times <= 0 &&
            PlayerProxy.Instance.PlayerVO.GetItemQuantity("DragonArenaChance") <= 0 &&
            DragonArenaProxy.ArenaBaseInfos[arenaid].rubies_needed > 0)
        {
            ConfirmationVO confirmationVO = new ConfirmationVO(
                DI18n.T("dialogs.arena.fightlist.no-times.tip"),
                DI18n.T("common.warning"), false,
                ConfirmationVO.BUY_BUTTON_BIT,
                DragonArenaProxy.ArenaBaseInfos[arenaid].rubies_needed.ToString(),
                delegate() 
                {
                    if (DragonArenaProxy.ArenaBaseInfos[arenaid].rubies_needed > PlayerProxy.Instance.PlayerVO.rubies)
                    {
                        SendNotification("requestPaymentList");                        
                    }
                    else
                    {
                        this.DragonArenaProxy.RequestEnterArena(arenaid);
                    }
                },
                null,false,false,string.Empty,null,string.Empty
                );
            SendNotification("showConfirmation", confirmationVO);
        }
        else
        {
            DragonArenaProxy.RequestEnterArena(arenaid);
        }
    }

    private BasicDialog Dialog
    {
        get
        {
            // This returns null once the dialog has closed, which makes InitGuidance return early.
            if (_dragonArenaDialog != null)
            {
                return _dragonArenaDialog.Dialog as BasicDialog;
            }
            return null;
        }
    }

    private string GetFinishFteKey()
    {
        return "FinishFteKey";
    }

    private void InitGuidance()
    {
        // All of these must hold: an open dialog, a finished transition, a loaded list, and the
        // proxy reporting that the FTE is needed.
        if (Dialog == null || !Dialog.TransitionComplete || !arenaListResponseComplete || DragonArenaProxy.NeedDragonArenaFTE() == false)
        {
            return;
        }

        string fifFinishKey = GetFinishFteKey();
        int fteFinishStatus = PlayerPrefs.GetInt(fifFinishKey);
        // PlayerPrefs keeps the value 1 under this key, so the tutorial start below runs at most
        // once for that stored value.
        if (fteFinishStatus == 1)
        {
            return; //entry item registered before
        }

        PlayerPrefs.SetInt(fifFinishKey, 1);

        GuidanceProxy guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
        GameObject obj;

        // The enter button of the first arena row and the fight list page's change-formation
        // button are both registered before the "dragonArena" task starts.
        DragonArenaEntryItem cell = _mainPage.tvArenas.CellForRowAtIndexPath(0) as DragonArenaEntryItem;
        obj = cell.sprEnterButton.gameObject;
        guidanceProxy.RegisterDisplayObject(obj, "dragonPVP_enterDefaultArena");

        obj = _dragonArenaDialog.fightlistPage.btnChangeFormation.gameObject; 
        guidanceProxy.RegisterDisplayObject(obj, "dragonPVP_changeFormation");

        guidanceProxy.StartTask("dragonArena", false);
    }
}
