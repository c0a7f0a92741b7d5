/*
 * Builds the scrolling list of marches for a city. CreateContent clears old rows, then either
 * shows the no-deployment tip or adds a title bar and one DeploymentListItem per march. In AvA
 * view mode the marches come from the AvA battle delegate; otherwise the city's own marches come
 * first, followed by a second section for stationed marches. Every item's click and details events
 * are raised again through this list's events, with the list as sender and the item's arguments
 * passed on.
 */
using System;
using UnityEngine;

public class DeploymentList : DScrollList {

	public DeploymentListItem itemTemplate;
	CityDetail city;
	public DeploymentTitleBar titleBar;
	public UILabel tip;
	
	/// <summary>
	/// When set, this takes the marches from the battle delegate's ViewedMarches and leaves out the
	/// stationed section.
	/// </summary>
	public bool isAvAViewTroopsFunc = false;

    public event EventHandler<DeploymentListItem.ItemEventArgs> clickItemHandler;
    public event EventHandler<DeploymentListItem.ItemEventArgs> clickDetails;

	void Start()
	{
		tip.text = PrivetorUtilities.DI18n.T("dialogs.musterpoint.no-deployment");
	}

	private bool HasAnyMarches()
	{
		if (isAvAViewTroopsFunc) {
			AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
			AvABattleDelegate battleDelegate = proxy.BattleDelegate;
			// A missing delegate or list counts as empty, so the tip is shown and no rows are
			// built.
			if (battleDelegate == null || battleDelegate.ViewedMarches == null) {
				return false;			
			}
			return battleDelegate.ViewedMarches.Count > 0;
		} else {
			// A non-empty list of either own or stationed marches is enough to build rows.
			return !(city.marches.Count == 0 && city.stationed_marches.Count == 0);
		}
	}

	public void CreateContent(CityDetail vo)
	{
		this.city = vo;
		// Clears before the early return, so an empty city never shows rows left from a previous
		// call.
		Clear();
		
		if(!HasAnyMarches())
		{
			tip.gameObject.SetActive(true);
			return;
		}
		else {
			tip.gameObject.SetActive(false);
			CreateList();
			if (!isAvAViewTroopsFunc) {
				CreateHostList();
			}
		}
	}

	DeploymentListItem createItem()
	{
		DeploymentListItem item = (DeploymentListItem)GameObject.Instantiate(itemTemplate);
		AddItem(item.gameObject);
		item.clickHandler += new EventHandler<DeploymentListItem.ItemEventArgs>(ItemPressed);
		item.clickDetails += HandleclickDetails;
		return item;
	}
	
	void CreateList()
	{
		DeploymentTitleBar tBar = (DeploymentTitleBar)GameObject.Instantiate(titleBar);
		tBar.Label = PrivetorUtilities.DI18n.T("dialogs.musterpoint.self-troops");
		AddItem(tBar.gameObject);
		
		DeploymentListItem item = null;
		if (isAvAViewTroopsFunc) {			
			AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
			AvABattleDelegate battleDelegate = proxy.BattleDelegate;
			// Only ViewedMarches is checked here, because HasAnyMarches has already returned false
			// when the delegate is null.
			if (battleDelegate.ViewedMarches != null) {
				for(int i=0;i<battleDelegate.ViewedMarches.Count;i++)
				{
					item = createItem();
					item.UpdateContent(this.city, battleDelegate.ViewedMarches[i]);
				}
			}
		} 
		else {
			for(int i=0;i<this.city.marches.Count;i++)
			{
				item = createItem();
				item.UpdateContent(this.city,this.city.marches[i]);
			}			
		}
	}

	void CreateHostList()
	{
		// The host title bar appears only when there is at least one stationed march; the loop
		// below then adds its rows.
		if (this.city.stationed_marches.Count > 0) {
			DeploymentTitleBar tBar = (DeploymentTitleBar)GameObject.Instantiate(titleBar);
			tBar.Label = PrivetorUtilities.DI18n.T("dialogs.musterpoint.host-troops");
			AddItem(tBar.gameObject);
		}
        for (int i=0;i<this.city.stationed_marches.Count;i++)
		{
			DeploymentListItem item =(DeploymentListItem)GameObject.Instantiate(itemTemplate);	
			AddItem(item.gameObject);
			item.clickHandler += new EventHandler<DeploymentListItem.ItemEventArgs>(ItemPressed);
            item.clickDetails += HandleclickDetails;
			item.UpdateContent(this.city,this.city.stationed_marches[i]);
		}
	}

	void HandleclickDetails (object sender, DeploymentListItem.ItemEventArgs e)
	{
			// The event is invoked directly, so a subscriber must be attached before any details
			// button is pressed.
			clickDetails(this,e);
	}

	protected void ItemPressed(object sender,DeploymentListItem.ItemEventArgs e)
    {
		clickItemHandler(this,e);
    }
	
	void Clear()
	{
		RemoveAll(true);
	}
}
