using System;
using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;

// The commerce part's jobs, each started as the player starts the game and done through the
// chrome's buttons and the dialogs' buttons, against the stand-in server's shop and events
// (CommerceRoutes): the player holds one food pack and 100 rubies.
[Collection("Game")]
public class CommerceTests : GameTest
{
	public CommerceTests() : base(Start.Player)
	{
	}

	static PlayerVO Player { get { return PlayerProxy.Instance.PlayerVO; } }

	// The open dialog content of this class.
	static T Open<T>() where T : Component
	{
		T found = null;
		Assert.True(Host.RunUntil(() => (found = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy)) != null, 300), "no " + typeof(T).Name + " open");
		return found;
	}

	// The player presses an enabled button (a component or an object).
	static void Press(object button)
	{
		GameObject target = button as GameObject ?? ((Component)button).gameObject;
		UIImageButton image = target.GetComponent<UIImageButton>();
		Assert.True(image == null || image.isEnabled, target.name + " is disabled");
		target.SendMessage("OnClick");
		Host.Run(2);
	}

	void Wait(string dialogId)
	{
		Until(() => IsOpen(dialogId), dialogId + " did not open; open: " + string.Join(", ", Dialogs.OpenedDialogIdentifiers));
	}

	void Until(Func<bool> done, string what)
	{
		Assert.True(Host.RunUntil(done, 300), what + "; asked: " + string.Join(", ", requests.Skip(Math.Max(0, requests.Count - 4)))
			+ (Host.Exceptions.Count > 0 ? "; threw " + Host.Exceptions[0] : ""));
	}

	// The row of a table that shows this item.
	T Row<T>(TableView table, Func<T, bool> shows) where T : class
	{
		T row = null;
		Until(() => (row = table.VisibleItems.OfType<T>().FirstOrDefault(shows)) != null, "no such " + typeof(T).Name);
		return row;
	}

	// Job 47: the chrome's shop: a food pack bought on the resources tab and a speed-up on its tab,
	// the food pack used (its food reaches the city), a chest's contents shown, and a chest that
	// costs more rubies than the player has refused at once (the payment list is asked instead).
	[Fact]
	public void ShopBuysTwoItemsUsesOneAndRefusesADearOne()
	{
		Chrome.SendMessage("OpenShopItem");
		Wait("shopDialog");
		ShopDialog shop = Open<ShopDialog>();
		Press(shop.Navigation.GetButtonAt(1));
		ShopListItemEx food = Row<ShopListItemEx>(shop.tableView, r => ((ShopItemVO)r.Data).name == GameServer.FOOD_ITEM);
		Press(food.buyButton);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 2, "the food pack was not bought");
		Press(shop.Navigation.GetButtonAt(2));
		Press(Row<ShopListItemEx>(shop.tableView, r => ((ShopItemVO)r.Data).name == GameServer.SPEEDUP_5M).buyButton);
		Until(() => Player.GetItemQuantity(GameServer.SPEEDUP_5M) == 1, "the speed-up was not bought");
		Assert.Equal(100 - GameServer.SHOP_ITEMS[GameServer.FOOD_ITEM] - GameServer.SHOP_ITEMS[GameServer.SPEEDUP_5M], Player.rubies);

		long food0 = CityProxy.GetInstance().City.resources["food"];
		Press(shop.Navigation.GetButtonAt(1));
		Press(Row<ShopListItemEx>(shop.tableView, r => true).useButton);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 1, "the food pack was not used");
		Assert.True(Requested("POST api/player_items/" + GameServer.FOOD_ITEM + ".json 200"));
		// The server holds the food without the city's production since the start.
		Assert.InRange(CityProxy.GetInstance().City.resources["food"], food0 + GameServer.FOOD_PACK_FOOD - 100, food0 + GameServer.FOOD_PACK_FOOD);

		Press(shop.Navigation.GetButtonAt(4));
		ShopListItemEx chest = Row<ShopListItemEx>(shop.tableView, r => true);
		Press(chest.detailIco);
		Wait("shopItemDetails");
		ShopItemDetails details = Open<ShopItemDetails>();
		Assert.Equal(1, details.tableView.DataCount);
		PressClose("shopItemDetails");
		int asked = requests.Count(r => r.StartsWith("POST api/player_items.json"));
		Press(chest.buyButton);
		Press(Open<LoadingSceneConfirmationDialog>().confirmButton);
		Wait("paymentDialog");
		Assert.Equal(asked, requests.Count(r => r.StartsWith("POST api/player_items.json")));
		Assert.Empty(Host.Exceptions);
	}

	// Job 49: the header's ruby button opens the payment dialog, which lists the store's packages
	// (as their offers) at the store's price; a package chosen stays unpaid: the store cancels it,
	// the server is asked to verify nothing and no rubies come.
	[Fact]
	public void PaymentListsThePackagesAndAChosenOneStaysUnpaid()
	{
		Press(Chrome.header.buyRubiesButton);
		Wait("paymentDialog");
		PaymentDialog payment = Open<PaymentDialog>();
		PaymentOfferItem offer = Row<PaymentOfferItem>(payment.tableView, r => ((PromotionVO)r.Data).ruby_package == GameServer.PAYOUTS[1]);
		Assert.Equal(StoreKitPayment.PRICE, offer.lblPrice.text);
		Press(offer.transform.Find("BuyButton"));
		Until(() => !IsOpen("paymentDialog") && !StoreKitManager.IsPaying, "the payment did not end");
		Assert.Equal(100, Player.rubies);
		Assert.DoesNotContain(requests, r => r.StartsWith("POST api/pay"));
		Assert.Empty(Host.Exceptions);
	}

	// Job 50: the payment dialog lists the packages and pops the spend reward; then the chrome
	// shows the current offer, the beginner offer, which opens with its promotion at the store's
	// price; buying it stays unpaid. The payment dialog's live-ops offer opens the offer tool with
	// its own promotion.
	[Fact]
	public void OffersOpenWithTheirPromotionAndStayUnpaid()
	{
		Assert.False(Chrome.HasOfferToolIcon);
		Press(Chrome.header.buyRubiesButton);
		Wait("paymentDialog");
		Wait("blueLightDialog");
		PressClose("blueLightDialog");
		PressClose("paymentDialog");
		Until(() => Chrome.HasOfferToolIcon && Dialogs.OpenedDialogIdentifiers.Count == 0, "no offer on the chrome");
		Chrome.SendMessage("ClickOfferTool");
		Wait("beginner_offer_dialog");
		BeginnerOfferDialog beginner = Open<BeginnerOfferDialog>();
		Assert.Equal(GameServer.BEGINNER_OFFER_ID, beginner.Promotion.id);
		Assert.Equal(StoreKitPayment.PRICE, beginner.btnPayment.GetComponentInChildren<UILabel>().text);
		Press(beginner.btnPayment);
		Until(() => beginner.BuyButtonEnabled && !StoreKitManager.IsPaying, "the payment did not end");
		Assert.Equal(100, Player.rubies);
		PressClose("beginner_offer_dialog");

		Press(Chrome.header.buyRubiesButton);
		Wait("paymentDialog");
		PaymentOfferItem liveOps = Row<PaymentOfferItem>(Open<PaymentDialog>().tableView, r => ((PromotionVO)r.Data).id == GameServer.OFFER_ID);
		Press(liveOps.transform.Find("MoreButton"));
		Wait("offer_tool");
		Assert.Equal(GameServer.OFFER_ID, Open<OfferToolDialog>().Promotion.id);
		Assert.Empty(Host.Exceptions);
	}

	// Job 51: the purchase event: the first day's reward (a day the player bought rubies) is
	// claimed, its button then off; the second day, not joined, leads to the ruby packages.
	[Fact]
	public void PurchaseEventDayIsClaimedAndAnUnjoinedDayLeadsToThePackages()
	{
		Chrome.SendMessage("ClickOfferEvent");
		Wait("offer_event_dialog");
		OfferEventDialog dialog = Open<OfferEventDialog>();
		OfferEventRowItem[] days = null;
		Until(() => (days = dialog.table.GetComponentsInChildren<OfferEventRowItem>().OrderBy(d => d.Index).ToArray()).Length == 2, "no days");
		Press(days[0].btnReceive);
		Until(() => !days[0].btnReceive.isEnabled, "the first day's reward was not claimed");
		Assert.Equal(2, server.PlayerItems[GameServer.FOOD_ITEM]);
		Press(days[1].btnReceive);
		Wait("paymentDialog");
		Assert.Single(requests, r => r.StartsWith("POST api/purchase_events/"));
		Assert.Empty(Host.Exceptions);
	}

	// Job 52: the chrome's daily sale lists the food pack at its sale price; bought twice, the day's
	// purchases are used up and its buy button goes off.
	[Fact]
	public void DailySaleIsBoughtUntilTheDaysPurchasesAreUsedUp()
	{
		Chrome.SendMessage("OpenDailySale");
		Wait("daily_sale_dialog");
		DailySaleListItem sale = Row<DailySaleListItem>(Open<DailySalePanel>().tableView, r => r.Item.item_name == GameServer.FOOD_ITEM);
		Assert.Equal(GameServer.DAILY_SALE_PRICE.ToString(), sale.lblSellPrice.text);
		Press(sale.buyImageBtn);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 2, "the sale was not bought");
		sale = Row<DailySaleListItem>(Open<DailySalePanel>().tableView, r => r.Item.item_name == GameServer.FOOD_ITEM);
		Press(sale.buyImageBtn);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 3, "the sale was not bought again");
		sale = Row<DailySaleListItem>(Open<DailySalePanel>().tableView, r => r.Item.item_name == GameServer.FOOD_ITEM);
		Until(() => !sale.buyImageBtn.isEnabled, "the sale can still be bought");
		Assert.Equal(100 - 2 * GameServer.DAILY_SALE_PRICE, Player.rubies);
		Assert.Empty(Host.Exceptions);
	}


}
