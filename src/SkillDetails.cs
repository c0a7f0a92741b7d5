/*
 * Lists a general's skills in a TableView in one of three modes. Upgrade and Merge show
 * fixed-height preview rows from an UpgradeExpect, and Details shows rows from a GeneralVO that
 * expand and fold. Awake registers GetItem, GetItemCount and ItemHeight as the table callbacks.
 * UpdateContent or UpdateDetail then sets the mode and data, resizes the clip area and scroll bar,
 * and reloads. In Details mode skillItweenList holds one SkillItweenVO per row. A fold toggle
 * starts a 0-to-1 iTween that drives OnItweenUpdate, which interpolates the heights of the opening
 * and closing rows and reloads the table on every step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class SkillDetails : MonoBehaviour {
	public enum SkillDetailItemType
	{
		Upgrade,
		Merge,
		Details
	}

	public TableView tableView;
	public SkillDetailItem itemTemplate;

	public UIScrollBar scrollBar;

	public GameObject header;

	public GameObject skillList;

	public UILabel skillDesc;

	public UILabel headerDesc;

	public UISprite headerBg;

	/// <summary>
	/// Invoked after each fold toggle, as the animation starts, so an outer layout can react.
	/// </summary>
	public System.Action sizeChanged;

	/// <summary>
	/// Data source for Upgrade and Merge mode; GetItem and GetItemCount read its skills list.
	/// </summary>
	private GeneralProxy.UpgradeExpect expect = null;
	private GeneralVO general;
	private GeneralVO oldGeneral;
	private SkillDetails.SkillDetailItemType itemType = SkillDetails.SkillDetailItemType.Upgrade;

	private SkillDetailItem curFoldedItem = null;
	private UIDraggablePanel draggablePnl;

	private bool upgradeSuccess = false;
	
	private List<SkillItweenVO> skillItweenList = new List<SkillItweenVO>();
	/// <summary>
	/// Index of the row currently expanding or expanded; -1 means none.
	/// </summary>
	private int currentExpandItem = -1;
	/// <summary>
	/// Index of the row animating closed during the current tween; -1 means none.
	/// </summary>
	private int currentFoldItem = -1;
	/// <summary>
	/// Duration in seconds of the expand or fold tween.
	/// </summary>
	private float foldTime = 0.15f;

	private string headerDescColor = "000000";
	
	/// <summary>
	/// Row height in Upgrade and Merge mode, and the collapsed height of a Details row.
	/// </summary>
	public static float UPGRADE_MERGE_ITEM_HEIGHT = 70f;

	/// <summary>
	/// Gap added below every row by ItemHeight.
	/// </summary>
	private float itemInterval = 5f;

	/// <summary>
	/// Set once the scroll bar's original scales are captured, so repeated CalcUISize calls grow
	/// from the same base instead of accumulating.
	/// </summary>
	private bool scrollScaleSaved = false;
	private Vector3 scrollBgBaseScale;
	private Vector3 scrollFgBaseScale;

	/// <summary>
	/// Treats v as ten-thousandths and rounds to three decimals before formatting, e.g. 1234 -&gt;
	/// 0.1234 -&gt; 0.123 -&gt; "12.3%".
	/// </summary>
	public static string GetSkillValueDesc(float v)
	{
		return string.Format("{0:0.0%}", Math.Round(v / 10000f, 3));
	}

	//tableview interface

	private ListItem GetItem(TableView tableView, int index)
	{
		SkillDetailItem skillDetailItem = tableView.DequeueReusableItem(SkillDetailItem.TypeName) as SkillDetailItem;
		if( skillDetailItem == null )
		{
			skillDetailItem = tableView.CreatNewItem(itemTemplate) as SkillDetailItem;
		}
		// Rows outside the current count are returned without content.
		if( index >= 0 && index < GetItemCount(tableView))
		{
			skillDetailItem.itemIdx = index;
			if(itemType == SkillDetailItemType.Merge || itemType == SkillDetailItemType.Upgrade)
				skillDetailItem.UpdateContent(expect, expect.skills[index], itemType == SkillDetailItemType.Merge);
			else{
				// Flags a skill whose level rose compared with the same-named skill in oldGeneral;
				// level-1 skills are not compared.
				bool updateEffect = false;
				if(upgradeSuccess && oldGeneral != null)
				{
					//Add the level up effect.
					if(general.skills[index].level != 1)
					{
						string skillName = general.skills[index].name;
						GeneralVO.GeneralSkill oldSkill = oldGeneral.skills.Find((GeneralVO.GeneralSkill s) => s.name == skillName);
						updateEffect = general.skills[index].level > oldSkill.level;
					}
				}

				skillDetailItem.foldStateChanged = OnItemFoldStateChanged;
				// UpdateDetails returns the fully expanded height, stored as the tween target,
				// while the row is drawn at the current animated height. skillItweenList must
				// already hold an entry per skill, which UpdateDetail provides.
				skillItweenList[index].itemHeight = skillDetailItem.UpdateDetails(general, index, draggablePnl, updateEffect);
				skillDetailItem.SetItemHeight(skillItweenList[index].itemItweenHeight);
			}
		}
		return skillDetailItem;
	}
	
	private int GetItemCount(TableView tableView)
	{
		if(itemType == SkillDetailItemType.Merge || itemType == SkillDetailItemType.Upgrade)
		{
			if(expect == null) return 0;
			return expect.skills.Count;
		}
		else
		{
			if(general == null) return 0;
			return general.skills.Count;
		}
	}

	private float ItemHeight(TableView tableView, int index)
	{
		// Details rows use their animated height, so reloading during a tween moves the rows
		// below, e.g. 135 + 5 = 140; other modes use 70 + 5 = 75.
		if(itemType == SkillDetailItemType.Details)
		{
			if(index >= 0 && index < skillItweenList.Count)
			{
				return skillItweenList[index].itemItweenHeight + itemInterval;
			}
		}
		return UPGRADE_MERGE_ITEM_HEIGHT + itemInterval;
	}

	private float GetItemsHeight()
	{
		float height = 0;
		return height;
	}

	private void CalcUISize()
	{
		// The table's vertical offset below the header is taken as the header height.
		Vector3 pos = tableView.transform.localPosition;
		float headerHeight = Math.Abs(pos.y);
		UIPanel panel = tableView.dragPanel.GetComponent<UIPanel> ();
		Vector4 clipRange = panel.clipRange;
		int uiHeight = 1000;
		// The clip window is fixed at 1000 units tall with its centre at y -500, so it extends
		// down from the panel origin.
		clipRange.y = -uiHeight / 2;
		clipRange.w = uiHeight;
		panel.clipRange = clipRange;
		if(!scrollScaleSaved)
		{
			scrollBgBaseScale = scrollBar.background.transform.localScale;
			scrollFgBaseScale = scrollBar.foreground.transform.localScale;
			scrollScaleSaved = true;
		}
		// The scroll bar grows by the header height from its saved base, e.g. base y 400 with the
		// table at y -120 gives 520.
		Vector3 temp = scrollBgBaseScale;
		temp.y += headerHeight;
		scrollBar.background.transform.localScale = temp;

		temp = scrollFgBaseScale;
		temp.y += headerHeight;
		scrollBar.foreground.transform.localScale = temp;
	}

	public void Awake()
	{
		UIPanel[] panels = GetComponentsInChildren<UIPanel> ();
		for (int i = 0 ; i < panels.Length ; ++i) {
			panels[i].NestScrollView = true;
		}
		
		// Callbacks are wired here, before any ReloadData from UpdateContent or UpdateDetail can
		// query them.
		tableView.itemForRowAtIndexPath = GetItem;
		tableView.numOfRows = GetItemCount;
		tableView.heightForRowAtIndexPath = ItemHeight;

		skillDesc.text = DI18n.T("skilldetails.skilltitle");
		headerDesc.text = DI18n.T("skilldetails.leveluprate");
	}

	//init
	public void UpdateContent(GeneralProxy.UpgradeExpect upgradeExpect, bool isMerge, bool headerVisible = true)
	{
		// The header shows only when requested and there is at least one skill; upgradeExpect must
		// not be null.
		header.SetActive(headerVisible&&upgradeExpect.skills.Count!=0);
		this.expect = upgradeExpect;
		
		// Mode and data are set before ReloadData because the table callbacks read them during the
		// reload.
		this.itemType = isMerge?SkillDetailItemType.Merge:SkillDetailItemType.Upgrade;

		//calc UI size
		
		CalcUISize();


		tableView.ReloadData();
	}

	/// <summary>
	/// Moves the first skill whose category is skillupgrade to the position given by its 1-based
	/// target, shifting the skills between. For example, with the card at index 3 and target "2",
	/// indices 3 and 2 take the items from 2 and 1, and the card goes to index 1.
	/// </summary>
	private void SortBySkillUpgradeCard(List<GeneralVO.GeneralSkill> skills)
	{
		int targetIdx = 0, srcIdx = 0;
		for(int i = 0; i < skills.Count; i++)
		{
			if(skills[i].template.category == GeneralConsts.SkillCategory.skillupgrade.ToString())
			{
				targetIdx = System.Convert.ToInt32(skills[i].template.target) - 1;
				srcIdx = i;
				if(srcIdx == targetIdx)
					return;
				break;
			}
		}

		// Both indices are still 0 when no upgrade card was found, so the list is left as it is.
		if(targetIdx == 0 && srcIdx == 0)
			return;
		GeneralVO.GeneralSkill skill = skills[srcIdx];

		if(srcIdx < targetIdx)
		{
			for(int i = srcIdx; i < targetIdx; i++)	skills[i] = skills[i + 1];
		}
		else if(srcIdx > targetIdx)
		{
			for(int i = srcIdx; i > targetIdx; i--)	skills[i] = skills[i - 1];
		}
		skills[targetIdx] = skill;
	}

	public void UpdateDetail(GeneralVO vo, UIDraggablePanel generalDraggablePnl, bool headerVisible = true, bool bUpgradeSuccess = false, GeneralVO oldVo = null)
	{
		upgradeSuccess = bUpgradeSuccess;
		draggablePnl = generalDraggablePnl;

		header.SetActive(headerVisible&&vo.skills.Count!=0);
		headerDesc.color = NGUITools.ParseColor(headerDescColor, 0);
		
		general = vo.Clone();
		oldGeneral = oldVo;
		
		this.itemType = SkillDetailItemType.Details;
		
		//calc UI size
		
		CalcUISize();


		// One entry per skill, each starting with the class defaults: folded and at the collapsed
		// height.
		skillItweenList.Clear ();
		for(int i = 0; i < vo.skills.Count; ++i)
		{
			SkillItweenVO itemVO = new SkillItweenVO();
			itemVO.fold = false;
			skillItweenList.Add (new SkillItweenVO());
		}

		tableView.ReloadData();
	}

	private void OnItemFoldStateChanged(int itemIndex)
	{
		if (itemIndex < 0 || itemIndex >= skillItweenList.Count)
			return;

		// Clicking the row that is already open folds it, sets currentFoldItem to that same row
		// and leaves nothing expanding, so it only closes.
		SkillItweenVO curItem = skillItweenList[itemIndex];
		bool fold = !curItem.fold;
		curItem.fold = fold;

		// The previously open row is marked folded and animated shut, so at most one row is open
		// at a time.
		currentFoldItem = currentExpandItem;
		if (currentExpandItem >= 0 && currentExpandItem < skillItweenList.Count)
		{
			skillItweenList[currentExpandItem].fold = true;
		}

		if (fold)
			currentExpandItem = -1;
		else	
			currentExpandItem = itemIndex;
		
		Hashtable tweenArgs = new Hashtable();
		tweenArgs.Add("from", 0f);
		tweenArgs.Add("to", 1f);
		tweenArgs.Add("time", foldTime);
		// iTween calls OnItweenUpdate by name on this GameObject, so renaming that method breaks
		// the animation.
		tweenArgs.Add("onupdate", "OnItweenUpdate");
		iTween.ValueTo(this.gameObject, tweenArgs);

		if (sizeChanged != null)
			sizeChanged();
	}

	private void OnItweenUpdate(float v)
	{
		if (currentExpandItem >= 0 && currentExpandItem < skillItweenList.Count)
		{
			SkillItweenVO curItem = skillItweenList[currentExpandItem];
			// Height rises linearly from 70 toward the full height, e.g. full 200 at v 0.5 gives
			// 70 + 130 * 0.5 = 135.
			curItem.itemItweenHeight = UPGRADE_MERGE_ITEM_HEIGHT + (curItem.itemHeight - UPGRADE_MERGE_ITEM_HEIGHT) * v;
		}
		if (currentFoldItem >= 0 && currentFoldItem < skillItweenList.Count)
		{
			SkillItweenVO curItem = skillItweenList[currentFoldItem];
			curItem.itemItweenHeight = UPGRADE_MERGE_ITEM_HEIGHT + (curItem.itemHeight - UPGRADE_MERGE_ITEM_HEIGHT) * (1-v);
		}
		// Reloading on every tween step makes ItemHeight pick up the new heights.
		tableView.ReloadData();
	}

	/// <summary>
	/// Per-row fold and height state for Details mode: itemHeight is the expanded target set in
	/// GetItem, and itemItweenHeight is the height currently drawn.
	/// </summary>
	public class SkillItweenVO
	{
		public bool fold = true;
		public float itemHeight = UPGRADE_MERGE_ITEM_HEIGHT;
		public float itemItweenHeight = UPGRADE_MERGE_ITEM_HEIGHT;
	}
}
