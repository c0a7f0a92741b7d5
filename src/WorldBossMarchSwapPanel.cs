/*
 * A world boss version of the march setup panel. It fixes the attack flow to three pages (general,
 * dragon, troops) and hides the back button. It also adds checks before passing control to the
 * base class's march or troop-saving handlers. March runs its checks in a fixed order and stops at
 * the first one that fails, showing a warning popup instead of marching.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBossMarchSwapPanel : MarchSwapPanel
{
    /// <summary>
    /// Replaces the base attack tip setup: the next button gets the common next label and the back
    /// button stays hidden, matching setPage_Attack.
    /// </summary>
    protected override void CheckTip_Attack()
    {
        nextButtonLabel.text = PrivetorUtilities.DI18n.T("common.next");
        backButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Page indices 0 to 2 fix the step order: the general comes first, then the dragon, then the
    /// troops.
    /// </summary>
    protected override void setPage_Attack()
    {
        AddPageAt(0, "selectGeneralList", selectGeneralList.gameObject);
        AddPageAt(1, "selectDragonList", selectDragonList.gameObject);
        AddPageAt(2, "selectTroopList", selectTroopsList.gameObject);
        backButton.gameObject.SetActive(false);
    }

    protected override void March()
    {
        // A custom troop setup skips every check below and marches at once.
        if (UsingCustomTroop)
        {
            marchHandlerWrapper();
        }
        else if (selectTroopsList.TroopsTotal == 0)
        {
            ConfirmationVO confirmKillVo = new ConfirmationVO(PrivetorUtilities.DI18n.T("confirm.no-selected-troops.description"), PrivetorUtilities.DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT, string.Empty, null, null, false, false, string.Empty, null, string.Empty);
            popupWarningWrapper(confirmKillVo);
        }
        else if (selectTroopsList.TroopsTotal > CityProxy.instance.Get_MarchMaxTroops(selectTroopsList.General))
        {
            ConfirmationVO confirmKillVo2 = new ConfirmationVO(PrivetorUtilities.DI18n.T("confirm.attack-cannot-exceed-maximum.description"), PrivetorUtilities.DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT, string.Empty, null, null, false, false, string.Empty, null, string.Empty);
            popupWarningWrapper(confirmKillVo2);
        }
        else if (SelectMarchTypeContent.selected == MarchType.TROOP_SAVING || SelectMarchTypeContent.selected == MarchType.TROOP_UPDATING)
        {
            troopSavingHandleWrapper();
        }
        else
        {
            // Assistants are checked only when a general is selected and its
            // IsNotCapacitateAssistant flag is false.
            if (selectGeneralList.General != null && !selectGeneralList.General.IsNotCapacitateAssistant)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                for (int i = 0; i < selectGeneralList.General.assistantSnap_List.Count; i++)
                {
                    GeneralVO generalById = GeneralProxy.Instance.GetGeneralById(selectGeneralList.General.assistantSnap_List[i]);
                    // An assistant id that no longer resolves to a general is ignored rather than
                    // blocking the march.
                    if (generalById == null)
                    {
                        continue;
                    }
                    // A single assistant that is already marching or busy in AvA is enough to show
                    // the warning and abort the whole march.
                    if (generalById.is_marched || IsGeneralBusyInAvA(generalById.id))
                    {
                        dictionary["notice"] = PrivetorUtilities.DI18n.T("dialogs.general.assistant.button");
                        ConfirmationVO confirmKillVo3 = new ConfirmationVO(PrivetorUtilities.DI18n.T("dialogs.notmeettheconditions.popupnotic", dictionary), PrivetorUtilities.DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT, string.Empty, null, null, false, false, string.Empty, null, string.Empty);
                        popupWarningWrapper(confirmKillVo3);
                        return;
                    }
                }
            }
            marchHandlerWrapper();
        }
    }
}
