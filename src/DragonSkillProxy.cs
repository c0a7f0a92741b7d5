/*
 * Holds the dragon skill tables and each dragon's skill levels. The map and level lists are built
 * lazily from manifest tables, using keys "1" through ObjCount, so the tables must be parsed
 * before the first access. Skill levels arrive through SeedPostLoginSkillsLevel, which pads in any
 * missing dragons, and are then updated by responses to SkillUpgrade and SkillUnlock.
 * GetDragonSkillLevelsByType filters map entries by dragon and picks one level row per skill
 * position.
 */
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using KBN.DataTable;
using System.Collections.Generic;

public class DragonSkillProxy:Proxy
{
	public new const string NAME = "DragonSkillProxy";
	private List<DragonSkillMapVO> dragonSkillMapList;
	private List<DragonSkillLevelsVO> dragonSkillLevelList;
	/// <summary>
	/// Maps a numeric dragon id to an array of skill levels indexed by position minus one.
	/// </summary>
	private Dictionary<int,int[]> skillsLevel;
	private List<DragonSkillLevelsVO> curDragonSkillLevelList;

	public DragonSkillProxy():base(NAME){
	}

	public List<DragonSkillMapVO> DragonSkillMapList
	{
		get
		{
			if(dragonSkillMapList == null)
			{
				dragonSkillMapList = new List<DragonSkillMapVO>();
				DataTable myDataTable = ManifestProxy.manifestVO.dragonSkillMapTable;
				// Table keys are 1-based strings, so a count of 3 fetches "1", "2" and "3". The
				// list is built once and never rebuilt, even if ObjCount changes later.
				for(int i = 1 ; i <= DragonSkillMapVO.ObjCount ; i++)
				{
					dragonSkillMapList.Add( myDataTable.GetItem<DragonSkillMapVO>(i+""));
				}
			}
			return dragonSkillMapList;
		}
	}

	public List<DragonSkillLevelsVO> DragonSkillLevelList
	{
		get
		{
			if(dragonSkillLevelList == null)
			{
				dragonSkillLevelList = new List<DragonSkillLevelsVO>();
				DataTable myDataTable = ManifestProxy.manifestVO.dragonSkillLevelTable;
				for(int i = 1 ; i <= DragonSkillLevelsVO.ObjCount ; i++)
				{
					dragonSkillLevelList.Add( myDataTable.GetItem<DragonSkillLevelsVO>(i+""));
				}
			}
			return dragonSkillLevelList;
		}
	}

	public Dictionary<int,int[]> SkillsLevel{
		get{ return skillsLevel;}
	}

	/// <summary>
	/// Runs only when there are fewer entries than dragons. It adds {1, 0} for each dragon whose id
	/// is not yet a key. For example, with three dragons and only the first seeded, the other two
	/// receive {1, 0}.
	/// </summary>
	private void GenVirsualSkills()
	{
		if(skillsLevel.Count<DragonConstants.DRAGONS.Count)
		{
			bool exist = false;
			for(int i = 0; i<DragonConstants.DRAGONS.Count; i++)
			{
				exist = false;
				foreach(int key in skillsLevel.Keys)
				{
					if(DragonConstants.DRAGON_IDS[DragonConstants.DRAGONS[i]] == key)
					{
						exist = true;
						break;
					}
				}
				if(!exist)
				{
					skillsLevel.Add(DragonConstants.DRAGON_IDS[DragonConstants.DRAGONS[i]],new int[]{1, 0});
					exist = false;
				}
			}
		}
	}

	public List<DragonSkillMapVO> GetDragonSkillMapByType(string dragonType)
	{
		List<DragonSkillMapVO> listToReturn = new List<DragonSkillMapVO>();
		for(int i = 0;i<DragonSkillMapList.Count;i++)
		{
			// The dragon comparison ignores case by upper-casing both sides.
			if(DragonSkillMapList[i].dragon.ToUpper() == dragonType.ToUpper())
			{
				listToReturn.Add(DragonSkillMapList[i]);
			}
		}
		return listToReturn;
	}

	public List<DragonSkillLevelsVO> GetDragonSkillLevelsByMap(List<DragonSkillMapVO> mapVo)
	{
		if(mapVo == null || skillsLevel == null)
		{
			return null;
		}
		curDragonSkillLevelList = new List<DragonSkillLevelsVO>();
		int[] curLevelIndex = new int[mapVo.Count];
		// The dragon is taken from the first map entry, so an empty list throws, and that dragon's
		// id must already be a key in skillsLevel.
		int dragonId = DragonConstants.DRAGON_IDS[mapVo[0].dragon]; 
		// If the stored array is shorter than the map, it is padded with zeros. For example, four
		// positions with levels {2, 1} become {2, 1, 0, 0}.
		if(mapVo.Count>skillsLevel[dragonId].Length)
		{
			for(int j = 0; j <mapVo.Count; j++)
			{
				if(j>=skillsLevel[dragonId].Length)
				{
					curLevelIndex[j] = 0;
				}
				else
				{
					curLevelIndex[j] = skillsLevel[dragonId][j];
				}
			}
		}
		else
		{
			// The stored array is used by reference here; it is only read below.
			curLevelIndex = skillsLevel[dragonId];
		}

		int minDragonLevel = 100;
		// At level 0, a position takes the matching row with the lowest dragonLevel under 100,
		// replacing its earlier pick as lower ones appear (rows at 10 then 5 leave 5). At any
		// other level, it takes the first row whose level equals it. A position with no matching
		// row adds nothing, so later entries shift down one index.
		for(int i = 0; i<mapVo.Count; i++) //choose cur skill list
		{
			minDragonLevel = 100;
			for(int j = 0; j<DragonSkillLevelList.Count; j++)
			{
				if(DragonSkillLevelList[j].name == mapVo[i].name)
				{
					if(curLevelIndex[i] == 0)
					{
						if(DragonSkillLevelList[j].dragonLevel < minDragonLevel)
						{
							minDragonLevel = DragonSkillLevelList[j].dragonLevel;
							if(curDragonSkillLevelList.Count > i)
							{
								curDragonSkillLevelList[i] = DragonSkillLevelList[j];
							}
							else
							{
								curDragonSkillLevelList.Add(DragonSkillLevelList[j]);
							}
						}
					}
					else if(DragonSkillLevelList[j].level == curLevelIndex[i])
					{
						curDragonSkillLevelList.Add(DragonSkillLevelList[j]);
						break;
					}
				}
			}
		}
		return curDragonSkillLevelList;
	}

	public List<DragonSkillLevelsVO> GetDragonSkillLevelsByType(string type)
	{
		return GetDragonSkillLevelsByMap(GetDragonSkillMapByType(type));
	}

	/// <summary>
	/// Reads the backing field directly, so DragonSkillLevelList must have been accessed first.
	/// Returns null when no row has the same name at the next level.
	/// </summary>
	public DragonSkillLevelsVO GetSkillNextLevelDetailByCurLevel(DragonSkillLevelsVO levelVo)
	{
		for(int i = 0; i< dragonSkillLevelList.Count; i++)
		{
			if(dragonSkillLevelList[i].name == levelVo.name && dragonSkillLevelList[i].level == levelVo.level +1)
			{
				return dragonSkillLevelList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Stores the caller's dictionary itself, so later padding and updates also change that
	/// dictionary.
	/// </summary>
	public void SeedPostLoginSkillsLevel(Dictionary<int,int[]> skillsLevel)
	{
		this.skillsLevel = skillsLevel;
		GenVirsualSkills();
		(Facade as ApplicationFacade).SendNotification("dragonbattleskillchange");
	}

	public override void OnRemove ()
	{
		base.OnRemove ();
		ClearLists();
	}

	private void ClearLists()
	{
	}

	public void SendNotiToDragonBattleSkillPop(CurAndNextSkillLevelDetail detail)
	{
		SendNotification("dragonbattleskillupgradeinfochange",detail);
	}

	/// <summary>
	/// dragonId is a dragon type key into DRAGON_IDS, and position is 1-based. On success, the new
	/// level is stored, items are updated, the success callback runs, and then the notification
	/// carries the position. A failed result or a transport error runs only FailedCallBack.
	/// </summary>
	public void SkillUpgrade(string dragonId, string position, Action successCallBack = null, Action FailedCallBack = null)
	{
		Dictionary<string,string> param = new Dictionary<string, string>();
		param.Add("dragon_id", dragonId);
		param.Add("position", position);
		DServerConnection.instance.Put<DragonSkillResponse>("dragon_arenas/dragon_skill_upgrade", param, (response)=>{
			if(response.result.success)
			{
				string skillPosition = response.result.position;
				int skillLevel = response.result.skill_level;
				// A position of "2" writes index 1 of that dragon's level array.
				skillsLevel[DragonConstants.DRAGON_IDS[dragonId]][int.Parse(skillPosition) - 1] = skillLevel;
				(ApplicationFacade.Instance.RetrieveProxy("PlayerProxy") as PlayerProxy).PlayerVO.UpdateItems(response.result.items);
				if(successCallBack != null)
				{
					successCallBack.Invoke();
				}
				SendNotification("dragonbattleskillchange", skillPosition);
			}
			else if(FailedCallBack != null)
			{
				FailedCallBack.Invoke();
			}
		}, (errorVO)=>{
			if(FailedCallBack != null)
			{
				FailedCallBack.Invoke();
			}
		}, true, true, false);
	}

	public void SkillUnlock(string dragonId, string position, Action unlockCallBack = null)
	{
		Dictionary<string,string> param = new Dictionary<string, string>();
		param.Add("position", position);
		string id = DragonConstants.DRAGON_IDS[dragonId].ToString();
		// The dragon type is converted to its numeric id, which goes into the URL path. Nothing is
		// updated unless the response carries both items and dragon_skill.
		DServerConnection.instance.Post<DragonSkillUnlockResponse>("dragon/dragon_skill_unlock/" + id, param, (response)=>{
			if(response != null && response.result.items != null && response.result.dragon_skill != null)
			{
				(ApplicationFacade.Instance.RetrieveProxy("PlayerProxy") as PlayerProxy).PlayerVO.UpdateItems(response.result.items);
				RefreshDragonSkillLevel(response.result.dragon_skill);
				if(unlockCallBack != null)
				{
					unlockCallBack.Invoke();
				}
				SendNotification("dragonbattleskillchange");
			}
		}, null, true, true, false, true);
	}

	/// <summary>
	/// Overwrites or adds only the dragons present in the response and leaves the others untouched.
	/// It does nothing if either dictionary is null.
	/// </summary>
	public void RefreshDragonSkillLevel(Dictionary<int,int[]> dragonSkill)
	{
		if(dragonSkill == null || skillsLevel == null)
		{
			return;
		}
		foreach(int key in dragonSkill.Keys)
		{
			skillsLevel[key] = dragonSkill[key];
		}
	}

	/// <summary>
	/// Response shape for skill upgrades; position arrives as a string and is parsed when stored.
	/// </summary>
	public class DragonSkillResponse:BaseVO
	{
		public DragonSkillResponseResult result;
		public class DragonSkillResponseResult
		{
			public bool success;
			public string position;
			public int skill_level;
			public Dictionary<string,int> items;
			public LevelupMessage[] levelup_message;
		}
	}
	
	/// <summary>
	/// Response shape for skill unlocks, carrying item counts and full level arrays keyed by
	/// numeric dragon id.
	/// </summary>
	public class DragonSkillUnlockResponse:BaseVO
	{
		public DragonSkillResponseResult result;
		public class DragonSkillResponseResult
		{
			public Dictionary<string,int> items;
			public Dictionary<int,int[]> dragon_skill;
		}
	}

}
