/*
 * Dragon keep version of a feed shop row. InitFold lays out the use, buy and goto buttons for the
 * food, ShowType derives the fold state from stock and row height, and Fold tweens the height,
 * each frame redoing the layout and raising FoldHandler so the table can reload. The use popup
 * offers fixed quantities whose chosen index is kept on the food item, and UseItem reports the
 * parsed quantity through this class's own UseItemHandler.
 */
using System;
using UnityEngine;
using System.Collections;
using PrivetorUtilities;

public class DragonKeepShopListItemEx : FeedShopListItemEx
{
    /// <summary>
    /// Pool key the feed table dequeues by; Type returns it, so these rows are found under this
    /// key.
    /// </summary>
    public new static string TypeName = "DragonKeepListItemEx";
    /// <summary>
    /// These events hide the base ones; onupdate and UseItem below raise these, so subscribers must
    /// attach through this type.
    /// </summary>
    public new event EventHandler<ListItem.ItemEventArgs> FoldHandler;
    public new event EventHandler<ListItem.ItemEventArgs> UseItemHandler;

    public override string Type
    {
        get { return TypeName; }
    }

    protected override void InitFold()
    {
        // Positions start from the current layout and are overwritten in one of the two branches
        // below.
        Vector3 useBtnPos = useButton.transform.localPosition;
        Vector3 popupUsePos = popupUse.transform.localPosition;
        fold_bt.gameObject.SetActive(false);
        // A bundle puts its use button in the buy button's place and hides buying; other food sits
        // at fixed x positions and offers buying only when buyable.
        if (food.IsFoodBundle)
        {
            useButton.gameObject.SetActive(true);
            BuyBtn.gameObject.SetActive(false);
            useBtnPos = BuyBtn.transform.localPosition;
            popupUsePos = popupBuy.transform.localPosition;
            lblUse.text = DI18n.T("common.use");
            saleGroup.gameObject.SetActive(false);
        }
        else
        {
            useButton.gameObject.SetActive(true);
            BuyBtn.gameObject.SetActive(food.buyable);
            useBtnPos.x = 166f;
            popupUsePos.x = 193f;

            if (food is DragonFoodExVO)
            {
                lblUse.text = DI18n.T("common.use");
            }
            else
            {
                lblUse.text = DI18n.T("common.feed");
            }

            saleGroup.gameObject.SetActive(food.buyable);
        }
        // Use needs at least one item in stock.
        useButton.isEnabled = food.Num > 0;
        useButton.gameObject.SetActive(useButton.enabled);

        // Goto appears only when none is owned and ApplicationVO.IsNewServer() is false.
        gotoButton.gameObject.SetActive(food.Num <= 0 && !ApplicationVO.IsNewServer());

        useButton.transform.localPosition = useBtnPos;
        popupUse.transform.localPosition = popupUsePos;
        popupBuy.gameObject.SetActive(false);

        Fold_ui_format(ShowType());
    }

    protected override PopupShowType ShowType()
    {
        if (food.Num <= 0) //道具数量小于0时，都折叠掉
        {
            return PopupShowType.Type_None;
        }
        // Folded means the food's stored height equals unfold_height; any other height counts as
        // unfolded.
        bool isMatch = (food.item_height == unfold_height ? true : false);
        if (isMatch)// 默认状态，折叠
        {
            return PopupShowType.Type_Fold;
        }
        // 展开状态
        return PopupShowType.Type_UnFold;
    } 

    /// <summary>
    /// Size is applied first, then the popups follow the state; on unfold the buy popup list is
    /// emptied and the use popup is filled only when the use button is showing.
    /// </summary>
    protected override void Fold_ui_format(PopupShowType show_type = PopupShowType.Type_Fold)
    {
        Fold_size_format(show_type);
        if (show_type == PopupShowType.Type_Fold || show_type == PopupShowType.Type_None)
        {
            popupUse.gameObject.SetActive(false);
        }
        else if (show_type == PopupShowType.Type_UnFold)
        {
            popupBuy.items.Clear();
            if (useButton.gameObject.activeInHierarchy)
            {
                SetPopupUseData(food.use_selection);
                popupUse.gameObject.SetActive(true);
            }
            else
            {
                popupUse.gameObject.SetActive(false);
            }
            // Reapplies the current selection so use enablement matches stock.
            OnUseSelectionChange(popupUse.selection);
        }
    }

    /// <summary>
    /// Stores the chosen entry's index on the food so it is restored on later layouts, then enables
    /// use only if stock covers the quantity, e.g. x50 with 30 in stock disables it.
    /// </summary>
    public override void OnUseSelectionChange(string item)
    {
        if (food == null) return;
        for (int i = 0; i < popupUse.items.Count; i++)
        {
            if (popupUse.items[i] == item)
            {
                food.use_selection = i;
                break;
            }
        }
        if (food.Num < GetWillUse(item))
        {
            useButton.isEnabled = false;
        }
        else
        {
            useButton.isEnabled = true;
        }
    }

    /// <summary>
    /// The last of four entries means all stock and is detected through the stored use_selection,
    /// so OnUseSelectionChange must set that first; other entries drop their first character and
    /// parse the rest, e.g. x100 gives 100, and unparsable text gives 0.
    /// </summary>
    protected override int GetWillUse(string item)
    {
        int num = 0;
        if (popupUse.items.Count == 4 && food.use_selection + 1 == popupUse.items.Count)
        {
            num = food.Num;
        }
        else
        {
            int.TryParse(item.Substring(1, item.Length - 1), out num);
        }
        return num;
    }

    /// <summary>
    /// Ignored while a tween runs or when the row has no stock.
    /// </summary>
    public override void Fold()
    {
        if (_moving)
        {
            return;
        }
        if (ShowType() != PopupShowType.Type_Fold && ShowType() != PopupShowType.Type_UnFold)
        {
            return;
        }
        Hashtable ht = new Hashtable();
        // Opening grows the row by fold_expand_size and resets the chosen entries, use index 1
        // being x50 in the fixed list; closing tweens back down.
        if (ShowType() == PopupShowType.Type_Fold)
        {
            ht.Add("from", unfold_height);
            ht.Add("to", unfold_height + fold_expand_size);
            food.use_selection = 1;
            food.buy_selection = 2;
        }
        else
        {
            ht.Add("from", unfold_height + fold_expand_size);
            ht.Add("to", unfold_height);
        }
        ht.Add("time", 0.15f);
        ht.Add("onupdate", "onupdate");
        // iTween calls onupdate each frame and updatecomplete at the end by method name on this
        // GameObject.
        ht.Add("oncomplete", "updatecomplete");
        iTween.ValueTo(gameObject, ht);
        // Both popups stay disabled during the 0.15 s move.
        popupBuy.enabled = false;
        popupUse.enabled = false;
        _moving = true;
    }

    /// <summary>
    /// Bundle food types keep the base popup contents; other food gets x10, x50, x100 and all.
    /// </summary>
    protected override void SetPopupUseData(int idx)
    {
        //dragon_food_bundle specialization
        if (food.Type == "Items::Types::DragonFeedBundle")
        {
            base.SetPopupUseData(idx);
            return;
        }

        popupUse.items.Clear();
        popupUse.items.Add("x10");
        popupUse.items.Add("x50");
        popupUse.items.Add("x100");
        popupUse.items.Add(DI18n.T("items.use.all"));
        // An index one past the end is moved to the last entry and saved back, e.g. 4 becomes 3,
        // the all entry.
        if (idx >= popupUse.items.Count)
        {
            idx --;
            food.use_selection = idx;
        }

        popupUse.selection = popupUse.items[idx];
    }

    /// <summary>
    /// Each frame sets the row height, redoes the layout for the new state and raises FoldHandler;
    /// the feed table reloads on it, so row heights follow the tween.
    /// </summary>
    protected override void onupdate(float v)
    {
        ItemHeight = v;
        Fold_ui_format(ShowType());
        FoldHandler(this, new ListItem.ItemEventArgs(Food));
    }

    /// <summary>
    /// With the popup hidden one item is used; otherwise the quantity parsed from the selection.
    /// </summary>
    protected override void UseItem()
    {
        int count = 1;
        if (popupUse.gameObject.activeInHierarchy)
        {
            count = GetWillUse(popupUse.selection);
        }
        UseItemHandler(this, new ListItem.ItemEventArgs(food, count));
    }

    /// <summary>
    /// Asks for confirmation; on confirm closes the dragon keep dialog and switches to the map,
    /// from the city or from the island depending on the current scene.
    /// </summary>
    private void GotoOnClick()
    {
        ConfirmationVO confirmationData = new ConfirmationVO(DI18n.T("goto.dragontips"), DI18n.T("common.confirm"),
            false, ConfirmationVO.OPEN_QUEUE_BIT, DI18n.T("quest.goto"),
            delegate
            {
                DialogsProxy DialogProxy =
                    ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
                DialogProxy.CloseDialogByID("dragon_keep_dialogx");
                if (SceneSwitch.IsInCity())
                    ((MainchromeMediator) ApplicationFacade.Instance.RetrieveMediator("mainchrome")).
                        Mainchrome.SwitchToMap();
                else
                    ((MainchromeMediator) ApplicationFacade.Instance.RetrieveMediator("mainchrome")).
                        Mainchrome.SwitchToMapFromIsland();
            }
            , null);

        ApplicationFacade.Instance.PopupConfirmDialog(confirmationData);
    }
}
