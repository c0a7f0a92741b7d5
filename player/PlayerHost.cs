// The stand-in Unity player's declarations (not Unity API), in the one place that the start
// (Program.cs) and the tests both use: which root behaviour each scene holds, and what the prefabs the
// game loads hold that the engine stand-in can't tell from the code (Unity saves it in the scenes
// and prefabs, which are not written). One method a part of the game; each declaration a line.
using System;
using UnityEngine;

public static class PlayerHost
{
	// Declares it all (on a host with none yet), with the game's data read from resourcesFolder.
	public static void Declare(string resourcesFolder)
	{
		Host.ResourcesFolder = resourcesFolder;
		Host.RegisterScene("Loading", typeof(LoadingContainer));
		Host.RegisterScene("Main", typeof(MainEnter));
		Host.RegisterPrefab("Prefabs/MainScene/MainResource", typeof(MainResource), typeof(MainContainer));
		Host.RegisterPrefab("Scenes/NCity/CityView", typeof(CityView));
		// A dialog's prefab (its frame, its content) holds the class it is named after.
		Host.PrefabsNamedAfterTheirRoot("Prefabs/Dialogs/");
		Core();
		City();
		Dragon();
		Alliance();
		World();
		Commerce();
		Player();
	}

	static void Core()
	{
		// The dragon keep's chrome waits hidden until MainContainer.LoadDragonKeepChrome shows it.
		Host.StartInactive(typeof(MainContainer), "dragonKeepChrome");
		// The guidance mask makes its squares, a map tile its effect.
		Host.NotSaved(typeof(GuidanceMaskFill), "Square");
		Host.NotSaved(typeof(MapTile), "effect");
		// A tabbed dialog's tab buttons are navigation buttons.
		Host.Saves(typeof(ButtonsListNavigation), "ButtonTemplate1", typeof(NavigationListButton));
		Host.Saves(typeof(UICheckbox), "checkSprite", typeof(UISprite));
		// The confirmation's buttons send it Confirm, Cancel and Close; its tween tells it when done.
		Host.Holds<LoadingSceneConfirmationDialog>(d => Sends(d.gameObject, "Confirm", d.confirmButton, "Cancel", d.cancelButton, "Close", d.closeButton));
		Host.Holds<LoadingSceneConfirmationDialog>(d => d.GetComponent<UITweener>().eventReceiver = d.gameObject);
		// The loading panel's logo shows the English one until the language's own loads.
		Host.Holds<LoadingPanel>(p => p.logo1.mainTexture = Resources.Load("UITextures/loading/en_1") as Texture);
		// The speed-up dialog's instant finish button, the e-mail login page's login button.
		Host.Holds<JobSpeedupDialog>(d => Sends(d.gameObject, "OnInstant", d.btnInstant));
		// The speed-up dialog's progress bar grows its foreground.
		Host.Holds<JobSpeedupDialog>(d => d.GetComponentInChildren<UISlider>().foreground = Part(d, "Foreground"));
		Host.Holds<PrivetorLoginPanel>(p => Sends(p.gameObject, "OnLogin", p.btnLogin));
		// The gift code button waits hidden until the feature flags open it; it opens the gift code page.
		Host.StartInactive(typeof(ServicesSettings), "btnGiftGode");
		Host.Holds<ServicesSettings>(s => Sends(s.gameObject, "OnGiftGodeArea", s.btnGiftGode.transform));
		// The gift code page reads the code from its input's own label.
		Host.Holds<GiftGodePanel>(p => p.giftGodeValue = p.CurrentGiftGode.label);
		// A language row's checkbox tells the row when it is clicked.
		Host.Holds<SettingLanguageItem>(i => Sends(i.gameObject, "OnCheck", i.cbxSettings));
		// The scene switch's curtain clips end by telling the curtain (its listener's OnSubmit).
		Host.Holds<SceneSwitch>(s => Clips(s.curtain, 1f, "OnSubmit", "CloudGather", "CloudSpread"));
	}

	// Buttons that send a message to a target when clicked (a prefab's UIButtonMessage): pairs of
	// the function and the button (a component or an object).
	static void Sends(GameObject target, params object[] functionsAndButtons)
	{
		for (int i = 0; i < functionsAndButtons.Length; i += 2)
		{
			object button = functionsAndButtons[i + 1];
			UIButtonMessage message = (button as GameObject ?? ((Component)button).gameObject).AddComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = (string)functionsAndButtons[i];
		}
	}

	// A part under a prefab's object.
	static Transform Part(Component owner, string name)
	{
		Transform part = new GameObject(name).transform;
		part.parent = owner.transform;
		return part;
	}

	// An animation's clips of a length, each ending with an event.
	static void Clips(Animation animation, float length, string endEvent, params string[] names)
	{
		foreach (string name in names)
		{
			AnimationClip clip = new AnimationClip { name = name };
			clip.AddEvent(new AnimationEvent { time = length, functionName = endEvent });
			animation.AddClip(clip, name);
		}
	}

	static void City()
	{
		// The building details page scrolls: its root is a scroll view too.
		Host.Holds<BuildingDetails>(d => d.gameObject.AddComponent<ScrollView>());
		// The troop and research lists' row templates are their own rows.
		Host.Saves(typeof(TroopList), "itemTemplate", typeof(TroopListItem));
		Host.Saves(typeof(TroopList), "foldableitemTemplate", typeof(TroopFoldableListItem));
		Host.Saves(typeof(ResearchList), "itemTemplate", typeof(ResearchListItem));
	}

	static void Dragon()
	{
		// The keep's skill tab shows a dragon's four common skills.
		Host.Saves(typeof(DragonCommonSkills), "commonItems", 4);
		// A slider (the keep's experience bar) holds its foreground.
		Host.Saves(typeof(UISlider), "foreground", typeof(Transform));
	}

	static void Alliance()
	{
		// The main scene's UI root (the chat bars lay out by its width).
		Host.Holds<MainContainer>(m => m.gameObject.AddComponent<UIRoot>());
		// The no-alliance pages' buttons: create, the alliance list, the recommended alliance's join.
		Host.Holds<NoAlliancePanel>(p => Sends(p.gameObject, "CreateAlliance", p.btnCreateAlliance, "AllianceList", p.btnJoinAlliance, "JoinAlliance", p.btnRecommend, "OnOK", p.btnOK));
		Host.Holds<NoAllianceNoRecommendPanel>(p => Sends(p.gameObject, "CreateAlliance", p.btnCreateAlliance, "JoinAlliance", p.btnJoinAlliance));
		Host.Holds<CreateAlliancePanel>(p => Sends(p.gameObject, "CreateAlliance", p.btnCreateAlliance));
		// Finding an alliance: the recommended list's "view all", the browse list's search and rows,
		// an alliance's details (apply, message the leader, diplomacy), the application's button.
		Host.Holds<SearchResultAlliancePanel>(p => Sends(p.gameObject, "ViewAllAlliance", p.lblViewAll, "ViewFilter", p.lblFilter));
		Host.Holds<BrowseAlliance>(p => Sends(p.gameObject, "SearchAlliance", p.btnSearch, "SortByName", p.btnName));
		Host.Holds<BrowseAllianceItem>(i => Sends(i.gameObject, "ClickItem", i));
		Host.Holds<AllianceDetailsInfo>(d => Sends(d.gameObject, "ApplyForJoin", d.btnApply, "OnMessageLeader", d.btnMessageLeader, "ChangeDiplomacy", d.btnDiplomacy));
		Host.Holds<ApplyAlliance>(a => Sends(a.gameObject, "ApplyJoin", a.btnApply));
		// The alliance dialog: the info page's rows, the card of a player asking to join.
		Host.Holds<AllianceInfoListItem>(i => Sends(i.gameObject, "ClickHandler", i.btnBg));
		Host.Holds<AllianceRequestMemberInfo>(c => Sends(c.gameObject, "Reject", c.rejectButton, "Approve", c.approveButton, "Mabey", c.mabeyButton, "Forward", c.forwardButton));
		// A gift's open and clear (once expired) buttons.
		Host.Holds<AllianceGiftItem>(i => Sends(i.gameObject, "Open", i.btnOpen, "Clear", i.btnClear));
		// The alliance list tab's search, the diplomacy choices and their save.
		Host.Holds<AllianceSearchAllPanel>(p => Sends(p.gameObject, "SearchAlliance", p.lblSearch));
		Host.Holds<SetDiplomaticPanel>(p => Sends(p.gameObject, "OnFriendly", p.lblFriendly, "OnNeutral", p.lblNeutral, "OnHottile", p.lblHottile, "OnSave", p.lblSave));
		// The alliance wall's send button, on while its text field holds text.
		Host.Holds<AllianceWallTabPanel>(w => Sends(w.gameObject, "SendMessage", w.btnSend));
		Host.Holds<AllianceWallTabPanel>(w => { CheckInput check = w.gameObject.AddComponent<CheckInput>(); check.imageButton = w.btnSend; check.inputs = new[] { w.txtInput }; });
		// The alliance info page scrolls.
		Host.Holds<AllianceInfoContent>(c => c.gameObject.AddComponent<ScrollView>());
	}

	static void World()
	{
		// The world boss info's ten rank rows.
		Host.Saves(typeof(WorldBossInfoPanel), "rankItems", 10);
		// The map tile popup's buttons (ShowButtons renames the three action buttons' function).
		Host.Holds<MapPop>(p => Sends(p.gameObject, "Attack", p.btnAttack, "Spy", p.btnSpy, "Abondan", p.btnCurse,
			"OnBookMarks", p.btnBookMark, "OnSaveBookMark", p.btnSave, "OnGoBackButtonPressed", p.btnBackHome, "OnEmail", p.btnEmail));
		// The bookmark dialog's edit buttons, a bookmark row's delete and detail buttons and its
		// delete check box.
		Host.Holds<BookmarkContent>(c => Sends(c.gameObject, "OnClickEditButton", c.btnEdit, "OnClickQuitEditButton", c.btnQuitEdit, "OnClickSubmitButton", c.btnDone));
		Host.Holds<BookmarkItem>(i => Sends(i.gameObject, "OnClickDelete", i.btnDelete, "OnClickDetail", i.btnDetail));
		Host.Holds<BookmarkItem>(i => i.checkDelete.eventReceiver = i.gameObject);
	}

	static void Commerce()
	{
		// The main scene holds the store's manager and listener; the store's payment bridge (its
		// stand-in) answers the manager by message.
		Host.Holds<MainContainer>(m => { m.transform.Find("StoreKitManager").gameObject.AddComponent<StoreKitManager>(); m.transform.Find("StoreKitListener").gameObject.AddComponent<StoreKitListener>(); });
		Host.JavaClass("com.privetor.doamobile.Payment", (method, args) => StoreKitPayment.Answer(method, args, (callback, message) => GameObject.Find("StoreKitManager").SendMessage(callback, message)));
		// The prize draw's (and the wheel's) nine prize slots, Item1 to Item9, and its animation; the
		// wheel's chest has three key slots.
		Host.Holds<MinigameDialog>(d => { Children<MinigameItem>(d.itemG.transform, "Item", 9); d.gameObject.AddComponent<MinigameAnimation>(); });
		Host.Saves(typeof(WheelGame), "chestKeys", 3);
		// The link game's eight boxes, Item0 to Item7, its animation, and its main button (play, then
		// open all).
		Host.Holds<LinkGameDialog>(d => { Children<LinkGameItem>(d.transform, "Item", 8, 0); d.gameObject.AddComponent<LinkgameAnimation>(); Sends(d.gameObject, "ShowAllLinkGameReward", d.transform.Find("PlayButton")); });
		// The purchase event's day row (its four reward slots, its claim and more buttons) in a
		// scroll view.
		Host.Holds<OfferEventDialog>(d => { d.rowItemPrefab.AddComponent<OfferEventRowItem>(); Under(d.table, "ScrollView/Panel"); d.transform.Find("ScrollView").gameObject.AddComponent<ScrollView>(); });
		Host.Holds<OfferEventRowItem>(r => { Children<OfferEventItem>(r.table.transform, "Item", 4); Sends(r.gameObject, "OnClickReceive", r.btnReceive, "OpenMore", r.btnMore); });
		// The leaderboard's page has its help button; a leaderboard type and a past tournament are
		// chosen by their rows.
		Host.Holds<LeaderBoardMightPage>(p => p.gameObject.AddComponent<HelpButtonManager>());
		Host.Holds<LeaderBoardTypeListItem>(i => Sends(i.gameObject, "ClickItem", i));
		Host.Holds<LeaderBoardResultsListItem>(i => Sends(i.gameObject, "ClickItem", i));
		// The point event's tier chests (three), its donate button, and the donation's three rows
		// (hidden, each count at 0) and button.
		Host.Saves(typeof(FiveRewardScoreGroup), "rewardScores", 3);
		Host.Holds<FivePanel>(p => Sends(p.gameObject, "OnDonateCilck", p.transform.Find("DonateButton")));
		Host.Saves(typeof(FiveDonatePanel), "fiveDonateItems", 3);
		Host.StartInactive(typeof(FiveDonatePanel), "fiveDonateItems");
		Host.Holds<FiveDonateItem>(i => { i.inputText.useLabelTextAtStart = true; i.inputText.label.text = "0"; });
		Host.Holds<FiveDonatePanel>(p => Sends(p.gameObject, "OnDonateCilck", p.donateButton));
		// A dummy-item event's row opens it; a trade-in row shows three materials, its claim and
		// speed-up buttons.
		Host.Holds<DummyItemEventEntry>(e => Sends(e.gameObject, "OnClickItem", e));
		Host.Saves(typeof(DummyItemEventCom), "materials", 3);
		Host.Holds<DummyItemEventCom>(c => Sends(c.gameObject, "OnClickClaim", c.btnClaim, "OnClickSpeed", c.speedButton));
		// The dummy-item rank page's five prize slots; it makes its own rank row.
		Host.Saves(typeof(DummyItemRankPage), "items", 5);
		Host.NotSaved(typeof(DummyItemRankPage), "selfRankItem");
		// The payment dialog's frame is a main dialog (its content is the PaymentDialog).
		Host.RegisterPrefab("Prefabs/Dialogs/Types/PaymentDialog", typeof(MainDialog));
		// An offer's buy button.
		Host.Holds<PromotionsDialog>(d => Sends(d.gameObject, "OnPayMent", d.btnPayment));
		// A ruby button sends itself OnClicked (its Awake leaves a button that has its message).
		Host.Holds<BuyRubiesButton>(b => Sends(b.gameObject, "OnClicked", b));
		// A payment dialog's offer row: four bonus items, its buy and more buttons.
		Host.Saves(typeof(PaymentOfferItem), "bonusItems", 4);
		Host.Holds<PaymentOfferItem>(r => Sends(r.gameObject, "OnBuy", r.transform.Find("BuyButton"), "OnMore", r.transform.Find("MoreButton")));
		// A daily sale row's buy and use buttons.
		Host.Holds<DailySaleListItem>(r => Sends(r.gameObject, "BuyItem", r.buyImageBtn, "UseItem", r.useImageBtn));
		// The claim buttons of the daily login, a seven-day sign-in day, a daily task, the daily
		// treasure and a countdown chest.
		Host.Holds<DailyLoginPanel>(p => Sends(p.gameObject, "OnClaim", p.btnClaim));
		Host.Holds<SevenLoginRewardItem>(d => Sends(d.gameObject, "GetCurrentDailyReward", d.receiveButton));
		Host.Holds<DailyActiveRewardListItem>(r => Sends(r.gameObject, "OnClaim", r.btnClaim));
		Host.Holds<DailyTreasurePanel>(p => Sends(p.gameObject, "OnClaim", p.claimBtn));
		Host.Holds<CountdownGiftChest>(c => Sends(c.gameObject, "OpenChest", c.btnOpen));
		// A scroll bar (the item details' list) holds its background and foreground.
		Host.Saves(typeof(UIScrollBar), "background", typeof(UISprite));
		Host.Saves(typeof(UIScrollBar), "foreground", typeof(UISprite));
		// The info bar's event rows (details, go to) and version rows (details); the server merge's
		// agree and disagree buttons.
		Host.Holds<InfoBarEventItem>(r => Sends(r.gameObject, "OpenDetails", r.btnMore, "Goto", r.btnGoTo));
		Host.Holds<InfoBarVersionItem>(r => Sends(r.gameObject, "OpenDetails", r.btnDetail));
		Host.Holds<ServerMergeDialog>(d => Sends(d.gameObject, "JoinNewRealm", d.transform.Find("AgreeButton"), "DonnotJoinNewRealm", d.transform.Find("DisagreeButton")));
		// The troop arena's rival rows (battle) and store rows (buy).
		Host.Holds<ArenaFightListItem>(i => Sends(i.gameObject, "ClickBattleButtonHandler", i.battleButton));
		Host.Holds<ArenaStoreDetailItem>(i => Sends(i.gameObject, "OnBuy", i.transform.Find("BuyButton")));
		// The ruby mines' buttons (claim, or buy a mine not bought).
		Host.Holds<RubymineDialog>(d => Sends(d.gameObject, "OnGet1ButtonPressed", d.mine0.getButton, "OnGet2ButtonPressed", d.mine1.getButton, "OnGet3ButtonPressed", d.mine2.getButton));
		// A shop row's buttons: buy, use, buy and use, details.
		Host.Holds<ShopListItem>(r => Sends(r.gameObject, "BuyItem", r.buyButton, "UseItem", r.useButton, "BuyAndUseItem", r.buyAndUseButton, "OpenDetails", r.detailIco));
	}

	// A part of a prefab saved under a path of the object it belongs to.
	static void Under(Component part, string path)
	{
		part.transform.parent = part.transform.parent.Find(path);
	}

	// Children of an object named prefix1, prefix2, ... (or from another first number), each
	// holding a T.
	static void Children<T>(Component parent, string prefix, int count, int first = 1) where T : Component
	{
		for (int i = first; i < first + count; i++)
			parent.transform.Find(prefix + i).gameObject.AddComponent<T>();
	}

	static void Player()
	{
	}

	// The Loading scene is gone, the city view shows, and the main chrome and the scene switch
	// stand on it.
	public static bool CityViewUp()
	{
		MainContainer main = MainContainer.Instance;
		ApplicationFacade facade = ApplicationFacade.Instance;
		if (main == null || facade == null) return false;
		MainchromeMediator chrome = facade.RetrieveMediator(MainchromeMediator.NAME) as MainchromeMediator;
		CityMeditor city = facade.RetrieveMediator(CityMeditor.NAME) as CityMeditor;
		return facade.LoadingContainer == null && chrome != null && city != null
			&& city.GetCityView() != null && city.GetCityView().gameObject.activeInHierarchy
			&& chrome.ViewStateValue == MainchromeMediator.ViewState.CITY
			&& main.sceneSwitch.CurrentViewType == SceneSwitch.ViewType.CITY;
	}
}
