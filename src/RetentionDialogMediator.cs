/*
 * Drives the retention reward dialog. On creation and on each heartBeatCmd it reads the current
 * retention from ApplicationVO, and refills the content only when the retention's name changes.
 * Claiming is enabled only between claim_after and claim_before, both counted from the player's
 * install timestamp. When no retention is current, the dialog closes if it is the one open. A
 * claim goes through PlayerProxy, and its callback closes the dialog and shows a toast.
 */
using PrivetorUtilities;
using PureMVC.Interfaces;
using System;
using System.Collections.Generic;

public class RetentionDialogMediator : DialogMediator<RetentionDialog>
{
    public new const string NAME = "RetentionDialogMediator";

    private Retention curRetention;

    public RetentionDialogMediator() : base(NAME, "retention_dialog")
    {
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // Cleared so that HandleUpdate sees the retention as new and calls SetData on every
        // creation.
        curRetention = null;
        HandleUpdate();
    }

    public override IList<string> ListNotificationInterests()
    {
        var ret = base.ListNotificationInterests();
        ret.Add("heartBeatCmd");
        return ret;
    }

    public override void HandleDialogNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "heartBeatCmd":
                HandleUpdate();
                break;
        }
    }

    /// <summary>
    /// Does nothing when no retention is current.
    /// </summary>
    private void HandleRetentionClaim()
    {
        if (curRetention != null)
        {
            PlayerProxy.Instance.ClaimRetention(curRetention.name, () =>
            {
                var dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
                dialogProxy.CloseCurrentDialog();

                var toasterProxy = Facade.RetrieveProxy("toaster") as ToasterProxy;
                toasterProxy.ShowMessage(DI18n.T("items.chest.toaster-use"), "toaster_i");
            });
        }
    }

    private void HandleUpdate()
    {
        var lastRetention = curRetention;
        curRetention = ApplicationVO.CurRetention;

        if (curRetention != null)
        {
            // SetData runs only when the retention changes, so heartbeats update just the time
            // label and the button.
            if (lastRetention == null || lastRetention.name != curRetention.name)
                SetData(curRetention);

            // Both bounds are offsets from install time. With installed 1000, claim_after 3600 and
            // claim_before 7200, the window is [4600, 8200). At server time 4000 the label shows
            // 600 remaining; at 8200 or later the label is empty, and in both cases the button is
            // disabled.
            var startTime = curRetention.claim_after + PlayerProxy.Instance.PlayerVO.installed_timestamp;
            var expireTime = curRetention.claim_before + PlayerProxy.Instance.PlayerVO.installed_timestamp;
            var serverTime = ApplicationVO.CurrentServerTime;

            var isReady = (serverTime >= startTime && serverTime < expireTime);

            if (!isReady)
            {
                DialogContentComponent.lblTime.text = serverTime < startTime
                    ? DI18n.T("common.timeremaining") + ": [B31E00]" + StringFormatter.FormatTime6(startTime - serverTime)
                    : String.Empty;
                DialogContentComponent.btnClaim.isEnabled = false;
            }
            else
            {
                DialogContentComponent.lblTime.text = String.Empty;
                DialogContentComponent.btnClaim.isEnabled = true;
            }
        }
        else
        {

            var dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
            if (dialogProxy.CurrentOpenedDialogID == "retention_dialog")
                dialogProxy.CloseCurrentDialog();
        }
    }

    /// <summary>
    /// Sets the title and description from localization keys; the description gets the local time
    /// at which the reward unlocks. Assigning OnClaimClicked replaces any earlier handler rather
    /// than adding one.
    /// </summary>
    private void SetData(Retention retention)
    {
        (Dialog as PopupDialog).Title = DI18n.T("dialogs.title." + retention.name);

        var attch = new Dictionary<string, object>();
        attch.Add("time", ApplicationVO.ConvertToLocalTime(PlayerProxy.Instance.PlayerVO.installed_timestamp + retention.claim_after).FromUnixTime());
        var desc = DI18n.T("dialogs.retention.desc", attch);

        DialogContentComponent.SetItems(retention.items);
        DialogContentComponent.lblDesc.text = desc;

        DialogContentComponent.OnClaimClicked = HandleRetentionClaim;
    }
}
