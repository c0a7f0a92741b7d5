// Stand-in for the game server (not the real server): the answers of the commerce part's jobs.
// The player's items are kept here (the rubies are the capital's, City.Rubies); an item is sold
// where the items manifest sells it (the shop's SHOP_ITEMS, the dragons' keep's, the troop upgrade's
// ...), at its price there. The store's part of a payment answers unpaid: the ruby packages are
// listed, but a receipt is never verified ("false"). Each event runs with small data:
// the first ruby mine bought (its term ends in two days: it may be renewed), a seven-day login
// calendar, the daily treasure's first claim
// open, a countdown chest, a prize draw and a link game, a dummy-item event with one trade-in,
// leaderboards (each type's figures of two players, or of the player's alliance's members), a running
// alliance tournament and a past one, an offer, a server merge
// the player answers once, a point event, a growth event, an offer event, two level-up chests,
// two daily tasks, a prize draw and a wheel paid
// with tickets or rubies, and a troop arena: a ladder with one rival, three troop slots taken from
// the city's units, fights while free fights last (the stronger troop wins), their reports, and a
// point store. A refused request answers with an error status and a title.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoBuf;

namespace StandInServer
{
	public partial class GameServer
	{
		public const string FOOD_ITEM = "ResourcePackFood";
		public const string SPEEDUP_5M = "SpeedUp5m";
		public const string CHEST_ITEM = "BronzeChest";
		// The great dragon's armor chest, sold in its armor packs (the items manifest lists it as armor).
		public const string GREAT_DRAGON_CHEST = "GreatDragonChest";
		public const string MINIGAME_TICKET = "MiniGameTicket", LINK_GAME_TICKET = "LinkGameTicket";
		// The boosts that the city status's rows list, each of its target: a day of a quarter more
		// of a resource's production (the food's and the wood's are named), of attack, defense, or
		// the city's safety, or a day of a training beside the queue's (the training's, named).
		public const string FOOD_BOOST = "AtlagenHarvestNanosDay", WOOD_BOOST = "DryadForestNanosDay";
		public const string TRAIN_BOOST = "TrainingQueue1Day", TRAIN_BOOST_TARGET = "troop_train";
		const string RESOURCE_BOOST = "Items::Types::ResourceBoost", RESOURCE_PACK = "Items::Types::Resource";
		public const int BOOST_SECONDS = 86400, BOOST_PERCENT = 25;
		// The food a food pack brings to the city.
		public const int FOOD_PACK_FOOD = 1000;
		// The items of the items manifest (the speed-ups are the core routes'): name, type, the shop
		// tab that sells it (none: not sold), its price in rubies and its target (the resource a pack
		// brings, what a boost raises). A chest holds CHEST_CONTENTS, the great dragon's its own.
		static readonly object[][] ITEMS = {
			new object[] { FOOD_ITEM, RESOURCE_PACK, "resource", 10, "food" },
			new object[] { SPEEDUP_5M, "Items::Types::SpeedUp", "speedup", 5, null },
			new object[] { "SpeedUp15m", "Items::Types::SpeedUp", "speedup", 15, null },
			new object[] { "SpeedUp1h", "Items::Types::SpeedUp", "speedup", 60, null },
			new object[] { "SpeedUp8h", "Items::Types::SpeedUp", "speedup", 480, null },
			new object[] { "SpeedUp24h", "Items::Types::SpeedUp", "speedup", 1440, null },
			new object[] { CHEST_ITEM, "Items::Types::Chest", "chest", 5, null },
			new object[] { GREAT_DRAGON_CHEST, "Items::Types::Chest", "armor", 300, null },
			new object[] { MINIGAME_TICKET, "Items::Types::DoNothing", null, 0, null },
			new object[] { FOOD_BOOST, RESOURCE_BOOST, "production", 20, "food" },
			new object[] { WOOD_BOOST, RESOURCE_BOOST, "production", 20, "wood" },
			new object[] { "OreadStoneNanosDay", RESOURCE_BOOST, "production", 20, "stone" },
			new object[] { "EpeoradMetalsNanosDay", RESOURCE_BOOST, "production", 20, "ore" },
			new object[] { "DoubleTaxDayDeclaration", RESOURCE_BOOST, "production", 20, "gold" },
			new object[] { "PearlsDay", RESOURCE_BOOST, "production", 20, "water" },
			new object[] { "DragonHearts", RESOURCE_BOOST, "production", 20, "attack" },
			new object[] { "GlowingShields", RESOURCE_BOOST, "production", 20, "defense" },
			new object[] { "CeaseFireTreaty", "Items::Types::SafetyBoost", "production", 50, "safety" },
			new object[] { TRAIN_BOOST, "Items::Types::TroopTrain", "production", 30, TRAIN_BOOST_TARGET },
			new object[] { MASS_NULLIFIER, "Items::Types::MassNullifier", "general", 40, null },
		};
		static readonly Dictionary<string, int> CHEST_CONTENTS = new Dictionary<string, int> { { FOOD_ITEM, 5 }, { SPEEDUP_5M, 2 } };
		// The beginner chest (the gift code's) holds what the game's own offline answer gives: three
		// speed-ups (Blink, Hop, Skip: SPEEDUP_SECONDS), a day of four resources' production and two rename items.
		static readonly Dictionary<string, int> BEGINNER_CHEST_CONTENTS = new Dictionary<string, int> { { "Blink", 1 }, { "Hop", 1 }, { "Skip", 1 },
			{ FOOD_BOOST, 1 }, { WOOD_BOOST, 1 }, { "OreadStoneNanosDay", 1 }, { "EpeoradMetalsNanosDay", 1 }, { RENAME_ITEM, 2 } };
		// The great dragon's chest holds a dragon heart (its upgrade item) and a skill book.
		static readonly Dictionary<string, int> GREAT_DRAGON_CHEST_CONTENTS = new Dictionary<string, int> { { DRAGON_UPGRADE_ITEM, 1 }, { SKILL_BOOK, 2 } };
		// The shop's items and their price in rubies.
		public static readonly Dictionary<string, int> SHOP_ITEMS = ShopItems();
		public const int RUBY_MINE_RUBIES = 20, RUBY_MINE_DAYS_LEFT = 2;
		public const int LINK_GAME_ID = 3;
		public const int DUMMY_EVENT_ID = 5, DUMMY_TRADE_IN_POINTS = 10, DUMMY_CHAMPION_POINTS = 90;
		public const int TRADE_IN_ID = 51, TRADE_IN_SECONDS = 600;
		public const int POINT_EVENT_ID = 8;
		public const int OFFER_EVENT_ID = 9;
		public const string OFFER_ID = "offer-1", BEGINNER_OFFER_ID = "offer-beginner", BONUS_OFFER_ID = "offer-bonus";
		// The ruby packages the store sells.
		public static readonly int[] PAYOUTS = { 500, 1200 };
		public const int FC_SEVEN_LOGIN = 5;
		public const int SEVEN_INFO = 0;
		public const int SEVEN_CLAIM = 1;
		public const uint SEVEN_DAY_TODAY = 2;
		public const int FC_DAILY_SALE = 10;
		public const int DAILY_SALE_MY = 0;
		public const int DAILY_SALE_BUY = 2;
		public const int DAILY_SALE_PRICE = 3, DAILY_SALE_TIMES = 2, DAILY_SALE_DEFAULT = 0;
		readonly Dictionary<string, int> m_DailySaleBought = new Dictionary<string, int>();

		readonly object m_CommerceLock = new object();
		public readonly Dictionary<string, int> PlayerItems = new Dictionary<string, int> { { FOOD_ITEM, 1 } };
		// Items whose use is a part's own, by name: the use, held or bought (true) at once.
		readonly Dictionary<string, Func<Request, bool, Reply>> ItemUses = new Dictionary<string, Func<Request, bool, Reply>>();
		// The player's boosts running: what each boosts and when it ends.
		public readonly Dictionary<string, long> Boosts = new Dictionary<string, long>();
		// The ruby mines: mine 0 bought, its term ending in two days, the others not bought.
		long m_MineCooldown;
		readonly long m_MineEnd = Now() + RUBY_MINE_DAYS_LEFT * 86400;
		int m_TreasureStatus = 0;
		int m_TradeInsLeft = 3, m_DummyPoints = 40;
		// The countdown chests' countdowns (seconds), the last one claimed and when.
		static readonly int[] COUNTDOWN_CHESTS = { 60, 300, 3600 };
		int m_CountdownChest = 1;
		int m_CountdownClaimedAt = Now() - 600;
		readonly List<string> m_LoginRewardsClaimed = new List<string>();
		int m_SevenDayBits;
		int m_LinkGameTokens = 5;
		// The link game's board: three common prizes and a special one, each twice.
		static readonly string[] LINK_GAME_COMMON = { FOOD_ITEM, SPEEDUP_5M, MINIGAME_TICKET }, LINK_GAME_SPECIAL = { CHEST_ITEM };
		public static readonly string[] LINK_GAME_BOARD = { FOOD_ITEM, SPEEDUP_5M, MINIGAME_TICKET, CHEST_ITEM, SPEEDUP_5M, FOOD_ITEM, CHEST_ITEM, MINIGAME_TICKET };
		public const int LINK_GAME_RUBIES = 5;
		bool[] m_LinkOpened = new bool[LINK_GAME_BOARD.Length];
		long m_LinkFreeRefresh = Now() - 86400;
		readonly List<int> m_OfferEventClaims = new List<int> { 0, -1 };
		static readonly string[] OFFER_EVENT_REWARDS = { FOOD_ITEM, SPEEDUP_5M };
		// The items the point event takes and the points each gives.
		public static readonly Dictionary<string, int> POINT_EVENT_ITEMS = new Dictionary<string, int> { { FOOD_ITEM, 20 }, { SPEEDUP_5M, 10 }, { MINIGAME_TICKET, 5 } };
		public const int POINT_REALM_OTHERS = 3000;
		public static readonly int[] POINT_TIERS = { 20, 100, 300 };
		static readonly string[] POINT_TIER_ITEMS = { SPEEDUP_5M, FOOD_ITEM, CHEST_ITEM };
		int m_PointScore;
		public const int TOURNAMENT_ID = 4, ALLIANCE_TOURNAMENT_ID = 5;
		// The running tournament's progress prizes: the points each milestone needs and what it gives.
		public static readonly int[] TOURNAMENT_MILESTONES = { 1000, 1300, 2000 };
		public static readonly string[] TOURNAMENT_MILESTONE_ITEMS = { FOOD_ITEM, SPEEDUP_5M, CHEST_ITEM };
		// The player's might when the tournaments were first asked (the start path asks them).
		long m_TournamentMightFrom = -1;
		public const string SET_ARMOR_CHEST = "SetArmorChest";
		static readonly int[] LEVELUP_CHEST_LEVELS = { 5, 10 };
		public const int LEVELUP_CHEST_RUBIES = 10;
		// The daily tasks, with their progress and goal.
		static readonly Dictionary<string, int[]> DAILY_TASKS = new Dictionary<string, int[]> { { "login", new[] { 1, 1 } }, { "train", new[] { 2, 5 } } };
		public const int DAILY_TASK_REWARD = 2;
		public const int GROWTH_REWARD_MIN = 10, GROWTH_REWARD_MAX = 100, GROWTH_TIER_VALUE = 10;
		public const string VERSION = "8.3.0";
		// The version's notes: four, more than a version row shows.
		public const int VERSION_NOTES = 4;
		public const int MERGE_REALM_ID = 2;
		public const int WHEEL_KEYS = 3, WHEEL_KEY_PLACE = 3, MINIGAME_PRIZES = 9, MINIGAME_RUBIES = 10;
		public const int ARENA_TROOPS = 3, ARENA_UNIT_POWER = 10, ARENA_RIVAL_POWER = 900, ARENA_POWER_LIMIT = 5000, ARENA_WIN_POINTS = 30;
		public const int ARENA_STORE_BREAK = 1, ARENA_STORE_POINTS = 20, ARENA_STORE_TIMES = 2;
		public const string ARENA_STORE_ITEM = "SpeedUp5m";
		// The arena's ranks: the first and last place of each and the points it gives.
		static readonly int[][] ARENA_RANKS = { new[] { 1, 1, 100 }, new[] { 2, 2, 80 }, new[] { 3, 3, 70 }, new[] { 4, 10, 60 }, new[] { 11, 20, 50 }, new[] { 21, 50, 40 },
			new[] { 51, 100, 35 }, new[] { 101, 200, 30 }, new[] { 201, 500, 25 }, new[] { 501, 1000, 20 }, new[] { 1001, 2000, 15 }, new[] { 2001, 5000, 10 }, new[] { 5001, 10000, 5 } };
		// The level-up chests' status: the player's level 5 has reached the first.
		readonly List<int> m_LevelUpChests = new List<int> { 1, 0 };
		readonly List<string> m_DailyTasksClaimed = new List<string>();
		bool? m_MergeAgreed;
		bool m_MergeBonusShown;
		// The day-two retention reward, open from the first day after the install to the third.
		public const string RETENTION = "nday_retention_2";
		public const int RETENTION_FOOD = 2;
		bool m_RetentionClaimed;
		public const int RUBY_MINE_PACK = 100;
		public const int FLAPPY_GAMES = 3;
		static readonly int ARENA_END_AT = Now() + 7 * 86400;
		int m_DrawCount;
		int m_WheelKeys;
		// The troop arena: the player's rank on a ladder with one rival, three troop slots, points.
		int m_ArenaRank = 2;
		int m_ArenaIndex;
		int m_ArenaFreeTimes = 5;
		int m_ArenaPoints = 30;
		readonly Dictionary<string, int>[] m_ArenaUnits = { new Dictionary<string, int>(), new Dictionary<string, int>(), new Dictionary<string, int>() };
		readonly int[] m_ArenaGenerals = new int[ARENA_TROOPS];
		readonly string[] m_ArenaDragons = { string.Empty, string.Empty, string.Empty };
		readonly List<Dictionary<string, object>> m_ArenaReports = new List<Dictionary<string, object>>();
		readonly Dictionary<string, int> m_ArenaBought = new Dictionary<string, int>();

		partial void AddCommerceRoutes()
		{
			ItemsParts.Add(ItemsManifest);
			// The city's production of a resource whose boost runs (read as the boosts are, CityRoutes.cs).
			City.BoostPercent = resource => {
				long end;
				return Boosts.TryGetValue(resource, out end) && end > Now() ? BOOST_PERCENT : 0;
			};
			ManifestParts.Add(manifest => {
				// The troop arena's ranks and the points a season gives each.
				manifest.arena = new ManifestArena();
				for (int i = 0; i < ARENA_RANKS.Length; i++)
					manifest.arena.arena_millitary.Add(new ManifestArenaRank { id = i + 1, name = "rank" + (i + 1), min_rank = ARENA_RANKS[i][0], max_rank = ARENA_RANKS[i][1], points = ARENA_RANKS[i][2] });
				manifest.ruby_mine_switch.AddRange(new[] { true, true, false });
				manifest.ruby_mine_config = new ManifestRubyMines { renew_advenced_days = 3, round_in_minute = 1440 };
				manifest.ruby_mine_config.mine.Add(new ManifestRubyMine { pack = RUBY_MINE_PACK, daily = RUBY_MINE_RUBIES, free = true });
				manifest.ruby_mine_config.mine.Add(new ManifestRubyMine { pack = RUBY_MINE_PACK, daily = RUBY_MINE_RUBIES });
			});
			PlayerParts.Add(player => {
				lock (m_CommerceLock) {
					player["items"] = new Dictionary<string, int>(PlayerItems);
					player["boosts"] = new Dictionary<string, long>(Boosts);
					player["daily_activity_status"] = DailyTasks();
					ChestMarks(player);
				}
				player["installed_timestamp"] = INSTALLED_AT;
			});
			PostLoginParts.Add(EventsAtLogin);
			AddToStartAnswer("api/login", login => login["hasMergeServer"] = MergeBonusWaits);
			ActivitiesParts.Add(result => {
				result["point_event"] = PointEventInfo();
				lock (m_CommerceLock) result["purchase_event"] = OfferEvent();
			});
			// shop and items
			Routes["api/player_items.json"] = BuyItem;
			Routes["api/player_items/buy_and_use.json"] = BuyAndUseItem;
			Routes["api/player_items/*"] = UseItem;
			// payment
			Routes["api/payouts"] = Payouts;
			Routes["api/pay"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", "false" } } } });
			Routes["api/ruby_mines/claim.json"] = ClaimRubyMine;
			Routes["api/blue_light"] = request => Stamped(new Dictionary<string, object> {
				{ "blue_light", new Dictionary<string, object> { { "status", true }, { "tiers", new[] { new Dictionary<string, object> { { "threshold_rubies", 500 }, { "rubies", 50 }, { "reward_item", CHEST_ITEM } } } } } },
				{ "player_blue_light", new Dictionary<string, object> { { "total_rubies", 0 }, { "tier_level", 1 }, { "tier_rubies", 500 }, { "threshold_rubies", 500 }, { "reward_item", CHEST_ITEM } } },
			});
			// offers and events
			Routes["api/offers/list.json"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "offers", Offers() } } } });
			Routes["api/offers/offer_list.json"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "list", Offers() } } } });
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
					if (request.Param("name") != RETENTION || m_RetentionClaimed) return Refused("no such reward");
					m_RetentionClaimed = true;
					Add(PlayerItems, FOOD_ITEM, RETENTION_FOOD);
				}
				return ItemReply();
			};
			Routes["api/daily_treasures/show.json"] = request => { lock (m_CommerceLock) return Stamped(new Dictionary<string, object> { { "status", m_TreasureStatus } }); };
			Routes["api/daily_treasures/claim.json"] = ClaimDailyTreasure;
			Routes["api/countdown_treasures/show.json"] = request => { lock (m_CommerceLock) return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "id", m_CountdownChest }, { "time", m_CountdownClaimedAt } } } }); };
			Routes["api/countdown_treasures/claim.json"] = ClaimCountdownChest;
			// mini-games
			Routes["api/mini_games/info"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "mini_game", MiniGame() } } } });
			Routes["api/link_games/*"] = LinkGame;
			// dummy-item event, leaderboards, arena
			Routes["api/dummy_items.json"] = request => { lock (m_CommerceLock) return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "event_list", new[] { DummyEvent() } } } } }); };
			Routes["api/dummy_items/exclusive_realm_rank_list"] = request => { lock (m_CommerceLock) return Stamped(RankList(new object[0])); };
			Routes["api/dummy_items/trade_in.json"] = TradeIn;
			City.TradeInMade = TradeInMade;
			Routes["api/dummy_items/*"] = DummyItemsOfEvent;
			Routes["api/leaderboards.json"] = Leaderboard;
			Routes["api/tournaments"] = request => Stamped(new Dictionary<string, object> { { "tournament", Tournament(request, ALLIANCE_TOURNAMENT_ID) } });
			Routes["api/tournaments/results"] = request => Stamped(new Dictionary<string, object> { { "tournaments", new Dictionary<string, object> {
				{ "list", new[] { new Dictionary<string, object> { { "id", "4" }, { "title", "Past tournament" }, { "times", new Dictionary<string, object> { { "start_time", Now() - 864000 }, { "end_time", Now() - 432000 } } } } } },
				{ "tournament_params", new Dictionary<string, object> { { "page", 1 }, { "total_page", 1 } } },
			} } });
			Routes["api/arena/rank_list.json"] = request => {
				lock (m_CommerceLock) {
					List<Dictionary<string, object>> ranks = new List<Dictionary<string, object>> { TroopArenaRival(), TroopArenaSelf() };
					ranks.Sort((a, b) => ((int)a["rank"]).CompareTo((int)b["rank"]));
					return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "rank_list", ranks } } } });
				}
			};

			Routes["api/daily_sale_events/get_sale_event"] = request => Stamped(new Dictionary<string, object> {
				{ "daily", new[] { new Dictionary<string, object> { { "item_name", FOOD_ITEM }, { "sale_price", DAILY_SALE_PRICE }, { "max_times", DAILY_SALE_TIMES } } } },
				{ "special", new object[0] }, { "end_at", 0 },
			});

			Routes["api/tournaments/*"] = request => {
				int id;
				return int.TryParse(request.Path.Substring("api/tournaments/".Length), out id) && (id == TOURNAMENT_ID || id == ALLIANCE_TOURNAMENT_ID)
					? Stamped(new Dictionary<string, object> { { "tournament", Tournament(request, id) } }) : Refused("no such tournament");
			};
			Routes["api/chest/items"] = ChestItems;
			Routes["api/levelup_chests.json"] = request => { lock (m_CommerceLock) return Stamped(LevelUpChests()); };
			Routes["api/levelup_chests/claim_levelup"] = ClaimLevelUpChest;
			Routes["api/v8.3/treasure_quest_manifest/*"] = request => Stamped(TreasureQuestManifest());
			Routes["api/daily_activity.json"] = request => { lock (m_CommerceLock) return Stamped(new Dictionary<string, object> { { "daily_activity_status", DailyTasks() } }); };
			Routes["api/daily_activity/*"] = ClaimDailyTask;
			Routes["api/growth_events/me.json"] = GrowthExp;
			Routes["api/event_announcements/list.json"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "list", EventAnnouncements() } } } });
			Routes["api/version_infos/list.json"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "list", new[] {
				new Dictionary<string, object> { { "version", VERSION }, { "content", Enumerable.Range(1, VERSION_NOTES).Select(i => new Dictionary<string, object> { { "title", "version.title" + i }, { "icon", "version_icon" }, { "text", "version.text" + i } }).ToArray() } },
			} } } } });
			Routes["api/merge_servers/rewards.json"] = MergeRewards;
			Routes["api/merge_servers/agree.json"] = request => MergeAnswer(request, true);
			Routes["api/merge_servers/disagree.json"] = request => MergeAnswer(request, false);
			Routes["api/mini_games/new_game"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "mini_game", MiniGame() } } } });
			Routes["api/mini_games/play_game"] = request => PlayMinigame(request, false);
			Routes["api/wheel_games"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "mini_game", WheelGame() } } } });
			Routes["api/wheel_games/new_game"] = Routes["api/wheel_games"];
			Routes["api/wheel_games/play_game"] = request => PlayMinigame(request, true);
			Routes["api/arena.json"] = request => { lock (m_CommerceLock) return Stamped(TroopArenaReply(null)); };
			Routes["api/arena/fight"] = TroopArenaFight;
			Routes["api/arena/set_active_troops"] = request => {
				int index = IntParam(request, "index");
				lock (m_CommerceLock) {
					bool valid = index >= 0 && index < ARENA_TROOPS;
					if (valid) m_ArenaIndex = index;
					return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", valid } } } });
				}
			};
			Routes["api/arena/set_troops"] = TroopArenaSetTroops;
			Routes["api/arena/dismiss_troops"] = TroopArenaSetTroops;
			Routes["api/arena/buy_item_with_point.json"] = TroopArenaBuy;
			Routes["api/arena/store_change"] = request => Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
				{ "success", true }, { "cache_break_arena_store", ARENA_STORE_BREAK }, { "end_time", Now() + 7 * 86400 },
				{ "items", new[] { new Dictionary<string, object> { { "item_name", ARENA_STORE_ITEM }, { "points", ARENA_STORE_POINTS }, { "allow_times", ARENA_STORE_TIMES } } } },
			} } });
			Routes["api/arena/get_bought_list.json"] = request => { lock (m_CommerceLock) return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
				{ "success", true }, { "point", m_ArenaPoints }, { "item_used_times", new Dictionary<string, int>(m_ArenaBought) },
			} } }); };
			Routes["api/arena_reports"] = request => {
				int after = IntParam(request, "max_arena_report_id");
				lock (m_CommerceLock) return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
					{ "success", true }, { "report_notifications", m_ArenaReports.FindAll(r => (int)r["id"] > after) }, { "max_id", m_ArenaReports.Count },
				} } });
			};

			ProtobufRoutes[Key(FC_DAILY_SALE, DAILY_SALE_MY)] = DailySaleMine;
			ProtobufRoutes[Key(FC_DAILY_SALE, DAILY_SALE_BUY)] = DailySaleBuy;
			ProtobufRoutes[Key(FC_SEVEN_LOGIN, SEVEN_INFO)] = SevenDayInfo;
			ProtobufRoutes[Key(FC_SEVEN_LOGIN, SEVEN_CLAIM)] = SevenDayClaim;
		}

		// ---- the events the login brings ----

		// The player installed the game two days ago.
		static readonly int INSTALLED_AT = Now() - 2 * 86400;

		// What the post-login says of the events: the ruby mines, the troop arena's season, the prize
		// draw, wheel and link game, the flappy dragon, the festival sale and the retention reward still
		// to claim.
		void EventsAtLogin(Dictionary<string, object> result)
		{
			lock (m_CommerceLock) {
				result["ruby_mine_status"] = RubyMineStatus();
				result["arena_end_at"] = ARENA_END_AT;
				result["cache_break_arena_store"] = ARENA_STORE_BREAK;
				result["player_arena_info"] = TroopArenaInfo();
				result["mini_game"] = MiniGame();
				result["wheel_game"] = WheelGame();
				result["link_game"] = new Dictionary<string, object> {
					{ "id", LINK_GAME_ID }, { "name", "linkgame" }, { "end", DateTimeOffset.FromUnixTimeSeconds(Now() + 86400).UtcDateTime },
					{ "tokens_cost", 1 }, { "rubies_cost", LINK_GAME_RUBIES }, { "refresh_rubies_cost", LINK_GAME_RUBIES }, { "free_refresh_interval", 86400 },
				};
				// The flappy dragon's games left today.
				result["flappy_dragon"] = true;
				result["remain_count"] = FLAPPY_GAMES;
				result["festival_sales"] = new[] { new Dictionary<string, object> {
					{ "id", 1 }, { "type", "sale" }, { "title", "festival.title" }, { "desc", "festival.desc" }, { "skin_type", "xmas" }, { "ani_type", "snow" },
					{ "end_time", Now() + 86400 }, { "items", new[] { FOOD_ITEM, SPEEDUP_5M } },
				} };
				if (!m_RetentionClaimed)
					result["nday_retention"] = new Dictionary<string, object> { { RETENTION, new Dictionary<string, object> {
						{ "name", RETENTION }, { "claim_after", 86400 }, { "claim_before", 3 * 86400 }, { "items", new Dictionary<string, int> { { FOOD_ITEM, RETENTION_FOOD } } },
					} } };
			}
		}

		// ---- shop and items ----

		static Dictionary<string, int> ShopItems()
		{
			Dictionary<string, int> prices = new Dictionary<string, int>();
			foreach (object[] item in ITEMS)
				if (item[2] != null) prices[(string)item[0]] = (int)item[3];
			return prices;
		}

		// The items, each sold on its shop tab (the speed-ups are the core routes'); the food pack
		// is featured too.
		static void ItemsManifest(ItemsManifestDiff diff)
		{
			foreach (object[] item in ITEMS) {
				string name = (string)item[0], tab = (string)item[2];
				if (SPEEDUP_SECONDS.ContainsKey(name)) continue;
				ManifestItem entry = new ManifestItem { name = name, icon = name, type = (string)item[1], price = (int)item[3], sale_price = (int)item[3], player_level = 1, buyable = tab != null, usable = true, visible = true };
				// A resource pack names the resource it brings and how much (the quick shop lists it by its
				// resource), a boost what it raises, by how much and for how long.
				string target = (string)item[4];
				if (target != null)
					entry.ext_args = entry.type == RESOURCE_PACK ? new ItemArgs { target = target, value = FOOD_PACK_FOOD, value_type = "absolute" }
						: new ItemArgs { target = target, value = BOOST_PERCENT, value_type = "by_percent", duration = BOOST_SECONDS };
				foreach (KeyValuePair<string, int> held in ChestContents(name) ?? new Dictionary<string, int>()) entry.contained_items.Add(new ManifestContainedItem { item_name = held.Key, quantity = held.Value });
				diff.store.Add(entry);
				if (tab != null) diff.sorted_items.Find(o => o.order_type == tab).order_list.Add(name);
			}
			diff.sorted_items.Find(o => o.order_type == "featured").order_list.Add(FOOD_ITEM);
		}

		// The items' answer: the player as the login gives them (taken after the commerce routes' lock).
		Reply ItemReply()
		{
			return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "player", PlayerJson() } } } });
		}

		// Buys quantity of an item the items manifest sells, for its price there; an item it doesn't
		// sell, or rubies that don't reach, are refused.
		bool Buy(string item, int quantity, out string refusal)
		{
			refusal = null;
			ManifestItem sold = ItemsDiff().store.Find(i => i.name == item && i.buyable);
			int price = sold == null ? 0 : sold.price;
			if (sold == null || quantity < 1) {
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
			}
			return ItemReply();
		}

		Reply BuyAndUseItem(Request request)
		{
			// The rename items are the items manifest's, not the shop's: bought where they are used.
			if (request.Param("item_name") == RENAME_ITEM) return Rename(request, RENAME_PRICE);
			if (request.Param("item_name") == ALLIANCE_RENAME_ITEM) return RenameAlliance(request, ALLIANCE_RENAME_PRICE);
			// The keep's common skills are used on a dragon (DragonRoutes.cs).
			object[] skill = Array.Find(COMMON_SKILLS, s => (string)s[0] == request.Param("item_name"));
			if (skill != null) return UseCommonSkill(request, skill, true);
			if (ItemUses.ContainsKey(request.Param("item_name") ?? string.Empty)) return ItemUses[request.Param("item_name")](request, true);
			Dictionary<string, object> applied = null;
			lock (m_CommerceLock) {
				string item = request.Param("item_name");
				string refusal;
				if (!Buy(item, Math.Max(1, IntParam(request, "quantity")), out refusal)) return Refused(refusal);
				int used = Math.Max(1, IntParam(request, "use_quantity"));
				// The upgrade manual and the evolution's stones are used on a troop's upgrade or
				// evolution (a request of its own): bought from its dialog, they are kept for it.
				if (request.Param("job_id") != null) {
					Reply refused = UseSpeedUp(request, item, used);
					if (refused != null) return refused;
				} else if (Array.IndexOf(new[] { UPGRADE_MANUAL, ADV_REFRESH_ITEM, ADV_UPGRADE_ITEM, ADV_GUARANTEE_ITEM }, item) < 0) {
					Add(PlayerItems, item, -used);
					applied = Apply(item, used);
				}
			}
			return UsedItemReply(applied);
		}

		// A chest's contents (null for an item that is no chest).
		static Dictionary<string, int> ChestContents(string item)
		{
			return item == CHEST_ITEM ? CHEST_CONTENTS : item == GREAT_DRAGON_CHEST ? GREAT_DRAGON_CHEST_CONTENTS : item == GIFT_CODE_ITEM ? BEGINNER_CHEST_CONTENTS : null;
		}

		// What items used do, on their target: a chest gives its contents (to the player's items, a
		// resource to the city), told in the item's response; a resource pack brings its resource to
		// the city, a boost runs (longer); a resource's raises its production in the city's answer.
		Dictionary<string, object> Apply(string item, int quantity)
		{
			Dictionary<string, int> contents = ChestContents(item);
			if (contents != null) {
				Dictionary<string, int> given = contents.ToDictionary(held => held.Key, held => held.Value * quantity);
				foreach (KeyValuePair<string, int> held in given)
					lock (City.Lock) if (City.Resources.ContainsKey(held.Key)) City.Resources[held.Key] += held.Value;
						else Add(PlayerItems, held.Key, held.Value);
				return new Dictionary<string, object> { { "type", item }, { "chest_items", given } };
			}
			object[] row = Array.Find(ITEMS, i => (string)i[0] == item);
			string target = row == null ? null : (string)row[4];
			if (target == null) return null;
			if ((string)row[1] == RESOURCE_PACK) {
				lock (City.Lock) City.Resources[target] += FOOD_PACK_FOOD * quantity;
				return null;
			}
			RunBoost(target, BOOST_SECONDS * quantity);
			return null;
		}

		// A boost runs so many seconds more (from now, or from its end while it runs); its new end.
		long RunBoost(string target, long seconds)
		{
			long end;
			return Boosts[target] = Math.Max(Now(), Boosts.TryGetValue(target, out end) ? end : 0) + seconds;
		}

		// DELETE player_items/<name>.json uses quantity of an item the player holds.
		Reply UseItem(Request request)
		{
			if (request.Method != "DELETE" || !request.Path.EndsWith(".json")) return Refused("no such request");
			string item = request.Path.Substring("api/player_items/".Length);
			item = item.Substring(0, item.Length - ".json".Length);
			if (ItemUses.ContainsKey(item)) return ItemUses[item](request, false);
			int quantity = Math.Max(1, IntParam(request, "quantity"));
			Dictionary<string, object> applied = null;
			lock (m_CommerceLock) {
				int held;
				if (!PlayerItems.TryGetValue(item, out held) || held < quantity) return Refused("not enough items");
				if (request.Param("job_id") != null) {
					Reply refused = UseSpeedUp(request, item, quantity);
					if (refused != null) return refused;
				} else {
					PlayerItems[item] = held - quantity;
					applied = Apply(item, quantity);
				}
			}
			return UsedItemReply(applied);
		}

		// The answer to items used: the player, and in the item's response (beside what it tells of
		// the use) the city they changed (written first: it does the jobs whose time is up, a
		// research's level the player's).
		Reply UsedItemReply(Dictionary<string, object> used = null)
		{
			used = used ?? new Dictionary<string, object>();
			lock (City.Lock) used["cities"] = new[] { City.Json() };
			used["player"] = PlayerJson();
			return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "player", used["player"] }, { "item_response", used } } } });
		}

		// ---- payment ----

		// The ruby packages, each a store product (rubies_<count>), paid in cents.
		Reply Payouts(Request request)
		{
			List<object> packages = new List<object>();
			for (int i = 0; i < PAYOUTS.Length; i++)
				packages.Add(new Dictionary<string, object> {
					{ "payoutid", i + 1 }, { "currency", PAYOUTS[i] }, { "currency_code", "USD" }, { "cents", PAYOUTS[i] }, { "description", PAYOUTS[i] + " rubies" }, { "itunes_productid", ProductId(PAYOUTS[i]) },
				});
			return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
				{ "startTime", Now() - 3600 }, { "endTime", Now() + 86400 }, { "externalTrkid", "stand-in" },
				{ "packages", packages }, { "invisible_products", new[] { ProtectionPackage() } }, { "product_ids", Array.ConvertAll(PAYOUTS, ProductId).Append(PROTECTION_PRODUCT).ToArray() },
			} } });
		}

		// The beginner protection's extension (PlayerRoutes.cs), which buys no rubies.
		static Dictionary<string, object> ProtectionPackage()
		{
			return new Dictionary<string, object> {
				{ "payoutid", 100 }, { "currency", 0 }, { "currency_code", "USD" }, { "cents", 99 }, { "description", "beginner protection" },
				{ "itunes_productid", PROTECTION_PRODUCT }, { "extendprotection", "1" },
			};
		}

		public static string ProductId(int rubies)
		{
			return "rubies_" + rubies;
		}

		List<object> RubyMineStatus()
		{
			return new List<object> { new Dictionary<string, object> { { "mine", 0 }, { "rubies", RUBY_MINE_RUBIES }, { "end_at", m_MineEnd }, { "cooldown_at", m_MineCooldown }, { "newbie_end_at", 0 } } };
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

		// The offers, the current one first: the beginner offer (shown on the chrome) on the first
		// package, a live-ops offer on the second, and a persistent one (theme 2: shown in the bonus
		// dialog) on the first; each brings its bonus items and rubies.
		static Dictionary<string, object>[] Offers()
		{
			return new[] { Offer(BEGINNER_OFFER_ID, "beginner", "1", "big", PAYOUTS[0], true), Offer(OFFER_ID, "live_ops", "0", "normal", PAYOUTS[1], false),
				Offer(BONUS_OFFER_ID, "persistent", "2", "big", PAYOUTS[0], false) };
		}

		static Dictionary<string, object> Offer(string id, string type, string theme, string display, int rubies, bool chrome)
		{
			return new Dictionary<string, object> {
				{ "id", id }, { "offer_type", type }, { "title", "offer." + type + ".title" }, { "description", "offer." + type + ".desc" },
				{ "ruby_package", rubies }, { "end_at", Now() + 86400 }, { "display_type", display }, { "theme", theme }, { "show_chrome", chrome }, { "priority", theme == "1" ? 0 : 1 },
				{ "bonus_items", new[] {
					new Dictionary<string, object> { { "type", "item" }, { "amount", 2 }, { "item_name", FOOD_ITEM } },
					new Dictionary<string, object> { { "type", "ruby" }, { "amount", rubies / 10 } },
				} },
			};
		}

		// The purchase event: a day's reward for each day the player bought rubies; the first day
		// was joined (its reward open: 0), the second not (-1); a claimed one is 1.
		Dictionary<string, object> OfferEvent()
		{
			List<object> days = new List<object>();
			foreach (string item in OFFER_EVENT_REWARDS)
				days.Add(new Dictionary<string, object> { { "tip", "purchase.day.tip" }, { "rewards", new[] { new Dictionary<string, object> { { "item_name", item }, { "quantity", 1 } } } } });
			return new Dictionary<string, object> {
				{ "id", OFFER_EVENT_ID }, { "begin_at", Now() - 86400 }, { "end_at", Now() + 86400 }, { "ruby_package", PAYOUTS[0] }, { "rewards", days },
				{ "today_joined", false }, { "all_joined", false }, { "claim_state", new List<int>(m_OfferEventClaims) },
			};
		}

		Reply ClaimOfferEvent(Request request)
		{
			if (request.Path != "api/purchase_events/" + OFFER_EVENT_ID + "/claim") return Refused("no such event");
			int index = IntParam(request, "index");
			lock (m_CommerceLock) {
				if (index < 0 || index >= m_OfferEventClaims.Count || m_OfferEventClaims[index] != 0) return Refused("reward not open");
				m_OfferEventClaims[index] = 1;
				Add(PlayerItems, OFFER_EVENT_REWARDS[index], 1);
				return Stamped(new Dictionary<string, object> { { "claim_state", new List<int>(m_OfferEventClaims) } });
			}
		}

		// The point event: items donated give points (POINT_EVENT_ITEMS); each tier of the player's
		// points gives its item once reached.
		Dictionary<string, object> PointEventInfo()
		{
			List<object> tiers = new List<object>();
			for (int i = 0; i < POINT_TIERS.Length; i++)
				tiers.Add(new Dictionary<string, object> { { "score", POINT_TIERS[i].ToString() }, { "reward", new[] { new Dictionary<string, object> { { "item_name", POINT_TIER_ITEMS[i] }, { "quantity", 1 } } } } });
			lock (m_CommerceLock)
				return new Dictionary<string, object> {
					{ "id", POINT_EVENT_ID }, { "name", "pointevent" }, { "title", "pointevent.title" }, { "description", "pointevent.desc" }, { "content", "pointevent.content" },
					{ "begin_at", Now() - 3600 }, { "end_at", Now() + 86400 }, { "picture", "pointevent" },
					{ "player_prize_datas", tiers }, { "realm_prize_datas", tiers },
					{ "donate_item_datas", POINT_EVENT_ITEMS.Select(item => new Dictionary<string, object> { { "item_name", item.Key }, { "score", item.Value } }).ToArray() },
					{ "player_score", m_PointScore }, { "realm_score", m_PointScore + POINT_REALM_OTHERS },
				};
		}

		Reply PointEvent(Request request)
		{
			string root = "api/point_events/" + POINT_EVENT_ID;
			lock (m_CommerceLock) {
				if (request.Path == root + "/score") return Stamped(new Dictionary<string, object> { { "player_score", m_PointScore }, { "realm_score", m_PointScore + POINT_REALM_OTHERS } });
				if (request.Path != root + "/donate") return Refused("no such event");
				int points = 0;
				foreach (KeyValuePair<string, string> param in request.Params) {
					if (!param.Key.StartsWith("donate[")) continue;
					string item = param.Key.Substring(7).TrimEnd(']');
					int count, held, each;
					PlayerItems.TryGetValue(item, out held);
					if (!POINT_EVENT_ITEMS.TryGetValue(item, out each) || !int.TryParse(param.Value, out count) || count < 1) return Refused("nothing to donate");
					if (held < count) return Refused("not enough items");
					PlayerItems[item] = held - count;
					points += count * each;
				}
				if (points == 0) return Refused("nothing to donate");
				for (int i = 0; i < POINT_TIERS.Length; i++)
					if (m_PointScore < POINT_TIERS[i] && m_PointScore + points >= POINT_TIERS[i]) Add(PlayerItems, POINT_TIER_ITEMS[i], 1);
				m_PointScore += points;
				// What the player holds now, the tiers' rewards too.
				return Stamped(new Dictionary<string, object> { { "player_score", m_PointScore }, { "realm_score", m_PointScore + POINT_REALM_OTHERS }, { "score", points }, { "remain", new Dictionary<string, int>(PlayerItems) } });
			}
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
			}
			return ItemReply();
		}

		// The daily treasure: the day's first window is open all day (the second, at its last
		// second, never is); its treasure is claimed once.
		Reply ClaimDailyTreasure(Request request)
		{
			lock (m_CommerceLock) {
				if ((m_TreasureStatus & 1) != 0) return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", false } } } });
				m_TreasureStatus |= 1;
				Add(PlayerItems, FOOD_ITEM, 1);
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "items", new Dictionary<string, int>(PlayerItems) } } } });
			}
		}

		// The countdown chests open one after another, each its countdown after the last one
		// claimed; the first was claimed ten minutes ago.
		Reply ClaimCountdownChest(Request request)
		{
			lock (m_CommerceLock) {
				int chest = IntParam(request, "chestid");
				if (chest != m_CountdownChest + 1 || chest > COUNTDOWN_CHESTS.Length || Now() < m_CountdownClaimedAt + COUNTDOWN_CHESTS[chest - 1])
					return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", false } } } });
				m_CountdownChest = chest;
				m_CountdownClaimedAt = Now();
				Add(PlayerItems, FOOD_ITEM, chest);
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "items", new Dictionary<string, int>(PlayerItems) } } } });
			}
		}

		// The daily sale: what the player bought of each sale today.
		void DailySaleMine(SocketSession session, ProtobufFrame frame)
		{
			DailySaleMyRequest mine = Serializer.Deserialize<DailySaleMyRequest>(new MemoryStream(frame.Payload));
			DailySaleMyReply reply = new DailySaleMyReply { event_type = mine.event_type, req_at = Now() };
			lock (m_CommerceLock)
				if (mine.event_type == DAILY_SALE_DEFAULT)
					foreach (KeyValuePair<string, int> bought in m_DailySaleBought) reply.item_times.Add(new DailySaleItemTime { item = bought.Key, time = bought.Value });
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
		}

		// A daily sale bought for its price while the day's purchases last (DAILY_SALE_TIMES): the
		// rubies, the item count and the day's purchases after it.
		void DailySaleBuy(SocketSession session, ProtobufFrame frame)
		{
			DailySaleBuyRequest buy = Serializer.Deserialize<DailySaleBuyRequest>(new MemoryStream(frame.Payload));
			lock (m_CommerceLock) {
				int rubies, bought;
				m_DailySaleBought.TryGetValue(buy.item, out bought);
				lock (City.Lock) {
					if (buy.item == FOOD_ITEM && buy.sale_price == DAILY_SALE_PRICE && bought < DAILY_SALE_TIMES && City.Rubies >= buy.sale_price) {
						City.Rubies -= buy.sale_price;
						Add(PlayerItems, buy.item, 1);
						m_DailySaleBought[buy.item] = ++bought;
					}
					rubies = City.Rubies;
				}
				int held;
				PlayerItems.TryGetValue(buy.item, out held);
				DailySaleBuyReply reply = new DailySaleBuyReply {
					event_type = buy.event_type, req_at = Now(), rubies = rubies, qty = held, item_time = new DailySaleItemTime { item = buy.item, time = bought },
				};
				session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
			}
		}

		// The seven-day sign-in: today is its third day (index 2); each day's reward may be claimed
		// once, from its day on (reward_bit: a bit a day). As the client's seven_day_sign_in table
		// lists them, day n (from 0) gives n + 1 food packs, the seventh day a chest.
		void SevenDayInfo(SocketSession session, ProtobufFrame frame)
		{
			lock (m_CommerceLock) session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(new SevenDaySignInInfo { day = SEVEN_DAY_TODAY, reward_bit = (uint)m_SevenDayBits }));
		}

		void SevenDayClaim(SocketSession session, ProtobufFrame frame)
		{
			SevenDayClaimRequest claim = Serializer.Deserialize<SevenDayClaimRequest>(new MemoryStream(frame.Payload));
			lock (m_CommerceLock) {
				SevenDayClaimReply reply = new SevenDayClaimReply();
				int bit = 1 << (int)claim.day;
				if (claim.day <= SEVEN_DAY_TODAY && (m_SevenDayBits & bit) == 0) {
					m_SevenDayBits |= bit;
					string item = claim.day == 6 ? CHEST_ITEM : FOOD_ITEM;
					int quantity = claim.day == 6 ? 1 : (int)claim.day + 1;
					Add(PlayerItems, item, quantity);
					reply.reward.Add(new ItemCount { item = item, quantity = (ulong)quantity });
				}
				reply.sign_in_info = new SevenDaySignInInfo { day = SEVEN_DAY_TODAY, reward_bit = (uint)m_SevenDayBits };
				foreach (KeyValuePair<string, int> held in PlayerItems) reply.player_items.Add(new ItemCount { item = held.Key, quantity = (ulong)held.Value });
				session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
			}
		}

		// ---- mini-games ----

		// The prize draw's nine prizes, food packs and speed-ups by turns (one to three of each);
		// on the wheel the fourth place holds a key.
		static Dictionary<string, object> Prize(int position, bool wheel)
		{
			if (wheel && position == WHEEL_KEY_PLACE) return new Dictionary<string, object> { { "type", "key" }, { "item_name", "key" }, { "quantity", 1 }, { "position", position } };
			return new Dictionary<string, object> { { "type", "item" }, { "item_name", position % 2 == 0 ? FOOD_ITEM : SPEEDUP_5M }, { "quantity", position % 3 + 1 }, { "position", position } };
		}

		static Dictionary<string, object> MiniGame(bool wheel = false)
		{
			List<object> prizes = new List<object>();
			for (int i = 0; i < MINIGAME_PRIZES; i++) prizes.Add(Prize(i, wheel));
			return new Dictionary<string, object> {
				{ "title", "minigame.title" }, { "desc", "minigame.desc" }, { "avatar", "avatar" }, { "rubies", MINIGAME_RUBIES }, { "tickets", 1 },
				{ "multiplay_rubies", 9 * MINIGAME_RUBIES }, { "multiplay_tickets", 9 }, { "end_at", Now() + 86400 }, { "free_play", false }, { "items", prizes },
			};
		}

		// The link game's board: three common prizes and a special one, each twice on it, hidden
		// until opened. A slot opens for a token (or LINK_GAME_RUBIES without one); the second of a
		// pair gives its prize. Opening every closed slot takes the tokens held, one a slot, and
		// LINK_GAME_RUBIES for each slot left; a new board is free once a day, else costs
		// LINK_GAME_RUBIES.
		static Dictionary<string, object> LinkPrize(string item)
		{
			return new Dictionary<string, object> { { "item_name", item }, { "quantity", 1 } };
		}

		static List<object> LinkPrizes(IEnumerable<string> items)
		{
			List<object> prizes = new List<object>();
			foreach (string item in items) prizes.Add(LinkPrize(item));
			return prizes;
		}

		List<object> LinkBoard()
		{
			List<object> board = new List<object>();
			for (int i = 0; i < LINK_GAME_BOARD.Length; i++)
				board.Add(m_LinkOpened[i] ? LinkPrize(LINK_GAME_BOARD[i]) : new Dictionary<string, object> { { "item_name", null }, { "quantity", 0 } });
			return board;
		}

		// Opens a slot; true when it completes its pair, whose prize the player gets.
		bool LinkOpen(int slot)
		{
			m_LinkOpened[slot] = true;
			for (int i = 0; i < LINK_GAME_BOARD.Length; i++)
				if (i != slot && m_LinkOpened[i] && LINK_GAME_BOARD[i] == LINK_GAME_BOARD[slot]) {
					Add(PlayerItems, LINK_GAME_BOARD[slot], 1);
					return true;
				}
			return false;
		}

		// The player's items with the tokens, which the client reads there as the ticket item.
		Dictionary<string, int> LinkItems()
		{
			return new Dictionary<string, int>(PlayerItems) { { LINK_GAME_TICKET, m_LinkGameTokens } };
		}

		bool LinkPay(int rubies)
		{
			lock (City.Lock) {
				if (City.Rubies < rubies) return false;
				City.Rubies -= rubies;
				return true;
			}
		}

		Reply LinkGame(Request request)
		{
			string root = "api/link_games/" + LINK_GAME_ID + "/";
			lock (m_CommerceLock) {
				Dictionary<string, object> result = new Dictionary<string, object> { { "last_free_refresh_time", m_LinkFreeRefresh.ToString() } };
				if (request.Path == root + "state.json") {
					result["common_group_items"] = LinkPrizes(LINK_GAME_COMMON);
					result["special_group_items"] = LinkPrizes(LINK_GAME_SPECIAL);
					result["display_items"] = LinkPrizes(LINK_GAME_COMMON.Concat(LINK_GAME_SPECIAL));
					result["tokens"] = m_LinkGameTokens;
				} else if (request.Path == root + "open.json") {
					int index = IntParam(request, "index");
					if (index < 0 || index >= LINK_GAME_BOARD.Length || m_LinkOpened[index]) return Refused("slot already open");
					if (m_LinkGameTokens > 0) m_LinkGameTokens--;
					else if (!LinkPay(LINK_GAME_RUBIES)) return Refused("not enough tokens");
					result["is_pair"] = LinkOpen(index);
					result["open_item"] = LinkPrize(LINK_GAME_BOARD[index]);
					result["items"] = LinkItems();
					result["tokens"] = m_LinkGameTokens;
				} else if (request.Path == root + "open_all.json") {
					int closed = Array.FindAll(m_LinkOpened, open => !open).Length;
					if (closed == 0) return Refused("nothing to open");
					int tokens = Math.Min(m_LinkGameTokens, closed);
					if (!LinkPay((closed - tokens) * LINK_GAME_RUBIES)) return Refused("not enough rubies");
					m_LinkGameTokens -= tokens;
					for (int i = 0; i < LINK_GAME_BOARD.Length; i++) if (!m_LinkOpened[i]) LinkOpen(i);
					result["items"] = LinkItems();
				} else if (request.Path == root + "refresh.json") {
					bool free = request.Param("pay_type") == "free";
					if (free && Now() - m_LinkFreeRefresh < 86400) return Refused("free refresh not due");
					if (!free && !LinkPay(LINK_GAME_RUBIES)) return Refused("not enough rubies");
					if (free) m_LinkFreeRefresh = Now();
					m_LinkOpened = new bool[LINK_GAME_BOARD.Length];
					result["common_group_items"] = LinkPrizes(LINK_GAME_COMMON);
					result["special_group_items"] = LinkPrizes(LINK_GAME_SPECIAL);
					result["last_free_refresh_time"] = m_LinkFreeRefresh.ToString();
				} else {
					return Refused("no such request");
				}
				result["game_state"] = LinkBoard();
				lock (City.Lock) result["rubies"] = City.Rubies;
				return Stamped(new Dictionary<string, object> { { "result", result } });
			}
		}

		// ---- dummy-item event ----

		Dictionary<string, object> DummyEvent()
		{
			return new Dictionary<string, object> {
				{ "id", DUMMY_EVENT_ID }, { "begin_at", Now() - 3600 }, { "end_at", Now() + 86400 }, { "title", "dummyevent.title" }, { "desc", "dummyevent.desc" }, { "icon", "dummy_normal" },
				{ "dummy_list", new[] { new Dictionary<string, object> { { "ext_type", "item" }, { "item_name", FOOD_ITEM }, { "desc", "food" }, { "points", 10 } } } },
				{ "trade_in_list", new[] { new Dictionary<string, object> {
					{ "id", TRADE_IN_ID }, { "duration", TRADE_IN_SECONDS }, { "times", 3 },
					{ "request_items", new[] { new Dictionary<string, object> { { "type", "item" }, { "name", FOOD_ITEM }, { "amount", 1 } } } },
					{ "target_items", new[] { new Dictionary<string, object> { { "type", "item" }, { "name", SPEEDUP_5M }, { "amount", 1 } } } },
				} } },
				{ "dummy_item_player_info", DummyPlayerInfo() },
			};
		}

		// A ranking, with the player's own rank and points.
		Dictionary<string, object> RankList(object[] ranks)
		{
			return new Dictionary<string, object> { { "result", new Dictionary<string, object> {
				{ "success", true }, { "rank_list", ranks }, { "dummy_item_player_info", DummyPlayerInfo() },
			} } };
		}

		Reply DummyItemsOfEvent(Request request)
		{
			string root = "api/dummy_items/" + DUMMY_EVENT_ID + "/";
			string alliance, leaders = AllianceName(LEADER_ID);
			lock (m_AllianceLock) alliance = InAlliance ? PlayersAlliance().Name : string.Empty;
			if (request.Path == root + "rank_list.json")
				lock (m_CommerceLock) {
					int rank = DummyRank();
					Dictionary<string, object> champion = new Dictionary<string, object> { { "id", LEADER_ID }, { "name", LEADER_NAME }, { "alliance_name", leaders }, { "rank", 3 - rank }, { "point", DUMMY_CHAMPION_POINTS } };
					Dictionary<string, object> player = new Dictionary<string, object> { { "id", PLAYER_ID }, { "name", "Player" }, { "alliance_name", alliance }, { "rank", rank }, { "point", m_DummyPoints } };
					return Stamped(RankList(rank == 1 ? new object[] { player, champion } : new object[] { champion, player }));
				}
			if (request.Path == root + "rewards.json")
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "rewards", new[] {
					new Dictionary<string, object> { { "min_rank", 1 }, { "max_rank", 3 }, { "items", new Dictionary<string, int> { { FOOD_ITEM, 5 } } } },
				} } } } });
			return Refused("no such event");
		}

		// A trade-in takes the food pack it asks from the player and gives its points, as often as its
		// times allow; its speed-up comes when it is made, a job of the city's "dummy_items" queue
		// (its args name what it makes).
		Reply TradeIn(Request request)
		{
			if (IntParam(request, "event_id") != DUMMY_EVENT_ID || IntParam(request, "trade_in_id") != TRADE_IN_ID) return Refused("no such trade-in");
			lock (m_CommerceLock) lock (City.Lock) {
				int held;
				if (m_TradeInsLeft < 1) return Refused("no trade-ins left");
				if (!PlayerItems.TryGetValue(FOOD_ITEM, out held) || held < 1) return Refused("not enough items");
				PlayerItems[FOOD_ITEM] = held - 1;
				City.AddJob("dummy_items", TRADE_IN_SECONDS, new Dictionary<string, object> { { "args", new Dictionary<string, object> {
					{ "trade_in_id", TRADE_IN_ID }, { "event_id", DUMMY_EVENT_ID }, { "name", SPEEDUP_5M }, { "type", "item" }, { "amount", 1 },
				} } });
				m_TradeInsLeft--;
				m_DummyPoints += DUMMY_TRADE_IN_POINTS;
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
					{ "success", true }, { "items", new Dictionary<string, int>(PlayerItems) }, { "dummy_item_player_info", DummyPlayerInfo() },
					{ "jobs", City.Jobs.Select(j => new Dictionary<string, object>(j)).ToList() },
				} } });
			}
		}

		// A trade-in made gives what its args name (the city's lock held, as the city reads the
		// player's items).
		void TradeInMade(Dictionary<string, object> job)
		{
			Dictionary<string, object> made = (Dictionary<string, object>)job["args"];
			Add(PlayerItems, (string)made["name"], (int)made["amount"]);
		}

		// The player's trade-ins left, rank and points.
		Dictionary<string, object> DummyPlayerInfo()
		{
			return new Dictionary<string, object> { { "remain_times", new Dictionary<string, int> { { TRADE_IN_ID.ToString(), m_TradeInsLeft } } }, { "rank", DummyRank() }, { "point", m_DummyPoints } };
		}

		// The player's rank beside the champion: first once past the champion's points.
		int DummyRank()
		{
			return m_DummyPoints > DUMMY_CHAMPION_POINTS ? 1 : 2;
		}

		// ---- leaderboards ----

		static Dictionary<string, object> Ranked(int id, string rank, string name, long change, string alliance)
		{
			return new Dictionary<string, object> { { "id", id }, { "rank", rank }, { "name", name }, { "level", "5" }, { "alliance_name", alliance }, { "might_change", change }, { "realm_name", "Realm 1" } };
		}

		static Dictionary<string, object> Times()
		{
			return new Dictionary<string, object> { { "start_time", Now() - 86400 }, { "end_time", Now() + 86400 }, { "last_update", 600 } };
		}

		// The leaderboards rank the champion (Alliance One's leader) and the player by the type's
		// figure: might gained, troops killed, exp and glory of this week and last week (all time:
		// both: time_frame 2, 1, 3), keyed by LeaderBoardResponse's types; the might leaderboard (2)
		// ranks their might (the player's from its city). Filtered by alliance (filter_by 2), it ranks
		// the members of the player's alliance: the player by its figure, the others by their might
		// on the might leaderboard and with no figure on the others (none is kept for them).
		static readonly Dictionary<string, long[][]> LEADERBOARD_WEEKS = new Dictionary<string, long[][]> {
			{ "1", new[] { new long[] { 5000, 1200 }, new long[] { 4000, 300 } } },
			{ "3", new[] { new long[] { 40, 90 }, new long[] { 10, 5 } } },
			{ "4", new[] { new long[] { 2000, 2500 }, new long[] { 1000, 400 } } },
			{ "5", new[] { new long[] { 300, 100 }, new long[] { 200, 50 } } },
		};
		const long CHAMPION_MIGHT = 5000;
		public const string GLORY_LEADERBOARD = "5";

		Reply Leaderboard(Request request)
		{
			string type = request.Param("leaderboard_type") ?? string.Empty, frame = request.Param("time_frame");
			long[][] weeks = null;
			if (type != "2" && !LEADERBOARD_WEEKS.TryGetValue(type, out weeks)) return Refused("no such leaderboard");
			long[] figures = type == "2" ? new[] { CHAMPION_MIGHT, PlayerMight() }
				: frame == "2" ? weeks[0] : frame == "1" ? weeks[1] : new[] { weeks[0][0] + weeks[1][0], weeks[0][1] + weeks[1][1] };
			List<Dictionary<string, object>> list = Ranking(request, figures, type == "2");
			return Stamped(new Dictionary<string, object> { { "leaderboard", new Dictionary<string, object> {
				{ "list", list }, { "self", list.Find(r => (int)r["id"] == PLAYER_ID) },
				{ "leaderboard_params", new Dictionary<string, object> { { "page", 1 }, { "total_page", 1 }, { "times", Times() } } },
			} } });
		}

		// The champion and the player ranked by their figures (figures[0], figures[1]); filtered by
		// alliance (unless the realm's is asked), the members of the player's alliance (by their
		// might where might is ranked).
		List<Dictionary<string, object>> Ranking(Request request, long[] figures, bool might, bool realm = false)
		{
			string alliance;
			lock (m_AllianceLock) alliance = InAlliance ? PlayersAlliance().Name : string.Empty;
			var rows = new[] { new { id = LEADER_ID, name = LEADER_NAME, alliance = AllianceName(LEADER_ID), figure = figures[0] }, new { id = PLAYER_ID, name = "Player", alliance, figure = figures[1] } };
			if (!realm && request.Param("filter_by") == "2")
				lock (m_AllianceLock) rows = (InAlliance ? PlayersAlliance().Members : new List<int>()).Select(id => id == PLAYER_ID ? rows[1]
					: new { id, name = PLAYER_NAMES[id], alliance, figure = might ? PLAYER_MIGHT[id] : 0 }).ToArray();
			return rows.OrderByDescending(r => r.figure).Select((r, i) => Ranked(r.id, (i + 1).ToString(), r.name, r.figure, r.alliance)).ToList();
		}

		// The tournaments rank the might gained this week (the leaderboard's), by their filter: the
		// past one the players' (a might tournament), the running one the alliances' too (an alliance
		// might tournament, its self_alliance the player's alliance, which gains what its members
		// gained: the player's figure, none being kept for the others, ranked beside the champion's).
		// A player in no alliance asking its alliance's ranking has its realm's row as its own. In the
		// running one the player's figure grows by the might it gains in play, and is its score against
		// the milestones of its progress prizes.
		Dictionary<string, object> Tournament(Request request, int id)
		{
			long[] figures = (long[])LEADERBOARD_WEEKS["1"][0].Clone();
			bool alliance = id == ALLIANCE_TOURNAMENT_ID;
			long might = PlayerMight();
			lock (City.Lock) {
				if (m_TournamentMightFrom < 0) m_TournamentMightFrom = might;
				if (alliance) figures[1] += might - m_TournamentMightFrom;
			}
			List<Dictionary<string, object>> list = Ranking(request, figures, false);
			Dictionary<string, object> selfAlliance = null;
			lock (m_AllianceLock)
				if (alliance && InAlliance) selfAlliance = Ranked(m_PlayerAlliance, figures[1] > figures[0] ? "1" : "2", PlayersAlliance().Name, figures[1], PlayersAlliance().Name);
			return new Dictionary<string, object> {
				{ "id", id }, { "title", alliance ? "Alliance might tournament" : "Might tournament" }, { "description", "Gain might" }, { "tournament_type", alliance ? 4 : 1 }, { "cross_realm", false },
				{ "list", list }, { "self", (list.Find(r => (int)r["id"] == PLAYER_ID) ?? Ranking(request, figures, false, true).Find(r => (int)r["id"] == PLAYER_ID)) }, { "self_alliance", selfAlliance },
				{ "rewards", new[] { new Dictionary<string, object> { { "min_rank", 1 }, { "max_rank", 3 }, { "rewards", new Dictionary<string, object> { { "items", new Dictionary<string, int> { { FOOD_ITEM, 5 } } } } } } } },
				{ "tournament_params", new Dictionary<string, object> { { "page", 1 }, { "total_page", 1 }, { "times", Times() } } },
				{ "progress_enable", alliance },
				{ "progress_prize", TOURNAMENT_MILESTONES.Select((points, i) => new Dictionary<string, object> {
					{ "reward_name", "Milestone " + (i + 1) }, { "index", i + 1 }, { "need_point", points }, { "items", new Dictionary<string, int> { { TOURNAMENT_MILESTONE_ITEMS[i], 1 } } } }).ToArray() },
			};
		}

		// ---- chests ----

		// What a chest holds, for its details: set armor chests list their armor, others nothing.
		Reply ChestItems(Request request)
		{
			string item = request.Param("item_name");
			if (item == null) return Refused("no such item");
			bool setArmor = item == SET_ARMOR_CHEST;
			return Stamped(new Dictionary<string, object> {
				{ "chest_type", setArmor ? "set_armor" : "normal" },
				{ "chest_equipments", setArmor ? new[] { new Dictionary<string, object> { { "name", "SetArmorHelm" }, { "armor_type", "helm" }, { "armor_type_id", 1 } } } : new Dictionary<string, object>[0] },
			});
		}

		// The level-up chests: status 0 not reached yet, 1 to claim, 2 claimed.
		Dictionary<string, object> LevelUpChests()
		{
			List<object> chests = new List<object>();
			for (int i = 0; i < LEVELUP_CHEST_LEVELS.Length; i++)
				chests.Add(new Dictionary<string, object> {
					{ "id", i + 1 }, { "title", "levelup_chest.title" }, { "summary", "levelup_chest.summary" }, { "level", LEVELUP_CHEST_LEVELS[i] },
					{ "description", "levelup_chest.description" }, { "prize_ruby", LEVELUP_CHEST_RUBIES }, { "display_icon", "levelup_chest" }, { "status", m_LevelUpChests[i] },
					{ "prize_datas", new Dictionary<string, object> { { "contained_items", new Dictionary<string, object> { { FOOD_ITEM, 1 } } }, { "contained_rubies", LEVELUP_CHEST_RUBIES } } },
				});
			Dictionary<string, object> list = new Dictionary<string, object> { { "levelup_chests", chests } };
			ChestMarks(list);
			return list;
		}

		// Whether a chest waits to be claimed, and whether all are claimed: the list and the player carry both.
		void ChestMarks(Dictionary<string, object> into)
		{
			into["has_completed_chest"] = m_LevelUpChests.Contains(1);
			into["claimed_all_chest"] = !m_LevelUpChests.Exists(s => s != 2);
		}

		// A chest the player's level has reached gives its rubies and items once.
		Reply ClaimLevelUpChest(Request request)
		{
			int index = IntParam(request, "id") - 1;
			Dictionary<string, object> result;
			lock (m_CommerceLock) {
				if (index < 0 || index >= m_LevelUpChests.Count || m_LevelUpChests[index] != 1) return Refused("chest not claimable");
				m_LevelUpChests[index] = 2;
				Add(PlayerItems, FOOD_ITEM, 1);
				lock (City.Lock) City.Rubies += LEVELUP_CHEST_RUBIES;
				result = LevelUpChests();
			}
			result["player"] = PlayerJson();
			return Stamped(new Dictionary<string, object> { { "result", result } });
		}

		// ---- daily activity ----

		Dictionary<string, object> TreasureQuestManifest()
		{
			Dictionary<string, object> tasks = new Dictionary<string, object>();
			foreach (string id in DAILY_TASKS.Keys)
				tasks[id] = new Dictionary<string, object> {
					{ "name", id }, { "version", "1" }, { "mission_image", id }, { "mission_title", "dailyquest." + id + ".title" }, { "mission_description", "dailyquest." + id + ".desc" },
					{ "time", "0" }, { "jump", "0" }, { "unlock_condition_type", "use_level" }, { "unlock_condition", 1 },
					{ "reward_list", new[] { new Dictionary<string, object> { { "level", 1 }, { "item_list", new Dictionary<string, int> { { FOOD_ITEM, DAILY_TASK_REWARD } } } } } },
				};
			long day = Now() - Now() % 86400;
			return new Dictionary<string, object> {
				{ "daily_activity", new Dictionary<string, object> { { "enabled", true }, { "daily_activity", tasks } } },
				{ "daily_treasure", new Dictionary<string, object> {
					{ "is_active", 1 }, { "is_utc", 1 }, { "treasures", new[] { new Dictionary<string, object> { { "name", FOOD_ITEM }, { "amount", 1 } } } },
					{ "first_begin_at", day }, { "first_end_at", day + 86399 }, { "second_begin_at", day + 86399 }, { "second_end_at", day + 86399 },
				} },
				{ "countdown_treasure", new Dictionary<string, object> { { "is_active", true }, { "treasures", new[] { CountdownChest(1), CountdownChest(2), CountdownChest(3) } } } },
			};
		}

		// Chest id (from 1): its countdown, and as many food packs as its id.
		static Dictionary<string, object> CountdownChest(int id)
		{
			return new Dictionary<string, object> { { "chestid", id }, { "countdown", COUNTDOWN_CHESTS[id - 1] }, { "icon_name", "countdown_chest" }, { "value", id }, { "items", new[] { new Dictionary<string, object> { { "item", FOOD_ITEM }, { "num", id } } } } };
		}

		List<object> DailyTasks()
		{
			List<object> tasks = new List<object>();
			foreach (KeyValuePair<string, int[]> task in DAILY_TASKS)
				tasks.Add(new Dictionary<string, object> { { "id", task.Key }, { "claimed", m_DailyTasksClaimed.Contains(task.Key) ? 1 : 0 }, { "cur", task.Value[0] }, { "max", task.Value[1] }, { "reward_index", 1 } });
			return tasks;
		}

		// PUT daily_activity/<id>/claim.json: a finished task not claimed yet gives its reward.
		Reply ClaimDailyTask(Request request)
		{
			string[] parts = request.Path.Split('/');
			if (request.Method != "PUT" || parts.Length != 4 || parts[3] != "claim.json") return Refused("no such request");
			int[] progress;
			lock (m_CommerceLock) {
				bool done = DAILY_TASKS.TryGetValue(parts[2], out progress) && progress[0] >= progress[1] && !m_DailyTasksClaimed.Contains(parts[2]);
				if (done) {
					m_DailyTasksClaimed.Add(parts[2]);
					Add(PlayerItems, FOOD_ITEM, DAILY_TASK_REWARD);
				}
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
					{ "success", done }, { "items", done ? new Dictionary<string, int>(PlayerItems) : null }, { "daily_activity_status", DailyTasks() },
				} } });
			}
		}

		// The growth event's experience so far: the player's level over the first tier, within the
		// event's bounds.
		Reply GrowthExp(Request request)
		{
			int level;
			lock (City.Lock) level = Convert.ToInt32(City.PlayerJson()["level"]);
			int general;
			int.TryParse(request.Param("name"), out general);
			return Stamped(new Dictionary<string, object> { { "total", Math.Min(GROWTH_REWARD_MAX, Math.Max(GROWTH_REWARD_MIN, level * GROWTH_TIER_VALUE / 2)) }, { "general_template_id", general } });
		}

		// ---- info bar and server merge ----

		static List<object> EventAnnouncements()
		{
			List<object> events = new List<object>();
			string[] types = { "Tournament", "MiniGame", "WheelGame", "servermerge" };
			for (int i = 0; i < types.Length; i++)
				events.Add(new Dictionary<string, object> {
					{ "id", i + 1 }, { "title", "event." + types[i].ToLowerInvariant() }, { "icon", types[i].ToLowerInvariant() },
					{ "begin_at", Now() - 3600 }, { "end_at", Now() + 86400 }, { "event_details", "event." + types[i].ToLowerInvariant() + ".details" }, { "event_type", types[i] },
				});
			return events;
		}

		static Dictionary<string, object> MergeRewards()
		{
			return new Dictionary<string, object> { { "items", new[] { new Dictionary<string, object> { { "item", FOOD_ITEM }, { "count", 2 } } } } };
		}

		// The merge's rewards wait for the player's agreement; the login tells of them (hasMergeServer)
		// until they have been shown once.
		bool MergeBonusWaits { get { lock (m_CommerceLock) return m_MergeAgreed == true && !m_MergeBonusShown; } }

		Reply MergeRewards(Request request)
		{
			lock (m_CommerceLock) {
				bool waits = MergeBonusWaits;
				m_MergeBonusShown |= waits;
				return Stamped(new Dictionary<string, object> { { "result", waits }, { "new_realm_name", "Realm 2" }, { "rewards", MergeRewards() } });
			}
		}

		// The player answers the merge once; agreeing moves them to the new realm.
		Reply MergeAnswer(Request request, bool agree)
		{
			lock (m_CommerceLock) {
				if (m_MergeAgreed != null) return Refused("already answered");
				m_MergeAgreed = agree;
				if (agree) Add(PlayerItems, FOOD_ITEM, 2);
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "target_realm_id", agree ? MERGE_REALM_ID : REALM_ID } } } });
			}
		}

		// ---- prize draw and wheel ----

		Dictionary<string, object> WheelGame()
		{
			Dictionary<string, object> wheel = MiniGame(true);
			lock (m_CommerceLock) wheel["keys"] = m_WheelKeys;
			wheel["info"] = "wheelgame.info";
			return wheel;
		}

		// A play takes the tickets (or, without them, the rubies) and gives the prizes in turn
		// around the board; on the wheel, WHEEL_KEYS keys win the chase prize. The reply tells the
		// rubies left (player_rubies).
		Reply PlayMinigame(Request request, bool wheel)
		{
			bool multiplay = request.Param("multiplay") == "true";
			int plays = multiplay ? 10 : 1, tickets = multiplay ? 9 : 1, rubies = tickets * MINIGAME_RUBIES;
			lock (m_CommerceLock) {
				int held;
				PlayerItems.TryGetValue(MINIGAME_TICKET, out held);
				if (held >= tickets) {
					PlayerItems[MINIGAME_TICKET] = held - tickets;
				} else {
					lock (City.Lock) {
						if (City.Rubies < rubies) return Refused("not enough rubies");
						City.Rubies -= rubies;
					}
				}
				List<object> rewards = new List<object>();
				string chase = null;
				for (int i = 0; i < plays; i++) {
					Dictionary<string, object> prize = Prize(m_DrawCount++ % MINIGAME_PRIZES, wheel);
					rewards.Add(prize);
					if ((string)prize["type"] == "key") {
						if (++m_WheelKeys >= WHEEL_KEYS) {
							m_WheelKeys = 0;
							chase = CHEST_ITEM;
							Add(PlayerItems, chase, 1);
						}
						continue;
					}
					Add(PlayerItems, (string)prize["item_name"], (int)prize["quantity"]);
				}
				return Stamped(new Dictionary<string, object> { { "player_rubies", City.Rubies }, { "result", new Dictionary<string, object> { { "success", true }, { "mini_game", new Dictionary<string, object> {
					{ "reward", rewards[0] }, { "multiplay_rewards", rewards }, { "items", new Dictionary<string, int>(PlayerItems) }, { "chase_prize", chase },
				} } } } });
			}
		}

		// ---- troop arena ----

		int TroopArenaPower(int index)
		{
			int power = 0;
			foreach (int count in m_ArenaUnits[index].Values) power += count * ARENA_UNIT_POWER;
			return power;
		}

		static string TroopArenaTitle(int rank)
		{
			return "rank" + rank;
		}

		// The player's level, as the login gives it.
		int PlayerLevel()
		{
			lock (City.Lock) return City.Level;
		}

		Dictionary<string, object> TroopArenaSelf()
		{
			return new Dictionary<string, object> { { "player_id", PLAYER_ID }, { "player_name", "Player" }, { "alliance_name", string.Empty }, { "rank", m_ArenaRank }, { "level", PlayerLevel() }, { "arena_title", TroopArenaTitle(m_ArenaRank) }, { "power", TroopArenaPower(m_ArenaIndex) } };
		}

		Dictionary<string, object> TroopArenaRival()
		{
			int rank = m_ArenaRank == 1 ? 2 : 1;
			return new Dictionary<string, object> { { "player_id", 2 }, { "player_name", "Champion" }, { "alliance_name", "Allies" }, { "rank", rank }, { "level", 9 }, { "arena_title", TroopArenaTitle(rank) }, { "power", ARENA_RIVAL_POWER } };
		}

		Dictionary<string, object> TroopArenaInfo()
		{
			Dictionary<string, object> troops = new Dictionary<string, object>();
			for (int i = 0; i < ARENA_TROOPS; i++)
				troops[i.ToString()] = new Dictionary<string, object> { { "units", new Dictionary<string, int>(m_ArenaUnits[i]) }, { "general", m_ArenaGenerals[i] }, { "dragon", m_ArenaDragons[i] }, { "power", TroopArenaPower(i) } };
			return new Dictionary<string, object> {
				{ "free_times", m_ArenaFreeTimes }, { "bought_pvp_times", 0 }, { "arena_title", TroopArenaTitle(m_ArenaRank) }, { "rank", m_ArenaRank }, { "troop_index", m_ArenaIndex },
				{ "max_arena_report_id", m_ArenaReports.Count }, { "pvp_times_price", 10 }, { "points", m_ArenaPoints }, { "power_limit", ARENA_POWER_LIMIT }, { "troops", troops },
			};
		}

		Dictionary<string, object> TroopArenaReply(Dictionary<string, object> extra)
		{
			Dictionary<string, object> result = new Dictionary<string, object> {
				{ "success", true }, { "cache_break_arena_store", ARENA_STORE_BREAK }, { "player_arena_info", TroopArenaInfo() }, { "competitor_list", new[] { TroopArenaRival() } },
			};
			if (extra != null) foreach (KeyValuePair<string, object> pair in extra) result[pair.Key] = pair.Value;
			return new Dictionary<string, object> { { "result", result } };
		}

		// A fight against the rival with the active troop, while free fights last: the stronger
		// troop wins, a win over a better rank takes it, and the fight's report is kept (each side's
		// troops: the loser's all fall, the winner loses the loser's share of its power).
		Reply TroopArenaFight(Request request)
		{
			int target = IntParam(request, "target_rank"), after = IntParam(request, "latest_report_id");
			var generals = ((IEnumerable<List<List<int>>>)City.Generals()).ToList();
			var assistantSlots = (IEnumerable<Dictionary<string, object>>)City.GeneralSlots();
			List<Dictionary<string, object>> dragons;
			lock (m_Dragons) dragons = CityDragons();
			lock (m_CommerceLock) {
				if (m_ArenaFreeTimes < 1) return Refused("no fights left");
				if (target != (int)TroopArenaRival()["rank"]) return Refused("no such rival");
				if (m_ArenaUnits[m_ArenaIndex].Count == 0) return Refused("no troops set");
				m_ArenaFreeTimes--;
				int power = TroopArenaPower(m_ArenaIndex), rank = m_ArenaRank, general = m_ArenaGenerals[m_ArenaIndex];
				List<int> slot = assistantSlots.Where(g => (int)g["id"] == general).Select(g => (List<int>)g["slot"]).FirstOrDefault() ?? new List<int>();
				bool win = power > ARENA_RIVAL_POWER;
				if (win && target < m_ArenaRank) m_ArenaRank = target;
				m_ArenaPoints += win ? ARENA_WIN_POINTS : ARENA_WIN_POINTS / 3;
				Func<Dictionary<string, int>, bool, int, Dictionary<string, int[]>> fought = (units, won, own) => units.ToDictionary(u => u.Key,
					u => new[] { u.Value, won ? u.Value - u.Value * Math.Min(power, ARENA_RIVAL_POWER) / own : 0, 0, 1 });
				m_ArenaReports.Add(new Dictionary<string, object> {
					{ "id", m_ArenaReports.Count + 1 }, { "arena_report_id", m_ArenaReports.Count + 1 }, { "be_challenged", false }, { "created_at", Now() },
					{ "player_id", PLAYER_ID }, { "rank", m_ArenaRank }, { "win", win },
					{ "message_detail", Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object> {
						{ "attacker_id", PLAYER_ID }, { "attacker_name", "Player" }, { "attacker_level", TroopArenaSelf()["level"] }, { "attacker_rank", rank }, { "attacker_title", TroopArenaTitle(rank) },
						{ "attacker_alliance_name", string.Empty }, { "attacker_troops", new Dictionary<string, object> {
							{ "units", fought(m_ArenaUnits[m_ArenaIndex], win, power) }, { "general", generals.FirstOrDefault(g => g[0][0] == general) },
							{ "g_slot", slot }, { "assistant_general", generals.Where(g => slot.Contains(g[0][0])).ToList() },
							{ "dragon", dragons.FirstOrDefault(d => (string)d["type"] == m_ArenaDragons[m_ArenaIndex]) } } },
						{ "defender_id", 2 }, { "defender_name", "Champion" }, { "defender_level", TroopArenaRival()["level"] }, { "defender_rank", target }, { "defender_title", TroopArenaTitle(target) },
						{ "defender_alliance_name", TroopArenaRival()["alliance_name"] }, { "defender_troops", new Dictionary<string, object> {
							{ "units", fought(new Dictionary<string, int> { { "Conscript", ARENA_RIVAL_POWER / ARENA_UNIT_POWER } }, !win, ARENA_RIVAL_POWER) } } },
						{ "challenger_win", win },
					}) },
				});
				return Stamped(TroopArenaReply(new Dictionary<string, object> {
					{ "win", win }, { "report_notifications", m_ArenaReports.FindAll(r => (int)r["id"] > after) }, { "items", new Dictionary<string, int>(PlayerItems) },
				}));
			}
		}

		// Sets (set_troops) or dismisses (dismiss_troops) a troop slot: its units go back to the
		// city, and the new ones are taken from it while the city holds them.
		Reply TroopArenaSetTroops(Request request)
		{
			int index = IntParam(request, "index");
			if (index < 0 || index >= ARENA_TROOPS) return Refused("no such troop");
			Dictionary<string, int> units = new Dictionary<string, int>();
			string[] fields = (request.Param("units") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i + 1 < fields.Length; i += 2) {
				int count;
				if (!int.TryParse(fields[i + 1], out count) || count < 0) return Refused("bad units");
				Add(units, fields[i], count);
			}
			lock (m_CommerceLock) lock (City.Lock) {
				foreach (KeyValuePair<string, int> unit in units) {
					int held, inSlot;
					City.Units.TryGetValue(unit.Key, out held);
					m_ArenaUnits[index].TryGetValue(unit.Key, out inSlot);
					if (held + inSlot < unit.Value) return Refused("not enough troops");
				}
				foreach (KeyValuePair<string, int> unit in m_ArenaUnits[index]) Add(City.Units, unit.Key, unit.Value);
				foreach (KeyValuePair<string, int> unit in units) Add(City.Units, unit.Key, -unit.Value);
				m_ArenaUnits[index] = units;
				m_ArenaGenerals[index] = IntParam(request, "general");
				m_ArenaDragons[index] = request.Param("dragon") ?? string.Empty;
				if (TroopArenaPower(index) > ARENA_POWER_LIMIT) {
					foreach (KeyValuePair<string, int> unit in units) Add(City.Units, unit.Key, unit.Value);
					m_ArenaUnits[index] = new Dictionary<string, int>();
					return Refused("power over the limit");
				}
				Dictionary<string, object> result = TroopArenaReply(null);
				((Dictionary<string, object>)result["result"])["city_units"] = new Dictionary<string, int>(City.Units);
				return Stamped(result);
			}
		}

		// An arena store item bought with points, as often as the store allows it.
		Reply TroopArenaBuy(Request request)
		{
			string item = request.Param("item_name");
			lock (m_CommerceLock) {
				int bought;
				m_ArenaBought.TryGetValue(item ?? string.Empty, out bought);
				if (item != ARENA_STORE_ITEM) return Refused("no such item");
				if (bought >= ARENA_STORE_TIMES) return Refused("bought out");
				if (m_ArenaPoints < ARENA_STORE_POINTS) return Refused("not enough points");
				m_ArenaPoints -= ARENA_STORE_POINTS;
				m_ArenaBought[item] = bought + 1;
				Add(PlayerItems, item, 1);
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
					{ "success", true }, { "point", m_ArenaPoints }, { "item_used_times", new Dictionary<string, int>(m_ArenaBought) }, { "items", new Dictionary<string, int>(PlayerItems) },
				} } });
			}
		}
	}

	// The ruby mines and the troop arena's ranks of the manifest, with the field numbers of the
	// client's ProtoManifest.
	// A boost's duration, with the field number of the client's ProtoItemsManifest.
	public partial class ItemArgs
	{
		[ProtoMember(5)] public int duration;
	}

	public partial class ManifestReply
	{
		[ProtoMember(26)] public List<bool> ruby_mine_switch = new List<bool>();
		[ProtoMember(27)] public ManifestRubyMines ruby_mine_config;
		[ProtoMember(31)] public ManifestArena arena;
	}

	[ProtoContract]
	public class ManifestArena
	{
		[ProtoMember(1)] public List<ManifestArenaRank> arena_millitary = new List<ManifestArenaRank>();
	}

	[ProtoContract]
	public class ManifestArenaRank
	{
		[ProtoMember(1, IsRequired = true)] public int id;
		[ProtoMember(2, IsRequired = true)] public string name;
		[ProtoMember(3, IsRequired = true)] public int min_rank;
		[ProtoMember(4, IsRequired = true)] public int max_rank;
		[ProtoMember(5, IsRequired = true)] public int points;
	}

	[ProtoContract]
	public class ManifestRubyMines
	{
		[ProtoMember(1)] public List<ManifestRubyMine> mine = new List<ManifestRubyMine>();
		[ProtoMember(2, IsRequired = true)] public int renew_advenced_days;
		[ProtoMember(3)] public List<int> reward_rates = new List<int>();
		[ProtoMember(4)] public int round_in_minute;
	}

	[ProtoContract]
	public class ManifestRubyMine
	{
		[ProtoMember(1, IsRequired = true)] public int pack;
		[ProtoMember(2, IsRequired = true)] public int daily;
		[ProtoMember(3, IsRequired = true)] public bool free;
		[ProtoMember(4, IsRequired = true)] public bool cross_realm;
	}

	// A chest's contents, with the field numbers of the client's ProtoItemsManifest.
	public partial class ManifestItem
	{
		[ProtoMember(13)] public List<ManifestContainedItem> contained_items = new List<ManifestContainedItem>();
	}

	[ProtoContract]
	public class ManifestContainedItem
	{
		[ProtoMember(1)] public string item_name;
		[ProtoMember(2)] public int quantity;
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
		[ProtoMember(4)] public List<DailySaleItemTime> item_times = new List<DailySaleItemTime>();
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
		[ProtoMember(2)] public List<ItemCount> reward = new List<ItemCount>();
		[ProtoMember(3)] public List<ItemCount> player_items = new List<ItemCount>();
	}
}
