using System.Collections.Generic;

/// <summary>
/// One row of a shop or item list. ItemProxy fills it from the item manifest and the player's
/// counts; dialogs also build rows by hand (rewards, chest contents, the free speed-up).
/// The layout fields (item_height and the two selections) belong to the list that shows it and
/// go back to their defaults with RestoreItemData.
/// </summary>
public class ShopItemVO
{
	public const float height_default = 220f;

	public ItemManifestVO manifest;
	public string name;
	public string icon;
	public string type;
	public string title;
	public string desc;
	public string tabType;
	public string toaster_use;
	public string dialogTitle;
	public string mysteryDetailDesc;
	public int price;
	public int ownedNum;
	public int player_level;
	public int bought_count;
	public int contained_rubies;
	public int levelup_chest_id;
	public bool visible;
	public bool unique;
	public bool buyable;
	public bool useable;
	public bool canUse;
	public bool haveUseAndBuy;
	public bool haveChestButton;
	public bool isFreeItem;
	public bool isRecommend;
	public bool showDtail;
	public bool showMysteryDetail;
	public bool levelup_chest;
	public bool isShowHeader = true;
	public bool hasCloseButton = true;
	public Dictionary<string, object> contained_items;
	public Dictionary<string, object> contained_eqs;
	public Dictionary<string, object> show_items;
	public List<DragonArmor> show_eqs;
	public RequirementsVO requirements;
	public privetor.ProtoItemsManifest.ExtendedArgsPair ext_args;

	public float item_height = height_default;
	public int use_selection = 1;
	public int buy_selection = 2;

	/// <summary>
	/// The manifest's sale price (a running sales event first); a row without a manifest sells at
	/// its price.
	/// </summary>
	public int sale_price
	{
		get { return manifest != null ? manifest.sale_price : price; }
	}

	public bool on_sale
	{
		get { return manifest != null && manifest.on_sale; }
	}

	public void RestoreItemData()
	{
		item_height = height_default;
		use_selection = 1;
		buy_selection = 2;
	}
}
