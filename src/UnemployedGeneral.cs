/*
 * Drives a page that lists office-quarter general slots in a table view. Awake wires the table's
 * row-count and cell callbacks, which read the slots stored by SetData. SetData also fills the
 * summary labels and the refresh button text. The first Open asks the office-quarter proxy to
 * load, and the refresh button either reloads for free or opens an item dialog to use or buy a
 * refresh item.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class UnemployedGeneral : MonoBehaviour, IUIPage {

	public UILabel slblTips;
	public TableView tableView;
	public UnemployedGeneralItem itemTemplate;
	public UILabel lblGeneralNum;
	public UIImageButton btnRefresh;

	public event EventHandler OpeningComplete;
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;

	OfficeQuarterSlotsVO slotsVO;
	OfficeQuarterProxy officeQuarterProxy;

	bool opened=false;

	object data;

	void Awake(){
		// Both callbacks read slotsVO, so before SetData the table shows no rows.
		tableView.itemForRowAtIndexPath=CellOfList;
		tableView.numOfRows=GetTotalNum;
	}

	public void SetData(OfficeQuarterSlotsVO slotsVO,ShopItemVO itemVO){
		this.slotsVO = slotsVO;
		// slotsVO is assigned first so the reload reads the new slots.
		tableView.ReloadData ();
		Dictionary<string, object> data = new Dictionary<string, object> ();
		data.Add ("own", slotsVO.owned_general_quanity.ToString ());
		// The free count is allowed minus owned, so 5 allowed and 3 owned show 2.
		data.Add ("more", (slotsVO.allowed_general_quantity - slotsVO.owned_general_quanity).ToString ());
		lblGeneralNum.text = DI18n.T ("dialogs.general.youhave", data);
		slblTips.text=DI18n.T ("dialogs.general.desc");
		if (slotsVO.free_play) {
			SetImageButtonBigBlue (btnRefresh, DI18n.T ("common.freerefresh"));
		} else {
			SetImageButtonBigBlue (btnRefresh, DI18n.T("common.refresh"));
		}
	}

	public void OnRefreshButtonPressed(){
		if (slotsVO.free_play) {
			// A free refresh reloads the proxy directly with true; otherwise the player goes
			// through an item dialog.
			OfficeQuarterProxy officeQuarterProxy=ApplicationFacade.Instance.RetrieveProxy("officeQuarterProxy") as OfficeQuarterProxy;
			officeQuarterProxy.Load(true,null);
		} else {
			ItemProxy itemProxy=ApplicationFacade.Instance.RetrieveProxy("itemsProxy") as ItemProxy;
			ShopItemVO shopItemVO=itemProxy.GetShopItemByName("RefreshProGeneral",string.Empty,false);
			DialogsProxy dlgProxy=ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
			ItemDialogArgs args=new ItemDialogArgs();
			args.title=shopItemVO.title;
			// Each handler closes the dialog after using or buying the item by name.
			args.useHandler=(ShopItemVO shopitem)=>{
				PlayerProxy.Instance.UseItem(shopitem.name);
				dlgProxy.CloseCurrentDialog();
			};
			args.buyAndUseHandler=(ShopItemVO shopitem)=>{
				PlayerProxy.Instance.BuyAndUse(shopitem.name,shopitem.tabType,StoreKitManager.TYPE_QUICK_SHOP);
				dlgProxy.CloseCurrentDialog();
			};
			args.item=shopItemVO;
			dlgProxy.OpenDialog("singleItemUsage",args);
		}
	}

	void SetImageButtonBigBlue(UIImageButton btn,string text){
		btn.GetComponentInChildren<UILabel> ().text = text;
	}
		
	public object Data
	{
		get { return data; }
		set { data = value; }
	}

	#region IUIPage implementation
	public void Open ()
	{
		if (officeQuarterProxy == null) {
			officeQuarterProxy=ApplicationFacade.Instance.RetrieveProxy("officeQuarterProxy") as OfficeQuarterProxy;
		}
		// The opened flag limits the load to the first Open, and Close leaves it set.
		if (!opened) {
			officeQuarterProxy.Load (false);
			opened = true;
		}
	}

	public void Close ()
	{
			
	}
	#endregion

	private ListItem CellOfList(TableView tableView, int index){
		UnemployedGeneralItem cell=tableView.DequeueReusableItem(UnemployedGeneralItem.TypeName) as UnemployedGeneralItem;
		if(cell==null){
			cell=tableView.CreatNewItem(itemTemplate) as UnemployedGeneralItem;
		}
		// A reused cell keeps its previous Data when the index falls outside the slots.
		if (slotsVO != null && slotsVO.slots!=null &&index < slotsVO.slots.Count) {
			cell.Data = slotsVO.slots [index];
		}
		return cell;
	}

	private int GetTotalNum(TableView tableView){
		if (slotsVO != null && slotsVO.slots != null) {
			return slotsVO.slots.Count;
		}else{
			return 0;
		}
	}
}
