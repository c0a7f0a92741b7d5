/*
 * Shows one alliance member's details and the actions the viewing player may take on them. InitUI
 * blanks the value labels and writes the localized captions. SetData stores the member and fills
 * in the values. It also moves the rank icon beside the name and picks which action buttons show
 * and which are enabled, based on the viewer's and the member's alliance roles. The six action
 * methods each raise their matching event with the member stored by the last SetData call.
 */
using System;
using UnityEngine;
using PrivetorUtilities;


public class AllianceMemberDetailsInfo : BasicUIPage
{
    #region UI Properties

    public UILabel lblLastOnline;
    public UILabel lblLevel;
    public UILabel lblPower;
    public UILabel lblAlliance;
    public UILabel lblAlliancePosition;
    public UILabel lblBasicInfo;
    public UILabel lblAllianceInfo;

    public UILabel txtName;
    public UISprite rankIco;
    public UILabel txtCoordinate;
    public UILabel txtLastOnline;
    public UILabel txtLevel;
    public UILabel txtPower;
    public UILabel txtAlliance;
    public UILabel txtAlliancePosition;

    public UIImageButton btnSendMsg;
    public UIImageButton btnSupport;
    public UIImageButton btnRefince;
    public UIImageButton btnPromote;
    public UIImageButton btnDemote;
    public UIImageButton btnRemove;

    public event EventHandler OnDemoteMemberHandler;

    public event EventHandler OnPromoteMemberHandler;

    public event EventHandler OnRemoveMemberHandler;

    public event EventHandler OnSendMsgMemberHandler;

    public event EventHandler OnSupportMemberHandler;

    public event EventHandler OnRefinceMemberHandler;
    #endregion

    /// <summary>
    /// Set only by SetData and passed unchanged to every event this page raises; it stays null
    /// until SetData has run.
    /// </summary>
    private AllianceMemberVO member;

    /// <summary>
    /// Blanks the member values so no earlier member's text remains, and writes every caption. Each
    /// button's caption goes to the first UILabel found under that button.
    /// </summary>
    public void InitUI()
    {
        this.txtName.text = string.Empty;
        this.txtCoordinate.text = string.Empty;
        this.txtPower.text = string.Empty;
        this.txtLevel.text = string.Empty;
        this.txtLastOnline.text = string.Empty;
        this.txtAlliance.text = string.Empty;
        this.txtAlliancePosition.text = string.Empty;

        lblBasicInfo.text = DI18n.T("common.basicinfo");
        lblPower.text = DI18n.T("common.power");
        lblLevel.text = DI18n.T("common.level");
        lblLastOnline.text = DI18n.T("common.lastonline");
        lblAllianceInfo.text = DI18n.T("dialogs.alliance.alliance-info");
        lblAlliance.text = DI18n.T("common.alliancename");
        lblAlliancePosition.text = DI18n.T("sort.alliance.position");
        btnSendMsg.GetComponentInChildren<UILabel>().text = DI18n.T("dialogs.title.alliance-send-message");
        btnSupport.GetComponentInChildren<UILabel>().text = DI18n.T("dialogs.alliance.member-support");
        btnPromote.GetComponentInChildren<UILabel>().text = DI18n.T("dialogs.alliance.member-promote");
        btnRefince.GetComponentInChildren<UILabel>().text = DI18n.T("common.reinforce");
        btnDemote.GetComponentInChildren<UILabel>().text = DI18n.T("dialogs.alliance.member-demote");
        btnRemove.GetComponentInChildren<UILabel>().text = DI18n.T("dialogs.alliance.member-remove");
    }
    public void SetData(AllianceMemberVO memberVO)
    {
        this.member = memberVO;
        this.txtName.text = this.member.name;

        //计算名称合适的位置
        this.txtName.pivot = UIWidget.Pivot.Left;
        // The width is read while the pivot is Left, and then the pivot goes back to Center, so
        // half of it is how far the centered name reaches to each side.
        float w = Utils.GetUILabelScreenWidth(txtName) / 2;
        this.txtName.pivot = UIWidget.Pivot.Center;
        Vector3 pos =this.rankIco.transform.localPosition;
        Debuger.Log("xxx:==>" +this.txtName.transform.localPosition.x);
        Debuger.Log("w::;sdfds+" + w);
        Debuger.Log("localScale:==>" +rankIco.transform.localScale.x);
        // Puts the icon left of the name by half the name's width plus the icon's x scale. A name
        // at x 0 measuring 200, with an icon scale of 30, gives posX = 0 - 100 - 30 = -130.
        float posX = this.txtName.transform.localPosition.x - w - rankIco.transform.localScale.x;
        Debuger.Log("posX:==>" + posX);
        pos.x = posX;
        this.rankIco.transform.localPosition = pos;

        ArenaConstants.SetRank(rankIco, memberVO.arena_title, txtName, txtName.transform.localPosition);
        this.txtCoordinate.text = "[" + this.member.x + ", " + this.member.y + "]";
        this.txtPower.text = Utils.FormattedNumber(this.member.might);
        this.txtLevel.text = Utils.FormattedNumber(this.member.level);
        this.txtLastOnline.text = this.member.last_login_at;
        // The alliance name comes from the viewing player's own alliance, not from the member
        // record.
        this.txtAlliance.text = PlayerProxy.Instance.PlayerVO.alliance.name;
        this.txtAlliancePosition.text = DI18n.T("alliances.role." + this.member.role);

        // Support, reinforce and message start visible for every member; only the self check at
        // the end hides them.
        btnSupport.gameObject.SetActive(true);
        btnRefince.gameObject.SetActive(true);
        btnSendMsg.gameObject.SetActive(true);

        // This chain sets promote, demote and remove by the viewer's role. A viewer role equal to
        // none of the four strings leaves those three buttons as an earlier call set them.
        if (PlayerProxy.Instance.PlayerVO.alliance_role == "vassal")
        {//普通成员
            btnPromote.gameObject.SetActive(false);
            btnDemote.gameObject.SetActive(false);
            btnRemove.gameObject.SetActive(false);
        }
        else if (PlayerProxy.Instance.PlayerVO.alliance_role == "overlord")
        {//盟主
            btnPromote.gameObject.SetActive(true);
            btnDemote.gameObject.SetActive(true);
            btnRemove.gameObject.SetActive(true);
        }
        else if (PlayerProxy.Instance.PlayerVO.alliance_role == "lord")
        {//元帅
            // A lord may act only on members whose role is neither overlord nor lord.
            if (this.member.role == "overlord" || this.member.role == "lord")
            {
                btnPromote.gameObject.SetActive(false);
                btnDemote.gameObject.SetActive(false);
                btnRemove.gameObject.SetActive(false);
            }
            else
            {
                btnPromote.gameObject.SetActive(true);
                btnDemote.gameObject.SetActive(true);
                btnRemove.gameObject.SetActive(true);
            }
        }
        else if (PlayerProxy.Instance.PlayerVO.alliance_role == "leader")
        {//总管
            // A leader never sees promote or demote, and sees remove only for members whose role
            // is not overlord, lord or leader.
            if (this.member.role == "overlord" || this.member.role == "lord" || this.member.role == "leader")
            {
                btnPromote.gameObject.SetActive(false);
                btnDemote.gameObject.SetActive(false);
                btnRemove.gameObject.SetActive(false);
            }
            else
            {
                btnPromote.gameObject.SetActive(false);
                btnDemote.gameObject.SetActive(false);
                btnRemove.gameObject.SetActive(true);
            }
        }

        //设置升降级按钮的enable状态
        int memberCurrentIndex = AllianceMemberVO.GetIndexByRoleName(memberVO.role);
        int selfCurrentIndex = AllianceMemberVO.GetIndexByRoleName(PlayerProxy.Instance.PlayerVO.alliance_role);
		// Both buttons are enabled first because the checks below only disable, so a state left by
		// an earlier SetData call does not carry over.
		btnPromote.isEnabled = true;
		btnDemote.isEnabled = true;
		// Because of the else-if, at most one of the two buttons is disabled per call. With a
		// five-entry post_list, promote is disabled for member index 0 or 1, or for an index one
		// above the viewer's (member 3, viewer 2). Otherwise, member index 4 or more disables
		// demote.
		if (memberCurrentIndex <= 1 || memberCurrentIndex - 1 == selfCurrentIndex) {
			//(memberCurrentIndex - 1 == selfCurrentIndex)是无法越过自己级别升职别人的
			btnPromote.isEnabled = false;
		} else if (memberCurrentIndex >= AllianceMemberVO.post_list.Count - 1) {
			btnDemote.isEnabled = false;
		} 
		
        //自己就自己不管命令，和发邮件
        if (PlayerProxy.Instance.PlayerVO.id == memberVO.player_id)
        {
            // This block runs last, so it overrides every earlier choice: on one's own record,
            // none of the six action buttons show.
            btnRemove.gameObject.SetActive(false);
            btnDemote.gameObject.SetActive(false);
            btnPromote.gameObject.SetActive(false);
            btnSupport.gameObject.SetActive(false);
            btnRefince.gameObject.SetActive(false);
            btnSendMsg.gameObject.SetActive(false);
        }
    }

    public void DemoteMember()
    {
        // Raised with this page as sender and the stored member wrapped with the value 1; the five
        // methods below follow the same pattern.
        OnDemoteMemberHandler(this, new ListItem.ItemEventArgs(member, 1));
    }

    public void PromoteMember()
    {
        OnPromoteMemberHandler(this, new ListItem.ItemEventArgs(member, 1));
    }

    public void RemoveMember()
    {
        OnRemoveMemberHandler(this, new ListItem.ItemEventArgs(member, 1));
    }

    public void SendMsgMember()
    {
        OnSendMsgMemberHandler(this, new ListItem.ItemEventArgs(member, 1));
    }

    public void SupportMember()
    {
        OnSupportMemberHandler(this, new ListItem.ItemEventArgs(member, 1));
    }
    public void RefinceMember()
    {
        OnRefinceMemberHandler(this, new ListItem.ItemEventArgs(member, 1));
    }
}
