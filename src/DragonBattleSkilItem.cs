/*
 * A list cell for one numbered dragon battle skill slot. Assigning Data stores the slot's position
 * and level record, redraws the lock state, label and icon, and notifies the battle skill popup
 * through the skill proxy. Clicking an unlocked slot opens the detail popup. Clicking a locked
 * slot opens an item dialog if the dragon is high enough, or else shows the level it needs. Using
 * or buying the item unlocks the skill through the proxy and closes the dialog.
 */
using System;
using UnityEngine;

public class DragonBattleSkilItem : DragonSkillItemBase {
    private SkillMapAndLevel mapAndLevel;
    private DragonSkillLevelsVO dragonSkillLevelsVo;
    private string position;
    private bool canClickButton = false;
    public static string TypeName = "DragonBattleSkilItem";

    public override string Type {
        get { return DragonBattleSkilItem.TypeName; }
    }

    public override System.Object Data {
        get {
            return data;
        }
        set {
            this.data = value;
            // Data must be a SkillMapAndLevel, or the cast throws. Position and levelVo are stored
            // before the refresh and notify calls because both read them.
            this.position = ((SkillMapAndLevel)data).position;
            this.dragonSkillLevelsVo = ((SkillMapAndLevel)data).levelVo;
            this.RefreshUIData();
            this.SendDeatailUpdateBattleUpgradeUI();
        }
    }

    private void RefreshUIData() {
        // The key is built from the lower-cased dragon type plus the position, so position "2"
        // gives a key ending in "skillname2".
        this.lCount.text = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill." + dragonType.ToLower() + "skillname" + position);
        // Position is a 1-based numeric string: "3" reads index 2 of the dragon's skill-level
        // array, and a non-numeric value throws FormatException. A stored level below 1 counts as
        // locked.
        if(DragonSkillPro.SkillsLevel[DragonConstants.DRAGON_IDS[dragonType]][(int.Parse(position) - 1)] < 1) {
            this.locked.gameObject.SetActive(true);
            this.btnBuy.gameObject.SetActive(true);
            this.lName.gameObject.SetActive(false);
            this.icon.spriteName = "alp0";
            this.canClickButton = false;
        }
        else {
            this.lName.gameObject.SetActive(false);
            this.btnBuy.gameObject.SetActive(true);
            this.locked.gameObject.SetActive(false);
            // The label reads the localized level abbreviation followed by the record's level
            // number.
            this.lName.text = PrivetorUtilities.DI18n.T("common.level-abbreviation") + dragonSkillLevelsVo.level;
            this.icon.spriteName = dragonSkillLevelsVo.name.ToLower();
            // Only an unlocked skill enables clicks; the locked branch turns them off again.
            this.canClickButton = true;
        }
    }

    /// <summary>
    /// The item is looked up by name. Both handlers end in UseSkillOk: one unlocks directly, the
    /// other buys first.
    /// </summary>
    private void OpenBuyOrUseDialog(string itemName, int needQuantity) {
        ShopItemVO shopItemByName = ItemProxy.getInstance().GetShopItemByName(itemName, "", false);
        itemName = shopItemByName.name;
        ItemDialogArgs itemDialogArgs = new ItemDialogArgs();
        itemDialogArgs.title = shopItemByName.title;
        itemDialogArgs.useHandler = new ItemDialogArgs.UseItem(this.UseItem);
        itemDialogArgs.buyAndUseHandler = new ItemDialogArgs.UseItem(this.BuyAndUseItem);
        itemDialogArgs.item = shopItemByName;
        itemDialogArgs.needQuantity = needQuantity;
        this.DialogsProxy.OpenDialog("singleItemUsage", itemDialogArgs, false);
    }

    private void UseItem(ShopItemVO item) {
        this.UseSkillOk();
    }

    private void BuyAndUseItem(ShopItemVO item) {
        // Buys a single unit through the quick shop and passes UseSkillOk as the completion
        // callback, so the unlock runs only after the purchase calls back.
        PlayerProxy.Instance.BuyItem(item.name, item.tabType, StoreKitManager.TYPE_QUICK_SHOP, new System.Action(this.UseSkillOk), 1, null);
    }

    private void UseSkillOk() {
        // Unlocks this dragon's skill at this position, then closes the dialog opened by
        // OpenBuyOrUseDialog.
        DragonSkillPro.SkillUnlock(dragonType, position, null);
        this.DialogsProxy.CloseCurrentDialog();
    }

    /// <summary>
    /// Exact, case-sensitive string comparison against each entry, returning false when nothing
    /// matches or the array is empty.
    /// </summary>
    protected bool IsDragonAction(string type) {
        for(int i = 0; i < ItemConstants.DARGON_ACTIONS.Length; i++) {
            if(type == ItemConstants.DARGON_ACTIONS[i]) {
                return true;
            }
        }
        return false;
    }

    private void SendDeatailUpdateBattleUpgradeUI() {
        DragonSkillLevelsVO skillNextLevelDetailByCurLevel = DragonSkillPro.GetSkillNextLevelDetailByCurLevel(dragonSkillLevelsVo);
        CurAndNextSkillLevelDetail curAndNextSkillLevelDetail = new CurAndNextSkillLevelDetail();
        curAndNextSkillLevelDetail.position = this.position;
        curAndNextSkillLevelDetail.dragonType = this.dragonType;
        curAndNextSkillLevelDetail.curSkillDetail = dragonSkillLevelsVo;
        // When the proxy has no next level, the current record is sent as "next" as well, so the
        // popup never receives null.
        curAndNextSkillLevelDetail.nextSkillDetail = skillNextLevelDetailByCurLevel != null ? skillNextLevelDetailByCurLevel : dragonSkillLevelsVo;
        DragonSkillPro.SendNotiToDragonBattleSkillPop(curAndNextSkillLevelDetail);
    }

    private void OnClickSkill() {
        if(!this.canClickButton) {
            // A locked skill whose dragon level the dragon has reached opens with its item.
            if(CityProxy.GetInstance().City.GetDragonByType(dragonType).level >= this.dragonSkillLevelsVo.dragonLevel) {
                this.OpenBuyOrUseDialog(this.dragonSkillLevelsVo.items.blink, this.dragonSkillLevelsVo.items.itemIds[0]);
                return;
            }
            // The notice text has {%unlock_level} replaced with the dragon level this skill
            // requires.
            ApplicationFacade.Instance.PopupConfirmDialog(new ConfirmationVO(PrivetorUtilities.DI18n.T("dragonskill.unlocknotice").Replace("{%unlock_level}", this.dragonSkillLevelsVo.dragonLevel.ToString()), PrivetorUtilities.DI18n.T("dialogs.title.chatrotator"), true, ConfirmationVO.CONFIRM_BIT, string.Empty, null, null, false, false, "", null, string.Empty));
            return;
        }
        // Builds the same current/next pair as SendDeatailUpdateBattleUpgradeUI, with the same
        // fallback, but opens the popup dialog directly.
        DragonSkillLevelsVO skillNextLevelDetailByCurLevel = DragonSkillPro.GetSkillNextLevelDetailByCurLevel(dragonSkillLevelsVo);

        CurAndNextSkillLevelDetail curAndNextSkillLevelDetail = new CurAndNextSkillLevelDetail();
        curAndNextSkillLevelDetail.position = this.position;
        curAndNextSkillLevelDetail.dragonType = this.dragonType;
        curAndNextSkillLevelDetail.curSkillDetail = dragonSkillLevelsVo;
        curAndNextSkillLevelDetail.nextSkillDetail = skillNextLevelDetailByCurLevel != null ? skillNextLevelDetailByCurLevel : dragonSkillLevelsVo;
        this.DialogsProxy.OpenDialog("dragon_battle_skill_pop", curAndNextSkillLevelDetail, false);
    }
    /// <summary>
    /// Fetched from the facade on every access; the "as" cast yields null if the registered proxy
    /// is of another type.
    /// </summary>
    protected DialogsProxy DialogsProxy {
        get {
            return ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        }
    }
    private DragonSkillProxy DragonSkillPro {
        get {
            return ApplicationFacade.Instance.RetrieveProxy("DragonSkillProxy") as DragonSkillProxy;
        }
    }
}
