/*
 * Keeps the client-side state of an alliance-versus-alliance event and drives its flow.
 * RequestCurrentStatus fetches the event status, sizes the map from its map type, loads the
 * event's data tables and hands the rounds to the flow-control delegate. When the player has no
 * alliance or the request fails, it tears everything down through CloseAvA instead. The map is a
 * byte array with one packed type/level byte per cell: LoadBasicData builds it from the map table,
 * CreateCamps overlays camps, and UpdateDynamicDatas copies tile and camp owners into the terrain
 * cache. Entering the battle scene chains sign-in, tiles and, when needed, alliances, each step
 * started by the previous step's callback. Leaderboard, glory-tower and realm requests either
 * replace their stored result or append the next page to it, and the class is reached through a
 * lazily created static Instance.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using System;
using KBN.DataTable;

public class AvAProxy : MapProxy
{
	public const string NAME = "AvAProxy";

	/// <summary>
	/// Event id last passed to RequestCurrentStatus; -1 until then, and reused by the parameterless
	/// overload to re-query the same event.
	/// </summary>
	private int m_avaCB = -1;

	// ========= DEFINES ==============

	public const int DEFAULT_ALLIANCE_ITEM_HEIGHT = 200;

	public const int DEFAULT_PLAYER_LEADERBOARD_ITEM_HEIGHT = 55;

	public const int LEADERBOARD_ITEMS_PER_DOWNLOAD = 20;

	/// <summary>
	/// Page index of the most recent paged glory-tower request; both paged overloads set it before
	/// their request goes out.
	/// </summary>
	public int lastFromIndex;

	/// <summary>
	/// Map type name from the last status response; CreatePlainTileLayer reads it, so it has to be
	/// set before the plain layer is built.
	/// </summary>
	public static string MAPTYPE;

	/// <summary>
	/// The lists and the score delegate are created here, so CleanUp and Init can clear them
	/// without null checks; the inherited socket command name is set to the event's own.
	/// </summary>
	public AvAProxy() : base(NAME)
	{
		m_allianceData = new List<OverviewAllianceInfo>();

		m_tileData = new List<OverviewTileInfo>();

		m_playerRankData = new List<OverviewPlayerRank>();

		m_scoreDelegate = new AvAScoreDelegate(this);

		this.cmdMapSocketData = "ava_socket_data";
	}

	// ========== NATIVE DATA ==============
	private AvABattleDelegate m_battleDelegate = new AvABattleDelegate();
	/// <summary>
	/// Packed per-cell map bytes written by setMapData; null until LoadBasicData first runs, which
	/// CreateCamps uses as its cue to build them.
	/// </summary>
	public byte[] MapData { get { return this.mapData; } }

	// ========= NETWORK DATA ==============
	private AvAScoreDelegate m_scoreDelegate;

	public List<AvAProxy.AllianceScore> CurrentScores { get { return m_scoreDelegate.CurrentScores; } }

	public int TotalScoreOfThisRound { get { return m_scoreDelegate.TotalScoreOfThisRound; } }

	public Dictionary<int, int> CurrentScoreIncrements { get { return m_scoreDelegate.CurrentScoreIncrements; } }

	public Dictionary<int, float> CurrentAttackBuff { get { return m_scoreDelegate.CurrentAttackBuff; } }

	public Dictionary<int, float> CurrentDefenseBuff { get { return m_scoreDelegate.CurrentDefenseBuff; } }

	public Dictionary<int, float> CurrentLifeBuff { get { return m_scoreDelegate.CurrentLifeBuff; } }

	public Dictionary<int, float> CurrentSpeedBuff { get { return m_scoreDelegate.CurrentSpeedBuff; } }

	private AvAProxy.Status m_avaStatus;

	public int CampX { get; set; }

	public int CampY { get; set; }

	/// <summary>
	/// True only between a successful status response and the next Init or CloseAvA; Update does
	/// nothing while it is false.
	/// </summary>
	public bool HasAvAActivity { get { return m_avaStatus != null; } }

	public Status AvAStatus { get { return m_avaStatus; } }

	/// <summary>
	/// Tile type names in index order; a name's position is the type index used by
	/// getTileTypeIndex, getTileType, isBuffTile and the overview filters, so reordering the list
	/// changes all of them.
	/// </summary>
	private static IList<string> AVA_TYPE_MAP = new List<string>() { "GreatWonder", "Wonder", "AttackTile", "DefenseTile", "LifeTile", "SpeedTile", "Camp", "Plain" };

	/// <summary>
	/// Both reward lists are read from the current status, so they need a status to be held.
	/// </summary>
	public List<List<Status.SeasonRewards>> SeasonRewards { get { return m_avaStatus.season_rewards; } }

	public List<List<Status.RoundRewards>> BattleRewards { get { return m_avaStatus.round_rewards; } }

	public int MyTier { get; set; } /* 0:soldier 1:corporal 2:sergeant */

	public LeaderboardInfo LeaderboardData { get; set; }

	public LeadertopInfo LeaderTopData { get; set; }

	public LeadertopKingInfo LeaderTopKingData { get; set; }

	public int LastLeaderboardItemsDownloaded { get; set; }

	public IList<RealmContext> Realms { get; set; }

	private List<OverviewAllianceInfo> m_allianceData;

	private List<OverviewTileInfo> m_tileData;

	private List<OverviewPlayerRank> m_playerRankData;

	public List<OverviewAllianceInfo> AllianceData { get { return m_allianceData; } }

	public List<OverviewTileInfo> TileData { get { return m_tileData; } }

	public List<OverviewPlayerRank> PlayerRankData { get { return m_playerRankData; } set { m_playerRankData = value; } }

	private AllianceResult m_alliances;

	public AllianceResult PeerGroupAlliances { get { return m_alliances; } }

	public AvABattleDelegate BattleDelegate { get { return m_battleDelegate; } }

	public AvAScoreDelegate ScoreDelegate { get { return m_scoreDelegate; } }

	private AvAFlowControlDelegate m_flowControlDelegate = new AvAFlowControlDelegate();

	public AvAFlowControlDelegate FlowControlDelegate { get { return m_flowControlDelegate; } }

	private int[] m_mapPlainTileMotifs;

	/// <summary>
	/// One motif per map cell, 0 for none and 1 to 4 for a stone variant, sized mapWidth*mapHeight
	/// by CreatePlainTileLayer.
	/// </summary>
	public int[] AvAMapPlainMotifs { get { return m_mapPlainTileMotifs; } }

	public OverviewPlayerRank PlayerRank { get; set; }

	/// <summary>
	/// Seconds left until the flow state's next key time, e.g. nextKeyTime 1000 at server time 940
	/// gives 60; negative once that time has passed, and 0 when no flow state is held.
	/// </summary>
	public int NextKeyTimeCD()
	{
		return FlowControlDelegate.State == null ? 0 : FlowControlDelegate.State.nextKeyTime - ApplicationVO.CurrentServerTime;
	}

	/// <summary>
	/// True only while a flow state exists and its phase is Battle.
	/// </summary>
	public bool CanGotoAvAMap()
	{
		return FlowControlDelegate.State == null ? false : FlowControlDelegate.State.phase == (int)AvAFlowControlDelegate.Phase.Battle ;
	}

	/// <summary>
	/// Update calls left before the delayed map-view refresh; PostOnSocketData arms it to 2 while
	/// the timed refresh is enabled.
	/// </summary>
	private int m_cdToUpdateMapView;

	/// <summary>
	/// Set by OnDarkWarpComplete and cleared once the delayed refresh fires, so the refresh happens
	/// once per warp.
	/// </summary>
	private bool m_timedUpdateMapViewEnabled;

	// ============= API =======================
	public void Init()
	{
		m_avaStatus = null;
		this.CleanUp();
	}

	/// <summary>
	/// Resets the three delegates, the cached lists, alliances and realms, but keeps the status,
	/// the leaderboard data, the plain motifs and the map bytes.
	/// </summary>
	public void CleanUp()
	{
		m_scoreDelegate.CleanUp();
		m_battleDelegate.CleanUp();
		m_flowControlDelegate.CleanUp();
		m_allianceData.Clear();
		m_tileData.Clear();
		m_playerRankData.Clear();
		m_alliances = null;
		this.Realms = null;
	}

	/// <summary>
	/// A socket push for an event re-fetches its status and remembers avaCB for later parameterless
	/// refreshes.
	/// </summary>
	public void OnEventSocketDataReceive(int avaCB)
	{
		this.RequestCurrentStatus(avaCB);
	}

	/// <summary>
	/// Only patches a sign-up result that already exists; with none held the push is ignored.
	/// sign_up is forced to true, not copied from s.
	/// </summary>
	public void OnPeerSignUpSocketDataReceive(AvABattleDelegate.SignUpResult s)
	{
		if (BattleDelegate.LastSignUpResult != null)
		{
			BattleDelegate.LastSignUpResult.sign_up = true;
			BattleDelegate.LastSignUpResult.tier = s.tier;
			BattleDelegate.LastSignUpResult.event_round_id = s.event_round_id;
		}
	}

	/// <summary>
	/// Sign-up phase signs the player up; battle phase signs in, requests tiles, then enters the
	/// scene at the camp position. Any other phase, or no flow state, does nothing.
	/// </summary>
	public void RequestGoIntoScene()
	{
		AvAFlowControlDelegate.TimeState state = FlowControlDelegate.State;
		// CampX and CampY are read when this runs, after the tile request completes, not when
		// RequestGoIntoScene is called.
		Action afterSignIn = () =>
		{
			Action onComplete = () =>
			{
				var dc = new Dictionary<string, int>();
				dc.Add("x",CampX);
				dc.Add("y",CampY);
				this.GoIntoScene(dc);
			};
			DServerConnection.instance.showScreenLoading(true, true);
			BattleDelegate.RequestTiles(onComplete, false);
		};
		
		if (state != null)
		{
			if (state.phase == (int)AvAFlowControlDelegate.Phase.SignUp)
			{
				BattleDelegate.SignUp();
			}
			else if (state.phase == (int)AvAFlowControlDelegate.Phase.Battle)
			{
				DServerConnection.instance.showScreenLoading(true, true);
				BattleDelegate.SignIn(afterSignIn, false, false, true);
			}
		}
	}

	/// <summary>
	/// Alliances are re-fetched after a round change or when none are held, because the tile
	/// overview and GetMyAlliance read them. Both paths end by sending AvAcommand with the target,
	/// closing the leaderboard and clearing the round-change hint.
	/// </summary>
	private void GoIntoScene(Dictionary<string,int> targetPos=null)
	{
		if (BattleDelegate.RoundChangeHint || m_alliances == null)
		{
			Action afterRequest = () =>
			{
				DServerConnection.instance.showScreenLoading(false, true);
				// With no alliances held (their request failed) the player stays out and can try again.
				if (m_alliances == null)
				{
					return;
				}
				SendNotification("AvAcommand",targetPos);
				DialogsProxy dlgProxy = (DialogsProxy)(Facade.RetrieveProxy("dialogs"));
				dlgProxy.CloseDialogByID("AvA_Leaderboard");
				BattleDelegate.RoundChangeHint = false;
			};
			// The loading screen shown here is hidden in afterRequest on success and failure
			// alike, since RequestAllianceData calls back in both cases.
			DServerConnection.instance.showScreenLoading(true, true);
			this.RequestAllianceData(afterRequest, false);
		}
		else
		{
			// Hides the loading screen that RequestGoIntoScene showed before the tile request.
			DServerConnection.instance.showScreenLoading(false, true);
			SendNotification("AvAcommand",targetPos);
			DialogsProxy dlgProxy = (DialogsProxy)(Facade.RetrieveProxy("dialogs"));
			dlgProxy.CloseDialogByID("AvA_Leaderboard");
			BattleDelegate.RoundChangeHint = false;
		}
	}

	/// <summary>
	/// The dialog opens only after the realm list arrives and is stored in Realms; a failed realm
	/// request leaves it closed.
	/// </summary>
	public void openAvALeaderboardDialog()
	{
		var dlgProxy = (DialogsProxy)(Facade.RetrieveProxy("dialogs"));
		RequestRealmNames(realms =>
		{
			this.Realms = realms;
			dlgProxy.OpenDialog("AvA_Leaderboard","chrome-button", false);
		});
	}

	/// <summary>
	/// Builds one overview entry per map-table row, joined to the live tile list by coordinates and
	/// to the held alliances by alliance id; the linear search makes the cost rows times wilds.
	/// </summary>
	private List<OverviewTileInfo> GetAllOverviewTileInfo()
	{
		List<OverviewTileInfo> retval = new List<OverviewTileInfo>();

		AvABattleDelegate.Tiles tiles = this.BattleDelegate.TilesTiles;

		DataTable table = CSVReader.DT_AVA_MAP_DATA;

		table.Each((vo) => 
		{
			CSV_Map_Data csvVO = vo as CSV_Map_Data;
			if (csvVO != null)
			{
				AvABattleDelegate.Tile dtVO = null;
				// A cell with no matching wild keeps dtVO null, which gives alliance and owner ids
				// of 0 and an empty alliance name.
				for (int i = 0; i < tiles.wilds.Count; ++i)
				{
					if (tiles.wilds[i].x == csvVO.x && tiles.wilds[i].y == csvVO.y)
					{
						dtVO = tiles.wilds[i];
						break;
					}
				}

				OverviewTileInfo overview = new OverviewTileInfo();

				overview.m_typeIndex = getTileTypeIndex(csvVO.tileType);
				overview.m_type = this.getTileType(overview.m_typeIndex);
				// The name key lower-cases the type, while the description key keeps the
				// AVA_TYPE_MAP spelling, e.g. ava.map.attacktile.name and
				// ava.map.AttackTile.description.
				overview.m_name = ("ava.map."+overview.m_type.ToLower()+".name").T();
				overview.m_coordiate = "(" + csvVO.x + "," + csvVO.y + ")";
				overview.m_desc = ("ava.map." + overview.m_type + ".description").T();
				overview.m_x = csvVO.x;
				overview.m_y = csvVO.y;
				// The score comes from the tile table keyed by the lower-cased type name and falls
				// back to 1 when the type has no row.
				CSV_Tile tileVO = CSVReader.DT_AVA_Tile.GetItem<CSV_Tile>(new string[]{overview.m_type.ToLower()});
				int score = tileVO == null ? 1 : tileVO.score;
				Dictionary<string, object> scoreParams = new Dictionary<string, object>();
				scoreParams.Add("score", score);
				overview.m_scoreTip = PrivetorUtilities.DI18n.T("ava.tile.score", scoreParams);
				overview.m_allianceName = string.Empty;
				//Find Alliances from Tiles
				if (m_alliances != null && null != m_alliances.alliances && null != dtVO)
				{
					foreach (var ava in m_alliances.alliances)
					{
						if (ava.id == dtVO.ava_alliance_id)
						{
							overview.m_allianceName = ava.name;
							overview.m_flag = ava.flag;
							break;
						}
					}
				}
				overview.m_allianceId = null == dtVO ? 0 : dtVO.ava_alliance_id;
				overview.m_ownerId = null == dtVO ? 0: dtVO.ava_player_id;
				retval.Add(overview);  //add tile
			}
		});

		return retval;
	}

	/// <summary>
	/// Rebuilds every overview entry, then filters by tile option and by alliance option; the
	/// result also replaces TileData.
	/// </summary>
	public List<OverviewTileInfo> GetOverviewTileInfo(string tileOpt,string allianceOpt)
	{
		List<OverviewTileInfo> allTile = GetAllOverviewTileInfo();

		//Filter by tile option
		int filterType;
		// filterType is an AVA_TYPE_MAP index, with -1 meaning all; any option not matched here
		// falls through to 5, SpeedTile.
		if (tileOpt == AvAOverviewDialog.TILE_OPT_ALL)
		{
			filterType = -1;
		}
		else if (tileOpt == AvAOverviewDialog.TILE_OPT_WONDER)
		{
			filterType = 1;
		}
		else if (tileOpt == AvAOverviewDialog.TILE_OPT_ATTACK)
		{
			filterType = 2;
		}
		else if (tileOpt == AvAOverviewDialog.TILE_OPT_DEFENSE)
		{
			filterType = 3;
		}
		else if (tileOpt == AvAOverviewDialog.TILE_OPT_LIFE)
		{
			filterType = 4;
		}
		else
		{
			filterType = 5;
		}

		if (filterType == -1)
		{
			m_tileData = allTile;
		}
		else
		{
			m_tileData = allTile.FindAll((t) => {
				// The wonder option also keeps GreatWonder, index 0, so it matches indices 0 and
				// 1.
				if (filterType == 1 && t.m_typeIndex == 0)
				{
					return true;
				}
				return filterType == t.m_typeIndex;
			});
		}

		// An alliance option not listed here leaves the tile filter's result unchanged. Enemy
		// tiles exclude unowned ones (alliance id 0), and the no-owner option needs both ids to be
		// 0.
		if (allianceOpt == AvAOverviewDialog.ALLIANCE_OPT_MY_ALLIANCE)
		{
			m_tileData = m_tileData.FindAll((t) => {return t.m_allianceId == BattleDelegate.PlayerPlayer.ava_alliance_id; });
		}
		else if (allianceOpt == AvAOverviewDialog.ALLIANCE_OPT_ENEMY_ALLIANCE)
		{
			m_tileData = m_tileData.FindAll((t) => {
				return t.m_allianceId != 0 && t.m_allianceId != BattleDelegate.PlayerPlayer.ava_alliance_id;
			});
		}
		else if (allianceOpt == AvAOverviewDialog.ALLIANCE_OPT_MY_OWN)
		{
			m_tileData = m_tileData.FindAll((t) => {
				return t.m_ownerId == BattleDelegate.PlayerPlayer.id;
			});
		}
		else if (allianceOpt == AvAOverviewDialog.ALLIANCE_OPT_NONE)
		{
			m_tileData = m_tileData.FindAll((t) => {
				return t.m_allianceId == 0 && t.m_ownerId == 0;
			});
		}

		return m_tileData;
	}

	/// <summary>
	/// Meant to be called repeatedly. Each call re-notifies march lines while any march jobs exist,
	/// steps the delayed map-view countdown and handles a pending round change.
	/// </summary>
	public void Update()
	{
		if (HasAvAActivity && null != BattleDelegate)
		{
			//MarchUpdate
			if (BattleDelegate.MarchJobs != null && BattleDelegate.MarchJobs.Count > 0)
			{
				SendNotification("JOB_UPDATED");
			}
			//MarchOtherPlayerUpdate
			if (BattleDelegate.MarchJobs2 != null && BattleDelegate.MarchJobs2.Count > 0)
			{
				SendNotification("avaOthersMarchLineUpdated");
			}
			
			// Countdown example: PostOnSocketData sets 2, the next call leaves 1, and the call
			// after that reaches 0, sends updatemapview once and disables the timer.
			if (m_timedUpdateMapViewEnabled && m_cdToUpdateMapView > 0)
			{
				--m_cdToUpdateMapView;
				if (m_cdToUpdateMapView <= 0)
				{
					SendNotification("updatemapview");
					m_timedUpdateMapViewEnabled = false;
				}
			}

			if (FlowControlDelegate.RoundChangedForUnlockGeneralsAndDragons)
			{
				// The flag is cleared before the view check, so the unlock runs at most once per
				// round change and is dropped, not deferred, if the map is showing.
				FlowControlDelegate.RoundChangedForUnlockGeneralsAndDragons = false;
				//在地图界面不处理主城动龙和解锁英雄的逻辑
				AvAMeditor mad = ApplicationFacade.Instance.RetrieveMediator("AvAView") as AvAMeditor;
				if(mad.Map == null || mad.Map.activeSelf == false)
				{
					BattleDelegate.UnlockGeneralsAndDragons();
				}
			}
		}
	}

	/// <summary>
	/// Full teardown: clears delegates and caches, drops the status and rounds, tells listeners
	/// through avaactivityupdated and closes the leaderboard dialog.
	/// </summary>
	public void CloseAvA()
	{
		CleanUp();
		m_avaStatus = null;
		m_flowControlDelegate.SetRounds(null, 0);
		SendNotification("avaactivityupdated", this);
		DialogsProxy dlgProxy = (DialogsProxy)(Facade.RetrieveProxy("dialogs"));
		dlgProxy.CloseDialogByID("AvA_Leaderboard");
	}

	/// <summary>
	/// Passes the server's realm list to callback; on failure callback is never called.
	/// </summary>
	public void RequestRealmNames(Action<IList<RealmContext>> callback)
	{
		var success = new Action<LeaderboardRealmsResponse>((obj) => {
			callback(obj.realms);
		});
		var failed = new ErrorCallBack((vo) => {
			// noop
		});
		DServerConnection.instance.Get<LeaderboardRealmsResponse>("ava/leaderboard/realms", success, failed, true, true, false);
	}

	public void RequestCurrentStatus()
	{
		this.RequestCurrentStatus(this.m_avaCB);
	}

	/// <summary>
	/// Exits through CloseAvA when the player has no alliance. Otherwise success and failure share
	/// onRequestComplete, and failure passes null so it also ends in CloseAvA.
	/// </summary>
	public void RequestCurrentStatus(int avaCB)
	{
		m_avaCB = avaCB;
		
		bool hasAlliance = false;
		if (PlayerProxy.Instance.PlayerVO != null && PlayerProxy.Instance.PlayerVO.alliance != null)
		{
			hasAlliance = true;
		}
		if (!hasAlliance)
		{
			this.CloseAvA();
			return;
		}

		Action<Status> onRequestComplete = (Status data) =>
		{
			if (data == null || data.rounds == null)
			{
				this.CloseAvA();
			}
			else
			{
				MAPTYPE = data.ava_map;
				// Only grassland (40 by 40) and desert (60 by 60) set a size; any other map type
				// keeps the previous size. AVA_TILES, e.g. 60*60 = 3600, bounds setMapData.
				switch(MAPTYPE)
				{
				case "grassland":
					MapConstants.AVA_COLS = 40;
					MapConstants.AVA_ROWS = 40;
					break;
				case "desert":
					MapConstants.AVA_COLS = 60;
					MapConstants.AVA_ROWS = 60;
					break;
				}
				MapConstants.AVA_TILES = MapConstants.AVA_ROWS * MapConstants.AVA_COLS;
				mapWidth = MapConstants.AVA_COLS;
				mapHeight = MapConstants.AVA_ROWS;
				// Order matters: the plain layer reads MAPTYPE and the mapWidth and mapHeight set
				// just above, and the data tables are read before the status is seeded and
				// avaactivityupdated goes out.
				this.CreatePlainTileLayer();
				CSVReader.ReadAllAvADataTables2(data.gds_group,data.ava_map);
				this.SeedCurrentStatusServerData(data);
				BattleDelegate.AvAMarches = data.marches;
			}
		};

		var success = new Action<Status>((obj) => {
			onRequestComplete(obj);
		});
		var failed = new ErrorCallBack((vo) => {
			onRequestComplete(null);
		});
		DServerConnection.instance.Get<Status>("ava/events/" + this.m_avaCB, success, failed, false, true, false);
	}

	/// <summary>
	/// Appends the next page to LeaderboardData, so the other overload must have filled it first.
	/// The server offset is the number of items already held, e.g. 20 after one full page, and
	/// fromIndex is not sent. A failed request calls nothing.
	/// </summary>
	public void RequestLeaderboardData(int tier, int fromIndex, Action onComplete)
	{
		Action<LeaderboardInfo> onRequestComplete = (LeaderboardInfo data) =>
		{
			this.LeaderboardData.list.AddRange(data.list);
			LastLeaderboardItemsDownloaded = data.list.Count;
			onComplete();
		};

		var success = new Action<LeaderboardInfo>((obj) => {
			onRequestComplete(obj);
		});
		var failed = new ErrorCallBack((vo) => {
		});
		DServerConnection.instance.Get<LeaderboardInfo>("ava/leaderboard/season?from_rank=" + this.LeaderboardData.list.Count + "&tier=" + tier + "&", success, failed, true, true, false);
	}

	/// <summary>
	/// Appends the next glory-tower page for type 0 (dominate) or 1 (king) to LeaderTopData, which
	/// must already hold a first page. Any other type value makes the dictionary lookup throw, and
	/// on failure onComplete is not called.
	/// </summary>
	public void RequestLeaderTopData(int type, int fromIndex, Action onComplete)
	{
		lastFromIndex = fromIndex;
		
		Dictionary<string, string> dictType = new Dictionary<string, string> () { {"0","dominate"}, {"1","king"} };
		
		Action<LeadertopInfo> onRequestComplete = (LeadertopInfo data) =>
		{
			this.LeaderTopData.result.records.AddRange(data.result.records);
			LeaderTopData.result.page = data.result.page;
			LastLeaderboardItemsDownloaded = data.result.records.Count;
			
			onComplete();
		};
		
		var success = new Action<LeadertopInfo>((obj) => {
			onRequestComplete(obj);
		});
		var failed = new ErrorCallBack((vo) => {
		});

		Dictionary<string, string> dicParams = new Dictionary<string, string>();
		dicParams.Add("type",dictType[type.ToString()]);
		dicParams.Add("page",fromIndex.ToString());
		DServerConnection.instance.Get<LeadertopInfo>("ava_glory_towers/leaderboard", dicParams , success, failed, true, true, false);
	}

	/// <summary>
	/// Replaces LeaderTopData with page 0. On failure it stores null and still calls onComplete
	/// with null, so callers must handle a null result.
	/// </summary>
	public void RequestLeaderTopData(int type, Action<LeadertopInfo> onComplete = null, bool showLoadingScreen = true)
	{
		Dictionary<string, string> dictType = new Dictionary<string, string> () { {"0","dominate"}, {"1","king"} };

		Action<LeadertopInfo> onRequestComplete = (LeadertopInfo data) =>
		{
			this.LeaderTopData = data;
			if (data != null)
			{
				LastLeaderboardItemsDownloaded = data.result.records.Count;
			}

			if (onComplete != null)
			{
				onComplete(data);
			}
		};
		
		var success = new Action<LeadertopInfo>((obj) => {
			onRequestComplete(obj);
		});
		var failed = new ErrorCallBack((vo) => {
			onRequestComplete(null);
		});

		Dictionary<string, string> dicParams = new Dictionary<string, string>();
		dicParams.Add("type",dictType[type.ToString()].ToString());
		dicParams.Add("page","0");
		DServerConnection.instance.Get<LeadertopInfo>("ava_glory_towers/leaderboard", dicParams , success, failed, showLoadingScreen, true, false);
	}

	/// <summary>
	/// Same endpoint and parameters as RequestLeaderTopData, but the response is read as king
	/// records carrying rank and times.
	/// </summary>
	public void RequestLeaderTopKingData(int type, Action<LeadertopKingInfo> onComplete = null, bool showLoadingScreen = true)
	{
		Dictionary<string, string> dictType = new Dictionary<string, string> () { {"0","dominate"}, {"1","king"} };

		Action<LeadertopKingInfo> onRequestComplete = (LeadertopKingInfo data) =>
		{
			this.LeaderTopKingData = data;
			if (data != null)
			{
				LastLeaderboardItemsDownloaded = data.result.records.Count;
			}

			if (onComplete != null)
			{
				onComplete(data);
			}
		};
		
		var success = new Action<LeadertopKingInfo>((obj) => {
			onRequestComplete(obj);
		});
		var failed = new ErrorCallBack((vo) => {
			onRequestComplete(null);
		});

		Dictionary<string, string> dicParams = new Dictionary<string, string>();
		dicParams.Add("type",dictType[type.ToString()].ToString());
		dicParams.Add("page","0");
		DServerConnection.instance.Get<LeadertopKingInfo>("ava_glory_towers/leaderboard", dicParams , success, failed, showLoadingScreen, true, false);
	}

	/// <summary>
	/// Paged king counterpart: appends records to LeaderTopKingData and copies the returned page
	/// number, so a first page must already be loaded.
	/// </summary>
	public void RequestLeaderTopKingData(int type, int fromIndex, Action onComplete)
	{
		lastFromIndex = fromIndex;

		Dictionary<string, string> dictType = new Dictionary<string, string> () { {"0","dominate"}, {"1","king"} };
		
		Action<LeadertopKingInfo> onRequestComplete = (LeadertopKingInfo data) =>
		{
			this.LeaderTopKingData.result.records.AddRange(data.result.records);
			LeaderTopKingData.result.page = data.result.page;
			LastLeaderboardItemsDownloaded = data.result.records.Count;
			
			onComplete();
		};
		
		var success = new Action<LeadertopKingInfo>((obj) => {
			onRequestComplete(obj);
		});
		var failed = new ErrorCallBack((vo) => {
		});
		
		Dictionary<string, string> dicParams = new Dictionary<string, string>();
		dicParams.Add("type",dictType[type.ToString()]);
		dicParams.Add("page",fromIndex.ToString());
		DServerConnection.instance.Get<LeadertopKingInfo>("ava_glory_towers/leaderboard", dicParams , success, failed, true, true, false);
	}

	/// <summary>
	/// Restarts the season leaderboard from rank 0 for the given tier and replaces whatever was
	/// held; the paged overload builds on this. Failure keeps the old data and calls nothing.
	/// </summary>
	public void RequestLeaderboardData(int tier, Action<LeaderboardInfo> onComplete = null, bool showLoadingScreen = true)
	{
		Action<LeaderboardInfo> onRequestComplete = (LeaderboardInfo data) =>
		{
			this.LeaderboardData = data;
			this.LastLeaderboardItemsDownloaded = data.list.Count;

			if (onComplete != null)
			{
				onComplete(data);
			}
		};

		var success = new Action<LeaderboardInfo>((obj) => {
			onRequestComplete(obj);
		});
		var failed = new ErrorCallBack((vo) => {
			// noop
		});
		DServerConnection.instance.Get<LeaderboardInfo>("ava/leaderboard/season?from_rank=0&tier=" + tier + "&", success, failed, showLoadingScreen, true, false);
	}


	/// <summary>
	/// On success, stores the alliances before updating the score delegate and calling onComplete,
	/// so the callback already sees the new list.
	/// </summary>
	public void RequestAllianceData(Action onComplete = null, bool showLoadingScreen = true)
	{
		Action<AllianceResult> onRequestComplete = (AllianceResult obj) =>
		{
			m_alliances = obj;

			m_scoreDelegate.updateAllianceData(m_allianceData);

			if (onComplete != null)
			{
				onComplete();
			}
		};

		var success = new Action<AllianceResult>((obj) => {
			onRequestComplete(obj);
		});
		var failed = new ErrorCallBack((vo) => {
			// The alliances held stay; the caller still goes on.
			if (onComplete != null)
			{
				onComplete();
			}
		});
		DServerConnection.instance.Get<AllianceResult>("ava/alliances", success, failed, showLoadingScreen, true, false);
	}

	/// <summary>
	/// Returns the AVA_TYPE_MAP spelling for the cell's lower-case table type, e.g. attacktile
	/// gives AttackTile; a table type not in the list comes back unchanged.
	/// </summary>
	public string GetTileType(int x,int y)
	{
		CSV_Map_Data vo = CSVReader.DT_AVA_MAP_DATA.GetItem <CSV_Map_Data>(new string[] { x.ToString(), y.ToString() });
		// Cells absent from the map table are plain, as in LoadBasicData.
		if (vo == null)
		{
			return "Plain";
		}
		foreach (var item in AVA_TYPE_MAP)
		{
			if (item.ToLower() == vo.tileType)
			{
				return item;
			}
		}
		return vo.tileType;
	}

	public void RequestTileData(Action onComplete = null)
	{
		this.BattleDelegate.RequestTiles(onComplete, true);
	}

	/// <summary>
	/// Player scores are recomputed only after the tile request completes.
	/// </summary>
	public void RequestPlayerRankData(Action onComplete = null)
	{
		Action updateScores = () =>
		{
			m_scoreDelegate.updateCurrentScoresOfPlayers();
			
			if (onComplete != null)
			{
				onComplete();
			}
		};
		BattleDelegate.RequestTiles(updateScores, true);
	}

	/// <summary>
	/// Called after map socket data. It re-arms the countdown that Update steps, so each later push
	/// restarts it from 2 until the refresh fires.
	/// </summary>
	protected override void PostOnSocketData()
	{
		Debuger.LogError("PostOnSocketData : AvaProxy");
		if (this.m_timedUpdateMapViewEnabled)
		{
			m_cdToUpdateMapView = 2;
		}
	}

	/// <summary>
	/// The status is stored before the notification, so listeners reading AvAStatus or
	/// HasAvAActivity see the new data; the rounds go to flow control afterwards.
	/// </summary>
	private void SeedCurrentStatusServerData(Status data)
	{
		if (data != null)
		{
			this.m_avaStatus = data;
			SendNotification("avaactivityupdated", this);
			m_flowControlDelegate.SetRounds(m_avaStatus.rounds, m_avaStatus.end_at);
		}
	}

	/// <summary>
	/// After a warp, the local map is rebuilt from the table and the delayed refresh is armed
	/// before re-entering the scene, which re-runs sign-in and the tile request.
	/// </summary>
	public void OnDarkWarpComplete()
	{
		DialogsProxy dlgProxy = (DialogsProxy)(Facade.RetrieveProxy("dialogs"));
		dlgProxy.CloseAllDialogs();
		this.LoadBasicData();
		this.m_timedUpdateMapViewEnabled = true;
		this.RequestGoIntoScene();
	}

	/// <summary>
	/// Updates the warped player's coordinates in the tile list, or appends the player if the id is
	/// not there; the loop index reaching Count means no match.
	/// </summary>
	public void OnChartedWarpComplete(AvABattleDelegate.Player player)
	{
		var players = BattleDelegate.TilesTiles.players;
		int i = 0;
		for (i = 0; i < players.Count; i++)
		{
			if (players[i].id == player.id)
			{
				players[i].x = player.x;
				players[i].y = player.y;
				break;
			}
		}
		if (i == players.Count)
		{
			players.Add(player);
		}
		// Full rebuild, so the cell of the player's old camp returns to its table terrain before
		// the camps are stamped again.
		this.CreateCamps(true);
		SendNotification("updatemapview");
	}

	/// <summary>
	/// Stamps each player with non-negative coordinates as a level-1 camp and records the local
	/// player's camp in CampX and CampY. Without forceRefreshAll, earlier camp marks stay in the
	/// map bytes.
	/// </summary>
	public void CreateCamps(bool forceRefreshAll = false) // Only for existing basic data, deal with the changing data
	{
		if (forceRefreshAll || mapData == null)
		{
			this.LoadBasicData();
		}

		var players = this.BattleDelegate.TilesTiles.players;
		var me = this.BattleDelegate.PlayerPlayer;
		for (int i = 0; i < players.Count; ++i)
		{
			if (players[i].x < 0 || players[i].y < 0)
			{
				continue;
			}
			// Same cell layout as LoadBasicData: with 40 columns, x=3 and y=5 give 5 + 3*40 = 125.
			int index = players[i].y + players[i].x * MapConstants.AVA_COLS;
			this.setMapData(index, (int)MapConstants.AVA_TYPE.CAMP, 1);
			if (me.id == players[i].id)
			{
				this.CampX = players[i].x;
				this.CampY = players[i].y;
			}
		}
	}

	/// <summary>
	/// Grassland maps get no stones. Elsewhere about two cells in three stay 0, and the rest get
	/// motif 1 (40%), 2 (40%), 3 (15%) or 4 (5%), so motif 1 covers about 13% of all cells.
	/// </summary>
	private void CreatePlainTileLayer()
	{
		int size = mapWidth * mapHeight;
		m_mapPlainTileMotifs = new int[size];
		
		for (int i = 0; i < size; i++)
		{
			// Place random stones
			if(MAPTYPE == "grassland" || UnityEngine.Random.Range(0, 3) != 0)
			{
				m_mapPlainTileMotifs[i] = 0;
			}
			else
			{
				
				int pp1 = 40;
				int pp2 = 80;
				int pp3 = 95;
				int randomValue = UnityEngine.Random.Range(0, 100);
				if (randomValue < pp1)
				{
					m_mapPlainTileMotifs[i] = 1;
				}
				else if (randomValue < pp2)
				{
					m_mapPlainTileMotifs[i] = 2;
				}
				else if (randomValue < pp3)
				{
					m_mapPlainTileMotifs[i] = 3;
				}
				else 
				{
					m_mapPlainTileMotifs[i] = 4;
				}
			}
		}
	}





	protected override MapTerrainVO MapTerrainVOFactoryMethod()
	{
		return new AvAMapTerrainVO();
	}

	/// <summary>
	/// Walks a high-by-wide block whose corner is (lbx, lby), e.g. lbx=10, lby=4, wide=3, high=2
	/// covers x 10..12 and y 4..5. An owned tile wins over a camp; with neither, the cached entry
	/// keeps the ids UpdateTerrainCache gave it.
	/// </summary>
	public void UpdateDynamicDatas(int high, int wide, int lbx, int lby)
	{
		var tilesData = this.m_battleDelegate.TilesTiles;

		for (int i = 0; i < high; ++i)
		{
			for (int j = 0; j < wide; ++j)
			{
				int x = lbx + j;
				int y = lby + i;
				MapTerrainVO tvo = this.UpdateTerrainCache(x, y);
				AvABattleDelegate.Tile wild = tilesData.GetWild(x, y);
				if (wild != null)
				{
					tvo.playerId = wild.ava_player_id;
					tvo.allianceId = wild.ava_alliance_id;
				}
				else
				{
					AvABattleDelegate.Player camp = tilesData.GetCamp(x, y);
					if (camp != null)
					{
						tvo.playerId = camp.id;
						tvo.allianceId = camp.ava_alliance_id;
					}
				}
			}
		}
	}

	/// <summary>
	/// Packs the type index into the high four bits and the level into the low four, each modulo
	/// 16: type 2 and level 3 give 0x23 = 35, and level 17 wraps to 1. Out-of-range indices are
	/// dropped.
	/// </summary>
	private void setMapData(int index, int typeIndex, int level)
	{
		if (index < 0 || index >= MapConstants.AVA_TILES)
		{
			return;
		}

		var newValue = (byte)((typeIndex % 16) << 4 | (level % 16));
		this.mapData[index] = newValue;
	}

	/// <summary>
	/// Fills every cell with a level-1 plain tile, then overwrites the cells listed in the map
	/// table with their type and level. It uses the AVA_COLS and AVA_ROWS in force, which a status
	/// response sets.
	/// </summary>
	protected override void LoadBasicData()
	{
		int totalSize = MapConstants.AVA_COLS * MapConstants.AVA_ROWS;
		this.mapData = new byte[totalSize];
		for (int i = 0; i < totalSize; ++i)
		{
			this.setMapData(i, (int)MapConstants.AVA_TYPE.PLAIN, 1);
		}

		var csv = CSVReader.DT_AVA_MAP_DATA;
		csv.Each(
			(vo) =>
			{
				CSV_Map_Data cvo = vo as CSV_Map_Data;
				if (null != cvo)
				{
					int index = cvo.y + cvo.x * MapConstants.AVA_COLS;
					int avaType = this.getTileTypeIndex(cvo.tileType);
					this.setMapData(index, avaType, cvo.level);
				}
			});
	}

	/// <summary>
	/// index must be within 0 to 7, the positions in AVA_TYPE_MAP.
	/// </summary>
	protected override string getTileType(int index)
	{
		return AVA_TYPE_MAP[index];
	}

	public string getTileType2(int index)
	{
		return getTileType(index);
	}

	public bool isBuffTile(int type)
	{
		// Indices 2 to 5 are the attack, defense, life and speed tiles.
		return type >= 2 && type <= 5;
	}

	/// <summary>
	/// Matches the table's lower-case spelling first, then the exact name, so both attacktile and
	/// AttackTile give 2; an unknown name gives -1.
	/// </summary>
	public int getTileTypeIndex(string tileType)
	{
		foreach (var item in AVA_TYPE_MAP)
		{
			if (item.ToLower() == tileType)
			{
				return AVA_TYPE_MAP.IndexOf(item);
			}
		}
		return AVA_TYPE_MAP.IndexOf(tileType);
	}

	private static AvAProxy instance;

	/// <summary>
	/// Created on first access; the setter can swap in another instance.
	/// </summary>
	public static AvAProxy Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AvAProxy();
			}
			return instance;
		}
		set { instance = value; }
	}

	public AvAProxy.TroopReinforceResponse TroopReinforce
	{
		get { return this.m_troopReinforce;}
		set { this.m_troopReinforce = value; }
	}

	/// <summary>
	/// Each list is replaced only when the response carries it, and updateAllianceAVAMemberList is
	/// sent after any successful response; no failure callback is given.
	/// </summary>
	public void LoadAllianceMembersWhoJoined(int id)
	{
		var success = new Action<AvAMemberResponse>((response) => {

			if (response != null && response.players != null)
			{
				this.alliance_members_who_joined = response.players;
			}
			if (response != null && response.signed_memberships != null)
			{
				this.alliance_members_signed_list = response.signed_memberships;
			}
			SendNotification("updateAllianceAVAMemberList");
		});

		DServerConnection.instance.Get<AvAMemberResponse>("ava/alliances/members", success, null, true, true, false);
	}

	/// <summary>
	/// Needs PeerGroupAlliances to be loaded; returns null when no alliance matches the player's
	/// alliance id.
	/// </summary>
	public Alliance GetMyAlliance()
	{
		return this.PeerGroupAlliances.alliances.Find (
			alliance => alliance.id == this.BattleDelegate.PlayerPlayer.ava_alliance_id
			);
	}

	public Alliance GetAllianceById(int alliance_id)
	{
		return this.PeerGroupAlliances.alliances.Find (
			alliance => alliance.id == alliance_id
			);
	}

	public class Round
	{
		public int sign_up_at;
		public int prepare_at;
		public int begin_at;
		public int end_at;
	}

	/// <summary>
	/// Event status as deserialized from ava/events/&lt;id&gt;; a null rounds list is treated like
	/// a failed request.
	/// </summary>
	public class Status
	{
		public string name;
		public string ava_map;
		public List<List<SeasonRewards>> season_rewards;
		public List<List<RoundRewards>> round_rewards;
		public List<Round> rounds;
		public uint score_rate;
		public string gds_group;
		public int begin_at;
		public int end_at;
		public string[] ignore_units;
		public List<AvABattleDelegate.AvAMarch> marches;

		public class RoundRewards
		{
			public float score;
			public Dictionary<string, int> items;
		}

		public class SeasonRewards
		{
			public int start;
			public int end;
			public Dictionary<string, int> items;
		}
	}

	/// <summary>
	/// Season leaderboard data; list grows in place when further pages are appended.
	/// </summary>
	public class LeaderboardInfo
	{
		public class Item
		{
			public int ava_aid;
			public int score;
			public int rid;
			public string name;
			public AllianceVO.FlagVO flag;
		}
		
		public List<Item> list;
	}

	/// <summary>
	/// Glory-tower result; the paged request updates page and records in place.
	/// </summary>
	public class LeadertopInfo
	{
		public class Result
		{
			public class Records
			{
				public int id;
				public int time;
				public AllianceVO.FlagVO alliance_flag;
				public string alliance_name;
				public string realm;
			}
			public int page;
			public List<Records> records;
		}
		
		public Result result;
	}

	public class LeadertopKingInfo
	{
		public class Result
		{
			public class Records
			{
				public int id;
				public int rank;
				public AllianceVO.FlagVO alliance_flag;
				public string alliance_name;
				public int times;
				public string realm;
			}

			public int page;
			public List<Records> records;
		}

		public Result result;
	}

	public class Alliance
	{
		public int id;
		public string name;
		public long might;
		public AllianceVO.FlagVO flag;
		public AvAProxy.AllianceBoost boost;
		public int init_score;
	}

	public class AllianceResult
	{
		public List<Alliance> alliances;
	}

	public class AllianceBoost
	{
		public int attack_at;
		public int defense_at;
		public int speed_at;
		public int life_at;
	}

	public class OverviewAllianceInfo
	{
		public int m_itemHeight = -999;
		public bool m_isPlayerAlliance;
		public Alliance m_alliance;

		public string m_score;//total score of this round
		public string m_scoreIncrement;

		public string m_attackBuff;
		public string m_lifeBuff;
		public string m_defenseBuff;
		public string m_speedBuff;


		public class Buff
		{
			public string m_type;//buff tile type where the buff comes
			public float m_buff;
			public int m_source;// 0:銀行、　1：同盟ブースター
			public int m_timeLeft;
		}
		public List<Buff> m_buffs;

		public OverviewAllianceInfo(bool isPlayerAlliance = false)
		{
			m_isPlayerAlliance = isPlayerAlliance;
		}
	}

	public class AllianceScore
	{
		public string allianceName;
		public int allianceId;
		public int score;
		public AllianceVO.FlagVO flag;
	}

	public class OverviewTileInfo
	{
		public int m_itemHeight = DEFAULT_ALLIANCE_ITEM_HEIGHT;
		public int m_typeIndex;
		public string m_name;
		public string m_type;
		public string m_coordiate;
		public string m_desc;
		public string m_scoreTip;
		public string m_allianceName;
		public int m_allianceId;
		public int m_ownerId;
		public int m_x;
		public int m_y;
		public AllianceVO.FlagVO m_flag;
	}

	public class OverviewPlayerRank
	{
		public int m_itemHeight = DEFAULT_PLAYER_LEADERBOARD_ITEM_HEIGHT;
		public int m_rank;
		public string m_name;
		public int m_score;
		public AllianceVO.FlagVO m_flag;
	}
	
	private TroopReinforceResponse m_troopReinforce;

	public class TroopReinforceResponse
	{
		public class PlayerUnits
		{
			public Dictionary<string, int> units;
			public long might;
		}
		public PlayerUnits ava_player;

		public class CityUnits
		{
			public Dictionary<string, int> freeze_units;
		}
		public CityUnits city;
	}

	public class RealmContext
	{
		public int id;
		public string name;
	}

	public class LeaderboardRealmsResponse
	{
		public IList<RealmContext> realms;
	}

	public class AvAMemberResponse
	{
		public List<AllianceMemberVO> players;

		public List<int> signed_memberships;
	}

	public List<AllianceMemberVO> alliance_members_who_joined; 

	public List<int> alliance_members_signed_list;

}
