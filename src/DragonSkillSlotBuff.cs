/*
 * Skill slot whose state comes from a boost keyed by buffPrefix plus the slot's skillType. It
 * returns true when that boost exists, and refreshes the item's bar only if the shop item's target
 * matches the type.
 */
using System.Collections.Generic;

public class DragonSkillSlotBuff : ADragonSkillSlot
{
	public DragonSkillSlotBuff(DragonCommonSkills dragonSkill, int skillIndex, string skillType = "")
		: base(dragonSkill, skillIndex, skillType)
	{
	}

	protected override bool UpdateSkill()
	{
		bool result = false;
		ShopItemVO shopItemVO = dragonSkill.skills[skillIndex];
		Dictionary<string, long> boosts = dragonSkill.playerProxy.PlayerVO.boosts;
		BuffInfoVO buffInfoVO = dragonSkill.CreateUnitLifeMultiplierBuff();
		buffInfoVO.type = skillType;
		if (boosts.ContainsKey(dragonSkill.buffPrefix + buffInfoVO.type))
		{
			GetBuffTime(dragonSkill.buffPrefix + buffInfoVO.type, buffInfoVO);
			result = true;
		}
		else
		{
			buffInfoVO.duration = 0L;
			buffInfoVO.buffTime = 0L;
		}
		// A null item, args or target, or a mismatch, leaves the item untouched, while the result
		// still reflects whether the boost exists.
		if (shopItemVO != null && shopItemVO.ext_args != null && shopItemVO.ext_args.target != null && shopItemVO.ext_args.target.ToString() == buffInfoVO.type)
		{
			UpdateBuffItem(buffInfoVO);
		}
		return result;
	}
}
