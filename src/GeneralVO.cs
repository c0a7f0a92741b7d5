/*
 * Models one hero, called a general. The hero's numeric state comes from server JSON through
 * LoadFromJson, and its stats and display strings are derived from a GeneralTemplateVO. The
 * template itself is not set by LoadFromJson. It must be assigned before any stat, name or icon
 * property is read, or those properties dereference null. Each GeneralSkill likewise needs its
 * template and quality before boost values can be computed. SeedFromAnother and Clone copy state
 * between instances, cloning the skills list while sharing the template. The two comparers sort
 * skills either by unlock level, or by level and then template id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using KBN;
using KBN.DataTable;
using PrivetorUtilities;

public class GeneralVO
{

	/// <summary>
	/// A hero's skill at a given level. Its boost values are scaled by the template's per-level
	/// table and by a quality rate.
	/// </summary>
	public class GeneralSkill
	{
		public int id;
		public int level;
		public int maxlevel;
		public int quality;
        public int unlockLevel;
		public SkillTemplateVO template;

		public string icon
		{
			get {
				// Quality is offset by one, so a quality-1 skill of category "x" gives "skl_x_0".
				return "skl_" + template.category+"_"+(quality-1);
			}
		}
		public string name
		{
			get {
				return DI18n.T("skill_template." + template.name + ".name");
			}
		}
		public string desc
		{
			get {
                // Fills the "boost" placeholder in the localized description with the signed
                // boost_string.
                Dictionary<string, object> pra = new Dictionary<string, object> {{ "boost", this.boost_string}
    
           };
				return DI18n.T("skill_template." + template.name + ".description",pra);
			}
		}
		public string boost_string
		{
			get {
                return (this.boost >= 0 ? "+" : "-") + SkillDetails.GetSkillValueDesc(this.boost);

			}
		}
		/// <summary>
		/// Uses level as a 1-based index into template.boosts, and gives 0 for level 0 or above the
		/// table. For example, with boosts {10, 20, 30}, level 2 and a quality rate of 1.5, the
		/// result is 20 * 1.5 = 30.
		/// </summary>
		public int boost
		{
			get {
				if(level > 0 && level <= template.boosts.Length)
					return Convert.ToInt32(template.boosts[level - 1]*GeneralConsts.GetSkillQualityBoostRate(quality));

				return 0;
			}
		}

		public int next
		{
			get {
				// Reads the entry one past the current level. With the example above, next is 30 *
				// 1.5 = 45. It gives -1 once level reaches maxlevel.
				if(level < maxlevel)
					return Convert.ToInt32(template.boosts[level]*GeneralConsts.GetSkillQualityBoostRate(quality));

				return -1;	
			}
		}

		public int max
		{
			get {
				return Convert.ToInt32(template.boosts[maxlevel-1]*GeneralConsts.GetSkillQualityBoostRate(quality));
			}
		}

		/// <summary>
		/// Shares the same template object. Only the plain value fields are copied.
		/// </summary>
		public GeneralSkill Clone()
		{
			GeneralSkill
				skill = new GeneralSkill();
			skill.id = this.id;
			skill.level = this.level;
			skill.maxlevel = this.maxlevel;
            skill.unlockLevel = this.unlockLevel;
			skill.template = template;
			skill.quality = this.quality;
			return skill;
		}
	}

    public class SkillByUnlockLevel : IComparer<GeneralVO.GeneralSkill>
    {
        /// <summary>
        /// Sorts in ascending order of unlockLevel. Skills with equal unlock levels compare as 0
        /// and keep no defined order.
        /// </summary>
        public int Compare(GeneralSkill l, GeneralSkill r)
        {
            int ret = 0;
            if (l.unlockLevel > r.unlockLevel)
                ret = 1;
            else if (l.unlockLevel < r.unlockLevel)
                ret = -1;
            return ret;
        }
    }

    public class SkillByLevelAndId : IComparer<GeneralVO.GeneralSkill>
    {
        /// <summary>
        /// Sorts by descending level, so higher-level skills come first. Ties are broken by
        /// ascending template.id, so both templates must be set when levels are equal.
        /// </summary>
        public int Compare(GeneralSkill l, GeneralSkill r)
        {
            int ret = 0;
            if (l.level > r.level)
                ret = -1;
            else if (l.level < r.level)
                ret = 1;
            else if (l.template.id > r.template.id)
                ret = 1;
            else if (l.template.id < r.template.id)
                ret = -1;
            return ret;
        }
    }

	public List<int> assistantGeneralList = new List<int>();
	public List<int> assistantSnap_List = new List<int>();
	public List<List<List<int>>> assistant_list;
	public int id;
	public int general_template_id;
	public int max_level;
	public int merged_times;
	/// <summary>
	/// Derived from template quality. For example, a quality-3 template allows 4 merges.
	/// </summary>
	public int max_merge_times
	{
		get {
			return template.quality+1;
		}
	}
	public long xp;
	public int level;
	public long creat_at;
	public long power;
	public List<GeneralSkill> skills;
	public GeneralTemplateVO template;

    public bool is_marched;
    public bool is_assigned;
    public bool is_arena;
    public bool is_defense;

	/// <summary>
	/// Grows linearly with level. For example, base_life 4000 with life_growth 100 at level 10
	/// gives 5000.
	/// </summary>
	public int life
	{
		get {
			return template.base_life + template.life_growth*level;
		}
	}
	
	public string life_string {
		get {
			// The "P" format already multiplies by 100 and adds a percent sign, so with life 5000
			// this reads "50.0 %", depending on culture.
			return (life / 10000f).ToString("P1");
			}
	}
	
			
	/// <summary>
	/// Uses the same 1/10000 scale as life_string, so an attack of 2500 reads as about "25.0 %".
	/// </summary>
	public string attack_string {
		get  {
			return (attack / 10000f).ToString("P1");
			}
	}
	
	public string defense_string {
		get  {
			return (defense / 10000f).ToString("P1");
			}
	}

	public string leadership_string {
		get  {
			return leadership + "";
			}
	}
	
	public int leadership
	{
		get {
			return template.base_leadership + template.leadership_growth*level;
		}
	}
	
	public int attack
	{
		get {
			return template.base_attack + template.attack_growth*level;
		}
	}
	
	public int defense
	{
		get {
			return template.base_defense + template.defense_growth*level;
		}
	}

	public int quality {
		get {
			return template.quality;
		}
	}
	
	public string quality_name {
		get {
			var quality = (GeneralConsts.GeneralQuality) this.quality;
			return quality.ToString();
		}
	}
	
	/// <summary>
	/// Both XP thresholds come from the shared GeneralManifestProxy for this template: one for the
	/// current level and one for level + 1.
	/// </summary>
	public long curr_levelup_xp
	{
		get {
			return GeneralManifest.GetGeneralXpByLevel(template,level);
		}		
	}

	public long next_levelup_xp
	{
		get {
			return GeneralManifest.GetGeneralXpByLevel(template,level+1);
		}		
	}	

	public GeneralManifestProxy GeneralManifest {
        get {
            return GeneralManifestProxy.Instance;
        }
    }
	
	/// <summary>
	/// Half the hero's XP plus the template base doubled once per merge. For example, xp 1000, base
	/// 200 and merged_times 2 give 500 + 200 * 4 = 1300.
	/// </summary>
	public long exp_for_absorb {
		get {
			return Mathf.FloorToInt(xp * 0.5f + template.base_xp_for_absorb * Mathf.Pow(2,merged_times));
		}
	}

	public long exp_for_merge {
		get {
			return Mathf.FloorToInt(xp * 1.0f);
		}
	}

    public bool IsNotCapacitateAssistant
    {
        get
        {
            // True only for a hero with no assistants whose template quality is below 3 (or whose
            // template the general manifest, loaded after the sign-in's seed, has yet to give).
            return assistantGeneralList.Count == 0 && (template == null || template.quality < 3);
        }
    }

	/// <summary>
	/// json[0] holds eight ints in order: id, template id, max level, merge count, xp, level,
	/// creation time and power. Each later entry is one skill as [id, level, maxlevel].
	/// </summary>
	public void LoadFromJson (List<List<int>> json)
	{
		List<int> general = json[0];

		this.id = general[0];
		this.general_template_id = general[1];
		this.max_level = general[2];
		this.merged_times = general[3];
		this.xp = general[4];
		this.level = general[5];
		this.creat_at = general[6];
		this.power = general[7];

		// Replaces any earlier skills. The new skills have no template or quality, so their
		// boost-related properties cannot be used until those are filled in.
		skills = new List<GeneralSkill>();
		


		for(int i = 1;i<json.Count;i++) {
			GeneralSkill skill = new GeneralSkill();
			skill.id = json[i][0];
			skill.level = json[i][1];
			skill.maxlevel = json[i][2];
			skills.Add(skill);
		}
	}

	public string name 
	{
		get {
			return  DI18n.T("general-template." + template.name + ".name");
		}
	}



	public string icon {
		get {
			return "gnr_" + template.icon + "_ico";
		}
	}

	public string image {
		get {
			return "gnr_" + template.icon + "_img";
		}
	}

	public string skill_type_icon{

				get{
			return "gst_" + ((GeneralConsts.SkillType)template.skill_type).ToString();
		}
	}

	/// <summary>
	/// Copies numeric state, the template reference and cloned skills. The assistant lists and the
	/// is_marched, is_assigned, is_arena and is_defense flags are left unchanged.
	/// </summary>
	public void SeedFromAnother(GeneralVO another)
	{
		// Without this check, skills.Clear() would also empty the source list before it is copied,
		// and the hero would lose its skills.
		if(this == another)
			return;
		
		id = another.id;
		general_template_id = another.general_template_id;
		max_level = another.max_level;
		merged_times = another.merged_times;
		xp = another.xp;
		level = another.level;
		creat_at = another.creat_at;
		power = another.power;
		template = another.template;
		
		// Reuses the existing list object, so other holders of this list see the new contents.
		if(skills != null) {
			skills.Clear();
		} else {
			skills = new List<GeneralSkill>();
		}
		
		if(another.skills != null) {
			foreach(GeneralSkill skill in another.skills) {
				skills.Add(skill.Clone());
			}
		}
	}

	/// <summary>
	/// Seeds a blank instance, so the copy gets its own skills list of cloned skills while sharing
	/// the template.
	/// </summary>
	public GeneralVO Clone()
	{
		GeneralVO general = new GeneralVO ();

		general.SeedFromAnother (this);

		return general;
	}

	
}
