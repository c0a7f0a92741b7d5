using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using StandInServer;
using UnityEngine;
using Xunit;

// The setup the part tests share: a fresh host, facade and session against the stand-in game server
// (GAME_SERVER points at it), and, as far as the test class asks, the API address and the model
// started as the program starts it; undone in Dispose.
public abstract class GameTest : IDisposable
{
	// How far the constructor starts things: Player starts the game as player/ does, with the
	// player's declarations (PlayerHost), to the city view with the main chrome; NewDevice likewise
	// on a device the stand-in has not seen, whose new account's sign-in stops at the terms of
	// service over the Loading scene (its test accepts them) and whose game starts with the tutorial
	// (the others hold the returning player's account).
	protected enum Start { Server, Api, Model, Player, NewDevice }

	protected readonly GameServer server = new GameServer();
	// The stand-in server's access log ("GET api/player/post_login 200").
	protected readonly ConcurrentQueue<string> requests = new ConcurrentQueue<string>();
	protected Listener listener;
	protected string dataFolder;
	readonly Start start;

	// heard: the notifications the listener records (none: no listener).
	protected GameTest(Start start, params string[] heard)
	{
		this.start = start;
		Host.Reset(start >= Start.Player);
		Host.RealTime = true;
		ApplicationFacade.Instance = null;
		ApplicationVO.Clear();
		Reset();
		if (start >= Start.Player)
		{
			ClearGameStatics();
			PlayerHost.Declare(Path.Combine(RepoRoot(), "Resources"));
			OwnDataFolder();
			server.Log = requests.Enqueue;
		}
		// The device holds the returning player's account (its login is not a new account's).
		if (start != Start.NewDevice)
			PlayerPrefs.SetString("naid", GameServer.NAID.ToString());
		server.Start(0);
		Environment.SetEnvironmentVariable(DefaultServerConnection.SERVER_SETTING, server.Url);
		if (start >= Start.Api)
			ApplicationVO.apiServer = server.Url + "api/";
		if (start == Start.Model)
		{
			ApplicationVO.sessionId = GameServer.SESSION_ID;
			ApplicationVO.capitalId = GameServer.CAPITAL_ID;
			StartModel();
		}
		if (start >= Start.Player)
		{
			Host.LoadScene("Loading", false);
			if (start == Start.NewDevice)
				Assert.True(Host.RunUntil(() => PlayerHost.TermsShown() != null, 900), "the new account's sign-in showed no terms of service");
			else {
				Assert.True(Host.RunUntil(PlayerHost.CityViewUp, 900), "the start did not reach the city view");
				CloseStartDialogs();
			}
		}
		if (heard.Length > 0)
			Listen(heard);
	}

	// A fresh process for the game: the statics the game clears itself when it starts again
	// (RefreshGameCommand).
	static void ClearGameStatics()
	{
		FTEFlowCommand.currentStateIndex = -1;
		ManifestProxy.manifestVO = null;
		PrivetorUtilities.DI18n.Clear();
		CityView.freshSaleEventCounter = 0;
		MapTile.sDispLevel = false;
		MapProxy.Instance = null;
		MessageProxy.Clear();
		ArenaProxy.Clear();
		BuffInfoProxy.Instance = null;
		LoadingDataProxy.alreadyLoaded = false;
		DefaultSocketConnection.autoTryConnect = true;
		CityProxy.ClearInstance();
		ItemProxy.Clear();
		DailyActivityProxy.Clear();
		ExpBackActivityProxy.Clear();
		SevenLoginRewardProxy.Clear();
		AllianceBaseProxy.Clear();
		WorldBossProxy.Clear();
		AllianceSignInProxy.Clear();
		CSVReader.ClearAvATables();
		HandleStartupGuidanceCommand.ClearExpandableStatus();
		ItemsManifestProxy.Clear();
		LinkGameProxy.Clear();
		GrottoProxy.Clear();
		SanctuaryProxy.Clear();
		RustProxy.Clear();
		DailySaleProxy.Clear();
		SoulProxy.Clear();
		TroopAdvDataTables.Clear();
		FivePointEventProxy.Clear();
		ScrollView.GlobalScrollable = true;
		SlotBuildComponent.GlobalMovable = true;
	}

	// The test class's own state (its proxies' statics, the host's folders), reset before the server
	// and the model start.
	protected virtual void Reset() { }

	public virtual void Dispose()
	{
		Host.RealTime = false;
		Environment.SetEnvironmentVariable(DefaultServerConnection.SERVER_SETTING, null);
		server.Stop();
		Host.Reset(start >= Start.Player);
		ApplicationFacade.Instance = null;
		ManifestProxy.manifestVO = null;
		TearDown();
		if (dataFolder == null) return;
		Host.DataFolder = null;
		try { Directory.Delete(dataFolder, true); } catch (IOException) { }
	}

	// The test class's own state, cleared once the facade is gone.
	protected virtual void TearDown() { }

	// The host's data folder (the mailbox database's) in a folder of the test's own.
	protected void OwnDataFolder()
	{
		dataFolder = Path.Combine(Path.GetTempPath(), GetType().Name + "-" + Guid.NewGuid().ToString("N"));
		Host.DataFolder = dataFolder;
	}

	// The loading scene's container, which the application proxy reads; inactive, so it doesn't
	// start the game.
	protected static void Loading()
	{
		GameObject loading = new GameObject("Loading");
		loading.SetActive(false);
		ApplicationFacade.Instance.LoadingContainer = loading.AddComponent<LoadingContainer>();
	}

	// The model as the program starts it, the loading scene's container there first.
	protected static void StartModel()
	{
		Loading();
		new InitializeModelCommand().Execute(new Notification("initializeModel"));
	}

	// The main scene's container, as MainEnter loads it.
	protected static MainContainer UseMain()
	{
		Host.RegisterPrefab("Prefabs/MainScene/MainResource", typeof(MainContainer));
		return (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MainScene/MainResource")) as GameObject).GetComponent<MainContainer>();
	}

	// Where the sign-in points the game socket, and who logs in on it: the stand-in's player.
	protected void SocketSignIn()
	{
		ApplicationVO.socketServer = "127.0.0.1";
		ApplicationVO.socketPort = server.SocketPort;
		ApplicationVO.realmId = GameServer.REALM_ID.ToString();
		ApplicationVO.playerId = GameServer.PLAYER_ID;
		ApplicationVO.loginToken = GameServer.LOGIN_TOKEN;
		ApplicationVO.mobileID = "device";
	}

	// The game socket, logged in, on the main container where the proxies look for it.
	protected GameSocket UseSocket()
	{
		SocketSignIn();
		MainContainer main = UseMain();
		main.socket = new GameObject("socket").AddComponent<GameSocket>();
		bool connected = false;
		main.socket.Connected += (sender, e) => connected = true;
		RunUntil(() => connected);
		return main.socket;
	}

	protected static ApplicationFacade Facade { get { return ApplicationFacade.Instance; } }
	protected static Mainchrome Chrome { get { return MainContainer.Instance.mainchrome; } }
	protected static DialogsProxy Dialogs { get { return Proxy<DialogsProxy>(DialogsProxy.NAME); } }

	// The dialog is open, its content made.
	protected static bool IsOpen(string id)
	{
		return Dialogs.IsDialogOpened(id);
	}

	// A button the player could press: shown, and enabled (its collider on).
	protected static void AssertPressable(GameObject button)
	{
		UIImageButton image = button.GetComponent<UIImageButton>();
		UIButton plain = button.GetComponent<UIButton>();
		Collider collider = button.GetComponent<Collider>();
		Assert.True(button.activeInHierarchy && (image == null || image.isEnabled) && (plain == null || plain.isEnabled)
			&& (collider == null || collider.enabled), button.name + " can't be pressed");
	}

	// The player presses a button (shown and enabled).
	static void PressButton(GameObject button)
	{
		AssertPressable(button);
		button.SendMessage("OnClick");
	}

	// The player presses the close button of the open dialog with this id.
	protected static void PressClose(string id)
	{
		foreach (BasicDialog dialog in UnityEngine.Object.FindObjectsOfType<BasicDialog>())
			if (dialog.ID == id && dialog.gameObject.activeInHierarchy)
				dialog.CloseButton.SendMessage("OnClick");
	}

	// The confirmation shown (the loading scene's or the main scene's).
	protected static LoadingSceneConfirmationDialog ShownConfirmation()
	{
		return UnityEngine.Object.FindObjectsOfType<LoadingSceneConfirmationDialog>().FirstOrDefault(d => d.vo != null && d.gameObject.activeInHierarchy);
	}

	// The player closes the open confirmation by its own close (its frame shows none), which
	// declines it.
	protected static void CloseConfirmation()
	{
		PressButton(ShownConfirmation().closeButton.gameObject);
		RunUntil(() => !IsOpen(ConfirmationMediator.DIALOG_ID));
	}

	// The player closes, each by its close button from the top one down, the pop-ups the start
	// opens (the day's rewards and sales), once they have all opened: the post-login's last step
	// asks for the activities.
	protected void CloseStartDialogs()
	{
		Assert.True(Host.RunUntil(() => Requested("GET api/activities 200"), 600), "the start did not ask for the activities");
		Host.Run(30);
		for (int i = 0; i < 10 && Dialogs.OpenedDialogIdentifiers.Count > 0; i++)
		{
			PressClose(Dialogs.CurrentOpenedDialogID);
			Host.Run(30);
		}
		Assert.Empty(Dialogs.OpenedDialogIdentifiers);
	}

	// The player picks a realm on the profile's realm tab.
	protected static void ChooseRealm(string id)
	{
		Chrome.SendMessage("OnPlayerInfo");
		RunUntil(() => IsOpen("playerInfo") && MainContainer.Instance.MouseEnabled);
		PressButton(UnityEngine.Object.FindObjectsOfType<PlayerInfoDialog>().Last(d => d.gameObject.activeInHierarchy).topTabPanel.Navigation.GetButtonAt(1).gameObject);
		Host.Run(5);
		RunUntil(() => UnityEngine.Object.FindObjectsOfType<RealmItem>().Any(r => r.Realm != null && r.Realm.ID == id));
		PressButton(UnityEngine.Object.FindObjectsOfType<RealmItem>().First(r => r.Realm != null && r.Realm.ID == id).gameObject);
	}

	// The profile's realm tab moves the player to realm 2, a new realm (every feature on), where the
	// game starts again; its start pop-ups closed.
	protected void MoveToNewRealm()
	{
		ChooseRealm("2");
		RunUntil(() => requests.Count(r => r == "GET api/activities 200") == 2 && PlayerHost.CityViewUp());
		CloseStartDialogs();
	}

	// The player taps the building (or empty slot) at a slot of the city view.
	protected static void TapSlot(int slot)
	{
		CityMeditor city = Facade.RetrieveMediator(CityMeditor.NAME) as CityMeditor;
		Host.Tap(city.GetCityView().GetSlot(slot));
	}

	// The player ends the latest march on the job bar at once, from its speed-up dialog (for a ruby).
	protected static void FinishTheMarch()
	{
		JobVO job = null;
		RunUntil(() => (job = Chrome.jobView.marchJobTabs.Keys.Where(j => CityProxy.GetInstance().City.GetJob(j.id) != null).OrderBy(j => j.id).LastOrDefault()) != null);
		// The job bar shows the march tab (expanded) when its button is pressed.
		if (!Chrome.jobView.marchTab.activeInHierarchy) PressButton(Chrome.jobView.btnMarch.gameObject);
		PressButton(Chrome.jobView.marchJobTabs[job].transform.FindChild("SpeedupButton").gameObject);
		RunUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<BasicDialog>(), d => d.ID == JobSpeedupDialogMediator.NAME && d.TransitionComplete));
		PressButton(Array.FindLast(UnityEngine.Object.FindObjectsOfType<JobSpeedupDialog>(), d => d.gameObject.activeInHierarchy).btnInstant.gameObject);
		RunUntil(() => CityProxy.GetInstance().City.GetJob(job.id) == null && !Array.Exists(UnityEngine.Object.FindObjectsOfType<BasicDialog>(), d => d.ID == JobSpeedupDialogMediator.NAME && d.gameObject.activeInHierarchy));
	}

	// The stand-in server has answered this request ("POST api/cities/1/buildings.json 200").
	protected bool Requested(string line)
	{
		return Array.IndexOf(requests.ToArray(), line) >= 0;
	}

	protected void Listen(params string[] names)
	{
		listener = new Listener(names);
		ApplicationFacade.Instance.RegisterMediator(listener);
	}

	protected static void RunUntil(Func<bool> done)
	{
		Assert.True(Host.RunUntil(done, 600), "no answer in time");
	}

	protected static T Proxy<T>(string name) where T : class
	{
		return ApplicationFacade.Instance.RetrieveProxy(name) as T;
	}

	public static string RepoRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.csproj")))
			dir = Path.GetDirectoryName(dir);
		return dir;
	}
}

// Hears the notifications a test waits for, as the game's screens hear them.
public class Listener : Mediator
{
	readonly string[] names;
	public readonly List<INotification> Heard = new List<INotification>();

	public Listener(params string[] names) : base("testListener")
	{
		this.names = names;
	}

	public override IList<string> ListNotificationInterests()
	{
		return new List<string>(names);
	}

	public override void HandleNotification(INotification notification)
	{
		Heard.Add(notification);
	}

	public bool HasHeard(string name)
	{
		return Heard.Exists(n => n.Name == name);
	}

	public INotification Last(string name)
	{
		return Heard.FindLast(n => n.Name == name);
	}
}
