/*
 * Adapts the march swap panel to AvA. The attack flow shows the general, dragon and troop pages
 * with no back button. March checks the selection before passing it to the march or troop-saving
 * handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;

public class AvAMarchSwapPanel : MarchSwapPanel
{
	public AvAMarchSwapPanel () : base()
	{
	}

    protected override void CheckTip_Attack()
    {
        nextButtonLabel.text = PrivetorUtilities.DI18n.T("common.next");
        backButton.gameObject.SetActive(false);
    }

    protected override void setPage_Attack()
    {
        AddPageAt(0, "selectGeneralList", selectGeneralList.gameObject);
        AddPageAt(1, "selectDragonList", selectDragonList.gameObject);
        AddPageAt(2, "selectTroopList", selectTroopsList.gameObject);
        backButton.gameObject.SetActive(false);
    }

	protected override void March ()
	{
		// Checks run in order. A custom troop marches at once. Otherwise an empty selection, then
		// a count above the AvA troop limit, each raise a warning. Saving or updating a troop set
		// goes to the saving handler.
		if (UsingCustomTroop) {
			marchHandlerWrapper ();
		} else if (selectTroopsList.TroopsTotal == 0) {
			ConfirmationVO vo = new ConfirmationVO (PrivetorUtilities.DI18n.T ("confirm.no-selected-troops.description"), PrivetorUtilities.DI18n.T ("common.warning"), true, ConfirmationVO.CONFIRM_BIT);
			popupWarningWrapper (vo);
		} else if (selectTroopsList.TroopsTotal > selectTroopsList.GetAVATroopLimit()) {
			ConfirmationVO vo = new ConfirmationVO (PrivetorUtilities.DI18n.T ("confirm.attack-cannot-exceed-maximum.description"), PrivetorUtilities.DI18n.T ("common.warning"), true, ConfirmationVO.CONFIRM_BIT);
			popupWarningWrapper (vo);
		} else if (SelectMarchTypeContent.selected == MarchType.TROOP_SAVING || SelectMarchTypeContent.selected == MarchType.TROOP_UPDATING) {
			troopSavingHandleWrapper ();
		} else {
			// A general with assistants, unless IsNotCapacitateAssistant is set, blocks the march
			// if any assistant is marched or busy in AvA. Assistant ids that resolve to no general
			// are skipped.
			if (selectGeneralList.General != null && !selectGeneralList.General.IsNotCapacitateAssistant) {
				Dictionary<string, object> dic = new Dictionary<string, object> ();
				for (int i = 0; i < selectGeneralList.General.assistantSnap_List.Count; i++) {
					GeneralVO assistant = GeneralProxy.Instance.GetGeneralById (selectGeneralList.General.assistantSnap_List [i]);
					if (assistant == null)
						continue;
					if (assistant.is_marched ||this.IsGeneralBusyInAvA(assistant.id)) {
						dic["notice"] = PrivetorUtilities.DI18n.T("dialogs.general.assistant.button");
						ConfirmationVO vo = new ConfirmationVO (PrivetorUtilities.DI18n.T ("dialogs.notmeettheconditions.popupnotic",dic), PrivetorUtilities.DI18n.T ("common.warning"), true, ConfirmationVO.CONFIRM_BIT);
						popupWarningWrapper (vo);
						return;
					}
				}
			}
			marchHandlerWrapper ();
		}
	}
}
