// Stand-in for the game server (not the real server): the answers of the world part. The world map
// (terrain by area and the names on it), bookmarks, marches and their durations, the wild
// respawn times, the field and world bosses, and the AvA event (status, sign-up and sign-in, the
// battle map, marches, troops, alliances, leaderboards, mail and reports). The world is one fixed
// map: the player's capital (where the warp device takes it), his wilds, the cities of the realm's
// other players in a row beside it (each of its alliance), wild land elsewhere. A march does its
// work where it arrives and comes home.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ProtoBuf;

namespace StandInServer
{
	public partial class GameServer
	{
		// The world map: 750 by 750 tiles; the player's capital first at (100, 100) (City.Place).
		public const int MAP_SIZE = 750;
		public const int CAPITAL_X = 100;
		public const int CAPITAL_Y = 100;
		// The wilds the capital may hold.
		public const int MAX_WILDS = 2;
		// The field boss stands on this tile while its event runs.
		public const int FIELD_BOSS_X = 105;
		public const int FIELD_BOSS_Y = 105;

		// Tile types by the index the client's MapProxy reads.
		static readonly string[] TILE_TYPES = { "", "Grassland", "Lake", "Forest", "Mountain", "Hill", "Bog", "Plain", "City" };
		const int TILE_CITY = 8;

		readonly object m_WorldLock = new object();
		readonly List<Dictionary<string, object>> m_Bookmarks = new List<Dictionary<string, object>>();
		long m_NextBookmarkId = 1;
		bool m_AvASignedUp;
		int m_NextAvAMarchId = 1;

		// The AvA event's round as seconds from when the realm first asks for it (sign-up, prepare,
		// begin, end): its sign-up is open a short while, then the troops are readied and the
		// battle lasts an hour. The round's times stay fixed from then on.
		public int[] AvARound = new int[] { -60, 20, 25, 3625 };
		// The round's id, which the sign-up's state tells.
		public int AvARoundId = 1;
		long m_AvAEventAt;
		// When the stand-in started.
		readonly long m_StartedAt = Now();
		// AvA notifications the player has (mail and reports), as the client reads them.
		public readonly List<Dictionary<string, object>> AvANotifications = new List<Dictionary<string, object>>();
		// The AvA event's herald, who writes to each player as the battle begins.
		const int AVA_HERALD = 9;

		partial void AddWorldRoutes()
		{
			// The capital keeps spies to scout the map with; the manifest has the spy, and the armoured
			// transport that the resources sent are weighed by with the porter.
			lock (City.Lock) {
				City.Units["Spy"] = 20;
				// The capital's marches out are on their way, each by its march job.
				foreach (Dictionary<string, object> march in City.Marches.FindAll(m => (string)m["status"] == "marching")) MarchJob(march);
			}
			City.MarchArrives = MarchArrives;
			ManifestParts.Add(manifest => manifest.units.Add(Unit("Spy", 15, 40, new ManifestUnitStats { life = 10, melee = 1, defense = 1, speed = 600, might = 1 })));
			ManifestParts.Add(manifest => manifest.units.Add(Unit("ArmoredTransport", 30, 100, new ManifestUnitStats { life = 100, melee = 5, defense = 20, speed = 100, load = 1000, might = 2 })));
			// The login's player: his might (his troops' and buildings') and his bookmarks (read
			// until the bookmark list is loaded); the post-login names the AvA event.
			PlayerParts.Add(player => player["might"] = PlayerMight());
			PostLoginParts.Add(result => result["ava_cb"] = AVA_EVENT);
			ItemsParts.Add(AddAvAItems);
			ItemsParts.Add(AddMarchSpeedUp);
			ItemsParts.Add(AddWarpDevice);
			ItemUses[WARP_DEVICE] = Warp;
			PlayerParts.Add(player => { lock (m_WorldLock) player["bookmarks"] = BookmarkSet(); });
			Routes["api/map/simple.json"] = MapSimple;
			Routes["api/map.json"] = MapNames;
			Routes["api/bookmarks.json"] = Bookmarks;
			Routes["api/bookmarks/*"] = Bookmark;
			Routes["api/wildness_drops/cd.json"] = WildCooldown;
			Routes["api/cities/" + CAPITAL_ID + "/marches.json"] = CreateMarch;
			Routes["api/cities/" + CAPITAL_ID + "/marches/durations"] = MarchDurations;

			Routes["api/wild_bosses/info"] = FieldBossInfo;
			Routes["api/wild_bosses/boss"] = FieldBoss;
			Routes["api/wild_bosses/player_availabe_time"] = request => { lock (m_WorldLock) return Reply.Json(new { times = m_FieldBossAttacks }); };
			Routes["api/world_bosses/info"] = WorldBossInfo;
			Routes["api/world_bosses/buy_attack_buff"] = BuyBossBuff;
			ProtobufRoutes[Key(FC_WORLD_BOSS, BOSS_ENTER)] = EnterBoss;
			ProtobufRoutes[Key(FC_WORLD_BOSS, BOSS_ATTACK)] = AttackBoss;
			ProtobufRoutes[Key(FC_WORLD_BOSS, BOSS_SPEED_UP)] = SpeedUpBossMarch;
			ProtobufRoutes[Key(FC_WORLD_BOSS, BOSS_INSTANT_FINISH)] = FinishBossMarch;
			ProtobufRoutes[Key(FC_WORLD_BOSS, BOSS_MY_REWARD)] = BossMyReward;
			ProtobufRoutes[Key(FC_WORLD_BOSS, BOSS_SYNC_REWARD)] = BossSyncReward;

			Routes["api/ava/events/" + AVA_EVENT] = AvAEvent;
			// The sign-up is his alliance's: outside an alliance he is not signed up.
			Routes["api/ava/me"] = request => Reply.Json(SignUpResult(m_AvASignedUp && AvAAllianceName() != null));
			Routes["api/ava/me/sign_up"] = AvASignUp;
			Routes["api/ava/me/sign_in"] = AvASignIn;
			Routes["api/ava/me/assign_troops"] = AvAAssignTroops;
			Routes["api/ava/maps/player_and_wilds"] = AvAPlayersAndWilds;
			Routes["api/ava/maps/wild_marches"] = AvAWildMarches;
			Routes["api/ava/maps/abandon_wild"] = AvAAbandonWild;
			ItemUses[AVA_WARP] = AvAWarp;
			Routes["api/ava/march/marching"] = request => { lock (m_WorldLock) return Reply.Json(new { marches = AvAMarchesNow() }); };
			Routes["api/ava/march/durations"] = AvAMarchDurations;
			Routes["api/ava/march/*"] = AvAMarch;
			Routes["api/ava/alliances"] = request => Reply.Json(new { alliances = new[] { AvAAlliance() } });
			Routes["api/ava/alliances/members"] = AvAMembers;
			Routes["api/ava/alliances/reports"] = AvAReports;
			Routes["api/ava/alliances/report"] = AvAReport;
			Routes["api/ava/leaderboard/realms"] = request => Reply.Json(new { realms = new[] { new { id = REALM_ID, name = "Realm 1" } } });
			Routes["api/ava/leaderboard/season"] = request => Reply.Json(new { list = AvASeason() });
			Routes["api/ava_glory_towers/leaderboard"] = GloryTowers;
			Routes["api/ava_glory_towers/flagpole"] = request => Reply.Json(new { result = new { flagpole = new { alliance_name = AvAAllianceName(), alliance_flag = AvAAllianceFlag() } } });
			Routes["api/ava/notifications"] = AvAMail;
			Routes["api/ava/notifications/send_mail"] = AvASendMail;
		}


		// The might of the player's troops (as the manifest rates a troop, and their evolution's
		// power) and buildings (BUILDING_LEVEL_MIGHT a level), the jobs whose time is up done first.
		const int BUILDING_LEVEL_MIGHT = 20;

		public long PlayerMight()
		{
			ManifestReply manifest = GameManifest();
			lock (City.Lock) {
				City.Settle();
				long might = City.Buildings.Sum(b => Convert.ToInt64(b["level"])) * BUILDING_LEVEL_MIGHT;
				foreach (ManifestUnit unit in manifest.units) {
					int count;
					if (City.Units.TryGetValue(unit.type, out count)) might += (long)count * unit.stats.might;
				}
				foreach (TroopAdvState adv in City.Advs.Values) might += AdvPower(adv, adv.Curr);
				return might;
			}
		}

		static int WorldParam(Request request, string name, int defaultValue = 0)
		{
			int value;
			return int.TryParse(request.Param(name), out value) ? value : defaultValue;
		}

		static int Wrap(int coord)
		{
			return ((coord % MAP_SIZE) + MAP_SIZE) % MAP_SIZE;
		}

		// The tile at (x, y): type index, level, occupying player and his alliance. The capital's
		// wilds (the city's) are the player's.
		void TileAt(int x, int y, out int type, out int level, out int player, out int alliance)
		{
			alliance = 0;
			int me;
			lock (City.Lock) me = City.PlayerId;
			player = CityOwner(x, y);
			if (player != 0) {
				type = TILE_CITY; level = player == PLAYER_ID ? 1 : 3;
				lock (m_AllianceLock) alliance = AllianceOf(player);
				// The capital is the player's that plays (CoreRoutes.cs: each account's own).
				if (player == PLAYER_ID) player = me;
				return;
			}
			lock (City.Lock) if (City.Wilds.Exists(w => w[0] == x && w[1] == y)) player = me;
			LandAt(x, y, out type, out level);
		}

		// Wild land: Grassland to Plain, levels 1 to 10.
		static void LandAt(int x, int y, out int type, out int level)
		{
			type = (x * 31 + y * 17) % 7 + 1;
			level = (x + y) % 10 + 1;
		}

		// Every land tile is a wild with its own id, its place's: the map's tiles and the player's
		// wilds name it so.
		static int WildId(int x, int y)
		{
			return 1 + x * MAP_SIZE + y;
		}

		// The realm's player whose city stands at (x, y) (CityOf), or 0.
		int CityOwner(int x, int y)
		{
			return PLAYER_NAMES.Keys.FirstOrDefault(id => CityOf(id)[0] == x && CityOf(id)[1] == y);
		}

		// Where a player's city stands, the one place the map, the reports and the members read: the
		// capital where it stands (City.Place), and the others' cities in a row (RowCity).
		int[] CityOf(int playerId)
		{
			return playerId == PLAYER_ID ? City.Place : RowCity(playerId);
		}

		// Another player's city: in a row beside the capital's first place, at his player's id east of it.
		static int[] RowCity(int playerId)
		{
			return new[] { CAPITAL_X + playerId, CAPITAL_Y };
		}

		static string CityName(int playerId)
		{
			return PLAYER_NAMES[playerId] + "'s City";
		}

		// Another player's side of a battle at his city: his troops as a report reads them.
		Dictionary<string, object> CitySide(int playerId, Dictionary<string, int[]> units)
		{
			return new Dictionary<string, object> { { "player_id", playerId }, { "name", PLAYER_NAMES[playerId] }, { "player_level", 5 },
				{ "location", new Dictionary<string, object> { { "x", CityOf(playerId)[0] }, { "y", CityOf(playerId)[1] }, { "name", CityName(playerId) } } }, { "units", units } };
		}

		// The terrain of the area [min_x, max_x) x [min_y, max_y), 13 bytes a tile, x by x: type and
		// level, player, alliance and the wild's id (none on a city).
		Reply MapSimple(Request request)
		{
			int minX = WorldParam(request, "min_x"), minY = WorldParam(request, "min_y");
			int maxX = WorldParam(request, "max_x"), maxY = WorldParam(request, "max_y");
			if (maxX <= minX || maxY <= minY || (long)(maxX - minX) * (maxY - minY) > 10000)
				return Reply.Error(400, "bad area");
			return Reply.Json(new { result = new { map_simple = MapBytes(minX, minY, maxX, maxY) } });
		}

		string MapBytes(int minX, int minY, int maxX, int maxY)
		{
			List<byte> bytes = new List<byte>();
			for (int x = minX; x < maxX; x++) {
				for (int y = minY; y < maxY; y++) {
					int type, level, player, alliance;
					TileAt(Wrap(x), Wrap(y), out type, out level, out player, out alliance);
					bytes.Add((byte)(type << 4 | level));
					AddInt(bytes, player);
					AddInt(bytes, alliance);
					AddInt(bytes, type == TILE_CITY ? 0 : WildId(Wrap(x), Wrap(y)));
				}
			}
			return Convert.ToBase64String(bytes.ToArray());
		}

		static void AddInt(List<byte> bytes, int value)
		{
			bytes.Add((byte)(value >> 24));
			bytes.Add((byte)(value >> 16));
			bytes.Add((byte)(value >> 8));
			bytes.Add((byte)value);
		}

		// The names of the players and alliances of an area.
		Reply MapNames(Request request)
		{
			// The player that plays and its city (CoreRoutes.cs: each account's own).
			KeyValuePair<string, object> me;
			lock (City.Lock) me = new KeyValuePair<string, object>(City.PlayerId.ToString(), new { city_name = City.Name, player_name = City.PlayerName, might = MightOf(PLAYER_ID), arena_title = "" });
			return Reply.Json(new {
				result = new {
					min_x = WorldParam(request, "min_x"), min_y = WorldParam(request, "min_y"),
					max_x = WorldParam(request, "max_x"), max_y = WorldParam(request, "max_y"),
					player_infos = PLAYER_NAMES.Where(p => p.Key != PLAYER_ID).ToDictionary(p => p.Key.ToString(), p => (object)new {
						city_name = CityName(p.Key), player_name = p.Value, might = PLAYER_MIGHT[p.Key], arena_title = "" }).Concat(new[] { me })
						.ToDictionary(p => p.Key, p => p.Value),
					alliance_infos = AllianceNames(),
					alliance_base_infos = AllianceBaseInfos(WorldParam(request, "min_x"), WorldParam(request, "min_y"), WorldParam(request, "max_x"), WorldParam(request, "max_y")),
				}
			});
		}

		// The player's bookmarks: his city and wild as presets, and the ones he saved.
		object BookmarkSet()
		{
			return new {
				last_updated = Now(),
				presets = new {
					cities = new[] { new { id = 1, name = "Capital", x = City.Place[0], y = City.Place[1], type = "City", level = 1 } },
					defenders = BattlePlayers(true),
					wilds = OwnWilds(),
					attackers = BattlePlayers(false),
				},
				customs = m_Bookmarks,
				completed_quests = new string[0],
			};
		}

		// The other players the player's battles name (the raid on his city, then his reports'),
		// once each, at their cities: those he attacked (attacking) or those that attacked him.
		List<object> BattlePlayers(bool attacking)
		{
			List<Dictionary<string, object>> mails = new List<Dictionary<string, object>> { RaidMail() };
			lock (City.Lock) mails.AddRange(m_Reports.Where(r => (string)r["message_type"] == "BattleReport"));
			HashSet<int> named = new HashSet<int> { 0, PLAYER_ID };
			List<object> players = new List<object>();
			foreach (Dictionary<string, object> mail in mails) {
				JObject battle = JObject.Parse((string)mail["message_detail"]);
				JToken me = battle[attacking ? "attacker" : "defender"], other = battle[attacking ? "defender" : "attacker"];
				if ((int)me["player_id"] != PLAYER_ID || !named.Add((int)other["player_id"])) continue;
				players.Add(new { id = (int)other["player_id"], name = (string)other["name"], x = (int)other["location"]["x"], y = (int)other["location"]["y"], type = "City", level = (int)other["player_level"] });
			}
			return players;
		}

		// The capital's wilds as preset bookmarks and the player's wilds (the client names them by
		// their type), each by its id, as the map's tiles name it.
		List<object> OwnWilds()
		{
			lock (City.Lock)
				return City.Wilds.Select(w => {
					int type, level;
					LandAt(w[0], w[1], out type, out level);
					return (object)new { id = WildId(w[0], w[1]), name = TILE_TYPES[type], x = w[0], y = w[1], type = TILE_TYPES[type], level = level };
				}).ToList();
		}

		Reply Bookmarks(Request request)
		{
			lock (m_WorldLock) {
				if (request.Method == "POST") {
					Dictionary<string, object> bookmark = new Dictionary<string, object> { { "id", m_NextBookmarkId++ } };
					FillBookmark(bookmark, request);
					m_Bookmarks.Add(bookmark);
				}
				return Reply.Json(new { result = BookmarkSet() });
			}
		}

		// PUT and DELETE of bookmarks/{id}.json.
		Reply Bookmark(Request request)
		{
			long id;
			if (!long.TryParse(request.Path.Substring("api/bookmarks/".Length).Replace(".json", string.Empty), out id))
				return Reply.Error(404, "no such bookmark");
			lock (m_WorldLock) {
				Dictionary<string, object> bookmark = m_Bookmarks.Find(b => (long)b["id"] == id);
				if (bookmark == null)
					return Reply.Error(404, "no such bookmark");
				if (request.Method == "DELETE")
					m_Bookmarks.Remove(bookmark);
				else
					FillBookmark(bookmark, request);
				return Reply.Json(new { result = BookmarkSet() });
			}
		}

		// A bookmark's place, name, comment and tags, and the type and level of its tile (a player's
		// city is "Player").
		void FillBookmark(Dictionary<string, object> bookmark, Request request)
		{
			int x = WorldParam(request, "bookmark[x]"), y = WorldParam(request, "bookmark[y]");
			int type, level, player, alliance;
			TileAt(Wrap(x), Wrap(y), out type, out level, out player, out alliance);
			bookmark["x"] = x;
			bookmark["y"] = y;
			bookmark["type"] = type == TILE_CITY ? "Player" : TILE_TYPES[type];
			bookmark["level"] = level;
			bookmark["name"] = request.Param("bookmark[name]") ?? string.Empty;
			bookmark["comment"] = request.Param("bookmark[comment]") ?? string.Empty;
			bookmark["tag_pigeon"] = request.Param("bookmark[tag_pigeon]") == "True";
			bookmark["tag_sword"] = request.Param("bookmark[tag_sword]") == "True";
			bookmark["tag_star"] = request.Param("bookmark[tag_star]") == "True";
		}

		// A wild's drops come back ten minutes after it was last beaten.
		Reply WildCooldown(Request request)
		{
			return Reply.Json(new { expired = Now() + 600 });
		}

		// A march from the capital: the troops and the resources it carries leave the city's own,
		// and the reply carries its job, marches, troops and resources; a transport or reinforcement
		// answering a help request counts toward it, and the reply carries the request.
		Reply CreateMarch(Request request)
		{
			Dictionary<string, int> units = JsonConvert.DeserializeObject<Dictionary<string, int>>(request.Param("march[units]") ?? "{}");
			Dictionary<string, long> resources = JsonConvert.DeserializeObject<Dictionary<string, long>>(request.Param("march[resources]") ?? "{}");
			if (units.Count == 0)
				return Reply.Error(422, "no troops");
			int x = WorldParam(request, "march[x]"), y = WorldParam(request, "march[y]");
			// A place off the map is none (as the warp's), refused before anything is taken.
			if (!OnMap(x, y)) return Refused("no such tile");
			// A campaign march attacks or spies on a stage of the campaign (march[instance_id]), the player's.
			int stage = request.Param("march[type]") == ATTACK_CAMPAIGN || request.Param("march[type]") == SPY_CAMPAIGN ? WorldParam(request, "march[instance_id]") : 0;
			if (stage != 0 && stage != CampaignStage()) return Reply.Error(422, "not the player's stage");
			if (request.Param("march[type]") == ATTACK_WILD_BOSS) {
				int left;
				lock (m_WorldLock) {
					if (x != FIELD_BOSS_X || y != FIELD_BOSS_Y) return Reply.Error(422, "no field boss there");
					if (m_FieldBossAttacks == 0) return Reply.Error(422, "no attacks left");
					left = --m_FieldBossAttacks;
				}
				TellPlayer("wild_boss_attack_times", new { times = left, max_times = FIELD_BOSS_ATTACKS, timestamp = Now() });
			}
			// An attack on the city of a fellow member of the player's alliance reinforces it.
			int owner = CityOwner(x, y);
			bool reinforces;
			lock (m_AllianceLock) reinforces = request.Param("march[type]") == ATTACK_MARCH && owner != PLAYER_ID && InAlliance && AllianceOf(owner) == m_PlayerAlliance;
			Dictionary<string, object> city;
			lock (City.Lock) {
				City.Settle();
				foreach (KeyValuePair<string, int> unit in units) {
					int had;
					City.Units.TryGetValue(unit.Key, out had);
					if (unit.Value < 1 || unit.Value > had) return Reply.Error(422, "not so many troops");
				}
				string shortOf = City.Pay(resources);
				if (shortOf != null) return Reply.Error(422, shortOf);
				foreach (KeyValuePair<string, int> unit in units) City.Units[unit.Key] -= unit.Value;
				Dictionary<string, object> march = new Dictionary<string, object> {
					{ "id", City.NextId++ }, { "player_id", PLAYER_ID }, { "city_id", CAPITAL_ID }, { "general_id", WorldParam(request, "march[general_id]") },
					{ "x", x }, { "y", y }, { "start_x", City.Place[0] }, { "start_y", City.Place[1] },
					{ "march_type", request.Param("march[type]") }, { "new_march_type", reinforces ? 1 : 0 }, { "status", "marching" }, { "units", units }, { "resources", resources },
				};
				if (stage != 0) march["instance_id"] = stage;
				City.Marches.Add(march);
				Dictionary<string, object> job = MarchJob(march);
				city = City.Json();
				city["job"] = job;
			}
			Dictionary<string, object> helped = null;
			lock (m_AllianceLock) {
				Dictionary<string, object> asked = m_Requests.Find(r => r["id"].ToString() == request.Param("march[alliance_request_id]"));
				string what = asked == null ? null : (string)asked["sub_type"];
				if (asked != null && (resources.ContainsKey(what) || units.ContainsKey(what))) {
					asked["donated_quantity"] = (int)asked["donated_quantity"] + (int)(resources.ContainsKey(what) ? resources[what] : units[what]);
					helped = new Dictionary<string, object>(asked);
				}
			}
			return Reply.Json(new {
				result = new {
					job = city["job"], jobs = city["jobs"], marches = city["marches"], units = city["units"],
					resources = city["resources"], resource_rates = city["resource_rates"], boosts = city["boosts"], alliance_request = helped,
				}
			});
		}

		// A march where it arrives: an attack takes a wild no one holds, which it holds while the
		// capital holds fewer than MAX_WILDS (and reinforces a wild of the player's), its report in
		// the player's mail with what the wild dropped; a reinforcement stays in the fellow member's
		// city it reaches (encamped) until recalled; an attack on another player's city fights his
		// troops there (CityBattle); a transport gives what it carries to the
		// player whose city it reaches; a spy march reports what it saw there; a campaign march
		// fights its stage (PlayerRoutes.cs), and falls there or turns home, a campaign spy march
		// reports the stage's troops and turns home. Any other march, and any that holds nothing,
		// turns home. A wild taken is told to the map (TellTile).
		void MarchArrives(Dictionary<string, object> march)
		{
			if (march.ContainsKey("instance_id") && (string)march["march_type"] == SPY_CAMPAIGN) CampaignSpyReport(march);
			else if (march.ContainsKey("instance_id") && !CampaignBattle(march)) {
				City.Marches.Remove(march);
				return;
			}
			int x = (int)march["x"], y = (int)march["y"], owner = CityOwner(x, y);
			bool own = City.Wilds.Exists(w => w[0] == x && w[1] == y);
			int type, level;
			LandAt(x, y, out type, out level);
			if ((string)march["march_type"] == SPY_MARCH) SpyReport(march, x, y, owner != 0 ? owner : own ? PLAYER_ID : 0, type, level);
			if ((string)march["march_type"] == ATTACK_MARCH && owner == 0 && !(x == FIELD_BOSS_X && y == FIELD_BOSS_Y)) {
				if (!own) WildBattle(march, x, y, type, level);
				if (own || City.Wilds.Count < MAX_WILDS) {
					if (!own) {
						City.Wilds.Add(new[] { x, y });
						TellTile(x, y);
					}
					march["status"] = "encamped";
					return;
				}
			}
			if ((int)march["new_march_type"] == 1) {
				march["status"] = "encamped";
				return;
			}
			if ((string)march["march_type"] == ATTACK_MARCH && owner != 0 && owner != PLAYER_ID && !CityBattle(march, owner)) {
				City.Marches.Remove(march);
				return;
			}
			if ((string)march["march_type"] == TRANSPORT_MARCH && owner != 0 && owner != PLAYER_ID) {
				if (!Delivered.ContainsKey(owner)) Delivered[owner] = new Dictionary<string, long>();
				foreach (KeyValuePair<string, long> resource in (Dictionary<string, long>)march["resources"]) {
					long had;
					Delivered[owner].TryGetValue(resource.Key, out had);
					Delivered[owner][resource.Key] = had + resource.Value;
				}
				march["resources"] = new Dictionary<string, long>();
			}
			march["status"] = "retreating";
			MarchJob(march);
		}

		// The job of a march's way to its target or home (the caller holds City.Lock): a minute a
		// tile, a campaign march's stage CAMPAIGN_MARCH_SECONDS away.
		Dictionary<string, object> MarchJob(Dictionary<string, object> march)
		{
			int seconds = march.ContainsKey("instance_id") ? CAMPAIGN_MARCH_SECONDS : MarchSeconds((int)march["x"], (int)march["y"]);
			return City.AddJob("march", seconds, new Dictionary<string, object> { { "march_id", march["id"] } });
		}

		// The player's side of a battle his march fought from the capital: each troop type's
		// [count, survivors (of the type and count), wounded]; the march's general (as the general
		// list holds him), his assistants' slot and the assistants in it.
		Dictionary<string, object> PlayerSide(Dictionary<string, object> march, Func<string, int, int> survivors)
		{
			Dictionary<string, int> units = (Dictionary<string, int>)march["units"];
			Dictionary<string, object> side = new Dictionary<string, object> { { "player_id", PLAYER_ID }, { "name", City.PlayerName }, { "player_level", City.Level },
				{ "location", new Dictionary<string, object> { { "x", City.Place[0] }, { "y", City.Place[1] }, { "name", City.Name } } },
				{ "units", units.ToDictionary(u => u.Key, u => new[] { u.Value, survivors(u.Key, u.Value), 0 }) } };
			int general = march.ContainsKey("general_id") ? (int)march["general_id"] : 0;
			List<List<int>> led = ((IEnumerable<List<List<int>>>)City.Generals()).FirstOrDefault(g => g[0][0] == general);
			if (led != null) {
				List<int> slot = ((IEnumerable<Dictionary<string, object>>)City.GeneralSlots()).Where(g => (int)g["id"] == general).Select(g => (List<int>)g["slot"]).FirstOrDefault() ?? new List<int>();
				side["new_general"] = led;
				side["g_slot"] = slot;
				side["assistant_general"] = ((IEnumerable<List<List<int>>>)City.Generals()).Where(g => slot.Contains(g[0][0])).ToList();
			}
			return side;
		}

		const string ATTACK_MARCH = "AttackMarch", TRANSPORT_MARCH = "TransportMarch", SPY_MARCH = "SpyMarch";
		// The resources the player's transports gave the realm's other players, by player (under the
		// city's lock).
		public readonly Dictionary<int, Dictionary<string, long>> Delivered = new Dictionary<int, Dictionary<string, long>>();
		// What the wild land of each type drops to the attack that beats its keepers, one of each
		// item: its type's first item from level 1, the second from level 5, the third from level 8
		// (WILD_DROP_LEVELS). Bog and Plain, which the map offers no attack on, drop nothing. No
		// chest: the report takes drops that end with one for the campaign's armour chest.
		static readonly int[] WILD_DROP_LEVELS = { 1, 5, 8 };
		static readonly Dictionary<string, string[]> WILD_DROPS = new Dictionary<string, string[]> {
			{ "Grassland", new[] { FOOD_ITEM, SPEEDUP_ITEM, SPEEDUP_5M } },
			{ "Lake", new[] { SPEEDUP_ITEM, FOOD_ITEM, SPEEDUP_5M } },
			{ "Forest", new[] { SPEEDUP_5M, FOOD_BOOST, WOOD_BOOST } },
			{ "Mountain", new[] { FOOD_BOOST, SPEEDUP_5M, SPEEDUP_ITEM } },
			{ "Hill", new[] { FOOD_ITEM, FOOD_BOOST, SPEEDUP_5M } },
		};

		// The items a wild of this type and level drops.
		static string[] WildDrops(string type, int level)
		{
			string[] items;
			return WILD_DROPS.TryGetValue(type, out items) ? items.Where((item, i) => level >= WILD_DROP_LEVELS[i]).ToArray() : new string[0];
		}

		// An attack beats the wild's keepers, losing none: the wild's drops (by its type and level)
		// are the player's, and the battle's report is in his mail.
		void WildBattle(Dictionary<string, object> march, int x, int y, int type, int level)
		{
			Dictionary<string, int> drops = WildDrops(TILE_TYPES[type], level).ToDictionary(item => item, item => 1);
			lock (m_CommerceLock)
				foreach (KeyValuePair<string, int> drop in drops) Add(PlayerItems, drop.Key, drop.Value);
			Dictionary<string, object> wild = new Dictionary<string, object> { { "x", x }, { "y", y }, { "terrain", TILE_TYPES[type] }, { "level", level }, { "name", TILE_TYPES[type] } };
			AddReport(TILE_TYPES[type], new Dictionary<string, object> {
				{ "winner", "attacker" }, { "dropped_items", drops },
				{ "attacker", PlayerSide(march, (troop, count) => count) },
				{ "defender", new Dictionary<string, object> { { "player_id", 0 }, { "name", TILE_TYPES[type] }, { "player_level", level }, { "location", wild },
					{ "units", new Dictionary<string, int[]>() } } },
			});
		}

		// The troops each of the realm's other players keeps in his city (under the city's lock).
		public readonly Dictionary<int, Dictionary<string, int>> CityTroops = PLAYER_NAMES.Keys.Where(id => id != PLAYER_ID)
			.ToDictionary(id => id, id => new Dictionary<string, int> { { "Conscript", CITY_GUARDS } });
		public const int CITY_GUARDS = 20;

		// An attack fights the troops of the player whose city it reaches (Battle), its report in
		// the mail; the march comes home with its survivors (true), or falls there.
		bool CityBattle(Dictionary<string, object> march, int owner)
		{
			Dictionary<string, int[]> attacking, defending;
			bool won = Battle(new Dictionary<string, int>((Dictionary<string, int>)march["units"]), CityTroops[owner], out attacking, out defending);
			AddReport(PLAYER_NAMES[owner], new Dictionary<string, object> {
				{ "winner", won ? "attacker" : "defender" },
				{ "attacker", PlayerSide(march, (troop, count) => attacking[troop][1]) },
				{ "defender", CitySide(owner, defending) },
			});
			march["units"] = attacking.Where(u => u.Value[1] > 0).ToDictionary(u => u.Key, u => u.Value[1]);
			return won;
		}

		// A battle of two forces (their troops by type): the larger wins, the attacker only when he
		// outnumbers the defender; the loser loses all his troops, the winner half as many as the
		// loser had. Each force is left with its survivors; each side's troops as a report reads them
		// ([count, survivors, wounded]); true when the attacker won.
		static bool Battle(Dictionary<string, int> attackers, Dictionary<string, int> defenders, out Dictionary<string, int[]> attacking, out Dictionary<string, int[]> defending)
		{
			int a = attackers.Values.Sum(), d = defenders.Values.Sum();
			attacking = Losses(attackers, a > d ? d / 2 : a);
			defending = Losses(defenders, a > d ? d : a / 2);
			return a > d;
		}

		// Takes the dead from the troops, type by type.
		static Dictionary<string, int[]> Losses(Dictionary<string, int> units, int dead)
		{
			Dictionary<string, int[]> losses = new Dictionary<string, int[]>();
			foreach (string type in units.Keys.ToArray()) {
				int lost = Math.Min(dead, units[type]);
				losses[type] = new[] { units[type], units[type] - lost, 0 };
				units[type] -= lost;
				dead -= lost;
			}
			return losses;
		}

		// Spies see the tile they reach, and report it in the player's mail: its holder (a city's
		// player, the player on his own wild, or none: the wild by its type and level), the troops
		// of the player's marches that stand there and those another player keeps in his city, and
		// what his transports gave its holder.
		void SpyReport(Dictionary<string, object> march, int x, int y, int holder, int type, int level)
		{
			string name = holder == PLAYER_ID ? City.PlayerName : holder != 0 ? PLAYER_NAMES[holder] : TILE_TYPES[type];
			Dictionary<string, int> troops = CityTroops.ContainsKey(holder) ? new Dictionary<string, int>(CityTroops[holder]) : new Dictionary<string, int>();
			foreach (Dictionary<string, object> there in City.Marches.Where(m => (int)m["x"] == x && (int)m["y"] == y && (string)m["status"] == "encamped"))
				foreach (KeyValuePair<string, int> unit in (Dictionary<string, int>)there["units"]) AddTo(troops, unit.Key, unit.Value);
			Dictionary<string, long> resources;
			if (!Delivered.TryGetValue(holder, out resources)) resources = new Dictionary<string, long>();
			Dictionary<string, object> tile = new Dictionary<string, object> { { "x", x }, { "y", y }, { "terrain", TILE_TYPES[type] }, { "level", level }, { "name", name } };
			AddReport(name, new Dictionary<string, object> {
				{ "winner", "attacker" }, { "attacker", PlayerSide(march, (troop, count) => count) },
				{ "defender", new Dictionary<string, object> { { "player_id", holder }, { "name", name }, { "player_level", holder == 0 ? level : holder == PLAYER_ID ? City.Level : 5 },
					{ "location", tile }, { "units", new Dictionary<string, int[]>() } } },
				{ "intel", new Dictionary<string, object> { { "defenders", troops }, { "resources", new Dictionary<string, long>(resources) } } },
			}, "SpyReport");
		}

		// The tile at (x, y) changed hands: the players on the socket are told as the map reads an
		// area (MapSimple's bytes, a "map_simple" message).
		void TellTile(int x, int y)
		{
			string tiles = MapBytes(x, y, x + 1, y + 1);
			foreach (SocketSession session in Sessions)
				if (session.Logined)
					try { session.SendJson("map_simple", new { min_x = x, min_y = y, max_x = x + 1, max_y = y + 1, map_simple = tiles }); } catch (Exception) { }
		}

		// The warp device, sold on the shop's general tab, moves the capital to a free plain or bog
		// tile (x, y): a held one used (DELETE player_items/ChartedWarpDevice.json), or one bought
		// and used at once (player_items/buy_and_use.json, CommerceRoutes.cs).
		public const string WARP_DEVICE = "ChartedWarpDevice";
		public const int WARP_PRICE = 40;

		void AddWarpDevice(ItemsManifestDiff diff)
		{
			diff.store.Add(new ManifestItem { name = WARP_DEVICE, icon = WARP_DEVICE, type = "Items::Types::WarpDevice", price = WARP_PRICE, sale_price = WARP_PRICE,
				player_level = 1, buyable = true, usable = true, visible = true });
			diff.sorted_items.Find(o => o.order_type == "general").order_list.Add(WARP_DEVICE);
		}

		// Whether (x, y) is a tile of the map.
		static bool OnMap(int x, int y)
		{
			return x >= 0 && y >= 0 && x < MAP_SIZE && y < MAP_SIZE;
		}

		// Why the capital can't go to (x, y), or null: a tile that is no plain or bog, or one held
		// (a city, the player's wild, the alliance base).
		string WarpRefusal(int x, int y)
		{
			if (!OnMap(x, y)) return "no such tile";
			int type, level, player, alliance;
			TileAt(x, y, out type, out level, out player, out alliance);
			bool based;
			lock (m_AllianceLock) based = m_BaseAlliance != 0 && m_BaseX == x && m_BaseY == y;
			if (player != 0 || type == TILE_CITY || based) return "the tile is not free";
			return TILE_TYPES[type] == "Plain" || TILE_TYPES[type] == "Bog" ? null : "a city stands only on a plain or a bog";
		}

		// The warp: the tile checked before the item is bought or taken; the capital moves there,
		// its marches set out from and come home to it, and the map is told of both tiles.
		Reply Warp(Request request, bool buy)
		{
			int x = WorldParam(request, "x", -1), y = WorldParam(request, "y", -1);
			string refusal = WarpRefusal(x, y);
			if (refusal != null) return Refused(refusal);
			lock (m_CommerceLock)
				if (buy && !Buy(WARP_DEVICE, 1, out refusal) || TakeItems(WARP_DEVICE, 1) == null) return Refused(refusal ?? "not enough items");
			int[] from;
			lock (City.Lock) {
				from = City.Place;
				City.Place = new[] { x, y };
				foreach (Dictionary<string, object> march in City.Marches) {
					march["start_x"] = x;
					march["start_y"] = y;
				}
			}
			TellTile(from[0], from[1]);
			TellTile(x, y);
			return UsedItemReply();
		}

		// A minute a tile of distance from the capital.
		int MarchSeconds(int x, int y)
		{
			double dx = Math.Abs(x - City.Place[0]), dy = Math.Abs(y - City.Place[1]);
			return 60 + (int)(Math.Sqrt(dx * dx + dy * dy) * 60);
		}

		// One duration per marchesN of the request (marchesN[x], marchesN[y]).
		Reply MarchDurations(Request request)
		{
			List<string> durations = new List<string>();
			for (int n = 1; request.Param("marches" + n + "[x]") != null; n++)
				durations.Add(MarchSeconds(WorldParam(request, "marches" + n + "[x]"), WorldParam(request, "marches" + n + "[y]")).ToString());
			return Reply.Json(new { status = true, result = new { durations = durations } });
		}

		// The realm's AvA event (the client's ava_cb), its rewards for each tier (by the season's
		// rank, by the round's score) and the AvA shop's items.
		const int AVA_EVENT = 1;
		static readonly int[] AVA_TIERS = { 0, 1, 2 };
		const string AVA_SPEEDUP = "SpeedUp15m_AvA", AVA_BOOST = "AttackBoost_AvA", AVA_GENERAL = "GeneralExp_AvA";
		// The AvA warp device (sold on the AvA shop's general tab) moves the player's camp (AvAWarp).
		public const string AVA_WARP = "AvaChartedWarpDevice";
		public const int AVA_WARP_PRICE = 20;

		// The march speed-up: a new realm's speed-up dialog of a march offers only speed-ups by
		// percent (feature MARCH_SPEED_UP); this one, sold there, takes half of what is left of a march.
		public const string MARCH_SPEEDUP = "MarchSpeedUp50";
		public const int MARCH_SPEEDUP_PERCENT = 50, MARCH_SPEEDUP_PRICE = 10;

		void AddMarchSpeedUp(ItemsManifestDiff diff)
		{
			bool sold = OnNewRealm();
			diff.store.Add(new ManifestItem { name = MARCH_SPEEDUP, icon = MARCH_SPEEDUP, type = "Items::Types::SpeedUp", price = MARCH_SPEEDUP_PRICE, player_level = 1,
				buyable = sold, usable = true, visible = sold, ext_args = new ItemArgs { target = "all", value = MARCH_SPEEDUP_PERCENT, value_type = "by_percent" } });
			if (sold) diff.sorted_items.Find(o => o.order_type == "speedup").order_list.Add(MARCH_SPEEDUP);
		}

		static void AddAvAItems(ItemsManifestDiff diff)
		{
			foreach (string[] item in new[] { new[] { AVA_SPEEDUP, "speedup_AvA", "Items::Types::AvaSpeedUp", "30" },
					new[] { AVA_BOOST, "boost_AvA", "Items::Types::Boost", "50" }, new[] { AVA_GENERAL, "general_AvA", "Items::Types::General", "40" },
					new[] { AVA_WARP, "general_AvA", "Items::Types::WarpDevice", AVA_WARP_PRICE.ToString() } }) {
				diff.store.Add(new ManifestItem { name = item[0], icon = item[0].ToLower(), type = item[2], price = int.Parse(item[3]), player_level = 1, buyable = true, usable = true, visible = true,
					ext_args = item[0] == AVA_SPEEDUP ? new ItemArgs { target = "avamarch", value = 900, value_type = "by_time" } : null });
				diff.sorted_items.Find(o => o.order_type == item[1]).order_list.Add(item[0]);
			}
		}

		// The field boss event: in its round, one boss on the map, which the player may attack
		// FIELD_BOSS_ATTACKS times; his game socket is told the attacks left after each.
		public const int FIELD_BOSS_ATTACKS = 3;
		const string ATTACK_WILD_BOSS = "AttackWildBossMarch";
		const string ATTACK_CAMPAIGN = "AttackCampaignMarch", SPY_CAMPAIGN = "SpyCampaignMarch";
		int m_FieldBossAttacks = FIELD_BOSS_ATTACKS;

		Reply FieldBossInfo(Request request)
		{
			int attacks;
			lock (m_WorldLock) attacks = m_FieldBossAttacks;
			return Reply.Json(new {
				status = true,
				result = new {
					name = "snowman", picture = "WildBossSnowman", times = attacks, max_times = FIELD_BOSS_ATTACKS,
					roundtime = "00:00", lasttime = 3600, colddowntime = 0,
					map = new Dictionary<string, int[]> { { FIELD_BOSS_X.ToString(), new[] { FIELD_BOSS_Y } } },
					items = new[] { CHEST_ITEM, FOOD_ITEM }, begin_at = Now() - 60, end_at = Now() + 3600, in_round = true,
				}
			});
		}

		Reply FieldBoss(Request request)
		{
			if (WorldParam(request, "x") != FIELD_BOSS_X || WorldParam(request, "y") != FIELD_BOSS_Y)
				return Reply.Json(new { status = false });
			return Reply.Json(new { status = true, result = new { cd = 0, troops = new Dictionary<string, int> { { "Conscript", 300 } } } });
		}

		// The world boss event: one boss of BossLevel with BossLife left, fought for an hour by the
		// player and a rival, who has worn it down to its last life. The player sends one march at a time (socket
		// feature 14); it hits when its job ends, ATTACK_TIME later, for TROOP_DAMAGE a troop raised
		// by his bought buff, and its troops come home but a tenth, who fall; the next march waits out
		// ATTACK_COOL_DOWN from the last one's start. A march may be sped up by SPEED_UP_SECONDS
		// up to MAX_SPEED_UP_TIME in all, or finished for INSTANT_FINISH_COST rubies (the capital's).
		public const int FC_WORLD_BOSS = 14;
		public const int BOSS_ENTER = 0, BOSS_ATTACK = 2, BOSS_SPEED_UP = 4, BOSS_INSTANT_FINISH = 6;
		public const int BOSS_MY_REWARD = 8, BOSS_SYNC_REWARD = 10, BOSS_FINISHED = 12, BOSS_UPDATED = 14;
		public const int RUST_JOB_COMPLETED = 0;
		const int ATTACK_OK = 0, ATTACK_TOO_MANY_TROOP = 1, ATTACK_TOO_MANY_MARCH = 2, ATTACK_COLD_DOWN = 5, ATTACK_BOSS_DIED = 6, ATTACK_BOSS_END = 7;
		const int SPEED_UP_MAX = 1, SPEED_UP_NO_JOB = 3, INSTANT_FINISH_NOT_ENOUGH_RUBY = 1, INSTANT_FINISH_NO_JOB = 2;
		public const int ATTACK_TIME = 120, ATTACK_COOL_DOWN = 10, SPEED_UP_SECONDS = 5, MAX_SPEED_UP_TIME = 30;
		public const int INSTANT_FINISH_COST = 20, BUFF_COST = 50, BUFF_STEP = 5, MAX_BUFF = 20, TROOP_DAMAGE = 10;
		// Damage that earns the damage chest; ranks 1 to 3 earn the rank chest.
		public const long DAMAGE_REWARD_LIMIT = 1000;
		const string RIVAL = "Champion";
		const long RIVAL_DAMAGE = 59000;

		public int BossLevel = 3;
		public long BossLife = 1000;
		long m_BossEndAt = Now() + 3600;
		int m_BossBuff;
		long m_BossDamage;
		long m_BossCoolUntil;
		bool m_BossDead, m_BossLastHit;
		long m_NextBossMarchId = 1;
		WbMarch m_BossMarch;
		SocketSession m_BossSession;
		Timer m_BossTimer;
		readonly List<WbLog> m_BossLogs = new List<WbLog>();

		object BossConfig()
		{
			return new {
				old_realm_display_level = 25, new_realm_display_level = 25, new_realm_enter_level = 30, old_realm_enter_level = 30,
				attack_buff_cost = BUFF_COST, instant_finish_cost = INSTANT_FINISH_COST, attack_colddown_time = ATTACK_COOL_DOWN,
				attack_time = ATTACK_TIME, max_speedup_time = MAX_SPEED_UP_TIME, begin_time = "20:00", max_attack_buff = MAX_BUFF,
			};
		}

		// The player's rank: 0 before he has hit, else after the rival if he has done less.
		long BossRank()
		{
			return m_BossDamage == 0 ? 0 : m_BossDamage > RIVAL_DAMAGE ? 1 : 2;
		}

		List<WbRank> BossBoard()
		{
			List<WbRank> board = new List<WbRank> { new WbRank { player_name = RIVAL, damage = RIVAL_DAMAGE } };
			if (m_BossDamage > 0)
				board.Insert(m_BossDamage > RIVAL_DAMAGE ? 0 : 1, new WbRank { player_name = "Player", damage = m_BossDamage });
			for (int i = 0; i < board.Count; i++) board[i].rank = i + 1;
			return board;
		}

		// The chests the player has earned at this level.
		List<string> BossRewardNames()
		{
			List<string> names = new List<string>();
			if (m_BossDamage > 0) names.Add("participate");
			if (BossRank() >= 1 && BossRank() <= 3) names.Add("rank");
			if (m_BossDamage >= DAMAGE_REWARD_LIMIT) names.Add("damage");
			return names;
		}

		Reply WorldBossInfo(Request request)
		{
			lock (m_WorldLock) {
				Dictionary<string, int> chest = new Dictionary<string, int> { { "SpeedUp5m", 1 } };
				return Reply.Json(new {
					status = true, error_msg = "",
					result = new {
						state = m_BossDead || Now() > m_BossEndAt ? "wait" : "attack", level = BossLevel, attack_buff = m_BossBuff,
						rank_list = BossBoard().ConvertAll(r => new { rank = r.rank, name = r.player_name, damage = r.damage }),
						self_rank_info = new { rank = BossRank(), name = "Player", damage = m_BossDamage },
						self_reward_info = new { reward_names = BossRewardNames(), receive_rewards = false },
						rewards = new {
							last_hit = chest, rank = new[] { new { start = 1, end = 3, rewards = chest } },
							damage = new { limit = DAMAGE_REWARD_LIMIT, rewards = chest }, participate = new { limit = 1, rewards = chest },
						},
						config = BossConfig(), end_at = m_BossEndAt, is_dead = m_BossDead, tpl_id = 1, world_boss_realm_id = REALM_ID,
					}
				});
			}
		}

		// A bought buff raises the player's damage by BUFF_STEP percent, up to MAX_BUFF; the first
		// one is free.
		Reply BuyBossBuff(Request request)
		{
			lock (m_WorldLock) lock (City.Lock) {
				int cost = m_BossBuff == 0 ? 0 : BUFF_COST;
				string refusal = m_BossBuff >= MAX_BUFF ? "worldboss.buff_max" : City.Rubies < cost ? "not enough rubies" : null;
				if (refusal != null)
					return Reply.Json(new { status = false, error_msg = refusal });
				City.Rubies -= cost;
				m_BossBuff = Math.Min(MAX_BUFF, m_BossBuff + BUFF_STEP);
				return Reply.Json(new { status = true, result = new { random_buff = BUFF_STEP, final_buff = m_BossBuff, rubies = City.Rubies } });
			}
		}

		void EnterBoss(SocketSession session, ProtobufFrame frame)
		{
			WbEnterReply reply = new WbEnterReply();
			lock (m_WorldLock) {
				reply.max_world_boss_life = 20000L * BossLevel;
				reply.cur_world_boss_life = BossLife;
				reply.my_rank = new WbMyRank { rank = BossRank(), damage = m_BossDamage };
				reply.march = m_BossMarch;
				reply.leaderboard.AddRange(BossBoard());
				reply.attack_logs.AddRange(m_BossLogs);
			}
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
		}

		void AttackBoss(SocketSession session, ProtobufFrame frame)
		{
			WbAttackRequest attack = Serializer.Deserialize<WbAttackRequest>(new MemoryStream(frame.Payload));
			WbAttackReply reply = new WbAttackReply();
			long now = Now();
			lock (m_WorldLock) lock (City.Lock) {
				if (now > m_BossEndAt) reply.res_code = ATTACK_BOSS_END;
				else if (m_BossDead) reply.res_code = ATTACK_BOSS_DIED;
				else if (m_BossMarch != null) reply.res_code = ATTACK_TOO_MANY_MARCH;
				else if (now < m_BossCoolUntil) reply.res_code = ATTACK_COLD_DOWN;
				else if (attack.troops.Exists(t => t.qty <= 0 || !City.Units.ContainsKey(t.troop) || City.Units[t.troop] < t.qty)) reply.res_code = ATTACK_TOO_MANY_TROOP;
				if (reply.res_code == ATTACK_OK) {
					foreach (TroopCount troop in attack.troops) {
						City.Units[troop.troop] -= (int)troop.qty;
						reply.city_troops.Add(new TroopCount { troop = troop.troop, qty = City.Units[troop.troop] });
					}
					long marchId = m_NextBossMarchId++;
					m_BossMarch = new WbMarch {
						id = marchId, player_id = PLAYER_ID, general_id = attack.general_id, start_x = City.Place[0], start_y = City.Place[1],
						dragon_type = attack.dragon_id, troops = attack.troops,
						job = new WbJob { id = marchId, run_at = now + ATTACK_TIME, duration = ATTACK_TIME, world_boss_job = new WbBossJob { march_id = marchId } },
					};
					m_BossCoolUntil = now + ATTACK_COOL_DOWN;
					m_BossSession = session;
					reply.march = m_BossMarch;
					ScheduleBossMarch();
				}
			}
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
		}

		// Wakes when the march's job is done (the client counts it done a second after run_at).
		void ScheduleBossMarch()
		{
			if (m_BossTimer == null) m_BossTimer = new Timer(_ => BossMarchArrived());
			m_BossTimer.Change(Math.Max(0, (m_BossMarch.job.run_at + 1 - Now()) * 1000), Timeout.Infinite);
		}

		void SpeedUpBossMarch(SocketSession session, ProtobufFrame frame)
		{
			WbSpeedUpReply reply = new WbSpeedUpReply();
			lock (m_WorldLock) {
				if (m_BossMarch == null) reply.res_code = SPEED_UP_NO_JOB;
				else if (m_BossMarch.job.world_boss_job.speed_up_times >= MAX_SPEED_UP_TIME / SPEED_UP_SECONDS) reply.res_code = SPEED_UP_MAX;
				else {
					WbJob job = m_BossMarch.job;
					job.run_at -= SPEED_UP_SECONDS;
					job.world_boss_job.speed_up_times++;
					job.world_boss_job.last_speed_up_at = Now();
					reply.job = job;
					ScheduleBossMarch();
				}
			}
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
		}

		void FinishBossMarch(SocketSession session, ProtobufFrame frame)
		{
			WbFinishReply reply = new WbFinishReply();
			lock (m_WorldLock) lock (City.Lock) {
				if (m_BossMarch == null) reply.res_code = INSTANT_FINISH_NO_JOB;
				else if (City.Rubies < INSTANT_FINISH_COST) reply.res_code = INSTANT_FINISH_NOT_ENOUGH_RUBY;
				else {
					City.Rubies -= INSTANT_FINISH_COST;
					m_BossMarch.job.run_at = Now() - 1;
					reply.job = m_BossMarch.job;
				}
				reply.ruby = City.Rubies;
			}
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
			if (reply.res_code == 0) BossMarchArrived();
		}

		// The march hits: the boss loses its damage, the troops come home, and the client is told
		// the job is done (feature 12), the boss's life (14) and, when it dies, the end of the fight.
		public const string WORLD_BOSS_NAME = "World Boss";

		void BossMarchArrived()
		{
			WbJobCompleted completed;
			WbUpdated updated;
			WbFinished finished = null;
			SocketSession session;
			lock (m_WorldLock) lock (City.Lock) {
				WbMarch march = m_BossMarch;
				if (march == null || march.job.run_at + 1 > Now()) return;
				long troops = 0;
				foreach (TroopCount troop in march.troops) troops += troop.qty;
				long damage = Math.Min(BossLife, troops * TROOP_DAMAGE * (100 + m_BossBuff) / 100), rankBefore = BossRank();
				BossLife -= damage;
				m_BossDamage += damage;
				// A tenth of each troop type falls to the boss; the half of them the manifest's recovery
				// rate allows wait at the altar (the city's sanctuary) to be brought back. Its report in
				// the player's mail: his troops and those that survived, his general, the boss's loss
				// and his rank; it offers the recovery (at the sanctuary, the city having an altar).
				Dictionary<string, int> fallen = march.troops.ToDictionary(t => t.troop, t => (int)t.qty / 10);
				AddReport(WORLD_BOSS_NAME, new Dictionary<string, object> {
					{ "winner", "attacker" }, { "attacker", PlayerSide(new Dictionary<string, object> { { "units", march.troops.ToDictionary(t => t.troop, t => (int)t.qty) },
						{ "general_id", (int)march.general_id } }, (troop, count) => count - fallen[troop]) },
					{ "defender", new Dictionary<string, object> { { "player_id", 0 }, { "name", WORLD_BOSS_NAME }, { "player_level", BossLevel }, { "units", new Dictionary<string, int[]>() } } },
					{ "world_boss_data", new Dictionary<string, object> { { "world_boss_lose_hp", damage }, { "last_world_boss_rank", rankBefore }, { "current_world_boss_rank", BossRank() } } },
				}, "WorldBossReport");
				m_Reports[m_Reports.Count - 1]["troop_recovery_state"] = 0;
				foreach (KeyValuePair<string, int> troop in fallen.Where(f => f.Value / 2 > 0)) {
					long waiting;
					City.AltarTroops.TryGetValue(troop.Key, out waiting);
					City.AltarTroops[troop.Key] = waiting + troop.Value / 2;
				}
				m_BossLogs.Add(new WbLog { created_at = Now(), damage = damage, player_name = "Player" });
				m_BossMarch = null;
				completed = new WbJobCompleted { id = march.job.id, world_boss_job_complete = new WbJobComplete {
					march_id = march.id, my_rank = new WbMyRank { rank = BossRank(), damage = m_BossDamage }, dragon_type = march.dragon_type } };
				foreach (TroopCount troop in march.troops) {
					City.Units[troop.troop] += (int)troop.qty - fallen[troop.troop];
					completed.world_boss_job_complete.city_troop.Add(new TroopCount { troop = troop.troop, qty = City.Units[troop.troop] });
				}
				updated = new WbUpdated { world_boss_life = BossLife };
				updated.leaderboard.AddRange(BossBoard());
				updated.attack_logs.AddRange(m_BossLogs);
				if (BossLife == 0 && !m_BossDead) {
					m_BossDead = m_BossLastHit = true;
					finished = new WbFinished { is_died = true, cur_lv = BossLevel, next_lv = BossLevel + 1, last_hit_player = "Player" };
				}
				session = m_BossSession;
			}
			try {
				session.SendProtobuf(FC_RUST, RUST_JOB_COMPLETED, 0, Serialize(completed));
				session.SendProtobuf(FC_WORLD_BOSS, BOSS_UPDATED, 0, Serialize(updated));
				if (finished != null) session.SendProtobuf(FC_WORLD_BOSS, BOSS_FINISHED, 0, Serialize(finished));
			} catch (Exception) {
			}
		}

		// The rewards the player has earned at the boss level asked for.
		void BossMyReward(SocketSession session, ProtobufFrame frame)
		{
			WbRewardRequest asked = Serializer.Deserialize<WbRewardRequest>(new MemoryStream(frame.Payload));
			WbMyReward reply = new WbMyReward();
			lock (m_WorldLock) {
				if (asked.world_boss_lv == BossLevel) {
					reply.my_rank = new WbMyRank { rank = BossRank(), damage = m_BossDamage };
					List<string> names = BossRewardNames();
					if (m_BossLastHit) reply.last_hit_reward.Add(new WbItem { item = "SpeedUp5m", qty = 1 });
					if (names.Contains("damage")) reply.damage_reward.Add(new WbItem { item = "SpeedUp5m", qty = 1 });
					if (names.Contains("participate")) reply.participate_reward.Add(new WbItem { item = "SpeedUp5m", qty = 1 });
					if (names.Contains("rank")) reply.rank_reward.Add(new WbItem { item = "SpeedUp5m", qty = 1 });
				}
			}
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
		}

		// Which chests the player has earned, by the server's own record of his damage.
		void BossSyncReward(SocketSession session, ProtobufFrame frame)
		{
			WbSyncReward reply = new WbSyncReward();
			lock (m_WorldLock) {
				List<string> names = BossRewardNames();
				reply.participate_reward = names.Contains("participate");
				reply.damage_reward = names.Contains("damage");
				reply.rank_reward = names.Contains("rank");
			}
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
		}

		// The AvA event of the realm, its map and its rounds.
		Reply AvAEvent(Request request)
		{
			long now;
			lock (m_WorldLock) {
				// The round is fixed at the first ask; the rival takes his tile as its battle begins.
				if (m_AvAEventAt == 0) {
					m_AvAEventAt = Now();
					m_AvAWilds.Add(new Dictionary<string, object> { { "x", AVA_RIVAL_X }, { "y", AVA_RIVAL_Y }, { "ava_player_id", AVA_RIVAL }, { "ava_alliance_id", AVA_RIVAL_ALLIANCE }, { "last_update_at", m_AvAEventAt + AvARound[2] } });
				}
				now = m_AvAEventAt;
			}
			return Reply.Json(new {
				name = "ava_event", ava_map = "desert", gds_group = "", score_rate = 1,
				begin_at = now + AvARound[0], end_at = now + AvARound[3],
				rounds = new[] { new { sign_up_at = now + AvARound[0], prepare_at = now + AvARound[1], begin_at = now + AvARound[2], end_at = now + AvARound[3] } },
				season_rewards = AVA_TIERS.Select(tier => new object[] {
					new { start = 1, end = 1, items = new Dictionary<string, int> { { AVA_SPEEDUP, 3 - tier } } },
					new { start = 2, end = 10, items = new Dictionary<string, int> { { AVA_SPEEDUP, 1 } } } }),
				round_rewards = AVA_TIERS.Select(tier => new object[] {
					new { score = 100, items = new Dictionary<string, int> { { AVA_SPEEDUP, 1 } } },
					new { score = 500, items = new Dictionary<string, int> { { AVA_BOOST, 3 - tier } } } }),
				ignore_units = new string[0], marches = new object[0],
			});
		}

		// The sign-up's state, with the player's AvA alliance's place on the season's leaderboard
		// (none outside an alliance).
		object SignUpResult(bool signedUp, string refusal = "ava.error.not_signed_up")
		{
			List<Dictionary<string, object>> season = AvASeason();
			int rank = season.FindIndex(row => (int)row["ava_aid"] == 1);
			return new { sign_up = signedUp, event_round_id = AvARoundId, tier = 2, err_msg = signedUp ? null : refusal,
				my_alliance_rank = rank < 0 ? null : new { rank, score = season[rank]["score"], realm_id = season[rank]["rid"], ava_alliance = new { id = 1, name = season[rank]["name"], flag = season[rank]["flag"] } } };
		}

		// An alliance signs up (a player in none is refused); as it first does, the rival raids it.
		Reply AvASignUp(Request request)
		{
			if (AvAAllianceName() == null) return Reply.Json(SignUpResult(false, "ava.error.no_alliance"));
			lock (m_WorldLock) {
				if (m_AvAReports.Count == 0) AvARaid();
				m_AvASignedUp = true;
			}
			return Reply.Json(SignUpResult(true));
		}

		// The season's leaderboard, best first: the player's AvA alliance, while he is in an alliance.
		List<Dictionary<string, object>> AvASeason()
		{
			string name = AvAAllianceName();
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			if (name != null) list.Add(new Dictionary<string, object> { { "ava_aid", 1 }, { "score", 120 }, { "rid", REALM_ID }, { "name", name }, { "flag", null } });
			return list;
		}

		object AvAPlayer()
		{
			return new { id = PLAYER_ID, name = "Player", x = m_AvACampX, y = m_AvACampY, might = PlayerMight(), ava_alliance_id = 1, score = 0, ava_copy_id = 1, ava_copy_index = 1 };
		}

		// The player's AvA alliance: his alliance, its name and might (none outside an alliance).
		object AvAAlliance()
		{
			string name = AvAAllianceName();
			long might;
			lock (m_AllianceLock) might = InAlliance ? Might(PlayersAlliance()) : 0;
			return new { id = 1, name, might, flag = (object)null, boost = new { attack_at = 0, defense_at = 0, speed_at = 0, life_at = 0 }, init_score = 0 };
		}

		// The name of the player's AvA alliance: his alliance's, null (none) outside an alliance.
		string AvAAllianceName()
		{
			lock (m_AllianceLock) return InAlliance ? PlayersAlliance().Name : null;
		}

		// The flag of the player's AvA alliance: his alliance's, null (none) outside an alliance.
		Dictionary<string, string> AvAAllianceFlag()
		{
			lock (m_AllianceLock) return InAlliance ? new Dictionary<string, string>(PlayersAlliance().Flag) : null;
		}

		// The AvA alliance's players: the members of the player's alliance (their AvA id their
		// player id, as the player's is), those signed up for the battle marked.
		Reply AvAMembers(Request request)
		{
			List<Dictionary<string, object>> players = new List<Dictionary<string, object>>();
			lock (m_AllianceLock)
				if (PlayersAlliance() != null)
					foreach (Dictionary<string, object> member in Members(PlayersAlliance())) {
						member["id"] = member["player_id"];
						players.Add(member);
					}
			bool signedUp;
			lock (m_WorldLock) signedUp = m_AvASignedUp;
			return Reply.Json(new { players = players, signed_memberships = signedUp ? new[] { PLAYER_ID } : new int[0] });
		}

		// The player's AvA troops: the pool his marches take from, and the city's troops he has
		// given to it (frozen in the city). A march goes from his camp (at first at AVA_CAMP_X,
		// AVA_CAMP_Y; the warp device moves it), AVA_SECONDS_A_TILE a tile;
		// an attack or reinforcement then holds its tile (encamped) until recalled or the tile is
		// abandoned, a scout comes straight back; back at the camp its troops rejoin the pool. The
		// player's game socket is told when a march arrives (and holds its tile), when the tile is
		// left and when the march is home.
		public const int AVA_CAMP_X = 3, AVA_CAMP_Y = 5, AVA_SECONDS_A_TILE = 5;
		int m_AvACampX = AVA_CAMP_X, m_AvACampY = AVA_CAMP_Y;
		const int AVA_MARCHING = 1, AVA_ENCAMPED = 2, AVA_RETREATING = 3;
		readonly Dictionary<string, int> m_AvAPool = new Dictionary<string, int>();
		readonly Dictionary<string, int> m_AvAFrozen = new Dictionary<string, int>();
		readonly List<Dictionary<string, object>> m_AvAMarches = new List<Dictionary<string, object>>();
		// The tiles the player's marches hold.
		readonly List<Dictionary<string, object>> m_AvAWilds = new List<Dictionary<string, object>>();
		Timer m_AvATimer;

		long AvASeconds(int x, int y)
		{
			double dx = x - m_AvACampX, dy = y - m_AvACampY;
			return Math.Max(1, (long)Math.Round(Math.Sqrt(dx * dx + dy * dy))) * AVA_SECONDS_A_TILE;
		}

		// Under m_WorldLock: moves the marches whose leg has ended on (arrived: encamped or turned
		// back; home: into the pool), with what the player's socket is told of them.
		List<Dictionary<string, object>> AvAMarchesNow(List<KeyValuePair<string, object>> told = null)
		{
			long now = Now();
			foreach (Dictionary<string, object> march in m_AvAMarches.ToArray()) {
				if ((long)march["run_at"] > now || (int)march["status"] == AVA_ENCAMPED) continue;
				if ((int)march["status"] == AVA_RETREATING) {
					m_AvAMarches.Remove(march);
					foreach (KeyValuePair<string, int> unit in (Dictionary<string, int>)march["units"]) AddTo(m_AvAPool, unit.Key, unit.Value);
					if (told != null) told.Add(new KeyValuePair<string, object>("ava_march_to_city", new { march = march, player = new { units = m_AvAPool } }));
				} else if ((string)march["type"] == "Ava::March::Spy") {
					AvASpy(march);
					march["status"] = AVA_RETREATING;
					march["run_at"] = (long)march["run_at"] + (long)march["duration"];
				} else if ((string)march["type"] == "Ava::March::Attack" && m_AvAWilds.RemoveAll(w => (int)w["ava_player_id"] == AVA_RIVAL && (int)w["x"] == (int)march["to_x"] && (int)w["y"] == (int)march["to_y"]) > 0 && !AvAFight(march, now)) {
					march["status"] = AVA_RETREATING;
					march["run_at"] = (long)march["run_at"] + (long)march["duration"];
				} else {
					march["status"] = AVA_ENCAMPED;
					Dictionary<string, object> wild = new Dictionary<string, object> { { "x", march["to_x"] }, { "y", march["to_y"] }, { "ava_player_id", PLAYER_ID }, { "ava_alliance_id", 1 }, { "last_update_at", now } };
					m_AvAWilds.Add(wild);
					if (told != null) {
						told.Add(new KeyValuePair<string, object>("ava_march_arrive", new { march = march, player = AvAPlayer() }));
						told.Add(new KeyValuePair<string, object>("ava_wild_occupy", new { wild = wild }));
					}
				}
			}
			return m_AvAMarches;
		}

		// The rival alliance's player holds a tile of the battle's map with a garrison. A march of
		// the player's that attacks it fights the garrison there (Battle). The winner holds the
		// tile (the rival's is lost to him either way: the garrison is spent); both alliances keep
		// the battle's report, listed newest last, and the player finds it in his AvA mailbox.
		const int AVA_RIVAL = 10, AVA_RIVAL_ALLIANCE = 2, AVA_RIVAL_X = 5, AVA_RIVAL_Y = 5;
		readonly Dictionary<string, int> m_AvARivalGarrison = new Dictionary<string, int> { { "Conscript", 20 } };
		readonly List<KeyValuePair<object, object>> m_AvAReports = new List<KeyValuePair<object, object>>();

		// Under m_WorldLock: the march's fight at the rival's tile; true when the march won.
		bool AvAFight(Dictionary<string, object> march, long now)
		{
			Dictionary<string, int[]> attacking, defending;
			bool won = Battle((Dictionary<string, int>)march["units"], m_AvARivalGarrison, out attacking, out defending);
			var attacker = new { player_id = PLAYER_ID, player_level = PLAYER_LEVEL, name = "Player", ava_alliance_id = 1, alliance = AvAAllianceName(),
				location = new { x = m_AvACampX, y = m_AvACampY }, units = attacking };
			var defender = new { player_id = AVA_RIVAL, player_level = PLAYER_LEVEL, name = "Raider", ava_alliance_id = AVA_RIVAL_ALLIANCE, alliance = "Raiders",
				location = new { x = (int)march["to_x"], y = (int)march["to_y"] }, units = defending };
			int id = m_AvAReports.Count + 1;
			object report = new { id = id, winner = won ? "attacker" : "defender", attacker = attacker, defender = defender };
			m_AvAReports.Add(new KeyValuePair<object, object>(
				new { id = id, report_id = id, created_at = now, from_ava_alliance_id = 1, to_ava_alliance_id = AVA_RIVAL_ALLIANCE, from_ava_player_name = "Player",
					to_ava_player_name = "Raider", winner = won ? 1 : AVA_RIVAL_ALLIANCE },
				report));
			AddAvANotification("Ava::Report::Attack", JsonConvert.SerializeObject(report));
			return won;
		}

		// As the alliance signs up, before the player comes, the rival's player attacks the
		// alliance's camp, where none of its troops stand: the alliance's first report, an attack on it.
		void AvARaid()
		{
			Dictionary<string, int[]> attacking, defending;
			Battle(new Dictionary<string, int>(m_AvARivalGarrison), new Dictionary<string, int>(), out attacking, out defending);
			var attacker = new { player_id = AVA_RIVAL, player_level = PLAYER_LEVEL, name = "Raider", ava_alliance_id = AVA_RIVAL_ALLIANCE, alliance = "Raiders",
				location = new { x = AVA_RIVAL_X + 3, y = AVA_RIVAL_Y }, units = attacking };
			var defender = new { player_id = PLAYER_ID, player_level = PLAYER_LEVEL, name = "Player", ava_alliance_id = 1, alliance = AvAAllianceName(),
				location = new { x = m_AvACampX, y = m_AvACampY }, units = defending };
			m_AvAReports.Add(new KeyValuePair<object, object>(
				new { id = 1, report_id = 1, created_at = (long)Now(), from_ava_alliance_id = AVA_RIVAL_ALLIANCE, to_ava_alliance_id = 1, from_ava_player_name = "Raider",
					to_ava_player_name = "Player", winner = AVA_RIVAL_ALLIANCE },
				new { id = 1, winner = "attacker", attacker = attacker, defender = defender }));
		}

		// Under m_WorldLock: the spies of the march see the rival's garrison on the tile they reach
		// (none where he holds no tile; the tile named by its kind) and report it to the player.
		void AvASpy(Dictionary<string, object> march)
		{
			int x = (int)march["to_x"], y = (int)march["to_y"];
			bool rivals = m_AvAWilds.Exists(w => (int)w["ava_player_id"] == AVA_RIVAL && (int)w["x"] == x && (int)w["y"] == y);
			Dictionary<string, int[]> spies = ((Dictionary<string, int>)march["units"]).ToDictionary(u => u.Key, u => new[] { u.Value, u.Value });
			var attacker = new { player_id = PLAYER_ID, player_level = PLAYER_LEVEL, name = "Player", ava_alliance_id = 1, alliance = AvAAllianceName(), location = new { x = m_AvACampX, y = m_AvACampY }, units = spies };
			var defender = rivals ? (object)new { player_id = AVA_RIVAL, player_level = PLAYER_LEVEL, name = "Raider", ava_alliance_id = AVA_RIVAL_ALLIANCE, alliance = "Raiders", location = new { x = x, y = y, name = "Plain" } }
				: new { player_id = 0, player_level = 0, name = "plain", ava_alliance_id = 0, location = new { x = x, y = y, name = "Plain" } };
			AddAvANotification("Ava::Report::Spy", JsonConvert.SerializeObject(new { winner = "attacker", attacker = attacker, defender = defender,
				intel = new { defenders = rivals ? new Dictionary<string, int>(m_AvARivalGarrison) : new Dictionary<string, int>() } }));
		}

		// The alliance's reports after from_report_id, and one report by its report_id.
		Reply AvAReports(Request request)
		{
			int from = WorldParam(request, "from_report_id");
			lock (m_WorldLock) {
				AvAMarchesNow();
				return Reply.Json(new { reports = m_AvAReports.Skip(from).Select(r => r.Key).ToArray() });
			}
		}

		Reply AvAReport(Request request)
		{
			int id = WorldParam(request, "report_id");
			lock (m_WorldLock)
				return id < 1 || id > m_AvAReports.Count ? Reply.Error(404, "ava.error.no_report") : Reply.Json(new { report = m_AvAReports[id - 1].Value });
		}

		// Wakes when the next march leg ends, and tells the player's game socket.
		void ScheduleAvA()
		{
			long next = long.MaxValue;
			lock (m_WorldLock)
				foreach (Dictionary<string, object> march in m_AvAMarches)
					if ((int)march["status"] != AVA_ENCAMPED) next = Math.Min(next, (long)march["run_at"]);
			if (next == long.MaxValue) return;
			if (m_AvATimer == null) m_AvATimer = new Timer(_ => AvATell());
			m_AvATimer.Change(Math.Max(0, (next - Now()) * 1000 + 500), Timeout.Infinite);
		}

		void AvATell()
		{
			List<KeyValuePair<string, object>> told = new List<KeyValuePair<string, object>>();
			lock (m_WorldLock) AvAMarchesNow(told);
			foreach (KeyValuePair<string, object> message in told)
				TellPlayer(message.Key, message.Value);
			ScheduleAvA();
		}

		// A JSON push to the player's game socket.
		void TellPlayer(string type, object data)
		{
			foreach (SocketSession session in Sessions)
				if (session.Logined && session.PlayerId == PLAYER_ID)
					try { session.SendJson(type, data); } catch (Exception) { }
		}

		static void AddTo(Dictionary<string, int> units, string type, int count)
		{
			int had;
			units.TryGetValue(type, out had);
			units[type] = had + count;
		}

		// Signing in to the battle; the first time, the herald's mail is waiting.
		Reply AvASignIn(Request request)
		{
			lock (m_WorldLock) {
				if (!m_AvASignedUp)
					return Reply.Json(new { sign_in = false, err_msg = "ava.error.not_signed_up" });
				if (AvANotifications.Count == 0)
					AddAvANotification("Ava::Report::Mail", AvAMailDetail(AVA_HERALD, "Herald", PLAYER_ID, "The battle begins", "Hold the wonders."));
				return Reply.Json(new { sign_in = true, player = AvAPlayer(), units = m_AvAPool, marches = AvAMarchesNow(), tier = 2 });
			}
		}

		// The battle's map: its wilds and the player. The herald greets the player in the battle's
		// chat as he first comes onto it.
		Reply AvAPlayersAndWilds(Request request)
		{
			bool greet;
			Reply reply;
			lock (m_WorldLock) {
				greet = !m_HeraldGreeted;
				m_HeraldGreeted = true;
				AvAMarchesNow();
				reply = Reply.Json(new { wilds = m_AvAWilds, players = new[] { AvAPlayer(), new { id = AVA_RIVAL, name = "Raider", x = AVA_RIVAL_X + 3, y = AVA_RIVAL_Y, might = 100, ava_alliance_id = AVA_RIVAL_ALLIANCE, score = 0, ava_copy_id = 1, ava_copy_index = 1 } } });
			}
			if (greet)
				HeraldSays("The gates are open.");
			return reply;
		}

		bool m_HeraldGreeted;

		// The herald speaks in the battle's chat room (copy 1, index 1, as the player's sign-in
		// says) as a player does: the room keeps it and the players on the socket hear it.
		void HeraldSays(string text)
		{
			long now = Now();
			JObject message = new JObject {
				{ "message", text }, { "message_signature", AVA_HERALD + "-" + now }, { "time", now.ToString() }, { "realm_id", REALM_ID.ToString() },
				{ "player_id", AVA_HERALD.ToString() }, { "sender_name", "Herald" }, { "sender_level", "30" }, { "sender_might", "0" },
				{ "ava_copy_id", "1" }, { "ava_copy_index", "1" }, { "ava_player_id", AVA_HERALD.ToString() }, { "ava_alliance_id", "0" } };
			ChatMessage(null, new JObject { { "type", "chat_message" }, { "data", message } });
		}

		static string AvAMailDetail(int from, string fromName, int to, string title, string desc)
		{
			return JsonConvert.SerializeObject(new { from_ava_player_id = from, from_ava_player_name = fromName, to_ava_player_id = to.ToString(), title = title, desc = desc });
		}

		// Under m_WorldLock: a notification of the player's (a mail or a report); his game socket is
		// told (the chat's ava_player_notification) once the lock is left.
		void AddAvANotification(string type, string detail)
		{
			int id = AvANotifications.Count + 1;
			AvANotifications.Add(new Dictionary<string, object> {
				{ "id", id }, { "report_id", id }, { "report_type", type }, { "report_category", 0 }, { "detail", detail }, { "created_at", Now() }, { "read_at", 0 } });
			ThreadPool.QueueUserWorkItem(_ => {
				lock (m_WorldLock) { }
				TellPlayer("ava_player_notification", new { max_notification_id = id });
			});
		}

		// A mail to another AvA player: the player keeps his sent copy.
		Reply AvASendMail(Request request)
		{
			int to = WorldParam(request, "to_ava_player_id");
			if (to == 0 || string.IsNullOrEmpty(request.Param("desc")))
				return Reply.Json(new { success = false, err_msg = "ava.mail.error" });
			lock (m_WorldLock) {
				AddAvANotification("Ava::Report::Mail", AvAMailDetail(PLAYER_ID, "Player", to, request.Param("title") ?? string.Empty, request.Param("desc")));
				return Reply.Json(new { success = true, id = AvANotifications.Count, report_id = AvANotifications.Count });
			}
		}

		// Troops given from the city to the AvA pool; the city keeps them frozen.
		Reply AvAAssignTroops(Request request)
		{
			lock (m_WorldLock) lock (City.Lock) {
				Dictionary<string, int> units = new Dictionary<string, int>();
				foreach (KeyValuePair<string, string> param in request.Params) {
					int count, had, frozen;
					if (!param.Key.StartsWith("units[", StringComparison.Ordinal)) continue;
					if (!int.TryParse(param.Value, out count) || count <= 0)
						return Reply.Error(422, "ava.error.troops");
					string type = param.Key.Substring(6, param.Key.Length - 7);
					City.Units.TryGetValue(type, out had);
					m_AvAFrozen.TryGetValue(type, out frozen);
					if (had - frozen < count)
						return Reply.Error(422, "ava.error.not_enough_troops");
					units[type] = count;
				}
				foreach (KeyValuePair<string, int> unit in units) {
					AddTo(m_AvAPool, unit.Key, unit.Value);
					AddTo(m_AvAFrozen, unit.Key, unit.Value);
				}
				return Reply.Json(new { ava_player = new { units = m_AvAPool, might = PlayerMight() }, city = new { freeze_units = m_AvAFrozen } });
			}
		}

		// POST ava/march/{attack,spy,reinforce}: troops from the pool; PUT ava/march/recall turns a
		// march of the player's back from where it is (an encamped one leaves its tile).
		Reply AvAMarch(Request request)
		{
			long now = Now();
			Dictionary<string, object> march;
			object left = null;
			lock (m_WorldLock) {
				List<Dictionary<string, object>> marches = AvAMarchesNow();
				if (request.Method == "PUT") {
					march = marches.Find(m => (int)m["id"] == WorldParam(request, "ava_march_id"));
					if (march == null || (int)march["status"] == AVA_RETREATING)
						return Reply.Error(422, "ava.error.no_march");
					bool encamped = (int)march["status"] == AVA_ENCAMPED;
					if (encamped) left = LeaveAvAWild((int)march["to_x"], (int)march["to_y"]);
					long back = encamped ? AvASeconds((int)march["to_x"], (int)march["to_y"]) : now - ((long)march["run_at"] - (long)march["duration"]);
					march["duration"] = back;
					march["status"] = AVA_RETREATING;
					march["run_at"] = now + back;
				} else {
					Dictionary<string, int> units = JsonConvert.DeserializeObject<Dictionary<string, int>>(request.Param("units") ?? "{}");
					if (units.Count == 0 || units.Any(u => u.Value <= 0 || !m_AvAPool.ContainsKey(u.Key) || m_AvAPool[u.Key] < u.Value))
						return Reply.Error(422, "ava.error.not_enough_troops");
					foreach (KeyValuePair<string, int> unit in units) m_AvAPool[unit.Key] -= unit.Value;
					int id = m_NextAvAMarchId++, x = WorldParam(request, "to_x"), y = WorldParam(request, "to_y");
					string api = request.Path.Substring("api/ava/march/".Length);
					march = new Dictionary<string, object> {
						{ "id", id }, { "type", "Ava::March::" + char.ToUpperInvariant(api[0]) + api.Substring(1) }, { "from_x", m_AvACampX }, { "from_y", m_AvACampY },
						{ "to_x", x }, { "to_y", y }, { "general_id", WorldParam(request, "general_id") }, { "dragon_id", WorldParam(request, "dragon_id") },
						{ "run_at", now + AvASeconds(x, y) }, { "duration", AvASeconds(x, y) }, { "status", AVA_MARCHING }, { "units", units }, { "job_id", id },
						{ "ava_alliance_id", 1 }, { "ava_player_id", PLAYER_ID },
					};
					marches.Add(march);
				}
			}
			ScheduleAvA();
			if (left != null) TellPlayer("ava_wild_abandon", left);
			return Reply.Json(new { march = march });
		}

		// How long a march takes from the camp to marches1[to_x], [to_y].
		Reply AvAMarchDurations(Request request)
		{
			return Reply.Json(new { status = true, result = new { durations = new[] { AvASeconds(WorldParam(request, "marches1[to_x]"), WorldParam(request, "marches1[to_y]")).ToString() } } });
		}

		// The player's marches to the wild at (x, y).
		Reply AvAWildMarches(Request request)
		{
			int x = WorldParam(request, "x"), y = WorldParam(request, "y");
			lock (m_WorldLock)
				return Reply.Json(new { marches = AvAMarchesNow().FindAll(m => (int)m["to_x"] == x && (int)m["to_y"] == y && (int)m["status"] != AVA_RETREATING) });
		}

		// Leaving the wild at (x, y) turns the marches there back; the player's socket is told the
		// tile is his no more.
		Reply AvAAbandonWild(Request request)
		{
			int x = WorldParam(request, "x"), y = WorldParam(request, "y");
			long now = Now();
			object left;
			Reply reply;
			lock (m_WorldLock) {
				List<Dictionary<string, object>> there = AvAMarchesNow().FindAll(m => (int)m["to_x"] == x && (int)m["to_y"] == y && (int)m["status"] != AVA_RETREATING);
				foreach (Dictionary<string, object> march in there) {
					march["status"] = AVA_RETREATING;
					march["run_at"] = now + AvASeconds(x, y);
					march["duration"] = AvASeconds(x, y);
				}
				left = LeaveAvAWild(x, y);
				reply = Reply.Json(new { marches = there });
			}
			ScheduleAvA();
			if (left != null) TellPlayer("ava_wild_abandon", left);
			return reply;
		}

		// Under m_WorldLock: the player's hold on the tile at (x, y) ends; what his socket is told
		// of it (null when he held none).
		object LeaveAvAWild(int x, int y)
		{
			return m_AvAWilds.RemoveAll(w => (int)w["x"] == x && (int)w["y"] == y && (int)w["ava_player_id"] == PLAYER_ID) > 0 ? new { wild = new { x = x, y = y } } : null;
		}

		// The AvA warp device, held or bought here (buy), moves the player's camp to x, y of the
		// battle's map (the desert's, AVA_MAP_SIZE tiles a side): a tile no camp stands on and no
		// march holds, while none of his marches is out.
		const int AVA_MAP_SIZE = 60;

		Reply AvAWarp(Request request, bool buy)
		{
			int x = WorldParam(request, "x", -1), y = WorldParam(request, "y", -1);
			string refusal;
			lock (m_WorldLock)
				refusal = !m_AvASignedUp ? "ava.error.not_signed_up"
					: AvAMarchesNow().Count > 0 ? "activerecord.errors.models.city.attributes.base.currently-marching"
					: x < 0 || y < 0 || x >= AVA_MAP_SIZE || y >= AVA_MAP_SIZE || x == m_AvACampX && y == m_AvACampY || x == AVA_RIVAL_X + 3 && y == AVA_RIVAL_Y
						|| m_AvAWilds.Exists(w => (int)w["x"] == x && (int)w["y"] == y) ? "ava.error.tile_taken" : null;
			if (refusal != null) return Refused(refusal);
			lock (m_CommerceLock)
				if (buy && !Buy(AVA_WARP, 1, out refusal) || TakeItems(AVA_WARP, 1) == null) return Refused(refusal ?? "not enough items");
			lock (m_WorldLock) {
				m_AvACampX = x;
				m_AvACampY = y;
			}
			return UsedItemReply();
		}

		// The glory towers' leaderboards: type "dominate" or "king". The player's AvA alliance is on
		// them (dominating since the AvA round was fixed, or till then since the stand-in started);
		// outside an alliance none is.
		Reply GloryTowers(Request request)
		{
			string name = AvAAllianceName();
			long since;
			lock (m_WorldLock) since = m_AvAEventAt != 0 ? m_AvAEventAt : m_StartedAt;
			object record = request.Param("type") == "king"
				? (object)new { id = 1, rank = 1, alliance_name = name, alliance_flag = AvAAllianceFlag(), times = 2, realm = "Realm 1" }
				: new { id = 1, time = since, alliance_name = name, alliance_flag = AvAAllianceFlag(), realm = "Realm 1" };
			return Reply.Json(new { result = new { page = WorldParam(request, "page"), records = name == null ? new object[0] : new[] { record } } });
		}

		// The AvA notifications above from_id.
		Reply AvAMail(Request request)
		{
			int fromId = WorldParam(request, "from_id");
			List<Dictionary<string, object>> notifications;
			lock (m_WorldLock) notifications = AvANotifications.FindAll(n => Convert.ToInt32(n["id"]) > fromId);
			int maxId = 0;
			foreach (Dictionary<string, object> n in AvANotifications)
				maxId = Math.Max(maxId, Convert.ToInt32(n["id"]));
			return Reply.Json(new { notifications = notifications, max_notification_id = maxId, player_max_notification_id = maxId });
		}
	}

	// The world boss's messages (features 12 and 14), with the field numbers of the client's.
	[ProtoContract] public class WbRank
	{
		[ProtoMember(1, IsRequired = true)] public long rank;
		[ProtoMember(2, IsRequired = true)] public long damage;
		[ProtoMember(3, IsRequired = true)] public string player_name;
	}

	[ProtoContract] public class WbLog
	{
		[ProtoMember(1, IsRequired = true)] public long created_at;
		[ProtoMember(2, IsRequired = true)] public long damage;
		[ProtoMember(3, IsRequired = true)] public string player_name;
	}

	[ProtoContract] public class WbMyRank
	{
		[ProtoMember(1, IsRequired = true)] public long rank;
		[ProtoMember(2, IsRequired = true)] public long damage;
	}

	[ProtoContract] public class WbItem
	{
		[ProtoMember(1, IsRequired = true)] public string item;
		[ProtoMember(2, IsRequired = true)] public long qty;
	}

	[ProtoContract] public class WbBossJob
	{
		[ProtoMember(1, IsRequired = true)] public long march_id;
		[ProtoMember(2, IsRequired = true)] public long speed_up_times;
		[ProtoMember(3)] public long last_speed_up_at;
	}

	// A job of the world boss queue (type and queue 2).
	[ProtoContract] public class WbJob
	{
		[ProtoMember(1, IsRequired = true)] public long id;
		[ProtoMember(2, IsRequired = true)] public int job_type = 2;
		[ProtoMember(3, IsRequired = true)] public long run_at;
		[ProtoMember(4, IsRequired = true)] public long duration;
		[ProtoMember(5, IsRequired = true)] public int job_queue = 2;
		[ProtoMember(7)] public WbBossJob world_boss_job;
	}

	// A world boss march (type 1), marching (status 1).
	[ProtoContract] public class WbMarch
	{
		[ProtoMember(1, IsRequired = true)] public long id;
		[ProtoMember(2, IsRequired = true)] public long player_id;
		[ProtoMember(3)] public long general_id;
		[ProtoMember(4, IsRequired = true)] public int start_x;
		[ProtoMember(5, IsRequired = true)] public int start_y;
		[ProtoMember(6, IsRequired = true)] public int x;
		[ProtoMember(7, IsRequired = true)] public int y;
		[ProtoMember(8, IsRequired = true)] public int march_type = 1;
		[ProtoMember(9, IsRequired = true)] public int march_status = 1;
		[ProtoMember(10)] public uint? dragon_type;
		[ProtoMember(11)] public List<TroopCount> troops = new List<TroopCount>();
		[ProtoMember(12)] public WbJob job;
	}

	[ProtoContract] public class WbEnterReply
	{
		[ProtoMember(1, IsRequired = true)] public long max_world_boss_life;
		[ProtoMember(2, IsRequired = true)] public long cur_world_boss_life;
		[ProtoMember(3)] public WbMyRank my_rank;
		[ProtoMember(4)] public WbMarch march;
		[ProtoMember(5)] public List<WbRank> leaderboard = new List<WbRank>();
		[ProtoMember(6)] public List<WbLog> attack_logs = new List<WbLog>();
	}

	[ProtoContract] public class WbAttackRequest
	{
		[ProtoMember(1, IsRequired = true)] public long general_id;
		[ProtoMember(2)] public uint? dragon_id;
		[ProtoMember(3)] public List<TroopCount> troops = new List<TroopCount>();
	}

	[ProtoContract] public class WbAttackReply
	{
		[ProtoMember(1, IsRequired = true)] public int res_code;
		[ProtoMember(2)] public List<TroopCount> city_troops = new List<TroopCount>();
		[ProtoMember(3)] public WbMarch march;
	}

	[ProtoContract] public class WbSpeedUpReply
	{
		[ProtoMember(1, IsRequired = true)] public int res_code;
		[ProtoMember(2)] public WbJob job;
	}

	[ProtoContract] public class WbFinishReply
	{
		[ProtoMember(1, IsRequired = true)] public int res_code;
		[ProtoMember(2, IsRequired = true)] public long ruby;
		[ProtoMember(3)] public WbJob job;
	}

	[ProtoContract] public class WbJobComplete
	{
		[ProtoMember(1, IsRequired = true)] public long march_id;
		[ProtoMember(2, IsRequired = true)] public WbMyRank my_rank;
		[ProtoMember(3, IsRequired = true)] public long max_report_id;
		[ProtoMember(4)] public List<TroopCount> city_troop = new List<TroopCount>();
		[ProtoMember(5)] public uint? dragon_type;
	}

	// Feature 12's job completed message, for a world boss job.
	[ProtoContract] public class WbJobCompleted
	{
		[ProtoMember(1, IsRequired = true)] public long id;
		[ProtoMember(2, IsRequired = true)] public int job_type = 2;
		[ProtoMember(4)] public WbJobComplete world_boss_job_complete;
	}

	[ProtoContract] public class WbUpdated
	{
		[ProtoMember(1, IsRequired = true)] public long world_boss_life;
		[ProtoMember(2)] public List<WbRank> leaderboard = new List<WbRank>();
		[ProtoMember(3)] public List<WbLog> attack_logs = new List<WbLog>();
	}

	[ProtoContract] public class WbFinished
	{
		[ProtoMember(1, IsRequired = true)] public bool is_died;
		[ProtoMember(2, IsRequired = true)] public long cur_lv;
		[ProtoMember(3, IsRequired = true)] public long next_lv;
		[ProtoMember(4)] public string last_hit_player;
	}

	[ProtoContract] public class WbRewardRequest
	{
		[ProtoMember(1, IsRequired = true)] public long tpl_id;
		[ProtoMember(2, IsRequired = true)] public long world_boss_lv;
		[ProtoMember(3, IsRequired = true)] public long world_boss_realm_id;
	}

	[ProtoContract] public class WbMyReward
	{
		[ProtoMember(1)] public WbMyRank my_rank;
		[ProtoMember(2)] public List<WbItem> last_hit_reward = new List<WbItem>();
		[ProtoMember(3)] public List<WbItem> damage_reward = new List<WbItem>();
		[ProtoMember(4)] public List<WbItem> participate_reward = new List<WbItem>();
		[ProtoMember(5)] public List<WbItem> rank_reward = new List<WbItem>();
	}

	[ProtoContract] public class WbSyncReward
	{
		[ProtoMember(1, IsRequired = true)] public bool participate_reward;
		[ProtoMember(2, IsRequired = true)] public bool damage_reward;
		[ProtoMember(3, IsRequired = true)] public bool rank_reward;
	}
}
