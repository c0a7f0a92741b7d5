/*
 * Holds one battle report: the two armies, a winner side string, resource amounts and a timestamp.
 * IsAttacker, Self, Enemy and IsWinner compare army player ids with ApplicationVO.playerId to see
 * the report from the viewing player's side. Configure should run once the fields are filled. It
 * pads two-element unit count arrays to three and collects the obsolete single-dragon fields into
 * the dragons list. The nested classes hold location, dragon and stationed-unit data, and
 * SelfUnits picks a stationed entry whose player_name matches the army name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;




public abstract class BaseReportVO : BaseVO
{
	public const string WORLD_BOSS_TYPE = "WorldBossReport";

	public int id;
	public string winner;	//  attacker / defender
	public BattleArmy attacker;
	public BattleArmy defender;
	public DateTime created_at;
	public Dictionary<string, long> resources;

	protected BaseReportVO() { }

	public long ResourceValue(string resource)
	{
		// Returns 0 when resources is null or has no such key.
		return (resources != null && resources.ContainsKey(resource)) ? resources[resource] : 0;
	}
	
	public bool IsAttacker
	{
		// Needs attacker to be set. A viewer who is on neither side gets false here, so Self then
		// returns defender.
		get	{ return attacker.player_id == ApplicationVO.playerId; }
	}
	 
	public BattleArmy Self
	{
		get	{ return IsAttacker ? attacker : defender; }
	} 
	
	public BattleArmy Enemy
	{
		get	{ return IsAttacker ? defender : attacker; }
	} 
	
	public bool IsWinner
	{
		get 
		{
			// Checks both the side and the player id, so a viewer on neither side, or any other
			// winner string, gives false.
			return winner == "attacker" && attacker.player_id == ApplicationVO.playerId ||
				winner == "defender" && defender.player_id == ApplicationVO.playerId;
		}
	}

	public class Location
	{
		public string title;
		public int x;
		public int y;
		public string terrain;
		public int level;
		public string name;
	}
	
	public class DragonStatus
	{
		public int life;
		public int maximum_life;
		public string type;
		public int level ;
		public string name ;
	}

    public class StationedUnits
    {
        public string player_name;
        public string city_name;
    	public string arena_title;
    	public Dictionary<string, int[]> casualties;		//	名称	[初始数量,死亡量,未治疗,等级]
		/// <summary>
		/// Builds a new dictionary on every read from element index 3, using 0 for shorter arrays;
		/// for example [10,2,1,5] gives level 5.
		/// </summary>
		public Dictionary<string, int> unit_levels
		{
			get {
				Dictionary<string, int> levels = new Dictionary<string, int>();
				foreach(var item in casualties)
				{
					if(item.Value.Length>=4)
					{
						levels.Add(item.Key, item.Value[3]);
					}
					else
					{
						levels.Add(item.Key, 0);
					}
				}
				
				return levels;
			}
		}
    }

    public class BattleArmy
	{
		public static String BOSS_NAME = "BlackholeOne";

		public int player_id;
		public int player_level;
		public string name;
		public string arena_title;
		public int ava_alliance_id;
        public string alliance;
		public Location location;
		public Dictionary<string, int[]> units;		//	名称	[初始数量,死亡量,未治疗]
    	public Dictionary<string, int> unit_levels; 	//	名称	等级
		public List<StationedUnits> stationed_march_casualties;
		public List<List<int>> new_general;
		public List<List<List<int>>> assistant_general;
		public List<int> g_slot;
		public List<DragonStatus> dragons;
		[Obsolete("use dragons instead")]
		public DragonStatus great_dragon;
		[Obsolete("use dragons instead")]
		public DragonStatus water_dragon;
		[Obsolete("use dragons instead")]
		public DragonStatus nightshade_dragon;
		public DragonStatus dragon;
		public List<List<int>>general;
		
		
		public bool IsNpc
		{
			// A negative x or y marks an NPC; location must not be null.
			get { return location.x < 0 || location.y < 0; }
		}

		public bool IsBoss
		{
			get { return units != null && units.ContainsKey(BOSS_NAME); }
		}

		public float BossLife
		{
			// Divides the second count by the first, so [200,50] gives 0.25. The boss key must
			// exist, so check IsBoss first.
			get { return (float)units[BOSS_NAME][1] / (float)units[BOSS_NAME][0]; }
		}

		/// <summary>
		/// One row per unit type for the casualty view: name, count fought, count survived (fought
		/// minus dead).
		/// </summary>
		public List<IList<string>> Casualties
		{
			get
			{
				List<IList<string>> rows = new List<IList<string>>();
				if (units != null)
				{
					foreach (KeyValuePair<string, int[]> unit in units)
					{
						// For counts [120,30] the row is name, "120", "90".
						rows.Add(new List<string> { unit.Key, unit.Value[0].ToString(), (unit.Value[0] - unit.Value[1]).ToString() });
					}
				}
				return rows;
			}
		}

		/// <summary>
		/// Troops of every type left alive after the battle.
		/// </summary>
		public int Survived
		{
			get
			{
				int survived = 0;
				if (units != null)
				{
					foreach (int[] counts in units.Values)
					{
						// Adds first minus second count across all types: [10,4] and [5,5] give 6.
						survived += counts[0] - counts[1];
					}
				}
				return survived;
			}
		}

		public bool HasUnitDefending()
		{
			// Either non-empty own units or any stationed casualty entry counts as having units.
			if (units != null && units.Count > 0)
			{
				return true;	
			}
			if (stationed_march_casualties != null && stationed_march_casualties.Count > 0)
			{
				return true;
			}
			return false;
		}

		//	带回来的伤兵
		public Dictionary<string, int[]> SelfUnits
		{
			get
			{
                Dictionary<string, int[]> SelfUnits = null;
				if (stationed_march_casualties != null)
				{
					if (stationed_march_casualties.Count > 0)
					{
						foreach (var item in stationed_march_casualties)
						{
							// The loop does not stop at a match, so the last matching entry wins.
							// If none match, own units are used.
							if (item.player_name == name)
							{
								SelfUnits = item.casualties;
							}
						}

						if (SelfUnits == null)
						{
							SelfUnits = units;
						}
					}
					else
					{
						SelfUnits = units;
					}
				}
				else
				{
					SelfUnits = units;
				}
				
				return SelfUnits;
			}
		}

        // 自己的伤兵在防御时也有其他伤兵，所以会有多个stationed_march_casualties，这应该视为守军
        public Dictionary<string, int> SelfUnits_levels
        {
            get
            {
                Dictionary<string, int> SelfUnits_levels = null;
				if (stationed_march_casualties != null)
				{
	 				if (stationed_march_casualties.Count > 0)
	                {
	                    foreach (var item in stationed_march_casualties)
	                    {
	                        if (item.player_name == name)
	                        {
	                            // Follows the same matching as SelfUnits, but reads levels
	                            // computed from index 3 of that entry's casualty arrays.
	                            SelfUnits_levels = item.unit_levels;
	                        }
					}
						
					if (SelfUnits_levels == null)
					{
						SelfUnits_levels = unit_levels;
					}
				}
                else
                {
                    SelfUnits_levels = unit_levels;
                }
				}
				else
                {
                    SelfUnits_levels = unit_levels;
                }
				
				return SelfUnits_levels;
			}
		}
	}

	public void Configure()
	{
		Action<BattleArmy> reportUnitItemAdapter	=	delegate(BattleArmy army) {
			Action<Dictionary<string, int[]>> fixUnits = delegate(Dictionary<string, int[]> units) {
				List<string> names = new List<string>();
				// Collects the keys first so the dictionary is not changed while it is being
				// enumerated.
				foreach (KeyValuePair<string, int[]> pair in units) names.Add(pair.Key);
				foreach (string name in names)
				{
					// Only arrays of length 2 are padded, for example [10,3] becomes [10,3,0];
					// other lengths stay as they are.
					if (units[name].Length == 2) units[name] = new int[3] {
						units[name][0],
						units[name][1],
						0
					};
				}
			};
			if (army.units						!=	null)	fixUnits(army.units);
			if (army.stationed_march_casualties	!=	null)	foreach (StationedUnits other in army.stationed_march_casualties) fixUnits(other.casualties);
			
			// Runs only when dragons is absent and adds great, water, then nightshade.
			if (army.dragons					==	null) {
				army.dragons 					=	new List<DragonStatus>();
				if (army.great_dragon			!=	null) army.dragons.Add(army.great_dragon);
				if (army.water_dragon			!=	null) army.dragons.Add(army.water_dragon);
				if (army.nightshade_dragon		!=	null) army.dragons.Add(army.nightshade_dragon);
				// Resets an empty list to null, so readers still see null when no dragon was set.
				if (army.dragons.Count			==	 0	) army.dragons					=	null;
			}
		};
		// Each side is adapted only if present. A second call changes nothing, because the arrays
		// are already padded and dragons is no longer null.
		if (attacker !=	null) reportUnitItemAdapter(attacker);
		if (defender !=	null) reportUnitItemAdapter(defender);
	}
}
