/*
 * Fills an alliance info dialog with the alliance's name, power, chancellor, rank, member count
 * and description, plus its gift level when the manifest enables alliance gifts. Awake sets the
 * fixed captions and hides both description buttons, and UpdateContent then shows one of them
 * based on the role. OnClose, DisplayDescription and EditDescription call CloseHandler or
 * descriptionEditHandler (false to display, true to edit) with no null check, so both delegates
 * need to be assigned first. UpdateDescription refreshes only the description text.
 */
using UnityEngine;
using System;
using PrivetorUtilities;

public class AllianceInfoEditorDialog : MonoBehaviour {
	public UILabel allianceName;
	public UILabel alliancePower;
	public UILabel allianceChancellor;
	public UILabel allianceRank;
	public UILabel allianceMember;
	public UILabel allianceDescribeLabel;
	public UILabel allianceDescribe;

	public UILabel lblOK;

	public UILabel lblGiftLevel;
	
	public UIImageButton descriptionEditButton;
	public UIImageButton descriptionDisplayButton;
	
	public delegate void DescriptionEditHandler(bool edit);
	public DescriptionEditHandler descriptionEditHandler;

	public EventHandler CloseHandler;

	void Awake ()
	{
		this.lblOK.text = PrivetorUtilities.DI18n.T("common.ok");
		this.allianceDescribeLabel.text = PrivetorUtilities.DI18n.T("common.description") + ":";
		this.descriptionEditButton.gameObject.SetActive(false);
		this.descriptionDisplayButton.gameObject.SetActive(false);
	}

	public void UpdateContent(AllianceVO vo, string role)
	{
		StringFormatter.FormatTextFieldString(allianceName, PrivetorUtilities.DI18n.T("common.name") + ": " + vo.name);
		alliancePower.text = PrivetorUtilities.DI18n.T("common.power") + ": " + PrivetorUtilities.Utils.FormattedNumber(vo.might) + "";
		StringFormatter.FormatTextFieldString(allianceChancellor, PrivetorUtilities.DI18n.T("dialogs.alliance.chancellor") + ": " + vo.overlord.name);
		allianceRank.text = PrivetorUtilities.DI18n.T("dialogs.alliance.ranking") + ": " + vo.rank + "";
		allianceMember.text = PrivetorUtilities.DI18n.T("dialogs.alliance.members") + ": " + vo.member_count + "";
		allianceDescribe.text = vo.description;
		// Only the exact string "overlord" gets the edit button; any other role, null included,
		// gets the display-only button instead.
		if(role == "overlord")
		{
			this.descriptionEditButton.gameObject.SetActive(true);
			this.descriptionDisplayButton.gameObject.SetActive(false);
		}
		else
		{
			this.descriptionEditButton.gameObject.SetActive(false);
			this.descriptionDisplayButton.gameObject.SetActive(true);
		}

		// The gift level label is shown and filled only while the manifest flag is true; otherwise
		// it stays hidden.
		if(ManifestProxy.manifestVO.open_alliance_gift == true)
		{
			lblGiftLevel.gameObject.SetActive(true);
			lblGiftLevel.text = PrivetorUtilities.DI18n.T("common.giftlevel") +": "+vo.gift_level;
		}
		else
		{
			lblGiftLevel.gameObject.SetActive(false);
		}
	}

	public void UpdateDescription(AllianceVO vo)
	{
		allianceDescribe.text = vo.description;
	}
	
	void OnClose()
	{
		CloseHandler(this,EventArgs.Empty);
	}

	void DisplayDescription()
	{
		this.descriptionEditHandler(false);
	}
	
	void EditDescription()
	{
		this.descriptionEditHandler(true);
	}
}
