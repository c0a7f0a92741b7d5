// Stand-in for the game server (not the real server): the answers of the world part. The world map
// (terrain by area and the names on it), bookmarks, marches and their durations, the wild
// respawn times, the field and world bosses, and the AvA event (status, sign-up and sign-in, the
// battle map, marches, troops, alliances, leaderboards, mail and reports). The world is one fixed
// map: the player's capital, one wild of his and a neighbour's city near it, wild land elsewhere.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace StandInServer
{
	public partial class GameServer
	{
		// The world map: 750 by 750 tiles; the player's capital at (100, 100), as the login says.
		public const int MAP_SIZE = 750;
		public const int CAPITAL_X = 100;
		public const int CAPITAL_Y = 100;
		public const int NEIGHBOUR_ID = 2;
		public const int NEIGHBOUR_ALLIANCE_ID = 7;
		// The field boss stands on this tile while its event runs.
		public const int FIELD_BOSS_X = 105;
		public const int FIELD_BOSS_Y = 105;

		// Tile type indexes of the client's MapProxy.
		const int TILE_GRASSLAND = 1;
		const int TILE_CITY = 8;

		readonly object m_WorldLock = new object();
		readonly List<Dictionary<string, object>> m_Bookmarks = new List<Dictionary<string, object>>();
		long m_NextBookmarkId = 1;
		long m_NextMarchId = 1;
		bool m_AvASignedUp;
		int m_NextAvAMarchId = 1;

		// The AvA event's rounds as seconds from now (sign-up, prepare, begin, end): by default the
		// sign-up of the first round is open.
		public int[] AvARound = new int[] { -60, 3600, 7200, 10800 };
		// AvA notifications the player has (mail and reports), as the client reads them.
		public readonly List<Dictionary<string, object>> AvANotifications = new List<Dictionary<string, object>>();

		partial void AddWorldRoutes()
		{
			Routes["api/map/simple.json"] = MapSimple;
			Routes["api/map.json"] = MapNames;
			Routes["api/bookmarks.json"] = Bookmarks;
			Routes["api/bookmarks/*"] = Bookmark;
			Routes["api/wildness_drops/cd.json"] = WildCooldown;
			Routes["api/cities/" + CAPITAL_ID + "/marches.json"] = CreateMarch;
			Routes["api/cities/" + CAPITAL_ID + "/marches/durations"] = MarchDurations;

			Routes["api/wild_bosses/info"] = FieldBossInfo;
			Routes["api/wild_bosses/boss"] = FieldBoss;
			Routes["api/wild_bosses/player_availabe_time"] = request => Reply.Json(new { times = 3 });
			Routes["api/world_bosses/info"] = WorldBossInfo;
			Routes["api/world_bosses/buy_attack_buff"] = request => Reply.Json(new { status = true, result = new { attack_buff = 1 } });

			Routes["api/ava/events/*"] = AvAEvent;
			Routes["api/ava/me"] = request => Reply.Json(SignUpResult(m_AvASignedUp));
			Routes["api/ava/me/sign_up"] = AvASignUp;
			Routes["api/ava/me/sign_in"] = AvASignIn;
			Routes["api/ava/me/assign_troops"] = AvAAssignTroops;
			Routes["api/ava/maps/player_and_wilds"] = request => Reply.Json(new { wilds = new object[0], players = new[] { AvAPlayer() } });
			Routes["api/ava/maps/wild_marches"] = request => Reply.Json(new { marches = new object[0] });
			Routes["api/ava/maps/abandon_wild"] = request => Reply.Json(new { marches = new object[0] });
			Routes["api/ava/march/marching"] = request => Reply.Json(new { marches = new object[0] });
			Routes["api/ava/march/durations"] = MarchDurations;
			Routes["api/ava/march/*"] = AvAMarch;
			Routes["api/ava/alliances"] = request => Reply.Json(new { alliances = new[] { AvAAlliance() } });
			Routes["api/ava/alliances/members"] = request => Reply.Json(new { players = new object[0], signed_memberships = new[] { PLAYER_ID } });
			Routes["api/ava/alliances/reports"] = request => Reply.Json(new { reports = new object[0] });
			Routes["api/ava/alliances/report"] = request => Reply.Json(new { report = (object)null });
			Routes["api/ava/leaderboard/realms"] = request => Reply.Json(new { realms = new[] { new { id = REALM_ID, name = "Realm 1" } } });
			Routes["api/ava/leaderboard/season"] = request => Reply.Json(new { list = new[] { new { ava_aid = 1, score = 120, rid = REALM_ID, name = "Allies", flag = (object)null } } });
			Routes["api/ava_glory_towers/leaderboard"] = GloryTowers;
			Routes["api/ava_glory_towers/flagpole"] = request => Reply.Json(new { result = new { flagpole = new { alliance_name = "Allies", alliance_flag = (object)null } } });
			Routes["api/ava/notifications"] = AvAMail;
			Routes["api/ava/notifications/send_mail"] = request => Reply.Json(new { success = true });
		}

		static long UnixNow()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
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

		// The tile at (x, y): type index, level, occupying player and his alliance.
		static void TileAt(int x, int y, out int type, out int level, out int player, out int alliance)
		{
			player = 0;
			alliance = 0;
			if (x == CAPITAL_X && y == CAPITAL_Y) {
				type = TILE_CITY; level = 1; player = PLAYER_ID;
			} else if (x == CAPITAL_X + 1 && y == CAPITAL_Y) {
				type = TILE_GRASSLAND; level = 1; player = PLAYER_ID;
			} else if (x == CAPITAL_X + 2 && y == CAPITAL_Y + 1) {
				type = TILE_CITY; level = 3; player = NEIGHBOUR_ID; alliance = NEIGHBOUR_ALLIANCE_ID;
			} else {
				// Wild land: Grassland to Plain, levels 1 to 10.
				type = (x * 31 + y * 17) % 7 + 1;
				level = (x + y) % 10 + 1;
			}
		}

		// The terrain of the area [min_x, max_x) x [min_y, max_y), 9 bytes a tile, x by x.
		Reply MapSimple(Request request)
		{
			int minX = WorldParam(request, "min_x"), minY = WorldParam(request, "min_y");
			int maxX = WorldParam(request, "max_x"), maxY = WorldParam(request, "max_y");
			if (maxX <= minX || maxY <= minY || (long)(maxX - minX) * (maxY - minY) > 10000)
				return Reply.Error(400, "bad area");
			List<byte> bytes = new List<byte>();
			for (int x = minX; x < maxX; x++) {
				for (int y = minY; y < maxY; y++) {
					int type, level, player, alliance;
					TileAt(Wrap(x), Wrap(y), out type, out level, out player, out alliance);
					bytes.Add((byte)(type << 4 | level));
					AddInt(bytes, player);
					AddInt(bytes, alliance);
				}
			}
			return Reply.Json(new { result = new { map_simple = Convert.ToBase64String(bytes.ToArray()) } });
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
			return Reply.Json(new {
				result = new {
					min_x = WorldParam(request, "min_x"), min_y = WorldParam(request, "min_y"),
					max_x = WorldParam(request, "max_x"), max_y = WorldParam(request, "max_y"),
					player_infos = new Dictionary<string, object> {
						{ PLAYER_ID.ToString(), new { city_name = "Capital", player_name = "Player", might = 1000, arena_title = "" } },
						{ NEIGHBOUR_ID.ToString(), new { city_name = "Riverside", player_name = "Neighbour", might = 5000, arena_title = "" } },
					},
					alliance_infos = new Dictionary<string, object> { { NEIGHBOUR_ALLIANCE_ID.ToString(), new { name = "Allies" } } },
					alliance_base_infos = new object[0],
				}
			});
		}

		// The player's bookmarks: his city and wild as presets, and the ones he saved.
		object BookmarkSet()
		{
			return new {
				result = new {
					last_updated = UnixNow(),
					presets = new {
						cities = new[] { new { id = 1, name = "Capital", x = CAPITAL_X, y = CAPITAL_Y, type = "City", level = 1 } },
						defenders = new object[0],
						wilds = new[] { new { id = 2, name = "Grassland", x = CAPITAL_X + 1, y = CAPITAL_Y, type = "Grassland", level = 1 } },
						attackers = new object[0],
					},
					customs = m_Bookmarks,
					completed_quests = new string[0],
				}
			};
		}

		Reply Bookmarks(Request request)
		{
			lock (m_WorldLock) {
				if (request.Method == "POST") {
					Dictionary<string, object> bookmark = new Dictionary<string, object> { { "id", m_NextBookmarkId++ } };
					FillBookmark(bookmark, request);
					m_Bookmarks.Add(bookmark);
				}
				return Reply.Json(BookmarkSet());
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
				return Reply.Json(BookmarkSet());
			}
		}

		static void FillBookmark(Dictionary<string, object> bookmark, Request request)
		{
			bookmark["x"] = WorldParam(request, "bookmark[x]");
			bookmark["y"] = WorldParam(request, "bookmark[y]");
			bookmark["name"] = request.Param("bookmark[name]") ?? string.Empty;
			bookmark["comment"] = request.Param("bookmark[comment]") ?? string.Empty;
			bookmark["tag_pigeon"] = request.Param("bookmark[tag_pigeon]") == "True";
			bookmark["tag_sword"] = request.Param("bookmark[tag_sword]") == "True";
			bookmark["tag_star"] = request.Param("bookmark[tag_star]") == "True";
		}

		// A wild's drops come back ten minutes after it was last beaten.
		Reply WildCooldown(Request request)
		{
			return Reply.Json(new { expired = UnixNow() + 600 });
		}

		// A march from the capital: its job, and the city's troops without the ones that left.
		Reply CreateMarch(Request request)
		{
			Dictionary<string, int> units = JsonConvert.DeserializeObject<Dictionary<string, int>>(request.Param("march[units]") ?? "{}");
			if (units.Count == 0)
				return Reply.Error(422, "no troops");
			long marchId;
			lock (m_WorldLock) marchId = m_NextMarchId++;
			int x = WorldParam(request, "march[x]"), y = WorldParam(request, "march[y]");
			int duration = MarchSeconds(x, y);
			var march = new Dictionary<string, object> {
				{ "id", marchId }, { "player_id", PLAYER_ID }, { "city_id", CAPITAL_ID },
				{ "x", x }, { "y", y }, { "start_x", CAPITAL_X }, { "start_y", CAPITAL_Y },
				{ "march_type", request.Param("march[type]") }, { "status", "marching" }, { "units", units },
			};
			var job = new Dictionary<string, object> {
				{ "id", 1000 + marchId }, { "queue", "march" }, { "march_id", marchId },
				{ "run_at", UnixNow() }, { "duration", duration },
			};
			Dictionary<string, int> left = new Dictionary<string, int>();
			foreach (KeyValuePair<string, int> unit in CityUnits)
				left[unit.Key] = Math.Max(0, unit.Value - (units.ContainsKey(unit.Key) ? units[unit.Key] : 0));
			return Reply.Json(new {
				result = new {
					job = job, jobs = new[] { job }, marches = new[] { march }, units = left,
					resources = new Dictionary<string, long> { { "gold", 1000 }, { "food", 1000 }, { "wood", 1000 }, { "stone", 1000 }, { "ore", 1000 } },
					resource_rates = new Dictionary<string, object>(), boosts = new Dictionary<string, long>(),
				}
			});
		}

		// The troops in the capital the marches take from.
		public Dictionary<string, int> CityUnits = new Dictionary<string, int> { { "Conscript", 500 }, { "Spy", 20 } };

		// A minute a tile of distance from the capital.
		static int MarchSeconds(int x, int y)
		{
			double dx = Math.Abs(x - CAPITAL_X), dy = Math.Abs(y - CAPITAL_Y);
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

		// The field boss event: in its round, one boss on the map (the attacks left come apart).
		Reply FieldBossInfo(Request request)
		{
			return Reply.Json(new {
				status = true,
				result = new {
					name = "snowman", picture = "WildBossSnowman", times = 0, max_times = 3,
					roundtime = "00:00", lasttime = 3600, colddowntime = 0,
					map = new Dictionary<string, int[]> { { FIELD_BOSS_X.ToString(), new[] { FIELD_BOSS_Y } } },
					items = new string[0], begin_at = UnixNow() - 60, end_at = UnixNow() + 3600, in_round = true,
				}
			});
		}

		Reply FieldBoss(Request request)
		{
			if (WorldParam(request, "x") != FIELD_BOSS_X || WorldParam(request, "y") != FIELD_BOSS_Y)
				return Reply.Json(new { status = false });
			return Reply.Json(new { status = true, result = new { cd = 0, troops = new Dictionary<string, int> { { "Conscript", 300 } } } });
		}

		// The world boss is up and can be fought for an hour.
		Reply WorldBossInfo(Request request)
		{
			return Reply.Json(new {
				status = true, error_msg = "",
				result = new {
					state = "fighting", level = 3, attack_buff = 0, rank_list = new object[0],
					end_at = UnixNow() + 3600, is_dead = false, tpl_id = 1, world_boss_realm_id = REALM_ID,
				}
			});
		}

		// The AvA event of the realm, its map and its rounds.
		Reply AvAEvent(Request request)
		{
			long now = UnixNow();
			return Reply.Json(new {
				name = "ava_event", ava_map = "desert", gds_group = "", score_rate = 1,
				begin_at = now + AvARound[0], end_at = now + AvARound[3],
				rounds = new[] { new { sign_up_at = now + AvARound[0], prepare_at = now + AvARound[1], begin_at = now + AvARound[2], end_at = now + AvARound[3] } },
				season_rewards = new object[0], round_rewards = new object[0], ignore_units = new string[0], marches = new object[0],
			});
		}

		object SignUpResult(bool signedUp)
		{
			return new { sign_up = signedUp, event_round_id = 1, tier = 2, err_msg = signedUp ? null : "ava.error.not_signed_up" };
		}

		Reply AvASignUp(Request request)
		{
			lock (m_WorldLock) m_AvASignedUp = true;
			return Reply.Json(SignUpResult(true));
		}

		object AvAPlayer()
		{
			return new { id = PLAYER_ID, name = "Player", x = 3, y = 5, might = 1000, ava_alliance_id = 1, score = 0, ava_copy_id = 1, ava_copy_index = 1 };
		}

		object AvAAlliance()
		{
			return new { id = 1, name = "Allies", might = 10000, flag = (object)null, boost = new { attack_at = 0, defense_at = 0, speed_at = 0, life_at = 0 }, init_score = 0 };
		}

		Reply AvASignIn(Request request)
		{
			bool signedUp;
			lock (m_WorldLock) signedUp = m_AvASignedUp;
			if (!signedUp)
				return Reply.Json(new { sign_in = false, err_msg = "ava.error.not_signed_up" });
			return Reply.Json(new { sign_in = true, player = AvAPlayer(), units = new Dictionary<string, int> { { "Conscript", 100 } }, marches = new object[0], tier = 2 });
		}

		// Troops sent from the city to the AvA pool.
		Reply AvAAssignTroops(Request request)
		{
			Dictionary<string, int> units = new Dictionary<string, int>();
			foreach (KeyValuePair<string, string> param in request.Params)
				if (param.Key.StartsWith("units[", StringComparison.Ordinal))
					units[param.Key.Substring(6, param.Key.Length - 7)] = int.Parse(param.Value);
			return Reply.Json(new { ava_player = new { units = units, might = 1000 }, city = new { freeze_units = units } });
		}

		// POST ava/march/{attack,spy,reinforce} and PUT ava/march/recall.
		Reply AvAMarch(Request request)
		{
			string api = request.Path.Substring("api/ava/march/".Length);
			int id;
			lock (m_WorldLock) id = request.Method == "PUT" ? WorldParam(request, "ava_march_id") : m_NextAvAMarchId++;
			Dictionary<string, int> units = JsonConvert.DeserializeObject<Dictionary<string, int>>(request.Param("units") ?? "{}");
			return Reply.Json(new {
				march = new {
					id = id, type = api, from_x = 3, from_y = 5, to_x = WorldParam(request, "to_x"), to_y = WorldParam(request, "to_y"),
					general_id = WorldParam(request, "general_id"), dragon_id = WorldParam(request, "dragon_id"),
					run_at = UnixNow(), duration = 60, status = request.Method == "PUT" ? 2 : 1, units = units, job_id = id,
					ava_alliance_id = 1, ava_player_id = PLAYER_ID,
				}
			});
		}

		// The glory towers' leaderboards: type "dominate" or "king".
		Reply GloryTowers(Request request)
		{
			object record = request.Param("type") == "king"
				? (object)new { id = 1, rank = 1, alliance_name = "Allies", alliance_flag = (object)null, times = 2, realm = "Realm 1" }
				: new { id = 1, time = 3600, alliance_name = "Allies", alliance_flag = (object)null, realm = "Realm 1" };
			return Reply.Json(new { result = new { page = WorldParam(request, "page"), records = new[] { record } } });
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
}
