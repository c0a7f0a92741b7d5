/*
 * List item that shows the first dragon skill from a dictionary of per-dragon skill texts. Setting
 * Data casts the value to that dictionary and repaints. The name comes from the entry for this
 * item's dragon type, while the icon and the level come from the current dragon in
 * DragonFeedProxy, using its slot 0 level. Clicking opens the skill popup with the same
 * dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using KBN.DataTable;
using privetor;
using PrivetorUtilities;

public class DragonPVPSkillItem:DragonSkillItemBase{


	public static string TypeName = "DragonPVPSkillItem";
	
	/** 类型变量
	 */
	public override string Type {
		get {
			return TypeName;
		}
	}

    private Dictionary<string, DragonStringData> dataDic; 
	public override object Data{
		get{
			return base.Data;
		}
		set{
			rowData = value;
            dataDic = (Dictionary<string, DragonStringData>)rowData;
			RefreshUIData();
		}
	}

	private void RefreshUIData(){
        lName.text = dataDic[dragonType].pvpItemName;

        icon.spriteName = ((ApplicationFacade.Instance.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy).CurrentDragon.dragonVO.type.ToLower() + "_skill_icon");
        DragonDetailsVO dragon = (ApplicationFacade.Instance.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy).CurrentDragon;
        lCount.text = DI18n.T("common.level-abbreviation") + dragon.getSkilllLevelByPos(0);
        
	}

    void OnClickPvpSkill()
    {
        (ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).OpenDialog("dragon_pvp_skill_pop", dataDic, false);
    }

}
