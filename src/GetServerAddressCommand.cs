/*
 * Fetches a map of server addresses and stores the root, asset, log and socket addresses in
 * ApplicationVO, setting up the file logger and socket client along the way. In development builds
 * the notification body is a dictionary, and its "server" entry is prefixed to the URL path.
 * Otherwise the body is the full URL. If the returned server is not the main host, "getServer" is
 * sent again with the returned root, but only once per chain. After that, "signIn" and half
 * preloading progress are sent.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;


/// <summary>
/// - Asks the server for the game, asset, log and socket server addresses
/// </summary>
public class GetServerAddressCommand : SimpleCommand
{
	public GetServerAddressCommand()
	{
		
	}
	
	/// <summary>
	/// Static so it carries over between command instances. It counts responses in the current
	/// redirect chain and is reset once sign-in is sent.
	/// </summary>
	static int count = 0;
	/// <summary>
	/// Set only in development builds. It is kept so the response handler can rewrite "server" and
	/// forward the same dictionary.
	/// </summary>
	Dictionary<String, string> dic;
	
	public override void Execute(INotification notification)
	{
		GATABI.SetEvent("login_getserverurl");
		// Cleared so values from an earlier lookup are not left in place while this request is
		// pending.
		ApplicationVO.rootServer = System.String.Empty;
		ApplicationVO.apiServer = System.String.Empty;
		String url;
		
		if (AltatixVersion.IsDevelopVersion)
		{
			dic = notification.Body as Dictionary<String, String>;
			url = dic["server"] + ApplicationVO.GetServerUrl ();
		}else
		{
			url = notification.Body as String;
		}
		
		// The response goes to complteHandler. No error callback is passed.
		DServerConnection.instance.Get<Dictionary<String, Object>>(url, (vo) => complteHandler(vo), (ErrorCallBack)null, false, true, true);
		
	
	}
	
	void complteHandler(Dictionary<String, Object> vo)
	{
		count++;
		ApplicationVO.rootServer = vo["server"] as String;
		
		if (vo.ContainsKey("assets_server") && vo["assets_server"] != null) {
			ApplicationVO.assetServer = vo["assets_server"] as String;
		}

		if (vo.ContainsKey("client_log_server") && vo["client_log_server"] != null) {
			ApplicationVO.logServer = vo["client_log_server"] as String;
			if (vo.ContainsKey("client_log_switcher") && vo["client_log_switcher"] != null) {
				String switcher = vo["client_log_switcher"] as String;
				if (vo.ContainsKey("client_log_rate") && vo["client_log_rate"] != null) {
					String rate = vo["client_log_rate"] as String;
					// Runs only when the log server, switcher and rate are all present. The rate
					// string is parsed as an integer.
					AltatixLogger.InitFileLogger (ApplicationVO.logServer, Convert.ToInt32 (rate), switcher);
				}
			}
		}
		
		if (vo.ContainsKey("wske_server") && vo["wske_server"] != null) {
			String wske_server_url = vo["wske_server"] as String;
			SODAImpl.Instance.Init(wske_server_url);
		}
		
		// The suffix is appended directly with no separator added.
		ApplicationVO.apiServer = (ApplicationVO.rootServer + "api/");
		
		// Trace: the first response makes count 1, and a non-main host re-requests from its own
		// root. The second response makes count 2, so sign-in follows whatever the host.
		if (count < 2 && vo["server"].ToString().IndexOf("www.main-server.example", StringComparison.OrdinalIgnoreCase) < 0)
		{ 
			if (AltatixVersion.IsDevelopVersion)
			{
				dic["server"] = ApplicationVO.rootServer;
				SendNotification("getServer", dic);
			}else
			{
				SendNotification("getServer", ApplicationVO.rootServer + "get_server");
			}
			
		}else
		{
			count = 0;
			if (AltatixVersion.IsDevelopVersion)
			{
				SendNotification("signIn", dic);
			}else
			{
				SendNotification("signIn");
			}
			
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			// The percent is sent as a string, not a number.
			dictionary.Add("percent", 0.5f.ToString());
			SendNotification("preloadingProgress", dictionary);
		}
	
	}
	
}
