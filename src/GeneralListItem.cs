/*
 * Renders one general as a row in a selectable list. Init stores the row's data, the list options
 * and two click callbacks, then calls UpdateContent. UpdateContent sets the selection highlight or
 * mask, builds the name with a quality colour and one status tag, shows the unlocked skill icons
 * and merge stars, and writes a level line whose extra text depends on option.source. Selection is
 * capped at six: once option.cur_selected_count reaches 6, unselected rows are masked and Click
 * ignores them.
 */
using UnityEngine;
using System;
using System.Text;
using PureMVC.Patterns;
using PrivetorUtilities;

public class GeneralListItem : ListItem {
	/// <summary>
	/// Passes both the row and its data, so one handler can serve every row and still tell which
	/// general was clicked.
	/// </summary>
	public delegate void OnClickHandler(GeneralListItem item, UI_GeneralVO vo);
	
	public OnClickHandler onClickHandler;
	
	public OnClickHandler onClickGeneral;
	
	/// <summary>
	/// Set only by Init; UpdateContent, Click and OnClickPopGeneral all dereference it, so Init
	/// must run before any of them.
	/// </summary>
	private UI_GeneralVO vo;

	private UI_General_option option;
	
	public LoadTexture ui_icon;
	
	public UILabel ui_march;
	
	public UILabel ui_assign;
	
	public UISprite ui_selected;
	
	public UILabel ui_name;
	
	public UILabel ui_exp;
	
	public UILabel ui_lvOnIcon;
	
	public UILabel ui_level;
	
	public UILabel ui_mergetimes;
	
	public UISprite ui_mask;
	
	public UISprite ui_bg;
	
	public UISprite[] ui_skills;
	
	public UISprite ui_star_img;
	
	public UISprite ui_circle;
	
	public UILabel ui_sameSkillCount;
	
	public static string TypeName = "GeneralListItem";

	public override string Type{
		get{ return TypeName;}
	}
	
	void Start(){}

	public override void UpdateContent ()
	{
		if(vo.selected){
			ui_selected.gameObject.SetActive(true);
			ui_mask.gameObject.SetActive(false);
			ui_bg.gameObject.SetActive(true);
		}else{
			ui_selected.gameObject.SetActive(false);
			
			// Uses the same limit of six as Click, so a masked row is exactly one that cannot be
			// selected.
			if(option.cur_selected_count >= 6){
				ui_mask.gameObject.SetActive(true);
				ui_bg.gameObject.SetActive(false);
			}else{
				ui_mask.gameObject.SetActive(false);
				ui_bg.gameObject.SetActive(true);
			}
		}

		ui_icon.spriteName = vo.vo.icon;
		StringBuilder str = new StringBuilder();
		str.Append("[");
		str.Append(GeneralConsts.GetQualityColorStringInGenerallist(vo.vo.quality));
		str.Append("]");
		str.Append(vo.vo.name);
		// Only one status tag is shown, checked in the order assigned, marched, arena, defense.
		// The assigned tag is skipped when the list itself was opened with the "assignGeneralId"
		// source.
		if(vo.vo.is_assigned && option.source != "assignGeneralId"){
			str.Append(" [ff6600]" + DI18n.T("dialogs.general.list.assign"));
		}else if(vo.vo.is_marched){
			str.Append(" [ff6600]" + DI18n.T("dialogs.general.list.marching"));
		}else if(vo.vo.is_arena){
			str.Append(" [ff6600]" + DI18n.T("dialogs.general.list.inarena"));
		}else if(vo.vo.is_defense){
			str.Append(" [ff6600]" + DI18n.T("dialogs.general.list.wall"));
		}else{
			// Only when no other status applies, the AvA battle marches are scanned. The general
			// counts as marching if it leads a march or appears in a march leader's
			// assistantGeneralList. The break stops the scan at the first match, so the tag is
			// appended once.
			var ab = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
			if(ab.BattleDelegate != null && ab.BattleDelegate.Marches != null){
				for(int i=0;i<ab.BattleDelegate.Marches.Count;i++){
					if(vo.vo.id == ab.BattleDelegate.Marches[i].general_id) {
						str.Append(" [ff6600]" + DI18n.T("dialogs.general.list.marching"));
						break;
					}
					GeneralVO gVO = GeneralProxy.Instance.GetGeneralById(ab.BattleDelegate.Marches[i].general_id);
					if(gVO != null && gVO.assistantGeneralList.Contains(vo.vo.id)) {
						str.Append(" [ff6600]" + DI18n.T("dialogs.general.list.marching"));
						break;
					}
				}
			}
		}
		ui_name.text = str.ToString();
		
		int index = 0;
		
		// Stops at the first skill whose unlockLevel is above the general's level, even if a later
		// skill would qualify, and never goes past the last sprite slot. Example: unlock levels 1,
		// 10, 20, level 12, four slots: slots 0–1 are shown and 2–3 are hidden.
		for(index = 0;index <vo.vo.skills.Count && vo.vo.level >= vo.vo.skills[index].unlockLevel && index < ui_skills.Length;++index){
			ui_skills[index].spriteName = vo.vo.skills[index].icon;
			ui_skills[index].gameObject.SetActive(true);
		}
		
		// num is the number of skill icons shown; it is used below to place the same-skill label
		// after them.
		var num = index;
		
		for(;index < ui_skills.Length; ++index){
			ui_skills[index].gameObject.SetActive(false)	;
		}
		
		if(vo.vo.is_assigned) {
			Debuger.Log(" ----------  "+vo.vo.name+"  assigned");
		}
		
		if(vo.vo.merged_times == 0) {
			ui_star_img.gameObject.SetActive(false);
			ui_mergetimes.gameObject.SetActive(false);
		} else {
			ui_star_img.gameObject.SetActive(true);
			ui_mergetimes.gameObject.SetActive(true);
		}
		
		ui_mergetimes.text = vo.vo.merged_times.ToString();
		
		
		ui_lvOnIcon.text = vo.vo.level.ToString();
		str = new StringBuilder();
		str.Append(" [ffffff]" + DI18n.T("common.level-abbreviation"));
		str.Append(vo.vo.level.ToString());
		// At max level the whole "Lv" text is replaced by the max-level label; any source-specific
		// text below is still appended after it.
		if(vo.vo.level == vo.vo.max_level){
			str = new StringBuilder();
			str.Append(" [ff9e02]" + DI18n.T ("dialogs.general.com.maxlv"));
		}

		ui_circle.gameObject.SetActive(true);
		if(option.source =="upgradeGeneralId"){//用于获取xp
			if(option.multi && vo.vo.exp_for_absorb > 0){
				str.Append(" " + DI18n.T("dialogs.general.absorbedXP") + ":" + vo.vo.exp_for_absorb.ToString());
			}
		}else if (option.source =="mergeGeneralId"){//用于合成stars
			if(option.subGeneral && vo.vo.exp_for_merge > 0){
				str.Append(" " + DI18n.T("dialogs.general.com.exp") + ":" + vo.vo.exp_for_merge.ToString());
			}
		}else if(option.source =="assistantGeneralId"){//用于选择将军
		}else {
			ui_circle.gameObject.SetActive(false);
		}
		
		ui_level.text = str.ToString();
		
		var text = string.Empty;
		
		// Shown only in multi-select upgrade lists; counts 1 to 4 each pick their own translation
		// key.
		if(option.source =="upgradeGeneralId" && option.multi){
			switch(vo.sameSkillsCount){
				case 1:
					text += "dialogs.generalenhance.sameskill1";
				break;
				case 2:
					text += "dialogs.generalenhance.sameskill2";
				break;
				case 3:
					text += "dialogs.generalenhance.sameskill3";
				break;	
				case 4:
					text += "dialogs.generalenhance.sameskill4";
				break;	
			}

			if(vo.sameSkillsCount > 0){
				ui_sameSkillCount.gameObject.SetActive(true);
				ui_sameSkillCount.text = "[e78e0e]" + DI18n.T (text);
				// x is the spacing of the first two skill slots times the number of icons shown,
				// minus 15. Example: slots 60 apart with 3 icons gives 165. This needs at least
				// two entries in ui_skills.
				ui_sameSkillCount.transform.localPosition = new Vector3((ui_skills[1].transform.localPosition.x -ui_skills[0].transform.localPosition.x) * num - 15,0,0);
			}else{
				ui_sameSkillCount.gameObject.SetActive(false);
			}
		}else{
			ui_sameSkillCount.gameObject.SetActive(false);
		}

	}
	
	
	public void Init(UI_GeneralVO vo ,OnClickHandler handler,UI_General_option option,OnClickHandler onClickGeneral){
		this.vo = vo;
		this.option = option;
		this.onClickHandler = handler;
		this.onClickGeneral = onClickGeneral;
		UpdateContent();
	}
	/// <summary>
	/// Lets an already selected row be clicked even at the cap of six, so the player can always
	/// deselect.
	/// </summary>
	private void Click(){
		if(option.cur_selected_count >= 6 && !vo.selected) {return ;}
		onClickHandler(this,vo);
		
	}
	private void OnClickPopGeneral(){
		onClickGeneral(this,vo);
	}

}
