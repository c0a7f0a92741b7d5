/// <summary>
/// Carries one message: its id, sender id and name, subject and body.
/// </summary>
public class PlayerMessageVO
{
	public long id;
	public int from_player_id;
	public string from_player_name;
	public string subject;
	public string message;
}
