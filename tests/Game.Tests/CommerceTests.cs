using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PureMVC.Patterns;
using StandInServer;
using UnityEngine;
using Xunit;

// The commerce part's jobs against the stand-in game server (CommerceRoutes): each test starts the
// model as the program does (InitializeModelCommand), with the shop's two items in the items
// manifest, and works through the game's own proxies, mediators and views. The server's player
// holds one ResourcePackFood and 100 rubies.
[Collection("Game")]
public class CommerceTests : GameTest
{
	public CommerceTests() : base(Start.Model,
		"ITEM_UPDATED", "requestPaymentList", "paymentSucess", "update_rubymine_status", "promotionUpdated", "offer_event_update",
		"dailytreaturests", "dailytreaturersl", "linkgameEventUpdated", "dummyitemeventlist", "dummyitemtradein", "updateLeaderBoard",
		"arenarefreshranklist", "inforbarofferlist", "SERVER_MERGE_MESSAGE", "PointEventUpdated", "update_challenge")
	{
		ItemsManifestProxy.itemsManifestVO.protoItemsByName = new Dictionary<string, ItemManifestVO> {
			{ GameServer.FOOD_ITEM, Item(GameServer.FOOD_ITEM, "Items::Types::Resource") },
			{ "SpeedUp5m", Item("SpeedUp5m", "Items::Types::SpeedUp") },
		};
		PlayerProxy.Instance.PlayerVO.rubies = 100;
		PlayerProxy.Instance.PlayerVO.items = new Dictionary<string, int> { { GameServer.FOOD_ITEM, 1 } };
	}

	protected override void Reset()
	{
		CityProxy.ClearInstance();
		ItemProxy.Clear();
		LinkGameProxy.Clear();
		FivePointEventProxy.Clear();
		SevenLoginRewardProxy.Clear();
		DailySaleProxy.Clear();
	}

	protected override void TearDown()
	{
		ItemProxy.Clear();
	}

	static ItemManifestVO Item(string name, string type)
	{
		return new ItemManifestVO(new privetor.ProtoItemsManifest.ItemManifestVO {
			name = name, icon = name, type = type, price = GameServer.SHOP_ITEMS[name], buyable = true, usable = true, visible = true,
		});
	}

	static PlayerVO Player
	{
		get { return PlayerProxy.Instance.PlayerVO; }
	}

	// Counts the requests of a route.
	int[] Count(string route)
	{
		int[] asked = new int[1];
		HttpHandler handler = server.Routes[route];
		server.Routes[route] = request => { lock (asked) asked[0]++; return handler(request); };
		return asked;
	}

	// The commerce dialogs open with the mediators that claim them (the chrome's shop button and
	// the city's link game island open these ids).
	[Fact]
	public void CommerceDialogsOpenWithTheirMediators()
	{
		new InitializeDialogsCommand().Execute(new Notification("initializeDialogs"));
		DialogsProxy dialogs = Proxy<DialogsProxy>(DialogsProxy.NAME);
		dialogs.OpenDialog("shopDialog");
		Assert.Equal("shopDialog", dialogs.CurrentOpenedDialogID);
		Assert.True(ApplicationFacade.Instance.HasMediator(ShopDialogMeditor.NAME));

		dialogs.OpenDialog(LinkGameMediator.DIALOG_ID);
		Assert.Equal(LinkGameMediator.DIALOG_ID, dialogs.CurrentOpenedDialogID);
		Assert.True(ApplicationFacade.Instance.HasMediator(LinkGameMediator.NAME));
	}

	// Job 47: an item bought in the shop, then used.
	[Fact]
	public void ShopItemIsBoughtForItsPriceThenUsed()
	{
		bool bought = false;
		PlayerProxy.Instance.BuyItem(GameServer.FOOD_ITEM, ItemType.resource, StoreKitManager.TYPE_SHOP, () => bought = true);
		RunUntil(() => bought);
		Assert.Equal(2, Player.GetItemQuantity(GameServer.FOOD_ITEM));
		Assert.Equal(90, Player.rubies);
		Assert.NotNull(listener.Last("ITEM_UPDATED"));

		bool used = false;
		PlayerProxy.Instance.UseItem(GameServer.FOOD_ITEM, () => used = true, 2);
		RunUntil(() => used);
		Assert.Equal(0, Player.GetItemQuantity(GameServer.FOOD_ITEM));
	}

	// Without the rubies the shop opens the payment list for its source and asks the server nothing.
	[Fact]
	public void ShopPurchaseWithoutTheRubiesOpensThePaymentList()
	{
		int[] asked = Count("api/player_items.json");
		Player.rubies = 5;
		PlayerProxy.Instance.BuyItem(GameServer.FOOD_ITEM, ItemType.resource, StoreKitManager.TYPE_SHOP);
		Host.Run(10);
		Assert.Equal(StoreKitManager.TYPE_SHOP, listener.Last("requestPaymentList").Body);
		Assert.Equal(0, asked[0]);
		Assert.Equal(1, Player.GetItemQuantity(GameServer.FOOD_ITEM));
	}

	// Job 18: the rubies of a bought ruby mine are claimed once a day.
	[Fact]
	public void RubyMineClaimAddsItsRubiesAndWaitsForTheNextDay()
	{
		ManifestProxy.manifestVO = new ManifestVO { rubymineSwitch0 = true, rubymineProperty = new RubymineProperty(new privetor.RubyMineConfigVO()) };
		RubymineProxy mines = Proxy<RubymineProxy>(RubymineProxy.NAME);
		mines.UpdateRubyMineState(new List<RubymineStatus> { new RubymineStatus { mine = 0, rubies = GameServer.RUBY_MINE_RUBIES, end_at = -1 } }, false);
		Assert.False(mines.NeedBuy(0));
		Assert.Equal(new List<int> { 0 }, mines.CurrentMineLevels);

		mines.ClaimRuby(0);
		RunUntil(() => listener.Last("update_rubymine_status") != null);
		Assert.Equal(100 + GameServer.RUBY_MINE_RUBIES, Player.rubies);
		Assert.True(mines.IsClaimed(0));
	}

	// A mine not bought has nothing to claim: no request goes out.
	[Fact]
	public void RubyMineNotBoughtIsNotClaimed()
	{
		int[] asked = Count("api/ruby_mines/claim.json");
		ManifestProxy.manifestVO = new ManifestVO { rubymineSwitch0 = true, rubymineSwitch1 = true, rubymineProperty = new RubymineProperty(new privetor.RubyMineConfigVO()) };
		RubymineProxy mines = Proxy<RubymineProxy>(RubymineProxy.NAME);
		mines.UpdateRubyMineState(new List<RubymineStatus> { new RubymineStatus { mine = 0, rubies = 20, end_at = -1 } }, false);

		mines.ClaimRuby(1);
		Host.Run(10);
		Assert.True(mines.NeedBuy(1));
		Assert.False(mines.IsRubyMineMax());
		Assert.Equal(0, asked[0]);
	}

	// Job 49: the ruby packages are listed by the server; the store (a device) lists no product, so
	// nothing can be bought.
	[Fact]
	public void PaymentListsTheRubyPackagesButTheStoreOffersNone()
	{
		List<PayoutVo.Payout> offered = null;
		StoreKitListener.RequestPayout(list => offered = list);
		RunUntil(() => ApplicationVO.payoutResponse != null);
		Host.Run(20);
		Assert.Equal(GameServer.PRODUCT_ID, ApplicationVO.payoutResponse.result.packages[0].itunes_productid);
		Assert.Null(offered);
		Assert.Null(ApplicationVO.payoutList);
	}

	// A purchase the store reports is verified by the server; an unpaid one gives nothing.
	[Fact]
	public void PurchaseTheServerDoesNotVerifyGivesNothing()
	{
		int[] asked = Count("api/pay");
		UseMain();
		StoreKitManager store = new GameObject("StoreKitManager").AddComponent<StoreKitManager>();
		new GameObject("StoreKitListener").AddComponent<StoreKitListener>();
		StoreKitListener.RequestPayout();
		RunUntil(() => ApplicationVO.payoutResponse != null);
		ApplicationVO.allProducts = new List<StoreKitProduct> { new StoreKitProduct { productIdentifier = GameServer.PRODUCT_ID, formattedPrice = "$4.99", price_amount_micros = "4990000", currencyCode = "USD" } };

		store.productPurchaseAwaitingConfirmation(JsonConvert.SerializeObject(new {
			productIdentifier = GameServer.PRODUCT_ID, transactionIdentifier = "t1", quantity = 1, purchaseData = "{}", dataSignature = "sig", externalTrkid = "stand-in", payoutid = "1",
		}));
		RunUntil(() => asked[0] == 1);
		Host.Run(20);
		Assert.Null(listener.Last("paymentSucess"));
		Assert.Equal(100, Player.rubies);
	}

	// Job 50: the offers are listed, the first is the current one, its bonus items read the manifest.
	[Fact]
	public void OffersAreListedWithTheirBonusItems()
	{
		PromotionsProxy promotions = Proxy<PromotionsProxy>("PromotionsProxy");
		bool done = false;
		promotions.RequestPromotions(() => done = true);
		RunUntil(() => done);
		Assert.Equal(GameServer.OFFER_ID, promotions.Promotion.id);
		Assert.True(promotions.Promotion.RemainingTime > 0);
		PromotionVO.ItemDataVO food = promotions.PromotionList[0].attr_bonus_items[0];
		Assert.Equal(GameServer.FOOD_ITEM, food.manifest.name);
		Assert.Equal(50, promotions.PromotionList[0].bonus_ruby.amount);
	}

	// Job 51: a day's reward of the purchase event is claimed once.
	[Fact]
	public void OfferEventRewardIsClaimedOnce()
	{
		OfferEventProxy offerEvent = Proxy<OfferEventProxy>(OfferEventProxy.NAME);
		offerEvent.Init(new OfferEventVO { id = GameServer.OFFER_EVENT_ID, end_at = ApplicationVO.CurrentServerTime + 3600, claim_state = new List<int> { 0, 0 } });
		offerEvent.Claim(1);
		RunUntil(() => listener.Last("offer_event_update") != null);
		Assert.Equal(new List<int> { 0, 1 }, offerEvent.EventVO.claim_state);

		listener.Heard.Clear();
		bool refused = false;
		server.Routes["api/purchase_events/*"] = request => { refused = true; return Reply.Error(422, "already claimed"); };
		offerEvent.Claim(1);
		RunUntil(() => refused);
		Host.Run(10);
		Assert.Null(listener.Last("offer_event_update"));
	}

	// Job 53: the login calendar, and a day's reward claimed.
	[Fact]
	public void DailyLoginRewardOfADayLoggedInIsClaimed()
	{
		DailyLoginProxy login = Proxy<DailyLoginProxy>(DailyLoginProxy.NAME);
		DailyLoginVO status = default(DailyLoginVO);
		bool loaded = false;
		login.RequestCurrentStatus(vo => { status = vo; loaded = true; });
		RunUntil(() => loaded);
		Assert.Equal(7, status.NumEventCalendarDays);
		Assert.True(status.DayRewards[0].Unlocked);
		Assert.False(status.DayRewards[2].Unlocked);

		bool claimed = false;
		login.ClaimReward(0, () => claimed = true);
		RunUntil(() => claimed);
		Assert.True(login.CurrentStatus.DayRewards[0].Claimed);
		Assert.Equal(2, Player.GetItemQuantity(GameServer.FOOD_ITEM));
	}

	// Job 55: the daily treasure's claim state, its claim, and a second claim that gives nothing.
	[Fact]
	public void DailyTreasureIsClaimedOnceAWindow()
	{
		DailyTreasureProxy treasure = Proxy<DailyTreasureProxy>(DailyTreasureProxy.NAME);
		treasure.GetClaimSts();
		RunUntil(() => listener.Last("dailytreaturests") != null);
		Assert.Equal(0, treasure.Status);

		treasure.Claim();
		RunUntil(() => listener.Last("dailytreaturersl") != null);
		Assert.Equal(2, Player.GetItemQuantity(GameServer.FOOD_ITEM));

		listener.Heard.Clear();
		int[] asked = Count("api/daily_treasures/claim.json");
		treasure.Claim();
		RunUntil(() => asked[0] == 1);
		Host.Run(10);
		Assert.Null(listener.Last("dailytreaturersl"));
	}

	// Job 54: the seven-day sign-in's state over the game socket, then a day claimed.
	[Fact]
	public void SevenDaySignInStateAndClaimComeOverTheSocket()
	{
		UseSocket();
		SevenLoginRewardProxy seven = SevenLoginRewardProxy.Instance;
		bool loaded = false;
		seven.GetCurrentLoginRewardState(() => loaded = true);
		RunUntil(() => loaded);
		Assert.Equal(3, seven.signInInfiResVO.day);
		Assert.Equal(0, seven.signInInfiResVO.reward_bit);

		bool claimed = false;
		seven.CurrentClaimRewardState(() => claimed = true, 1);
		RunUntil(() => claimed);
		Assert.Equal(1, seven.signInInfiResVO.reward_bit);
	}

	// Job 52: the daily sale's items and what the player bought of them, then a sale bought.
	[Fact]
	public void DailySaleIsListedThenBought()
	{
		UseSocket();
		DailySaleProxy sale = DailySaleProxy.Instance;
		bool listed = false;
		sale.GetAllSaleInfo(obj => listed = true);
		RunUntil(() => listed);
		Assert.Equal(GameServer.FOOD_ITEM, sale.daily[0].item_name);
		Assert.Empty(sale.special);

		bool bought = false;
		sale.BuyDefault(daily_sale.EventType.DEFAULT, GameServer.FOOD_ITEM, GameServer.DAILY_SALE_PRICE, obj => bought = true);
		RunUntil(() => bought);
		Assert.Equal(2, Player.GetItemQuantity(GameServer.FOOD_ITEM));
		Assert.Equal(100 - GameServer.DAILY_SALE_PRICE, Player.rubies);
	}

	// Job 60: the festival sale the login brings, its items from the shop; no sale clears it.
	[Fact]
	public void FestivalSaleShowsItsItemsAndNoSaleClearsIt()
	{
		FestivalProxy festival = Proxy<FestivalProxy>(FestivalProxy.NAME);
		festival.SeedFestivals(new List<FestivalProxy.FestivalResponse.FestivalItem> { new FestivalProxy.FestivalResponse.FestivalItem {
			id = 1, title = "festival.title", desc = "festival.desc", skin_type = "xmas", end_time = ApplicationVO.CurrentServerTime + 3600,
			items = new List<string> { GameServer.FOOD_ITEM, "SpeedUp5m" },
		} });
		Assert.Equal("xmas_headerskin", festival.Festival.headerSkin);
		Assert.Equal(new[] { GameServer.FOOD_ITEM, "SpeedUp5m" }, festival.GetItems().ConvertAll(item => item.name));
		Assert.True(festival.FestivalRemainingTime > 0);

		festival.SeedFestivals(new List<FestivalProxy.FestivalResponse.FestivalItem>());
		Assert.Null(festival.Festival);
	}

	// Job 57: the running growth event.
	[Fact]
	public void GrowthEventStateIsLoaded()
	{
		ExpBackActivityProxy growth = Proxy<ExpBackActivityProxy>(ExpBackActivityProxy.NAME);
		growth.GetExpBackSts();
		RunUntil(() => growth.expBackVO != null);
		Assert.Equal("level", growth.expBackVO.target);
		Assert.Equal(0.5f, growth.expBackVO.tiers[0].percent);
	}

	// Job 58: the prize draw's event, with its prizes in their places.
	[Fact]
	public void PrizeDrawEventIsLoadedWithItsPrizes()
	{
		MinigameProxy draw = Proxy<MinigameProxy>(MinigameProxy.NAME);
		MinigameEventVO loaded = null;
		draw.RetrieveCurrentEvent(vo => loaded = vo);
		RunUntil(() => loaded != null);
		Assert.Equal(3, loaded.Items.Count);
		Assert.Equal(GameServer.FOOD_ITEM, loaded.Items[2].item.name);
		Assert.Equal(3, loaded.Items[2].quantity);
		Assert.Equal(1, loaded.TokenCost);
	}

	// Job 58: the link game's board, a slot opened with a token, and a slot refused without tokens.
	[Fact]
	public void LinkGameBoardOpensASlotForATokenAndRefusesWithoutOne()
	{
		LinkGameProxy linkGame = Proxy<LinkGameProxy>(LinkGameProxy.NAME);
		linkGame.RefreshCurrentEventData(new LinkGameEventVO { id = GameServer.LINK_GAME_ID, name = "linkgame", end = DateTime.UtcNow.AddDays(1), tokens_cost = 1, rubies_cost = 5 });
		Assert.Same(linkGame.CurrentEvent, listener.Last("linkgameEventUpdated").Body);

		CurrentLinkGameStateOut state = null;
		linkGame.RequestCurrentState(reply => state = reply);
		RunUntil(() => state != null);
		Assert.Equal(4, state.result.game_state.Count);
		Assert.Null(state.result.game_state[0].item_name);
		Assert.Equal(5, state.result.tokens);

		OpenLinkGameChestOut opened = null;
		linkGame.RequestOpenChest(2, reply => opened = reply);
		RunUntil(() => opened != null);
		Assert.Equal(GameServer.FOOD_ITEM, opened.result.game_state[2].item_name);
		Assert.Equal(4, opened.result.tokens);

		server.Routes["api/link_games/*"] = request => Reply.Error(422, "not enough tokens");
		ErrorVO refused = null;
		linkGame.RequestOpenChest(3, reply => { }, error => refused = error);
		RunUntil(() => refused != null);
		Assert.Equal("not enough tokens", refused.result.title);
	}

	// Job 59: the point event's scores.
	[Fact]
	public void PointEventScoresAreLoaded()
	{
		FivePointEventProxy points = FivePointEventProxy.Instance;
		points.Init(new FivePointVo { id = GameServer.POINT_EVENT_ID, end_at = ApplicationVO.CurrentServerTime + 3600 });
		Assert.True(points.IsFestivalOpened());
		points.GetFivePointScoreResponse();
		RunUntil(() => listener.Last("PointEventUpdated") != null);
		Assert.Equal(120, points.fivePointVo.player_score);
		Assert.Equal(3400, points.fivePointVo.realm_score);
	}

	// Job 61: the dummy-item events, and a trade-in that takes its items.
	[Fact]
	public void DummyItemTradeInTakesItsItems()
	{
		DummyItemProxy dummy = Proxy<DummyItemProxy>(DummyItemProxy.NAME);
		dummy.RequestEventList();
		RunUntil(() => listener.Last("dummyitemeventlist") != null);
		Assert.Single(dummy.EventList);
		dummy.CurrentEvent = dummy.EventList[0];

		dummy.UpdateTradeIn(GameServer.DUMMY_EVENT_ID, GameServer.TRADE_IN_ID);
		RunUntil(() => listener.Last("dummyitemtradein") != null);
		Assert.Equal(GameServer.TRADE_IN_ID, ((DummyItemProxy.DummyItemResponseVO.TradeInInfoVO)listener.Last("dummyitemtradein").Body).id);
		Assert.Equal(0, Player.GetItemQuantity(GameServer.FOOD_ITEM));
		Assert.Equal(50, dummy.CurrentEvent.dummy_item_player_info.point);
	}

	// Job 62: the leaderboard's rows, and a row as the list shows it.
	[Fact]
	public void LeaderboardIsLoadedAndARowShowsItsPlayer()
	{
		LeaderBoardProxy leaderboards = Proxy<LeaderBoardProxy>("LeaderBoardProxy");
		leaderboards.LoadLeaderBoardList(LeaderBoardResponse.MIGHT_TYPE, 1, LeaderBoardResponse.PER_PAGE, LeaderBoardResponse.THIS_WEEK, LeaderBoardResponse.FILTER_PLAYER, "chrome");
		RunUntil(() => listener.Last("updateLeaderBoard") != null);
		List<LeaderBoardPlayerVO> rows = (List<LeaderBoardPlayerVO>)listener.Last("updateLeaderBoard").Body;
		Assert.Equal(2, rows.Count);

		Host.RegisterPrefab("Prefabs/LeaderBoardListItem", typeof(LeaderBoardListItem));
		LeaderBoardListItem row = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/LeaderBoardListItem")) as GameObject).GetComponent<LeaderBoardListItem>();
		row.Data = rows[0];
		Assert.Equal("1", row.numberLabel.text);
		Assert.Equal("Champion", row.nameLabel.text);
		Assert.Equal("Allies", row.allianceLabel.text);
		row.Cross_realm = true;
		row.Data = rows[0];
		Assert.Equal("Realm 1", row.allianceLabel.text);
	}

	// Job 26: the troop arena's ranking.
	[Fact]
	public void ArenaRankingIsLoaded()
	{
		ArenaProxy arena = Proxy<ArenaProxy>("ArenaProxy");
		arena.RequestRankList();
		RunUntil(() => listener.Last("arenarefreshranklist") != null);
		Assert.Equal(2, arena.GetArenaRankList().Count);
		Assert.Equal("Champion", arena.GetArenaRankList()[0].player_name);
	}

	// Job 63: the info bar's offers.
	[Fact]
	public void InfoBarOffersAreLoaded()
	{
		InfoBarProxy infoBar = Proxy<InfoBarProxy>(InfoBarProxy.NAME);
		infoBar.RequestOfferList();
		RunUntil(() => listener.Last("inforbarofferlist") != null);
		Assert.Equal(GameServer.OFFER_ID, infoBar.Offerlist[0].id);
	}

	// Job 69: the server merge's realm and rewards.
	[Fact]
	public void ServerMergeMessageIsLoaded()
	{
		ServerMergeProxy merge = Proxy<ServerMergeProxy>(ServerMergeProxy.NAME);
		merge.GetServerMergeMessage();
		RunUntil(() => listener.Last("SERVER_MERGE_MESSAGE") != null);
		ServerMergeProxy.ServerMergeVO vo = (ServerMergeProxy.ServerMergeVO)listener.Last("SERVER_MERGE_MESSAGE").Body;
		Assert.Equal("Realm 2", vo.new_realm_name);
		Assert.Equal(GameServer.FOOD_ITEM, vo.rewards.items[0].item);
	}

	// Job 65: the challenges Game Center reports reach the challenge list; a malformed report
	// clears it.
	[Fact]
	public void GameCenterChallengesReachTheChallengeList()
	{
		GameObject manager = new GameObject("GameCenterChallengeManager");
		manager.AddComponent<GameCenterChallengeManager>();
		manager.SendMessage("LoadReceivedChallenges", "Ann|40|G:1|Beat me|0");
		ChallengeProxy challenges = Proxy<ChallengeProxy>(ChallengeProxy.NAME);
		Assert.Single(challenges.result);
		Assert.Equal("Ann", challenges.result[0].playerName);
		Assert.Equal("Beat me", challenges.result[0].playerMessage);

		manager.SendMessage("LoadReceivedChallenges", "Ann|40|G:1");
		Assert.Empty(challenges.result);
	}
}
