/*
 * Sanctuary dialog page that, on Awake, instantiates four prefabs and registers them on the tab
 * panel as pages 0 to 3: building details, troops, revival and exchange. OpenAt switches to a page
 * by index, and the Data setter passes its value on to the building details page only.
 */
using System;
using UnityEngine;

public class SanctuaryDialog : MonoBehaviour, IUIPage
{
    public TabPanel tabPanel;
    private BuildingDetails buildingDetails;
    [HideInInspector]
    public SanctuaryTroops troops;
    [HideInInspector]
    public SanctuaryExchange exchange;
    public BuildingDetails buildingDetailsPrefab;
    public SanctuaryExchange exchangePrefab;
    public SanctuaryRevival revialPrefab;
    public SanctuaryTroops troopsPrefab;
    private object data;

    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    private void Awake()
    {
        buildingDetails = Instantiate(buildingDetailsPrefab) as BuildingDetails;
        troops = Instantiate(troopsPrefab) as SanctuaryTroops;
        var revial = Instantiate(revialPrefab.gameObject) as GameObject;
        exchange = Instantiate(exchangePrefab) as SanctuaryExchange;
        tabPanel.AddPageAt(0, "building", PrivetorUtilities.DI18n.T("dialogs.tab.detail"), buildingDetails.gameObject);
        tabPanel.AddPageAt(1, "troops", PrivetorUtilities.DI18n.T("sanctuary.necropolis.tab"), troops.gameObject);
        tabPanel.AddPageAt(2, "revial", PrivetorUtilities.DI18n.T("sanctuary.reviving.tab"), revial);
        tabPanel.AddPageAt(3, "exchange", PrivetorUtilities.DI18n.T("alliancebase.exchange.button"), exchange.gameObject);
    }

    public void OpenAt(int index) {
        // Indices 0 through 4 are passed to OpenPageAt; any other value is logged and ignored.
        if (index < 0 || index > 4) {
            Debuger.LogError("the index is error " + index);
            return;
        }

        this.tabPanel.OpenPageAt(index);
    }

    public object Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
            // Needs Awake to have run, since buildingDetails is created there.
            buildingDetails.Data = value;
        }
    }

    public void Open() { }

    public void Close() { }
}
