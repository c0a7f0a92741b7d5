/*
 * Runs an auto-advancing carousel of event summary pages in a TableView, with a row of indicator
 * dots under it. InitAdsSummary must run first: it creates the content list, wires the table's
 * row, drag and move callbacks to this class, and starts a timer event that calls AutoShiftAds to
 * focus the next page. UpdateContents rebuilds the page keys from gacha data, resizes the dots and
 * reloads the table. Dragging removes the timer and finishing a drag adds it again. A tap on a
 * page is routed by its key to one of the public click delegates set by the owner.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdsSummary : MonoBehaviour
{
    private const int MAX_INTRODUCTION_IMAGE = 5;
    private const int INTERVAL = 3; //每页之间间隔
    private const int TIMER_ID = 1; //计时器编号

    public TableView tableView;
    private List<string> contents;

    public AdsPic adsTemp;

    public float height = -416;//灯点在Y轴的位置
    private const float distance = 53;//灯点在X轴上的间距
    /// <summary>
    /// Dots are created on demand by UpdateLights and kept afterwards; surplus ones are only
    /// hidden, never destroyed.
    /// </summary>
    private List<GameObject> lights = new List<GameObject>();
    public GameObject lightTemplate;//灯点模板

    public delegate void ClickJackPotCallBack();
    public delegate void ClickLiveopsCallBack();
    public delegate void ClickTime1CallBack();
    public delegate void ClickTime10CallBack();

    public ClickJackPotCallBack ClickJackpotAds;
    public ClickLiveopsCallBack ClickLiveopsAds;
    public ClickTime1CallBack ClickTime1Ads;
    public ClickTime10CallBack ClickTime10Ads;
  
    public void InitAdsSummary()
    {
        contents = new List<string>();
        tableView.itemForRowAtIndexPath = CellOfList;
        tableView.numOfRows = GetTotalNum;
        tableView.onTableViewDragBegin = DeleteTimer;
        tableView.onTableViewDragFinished = AddTimer;
        tableView.onMoveFinished = UpdateLights;
        tableView.onFinished = UpdateLights;
        AddTimer();//自动轮播
        lights.Clear();
    }

    //更新内容
    public void UpdateContents(GeneralProxy.GachaListVO gachaListVO)
    {
        if (null == gachaListVO)
            return;
        // The order of the adds sets the page order: liveops, then jackpot, then the two time_10
        // pages, so the list holds two to four entries.
        contents.Clear();
        if ((null != gachaListVO.live_opts_events) && (gachaListVO.live_opts_events.Count > 0))
        {
            contents.Add("gacha_liveops_event_summary_1");
        }

        if ((null != gachaListVO.jackpot_events) && (gachaListVO.jackpot_events.Count > 0))
        {
            contents.Add("gacha_jackpot_event_summary_1");
        }

        // time10 event always show
        contents.Add("gacha_time_10_event_summary_2");
        contents.Add("gacha_time_10_event_summary_3");

        // Dots are refreshed before the reload, so the highlight follows the focus index the table
        // has at this moment.
        UpdateLights();
        tableView.ReloadData();
    }

    private ListItem CellOfList(TableView tableView, int index)
    {
        // A recycled cell is reused when the table has one; otherwise a new one is cloned from
        // adsTemp. An index outside contents gets a cell with no change to its data or handler.
        AdsPic cell = tableView.DequeueReusableItem(AdsPic.TypeName) as AdsPic;
        if (cell == null)
            cell = tableView.CreatNewItem(adsTemp) as AdsPic;
        if (index >= 0 && index < contents.Count)
        {
            cell.Data = contents[index];
            // The handler is picked by substring of the key, and a later match overrides an
            // earlier one. For "gacha_time_10_event_summary_2" only the time_10 check matches,
            // since "time_1" there is followed by "0", not "_event".
            if (contents[index].Contains("liveops_event"))
            {
                cell.ClickAdsHandler = ClickLiveops;
            }
            if (contents[index].Contains("jackpot_event"))
            {
                cell.ClickAdsHandler = ClickJackpot;
            }
            if (contents[index].Contains("time_1_event"))
            {
                cell.ClickAdsHandler = ClickTime1;
            }
            if (contents[index].Contains("time_10_event"))
            {
                cell.ClickAdsHandler = ClickTime10;
            }
        }

        return cell;
    }

    private void ClickJackpot(object sender, System.EventArgs e)
    {
        // The click is dropped when the owner has not assigned this delegate.
        if(null != ClickJackpotAds)
        {
            Debuger.LogWarning("ClickLiveops");
            ClickJackpotAds();
        }
    }

    private void ClickLiveops(object sender, System.EventArgs e)
    {
        if(null != ClickLiveopsAds)
        {
            Debuger.LogWarning("ClickLiveops");
            ClickLiveopsAds();
        }

    }

    private void ClickTime1(object sender, System.EventArgs e)
    {
        if(null != ClickTime1Ads)
        {
            Debuger.LogWarning("ClickTime1");
            ClickTime1Ads();
        }
    }

    private void ClickTime10(object sender, System.EventArgs e)
    {
        if(null != ClickTime10Ads)
        {
            Debuger.LogWarning("ClickTime10");
            ClickTime10Ads();
        }
    }

    private int GetTotalNum(TableView tableView)
    {
        // Zero before InitAdsSummary has created the list.
        return contents == null ? 0 : contents.Count;
    }

    private void AutoShiftAds()
    {
        // Wraps to the first page after the last: with 4 pages, focus 3 moves to 0. The move is
        // animated over 0.5 seconds.
        int focusIndex = tableView.FocusedItemIndex() + 1;
        if (focusIndex == contents.Count)
        {
            focusIndex = 0;
        }

        tableView.Focus(focusIndex, 0.5f, false);
    }

    private void AddTimer()
    {
        TimerInvoke.Instance.AddTimer(new TimerEvent(AutoShiftAds, INTERVAL, INTERVAL, 0, TIMER_ID));
    }

    private void DeleteTimer()
    {
        // Uses the same INTERVAL and TIMER_ID as AddTimer but no callback; the null check matters
        // because this also runs from OnDestroy.
        if (null != TimerInvoke.Instance)
            TimerInvoke.Instance.DeleteTimer(new TimerEvent(null, INTERVAL, 0, 0, TIMER_ID));
    }

    private void OnDestroy()
    {
        // Removes the carousel timer event so AutoShiftAds is not called for a destroyed panel.
        DeleteTimer();
    }

    private void UpdateLights()
    {
        //根据图片数量切换隐藏或者显示灯点
        int lightCount = contents.Count;
        if (lights.Count < lightCount)
        {
            for (int i = 0, j = lightCount - lights.Count; i < j; i++)
            {
                GameObject light = NGUITools.AddChild(gameObject, lightTemplate);
                lights.Add(light);
            }
        }
        else
        {
            for (int i = lights.Count - 1; i >= lightCount; i--)
            {
                lights[i].SetActive(false);
            }
        }

        // Centres the dots on a 640-wide span: with 4 pages, (640 - 3 * 53) / 2 = 240.5, so the
        // dots sit at 240.5, 293.5, 346.5 and 399.5.
        float positionX = (640 - (lightCount - 1) * distance) / 2;
        for (int i = 0; i < lightCount; i++)
        {
            Transform light = lights[i].transform;
            light.gameObject.SetActive(true);
            light.localPosition = new Vector3(positionX + distance * i, height, 0);

            // The dot matching the focused page shows its highlight child; every other shown dot
            // shows its normal child.
            if (i == tableView.FocusedItemIndex())
            {
                light.FindChild("highlight").gameObject.SetActive(true);
                light.FindChild("normal").gameObject.SetActive(false);
                continue;
            }

            light.FindChild("highlight").gameObject.SetActive(false);
            light.FindChild("normal").gameObject.SetActive(true);
        }
    }
}
