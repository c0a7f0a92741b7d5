using System;
using System.Collections.Generic;
using PureMVC.Patterns;

/// <summary>
/// The link game (pairs board of prize chests): the running event, which arrives with the login
/// data, and the requests of the board: its state, opening one slot or all, and a new board.
/// "linkgameEventUpdated" tells the chrome and the city about the event.
/// </summary>
public class LinkGameProxy : Proxy
{
	public new const string NAME = "GreatDragonChestProxy";

	private static LinkGameEventVO currentEvent;

	public LinkGameProxy() : base(NAME)
	{
	}

	public LinkGameEventVO CurrentEvent
	{
		get { return currentEvent; }
	}

	/// <summary>
	/// Forgets the event (a new login brings it again).
	/// </summary>
	public static void Clear()
	{
		currentEvent = null;
	}

	/// <summary>
	/// Null data leaves no current event.
	/// </summary>
	public void RefreshCurrentEventData(LinkGameEventVO data, bool sendUpdateNotification = true)
	{
		currentEvent = data;
		if (sendUpdateNotification)
		{
			SendNotification("linkgameEventUpdated", currentEvent, ProxyName);
		}
	}

	public void RequestCurrentState(Action<CurrentLinkGameStateOut> onComplete, ErrorCallBack onError = null)
	{
		DServerConnection.instance.Get<CurrentLinkGameStateOut>("link_games/" + currentEvent.id + "/state.json", onComplete, onError);
	}

	/// <summary>
	/// Opens the slot at index, paid with tokens (or rubies when the tokens don't reach).
	/// </summary>
	public void RequestOpenChest(int index, Action<OpenLinkGameChestOut> onComplete, ErrorCallBack onError = null)
	{
		Dictionary<string, string> args = new Dictionary<string, string>();
		args["index"] = index.ToString();
		DServerConnection.instance.Post<OpenLinkGameChestOut>("link_games/" + currentEvent.id + "/open.json", args, onComplete, onError);
	}

	public void RequestOpenAllChests(Action<OpenAllLinkGameChestOut> onComplete, ErrorCallBack onError = null)
	{
		DServerConnection.instance.Post<OpenAllLinkGameChestOut>("link_games/" + currentEvent.id + "/open_all.json", new Dictionary<string, string>(), onComplete, onError);
	}

	/// <summary>
	/// A new board, "free" once the free refresh is due, else for "rubies".
	/// </summary>
	public void RequestRefresh(string payType, Action<RefreshLinkGameInfoOut> onComplete, ErrorCallBack onError = null)
	{
		Dictionary<string, string> args = new Dictionary<string, string>();
		args["pay_type"] = payType;
		DServerConnection.instance.Post<RefreshLinkGameInfoOut>("link_games/" + currentEvent.id + "/refresh.json", args, onComplete, onError);
	}
}
