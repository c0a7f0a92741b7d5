/*
 * Builds a scrollable list of arena opponents, one row per competitor, and passes the rank from a
 * row's battle click to the battleHandler delegate set by the owner.
 */
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class ArenaFightList : DScrollList
{
    public ArenaFightListItem itemTemplate;
    public BattleHandler battleHandler;

    new void Awake()
    {
        base.Awake();
    }

    public void CreateList(List<ArenaProxy.ArenaCompetitor> competitors)
    {
        // Old rows are removed first, so each call rebuilds the list from the given competitors.
        this.RemoveAll(true);
        ArenaFightListItem component = null;
        for (int i = 0; i < competitors.Count; i++)
        {
            component = Instantiate(this.itemTemplate) as ArenaFightListItem;
            base.AddItem(component.gameObject);
            component.UpdateContent(competitors[i]);
            component.clickBattleHandler = new ArenaFightListItem.ClickBattleHandler(this.ClickBattleHandler);
        }
    }

    private void ClickBattleHandler(int rank)
    {
        // battleHandler must be assigned before any battle click arrives, since invoking a null
        // delegate throws.
        this.battleHandler.Invoke(rank);
    }


    public delegate void BattleHandler(int rank);
}
