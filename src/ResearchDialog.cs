using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// The science center's dialog: the building details tab and the researches tab (a
/// ResearchSwapPanel: the list of researches and the detail of one).
/// </summary>
public class ResearchDialog : MonoBehaviour, IUIPage
{
	public const string RESEARCH_TAB = "ResearchSwapPanel";

	public TabPanel tabPanel;
	public BuildingDetails buildingDetailPrefab;
	/// <summary>
	/// The researches tab; it carries the ResearchSwapPanel.
	/// </summary>
	public GameObject researchSwapPanel;

	private BuildingDetails buildingDetail;
	private object data;

#pragma warning disable 0067
	public event System.EventHandler OpeningComplete;
	public event System.EventHandler ClosingComplete;
	public event System.EventHandler GoBack;
#pragma warning restore 0067

	private void Awake()
	{
		buildingDetail = Instantiate(buildingDetailPrefab) as BuildingDetails;
		tabPanel.AddPage("BuildingDetail", DI18n.T("dialogs.tab.detail"), buildingDetail.gameObject);
		tabPanel.AddPage(RESEARCH_TAB, DI18n.T("dialogs.tab.researches"), researchSwapPanel);
	}

	/// <summary>
	/// Opens the researches tab (the caller then shows one research in it).
	/// </summary>
	public void OpenResearchDialogInfo()
	{
		tabPanel.OpenPage(RESEARCH_TAB);
	}

	/// <summary>
	/// Opens the researches tab on the list, where the running research shows its progress.
	/// </summary>
	public void OpenResearchDialogIsRuningInfo()
	{
		tabPanel.OpenPage(RESEARCH_TAB);
		researchSwapPanel.GetComponent<ResearchSwapPanel>().OpenPageAt(0);
	}

	public BuildingDetails BuildingDetails
	{
		get { return buildingDetail; }
	}

	/// <summary>
	/// The building; handed on to the details tab.
	/// </summary>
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
