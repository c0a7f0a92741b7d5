/*
 * Muster point dialog with two tabs, building details and deployment, each instantiated from a
 * prefab in Awake. Setting Data stores the value and forwards it to the details instance, so the
 * details page receives whatever the dialog is given.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class MusterPointDialog : MonoBehaviour, IUIPage
{
    public TabPanel tabPanel;
    public BuildingDetails buildingDetailPrefab;
    public DeploymentSwapPanel deploymentSwapPanelPrefab;
    public BuildingDetails buildingDetail;
    public DeploymentSwapPanel deploymentSwapPanel;

    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    private object data;

    private void Awake()
    {
        buildingDetail = Instantiate(buildingDetailPrefab) as BuildingDetails;
        deploymentSwapPanel = Instantiate(deploymentSwapPanelPrefab) as DeploymentSwapPanel;

        // The tab ids "BuildingDetail" and "Deployment" are paired with localized titles.
        tabPanel.AddPage("BuildingDetail", DI18n.T("dialogs.tab.detail"), buildingDetail.gameObject);
        tabPanel.AddPage("Deployment", DI18n.T("dialogs.tab.deployment"), deploymentSwapPanel.gameObject);
    }

    public BuildingDetails BuildingDetails { get { return buildingDetail; } }

    public object Data
    {
        get { return data; }
        set
        {
            data = value;
            buildingDetail.Data = value;
        }
    }

    public void Open()
    {
    }

    public void Close()
    {
    }
}
