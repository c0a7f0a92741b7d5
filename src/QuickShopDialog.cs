using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quick shop: the items that make up what a requirement lacks (the resource items of each
/// resource the city is short of), or a given list of items, in a shop list with buy, use,
/// buy-and-use and details buttons, and the player's rubies. The dialog's data is a dictionary
/// with the requirement under RESOURCES_KEY and the items under ITEMS_KEY.
/// </summary>
public class QuickShopDialog : MonoBehaviour
{
	public const string RESOURCES_KEY = "res";
	public const string ITEMS_KEY = "items";
	private const string RESOURCE_ITEM_TYPE = "Items::Types::Resource";

	public ShopList table;
	public UILabel lblGemNum;

	public event EventHandler<ListItem.ItemEventArgs> OpenDetailsHandler;
	public event EventHandler<ListItem.ItemEventArgs> UseItemHandler;
	public event EventHandler<ListItem.ItemEventArgs> BuyItemHandler;
	public event EventHandler<ListItem.ItemEventArgs> BuyAndUseItemHandler;

	private RequirementsVO requirements;
	private ArrayList items;

	private void Awake()
	{
		table.OpenDetailsHandler += (sender, e) => Raise(OpenDetailsHandler, sender, e);
		table.UseItemHandler += (sender, e) => Raise(UseItemHandler, sender, e);
		table.BuyItemHandler += (sender, e) => Raise(BuyItemHandler, sender, e);
		table.BuyAndUseItemHandler += (sender, e) => Raise(BuyAndUseItemHandler, sender, e);
	}

	private static void Raise(EventHandler<ListItem.ItemEventArgs> handler, object sender, ListItem.ItemEventArgs e)
	{
		if (handler != null)
		{
			handler(sender, e);
		}
	}

	/// <summary>
	/// Without a list of items, the list is made of the resource items of each resource the
	/// requirement asks and the city lacks.
	/// </summary>
	public void UpdateData(RequirementsVO requirements, ArrayList items)
	{
		this.requirements = requirements;
		this.items = items;
		ArrayList shown = items;
		if (shown == null)
		{
			shown = new ArrayList();
			if (requirements != null)
			{
				foreach (KeyValuePair<string, int> resource in requirements.resources)
				{
					long held;
					if (CityProxy.GetInstance().City.resources.TryGetValue(resource.Key, out held) && held >= resource.Value)
					{
						continue;
					}
					foreach (ItemManifestVO manifest in ItemsManifestProxy.itemsManifestVO.GetItemsByTypeAndTarget(RESOURCE_ITEM_TYPE, resource.Key).Values)
					{
						shown.Add(ItemProxy.getInstance().ItemManifestToShopItem(manifest, ItemType.resource, true));
					}
				}
			}
		}
		table.SetItems(shown);
	}

	/// <summary>
	/// The requirement is met now (resources and items), or, for a list of items, the player owns
	/// each of them.
	/// </summary>
	public bool HaveComplete()
	{
		PlayerProxy player = PlayerProxy.Instance;
		if (requirements != null)
		{
			return player.CheckRequirementWithResources(requirements) && player.CheckRequirementWithItems(requirements);
		}
		if (items != null)
		{
			foreach (ShopItemVO item in items)
			{
				if (player.PlayerVO.GetItemQuantity(item.name) <= 0)
				{
					return false;
				}
			}
			return true;
		}
		return false;
	}
}
