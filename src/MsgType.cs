/// <summary>
/// The socket feature a city request is sent to (the wall mode goes to fc.CITY, function
/// city_fun_code.CHANGE_WALL_MODE).
/// </summary>
public enum MsgType
{
	CHANGE_WALL_MODE_REQUEST = fc.CITY,
}
