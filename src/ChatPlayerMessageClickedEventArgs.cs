using System;

/// <summary>
/// Chat player message clicked event arguments.
/// </summary>
public class ChatPlayerMessageClickedEventArgs : EventArgs
{
	/// <summary>
	/// Message passed to click handlers; it is set once in the constructor.
	/// </summary>
	private PlayerChatMessageVO message;
	
	/// <summary>
	/// Initializes a new instance of the
	/// <see cref="ChatPlayerMessageClickedEventArgs"/> class.
	/// </summary>
	/// <param name="message">Message.</param>
	public ChatPlayerMessageClickedEventArgs(PlayerChatMessageVO message)
	{
		this.message = message;
	}
	
	/// <summary>
	/// Gets the player chat message.
	/// </summary>
	public PlayerChatMessageVO Message
	{
		get { return message; }
	}
}
