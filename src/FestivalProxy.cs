/*
 * Keeps one current festival sale, built from the first entry of a server list, and counts down
 * its remaining time against server time. SeedFestivals picks that entry, or clears the festival,
 * and then sends "update_festival". SeedFestival copies the fields into a reused FestivalVO and
 * rebuilds the item list through ItemProxy, keeping only visible items. Update refreshes the
 * countdown and drops the festival, with a notification, once the time is up. GetItems looks each
 * item up again so callers get current shop data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PureMVC.Patterns;
using PrivetorUtilities;

public class FestivalProxy : Proxy
{
    public new const string NAME = "festivalProxy";

    public const string HEAD_SKIN_SUFFIX = "headerskin";

    public const string Item_SKIN_SUFFIX = "itemskin";

    private FestivalVO _festivalVO;

    public FestivalProxy()
        : base(NAME)
    {
    }

    public FestivalVO Festival
    {
        get { return _festivalVO; }
        set { _festivalVO = value; }
    }

    public int FestivalRemainingTime
    {
        // Gives 0 when there is no festival, so a missing festival reads the same as an expired
        // one.
        get { return this.Festival != null ? this.Festival.RemainingTime : 0; }
    }

    public void SeedFestivals(List<FestivalResponse.FestivalItem> festival_sales)
    {
        // Only the first entry is used; later entries are ignored. A null or empty list clears the
        // festival.
        if (festival_sales != null && festival_sales.Count > 0)
        {
            SeedFestival(festival_sales[0]);
        }
        else
        {
            this.Festival = null;
        }
        this.SendNotification("update_festival");
    }

    public void SeedFestival(FestivalResponse.FestivalItem festivalItem)
    {
        if (_festivalVO == null)
        {
            _festivalVO = new FestivalVO();
        }
        _festivalVO.id = festivalItem.id;
        _festivalVO.title = DI18n.T(festivalItem.title);
        _festivalVO.desc = DI18n.T(festivalItem.desc);
        _festivalVO.endTime = festivalItem.end_time;
        // Skin names join skin_type and the suffix with an underscore, e.g. "spring" gives
        // "spring_headerskin" and "spring_itemskin".
        _festivalVO.headerSkin = string.Format("{0}_{1}", festivalItem.skin_type, HEAD_SKIN_SUFFIX);
        _festivalVO.itemSkin = string.Format("{0}_{1}", festivalItem.skin_type, Item_SKIN_SUFFIX);
        _festivalVO.ani_type = festivalItem.ani_type;

        // A new list is assigned, so a list returned earlier by GetItems is left unchanged.
        _festivalVO.items = new List<ShopItemVO>();
        UpdateItem(festivalItem);

        UpdateFestivalRemainingTime();
    }

    private void UpdateItem(FestivalResponse.FestivalItem festivalItem)
    {
        _festivalVO.items.Clear();
        // Items that CheckVisible rejects are skipped, so this list can be shorter than the
        // server's list.
        for (int i = 0; i < festivalItem.items.Count; i++)
        {
            ShopItemVO itemVo = ItemProxy.getInstance().GetShopItemByName(festivalItem.items[i]);
            if (ItemProxy.getInstance().CheckVisible(itemVo))
                _festivalVO.items.Add(itemVo);
        }
    }

    public List<ShopItemVO> GetItems()
    {
        if (_festivalVO == null)
        {
            return new List<ShopItemVO>();
        }
        // Each entry is replaced by a fresh lookup by name. The stored list itself is returned, so
        // changes the caller makes to it alter the festival's items.
        for (int i = 0; i < _festivalVO.items.Count; i++)
        {
            _festivalVO.items[i] = ItemProxy.getInstance().GetShopItemByName(_festivalVO.items[i].name);
        }
        return _festivalVO.items;
    }

    public void Update()
    {
        if (this.Festival == null)
        {
            return;
        }

        this.UpdateFestivalRemainingTime();
        // Once the festival is cleared, later calls return at the null check, so "update_festival"
        // is sent once per expiry.
        if (this.FestivalRemainingTime <= 0)
        {
            this.Festival = null;
            this.SendNotification("update_festival");
        }
    }

    private void UpdateFestivalRemainingTime()
    {
        // Clamped at zero: with endTime 1000 and server time 1200 the result is 0, not -200.
        // Festival must not be null here.
        this.Festival.RemainingTime = Math.Max(0, this.Festival.endTime - ApplicationVO.CurrentServerTime);
    }

    public class FestivalResponse
    {
        public List<FestivalItem> festival_sales;

        public class FestivalItem
        {
            public int id;
            public string type;
            public string title;
            public string desc;
            public string skin_type;
            public string ani_type;
            public int end_time;
            public List<string> items;
        }
    }
}
