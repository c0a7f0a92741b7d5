using System;
using System.Collections.Generic;
using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;

// The player's part: the profile and the realms, the generals and the gacha, the quests, the
// campaign and the tutorial, each started as the player starts the game and opened from its chrome
// button, building or dialog. Each test ends with the game's own restart, which clears what a game
// (or a restart of it) leaves in statics.
public abstract class PlayerPartTest : GameTest
{
	protected PlayerPartTest(Start start, params string[] heard) : base(start, heard)
	{
	}

	public override void Dispose()
	{
		SocketConnection.OfflineMode = false;
		new RefreshGameCommand().Execute(new PureMVC.Patterns.Notification("refreshGame"));
		base.Dispose();
	}
}

[Collection("Game")]
public class PlayerTests : PlayerPartTest
{
	public PlayerTests() : base(Start.Player)
	{
	}

	// The one of the objects of a class that the player sees.
	static T Shown<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType<T>().First(t => t.gameObject.activeInHierarchy); }

	static void Press(Component button) { AssertPressable(button.gameObject); button.SendMessage("OnClick"); Host.Run(10); }

	// The chrome's avatar opens the profile (the player's level and might); its rename
	// buttons rename the player (a one-letter name refused by the server, the item kept) and the
	// capital, each with a held rename item, and, with none left, the player again with one bought
	// for rubies; its rewards box lists the level chests.
	[Fact]
	public void TheProfileRenamesThePlayerAndTheCityAndListsTheLevelChests()
	{
		Host.Exceptions.Clear();
		Chrome.SendMessage("OnPlayerInfo");
		RunUntil(() => IsOpen("playerInfo"));
		PlayerInfoDetail profile = Shown<PlayerInfoDialog>().playerInfoDetail;
		Assert.Contains(GameServer.PLAYER_LEVEL.ToString(), profile.lblLevel.text);
		// The player has a chest to claim from the start: the header's and the profile's chest marks are on.
		Assert.True(Chrome.header.LevelUpChestAnimation.activeSelf && profile.chestIconAnimation.activeSelf);
		// The Google sign-in, tried, finds no platform here: it stays shown.
		Press(profile.gsSignInLabel.transform.parent);
		Assert.True(profile.gsSignInRoot.activeInHierarchy);
		Assert.False(Shown<PlayerInfoDialog>().goChallengeSwapPanel.activeInHierarchy);
		// Unsigned, neither the Game Center's challenge nor the Google player's labels show.
		Assert.False(profile.btnChallenge.gameObject.activeInHierarchy || profile.lblLeaderboard.gameObject.activeInHierarchy || profile.gsAchievements.gameObject.activeInHierarchy);
		// Realm 1 counts neither experience nor glory apart: no empty label of theirs shows.
		Assert.DoesNotContain(profile.GetComponentsInChildren<UILabel>(), l => l.text.EndsWith(": ") || l == profile.lblExp);

		Press(profile.renamePlayer);
		RunUntil(() => IsOpen("generalRenameDialog"));
		GeneralRenameDialog rename = Shown<GeneralRenameDialog>();
		rename.inputName.text = "A";
		Press(rename.btnUse);
		RunUntil(() => Requested("POST api/player_items/GeneralRename.json 422") && IsOpen(ConfirmationMediator.DIALOG_ID));
		// The refusal shows; the player closes it.
		CloseConfirmation();
		rename.inputName.text = "Hero";
		Press(rename.btnUse);
		RunUntil(() => !IsOpen("generalRenameDialog"));
		Assert.Equal("Hero", PlayerProxy.Instance.PlayerVO.name);
		Assert.StartsWith("Hero", profile.lblPlayerName.text);

		Press(profile.renameCity);
		RunUntil(() => IsOpen("generalRenameDialog"));
		Shown<GeneralRenameDialog>().inputName.text = "Keep";
		Press(Shown<GeneralRenameDialog>().btnUse);
		RunUntil(() => CityProxy.GetInstance().City.name == "Keep");
		Assert.Equal(0, server.PlayerItems[GameServer.RENAME_ITEM]);

		int rubies = PlayerProxy.Instance.PlayerVO.rubies;
		Press(profile.renamePlayer);
		RunUntil(() => IsOpen("generalRenameDialog"));
		rename = Shown<GeneralRenameDialog>();
		Assert.True(rename.btnBuyAndUse.gameObject.activeInHierarchy && rename.lblPrice.text == GameServer.RENAME_PRICE.ToString());
		rename.inputName.text = "Bought";
		Press(rename.btnBuyAndUse);
		RunUntil(() => !IsOpen("generalRenameDialog"));
		Assert.True(Requested("POST api/player_items/buy_and_use.json 200"));
		Assert.StartsWith("Bought", profile.lblPlayerName.text);
		Assert.Equal(rubies - GameServer.RENAME_PRICE, PlayerProxy.Instance.PlayerVO.rubies);

		Press(profile.levelUpRewards.transform);
		RunUntil(() => IsOpen("chestRewardsDialog") && Requested("GET api/levelup_chests.json 200"));
		// The claimable chest's row opens its box, whose claim puts the marks off.
		ChestRewardsListItem chest = null;
		RunUntil(() => (chest = UnityEngine.Object.FindObjectsOfType<ChestRewardsListItem>().FirstOrDefault(r => r.gameObject.activeInHierarchy && ((LevelUpChestResponse.LevelUpChestItemVO)r.Data).status == 1)) != null);
		Press(chest.bgButton);
		RunUntil(() => UnityEngine.Object.FindObjectsOfType<ShopItemDetails>().Any(d => d.gameObject.activeInHierarchy));
		Press(Shown<ShopItemDetails>().useButton);
		RunUntil(() => Requested("POST api/levelup_chests/claim_levelup 200"));
		Host.Run(10);
		Assert.False(Chrome.header.LevelUpChestAnimation.activeSelf);
		// Reopened, the profile's mark is off too.
		PressClose("chestRewardsDialog");
		RunUntil(() => !IsOpen("chestRewardsDialog"));
		Chrome.SendMessage("OnPlayerInfo");
		RunUntil(() => IsOpen("playerInfo"));
		Assert.False(Shown<PlayerInfoDialog>().playerInfoDetail.chestIconAnimation.activeSelf);
		Assert.Empty(Host.Exceptions);
	}

	// The profile's realms tab lists the realms (the player's marked); choosing another moves
	// the player there and the game starts again on it, its map's wild drops those of realm 2.
	[Fact]
	public void MovingRealmRestartsTheGameThere()
	{
		Chrome.SendMessage("OnPlayerInfo");
		RunUntil(() => IsOpen("playerInfo"));
		Press(Shown<PlayerInfoDialog>().topTabPanel.Navigation.GetButtonAt(1));
		RunUntil(() => UnityEngine.Object.FindObjectsOfType<RealmItem>().Count(r => r.Realm != null) == 3);
		RealmItem[] rows = UnityEngine.Object.FindObjectsOfType<RealmItem>().Where(r => r.Realm != null).OrderBy(r => r.Realm.ID).ToArray();
		Assert.Equal(new[] { true, false, false }, rows.Select(r => r.currentMark.activeSelf));
		// The exclusive realm's description shows its help, one row; its OK closes it.
		Press(rows[2].descriptionButton.transform);
		AssertHelpShownAndClosed("exclusive.description");
		// The type list shows only the PvP realm, the language list (French) none, then all again.
		RealmSelection realms = Shown<RealmSelection>();
		Action<UIPopupList, string> choose = (list, item) => { Press(list); Press(list.transform.parent.Find("Drop-down List").GetComponentsInChildren<UILabel>().First(l => l.text == item)); };
		choose(realms.cbxPVP, PrivetorUtilities.DI18n.T("common.pvp"));
		Assert.Equal(new[] { "2" }, realms.tableView.VisibleItems.Cast<RealmItem>().Select(r => r.Realm.ID));
		choose(realms.cbxLocale, PrivetorUtilities.HardCodeString.instance().GetLanguageList("fr"));
		Assert.Empty(realms.tableView.VisibleItems);
		// English shows the (English) PvP realm.
		choose(realms.cbxLocale, PrivetorUtilities.HardCodeString.instance().GetLanguageList("en"));
		Assert.Equal(new[] { "2" }, realms.tableView.VisibleItems.Cast<RealmItem>().Select(r => r.Realm.ID));
		choose(realms.cbxPVP, realms.cbxPVP.items[0]);
		choose(realms.cbxLocale, realms.cbxLocale.items[0]);

		Press(rows[1]);
		RunUntil(() => Requested("POST api/player/realm 200") && ApplicationVO.realmId == "2" && PlayerHost.CityViewUp());
		Assert.Equal("Realm 2", PlayerProxy.Instance.PlayerVO.realm_name);
		RunUntil(() => Requested("GET api/wildness_drops/2 200"));

		// There the profile shows the experience apart from might, and a battle report offers
		// its details, the battle's rounds.
		RunUntil(() => requests.Count(r => r == "GET api/activities 200") == 2);
		// The PvP realm's first start shows its PvP notice: its OK (its label on it) alone.
		RunUntil(() => IsOpen("PVPInfoPanel"));
		AssertPvPNoticeShowsItsOK();
		CloseStartDialogs();
		Chrome.SendMessage("OnPlayerInfo");
		RunUntil(() => IsOpen("playerInfo") && Shown<PlayerInfoDialog>().playerInfoDetail.ExpGO.activeSelf);
		// And the player's glory; its entry opens the glory leaderboards, whose glory type
		// ranks the player by this week's glory.
		PlayerInfoDetail profile = Shown<PlayerInfoDialog>().playerInfoDetail;
		Assert.Equal("150", profile.gloryCount.text);
		Assert.True(profile.lblExp.gameObject.activeInHierarchy && profile.lblExp.text.Contains("/") && profile.powerCount.gameObject.activeInHierarchy && profile.powerCount.text != "");
		// The PvP realm's profile shows its PvP info button: the info's OK closes it.
		Press(profile.pvoInfoBtn);
		RunUntil(() => IsOpen("PVPInfoPanel"));
		Assert.Equal(PrivetorUtilities.DI18n.T("dialogs.pvp.desc"), Shown<PvPInfoPanel>().lblDesc.text);
		AssertPvPNoticeShowsItsOK();
		Press(Shown<PvPInfoPanel>().btnOK);
		RunUntil(() => !IsOpen("PVPInfoPanel"));
		Press(profile.GloryGO.transform);
		RunUntil(() => IsOpen("glory_leaderboard_dialog"));
		LeaderBoardTypeSwapPanel glory = Shown<GloryLeaderBoardDialog>().leaderBoardTypeSwapPanel;
		RunUntil(() => glory.typeList.GetComponentsInChildren<LeaderBoardTypeListItem>().Any(i => i.type == LeaderBoardResponse.GLORY_TYPE));
		Press(glory.typeList.GetComponentsInChildren<LeaderBoardTypeListItem>().First(i => i.type == LeaderBoardResponse.GLORY_TYPE));
		RunUntil(() => glory.mightPage.tableView.VisibleItems.OfType<LeaderBoardListItem>().Any(r => r.nameLabel.text == "Player" && r.gainLabel.text == "100"));
		// Its back returns to the types, where another is picked.
		Press(glory.mightPage.GoBackButton.transform);
		RunUntil(() => glory.CurrentPageIndex == 0);
		Press(glory.typeList.GetComponentsInChildren<LeaderBoardTypeListItem>().First(i => i.type == LeaderBoardResponse.TROOP_KILLED_TYPE));
		RunUntil(() => glory.mightPage.tableView.VisibleItems.OfType<LeaderBoardListItem>().Any(r => r.nameLabel.text == "Player" && r.gainLabel.text == "90"));
		PressClose("glory_leaderboard_dialog");
		RunUntil(() => !IsOpen("glory_leaderboard_dialog"));
		PressClose("playerInfo");
		// The leaderboards open on the running tournament (no types page), its standings listed
		// once, reopened too.
		for (int open = 0; open < 2; open++)
		{
			Chrome.SendMessage("OpenLeaderBoard");
			RunUntil(() => IsOpen("leaderboard_dialog"));
			LeaderBoardDialog boards = Shown<LeaderBoardDialog>();
			RunUntil(() => boards.tournamentSwapPanel.tournamentPanel.tableView.VisibleItems.OfType<LeaderBoardListItem>().Any(r => r.nameLabel.text == GameServer.LEADER_NAME));
			Host.Run(60);
			Assert.Equal(2, boards.tournamentSwapPanel.tournamentPanel.tableView.VisibleItems.OfType<LeaderBoardListItem>().Count());
			Assert.False(boards.leaderBoardTypeSwapPanel.gameObject.activeInHierarchy);
			PressClose("leaderboard_dialog");
			RunUntil(() => !IsOpen("leaderboard_dialog"));
		}
		Chrome.SendMessage("OpenMessageListDialog");
		RunUntil(() => IsOpen("messageDialog"));
		MessageDialog mail = Shown<MessageDialog>();
		Press(mail.Messages.Navigation.GetButtonAt(1));
		RunUntil(() => mail.Messages.tableView.VisibleItems.OfType<MessageListItem>().Any(r => r.messageVo.message_type == "BattleReport"));
		Press(mail.Messages.tableView.VisibleItems.OfType<MessageListItem>().First(r => r.messageVo.message_type == "BattleReport").bgButton);
		RunUntil(() => mail.ReportView.attackerArmy != null);
		Press(mail.ReportView.Title.btnDetail);
		RunUntil(() => IsOpen("battlereportrounddetailsDialog") && Requested("GET api/battle_detail_reports/" + GameServer.BATTLE_REPORT_ID + " 200"));
		Assert.Empty(Host.Exceptions);
	}

	// The PvP notice shows its OK, labelled on it, and not the join, create and go-back buttons of
	// the group its mediator hides.
	static void AssertPvPNoticeShowsItsOK()
	{
		PvPInfoPanel notice = Shown<PvPInfoPanel>();
		Assert.True(notice.lblOK.transform.parent == notice.btnOK.transform && notice.lblOK.gameObject.activeInHierarchy && notice.lblOK.text == PrivetorUtilities.DI18n.T("common.ok"), "the OK's label is not on it");
		Assert.False(notice.btnJoinAlliance.gameObject.activeInHierarchy || notice.btnCreateAlliance.gameObject.activeInHierarchy || notice.GoBackButton.activeInHierarchy, "a hidden button shows");
	}

	// The help dialog shows one row, its text (from this key) and closes by its OK (its label on
	// it).
	public static void AssertHelpShownAndClosed(string key)
	{
		RunUntil(() => IsOpen("helpContentDialog"));
		AskQuestionItem row = UnityEngine.Object.FindObjectsOfType<AskQuestionItem>().Single(i => i.gameObject.activeInHierarchy);
		Assert.Contains(key, row.description.text);
		HelpContentDialog help = Shown<HelpContentDialog>();
		Assert.True(help.lblOK.transform.parent == help.btnOk.transform && help.lblOK.text == PrivetorUtilities.DI18n.T("common.ok"), "the OK's label is not on it");
		Press(Shown<HelpContentDialog>().btnOk);
		RunUntil(() => !IsOpen("helpContentDialog"));
	}

	// The officer quarter's building opens the general dialog (on its recruit page).
	GeneralDialog OpenOfficerQuarter()
	{
		TapSlot(CityProxy.GetInstance().City.GetBuildingByType("OfficerQuarter").slot);
		RunUntil(() => IsOpen("generalDlg"));
		GeneralDialog dialog = Shown<GeneralDialog>();
		RunUntil(() => dialog.recruitGeneralPage.free_item != null);
		return dialog;
	}

	// The officer quarter's recruit page lists the draws; the free one brings a general, shown
	// on the result page; the ten-draw the player's rubies don't reach asks for the store instead.
	[Fact]
	public void TheFreeDrawRecruitsAGeneral()
	{
		Host.Exceptions.Clear();
		GeneralDialog dialog = OpenOfficerQuarter();
		PaidDraw(dialog);
		// The recruit page's rows are its draws, no blank row (its row templates are prefabs).
		Assert.DoesNotContain(dialog.recruitGeneralPage.GetComponentsInChildren<GachaListItem>(), i => i.vo == null);
		// A row shows the jackpot label only if a jackpot row, no blank token price, and the free row
		// no empty price group.
		GachaFreeListItem free = dialog.recruitGeneralPage.free_item;
		Assert.DoesNotContain(dialog.recruitGeneralPage.GetComponentsInChildren<GachaListItem>(), i => i.LuckyLabel.gameObject.activeInHierarchy && i.type != "jackpot_event");
		Assert.All(dialog.recruitGeneralPage.GetComponentsInChildren<GachaListItem>(), i => NoBlankPrice(i.itemLabel, i.itemImage));
		NoBlankPrice(free.itemTenLabel, free.itemTenImage);
		Assert.DoesNotContain(free.GetComponentsInChildren<SaleGroup>(true), g => g.gameObject.activeInHierarchy);
		// The dialog holds each of its pages once (made from their prefabs, no blank one beside).
		Assert.All(new Component[] { dialog.recruitGeneralPage, dialog.recruitGeneralResultPage, dialog.gachaDetail, dialog.generalList, dialog.generalDetail,
			dialog.upgradeAndMergeBasicPage, dialog.upgradeGeneralPage, dialog.mergeGeneralPage, dialog.assignGeneralPage, dialog.assistantGeneralPage },
			p => Assert.Single(dialog.GetComponentsInChildren<MonoBehaviour>(true), c => c.GetType() == p.GetType()));
		Listen("requestPaymentList");
		int generals = GeneralProxy.Instance.generals.Count;
		Press(free.buyButton);
		RunUntil(() => GeneralProxy.Instance.generals.Count == generals + 1 && dialog.CurrentPageID == GeneralDialog.RECRUIT_GENERAL_RESULT_ID);
		Assert.True(Requested("POST api/cities/" + GameServer.CAPITAL_ID + "/generals/gacha 200"));
		Assert.Equal(0, GeneralProxy.Instance.free_times);
		// The quality 1 general, shown once the draw's effect ends, takes no assistants: its icon
		// (the paid draw's quality 3 general's before) shows no assistant circles.
		RunUntil(() => dialog.recruitGeneralResultPage.resultOne.gameObject.activeInHierarchy);
		Assert.DoesNotContain(dialog.recruitGeneralResultPage.resultOne.generalIcon.AssistantCircleList, c => c.gameObject.activeInHierarchy);

		BackFromDraw(dialog);
		// A draw row's picture opens the single draw's detail, with its general; its draw draws
		// as the row's buy does (back to the detail), a general's icon shows that general, its back
		// returns to the recruit page. The ads carousel's picture opens the ten draw's detail.
		GachaDetail detail = OpenGachaDetail(dialog, () => Press(Draw(GameServer.GACHA_TIME_1).bgTexture), GameServer.GACHA_TIME_1);
		Press(detail.btnGacha);
		RunUntil(() => GeneralProxy.Instance.generals.Count == generals + 2 && dialog.CurrentPageID == GeneralDialog.RECRUIT_GENERAL_RESULT_ID);
		// The result page's draw button draws the same again; its mask, shown while the draw's
		// effect plays, takes the player's click and does nothing.
		RecruitGeneralResultPage result = dialog.recruitGeneralResultPage;
		RunUntil(() => result.GachaButton.gameObject.activeInHierarchy);
		NoBlankPrice(result.GachaButton.itemLabel, result.GachaButton.itemImage);
		Press(result.GachaButton);
		RunUntil(() => GeneralProxy.Instance.generals.Count == generals + 3 && result.Mask.activeInHierarchy);
		Press(result.Mask.transform);
		Assert.Equal(GeneralDialog.RECRUIT_GENERAL_RESULT_ID, dialog.CurrentPageID);
		Assert.Equal(100 - 3 * GameServer.GACHA_TIME_1_RUBIES, server.City.Rubies);
		Assert.Equal(server.City.Rubies, PlayerProxy.Instance.PlayerVO.rubies);
		BackFromDraw(dialog);
		Assert.Equal(GeneralDialog.GACHA_DETAIL_ID, dialog.CurrentPageID);
		GeneralIcon icon = detail.tabGanerals.GetComponentsInChildren<GeneralIcon>().First(i => i.general != null);
		Press(icon);
		RunUntil(() => IsOpen("GNEERAL_DETAIL"));
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<GeneralDetail>(), d => d.gameObject.activeInHierarchy && d.Data == icon.general);
		PressClose("GNEERAL_DETAIL");
		Press(detail.transform.Find("BackButton"));
		Assert.Equal(GeneralDialog.RECRUIT_GENERAL_ID, dialog.CurrentPageID);
		OpenGachaDetail(dialog, () => Press(Shown<AdsPic>().image), GameServer.GACHA_TIME_10);
		Press(detail.transform.Find("BackButton"));
		Press(Draw(GameServer.GACHA_TIME_10).buyButton);
		RunUntil(() => listener.HasHeard("requestPaymentList"));
		Assert.Equal(4, requests.Count(r => r.Contains("/generals/gacha ")));
		Assert.Empty(Host.Exceptions);
	}

	// A draw's token price, if shown, is filled (its label and image).
	static void NoBlankPrice(UILabel label, UISprite image)
	{
		Assert.False(label.gameObject.activeInHierarchy && string.IsNullOrEmpty(label.text) || image.gameObject.activeInHierarchy && string.IsNullOrEmpty(image.spriteName));
	}

	// The recruit page's row of a draw.
	static GachaListItem Draw(int id) { return UnityEngine.Object.FindObjectsOfType<GachaListItem>().First(i => i.vo != null && i.vo.id == id); }

	// The player opens a draw's detail (from its row's or the carousel's picture): it shows the
	// draw's generals.
	static GachaDetail OpenGachaDetail(GeneralDialog dialog, Action open, int id)
	{
		open();
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.GACHA_DETAIL_ID);
		GachaDetail detail = dialog.gachaDetail;
		Assert.Equal(id, ((GachaDetail.OpenRequest)detail.Data).gacha.id);
		Assert.Equal(new[] { GameServer.GENERAL_TEMPLATE_RARE }, detail.tabGanerals.GetComponentsInChildren<GeneralIcon>().Where(i => i.gameObject.activeInHierarchy).Select(i => i.general.template.id));
		NoBlankPrice(detail.btnGacha.itemLabel, detail.btnGacha.itemImage);
		return detail;
	}

	// In the officer quarter's general dialog, the assign tab's defense slot takes the player's
	// general from the general list, and its dismiss button takes it off again.
	[Fact]
	public void AGeneralIsAssignedToASlotAndDismissedFromIt()
	{
		Host.Exceptions.Clear();
		GeneralDialog dialog = OpenOfficerQuarter();
		PaidDraw(dialog);
		OpenAssignTab(dialog);
		// Each row holds its one slot (made from the slot prefab), no blank one beside it.
		Assert.All(dialog.assignGeneralPage.assignItem, r => Assert.Same(r.mainSlot, r.GetComponentsInChildren<UpgradeGeneralSlot>(true).Single()));
		// The info button shows the assign info (its four rows, the one info), its close hides it.
		Press(dialog.assignGeneralPage.transform.Find("InfoButton"));
		AssignGeneralInfo info = dialog.assignGeneralPage.GetComponentsInChildren<AssignGeneralInfo>(true).Single();
		Assert.True(info.gameObject.activeInHierarchy && info.infoItem.Length == 4 && info.infoItem.All(r => r != null));
		Press(info.transform.Find("CloseButton"));
		Assert.False(info.gameObject.activeInHierarchy);
		AssignGeneralItem slot = dialog.assignGeneralPage.assignItem[1];
		Press(slot.mainSlot);
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.GENERAL_LIST_ID && dialog.generalList.tableView.CellForRowAtIndexPath(0) != null);
		// A returning player's general list row opens its general (no tutorial).
		Press(((GeneralListItem)dialog.generalList.tableView.CellForRowAtIndexPath(0)).ui_icon);
		RunUntil(() => IsOpen("GNEERAL_DETAIL"));
		PressClose("GNEERAL_DETAIL");
		Press(RowOf(dialog, GeneralProxy.Instance.generals[GameServer.FIRST_GENERAL]));

		RunUntil(() => slot.GVO != null && Requested("POST api/player/assign_general 200"));
		Assert.Equal(GameServer.FIRST_GENERAL, PlayerProxy.Instance.PlayerVO.assigned_generals[1]);

		Press(slot.dismissBtn.transform);
		RunUntil(() => slot.GVO == null && Requested("POST api/player/unassign_general 200"));
		Assert.Equal(0, PlayerProxy.Instance.PlayerVO.assigned_generals[1]);

		// The paid draw's general, of four skills, takes the slot: his four skills show, a row
		// each; the page opened again shows them still, and his dismiss takes him off.
		GeneralVO paid = GeneralProxy.Instance.generals.Values.Single(g => g.template.id == GameServer.GENERAL_TEMPLATE_RARE);
		Assert.Equal(4, paid.skills.Count);
		Press(slot.mainSlot);
		Press(RowOf(dialog, paid));
		RunUntil(() => slot.GVO != null && slot.GVO.id == paid.id && Requested("POST api/player/assign_general 200"));
		Func<IEnumerable<string>> skills = () => slot.propertygroup.Where(g => g.activeInHierarchy).Select(g => g.transform.Find("propertyInfo").GetComponentInChildren<UILabel>().text);
		Assert.Equal(paid.skills.Select(k => k.name), skills());
		Press(dialog.buttonList.buttonList[(int)GeneralConsts.GeneralDialogButtonStatus.GENERALLIST].target);
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.GENERAL_LIST_ID);
		OpenAssignTab(dialog);
		Assert.Equal(paid.skills.Select(k => k.name), skills());
		Press(slot.dismissBtn.transform);
		RunUntil(() => slot.GVO == null && requests.Count(r => r == "POST api/player/unassign_general 200") == 2);
		Assert.Empty(Host.Exceptions);
	}

	// The general dialog's assign tab, its four slots.
	static void OpenAssignTab(GeneralDialog dialog)
	{
		Press(dialog.buttonList.buttonList[(int)GeneralConsts.GeneralDialogButtonStatus.ASSIGNGENERAL].target);
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.ASSIGN_GENERAL_ID && dialog.assignGeneralPage.assignItem.Count == 4);
	}

	// The officer quarter's general dialog on its upgrade tab, with two generals drawn (the free
	// draw and a single one) beside the player's (one of them leads the march holding the wild).
	GeneralDialog UpgradeTabWithTwoDrawnGenerals()
	{
		GeneralDialog dialog = OpenOfficerQuarter();
		int generals = GeneralProxy.Instance.generals.Count;
		Press(dialog.recruitGeneralPage.free_item.buyButton);
		RunUntil(() => GeneralProxy.Instance.generals.Count == generals + 1);
		BackFromDraw(dialog);
		PaidDraw(dialog);
		OpenUpgradeTab(dialog);
		return dialog;
	}

	// A single draw paid in rubies (a general of quality 3), and back from its result.
	void PaidDraw(GeneralDialog dialog)
	{
		int generals = GeneralProxy.Instance.generals.Count;
		Press(Draw(GameServer.GACHA_TIME_1).buyButton);
		RunUntil(() => GeneralProxy.Instance.generals.Count == generals + 1 && dialog.CurrentPageID == GeneralDialog.RECRUIT_GENERAL_RESULT_ID);
		BackFromDraw(dialog);
	}

	// The player waits for the draw's effect to end and presses the result page's back.
	static void BackFromDraw(GeneralDialog dialog)
	{
		RunUntil(() => dialog.recruitGeneralResultPage.BackButton.activeInHierarchy);
		Press(dialog.recruitGeneralResultPage.BackButton.transform);
	}

	// The general dialog's upgrade tab.
	void OpenUpgradeTab(GeneralDialog dialog)
	{
		Press(dialog.buttonList.buttonList[(int)GeneralConsts.GeneralDialogButtonStatus.UPGRADEANDMERGE].target);
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.UPGRADE_AND_MERGE_ID);
	}

	// The general list's sort button opens its filter; its confirm filters the list.
	static GeneralFilterDialog Filter(GeneralDialog dialog)
	{
		Press(dialog.generalList.btSort);
		RunUntil(() => IsOpen("GENERAL_FILTER_DIALOG"));
		return Shown<GeneralFilterDialog>();
	}

	static void Confirm(GeneralFilterDialog filter)
	{
		Press(filter.ui_btConfirm);
		RunUntil(() => !IsOpen("GENERAL_FILTER_DIALOG"));
	}

	// The general list's row (on the general dialog's list page).
	static GeneralListItem Row(GeneralDialog dialog, int row)
	{
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.GENERAL_LIST_ID && dialog.generalList.tableView.CellForRowAtIndexPath(row) != null);
		return (GeneralListItem)dialog.generalList.tableView.CellForRowAtIndexPath(row);
	}

	// The general list's row of a general not marching (no mark after his name).
	static GeneralListItem RowOf(GeneralDialog dialog, GeneralVO general)
	{
		return Enumerable.Range(0, GeneralProxy.Instance.generals.Count).Select(r => Row(dialog, r)).First(r => r.ui_name.text.EndsWith(general.name));
	}

	// The upgrade tab enhances the general list's first general with the two others, chosen
	// from the list (the preview shows the exp they give; the marching general is no choice); they
	// leave the roster, the enhanced general has that exp and its details show.
	[Fact]
	public void AGeneralIsEnhancedWithTwoOthers()
	{
		Host.Exceptions.Clear();
		GeneralDialog dialog = UpgradeTabWithTwoDrawnGenerals();
		Press(dialog.upgradeAndMergeBasicPage.UpgradeButton.transform);
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.UPGRADE_GENERAL_ID);
		UpgradeGeneralPage page = dialog.upgradeGeneralPage;
		Press(page.mainSlotGroup.GetComponentInChildren<UpgradeGeneralSlot>());
		// The list's filter: all races but the generals' (the second) off and the time sort,
		// the list keeps them; that race off too, it shows none; on again, with the rarity sort.
		GeneralFilterDialog filter = Filter(dialog);
		foreach (int race in new[] { 0, 2, 3 }) Press(filter.ui_races[race]);
		Press(filter.ui_time_bt);
		Assert.Equal(new[] { false, true, false, false }, filter.ui_race_selected.Select(r => r.gameObject.activeSelf));
		Confirm(filter);
		Assert.NotNull(Row(dialog, 2));
		filter = Filter(dialog);
		Press(filter.ui_races[1]);
		Confirm(filter);
		Assert.True(dialog.generalList.ui_nogeneral.gameObject.activeInHierarchy);
		filter = Filter(dialog);
		Press(filter.ui_races[1]);
		Press(filter.ui_rare_bt);
		Confirm(filter);
		Press(Row(dialog, 0));
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.UPGRADE_GENERAL_ID && page.SelectMainGeneral != null);
		int main = page.SelectMainGeneral.id;

		Press(page.subSlotGroups[0].GetComponentInChildren<UpgradeGeneralSlot>());
		// The list counts the generals against the officer quarter's capacity, in white.
		Row(dialog, 0);
		Assert.Matches(@"\[ffffff\]\d+/10$", dialog.generalList.ui_card.text);
		// The feeders' filter shows the lead general's four skills, which keep its race; no
		// feeder has all four; the first alone.
		filter = Filter(dialog);
		foreach (GameObject skill in filter.ui_skills) Press(skill.transform);
		Assert.All(filter.ui_skill_selected, s => Assert.True(s.gameObject.activeInHierarchy));
		Assert.Equal(new[] { false, true, false, false }, filter.ui_race_selected.Select(r => r.gameObject.activeSelf));
		Confirm(filter);
		Assert.True(dialog.generalList.ui_nogeneral.gameObject.activeInHierarchy);
		filter = Filter(dialog);
		foreach (int skill in new[] { 1, 2, 3 }) Press(filter.ui_skills[skill].transform);
		Confirm(filter);
		Press(Row(dialog, 1));
		Press(Row(dialog, 0));
		Press(dialog.generalList.btConfirm);
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.UPGRADE_GENERAL_ID && page.SelectSource.Count == 2);
		Assert.EndsWith("[00FF00]" + 2 * GameServer.BASE_XP_FOR_ABSORB + "[-]", page.lblExp.text);
		Press(page.btnUpgradeGeneral);
		RunUntil(() => IsOpen("GNEERAL_DETAIL"));
		Assert.True(Requested("POST api/cities/" + GameServer.CAPITAL_ID + "/generals/enhance 200"));
		Assert.Equal(new[] { main }, GeneralProxy.Instance.generals.Keys.Where(id => id != CityProxy.GetInstance().City.GetMarchById(9).general_id));
		Assert.Equal(2 * GameServer.BASE_XP_FOR_ABSORB, GeneralProxy.Instance.generals[main].xp);
		// Its details list its four skills, each open.
		GeneralDetail detail = UnityEngine.Object.FindObjectsOfType<GeneralDetail>().Single(d => d.gameObject.activeInHierarchy && d.Data != null);
		Assert.Equal(new[] { "+", "+", "+", "+" }, detail.GetComponentsInChildren<SkillDetailItem>().Select(r => r.skillValue.text.Substring(0, 1)));
		// A skill row shows its expand button, not its fold; the expand unfolds the row (its
		// skill's description, next and max level show, the fold in the expand's place), the fold
		// folds it again.
		SkillDetailItem row = detail.GetComponentsInChildren<SkillDetailItem>().First();
		SkillDetailDetailsSubItem level = row.GetComponentInChildren<SkillDetailDetailsSubItem>();
		GeneralVO.GeneralSkill shown = GeneralProxy.Instance.generals[main].skills[row.itemIdx];
		Func<bool> open = () => new Component[] { row.detailDesc, row.nextLv, row.nextLvlVal, row.maxLv, row.maxLvVal }.All(c => c.gameObject.activeInHierarchy);
		Assert.True(level.expandButton.activeInHierarchy && !level.foldButton.activeInHierarchy && !open());
		Press(level.expandButton.transform);
		RunUntil(() => open());
		Assert.Equal(shown.desc, row.detailDesc.text);
		Assert.Equal("+" + SkillDetails.GetSkillValueDesc(shown.next), row.nextLvlVal.text);
		Assert.Equal("+" + SkillDetails.GetSkillValueDesc(shown.max), row.maxLvVal.text);
		Assert.True(level.foldButton.activeInHierarchy && !level.expandButton.activeInHierarchy);
		Press(level.foldButton.transform);
		RunUntil(() => !row.skillDetailsEx.activeInHierarchy);
		Assert.True(level.expandButton.activeInHierarchy && !level.foldButton.activeInHierarchy && !open());
		Assert.Empty(Host.Exceptions);
	}

	// The upgrade tab's evolve page merges a general into the general list's first one (the
	// list offers only a general of its name and merges); the merged one leaves the roster, the
	// other's merges go up and its details show.
	[Fact]
	public void AGeneralIsEvolvedWithAnother()
	{
		Host.Exceptions.Clear();
		GeneralDialog dialog = UpgradeTabWithTwoDrawnGenerals();
		Press(dialog.upgradeAndMergeBasicPage.lblMerge.transform.parent);
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.MERGE_GENERAL_ID);
		MergeGeneralPage page = dialog.mergeGeneralPage;
		Press(page.baseSlot);
		Press(Row(dialog, 0));
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.MERGE_GENERAL_ID);
		Press(page.otherSlot);
		Press(Row(dialog, 0));
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.MERGE_GENERAL_ID && page.mergeButton.isEnabled);
		Press(page.mergeButton);
		RunUntil(() => IsOpen("GNEERAL_DETAIL"));
		Assert.True(Requested("POST api/cities/" + GameServer.CAPITAL_ID + "/generals/evolve 200"));
		Assert.Equal(new[] { 0, 0, 1 }, GeneralProxy.Instance.generals.Values.Select(g => g.merged_times).OrderBy(t => t));
		// The list tab's row opens its general's details, whose help shows and hides, and
		// whose merge opens the evolve page on that general.
		PressClose("GNEERAL_DETAIL");
		Press(dialog.buttonList.buttonList[(int)GeneralConsts.GeneralDialogButtonStatus.GENERALLIST].target);
		Press(Row(dialog, 0).ui_icon);
		RunUntil(() => IsOpen("GNEERAL_DETAIL"));
		GeneralDetail detail = UnityEngine.Object.FindObjectsOfType<GeneralDetail>().Single(d => d.gameObject.activeInHierarchy && d.Data != null);
		GeneralVO general = (GeneralVO)detail.Data;
		Press(detail.transform.Find("HelpButton"));
		GeneralDetailHelp help = Shown<GeneralDetailHelp>();
		Press(help.lblOK.transform.parent);
		Assert.False(help.gameObject.activeInHierarchy);
		Press(detail.btnMerge);
		RunUntil(() => !IsOpen("GNEERAL_DETAIL") && dialog.CurrentPageID == GeneralDialog.MERGE_GENERAL_ID);
		Assert.Equal(general.name, page.baseSlot.generalName.text);
		Assert.Empty(Host.Exceptions);
	}

	// Two single draws (paid in rubies) bring two generals of quality 3; the upgrade tab's
	// assistant page takes one as the lead general, whose open slot takes the other as assistant
	// (the slot behind it stays locked).
	[Fact]
	public void AGeneralOfQualityThreeTakesAnAssistant()
	{
		Host.Exceptions.Clear();
		GeneralDialog dialog = OpenOfficerQuarter();
		PaidDraw(dialog);
		PaidDraw(dialog);
		OpenUpgradeTab(dialog);
		Press(dialog.upgradeAndMergeBasicPage.Assistant.transform);
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.ASSISTANT_GENERAL_ID);
		AssistantGeneralPage page = dialog.assistantGeneralPage;
		Press(page.mainSlotGroup.GetComponentInChildren<UpgradeGeneralSlot>());
		Press(Row(dialog, 0));
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.ASSISTANT_GENERAL_ID && page.SelectMainGeneral != null);
		GeneralVO lead = page.SelectMainGeneral;

		Press(page.subSlotGroups[0].GetComponentInChildren<UpgradeGeneralSlot>());
		Press(Row(dialog, 0));
		RunUntil(() => Requested("POST api/cities/" + GameServer.CAPITAL_ID + "/generals/" + lead.id + "/slot_swap 200")
			&& page.subSlotGroups[0].GetComponentInChildren<UpgradeGeneralSlot>().GeneralVO != null);
		int assistant = GeneralProxy.Instance.generals.Values.Single(g => g.quality == 3 && g.id != lead.id).id;
		Assert.Equal(new[] { assistant, -1 }, lead.assistantGeneralList);
		Assert.False(page.subSlotGroups[1].GetComponentInChildren<UpgradeGeneralSlot>().canClick);
		// Its back returns to the upgrade tab.
		Press(page.transform.Find("BackButton"));
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.UPGRADE_AND_MERGE_ID);
		Assert.Empty(Host.Exceptions);
	}

	// The settings' refresh starts the game again, to the city view.
	void RefreshFromSettings()
	{
		Chrome.OpenSettings();
		// The settings shown, once the dialog closed before them has gone.
		RunUntil(() => UnityEngine.Object.FindObjectsOfType<BasicDialog>().All(d => d.ID == "settingsDialog" && d.TransitionComplete));
		UIButton refresh = Shown<SettingsDialog>().SettingsPanel.list.HelpSettings.btnRefresh;
		AssertPressable(refresh.gameObject);
		refresh.SendMessage("OnClick");
		RunUntil(() => MainContainer.Instance == null || !PlayerHost.CityViewUp());
		Assert.True(Host.RunUntil(PlayerHost.CityViewUp, 900), "the game did not start again");
	}

	// The recommended quest's claim pays the exp of a level; the settings' refresh starts the
	// game again, which shows the level-up with the level reached; its claim pays the level's
	// rewards into the capital.
	[Fact]
	public void AQuestsExpReachesALevelWhoseRewardsAreClaimed()
	{
		Host.Exceptions.Clear();
		Chrome.SendMessage("OpenQuests");
		RunUntil(() => IsOpen("quests"));
		Press(Shown<QuestsSummary>().RecommendedQuestItem.ClaimButton);
		RunUntil(() => Requested("POST api/player_quests/claim.json 200"));
		PressClose("quests");
		RefreshFromSettings();
		RunUntil(() => IsOpen("levelup"));
		LevelUp levelUp = Shown<LevelUp>();
		Assert.EndsWith(" " + (GameServer.PLAYER_LEVEL + 1), levelUp.level.text);
		long food = CityProxy.GetInstance().City.resources["food"];

		Press(levelUp.btnClaim.transform);
		RunUntil(() => Requested("POST api/player/claim_levelup 200") && !IsOpen("levelup"));
		Assert.True(CityProxy.GetInstance().City.resources["food"] >= food + 1000 * (GameServer.PLAYER_LEVEL + 1));
		Assert.Empty(PlayerProxy.Instance.PlayerVO.levelup_message);
		Assert.Empty(Host.Exceptions);
	}

	// The store's packages listed (by the ruby button's payment dialog) bring the beginner
	// protection's check: its dialog offers the extension at the store's price (the chrome's icon
	// stays hidden, as no safety boost runs); the payment dialog and its
	// spend reward closed, its purchase goes to the store with the protection's product and stays
	// unpaid (the store cancels it).
	[Fact]
	public void TheProtectionsExtensionIsBoughtAndStaysUnpaid()
	{
		Host.Exceptions.Clear();
		Press(Chrome.header.buyRubiesButton);
		RunUntil(() => IsOpen("paymentDialog") && IsOpen("blueLightDialog") && IsOpen("beginner_protection_dialog"));
		PressClose("blueLightDialog");
		PressClose("paymentDialog");
		RunUntil(() => Dialogs.OpenedDialogIdentifiers.SequenceEqual(new[] { "beginner_protection_dialog" }));
		Assert.False(Chrome.beginnerProtectionGroup.activeInHierarchy);
		BeginnerProtectionDialog protection = Shown<BeginnerProtectionDialog>();
		Assert.Equal(StoreKitPayment.PRICE, protection.lblPrice.text);
		string canceled = null;
		Action<string> heard = e => canceled = e;
		StoreKitManager.purchaseCanceledEvent += heard;
		Press(protection.btnPurchase.transform.parent);
		RunUntil(() => canceled != null);
		StoreKitManager.purchaseCanceledEvent -= heard;
		Assert.Equal("unpaid", canceled);
		Assert.DoesNotContain(requests, r => r.StartsWith("POST api/pay"));
		Assert.Empty(Host.Exceptions);
	}

	// The quests dialog's campaign tab, which shows the campaign map.
	internal static void OpenCampaignMap()
	{
		Chrome.SendMessage("OpenQuests");
		RunUntil(() => IsOpen("quests"));
		Press(Shown<QuestsDialog>().tabPanel.Navigation.GetButtonAt(1));
		RunUntil(() => StageTile(1) != null);
	}

	// The campaign map's tile of a stage.
	internal static CampaignMapTile StageTile(int stage)
	{
		return UnityEngine.Object.FindObjectsOfType<CampaignMapTile>().FirstOrDefault(t => t.npcid == stage);
	}

	// The quests dialog's campaign tab shows the campaign map; the player's stage opens its
	// dialog, whose attack opens the march dialog, and the march with the troops the stage
	// recommends attacks the stage. Once the march has arrived, the chrome's mail lists the
	// stage's report (the battle fought there); a quest's claim brings the player (his stage and
	// its report), and the campaign map shows the stage's report, which its tap opens, and the
	// next stage open, in the same session. The settings' refresh then starts the game again with
	// the march (and its general) coming home. The march's general is one of two paid draws', of
	// quality 3 (one assistant slot open, one locked), which tops the march dialog's general list;
	// its open slot, pressed there, offers the other, which the march takes as its assistant. Its
	// locked slot shows the unlock item in the item pop-up, whose unlock, none held, is refused
	// (the dialogs closed, one is bought in the shop, which, held, offers it only to buy, among
	// all items and the held ones); held, it opens the slot.
	[Fact]
	public void TheCampaignMapAttacksThePlayersStage()
	{
		Host.Exceptions.Clear();
		GeneralDialog generalDialog = OpenOfficerQuarter();
		PaidDraw(generalDialog);
		PaidDraw(generalDialog);
		PressClose("generalDlg");
		MarchSwapPanel march = null;
		SelectAssistantGeneralList generals = null;
		Action openMarch = () => {
			OpenCampaignMap();
			Press(StageTile(1).building);
			RunUntil(() => IsOpen("campaign"));
			Press(Shown<CampaignDialog>().transform.Find("AttackButton"));
			RunUntil(() => IsOpen("marchDialog"));
			march = Shown<MarchSwapPanel>();
			generals = (SelectAssistantGeneralList)march.selectGeneralList;
			while (march.CurrentPageID != "selectGeneralList") Press(march.nextButton);
			Press(generals.SlotsList[1]);
			Press(Shown<ItemPopuPanel>().ClaimButton);
		};
		openMarch();
		RunUntil(() => Requested("POST api/player_items/" + GameServer.UNLOCK_ITEM + ".json 422") && IsOpen(ConfirmationMediator.DIALOG_ID));
		CloseConfirmation();
		Assert.True(generals.SlotsList[1].canLock);
		foreach (string id in Dialogs.OpenedDialogIdentifiers.ToArray()) PressClose(id);
		RunUntil(() => !IsOpen("quests"));
		Chrome.SendMessage("OpenShopItem");
		RunUntil(() => IsOpen("shopDialog"));
		Press(Shown<ShopDialog>().Navigation.GetButtonAt(3));
		ShopDialog shop = Shown<ShopDialog>();
		Func<ShopListItemEx> unlock = () => shop.tableView.VisibleItems.OfType<ShopListItemEx>().FirstOrDefault(r => ((ShopItemVO)r.Data).name == GameServer.UNLOCK_ITEM);
		RunUntil(() => unlock() != null);
		Press(unlock().buyButton);
		RunUntil(() => PlayerProxy.Instance.PlayerVO.GetItemQuantity(GameServer.UNLOCK_ITEM) == 1);
		// Held, it is offered only to buy, in the shop and among the held items (its use needs a slot).
		foreach (UICheckbox filter in new[] { shop.OwnedCheckBox, shop.AllCheckBox }) {
			Press(filter);
			RunUntil(() => unlock() != null && ((ShopItemVO)unlock().Data).ownedNum == 1);
			Assert.Equal(new[] { true, false, false }, new[] { unlock().buyButton, unlock().useButton, unlock().buyAndUseButton }.Select(b => b.gameObject.activeInHierarchy));
		}
		PressClose("shopDialog");
		openMarch();
		RunUntil(() => Requested("POST api/player_items/" + GameServer.UNLOCK_ITEM + ".json 200") && !generals.SlotsList[1].canLock);
		Assert.Equal(0, PlayerProxy.Instance.PlayerVO.GetItemQuantity(GameServer.UNLOCK_ITEM) + server.PlayerItems[GameServer.UNLOCK_ITEM]);
		Assert.Equal(0, generals.General.assistantGeneralList[1]);
		GeneralVO drawn = null, assistant = null;
		for (int i = 0; i < 5 && march.CurrentPageID != "selectTroopList"; i++)
		{
			if (march.CurrentPageID == "selectGeneralList")
			{
				drawn = generals.General;
				Press(generals.SlotsList[0]);
				RunUntil(() => IsOpen("GENERAL_ASSISTANT"));
				AssistantGeneralPanel choice = Shown<AssistantGeneralPanel>();
				SelectGeneralListItem row = (SelectGeneralListItem)choice.tableView.CellForRowAtIndexPath(0);
				assistant = row.vo.vo;
				Press(row);
				Press(choice.okLabel.transform.parent);
				RunUntil(() => !IsOpen("GENERAL_ASSISTANT"));
				Assert.Equal(assistant, generals.SlotsList[0].GeneralVO);
			}
			Press(march.nextButton);
		}
		march.selectTroopsList.GetItem(2).GetComponent<TroopUnitListItem>().inputTroopNum.text = "40";
		Press(march.marchButton);
		Press(march.marchButton);
		RunUntil(() => Requested("POST api/cities/" + GameServer.CAPITAL_ID + "/marches.json 200"));
		Assert.Equal(drawn.id, server.City.Marches.Last()["general_id"]);
		Assert.Equal(new[] { assistant.id, 0 }, ((List<Dictionary<string, object>>)server.City.GeneralSlots()).Single(g => (int)g["id"] == drawn.id)["slot"]);
		long arrives = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + GameServer.CAMPAIGN_MARCH_SECONDS;
		Assert.Equal(CampaignProxy.kCampaignStatus.ATTACKING, CampaignProxy.Instance.CurCampaignStatus);
		PressClose("quests");

		RunUntil(() => DateTimeOffset.UtcNow.ToUnixTimeSeconds() > arrives);
		Chrome.SendMessage("OpenMessageListDialog");
		RunUntil(() => IsOpen("messageDialog"));
		MessageDialog mail = Shown<MessageDialog>();
		Press(mail.Messages.Navigation.GetButtonAt(1));
		RunUntil(() => mail.Messages.tableView.VisibleItems.OfType<MessageListItem>().Any(r => r.messageVo.from_player_name == "stage 1"));
		PressClose("messageDialog");
		Chrome.SendMessage("OpenQuests");
		RunUntil(() => IsOpen("quests"));
		Press(Shown<QuestsSummary>().RecommendedQuestItem.ClaimButton);
		RunUntil(() => Requested("POST api/player_quests/claim.json 200"));
		Press(Shown<QuestsDialog>().tabPanel.Navigation.GetButtonAt(1));
		RunUntil(() => StageTile(1) != null && StageTile(1).icon.spriteName == "npc_icon_Report" && StageTile(1).icon.gameObject.activeSelf);
		Assert.False(StageTile(2).icon.gameObject.activeSelf);
		Press(StageTile(1).building);
		RunUntil(() => IsOpen("battlereportDialog"));
		// The report's go-back (shown in place of its close button) leaves it, once it has slid in.
		Host.Run(30);
		MainDialog report = Shown<MainDialog>();
		Assert.True(report.GoBackButton.activeInHierarchy && !report.CloseButton.activeInHierarchy);
		Press(report.GoBackButton.transform);
		RunUntil(() => !IsOpen("battlereportDialog"));
		Host.Run(30);
		RefreshFromSettings();
		Assert.Empty(Host.Exceptions);
	}

	// The chrome's quests button lists the manifest's quests; the player claims the two the
	// capital's buildings complete (the recommended one each time), which then leave the list,
	// then the next one's go-to closes the dialog and shows an empty slot, whose tap offers the
	// buildings to build.
	[Fact]
	public void QuestsAreClaimedAndARecommendedOneShowsWhereToBuild()
	{
		Host.Exceptions.Clear();
		Chrome.SendMessage("OpenQuests");
		RunUntil(() => IsOpen("quests"));
		QuestsSummary summary = Shown<QuestsSummary>();
		Assert.Equal("home_build_1", summary.RecommendedQuestID);
		// The dialog shows its one quests page (no blank one beside it).
		Assert.Single(UnityEngine.Object.FindObjectsOfType<QuestsPanel>());

		Press(summary.RecommendedQuestItem.ClaimButton);
		RunUntil(() => summary.RecommendedQuestID == "farm_build_1");
		Press(summary.RecommendedQuestItem.ClaimButton);
		RunUntil(() => summary.RecommendedQuestID == "home_build_2");
		Assert.Equal(new[] { "home_build_1", "farm_build_1" }, server.ClaimedQuests);
		Assert.Equal(2, requests.Count(r => r == "POST api/player_quests/claim.json 200"));
		Assert.DoesNotContain(summary.Quests, q => server.ClaimedQuests.Contains(q.name));

		Listen("opendialog_guidance_task");
		// The go-to of the recommended quest's details.
		Press(summary.RecommendedQuestItem.BackgroundButton.transform);
		Press(Shown<QuestDetails>().GotoButton.transform);
		RunUntil(() => listener.HasHeard("opendialog_guidance_task"));
		Assert.False(IsOpen("quests"));
		Assert.True(MainContainer.Instance.GuidanceMaskFrame.gameObject.activeInHierarchy);
		BuildingSlot slot = ((TaskGuidanceVO)listener.Last("opendialog_guidance_task").Body).goTarget.GetComponent<BuildingSlot>();
		Assert.Null(CityProxy.GetInstance().City.GetBuilding(slot.slotId, "city"));
		Host.Tap(slot.gameObject);
		RunUntil(() => IsOpen("buildingsList"));
		Assert.Empty(Host.Exceptions);
	}
}

// The tutorial of a new account, on a device the stand-in has not seen.
[Collection("Game")]
public class TutorialTests : PlayerPartTest
{
	public TutorialTests() : base(Start.NewDevice, "fteComplete")
	{
	}

	static void Press(Component button) { AssertPressable(button.gameObject); button.SendMessage("OnClick"); Host.Run(10); }

	// The player follows the guidance until done: a storyboard's next, a press or a tap on what a
	// step highlights, a tap through a step's text.
	static void FollowGuidance(Func<bool> done, List<string> storyboards, List<string> highlights)
	{
		for (int i = 0; i < 150 && !done(); i++)
		{
			Storyboard storyboard = MainContainer.Instance.Storyboard;
			GuidanceFrame frame = MainContainer.Instance.GuidanceFrame;
			GuidanceStepVO step = frame.gameObject.activeInHierarchy ? frame.CurrentStep : null;
			if (storyboard != null && storyboard.gameObject.activeInHierarchy)
			{
				storyboards.Add(storyboard.TextLabel.text);
				AssertPressable(storyboard.NextButton.gameObject);
				storyboard.NextButton.SendMessage("OnClick");
			}
			else if (step != null && step.HighlighteObject != null && step.HighlighteObject.Type == GuidanceHighlightedObjectVO.HighlightType.TRIGGER)
			{
				if (highlights.LastOrDefault() != step.HighlighteObject.ID) highlights.Add(step.HighlighteObject.ID);
				GameObject target = (GameObject)step.HighlighteObject.Target;
				if (target.GetComponents<BuildingSlot>().Length > 0) Host.Tap(target); else { AssertPressable(target); target.SendMessage("OnClick"); }
			}
			else if (step != null && step.CompleteNotificationName == null)
			{
				// The first tap shows the whole text, the second goes on.
				Host.Tap(frame.gameObject);
				Host.Run(3);
				Host.Tap(frame.gameObject);
			}
			Host.Run(30);
		}
	}

	// A new device's account's first sign-in shows the terms of service over the Loading
	// scene, and the start waits for them; their accept button hides them and the start goes on to
	// the city. The account starts with the tutorial: its storyboards, then the guidance's
	// steps, each done as the player does (a tap through its text, a press or a tap on what it
	// highlights), the home built and its quest claimed by the offline answers, to its end
	// (fteComplete), when the server ends the account's tutorial.
	[Fact]
	public void ANewAccountPlaysTheTutorialToItsEnd()
	{
		TermsOfService terms = PlayerHost.TermsShown();
		Assert.Equal(string.Join("\n\n", GameServer.TERMS_OF_SERVICE), terms.contentLabel.text);
		Host.Run(60);
		Assert.True(terms.gameObject.activeInHierarchy && GameObject.Find("Loading") != null);
		Assert.False(Requested("GET api/player/post_login 200"));
		Press(PlayerHost.AcceptButton(terms).GetComponent<UIButton>());
		Assert.Null(PlayerHost.TermsShown());
		Assert.True(Host.RunUntil(PlayerHost.CityViewUp, 900), "the start did not go on to the city view");
		Assert.Equal(new[] { GameServer.NAID }, server.TermsSent);
		Host.Exceptions.Clear();
		List<string> storyboards = new List<string>(), highlights = new List<string>();
		FollowGuidance(() => listener.HasHeard("fteComplete"), storyboards, highlights);
		Assert.True(listener.HasHeard("fteComplete"));
		Assert.Equal(new[] { "fte.storyboard.a", "fte.storyboard.b", "fte.storyboard.c", "fte.storyboard.d" }, storyboards);
		Assert.Equal(new[] { "dragonKeepBuilding", "dragonkeepsummonbutton", "ftetaskquesta", "questsPanelCloseButton", "cityEmptySlot",
			"buildingsListHomeItem", "buildingDetailsConstructButton", "questsButton", "claimRecommendedQuestButton",
			"questsPanelCloseButton", "chestDetailsUseButton" }, highlights);
		Assert.DoesNotContain(requests, r => r.Contains("/buildings") || r.Contains("player_quests/claim"));
		Assert.True(Requested("POST api/player/fte_complete 200") && ApplicationVO.fte_complete);

		// The officer quarter's general dialog starts its tutorial (two draws, an enhance),
		// followed to its end; then a general list row opens its general, and the dialog opened
		// again tells the stand-in, which keeps it for the player.
		Assert.False(server.GeneralFteComplete);
		CloseStartDialogs();
		TapSlot(CityProxy.GetInstance().City.GetBuildingByType("OfficerQuarter").slot);
		RunUntil(() => IsOpen("generalDlg"));
		highlights.Clear();
		GeneralDialog dialog = UnityEngine.Object.FindObjectsOfType<GeneralDialog>().First(d => d.gameObject.activeInHierarchy);
		List<string> pages = new List<string>();
		dialog.PageOpened += (s, e) => pages.Add(e.PageID);
		FollowGuidance(() => PlayerProxy.Instance.PlayerVO.general_fte_complete, storyboards, highlights);
		// The highlighted upgrade tab opens the upgrade tab, whose upgrade button the next
		// highlight stands on.
		Assert.Equal(GeneralDialog.UPGRADE_AND_MERGE_ID, pages[pages.IndexOf(GeneralDialog.UPGRADE_GENERAL_ID) - 1]);
		Assert.Equal(new[] { "generalGetFree", "generalGetFreeBackButton", "generalGetTime1", "generalGetFreeBackButton", "generalUpgradeTabButton", "generalUpgradeButton",
			"generalUpgradeMainSlot", "generalListItem", "generalUpgradeSmallSlot", "generalListItem", "generalListConfirmButton", "generalUpgradeConfirmButton" }, highlights);
		Assert.True(Requested("POST api/cities/" + GameServer.CAPITAL_ID + "/generals/enhance 200"));
		PressClose("GNEERAL_DETAIL");
		Press(dialog.buttonList.buttonList[(int)GeneralConsts.GeneralDialogButtonStatus.GENERALLIST].target);
		RunUntil(() => dialog.CurrentPageID == GeneralDialog.GENERAL_LIST_ID && dialog.generalList.tableView.CellForRowAtIndexPath(0) != null);
		Press(((GeneralListItem)dialog.generalList.tableView.CellForRowAtIndexPath(0)).ui_icon);
		RunUntil(() => IsOpen("GNEERAL_DETAIL"));
		PressClose("GNEERAL_DETAIL");
		PressClose("generalDlg");
		RunUntil(() => !IsOpen("generalDlg"));
		TapSlot(CityProxy.GetInstance().City.GetBuildingByType("OfficerQuarter").slot);
		RunUntil(() => server.GeneralFteComplete);
		Assert.Empty(Host.Exceptions);
	}
}
