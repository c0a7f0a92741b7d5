using System;
using System.Collections.Generic;
using PureMVC.Patterns;
using StandInServer;
using UnityEngine;
using Xunit;

// The city's jobs against the stand-in game server (CityRoutes): each test starts the model as the
// program does (InitializeModelCommand), loads the capital through CityProxy and works through the
// game's own proxies and mediators. The server's capital: Fortress, Home, Garrison (level 2),
// ScienceCenter, Hospital (40 wounded Conscripts), Wall, MusterPoint (a march out), Altar (20
// Conscripts to bring back, 50 blue stones), OfficerQuarter and a field Farm; 10000 of each resource, 100 Conscripts.
[Collection("Game")]
public class CityTests : GameTest
{
	const int GARRISON_SLOT = 3;
	const int SCIENCE_CENTER_SLOT = 4;
	const int EMPTY_SLOT = 20;

	public CityTests() : base(Start.Model, "JOB_ADDED", "JOB_COMPLETED", "CITY_UPDATED", "showConfirmation", Constants.OpenRetryDialog)
	{
		ManifestProxy.manifestVO = Manifest();
		bool loaded = false;
		CityProxy.GetInstance().load(GameServer.CAPITAL_ID, city => loaded = true);
		RunUntil(() => loaded);
		listener.Heard.Clear();
	}

	protected override void Reset()
	{
		CityProxy.ClearInstance();
		RustProxy.Clear();
	}

	// The troops of the capital, all the manifest these jobs read.
	static ManifestVO Manifest()
	{
		TroopManifestVO conscript = new TroopManifestVO(new privetor.UnitVO { type = "Conscript" }, null);
		ManifestVO manifest = new ManifestVO();
		manifest.city_troops = new Dictionary<string, TroopManifestVO> { { "Conscript", conscript } };
		manifest.city_troops_list = new Dictionary<string, List<TroopManifestVO>> { { "capital", new List<TroopManifestVO> { conscript } } };
		return manifest;
	}

	static CityDetail City
	{
		get { return CityProxy.GetInstance().City; }
	}

	void Upgrade(int slot, string location)
	{
		bool done = false;
		CityProxy.GetInstance().UpgradeBuilding(GameServer.CAPITAL_ID.ToString(), slot, location, (id, s) => done = true);
		RunUntil(() => done);
	}

	// A new building reloads the city after it; both are waited for.
	void Build(string type, int slot)
	{
		bool done = false;
		CityProxy.GetInstance().CreateBuilding(GameServer.CAPITAL_ID.ToString(), type, slot, "city", (id, t, s) => done = true);
		RunUntil(() => done);
		listener.Heard.Clear();
		RunUntil(() => listener.HasHeard("CITY_UPDATED"));
	}

	// Jobs 5, 10, 11, 13, 15, 16 and 17 open from a tap on their building (the wall once the
	// post-login data is in, as it always is in the city).
	[Theory]
	[InlineData("Home", "buildingDetails", BuildingDetailsMediator.NAME)]
	[InlineData("ScienceCenter", "researchDialog", ResearchDialogMediator.NAME)]
	[InlineData("Garrison", "troopDialog", TroopDialogMediator.NAME)]
	[InlineData("Hospital", "hospitalDialog", HospitalDialogMediator.NAME)]
	[InlineData("Wall", "wallDialog", WallDialogMediator.NAME)]
	[InlineData("Fortress", "fortressDlg", FortressDialogMediator.NAME)]
	[InlineData("MusterPoint", "musterPointDialog", MusterPointMediator.NAME)]
	public void TappingABuildingOpensItsDialogWithItsMediators(string type, string dialogId, string mediatorName)
	{
		ApplicationVO.postLoginData = new PostLoginData();
		new InitializeDialogsCommand().Execute(new Notification("initializeDialogs"));
		BuildingVO building = City.GetBuildingByType(type);
		new CityMeditor(null).OnClickBuilding(building);
		DialogsProxy dialogs = Proxy<DialogsProxy>(DialogsProxy.NAME);
		Assert.Equal(dialogId, dialogs.CurrentOpenedDialogID);
		Assert.Same(building, dialogs.OpenedDialogsRequests.Find(r => r.DialogSettings.ID == dialogId).Data);
		Assert.True(ApplicationFacade.Instance.HasMediator(mediatorName));
	}

	// Jobs 6 and 7: an empty slot in the city, or in the fields (view slots from 100), lists the
	// buildings to put there.
	[Theory]
	[InlineData(EMPTY_SLOT, EMPTY_SLOT, "city")]
	[InlineData(103, 3, "field")]
	public void TappingAnEmptySlotListsTheBuildingsForIt(int viewSlot, int slot, string location)
	{
		new InitializeDialogsCommand().Execute(new Notification("initializeDialogs"));
		new CityMeditor(null).OnClickEmptySlot(viewSlot);
		DialogsProxy dialogs = Proxy<DialogsProxy>(DialogsProxy.NAME);
		Assert.Equal("buildingsList", dialogs.CurrentOpenedDialogID);
		BuildingVO building = ((BuildingsList.Parameters)dialogs.OpenedDialogsRequests[0].Data).Slot;
		Assert.Equal(slot, building.slot);
		Assert.Equal(location, building.location);
		Assert.True(ApplicationFacade.Instance.HasMediator(BuildingsListMediator.NAME));
	}

	// Job 8: the resource bar on the chrome opens the city's status.
	[Fact]
	public void TheResourceBarOpensTheCityStatus()
	{
		new InitializeDialogsCommand().Execute(new Notification("initializeDialogs"));
		new MainchromeMediator(null).OpenResourceDetail(null, EventArgs.Empty);
		Assert.Equal("cityStatusDialog", Proxy<DialogsProxy>(DialogsProxy.NAME).CurrentOpenedDialogID);
		Assert.True(ApplicationFacade.Instance.HasMediator(CityStatusDialogMediator.NAME));
	}

	// Job 5: a building goes up a level over time, for its cost.
	[Fact]
	public void UpgradingABuildingQueuesItsJobAndTakesItsCost()
	{
		Upgrade(GARRISON_SLOT, "city");
		JobVO job = City.GetJob("building");
		Assert.Equal(GARRISON_SLOT, job.slot);
		Assert.Equal(3, job.level);
		Assert.Equal(10000 - 3 * GameServer.LEVEL_COST, City.resources["food"]);
		Assert.True(listener.HasHeard("JOB_ADDED"));
	}

	[Fact]
	public void CancellingABuildingJobGivesItsCostBack()
	{
		Upgrade(GARRISON_SLOT, "city");
		bool cancelled = false;
		CityProxy.GetInstance().CancelJob(City.GetJob("building").id, () => cancelled = true);
		RunUntil(() => cancelled);
		Assert.Null(City.GetJob("building", false));
		Assert.Equal(10000, City.resources["food"]);
		Assert.Equal(2, City.GetBuilding(GARRISON_SLOT, "city").level);
	}

	// A refused request (here a second building job while the one queue is busy) is asked again a
	// few times, then the player gets the server's reason in the retry dialog; nothing is queued.
	[Fact]
	public void ASecondBuildingJobIsRefusedWhileTheQueueIsBusy()
	{
		Upgrade(GARRISON_SLOT, "city");
		CityProxy.GetInstance().UpgradeBuilding(GameServer.CAPITAL_ID.ToString(), SCIENCE_CENTER_SLOT, "city");
		RunUntil(() => listener.HasHeard(Constants.OpenRetryDialog) || listener.HasHeard("showConfirmation"));
		ConfirmationVO retry = (ConfirmationVO)listener.Heard.Find(n => n.Body is ConfirmationVO).Body;
		Assert.Equal("building queue is full", retry.description);
		Assert.Single(City.GetJobs("building"));
		Assert.Equal(1, City.GetBuilding(SCIENCE_CENTER_SLOT, "city").level);
	}

	// Job 6: a building put in an empty slot stands at level 0 while its job takes it to level 1.
	[Fact]
	public void BuildingInAnEmptySlotAddsItAtLevelZeroWithItsJob()
	{
		Build("Farm", EMPTY_SLOT);
		BuildingVO building = City.GetBuilding(EMPTY_SLOT, "city");
		Assert.Equal("Farm", building.type);
		Assert.Equal(0, building.level);
		Assert.Equal(1, City.GetJob("building").level);
	}

	// Job 7: when a field building's job is due the building takes its new level.
	[Fact]
	public void AFieldBuildingTakesItsLevelWhenItsJobIsDue()
	{
		Upgrade(0, "field");
		JobVO job = City.GetJob("building");
		CityProxy.GetInstance().UpdateJob(job.run_at + 1);
		Assert.Equal(2, City.GetBuilding(0, "field").level);
		Assert.Null(City.GetJob("building", false));
		Assert.Contains(listener.Heard, n => n.Name == "JOB_COMPLETED" && n.Body == job);
	}

	// Job 8: each heart beat adds a second's worth of every resource (3600 an hour: one).
	[Fact]
	public void ResourcesGrowBySecondsWorthOfTheirRateEachBeat()
	{
		Dictionary<string, long> before = new Dictionary<string, long>(City.resources);
		City.IncrementResources();
		foreach (string resource in new[] { "gold", "food", "wood", "stone", "ore" }) {
			Assert.Equal(before[resource] + 1, City.resources[resource]);
		}
	}

	// Job 9: a short job is finished with the free speed-up.
	[Fact]
	public void AFreeSpeedUpFinishesAShortJob()
	{
		Build("Farm", EMPTY_SLOT);
		bool done = false;
		PlayerProxy.Instance.FreeSpeedUp(City.GetJob("building"), () => done = true);
		RunUntil(() => done);
		Assert.Null(City.GetJob("building", false));
		Assert.Equal(1, City.GetBuilding(EMPTY_SLOT, "city").level);
	}

	// Job 10: a research starts as the research job of its next level.
	[Fact]
	public void StartingAResearchQueuesItsJob()
	{
		CityProxy.GetInstance().BeginResearch(new ResearchManifestVO(new privetor.ResearchVO { type = "Agriculture" }));
		RunUntil(() => listener.HasHeard("JOB_ADDED"));
		JobVO job = City.GetJob("research");
		Assert.Equal("Agriculture", job.research_type);
		Assert.Equal(1, job.level);
	}

	// Job 11: troops are trained in a units job, for their food.
	[Fact]
	public void TrainingTroopsQueuesTheirJob()
	{
		bool done = false;
		CityProxy.GetInstance().RequestTrainJob(GameServer.CAPITAL_ID, 5, ManifestProxy.manifestVO.GetTroopManifestVO("Conscript"), response => done = true);
		RunUntil(() => done);
		JobVO job = City.GetJob(CityProxy.WHERE_TRAIN_UNITS);
		Assert.Equal("Conscript", job.unit_type);
		Assert.Equal(5, job.quantity);
		Assert.Equal(10000 - 5 * GameServer.TROOP_FOOD, City.resources["food"]);
	}

	// Job 12: a free troop upgrade raises the troop's level in the city.
	[Fact]
	public void AFreeTroopUpgradeRaisesTheTroopsLevel()
	{
		TroopUpgradeProxy.TroopUpgradeResult result = null;
		Proxy<TroopUpgradeProxy>(TroopUpgradeProxy.NAME).FreeUpgrade("Conscript", string.Empty, 1, r => result = r, () => { });
		RunUntil(() => result != null);
		Assert.True(result.response.success);
		Assert.Equal(1, City.unit_levels["Conscript"]);
	}

	// Job 13: recovering wounded moves them into a recovery job, which the hospital shows as a row.
	[Fact]
	public void RecoveringWoundedShowsTheirJobInTheHospital()
	{
		HospitalProxy hospital = Proxy<HospitalProxy>(HospitalProxy.NAME);
		bool done = false;
		hospital.RecoverTroops("Conscript", 10, () => done = true);
		RunUntil(() => done);
		HospitalVO data = hospital.HospitalData;
		HospitalVO.HospitalTroopVO row = Assert.Single(data.Troops);
		Assert.Equal(City.GetJob("recover_units", false).id, row.jobId);
		Assert.Equal(30, row.NumAvailable);
		Assert.Equal(30, data.NumAvailableTroops);
		Assert.True(hospital.HasTroopsRecovering);
	}

	// Dismissing all the wounded of the only type leaves the hospital empty: a type with none left
	// and no job gets no row.
	[Fact]
	public void AHospitalWithNoWoundedHasNoRows()
	{
		HospitalProxy hospital = Proxy<HospitalProxy>(HospitalProxy.NAME);
		bool done = false;
		hospital.DismissTroops("Conscript", 40, () => done = true);
		RunUntil(() => done);
		Assert.Empty(hospital.HospitalData.Troops);
		Assert.False(hospital.HasAvailableTroops);
	}

	// Job 14: the altar's base info lists the troops it can bring back; reviving some takes them
	// off the list into a revive job.
	[Fact]
	public void TheAltarListsTheTroopsItCanBringBackAndRevivesThem()
	{
		UseSocket();
		bool answered = false;
		SanctuaryProxy.Instance.RequireBaseInfo(false, true, reply => answered = true, null);
		RunUntil(() => answered);
		comm.TroopQty troop = Assert.Single(SanctuaryProxy.Instance.TestCurTroopsList);
		Assert.Equal("Conscript", troop.troop);
		Assert.Equal(20, troop.qty);
		answered = false;
		SanctuaryProxy.Instance.ReviveTroop("Conscript", 5, reply => answered = true);
		RunUntil(() => answered);
		Assert.Equal(15, SanctuaryProxy.Instance.GetTroopQty("Conscript"));
		Assert.Equal(5, Assert.Single(RustProxy.Instance.GetRunningJobByType(job.JobType.JOB_TYPE_REVIVE)).revive_job.job_troop.qty);
	}

	// The altar opens only from the player level it asks: below it the tap shows why instead.
	[Fact]
	public void TappingTheAltarBelowItsLevelShowsTheLevelItNeeds()
	{
		ApplicationFacade.Instance.RegisterProxy(new WorldBossProxy());
		new InitializeDialogsCommand().Execute(new Notification("initializeDialogs"));
		new CityMeditor(null).OnClickBuilding(City.GetBuildingByType("Altar"));
		Assert.True(listener.HasHeard("showConfirmation"));
		Assert.False(Proxy<DialogsProxy>(DialogsProxy.NAME).HasOpenedDialog);
	}

	// Job 15: the wall's mode goes to the server over the socket and the city takes it.
	[Fact]
	public void ChangingTheWallModeSetsTheCitysDefenseMode()
	{
		UseSocket();
		object mode = null;
		CityProxy.GetInstance().ToggleCityDefenseType(GameServer.CAPITAL_ID.ToString(), WallDefensePanelMediator.SET_EVADE, answer => mode = answer);
		RunUntil(() => mode != null);
		Assert.Equal(0, mode);
		Assert.Equal(0, City.defense_mode);
		Assert.Equal(0, server.City.DefenseMode);
	}

	// Job 16: an owned wild is let go and the city is reloaded.
	[Fact]
	public void AbandoningAWildLetsItGo()
	{
		bool done = false;
		CityProxy.GetInstance().AbandonTerrain(new MapTerrainVO(101, 102, "Grassland"), () => done = true);
		RunUntil(() => done);
		Assert.Empty(server.City.Wilds);
		Assert.True(listener.HasHeard("CITY_UPDATED"));
	}

	// Job 17: a recalled march turns home, a march job of its own.
	[Fact]
	public void RecallingAMarchQueuesItsWayHome()
	{
		March march = City.marches[0];
		CityProxy.GetInstance().RecallMarch(march);
		RunUntil(() => listener.HasHeard("JOB_ADDED"));
		JobVO job = Assert.Single(City.GetJobs("march"));
		Assert.Equal(march.id, job.march_id);
		Assert.Equal("returning", City.marches[0].status);
	}
}
