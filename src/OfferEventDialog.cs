/*
 * Displays an offer event and its daily reward rows. SetData stores the event record, fills the
 * title, description and banner text, refreshes the countdown and daily status, then starts a
 * coroutine that rebuilds one row per daily reward. UpdateRow, UpdateDailyStateDesc and
 * UpdateRemainTime re-read the stored record, so SetData must run first. The owner assigns
 * OnClickClaim before SetData, because each row copies it while it is being built.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class OfferEventDialog : MonoBehaviour
{
    public LoadTexture scroll;
    public LoadTexture npc;
    public LoadTexture banner;
    public UILabel lblRemainTime;
    public UILabel lblDailyDesc;
    public UILabel lblEventName;
    public UILabel lblEventDesc;
    public UILabel lblBannerDesc;
    public GameObject rowItemPrefab;
    public UITable table;

    public Action OnOpenRubyShop;
    OfferEventVO eventVo;
    public Action<int, int> OnClickClaim;
    // Use this for initialization
    void Awake()
    {
        scroll.spriteName = "common_0_title";
        banner.spriteName = "offerevent_banner";
        npc.spriteName = "offerevent_npc";
    }

    /// <summary>
    /// Each row's button state is read from claim_state at the row's own Index. Rows past the end
    /// of claim_state are skipped, and so are all rows when claim_state is null.
    /// </summary>
    public void UpdateRow()
    {
        for (int i = 0, icount = table.transform.childCount; i < icount; i++)
        {
            var obj = table.transform.GetChild(i);
            var rowItem = obj.GetComponent<OfferEventRowItem>();
            var index = rowItem.Index;

            if (eventVo.claim_state == null) continue;
            if (index >= eventVo.claim_state.Count) continue;

            rowItem.UpdateBtnState(eventVo.claim_state[index]);
        }
    }

    public void SetData(OfferEventVO vo)
    {
        eventVo = vo;
        lblEventName.text = PrivetorUtilities.DI18n.T(vo.title);
        lblEventDesc.text = PrivetorUtilities.DI18n.T(vo.description);
        var map = new Dictionary<string, object>() { { "ruby", vo.ruby_package.ToString() } };
        lblBannerDesc.text = PrivetorUtilities.DI18n.T("purchase.buymore.title", map);
        UpdateRemainTime();
        UpdateDailyStateDesc();
        StartCoroutine(InitDailyRow());
    }

    /// <summary>
    /// all_joined takes precedence over today_joined, and the final else-if always holds when it is
    /// reached, so exactly one text is set.
    /// </summary>
    public void UpdateDailyStateDesc()
    {
        if (eventVo.all_joined)
        {
            lblDailyDesc.text = PrivetorUtilities.DI18n.T("purchase.joinall.tips");
        }
        else if (eventVo.today_joined)
        {
            lblDailyDesc.text = PrivetorUtilities.DI18n.T("purchase.joined.tips");
        }
        else if (!eventVo.today_joined)
        {
            lblDailyDesc.text = PrivetorUtilities.DI18n.T("purchase.notjoin.tips");
        }
    }

    IEnumerator InitDailyRow()
    {
        // Destroy takes effect at the end of the frame, so when old rows existed the coroutine
        // waits a frame before adding new ones.
        var count = table.transform.childCount;
        for (var i = count - 1; i >= 0; i--)
        {
            GameObject.Destroy(table.transform.GetChild(i).gameObject);
        }

        if (count > 0)
        {
            yield return new WaitForEndOfFrame();
        }

        for (int i = 0; i < eventVo.rewards.Count; ++i)
        {
            var daily = eventVo.rewards[i];
            var item = Instantiate(rowItemPrefab) as GameObject;
            item.transform.parent = table.transform;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            // Days with no entry in claim_state get -1, which the mediator treats as opening the
            // ruby shop.
            int claim = (eventVo.claim_state != null && eventVo.claim_state.Count > i) ? eventVo.claim_state[i] : -1;

            var rowItem = item.GetComponent<OfferEventRowItem>();
            rowItem.Init(eventVo.ruby_package, i, claim, daily);
            rowItem.onClickReveive = OnClickClaim;
            //这里不reposition会出问题
            table.Reposition();
            // Rows are added one per frame.
            yield return new WaitForEndOfFrame();
        }
        // The ScrollView is taken from the table's grandparent, and its bounds are updated only
        // after the last row is added.
        table.transform.parent.parent.GetComponent<ScrollView>().UpdateBounds();
    }

    public void UpdateRemainTime()
    {
        if (eventVo == null) return;
        // At or below zero the label is not updated; the end notification is sent instead, and the
        // mediator closes the dialog in response.
        var time = eventVo.end_at - ApplicationVO.CurrentServerTime;
        if (time <= 0)
        {
            ApplicationFacade.Instance.SendNotification("offer_event_end");
            return;
        }
        lblRemainTime.text = StringFormatter.FormatTime6(time, 2);
    }
        
    public void OpenRubyShop()
    {
        if (OnOpenRubyShop != null)
        {
            OnOpenRubyShop();
        }
    }
}
