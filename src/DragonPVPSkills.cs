/*
 * Builds display text for a dragon's PvP skills and pushes it into the skill UI. UpdatePVPSkill is
 * the entry point: it reads the current dragon from the feed proxy, has InitStringData rebuild a
 * map of skill texts keyed by dragon type name, and hands that map to the single skill item. It
 * then unlocks or locks each slot in the new-style item list against a required level. Last, it
 * sets the title and broadcasts the same map. Each skill number is computed from a configured base
 * value plus a multiple of the dragon's life or its averaged melee and ranged stats.
 */
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;

public class DragonPVPSkills : MonoBehaviour {

	[AutoBind]
	public UILabel			lblPvPTitle;

	/// <summary>
	/// Receives the whole text map together with the dragon type, so it is updated even when
	/// pvpSkillItemList is null.
	/// </summary>
	public	DragonPVPSkillItem 	dragonPVPSkillItem;
	
	/// <summary>
	/// Slot i in this list is gated by requireLevel[i], so the two are paired by index.
	/// </summary>
	public List<DragonPVPSkillItemNew>	pvpSkillItemList;
	
	/// <summary>
	/// Dragon levels that unlock the slots by index: slot 0 at 21, slot 1 at 31, slot 2 at 41. It
	/// is public and static, so every instance shares it and any code can change it.
	/// </summary>
	public static int[] requireLevel = {21,31,41};
	
	/// <summary>
	/// Keyed by dragon type name and replaced with a fresh dictionary on each InitStringData call,
	/// so readers holding the old map do not see later rebuilds.
	/// </summary>
	private Dictionary<string, DragonStringData> dragonStringDataDic;

	private DragonSkillProxy dragonSkillProxy;
	
	/// <summary>
	/// Reads skill config and the current dragon, computes one DragonStringData per dragon type,
	/// and stores them all in dragonStringDataDic. It returns without touching the map when no
	/// dragon is selected, so the previous map, or null on first use, stays in place.
	/// </summary>
	private void InitStringData()
	{
		
		privetor.DragonSkillValueVO dragonSkillValueVO = (ApplicationFacade.Instance.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO.dragonSkillValueVO;
		
		DragonDetailsVO dragonDetails = (ApplicationFacade.Instance.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy).CurrentDragon;
		
		if(dragonDetails == null)
			return;
		
		int dragonLevel = dragonDetails.CurrentLevel;
		
		// Damage skills use the average of melee and ranged totals at the current level, e.g.
		// melee 100 and ranged 60 give 80.
		double meleeAndRangeValue =  ((dragonDetails.Melee(dragonLevel)).total + (dragonDetails.Ranged(dragonLevel)).total)/2f;

		double lifeValue = dragonDetails.Life(dragonLevel).total;
		
		double DamageValue = meleeAndRangeValue;
		
		// The dragon ID and current skill level are used as 1-based indexes into the config
		// arrays, so a value of 0 would index -1 and throw.
		double BaseValue = dragonSkillValueVO.dragon_skill_values[dragonDetails.ID - 1].dragon[dragonDetails.CurrentSkillLevel - 1].base_value;
		
		DragonStringData greatDragonStringData = new DragonStringData();
		
		greatDragonStringData.damageName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.defense")	+ ": ";
		// Defense scales with life. With BaseValue 50 and life 1000, this gives 50 + 150 = 200.
		greatDragonStringData.damageNum = ((int)(BaseValue + lifeValue*0.15f)).ToString();
		// Durations are fixed strings here, not derived from config.
		greatDragonStringData.durationNum = "2";
		greatDragonStringData.damageIcomName = "DragonFeed";
		greatDragonStringData.damageIconSprName = "defense";
		greatDragonStringData.pvpItemName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.greatdragonskillname");
		greatDragonStringData.desc = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.greatdragonskilldesc");
		
		DragonStringData waterDragonStringData = new DragonStringData();
		
		waterDragonStringData.damageName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.cure") + ": ";
		// Cure scales with the averaged attack. With BaseValue 50 and average 80, this gives 50 +
		// 32 = 82.
		waterDragonStringData.damageNum = ((int)(BaseValue + DamageValue*0.4f)).ToString();
		waterDragonStringData.durationNum = "1";
		waterDragonStringData.damageIcomName = "DragonFeed";
		waterDragonStringData.damageIconSprName =  "life";
		waterDragonStringData.pvpItemName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.waterdragonskillname");
		waterDragonStringData.desc = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.waterdragonskilldesc");
		
		DragonStringData nightshadeDragonStringData = new DragonStringData();
		
		nightshadeDragonStringData.damageName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.damage") + ": ";
		// With BaseValue 50 and average 80, this gives 50 + 120 = 170.
		nightshadeDragonStringData.damageNum = ((int)(BaseValue + DamageValue*1.5f)).ToString();
		nightshadeDragonStringData.durationNum = "1";
		nightshadeDragonStringData.damageIcomName = "decoration";
		nightshadeDragonStringData.damageIconSprName = "melee_attack";
		nightshadeDragonStringData.pvpItemName = PrivetorUtilities.DI18n.T("");
		nightshadeDragonStringData.desc = PrivetorUtilities.DI18n.T("");
		
		DragonStringData earthDragonStringData = new DragonStringData();
		
		earthDragonStringData.damageName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.defense") + ": ";
		// The int cast truncates. With BaseValue 50 and life 990, 50 + 66.33 becomes 116.
		earthDragonStringData.damageNum =  ((int)(BaseValue + lifeValue*0.067f)).ToString();
		earthDragonStringData.durationNum = "2";
		earthDragonStringData.damageIcomName = "DragonFeed";
		earthDragonStringData.damageIconSprName = "defense";
		earthDragonStringData.pvpItemName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.earthdragonskillname");
		earthDragonStringData.desc = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.earthdragonskilldesc");
		
		DragonStringData fireDragonStringData = new DragonStringData();
		
		fireDragonStringData.damageName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.damage") + ": ";
		// A factor of 1 makes the number simply base plus average attack. Every type from here to
		// the end uses the same formula.
		fireDragonStringData.damageNum = ((int)(BaseValue + DamageValue*1)).ToString();
		fireDragonStringData.durationNum = "1";
		fireDragonStringData.damageIcomName = "decoration";
		fireDragonStringData.damageIconSprName =   "melee_attack";
		fireDragonStringData.pvpItemName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.firedragonskillname");
		fireDragonStringData.desc = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.firedragonskilldesc");
		
		DragonStringData toxicDragonStringData = new DragonStringData();
		
		toxicDragonStringData.damageName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.damage") + ": ";
		toxicDragonStringData.damageNum = ((int)(BaseValue + DamageValue*1)).ToString();
		toxicDragonStringData.durationNum = "1";
		toxicDragonStringData.damageIcomName = "decoration";
		toxicDragonStringData.damageIconSprName = "melee_attack";
		toxicDragonStringData.pvpItemName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.toxicdragonskillname");

		// One dictionary supplies the "value" placeholder for the description lookups. Each later
		// type reassigns its "value" entry just before its own lookup.
		var dict = new Dictionary<string, object>();
		// The placeholder value is computed with the same expression as damageNum, so the
		// description and the number agree.
		dict["value"] = ((int)(BaseValue + DamageValue*1)).ToString();
		toxicDragonStringData.desc = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.toxicdragonskilldesc", dict);

		DragonStringData frostDragonStringData = new DragonStringData();
		
		frostDragonStringData.damageName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.damage") + ": ";
		frostDragonStringData.damageNum = ((int)(BaseValue + DamageValue*1)).ToString();
		frostDragonStringData.durationNum = "1";
		frostDragonStringData.damageIcomName = "decoration";
		frostDragonStringData.damageIconSprName =  "melee_attack";
		frostDragonStringData.pvpItemName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.frostdragonskillname");

		// Overwrites the entry set for the toxic description before the frost lookup.
		dict["value"] = ((int)(BaseValue + DamageValue*1)).ToString();
		frostDragonStringData.desc = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.frostdragonskilldesc", dict);
		
		DragonStringData darkDragonStringData = new DragonStringData();
		
		darkDragonStringData.damageName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.damage") + ": ";
		darkDragonStringData.damageNum = ((int)(BaseValue + DamageValue*1)).ToString();
		darkDragonStringData.durationNum = "2";
		darkDragonStringData.damageIcomName = "decoration";
		darkDragonStringData.damageIconSprName = "melee_attack";
		darkDragonStringData.pvpItemName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.darkdragonskillname01");

		dict["value"] = ((int)(BaseValue + DamageValue*1)).ToString();
		darkDragonStringData.desc = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.darkdragonskilldesc01", dict);
		
		DragonStringData silverDragonStringData = new DragonStringData();
		
		silverDragonStringData.damageName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.damage") + ": ";
		silverDragonStringData.damageNum = ((int)(BaseValue + DamageValue*1)).ToString();
		silverDragonStringData.durationNum = "1";
		silverDragonStringData.damageIcomName = "decoration";
		silverDragonStringData.damageIconSprName = "melee_attack";
		silverDragonStringData.pvpItemName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.silverdragonskillname");
		

		dict["value"] = ((int)(BaseValue + DamageValue*1)).ToString();
		silverDragonStringData.desc = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.silverdragonskilldesc01", dict);
		
		DragonStringData voidDragonStringData = new DragonStringData();
		
		voidDragonStringData.damageName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.damage") + ": ";
		voidDragonStringData.damageNum = ((int)(BaseValue + DamageValue*1)).ToString();
		voidDragonStringData.durationNum = "1";
		voidDragonStringData.damageIcomName = "decoration";
		voidDragonStringData.damageIconSprName = "melee_attack";
		voidDragonStringData.pvpItemName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.voiddragonskillname01");

		dict["value"] = ((int)(BaseValue + DamageValue*1)).ToString();
		voidDragonStringData.desc = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.voiddragonskilldesc01", dict);
		
		// A new dictionary is created on each call, so the Add calls below cannot hit a duplicate
		// key from an earlier call.
		dragonStringDataDic = new Dictionary<string, DragonStringData>();
		
		dragonStringDataDic.Add("GreatDragon",greatDragonStringData);
		
		dragonStringDataDic.Add("WaterDragon",waterDragonStringData);
		
		dragonStringDataDic.Add("NightshadeDragon",nightshadeDragonStringData);
		
		dragonStringDataDic.Add("EarthDragon",earthDragonStringData);
		
		dragonStringDataDic.Add("FireDragon",fireDragonStringData);
		
		dragonStringDataDic.Add("ToxicDragon",toxicDragonStringData);
		
		dragonStringDataDic.Add("FrostDragon",frostDragonStringData);
		
		dragonStringDataDic.Add("DarkDragon",darkDragonStringData);
		
		dragonStringDataDic.Add("SilverDragon",silverDragonStringData);
		
		dragonStringDataDic.Add("VoidDragon",voidDragonStringData);
	}
	
	/// <summary>
	/// Refreshes all PvP skill UI for the current dragon. It does nothing when no dragon is
	/// selected.
	/// </summary>
	public void UpdatePVPSkill()
	{
		
		DragonDetailsVO dragonDetails = (ApplicationFacade.Instance.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy).CurrentDragon;
		
		if(dragonDetails == null)
			return;
		
		// The map must be rebuilt before SetData below reads it. InitStringData fetches the
		// current dragon again on its own.
		InitStringData();
		
		int dragonLevel = dragonDetails.CurrentLevel;

		dragonPVPSkillItem.SetData(dragonDetails.dragonType,dragonStringDataDic);

		if(pvpSkillItemList == null)
			return;

		for(int i =0;i < pvpSkillItemList.Count;i++)
		{
			// For example, at level 35 slots 0 and 1 are unlocked with their position, while slot
			// 2 stays locked showing 41.
			if(dragonLevel >= requireLevel[i])
			{
				DragonSkillPos skillPos = new DragonSkillPos();
				
				skillPos.pos = i;
				
				// Unlocked slots get the dragon type and their index wrapped in a DragonSkillPos.
				pvpSkillItemList[i].SetData(dragonDetails.dragonType,skillPos);

			}
			else
			{
				// Locked slots are reset first, then given the localized requirement text followed
				// by the level.
				pvpSkillItemList[i].initUIData();
				pvpSkillItemList[i].lRequire.text = PrivetorUtilities.DI18n.T("common.require-level") + " " + requireLevel[i];

			}
		}
		
		// The title is set only after the slot loop. An early return on a null list leaves it
		// unchanged.
		lblPvPTitle.text = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.coliseumnskill");

		// Listeners receive the same map instance that was just built and given to
		// dragonPVPSkillItem.
		ApplicationFacade.Instance.SendNotification("dragonpvpskillupgradeinfochange",dragonStringDataDic);
	}
}
