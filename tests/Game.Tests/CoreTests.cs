using System;
using System.IO;
using PureMVC.Interfaces;
using StandInServer;
using UnityEngine;
using Xunit;

// The core part's jobs: each test runs the start as the Unity player has it (the "Loading" scene,
// then "Main" with the main resource) against the stand-in game server, to the city view with the
// main chrome, then works through the game's own chrome, notifications and dialog ids.
[Collection("Game")]
public class CoreTests : GameTest
{
	public CoreTests() : base(Start.Player)
	{
	}

	static bool CityViewUp()
	{
		return PlayerHost.CityViewUp();
	}

	// get_server -> login -> loading data -> "Main" -> StartupCommand -> the city view (the
	// constructor): the Loading scene is gone and the common gameplay init asked for the
	// post-login data.
	[Fact]
	public void TheStartReachesTheCityViewWithTheChrome()
	{
		Assert.Equal(GameServer.NAID, ApplicationVO.naid);
		Assert.Null(GameObject.Find("Loading"));
		Assert.True(Host.RunUntil(() => System.Array.IndexOf(requests.ToArray(), "GET api/player/post_login 200") >= 0, 300));
	}

	// Job #4: the chrome's map button shows the map (MapCommand -> MapMeditor) with the map's
	// first-visit guidance; its city button shows the city view again; each second's heart beat
	// adds the city's production to its resources.
	[Fact]
	public void TheChromeSwitchesBetweenCityAndMapAndTheHeartBeats()
	{
		Chrome.SwitchToMap();
		Assert.True(Host.RunUntil(() => MainContainer.Instance.sceneSwitch.CurrentViewType == SceneSwitch.ViewType.MAP
			&& (Facade.RetrieveMediator(MainchromeMediator.NAME) as MainchromeMediator).ViewStateValue == MainchromeMediator.ViewState.MAP, 300));
		Assert.True(Facade.HasMediator(MapMeditor.NAME));
		Assert.Equal("misc_showmapview", (Facade.RetrieveProxy("guidance") as GuidanceProxy).CurrentTaskID);
		Chrome.SwitchToCity();
		Assert.True(Host.RunUntil(CityViewUp, 300));
		long food = CityProxy.GetInstance().CityResources.resources["food"];
		Assert.True(Host.RunUntil(() => CityProxy.GetInstance().CityResources.resources["food"] > food, 90));
	}

	// Job #66: the chrome's settings button opens the settings dialog with its mediator.
	[Fact]
	public void TheChromeOpensTheSettingsDialog()
	{
		Chrome.OpenSettings();
		Assert.True(Host.RunUntil(() => (Facade.RetrieveProxy("dialogs") as DialogsProxy).IsDialogOpened("settingsDialog"), 120));
		Assert.NotNull(Facade.RetrieveMediator(SettingsDialogMediator.NAME));
	}

	// Job #2: signing in with another player's e-mail account switches the game to that player: it
	// starts again and comes back to the city view as them. A wrong password changes nothing.
	[Fact]
	public void AnEmailLoginSwitchesTheAccount()
	{
		ApplicationProxy app = Facade.RetrieveProxy("ApplicationProxy") as ApplicationProxy;
		app.LoginPrivetor(GameServer.ACCOUNT_EMAIL, "wrong");
		Host.Run(30);
		Assert.Equal(GameServer.NAID, ApplicationVO.naid);
		app.LoginPrivetor(GameServer.ACCOUNT_EMAIL, GameServer.ACCOUNT_PASSWORD);
		Assert.True(Host.RunUntil(() => MainContainer.Instance == null || !CityViewUp(), 120), "the game did not restart");
		Assert.True(Host.RunUntil(CityViewUp, 900), "no city view after the switch");
		Assert.Equal(GameServer.ACCOUNT_NAID.ToString(), GameSettings.GetNaID());
	}

	// Job #9: a building job shows as a bar of the job bar on the chrome; its speed-up button
	// (the button message the bar is given) finishes the short job with the free speed-up.
	[Fact]
	public void TheJobBarFinishesAShortBuildingJobForFree()
	{
		Assert.True(Host.RunUntil(() => ApplicationVO.free_speedup > 0, 300), "no free speed-up after the post-login");
		CityProxy.GetInstance().UpgradeBuilding(GameServer.CAPITAL_ID.ToString(), 3, "city");
		JobVO job = null;
		Assert.True(Host.RunUntil(() => (job = CityProxy.GetInstance().City.GetJob("building", false)) != null && Chrome.jobView.buildTabs.ContainsKey(job), 120));
		Chrome.jobView.buildTabs[job].transform.FindChild("SpeedupButton").SendMessage("OnClick");
		Assert.True(Host.RunUntil(() => CityProxy.GetInstance().City.GetJob("building", false) == null, 120));
		Assert.Contains("POST api/player_items/free_speedup 200", requests);
	}
}
