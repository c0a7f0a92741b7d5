/*
 * Fills an alliance-versus-alliance march selection list from the battle troop pool instead of a
 * city's troops, and keeps selections within the AvA troop limit. Awake turns off the load
 * capacity display. CreateTroopsList builds the rows: a single spy row for spy marches, or one row
 * for each troop type with a positive count, in the order SortTroopList gives. Each row's slider
 * is wired to SliderChangeHandler, which refreshes the selected-over-limit label and recalculates
 * march time. OnMaxButtonClick works out how many of one type can still be added under the limit.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Patterns;

/// <summary>
/// This script adds buttons to SelectTroopsList to populate it with troops
/// </summary>
public class AvASelectTroopsList : SelectTroopsList
{
    #region methods
    protected override void Awake()
    {
        base.Awake();
        // The flag is set and the label hidden together, so load capacity is left out of this
        // list.
        forbidLoadCapacityDisplay = true;
        loadCapacity.gameObject.SetActive(false);
    }

    /// <summary>
    /// Writes its results through the ref parameters. Example: limit 1000, other types total 700,
    /// maxNum 500; 700 + 500 is not below 1000, so finalNum = 1000 - 700 = 300 and finalPerc = 300
    /// / 500 = 0.6.
    /// </summary>
    public void OnMaxButtonClick(long maxNum, string type, ref long finalNum, ref float finalPerc)
    {
        // The type being maxed is skipped because its own current selection is about to be
        // replaced.
        int troopsTotal = 0;
        foreach (KeyValuePair<string, int> kvp in Troops)
        {
            if (kvp.Key == type)
                continue;

            troopsTotal += kvp.Value;
        }
        long maxByLimit;
        maxByLimit = GetAVATroopLimit();
        finalNum = troopsTotal + maxNum < maxByLimit ? maxNum : maxByLimit - troopsTotal;
        // If the other types already reach or pass the limit, the difference is zero or negative
        // and is clamped to 0.
        if (finalNum <= 0)
            finalNum = 0;
        finalPerc = (float)finalNum / (float)maxNum;
    }

    protected override void SliderChangeHandler(object sender, EventArgs e)
    {
        AvAProxy avaproxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;

        int limit = GetAVATroopLimit();
        // The label shows the current total against the AvA limit rather than a city capacity.
        troopsNum.text = DI18n.T("common.troops") + ": " + Utils.FormattedNumber(TroopsTotal) + "/" + limit;
        bool hasDragon = (transform.parent.GetComponent<MarchSwapPanel>().selectDragonList.CityDragon != null);
        GreatDragon dragonType = transform.parent.GetComponent<MarchSwapPanel>().selectDragonList.CityDragon;

        // Both branches make the same call and differ only in the dragon id: 0 without a great
        // dragon, otherwise the id mapped from the dragon's type. The march starts from the
        // player's battle position.
        if (dragonType == null) // player does not have greatdragons 
        {
            CityProxy.instance.SetAvAMarchTime(new UnityEngine.Vector2(MarchSwapPanel.static_selectMarchType.xCoord,
                MarchSwapPanel.static_selectMarchType.yCoord), Troops, SelectMarchTypeContent.selected, General, hasDragon, true,
                avaproxy.BattleDelegate.PlayerPlayer.x, avaproxy.BattleDelegate.PlayerPlayer.y, 0, timer);
        }
        else
        {
            CityProxy.instance.SetAvAMarchTime(new UnityEngine.Vector2(MarchSwapPanel.static_selectMarchType.xCoord,
                MarchSwapPanel.static_selectMarchType.yCoord), Troops, SelectMarchTypeContent.selected, General, hasDragon, true,
                avaproxy.BattleDelegate.PlayerPlayer.x, avaproxy.BattleDelegate.PlayerPlayer.y, DragonConstants.DRAGON_IDS[dragonType.type], timer);
        }
    }

    /// <summary>
    /// Orders the pool's keys by their position in the capital's troop manifest list, highest index
    /// first, because the comparer returns yIndex - xIndex. A type with no manifest entry, or not
    /// in that list, gets index -1 and sorts last. Example: manifest order A, B, C gives C, B, A.
    /// </summary>
    private List<string> SortTroopList(Dictionary<string, int> troops)
    {
        ManifestVO vo = (PureMVC.Patterns.Facade.Instance.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO;
        List<TroopManifestVO> cityTroopList = vo.city_troops_list["capital"];
        List<string> SortedTroopList = new List<string>();
        foreach (KeyValuePair<string, int> kvp in troops)
        {
            SortedTroopList.Add(kvp.Key);
        }
        SortedTroopList.Sort((x, y) =>
        {
            int xIndex = cityTroopList.FindIndex(obj => vo.GetTroopManifestVO(x) != null && obj.type == vo.GetTroopManifestVO(x).type);
            int yIndex = cityTroopList.FindIndex(obj => vo.GetTroopManifestVO(y) != null && obj.type == vo.GetTroopManifestVO(y).type);
            return yIndex - xIndex;
        });

        return SortedTroopList;
    }

    protected override void CreateTroopsList()
    {
        TroopUnitListItem tItem = null;
        Dictionary<string, int> troops = (ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy).BattleDelegate.TroopPool;

        // A spy march offers only spies. With none in the pool, the warning is shown instead of a
        // list.
        if (SelectMarchTypeContent.selected == MarchType.SPY)
        {
            if (troops.ContainsKey(TroopConstants.SPY) && troops[TroopConstants.SPY] > 0)
            {
                tItem = (TroopUnitListItem)UnityEngine.Object.Instantiate(itemTemplate);
                tItem.owner = this;
                AddItem(tItem.gameObject);
                tItem.UpdateContent(TroopConstants.SPY, DI18n.T("troops." + TroopConstants.SPY.ToLower() + ".name"), troops[TroopConstants.SPY]);
                // Subscribing here means every slider move refreshes the total label and march
                // time.
                tItem.sliderChange += new EventHandler<EventArgs>(this.SliderChangeHandler);
                troopsList.Add(tItem);
            }
            else
            {
                AddWarning();
            }
        }
        else
        {
            // itemCount is passed by ref to AddTroopItem. If it is still 0 after the loop, no row
            // was added and the warning is shown.
            int itemCount = 0;
            List<string> sortedTroopList = SortTroopList(troops);
            for (int i = 0; i < sortedTroopList.Count; i++)
            {
                string key = sortedTroopList[i];
                if (troops.ContainsKey(key) && troops[key] > 0)
                {
                    AddTroopItem(tItem, key, troops[key], ref itemCount);
                }
            }
            if (itemCount == 0)
            {
                AddWarning();
            }
        }
    }
    #endregion
}
