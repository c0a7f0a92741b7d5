/*
 * Shows the coliseum skill slots for one dragon type. UpdateSkills stores the type and loads that
 * type's skill maps and levels from the skill proxy, then fills one slot per level entry.
 * RefreshSkillData reloads for the stored type and does nothing until a type has been set. Slots
 * without a matching level entry are hidden.
 */
using System.Collections.Generic;
using PrivetorUtilities;

using UnityEngine;

public class DragonBattleSkills : MonoBehaviour
{
    public UILabel lblPvPTitle;
    public List<DragonBattleSkilItem> battleSkillItemList;
    private string dragonType;
    

    private DragonSkillProxy dragonSkillProxy;

    private List<DragonSkillLevelsVO> curDragonSkillLevelList;
    private List<DragonSkillMapVO> curDragonSkillMapList;

    void Awake()
    {
        lblPvPTitle.text = DI18n.T("dialogs.dragonkeep.skill.coliseumnskill");
    }

    /// <summary>
    /// The proxy is looked up once and cached. If the lookup returns null, it is retried on the
    /// next access.
    /// </summary>
    private DragonSkillProxy DragonSkillPro
    {
        get
        {
            if (dragonSkillProxy == null)
                dragonSkillProxy = ApplicationFacade.Instance.RetrieveProxy("DragonSkillProxy") as DragonSkillProxy;
            return dragonSkillProxy;
        }
    }

    private void Init()
    {
        InitSkillLevelList();

        InitBattleSkillItems();
    }

    public void UpdateSkills(string type)
    {
        dragonType = type;
        Init();
    }

    /// <summary>
    /// An empty type means UpdateSkills has not run yet, so there is nothing to reload.
    /// </summary>
    public void RefreshSkillData()
    {
        if (string.IsNullOrEmpty(dragonType))
            return;
        InitSkillLevelList();

        InitBattleSkillItems();
    }

    /// <summary>
    /// This is a linear search that returns the first map whose dragon matches the stored type, or
    /// null.
    /// </summary>
    DragonSkillMapVO GetDragonSkillMapByType()
    {
        List<DragonSkillMapVO> mapList = DragonSkillPro.DragonSkillMapList;
        for (int i = 0; i < mapList.Count; i++)
        {
            if (mapList[i].dragon == dragonType)
            {
                return mapList[i];
            }
        }
        return null;
    }

    private int GetDragonIdByType()
    {
        if (string.IsNullOrEmpty(dragonType) || !DragonConstants.DRAGON_IDS.ContainsKey(dragonType))
        {
            Debuger.LogError("GetDragonIdByType - Error");
        }
        return DragonConstants.DRAGON_IDS[dragonType];
    }

    /// <summary>
    /// Both lists are fetched for the same type and are paired by index when the slots are filled.
    /// </summary>
    private void InitSkillLevelList()
    {
        curDragonSkillMapList = DragonSkillPro.GetDragonSkillMapByType(dragonType);
        curDragonSkillLevelList = DragonSkillPro.GetDragonSkillLevelsByType(dragonType);
    }

    private void InitBattleSkillItems()
    {
        // A missing slot list or a missing level list leaves the slots as they were.
        if (battleSkillItemList == null || curDragonSkillLevelList == null)
        {
            return;
        }

        // The level count drives the loop, so the map list and the slot list need at least that
        // many entries.
        for (int i = 0; i < curDragonSkillLevelList.Count; i++)
        {
            // For example, with 3 levels and 4 slots, slots 0 to 2 show positions "1" to "3", and
            // slot 3 is hidden.
            SkillMapAndLevel skillMapLvl = new SkillMapAndLevel()
            {
                position = (i+1).ToString(),
                mapVo = curDragonSkillMapList[i],
                levelVo = curDragonSkillLevelList[i] 
            };
            // Slots beyond the count are hidden after this loop.
            battleSkillItemList[i].gameObject.SetActive(true);
            battleSkillItemList[i].SetData(dragonType, skillMapLvl);
        }
        for (int i = curDragonSkillLevelList.Count; i < battleSkillItemList.Count; i++)
        {
            battleSkillItemList[i].gameObject.SetActive(false);
        }
    }

}
