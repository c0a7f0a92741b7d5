/*
 * Mediates a dialog with two actions: one only closes it, the other closes it and then opens the
 * dragon keep dialog. On creation it caches the dialog component and subscribes its goKeep and
 * closeDialog events; on close it drops the cached reference.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class DragonArenaRequirementMediator : DialogMediator<DragonArenaRequirementDialog>
{
    public new const string NAME = "dragonArenaRequirementMediator";
    private DragonArenaRequirementDialog _dlg;

    public DragonArenaRequirementMediator() : base(NAME, DialogsProxy.DRAGON_ARENA_REQUIREMENT_DIALOG)
    {
    }

    public override void OnRegister()
    {
        base.OnRegister();
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> _list = base.ListNotificationInterests();
        return _list;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        _dlg = DialogContentComponent;
        // Handlers are subscribed on each creation, on the component fetched just above.
        _dlg.goKeep += DragonKeep;
        _dlg.closeDialog += CloseDialog;
    }

    protected override void OnDialogClosed(DialogVO dialog)
    {
        base.OnDialogClosed(dialog);
        _dlg = null;
    }

    private void DragonKeep()
    {
        // The current dialog is closed first, then the entry value is recorded and the keep dialog
        // opened.
        CloseCurrentDialog();
        DragonFeedProxy.CurrentEnterDragonFeedBI = 2;
        DragonKeepProxy.Instance.OpenDragonKeepDialog("GreatDragon", 0);
    }

    private void CloseDialog()
    {
        CloseCurrentDialog();
    }
}
