using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;

// The core part's jobs, each started as the player starts the game (to the city view with the
// main chrome, the start's pop-ups closed) and worked through the chrome, the settings dialog, the
// job bar and the dialogs' buttons against the stand-in game server.
[Collection("Game")]
public class CoreTests : GameTest
{
	// What the game threw while it started; each job's test starts with none.
	readonly System.Exception[] thrownAtStart;

	public CoreTests() : base(Start.Player)
	{
		thrownAtStart = Host.Exceptions.ToArray();
		Host.Exceptions.Clear();
	}

	// The player presses a button he could press.
	static void Press(Component button)
	{
		AssertPressable(button.gameObject);
		button.SendMessage("OnClick");
	}

	static void Press(GameObject button)
	{
		Press(button.transform);
	}

	// The start of a process: no proxy of an earlier test's game.
	// get_server -> login -> loading data -> "Main" -> the city view (the constructor): the
	// Loading scene is gone and the common gameplay init asked for the post-login data. The
	// returning player's sign-in asked for no terms of service; the item info pop-up waits hidden.
	[Fact]
	public void TheStartReachesTheCityViewWithTheChrome()
	{
		Assert.Equal(GameServer.NAID, ApplicationVO.naid);
		Assert.Null(GameObject.Find("Loading"));
		Assert.True(Requested("GET api/player/post_login 200"));
		Assert.Empty(server.TermsSent);
		Assert.False(MainContainer.Instance.itemPopuFrame.gameObject.activeSelf);
		Assert.Empty(thrownAtStart);
	}

	// The player restarts the game (the settings' refresh) while the server refuses
	// connections: after the automatic retries the loading scene's retry dialog tells why; once the
	// server is back, its confirm button starts the requests again, to the city view.
	[Fact]
	public void TheLoadingRetryDialogStartsTheRequestsAgain()
	{
		int port = server.Port;
		server.Stop();
		Press(OpenSettings().SettingsPanel.list.HelpSettings.btnRefresh);
		LoadingSceneConfirmationDialog retry = null;
		RunUntil(() => (retry = ShownConfirmation()) != null);
		Assert.Contains("refused", retry.description.text);
		// The emergency panel waits hidden.
		Assert.False(Facade.LoadingContainer.emergencyPanel.activeInHierarchy);
		server.Start(port);
		Press(retry.confirmButton);
		StartsAgain("the retry");
		Assert.Empty(Host.Exceptions);
	}

	// The chrome's map button shows the map (its tiles and the first visit's guidance), its
	// city button the city again; each second's heart beat adds the city's production.
	[Fact]
	public void TheChromeSwitchesToTheMapAndBackAndTheHeartBeats()
	{
		Chrome.SwitchToMap();
		RunUntil(() => ViewIs(SceneSwitch.ViewType.MAP, MainchromeMediator.ViewState.MAP) && Object.FindObjectsOfType<MapTile>().Length > 0);
		Assert.Equal("misc_showmapview", Guidance.CurrentTaskID);
		Chrome.SwitchToCity();
		RunUntil(PlayerHost.CityViewUp);
		long food = CityProxy.GetInstance().CityResources.resources["food"];
		RunUntil(() => CityProxy.GetInstance().CityResources.resources["food"] > food);
		Assert.Empty(Host.Exceptions);
	}

	// A wild's attack button on the map opens the march dialog, which offers the attack boosts,
	// not only the reinforcement's.
	[Fact]
	public void AnAttackMarchOffersTheAttackBoosts()
	{
		Chrome.SwitchToMap();
		MapTile wild = null;
		RunUntil(() => (wild = Object.FindObjectsOfType<MapTile>().FirstOrDefault(t => t.gameObject.activeInHierarchy && t.coord.x == 100 && t.coord.y == 99)) != null);
		Host.Run(31);
		Host.Tap(wild.bg);
		RunUntil(() => IsOpen("mapPopDialog"));
		Press(Object.FindObjectsOfType<MapPop>().First(p => p.gameObject.activeInHierarchy).btnAttack);
		RunUntil(() => IsOpen("marchDialog"));
		MarchSwapPanel march = Object.FindObjectsOfType<MarchSwapPanel>().First(m => m.gameObject.activeInHierarchy);
		Assert.Equal(ItemConstants.ATTACK_BOOSTS, march.selectBoostList.buffList.Select(b => b.itemvo.name));
		Assert.Empty(Host.Exceptions);
	}

	// Back from the background after a short pause, the game is brought up to date with no
	// reload; after a pause longer than MAX_PAUSED_TIME, the player and the city are loaded again.
	[Fact]
	public void AReturnFromTheBackgroundReloadsTheDataOnlyAfterALongPause()
	{
		Listen("applicationActive");
		Host.Pause(true);
		Host.Pause(false);
		Assert.True(listener.HasHeard("applicationActive"));
		Host.Run(30);
		Host.Pause(true);
		System.Threading.Thread.Sleep((ApplicationProxy.MAX_PAUSED_TIME + 1) * 1000 + 100);
		Assert.False(Requested("GET api/player.json 200") || Requested("GET api/cities/1.json 200"));
		Host.Pause(false);
		RunUntil(() => Requested("GET api/player.json 200") && Requested("GET api/cities/1.json 200"));
		Assert.Empty(Host.Exceptions);
	}

	// A request of the main scene fails (the server gone when the player sends a gift code on the
	// map, where the first visit's guidance runs): the confirmation tells of a network error, and
	// closing it stops the guidance task.
	[Fact]
	public void ClosingANetworkErrorStopsTheGuidanceTask()
	{
		Chrome.SwitchToMap();
		RunUntil(() => Guidance.CurrentTaskID != null);
		GiftGodePanel gift = OpenGiftCodePage();
		server.Stop();
		SendGiftCode(gift, GameServer.GIFT_CODE);
		LoadingSceneConfirmationDialog error = null;
		RunUntil(() => (error = ShownConfirmation()) != null);
		Assert.True((Facade.RetrieveMediator(ConfirmationMediator.NAME) as ConfirmationMediator).HasConfirmationTypeOpened("networkError"));
		Press(error.closeButton);
		RunUntil(() => Guidance.CurrentTaskID == null);
		Assert.False(IsOpen(ConfirmationMediator.DIALOG_ID));
		Assert.Empty(Host.Exceptions);
	}

	// The device's account given an e-mail (the account page's sign-up; a password repeated
	// wrong is refused before anything is sent), signing in with another player's e-mail account (the
	// change account page) switches the game to that player: it starts again and comes back to the
	// city view as them, with their id, name, city, e-mail and session id (the profile's ID line).
	// Signing in with the first e-mail switches back, once refused a wrong password.
	[Fact]
	public void AnEmailLoginSwitchesTheAccountAndBack()
	{
		const string email = "me@example.com", password = "mine-123";
		// The login page's forgot-password opens its page, whose send refuses an empty e-mail before
		// anything is sent, then has the server mail an account's password; back returns to the login
		// page, then to the account page.
		PrivetorAccountPanel guest = OpenAccountPage();
		Press(guest.BtnLogin);
		Host.Run(10);
		SettingsDialog settings = Object.FindObjectOfType<SettingsDialog>();
		Press(settings.PrivetorLoginPanel.lblForgot);
		Host.Run(10);
		Transform send = settings.AccountForgotPanel.transform.Find("BtnSend");
		foreach (string typed in new[] { string.Empty, GameServer.ACCOUNT_EMAIL })
		{
			Type(settings.AccountForgotPanel.input, typed);
			Press(send);
			LoadingSceneConfirmationDialog told = null;
			RunUntil(() => (told = ShownConfirmation()) != null);
			Assert.Equal(PrivetorUtilities.DI18n.T(typed == string.Empty ? "dialogs.settings.warning-email-empty" : "dialogs.settings.send_password_email"), told.description.text);
			Assert.Equal(typed != string.Empty, Requested("POST api/users/forget_password 200"));
			Press(told.closeButton);
			RunUntil(() => !IsOpen(ConfirmationMediator.DIALOG_ID));
		}
		Assert.Equal(new[] { GameServer.ACCOUNT_EMAIL }, server.PasswordMails);
		Assert.Equal(new[] { "PrivetorAccountLoginPanel", "privetorAccountPanel" }, new[] { PressGoBack(), PressGoBack() });
		UIButton create = guest.BtnCreate;
		Press(create);
		Host.Run(10);
		PrivetorLoginPanel signUp = Object.FindObjectOfType<SettingsDialog>().PrivetorLoginPanel;
		foreach (string repeated in new[] { "mine-124", password })
		{
			Type(signUp.txtEmail, email);
			Type(signUp.txtPwd, password);
			Type(signUp.txtRepwd, repeated);
			Press(signUp.btnLogin);
			RunUntil(() => repeated == password ? GameSettings.GetEmail() == email : IsOpen(ConfirmationMediator.DIALOG_ID));
			Assert.Equal(repeated == password, Requested("POST api/signup 200"));
			if (repeated != password) CloseConfirmation();
		}
		// The sign-up closes the settings.
		RunUntil(() => Object.FindObjectOfType<SettingsDialog>() == null);
		PrivetorAccountPanel account = OpenAccountPage();
		Assert.Equal(email, account.lblAccount.text);
		Assert.DoesNotContain(new Component[] { account.BtnLogin, account.BtnCreate, account.BtnGuest }, b => b.gameObject.activeInHierarchy);
		// A wrong old password on the change-password page (sent without retries): the server's
		// refusal shows.
		GameObject changePassword = account.changePwdGroup.transform.FindChild("ChangePwdButton").gameObject;
		Press(changePassword);
		Host.Run(10);
		PrivetorChangePasswordPanel change = Object.FindObjectOfType<SettingsDialog>().PrivetorChangePwdPanel;
		foreach (UIInput input in new[] { change.oldPasswordInput, change.newPasswordInput, change.confirmNewPasswordInput })
			Type(input, input == change.oldPasswordInput ? "wrong-12" : "mine-456");
		Press(change.transform.FindChild("BtnChangePwd"));
		LoadingSceneConfirmationDialog refusal = null;
		RunUntil(() => (refusal = ShownConfirmation()) != null);
		Assert.Equal("wrong password", refusal.description.text);
		Assert.True(Requested("POST api/users/change_password 422"));
		Press(refusal.closeButton);
		RunUntil(() => !IsOpen(ConfirmationMediator.DIALOG_ID));
		// Back from its forgot-password page returns to it, then to the account page; back from the
		// change-account page too.
		Press(change.transform.FindChild("BtnForgotPwd"));
		Host.Run(10);
		Assert.Equal(new[] { "PrivetorChangePassWord", "privetorAccountPanel" }, new[] { PressGoBack(), PressGoBack() });
		Press(account.createGroup.transform.Find("ChangeAccountButton"));
		Host.Run(10);
		// Its save-password box turned on, the next sign-in's password is kept.
		UISprite save = Object.FindObjectOfType<SettingsDialog>().PrivetorChangeAccountPanel.saveCheckBox;
		Press(save);
		Assert.Equal("check_box_1", save.spriteName);
		Assert.Equal("privetorAccountPanel", PressGoBack());
		account = SwitchTo(account, GameServer.ACCOUNT_EMAIL, GameServer.ACCOUNT_PASSWORD);
		Assert.Equal(GameServer.ACCOUNT_NAID.ToString(), GameSettings.GetNaID());
		// That account picked from the page's list of saved e-mails fills in its password.
		Press(account.createGroup.transform.Find("ChangeAccountButton"));
		Host.Run(10);
		PrivetorChangeAccountPanel saved = Object.FindObjectOfType<SettingsDialog>().PrivetorChangeAccountPanel;
		Press(saved.inputPopupList.arrow);
		Press(saved.inputPopupList.grid.GetComponentsInChildren<UILabel>().Single(l => l.text == GameServer.ACCOUNT_EMAIL));
		Assert.Equal(new[] { GameServer.ACCOUNT_EMAIL, GameServer.ACCOUNT_PASSWORD }, new[] { saved.emailInput.text, saved.passwordInput.text });
		Assert.Equal("privetorAccountPanel", PressGoBack());
		SwitchTo(account, email, password, "wrong-123");
		Assert.Equal(GameServer.NAID.ToString(), GameSettings.GetNaID());
		Assert.Empty(Host.Exceptions);
	}

	// The account page's change account button, its page's confirm signs in with another e-mail
	// (first with a wrong password, if one is given: the server refuses it, the account stays): the
	// game starts again as that account's player (the start's pop-ups closed), in its city, its
	// profile's ID line its session id; the account page, shown again, has its e-mail.
	PrivetorAccountPanel SwitchTo(PrivetorAccountPanel account, string email, string password, string wrong = null)
	{
		int started = requests.Count(line => line == "GET api/activities 200");
		Transform changeAccount = account.createGroup.transform.Find("ChangeAccountButton");
		Press(changeAccount);
		Host.Run(10);
		PrivetorChangeAccountPanel change = Object.FindObjectOfType<SettingsDialog>().PrivetorChangeAccountPanel;
		// A tap on the e-mail (to type another) clears the password.
		Type(change.passwordInput, "typed-123");
		Press(change.emailInput);
		Assert.Equal(string.Empty, change.passwordInput.text);
		Transform confirm = change.transform.Find("ConfirmButton");
		string naid = GameSettings.GetNaID();
		foreach (string typed in wrong == null ? new[] { password } : new[] { wrong, password })
		{
			Type(change.emailInput, email);
			Type(change.passwordInput, typed);
			Press(confirm);
			if (typed == password) break;
			RunUntil(() => Requested("POST api/login_by_email 422"));
			Host.Run(10);
			Assert.Equal(naid, GameSettings.GetNaID());
			Assert.True(PlayerHost.CityViewUp());
			CloseConfirmation();
		}
		StartsAgain("the switch to " + email);
		RunUntil(() => requests.Count(line => line == "GET api/activities 200") > started);
		CloseStartDialogs();
		bool other = email == GameServer.ACCOUNT_EMAIL;
		Assert.Equal(new object[] { other ? GameServer.ACCOUNT_PLAYER_ID : GameServer.PLAYER_ID, other ? GameServer.ACCOUNT_PLAYER_NAME : "Player", other ? GameServer.ACCOUNT_CITY_NAME : "Capital" },
			new object[] { PlayerProxy.Instance.PlayerVO.id, PlayerProxy.Instance.PlayerVO.name, CityProxy.GetInstance().City.name });
		Chrome.SendMessage("OnPlayerInfo");
		RunUntil(() => IsOpen("playerInfo"));
		Host.Run(10);
		Assert.Contains(" " + (other ? GameServer.ACCOUNT_SESSION_ID : GameServer.SESSION_ID) + "\n", Object.FindObjectOfType<PlayerInfoDialog>().playerInfoDetail.lblPlayerIdRealm.text);
		PressClose("playerInfo");
		account = OpenAccountPage();
		Assert.Equal(email, account.lblAccount.text);
		return account;
	}

	// A building job longer than the free speed-up: the job bar's speed-up opens the speed-up
	// dialog with the free speed-up and the speed-up items; a held one-minute item takes its minute
	// off the job at the server, which leaves it short enough for the free speed-up to end it.
	[Fact]
	public void AnItemOfTheSpeedUpDialogShortensTheJobAndTheFreeSpeedUpEndsIt()
	{
		JobSpeedupDialog dialog = OpenSpeedUpDialogOfAnUpgrade("Home");
		ShopListItem[] rows = dialog.tableView.VisibleItems.Cast<ShopListItem>().ToArray();
		// No blank row stands shown beside them.
		Assert.Equal(rows.Length, dialog.GetComponentsInChildren<ShopListItem>().Length);
		Assert.Equal(new[] { true, false, false }, rows.Select(r => (r.Data as ShopItemVO).isFreeItem));
		Assert.Equal(new[] { "SpeedUp5m", GameServer.SPEEDUP_ITEM }, rows.Skip(1).Select(r => (r.Data as ShopItemVO).name));
		// The held item's row shows no buy caption, price or mark, nor the free row a price; the row
		// to buy shows its caption and price.
		Assert.DoesNotContain(new Component[] { rows[2].buyButtonlbl, rows[2].buyAndUseButtonlbl, rows[2].saleGemLabel, rows[2].lblRecommend, rows[0].saleGemLabel }, c => c.gameObject.activeInHierarchy);
		Assert.True(rows[1].buyAndUseButtonlbl.gameObject.activeInHierarchy && rows[1].saleGemLabel.gameObject.activeInHierarchy);
		JobVO job = CityProxy.GetInstance().City.GetJob("building", false);
		int runAt = job.run_at;
		Press(rows[2].useButton);
		RunUntil(() => CityProxy.GetInstance().City.GetJob(job.id).run_at <= runAt - 60);
		Assert.Equal(1, PlayerProxy.Instance.PlayerVO.GetItemQuantity(GameServer.SPEEDUP_ITEM));
		Press(dialog.btnInstant);
		RunUntil(() => CityProxy.GetInstance().City.GetJob(job.id) == null && !IsOpen(JobSpeedupDialogMediator.NAME));
		Assert.True(Requested("POST api/player_items/free_speedup 200"));
		Assert.Equal(2, CityProxy.GetInstance().City.GetBuildingByType("Home").level);
		Assert.Empty(Host.Exceptions);
	}

	// The speed-up dialog's instant finish ends the job for the rubies it shows, a long one too
	// (the spy march 7, over 15 minutes out, from its job bar's speed-up): it turns home at the server.
	[Fact]
	public void TheSpeedUpDialogsInstantFinishEndsTheJobForRubies()
	{
		JobSpeedupDialog dialog = OpenSpeedUpDialogOfAnUpgrade("Farm");
		int rubies = PlayerProxy.Instance.PlayerVO.rubies;
		int price = int.Parse(dialog.lblInstantRuby.text);
		Press(dialog.btnInstant);
		RunUntil(() => CityProxy.GetInstance().City.GetJob("building", false) == null && !IsOpen(JobSpeedupDialogMediator.NAME));
		Assert.Equal(rubies - price, PlayerProxy.Instance.PlayerVO.rubies);
		Assert.Equal(2, CityProxy.GetInstance().City.GetBuildingByType("Farm").level);
		// The farm's dialog gone, the job bar's spy march 7, on its march tab (the build tab shows no
		// march); the shown tab pressed again collapses the bar, its arrow expands it.
		RunUntil(() => Object.FindObjectOfType<JobSpeedupDialog>() == null);
		JobView bar = Chrome.jobView;
		JobVO march = bar.marchJobTabs.Keys.Single(j => j.march_id == 7);
		Assert.True(march.RemainingTime() > 15 * 60);
		Assert.False(bar.marchTab.activeInHierarchy);
		Press(bar.btnMarch);
		Assert.True(bar.marchJobTabs[march].activeInHierarchy && !bar.buildTab.activeInHierarchy);
		Press(bar.btnMarch);
		Assert.False(bar.IsExpanded || bar.marchTab.activeInHierarchy);
		Press(bar.toggle);
		Assert.True(bar.IsExpanded && bar.marchTab.activeInHierarchy);
		Press(bar.marchJobTabs[march].transform.FindChild("SpeedupButton"));
		RunUntil(() => System.Array.Exists(Object.FindObjectsOfType<BasicDialog>(), d => d.ID == JobSpeedupDialogMediator.NAME && d.TransitionComplete));
		Press(System.Array.FindLast(Object.FindObjectsOfType<JobSpeedupDialog>(), d => d.gameObject.activeInHierarchy).btnInstant);
		RunUntil(() => CityProxy.GetInstance().City.GetJob(march.id) == null && !IsOpen(JobSpeedupDialogMediator.NAME));
		Assert.Equal("retreating", server.City.Marches.Single(m => (long)m["id"] == 7)["status"]);
		// With no training, the train tab's bar's speed-up opens the garrison's training.
		Press(bar.btnTrain);
		Press(bar.trainTab.GetComponentsInChildren<Transform>().Single(t => t.name == "SpeedupButton"));
		RunUntil(() => IsOpen(TroopDialog.NAME));
		Assert.Empty(Host.Exceptions);
	}

	// A pop-up closed as soon as it shows (the speed-up dialog, by its close button) leaves the
	// city's buildings to tap. An upgrade while the building queue is full goes out once: the
	// server's refusal shows in a confirmation, and closed, the city is tapped again.
	[Fact]
	public void AClosedPopUpLeavesTheCityToTapAndARefusedUpgradeIsShownNotSentAgain()
	{
		OpenSpeedUpDialogOfAnUpgrade("Home");
		PressClose(JobSpeedupDialogMediator.NAME);
		RunUntil(() => !IsOpen(JobSpeedupDialogMediator.NAME));
		Press(OpenDetails("Farm").ConstructButton);
		LoadingSceneConfirmationDialog refusal = null;
		RunUntil(() => (refusal = ShownConfirmation()) != null);
		Assert.Equal("building queue is full", refusal.description.text);
		// Longer than the automatic retries waited.
		Host.Run(90);
		string upgrade = "POST api/cities/1/buildings/" + CityProxy.GetInstance().City.GetBuildingByType("Farm").slot + ".json 422";
		Assert.Single(requests, line => line == upgrade);
		Assert.Equal(1, CityProxy.GetInstance().City.GetBuildingByType("Farm").level);
		Press(refusal.closeButton);
		RunUntil(() => !IsOpen(ConfirmationMediator.DIALOG_ID));
		OpenDetails("Farm");
		Assert.Empty(Host.Exceptions);
	}

	// The settings' gift code page sends the typed code: WELCOME gives its item once; used
	// again, and a wrong code, the page shows the server's refusal.
	[Fact]
	public void AGiftCodeIsClaimedOnceAndAWrongOneRefused()
	{
		GiftGodePanel gift = OpenGiftCodePage();
		int held = PlayerProxy.Instance.PlayerVO.GetItemQuantity(GameServer.GIFT_CODE_ITEM);
		foreach (string[] sent in new[] { new[] { "welcome", "dialogs.giftcode.correct" }, new[] { "WELCOME", "dialogs.giftcode.used" }, new[] { "WELCOME2", "dialogs.giftcode.wrong" } })
		{
			SendGiftCode(gift, sent[0]);
			RunUntil(() => gift.giftCardResult.text == sent[1]);
		}
		Assert.Equal(held + 1, server.PlayerItems[GameServer.GIFT_CODE_ITEM]);
		Assert.Equal("settingsPanel", PressGoBack());
		Assert.Empty(Host.Exceptions);
	}

	// The settings' account page shows the go-back button in place of the close button; back
	// on the settings, the close button shows again and closes them. The settings' sound effects
	// and music boxes turned off mute them; a language chosen in the settings' language list and
	// confirmed with Done is saved, and the game starts again in it (the sound manager's timer
	// ticking into none of the removed game), the sounds still off (saved too), until the boxes
	// turn them on again.
	[Fact]
	public void TheSoundsTurnedOffAndALanguageChosenInTheSettingsAreSavedAndTheGameStartsAgainInIt()
	{
		OpenAccountPage();
		MainDialog dialog = Object.FindObjectsOfType<MainDialog>().Single(d => d.ID == "settingsDialog");
		Assert.Equal(new[] { false, true }, new[] { dialog.CloseButton.activeInHierarchy, dialog.GoBackButton.activeInHierarchy });
		Press(dialog.GoBackButton);
		Host.Run(10);
		Assert.True(dialog.CloseButton.activeInHierarchy);
		PressClose("settingsDialog");
		RunUntil(() => Object.FindObjectOfType<SettingsDialog>() == null);
		SettingsDialog settings = OpenSettings();
		TapSoundBoxes(settings.SettingsPanel.list.GeneralSettings, false);
		SettingsList list = settings.SettingsPanel.list;
		// Its four sections, no blank one beside them.
		Assert.Equal(4, list.GetComponentsInChildren<MonoBehaviour>().Count(m => m is GeneralSettings || m is ServicesSettings || m is AboutSettings || m is HelpSettings));
		// The push notifications' page (its city box turns them off), the device's and the
		// Facebook's (its login refused here), each back; the help's and about's links.
		Press(list.ServicesSettings.btnPushNotification);
		Host.Run(10);
		Press(settings.NotificationDetails.cbx0);
		Assert.False(GameSettings.GetCityNotification());
		Assert.Equal("settingsPanel", PressGoBack());
		Press(list.GeneralSettings.deviceObj);
		Host.Run(10);
		Assert.Equal("deviceDetailsPanel", settings.CurrentPageID);
		// Its HD box (on) turned off asks first, with one close (its own, not its frame's): closed or
		// cancelled, HD stays on; confirmed, the game starts again in SD.
		foreach (int answer in new[] { 0, 1, 2 })
		{
			Press(settings.DeviceSettings.cbx);
			LoadingSceneConfirmationDialog ask = null;
			RunUntil(() => (ask = ShownConfirmation()) != null);
			Assert.Equal(PrivetorUtilities.DI18n.T("confirm.change-sd.description"), ask.description.text);
			Assert.DoesNotContain(Object.FindObjectsOfType<BasicDialog>(), d => d.ID == ConfirmationMediator.DIALOG_ID && d.CloseButton.activeInHierarchy);
			Press(new UIImageButton[] { ask.closeButton, ask.cancelButton, ask.confirmButton }[answer]);
			if (answer == 2) break;
			RunUntil(() => !IsOpen(ConfirmationMediator.DIALOG_ID));
			Assert.True(settings.DeviceSettings.cbx.isChecked && GameSettings.HdSetting);
		}
		StartsAgain("the change to SD");
		Assert.False(GameSettings.HdSetting);
		settings = OpenSettings();
		list = settings.SettingsPanel.list;
		Press(list.ServicesSettings.lblFBSNS.transform.parent);
		Host.Run(10);
		Press(settings.FaceBookSettings.lblBtn.transform.parent);
		Assert.False(ApplicationVO.facebook_connected);
		PressGoBack();
		foreach (UIButton link in new[] { list.HelpSettings.btnBug, list.HelpSettings.btnForums, list.HelpSettings.btnSuggest, list.AboutSettings.btnPrivacy, list.AboutSettings.btnService }) Press(link);
		Transform language = settings.SettingsPanel.list.GeneralSettings.lblLanguage.transform.parent;
		Press(language);
		Host.Run(10);
		SettingLanguageItem french = settings.LanguagePanel.tableView.VisibleItems.Cast<SettingLanguageItem>().First(row => (string)row.Data == "fr");
		Press(french.cbxSettings);
		Transform done = settings.LanguagePanel.lblDone.transform.parent;
		Press(done);
		StartsAgain("the language change");
		Assert.Equal("fr", GameSettings.getGameLanguage());
		Assert.Equal("fr", server.Language);
		GeneralSettings general = OpenSettings().SettingsPanel.list.GeneralSettings;
		Assert.False(general.cbxSfx.isChecked || general.cbxMusic.isChecked);
		Assert.True(Proxy<SoundProxy>("sound").GetChannelMuteStatus(SoundChannel.BGM));
		TapSoundBoxes(general, true);
		// The about's version shows the versions' notes.
		Press(Object.FindObjectOfType<SettingsDialog>().SettingsPanel.list.AboutSettings.btnVersion);
		RunUntil(() => IsOpen("infoBarDlg"));
		Assert.Empty(Host.Exceptions);
	}

	// A move to the exclusive realm (realm 3, from the profile's realms tab, confirmed) starts the
	// game there with the realm's welcome, whose OK closes it.
	[Fact]
	public void TheExclusiveRealmWelcomesThePlayerWhoMovesThere()
	{
		ChooseRealm("3");
		LoadingSceneConfirmationDialog ask = null;
		RunUntil(() => (ask = ShownConfirmation()) != null);
		// The realm rows show no edit-mode check box.
		RealmItem[] rows = Object.FindObjectsOfType<RealmItem>().Where(r => r.gameObject.activeInHierarchy).ToArray();
		Assert.NotEmpty(rows);
		Assert.All(rows, r => Assert.False(r.checkBox.gameObject.activeSelf));
		Assert.Equal(PrivetorUtilities.DI18n.T("exclusive.confirm.tips"), ask.description.text);
		Press(ask.confirmButton);
		StartsAgain("the move");
		RunUntil(() => IsOpen("helpContentDialog"));
		Assert.True(ApplicationVO.IsEsServer());
		HelpContentDialog welcome = Object.FindObjectsOfType<HelpContentDialog>().Single(d => d.gameObject.activeInHierarchy);
		Assert.Equal(PrivetorUtilities.DI18n.T("exclusive.welcome.content"), welcome.GetComponentsInChildren<AskQuestionItem>().Single().description.text);
		Press(welcome.btnOk);
		RunUntil(() => !IsOpen("helpContentDialog"));
		Assert.Empty(Host.Exceptions);
	}

	static GuidanceProxy Guidance { get { return Facade.RetrieveProxy("guidance") as GuidanceProxy; } }

	static bool ViewIs(SceneSwitch.ViewType view, MainchromeMediator.ViewState chrome)
	{
		return MainContainer.Instance.sceneSwitch.CurrentViewType == view
			&& (Facade.RetrieveMediator(MainchromeMediator.NAME) as MainchromeMediator).ViewStateValue == chrome;
	}

	// The game starts again: its city view goes and comes back.
	static void StartsAgain(string after)
	{
		RunUntil(() => MainContainer.Instance == null || !PlayerHost.CityViewUp());
		Assert.True(Host.RunUntil(PlayerHost.CityViewUp, 900), "no city view after " + after);
	}

	// The chrome's settings button, its dialog open.
	static SettingsDialog OpenSettings()
	{
		Chrome.OpenSettings();
		RunUntil(() => IsOpen("settingsDialog"));
		Host.Run(10);
		return Object.FindObjectOfType<SettingsDialog>();
	}

	// The player taps the sound effects and music boxes: the sounds are as the boxes say (on or
	// muted, the music playing too), and saved so.
	static void TapSoundBoxes(GeneralSettings general, bool on)
	{
		Press(general.cbxSfx);
		Press(general.cbxMusic);
		SoundProxy sound = Proxy<SoundProxy>("sound");
		Assert.Equal(new[] { on, on, !on, !on }, new[] { GameSettings.GetSFX(), GameSettings.GetMusic(), sound.GetChannelMuteStatus(SoundChannel.SFX), sound.GetChannelMuteStatus(SoundChannel.BGM) });
		AudioSource[] music = Object.FindObjectsOfType<AudioSource>().Where(a => a.name.StartsWith("BGM/")).ToArray();
		Assert.NotEmpty(music);
		Assert.All(music, a => Assert.Equal(!on, a.mute));
	}

	// The settings' go-back pressed: the page it shows.
	static string PressGoBack()
	{
		GameObject goBack = Object.FindObjectsOfType<MainDialog>().Single(d => d.ID == "settingsDialog").GoBackButton;
		Press(goBack);
		Host.Run(10);
		return Object.FindObjectOfType<SettingsDialog>().CurrentPageID;
	}

	// The settings' account page, from its button in the services.
	static PrivetorAccountPanel OpenAccountPage()
	{
		SettingsDialog settings = OpenSettings();
		Press(settings.SettingsPanel.list.ServicesSettings.btnAccount);
		Host.Run(10);
		return settings.PrivetorAccountPanel;
	}

	// The player types into an input field, which had what was typed before cleared.
	static void Type(UIInput input, string text)
	{
		input.text = string.Empty;
		input.SendMessage("OnSelect", true);
		input.SendMessage("OnInput", text);
	}

	// The settings' gift code page, from its button in the services, which the feature flags of
	// the start's post-login data show.
	GiftGodePanel OpenGiftCodePage()
	{
		RunUntil(() => Requested("GET api/feature_flags.json 200"));
		Host.Run(5);
		ServicesSettings services = OpenSettings().SettingsPanel.list.ServicesSettings;
		Assert.True(services.btnGiftGode.activeSelf);
		Press(services.btnGiftGode);
		Host.Run(10);
		return Object.FindObjectOfType<SettingsDialog>().GiftGodePanel;
	}

	static void SendGiftCode(GiftGodePanel gift, string code)
	{
		Type(gift.CurrentGiftGode, code);
		Transform send = gift.transform.Find("SendButton");
		Press(send);
	}

	// The building tapped: its details open.
	static BuildingDetails OpenDetails(string building)
	{
		BuildingVO tapped = CityProxy.GetInstance().City.GetBuildingByType(building);
		TapSlot(tapped.location == "field" ? BuildingConstants.kFieldSlotBaseIndex + tapped.slot : tapped.slot);
		RunUntil(() => IsOpen("buildingDetails"));
		Host.Run(10);
		return Object.FindObjectOfType<BuildingDetails>();
	}

	// The building tapped, its upgrade button pressed, then its job's speed-up button of the job
	// bar: the speed-up dialog open.
	internal static JobSpeedupDialog OpenSpeedUpDialogOfAnUpgrade(string building)
	{
		// The free speed-up comes with the start's post-login data.
		RunUntil(() => ApplicationVO.free_speedup_base >= 0);
		Press(OpenDetails(building).ConstructButton);
		JobVO job = null;
		RunUntil(() => (job = CityProxy.GetInstance().City.GetJob("building", false)) != null && Chrome.jobView.buildTabs.ContainsKey(job));
		Press(Chrome.jobView.buildTabs[job].transform.FindChild("SpeedupButton"));
		RunUntil(() => IsOpen(JobSpeedupDialogMediator.NAME));
		Host.Run(10);
		return Object.FindObjectOfType<JobSpeedupDialog>();
	}
}
