/*
 * A slot widget for one general with three display states: filled through SetData, empty through
 * ClearData and locked through LockData. Each state switches the select and unselect groups, the
 * icon, the title and canLock. Clicks are forwarded to ClickGeneralHandler with the slot itself,
 * and SetClickParam stores the data for an item popup.
 */
using UnityEngine;
using System;

public class AssistantGeneralSlot : MonoBehaviour
{

    public const string DEFAUlT_ICO = "icon_lock";
    public LoadTexture ico;
    public UISprite border;

    public UILabel lblLevel;

    public UILabel lblStar;

    public UISprite imgStar;

    [HideInInspector]
    public int id;

    private int index;
    public GeneralVO vo;

    public GameObject selectGroup;
    public GameObject unSelectGroup;
    public GameObject imgGroup;

    public UILabel lblTitle;

    public Action<AssistantGeneralSlot> ClickGeneralHandler;

    public ItemPopuMediator.RequestData requestData;

    public bool canLock = true;

    private void Awake()
    {
        lblTitle.text = PrivetorUtilities.DI18n.T("dialogs.general.list.marching");
    }
    /// <summary>
    /// Shows the star count and star image only when merged_times is above 0. Border alpha is left
    /// as it was, and isshow controls only the title.
    /// </summary>
    public void SetData(GeneralVO vo, bool isshow = false)
    {
        this.vo = vo;
        ico.spriteName = this.vo.icon;
        lblLevel.text = vo.level.ToString();
        lblStar.text = vo.merged_times.ToString();
        selectGroup.gameObject.SetActive(true);
        unSelectGroup.gameObject.SetActive(false);
        lblStar.gameObject.SetActive((this.vo.merged_times > 0));
        imgStar.gameObject.SetActive((this.vo.merged_times > 0));
        canLock = false;
        lblTitle.gameObject.SetActive(isshow);
        ShowImgLayer(true);
    }

    /// <summary>
    /// 是否显示覆盖层
    /// </summary>
    /// <param name="show"></param>
    public void ShowImgLayer(bool show)
    {
        imgGroup.SetActive(show);
    }

    public GeneralVO GeneralVO
    {
        get { return vo; }
    }

    /// <summary>
    /// Shows the unselect group with the lock icon and a dim border of 0.27. The image overlay is
    /// not touched, so it keeps the state set by the last SetData or LockData.
    /// </summary>
    public void ClearData()
    {
        vo = null;
        ico.spriteName = DEFAUlT_ICO;
        selectGroup.gameObject.SetActive(false);
        unSelectGroup.gameObject.SetActive(true);
        lblTitle.gameObject.SetActive(false);
        border.alpha = 0.27f;
        canLock = false;
    }

    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }

    /// <summary>
    /// Differs from ClearData by keeping the select group visible, hiding the overlay and setting
    /// canLock to true.
    /// </summary>
    public void LockData()
    {
        vo = null;
        ico.spriteName = DEFAUlT_ICO;
        selectGroup.gameObject.SetActive(true);
        unSelectGroup.gameObject.SetActive(false);
        lblTitle.gameObject.SetActive(false);
        border.alpha = 0.27f;
        ShowImgLayer(false);
        canLock = true;
    }

    /// <summary>
    /// Has no null check, so ClickGeneralHandler must be assigned before the slot can be clicked.
    /// </summary>
    void ClickGeneral()
    {
        ClickGeneralHandler(this);
    }

    /// <summary>
    /// Builds a new RequestData on each call, replacing the previous one, from the given bounds,
    /// item, layout transform and claim action.
    /// </summary>
    public void SetClickParam(Bounds bound, ItemPopuPanel.ItemVO item, Transform layoutTransform, Action onClaim)
    {
        requestData = new ItemPopuMediator.RequestData();
        requestData.bound = bound;
        requestData.item = item;
        requestData.layoutTrans = layoutTransform;
        requestData.onClaim = onClaim;
    }
}
