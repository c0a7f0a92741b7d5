/*
 * Shows a table of resource rows. SetResourceInfo stores the list and reloads the TableView, which
 * then calls back CellOfList for each row and GetTotalNum for the count. Rows are recycled
 * ResourceItem objects that get their data object and refresh themselves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResourceDetail : MonoBehaviour {

	public UILabel lPopulation;
	public UILabel lIdlePopulation;
	public UILabel lPopulationCap;
	public UILabel happy;
	public UILabel taxRate;
	public UILabel protections;
	public UILabel lblTitle;
	public UILabel lblGeneralBonus;
	public UILabel lblAllianceBonus;
	public TableView tableView;
	public ResourceItem itemTemplate;
	public BoostSwapPanel swapPanel;
	public EventHandler<ListItem.ItemEventArgs> clickHandler;
	public GameObject summary;
	private System.Collections.Generic.List<object> result = new System.Collections.Generic.List<object>();
	
	void Awake()
	{
		// These callbacks must be in place before any ReloadData, because the table uses them to
		// build rows.
		tableView.itemForRowAtIndexPath = CellOfList;
		tableView.numOfRows = GetTotalNum;
	}

	//Current list data 
	public void SetResourceInfo(System.Collections.Generic.List<object> resInfo)
	{
		result = resInfo;
		tableView.ReloadData();
	}

	//LIST InitialItem
	private ListItem CellOfList(TableView tableView,int index)
	{
		ResourceItem item = tableView.DequeueReusableItem(ResourceItem.TypeName) as ResourceItem;
		
		if (item == null)
		{
			item = tableView.CreatNewItem(itemTemplate) as ResourceItem;
			// The click handler is attached only to newly created items, using clickHandler's
			// value at that moment; reused items keep their existing subscription.
			item.clickHandler  += clickHandler;  
		}
		
		// An index past the list leaves the item showing whatever data it held before.
		if (index < result.Count)
		{
			item.Data = result[index];	//for update content
			item.UpdateContent();
		}

		return item;
	}
	
	private int GetTotalNum(TableView tableView)
	{
		return result.Count;
	}
}
