/*
 * Shows a fixed table of six custom troop slots and, for attack-style marches, asks the server for
 * each filled slot's march duration. SetData stores the troops keyed by slot index, reloads the
 * table and starts CalculateTroopsTime when durations apply. The coroutine sends one request entry
 * per troop and records in troopIndex which position of the response belongs to each slot, then
 * writes the returned times into the rows that exist. GetItem, which the table calls through
 * delegates set in Awake, fills each row from _troops or as an empty slot, and reuses cached
 * troopTimes for rows built after the response.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectCustomTroopsList : MonoBehaviour
{
    [AutoBind]
    public TableView tvCustomTroops;
    public SelectCustomTroopsListItem itemTemplate;
    public System.Action<int> selectTroopHandler;
    public System.Action<int> newTroopHandler;
    public System.Action<int> dismissTroopHandler;
    public System.Action<int> updateTroopHandler;
    bool reCalculateTroopsTime;

    int[] troopTimes;

    public void Awake()
    {
        var panels = GetComponentsInChildren<UIPanel>();
        for (int j = 0; j < panels.Length; j++)
        {
            panels[j].NestScrollView = true;
        }
        // The table pulls rows, counts and heights through these callbacks, so they must be set
        // before any ReloadData.
        tvCustomTroops.itemForRowAtIndexPath = GetItem;
        tvCustomTroops.numOfRows = GetItemCount;
        tvCustomTroops.heightForRowAtIndexPath = ItemHeight;
    }

    /// <summary>
    /// The row count is always six, however many troops _troops holds, so slot keys outside 0 to 5
    /// are never shown.
    /// </summary>
    const int troopCount = 6;
    Dictionary<int, ArenaProxy.ArenaTroopVO> _troops = new Dictionary<int, ArenaProxy.ArenaTroopVO>();
    bool _bUsingMarchTime = true;

    public float itemHeight = 200.0f;

    public void SetData(Dictionary<int, ArenaProxy.ArenaTroopVO> troops, bool bUsingMarchTime)
    {
        this._bUsingMarchTime = bUsingMarchTime;
        this._troops = troops;
        tvCustomTroops.ReloadData();
        string marchType = SelectMarchTypeContent.selected;

        // For example, an ATTACK march with two troops and march time enabled starts the request,
        // while SPY, TRANSPORT, PVP, WALL_DEFENSE or REINFORCE never do.
        reCalculateTroopsTime = _bUsingMarchTime && this._troops != null && troops.Count > 0 && !(marchType == MarchType.SPY
                                                   || marchType == MarchType.TRANSPORT
                                                   || marchType == MarchType.PVP
                                                   || marchType == MarchType.WALL_DEFENSE
                                                   || marchType == MarchType.REINFORCE);
        if (reCalculateTroopsTime)
        {
            StartCoroutine(CalculateTroopsTime());
        }
    }

    Dictionary<int, int> troopIndex = new Dictionary<int, int>();

    IEnumerator CalculateTroopsTime()
    {
        yield return null;
        troopIndex.Clear();
        // Every troop is priced as an attack march, whatever march type is selected.
        string marchType = MarchType.ATTACK_MARCH;
        int troopTimesIndex = 0;
        IDictionary<string, IDictionary<string, string>> dic = new Dictionary<string, IDictionary<string, string>>();        
        foreach (var item in _troops)
        {            
            // Request keys are one-based, so slot 0 becomes "marches1". troopIndex keeps the order
            // in which entries are added: slots 0 and 3 give {0:0, 3:1}, and the callback reads
            // durations by that position.
            int index = item.Key + 1;
            dic["marches" + index] = new Dictionary<string, string>();
            dic["marches" + index].Add("type", marchType);
            dic["marches" + index].Add("x", MarchSwapPanel.static_selectMarchType.xCoord.ToString());
            dic["marches" + index].Add("y", MarchSwapPanel.static_selectMarchType.yCoord.ToString());
            var general = GeneralProxy.Instance.GetGeneralById(item.Value.general);
            // general_id is sent empty when the troop's general id matches no known general.
            string general_id = general != null ? item.Value.general.ToString() : string.Empty;
            dic["marches" + index].Add("general_id", general_id);
            // Units are sent as one JSON string inside the string-only parameter map.
            dic["marches" + index].Add("units", Newtonsoft.Json.JsonConvert.SerializeObject(item.Value.units));
            dic["marches" + index].Add("dragon_type", item.Value.dragon);
            troopIndex[item.Key] = troopTimesIndex;
            troopTimesIndex++;
        }

        string url = "cities/" + CityProxy.GetInstance().City.id + "/marches/durations";
        DServerConnection.instance.Get<marchTime>(url, dic, marchlist =>
        {
            if (marchlist.status)
            {
                // troopTimes is replaced as a whole, and each duration string is parsed as an int.
                troopTimes = new int[marchlist.result.durations.Length];
                for (int j = 0; j < marchlist.result.durations.Length; j++)
                {
                    troopTimes[j] = int.Parse(marchlist.result.durations[j]);
                }

                // Only rows that exist now get the time; rows created later read it from
                // troopTimes in GetItem.
                var items = tvCustomTroops.GetComponentsInChildren<SelectCustomTroopsListItem>();
                foreach (var item in items)
                {
                    if (troopIndex.ContainsKey(item.TroopIdx))
                    {
                        item.marchTime.Time = troopTimes[troopIndex[item.TroopIdx]];
                    }
                }
            }
        }, null, true, false, false);
    }

    ListItem GetItem(TableView tableView, int index)
    {
        SelectCustomTroopsListItem item = tableView.DequeueReusableItem(SelectCustomTroopsListItem.TypeName) as SelectCustomTroopsListItem;
        if (item == null)
        {
            item = tableView.CreatNewItem(itemTemplate) as SelectCustomTroopsListItem;
        }
        // A dequeued row may still hold another slot's data and handlers, so it is reset before it
        // is filled.
        item.Reset();
        if (index >= 0 && index < GetItemCount(tableView))
        {
            item.selectTroopHandler = this.selectTroopHandler;
            item.newTroopHandler = this.newTroopHandler;
            item.dismissTroopHandler = this.dismissTroopHandler;
            item.updateTroopHandler = this.updateTroopHandler;
            if (this._troops.ContainsKey(index))
            {
                item.SetData(index, this._troops[index], false);
                // The length check stops an older, shorter troopTimes from being indexed with
                // positions from a newer troopIndex.
                if (_bUsingMarchTime && troopTimes != null && troopIndex.ContainsKey(index) && troopTimes.Length > troopIndex[index])
                {
                    item.marchTime.Time = troopTimes[troopIndex[index]];
                }
            }
            else
            {
                // With no troop in this slot, the row is shown as an empty slot.
                item.SetData(index);
            }
        }
        return item;
    }

    int GetItemCount(TableView tableView)
    {
        return troopCount;
    }

    float ItemHeight(TableView tableView, int index)
    {
        return itemHeight;
    }
}
