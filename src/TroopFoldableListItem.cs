/*
 * Header row of a foldable troop list. It wraps one TroopTierVO and reads the tier id, row count,
 * height and fold state from it. It fills each child TroopListItem from the tier's items.
 */
using System;
using UnityEngine;

public class TroopFoldableListItem : FoldableListItem
{
    public UILabel name;

    public bool alliance_battle_assignment = false;
    private TroopTierVO tier;

    public event EventHandler<ListItem.ItemEventArgs> clickHandler;

    public override object Data
    {
        get { return tier; }
        set
        {
            // Any value that is not a TroopTierVO is stored as null, and Id, ItemCount, ItemHeight
            // and Folded then throw. Each set also resets alliance_battle_assignment to false.
            tier = value as TroopTierVO;
            alliance_battle_assignment = false;
        }
    }

    public override int Id
    {
        get
        {
            return (Data as TroopTierVO).tier;
        }
    }
    
    public override int ItemCount
    {
        get
        {
            return (Data as TroopTierVO).items.Count;
        }
    }

    public override float ItemHeight
    {
        get
        {
            return (Data as TroopTierVO).item_height;
        }
    }

    public override bool Folded
    {
        get
        {
            return (Data as TroopTierVO).bFolded;
        }
    }

    public override void  SetItemData(ref GameObject item, int index, bool bInit)
    {
        TroopListItem vItem = item.GetComponent<TroopListItem>();
        if (vItem != null)
        {
            vItem.Data = tier.items[index];
            if (bInit == true)
            {
                // Subscribes only when the row is first created, so reused rows are not hooked
                // twice. It adds the handlers clickHandler holds at that moment.
                vItem.clickHandler += clickHandler;
            }
            vItem.alliance_battle_assignment = alliance_battle_assignment;
            vItem.UpdateContent();
        }
    }

    public override void OnUpdateContent()
    {
        name.text = TroopTierVO.KeyName + Id;
    }
}
