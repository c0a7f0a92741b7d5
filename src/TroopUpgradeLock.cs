/*
 * A page that explains what a locked troop needs before it can be unlocked: a troop requirement
 * and an unlock item, with optional buy and fragment-combine paths. Assigning Data casts the value
 * to TroopUpgradeVO and redraws the whole page through UpdateContent. The unlock, combine and buy
 * buttons each raise an event that carries the vo, so the work happens in whoever subscribes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class TroopUpgradeLock : BasicUIPage
{
    public UILabel lblTroopTitle;
    public LoadTexture troopImg;
    public LoadTexture troopLock;
    public UIImageButton btnLock;
    public UILabel lblBtnLock;
    public GameObject itemGroup;

    public LoadTexture troopConditionImg;
    public LoadTexture troopConditionLock;
    public UILabel troopConditionTitle;
    public UILabel troopConditionDesc;
    public UISprite troopConditionStatus;
    public LoadTexture itemImg;
    public UILabel lblOwned;
    public UILabel itemTitle;
    public UILabel itemDesc;
    public UISprite itemCondistionStatus;
    public GameObject itemBuyGroup;

    public SaleGroup saleGroup;
    public UILabel lblBtnBuy;
    public UIImageButton btnBuy;
    public UISprite itemBG;

    public GameObject fragmentGroup;
    public LoadTexture fragmentImg;
    public UILabel lblCombine;
    public UILabel lblFrogment;
    public UILabel frogmentDesc;
    public UIImageButton btnCombine;

    public event EventHandler<ListItem.ItemEventArgs> OnUnlockHandler;
    public event EventHandler<ListItem.ItemEventArgs> OnCombileHandler;
    public event EventHandler<ListItem.ItemEventArgs> OnBuyHandler;
    public ScrollView scorllView;
    private TroopUpgradeVO vo;
    void Start(){
        lblBtnLock.text = DI18n.T("dialogs.troopuggrade.unlockbtn");
        lblBtnBuy.text = DI18n.T("common.buy");
        lblCombine.text = DI18n.T("dialogs.troopupgrade.unlockfragmentbtn");
    }
    private object data;
    public override object Data{
        get{ return data; }
        set{
            data = value;
            // Every assignment redraws the page from the new value.
            UpdateContent(data as TroopUpgradeVO);
        }
    }
    private void UpdateContent(TroopUpgradeVO vo){
        this.vo = vo;
        // Unlocking needs the troop requirement met and at least one unlock item owned; the button
        // also stays disabled, and itemGroup hidden, when the item's customParam is 1.
        bool bTroopUnlock = vo.CheckTroopRequirement;
        bool bItemMeet = vo.UnLockItem.Owned > 0;
        lblTroopTitle.text = vo.troopName;
        troopImg.spriteName = vo.ico;
        troopLock.gameObject.SetActive(vo.IsLock);
        btnLock.isEnabled = vo.UnLockItem.item.customParam != 1 && bTroopUnlock && bItemMeet;
        itemGroup.SetActive(vo.UnLockItem.item.customParam != 1);

        troopConditionImg.spriteName = vo.ico;
        troopConditionLock.gameObject.SetActive(!bTroopUnlock);
        troopConditionTitle.text = vo.troopName;
        var dicTroop = new Dictionary<string,object>();
        dicTroop["troopname"] = vo.troopName;
        troopConditionDesc.text = DI18n.T("dialogs.troopuggrade.unlocktroopdesc",dicTroop);
        // GetStatusImg takes the negated flag, so an unmet condition shows the unsatisfactory
        // icon.
        troopConditionStatus.spriteName = GetStatusImg(!bTroopUnlock);
        itemImg.spriteName = vo.UnLockItem.item.icon;
        itemTitle.text = vo.UnLockItem.item.title;
        itemDesc.text = vo.UnLockItem.item.desc;
        itemCondistionStatus.spriteName = GetStatusImg(!bItemMeet);

        ItemManifestVO item = vo.UnLockItem.item;
        saleGroup.SetSalesLabel(item.on_sale, -101, item.price, item.sale_price);

        lblOwned.text = DI18n.T("common.owned") + ": " + Utils.FormattedNumber(vo.UnLockItem.Owned);
        // The background height is 198 when the item is owned or fragments are not featured, and
        // 485 when the fragment group is shown.
        Vector3 bg_scale = itemBG.transform.localScale;
        if(bItemMeet){
            itemBuyGroup.SetActive(false);
            fragmentGroup.SetActive(false);
            bg_scale.y = 198;
        }
        else{
            itemBuyGroup.SetActive(true);
            if (vo.UnLockFragment.FeaturedOn) {
                fragmentGroup.SetActive(true);
                fragmentImg.spriteName = vo.UnLockFragment.item.icon;
                lblFrogment.text = vo.UnLockFragment.Owned + "/" + vo.UnLockFragment.MaxQuantity;
                btnCombine.isEnabled = vo.UnLockFragment.IsEnough;
                frogmentDesc.text = vo.UnLockFragment.OtainDesc;
                bg_scale.y = 485;
            }
            else {
                fragmentGroup.SetActive(false);
                bg_scale.y = 198;
            }
        }
        btnBuy.isEnabled = vo.UnLockItem.item.buyable;
        // Overrides the itemBuyGroup choice made above: the buy group shows only when the item is
        // buyable and none is owned.
        itemBuyGroup.SetActive(vo.UnLockItem.item.buyable && !bItemMeet);

        itemBG.transform.localScale = bg_scale;
        // Run after resizing the background so the scroll area matches the new height.
        scorllView.UpdateBounds();
    }
    /// <summary>
    /// Each button handler raises its event with the page's vo and the value 1.
    /// </summary>
    private void OnUnlock(){
        OnUnlockHandler(this,new ListItem.ItemEventArgs(vo, 1));
    }
    private void OnCombine(){
        OnCombileHandler(this,new ListItem.ItemEventArgs(vo, 1));
    }
    private void OnBuy(){
        OnBuyHandler(this,new ListItem.ItemEventArgs(vo, 1));
    }
    /// <summary>
    /// Maps a condition that is not met to the unsatisfactory icon name, and a met one to the
    /// satisfactory icon name.
    /// </summary>
    private string GetStatusImg(bool isLock){
        if(isLock)
            return "icon_unsatisfactory";
        return "icon_satisfactory";
    }

}
