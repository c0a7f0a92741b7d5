using System;
using JsonFx.Json;

/// <summary>
/// The game's socket (MainContainer.socket): connects, once it starts, to the socket server the
/// sign-in named (ApplicationVO.socketServer and socketPort), and again to it on every reconnect.
/// The JSON pushes of the troop upgrade sale, the purchase event, the world boss, the field boss
/// and the alliance base go to their proxies; chat and map pushes are taken by ChatProxy and MapProxy.
/// </summary>
public class GameSocket : SocketConnection
{
	protected void Start()
	{
		OnSocketData += HandOnSocketData;
		Connect();
	}

	public override void Connect()
	{
		host = ApplicationVO.socketServer;
		port = ApplicationVO.socketPort;
		base.Connect();
	}

	private void HandOnSocketData(object sender, SocketEventArgs e)
	{
		SocketData data;
		try
		{
			data = JsonReader.Deserialize<SocketData>(e.Data);
		}
		catch (Exception)
		{
			// ChatProxy logs data that cannot be read.
			return;
		}
		if (data == null)
		{
			return;
		}
		ApplicationFacade facade = ApplicationFacade.Instance;
		switch (data.type)
		{
			case TroopUpgradeProxy.TroopUpgradeEventBegin:
			case TroopUpgradeProxy.TroopUpgradeEventEnd:
				(facade.RetrieveProxy(TroopUpgradeProxy.NAME) as TroopUpgradeProxy).HandleSocketMessage(data);
				break;
			case OfferEventProxy.EVENT_START:
			case OfferEventProxy.EVENT_END:
			case OfferEventProxy.EVENT_SYNC_CLAIM:
				(facade.RetrieveProxy(OfferEventProxy.NAME) as OfferEventProxy).HandleSocketMessage(data);
				break;
			case WorldBossProxy.SOCKET_KEY_LOG:
			case WorldBossProxy.SOCKET_KEY_FINISHE:
			case WorldBossProxy.SOCKET_KEY_STATECHANGE:
			case WorldBossProxy.SOCKET_KEY_JOBCOMPLETED:
				(facade.RetrieveProxy(WorldBossProxy.NAME) as WorldBossProxy).HandleSocketMessage(data);
				break;
			case "wild_boss_appear":
				(facade.RetrieveProxy(FieldBossProxy.NAME) as FieldBossProxy).UpdateFieldBossOpenInfo(data);
				break;
			case "wild_boss_attack_times":
				(facade.RetrieveProxy(FieldBossProxy.NAME) as FieldBossProxy).UpdateFieldBossAvailableAttackTimes(data);
				break;
			case "wild_boss_disappear":
				(facade.RetrieveProxy(FieldBossProxy.NAME) as FieldBossProxy).UpdateFieldBossCloseInfo(data);
				break;
			case "create_alliance_job":
			case "finish_alliance_job":
				(facade.RetrieveProxy(AllianceBaseProxy.NAME) as AllianceBaseProxy).HandleSocketData(data);
				break;
		}
	}
}
