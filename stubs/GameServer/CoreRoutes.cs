// Stand-in for the game server (not the real server): the answers to the core part's jobs beyond
// the start (StartPath.cs): the e-mail accounts (sign up, sign in, password change and reset), the
// gift codes, the Facebook profile save, the realm's wild land drops, the client's logs (slow
// requests and loadings, errors), the player's language and the speed-up items (in the items
// manifest, two held at first, each used on a job taking its time off it). One e-mail account is
// known at first; it belongs to another player than the start's (its own id, name and city name),
// so signing in with it switches the game to that player; the login answers the account's e-mail.
// Passwords and addresses that the client sends encrypted are read with
// the XXTea stand-in, as the client's.
using System.Collections.Generic;
using System.Linq;
using WooCode.Security;

namespace StandInServer
{
	public partial class GameServer
	{
		public const string ACCOUNT_EMAIL = "other@example.com";
		public const string ACCOUNT_PASSWORD = "secret-7";
		public const long ACCOUNT_NAID = 2002;
		// The e-mail account's own player and city.
		public const int ACCOUNT_PLAYER_ID = 6;
		public const string ACCOUNT_PLAYER_NAME = "Other";
		public const string ACCOUNT_CITY_NAME = "Otherton";
		// The session id that the e-mail account's sign-in answers (the device's: SESSION_ID).
		public const string ACCOUNT_SESSION_ID = "stand-in-session-other";
		// SignupVO.RETURN_CODE_GC_BIND_OK and RETURN_CODE_GC_LOGIN: an e-mail bound to the device's
		// account, and an account signed in on this device.
		const int RETURN_CODE_BIND_OK = 1;
		const int RETURN_CODE_LOGIN = 2;
		// The one gift code, and the item it gives once to the player.
		public const string GIFT_CODE = "WELCOME";
		public const string GIFT_CODE_ITEM = "BeginnerChestOne";

		class Account
		{
			public string Password;
			public long Naid;
		}

		// An account's own player: its id, its name and its city's (the rest of the player's state
		// is the accounts' shared one), and its sign-in's session id. The names of the player that
		// plays stand in City.
		class AccountPlayer
		{
			public int Id;
			public string Session;
			public string Name, CityName;
		}

		readonly object m_CoreLock = new object();
		// The e-mail accounts by address, and the one the device signed in with last (none: a guest).
		readonly Dictionary<string, Account> m_Accounts = new Dictionary<string, Account> {
			{ ACCOUNT_EMAIL, new Account { Password = ACCOUNT_PASSWORD, Naid = ACCOUNT_NAID } },
		};
		string m_SignedInEmail;
		// The players of the device's account and of the e-mail account, by naid, and the one that
		// plays.
		readonly Dictionary<long, AccountPlayer> m_Players = new Dictionary<long, AccountPlayer> {
			{ NAID, new AccountPlayer { Id = PLAYER_ID, Session = SESSION_ID } },
			{ ACCOUNT_NAID, new AccountPlayer { Id = ACCOUNT_PLAYER_ID, Session = ACCOUNT_SESSION_ID, Name = ACCOUNT_PLAYER_NAME, CityName = ACCOUNT_CITY_NAME } },
		};
		long m_PlayingNaid = NAID;
		readonly List<string> m_GiftCodesClaimed = new List<string>();
		public string FacebookId;
		// The player's language, as the device's last login named it.
		public string Language;
		// The speed-up item the player holds two of at first.
		public const string SPEEDUP_ITEM = "SpeedUp1m";
		// What the server was told or sent: password reset mails (the address), slow requests and
		// loadings ("path msecs", "tag msecs"), and the client's errors (their event type).
		public readonly List<string> PasswordMails = new List<string>();
		public readonly List<string> SlowLogs = new List<string>();
		public readonly List<string> ClientErrors = new List<string>();

		partial void AddCoreRoutes()
		{
			Routes["api/signup"] = Signup;
			Routes["api/login_by_email"] = LoginByEmail;
			Routes["api/users/change_password"] = ChangePassword;
			Routes["api/users/forget_password"] = ForgetPassword;
			Routes["api/gift_codes/claim.json"] = ClaimGiftCode;
			Routes["api/player/save_facebook_info"] = SaveFacebookInfo;
			Routes["api/wildness_drops/*"] = WildnessDrops;
			// The switches and limits of the slow request and loading logs.
			Routes["api/log/slow_log_config"] = request => Reply.Json(new Dictionary<string, object> {
				{ "slow_net_log_switch", true }, { "slow_net_tolerant_msecs", 1000 },
				{ "slow_loading_log_switch", true }, { "slow_loading_tolerant_msecs", 5000 },
			});
			Routes["api/log/slow_net_log"] = request => Logged(SlowLogs, request.Param("path"), request.Param("msecs"));
			Routes["api/log/slow_loading_log"] = request => Logged(SlowLogs, request.Param("tag"), request.Param("msecs"));
			Routes["api/errors"] = request => Logged(ClientErrors, request.Param("_eventType"), request.Param("_eventLog"));
			// The speed-up items (SPEEDUP_SECONDS) in the items manifest and the shop's speed-up
			// tab: each takes its seconds off any job; the shop's price when it sells it.
			ItemsParts.Add(diff => {
				foreach (KeyValuePair<string, int> speedUp in SPEEDUP_SECONDS) {
					int price;
					bool sold = SHOP_ITEMS.TryGetValue(speedUp.Key, out price);
					diff.store.Add(new ManifestItem { name = speedUp.Key, icon = speedUp.Key, type = "Items::Types::SpeedUp", price = sold ? price : 1,
						player_level = 1, buyable = sold, usable = true, visible = true,
						ext_args = new ItemArgs { target = "all", value = speedUp.Value, value_type = "by_time" } });
					diff.sorted_items.Find(o => o.order_type == "speedup").order_list.Add(speedUp.Key);
				}
			});
			lock (m_CommerceLock) PlayerItems[SPEEDUP_ITEM] = 2;
			// The player of every answer holds them. Read without the commerce routes' lock: the
			// player is written under the city's, which they take after theirs (a read that meets
			// a write fails the request, which the client sends again).
			City.Items = () => new Dictionary<string, int>(PlayerItems);
		}

		// Speed-up items used on a city's job (job_id, from the speed-up dialog), the player holding
		// them: each one's seconds come off the job, which ends when they reach it. Called with the
		// commerce routes' lock held; null once used (the caller answers, after that lock, with the
		// player and the city: UsedItemReply).
		Reply UseSpeedUp(Request request, string item, int quantity)
		{
			int seconds;
			if (!SPEEDUP_SECONDS.TryGetValue(item, out seconds) && item != MARCH_SPEEDUP) return Refused("not a speed-up");
			lock (City.Lock) {
				City.Settle();
				Dictionary<string, object> job = SpedUpJob(request);
				if (job == null) return Refused("no such job");
				// The march speed-up takes its share of what is left of a march, each one.
				if (item == MARCH_SPEEDUP) {
					if ((string)job["queue"] != "march") return Refused("not a march");
					for (int i = 0; i < quantity; i++) job["run_at"] = (int)job["run_at"] - ((int)job["run_at"] - Now()) * MARCH_SPEEDUP_PERCENT / 100;
				} else
					job["run_at"] = (int)job["run_at"] - seconds * quantity;
			}
			Add(PlayerItems, item, -quantity);
			return null;
		}

		// The login of the device's account (naid; one the stand-in doesn't know is the returning
		// player's, none the one that plays): its player plays, the one that played before keeping
		// its names. Its naid.
		long PlayAs(string naidParam)
		{
			long naid;
			lock (City.Lock) {
				if (naidParam == null) return m_PlayingNaid;
				if (!long.TryParse(naidParam, out naid) || !m_Players.ContainsKey(naid)) naid = NAID;
				if (naid == m_PlayingNaid) return naid;
				AccountPlayer before = m_Players[m_PlayingNaid], now = m_Players[naid];
				before.Name = City.PlayerName;
				before.CityName = City.Name;
				City.PlayerId = now.Id;
				City.PlayerName = now.Name;
				City.Name = now.CityName;
				m_PlayingNaid = naid;
			}
			return naid;
		}

		// The e-mail bound to an account (null: none, a guest's).
		string EmailOf(long naid)
		{
			lock (m_CoreLock) {
				foreach (KeyValuePair<string, Account> account in m_Accounts)
					if (account.Value.Naid == naid) return account.Key;
			}
			return null;
		}

		Reply Logged(List<string> log, string what, string detail)
		{
			if (string.IsNullOrEmpty(what) || detail == null) return Reply.Error(400, "nothing to log");
			lock (m_CoreLock) log.Add(what + " " + detail);
			return Reply.Json(new Dictionary<string, object>());
		}

		// The sign-up binds a new e-mail to the device's account (naid); the player stays the same.
		Reply Signup(Request request)
		{
			string email = request.Param("email"), password = request.Param("password");
			long naid;
			if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password) || !long.TryParse(request.Param("naid"), out naid))
				return Reply.Error(422, "e-mail and password wanted");
			lock (m_CoreLock) {
				if (m_Accounts.ContainsKey(email)) return Reply.Error(422, "this e-mail has an account");
				m_Accounts[email] = new Account { Password = password, Naid = naid };
				m_SignedInEmail = email;
			}
			return Signed(RETURN_CODE_BIND_OK, naid, email, false);
		}

		// A known e-mail and password sign in that account; the game restarts when it is another
		// player than the device's (naid).
		Reply LoginByEmail(Request request)
		{
			string email = request.Param("email");
			Account account;
			lock (m_CoreLock) {
				if (email == null || !m_Accounts.TryGetValue(email, out account) || request.Param("password") != account.Password)
					return Reply.Error(422, "wrong e-mail or password");
				m_SignedInEmail = email;
			}
			return Signed(RETURN_CODE_LOGIN, account.Naid, email, request.Param("naid") != account.Naid.ToString());
		}

		// The account's answer, with the player's rubies and items that the client takes on when it
		// doesn't restart.
		Reply Signed(int code, long naid, string email, bool restart)
		{
			Dictionary<string, object> result = new Dictionary<string, object> {
				{ "naid", naid }, { "email", email }, { "access_token", ACCESS_TOKEN }, { "restart", restart },
			};
			lock (City.Lock) result["rubies"] = City.Rubies;
			lock (m_CommerceLock) result["items"] = new Dictionary<string, int>(PlayerItems);
			return Reply.Json(new Dictionary<string, object> { { "return_code", code }, { "return_result", result } });
		}

		// The signed-in e-mail account's password changes when the old one is right.
		Reply ChangePassword(Request request)
		{
			string old = XXTea.DecryptFromString(request.Param("password") ?? string.Empty);
			string changed = XXTea.DecryptFromString(request.Param("new_password") ?? string.Empty);
			lock (m_CoreLock) {
				if (m_SignedInEmail == null) return Reply.Error(422, "not signed in with an e-mail");
				Account account = m_Accounts[m_SignedInEmail];
				if (old != account.Password) return Reply.Error(422, "wrong password");
				if (string.IsNullOrEmpty(changed)) return Reply.Error(422, "new password wanted");
				account.Password = changed;
			}
			return Reply.Json(new Dictionary<string, object> { { "status", true } });
		}

		// A reset mail goes to a known account's address.
		Reply ForgetPassword(Request request)
		{
			string email = XXTea.DecryptFromString(request.Param("email_address") ?? string.Empty);
			lock (m_CoreLock) {
				if (email == null || !m_Accounts.ContainsKey(email)) return Reply.Error(422, "no account with this e-mail");
				PasswordMails.Add(email);
			}
			return Reply.Json(new Dictionary<string, object> { { "status", true } });
		}

		// The gift code gives its item once; a used or unknown code is answered with the key of its
		// message.
		Reply ClaimGiftCode(Request request)
		{
			string code = (request.Param("gift_code") ?? string.Empty).Trim().ToUpperInvariant();
			string error = null;
			lock (m_CoreLock) {
				if (code != GIFT_CODE) error = "dialogs.giftcode.wrong";
				else if (m_GiftCodesClaimed.Contains(code)) error = "dialogs.giftcode.used";
				else m_GiftCodesClaimed.Add(code);
			}
			if (error == null) {
				lock (m_CommerceLock) {
					int held;
					PlayerItems.TryGetValue(GIFT_CODE_ITEM, out held);
					PlayerItems[GIFT_CODE_ITEM] = held + 1;
				}
			}
			return Reply.Json(new Dictionary<string, object> { { "success", error == null }, { "err_key", error } });
		}

		// The player's Facebook profile (info[...]) is kept; the answer carries the player's items.
		Reply SaveFacebookInfo(Request request)
		{
			string id = request.Param("info[user_facebook_id]");
			if (string.IsNullOrEmpty(id)) return Reply.Error(422, "no Facebook id");
			lock (m_CoreLock) FacebookId = id;
			Dictionary<string, int> items;
			lock (m_CommerceLock) items = new Dictionary<string, int>(PlayerItems);
			return Reply.Json(new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "items", items } } } });
		}

		// wildness_drops/<realm>: the items the wild land of each type and level may drop
		// (WorldRoutes.cs: what a wild's fight gives), by type, then level, then "items". Only the
		// realm the player is on is known.
		Reply WildnessDrops(Request request)
		{
			lock (m_PlayerLock) if (request.Path != "api/wildness_drops/" + m_RealmId) return Reply.Error(404, "no such realm");
			return Reply.Json(WILD_DROPS.Keys.ToDictionary(type => type, type => Enumerable.Range(1, 10).ToDictionary(level => level.ToString(),
				level => new Dictionary<string, string[]> { { "items", WildDrops(type, level) } })));
		}
	}
}
