/*
 * Hosts a two-tab fortress page. Awake instantiates the details and conquest prefabs and registers
 * them as tab pages, BuildingDetails caches the details component, and setting Data forwards the
 * value to that component. Open and Close have empty bodies.
 */
using System;
using UnityEngine;

public class FortressDialog : MonoBehaviour, IUIPage 
{
	public TabPanel TopTabPanel;
	
	public GameObject DetailsPrefab;
	public Conquest ConquestListPrefab;
	
	public GameObject DetailsPanel;
	public Conquest ConquestsPanel;
	
	private BuildingDetails buildingDetails;

	public event EventHandler OpeningComplete;
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;
	
	private object data;

	void Awake()
	{
		// Outside play mode Awake keeps whatever panels are assigned and adds no tabs.
		if (!Application.isPlaying)
		{
			return;
		}
		
		DetailsPanel = Instantiate(DetailsPrefab) as GameObject;
		ConquestsPanel = Instantiate(ConquestListPrefab) as Conquest;

		TopTabPanel.AddPage("FortressDetail", PrivetorUtilities.DI18n.T("common.details"), DetailsPanel);
		TopTabPanel.AddPage("FortressConquest", PrivetorUtilities.DI18n.T("dialogs.tab.conquests"), ConquestsPanel.gameObject);
	}
	
 	public  BuildingDetails BuildingDetails
	{
	    get 
        {
			// The component is looked up on first access only, and later calls reuse the stored
			// reference.
			if (buildingDetails == null)
			{
				return buildingDetails = DetailsPanel.GetComponent<BuildingDetails>();
			}
			else{
				return buildingDetails;
			}
		}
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
			DetailsPanel.GetComponent<BuildingDetails>().Data = value;
		}
	}

	public void Open()
	{
	}
	public void Close()
	{
	}
}
