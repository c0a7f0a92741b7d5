/*
 * Loads general and skill configuration into a PureMVC proxy and answers lookups over it.
 * RequestGeneralManifest reads a BSON cache file when one exists and passes its last-byte check;
 * otherwise it requests JSON from the server. Both paths end in ProcessDict, which rebuilds the
 * two DataTables, stores the level and rate arrays, refreshes GeneralProxy templates and fires the
 * pending callback once. The getters return fallback values (0, 1, 8 or null) while the matching
 * data has not been loaded.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PureMVC.Patterns;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using UnityEngine;
using KBN.DataTable;

/// <summary>
/// General Manifest Proxy
/// </summary>
public class GeneralManifestProxy : Proxy {
	public new const string NAME = "GeneralManifestProxy";
	/// <summary>
	/// Static, so it is shared across calls. RequestGeneralManifest sets it and ProcessDict runs
	/// it, then clears it. A null argument to RequestGeneralManifest keeps an earlier pending
	/// callback.
	/// </summary>
	public static Action outCallBack;
	
	private DataTable generalTable;
	private DataTable skillTable;
	private List<float[][]> skillLvUpRate;
	private List<int[]> generalLvUpXp;
	private int[] officerQuarterCapacity;
	private int[] freeGachaTimes;
	private int[] skill_initial_max_level;
	
	public GeneralManifestProxy() : base(NAME) {}
	
	public static GeneralManifestProxy Instance {
		get {return ApplicationFacade.Instance.RetrieveProxy(NAME) as GeneralManifestProxy;}
	}

    // 初始技能最大等级
    public int GetSkillInitMaxLevel(int generalQuality = -1)
    {
        // The default quality of -1 always fails the range test, so the call returns 8.
        if (skill_initial_max_level != null && generalQuality >= 0 && generalQuality < skill_initial_max_level.Length)
        {
            return skill_initial_max_level[generalQuality];
        }

        return 8;
    }

	public int GetOfficerQuarterCapacity(int lv) {
		// Index 0 is never returned, because lv must be at least 1, and the level is used directly
		// as the index. For example, with a length-5 array, lv 4 reads [4], while lv 5 gives 0.
		if(officerQuarterCapacity != null && lv>0 && lv<officerQuarterCapacity.Length) {
			return officerQuarterCapacity[lv];
		}
		return 0;
	}
	
	public int GetFreeGachaTimes(int lv) {
		if(freeGachaTimes != null && lv>0 && lv<freeGachaTimes.Length) {
			return freeGachaTimes[lv];
		}
		return 0;
	}
	
	/// <summary>
	/// Template lookups yield null until ProcessDict has filled the tables. A skill's unlockLevel
	/// and quality are copied only when the general's template lists that skill id; otherwise they
	/// keep their earlier values.
	/// </summary>
	public void ConfigureTemplate(GeneralVO general) {
		general.template = GetGeneralTemplateById(general.general_template_id);
		foreach(GeneralVO.GeneralSkill skill in general.skills) {
            skill.template = GetSkillTemplateById(skill.id);

            // get general skill unlockLevel and quality
            if(general.template != null && general.template.skills != null && general.template.skills.ContainsKey(skill.id))
            {
                skill.unlockLevel = general.template.skills[skill.id].unlock_level;
                skill.quality = general.template.skills[skill.id].quality;
            }
		}
	}
	
	public int GetSkillLvUpRate(int skilltemplateid, int targetSkillLv, int feedSkillLv) {
		int rate = 0;
		if(skillLvUpRate != null) {
			int rateTemplate = GetSkillTemplateById(skilltemplateid).rate_template;
			// The target level must be 1–19 and the feed level 1–20, each shifted down by one to
			// pick a row and column. The stored fraction is scaled to a percentage, so 0.25
			// becomes 25. Out-of-range input gives 0.
			if(rateTemplate >=0 && rateTemplate<skillLvUpRate.Count
				&& targetSkillLv >0 && targetSkillLv<20
				&& feedSkillLv>0 && feedSkillLv<=20) {
				rate = Convert.ToInt32(100f * skillLvUpRate[rateTemplate][targetSkillLv-1][feedSkillLv-1]);
			}
		}
		return rate;
	}

	/// <summary>
	/// Gets the general level by xp.
	/// </summary>
	/// <returns>
	/// The general level by xp.
	/// </returns>
	/// <param name='generalTemplateId'>
	/// General template identifier.
	/// </param>
	/// <param name='xp'>
	/// Xp.
	/// </param>
	public int GetGeneralLevelByXp(int generalTemplateId, long xp) {
		if(generalLvUpXp != null) {
			GeneralTemplateVO generalTemplate = GetGeneralTemplateById(generalTemplateId);
			// The template's quality selects which threshold table is used.
			int[] tableOfQuality = generalLvUpXp[generalTemplate.quality];
			int level = 0;
			int chkXp = 0;
			// Finds the highest index i ≥ 1 whose threshold is at most xp. For the table
			// [0,100,250,500] and xp 300, the scan reaches level 2 and stops at 500. An xp below
			// table[1] gives 0; the value 1 comes only when no tables are loaded.
			for(int i=1; i<tableOfQuality.Length; i++ ) {
				chkXp = tableOfQuality[i];
				if(chkXp>xp) {
					break;
				}
				level = i;
			}
			return level;
		}
		return 1;
	}

	/// <summary>
	/// Gets the xp by level.
	/// </summary>
	/// <returns>
	/// The xp by level.
	/// </returns>
	/// <param name='generalTemplate'>
	/// General template.
	/// </param>
	/// <param name='level'>
	/// Level.
	/// </param>
	public int GetGeneralXpByLevel(GeneralTemplateVO generalTemplate, int level) {
		int xp = 0;
		if(generalLvUpXp != null) {
			int[] tableOfQuality = generalLvUpXp[generalTemplate.quality];
			int inputLv = level;
			// Clamps the level to the table bounds. With a length-4 table, level -3 reads [0] and
			// level 10 reads [3].
			if(inputLv <0) {
				xp = tableOfQuality[0];
			} else if(inputLv >= tableOfQuality.Length) {
				xp = tableOfQuality[tableOfQuality.Length-1];
			} else {
				xp = tableOfQuality[inputLv];
			}
		}
		return xp;
	}
	
	public GeneralTemplateVO GetGeneralTemplateById(int id) {
		if(generalTable != null) {
			// Rows are keyed by the id's decimal string.
			return generalTable.GetItem<GeneralTemplateVO>(id+"");
		}
		return null;
	}
	
	public SkillTemplateVO GetSkillTemplateById(int id) {
		if(skillTable != null) {
			return skillTable.GetItem<SkillTemplateVO>(id+"");
		}
		return null;
	}
	
	/// <summary>
	/// Payload shape shared by the BSON cache and the server JSON. The two template fields are text
	/// that DataTable parses into rows.
	/// </summary>
	public class GeneralManifestResponse {
		public string general_template;
		public string skill_template;
        public List<int[]> general_xp_for_levelup;
		public List<float[][]> general_skill_levelup_rate;
		public int[] officer_quarter_capacity;
		public int[] free_gacha_times;
		public int[] skill_initial_max_level;
		public float[] skill_effect_multiplier;
	}
	
    public void ProcessDict(GeneralManifestResponse generalResponse)
    {
		// Fresh tables are built on each call, so rows from an earlier manifest are dropped.
		generalTable = new DataTable();
        generalTable.UpdateItemsFromString<GeneralTemplateVO>(generalResponse.general_template, 0);

		skillTable = new DataTable();
        skillTable.UpdateItemsFromString<SkillTemplateVO> (generalResponse.skill_template, 0);

		skillLvUpRate = generalResponse.general_skill_levelup_rate;
		generalLvUpXp = generalResponse.general_xp_for_levelup;
		officerQuarterCapacity = generalResponse.officer_quarter_capacity;
		freeGachaTimes = generalResponse.free_gacha_times;
		skill_initial_max_level = generalResponse.skill_initial_max_level;

		// The global multiplier is replaced only when the payload carries one.
		if(generalResponse.skill_effect_multiplier != null)
		{
			GeneralConsts.skillQualityBoostRate = generalResponse.skill_effect_multiplier;
		}

		// 每次获取完全码刷新配置
        GeneralProxy.Instance.RefreshTemplate();
        
        // Runs after the template refresh and is cleared so it cannot fire twice.
        if (outCallBack != null)
        {
            outCallBack();
            outCallBack = null;
        }
	}
	
	public void RequestGeneralManifest(Action callback)
	{
		if (callback != null)
			outCallBack = callback;
		
		// 通过本地拿出数据序列化
		string path = PrivetorUtilities.FileSystem.CacheFilePath("general_manifest", ApplicationVO.GeneralManifestCacheId);
		bool finished = false;
		bool suc = false;
        if (PrivetorUtilities.FileSystem.CacheFileExists(path))
        {
			finished = true;
			byte[] buffer = System.IO.File.ReadAllBytes(path);
			// A BSON document ends with a zero byte, so an empty or cut-off file fails this test.
			if(buffer.Length > 0 && buffer[buffer.Length-1] == 0)
			{
				suc = true;
			    JsonSerializer sz = new JsonSerializer();
			    MemoryStream unzip = new MemoryStream(buffer);
			    BsonReader reader = new BsonReader(unzip);
			    GeneralManifestResponse gmfResponse = sz.Deserialize<GeneralManifestResponse> (reader);
			    ProcessDict (gmfResponse);
			}
        }

		// Also covers a file that exists but failed the zero-byte check.
		if (!finished || !suc)
		{
	        // The cachebreaker and realm id give each manifest version and realm its own path.
	        string url = "v8.3/general_manifest/" + ApplicationVO.general_manifest_cachebreaker + "_8.3.0_" + ApplicationVO.realmId + ".json";
	        DServerConnection.instance.Get<GeneralManifestResponse>(url, new Action<GeneralManifestResponse>(ProcessDict),null,false,true,true);
		}
	}
	
}
