using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The item list of a troop upgrade: one TroopUpgradeBuyItem row an item, whose use and buy-and-use
/// buttons go to UseItemHandler and BuyAndUseItemHandler. A row that folds or unfolds changes its
/// height, and the list is laid out again.
/// </summary>
public class TroopupgradeBuyItemDialog : MonoBehaviour
{
	public TableView tableView;
	public TroopUpgradeBuyItem itemTemplate;

	public EventHandler<ListItem.ItemEventArgs> UseItemHandler;
	public EventHandler<ListItem.ItemEventArgs> BuyAndUseItemHandler;

	private List<ShopItemVO> items = new List<ShopItemVO>();

	void Awake()
	{
		tableView.itemForRowAtIndexPath = CellOfList;
		tableView.numOfRows = delegate { return items.Count; };
		tableView.heightForRowAtIndexPath = delegate(TableView table, int index) { return items[index].item_height; };
	}

	public void initItemList(List<ShopItemVO> items)
	{
		this.items = items;
		tableView.ReloadData();
	}

	private ListItem CellOfList(TableView tableView, int index)
	{
		TroopUpgradeBuyItem item = tableView.DequeueReusableItem(TroopUpgradeBuyItem.TypeName) as TroopUpgradeBuyItem;
		if (item == null)
		{
			item = tableView.CreatNewItem(itemTemplate) as TroopUpgradeBuyItem;
			item.UseItemHandler += (sender, e) => { if (UseItemHandler != null) UseItemHandler(sender, e); };
			item.BuyAndUseItemHandler += (sender, e) => { if (BuyAndUseItemHandler != null) BuyAndUseItemHandler(sender, e); };
			item.FoldHandler += (sender, e) => { this.tableView.ReloadData(); };
		}
		item.Data = items[index];
		item.UpdateContent(items[index]);
		return item;
	}
}
