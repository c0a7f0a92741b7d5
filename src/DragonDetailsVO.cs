/*
 * Wraps one dragon type together with its per-level template rows and derives display values from
 * them. Level, experience and skill state come from static dictionaries on DragonExtVO, keyed by
 * the dragon's numeric id, which DragonFeedProxy fills from server responses. When a dictionary or
 * key is absent, the getters fall back to fixed defaults. Stat methods add a template row's base
 * value to the matching armor value on the city's dragon. The template list must be filled, as
 * DragonFeedProxy.DragonList does, before any level-based getter runs, because each getter finds
 * its row by level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KBN.DataTable;
using UnityEngine;
using Object = UnityEngine.Object;
public class DragonDetailsVO
{
	/// <summary>
	/// Result of the stat methods: dragon is the template value for the level, gear the armor
	/// bonus, and total their sum.
	/// </summary>
	public class DragonAttribute
	{
		public float total;
		public float dragon;
		public float gear;
	}
	public const string DRAGON_HEADE_IMG_PREFIX = "dragonhead";
	public const string DRAGON_BIG_IMG_PREFIX = "dragonbig";
	public string dragonType;
	public List<DragonLevelTemplateVO> template;
	public DragonDetailsVO()
	{
	}
	public GreatDragon dragonVO
	{
		get
		{
			return CityProxy.instance.City.GetDragonByType(this.dragonType);
		}
	}
	/// <summary>
	/// Maps a level to an image band: 7 or below gives 0, 8–20 gives 1, 21–29 gives 2, 30–39 gives
	/// 3, 40–49 gives 4, and 50 or above gives 5. For example, level 25 gives 2. The starting value
	/// of 1 is overwritten in every branch.
	/// </summary>
	public int GetImageSuffixByDragonLevel(int level)
	{
		int num = 1;
		if (level <= 7)
		{
			num = 0;
		}
		else
		{
			if (level <= 20)
			{
				num = 1;
			}
			else
			{
				if (level <= 29)
				{
					num = 2;
				}
				else
				{
					if (level <= 39)
					{
						num = 3;
					}
					else
					{
						if (level <= 49)
						{
							num = 4;
						}
						else
						{
							num = 5;
						}
					}
				}
			}
		}
		return num;
	}
	public bool IsTransformIng
	{
		get
		{
            // True when the transform stored on the city dragon differs from the one in the
            // template row for CurrentLevel.
            return !this.dragonVO.transform.Equals(this.transform);
		}
	}
	public int transform
	{
		get
		{
			// Find returns null when no row has CurrentLevel, so reading transform then throws;
			// template must hold a row for the current level.
			return this.template.Find((DragonLevelTemplateVO vo) => vo.level == this.CurrentLevel).transform;
		}
	}
	public bool NeedUpgradeItem
	{
		get
		{
			return !string.IsNullOrEmpty(this.UpgradeItemName);
		}
	}
	public string UpgradeItemName
	{
		get
		{
			// A level equal to the row count is treated as the top level, so NeedUpgradeItem
			// becomes false there.
			if (this.CurrentLevel == this.template.Count)
			{
				return string.Empty;
			}
			return this.template.Find((DragonLevelTemplateVO vo) => vo.level == this.CurrentLevel + 1).item;
		}
	}
	public int CurrentExp
	{
		get
		{
			if (DragonExtVO.DragonExp != null && DragonExtVO.DragonExp.ContainsKey(this.ID))
			{
				return DragonExtVO.DragonExp[this.ID];
			}
			return 0;
		}
	}
	public int TotalExp
	{
		get
		{
			// At the top level the current row is read instead of the next one. With 50 rows,
			// level 50 reads row 50, while level 12 reads row 13.
			int nextLevel = (this.CurrentLevel == this.template.Count) ? this.CurrentLevel : (this.CurrentLevel + 1);
			return this.template.Find((DragonLevelTemplateVO vo) => vo.level == nextLevel).totalExp;
		}
	}
	public int CurrentLevel
	{
		get
		{
			if (DragonExtVO.DragonLevel != null && DragonExtVO.DragonLevel.ContainsKey(this.ID))
			{
				return DragonExtVO.DragonLevel[this.ID];
			}
			// Default when no level has been seeded for this id.
			return 2;
		}
	}
	
	/// <summary>
	/// pos is a zero-based index into this dragon's skill-level array; a missing dictionary, id or
	/// slot yields level 1.
	/// </summary>
	public int getSkilllLevelByPos(int pos)
	{
		if (DragonExtVO.DragonSkillLevels != null && DragonExtVO.DragonSkillLevels.ContainsKey(this.ID))
		{
			int[] skillLevels = DragonExtVO.DragonSkillLevels[this.ID];
			if (pos < skillLevels.Length)
			{
				return skillLevels[pos];
			}
		}
		return 1;
	}
	
	public int CurrentSkillLevel
	{
		get
		{
			if (DragonExtVO.DragonSkillLevel != null && DragonExtVO.DragonSkillLevel.ContainsKey(this.ID))
			{
				return DragonExtVO.DragonSkillLevel[this.ID];
			}
			return 1;
		}
	}
	/// <summary>
	/// Same lookup as getSkilllLevelByPos but over skill experience, defaulting to 0.
	/// </summary>
	public int getSkillExpByPos(int pos)
	{
		if (DragonExtVO.DragonSkillExps != null && DragonExtVO.DragonSkillExps.ContainsKey(this.ID))
		{
			int[] skillexps = DragonExtVO.DragonSkillExps[this.ID];
			if (pos < skillexps.Length)
			{
				return skillexps[pos];
			}
		}
		return 0;
	}
	public int CurrentSkillExp
	{
		get
		{
			if (DragonExtVO.DragonSkillExp != null && DragonExtVO.DragonSkillExp.ContainsKey(this.ID))
			{
				return DragonExtVO.DragonSkillExp[this.ID];
			}
			return 0;
		}
	}
	public int ID
	{
		get
		{
			// Every DragonExtVO lookup in this class is keyed by this id.
			return DragonConstants.DRAGON_IDS[this.dragonType];
		}
	}
	public string DragonHeadImage
	{
		get
		{
			return string.Empty;
		}
	}
	/// <summary>
	/// Template life at the given level plus the dragon's armor life bonus. For example, 1000 + 200
	/// gives a total of 1200. The stat methods below follow the same pattern.
	/// </summary>
	public DragonDetailsVO.DragonAttribute Life (int level)
	{
		DragonDetailsVO.DragonAttribute attribute = new DragonDetailsVO.DragonAttribute();
		attribute.dragon = (float)this.template.Find((DragonLevelTemplateVO vo) => vo.level == level).life;
		attribute.gear = (float)this.dragonVO.maximum_life_setarmor;
		attribute.total = attribute.dragon + attribute.gear;
		return attribute;
	}
	public DragonDetailsVO.DragonAttribute Defense(int level)
	{
		DragonDetailsVO.DragonAttribute attribute = new DragonDetailsVO.DragonAttribute();
		attribute.dragon = (float)this.template.Find((DragonLevelTemplateVO vo) => vo.level == level).defense;
		attribute.gear = (float)this.dragonVO.defense_setarmor;
		attribute.total = attribute.dragon + attribute.gear;
		return attribute;
	}
	public DragonDetailsVO.DragonAttribute Melee(int level)
	{
		DragonDetailsVO.DragonAttribute attribute = new DragonDetailsVO.DragonAttribute();
		attribute.dragon = (float)this.template.Find((DragonLevelTemplateVO vo) => vo.level == level).melee;
		attribute.gear = this.dragonVO.melee_attack_setarmor;
		attribute.total = attribute.dragon + attribute.gear;
		return attribute;
	}
	public DragonDetailsVO.DragonAttribute Ranged(int level)
	{
		DragonDetailsVO.DragonAttribute attribute = new DragonDetailsVO.DragonAttribute();
		attribute.dragon = (float)this.template.Find((DragonLevelTemplateVO vo) => vo.level == level).ranged;
		attribute.gear = this.dragonVO.ranged_attack_setarmor;
		attribute.total = attribute.dragon + attribute.gear;
		return attribute;
	}
	public DragonDetailsVO.DragonAttribute Range(int level)
	{
		DragonDetailsVO.DragonAttribute attribute = new DragonDetailsVO.DragonAttribute();
		attribute.dragon = (float)this.template.Find((DragonLevelTemplateVO vo) => vo.level == level).range;
		attribute.gear = (float)this.dragonVO.range_setarmor;
		attribute.total = attribute.dragon + attribute.gear;
		return attribute;
	}
	public DragonDetailsVO.DragonAttribute Speed(int level)
	{
		DragonDetailsVO.DragonAttribute attribute = new DragonDetailsVO.DragonAttribute();
		attribute.dragon = (float)this.template.Find((DragonLevelTemplateVO vo) => vo.level == level).speed;
		attribute.gear = (float)this.dragonVO.speed_setarmor;
		attribute.total = attribute.dragon + attribute.gear;
		return attribute;
	}
	public DragonDetailsVO.DragonAttribute Load(int level) 
	{
		DragonDetailsVO.DragonAttribute attribute = new DragonDetailsVO.DragonAttribute();
		attribute.dragon = (float)this.template.Find((DragonLevelTemplateVO vo) => vo.level == level).load;
		attribute.gear = (float)this.dragonVO.load_setarmor;
		attribute.total = attribute.dragon + attribute.gear;
		return attribute;
	}
	/// <summary>
	/// Returns the advanced-level template attached to the row for the given level.
	/// </summary>
	public DragonAdvLevelTemplateVO AdvTemplate(int level)
	{
		DragonAdvLevelTemplateVO advTemplate = this.template.Find((DragonLevelTemplateVO vo) => vo.level == level).advLevelTemplateVO;
		return advTemplate;
	}
	/// <summary>
	/// Might from the level row plus the skill might for CurrentSkillLevel. Both ID and skill level
	/// are one-based and shifted down by one to index the manifest arrays, so the default skill
	/// level 1 reads the first entry.
	/// </summary>
	public int Power(int level)
	{
		privetor.DragonSkillValueVO skillValues = (ApplicationFacade.Instance.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO.dragonSkillValueVO;
		int skillpower = skillValues.dragon_skill_values[this.ID - 1].dragon[this.CurrentSkillLevel - 1].add_might;
		return this.template.Find((DragonLevelTemplateVO vo) => vo.level == level).might + skillpower;
	}
}
