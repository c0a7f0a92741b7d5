/*
 * Troop list for AvA that leaves out the types named in the AvA status's ignore_units. With troop
 * tiers enabled, each row is a foldable tier built from a filtered copy of that tier. Otherwise
 * each row is one troop from troopListData, which selectTroopList filters after the base fills it.
 * Plain rows show the owned count from the battle pool. InitTroopTierList sets each tier row's
 * height and picks the index to start from.
 */
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class AvATroopList : TroopList {

    protected override IListItem ItemForRowAtIndexPath(TableView tableView, int index)
    {
        if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER))
        {
            // Handlers are attached only when an item is newly created, so a reused item is not
            // subscribed twice.
            TroopFoldableListItem foldableItem = (tableView.DequeueReusableItem(ListItem.TypeName) as TroopFoldableListItem);
            if (foldableItem == null)
            {
                foldableItem = (tableView.CreatNewItem(foldableitemTemplate) as TroopFoldableListItem);
                foldableItem.clickHandler += ItemPressed;
                foldableItem.foldAnimHandler += InvokeFoldAnim;

            }
            // The tier is looked up through the ordered key list. Only a filtered copy is bound,
            // so the stored tier keeps its full items.
            TroopTierVO vo = manifestVO.city_trooptiers[manifestVO.city_trooptiers_list[index]];
            foldableItem.Data = filterIgnore(vo);
            foldableItem.UpdateContent();
                       
            return foldableItem;
        }
        else
        {
            TroopListItem item = (tableView.DequeueReusableItem(TroopListItem.TypeName) as TroopListItem);
            if (item == null)
            {
                item = (tableView.CreatNewItem(itemTemplate) as TroopListItem);
                item.clickHandler += ItemPressed;
            }
            TroopManifestVO vo = troopListData[index];
            item.Data = troopListData[index];
            item.UpdateContent();
            item.ownedLabel.text = DI18n.T("common.owned") + ": " + Utils.FormattedNumber(AvAProxy.Instance.BattleDelegate.GetTroopCountByType(vo.type));
            return item;
        }
    }

    protected override int InitTroopTierList(ManifestVO vo)
    {
        if (foldableitemTemplate == null) return 0;
        TroopFoldableListItem foldableItemTemplate = foldableitemTemplate as TroopFoldableListItem;
        foreach (KeyValuePair<int, TroopTierVO> kvp in vo.city_trooptiers)
        {
            // Folded height is header plus bottom, and unfolded adds one cell for each kept item.
            // Example: header 60, bottom 20, cell 100 and 3 kept items give 380.
            kvp.Value.item_height = kvp.Value.bFolded ? foldableItemTemplate.header_size + foldableItemTemplate.bottom_size
                : foldableItemTemplate.header_size + foldableItemTemplate.bottom_size + foldableItemTemplate.cellitem_size * filterIgnore(kvp.Value).items.Count;
        }

        // Returns one before the first unfolded tier. It returns 0 when that tier is at index 0 or
        // 1, or when every tier is folded. Example: first unfolded at 3 gives 2.
        int firstUnFloadedItemIndex = 0;
        for (int i = 0; i < vo.city_trooptiers_list.Count; i++)
        {
            if (!vo.city_trooptiers[vo.city_trooptiers_list[i]].bFolded)
            {
                firstUnFloadedItemIndex = (i > 1) ? i - 1 : 0;
                break;
            }
        }

        return firstUnFloadedItemIndex;
    }

    /// <summary>
    /// Builds a new tier over a fresh list that is filled after construction, leaving the passed
    /// tier unchanged.
    /// </summary>
    private TroopTierVO filterIgnore(TroopTierVO vo)
    {
        AvAProxy proxy = (ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy);
        string[] ignore_units = proxy.AvAStatus.ignore_units;

        List<TroopManifestVO> items = new List<TroopManifestVO>();
        TroopTierVO newItem = new TroopTierVO(vo.tier, items, vo.bFolded);
        newItem.item_height = vo.item_height;
        newItem.bFolded = vo.bFolded;

        // Walking from the end means the kept items come out in reverse order.
        for (int i = vo.items.Count; i >= 1; i--)
        {
            TroopManifestVO item = vo.items[i - 1];
            bool bAdd = true;
            for (int j = 0; j < ignore_units.Length; j++)
            {
                if (item.type == ignore_units[j])
                {
                    bAdd = false;
                }
            }
            if (bAdd)
                items.Add(item);
        }
        return newItem;
    }

    public override void selectTroopList(ManifestVO vo)
    {
        base.selectTroopList(vo);



        AvAProxy proxy = (ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy);
        string[] ignore_units = proxy.AvAStatus.ignore_units;

        List<TroopManifestVO> newHero = new List<TroopManifestVO>();
        // Same filter as filterIgnore, applied to the flat list, which also reverses its order
        // before replacing troopListData.
        for (int i = troopListData.Count; i >= 1; i--)
        {
            TroopManifestVO item = troopListData[i - 1];
            bool bAdd = true;
            for (int j = 0; j < ignore_units.Length; j++)
            {
                if (item.type == ignore_units[j])
                {
                    bAdd = false;
                }
            }
            if (bAdd)
                newHero.Add(item);
        }
        troopListData = newHero;

    }
}
