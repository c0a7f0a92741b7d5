/*
 * Drives the hospital dialog, which is also opened under the alliance hospital name. On creation
 * it fills the troops page with the hospital proxy's data and with the current city and player. It
 * then wires the page's recover, instant-recover, dismiss and speedup events to proxy calls or to
 * other dialogs. Each recover or dismiss request carries the shared onRequestComplete callback,
 * which pushes the hospital data again and reopens the troops list when the proxy finishes. After
 * that, notifications keep the page current: heartbeats refresh city and player data, and city
 * updates and finished recovery jobs refresh the hospital data.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class HospitalDialogMediator : DialogMediator<HospitalDialog>
{
    #region Member Variables

    public const string NAME = "hospitalDialog";
    public const string HOSPITAL_DIALOG = "hospitalDialog";

    #endregion // Member Variables

    #region PureMVC Mediator

    /// <summary>
    /// Registers under NAME and listens for two dialog names, so a request for either the hospital
    /// or the alliance hospital dialog opens this same mediator.
    /// </summary>
    public HospitalDialogMediator() : base(NAME, new string[] { HOSPITAL_DIALOG, "allianceHospitalDialog" })
    {
    }

    /// <summary>
    /// List all notifications this Mediator is interested in.
    /// <P>
    /// Automatically called by the framework when the mediator
    /// is registered with the view.</P>
    /// </summary>
    /// <returns>
    /// an IList of notification names</returns>
    public override IList<string> ListNotificationInterests()
    {
        // Extends the base dialog interests instead of replacing them, so the base class still
        // receives the notifications it needs for dialog handling.
        IList<string> notifications = base.ListNotificationInterests();

        notifications.Add(MsgListUtil.HeartBeatCmd);
        notifications.Add(MsgListUtil.JOB_COMPLETED);
        notifications.Add(MsgListUtil.CITY_UPDATED);

        return notifications;
    }

    #endregion

    #region Convenience Accessors

    /// <summary>
    /// Looked up from the facade on every access rather than cached, so each use reaches whatever
    /// proxy is registered under that name at the time.
    /// </summary>
    private HospitalProxy HospitalProxy
    {
        get
        {
            return (HospitalProxy)Facade.RetrieveProxy(HospitalProxy.NAME);
        }
    }

    private HospitalVO HospitalData
    {
        get
        {
            return HospitalProxy.HospitalData;
        }
    }

    private HospitalTroopsPage TroopsPage
    {
        get
        {
            return DialogContentComponent.TroopsPage;
        }
    }

    private PlayerProxy PlayerProxy
    {
        get
        {
            return (PlayerProxy)Facade.RetrieveProxy(PlayerProxy.NAME);
        }
    }

    #endregion

    /// <summary>
    /// Handles all notifications this Mediator is interested in.
    /// <P>
    /// Called by the framework when a notification is sent that this mediator expressed an interest in when registered (see ListNotificationInterests).</P>
    /// </summary>
    /// <param name="notification">the INotification to handle</param>
    public override void HandleDialogNotification(INotification notification)
    {
        // The base class handles its own notifications first; the switch below only adds
        // hospital-specific reactions.
        base.HandleDialogNotification(notification);

        switch (notification.Name)
        {
            // A heartbeat pushes only city and player data to the page; the hospital data is left
            // as it is.
            case MsgListUtil.HeartBeatCmd:
            {
                RefreshTroopsPage();
            }
            break;

            case MsgListUtil.JOB_COMPLETED:
            {
                JobVO job = notification.Body as JobVO;
                // Only jobs on the recover-units queue trigger a data refresh; completions on
                // other queues leave the dialog untouched.
                if (job.queue == DataConstUtil.RECOVER_UNITS)
                {
                    RefreshDialogData();
                }
            }
            break;

            case MsgListUtil.CITY_UPDATED:
            {
                RefreshDialogData();
            }
            break;
        }
    }



    /// <summary>
    /// Sends the unmet requirements under "res" and a null "items" entry; the false flag is handed
    /// to OpenDialog unchanged.
    /// </summary>
    private void OpenQuickshop(RequirementsVO nextLevelRequirements)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["res"] = nextLevelRequirements;
        data["items"] = null;
        this.DialogsProxy.OpenDialog(QuickShopDialogMediator.NAME, data, false);
    }

    /// <summary>
    /// Executes the command immediately upon dialog creation.
    /// </summary>
    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        // set initial data
        RefreshDialogData();
        RefreshTroopsPage();
        // Shared by the recover, instant recover and dismiss handlers; passing true makes the
        // refresh also reopen the troops list once the proxy call completes.
        Action onRequestComplete =
            () =>
        {
            RefreshDialogData(true);
        };
        // event handlers
        TroopsPage.RecoverTroopsRequested +=
            (sender, e) =>
        {
            HospitalVO.HospitalTroopVO troopData = e.TroopData;
            RequirementsVO nextLevelRequirements = troopData.Requirements;

            // A normal recovery needs the player to meet the troop's requirements; if they fall
            // short, no request is sent and the quick shop opens with those requirements instead.
            // Every available unit of that type is recovered in one call.
            if (this.PlayerProxy.checkRequirement(nextLevelRequirements))
            {
                this.HospitalProxy.RecoverTroops(troopData.Manifest.type, troopData.NumAvailable, onRequestComplete, false);
            }
            else
            {
                // popup quickshop
                OpenQuickshop(nextLevelRequirements);
            }
        };

        TroopsPage.InstantRecoverTroopsRequested +=
            (sender, e) =>
        {
            HospitalVO.HospitalTroopVO troopData = e.TroopData;
            // Instant recovery skips the requirement check entirely and passes true as the last
            // RecoverTroops argument.
            this.HospitalProxy.RecoverTroops(troopData.Manifest.type, troopData.NumAvailable, onRequestComplete, true);
        };

        TroopsPage.DismissTroopsRequested +=
            (sender, e) =>
        {
            // The dismissal is sent only from this confirm callback, so cancelling the popup sends
            // nothing to the proxy.
            ConfirmationVO.ConfirmCallback OnConfirm =
                delegate
                {
                    HospitalVO.HospitalTroopVO troopData = e.TroopData;
                    this.HospitalProxy.DismissTroops(troopData.Manifest.type, troopData.NumAvailable, onRequestComplete);
                };

            // The popup offers both confirm and cancel buttons, built from the CONFIRM_BIT and
            // CANCEL_BIT flags.
            ConfirmationVO confirmationVo = new ConfirmationVO(
                PrivetorUtilities.DI18n.T("dialogs.dismiss-troops.description"),
                PrivetorUtilities.DI18n.T("dialogs.title.dismiss-troops"),
                true,
                ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
                PrivetorUtilities.DI18n.T("common.confirm"),
                OnConfirm);

            SendNotification(MsgListUtil.CmdShowConfirmation, confirmationVo);
        };

        TroopsPage.RecoverJobSpeedupRequested +=
            (sender, e) =>
        {
            DialogsProxy dp = (DialogsProxy)Facade.RetrieveProxy(DialogsProxy.NAME);
            dp.OpenDialog(JobSpeedupDialogMediator.NAME, e.job);
        };

        // A BuildingVO with jumpTab set opens straight on the troops page; clearing the flag means
        // a later open with the same object starts on the default page.
        BuildingVO data = request.Data as BuildingVO;
        if (data != null && data.jumpTab)
        {
            DialogContentComponent.TabPanel.OpenPage(HospitalDialog.TROOPS_PAGE);
            data.jumpTab = false;
        }
    }

    #region UI Updates

    /// <summary>
    /// Copies the proxy's current hospital data into the troops page; openTroopsList additionally
    /// reopens the list, which happens after a recover or dismiss completes.
    /// </summary>
    private void RefreshDialogData(bool openTroopsList = false)
    {
        TroopsPage.HospitalData = HospitalData;

        if (openTroopsList)
        {
            TroopsPage.OpenTroopsList();
        }
    }

    /// <summary>
    /// Fetches city and player fresh from their proxies on each call and hands both to the page
    /// together.
    /// </summary>
    private void RefreshTroopsPage()
    {
        CityProxy cp = (CityProxy)Facade.RetrieveProxy(CityProxy.NAME);
        CityDetail city = cp.City;

        PlayerProxy pp = (PlayerProxy)Facade.RetrieveProxy(PlayerProxy.NAME);
        PlayerVO player = pp.PlayerVO;
        TroopsPage.UpdateData(city, player);
    }
    #endregion
}
