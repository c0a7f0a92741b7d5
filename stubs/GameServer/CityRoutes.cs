// Stand-in for the game server (not the real server): the answers to the city's jobs. The capital
// is kept here as plain data (buildings, jobs, troops, the wounded, resources, researches, the
// wall's mode, marches out and wilds held) and every answer carries it in the shape the client
// reads (CityDetail). Each resource is made at 3600 an hour (the server does not add it up: the
// client does, each second). Costs and times are flat and small: a building level or a research
// level costs 100 of each resource a level and takes a minute a level, a troop costs 10 food and
// takes a second, a ruby finish costs 10 rubies a level (1 a troop). A job whose time is up is done
// the next time the city is asked for.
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
		public const int FC_TROOP_ADV = 16;
		public const int TROOP_ADV_LIST = 0;

		public const int LEVEL_COST = 100;
		public const int LEVEL_SECONDS = 60;
		public const int TROOP_FOOD = 10;
		public const int RUBIES_A_LEVEL = 10;
		// A job with this many seconds or fewer left may be finished for free.
		public const int FREE_SPEEDUP_SECONDS = 300;

		// The capital as the server holds it.
		public readonly StandInCity City = new StandInCity();

		public class StandInCity
		{
			public readonly object Lock = new object();
			public long NextId = 100;
			public string Name = "Capital";
			public int Rubies = 100;
			public long Exp;
			public int DefenseMode = 1;
			public Dictionary<string, object> DefenseTroop = NoDefenseTroop();
			public readonly List<Dictionary<string, object>> Buildings = new List<Dictionary<string, object>>();
			public readonly List<Dictionary<string, object>> Jobs = new List<Dictionary<string, object>>();
			public readonly List<Dictionary<string, object>> Marches = new List<Dictionary<string, object>>();
			// Wilds held, as [x, y].
			public readonly List<int[]> Wilds = new List<int[]>();
			public readonly Dictionary<string, long> Resources = new Dictionary<string, long> {
				{ "gold", 10000 }, { "food", 10000 }, { "wood", 10000 }, { "stone", 10000 }, { "ore", 10000 },
			};
			public readonly Dictionary<string, int> Units = new Dictionary<string, int> { { "Porter", 10 }, { "Conscript", 100 } };
			public readonly Dictionary<string, int> UnitLevels = new Dictionary<string, int>();
			public readonly Dictionary<string, int> HospitalUnits = new Dictionary<string, int> { { "Conscript", 40 } };
			public readonly Dictionary<string, int> Research = new Dictionary<string, int>();
			// Troops the altar can bring back.
			public readonly Dictionary<string, long> AltarTroops = new Dictionary<string, long> { { "Conscript", 20 } };

			public StandInCity()
			{
				AddBuilding("Fortress", 1, 1, "city");
				AddBuilding("Home", 1, 10, "city");
				AddBuilding("Garrison", 2, 3, "city");
				AddBuilding("ScienceCenter", 1, 4, "city");
				AddBuilding("Hospital", 1, 5, "city");
				AddBuilding("Wall", 1, 6, "city");
				AddBuilding("MusterPoint", 1, 8, "city");
				AddBuilding("Altar", 1, 9, "city");
				AddBuilding("Farm", 1, 0, "field");
				Wilds.Add(new[] { 101, 102 });
				Marches.Add(new Dictionary<string, object> {
					{ "id", 7L }, { "player_id", PLAYER_ID }, { "city_id", CAPITAL_ID }, { "general_id", 0 },
					{ "x", 110 }, { "y", 120 }, { "start_x", 100 }, { "start_y", 100 },
					{ "march_type", "attack" }, { "status", "marching" }, { "units", new Dictionary<string, int> { { "Conscript", 10 } } },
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
				job["run_at"] = CityNow() + duration;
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
				int now = CityNow();
				foreach (Dictionary<string, object> job in Jobs.FindAll(j => (int)j["run_at"] <= now)) {
					Finish(job);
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
						Marches.RemoveAll(m => (long)m["id"] == (long)job["march_id"]);
						break;
				}
			}

			public Dictionary<string, object> Json()
			{
				Settle();
				Dictionary<string, object> rates = new Dictionary<string, object>();
				foreach (string resource in Resources.Keys) {
					rates[resource] = new Dictionary<string, long> {
						{ "base_rate", 3600 }, { "production", 3600 }, { "rate", 3600 }, { "capacity", 50000 },
						{ "unit_consumption", 0 }, { "stationed_consumption", 0 }, { "research", 0 }, { "wilderness", 0 }, { "boosts", 0 },
					};
				}
				return new Dictionary<string, object> {
					{ "type", "Capital" }, { "id", CAPITAL_ID }, { "name", Name }, { "realm_id", REALM_ID }, { "x", 100 }, { "y", 100 },
					{ "buildings", Buildings.Select(b => new Dictionary<string, object>(b)).ToList() },
					{ "jobs", Jobs.Select(j => new Dictionary<string, object>(j)).ToList() },
					{ "marches", Marches.Select(m => new Dictionary<string, object>(m)).ToList() },
					{ "stationed_marches", new object[0] },
					{ "generals", new object[0] },
					{ "general_slot", new object[0] },
					{ "all_dragons", new object[0] },
					{ "units", new Dictionary<string, int>(Units) },
					{ "freeze_units", new Dictionary<string, int>() },
					{ "unit_levels", new Dictionary<string, int>(UnitLevels) },
					{ "hospital_units", new Dictionary<string, int>(HospitalUnits) },
					{ "resources", new Dictionary<string, long>(Resources) },
					{ "resource_rates", rates },
					{ "boosts", new Dictionary<string, long>() },
					{ "slots", new Dictionary<string, int> { { "city", 32 }, { "field", 11 } } },
					{ "queue_lengths", new Dictionary<string, int> { { "building", 1 }, { "research", 1 }, { "units", 1 }, { "march", 1 } } },
					{ "population", new Dictionary<string, int> { { "limit", 50 }, { "current", 45 }, { "laborers", 0 }, { "armed_forces", 0 }, { "rate", 0 } } },
					{ "defense_mode", DefenseMode },
					{ "defense_troop", new Dictionary<string, object>(DefenseTroop) },
					{ "max_wildernesses", 1 }, { "maximum_marches", 1 }, { "maximum_troops", 10000 },
					{ "march_speed_multiplier", 1.0 }, { "building_speed_multiplier", 1.0 },
					{ "tax_rate", 10 }, { "happiness", 90 }, { "recover_capacity", 1000 },
				};
			}

			public Dictionary<string, object> PlayerJson()
			{
				return new Dictionary<string, object> {
					{ "id", PLAYER_ID }, { "name", "Player" }, { "realm_id", REALM_ID }, { "realm_name", "Realm 1" },
					{ "city_ids", new[] { CAPITAL_ID } }, { "level", 5 }, { "exp", Exp }, { "rubies", Rubies },
					{ "items", new Dictionary<string, int>() }, { "research", new Dictionary<string, int>(Research) },
					{ "boosts", new Dictionary<string, long>() },
				};
			}

			public static Dictionary<string, object> NoDefenseTroop()
			{
				return new Dictionary<string, object> { { "units", new Dictionary<string, int>() }, { "num", 0 }, { "general", 0 }, { "dragon", string.Empty } };
			}
		}

		static int CityNow()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		static Dictionary<string, long> LevelCost(int level)
		{
			long each = LEVEL_COST * level;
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
			body["timestamp"] = CityNow();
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
			Routes[CityPath(".json")] = CityRequest;
			Routes[CityPath("/buildings.json")] = CreateBuilding;
			Routes[CityPath("/buildings/*")] = UpgradeBuilding;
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
			Routes["api/troop_upgrade_sale_events"] = TroopUpgradeSaleEvents;
			Routes[CityPath("/set_defense_troop")] = SetDefenseTroop;
			Routes[CityPath("/dismiss_defense_troop")] = DismissDefenseTroop;
			Routes[CityPath("/wildernesses/abandon.json")] = AbandonWild;
			Routes[CityPath("/marches/*")] = RecallMarch;

			ProtobufRoutes[Key(FC_CITY, CHANGE_WALL_MODE)] = ChangeWallMode;
			ProtobufRoutes[Key(FC_ALTAR, ALTAR_INFO)] = AltarInfo;
			ProtobufRoutes[Key(FC_TROOP_ADV, TROOP_ADV_LIST)] = TroopAdvList;
		}

		// GET the capital; PUT renames it.
		Reply CityRequest(Request request)
		{
			lock (City.Lock) {
				if (request.Method == "PUT" && !string.IsNullOrEmpty(request.Param("name"))) City.Name = request.Param("name");
				Dictionary<string, object> body = new Dictionary<string, object> { { "city", City.Json() } };
				if (request.Method == "PUT") body["player"] = City.PlayerJson();
				return Stamped(body);
			}
		}

		// A new building goes up at level 0; its job takes it to level 1.
		Reply CreateBuilding(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				string type = request.Param("city_building[building_type]");
				string location = request.Param("city_building[location]");
				int slot = CityIntParam(request, "city_building[slot]");
				if (City.Building(slot, location) != null) return Refused("slot taken");
				if (City.Job("building") != null) return Refused("building queue is full");
				string shortOf = City.Pay(LevelCost(1));
				if (shortOf != null) return Refused(shortOf);
				Dictionary<string, object> building = City.AddBuilding(type, 0, slot, location);
				Dictionary<string, object> job = City.AddJob("building", LEVEL_SECONDS, new Dictionary<string, object> {
					{ "building_type", type }, { "slot", slot }, { "location", location }, { "level", 1 },
				});
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
					{ "job", job }, { "resources", new Dictionary<string, long>(City.Resources) }, { "city_building", building }, { "items", new Dictionary<string, int>() },
				} } });
			}
		}

		// PUT buildings/{slot}.json upgrades a level over time; PUT buildings/{slot}/update_by_ruby.json
		// at once, for rubies.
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
				if (City.Jobs.Exists(j => (string)j["queue"] == "building" && (int)j["slot"] == slot && (string)j["location"] == location)) return Refused("building is being built");
				int level = (int)building["level"] + 1;
				if (byRuby) {
					if (City.Rubies < RUBIES_A_LEVEL * level) return Refused("not enough rubies");
					City.Rubies -= RUBIES_A_LEVEL * level;
					building["level"] = level;
					City.Exp += 10 * level;
					return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "city", City.Json() }, { "player", City.PlayerJson() } } } });
				}
				if (City.Job("building") != null) return Refused("building queue is full");
				string shortOf = City.Pay(LevelCost(level));
				if (shortOf != null) return Refused(shortOf);
				Dictionary<string, object> job = City.AddJob("building", LEVEL_SECONDS * level, new Dictionary<string, object> {
					{ "building_type", building["type"] }, { "slot", slot }, { "location", location }, { "level", level },
				});
				return Stamped(new Dictionary<string, object> { { "player_rubies", City.Rubies }, { "result", new Dictionary<string, object> {
					{ "job", job }, { "resources", new Dictionary<string, long>(City.Resources) }, { "city_building", new Dictionary<string, object>(building) }, { "items", new Dictionary<string, int>() },
				} } });
			}
		}

		// DELETE jobs/{id}.json: the job stops and what it cost comes back (a building that was
		// going up goes away).
		Reply CancelJob(Request request)
		{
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
						City.Refund(new Dictionary<string, long> { { "food", TROOP_FOOD * (int)job["quantity"] } });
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
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "city", City.Json() }, { "player", City.PlayerJson() } } } });
			}
		}

		Reply FreeSpeedUp(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				Dictionary<string, object> job = SpedUpJob(request);
				if (job == null) return Refused("no such job");
				if ((int)job["run_at"] - CityNow() > FREE_SPEEDUP_SECONDS) return Refused("too long to finish for free");
				City.Finish(job);
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "city", City.Json() }, { "player", City.PlayerJson() } } } });
			}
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
				City.Research.TryGetValue(type, out level);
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
				City.Research.TryGetValue(type, out level);
				if (City.Rubies < RUBIES_A_LEVEL * (level + 1)) return Refused("not enough rubies");
				City.Rubies -= RUBIES_A_LEVEL * (level + 1);
				City.Research[type] = level + 1;
				City.Exp += 10 * (level + 1);
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "city", City.Json() }, { "player", City.PlayerJson() } } } });
			}
		}

		Reply TrainTroops(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				string type = request.Param("units[unit_type]");
				int quantity = CityIntParam(request, "units[quantity]");
				if (quantity < 1) return Refused("nothing to train");
				if (City.Job("units") != null) return Refused("training queue is full");
				string shortOf = City.Pay(new Dictionary<string, long> { { "food", TROOP_FOOD * quantity } });
				if (shortOf != null) return Refused(shortOf);
				Dictionary<string, object> job = City.AddJob("units", quantity, new Dictionary<string, object> {
					{ "unit_type", type }, { "quantity", quantity },
				});
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
					{ "job", job }, { "resources", City.Resources.ToDictionary(r => r.Key, r => r.Value.ToString()) },
					{ "city", City.Json() }, { "player", City.PlayerJson() },
				} } });
			}
		}

		Reply InstantTrainTroops(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				string type = request.Param("units[unit_type]");
				int quantity = CityIntParam(request, "units[quantity]");
				if (City.Rubies < quantity) return Refused("not enough rubies");
				City.Rubies -= quantity;
				Add(City.Units, type, quantity);
				City.Exp += quantity;
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "city", City.Json() }, { "player", City.PlayerJson() } } } });
			}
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

		// The wounded chosen leave the hospital for a recovery job.
		Reply RecoverTroops(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				string type = request.Param("unit_type");
				int quantity = CityIntParam(request, "quantity");
				int wounded;
				City.HospitalUnits.TryGetValue(type, out wounded);
				if (quantity < 1 || quantity > wounded) return Refused("not so many wounded");
				if (City.Job("recover_units") != null) return Refused("recovery queue is full");
				City.HospitalUnits[type] = wounded - quantity;
				Dictionary<string, object> job = City.AddJob("recover_units", quantity, new Dictionary<string, object> {
					{ "unit_type", type }, { "quantity", quantity },
				});
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "job", job }, { "city", City.Json() } } } });
			}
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
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "city", City.Json() } } } });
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

		// No troop has luck stored or a free upgrade waiting.
		Reply TroopUpgradeInfo(Request request)
		{
			return Stamped(new Dictionary<string, object> {
				{ "free_unit_upgrade", new string[0] },
				{ "unit_upgrade", new Dictionary<string, int[]>() },
				{ "item_drop_counts", new Dictionary<string, int>() },
			});
		}

		// A free upgrade always takes: the troop goes up a level.
		Reply UpgradeTroop(Request request)
		{
			lock (City.Lock) {
				string type = request.Param("unit_type");
				int level;
				City.UnitLevels.TryGetValue(type, out level);
				City.UnitLevels[type] = level + 1;
				return Stamped(new Dictionary<string, object> {
					{ "city", City.Json() },
					{ "response", new Dictionary<string, object> {
						{ "batch_upgrade_infos", new[] { new Dictionary<string, int> { { "level", level + 1 }, { "value", 0 }, { "inc", 0 } } } },
						{ "might", 10 * (level + 1) }, { "success", true }, { "actual_quantity", 1 },
					} },
				});
			}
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

		Reply AbandonWild(Request request)
		{
			lock (City.Lock) {
				int x = CityIntParam(request, "x"), y = CityIntParam(request, "y");
				if (City.Wilds.RemoveAll(w => w[0] == x && w[1] == y) == 0) return Refused("no wild of yours there");
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "city", City.Json() } } } });
			}
		}

		// DELETE marches/{id}.json: the march turns home, a march job that takes as long as the way out.
		Reply RecallMarch(Request request)
		{
			lock (City.Lock) {
				City.Settle();
				long id;
				long.TryParse(request.Path.Substring(CityPath("/marches/").Length).Replace(".json", string.Empty), out id);
				Dictionary<string, object> march = City.Marches.Find(m => (long)m["id"] == id);
				if (march == null) return Refused("no such march");
				if ((string)march["status"] == "returning") return Refused("march is on its way home");
				march["status"] = "returning";
				Dictionary<string, object> job = City.AddJob("march", 30, new Dictionary<string, object> { { "march_id", id } });
				return Stamped(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "job", job }, { "city", City.Json() } } } });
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

		// The troops the altar can bring back, and no stones.
		void AltarInfo(SocketSession session, ProtobufFrame frame)
		{
			AltarInfoReply reply = new AltarInfoReply();
			lock (City.Lock) {
				foreach (KeyValuePair<string, long> troop in City.AltarTroops) reply.altar_troops.Add(new TroopCount { troop = troop.Key, qty = troop.Value });
			}
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
		}

		// No troop has been evolved yet: an empty list.
		void TroopAdvList(SocketSession session, ProtobufFrame frame)
		{
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, new byte[0]);
		}
	}

	[ProtoContract]
	public class WallModeRequest
	{
		[ProtoMember(1, IsRequired = true)] public int wall_mode;
	}

	[ProtoContract]
	public class OkReply
	{
		[ProtoMember(1, IsRequired = true)] public int msg_type = 1;
		[ProtoMember(2, IsRequired = true)] public uint req_fc;
		[ProtoMember(3, IsRequired = true)] public uint req_fpc;
		[ProtoMember(4, IsRequired = true)] public ulong req_mid;
	}

	[ProtoContract]
	public class AltarInfoReply
	{
		[ProtoMember(1)] public List<TroopCount> altar_troops = new List<TroopCount>();
	}
}
