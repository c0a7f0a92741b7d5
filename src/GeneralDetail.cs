/*
 * Shows one general's details as a page: name, quality, ID, merge count, level and experience bar,
 * nonzero attribute bonuses, absorbed XP and skills, plus back, upgrade and merge buttons. Awake
 * creates the slot, help and skill-detail children from templates. SetData or the Data setter
 * stores the general, and Open sets the button labels and calls UpdateData, which fills each label
 * pair through SetInfo and stacks the visible rows by coupleHeight. UpdateButton and UpdateSize
 * change the layout for callers that hide the upgrade and merge buttons or need a shorter view. An
 * upgrade or merge click passes the general to its handler and then runs the back handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GeneralDetail : MonoBehaviour, IUIPage
{
    /// <summary>
    /// Holds the values a caller supplies to open this page: the general, its earlier state,
    /// whether an upgrade succeeded, whether the upgrade and merge buttons show, and the two click
    /// handlers.
    /// </summary>
    public class OpenRequest
    {
        public bool hasUpgradeAndMerge;
        public bool upgradeSuccess;
        public GeneralVO general;
        public GeneralVO oldGeneral;
        public Action<GeneralVO> ClickUpgradeHandler;
        public Action<GeneralVO> ClickMergeHandler;
    }

    public UILabel generalName;
    public UILabel generalID;
    public UILabel quality;

    public UILabel mergeTime;
    public UILabel upgrade;
    public UILabel merge;

    public UISlider expProgress;

    public Transform level;
    public Transform maxLevel;
    public Transform nextLevelup;
    public Transform life;
    public Transform attack;
    public Transform defense;
    public Transform leadership;
    public Transform powerup;
    public Transform absorbedXP;

    MergeGeneralSlot slot;
    public GameObject slotRoot;
    public GameObject slotTemplate;

    SkillDetails skillDetails;
    public GameObject skillRoot;
    public GameObject skillDetailTemplate;

    public Transform btnBack;
    public UILabel lblBack;
    public Transform btnUpgrade;
    public UILabel lblUpgrade;
    public Transform btnMerge;
    public UILabel lblMerge;
    ScrollView scrollView;

    GeneralDetailHelp help;

    public GameObject helpRoot;
    public GameObject helpTemplate;

    public Action ClickBackHandler;
    public Action<GeneralVO> ClickUpgradeHandler;
    public Action<GeneralVO> ClickMergeHandler;

    /// <summary>
    /// The vertical step between stacked attribute rows in UpdateData.
    /// </summary>
    public float coupleHeight = 30.0f;
    /// <summary>
    /// The rows that are visible in the current layout, rebuilt on every UpdateData in display
    /// order.
    /// </summary>
    List<Transform> couples = new List<Transform>();

    GeneralVO general;

    /// <summary>
    /// Both are passed to SkillDetails so it can show the general's skills after an upgrade
    /// alongside its earlier state.
    /// </summary>
    bool upgradeSuccess;
    GeneralVO oldGeneral;

    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    /// <summary>
    /// The children are created once per page from their templates. The slot stays hidden until
    /// UpdateData fills it. The help overlay stays hidden until OnHelp shows it.
    /// </summary>
    void Awake()
    {
        // init 
        slot = NGUITools.AddChild(slotRoot, slotTemplate).GetComponent<MergeGeneralSlot>();
        slot.transform.localPosition = Vector3.zero;
        slot.gameObject.SetActive(false);

        help = NGUITools.AddChild(helpRoot, helpTemplate).GetComponent<GeneralDetailHelp>();
        help.gameObject.SetActive(false);

        skillDetails = NGUITools.AddChild(skillRoot, skillDetailTemplate).GetComponent<SkillDetails>();
        skillDetails.transform.localPosition = Vector3.zero;
        scrollView = GetComponent<ScrollView>();
    }

    /// <summary>
    /// Must run, or Data must be set, before Open, because Open renders only when a general is
    /// stored.
    /// </summary>
    public void SetData(GeneralVO ageneral, bool bUpgradeSuccess = false, GeneralVO orgGeneral = null)
    {
        upgradeSuccess = bUpgradeSuccess;
        general = ageneral;
        oldGeneral = orgGeneral;
    }

    void OnClickBack()
    {
        if (ClickBackHandler != null)
        {
            ClickBackHandler();
        }
    }

    /// <summary>
    /// The handler receives the current general. The back handler then runs, so choosing an action
    /// always leaves the page.
    /// </summary>
    void OnClickMerge()
    {
        if (ClickMergeHandler != null)
        {
            ClickMergeHandler(general);
        }

        OnClickBack();
    }

    void OnClickUpgrade()
    {
        if (ClickUpgradeHandler != null)
        {
            ClickUpgradeHandler(general);
        }

        OnClickBack();
    }

    #region IUIPage
    public object Data
    {
        get
        {
            return general;
        }
        set
        {
            general = value as GeneralVO;
        }
    }

    /// <summary>
    /// Init sets the button labels on every open. If no general is stored, for example after Close,
    /// the page is not refilled.
    /// </summary>
    public void Open()
    {
        Init();
        if (general != null)
            UpdateData(general);
    }

    /// <summary>
    /// Only the general is cleared; upgradeSuccess and oldGeneral keep their values until the next
    /// SetData.
    /// </summary>
    public void Close()
    {
        general = null;
    }
    #endregion

    void Init()
    {
        lblUpgrade.text = PrivetorUtilities.DI18n.T("dialogs.general.detail.upgrade");
        lblMerge.text = PrivetorUtilities.DI18n.T("dialogs.general.detail.merge");
    }

    public void UpdateData(GeneralVO general)
    {
        generalName.text = general.name;
        generalName.color = GeneralConsts.GetQualityColor(general.template.quality);
        quality.text = GeneralConsts.GetQualityName(general.template.quality);
        quality.color = GeneralConsts.GetQualityColor(general.template.quality);
        generalID.text = "ID: " + general.id;
        generalID.color = GeneralConsts.GetQualityColor(general.template.quality);

        // "[000000]" and "[-]" are NGUI colour tags that print the count in black. The merge
        // button is disabled only when merged_times exactly equals max_merge_times.
        mergeTime.text = PrivetorUtilities.DI18n.T("dialogs.general.detail.merge-time") + ": " + "[000000]" + general.merged_times + "/" + general.max_merge_times + "[-]";
        btnMerge.GetComponent<UIImageButton>().isEnabled = (general.merged_times != general.max_merge_times);

        slot.gameObject.SetActive(true);
        slot.UpdateData(general, -1);

        // attr
        help.transform.parent = transform.parent.parent;
        help.transform.localScale = Vector3.one;
        help.transform.localPosition = new Vector3(0, 0, -50);
        help.UpdateData(general);

        SetInfo(true, 10f, level, PrivetorUtilities.DI18n.T("common.level-abbreviation"), general.level.ToString());
        // The bar shows progress inside the current level. For example, with curr_levelup_xp 100,
        // next_levelup_xp 300 and xp 250, the span is 200, the bar is 150/200 = 0.75, and the
        // next-level label shows 50. A zero span gives a full bar instead of dividing by zero.
        if (general.level < general.max_level)
        {
            maxLevel.gameObject.SetActive(true);
            nextLevelup.gameObject.SetActive(true);
            level.FindChild("Max").gameObject.SetActive(false);

            SetInfo(false, 10f, maxLevel, PrivetorUtilities.DI18n.T("dialogs.general.com.maxlv"), general.max_level.ToString());
            long needToNextLv = general.next_levelup_xp - general.curr_levelup_xp;
            expProgress.sliderValue = (needToNextLv) == 0 ? 1 : (float)(general.xp - general.curr_levelup_xp) / needToNextLv;
            SetInfo(true, 10f, nextLevelup, PrivetorUtilities.DI18n.T("dialogs.general.com.nextlvexp") + ":", (general.next_levelup_xp - general.xp).ToString());
        }
        else // reach max level
        {
            maxLevel.gameObject.SetActive(false);
            nextLevelup.gameObject.SetActive(false);

            // At max level the "Max" label is placed 10 units past the end of the level value: the
            // value's x, plus 10, plus its scaled text width.
            Transform maxLabel = level.FindChild("Max");
            maxLabel.gameObject.SetActive(true);
            maxLabel.GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("common.max");
            Vector3 pos = maxLabel.localPosition;
            Transform t = level.FindChild("Value");
            pos.x = t.localPosition.x + 10;
            pos.x += t.localScale.x * t.GetComponent<UILabel>().relativeSize.x;
            maxLabel.localPosition = pos;

            expProgress.sliderValue = 1;
        }

        // without level
        Vector3 coupleOriginalPos = life.localPosition;
        float posY = coupleOriginalPos.y;
        couples.Clear();
        if (general.life != 0)
        {
            couples.Add(life);
            life.gameObject.SetActive(true);
            SetInfo(true, 10f, life, PrivetorUtilities.DI18n.T("dialogs.general.com.life") + ":", "+" + ((float)general.life / 10000.0f).ToString("P1"));
        }
        else
        {
            life.gameObject.SetActive(false);
        }

        if (general.attack != 0)
        {
            couples.Add(attack);
            attack.gameObject.SetActive(true);
            SetInfo(true, 10f, attack, PrivetorUtilities.DI18n.T("common.attack") + ":", "+" + ((float)general.attack / 10000.0f).ToString("P1"));
        }
        else
        {
            attack.gameObject.SetActive(false);
        }

        if (general.defense != 0)
        {
            couples.Add(defense);
            defense.gameObject.SetActive(true);
            SetInfo(true, 10f, defense, PrivetorUtilities.DI18n.T("dialogs.general.com.defense") + ":", "+" + ((float)general.defense / 10000.0f).ToString("P1"));
        }
        else
        {
            defense.gameObject.SetActive(false);
        }
        if (general.leadership != 0)
        {
            couples.Add(leadership);
            leadership.gameObject.SetActive(true);
            SetInfo(true, 10f, leadership, PrivetorUtilities.DI18n.T("dialogs.general.com.leadership") + ":", general.leadership.ToString());
        }
        else
        {
            leadership.gameObject.SetActive(false);
        }
        if (general.power != 0)
        {
            couples.Add(powerup);
            powerup.gameObject.SetActive(true);

            SetInfo(true, 10f, powerup, PrivetorUtilities.DI18n.T("dialogs.general.com.power") + ":", general.power.ToString());
        }
        else
        {
            powerup.gameObject.SetActive(false);
        }

        // Absorbed XP is always listed and always comes last.
        couples.Add(absorbedXP);
        SetInfo(true, 10f, absorbedXP, PrivetorUtilities.DI18n.T("dialogs.general.absorbedXP") + ":", general.exp_for_absorb.ToString());
        // Row i is placed at posY - i * coupleHeight. For example, with life hidden and only
        // attack shown, attack sits at posY and absorbed XP at posY - 30.
        for (int i = 0; i < couples.Count; i++)
        {
            coupleOriginalPos.y = -i * coupleHeight + posY;
            couples[i].localPosition = coupleOriginalPos;
        }

        // skill
        if (general.skills != null && general.skills.Count != 0)
        {
            skillRoot.SetActive(true);
            skillDetails.UpdateDetail(general, gameObject.GetComponentInChildren<UIDraggablePanel>(), false, upgradeSuccess, oldGeneral);
            scrollView.UpdateBounds();
        }
        else
        {
            skillRoot.SetActive(false);
        }
    }

    /// <summary>
    /// With left true, the value is placed just after the description: description x + text width ×
    /// scale + pitch. For example, a description at 0 with a relative width of 5 at scale 20 and a
    /// pitch of 10 puts the value at 110. With left false, the description is placed before the
    /// value by the same rule in reverse.
    /// </summary>
    void SetInfo(bool left, float pitch, Transform root, string desc, string value)
    {
        Transform transDesc = root.FindChild("Desc");
        Transform transValue = root.FindChild("Value");
        UILabel labelDesc = transDesc.GetComponent<UILabel>();
        labelDesc.text = desc;
        UILabel labelValue = transValue.GetComponent<UILabel>();
        labelValue.text = value;
        if (left)
        {
            // align left
            float x = transDesc.localPosition.x;
            x += labelDesc.relativeSize.x * transDesc.localScale.x + pitch;
            Vector3 pos = transValue.localPosition;
            pos.x = x;
            transValue.localPosition = pos;
        }
        else
        {
            // align right
            float x = transValue.localPosition.x;
            x -= labelValue.relativeSize.x * transValue.localScale.x + pitch;
            Vector3 pos = transDesc.localPosition;
            pos.x = x;
            transDesc.localPosition = pos;
        }
    }

    /// <summary>
    /// The back button moves from x 300 to x 120 to make room when the upgrade and merge buttons
    /// are shown.
    /// </summary>
    public void UpdateButton(bool hasUpgradeAndMerge)
    {
        if (hasUpgradeAndMerge)
        {
            btnUpgrade.gameObject.SetActive(true);
            btnMerge.gameObject.SetActive(true);
            btnBack.localPosition = new Vector3(120.0f, -690.0f, 0.0f);
        }
        else
        {
            btnUpgrade.gameObject.SetActive(false);
            btnMerge.gameObject.SetActive(false);
            btnBack.localPosition = new Vector3(300, -690.0f, 0.0f);
        }
    }

    /// <summary>
    /// Only true changes anything, and every call with true shifts the buttons and clip range
    /// again, so it should be called at most once. The collider becomes 460 high and centred at
    /// -230, so it spans from 0 to -460. The buttons move up 280 units. The clip range's centre
    /// rises by 140 and its height shrinks by 280, which keeps its bottom edge aligned with the
    /// raised buttons.
    /// </summary>
    public void UpdateSize(bool isSmall)
    {
        if (isSmall)
        {
            BoxCollider box = collider as BoxCollider;
            Vector3 size = box.size;
            size.y = 460;
            box.size = size;

            Vector3 center = box.center;
            center.y = -230;
            box.center = center;

            Vector3 offset = new Vector3(0, 280, 0);
            SetPosition(btnBack, offset);
            SetPosition(btnUpgrade, offset);
            SetPosition(btnMerge, offset);

            UIPanel p = scrollView.dragPanel.GetComponent<UIPanel>();
            Vector4 clipRange = p.clipRange;
            clipRange.y += offset.y / 2;
            clipRange.w -= offset.y;
            p.clipRange = clipRange;
        }
    }

    /// <summary>
    /// Moves a transform by the offset in local space.
    /// </summary>
    void SetPosition(Transform t, Vector3 offset)
    {
        Vector3 pos = t.localPosition;
        pos += offset;
        t.localPosition = pos;
    }

    void UpdateBounds()
    {
        scrollView.UpdateBounds();
    }

    /// <summary>
    /// Shows the help overlay that Awake created and UpdateData positioned.
    /// </summary>
    void OnHelp()
    {
        help.gameObject.SetActive(true);
    }
}
