/*
 * Hosts the grotto dialog's four tab pages: building details, explore, help and exchange. Each
 * page is created from a prefab in Awake. Setting Data with a grotto request passes its building
 * to the details page. OpenAt switches tabs by index, and Close clears GrottoProxy's data.
 */
using UnityEngine;
using System;

public class GrottoDialog : MonoBehaviour, IUIPage {

	public GameObject buildingDetailsPrefab;
	public GameObject grottoExplorePrefab;
	public GameObject grottoHelpPrefab;
	public GameObject grottoExchangePrefab;
	public TabPanel tabPanel;
	GameObject buildingDetail;
	[HideInInspector]
	public GrottoExplorePanel explorePanel;
	[HideInInspector]
	public GrottoHelpPanel helpPanel;
	[HideInInspector]
	public GrottoExchangePanel exchangePanel;
	object data;

	void Awake () {
		buildingDetail = Instantiate(buildingDetailsPrefab) as GameObject;

		GameObject exploreobj = Instantiate(grottoExplorePrefab) as GameObject;
		explorePanel = exploreobj.GetComponent<GrottoExplorePanel>();

		GameObject helpobj = Instantiate(grottoHelpPrefab) as GameObject;
		helpPanel = helpobj.GetComponent<GrottoHelpPanel>();

		GameObject exchangeobj = Instantiate(grottoExchangePrefab) as GameObject;
		exchangePanel = exchangeobj.GetComponent<GrottoExchangePanel>();
		
		// Pages are added in this order, so indices 0 to 3 map to building, explore, help and
		// exchange. OpenAt's range check relies on this.
		tabPanel.AddPage("building", PrivetorUtilities.DI18n.T("dialogs.tab.detail"), buildingDetail);
		tabPanel.AddPage("explore", PrivetorUtilities.DI18n.T("alliancerelic.search.button"), exploreobj);
		tabPanel.AddPage("help", PrivetorUtilities.DI18n.T("alliancerelic.tab.help"), helpobj);
		tabPanel.AddPage("exchange", PrivetorUtilities.DI18n.T("alliancerelic.tab.exhange"), exchangeobj);
	}

	public event EventHandler OpeningComplete;
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;

	public void OpenAt(int index)
	{
		// An out-of-range index is logged and otherwise ignored. For example, 4 opens nothing.
		if (index < 0 || index > 3)
		{
			Debuger.LogError("the index is error "+index);
			return;
		}

		tabPanel.OpenPageAt(index, null);
	}
	
	public int CurrentPage {
		get { return this.tabPanel.CurrentPageIndex; }
	}

	public object Data {
		get { return data; }
		set { 
			data = value; 

			// Any other data type is stored but not passed to any page.
			if (data is GrottoVO.GrottoRequestVO) {
				GrottoVO.GrottoRequestVO request = (GrottoVO.GrottoRequestVO) data;
				buildingDetail.GetComponent<BuildingDetails>().Data = request.building;
			}

		}
	}

	public void Open() {}

	public void Close() {
		// Close only clears GrottoProxy's data. It does not touch the tab pages.
		GrottoProxy.Instance.ClearData();
	}
}
