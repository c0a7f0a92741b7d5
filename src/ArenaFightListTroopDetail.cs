/*
 * Lists the units of one arena troop in a TableView, one 80-unit row per unit name with that
 * unit's level, and fades the rows when the selected team changes. Awake wires GetItem,
 * GetItemCount and ItemHeight as the TableView's callbacks. SetData either redraws at once or runs
 * a two-stage iTween fade: alpha goes from 1 to 0, then OnItweenHalf reloads the rows at alpha 0
 * and fades them back from 0 to 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ArenaFightListTroopDetail : MonoBehaviour
{
    public Action onItemClick;
    public TableView tableView;
    public ArenaFightListTroopDetailItem itemTemplate;
    public UIDraggablePanel draggablePanel;
    private ArenaProxy.ArenaTroopVO _curTroop;
    private List<string> _troopnames = new List<string>();
    private float _halfAnimTime;
    /// <summary>
    /// Alpha given to rows made or reused during a reload; it stays 0 during the fade-in, so rows
    /// built by the reload start hidden and the fade brings them up.
    /// </summary>
    private float _itemAlpha = 1f;

    private ListItem GetItem(TableView tableView, int index)
    {
        // Reuses a pooled row when one is free, otherwise creates one from itemTemplate. Every row
        // is reset and rewired, because a reused row keeps its old state.
        ArenaFightListTroopDetailItem item = tableView.DequeueReusableItem(ArenaFightListTroopDetailItem.TypeName) as ArenaFightListTroopDetailItem;
        if (item == null)
        {
            item = tableView.CreatNewItem(this.itemTemplate) as ArenaFightListTroopDetailItem;
        }
        item.gameObject.GetComponent<UIDragPanelContents>().draggablePanel = this.draggablePanel;
        item.onItemClick = this.onItemClick;
        item.Reset();
        item.SetAlpha(this._itemAlpha);
        // Rows past the last unit name are padding and stay empty after Reset. The level defaults
        // to 0 when levels is null or lacks the name.
        if (index >= 0 && index < GetItemCount(tableView) && index < _troopnames.Count && this._curTroop.units.ContainsKey(_troopnames[index]))
        {
            item.SetData(this._troopnames[index], (this._curTroop.levels == null ? 0 : (this._curTroop.levels.ContainsKey(_troopnames[index]) ? this._curTroop.levels[_troopnames[index]] : 0)));
        }
        return item;
    }

    private int GetItemCount(TableView tableView)
    {
        // With no troop, or general 0, the table shows four rows. Otherwise it shows one more row
        // than there are unit names, with a minimum of four: 5 names give 6 rows, 2 names give 4.
        if (this._curTroop == null || this._curTroop.general == 0)
        {
            return 4;
        }
        return this._troopnames.Count > 3 ? this._troopnames.Count + 1 : 4;
    }

    private float ItemHeight(TableView tableView, int index)
    {
        return 80f;
    }

    public void Awake()
    {
        UIPanel[] componentsInChildren = base.GetComponentsInChildren<UIPanel>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            componentsInChildren[i].NestScrollView = true;
        }
        this.tableView.itemForRowAtIndexPath = new TableView.GetItem(this.GetItem);
        this.tableView.numOfRows = new TableView.NumOfRows(this.GetItemCount);
        this.tableView.heightForRowAtIndexPath = new TableView.ItemHeight(this.ItemHeight);
    }

    public void Reset()
    {
        this._troopnames.Clear();
        this.tableView.ResetPosition();
        this.tableView.ReloadData();
    }

    public void SetData(ArenaProxy.ArenaTroopVO troop, bool teamIndexChanged, float halfAnimTime)
    {
        this._curTroop = troop;
        this._halfAnimTime = halfAnimTime;
        // Alpha returns to 1 in case an earlier fade left it at 0.
        _itemAlpha = 1f;
        if (teamIndexChanged)
        {
            Hashtable args = new Hashtable();
            args.Add("from", 1f);
            args.Add("to", 0f);
            args.Add("time", this._halfAnimTime);
            // iTween calls OnItweenUpdate and OnItweenHalf on this GameObject by name, so renaming
            // those methods breaks the fade.
            args.Add("onupdate", "OnItweenUpdate");
            args.Add("oncomplete", "OnItweenHalf");
            iTween.ValueTo(base.gameObject, args);
        }
        else
        {
            this.RefreshUI();
        }
    }

    private void RefreshUI()
    {
        this._troopnames.Clear();
        if (this._curTroop.units != null)
        {
            // Row order follows the order of units.Keys.
            this._troopnames.AddRange(Enumerable.ToList(this._curTroop.units.Keys));
        }
        this.tableView.ResetPosition();
        this.tableView.ReloadData();
    }

    private void OnItweenUpdate(float v)
    {
        // Only visible rows are faded; rows created later take _itemAlpha in GetItem.
        foreach (ArenaFightListTroopDetailItem item in tableView.VisibleItems)
        {
            item.SetAlpha(v);
        }
    }

    private void OnItweenHalf()
    {
        this._itemAlpha = 0f;
        this.RefreshUI();
        Hashtable args = new Hashtable();
        args.Add("from", 0f);
        args.Add("to", 1f);
        args.Add("time", this._halfAnimTime);
        args.Add("onupdate", "OnItweenUpdate");
        args.Add("oncomplete", "OnItweenComplete");
        iTween.ValueTo(base.gameObject, args);
    }

    private void OnItweenComplete()
    {
        // Rows built after the fade show fully opaque again.
        this._itemAlpha = 1f;
    }
}
