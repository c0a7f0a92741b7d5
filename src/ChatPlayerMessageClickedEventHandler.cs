/// <summary>
/// Delegate signature taking a sender and ChatPlayerMessageClickedEventArgs.
/// </summary>
public delegate void ChatPlayerMessageClickedEventHandler(object sender, ChatPlayerMessageClickedEventArgs args);
