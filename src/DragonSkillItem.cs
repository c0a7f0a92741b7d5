/*
 * Lists one dragon skill from a ShopItemVO and locks it when the player's dragon of dragonType is
 * below the skill's required level. Setting Data does all the display work, and SetHandlers
 * connects the buy and info actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonSkillItem : DragonSkillItemBase
{
	/// <summary>
	/// Type returns this same name for every DragonSkillItem.
	/// </summary>
	public static string TypeName = "DragonSkillItem";

	public override string Type
	{
		get{ return TypeName;}
	}

	public override object Data
	{
		get
		{
			return rowData;
		}
		set
		{
			rowData = value;

			ShopItemVO DragonSkillInfo = rowData as ShopItemVO;

            lName.text = DragonSkillInfo.title;
            icon.spriteName = DragonSkillInfo.icon;

            int nPlayer = CityProxy.GetInstance().City.GetDragonByType(this.dragonType).level;
            // A missing entry gives -1, which the test below treats as no requirement.
            int require = DragonSkillInfo.requirements.dragon_levels.ContainsKey(dragonType) ? DragonSkillInfo.requirements.dragon_levels[dragonType] : -1;
            
            // A skill with no entry for this dragon, or a requirement of 0, is unlocked.
            if (require <= 0 || nPlayer >= require)
            {
                locked.gameObject.SetActive(false);
                lName.gameObject.SetActive(true);
                lCount.gameObject.SetActive(false);
                btnBuy.enabled = true;
                lRequire.gameObject.SetActive(false);
                this.isLocked = false;
                btnBuy.gameObject.SetActive(true);
            }
            else
            {
                // Locked example: a requirement of 10 with a level 7 dragon shows the lock,
                // replaces the icon, hides the buy button and writes the require-level text
                // followed by 10.
                locked.gameObject.SetActive(true);
                icon.spriteName = "one_0";

                lName.gameObject.SetActive(false);
                lCount.gameObject.SetActive(false);
                btnBuy.enabled = false;
                lRequire.gameObject.SetActive(true);
                lRequire.text = PrivetorUtilities.DI18n.T("common.require-level") + " " + require;
                this.isLocked = true;
                btnBuy.gameObject.SetActive(false);
            }

            progressBar.gameObject.SetActive(false);
		}
	}

    public ShopItemVO SkillInfo
    {
        get
        {
            // Null when rowData is not a ShopItemVO.
            return rowData as ShopItemVO;
        }
    }

    /// <summary>
    /// Both the Buy and Info keys must exist; handlers are added with +=, so a second call
    /// subscribes them twice.
    /// </summary>
    public override void SetHandlers(Dictionary<string, System.EventHandler<ListItem.ItemEventArgs>> handlers)
    {
        buy += handlers["Buy"];
        info += handlers["Info"];

    }
}
