/*
 * In play mode, Awake clones three prefabs (a details panel, a store list and an exchange swap
 * panel) and registers each as a tab page. Setting Data passes the value on to the details panel's
 * BuildingDetails, so Data must be set after Awake. The BuildingDetails property returns that same
 * component and caches it.
 */
using System;
using UnityEngine;
using DI18n = PrivetorUtilities.DI18n;

/// <summary>
/// Alliance shop dialog with three tabs in this order: details, store and exchange.
/// </summary>
public class AllianceShopDialog : SliderSwapPanel, IUIPage
{
    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    public TabPanel TopTabPanel;

    public BuildingDetails DetailsPrefab;
    public AllianceShopListEx ConquestListPrefab;
    public AllianceShopSwapPanel gaprefab;
    /// <summary>
    /// These hold the clones made in Awake. The public prefab fields above are only templates and
    /// are never shown directly.
    /// </summary>
    BuildingDetails DetailsPanel;
    AllianceShopListEx ConquestsPanel;
    AllianceShopSwapPanel game;
    BuildingDetails buildingDetails;

    public BuildingDetails BuildingDetails
    {
        get
        {
            // The lookup runs on first read only. Before Awake, DetailsPanel is still null, so
            // reading this throws.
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
               // Throws if set before Awake has instantiated DetailsPanel.
               DetailsPanel.GetComponent<BuildingDetails>().Data = value;
        }
    }

    private void Awake()
    {
        // Instances are created only in play mode.
        if (!Application.isPlaying)
			return;
        DetailsPanel = Instantiate(DetailsPrefab) as BuildingDetails;
        ConquestsPanel = Instantiate(ConquestListPrefab) as AllianceShopListEx;
        game = Instantiate(gaprefab) as AllianceShopSwapPanel;
        TopTabPanel.AddPage("FortressDetail", DI18n.T("common.details"), DetailsPanel.gameObject);
        TopTabPanel.AddPage("FortressConquest", DI18n.T("dialogs.tab.store"), ConquestsPanel.gameObject);
        TopTabPanel.AddPage("Fortress", DI18n.T("dialogs.tab.exchange"), game.gameObject);
    }

    public void Open()
    {

	}

	public void Close()
	{

	}
}
