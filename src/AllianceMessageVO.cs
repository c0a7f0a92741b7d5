/// <summary>
/// The details of a message sent to the whole alliance.
/// </summary>
public class AllianceMessageVO
{
	public string message;
}
