/*
 * Builds a scrollable list of boost items for the march type currently chosen in
 * SelectMarchTypeContent, and passes each item's use and buy-and-use events on to this list's own
 * subscribers. CreateBuffList stores the city, clears the old items, picks the attack or reinforce
 * boost set, clones the template once per boost and wires up the item events. Open can rebuild the
 * list only after an earlier CreateBuffList call has stored a city. UpdateBuff refreshes progress
 * on the items from the last build.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class SelectBoostList : DScrollList, IUIPage
{
    private CityDetail city;
    public UILabel title;
    private List<CityVO> cityList;
    public List<SelectBoostListItem> buffList = new List<SelectBoostListItem>();
    public SelectBoostListItem boostItemTemplate;
    public event EventHandler<SelectBoostListItem.BoostItemEventArgs> useHandler;
    public event EventHandler<SelectBoostListItem.BoostItemEventArgs> buyAndUseHandler;
    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    object data;

    protected override void Awake()
    {
        base.Awake();
        this.title.text = DI18n.T("dialogs.march.select-boost");
    }

    public void CreateBuffList(CityDetail city)
    {
        this.city = city;
        // buffList mirrors what was added to the scroll list, so both are emptied together;
        // otherwise a rebuild would keep the old items next to the new ones.
        buffList.Clear();
        RemoveAll(true);
        List<string> buffs = null;
        // Only ATTACK and REINFORCE produce boosts. The listed march types return at once, and any
        // other type leaves buffs null and returns too, so in both cases the list stays empty.
        if (SelectMarchTypeContent.selected == MarchType.ATTACK)
        {
            buffs = new List<string>(ItemConstants.ATTACK_BOOSTS);
        }
        else if (SelectMarchTypeContent.selected == MarchType.REINFORCE)
        {
            buffs = new List<string>(ItemConstants.REINFORCE_BOOSTS);
        }
        else if (SelectMarchTypeContent.selected == MarchType.SPY
            || MarchType.PVP == SelectMarchTypeContent.selected
            || MarchType.WALL_DEFENSE == SelectMarchTypeContent.selected
            || MarchType.TROOP_UPDATING == SelectMarchTypeContent.selected
            || MarchType.TROOP_SAVING == SelectMarchTypeContent.selected)
        {
            return;
        }
        if (buffs == null)
        {
            return;
        }
        for (int i = 0; i < buffs.Count; i++)
        {
            var item = (SelectBoostListItem)Instantiate((UnityEngine.Object)this.boostItemTemplate);
            AddItem(item.gameObject);
            item.UpdateContent(buffs[i]);
            // Each clone's events are routed through this list, so subscribers only need to listen
            // here.
            item.useHandler += this.UseBoostHandler;
            item.buyAndUseHandler += this.BuyAndUseBoostHandler;
            buffList.Add(item);
        }
    }

    public void UpdateBuff()
    {
        // Touches only items from the last build, so it does nothing when the march type had no
        // boosts.
        for (int i = 0; i < buffList.Count; ++i)
        {
            buffList[i].UpdateProgress();
        }
    }

    void UseBoostHandler(object sender, SelectBoostListItem.BoostItemEventArgs e)
    {
        // The original sender is kept, so subscribers can tell which item was clicked.
        useHandler(sender, e);
    }

    void BuyAndUseBoostHandler(object sender, SelectBoostListItem.BoostItemEventArgs e)
    {
        buyAndUseHandler(sender, e);
    }

    public void Open()
    {
        // Before the first CreateBuffList the city is null and Open does nothing.
        if (this.city != null)
        {
            this.CreateBuffList(this.city);
        }
    }

    public void Close()
    {
    }

    public object Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }
}
