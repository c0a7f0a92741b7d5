/*
 * Fills the grid with one row per item, routes row purchases to buyAction, and re-initialises the
 * row whose ID matches an updated item.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyItemsDialog : MonoBehaviour
{
    public BuyItemsListItem itemPrefab;
	
	public ScrollView scrollView;
	
	public UIGrid grid;
	
	public System.Action<long, int> buyAction;
	
	public void Init(List<BuyItemsMediator.ItemVO> items)
	{
		for (int i = 0, cnt = items.Count; i < cnt; ++i)
		{
			BuyItemsListItem item = GameObject.Instantiate(itemPrefab) as BuyItemsListItem;
			item.transform.parent = grid.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			
			item.Init(items[i].icon, items[i].title, items[i].desc, items[i].unitPrice, items[i].owned, items[i].id);
			// Rows hold this wrapper rather than buyAction itself, so a buyAction assigned or
			// changed later still takes effect and a null one is skipped.
			item.buyAction = BuyAction;
		}
        grid.Reposition();
	}
	
	public void FreshItem(BuyItemsMediator.ItemVO itemVO)
	{
		for (int i = 0; i < grid.transform.childCount; ++i)
		{
			BuyItemsListItem item = grid.transform.GetChild(i).GetComponent<BuyItemsListItem>();
			// Stops at the first row whose ID matches; the item's int id is widened to compare
			// with the long ID.
			if (item.ID == itemVO.id)
			{
				item.Init(itemVO.icon, itemVO.title, itemVO.desc, itemVO.unitPrice, itemVO.owned, itemVO.id);
				break;
			}	
		}
	}
	
	private void BuyAction(long buyId, int qty)
	{
		if (buyAction != null)
		{
			buyAction(buyId, qty);
		}
	}
}
