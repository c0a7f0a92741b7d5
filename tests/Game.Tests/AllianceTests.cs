using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Patterns;
using StandInServer;
using UnityEngine;
using Xunit;

// The alliance part's jobs against the stand-in game server (AllianceRoutes): each test starts the
// model as the program does (InitializeModelCommand), with the returning player outside the
// alliance "Alliance One" (led by another player, one player asking to join), and works through
// the game's own proxies and mediators.
[Collection("Game")]
public class AllianceTests : GameTest
{
	public AllianceTests() : base(Start.Model, "search_all_alliance_result", "updateAlliancePendingRequest",
		"playersBlocked", "update_block_list", "update_alliacne_gift_list", "MESSAGE_DOWNLOAD", "showConfirmation", "showToasterMessage")
	{
		PlayerVO player = PlayerProxy.Instance.PlayerVO;
		player.id = GameServer.PLAYER_ID;
		player.name = "Player";
		player.level = 5;
		player.realm_id = GameServer.REALM_ID;
		ManifestVO manifest = new ManifestVO();
		manifest.open_alliance_request = true;
		// Per request type (troops, resources), one limit a player level.
		manifest.alliance_request_limitation = new[] { new[] { 10, 20, 30, 40, 50 }, new[] { 1000, 2000, 3000, 4000, 5000 } };
		manifest.alliance_member_limit = 50;
		ManifestProxy.manifestVO = manifest;
	}

	protected override void Reset()
	{
		// The mailbox database goes to a folder of the test's own.
		OwnDataFolder();
		RustProxy.Clear();
		MessageProxy.Clear();
		AllianceSignInProxy.Clear();
		GrottoProxy.Clear();
		ApplicationVO.realmId = GameServer.REALM_ID.ToString();
		ApplicationVO.playerId = GameServer.PLAYER_ID;
		ApplicationVO.loginToken = GameServer.LOGIN_TOKEN;
	}

	protected override void TearDown()
	{
		MessageProxy.Clear();
	}

	static AllianceProxy AllianceProxy
	{
		get { return Proxy<AllianceProxy>("AllianceProxy"); }
	}

	// The player in the alliance, loaded as the alliance dialog loads it.
	void JoinedAlliance(string role = "member")
	{
		server.PlayerInAlliance = true;
		server.PlayerAllianceRole = role;
		AllianceProxy.LoadAllianceData(GameServer.ALLIANCE_ID);
		RunUntil(() => PlayerProxy.Instance.PlayerVO.alliance != null);
	}

	// Chat on the game socket, as the main scene registers it.
	ChatProxy UseChat()
	{
		ChatProxy chat = new ChatProxy(UseSocket());
		ApplicationFacade.Instance.RegisterProxy(chat);
		RunUntil(() => chat.GetJoinedStatus(ChatRoomType.RoomType.REALM));
		return chat;
	}

	// Jobs 28 and 29: joining from the alliance search seeds the player with the alliance and opens
	// the alliance dialog with its tab mediators.
	[Fact]
	public void JoiningAnAllianceOpensTheAllianceDialog()
	{
		new InitializeDialogsCommand().Execute(new Notification("initializeDialogs"));
		AllianceProxy.JoinAlliance(GameServer.ALLIANCE_ID);
		DialogsProxy dialogs = Proxy<DialogsProxy>(DialogsProxy.NAME);
		RunUntil(() => dialogs.CurrentOpenedDialogID == "allianceDialog");
		Assert.Equal(GameServer.ALLIANCE_NAME, PlayerProxy.Instance.PlayerVO.alliance.name);
		Assert.True(ApplicationFacade.Instance.HasMediator(AllianceMediator.NAME));
		Assert.True(ApplicationFacade.Instance.HasMediator(AllianceInfoMediator.NAME));
		Assert.True(ApplicationFacade.Instance.HasMediator(AllianceReportsMediator.NAME));
	}

	// Job 28: an officer approves the player asking to join; the pending list empties.
	[Fact]
	public void ApprovingAnApplicantEmptiesThePendingRequests()
	{
		JoinedAlliance("overlord");
		AllianceProxy.LoadAllianceApplicantsData(GameServer.ALLIANCE_ID, 10, 1, "level", string.Empty);
		RunUntil(() => AllianceProxy.cachedPendingRequestList.Count > 0);
		AllianceMemberVO applicant = Assert.Single(AllianceProxy.cachedPendingRequestList);
		Assert.Equal(GameServer.APPLICANT_NAME, applicant.name);
		AllianceProxy.ApproveOrRejectRequest(GameServer.ALLIANCE_ID, applicant.id, new Dictionary<string, string> { { "approved", "1" } });
		RunUntil(() => listener.Last("updateAlliancePendingRequest") != null);
		Assert.Empty(AllianceProxy.cachedPendingRequestList);
	}

	// Job 28: a help request starts the cool-down and joins the alliance's open requests as the
	// player's own; a second one during the cool-down is refused with the server's reason.
	[Fact]
	public void AHelpRequestStartsTheCoolDownAndASecondIsRefused()
	{
		JoinedAlliance();
		UseChat();
		AllianceRequestProxy requests = Proxy<AllianceRequestProxy>(AllianceRequestProxy.NAME);
		Assert.Equal(5000, requests.GetLimitByRequestType(1));
		bool sent = false;
		requests.SendAllianceRequest(GameServer.ALLIANCE_ID, 1, "food", 300, "Food, please.", () => sent = true);
		RunUntil(() => sent);
		Assert.InRange(requests.CoolDownTime, 1, GameServer.REQUEST_COOL_DOWN);

		List<AllianceRequestVO> open = null;
		requests.AllianceRequests(GameServer.ALLIANCE_ID, list => open = list);
		RunUntil(() => open != null);
		Assert.Equal(2, open.Count);
		Assert.True(open.Find(r => r.player_id == GameServer.PLAYER_ID).isOwnRequest);
		Assert.False(open.Find(r => r.player_id == GameServer.LEADER_ID).isOwnRequest);

		requests.SendAllianceRequest(GameServer.ALLIANCE_ID, 0, "Conscript", 10, string.Empty, null);
		RunUntil(() => listener.Last("showConfirmation") != null);
		Assert.Equal("wait before asking again", ((ConfirmationVO)listener.Last("showConfirmation").Body).description);
	}

	// Job 29: the search lists the alliances whose name holds the text; none hold "nothing".
	[Theory]
	[InlineData("One", 1)]
	[InlineData("nothing", 0)]
	public void SearchingAlliancesListsTheMatches(string text, int found)
	{
		AllianceProxy.GetAllAlliance("1", "10", text, "might", "desc", false);
		RunUntil(() => listener.Last("search_all_alliance_result") != null);
		CreateAllianceResponse response = (CreateAllianceResponse)listener.Last("search_all_alliance_result").Body;
		Assert.Equal(found, response.alliances.Count);
	}

	// Job 29: a recommended alliance picked from the search results shows its details; applying
	// from them opens the application form, which sends the application to the alliance.
	[Fact]
	public void ApplyingFromAnAlliancesDetailsSendsTheApplication()
	{
		new InitializeDialogsCommand().Execute(new Notification("initializeDialogs"));
		// The dialogs' manager and the search results' mediator, as InitializeViewCommand registers
		// them, and the three dialogs' contents.
		ApplicationFacade.Instance.RegisterMediator(new DialogsManagerMediator(UseMain().DialogsManager));
		ApplicationFacade.Instance.RegisterMediator(new SearchResultAlliancePanelMediator());
		foreach (Type content in new[] { typeof(SearchResultAlliancePanel), typeof(AllianceDetailsInfo), typeof(ApplyAlliance) })
			Host.RegisterPrefab("Prefabs/Dialogs/DialogContents/" + content.Name, content);
		DialogsProxy dialogs = Proxy<DialogsProxy>(DialogsProxy.NAME);
		AllianceProxy.RecommendedAlliances(new int[0], new int[0]);
		RunUntil(() => dialogs.CurrentOpenedDialogID == "searchAllianceResultPanel");
		SearchResultAlliancePanel results = UnityEngine.Object.FindObjectOfType<SearchResultAlliancePanel>();
		((SearchAllianceResultItem)results.tableView.CellForRowAtIndexPath(0)).gameObject.SendMessage("OnItemClicked");
		RunUntil(() => dialogs.CurrentOpenedDialogID == "allianceDetailsInfo");
		Assert.True(ApplicationFacade.Instance.HasMediator(AllianceDetailsInfoMediator.NAME));
		AllianceDetailsInfo details = UnityEngine.Object.FindObjectOfType<AllianceDetailsInfo>();
		Assert.Equal(GameServer.ALLIANCE_NAME, details.allianceVO.name);
		Assert.Equal(GameServer.LEADER_NAME, details.txtChancellor.text);
		Assert.True(details.btnApply.isEnabled);

		details.ApplyForJoin();
		RunUntil(() => dialogs.CurrentOpenedDialogID == "applyjoinalliancepanel");
		UnityEngine.Object.FindObjectOfType<ApplyAlliance>().ApplyJoin();
		RunUntil(() => listener.Last("showToasterMessage") != null);
		Assert.Equal(PrivetorUtilities.DI18n.T("toaster.alliance.join"), ((ToasterMessageVO)listener.Last("showToasterMessage").Body).Text);
	}

	// Job 30: with the gifts' configuration the level's point cap is known; opening the waiting
	// gift adds its points to the alliance and its item to the player, and takes it off the list.
	[Fact]
	public void OpeningTheAllianceGiftAddsItsPointsAndItem()
	{
		JoinedAlliance();
		// The dialogs and the items manifest, as the start leaves them.
		new InitializeDialogsCommand().Execute(new Notification("initializeDialogs"));
		ItemsManifestProxy.itemsManifestVO.protoItemsByName = new Dictionary<string, ItemManifestVO>();
		AllianceGiftProxy gifts = Proxy<AllianceGiftProxy>("AllianceGiftProxy");
		bool configured = false;
		gifts.RequestAllianceGiftConfiguration(() => configured = true);
		RunUntil(() => configured);
		gifts.LoadAllianceGiftInfo(GameServer.ALLIANCE_ID, 1);
		RunUntil(() => listener.Last("update_alliacne_gift_list") != null);
		Assert.Equal(100, gifts.allianceGiftVO.totalLevelTotalGiftPoint);
		listener.Heard.Clear();
		gifts.Open(Assert.Single(gifts.allianceGiftVO.gifts));
		RunUntil(() => listener.Last("update_alliacne_gift_list") != null);
		Assert.Equal(GameServer.GIFT_POINTS, gifts.allianceGiftVO.currentLevelGiftPoint);
		Assert.Equal(1, PlayerProxy.Instance.PlayerVO.GetItemQuantity(GameServer.GIFT_ITEM));
		Assert.Empty(gifts.allianceGiftVO.gifts);
	}

	// Job 31: the daily sign-in counts once a day.
	[Fact]
	public void SigningInCountsOnceADay()
	{
		JoinedAlliance();
		UseSocket();
		int answers = 0;
		AllianceSignInProxy.Instance.SignIn(() => answers++);
		RunUntil(() => answers == 1);
		Assert.Equal(1, AllianceSignInProxy.Instance.signInfoVO.alliance_sign_in_counter);
		Assert.Single(AllianceSignInProxy.Instance.signOnclickVO.reward);
		AllianceSignInProxy.Instance.SignIn(() => answers++);
		RunUntil(() => answers == 2);
		Assert.Equal(1, AllianceSignInProxy.Instance.signInfoVO.alliance_sign_in_counter);
		Assert.Empty(AllianceSignInProxy.Instance.signOnclickVO.reward);
	}

	// Job 32: only the overlord founds the alliance base: a member is told why instead.
	[Theory]
	[InlineData("member", false)]
	[InlineData("overlord", true)]
	public void OnlyTheOverlordFoundsTheAllianceBase(string role, bool founded)
	{
		JoinedAlliance(role);
		bool built = false;
		AllianceBaseProxy.Instance.BuildAllianceBase(GameServer.ALLIANCE_ID, 50, 50, response => built = true);
		RunUntil(() => built || listener.Last("showConfirmation") != null);
		Assert.Equal(founded, built);
		Assert.Equal(founded, PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base);
		if (!founded)
			Assert.Equal("Only the overlord can found the alliance base.", ((ConfirmationVO)listener.Last("showConfirmation").Body).description);
	}

	// Job 33: the grotto offers its relics; exploring one runs it.
	[Fact]
	public void ExploringARelicRunsIt()
	{
		JoinedAlliance();
		UseSocket();
		bool answered = false;
		GrottoProxy.Instance.RequireMyExplore(reply => answered = true);
		RunUntil(() => answered);
		Assert.Equal(GrottoVO.Status.READY, GrottoProxy.Instance.Status);
		Assert.Equal(new uint[] { 1, 2, 3 }, GrottoProxy.Instance.RelicList.unExporedlist);
		answered = false;
		GrottoProxy.Instance.StartExplor(2, reply => answered = true);
		RunUntil(() => answered);
		Assert.Equal(GrottoVO.Status.RUNNING, GrottoProxy.Instance.Status);
		Assert.Equal(2u, GrottoProxy.Instance.CurExplore.relic);
	}

	// Job 34: a message to the realm shows at once as pending, then as sent when the server echoes
	// it; the alliance's room is joined with the alliance.
	[Fact]
	public void AChatMessageIsPendingThenSent()
	{
		JoinedAlliance();
		ChatProxy chat = UseChat();
		RunUntil(() => chat.GetJoinedStatus(ChatRoomType.RoomType.ALLIANCE));
		chat.SendMessage("hello", ChatRoomType.RoomType.REALM);
		Func<PlayerChatMessageVO> mine = () => (PlayerChatMessageVO)chat.GetRoomMessagesQueue(ChatRoomType.RoomType.REALM).FindLast(m => m.Text == "hello");
		Assert.Equal(PlayerChatMessageVO.SendStatusValues.Pending, mine().SendStatus);
		RunUntil(() => mine().SendStatus == PlayerChatMessageVO.SendStatusValues.Sent);
		Assert.True(mine().IsOwnMessage);
	}

	// Job 35: the chat rotator's banners load for the realm.
	[Fact]
	public void TheChatRotatorLoadsItsBanners()
	{
		ApplicationVO.gangster = "Player";
		ChatRotatorVO rotators = null;
		Proxy<ChatRotatorProxy>("ChatRotatorProxy").load(vo => rotators = vo);
		RunUntil(() => rotators != null);
		ChatRotatorItemVO banner = Assert.Single(rotators.chat_rotators);
		Assert.Equal("Welcome", banner.title);
	}

	// Job 36: a player blocked in chat is on the chat block list, and off it once unblocked.
	[Fact]
	public void BlockingAPlayerPutsThemOnTheChatBlockList()
	{
		BlockListProxy blocks = Proxy<BlockListProxy>(BlockListProxy.NAME);
		blocks.BlockPlayer(BlockListProxy.BlockType.CHAT, new[] { GameServer.LEADER_ID.ToString() });
		RunUntil(() => listener.Last("playersBlocked") != null);
		blocks.GetBlockList("1");
		RunUntil(() => listener.Last("update_block_list") != null);
		List<List<BlockResponseVO.Block>> lists = (List<List<BlockResponseVO.Block>>)listener.Last("update_block_list").Body;
		Assert.Equal(GameServer.LEADER_NAME, Assert.Single(lists[0]).name);
		Assert.Empty(lists[1]);
		listener.Heard.Clear();
		blocks.UnBlockPlayer(BlockListProxy.BlockType.CHAT, new[] { GameServer.LEADER_ID.ToString() }, false);
		RunUntil(() => listener.Last("update_block_list") != null);
		Assert.Empty(((List<List<BlockResponseVO.Block>>)listener.Last("update_block_list").Body)[0]);
	}

	// Job 37: the chrome's mail button opens the mail dialog; downloaded mail is kept on the device,
	// a mail in the mails tab and a report in the reports tab; a sent mail goes to the sent tab.
	[Fact]
	public void DownloadedMailIsListedByTabAndASentMailInTheSentTab()
	{
		new InitializeDialogsCommand().Execute(new Notification("initializeDialogs"));
		DialogsProxy dialogs = Proxy<DialogsProxy>(DialogsProxy.NAME);
		dialogs.OpenDialog("messageDialog");
		RunUntil(() => dialogs.CurrentOpenedDialogID == "messageDialog");
		Assert.True(ApplicationFacade.Instance.HasMediator(MessageDialogMediator.NAME));
		MessageProxy mail = MessageProxy.GetInstance();
		mail.DownloadMessages(true);
		RunUntil(() => listener.Last("MESSAGE_DOWNLOAD") != null);
		MessageVO message = (MessageVO)Assert.Single((ArrayList)mail.SelectMessageByType("Message")["contentList"]);
		Assert.Equal(GameServer.LEADER_NAME, message.FromPlayerName);
		Assert.Equal("Welcome to the alliance.", message.GetForWardMessageBody());
		Assert.Single((ArrayList)mail.SelectMessageByType("Report")["contentList"]);

		bool sent = false;
		mail.SendMessage(new SendMessageVO { to = GameServer.LEADER_NAME, subject = "Thanks", body = "Glad to be here." }, () => sent = true);
		RunUntil(() => sent);
		MessageVO copy = (MessageVO)Assert.Single((ArrayList)mail.SelectMessageByType("Sent")["contentList"]);
		Assert.Equal("Thanks", copy.message_subject);
	}

	// A mail to a player who does not exist is refused, and nothing is kept as sent.
	[Fact]
	public void AMailToAnUnknownPlayerIsRefused()
	{
		MessageProxy mail = MessageProxy.GetInstance();
		bool failed = false;
		mail.SendMessage(new SendMessageVO { to = "Nobody", subject = "Hi", body = "Hello." }, null, () => failed = true);
		RunUntil(() => failed);
		Assert.Empty((ArrayList)mail.SelectMessageByType("Sent")["contentList"]);
	}
}
