/*
 * Configures a gacha draw button from a GachaVO. The event type picks which inventory item pays
 * for the draw, PlayerProxy gives how many of it the player holds, and the button then takes a
 * free-draw look, an item-cost look or a ruby-price look with the sale group. Free events with
 * more than one general switch to ten-draw mode and hand off to SetTenFreeTimesButtonState. The
 * title label text is chosen last, again by event type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class GachaButton : MonoBehaviour {

    public UILabel count;
    public UISprite countImage;
    public SaleGroup saleGroup;
    public GameObject itemGroup;
    public UISprite itemImage;
    public UILabel itemLabel;
    public UIImageButton button;

    public UILabel lblGachaBtnTitle;
    public UILabel lblCenterGachaBtnTitle;

    private void Awake()
    {
        // Replaces whatever button was assigned in the inspector with the UIImageButton on this
        // same object, so SetData relies on that component being present.
        button = GetComponent<UIImageButton>();
    }
    /// <summary>
    /// Ten-draw form of the Free branch of SetData: one press costs ten free draws or ten times the
    /// token price, so counts are shown in sets of ten.
    /// </summary>
    private void SetTenFreeTimesButtonState(GachaVO vo, int quantity, string itemName)
    {
        int consumeQuantity = 0;
        if (vo.tokens > 0)
        {
            // The integer division happens before Mathf.Floor, so Floor changes nothing. Tokens 3
            // and quantity 65 give 65 / 30 = 2 affordable ten-draws, and zero tokens leaves the
            // count at 0.
            consumeQuantity = (int)Mathf.Floor(quantity / (vo.tokens * 10));
        }
        if (GeneralProxy.Instance.free_times >= 10)
        {
            // 23 free draws show 2, because the division is integer and the 3 left over are not
            // counted.
            count.text = StringFormatter.ChangeNumberToString((int)Mathf.Floor(GeneralProxy.Instance.free_times / 10));
            itemGroup.gameObject.SetActive(false);
            lblCenterGachaBtnTitle.gameObject.SetActive(true);
            lblGachaBtnTitle.gameObject.SetActive(false);
        }
        else if (consumeQuantity >= 1)
        {
            count.text = StringFormatter.ChangeNumberToString(consumeQuantity);
            itemLabel.text = (vo.tokens * 10) + string.Empty;
            itemGroup.gameObject.SetActive(true);
            itemImage.spriteName = itemName.ToLower();
        }
        else
        {
            // Neither free draws nor tokens cover a ten-draw, so the button is disabled and the
            // count and item cost are hidden.
            button.isEnabled = false;
            count.text = string.Empty;
            countImage.gameObject.SetActive(false);
            itemGroup.gameObject.SetActive(false);
            lblCenterGachaBtnTitle.gameObject.SetActive(true);
            lblGachaBtnTitle.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// generals is read only for Free events, where more than one general switches the button to
    /// ten-draw mode, so a Free event needs a non-null list.
    /// </summary>
    public void SetData(GachaVO vo, System.Collections.Generic.List<GeneralVO> generals = null)
    {
        var itemName = "GeneralGachaItem";
        int free = 0;
        // The JackPot check below is a separate if, not an else-if, so LiveOps keeps this item
        // name only because no later branch matches it.
        if (vo.event_type == GachaVO.GachaEventType.LiveOps)
        {
            itemName = "GeneralGachaOps";
        }
        if (vo.event_type == GachaVO.GachaEventType.JackPot)
        {
            itemName = "GeneralGachaOps";
        }
        else if (vo.event_type == GachaVO.GachaEventType.Time_1 ||
                 vo.event_type == GachaVO.GachaEventType.Time_10)
        {
            itemName = "GeneralGachaItem";
        }
        else if (vo.event_type == GachaVO.GachaEventType.Free)
        {
            itemName = "GeneralGachaFree";
            if (generals.Count > 1)
            {
                free = 10;
            }
        }
        // consumeQuantity is the whole number of single draws the held items pay for: 7 items at 3
        // tokens each give 2. With zero tokens it stays 0 and the item path is never taken.
        var quantity = PlayerProxy.Instance.PlayerVO.GetItemQuantity(itemName);
        int consumeQuantity = 0;
        if (vo.tokens > 0)
        {
            consumeQuantity = quantity / vo.tokens;
        }
        // These lines restore the defaults that the branches below may switch off, so repeated
        // calls on the same button start from the same state.
        button.isEnabled = true;
        countImage.gameObject.SetActive(true);
        lblCenterGachaBtnTitle.gameObject.SetActive(false);
        lblGachaBtnTitle.gameObject.SetActive(true);
        // Free events are checked in order: ten-draw mode first, then remaining free draws, then
        // paying with items, and otherwise the button is disabled.
        if ((vo.event_type == GachaVO.GachaEventType.Free))
        {
            saleGroup.gameObject.SetActive(false);
            button.normalSprite = "button_blue_normal";
            button.hoverSprite = "button_blue_normal";
            button.pressedSprite = "button_blue_down";
            button.target.spriteName = "button_blue_normal";
            if (free == 10)
            {
                SetTenFreeTimesButtonState(vo, quantity, itemName);
            }
            else if (GeneralProxy.Instance.free_times > 0)
            {
                count.text = StringFormatter.ChangeNumberToString(GeneralProxy.Instance.free_times);
                itemGroup.gameObject.SetActive(false);
                lblCenterGachaBtnTitle.gameObject.SetActive(true);
                lblGachaBtnTitle.gameObject.SetActive(false);

            }
            else if (consumeQuantity >= 1)
            {
                count.text = StringFormatter.ChangeNumberToString(consumeQuantity);
                itemLabel.text = vo.tokens + string.Empty;
                itemGroup.gameObject.SetActive(true);
                itemImage.spriteName = itemName.ToLower();

            }
            else
            {
                button.isEnabled = false;
                count.text = string.Empty;
                countImage.gameObject.SetActive(false);
                itemGroup.gameObject.SetActive(false);
                lblCenterGachaBtnTitle.gameObject.SetActive(true);
                lblGachaBtnTitle.gameObject.SetActive(false);
            }
        }
        else if (consumeQuantity >= 1)
        {
            // A non-free gacha the player can pay for with items shows the draw count and per-draw
            // token price on a blue button. The sale group is hidden here, and it is optional,
            // hence the null check.
            count.text = StringFormatter.ChangeNumberToString(consumeQuantity);
            itemGroup.gameObject.SetActive(true);
            itemLabel.text = vo.tokens + string.Empty;
            itemImage.spriteName = itemName.ToLower();
            if (saleGroup != null)
            {
                saleGroup.gameObject.SetActive(false);
            }
            button.normalSprite = "button_blue_normal";
            button.hoverSprite = "button_blue_normal";
            button.pressedSprite = "button_blue_down";
            button.target.spriteName = "button_blue_normal";
        }
        else
        {
            // No draws can be paid with items, so the button turns green and the sale group shows
            // the ruby price and the discounted price. The whole count area, which is the count
            // label's parent, is hidden.
            button.normalSprite = "button_green_normal";
            button.hoverSprite = "button_green_normal";
            button.pressedSprite = "button_green_down";
            button.target.spriteName = "button_green_normal";
            itemGroup.gameObject.SetActive(false);
            if (saleGroup != null)
            {
                saleGroup.gameObject.SetActive(true);
                saleGroup.SetSalesLabel(true, 0, vo.rubies, vo.discount_rubies);
            }
            count.transform.parent.gameObject.SetActive(false);
        }

        if (vo.event_type == GachaVO.GachaEventType.LiveOps)
        {
            // LiveOps events reuse the one-draw or ten-draw tip depending on draw_times, and any
            // value other than 1 takes the ten-draw text.
            if (vo.draw_times == 1)
            {
                lblGachaBtnTitle.text = DI18n.T("dialogs.general.gacha.time_1_event.tip");
            }
            else
            {
                lblGachaBtnTitle.text = DI18n.T("dialogs.general.gacha.time_10_event.tip");
            }
        }
        else if (vo.event_type == GachaVO.GachaEventType.Time_1)
        {
            lblGachaBtnTitle.text = DI18n.T("dialogs.general.gacha.time_1_event.tip");

        }
        else if (vo.event_type == GachaVO.GachaEventType.Time_10)
        {
            lblGachaBtnTitle.text = DI18n.T("dialogs.general.gacha.time_10_event.tip");
        }
        else if (vo.event_type == GachaVO.GachaEventType.Free)
        {
            Dictionary<string, object> replaceInfo = new Dictionary<string, object>();
            replaceInfo.Add("number", 1);
            lblGachaBtnTitle.text = DI18n.T("dialogs.general.gacha.free_event.tip1", replaceInfo);
            lblCenterGachaBtnTitle.text = DI18n.T("dialogs.general.gacha.free_event.tip1", replaceInfo);
            // This is the same condition that set free to 10 above, so the title text stays in
            // step with ten-draw mode.
            if (generals.Count > 1)
            {
                replaceInfo = new Dictionary<string, object>();
                replaceInfo.Add("number", 10);
                lblGachaBtnTitle.text = DI18n.T("dialogs.general.gacha.free_event.tip10", replaceInfo);
                lblCenterGachaBtnTitle.text = DI18n.T("dialogs.general.gacha.free_event.tip10", replaceInfo);
            }
        }
        else if (vo.event_type == GachaVO.GachaEventType.JackPot)
        {
            lblGachaBtnTitle.text = DI18n.T("dialogs.general.gacha.time_10_event.tip");
        }
    }
}
