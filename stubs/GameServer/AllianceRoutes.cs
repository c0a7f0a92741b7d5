// Stand-in for the game server (not the real server): the answers to the alliance part's jobs.
// One alliance ("Alliance One", id 1) led by another player, with one player asking to join; the
// returning player joins it (or starts outside it), and from then on its members, wall, reports,
// help requests, gifts and flag answer from the little state kept here. Chat echoes each message
// to the players on the socket; mail holds one player's mail and one report; the block list is
// kept per kind; the daily sign-in counts the player's sign-ins; the grotto offers three relics
// and explores one at a time.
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
		// Membership ids: the leader's, the applicant's and the player's once joined.
		public const int LEADER_MEMBERSHIP = 11;
		public const int APPLICANT_MEMBERSHIP = 13;
		public const int PLAYER_MEMBERSHIP = 12;
		// Feature code of the alliance sign-in, and its function codes (the client's fc and
		// FeatureFunCode).
		public const int FC_ALLIANCE_SIGN = 6;
		public const int SIGN_IN_INFO = 0;
		public const int SIGN_IN = 2;
		public const int SIGN_IN_CLAIM = 4;
		// Feature code of the alliance base's grotto, its function codes, and an exploration's
		// length in seconds.
		public const int FC_GROTTO = 9;
		public const int GROTTO_MY_EXPLORE = 0;
		public const int GROTTO_START = 4;
		public const int EXPLORE_DURATION = 3600;
		// Seconds a help request stays open, and before the player may ask again.
		public const int REQUEST_DURATION = 3600;
		public const int REQUEST_COOL_DOWN = 900;

		// The alliance's state; requests come on several threads.
		readonly object m_AllianceLock = new object();
		bool m_PlayerInAlliance;
		bool m_ApplicantWaiting = true;
		string m_PlayerRole = "member";
		string m_AllianceDescription = "The first alliance.";
		readonly Dictionary<string, string> m_Flag = new Dictionary<string, string> {
			{ "shape", "shape1" }, { "shape_color", "ff0000" }, { "pattern", "pattern1" },
			{ "pattern_color", "00ff00" }, { "emblem", "emblem1" }, { "emblem_color", "0000ff" },
		};
		readonly List<Dictionary<string, object>> m_Walls = new List<Dictionary<string, object>>();
		readonly List<Dictionary<string, object>> m_Requests = new List<Dictionary<string, object>>();
		int? m_RequestEndAt;
		bool m_HasAllianceBase;
		readonly Dictionary<int, List<int>> m_Blocked = new Dictionary<int, List<int>> { { 1, new List<int>() }, { 2, new List<int>() } };
		int m_SignInCounter;
		long m_SignedInAt;
		readonly List<uint> m_Relics = new List<uint> { 1, 2, 3 };
		GrottoExplore m_Explore;
		uint m_ExploredTimes;

		// Whether the returning player starts in the alliance (they start outside it).
		public bool PlayerInAlliance {
			get { lock (m_AllianceLock) return m_PlayerInAlliance; }
			set { lock (m_AllianceLock) m_PlayerInAlliance = value; }
		}

		// The player's role in the alliance ("member" when they join).
		public string PlayerAllianceRole {
			get { lock (m_AllianceLock) return m_PlayerRole; }
			set { lock (m_AllianceLock) m_PlayerRole = value; }
		}

		partial void AddAllianceRoutes()
		{
			Routes["api/alliances"] = SearchAlliances;
			Routes["api/alliances/top_recommended_alliance"] = request => Reply.Json(new Dictionary<string, object> { { "alliance", AllianceJson() } });
			Routes["api/recommended_alliances"] = request => Reply.Json(new Dictionary<string, object> { { "alliances", new[] { AllianceJson() } } });
			Routes["api/alliances/flags"] = request => Reply.Json(new Dictionary<string, object> { { "flags", new[] {
				new Dictionary<string, object> { { "name", "shape1" }, { "position", "shape" } },
				new Dictionary<string, object> { { "name", "pattern1" }, { "position", "pattern" } },
				new Dictionary<string, object> { { "name", "emblem1" }, { "position", "emblem" } } } } });
			Routes["api/alliances/change_flag"] = ChangeFlag;
			Routes["api/alliances/*"] = AllianceRoute;
			Routes["api/block_player"] = BlockPlayer;
			Routes["api/player/find_player"] = FindPlayer;
			Routes["api/reports.json"] = Mails;
			Routes["api/messages.json"] = SendMail;
			Routes["api/alliance_gifts.json"] = request => Reply.Json(new Dictionary<string, object> {
				{ "alliance_gifts", new object[0] }, { "page", 1 }, { "gift_num", 0 }, { "alliance", AllianceJson() } });
			Routes["api/alliance_gifts/configuration"] = request => Reply.Json(new Dictionary<string, object> { { "alliance_gifts", new Dictionary<string, object> {
				{ "gift_expire_duration", 86400 },
				{ "gifts", new Dictionary<string, object> { { "1", new Dictionary<string, object> { { "points", 10 }, { "rubies", 0 }, { "desc", "alliance_gift.small" } } } } },
				{ "gift_level", new Dictionary<string, object> { { "1", 100 }, { "2", 200 } } } } } });
			Routes["api/alliance_bases/details"] = AllianceBaseDetails;
			Routes["api/alliance_bases/build_alliance_base"] = BuildAllianceBase;
			Routes["api/v8.3/chat_rotators/*"] = request => Reply.Json(new Dictionary<string, object> { { "chat_rotators", new[] {
				new Dictionary<string, object> { { "title", "Welcome" }, { "img_file", "welcome" }, { "detail", "Welcome to the realm." },
					{ "destination", "none" }, { "roll_seconds", 10 }, { "sort", 1 }, { "active", 1 }, { "urgent", 0 } } } } });

			JsonRoutes["chat_join"] = ChatJoin;
			JsonRoutes["chat_message"] = ChatMessage;
			JsonRoutes["chat_private"] = ChatMessage;
			JsonRoutes["chat_leave"] = (session, message) => { };

			ProtobufRoutes[Key(FC_ALLIANCE_SIGN, SIGN_IN_INFO)] = SignInInfo;
			ProtobufRoutes[Key(FC_ALLIANCE_SIGN, SIGN_IN)] = SignIn;
			ProtobufRoutes[Key(FC_ALLIANCE_SIGN, SIGN_IN_CLAIM)] = SignInClaim;
			ProtobufRoutes[Key(FC_GROTTO, GROTTO_MY_EXPLORE)] = MyExplore;
			ProtobufRoutes[Key(FC_GROTTO, GROTTO_START)] = StartExplore;
		}

		static int Now()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		// ---- the alliance ----

		Dictionary<string, object> Member(int membership, int playerId, string name, string role, int approved, long might)
		{
			return new Dictionary<string, object> {
				{ "id", membership }, { "player_id", playerId }, { "name", name }, { "role", role }, { "level", 5 },
				{ "might", might }, { "x", 100 + playerId }, { "y", 100 }, { "approved", approved },
				{ "created_at", "2020-01-01" }, { "created_at_i", 1577836800 + playerId },
				{ "last_login_at", "2020-01-02" }, { "last_login_at_i", 1577923200 + playerId },
			};
		}

		List<Dictionary<string, object>> Members()
		{
			List<Dictionary<string, object>> members = new List<Dictionary<string, object>> { Member(LEADER_MEMBERSHIP, LEADER_ID, LEADER_NAME, "overlord", 1, 5000) };
			if (m_PlayerInAlliance)
				members.Add(Member(PLAYER_MEMBERSHIP, PLAYER_ID, "Player", m_PlayerRole, 1, 1000));
			return members;
		}

		Dictionary<string, object> AllianceJson()
		{
			lock (m_AllianceLock) {
				List<Dictionary<string, object>> members = Members();
				return new Dictionary<string, object> {
					{ "id", ALLIANCE_ID }, { "realm_id", REALM_ID }, { "name", ALLIANCE_NAME }, { "description", m_AllianceDescription },
					{ "message", "Welcome." }, { "might", members.Sum(m => (long)m["might"]) }, { "rank", 1 },
					{ "member_count", members.Count }, { "unapproved_members_size", m_ApplicantWaiting ? 1 : 0 },
					{ "min_level", 1 }, { "max_level", 100 }, { "open_enrollment", true }, { "open_application", true },
					{ "period_list", new int[0] }, { "tag_list", new int[0] }, { "gift_level", 1 }, { "gift_points", 0 },
					{ "distance_level", 1 }, { "has_alliance_base", m_HasAllianceBase }, { "flag", new Dictionary<string, string>(m_Flag) },
					{ "overlord", members[0] }, { "alliance_memberships", members }, { "signed_memberships", new int[0] },
				};
			}
		}

		// The returning player as the client reads them, in the alliance or not.
		Dictionary<string, object> PlayerJson()
		{
			Dictionary<string, object> player = new Dictionary<string, object> {
				{ "id", PLAYER_ID }, { "name", "Player" }, { "realm_id", REALM_ID }, { "city_ids", new[] { CAPITAL_ID } },
				{ "level", 5 }, { "rubies", 100 }, { "items", new Dictionary<string, int>() },
				{ "research", new Dictionary<string, int>() }, { "boosts", new Dictionary<string, long>() },
			};
			if (PlayerInAlliance) {
				player["alliance"] = AllianceJson();
				lock (m_AllianceLock) player["alliance_role"] = m_PlayerRole;
			}
			return player;
		}

		Reply SearchAlliances(Request request)
		{
			string q = request.Param("q") ?? string.Empty;
			bool found = ALLIANCE_NAME.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0;
			return Reply.Json(new Dictionary<string, object> {
				{ "alliances", found ? new object[] { AllianceJson() } : new object[0] }, { "page", 1 }, { "total", 1 } });
		}

		Reply ChangeFlag(Request request)
		{
			lock (m_AllianceLock) {
				foreach (string part in m_Flag.Keys.ToList()) {
					string value = request.Param("alliance[" + part + "]");
					if (value != null) m_Flag[part] = value;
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
			if (!int.TryParse(parts[0].Replace(".json", string.Empty), out id) || id != ALLIANCE_ID)
				return Reply.Error(404, "no such alliance");
			string what = parts.Length > 1 ? parts[1] : string.Empty;
			switch (what) {
			case "":
				if (request.Method == "PUT") {
					string description = request.Param("alliance[description]");
					if (description != null) lock (m_AllianceLock) m_AllianceDescription = description;
					return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "alliance", AllianceJson() } } } });
				}
				lock (m_AllianceLock) {
					return Reply.Json(new Dictionary<string, object> {
						{ "timestamp", Now() }, { "alliance", AllianceJson() }, { "alliance_role", m_PlayerInAlliance ? m_PlayerRole : null },
						{ "alliance_request_end_at", m_RequestEndAt }, { "gift_num", 0 } });
				}
			case "memberships":
				return Memberships(request, parts);
			case "walls":
				return Walls(request, parts);
			case "reports":
				return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "reports",
					new Dictionary<string, object> { { "list", new[] { new Dictionary<string, object> {
						{ "id", 1 }, { "from_name", LEADER_NAME }, { "to_name", "Raider" }, { "message", "won a battle" },
						{ "category", 1 }, { "created_at", "2020-01-03" }, { "type", "BattleReport" }, { "report_id", 1 } } } },
					{ "count", 1 }, { "current_page", 1 } } } } } });
			case "diplomacy":
				return Reply.Json(new Dictionary<string, object> { { "success", true } });
			case "alliance_requests":
				return AllianceRequests(request);
			}
			return Reply.Error(404, "no route for " + request.Path);
		}

		Reply Memberships(Request request, string[] parts)
		{
			string sub = parts.Length > 2 ? parts[2] : string.Empty;
			if (sub == string.Empty && request.Method == "POST") {
				// An application: the leader decides later.
				return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "alliance", AllianceJson() } } } });
			}
			lock (m_AllianceLock) {
				if (sub == "join") {
					m_PlayerInAlliance = true;
					m_PlayerRole = "member";
				} else if (sub == string.Empty) {
					// The members, or with approved=false the players asking to join.
					List<Dictionary<string, object>> list = request.Param("approved") == "false"
						? (m_ApplicantWaiting ? new List<Dictionary<string, object>> { Member(APPLICANT_MEMBERSHIP, APPLICANT_ID, APPLICANT_NAME, "member", 0, 800) } : new List<Dictionary<string, object>>())
						: Members();
					return Reply.Json(new Dictionary<string, object> {
						{ "page", 1 }, { "total", 1 }, { "alliance_memberships", list }, { "signed_memberships", new int[0] },
						{ "unapproved_members_size", m_ApplicantWaiting ? 1 : 0 } });
				}
			}
			if (sub == "join")
				return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "player", PlayerJson() }, { "success", true } } } });

			// One membership (or the applicants in bulk): approved, removed or given a role.
			Dictionary<string, object> membership;
			lock (m_AllianceLock) {
				if (sub.StartsWith("bulk_")) {
					m_ApplicantWaiting = false;
					membership = Member(APPLICANT_MEMBERSHIP, APPLICANT_ID, APPLICANT_NAME, "member", sub == "bulk_approve" ? 1 : 0, 800);
				} else {
					int membershipId = int.Parse(sub);
					string role = request.Param("alliance_membership[role]");
					if (membershipId == PLAYER_MEMBERSHIP) {
						if (request.Method == "DELETE") m_PlayerInAlliance = false;
						else if (role != null) m_PlayerRole = role;
						membership = Member(PLAYER_MEMBERSHIP, PLAYER_ID, "Player", m_PlayerRole, 1, 1000);
					} else if (membershipId == APPLICANT_MEMBERSHIP) {
						m_ApplicantWaiting = false;
						membership = Member(APPLICANT_MEMBERSHIP, APPLICANT_ID, APPLICANT_NAME, role ?? "member", request.Method == "DELETE" ? 0 : 1, 800);
					} else {
						membership = Member(membershipId, LEADER_ID, LEADER_NAME, role ?? "overlord", 1, 5000);
					}
				}
			}
			return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
				{ "alliance_membership", membership }, { "unapproved_members_size", 0 }, { "player", PlayerJson() } } } });
		}

		Reply Walls(Request request, string[] parts)
		{
			lock (m_AllianceLock) {
				if (request.Method == "POST") {
					m_Walls.Insert(0, new Dictionary<string, object> {
						{ "id", m_Walls.Count + 1 }, { "message", request.Param("walls[message]") ?? string.Empty }, { "created_at", "2020-01-04" },
						{ "sender", new Dictionary<string, object> { { "id", PLAYER_ID }, { "level", 5 }, { "might", 1000 }, { "name", "Player" } } } });
				} else if (request.Method == "DELETE" && parts.Length > 2) {
					int wallId = int.Parse(parts[2].Replace(".json", string.Empty));
					m_Walls.RemoveAll(wall => (int)wall["id"] == wallId);
				}
				return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "walls",
					new Dictionary<string, object> { { "count", m_Walls.Count }, { "current_page", 1 }, { "list", m_Walls.ToList() } } } } } });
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
						{ "id", m_Requests.Count + 1 }, { "created_at", now }, { "end_at", now + REQUEST_DURATION }, { "alliance_id", ALLIANCE_ID },
						{ "player_id", PLAYER_ID }, { "player_name", "Player" }, { "x", 100 }, { "y", 100 },
						{ "request_type", int.Parse(request.Param("request_type") ?? "1") }, { "sub_type", request.Param("sub_type") ?? "food" },
						{ "quantity", int.Parse(request.Param("quantity") ?? "1") }, { "donated_quantity", 0 }, { "message", request.Param("message") ?? string.Empty } };
					m_Requests.Add(added);
					m_RequestEndAt = now + REQUEST_COOL_DOWN;
					return Reply.Json(new Dictionary<string, object> { { "timestamp", now }, { "alliance_request", added }, { "alliance_request_end_at", m_RequestEndAt } });
				}
				List<Dictionary<string, object>> open = new List<Dictionary<string, object>> { new Dictionary<string, object> {
					{ "id", 100 }, { "created_at", now - 60 }, { "end_at", now + REQUEST_DURATION }, { "alliance_id", ALLIANCE_ID },
					{ "player_id", LEADER_ID }, { "player_name", LEADER_NAME }, { "x", 102 }, { "y", 100 }, { "request_type", 1 },
					{ "sub_type", "food" }, { "quantity", 500 }, { "donated_quantity", 200 }, { "message", "Food, please." } } };
				open.AddRange(m_Requests.Where(r => (int)r["end_at"] > now));
				return Reply.Json(new Dictionary<string, object> { { "timestamp", now }, { "alliance_requests", open }, { "alliance_request_end_at", m_RequestEndAt } });
			}
		}

		// ---- the alliance base ----

		Dictionary<string, object> AllianceBaseJson()
		{
			return new Dictionary<string, object> {
				{ "resources", new Dictionary<string, long> { { "food", 1000 }, { "wood", 1000 }, { "stone", 1000 }, { "ore", 1000 }, { "gold", 1000 } } },
				{ "items", new Dictionary<string, int>() },
				{ "buildings", new[] {
					new Dictionary<string, object> { { "id", 1 }, { "slot", 1 }, { "type", "ScienceCenter" }, { "level", 1 }, { "location", "alliancebase" } },
					new Dictionary<string, object> { { "id", 2 }, { "slot", 2 }, { "type", "Grotto" }, { "level", 1 }, { "location", "alliancebase" } } } },
				{ "researches", new Dictionary<string, int>() }, { "jobs", new object[0] },
			};
		}

		Reply AllianceBaseDetails(Request request)
		{
			lock (m_AllianceLock) {
				if (!m_HasAllianceBase)
					return Reply.Json(new Dictionary<string, object> { { "status", false }, { "error_msg", "The alliance has no base." } });
			}
			return Reply.Json(new Dictionary<string, object> { { "timestamp", Now() }, { "status", true }, { "result", AllianceBaseJson() } });
		}

		// Only the alliance's overlord founds its base, once.
		Reply BuildAllianceBase(Request request)
		{
			lock (m_AllianceLock) {
				if (!m_PlayerInAlliance || m_PlayerRole != "overlord")
					return Reply.Json(new Dictionary<string, object> { { "status", false }, { "error_msg", "Only the overlord can found the alliance base." } });
				if (m_HasAllianceBase)
					return Reply.Json(new Dictionary<string, object> { { "status", false }, { "error_msg", "The alliance already has a base." } });
				m_HasAllianceBase = true;
			}
			return Reply.Json(new Dictionary<string, object> { { "timestamp", Now() }, { "status", true }, { "result", AllianceBaseJson() } });
		}

		// ---- block list ----

		Reply BlockPlayer(Request request)
		{
			lock (m_AllianceLock) {
				int kind;
				if (int.TryParse(request.Param("block_type"), out kind) && m_Blocked.ContainsKey(kind)) {
					foreach (string id in (request.Param("player_ids") ?? string.Empty).Split(new[] { '|', ',', '-' }, StringSplitOptions.RemoveEmptyEntries)) {
						int playerId = int.Parse(id);
						m_Blocked[kind].Remove(playerId);
						if (request.Method == "POST") m_Blocked[kind].Add(playerId);
					}
				}
				Func<int, object> list = k => m_Blocked[k].Select(playerId => new Dictionary<string, object> {
					{ "id", playerId }, { "name", playerId == LEADER_ID ? LEADER_NAME : "Player " + playerId }, { "block_time", "2020-01-05" } }).ToList();
				return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "chat_list", list(1) }, { "message_list", list(2) } } } });
			}
		}

		// ---- chat ----

		Reply FindPlayer(Request request)
		{
			string name = request.Param("player_name");
			int id = name == LEADER_NAME ? LEADER_ID : name == APPLICANT_NAME ? APPLICANT_ID : name == "Player" ? PLAYER_ID : 0;
			if (id == 0)
				return Reply.Error(404, "no player named " + name);
			return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> {
				{ "to_player_id", id.ToString() }, { "to_player_alliance_name", id == LEADER_ID ? ALLIANCE_NAME : string.Empty } } } });
		}

		// A room is joined at once: the realm's, or the alliance's when the request names one.
		void ChatJoin(SocketSession session, JObject message)
		{
			JObject data = (JObject)message["data"];
			string room = "realm_" + (string)data["realm_id"];
			if (data["alliance_id"] != null)
				room += ":alliance_" + (string)data["alliance_id"];
			session.SendJson("chat_join", new Dictionary<string, object> { { "room", room } });
		}

		// A message goes to every player on the socket, the sender included (whose client takes
		// the echo as sent), without the sender's login token.
		void ChatMessage(SocketSession session, JObject message)
		{
			JObject data = (JObject)message["data"];
			data.Remove("login_token");
			foreach (SocketSession other in Sessions)
				if (other.Logined || other == session) other.SendJson((string)message["type"], data);
		}

		// ---- mail ----

		// The player's mails past the ids they hold: one mail from the leader and one report.
		Reply Mails(Request request)
		{
			int after;
			int.TryParse(request.Param("max_msg_id"), out after);
			List<Dictionary<string, object>> mails = new List<Dictionary<string, object>>();
			int now = Now();
			if (after < 1)
				mails.Add(new Dictionary<string, object> {
					{ "id", 1 }, { "to_player_id", PLAYER_ID }, { "to_player_name", "Player" }, { "message_type", "PlayerMessage" },
					{ "message_category", 2 }, { "from_player_name", LEADER_NAME }, { "message_subject", "Hello" },
					{ "message_detail", "{\"id\":1,\"from_player_id\":" + LEADER_ID + ",\"from_player_name\":\"" + LEADER_NAME + "\",\"subject\":\"Hello\",\"message\":\"Welcome to the alliance.\"}" },
					{ "realm_id", REALM_ID }, { "read_at", 0 }, { "created_at", now - 120 }, { "troop_recovery_state", 0 } });
			if (after < 2)
				mails.Add(new Dictionary<string, object> {
					{ "id", 2 }, { "to_player_id", PLAYER_ID }, { "to_player_name", "Player" }, { "message_type", "ReinforcementsReport" },
					{ "message_category", 1 }, { "from_player_name", LEADER_NAME }, { "message_subject", "Reinforcements" },
					{ "message_detail", "{}" }, { "realm_id", REALM_ID }, { "read_at", 0 }, { "created_at", now - 60 }, { "troop_recovery_state", 0 } });
			return Reply.Json(new Dictionary<string, object> { { "timestamp", now }, { "result", new Dictionary<string, object> {
				{ "report_notifications", mails }, { "category", "all" }, { "message_ids", new Dictionary<string, object> { { "max_msg_id", 2 }, { "max_sys_msg_id", 0 } } } } } });
		}

		Reply SendMail(Request request)
		{
			string to = request.Param("player_name");
			if (request.Param("alliance_id") == null && to != LEADER_NAME && to != APPLICANT_NAME && to != "Player")
				return Reply.Error(404, "no player named " + to);
			return Reply.Json(new Dictionary<string, object> { { "timestamp", Now() }, { "result", new Dictionary<string, object> {
				{ "message_ids", new Dictionary<string, object> { { "max_msg_id", 2 }, { "max_sys_msg_id", 0 } } } } } });
		}

		// ---- daily sign-in ----

		SignInState SignInInfoNow()
		{
			return new SignInState { sign_in_at = (ulong)m_SignedInAt, sign_in_counter = (uint)m_SignInCounter, claimed = 0 };
		}

		void SignInInfo(SocketSession session, ProtobufFrame frame)
		{
			lock (m_AllianceLock) session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(SignInInfoNow()));
		}

		// One sign-in a day; the reward is one gift chest.
		void SignIn(SocketSession session, ProtobufFrame frame)
		{
			SignInReply reply = new SignInReply();
			lock (m_AllianceLock) {
				if (DateTimeOffset.FromUnixTimeSeconds(m_SignedInAt).UtcDateTime.Date != DateTime.UtcNow.Date) {
					m_SignInCounter++;
					m_SignedInAt = Now();
					reply.reward.Add(new ItemCount { item = "AllianceGiftChest", quantity = 1 });
				}
				reply.sign_in_info = SignInInfoNow();
			}
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
		}

		void SignInClaim(SocketSession session, ProtobufFrame frame)
		{
			ClaimRequest claim = Serializer.Deserialize<ClaimRequest>(new MemoryStream(frame.Payload));
			SignInReply reply = new SignInReply();
			lock (m_AllianceLock) {
				reply.sign_in_info = SignInInfoNow();
				reply.sign_in_info.claimed = claim.claim_for;
			}
			reply.reward.Add(new ItemCount { item = "AllianceGiftChest", quantity = claim.claim_for });
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
		}

		// ---- the grotto ----

		// Ready with the relics on offer, or running the player's exploration.
		void MyExplore(SocketSession session, ProtobufFrame frame)
		{
			GrottoState state = new GrottoState();
			lock (m_AllianceLock) {
				state.status = m_Explore == null ? 0 : 1;
				state.relics = new GrottoRelics { relic_list = new List<uint>(m_Relics), free_times = 1 };
				state.explore = m_Explore;
				state.explored_times = m_ExploredTimes;
			}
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
				m_Explore = new GrottoExplore { relic = relic, run_at = Now() + EXPLORE_DURATION };
				started.explore = m_Explore;
				started.explored_times = ++m_ExploredTimes;
			}
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(started));
		}
	}

	// The server's own contracts of the grotto, with the field numbers of the client's messages.

	[ProtoContract]
	public class GrottoExplore
	{
		[ProtoMember(1, IsRequired = true)] public uint relic;
		[ProtoMember(2, IsRequired = true)] public long run_at;
		[ProtoMember(3, IsRequired = true)] public bool shared;
	}

	[ProtoContract]
	public class GrottoRelics
	{
		[ProtoMember(1)] public List<uint> relic_list = new List<uint>();
		[ProtoMember(3, IsRequired = true)] public uint free_times;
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
}
