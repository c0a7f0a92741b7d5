/// <summary>
/// The handler signature for a chat message sent from the input bar or the chat panel.
/// </summary>
public delegate void ChatMessageSentEventHandler(object sender, ChatMessageSentEventArgs args);
