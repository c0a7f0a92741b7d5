/*
 * Upgrade data for a troop type: per-level info keyed by level, plus the switch state. The
 * switch's level acts as the level cap in TroopUpgradeVO.
 */
using System.Collections.Generic;

public class TroopUpgradeManifestVO
{
  public Dictionary<int, TroopInfo> troopInfo;
  public TroopSwitchStat troopSwitchStat;
  
  /// <summary>
  /// Starts with no levels and the switch off at level 0.
  /// </summary>
  public TroopUpgradeManifestVO()
  {
    troopInfo = new Dictionary<int, TroopInfo>();
    troopSwitchStat = new TroopSwitchStat();
    troopSwitchStat.status = false;
  }
	
  /// <summary>
  /// Recreates the switch if it is null, then sets both fields.
  /// </summary>
  public void SeedTroopSwichStat(bool status, int level)
  {
    if (troopSwitchStat == null)
      troopSwitchStat = new TroopSwitchStat();
    troopSwitchStat.status = status;
    troopSwitchStat.level = level;
  }
	
  public class TroopSwitchStat
  {
    public bool status;
    public int level;
  }

  public class TroopInfo : privetor.TroopUnitLevelVO
  {
    /// <summary>
    /// Takes stats and upgrade from the given level VO.
    /// </summary>
    public TroopInfo(privetor.TroopUnitLevelVO levelInfo)
    {
      stats = levelInfo.stats;
      upgrade = levelInfo.upgrade;
    }
  }
	
  public class TroopStats
  {
    public int ranged;
    public int melee;
    public int defense;
    public int life;
    public int speed;
    public int range;
    public int load;
    public int upkeep;
    public int might;
  }
	
  public class TroopUpgrade
  {
    public int quantity;
    public long gold;
    public int lucky_value_capacity;
    public int hit_item_quantity;
    public int[] lucky_values;
  }
}
