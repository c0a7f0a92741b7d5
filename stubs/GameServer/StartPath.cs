// Stand-in for the game server (not the real server): the answers to the start of the game, from
// the server lookup through sign-in and data loading to the socket login. One returning player
// (first-time experience done) with one capital city, and the template of its general and of its
// skill. Each payload holds what the client reads.
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ProtoBuf;

namespace StandInServer
{
	public partial class GameServer
	{
		// Feature and function codes of the socket, the same numbers as the client's fc and
		// login_fun_code.
		public const int FC_LOGIN = 2;
		public const int LOGIN2 = 2;
		public const int HEART_BEAT = 4;

		// The returning player.
		public const long NAID = 1001;
		public const int PLAYER_ID = 1;
		public const int CAPITAL_ID = 1;
		public const int REALM_ID = 1;
		public const string SESSION_ID = "stand-in-session";
		public const string LOGIN_TOKEN = "stand-in-login-token";
		public const string ACCESS_TOKEN = "stand-in-access-token";
		// The player's level: high enough for the features the client opens by level (the troop
		// arena and point event at 10, the dragon arena at 15, the souls at 25, the altar and the
		// world boss at 30).
		public const int PLAYER_LEVEL = 30;
		// The terms of service a new account's first sign-in asks the player to accept (SignInVO.tos,
		// one text each; the client shows them a blank line apart).
		public static readonly string[] TERMS_OF_SERVICE = {
			"Terms of Service: by playing you agree to play fair and to keep your account to yourself.",
			"Privacy Policy: the game keeps your device's id and your account's progress on its server.",
		};
		// The accounts whose sign-in carried the terms of service (their naid), in order.
		public readonly List<long> TermsSent = new List<long>();

		void AddStartPathRoutes()
		{
			Routes["get_server"] = GetServer;
			Routes["api/login"] = Login;
			Routes["api/v8.3/items_manifest/*"] = ItemsManifest;
			Routes["api/v8.3/item_sale_events/*"] = ItemSaleEvents;
			Routes["api/v8.3/general_manifest/*"] = GeneralManifest;
			Routes["bundles/ota/v8.3/android/version/versionpreload.json"] = VersionPreload;
			Routes["api/player/post_login"] = PostLogin;
			Routes["api/feature_flags.json"] = FeatureFlags;
			Routes["api/activities"] = Activities;

			ProtobufRoutes[Key(FC_LOGIN, LOGIN2)] = SocketLogin;
			ProtobufRoutes[Key(FC_LOGIN, HEART_BEAT)] = HeartBeat;
		}

		// Asked twice: the first answer names a server other than the main one, so the client asks
		// that server again and takes its answer.
		Reply GetServer(Request request)
		{
			return Reply.Json(new Dictionary<string, object> { { "server", Url } });
		}

		Reply Login(Request request)
		{
			// The device's account (naid) and its own player. A device the stand-in has not seen (it
			// sends no account yet) is a new account, which starts with the tutorial and whose first
			// sign-in asks for the terms of service (accepting them sends nothing: the next sign-in
			// names the account and gets none).
			bool newAccount = string.IsNullOrEmpty(request.Param("naid"));
			long naid = PlayAs(request.Param("naid"));
			Dictionary<string, object> capital;
			int playerId;
			string session;
			lock (City.Lock) {
				capital = City.Json();
				playerId = City.PlayerId;
				session = m_Players[naid].Session;
			}
			Dictionary<string, object> player = PlayerJson();
			Language = request.Param("language");
			Dictionary<string, object> answer = new Dictionary<string, object> {
				{ "timestamp", System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
				{ "_session_id", session },
				{ "player_id", playerId.ToString() },
				{ "capital_id", CAPITAL_ID.ToString() },
				{ "realm_id", REALM_ID },
				{ "naid", naid },
				// The account's e-mail (none: a guest's account).
				{ "email", EmailOf(naid) },
				{ "access_token", ACCESS_TOKEN },
				{ "login_token", LOGIN_TOKEN },
				{ "socket_server", "127.0.0.1" },
				{ "socket_port", SocketPort },
				{ "fte_complete", !newAccount },
				{ "feature_turn_off", new string[0] },
				{ "client_cachebreaker", "1" },
				{ "locale_cachebreaker", "1" },
				{ "manifest_cachebreaker", "1" },
				{ "m_db_cb", "1" },
				// The item database is one version behind, so the client asks for the items diff.
				{ "im_db_cb", "1" },
				{ "items_manifest_cachebreaker", "2" },
				{ "item_sale_events_cachebreaker", "1" },
				{ "general_manifest_cachebreaker", "1" },
				{ "treasure_quest_cachebreak", "1" },
				{ "version_info_cachebreak", "1" },
				{ "event_info_cachebreak", "1" },
				{ "player", player },
				// The capital as the city routes hold it.
				{ "capital", capital },
			};
			if (newAccount) {
				answer["tos"] = TERMS_OF_SERVICE;
				lock (m_CoreLock) TermsSent.Add(naid);
			}
			return Reply.Json(answer);
		}

		// The items diff, read by the client as a protobuf ProtoItemsManifest.
		Reply ItemsManifest(Request request)
		{
			return Reply.Bytes(Serialize(ItemsDiff()));
		}

		// The items the manifest holds, from each route's part; what it sells is bought at its price.
		ItemsManifestDiff ItemsDiff()
		{
			ItemsManifestDiff diff = new ItemsManifestDiff();
			ManifestItem beginnerChest = new ManifestItem { name = GIFT_CODE_ITEM, icon = GIFT_CODE_ITEM, type = "Items::Types::Chest", price = 0, sale_price = 0, player_level = 1, buyable = false, usable = true, visible = true };
			foreach (KeyValuePair<string, int> held in ChestContents(GIFT_CODE_ITEM)) beginnerChest.contained_items.Add(new ManifestContainedItem { item_name = held.Key, quantity = held.Value });
			diff.store.Add(beginnerChest);
			// The shop's order lists, one per tab (the client merges "production" into "resource").
			foreach (string order in new[] { "featured", "resource", "production", "speedup", "general", "chest", "armor", "dragon_actions", "speedup_AvA", "general_AvA", "boost_AvA" })
				diff.sorted_items.Add(new ItemOrder { order_type = order });
			diff.sorted_items.Find(o => o.order_type == "chest").order_list.Add(GIFT_CODE_ITEM);
			foreach (System.Action<ItemsManifestDiff> part in ItemsParts) part(diff);
			return diff;
		}

		// No sale events and no sale counts (both read as item name -> value).
		Reply ItemSaleEvents(Request request)
		{
			return Reply.Json(new Dictionary<string, object>());
		}

		// How many generals the officer quarter of a level holds (the manifest's table, and what the
		// quarter's hire and dismiss answers allow).
		static int OfficerQuarterCapacity(int level)
		{
			return 5 * (level + 1);
		}

		Reply GeneralManifest(Request request)
		{
			return Reply.Json(new Dictionary<string, object> {
				{ "general_template", "id,name,icon,skill_type,quality,base_xp_for_absorb,max_level_increase_for_merge,base_life,life_growth,base_attack,attack_growth,"
					+ "base_defense,defense_growth,base_leadership,leadership_growth,initial_level,initial_max_level,skills,initial_power\n"
					+ GENERAL_TEMPLATE + ",knight,knight,1,1," + BASE_XP_FOR_ABSORB + ",5,100,10,10,1,10,1,100,10,1,20," + GENERAL_SKILL + ":1:1:1,10\n"
					// The paid draws' template, of quality 3 (PlayerRoutes.cs).
					+ GENERAL_TEMPLATE_RARE + "," + RARE_GENERAL_NAME + ",paladin,1,3," + BASE_XP_FOR_ABSORB + ",5,100,10,10,1,10,1,100,10,1,20," + string.Join(";", RARE_GENERAL_SKILLS.Select(k => k + ":3:1:1")) + ",10\n" },
				{ "skill_template", "id,name,max_level_increase_for_merge,skill_type,category,target,boosts,rate_template\n"
					+ GENERAL_SKILL + ",charge,1,1,attack,troop,5;10;15;20;25;30;35;40,0\n"
					+ RARE_GENERAL_SKILLS[1] + ",guard,1,1,defense,troop,5;10;15;20;25;30;35;40,0\n"
					+ RARE_GENERAL_SKILLS[2] + ",vigor,1,1,life,troop,5;10;15;20;25;30;35;40,0\n"
					+ RARE_GENERAL_SKILLS[3] + ",haul,1,1,load,troop,5;10;15;20;25;30;35;40,0\n" },
				// The xp of each level, a table a quality.
				{ "general_xp_for_levelup", Enumerable.Range(0, 5).Select(q => Enumerable.Range(0, 21).Select(level => level < 2 ? 0 : (level - 1) * 100).ToArray()).ToList() },
				{ "general_skill_levelup_rate", new object[0] },
				{ "officer_quarter_capacity", Enumerable.Range(0, MAX_LEVEL + 1).Select(OfficerQuarterCapacity).ToArray() },
				{ "free_gacha_times", new int[0] },
				{ "skill_initial_max_level", new int[0] },
			});
		}

		// No asset bundles are served.
		Reply VersionPreload(Request request)
		{
			return Reply.Json(new Dictionary<string, object> { { "bundles", new object[0] }, { "config", new object[0] } });
		}

		// The dictionaries the client walks must be there, even empty.
		Reply PostLogin(Request request)
		{
			Dictionary<string, object> result = new Dictionary<string, object> {
				{ "dragon_skills", new Dictionary<string, int[]>() },
				{ "skill_exp", new Dictionary<string, int[]>() },
				{ "dragon_exp", new Dictionary<string, int>() },
				{ "dragon_level", new Dictionary<string, int>() },
				{ "dragon_feed", new Dictionary<string, int>() },
				{ "dragon_feed_bought_time", new Dictionary<string, int>() },
				// The free speed-up the city's free_speedup route allows.
				{ "free_speedup_base", FREE_SPEEDUP_SECONDS },
			};
			foreach (System.Action<Dictionary<string, object>> part in PostLoginParts) part(result);
			return Reply.Json(new Dictionary<string, object> { { "result", result } });
		}

		// The gift codes are open (CoreRoutes.cs).
		Reply FeatureFlags(Request request)
		{
			return Reply.Json(new Dictionary<string, object> { { "gift_code", true } });
		}

		// No point, realm or purchase event runs.
		Reply Activities(Request request)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			foreach (System.Action<Dictionary<string, object>> part in ActivitiesParts) part(result);
			return Reply.Json(new Dictionary<string, object> { { "status", true }, { "result", result } });
		}

		// The socket login: the player's running jobs (none) and the troops in their city.
		void SocketLogin(SocketSession session, ProtobufFrame frame)
		{
			LoginRequest login = Serializer.Deserialize<LoginRequest>(new MemoryStream(frame.Payload));
			if (login.login_token != LOGIN_TOKEN) {
				session.Close();
				return;
			}
			session.Logined = true;
			session.PlayerId = login.player_id;
			LoginReply reply = new LoginReply();
			reply.city_troops.Add(new TroopCount { troop = "Porter", qty = 10 });
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, Serialize(reply));
		}

		// A heart beat is answered with an empty message.
		void HeartBeat(SocketSession session, ProtobufFrame frame)
		{
			session.SendProtobuf(frame.FeatureCode, frame.FunctionCode, frame.MessageId, new byte[0]);
		}

		public static byte[] Serialize<T>(T message)
		{
			using (MemoryStream ms = new MemoryStream()) {
				Serializer.Serialize(ms, message);
				return ms.ToArray();
			}
		}
	}

	// The server's own contracts, with the field numbers of the client's messages.

	[ProtoContract]
	public class LoginRequest
	{
		[ProtoMember(1, IsRequired = true)] public long realm_id;
		[ProtoMember(2, IsRequired = true)] public long player_id;
		[ProtoMember(3, IsRequired = true)] public string login_token;
		[ProtoMember(4, IsRequired = true)] public string mobile_id;
		[ProtoMember(5, IsRequired = true)] public string client_version;
	}

	[ProtoContract]
	public class LoginReply
	{
		[ProtoMember(2)] public List<TroopCount> city_troops = new List<TroopCount>();
	}

	[ProtoContract]
	public class TroopCount
	{
		[ProtoMember(1, IsRequired = true)] public string troop;
		[ProtoMember(2, IsRequired = true)] public long qty;
	}

	[ProtoContract]
	public class ItemsManifestDiff
	{
		[ProtoMember(1)] public List<ManifestItem> store = new List<ManifestItem>();
		[ProtoMember(2)] public List<ItemOrder> sorted_items = new List<ItemOrder>();
	}

	[ProtoContract]
	public class ItemOrder
	{
		[ProtoMember(1, IsRequired = true)] public string order_type;
		[ProtoMember(2)] public List<string> order_list = new List<string>();
	}

	[ProtoContract]
	public partial class ManifestItem
	{
		[ProtoMember(1, IsRequired = true)] public string name;
		[ProtoMember(2, IsRequired = true)] public string icon;
		[ProtoMember(3, IsRequired = true)] public string type;
		[ProtoMember(4, IsRequired = true)] public int price;
		[ProtoMember(5, IsRequired = true)] public int sale_price;
		[ProtoMember(6, IsRequired = true)] public int player_level;
		[ProtoMember(7, IsRequired = true)] public bool on_sale;
		[ProtoMember(8, IsRequired = true)] public bool buyable;
		[ProtoMember(9, IsRequired = true)] public bool usable;
		[ProtoMember(10, IsRequired = true)] public bool visible;
		[ProtoMember(11, IsRequired = true)] public bool unique;
		[ProtoMember(15)] public ItemArgs ext_args;
	}

	// What an item does (the client's ExtendedArgsPair): the dragon an egg hatches, a speed-up's
	// target queue and its seconds.
	[ProtoContract]
	public partial class ItemArgs
	{
		[ProtoMember(1)] public string dragon_type;
		[ProtoMember(3)] public string target;
		[ProtoMember(6, DataFormat = DataFormat.FixedSize)] public float value;
		[ProtoMember(7)] public string value_type;
	}
}
