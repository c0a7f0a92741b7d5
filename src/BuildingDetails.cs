/*
 * A building detail page built on NGUI: description, thumbnail, next-level text, requirements
 * table, construction timer and action buttons. In play mode, Awake attaches a UIButtonMessage to
 * each button that calls a private handler on this object, and each handler raises the matching
 * public event. Controller code therefore subscribes to events and sets properties instead of
 * touching widgets. The requirements table is cloned from its assigned prefab and placed under the
 * draggable panel. Whenever the table's data or visibility changes, the destroy and more-info
 * buttons are moved relative to it and the ScrollView bounds are recomputed.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class BuildingDetails : UIPanel, IUIPage
{
    /// <summary>
    /// Vertical gap between the bottom of the requirements table and the buttons placed under it.
    /// </summary>
    private const float REQUIREMENTS_TABLE_BOTTOM_MARGIN = 10f;

    public event EventHandler DestroyButtonPressed;
    public event EventHandler InstantButtonPressed;
    public event EventHandler DonateButtonPressed;
    public event EventHandler ConstructButtonPressed;
    public event EventHandler SpeedupConstructionButtonPressed;
    public event EventHandler MoreInfoButtonPressed;
    public event EventHandler DisplayDescriptionPressed;
    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    /// <summary>
    /// Holds the prefab until Awake, then is replaced by the instantiated clone.
    /// </summary>
    public RequirementsTable RequirementsTable;

    public UILabel DescriptionLabel;
    public LoadTexture Thumbnail;
    public UILabel NextLevelLabel;
    public UILabel NextLevelDescriptionLabel;

    public GameObject ConstructButton;
    public GameObject DestroyButton;
    public GameObject MoreInfoButton;

    public GameObject InstantUpgradePanel;
    public UIImageButton InstantUpgradeButton;
    public UILabel InstantUpgradeLabel;
    public UILabel InstantUpgradeButtonLabel;

    public GameObject DonateButton;

    public UITimer JobTimer;
    public UILabel ConstructionImpossibleLabel;  // 造不可原因
    public UILabel ConstructionResourceImpossibleLabel;  // 造資源不夠
    public UIImageButton SpeedupConstructionButton;

    public GameObject exp;
    public UILabel expLabel;
    public UILabel expCount;

    public UIDraggablePanel draggablePanel;

    /// <summary>
    /// When true, OnAdded returns at once and the clip range set on the draggable panel stays as it
    /// is.
    /// </summary>
    [HideInInspector]
    public bool bSkipOnAdded = false;

    public GameObject DisplayDescButton;

    /// <summary>
    /// All wiring runs only in play mode, so editor-time calls neither add UIButtonMessage
    /// components nor clone the table. InitSpeedupConstructionButton also applies the non-free
    /// speed-up label.
    /// </summary>
    public virtual void Awake()
    {
        if (UnityEngine.Application.isPlaying)
        {
            InitDestroyButton();
            InitConstructButton();
            InitSpeedupConstructionButton();
            InitInstantButton();
            InitRequirementTable();
            InitMoreInfoButton();
            InitDonateButton();
            InitDisplayDescButton();
        }
    }

    public virtual void OnAdded()
    {
        if (bSkipOnAdded) return;

        // The clip range is NGUI's centre x, centre y, width and height. Both variants put the top
        // edge at y = 0: -415 + 830/2 = 0 and -385 + 770/2 = 0. Under a TabPanel the bottom edge
        // sits at -770 instead of -830.
        if (transform.parent.parent == null)
        {
            draggablePanel.GetComponentInChildren<UIPanel>().clipRange = new UnityEngine.Vector4(320, -865 + 450, 640, 830);
        }
        else
        {
            var tabpanel = transform.parent.parent.GetComponent<TabPanel>();
            if (tabpanel != null)
                draggablePanel.GetComponentInChildren<UIPanel>().clipRange = new UnityEngine.Vector4(320, -785 + 400, 640, 770);
            else
                draggablePanel.GetComponentInChildren<UIPanel>().clipRange = new UnityEngine.Vector4(320, -865 + 450, 640, 830);
        }
    }

    public bool RequirementsTableVisible
    {
        // Uses activeInHierarchy, so the getter reads false while any ancestor is inactive, even
        // after the setter has activated the table itself.
        get { return RequirementsTable.gameObject.activeInHierarchy; }
        set
        {
            // Work happens only on a real change, and both dependent buttons are then moved to
            // follow the table.
            if (RequirementsTable.gameObject.activeInHierarchy != value)
            {
                RequirementsTable.gameObject.SetActive(value);
                UpdateDestroyButtonPosition();
                UpdateMoreInfoButtonPosition();
            }
        }
    }

    private void UpdateDestroyButtonPosition()
    {
        if (DestroyButton == null)
            return;

        var destroyButtonTransform = DestroyButton.transform;
        var localPosition = destroyButtonTransform.localPosition;
        // Table bounds are measured in the button's parent space so they can be compared directly
        // with the button's local position.
        var requirementsTableBounds = NGUIMath.CalculateRelativeWidgetBounds(destroyButtonTransform.parent, RequirementsTable.transform, true);

        // With the table shown, the button sits just below it; a table min.y of -300 gives -310.
        // With the table hidden, the button moves up to the table's top edge and takes its place.
        localPosition.y = RequirementsTableVisible ? requirementsTableBounds.min.y - REQUIREMENTS_TABLE_BOTTOM_MARGIN : requirementsTableBounds.max.y;
        destroyButtonTransform.localPosition = localPosition;

        // Refreshes the scroll extents so the moved button remains reachable by scrolling.
        GetComponent<ScrollView>().UpdateBounds();
    }

    private void UpdateMoreInfoButtonPosition()
    {
        if (MoreInfoButton == null)
            return;

        var moreInfoButtonTransform = MoreInfoButton.transform;
        var localPosition = moreInfoButtonTransform.localPosition;
        var requirementsTableBounds = NGUIMath.CalculateRelativeWidgetBounds(moreInfoButtonTransform.parent, RequirementsTable.transform, true);

        // With no destroy button, the more-info button is centred on the table; bounds from 0 to
        // 600 give x = 300. Otherwise it lines up with the construct button's x.
        if (!HasDestroyButton)
            localPosition.x = (requirementsTableBounds.max.x + requirementsTableBounds.min.x) * 0.5f;
        else
            localPosition.x = ConstructButton.transform.localPosition.x;

        localPosition.y = RequirementsTableVisible ? requirementsTableBounds.min.y - REQUIREMENTS_TABLE_BOTTOM_MARGIN : requirementsTableBounds.max.y;
        moreInfoButtonTransform.localPosition = localPosition;

        GetComponent<ScrollView>().UpdateBounds();
    }

    public bool ExpShow{
        set{
            exp.SetActive(value);
        }
    }

    /// <summary>
    /// Invoke calls the method by its name string after 0.2 seconds, so the name must match the
    /// method below.
    /// </summary>
    public void ShowGuidacneTaskYield(){
        Invoke("ShowGuidacneTask",0.2f);
    }
    
    void ShowGuidacneTask(){
        // One-shot: the global flag is cleared after the notification is sent, so guidance appears
        // once each time the flag is set.
        if(Utils.WhesherTaskGuidance){
            TaskGuidanceVO notifyVO = new TaskGuidanceVO();
            // The guidance dialog is given the construct button as the object to point at.
            notifyVO.goTarget = ConstructButton;
            notifyVO.whetherNgui = true;
            ApplicationFacade.Instance.SendNotification("opendialog_guidance_task",notifyVO);
            Utils.WhesherTaskGuidance = false;
        }
    }
    
    public int ExpCount{
        set{
            // Shown with a leading plus sign; 25 becomes "+25".
            expCount.text = "+" + value.ToString();
        }
    }

    #region JobTimer
    public bool ConstructionTimerVisible { get { return JobTimer.gameObject.activeInHierarchy; } set { JobTimer.gameObject.SetActive(value); } }
    #endregion JobTimer

    /// <summary>
    /// The timer's time is truncated to a whole number on read.
    /// </summary>
    public int ConstructionTime { get { return (int)JobTimer.Time; } set { JobTimer.Time = value; } }

    public virtual string Description { get { return DescriptionLabel.text; } set { DescriptionLabel.text = value; } }
    /// <summary>
    /// The thumbnail is optional: without one, the getter returns an empty string and the setter
    /// does nothing.
    /// </summary>
    public string ThumbnailName { get { return Thumbnail != null ? Thumbnail.spriteName : string.Empty; } set { if (Thumbnail != null) Thumbnail.spriteName = value;} }
    public string NextLevel { get { return NextLevelLabel.text; } set { NextLevelLabel.text = value; } }
    public string NextLevelDescription { get { return NextLevelDescriptionLabel.text; } set { NextLevelDescriptionLabel.text = value; } }

    public bool HasDestroyButton
    {
        // Reads false when no destroy button is assigned.
        get { return DestroyButton !=null?DestroyButton.gameObject.activeInHierarchy:false; }
        set {
            if(DestroyButton!=null)
                DestroyButton.gameObject.SetActive(value);
            // Scroll bounds are refreshed even when no destroy button exists.
            this.GetComponent<ScrollView>().UpdateBounds();
        }
    }

    private void InitDestroyButton()
    {
        DestroyButton.GetComponentInChildren<UILabel>().text = DI18n.T("common.destroy");

        // UIButtonMessage calls its target by method name, so renaming the private handler
        // silently breaks the button.
        var destroyButtonMessage = DestroyButton.gameObject.AddComponent<UIButtonMessage>();
        destroyButtonMessage.target = gameObject;
        destroyButtonMessage.functionName = "OnDestroyButtonPressed";
    }

    private void OnDestroyButtonPressed()
    {
        if (DestroyButtonPressed != null)
            DestroyButtonPressed(this, EventArgs.Empty);
    }

    protected void InitInstantButton()
    {
        var instantButtonMessage = InstantUpgradeButton.gameObject.AddComponent<UIButtonMessage>();
        instantButtonMessage.target = gameObject;
        instantButtonMessage.functionName = "OnInstantButtonPressed";
    }

    protected virtual void InitRequirementTable()
    {
        // Replaces the prefab reference with a clone, so calling this again would clone the
        // existing clone.
        RequirementsTable = Instantiate(RequirementsTable) as RequirementsTable;
        RequirementsTable.transform.parent = draggablePanel.transform;
        // Fixed spot inside the draggable panel, below the upper content of the page.
        RequirementsTable.transform.localPosition = new UnityEngine.Vector3(23, -465, 0);
    }

    /// <summary>
    /// City and player variant; the "build" context string is passed through to the table. Both
    /// buttons are repositioned afterwards because the table's size may have changed.
    /// </summary>
    public void SetRequirementsTableData(RequirementsVO requirementsVO, CityDetail cityVO, PlayerVO playerVO, bool showResourceOnly = false)
    {
        RequirementsTable.SetData(requirementsVO, cityVO, playerVO, showResourceOnly,"build");
        UpdateDestroyButtonPosition();
        UpdateMoreInfoButtonPosition();
    }

    /// <summary>
    /// Alliance variant; it repositions the same buttons after the table content changes.
    /// </summary>
    public void SetRequirementsTableData(RequirementsVO requirementsVO, AllianceBaseInfoVO alliancebaseVO, bool showResourceOnly = false)
    {
        RequirementsTable.SetData(requirementsVO, alliancebaseVO, showResourceOnly);
        UpdateDestroyButtonPosition();
        UpdateMoreInfoButtonPosition();
    }

    private void OnInstantButtonPressed()
    {
        if (InstantButtonPressed != null)
            InstantButtonPressed(this, EventArgs.Empty);
    }

    public bool HasInstantPanel
    {
        get { return InstantUpgradePanel.gameObject.activeInHierarchy; }
        set { InstantUpgradePanel.gameObject.SetActive(value); }
    }

    public int InstantNeedRubyCount
    {
        set
        {
            // The value is only turned into text; no currency symbol or separators are added.
            var rubyText = string.Format("{0}", value);
            InstantUpgradeLabel.text = rubyText;           
        }
    }

    public string ConstructButtonLabel { 
        get { return ConstructButton.GetComponentInChildren<UILabel>().text; } 
        set {
            // The setter writes to the child named "Label". Passing null hides the whole construct
            // button, and any other value shows it.
            ConstructButton.transform.FindChild ("Label").GetComponent<UILabel>().text = value;
            ConstructButton.gameObject.SetActive (value != null);
        }
    }

    public string ConstructionImpossibleMessage
    {
        get
        {
            var currentMessage = ConstructionImpossibleLabel.text;
            // An empty label reads as null, and the setter stores null as an empty string, so null
            // survives a round trip.
            return currentMessage != string.Empty ? currentMessage : null;

        }
        set { ConstructionImpossibleLabel.text = value != null ? value : string.Empty; }
    }

    public string ConstructionResourceImpossibleMessage
    {
        get
        {
            var currentMessage = ConstructionResourceImpossibleLabel.text;
            return currentMessage != string.Empty ? currentMessage : null;

        }
        set { ConstructionResourceImpossibleLabel.text = value != null ? value : string.Empty; }
    }

    protected void InitConstructButton()
    {
        var constructButtonMessage = ConstructButton.gameObject.AddComponent<UIButtonMessage>();
        constructButtonMessage.target = gameObject;
        constructButtonMessage.functionName = "OnConstructButtonPressed";
    }

    protected void InitDonateButton()
    {
        var donateButtonMessage = DonateButton.gameObject.AddComponent<UIButtonMessage>();
        donateButtonMessage.target = gameObject;
        // The name string must match the handler's spelling exactly for the call to reach it.
        donateButtonMessage.functionName = "OnDoanteButtonPressed";
    }

    private void OnDoanteButtonPressed()
    {
        if (DonateButtonPressed != null)
            DonateButtonPressed(this, EventArgs.Empty);
    }

    private void OnConstructButtonPressed()
    {
        if (ConstructButtonPressed != null)
            ConstructButtonPressed(this, EventArgs.Empty);
    }



    public bool HasSpeedupConstructionButton
    {
        get { return SpeedupConstructionButton.gameObject.activeInHierarchy; }
        set { SpeedupConstructionButton.gameObject.SetActive(value); }
    }
    public bool HasConstructionButton {
        get { return ConstructButton.gameObject.activeInHierarchy; }
        set{ ConstructButton.gameObject.SetActive(value); }
    }

    public bool HasDonateButton{
        get {return DonateButton.gameObject.activeInHierarchy;}
        set {DonateButton.gameObject.SetActive(value);}
    }

    /// <summary>
    /// Enables or disables input on the button without hiding it.
    /// </summary>
    public bool EnableConstructionButton { set { ConstructButton.GetComponent<UIImageButton>().isEnabled = value; } }

    protected void InitSpeedupConstructionButton()
    {
        var speedupConstructionButtonMessage = SpeedupConstructionButton.gameObject.AddComponent<UIButtonMessage>();
        speedupConstructionButtonMessage.target = gameObject;
        speedupConstructionButtonMessage.functionName = "OnSpeedupConstructionButtonPressed";
        UpdateSpeedUpLabel(false);
    }

    private void OnSpeedupConstructionButtonPressed()
    {
        if (SpeedupConstructionButtonPressed != null)
            SpeedupConstructionButtonPressed(this, EventArgs.Empty);
    }

    public void UpdateSpeedUpLabel(bool isFree)
    {
        // Calls made while the button is inactive leave its label and sprites unchanged.
        if (!SpeedupConstructionButton.gameObject.activeInHierarchy)
            return;
        string speedup = isFree ? DI18n.T("common.freespeedup") : DI18n.T("common.speedup");
        SpeedupConstructionButton.GetComponentInChildren<UILabel>().text = speedup;

        if (isFree)
        {
            // Sprites are swapped only when the cyan set is not already applied. The off/on toggle
            // then makes the button re-apply its sprites so the new look appears.
            if (SpeedupConstructionButton.normalSprite != "button_cyan_normal")
            {
                SpeedupConstructionButton.normalSprite = "button_cyan_normal";
                SpeedupConstructionButton.hoverSprite = "button_cyan_normal";
                SpeedupConstructionButton.pressedSprite = "button_cyan_down";
                SpeedupConstructionButton.gameObject.SetActive(false);
                SpeedupConstructionButton.gameObject.SetActive(true);
            }
        }
        else
        {
            // Blue set for the paid speed-up, handled the same way as the cyan branch.
            if (SpeedupConstructionButton.normalSprite != "button_blue_normal")
            {
                SpeedupConstructionButton.normalSprite = "button_blue_normal";
                SpeedupConstructionButton.hoverSprite = "button_blue_normal";
                SpeedupConstructionButton.pressedSprite = "button_blue_down";
                SpeedupConstructionButton.gameObject.SetActive(false);
                SpeedupConstructionButton.gameObject.SetActive(true);
            }
        }
    }
    

    protected void InitMoreInfoButton()
    {
        MoreInfoButton.GetComponentInChildren<UILabel>().text = DI18n.T("common.moreinformation");

        var moreInfoButtonMessage = MoreInfoButton.gameObject.AddComponent<UIButtonMessage>();
        moreInfoButtonMessage.target = gameObject;
        moreInfoButtonMessage.functionName = "OnMoreInfoButtonPressed";
        // The experience caption is localised here along with the more-info label.
        expLabel.text = DI18n.T("common.exp");
    }

    private void OnMoreInfoButtonPressed()
    {
        if (MoreInfoButtonPressed != null)
            MoreInfoButtonPressed(this, EventArgs.Empty);
    }

    private void InitDisplayDescButton()
    {
        // Unlike the other buttons, an existing UIButtonMessage is reused rather than a second one
        // being added.
        UIButtonMessage msg = DisplayDescButton.gameObject.GetComponent<UIButtonMessage>();
        if (msg == null)
            msg = DisplayDescButton.gameObject.AddComponent<UIButtonMessage>();

        msg.target = gameObject;
        msg.functionName = "DisplayDescription";
    }

    public bool HasDisplayDescription { set { DisplayDescButton.SetActive(value); } }

    private void DisplayDescription()
    {
        if (DisplayDescriptionPressed != null)
            DisplayDescriptionPressed(this, EventArgs.Empty);
    }

    /// <summary>
    /// Untyped payload supplied by the page's caller.
    /// </summary>
    object data;

    public object Data
    {
        get { return data; }
        set { data = value; }
    }

    public BuildingVO BuildingRequest
    {
        // Returns null when the payload is missing or is not a BuildingVO.
        get { return data as BuildingVO; }
    }

    #region IUIPage implementation

    /// <summary>
    /// The IUIPage members do nothing here, and no opening or closing event is raised from them.
    /// </summary>
    public void Open()
    {
    }

    public void Close()
    {
    }

    #endregion
}
