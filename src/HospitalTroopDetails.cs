/*
 * Shows one wounded troop type in the hospital and lets the player pick a count with a slider.
 * Each change recomputes the resource requirements, recovery time, ruby cost and button states.
 * SetData supplies the troop and whether a recovery job is running, and UpdatePlayerInfo supplies
 * the city and player; both then run UpdateData, which does nothing until troop data exists.
 * Button clicks reach local handlers through UIButtonMessage components. Those handlers send a
 * message upward carrying a HospitalTroopVO that describes the current selection.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class HospitalTroopDetails : BasicUIPage
{
    /// <summary>
    /// Vertical gap subtracted from the requirements table's lowest edge to place the dismiss
    /// button below it.
    /// </summary>
    const float REQUIREMENTS_TABLE_BOTTOM_MARGIN = 10f;
    public UIImageButton InstantRecoverButton;
    public UIImageButton DismissButton;
    public TroopUnitListItem TroopUnitListItem;
    public RequirementsTable RequirementsTable;

    PlayerVO player;
    CityDetail city;
    HospitalVO.HospitalTroopVO troopData;
    bool hasRecoveringJobInProgress;

    #region Monobehaviour functions

    public override void Awake()
    {
        base.Awake();

        // Skips button wiring and the slider subscription when Awake runs outside play mode, so
        // the editor adds no components.
        if (!Application.isPlaying)
        {
            return;
        }

        InitButtons();
        InitTroopUnitListItem();
    }

    public override void Open()
    {
        base.Open();
    }

    #endregion

    /* NOTE - 
     *  Since there is no controller for HospitalModal, I could not implement the events of relevant
     *  buttons using UIButtonMessages here (GameObject.SendMessage isn't accessible from a ScriptlessPage)
     *  so I used UIButtonMessages to call the UIImageButton's OnClick event handlers instead.
     *  The necessary functions for calling are defined below
     */
    void InitButtons()
    {
        InitButton(RecoverButton, "OnRecoverButtonClicked");
        InitButton(InstantRecoverButton, "OnInstantRecoverButtonClicked");
        InitButton(DismissButton, "OnDismissButtonClicked");
    }

    void InitButton(UIImageButton button, string functionName)
    {
        // Reuses a UIButtonMessage already on the button or adds one, then aims it at a handler on
        // this object by name. The names passed in must match the private click handlers below.
        UIButtonMessage buttonMessage = button.GetComponent<UIButtonMessage>();
        if (buttonMessage == null)
        {
            buttonMessage = button.gameObject.AddComponent<UIButtonMessage>();
        }

        buttonMessage.target = gameObject;
        buttonMessage.functionName = functionName;
    }


    void InitTroopUnitListItem()
    {
        // Subscribed once in Awake; every slider move recomputes requirements, time, cost and
        // buttons.
        TroopUnitListItem.sliderChange += (sender, e) => { UpdateData(); };
    }

    int NumSelectedUnits
    {
        get
        {
            return TroopUnitListItem.CurrentNum;
        }
    }

    public void UpdatePlayerInfo(CityDetail city, PlayerVO player)
    {
        this.city = city;
        this.player = player;
        UpdateData();

        // Solve the picture flicking on panel.UpdateScrollbars in PopupListNGUI::Show()
        GetComponentInChildren<ScrollView>().UpdateBounds();
    }

    void UpdateData()
    {
        // Before SetData, TroopManifest is null, and CurrentRequirements and TroopType would
        // dereference it, so this guard must come first.
        if(TroopManifest == null)
        {
            return;
        }

        RequirementsTable.SetData(CurrentRequirements, city, player, true);

        // Recovery time is computed for the selected count, not for the number available.
        int recoverTime = CityProxy.instance.Get_RecoverTroopsTime(TroopManifest, NumSelectedUnits);
        RecoverTimer.Time = recoverTime;
        UpdateRubiesCost();

        UpdateButtons();
    }

    void UpdateRubiesCost()
    {
        // A single-entry list holding the selected count and troop type, in the form
        // CalcRecoverableRubies takes.
        List<SelectedTroopsVO> troopsToRecover = new List<SelectedTroopsVO>()
        {
            new SelectedTroopsVO(0, NumSelectedUnits, TroopType)
        };
        int totalRubyCost = BattleReportVO.CalcRecoverableRubies(troopsToRecover);

        RubiesCostLabel.text = totalRubyCost.ToString();
    }

    void UpdateButtons()
    {
        bool hasSelectedUnits = NumSelectedUnits > 0;
        // Normal recovery also requires that no recovery job is running and that a bundle item is
        // offered for each resource the city lacks.
        RecoverButton.isEnabled = hasSelectedUnits && !HasRecoveringJobInProgress && CanBuyRecoverItem();
        // Instant recovery and dismissal only need a nonzero selection.
        InstantRecoverButton.isEnabled = hasSelectedUnits;
        DismissButton.isEnabled = hasSelectedUnits;

        UpdateDismissButtonPosition();
    }

    bool CanBuyRecoverItem() 
    {
        bool canBuyRecoverItem = true;  // when there's no requirement at all, returns true
        RequirementsVO requirement = CurrentRequirements;
        if (requirement != null)
        {
            foreach (string key in requirement.resources.Keys)
            {
                int required = requirement.resources[key];
                long owned = CityProxy.GetInstance().City.resources[key];
                // Items are searched only for resources the city lacks. For example, needing 500
                // of a resource while owning 300 triggers a search for a visible ResourceBundle
                // whose target is that key.
                if (required > owned)
                {
                    List<ItemManifestVO> recoverItemList = ItemsManifestProxy.itemsManifestVO.GetItemByShopTabKey(ItemType.resource);
                    recoverItemList = recoverItemList.FindAll(item => item.type == "Items::Types::ResourceBundle" && item.ext_args.target != null && item.ext_args.target == key && ItemsManifestProxy.itemsManifestVO.CheckVisible(item));

                    // A single short resource with no matching bundle makes the whole check false.
                    if (recoverItemList != null && recoverItemList.Count == 0)
                    {
                        canBuyRecoverItem = false;
                        break;
                    }
                }
            }
        }        
        return canBuyRecoverItem;
    }

    // Don't know why but seems the DismissButton isn't updated automatically 
    // after RequirementsTable's manually set the data so I do it manually now
    void UpdateDismissButtonPosition()
    {
        Transform dismissButtonTransform = DismissButton.transform;
        Bounds requirementsTableBounds = NGUIMath.CalculateRelativeWidgetBounds(dismissButtonTransform.parent, RequirementsTable.transform, true);
        Vector3 newDismissButtonPosition = dismissButtonTransform.localPosition;
        newDismissButtonPosition.y = requirementsTableBounds.min.y - REQUIREMENTS_TABLE_BOTTOM_MARGIN;
        dismissButtonTransform.localPosition = newDismissButtonPosition;
    }

    /// <summary>
    /// Built fresh on each read. NumAvailable holds the selected count, not the hospital total, so
    /// receivers get exactly what the player chose.
    /// </summary>
    HospitalVO.HospitalTroopVO CurrentSelection
    {
        get
        {
            HospitalVO.HospitalTroopVO selection = new HospitalVO.HospitalTroopVO()
            {
                Manifest = TroopManifest,
                NumAvailable = NumSelectedUnits,
                Requirements = CurrentRequirements
            };
            return selection;
        }
    }

    void TriggerButtonAction(string messageName)
    {
        // The named method is invoked on this object and its ancestors, so the receiver must
        // accept a HospitalTroopVO argument.
        SendMessageUpwards(messageName, CurrentSelection);
    }

    #region Button OnClick event handlers

    void OnRecoverButtonClicked()
    {
        TriggerButtonAction("HospitalTroopDetailsRecoverButtonClicked");
    }

    void OnInstantRecoverButtonClicked()
    {
        TriggerButtonAction("HospitalTroopDetailsInstantRecoverButtonClicked");
    }

    void OnDismissButtonClicked()
    {
        TriggerButtonAction("HospitalTroopDetailsDismissButtonClicked");
    }

    #endregion

    #region Public accessors

    public HospitalVO.HospitalTroopVO TroopData
    {
        get { return troopData; }
    }

    public bool HasRecoveringJobInProgress
    {
        get { return hasRecoveringJobInProgress; }
    }

    public void SetData(HospitalVO.HospitalTroopVO troopData, bool hasRecoveringJobInProgress)
    {
        this.troopData = troopData;
        this.hasRecoveringJobInProgress = hasRecoveringJobInProgress;

        // Rebuilds the slider item's data from the available count with zero as the second value,
        // then recomputes everything for the new troop.
        TroopUnitListItem.Data = new SelectedTroopsVO(TroopData.NumAvailable, 0, TroopType);
        UpdateData();
    }

    public UIImageButton RecoverButton;

    public UITimer RecoverTimer;

    public UILabel RubiesCostLabel;

    #endregion

    #region Private accessors

    TroopManifestVO TroopManifest
    {
        get { return TroopData != null ? TroopData.Manifest : null; }
    }
    RequirementsVO CurrentRequirements{
        get{
            // At least one unit is used, so with nothing selected the table shows the cost of one
            // unit.
            int num = Mathf.Max(NumSelectedUnits, 1);
            // Copies the manifest's dictionary, so removing and scaling entries leaves the
            // manifest unchanged.
            var resources = new Dictionary<string,int>(TroopManifest.recoveryRequirementVO.resources);
            // Iterates a snapshot of the keys because the loop removes and overwrites entries,
            // which a live key enumerator would not allow.
            foreach(string resource in resources.Keys.ToArray()){
                if(resources[resource] == 0){
                    resources.Remove(resource);
                }else{
                    // Cost is ceil(base × multiplier × count × (1 − alliance rate)). For example,
                    // base 100, multiplier 0.5, 3 units and rate 0.2 give 120. Zero-cost resources
                    // are dropped so the table omits them.
                    resources[resource] = (int)Mathf.Ceil(resources[resource]*TroopManifest.recover_resource_multiplier*num*(1-AllianceBaseProxy.Instance.GetAllianceHospitalResourceRate()));
                }
            }
            return new RequirementsVO
            {
                resources = resources
            };
        }
    }

    string TroopType
    {
        get { return TroopManifest.type; }
    }

    #endregion
}
