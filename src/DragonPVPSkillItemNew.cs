/*
 * List item for a numbered dragon skill slot, built from a DragonSkillPos. Setting Data stores the
 * slot index plus one, switches the item to its unlocked look, and repaints the name, icon and
 * level from the current dragon; initUIData shows the locked look instead. Clicking passes the
 * DragonSkillPos to the skill popup, which adds the same one to it.
 */
using UnityEngine;
using System;
using KBN.DataTable;
using privetor;
using PrivetorUtilities;

public class DragonPVPSkillItemNew:DragonSkillItemBase{


	public static string TypeName = "DragonPVPSkillItemNew";
	
	/** 类型变量
	 */
	public override string Type {
		get {
			return TypeName;
		}
	}

	private int pos;
	public override object Data{
		get{
			return base.Data;
		}
		set{
			rowData = value;
			DragonSkillPos pos = (DragonSkillPos)rowData;
			// For example, slot 0 becomes pos 1, which gives a name key ending in skillname02, an
			// icon suffix of 1 and the level of skill position 1.
			this.pos = pos.pos+1;
			locked.gameObject.SetActive(false);
			lName.gameObject.SetActive(true);
			lCount.gameObject.SetActive(true);
			lRequire.gameObject.SetActive(false);
			btnBuy.gameObject.SetActive(true);
			isLocked = false;
			progressBar.gameObject.SetActive(false);
			RefreshUIData();
		}
	}

	private void RefreshUIData(){
		string skilllName0 = "dialogs.dragonkeep.skill."+dragonType.ToLower()+"skillname0"+(pos+1);
		lName.text = DI18n.T(skilllName0);

		DragonDetailsVO dragon = (ApplicationFacade.Instance.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy).CurrentDragon;
		icon.spriteName = dragon.dragonType.ToLower()+"_skill_icon" + pos;
		int skilllLevel = dragon.getSkilllLevelByPos (pos);
		lCount.text = DI18n.T("common.level-abbreviation")+skilllLevel;
	}

	public void initUIData(){
		locked.gameObject.SetActive(true);
		lName.gameObject.SetActive(false);
		lCount.gameObject.SetActive(false);
		lRequire.gameObject.SetActive(true);
		btnBuy.gameObject.SetActive(false);
		icon.spriteName = "alp0";
	}

	void OnClickPvpSkill(){
		(ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).OpenDialog("dragon_pvp_skill_pop", rowData, false);
	}

}
