/*
 * No-alliance page that also recommends one alliance. Besides the localized rows and the join,
 * list, create and OK buttons, UpdateAlliance fills a recommendation with that alliance's name,
 * member count and might. Every button press is raised as an event for a listener. Creating stays
 * blocked until OnDialogCreated finds player level 3 or higher, and the warning label shows while
 * it is blocked.
 */
using System;
using PrivetorUtilities;

public class NoAlliancePanel : NoallianceBase {
    public event EventHandler OnJoinAllianceClicked;
    public event EventHandler OnAllianceListClicked;
    public event EventHandler OnCreateAllianceClicked;
    public event EventHandler OKHandler;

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

    public UILabel lblRecommendBanner;
    public UILabel lblRecommendName;
    public UILabel lblRecommendPower;
    public UILabel lblJoin;
    public UIImageButton btnRecommend;

    void Awake() {
        base.Awake();
        SetBtnCreateState(false);
    }

    public void SetBtnCreateState(bool enabled) {
        btnCreateAlliance.isEnabled = enabled;
        lblWarning.gameObject.SetActive(!enabled);
    }

    // -------------- UI Buttons-----
    public void JoinAlliance() {
        OnJoinAllianceClicked(this, EventArgs.Empty);
    }

    public void CreateAlliance() {
        OnCreateAllianceClicked(this, EventArgs.Empty);
    }

    public void OnOK() {
        OKHandler(this, EventArgs.Empty);
    }

    public void AllianceList(){
        OnAllianceListClicked(this, EventArgs.Empty);
    }

    public override void OnDialogCreated() {
        SetBtnCreateState(PlayerProxy.Instance.PlayerVO.level >= 3);
    }


    public override void UpdateAlliance(object vo,bool haveGift = false) {
        // A null or non-alliance value leaves data null, which disables the recommend button and
        // blanks its labels.
        AllianceVO data = vo as AllianceVO;
        // haveGift only switches the first row to the recommend wording.
        if (haveGift) {
            lblitem0.text = PrivetorUtilities.DI18n.T("dialogs.alliance.noalliance-recommend.row-a");
        } else {
            lblitem0.text = PrivetorUtilities.DI18n.T("dialogs.alliance.noalliance.row-a");
        }
        lblTitle.text = PrivetorUtilities.DI18n.T("dialogs.alliance.noalliance.banner");
        lblitem1.text = PrivetorUtilities.DI18n.T("dialogs.alliance.noalliance.row-b");
        lblitem2.text = PrivetorUtilities.DI18n.T("dialogs.alliance.noalliance.row-c");
        lblitem3.text = PrivetorUtilities.DI18n.T("dialogs.alliance.noalliance.row-d");
        // The OK button is hidden on every update.
        btnOK.gameObject.SetActive(false);

        lblRecommendBanner.text = PrivetorUtilities.DI18n.T("dialogs.alliance.noalliance-recommend.banner");
        lblJoin.text = PrivetorUtilities.DI18n.T("dialogs.alliance.joinalliance");
        if (data != null) {
            btnRecommend.isEnabled = true;
            lblRecommendName.text = data.name;
            // NGUI reads [ff6400] as a colour tag, so the text from the might value onward is
            // drawn in that colour.
            lblRecommendPower.text = data.member_count + " " +
                PrivetorUtilities.DI18n.T("dialogs.alliance.members") + " / " + 
                "[ff6400]" + Utils.FormattedNumber(data.might) + " " + 
                DI18n.T("common.power");
        } else {
            btnRecommend.isEnabled = false;
            lblRecommendName.text = string.Empty;
            lblRecommendPower.text = string.Empty;
        }
    }
}
