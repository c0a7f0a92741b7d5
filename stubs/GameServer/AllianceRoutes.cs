// Stand-in for the game server (not the real server): the answers to the alliance part's jobs.
// One alliance ("Alliance One", id 1) led by another player, with one player asking to join, and
// the Raiders, who take players by application only; the
// returning player joins it (or starts outside it), and from then on its members, wall, reports,
// help requests, gifts and flag answer from the little state kept here. Chat echoes each message
// to the players on the socket; mail holds one player's mail, one battle report and the reports of
// the player's battles (WorldRoutes' marches); the block list
// is kept per kind; the daily sign-in counts the player's sign-ins; the grotto offers three relics
// and explores one at a time (in seconds), while the player's fellow members explore too. The alliance base keeps its resources, items, buildings, research,
// jobs and log (donations give the player tokens; the shop sells the base's items for them); the
// grotto's soul pieces and souls are the soul module's (DragonRoutes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using ProtoBuf;

namespace StandInServer
{
	public partial class GameServer
	{
		public const int ALLIANCE_ID = 1;
		public const string ALLIANCE_NAME = "Alliance One";
		public const int LEADER_ID = 2;
		public const string LEADER_NAME = "Leader";
		public const int APPLICANT_ID = 3;
		public const string APPLICANT_NAME = "Applicant";
		public const int NEWCOMER_ID = 5;
		// The Raiders' id, past those the player's alliances take (the lowest free one).
		public const int RAIDERS_ID = 9;
		public const int ALLIANCE_MEMBER_LIMIT = 50;
		// Each role's rights, highest first (the manifest's permissions): any but a vassal decides
		// on the applicants and the members' roles.
		static readonly Dictionary<string, string[]> ROLE_RIGHTS = new Dictionary<string, string[]> {
			{ "overlord", new[] { "members", "roles", "message", "description", "flag" } },
			{ "lord", new[] { "members", "roles", "message" } },
			{ "leader", new[] { "members", "roles" } },
			{ "vassal", new string[0] },
		};
		public const string NEWCOMER_NAME = "Newcomer";
		// Feature code of the alliance sign-in, and its function codes (the client's fc and
		// FeatureFunCode).
		public const int FC_ALLIANCE_SIGN = 6;
		public const int SIGN_IN_INFO = 0;
		public const int SIGN_IN = 2;
		public const int SIGN_IN_CLAIM = 4;
		// Feature code of the alliance base's grotto, its function codes, and an exploration's
		// length in seconds: the allies' explorations run an hour, the player's is over in seconds
		// (so it may be claimed while one looks on).
		public const int FC_GROTTO = 9;
		public const int GROTTO_MY_EXPLORE = 0;
		public const int GROTTO_START = 4;
		public const int EXPLORE_DURATION = 3600;
		public const int MY_EXPLORE_SECONDS = 3;
		// Seconds a help request stays open, and before the player may ask again.
		public const int REQUEST_DURATION = 3600;
		public const int REQUEST_COOL_DOWN = 900;

		// The alliances' state; requests come on several threads.
		readonly object m_AllianceLock = new object();
		// The realm's alliances: Alliance One, the Raiders, and those the player founds.
		readonly List<AllianceRecord> m_Alliances = new List<AllianceRecord> { AllianceOne(), Raiders() };
		// The player's alliance's id, 0 outside any.
		int m_PlayerAlliance;
		// The alliance's help requests: the leader's, asking for food (request type 1) and for
		// conscripts to reinforce his city (type 0), and the player's.
		readonly List<Dictionary<string, object>> m_Requests = new List<Dictionary<string, object>> {
			LeadersRequest(100, 1, "food", 500, 200, "Food, please."), LeadersRequest(101, 0, "Conscript", 50, 0, "Conscripts, please.") };
		int? m_RequestEndAt;
		// The base's alliance (the one that founded it; 0 before) and its tile.
		int m_BaseAlliance;
		int m_BaseX, m_BaseY;
		public const int BASE_MIGHT = 1000;
		// The players the player blocked, by kind (1 chat, 2 mail), with when (Unix seconds).
		// The players reported for what they said in chat: the player, the message, its room.
		readonly List<string[]> m_AbuseReports = new List<string[]>();
		readonly Dictionary<int, Dictionary<int, int>> m_Blocked = new Dictionary<int, Dictionary<int, int>> { { 1, new Dictionary<int, int>() }, { 2, new Dictionary<int, int>() } };
		int m_SignInCounter;
		long m_SignedInAt;
		int m_SignInClaimed;
		readonly List<uint> m_Relics = new List<uint> { 0, 1, 2 };
		GrottoExplore m_Explore;
		uint m_ExploredTimes;

		// An alliance of the realm: its members (player ids, the founder first) and their roles (one
		// the overlord), the players asking to join, what its officers write and set.
		class AllianceRecord
		{
			public int Id;
			public string Name;
			public string Description;
			public string Message = "Welcome.";
			public readonly List<int> Members = new List<int>();
			public readonly Dictionary<int, string> Roles = new Dictionary<int, string>();
			public readonly List<int> Applicants = new List<int>();
			// What each player asking to join wrote (the client's JSON of name, style, online time,
			// distance, cities and comment); a "maybe" keeps them asking, marked.
			public readonly Dictionary<int, string> Comments = new Dictionary<int, string>();
			public readonly List<int> Maybe = new List<int>();
			// Who may join: at once (open enrollment) or by asking (open application), between levels;
			// when its members play (1 for each six hours of the day they do, from midnight) and what
			// they play for (1 for each of: friendship, raiding, casual play, growth, role play).
			public readonly Dictionary<string, object> Recruitment = new Dictionary<string, object> {
				{ "min_level", 1 }, { "max_level", 100 }, { "open_enrollment", true }, { "open_application", true },
				{ "period_list", new int[4] }, { "tag_list", new int[5] } };
			// Its stance toward other alliances by their id: "1" friendly, "0" hostile (neutral when
			// none).
			public readonly Dictionary<int, string> Diplomacy = new Dictionary<int, string>();
			// The messages on its wall, the newest first, and the next one's id.
			public readonly List<Dictionary<string, object>> Walls = new List<Dictionary<string, object>>();
			public int NextWall = 1;
			public readonly Dictionary<string, string> Flag = new Dictionary<string, string> {
				{ "shape", "shape1" }, { "shape_color", "ff0000" }, { "pattern", "pattern1" },
				{ "pattern_color", "00ff00" }, { "emblem", "emblem1" }, { "emblem_color", "0000ff" } };

			// The overlord's player id.
			public int Overlord { get { return Members.Find(id => Roles[id] == "overlord"); } }

			public void Ask(int playerId, string comment)
			{
				if (!Applicants.Contains(playerId)) Applicants.Add(playerId);
				Comments[playerId] = comment;
			}

			public void Add(int playerId, string role)
			{
				Applicants.Remove(playerId);
				Maybe.Remove(playerId);
				Members.Add(playerId);
				Roles[playerId] = role;
			}
		}

		// Alliance One: led by another player, one player asking to join; for newbies, playing
		// from midnight to noon.
		static AllianceRecord AllianceOne()
		{
			AllianceRecord one = new AllianceRecord { Id = ALLIANCE_ID, Name = ALLIANCE_NAME, Description = "The first alliance." };
			one.Recruitment["period_list"] = new[] { 1, 1, 0, 0 };
			one.Recruitment["tag_list"] = new[] { 1, 0, 0, 0, 0 };
			one.Add(LEADER_ID, "overlord");
			one.Ask(APPLICANT_ID, Application(APPLICANT_NAME, "Let me in."));
			return one;
		}

		// The Raiders: led by the raider, playing in the evening for raiding; they take players
		// by application only.
		static AllianceRecord Raiders()
		{
			AllianceRecord raiders = new AllianceRecord { Id = RAIDERS_ID, Name = "Raiders", Description = "We raid." };
			raiders.Add(RAIDER_ID, "overlord");
			raiders.Recruitment["open_enrollment"] = false;
			raiders.Recruitment["period_list"] = new[] { 0, 0, 0, 1 };
			raiders.Recruitment["tag_list"] = new[] { 0, 1, 0, 0, 0 };
			return raiders;
		}

		// A help request of Alliance One's leader, open for the next hour.
		static Dictionary<string, object> LeadersRequest(int id, int type, string what, int quantity, int donated, string message)
		{
			return new Dictionary<string, object> {
				{ "id", id }, { "created_at", Now() - 60 }, { "end_at", Now() + REQUEST_DURATION }, { "alliance_id", ALLIANCE_ID },
				{ "player_id", LEADER_ID }, { "player_name", LEADER_NAME }, { "x", RowCity(LEADER_ID)[0] }, { "y", RowCity(LEADER_ID)[1] }, { "request_type", type },
				{ "sub_type", what }, { "quantity", quantity }, { "donated_quantity", donated }, { "message", message } };
		}

		// The application of one of the realm's players, as the client writes it.
		static string Application(string name, string comment)
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string> {
				{ "name", name }, { "style", "" }, { "online", "" }, { "distance", "near" }, { "cities", "1" }, { "comment", comment } });
		}

		// The other players of the realm, and their might.
		static readonly Dictionary<int, string> PLAYER_NAMES = new Dictionary<int, string> {
			{ PLAYER_ID, "Player" }, { LEADER_ID, LEADER_NAME }, { APPLICANT_ID, APPLICANT_NAME }, { RAIDER_ID, RAIDER_NAME }, { NEWCOMER_ID, NEWCOMER_NAME } };
		static readonly Dictionary<int, long> PLAYER_MIGHT = new Dictionary<int, long> {
			{ LEADER_ID, 5000 }, { APPLICANT_ID, 800 }, { RAIDER_ID, 900 }, { NEWCOMER_ID, 600 } };

		// A player's might: the player's own (PlayerMight), the others' theirs.
		long MightOf(int playerId)
		{
			return playerId == PLAYER_ID ? PlayerMight() : PLAYER_MIGHT[playerId];
		}

		AllianceRecord AllianceById(int id)
		{
			return m_Alliances.Find(a => a.Id == id);
		}

		// The player's alliance, or null.
		AllianceRecord PlayersAlliance()
		{
			return AllianceById(m_PlayerAlliance);
		}

		bool InAlliance { get { return m_PlayerAlliance != 0; } }

		// The alliance a player of the realm is a member of (its id), or 0.
		int AllianceOf(int playerId)
		{
			AllianceRecord alliance = m_Alliances.Find(a => a.Members.Contains(playerId));
			return alliance == null ? 0 : alliance.Id;
		}

		// The realm's alliances' names by their id, as the map names them.
		Dictionary<string, object> AllianceNames()
		{
			lock (m_AllianceLock) return m_Alliances.ToDictionary(a => a.Id.ToString(), a => (object)new Dictionary<string, string> { { "name", a.Name } });
		}

		string PlayerRole { get { AllianceRecord mine = PlayersAlliance(); return mine == null ? null : mine.Roles[PLAYER_ID]; } }

		partial void AddAllianceRoutes()
		{
			Routes["api/alliances"] = SearchAlliances;
			Routes["api/alliances.json"] = FoundAlliance;
			Routes["api/alliances/top_recommended_alliance"] = request => Reply.Json(new Dictionary<string, object> { { "alliance", Recommended() } });
			Routes["api/recommended_alliances"] = RecommendedAlliances;
			Routes["api/alliances/flags"] = request => Reply.Json(new Dictionary<string, object> { { "flags", new[] {
				new Dictionary<string, object> { { "name", "shape1" }, { "position", "shape" } },
				new Dictionary<string, object> { { "name", "pattern1" }, { "position", "pattern" } },
				new Dictionary<string, object> { { "name", "emblem1" }, { "position", "emblem" } } } } });
			Routes["api/alliances/change_flag"] = ChangeFlag;
			Routes["api/alliances/*"] = AllianceRoute;
			Routes["api/block_player"] = BlockPlayer;
			Routes["api/player/find_player"] = FindPlayer;
			Routes["api/chat_abuse_reports.json"] = ReportAbuse;
			Routes["api/reports.json"] = Mails;
			Routes["api/messages.json"] = SendMail;
			Routes["api/alliance_gifts.json"] = AllianceGifts;
			Routes["api/alliance_gifts/configuration"] = request => Reply.Json(new Dictionary<string, object> { { "alliance_gifts", new Dictionary<string, object> {
				{ "gift_expire_duration", 86400 },
				{ "gifts", new Dictionary<string, object> { { "1", new Dictionary<string, object> { { "points", GIFT_POINTS }, { "rubies", 0 }, { "desc", "alliance_gift.small" } } } } },
				{ "gift_level", GIFT_LEVELS.ToDictionary(l => l.Key.ToString(), l => (object)l.Value) } } } });
			Routes["api/alliance_bases/details"] = AllianceBaseDetails;
			Routes["api/alliance_bases/build_alliance_base"] = BuildAllianceBase;
			Routes["api/v8.3/chat_rotators/*"] = request => Reply.Json(new Dictionary<string, object> { { "chat_rotators", CHAT_ROTATORS } });

			JsonRoutes["chat_join"] = ChatJoin;
			JsonRoutes["chat_message"] = ChatMessage;
			JsonRoutes["chat_private"] = ChatMessage;
			JsonRoutes["chat_leave"] = (session, message) => { };

			ProtobufRoutes[Key(FC_ALLIANCE_SIGN, SIGN_IN_INFO)] = SignInInfo;
			ProtobufRoutes[Key(FC_ALLIANCE_SIGN, SIGN_IN)] = SignIn;
			ProtobufRoutes[Key(FC_ALLIANCE_SIGN, SIGN_IN_CLAIM)] = SignInClaim;
			ProtobufRoutes[Key(FC_GROTTO, GROTTO_MY_EXPLORE)] = MyExplore;
			ProtobufRoutes[Key(FC_GROTTO, GROTTO_START)] = StartExplore;
			AddAllianceBaseAndGrottoRoutes();

			// The alliance's gifts and help requests are on, with its member limit, each help
			// request's limits by player level and each role's rights (the officers page lists the
			// roles); the items of the gifts, the sign-in and the grotto.
			ManifestParts.Add(manifest => {
				foreach (KeyValuePair<string, string[]> role in ROLE_RIGHTS)
					manifest.permissions.Add(new ManifestPermission { type = role.Key, permission = role.Value.ToList() });
				manifest.open_alliance_gift = true;
				manifest.open_alliance_request = true;
				manifest.alliance_member_limit = ALLIANCE_MEMBER_LIMIT;
				manifest.alliance_request_limitation.Add(new ManifestIntList { value = Enumerable.Range(1, PLAYER_LEVEL).Select(level => 10 * level).ToList() });
				manifest.alliance_request_limitation.Add(new ManifestIntList { value = Enumerable.Range(1, PLAYER_LEVEL).Select(level => 1000 * level).ToList() });
			});
			ItemsParts.Add(diff => {
				diff.store.Add(new ManifestItem { name = GIFT_ITEM, icon = GIFT_ITEM, type = "chest", player_level = 1, usable = true, visible = true });
				diff.store.Add(new ManifestItem { name = "RelicTicket", icon = "RelicTicket", type = "general", player_level = 1, usable = false, visible = true });
				diff.store.Add(new ManifestItem { name = ALLIANCE_RENAME_ITEM, icon = ALLIANCE_RENAME_ITEM, type = "alliance", price = ALLIANCE_RENAME_PRICE, sale_price = ALLIANCE_RENAME_PRICE,
					player_level = 1, buyable = true, usable = true, visible = true });
			});
			Routes["api/player_items/" + ALLIANCE_RENAME_ITEM + ".json"] = request => request.Method == "DELETE" ? RenameAlliance(request, 0) : Reply.Error(422, "cannot rename");
			// The login names the player's gang (the chat rotator loads for a named one) and turns
			// the alliance bases on; the post-login tells the version of the chat rotator's banners.
			AddToStartAnswer("api/login", login => { login["gangster"] = "Player"; login["alliance_base_switch"] = true; });
			AddToStartAnswer("api/player/post_login", postLogin => postLogin["chat_rotator_cachebreaker"] = CHAT_ROTATORS_VERSION);
			// The player carries their alliance tokens and what is left of each kind's limit; one
			// in an alliance logs in with it.
			PlayerParts.Add(player => {
				lock (m_AllianceLock) {
					AddTokens(player);
					if (!InAlliance) return;
					player["alliance"] = AllianceJson(PlayersAlliance());
					player["alliance_role"] = PlayerRole;
				}
			});
		}


		// Adds to the top of an answer of the start (the login's, the post-login's), past what the
		// part lists hold.
		void AddToStartAnswer(string route, Action<Dictionary<string, object>> part)
		{
			HttpHandler answer = Routes[route];
			Routes[route] = request => {
				Reply reply = answer(request);
				if (reply.Status != 200) return reply;
				Dictionary<string, object> body = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(System.Text.Encoding.UTF8.GetString(reply.Body));
				part(body);
				return Reply.Json(body);
			};
		}

		// The chat rotator's banners and their version: a welcome, the alliances' (which takes the
		// player to them) and the sign-up's (which opens the pop-up login).
		const string CHAT_ROTATORS_VERSION = "1";
		static readonly object[] CHAT_ROTATORS = {
			new Dictionary<string, object> { { "title", "Welcome" }, { "img_file", "welcome" }, { "detail", "Welcome to the realm." },
				{ "destination", "none" }, { "roll_seconds", 10 }, { "sort", 1 }, { "active", 1 }, { "urgent", 0 } },
			new Dictionary<string, object> { { "title", "Alliances" }, { "img_file", "alliance" }, { "detail", "Join an alliance." },
				{ "destination", "alliance" }, { "roll_seconds", 10 }, { "sort", 2 }, { "active", 1 }, { "urgent", 0 } },
			new Dictionary<string, object> { { "title", "Sign up" }, { "img_file", "signup" }, { "detail", "Sign up to keep your realm." },
				{ "destination", "signup" }, { "roll_seconds", 10 }, { "sort", 3 }, { "active", 1 }, { "urgent", 0 } } };

		// ---- the alliance ----

		// A membership's id is its player's id plus MEMBERSHIP_BASE.
		const int MEMBERSHIP_BASE = 10;

		Dictionary<string, object> Member(AllianceRecord alliance, int playerId)
		{
			string role;
			bool approved = alliance.Roles.TryGetValue(playerId, out role);
			return new Dictionary<string, object> {
				{ "id", MEMBERSHIP_BASE + playerId }, { "player_id", playerId }, { "name", PLAYER_NAMES[playerId] }, { "role", role ?? "vassal" },
				{ "level", playerId == PLAYER_ID ? PLAYER_LEVEL : 5 }, { "might", MightOf(playerId) }, { "x", CityOf(playerId)[0] }, { "y", CityOf(playerId)[1] },
				{ "approved", approved ? 1 : alliance.Maybe.Contains(playerId) ? -1 : 0 }, { "comment", alliance.Comments.ContainsKey(playerId) ? alliance.Comments[playerId] : null }, { "created_at", "2020-01-01" }, { "created_at_i", 1577836800 + playerId },
				{ "last_login_at", "2020-01-02" }, { "last_login_at_i", 1577923200 + playerId },
			};
		}

		// A player as the alliance names him: a wall message's sender, the overlord.
		Dictionary<string, object> PlayerRecord(int playerId)
		{
			return new Dictionary<string, object> { { "id", playerId }, { "name", PLAYER_NAMES[playerId] },
				{ "level", playerId == PLAYER_ID ? PLAYER_LEVEL : 5 }, { "might", MightOf(playerId) } };
		}

		List<Dictionary<string, object>> Members(AllianceRecord alliance)
		{
			return alliance.Members.Select(id => Member(alliance, id)).ToList();
		}

		// An alliance's might: its members'.
		long Might(AllianceRecord alliance)
		{
			return alliance.Members.Sum(id => MightOf(id));
		}

		Dictionary<string, object> AllianceJson(AllianceRecord alliance)
		{
			lock (m_AllianceLock) {
				List<Dictionary<string, object>> members = Members(alliance);
				long might = Might(alliance);
				return new Dictionary<string, object> {
					{ "id", alliance.Id }, { "realm_id", REALM_ID }, { "name", alliance.Name }, { "description", alliance.Description },
					{ "message", alliance.Message }, { "might", might }, { "rank", 1 + m_Alliances.Count(a => Might(a) > might) },
					{ "member_count", members.Count }, { "unapproved_members_size", alliance.Applicants.Count },
					{ "min_level", alliance.Recruitment["min_level"] }, { "max_level", alliance.Recruitment["max_level"] }, { "open_enrollment", alliance.Recruitment["open_enrollment"] },
					{ "open_application", alliance.Recruitment["open_application"] }, { "period_list", alliance.Recruitment["period_list"] }, { "tag_list", alliance.Recruitment["tag_list"] },
					{ "gift_level", m_GiftLevel }, { "gift_points", m_GiftPoints },
					{ "distance_level", 1 }, { "has_alliance_base", alliance.Id == m_BaseAlliance }, { "flag", new Dictionary<string, string>(alliance.Flag) },
					{ "alliance_base_coordinates", alliance.Id == m_BaseAlliance ? new Dictionary<string, int> { { "x", m_BaseX }, { "y", m_BaseY } } : null },
					{ "overlord", PlayerRecord(alliance.Overlord) },
					{ "alliance_memberships", members }, { "signed_memberships", new int[0] },
					{ "friend", PlayersAlliance() != null && PlayersAlliance().Diplomacy.ContainsKey(alliance.Id) ? PlayersAlliance().Diplomacy[alliance.Id] : null },
				};
			}
		}

		// The player as the login gives them (each part's fields: items, name, might, ...), with
		// their alliance and role when in one: every answer that carries the player gives this one,
		// taken with no lock held (the parts take their own).
		Dictionary<string, object> PlayerJson()
		{
			Dictionary<string, object> player;
			lock (City.Lock) player = City.PlayerJson();
			foreach (Action<Dictionary<string, object>> part in PlayerParts) part(player);
			return player;
		}

		// alliances: the search by name, sorted by the field asked (an alliance's, or its overlord's
		// name), in the order asked ("asc", else descending).
		Reply SearchAlliances(Request request)
		{
			string q = request.Param("q") ?? string.Empty, sort = request.Param("sort") ?? "name";
			Func<Dictionary<string, object>, object> key = a => sort == "overlord_name" ? ((Dictionary<string, object>)a["overlord"])["name"] : a.ContainsKey(sort) ? a[sort] : null;
			List<Dictionary<string, object>> found;
			lock (m_AllianceLock)
				found = m_Alliances.Where(a => a.Name.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0).Select(AllianceJson).ToList();
			found = (request.Param("order") == "asc" ? found.OrderBy(key, Comparer<object>.Default) : found.OrderByDescending(key, Comparer<object>.Default)).ToList();
			return Reply.Json(new Dictionary<string, object> { { "alliances", found }, { "page", 1 }, { "total", 1 } });
		}

		// The alliance rename item, bought for its price where it is used.
		public const string ALLIANCE_RENAME_ITEM = "AllianceRename";
		public const int ALLIANCE_RENAME_PRICE = 50;

		// The overlord renames his alliance with a rename item (a held one, or one bought for price
		// rubies: player_items/buy_and_use.json, CommerceRoutes.cs): a name of 2 to 16 characters, as
		// the client's input allows, that no other alliance bears. The answer carries the player
		// with his alliance.
		Reply RenameAlliance(Request request, int price)
		{
			string name = (request.Param("name") ?? string.Empty).Trim();
			lock (m_AllianceLock) {
				AllianceRecord mine = PlayersAlliance();
				if (mine == null || PlayerRole != "overlord") return Reply.Error(403, "Only the overlord renames the alliance.");
				if (name.Length < 2 || name.Length > 16) return Reply.Error(422, "The name takes 2 to 16 characters.");
				if (m_Alliances.Exists(a => a != mine && string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase))) return Reply.Error(422, "That name is taken.");
				if (price > 0) lock (City.Lock) {
					if (City.Rubies < price) return Reply.Error(422, "not enough rubies");
					City.Rubies -= price;
				} else lock (m_CommerceLock) {
					int held;
					if (!PlayerItems.TryGetValue(ALLIANCE_RENAME_ITEM, out held) || held < 1) return Reply.Error(422, "not enough items");
					PlayerItems[ALLIANCE_RENAME_ITEM] = held - 1;
				}
				mine.Name = name;
			}
			return UsedItemReply();
		}

		// alliances.json: a new alliance the player founds and leads, with a name of its own, by a
		// player outside any alliance; the realm's players without one
		// (the applicant and the newcomer) ask to join it.
		Reply FoundAlliance(Request request)
		{
			string name = (request.Param("alliance[name]") ?? string.Empty).Trim();
			lock (m_AllianceLock) {
				if (name.Length == 0) return Reply.Error(422, "The alliance needs a name.");
				if (InAlliance) return Reply.Error(422, "You are in an alliance.");
				if (m_Alliances.Exists(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase))) return Reply.Error(422, "That name is taken.");
				AllianceRecord founded = new AllianceRecord { Id = Enumerable.Range(1, m_Alliances.Count + 1).First(id => AllianceById(id) == null), Name = name, Description = request.Param("alliance[description]") ?? string.Empty };
				founded.Add(PLAYER_ID, "overlord");
				if (AllianceOf(APPLICANT_ID) == 0) founded.Ask(APPLICANT_ID, Application(APPLICANT_NAME, "Let me in."));
				if (AllianceOf(NEWCOMER_ID) == 0) founded.Ask(NEWCOMER_ID, Application(NEWCOMER_NAME, "New here."));
				m_Alliances.Add(founded);
				m_PlayerAlliance = founded.Id;
				return Reply.Json(new Dictionary<string, object> { { "timestamp", Now() }, { "result", new Dictionary<string, object> { { "alliance", AllianceJson(founded) } } } });
			}
		}

		// The alliance the realm recommends to a player outside any: the first that takes players
		// at once.
		Dictionary<string, object> Recommended()
		{
			lock (m_AllianceLock) return AllianceJson(m_Alliances.Find(a => (bool)a.Recruitment["open_enrollment"]) ?? m_Alliances[0]);
		}

		// The alliances for the interests and play times the player checked (dash-joined 0/1 lists,
		// in the order of the alliances' tag_list and period_list): those that keep one of the
		// choices, the best match first, each matching by the share of the choices it keeps (in
		// percent); with nothing checked, the one recommended.
		Reply RecommendedAlliances(Request request)
		{
			int[] tags = Checks(request.Param("tags")), times = Checks(request.Param("availablities"));
			int asked = tags.Sum() + times.Sum();
			if (asked == 0)
				return Reply.Json(new Dictionary<string, object> { { "alliances", new[] { Recommended() } } });
			List<Dictionary<string, object>> matching = new List<Dictionary<string, object>>();
			lock (m_AllianceLock) {
				foreach (AllianceRecord alliance in m_Alliances) {
					int kept = Kept(tags, (int[])alliance.Recruitment["tag_list"]) + Kept(times, (int[])alliance.Recruitment["period_list"]);
					if (kept == 0) continue;
					Dictionary<string, object> json = AllianceJson(alliance);
					json["matching_score"] = 100f * kept / asked;
					matching.Add(json);
				}
			}
			return Reply.Json(new Dictionary<string, object> { { "alliances", matching.OrderByDescending(a => (float)a["matching_score"]).ToList() } });
		}

		static int[] Checks(string list)
		{
			return string.IsNullOrEmpty(list) ? new int[0] : list.Split('-').Select(c => c == "1" ? 1 : 0).ToArray();
		}

		// How many of the checked choices an alliance keeps.
		static int Kept(int[] checks, int[] kept)
		{
			return checks.Where((c, i) => c == 1 && i < kept.Length && kept[i] == 1).Count();
		}

		Reply ChangeFlag(Request request)
		{
			lock (m_AllianceLock) {
				AllianceRecord mine = PlayersAlliance();
				if (mine == null) return Reply.Error(422, "You are in no alliance.");
				foreach (string part in mine.Flag.Keys.ToList()) {
					string value = request.Param("alliance[" + part + "]");
					if (value != null) mine.Flag[part] = value;
				}
			}
			return Reply.Json(new Dictionary<string, object> { { "success", true } });
		}

		// alliances/{id}[/...]: the alliance, its memberships, wall, reports, diplomacy and help
		// requests.
		Reply AllianceRoute(Request request)
		{
			string[] parts = request.Path.Substring("api/alliances/".Length).Split('/');
			int id;
			AllianceRecord alliance;
			lock (m_AllianceLock)
				alliance = int.TryParse(parts[0].Replace(".json", string.Empty), out id) ? AllianceById(id) : null;
			if (alliance == null)
				return Reply.Error(404, "no such alliance");
			string what = parts.Length > 1 ? parts[1] : string.Empty;
			switch (what) {
			case "":
				if (request.Method == "PUT") {
					// The description, the message of the day, or the recruitment settings.
					int level;
					if (new[] { "min_level", "max_level" }.Any(bound => request.Param("alliance[" + bound + "]") != null && !int.TryParse(request.Param("alliance[" + bound + "]"), out level)))
						return Reply.Error(422, "A level is a number.");
					lock (m_AllianceLock) {
						alliance.Description = request.Param("alliance[description]") ?? alliance.Description;
						alliance.Message = request.Param("alliance[message]") ?? alliance.Message;
						// Each setting as the others read it: a list ("1-0-1-0"), a yes or no ("1"/"0"), a
						// level.
						foreach (string setting in alliance.Recruitment.Keys.ToList()) {
							string value = request.Param("alliance[" + setting + "]");
							if (value == null) continue;
							object had = alliance.Recruitment[setting];
							alliance.Recruitment[setting] = had is int[] ? value.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray()
								: had is bool ? value == "1" || value == "true" : (object)int.Parse(value);
						}
					}
					return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "alliance", AllianceJson(alliance) } } } });
				}
				lock (m_AllianceLock) {
					return Reply.Json(new Dictionary<string, object> {
						{ "timestamp", Now() }, { "alliance", AllianceJson(alliance) }, { "alliance_role", alliance.Id == m_PlayerAlliance ? PlayerRole : null },
						{ "alliance_request_end_at", m_RequestEndAt }, { "gift_num", m_Gifts.Count } });
				}
			case "memberships":
				return Memberships(request, alliance, parts);
			case "walls":
				return Walls(request, alliance, parts);
			case "reports":
				return AllianceReports(request, alliance, parts);
			case "diplomacy":
				return Diplomacy(request, alliance);
			case "alliance_requests":
				return AllianceRequests(request);
			}
			return Reply.Error(404, "no route for " + request.Path);
		}

		// alliances/{id}/diplomacy: the player's alliance's overlord or lords call another alliance
		// friendly (friend_id), hostile (foe_id), or neutral again (DELETE).
		Reply Diplomacy(Request request, AllianceRecord alliance)
		{
			lock (m_AllianceLock) {
				if (alliance.Id != m_PlayerAlliance || (PlayerRole != "overlord" && PlayerRole != "lord"))
					return Reply.Error(403, "Only the overlord and the lords set the alliance's diplomacy.");
				int target;
				bool friend = request.Param("friend_id") != null;
				if (!int.TryParse(request.Param(friend ? "friend_id" : "foe_id"), out target) || AllianceById(target) == null || target == alliance.Id)
					return Reply.Error(404, "no such alliance");
				if (request.Method == "DELETE") alliance.Diplomacy.Remove(target);
				else alliance.Diplomacy[target] = friend ? "1" : "0";
				return Reply.Json(Member(alliance, PLAYER_ID));
			}
		}

		// An officer's say over the players asking to join and the members.
		bool IsOfficer(AllianceRecord alliance)
		{
			return alliance.Id == m_PlayerAlliance && alliance.Roles[PLAYER_ID] != "vassal";
		}

		Reply Memberships(Request request, AllianceRecord alliance, string[] parts)
		{
			string sub = parts.Length > 2 ? parts[2] : string.Empty;
			lock (m_AllianceLock) {
				if (sub == string.Empty && request.Method == "POST") {
					// An application: the alliance's officers decide on it (an alliance open to all is
					// joined at once by memberships/join).
					if (InAlliance) return Reply.Error(422, "You are in an alliance.");
					alliance.Ask(PLAYER_ID, request.Param("alliance_membership[comment]") ?? Application("Player", string.Empty));
					return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "alliance", AllianceJson(alliance) } } } });
				}
				if (sub == string.Empty) {
					// The members, or with approved=false the players asking to join.
					List<Dictionary<string, object>> list = request.Param("approved") == "false"
						? alliance.Applicants.Select(id => Member(alliance, id)).ToList() : Members(alliance);
					return Reply.Json(new Dictionary<string, object> {
						{ "page", 1 }, { "total", 1 }, { "alliance_memberships", list }, { "signed_memberships", new int[0] },
						{ "unapproved_members_size", alliance.Applicants.Count } });
				}
				if (sub == "join") {
					if (InAlliance) return Reply.Error(422, "You are in an alliance.");
					if (!(bool)alliance.Recruitment["open_enrollment"])
						return Reply.Error(422, "The alliance takes applications only.");
					alliance.Add(PLAYER_ID, "vassal");
					m_PlayerAlliance = alliance.Id;
				}
			}
			if (sub == "join")
				return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "player", PlayerJson() }, { "success", true } } } });

			// One membership, or the applicants in bulk (ids=13-15): approved, removed or given a role.
			// The overlord leaves once he has handed the alliance over (his leaving alone disbands
			// it); the member he makes overlord takes his place, and he steps down to lord.
			Dictionary<string, object> membership = null;
			lock (m_AllianceLock) {
				bool remove = request.Method == "DELETE";
				List<int> players = sub.StartsWith("bulk_")
					? (request.Param("ids") ?? string.Empty).Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries).Select(m => int.Parse(m) - MEMBERSHIP_BASE).ToList()
					: new List<int> { int.Parse(sub.Replace(".json", string.Empty)) - MEMBERSHIP_BASE };
				string role = request.Param("alliance_membership[role]");
				foreach (int playerId in players) {
					if (playerId == PLAYER_ID && alliance.Id == m_PlayerAlliance) {
						// The player leaves, or is given a role.
						if (remove && PlayerRole == "overlord" && alliance.Members.Count > 1) {
							return Reply.Error(422, "Hand the alliance over before leaving.");
						} else if (remove) {
							alliance.Members.Remove(PLAYER_ID);
							alliance.Roles.Remove(PLAYER_ID);
							if (alliance.Members.Count == 0) {
								m_Alliances.Remove(alliance);
								if (m_BaseAlliance == alliance.Id) m_BaseAlliance = 0;
							}
							m_PlayerAlliance = 0;
						} else if (role != null) alliance.Roles[PLAYER_ID] = role;
					} else if (!IsOfficer(alliance)) {
						return Reply.Error(403, "Only the alliance's officers decide that.");
					} else if (alliance.Applicants.Contains(playerId)) {
						// Approved (or denied): in the alliance (or not), no longer asking, here or
						// elsewhere; a maybe keeps them asking.
						if (remove) alliance.Applicants.Remove(playerId);
						else if (request.Param("alliance_membership[approved]") == "-1") alliance.Maybe.Add(playerId);
						else { m_Alliances.ForEach(a => a.Applicants.Remove(playerId)); alliance.Add(playerId, "vassal"); }
					} else if (alliance.Roles.ContainsKey(playerId) && playerId != alliance.Overlord) {
						if (role == "overlord" && PlayerRole != "overlord") {
							return Reply.Error(403, "Only the overlord hands the alliance over.");
						} else if (remove) {
							alliance.Members.Remove(playerId);
							alliance.Roles.Remove(playerId);
						} else if (role != null) {
							if (role == "overlord") alliance.Roles[PLAYER_ID] = "lord";
							alliance.Roles[playerId] = role;
						}
					} else {
						return Reply.Error(404, "no such membership");
					}
					membership = Member(alliance, playerId);
				}
			}
			return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
				{ "alliance_membership", membership }, { "unapproved_members_size", alliance.Applicants.Count }, { "player", PlayerJson() } } } });
		}

		// An alliance's wall, one page (count is the pages): a member posts (at the server's time,
		// in Unix seconds) and deletes.
		Reply Walls(Request request, AllianceRecord alliance, string[] parts)
		{
			lock (m_AllianceLock) {
				if (request.Method != "GET" && alliance.Id != m_PlayerAlliance)
					return Reply.Error(403, "Only the alliance's members write on its wall.");
				if (request.Method == "POST") {
					alliance.Walls.Insert(0, new Dictionary<string, object> {
						{ "id", alliance.NextWall++ }, { "message", request.Param("walls[message]") ?? string.Empty }, { "created_at", Now().ToString() },
						{ "sender", PlayerRecord(PLAYER_ID) } });
				} else if (request.Method == "DELETE" && parts.Length > 2) {
					int wallId = int.Parse(parts[2].Replace(".json", string.Empty));
					alliance.Walls.RemoveAll(wall => (int)wall["id"] == wallId);
				}
				return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "walls",
					new Dictionary<string, object> { { "count", 1 }, { "current_page", 1 }, { "list", alliance.Walls.ToList() } } } } } });
			}
		}

		// The alliance's open help requests; asking adds the player's and starts their cool-down.
		Reply AllianceRequests(Request request)
		{
			lock (m_AllianceLock) {
				int now = Now();
				if (request.Method == "POST") {
					if (m_RequestEndAt != null && m_RequestEndAt > now)
						return Reply.Error(422, "wait before asking again");
					Dictionary<string, object> added = new Dictionary<string, object> {
						{ "id", m_Requests.Count }, { "created_at", now }, { "end_at", now + REQUEST_DURATION }, { "alliance_id", ALLIANCE_ID },
						{ "player_id", PLAYER_ID }, { "player_name", "Player" }, { "x", City.Place[0] }, { "y", City.Place[1] },
						{ "request_type", int.Parse(request.Param("request_type") ?? "1") }, { "sub_type", request.Param("sub_type") ?? "food" },
						{ "quantity", int.Parse(request.Param("quantity") ?? "1") }, { "donated_quantity", 0 }, { "message", request.Param("message") ?? string.Empty } };
					m_Requests.Add(added);
					m_RequestEndAt = now + REQUEST_COOL_DOWN;
					return Reply.Json(new Dictionary<string, object> { { "timestamp", now }, { "alliance_request", added }, { "alliance_request_end_at", m_RequestEndAt } });
				}
				List<Dictionary<string, object>> open = m_Requests.Where(r => (int)r["end_at"] > now).Select(r => new Dictionary<string, object>(r)).ToList();
				return Reply.Json(new Dictionary<string, object> { { "timestamp", now }, { "alliance_requests", open }, { "alliance_request_end_at", m_RequestEndAt } });
			}
		}

		// ---- the alliance base ----

		// The base as the client reads it; jobs whose time is up are done first.
		Dictionary<string, object> AllianceBaseJson()
		{
			lock (m_AllianceLock) {
				FinishBaseJobs();
				return new Dictionary<string, object> {
					{ "resources", new Dictionary<string, long>(m_BaseResources) }, { "items", new Dictionary<string, int>(m_BaseItems) },
					{ "buildings", m_BaseBuildings.Select(b => new Dictionary<string, object>(b)).ToList() },
					{ "researches", new Dictionary<string, int>(m_BaseResearch) }, { "jobs", m_BaseJobs.Select(j => new Dictionary<string, object>(j)).ToList() },
				};
			}
		}

		Reply AllianceBaseDetails(Request request)
		{
			lock (m_AllianceLock) {
				if (m_BaseAlliance == 0)
					return Reply.Json(new Dictionary<string, object> { { "status", false }, { "error_msg", "The alliance has no base." } });
			}
			return Reply.Json(new Dictionary<string, object> { { "timestamp", Now() }, { "status", true }, { "result", AllianceBaseJson() } });
		}

		// Only the alliance's overlord founds its base, once, on a tile, with the alliance's might
		// the base's table asks (alliancebase_creat).
		Reply BuildAllianceBase(Request request)
		{
			lock (m_AllianceLock) {
				if (PlayerRole != "overlord")
					return Reply.Json(new Dictionary<string, object> { { "status", false }, { "error_msg", "Only the overlord can found the alliance base." } });
				if (m_BaseAlliance != 0)
					return Reply.Json(new Dictionary<string, object> { { "status", false }, { "error_msg", "The alliance already has a base." } });
				if ((long)AllianceJson(PlayersAlliance())["might"] < BASE_MIGHT)
					return Reply.Json(new Dictionary<string, object> { { "status", false }, { "error_msg", "The alliance is too weak for a base." } });
				m_BaseAlliance = m_PlayerAlliance;
				int.TryParse(request.Param("x"), out m_BaseX);
				int.TryParse(request.Param("y"), out m_BaseY);
			}
			return Reply.Json(new Dictionary<string, object> { { "timestamp", Now() }, { "status", true }, { "result", AllianceBaseJson() } });
		}

		// The alliance bases on the tiles of the area [minX, maxX) x [minY, maxY) (the map wraps),
		// as the map names them: the one the player's alliance founded.
		List<object> AllianceBaseInfos(int minX, int minY, int maxX, int maxY)
		{
			List<object> bases = new List<object>();
			lock (m_AllianceLock) {
				if (m_BaseAlliance == 0 || !Enumerable.Range(minX, Math.Max(0, maxX - minX)).Any(x => Wrap(x) == m_BaseX)
					|| !Enumerable.Range(minY, Math.Max(0, maxY - minY)).Any(y => Wrap(y) == m_BaseY))
					return bases;
				Dictionary<string, object> alliance = AllianceJson(AllianceById(m_BaseAlliance));
				bases.Add(new Dictionary<string, object> {
					{ "alliance_id", m_BaseAlliance }, { "fortress_level", m_BaseBuildings.Find(b => (string)b["type"] == "Fortress")["level"] }, { "x", m_BaseX }, { "y", m_BaseY },
					{ "flag", alliance["flag"] }, { "name", alliance["name"] }, { "overlord", ((Dictionary<string, object>)alliance["overlord"])["name"] }, { "power", alliance["might"] } });
			}
			return bases;
		}

		// ---- block list ----

		// block_player: the lists (GET); players of the realm blocked (POST) or unblocked (DELETE).
		Reply BlockPlayer(Request request)
		{
			lock (m_AllianceLock) {
				int kind;
				if (int.TryParse(request.Param("block_type"), out kind) && m_Blocked.ContainsKey(kind)) {
					foreach (string id in (request.Param("player_ids") ?? string.Empty).Split(new[] { '|', ',', '-' }, StringSplitOptions.RemoveEmptyEntries)) {
						int playerId = int.Parse(id);
						if (!PLAYER_NAMES.ContainsKey(playerId) || playerId == PLAYER_ID) return Reply.Error(404, "no such player");
						m_Blocked[kind].Remove(playerId);
						if (request.Method == "POST") m_Blocked[kind][playerId] = Now();
					}
				}
				Func<int, object> list = k => m_Blocked[k].Select(b => new Dictionary<string, object> {
					{ "id", b.Key }, { "name", PLAYER_NAMES[b.Key] }, { "block_time", b.Value.ToString() } }).ToList();
				return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "chat_list", list(1) }, { "message_list", list(2) } } } });
			}
		}

		// ---- chat ----

		// chat_abuse_reports.json: another player reported for a message they said in a room (the
		// room's messages around it come along); kept for the moderators.
		Reply ReportAbuse(Request request)
		{
			int playerId;
			if (!int.TryParse(request.Param("reported_player_id"), out playerId) || !PLAYER_NAMES.ContainsKey(playerId) || playerId == PLAYER_ID)
				return Reply.Error(404, "no such player");
			lock (m_AllianceLock) m_AbuseReports.Add(new[] { playerId.ToString(), request.Param("message"), request.Param("room") });
			return Reply.Json(new Dictionary<string, object> { { "success", true } });
		}

		// A player of the realm by name, and their alliance's name.
		Reply FindPlayer(Request request)
		{
			string name = request.Param("player_name");
			int id = PLAYER_NAMES.FirstOrDefault(p => p.Value == name).Key;
			if (id == 0)
				return Reply.Error(404, "no player named " + name);
			return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
				{ "to_player_id", id.ToString() }, { "to_player_alliance_name", AllianceName(id) } } } });
		}

		// The name of a player's alliance, or empty when he is in none.
		string AllianceName(int playerId)
		{
			lock (m_AllianceLock) { AllianceRecord alliance = AllianceById(AllianceOf(playerId)); return alliance == null ? string.Empty : alliance.Name; }
		}

		// The public rooms' recent messages by room ("realm_1", "realm_1:alliance_2"): the realm's
		// holds what two of its players said before the player came, and the system's line of the
		// paid draw's general the newcomer drew meanwhile.
		readonly Dictionary<string, List<JObject>> m_ChatRooms = new Dictionary<string, List<JObject>> { { "realm_" + REALM_ID, new List<JObject> {
			OthersMessage(LEADER_ID, "Welcome to the realm.", 120), GeneralDrawn(NEWCOMER_ID, GENERAL_TEMPLATE_RARE, RARE_GENERAL_NAME, 90),
			OthersMessage(NEWCOMER_ID, "Anyone trading wood?", 60) } } };

		// A system line (player id -1) some seconds ago: a player drew a general of the manifest's
		// template, whose id it carries for the client to show.
		static JObject GeneralDrawn(int playerId, int template, string name, int ago)
		{
			return new JObject {
				{ "message", PLAYER_NAMES[playerId] + " drew the general " + name + "." }, { "time", (Now() - ago).ToString() }, { "realm_id", REALM_ID.ToString() },
				{ "player_id", "-1" }, { "type", "general" }, { "extra", new JObject { { "general_template_id", template } } } };
		}

		// A message another player's client sent to the realm some seconds ago, signed by it (the
		// leader as Alliance One's overlord).
		static JObject OthersMessage(int playerId, string text, int ago)
		{
			JObject message = new JObject {
				{ "message", text }, { "message_signature", playerId + "-" + (Now() - ago) }, { "time", (Now() - ago).ToString() }, { "realm_id", REALM_ID.ToString() },
				{ "player_id", playerId.ToString() }, { "sender_name", PLAYER_NAMES[playerId] }, { "sender_level", "5" }, { "sender_might", PLAYER_MIGHT[playerId] } };
			if (playerId == LEADER_ID) {
				message["sender_allianceID"] = ALLIANCE_ID.ToString();
				message["sender_alliance_name"] = ALLIANCE_NAME;
				message["sender_alliance_role"] = "overlord";
			}
			return message;
		}

		// The room a request names: the realm's, or the alliance's or the AvA battle's in it.
		static string ChatRoom(JObject data)
		{
			string room = "realm_" + (string)data["realm_id"];
			if (data["alliance_id"] != null)
				room += ":alliance_" + (string)data["alliance_id"];
			if (data["ava_copy_id"] != null)
				room += ":ava_" + (string)data["ava_copy_id"] + "_" + (string)data["ava_copy_index"];
			return room;
		}

		// A room is joined at once (an alliance's by its members only), and its messages past the
		// timestamp the client names follow.
		void ChatJoin(SocketSession session, JObject message)
		{
			JObject data = (JObject)message["data"];
			int allianceId;
			lock (m_AllianceLock)
				if (data["alliance_id"] != null && (!int.TryParse((string)data["alliance_id"], out allianceId) || allianceId != m_PlayerAlliance)) return;
			string room = ChatRoom(data);
			session.SendJson("chat_join", new Dictionary<string, object> { { "room", room } });
			long after;
			if (!long.TryParse((string)data["timestamp"], out after)) after = -1;
			List<JObject> said;
			lock (m_ChatRooms) said = m_ChatRooms.ContainsKey(room) ? m_ChatRooms[room].Where(m => long.Parse((string)m["time"]) > after).ToList() : new List<JObject>();
			foreach (JObject past in said) session.SendJson("chat_message", past);
		}

		// A message goes to every player on the socket, the sender included (whose client takes
		// the echo as sent), without the sender's login token; a public room keeps it.
		void ChatMessage(SocketSession session, JObject message)
		{
			JObject data = (JObject)message["data"];
			data.Remove("login_token");
			if (data["to_player_id"] == null)
				lock (m_ChatRooms) {
					string room = ChatRoom(data);
					if (!m_ChatRooms.ContainsKey(room)) m_ChatRooms[room] = new List<JObject>();
					m_ChatRooms[room].Add(data);
				}
			foreach (SocketSession other in Sessions)
				if (other.Logined || other == session) other.SendJson((string)message["type"], data);
		}

		// ---- mail ----

		// The reports of the player's battles since the start (wilds taken, the campaign's stages)
		// and of his spies, each a mail past the leader's mail and the raider's report (under the
		// city's lock).
		readonly List<Dictionary<string, object>> m_Reports = new List<Dictionary<string, object>>();
		// The battles of those reports, by id, whose details the client asks for.
		readonly Dictionary<int, Dictionary<string, object>> m_Battles = new Dictionary<int, Dictionary<string, object>>();

		// A battle's report, or a report of another type (a spy's), as the client reads it, from
		// the side named, in the player's mail; the report and the mail carry the time it is written.
		void AddReport(string from, Dictionary<string, object> report, string type = "BattleReport")
		{
			int id = BATTLE_REPORT_ID + 1 + m_Reports.Count, now = Now();
			report["id"] = id;
			report["created_at"] = DateTimeOffset.FromUnixTimeSeconds(now).UtcDateTime;
			if (type == "BattleReport") m_Battles[id] = report;
			m_Reports.Add(new Dictionary<string, object> {
				{ "id", id }, { "to_player_id", PLAYER_ID }, { "to_player_name", City.PlayerName }, { "message_type", type },
				{ "message_category", 1 }, { "from_player_name", from }, { "message_subject", type.Replace("Report", string.Empty) },
				{ "message_detail", Newtonsoft.Json.JsonConvert.SerializeObject(report) }, { "realm_id", REALM_ID }, { "read_at", 0 },
				{ "created_at", now }, { "troop_recovery_state", 2 } });
		}

		// The system's mail (its ids apart from the others': the client finds a mail by id alone),
		// which links to a destination of the game (SystemMessageVO's) with its link's text.
		public const int SYSTEM_MAIL_ID = 1000;
		public const string SYSTEM_MAIL_DESTINATION = "quest", SYSTEM_MAIL_LINK = "To the quests";

		// The player's mails past the ids they hold: one mail from the leader, one from the system,
		// one report, and the reports of his battles (the marches that have arrived fight theirs first).
		Reply Mails(Request request)
		{
			int after, systemAfter;
			int.TryParse(request.Param("max_msg_id"), out after);
			int.TryParse(request.Param("max_sys_msg_id"), out systemAfter);
			List<Dictionary<string, object>> mails = new List<Dictionary<string, object>>();
			int now = Now();
			if (after < 1)
				mails.Add(new Dictionary<string, object> {
					{ "id", 1 }, { "to_player_id", PLAYER_ID }, { "to_player_name", "Player" }, { "message_type", "PlayerMessage" },
					{ "message_category", 2 }, { "from_player_name", LEADER_NAME }, { "message_subject", "Hello" },
					{ "message_detail", "{\"id\":1,\"from_player_id\":" + LEADER_ID + ",\"from_player_name\":\"" + LEADER_NAME + "\",\"subject\":\"Hello\",\"message\":\"Welcome to the alliance.\"}" },
					{ "realm_id", REALM_ID }, { "read_at", 0 }, { "created_at", now - 120 }, { "troop_recovery_state", 0 } });
			if (systemAfter < SYSTEM_MAIL_ID)
				mails.Add(new Dictionary<string, object> {
					{ "id", SYSTEM_MAIL_ID }, { "to_player_id", PLAYER_ID }, { "to_player_name", "Player" }, { "message_type", "SystemMessage" },
					{ "message_category", 3 }, { "from_player_name", string.Empty }, { "message_subject", "Quests" },
					{ "message_detail", Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, object> { { "id", SYSTEM_MAIL_ID },
						{ "message", "New quests wait for you." }, { "destination", SYSTEM_MAIL_DESTINATION }, { "link_text", SYSTEM_MAIL_LINK } }) },
					{ "realm_id", REALM_ID }, { "read_at", 0 }, { "created_at", now - 180 }, { "troop_recovery_state", 0 } });
			if (after < 2)
				mails.Add(RaidMail());
			// The ids settle the city first.
			Dictionary<string, object> ids = MessageIds();
			lock (City.Lock) mails.AddRange(m_Reports.Where(r => (int)r["id"] > after));
			return Reply.Json(new Dictionary<string, object> { { "timestamp", now }, { "result", new Dictionary<string, object> {
				{ "report_notifications", mails }, { "category", "all" }, { "message_ids", ids } } } });
		}

		Dictionary<string, object> MessageIds()
		{
			lock (City.Lock) {
				City.Settle();
				return new Dictionary<string, object> { { "max_msg_id", BATTLE_REPORT_ID + m_Reports.Count }, { "max_sys_msg_id", SYSTEM_MAIL_ID } };
			}
		}

		// messages.json: a mail to a player of the realm by name, or to the player's alliance.
		Reply SendMail(Request request)
		{
			string to = request.Param("player_name");
			string allianceId = request.Param("alliance_id");
			if (allianceId == null && string.IsNullOrEmpty(to))
				return Reply.Error(422, "The mail needs a recipient.");
			lock (m_AllianceLock)
				if (allianceId != null ? allianceId != m_PlayerAlliance.ToString() : !PLAYER_NAMES.ContainsValue(to))
					return Reply.Error(404, "no player named " + to);
			return Reply.Json(new Dictionary<string, object> { { "timestamp", Now() }, { "result", new Dictionary<string, object> {
				{ "message_ids", MessageIds() } } } });
		}

		// ---- daily sign-in ----

		// The alliance's sign-ins today that open each chest (the step counts of the client's
		// alliance_sign_in_reward table); a claimed chest is its bit (1, 2, 4) in claimed.
		static readonly uint[] SIGN_IN_STEPS = { 1, 2, 3 };

		SignInState SignInInfoNow()
		{
			return new SignInState { sign_in_at = (ulong)m_SignedInAt, sign_in_counter = (uint)m_SignInCounter, claimed = (uint)m_SignInClaimed };
		}

		void SignInInfo(SocketSession session, ProtobufFrame frame)
		{
			lock (m_AllianceLock) session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(SignInInfoNow()));
		}

		// The reward goes to the player's items; the reply holds it and what the player holds of it.
		void Reward(SignInReply reply, int chests)
		{
			lock (m_CommerceLock) {
				int held;
				PlayerItems.TryGetValue(GIFT_ITEM, out held);
				PlayerItems[GIFT_ITEM] = held + chests;
				reply.reward.Add(new ItemCount { item = GIFT_ITEM, quantity = (ulong)chests });
				reply.player_items.Add(new ItemCount { item = GIFT_ITEM, quantity = (ulong)(held + chests) });
			}
		}

		// A member signs in once a day, for a gift chest; it counts toward the alliance's chests.
		void SignIn(SocketSession session, ProtobufFrame frame)
		{
			SignInReply reply = new SignInReply();
			lock (m_AllianceLock) {
				if (InAlliance && DateTimeOffset.FromUnixTimeSeconds(m_SignedInAt).UtcDateTime.Date != DateTime.UtcNow.Date) {
					m_SignInCounter++;
					m_SignedInAt = Now();
					Reward(reply, 1);
				}
				reply.sign_in_info = SignInInfoNow();
			}
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
		}

		// A chest opened by the day's sign-ins and not yet claimed gives as many gift chests as its
		// place (1 to 3); any other claim gets nothing.
		void SignInClaim(SocketSession session, ProtobufFrame frame)
		{
			ClaimRequest claim = Serializer.Deserialize<ClaimRequest>(new MemoryStream(frame.Payload));
			SignInReply reply = new SignInReply();
			lock (m_AllianceLock) {
				int step = Array.IndexOf(SIGN_IN_STEPS, claim.claim_for);
				if (InAlliance && step >= 0 && m_SignInCounter >= claim.claim_for && (m_SignInClaimed & 1 << step) == 0) {
					m_SignInClaimed |= 1 << step;
					Reward(reply, step + 1);
				}
				reply.sign_in_info = SignInInfoNow();
			}
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
		}

		// ---- the grotto ----

		// Ready with the relics on offer, or running the player's exploration.
		void MyExplore(SocketSession session, ProtobufFrame frame)
		{
			GrottoState state = new GrottoState();
			lock (m_AllianceLock) {
				state.status = m_Explore == null ? 0 : m_Explore.run_at > Now() ? 1 : 2;
				state.relics = new GrottoRelics { relic_list = new List<uint>(m_Relics), explored = new List<uint>(m_ExploredRelics), free_times = m_FreeRefreshes };
				state.explore = m_Explore;
				state.explored_times = m_ExploredTimes;
			}
			lock (m_Dragons) state.soul_piece_qty = (uint)SoulPieces;
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(state));
		}

		// One relic on offer explored at a time; anything else gets the empty (failed) reply.
		void StartExplore(SocketSession session, ProtobufFrame frame)
		{
			uint relic = Serializer.Deserialize<GrottoStartRequest>(new MemoryStream(frame.Payload)).relic;
			GrottoStarted started = new GrottoStarted();
			lock (m_AllianceLock) {
				if (m_Explore != null || !m_Relics.Remove(relic)) {
					session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, new byte[0]);
					return;
				}
				m_Explore = new GrottoExplore { relic = relic, run_at = Now() + MY_EXPLORE_SECONDS };
				started.explore = m_Explore;
				started.explored_times = ++m_ExploredTimes;
			}
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(started));
		}

		// ---- the alliance base's jobs, donations, shop and log; gifts; battle reports; more of the grotto ----

		public const string RAIDER_NAME = "Raider";
		public const int RAIDER_ID = 4;
		// The mail holding the battle report, and the troops the player may bring back from it.
		public const int BATTLE_REPORT_ID = 2;
		public const int GIFT_POINTS = 10;
		public const string GIFT_ITEM = "AllianceGiftChest";
		public static readonly Dictionary<int, int> GIFT_LEVELS = new Dictionary<int, int> { { 1, 100 }, { 2, 200 } };
		// The base: each resource a level costs, seconds a level (a research's, as its table gives them), resources a token, tokens an item
		// donated, tokens a shop item, each resource an exchanged item costs, tokens a kind a player
		// may earn.
		public const int BASE_LEVEL_COST = 100;
		public const int BASE_LEVEL_SECONDS = 60;
		public const int RESOURCES_A_TOKEN = 100;
		public const int ITEM_TOKENS = 10;
		public const int SHOP_TOKENS = 1;
		public const int EXCHANGE_COST = 100;
		public const int TOKENS_LIMIT = 500;
		public const string JOB_BASE_BUILDING = "alliance_upgrade_building";
		public const string JOB_BASE_RESEARCH = "alliance_upgrade_research";
		// The grotto's function codes, the rubies a refresh costs, helps a day, pieces an explore
		// brings (by relic) and a help brings, and pieces a level-1 soul costs.
		public const int GROTTO_REFRESH = 3, GROTTO_SHARE = 6, GROTTO_CLAIM = 8, GROTTO_ALLIES = 10, GROTTO_HELP_ONE = 12,
			GROTTO_HELP_ALL = 14, GROTTO_SOULS = 16, GROTTO_EXCHANGE = 18;
		public const int REFRESH_RUBIES = 10;
		public const int GROTTO_HELPS = 5;
		// Relics are of four tiers, 0 (common) to 3 (epic); tier t brings (t + 1) * RELIC_PIECES.
		public const int RELIC_TIERS = 4;
		public const int RELIC_PIECES = 10;
		public const int HELP_PIECES = 2;
		public const int SOUL_PIECE_PRICE = 5;
		static readonly string[] BASE_RESOURCES = { "food", "wood", "stone", "ore" };

		// The gifts the alliance's purchases gave the player: two to open, two expired an hour ago.
		readonly List<Dictionary<string, object>> m_Gifts = new[] { 86400, 86400, -3600, -3600 }.Select((left, i) => new Dictionary<string, object> {
			{ "id", i + 1 }, { "gift_id", 1 }, { "expired_at", Now() + left }, { "desc", "alliance_gift.small" } }).ToList();
		int m_GiftLevel = 1;
		int m_GiftPoints;
		readonly Dictionary<string, long> m_BaseResources = new Dictionary<string, long> { { "food", 1000 }, { "wood", 1000 }, { "stone", 1000 }, { "ore", 1000 }, { "gold", 1000 } };
		readonly Dictionary<string, int> m_BaseItems = new Dictionary<string, int>();
		// The base's buildings, each at level 1 in a slot of its own once founded.
		readonly List<Dictionary<string, object>> m_BaseBuildings = new[] { "Fortress", "Shop", "ScienceCenter", "Warehouse", "Hospital", "Grotto" }.Select((type, slot) =>
			new Dictionary<string, object> { { "id", slot + 1 }, { "slot", slot }, { "type", type }, { "level", 1 }, { "location", "alliance_base" } }).ToList();
		readonly Dictionary<string, int> m_BaseResearch = new Dictionary<string, int>();
		readonly List<Dictionary<string, object>> m_BaseJobs = new List<Dictionary<string, object>>();
		readonly List<Dictionary<string, object>> m_BaseLog = new List<Dictionary<string, object>>();
		int m_NextBaseJob = 1;
		int m_AllianceTokens;
		readonly Dictionary<string, int> m_TokensLeft = new Dictionary<string, int> { { "normal", TOKENS_LIMIT }, { "dragon", TOKENS_LIMIT }, { "items", TOKENS_LIMIT } };
		readonly Dictionary<string, int> m_Recoverable = new Dictionary<string, int> { { "Conscript", 20 } };
		int m_RecoveryState;
		readonly List<uint> m_ExploredRelics = new List<uint>();
		uint m_FreeRefreshes = 1;
		int m_HelpsLeft = GROTTO_HELPS;
		readonly List<long> m_Helped = new List<long>();
		readonly long m_LeaderExploreEnd = Now() + EXPLORE_DURATION;

		void AddAllianceBaseAndGrottoRoutes()
		{
			Routes["api/alliance_gifts/*"] = AllianceGift;
			Routes["api/alliance_bases/upgrade_building"] = request => StartBaseJob(request, JOB_BASE_BUILDING);
			Routes["api/alliance_bases/upgrade_research"] = request => StartBaseJob(request, JOB_BASE_RESEARCH);
			Routes["api/alliance_bases/donate"] = Donate;
			Routes["api/alliance_bases/shop_buy"] = ShopBuy;
			Routes["api/alliance_bases/shop_exchange"] = ShopExchange;
			Routes["api/alliance_bases/logs.json"] = request => {
				lock (m_AllianceLock) return Reply.Json(new Dictionary<string, object> { { "status", true }, { "result", m_BaseLog.ToList() } });
			};
			Routes["api/battle_detail_reports/*"] = BattleDetail;
			Routes["api/reports/*"] = RecoverReportTroops;
			Routes["api/block_player/toggle_by_player_id.json"] = ToggleBlock;

			ProtobufRoutes[Key(FC_GROTTO, GROTTO_REFRESH)] = RefreshRelics;
			ProtobufRoutes[Key(FC_GROTTO, GROTTO_SHARE)] = ShareExplore;
			ProtobufRoutes[Key(FC_GROTTO, GROTTO_CLAIM)] = ClaimExplore;
			ProtobufRoutes[Key(FC_GROTTO, GROTTO_ALLIES)] = (session, frame) => Answer(session, frame, AlliesExploring());
			ProtobufRoutes[Key(FC_GROTTO, GROTTO_HELP_ONE)] = HelpOne;
			ProtobufRoutes[Key(FC_GROTTO, GROTTO_HELP_ALL)] = HelpAll;
			ProtobufRoutes[Key(FC_GROTTO, GROTTO_SOULS)] = (session, frame) => Answer(session, frame, Lv1Souls());
			ProtobufRoutes[Key(FC_GROTTO, GROTTO_EXCHANGE)] = ExchangeSoul;
		}

		static void Answer<T>(SocketSession session, ProtobufFrame frame, T message)
		{
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, message == null ? new byte[0] : Serialize(message));
		}

		static Reply BaseRefused(string why)
		{
			return Reply.Json(new Dictionary<string, object> { { "status", false }, { "error_msg", why } });
		}

		void LogBase(string type, int value, string thing)
		{
			m_BaseLog.Insert(0, new Dictionary<string, object> { { "log_type", type }, { "player_name", "Player" }, { "value", value }, { "robject", thing }, { "time", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm") } });
		}

		// ---- gifts ----

		Reply AllianceGifts(Request request)
		{
			lock (m_AllianceLock) {
				if (!InAlliance) return Reply.Error(422, "You are in no alliance.");
				return Reply.Json(new Dictionary<string, object> { { "alliance_gifts", m_Gifts.ToList() }, { "page", 1 }, { "gift_num", m_Gifts.Count }, { "alliance", AllianceJson(PlayersAlliance()) } });
			}
		}

		// alliance_gifts/{id}/open adds the gift's points to the alliance (a level up past the cap)
		// and its item to the player, before it expires; DELETE alliance_gifts/{id} throws it away.
		Reply AllianceGift(Request request)
		{
			string[] parts = request.Path.Substring("api/alliance_gifts/".Length).Split('/');
			int id;
			int.TryParse(parts[0], out id);
			lock (m_AllianceLock) {
				Dictionary<string, object> gift = m_Gifts.Find(g => (int)g["id"] == id);
				if (gift == null || !InAlliance || (request.Method != "DELETE" && (int)gift["expired_at"] <= Now()))
					return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", false } } } });
				m_Gifts.Remove(gift);
				if (request.Method == "DELETE")
					return Reply.Json(new Dictionary<string, object> { { "success", true } });
				m_GiftPoints += GIFT_POINTS;
				if (m_GiftPoints >= GIFT_LEVELS[m_GiftLevel] && GIFT_LEVELS.ContainsKey(m_GiftLevel + 1)) {
					m_GiftPoints -= GIFT_LEVELS[m_GiftLevel];
					m_GiftLevel++;
				}
				Dictionary<string, int> items;
				lock (m_CommerceLock) {
					int held;
					PlayerItems.TryGetValue(GIFT_ITEM, out held);
					PlayerItems[GIFT_ITEM] = held + 1;
					items = new Dictionary<string, int>(PlayerItems);
				}
				return Reply.Json(new Dictionary<string, object> { { "item", GIFT_ITEM }, { "point", GIFT_POINTS }, { "alliance", AllianceJson(PlayersAlliance()) }, { "items", items } });
			}
		}

		// ---- the alliance base ----

		// The base's jobs whose time is up are done, each told to the players on the socket
		// (finish_alliance_job).
		void FinishBaseJobs()
		{
			foreach (Dictionary<string, object> job in m_BaseJobs.Where(j => (int)j["run_at"] <= Now()).ToList()) {
				m_BaseJobs.Remove(job);
				if ((string)job["queue"] == JOB_BASE_BUILDING)
					m_BaseBuildings.Find(b => (string)b["type"] == (string)job["building_type"])["level"] = job["level"];
				else
					m_BaseResearch[(string)job["research_type"]] = (int)job["level"];
				TellBaseJob("finish_alliance_job", job);
			}
		}

		// The timer that ends the base's jobs by themselves, set for the first to end (kept, so
		// it is not collected before it fires).
		System.Threading.Timer m_BaseJobTimer;

		void TimeBaseJobs()
		{
			if (m_BaseJobs.Count > 0)
				m_BaseJobTimer.Change(Math.Max(0, (m_BaseJobs.Min(j => (int)j["run_at"]) + 1 - Now()) * 1000), System.Threading.Timeout.Infinite);
		}

		// A base job started or done, with the base after it, to the players on the socket.
		void TellBaseJob(string what, Dictionary<string, object> job)
		{
			Dictionary<string, object> told = new Dictionary<string, object> { { "job_id", job["id"] }, { "details", AllianceBaseJson() } };
			foreach (SocketSession session in Sessions)
				if (session.Logined) session.SendJson(what, told);
		}

		// A building or research goes up a level: one job of each queue at a time, the members of
		// the alliance only, paid from the base's resources.
		Reply StartBaseJob(Request request, string queue)
		{
			lock (m_AllianceLock) {
				if (!InAlliance || m_BaseAlliance == 0) return BaseRefused("The alliance has no base.");
				FinishBaseJobs();
				if (m_BaseJobs.Exists(j => (string)j["queue"] == queue)) return BaseRefused("Another upgrade is under way.");
				bool building = queue == JOB_BASE_BUILDING;
				string type = request.Param(building ? "building_type" : "research_name") ?? string.Empty;
				Dictionary<string, object> target = m_BaseBuildings.Find(b => (string)b["type"] == type);
				if (building && target == null) return BaseRefused("No such building.");
				int researched;
				m_BaseResearch.TryGetValue(type, out researched);
				int level = (building ? (int)target["level"] : researched) + 1;
				if (BASE_RESOURCES.Any(r => m_BaseResources[r] < BASE_LEVEL_COST * level)) return BaseRefused("The alliance lacks resources.");
				foreach (string r in BASE_RESOURCES) m_BaseResources[r] -= BASE_LEVEL_COST * level;
				Dictionary<string, object> job = new Dictionary<string, object> {
					{ "id", m_NextBaseJob++ }, { "queue", queue }, { "level", level }, { "duration", BASE_LEVEL_SECONDS * level },
					{ "run_at", Now() + BASE_LEVEL_SECONDS * level }, { "location", "alliance_base" } };
				if (building) {
					job["building_type"] = type;
					job["slot"] = target["slot"];
				} else {
					job["research_type"] = type;
					job["args"] = new Dictionary<string, object> { { "research_name", type }, { "research_level", level } };
				}
				m_BaseJobs.Add(job);
				LogBase(building ? "upgrade_building" : "upgrade_research", level, type);
				TellBaseJob("create_alliance_job", job);
				if (m_BaseJobTimer == null) m_BaseJobTimer = new System.Threading.Timer(state => { lock (m_AllianceLock) { FinishBaseJobs(); TimeBaseJobs(); } });
				TimeBaseJobs();
				return Reply.Json(new Dictionary<string, object> { { "status", true }, { "job_id", job["id"] }, { "details", AllianceBaseJson() }, { "result", AllianceBaseJson() } });
			}
		}

		// The base and the player after a donation or a purchase.
		Reply BaseAndPlayer()
		{
			Dictionary<string, object> player = new Dictionary<string, object>();
			AddTokens(player);
			lock (City.Lock) player["resources"] = new Dictionary<string, long>(City.Resources);
			lock (m_CommerceLock) player["items"] = new Dictionary<string, int>(PlayerItems);
			return Reply.Json(new Dictionary<string, object> { { "status", true }, { "result", new Dictionary<string, object> {
				{ "player", player }, { "alliance", new Dictionary<string, object> { { "resources", new Dictionary<string, long>(m_BaseResources) }, { "items", new Dictionary<string, int>(m_BaseItems) } } } } } });
		}

		// The player's alliance tokens and the limits left, as the player's fields.
		void AddTokens(Dictionary<string, object> player)
		{
			player["alliance_tokens"] = m_AllianceTokens;
			player["normal_resources_tokens_limit"] = m_TokensLeft["normal"];
			player["dragon_resources_tokens_limit"] = m_TokensLeft["dragon"];
			player["items_tokens_limit"] = m_TokensLeft["items"];
		}

		// Resources come from the capital, items from the player's; each earns tokens up to what is
		// left of the player's limit for its kind.
		Reply Donate(Request request)
		{
			string thing = request.Param("thing") ?? string.Empty;
			int amount;
			int.TryParse(request.Param("amount"), out amount);
			lock (m_AllianceLock) {
				if (!InAlliance || m_BaseAlliance == 0) return BaseRefused("The alliance has no base.");
				if (amount < 1) return BaseRefused("Nothing to donate.");
				bool resource = m_BaseResources.ContainsKey(thing);
				string kind = resource ? "normal" : "items";
				int tokens = resource ? amount / RESOURCES_A_TOKEN : amount * ITEM_TOKENS;
				if (tokens > m_TokensLeft[kind]) return BaseRefused("The donation limit is reached.");
				if (resource) {
					lock (City.Lock) {
						if (City.Resources[thing] < amount) return BaseRefused("Not enough " + thing + ".");
						City.Resources[thing] -= amount;
					}
					m_BaseResources[thing] += amount;
				} else {
					lock (m_CommerceLock) {
						int held;
						PlayerItems.TryGetValue(thing, out held);
						if (held < amount) return BaseRefused("Not enough " + thing + ".");
						PlayerItems[thing] = held - amount;
					}
					int stocked;
					m_BaseItems.TryGetValue(thing, out stocked);
					m_BaseItems[thing] = stocked + amount;
				}
				m_TokensLeft[kind] -= tokens;
				m_AllianceTokens += tokens;
				LogBase("donate", amount, thing);
				return BaseAndPlayer();
			}
		}

		// The shop sells the base's items to the player for tokens.
		Reply ShopBuy(Request request)
		{
			string thing = request.Param("thing") ?? string.Empty;
			lock (m_AllianceLock) {
				int stocked;
				m_BaseItems.TryGetValue(thing, out stocked);
				if (stocked < 1) return BaseRefused("The shop has none left.");
				if (m_AllianceTokens < SHOP_TOKENS) return BaseRefused("Not enough alliance tokens.");
				m_AllianceTokens -= SHOP_TOKENS;
				m_BaseItems[thing] = stocked - 1;
				lock (m_CommerceLock) {
					int held;
					PlayerItems.TryGetValue(thing, out held);
					PlayerItems[thing] = held + 1;
				}
				LogBase("shop_buy", 1, thing);
				return BaseAndPlayer();
			}
		}

		// The alliance turns its resources into an item for its shop; only the overlord, with a shop.
		Reply ShopExchange(Request request)
		{
			string thing = request.Param("thing") ?? string.Empty;
			lock (m_AllianceLock) {
				if (!InAlliance || m_BaseAlliance == 0 || PlayerRole != "overlord") return BaseRefused("Only the overlord can stock the shop.");
				if (BASE_RESOURCES.Any(r => m_BaseResources[r] < EXCHANGE_COST)) return BaseRefused("The alliance lacks resources.");
				foreach (string r in BASE_RESOURCES) m_BaseResources[r] -= EXCHANGE_COST;
				int stocked;
				m_BaseItems.TryGetValue(thing, out stocked);
				m_BaseItems[thing] = stocked + 1;
				LogBase("shop_exchange", 1, thing);
				return Reply.Json(new Dictionary<string, object> { { "status", true }, { "result", new Dictionary<string, object> {
					{ "resources", new Dictionary<string, long>(m_BaseResources) }, { "items", new Dictionary<string, int>(m_BaseItems) } } } });
			}
		}

		// ---- battle reports ----

		// When the raider attacked the player's city: a minute before the stand-in started.
		public readonly int RaidedAt = Now() - 60;
		// The alliance's reports a page.
		const int REPORTS_A_PAGE = 10;

		// The raid on the player's city: the player defended and lost conscripts.
		Dictionary<string, object> BattleReport()
		{
			return new Dictionary<string, object> {
				{ "id", BATTLE_REPORT_ID }, { "winner", "attacker" }, { "created_at", DateTimeOffset.FromUnixTimeSeconds(RaidedAt).UtcDateTime },
				{ "attacker", CitySide(RAIDER_ID, new Dictionary<string, int[]> { { "Conscript", new[] { 60, 10, 0 } } }) },
				{ "defender", new Dictionary<string, object> { { "player_id", PLAYER_ID }, { "name", "Player" }, { "player_level", 5 },
					{ "location", new Dictionary<string, object> { { "x", CAPITAL_X }, { "y", CAPITAL_Y }, { "name", "Capital" } } },
					{ "units", new Dictionary<string, int[]> { { "Conscript", new[] { 50, 30, 0 } } } } } },
			};
		}

		// The raid's mail, its report without the rounds.
		Dictionary<string, object> RaidMail()
		{
			return new Dictionary<string, object> {
				{ "id", BATTLE_REPORT_ID }, { "to_player_id", PLAYER_ID }, { "to_player_name", "Player" }, { "message_type", "BattleReport" },
				{ "message_category", 1 }, { "from_player_name", RAIDER_NAME }, { "message_subject", "Battle" },
				{ "message_detail", Newtonsoft.Json.JsonConvert.SerializeObject(BattleReport()) }, { "realm_id", REALM_ID }, { "read_at", 0 },
				{ "created_at", RaidedAt }, { "troop_recovery_state", RecoveryState() } };
		}

		// alliances/{id}/reports: the battles of the alliance's members in the player's mail (the
		// raid and his marches'), the newest first, each with its result for the alliance (1 won,
		// -1 lost); the page asked for, of those its members fought in (category 1 attacking, 0
		// attacked, else all) and the pages there are (count). With reports/{id}.json (the mail's
		// id), that one and its battle.
		Reply AllianceReports(Request request, AllianceRecord alliance, string[] parts)
		{
			List<int> members;
			lock (m_AllianceLock) members = new List<int>(alliance.Members);
			List<Dictionary<string, object>> mails = new List<Dictionary<string, object>> { RaidMail() };
			lock (City.Lock) mails.AddRange(m_Reports.Where(r => (string)r["message_type"] == "BattleReport"));
			List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
			Dictionary<int, JObject> battles = new Dictionary<int, JObject>();
			foreach (Dictionary<string, object> mail in Enumerable.Reverse(mails)) {
				JObject battle = JObject.Parse((string)mail["message_detail"]);
				bool attacking = members.Contains((int)battle["attacker"]["player_id"]);
				if (!attacking && !members.Contains((int)battle["defender"]["player_id"])) continue;
				int id = (int)mail["id"];
				battles[id] = battle;
				rows.Add(new Dictionary<string, object> {
					{ "id", id }, { "from_name", (string)battle["attacker"]["name"] }, { "to_name", (string)battle["defender"]["name"] },
					{ "category", attacking ? 1 : 0 }, { "created_at", mail["created_at"].ToString() }, { "type", "BattleReport" }, { "report_id", id },
					{ "result", (string)battle["winner"] == (attacking ? "attacker" : "defender") ? 1 : -1 } });
			}
			if (parts.Length > 2) {
				Dictionary<string, object> row = rows.Find(r => r["id"] + ".json" == parts[2]);
				return row == null ? Reply.Error(404, "no such report") : Reply.Json(new Dictionary<string, object> { { "result",
					new Dictionary<string, object> { { "alliance_report", row }, { "details", battles[(int)row["id"]] } } } });
			}
			int category, page;
			if (int.TryParse(request.Param("category"), out category) && category >= 0)
				rows = rows.FindAll(r => (int)r["category"] == category);
			if (!int.TryParse(request.Param("page"), out page) || page < 1) page = 1;
			return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "reports", new Dictionary<string, object> {
				{ "list", rows.Skip((page - 1) * REPORTS_A_PAGE).Take(REPORTS_A_PAGE).ToList() },
				{ "count", Math.Max(1, (rows.Count + REPORTS_A_PAGE - 1) / REPORTS_A_PAGE) }, { "current_page", page } } } } } });
		}

		// battle_detail_reports/{id}: the raid's battle or one of the player's, with its rounds.
		Reply BattleDetail(Request request)
		{
			int id;
			Dictionary<string, object> battle = null;
			if (int.TryParse(request.Path.Substring("api/battle_detail_reports/".Length), out id))
				lock (City.Lock) if (id == BATTLE_REPORT_ID) battle = BattleReport(); else m_Battles.TryGetValue(id, out battle);
			if (battle == null)
				return Reply.Error(404, "no such report");
			return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "success", true }, { "report", BattleRounds(battle) } } } });
		}

		// A battle's details: each side's troop types by unit id at its place, and one round whose
		// end tells each side's troops, those that fought and survived, and the troops it killed.
		static Dictionary<string, object> BattleRounds(Dictionary<string, object> report)
		{
			Dictionary<string, object> details = new Dictionary<string, object>(report), settleUp = new Dictionary<string, object>();
			details["create_at"] = new DateTimeOffset((DateTime)report["created_at"]).ToUnixTimeSeconds();
			int uid = 0;
			Dictionary<string, int> dead = new Dictionary<string, int>();
			foreach (string side in new[] { "attacker", "defender" }) {
				Dictionary<string, object> army = new Dictionary<string, object>((Dictionary<string, object>)report[side]);
				Dictionary<string, int[]> units = (Dictionary<string, int[]>)army["units"];
				Dictionary<string, object> location = (Dictionary<string, object>)army["location"], byUid = new Dictionary<string, object>();
				List<object> troops = new List<object>();
				foreach (KeyValuePair<string, int[]> unit in units) {
					byUid[(++uid).ToString()] = new Dictionary<string, object> { { "unit_type", unit.Key }, { "level", 1 }, { "battle_type", "melee" } };
					troops.Add(new Dictionary<string, object> { { "unit_uid", uid }, { "quantity", unit.Value[0] }, { "dead_quantity", unit.Value[0] - unit.Value[1] } });
				}
				army["units"] = byUid;
				army["x"] = location["x"];
				army["y"] = location["y"];
				details[side] = army;
				dead[side] = units.Values.Sum(u => u[0] - u[1]);
				settleUp[side] = new Dictionary<string, object> { { "dragon_killed", 0 }, { "survived", units.Values.Sum(u => u[1]) }, { "fought", units.Values.Sum(u => u[0]) },
					{ "dragon_skills", 0 }, { "dragons", new object[0] }, { "troops", troops } };
			}
			((Dictionary<string, object>)settleUp["attacker"])["troop_killed"] = dead["defender"];
			((Dictionary<string, object>)settleUp["defender"])["troop_killed"] = dead["attacker"];
			details["rounds"] = new[] { new Dictionary<string, object> { { "round", 1 }, { "actions", new object[0] }, { "settle_up", settleUp } } };
			return details;
		}

		int RecoveryState()
		{
			lock (m_AllianceLock) return m_RecoveryState;
		}

		// reports/{id}/recover_troops.json: the troops asked for, no more than were lost, go back to
		// the capital for the rubies sent; once.
		Reply RecoverReportTroops(Request request)
		{
			if (request.Path != "api/reports/" + BATTLE_REPORT_ID + "/recover_troops.json")
				return Reply.Error(404, "no such report");
			int rubies;
			int.TryParse(request.Param("rubies"), out rubies);
			lock (m_AllianceLock) {
				if (m_RecoveryState != 0) return Reply.Error(422, "the troops are recovered");
				Dictionary<string, int> asked = new Dictionary<string, int>();
				foreach (KeyValuePair<string, string> p in request.Params)
					if (p.Key.StartsWith("troops[")) asked[p.Key.Substring(7, p.Key.Length - 8)] = int.Parse(p.Value);
				if (asked.Any(a => !m_Recoverable.ContainsKey(a.Key) || a.Value > m_Recoverable[a.Key] || a.Value < 0))
					return Reply.Error(422, "more troops than were lost");
				lock (City.Lock) {
					if (City.Rubies < rubies) return Reply.Error(422, "not enough rubies");
					City.Rubies -= rubies;
					foreach (KeyValuePair<string, int> a in asked) {
						int held;
						City.Units.TryGetValue(a.Key, out held);
						City.Units[a.Key] = held + a.Value;
					}
					m_RecoveryState = 1;
					return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
						{ "report_notification_id", BATTLE_REPORT_ID }, { "notification_id", BATTLE_REPORT_ID }, { "recovery_state", m_RecoveryState },
						{ "rubies", City.Rubies }, { "troop_units", new Dictionary<string, int>(City.Units) } } } });
				}
			}
		}

		// A mail's sender is put on the mail block list, or taken off it.
		Reply ToggleBlock(Request request)
		{
			int playerId;
			if (!int.TryParse(request.Param("player_id"), out playerId)) return Reply.Error(422, "no player");
			lock (m_AllianceLock) {
				bool blocked = !m_Blocked[2].Remove(playerId);
				if (blocked) m_Blocked[2][playerId] = Now();
				return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "blocked", blocked } } } });
			}
		}

		// ---- the grotto ----

		// A new offer of three relics: free once, then for a relic ticket or rubies.
		void RefreshRelics(SocketSession session, ProtobufFrame frame)
		{
			int method = Serializer.Deserialize<GrottoRefreshRequest>(new MemoryStream(frame.Payload)).method;
			GrottoRefreshed reply = new GrottoRefreshed();
			lock (m_AllianceLock) {
				if (method == 0) {
					if (m_FreeRefreshes == 0) { Answer<GrottoRefreshed>(session, frame, null); return; }
					m_FreeRefreshes--;
				} else if (method == 1) {
					lock (m_CommerceLock) {
						int tickets;
						PlayerItems.TryGetValue("RelicTicket", out tickets);
						if (tickets < 1) { Answer<GrottoRefreshed>(session, frame, null); return; }
						PlayerItems["RelicTicket"] = tickets - 1;
						reply.relics = new GrottoRelics { relic_ticket_qty = (uint)(tickets - 1) };
					}
				} else {
					lock (City.Lock) {
						if (City.Rubies < REFRESH_RUBIES) { Answer<GrottoRefreshed>(session, frame, null); return; }
						City.Rubies -= REFRESH_RUBIES;
						reply.rubies = (uint)City.Rubies;
					}
				}
				uint first = m_Relics.Count > 0 ? (m_Relics.Last() + 1) % RELIC_TIERS : 0;
				m_Relics.Clear();
				for (uint i = 0; i < 3; i++) m_Relics.Add((first + i) % RELIC_TIERS);
				if (reply.relics == null) reply.relics = new GrottoRelics();
				reply.relics.relic_list = new List<uint>(m_Relics);
				reply.relics.explored = new List<uint>(m_ExploredRelics);
				reply.relics.free_times = m_FreeRefreshes;
			}
			Answer(session, frame, reply);
		}

		void ShareExplore(SocketSession session, ProtobufFrame frame)
		{
			bool shared;
			lock (m_AllianceLock) {
				shared = m_Explore != null && !m_Explore.shared;
				if (shared) m_Explore.shared = true;
			}
			Answer(session, frame, new GrottoSuccess { success = shared });
		}

		// A finished exploration brings soul pieces by its relic, and a relic ticket; otherwise the
		// reply claims nothing (the client takes every claim reply, so it holds the player's items).
		void ClaimExplore(SocketSession session, ProtobufFrame frame)
		{
			GrottoClaimed claimed = new GrottoClaimed();
			lock (m_AllianceLock) {
				bool finished = m_Explore != null && m_Explore.run_at <= Now();
				if (finished) {
					claimed.reward_soul_piece_qty = (m_Explore.relic + 1) * RELIC_PIECES;
					claimed.bonus_item = "RelicTicket";
					m_ExploredRelics.Add(m_Explore.relic);
					m_Explore = null;
				}
				lock (m_Dragons) claimed.soul_piece_qty = SoulPieces += claimed.reward_soul_piece_qty;
				lock (m_CommerceLock) {
					if (finished) {
						int held;
						PlayerItems.TryGetValue(claimed.bonus_item, out held);
						PlayerItems[claimed.bonus_item] = held + 1;
					}
					claimed.player_items = PlayerItems.Select(i => new ItemCount { item = i.Key, quantity = (ulong)i.Value }).ToList();
				}
			}
			Answer(session, frame, claimed);
		}

		// The player's fellow members explore too; a member helps each ally once, a few times a day.
		GrottoAllies AlliesExploring()
		{
			lock (m_AllianceLock) {
				GrottoAllies allies = new GrottoAllies { left_help_count = (uint)m_HelpsLeft };
				AllianceRecord mine = PlayersAlliance();
				if (mine != null && m_LeaderExploreEnd > Now())
					foreach (int member in mine.Members.Where(m => m != PLAYER_ID))
						allies.allies.Add(new GrottoAlly { relic = 2, run_at = m_LeaderExploreEnd, ally_id = member, ally_name = PLAYER_NAMES[member], helper_count = m_Helped.Contains(member) ? 1u : 0u });
				return allies;
			}
		}

		// Helps the allies named (all when null) not yet helped; returns how many.
		uint Help(long? allyId, GrottoHelped reply)
		{
			uint helped = 0;
			foreach (GrottoAlly ally in AlliesExploring().allies) {
				if ((allyId != null && ally.ally_id != allyId) || m_Helped.Contains(ally.ally_id) || m_HelpsLeft == 0) continue;
				m_Helped.Add(ally.ally_id);
				m_HelpsLeft--;
				helped++;
			}
			if (helped > 0) {
				reply.reward_soul_piece_qty = helped * HELP_PIECES;
				lock (m_Dragons) reply.soul_piece_qty = SoulPieces += helped * HELP_PIECES;
			}
			reply.left_help_count = (uint)m_HelpsLeft;
			return helped;
		}

		void HelpOne(SocketSession session, ProtobufFrame frame)
		{
			long allyId = Serializer.Deserialize<GrottoHelpRequest>(new MemoryStream(frame.Payload)).ally_id;
			GrottoHelped reply = new GrottoHelped();
			lock (m_AllianceLock) reply.first = Help(allyId, reply) > 0 ? 1u : 0u;
			Answer(session, frame, reply);
		}

		void HelpAll(SocketSession session, ProtobufFrame frame)
		{
			GrottoHelped reply = new GrottoHelped();
			lock (m_AllianceLock) reply.first = Help(null, reply);
			Answer(session, frame, reply);
		}

		// The level-1 souls held, by type (a soul is its type << 16 | level).
		GrottoSouls Lv1Souls()
		{
			GrottoSouls souls = new GrottoSouls();
			lock (m_Dragons)
				foreach (KeyValuePair<uint, long> soul in SoulWare.Where(s => (s.Key & 0xffff) == 1 && s.Value > 0).OrderBy(s => s.Key))
					souls.souls.Add(new SoulPair { soul_type = (int)(soul.Key >> 16), quantity = (ulong)soul.Value });
			return souls;
		}

		// Soul pieces buy level-1 souls of a type.
		void ExchangeSoul(SocketSession session, ProtobufFrame frame)
		{
			GrottoExchangeRequest ask = Serializer.Deserialize<GrottoExchangeRequest>(new MemoryStream(frame.Payload));
			GrottoExchanged reply = null;
			lock (m_Dragons) {
				uint cost = ask.soul_qty * SOUL_PIECE_PRICE;
				if (ask.soul_qty > 0 && SoulPieces >= cost) {
					SoulPieces -= cost;
					uint soul = (uint)ask.soul_type << 16 | 1;
					long held;
					SoulWare.TryGetValue(soul, out held);
					SoulWare[soul] = held + ask.soul_qty;
					reply = new GrottoExchanged { soul_piece_qty = SoulPieces, lv1 = new SoulPair { soul_type = ask.soul_type, quantity = (ulong)SoulWare[soul] } };
				}
			}
			Answer(session, frame, reply);
		}
	}

	// The game manifest's alliance fields, with the field numbers of the client's ProtoManifest.
	public partial class ManifestReply
	{
		[ProtoMember(2, IsRequired = true)] public bool open_alliance_gift;
		[ProtoMember(3, IsRequired = true)] public bool open_alliance_request;
		[ProtoMember(10, IsRequired = true)] public int alliance_member_limit;
		[ProtoMember(21)] public List<ManifestPermission> permissions = new List<ManifestPermission>();
		[ProtoMember(28)] public List<ManifestIntList> alliance_request_limitation = new List<ManifestIntList>();
	}

	// A role and what it may do.
	[ProtoContract]
	public class ManifestPermission
	{
		[ProtoMember(1, IsRequired = true)] public string type;
		[ProtoMember(2)] public List<string> permission = new List<string>();
	}

	[ProtoContract]
	public class ManifestIntList
	{
		[ProtoMember(1)] public List<int> value = new List<int>();
	}

	// The server's own contracts of the grotto, with the field numbers of the client's messages.

	[ProtoContract]
	public class GrottoExplore
	{
		[ProtoMember(1, IsRequired = true)] public uint relic;
		[ProtoMember(2, IsRequired = true)] public long run_at;
		[ProtoMember(3, IsRequired = true)] public bool shared;
		[ProtoMember(4)] public List<string> ally_list = new List<string>();
	}

	[ProtoContract]
	public class GrottoRelics
	{
		[ProtoMember(1)] public List<uint> relic_list = new List<uint>();
		[ProtoMember(2)] public List<uint> explored = new List<uint>();
		[ProtoMember(3, IsRequired = true)] public uint free_times;
		[ProtoMember(4)] public uint? relic_ticket_qty;
	}

	[ProtoContract]
	public class GrottoState
	{
		[ProtoMember(1, IsRequired = true)] public int status;
		[ProtoMember(2)] public GrottoRelics relics;
		[ProtoMember(3)] public GrottoExplore explore;
		[ProtoMember(4, IsRequired = true)] public uint soul_piece_qty;
		[ProtoMember(5, IsRequired = true)] public uint explored_times;
	}

	[ProtoContract]
	public class GrottoStartRequest
	{
		[ProtoMember(1, IsRequired = true)] public uint relic;
	}

	[ProtoContract]
	public class GrottoStarted
	{
		[ProtoMember(1)] public GrottoExplore explore;
		[ProtoMember(2, IsRequired = true)] public uint explored_times;
	}

	// The server's own contracts of the sign-in, with the field numbers of the client's messages.

	[ProtoContract]
	public class SignInState
	{
		[ProtoMember(1, IsRequired = true)] public ulong sign_in_at;
		[ProtoMember(2, IsRequired = true)] public uint sign_in_counter;
		[ProtoMember(3, IsRequired = true)] public uint claimed;
	}

	[ProtoContract]
	public class ItemCount
	{
		[ProtoMember(1, IsRequired = true)] public string item;
		[ProtoMember(2, IsRequired = true)] public ulong quantity;
	}

	// A sign-in's reply and a claim's reply share their fields.
	[ProtoContract]
	public class SignInReply
	{
		[ProtoMember(1, IsRequired = true)] public SignInState sign_in_info;
		[ProtoMember(2)] public List<ItemCount> reward = new List<ItemCount>();
		[ProtoMember(3)] public List<ItemCount> player_items = new List<ItemCount>();
	}

	[ProtoContract]
	public class ClaimRequest
	{
		[ProtoMember(1, IsRequired = true)] public uint claim_for;
	}

	[ProtoContract]
	public class GrottoRefreshRequest
	{
		[ProtoMember(1, IsRequired = true)] public int method;
	}

	[ProtoContract]
	public class GrottoRefreshed
	{
		[ProtoMember(1)] public GrottoRelics relics;
		[ProtoMember(2)] public uint? rubies;
	}

	// The reply of a share (its success).
	[ProtoContract]
	public class GrottoSuccess
	{
		[ProtoMember(1, IsRequired = true)] public bool success;
	}

	[ProtoContract]
	public class GrottoClaimed
	{
		[ProtoMember(1)] public uint reward_soul_piece_qty;
		[ProtoMember(2)] public string bonus_item;
		[ProtoMember(3, IsRequired = true)] public uint soul_piece_qty;
		[ProtoMember(4)] public List<ItemCount> player_items = new List<ItemCount>();
	}

	[ProtoContract]
	public class GrottoAlly
	{
		[ProtoMember(1, IsRequired = true)] public uint relic;
		[ProtoMember(2, IsRequired = true)] public long run_at;
		[ProtoMember(3, IsRequired = true)] public long ally_id;
		[ProtoMember(4, IsRequired = true)] public string ally_name;
		[ProtoMember(5, IsRequired = true)] public uint helper_count;
	}

	[ProtoContract]
	public class GrottoAllies
	{
		[ProtoMember(1)] public List<GrottoAlly> allies = new List<GrottoAlly>();
		[ProtoMember(2, IsRequired = true)] public uint left_help_count;
	}

	[ProtoContract]
	public class GrottoHelpRequest
	{
		[ProtoMember(1, IsRequired = true)] public long ally_id;
	}

	// A help's reply: first is success (1 or 0) for one ally, the count helped for all.
	[ProtoContract]
	public class GrottoHelped
	{
		[ProtoMember(1, IsRequired = true)] public uint first;
		[ProtoMember(2)] public uint? reward_soul_piece_qty;
		[ProtoMember(3)] public uint? soul_piece_qty;
		[ProtoMember(4)] public uint? left_help_count;
	}

	[ProtoContract]
	public class SoulPair
	{
		[ProtoMember(1, IsRequired = true)] public int soul_type;
		[ProtoMember(2, IsRequired = true)] public ulong quantity;
	}

	[ProtoContract]
	public class GrottoSouls
	{
		[ProtoMember(1)] public List<SoulPair> souls = new List<SoulPair>();
	}

	[ProtoContract]
	public class GrottoExchangeRequest
	{
		[ProtoMember(1, IsRequired = true)] public int soul_type;
		[ProtoMember(2, IsRequired = true)] public uint soul_qty;
	}

	[ProtoContract]
	public class GrottoExchanged
	{
		[ProtoMember(1, IsRequired = true)] public uint soul_piece_qty;
		[ProtoMember(2, IsRequired = true)] public SoulPair lv1;
	}
}
