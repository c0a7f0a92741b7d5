/*
 * Mediates the soul ware dialog. On creation it wires the click callbacks and fills the dialog
 * from SoulProxy's ware list and piece quantity, and it refills in the same way on each
 * "soul_update_ware" notification. A soul click opens the item popup for manual upgrade, and a
 * piece click opens a jump popup whose confirmation closes this dialog and moves to the alliance
 * grotto.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;
using PrivetorUtilities;

public class SoulWareMediator : DialogMediator<SoulWareDialog>
{
    public const string NAME = "soulwaremediator";

    public SoulWareMediator()
        : base(NAME, "soul_dialog")
    {

    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // Callbacks are assigned before SetData so that cells created during the fill forward
        // their clicks.
        DialogContentComponent.onClickSoulItem = OnClickSoulItem;
        DialogContentComponent.onClickSoulPiece = OnClickSoulPiece;
        DialogContentComponent.SetData(SoulProxy.Instance.WareSoulList,SoulProxy.Instance.SoulPieceQuantity);
    }

    public override IList<string> ListNotificationInterests()
    {
        var list = base.ListNotificationInterests();
        // Extends the base interests so ware changes trigger the refresh below.
        list.Add("soul_update_ware");
        return list;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "soul_update_ware":
                DialogContentComponent.SetData(SoulProxy.Instance.WareSoulList, SoulProxy.Instance.SoulPieceQuantity);
                break;
        }
    }

    private void OnClickSoulItem(uint soul)
    {
        var requestVO = new SoulProxy.RequestVO();
        // Marks the request as a manual upgrade not tied to any slot.
        requestVO.slot = -1;//for upgrade we need slot if slot is -1 means manual upgrade.
        requestVO.soul = soul;
        DialogsProxy.OpenDialog("soul_item_popu", requestVO);
    }

    private void SoulPieceOnclick()
    {
        DialogsProxy.CloseDialogByID("soul_dialog");
        GrottoProxy.JumpToAllianceGrotto(3);
    }

    private void OnClickSoulPiece(uint quantity)
    {
        var vo = new ItemOnclickGotoVO();
        vo.type = "SoulPiece";
        vo.quanlity = quantity;
        // The confirm action runs only if the jump popup is confirmed.
        vo.confirmHander = SoulPieceOnclick;
        DialogsProxy.OpenDialog("itemJumpPop", vo);
    }
}
