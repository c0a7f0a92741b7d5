// Stand-in for the game server (not the real server): the answers to the city's jobs. The capital
// is kept here as plain data (buildings, jobs, troops, the wounded, resources, researches, the
// wall's mode, marches out and wilds held) and every answer carries it in the shape the client
// reads (CityDetail). Each resource is made at 3600 an hour (the server does not add it up: the
// client does, each second). Costs and times are small: a building level or a research level costs
// 100 of each resource for level 1, twice the level before for each level after, and takes a minute
// a level, up to level 10; a troop costs its manifest's food and takes a second, a ruby finish costs
// 10 rubies a level (a troop its manifest's ruby). The game manifest's city part says the same: each
// building's and research's levels, where each building stands, and the troop upgrade switches. A job whose time is up is done
// the next time the city is asked for. Over the socket: the wall's mode, the altar (troops brought
// back for blue stones in a revive job, stones bought for rubies or exchanged for resources), the
// cancel and speed-up of those socket jobs (with a general speed-up or the altar's own), and troop
// evolution (attributes drawn, kept and levelled up). The officer quarter offers generals to hire
// for gold. A troop goes up a level by its free upgrade or with upgrade manuals, whose tries gather
// luck towards it. A refused socket request answers with the socket's generic error and the reason.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProtoBuf;

namespace StandInServer
{
	public partial class GameServer
	{
		// Socket features and functions of the city's jobs, the numbers of the client's fc and
		// function codes.
		public const int FC_COMM = 1;
		public const int COMM_OK = 0;
		public const int FC_CITY = 3;
		public const int CHANGE_WALL_MODE = 0;
		public const int FC_ALTAR = 11;
		public const int ALTAR_INFO = 0;
		public const int COMM_ERR = 1;
		public const int ALTAR_REVIVE = 2;
		public const int ALTAR_BUY_STONE = 6;
		public const int ALTAR_EXCHANGE = 8;
		public const int FC_RUST = 12;
		public const int RUST_CANCEL = 2;
		public const int RUST_SPEEDUP = 4;
		public const int RUST_BUY_AND_SPEEDUP = 6;
		public const int FC_TROOP_ADV = 16;
		public const int TROOP_ADV_LIST = 0;
		public const int TROOP_ADV_GET = 2;
		public const int TROOP_ADV_REFRESH = 4;
		public const int TROOP_ADV_SAVE = 6;
		public const int TROOP_ADV_UPGRADE = 8;
		// The altar's stones (the client's AltarStoneType) and its job (JobType and JobQueue).
		public const int BLUE_STONE = 1;
		public const int PURPLE_STONE = 2;
		public const int REVIVE_JOB = 1;
		// A troop brought back takes a blue stone and a minute. The stone packs for rubies by buy id
		// (its stone, stones and rubies), and a day's exchange: each block of RES_A_STONE of a
		// resource is a blue stone, up to EXCHANGE_A_DAY of each resource (the client's
		// Data/Sanctuary tables say the same).
		static readonly Dictionary<long, int[]> STONE_PACKS = new Dictionary<long, int[]> {
			{ 1, new[] { BLUE_STONE, 1, 1 } }, { 2, new[] { BLUE_STONE, 10, 10 } }, { 3, new[] { BLUE_STONE, 100, 100 } },
			{ 4, new[] { PURPLE_STONE, 1, 2 } }, { 5, new[] { PURPLE_STONE, 10, 20 } }, { 6, new[] { PURPLE_STONE, 100, 200 } },
		};
		public const int RES_A_STONE = 1000;
		public const int EXCHANGE_A_DAY = 10000;
		// The speed-up items and the seconds each takes off a job, up to a day: longer than the
		// farthest march (MarchSeconds, some 18 hours), as the client takes the largest for the
		// effect of an instant finish. Blink, Hop and Skip are the beginner chest's (not sold).
		public static readonly Dictionary<string, int> SPEEDUP_SECONDS = new Dictionary<string, int> { { "SpeedUp1m", 60 }, { "SpeedUp5m", 300 },
			{ "SpeedUp15m", 900 }, { "SpeedUp1h", 3600 }, { "SpeedUp8h", 28800 }, { "SpeedUp24h", 86400 },
			{ "Blink", 30 }, { "Hop", 180 }, { "Skip", 600 } };
		// The altar's own speed-up (only its revivals take it): its seconds and price in rubies.
		public const string ALTAR_SPEEDUP = "AltarSpeedUp5m";
		public const int ALTAR_SPEEDUP_SECONDS = 300, ALTAR_SPEEDUP_PRICE = 5;
		// The resources by the client's ResType numbers.
		static readonly string[] RES_TYPES = { null, "food", "wood", "stone", "ore", "gold" };

		public const int LEVEL_COST = 100;
		public const int MAX_LEVEL = 10;
		public const int CITY_SLOTS = 36;
		public const int FIELD_SLOTS = 11;
		public const int LEVEL_SECONDS = 60;
		// Two trainings may wait in the garrison's queue, one after the other.
		public const int UNITS_QUEUE = 2;
		// A new realm's troop features: a training takes at most so many troops a garrison level
		// (GARRISON_LIMIT), a wounded troop's recovery costs its own food and seconds
		// (TROOP_RECOVERY_FLAG).
		public const int GARRISON_LIMIT = 20, RECOVERY_FOOD = 4, RECOVERY_SECONDS = 2;
		// On the first realm a wounded troop's recovery takes its training seconds times its
		// recover time multiplier (the manifest's troop stats: a twentieth, a second a Conscript).
		// On either realm the hospital's multiplier, its level, divides the recovery's seconds:
		// each level heals as fast as the first (the client's CityProxy.Get_RecoverTroopsTime).
		public const float RECOVER_TIME_MULTIPLIER = 0.05f;
		public const int RUBIES_A_LEVEL = 10;
		// A held wild adds to the hourly production of its land's resource this much a level of
		// the wild (Bog and Plain give none).
		public const int WILD_RATE_A_LEVEL = 100;
		static readonly Dictionary<string, string> WILD_RESOURCES = new Dictionary<string, string> {
			{ "Grassland", "food" }, { "Lake", "food" }, { "Forest", "wood" }, { "Hill", "stone" }, { "Mountain", "ore" },
		};
		// The resource each research done raises, by RESEARCH_PERCENT a level of the base production
		// (the city status counts its share); the alliance base's research, by the value a level its
		// table gives (Data/Alliancebase/alliancebase_research.csv: AllianceFarming, resource food,
		// 5 a level), the city's rates give as an hourly amount, counted on the same production.
		public const int RESEARCH_PERCENT = 10, ALLIANCE_RESEARCH_PERCENT = 5;
		static readonly Dictionary<string, string> RESEARCH_RESOURCES = new Dictionary<string, string> {
			{ "Agriculture", "food" }, { "Woodcraft", "wood" }, { "Masonry", "stone" }, { "Mining", "ore" },
		};
		static readonly Dictionary<string, string> ALLIANCE_RESEARCH_RESOURCES = new Dictionary<string, string> { { "AllianceFarming", "food" } };
		// A building level that needs another building's level first: the hospital's second level
		// needs the fortress's second.
		public const string NEEDING_BUILDING = "Hospital", NEEDED_BUILDING = "Fortress";
		public const int NEEDING_LEVEL = 2, NEEDED_LEVEL = 2;
		// A job with this many seconds or fewer left may be finished for free (under the shortest
		// upgrade of a built building, so a longer job opens the speed-up dialog).
		public const int FREE_SPEEDUP_SECONDS = 60;

		// The capital as the server holds it.
		public readonly StandInCity City = new StandInCity();

		public class StandInCity
		{
			public readonly object Lock = new object();
			public long NextId = 100;
			public string Name = "Capital";
			// The player that plays now (CoreRoutes.cs: each account's own).
			public int PlayerId = PLAYER_ID;
			public string PlayerName = "Player";
			public int Rubies = 100;
			// Where the capital stands, [x, y] (the warp device moves it, WorldRoutes.cs): set whole,
			// so it is read without the lock.
			public int[] Place = { CAPITAL_X, CAPITAL_Y };
			public long Exp;
			// The level the player's exp reaches: a level beyond PLAYER_LEVEL each LEVEL_EXP.
			public int Level { get { return PLAYER_LEVEL + (int)(Exp / LEVEL_EXP); } }
			public int DefenseMode = 1;
			public int TaxRate = 10;
			// The altar's stones by type, the resources exchanged for them (by ResType), its jobs.
			public readonly Dictionary<int, long> Stones = new Dictionary<int, long> { { BLUE_STONE, 50 }, { PURPLE_STONE, 0 } };
			public readonly Dictionary<int, long> Exchanged = new Dictionary<int, long>();
			public readonly List<RustJob> RustJobs = new List<RustJob>();
			// The troops evolved: each one's level and attributes (the Porters' kept at their most at
			// the last level of the first stage, the Minotaur's at the last of the second).
			public readonly Dictionary<string, TroopAdvState> Advs = new Dictionary<string, TroopAdvState> {
				{ "Porter", TroopAdvState.AtTheMost(4) }, { "Minotaur", TroopAdvState.AtTheMost(9) },
			};
			public Dictionary<string, object> DefenseTroop = NoDefenseTroop();
			public readonly List<Dictionary<string, object>> Buildings = new List<Dictionary<string, object>>();
			public readonly List<Dictionary<string, object>> Jobs = new List<Dictionary<string, object>>();
			public readonly List<Dictionary<string, object>> Marches = new List<Dictionary<string, object>>();
			// Wilds held, as [x, y].
			public readonly List<int[]> Wilds = new List<int[]>();
			public readonly Dictionary<string, long> Resources = new Dictionary<string, long> {
				{ "gold", 10000 }, { "food", 10000 }, { "wood", 10000 }, { "stone", 10000 }, { "ore", 10000 },
				// The dragons' resources (the client shows those of the dragons unlocked).
				{ "water", 1000 }, { "nightshade", 1000 }, { "earth", 1000 }, { "fire", 1000 },
			};
			public readonly Dictionary<string, int> Units = new Dictionary<string, int> { { "Porter", 10 }, { "Conscript", 100 } };
			// The troops' upgrade levels (a troop not here is locked) and the free upgrade each has
			// left.
			public readonly Dictionary<string, int> UnitLevels = new Dictionary<string, int> { { "Porter", 0 }, { "Conscript", 1 } };
			public readonly HashSet<string> FreeUpgrades = new HashSet<string> { "Porter", "Conscript" };
			// The luck each troop's upgrade has gathered towards its next level.
			public readonly Dictionary<string, int> UnitLuck = new Dictionary<string, int>();
			public readonly Dictionary<string, int> HospitalUnits = new Dictionary<string, int> { { "Conscript", 40 }, { "Porter", 12 } };
			public readonly Dictionary<string, int> Research = new Dictionary<string, int>();
			// Troops the altar can bring back.
			public readonly Dictionary<string, long> AltarTroops = new Dictionary<string, long> { { "Conscript", 20 }, { "Porter", 8 } };
			// The player's generals in the city and their assistant slots (the player routes' own).
			public Func<object> Generals = () => new object[0];
			public Func<object> GeneralSlots = () => new object[0];
			// The items the player holds (the commerce routes' own).
			public Func<object> Items = () => new Dictionary<string, int>();
			// The boosts the player keeps (the commerce routes' own).
			public Func<object> Boosts = () => new Dictionary<string, long>();
			// A resource's production boost in percent (the commerce routes' own).
			public Func<string, long> BoostPercent = resource => 0;
			// The levels of the alliance base's researches that the player's alliance has done.
			public Func<string, int> AllianceResearch = research => 0;
			// Whether the player plays on a new realm, where the shares of the production count the
			// wilds' too.
			public Func<bool> NewRealm = () => false;
			// The trainings the queue takes: one more while the training boost (the commerce routes'
			// item) runs.
			public int UnitsQueue { get { return UNITS_QUEUE + (BoostPercent(TRAIN_BOOST_TARGET) > 0 ? 1 : 0); } }
			// How many times as fast as the first level the hospital heals: its level (1 while it
			// goes up).
			public float HospitalMultiplier { get { return Math.Max(1, Buildings.Where(b => (string)b["type"] == "Hospital").Select(b => (int)b["level"]).DefaultIfEmpty(0).Max()); } }
			// Whether the city meets a troop's requirements: the Minotaur's research.
			public bool Trains(string troop)
			{
				int level;
				return troop != "Minotaur" || Research.TryGetValue(MINOTAUR_RESEARCH, out level) && level >= 1;
			}
			// What a march does where it arrives (the world routes' own).
			public Action<Dictionary<string, object>> MarchArrives = march => { };
			// What a dummy-item trade-in gives when it is made (the commerce routes' own).
			public Action<Dictionary<string, object>> TradeInMade = job => { };

			public StandInCity()
			{
				// A field at the level where the next one costs more than the city holds.
				AddBuilding("Lumbermill", 7, 1, "field");
				AddBuilding("Fortress", 1, 0, "city");
				AddBuilding("Home", 1, 10, "city");
				AddBuilding("Garrison", 2, 3, "city");
				AddBuilding("ScienceCenter", 1, 4, "city");
				AddBuilding("Hospital", 1, 5, "city");
				AddBuilding("Wall", 1, 1, "city");
				AddBuilding("MusterPoint", 1, 8, "city");
				AddBuilding("Altar", 1, 9, "city");
				AddBuilding("OfficerQuarter", 1, 7, "city");
				AddBuilding("Farm", 1, 0, "field");
				// The dragons' keeps and the Basilica where the client looks for them (DragonRoutes.cs).
				AddBuilding("DragonKeep", 1, 2, "city");
				AddBuilding("WaterDragonKeep", 1, 31, "city");
				AddBuilding("Basilica", 1, 35, "city");
				Wilds.Add(new[] { 101, 102 });
				// Two spy marches out, as the march dialog sends them (spies only, no general); their
				// march jobs are the world routes' (WorldRoutes.cs).
				Marches.Add(new Dictionary<string, object> {
					{ "id", 7L }, { "player_id", PLAYER_ID }, { "city_id", CAPITAL_ID }, { "general_id", 0 },
					{ "x", 110 }, { "y", 120 }, { "start_x", 100 }, { "start_y", 100 },
					{ "march_type", "SpyMarch" }, { "new_march_type", 0 }, { "status", "marching" }, { "units", new Dictionary<string, int> { { "Spy", 10 } } }, { "resources", new Dictionary<string, long>() },
				});
				Marches.Add(new Dictionary<string, object> {
					{ "id", 8L }, { "player_id", PLAYER_ID }, { "city_id", CAPITAL_ID }, { "general_id", 0 },
					{ "x", 90 }, { "y", 95 }, { "start_x", 100 }, { "start_y", 100 },
					{ "march_type", "SpyMarch" }, { "new_march_type", 0 }, { "status", "marching" }, { "units", new Dictionary<string, int> { { "Spy", 5 } } }, { "resources", new Dictionary<string, long>() },
				});
				// The march that holds the wild (as an attack that took it, WorldRoutes.cs), led by a
				// general of its own (PlayerRoutes.cs).
				Marches.Add(new Dictionary<string, object> {
					{ "id", 9L }, { "player_id", PLAYER_ID }, { "city_id", CAPITAL_ID }, { "general_id", 0 },
					{ "x", 101 }, { "y", 102 }, { "start_x", 100 }, { "start_y", 100 },
					{ "march_type", "AttackMarch" }, { "new_march_type", 0 }, { "status", "encamped" }, { "units", new Dictionary<string, int> { { "Conscript", 15 } } }, { "resources", new Dictionary<string, long>() },
				});
			}

			public Dictionary<string, object> AddBuilding(string type, int level, int slot, string location)
			{
				Dictionary<string, object> building = new Dictionary<string, object> {
					{ "id", NextId++ }, { "type", type }, { "level", level }, { "slot", slot }, { "location", location }, { "city_id", CAPITAL_ID },
				};
				Buildings.Add(building);
				return building;
			}

			public Dictionary<string, object> Building(int slot, string location)
			{
				return Buildings.Find(b => (int)b["slot"] == slot && (string)b["location"] == location);
			}

			public Dictionary<string, object> Job(string queue)
			{
				return Jobs.Find(j => (string)j["queue"] == queue);
			}

			public Dictionary<string, object> AddJob(string queue, int duration, Dictionary<string, object> fields)
			{
				Dictionary<string, object> job = new Dictionary<string, object>(fields);
				job["id"] = NextId++;
				job["queue"] = queue;
				job["duration"] = duration;
				// A training starts when the one before it ends.
				int start = queue != "units" ? Now() : Jobs.Where(j => (string)j["queue"] == queue).Select(j => (int)j["run_at"]).DefaultIfEmpty(Now()).Max();
				job["run_at"] = Math.Max(start, Now()) + duration;
				Jobs.Add(job);
				return job;
			}

			// Takes the cost off, or says what is short.
			public string Pay(Dictionary<string, long> cost)
			{
				foreach (KeyValuePair<string, long> c in cost) {
					if (Resources[c.Key] < c.Value) return "not enough " + c.Key;
				}
				foreach (KeyValuePair<string, long> c in cost) Resources[c.Key] -= c.Value;
				return null;
			}

			public void Refund(Dictionary<string, long> cost)
			{
				foreach (KeyValuePair<string, long> c in cost) Resources[c.Key] += c.Value;
			}

			// Does the jobs whose time is up.
			public void Settle()
			{
				int now = Now();
				foreach (Dictionary<string, object> job in Jobs.FindAll(j => (int)j["run_at"] <= now)) {
					Finish(job);
				}
				foreach (RustJob job in RustJobs.FindAll(j => j.RunAt <= now)) {
					RustJobs.Remove(job);
					Add(Units, job.Troop, (int)job.Qty);
				}
			}

			public void Finish(Dictionary<string, object> job)
			{
				Jobs.Remove(job);
				switch ((string)job["queue"]) {
					case "building":
						Dictionary<string, object> building = Building((int)job["slot"], (string)job["location"]);
						if (building != null) building["level"] = job["level"];
						break;
					case "research":
						Research[(string)job["research_type"]] = (int)job["level"];
						break;
					case "units":
					case "recover_units":
						Add(Units, (string)job["unit_type"], (int)job["quantity"]);
						break;
					case "march":
						// A march reaches its target (the world routes say what it does there),
						// or comes home with its troops.
						Dictionary<string, object> march = Marches.Find(m => (long)m["id"] == (long)job["march_id"]);
						if (march == null) break;
						if ((string)march["status"] == "marching") {
							MarchArrives(march);
						} else {
							Marches.Remove(march);
							foreach (KeyValuePair<string, int> unit in (Dictionary<string, int>)march["units"]) Add(Units, unit.Key, unit.Value);
						}
						break;
					case "dummy_items":
						TradeInMade(job);
						break;
				}
			}

			// The hourly production of a resource the wilds held add.
			public long WildProduction(string resource)
			{
				long production = 0;
				foreach (int[] wild in Wilds) {
					int type, level;
					LandAt(wild[0], wild[1], out type, out level);
					string produced;
					if (WILD_RESOURCES.TryGetValue(TILE_TYPES[type], out produced) && produced == resource) production += WILD_RATE_A_LEVEL * level;
				}
				return production;
			}

			// The percent of a resource's production that the researches done of a table add.
			static long ResearchPercent(Dictionary<string, string> researches, Func<string, int> level, int percent, string resource)
			{
				return researches.Where(r => r.Value == resource).Sum(r => (long)level(r.Key)) * percent;
			}

			public Dictionary<string, object> Json()
			{
				Settle();
				Dictionary<string, object> rates = new Dictionary<string, object>();
				bool newRealm = NewRealm();
				foreach (string resource in Resources.Keys) {
					// The production the shares count on (the client's base rate: production and base rate).
					long produced = 3600 + 3600 + (newRealm ? WildProduction(resource) : 0);
					rates[resource] = new Dictionary<string, long> {
						{ "base_rate", 3600 }, { "production", 3600 }, { "rate", 3600 }, { "capacity", 50000 },
						{ "unit_consumption", 0 }, { "stationed_consumption", 0 }, { "wilderness", WildProduction(resource) }, { "boosts", BoostPercent(resource) },
						{ "research", ResearchPercent(RESEARCH_RESOURCES, r => { int level; Research.TryGetValue(r, out level); return level; }, RESEARCH_PERCENT, resource) },
						{ "alliance_base_research", ResearchPercent(ALLIANCE_RESEARCH_RESOURCES, AllianceResearch, ALLIANCE_RESEARCH_PERCENT, resource) * produced / 100 },
					};
				}
				return new Dictionary<string, object> {
					{ "type", "Capital" }, { "id", CAPITAL_ID }, { "name", Name }, { "realm_id", REALM_ID }, { "x", Place[0] }, { "y", Place[1] },
					{ "buildings", Buildings.Select(b => new Dictionary<string, object>(b)).ToList() },
					{ "jobs", Jobs.Select(j => new Dictionary<string, object>(j)).ToList() },
					{ "marches", Marches.Select(m => new Dictionary<string, object>(m)).ToList() },
					{ "stationed_marches", new object[0] },
					{ "generals", Generals() },
					{ "general_slot", GeneralSlots() },
					{ "all_dragons", new object[0] },
					{ "units", new Dictionary<string, int>(Units) },
					{ "freeze_units", new Dictionary<string, int>() },
					{ "unit_levels", new Dictionary<string, int>(UnitLevels) },
					{ "hospital_units", new Dictionary<string, int>(HospitalUnits) },
					{ "resources", new Dictionary<string, long>(Resources) },
					{ "resource_rates", rates },
					{ "boosts", new Dictionary<string, long>() },
					{ "slots", new Dictionary<string, int> { { "city", CITY_SLOTS }, { "field", FIELD_SLOTS } } },
					{ "queue_lengths", new Dictionary<string, int> { { "building", 1 }, { "research", 1 }, { "units", UnitsQueue }, { "march", 1 } } },
					{ "population", new Dictionary<string, int> { { "limit", 50 }, { "current", 45 }, { "laborers", 0 }, { "armed_forces", 0 }, { "rate", 0 } } },
					{ "defense_mode", DefenseMode },
					{ "defense_troop", new Dictionary<string, object>(DefenseTroop) },
					{ "max_wildernesses", MAX_WILDS }, { "maximum_marches", 3 }, { "maximum_troops", 10000 },
					{ "march_speed_multiplier", 1.0 }, { "building_speed_multiplier", 1.0 },
					{ "tax_rate", TaxRate }, { "happiness", 90 }, { "recover_capacity", 1000 }, { "recover_hospital_multiplier", HospitalMultiplier },
				};
			}

			public Dictionary<string, object> PlayerJson()
			{
				return new Dictionary<string, object> {
					{ "id", PlayerId }, { "name", PlayerName }, { "realm_id", REALM_ID }, { "realm_name", "Realm 1" },
					{ "city_ids", new[] { CAPITAL_ID } }, { "level", Level }, { "exp", Exp }, { "rubies", Rubies },
					{ "items", Items() }, { "research", new Dictionary<string, int>(Research) },
					{ "boosts", Boosts() },
				};
			}

			public static Dictionary<string, object> NoDefenseTroop()
			{
				return new Dictionary<string, object> { { "units", new Dictionary<string, int>() }, { "num", 0 }, { "general", 0 }, { "dragon", string.Empty } };
			}
		}


		// So many troops of a type cost its resources in the manifest so many times (null: no such troop).
		static Dictionary<string, long> TrainingCost(List<ManifestUnit> units, string type, int quantity)
		{
			ManifestUnit troop = units.Find(u => u.type == type);
			return troop == null ? null : troop.requirements.resources.ToDictionary(r => r.key, r => (long)r.value * quantity);
		}

		// A level costs twice the one before.
		static Dictionary<string, long> LevelCost(int level)
		{
			long each = (long)LEVEL_COST << (level - 1);
			return new Dictionary<string, long> { { "food", each }, { "wood", each }, { "stone", each }, { "ore", each } };
		}

		static void Add(Dictionary<string, int> counts, string type, int quantity)
		{
			int had;
			counts.TryGetValue(type, out had);
			counts[type] = had + quantity;
		}

		static int CityIntParam(Request request, string name)
		{
			int value;
			return int.TryParse(request.Param(name), out value) ? value : 0;
		}

		// A reply stamped with the server's clock, as every answer of the game server is.
		static Reply Stamped(Dictionary<string, object> body)
		{
			body["timestamp"] = Now();
			return Reply.Json(body);
		}

		static Reply Refused(string why)
		{
			return Reply.Error(422, why);
		}

		static string CityPath(string rest)
		{
			return "api/cities/" + CAPITAL_ID + rest;
		}

		partial void AddCityRoutes()
		{
			ManifestParts.Add(CityManifest);
			ManifestParts.Add(TroopUpgradeManifest);
			ItemsParts.Add(TroopUpgradeItems);
			ItemUses[MASS_NULLIFIER] = Demolish;
			// The player holds a refresh stone and an upgrade stone for each troop that evolves.
			PlayerItems[ADV_REFRESH_ITEM] = 1;
			PlayerItems[ADV_UPGRADE_ITEM] = UPGRADED_TROOPS.Length;
			// The player's wilds, which the fortress lists.
			PlayerParts.Add(player => player["player_wildernesses"] = OwnWilds());
			// The player of every answer keeps his boosts; read as the items are (CoreRoutes.cs).
			City.Boosts = () => new Dictionary<string, long>(Boosts);
			// The researches of the alliance base, while the player is of the alliance that holds it
			// (AllianceRoutes.cs; read as the boosts are); the realm the player is on.
			City.AllianceResearch = research => {
				int level;
				return InAlliance && m_PlayerAlliance == m_BaseAlliance && m_BaseResearch.TryGetValue(research, out level) ? level : 0;
			};
			City.NewRealm = OnNewRealm;
			Routes[CityPath(".json")] = CityRequest;
			Routes[CityPath("/buildings.json")] = CreateBuilding;
			Routes[CityPath("/buildings/*")] = request => UpgradeBuilding(request) ?? SpedUp();
			Routes["api/jobs/*"] = CancelJob;
			Routes["api/player_items/instant_speedup"] = InstantSpeedUp;
			Routes["api/player_items/free_speedup"] = FreeSpeedUp;
			Routes[CityPath("/researches.json")] = BeginResearch;
			Routes[CityPath("/researches/update_by_ruby.json")] = InstantResearch;
			Routes[CityPath("/units.json")] = TrainTroops;
			Routes[CityPath("/units/create_by_ruby.json")] = InstantTrainTroops;
			Routes[CityPath("/units/dismiss.json")] = DismissTroops;
			Routes[CityPath("/units/recover.json")] = RecoverTroops;
			Routes[CityPath("/units/recover_by_ruby.json")] = RecoverTroopsByRuby;
			Routes[CityPath("/units/dismiss_hospital_units.json")] = DismissHospitalUnits;
			Routes[CityPath("/units/upgrade_info")] = TroopUpgradeInfo;
			Routes[CityPath("/units/upgrade")] = UpgradeTroop;
			Routes["api/player_items/" + UPGRADE_MANUAL + ".json"] = UpgradeTroopWithManual;
			Routes["api/player_items/" + MINOTAUR_UNLOCK + ".json"] = UnlockTroop;
			Routes["api/troop_upgrade_sale_events"] = TroopUpgradeSaleEvents;
			Routes[CityPath("/set_defense_troop")] = SetDefenseTroop;
			Routes[CityPath("/dismiss_defense_troop")] = DismissDefenseTroop;
			Routes[CityPath("/wildernesses/abandon.json")] = AbandonWild;
			Routes[CityPath("/marches/*")] = RecallMarch;
			Routes[CityPath("/generals/npc.json")] = NpcGenerals;
			Routes[CityPath("/generals.json")] = AppointGeneral;

			ProtobufRoutes[Key(FC_CITY, CHANGE_WALL_MODE)] = ChangeWallMode;
			ProtobufRoutes[Key(FC_ALTAR, ALTAR_INFO)] = AltarInfo;
			ProtobufRoutes[Key(FC_TROOP_ADV, TROOP_ADV_LIST)] = TroopAdvList;
			ProtobufRoutes[Key(FC_ALTAR, ALTAR_REVIVE)] = ReviveTroop;
			ProtobufRoutes[Key(FC_ALTAR, ALTAR_BUY_STONE)] = BuyStone;
			ProtobufRoutes[Key(FC_ALTAR, ALTAR_EXCHANGE)] = ExchangeStone;
			ProtobufRoutes[Key(FC_RUST, RUST_CANCEL)] = CancelRustJob;
			ProtobufRoutes[Key(FC_RUST, RUST_SPEEDUP)] = SpeedupRustJob;
			ProtobufRoutes[Key(FC_RUST, RUST_BUY_AND_SPEEDUP)] = SpeedupRustJob;
			ProtobufRoutes[Key(FC_TROOP_ADV, TROOP_ADV_GET)] = TroopAdvGet;
			ProtobufRoutes[Key(FC_TROOP_ADV, TROOP_ADV_REFRESH)] = TroopAdvRefresh;
			ProtobufRoutes[Key(FC_TROOP_ADV, TROOP_ADV_SAVE)] = TroopAdvSave;
			ProtobufRoutes[Key(FC_TROOP_ADV, TROOP_ADV_UPGRADE)] = TroopAdvUpgrade;
		}

		// ---- the manifest's city part ----

		// The buildings of the city (a building the player may put up, and how many a city holds;
		// 0: any number) and of the fields.
		static readonly Dictionary<string, int> CITY_BUILDINGS = new Dictionary<string, int> {
			{ "Home", 10 }, { "Garrison", 1 }, { "ScienceCenter", 1 }, { "Metalsmith", 1 }, { "OfficerQuarter", 1 }, { "MusterPoint", 1 },
			{ "Rookery", 1 }, { "StorageVault", 1 }, { "Theater", 1 }, { "Sentinel", 1 }, { "Factory", 1 }, { "Hospital", 1 }, { "Basilica", 1 }, { "Altar", 1 },
		};
		static readonly string[] FIELD_BUILDINGS = { "Farm", "Mine", "Quarry", "Lumbermill" };
		// Each city has one and nobody builds it.
		static readonly string[] FIXED_BUILDINGS = { "Fortress", "Wall", "DragonKeep", "WaterDragonKeep", "NightshadeDragonKeep", "EarthDragonKeep", "FireDragonKeep" };
		static readonly string[] RESEARCHES = { "Agriculture", "Woodcraft", "Masonry", "Mining", "Metallurgy", "Clairvoyance", "RapidDeployment", "Ballistics" };

		void CityManifest(ManifestReply manifest)
		{
			// A fighting troop fights in melee (the troop page shows its type, whose info button tells
			// of the types), a porter is a plain troop.
			foreach (ManifestUnit unit in manifest.units) {
				unit.battle_type = unit.type == "Porter" ? "normal" : "melee";
				unit.stats.recover_time_multiplier = RECOVER_TIME_MULTIPLIER;
			}
			// The garrison's limit at each level, a troop's recovery (read on a new realm only).
			for (int level = 1; level <= MAX_LEVEL; level++) manifest.garrison_limit.Add(GARRISON_LIMIT * level);
			foreach (ManifestUnit unit in manifest.units) manifest.unit_recovery.Add(new ManifestUnitRecovery { unit = unit.type, food = RECOVERY_FOOD, recovery_time = RECOVERY_SECONDS });
			foreach (KeyValuePair<string, int> building in CITY_BUILDINGS) manifest.buildings.Add(ManifestBuilding(building.Key, "city", true, building.Value));
			manifest.buildings.Find(b => b.type == NEEDING_BUILDING).buildinglevels[NEEDING_LEVEL].buildings.Add(new ManifestPair { key = NEEDED_BUILDING, value = NEEDED_LEVEL });
			foreach (string building in FIELD_BUILDINGS) manifest.buildings.Add(ManifestBuilding(building, "field", true, 0));
			foreach (string building in FIXED_BUILDINGS) manifest.buildings.Add(ManifestBuilding(building, "city", false, 1));
			foreach (string research in RESEARCHES) {
				ManifestResearch levels = new ManifestResearch { type = research };
				for (int level = 1; level <= MAX_LEVEL; level++) {
					ManifestLevel next = Level(level);
					next.buildings.Add(new ManifestPair { key = "ScienceCenter", value = level });
					levels.researchlevels.Add(next);
				}
				manifest.researchs.Add(levels);
			}
		}

		// ---- the troop upgrades: each troop goes up to TROOP_MAX_LEVEL, a level's stats and what
		// its upgrade takes in the manifest, the items the upgrade names (the Minotaur's unlock and
		// fragment, two luck charms, a hit charm, the upgrade manual), and the troops' evolution
		// switched on for ADV_MAX_LEVEL levels (five a stage, the third from the eleventh on). The
		// Minotaur is trained once Metallurgy is researched, and its upgrade opens the troop upgrade
		// building ----

		public const int TROOP_MAX_LEVEL = 10;
		public const int ADV_MAX_LEVEL = 12;
		public const string MINOTAUR_RESEARCH = "Metallurgy";
		public const string UPGRADE_MANUAL = "UpgradeManual", MINOTAUR_UNLOCK = "MinotaurUnlock";
		// The evolution's stones (the client's Data/Troopadv tables name them): a refresh takes a
		// refresh stone, a level up the upgrade stone; the guarantee stone keeps a draw from going
		// down.
		public const string ADV_REFRESH_ITEM = "AdvRefreshStone", ADV_UPGRADE_ITEM = "AdvUpgradeStone", ADV_GUARANTEE_ITEM = "AdvGuaranteeStone";
		static readonly string[] UPGRADED_TROOPS = { "Porter", "Conscript", "Minotaur" };

		void TroopUpgradeManifest(ManifestReply manifest)
		{
			// The troop whose upgrade opens the troop upgrade building (a tier above the others).
			ManifestUnit minotaur = Unit("Minotaur", 30, 200, new ManifestUnitStats { life = 300, melee = 50, defense = 40, speed = 150, load = 50, might = 5 });
			minotaur.battle_type = "melee";
			minotaur.tier = 2;
			minotaur.stats.recover_time_multiplier = RECOVER_TIME_MULTIPLIER;
			minotaur.requirements.research.Add(new ManifestPair { key = MINOTAUR_RESEARCH, value = 1 });
			manifest.units.Add(minotaur);
			ManifestSwitch upgrades = new ManifestSwitch { type = "unit_upgrade" };
			foreach (string troop in UPGRADED_TROOPS) {
				upgrades.values.Add(new ManifestValue { key = troop, value_bool = true, value_int = TROOP_MAX_LEVEL });
				for (int level = 1; level <= TROOP_MAX_LEVEL; level++) {
					manifest.unit_levels.Add(new ManifestUnitLevel {
						name = level + "-" + troop, level = level,
						stats = new ManifestLevelStats { life = 10 * level, melee = 2 * level, defense = 2 * level, speed = 100, load = 10, might = level },
						upgrade = TroopUpgradeCost(level),
					});
				}
			}
			manifest.switchs.Add(upgrades);
			ManifestSwitch evolution = new ManifestSwitch { type = "unit_property_upgrade" };
			foreach (string troop in UPGRADED_TROOPS) evolution.values.Add(new ManifestValue { key = troop, value_bool = true, value_int = ADV_MAX_LEVEL });
			manifest.switchs.Add(evolution);
		}

		// What a troop's upgrade to this level takes: half as many manuals as the level (one at
		// least), the gold, the luck that fills it and the luck a try draws, or a hit charm.
		static ManifestUpgrade TroopUpgradeCost(int level)
		{
			return new ManifestUpgrade { quantity = Math.Max(1, level / 2), gold = LEVEL_COST * level, lucky_value_capacity = 100, hit_item_quantity = 1, lucky_values = { 5, 10, 15, 20, 25, 30 } };
		}

		static void TroopUpgradeItems(ItemsManifestDiff diff)
		{
			diff.store.Add(TroopItem(MINOTAUR_UNLOCK, "UnlockUnit", new ItemArgs { units = { "Minotaur" } }));
			diff.store.Add(TroopItem("MinotaurFragment", "UnlockUnitFragment", new ItemArgs { units = { "Minotaur" }, new_item = MINOTAUR_UNLOCK }));
			diff.store.Add(TroopItem("LuckCharm", "UpgradeUnitLuck", new ItemArgs { luck = 10 }));
			diff.store.Add(TroopItem("LuckTotem", "UpgradeUnitLuck", new ItemArgs { luck = 30 }));
			diff.store.Add(TroopItem("HitCharm", "UpgradeUnitHit", new ItemArgs { floor = 1, ceil = TROOP_MAX_LEVEL, level = 1 }));
			ItemArgs manual = new ItemArgs();
			manual.units.AddRange(UPGRADED_TROOPS);
			manual.related_items.Add(UPGRADE_MANUAL);
			diff.store.Add(TroopItem(UPGRADE_MANUAL, "UpgradeUnit", manual));
			foreach (string stone in new[] { ADV_REFRESH_ITEM, ADV_UPGRADE_ITEM, ADV_GUARANTEE_ITEM }) diff.store.Add(TroopItem(stone, "TroopAdv", new ItemArgs()));
			ManifestItem altarSpeedUp = TroopItem(ALTAR_SPEEDUP, "AltarSpeedUp", new ItemArgs { value = ALTAR_SPEEDUP_SECONDS, value_type = "absolute" });
			altarSpeedUp.price = altarSpeedUp.sale_price = ALTAR_SPEEDUP_PRICE;
			diff.store.Add(altarSpeedUp);
		}

		static ManifestItem TroopItem(string name, string type, ItemArgs args)
		{
			return new ManifestItem { name = name, icon = name.ToLower(), type = "Items::Types::" + type, price = 10, sale_price = 10, player_level = 1, buyable = true, usable = true, visible = true, ext_args = args };
		}

		static ManifestBuilding ManifestBuilding(string type, string location, bool buildable, int perCity)
		{
			ManifestBuilding building = new ManifestBuilding { type = type, location = location, buildable = buildable, per_city = perCity, resource = location == "field" };
			building.city_type.Add("capital");
			building.locations.Add(location);
			building.buildinglevels.Add(new ManifestLevel());
			for (int level = 1; level <= MAX_LEVEL; level++) building.buildinglevels.Add(Level(level));
			return building;
		}

		// What a level of a building or a research takes, as the routes take it.
		static ManifestLevel Level(int level)
		{
			ManifestLevel next = new ManifestLevel { level = level, time = LEVEL_SECONDS * level, ruby = RUBIES_A_LEVEL * level };
			foreach (KeyValuePair<string, long> cost in LevelCost(level)) next.resources.Add(new ManifestPair { key = cost.Key, value = (int)cost.Value });
			return next;
		}

		// GET the capital; PUT renames it.
		Reply CityRequest(Request request)
		{
			Dictionary<string, object> body;
			lock (City.Lock) {
				if (request.Method == "PUT" && !string.IsNullOrEmpty(request.Param("name"))) City.Name = request.Param("name");
				int tax;
				if (request.Method == "PUT" && int.TryParse(request.Param("tax_rate"), out tax)) {
					if (tax < 0 || tax > 100) return Refused("tax rate out of range");
					City.TaxRate = tax;
				}
				body = new Dictionary<string, object> { { "city", City.Json() } };
			}
			if (request.Method == "PUT") body["player"] = PlayerJson();
			return Stamped(body);
		}

		// A new building goes up at level 0; its job takes it to level 1.
		Reply CreateBuilding(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				string type = request.Param("city_building[building_type]");
				string location = request.Param("city_building[location]");
				int slot = CityIntParam(request, "city_building[slot]");
				string refusal = BuildRefusal(type, slot, location);
				if (refusal != null) return Refused(refusal);
				if (City.Job("building") != null) return Refused("building queue is full");
				string shortOf = City.Pay(LevelCost(1));
				if (shortOf != null) return Refused(shortOf);
				Dictionary<string, object> building = City.AddBuilding(type, 0, slot, location);
				Dictionary<string, object> job = City.AddJob("building", LEVEL_SECONDS, new Dictionary<string, object> {
					{ "building_type", type }, { "slot", slot }, { "location", location }, { "level", 1 },
				});
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
					{ "job", job }, { "resources", new Dictionary<string, long>(City.Resources) }, { "city_building", building }, { "items", City.Items() },
				} } });
			}
		}

		// Why a building of the type can't go up in the slot (null: it can).
		string BuildRefusal(string type, int slot, string location)
		{
			int perCity = 0;
			bool field = Array.IndexOf(FIELD_BUILDINGS, type) >= 0;
			if (!field && !CITY_BUILDINGS.TryGetValue(type ?? string.Empty, out perCity)) return "not a building to build";
			if (location != (field ? "field" : "city")) return "not built there";
			if (slot < 0 || slot >= (field ? FIELD_SLOTS : CITY_SLOTS)) return "no such slot";
			if (City.Building(slot, location) != null) return "slot taken";
			if (!field && perCity > 0 && City.Buildings.Count(b => (string)b["type"] == type) >= perCity) return "the city has as many as it may";
			return null;
		}

		// Whether the building at the slot is going up (a building job of its slot), under the city's lock.
		bool BeingBuilt(int slot, string location)
		{
			return City.Jobs.Exists(j => (string)j["queue"] == "building" && (int)j["slot"] == slot && (string)j["location"] == location);
		}

		// PUT buildings/{slot}.json upgrades a level over time; PUT buildings/{slot}/update_by_ruby.json
		// at once, for rubies (null: answered after the city's lock, SpedUp).
		Reply UpgradeBuilding(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				string rest = request.Path.Substring(CityPath("/buildings/").Length);
				bool byRuby = rest.EndsWith("/update_by_ruby.json");
				int slot;
				int.TryParse(rest.Split('/', '.')[0], out slot);
				string location = request.Param("location") ?? "city";
				Dictionary<string, object> building = City.Building(slot, location);
				if (building == null) return Refused("no building there");
				if (BeingBuilt(slot, location)) return Refused("building is being built");
				int level = (int)building["level"] + 1;
				if (level > MAX_LEVEL) return Refused("the building is at its highest level");
				if ((string)building["type"] == NEEDING_BUILDING && level == NEEDING_LEVEL && !City.Buildings.Exists(b => (string)b["type"] == NEEDED_BUILDING && (int)b["level"] >= NEEDED_LEVEL))
					return Refused("requirements not met");
				if (byRuby) {
					if (City.Rubies < RUBIES_A_LEVEL * level) return Refused("not enough rubies");
					City.Rubies -= RUBIES_A_LEVEL * level;
					building["level"] = level;
					City.Exp += 10 * level;
					return null;
				}
				if (City.Job("building") != null) return Refused("building queue is full");
				string shortOf = City.Pay(LevelCost(level));
				if (shortOf != null) return Refused(shortOf);
				Dictionary<string, object> job = City.AddJob("building", LEVEL_SECONDS * level, new Dictionary<string, object> {
					{ "building_type", building["type"] }, { "slot", slot }, { "location", location }, { "level", level },
				});
				return Stamped(new Dictionary<string, object> { { "player_rubies", City.Rubies }, { "result", new Dictionary<string, object> {
					{ "job", job }, { "resources", new Dictionary<string, long>(City.Resources) }, { "city_building", new Dictionary<string, object>(building) }, { "items", City.Items() },
				} } });
			}
		}

		// The mass nullifier (sold on the shop's general tab, CommerceRoutes.cs), held or bought at
		// once (buy), demolishes the capital's (city_id) building at slot, location: one the player
		// may put up, not going up; the slot is empty again.
		public const string MASS_NULLIFIER = "MassNullifier";

		Reply Demolish(Request request, bool buy)
		{
			int slot = CityIntParam(request, "slot");
			string location = request.Param("location"), refusal;
			lock (City.Lock) {
				City.Settle();
				Dictionary<string, object> building = City.Building(slot, location);
				refusal = CityIntParam(request, "city_id") != CAPITAL_ID || building == null || Array.IndexOf(FIXED_BUILDINGS, (string)building["type"]) >= 0 ? "no building to demolish"
					: BeingBuilt(slot, location) ? "building is being built" : null;
			}
			if (refusal != null) return Refused(refusal);
			lock (m_CommerceLock)
				if (buy && !Buy(MASS_NULLIFIER, 1, out refusal) || TakeItems(MASS_NULLIFIER, 1) == null) return Refused(refusal ?? "not enough items");
			lock (City.Lock) City.Buildings.Remove(City.Building(slot, location));
			return UsedItemReply();
		}

		// DELETE jobs/{id}.json: the job stops and what it cost comes back (a building that was
		// going up goes away).
		Reply CancelJob(Request request)
		{
			List<ManifestUnit> units = GameManifest().units;
			lock (City.Lock) {
				City.Settle();
				long id;
				long.TryParse(request.Path.Substring("api/jobs/".Length).Replace(".json", string.Empty), out id);
				Dictionary<string, object> job = City.Jobs.Find(j => (long)j["id"] == id);
				if (job == null) return Refused("no such job");
				City.Jobs.Remove(job);
				switch ((string)job["queue"]) {
					case "building":
					case "research":
						City.Refund(LevelCost((int)job["level"]));
						if ((int)job["level"] == 1 && (string)job["queue"] == "building") {
							City.Buildings.RemoveAll(b => (int)b["slot"] == (int)job["slot"] && (string)b["location"] == (string)job["location"] && (int)b["level"] == 0);
						}
						break;
					case "units":
						City.Refund(TrainingCost(units, (string)job["unit_type"], (int)job["quantity"]));
						break;
					case "recover_units":
						Add(City.HospitalUnits, (string)job["unit_type"], (int)job["quantity"]);
						break;
				}
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "city", City.Json() } } } });
			}
		}

		// Finishes a job now for the rubies the client offers.
		Reply InstantSpeedUp(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				Dictionary<string, object> job = SpedUpJob(request);
				if (job == null) return Refused("no such job");
				int rubies = CityIntParam(request, "rubies");
				if (City.Rubies < rubies) return Refused("not enough rubies");
				City.Rubies -= rubies;
				City.Finish(job);
			}
			return SpedUp();
		}

		Reply FreeSpeedUp(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				Dictionary<string, object> job = SpedUpJob(request);
				if (job == null) return Refused("no such job");
				if ((int)job["run_at"] - Now() > FREE_SPEEDUP_SECONDS) return Refused("too long to finish for free");
				City.Finish(job);
			}
			return SpedUp();
		}

		// The city after a job sped to its end (or a level, a research or troops bought with rubies),
		// and the player as the login gives him (a march's end may change his wilds; his alliance
		// stays), taken after the city's lock.
		Reply SpedUp()
		{
			Dictionary<string, object> city;
			lock (City.Lock) city = City.Json();
			return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "city", city }, { "player", PlayerJson() } } } });
		}

		Dictionary<string, object> SpedUpJob(Request request)
		{
			long id;
			long.TryParse(request.Param("job_id"), out id);
			return City.Jobs.Find(j => (long)j["id"] == id);
		}

		Reply BeginResearch(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				string type = request.Param("research[research_type]");
				if (City.Job("research") != null) return Refused("research queue is full");
				int level;
				City.Research.TryGetValue(type ?? string.Empty, out level);
				string refusal = ResearchRefusal(type, level + 1);
				if (refusal != null) return Refused(refusal);
				string shortOf = City.Pay(LevelCost(level + 1));
				if (shortOf != null) return Refused(shortOf);
				Dictionary<string, object> job = City.AddJob("research", LEVEL_SECONDS * (level + 1), new Dictionary<string, object> {
					{ "research_type", type }, { "level", level + 1 },
				});
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
					{ "job", job }, { "resources", new Dictionary<string, long>(City.Resources) },
				} } });
			}
		}

		Reply InstantResearch(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				string type = request.Param("research[research_type]");
				int level;
				City.Research.TryGetValue(type ?? string.Empty, out level);
				string refusal = ResearchRefusal(type, level + 1);
				if (refusal != null) return Refused(refusal);
				if (City.Rubies < RUBIES_A_LEVEL * (level + 1)) return Refused("not enough rubies");
				City.Rubies -= RUBIES_A_LEVEL * (level + 1);
				City.Research[type] = level + 1;
				City.Exp += 10 * (level + 1);
			}
			return SpedUp();
		}

		// Why a research can't go to the level (null: it can): the science center must stand at
		// that level.
		string ResearchRefusal(string type, int level)
		{
			if (Array.IndexOf(RESEARCHES, type) < 0) return "no such research";
			if (level > MAX_LEVEL) return "the research is at its highest level";
			Dictionary<string, object> center = City.Buildings.Find(b => (string)b["type"] == "ScienceCenter");
			if (center == null || (int)center["level"] < level) return "the science center's level is too low";
			return null;
		}

		// On a new realm, the most troops a training takes (by the garrison's level), or none.
		int? GarrisonLimit(bool newRealm)
		{
			if (!newRealm) return null;
			return GARRISON_LIMIT * City.Buildings.Where(b => (string)b["type"] == "Garrison").Select(b => (int)b["level"]).DefaultIfEmpty(0).Max();
		}

		Reply TrainTroops(Request request)
		{
			Dictionary<string, object> result;
			bool newRealm = OnNewRealm();
			List<ManifestUnit> units = GameManifest().units;
			lock (City.Lock) {
				City.Settle();
				string type = request.Param("units[unit_type]");
				int quantity = CityIntParam(request, "units[quantity]");
				if (quantity < 1) return Refused("nothing to train");
				Dictionary<string, long> cost = TrainingCost(units, type, quantity);
				if (cost == null) return Refused("no such troop");
				if (!City.Trains(type)) return Refused("requirements not met");
				if (quantity > GarrisonLimit(newRealm)) return Refused("more troops than the garrison trains");
				// A training beside the one running runs at once while the training boost runs.
				int running = City.Jobs.Count(j => (string)j["queue"] == "units" && (int)j["run_at"] - (int)j["duration"] <= Now());
				if (City.Jobs.Count(j => (string)j["queue"] == "units") >= City.UnitsQueue) return Refused("training queue is full");
				string shortOf = City.Pay(cost);
				if (shortOf != null) return Refused(shortOf);
				Dictionary<string, object> job = City.AddJob("units", quantity, new Dictionary<string, object> {
					{ "unit_type", type }, { "quantity", quantity },
				});
				if (City.UnitsQueue > UNITS_QUEUE && running < 2) job["run_at"] = Now() + quantity;
				result = new Dictionary<string, object> {
					{ "job", new Dictionary<string, object>(job) }, { "resources", City.Resources.ToDictionary(r => r.Key, r => r.Value.ToString()) }, { "city", City.Json() },
				};
			}
			result["player"] = PlayerJson();
			return Stamped(new Dictionary<string, object> { { "result", result } });
		}

		Reply InstantTrainTroops(Request request)
		{
			bool newRealm = OnNewRealm();
			List<ManifestUnit> units = GameManifest().units;
			lock (City.Lock) {
				City.Settle();
				string type = request.Param("units[unit_type]");
				int quantity = CityIntParam(request, "units[quantity]");
				// A troop's rubies in the manifest, so many times, rounded up (as the troop page counts them).
				ManifestUnit troop = units.Find(u => u.type == type);
				if (troop == null) return Refused("no such troop");
				if (!City.Trains(type)) return Refused("requirements not met");
				if (quantity > GarrisonLimit(newRealm)) return Refused("more troops than the garrison trains");
				int rubies = (int)Math.Ceiling(troop.ruby * quantity);
				if (City.Rubies < rubies) return Refused("not enough rubies");
				City.Rubies -= rubies;
				Add(City.Units, type, quantity);
				City.Exp += quantity;
			}
			return SpedUp();
		}

		Reply DismissTroops(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				string type = request.Param("units[unit_type]");
				int quantity = CityIntParam(request, "units[quantity]");
				int had;
				City.Units.TryGetValue(type, out had);
				if (quantity < 1 || quantity > had) return Refused("not so many troops");
				City.Units[type] = had - quantity;
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "city", City.Json() } } } });
			}
		}

		// The wounded chosen leave the hospital for a recovery job (on a new realm, for the
		// recovery's food), which takes the seconds the hospital's page shows.
		Reply RecoverTroops(Request request)
		{
			bool newRealm = OnNewRealm();
			ManifestUnit troop = GameManifest().units.Find(u => u.type == request.Param("unit_type"));
			lock (City.Lock) {
				City.Settle();
				string type = request.Param("unit_type");
				int quantity = CityIntParam(request, "quantity");
				int wounded;
				City.HospitalUnits.TryGetValue(type, out wounded);
				if (quantity < 1 || quantity > wounded || troop == null) return Refused("not so many wounded");
				if (City.Job("recover_units") != null) return Refused("recovery queue is full");
				string shortOf = newRealm ? City.Pay(new Dictionary<string, long> { { "food", RECOVERY_FOOD * quantity } }) : null;
				if (shortOf != null) return Refused(shortOf);
				City.HospitalUnits[type] = wounded - quantity;
				Dictionary<string, object> job = City.AddJob("recover_units", RecoverySeconds(troop, quantity, newRealm), new Dictionary<string, object> {
					{ "unit_type", type }, { "quantity", quantity },
				});
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "job", job }, { "city", City.Json() } } } });
			}
		}

		// The seconds a recovery of so many of a troop takes, counted in floats as the client counts
		// them (on a new realm the manifest's recovery seconds a troop, on the first its training
		// seconds times its recover time multiplier; divided by the hospital's multiplier).
		int RecoverySeconds(ManifestUnit troop, int quantity, bool newRealm)
		{
			float hospital = City.HospitalMultiplier;
			float seconds = newRealm ? RECOVERY_SECONDS * quantity / hospital : troop.stats.recover_time_multiplier / hospital * troop.time * quantity;
			return (int)Math.Ceiling(seconds);
		}

		Reply RecoverTroopsByRuby(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				string type = request.Param("unit_type");
				int quantity = CityIntParam(request, "quantity");
				int wounded;
				City.HospitalUnits.TryGetValue(type, out wounded);
				if (quantity < 1 || quantity > wounded) return Refused("not so many wounded");
				if (City.Rubies < quantity) return Refused("not enough rubies");
				City.Rubies -= quantity;
				City.HospitalUnits[type] = wounded - quantity;
				Add(City.Units, type, quantity);
				return Stamped(new Dictionary<string, object> { { "player_rubies", City.Rubies }, { "result", new Dictionary<string, object> { { "city", City.Json() } } } });
			}
		}

		Reply DismissHospitalUnits(Request request)
		{
			lock (City.Lock) {
				string type = request.Param("unit_type");
				int quantity = CityIntParam(request, "quantity");
				int wounded;
				City.HospitalUnits.TryGetValue(type, out wounded);
				if (quantity < 1 || quantity > wounded) return Refused("not so many wounded");
				City.HospitalUnits[type] = wounded - quantity;
				return Stamped(new Dictionary<string, object>());
			}
		}

		// The free upgrades waiting and the luck each troop has stored (it doesn't run out).
		Dictionary<string, object> UpgradeInfo()
		{
			return new Dictionary<string, object> {
				{ "free_unit_upgrade", City.FreeUpgrades.ToList() },
				{ "unit_upgrade", City.UnitLuck.ToDictionary(l => l.Key, l => new[] { 0, l.Value }) },
				{ "item_drop_counts", new Dictionary<string, int>() },
			};
		}

		Reply TroopUpgradeInfo(Request request)
		{
			lock (City.Lock) return Stamped(UpgradeInfo());
		}

		// A troop's free upgrade takes it up a level, as far as its highest.
		Reply UpgradeTroop(Request request)
		{
			lock (City.Lock) {
				string type = request.Param("unit_type") ?? string.Empty;
				int level;
				if (!City.UnitLevels.TryGetValue(type, out level)) return Refused("the troop is locked");
				if (level >= TROOP_MAX_LEVEL) return Refused("the troop is at its highest level");
				if (!City.FreeUpgrades.Remove(type)) return Refused("no free upgrade left");
				City.UnitLevels[type] = level + 1;
				return Stamped(new Dictionary<string, object> {
					{ "city", City.Json() }, { "upgrade_info", UpgradeInfo() },
					{ "response", new Dictionary<string, object> {
						{ "batch_upgrade_infos", new[] { new Dictionary<string, int> { { "level", level + 1 }, { "value", 0 }, { "inc", 0 } } } },
						{ "might", 10 * (level + 1) }, { "success", true }, { "actual_quantity", 1 },
					} },
				});
			}
		}

		const string LUCK_CHARM = "Items::Types::UpgradeUnitLuck", HIT_CHARM = "Items::Types::UpgradeUnitHit";
		static readonly Random LuckDraw = new Random();

		// DELETE player_items/UpgradeManual.json: a troop's upgrade with the manual, tried
		// upgrade_times times, each try taking the manuals and gold the next level's upgrade takes
		// (fewer sent or held are refused) and the charm named, bought at its price when not held. A
		// try draws one of the level's lucky values (the wheel's place), times a luck charm's luck,
		// into the troop's luck; luck that reaches the level's capacity, or a hit charm, takes the
		// troop up a level (each troop's might is its level's) and ends the tries.
		Reply UpgradeTroopWithManual(Request request)
		{
			string type = request.Param("unit_type") ?? string.Empty, charmName = request.Param("bonus_item_name");
			int times = Math.Max(1, CityIntParam(request, "upgrade_times"));
			ManifestItem charm = charmName == null ? null : ItemsDiff().store.Find(i => i.name == charmName && (i.type == LUCK_CHARM || i.type == HIT_CHARM));
			List<Dictionary<string, int>> tries = new List<Dictionary<string, int>>();
			Dictionary<string, object> upgradeInfo;
			int might = 0;
			bool success = false;
			lock (m_CommerceLock) lock (City.Lock) {
				int level, manuals, charms = 0, luck;
				if (!City.UnitLevels.TryGetValue(type, out level)) return Refused("the troop is locked");
				if (level >= TROOP_MAX_LEVEL) return Refused("the troop is at its highest level");
				if (charmName != null && charm == null) return Refused("no such charm");
				ManifestUpgrade cost = TroopUpgradeCost(level + 1);
				PlayerItems.TryGetValue(UPGRADE_MANUAL, out manuals);
				if (CityIntParam(request, "quantity") < cost.quantity * times || manuals < cost.quantity * times) return Refused("not enough upgrade manuals");
				if (City.Resources["gold"] < cost.gold * times) return Refused("not enough gold");
				if (charm != null) PlayerItems.TryGetValue(charm.name, out charms);
				int bought = charm == null ? 0 : Math.Max(0, times - charms);
				string refusal;
				if (bought > 0 && !Buy(charm.name, bought, out refusal)) return Refused(refusal);
				City.UnitLuck.TryGetValue(type, out luck);
				while (tries.Count < times && !success) {
					Add(PlayerItems, UPGRADE_MANUAL, -cost.quantity);
					City.Resources["gold"] -= cost.gold;
					if (charm != null) Add(PlayerItems, charm.name, -1);
					int place = LuckDraw.Next(cost.lucky_values.Count);
					int inc = cost.lucky_values[place] * (charm == null ? 1 : Math.Max(1, charm.ext_args.luck));
					luck += inc;
					success = luck >= cost.lucky_value_capacity || (charm != null && charm.type == HIT_CHARM);
					tries.Add(new Dictionary<string, int> { { "level", place }, { "value", luck }, { "inc", inc } });
				}
				if (success) {
					City.UnitLuck.Remove(type);
					City.UnitLevels[type] = level + 1;
					City.Units.TryGetValue(type, out might);
				} else City.UnitLuck[type] = luck;
				upgradeInfo = UpgradeInfo();
			}
			return UsedItemReply(new Dictionary<string, object> {
				{ "batch_upgrade_infos", tries }, { "might", might }, { "success", success }, { "upgrade_info", upgradeInfo } });
		}

		// DELETE player_items/MinotaurUnlock.json: the unlock item held unlocks the troop it names
		// (unit), at level 0.
		Reply UnlockTroop(Request request)
		{
			string unit = request.Param("unit") ?? string.Empty;
			if (request.Method != "DELETE") return Refused("no such request");
			lock (m_CommerceLock) lock (City.Lock) {
				int held;
				PlayerItems.TryGetValue(MINOTAUR_UNLOCK, out held);
				if (held < 1) return Refused("not enough items");
				if (!ItemsDiff().store.Find(i => i.name == MINOTAUR_UNLOCK).ext_args.units.Contains(unit) || City.UnitLevels.ContainsKey(unit)) return Refused("no troop to unlock");
				Add(PlayerItems, MINOTAUR_UNLOCK, -1);
				City.UnitLevels[unit] = 0;
			}
			return UsedItemReply();
		}

		// No troop upgrade sale runs.
		Reply TroopUpgradeSaleEvents(Request request)
		{
			return Stamped(new Dictionary<string, object> { { "status", false } });
		}

		// units comes as "type,count,type,count,".
		Reply SetDefenseTroop(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				ReturnDefenseTroop();
				Dictionary<string, int> units = new Dictionary<string, int>();
				string[] parts = (request.Param("units") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				int num = 0;
				for (int i = 0; i + 1 < parts.Length; i += 2) {
					int count = int.Parse(parts[i + 1]);
					int had;
					City.Units.TryGetValue(parts[i], out had);
					if (count > had) return Refused("not so many troops");
					City.Units[parts[i]] = had - count;
					units[parts[i]] = count;
					num += count;
				}
				City.DefenseTroop = new Dictionary<string, object> {
					{ "units", units }, { "num", num }, { "general", CityIntParam(request, "general") }, { "dragon", request.Param("dragon") ?? string.Empty },
				};
				return DefenseTroopReply();
			}
		}

		Reply DismissDefenseTroop(Request request)
		{
			lock (City.Lock) {
				ReturnDefenseTroop();
				return DefenseTroopReply();
			}
		}

		void ReturnDefenseTroop()
		{
			foreach (KeyValuePair<string, int> unit in (Dictionary<string, int>)City.DefenseTroop["units"]) Add(City.Units, unit.Key, unit.Value);
			City.DefenseTroop = StandInCity.NoDefenseTroop();
		}

		Reply DefenseTroopReply()
		{
			return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
				{ "success", true }, { "defense_troop", new Dictionary<string, object>(City.DefenseTroop) },
				{ "city_units", new Dictionary<string, int>(City.Units) }, { "general_slot", new object[0] },
			} } });
		}

		// The wild at (x, y) is let go (the map is told, WorldRoutes.cs): the marches that held it turn
		// home (WorldRoutes.cs's march job), their troops back in the city when they arrive.
		Reply AbandonWild(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				int x = CityIntParam(request, "x"), y = CityIntParam(request, "y");
				if (City.Wilds.RemoveAll(w => w[0] == x && w[1] == y) == 0) return Refused("no wild of yours there");
				TellTile(x, y);
				foreach (Dictionary<string, object> march in City.Marches.FindAll(m => (int)m["x"] == x && (int)m["y"] == y && (string)m["status"] == "encamped")) {
					march["status"] = "retreating";
					MarchJob(march);
				}
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "city", City.Json() } } } });
			}
		}

		// DELETE marches/{id}.json: the march turns home, a march job in place of its way out's.
		Reply RecallMarch(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				long id;
				long.TryParse(request.Path.Substring(CityPath("/marches/").Length).Replace(".json", string.Empty), out id);
				Dictionary<string, object> march = City.Marches.Find(m => (long)m["id"] == id);
				if (march == null) return Refused("no such march");
				if ((string)march["status"] == "retreating") return Refused("march is on its way home");
				march["status"] = "retreating";
				City.Jobs.RemoveAll(j => (string)j["queue"] == "march" && (long)j["march_id"] == id);
				Dictionary<string, object> job = City.AddJob("march", 30, new Dictionary<string, object> { { "march_id", id } });
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "job", job }, { "city", City.Json() } } } });
			}
		}

		// ---- the officer quarter: three places for generals to hire, opened at quarter levels 1, 3
		// and 5, each offering an NPC general for its price in gold; the city keeps a general more
		// than the quarter's level ----

		readonly List<Dictionary<string, object>> m_Npcs = new List<Dictionary<string, object>>();
		bool m_FreeNpcRefresh = true;

		void DrawNpcs()
		{
			m_Npcs.Clear();
			for (int i = 0; i < 3; i++) {
				int level = 1 + i;
				m_Npcs.Add(new Dictionary<string, object> {
					{ "id", City.NextId++ }, { "name", "npc_" + i }, { "level", level }, { "price", 100 * level },
					{ "attack", 1.0 * level }, { "defense", 1.0 * level }, { "pic_square", "npc_" + i },
				});
			}
		}

		Dictionary<string, object> NpcSlots()
		{
			Dictionary<string, object> quarter = City.Buildings.Find(b => (string)b["type"] == "OfficerQuarter");
			int level = quarter == null ? 0 : (int)quarter["level"];
			List<Dictionary<string, object>> slots = new List<Dictionary<string, object>>();
			for (int i = 0; i < 3; i++) {
				slots.Add(new Dictionary<string, object> { { "opened", level >= 1 + 2 * i }, { "need_office_level", 1 + 2 * i }, { "general", m_Npcs[i] } });
			}
			lock (m_PlayerLock) {
				return new Dictionary<string, object> {
					{ "slots", slots }, { "allowed_general_quantity", OfficerQuarterCapacity(level) }, { "owned_general_quanity", m_Generals.Count },
					{ "free_play", m_FreeNpcRefresh }, { "completed_quests", new string[0] },
				};
			}
		}

		// GET generals/npc.json: refresh=True draws new generals to hire (the first time for free).
		Reply NpcGenerals(Request request)
		{
			lock (City.Lock) {
				if (m_Npcs.Count == 0 || request.Param("refresh") == "True") {
					DrawNpcs();
					if (request.Param("refresh") == "True") m_FreeNpcRefresh = false;
				}
				return Stamped(new Dictionary<string, object> { { "result", NpcSlots() } });
			}
		}

		// POST generals.json: hires an offered general of an opened place, for its price in gold.
		Reply AppointGeneral(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				if (m_Npcs.Count == 0) DrawNpcs();
				long id;
				long.TryParse(request.Param("npc_id"), out id);
				int index = m_Npcs.FindIndex(n => n != null && (long)n["id"] == id);
				Dictionary<string, object> slots = NpcSlots();
				if (index < 0 || !(bool)((List<Dictionary<string, object>>)slots["slots"])[index]["opened"]) return Refused("no such general to hire");
				if ((int)slots["owned_general_quanity"] >= (int)slots["allowed_general_quantity"]) return Refused("the officer quarter is full");
				string shortOf = City.Pay(new Dictionary<string, long> { { "gold", (int)m_Npcs[index]["price"] } });
				if (shortOf != null) return Refused(shortOf);
				List<List<int>> general;
				lock (m_PlayerLock) general = NewGeneral((int)m_Npcs[index]["level"]);
				m_Npcs[index] = null;
				List<int> g = general[0];
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
					{ "general", new Dictionary<string, object> {
						{ "id", g[0] }, { "general_template_id", g[1] }, { "max_level", g[2] }, { "merged_times", g[3] }, { "xp", g[4] },
						{ "level", g[5] }, { "creat_at", g[6] }, { "power", g[7] },
						{ "skills", general.Skip(1).Select(k => new Dictionary<string, int> { { "id", k[0] }, { "level", k[1] }, { "maxlevel", k[2] } }).ToList() },
					} },
					{ "office_quarter_slots", NpcSlots() }, { "capital_resources", new Dictionary<string, long>(City.Resources) }, { "completed_quests", new string[0] },
				} } });
			}
		}

		// The wall's mode is kept, and the generic OK names the request.
		void ChangeWallMode(SocketSession session, ProtobufFrame frame)
		{
			WallModeRequest request = Serializer.Deserialize<WallModeRequest>(new MemoryStream(frame.Payload));
			lock (City.Lock) City.DefenseMode = request.wall_mode;
			OkReply ok = new OkReply { req_fc = (uint)frame.FeatureCode, req_fpc = (uint)frame.FunctionCode, req_mid = (ulong)frame.MessageId };
			session.SendProtobuf(FC_COMM, COMM_OK, frame.MessageId, Serialize(ok));
		}

		static T Read<T>(ProtobufFrame frame)
		{
			return Serializer.Deserialize<T>(new MemoryStream(frame.Payload));
		}

		// A refused socket request: the generic error naming it, with the reason for the player.
		static void SocketRefused(SocketSession session, ProtobufFrame frame, string why)
		{
			OkReply error = new OkReply { req_fc = (uint)frame.FeatureCode, req_fpc = (uint)frame.FunctionCode, req_mid = (ulong)frame.MessageId, msg = why };
			session.SendProtobuf(FC_COMM, COMM_ERR, frame.MessageId, Serialize(error));
		}

		List<StoneCount> StoneList()
		{
			return City.Stones.Select(s => new StoneCount { altar_stone_type = s.Key, qty = s.Value }).ToList();
		}

		// The troops the altar can bring back, its stones and the resources exchanged so far.
		void AltarInfo(SocketSession session, ProtobufFrame frame)
		{
			AltarInfoReply reply = new AltarInfoReply();
			lock (City.Lock) {
				City.Settle();
				foreach (KeyValuePair<string, long> troop in City.AltarTroops) reply.altar_troops.Add(new TroopCount { troop = troop.Key, qty = troop.Value });
				reply.altar_stones = StoneList();
				reply.exchanged_resources = City.Exchanged.Select(r => new ResCount { res_type = r.Key, qty = r.Value }).ToList();
			}
			Answer(session, frame, reply);
		}

		// Troops come back for a blue stone each, in a revive job of a minute a troop (one at a time).
		void ReviveTroop(SocketSession session, ProtobufFrame frame)
		{
			TroopCount asked = Read<ReviveRequest>(frame).altar_troop;
			lock (City.Lock) {
				City.Settle();
				long waiting;
				City.AltarTroops.TryGetValue(asked.troop ?? string.Empty, out waiting);
				string refusal = asked.qty < 1 || asked.qty > waiting ? "not so many troops at the altar"
					: City.Stones[BLUE_STONE] < asked.qty ? "not enough stones"
					: City.RustJobs.Count > 0 ? "revive queue is full" : null;
				if (refusal != null) {
					SocketRefused(session, frame, refusal);
					return;
				}
				if (waiting == asked.qty) City.AltarTroops.Remove(asked.troop); else City.AltarTroops[asked.troop] = waiting - asked.qty;
				City.Stones[BLUE_STONE] -= asked.qty;
				RustJob job = new RustJob { Id = City.NextId++, Troop = asked.troop, Qty = asked.qty, Duration = 60 * (int)asked.qty, RunAt = Now() + 60 * (int)asked.qty };
				City.RustJobs.Add(job);
				Answer(session, frame, new ReviveReply {
					altar_remain_troop = new TroopCount { troop = asked.troop, qty = waiting - asked.qty }, remain_stones = StoneList(), job = job.Message(),
				});
			}
		}

		// Packs of stones for their rubies.
		void BuyStone(SocketSession session, ProtobufFrame frame)
		{
			BuyStoneRequest request = Read<BuyStoneRequest>(frame);
			int[] pack;
			lock (City.Lock) {
				if (!STONE_PACKS.TryGetValue(request.buy_id, out pack) || request.qty < 1 || City.Rubies < pack[2] * request.qty) {
					SocketRefused(session, frame, pack == null ? "no such stones" : "not enough rubies");
					return;
				}
				City.Rubies -= (int)(pack[2] * request.qty);
				City.Stones[pack[0]] += pack[1] * request.qty;
				Answer(session, frame, new BuyStoneReply { ruby = City.Rubies, remain_stone = new StoneCount { altar_stone_type = pack[0], qty = City.Stones[pack[0]] } });
			}
		}

		// The blocks of resources offered leave the city, each a blue stone.
		void ExchangeStone(SocketSession session, ProtobufFrame frame)
		{
			ExchangeRequest request = Read<ExchangeRequest>(frame);
			lock (City.Lock) {
				City.Settle();
				Dictionary<string, long> cost = new Dictionary<string, long>();
				long blocks = 0;
				foreach (ResCount res in request.resources) {
					long exchanged;
					City.Exchanged.TryGetValue(res.res_type, out exchanged);
					if (res.res_type < 1 || res.res_type >= RES_TYPES.Length || res.qty < 0 || exchanged + RES_A_STONE * res.qty > EXCHANGE_A_DAY) {
						SocketRefused(session, frame, "more than may be exchanged");
						return;
					}
					cost[RES_TYPES[res.res_type]] = RES_A_STONE * res.qty;
					blocks += res.qty;
				}
				string refusal = blocks < 1 ? "nothing to exchange" : City.Pay(cost);
				if (refusal != null) {
					SocketRefused(session, frame, refusal);
					return;
				}
				foreach (ResCount res in request.resources) {
					long had;
					City.Exchanged.TryGetValue(res.res_type, out had);
					City.Exchanged[res.res_type] = had + RES_A_STONE * res.qty;
				}
				City.Stones[BLUE_STONE] += blocks;
				ExchangeReply reply = new ExchangeReply { blue_stone = City.Stones[BLUE_STONE] };
				for (int type = 1; type < RES_TYPES.Length; type++) reply.city_resources.Add(new ResCount { res_type = type, qty = City.Resources[RES_TYPES[type]] });
				reply.exchanged_resources = City.Exchanged.Select(r => new ResCount { res_type = r.Key, qty = r.Value }).ToList();
				Answer(session, frame, reply);
			}
		}

		// A cancelled revive gives the altar its troops and stones back.
		void CancelRustJob(SocketSession session, ProtobufFrame frame)
		{
			long id = Read<RustJobRequest>(frame).id;
			lock (City.Lock) {
				City.Settle();
				RustJob job = City.RustJobs.Find(j => j.Id == id);
				if (job == null) {
					SocketRefused(session, frame, "no such job");
					return;
				}
				City.RustJobs.Remove(job);
				long waiting;
				City.AltarTroops.TryGetValue(job.Troop, out waiting);
				City.AltarTroops[job.Troop] = waiting + job.Qty;
				City.Stones[BLUE_STONE] += job.Qty;
				Answer(session, frame, new CancelRustJobReply { mini_job = job.Mini(), revive_job_cancel = new ReviveCancel {
					altar_remain_troop = new TroopCount { troop = job.Troop, qty = waiting + job.Qty }, remain_stones = StoneList(),
				} });
			}
		}

		// The seconds a speed-up item (a general one or the altar's) takes off a job and its price
		// (0: not sold); false for an item that is no speed-up.
		static bool SpeedUpItem(string item, out int seconds, out int price)
		{
			price = 0;
			if (item == ALTAR_SPEEDUP) {
				seconds = ALTAR_SPEEDUP_SECONDS;
				price = ALTAR_SPEEDUP_PRICE;
				return true;
			}
			if (item == null || !SPEEDUP_SECONDS.TryGetValue(item, out seconds)) {
				seconds = 0;
				return false;
			}
			SHOP_ITEMS.TryGetValue(item, out price);
			return true;
		}

		// A speed-up item the player holds (or buys, for the shop's price) takes its seconds off a job.
		void SpeedupRustJob(SocketSession session, ProtobufFrame frame)
		{
			RustJobRequest request = Read<RustJobRequest>(frame);
			bool buy = frame.FunctionCode == RUST_BUY_AND_SPEEDUP;
			lock (m_CommerceLock) lock (City.Lock) {
				City.Settle();
				RustJob job = City.RustJobs.Find(j => j.Id == request.id);
				int seconds, price, held;
				PlayerItems.TryGetValue(request.item_name ?? string.Empty, out held);
				string refusal = null;
				if (job == null) refusal = "no such job";
				else if (!SpeedUpItem(request.item_name, out seconds, out price)) refusal = "not a speed-up";
				else if (buy && (price == 0 || City.Rubies < price)) refusal = "not enough rubies";
				else if (!buy && held < 1) refusal = "not enough items";
				else {
					if (buy) City.Rubies -= price; else PlayerItems[request.item_name] = --held;
					job.RunAt -= seconds;
					City.Settle();
				}
				if (refusal != null) {
					SocketRefused(session, frame, refusal);
					return;
				}
				RustSpeedupReply reply = new RustSpeedupReply { mini_job = job.Mini(), remain_item = new ItemQtyMessage { item = request.item_name, qty = held } };
				if (buy) reply.ruby = City.Rubies;
				Answer(session, frame, reply);
			}
		}

		// ---- troop evolution: each level's attributes go up to 10 a level; a refresh draws new
		// ones near the current (never below them with the guarantee), a save keeps the draw, and
		// a troop whose attributes are all at their most goes up a level for the level's cost ----

		// What a refresh adds to each kept attribute, drawn from -2 to 5 (0 to 5 with the guarantee
		// stone); a test can give a draw of its own.
		public Random AdvDraw = new Random();
		static readonly long[] ADV_WEIGHTS = { 50, 500, 400, 400, 300, 300, 200, 200 };

		// The attributes a level's stage has (the client shows and weighs the first four in the
		// first five levels, six in the next five, then all eight); the others stay at their most,
		// 0 of 0.
		static int AdvShown(int level)
		{
			return level < 5 ? 4 : level < 10 ? 6 : 8;
		}

		static long[] AdvMax(int level)
		{
			return Enumerable.Range(0, 8).Select(i => i < AdvShown(level) ? 10L * (level + 1) : 0L).ToArray();
		}

		// The power of a troop's evolution attributes: those of the stages done (the troop keeps
		// them after a stage-up, and the client its power) and these of the current stage.
		static long AdvPower(TroopAdvState adv, long[] attrs)
		{
			return attrs.Select((a, i) => (adv.Total[i] + a) * ADV_WEIGHTS[i]).Sum();
		}

		TroopAdvState Adv(string troop)
		{
			TroopAdvState adv;
			if (!City.Advs.TryGetValue(troop, out adv)) City.Advs[troop] = adv = new TroopAdvState();
			return adv;
		}

		void TroopAdvList(SocketSession session, ProtobufFrame frame)
		{
			AdvListReply reply = new AdvListReply();
			lock (City.Lock) {
				foreach (KeyValuePair<string, TroopAdvState> adv in City.Advs) reply.troop_advs.Add(adv.Value.Message(adv.Key));
			}
			Answer(session, frame, reply);
		}

		void TroopAdvGet(SocketSession session, ProtobufFrame frame)
		{
			lock (City.Lock) {
				TroopAdvState adv = Adv(Read<AdvRequest>(frame).troop_type);
				Answer(session, frame, new AdvInfoReply {
					draft_adv_attrs = AdvAttrs.Of(adv.Draft), curr_adv_attrs = AdvAttrs.Of(adv.Curr), max_adv_attrs = AdvAttrs.Of(AdvMax(adv.Level)),
					curr_adv_attr_power = AdvPower(adv, adv.Curr), draft_adv_attr_power = AdvPower(adv, adv.Draft),
				});
			}
		}

		// Takes one of each item named (null: none) from the player's, or says what is short.
		string TakeItems(params string[] items)
		{
			foreach (string item in items) {
				int held;
				if (item != null && (!PlayerItems.TryGetValue(item, out held) || held < 1)) return "not enough " + item;
			}
			foreach (string item in items) if (item != null) PlayerItems[item]--;
			return null;
		}

		ItemQtyMessage Held(string item)
		{
			int held;
			PlayerItems.TryGetValue(item, out held);
			return new ItemQtyMessage { item = item, qty = held };
		}

		// A refresh takes a refresh stone (and the guarantee stone when asked, which keeps the draw
		// from going below the kept attributes).
		void TroopAdvRefresh(SocketSession session, ProtobufFrame frame)
		{
			AdvRequest request = Read<AdvRequest>(frame);
			lock (m_CommerceLock) lock (City.Lock) {
				TroopAdvState adv = Adv(request.troop_type);
				string refusal = adv.Level >= ADV_MAX_LEVEL ? "the troop is at its highest evolution"
					: TakeItems(ADV_REFRESH_ITEM, request.use_guarantee_item ? ADV_GUARANTEE_ITEM : null);
				if (refusal != null) {
					SocketRefused(session, frame, refusal);
					return;
				}
				long[] max = AdvMax(adv.Level);
				for (int i = 0; i < AdvShown(adv.Level); i++) adv.Draft[i] = Math.Max(0, Math.Min(max[i], adv.Curr[i] + AdvDraw.Next(request.use_guarantee_item ? 0 : -2, 6)));
				Answer(session, frame, new AdvRefreshReply {
					draft_adv_attrs = AdvAttrs.Of(adv.Draft), curr_adv_attrs = AdvAttrs.Of(adv.Curr), draft_adv_attr_power = AdvPower(adv, adv.Draft),
					refresh_item = Held(ADV_REFRESH_ITEM), guarantee_item = request.use_guarantee_item ? Held(ADV_GUARANTEE_ITEM) : null,
				});
			}
		}

		void TroopAdvSave(SocketSession session, ProtobufFrame frame)
		{
			lock (City.Lock) {
				TroopAdvState adv = Adv(Read<AdvRequest>(frame).troop_type);
				adv.Draft.CopyTo(adv.Curr, 0);
				Answer(session, frame, new AdvSaveReply { curr_adv_attrs = AdvAttrs.Of(adv.Curr) });
			}
		}

		void TroopAdvUpgrade(SocketSession session, ProtobufFrame frame)
		{
			string troop = Read<AdvRequest>(frame).troop_type;
			lock (m_CommerceLock) lock (City.Lock) {
				TroopAdvState adv = Adv(troop);
				string refusal = adv.Level + 1 >= ADV_MAX_LEVEL ? "the troop is at its highest evolution"
					: !adv.Curr.SequenceEqual(AdvMax(adv.Level)) ? "attributes are not at their most" : TakeItems(ADV_UPGRADE_ITEM);
				if (refusal != null) {
					SocketRefused(session, frame, refusal);
					return;
				}
				adv.Level++;
				for (int i = 0; i < 8; i++) {
					adv.Total[i] += adv.Curr[i];
					adv.Curr[i] = adv.Draft[i] = 0;
				}
				Answer(session, frame, new AdvUpgradeReply { troop_adv = adv.Message(troop), item = Held(ADV_UPGRADE_ITEM), max_adv_attrs = AdvAttrs.Of(AdvMax(adv.Level)) });
			}
		}

		public class RustJob
		{
			public long Id;
			public string Troop;
			public long Qty;
			public int Duration;
			public int RunAt;

			public RustJobMessage Message()
			{
				return new RustJobMessage {
					id = Id, job_type = REVIVE_JOB, run_at = RunAt, duration = Duration, job_queue = REVIVE_JOB,
					revive_job = new ReviveJobMessage { job_troop = new TroopCount { troop = Troop, qty = Qty } },
				};
			}

			public MiniJobMessage Mini()
			{
				return new MiniJobMessage { id = Id, job_type = REVIVE_JOB, run_at = RunAt };
			}
		}

		public class TroopAdvState
		{
			public int Level;
			// The attributes of the levels done, the current level's kept ones and the last draw.
			public readonly long[] Total = new long[8];
			public readonly long[] Curr = new long[8];
			public readonly long[] Draft = new long[8];

			// A troop at this level whose attributes are kept at their most, those of the levels before
			// done.
			public static TroopAdvState AtTheMost(int level)
			{
				TroopAdvState adv = new TroopAdvState { Level = level };
				for (int done = 0; done < level; done++) {
					long[] max = AdvMax(done);
					for (int i = 0; i < 8; i++) adv.Total[i] += max[i];
				}
				AdvMax(level).CopyTo(adv.Curr, 0);
				AdvMax(level).CopyTo(adv.Draft, 0);
				return adv;
			}

			public TroopAdvMessage Message(string troop)
			{
				return new TroopAdvMessage { troop_type = troop, adv_lv = Level, adv_attrs = AdvAttrs.Of(Total.Zip(Curr, (t, c) => t + c).ToArray()) };
			}
		}
	}

	public partial class ManifestReply
	{
		[ProtoMember(13)] public List<ManifestBuilding> buildings = new List<ManifestBuilding>();
		[ProtoMember(14)] public List<ManifestResearch> researchs = new List<ManifestResearch>();
	}

	public partial class ManifestUnit
	{
		[ProtoMember(6, DataFormat = DataFormat.FixedSize)] public float ruby;
		[ProtoMember(11)] public string battle_type;
	}

	public partial class ManifestUnitStats
	{
		[ProtoMember(11, DataFormat = DataFormat.FixedSize)] public float recover_time_multiplier;
	}

	public partial class ManifestReply
	{
		[ProtoMember(39)] public List<int> garrison_limit = new List<int>();
		[ProtoMember(41)] public List<ManifestUnitRecovery> unit_recovery = new List<ManifestUnitRecovery>();
	}

	// What a wounded troop's recovery costs and takes (the client's UnitRecoveryVO).
	[ProtoContract]
	public class ManifestUnitRecovery
	{
		[ProtoMember(1, IsRequired = true)] public string unit;
		[ProtoMember(2, IsRequired = true)] public int food;
		[ProtoMember(3, IsRequired = true)] public int gold;
		[ProtoMember(4, IsRequired = true)] public int metal;
		[ProtoMember(5, IsRequired = true)] public int stone;
		[ProtoMember(6, IsRequired = true)] public int wood;
		[ProtoMember(7, IsRequired = true)] public int recovery_time;
	}

	public partial class ManifestReply
	{
		[ProtoMember(16)] public List<ManifestUnitLevel> unit_levels = new List<ManifestUnitLevel>();
	}

	// A troop's upgrade level (the client's TroopUnitLevelVO; its name is "<level>-<troop>").
	[ProtoContract]
	public class ManifestUnitLevel
	{
		[ProtoMember(1, IsRequired = true)] public string name;
		[ProtoMember(2, IsRequired = true, DataFormat = DataFormat.ZigZag)] public int level;
		[ProtoMember(3, IsRequired = true)] public ManifestLevelStats stats;
		[ProtoMember(4, IsRequired = true)] public ManifestUpgrade upgrade;
	}

	[ProtoContract]
	public class ManifestLevelStats
	{
		[ProtoMember(2, DataFormat = DataFormat.ZigZag)] public int melee;
		[ProtoMember(3, DataFormat = DataFormat.ZigZag)] public int defense;
		[ProtoMember(4, DataFormat = DataFormat.ZigZag)] public int life;
		[ProtoMember(5, DataFormat = DataFormat.ZigZag)] public int speed;
		[ProtoMember(7, DataFormat = DataFormat.ZigZag)] public int load;
		[ProtoMember(9, DataFormat = DataFormat.ZigZag)] public int might;
	}

	[ProtoContract]
	public class ManifestUpgrade
	{
		[ProtoMember(1, DataFormat = DataFormat.ZigZag)] public int quantity;
		[ProtoMember(2, DataFormat = DataFormat.ZigZag)] public int gold;
		[ProtoMember(3, DataFormat = DataFormat.ZigZag)] public int lucky_value_capacity;
		[ProtoMember(4, DataFormat = DataFormat.ZigZag)] public int hit_item_quantity;
		[ProtoMember(5, DataFormat = DataFormat.ZigZag)] public List<int> lucky_values = new List<int>();
	}

	// What a troop upgrade's item does (the client's ExtendedArgsPair): the item a fragment makes,
	// the levels a hit charm serves, a luck charm's luck, the troops an item is for.
	public partial class ItemArgs
	{
		[ProtoMember(8)] public string new_item;
		[ProtoMember(9)] public int floor;
		[ProtoMember(10)] public int ceil;
		[ProtoMember(11)] public int level;
		[ProtoMember(12)] public int luck;
		[ProtoMember(13)] public List<string> units = new List<string>();
		// The items that serve for this one (a troop upgrade short of it lists them to buy).
		[ProtoMember(15)] public List<string> related_items = new List<string>();
	}

	[ProtoContract]
	public class ManifestBuilding
	{
		[ProtoMember(1)] public List<string> city_type = new List<string>();
		[ProtoMember(2)] public string type;
		[ProtoMember(3)] public string location;
		[ProtoMember(4)] public List<string> locations = new List<string>();
		[ProtoMember(5)] public bool resource;
		[ProtoMember(6)] public bool buildable;
		[ProtoMember(7)] public int per_city;
		[ProtoMember(8)] public List<ManifestLevel> buildinglevels = new List<ManifestLevel>();
	}

	[ProtoContract]
	public class ManifestResearch
	{
		[ProtoMember(1, IsRequired = true)] public string type;
		[ProtoMember(2)] public List<ManifestLevel> researchlevels = new List<ManifestLevel>();
	}

	// A level's requirements (the client's ProtoRequirementsVO).
	[ProtoContract]
	public class ManifestLevel
	{
		[ProtoMember(1)] public int level;
		[ProtoMember(2)] public int time;
		[ProtoMember(3, DataFormat = DataFormat.FixedSize)] public float ruby;
		[ProtoMember(4)] public int population;
		[ProtoMember(5)] public List<ManifestPair> resources = new List<ManifestPair>();
		[ProtoMember(7)] public List<ManifestPair> buildings = new List<ManifestPair>();
		[ProtoMember(8)] public List<ManifestPair> research = new List<ManifestPair>();
	}

	[ProtoContract]
	public class WallModeRequest
	{
		[ProtoMember(1, IsRequired = true)] public int wall_mode;
	}

	// The generic OK (and, with the error's function code, the generic error) naming a request.
	[ProtoContract]
	public class OkReply
	{
		[ProtoMember(1, IsRequired = true)] public int msg_type = 1;
		[ProtoMember(2, IsRequired = true)] public uint req_fc;
		[ProtoMember(3, IsRequired = true)] public uint req_fpc;
		[ProtoMember(4, IsRequired = true)] public ulong req_mid;
		[ProtoMember(5)] public string msg;
	}

	[ProtoContract]
	public class StoneCount
	{
		[ProtoMember(1, IsRequired = true)] public int altar_stone_type;
		[ProtoMember(2, IsRequired = true)] public long qty;
	}

	[ProtoContract]
	public class ResCount
	{
		[ProtoMember(1, IsRequired = true)] public int res_type;
		[ProtoMember(2, IsRequired = true)] public long qty;
	}

	[ProtoContract]
	public class ItemQtyMessage
	{
		[ProtoMember(1, IsRequired = true)] public string item;
		[ProtoMember(2, IsRequired = true)] public long qty;
	}

	[ProtoContract]
	public class AltarInfoReply
	{
		[ProtoMember(1)] public List<TroopCount> altar_troops = new List<TroopCount>();
		[ProtoMember(2)] public List<StoneCount> altar_stones = new List<StoneCount>();
		[ProtoMember(3)] public List<ResCount> exchanged_resources = new List<ResCount>();
	}

	[ProtoContract]
	public class ReviveRequest
	{
		[ProtoMember(1, IsRequired = true)] public TroopCount altar_troop;
	}

	[ProtoContract]
	public class ReviveJobMessage
	{
		[ProtoMember(1, IsRequired = true)] public TroopCount job_troop;
	}

	[ProtoContract]
	public class RustJobMessage
	{
		[ProtoMember(1, IsRequired = true)] public long id;
		[ProtoMember(2, IsRequired = true)] public int job_type;
		[ProtoMember(3, IsRequired = true)] public long run_at;
		[ProtoMember(4, IsRequired = true)] public long duration;
		[ProtoMember(5, IsRequired = true)] public int job_queue;
		[ProtoMember(6)] public ReviveJobMessage revive_job;
	}

	[ProtoContract]
	public class MiniJobMessage
	{
		[ProtoMember(1, IsRequired = true)] public long id;
		[ProtoMember(2, IsRequired = true)] public int job_type;
		[ProtoMember(3, IsRequired = true)] public long run_at;
	}

	[ProtoContract]
	public class ReviveReply
	{
		[ProtoMember(1, IsRequired = true)] public TroopCount altar_remain_troop;
		[ProtoMember(2)] public List<StoneCount> remain_stones = new List<StoneCount>();
		[ProtoMember(3)] public RustJobMessage job;
	}

	[ProtoContract]
	public class BuyStoneRequest
	{
		[ProtoMember(1, IsRequired = true)] public long buy_id;
		[ProtoMember(2, IsRequired = true)] public long qty;
	}

	[ProtoContract]
	public class BuyStoneReply
	{
		[ProtoMember(1, IsRequired = true)] public long ruby;
		[ProtoMember(2)] public StoneCount remain_stone;
	}

	[ProtoContract]
	public class ExchangeRequest
	{
		[ProtoMember(1)] public List<ResCount> resources = new List<ResCount>();
	}

	[ProtoContract]
	public class ExchangeReply
	{
		[ProtoMember(1)] public List<ResCount> city_resources = new List<ResCount>();
		[ProtoMember(2, IsRequired = true)] public long blue_stone;
		[ProtoMember(3)] public List<ResCount> exchanged_resources = new List<ResCount>();
	}

	// The cancel, speed-up and buy-and-speed-up requests of a socket job.
	[ProtoContract]
	public class RustJobRequest
	{
		[ProtoMember(1, IsRequired = true)] public long id;
		[ProtoMember(2)] public string item_name;
		[ProtoMember(3)] public long ruby;
	}

	[ProtoContract]
	public class ReviveCancel
	{
		[ProtoMember(1, IsRequired = true)] public TroopCount altar_remain_troop;
		[ProtoMember(2)] public List<StoneCount> remain_stones = new List<StoneCount>();
	}

	[ProtoContract]
	public class CancelRustJobReply
	{
		[ProtoMember(1)] public MiniJobMessage mini_job;
		[ProtoMember(2)] public ReviveCancel revive_job_cancel;
	}

	[ProtoContract]
	public class RustSpeedupReply
	{
		[ProtoMember(1)] public MiniJobMessage mini_job;
		[ProtoMember(2, IsRequired = true)] public ItemQtyMessage remain_item;
		[ProtoMember(3)] public long ruby;
	}

	[ProtoContract]
	public class AdvRequest
	{
		[ProtoMember(1, IsRequired = true)] public string troop_type;
		[ProtoMember(2)] public bool use_guarantee_item;
	}

	[ProtoContract]
	public class AdvAttrs
	{
		[ProtoMember(1, IsRequired = true)] public long life;
		[ProtoMember(2, IsRequired = true)] public long attack;
		[ProtoMember(3, IsRequired = true)] public long penetrate;
		[ProtoMember(4, IsRequired = true)] public long defense;
		[ProtoMember(5, IsRequired = true)] public long crit;
		[ProtoMember(6, IsRequired = true)] public long offset;
		[ProtoMember(7, IsRequired = true)] public long block;
		[ProtoMember(8, IsRequired = true)] public long destruct;

		public static AdvAttrs Of(long[] a)
		{
			return new AdvAttrs { life = a[0], attack = a[1], penetrate = a[2], defense = a[3], crit = a[4], offset = a[5], block = a[6], destruct = a[7] };
		}
	}

	[ProtoContract]
	public class TroopAdvMessage
	{
		[ProtoMember(1, IsRequired = true)] public string troop_type;
		[ProtoMember(2, IsRequired = true)] public int adv_lv;
		[ProtoMember(3, IsRequired = true)] public AdvAttrs adv_attrs;
	}

	[ProtoContract]
	public class AdvListReply
	{
		[ProtoMember(1)] public List<TroopAdvMessage> troop_advs = new List<TroopAdvMessage>();
	}

	[ProtoContract]
	public class AdvInfoReply
	{
		[ProtoMember(1, IsRequired = true)] public AdvAttrs draft_adv_attrs;
		[ProtoMember(2, IsRequired = true)] public AdvAttrs curr_adv_attrs;
		[ProtoMember(3, IsRequired = true)] public AdvAttrs max_adv_attrs;
		[ProtoMember(4, IsRequired = true)] public long curr_adv_attr_power;
		[ProtoMember(5, IsRequired = true)] public long draft_adv_attr_power;
	}

	[ProtoContract]
	public class AdvRefreshReply
	{
		[ProtoMember(1, IsRequired = true)] public AdvAttrs draft_adv_attrs;
		[ProtoMember(2, IsRequired = true)] public AdvAttrs curr_adv_attrs;
		[ProtoMember(3, IsRequired = true)] public long draft_adv_attr_power;
		[ProtoMember(4, IsRequired = true)] public ItemQtyMessage refresh_item;
		[ProtoMember(5)] public ItemQtyMessage guarantee_item;
	}

	[ProtoContract]
	public class AdvSaveReply
	{
		[ProtoMember(1, IsRequired = true)] public AdvAttrs curr_adv_attrs;
	}

	[ProtoContract]
	public class AdvUpgradeReply
	{
		[ProtoMember(1, IsRequired = true)] public TroopAdvMessage troop_adv;
		[ProtoMember(2)] public ItemQtyMessage item;
		[ProtoMember(3, IsRequired = true)] public AdvAttrs max_adv_attrs;
	}
}
