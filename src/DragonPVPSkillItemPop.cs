/*
 * Skill popup that shows one dragon skill's level, experience bar, description and upgrade
 * buttons, and sends skill upgrades. Data takes either a DragonSkillPos, which picks a numbered
 * skill slot, or the dictionary of per-dragon texts used for the first skill. Both paths end in
 * RefreshData, which reads the current dragon from DragonFeedProxy and the skill value table from
 * ManifestProxy. Slot 0 takes its texts from the dictionary; higher slots take them from
 * localisation keys and, when the skill-level table is loaded, from setDes. The two upgrade
 * buttons share UpgradeImpl, with quantities 1 and 10.
 */
using System;
using System.Collections.Generic;
using KBN.DataTable;
using privetor;
using PrivetorUtilities;

public class DragonPVPSkillItemPop : UIPageMediator
{
    [AutoBind]
    public DragonSkillItem pvpItem;
    [AutoBind]
    public UILabel lblpvpItemName, lblpvpLevel, lblDamageName, lblDamageNum, lblDurationName, lblDurationNum, lblDesc;
    [AutoBind]
    public UIImageButton btnUpgrade;
    public UILabel lblUpgrade;
    public UIImageButton btnEnhance;
    public UILabel lblEnhance;
    [AutoBind]
    public UISprite itemIco;
    [AutoBind]
    public UILabel lblUpgradeItemNum;
    [AutoBind]
    public UISprite sprDamageIcon, sprDurationIcon;
    public UISlider sldExp;
    public UILabel sldVal;
    
    /// <summary>
    /// Skill slot index: 0 selects the dictionary-driven layout, and higher values select the
    /// localised one.
    /// </summary>
    private int pos;
    private Dictionary<string, DragonStringData> dataDic; 
    private DragonDetailsVO dragon;

    public void SetData(Dictionary<string, DragonStringData> data)
    {
        dataDic = data;
    }

    public override object Data
    {
        get
        {
            return base.Data;
        }

        set
        {
            base.Data = value;
            // The payload's string form picks the path. When it reads DragonSkillPos, the slot
            // becomes that position plus one; anything else is cast to the text dictionary and
            // leaves pos as it was.
            string val = data.ToString();
            if (val == "DragonSkillPos")
            {
                pos = ((DragonSkillPos)data).pos + 1;
            }
            else
            {
                dataDic = (Dictionary<string, DragonStringData>)data;
            }
            RefreshData();
        }
    }

    public void RefreshData()
    {
        DragonSkillValueVO vo = (ApplicationFacade.Instance.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO.dragonSkillValueVO;
        dragon = (ApplicationFacade.Instance.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy).CurrentDragon;
        int skillLvel = dragon.getSkilllLevelByPos(pos);
        // The value table is indexed from zero, while dragon ID and skill level start at 1, so
        // dragon 2 at skill level 3 reads entry [1].dragon[2].
        ValueVO valueVO = vo.dragon_skill_values[dragon.ID - 1].dragon[dragon.getSkilllLevelByPos(pos) - 1];
        lblUpgrade.text = DI18n.T("dialogs.troopupgrade.btnupgrade");
        lblEnhance.text = DI18n.T("dialogs.troopupgrade.btnupgrade") + " x10";
        lblpvpLevel.text = DI18n.T("common.level-abbreviation") + skillLvel;
        lblDurationName.text = DI18n.T("dialogs.dragonkeep.skill.duration") + ": ";
        int itemNum = PlayerProxy.Instance.PlayerVO.GetItemQuantity("DragonSkillUpgrade");
        // The item count sets the buttons: 0 disables both and shows the count in red, counts
        // below 10 allow only the single upgrade, and 10 or more also allow the x10 one.
        if (itemNum == 0)
        {
            btnUpgrade.isEnabled = false;
            btnEnhance.isEnabled = false;
            lblUpgradeItemNum.text = "[ff0000]" + itemNum.ToString();
        }
        else if (itemNum < 10)
        {
            btnUpgrade.isEnabled = true;
            btnEnhance.isEnabled = false;
            lblUpgradeItemNum.text = "[000000]" + itemNum.ToString();
        }
        else
        {
            btnUpgrade.isEnabled = true;
            btnEnhance.isEnabled = true;
            lblUpgradeItemNum.text = "[000000]" + itemNum.ToString();
        }

        int lvlSize = vo.dragon_skill_values[dragon.ID - 1].dragon.Count;
        int lvl = dragon.getSkilllLevelByPos(pos);
        int totalExp = valueVO.exp;
        int currExp = dragon.getSkillExpByPos(pos);
        // Below the last level, the bar shows experience toward the next level: 30 of 120 fills it
        // to 0.25 and reads 30/120. At the last level, the bar is full and shows the max-level
        // text.
        if (lvl < lvlSize)
        {
            sldExp.sliderValue = currExp / (float)totalExp;
            sldVal.text = currExp + "/" + totalExp;
        }
        else
        {
            sldExp.sliderValue = 1;
            sldVal.text = DI18n.T("notice.skill.maxlevel");
        }
        // Slot 0 shows the damage and duration rows, filled from the dictionary entry for the
        // dragon's type; other slots hide them.
        if (pos == 0)
        {
           
            lblDamageName.gameObject.SetActive(true);
            lblDamageNum.gameObject.SetActive(true);
            lblDurationNum.gameObject.SetActive(true);
            lblDurationName.gameObject.SetActive(true);
            sprDamageIcon.gameObject.SetActive(true);
            sprDurationIcon.gameObject.SetActive(true);
            lblDamageName.text = dataDic[dragon.dragonVO.type].damageName;
            lblDamageNum.text =  dataDic[dragon.dragonVO.type].damageNum;
            lblDurationNum.text = dataDic[dragon.dragonVO.type].durationNum + " " + DI18n.T("dialogs.dragonkeep.skill.turn"); 
            sprDamageIcon.name = dataDic[dragon.dragonVO.type].damageIcomName;
            sprDamageIcon.spriteName = dataDic[dragon.dragonVO.type].damageIconSprName;
            lblpvpItemName.text = dataDic[dragon.dragonVO.type].pvpItemName;
            lblDesc.text = dataDic[dragon.dragonVO.type].desc;
            pvpItem.icon.spriteName = dragon.dragonVO.type.ToLower() + "_skill_icon";
        }
        else
        {
            lblDamageName.gameObject.SetActive(false);
            lblDamageNum.gameObject.SetActive(false);
            lblDurationName.gameObject.SetActive(false);
            lblDurationNum.gameObject.SetActive(false);
            sprDamageIcon.gameObject.SetActive(false);
            sprDurationIcon.gameObject.SetActive(false);

            // Higher slots use key number pos plus one, so pos 1 reads skillname02 and its icon
            // ends in 1.
            string skilllName0 = "dialogs.dragonkeep.skill." + dragon.dragonType.ToLower() + "skillname0" + (pos + 1);
            lblpvpItemName.text = DI18n.T(skilllName0); ;

            pvpItem.icon.spriteName = dragon.dragonVO.type.ToLower() + "_skill_icon" + pos;

            // The description is rebuilt only when the skill-level table is loaded; otherwise
            // lblDesc keeps its previous text.
            if (CSVReader.DT_ORIGINAL_DRAGON_SKILL_LEVEL != null)
            {
                setDes(skillLvel);
            }
        }

        // Runs last, once both labels hold their final text.
        PrivetorUtilities.Utils.ConnectLabel(lblpvpItemName,lblpvpLevel,10,false,0);
    }

   /// <summary>
   /// Fills the placeholders of the localised description for slots 1 to 3 from the row for this
   /// dragon and skill level. Effect values are scaled by 100, so 0.15 becomes 15.
   /// </summary>
   private void setDes(int skillLvel)
    {
        CSV_ORIGINAL_DRAGON_SKILL_LEVEL skillLevelInfo = GetDragonSkillInfo(skillLvel);
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        switch (pos)
        {
            case 1:
                int len = skillLevelInfo.skill_2_effects.data.Length;
                // Placeholder names depend on the number of effects: one fills value; two fill
                // value1 and value2; three fill value, value1 and value2; any other count adds
                // none.
                if (len == 1)
                {
                    dictionary["value"] = skillLevelInfo.skill_2_effects.data[0].value * 100;
                }else if (skillLevelInfo.skill_2_effects.data.Length == 2)
                {
                    dictionary["value1"] = skillLevelInfo.skill_2_effects.data[0].value * 100;
                    dictionary["value2"] = skillLevelInfo.skill_2_effects.data[1].value * 100;
                }
                else if (skillLevelInfo.skill_2_effects.data.Length == 3)
                {
                    dictionary["value"] = skillLevelInfo.skill_2_effects.data[0].value * 100;
                    dictionary["value1"] = skillLevelInfo.skill_2_effects.data[1].value * 100;
                    dictionary["value2"] = skillLevelInfo.skill_2_effects.data[2].value * 100;
                }
                string targetString = "";
                // Joins the localised target names with commas, so two targets give Name1, Name2.
                for(int i = 0, num = skillLevelInfo.skill_2_targets.Length; i < num; ++i)
                {
                    targetString += DI18n.T("troops." + skillLevelInfo.skill_2_targets[i] + ".name");
                    if(i < num - 1)
                    {
                        targetString += ", ";
                    }
                }
                dictionary["targets"] = targetString;
                break;
            case 2:
                // value1 is set only when skill_3_x is below 1.
                if (skillLevelInfo.skill_3_x < 1)
                {
                    dictionary["value1"] = skillLevelInfo.skill_3_x * 100;
                }

                dictionary["value"] = skillLevelInfo.skill_3_y * 100;
                break;
            case 3:
                dictionary["value1"] = skillLevelInfo.skill_4_x * 100;
                // Scales the dragon's current-level ranged total by skill_4_b thousandths and
                // truncates the result; a total of 2400 with skill_4_b at 250 gives 600.
                float skill_value = dragon.Ranged(dragon.CurrentLevel).total * skillLevelInfo.skill_4_b / 1000f;
                dictionary["value2"] = (int)skill_value;
                dictionary["value3"] = skillLevelInfo.skill_4_z;
                break;
        }
        string descStr = "dialogs.dragonkeep.skill." + dragon.dragonType.ToLower() + "skilldesc0" + (pos + 1);
        lblDesc.text = DI18n.T(descStr, dictionary);
    }

    private DragonFeedProxy DragonFeedProxy
    {
        get
        {
            return ApplicationFacade.Instance.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy;
        }
    }

    void OnClickUpgradeSkill()
    {
        UpgradeImpl(1);
    }

    void OnClickEnhanceSkill()
    {
        UpgradeImpl(10);
    }

    /// <summary>
    /// Checks run in order. A skill already at or above the dragon's level only shows a warning.
    /// Next, too few upgrade items shows a warning naming the item, so qty 10 with 7 items warns.
    /// Only after both checks pass is the request sent with the one-based skill position.
    /// </summary>
    private void UpgradeImpl(int qty)
    {
        int itemNum = PlayerProxy.Instance.PlayerVO.GetItemQuantity("DragonSkillUpgrade");

        if (DragonFeedProxy.CurrentDragon.getSkilllLevelByPos(pos) >= DragonFeedProxy.CurrentDragon.CurrentLevel)
        {
            ConfirmationVO confirmation = new ConfirmationVO(DI18n.T("dialogs.dragonskill.noticeupgradedragon"), DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT, string.Empty, null, null, false, false, "", null, string.Empty);
            SendNotification("showConfirmation", confirmation);
        }
        else if (itemNum < qty)
        {
            Dictionary<string, object> Param = new Dictionary<string, object>();
            Param["item_name"] = DI18n.T("items.DragonSkillUpgrade.name");
            ConfirmationVO vo = new ConfirmationVO(DI18n.T("dialogs.dragonskill.notenoughitem", Param), DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT, string.Empty, null, null, false, false, "", null, string.Empty);
            SendNotification("showConfirmation", vo);
        }
        else
        {
            DragonFeedProxy.UpgradeDragonSkill(DragonFeedProxy.CurrentDragon.dragonVO.type, qty, pos + 1);
        }
    }

    /// <summary>
    /// Scans every row of the skill-level table and returns the first one whose dragon name and
    /// skill level both match.
    /// </summary>
    private CSV_ORIGINAL_DRAGON_SKILL_LEVEL GetDragonSkillInfo(int skillLevel)
    {
        List<CSV_ORIGINAL_DRAGON_SKILL_LEVEL> dragonInfo = new List<CSV_ORIGINAL_DRAGON_SKILL_LEVEL>();
        CSVReader.DT_ORIGINAL_DRAGON_SKILL_LEVEL.Each((IDataItem obj) =>
        {
            CSV_ORIGINAL_DRAGON_SKILL_LEVEL info = obj as CSV_ORIGINAL_DRAGON_SKILL_LEVEL;
            if (info != null && dragon.dragonType == info.dragon_name && skillLevel == info.skill_level)
            {
                dragonInfo.Add(info);
            }
            return;
        });
        return dragonInfo[0];
    }
}
