/*
 * A page mediator shows the feed proxy's current dragon: a title with level and name, a portrait,
 * eight stat rows plus an advanced-attribute table, four armor slots, and an upgrade button with
 * the required item count. Awake localizes the headers and hooks each armor slot's buy event to a
 * dialog, and SetData then fills the page for the dragon's real level. The level on screen lives
 * in show_level; the arrow handlers move it and redraw through UpdateAttr without touching the
 * dragon itself. Upgrade, city and armor notifications refresh the page, and new-realm mode hides
 * armor and totals and shifts the layout.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PrivetorUtilities;

public class DragonProfile : UIPageMediator
{
    [AutoBind("./TopPanel/Title",AutoBindAttribute.eBindType.UI_LABEL)]
    public UILabel lblTitle;

    [AutoBind("./TopPanel/EditButton",AutoBindAttribute.eBindType.UI_IMAGE_BUTTON)]
    public UIImageButton btnEdit;

    [AutoBind("./TopPanel/Power",AutoBindAttribute.eBindType.UI_LABEL)]
    public UILabel lblPower;

    [AutoBind("./TopPanel/LeftButton",AutoBindAttribute.eBindType.UI_IMAGE_BUTTON)]
    public UIImageButton btnLeft;

    [AutoBind("./TopPanel/RightButton",AutoBindAttribute.eBindType.UI_IMAGE_BUTTON)]
    public UIImageButton btnRight;

    [AutoBind("./ContentArea/Image",AutoBindAttribute.eBindType.UI_TEXTURE)]
    public UITexture dragonImage;

    public GearItem gear;

    [AutoBind("./ContentArea/MiddlePanel/GearGroup",AutoBindAttribute.eBindType.GAME_OBJECT)]
    public GameObject GearGroup;

    [AutoBind("./ContentArea/MiddlePanel/ProGroup/HeaderLabel",AutoBindAttribute.eBindType.UI_LABEL)]
    public UILabel lblAttributes;

    [AutoBind("./ContentArea/MiddlePanel/GearGroup/Total/Label",AutoBindAttribute.eBindType.UI_LABEL)]
    public UILabel lblTotalHeader;

    [AutoBind("./ContentArea/MiddlePanel/GearGroup/Dragon/Label",AutoBindAttribute.eBindType.UI_LABEL)]
    public UILabel lblDragonHeader;

    [AutoBind("./ContentArea/MiddlePanel/GearGroup/Armor/Label",AutoBindAttribute.eBindType.UI_LABEL)]
    public UILabel lblGearsHeader;

    [AutoBind("./ContentArea/MiddlePanel/ProGroup",AutoBindAttribute.eBindType.GAME_OBJECT)]
    public GameObject propGroup;

    [AutoBind("./ContentArea/MiddlePanel/ProGroup/AdvAttrsTable",AutoBindAttribute.eBindType.DM_ADV_PROPTERIES_ADV_ITEM_LIST)]
    public DragonPropertiesAdvItemList advPropGroup;

    [AutoBind("./ContentArea/MiddlePanel/ProGroup/LifeItem",AutoBindAttribute.eBindType.DM_DRAGONPROPZ_ITEM)]
    public DragonPropertiesItem lifeItem;

    [AutoBind("./ContentArea/MiddlePanel/ProGroup/DefenseItem",AutoBindAttribute.eBindType.DM_DRAGONPROPZ_ITEM)]
    public DragonPropertiesItem defenseItem;

    [AutoBind("./ContentArea/MiddlePanel/ProGroup/MeleeItem",AutoBindAttribute.eBindType.DM_DRAGONPROPZ_ITEM)]
    public DragonPropertiesItem meleeItem;

    [AutoBind("./ContentArea/MiddlePanel/ProGroup/RangedItem",AutoBindAttribute.eBindType.DM_DRAGONPROPZ_ITEM)]
    public DragonPropertiesItem rangedItem;

    [AutoBind("./ContentArea/MiddlePanel/ProGroup/RangeItem",AutoBindAttribute.eBindType.DM_DRAGONPROPZ_ITEM)]
    public DragonPropertiesItem rangeItem;

    [AutoBind("./ContentArea/MiddlePanel/ProGroup/SpeedItem",AutoBindAttribute.eBindType.DM_DRAGONPROPZ_ITEM)]
    public DragonPropertiesItem speedItem;

    [AutoBind("./ContentArea/MiddlePanel/ProGroup/LoadItem",AutoBindAttribute.eBindType.DM_DRAGONPROPZ_ITEM)]
    public DragonPropertiesItem loadItem;

    [AutoBind("./ContentArea/MiddlePanel/ProGroup/PowerItem",AutoBindAttribute.eBindType.DM_DRAGONPROPZ_ITEM)]
    public DragonPropertiesItem powerItem;

    [AutoBind("./ContentArea/MiddlePanel/Item/UpgradeProBtn",AutoBindAttribute.eBindType.UI_IMAGE_BUTTON)]
    public UIImageButton btnUpgrade;

    [AutoBind("./ContentArea/MiddlePanel/Item/Padding/Label",AutoBindAttribute.eBindType.UI_LABEL)]
    public UILabel lblPading;

    /// <summary>
    /// Not auto-bound, so it must be assigned on the component: Start, SetData and UpdateAttr all
    /// dereference it.
    /// </summary>
    public ScrollView scrollView;

    /// <summary>
    /// Not auto-bound; Awake writes its text, so it must be assigned before Awake runs.
    /// </summary>
    public UILabel lblUpgrade;

    [AutoBind("./ContentArea/MiddlePanel/Item/ItemSprite",AutoBindAttribute.eBindType.UI_SPRITE)]
    public UISprite itemIco;

    [AutoBind("./ContentArea/MiddlePanel/Item/ItemSprite/Label",AutoBindAttribute.eBindType.UI_LABEL)]
    public UILabel lblItemNum;

    /// <summary>
    /// These four slots are not auto-bound; Awake subscribes to each one's buy event and
    /// UpdateArmors writes their Data, so all four must be assigned.
    /// </summary>
    public GearItem chest;
    public GearItem helmet;
    public GearItem tail;
    public GearItem claw;

    /// <summary>
    /// Fetched once in Awake; every method reads CurrentDragon from it, including SetData, which
    /// ignores its own argument.
    /// </summary>
    private DragonFeedProxy _feedProxy;

    /// <summary>
    /// Level currently displayed, from 1 up to the template count. It stays -1 until SetData runs,
    /// and HandleNotification checks for a value above 0 so that it skips refreshes before the
    /// first SetData.
    /// </summary>
    private int show_level = -1;
    /// <summary>
    /// Cached once in Awake and read by UpdateArmors and UpdateAttr; SetData reads
    /// DragonKeepProxy.IsNewReam directly instead.
    /// </summary>
    private bool isNewRealm;
    
    public override string NAME
    {
        get { return "DragonProfileMediator"; }
    }

    public override void Awake()
    {
        base.Awake();

        _feedProxy = Facade.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy;

        chest.buy += EquipGear;
        helmet.buy += EquipGear;
        tail.buy += EquipGear;
        claw.buy += EquipGear;

        // The whole gear column is hidden when the REDUCE_DRAGON_RECOVER_TIME feature flag is on.
        GearGroup.SetActive(!ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.REDUCE_DRAGON_RECOVER_TIME));
        lblAttributes.text = DI18n.T("common.profile");
        lblTotalHeader.text = DI18n.T("common.total");
        lblDragonHeader.text = DI18n.T("common.dragon");
        lblGearsHeader.text = DI18n.T("common.gears");

        // Each row name gets a trailing ": " so that the value the row shows follows it on the
        // same line.
        lifeItem.lblPropertiesName.text = DI18n.T("common.life") + ": ";
        defenseItem.lblPropertiesName.text = DI18n.T("common.defense") + ": ";
        meleeItem.lblPropertiesName.text = DI18n.T("common.melee-attack") + ": ";
        rangedItem.lblPropertiesName.text = DI18n.T("common.ranged-attack") + ": ";
        rangeItem.lblPropertiesName.text = DI18n.T("common.ranged") + ": ";
        speedItem.lblPropertiesName.text = DI18n.T("common.speed") + ": ";
        loadItem.lblPropertiesName.text = DI18n.T("common.load") + ": ";
        powerItem.lblPropertiesName.text = DI18n.T("common.power") + ": ";
        advPropGroup.Init();
        lblUpgrade.text = DI18n.T("dialogs.troopupgrade.btnupgrade");

        // Kept hidden until the texture callback in UpdateAttr receives a non-null texture.
        dragonImage.gameObject.SetActive(false);

        // Turns on NGUI color-tag parsing so that the [ffffff] and [ff0000] prefixes written in
        // SetData render as colors rather than as text.
        lblItemNum.supportEncoding = true;

        isNewRealm = (Facade.RetrieveProxy("DragonKeepProxy") as DragonKeepProxy).IsNewReam;
    }

    private void Start()
    {
        // The scroll bounds are recomputed explicitly through UpdateBounds after SetData and after
        // an arrow click.
        scrollView.dragPanel.customizeBounds = true;
    }

    protected DialogsProxy DialogsProxy
    {
        get { return Facade.RetrieveProxy("dialogs") as DialogsProxy; }
    }

    protected CityProxy CityProxy
    {
        get { return Facade.RetrieveProxy("cityProxy") as CityProxy; }
    }

    protected CityDetail city
    {
        // Resolves the full city detail from the current city's id; OnEditName sends its id to the
        // rename dialog.
        get { return CityProxy.GetCityById(CityProxy.City.id).city; }
    }

    private DragonKeepProxy DragonKeepProxy
    {
        get { return Facade.RetrieveProxy("DragonKeepProxy") as DragonKeepProxy; }
    }
    

    /// <summary>
    /// Joins the localized level abbreviation, the number, a space and the dragon's name, with no
    /// separator between the abbreviation and the number.
    /// </summary>
    void SetDragonName(int level)
    {
        lblTitle.text = PrivetorUtilities.DI18n.T ("common.level-abbreviation")+level+" "+_feedProxy.CurrentDragon.dragonVO.name;
    }
    /// <summary>
    /// Handler for every armor slot's buy event. The event body is cast with as, so a body that is
    /// not a DragonArmor reaches the dialog as a null armor, together with the dragon's type.
    /// </summary>
    void EquipGear(object sender, ListItem.ItemEventArgs e) {
        DragonArmor arm = e.body as DragonArmor;
        Dictionary<string, object> dialogData = new Dictionary<string, object>();
        dialogData["armor"] = arm;
        dialogData["dragon_type"] = _feedProxy.CurrentDragon.dragonVO.type;
        this.DialogsProxy.OpenDialog("dragonArmorPack",dialogData);
    }

    /// <summary>
    /// Resets show_level to the dragon's real level, which throws away any browsing done with the
    /// arrows. Armors and attributes are drawn before the new-realm layout is applied, and the
    /// bounds are updated last, after every show and hide.
    /// </summary>
    public void SetData(DragonDetailsVO vo)
    {
        DragonDetailsVO currentDragon = _feedProxy.CurrentDragon;
        show_level = currentDragon.CurrentLevel;
        UpdateArmors();
        UpdateAttr(show_level);

        if (DragonKeepProxy.IsNewReam)
        {
            // The load row's position is copied before that row is hidden, so the power row takes
            // over the load row's slot.
            var pos = loadItem.transform.localPosition;
            powerItem.transform.localPosition = pos;

            loadItem.gameObject.SetActive(false);

            lblTotalHeader.gameObject.SetActive(false);

            lblGearsHeader.gameObject.SetActive(false);

            // Fixed offsets for the narrower new-realm layout: the property group moves to x 84,
            // and the header moves to x 110, y -8.
            pos = propGroup.transform.localPosition;
            pos.x = 84f;
            propGroup.transform.localPosition = pos;

            pos = lblAttributes.transform.localPosition;
            pos.x = 110f;
            pos.y = -8f;
            lblAttributes.transform.localPosition = pos;
        }

        //Upgrade button
        string name = currentDragon.UpgradeItemName;
        // When the dragon has no upgrade item, the button, icon, count and padding label are all
        // hidden.
        if (string.IsNullOrEmpty(name))
        {
            btnUpgrade.gameObject.SetActive(false);
            itemIco.gameObject.SetActive(false);
            lblItemNum.gameObject.SetActive(false);
            lblPading.gameObject.SetActive(false);
        }
        else
        {

            // Shows the quantity the player owns against a need of 1. For example, 3 renders white
            // as "3/1", while 0 renders a red "0" followed by a white "/1".
            int num = PlayerProxy.Instance.PlayerVO.GetItemQuantity(name);
            if (num>=1)
            {
                lblItemNum.text = "[ffffff]" + num + "/1";
            }
            else
            {
                lblItemNum.text = "[ff0000]" + num + "[ffffff]/1";
            }
            // The icon's sprite name is the upgrade item name in lower case.
            itemIco.spriteName = name.ToLower();
            itemIco.gameObject.SetActive(true);
            btnUpgrade.gameObject.SetActive(true);
            // The enabled state depends only on experience (CurrentExp reaching TotalExp); the
            // item count is checked again in OnClickUpgrade when the button is clicked.
            if (currentDragon.CurrentExp >= currentDragon.TotalExp)
            {
                btnUpgrade.isEnabled = true;
            }
            else
            {
                btnUpgrade.isEnabled = false;
            }
            lblItemNum.gameObject.SetActive(true);
            lblPading.gameObject.SetActive(true);
        }

        SetDragonName(currentDragon.CurrentLevel);
        scrollView.UpdateBounds();
    }

    /// <summary>
    /// New-realm mode hides all four slots and returns before reading the dragon. Otherwise each
    /// slot gets the matching piece from the dragon VO, with the chest slot taking Body.
    /// </summary>
    void UpdateArmors()
    {
        if (isNewRealm)
        {
            chest.gameObject.SetActive(false);
            helmet.gameObject.SetActive(false);
            tail.gameObject.SetActive(false);
            claw.gameObject.SetActive(false);
            return;
        }
        DragonDetailsVO currentDragon = _feedProxy.CurrentDragon;
        GreatDragon temp = currentDragon.dragonVO;
        chest.Data = temp.Body;
        helmet.Data = temp.Helmet;
        tail.Data = temp.Tail;
        claw.Data = temp.Claw;
    }

    /// <summary>
    /// Draws the page for any level, not just the real one: portrait, title, stat rows, layout and
    /// arrows. The arrow handlers pass updateBounds as true; SetData and notifications leave it
    /// false.
    /// </summary>
    public void UpdateAttr(int level, bool updateBounds=false) {
        DragonDetailsVO currentDragon = _feedProxy.CurrentDragon;
        // The texture name is the lower-cased dragon type plus "_icon_lv" plus a suffix chosen
        // from the level; the same name is used in the path under UITextures/DragonFeed.
        int img_suffix = currentDragon.GetImageSuffixByDragonLevel(level);
        AssetManager.Instance.LoadTexture(currentDragon.dragonType.ToLower() + "_icon_lv" + img_suffix, (tex)=>{
            Texture oldTex = dragonImage.mainTexture;
            // The previous texture is released with this page as owner, but only when a different
            // texture replaces it, so reloading the same level does not unload the texture being
            // shown.
            if (oldTex != null && oldTex != tex) {
                AssetManager.Instance.UnloadAsset<Texture2D>(oldTex.name, this);
            }
            if (tex!=null) {
                dragonImage.gameObject.SetActive(true);
                dragonImage.mainTexture = tex;
                dragonImage.enabled = true;
            } else {
                dragonImage.mainTexture = null;
                dragonImage.enabled = false;
            }
        }, this, "UITextures/DragonFeed/" + currentDragon.dragonType.ToLower() + "_icon_lv" + img_suffix);

        SetDragonName(level);
        lifeItem.UpdateUI(currentDragon.Life(level));
        defenseItem.UpdateUI(currentDragon.Defense(level));
        meleeItem.UpdateUI(currentDragon.Melee(level));
        rangedItem.UpdateUI(currentDragon.Ranged(level));
        rangeItem.UpdateUI(currentDragon.Range(level));
        speedItem.UpdateUI(currentDragon.Speed(level));
        loadItem.UpdateUI(currentDragon.Load(level));
        powerItem.UpdateUI(currentDragon.Power(level));

        //advPropGroup
        bool isNewItem = advPropGroup.UpdateUI(currentDragon, level);
        if (isNewItem)
        {
            // When UpdateUI returns true, the advanced table sits 2 units below the property
            // group's bounds. For example, a group at y -100 with bounds height 300 puts the table
            // at y -402, and the button, icon parent and padding label move down to fixed
            // positions.
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(propGroup.transform, propGroup.transform, false);
            Vector3 pos = advPropGroup.transform.localPosition;
            pos.y = propGroup.transform.localPosition.y - bounds.size.y - 2;
            advPropGroup.transform.localPosition = pos;

            pos = btnUpgrade.transform.localPosition;
            pos.y = -770;
            btnUpgrade.transform.localPosition = pos;

            pos = itemIco.transform.parent.localPosition;
            pos.y = -205;
            itemIco.transform.parent.localPosition = pos;

            pos = lblPading.transform.localPosition;
            pos.y = -875;
            lblPading.transform.localPosition = pos;
            
        }
        else
        {
            // Otherwise the button, icon parent and padding label go back to the shorter layout at
            // y -565, 0 and -665.
            Vector3 pos = btnUpgrade.transform.localPosition;
            pos.y = -565;
            btnUpgrade.transform.localPosition = pos;

            pos = itemIco.transform.parent.localPosition;
            pos.y = 0;
            itemIco.transform.parent.localPosition = pos;

            pos = lblPading.transform.localPosition;
            pos.y = -665;
            lblPading.transform.localPosition = pos;
        }

        if (isNewRealm)
        {
            lifeItem.HideTotalAndArmor();
            defenseItem.HideTotalAndArmor();
            meleeItem.HideTotalAndArmor();
            rangedItem.HideTotalAndArmor();
            rangeItem.HideTotalAndArmor();
            speedItem.HideTotalAndArmor();
            loadItem.HideTotalAndArmor();
            powerItem.HideTotalAndArmor();
            // The power row is forced active again, because in new-realm mode it occupies the slot
            // of the hidden load row.
            powerItem.gameObject.SetActive(true);

            advPropGroup.HideTotalAndArmor();
        }

        // Both arrows are shown first, then one is hidden at an end of the range. Because the
        // checks use else-if, a one-level template hides only the right arrow, and OnClickLeft's
        // own guard still stops at level 1.
        btnLeft.gameObject.SetActive(true);
        btnRight.gameObject.SetActive(true);
        if (level == currentDragon.template.Count)
        {
            btnRight.gameObject.SetActive(false);
        }
        else if (level == 1)
        {
            btnLeft.gameObject.SetActive(false);
        }
        // The "current level" suffix appears only while the displayed level equals the dragon's
        // real level.
        if (currentDragon.CurrentLevel == level)
        {
            lblTotalHeader.text = PrivetorUtilities.DI18n.T ("common.total")+"("+PrivetorUtilities.DI18n.T ("dialogs.troopupgrade.currentlv")+")";
        }
        else
        {
            lblTotalHeader.text = PrivetorUtilities.DI18n.T ("common.total");
        }
        if (updateBounds)
        {
            scrollView.UpdateBounds();
        }
    }


    public override IList<string> ListNotificationInterests()
    {
        // Keeps the base interests and adds four notification names.
        IList<string> retval = base.ListNotificationInterests();
        retval.Add("dragonfeedupgradecomplete");
        retval.Add("dragonproperties");
        retval.Add("CITY_UPDATED");
        retval.Add("updateDragonArmor");
        return retval;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);

        switch (notification.Name)
        {
            case "dragonfeedupgradecomplete":
                // A finished upgrade goes through SetData, so the view jumps to the new real
                // level.
                SetData(_feedProxy.CurrentDragon);
                break;
            case "dragonproperties":
                break;
            case "CITY_UPDATED":
            case "updateDragonArmor":
                // City and armor updates redraw at show_level, which keeps the level the player is
                // browsing.
                if (show_level > 0)
                {
                    UpdateArmors();
                    UpdateAttr(show_level);
                }
                break;
        }
    }

    /// <summary>
    /// Steps up until it reaches the template count. For example, with 10 levels, 9 goes to 10, and
    /// a further click does nothing.
    /// </summary>
    public void OnClickRight()
    {
        if ((show_level + 1) <= _feedProxy.CurrentDragon.template.Count)
        {
            show_level += 1;
            UpdateAttr(show_level, true);
        }
    }

    /// <summary>
    /// Steps down but never below level 1.
    /// </summary>
    public void OnClickLeft()
    {
        if ((show_level - 1) > 0)
        {
            show_level -= 1;
            UpdateAttr(show_level, true);
        }
    }

    /// <summary>
    /// Runs two checks before sending the upgrade. First, when an upgrade item is named and fewer
    /// than 1 is owned, a warning names the localized item. Second, when the dragon is injured, a
    /// different warning is shown. Only when both pass does the feed proxy upgrade the dragon by
    /// its ID. A dragon with no upgrade item skips the count check.
    /// </summary>
    public void OnClickUpgrade()
    {
        string name = _feedProxy.CurrentDragon.UpgradeItemName;
        if (!string.IsNullOrEmpty(name))
        {
            int num = PlayerProxy.Instance.PlayerVO.GetItemQuantity(name);
            if (num < 1)
            {
                Dictionary<string, object> contextData = new Dictionary<string, object>();

                contextData["item_name"] = PrivetorUtilities.DI18n.T("items." + name + ".name");
                ConfirmationVO confirmationVo = new ConfirmationVO(
                    (PrivetorUtilities.DI18n.T("dialogs.dragonprofile.notenoughitem", contextData)), 
                    PrivetorUtilities.DI18n.T("common.warning"),true , 2u, string.Empty);
                SendNotification("showConfirmation", confirmationVo);
                return;
            }
        }

        if (DragonProxy.Instance.IsDragonInjured(_feedProxy.CurrentDragon.dragonType))
        {

            var confirmationVo = new ConfirmationVO (PrivetorUtilities.DI18n.T ("cannot-enhanced-dragon-for-hurt-dragon"), 
                PrivetorUtilities.DI18n.T ("common.warning"),true , 2u, string.Empty);
            ApplicationFacade.Instance.SendNotification ("showConfirmation", confirmationVo);
            return;
        }
        _feedProxy.UpgradeDragon(_feedProxy.CurrentDragon.ID);
    }

    /// <summary>
    /// Opens the general rename dialog, with "dragon" as both the target and the name, plus the
    /// current city's id as a string and the dragon's type.
    /// </summary>
    void OnEditName() {
        Dictionary<string, object> dialogData = new Dictionary<string, object>();
        dialogData["target"] = "dragon";
        dialogData["city_id"] = this.city.id.ToString();
        dialogData["name"] = "dragon";
        dialogData["dragon_type"] = _feedProxy.CurrentDragon.dragonVO.type;
        (Facade.RetrieveProxy("dialogs") as DialogsProxy).OpenDialog("generalRenameDialog", dialogData);
    }

    /// <summary>
    /// Removes the page's mediator as the base does, then releases the texture by its asset name
    /// with this page as owner, the same owner passed to LoadTexture.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        if (dragonImage.mainTexture != null) {

            AssetManager.Instance.UnloadAsset<Texture2D>(dragonImage.mainTexture.name, this);
        }
    }
}
