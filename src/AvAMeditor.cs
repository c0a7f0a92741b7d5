/*
 * Drives the AvA battle map. Chunk and tile sizes are set from the map type. Tile data around a
 * chunk is loaded through the AvA proxy. Typed AvA socket messages and PureMVC notifications are
 * routed to the battle delegate and the map view. The socket handler is attached each time the map
 * is shown and detached when it is hidden. Until the view is loaded, every notification except
 * "show_ava_view" is dropped. Building the notification list also initializes the AvA proxy.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;
using PureMVC.Interfaces;
using MiteTo;

public class AvAMeditor : MapMeditor
{
	public new const string NAME = "AvAView";

	public AvAMeditor(GameObject view) : base(view, NAME)
	{
	}

	#region Properties

	/// <summary>
	/// Exposes the base class's map GameObject, which the notification handlers also check with
	/// activeSelf.
	/// </summary>
	public GameObject Map
	{
		get
		{
			return map;
		}
	}

	#endregion

	#region Override methods

	/// <summary>
	/// A map move only refreshes the coordinate inputs in the AvA header.
	/// </summary>
	override protected void handleMapMove(int x, int y)
	{
		SetMainChromeXY(x, y);
	}

	/// <summary>
	/// Clamps each coordinate into the AvA grid, x to [0, AVA_COLS-1] and y to [0, AVA_ROWS-1]. For
	/// example, x = -3 shows 0 and x = AVA_COLS shows AVA_COLS-1.
	/// </summary>
	override protected void SetMainChromeXY(int x, int y)
	{
		if (x < 0)
		{
			x = 0;
		}
		else if (x >= MapConstants.AVA_COLS)
		{
			x = MapConstants.AVA_COLS - 1;
		}

		if (y < 0)
		{
			y = 0;
		}
		else if (y >= MapConstants.AVA_ROWS)
		{
			y = MapConstants.AVA_ROWS - 1;
		}

		getMainchromeInputX().text = x.ToString();
		getMainchromeInputY().text = y.ToString();
	}

	#endregion

	#region Socket data handling

	void OnSocketData(object sender, DefaultSocketConnection.SocketEventArgs e)
	{
		MapProxy mapProxy = Facade.RetrieveProxy("mapProxy") as MapProxy;
		// Payloads the map proxy recognizes as map socket data are left to it and skipped here.
		if (mapProxy.IsMapSocket(e.Data))
		{
			return;
		}

		// Only payloads longer than two characters are parsed, so an empty object "{}" is skipped.
		if (e.Data != null && e.Data.Length > 2)
		{
			AvAProxy proxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
			SocketData aaa;
			try
			{
				aaa = JsonReader.Deserialize<SocketData>(e.Data);
			}
			catch (Exception exp)
			{
				// A payload that fails to deserialize is logged together with the raw text and
				// dropped.
				AltatixLogger.Error(ErrorType.DataInterpretCommunicationError, (int)CommunicationDataType.AvA, e.Data + "\r\n" + exp.ToString());
				return;
			}

			// Any exception while coercing or dispatching a message is caught and logged, so a bad
			// message ends only its own handling. Types not listed in the switch are ignored.
			try
			{
				Dictionary<string, object> data = aaa.data;
				AvABattleDelegate.AvAMarch march = null;
				AvABattleDelegate.Tile wild = null;
				AvABattleDelegate.Player player = null;

				switch (aaa.type)
				{
					case "ava_player_might":
						player = JsonReader.CoerceType<AvABattleDelegate.Player>(data["player"]);
						proxy.BattleDelegate.HandleSocket_PlayerMight(player);
						break;
					case "ava_alliance_might":
						AvABattleDelegate.SocketAllianceMight allianceMight = JsonReader.CoerceType<AvABattleDelegate.SocketAllianceMight>(data["alliance"]);
						proxy.BattleDelegate.HandleSocket_AllianceMight(allianceMight);
						break;
					case "ava_player_location":
						player = JsonReader.CoerceType<AvABattleDelegate.Player>(data["player"]);
						proxy.BattleDelegate.HandleSocket_PlayerLocation(player);
						break;
					case "ava_wild_occupy":
						wild = JsonReader.CoerceType<AvABattleDelegate.Tile>(data["wild"]);
						proxy.BattleDelegate.HandleSocket_WildOccupy(wild);
						break;
					case "ava_wild_abandon":
						// The abandon payload is read into the local Wild class, so only its id
						// and coordinates reach the battle delegate.
						Wild abandonedWild = JsonReader.CoerceType<Wild>(data["wild"]);
						proxy.BattleDelegate.HandleSocket_WildAbandon(abandonedWild.id, abandonedWild.x, abandonedWild.y);
						break;
					case "ava_march":
						march = JsonReader.CoerceType<AvABattleDelegate.AvAMarch>(data["march"]);
						// The "wild" entry is optional. When it is absent, the handler receives a
						// null tile. The arrive and beaten cases treat "player" the same way.
						if (data.ContainsKey("wild"))
						{
							wild = JsonReader.CoerceType<AvABattleDelegate.Tile>(data["wild"]);
						}
						proxy.BattleDelegate.HandleSocket_March(march, wild);
						break;
					case "ava_march_given_back":
						march = JsonReader.CoerceType<AvABattleDelegate.AvAMarch>(data["march"]);
						if (data.ContainsKey("wild"))
						{
							wild = JsonReader.CoerceType<AvABattleDelegate.Tile>(data["wild"]);
						}
						proxy.BattleDelegate.HandleSocket_Back_March(march, wild);
						break;
					case "ava_march_arrive":
						march = JsonReader.CoerceType<AvABattleDelegate.AvAMarch>(data["march"]);
						if (data.ContainsKey("player"))
						{
							player = JsonReader.CoerceType<AvABattleDelegate.Player>(data["player"]);
						}
						proxy.BattleDelegate.HandleSocket_MarchArrive(march, player);
						break;
					case "ava_march_to_city":
						march = JsonReader.CoerceType<AvABattleDelegate.AvAMarch>(data["march"]);
						// The player's "units" map is flattened into name-to-count pairs. Each
						// value goes through Convert.ToInt32, so a number parsed as 12L becomes
						// the int 12.
						Dictionary<string, object> city = data["player"] as Dictionary<string, object>;
						Dictionary<string, object> units = city["units"] as Dictionary<string, object>;
						Dictionary<string, int> loot = new Dictionary<string, int>();
						foreach (KeyValuePair<string, object> item in units)
						{
							loot[item.Key] = Convert.ToInt32(item.Value);
						}
						proxy.BattleDelegate.HandleSocket_MarchToCity(march, loot);
						break;
					case "ava_march_abandon":
						march = JsonReader.CoerceType<AvABattleDelegate.AvAMarch>(data["march"]);
						proxy.BattleDelegate.HandleSocket_MarchAbandon(march);
						break;
					case "ava_march_beaten":
						march = JsonReader.CoerceType<AvABattleDelegate.AvAMarch>(data["march"]);
						if (data.ContainsKey("player"))
						{
							player = JsonReader.CoerceType<AvABattleDelegate.Player>(data["player"]);
						}
						proxy.BattleDelegate.HandleSocket_MarchBeaten(march, player);
						break;
					case "ava_alliance_boost":
						AvAProxy.AllianceBoost boost = JsonReader.CoerceType<AvAProxy.AllianceBoost>(data["boost"]);
						proxy.BattleDelegate.HandleSocket_AllianceBoost(boost);
						break;
					case "ava_player_score":
						player = JsonReader.CoerceType<AvABattleDelegate.Player>(data["player"]);
						proxy.BattleDelegate.HandleSocket_UpdatePlayerScore(player);
						break;
				}
			}
			catch (Exception crash)
			{
				string msg = crash.Message + " ,e.StackTrance : " + crash.StackTrace;
				GATABI.Log("fata_error", msg);
			}
		}
	}

	/// <summary>
	/// Holds just the id and coordinates read from an "ava_wild_abandon" payload.
	/// </summary>
	private class Wild
	{
		public int id;
		public int x;
		public int y;

		public Wild() { }
	}

	#endregion

	public override void ShowView(bool refresh = true)
	{
		// CHUNK_LEN and TILE_LEN are static fields on MapMeditor and are set before InitMapView
		// runs. Map types other than these two keep whatever values were set last.
		string t = AvAProxy.MAPTYPE;
		if (t == "grassland")
		{
			MapMeditor.CHUNK_LEN = 20;
			MapMeditor.TILE_LEN = 2;
		}
		else if (t == "desert")
		{
			MapMeditor.CHUNK_LEN = 10;
			MapMeditor.TILE_LEN = 3;
		}

		if (!IsLoaded())
		{
			InitMapView();
			isFirstLoad = true;
		}
		if (null != map && !map.activeInHierarchy)
		{
			map.SetActive(true);
		}
		// The grid is hidden on every show, not only the first one.
		mapview.HideGrid();
	}

	protected override void onShowMapView(Dictionary<string, int> targetPos, bool isCenter)
	{
		base.onShowMapView(targetPos, isCenter);
		DefaultSocketConnection _socket = proxyFactoryMethod().socket;
		// Removing before adding keeps repeated shows from attaching the handler more than once.
		_socket.OnSocketData -= OnSocketData;
		_socket.OnSocketData += OnSocketData;

		Debuger.LogWarning("AvaMapMediator : +  OnSocketData");
	}
	protected override void LoadNewMap(int mapX, int mapY, bool isCenter, bool isFixedXY, Action callback = null)
	{
		// The request is stored in curLoadData for the base class. Loading then happens right away
		// for the chunk holding the position, and that chunk becomes oldChunkIndex.
		curLoadData.mapX = mapX;
		curLoadData.mapY = mapY;
		curLoadData.isCenter = isCenter;
		curLoadData.callback = callback;
		curLoadData.isFixedXY = isFixedXY;
		curChunkIndex = GetChunkIndex(new Vector2(mapX, mapY));

		GetWholeTile(curChunkIndex);
		oldChunkIndex = curChunkIndex;
	}

	protected override void GetWholeTile(Vector2 center)
	{
		Vector4 getTileBound;
		// On grassland, the request bound comes from the center chunk itself. Other types use the
		// chunk one step up and left of center.
		if (AvAProxy.MAPTYPE == "grassland")
		{
			getTileBound = GetChunkBound(new Vector2(center.x + 0, center.y + 0));
		}
		else
		{
			getTileBound = GetChunkBound(new Vector2(center.x - 1, center.y - 1));
		}
		
		AvAProxy proxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
		// The requested area is a square CHUNK_LEN * TILE_LEN tiles on a side. That is 20 * 2 = 40
		// on grassland and 10 * 3 = 30 on desert. OnMapSocketData then renders whatever data is
		// held.
		proxy.UpdateDynamicDatas(MapMeditor.CHUNK_LEN * MapMeditor.TILE_LEN, MapMeditor.CHUNK_LEN * MapMeditor.TILE_LEN, (int)getTileBound.x, (int)getTileBound.y);
		OnMapSocketData();
	}

	protected override void onHideMapView()
	{
		base.onHideMapView();
		DefaultSocketConnection _socket = proxyFactoryMethod().socket;
		// Detaching here pairs with the attach in onShowMapView, so a hidden map stops handling
		// AvA socket messages.
		_socket.OnSocketData -= OnSocketData;
		AvAProxy proxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
		if (proxy.BattleDelegate != null)
		{
			proxy.BattleDelegate.ClearBI();
		}
		Debuger.LogWarning("AvaMapMediator : -  OnSocketData");
	}

	/// <summary>
	/// The AvA proxy stands in as the MapProxy for the base class. Its socket is the one whose
	/// handler is attached and removed.
	/// </summary>
	protected override MapProxy proxyFactoryMethod()
	{
		return Facade.RetrieveProxy("AvAProxy") as AvAProxy;
	}

	/// <summary>
	/// The camp coordinates serve as the first location on both axes.
	/// </summary>
	public override int getFirstLocationX()
	{
		return (Facade.RetrieveProxy("AvAProxy") as AvAProxy).CampX;
	}
	public override int getFirstLocationY()
	{
		return (Facade.RetrieveProxy("AvAProxy") as AvAProxy).CampY;
	}

	override protected UIInput getMainchromeInputX()
	{
		return mainChrome.header_AvA.inputX;
	}

	override protected UIInput getMainchromeInputY()
	{
		return mainChrome.header_AvA.inputY;
	}

	override protected void openTileDialog(MapView.UpdateMapEvent arg, PopupDialog.DialogParameters parameters)
	{
		dialogProxy.OpenDialog("AvA_Tile", arg.vo, false, parameters);
	}
	
	/// <summary>
	/// Besides listing the notifications, this initializes the AvA proxy. Each name here needs a
	/// matching case in HandleNotification to have any effect.
	/// </summary>
	public override IList<string> ListNotificationInterests()
	{
		AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
		proxy.Init();
		
		return new List<string>
		{
			"show_ava_view",
			"hide_ava_view", 
			"ava_socket_data",
			"avasearchmapview",
			"open_ava_score_board",
			"JOB_UPDATED",
			"JOB_COMPLETED",
			"applicationActive",
			"CITY_UPDATED",
			"ava_abandon_wild",
			"ava_view_wild",
			"updatemapview",
			"avaRoundComplete",
			"avaOthersMarchLineUpdated",
            "AvA_troopsNumChanged",
			"avaLocateTile",
			"heartBeatCmd",
			"ava_reconnect_cmd",
			"ava_remove_other_march"
		};
	}

	public override void HandleNotification(INotification notification)
	{
		if (!IsLoaded() && notification.Name != "show_ava_view")
		{
			return;
		}

		AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
		Dictionary<string, int> centerPos = null;
		IList<JobVO> jobs = null;
		IList<JobVO> jobs2 = null;
		// The two march job lists stay null when there is no battle delegate. Every case that uses
		// them checks for null first.
		if (proxy.BattleDelegate != null)
		{
			jobs = proxy.BattleDelegate.MarchJobs;
			jobs2 = proxy.BattleDelegate.MarchJobs2;
		}
		switch (notification.Name)
		{
			case "show_ava_view":
				onShowMapView(notification.Body as Dictionary<string, int>, true);
				proxy.BattleDelegate.RequestAllMarches(null);
				// When the round has changed, march lines are cleared by passing an empty job
				// list. The flag is reset so the clearing happens once per round change.
				if (proxy.FlowControlDelegate.RoundChangedForClearMarchlines)
				{
					proxy.FlowControlDelegate.RoundChangedForClearMarchlines = false;
					IList<JobVO> jobList = new List<JobVO>();
					(mapview as AvAMapView).RemoveMarchWhenApplicationActive(jobList);
					(mapview as AvAMapView).RemoveMarchWhenApplicationActive2(jobList);
				}
				break;
			case "hide_ava_view":
				onHideMapView();
				break;
			case "ava_socket_data":
				// Socket-driven refreshes are applied only while the map object is active.
				if (map.activeSelf)
				{
					OnMapSocketData();
				}

				break;
			case "avasearchmapview":
				Vector2 mapPosition = (Vector2)notification.Body;
				LoadNewMap((int)mapPosition.x, (int)mapPosition.y, true, true);
				break;
			case "open_ava_score_board":
				mainChrome.scoreboard_AvA.Toggle();
				break;
			case "JOB_UPDATED":
				if (jobs != null)
				{
					mapview.UpdateMarchLine(jobs);
				}
				break;
			case "avaOthersMarchLineUpdated":
				if (jobs2 != null)
				{
					(mapview as AvAMapView).UpdateMarchLine2(jobs2);
				}
				break;
			case "JOB_COMPLETED":
				JobVO jobVO = notification.Body as JobVO;
				// Only jobs from the "avamarch" queue remove a march line.
				if (jobVO.queue == "avamarch")
				{
					mapview.RemoveMarch(jobVO.id);
				}
				break;
			case "CITY_UPDATED":
			case "applicationActive":
			case "ava_reconnect_cmd":
				// All three notifications resync both sets of march lines with the current job
				// lists. Only app activation and reconnect also notify flow control; CITY_UPDATED
				// stops after the resync.
				if (jobs != null)
				{
					mapview.RemoveMarchWhenAapplicationActive(jobs);
				}
				if (jobs2 != null)
				{
					(mapview as AvAMapView).RemoveMarchWhenApplicationActive2(jobs2);
				}
				if (notification.Name == "applicationActive")
				{
					proxy.FlowControlDelegate.OnApplicationActive();
				}
				else if (notification.Name == "ava_reconnect_cmd")
				{
					proxy.FlowControlDelegate.OnReconnectSocket();
				}
				break;
			case "ava_abandon_wild":
				MapTerrainVO abandonWild = (MapTerrainVO)notification.Body;
				proxy.BattleDelegate.Abandon(abandonWild.x, abandonWild.y);
				break;
			case "ava_view_wild":
				MapTerrainVO viewWild = (MapTerrainVO)notification.Body;
				proxy.BattleDelegate.ViewTroops(viewWild.x, viewWild.y);
				break;
			case "updatemapview":
				// An optional bool body chooses whether to purge first. Any other body, or none,
				// keeps the default of true.
				bool purgeFirst = true;
				if (notification.Body != null && notification.Body is bool)
				{
					purgeFirst = (bool)notification.Body;
				}
				centerPos = new Dictionary<string, int>();
				AvAMapView view = map.GetComponentInChildren<AvAMapView>();
				// Redraws around the current layout center. If the view or its layout is missing,
				// nothing is redrawn.
				if (view != null && view.layout != null)
				{
					Coord coord = view.layout.Center();
					centerPos["x"] = coord.x;
					centerPos["y"] = coord.y;
					UpdateNewMap(centerPos, false, purgeFirst);
				}
				break;
			case "avaLocateTile":
				centerPos = new Dictionary<string, int>();
				Vector2 loc = (Vector2)notification.Body;
				centerPos["x"] = (int)loc.x;
				centerPos["y"] = (int)loc.y;
				// Locating a tile centers the map on it and purges first, then plays the select
				// sound.
				UpdateNewMap(centerPos, true, true);
				SoundManager.Instance.PlaySound("SFX/view_select");
				break;
			case "avaRoundComplete":
				if (map.activeSelf)
				{
					DialogsProxy dialogs = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
					dialogs.OpenDialog("AvA_BattleResult", null, false);
				}
				break;
			case "AvA_troopsNumChanged":
				AvAProxy.TroopReinforceResponse response = (AvAProxy.TroopReinforceResponse)notification.Body;
				// The troop pool and might are replaced only when the response carries units.
				// Frozen units are copied onto the city on their own, and the refresh notification
				// is sent either way.
				if (response.ava_player.units != null)
				{
					proxy.BattleDelegate.TroopPool = response.ava_player.units;
					proxy.BattleDelegate.updatePlayerMight(response.ava_player.might);
				}
				if (response.city.freeze_units != null)
				{
					CityProxy.instance.City.freeze_units = response.city.freeze_units;
				}
				SendNotification("AvA_troopsNumRefresh");
				break;
			case "heartBeatCmd":
				// On each heartbeat the battle delegate runs two checks, its AvA march BI check
				// and its check on other players' marches.
				proxy.BattleDelegate.CheckAvaMarchBI();
				proxy.BattleDelegate.CheckOtherMarches();
				break;
            case "ava_remove_other_march":
                // The body is unboxed directly, so it must be an int.
                int marchId = (int)notification.Body;
                proxy.BattleDelegate.RemoveOtherMarch(marchId);
				break;
		}
	}
}
