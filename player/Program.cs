// The stand-in Unity player (not Unity): it does the host's part and no more. It knows which root
// behaviour each scene holds and which components the main resource prefab carries (and which of
// its parts wait hidden), starts the stand-in game server on 127.0.0.1 (unless the setting
// GAME_SERVER names a server), loads the "Loading" scene and runs frames until the city view is up
// with the main chrome. Debug.Log writes what the game logs to the console.
using System;
using System.IO;
using StandInServer;
using UnityEngine;

static class Program
{
	const int MaxFrames = 3000;

	static int Main()
	{
		Host.ResourcesFolder = Path.Combine(RepoRoot(), "Resources");
		Host.RealTime = true;
		// The player's own saved data (PlayerPrefs, the message database), kept between runs.
		Host.DataFolder = Path.Combine(AppContext.BaseDirectory, "data");
		Host.RegisterScene("Loading", typeof(LoadingContainer));
		Host.RegisterScene("Main", typeof(MainEnter));
		Host.RegisterPrefab("Prefabs/MainScene/MainResource", typeof(MainResource), typeof(MainContainer));
		// The dragon keep's chrome waits hidden until MainContainer.LoadDragonKeepChrome shows it.
		Host.StartInactive(typeof(MainContainer), "dragonKeepChrome");
		Host.RegisterPrefab("Scenes/NCity/CityView", typeof(CityView));
		// The contents of the dialogs that open after the login (the seven-day sign-in reward and
		// the blue light sale).
		foreach (Type content in new[] { typeof(SevenLoginRewardDialog), typeof(BlueLightDialog) })
			Host.RegisterPrefab("Prefabs/Dialogs/DialogContents/" + content.Name, content);

		GameServer server = null;
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(DefaultServerConnection.SERVER_SETTING))) {
			server = new GameServer();
			server.Log = line => Console.WriteLine("[server] " + line);
			server.Start(0);
			Environment.SetEnvironmentVariable(DefaultServerConnection.SERVER_SETTING, server.Url);
		}
		Console.WriteLine("player: game server " + Environment.GetEnvironmentVariable(DefaultServerConnection.SERVER_SETTING));

		Host.LoadScene("Loading", false);
		bool up = Host.RunUntil(CityViewUp, MaxFrames);
		// One more second, for the answers to the start's last requests.
		if (up) Host.Run(30);
		Console.WriteLine(up ? "player: the city view is up with the main chrome (frame " + Host.FrameCount + ")"
			: "player: no city view after " + MaxFrames + " frames");
		if (server != null) server.Stop();
		return up ? 0 : 1;
	}

	// The Loading scene is gone, the city view shows, and the main chrome and the scene switch
	// stand on it.
	static bool CityViewUp()
	{
		MainContainer main = MainContainer.Instance;
		ApplicationFacade facade = ApplicationFacade.Instance;
		MainchromeMediator chrome = facade.RetrieveMediator(MainchromeMediator.NAME) as MainchromeMediator;
		CityMeditor city = facade.RetrieveMediator(CityMeditor.NAME) as CityMeditor;
		return main != null && facade.LoadingContainer == null && chrome != null && city != null
			&& city.GetCityView() != null && city.GetCityView().gameObject.activeInHierarchy
			&& chrome.ViewStateValue == MainchromeMediator.ViewState.CITY
			&& main.sceneSwitch.CurrentViewType == SceneSwitch.ViewType.CITY;
	}

	// The folder holding Game.csproj, above the program's own.
	static string RepoRoot()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			if (File.Exists(Path.Combine(dir.FullName, "Game.csproj"))) return dir.FullName;
		return Directory.GetCurrentDirectory();
	}
}
