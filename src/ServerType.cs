/// <summary>
/// Values of ApplicationVO.server_type beside those RealmVO reads (0 pve, 1 pvp, 3 exclusive).
/// </summary>
public static class ServerType
{
	public const int kServerType_AVA = 4;
}
