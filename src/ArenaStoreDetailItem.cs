/*
 * Fills one arena store row from an item record: manifest title, description and icon, point
 * price, remaining purchases, separator and hot marker. Buy requests go to the assigned handler
 * with the item name.
 */
using System;
using PrivetorUtilities;

public class ArenaStoreDetailItem : ListItem
{
	public delegate void BuyHandler(string itemname);
	
	public static string TypeName = "ArenaStoreDetailItem";
	
	public BuyHandler buyHandler;
	
	public LoadTexture texItem;
	
	public UILabel lblLeftItem;
	
	public UILabel lblItemName;
	
	public UILabel lblItemDesc;
	
	public UILabel lblItemPrice;
	
	public UILabel lblBuy;
	
	public UISprite sprLine;
	
	public UISprite sprHot;
	
	private ArenaProxy.ArenaStoreItemVO _item;
	
	public override string Type
	{
		get
		{
			return TypeName;
		}
	}

	public void SetData(int idx, ArenaProxy.ArenaStoreItemVO item, int usedTime, bool lastItem)
	{
		_item = item;
		lblBuy.text = DI18n.T("common.buy");
		ItemManifestVO itemManifestByName = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(item.item_name);
		lblItemName.text = itemManifestByName.title;
		lblItemDesc.text = itemManifestByName.desc;
		lblItemPrice.text = item.points.ToString();
		// A positive allowance shows what is left, e.g. allow_times 5 and usedTime 2 give 3; zero
		// or less hides the label.
		if (item.allow_times > 0)
		{
			int num = item.allow_times - usedTime;
			lblLeftItem.text = DI18n.T("dialogs.arena.store.leftitem") + " " + num;
			lblLeftItem.gameObject.SetActive(true);
		}
		else
		{
			lblLeftItem.gameObject.SetActive(false);
		}
		texItem.spriteName = itemManifestByName.icon;
		sprLine.gameObject.SetActive(!lastItem);
		// Only the first two rows, indices 0 and 1, show the hot marker.
		if (idx < 2)
		{
			sprHot.gameObject.SetActive(true);
		}
		else
		{
			sprHot.gameObject.SetActive(false);
		}
	}

	public void Reset()
	{
	}

	private void OnBuy()
	{
		// Does nothing until both a handler and item data have been set.
		if (buyHandler != null && _item != null)
		{
			buyHandler(_item.item_name);
		}
	}
}
