/*
 * Keeps the client-side state of the dragon arena PvP mode and exchanges it with the server
 * through DServerConnection. Each Request method sends a GET, POST or PUT call, and its callback
 * updates the cached arena list, the rewards or rank lists (each keyed by arena id) or the current
 * arena, then sends a facade notification for views. Entering an arena builds the current arena
 * from the cached list, so the arena list must be loaded before RequestEnterArena. The
 * parameterless RequestRewards, RequestRankList and RequestBattle do nothing until a current arena
 * is set. Static helpers convert formations between comma strings, six-slot id arrays and
 * slot-to-type dictionaries, and the nested classes mirror the server's JSON responses.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;
using UnityEngine;
using PrivetorUtilities;
using System.Linq;

/// <summary>
/// The Request methods return at once; results show up only in the notifications sent from the
/// server callbacks and in the caches read afterwards.
/// </summary>
public class DragonArenaProxy : Proxy
{
	/// <summary>
	/// The new modifier hides the inherited NAME, so the base constructor registers this proxy
	/// under this string.
	/// </summary>
	new public const string NAME = "DragonArenaProxy";
	/// <summary>
	/// Rebuilt in full by UpdateArenaList. The current arena's baseInfo is the same object as its
	/// entry here, so edits through either one are seen by both.
	/// </summary>
	private Dictionary<int, DragonArenaBaseInfoVO> _arenas = new Dictionary<int, DragonArenaBaseInfoVO>();
	/// <summary>
	/// Filled one arena at a time by RequestRewards. Unlike _arenas, it is not cleared when the
	/// arena list is refreshed.
	/// </summary>
	private Dictionary<int, DragonArenaRewardsVO> _rewards = new Dictionary<int, DragonArenaRewardsVO>();
	/// <summary>
	/// Filled one arena at a time by RequestRankList. A successful response replaces any older list
	/// for that arena.
	/// </summary>
	private Dictionary<int, DragonArenaRankResponseVO> _ranks = new Dictionary<int, DragonArenaRankResponseVO>();
	/// <summary>
	/// Null until UpdateCurrentArenaInfo or the setter assigns it, and reset to null when a battle
	/// reports no matches left.
	/// </summary>
	private DragonArenaInfo _currentArena = null;
    private bool _hasDragonArena = false;
    /// <summary>
    /// Static, so it is shared by all instances. Each successful battle overwrites it with the
    /// result of the unknown-dragon check.
    /// </summary>
    public static bool IsHaveUnkownDragon = false;

	public DragonArenaProxy() : base(NAME)
	{
	}

	public DragonArenaInfo CurrentArenaInfo
	{
		get
		{
			return _currentArena;
		}
	
		set
		{
			_currentArena = value;
		}
	}

    public bool HasDragonArena
    {
        get
        {
            return _hasDragonArena;
        }
    }

	public DragonArenaRewardsVO GetReward(int arenaid)
	{
		// Returns null until RequestRewards has stored a response for this arena.
		return _rewards.ContainsKey(arenaid) ? _rewards[arenaid] : null;
	}

	/// <summary>
	/// Returns the live dictionary, so callers that change it change the cache itself.
	/// </summary>
	public Dictionary<int, DragonArenaBaseInfoVO> ArenaBaseInfos
	{
		get
		{
			return _arenas;
		}
	}

	public Dictionary<int, DragonArenaRankResponseVO> ArenaRanks
	{
		get
		{
			return _ranks;
		}
	}

	/// <summary>
	/// Callers always get a list: the cached rank list of the current arena, or a new empty list
	/// when no arena is current or its ranks were never fetched.
	/// </summary>
	public List<DragonArenaRankResponseVO.DragonArenaRankVO> GetCurrentRanks()
	{
		if (_currentArena != null && _ranks.ContainsKey(_currentArena.baseInfo.id))
		{
			return _ranks[_currentArena.baseInfo.id].result.rank_list;
		}

		return new List<DragonArenaRankResponseVO.DragonArenaRankVO>();
	}

	public DragonArenaBaseInfoVO GetArenaBaseInfo(int arenaid)
	{
		return _arenas.ContainsKey(arenaid) ? _arenas[arenaid] : null;
	}

	/// <summary>
	/// The old entries are cleared first, so arenas missing from the new list drop out. A duplicate
	/// id makes Dictionary.Add throw partway through, leaving the cache partly filled.
	/// </summary>
	private void UpdateArenaList(List<DragonArenaBaseInfoVO> arenaList)
	{
		_arenas.Clear();
		foreach (DragonArenaBaseInfoVO baseInfo in arenaList)
		{
			_arenas.Add(baseInfo.id, baseInfo);
		}
	}

	public class DragonArenaListResponseVO
	{
		public class Result
		{
			public bool success;
			public List<DragonArenaBaseInfoVO> arena_list;
			public int[] dragon_disabled;
		}

		public Result result;
	}

	/// <summary>
	/// entry_point is passed to the server unchanged. The callback filters the list, stores it, and
	/// broadcasts the same filtered list.
	/// </summary>
	public void RequestArenaList(string entryPoint)
	{
		string path = "dragon_arenas.json";

		var parameters = new Dictionary<string, string>();
		parameters.Add("entry_point", entryPoint);

		DServerConnection.instance.Get<DragonArenaListResponseVO>(path, parameters, (response) =>
		{

            //***************** This is a temp solution for remove end arena info **************
            var arenaListNeedRemove = new List<DragonArenaBaseInfoVO>();
            foreach (var arena in response.result.arena_list)
            {
                // Example: with server time 985, an arena with end_at 1000 is dropped because 1000
                // < 1005, while one with end_at 1006 is kept.
                if (arena.end_at < ApplicationVO.CurrentServerTime+ 20)
                {
                    arenaListNeedRemove.Add(arena);
                }
            }

	        // Removal happens in a second loop because removing items from the list while the
	        // foreach above enumerates it would throw.
	        foreach (var item in arenaListNeedRemove)
	        {
	            response.result.arena_list.Remove(item);
	        }

			// The stored list and the notified list are the same object, so listeners see exactly
			// the arenas that are cached.
			UpdateArenaList(response.result.arena_list);

			SendNotification(ApplicationFacade.DRAGON_ARENA_LIST_RESPONSE, response.result.arena_list);
		});
	}
	
	public void RequestRewards()
	{
		if (_currentArena != null)
		{
			RequestRewards(_currentArena.baseInfo.id);
		}
	}

	/// <summary>
	/// The reward is processed the same way whether or not an earlier response for this arena
	/// exists. The newest response replaces the old one.
	/// </summary>
	public void RequestRewards(int arenaid)
	{
		string path = "dragon_arenas/" + arenaid + "/rewards.json";
		
		DServerConnection.instance.Get<DragonArenaRewardsVO>(path, (response) =>
		{
			var reward = response.result.reward;
			// Prizes are filled in before the response is cached and sent, so both the cache and
			// the listeners get item manifests rather than bare names.
			SeedRewardsItemManifests(reward);

			if (!_rewards.ContainsKey(arenaid))
			{
				_rewards.Add(arenaid, response);
			}
			else
			{
				_rewards[arenaid] = response;
			}

			SendNotification(ApplicationFacade.DRAGON_ARENA_REWARD_RESPONSE, reward);
			Debuger.LogWarning(response.result.ToString());
		});
	}

	/// <summary>
	/// Both the point and the rank reward lists must be non-null. The nested class sets them to
	/// empty lists by default.
	/// </summary>
	private void SeedRewardsItemManifests(DragonArenaRewardsVO.DragonArenaRewards rewards)
	{
		foreach (var pointReward in rewards.point)
		{
			pointReward.Prizes = CreatePrizesListFromDic(pointReward.items);
		}

		foreach (var rankReward in rewards.rank)
		{
			rankReward.Prizes = CreatePrizesListFromDic(rankReward.items);
		}	
	}

	/// <summary>
	/// Builds one Prize per dictionary entry, pairing the item manifest looked up by name with the
	/// count. An empty dictionary gives an empty list.
	/// </summary>
	private IList<DragonArenaRewardsVO.Prize> CreatePrizesListFromDic(Dictionary<string, int> dic)
	{
		List<DragonArenaRewardsVO.Prize> prizes = new List<DragonArenaRewardsVO.Prize>();

		foreach (KeyValuePair<string, int> pair in dic)
		{
			ItemManifestVO item = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(pair.Key);

			DragonArenaRewardsVO.Prize prize = new DragonArenaRewardsVO.Prize() { Item = item, Quantity = pair.Value };
			prizes.Add(prize);
		}

		return prizes;
	}

	/// <summary>
	/// Only arenas already in _arenas can become current. For any other id the method returns and
	/// leaves _currentArena unchanged.
	/// </summary>
	private void UpdateCurrentArenaInfo(int arenaid, DragonArenaEnterResponseVO.DragonArenaEnterInfo arena_info)
	{
		if(_arenas == null || !_arenas.ContainsKey(arenaid))
			return;
		
		// DragonArenaInfo keeps a reference to the cached base info, so the assignments below also
		// update the matching _arenas entry.
		_currentArena = new DragonArenaInfo(_arenas[arenaid]);
		_currentArena.baseInfo.rank = arena_info.rank;
		_currentArena.baseInfo.point = arena_info.point;
		_currentArena.baseInfo.fight_info = arena_info.fight_info;
		_currentArena.baseInfo.win_streak = arena_info.win_streak;
		_currentArena.baseInfo.times = arena_info.times;
		_currentArena.power = arena_info.power;
		_currentArena.arrange = arena_info.arrange;
	}
	
	/// <summary>
	/// Enters the arena on the server. On success it rebuilds the current arena from the reply,
	/// clears the ruby cost and merges any granted items into the player.
	/// </summary>
	public void RequestEnterArena(int arenaid)
	{
		string path = "dragon_arenas/" + arenaid + "/enter_arena.json";

        var parameters = new Dictionary<string, string>();
        GuidanceProxy proxy = ApplicationFacade.Instance.RetrieveProxy(GuidanceProxy.NAME) as GuidanceProxy;
        // bool.ToString sends "True" or "False" as the need_fte value.
        parameters.Add("need_fte",proxy.HasTaskRunning.ToString());
		DServerConnection.instance.Post<DragonArenaEnterResponseVO>(path, parameters, (response) =>
		{
		    if (response.result.success)
		    {
		        DragonArenaEnterResponseVO.DragonArenaEnterInfo arenaInfo = response.result.arena_info;
		        // arenaInfo and response.result.arena_info are the same object, so the raised
		        // enemy levels also reach the notification sent below.
		        response.result.arena_info.FakeEnemyDragonLevel();
                UpdateCurrentArenaInfo(arenaid, arenaInfo);
                if (_arenas.ContainsKey(arenaid))
                {
                    // After a successful entry the cached arena shows no ruby cost.
                    _arenas[arenaid].rubies_needed = 0;
                }

                // The reply carries items only sometimes, so they are merged into the player data
                // only when the reply has them.
                if (response.result.items != null)
                {
                    PlayerProxy.Instance.PlayerVO.UpdateItems(response.result.items);
                }

                SendNotification(ApplicationFacade.DRAGON_ARENA_ENTER_RESPONSE, response.result.arena_info);
		    }

		}, (error) => {

		}, true, true, false, true);
	}

	/// <summary>
	/// Maps a dragon type name to its numeric id from 1 to 10. Any other name gives 0, which the
	/// formation helpers treat as an empty slot.
	/// </summary>
	public static int GetDragonConst(string dragonType)
	{
		switch (dragonType)
		{
		case "GreatDragon": return 1;
		case "WaterDragon": return 2;
		case "NightshadeDragon": return 3;
		case "EarthDragon": return 4;
		case "FireDragon": return 5;
		case "ToxicDragon": return 6;
		case "FrostDragon": return 7;
		case "DarkDragon": return 8;
		case "SilverDragon": return 9;
		case "VoidDragon": return 10;
		default: return 0;
		}
	}

    /// <summary>
    /// Inverse of GetDragonConst. Ids outside 1 to 10 give an empty string, which
    /// TranslateFormation(int[]) uses to skip the slot.
    /// </summary>
    public static string GetDragonType(int dragonType)
    {
        switch (dragonType)
        {
            case 1: return "GreatDragon";
            case 2: return "WaterDragon";
            case 3: return "NightshadeDragon";
            case 4: return "EarthDragon";
            case 5: return "FireDragon";
            case 6: return "ToxicDragon";
            case 7: return "FrostDragon";
            case 8: return "DarkDragon";
            case 9: return "SilverDragon";
            case 10: return "VoidDragon";
            default: return string.Empty;
        }
    }
	
	public class DragonArenaChangeFormationResponseVO : BaseVO
	{
		public class Result
		{
			public bool success;
			public string dragon_formation;
			public int power;
		}
		public Result result;
	}
	
	/// <summary>
	/// slots must hold at least six entries. The first five are each followed by a comma, with 0
	/// written as an empty field, and the sixth is added without a trailing comma. Example:
	/// {3,0,5,0,0,2} gives "3,,5,,,2".
	/// </summary>
	public void RequestChangeFormation(int[] slots)
	{
		string rearrange = string.Empty;
		for (int i = 0; i < 5; ++i)
		{
			if (slots[i] != 0)
			{
				rearrange += slots[i].ToString() + ",";
			}
			else
			{
				rearrange += ",";
			}
		}
		rearrange += slots[5] == 0 ? string.Empty : slots[5].ToString();

		string path = "dragon_arenas/change_formation.json";
		var parameters = new Dictionary<string, string>();
		parameters.Add("new_formation", rearrange);
        
		DServerConnection.instance.Put<DragonArenaChangeFormationResponseVO>(path, parameters, (response) =>
		{
			if (response.result.success)
			{	
				// The server's comma string is parsed back into six ids, so "3,,5,,,2" becomes
				// [3,0,5,0,0,2].
				_currentArena.arrange = TranslateFormation(response.result.dragon_formation);
				_currentArena.power = Convert.ToInt32(response.result.power);

				// Listeners get a slot-to-type map. For [3,0,5,0,0,2] that is {0:NightshadeDragon,
				// 2:FireDragon, 5:WaterDragon}.
				SendNotification(ApplicationFacade.DRAGON_ARENA_FORMATION_RESPONSE, TranslateFormation(_currentArena.arrange));
			}
		
		}, (error) => {

		});
	}
	
	public void RequestBattle(int enemy)
	{
		if (_currentArena != null)
		{
			RequestBattle(enemy, _currentArena.baseInfo.id);
		}
	}

    /// <summary>
    /// Returns true when any dragon in the replay has a type id greater than the number of entries
    /// in DragonConstants.DRAGON_PVP_TYPES. Example: with 10 entries, type 11 returns true.
    /// </summary>
    private bool IsHaveDragonNotInVersion(List<BattleRecord.DragonInfo> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].type > DragonConstants.DRAGON_PVP_TYPES.Count)
            {
                return true;
            }

        }

        return false;
    }

	public class DragonArenaBattleResult
	{
		public bool is_robot;
		public bool win;
		public int w;
		public int l;
		public int match_left;
		public int winning_streak;
		public BattleRecord replay_log;
		public Dictionary<int, int[]> skill_level;
        public Dictionary<int, int[]> old_skill_level;
		public Dictionary<int, int[]> skill_exp;
		public Dictionary<int, int[]> skill_exp_add;
	    public int battle_result_pts;
        public int max_winning_streak;
	    public int win_streak_pts;
	    public int domination_reward_pts;
	    public float chain;
	    public float total_pts;
        public float dragon_bonus;

		public override string ToString ()
		{
            string msg = string.Format("win = {0}, w = {1}, l = {2}, match_left = {3}, win_streak = {4}, (replay_log == null) = {5}, battle_result_pts = {6}, win_streak_pts = {7}, domination_reward_pts = {8}, chain = {9}, total_pts = {10}, is_robot = {11}, dragon_bonus = {12}, max_winning_streak = {13} replay_log:\n", 
                        win, w, l, match_left, winning_streak, replay_log == null, battle_result_pts, win_streak_pts, domination_reward_pts, chain, total_pts, is_robot, dragon_bonus, max_winning_streak);
            if (replay_log != null)
                msg += replay_log.ToString();
			return msg;
		}
	}

	public class DragonArenaBattleResponseVO : BaseVO
	{
		public class Result
		{
			public bool success;
            public DragonArenaBattleResult battle_result;
			public List<DragonArenaBaseInfoVO> arena_list;
			public DragonArenaEnterResponseVO.DragonArenaEnterInfo arena_info;
		}

		public Result result;
	}

	/// <summary>
	/// Fights the given enemy in the given arena. On success it refreshes or closes the arena,
	/// broadcasts the result, and passes skill experience and levels to DragonFeedProxy.
	/// </summary>
	public void RequestBattle(int enemy, int arenaid)
	{	
		string path = "dragon_arenas/battle.json";

		var parameters = new Dictionary<string, string>();
		parameters.Add("enemy_id", enemy.ToString());
		parameters.Add("arena_id", arenaid.ToString());

		DServerConnection.instance.Post<DragonArenaBattleResponseVO>(path, parameters, (response) =>
		{
            if (response.result.success)
            {
                // replay_log and its dragon_list must be present in every successful reply,
                // because the check reads them without a null test.
                IsHaveUnkownDragon = IsHaveDragonNotInVersion(response.result.battle_result.replay_log.dragon_list);

                // When no matches are left, the arena session ends: listeners get the new arena
                // list first, then the current arena is cleared and the cache is rebuilt.
                // Otherwise the current arena is refreshed from arena_info.
                if (response.result.battle_result.match_left == 0)
                {
                    SendNotification(ApplicationFacade.DRAGON_ARENA_LIST_RESPONSE, response.result.arena_list);
                    _currentArena = null;
                    UpdateArenaList(response.result.arena_list);
                }
                else
                {
                    UpdateCurrentArenaInfo(arenaid, response.result.arena_info);
                }

                SendNotification(ApplicationFacade.DRAGON_ARENA_BATTLE_RESPONSE, response);
                // On low-memory devices, when fights are skipped, or when the replay holds a
                // dragon type beyond the known count, the result dialog is shown here.
                if (PrivetorUtilities.Utils.IsLowMemoryDevice || PrivetorUtilities.Utils.IsSkipFight || IsHaveUnkownDragon)
                {
                    DragonBattleResponseDialog.Show(response);
                }
                // The feed proxy is retrieved from the facade each time, and it receives both the
                // skill experience and the skill level dictionaries from the battle result.
                DragonFeedProxy proxy = Facade.RetrieveProxy(DragonFeedProxy.NAME) as DragonFeedProxy;
                proxy.SeedPostLoginSkillExps(response.result.battle_result.skill_exp);
                proxy.SeedArenaSkillLevels(response.result.battle_result.skill_level);
                if(IsHaveUnkownDragon)
                    ToasterProxy.Instance.ShowMessage(PrivetorUtilities.DI18n.T("dragonarena.error.skipbattle"),"toaster_i",false);
            }

		}, (error) => {

		}, true, true, false, true);
	}

	public class DragonArenaRankResponseVO
	{	
		public class DragonArenaRankVO
		{
			public int id;
			public string name;
			public int rank;
			public int point;
			public string alliance_name;
			
			public override string ToString()
			{
                return string.Format("rank: id = {0}, name = {1}, rank = {2}, point = {3}, alliance = {4}", id, name, rank, point, string.IsNullOrEmpty(alliance_name) ? string.Empty : alliance_name);
			}
		}
		
		public class Result
		{
			public bool success;
			public List<DragonArenaRankVO> rank_list;
		}
		
		public Result result;
	}
	
	public void RequestRankList()
	{
		if (_currentArena != null)
		{
			RequestRankList(_currentArena.baseInfo.id);
		}
	}

	/// <summary>
	/// The cache and the notification are updated only when the server reports success. Each rank
	/// entry is also logged.
	/// </summary>
	public void RequestRankList(int arenaid)
	{
		string path = "dragon_arenas/" + arenaid + "/rank_list.json";

		DServerConnection.instance.Get<DragonArenaRankResponseVO>(path, (response) =>
		{
			if (response.result.success)
			{
				if (!_ranks.ContainsKey(arenaid))
				{
					_ranks.Add(arenaid, response);
				}
				else
				{
					_ranks[arenaid] = response;
				}

				SendNotification(ApplicationFacade.DRAGON_ARENA_RANK_RESPONSE, response.result.rank_list);
				foreach (DragonArenaRankResponseVO.DragonArenaRankVO rank in response.result.rank_list)
				{
					Debuger.LogWarning(rank.ToString());
				}
			}
		
		}, (error) => {

		});
	}

    /// <summary>
    /// Stores the flag that HasDragonArena returns, then tells listeners to refresh the arena icon.
    /// </summary>
    public void UpdateDragonArenaIco(bool hasDragonArena)
    {
        _hasDragonArena = hasDragonArena;
        SendNotification(ApplicationFacade.DRAGON_ARENA_SHOW_ICON);
    }

    /// Dragon Arena FTE
    public bool NeedDragonArenaFTE()
    {
        // Returns true only if every cached arena has rank 0 and a zero or missing win and lose
        // count. With no cached arenas it returns true. Each fight_info must be non-null.
        foreach (var info in _arenas.Values)
        {
            if (info.rank != 0
                || (info.fight_info.ContainsKey("win") && info.fight_info["win"] != 0)
                || (info.fight_info.ContainsKey("lose") && info.fight_info["lose"] != 0))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Sends a log record with the skip type and the current server time. No callbacks are given,
    /// so the reply is ignored.
    /// </summary>
    public void SaveSkipCountForBi()
    {
        var parameters = new Dictionary<string, IDictionary<string, string>>();

        var log = new Dictionary<string, string>()
        {
            { "type", "dragonpvp_skip" },
            { "skiptime", ApplicationVO.CurrentServerTime.ToString() }
        };

        parameters.Add("log", log);
        DServerConnection.instance.Post<BaseVO>("log", parameters, null, null, false, false);
    }

    /// <summary>
    /// Keys are slot indexes. Slots whose id has no type name are left out, so [0,4,0] gives
    /// {1:EarthDragon}.
    /// </summary>
    public static Dictionary<int, string> TranslateFormation(int[] arrange)
    {
        Dictionary<int, string> ret = new Dictionary<int, string>();
        for (int i = 0; i < arrange.Length; i++)
        {
            string type = DragonArenaProxy.GetDragonType(arrange[i]);
            if (!string.IsNullOrEmpty(type))
            {
                ret.Add(i, type);
            }
        }

        return ret;
    }

    /// <summary>
    /// The reverse of the method above. Keys must be 0 to 5, or the array index throws. Slots
    /// missing from the map stay 0.
    /// </summary>
    public static int[] TranslateFormation(Dictionary<int, string> arrange)
    {
        int[] ret = new int[6];
        
        foreach (KeyValuePair<int, string> v in arrange)
        {
            ret[v.Key] = DragonArenaProxy.GetDragonConst(v.Value);
        }
        
        return ret;
    }

	public static int[] TranslateFormation6(string arrange)
	{
		int[] ret = new int[6];
		
		for (int i = 0; i < arrange.Length; i++)
		{
			var num = Convert.ToInt32(arrange[i]);
			ret[i] = num;
		}
		
		return ret;
	}

    /// <summary>
    /// Empty fields stay 0. The string may hold at most six comma-separated fields, or the array
    /// index throws. Example: "3,,5,,,2" gives [3,0,5,0,0,2].
    /// </summary>
    public static int[] TranslateFormation(string arrange)
    {
        int[] ret = new int[6];
        string[] dragons = arrange.Split(',');
        for (int i = 0; i < dragons.Length; i++)
        {
            if (!string.IsNullOrEmpty(dragons[i]))
            {
                ret[i] = Convert.ToInt32(dragons[i]);
            }
        }
        return ret;
    }

    /// <summary>
    /// Per-arena state from the arena list, battle replies and entry replies. rubies_needed is set
    /// to 0 after a successful entry.
    /// </summary>
    public class DragonArenaBaseInfoVO
	{
		public int id;
		public int end_at;
		public string title;
		public string desc;
		public Dictionary<string, int> best_rewards;
		public int times;
		public Dictionary<string, int> fight_info;
		public int rank;
		public int point;
		public int chain;
		public int win_streak;
		public int rubies_needed;

        public override string ToString()
        {
            // best_rewards and fight_info must be non-null, because both are enumerated without a
            // check.
            string ret = string.Format("arena base info: id = {0}, end_at = {1}, title = {2}, desc = {3}, times = {4}, rank = {5}, point = {6}, chain = {7}, win_streak = {8}, rubies_needed = {9}\n", id, end_at, title, desc, times, rank, point, chain, win_streak, rubies_needed);
            ret += "best rewards:\n";
            foreach (KeyValuePair<string, int> pair in best_rewards)
            {
                ret += string.Format("  item name = {0}, itme count = {1}\n", pair.Key, pair.Value);
            }
            ret += "fight info:\n";
            foreach (KeyValuePair<string, int> pair in fight_info)
            {
                ret += string.Format("  {0}: {1}\n", pair.Key, pair.Value);
            }
            return ret;
        }
	}

	public class DragonArenaEnterResponseVO : BaseVO
	{
		public class DragonArenaEnemyVO
		{
			public string name;
			public string alliance_name;
			public int rank;
			public int power;
			public int[] dragon_arrange;
			public Dictionary<string, int> dragon_level;

            /// <summary>
            /// Raises every level below 8 to 8 and leaves higher levels unchanged. dragon_level
            /// must be non-null.
            /// </summary>
            public void ConvertDragonLvTo8()
            {
                // The keys are collected first so that the dictionary is not written to while it
                // is being enumerated.
                List<string> keyList = new List<string>();
                foreach (KeyValuePair<string, int> pair in dragon_level)
                    if (pair.Value < 8)
                        keyList.Add(pair.Key);

                foreach (string key in keyList)
                    dragon_level[key] = 8;
            }

            public Dictionary<int, string> GetFormation()
            {
                return DragonArenaProxy.TranslateFormation(dragon_arrange);
            }

            /// <summary>
            /// dragon_arrange and dragon_level may be null here. Ids are joined with no separator,
            /// so [3,0,5] prints as 305.
            /// </summary>
            public override string ToString()
            {                
                string msg = string.Format("  enemy: name = {0}, alliance = {1}, rank = {2}, power = {3}, dragon_arrange: ", name, alliance_name, rank, power);
                if(dragon_arrange!=null)
                    foreach (int dragon in dragon_arrange)
                    {
                        msg += dragon;
                    }
                msg += "\ndragon_level:\n";
                if(dragon_level!=null)
                    foreach (KeyValuePair<string, int> pair in dragon_level)
	                {
		                msg += string.Format("  {0}: {1}\n", pair.Key, pair.Value);
	                }

                return msg;
            }
		}

		public class DragonArenaEnterInfo
		{
            public int rank;
			public int point;
			public int power;
			public Dictionary<string, int> fight_info;
			public int win_streak;
			public int[] arrange;
			public DragonArenaEnemyVO[] enemies;
			public FightedVO[] enemy_fighted;
		    public int chain;
		    public int times;

		    public class FightedVO
			{
				public int index;
				public int win;
			}

			/// <summary>
			/// fight_info, arrange and enemies must be non-null, but enemy_fighted may be null.
			/// </summary>
			public override string ToString()
			{
                string msg = string.Format("rank = {0}, point = {1}, power = {2}, win_streak = {3}, chain = {4}, times = {5}\nfight_info:\n", this.rank, this.point, this.power, this.win_streak, this.chain, this.times);
                foreach (KeyValuePair<string, int> pair in fight_info)
                {
                    msg += string.Format("  {0}: {1}\n", pair.Key, pair.Value);
                }
               
			    msg += "arrange = ";
                foreach (int a in arrange)
                {
		            msg += a;
                }
                msg += "\nenemies:\n";
                foreach (var enemy in enemies)
                {
                    msg += enemy.ToString();
                }

                msg += "enemy_fighted:\n";
                if(enemy_fighted!=null)
                foreach (var fighted in enemy_fighted)
                {
                    msg += string.Format("{0}, {1}\n", fighted.index, fighted.win);
                }

				return msg;
			}

		    public Dictionary<int, string> GetFormation()
		    {
                return DragonArenaProxy.TranslateFormation(arrange);
		    }

            /// <summary>
            /// Every enemy must be non-null. RequestEnterArena calls this before the enter info is
            /// stored or sent.
            /// </summary>
            public void FakeEnemyDragonLevel()
            {
                foreach (var vo in enemies)
                {
                    vo.ConvertDragonLvTo8();
                }
            }
		}
		
		public class Result
		{
			public bool success;
			public DragonArenaEnterInfo arena_info;
			public Dictionary<string, int> items;
		}
		
		public Result result;
	}

	/// <summary>
	/// The JSON supplies items as name-to-count maps. Prizes stays empty until
	/// SeedRewardsItemManifests fills it after download.
	/// </summary>
	public class DragonArenaRewardsVO
	{
		public class DragonArenaRewards
		{
			public List<DragonArenaPointRewardVO> point = new List<DragonArenaPointRewardVO>();
			public List<DragonArenaRankRewardVO> rank = new List<DragonArenaRankRewardVO>();
		}

		public struct Prize
		{
			public ItemManifestVO Item;
			public int Quantity;
		}

		public class DragonArenaPointRewardVO
		{
			public int target_point;
			public Dictionary<string, int> items;
			public int status;
			public IList<Prize> Prizes = new List<Prize>();
			
			public override string ToString()
			{
                string ret = string.Format("point reward: point = {0}, status = {1}, items:\n", target_point, status);
                foreach (KeyValuePair<string, int> pair in items)
                {
                    ret += string.Format("  item name = {0}, item count = {1}\n", pair.Key, pair.Value);
                }
                return ret;
			}
		}

		public class DragonArenaRankRewardVO
		{
			public int min_rank;
			public int max_rank;
			public Dictionary<string, int> items;
			public IList<Prize> Prizes = new List<Prize>();

			public override string ToString()
			{
			    string ret = string.Format("rank reward: minrank = {0}, maxrank = {1}, items:\n", min_rank, max_rank);
			    foreach (KeyValuePair<string, int> pair in items)
			    {
			        ret += string.Format("  item name = {0}, item count = {1}\n", pair.Key, pair.Value);
			    }
                return ret;
			}
		}

		public class Result
		{
			public bool success;
			public DragonArenaRewards reward;

			/// <summary>
			/// reward and both of its lists must be non-null. RequestRewards logs this string after
			/// each download.
			/// </summary>
			public override string ToString()
			{
				string ret = "point rewards:\n";
				foreach (DragonArenaPointRewardVO prVO in this.reward.point)
				{
					ret += prVO.ToString();
				}
				ret += "rank rewards:\n";
				foreach (DragonArenaRankRewardVO rrVO in this.reward.rank)
				{
					ret += rrVO.ToString();
				}
				return ret;
			}
		}

		public Result result;
	}

	/// <summary>
	/// The view of the entered arena: shared base info plus the player's power and six-slot dragon
	/// arrangement.
	/// </summary>
	public class DragonArenaInfo
	{
		public DragonArenaBaseInfoVO baseInfo = new DragonArenaBaseInfoVO();
		public int power;
		public int[] arrange;

		public DragonArenaInfo(DragonArenaBaseInfoVO arenaBaseInfo)
		{
			// Replaces the default base info with the caller's object, so later changes to
			// baseInfo also change the caller's object.
			baseInfo = arenaBaseInfo;
		}
	}
}
