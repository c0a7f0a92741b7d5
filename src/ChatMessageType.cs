/// <summary>
/// The kinds of chat message; a message's Type picks the class it is read back into.
/// </summary>
public enum ChatMessageType
{
	PLAYER,
	SYSTEM,
	ALLIANCE_REQUEST,
}
