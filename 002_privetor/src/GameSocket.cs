/// <summary>
/// The game's socket (MainContainer.socket): connects, once it starts, to the socket server the
/// sign-in named (ApplicationVO.socketServer and socketPort), and again to it on every reconnect.
/// </summary>
public class GameSocket : SocketConnection
{
	protected void Start()
	{
		Connect();
	}

	public override void Connect()
	{
		host = ApplicationVO.socketServer;
		port = ApplicationVO.socketPort;
		base.Connect();
	}
}
