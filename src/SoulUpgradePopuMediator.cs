/*
 * Mediates the soul upgrade popup. On creation it reads the soul and slot from the request, builds
 * the next-level soul, and sets up the popup in composite mode when the slot is -1 or in auto mode
 * for that slot otherwise. It then wires the popup callbacks: each upgrade asks SoulProxy to
 * perform it, and in the completion callback closes the popup and shows a toast comparing the
 * state captured before the request with the state after it.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;
using PrivetorUtilities;
using System.Collections;

public class SoulUpgradePopuMediator : DialogMediator<SoulUpgradePopu>
{
    public const string NAME = "soulupgradepopumediator";
    

    public SoulUpgradePopuMediator()
        : base(NAME, "soul_upgrade_popu")
    {

    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        var vo = request.Data as SoulProxy.RequestVO;
        uint soul = vo.soul;
        uint curType = 0;
        uint curLv = 0;
        SoulProxy.ParseTypeAndLevel(soul, out curType, out curLv);
        // The target is the same type one level higher; type 2 level 3 gives CreateSoul(2, 4).
        uint targetSoul = SoulProxy.CreateSoul(curType, curLv + 1);
        if (vo.slot == -1)//composite
        {
            long totalCount = SoulProxy.Instance.GetSoulCountInWare(soul);
            // Integer division makes three souls per composite: 10 in the ware allow 3 composites,
            // with 1 left over, and 2 allow none.
            DialogContentComponent.SetUpgradeData(vo.soul, targetSoul,totalCount/3);
        }
        else//auto upgrade
        {
            DialogContentComponent.SetAutoUpgradeData(vo.slot, vo.soul, targetSoul, SoulProxy.Instance.GetSoulsFromWareForAutoComposite(targetSoul));
        }
        DialogContentComponent.onAutoUpgrade = OnAutoUpgrade;
        DialogContentComponent.onUpgrade = OnUpgrade;
        DialogContentComponent.onCancel = OnCancel;
    }

    public override IList<string> ListNotificationInterests()
    {
        return base.ListNotificationInterests();
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
    }

    private void OnAutoUpgrade(int slot)
    {
		// The old state is captured before the request so the toast can compare it with the slot's
		// soul after completion.
		SoulProxy.SoulState oldState = new SoulProxy.SoulState(slot, SoulProxy.Instance.GetSoul(slot));
        SoulProxy.Instance.AutoUpdateSoul(slot, obj =>
        {
			OnCancel();
			// The completion object carries the slot number, which is used to read the new soul
			// and to notify listeners.
			int theSlot = (int)obj;
			SoulProxy.SoulState newState = new SoulProxy.SoulState(theSlot, SoulProxy.Instance.GetSoul(theSlot));
			SoulProxy.Instance.HandleToast(oldState, newState);
            SendNotification("soul_update_slot_soul", theSlot);
        });
    }

    private void OnUpgrade(uint targetSoul, long num)
    {
		// Manual upgrades are not tied to a slot, so both states use -1, and the new soul is
		// derived locally as the same type one level higher.
		SoulProxy.SoulState oldState = new SoulProxy.SoulState(-1, targetSoul);
        SoulProxy.Instance.ManuUpdateSoul(targetSoul, num, obj =>
        {
			OnCancel();
			uint curType = SoulProxy.GetSoulType(targetSoul);
            uint curLv = SoulProxy.GetSoulLevel(targetSoul);
			uint newSoul = SoulProxy.CreateSoul(curType, curLv + 1);
			SoulProxy.SoulState newState = new SoulProxy.SoulState(-1, newSoul);
			SoulProxy.Instance.HandleToast(oldState, newState);
        });
    }

    private void OnCancel()
    {
        DialogsProxy.CloseDialogByID("soul_upgrade_popu");
    }
}
