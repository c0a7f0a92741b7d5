/*
 * A two-page slider panel for AvA troops, with a list at index 0 and a detail page at index 1,
 * both created from prefabs in Awake. Clicking a list item opens the detail page and fills it.
 * When evolution is on and advanced attributes are not yet loaded, they are fetched from the
 * upgrade proxy first.
 */
using UnityEngine;
using System;

public class AvATroopSwapPanel : SliderSwapPanel, IUIPage {

	[HideInInspector]
	public AvATroopList troopList;
	[HideInInspector]
	public AvATroopDetail troopDetail;

	public AvATroopList troopListPrefab;
	public AvATroopDetail troopDetailPrefab;

	public event EventHandler OpeningComplete;
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;

    public override void Awake()
    {
        base.Awake();

        // When the game is not running, no page instances are created.
        if (!Application.isPlaying) return;

		troopList  = Instantiate(troopListPrefab ) as AvATroopList;
		troopDetail = Instantiate(troopDetailPrefab) as AvATroopDetail;

		AddPageAt (0, "troopList", troopList.gameObject);
		AddPageAt (1, "troopDetail", troopDetail.gameObject);

		troopList.clickItemHandler += ClickTroopListItemHandler;
    }

	private void ClickTroopListItemHandler(object sender, ListItem.ItemEventArgs e) {
		OpenPageAt (1, null);
		troopDetail.scrollView.ResetPosition ();
		var vo = (TroopManifestVO)e.body;

		var tu = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy")
			as TroopUpgradeProxy;
		
		// Without evolution, the detail gets no advanced attributes. If the attribute list is
		// missing, it is requested: the success callback fills the detail with the looked-up
		// attributes, and the failure callback fills it with null.
		if (!tu.IsEvolution) {
			troopDetail.UpdateContent (vo, null);
		} else if (tu.GetTroopAdvAttrList () == null) {
			tu.RequestTroopAdvList (
				param => {
					var suc = tu.GetTroopAdvAttr (vo.type);
					troopDetail.UpdateContent (vo, suc);
				},
				() => {
					troopDetail.UpdateContent (vo, null);
				}, true);
		} else {
			var suc = tu.GetTroopAdvAttr (vo.type);
			troopDetail.UpdateContent (vo, suc);
		}
	}

	#region IUIPage interface
	object data;
	public virtual object Data 
	{
		get { return this.data; }
		set { this.data=value; }
	}

	public virtual void Open()
	{
		// Returns to the list page if another page is showing, then reloads the list's table when
		// the list is current.
		if(CurrentPageID != "troopList") OpenPageAt(0,null);

		if (CurrentPageID == "troopList") {
			troopList.tableView.ReloadData();
		}
	}

	public virtual void Close()
	{
	}
	#endregion
}
