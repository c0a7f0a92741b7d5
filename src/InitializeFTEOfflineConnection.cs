/*
 * Turns on offline mode while the first-time experience is incomplete and registers a proxy of
 * response callbacks. It then maps URL patterns to the proxy's methods so the shared connection
 * can answer those requests locally.
 */
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;


/// <summary>
/// - Switches to offline mode until the first-time experience is complete and registers the offline URL handlers
/// </summary>
public class InitializeFTEOfflineConnection : SimpleCommand
{
	public InitializeFTEOfflineConnection()
		:base()
	{	}
	
	public override void Execute(INotification notification)
	{
		base.Execute(notification);
		(Facade.RetrieveProxy(ApplicationProxy.NAME) as ApplicationProxy)
			.OfflineMode = !ApplicationVO.fte_complete;		
		
		var proxy = new FTEOfflineResponseCallbacksProxy();
		Facade.RegisterProxy(proxy);
		
		// Patterns are regular expressions. The groups in the first two separate the path from the
		// trailing id or quest name.
		RegisterOfflineURL("(cities/\\d+/buildings)(/\\d+)*.json", proxy.BuildCityBuilding);
		RegisterOfflineURL("(player_quests/claim.json\\?quest_name=)(\\w+)", proxy.ClaimQuest);
		RegisterOfflineURL("player_items/BeginnerChestOne.json", proxy.UseBeginnerChest);
		RegisterOfflineURL("player.json", proxy.UpdatePlayer);
		RegisterOfflineURL("cities/\\d+.json", proxy.UpdateCity);
		RegisterOfflineURL("cities/\\d+/researches.json", proxy.StartResearch);
	}	
		
	/// <summary>
	/// Forwards to the connection singleton, so registrations are global.
	/// </summary>
	protected void RegisterOfflineURL(String url, DServerConnection.OfflineRequestResponseCallback responseCallback)
	{
		DServerConnection.instance.RegisterOfflineURL(url, responseCallback);
	}	
	
}
