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
		Host.Holds<PrivetorLoginPanel>(p => Sends(p.gameObject, "OnLogin", p.btnLogin));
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

	// A new object named so between a prefab part and its parent (the part's own parent in the prefab).
	static GameObject Parent(Component part, string name)
	{
		GameObject parent = new GameObject(name);
		parent.transform.parent = part.transform.parent;
		part.transform.parent = parent.transform;
		return parent;
	}

	// An animation's clips of a length, each ending with an event; the last one.
	static AnimationClip Clips(Animation animation, float length, string endEvent, params string[] names)
	{
		AnimationClip clip = null;
		foreach (string name in names)
		{
			clip = new AnimationClip { name = name };
			clip.AddEvent(new AnimationEvent { time = length, functionName = endEvent });
			animation.AddClip(clip, name);
		}
		return clip;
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
	}

	static void Player()
	{
		// The sign-in form's box that skips the tutorial is saved unchecked.
		Host.Holds<SignInView>(v => v.skipFTECheckbox.startsChecked = false);
		// The general dialog's tabs are general tab buttons (with the assign tab's counter).
		Host.Saves(typeof(TabButtonList), "tabButtonTemplate", typeof(TabGeneralImageButton));
		// A draw row's buy button, the free row's ten-draw button.
		Host.Holds<GachaListItem>(i => Sends(i.gameObject, "ClickBuy", i.buyButton));
		Host.Holds<GachaFreeListItem>(i => Sends(i.gameObject, "OnFreeClick", i.buyTenButton));
		// The general dialog's tab buttons press themselves; a general's icon and a general list
		// row take clicks; the list's back, sort and confirm buttons; an assigned general's dismiss.
		Host.Holds<TabImageButton>(b => Sends(b.gameObject, "SetPress", b));
		Host.Holds<UpgradeGeneralSlot>(s => Sends(s.gameObject, "ClickGeneral", s));
		Host.Holds<GeneralListItem>(i => Sends(i.gameObject, "Click", i.ui_bg, "OnClickPopGeneral", i.ui_icon));
		Host.Holds<GeneralList>(l => Sends(l.gameObject, "OnClickBack", l.btBack, "OnClickSort", l.btSort, "OnClickConfirm", l.btConfirm));
		Host.Holds<AssignGeneralItem>(i => Sends(i.gameObject, "OnDismissClicked", i.dismissBtn));
		// An assign slot shows its general's skills, three rows.
		Host.Saves(typeof(AssignGeneralItem), "propertygroup", 3);
		// The general dialog's background blurs (its material's shader).
		Host.Holds<GeneralDialog>(d => d.generalBG.material = new Material(Shader.Find("ZSL/SimpleBlurShader")));
		// The draw result page's back button.
		Host.Holds<RecruitGeneralResultPage>(p => Sends(p.gameObject, "Back", p.BackButton));
		// The recruit page makes its draw rows from its templates when the gacha list comes.
		Host.NotSaved(typeof(RecruitGeneralPage), "time_1_item", "time_10_item", "free_item");
		// The main resource carries the timer the general dialog's ad summary ticks on.
		Host.Holds<MainContainer>(m => m.gameObject.AddComponent<TimerInvoke>());
		// A slot's ground holds no construction animation until the city adds one (a quest's go-to
		// looks for an empty slot).
		Host.NotSaved(typeof(BuildingSlot), "ani");
		// The go-to's guidance mask makes its squares.
		Host.NotSaved(typeof(GuidanceMaskTaskFill), "Square");
		// The profile's rename buttons and its level-up rewards box; the rename dialog's buttons.
		Host.Holds<PlayerInfoDetail>(d => Sends(d.gameObject, "OnRenamePlayer", d.renamePlayer, "OnRenameCity", d.renameCity, "OpenRewardsList", d.levelUpRewards));
		Host.Holds<GeneralRenameDialog>(d => Sends(d.gameObject, "OnUseOrBuyAndUseButtonPressed", d.btnUse, "OnUseOrBuyAndUseButtonPressed", d.btnBuyAndUse, "OnCancelButtonPressed", d.btnCancel));
		// A dialog's close button is drawn (the guidance tells an interface object by its widgets).
		Host.Holds<BasicDialog>(d => d.CloseButton.AddComponent<UISprite>());
		// The chrome's quests button (its label's parent) opens the quests.
		Host.Holds<Mainchrome>(c => Sends(c.gameObject, "OpenQuests", Parent(c.footer.lBtnQuest, "btnQuest")));
		// A chest dialog's box opens (its default clip), then tells the dialog to show its popup.
		Host.Holds<OpenBoxAnimation>(a => a.animation.clip = Clips(a.animation, 1f, "OpenDialog", "OpenBox"));
		// The chrome's quest avatar opens the quests.
		Host.Holds<ChromeQuest>(q => Sends(q.gameObject, "OnQuestClick", q.AvatarTexture));
		// The quests panel makes its summary and details pages from prefabs.
		Host.SavesPrefab(typeof(QuestsPanel), "QuestsSummary", "QuestDetails");
		// A quest's details scroll.
		Host.Holds<QuestDetails>(d => d.gameObject.AddComponent<ScrollView>());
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
