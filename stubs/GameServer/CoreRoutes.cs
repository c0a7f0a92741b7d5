// Stand-in for the game server (not the real server): the answers to the core part's jobs beyond
// the start (StartPath.cs): the account login by e-mail. One e-mail account is known; it belongs to
// another player than the start's, so signing in with it switches the game to that player.
using System.Collections.Generic;

namespace StandInServer
{
	public partial class GameServer
	{
		public const string ACCOUNT_EMAIL = "other@example.com";
		public const string ACCOUNT_PASSWORD = "secret";
		public const long ACCOUNT_NAID = 2002;
		// SignupVO.RETURN_CODE_GC_LOGIN: the account is signed in on this device.
		const int RETURN_CODE_LOGIN = 2;

		partial void AddCoreRoutes()
		{
			Routes["api/login_by_email"] = LoginByEmail;
		}

		// A known e-mail and password sign in that account; the game restarts when it is another
		// player than the device's (naid).
		Reply LoginByEmail(Request request)
		{
			if (request.Param("email") != ACCOUNT_EMAIL || request.Param("password") != ACCOUNT_PASSWORD)
				return Reply.Error(422, "wrong e-mail or password");
			return Reply.Json(new Dictionary<string, object> {
				{ "return_code", RETURN_CODE_LOGIN },
				{ "return_result", new Dictionary<string, object> {
					{ "naid", ACCOUNT_NAID },
					{ "email", ACCOUNT_EMAIL },
					{ "access_token", ACCESS_TOKEN },
					{ "restart", request.Param("naid") != ACCOUNT_NAID.ToString() },
				} },
			});
		}
	}
}
