using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The retention reward: what it gives, when it may be claimed and the claim button, which calls
/// OnClaimClicked.
/// </summary>
public class RetentionDialog : MonoBehaviour
{
	public UILabel lblDesc;
	public UILabel lblTime;
	public UIImageButton btnClaim;
	public ItemsGrid grid;
	public ShopItemDetailsItem itemTemplate;

	public Action OnClaimClicked;

	public void SetItems(Dictionary<string, int> items)
	{
		grid.Reset();
		if (items == null)
		{
			return;
		}
		foreach (KeyValuePair<string, int> item in items)
		{
			ShopItemVO shopItem = ItemProxy.getInstance().GetShopItemByName(item.Key);
			ShopItemDetailsItem cell = Instantiate(itemTemplate) as ShopItemDetailsItem;
			cell.UpdateData(shopItem.title, shopItem.icon, item.Value);
			grid.AddItem(cell.gameObject);
		}
	}

	public void OnClaim()
	{
		if (OnClaimClicked != null)
		{
			OnClaimClicked();
		}
	}
}
