/*
 * Drives a two-page buff dialog: page 0 lists boosts from BuffInfoProxy, and page 1 lists the shop
 * items behind one clicked boost. The table delegates read infos and buffInfoItems, so each
 * refresh replaces one of those fields and then reloads the matching table. Opening the dialog,
 * the go-back button and the buffinfoupdate notification each reload infos from GetBoosts and
 * reopen page 0. Clicking a clickable row fills buffInfoItems and opens page 1. The buttons on
 * detail rows buy or use an item through PlayerProxy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class BuffInfoMediator:DialogMediator<BuffInfoDialog> {
	public new const string NAME = "buffinfoDialog";
	BuffInfoProxy buffInfoProxy;
	PlayerProxy playerProxy;
	/// <summary>
	/// Shop items of the boost clicked last, in subItems order. It is rebuilt on each click and
	/// read only by the detail table's delegates.
	/// </summary>
	ArrayList buffInfoItems =new ArrayList();
	/// <summary>
	/// Rows of the main table. GetTotalNum reads Count without a null check, so this must be set
	/// before the main table first reloads.
	/// </summary>
	List<BuffInfoVO> infos;

	public BuffInfoMediator():base(NAME,"buffinfo_dialog") {
	}

	/// <summary>
	/// Both tables get their delegates here, before page 0 opens and the main table reloads.
	/// </summary>
	protected override void OnDialogCreated(DialogOpeningRequestVO request) {
		base.OnDialogCreated(request);

		buffInfoProxy = Facade.RetrieveProxy("buffinfProxy") as BuffInfoProxy;
		playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
		DialogContentComponent.swapPanel.buffinfoDetails.tableView.itemForRowAtIndexPath = CellOfDetailList;
		DialogContentComponent.swapPanel.buffinfoDetails.tableView.numOfRows = GetDetailTotalNum;
		DialogContentComponent.swapPanel.tableView.itemForRowAtIndexPath = CellOfList;
		DialogContentComponent.swapPanel.tableView.numOfRows = GetTotalNum;
		buffInfoProxy.isUpdate = false;
		List<BuffInfoVO> list = buffInfoProxy.GetBoosts ();
		//update buff fro dragon
		for(int i=0;i<list.Count;i++) {
			// Only these three boost types go through UpdateDragonBuff, and only here at creation;
			// the later GetBoosts refreshes on go-back or notification skip this step.
			if (list [i].type == "dragon_attack" || (list [i].type == "dragon_defense")||(list[i].type == "population")) {
				buffInfoProxy.UpdateDragonBuff (list [i]);
			}
		}
		infos = list;
		DialogContentComponent.swapPanel.OpenPageAt(0, infos);
		DialogContentComponent.swapPanel.tableView.ReloadData ();
		(Dialog as MainDialog).GoBack += (object sender, System.EventArgs e) => {
		};
		// The current page index picks the buttons: page 1 gets the back button and page 0 gets
		// the close button.
		DialogContentComponent.swapPanel.PageOpened += (object sender, UIPageDataContainer.PageOpenedEventArgs e) => {
			(Dialog as MainDialog).HasGoBackButton = (DialogContentComponent.swapPanel.CurrentPageIndex == 1);
			(Dialog as MainDialog).HasCloseButton = (DialogContentComponent.swapPanel.CurrentPageIndex == 0);
		};
		(Dialog as MainDialog).GoBack += (object sender, System.EventArgs e) => {
			infos = buffInfoProxy.GetBoosts ();
			DialogContentComponent.swapPanel.OpenPageAt(0, infos);
			DialogContentComponent.swapPanel.tableView.ReloadData ();
		};
	}
	
	void BuyAndUseItemHandler(object sender, System.EventArgs e) {
		ListItem.ItemEventArgs args =  e as ListItem.ItemEventArgs;
		ShopItemVO vo = args.body as ShopItemVO;
		playerProxy.BuyAndUse (vo.name, NAME, StoreKitManager.TYPE_BUFF);
	}
	void UseItemHandler(object sender, System.EventArgs e) {
		ListItem.ItemEventArgs args =  e as ListItem.ItemEventArgs;
		ShopItemVO vo = args.body as ShopItemVO;
		playerProxy.UseItem (vo.name);
	}
	public override IList<string> ListNotificationInterests() {
		IList<string> retVal = base.ListNotificationInterests();
		retVal.Add("buffinfoupdate");
		retVal.Add("buffjobupdate");
		return retVal;
	}
	public override void HandleDialogNotification(INotification notification) {
		base.HandleDialogNotification(notification);
		switch(notification.Name) {
		case "buffinfoupdate":
			if(Dialog != null) {
				infos = buffInfoProxy.GetBoosts ();
				DialogContentComponent.swapPanel.OpenPageAt(0, infos);
				DialogContentComponent.swapPanel.tableView.ReloadData ();
			}
			break;
		case "buffjobupdate":
			// Progress on the current rows is refreshed without reopening page 0, and only when
			// the body converts to true.
			if(Dialog != null && Convert.ToBoolean(notification.Body)) {
				DialogContentComponent.swapPanel.UpateProgress (buffInfoProxy.GetBoosts ());
			}
			break;
		default:
			break;
		}
	}
	void HandleItemClickHandler (object sender, ListItem.ItemEventArgs e) {
		BuffInfoVO info = e.body as BuffInfoVO;
		// Rows with canClick false ignore the click. The detail table reloads before page 1 opens,
		// so a boost with two subItems names already shows two rows when the page appears.
		if (info.canClick) {
			buffInfoItems.Clear ();
			List<string> list = info.subItems;
			for(int i=0;i<list.Count;i++) {
				buffInfoItems.Add (ItemProxy.getInstance ().GetShopItemByName(list [i]));
			}
			DialogContentComponent.swapPanel.buffinfoDetails.tableView.ReloadData ();
			DialogContentComponent.swapPanel.OpenPageAt (1, info);
		}
	}
	ListItem CellOfList(TableView tableView, int index) {
		BuffinfoListItem cell = tableView.DequeueReusableItem(BuffinfoListItem.TypeName) as BuffinfoListItem;
		if(cell == null) {
			cell = tableView.CreatNewItem(DialogContentComponent.swapPanel.itemTemplate) as BuffinfoListItem;
			// Handlers are attached only to newly created cells, so recycled cells are not
			// subscribed a second time.
			cell.clickHandler += HandleItemClickHandler;
		}
		// An index outside infos leaves the reused cell's previous data in place.
		if(index>=0 && index < infos.Count) {
			cell.Data = infos[index];
			cell.UpdateContent();
		}

		return cell;
	}

	int GetTotalNum(TableView tableView) {
		return infos.Count;
	}
	
	ListItem CellOfDetailList(TableView tableView, int index) {
		ShopListItem cell = tableView.DequeueReusableItem(ShopListItem.TypeName) as ShopListItem;
		if(cell == null) {
			cell = tableView.CreatNewItem(DialogContentComponent.swapPanel.buffinfoDetails.itemTemplate) as ShopListItem;
			// As in CellOfList, handlers are attached only at creation so that reuse does not
			// stack subscriptions.
			cell.BuyAndUseItemHandler += BuyAndUseItemHandler;
			cell.UseItemHandler += UseItemHandler;
		}
		if(index>=0 && index < buffInfoItems.Count) {
			cell.gameObject.SetActive (true);
			cell.Data = buffInfoItems[index];
			UnityEngine.Debug.Log(cell.Data.ToString());
			cell.UpdateContent();
		}
		return cell;
	}
	
	int GetDetailTotalNum(TableView tableView) {
		return buffInfoItems != null ? buffInfoItems.Count : 0;
	}

}
