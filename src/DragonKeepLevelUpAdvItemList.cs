/*
 * Shows a dragon's seven elemental properties, comparing its current level with a chosen level.
 * Init fills each row's name label with localized text and a trailing colon. UpdateUI then fetches
 * the templates for both levels and passes each property's pair of values to its row.
 */
using UnityEngine;

public class DragonKeepLevelUpAdvItemList : MonoBehaviour {	
	public DragonKeepPropertiesItem attack;
	public DragonKeepPropertiesItem penetrate;
	public DragonKeepPropertiesItem defense;
	public DragonKeepPropertiesItem crit;
	public DragonKeepPropertiesItem offset;
	public DragonKeepPropertiesItem block;
	public DragonKeepPropertiesItem destruct;

	public void Init(){
        attack.lblPropertiesName.text = PrivetorUtilities.DI18n.T("troopevolution.element.attack") + ": ";
        penetrate.lblPropertiesName.text = PrivetorUtilities.DI18n.T("troopevolution.element.through") + ": ";
        defense.lblPropertiesName.text = PrivetorUtilities.DI18n.T("troopevolution.element.defense") + ": ";
        crit.lblPropertiesName.text = PrivetorUtilities.DI18n.T("troopevolution.element.blast") + ": ";
        offset.lblPropertiesName.text = PrivetorUtilities.DI18n.T("troopevolution.element.clean") + ": ";
        block.lblPropertiesName.text = PrivetorUtilities.DI18n.T("troopevolution.element.block") + ": ";
        destruct.lblPropertiesName.text = PrivetorUtilities.DI18n.T("troopevolution.element.break") + ": ";
	}

	/// <summary>
	/// The level argument is the level to compare against, and dragon.CurrentLevel supplies the
	/// baseline.
	/// </summary>
	public void UpdateUI(DragonDetailsVO dragon,int level){
		DragonAdvLevelTemplateVO nextLevelModels = dragon.AdvTemplate(level);
		DragonAdvLevelTemplateVO currentModels = dragon.AdvTemplate(dragon.CurrentLevel);
		// Without a template for the current level there is no baseline, so the whole list is
		// hidden.
		if(currentModels == null){
			gameObject.SetActive(false);
			return;
		}
		// A missing template for the target level is replaced by a default-constructed one, so
		// each row still gets a next value.
		if(nextLevelModels == null){
			nextLevelModels = new DragonAdvLevelTemplateVO();
		}
		gameObject.SetActive(true);

		// The casts truncate each value to int, and SetData takes the target-level value first and
		// the current-level value second.
		attack.SetData((int)nextLevelModels.elementAttack,(int)currentModels.elementAttack);
		penetrate.SetData((int)nextLevelModels.elementPenetrate,(int)currentModels.elementPenetrate);
		defense.SetData((int)nextLevelModels.elementDefense,(int)currentModels.elementDefense);
		crit.SetData((int)nextLevelModels.elementCrit,(int)currentModels.elementCrit);
		offset.SetData((int)nextLevelModels.elementOffset,(int)currentModels.elementOffset);	
		block.SetData((int)nextLevelModels.elementBlock,(int)currentModels.elementBlock);	
		destruct.SetData((int)nextLevelModels.elementDestruct,(int)currentModels.elementDestruct);	
	}
}
