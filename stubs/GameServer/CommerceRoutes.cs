// Stand-in for the game server (not the real server): the answers of the commerce part's jobs.
// The player's items are kept here (the rubies are the capital's, City.Rubies); the shop sells the
// items of SHOP_ITEMS at their price. The store's part of a payment answers unpaid: the ruby
// packages are listed, but a receipt is never verified ("false"). Each event runs with small data:
// the first ruby mine bought for ever, a seven-day login calendar, the daily treasure's first claim
// open, a countdown chest, a prize draw and a link game, a dummy-item event with one trade-in, a
// leaderboard and a tournament, an offer, a server merge, a point event, a growth event, an offer
// event and a troop arena ranking. A refused request answers with an error status and a title.
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;

namespace StandInServer
{
	public partial class GameServer
	{
		// The shop's items and their price in rubies.
		public static readonly Dictionary<string, int> SHOP_ITEMS = new Dictionary<string, int> { { "ResourcePackFood", 10 }, { "SpeedUp5m", 5 } };
		public const string FOOD_ITEM = "ResourcePackFood";
		public const int RUBY_MINE_RUBIES = 20;
		public const int LINK_GAME_ID = 3;
		public const int DUMMY_EVENT_ID = 5;
		public const int TRADE_IN_ID = 51;
		public const int POINT_EVENT_ID = 8;
		public const int OFFER_EVENT_ID = 9;
		public const string OFFER_ID = "offer-1";
		public const string PRODUCT_ID = "rubies_500";
		public const int FC_SEVEN_LOGIN = 5;
		public const int SEVEN_INFO = 0;
		public const int SEVEN_CLAIM = 1;
		public const int FC_DAILY_SALE = 10;
		public const int DAILY_SALE_MY = 0;
		public const int DAILY_SALE_BUY = 2;
		public const int DAILY_SALE_PRICE = 3;

		readonly object m_CommerceLock = new object();
		public readonly Dictionary<string, int> PlayerItems = new Dictionary<string, int> { { FOOD_ITEM, 1 } };
		// The ruby mines: mine 0 bought for ever, the others not bought.
		long m_MineCooldown;
		int m_TreasureStatus = 0;
		readonly List<string> m_LoginRewardsClaimed = new List<string>();
		int m_SevenDayBits;
		int m_LinkGameTokens = 5;
		readonly List<int> m_OfferEventClaims = new List<int> { 0, 0 };

		partial void AddCommerceRoutes()
		{
			// shop and items
			Routes["api/player_items.json"] = BuyItem;
			Routes["api/player_items/buy_and_use.json"] = BuyAndUseItem;
			Routes["api/player_items/*"] = UseItem;
			// payment
			Routes["api/payouts"] = Payouts;
			Routes["api/pay"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", "false" } } } });
			Routes["api/ruby_mines/claim.json"] = ClaimRubyMine;
			Routes["api/blue_light"] = request => Stamped(new Dictionary<string, object> {
				{ "blue_light", new Dictionary<string, object> { { "status", true }, { "tiers", new[] { new Dictionary<string, object> { { "threshold_rubies", 500 }, { "rubies", 50 }, { "reward_item", FOOD_ITEM } } } } } },
				{ "player_blue_light", new Dictionary<string, object> { { "total_rubies", 0 }, { "tier_level", 1 }, { "tier_rubies", 500 }, { "threshold_rubies", 500 }, { "reward_item", FOOD_ITEM } } },
			});
			// offers and events
			Routes["api/offers/list.json"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "offers", new[] { Offer() } } } } });
			Routes["api/offers/offer_list.json"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "list", new[] { Offer() } } } } });
			Routes["api/offers/validate_offer.json"] = request => Stamped(new Dictionary<string, object>());
			Routes["api/purchase_events/*"] = ClaimOfferEvent;
			Routes["api/point_events/*"] = PointEvent;
			Routes["api/growth_events/current.json"] = request => Stamped(new Dictionary<string, object> {
				{ "id", 1 }, { "name", "growth" }, { "type", "player" }, { "target", "level" }, { "begin_at", Now() - 3600 }, { "end_at", Now() + 86400 },
				{ "reward_min", 10 }, { "reward_max", 100 }, { "tiers", new[] { new Dictionary<string, object> { { "value", 10 }, { "percent", 0.5 } } } },
			});
			Routes["api/merge_servers.json"] = request => Stamped(new Dictionary<string, object> {
				{ "result", true }, { "new_realm_name", "Realm 2" },
				{ "players", new[] { new Dictionary<string, object> { { "name", "Player" }, { "realm", "Realm 1" }, { "realm_id", REALM_ID.ToString() }, { "level", 5 }, { "might", 1000 }, { "last_login_date", "2026-12-01" } } } },
				{ "rewards", new Dictionary<string, object> { { "items", new[] { new Dictionary<string, object> { { "item", FOOD_ITEM }, { "count", 2 } } } } } },
			});
			// rewards
			Routes["api/login_rewards"] = LoginRewards;
			Routes["api/login_rewards/claim"] = ClaimLoginReward;
			Routes["api/player/claim_retention"] = request => {
				lock (m_CommerceLock) {
					Add(PlayerItems, FOOD_ITEM, 1);
					return ItemReply();
				}
			};
			Routes["api/daily_treasures/show.json"] = request => { lock (m_CommerceLock) return Stamped(new Dictionary<string, object> { { "status", m_TreasureStatus } }); };
			Routes["api/daily_treasures/claim.json"] = ClaimDailyTreasure;
			Routes["api/countdown_treasures/show.json"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "id", 1 }, { "time", Now() - 60 } } } });
			Routes["api/countdown_treasures/claim.json"] = ClaimCountdownChest;
			// mini-games
			Routes["api/mini_games/info"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "mini_game", MiniGame() } } } });
			Routes["api/link_games/*"] = LinkGame;
			// dummy-item event, leaderboards, arena
			Routes["api/dummy_items.json"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "event_list", new[] { DummyEvent() } } } } });
			Routes["api/dummy_items/exclusive_realm_rank_list"] = request => Stamped(RankList(new object[0]));
			Routes["api/dummy_items/trade_in.json"] = TradeIn;
			Routes["api/dummy_items/*"] = DummyItemsOfEvent;
			Routes["api/leaderboards.json"] = Leaderboard;
			Routes["api/tournaments"] = request => Stamped(new Dictionary<string, object> { { "tournament", Tournament() } });
			Routes["api/tournaments/results"] = request => Stamped(new Dictionary<string, object> { { "tournaments", new Dictionary<string, object> {
				{ "list", new[] { new Dictionary<string, object> { { "id", "4" }, { "title", "Past tournament" }, { "times", new Dictionary<string, object> { { "start_time", Now() - 864000 }, { "end_time", Now() - 432000 } } } } } },
				{ "tournament_params", new Dictionary<string, object> { { "page", 1 }, { "total_page", 1 } } },
			} } });
			Routes["api/arena/rank_list.json"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "rank_list", new[] {
				new Dictionary<string, object> { { "player_id", 2 }, { "player_name", "Champion" }, { "alliance_name", "Allies" }, { "rank", 1 }, { "level", 9 }, { "arena_title", "rank3" }, { "power", 900 } },
				new Dictionary<string, object> { { "player_id", PLAYER_ID }, { "player_name", "Player" }, { "alliance_name", string.Empty }, { "rank", 2 }, { "level", 5 }, { "arena_title", "rank1" }, { "power", 500 } },
			} } } } });

			Routes["api/daily_sale_events/get_sale_event"] = request => Stamped(new Dictionary<string, object> {
				{ "daily", new[] { new Dictionary<string, object> { { "item_name", FOOD_ITEM }, { "sale_price", DAILY_SALE_PRICE }, { "max_times", 2 } } } },
				{ "special", new object[0] }, { "end_at", 0 },
			});

			ProtobufRoutes[Key(FC_DAILY_SALE, DAILY_SALE_MY)] = DailySaleMine;
			ProtobufRoutes[Key(FC_DAILY_SALE, DAILY_SALE_BUY)] = DailySaleBuy;
			ProtobufRoutes[Key(FC_SEVEN_LOGIN, SEVEN_INFO)] = SevenDayInfo;
			ProtobufRoutes[Key(FC_SEVEN_LOGIN, SEVEN_CLAIM)] = SevenDayClaim;
		}

		// ---- shop and items ----

		Dictionary<string, object> PlayerWithItems()
		{
			Dictionary<string, object> player = City.PlayerJson();
			player["items"] = new Dictionary<string, int>(PlayerItems);
			return player;
		}

		Reply ItemReply()
		{
			return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "player", PlayerWithItems() } } } });
		}

		// Buys quantity of a shop item for its price; an item the shop doesn't sell, or rubies that
		// don't reach, are refused.
		bool Buy(string item, int quantity, out string refusal)
		{
			int price;
			refusal = null;
			if (item == null || !SHOP_ITEMS.TryGetValue(item, out price) || quantity < 1) {
				refusal = "no such item";
				return false;
			}
			lock (City.Lock) {
				if (City.Rubies < price * quantity) {
					refusal = "not enough rubies";
					return false;
				}
				City.Rubies -= price * quantity;
			}
			Add(PlayerItems, item, quantity);
			return true;
		}

		Reply BuyItem(Request request)
		{
			lock (m_CommerceLock) {
				string refusal;
				if (!Buy(request.Param("item_name"), Math.Max(1, IntParam(request, "quantity")), out refusal)) return Refused(refusal);
				return ItemReply();
			}
		}

		Reply BuyAndUseItem(Request request)
		{
			lock (m_CommerceLock) {
				string item = request.Param("item_name");
				string refusal;
				if (!Buy(item, Math.Max(1, IntParam(request, "quantity")), out refusal)) return Refused(refusal);
				Add(PlayerItems, item, -Math.Max(1, IntParam(request, "use_quantity")));
				return ItemReply();
			}
		}

		// DELETE player_items/<name>.json uses quantity of an item the player holds.
		Reply UseItem(Request request)
		{
			if (request.Method != "DELETE" || !request.Path.EndsWith(".json")) return Refused("no such request");
			string item = request.Path.Substring("api/player_items/".Length);
			item = item.Substring(0, item.Length - ".json".Length);
			int quantity = Math.Max(1, IntParam(request, "quantity"));
			lock (m_CommerceLock) {
				int held;
				if (!PlayerItems.TryGetValue(item, out held) || held < quantity) return Refused("not enough items");
				PlayerItems[item] = held - quantity;
				return ItemReply();
			}
		}

		// ---- payment ----

		Reply Payouts(Request request)
		{
			return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
				{ "startTime", Now() - 3600 }, { "endTime", Now() + 86400 }, { "externalTrkid", "stand-in" },
				{ "packages", new[] { new Dictionary<string, object> { { "payoutid", 1 }, { "currency", 500 }, { "currency_code", "USD" }, { "cents", 499 }, { "description", "500 rubies" }, { "itunes_productid", PRODUCT_ID } } } },
				{ "invisible_products", new object[0] },
				{ "product_ids", new[] { PRODUCT_ID } },
			} } });
		}

		List<object> RubyMineStatus()
		{
			return new List<object> { new Dictionary<string, object> { { "mine", 0 }, { "rubies", RUBY_MINE_RUBIES }, { "end_at", -1 }, { "cooldown_at", m_MineCooldown }, { "newbie_end_at", 0 } } };
		}

		// Only the first mine is bought; its rubies may be claimed once a day.
		Reply ClaimRubyMine(Request request)
		{
			lock (m_CommerceLock) {
				if (IntParam(request, "mine") != 0) return Refused("mine not bought");
				bool claimed = m_MineCooldown <= Now();
				if (claimed) {
					m_MineCooldown = Now() + 86400;
					lock (City.Lock) City.Rubies += RUBY_MINE_RUBIES;
				}
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "claimed", claimed }, { "ruby_mine_status", RubyMineStatus() } } } });
			}
		}

		// ---- offers and events ----

		static Dictionary<string, object> Offer()
		{
			return new Dictionary<string, object> {
				{ "id", OFFER_ID }, { "offer_type", "live_ops" }, { "title", "Great offer" }, { "description", "Rubies and food" },
				{ "ruby_package", 500 }, { "end_at", Now() + 86400 }, { "display_type", "normal" }, { "theme", "0" },
				{ "bonus_items", new[] { new Dictionary<string, object> { { "type", "ruby" }, { "amount", 50 } }, new Dictionary<string, object> { { "type", "item" }, { "amount", 2 }, { "item_name", FOOD_ITEM } } } },
			};
		}

		Reply ClaimOfferEvent(Request request)
		{
			if (request.Path != "api/purchase_events/" + OFFER_EVENT_ID + "/claim") return Refused("no such event");
			int index = IntParam(request, "index");
			lock (m_CommerceLock) {
				if (index < 0 || index >= m_OfferEventClaims.Count || m_OfferEventClaims[index] != 0) return Refused("already claimed");
				m_OfferEventClaims[index] = 1;
				return Stamped(new Dictionary<string, object> { { "claim_state", new List<int>(m_OfferEventClaims) } });
			}
		}

		Reply PointEvent(Request request)
		{
			string root = "api/point_events/" + POINT_EVENT_ID;
			if (request.Path == root + "/score") return Stamped(new Dictionary<string, object> { { "player_score", 120 }, { "realm_score", 3400 } });
			if (request.Path == root + "/donate") return Stamped(new Dictionary<string, object> { { "player_score", 130 }, { "realm_score", 3410 }, { "score", 10 }, { "remain", new Dictionary<string, int>() } });
			return Refused("no such event");
		}

		// ---- rewards ----

		Reply LoginRewards(Request request)
		{
			lock (m_CommerceLock) {
				Dictionary<string, object> items = new Dictionary<string, object>();
				for (int day = 1; day <= 7; day++)
					items[day.ToString()] = new Dictionary<string, object> { { "item_name", FOOD_ITEM }, { "amount", day }, { "highlight", day == 7 } };
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "login_reward", new Dictionary<string, object> {
					{ "days", 7 }, { "login_times", 2 }, { "month", 12 }, { "rewards_claimed", new List<string>(m_LoginRewardsClaimed) }, { "items", items },
				} } } } });
			}
		}

		// A day the player has logged in for and not claimed yet gives its items.
		Reply ClaimLoginReward(Request request)
		{
			int day = IntParam(request, "day");
			lock (m_CommerceLock) {
				if (day < 1 || day > 2 || m_LoginRewardsClaimed.Contains(day.ToString())) return Refused("reward not available");
				m_LoginRewardsClaimed.Add(day.ToString());
				Add(PlayerItems, FOOD_ITEM, day);
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "player", PlayerWithItems() } } } });
			}
		}

		Reply ClaimDailyTreasure(Request request)
		{
			lock (m_CommerceLock) {
				if ((m_TreasureStatus & 1) != 0) return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", false } } } });
				m_TreasureStatus |= 1;
				Add(PlayerItems, FOOD_ITEM, 1);
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "items", new Dictionary<string, int>(PlayerItems) } } } });
			}
		}

		Reply ClaimCountdownChest(Request request)
		{
			lock (m_CommerceLock) {
				if (IntParam(request, "chestid") != 2) return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", false } } } });
				Add(PlayerItems, FOOD_ITEM, 1);
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "items", new Dictionary<string, int>(PlayerItems) } } } });
			}
		}

		// The daily sale: what the player bought of each sale today (nothing yet).
		void DailySaleMine(SocketSession session, ProtobufFrame frame)
		{
			DailySaleMyRequest mine = Serializer.Deserialize<DailySaleMyRequest>(new MemoryStream(frame.Payload));
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(new DailySaleMyReply { event_type = mine.event_type, req_at = Now() }));
		}

		// A sale bought for its price: the rubies and the item count after it.
		void DailySaleBuy(SocketSession session, ProtobufFrame frame)
		{
			DailySaleBuyRequest buy = Serializer.Deserialize<DailySaleBuyRequest>(new MemoryStream(frame.Payload));
			lock (m_CommerceLock) {
				int rubies;
				lock (City.Lock) {
					City.Rubies -= buy.sale_price;
					rubies = City.Rubies;
				}
				Add(PlayerItems, buy.item, 1);
				DailySaleBuyReply reply = new DailySaleBuyReply {
					event_type = buy.event_type, req_at = Now(), rubies = rubies, qty = PlayerItems[buy.item],
					item_time = new DailySaleItemTime { item = buy.item, time = 1 },
				};
				session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
			}
		}

		// The seven-day sign-in: the third day, the first two rewards claimed (bits 0 and 1).
		void SevenDayInfo(SocketSession session, ProtobufFrame frame)
		{
			lock (m_CommerceLock) session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(new SevenDaySignInInfo { day = 3, reward_bit = (uint)m_SevenDayBits }));
		}

		void SevenDayClaim(SocketSession session, ProtobufFrame frame)
		{
			SevenDayClaimRequest claim = Serializer.Deserialize<SevenDayClaimRequest>(new MemoryStream(frame.Payload));
			lock (m_CommerceLock) {
				if (claim.day >= 1 && claim.day <= 3) m_SevenDayBits |= 1 << (int)(claim.day - 1);
				SevenDayClaimReply reply = new SevenDayClaimReply { sign_in_info = new SevenDaySignInInfo { day = 3, reward_bit = (uint)m_SevenDayBits } };
				session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
			}
		}

		// ---- mini-games ----

		static Dictionary<string, object> MiniGame()
		{
			List<object> prizes = new List<object>();
			for (int i = 0; i < 3; i++)
				prizes.Add(new Dictionary<string, object> { { "type", "item" }, { "item_name", FOOD_ITEM }, { "quantity", i + 1 }, { "position", i } });
			return new Dictionary<string, object> {
				{ "title", "minigame.title" }, { "desc", "minigame.desc" }, { "avatar", "avatar" }, { "rubies", 10 }, { "tickets", 1 },
				{ "multiplay_rubies", 90 }, { "multiplay_tickets", 9 }, { "end_at", Now() + 86400 }, { "free_play", false }, { "items", prizes },
			};
		}

		// The link game's board: two prizes (each twice on the board), nothing opened yet.
		Reply LinkGame(Request request)
		{
			string root = "api/link_games/" + LINK_GAME_ID + "/";
			List<object> board = new List<object>();
			for (int i = 0; i < 4; i++) board.Add(new Dictionary<string, object> { { "item_name", null }, { "quantity", 0 } });
			object prize = new Dictionary<string, object> { { "item_name", FOOD_ITEM }, { "quantity", 1 } };
			lock (m_CommerceLock) {
				if (request.Path == root + "state.json")
					return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
						{ "common_group_items", new[] { prize } }, { "special_group_items", new object[0] }, { "display_items", new[] { prize } },
						{ "game_state", board }, { "tokens", m_LinkGameTokens }, { "last_free_refresh_time", (Now() - 60).ToString() },
					} } });
				if (request.Path == root + "open.json") {
					if (m_LinkGameTokens < 1) return Refused("not enough tokens");
					m_LinkGameTokens--;
					board[IntParam(request, "index")] = prize;
					return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
						{ "is_pair", false }, { "open_item", prize }, { "game_state", board }, { "items", new Dictionary<string, int> { { "LinkGameTicket", m_LinkGameTokens } } },
						{ "tokens", m_LinkGameTokens }, { "rubies", City.Rubies }, { "last_free_refresh_time", (Now() - 60).ToString() },
					} } });
				}
			}
			return Refused("no such request");
		}

		// ---- dummy-item event ----

		static Dictionary<string, object> DummyEvent()
		{
			return new Dictionary<string, object> {
				{ "id", DUMMY_EVENT_ID }, { "begin_at", Now() - 3600 }, { "end_at", Now() + 86400 }, { "title", "dummyevent.title" }, { "desc", "dummyevent.desc" }, { "icon", "dummy_normal" },
				{ "dummy_list", new[] { new Dictionary<string, object> { { "ext_type", "item" }, { "item_name", FOOD_ITEM }, { "desc", "food" }, { "points", 10 } } } },
				{ "trade_in_list", new[] { new Dictionary<string, object> {
					{ "id", TRADE_IN_ID }, { "duration", 60 }, { "times", 3 },
					{ "request_items", new[] { new Dictionary<string, object> { { "type", "item" }, { "name", FOOD_ITEM }, { "amount", 1 } } } },
					{ "target_items", new[] { new Dictionary<string, object> { { "type", "item" }, { "name", "SpeedUp5m" }, { "amount", 1 } } } },
				} } },
				{ "dummy_item_player_info", new Dictionary<string, object> { { "remain_times", new Dictionary<string, int> { { TRADE_IN_ID.ToString(), 3 } } }, { "rank", 2 }, { "point", 40 } } },
			};
		}

		static Dictionary<string, object> RankList(object[] ranks)
		{
			return new Dictionary<string, object> { { "result", new Dictionary<string, object> {
				{ "success", true }, { "rank_list", ranks },
				{ "dummy_item_player_info", new Dictionary<string, object> { { "remain_times", new Dictionary<string, int>() }, { "rank", 0 }, { "point", 0 } } },
			} } };
		}

		Reply DummyItemsOfEvent(Request request)
		{
			string root = "api/dummy_items/" + DUMMY_EVENT_ID + "/";
			if (request.Path == root + "rank_list.json")
				return Stamped(RankList(new object[] {
					new Dictionary<string, object> { { "id", 2 }, { "name", "Champion" }, { "alliance_name", "Allies" }, { "rank", 1 }, { "point", 90 } },
					new Dictionary<string, object> { { "id", PLAYER_ID }, { "name", "Player" }, { "alliance_name", string.Empty }, { "rank", 2 }, { "point", 40 } },
				}));
			if (request.Path == root + "rewards.json")
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "rewards", new[] {
					new Dictionary<string, object> { { "min_rank", 1 }, { "max_rank", 3 }, { "items", new Dictionary<string, int> { { FOOD_ITEM, 5 } } } },
				} } } } });
			return Refused("no such event");
		}

		// A trade-in takes the items it asks from the player and starts its job.
		Reply TradeIn(Request request)
		{
			if (IntParam(request, "event_id") != DUMMY_EVENT_ID || IntParam(request, "trade_in_id") != TRADE_IN_ID) return Refused("no such trade-in");
			lock (m_CommerceLock) {
				int held;
				if (!PlayerItems.TryGetValue(FOOD_ITEM, out held) || held < 1) return Refused("not enough items");
				PlayerItems[FOOD_ITEM] = held - 1;
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
					{ "success", true }, { "items", new Dictionary<string, int>(PlayerItems) },
					{ "dummy_item_player_info", new Dictionary<string, object> { { "remain_times", new Dictionary<string, int> { { TRADE_IN_ID.ToString(), 2 } } }, { "rank", 2 }, { "point", 50 } } },
				} } });
			}
		}

		// ---- leaderboards ----

		static Dictionary<string, object> Ranked(int id, string rank, string name, long change)
		{
			return new Dictionary<string, object> { { "id", id }, { "rank", rank }, { "name", name }, { "level", "5" }, { "alliance_name", "Allies" }, { "might_change", change }, { "realm_name", "Realm 1" } };
		}

		static Dictionary<string, object> Times()
		{
			return new Dictionary<string, object> { { "start_time", Now() - 86400 }, { "end_time", Now() + 86400 }, { "last_update", 600 } };
		}

		Reply Leaderboard(Request request)
		{
			return Stamped(new Dictionary<string, object> { { "leaderboard", new Dictionary<string, object> {
				{ "list", new[] { Ranked(2, "1", "Champion", 5000), Ranked(PLAYER_ID, "2", "Player", 1200) } },
				{ "self", Ranked(PLAYER_ID, "2", "Player", 1200) },
				{ "leaderboard_params", new Dictionary<string, object> { { "page", 1 }, { "total_page", 1 }, { "times", Times() } } },
			} } });
		}

		static Dictionary<string, object> Tournament()
		{
			return new Dictionary<string, object> {
				{ "id", 4 }, { "title", "Might tournament" }, { "description", "Gain might" }, { "tournament_type", 1 }, { "cross_realm", false },
				{ "list", new[] { Ranked(2, "1", "Champion", 5000), Ranked(PLAYER_ID, "2", "Player", 1200) } },
				{ "self", Ranked(PLAYER_ID, "2", "Player", 1200) },
				{ "rewards", new[] { new Dictionary<string, object> { { "min_rank", 1 }, { "max_rank", 3 }, { "rewards", new Dictionary<string, object> { { "items", new Dictionary<string, int> { { FOOD_ITEM, 5 } } } } } } } },
				{ "tournament_params", new Dictionary<string, object> { { "page", 1 }, { "total_page", 1 }, { "times", Times() } } },
				{ "progress_enable", false },
			};
		}
	}

	// The daily sale's messages, with the field numbers of the client's daily_sale.
	[ProtoContract]
	public class DailySaleMyRequest
	{
		[ProtoMember(1, IsRequired = true)] public int event_type;
	}

	[ProtoContract]
	public class DailySaleMyReply
	{
		[ProtoMember(1, IsRequired = true)] public int event_type;
		[ProtoMember(2, IsRequired = true)] public long req_at;
	}

	[ProtoContract]
	public class DailySaleBuyRequest
	{
		[ProtoMember(1, IsRequired = true)] public int event_type;
		[ProtoMember(2, IsRequired = true)] public string item;
		[ProtoMember(3, IsRequired = true)] public int sale_price;
	}

	[ProtoContract]
	public class DailySaleItemTime
	{
		[ProtoMember(1, IsRequired = true)] public string item;
		[ProtoMember(2, IsRequired = true)] public int time;
	}

	[ProtoContract]
	public class DailySaleBuyReply
	{
		[ProtoMember(1, IsRequired = true)] public int event_type;
		[ProtoMember(2, IsRequired = true)] public long req_at;
		[ProtoMember(3, IsRequired = true)] public long rubies;
		[ProtoMember(4, IsRequired = true)] public long qty;
		[ProtoMember(5, IsRequired = true)] public DailySaleItemTime item_time;
	}

	// The seven-day sign-in's messages, with the field numbers of the client's seven_day_sign_in.
	[ProtoContract]
	public class SevenDaySignInInfo
	{
		[ProtoMember(1, IsRequired = false)] public uint day;
		[ProtoMember(2, IsRequired = false)] public uint reward_bit;
	}

	[ProtoContract]
	public class SevenDayClaimRequest
	{
		[ProtoMember(1, IsRequired = true)] public uint day;
	}

	[ProtoContract]
	public class SevenDayClaimReply
	{
		[ProtoMember(1, IsRequired = false)] public SevenDaySignInInfo sign_in_info;
	}
}
