/*
 * Shop row for an item bought or used in quantities, with a fold button that tweens the row
 * between unfold_height and unfold_height + fold_expand_size to reveal a quantity popup.
 * UpdateContent stores the ShopItemVO in vo, and UpdateData fills labels, picks which action
 * buttons show, wires popupBuy to the use or buy selection handler, lays the row out and sets
 * prices. During Fold, onupdate writes each tweened height into vo, re-runs Fold_ui_format and
 * raises FoldHandler; updatecomplete re-enables the popups. Selections and height are kept on vo,
 * which every helper reads.
 */
using UnityEngine;
using System.Collections;
using PrivetorUtilities;
using System;

public class TroopUpgradeBuyItem : ShopListItem {
	/// <summary>
	/// new hides the base TypeName; Type returns this value.
	/// </summary>
	public static new string TypeName = "TroopUpgradeBuyItem";

    public UIImageButton fold_bt;
    public UISprite fold_img;
    public UISprite line_img;

    public UIPopupList popupBuy;
    public UIPopupList popupUse;

	public event EventHandler<ItemEventArgs> UseItemHandler;
	public event EventHandler<ItemEventArgs> BuyAndUseItemHandler;

    public event EventHandler<ItemEventArgs> FoldHandler;

    /// <summary>
    /// True while a fold tween runs: Fold ignores clicks and OnUseSelectionChange skips the button
    /// check until updatecomplete clears it.
    /// </summary>
    private bool _moving = false;
    /// <summary>
    /// The row grows from 220 to 293 when expanded; layout offsets below are measured from 220.
    /// </summary>
    private float fold_expand_size = 73;
    private float unfold_height = 220;
    private enum PopupShowType
    {
        None = 0,
        Fold_both,
        UnFold_both,
        UseOnly
    };

    public override string Type
    {
        get { return TypeName; }
    }

    override protected void Awake()
    {
        base.Awake();
    }
    void Start()
    {
        // UpdateData reassigns this handler depending on whether Use is shown.
        popupBuy.onSelectionChange = OnBuySelectionChange;
    }
    private PopupShowType ShowType()
    {
        // Exactly unfold_height counts as collapsed (Fold_both); any other height, including
        // mid-tween values, counts as UnFold_both.
        bool oppen = (vo.item_height == unfold_height) ? true : false;
        if (oppen)
            return PopupShowType.Fold_both;
        else
            return PopupShowType.UnFold_both;
    }
    public void OnBuySelectionChange(string item)
    {
        if (vo == null)
            return;
        for (int i = 0; i < popupBuy.items.Count; i++)
        {
            if (popupBuy.items[i] == item)
            {
                vo.buy_selection = i;
                break;
            }
        }
        SetPriceLabel();
    }
    private int GetWillUse(string item)
    {
        int num = 0;
        // With four entries the last is the use-all text, meaning every owned item; otherwise the
        // number after the leading x is read, so "x100" gives 100 and unparsable text gives 0.
        if (popupUse.items.Count == 4 && vo.use_selection +1 == popupUse.items.Count)
        {
            num = vo.ownedNum;
        }
        else
        {
            int.TryParse(item.Substring(1, item.Length - 1), out num);
        }
        return num;
    }
    public void OnUseSelectionChange(string item)
    {
        if (vo == null)
            return;
        // The index is looked up in popupBuy, which also serves as the use list when Use is shown.
        for (int i = 0; i < popupBuy.items.Count; i++)
        {
            if (popupBuy.items[i] == item)
            {
                vo.use_selection = i;
                break;
            }
        }
        if (_moving)
            return;
        // Example: with 7 owned, choosing "x10" disables Use.
        if (vo.ownedNum < GetWillUse(item))
        {
            useButton.isEnabled = false;
        }
        else
        {
            useButton.isEnabled = true;
        }
    }
    /// <summary>
    /// Every list starts with x1, so index 0 is a single item.
    /// </summary>
    private void SetPopupItems(UIPopupList popup, string i1, string i2, string i3)
    {
        popup.items.Clear();
        popup.items.Add("x1");
        popup.items.Add(i1);
        popup.items.Add(i2);
        popup.items.Add(i3);
    }
    private void SetPopupUseData(int idx)
    {
        popupUse.items.Clear();
        popupUse.items.Add("x1");
        popupUse.items.Add("x10");
        popupUse.items.Add("x100");
        // Use-all is offered when fewer than 100 are owned, or for troop bundles.
        if (vo.ownedNum < 100)
        {
            popupUse.items.Add(DI18n.T("items.use.all"));
        }
        else if (vo.type == "Items::Types::TroopBundle")
        {
            popupUse.items.Add(DI18n.T("items.use.all"));
        }
        // An index past the end is moved back one and saved, so 3 becomes 2 when use-all is
        // absent.
        if (idx >= popupUse.items.Count)
        {
            idx--;
            vo.use_selection = idx;
        }
        popupUse.selection = popupUse.items[idx];
    }
    private void Fold_size_format(PopupShowType show_type)
    {
        if (show_type == PopupShowType.Fold_both)
        {
            // delta runs from 0 collapsed to 73 expanded; the divider, fold button and popups move
            // down with it, the popups from y -126.3 to -199.3.
            float delta = vo.item_height - unfold_height;

            Vector3 fold_scale = fold_img.transform.localScale;
            fold_scale.y = 16;
            fold_img.transform.localScale = fold_scale;

            Vector3 line_pos = line_img.transform.localPosition;
            line_pos.y = -214 - delta;
            line_img.transform.localPosition = line_pos;

            fold_bt.gameObject.SetActive(true);

            Vector3 fold_pos = fold_bt.transform.localPosition;
            fold_pos.y = -188 - delta;
            fold_bt.transform.localPosition = fold_pos;

            Vector3 popupBuy_pos = popupBuy.transform.localPosition;
            popupBuy_pos.y = -199.3f + fold_expand_size - delta;
            popupBuy.transform.localPosition = popupBuy_pos;

            Vector3 popupUse_pos = popupUse.transform.localPosition;
            popupUse_pos.y = -199.3f + fold_expand_size - delta;
            popupUse.transform.localPosition = popupUse_pos;
        }
        else if (show_type == PopupShowType.UnFold_both)
        {
            float delta = vo.item_height - unfold_height;

            Vector3 fold_scale = fold_img.transform.localScale;
            // A negative y scale flips the fold arrow; otherwise this branch matches Fold_both.
            fold_scale.y = -16;
            fold_img.transform.localScale = fold_scale;

            Vector3 line_pos = line_img.transform.localPosition;
            line_pos.y = -214 - delta;
            line_img.transform.localPosition = line_pos;

            fold_bt.gameObject.SetActive(true);

            Vector3 fold_pos = fold_bt.transform.localPosition;
            fold_pos.y = -188 - delta;
            fold_bt.transform.localPosition = fold_pos;

            Vector3 popupBuy_pos = popupBuy.transform.localPosition;
            popupBuy_pos.y = -199.3f + fold_expand_size - delta;
            popupBuy.transform.localPosition = popupBuy_pos;

            Vector3 popupUse_pos = popupUse.transform.localPosition;
            popupUse_pos.y = -199.3f + fold_expand_size - delta;
            popupUse.transform.localPosition = popupUse_pos;
        }
        else if (show_type == PopupShowType.UseOnly)
        {
            // UseOnly and None pin the row at the collapsed height.
            vo.item_height = unfold_height;

            Vector3 line_pos = line_img.transform.localPosition;
            line_pos.y = -214;
            line_img.transform.localPosition = line_pos;

            fold_bt.gameObject.SetActive(false);

            Vector3 popupUse_pos = popupUse.transform.localPosition;
            popupUse_pos.x = +410;
            popupUse_pos.y = -125;
            popupUse.transform.localPosition = popupUse_pos;
        }
        else if (show_type == PopupShowType.None)
        {
            vo.item_height = unfold_height;
            Vector3 line_pos = line_img.transform.localPosition;
            line_pos.y = -214;
            line_img.transform.localPosition = line_pos;
        }
    }
    private void Fold_ui_format(PopupShowType show_type = PopupShowType.Fold_both)
    {
        Fold_size_format(show_type);
        if (show_type == PopupShowType.Fold_both)
        {
            popupBuy.gameObject.SetActive(false);
            popupUse.gameObject.SetActive(false);
            if (useButton.gameObject.activeInHierarchy)
            {
                useButton.isEnabled = true;
            }
        }
        else if (show_type == PopupShowType.UnFold_both)
        {
            popupBuy.items.Clear();
            // Options depend on type, and for boxes and chests on sale price: 9 or less gives
            // x10/x100/x1000, up to 70 gives x5/x10/x100, higher gives x5/x10/x50.
            if (vo.type == "Items::Types::ResourceBundle" || vo.type == "Items::Types::TroopBundle")
            {
                SetPopupItems(popupBuy, "x5", "x10", "x50");
            }
            else if (vo.type == "Items::Types::MysteryBox" || vo.type == "Items::Types::Chest")
            {
                if (vo.sale_price <= 9)
                    SetPopupItems(popupBuy, "x10", "x100", "x1000");
                else if (vo.sale_price <= 70)
                    SetPopupItems(popupBuy, "x5", "x10", "x100");
                else
                    SetPopupItems(popupBuy, "x5", "x10", "x50");
            }
            popupBuy.gameObject.SetActive(true);
            popupUse.gameObject.SetActive(false);
            // With Use shown, popupBuy acts as the use list, restored from use_selection and
            // re-checked against the owned count; otherwise it is restored from buy_selection.
            if (useButton.gameObject.activeInHierarchy)
            {
                popupBuy.selection = popupBuy.items[vo.use_selection];
                OnUseSelectionChange(popupBuy.selection);
            }
            else
            {
                popupBuy.selection = popupBuy.items[vo.buy_selection];
            }
        }
        else if (show_type == PopupShowType.UseOnly)
        {
            if (vo.ownedNum <= 0)
            {
                useButton.isEnabled = false;
            }
            else
            {
                useButton.isEnabled = true;
            }
            popupBuy.gameObject.SetActive(false);
            popupUse.gameObject.SetActive(true);
        }
        else if (show_type == PopupShowType.None)
        {
            if (vo.ownedNum <= 0)
            {
                useButton.isEnabled = false;
            }
            else
            {
                useButton.isEnabled = true;
            }
            popupBuy.gameObject.SetActive(false);
            popupUse.gameObject.SetActive(false);
        }
    }
    public void Fold()
    {
        if (_moving)
            return;
        if (ShowType() != PopupShowType.Fold_both && ShowType() != PopupShowType.UnFold_both)
            return;

        Hashtable ht = new Hashtable();
        if (ShowType() == PopupShowType.Fold_both)
        {
            // Expanding resets both selections to x1, except that boxes and chests priced 9 or
            // less default to index 1, their x10 entry.
            ht.Add("from", unfold_height);
            ht.Add("to", unfold_height + fold_expand_size);
            vo.use_selection = 0;
            vo.buy_selection = 0;
            if (vo.type == "Items::Types::MysteryBox" || vo.type == "Items::Types::Chest")
            {
                if (vo.sale_price <= 9)
                    vo.buy_selection = 1;
            }
        }
        else
        {
            ht.Add("from", unfold_height + fold_expand_size);
            ht.Add("to", unfold_height);
        }
        ht.Add("time", 0.15f);
        ht.Add("onupdate", "onupdate");
        ht.Add("oncomplete", "updatecomplete");
        iTween.ValueTo(gameObject, ht);
        // Popups stay disabled until updatecomplete.
        popupBuy.enabled = false;
        popupUse.enabled = false;
        _moving = true;
    }
    void updatecomplete()
    {
        popupBuy.enabled = true;
        popupUse.enabled = true;
        _moving = false;
        // An expanded row with Use shown re-checks the chosen quantity, because the check was
        // skipped while moving.
        if (ShowType() == PopupShowType.UnFold_both && useButton.gameObject.activeInHierarchy)
        {
            OnUseSelectionChange(popupBuy.selection);
        }
    }
    void onupdate(float v)
    {
        vo.item_height = v;
        // Layout, including the popup item lists, is rebuilt every frame, and FoldHandler is
        // raised with count 1 each time.
        Fold_ui_format(ShowType());
        FoldHandler(this, new ItemEventArgs(vo, 1));
    }
    private void InitFold()
    {
        fold_bt.gameObject.SetActive(true);
        Fold_ui_format(ShowType());
    }
    override public void UseItem()
    {
        int num = 1;
        // Quantity comes from the buy popup only while it is visible, otherwise 1; an unparsable
        // selection makes TryParse yield 0.
        if (popupBuy.gameObject.activeInHierarchy)
        {
          int.TryParse(popupBuy.selection.Substring(1, popupBuy.selection.Length-1),out num);
        }
        UseItemHandler(this, new ItemEventArgs(vo, num));
    }
    override public void BuyAndUseItem()
    {
        int num = 1;
        if (popupBuy.gameObject.activeInHierarchy)
        {
            int.TryParse(popupBuy.selection.Substring(1, popupBuy.selection.Length - 1), out num);
        }
        BuyAndUseItemHandler(this, new ItemEventArgs(vo, num));
    }

    private void SetPriceLabel()
    {
        int saleGemValue = vo.sale_price;
        int tuple = 1; 
        
        try
        {
            if(ShowType() == PopupShowType.UnFold_both)
            {
                // When expanded, the multiplier is the number after x; if parsing fails the error
                // is logged and prices stay at one item. Example: price 20 with x5 shows 100.
                tuple = Convert.ToInt32(popupBuy.selection.Substring(1, popupBuy.selection.Length - 1));
            }
        }
        catch (Exception)
        {
            Debuger.LogError("TroopUpgradeBuyItem::SetPriceLabel() - Bad Item Selection");
        }
        saleGemLabel.text = PrivetorUtilities.Utils.FormattedNumber(saleGemValue * tuple) ;
        costLabel.text = PrivetorUtilities.Utils.FormattedNumber(vo.price * tuple);

        SetDeleteLine(saleLineIco, costLabel);
    }

    /// <summary>
    /// vo must be set before UpdateData, because its helpers read vo rather than the argument.
    /// </summary>
    public void UpdateContent(ShopItemVO item)
    {
        vo = item;
        UpdateData(vo);
    }
    override public void UpdateData(ShopItemVO shopVO)
    {
        if(lblRecommend != null)
        {
            lblRecommend.text = DI18n.T("common.recommended");
        }
        buyButtonlbl.text = DI18n.T("common.buy");
        useButtonlbl.text = DI18n.T("common.use");
        buyAndUseButtonlbl.text = DI18n.T("common.buyanduse");
        title.text = shopVO.title;
        description.text = shopVO.desc;
        ownedLabel.text = DI18n.T("common.items-owned") + ": " + Utils.FormattedNumber(shopVO.ownedNum);
        costLabel.text = Utils.FormattedNumber(shopVO.price);
        if(recommendGroup != null)
        {
            recommendGroup.SetActive(shopVO.isRecommend);
        }
        gemGroup.gameObject.SetActive(true);
        buyButton.gameObject.SetActive(false);
        if (detailIco != null)
        {
            detailIco.gameObject.SetActive(false);
        }
        // Use needs owned items and usable; Buy and Use shows only when none are owned; the plain
        // Buy button is always hidden here.
        useButton.gameObject.SetActive(shopVO.ownedNum > 0 && usable);
        buyAndUseButton.gameObject.SetActive(shopVO.ownedNum <= 0);
        if (useButton.gameObject.activeInHierarchy)
        {
            gemGroup.SetActive(false);
            // With Use shown, the gem price is hidden and popupBuy choices feed the use check
            // instead of the price.
            popupBuy.onSelectionChange = OnUseSelectionChange;
        }
        else
        {
            popupBuy.onSelectionChange = OnBuySelectionChange;
        }

        Vector3 pos = gemGroup.transform.localPosition;
        // The gem group's x is the Buy and Use button's x minus the cost icon's x, plus 20.
        pos.x = (buyAndUseButton.gameObject.transform.localPosition.x - costIco.transform.localPosition.x + 20f);
        gemGroup.transform.localPosition = pos;

        image.spriteName = shopVO.icon;

        // Sale styling applies only when the item is on sale and the sale price is below the
        // regular price.
        ShopListItem.SetSalesLabel(vo.on_sale && vo.sale_price < vo.price, -101, vo, saleIco, saleGemIco, saleGemLabel, costIco, costLabel, GemBG, saleLineIco);

        // InitFold lays out from the current vo.item_height; SetPriceLabel then multiplies by the
        // selected quantity when expanded.
        InitFold();
        SetPriceLabel();
    }
}
