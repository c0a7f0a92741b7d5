/*
 * Holds a plain data record of one battle: the scene name, the winner, the dragons taking part,
 * and a list of rounds, each round listing its turns and each turn listing its defenders with a
 * numeric result and status changes. The nested classes are field-only containers, apart from
 * DefendInfo, which can split one total value into several hit values that sum to that total.
 * Sample builds a fixed record with six dragons and no rounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleRecord
{
    public class ArmorInfo
    {
        public string armor_type;
        public string model_name;
        public string texture_name;
        public int set_armor_id;
    }

    /// <summary>
    /// Describes one dragon in the battle; Sample sets its type field from the int constants
    /// declared here.
    /// </summary>
    public class DragonInfo
    {
        public const int CREATE_DRAGON      = 1;
        public const int WATER_DRAGON       = 2;
        public const int NIGHT_SHADE_DRAGON = 3;
        public const int EARTH_DRAGON       = 4;
        public const int FIRE_DRAGON        = 5;
        public const int TOXIC_DRAGON       = 6;
        public const int FROST_DRAGON       = 7;
        public const int BLACK_DRAGON       = 8;
        public const int SILVER_DRAGON      = 9;
        public const int VOID_DRAGON        = 10;

        public string dragon_name;
        public int type;
        public int dragon_transform;
        public int skill_id;
        public int life;
        public int slot;
        public int level;
        public List<ArmorInfo> armors = new List<ArmorInfo>();
    }

    public class DragonStatus
    {
        public int power;
        public int slot;
        public int life;
        public int max_life;
    }

    /// <summary>
    /// Field-only record of one change to a target; its constants fall into three groups by prefix.
    /// </summary>
    public class StatusChange
    {
        public const int TYPE_BUFFER    = 0;
        public const int TYPE_DRAGON    = 1;
        public const int TYPE_POWER     = 2;

        public const int STATUS_CREATE  = 0;
        public const int STATUS_DELETE  = 1;
        public const int STATUS_UPDATE  = 2;

        public const string BUFFER_ARGS_GREAT_DRAGON   = "great_dragon_buff";
        public const string BUFFER_ARGS_EARTH_DRAGON   = "earth_dragon_buff";
        
        public int target;
        public int type;
        public string args;
        public int status;
    }
    
    /// <summary>
    /// One round: force_status_list holds dragon states and turn_list the turns of that round, in
    /// list order.
    /// </summary>
    public class RoundInfo
    {
        public int round;
        public List<BattleRecord.DragonStatus> force_status_list = new List<BattleRecord.DragonStatus>();
        public List<BattleRecord.TurnInfo> turn_list = new List<BattleRecord.TurnInfo>();
    }
    
    /// <summary>
    /// One target's result within a turn; numerica is the total, which Split can spread across
    /// hitCount hits that are read back through GetHitResult.
    /// </summary>
    public class DefendInfo
    {
        public int target;
        public int numerica;
        
        public List<StatusChange> after_attack_list = new List<StatusChange>();
        /// <summary>
        /// Starts at 1, so GetHitResult returns numerica whole until Split is called with a larger
        /// count.
        /// </summary>
        public int hitCount = 1;

        /// <summary>
        /// Filled only by Split when count is above 1; otherwise it is left as it was.
        /// </summary>
        private int[] _splitedResult;

        /// <summary>
        /// With one hit, returns numerica whole; otherwise returns the split part for a 0-based hit
        /// index, and 0 for any index past the last part.
        /// </summary>
        public int GetHitResult(int hit)
        {
            if (hitCount == 1)
                return numerica;
            if(hit < _splitedResult.Length)
                return _splitedResult[hit];
            return 0;
        }
        
        /// <summary>
        /// Example with numerica 100 and count 3: hit 0 draws from [0, 50), say 30, leaving 70; hit
        /// 1 draws from [0, 35), say 10, leaving 60; hit 2 takes 60, so the parts 30, 10 and 60 sum
        /// to 100.
        /// </summary>
        public void Split(int count)
        {
            hitCount = count;
            if (count > 1)
            {
                int result = numerica;
                _splitedResult = new int[hitCount];
    
                for (int i = 0; i < hitCount; i++)
                {
                    if (i < hitCount - 1)
                    {
                        // Random.Range with int arguments excludes the upper bound, so each
                        // non-final hit takes less than half of what is left; when 0 or 1 is left,
                        // the bound is 0 and the draw gives 0.
                        _splitedResult[i] = UnityEngine.Random.Range(0, (int)(result / 2.0f));
                        result -= _splitedResult[i];
                    }
                    else
                    {
                        // The last hit takes the remainder, which keeps the sum of all parts equal
                        // to numerica.
                        _splitedResult[i] = result;
                    }
                }
            }
        }
    }

    public class ReboundTurn
    {
        public int source;
        public int target;
        public int numerica;
        
    }
    
    public class TurnInfo
    {
        public const int TYPE_NORMAL = 0;
        public const int TYPE_ATTACK_MAGIC = 1;
        public const int TYPE_HEAL = 2;
        public const int TYPE_MAGIC_HEAL = 3;
        public const int TYPE_MAGIC_BUFF = 4;

        public int type;
        public int skill_id;
        public int source;
        public ReboundTurn rebound_turn;
        public List<BattleRecord.DefendInfo> defend_list = new List<BattleRecord.DefendInfo>();
        public List<StatusChange> after_attack_list = new List<StatusChange>();
    } // TurnInfo

    public string scene_name;
    public int winner;
    /// <summary>
    /// Capacity 6 matches the six dragons Sample adds; the list still grows past it if more are
    /// added.
    /// </summary>
    public List<BattleRecord.DragonInfo> dragon_list = new List<BattleRecord.DragonInfo>(6);
    
    public List<BattleRecord.RoundInfo> round_list = new List<BattleRecord.RoundInfo>();

    /// <summary>
    /// Reports counts rather than list contents, for logging.
    /// </summary>
    public override string ToString()
    {
        return String.Format("winner = {0}, scene_name = {1}, dragon_list.count = {2}, round_list.count = {3}", winner,
                             scene_name, dragon_list.Count, round_list.Count);
    }

     
    /// <summary>
    /// Builds a fixed record for scene "scn_pvp" with winner 1 and six dragons, each with life
    /// 1000. The first dragon's slot stays at 0 and the others use slots 3, 5, 6, 8 and 10. No
    /// rounds are added, so ToString reports round_list.count = 0.
    /// </summary>
    public static BattleRecord Sample()
    {
        BattleRecord battle = new BattleRecord();
        battle.scene_name = "scn_pvp";
        battle.winner = 1;


        BattleRecord.DragonInfo dragonInfo_1 = new BattleRecord.DragonInfo();
        dragonInfo_1.life = 1000;
        dragonInfo_1.type = BattleRecord.DragonInfo.NIGHT_SHADE_DRAGON;
        dragonInfo_1.level = 3;

        BattleRecord.DragonInfo dragonInfo_2 = new BattleRecord.DragonInfo();
        dragonInfo_2.life = 1000;
        dragonInfo_2.slot = 3;
        dragonInfo_2.type = BattleRecord.DragonInfo.WATER_DRAGON;
        dragonInfo_2.level = 6;

        BattleRecord.DragonInfo dragonInfo_3 = new BattleRecord.DragonInfo();
        dragonInfo_3.life = 1000;
        dragonInfo_3.slot = 5;
        dragonInfo_3.type = BattleRecord.DragonInfo.CREATE_DRAGON;
        dragonInfo_3.level = 2;

        battle.dragon_list.Add(dragonInfo_1);
        battle.dragon_list.Add(dragonInfo_2);
        battle.dragon_list.Add(dragonInfo_3);

        BattleRecord.DragonInfo dragonInfo_4 = new BattleRecord.DragonInfo();
        dragonInfo_4.life = 1000;
        dragonInfo_4.slot = 6;
        dragonInfo_4.type = BattleRecord.DragonInfo.FIRE_DRAGON;
        dragonInfo_4.level = 3;

        BattleRecord.DragonInfo dragonInfo_5 = new BattleRecord.DragonInfo();
        dragonInfo_5.life = 1000;
        dragonInfo_5.slot = 8;
        dragonInfo_5.type = BattleRecord.DragonInfo.CREATE_DRAGON;
        dragonInfo_5.level = 6;

        BattleRecord.DragonInfo dragonInfo_6 = new BattleRecord.DragonInfo();
        dragonInfo_6.life = 1000;
        dragonInfo_6.slot = 10;
        dragonInfo_6.type = BattleRecord.DragonInfo.NIGHT_SHADE_DRAGON;
        dragonInfo_6.level = 2;

        battle.dragon_list.Add(dragonInfo_4);
        battle.dragon_list.Add(dragonInfo_5);
        battle.dragon_list.Add(dragonInfo_6);

        return battle;
    }
}
