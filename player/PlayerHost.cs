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
	// the function and the button.
	static void Sends(GameObject target, params object[] functionsAndButtons)
	{
		for (int i = 0; i < functionsAndButtons.Length; i += 2)
		{
			UIButtonMessage message = ((Component)functionsAndButtons[i + 1]).gameObject.AddComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = (string)functionsAndButtons[i];
		}
	}

	// So many blank children of a part.
	static void Children(Transform parent, int count)
	{
		for (int i = 0; i < count; i++)
			new GameObject(parent.name + i).transform.parent = parent;
	}

	// A part under a prefab's object.
	static Transform Part(Component owner, string name)
	{
		Transform part = new GameObject(name).transform;
		part.parent = owner.transform;
		return part;
	}

	// Parts of an object that its prefab holds under a child of their own.
	static void Group(Transform owner, string child, params Component[] parts)
	{
		Transform group = Part(owner, child);
		foreach (Component part in parts)
			part.transform.parent = group;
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
		// The world boss info's ten rank rows and its enter and buff buttons; the world boss scene
		// (its home) and its main panel (with its header), that panel's attack and speed-up buttons
		// and its board's five rank rows.
		Host.Saves(typeof(WorldBossInfoPanel), "rankItems", 10);
		Host.Holds<WorldBossInfoPanel>(p => Sends(p.gameObject, "OnEnter", p.imageBtnEnter, "IncreaseBuffer", p.btnBuyBuff));
		Host.RegisterPrefab("Scenes/WorldBoss/WorldBoss", typeof(WorldBossHome));
		Host.Saves(typeof(WorldBossMainBoardsPanel), "rankItemList", 5);
		Host.RegisterPrefab("Prefabs/Dialogs/DialogContents/WorldBoss/WorldBossMainPanel", typeof(WorldBossMainDialog), typeof(WorldBossHeader));
		Host.Holds<WorldBossMainDialog>(d => Sends(d.gameObject, "OnClickAttack", d.btnAttack.transform, "OnClickSpeedUp", d.btnSpeedUp.transform));
		// The map tile popup's buttons (ShowButtons renames the three action buttons' function).
		Host.Holds<MapPop>(p => Sends(p.gameObject, "Attack", p.btnAttack, "Spy", p.btnSpy, "Abondan", p.btnCurse,
			"OnBookMarks", p.btnBookMark, "OnSaveBookMark", p.btnSave, "OnGoBackButtonPressed", p.btnBackHome, "OnEmail", p.btnEmail));
		// The bookmark dialog's edit buttons, a bookmark row's delete and detail buttons and its
		// delete check box.
		Host.Holds<BookmarkContent>(c => Sends(c.gameObject, "OnClickEditButton", c.btnEdit, "OnClickQuitEditButton", c.btnQuitEdit, "OnClickSubmitButton", c.btnDone));
		Host.Holds<BookmarkItem>(i => Sends(i.gameObject, "OnClickDelete", i.btnDelete, "OnClickDetail", i.btnDetail));
		Host.Holds<BookmarkItem>(i => i.checkDelete.eventReceiver = i.gameObject);
		// A march's troop row shows its advancement badge (level and quality) as a part of its own.
		Host.Holds<TroopUnitListItem>(i => Group(i.transform, "advBadge", i.troopAdvLv, i.troopAdvSprite));
		// A march line's army (on the map, at the world boss) has twelve places for soldiers.
		Host.Holds<MarchLine>(l => Children(l.obj3d.transform.FindChild("army").FindChild("soldiers"), 12));
		Host.Holds<WorldBossMarchLine>(l => Children(l.obj3d.transform.FindChild("army").FindChild("soldiers"), 12));
		// The field boss panel's go-to button.
		Host.Holds<FieldBossPanel>(p => Sends(p.gameObject, "GotoMap", p.UIButtonGO.transform));
		// The AvA leaderboard's go and rewards buttons (their labels the buttons' parts); the season
		// rewards' page scrolls.
		Host.Holds<AvALeaderboardDialog>(d => { Group(d.transform, "goButton", d.LABEL_GO2AVA); Group(d.transform, "rewardsButton", d.LABEL_REWARDS); });
		Host.Holds<AvALeaderboardDialog>(d => Sends(d.gameObject, "OnGotoView", d.LABEL_GO2AVA.transform.parent, "OnOpenRewardDialog", d.LABEL_REWARDS.transform.parent));
		Host.Holds<AvASeasonRewardPanel>(p => p.gameObject.AddComponent<ScrollView>());
		// The AvA troops' detail page (it scrolls, its advanced attributes' list is a part of its
		// own, its slider has a thumb) assigns a troop; the assignment's reinforce button (its label
		// the button's part).
		Host.Holds<AvATroopDetail>(d => d.gameObject.AddComponent<ScrollView>());
		Host.Holds<AvATroopDetail>(d => Group(d.transform, "advGroup", d.advScrollView));
		Host.Saves(typeof(UISlider), "thumb", typeof(Transform));
		Host.Holds<AvATroopDetail>(d => Sends(d.gameObject, "OnAssignTroop", d.assignButton));
		Host.Holds<AvATroopReinforce>(r => Group(r.transform, "reinforceButton", r.assignLabel));
		Host.Holds<AvATroopReinforce>(r => Sends(r.gameObject, "OnReinforce", r.assignLabel.transform.parent));
		// The AvA alliance's info page scrolls.
		Host.Holds<AvAAllianceInfoContent>(c => c.gameObject.AddComponent<ScrollView>());
		// The AvA map's view is the AvA one, its march lines (the player's and the others') AvA ones.
		Host.RegisterPrefab("Scenes/Map/AvAView/Map", typeof(AvAMapView));
		Host.Holds<AvAMapView>(v => v.marchLineContainer = Part(v, "marchLines").gameObject.AddComponent<AvAMarchLineContainer>());
		Host.Holds<AvAMapView>(v => v.marchLineContainer2 = Part(v, "otherMarchLines").gameObject.AddComponent<AvAMarchLineContainer>());
		// The march dialog's back, next and march buttons.
		Host.Holds<MarchSwapPanel>(p => Sends(p.gameObject, "Back", p.backButton, "Next", p.nextButton, "March", p.marchButton));
	}

	static void Commerce()
	{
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
