/*
 * Page listing the player's generals in a TableView. Awake hands the table its row count and cell
 * callbacks. SetData swaps in a new list and reloads the table. Open triggers a one-time proxy
 * load and sets the headings.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class MyGeneralList : MonoBehaviour, IUIPage
{
	public UILabel          slblGeneralManagement;
	public UILabel          slblGeneralDesc;
	public UILabel          lblNoGeneralTips;
	public TableView        tableView;
	public MyGeneralListItem itemTemplate;
	private bool			opened = false;
	private object			data;
	private OfficeQuarterProxy officeQuarterProxy;
	private List<GeneralVO> generalsData = new List<GeneralVO>();
	
	public MyGeneralList()
	{}
	
	public event System.EventHandler OpeningComplete;
	public event System.EventHandler ClosingComplete;
	public event System.EventHandler GoBack;
	
	private void Awake() {
		tableView.itemForRowAtIndexPath  = CellOfList;
		tableView.numOfRows              = GetTotalNum;
	}
	
	public void SetData(List<GeneralVO> generals) {
		if(generals.Count > 0) {
			// A non-empty list is kept by reference, so changes the caller later makes to it show
			// up at the next reload. An empty one clears the current list instead.
			generalsData = generals;
		} else {
			generalsData.Clear();
		}
		
		lblNoGeneralTips.gameObject.SetActive(generals.Count <= 0);
		tableView.ReloadData();
	}
	
	public object Data {
		get{return data;}
		set{data = value;}
	}
	
	public void Open() {
		if(officeQuarterProxy == null) {
			officeQuarterProxy = ApplicationFacade.Instance.RetrieveProxy("officeQuarterProxy") as OfficeQuarterProxy;
		}
		if(!opened) {
			// opened limits this load to the first Open of this instance.
			officeQuarterProxy.Load(false, null);
			opened = true;
		}
		slblGeneralManagement.text = DI18n.T("dialogs.general.generalmanagement");
		slblGeneralDesc.text = DI18n.T("dialogs.general.desc");
	}
	
	public void Close() {
		
	}
	
	private ListItem CellOfList(TableView tableView, int index) {
		MyGeneralListItem cell = tableView.DequeueReusableItem(MyGeneralListItem.TypeName) as MyGeneralListItem;
		if(cell == null) {
			cell = tableView.CreatNewItem(itemTemplate) as MyGeneralListItem;
		}
		// Past the end of the data, a reused cell keeps whatever it showed before.
		if(index < generalsData.Count) {
			cell.Data = generalsData[index];
		}
		return cell;
	}
	
	private int GetTotalNum(TableView tableView) {
		return this.generalsData.Count;
	}
}
