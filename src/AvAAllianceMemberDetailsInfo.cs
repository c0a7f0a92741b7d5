/*
 * Shows one AvA alliance member's details on a page. InitUI blanks the value labels and fills the
 * static captions. SetData then stores the member, writes its values and places the rank icon
 * beside the centred name. The stored member is the payload for the action methods at the end,
 * each of which raises its own event carrying it, so SetData must run before any of them.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class AvAAllianceMemberDetailsInfo : BasicUIPage
{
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
	
	/// <summary>
	/// Set by SetData and passed as row data by every action event; null until SetData runs.
	/// </summary>
	private AllianceMemberVO member;
	
		
	/// <summary>
	/// Clears values left from a previous member so nothing stale shows before SetData fills them.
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
		
		this.lblBasicInfo.text = DI18n.T("common.basicinfo");
		this.lblPower.text = DI18n.T("common.power");
		this.lblLevel.text = DI18n.T("common.level");
		this.lblLastOnline.text = DI18n.T("common.lastonline");
		this.lblAllianceInfo.text = DI18n.T("dialogs.alliance.alliance-info");
		this.lblAlliance.text = DI18n.T("common.alliancename");
		this.lblAlliancePosition.text = DI18n.T("sort.alliance.position");
		
		// The send-message button's caption is the first UILabel found under that button.
		this.btnSendMsg.GetComponentInChildren<UILabel>().text = DI18n.T("dialogs.title.alliance-send-message");
	}
	
	public void SetData(AllianceMemberVO memberVO)
	{
		this.member = memberVO;
		
		this.txtName.text = this.member.name;
		#region  改变ICON 位置
		// Keeps the icon's y and z; only x is recomputed from the name's width.
		Vector3 pos = this.rankIco.transform.localPosition;
		// The width is read with a left pivot and the pivot then goes back to centre, so w is half
		// the rendered name width. For example, with the name at x 0 and 120 wide and an icon x
		// scale of 30, w is 60 and posX = 0 − 60 − 30 = −90, which puts the icon left of the
		// centred name.
		txtName.pivot = UIWidget.Pivot.Left;
		float w = Utils.GetUILabelScreenWidth(txtName)/2;
		
		txtName.pivot = UIWidget.Pivot.Center;
		Debuger.Log("xxx:==>" + this.txtName.transform.localPosition.x);
		Debuger.Log("w::;sdfds+" + w);
		Debuger.Log("localScale:==>" + this.rankIco.transform.localScale.x);
		float posX = this.txtName.transform.localPosition.x - w- this.rankIco.transform.localScale.x;
		Debuger.Log("posX:==>" + posX);
		pos.x =  posX;
		this.rankIco.transform.localPosition = pos;
		#endregion

		ArenaConstants.SetRank(this.rankIco,memberVO.arena_title,txtName,this.txtName.transform.localPosition);
		
		// Coordinates render as "[x, y]", for example "[12, 34]".
		this.txtCoordinate.text = "[" + this.member.x + ", " + this.member.y + "]";
		this.txtPower.text = Utils.FormattedNumber(this.member.might);
		this.txtLevel.text = Utils.FormattedNumber(this.member.level);
		this.txtLastOnline.text = this.member.last_login_at;
		// The alliance name comes from the local player's data, not from the member.
		this.txtAlliance.text = PlayerProxy.Instance.PlayerVO.alliance.name;
		// Role strings are turned into translation keys, so "leader" becomes
		// "alliances.role.leader".
		this.txtAlliancePosition.text = DI18n.T("alliances.role."+this.member.role);
		
		this.btnSendMsg.gameObject.SetActive(true);
		if(PlayerProxy.Instance.PlayerVO.alliance_role == "vassal")
		{
			
		}
		else if(PlayerProxy.Instance.PlayerVO.alliance_role == "overlord")
		{
			
		}
		else if(PlayerProxy.Instance.PlayerVO.alliance_role == "lord")
		{
			if(this.member.role == "overlord" || this.member.role == "lord")
			{
				
			}
		}
		else if(PlayerProxy.Instance.PlayerVO.alliance_role == "leader")
		{
			if(this.member.role == "overlord" || this.member.role == "lord" || this.member.role == "leader")
			{
				
			}
		}
		
		int myRoleIndex = AllianceMemberVO.GetIndexByRoleName(memberVO.role);
		int memRoleIndex = AllianceMemberVO.GetIndexByRoleName(PlayerProxy.Instance.PlayerVO.alliance_role);
		if(myRoleIndex > 1)
		{
			if(myRoleIndex-1 == memRoleIndex)
			{
			}
			else if(myRoleIndex >= AllianceMemberVO.post_list.Count -1)
			{
			}
		}
		
		// The button starts visible and is hidden only when the member's id matches the player's
		// own AvA entry.
		if(AvAProxy.Instance.BattleDelegate.PlayerPlayer.id == memberVO.id)
		{
			this.btnSendMsg.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Each action method wraps the stored member in ItemEventArgs of type CLICK, and the event
	/// that is raised tells the listener which action was chosen.
	/// </summary>
	public event EventHandler OnDemoteMemberHandler;
	public void DemoteMember()
	{
		this.OnDemoteMemberHandler(this,new ListItem.ItemEventArgs(this.member, ListItem.ItemType.CLICK));
	}
	
	public event EventHandler OnPromoteMemberHandler;
	public void PromoteMember()
	{
		this.OnPromoteMemberHandler(this,new ListItem.ItemEventArgs(this.member, ListItem.ItemType.CLICK));
	}

	public event EventHandler OnRemoveMemberHandler;
	public void RemoveMember()
	{
		this.OnRemoveMemberHandler(this,new ListItem.ItemEventArgs(this.member, ListItem.ItemType.CLICK));
	}
	
	public event EventHandler OnSendMsgMemberHandler;
	public void SendMsgMember()
	{
		this.OnSendMsgMemberHandler(this,new ListItem.ItemEventArgs(this.member, ListItem.ItemType.CLICK));
	}
	
	public event EventHandler OnSupportMemberHandler;
	public void SupportMember()
	{
		this.OnSupportMemberHandler(this,new ListItem.ItemEventArgs(this.member, ListItem.ItemType.CLICK));
	}
	
	public event EventHandler OnRefinceMemberHandler;
	public void RefinceMember()
	{
		this.OnRefinceMemberHandler(this,new ListItem.ItemEventArgs(this.member, ListItem.ItemType.CLICK));
	}
}
