/*
 * Hosts the alliance research dialog content as a tab panel. In play mode Awake creates a
 * BuildingDetails panel from its prefab and adds it as a details tab, with the conquest list
 * prefab as a research tab. The Data setter passes each value on to that details panel, so Data
 * must not be set before Awake has run. BuildingDetails fetches the component once and then
 * returns the cached copy. Open and Close do nothing.
 */
using System;
using UnityEngine;
using DI18n = PrivetorUtilities.DI18n;


public class AllianceResearchPanel : MonoBehaviour, IUIPage
{
    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;
    public TabPanel tabPanel;
    public GameObject researchSwapPanel;
 

    public BuildingDetails DetailsPrefab;
    public GameObject ConquestListPrefab;
    BuildingDetails DetailsPanel;
    GameObject ConquestsPanel;
    BuildingDetails buildingDetails;
    public BuildingDetails BuildingDetails
    {
        get
        {
            if (buildingDetails == null)
                buildingDetails = DetailsPanel.GetComponent<BuildingDetails>();
            return buildingDetails;
        }
    }
    object data;
    public object Data
    {
        get { return data; }
        set
        {
            data = value;
                DetailsPanel.GetComponent<BuildingDetails>().Data = value;
        }
    }
    void Awake()
    {
        // Outside play mode no panels are created, and DetailsPanel stays unset.
        if (!Application.isPlaying)
			return;
        DetailsPanel = Instantiate(DetailsPrefab) as BuildingDetails;
        tabPanel.AddPage ("FortressDetail", DI18n.T("common.details"), DetailsPanel.gameObject);
        // The prefab is passed to the tab panel as it is, not instantiated here.
        tabPanel.AddPage ("FortressConquest", DI18n.T("dialogs.tab.research"), ConquestListPrefab);
    }

    public void Open()
    {

    }

    public void Close()
    {

    }
}
