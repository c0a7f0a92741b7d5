using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using StandInServer;
using UnityEngine;
using Xunit;

// The dragon jobs against the stand-in game server: the keep's skills, the eggs and the island
// (the city's dragons shown and hidden), the training caves, the arena and the Basilica's souls,
// each through the proxy or command the game joins it with, and the rules they rest on.
[Collection("Game")]
public class DragonTests : GameTest
{
	readonly ApplicationFacade facade;

	public DragonTests() : base(Start.Api, "dragonbattleskillchange", ApplicationFacade.DRAGON_ARENA_LIST_RESPONSE, ApplicationFacade.DRAGON_ARENA_ENTER_RESPONSE)
	{
		facade = ApplicationFacade.Instance;
	}

	protected override void Reset()
	{
		CityProxy.instance = null;
		SoulProxy.Clear();
	}

	protected override void TearDown()
	{
		CityProxy.instance = null;
		SoulProxy.Clear();
	}

	// ---- dragon keep (#21) ----

	[Fact]
	public void KeepOpensTheDragonKeepDialogWithItsMediator()
	{
		facade.RegisterProxy(new GuidanceProxy());
		facade.RegisterProxy(new DialogsProxy());
		facade.RegisterProxy(new DragonKeepProxy());
		new InitializeDialogsCommand().Execute(new Notification("initializeDialogs"));
		DragonKeepProxy.Instance.OpenDragonKeepDialog("GreatDragon", 1);
		DialogsProxy dialogs = facade.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy;
		Assert.Equal("dragon_keep_dialogx", dialogs.CurrentOpenedDialogID);
		Assert.True(facade.HasMediator(DragonKeepDialogXMediator.NAME));
	}

	DragonSkillProxy SkillProxy()
	{
		facade.RegisterProxy(new PlayerProxy());
		DragonSkillProxy skills = new DragonSkillProxy();
		facade.RegisterProxy(skills);
		skills.SeedPostLoginSkillsLevel(new Dictionary<int, int[]> { { 1, new[] { 1, 0, 0, 0 } } });
		return skills;
	}

	[Fact]
	public void KeepSkillUpgradeRaisesTheSkillAndTellsTheKeep()
	{
		DragonSkillProxy skills = SkillProxy();
		listener.Heard.Clear();
		bool upgraded = false;
		skills.SkillUpgrade("GreatDragon", "1", () => upgraded = true, null);
		RunUntil(() => upgraded);
		Assert.Equal(2, skills.SkillsLevel[1][0]);
		Assert.Equal(2, server.DragonSkills[1][0]);
		Assert.True(listener.HasHeard("dragonbattleskillchange"));
	}

	[Fact]
	public void KeepUpgradeOfALockedSkillIsRefused()
	{
		DragonSkillProxy skills = SkillProxy();
		bool failed = false, upgraded = false;
		skills.SkillUpgrade("GreatDragon", "2", () => upgraded = true, () => failed = true);
		RunUntil(() => failed || upgraded);
		Assert.True(failed);
		Assert.Equal(0, skills.SkillsLevel[1][1]);
	}

	// ---- eggs (#22) and island (#23): the city's dragons ----

	// A city dragon's mediator as the city view registers it, without loading the dragon's model.
	class CityDragonMediator : DragonMediator
	{
		public CityDragonMediator(string type, Dragon dragon) : base(type, dragon) { }

		public override void OnRegister() { }
	}

	// The capital with a hatched great dragon and an unhatched water dragon, each with its mediator
	// and model object.
	Dictionary<string, Dragon> CityWithDragons()
	{
		facade.RegisterProxy(new PlayerProxy());
		facade.RegisterProxy(ItemProxy.getInstance());
		CityDetail city = JsonFx.Json.JsonReader.Deserialize<CityDetail>(
			"{\"id\":1,\"type\":\"Capital\",\"name\":\"Capital\",\"buildings\":[],\"jobs\":[],\"marches\":[],\"stationed_marches\":[],\"generals\":[],\"general_slot\":[],"
			+ "\"all_dragons\":[{\"type\":\"GreatDragon\",\"level\":2,\"is_in_city\":true,\"name\":\"Great Dragon\"},{\"type\":\"WaterDragon\",\"level\":1,\"is_in_city\":true,\"name\":\"Water Dragon\"}]}");
		facade.RegisterProxy(new GeneralProxy());
		facade.RegisterProxy(CityProxy.GetInstance());
		CityProxy.GetInstance().Seed(city);
		Dictionary<string, Dragon> dragons = new Dictionary<string, Dragon>();
		foreach (string type in new[] { "GreatDragon", "WaterDragon" })
		{
			dragons[type] = new GameObject(type).AddComponent<Dragon>();
			facade.RegisterMediator(new CityDragonMediator(type, dragons[type]));
		}
		return dragons;
	}

	[Fact]
	public void EggsShowDragonCommandHidesAndShowsTheCityDragons()
	{
		Dictionary<string, Dragon> dragons = CityWithDragons();
		facade.RegisterCommand("showdragoncommand", typeof(ShowDragonCommand));
		facade.SendNotification("showdragoncommand", "false");
		Assert.False(dragons["GreatDragon"].gameObject.activeSelf);
		Assert.False(dragons["WaterDragon"].gameObject.activeSelf);
		facade.SendNotification("showdragoncommand", "true");
		Assert.True(dragons["GreatDragon"].gameObject.activeSelf);
		Assert.True(dragons["WaterDragon"].gameObject.activeSelf);
		// Only a dragon above level 1 has hatched; the keep of the other shows its egg.
		facade.RegisterProxy(new DragonProxy());
		Assert.True(DragonProxy.Instance.IsHaveDragon("GreatDragon"));
		Assert.False(DragonProxy.Instance.IsHaveDragon("WaterDragon"));
	}

	[Fact]
	public void IslandQuitShowsEveryCityDragonAgain()
	{
		Dictionary<string, Dragon> dragons = CityWithDragons();
		facade.RegisterCommand("quitdragonislandCommand", typeof(QuitDragonIslandCommand));
		dragons["WaterDragon"].gameObject.SetActive(false);
		facade.SendNotification("quitdragonislandCommand");
		Assert.True(dragons["GreatDragon"].gameObject.activeSelf);
		Assert.True(dragons["WaterDragon"].gameObject.activeSelf);
	}

	// ---- training caves (#24) ----

	DragonQuestProxy QuestProxy()
	{
		DragonQuestProxy quest = new DragonQuestProxy();
		facade.RegisterProxy(quest);
		bool loaded = false;
		quest.Request(() => loaded = true);
		RunUntil(() => loaded);
		return quest;
	}

	[Fact]
	public void QuestInfoSeedsTheCaves()
	{
		DragonQuestProxy quest = QuestProxy();
		Assert.True(quest.IsReady());
		Assert.Equal(5, quest.dragon_caves_trainning.Count);
		Assert.Equal(DragonQuestCaveStatus.AVAILABLE, quest.GetCaveById(1).cave_status);
		Assert.True(quest.IsCaveLocked(2));
		Assert.Equal(2, quest.dragon_level[1]);
	}

	[Fact]
	public void QuestCaveUnlockNeedsItsLevelOrItsRubies()
	{
		DragonQuestProxy quest = QuestProxy();
		bool? levelCave = null, rubyCave = null;
		// Cave 4 needs player level 10 (the player has 5); cave 2 costs 50 of the 100 rubies.
		quest.UnlockCave(4, (result, success) => levelCave = success);
		RunUntil(() => levelCave.HasValue);
		quest.UnlockCave(2, (result, success) => rubyCave = success);
		RunUntil(() => rubyCave.HasValue);
		Assert.False(levelCave.Value);
		Assert.True(quest.IsCaveLocked(4));
		Assert.True(rubyCave.Value);
		Assert.False(quest.IsCaveLocked(2));
		Assert.Equal(50, server.City.Rubies);
	}

	// ---- arena (#25) ----

	DragonArenaProxy ArenaProxy()
	{
		facade.RegisterProxy(new PlayerProxy());
		facade.RegisterProxy(new GuidanceProxy());
		DragonArenaProxy arena = new DragonArenaProxy();
		facade.RegisterProxy(arena);
		return arena;
	}

	[Fact]
	public void ArenaListThenEnterGivesTheOpponents()
	{
		DragonArenaProxy arena = ArenaProxy();
		((Dictionary<string, int>)server.DragonArenaEnemies[2]["dragon_level"])["1"] = 9;
		arena.RequestArenaList("building");
		RunUntil(() => listener.HasHeard(ApplicationFacade.DRAGON_ARENA_LIST_RESPONSE));
		Assert.Single(arena.ArenaBaseInfos);
		Assert.True(arena.NeedDragonArenaFTE());

		arena.RequestEnterArena(1);
		RunUntil(() => listener.HasHeard(ApplicationFacade.DRAGON_ARENA_ENTER_RESPONSE));
		Assert.Equal(1, arena.CurrentArenaInfo.baseInfo.id);
		Assert.Equal(200, arena.CurrentArenaInfo.power);
		Assert.Equal(new[] { 1, 0, 0, 0, 0, 0 }, arena.CurrentArenaInfo.arrange);
		// The opponents' dragons below level 8 are shown at level 8; higher levels stay.
		DragonArenaProxy.DragonArenaEnterResponseVO.DragonArenaEnterInfo info = null;
		foreach (INotification n in listener.Heard)
			if (n.Name == ApplicationFacade.DRAGON_ARENA_ENTER_RESPONSE) info = n.Body as DragonArenaProxy.DragonArenaEnterResponseVO.DragonArenaEnterInfo;
		Assert.Equal(3, info.enemies.Length);
		Assert.Equal(8, info.enemies[0].dragon_level["1"]);
		Assert.Equal(8, info.enemies[2].dragon_level["4"]);
		Assert.Equal(9, info.enemies[2].dragon_level["1"]);
	}

	[Fact]
	public void ArenaEndingWithinTwentySecondsIsLeftOut()
	{
		DragonArenaProxy arena = ArenaProxy();
		server.DragonArena["end_at"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 10;
		arena.RequestArenaList("building");
		RunUntil(() => listener.HasHeard(ApplicationFacade.DRAGON_ARENA_LIST_RESPONSE));
		Assert.Empty(arena.ArenaBaseInfos);
		Assert.Null(arena.GetArenaBaseInfo(1));
	}

	// ---- souls (#27) ----

	SoulProxy LoggedInSouls()
	{
		facade.RegisterProxy(new RustProxy());
		SoulProxy souls = new SoulProxy();
		facade.RegisterProxy(souls);
		facade.RegisterCommand("command_redpoint_soul", typeof(SoulRedPointCommand));
		UseSocket();
		bool loaded = false;
		souls.RequireSoulInfo(reply => loaded = true, null);
		RunUntil(() => loaded);
		return souls;
	}

	[Fact]
	public void SoulInfoFillsTheSlotsTheStoreAndTheUpgradeHint()
	{
		SoulProxy souls = LoggedInSouls();
		uint speedOne = SoulProxy.CreateSoul(1, 1), attackOne = SoulProxy.CreateSoul(0, 1), attackTwo = SoulProxy.CreateSoul(0, 2);
		Assert.Equal(10u, souls.SoulPieceQuantity);
		Assert.Equal(attackOne, souls.GetSoul(0));
		Assert.True(souls.IsSlotEmpty(1));
		Assert.Equal(2, souls.WareSoulList[attackOne]);
		Assert.Equal(1, souls.WareSoulList[speedOne]);
		// Two more of its level in the store make the slot's soul upgradable: its next level is
		// hinted with what it takes.
		Assert.True(souls.IsEnableAutoUpgrade(attackTwo));
		Assert.Equal(2, souls.SlotUpgradeRequirementList[attackTwo][attackOne]);
	}

	[Fact]
	public void SoulAutoUpgradeRaisesTheSlotAndSpendsTheStore()
	{
		SoulProxy souls = LoggedInSouls();
		object slot = null;
		souls.AutoUpdateSoul(0, reply => slot = reply);
		RunUntil(() => slot != null);
		Assert.Equal(0, (int)slot);
		Assert.Equal(SoulProxy.CreateSoul(0, 2), souls.GetSoul(0));
		Assert.False(souls.WareSoulList.ContainsKey(SoulProxy.CreateSoul(0, 1)));
		// Nothing left in the store to raise it again.
		Assert.False(souls.IsEnableAutoUpgrade(SoulProxy.CreateSoul(0, 3)));
	}
}
