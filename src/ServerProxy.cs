using PureMVC.Patterns;

/// <summary>
/// Registered at start-up with the other data proxies; the server addresses themselves are kept in
/// ApplicationVO (rootServer, apiServer, socketServer).
/// </summary>
public class ServerProxy : Proxy
{
	public const string NAME = "ServerProxy";

	public ServerProxy() : base(NAME)
	{
	}
}
