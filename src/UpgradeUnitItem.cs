/*
 * An item tied to a troop upgrade record that reports how many of itself the next upgrade needs,
 * whether it can drop, and how many drops remain in a table shared by all upgrade records.
 */
using UnityEngine;

/// <summary>
/// Item for unit upgrade
/// </summary>
public class UpgradeUnitItem: BaseItem
{
    public TroopUpgradeVO vo;

    public UpgradeUnitItem()
        : base()
    {
    }

    /// <summary>
    /// Need quantity
    /// </summary>
    public override int NeedQuantity {
        get {
            int max_level = vo.upgradeManifest.troopSwitchStat.level;
            // Targets the next level's cost but stays on the current level at the cap; with level
            // 5 and max 5 it reads troopInfo[5].
            int level = vo.level + 1 > max_level ? vo.level : (vo.level + 1);
            // Per-upgrade cost times upgradeTimes; for example, 3 per upgrade over 2 upgrades
            // gives 6.
            return vo.upgradeManifest.troopInfo[level].upgrade.quantity * vo.upgradeTimes;
        }
    }

    public bool DropedOn {
        get {
            if (null != item)
                return ManifestProxy.GetBooleanSwitch("unit_upgrade_item_drop", item.name);

            return false;
        }
    }

    public int LeftDrop {
        get {
            int left = 0;
            // Falls back to 0 when there is no item, no shared table, or no entry under the item's
            // name.
            if (null != item && null != TroopUpgradeVO.item_drop_counts && TroopUpgradeVO.item_drop_counts.ContainsKey(item.name)) {
                left = TroopUpgradeVO.item_drop_counts[item.name];
            }
            return left;
        }
    }
}
