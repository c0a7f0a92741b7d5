/*
 * Builds and maintains the general-recruitment page as a scroll list of draw offers. UpdateContent
 * clears the list, then adds the live-ops event items, the jackpot event items, the 10-draw item,
 * the 1-draw item and, when present, a free item. Each item's buy, advertisement and time-end
 * callbacks are wired back to this page. A once-per-second UpdateTime, started in Awake, ticks
 * every item; when an item's time ends, timeEndHandler returns timed draws to their default offers
 * or removes expired event rows, then notifies itemTimeEndHandler. Buy and advertisement clicks
 * are relayed to public delegates that are invoked without a null check, so the owner must assign
 * them first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PureMVC.Patterns;
using PrivetorUtilities;

public class RecruitGeneralPage : MonoBehaviour , IUIPage
{
    public delegate void ClickItemBuyCallBack(GachaVO vo, bool haveItem ,int freeCount);
    public ClickItemBuyCallBack clickItemBuyHandler;
	
    public delegate void ClickItemAdvertisementCallBack(GachaVO vo);
    public ClickItemAdvertisementCallBack clickItemAdvertisementHandler;
	
    public AdsSummary adsTemplate;
	
    /// <summary>
    /// When assigned, UpdateContent hooks its four click callbacks to the first item of the
    /// matching kind.
    /// </summary>
    public AdsSummary ads;
	
    public GachaListItem gachaListItemTemplate;
	
    public GachaFreeListItem gachaListFreeItemTemplate;
	
    public DScrollList gachaList;
	
    /// <summary>
    /// The two timed-draw rows are recreated on every UpdateContent and set to null by Clear.
    /// UpdateTime and the ads callbacks check for null before using them.
    /// </summary>
    public GachaListItem time_1_item;
	
    GachaListItem time_10_item;
	
    //static_event
    private List<GachaListItem> jackpot_item = new List<GachaListItem>();
    /// <summary>
    /// Both event lists keep rows in display order; the ads summary always acts on element 0.
    /// </summary>
    private List<GachaListItem> liveops_event_item = new List<GachaListItem>();
	
    public GachaFreeListItem free_item;
    private GeneralProxy generalProxy;
    public UISprite black;
    /// <summary>
    /// The data from the last UpdateContent call. timeEndHandler reads the default offers from it,
    /// and RequestGachaListCallBack compares incoming jackpot values against it.
    /// </summary>
    public GeneralProxy.GachaListVO gachaListVO;

    public delegate void ItemTimeEndHandler(string type);
    public ItemTimeEndHandler itemTimeEndHandler;
    private object data;
	
    private void Awake()
    {
        generalProxy = Facade.Instance.RetrieveProxy("GeneralProxy") as GeneralProxy;
        // The timer calls UpdateTime by name every second from the start, so the string must match
        // the method name.
        InvokeRepeating("UpdateTime", 0f, 1f);
    }

    public void UpdateContent(GeneralProxy.GachaListVO gachaListVO)
    {
        // Clear empties the scroll list and the item references first, so calling UpdateContent
        // again replaces the rows instead of adding more.
        Clear();

        this.gachaListVO = gachaListVO;

        //static_event
        liveops_event_item.Clear();
        if (null != gachaListVO.live_opts_events)
        {
            if (gachaListVO.live_opts_events.Count > 0)
            {
                foreach (GachaVO item in gachaListVO.live_opts_events)
                {
                    GachaListItem backPackListItem = Instantiate(gachaListItemTemplate) as GachaListItem;
                    // The type strings passed to SetData ("liveops_event", "jackpot_event",
                    // "time_1_event", …) are the same strings timeEndHandler compares against.
                    backPackListItem.SetData(item, "liveops_event", "GeneralGachaOps");
                    backPackListItem.clickBuyButtonHandler = ClickItemBuy;
                    backPackListItem.clickAdvertisementHandler = ClickItemAdvertisement;
                    backPackListItem.timeEndHandler = timeEndHandler;
                    gachaList.AddItem(backPackListItem.gameObject);
                    liveops_event_item.Add(backPackListItem);
                }
            }
        }

        jackpot_item.Clear();
        if (null != gachaListVO.jackpot_events)
        {
            if (gachaListVO.jackpot_events.Count > 0)
            {
                foreach (GachaVO item in gachaListVO.jackpot_events)
                {
                    GachaListItem backPackListItem = Instantiate(gachaListItemTemplate) as GachaListItem;
                    backPackListItem.SetData(item, "jackpot_event", "GeneralGachaOps");
                    backPackListItem.clickBuyButtonHandler = ClickItemBuy;
                    backPackListItem.clickAdvertisementHandler = ClickItemAdvertisement;
                    backPackListItem.timeEndHandler = timeEndHandler;
					
                    backPackListItem.LuckyLabel.gameObject.SetActive(true);
                    // A jackpot of 100 or more also turns on the lucky description and lucky
                    // object for that row.
                    if (item.player_jackpot >= 100)
                    {
                        backPackListItem.luckydes.SetActive(true);
                        backPackListItem.luckyGameObject.SetActive(true);
                    }
                    gachaList.AddItem(backPackListItem.gameObject);
                    jackpot_item.Add(backPackListItem);
                }
            }
        }

        time_10_item = Instantiate(gachaListItemTemplate) as GachaListItem;
        time_10_item.clickBuyButtonHandler = ClickItemBuy;
        time_10_item.clickAdvertisementHandler = ClickItemAdvertisement;
        time_10_item.timeEndHandler = timeEndHandler;
        gachaList.AddItem(time_10_item.gameObject);
        // The timed offer is used while it exists; otherwise the row shows the default offer under
        // a "_default_event" type. The same applies to the 1-draw row below.
        if (gachaListVO.time_10_event != null)
        {
            time_10_item.SetData(gachaListVO.time_10_event, "time_10_event", "GeneralGachaItem");
        }
        else
        {
            time_10_item.SetData(gachaListVO.time_10_event_default, "time_10_default_event", "GeneralGachaItem");
        }
		
        time_1_item = Instantiate(gachaListItemTemplate) as GachaListItem;
        time_1_item.clickBuyButtonHandler = ClickItemBuy;
        time_1_item.clickAdvertisementHandler = ClickItemAdvertisement;
        time_1_item.timeEndHandler = timeEndHandler;
        gachaList.AddItem(time_1_item.gameObject);
        if (gachaListVO.time_1_event != null)
        {
            time_1_item.SetData(gachaListVO.time_1_event, "time_1_event", "GeneralGachaItem");
        }
        else
        {
            time_1_item.SetData(gachaListVO.time_1_event_default, "time_1_default_event", "GeneralGachaItem");
        }

        // The free row exists only when the data has a free event, and it gets no advertisement
        // handler.
        if (gachaListVO.free_event != null)
        {
            free_item = Instantiate(gachaListFreeItemTemplate) as GachaFreeListItem;
            free_item.SetData(gachaListVO.free_event, "free_event", "GeneralGachaFree");
            free_item.clickBuyButtonHandler = ClickItemBuy;
            free_item.timeEndHandler = timeEndHandler;
            gachaList.AddItem(free_item.gameObject);
        }

        if (null != ads)
        {
            ads.ClickLiveopsAds = ClickAdsSummaryLiveops;
            ads.ClickJackpotAds = ClickAdsSummaryJackpot;
            ads.ClickTime1Ads = ClickAdsSummaryTime1;
            ads.ClickTime10Ads = ClickAdsSummaryTime10;
        }
    }

    public void Clear()
    {
        time_1_item = null;
        time_10_item = null;
        liveops_event_item.Clear();
        jackpot_item.Clear();
        free_item = null;
        gachaList.RemoveAll(true);
    }
	
    /// <summary>
    /// freeCount defaults to 0, so callers that omit it report no free draws to the owner.
    /// </summary>
    private void ClickItemBuy(GachaVO vo, bool haveItem, int freeCount = 0)
    {
        clickItemBuyHandler(vo, haveItem ,freeCount);
    }
	
    private void ClickItemAdvertisement(GachaVO vo)
    {
        clickItemAdvertisementHandler(vo);
    }

    public void ClickAdsSummaryLiveops()
    {
        if (liveops_event_item != null && liveops_event_item.Count > 0)
        {
            liveops_event_item[0].ClickAdvertisementImage();
        }
    }

    public void ClickAdsSummaryJackpot()
    {
        if (jackpot_item != null && jackpot_item.Count > 0)
        {
            jackpot_item[0].ClickAdvertisementImage();
        }
    }

    public void ClickAdsSummaryTime1()
    {
        if (null != time_1_item)
        {
            time_1_item.ClickAdvertisementImage();
        }
    }

    public void ClickAdsSummaryTime10()
    {
        if (null != time_10_item)
        {
            time_10_item.ClickAdvertisementImage();
        }
    }

    //static_event
    private void timeEndHandler(string type, int id)
    {
        // Timed draws fall back to their default offer in place. Event rows whose vo.id matches
        // the ended id are removed from both the list and the scroll view. free_event needs no
        // local change.
        if (type == "time_1_event")
        {
            time_1_item.SetData(gachaListVO.time_1_event_default, "time_1_default_event", "GeneralGachaItem");
        }
        else if (type == "time_10_event")
        {
            time_10_item.SetData(gachaListVO.time_10_event_default, "time_10_default_event", "GeneralGachaItem");
        }
        else if (type == "liveops_event")
        {
            if (liveops_event_item != null && liveops_event_item.Count > 0)
            {
                // Matching rows are collected first and removed in a second loop, because removing
                // from liveops_event_item while enumerating it would throw
                // InvalidOperationException. The jackpot branch below does the same.
                List<GachaListItem> eventItems = new List<GachaListItem>();
                foreach (GachaListItem generalItem in liveops_event_item)
                {
                    if (generalItem.vo.id == id)
                    {
                        eventItems.Add(generalItem);
                    }
                }
                if (eventItems != null && eventItems.Count > 0)
                {
                    foreach (var item in eventItems)
                    {
                        liveops_event_item.Remove(item);
                        GachaListItem delItem = item;
                        gachaList.RemoveItem(delItem.gameObject, true);
                    }
                }
            }
        }
        else if (type == "jackpot_event")
        {
            if (jackpot_item != null && jackpot_item.Count > 0)
            {
                List<GachaListItem> eventItems = new List<GachaListItem>();
                foreach (GachaListItem jackpotItem in jackpot_item)
                {
                    if (jackpotItem.vo.id == id)
                    {
                        eventItems.Add(jackpotItem);
                    }
                }
                if (eventItems != null && eventItems.Count > 0)
                {
                    foreach (var item in eventItems)
                    {
                        jackpot_item.Remove(item);
                        gachaList.RemoveItem(item.gameObject, true);
                    }
                }
            }
        }
        else if (type == "free_event")
        {

        }

        // Runs for every type, after the local update, so the owner sees the change that has
        // already been made.
        itemTimeEndHandler(type);
    }

    private void UpdateTime()
    {
        if (time_1_item != null)
        {
            time_1_item.UpdateTime();
        }
        if (time_10_item != null)
        {
            time_10_item.UpdateTime();
        }
        if (liveops_event_item != null && liveops_event_item.Count > 0)
        {
            // Iterates over a copy, so if an item's tick leads to timeEndHandler removing entries
            // from the list, this loop is not broken.
            List<GachaListItem> subOPSList = new List<GachaListItem>();
            subOPSList.AddRange(liveops_event_item.ToArray());
            foreach (GachaListItem item in subOPSList)
            {
                item.UpdateTime();
            }
        }
        if (jackpot_item != null && jackpot_item.Count > 0)
        {
            List<GachaListItem> subOPSList = new List<GachaListItem>();
            subOPSList.AddRange(jackpot_item.ToArray());
            foreach (GachaListItem item in subOPSList)
            {
                item.UpdateTime();
            }
        }
        if (free_item != null)
        {
            free_item.UpdateTime();
        }
    }

    /// <summary>
    /// Refreshes only the free row, for example after its remaining free count changes.
    /// </summary>
    public void UpdateFreeTimes()
    {
        if (free_item != null)
        {
            free_item.UpdateContent();
        }
    }

    public virtual object Data
    {
        get
        {
            return this.data;
        }
        set
        {
            this.data = value;
        }
    }

    private void RequestGachaListCallBack(GeneralProxy.GachaListVO gachaList)
    {
        // Rebuilds the page only when both the stored and the new data have jackpot events and the
        // first event's player_jackpot differs. Example: stored 40 and new 55 rebuilds; 40 and 40
        // leaves the page alone.
        if (gachaListVO.jackpot_events != null
            && gachaListVO.jackpot_events.Count > 0
            && gachaList.jackpot_events != null
            && gachaList.jackpot_events.Count > 0
            && gachaListVO.jackpot_events[0].player_jackpot != gachaList.jackpot_events[0].player_jackpot)
        {
            UpdateContent(gachaList);
        }
    }

    public virtual void Open()
    {
        if (liveops_event_item != null && liveops_event_item.Count > 0)
        {
            foreach (GachaListItem item in liveops_event_item)
            {
                item.UpdateContent();
            }
        }
        if (jackpot_item != null && jackpot_item.Count > 0)
        {
            foreach (GachaListItem item in jackpot_item)
            {
                // Each jackpot row requests a fresh gacha list, and the callback above rebuilds
                // the page only if jackpot progress has changed since the last build.
                generalProxy.RequestGachaListof(RequestGachaListCallBack);
                item.UpdateContent();
            }
        }
        if (time_1_item != null)
        {
            time_1_item.UpdateContent();
        }
        if (time_10_item != null)
        {
            time_10_item.UpdateContent();
        }
        if (free_item != null)
        {
            free_item.UpdateContent();
        }
    }

    public event EventHandler OpeningComplete;

    public event EventHandler ClosingComplete;

    public event EventHandler GoBack;

    public virtual void Close()
    {
    }
}
