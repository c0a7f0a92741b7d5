/*
 * Fills one troop row in a list with an icon, localized name and description, owned count, upgrade
 * level with color and stars, and a lock image. UpdateContent reads the row's TroopManifestVO from
 * the cell. It then calls TextAlignCenter to stack the title, owned count and description
 * vertically beside the icon once their texts are set. The owned count comes from the city, or
 * from the alliance battle delegate when alliance_battle_assignment is set.
 */
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;
using privetor;

/// <summary>
/// 兵种信息
/// </summary>
public class TroopListItem : DListItem {
	
	public UILabel ownedLabel;
	public UILabel levelLabel;
	public LoadTexture lockImage;
	public TroopLevelStar troopLevelStar;
	/// <summary>
	/// When true, the owned count is read from the alliance battle delegate instead of the city's
	/// troop count, so it must be set before UpdateContent runs.
	/// </summary>
	public bool alliance_battle_assignment = false;

	public static string TypeName = "TroopListItem";	
	public override string Type {
		get { return TypeName; }
	}

    protected override void Awake()
    {
        base.Awake();
        // Stays hidden until UpdateContent decides whether the troop's instant-train requirement
        // is unmet.
        lockImage.gameObject.SetActive(false);
    }
	
    /// <summary>
    /// 更新内容
    /// </summary>
	public override void UpdateContent() {
		// update the main content
		image.spriteName = (vo.type).ToLower();
		title.text = DI18n.T("troops." + (vo.type).ToLower() + ".name");
		
		// With the troop tier feature on, descriptions come from the "troops.classic." key family
		// instead of the plain one.
		bool activeTiers = ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER);
		if (activeTiers){          
			description.text = DI18n.T("troops.classic." + (vo.type).ToLower() + ".description");
		}
		else{
			description.text = DI18n.T("troops." + (vo.type).ToLower() + ".description");
		}

        if (!alliance_battle_assignment)
        {
            ownedLabel.text = DI18n.T("common.owned") + ": " + Utils.FormattedNumber(CityProxy.GetInstance().City.GetTroopNum(vo.type));
        }
        else
        {
            ownedLabel.text = DI18n.T("common.owned") + ": " + Utils.FormattedNumber(AvAProxy.Instance.BattleDelegate.GetTroopCountByType(vo.type));
        }
		
		// Runs after all three texts are set, because the positions depend on each label's
		// measured height.
		TextAlignCenter();
		
        TroopUpgradeProxy troopProxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
        int troopLevel = troopProxy.GetTroopLevelInfoByTroopType(vo.type);
		// Level 0 shows no level text, while level 3 shows a space, the localized abbreviation and
		// "3".
		levelLabel.text =  troopLevel == 0 ? string.Empty : " " + DI18n.T("common.level-abbreviation") + troopLevel.ToString();
		levelLabel.color = NGUITools.ParseColor(TroopConstants.ColorByLv(troopLevel), 0);
		TroopConstants.AlignText(new List<UILabel>{title, levelLabel}, 1, 0, 0);
		
		// The star count is converted from the same level used for the label and its color.
		troopLevelStar.SetStarCount(TroopConstants.LevelToStar(troopLevel));
		
        if (!vo.special) {
            // Special troops never show the lock; other troops show it when the player fails the
            // instant-train requirement.
            lockImage.gameObject.SetActive(!PlayerProxy.Instance.CheckInstantTrainRequirement(vo.requirementVO));
        } else {
            lockImage.gameObject.SetActive(false);
		}
	}
	
    /// <summary>
    /// 文本对其方式
    /// </summary>
    protected override void TextAlignCenter()
    {
		// Sums the scaled heights of the three labels and offsets the title from the icon by that
		// amount. With a total of 60, the title's y is icon y - (64 - 30) = icon y - 34. The owned
		// label sits one title height below the title, and the description one owned-label height
		// below that, all sharing the title's x.
		float total = title.relativeSize.y * title.transform.localScale.y + ownedLabel.relativeSize.y * ownedLabel.transform.localScale.y + description.relativeSize.y * description.transform.localScale.y;
		
		title.transform.localPosition = new Vector3(title.transform.localPosition.x, image.transform.localPosition.y - ( 64 - total / 2 ), title.transform.localPosition.z);
		ownedLabel.transform.localPosition = new Vector3(title.transform.localPosition.x, title.transform.localPosition.y - title.relativeSize.y * title.transform.localScale.y, ownedLabel.transform.localPosition.z);
        description.transform.localPosition = new Vector3(ownedLabel.transform.localPosition.x, ownedLabel.transform.localPosition.y - ownedLabel.relativeSize.y * ownedLabel.transform.localScale.y, description.transform.localPosition.z);
	}
	
    /// <summary>
    /// troopinfo
    /// </summary>
	public TroopManifestVO vo {
		// Casts the cell's value object, so the cell must hold a TroopManifestVO.
		get { return (TroopManifestVO)_cell.vo; }
	}	
}
