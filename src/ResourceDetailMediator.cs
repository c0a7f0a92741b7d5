/*
 * Mediates the resource detail dialog, whose swap panel has a summary page (index 0) listing five
 * resources and an item page (index 1) listing items that raise one resource's output. Pressing a
 * resource calls Boost, which records it in info and builds the item page; BackHome rebuilds the
 * resource data and returns to page 0. Resource and rate notifications refresh the summary only
 * while info is set, and item updates rebuild the list only while page 1 is showing. The table
 * reads shopItems through CellOfList and GetTotalNum.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using System.Linq;
using PureMVC.Interfaces;
using UnityEngine;
using PrivetorUtilities;

public class ResourceDetailMediator : DialogMediator<ResourceDetail>
{
	
	public new const string NAME = "resourcedetailMediator";
	/// <summary>
	/// Resource picked by the player. It is null until the first Boost, and ResetInfo replaces it
	/// whenever fresh data for the same type is built.
	/// </summary>
	private ResourceItem.ResourceInfo info;
	/// <summary>
	/// Shop entries for the item page, built by UpdateItems. GetTotalNum reports 0 while this is
	/// null.
	/// </summary>
	ArrayList shopItems;
	
	/// <summary>
	/// Separator placed between each caption and its formatted number in the summary.
	/// </summary>
	string SepreateStr = ": [fde2ac]"; 

	public ResourceDetailMediator() : base(NAME, "resourceDetails") {}
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("RESOURCE_CHANGED");
		list.Add("RESOURCE_RATE_CHANGED");
		list.Add("ITEM_UPDATED");
		return list;
	}
	
	public ResourceDetail ResourceDetail
	{
		get
		{
			if (DialogContentComponent != null) return DialogContentComponent;
			else return null;
		}
	}
	
	
	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification (notification);
		// Notifications are ignored while there is no dialog or content.
		if (Dialog == null || this.DialogContent == null) return;
		switch (notification.Name)
		{
		case "RESOURCE_CHANGED":
		case "RESOURCE_RATE_CHANGED":
			if (this.info != null)
			{
				ResetData();
			}
			break;
		case "ITEM_UPDATED":
			// The item page is rebuilt only while it is the page being shown.
			if (this.info != null && this.ResourceDetail.swapPanel.CurrentPageIndex == 1)
			{
				UpdateItems(info);
			}
			break;
		}
	}
	
	/// <summary>
	/// Builds a ResourceInfo for food, wood, stone, ore and gold, in that order, from the city's
	/// current rates and stock, then hands the list to the view. Along the way, ResetInfo swaps in
	/// the fresh entry for the selected resource.
	/// </summary>
	protected void ResetData()
	{
		List<object> troopsData = new List<object>();
		ResourceItem.ResourceInfo infoFood = new ResourceItem.ResourceInfo();
		infoFood.rate = CityDetail.resource_rates["food"];
		infoFood.owned = CityDetail.resources["food"];
		infoFood.type = "food";
		infoFood.name = "food";
		infoFood.image = "food";
		troopsData.Add(infoFood);
		ResetInfo(infoFood);
		
		ResourceItem.ResourceInfo infoWood = new ResourceItem.ResourceInfo();
		infoWood.rate = CityDetail.resource_rates["wood"];
		infoWood.owned = CityDetail.resources["wood"];
		infoWood.type = "wood";
		infoWood.name = "wood";
		infoWood.image = "wood";
		troopsData.Add(infoWood);
		ResetInfo(infoWood);
		
		ResourceItem.ResourceInfo infoStone = new ResourceItem.ResourceInfo();
		infoStone.rate = CityDetail.resource_rates["stone"];
		infoStone.owned = CityDetail.resources["stone"];
		infoStone.type = "stone";
		infoStone.name = "stone";
		infoStone.image = "stone";
		troopsData.Add(infoStone);
		ResetInfo(infoStone);
		
		ResourceItem.ResourceInfo infoOre = new ResourceItem.ResourceInfo();
		infoOre.rate = CityDetail.resource_rates["ore"];
		infoOre.owned = CityDetail.resources["ore"];
		infoOre.type = "ore";
		infoOre.name = "ore";
		infoOre.image = "ore";
		troopsData.Add(infoOre);
		ResetInfo(infoOre);
		
		ResourceItem.ResourceInfo infoGold = new ResourceItem.ResourceInfo();
		infoGold.rate = CityDetail.resource_rates["gold"];
		// Drops any unit_consumption entry from the gold rate map. The gold branch of
		// UpdateSummary reads only production and boosts.
		if (infoGold.rate.ContainsKey("unit_consumption"))
			infoGold.rate.Remove("unit_consumption");
		infoGold.owned = CityDetail.resources["gold"];
		infoGold.type = "gold";
		infoGold.name = "gold";
		infoGold.image = "gold";
		
		troopsData.Add(infoGold);
		ResetInfo(infoGold);
		
		this.ResourceDetail.SetResourceInfo(troopsData);
	}
	
	void ResetInfo(ResourceItem.ResourceInfo resInfo)
	{
		// Only the entry that matches the selected type replaces info, so the summary shows the
		// latest numbers without the selection changing. For example, with wood selected, only
		// infoWood triggers UpdateSummary.
		if (this.info != null && this.info.type == resInfo.type)
		{
			this.info = resInfo;
			UpdateSummary(resInfo);
		}
	}
	
	protected CityDetail CityDetail
	{
		get
		{
			return ((CityProxy) Facade.RetrieveProxy("cityProxy")).City;
		}
	}
	
	public override void OnRegister()
	{
		base.OnRegister();
		
	}
	
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated (request);
		// Without a content component, nothing is wired.
		if (this.ResourceDetail == null) return;
		
		this.ResourceDetail.clickHandler = Boost;
		this.ResourceDetail.swapPanel.tableView.itemForRowAtIndexPath = CellOfList;
		this.ResourceDetail.swapPanel.tableView.numOfRows = GetTotalNum;
		
		// BackHome is subscribed for later returns and also called once now, so the dialog opens
		// on the summary page with fresh data.
		this.ResourceDetail.swapPanel.BackHomeHandler += BackHome;
		BackHome(null, null);
		
		// Page 1 swaps the close button for a back button; every other page shows close.
		this.ResourceDetail.swapPanel.PageOpened += (sender, e) => {
			(Dialog as MainDialog).HasGoBackButton = this.ResourceDetail.swapPanel.CurrentPageIndex == 1;
			(Dialog as MainDialog).HasCloseButton = this.ResourceDetail.swapPanel.CurrentPageIndex != 1;
		};
		
		(Dialog as MainDialog).GoBack += (sender, e) => {
			this.ResourceDetail.swapPanel.OpenPreviousPage();
		};
	}
	
	/// <summary>
	/// The buy-and-use, use and buy handlers read the ShopItemVO from the event body and pass its
	/// name to PlayerProxy. The two buying handlers also pass its tab type and the resource
	/// purchase type.
	/// </summary>
	private void HandleBuyAndUseItemHandler(object sender, ListItem.ItemEventArgs e)
	{
		ListItem.ItemEventArgs ent = e;
		PlayerProxy proxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
		proxy.BuyAndUse((ent.body as ShopItemVO).name, (ent.body as ShopItemVO).tabType, StoreKitManager.TYPE_RES);
	}
	
	private void HandleUseItemHandler(object sender, EventArgs e)
	{
		ListItem.ItemEventArgs ent = e as ListItem.ItemEventArgs;
		PlayerProxy proxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
		proxy.UseItem((ent.body as ShopItemVO).name);
	}
	
	private void HandleBuyItemHandler(object sender, EventArgs e)
	{
		ListItem.ItemEventArgs ent = e as ListItem.ItemEventArgs;
		PlayerProxy proxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
		proxy.BuyItem((ent.body as ShopItemVO).name, (ent.body as ShopItemVO).tabType, StoreKitManager.TYPE_RES);
	}
	
	public void Boost(object target = null, ListItem.ItemEventArgs args = null)
	{
		// args.body is taken as the pressed resource's ResourceInfo. Storing it in info enables
		// the refreshes in HandleDialogNotification.
		info = args.body as ResourceItem.ResourceInfo;
		
		UpdateItems(info);
	}
	
	public void UpdateItems( ResourceItem.ResourceInfo info)
	{
		List<ItemManifestVO> items = ItemsManifestProxy.itemsManifestVO.GetItemByShopTabKey(ItemType.resource);
		
		// Keeps resource bundles whose ext_args target matches this resource.
		items = items.FindAll(delegate(ItemManifestVO item) { return item.type == "Items::Types::ResourceBundle" && item.ext_args.target == info.type ? true : false; });
		
		// The first boost whose lowercased type contains the resource type adds its sub-items by
		// name, and the break stops the search after that one match. Only the boost type is
		// lowercased, not info.type.
		List<BuffInfoVO> buffList = BuffInfoProxy.Instance.GetBoosts();
		for (int i = 0; i < buffList.Count; i++)
		{
			if (buffList[i].type.ToLower().Contains(info.type.ToString()))
			{
				for (int j = 0; j < buffList[i].subItems.Count; j++)
				{
					items.Add(ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(buffList[i].subItems[j]));
				}
				break;
			}
		}
		
		UpdateSummary(info);
		
		// The page opens before shopItems is rebuilt; the ReloadData below is what shows the new
		// entries.
		this.ResourceDetail.swapPanel.OpenPageAt(1, items);
		shopItems = ItemProxy.getInstance().ItemManifestToShopItem(items, ItemType.resource, true, true);
		// The scroll position goes back to the top before the reload.
		this.ResourceDetail.swapPanel.tableView.ResetPosition();
		this.ResourceDetail.swapPanel.tableView.ReloadData();
	}
	
	private void UpdateSummary(ResourceItem.ResourceInfo info)
	{
		Dictionary<string, object> resDict = new Dictionary<string, object>();
		resDict["Resource"] = DI18n.T("common." + info.name);
		this.ResourceDetail.lblTitle.text = DI18n.T("dialogs.fortress.hourly", resDict);
		
		long foodProduction = 0;
		long infoRate = 0;
		long researchRate = 0;
		long wildRate = 0;
		long itemRate = 0;
		long troopRate = 0;
		
		Dictionary<string, long> rates = info.rate;
		
		// Gold uses production alone as its base and adds only the boost percentage. For example,
		// production 500 with boosts 10 gives 500 + 500*10/100 = 550.
		if (info.name == "gold")
		{
			foodProduction = rates["production"];
			itemRate = rates["boosts"] * foodProduction / 100;
		}
		else
		{
			// Other resources add base_rate to production and apply each percentage to that sum,
			// multiplying before dividing. For example, production 1000, base_rate 200, research
			// 10, wilderness 5 and boosts 20 give 1200 + 120 + 60 + 240.
			foodProduction = rates["production"] + rates["base_rate"];
			researchRate = rates["research"] * foodProduction / 100;
			wildRate = rates["wilderness"] * foodProduction / 100;
			itemRate = rates["boosts"] * foodProduction / 100;
			// Only food subtracts upkeep, the sum of unit and stationed consumption. Continuing
			// the example above, 300 + 100 leaves a total of 1220.
			if (info.name == "food") troopRate = rates["unit_consumption"] + rates["stationed_consumption"];
		}

		long totalRate = foodProduction + researchRate + wildRate + itemRate - troopRate;

		
		// The six labels receive, in order, the base, research, wilderness, item, troop and total
		// rates computed above.
		this.ResourceDetail.lPopulation.text = DI18n.T("dialogs.fortress.baserate") + SepreateStr + Utils.FormattedNumber(foodProduction);
		this.ResourceDetail.lIdlePopulation.text = DI18n.T("dialogs.resource.researchrate") + SepreateStr + Utils.FormattedNumber(researchRate);
		this.ResourceDetail.lPopulationCap.text = DI18n.T("dialogs.resource.wildsrate") + SepreateStr + Utils.FormattedNumber(wildRate);
		this.ResourceDetail.happy.text = DI18n.T("dialogs.resource.itemsrate") + SepreateStr + Utils.FormattedNumber(itemRate);
		this.ResourceDetail.taxRate.text = DI18n.T("dialogs.resource.trooprate") + SepreateStr + Utils.FormattedNumber(troopRate);
		this.ResourceDetail.protections.text = DI18n.T("dialogs.resource.totalrate") + SepreateStr + Utils.FormattedNumber(totalRate);
	}
	
	/// <summary>
	/// Rebuilds every resource entry before returning to page 0, so the summary is current.
	/// </summary>
	public void BackHome(object target = null, EventArgs args = null)
	{
		ResetData();
		this.ResourceDetail.swapPanel.OpenPageAt(0, null);
	}
	
	private ListItem CellOfList (TableView tableView, int index)
	{
		// Handlers are attached only when a row is newly created, so reused rows do not collect
		// duplicate subscriptions.
		ShopListItem item = tableView.DequeueReusableItem(ShopListItem.TypeName) as ShopListItem;
		
		if (item == null)
		{
			item = tableView.CreatNewItem(this.ResourceDetail.swapPanel.itemTemplate) as ShopListItem;
			item.BuyItemHandler += HandleBuyItemHandler;
			item.BuyAndUseItemHandler += HandleBuyAndUseItemHandler;
			item.UseItemHandler += HandleUseItemHandler;
		}
		// Out-of-range rows are returned without new data.
		if (index >= 0 && index < this.shopItems.Count)
		{
			item.Data = this.shopItems[index];
			item.UpdateContent();
		}
		return item;
	}
	
	private int GetTotalNum(TableView tableView)
	{
		return shopItems != null ? shopItems.Count : 0;
	}
}
