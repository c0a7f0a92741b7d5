/*
 * Runs the screen where two generals are merged. Awake builds two slots, a detail panel and a
 * skill panel from templates, and links the animation's completion back to this page. Button
 * presses and page opening go out through the handler delegates, while callers push state back in
 * through SetState, UpdateData, SetGeneral and SetBaseSlotSelected. StartMerge shows a mask,
 * tweens the scroll panel to y=0, then plays the animation and an effect. When the animation
 * finishes, the mask is hidden and mergeOver fires. Open and Close toggle bOpened, which
 * SetGeneral checks before filling a slot.
 */
using System;
using System.Collections;
using UnityEngine;
using PrivetorUtilities;

/**
 * 合将界面
 */
public class MergeGeneralPage : MonoBehaviour, IUIPage
{
    const int MAX_SKILL_COUNT = 3;

    public UILabel title;
    public UILabel desc;

    public UILabel exp;
    public UILabel nextLevelExp;
    public UISlider currExpProgress;
    public UILabel currLevel;
    public UILabel currMaxLevel;
    public UILabel nextLevel;
    public UILabel nextMaxLevel;

    public UILabel currPower;
    public UILabel nextPower;

    public UILabel mergeBtnLbl;
    public UIImageButton mergeButton;

    public GameObject selected;
    public GameObject unselected;

    public GameObject slotTemplate;
    public MergeGeneralSlot baseSlot;
    public MergeGeneralSlot otherSlot;

    public GameObject baseSlotRoot;
    public GameObject otherSlotRoot;

    public MergeGeneralAni mergeGeneralAni;
    public GameObject mergeMask;

    /// <summary>
    /// Expected as the page's Data. Open casts with "as", so Data of any other type reaches
    /// openHandler as null.
    /// </summary>
    public class OpenRequest {
        public bool clear = false;              //进入选择界面前清空选择信息
        public GeneralVO general;              //已经选择的武将
    }

    UpgradeAndMergeDetail upgradeAndMergeDetail;
    public GameObject detailRoot;
    public GameObject upgradeAndMergeDetailTemplate;

    SkillDetails skillDetails;
    public GameObject skillRoot;
    public GameObject skillDetailTemplate;

    ScrollView scrollView;

    public System.Action backHandler;                       //返回按钮点击处理
    public System.Action clearHandler;                      //清空选择按钮点击处理
    public System.Action mergeHandler;                      //合将按钮点击处理
    public System.Action<OpenRequest> openHandler;          //打开界面处理
    public System.Action mergeOver;                         //合将动画播放完成处理

    void Awake()
    {
        baseSlot = NGUITools.AddChild(baseSlotRoot, slotTemplate).GetComponent<MergeGeneralSlot>();
        // The two slots sit at different depths (z -1 and 1) under their roots, and both stay
        // hidden until Open or SetGeneral activates them.
        baseSlot.transform.localPosition = new Vector3(0, 0, -1);
        baseSlot.gameObject.SetActive(false);
        otherSlot = NGUITools.AddChild(otherSlotRoot, slotTemplate).GetComponent<MergeGeneralSlot>();
        otherSlot.transform.localPosition = new Vector3(0, 0, 1);
        otherSlot.gameObject.SetActive(false);

        upgradeAndMergeDetail = NGUITools.AddChild(detailRoot, upgradeAndMergeDetailTemplate).GetComponent<UpgradeAndMergeDetail>();
        upgradeAndMergeDetail.transform.localPosition = Vector3.zero;

        skillDetails = NGUITools.AddChild(skillRoot, skillDetailTemplate).GetComponent<SkillDetails>();
        skillDetails.transform.localPosition = Vector3.zero;

        scrollView = GetComponent<ScrollView>();

        // When the animation reports the end of play, the input mask is removed and mergeOver is
        // raised.
        mergeGeneralAni.playOver = PlayMergeAnimationOver;
    }

    //返回按钮
    public void Back()
    {
        // The page is left through backHandler first, and only then is the selection cleared.
        if (backHandler != null) backHandler();           //直接返回
        if (clearHandler != null) clearHandler();         //清空选择
    }

    //合将按钮
    void OnMerge()
    {
        if (mergeHandler != null) mergeHandler();
    }

    void OnMovingUpdateV(float v)
    {
        // iTween passes an absolute y, but MoveRelative takes a delta, so the current y is
        // subtracted. For example, with the panel at 300 and v=250, the panel moves by -50.
        Vector3 offset = new Vector3(0, v - scrollView.dragPanel.transform.localPosition.y, 0);
        scrollView.dragPanel.MoveRelative(offset);
    }

    //文本初始化
    public void Init()
    {
        title.text = DI18n.T("dialogs.general.merge.title");
        desc.text = DI18n.T("dialogs.general.merge.base-general");
        mergeBtnLbl.text = DI18n.T("dialogs.general.merge.domerge");
    }

    //设置选中状况
    public void SetState(bool bothSelected)
    {
        // The merge button and the "selected" group are shown only when both slots are filled, and
        // the "unselected" group is shown otherwise.
        mergeButton.isEnabled = bothSelected;
        selected.SetActive(bothSelected);
        unselected.SetActive(!bothSelected);
    }

    //根据合将预期数据更新界面
    public void UpdateData(bool couldMerge, GeneralProxy.UpgradeExpect upgradeExpect)
    {
        // The mask and the animation pose are reset on every call. When couldMerge is false, the
        // labels and panel positions from the previous update are left untouched.
        mergeMask.SetActive(false);
        mergeGeneralAni.Reset();

        SetState(couldMerge);
        if (couldMerge)
        {
            // [00FF00]…[-] is NGUI colour markup that shows the source exp in green.
            exp.text = DI18n.T("dialogs.general.com.exp") + ": [00FF00]" + upgradeExpect.sourceExp + "[-]";

            //详细信息
            float height = upgradeAndMergeDetail.UpdateData(upgradeExpect);

            //技能信息
            skillDetails.UpdateContent(upgradeExpect, true, false);

            //位置调整
            Vector3 detailPos = detailRoot.transform.localPosition;
            // The skill root's y becomes the detail root's y minus (height - 40). For example,
            // with the detail root at 0 and a height of 200, the skill panel lands at -160.
            detailPos.y -= (height - 40);
            Vector3 skillPos = skillRoot.transform.localPosition;
            skillPos.y = detailPos.y;
            skillRoot.transform.localPosition = skillPos;

            // Bounds are recomputed after the repositioning so the scroll limits cover the new
            // layout.
            scrollView.UpdateBounds();
        }
    }

    //设置slot信息
    public void SetGeneral(MergeGeneralSlot slot, GeneralVO general)
    {
        // A closed page ignores slot updates, so a slot is never shown while hidden. Passing -1
        // makes the slot colour the name by the general's own quality.
        if (!bOpened) return;

        slot.gameObject.SetActive(true);
        slot.UpdateData(general, -1);
    }

    public void SetBaseSlotSelected(bool selected)
    {
        // The material slot can be clicked, and its alpha tween runs, only after a base general is
        // chosen. The prompt text switches to match.
        otherSlot.collider.enabled = selected;
        otherSlot.tweenAlpha.enabled = selected;
        if (selected)
        {
            desc.text = DI18n.T("dialogs.general.merge.material-general");
        }
        else
        {
            desc.text = DI18n.T("dialogs.general.merge.base-general");
        }
    }

    public void StartMerge()
    {
        mergeMask.SetActive(true);

        //移动界面
        Hashtable args = new Hashtable();
        // The panel's y is tweened from where it is to 0 over 0.5 s. iTween sends OnMovingUpdateV
        // each step and PlayMergeAnimation at the end, as messages to this GameObject.
        args.Add("from", scrollView.dragPanel.transform.localPosition.y);
        args.Add("to", 0f);
        args.Add("time", 0.5f);
        args.Add("easetype", iTween.EaseType.easeInOutBack);
        args.Add("onupdate", "OnMovingUpdateV");
        args.Add("oncomplete", "PlayMergeAnimation");

        iTween.ValueTo(base.gameObject, args);
    }

    void PlayMergeAnimation()
    {
        mergeGeneralAni.Play();
        GeneralDialog.PlaySound("general_merge");
        // The effect is loaded from Resources, placed under the animation object with an identity
        // transform, and destroyed after 3 seconds.
        GameObject go = Instantiate(Resources.Load("Effects/MergeGeneralEffect")) as GameObject;
        go.transform.parent = mergeGeneralAni.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;
        GameObject.Destroy(go, 3);
    }

    void PlayMergeAnimationOver()
    {
        mergeMask.SetActive(false);
        if (mergeOver != null) mergeOver();
    }

    #region IUIPage

    private object data;
    public object Data { get { return data; } set { data = value; } }

    bool bOpened = false;

    //页面开启
    public void Open()
    {
        bOpened = true;
        // openHandler runs only when Data was set before opening.
        if (data != null && openHandler != null) openHandler(data as OpenRequest);
        if (baseSlot != null) baseSlot.gameObject.SetActive(true);
        if (otherSlot != null) otherSlot.gameObject.SetActive(true);
    }

    //页面关闭
    public void Close()
    {
        bOpened = false;
        // Data is cleared so that a later Open without new Data skips openHandler.
        data = null;
        if (baseSlot != null) baseSlot.gameObject.SetActive(false);
        if (otherSlot != null) otherSlot.gameObject.SetActive(false);
    }

    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    #endregion
}
