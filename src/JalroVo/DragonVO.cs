/*
 * Holds one dragon's battle state built from a record entry: name, slot, type, form, level, armor
 * and skill, with HP starting full and power starting at 0 of 3. The setters raise a DragonPvP
 * event carrying tileId, the old value and the new value, only when the value changes and before
 * storing it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SyveNia;

namespace JalroVo 
{
	public class DragonVO : AbstractActorVO
	{
		public string name;                                 //名称
		public int tileId;									//位置
        public int type;                                    //龙种类型
        public int skillId;                                 //主动技能ID
		public string skillIcon;                            //技能Icon
        public int transform;                               //转生形态
		public int level;                                  //等级
		public int power;									//怒气
		public int maxPower;								//最大怒气
		public int maxHp;									//最大Hp
		public int currentHp;								//当前Hp

        public List<BattleRecord.ArmorInfo> armors;

		public DragonVO(BattleRecord.DragonInfo dragonInfo)
		{
			name = dragonInfo.dragon_name;
            type = dragonInfo.type;
			// The record's form value is converted first, since the main asset name is derived
			// from both the type and the converted form.
			transform = DragonPvPCommon.GetPvPTransform(dragonInfo.dragon_transform);
            mainAsset = DragonPvPCommon.GetAssetNameFromDragonType(type, transform, 1);

			maxHp = currentHp = dragonInfo.life;
			tileId = dragonInfo.slot;
			power = 0;
			maxPower = 3;
			level = dragonInfo.level;
            armors = dragonInfo.armors;

            skillId = dragonInfo.skill_id;

            SkillVO skill = null;
            // The icon is left empty when no skill with that ID is found.
            Singleton<SkillPlayer>.Instance.GetSkillByID(skillId, out skill);
			if(skill != null)
			{
				skillIcon = skill.iconName;
			}else{
				skillIcon = string.Empty;
			}
		}

		public void Reset()
		{
			SetHp(maxHp);
			SetPower(0);
		}

		public int UpdateHp(int hpOffet)
		{
			// Clamps the result into 0..maxHp: with maxHp 100 and currentHp 50, an offset of -70
			// gives 0 and +80 gives 100.
			return SetHp(Math.Min(maxHp, Math.Max(0, (currentHp + hpOffet))));
		}

		public int SetHp(int value)
		{
			if(currentHp != value)
			{
				EventManager.Get().SendEvent(this, SyveNia.EventType.DragonPvP_UpdateHp, new object[] { tileId, currentHp, value });
				currentHp = value;
			}

			return currentHp;
		}

        public int SetMaxHp(int value)
        {
            if (maxHp != value)
            {
				EventManager.Get().SendEvent(this, SyveNia.EventType.DragonPvP_UpdateMaxHp, new object[] { tileId, maxHp, value });
                maxHp = value;
            }
            
            return maxHp;
        }

		public int SetPower(int value)
		{
			if(power != value)
			{
				EventManager.Get().SendEvent(this, SyveNia.EventType.DragonPvP_UpdatePower, new object[] { tileId, power, value });
				power = value;
			}

			return power;
		}
	}
}
