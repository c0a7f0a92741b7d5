/// <summary>
/// Feature codes of the game socket: the first number of every protobuf frame, naming the module a
/// request goes to and a reply comes from.
/// </summary>
public enum fc
{
	COMM = 1,
	LOGIN = 2,
	CITY = 3,
	SOUL = 4,
	SEVEN_LOGIN = 5,
	ALLIANCE_SIGN = 6,
	ALLIANCE_BASE_GROTTO = 9,
	DAILY_SALE = 10,
	ALTAR = 11,
	RUST = 12,
	WORLD_BOSS = 14,
	TROOP_ADV = 16,
}

/// <summary>
/// Function codes of fc.COMM: the server's generic answer to a request of another feature
/// (comm.OkRes / comm.ErrRes name the request by req_fc, req_fpc and req_mid).
/// </summary>
public enum comm_fun_code
{
	OK = 0,
	ERR = 1,
}

/// <summary>
/// Function codes of fc.LOGIN: the socket login (login.Login2Req / Login2Res) and the heart beat,
/// whose reply is empty.
/// </summary>
public enum login_fun_code
{
	LOGIN2 = 2,
	HEART_BEAT = 4,
}

/// <summary>
/// Function codes of fc.CITY; the wall mode change is answered through fc.COMM.
/// </summary>
public enum city_fun_code
{
	CHANGE_WALL_MODE = 0,
}

/// <summary>
/// Function codes of fc.WORLD_BOSS whose reply may be empty. OPEN is the enter request (0); the
/// others are not sent by this client.
/// </summary>
public enum world_boss_fun_code
{
	OPEN = 0,
	JOIN_TASK = 16,
	QUIT_TASK = 18,
	INSPIRE = 20,
}

/// <summary>
/// Function codes of fc.ALLIANCE_BASE_GROTTO whose reply may be empty: the claim of an explore
/// reward (GrottoProxy.ClaimExploreRes).
/// </summary>
public enum alliance_base_grotto_fun_code
{
	CLAIM_REWARD = 8,
}
