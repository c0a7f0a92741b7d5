/*
 * A list row for one skill, used two ways. UpdateDetails fills it for a general's detail page and
 * returns the height the list should give the row. UpdateContent fills it as a merge or upgrade
 * preview. Sub-item prefabs are created on first need under the "ItemBody" child and reused, so
 * one row can be refilled for other skills. The lock state from UpdateUnlockStat decides which
 * sub-items show, and fold clicks come back through OnBtnFoldClick to the list as foldStateChanged
 * with itemIdx, after which SetItemHeight resizes the background.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillDetailItem : ListItem {
	public static string		TypeName = "SkillDetailItem";
	/// <summary>
	/// Colours are hex strings parsed by NGUITools.ParseColor from offset 0.
	/// </summary>
	static string				skillNameColor = "000000";
	static string				skillValueColor = "553b0b";
	static string				skillDescColor = "ffffff";
	static string				nextLevelUnlockColor = "00ff00";
	static string				bgDetailSpriteName = "square_blue";
	static string				bgDetailColor = "ffffff";
	static string				detailLockedSkillValueColor = "b60101";
	static string				mergeLockedSkillValueColor = "f00000";

	public delegate void			FoldStateChanged(int itemIdx);
	/// <summary>
	/// The list owner sets this; while it is null, fold clicks are ignored.
	/// </summary>
	public FoldStateChanged		foldStateChanged;

	public GameObject				mergeSubItemPrefab;
	public GameObject				upgradeSubItemPrefab;
	public GameObject				detailsSubItemPrefab;
	public GameObject				skillBriefPrefab;
	public GameObject				skillDetailsEx;
	public GameObject				detailsBelowDesc;
	public GameObject				successFlag;

	//merge/upgrade + skill preview in merge page not in detail page
	public UILabel					skillValue;

	public UILabel					skillName;
	public UILabel					more;
	//--------------------	detail page --------------------
	public UILabel					detailDesc;
	public UILabel                  nextLvlVal;
	public UILabel                  maxLvVal;
	public UILabel                  nextLv;
	public UILabel                  maxLv;
	//----------------------------------visual and details page
	public UISprite					bg;
	//--------------------------------------list-----------------
	public int						itemIdx;

	/// <summary>
	/// These stay null until the first update that needs them, and the null checks below rely on
	/// that.
	/// </summary>
	GameObject						mergeSubItem;
	GameObject						upgradeSubItem;
	GameObject						detailsSubItem;
	GameObject						skillBrief;
	SkillDetailMergeSubItem			mergeSubItemController;
	SkillDetailUpgradeSubItem		upgradeSubItemController;
	SkillDetailDetailsSubItem		detailsSubItemController;
	SkillBrief						skillBriefController;

	public override string Type {
		get {
			return TypeName;
		}
	}

	public override object Data {
		get {
			return base.Data;
		}
		set {
			base.Data = value;
		}
	}

	//--------------------	 skill brief  mergeMode-------------------
	private void AddChild(Transform child) {
		// Without an ItemBody child, the new instance is left unparented where Instantiate placed
		// it.
		Transform body = transform.FindChild ("ItemBody");
		if (body != null) {
			child.parent = body;
		}
	}

	private void InitSkillBrief() {
		skillBrief = (GameObject)Instantiate (skillBriefPrefab);
		AddChild(skillBrief.transform);
		// Position and scale are reset after reparenting so the prefab sits at the body's origin
		// at unit scale.
		skillBrief.transform.localPosition = new Vector3(0, 0, 0);
		skillBrief.transform.localScale = new Vector3(1, 1, 1);
		skillBriefController = skillBrief.transform.GetComponent<SkillBrief>();
	}

	//--------------------	 skill brief  mergeMode end-------------------

	//--------------------	 as table item ---- start -----------
	private void InitMergeSubItem() {
		mergeSubItem = (GameObject)Instantiate (mergeSubItemPrefab);
		AddChild(mergeSubItem.transform);
		mergeSubItem.transform.localPosition = new Vector3(0, 0, 0);
		mergeSubItem.transform.localScale = new Vector3(1, 1, 1);
		mergeSubItemController = mergeSubItem.transform.GetComponent<SkillDetailMergeSubItem>();
	}

	private void InitUpgradeSubItem() {
		upgradeSubItem = (GameObject)Instantiate (upgradeSubItemPrefab);
		AddChild(upgradeSubItem.transform);
		upgradeSubItem.transform.localPosition = new Vector3(0, 0, 0);
		upgradeSubItem.transform.localScale = new Vector3(1, 1, 1);
		upgradeSubItemController = upgradeSubItem.transform.GetComponent<SkillDetailUpgradeSubItem>();
	}


	//-------------------	 detail page + visual page begin -------------------

	private void InitDetailsSubItem(UIDraggablePanel draggablePnl) {
		detailsSubItem = (GameObject)Instantiate (detailsSubItemPrefab);
		AddChild(detailsSubItem.transform);
		detailsSubItem.transform.localPosition = new Vector3(0, 0, 0);
		detailsSubItem.transform.localScale = new Vector3(1, 1, 1);
		detailsSubItemController = detailsSubItem.transform.GetComponent<SkillDetailDetailsSubItem>();
		// The parent link lets the sub-item's fold button reach OnBtnFoldClick, and the draggable
		// panel lets a drag that starts on the expand button still scroll the detail list.
		detailsSubItemController.parent = this;
		detailsSubItemController.expandButton.GetComponent<UIDragPanelContents>().draggablePanel = draggablePnl;
	}

	public void OnBtnFoldClick() {
		if (foldStateChanged != null) {
			foldStateChanged(this.itemIdx);
		}
	}

	//-------------------	 detail page + visual page end -------------------

	private bool UpdateUnlockStat(int generalLvl, GeneralVO.GeneralSkill generalSkill, bool isDetail, int dstGeneralLvl = -1) {
		if (generalLvl >= generalSkill.unlockLevel) {
			if (isDetail) skillValue.color = NGUITools.ParseColor(skillValueColor, 0);
			else skillValue.color = NGUITools.ParseColor(skillDescColor, 0);
			skillValue.text = "+" + SkillDetails.GetSkillValueDesc(generalSkill.boost);
			return false;
		} else {
			if (isDetail) {
				skillValue.color = NGUITools.ParseColor(detailLockedSkillValueColor, 0);
				// Only detail mode dims the background for a locked skill.
				bg.alpha = 83f/255f;
			} else {
				skillValue.color = NGUITools.ParseColor(mergeLockedSkillValueColor, 0);
			}
			if (dstGeneralLvl > 0 && dstGeneralLvl >= generalSkill.unlockLevel) { //this is call on merge but not on upgrade
				skillValue.color = NGUITools.ParseColor(nextLevelUnlockColor, 0);
				skillValue.text = PrivetorUtilities.DI18n.T("skilldetails.unlock");
			} else {
				skillValue.text = PrivetorUtilities.DI18n.T("skilldetails.unlockat") + generalSkill.unlockLevel;
			}
			return true;
		}
	}

	private void SetSkillName(string name) {
		// The name is first measured on one line with no width limit. For example, a name 400 wide
		// exceeds 350, so it is cut to a width of 320 and "more" is shown.
		skillName.maxLineCount = 1;
		skillName.lineWidth = 0;
		skillName.text = name;
		float textWidth = skillName.relativeSize.x * skillName.transform.localScale.x;
		if (textWidth > 350) {
			skillName.lineWidth = 320;
			more.gameObject.SetActive(true);
		} else {
			more.gameObject.SetActive(false);
		}
	}

	public float UpdateDetails(GeneralVO general, int skillIdx, UIDraggablePanel generalDetailDraggablePnl, bool upgradeSuccess = false) {
		// skillIdx must be a valid index into general.skills.
		GeneralVO.GeneralSkill generalSkill = general.skills[skillIdx];
		skillDetailsEx.SetActive(true);
		SetSkillName(generalSkill.name);
		bg.spriteName = bgDetailSpriteName;
		// Setting a parsed colour here makes the background opaque again before UpdateUnlockStat
		// may dim it, so a reused row does not stay dimmed.
		bg.color = NGUITools.ParseColor(bgDetailColor, 0);
		skillName.color = NGUITools.ParseColor(skillNameColor, 0);
		more.color = NGUITools.ParseColor(skillNameColor, 0);
		maxLv.text = PrivetorUtilities.DI18n.T ("skilldetails.maxlevel");
		nextLv.text = PrivetorUtilities.DI18n.T ("skilldetails.nextlevel");
		bool locked = UpdateUnlockStat(general.level, generalSkill, true);

		if (skillBrief == null) InitSkillBrief();
		skillBriefController.UpdateContent (generalSkill, false, true);

		if (locked) {
			if (detailsSubItem != null) detailsSubItem.SetActive(false);
		} else {
			// The details sub-item exists only once some skill has been unlocked, and it is hidden
			// again for locked skills.
			if (detailsSubItem == null) InitDetailsSubItem(generalDetailDraggablePnl);
			detailsSubItem.SetActive(true);
			detailsSubItemController.UpdateDetails(generalSkill);
		}
		// The description height is measured before and after the new text is set, and
		// detailsBelowDesc moves by the difference. For example, going from 40 to 70 moves it 30
		// down.
		float textheight = (detailDesc.relativeSize.y * detailDesc.transform.localScale.y);
		detailDesc.text = general.skills[skillIdx].desc;
		float textheightNew = (detailDesc.relativeSize.y * detailDesc.transform.localScale.y);
		Vector3 postmp = detailsBelowDesc.transform.localPosition;
		postmp.y -= (textheightNew - textheight);
		detailsBelowDesc.transform.localPosition = postmp;
		// The success flag only shows for a successful upgrade of an unlocked skill.
		successFlag.SetActive(upgradeSuccess && !locked);
	
		if (!locked) {
			if(generalSkill.level < generalSkill.maxlevel){
				detailsBelowDesc.SetActive(true);
				nextLvlVal.text = "+" + SkillDetails.GetSkillValueDesc(generalSkill.next);
				maxLvVal.text = "+" + SkillDetails.GetSkillValueDesc(generalSkill.max);
				AdjustUIToLeftAnchor();
				// The height is the description height plus 128 when a next-level row exists, or
				// plus 108 at max level, and locked skills use the same values. For example, a
				// description 60 high at level 3 of 10 gives 188.
				return (detailDesc.relativeSize.y * detailDesc.transform.localScale.y) + 128;
			}else{
				// At max level there is no next-level row. detailsBelowDesc is re-activated
				// when the row is reused for a skill below max level.
				detailsBelowDesc.SetActive(false);
				AdjustUIToLeftAnchor();
				return (detailDesc.relativeSize.y * detailDesc.transform.localScale.y) + 108;
			}
		} else {
			if(generalSkill.level < generalSkill.maxlevel){
				return (detailDesc.relativeSize.y * detailDesc.transform.localScale.y) + 128;
			}else{
				return (detailDesc.relativeSize.y * detailDesc.transform.localScale.y) + 108;
			}
		}
	}

	/// <summary>
	/// The skill is looked up by id in the original general, so it must exist there. The
	/// destination general's level is passed on so a merge preview can flag skills the result would
	/// unlock.
	/// </summary>
	public void UpdateContent(GeneralProxy.UpgradeExpect general, GeneralProxy.UpgradeExpect.SkillExpect skill, bool isMerge) {
		skillDetailsEx.SetActive(false);
		GeneralVO.GeneralSkill generalSkill = general.origeneral.skills.Find(s => s.id == skill.id);
		skillValue.text = "+" + SkillDetails.GetSkillValueDesc(generalSkill.boost);
		SetSkillName(generalSkill.name);

		bool locked = UpdateUnlockStat(general.origeneral.level, generalSkill, false, general.dstgeneral.level);

		if (skillBrief == null) InitSkillBrief();
		skillBriefController.UpdateContent (generalSkill, true, false);

		// The merge sub-item is created only in merge mode, and the upgrade sub-item only outside
		// it.
		if (isMerge) {
			if (mergeSubItem == null) InitMergeSubItem();
			mergeSubItemController.UpdateContent(skill);
		}

		// Locked skills hide the upgrade sub-item, while unlocked ones show it only below their
		// max level.
		if (locked) {
			if (upgradeSubItem != null) upgradeSubItem.SetActive(false);
		} else {
			if (!isMerge) {
				if (upgradeSubItem == null) InitUpgradeSubItem();
				upgradeSubItemController.UpdateContent(skill);
			}
			if (skill.level >= skill.maxlevel) { // max reached
				if (upgradeSubItem != null) {
					upgradeSubItem.SetActive(false);
				}
			}
			// This re-shows the upgrade sub-item when a reused row now holds a skill below its max
			// level.
			if (upgradeSubItem != null) upgradeSubItem.SetActive(skill.level < skill.maxlevel);
		}
		
		// Preview rows never show the success flag.
		successFlag.SetActive(false);
	}

	/// <summary>
	/// Stretches the background along y, and shows the details section only when the height is
	/// above 93. For example, 188 shows it and 93 hides it.
	/// </summary>
	public void SetItemHeight(float h) {
		Vector3 scale = bg.transform.localScale;
		scale.y = h;
		bg.transform.localScale = scale;
		skillDetailsEx.SetActive(h > 93);
	}
	
	private void AdjustUIToLeftAnchor() {
		List<UIWidget> allWds = new List<UIWidget>();
		List<float> leftOffSets = new List<float> ();
		
		allWds.Add (nextLv);
		allWds.Add (nextLvlVal);
		allWds.Add (maxLv);
		allWds.Add (maxLvVal);
		
		// Offsets pair with widgets by index: nextLv gets 34, maxLv gets 30, and both value labels
		// get 0.
		leftOffSets.Add (34);
		leftOffSets.Add (0);
		leftOffSets.Add (30);
		leftOffSets.Add (0);
		
		UIAnchorAdjustor.AdjustUIToAnchor (false, allWds, leftOffSets);
	}
}
