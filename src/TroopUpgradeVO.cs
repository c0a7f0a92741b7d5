/*
 * Upgrade screen state for one troop type. It reads the current level from the city and per-level
 * costs from upgradeManifest. Each item property builds its value lazily on first read from the
 * item manifest, and the matching Update method rebuilds it. The lookups use the next level,
 * capped at troopSwitchStat.level. troopInfo must contain that level, or the dictionary indexer
 * throws.
 */
using System;
using System.Collections.Generic;

public class TroopUpgradeVO
{
  public TroopManifestVO troopManifest;
  public TroopUpgradeManifestVO upgradeManifest;
  public string troopName;
  public string troopType;
  public int index;
  public string ico;
  int _luckValue;
  public int luckyEndTime;
  public bool haveFreeTimes;
  public bool isSuccess;
  public int upgradeTimes = 1;

  /// <summary>
  /// The getter clears the stored value to 0 whenever IsLuckyTimeExpired reports true.
  /// </summary>
  public int luckValue
  {
    get
    {
      if (IsLuckyTimeExpired)
        _luckValue = 0;
      return _luckValue;
    }
    set
    {
      _luckValue = value;
    }
  }

  /// <summary>
  /// Returns 0 when the city has no level entry for troopType.
  /// </summary>
  public int level
  {
    get
    {
      if (CityProxy.instance.City.unit_levels.ContainsKey(troopType))
        return CityProxy.instance.City.unit_levels[troopType];
      return 0;
    }
  }

  /// <summary>
  /// True once the city level reaches the switch level, which serves as the cap.
  /// </summary>
  public bool HasRearchMaxLevel
  {
    get
    {
      return level >= upgradeManifest.troopSwitchStat.level;
    }
  }

  public bool IsLuckyTimeExpired
  {
    get
    {
      return false;
    }
  }

  /// <summary>
  /// Seconds until luckyEndTime, measured against server time; it goes negative after that point.
  /// </summary>
  public int LuckyTimeLeft
  {
    get
    {
      return luckyEndTime - ApplicationVO.CurrentServerTime;
    }
  }

  /// <summary>
  /// A troop counts as locked only if the city has no level entry for it (or no level table at all)
  /// and its manifest does not allow free_unlock.
  /// </summary>
  public bool IsLock
  {
    get
    {
      return (CityProxy.instance.City.unit_levels == null || !CityProxy.instance.City.unit_levels.ContainsKey(troopType))
        && !troopManifest.free_unlock;
    }
  }

  public bool CheckTroopRequirement
  {
    get
    {
      return PlayerProxy.Instance.CheckInstantTrainRequirement(troopManifest.requirementVO);
    }
  }

  RequirementItem _item;
  public RequirementItem UnLockItem
  {
    get
    {
      if (_item == null)
        UpdateUnLockItem();
      return _item;
    }
  }

  /// <summary>
  /// Picks the first UnlockUnit item whose ext_args.units lists troopType. If none does, vo is left
  /// as the last item enumerated, and that item gets customParam = 1.
  /// </summary>
  public void UpdateUnLockItem()
  {
    _item = new RequirementItem();
    Dictionary<string, ItemManifestVO> items = ItemsManifestProxy.itemsManifestVO.GetItemsByType("Items::Types::UnlockUnit", false);
    ItemManifestVO vo = null;
    bool hite = false;
    foreach (KeyValuePair<string, ItemManifestVO> item in items)
    {
      string[] type = item.Value.ext_args.units.ToArray();
      for (int i = 0; i < type.Length; i++)
      {
        if (type[i] == troopType)
        {
          hite = true;
          break;
        }
      }
      vo = item.Value;
      if (hite)
        break;
    }
    _item.item = vo;

		if (!hite)
  		vo.customParam = 1;
  }

  RequirementFragment _fragment;
  public RequirementFragment UnLockFragment
  {
    get
    {
      if (_fragment == null)
        UpdateUnLockFragmentItem();
      return _fragment;
    }
  }

  /// <summary>
  /// Same search over UnlockUnitFragment items, but hite is reset for each item. new_item is taken
  /// from the same item that ends in vo, so the two always match.
  /// </summary>
  public void UpdateUnLockFragmentItem()
  {
    _fragment = new RequirementFragment();
    Dictionary<string, ItemManifestVO> items = ItemsManifestProxy.itemsManifestVO.GetItemsByType("Items::Types::UnlockUnitFragment", false);
    ItemManifestVO vo = null;
    string new_item = string.Empty;
    foreach (KeyValuePair<string, ItemManifestVO> item in items)
    {
      string[] type = item.Value.ext_args.units.ToArray();
      bool hite = false;
      for (int i = 0; i < type.Length; i++)
      {
        if (type[i] == troopType)
        {
          hite = true;
          break;
        }
      }
      vo = item.Value;
      new_item = item.Value.ext_args.new_item;
      if (hite)
        break;
    }
    _fragment.item = vo;
    _fragment.new_item = new_item;
  }

  public int totalLuckyValue
  {
    get
    {
      // Example with a cap of 10: level 4 gives 5, and isSuccess gives 4. Level 9 or higher gives
      // 10 because of the cap.
      int luck_level = level + 1;
      if (level + 1 >= upgradeManifest.troopSwitchStat.level)
        luck_level = upgradeManifest.troopSwitchStat.level;
      if (isSuccess)
        luck_level--;
      return upgradeManifest.troopInfo[luck_level].upgrade.lucky_value_capacity;
    }
  }

  public List<int> Lucky_values
  {
    get
    {
      // Uses the same capped next level as totalLuckyValue, but with no isSuccess step back.
      int luck_level = level + 1;
      if (level + 1 >= upgradeManifest.troopSwitchStat.level)
        luck_level = upgradeManifest.troopSwitchStat.level;
      return upgradeManifest.troopInfo[luck_level].upgrade.lucky_values;
    }
  }
  
  public UpdateUpgradeUnitLuckItem _luckItemA;
  public UpdateUpgradeUnitLuckItem LuckItemA
  {
    get
    {
      if (_luckItemA == null)
        UpdateUpgradeUnitLuck();
      return _luckItemA;
    }
  }
  public UpdateUpgradeUnitLuckItem _luckItemB;
  public UpdateUpgradeUnitLuckItem LuckItemB
  {
    get
    {
      if (_luckItemB == null)
        UpdateUpgradeUnitLuck();
      return _luckItemB;
    }
  }

  /// <summary>
  /// Takes the first two UpgradeUnitLuck items in enumeration order and sorts them by parsed luck,
  /// so A always holds the lower value. Example: luck "50" and "20" are swapped, giving A=20 and
  /// B=50; on equal luck the order is kept.
  /// </summary>
  public void UpdateUpgradeUnitLuck()
  {
    _luckItemA = new UpdateUpgradeUnitLuckItem();
    _luckItemB = new UpdateUpgradeUnitLuckItem();
    Dictionary<string, ItemManifestVO> items = ItemsManifestProxy.itemsManifestVO.GetItemsByType("Items::Types::UpgradeUnitLuck", false);
    ItemManifestVO vo1 = null;
    ItemManifestVO vo2 = null;
    int loop = 0;
    foreach (KeyValuePair<string, ItemManifestVO> item in items)
    {
      if (loop == 0)
        vo1 = item.Value;
      if (loop == 1)
        vo2 = item.Value;
      loop++;
    }

    int luck1 = Convert.ToInt32(vo1.ext_args.luck);
    int luck2 = Convert.ToInt32(vo2.ext_args.luck);
    if (luck1 > luck2)
    {
      ItemManifestVO tmp = vo1;
      vo1 = vo2;
      vo2 = tmp;
    }
    
    _luckItemA.item = vo1;
    _luckItemA.luck = Convert.ToInt32(vo1.ext_args.luck);
    _luckItemB.item = vo2;
    _luckItemB.luck = Convert.ToInt32(vo2.ext_args.luck);
  }

  public UpdateUpgradeUnitHitItem _hitItem;
  public UpdateUpgradeUnitHitItem HitItem
  {
    get
    {
      if (_hitItem == null)
        UpdateUpgradeUnitHit();
      return _hitItem;
    }
  }

  public void UpdateUpgradeUnitHit()
  {
    // Each match gets its own object, so _hitItem keeps the values of the match it was set from.
    UpdateUpgradeUnitHitItem hitItem = new UpdateUpgradeUnitHitItem();
    Dictionary<string, ItemManifestVO> items = ItemsManifestProxy.itemsManifestVO.GetItemsByType("Items::Types::UpgradeUnitHit", false);
    bool first = false;
    foreach (KeyValuePair<string, ItemManifestVO> item in items)
    {
      // The local level is the item's own value, which is why the troop's level is read as
      // this.level below.
      int floor = Convert.ToInt32(item.Value.ext_args.floor);
      int ceil = Convert.ToInt32(item.Value.ext_args.ceil);
      int level = Convert.ToInt32(item.Value.ext_args.level);

      int luck_level = this.level + 1;
      if (this.level + 1 >= upgradeManifest.troopSwitchStat.level)
        luck_level = upgradeManifest.troopSwitchStat.level;
      // Example: capped next level 5 matches an item with floor 3 and ceil 7. The first match is
      // kept as a fallback, and a later match the player owns replaces it.
      if (luck_level >= floor && luck_level <= ceil)
      {
        hitItem = new UpdateUpgradeUnitHitItem();
        hitItem.vo = this;
        hitItem.item = item.Value;
        hitItem.floor = floor;
        hitItem.ceil = ceil;
        hitItem.level = level;

        if (!first)
        {
          _hitItem = hitItem;
          first = true;
        }

        if (hitItem.Owned > 0)
        {
          _hitItem = hitItem;
          // An owned item whose range is a single level is the closest fit, so the search stops
          // there. If nothing matches, _hitItem keeps its previous value, which is null on first
          // use.
          if (floor == ceil)
            break;
        }
      }
    }
  }

  public UpgradeUnitItem _upgradeItem;
  public UpgradeUnitItem UpgradeItem
  {
    get
    {
      if (_upgradeItem == null)
        UpdateUpgradeUnit();
      return _upgradeItem;
    }
  }

  /// <summary>
  /// Takes the first UpgradeUnit item whose units list troopType; item stays null when none does.
  /// </summary>
  public void UpdateUpgradeUnit()
  {
    _upgradeItem = new UpgradeUnitItem();
    Dictionary<string, ItemManifestVO> items = ItemsManifestProxy.itemsManifestVO.GetItemsByType("Items::Types::UpgradeUnit", false);
    ItemManifestVO vo = null;
    foreach (KeyValuePair<string, ItemManifestVO> item in items)
    {
      string[] type = item.Value.ext_args.units.ToArray();
      bool hite = false;
      foreach (string unit in type)
      {
        if (unit == troopType)
        {
          vo = item.Value;
          hite = true;
          break;
        }
      }
      if (hite) break;
    }
    _upgradeItem.vo = this;
    _upgradeItem.item = vo;
  }

  public long Gold
  {
    get
    {
      // Reads the city's "gold" resource, and the indexer throws if that key is missing.
      return CityProxy.instance.City.resources["gold"];
    }
  }

  public string selectLuckItem;

  public long NeedRuby;

  public long NeedGold
  {
    get
    {
      // Gold for the capped next level times upgradeTimes. Example: a cost of 1000 with
      // upgradeTimes 3 gives 3000.
      int luck_level = level + 1;
      if (level + 1 >= upgradeManifest.troopSwitchStat.level)
        luck_level = upgradeManifest.troopSwitchStat.level;
      return upgradeManifest.troopInfo[luck_level].upgrade.gold * upgradeTimes;
    }
  }

  public static Dictionary<string, int> item_drop_counts;
}
