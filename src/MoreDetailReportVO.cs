/*
 * Models a detailed battle report for two sides, each with a player id, position, name and
 * integer-keyed units. The report is a list of rounds. Each round has actions, which carry either
 * a dragon skill or an attack, and a settle-up with per-side totals and per-unit troop and dragon
 * entries. Attacks and skills hold damage entries, which can nest a damage log. Heal targets list
 * a unit uid and a value.
 */
using System.Collections.Generic;
public class MoreDetailReportVO
{
    public int id;
    public int create_at;
    public string winner;
    public InfoVO attacker;
    public InfoVO defender;
    /// <summary>
    /// Keyed by integer. Each entry links a dragon skill id to a dragon uid.
    /// </summary>
    public Dictionary<int, DragonSkillMetaVO> dragon_skills;
    public List<RoundVO> rounds;

    public class InfoVO
    {
        public int player_id;
        public int x;
        public int y;
        public string name;
        public Dictionary<int, UnitVO> units;
    }

    public class UnitVO
    {
        public string unit_type;
        public int level;
        public string battle_type;
    }

    public class DragonSkillMetaVO
    {
        public int dragon_skill_id;
        public int dragon_uid;
    }

    public class RoundVO
    {
        public int round;
        public List<ActionVO> actions;
        public PlayerSettleUpVO settle_up;
    }

    public class ActionVO
    {
        public string type;
        /// <summary>
        /// An action fills whichever of dragon_skill or attack matches its type string.
        /// </summary>
        public DragonSkillVO dragon_skill;
        public AttackVO attack;
    }

    public class DragonSkillVO
    {
        public string type;
        public int dragon_skill_uid;
        public float percent;
        public int value;
        public float prop;
        public int rounds;
        /// <summary>
        /// A skill may carry its own attack, heal targets or a single target unit uid.
        /// </summary>
        public AttackVO attack;
        public List<HealVO> targets;
        public int target_unit_uid;
    }

    public class AttackVO
    {
        public int unit_uid;
        public long attack;
        public List<DamageVO> damages; 
    }

    public class DamageVO
    {
        public string type;
        public int dragon_skill_uid;
        public long value;
        /// <summary>
        /// The outer value and the nested log's damage are kept as separate fields.
        /// </summary>
        public DamageLogVO damage;
    }

    public class DamageLogVO
    {
        public string type;
        public int unit_uid;
        public int dragon_skill_uid;
        public long damage; // 实际伤害
    }

    public class HealVO
    {
        public int unit_uid;
        public int value;
    }

    public class PlayerSettleUpVO
    {
        public SettleUpVO attacker;
        public SettleUpVO defender;
    }

    public class SettleUpVO
    {
        public int troop_killed;
        public int dragon_killed;
        public int survived;
        public int fought;
        /// <summary>
        /// Unlike the other counters, this is a plain integer count, not a collection.
        /// </summary>
        public int dragon_skills;
        public List<TroopVO> dragons; 
        public List<TroopVO> troops;
    }

    public class TroopVO
    {
        public int unit_uid;
        public int quantity;
        public int dead_quantity;
        /// <summary>
        /// Per unit: starting quantity, number dead and total hit points as a long.
        /// </summary>
        public long total_hp;
    }
}
