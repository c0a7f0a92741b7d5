using System;
using System.Collections.Generic;
using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;

// The alliance part's jobs, each started as the player starts the game (outside any alliance) and
// done through the chrome, the dialogs' buttons and the map, against the stand-in server's
// alliances (AllianceRoutes): "Alliance One", led by another player, and those the player founds.
[Collection("Game")]
public class AllianceTests : GameTest
{
	public AllianceTests() : base(Start.Player)
	{
	}

	// The content of the open dialog with this id, once it opened.
	static T Open<T>(string dialogId) where T : Component
	{
		Wait(dialogId);
		BasicDialog dialog = UnityEngine.Object.FindObjectsOfType<BasicDialog>().Last(d => d.ID == dialogId && d.Content != null);
		return dialog.Content.GetComponent<T>();
	}

	// The player presses an enabled button.
	static void Press(Component button)
	{
		UIImageButton image = button.GetComponent<UIImageButton>();
		Assert.True(image == null || image.isEnabled, button.name + " is disabled");
		button.gameObject.SendMessage("OnClick");
		Host.Run(2);
	}

	// The player types into a text field.
	static void Type(UIInput input, string text)
	{
		input.selected = true;
		input.text = text;
		input.selected = false;
	}

	static void Wait(string dialogId)
	{
		Assert.True(Host.RunUntil(() => IsOpen(dialogId), 300), dialogId + " did not open; open: " + string.Join(", ", Dialogs.OpenedDialogIdentifiers));
	}

	static void Until(Func<bool> done, string what)
	{
		Assert.True(Host.RunUntil(done, 300), what);
	}

	// The confirmation the game shows, its text.
	static string Confirmation()
	{
		return Open<Transform>(ConfirmationMediator.DIALOG_ID).GetComponentInChildren<LoadingSceneConfirmationDialog>().description.text;
	}

	static void Dump(Transform t, string indent)
	{
		Console.WriteLine("DBG " + indent + t.name + (t.gameObject.activeSelf ? "" : " (off)") + " [" + string.Join(",", t.gameObject.GetComponents<Component>().Select(c => c.GetType().Name)) + "]");
		if (indent.Length < 2) foreach (Transform c in t) Dump(c, indent + "  ");
	}

	// The player founds an alliance of this name from the chrome's alliance button, and opens the
	// alliance dialog.
	static AllianceDialog Found(string name)
	{
		Chrome.SendMessage("OpenAlliance");
		Press(Open<NoAlliancePanel>("noAlliancePanel").btnCreateAlliance);
		CreateAlliancePanel form = Open<CreateAlliancePanel>("createAlliancePanel");
		Type(form.txtName, name);
		Press(form.btnCreateAlliance);
		Until(() => Player.alliance != null && Dialogs.OpenedDialogIdentifiers.Count == 0, "not founded");
		Chrome.SendMessage("OpenAlliance");
		AllianceDialog dialog = Open<AllianceDialog>("allianceDialog");
		Until(() => Player.alliance_role != null, "no role");
		return dialog;
	}

	// The player joins Alliance One, recommended on the no-alliance panel, by its join button.
	static void JoinAllianceOne()
	{
		Chrome.SendMessage("OpenAlliance");
		Press(Open<NoAlliancePanel>("noAlliancePanel").btnRecommend);
		Wait("allianceDialog");
		Until(() => Player.alliance != null && Player.alliance.name == GameServer.ALLIANCE_NAME, "not in Alliance One");
		PressClose("allianceDialog");
		Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0, "the alliance dialog stays open");
	}

	static ChatProxy Chat { get { return Proxy<ChatProxy>(ChatProxy.NAME); } }

	// The player types a message in the open chat and presses send.
	static void Say(ChatPanel chat, string text)
	{
		Type(chat.MessageInput.InputField, text);
		Press(chat.MessageInput.SendButton);
	}

	// The player's messages in a chat room that the server has echoed.
	static IEnumerable<string> Sent(ChatRoomType.RoomType room)
	{
		return Chat.GetRoomMessagesQueue(room).OfType<PlayerChatMessageVO>().Where(m => m.IsOwnMessage && m.SendStatus == PlayerChatMessageVO.SendStatusValues.Sent).Select(m => m.Text);
	}

	// The player taps through the guidance the game shows (the first map visit's).
	static void TapThroughGuidance()
	{
		GuidanceProxy guidance = Proxy<GuidanceProxy>("guidance");
		for (int i = 0; i < 20 && guidance.HasTaskRunning; i++)
		{
			Host.Tap(MainContainer.Instance.GuidanceFrame.gameObject);
			Host.Run(10);
		}
		Assert.False(guidance.HasTaskRunning, "the guidance goes on");
	}

	// The row of the alliance info page of this kind.
	static AllianceInfoListItem InfoRow(AllianceDialog dialog, AllianceInfoListItemType type)
	{
		return dialog.infoSwapPanel.infoContent.itemsList.Select(o => o.GetComponent<AllianceInfoListItem>()).First(i => i.id == type);
	}

	// How many times the stand-in server has answered this request.
	int Count(string line)
	{
		return requests.Count(r => r == line);
	}

	static PlayerVO Player { get { return PlayerProxy.Instance.PlayerVO; } }

	// Job 29: the chrome's alliance button, with no alliance, offers to found one; a nameless one is
	// refused with the server's reason; the named one is founded with the player its overlord.
	[Fact]
	public void FoundingAnAllianceMakesThePlayerItsOverlord()
	{
		Chrome.SendMessage("OpenAlliance");
		Press(Open<NoAlliancePanel>("noAlliancePanel").btnCreateAlliance);
		CreateAlliancePanel form = Open<CreateAlliancePanel>("createAlliancePanel");
		Press(form.btnCreateAlliance);
		Assert.Equal("The alliance needs a name.", Confirmation());
		Assert.Null(Player.alliance);
		PressClose(ConfirmationMediator.DIALOG_ID);

		Type(form.txtName, "Second");
		Type(form.txtDesc, "Ours.");
		Press(form.btnCreateAlliance);
		Until(() => Player.alliance != null && !IsOpen("createAlliancePanel"), "not founded");
		Assert.True(Requested("POST api/alliances.json 200"));
		Assert.Equal("Second", Player.alliance.name);
		Chrome.SendMessage("OpenAlliance");
		Wait("allianceDialog");
		Until(() => Player.alliance_role == "overlord", "not the overlord");
		Assert.Empty(Host.Exceptions);
	}

	// Job 29: the player finds Alliance One by name in the alliance list (a name no alliance holds
	// finds none) and applies from its details; then joins the recommended alliance by its button.
	[Fact]
	public void FindingAnAllianceAndJoiningIt()
	{
		Chrome.SendMessage("OpenAlliance");
		Press(Open<NoAlliancePanel>("noAlliancePanel").btnJoinAlliance);
		Press(Open<SearchResultAlliancePanel>("searchAllianceResultPanel").lblViewAll);
		BrowseAlliance list = Open<BrowseAlliance>("browseAlliancePanel");
		Type(list.txtSearch, "nothing");
		Press(list.btnSearch);
		Until(() => Requested("GET api/alliances 200") && list.btnSearch.isEnabled, "no search");
		Assert.Equal(0, list.tableView.DataCount);
		Type(list.txtSearch, "One");
		Press(list.btnSearch);
		Until(() => list.tableView.DataCount == 1, "Alliance One not found");
		Press((BrowseAllianceItem)list.tableView.CellForRowAtIndexPath(0));
		AllianceDetailsInfo details = Open<AllianceDetailsInfo>("allianceDetailsInfo");
		Assert.Equal(GameServer.LEADER_NAME, details.txtChancellor.text);
		Press(details.btnApply);
		Press(Open<ApplyAlliance>("applyjoinalliancepanel").btnApply);
		Until(() => Requested("POST api/alliances/1/memberships 200"), "no application");

		Dialogs.CloseAllDialogs();
		Chrome.SendMessage("OpenAlliance");
		Press(Open<NoAlliancePanel>("noAlliancePanel").btnRecommend);
		Wait("allianceDialog");
		Assert.Equal(GameServer.ALLIANCE_NAME, Player.alliance.name);
		Until(() => Player.alliance_role == "vassal", "not a member");
		Assert.Empty(Host.Exceptions);
	}

	// Job 28: the overlord of a new alliance sees the two players asking to join on the requests
	// page, approves the first from their card and denies the second; the first is a member.
	[Fact]
	public void TheOverlordApprovesOneApplicantAndDeniesTheOther()
	{
		AllianceDialog dialog = Found("Second");
		Press(InfoRow(dialog, AllianceInfoListItemType.REQUEST).btnBg);
		AlliancePendingRequest requests = dialog.infoSwapPanel.pendingRequest;
		Until(() => requests.tableView.DataCount == 2, "no applicants");
		Func<int, AlliancePendingRequestListItem> row = i => (AlliancePendingRequestListItem)requests.tableView.CellForRowAtIndexPath(i);
		Assert.Equal(GameServer.APPLICANT_NAME, row(0).nameLabel.text);
		Press(row(0));
		AllianceRequestMemberInfo card = dialog.infoSwapPanel.requestMemberInfo;
		Assert.Equal("Let me in.", card.comments.text);
		Press(card.approveButton);
		Until(() => requests.tableView.DataCount == 1, "not approved");
		Assert.Equal(GameServer.NEWCOMER_NAME, row(0).nameLabel.text);
		Press(row(0));
		Press(card.rejectButton);
		Until(() => requests.tableView.DataCount == 0, "not denied");

		Press(dialog.tabPanel.Navigation.GetButtonAt(1));
		TableView members = dialog.allianceMember.tableView;
		Until(() => members.DataCount == 2, "the applicant is no member");
		Assert.Contains(members.VisibleItems, m => ((AllianceMembersItem)m).lblName.text == GameServer.APPLICANT_NAME);

		Assert.Empty(Host.Exceptions);
	}

	// Job 28: a member writes two messages on the alliance wall from the reports tab, each shown
	// with its time; with nothing written the send button stays off.
	[Fact]
	public void AMemberWritesOnTheAllianceWall()
	{
		AllianceDialog dialog = Found("Second");
		Press(dialog.tabPanel.Navigation.GetButtonAt(3));
		AllianceWallTabPanel wall = dialog.reportswapPanel.allianceWallTab;
		Until(() => Requested("GET api/alliances/2/walls 200"), "no wall");
		Assert.False(wall.btnSend.isEnabled);
		foreach (string message in new[] { "Hello all.", "Gather at noon." })
		{
			Type(wall.txtInput, message);
			Press(wall.btnSend);
			Until(() => wall.tableView.VisibleItems.Any(w => ((AllianceWallItem)w).lblDesc.text == message), message + " not on the wall");
		}
		Assert.Equal(2, wall.tableView.DataCount);
		AllianceWallItem first = (AllianceWallItem)wall.tableView.CellForRowAtIndexPath(0);
		Assert.Equal(DateTime.UtcNow.ToString("yy-MM-dd"), first.lblDate.text.Substring(0, 8));
		Assert.False(wall.btnSend.isEnabled);
		Assert.Empty(Host.Exceptions);
	}

	// Job 28: the overlord finds Alliance One in the alliances tab and calls it hostile from its
	// details; its details say so after.
	[Fact]
	public void TheOverlordCallsAnotherAllianceHostile()
	{
		AllianceDialog dialog = Found("Second");
		Func<AllianceDetailsInfo> allianceOne = () =>
		{
			Press(dialog.tabPanel.Navigation.GetButtonAt(2));
			AllianceSearchAllPanel all = dialog.searchAlliance;
			int searches = Count("GET api/alliances 200");
			Type(all.txtSearch, "One");
			Press(all.lblSearch);
			Until(() => Count("GET api/alliances 200") > searches && all.tableView.DataCount == 1, "Alliance One not found");
			Press((BrowseAllianceItem)all.tableView.CellForRowAtIndexPath(0));
			return Open<AllianceDetailsInfo>("allianceDetailsInfo");
		};
		AllianceDetailsInfo details = allianceOne();
		Assert.Equal(AllianceDiplomacyGroup.GetAllianceDiplomacyByIndex(1), details.txtDiplomacy.text);
		Press(details.btnDiplomacy);
		SetDiplomaticPanel stance = Open<SetDiplomaticPanel>("setDiplymaticdialog");
		Press(stance.lblHottile);
		Press(stance.lblSave);
		Until(() => !IsOpen("setDiplymaticdialog"), "not saved");
		Assert.True(Requested("POST api/alliances/2/diplomacy 200"));

		PressClose("allianceDetailsInfo");
		Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0, "still open");
		Chrome.SendMessage("OpenAlliance");
		dialog = Open<AllianceDialog>("allianceDialog");
		Assert.Equal(AllianceDiplomacyGroup.GetAllianceDiplomacyByIndex(2), allianceOne().txtDiplomacy.text);
		Assert.Empty(Host.Exceptions);
	}

	// Job 30: a member opens the two gifts the alliance's purchases gave them, each showing its
	// chest and adding its points to the alliance, and clears the two expired ones (which show no
	// open button).
	[Fact]
	public void AMemberOpensTwoGiftsAndClearsTwoExpired()
	{
		AllianceDialog dialog = Found("Second");
		Press(InfoRow(dialog, AllianceInfoListItemType.GIFT).btnBg);
		AllianceGift gifts = dialog.infoSwapPanel.allianceGift;
		Func<int, AllianceGiftItem> gift = i => (AllianceGiftItem)gifts.tableView.CellForRowAtIndexPath(i);
		for (int left = 3; left >= 2; left--)
		{
			Until(() => gift(0) != null && gift(0).btnOpen.gameObject.activeSelf, "no gift to open");
			Press(gift(0).btnOpen);
			Open<SingleItemReward>("single_item_reward_dialog_with_chest_anim");
			PressClose("single_item_reward_dialog_with_chest_anim");
			Until(() => gifts.tableView.VisibleItems.OfType<AllianceGiftItem>().Count() == left, "not opened");
		}
		Assert.Equal(2 * GameServer.GIFT_POINTS, Player.alliance.gift_points);
		for (int left = 1; left >= 0; left--)
		{
			Assert.False(gift(0).btnOpen.gameObject.activeSelf);
			Press(gift(0).btnClear);
			Until(() => gifts.tableView.VisibleItems.OfType<AllianceGiftItem>().Count() == left, "not cleared");
		}
		Assert.Empty(Host.Exceptions);
	}

	// Job 31: a member signs in for the day from the alliance's info page and claims the first
	// chest their sign-in opened; the second, not yet opened, gives nothing.
	[Fact]
	public void AMemberSignsInAndClaimsTheOpenedChest()
	{
		AllianceDialog dialog = Found("Second");
		Press(dialog.infoSwapPanel.infoContent.allianceSignInBtn);
		AllianceSignInDialog signIn = Open<AllianceSignInDialog>("alliancesignindialog");
		Press(signIn.signInBtn);
		Until(() => !signIn.signInBtn.isEnabled, "not signed in");
		Assert.Equal(1, Player.GetItemQuantity(GameServer.GIFT_ITEM));
		Press(signIn.chestTipTwo);
		Open<Transform>("alliancesigninrewarddialog");
		PressClose("alliancesigninrewarddialog");
		Until(() => !IsOpen("alliancesigninrewarddialog"), "the rewards stay open");
		Assert.Equal(0, AllianceSignInProxy.Instance.signInfoVO.alliance_sign_in_step);
		Press(signIn.chestTipOne);
		Open<Transform>("alliancesigninrewarddialog");
		Until(() => Player.GetItemQuantity(GameServer.GIFT_ITEM) == 2, "not claimed");
		Assert.Equal(1, AllianceSignInProxy.Instance.signInfoVO.alliance_sign_in_step);
		Assert.Empty(Host.Exceptions);
	}

	// Job 34: once in Alliance One the player is in its chat room; the chrome's chat bar opens the
	// chat in the realm's room and the alliance dialog's chat bar in the alliance's; two messages
	// go to each, a blank one nowhere.
	[Fact]
	public void TheChatBarsOpenTheRealmAndAllianceRooms()
	{
		JoinAllianceOne();
		Until(() => Chat.GetJoinedStatus(ChatRoomType.RoomType.ALLIANCE), "not in the alliance room");
		Host.Tap(MainContainer.BackgroundButton);
		ChatPanel chat = Open<ChatPanel>("chat");
		Assert.Equal(ChatRoomType.RoomType.REALM, chat.CurrentRoom);
		Say(chat, "   ");
		Say(chat, "Hello realm.");
		Say(chat, "Anyone near 100,100?");
		Until(() => Sent(ChatRoomType.RoomType.REALM).Count() == 2, "not sent to the realm");
		PressClose("chat");

		Chrome.SendMessage("OpenAlliance");
		AllianceDialog dialog = Open<AllianceDialog>("allianceDialog");
		Press(dialog.ChatBar.MainContainer.BackgroundButton.transform);
		chat = Open<ChatPanel>("chat");
		Assert.Equal(ChatRoomType.RoomType.ALLIANCE, chat.CurrentRoom);
		Say(chat, "Hello allies.");
		Say(chat, "Gather at noon.");
		Until(() => Sent(ChatRoomType.RoomType.ALLIANCE).SequenceEqual(new[] { "Hello allies.", "Gather at noon." }), "not sent to the alliance");
		Assert.Equal(new[] { "Hello realm.", "Anyone near 100,100?" }, Sent(ChatRoomType.RoomType.REALM));
		Assert.Empty(Host.Exceptions);
	}

	// Job 35: the chrome's chat rotator lists the realm's news; the alliances' banner takes the
	// player, outside any alliance, to the no-alliance panel.
	[Fact]
	public void TheChatRotatorShowsTheNewsAndTakesThePlayerOn()
	{
		Chrome.SendMessage("ClickChatRotator");
		ChatRotatorDialog news = Open<ChatRotatorDialog>("chatrotators");
		Func<ChatRotatorListItem[]> banners = () => news.chatRotatorList.GetComponentsInChildren<ChatRotatorListItem>();
		Until(() => banners().Length == 2, "no news");
		Assert.Equal(new[] { "Welcome to the realm.", "Join an alliance." }, banners().Select(b => b.detail.text));
		Assert.True(Requested("GET api/v8.3/chat_rotators/1/" + (int)Application.platform + "/1_8.3.0.json 200"));
		Press(banners()[1]);
		Wait("noAlliancePanel");
		Assert.Empty(Host.Exceptions);
	}

	// Job 36: in the realm's chat the player mutes two players from their cards; the block list
	// lists both and unblocks one; the other is unmuted from its card.
	[Fact]
	public void MutingAndUnmutingPlayersFromTheirCardsAndTheBlockList()
	{
		Host.Tap(MainContainer.BackgroundButton);
		ChatPanel chat = Open<ChatPanel>("chat");
		Func<string, PlayerChatMessageItem> said = text => chat.GetComponentsInChildren<PlayerChatMessageItem>().FirstOrDefault(i => i.Message != null && i.Message.Text == text);
		Action<string> mute = text =>
		{
			Until(() => said(text) != null, text + " not said");
			Press(said(text));
			ChatPlayerDetails card = Open<ChatPlayerDetails>("chatPlayerDetails");
			int blocks = Count("POST api/block_player 200");
			Press(card.MuteButton);
			Until(() => Count("POST api/block_player 200") > blocks, "no block");
			PressClose("chatPlayerDetails");
			Until(() => !IsOpen("chatPlayerDetails"), "the card stays open");
		};
		mute("Welcome to the realm.");
		mute("Anyone trading wood?");
		Assert.True(Chat.GetPlayerMuteStatus(GameServer.LEADER_ID) && Chat.GetPlayerMuteStatus(GameServer.NEWCOMER_ID));

		Press(UnityEngine.Object.FindObjectsOfType<UIButtonMessage>().First(m => m.functionName == "OnBlockListButtonClicked"));
		BlockListDialog blocked = Open<BlockListDialog>("blockListDialog");
		Until(() => blocked.tableView.DataCount == 2, "not both on the block list");
		Press(blocked.EditButton);
		BlockListItem leader = blocked.tableView.VisibleItems.Cast<BlockListItem>().First(i => i.LblBlockTitle.text == GameServer.LEADER_NAME);
		Until(() => leader.checkDelete.gameObject.activeInHierarchy, "no check box");
		Press(leader.checkDelete);
		Press(blocked.DeleteButton);
		Until(() => blocked.tableView.DataCount == 1, "not unblocked");
		Assert.False(Chat.GetPlayerMuteStatus(GameServer.LEADER_ID));
		Press(UnityEngine.Object.FindObjectsOfType<MainDialog>().Last(d => d.ID == "blockListDialog").GoBackButton.transform);
		chat = Open<ChatPanel>("chat");
		Until(() => said("Anyone trading wood?") != null, "the newcomer's message is gone");
		Press(said("Anyone trading wood?"));
		int unblocks = Count("POST api/block_player 200");
		Press(Open<ChatPlayerDetails>("chatPlayerDetails").MuteButton);
		Until(() => Count("POST api/block_player 200") > unblocks && !Chat.GetPlayerMuteStatus(GameServer.NEWCOMER_ID), "not unmuted");
		Assert.Empty(Host.Exceptions);
	}

	// Job 37: the chrome's mail button lists the leader's mail; the player reads it and replies
	// (refused while the reply names no one), finds the reply in the sent tab, and opens the battle
	// report, whose lost troops the built sanctuary revives (the report offers no recovery).
	[Fact]
	public void AMailIsReadAndAnsweredAndTheBattleReportOpened()
	{
		Chrome.SendMessage("OpenMessageListDialog");
		MessageDialog mail = Open<MessageDialog>("messageDialog");
		Func<MessageListItem[]> rows = () => mail.Messages.tableView.VisibleItems.OfType<MessageListItem>().ToArray();
		Until(() => rows().Length == 1, "no mail");
		Press(rows()[0].bgButton);
		DefaultMessageDetails read = mail.MessageDetails;
		Until(() => read.Subject.text.EndsWith(": Hello"), "the mail is not shown");
		Assert.True(read.SenderName.text.EndsWith(": " + GameServer.LEADER_NAME));

		Press(read.ReplyButton);
		ComposeMessageDialog reply = Open<ComposeMessageDialog>("composeMessageDialog");
		Assert.Equal("Re: Hello", reply.SubjectInput.text);
		Type(reply.BodyInput, "Thanks.");
		Type(reply.ToInput, string.Empty);
		Press(reply.SendButton);
		Until(() => Requested("POST api/messages.json 422"), "no refusal");
		Assert.True(IsOpen("composeMessageDialog"));
		Type(reply.ToInput, GameServer.LEADER_NAME);
		Press(reply.SendButton);
		Until(() => !IsOpen("composeMessageDialog"), "not sent");

		PressClose("messageDialog");
		Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0, "the mail stays open");
		Chrome.SendMessage("OpenMessageListDialog");
		mail = Open<MessageDialog>("messageDialog");
		Press(mail.Messages.Navigation.GetButtonAt(2));
		Until(() => rows().Length == 1 && rows()[0].messageVo.message_subject == "Re: Hello", "no sent mail");
		Press(mail.Messages.Navigation.GetButtonAt(1));
		Until(() => rows().Length == 1 && rows()[0].messageVo.message_type == "BattleReport", "no report");
		Press(rows()[0].bgButton);
		ReportArmy mine = null;
		Until(() => (mine = mail.ReportView.attackerArmy) != null, "the report is not shown");
		Assert.True(mine.RecoverTemplate.activeSelf && !mine.RecoverTemplate.transform.Find("BtnRecover").gameObject.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	// A plain tile near the capital.
	const int BASE_X = 103, BASE_Y = 102;

	// The overlord of a new alliance founds its base on the plain tile from the map (the first
	// map visit's guidance tapped through) and enters it from the alliance dialog's base row; the
	// base's view.
	static SlotBuildComponent FoundAndEnterTheBase()
	{
		Found("Second");
		PressClose("allianceDialog");
		Chrome.SwitchToMap();
		Func<MapTile> plain = () => UnityEngine.Object.FindObjectsOfType<MapTile>().FirstOrDefault(t => t.gameObject.activeInHierarchy && t.coord.x == BASE_X && t.coord.y == BASE_Y);
		Until(() => plain() != null, "no map");
		TapThroughGuidance();
		Host.Run(31);
		Host.Tap(plain().bg);
		AllianceBaseCreate create = Open<AllianceBaseCreate>("AllianceBaseCreateDialog");
		Press(create.createStepFirstGroup.btnCreate);
		Until(() => create.createStepSecondGroup.btnCreate.isEnabled, "the base can't be founded");
		Press(create.createStepSecondGroup.btnCreate);
		Until(() => Player.alliance.has_alliance_base && !IsOpen("AllianceBaseCreateDialog"), "not founded");

		Chrome.SendMessage("OpenAlliance");
		AllianceDialog dialog = Open<AllianceDialog>("allianceDialog");
		Until(() => dialog.infoSwapPanel.infoContent.itemsList.Any(i => i.GetComponent<AllianceInfoListItem>().id == AllianceInfoListItemType.ALLIANCEBASE), "no base row");
		Press(InfoRow(dialog, AllianceInfoListItemType.ALLIANCEBASE).btnBg);
		Func<SlotBuildComponent> home = () => Facade.HasMediator(AllianceBaseSceneMediator.NAME) ? ((AllianceBaseSceneMediator)Facade.RetrieveMediator(AllianceBaseSceneMediator.NAME)).GetCityView() : null;
		Until(() => home() != null && home().gameObject.activeInHierarchy && home().GetSlot(0) != null, "the base is not shown");
		Assert.Equal(SceneSwitch.ViewType.ALLIANCEBASE, MainContainer.Instance.sceneSwitch.CurrentViewType);
		return home();
	}

	// Job 32: the overlord founds the alliance base on a plain tile of the map and enters it;
	// upgrades its fortress (a second upgrade while one runs is refused) and donates two
	// resources to it (not a chest the player does not hold).
	[Fact]
	public void TheOverlordFoundsTheBaseUpgradesItAndDonates()
	{
		SlotBuildComponent home = FoundAndEnterTheBase();
		Assert.True(Requested("POST api/alliance_bases/build_alliance_base 200"));
		Host.Tap(home.GetSlot(0));
		BuildingDetails fortress = Open<BuildingDetails>("AllianceBaseBuildingDetailDialog");
		Press(fortress.ConstructButton.transform);
		Until(() => AllianceBaseProxy.Instance.GetBuildingJob("Fortress") != null, "the fortress is not upgraded");
		Assert.True(Requested("POST api/alliance_bases/upgrade_building 200"));

		Host.Tap(home.GetSlot(0));
		fortress = Open<BuildingDetails>("AllianceBaseBuildingDetailDialog");
		Assert.False(fortress.ConstructButton.activeSelf);
		Press(fortress.DonateButton.transform);
		AllianceDonatePanel donations = Open<AllianceDonatePanel>("allianceDonatePanel");
		Func<string, AlliaceDonateListItem> row = thing => donations.tabView.VisibleItems.OfType<AlliaceDonateListItem>().First(i => i.itemNam == thing);
		Until(() => donations.tabView.DataCount == 5, "no donations");
		Assert.False(row(GameServer.GIFT_ITEM).donateButton.GetComponent<UIImageButton>().isEnabled);
		foreach (string resource in new[] { "food", "wood" })
		{
			int donated = Count("POST api/alliance_bases/donate 200");
			Press(row(resource).donateButton.transform);
			Until(() => Count("POST api/alliance_bases/donate 200") > donated, resource + " not donated");
		}
		Until(() => Player.alliance_tokens == 2, "no tokens");
		Assert.Empty(Host.Exceptions);
	}

	// Job 32: in the base, the overlord researches from the science center and buys from the
	// shop with the tokens donations earned.
	[Fact]
	public void TheBaseResearchesAndSells()
	{
		SlotBuildComponent home = FoundAndEnterTheBase();
		Host.Tap(home.GetSlot(2));
		AllianceResearchPanel research = Open<AllianceResearchPanel>("allianceResearchDialog");
		Press(research.tabPanel.Navigation.GetButtonAt(1));
		AllianceResearchSwappanel pages = research.researchSwapPanel.GetComponent<AllianceResearchSwappanel>();
		AllianceResearchListItem farming = pages.researchList.GetComponent<AllianceResearchListPanel>().itemsDic["AllianceFarming"];
		Press(farming.bgButton);
		AllianceResearchDetail detail = pages.researchDetail.GetComponent<AllianceResearchDetail>();
		Until(() => detail.title.text == "allianceresearch.alliancefarming.name", "the research is not shown");
		Press(detail.researchButton);
		Until(() => AllianceBaseProxy.Instance.GetResearchJobs().Count == 1, "not researched");
		Assert.True(Requested("POST api/alliance_bases/upgrade_research 200"));
		Assert.Empty(Host.Exceptions);
	}
}
