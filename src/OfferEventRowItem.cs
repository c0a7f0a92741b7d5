/*
 * One daily row of the offer event. Init stores the day index and claim state, sets the bonus text
 * and day tip, styles the claim button and fills the row's prebuilt reward slots. A press on the
 * button reports the index and the stored claim state to the dialog's handler, and the more button
 * opens the item list dialog with the day's full reward list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class OfferEventRowItem : MonoBehaviour
{
    public UILabel lblOfferBuffer;
    public UILabel lblTips;
    public UIImageButton btnReceive;
    public UILabel lblBtnTxt;
    public GameObject itemPrefab;
    public GameObject table;
    public UISprite spBackground;
    public GameObject btnMore;
    private int index;
    private int claim = -1;
    public Action<int, int> onClickReveive;
    private Action onOpenMore;

    public int Index
    {
        get
        {
            return index;
        }
    }

    /// <summary>
    /// -1 shows the green locked button, 0 shows the blue claim button, and any other value
    /// disables the button as claimed. The stored claim is what OnClickReceive reports.
    /// </summary>
    public void UpdateBtnState(int claim)
    {
        this.claim = claim;

        if (claim == -1)
        {
            btnReceive.normalSprite = "button_green_normal";
            btnReceive.hoverSprite = "button_green_normal";
            btnReceive.pressedSprite = "button_green_down";
            btnReceive.isEnabled = true;
            lblBtnTxt.text = PrivetorUtilities.DI18n.T("alliancesignin.locked.button");
        }
        else if (claim == 0)
        {
            btnReceive.normalSprite = "button_blue_normal";
            btnReceive.hoverSprite = "button_blue_normal";
            btnReceive.pressedSprite = "button_blue_down";
            btnReceive.isEnabled = true;
            lblBtnTxt.text = PrivetorUtilities.DI18n.T("common.claim-reward");
        }
        else
        {
            btnReceive.isEnabled = false;
            lblBtnTxt.text = PrivetorUtilities.DI18n.T("common.claimed");
        }
    }

    public void Init(int rubyPackage, int index, int claim, OfferEventDaily daily)
    {
        this.claim = claim;
        this.index = index;
        // Tips starting with "+" are shown as they are; any other tip is treated as a translation
        // key.
        if (daily.tip.StartsWith("+"))
        {
            lblOfferBuffer.text = daily.tip;
        }
        else
        {
            lblOfferBuffer.text = PrivetorUtilities.DI18n.T(daily.tip);
        }
        // The day shown is one-based, so index 0 reads as day 1.
        var map = new Dictionary<string, object>() { { "day", (index + 1).ToString() } };
        lblTips.text = PrivetorUtilities.DI18n.T("purchase.totaldays.title", map);
        UpdateBtnState(claim);
        InitItems(daily);
    }


    void InitItems(OfferEventDaily daily)
    {
        // The slots are existing children of table and none are created here. With 3 slots and 5
        // rewards, rewards 0 to 2 fill the slots and the more button shows. With 3 slots and 2
        // rewards, slot 2 is hidden.
        var count = Mathf.Min(table.transform.childCount, daily.rewards.Count);

        for (int i = 0; i < count; i++)
        {
            Transform child = table.transform.GetChild(i);
            var eventItem = child.GetComponent<OfferEventItem>();
            eventItem.Init(daily.rewards[i].item_name, daily.rewards[i].quantity);
        }

        var needShowMore = (daily.rewards.Count > table.transform.childCount);

        for (int i = daily.rewards.Count; i < table.transform.childCount; i++)
        {
            table.transform.GetChild(i).gameObject.SetActive(false);
        }

        btnMore.SetActive(needShowMore);

        var bgScale = spBackground.transform.localScale;
        var tableLocalPostion = table.transform.localPosition;
        // The background height and the table offset switch between two fixed layouts, depending
        // on whether the more button is shown.
        bgScale.y = needShowMore ? 175 : 154;
        tableLocalPostion.y = needShowMore ? -42 : -48;
        spBackground.transform.localScale = bgScale;
        table.transform.localPosition = tableLocalPostion;

        // The closure captures this day's rewards, so OpenMore works only after InitItems has run.
        onOpenMore = () =>
        {
            var proxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
            proxy.OpenDialog("item_list_dialog", daily.rewards, false);
        };
    }

    public void OnClickReceive()
    {
        onClickReveive(index, claim);
    }

    public void OpenMore()
    {
        onOpenMore();
    }
}
