/*
 * Sliding panel that creates two pages from templates, a list of troops that can be revived and a
 * detail page for one troop. Clicks arrive as Unity messages sent upwards from inside the pages. A
 * list row's message opens the detail page with that troop's data. The detail page's revive
 * message forwards the troop type and chosen count to reviveTroopHandler. Open goes back to the
 * list page, and reloads the table only when IsChangeAboutTroopList has been set.
 */
using System;
using UnityEngine;
using PureMVC.Patterns;

public class SanctuaryTroops : SliderSwapPanel , IUIPage
{
	public  SanctuaryTroopsList troopListTemplate; 
	public  SanctuaryTroopsDetail troopdetailTemplate; 

	[HideInInspector]
	public SanctuaryTroopsList troopList;

	[HideInInspector]
	public SanctuaryTroopsDetail troopDetail;

	public Action<string,long> reviveTroopHandler;

	public bool IsChangeAboutTroopList = false;

	private object  data;

	public event EventHandler OpeningComplete;

	public event EventHandler ClosingComplete;

	public event EventHandler GoBack;

	public override void Awake () 
	{
		
		base.Awake();
		// Pages are instantiated only in play mode.
		if (!Application.isPlaying) 
		{
			return;
		}
		InitPages();
	}

	private void InitPages()
	{
		troopList = Instantiate (troopListTemplate) as SanctuaryTroopsList;
		AddPage ("troopsList", troopList.gameObject);
		
		troopDetail = Instantiate(troopdetailTemplate) as SanctuaryTroopsDetail;
		AddPage ("troopDetails", troopDetail.gameObject);
	}

	public void OpenTroopsList()
	{
		OpenPage( "troopsList");
	}

	void SanctuaryTroopsListItemClicked(comm.TroopQty troopData)
	{
		troopDetail.SetData(troopData);
		OpenPage("troopDetails");

	}

	void ReviveTroopOnClick(SanctuaryReviveTroopItem troopItem)
	{
		if (reviveTroopHandler != null) 
		{
			// Send type and quantity
			reviveTroopHandler(troopItem.type,troopItem.CurrentNum);	
		}
	}

	#region IUIPage implementation
	public object Data
	{
		get { return data; }
		set { data = value; }
	}
	public void Open(){
		// The page was registered as "troopsList"; the first page is reopened only when another
		// page is current.
		if (CurrentPageID != "troopsList") {
			this.OpenPageAt(0);
		}
		// The list is rebuilt from the proxy, its table reloaded and the flag cleared, so one
		// change causes one reload.
		if (IsChangeAboutTroopList) {
			this.troopList.RefreshReviveTroopList ();
			this.troopList.tableView.ReloadData ();
			IsChangeAboutTroopList = false;
		}
	}
	public void Close(){
	}
	#endregion
}
