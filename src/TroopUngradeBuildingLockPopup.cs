/*
 * Fills the popup's message, OK label and troop name with localized text on Awake, building the
 * name key from the lowercased MINOTAUR constant; OK closes the current dialog through the dialogs
 * proxy.
 */
using UnityEngine;
using PrivetorUtilities;
using System;

public class TroopUngradeBuildingLockPopup : MonoBehaviour
{
    public UILabel unlockMessage;
    public UITexture troopTexture;
    public UILabel troopName;
    public UIImageButton btnOK;
    public UILabel okLabel;

    void Awake()
    {
        unlockMessage.text = DI18n.T("popup.troop-upgrade-dialog.needunlock");
        okLabel.text = DI18n.T("common.ok");
        troopName.text = DI18n.T("troops." + TroopConstants.MINOTAUR.ToLower() + ".name");
    }
    public void OnOKButtonPressed()
    {
        (ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).CloseCurrentDialog();
    }
}
