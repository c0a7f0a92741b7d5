/*
 * PvP info page with the same join, create and OK buttons as the no-alliance pages, each press
 * raised as an event without a null check. The create button starts disabled with its warning
 * showing. Nothing in this class re-enables it, so a caller must use SetBtnCreateState(true).
 */
using System;
using PrivetorUtilities;

public class PvPInfoPanel : BasicUIPage {
    public event EventHandler OnJoinAllianceClicked;
    public event EventHandler OnCreateAllianceClicked;
    public event EventHandler OKHandler;

    public UILabel lblDesc;
    public UILabel lblTitle;
    public UILabel lblitem0;
    public UILabel lblitem1;
    public UILabel lblitem2;
    public UILabel lblitem3;
    public UILabel joinAllianceLabel;
    public UILabel createAllianceLabel;

    public UIImageButton btnJoinAlliance;
    public UIImageButton btnCreateAlliance;
    public UILabel lblWarning;
    public UnityEngine.GameObject buttonGroup;
    public UIImageButton btnOK;
    public UILabel lblOK;

    void Awake() {
        base.Awake();
        SetBtnCreateState(false);
    }

    /// <summary>
    /// Keeps the warning visible exactly while creation is disabled.
    /// </summary>
    public void SetBtnCreateState(bool enabled) {
        btnCreateAlliance.isEnabled = enabled;
        lblWarning.gameObject.SetActive(!enabled);
    }

    public void JoinAlliance() {
        OnJoinAllianceClicked(this, EventArgs.Empty);
    }

    public void CreateAlliance() {
        OnCreateAllianceClicked(this, EventArgs.Empty);
    }

    public void OnOK() {
        OKHandler(this, EventArgs.Empty);
    }
}
