/*
 * Fills one store row from a PayoutVo.Payout: currency amount, price, discount tag, a bonus badge
 * chosen by bonus_name and, when the manifest enables alliance gifts, the gift matched to the
 * row's currency. UpdateContent must run before ClickItem or ClickSign, since both read the payout
 * it stores. ClickItem closes the current dialog and hands that payout to StoreKitManager.
 * ClickSign joins the payout's bonus items and passes them to whichever handler is set in
 * displayRewards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class PaymentListItem : MonoBehaviour
{
    public const string ST_COMMON = "0";
    public const string ST_POPULAR = "1";
    public const string ST_VALUABLE = "2";

    public UILabel numLabel;
    public UILabel moneyLabel;

    public UISprite rubyImage;
    public UISlicedSprite	valueImage;
    public UILabel valueLabel;
    public UILabel discountLabel;

    public GiftStar giftGroup;
    public UILabel lblgiftdesc;
    public UILabel lblgiftNum;

    public UISprite[] stars;

    /// <summary>
    /// Payout stored by UpdateContent and read later by the click handlers.
    /// </summary>
    private PayoutVo.Payout data;

    public DisplayRewards displayRewards;

    public delegate void DisplayRewards(string s);

    static private Dictionary<string, int> cbo;

    void Awake()
    {

    }

    public void UpdateContent(PayoutVo.Payout data)
    {
        this.data = data;
        numLabel.text = Utils.FormattedNumber(data.currency) + string.Empty;
        moneyLabel.text = data.price;

        // A discount of 20 shows as "(+20%)"; zero clears the label.
        if (data.discount != 0) {
            discountLabel.text = "(+" + data.discount + "%)";
        }
        else {
            discountLabel.text = string.Empty;
        }

        // Both badge objects are switched on first, then the switch hides them again for any
        // bonus_name other than "1" or "2", including "0".
        valueImage.gameObject.SetActive(true);
        valueLabel.gameObject.SetActive (true);

        switch (data.bonus_name) {
            case ST_POPULAR:
            valueImage.spriteName = "Most-Popular";
            valueLabel.text = DI18n.T ("common.most-popular");
                    break;
            case ST_VALUABLE:
            valueImage.spriteName = "Best-Value";
            valueLabel.text = DI18n.T ("common.best-value");
                    break;
            default:
            valueImage.gameObject.SetActive(false);
            valueLabel.gameObject.SetActive (false);
                    break;
        }
        UpdateGift (data.currency);
    }

    /// <summary>
    /// Searches the gift manifest for the first entry whose rubies equals the row's currency; that
    /// entry's dictionary key, converted to int, picks the stars shown by giftGroup. With gifts
    /// disabled in the manifest, or with no matching entry, the gift group is hidden.
    /// </summary>
    private void UpdateGift(int ruby) {
            AllianceGiftProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AllianceGiftProxy") as AllianceGiftProxy;
            AllianceGiftProxy.AllianceGiftManifestVO giftManifest = proxy.giftManifest;
            bool open = ManifestProxy.manifestVO.open_alliance_gift == true;
            if (!open) {
                giftGroup.gameObject.SetActive(false);
                return;
            }
            int uid = 0;
            AllianceGiftProxy.AllianceGiftManifestVO.GiftVO giftVO = null;
            if (giftManifest != null && giftManifest.gifts != null)
            {
                foreach (var gift in giftManifest.gifts)
                {
                    if (gift.Value.rubies == ruby)
                    {
                        uid = Convert.ToInt32(gift.Key);
                        giftVO = gift.Value;
                        break;
                    }
                }
            }

            if (open && giftVO != null) {

            giftGroup.gameObject.SetActive(true);
            lblgiftdesc.text = DI18n.T(giftVO.desc) + "\n" + DI18n.T("common.giftforhelp");
            lblgiftNum.text = "x1";

            giftGroup.ShowStar(uid);

        }else {
            giftGroup.gameObject.SetActive(false);
        }
    }

    public void ClickItem()
    {
        DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dialogsProxy.CloseCurrentDialog();
        StoreKitManager.AddPayment(data);
    }

    public void ClickSign()
    {
        string allbonus = string.Empty;
        // Items are appended with no separator, so ["a","b"] reaches displayRewards as "ab".
        for (int i = 0; i < data.bonus_items.Length; i++ )
        {
            allbonus += data.bonus_items[i];
        }
        displayRewards(allbonus);
    }
}
