/*
 * Shows a localized congratulation popup; pressing OK raises OkHandler first, then closes the
 * current dialog through the dialogs proxy.
 */
using UnityEngine;
using PrivetorUtilities;
using System;

public class TroopUngradeBuildingUnLockPopup : MonoBehaviour
{
    public UILabel unlockMessage;
    public UIImageButton btnOK;
    public UILabel okLabel;

    public event EventHandler OkHandler;

    void Awake()
    {
        unlockMessage.text = DI18n.T("popup.troop-upgrade-dialog.congratulation");
        okLabel.text = DI18n.T("common.ok");
    }
    public void OnOKButtonPressed()
    {
        OkHandler(this, EventArgs.Empty);
        (ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).CloseCurrentDialog();
    }
}
