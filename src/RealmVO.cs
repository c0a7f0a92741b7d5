/// <summary>
/// Describes one realm for a realm list. The core values are private and set by the constructors,
/// then read back through read-only properties. The four activity strings are public fields that
/// only the longer constructor fills; the shorter one leaves them null. IsPVP is true only when pvp
/// equals 1. ServerType maps server_type 0 to pve, 1 to pvp and 3 to exclusive. Every other value,
/// including 2 and negative numbers, maps to classic. SeverName returns the server name as spelled.
/// </summary>
public class RealmVO
{
	public enum eServerType {pve, pvp, classic, exclusive}

	private string id;
	private string serverName;
	private string language;
	private string fullness;
	private PlayerVO player;
	private bool isCurrent;
	private int pvp;
	private int server_type;
    public string activity_realm_can_join;
    public string activity_finish_time;
    public string activity_account;
    public string min_player_level;

	public RealmVO(string id, string serverName, string language, string fullness, bool isCurrent, PlayerVO player, int pvp, int server_type)
	{
		this.id = id;
		this.serverName = serverName;
		this.language = language;
		this.fullness = fullness;
		this.isCurrent = isCurrent;
		this.player = player;
		this.pvp = pvp;
		this.server_type = server_type;
	}

    public RealmVO(string id, string serverName, string language, string fullness, bool isCurrent, PlayerVO player, int pvp, int server_type,
        string activity_realm_can_join,
        string activity_finish_time,
        string activity_account,
        string min_player_level)
    {
        this.id = id;
        this.serverName = serverName;
        this.language = language;
        this.fullness = fullness;
        this.isCurrent = isCurrent;
        this.player = player;
        this.pvp = pvp;
        this.server_type = server_type;
        this.activity_realm_can_join = activity_realm_can_join;
        this.activity_finish_time = activity_finish_time;
        this.activity_account = activity_account;
        this.min_player_level = min_player_level;
    }

	public string ID { get { return id; } }

	public string SeverName { get { return serverName; } }

	public string Language { get { return language; } }

	public string Fullness { get { return fullness; } }

	public PlayerVO Player { get { return player; } }

	public bool IsCurrent { get { return isCurrent; } }

	public bool IsPVP { get { return pvp == 1; } }

	public eServerType ServerType
	{
		get {
			if (server_type == 0)
			{
				return eServerType.pve;
			}
			else if (server_type == 1)
			{
				return eServerType.pvp;
			}
            else if (server_type == 3)
            {
                return eServerType.exclusive;
            }
            else
            {
                return eServerType.classic;
            }
		}
	}
}
