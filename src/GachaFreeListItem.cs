/*
 * List entry for the free gacha with two buttons, one for a single draw and one for ten.
 * UpdateContent fills the title, stars and banner, sets the ten-draw button from free draws plus
 * token-paid draws, and then sets the single button from free draws or tokens. UpdateTime runs the
 * countdown once time_flag is set and reports expiry through timeEndHandler.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;

public class GachaFreeListItem : GachaListItem {

    public static string TypeName = "GachaFreeListItem";

    public bool time_flag = false;
    public UILabel allignCenterLabel;
    public override string Type { get { return TypeName; } }

    /// <summary>
    /// Awake sets this to a whole number from 10 to 19. UpdateTime adds it to end_at, so the shown
    /// countdown and the end notice run that many seconds past end_at.
    /// </summary>
    public int random = 0;

    public int selectFreeCount = 0;

    //today 10fress
    public UILabel count2;
    public UISprite countTenImageBg;
    public GameObject itemTenGroup;
    public UISprite itemTenImage;
    public UILabel itemTenLabel;
    public UILabel btnTenLabel;
    public UILabel btnTenCenterLabel;
    public UIImageButton buyTenButton;

    void Awake()
    {
        Dictionary<string, object> replaceInfo = new Dictionary<string, object>();
        replaceInfo.Add("number", 1);
        buttonLabel.text = DI18n.T("dialogs.general.gacha.free_event.tip1", replaceInfo);
        allignCenterLabel.text = DI18n.T("dialogs.general.gacha.free_event.tip1", replaceInfo); 

        replaceInfo = new Dictionary<string, object>();
        replaceInfo.Add("number", 10);
        btnTenLabel.text = DI18n.T("dialogs.general.gacha.free_event.tip10", replaceInfo);
        btnTenCenterLabel.text = DI18n.T("dialogs.general.gacha.free_event.tip10", replaceInfo); 
        random = UnityEngine.Random.Range(10, 20);
    }

    /// <summary>
    /// Passes 10 as the draw count to the shared buy handler.
    /// </summary>
    void OnFreeClick()
    {
        clickBuyButtonHandler(vo, haveItem, 10);
    }

    public override void UpdateContent()
    {
        title.text = DI18n.T("general_gacha_event." + vo.name + ".name");

        ClearStar();
        CreateStar(vo.min_quality, vo.max_quality);
        
        AssetManager.Instance.LoadTexture(vo.icon, delegate(Texture2D tex)
        {
            if (tex)
            {
                bgTexture.mainTexture = tex;
            }
        }, bgTexture, "UITextures/General/" + vo.icon);

        var quantity = PlayerProxy.Instance.PlayerVO.GetItemQuantity(itemName);

        // Both buttons start enabled with their centred titles showing. The branches below switch
        // a button to the item-cost layout or disable it.
        buyButton.isEnabled = true;
        buyTenButton.isEnabled = true;

        time.text = string.Empty;
        itemGroup.gameObject.SetActive(false);

        itemTenGroup.gameObject.SetActive(false);

        allignCenterLabel.gameObject.SetActive(true);
        btnTenCenterLabel.gameObject.SetActive(true);
        buttonLabel.gameObject.SetActive(false);
        btnTenLabel.gameObject.SetActive(false);
        countImage.gameObject.SetActive(true);
        countTenImageBg.gameObject.SetActive(true);
        SetTenFreeBtnState(quantity);

        if (GeneralProxy.Instance.free_times > 0)
        {
            count.text = StringFormatter.ChangeNumberToString(GeneralProxy.Instance.free_times);
        }
        else
        {
            // A token price of zero is treated as 1. The quotient is already an integer division,
            // so Floor leaves it unchanged: 7 items at 3 tokens show 2.
            if (quantity > 0 && quantity / (vo.tokens == 0 ? 1 : vo.tokens) >= 1)
            {
                count.text = GetTokenFormat((int)Math.Floor(Convert.ToDecimal(quantity / (vo.tokens == 0 ? 1 : vo.tokens))));
                itemGroup.gameObject.SetActive(true);
                allignCenterLabel.gameObject.SetActive(false);
                buttonLabel.gameObject.SetActive(true);
                itemImage.spriteName = itemName.ToLower();
                itemLabel.text = vo.tokens + string.Empty;
                time_flag = true;
            }
            else
            {
                buyButton.isEnabled = false;
                time_flag = true;
                count.text = string.Empty;
                countImage.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Free draws and token draws are pooled toward one ten-draw. With tokens 2, 15 items and 3
    /// free draws, 7 + 3 = 10 qualifies, count2 shows 1 and the item cost shown is 2 × (10 - 3) =
    /// 14.
    /// </summary>
    private void SetTenFreeBtnState(int quantity)
    {
        if (GeneralProxy.Instance.free_times >= 10)
        {
            // 23 free draws show 2. With 10 or more free draws, the item layout stays hidden.
            count2.text = StringFormatter.ChangeNumberToString((int)Mathf.Floor(GeneralProxy.Instance.free_times / 10));
        }
        else
        {
            if (quantity > 0 && quantity / (vo.tokens == 0 ? 1 : vo.tokens) + GeneralProxy.Instance.free_times >= 10)
            {
                count2.text = GetTokenFormat((int)Math.Floor(Convert.ToDecimal((quantity / (vo.tokens == 0 ? 1 : vo.tokens) + GeneralProxy.Instance.free_times) / 10)));
                itemTenGroup.gameObject.SetActive(true);
                btnTenCenterLabel.gameObject.SetActive(false);
                btnTenLabel.gameObject.SetActive(true);
                itemTenImage.spriteName = itemName.ToLower();
                itemTenLabel.text = vo.tokens * (10 - GeneralProxy.Instance.free_times) + string.Empty;
                time_flag = true;
            }
            else
            {
                buyTenButton.isEnabled = false;
                time_flag = true;
                count2.text = string.Empty;
                countTenImageBg.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Within this class, UpdateContent sets time_flag whenever fewer than ten free draws remain,
    /// and this method clears it on expiry. As a result, timeEndHandler is called once until the
    /// flag is set again.
    /// </summary>
    public override void UpdateTime()
    {
        if (!time_flag)
            return;

        if (vo.end_at > 0)
        {
            int timeleft = Convert.ToInt32(vo.end_at + random) - ApplicationVO.CurrentServerTime;
            if (timeleft < 0)
            {
                time.text = string.Empty;
                time_flag = false;
                timeEndHandler(type, vo.id);                    
            }
            else
            {
                time.text = DI18n.T("common.free-time-remaining") + ": " + StringFormatter.FormatTime9(timeleft);
            }
        }
        else
        {
            time.text = string.Empty;
        }
    }
}
