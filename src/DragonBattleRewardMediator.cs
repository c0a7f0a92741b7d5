/*
 * Shows the reward dialog for a dragon arena battle response, which the battle response dialog
 * opens when no matches remain. It passes the request's response value to the dialog and wires the
 * dialog's next button, which closes this dialog and broadcasts DragonArenaBattleRewardNext.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class DragonBattleRewardMediator : DialogMediator<DragonBattleRewardDialog>
{
    public const string NAME = "dragonBattleRewardDialog";
    private DragonBattleRewardDialog _dlg;
    private DragonArenaProxy.DragonArenaBattleResponseVO _vo;

    public DragonBattleRewardMediator() : base(NAME, DialogsProxy.DRAGON_BATTLEREWARD_DIALOG)
    {
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        _dlg = DialogContentComponent;
        // The next handler is assigned before SetData, and SetData receives null if Data is not a
        // battle response.
        _dlg.nextHandler = OnNext;

        _vo = request.Data as DragonArenaProxy.DragonArenaBattleResponseVO;

        _dlg.SetData(_vo);
    }

    protected override void OnDialogClosed(DialogVO dialog)
    {
        base.OnDialogClosed(dialog);
        _dlg = null;
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> _list = base.ListNotificationInterests();
        return _list;
    }

    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);
    }

    private void OnNext()
    {
        DialogsProxy dp = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        // The close request is made before the notification is sent.
        dp.CloseDialogByID(DialogsProxy.DRAGON_BATTLEREWARD_DIALOG);

        ApplicationFacade.Instance.SendNotification("DragonArenaBattleRewardNext");
    }
}
