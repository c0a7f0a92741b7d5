/*
 * Defines the data objects for the world boss event, a few helper view objects, and the wheel
 * minigame proxy. Most classes only hold fields filled from server replies. NewBaseVO carries the
 * timestamp, status and error message that the response types share, and each *Response type wraps
 * its payload in a result field. UpdateUpgradeUnitHitItem works out a needed quantity from a troop
 * upgrade manifest and picks label colours by item name. WheelGameProxy gives the base
 * MinigameProxy its endpoints and reply types, then reworks the seeded event and play results so
 * that key prizes appear under one shared key item.
 */
using System;
using System.Collections.Generic;

public class UpdateUpgradeUnitHitItem : BaseItem
{
    public TroopUpgradeVO vo;
    public int floor;
    public int ceil;
    public int level;
    /// <summary>
    /// colors, outlines and itemNames are parallel lists of five entries. An item's position in
    /// itemNames selects its entry in the other two lists.
    /// </summary>
    public static List<string> colors = new List<string>() { "fffeb2", "fffeb2", "ffffff", "ffefb7", "fff5c0" };
    public static List<string> outlines = new List<string>() { "5d9236", "5d9236", "9b841b", "a55234", "8f7200" };
    public static List<string> itemNames = new List<string>() { "UpgradeUnitHitA", "UpgradeUnitHitB", "UpgradeUnitHitC", "UpgradeUnitHitD", "UpgradeUnitHitE" };

    public override int NeedQuantity
    {
        get
        {
            // The upgrade level is capped at troopSwitchStat.level. With vo.level 4 and a cap of
            // 5, the lookup uses level 5. With vo.level 5 and a cap of 5, 6 would pass the cap, so
            // it stays at level 5.
            int capLevel = this.vo.upgradeManifest.troopSwitchStat.level;
            int level = (this.vo.level + 1 <= capLevel) ? (this.vo.level + 1) : this.vo.level;
            // The quantity comes from the troopInfo entry for the chosen level, so that level must
            // have an entry.
            return this.vo.upgradeManifest.troopInfo[level].upgrade.hit_item_quantity;
        }
    }

    public override string LblColor
    {
        get
        {
            // IndexOf returns -1 for a name not in itemNames. That case falls back to the last
            // colour: "UpgradeUnitHitC" maps to index 2, and any other name maps to index 4.
            int index = itemNames.IndexOf(this.item.name);
            return colors[(index != -1) ? index : colors.Count - 1];
        }
    }

    public override string LblOutLine
    {
        get
        {
            // Uses the same name-to-index rule as LblColor, applied to the outline list.
            int index = itemNames.IndexOf(this.item.name);
            return outlines[(index != -1) ? index : outlines.Count - 1];
        }
    }
}

/// <summary>
/// The constructor sets only type and num. lv stays 0 until it is assigned somewhere else.
/// </summary>
public class TroopVO
{
    public string type;
    public int num;
    public int lv;

    public TroopVO(string s, int n)
    {
        type = s;
        num = n;
    }
}

public class WildnessProductionVO
{
    public privetor.WildnessProductionVO _wildnessProductionVO;

    public WildnessProductionVO(privetor.WildnessProductionVO vo)
    {
        _wildnessProductionVO = vo;
    }

    public string GetWildnessType()
    {
        return _wildnessProductionVO.type;
    }

    /// <summary>
    /// The level is 1-based. With three level_production entries, levels 1 to 3 read indices 0 to
    /// 2. Level 0, negative levels and level 4 or higher return 0 instead of throwing.
    /// </summary>
    public int GetWildnessProduction(int level)
    {
        int levelCount = _wildnessProductionVO.level_production.Count;
        if (level > 0 && level < levelCount + 1)
        {
            return _wildnessProductionVO.level_production[level - 1].production;
        }
        return 0;
    }
}

public class WorldBossBattleReportVO : BattleReportVO
{
    public WorldBossBattleData world_boss_data;
}

public class WorldBossBattleData
{
    public long world_boss_lose_hp;
    public int last_world_boss_rank;
    public int current_world_boss_rank;
}

/// <summary>
/// Shared base for the replies below: timestamp, a success flag and an error message.
/// </summary>
public class NewBaseVO
{
    public long timestamp;
    public bool status;
    public string error_msg;
}

namespace WorldBossVO
{
    public class RankInfo
    {
        public long rank;
        public string name;
        public long damage;

        public RankInfo()
        {
        }

        /// <summary>
        /// Takes its parameters in the order rank, name, damage, which differs from the order of
        /// the assignments.
        /// </summary>
        public RankInfo(long rank, string name, long damage)
        {
            this.rank = rank;
            this.damage = damage;
            this.name = name;
        }
    }

    public class History
    {
        public string player_name;

        public long damage;

        public int timestamp;
    }

    /// <summary>
    /// last_hit, participate and damage pay out item-name-to-count rewards. rank holds a list of
    /// position bands, each with its own rewards.
    /// </summary>
    public class Reward
    {
        public Dictionary<string, int> last_hit;

        public List<RewardItem> rank;

        public LimitRewardItem damage;

        public LimitRewardItem participate;
    }

    /// <summary>
    /// Pairs a reward dictionary with a numeric limit.
    /// </summary>
    public class LimitRewardItem
    {
        public long limit;

        public Dictionary<string, int> rewards;
    }

    /// <summary>
    /// start and end mark a band of rank positions that share one reward dictionary.
    /// </summary>
    public class RewardItem
    {
        public int start;

        public int end;

        public Dictionary<string, int> rewards;
    }

    /// <summary>
    /// The reward dictionaries actually granted in one result, one per reward category.
    /// </summary>
    public class ResultReward
    {
        public Dictionary<string, int> last_hit;

        public Dictionary<string, int> damage;

        public Dictionary<string, int> participate;

        public Dictionary<string, int> rank;
    }

    public class RewardOfSelf
    {
        public List<string> reward_names;

        public bool receive_rewards;
    }

    /// <summary>
    /// Reply for buying an attack buff. random_buff, final_buff and rubies are integer amounts
    /// returned with the status fields.
    /// </summary>
    public class AttackBuff : NewBaseVO
    {
        public int random_buff;

        public int final_buff;

        public int rubies;
    }

    public class BuyBuffResponse : NewBaseVO
    {
        public AttackBuff result;
    }

    public class InstantFinishResponse : NewBaseVO
    {
        public InstantFinish result;
    }

    public class InstantFinish
    {
        public int rubies;
    }

    public class Boss
    {
    }

    public class Player
    {
        public string id;

        public string name;
    }

    /// <summary>
    /// A march sent against the boss. units and unit_levels map unit type names to counts and
    /// levels.
    /// </summary>
    public class March
    {
        public int id;

        public string type;

        public int dragon_id;

        public int general_id;

        public int general_template_id;

        public int run_at;

        public Dictionary<string, int> units;

        public Dictionary<string, int> unit_levels;

        public int duration;

        public string status;

        public int job_id;
    }

    public class AttackVO : NewBaseVO
    {
        public March march;

        public Dictionary<string, int> units;

        public List<GreatDragon> all_dragons;
    }

    public class AttackResponseVO : NewBaseVO
    {
        public AttackVO result;
    }

    public class BossHp
    {
        public long current_hp;

        public long total_hp;
    }

    /// <summary>
    /// Server-supplied settings for realm levels, costs and timing. begin_time is kept as a string,
    /// not parsed here.
    /// </summary>
    public class Config
    {
        public int old_realm_display_level;

        public int new_realm_display_level;

        public int new_realm_enter_level;

        public int old_realm_enter_level;

        public int attack_buff_cost;

        public int instant_finish_cost;

        public int attack_colddown_time;

        public int attack_time;

        public int max_speedup_time;

        public string begin_time;

        public int max_attack_buff;
    }
}

/// <summary>
/// The states are plain string constants, not an enum, so they match the type of the string state
/// fields below.
/// </summary>
public class WorldBossState
{
    public const string STATE_NONE = "none";

    public const string STATE_PREPARE = "prepare";

    public const string STATE_ATTACK = "attack";

    public const string STATE_SHOW = "show";

    public const string STATE_WAIT = "wait";

    public const string STATE_OVER = "over";
}

/// <summary>
/// Both the wrapper and its result derive from NewBaseVO, so status and error fields exist at both
/// levels.
/// </summary>
public class WorldBossInfoResponseVO : NewBaseVO
{
    public WorldBossInfoVO result;
}

public class WorldBossInfoVO : NewBaseVO
{
    public string state;

    public int level;

    public int attack_buff;

    public List<WorldBossVO.RankInfo> rank_list;

    public WorldBossVO.RankInfo self_rank_info;

    public WorldBossVO.Reward rewards;

    public WorldBossVO.RewardOfSelf self_reward_info;

    public int end_at;

    public bool is_dead;

    public WorldBossVO.Config config;

    public long tpl_id;

    public int world_boss_realm_id;
}

/// <summary>
/// Holds in one object data that the info, enter and battle socket shapes carry separately, such as
/// boss hp, history and end times, under camelCase names.
/// </summary>
public class WorldBossActivityVO : NewBaseVO
{
    public string state;

    public int tplId;

    public int world_boss_realm_id;

    public long bossCurrentHp;

    public long bossTotalHp;

    public int bossLevel;

    public bool bossDead;

    public int attackBuff;

    public List<WorldBossVO.RankInfo> rank_list;

    public WorldBossVO.RankInfo self_rank_info;

    public WorldBossVO.Reward rewards;

    public WorldBossVO.RewardOfSelf self_reward_info;

    public int endTimeStamp;

    public List<WorldBossVO.History> history;

    public int coolEndTimeStamp;

    public bool receiveFinishNotify;
}

public class WorldBossEnterResponseVO : NewBaseVO
{
    public WorldBossEnterInfoVO result;
}

public class WorldBossEnterInfoVO : NewBaseVO
{
    public int level;

    public long hp;

    public long total_hp;

    public int end_at;

    public WorldBossVO.RankInfo self_rank_info;

    public List<WorldBossVO.RankInfo> rank_list;

    public List<WorldBossVO.History> history;

    public WorldBossVO.March march;
}

public class WorldBossSpeedUpResponse : NewBaseVO
{
    public WorldBossSpeedUpVO result;
}

public class WorldBossSpeedUpVO
{
    public WorldBossVO.March march;
}

public class WorldBossResultVO
{
    public bool defeat;

    public long damage;

    public int rank;

    public string defeat_player;

    public int boss_next_level;

    public int boss_cur_level;

    public WorldBossVO.ResultReward rewards;
}

/// <summary>
/// Carries live battle updates: boss hp, the damage history, rankings and reward names.
/// </summary>
public class WorldBossBattleSocketVO
{
    public WorldBossVO.BossHp hp;

    public List<WorldBossVO.History> history;

    public List<WorldBossVO.RankInfo> rank_list;

    public WorldBossVO.RankInfo self_rank_info;

    public List<string> reward_names;
}

public class WheelGameProxy : MinigameProxy
{
    public const string NAME = "wheelGame";

    private const string KEY_ITEM_NAME = "wheelgame-key";

    /// <summary>
    /// Passes NAME and the wheel game endpoint set to the base proxy.
    /// </summary>
    public WheelGameProxy() : base(NAME, new APIURLs())
    {
    }

    protected override MinigameEventVO SeedGameEventData(MinigameProxy.CurrentEventServerData data)
    {
        // Expects data to be a WheelGameCurrentEventServerData. Any other type makes the `as` cast
        // yield null, and setting NumKeys then throws.
        WheelGameCurrentEventServerData wheelGameCurrentEventServerData = data as WheelGameCurrentEventServerData;
        WheelGameEventVO wheelGameEventVO = SeedGameEventData<WheelGameEventVO>(wheelGameCurrentEventServerData);
        wheelGameEventVO.NumKeys = wheelGameCurrentEventServerData.keys;
        wheelGameEventVO.Info = wheelGameCurrentEventServerData.info;
        // Every event item goes through AdaptPrizeItem, so key prizes show the shared key name and
        // icon.
        foreach (MinigameItemVO item in wheelGameEventVO.Items)
        {
            AdaptPrizeItem(item.item);
        }
        return wheelGameEventVO;
    }

    protected override void RetrieveInfo(string apiURL, bool sendUpdateNotification, bool showLoading, Action<MinigameEventVO> onComplete)
    {
        // Calls the generic base version with the wheel-game response type as the type argument.
        RetrieveInfo<WheelGameServerCurrentEventResponse>(apiURL, sendUpdateNotification, showLoading, onComplete);
    }

    public override void PlayGame(Action<MinigamePlayResultVO> onComplete, bool isMultiplay=false)
    {
        PlayGame<WheelGameServerPlayGameResponse>(onComplete, isMultiplay);
    }

    protected override MinigamePlayResultVO SeedPlayResult(MinigameProxy.ServerPlayGameResult serverResult)
    {
        WheelGamePlayResultVO wheelGamePlayResultVO = SeedPlayResult<WheelGamePlayResultVO>(serverResult);
        WheelGameServerPlayGameResult wheelGameServerPlayGameResult = serverResult as WheelGameServerPlayGameResult;
        // A null chase_prize means the play won no chase prize, so the result is returned as
        // seeded.
        string chase_prize = wheelGameServerPlayGameResult.chase_prize;
        if (chase_prize != null)
        {
            // In multiplay, WonItemIndex is treated as 1-based: index 3 selects
            // MultiplayRewards[2]. A single play always uses entry 0.
            MinigameItemVO minigameItemVO = wheelGamePlayResultVO.IsMultiplay ? wheelGamePlayResultVO.MultiplayRewards[wheelGamePlayResultVO.WonItemIndex - 1] : wheelGamePlayResultVO.MultiplayRewards[0];
            // The chosen reward's item is replaced by the manifest named in chase_prize and
            // adapted like the event items. The reward is then exposed as ChasePrizeItem.
            minigameItemVO.item = GetItemManifestByName(chase_prize);
            AdaptPrizeItem(minigameItemVO.item);
            wheelGamePlayResultVO.ChasePrizeItem = minigameItemVO;
        }
        return wheelGamePlayResultVO;
    }

    private static void AdaptPrizeItem(ItemManifestVO item)
    {
        // Only prizes whose MinigameType is "key" are changed. Their name and icon are both set to
        // KEY_ITEM_NAME, and other types keep their own values.
        if (item.MinigameType == "key")
        {
            item.name = KEY_ITEM_NAME;
            item.icon = KEY_ITEM_NAME;
        }
    }

    private class APIURLs : MinigameProxy.APIUrls
    {
        /// <summary>
        /// Relative endpoint paths for the three calls: current event, new game and play.
        /// </summary>
        public APIURLs()
        {
            RetrieveCurrentEvent = "wheel_games";
            RetrieveCurrentGame = "wheel_games/new_game";
            PlayGame = "wheel_games/play_game";
        }
    }

    public class WheelGameServerCurrentEventResponse : BaseVO, MinigameProxy.IServerCurrentEventResponse
    {
        public Result result;

        /// <summary>
        /// Exposes the nested mini_game data through the base interface. A reply without a result
        /// node throws here.
        /// </summary>
        public MinigameProxy.CurrentEventServerData EventData
        {
            get
            {
                return result.mini_game;
            }
        }

        public class Result
        {
            public WheelGameCurrentEventServerData mini_game;
        }
    }

    public class WheelGameCurrentEventServerData : MinigameProxy.CurrentEventServerData
    {
        public int keys;

        public string info;
    }

    private class WheelGameServerPlayGameResponse : BaseVO, MinigameProxy.IServerPlayGameResponse
    {
        public ResultNode result;

        /// <summary>
        /// Unwraps result.mini_game for the base proxy's interface, in the same way as EventData
        /// above.
        /// </summary>
        public MinigameProxy.ServerPlayGameResult Result
        {
            get
            {
                return result.mini_game;
            }
        }

        public class ResultNode
        {
            public bool success;

            public WheelGameServerPlayGameResult mini_game;
        }
    }

    /// <summary>
    /// Adds chase_prize, the item name that SeedPlayResult looks up when it is present.
    /// </summary>
    private class WheelGameServerPlayGameResult : MinigameProxy.ServerPlayGameResult
    {
        public string chase_prize;
    }
}
