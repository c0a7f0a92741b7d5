/*
 * Shows the arena store's items in a TableView, with an empty-state label when there are none.
 * Awake hooks the row, count and height callbacks. SetData stores the items and the per-item usage
 * counts, reloads the table and toggles the label. Each row is a pooled ArenaStoreDetailItem
 * filled from those two collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaStoreDetail : MonoBehaviour
{
	public ArenaStoreDetailItem.BuyHandler buyHandler;
	
	public TableView tableView;
	
	public ArenaStoreDetailItem itemTemplate;
	
	public UILabel emptyTxt;
	
	private List<ArenaProxy.ArenaStoreItemVO> _items;
	
	private Dictionary<string, int> _usedTimes;

	private ListItem GetItem(TableView tableView, int index)
	{
		ArenaStoreDetailItem storeDetailItem = (tableView.DequeueReusableItem(ArenaStoreDetailItem.TypeName) as ArenaStoreDetailItem);
		if (storeDetailItem == null)
		{
			storeDetailItem = (tableView.CreatNewItem(this.itemTemplate) as ArenaStoreDetailItem);
		}
		storeDetailItem.buyHandler = buyHandler;
		storeDetailItem.Reset();
		// Rows outside the item list come back reset but unfilled. An item missing from the usage
		// map counts as used zero times, and only the final row is flagged as last.
		if (index >= 0 && index < GetItemCount(tableView) && index < _items.Count)
		{
			storeDetailItem.SetData(index, _items[index], _usedTimes.ContainsKey(_items[index].item_name) ? _usedTimes[_items[index].item_name] : 0, index == _items.Count - 1);
		}
		return storeDetailItem;
	}

	private int GetItemCount(TableView tableView)
	{
		return (_items != null) ? _items.Count : 0;
	}

	private float ItemHeight(TableView tableView, int index)
	{
		return 194f;
	}

	public void Awake()
	{
		tableView.itemForRowAtIndexPath = GetItem;
		tableView.numOfRows = GetItemCount;
		tableView.heightForRowAtIndexPath = ItemHeight;
	}

	public void SetData(List<ArenaProxy.ArenaStoreItemVO> items, Dictionary<string, int> usedTimes)
	{
		_items = items;
		_usedTimes = usedTimes;
		tableView.ReloadData();
		emptyTxt.gameObject.SetActive(_items == null || items.Count == 0);
	}
}
