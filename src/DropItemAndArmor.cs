/*
 * Popup that lists armors and items, with a confirm button that closes the current dialog. SetData
 * takes an ItemArmors and, when every row fits without scrolling, shrinks the scroll area, popup
 * collider and button position to match. It then hooks CellOfList and GetTotalNum into the table
 * view and reloads it. Armors come first in the table, then items, and each kind uses its own
 * reusable cell type.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropItemAndArmor : AGenericPopPanel {

	public class Item{
		public string title;
		public int count;
		public string desc;
		public string icon;
	}
	
	/// <summary>
	/// Holds the popup's rows; the count helpers treat a null list as empty.
	/// </summary>
	public class ItemArmors{
		public List<Item> items = new List<Item>();
		public List<DragonArmor> armors = new List<DragonArmor>();
		
		public int GetItemsCount(){
			return items != null ? items.Count : 0;
		}
		
		public int GetArmorsCount(){
			return armors != null ? armors.Count : 0;
		}
		
		public int GetTotalCount(){
			return GetItemsCount() + GetArmorsCount();
		}
	}

	public Transform btnConfirm;
	public UILabel Confirm;

	public TableView tableView;
	public UIPanel draggablePanel;
	public DropItem itemTemplate;
	public DropArmorItem armorTemplate;
	private ItemArmors itemArmors;

	public override void SetHandlers(Dictionary<string, System.Action<object>> handlers) {
	}

	public override void SetData(object data) {
		itemArmors = data as ItemArmors;

		// GetTotalNum is used here for sizing before it becomes the row-count callback, and null
		// data gives a height of 0.
		float totalHeight = tableView.cellHeight * GetTotalNum(tableView);
		float draggablePanelHeight = draggablePanel.clipRange.w;

		// When the rows fit, the clip area is cut down to the content: cellHeight 100 and 3 rows
		// give 300 against a 500 panel, so to_pop is 200.
		if(totalHeight <= draggablePanelHeight){
			Vector4 clipRange = draggablePanel.clipRange;
			// Centering at minus half the height keeps the top edge at 0, and the content collider
			// is disabled because nothing is left to scroll.
			clipRange.y = -totalHeight / 2;
			clipRange.w = totalHeight;
			draggablePanel.clipRange = clipRange;

			BoxCollider draggableCollider = tableView.content.GetComponent<BoxCollider>();
			draggableCollider.center = new Vector3(draggableCollider.center.x, clipRange.y, draggableCollider.center.z);
			draggableCollider.size = new Vector3(draggableCollider.size.x, clipRange.w, draggableCollider.size.z);
			draggableCollider.enabled = false;

			float to_pop = draggablePanelHeight - totalHeight;

			Vector3 btnConfirmPosition = btnConfirm.localPosition;
			// The confirm button rises by to_pop, 200 in that example, so it sits under the
			// shortened list.
			btnConfirmPosition.y += to_pop;
			btnConfirm.localPosition = btnConfirmPosition;

			BoxCollider panelCollider = base.collider as BoxCollider;
			Vector3 panelSize = panelCollider.size;
			panelSize.y -= to_pop;

			panelCollider.size = panelSize;


			Vector3 panelCenter = panelCollider.center;
			// The popup collider loses the same height and is recentered half its new height below
			// its top edge.
			panelCenter.y = -panelSize.y/2;
			panelCollider.center = panelCenter;
		}

		Confirm.text = PrivetorUtilities.DI18n.T("common.confirm");
		tableView.itemForRowAtIndexPath = CellOfList;
		tableView.numOfRows = GetTotalNum;
		tableView.ReloadData();
	}

	public void OnConfirmButtonClick () {
		DialogsProxy dialogProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		dialogProxy.CloseCurrentDialog();
	}

	private ListItem CellOfList(TableView tableView, int index) {
		// Indexes below the armor count are armors and later ones map to items, so with 2 armors,
		// index 3 shows items[1].
		if(index < itemArmors.GetArmorsCount()){
			// A pooled cell of the matching type is reused; otherwise a new one is made from the
			// template.
			DropArmorItem cell = tableView.DequeueReusableItem(DropArmorItem.TypeName) as DropArmorItem;
			if(cell == null){
				cell = tableView.CreatNewItem(armorTemplate) as DropArmorItem;
			}
			if(index >= 0){
				cell.Data = itemArmors.armors[index];
			}
			return cell;
		}else{
			DropItem cell = tableView.DequeueReusableItem(DropItem.TypeName) as DropItem;
			if(cell == null){
				cell = tableView.CreatNewItem(itemTemplate) as DropItem;
			}

			if(index >= 0 && index < itemArmors.GetTotalCount()){
				cell.Data = itemArmors.items[index - itemArmors.GetArmorsCount()];
			}
			return cell;
		}
	}

	private int GetTotalNum(TableView tableView) {
		return itemArmors != null ? itemArmors.GetTotalCount() : 0;
	}
}
