/*
 * Drives a troop upgrade page. The Data setter passes a TroopUpgradeVO to UpdateContent, which
 * resets the page and lays out either a max-level view or the upgrade view: three lucky items, the
 * upgrade item and gold costs, and a times popup. The fields leftShow, midShow and rightShow hold
 * which lucky item is selected. OnItemA/B/C toggle them, and ClickUpdate reads them to fill
 * vo.selectLuckItem and vo.NeedRuby before raising OnClickUpgrade. The popup writes
 * vo.upgradeTimes, which refreshes the cost labels. PlayParticleAndWater and Update share the
 * start flag to run and stop the wheel animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TroopUpgradeUnLock : BasicUIPage
{
    /// <summary>
    /// Icon sprite names for the unselected look; ProcessLuckyItem puts ItemBUnSelectIco on any
    /// item that is short of its need and not buyable.
    /// </summary>
    public const string ItemAUnSelectIco = "luckya_0";
    public const string ItemBUnSelectIco = "luckyb_0";
    public const string ItemCUnSelectIco = "luckyb_0";
    /// <summary>
    /// Raised by ClickUpdate, after the selection and ruby cost are written into the vo, with the
    /// vo and 1 as arguments.
    /// </summary>
    public event EventHandler<ListItem.ItemEventArgs> OnClickUpgrade;
    public event EventHandler OnGoBackHandler;
    /// <summary>
    /// Cleared by DisableOther and set by EnableOther; while false, CanClickLuckyItem refuses every
    /// lucky item click.
    /// </summary>
    public bool canClick = true;
    public TroopUpgradeInfo infoPrefab;

    #region UI ELEMENTS
    public UILabel lblTitle;
    public UILabel lblLevel;
    public UIImageButton helpButton;
    public UIImageButton infoButton;
    public UIImageButton backButton;
    public GameObject circleGroup;                          //圆球组

    public UILabel lblLevelUp;                              //等级提升
    public UILabel[] lblLuckys;                             //幸运
    public GameObject multiGroup;                           //加成
    public UILabel[] lblMultis;                             //加成
    public UILabel lblLuckyTime;
    public UILabel lblLucky;

    public LoadTexture troopIco;                            //士兵头像
    public TroopPan troopPan;                               //转盘
    public SimpleWater water;                               //水

    public Animation panAni;                                //转盘动画
    public ParticleSystem particle0;                        //粒子0
    public ParticleSystem particle1;                        //粒子1


    public UISprite light_left;
    public UISprite light_right;

    public GameObject itemGroup;                            //加成组
    public LoadTexture ItemAIco;
    public UILabel lblItemAMulti;
    public UILabel lblItemAOwned;
    public UILabel lblItemAProp;
    public UISprite itemARubyImg;
    public UISprite light0;

    public LoadTexture ItemBIco;
    public UILabel lblItemBMulti;
    public UILabel lblItemBOwned;
    public UISprite itemBRubyImg;
    public UISprite light1;

    public LoadTexture ItemCIco;
    public UILabel lblItemCMulti;
    public UILabel lblItemCOwned;
    public UISprite itemCRubyImg;
    public UISprite light2;


    public GameObject upgradeGroup;                         //升级组
    public UILabel lblUpgrade;                              //升级
    public UIImageButton UpgradeButton;                     //升级按钮
    public UIPopupList timesOption;

    public LoadTexture upgradeItemIco;
    public UILabel lblUpgradeItemOwned;
    public UILabel lblGoldOwned;

    public UILabel lblRearchMaxLevel;                       //士兵已经达到最高
    public UILabel lblAniLevel;                              //动画 - 等级
    public UILabel lblAniLevelUp;                            //动画 - 已升级

    public Animation levelupani;                            //动画
    public GameObject aniGroup;                             //动画组

    public TroopLevelUpAnimation troopLevelUp;              //动画

    public BoundSwapPanel tabPanel;
    public TroopUpgradeDetailContainer detailContainer;
    public GameObject exp;
    public UILabel lblExpTitle;
    public UILabel lblExpValue;

    public GameObject halfUpgradeObj;
    public XUILabel halfLabelItem;
    public UILabel  halfOfferLimitTime;
    #endregion

    /// <summary>
    /// Fill ratio restored when items A or B are toggled or item C is deselected: luckValue /
    /// totalLuckyValue, or 1 at max level.
    /// </summary>
    private float _waterHeight;
    /// <summary>
    /// Most methods dereference this, so they need Data to have been set once first.
    /// </summary>
    private TroopUpgradeVO vo;                              //士兵数据
    private object data;
    /// <summary>
    /// ShowLightCircel leaves at most one of the three selection flags true, and HideLightCircle
    /// clears all three; start is true while the wheel animation is running.
    /// </summary>
    private bool leftShow, midShow, rightShow, start;

    private void Start()
    {
        lblLevelUp.text = PrivetorUtilities.DI18n.T("dialogs.troopupgrade.leveluptitle");
        lblRearchMaxLevel.text = PrivetorUtilities.DI18n.T("dialogs.troopupgrade.rearchmaxleveldesc");

        lblLucky.gameObject.SetActive(false);
        lblLuckyTime.gameObject.SetActive(false);
        detailContainer.OnFoldCallback += OnFoldCallback;

        lblExpTitle.text = PrivetorUtilities.DI18n.T("common.exp");

    }

    /// <summary>
    /// Moves the times popup in depth: z 0 while the detail container is open, -20 while it is
    /// folded.
    /// </summary>
    private void OnFoldCallback(bool isOpen)
    {
        Vector3 v = timesOption.transform.localPosition;
        if (isOpen)
            v.z = 0f;
        else
            v.z = -20f;

        timesOption.transform.localPosition = v;

    }

    /// <summary>
    /// The setter reruns the whole layout on every assignment; a value that is not a TroopUpgradeVO
    /// reaches UpdateContent as null.
    /// </summary>
    public override object Data
    {
        get
        {
            return this.data;
        }
        set
        {
            this.data = value;
            this.UpdateContent(this.data as TroopUpgradeVO);
        }
    }

    /// <summary>
    /// Returns the page to its idle state: controls enabled, multiplier hidden, selection flags and
    /// lights cleared, wheel disabled with its completion callback dropped, and help and animation
    /// groups hidden. UpdateContent runs this before storing the new vo, so no selection carries
    /// over.
    /// </summary>
    private void ResetData()
    {
        EnableOther();

        HideMuti(true);

        HideLightCircle();

        troopPan.Disable();
        troopPan.roatationComplete = null;

        UpgradeButton.isEnabled = true;

        infoPrefab.gameObject.SetActive(false);

        panAni.gameObject.SetActive(false);
        panAni.transform.localEulerAngles = new Vector3(0, 0, 0f);

        aniGroup.SetActive(false);
    }

    /// <summary>
    /// The exp row shows only when the feature flag is on. Its value is (level + 1)^2 * 10, so
    /// level 4 gives 25 * 10 = 250.
    /// </summary>
    private void setExp(TroopUpgradeVO vo)
    {
        exp.SetActive(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL));
        lblExpValue.text = (Math.Pow((double)(vo.level + 1), 2) * 10).ToString();
    }

    private void UpdateContent(TroopUpgradeVO vo)
    {
        this.ResetData();
        this.vo = vo;
        detailContainer.SeedTroopVO(vo);
        OnFoldCallback(false);
        lblTitle.text = vo.troopName;

        // Levels 1 to 5 use grey 7c7c7c and higher levels take their colour from
        // TroopConstants.ColorByLv. Level 0 hides the level text and centres the title instead: a
        // 200-wide title gets x = (640 - 200) / 2 = 220.
        if (vo.level > 0)
        {
            string color = vo.level <= 5 ? "7c7c7c" : TroopConstants.ColorByLv(vo.level);

            lblLevel.text = string.Concat("[", color, "]", PrivetorUtilities.DI18n.T("common.level-abbreviation"), vo.level.ToString());
            PrivetorUtilities.Utils.ConnectLabel(lblTitle, lblLevel, 10);
        }
        else
        {
            lblLevel.text = string.Empty;
            Vector3 pos = lblTitle.transform.localPosition;
            pos.x = (640f - PrivetorUtilities.Utils.GetUILabelScreenWidth(lblTitle)) / 2;
            lblTitle.transform.localPosition = pos;

        }

        troopIco.spriteName = vo.ico;

        // Indexes lblLuckys by the count of Lucky_values, so the array needs at least that many
        // labels.
        for (int i = 0; i < vo.Lucky_values.Count; i++)
        {
            UILabel lblLuckyValue = lblLuckys[i];
            int v = vo.Lucky_values[i];
            lblLuckyValue.text = v.ToString();
        }

        // Shows the current icon texture at once. The async load then replaces it only if its name
        // still matches troopIco.spriteName, so a late load for an earlier troop is ignored.
        water.SetTexture(troopIco.mainTexture);

        AssetManager.Instance.LoadIcon(troopIco.spriteName, delegate(Texture2D tex)
        {
            if (tex && tex.name == troopIco.spriteName)
                water.SetTexture(tex);

        },this);

        Vector3 titlePos = lblTitle.transform.localPosition;
        Vector3 levelPos = lblLevel.transform.localPosition;
        Vector3 circlePos = circleGroup.transform.localPosition;
        // At or past the switch level, the max-level layout is shown and the method returns early.
        // This skips setExp and the half-offer check, and hides the exp row.
        if (vo.level >= vo.upgradeManifest.troopSwitchStat.level)
        {
            titlePos.y = -25;
            levelPos.y = -25;
            circlePos.y = -300;
            lblTitle.transform.localPosition = titlePos;
            lblLevel.transform.localPosition = levelPos;
            circleGroup.transform.localPosition = circlePos;
            helpButton.gameObject.SetActive(false);

            _waterHeight = 1f;
            water.SetHeight(_waterHeight);
            itemGroup.gameObject.SetActive(false);
            upgradeGroup.gameObject.SetActive(false);
            exp.gameObject.SetActive(false);
            lblRearchMaxLevel.gameObject.SetActive(true);
            return;
        }
        else
        {
            titlePos.y = 20;
            levelPos.y = 20;
            circlePos.y = -210;
            lblTitle.transform.localPosition = titlePos;
            lblLevel.transform.localPosition = levelPos;
            circleGroup.transform.localPosition = circlePos;
            helpButton.gameObject.SetActive(true);

            // The float cast avoids integer division: luckValue 30 of 120 gives a fill of 0.25.
            _waterHeight = ((float)vo.luckValue) / vo.totalLuckyValue; ;
            water.SetHeight(_waterHeight);
            itemGroup.gameObject.SetActive(true);
            upgradeGroup.gameObject.SetActive(true);
            exp.gameObject.SetActive(true);
            lblRearchMaxLevel.gameObject.SetActive(false);

            // Items A and B show their luck multiplier, while item C always shows 100%.
            lblItemAMulti.text = vo.LuckItemA.luck + "x";
            lblItemBMulti.text = vo.LuckItemB.luck + "x";
            lblItemCMulti.text = "100%";

            // Each item's owned label is then centred in a 70-wide slot for A and B and a 90-wide
            // slot for C.
            ProcessLuckyItem(vo.LuckItemA, ItemAIco, itemARubyImg, lblItemAMulti, lblItemAOwned);
            this.AlignLuckyLabel(70, lblItemAOwned, itemARubyImg);

            ProcessLuckyItem(vo.LuckItemB, ItemBIco, itemBRubyImg, lblItemBMulti, lblItemBOwned);
            this.AlignLuckyLabel(70, lblItemBOwned, itemBRubyImg);

            ProcessLuckyItem(vo.HitItem, ItemCIco, itemCRubyImg, lblItemCMulti, lblItemCOwned);
            this.AlignLuckyLabel(90, lblItemCOwned, itemCRubyImg);

            UpdateUpgradeItemAndGold();

            // Rebuilds the popup choices and selects the one matching vo.upgradeTimes, e.g. 5
            // gives "x5"; the change handler is attached after that.
            SetPopupItems(timesOption, "x1", "x5", "x10");
            timesOption.selection = "x" + vo.upgradeTimes;
            timesOption.onSelectionChange = OnTimesChangeHandler;

            // With free times the popup is hidden, which through setTimesOptionVisible forces
            // upgradeTimes back to 1.
            if (vo.haveFreeTimes)
            {
                lblUpgrade.text = PrivetorUtilities.DI18n.T("dialogs.troopupgrade.btnfreeupgrade");
                this.setTimesOptionVisible(false);
            }
            else
            {
                lblUpgrade.text = PrivetorUtilities.DI18n.T("dialogs.troopupgrade.btnupgrade");
                this.setTimesOptionVisible(true);
            }

        }
        this.setExp(vo);

        TroopUpgradeProxy troopUpgradeProxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
        // The half-offer banner needs both the troop to be in the sale and the offer to be on.
        halfUpgradeObj.gameObject.SetActive(troopUpgradeProxy.IsTroopInUpgradeSale(vo.troopType) && troopUpgradeProxy.IsHalfOfferOn);


    }

    /// <summary>
    /// Centres the label, and the ruby icon before it when that icon is active, inside totalSiize,
    /// using the icon's localScale.x as its width. Total 70, label 30, ruby 20, space 5 gives start
    /// 7.5: ruby at 7.5, label at 32.5. Without the ruby the label sits at (70 - 30) / 2 = 20.
    /// </summary>
    private void AlignLuckyLabel(int totalSiize, UILabel labelLucky, UISprite rubyLucky, int space=5)
    {
        Vector3 lblLucktyPos = labelLucky.transform.localPosition;
        float width =  PrivetorUtilities.Utils.GetUILabelScreenWidth(labelLucky);

        Vector3 rubyLuckyPos = rubyLucky.transform.localPosition;
        float rubyLuckyWidth = rubyLucky.transform.localScale.x;

        if (rubyLucky.gameObject.activeInHierarchy)
        {

            float starPoint = (totalSiize - width - rubyLuckyWidth -space) / 2;
            rubyLuckyPos.x = starPoint;
            lblLucktyPos.x = starPoint + rubyLuckyWidth + space;

            rubyLucky.transform.localPosition = rubyLuckyPos;
            labelLucky.transform.localPosition = lblLucktyPos;
        }
        else
        {

            float starPoint = (totalSiize - width) / 2;
            lblLucktyPos.x = starPoint;
            labelLucky.transform.localPosition = lblLucktyPos;
        }
    }

    /// <summary>
    /// Rewrites the countdown text from the remaining duration it is given; this page keeps no
    /// timer of its own for it.
    /// </summary>
    public void UpdateHalfOfferRemainTime(int duration)
    {
        halfOfferLimitTime.text = PrivetorUtilities.DI18n.T("dialogs.offer.timeleft") + "\n" + StringFormatter.FormatTime5D(duration);;
    }

    /// <summary>
    /// The discounted need is rounded up, so need 7 at discount 0.5 gives 3.5 and then 4. Owned is
    /// compared against that discounted count for the red or yellow colour. The label is built in
    /// four parts: owned/, the original need, a line sprite, and the discounted count in red.
    /// </summary>
    private void SetHalfLabelItemOwned()
    {
        string ownedStr = string.Empty;
        TroopUpgradeProxy troopUpgradeProxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
        double discount = troopUpgradeProxy.GetTroopUpgradeEventDisCount(vo.troopType);
        double halfNeedItems = vo.UpgradeItem.NeedQuantity*discount;
        int integerItems = (int)Math.Ceiling(halfNeedItems);
        if (vo.UpgradeItem.Owned < integerItems)
        {
            ownedStr = "[dc0001]" + vo.UpgradeItem.Owned + "[dc0001]/";
        }
        else
        {
            ownedStr = "[ffe897]" + vo.UpgradeItem.Owned + "/";
        }
        LabelXUIContent meContent = new LabelXUIContent();

        meContent.text = ownedStr;
        meContent.fontSize = 25;
        meContent.pivot = UIWidget.Pivot.TopLeft;

        LabelXUIContent otherContent = new LabelXUIContent();
        otherContent.text = vo.UpgradeItem.NeedQuantity.ToString();
        otherContent.fontSize = 25;
        otherContent.pivot = UIWidget.Pivot.TopLeft;

        SpriteXUIContent spriteContent = new SpriteXUIContent();
        spriteContent.atlasPath = "Atlases/dailysale";
        spriteContent.spriteName = "dailysale_red_line";
        // The line sprite shifts further left as the original need gets longer: 1 digit -18, 2
        // digits -22, 3 or 4 digits -30, more -45.
        int totalLength = vo.UpgradeItem.NeedQuantity.ToString().Length;
        if (totalLength == 1)
        {
            spriteContent.offset = -18;
        }
        else if(totalLength == 2)
        {
            spriteContent.offset = -22;
        }
        else if(totalLength <= 4)
        {
            spriteContent.offset = -30;
        }
        else
        {
            spriteContent.offset = -45;
        }
        spriteContent.spriteSizeX = 16;
        spriteContent.spriteSizeY = 22;
        spriteContent.pivot = UIWidget.Pivot.TopLeft;

        LabelXUIContent meHalfContent = new LabelXUIContent();
        meHalfContent.text = "[ff0000]" + integerItems;
        meHalfContent.fontSize = 25;
        meHalfContent.offset = 8f;
        meHalfContent.pivot = UIWidget.Pivot.TopLeft;

        halfLabelItem.SetText(new List<XUIContent>() { meContent,otherContent, spriteContent, meHalfContent},UIWidget.Pivot.Left);
    }

    /// <summary>
    /// In a half offer for this troop, the discounted label replaces the plain owned/need label.
    /// Otherwise owned shows red when short of need. Gold follows the same rule, with a white slash
    /// when short.
    /// </summary>
    public void UpdateUpgradeItemAndGold()
    {
        upgradeItemIco.spriteName = vo.UpgradeItem.SmallIco;

        TroopUpgradeProxy troopUpgradeProxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
        if (troopUpgradeProxy.IsHalfOfferOn && troopUpgradeProxy.IsTroopInUpgradeSale(vo.troopType))
        {
            halfUpgradeObj.gameObject.SetActive(true);
            lblUpgradeItemOwned.gameObject.SetActive(false);
            halfLabelItem.gameObject.SetActive(true);
            SetHalfLabelItemOwned();
        }
        else
        {
            halfUpgradeObj.gameObject.SetActive(false);
            halfLabelItem.gameObject.SetActive(false);

            lblUpgradeItemOwned.gameObject.SetActive(true);
            if (vo.UpgradeItem.Owned < vo.UpgradeItem.NeedQuantity)
            {
                lblUpgradeItemOwned.text = "[dc0001]" + vo.UpgradeItem.Owned + "[dc0001]/" + vo.UpgradeItem.NeedQuantity;
            }
            else
            {
                lblUpgradeItemOwned.text = "[ffe897]" + vo.UpgradeItem.Owned + "/" + vo.UpgradeItem.NeedQuantity;
            }
        }
        

        if (vo.Gold < vo.NeedGold)
        {
            lblGoldOwned.text = "[dc0001]" + PrivetorUtilities.Utils.FormattedNumber(vo.Gold) + "[ffffff]/" + PrivetorUtilities.Utils.FormattedNumber(vo.NeedGold);
        }
        else
        {
            lblGoldOwned.text = PrivetorUtilities.Utils.FormattedNumber(vo.Gold) + "/" + PrivetorUtilities.Utils.FormattedNumber(vo.NeedGold);
        }
    }

    /// <summary>
    /// Reassigns the stored vo through Data to rebuild the page, which also clears any lucky item
    /// selection; before any data is set it does nothing.
    /// </summary>
    public void RefreshData()
    {
        if (vo != null)
        {
            Data = vo;
        }
    }

    /// <summary>
    /// The animation group stays visible until the next ResetData hides it.
    /// </summary>
    public void PlaySuccessAnimation()
    {
        lblAniLevel.text = vo.level.ToString();
        lblAniLevelUp.text =  PrivetorUtilities.DI18n.T("common.levelupsuccess");

        aniGroup.SetActive(true);
    }

    /// <summary>
    /// Locks every control, including the lucky items through canClick; EnableOther reverses each
    /// step, and ResetData calls it.
    /// </summary>
    public void DisableOther()
    {
        UpgradeButton.isEnabled = false;
        infoButton.isEnabled = false;
        helpButton.isEnabled = false;
        backButton.isEnabled = false;
        timesOption.enabled = false;
        canClick = false;
        timesOption.enabled = false;
        detailContainer.isEnabled = false;

    }

    public void EnableOther()
    {
        UpgradeButton.isEnabled = true;
        infoButton.isEnabled = true;
        helpButton.isEnabled = true;
        backButton.isEnabled = true;
        timesOption.enabled = true;
        canClick = true;
        timesOption.enabled = true;
        detailContainer.isEnabled = true;
    }

    /// <summary>
    /// Puts the multiplier labels back in their resting colours through oncomplete, then
    /// deactivates multiGroup at once.
    /// </summary>
    private void HideMuti(bool nowHide = false)
    {
        oncomplete();

        nowHide = true;
        if (nowHide)
        {
            multiGroup.SetActive(false);
        }
        else
        {
            StartShowMuti(1f, 0f, "onstart1", "onupdate1", "oncomplete1");
        }



    }

    /// <summary>
    /// Writes "x" plus the multiplier into each label at alpha 0. It then fades them in over 0.3 s
    /// through the onstart/onupdate/oncomplete callbacks while scaling the group from 1.5 down to 1
    /// over 0.3 s.
    /// </summary>
    private void ShowMuti(int muti)
    {
        multiGroup.SetActive(true);
        for (int i = 0; i < lblMultis.Length; i++)
        {
            lblMultis[i].text = "x" + muti;
            lblMultis[i].alpha = 0f;
        }

        StartShowMuti(0f, 1f, "onstart", "onupdate", "oncomplete");

        multiGroup.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        iTween.ScaleTo(multiGroup, new Vector3(1.0f, 1.0f, 1.0f), 0.3f);
    }

    /// <summary>
    /// onstart1, onupdate1 and oncomplete1 form the fade-out callback set; oncomplete1 deactivates
    /// the group at the end.
    /// </summary>
    private void onstart1()
    {

    }

    private void onupdate1(float value)
    {
        for (int i = 0; i < lblMultis.Length; i++)
        {
            lblMultis[i].alpha = value;
        }
    }

    private void oncomplete1()
    {
        multiGroup.SetActive(false);
    }

    /// <summary>
    /// iTween.ValueTo drives a float from one value to another over 0.3 s, linearly, and calls the
    /// callbacks on this gameObject by method name. Renaming any callback method must therefore be
    /// matched in the strings passed here.
    /// </summary>
    private void StartShowMuti(float from, float to, string onstart, string onupdate, string oncomplete)
    {
        Hashtable hash = new Hashtable();
        hash.Add("from", from);
        hash.Add("to", to);
        hash.Add("time", 0.3f);
        hash.Add("easetype", iTween.EaseType.linear);
        hash.Add("looptype", iTween.LoopType.none);
        hash.Add("onstart", onstart);
        hash.Add("onstarttarget", gameObject);
        hash.Add("onupdate", onupdate);
        hash.Add("onupdatetarget", gameObject);
        hash.Add("oncomplete", oncomplete);
        hash.Add("oncompletetarget", gameObject);

        iTween.ValueTo(gameObject, hash);
    }

    /// <summary>
    /// During a fade the labels are plain white, with a white effect colour.
    /// </summary>
    private void onstart()
    {
        for (int i = 0; i < lblMultis.Length; i++)
        {
            lblMultis[i].effectColor = new Color(1f, 1f, 1f, 1);
            lblMultis[i].color = new Color(1f, 1f, 1f, 1);
        }

    }

    private void onupdate(float value)
    {
        for (int i = 0; i < lblMultis.Length; i++)
        {
            lblMultis[i].alpha = value;
        }
    }

    /// <summary>
    /// The resting style: a translucent black effect colour offset by (1, 1) and a light green text
    /// colour.
    /// </summary>
    private void oncomplete()
    {


        for (int i = 0; i < lblMultis.Length; i++)
        {
            lblMultis[i].effectColor = new Color(0f, 0f, 0f, 0.74509805f);
            lblMultis[i].effectDistance = new Vector2(1f, 1f);
            lblMultis[i].color = new Color(0.75294117f, 1f, 0.39607844f, 1f);
        }
    }


    private void HideLightCircle()
    {
        leftShow = midShow = rightShow = false;

        light_left.gameObject.SetActive(false);
        light_right.gameObject.SetActive(false);
        light0.gameObject.SetActive(false);
        light1.gameObject.SetActive(false);
        light2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Type 0, 1 or 2 selects the left, middle or right item; any other value shows the side lights
    /// but leaves all three flags false.
    /// </summary>
    private void ShowLightCircel(int type)
    {
        light_left.gameObject.SetActive(true);
        light_right.gameObject.SetActive(true);

        leftShow = type == 0;
        midShow = type == 1;
        rightShow = type == 2;
        light0.gameObject.SetActive(leftShow);
        light1.gameObject.SetActive(midShow);
        light2.gameObject.SetActive(rightShow);
    }

    /// <summary>
    /// Acts only while the lucky timer label is active. Once the lucky time has expired, it hides
    /// both lucky labels, zeroes vo.luckValue and empties the water.
    /// </summary>
    private void UpdateTime()
    {
        if (lblLuckyTime.gameObject.activeInHierarchy)
        {
            lblLuckyTime.text = PrivetorUtilities.DI18n.T("dialogs.troopupgrade.luckyreset") + ": " + StringFormatter.FormatTime7(vo.LuckyTimeLeft, true);

            if (vo.IsLuckyTimeExpired)
            {
                lblLuckyTime.gameObject.SetActive(false);
                lblLucky.gameObject.SetActive(false);
                vo.luckValue = 0;
                water.SetHeight(0, false);
            }
        }
    }

    #region EVENTS

    /// <summary>
    /// The drop hint is added only when DropedOn is set and LeftDrop is 0 or more; leftdrop and
    /// itemname are passed into the translated text.
    /// </summary>
    private void OnUpgradeItemInfo()
    {
        string title = PrivetorUtilities.DI18n.T("info.troopupgrade.upgradeitemtitle");
        string message = vo.UpgradeItem.item.desc;
        ConfirmationVO confirmationVO = new ConfirmationVO(message, title, true);
        confirmationVO.spriteName = vo.UpgradeItem.item.icon;
        confirmationVO.spriteDescription = PrivetorUtilities.DI18n.T("common.items-owned") + ": " + Convert.ToString(vo.UpgradeItem.Owned);

        if (vo.UpgradeItem.DropedOn && (vo.UpgradeItem.LeftDrop >= 0))
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["leftdrop"] = vo.UpgradeItem.LeftDrop;
            data["itemname"] = vo.UpgradeItem.item.title;
            confirmationVO.sub_description = PrivetorUtilities.DI18n.T("info.troopupgrade.upgradeitemgetdesc", data);
        }
        else
        {
            confirmationVO.sub_description = string.Empty;
        }

        ApplicationFacade.Instance.PopupConfirmDialog(confirmationVO);
    }

    private void GoBackHome()
    {
        this.OnGoBackHandler(this, EventArgs.Empty);
    }

    private void OnHelp()
    {
        infoPrefab.gameObject.SetActive(true);
        detailContainer.Fold();
    }

    /// <summary>
    /// Compares the name with items A, B and C in that order and acts as a click on the first
    /// match. A name that matches nothing does nothing, and naming the selected item deselects it.
    /// </summary>
    public void SelectItemByItemName(string selectname)
    {
        if (selectname == vo.LuckItemA.item.name)
            OnItemA();
        else if (selectname == vo.LuckItemB.item.name)
            OnItemB();
        else if (selectname == vo.HitItem.item.name)
            OnItemC();
    }

    /// <summary>
    /// Toggles item A, or does nothing if CanClickLuckyItem refuses it. Restoring _waterHeight
    /// undoes item C's full preview. The times popup follows only the free-times rule, because item
    /// A's cost scales with upgradeTimes.
    /// </summary>
    private void OnItemA()
    {
        if (CanClickLuckyItem(70, vo.LuckItemA, leftShow, itemARubyImg, lblItemAOwned))
        {
            water.SetHeight(_waterHeight);
            if (leftShow)
            {

                HideLightCircle();
                HideMuti();
            }
            else
            {
                ShowLightCircel(0);
                ShowMuti(vo.LuckItemA.luck);
                UpdateLuckyItemAShow();
            }
            // Refreshing the other two items with show set to true makes them show owned/need
            // instead of a ruby cost.
            CanClickLuckyItem(70, vo.LuckItemB, true, itemBRubyImg, lblItemBOwned);
            CanClickLuckyItem(90, vo.HitItem, true, itemCRubyImg, lblItemCOwned);

            setTimesOptionVisible(!vo.haveFreeTimes);
        }
    }

    /// <summary>
    /// Selecting item B hides the times popup, which forces upgradeTimes to 1; deselecting it
    /// brings the popup back unless free times apply.
    /// </summary>
    private void OnItemB()
    {
        if (CanClickLuckyItem(70, vo.LuckItemB, midShow, itemBRubyImg, lblItemBOwned))
        {
            water.SetHeight(_waterHeight);
            if (midShow)
            {
                HideLightCircle();
                HideMuti();
                setTimesOptionVisible(!vo.haveFreeTimes);
            }
            else
            {
                ShowLightCircel(1);
                ShowMuti(vo.LuckItemB.luck);
                setTimesOptionVisible(false);
            }
            CanClickLuckyItem(70, vo.LuckItemA, true, itemARubyImg, lblItemAOwned);
            CanClickLuckyItem(90, vo.HitItem, true, itemCRubyImg, lblItemCOwned);
        }

    }

    /// <summary>
    /// Item C shows no multiplier and fills the water to 1 as a preview; while it is selected the
    /// popup is hidden and upgradeTimes is 1.
    /// </summary>
    private void OnItemC()
    {
        if (CanClickLuckyItem(90, vo.HitItem, rightShow, itemCRubyImg, lblItemCOwned))
        {
            HideMuti();
            if (rightShow)
            {
                HideLightCircle();
                HideMuti();
                water.SetHeight(_waterHeight);
                setTimesOptionVisible(!vo.haveFreeTimes);
            }
            else
            {
                ShowLightCircel(2);
                water.SetHeight(1.0f, false);
                setTimesOptionVisible(false);
            }
            CanClickLuckyItem(70, vo.LuckItemA, true, itemARubyImg, lblItemAOwned);
            CanClickLuckyItem(70, vo.LuckItemB, true, itemBRubyImg, lblItemBOwned);

        }
    }


    private void Click()
    {
        tabPanel.CloseAll();
    }
    #endregion


    /// <summary>
    /// A wheel animation still running is reset first. Rotate adds to the current angle, so this
    /// relies on ResetData, ClickUpdate or Update having zeroed it; level 3 turns -135 degrees
    /// about z. The new luckValue is stored and the water is set to its ratio.
    /// </summary>
    public void PlayParticleAndWater(int level, int luckValue)
    {
        if (start == true)
        {
            start = false;
            panAni.transform.localEulerAngles = new Vector3(0, 0, 0);
            panAni.gameObject.SetActive(false);
        }
        start = true;
        panAni.transform.Rotate(new Vector3(0, 0, -level * 45));
        panAni.gameObject.SetActive(true);
        vo.luckValue = luckValue;
        water.SetHeight(((float)luckValue) / vo.totalLuckyValue, false);
    }

    /// <summary>
    /// Ends the wheel animation once particle1 has stopped, zeroing the angle and hiding the wheel.
    /// </summary>
    private void Update()
    {
        if (start == true && particle1.isStopped)
        {
            start = false;
            panAni.transform.localEulerAngles = new Vector3(0, 0, 0);
            panAni.gameObject.SetActive(false);
        }
    }

    private void SetPopupItems(UIPopupList popup, string i1, string i2, string i3)
    {
        popup.items.Clear();
        popup.items.Add(i1);
        popup.items.Add(i2);
        popup.items.Add(i3);
    }

    /// <summary>
    /// Parses the text after the first character, so "x10" gives 10. A bad, empty or null string is
    /// caught and logged, upgradeTimes keeps its old value, and the labels refresh either way.
    /// </summary>
    private void OnTimesChangeHandler(string item)
    {
        try
        {
            vo.upgradeTimes = System.Convert.ToInt32(item.Substring(1, item.Length - 1));
        }
        catch (Exception)
        {
            Debuger.LogError("TroopUpgradeUnlock::OnTimesChangeHander() - Bad Format of item upgrade time");
        }
        this.UpdateUpgradeItemAndGold();



        if (leftShow)
        {
            UpdateLuckyItemAShow();
        }
    }

    /// <summary>
    /// Hiding forces "x1" into upgradeTimes but leaves the popup's selection alone, so showing the
    /// popup again reapplies the choice it held.
    /// </summary>
    private void setTimesOptionVisible(bool visible)
    {
        timesOption.gameObject.SetActive(visible);
        if (visible)
        {
            OnTimesChangeHandler(timesOption.selection);
        }
        else
        {
            OnTimesChangeHandler("x1");
        }
    }

    /// <summary>
    /// The need is NeedQuantity * upgradeTimes: need 2 at x5 is 10. With 3 owned, the ruby cost is
    /// price * 7 and the red "3/10+" label shows. With 0 owned only the cost shows, centred. When
    /// enough is owned, owned/need shows without a ruby icon.
    /// </summary>
    private void UpdateLuckyItemAShow()
    {
        int sum = vo.LuckItemA.NeedQuantity * vo.upgradeTimes;
        if (vo.LuckItemA.Owned < sum)
        {
            itemARubyImg.gameObject.SetActive(true);

            Vector3 v = itemARubyImg.transform.localPosition;
            v.x = lblItemAProp.transform.localPosition.x;
            itemARubyImg.transform.localPosition = v;
            lblItemAOwned.text = "[ffe897]" + (vo.LuckItemA.item.price * (sum - vo.LuckItemA.Owned));

            v = lblItemAOwned.transform.localPosition;
            v.x = itemARubyImg.transform.localPosition.x + itemARubyImg.transform.localScale.x;
            lblItemAOwned.transform.localPosition = v;
            if (vo.LuckItemA.Owned > 0)
            {
                lblItemAProp.gameObject.SetActive(true);
                lblItemAProp.text = "[dc0001]" + vo.LuckItemA.Owned + "[dc0001]/" + sum + "+";
            }
            else
            {
                this.AlignLuckyLabel(70, lblItemAOwned, itemARubyImg, 2);
            }

        }
        else
        {
            itemARubyImg.gameObject.SetActive(false);
            lblItemAOwned.text = "[ffe897]" + vo.LuckItemA.Owned + "[f69137]/" + sum;
            lblItemAProp.gameObject.SetActive(false);
            this.AlignLuckyLabel(70, lblItemAOwned, itemARubyImg, 2);

        }
    }

    /// <summary>
    /// Refuses, returning false, when the item is short and not buyable, or when clicks are locked.
    /// An unselected item that is short shows its ruby cost, price * (need - owned). Otherwise
    /// owned/need shows, yellow and orange when enough and red when short. Here the need is not
    /// multiplied by upgradeTimes.
    /// </summary>
    private bool CanClickLuckyItem(int totalSize, BaseItem item, bool show, UISprite rubyImg, UILabel lblOwned)
    {
        if ((!item.item.buyable && item.Owned < item.NeedQuantity) || !canClick)
            return false;
        if (!show && item.Owned < item.NeedQuantity)
        {
            rubyImg.gameObject.SetActive(true);
            lblOwned.text = "[ffe897]" + (item.item.price * (item.NeedQuantity - item.Owned));
        }
        else
        {
            string co1, co2;
            co1 = co2 = "[dc0001]";
            if (item.Owned >= item.NeedQuantity)
            {
                co1 = "[ffe897]";
                co2 = "[f69137]";
            }
            rubyImg.gameObject.SetActive(false);
            lblOwned.text = co1 + item.Owned + co2 + "/" + item.NeedQuantity;

            if (item.item.name == vo.LuckItemA.item.name)
            {
                lblItemAProp.gameObject.SetActive(false);
            }
        }
        this.AlignLuckyLabel(totalSize, lblOwned, rubyImg, 2);
        return true;
    }


    /// <summary>
    /// Three cases decide the look: enough owned (yellow), short but buyable (red), or short and
    /// not buyable. In the last case the count is hidden and the icon and multiplier are greyed
    /// out.
    /// </summary>
    private void ProcessLuckyItem(BaseItem item, LoadTexture itemIco, UISprite rubyIco, UILabel lblMutil, UILabel lblOwned)
    {
        rubyIco.gameObject.SetActive(false);
        if (item.Owned >= item.NeedQuantity)
        {
            lblOwned.gameObject.SetActive(true);
            lblOwned.text = "[ffe897]" + item.Owned + "[f69137]/" + item.NeedQuantity;
            itemIco.spriteName = item.SmallIco;

            lblMutil.color = NGUITools.ParseColor(item.LblColor, 0);
            lblMutil.effectColor = NGUITools.ParseColor(item.LblOutLine, 0);
        }
        else if (item.item.buyable)
        {
            lblOwned.gameObject.SetActive(true);
            lblOwned.text = "[dc0001]" + item.Owned + "[dc0001]/" + item.NeedQuantity;
            itemIco.spriteName = item.SmallIco;

            lblMutil.color = NGUITools.ParseColor(item.LblColor, 0);
            lblMutil.effectColor = NGUITools.ParseColor(item.LblOutLine, 0);
        }
        else
        {
            lblOwned.gameObject.SetActive(false);
            itemIco.spriteName = ItemBUnSelectIco;

            lblMutil.color = NGUITools.ParseColor("969696", 0);
            lblMutil.effectColor = NGUITools.ParseColor("424242", 0);
        }
        if (item.item.name == vo.LuckItemA.item.name)
        {
            lblItemAProp.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Zeroes the wheel and clears any earlier selection and ruby cost, then fills them from the
    /// selected flag. Only item A's need is multiplied by upgradeTimes.
    /// </summary>
    private void ClickUpdate()
    {
        panAni.transform.localEulerAngles = new Vector3(0, 0, 0);

        vo.selectLuckItem = null;
        vo.NeedRuby = 0;
        if (leftShow)
        {
            vo.selectLuckItem = vo.LuckItemA.item.name;
            setNeedRuby(vo.LuckItemA, vo.LuckItemA.NeedQuantity * vo.upgradeTimes);
        }
        if (midShow)
        {
            vo.selectLuckItem = vo.LuckItemB.item.name;
            setNeedRuby(vo.LuckItemB, vo.LuckItemB.NeedQuantity);
        }
        if (rightShow)
        {
            vo.selectLuckItem = vo.HitItem.item.name;
            setNeedRuby(vo.HitItem, vo.HitItem.NeedQuantity);
        }

        OnClickUpgrade(this, new ListItem.ItemEventArgs(vo, 1));
    }

    /// <summary>
    /// Charges rubies only for the shortfall: price 50, sum 10, owned 7 gives 150. When enough is
    /// owned, NeedRuby stays at the 0 that ClickUpdate set.
    /// </summary>
    private void setNeedRuby(BaseItem item, int sum)
    {
        if (item.Owned < sum)
        {
            vo.NeedRuby = item.item.price * (sum - item.Owned);
        }
    }
}
