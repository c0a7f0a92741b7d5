/*
 * Shows the outcome of a dragon arena battle. On creation it hides the dialog body, plays a win or
 * lose animation with matching music, and shows the body only when that animation finishes. The
 * response value from the open request is kept for the replay and next buttons. Each button closes
 * this dialog by ID, then replay broadcasts a notification carrying the response, and next either
 * opens the reward dialog or broadcasts a next-battle notification.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class DragonBattleResponseMediator : DialogMediator<DragonBattleResponseDialog>
{
    public const string NAME = "dragonBattleResponseDialog";
    private DragonBattleResponseDialog _dlg;
    private DragonArenaProxy.DragonArenaBattleResponseVO _vo;

    public DragonBattleResponseMediator() : base(NAME, DialogsProxy.DRAGON_BATTLERESPONSE_DIALOG)
    {
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        _dlg = DialogContentComponent;
        // The body stays hidden until AnimCompleteHandler runs, so the animation plays first.
        _dlg.dialogBody.SetActive(false);

        // Data must be a DragonArenaBattleResponseVO, because the lines below use _vo without a
        // null check.
        _vo = request.Data as DragonArenaProxy.DragonArenaBattleResponseVO;

        // Both animations share one completion handler, whichever one plays.
        _dlg.winAnim.completeHandler = AnimCompleteHandler;
        _dlg.loseAnim.completeHandler = AnimCompleteHandler;

        _dlg.ShowAnimation(_vo.result.battle_result.win);

        // A win gives "BGM/victory" and a loss gives "BGM/defeat".
        string bgm = "BGM/" + (_vo.result.battle_result.win ? "victory" : "defeat");
        SoundManager.Instance.PlaySound(bgm, null, 0, false);

        _dlg.nextHandler = OnNext;
        _dlg.replayHandler = OnReplay;

        _dlg.SetData(_vo);
    }

    protected override void OnDialogClosed(DialogVO dialog)
    {
        base.OnDialogClosed(dialog);
        _dlg = null;
    }

    private void AnimCompleteHandler()
    {
        _dlg.animMask.gameObject.SetActive(false);
        _dlg.dialogBody.SetActive(true);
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

    private void OnReplay()
    {
        DialogsProxy dp = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dp.CloseDialogByID(DialogsProxy.DRAGON_BATTLERESPONSE_DIALOG);
        ApplicationFacade.Instance.SendNotification("DragonArenaBattleReplay", _vo);
    }

    private void OnNext()
    {
        DialogsProxy dp = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dp.CloseDialogByID(DialogsProxy.DRAGON_BATTLERESPONSE_DIALOG);
        // When match_left is 0, the reward dialog opens with the same response; any other value,
        // such as 2, sends DragonArenaBattleNext instead.
        if (_vo.result.battle_result.match_left == 0)
        {
            dp.OpenDialog(DialogsProxy.DRAGON_BATTLEREWARD_DIALOG, _vo, false);
        }
        else
        {
            ApplicationFacade.Instance.SendNotification("DragonArenaBattleNext");
        }
    }
}
