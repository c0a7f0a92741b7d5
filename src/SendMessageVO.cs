/// <summary>
/// Outgoing message data. Every string field starts as an empty string rather than null, and type
/// defaults to REALM, one of the four type constants declared here.
/// </summary>
public class SendMessageVO  
{
	public const string REALM = "REALM";
    public const string BATTLE = "BATTLE";
    public const string ALLIANCE1 = "ALLIANCE1";
    public const string ALLIANCE2 = "ALLIANCE2";

    public string to = string.Empty;
    public string to_alliance_battle_player = string.Empty;
    public string subject = string.Empty;
    public string body = string.Empty;
    public string alliance_id = string.Empty;
    public string type = REALM;
}
