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

	// The player presses a button he could press (a component or an object).
	static void Press(object button)
	{
		GameObject target = button as GameObject ?? ((Component)button).gameObject;
		AssertPressable(target);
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

	// The player closes, each by its close button, the dialogs open over this one (the packages').
	void CloseOver(string id)
	{
		CloseTopUntil(id);
		Until(() => Dialogs.OpenedDialogIdentifiers.SequenceEqual(new[] { id }) && UnityEngine.Object.FindObjectsOfType<BasicDialog>().All(d => d.ID == id), "the dialogs over " + id + " did not close");
	}

	// The player closes the top dialog by its close button until this one is on top (a dialog's
	// close closes the top one, and a covered one can't be pressed).
	void CloseTopUntil(string id)
	{
		Host.Run(30);
		for (int i = 0; i < 10 && Dialogs.CurrentOpenedDialogID != id; i++)
		{
			PressClose(Dialogs.CurrentOpenedDialogID);
			Host.Run(30);
		}
	}

	// The player opens a popup list and picks one of its items.
	static void Pick(UIPopupList list, string item)
	{
		Press(list);
		Press(list.transform.parent.Find("Drop-down List").GetComponentsInChildren<UILabel>().First(l => l.text == item));
	}

	// The player closes a chest's box (the chest dialog) by its close button, once its chest has opened.
	void CloseBox()
	{
		ChestDialog box = null;
		Until(() => (box = UnityEngine.Object.FindObjectsOfType<ChestDialog>().LastOrDefault(d => d.ID == "shopItemDetailsBoxAnim" && d.CloseButton.activeInHierarchy)) != null, "the box is not shown");
		Press(box.CloseButton);
		Until(() => !IsOpen("shopItemDetailsBoxAnim"), "the box stays");
	}

	// What the item details (or a chest's box) list: each item's icon and count.
	static string DetailsShown()
	{
		return string.Join(",", Open<ShopItemDetails>().GetComponentsInChildren<ShopItemDetailsItem>().Select(i => i.image.spriteName + i.lblnum.text));
	}

	// The row of a table that shows this item.
	T Row<T>(TableView table, Func<T, bool> shows) where T : class
	{
		T row = null;
		Until(() => (row = table.VisibleItems.OfType<T>().FirstOrDefault(shows)) != null, "no such " + typeof(T).Name);
		return row;
	}

	// The chrome's shop: a food pack bought on the resources tab and a speed-up on its tab
	// (the owned box then shows only the speed-ups held, and still does when the shop reopens; the
	// all box all again),
	// the food pack used (its food reaches the city), a chest's contents shown, ten chests bought
	// by the row's quantity choice and used at once (their box shows all they gave), and a hundred, more rubies than the player has, refused at once
	// (the payment list is asked instead).
	[Fact]
	public void ShopBuysTwoItemsUsesOneAndRefusesADearOne()
	{
		Chrome.SendMessage("OpenShopItem");
		Wait("shopDialog");
		ShopDialog shop = Open<ShopDialog>();
		Press(shop.Navigation.GetButtonAt(1));
		ShopListItemEx food = Row<ShopListItemEx>(shop.tableView, r => ((ShopItemVO)r.Data).name == GameServer.FOOD_ITEM);
		// The rows shown are the tab's items only (no blank template row), each pressed by one message.
		ListItem[] shown = shop.GetComponentsInChildren<ListItem>();
		Assert.Equal(shop.tableView.VisibleItems.Count, shown.Length);
		Assert.All(shown, r => Assert.Single(((DListItem)r).bgButton.GetComponents<UIButtonMessage>()));
		Press(food.buyButton);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 2, "the food pack was not bought");
		Press(shop.Navigation.GetButtonAt(2));
		Press(Row<ShopListItemEx>(shop.tableView, r => ((ShopItemVO)r.Data).name == GameServer.SPEEDUP_5M).buyButton);
		Until(() => Player.GetItemQuantity(GameServer.SPEEDUP_5M) == 1, "the speed-up was not bought");
		Assert.Equal(100 - GameServer.SHOP_ITEMS[GameServer.FOOD_ITEM] - GameServer.SHOP_ITEMS[GameServer.SPEEDUP_5M], Player.rubies);
		Func<string[]> shownNames = () => shop.tableView.VisibleItems.OfType<ShopListItemEx>().Select(r => ((ShopItemVO)r.Data).name).ToArray();
		Press(shop.OwnedCheckBox);
		Until(() => shownNames().Contains(GameServer.SPEEDUP_5M) && shownNames().All(n => Player.GetItemQuantity(n) > 0), "not only the owned speed-ups are shown");
		// The shop reopened keeps the owned filter.
		PressClose("shopDialog");
		Until(() => shop == null, "the shop did not close");
		Chrome.SendMessage("OpenShopItem");
		Wait("shopDialog");
		shop = Open<ShopDialog>();
		Press(shop.Navigation.GetButtonAt(2));
		Until(() => shop.OwnedCheckBox.isChecked && !shop.AllCheckBox.isChecked && shownNames().Contains(GameServer.SPEEDUP_5M) && shownNames().All(n => Player.GetItemQuantity(n) > 0), "the owned filter was not kept");
		Press(shop.AllCheckBox);
		Until(() => shownNames().Any(n => Player.GetItemQuantity(n) == 0), "not all speed-ups are shown");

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
		// The row's fold opens its quantity choices, ten to buy chosen: ten chests bought at once.
		Func<ShopListItemEx> chestRow = () => Row<ShopListItemEx>(shop.tableView, r => ((ShopItemVO)r.Data).name == GameServer.CHEST_ITEM);
		Press(chestRow().fold_bt);
		Until(() => chestRow().popupBuy.gameObject.activeInHierarchy && chestRow().popupBuy.enabled, "the chest's row does not fold open");
		Assert.Equal(new[] { "x1", "x10", "x100", "x1000" }, chestRow().popupBuy.items);
		Assert.Equal(new[] { "x10", (10 * GameServer.SHOP_ITEMS[GameServer.CHEST_ITEM]).ToString() }, new[] { chestRow().popupBuy.selection, chestRow().saleGemLabel.text });
		Press(chestRow().buyButton);
		Until(() => Player.GetItemQuantity(GameServer.CHEST_ITEM) == 10 && server.PlayerItems[GameServer.CHEST_ITEM] == 10, "ten chests were not bought");
		// Held, they show their use choice too.
		Until(() => chestRow().popupUse.gameObject.activeInHierarchy, "no use choice");
		Assert.Equal(new[] { "x1", "x10", "x100" }, chestRow().popupUse.items.Take(3));
		// Ten used at once: their box shows all ten chests' contents, which come.
		Pick(chestRow().popupUse, "x10");
		Press(chestRow().useButton);
		Wait("shopItemDetailsBoxAnim");
		Until(() => DetailsShown() == GameServer.FOOD_ITEM + "x50," + GameServer.SPEEDUP_5M + "x20", "the box shows " + DetailsShown());
		CloseBox();
		Assert.Equal(new[] { 0, 51, 21 }, new[] { GameServer.CHEST_ITEM, GameServer.FOOD_ITEM, GameServer.SPEEDUP_5M }.Select(i => server.PlayerItems[i]));
		// A hundred cost more rubies than the player has: refused at once.
		Pick(chestRow().popupBuy, "x100");
		int asked = requests.Count(r => r.StartsWith("POST api/player_items.json"));
		Press(chestRow().buyButton);
		Press(Open<LoadingSceneConfirmationDialog>().confirmButton);
		Wait("paymentDialog");
		Assert.Equal(asked, requests.Count(r => r.StartsWith("POST api/player_items.json")));
		Assert.Empty(Host.Exceptions);
	}

	// The header's ruby button opens the payment dialog, which lists the store's packages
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

	// The payment dialog lists the packages and pops the spend reward (and the beginner
	// protection's offer, its product's price known, once a start; the chrome's icon for it stays
	// hidden with its group, as no safety boost runs); then the chrome
	// shows the current offer, the beginner offer, which opens with its promotion at the store's
	// price; buying it stays unpaid. The payment dialog's live-ops offer opens the offer tool with
	// its own promotion (no protection offer over it), a row for each of its items; its persistent
	// offer (theme 2) opens the bonus dialog at the store's price, with its one header, and its buy
	// stays unpaid.
	[Fact]
	public void OffersOpenWithTheirPromotionAndStayUnpaid()
	{
		Assert.False(Chrome.HasOfferToolIcon);
		Press(Chrome.header.buyRubiesButton);
		Wait("paymentDialog");
		Wait("blueLightDialog");
		Wait("beginner_protection_dialog");
		Assert.False(Chrome.beginnerProtectionGroup.activeInHierarchy || Chrome.btnBeginnerProtection.gameObject.activeInHierarchy);
		PressClose("blueLightDialog");
		PressClose("paymentDialog");
		PressClose("beginner_protection_dialog");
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
		Host.Run(30);
		Assert.DoesNotContain("beginner_protection_dialog", Dialogs.OpenedDialogIdentifiers);
		PaymentOfferItem liveOps = Row<PaymentOfferItem>(Open<PaymentDialog>().tableView, r => ((PromotionVO)r.Data).id == GameServer.OFFER_ID);
		Press(liveOps.transform.Find("MoreButton"));
		Wait("offer_tool");
		OfferToolDialog tool = Open<OfferToolDialog>();
		Assert.Equal(GameServer.OFFER_ID, tool.Promotion.id);
		Assert.Equal(new[] { "ruby_item", GameServer.FOOD_ITEM }, tool.SubContainer.GetComponentsInChildren<OfferToolItemRow>().Select(r => r.Item.name));
		PressClose("offer_tool");
		Press(Row<PaymentOfferItem>(Open<PaymentDialog>().tableView, r => ((PromotionVO)r.Data).id == GameServer.BONUS_OFFER_ID).transform.Find("MoreButton"));
		Wait("beginnerOfferBonusDialog");
		BeginnerOfferBonusDialog bonus = Open<BeginnerOfferBonusDialog>();
		Assert.Equal(StoreKitPayment.PRICE, bonus.lblPrice.text);
		Assert.Equal(1, bonus.tableView.DataCount);
		Assert.Single(bonus.GetComponentsInChildren<OfferHeader>(true));
		Press(bonus.btnButton);
		Until(() => !IsOpen("beginnerOfferBonusDialog") && !IsOpen("paymentDialog") && !StoreKitManager.IsPaying, "the bonus offer's payment did not end");
		Assert.Equal(100, Player.rubies);
		Assert.Empty(Host.Exceptions);
	}

	// The purchase event: its banner leads to the ruby packages; the first day's reward (a
	// day the player bought rubies) is claimed, its button then off; the second day, not joined,
	// leads to the ruby packages.
	[Fact]
	public void PurchaseEventDayIsClaimedAndAnUnjoinedDayLeadsToThePackages()
	{
		Chrome.SendMessage("ClickOfferEvent");
		Wait("offer_event_dialog");
		OfferEventDialog dialog = Open<OfferEventDialog>();
		Press(dialog.banner);
		Wait("paymentDialog");
		CloseOver("offer_event_dialog");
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

	// The chrome's daily sale lists the food pack at its sale price; bought twice, the day's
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



	// The chrome's daily login: the two days logged in are claimed in turn (a food pack,
	// then two), then the claim button goes off.
	[Fact]
	public void DailyLoginRewardsAreClaimedDayByDay()
	{
		Chrome.SendMessage("ClickDailyLogin");
		Wait("dailyLogin");
		DailyLoginPanel login = Open<DailyLoginPanel>();
		Press(login.btnClaim);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 2, "the first day was not claimed");
		Press(login.btnClaim);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 4 && !login.btnClaim.isEnabled, "the second day was not claimed");
		Assert.Empty(Host.Exceptions);
	}

	// The chrome's seven-day sign-in lists the week's rewards from its table; today's (the
	// third day's three food packs) is claimed, a later day's can't be yet. The first two days'
	// claimed too, it shows on closing the rewards to come, closed by their button. The seventh
	// day's chest shows its contents.
	[Fact]
	public void SevenDaySignInClaimsTodaysReward()
	{
		Chrome.SendMessage("SevenLoginRewardClicked");
		Wait("sevenloginrewarddialog");
		SevenLoginRewardItem[] days = null;
		Until(() => (days = Open<SevenLoginRewardDialog>().grid.GetComponentsInChildren<SevenLoginRewardItem>()).Length == 7, "the week is not listed");
		SevenLoginRewardItem today = days[(int)GameServer.SEVEN_DAY_TODAY];
		Assert.False(days[(int)GameServer.SEVEN_DAY_TODAY + 1].receiveButton.isEnabled);
		Assert.False(days[(int)GameServer.SEVEN_DAY_TODAY + 1].receivedLabel.gameObject.activeSelf);
		// The seventh day's chest shows its contents.
		Press(days[6].GetComponentsInChildren<DropItempanel>().Single());
		Wait("shopItemDetails");
		Assert.Equal(1, Open<ShopItemDetails>().tableView.DataCount);
		PressClose("shopItemDetails");
		Until(() => !IsOpen("shopItemDetails"), "the chest's contents did not close");
		Press(today.receiveButton);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 1 + (int)GameServer.SEVEN_DAY_TODAY + 1 && today.receivedLabel.gameObject.activeSelf, "today's reward was not claimed");
		Press(days[0].receiveButton);
		Press(days[1].receiveButton);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 1 + 3 + 1 + 2, "the first days' rewards were not claimed");
		PressClose("sevenloginrewarddialog");
		Wait("loginrewardgetdialog");
		Press(Open<LoginRewardGetDialog>().transform.Find("CloseButton"));
		Until(() => !IsOpen("loginrewardgetdialog"), "the coming rewards did not close");
		Assert.Empty(Host.Exceptions);
	}

	// The chrome's daily activity claims the finished task's reward (the unfinished one
	// has no claim button); the daily treasure is claimed in its open window, then its claim
	// button is off.
	[Fact]
	public void DailyTaskAndDailyTreasureAreClaimedOnce()
	{
		Chrome.SendMessage("OnDailyActivityClicked");
		Wait("dailyactivityreward");
		TableView tasks = Open<DailyActiveReward>().tableView;
		Assert.False(Row<DailyActiveRewardListItem>(tasks, r => ((DailyActivityProxy.DailyTaskVO)r.Data).id == "train").btnClaim.gameObject.activeSelf);
		Press(Row<DailyActiveRewardListItem>(tasks, r => ((DailyActivityProxy.DailyTaskVO)r.Data).id == "login").btnClaim);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 1 + GameServer.DAILY_TASK_REWARD && tasks.DataCount == 1, "the task's reward was not claimed");
		PressClose("dailyactivityreward");

		Chrome.SendMessage("OnDailyTreasureClicked");
		Wait("dailyTreasure");
		DailyTreasurePanel treasure = Open<DailyTreasurePanel>();
		Host.Run(45);
		Assert.True(treasure.claimBtn.isEnabled, "the treasure's window is not open");
		Press(treasure.claimBtn);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 2 + GameServer.DAILY_TASK_REWARD && treasure.flag1.activeSelf, "the treasure was not claimed");
		Host.Run(45);
		Assert.False(treasure.claimBtn.isEnabled);
		Assert.Empty(Host.Exceptions);
	}

	// The chrome's countdown chests: the next chest, its countdown over, is opened; the one
	// after it waits for its own countdown (its open button off).
	[Fact]
	public void CountdownChestOpensAndTheNextWaits()
	{
		Chrome.SendMessage("OnCountdownGiftClicked");
		Wait("COUNT_DOWN_GIFT_DIALOG");
		TableView chests = Open<CountdownGiftDialog>().tvChests;
		CountdownGiftChest next = null;
		Until(() => (next = chests.CellForRowAtIndexPath(0) as CountdownGiftChest) != null && next.btnOpen.isEnabled, "no chest to open");
		Press(next.btnOpen);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 3, "the chest was not opened");
		Host.Run(45);
		Assert.False(((CountdownGiftChest)chests.CellForRowAtIndexPath(0)).btnOpen.isEnabled);
		Assert.Empty(Host.Exceptions);
	}

	// The chrome's prize draw: a play (the player holds no ticket: for its rubies) turns
	// the prizes over; the slot picked shows the prize won (a food pack), which the player gets, and
	// the header shows the rubies left. A multiplay's ten prizes come in the reward chest (it has
	// no close button), claimed by its button. The draw then closes by its close button, shown
	// again.
	[Fact]
	public void PrizeDrawPlaysForRubiesAndGivesItsPrizes()
	{
		Chrome.SendMessage("ClickMinigame");
		Wait("minigame");
		MinigameDialog draw = Open<MinigameDialog>();
		Until(() => draw.EventData != null && draw.PlayButton.activeSelf, "the draw is not shown");
		MinigameItem picked = Play(draw, "mini_games");
		Until(() => picked.Manifest.item.name == GameServer.FOOD_ITEM && Player.GetItemQuantity(GameServer.FOOD_ITEM) == 2, "the prize was not won");
		Assert.Equal(100 - GameServer.MINIGAME_RUBIES, server.City.Rubies);
		Assert.Equal((100 - GameServer.MINIGAME_RUBIES).ToString(), Chrome.header.buyRubiesButton.Balance);

		Until(() => draw.MultiplayButton.activeSelf, "the draw did not start again");
		Press(draw.MultiplayButton);
		Wait("shopItemDetailsBoxAnim");
		Assert.Equal(0, server.City.Rubies);
		ShopItemDetails chest = Open<ShopItemDetails>();
		Assert.False(UnityEngine.Object.FindObjectsOfType<BasicDialog>().First(d => d.ID == "shopItemDetailsBoxAnim").CloseButton.activeInHierarchy);
		Press(chest.useButton);
		Until(() => !IsOpen("shopItemDetailsBoxAnim") && draw.PlayButton.activeSelf, "the chest was not claimed");
		Assert.Equal("0", Chrome.header.buyRubiesButton.Balance);
		GameObject close = UnityEngine.Object.FindObjectsOfType<MainDialog>().Last(d => d.ID == "minigame").CloseButton;
		Assert.True(close.activeInHierarchy, "the draw has no close button");
		Press(close);
		Until(() => !IsOpen("minigame"), "the draw did not close");
		Assert.Empty(Host.Exceptions);
	}

	// The player plays a draw once and, the prizes turned over, picks a slot.
	MinigameItem Play(MinigameDialog draw, string game)
	{
		int played = requests.Count(r => r == "POST api/" + game + "/play_game 200");
		Until(() => draw.PlayButton.activeSelf, "no play button");
		Press(draw.PlayButton);
		MinigameItem picked = draw.ItemSlots[4];
		Until(() => picked.collider.enabled && requests.Count(r => r == "POST api/" + game + "/play_game 200") == played + 1, "the prizes were not turned over");
		Press(picked);
		return picked;
	}

	// The chrome's wheel: each play gives the prize its turn stops at, shown in the reward
	// pop-up (the first claimed by its claim button); the fourth, a key, opens the chest's first key
	// slot. A multiplay that the rubies left don't pay for leads to the payment list instead, whose
	// blue-light chest shows the tier's reward (a chest: its details) and its claim closes it.
	[Fact]
	public void WheelGivesItsPrizesAndAKeyOpensAChestSlot()
	{
		Chrome.SendMessage("OpenWheelGame");
		Wait("wheelGame");
		WheelGame wheel = Open<WheelGame>();
		Until(() => wheel.EventData != null, "the wheel is not shown");
		Press(wheel.transform.Find("InfoButton"));
		PlayerTests.AssertHelpShownAndClosed("wheelgame.info");
		foreach (int[] won in new[] { new[] { 2, 0 }, new[] { 2, 2 }, new[] { 5, 2 } })
		{
			Play(wheel, "wheel_games");
			Wait("single_item_reward_dialog");
			Assert.Equal(won, new[] { Player.GetItemQuantity(GameServer.FOOD_ITEM), Player.GetItemQuantity(GameServer.SPEEDUP_5M) });
			// The first reward is claimed by its claim button, the others closed.
			if (won[1] == 0) Press(Open<SingleItemReward>().lblClaim.transform.parent);
			else PressClose("single_item_reward_dialog");
			Until(() => UnityEngine.Object.FindObjectsOfType<BasicDialog>().All(d => d.ID != "single_item_reward_dialog"), "the reward did not close");
		}
		Assert.False(wheel.chestKeys[0].activeSelf);
		Play(wheel, "wheel_games");
		Until(() => wheel.chestKeys[0].activeSelf, "the key did not open the chest's slot");
		Assert.Equal(100 - 4 * GameServer.MINIGAME_RUBIES, server.City.Rubies);
		Until(() => wheel.MultiplayButton.activeSelf, "the wheel did not start again");
		Press(wheel.MultiplayButton);
		Wait("paymentDialog");
		Press(Row<BlueLightItem>(Open<PaymentDialog>().tableView, r => true).bar.transform.Find("ChestButton"));
		Wait("blueLightDialog");
		Host.Run(30);
		// The tier's reward, a chest, shows its contents; the claim button (the packages open) closes
		// the rewards.
		// (The payment dialog's first opening popped them up too: they show twice.)
		Func<BlueLightDialog> rewards = () => UnityEngine.Object.FindObjectsOfType<BasicDialog>().Last(d => d.ID == "blueLightDialog" && d.gameObject.activeInHierarchy).Content.GetComponent<BlueLightDialog>();
		Press(Row<BlueLightListItem>(rewards().tableView, r => ((ShopItemVO)r.Data).name == GameServer.CHEST_ITEM).detailIco);
		Wait("shopItemDetails");
		PressClose("shopItemDetails");
		Until(() => !IsOpen("shopItemDetails"), "the chest's details stay");
		Press(rewards().btnCombine);
		Press(rewards().btnCombine);
		Until(() => !IsOpen("blueLightDialog") && IsOpen("paymentDialog"), "the rewards stay: " + string.Join(",", Dialogs.OpenedDialogIdentifiers));
		Assert.DoesNotContain(requests, r => r.StartsWith("POST api/wheel_games/play_game 422"));
		Assert.Empty(Host.Exceptions);
	}

	// The chrome's link game: its board first shows face up (with the first-time panel);
	// played, the boxes close; two boxes of a pair opened with tokens give the pair's prize (a
	// chest; the second box asks by the first-play tip, cancelled once, then confirmed with its box
	// ticked, so it asks no more). A box already open is refused with the server's reason. On a new board, open-all
	// takes the tokens held and rubies for the other boxes, as its confirmation names; the two
	// chests used from the shop each open their box and give their food packs and speed-ups; the
	// gift code's beginner chest (its details and its box list them) gives its speed-ups (held on the
	// speed-up tab, offered by an upgrade's speed-up), boosts and rename items.
	[Fact]
	public void LinkGamePairOpenedGivesItsPrize()
	{
		Chrome.SendMessage("ClickLinkgame");
		Wait("LinkGameMediator_DIALOG");
		Wait("linkGameFirstPanel");
		PressClose("linkGameFirstPanel");
		LinkGameDialog game = Open<LinkGameDialog>();
		Until(() => game.ItemSlots != null && game.ItemSlots.Length == GameServer.LINK_GAME_BOARD.Length && game.ItemSlots[0].Manifest != null, "the board is not shown");
		Press(game.transform.Find("PlayButton"));
		Until(() => game.btnLabel.activeSelf, "the game did not start");
		int first = Array.IndexOf(GameServer.LINK_GAME_BOARD, GameServer.CHEST_ITEM), second = Array.IndexOf(GameServer.LINK_GAME_BOARD, GameServer.CHEST_ITEM, first + 1);
		Press(game.ItemSlots[first]);
		Until(() => Requested("POST api/link_games/" + GameServer.LINK_GAME_ID + "/open.json 200") && game.currentTokens == 4, "the first box was not opened");
		// The second box asks first (the first-play tip): cancelled, nothing opens; confirmed with
		// its box ticked, the box opens, and the tip asks no more.
		Press(game.ItemSlots[second]);
		Wait("isfirstOnclickComfirm");
		Press(Open<IsFirstOnclickDialog>().transform.Find("CancelButton"));
		Until(() => !IsOpen("isfirstOnclickComfirm"), "the tip stays");
		Assert.Equal(4, game.currentTokens);
		Press(game.ItemSlots[second]);
		Wait("isfirstOnclickComfirm");
		IsFirstOnclickDialog tip = Open<IsFirstOnclickDialog>();
		Press(tip.CbxSkipFight);
		Press(tip.transform.Find("ConfirmButton"));
		Until(() => Player.GetItemQuantity(GameServer.CHEST_ITEM) == 1 && game.currentTokens == 3, "the pair's prize did not come");
		Press(game.ItemSlots[first]);
		Assert.False(IsOpen("isfirstOnclickComfirm"));
		Until(() => Requested("POST api/link_games/" + GameServer.LINK_GAME_ID + "/open.json 422"), "an open box was not refused");
		Press(Open<LoadingSceneConfirmationDialog>().confirmButton);
		Until(() => !IsOpen("confirmation"), "the refusal stays");
		Press(game.transform.Find("PrizesButton"));
		Wait("linkGameRewardInfoPanel");
		Assert.Equal(4, Open<LinkGameRewardPanel>().GetComponentsInChildren<LinkGameRewardItem>().Length);
		PressClose("linkGameRewardInfoPanel");
		Until(() => !IsOpen("linkGameRewardInfoPanel"), "the prizes did not close");
		Press(game.freeButton);
		Press(Open<LoadingSceneConfirmationDialog>().confirmButton);
		Until(() => Requested("POST api/link_games/" + GameServer.LINK_GAME_ID + "/refresh.json 200") && game.hideCount == GameServer.LINK_GAME_BOARD.Length, "the board was not refreshed");
		Press(game.transform.Find("PlayButton"));
		Until(() => game.btnLabel.activeSelf, "the game did not start again");
		int rubies = 100 - (game.hideCount - game.currentTokens) * GameServer.LINK_GAME_RUBIES;
		Press(game.transform.Find("PlayButton"));
		Press(Open<LoadingSceneConfirmationDialog>().confirmButton);
		Until(() => game.currentTokens == 0 && Player.rubies == rubies && server.City.Rubies == rubies && Player.GetItemQuantity(GameServer.CHEST_ITEM) == 2, "open-all did not take the tokens and rubies it named");
		Wait("linkGameRewardPanel");
		PressClose("linkGameRewardPanel");
		Until(() => !IsOpen("linkGameRewardPanel"), "the prizes stay");
		// Its help button shows the first-time panel again.
		Press(game.transform.Find("HelpButton"));
		Wait("linkGameFirstPanel");
		PressClose("linkGameFirstPanel");
		Until(() => !IsOpen("linkGameFirstPanel"), "the help stays");
		// The settings' gift code gives the beginner chest (the player's items tell of it with the
		// next item answer).
		Chrome.OpenSettings();
		Wait("settingsDialog");
		Host.Run(10);
		Press(Open<SettingsDialog>().SettingsPanel.list.ServicesSettings.btnGiftGode);
		GiftGodePanel gift = Open<SettingsDialog>().GiftGodePanel;
		gift.CurrentGiftGode.SendMessage("OnSelect", true);
		gift.CurrentGiftGode.SendMessage("OnInput", GameServer.GIFT_CODE);
		Press(gift.transform.Find("SendButton"));
		Until(() => server.PlayerItems.ContainsKey(GameServer.GIFT_CODE_ITEM), "no beginner chest given");
		PressClose("settingsDialog");
		Chrome.SendMessage("OpenShopItem");
		Wait("shopDialog");
		ShopDialog shop = Open<ShopDialog>();
		Press(shop.Navigation.GetButtonAt(4));
		// Each chest used opens its box, which shows what the chest holds.
		Func<string> shown = DetailsShown;
		for (int held = 1; held >= 0; held--) {
			Press(Row<ShopListItemEx>(shop.tableView, r => ((ShopItemVO)r.Data).name == GameServer.CHEST_ITEM).useButton);
			Until(() => Player.GetItemQuantity(GameServer.CHEST_ITEM) == held && IsOpen("shopItemDetailsBoxAnim"), "the chest was not used or its box not opened");
			Until(() => shown() == GameServer.FOOD_ITEM + "x5," + GameServer.SPEEDUP_5M + "x2", "the box shows " + shown());
			CloseBox();
		}
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 2 + 10 && Player.GetItemQuantity(GameServer.SPEEDUP_5M) == 1 + 4, "the chests gave nothing");
		Assert.Equal(new[] { 0, 12, 5 }, new[] { GameServer.CHEST_ITEM, GameServer.FOOD_ITEM, GameServer.SPEEDUP_5M }.Select(i => server.PlayerItems[i]));
		// The beginner chest's details list what it holds; used, its box shows them and they come.
		const string beginnerChest = "Blinkx1,Hopx1,Skipx1,AtlagenHarvestNanosDayx1,DryadForestNanosDayx1,OreadStoneNanosDayx1,EpeoradMetalsNanosDayx1,GeneralRenamex2";
		ShopListItemEx beginner = Row<ShopListItemEx>(shop.tableView, r => ((ShopItemVO)r.Data).name == GameServer.GIFT_CODE_ITEM);
		Press(beginner.detailIco);
		Wait("shopItemDetails");
		Until(() => shown() == beginnerChest, "the details show " + shown());
		PressClose("shopItemDetails");
		Until(() => !IsOpen("shopItemDetails"), "the details stay");
		int renames = server.PlayerItems[GameServer.RENAME_ITEM];
		Press(beginner.useButton);
		Wait("shopItemDetailsBoxAnim");
		Until(() => shown() == beginnerChest, "the box shows " + shown());
		Until(() => server.PlayerItems[GameServer.GIFT_CODE_ITEM] == 0 && server.PlayerItems["Blink"] == 1 && server.PlayerItems[GameServer.FOOD_BOOST] == 1 && server.PlayerItems[GameServer.RENAME_ITEM] == renames + 2
			&& Player.GetItemQuantity("Skip") == 1, "the beginner chest gave nothing");
		// Its short speed-ups are held on the speed-up tab.
		CloseBox();
		Press(shop.Navigation.GetButtonAt(2));
		foreach (string speedUp in new[] { "Blink", "Hop", "Skip" })
			Assert.EndsWith(": 1", Row<ShopListItemEx>(shop.tableView, r => ((ShopItemVO)r.Data).name == speedUp).ownedLabel.text);
		// Blink, used on the home's upgrade, takes its half minute off it.
		PressClose("shopDialog");
		JobSpeedupDialog upgrade = CoreTests.OpenSpeedUpDialogOfAnUpgrade("Home");
		JobVO job = CityProxy.GetInstance().City.GetJob("building", false);
		int runAt = job.run_at;
		Press(Row<ShopListItem>(upgrade.tableView, r => ((ShopItemVO)r.Data).name == "Blink").useButton);
		Until(() => CityProxy.GetInstance().City.GetJob(job.id).run_at == runAt - 30 && server.PlayerItems["Blink"] == 0, "Blink did not speed the upgrade up");
		lock (server.City.Lock) Assert.Equal(runAt - 30, (int)server.City.Jobs.Find(j => (long)j["id"] == job.id)["run_at"]);
		Assert.Empty(Host.Exceptions);
	}

	// The chrome's point event: its donation offers the food pack; nothing chosen, it can't
	// be donated; the player's pack donated gives its points, which reach the first tier (its
	// chest opens and its speed-up comes, to the player's items too).
	[Fact]
	public void PointEventDonationReachesTheFirstTier()
	{
		Chrome.SendMessage("ClickFive");
		Wait("five_dialog");
		FivePanel points = Open<FivePanel>();
		Press(points.transform.Find("DonateButton"));
		Wait("five_donate_dialog");
		FiveDonatePanel donate = Open<FiveDonatePanel>();
		Assert.False(donate.donateButton.GetComponent<UIImageButton>().isEnabled);
		donate.fiveDonateItems[0].slider.sliderValue = 1f;
		Press(donate.donateButton);
		Until(() => points.playerScore.text.Contains(GameServer.POINT_EVENT_ITEMS[GameServer.FOOD_ITEM].ToString()) && Player.GetItemQuantity(GameServer.FOOD_ITEM) == 0, "the donation's points did not come");
		Assert.True(points.yourRewardGroup.rewardScores[0].texOpen.gameObject.activeSelf);
		Assert.Equal(1, server.PlayerItems[GameServer.SPEEDUP_5M]);
		Assert.Equal(1, Player.GetItemQuantity(GameServer.SPEEDUP_5M));
		Press(points.transform.Find("RewardButton"));
		Wait("five_reward_dialog");
		Assert.Equal(2 * GameServer.POINT_TIERS.Length, Open<FiveRewardPanel>().GetComponentsInChildren<FiveRewardDetail>().Length);
		PressClose("five_reward_dialog");
		Until(() => !IsOpen("five_reward_dialog"), "the rewards did not close");
		Press(points.yourRewardGroup.rewardScores[1]);
		Wait("five_reward_single");
		FiveRewardInfoPanel tier = Open<FiveRewardInfoPanel>();
		Assert.EndsWith(GameServer.POINT_TIERS[1].ToString(), tier.GetComponentsInChildren<FiveRewardDetail>().Single().lblRankTitle.text);
		Press(tier.btnOkLabel.transform.parent);
		Until(() => !IsOpen("five_reward_single"), "the tier's rewards did not close");
		Assert.Empty(Host.Exceptions);
	}

	// The festival the login brings stands in the city; tapped, its sale lists its items
	// (the food pack and the speed-up), and the food pack is bought there.
	[Fact]
	public void FestivalSaleOpensFromTheCityAndSells()
	{
		BuildingSlotDynamic festival = null;
		Until(() => (festival = UnityEngine.Object.FindObjectsOfType<BuildingSlotDynamic>().FirstOrDefault(b => b.doHit != null && b.doHit.Method.Name == "OnFestivalUI")) != null, "no festival in the city");
		Host.Tap(festival.gameObject);
		Wait("festival_dialog");
		Assert.Equal(new[] { "festival_dialog" }, Dialogs.OpenedDialogIdentifiers);
		FestivalDialog sale = Open<FestivalDialog>();
		Assert.Equal(2, sale.tableView.DataCount);
		Assert.Equal(2, sale.GetComponentsInChildren<ShopListItem>().Length);
		Press(Row<ShopListItem>(sale.tableView, r => ((ShopItemVO)r.Data).name == GameServer.FOOD_ITEM).buyButton);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 2, "the food pack was not bought");
		Assert.Empty(Host.Exceptions);
	}

	// The chrome's dummy-item event: its trade-in takes the player's food pack for points
	// and a speed-up, made over time (then, no pack left, it can't be claimed); its ranking shows
	// the member's rank with the points and its alliance.
	[Fact]
	public void DummyItemTradeInAndRanks()
	{
		AllianceTests.JoinAllianceOne();
		Chrome.SendMessage("OnDummyItemClicked");
		Wait("DUMMY_ITEM_DIALOG");
		DummyItemDialog dummy = Open<DummyItemDialog>();
		// Its event and ranking pages stand once.
		Assert.Equal(new[] { 1, 1 }, new[] { dummy.GetComponentsInChildren<DummyItemEventInfoPage>(true).Length, dummy.GetComponentsInChildren<DummyItemRankSwapPanel>(true).Length });
		Press(dummy.eventsPage.btnCheckProduce);
		Assert.True(dummy.jobsPage.gameObject.activeInHierarchy && !dummy.eventsPage.gameObject.activeSelf, "no trade-ins under way shown");
		Press(UnityEngine.Object.FindObjectsOfType<MainDialog>().Last(d => d.ID == "DUMMY_ITEM_DIALOG").GoBackButton);
		Press(Row<DummyItemEventEntry>(dummy.eventsPage.tableView, e => true));
		DummyItemEventCom tradeIn = Row<DummyItemEventCom>(dummy.eventInfoPage.tableView, r => true);
		Press(tradeIn.btnClaim);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 0 && Row<DummyItemEventCom>(dummy.eventInfoPage.tableView, r => true).jobGO.activeInHierarchy, "the trade-in did not start");
		// Its claim button hidden, the produce caption goes with it.
		Assert.False(Row<DummyItemEventCom>(dummy.eventInfoPage.tableView, r => true).lblProduce.gameObject.activeInHierarchy);
		// The trade-in takes time: the production page lists it; its speed-up (for rubies) makes it.
		MainDialog frame = UnityEngine.Object.FindObjectsOfType<MainDialog>().Last(d => d.ID == "DUMMY_ITEM_DIALOG");
		Press(frame.GoBackButton);
		Press(dummy.eventsPage.btnCheckProduce);
		InTrainingListItem making = null;
		Until(() => (making = dummy.jobsPage.GetComponentsInChildren<InTrainingListItem>().FirstOrDefault(r => r.vo != null && r.vo.queue == "dummy_items")) != null, "the production page lists no trade-in");
		Press(making.speedButton);
		Wait(JobSpeedupDialogMediator.NAME);
		Press(Open<JobSpeedupDialog>().btnInstant);
		Until(() => Player.GetItemQuantity(GameServer.SPEEDUP_5M) == 1 && !IsOpen(JobSpeedupDialogMediator.NAME), "the trade-in was not made");
		Press(frame.GoBackButton);
		Press(Row<DummyItemEventEntry>(dummy.eventsPage.tableView, e => true));
		Until(() => !Row<DummyItemEventCom>(dummy.eventInfoPage.tableView, r => true).btnClaim.isEnabled, "a trade-in without its pack can be claimed");
		// Its job ended, the row's speed-up, progress, time and price are hidden.
		tradeIn = Row<DummyItemEventCom>(dummy.eventInfoPage.tableView, r => true);
		Assert.DoesNotContain(new Component[] { tradeIn.speedButton, tradeIn.progressBar, tradeIn.remiantime, tradeIn.lblSpeedRuby }, c => c.gameObject.activeInHierarchy);

		Press(dummy.tabPanel.Navigation.GetButtonAt(1));
		DummyItemRankPage ranks = dummy.rankPage.dummyItemRankPage;
		DummyItemRankItem self = Row<DummyItemRankItem>(ranks.tvRanks, r => r.lblName.text == "Player");
		Assert.Equal((40 + GameServer.DUMMY_TRADE_IN_POINTS).ToString(), self.lblPoint.text);
		Until(() => ranks.selfRankItem != null && ranks.selfRankItem.lblPoint.text == self.lblPoint.text, "no own rank");
		Assert.Equal("2", ranks.selfRankItem.lblRank.text);
		// A member's row names its alliance, as its own row does.
		Assert.Equal(GameServer.ALLIANCE_NAME, self.lblAlliance.text);
		Assert.Equal(self.lblAlliance.text, ranks.selfRankItem.lblAlliance.text);
		Assert.Equal(GameServer.ALLIANCE_NAME, Row<DummyItemRankItem>(ranks.tvRanks, r => r.lblName.text == GameServer.LEADER_NAME).lblAlliance.text);
		Press(dummy.rankPage.rankContent.transform.Find("RewardButton"));
		Until(() => dummy.rankPage.dummyItemRewardPage.gameObject.activeInHierarchy && dummy.rankPage.dummyItemRewardPage.grid.GetComponentsInChildren<TournamentRewardGroup>().Length == 1, "the rewards did not open");
		Assert.Empty(Host.Exceptions);
	}

	// The chrome's leaderboards open on the running tournament's ranking; the might
	// leaderboard is chosen from the types (each row a type) and ranks the player by its might; back
	// on the types, the troops killed leaderboard ranks the player first. A past tournament is chosen
	// from the results and shows its ranking. The glory entry shows its leaderboard types. Only a
	// member is offered the might leaderboard's alliance filter, which ranks the alliance's players;
	// the past tournament's filter does the same, and names the member's alliance; reopened, the
	// past tournament ranks the realm again, its filter back on the players, and filters once more.
	// The rewards' score bar shows the player's might gained against the milestones, and a
	// marker tapped its prize; the player trains troops at once and in time, and the bar has gone on.
	[Fact]
	public void LeaderboardsTournamentsAndGlory()
	{
		Chrome.SendMessage("OpenLeaderBoard");
		Wait("leaderboard_dialog");
		LeaderBoardDialog boards = Open<LeaderBoardDialog>();
		Row<LeaderBoardListItem>(boards.tournamentSwapPanel.tournamentPanel.tableView, r => r.nameLabel.text == GameServer.LEADER_NAME);
		Assert.Equal("Alliance might tournament", boards.tournamentSwapPanel.tournamentPanel.title.text);
		TournamentRewardDetail rewards = OpenTournamentRewards(boards);
		Assert.Single(rewards.grid.GetComponentsInChildren<TournamentRewardGroup>());
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { boards.GetComponentsInChildren<TournamentPanel>(true).Length, boards.GetComponentsInChildren<TournamentRewardDetail>(true).Length,
			boards.GetComponentsInChildren<LeaderBoardTypeList>(true).Length, boards.GetComponentsInChildren<LeaderBoardResultsList>(true).Length });
		Assert.Equal("Player", rewards.tournamentAlliancePower.self.contributors.text);
		// 1200 past the first milestone (1000), two thirds of the way to the second (1300).
		Assert.Equal(new[] { true, false, false }, rewards.scoreGroup.rewardScores.Select(s => s.texOpen.gameObject.activeSelf));
		Assert.Equal((115 + 196 * 2 / 3f) / 514, rewards.scoreGroup.progressBar.sliderValue, 3);
		Assert.EndsWith(PrivetorUtilities.Utils.FormattedNumber(1200), rewards.scoreGroup.lblScore.text);
		ScorePrize(rewards, 1);
		ScorePrize(rewards, 2);
		// The Tournament tab, where it stands, brings the standings back.
		Press(boards.tab.Navigation.GetButtonAt(boards.tab.GetPageIndex(LeaderBoardDialog.TOURNAMENT_TAB)));
		Until(() => boards.tournamentSwapPanel.CurrentPageIndex == 0, "the standings did not come back");
		Row<LeaderBoardListItem>(boards.tournamentSwapPanel.tournamentPanel.tableView, r => r.nameLabel.text == GameServer.LEADER_NAME);

		Press(boards.tab.Navigation.GetButtonAt(0));
		LeaderBoardTypeSwapPanel types = boards.leaderBoardTypeSwapPanel;
		Press(TypeRow(types, LeaderBoardResponse.MIGHT_TYPE));
		Assert.All(types.typeList.GetComponentsInChildren<LeaderBoardTypeListItem>(true), i => Assert.NotNull(i.type));
		// Each type is listed once.
		Assert.Equal(3, types.typeList.GetComponentsInChildren<LeaderBoardTypeListItem>(true).Length);
		Assert.Equal(PrivetorUtilities.Utils.FormattedNumber(Player.might), Row<LeaderBoardListItem>(types.mightPage.tableView, r => r.nameLabel.text == "Player").gainLabel.text);
		Assert.Equal(new[] { PrivetorUtilities.DI18n.T("common.player") }, types.mightPage.combox.items);
		// The page's own row stands once beside the table; its help shows and closes.
		Assert.Single(types.mightPage.GetComponentsInChildren<LeaderBoardListItem>(), i => i.transform.parent == types.mightPage.transform);
		Press(types.mightPage.GetComponentInChildren<HelpButton>());
		PlayerTests.AssertHelpShownAndClosed("info.leaderboard.might.desc");
		Press(types.mightPage.GoBackButton);
		Until(() => types.CurrentPageIndex == 0, "the back stays on the ranking");
		Press(TypeRow(types, LeaderBoardResponse.TROOP_KILLED_TYPE));
		Row<LeaderBoardListItem>(types.mightPage.tableView, r => r.nameLabel.text == "Player" && r.numberLabel.text == "1");

		Press(boards.tab.Navigation.GetButtonAt(2));
		Press(Row<LeaderBoardResultsListItem>(boards.resultsSwapPanel.resultsList.tableView, r => r.description.text == "Past tournament"));
		Until(() => Requested("GET api/tournaments/" + GameServer.TOURNAMENT_ID + " 200"), "the past tournament was not asked");
		Assert.Equal(GameServer.ALLIANCE_NAME, Row<LeaderBoardListItem>(boards.resultsSwapPanel.mightPage.tableView, r => r.nameLabel.text == GameServer.LEADER_NAME).allianceLabel.text);
		PressClose("leaderboard_dialog");
		Until(() => UnityEngine.Object.FindObjectsOfType<LeaderBoardDialog>().Length == 0, "the leaderboards did not close");

		Chrome.SendMessage("OpenGloryEntry");
		Wait("glory_leaderboard_dialog");
		Until(() => Open<GloryLeaderBoardDialog>().leaderBoardTypeSwapPanel.typeList.GetComponentsInChildren<LeaderBoardTypeListItem>().Length > 0, "no glory leaderboards");
		// The glory tab's opening loads the might board.
		Until(() => Open<GloryLeaderBoardDialog>().leaderBoardTypeSwapPanel.mightPage.tableView.DataCount > 0, "no glory might board");
		Assert.Single(Open<GloryLeaderBoardDialog>().GetComponentsInChildren<LeaderBoardTypeList>(true));
		PressClose("glory_leaderboard_dialog");
		Until(() => UnityEngine.Object.FindObjectsOfType<GloryLeaderBoardDialog>().Length == 0, "the glory leaderboards did not close");

		// Fifty Conscripts (2 might each) trained at once bring the player to the second milestone.
		int conscripts = server.City.Units["Conscript"];
		TapSlot(CityProxy.GetInstance().City.GetBuildingByType("Garrison").slot);
		Wait(TroopDialog.NAME);
		TroopDialog garrison = Open<TroopDialog>();
		Press(garrison.tabPanel.Navigation.GetButtonAt(1));
		Press(Row<TroopListItem>(garrison.troopSwapPanel.troopList.tableView, r => ((TroopManifestVO)r.Data).type == "Conscript").bgButton);
		garrison.troopSwapPanel.troopDetail.inputText.text = "50";
		Press(garrison.troopSwapPanel.troopDetail.instantTroopButton);
		Until(() => server.City.Units["Conscript"] == conscripts + 50, "no Conscripts trained");
		// Five more trained in time count once their time has passed.
		garrison.troopSwapPanel.troopDetail.inputText.text = "5";
		Press(garrison.troopSwapPanel.troopDetail.trainButton);
		JobVO training = null;
		Until(() => (training = CityProxy.GetInstance().City.GetJob("units", false)) != null, "no Conscripts in training");
		Until(() => training.RemainingTime() == 0, "the training lasts");
		PressClose(TroopDialog.NAME);
		Until(() => !IsOpen(TroopDialog.NAME), "the garrison stays");

		AllianceTests.JoinAllianceOne();
		Chrome.SendMessage("OpenLeaderBoard");
		Wait("leaderboard_dialog");
		rewards = OpenTournamentRewards(Open<LeaderBoardDialog>());
		Assert.Equal(new[] { true, true, false }, rewards.scoreGroup.rewardScores.Select(s => s.texOpen.gameObject.activeSelf));
		Assert.Equal((311 + 203 / 70f) / 514, rewards.scoreGroup.progressBar.sliderValue, 3);
		Assert.EndsWith(PrivetorUtilities.Utils.FormattedNumber(1310), rewards.scoreGroup.lblScore.text);
		ScorePrize(rewards, 0);
		TournamentAlliancePower power = rewards.tournamentAlliancePower;
		Until(() => power.allianceName.text == GameServer.ALLIANCE_NAME, "no alliance power");
		Assert.Equal(new[] { GameServer.LEADER_NAME, "Player" }, power.tableView.VisibleItems.OfType<TournamentAlliancePowerListItem>().Select(r => r.contributors.text).OrderBy(n => n));
		Assert.Empty(power.GetComponentsInChildren<TableViewItemMore>(true));
		Press(Open<LeaderBoardDialog>().tab.Navigation.GetButtonAt(0));
		types = Open<LeaderBoardDialog>().leaderBoardTypeSwapPanel;
		Press(TypeRow(types, LeaderBoardResponse.MIGHT_TYPE));
		Action<LeaderBoardMightPage> byAlliance = page => {
			Press(page.combox);
			Press(page.combox.transform.parent.Find("Drop-down List").GetComponentsInChildren<UILabel>().First(l => l.text == PrivetorUtilities.DI18n.T("common.alliance")));
			Row<LeaderBoardListItem>(page.tableView, r => r.nameLabel.text == GameServer.LEADER_NAME);
			Assert.Equal(new[] { GameServer.LEADER_NAME, "Player" }, page.tableView.VisibleItems.OfType<LeaderBoardListItem>().Select(r => r.nameLabel.text).OrderBy(n => n));
		};
		byAlliance(types.mightPage);
		Press(Open<LeaderBoardDialog>().tab.Navigation.GetButtonAt(2));
		LeaderBoardResultsSwapPanel results = Open<LeaderBoardDialog>().resultsSwapPanel;
		Press(Row<LeaderBoardResultsListItem>(results.resultsList.tableView, r => r.description.text == "Past tournament"));
		Assert.Equal(GameServer.ALLIANCE_NAME, Row<LeaderBoardListItem>(results.mightPage.tableView, r => r.nameLabel.text == "Player").allianceLabel.text);
		byAlliance(results.mightPage);
		Press(results.mightPage.GoBackButton);
		Press(Row<LeaderBoardResultsListItem>(results.resultsList.tableView, r => r.description.text == "Past tournament"));
		Row<LeaderBoardListItem>(results.mightPage.tableView, r => r.nameLabel.text == GameServer.LEADER_NAME);
		Assert.Equal(PrivetorUtilities.DI18n.T("common.player"), results.mightPage.combox.selection);
		byAlliance(results.mightPage);
		Assert.Empty(Host.Exceptions);
	}

	// The tournament's rewards, opened from its standings: an alliance tournament's show its power.
	TournamentRewardDetail OpenTournamentRewards(LeaderBoardDialog boards)
	{
		Row<LeaderBoardListItem>(boards.tournamentSwapPanel.tournamentPanel.tableView, r => r.nameLabel.text == GameServer.LEADER_NAME);
		Press(boards.tournamentSwapPanel.tournamentPanel.transform.Find("RewardsButton"));
		TournamentRewardDetail rewards = boards.tournamentSwapPanel.tournamentRewardDetail;
		Until(() => rewards.gameObject.activeInHierarchy && rewards.tournamentAlliancePower.gameObject.activeInHierarchy && !string.IsNullOrEmpty(rewards.tournamentAlliancePower.self.contributors.text), "the rewards did not open");
		return rewards;
	}

	// A marker of the rewards' score bar tapped: its milestone's prize shows after the rank rewards,
	// in place of the one shown before.
	void ScorePrize(TournamentRewardDetail rewards, int milestone)
	{
		Press(rewards.scoreGroup.rewardScores[milestone]);
		TournamentRewardGroup[] groups = null;
		Until(() => (groups = rewards.grid.GetComponentsInChildren<TournamentRewardGroup>()).Length == 2
			&& groups[1].titleLabel.text.StartsWith(GameServer.TOURNAMENT_MILESTONES[milestone].ToString()), "the milestone's prize is not shown");
		Assert.Equal(ItemProxy.getInstance().GetShopItemByName(GameServer.TOURNAMENT_MILESTONE_ITEMS[milestone]).title, groups[1].GetComponentInChildren<LeaderBoardRewardsItem>().name.text);
	}

	// The row of a leaderboard type on the types page.
	LeaderBoardTypeListItem TypeRow(LeaderBoardTypeSwapPanel types, string type)
	{
		LeaderBoardTypeListItem row = null;
		Until(() => (row = types.typeList.GetComponentsInChildren<LeaderBoardTypeListItem>().FirstOrDefault(i => i.type == type)) != null, "no leaderboard " + type);
		return row;
	}

	// The chrome's info bar lists the running events: an event's details open, and its
	// "go to" opens the event itself (the prize draw), as the details' "go to" does; the versions
	// tab lists the version's notes. Its pages are the ones made from their prefabs (no offer page).
	[Fact]
	public void InfoBarEventsLeadToThemAndVersionsShowTheirNotes()
	{
		Chrome.SendMessage("OpenOfferDialog");
		Wait("infoBarDlg");
		InfoBarDialog info = Open<InfoBarDialog>();
		Assert.Empty(info.GetComponentsInChildren<InfoBarOfferPage>(true));
		Assert.Single(info.GetComponentsInChildren<InfoBarEventPage>(true));
		Assert.Single(info.GetComponentsInChildren<InfoBarVersionPage>(true));
		InfoBarEventItem draw = Row<InfoBarEventItem>(info.eventPage.tableView, r => r.Data.event_type == InfoBarEventItem.MINI_GAME);
		Press(draw.btnMore);
		Wait("INFOBAR_EVENT_DETAIL");
		PressClose("INFOBAR_EVENT_DETAIL");
		Until(() => !IsOpen("INFOBAR_EVENT_DETAIL"), "the details did not close");
		Press(draw.btnGoTo);
		Wait(MinigameMediator.NAME);
		PressClose(MinigameMediator.NAME);
		Chrome.SendMessage("OpenOfferDialog");
		Wait("infoBarDlg");
		Press(Row<InfoBarEventItem>(Open<InfoBarDialog>().eventPage.tableView, r => r.Data.event_type == InfoBarEventItem.MINI_GAME).btnMore);
		Wait("INFOBAR_EVENT_DETAIL");
		Press(Open<InfoBarEventDetail>().btnGoTo);
		Wait(MinigameMediator.NAME);
		PressClose(MinigameMediator.NAME);

		Chrome.SendMessage("OpenOfferDialog");
		Wait("infoBarDlg");
		info = Open<InfoBarDialog>();
		Press(info.tabPanel.Navigation.GetButtonAt(1));
		Host.Run(30);
		InfoBarVersionItem version = Row<InfoBarVersionItem>(info.versionPage.tableView, r => r.lblVersion.text == GameServer.VERSION);
		Assert.True(version.item3.gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	// The info bar's server merge leads to the merge dialog (its help button shows its
	// help); the player agrees (and confirms), and the game starts again, with the merge's bonus
	// pop-up: it shows the merge's reward (the food packs, which the player holds), and its button
	// claims it. The server keeps the answer: disagreeing afterwards is refused.
	[Fact]
	public void ServerMergeIsAnsweredOnce()
	{
		ServerMergeDialog merge = OpenMerge();
		Press(merge.transform.Find("HelpButton"));
		Assert.True(merge.help.gameObject.activeInHierarchy, "the merge's help is not shown");
		Press(merge.transform.Find("AgreeButton"));
		Press(Open<LoadingSceneConfirmationDialog>().confirmButton);
		Until(() => Requested("POST api/merge_servers/agree.json 200") && (MainContainer.Instance == null || !PlayerHost.CityViewUp()), "the game did not start again");
		Assert.True(Host.RunUntil(PlayerHost.CityViewUp, 900), "the city did not come again");
		// The troop arena's store, read again from its cache, keeps its end time.
		Until(() => ArenaProxy.Instance.Store_end_time > 0, "the arena store's end time was lost");
		Until(() => Requested("GET api/merge_servers/rewards.json 200") && Requested("GET api/activities 200"), "the merge's bonus was not asked");
		// The start's pop-ups under the bonus stay; those opened over it are closed.
		Until(() => IsOpen("ServerMerged_POPUP"), "the merge's bonus did not pop up");
		CloseTopUntil("ServerMerged_POPUP");
		ServerMergedPopup bonus = Open<ServerMergedPopup>();
		Row<ShopItemDetailsDoubleItem>(bonus.tbvBonus, r => r.leftItem.lblnum.text == "x2");
		Assert.Equal(3, Player.GetItemQuantity(GameServer.FOOD_ITEM));
		Press(bonus.btnOK);
		Until(() => !IsOpen("ServerMerged_POPUP"), "the bonus was not claimed");

		Press(OpenMerge().transform.Find("DisagreeButton"));
		Until(() => Requested("POST api/merge_servers/disagree.json 422"), "a second answer was not refused");
		Assert.Empty(Host.Exceptions);
	}

	// The merge dialog, opened from the info bar's server merge event, its players listed.
	ServerMergeDialog OpenMerge()
	{
		Chrome.SendMessage("OpenOfferDialog");
		Wait("infoBarDlg");
		Press(Row<InfoBarEventItem>(Open<InfoBarDialog>().eventPage.tableView, r => r.Data.event_type == InfoBarEventItem.SERVER_MERGE).btnGoTo);
		Wait("ServerMerge_DLG");
		ServerMergeDialog merge = Open<ServerMergeDialog>();
		Until(() => merge.userTable.DataCount == 1, "the merge's players are not listed");
		return merge;
	}

	// The troop rows of an open battle report: the troops fought and survived.
	static string[] ReportTroops()
	{
		return UnityEngine.Object.FindObjectsOfType<ReportTroopDetail>().Where(r => r.gameObject.activeInHierarchy && r.lblName.text.StartsWith("troops."))
			.Select(r => r.lblFought.text + "/" + r.lblSurvived.text).OrderBy(t => t).ToArray();
	}

	// The chrome opens the troop arena, once the dialog that took its place is gone; its rival is
	// listed.
	ArenaDialog OpenArena(ArenaDialog gone, out ArenaFightListItem rival)
	{
		Until(() => gone == null, "the last dialog stays");
		Chrome.SendMessage("OpenArenaDialog");
		Wait("arenaDlg");
		ArenaDialog arena = Open<ArenaDialog>();
		ArenaFightListItem listed = null;
		Until(() => (listed = arena.fightListPage.fightList.GetComponentsInChildren<ArenaFightListItem>().FirstOrDefault(i => i.vo != null)) != null, "no rival listed");
		rival = listed;
		return arena;
	}

	// The chrome's troop arena lists the rival to fight; a battle without a general set
	// is refused with the arena's warning, which leads to the troop: a general and 95 Conscripts
	// (the march takes the arena's place). The fight is won (the rank counts up) and its report
	// opens, then again from the history. A troop row leads to the troop's setting again, and the
	// troop is dismissed (confirmed). The ranks list the player at his level; the rewards lay
	// out the thirteen tiers. The store sells the speed-up for the player's points.
	[Fact]
	public void TroopArenaSetsATroopFightsShowsTheReportAndSellsForPoints()
	{
		ArenaFightListItem rival;
		ArenaDialog arena = OpenArena(null, out rival);
		Assert.Equal("Champion", rival.nameLabel.text);
		Press(rival.battleButton);
		Assert.Equal("dialogs.arena.fightlist.no-general.tip", Open<LoadingSceneConfirmationDialog>().description.text);
		Press(Open<LoadingSceneConfirmationDialog>().confirmButton);
		Assert.False(Requested("POST api/arena/fight 200"));
		Wait("marchDialog");
		MarchSwapPanel march = Open<MarchSwapPanel>();
		for (int i = 0; i < 5 && march.CurrentPageID != "selectTroopList"; i++)
			Press(march.nextButton);
		march.selectTroopsList.GetComponentsInChildren<TroopUnitListItem>().First(r => r.type == "Conscript").inputTroopNum.text = "95";
		Press(march.marchButton);
		Until(() => Requested("POST api/arena/set_troops 200") && !IsOpen("marchDialog"), "no troop set");

		arena = OpenArena(arena, out rival);
		Press(rival.battleButton);
		Wait("battlereportDialog");
		Assert.Equal("dialogs.report.win 1", arena.fightListPage.winAnimation.titleLabel.text + " " + arena.fightListPage.winAnimation.countLabel.text);
		Assert.Equal(new[] { "90/0", "95/5" }, ReportTroops());
		PressClose("battlereportDialog");
		arena = OpenArena(arena, out rival);
		Press(arena.tabPanel.Navigation.GetButtonAt(2));
		Press(Row<ArenaHistoryItem>(arena.historyPage.historyList, r => r.lblPlayerName.text == "Champion"));
		Wait("battlereportDialog");
		Assert.Equal(new[] { "90/0", "95/5" }, ReportTroops());
		PressClose("battlereportDialog");

		arena = OpenArena(arena, out rival);
		Press(arena.fightListPage.transform.Find("HelpButton"));
		Press(arena.fightListPage.arenaDetailHelp.transform.Find("OKButton"));
		Assert.False(arena.fightListPage.arenaDetailHelp.gameObject.activeSelf);
		// A troop row leads to the troop's setting (the march); the dismiss button, confirmed,
		// dismisses the troop.
		Press(arena.fightListPage.troopSetting.GetComponentsInChildren<ArenaFightListTroopDetailItem>().First());
		Wait("marchDialog");
		PressClose("marchDialog");
		arena = OpenArena(arena, out rival);
		Press(arena.fightListPage.troopSetting.sprDismiss);
		Press(Open<LoadingSceneConfirmationDialog>().confirmButton);
		Until(() => Requested("POST api/arena/dismiss_troops 200") && ArenaProxy.Instance.GetBaseInfoVO().troops[ArenaProxy.Instance.GetBaseInfoVO().troop_index.ToString()].general == 0, "the troop was not dismissed");
		Press(arena.fightListPage.troopSetting.sprSetTeam);
		Until(() => arena.fightListPage.troopSetting.lblCurTeam.text.EndsWith("2"), "the next team is not active");
		Press(arena.tabPanel.Navigation.GetButtonAt(1));
		// The rank list gives the player his level.
		ArenaSubRankItem self = Row<ArenaSubRankItem>(arena.rankPage.subRankPage.tableView, r => r.vo != null && r.vo.playername == "Player");
		Assert.Equal("common.level-abbreviation" + Player.level, self.lblPlayerRank.text);
		Press(arena.rankPage.tabpanel.Navigation.GetButtonAt(1));
		var rows = arena.rankPage.subRewardPage.subRewardItem;
		ArenaSubRewardBadge first = rows[0].badgePrefab;
		Assert.True(first.gameObject.activeInHierarchy, "the first tier is not shown");
		Assert.Equal("dialogs.arena.reward.1st", first.lblRank.text);
		// Its thirteen tiers fill the rows, three a row.
		Assert.Equal("2001-5000 5001-10000", rows[3].badges[1].lblRank.text + " " + rows[4].badgePrefab.lblRank.text);
		Press(arena.tabPanel.Navigation.GetButtonAt(3));
		Press(Row<ArenaStoreDetailItem>(arena.storePage.storeDetail.tableView, r => true).transform.Find("BuyButton"));
		Until(() => Player.GetItemQuantity(GameServer.ARENA_STORE_ITEM) == 1, "the store item was not bought");
		Assert.Empty(Host.Exceptions);
	}

	// The ruby mine in the city opens the mines: the first, bought, gives its rubies once a
	// day (then its button is off and the city's mine closed), and, its term near its end, offers
	// its renewal (unpaid, by the packages); the second, not bought, leads to the packages; back
	// from them, the later button closes the mines.
	[Fact]
	public void RubyMineGivesItsRubiesOnceADay()
	{
		GameObject mine = null;
		Until(() => (mine = GameObject.Find("rubymineOpen")) != null, "no ruby mine in the city");
		Host.Tap(mine.transform.Find("rubymine").gameObject);
		Wait("rubymine_dialog");
		RubymineDialog mines = Open<RubymineDialog>();
		// The info button shows the mines' help; its OK button hides it.
		Press(mines.transform.Find("InfoButton"));
		Assert.True(mines.help.gameObject.activeSelf);
		Press(mines.help.transform.Find("OKButton"));
		Assert.False(mines.help.gameObject.activeSelf);
		Press(mines.mine0.getButton);
		Until(() => Player.rubies == 100 + GameServer.RUBY_MINE_RUBIES && !mines.mine0.getButton.isEnabled && !mine.activeSelf && GameObject.Find("rubymineClose") != null, "the mine's rubies did not come");
		// Its term ends in two days: the claim offers its renewal, which leads to the packages.
		Wait("rubymine_dialogpopup");
		Press(Open<RubyminePopup>().getButton);
		Wait("paymentDialog");
		CloseOver("rubymine_dialog");
		Press(mines.mine1.getButton);
		Wait("paymentDialog");
		CloseOver("rubymine_dialog");
		Press(mines.waitButton);
		Until(() => !IsOpen("rubymine_dialog"), "the mines' later button did not close them");
		Assert.Equal(100 + GameServer.RUBY_MINE_RUBIES, Player.rubies);
		Assert.Empty(Host.Exceptions);
	}

	// The chrome's resource bar opens the city status; on its boosts tab the training
	// queue's row lists the training boost. The food boost's row lists the food boost, which the
	// player buys and uses: it runs a day, on its row (the list is back at once) and on the
	// chrome's bar. The wood's row lists the wood boost, which runs on its row and raises the
	// city's wood production, shown on the resources tab with the dialog left open; its close
	// button closes the city status. The player of the item's answer is the login's: his might, his
	// wild, his campaign stage, his generals and the protection offer stay.
	[Fact]
	public void FoodAndWoodBoostsAreBoughtAndRunADay()
	{
		long might = Player.might;
		int[] generals = Player.assigned_generals;
		Chrome.SendMessage("OnResource");
		Wait("cityStatusDialog");
		CityStatusDialog status = Open<CityStatusDialog>();
		MainDialog dialog = UnityEngine.Object.FindObjectsOfType<MainDialog>().Last(d => d.ID == "cityStatusDialog");
		Press(status.TopTabPanel.Navigation.GetButtonAt(2));
		Press(Row<BuffinfoListItem>(status.Buffs.tableView, r => ((BuffInfoVO)r.Data).type == "troop_train").bgButton);
		Row<ShopListItem>(status.Buffs.buffinfoDetails.tableView, r => ((ShopItemVO)r.Data).name == GameServer.TRAIN_BOOST);
		Press(dialog.GoBackButton);
		BuffinfoListItem food = Row<BuffinfoListItem>(status.Buffs.tableView, r => ((BuffInfoVO)r.Data).type == "food");
		Press(food.bgButton);
		ShopListItem boost = Row<ShopListItem>(status.Buffs.buffinfoDetails.tableView, r => ((ShopItemVO)r.Data).name == GameServer.FOOD_BOOST);
		Assert.False(boost.buyButton.gameObject.activeInHierarchy);
		Assert.True(boost.buyAndUseButton.gameObject.activeInHierarchy, "the boost's buy-and-use is hidden");
		Press(boost.buyAndUseButton);
		Until(() => Player.rubies == 100 - GameServer.SHOP_ITEMS[GameServer.FOOD_BOOST] && Chrome.btnResource.target.spriteName == "button_userinfo_buff", "the boost did not run");
		Assert.Equal(new object[] { might, 1, 1, true }, new object[] { Player.might, Player.player_wildernesses.Count, Player.current_npc_instance_id, Player.beginner_protection_extension });
		Assert.Equal(generals, Player.assigned_generals);
		Row<BuffinfoListItem>(status.Buffs.tableView, r => ((BuffInfoVO)r.Data).type == "food" && r.progressBar.gameObject.activeSelf && r.progressLabel.text.StartsWith("23h 59m"));
		Press(Row<BuffinfoListItem>(status.Buffs.tableView, r => ((BuffInfoVO)r.Data).type == "wood").bgButton);
		Press(Row<ShopListItem>(status.Buffs.buffinfoDetails.tableView, r => ((ShopItemVO)r.Data).name == GameServer.WOOD_BOOST).buyAndUseButton);
		Row<BuffinfoListItem>(status.Buffs.tableView, r => ((BuffInfoVO)r.Data).type == "wood" && r.progressBar.gameObject.activeSelf && r.progressLabel.text.StartsWith("23h 59m") && server.Boosts.ContainsKey("wood"));
		Press(status.TopTabPanel.Navigation.GetButtonAt(0));
		Row<ResourceItem>(status.Resources.tableView, r => ((ResourceItem.ResourceInfo)r.Data).name == "wood" && r.product.text.EndsWith(" 9,000/hr"));
		GameObject close = dialog.CloseButton;
		Assert.True(close.activeInHierarchy, "the city status has no close button");
		Press(close);
		Until(() => !IsOpen("cityStatusDialog"), "the city status did not close");
		Assert.Empty(Host.Exceptions);
	}

	// The chrome's growth event shows the experience the player's levels gained and its
	// reward (half of it, past the first tier, up to the most); the retention reward, open from
	// the day after the install, is claimed from the chrome (two food packs) and leaves it.
	[Fact]
	public void GrowthEventShowsItsRewardAndTheRetentionRewardIsClaimed()
	{
		Chrome.SendMessage("ExpBackActivityClicked");
		Wait("expBackActivity");
		ExpBackActivityPanel growth = Open<ExpBackActivityPanel>();
		Until(() => growth.rewardExpValue.text == (GameServer.GROWTH_REWARD_MAX / 2).ToString(), "no growth reward: " + growth.rewardExpValue.text);
		PressClose("expBackActivity");
		Until(() => Chrome.retention.activeSelf, "no retention reward on the chrome");
		Chrome.SendMessage("ClickRetention");
		Wait("retention_dialog");
		Press(Open<RetentionDialog>().btnClaim);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 1 + GameServer.RETENTION_FOOD && !IsOpen("retention_dialog") && !Chrome.retention.activeSelf, "the retention reward was not claimed");
		Assert.Empty(Host.Exceptions);
	}

	// The chrome's flappy dragon (its games left today come with the login): a player in
	// no alliance is asked to join one, and the prompt's button leads to the alliances. The game's
	// own dialog, FLAPPY_DRAGON_DIALOG, has no mediator or content in the tree (README).
	[Fact]
	public void FlappyDragonAsksAPlayerInNoAllianceToJoinOne()
	{
		Until(() => Chrome.FlappyButton.activeSelf, "no flappy dragon on the chrome");
		Chrome.SendMessage("OnFlappyClicked");
		Wait(ConfirmationMediator.DIALOG_ID);
		Press(Open<LoadingSceneConfirmationDialog>().confirmButton);
		Wait("noAlliancePanel");
		Assert.Empty(Host.Exceptions);
	}

	// The altar's exchange page lists where its stones are won (the jump-to pop-up); the
	// world boss's card leads to the running world boss.
	[Fact]
	public void AltarStonesJumpToTheWorldBoss()
	{
		TapSlot(CityProxy.GetInstance().City.GetBuildingByType("Altar").slot);
		Wait("sanctuary_dialog");
		SanctuaryDialog altar = Open<SanctuaryDialog>();
		Press(altar.tabPanel.Navigation.GetButtonAt(3));
		altar.exchange.SendMessage("Obtain");
		Wait("jumpto_dialog");
		Press(Open<JumpToDialog>().grid.GetComponentInChildren<JumpToListItem>());
		Wait("WorldBossInfoDialog");
		Assert.Empty(Host.Exceptions);
	}
}
