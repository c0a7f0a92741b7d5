/*
 * Fills one panel of seven element-attribute rows for a dragon's advanced level. Init sets each
 * row's caption from a localization key plus a colon, HideTotalAndArmor collapses every row to its
 * dragon column, and UpdateUI looks up the level's template and pushes each element value into its
 * row, or hides the whole panel when no template exists.
 */
using PrivetorUtilities;
using UnityEngine;

public class DragonPropertiesAdvItemList : MonoBehaviour
{
	public DragonPropertiesItem attack;

	public DragonPropertiesItem penetrate;

	public DragonPropertiesItem defense;

	public DragonPropertiesItem crit;

	public DragonPropertiesItem offset;

	public DragonPropertiesItem block;

	public DragonPropertiesItem destruct;

	public void Init()
	{
		attack.lblPropertiesName.text = DI18n.T("troopevolution.element.attack") + ": ";
		penetrate.lblPropertiesName.text = DI18n.T("troopevolution.element.through") + ": ";
		defense.lblPropertiesName.text = DI18n.T("troopevolution.element.defense") + ": ";
		crit.lblPropertiesName.text = DI18n.T("troopevolution.element.blast") + ": ";
		offset.lblPropertiesName.text = DI18n.T("troopevolution.element.clean") + ": ";
		block.lblPropertiesName.text = DI18n.T("troopevolution.element.block") + ": ";
		destruct.lblPropertiesName.text = DI18n.T("troopevolution.element.break") + ": ";
	}

	public void HideTotalAndArmor()
	{
		attack.HideTotalAndArmor();
		penetrate.HideTotalAndArmor();
		defense.HideTotalAndArmor();
		crit.HideTotalAndArmor();
		offset.HideTotalAndArmor();
		block.HideTotalAndArmor();
		destruct.HideTotalAndArmor();
	}

	/// <summary>
	/// Returns false and deactivates the panel when AdvTemplate yields null for the level, so
	/// callers can tell whether anything is shown; otherwise it reactivates the panel before
	/// filling the rows.
	/// </summary>
	public bool UpdateUI(DragonDetailsVO dragon, int level)
	{
		DragonAdvLevelTemplateVO dragonAdvLevelTemplateVO = dragon.AdvTemplate(level);
		if (dragonAdvLevelTemplateVO == null)
		{
			base.gameObject.SetActive(value: false);
			return false;
		}
		base.gameObject.SetActive(value: true);
		attack.UpdateUI(dragonAdvLevelTemplateVO.elementAttack);
		penetrate.UpdateUI(dragonAdvLevelTemplateVO.elementPenetrate);
		defense.UpdateUI(dragonAdvLevelTemplateVO.elementDefense);
		crit.UpdateUI(dragonAdvLevelTemplateVO.elementCrit);
		offset.UpdateUI(dragonAdvLevelTemplateVO.elementOffset);
		block.UpdateUI(dragonAdvLevelTemplateVO.elementBlock);
		destruct.UpdateUI(dragonAdvLevelTemplateVO.elementDestruct);
		return true;
	}
}
