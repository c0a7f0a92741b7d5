/*
 * Builds a tabbed troop dialog. Awake instantiates the building-detail and in-training prefabs and
 * registers them, together with the swap panel, as three tab pages with localized titles. Data
 * assigned to the dialog is kept and passed on to the building-detail page.
 */
using UnityEngine;
using PrivetorUtilities;

public class TroopDialog : MonoBehaviour, IUIPage
{
	public const string NAME = "troopDialog";

	public TabPanel tabPanel;

	public BuildingDetails buildingDetailPrefab;
	[HideInInspector]
	public TroopSwapPanel troopSwapPanel;
	public InTrainingList inTrainingListPrefab;

	[HideInInspector]
	private BuildingDetails buildingDetail;
	[HideInInspector]
	public InTrainingList inTrainingList;

	private object data;

	public event System.EventHandler OpeningComplete;

	public event System.EventHandler ClosingComplete;

	public event System.EventHandler GoBack;

	/// <summary>
	/// The copies made here, not the prefab fields, are the ones shown in the tabs and returned by
	/// BuildingDetails.
	/// </summary>
	private void Awake()
	{
		buildingDetail = Instantiate(buildingDetailPrefab) as BuildingDetails;
		inTrainingList = Instantiate(inTrainingListPrefab) as InTrainingList;

		tabPanel.AddPage("BuildingDetail", DI18n.T("dialogs.tab.detail"), buildingDetail.gameObject);
		tabPanel.AddPage("TroopSwapPanel", DI18n.T("dialogs.tab.troops"), troopSwapPanel.gameObject);
		tabPanel.AddPage("InTraining", DI18n.T("dialogs.tab.intraining"), inTrainingList.gameObject);
	}

	public BuildingDetails BuildingDetails
	{
		get { return buildingDetail; }
	}

	public object Data
	{
		get
		{
			return data;
		}
		// buildingDetail exists only after Awake, so Data must be assigned after Awake has run.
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
