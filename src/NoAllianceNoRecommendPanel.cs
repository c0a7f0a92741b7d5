/*
 * Page for a player with no alliance and no recommendation, showing a localized description, a
 * banner and four rows. Join and create presses are raised as events. The create button starts
 * disabled with a warning shown, and OnDialogCreated enables it only from player level 3.
 */
using System;

public class NoAllianceNoRecommendPanel : NoallianceBase{

    public event EventHandler OnJoinAllianceClicked;
    public event EventHandler OnCreateAllianceClicked;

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

    void Awake (){
        base.Awake ();
        SetBtnCreateState (false);
    }

    /// <summary>
    /// The warning label always takes the opposite state of the button, so it shows exactly while
    /// creation is blocked.
    /// </summary>
    public void SetBtnCreateState(bool enabled) {
        btnCreateAlliance.isEnabled = enabled;
        lblWarning.gameObject.SetActive(!enabled);
    }

    // -------------- UI Buttons-----
    public void JoinAlliance() {
        // Raised without a null check, so a listener must be subscribed first.
        OnJoinAllianceClicked(this, EventArgs.Empty);
    }

    public void CreateAlliance() {
        OnCreateAllianceClicked(this, EventArgs.Empty);
    }

    public override void OnDialogCreated() {
        SetBtnCreateState(PlayerProxy.Instance.PlayerVO.level >= 3);
    }

    /// <summary>
    /// The alliance value is not read here; only haveGift changes the text, switching the first row
    /// to the recommend wording.
    /// </summary>
    public override void UpdateAlliance(object vo,bool haveGift = false) {
        lblDesc.text = PrivetorUtilities.DI18n.T("dialogs.alliance.noalliance.desc");
        lblTitle.text = PrivetorUtilities.DI18n.T("dialogs.alliance.noalliance.banner");

        if (haveGift) {
            lblitem0.text = PrivetorUtilities.DI18n.T("dialogs.alliance.noalliance-recommend.row-a");
        } else {
            lblitem0.text = PrivetorUtilities.DI18n.T("dialogs.alliance.noalliance.row-a");
        }
        lblTitle.text = PrivetorUtilities.DI18n.T("dialogs.alliance.noalliance.banner");
        lblitem1.text = PrivetorUtilities.DI18n.T("dialogs.alliance.noalliance.row-b");
        lblitem2.text = PrivetorUtilities.DI18n.T("dialogs.alliance.noalliance.row-c");
        lblitem3.text = PrivetorUtilities.DI18n.T("dialogs.alliance.noalliance.row-d");
    }
}
