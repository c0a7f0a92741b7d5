// Stand-in for the game server (not the real server): the answers of the player's part. The
// player's generals (each in the compact form the client reads: [[id, template, max level, times
// merged, xp, level, created at, power], [skill id, level, max level]...]), the four assigned
// generals and the assistants (switched on; a general of quality 3 has two assistant slots, the
// second locked, which a held UnlockGeneral item opens), dismissing a general, the realms (game
// servers) and the move to another one (the
// sign-ins after it are on the new realm), the gacha (a free draw of a quality 1 general, a single
// draw and a ten draw of quality 3 ones paid in the capital's rubies), the quests of the manifest (QUESTS: the capital's
// buildings complete them, one bit a quest in the player's quest strings; a claim pays the quest's
// gold into the capital and its exp to the player), the might each level needs, the levels the
// player's exp reaches (LEVEL_EXP a level beyond PLAYER_LEVEL) and their claims (their resources go
// to the capital), renaming the player or the capital with a GeneralRename item (the player holds
// RENAME_ITEMS, and buys one for RENAME_PRICE where it is used), the campaign (its stages' battles
// and their reports), a new account's tutorial (from its first sign-in to its end) and the general
// dialog's (over as the client's general requests say; a new account's is not), the beginner
// protection's extension among the store's packages and the BI log. A refused request answers with
// an error status and a title.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using ProtoBuf;

namespace StandInServer
{
	public partial class GameServer
	{
		// The quests, recommended in this order (one bit a quest in the player's quest strings): each
		// asks for so many buildings of a type ("build") or one of them at a level ("upgrade"), and
		// pays gold into the capital.
		public static readonly Quest[] QUESTS = {
			new Quest("home_build_1", "Home", "build", 1, 100),
			new Quest("farm_build_1", "Farm", "build", 1, 100),
			new Quest("home_build_2", "Home", "build", 2, 200),
			new Quest("home_upgrade_1", "Home", "upgrade", 2, 200),
			new Quest("mine_build_1", "Mine", "build", 1, 100),
			new Quest("quarry_build_1", "Quarry", "build", 1, 100),
			new Quest("lumbermill_build_1", "Lumbermill", "build", 1, 100),
		};
		// The gacha events: their ids, their cost in rubies and how many generals a draw gives.
		public const int GACHA_FREE = 1;
		public const int GACHA_TIME_1 = 2;
		public const int GACHA_TIME_10 = 3;
		public const int GACHA_TIME_1_RUBIES = 20;
		public const int GACHA_TIME_10_RUBIES = 180;
		public const int GENERAL_TEMPLATE = 101;
		// A paid draw's general: of quality 3, it takes assistants (two slots, the second locked;
		// the assistant page and the march dialog offer UnlockGeneral items to open it, which the
		// player holds none of until he buys one).
		public const int GENERAL_TEMPLATE_RARE = 102;
		public const string RARE_GENERAL_NAME = "paladin";
		public const string UNLOCK_ITEM = "UnlockGeneral";
		// The unlock items a locked slot takes (the game's table general_unlock_slot_item_use: one
		// for a quality 3 general's second slot).
		public const int UNLOCK_ITEMS_A_SLOT = 1;
		public const int GENERAL_SKILL = 201;
		// A paid draw's general's skills (StartPath.cs's skill templates, all of its race and open
		// from level 1); the other template's general has the first one.
		public static readonly int[] RARE_GENERAL_SKILLS = { GENERAL_SKILL, 202, 203, 204 };
		// The xp a general of either template gives the general it is absorbed into (StartPath.cs's
		// general template).
		public const int BASE_XP_FOR_ABSORB = 10;
		public const string RENAME_ITEM = "GeneralRename";
		// The player's first general (it can't be dismissed).
		public const int FIRST_GENERAL = 1;
		// How many GeneralRename items the player holds at first.
		public const int RENAME_ITEMS = 2;
		// A GeneralRename item's price in rubies (bought where it is used).
		public const int RENAME_PRICE = 50;
		// The might each level asks for: MIGHT_A_LEVEL * level * level.
		public const long MIGHT_A_LEVEL = 100;
		// The exp each level beyond PLAYER_LEVEL takes (a quest claimed pays EXP_A_GOLD exp for each
		// of its gold; the city's jobs a few tens).
		public const long LEVEL_EXP = 1000;
		public const int EXP_A_GOLD = 10;

		readonly object m_PlayerLock = new object();
		readonly SortedDictionary<int, List<List<int>>> m_Generals = new SortedDictionary<int, List<List<int>>>();
		readonly Dictionary<int, List<int>> m_Assistants = new Dictionary<int, List<int>>();
		readonly int[] m_Assigned = new int[4];
		int m_NextGeneral = FIRST_GENERAL;
		int m_FreeDraws = 1;
		string m_RealmId = REALM_ID.ToString();
		// A new account's tutorial runs (from its first sign-in to its end).
		bool m_InTutorial;
		// The general dialog's tutorial is over, as the client's general requests last said (a new
		// account starts without it).
		public bool GeneralFteComplete = true;
		// The start path's sign-in.
		HttpHandler m_Login;
		// The quests the player has claimed (the completed ones follow from the capital's buildings).
		public readonly List<string> ClaimedQuests = new List<string>();
		// The levels reached and claimed.
		readonly List<int> m_ClaimedLevels = new List<int>();

		partial void AddPlayerRoutes()
		{
			NewGeneral(1);
			// Each of the capital's attack marches is led by a general of its own (CityRoutes.cs).
			foreach (Dictionary<string, object> march in City.Marches.FindAll(m => (string)m["march_type"] == ATTACK_MARCH)) march["general_id"] = NewGeneral(1)[0][0];
			City.Generals = () => { lock (m_PlayerLock) return m_Generals.Values.Select(g => g.Select(part => new List<int>(part)).ToList()).ToList(); };
			City.GeneralSlots = () => { lock (m_PlayerLock) return AssistantList(); };
			HttpHandler login = Routes["api/login"];
			Routes["api/login"] = request => Reply.Json(Tutorial(SignIn(login, request)));
			m_Login = login;
			string generals = "api/cities/" + CAPITAL_ID + "/generals";
			Routes[generals] = Generals;
			Routes[generals + "/gacha_list"] = GachaList;
			Routes[generals + "/gacha"] = Gacha;
			Routes[generals + "/enhance"] = EnhanceGeneral;
			Routes[generals + "/evolve"] = EvolveGeneral;
			Routes[generals + "/*"] = AssistantSlots;
			Routes["api/player/assign_general"] = AssignGeneral;
			Routes["api/player/unassign_general"] = AssignGeneral;
			Routes["api/player_quests/claim.json"] = ClaimQuest;
			Routes["api/player/claim_levelup"] = ClaimLevelUp;
			Routes["api/player.json"] = PlayerJson;
			Routes["api/player_items/" + RENAME_ITEM + ".json"] = RenameByItem;
			Routes["api/player_items/" + UNLOCK_ITEM + ".json"] = UnlockAssistantSlot;
			Routes["api/player/fte_complete"] = FteComplete;
			Routes["api/realms"] = Realms;
			Routes["api/player/realm"] = ChangeRealm;
			Routes["api/log"] = request => Reply.Json(new Dictionary<string, object>());
			ManifestParts.Add(PlayerManifest);
			PlayerParts.Add(player => { lock (City.Lock) lock (m_PlayerLock) PlayerFields(player); });
			ItemsParts.Add(diff => {
				diff.store.Add(new ManifestItem { name = RENAME_ITEM, icon = RENAME_ITEM, type = "general", price = RENAME_PRICE, sale_price = RENAME_PRICE, player_level = 1, buyable = true, usable = true, visible = true });
				// It is used only by a general's locked slot (which names the general and the slot), never from the shop or the held items.
				diff.store.Add(new ManifestItem { name = UNLOCK_ITEM, icon = UNLOCK_ITEM, type = "general", price = 10, sale_price = 10, player_level = 1, buyable = true, usable = false, visible = true });
				// The shop sells it on its general tab.
				diff.sorted_items.Find(o => o.order_type == "general").order_list.Add(UNLOCK_ITEM);
			});
			lock (m_CommerceLock) PlayerItems[RENAME_ITEM] = RENAME_ITEMS;
		}

		// The quests (one type, "building", each rewarding its gold), the troops the campaign's
		// stages recommend and the might each level needs (level 1 first), beyond the player's level;
		// the realm's type.
		void PlayerManifest(ManifestReply manifest)
		{
			ManifestQuests building = new ManifestQuests { type = "building" };
			foreach (Quest quest in QUESTS) {
				ManifestQuest q = new ManifestQuest { name = quest.Name, category = "building", image = quest.Building, avatar = "cassandra", task_amount = quest.Amount };
				q.reward.Add(new ManifestPair { key = "gold", value = quest.Gold });
				q.reward.Add(new ManifestPair { key = "exp", value = EXP_A_GOLD * quest.Gold });
				building.list.Add(q);
				manifest.recommended_quests.Add(quest.Name);
			}
			manifest.quests.Add(building);
			// The troops the campaign's stages (1 to 10) recommend.
			ManifestRecommendedTroops campaign = new ManifestRecommendedTroops { type = "campaign" };
			for (int stage = 0; stage <= 10; stage++) {
				ManifestTroopList troops = new ManifestTroopList();
				troops.recommended_troop.Add(new ManifestPair { key = "Conscript", value = CampaignTroops(stage) });
				campaign.recommended_troops.Add(troops);
			}
			manifest.recommended_troops.Add(campaign);
			for (int level = 1; level <= PLAYER_LEVEL + 10; level++) manifest.level_for_mights.Add(MIGHT_A_LEVEL * level * level);
			// The generals' assistants are on.
			ManifestSwitch general = new ManifestSwitch { type = "general" };
			general.values.Add(new ManifestValue { key = "assistant_general", value_bool = true });
			manifest.switchs.Add(general);
			// The realm's type, as its sign-in tells it (a PvP realm's profile shows its PvP info).
			lock (m_PlayerLock) manifest.server_type = int.Parse(REALMS.First(r => r[0] == m_RealmId)[4]);
		}

		// ---- generals ----

		List<List<int>> NewGeneral(int level, int template = GENERAL_TEMPLATE)
		{
			int id = m_NextGeneral++;
			List<List<int>> general = new List<List<int>> {
				new List<int> { id, template, 20, 0, 0, level, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 10 * level },
			};
			foreach (int skill in template == GENERAL_TEMPLATE_RARE ? RARE_GENERAL_SKILLS : new[] { GENERAL_SKILL }) general.Add(new List<int> { skill, 1, 8 });
			m_Generals[id] = general;
			// An assistant slot: 0 empty, -1 locked, else the assistant's id.
			if (template == GENERAL_TEMPLATE_RARE) m_Assistants[id] = new List<int> { 0, -1 };
			return general;
		}

		List<Dictionary<string, object>> AssistantList()
		{
			return m_Assistants.Select(a => new Dictionary<string, object> { { "id", a.Key }, { "slot", a.Value } }).ToList();
		}

		static int IntParam(Request request, string name)
		{
			int value;
			return int.TryParse(request.Param(name), out value) ? value : 0;
		}

		Reply Generals(Request request)
		{
			lock (m_PlayerLock) {
				return Reply.Json(new Dictionary<string, object> { { "generals", m_Generals.Values.ToList() } });
			}
		}

		Dictionary<string, object> GachaEvent(int id, int rubies, int drawTimes)
		{
			int quality = id == GACHA_FREE ? 1 : 3;
			return new Dictionary<string, object> {
				{ "id", id }, { "count", 0 }, { "name", "gacha_" + id }, { "icon", "gacha" },
				{ "rubies", rubies }, { "discount_rubies", rubies }, { "tokens", 0 },
				{ "min_quality", quality }, { "max_quality", quality }, { "generals", new[] { id == GACHA_FREE ? GENERAL_TEMPLATE : GENERAL_TEMPLATE_RARE } },
				{ "draw_times", drawTimes },
			};
		}

		Dictionary<string, object> GachaListData()
		{
			return new Dictionary<string, object> {
				{ "live_opts_events", new object[0] },
				{ "jackpot_events", new object[0] },
				{ "free_event", GachaEvent(GACHA_FREE, 0, 1) },
				{ "time_1_event", GachaEvent(GACHA_TIME_1, GACHA_TIME_1_RUBIES, 1) },
				{ "time_10_event", GachaEvent(GACHA_TIME_10, GACHA_TIME_10_RUBIES, 10) },
				{ "free_times", m_FreeDraws },
			};
		}

		// A general request carries the client's general_fte_complete, which the player keeps.
		void KeepGeneralFte(Request request)
		{
			string complete = request.Param("general_fte_complete");
			if (complete != null) GeneralFteComplete = complete == "true";
		}

		Reply GachaList(Request request)
		{
			lock (m_PlayerLock) {
				KeepGeneralFte(request);
				return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
					{ "success", true }, { "gacha_list", GachaListData() }, { "free_times", m_FreeDraws },
				} } });
			}
		}

		// A draw: the free one while free draws are left (a general of quality 1), else paid in
		// rubies (of quality 3); refused when neither. The player as the login gives them is taken
		// after the locks (the parts take their own).
		Reply Gacha(Request request)
		{
			Dictionary<string, object> result;
			lock (City.Lock) lock (m_PlayerLock) {
				KeepGeneralFte(request);
				int id = IntParam(request, "gacha_id");
				int draws;
				if (id == GACHA_FREE) {
					if (m_FreeDraws <= 0) return Reply.Error(422, "no free draw left");
					m_FreeDraws--;
					draws = 1;
				} else if (id == GACHA_TIME_1 || id == GACHA_TIME_10) {
					int cost = id == GACHA_TIME_1 ? GACHA_TIME_1_RUBIES : GACHA_TIME_10_RUBIES;
					if (City.Rubies < cost) return Reply.Error(422, "not enough rubies");
					City.Rubies -= cost;
					draws = id == GACHA_TIME_1 ? 1 : 10;
				} else {
					return Reply.Error(404, "no such gacha");
				}
				List<List<List<int>>> drawn = new List<List<List<int>>>();
				for (int i = 0; i < draws; i++) drawn.Add(NewGeneral(1, id == GACHA_FREE ? GENERAL_TEMPLATE : GENERAL_TEMPLATE_RARE));
				result = new Dictionary<string, object> {
					{ "success", true }, { "free_times", m_FreeDraws }, { "general_list", drawn },
					{ "gacha_list", GachaListData() }, { "general_slot", AssistantList() },
				};
			}
			result["player"] = PlayerJson();
			return Reply.Json(new Dictionary<string, object> { { "result", result } });
		}

		// The feeders go into the target: each adds, as the client's preview does, half its xp and
		// its template's base_xp_for_absorb doubled for each of its merges (enhance), or a merge
		// (evolve).
		Reply UpdateGeneral(Request request, bool evolve)
		{
			lock (m_PlayerLock) {
				KeepGeneralFte(request);
				List<List<int>> target;
				if (!m_Generals.TryGetValue(IntParam(request, "target"), out target)) return Reply.Error(404, "no such general");
				List<int> feeders = new List<int>();
				foreach (string f in (request.Param("feeders") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) {
					int id = int.Parse(f);
					if (id == target[0][0] || !m_Generals.ContainsKey(id) || m_Assigned.Contains(id)) return Reply.Error(422, "general " + id + " cannot be fed");
					feeders.Add(id);
				}
				if (feeders.Count == 0) return Reply.Error(422, "no feeder");
				foreach (int id in feeders) {
					if (evolve) target[0][3]++;
					else target[0][4] += m_Generals[id][0][4] / 2 + (BASE_XP_FOR_ABSORB << m_Generals[id][0][3]);
					m_Generals.Remove(id);
					m_Assistants.Remove(id);
				}
				if (!evolve) target[0][5] = 1 + target[0][4] / 100;
				return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
					{ "success", true }, { "done", true }, { "target", target }, { "feeder_removed", feeders },
					{ "general_slot", AssistantList() },
				} } });
			}
		}

		Reply EnhanceGeneral(Request request) { return UpdateGeneral(request, false); }
		Reply EvolveGeneral(Request request) { return UpdateGeneral(request, true); }

		// Assign puts the general in the slot (0 to 3), unassign empties it.
		Reply AssignGeneral(Request request)
		{
			Dictionary<string, object> result;
			lock (City.Lock) lock (m_PlayerLock) {
				int slot = IntParam(request, "slot");
				int general = IntParam(request, "general_id");
				if (slot < 0 || slot >= m_Assigned.Length || !m_Generals.ContainsKey(general)) return Reply.Error(422, "cannot assign");
				bool assign = request.Path.EndsWith("/assign_general", StringComparison.Ordinal);
				if (assign) {
					for (int i = 0; i < m_Assigned.Length; i++) if (m_Assigned[i] == general) m_Assigned[i] = 0;
					m_Assigned[slot] = general;
				} else {
					if (m_Assigned[slot] != general) return Reply.Error(422, "not assigned there");
					m_Assigned[slot] = 0;
				}
				result = new Dictionary<string, object> { { "success", true }, { "general_slot", AssistantList() }, { "march_speed_multiplier", 1.0 } };
			}
			result["player"] = PlayerJson();
			return Reply.Json(new Dictionary<string, object> { { "result", result } });
		}

		// cities/{id}/generals/{general}/slot_swap, save_slot and slot_remove: the assistants of a
		// general; DELETE cities/{id}/generals/{general}.json dismisses it.
		Reply AssistantSlots(Request request)
		{
			if (request.Method == "DELETE") return DismissGeneral(request);
			lock (m_PlayerLock) {
				string[] parts = request.Path.Split('/');
				int general;
				if (parts.Length != 6 || !int.TryParse(parts[4], out general) || !m_Generals.ContainsKey(general)) return Reply.Error(404, "no such general");
				List<int> slot;
				if (!m_Assistants.TryGetValue(general, out slot)) m_Assistants[general] = slot = new List<int>();
				int index = IntParam(request, "index");
				switch (parts[5]) {
				case "save_slot":
					// The locks stay as the server has them: a locked slot stays locked, an open one
					// sent locked (the march dialog's copy from before its unlock) is empty.
					List<int> sent = (request.Param("assistant_general_ids") ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
					for (int i = 0; i < sent.Count; i++) sent[i] = i < slot.Count && slot[i] == -1 ? -1 : Math.Max(0, sent[i]);
					slot.Clear();
					slot.AddRange(sent);
					return Reply.Json(new Dictionary<string, object> { { "slot", slot } });
				case "slot_remove":
					if (index < 0 || index >= slot.Count || slot[index] <= 0) return Reply.Error(422, "no assistant there");
					slot[index] = 0;
					return Reply.Json(new Dictionary<string, object> { { "slot", slot } });
				case "slot_swap":
					// An open slot takes another general of quality 3 that assists nobody.
					int assistant = IntParam(request, "general_id");
					if (!m_Generals.ContainsKey(assistant) || m_Generals[assistant][0][1] != GENERAL_TEMPLATE_RARE || assistant == general
						|| m_Assistants.Values.Any(s => s.Contains(assistant)) || index < 0 || index >= slot.Count || slot[index] < 0) return Reply.Error(422, "cannot swap");
					slot[index] = assistant;
					return Reply.Json(new Dictionary<string, object> { { "general_slot", AssistantList() } });
				}
				return Reply.Error(404, "no route for " + request.Path);
			}
		}

		// DELETE player_items/UnlockGeneral.json: held unlock items open the general's (general_id)
		// locked assistant slot (index), which becomes empty; the answer is an item's use, with the
		// general's slots.
		Reply UnlockAssistantSlot(Request request)
		{
			if (request.Method != "DELETE") return Refused("no such request");
			int general = IntParam(request, "general_id"), index = IntParam(request, "index");
			List<int> slot;
			lock (m_CommerceLock) lock (m_PlayerLock) {
				if (!m_Assistants.TryGetValue(general, out slot) || index < 0 || index >= slot.Count || slot[index] != -1) return Refused("no locked slot there");
				int held;
				if (!PlayerItems.TryGetValue(UNLOCK_ITEM, out held) || held < UNLOCK_ITEMS_A_SLOT) return Refused("not enough items");
				PlayerItems[UNLOCK_ITEM] = held - UNLOCK_ITEMS_A_SLOT;
				slot[index] = 0;
				slot = new List<int>(slot);
			}
			return UsedItemReply(new Dictionary<string, object> { { "general_slot", new Dictionary<string, object> { { "id", general }, { "slot", slot } } } });
		}

		// A general in the form the officer quarter's answers carry.
		static Dictionary<string, object> GeneralObject(List<List<int>> general)
		{
			List<int> g = general[0];
			return new Dictionary<string, object> {
				{ "id", g[0] }, { "general_template_id", g[1] }, { "max_level", g[2] }, { "merged_times", g[3] }, { "xp", g[4] },
				{ "level", g[5] }, { "creat_at", g[6] }, { "power", g[7] },
				{ "skills", general.Skip(1).Select(k => new Dictionary<string, int> { { "id", k[0] }, { "level", k[1] }, { "maxlevel", k[2] } }).ToList() },
			};
		}

		// The first general and an assigned one stay; a dismissed one also leaves the assistant
		// slots. The answer has the generals left and the officer quarter's counts (it keeps a
		// general more than its level).
		Reply DismissGeneral(Request request)
		{
			int id;
			string name = request.Path.Split('/').Last();
			if (!name.EndsWith(".json", StringComparison.Ordinal) || !int.TryParse(name.Substring(0, name.Length - ".json".Length), out id)) return Reply.Error(404, "no route for " + request.Path);
			lock (City.Lock) lock (m_PlayerLock) {
				if (!m_Generals.ContainsKey(id)) return Reply.Error(404, "no such general");
				if (id == FIRST_GENERAL || m_Assigned.Contains(id)) return Reply.Error(422, "general " + id + " cannot be dismissed");
				m_Generals.Remove(id);
				m_Assistants.Remove(id);
				foreach (List<int> slot in m_Assistants.Values) slot.Remove(id);
				Dictionary<string, object> quarter = City.Buildings.Find(b => (string)b["type"] == "OfficerQuarter");
				return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
					{ "generals", m_Generals.Values.Select(GeneralObject).ToList() },
					{ "allowed_general_quantity", OfficerQuarterCapacity(quarter == null ? 0 : (int)quarter["level"]) }, { "owned_general_quanity", m_Generals.Count },
				} } });
			}
		}

		// ---- realms ----

		// The realms: the player's (a PvE realm), a PvP realm and an exclusive one from level 10; each
		// one's language by its name, as the realm's row shows it and the language filter picks it.
		static readonly string[][] REALMS = {
			new[] { REALM_ID.ToString(), "Realm 1", "English", "0", "0" },
			new[] { "2", "Realm 2", "English", "1", "1" },
			new[] { "3", "Realm 3", "English", "1", "3" },
		};

		Reply Realms(Request request)
		{
			Dictionary<string, object> player = PlayerJson();
			lock (City.Lock) lock (m_PlayerLock) {
				return Reply.Json(new Dictionary<string, object> { { "result", REALMS.Select(r => new Dictionary<string, object> {
					{ "id", r[0] }, { "name", r[1] }, { "language", r[2] }, { "fullness", "low" }, { "current", r[0] == m_RealmId },
					{ "player", r[0] == REALM_ID.ToString() ? player : null }, { "pvp", int.Parse(r[3]) }, { "server_type", int.Parse(r[4]) },
					{ "min_player_level", r[4] == "3" ? "10" : "1" },
				}).ToList() } });
			}
		}

		// The move to another realm (not the one the player is on).
		Reply ChangeRealm(Request request)
		{
			lock (m_PlayerLock) {
				string realm = request.Param("realm_id");
				if (realm == m_RealmId || !REALMS.Any(r => r[0] == realm)) return Reply.Error(422, "cannot move to realm " + realm);
				m_RealmId = realm;
				return Reply.Json(new Dictionary<string, object> { { "status", true } });
			}
		}

		// ---- the player ----

		// The beginner protection's extension: a product of its own among the store's invisible ones
		// (CommerceRoutes.cs).
		public const string PROTECTION_PRODUCT = "beginner_protection";

		// This part's fields of the player (the caller holds City.Lock and m_PlayerLock): the name,
		// the level its exp reaches, the realm, the assigned generals, the level-ups to claim, the
		// campaign's stage and the protection extension; the glory the glory leaderboard ranks the
		// player by (its two weeks').
		void PlayerFields(Dictionary<string, object> player)
		{
			player["name"] = City.PlayerName;
			player["glory"] = LEADERBOARD_WEEKS[GLORY_LEADERBOARD][0][1] + LEADERBOARD_WEEKS[GLORY_LEADERBOARD][1][1];
			player["level"] = City.Level;
			player["realm_id"] = int.Parse(m_RealmId);
			player["realm_name"] = REALMS.First(r => r[0] == m_RealmId)[1];
			player["assigned_generals"] = m_Assigned.ToArray();
			player["general_fte_complete"] = GeneralFteComplete;
			player["levelup_message"] = LevelUpMessages();
			// The campaign's stage the player is at and the reports of the stages attacked, and the
			// beginner protection's extension the player may buy.
			player["current_npc_instance_id"] = m_CampaignStage;
			player["npc_instance_reports"] = new Dictionary<string, string>(m_StageReports);
			player["beginner_protection_extension"] = true;
		}

		// ---- the campaign ----

		// The campaign's stages are a short march away. A stage falls to a march of the troops it
		// recommends (the manifest's), whose troops come home, and the player goes on to the next;
		// either way the battle's report goes to the mailbox (AllianceRoutes.cs) and is the
		// stage's in the player's npc_instance_reports. Spies sent there report its troops.
		public const int CAMPAIGN_MARCH_SECONDS = 5;
		const int CAMPAIGN_STAGES = 10;
		int m_CampaignStage = 1;
		readonly Dictionary<string, string> m_StageReports = new Dictionary<string, string>();

		static int CampaignTroops(int stage)
		{
			return 20 * (stage + 1);
		}

		// The stage a campaign march may attack or spy on (the last one stays open once reached).
		public int CampaignStage()
		{
			lock (m_PlayerLock) return Math.Min(m_CampaignStage, CAMPAIGN_STAGES);
		}

		// A campaign march's battle where it arrives, its report in the mail (the caller holds
		// City.Lock): won, the player goes on to the next stage and the march comes home.
		bool CampaignBattle(Dictionary<string, object> march)
		{
			int stage = (int)march["instance_id"], troops = CampaignTroops(stage);
			Dictionary<string, int> units = (Dictionary<string, int>)march["units"];
			bool won = units.Values.Sum() >= troops;
			Dictionary<string, object> report = new Dictionary<string, object> {
				{ "winner", won ? "attacker" : "defender" },
				{ "attacker", PlayerSide(march, (troop, count) => won ? count : 0) },
				{ "defender", StageSide(stage, new Dictionary<string, int[]> { { "Conscript", new[] { troops, won ? 0 : troops, 0 } } }) },
			};
			AddReport("stage " + stage, report);
			lock (m_PlayerLock) {
				if (won && stage == m_CampaignStage && stage < CAMPAIGN_STAGES) m_CampaignStage++;
				m_StageReports[stage.ToString()] = report["id"].ToString();
			}
			return won;
		}

		// A campaign spy march's report where it arrives (the caller holds City.Lock): the stage's
		// troops, as a tile's spy report holds its keepers'. It fights nothing and the player's stage
		// stays; the report is the stage's.
		void CampaignSpyReport(Dictionary<string, object> march)
		{
			int stage = (int)march["instance_id"];
			Dictionary<string, object> report = new Dictionary<string, object> {
				{ "winner", "attacker" }, { "attacker", PlayerSide(march, (troop, count) => count) }, { "defender", StageSide(stage, new Dictionary<string, int[]>()) },
				{ "intel", new Dictionary<string, object> { { "defenders", new Dictionary<string, int> { { "Conscript", CampaignTroops(stage) } } }, { "resources", new Dictionary<string, long>() } } },
			};
			AddReport("stage " + stage, report, "SpyReport");
			lock (m_PlayerLock) m_StageReports[stage.ToString()] = report["id"].ToString();
		}

		// A stage's side of a report: its troops, at no place of the map.
		static Dictionary<string, object> StageSide(int stage, Dictionary<string, int[]> units)
		{
			return new Dictionary<string, object> { { "player_id", 0 }, { "name", "stage " + stage }, { "player_level", stage },
				{ "location", new Dictionary<string, object> { { "x", -1 }, { "y", -1 }, { "name", "stage " + stage } } }, { "units", units } };
		}

		// The items the player holds (taken before this part's locks, as the shop takes the city's
		// after its own).
		Dictionary<string, int> HeldItems()
		{
			lock (m_CommerceLock) return new Dictionary<string, int>(PlayerItems);
		}

		static string QuestBits(List<string> quests)
		{
			int value = 0;
			for (int i = 0; i < QUESTS.Length; i++) if (quests.Contains(QUESTS[i].Name)) value |= 1 << i;
			return value.ToString("x" + ((QUESTS.Length + 3) / 4));
		}

		// The quests the capital's buildings complete (the caller holds City.Lock).
		List<string> CompletedQuests()
		{
			return QUESTS.Where(q => q.Task == "build"
				? City.Buildings.Count(b => (string)b["type"] == q.Building && (int)b["level"] >= 1) >= q.Amount
				: City.Buildings.Any(b => (string)b["type"] == q.Building && (int)b["level"] >= q.Amount)).Select(q => q.Name).ToList();
		}

		// The caller holds City.Lock and m_PlayerLock.
		Dictionary<string, object> PlayerQuests()
		{
			// A claimed quest is no longer among the completed ones (the client lists those as claimable).
			return new Dictionary<string, object> { { "completed", QuestBits(CompletedQuests().Except(ClaimedQuests).ToList()) }, { "claimed", QuestBits(ClaimedQuests) } };
		}

		// A completed quest is claimed once; its gold goes to the capital.
		Reply ClaimQuest(Request request)
		{
			Dictionary<string, int> items = HeldItems();
			Dictionary<string, object> body;
			lock (City.Lock) lock (m_PlayerLock) {
				string name = request.Param("quest_name");
				if (!CompletedQuests().Contains(name) || ClaimedQuests.Contains(name)) return Reply.Error(422, "quest " + name + " cannot be claimed");
				ClaimedQuests.Add(name);
				City.Settle();
				int gold = QUESTS.First(q => q.Name == name).Gold;
				City.Refund(new Dictionary<string, long> { { "gold", gold } });
				City.Exp += EXP_A_GOLD * gold;
				body = new Dictionary<string, object> {
					{ "result", new Dictionary<string, object> { { "success", true }, { "items", items }, { "cities", new[] { City.Json() } } } },
					{ "player_quests", PlayerQuests() },
				};
			}
			((Dictionary<string, object>)body["result"])["player"] = PlayerJson();
			return Reply.Json(body);
		}

		static Dictionary<string, long> LevelRewards(int level)
		{
			return new Dictionary<string, long> { { "food", 1000 * level }, { "wood", 1000 * level }, { "stone", 1000 * level }, { "ore", 1000 * level }, { "gold", 100 * level } };
		}

		// The levels reached and not claimed yet (the caller holds City.Lock and m_PlayerLock).
		List<int> LevelsToClaim()
		{
			return Enumerable.Range(PLAYER_LEVEL + 1, City.Level - PLAYER_LEVEL).Except(m_ClaimedLevels).ToList();
		}

		List<Dictionary<string, object>> LevelUpMessages()
		{
			return LevelsToClaim().Select(level => new Dictionary<string, object> {
				{ "title", "level " + level },
				{ "level", level },
				{ "current", new Dictionary<string, object> { { "rewards", new Dictionary<string, object> { { "resources", LevelRewards(level) } } } } },
			}).ToList();
		}

		// The rewards of a reached level go to the capital and the level leaves the list; the
		// answer carries the city.
		Reply ClaimLevelUp(Request request)
		{
			int level = IntParam(request, "level");
			lock (City.Lock) {
				lock (m_PlayerLock) {
					if (!LevelsToClaim().Contains(level)) return Reply.Error(422, "level not reached or claimed");
					m_ClaimedLevels.Add(level);
				}
				City.Settle();
				City.Refund(LevelRewards(level));
			}
			JToken city = SignIn(Routes["api/login"], request)["capital"];
			lock (City.Lock) lock (m_PlayerLock) {
				return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "levelup_message", LevelUpMessages() }, { "city", city } } } });
			}
		}

		// The sign-in of the start path with this part's state (the player's fields come as a part of
		// the login's player): the realm and its type, the quests, and the generals (and the Great Dragon) in the
		// capital.
		JObject SignIn(HttpHandler login, Request request)
		{
			JObject signIn = JObject.Parse(Encoding.UTF8.GetString(login(request).Body));
			lock (City.Lock) lock (m_PlayerLock) {
				signIn["realm_id"] = int.Parse(m_RealmId);
				// The realm's type (an exclusive realm's welcome shows on its first start).
				signIn["server_type"] = int.Parse(REALMS.First(r => r[0] == m_RealmId)[4]);
				// The quests' go-to guidance is on.
				signIn["guidance_task_switch"] = true;
				signIn["player_quests_on_login"] = JToken.FromObject(PlayerQuests());
				signIn["capital"]["generals"] = JToken.FromObject(m_Generals.Values.ToList());
				signIn["capital"]["general_slot"] = JToken.FromObject(AssistantList());
				// The tutorial's offline answers read the city's resources and its Great Dragon.
				if (signIn["capital"]["resources"] == null) {
					signIn["capital"]["resources"] = JToken.FromObject(new Dictionary<string, long> { { "gold", 1000 }, { "food", 1000 }, { "wood", 1000 }, { "stone", 1000 }, { "ore", 1000 } });
				}
				if (signIn["capital"]["all_dragons"] == null) {
					signIn["capital"]["all_dragons"] = JToken.FromObject(new[] { new Dictionary<string, object> {
						{ "type", "GreatDragon" }, { "level", 1 }, { "life", 0 }, { "maximum_life", 0 }, { "is_in_city", true }, { "name", "Great Dragon" },
					} });
				}
			}
			return signIn;
		}

		// GET the player; PUT renames it (a name of 2 to 16 characters).
		Reply PlayerJson(Request request)
		{
			lock (City.Lock) lock (m_PlayerLock) {
				if (request.Method == "PUT") {
					string name = (request.Param("player[name]") ?? string.Empty).Trim();
					if (name.Length < 2 || name.Length > 16) return Reply.Error(422, "name must be 2 to 16 characters");
					City.PlayerName = name;
				}
			}
			return Reply.Json(PlayerJson());
		}

		// DELETE player_items/GeneralRename.json uses a held rename item on the player, the capital or a dragon.
		Reply RenameByItem(Request request)
		{
			if (request.Method != "DELETE") return Reply.Error(422, "cannot rename");
			return Rename(request, 0);
		}

		// A rename item used on the player, the capital or a dragon the player has (target "player",
		// "city" or "dragon" with its dragon_type; a name of 2 to 16 characters, as the client's input
		// allows): a held one, or one bought for price rubies (player_items/buy_and_use.json,
		// CommerceRoutes.cs). A dragon's rename answers the city with its dragons.
		Reply Rename(Request request, int price)
		{
			string name = (request.Param("name") ?? string.Empty).Trim();
			string target = request.Param("target");
			int dragon = target == "dragon" ? DragonId(request.Param("dragon_type")) : -1;
			bool hasDragon;
			lock (m_Dragons) hasDragon = dragon > 0 && DragonLevel.ContainsKey(dragon);
			if (target != "player" && target != "city" && !hasDragon) return Reply.Error(422, "cannot rename " + target);
			if (name.Length < 2 || name.Length > 16) return Reply.Error(422, "name must be 2 to 16 characters");
			if (price > 0) lock (City.Lock) {
				if (City.Rubies < price) return Reply.Error(422, "not enough rubies");
				City.Rubies -= price;
			} else lock (m_CommerceLock) {
				int held;
				if (!PlayerItems.TryGetValue(RENAME_ITEM, out held) || held < 1) return Reply.Error(422, "not enough items");
				PlayerItems[RENAME_ITEM] = held - 1;
			}
			if (hasDragon) {
				lock (m_Dragons) DragonNames[dragon] = name;
				return ItemsAndCity();
			}
			lock (City.Lock) {
				if (target == "player") City.PlayerName = name; else City.Name = name;
			}
			return UsedItemReply();
		}

		// A new account's sign-in starts its tutorial, which goes on, though the device signs in
		// again, until the account ends it.
		// Its capital holds the five first resources only (the dragons' come later).
		JObject Tutorial(JObject signIn)
		{
			lock (m_PlayerLock) {
				if (!(bool)signIn["fte_complete"]) m_InTutorial = true;
				signIn["fte_complete"] = !m_InTutorial;
				// A new account has not had the general dialog's tutorial.
				if (m_InTutorial) GeneralFteComplete = false;
				signIn["player"]["general_fte_complete"] = GeneralFteComplete;
			}
			JObject resources = signIn["capital"]["resources"] as JObject;
			if (!(bool)signIn["fte_complete"] && resources != null)
				foreach (JProperty resource in resources.Properties().ToList())
					if (Array.IndexOf(FIRST_RESOURCES, resource.Name) < 0) resource.Remove();
			return signIn;
		}

		static readonly string[] FIRST_RESOURCES = { "gold", "food", "wood", "stone", "ore" };

		// The tutorial is over: the answer is a new sign-in.
		Reply FteComplete(Request request)
		{
			lock (m_PlayerLock) m_InTutorial = false;
			JObject signIn = SignIn(m_Login, request);
			signIn["fte_complete"] = true;
			return Reply.Json(signIn);
		}
	}

	// A quest of the stand-in's table.
	public class Quest
	{
		public readonly string Name, Building, Task;
		public readonly int Amount, Gold;

		public Quest(string name, string building, string task, int amount, int gold)
		{
			Name = name; Building = building; Task = task; Amount = amount; Gold = gold;
		}
	}

	// The player's part of the manifest, with the field numbers of the client's privetor.ProtoManifest.
	public partial class ManifestReply
	{
		[ProtoMember(18)] public List<ManifestQuests> quests = new List<ManifestQuests>();
		[ProtoMember(19)] public List<string> recommended_quests = new List<string>();
		[ProtoMember(22)] public List<long> level_for_mights = new List<long>();
		[ProtoMember(47)] public int server_type;
	}

	[ProtoContract]
	public class ManifestQuests
	{
		[ProtoMember(1, IsRequired = true)] public string type;
		[ProtoMember(2)] public List<ManifestQuest> list = new List<ManifestQuest>();
	}

	[ProtoContract]
	public class ManifestQuest
	{
		[ProtoMember(1, IsRequired = true)] public string name;
		[ProtoMember(2, IsRequired = true)] public bool recommended = true;
		[ProtoMember(3, IsRequired = true)] public string category;
		[ProtoMember(4, IsRequired = true)] public string image;
		[ProtoMember(5, IsRequired = true)] public string avatar;
		[ProtoMember(8)] public List<ManifestPair> reward = new List<ManifestPair>();
		[ProtoMember(9)] public int task_amount;
		[ProtoMember(10, IsRequired = true)] public string reward_armor = string.Empty;
	}
}
