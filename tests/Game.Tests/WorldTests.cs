using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using JsonFx.Json;
using PureMVC.Patterns;
using StandInServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 11 (the world part) against the stand-in game server: the world map's terrain and names,
/// bookmarks, a march from the capital, the world boss, the field boss, the AvA event (its status,
/// sign-up, leaderboard) and the AvA mailbox, with the rules they rest on.
/// </summary>
[Collection("Game")]
public class WorldTests : GameTest
{
	public WorldTests() : base(Start.Api, "map_socket_data", "load_map_end", "BOOKMARKS_UPDATED", "JOB_ADDED", ApplicationFacade.SHOW_CONFIRMATION, "AVA_MSG_DOWNLOAD")
	{
		ApplicationFacade.Instance.RegisterProxy(new DialogsProxy());
		ApplicationFacade.Instance.RegisterProxy(new ToasterProxy());
		ApplicationFacade.Instance.RegisterProxy(new PlayerProxy());
	}

	protected override void Reset()
	{
		Host.ResourcesFolder = Path.Combine(RepoRoot(), "Resources");
		// The mailbox database goes to a folder of the test's own.
		OwnDataFolder();
		MapProxy.Instance = null;
		AvAProxy.Instance = null;
		AvAMailProxy.Reset();
		WorldBossProxy.Clear();
		CityProxy.ClearInstance();
		ApplicationVO.playerId = GameServer.PLAYER_ID;
		ApplicationVO.realmId = GameServer.REALM_ID.ToString();
	}

	protected override void TearDown()
	{
		CityProxy.ClearInstance();
	}

	readonly Dictionary<string, int[]> countedRoutes = new Dictionary<string, int[]>();

	// Counts the requests a route gets from now on.
	void Count(string route)
	{
		int[] asked = new int[1];
		HttpHandler handler = server.Routes[route];
		server.Routes[route] = request => { asked[0]++; return handler(request); };
		countedRoutes[route] = asked;
	}

	int Asked(string route)
	{
		return countedRoutes[route][0];
	}

	static void SeedPlayer(long might, bool inAlliance)
	{
		string alliance = inAlliance ? ",\"alliance\":{\"id\":1,\"name\":\"Allies\"}" : string.Empty;
		PlayerVO player = JsonReader.Deserialize<PlayerVO>("{\"id\":1,\"name\":\"Player\",\"might\":" + might + ",\"boosts\":{},\"items\":{}" + alliance + "}");
		PlayerProxy.Instance.Seed(player);
	}

	MainContainer main;

	// The model, the dialog ids and the dialogs manager as the program starts them
	// (InitializeModelCommand, InitializeDialogsCommand, InitializeViewCommand's DialogsManagerMediator
	// on the main scene's container, which makes the dialogs' content); the loading scene's
	// container exists first, as in the program. Without the manager only the ids and mediators are
	// in place (for contents deeper than blank placeholders hold).
	DialogsProxy Dialogs(bool withManager = true)
	{
		StartModel();
		new InitializeDialogsCommand().Execute(new Notification("initializeDialogs"));
		if (withManager) {
			main = UseMain();
			ApplicationFacade.Instance.RegisterMediator(new DialogsManagerMediator(main.DialogsManager));
		}
		return ApplicationFacade.Instance.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy;
	}

	// A dialog's content prefab, which holds its content class (the host's part, as the Unity
	// editor's prefab is).
	static void ContentPrefab(string name, params Type[] components)
	{
		Host.RegisterPrefab("Prefabs/Dialogs/DialogContents/" + name, components);
	}

	// The content of an open dialog.
	T Content<T>() where T : Component
	{
		return main.DialogsManager.GetComponentsInChildren<T>(true)[0];
	}

	// A chrome button: the MainchromeMediator handler that its OnRegister hooks to the button's event.
	static void Click(string handler)
	{
		typeof(MainchromeMediator).GetMethod(handler, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Invoke(new MainchromeMediator(null), new object[] { null, EventArgs.Empty });
	}


	// #40: the map view asks for the 3x3 chunks around the city (MapMeditor.GetWholeTile).
	[Fact]
	public void WorldMapLoadsTheTerrainAndTheNamesAroundTheCapital()
	{
		MapProxy map = MapProxy.Instance;
		ApplicationFacade.Instance.RegisterProxy(map);
		map.LoadMapJson(new Vector4(90, 90, 120, 120));
		map.LoadNewTerrain(new Vector2(90, 90), new Vector2(120, 120));
		RunUntil(() => listener.Heard.FindAll(n => n.Name == "map_socket_data").Count == 2);

		MapTerrainVO capital = map.GetTerrainVO(GameServer.CAPITAL_X, GameServer.CAPITAL_Y);
		Assert.Equal("City", capital.type);
		Assert.True(capital.IsOccupied);
		Assert.Equal("Player", capital.playerInfo.player_name);
		MapTerrainVO neighbour = map.GetTerrainVO(GameServer.CAPITAL_X + 2, GameServer.CAPITAL_Y + 1);
		Assert.Equal(3, neighbour.level);
		Assert.True(neighbour.HasAlliance);
		Assert.Equal("Allies", neighbour.allianceInfo.name);
		Assert.Equal("Riverside", neighbour.playerInfo.city_name);
		MapTerrainVO wild = map.GetTerrainVO(95, 97);
		Assert.False(wild.HasPlayer);
		Assert.InRange(wild.level, 1, 10);
		Assert.Contains(wild.type, new[] { "Grassland", "Lake", "Forest", "Mountain", "Hill", "Bog", "Plain" });
		Assert.True(listener.HasHeard("load_map_end"));
		// Tiles outside the loaded chunks are not there (MapView hides them and asks again).
		Assert.Null(map.GetTerrainVO(130, 130));
	}

	// #40: chunks left of or above the origin wrap to the far edge of the map.
	[Fact]
	public void MapAreaAcrossTheOriginWrapsToTheFarEdge()
	{
		MapProxy map = MapProxy.Instance;
		ApplicationFacade.Instance.RegisterProxy(map);
		map.LoadNewTerrain(new Vector2(-10, -10), new Vector2(20, 20));
		RunUntil(() => listener.HasHeard("map_socket_data"));

		MapTerrainVO corner = map.GetTerrainVO(-1, -1);
		Assert.Equal(GameServer.MAP_SIZE - 1, corner.x);
		Assert.Equal(GameServer.MAP_SIZE - 1, corner.y);
		Assert.Same(corner, map.GetTerrainVO(GameServer.MAP_SIZE - 1, GameServer.MAP_SIZE - 1));
		Assert.Equal((GameServer.MAP_SIZE - 1 + GameServer.MAP_SIZE - 1) % 10 + 1, corner.level);
	}

	// #40: the chrome's bookmarks button opens the bookmark dialog, which loads the bookmarks.
	[Fact]
	public void BookmarksButtonOpensTheBookmarksWithTheCapitalPreset()
	{
		DialogsProxy dialogs = Dialogs();
		ContentPrefab("BookmarkContent", typeof(BookmarkContent));
		Click("OpenBookmarks");
		Assert.Equal("bookmark", dialogs.CurrentOpenedDialogID);
		Assert.True(ApplicationFacade.Instance.HasMediator(BookmarksMediator.NAME));
		RunUntil(() => listener.HasHeard("BOOKMARKS_UPDATED"));
		BookmarkProxy bookmarks = ApplicationFacade.Instance.RetrieveProxy("BookmarkProxy") as BookmarkProxy;
		Assert.Equal(GameServer.CAPITAL_X, bookmarks.Bookmarks.presets.cities[0].x);
	}

	// #40: the bookmark dialog's add and remove (BookmarkProxy), and the client's own refusal of a
	// second bookmark on one tile.
	[Fact]
	public void BookmarkIsAddedAndRemovedAndASecondOneOnTheSameTileIsRefused()
	{
		BookmarkProxy bookmarks = new BookmarkProxy();
		ApplicationFacade.Instance.RegisterProxy(bookmarks);
		Count("api/bookmarks.json");
		bool loaded = false;
		bookmarks.Load(vo => loaded = true);
		RunUntil(() => loaded);
		Assert.Empty(bookmarks.Bookmarks.customs);

		var target = new BookmarksVO.CustomBookmarkVO { x = 300, y = 301, name = "Target", comment = "wood" };
		BookmarksVO added = null;
		bookmarks.AddCustomBookmark(target, vo => added = vo);
		RunUntil(() => added != null);
		BookmarksVO.CustomBookmarkVO saved = bookmarks.GetCustomizeBookmark(300, 301);
		Assert.Equal("Target", saved.name);
		Assert.Equal("wood", saved.comment);

		BookmarksVO again = null;
		bookmarks.AddCustomBookmark(new BookmarksVO.CustomBookmarkVO { x = 300, y = 301, name = "Twice", comment = string.Empty }, vo => again = vo);
		Assert.NotNull(again);
		Assert.Equal(2, Asked("api/bookmarks.json"));
		Assert.Single(bookmarks.Bookmarks.customs);

		BookmarksVO removed = null;
		bookmarks.RemoveCustomBookmark(saved, vo => removed = vo);
		RunUntil(() => removed != null);
		Assert.Null(bookmarks.GetCustomizeBookmark(300, 301));
	}

	// #41: a wild tile's popup (as MapMeditor opens it) -> attack -> the march dialog
	// (MarchMediator): the general, the capital's troops, march; the capital gets the march job and
	// keeps the troops that stayed.
	[Fact]
	public void AttackFromTheMapPopupMarchesTheChosenTroops()
	{
		DialogsProxy dialogs = Dialogs();
		SeedPlayer(1000, false);
		ContentPrefab("MapPop", typeof(MapPop));
		ContentPrefab("MarchSwapPanel", typeof(MarchSwapPanel));
		ApplicationFacade.Instance.RegisterMediator(new MarchMediator());
		// The data the loading step leaves: the manifests, the items manifest, the capital.
		ApplicationVO.fte_complete = true;
		ApplicationVO.general_manifest_cachebreaker = "1";
		bool generals = false;
		GeneralManifestProxy.Instance.RequestGeneralManifest(() => generals = true);
		ManifestProxy.loadManifest(null, true);
		ItemsManifestProxy.itemsManifestVO.protoItemsByName = new Dictionary<string, ItemManifestVO>();
		RunUntil(() => generals && ManifestProxy.manifestVO != null);
		CityProxy city = CityProxy.GetInstance();
		ApplicationVO.capitalId = GameServer.CAPITAL_ID;
		city.load();
		RunUntil(() => city.City != null);

		dialogs.OpenDialog("mapPopDialog", new MapTerrainVO(102, 101, "Grassland", 1), false, new PopupDialog.DialogParameters());
		Content<MapPop>().Attack();
		Assert.Equal("marchDialog", dialogs.CurrentOpenedDialogID);
		MarchSwapPanel march = Content<MarchSwapPanel>();
		foreach (string step in new[] { "Next", "Next", "Next" })
			march.SendMessage(step);
		march.selectTroopsList.InitTroops(new Dictionary<string, int> { { "Conscript", 60 } });
		march.SendMessage("Next");
		march.SendMessage("March");
		RunUntil(() => listener.HasHeard("JOB_ADDED"));

		JobVO job = (JobVO)listener.Heard.Find(n => n.Name == "JOB_ADDED").Body;
		Assert.Equal(MarchType.ATTACK_MARCH, city.City.GetMarchById(job.march_id).march_type);
		Assert.Equal(40, city.City.units["Conscript"]);
		Assert.Equal(10, city.City.units["Porter"]);
	}

	// #42: the chrome's world boss button asks for the event and opens its info dialog.
	[Fact]
	public void WorldBossButtonOpensTheInfoOfTheRunningEvent()
	{
		DialogsProxy dialogs = Dialogs();
		ContentPrefab("WorldBossInfoPanel", typeof(WorldBossInfoPanel));
		ApplicationFacade.Instance.RegisterProxy(new WorldBossProxy());
		PlayerProxy.Instance.PlayerVO.level = 30;
		Click("HandleMainchromeWorldBossClicked");
		RunUntil(() => dialogs.CurrentOpenedDialogID == "WorldBossInfoDialog");

		Assert.True(ApplicationFacade.Instance.HasMediator(WorldBossInfoMediator.NAME));
		WorldBossActivityVO activity = WorldBossProxy.Instance.WorldBossActivityVo;
		Assert.Equal("attack", activity.state);
		Assert.Equal(3, activity.bossLevel);
		Assert.False(activity.bossDead);
		Assert.True(activity.endTimeStamp > ApplicationVO.CurrentServerTime);
	}

	// #42: below the event's level the button only tells the level, without asking the server.
	[Fact]
	public void WorldBossButtonBelowItsLevelIsRefusedWithoutARequest()
	{
		DialogsProxy dialogs = Dialogs();
		ApplicationFacade.Instance.RegisterProxy(new WorldBossProxy());
		PlayerProxy.Instance.PlayerVO.level = 29;
		Count("api/world_bosses/info");
		Click("HandleMainchromeWorldBossClicked");
		Host.Run(5);
		Assert.Equal(0, Asked("api/world_bosses/info"));
		Assert.True(listener.HasHeard(ApplicationFacade.SHOW_CONFIRMATION));
		Assert.False(dialogs.IsDialogOpened("WorldBossInfoDialog"));
	}

	// #43: the field boss event puts its boss on a tile of the map and on the chrome's field boss
	// panel; the attacks left are asked for only while an event runs.
	[Fact]
	public void FieldBossEventPutsTheBossOnItsTileAndCountsTheAttacksOnlyWhileItRuns()
	{
		DialogsProxy dialogs = Dialogs();
		FieldBossProxy fieldBoss = FieldBossProxy.Instance;
		Count("api/wild_bosses/player_availabe_time");
		fieldBoss.ReqWildBossAvailableTimes();
		Host.Run(5);
		Assert.Equal(0, Asked("api/wild_bosses/player_availabe_time"));

		fieldBoss.GetAllFieldBossInfo();
		RunUntil(() => fieldBoss.fieldBossVO != null);
		Assert.True(fieldBoss.WhetherFieldBossRunning());
		Assert.True(fieldBoss.JudgeFieldBossForCurrentMap(GameServer.FIELD_BOSS_X, GameServer.FIELD_BOSS_Y));
		Assert.False(fieldBoss.JudgeFieldBossForCurrentMap(GameServer.FIELD_BOSS_X + 1, GameServer.FIELD_BOSS_Y));

		fieldBoss.ReqWildBossAvailableTimes();
		RunUntil(() => fieldBoss.fieldBossAvailableTimes != null);
		Assert.Equal(3, fieldBoss.fieldBossVO.result.times);

		// The chrome's field boss button shows that event.
		ContentPrefab("FieldBossPanel", typeof(FieldBossPanel));
		Click("HandleClickFieldActivitive");
		Assert.Equal(EnumDialogType.fieldBossPanel, dialogs.CurrentOpenedDialogID);
		Assert.Same(fieldBoss.fieldBossVO, Content<FieldBossPanel>().fieldBossVO);
	}

	AvAProxy StartAvA(long might)
	{
		SeedPlayer(might, true);
		AvAProxy ava = AvAProxy.Instance;
		ApplicationFacade.Instance.RegisterProxy(ava);
		ava.RequestCurrentStatus(1);
		RunUntil(() => ava.HasAvAActivity);
		return ava;
	}

	// #44: the chrome's AvA entry opens the leaderboard dialog, whose go button enters the event:
	// its sign-up is open, so the player signs up.
	[Fact]
	public void AvAEntryOpensTheLeaderboardAndItsGoButtonSignsThePlayerUp()
	{
		DialogsProxy dialogs = Dialogs();
		ContentPrefab("AvALeaderboardDialog", typeof(AvALeaderboardDialog));
		AvAProxy ava = StartAvA(1000);
		Assert.Equal("desert", AvAProxy.MAPTYPE);
		Assert.Equal((int)AvAFlowControlDelegate.Phase.SignUp, ava.FlowControlDelegate.State.phase);
		Assert.False(ava.CanGotoAvAMap());

		Click("HandleClickAvAEntry");
		RunUntil(() => dialogs.CurrentOpenedDialogID == "AvA_Leaderboard");
		AvALeaderboardDialogMediator leaderboard = ApplicationFacade.Instance.RetrieveMediator(AvALeaderboardDialogMediator.NAME) as AvALeaderboardDialogMediator;
		leaderboard.LeaderboardDialog.OnGotoView();
		RunUntil(() => ava.BattleDelegate.LastSignUpResult != null);
		Assert.True(ava.BattleDelegate.LastSignUpResult.sign_up);
		Assert.Equal(2, ava.MyTier);
	}

	// #45: the chrome's AvA alliance button opens the AvA alliance dialog with its tab mediators.
	[Fact]
	public void AvAAllianceButtonOpensTheAllianceDialogWithItsTabs()
	{
		DialogsProxy dialogs = Dialogs(false);
		SeedPlayer(1000, true);
		Click("HandleMainchromeOnAvAAllianceClicked");
		Assert.Equal("AvA_AllianceDialog", dialogs.CurrentOpenedDialogID);
		Assert.True(ApplicationFacade.Instance.HasMediator(AvAAllianceMediator.NAME));
		Assert.True(ApplicationFacade.Instance.HasMediator(AvAAllianceInfoMediator.NAME));
		Assert.True(ApplicationFacade.Instance.HasMediator(AvAAllianceMembersMediator.NAME));
		Assert.True(ApplicationFacade.Instance.HasMediator(AvAAllianceReportsMediator.NAME));
	}

	// #44: a player below the event's power limit is told so, and nothing is sent.
	[Fact]
	public void AvASignUpBelowThePowerLimitIsRefusedWithoutARequest()
	{
		Count("api/ava/me/sign_up");
		AvAProxy ava = StartAvA(100);
		ava.RequestGoIntoScene();
		Host.Run(5);
		Assert.Equal(0, Asked("api/ava/me/sign_up"));
		Assert.True(listener.HasHeard(ApplicationFacade.SHOW_CONFIRMATION));
		Assert.Null(ava.BattleDelegate.LastSignUpResult);
	}

	// #44: without an alliance the event is closed at once, without asking the server.
	[Fact]
	public void AvAWithoutAnAllianceIsClosedWithoutAsking()
	{
		SeedPlayer(1000, false);
		AvAProxy ava = AvAProxy.Instance;
		ApplicationFacade.Instance.RegisterProxy(ava);
		Count("api/ava/events/*");
		ava.RequestCurrentStatus(1);
		Host.Run(5);
		Assert.Equal(0, Asked("api/ava/events/*"));
		Assert.False(ava.HasAvAActivity);
	}

	// #45: the leaderboard dialog's first page (AvAProxy.RequestLeaderboardData).
	[Fact]
	public void AvALeaderboardComesFromTheServer()
	{
		AvAProxy ava = AvAProxy.Instance;
		ApplicationFacade.Instance.RegisterProxy(ava);
		AvAProxy.LeaderboardInfo board = null;
		ava.RequestLeaderboardData(2, info => board = info, false);
		RunUntil(() => board != null);
		Assert.Same(board, ava.LeaderboardData);
		Assert.Equal("Allies", board.list[0].name);
		Assert.Equal(1, ava.LastLeaderboardItemsDownloaded);
	}

	// #46: an attack report of the AvA battle arrives in the mailbox, unread.
	[Fact]
	public void AvAAttackReportArrivesInTheMailboxUnread()
	{
		server.AvANotifications.Add(new Dictionary<string, object> {
			{ "id", 1 }, { "report_id", 11 }, { "report_type", "Ava::Report::Attack" }, { "report_category", 0 },
			{ "detail", "{}" }, { "created_at", (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() }, { "read_at", 0 },
		});
		AvAMailProxy mail = AvAMailProxy.GetInstance();
		mail.CreateDBTable(1);
		mail.DownloadMails(true);
		RunUntil(() => listener.HasHeard("AVA_MSG_DOWNLOAD"));

		Assert.Equal(1, mail.GetUnreadMailsCount());
		Assert.Equal(1, (int)mail.QueryMailsByType("Report")["totalCount"]);
		Assert.Equal(0, (int)mail.QueryMailsByType("Mail")["totalCount"]);

		// The chrome's AvA mail button opens the mailbox on it.
		DialogsProxy dialogs = Dialogs();
		ContentPrefab("AvAMailBoxDialog", typeof(AvAMailBoxDialog));
		Click("OpenAvAMailBox");
		Assert.Equal("AvAMailDialog", dialogs.CurrentOpenedDialogID);
		Assert.NotNull(Content<AvAMailBoxDialog>());
	}
}
