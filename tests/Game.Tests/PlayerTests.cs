using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Issue 13 (the player's part) against the stand-in game server: the generals that come with the
/// city and their slots, the gacha, quest claims (online and, during the first-time tutorial,
/// offline), the PvE campaign's attack state, level-up claims, the tutorial's storyboards and BI
/// steps, the beginner protection offer, and the realm list and the move to another realm.
/// </summary>
[Collection("Game")]
public class PlayerTests : GameTest
{
	public PlayerTests() : base(Start.Api)
	{
		Loading();
	}

	protected override void Reset()
	{
		Host.ResourcesFolder = Path.Combine(RepoRoot(), "Resources");
		ManifestProxy.manifestVO = null;
		FTEFlowCommand.currentStateIndex = -1;
	}

	public override void Dispose()
	{
		// Off again, as at the tutorial's end.
		DServerConnection.instance.OfflineMode = SocketConnection.OfflineMode = false;
		base.Dispose();
		FTEFlowCommand.currentStateIndex = -1;
	}

	// The proxies as the start registers them, then the sign-in seeds the session, the player and
	// the capital (with its generals).
	ApplicationFacade SignIn(params string[] listenFor)
	{
		ApplicationFacade facade = ApplicationFacade.Instance;
		facade.RegisterCommand("initializeModel", typeof(InitializeModelCommand));
		facade.SendNotification("initializeModel");
		Listen(listenFor);
		SignInVO signIn = null;
		DServerConnection.instance.Post<SignInVO>("login", new Dictionary<string, string>(), vo => signIn = vo);
		RunUntil(() => signIn != null);
		(facade.RetrieveProxy(ApplicationProxy.NAME) as ApplicationProxy).SeedApplicationVOFromSignInVO(signIn);
		return facade;
	}

	// The recommended quests of the stand-in's manifest, each rewarding some gold (and no items).
	static void QuestManifest()
	{
		List<QuestVO> quests = new List<QuestVO>();
		foreach (string name in GameServer.QUESTS)
		{
			quests.Add(new QuestVO { name = name, reward = new Dictionary<string, int> { { "gold", 100 } } });
		}
		ManifestProxy.manifestVO = new ManifestVO
		{
			quests = new Dictionary<string, IList<QuestVO>> { { "building", quests } },
			recommended_quests = GameServer.QUESTS,
		};
		ItemsManifestProxy.itemsManifestVO.protoItemsByName = new Dictionary<string, ItemManifestVO>();
	}

	static QuestVO Quest(string name)
	{
		return ManifestProxy.manifestVO.AllQuests[name];
	}

	[Fact]
	public void TheCitysGeneralAssignsToASlot()
	{
		SignIn();
		GeneralProxy generals = GeneralProxy.Instance;
		Assert.Equal(new[] { GameServer.FIRST_GENERAL }, generals.generals.Keys);
		Assert.Null(generals.slots[0]);

		bool assigned = false;
		generals.AssignGeneral(0, GameServer.FIRST_GENERAL, ok => assigned = ok);
		RunUntil(() => assigned);

		Assert.Equal(GameServer.FIRST_GENERAL, generals.slots[0].id);
		Assert.True(generals.slots[0].is_assigned);
		Assert.Equal(GameServer.FIRST_GENERAL, PlayerProxy.Instance.PlayerVO.assigned_generals[0]);
	}

	[Fact]
	public void EnhancingAGeneralConsumesItsFeeders()
	{
		SignIn();
		GeneralProxy generals = GeneralProxy.Instance;
		bool drawn = false;
		generals.Gacha(GameServer.GACHA_FREE, response => drawn = true);
		RunUntil(() => drawn);
		int feeder = generals.generals.Keys.Max();

		int upgraded = 0;
		generals.UpgradeGeneral(GameServer.FIRST_GENERAL, new[] { feeder }, 0, id => upgraded = id);
		RunUntil(() => upgraded != 0);

		Assert.Equal(GameServer.FIRST_GENERAL, upgraded);
		Assert.False(generals.generals.ContainsKey(feeder));
		Assert.Equal(100, generals.GetGeneralById(GameServer.FIRST_GENERAL).xp);
	}

	[Fact]
	public void TheGachaListIsTypedAndAFreeDrawAddsAGeneral()
	{
		SignIn("show_gacha_free_times");
		GeneralProxy generals = GeneralProxy.Instance;
		GeneralProxy.GachaListVO list = null;
		generals.RequestGachaList(l => list = l);
		RunUntil(() => list != null);

		Assert.Equal(GachaVO.GachaEventType.Free, list.free_event.event_type);
		Assert.Equal(GachaVO.GachaEventType.Time_1, list.time_1_event.event_type);
		Assert.Equal(GachaVO.GachaEventType.Time_10, list.time_10_event.event_type);
		Assert.Equal(1, generals.free_times);

		GeneralProxy.GachaResponse drawn = null;
		generals.Gacha(list.free_event.id, response => drawn = response);
		RunUntil(() => drawn != null);

		Assert.Single(drawn.generals);
		Assert.True(generals.generals.ContainsKey(drawn.generals[0].id));
		Assert.Equal(2, generals.generals.Count);
		Assert.Equal(0, generals.free_times);
		Assert.True(listener.HasHeard("show_gacha_free_times"));
	}

	[Fact]
	public void ADrawThePlayerCannotPayForAddsNoGeneral()
	{
		SignIn();
		int answered = 0;
		HttpHandler gacha = server.Routes["api/cities/" + GameServer.CAPITAL_ID + "/generals/gacha"];
		server.Routes["api/cities/" + GameServer.CAPITAL_ID + "/generals/gacha"] = request => { Reply reply = gacha(request); answered = reply.Status; return reply; };

		bool drawn = false;
		GeneralProxy.Instance.Gacha(GameServer.GACHA_TIME_10, response => drawn = true);
		RunUntil(() => answered != 0);
		Host.Run(10);

		Assert.Equal(422, answered);
		Assert.False(drawn);
		Assert.Single(GeneralProxy.Instance.generals);
	}

	[Fact]
	public void ClaimingACompletedQuestMarksItClaimed()
	{
		QuestManifest();
		SignIn("questClaimed");
		PlayerProxy player = PlayerProxy.Instance;
		player.SeedPlayerQuests(ApplicationVO.player_quests_on_login);
		Assert.Equal(new[] { "home_build_2" }, player.PlayerVO.completed_quests);

		player.ClaimQuest(Quest("home_build_2"));
		RunUntil(() => listener.HasHeard("questClaimed"));

		Assert.Equal(new[] { "home_build_2" }, player.PlayerVO.claimed_quests);
		Assert.Contains("home_build_2", server.ClaimedQuests);
	}

	[Fact]
	public void AQuestNotCompletedCannotBeClaimed()
	{
		QuestManifest();
		SignIn("questClaimed");
		PlayerProxy player = PlayerProxy.Instance;
		player.SeedPlayerQuests(ApplicationVO.player_quests_on_login);

		player.ClaimQuest(Quest("mine_build_1"));
		Host.Run(30);

		Assert.False(listener.HasHeard("questClaimed"));
		Assert.Empty(player.PlayerVO.claimed_quests);
		Assert.Empty(server.ClaimedQuests);
	}

	[Fact]
	public void DuringTheTutorialAQuestClaimIsAnsweredOffline()
	{
		QuestManifest();
		ApplicationFacade facade = SignIn("questClaimed");
		PlayerProxy player = PlayerProxy.Instance;
		player.SeedPlayerQuests(ApplicationVO.player_quests_on_login);
		ApplicationVO.fte_complete = false;
		facade.RegisterCommand("initializeFTEOffline", typeof(InitializeFTEOfflineConnection));
		facade.SendNotification("initializeFTEOffline");

		player.ClaimQuest(Quest("home_build_2"));
		RunUntil(() => listener.HasHeard("questClaimed"));

		Assert.Contains("home_build_2", player.PlayerVO.claimed_quests);
		Assert.Empty(server.ClaimedQuests);
	}

	[Fact]
	public void ACampaignAttackLastsUntilThePlayersStageMovesOn()
	{
		SignIn();
		CampaignProxy campaign = ApplicationFacade.Instance.RetrieveProxy("CampaignProxy") as CampaignProxy;
		Assert.Equal(CampaignProxy.kCampaignStatus.NONE, campaign.CurCampaignStatus);

		campaign.Attack(1);
		Assert.Equal(CampaignProxy.kCampaignStatus.ATTACKING, campaign.CurCampaignStatus);

		PlayerProxy.Instance.PlayerVO.current_npc_instance_id++;
		Assert.Equal(CampaignProxy.kCampaignStatus.NONE, campaign.CurCampaignStatus);
	}

	[Fact]
	public void ClaimingTheLastLevelUpEmptiesTheWaitingList()
	{
		server.LevelsToClaim.Add(6);
		SignIn();
		PlayerVO player = PlayerProxy.Instance.PlayerVO;
		Assert.Equal(6, player.levelup_message[0].level);
		Assert.Equal(6000, player.levelup_message[0].current["rewards"]["resources"]["food"]);

		PlayerProxy.Instance.LevelClaim(6);
		RunUntil(() => PlayerProxy.Instance.PlayerVO.levelup_message.Length == 0);

		Assert.Empty(server.LevelsToClaim);
		Assert.Contains(GameServer.FIRST_GENERAL, GeneralProxy.Instance.generals.Keys);
	}

	[Fact]
	public void TheTutorialShowsItsStoryboardsAndSavesEachStep()
	{
		List<string> steps = new List<string>();
		HttpHandler log = server.Routes["api/log"];
		server.Routes["api/log"] = request => { lock (steps) steps.Add(request.Param("log[type]") + ":" + request.Param("log[step-id]")); return log(request); };
		ApplicationVO.fte_complete = false;

		ApplicationFacade facade = ApplicationFacade.Instance;
		facade.RegisterCommand("initializeModel", typeof(InitializeModelCommand));
		facade.SendNotification("initializeModel");
		MainContainer main = UseMain();
		facade.RegisterCommand("initializeMainSceneModel", typeof(InitializeMainSceneModelCommand));
		facade.SendNotification("initializeMainSceneModel", main);
		facade.RegisterMediator(new StoryboardMediator(main.Storyboard));
		facade.RegisterCommand("startup", typeof(FTEFlowCommand));
		facade.RegisterCommand("storyboardNextButtonClicked", typeof(FTEFlowCommand));
		StoryboardProxy storyboards = facade.RetrieveProxy("storyboard") as StoryboardProxy;

		Host.Frame(); // MainContainer.Start sends "startup"
		Assert.True(main.Storyboard.gameObject.activeSelf);
		Assert.Equal(storyboards.GetStoryboardByID(StoryboardID.A).Text, main.Storyboard.TextLabel.text);

		main.Storyboard.NextButton.SendMessage("OnClick");
		RunUntil(() => { lock (steps) return steps.Count > 0; });

		Assert.Equal(StoryboardID.B, storyboards.CurrentStoryboardID);
		Assert.Equal(storyboards.GetStoryboardByID(StoryboardID.B).Text, main.Storyboard.TextLabel.text);
		Assert.Equal(new[] { "fte-bi:2002010" }, steps);
	}

	[Fact]
	public void AfterTheTutorialNoStoryboardShows()
	{
		ApplicationFacade facade = ApplicationFacade.Instance;
		facade.RegisterCommand("initializeModel", typeof(InitializeModelCommand));
		facade.SendNotification("initializeModel");
		ApplicationVO.fte_complete = true;
		facade.RegisterCommand("storyboardNextButtonClicked", typeof(FTEFlowCommand));

		facade.SendNotification("storyboardNextButtonClicked");

		Assert.Equal(-1, FTEFlowCommand.currentStateIndex);
		Assert.Null((facade.RetrieveProxy("storyboard") as StoryboardProxy).CurrentStoryboardID);
	}

	[Fact]
	public void TheRealmListMarksThePlayersRealmAndAMoveTakesThePlayerThere()
	{
		SignIn();
		RealmsProxy realms = ApplicationFacade.Instance.RetrieveProxy(RealmsProxy.NAME) as RealmsProxy;
		IList<RealmVO> list = null;
		realms.GetRealmsList(l => list = l);
		RunUntil(() => list != null);
		Assert.Equal(new[] { true, false, false }, list.Select(r => r.IsCurrent));

		BaseVO moved = null;
		realms.ChangeRealm(list[1].ID, vo => moved = vo);
		RunUntil(() => moved != null);
		list = null;
		realms.GetRealmsList(l => list = l);
		RunUntil(() => list != null);
		Assert.Equal(new[] { false, true, false }, list.Select(r => r.IsCurrent));
	}

	[Fact]
	public void TheBeginnerProtectionOfferNeedsAStoreProduct()
	{
		SignIn();
		PlayerProxy.Instance.PlayerVO.be_attacked_after_beginner_protection = true;
		BeginnerProtectionProxy protection = ApplicationFacade.Instance.RetrieveProxy(BeginnerProtectionProxy.NAME) as BeginnerProtectionProxy;

		protection.CheckBeginnerProtection();

		Assert.False(protection.IsPayOutReady);
		Assert.False((ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).IsDialogOpened("beginner_protection_dialog"));
	}
}
