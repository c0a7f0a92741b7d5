/*
 * Two skill slot kinds. DragonSkillTrans reports availability from the dragon's level and
 * transform state, while DragonSkillJob maps each dragon type to one boost key, fills a buff from
 * the player's boosts, refreshes the slot's bar and returns true when that buff is running.
 */
using System.Collections.Generic;

public class DragonSkillTrans : ADragonSkillSlot
{
	public DragonSkillTrans(DragonCommonSkills dragonSkill, int skillIndex, string skillType = "")
		: base(dragonSkill, skillIndex, skillType)
	{
	}

	/// <summary>
	/// True when the dragon's transform is not 2 and, if the item lists a required level for this
	/// dragon type, the level meets it; for example, required 10 with level 12 and transform 0
	/// gives true.
	/// </summary>
	protected override bool UpdateSkill()
	{
		bool result = false;
		ShopItemVO shopItemVO = dragonSkill.skills[skillIndex];
		GreatDragon dragonByType = dragonSkill.city.GetDragonByType(dragonSkill.dragonType);
		if (shopItemVO.requirements.dragon_levels.ContainsKey(dragonSkill.dragonType))
		{
			if (dragonByType.level >= shopItemVO.requirements.dragon_levels[dragonSkill.dragonType] && dragonByType.transform != 2)
			{
				result = true;
			}
		}
		else if (dragonByType.transform != 2)
		{
			result = true;
		}
		return result;
	}
}

public class DragonSkillJob : ADragonSkillSlot
{
	public DragonSkillJob(DragonCommonSkills dragonSkill, int skillIndex, string skillType = "")
		: base(dragonSkill, skillIndex, skillType)
	{
	}

	protected override bool UpdateSkill()
	{
		bool result = false;
		Dictionary<string, long> boosts = dragonSkill.playerProxy.PlayerVO.boosts;
		BuffInfoVO buffInfoVO = dragonSkill.CreateUnitLifeMultiplierBuff();
		// Nightshade dragons use life_multiplier and always refresh the bar, even with a zeroed
		// buff; their result is true once the key exists, without checking Buffing.
		if (dragonSkill.dragonType == "NightshadeDragon")
		{
			if (boosts.ContainsKey("life_multiplier"))
			{
				GetBuffTime("life_multiplier", buffInfoVO);
				result = true;
			}
			else
			{
				buffInfoVO.duration = 0L;
				buffInfoVO.buffTime = 0L;
			}
			UpdateBuffItem(buffInfoVO);
			return result;
		}
		// Other types start from a zeroed buff and touch the bar only when their matching boost
		// key exists, so a missing boost leaves the item as it was.
		BuffInfoVO buffInfoVO2 = null;
		buffInfoVO.duration = 0L;
		buffInfoVO.buffTime = 0L;
		if (boosts.ContainsKey("safety") && dragonSkill.dragonType == "WaterDragon")
		{
			GetBuffTime("safety", buffInfoVO);
			// The safety buff is derived from the filled buff, and that derived buff drives both
			// the bar and the result.
			buffInfoVO2 = dragonSkill.CreateDragonSafetyBuff(buffInfoVO);
			if (buffInfoVO2.Buffing)
			{
				result = true;
			}
			UpdateBuffItem(buffInfoVO2);
		}
		// Each block pairs one boost key with one dragon type; since the types differ, at most one
		// block runs per call.
		if (boosts.ContainsKey("population") && dragonSkill.dragonType == "GreatDragon")
		{
			GetBuffTime("population", buffInfoVO);
			UpdateBuffItem(buffInfoVO);
			if (buffInfoVO.Buffing)
			{
				result = true;
			}
		}
		if (boosts.ContainsKey("hospitalcap") && dragonSkill.dragonType == "EarthDragon")
		{
			GetBuffTime("hospitalcap", buffInfoVO);
			UpdateBuffItem(buffInfoVO);
			if (buffInfoVO.Buffing)
			{
				result = true;
			}
		}
		if (boosts.ContainsKey("ranged_attack") && dragonSkill.dragonType == "FireDragon")
		{
			GetBuffTime("ranged_attack", buffInfoVO);
			UpdateBuffItem(buffInfoVO);
			if (buffInfoVO.Buffing)
			{
				result = true;
			}
		}
		if (boosts.ContainsKey("all_troops_defense") && dragonSkill.dragonType == "ToxicDragon")
		{
			GetBuffTime("all_troops_defense", buffInfoVO);
			UpdateBuffItem(buffInfoVO);
			if (buffInfoVO.Buffing)
			{
				result = true;
			}
		}
		if (boosts.ContainsKey("all_dragon_defense") && dragonSkill.dragonType == "FrostDragon")
		{
			GetBuffTime("all_dragon_defense", buffInfoVO);
			UpdateBuffItem(buffInfoVO);
			if (buffInfoVO.Buffing)
			{
				result = true;
			}
		}
		if (boosts.ContainsKey("all_troops_melee") && dragonSkill.dragonType == "DarkDragon")
		{
			GetBuffTime("all_troops_melee", buffInfoVO);
			UpdateBuffItem(buffInfoVO);
			if (buffInfoVO.Buffing)
			{
				result = true;
			}
		}
		if (boosts.ContainsKey("load") && dragonSkill.dragonType == "SilverDragon")
		{
			GetBuffTime("load", buffInfoVO);
			UpdateBuffItem(buffInfoVO);
			if (buffInfoVO.Buffing)
			{
				result = true;
			}
		}
		if (boosts.ContainsKey("all_troops_adv_attack") && dragonSkill.dragonType == "VoidDragon")
		{
			GetBuffTime("all_troops_adv_attack", buffInfoVO);
			UpdateBuffItem(buffInfoVO);
			if (buffInfoVO.Buffing)
			{
				result = true;
			}
		}
		return result;
	}
}
