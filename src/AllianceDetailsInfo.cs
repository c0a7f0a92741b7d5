/*
 * Fills an alliance details panel from an AllianceVO. InitUI sets the localized captions, and
 * UpdateData writes the alliance values. UpdateData then picks a layout: if the player has no
 * alliance, it shows the join-application button; otherwise it shows the diplomacy state. It also
 * moves the message button and the diplomacy text, and shows or hides the gift row while resizing
 * the background. The button handlers raise events carrying the stored allianceVO, so UpdateData
 * has to run before any of them is clicked.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class AllianceDetailsInfo : BasicUIPage
{

	public UILabel lblBasicTitle;

	public UILabel lblChancellor;
	public UILabel txtChancellor;

	public UILabel lblPower;
	public UILabel txtPower;

	public UILabel lblRanking;
	public UILabel txtRanking;

	public UILabel lblMember;
	public UILabel txtMember;

	public UILabel lblDiplomacy;
	public UILabel txtDiplomacy;

	public UILabel lblDesc;
	public UILabel txtDesc;

	public UIImageButton btnMessageLeader;
	public UIImageButton btnApply;
	public UIButton btnDiplomacy;

	public UISlicedSprite arrow;

	public UILabel lblNAN;

	public AllianceFlagView flagView;

	public AllianceVO allianceVO;

	public event System.EventHandler OnApplyForJoin;
	public event System.EventHandler OnMessageLeaderHandler;
	public event System.EventHandler OnChangeDiplomacyHandler;

	public GameObject DiplomacyGroup;

	public GameObject giftGroup;
	public UILabel lblGift;
	public UILabel txtGift;
	public GameObject moveGroup;
	public  UISlicedSprite bg;

	private string currentSelection;

	/// <summary>
	/// The arrow starts hidden; the branch in UpdateData that cannot set diplomacy hides it again.
	/// </summary>
	private void Start () {
		if (arrow != null)
			arrow.gameObject.SetActive (false);
	}

	public void InitUI() {
		lblBasicTitle.text = DI18n.T ("common.basicinfo");
		lblChancellor.text = DI18n.T ("dialogs.alliance.chancellor");
		lblPower.text = DI18n.T ("common.power");
		lblRanking.text = DI18n.T ("dialogs.alliance.ranking");
		lblMember.text = DI18n.T ("dialogs.alliance.member-amount");
		lblDiplomacy.text = DI18n.T ("dialogs.alliance.setdiplomacy");
		lblDesc.text = DI18n.T("common.description") + ": ";
		btnMessageLeader.GetComponentInChildren<UILabel> ().text = DI18n.T ("dialogs.alliance.messageleader");
		// The apply caption is written only while the button is active in the hierarchy;
		// UpdateData writes it again and may then replace it with the join-now text.
		if (btnApply != null && btnApply.gameObject.activeInHierarchy)
			btnApply.GetComponentInChildren<UILabel> ().text = DI18n.T ("common.applyforjoin");
	}

	// should be called before this component is shown
	public void UpdateData (AllianceVO vo, string dialogId = null)
	{
		// A missing manifest flag counts as false, so the gift row stays hidden.
		var showGift = ManifestProxy.manifestVO.open_alliance_gift ?? false;
		allianceVO = vo;

		// When the title is visible, it shows the alliance name and replaces the basic-info
		// caption set in InitUI.
		if (lblBasicTitle != null && lblBasicTitle.gameObject != null && lblBasicTitle.gameObject.activeInHierarchy)
			lblBasicTitle.text = allianceVO.name;

		// An alliance without an overlord shows an empty chancellor name.
		txtChancellor.text = (vo.overlord == null) ? string.Empty : vo.overlord.name;
		txtPower.text = Utils.FormattedNumber(vo.might);
		txtRanking.text = Utils.FormattedNumber(vo.rank);
		txtMember.text = Utils.FormattedNumber(vo.member_count);
		
		txtDesc.text = vo.description;

		if (btnApply != null && btnApply.gameObject.activeInHierarchy)
			btnApply.GetComponentInChildren<UILabel> ().text = DI18n.T ("common.applyforjoin");

		bool canSetDiplomacy = false;

		// we are not on an alliance
		if (PlayerProxy.Instance.PlayerVO.alliance == null) {

			// Layout for a player without an alliance: the message button goes to x 24 and the
			// diplomacy text to x 570.
			var pos = btnMessageLeader.transform.localPosition;
			pos.x = 24;
			btnMessageLeader.transform.localPosition = pos;

			pos = txtDiplomacy.transform.localPosition;
			pos.x = 570;
			txtDiplomacy.transform.localPosition = pos;

			// we can apply for joining
			if (!allianceVO.open_application
				|| allianceVO.min_level > PlayerProxy.Instance.PlayerVO.level
				|| allianceVO.max_level < PlayerProxy.Instance.PlayerVO.level) {
				btnApply.isEnabled = false;
			}
			else {
				btnApply.isEnabled = true;

				// For alliances with open enrollment, the caption changes to join-now.
				if (allianceVO.open_enrollment)
					btnApply.GetComponentInChildren<UILabel> ().text = DI18n.T ("dialogs.alliance.join-now");
			}

			// canSetDiplomacy is still false here, so this shows the neutral text and disables the
			// diplomacy button.
			UpdateDiplomacyState (canSetDiplomacy);
		} else {  // we are in an potential ally or enemy                
			btnApply.gameObject.SetActive (false);

			// The friend value maps to an index: "1" gives 0 (friendly), null gives 1 (neutral),
			// "0" gives 2 (hostile); any other string stays neutral. The index is later passed to
			// GetAllianceDiplomacyByIndex.
			var currentDiplomacy = 1;
			if(allianceVO.friend == "1") {
				currentDiplomacy = 0;
			}
			else if(allianceVO.friend == null) {
				currentDiplomacy = 1;
			}
			else if(allianceVO.friend == "0") {
				currentDiplomacy = 2;
			}
			canSetDiplomacy = false;
			// Diplomacy can be edited only for a different alliance than the player's own, and
			// only by an overlord or lord.
			if (PlayerProxy.Instance.PlayerVO.alliance != null 
				&&   allianceVO.id != PlayerProxy.Instance.PlayerVO.alliance.id) {
				if(PlayerProxy.Instance.PlayerVO.alliance_role == "overlord" || PlayerProxy.Instance.PlayerVO.alliance_role == "lord") {
					canSetDiplomacy = true;
				}
			}
			
			if (canSetDiplomacy) {
				// With true, UpdateDiplomacyState just enables the button; the text is written
				// just below.
				UpdateDiplomacyState (true);
			}
			else {
				canSetDiplomacy = false;
				arrow.gameObject.SetActive (false);
				txtDiplomacy.gameObject.SetActive(true);
				btnDiplomacy.isEnabled = canSetDiplomacy;
			}
			// This overwrites any text set above, in both branches.
			txtDiplomacy.text = AllianceDiplomacyGroup.GetAllianceDiplomacyByIndex(currentDiplomacy);
			
			// Editable diplomacy moves the text to x 530; read-only leaves it at 570.
			var pos = txtDiplomacy.transform.localPosition;
			if(canSetDiplomacy)
				pos.x = 530;
			else
				pos.x = 570;
			txtDiplomacy.transform.localPosition = pos;

			pos = btnMessageLeader.transform.localPosition;
			pos.x = 180;
			btnMessageLeader.transform.localPosition = pos;
		}

		// With the gift row, the background y scale becomes 250 and moveGroup shifts to y -50;
		// without it, 200 and 0. The 50-unit difference is the same in both.
		if (showGift) {
			lblGift.text = DI18n.T ("common.giftlevel");
			txtGift.text = allianceVO.gift_level.ToString ();
			giftGroup.gameObject.SetActive(true);
			var value = bg.transform.localScale;
			value.y = 250;
			bg.transform.localScale = value;
			var mvluePos = moveGroup.transform.localPosition;
			mvluePos.y = -50;
			moveGroup.transform.localPosition = mvluePos;
		}else{
			giftGroup.gameObject.SetActive(false);
			var value = bg.transform.localScale;
			value.y = 200;
			bg.transform.localScale = value;
			var mvluePos = moveGroup.transform.localPosition;
			mvluePos.y = 0;
			moveGroup.transform.localPosition = mvluePos;
		}

		// The message-leader button is hidden only when dialogId is "AVA_chat"; the default null
		// keeps it visible.
		btnMessageLeader.gameObject.SetActive (dialogId != "AVA_chat");
        
		// If there is no flag, SetFlag is not called and flagView keeps whatever it showed before.
		if (vo.flag != null) {
			flagView.SetFlag (vo.flag);
		}
	}
	
	/// <summary>
	/// Writes the neutral text only when editing is not allowed; when it is allowed, the caller
	/// supplies the text.
	/// </summary>
	private void UpdateDiplomacyState(bool canSetDiplomacy) {
		if(!canSetDiplomacy) {
			txtDiplomacy.text = DI18n.T("dialogs.alliance.diplomacy-neutral");
		}
		btnDiplomacy.isEnabled = canSetDiplomacy;
	}

	public void OnMessageLeader() {
		// The event arguments wrap the allianceVO that UpdateData stored most recently.
		OnMessageLeaderHandler(this, new ListItem.ItemEventArgs(allianceVO, 1));
	}
	
	public void OnSetDiplomacy() {
	}
	
	public void ApplyForJoin() {
		OnApplyForJoin(this, new ListItem.ItemEventArgs(allianceVO, 1));
	}

	/// <summary>
	/// The event is raised only while the diplomacy button is enabled, which UpdateData decides
	/// from the player's role.
	/// </summary>
	public void ChangeDiplomacy() {
		if(btnDiplomacy.isEnabled) {
			OnChangeDiplomacyHandler(this, new ListItem.ItemEventArgs(allianceVO, 1));
		}
	}
}
