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

	// A button on while its text fields hold text (a prefab's CheckInput).
	static void OnWithText(UIImageButton button, params UIInput[] inputs)
	{
		CheckInput check = button.gameObject.AddComponent<CheckInput>();
		check.imageButton = button;
		check.inputs = inputs;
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
		// The main container's background button is the chrome chat bar's.
		Host.Holds<MainContainer>(m => m.backgroundButton = m.mainchrome.chatBar.MainContainer.BackgroundButton);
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
		// The alliance info page's sign-in and flag buttons; the sign-in dialog's button and chests.
		Host.Holds<AllianceInfoContent>(c => Sends(c.gameObject, "DIYAllianceSignIn", c.allianceSignInBtn, "DIYAllianceFlag", c.flagButton));
		Host.Holds<AllianceSignInDialog>(d => Sends(d.gameObject, "AllianceSignInReward", d.signInBtn, "OnClickChestOne", d.chestTipOne, "OnClickChestTwo", d.chestTipTwo, "OnClickChestThree", d.chestTipThree));
		// A gift's open and clear (once expired) buttons.
		Host.Holds<AllianceGiftItem>(i => Sends(i.gameObject, "Open", i.btnOpen, "Clear", i.btnClear));
		// The alliance list tab's search, the diplomacy choices and their save.
		Host.Holds<AllianceSearchAllPanel>(p => Sends(p.gameObject, "SearchAlliance", p.lblSearch));
		Host.Holds<SetDiplomaticPanel>(p => Sends(p.gameObject, "OnFriendly", p.lblFriendly, "OnNeutral", p.lblNeutral, "OnHottile", p.lblHottile, "OnSave", p.lblSave));
		// The alliance wall's and the chat's send buttons, on while their text field holds text.
		Host.Holds<AllianceWallTabPanel>(w => Sends(w.gameObject, "SendMessage", w.btnSend));
		Host.Holds<AllianceWallTabPanel>(w => OnWithText(w.btnSend, w.txtInput));
		Host.Holds<ChatMessageInput>(i => OnWithText(i.SendButton, i.InputField));
		// The chat player card's buttons tell the card which was pressed.
		Host.Holds<ChatPlayerDetails>(c => Sends(c.gameObject, "OnButtonClicked", c.ViewAllianceButton, "OnButtonClicked", c.PrivateChatButton,
			"OnButtonClicked", c.SendMessageButton, "OnButtonClicked", c.ReportAbuseButton, "OnButtonClicked", c.MuteButton));
		// The block list's edit, cancel and delete buttons; a row's check box checks it.
		Host.Holds<BlockListDialog>(d => Sends(d.gameObject, "OnEditButtonPressed", d.EditButton, "OnQuitEditButtonPressed", d.QuitEditButton, "OnDeleteSelectButtonPressed", d.DeleteButton));
		Host.Holds<BlockListItem>(i => { i.checkDelete.eventReceiver = i.gameObject; i.checkDelete.functionName = "OnActive"; });
		// The mail list's buttons; a row opens its mail.
		Host.Holds<MessageListDialog>(d => Sends(d.gameObject, "OnComposeButtonPressed", d.ComposeButton, "OnEditButtonPressed", d.EditButton, "OnQuitEditButtonPressed", d.QuitEditButton,
			"OnDeleteSelectButtonPressed", d.DeleteButton, "OnDeleteAllPressed", d.DeleteAllButton, "OnMarkAsReadButtonPressed", d.MarkButton));
		Host.Holds<MessageListItem>(i => Sends(i.gameObject, "OpenDetails", i.bgButton));
		// A report's table, its title and its armies are laid out; the army prefab holds an army.
		Host.Holds<ReportTitle>(t => t.gameObject.AddComponent<ReportLayout>());
		Host.Holds<ReportTable>(t => t.gameObject.AddComponent<ReportLayout>());
		Host.Holds<ReportView>(v => { v.ArmyPrefab.AddComponent<ReportArmy>(); v.ArmyPrefab.AddComponent<ReportLayout>(); });
		// Founding the alliance base: the tile's create button, the requirements' create button.
		Host.Holds<AllianceBaseCreateStepFirst>(f => Sends(f.gameObject, "CreateAllianceBase", f.btnCreate));
		Host.Holds<AllianceBaseCreateStepSecond>(f => Sends(f.gameObject, "CreateAllianceBase", f.btnCreate));
		// The alliance base's scene (an asset bundle) holds its home view; a building's model is
		// set as it loads (the building prefab leaves it empty).
		Host.RegisterPrefab("alliancebase_home", typeof(AllianceBaseHome));
		Host.NotSaved(typeof(CityBuilding), "mainBuilding");
		// A donation row's button, and its count list (a popup list shows its choice in its label)
		// showing its first count.
		Host.Holds<AlliaceDonateListItem>(i => Sends(i.gameObject, "OnClickDonate", i.donateButton.transform));
		Host.Saves(typeof(UIPopupList), "textLabel", typeof(UILabel));
		Host.Holds<AlliaceDonateListItem>(i => i.popupList.selection = "x1");
		// The alliance research dialog's research tab is its research pages (list and detail): the
		// list's row template is a research row, the detail scrolls and researches by its button.
		Host.Holds<AllianceResearchPanel>(p => { p.ConquestListPrefab = p.researchSwapPanel; p.researchSwapPanel.AddComponent<AllianceResearchSwappanel>(); });
		Host.Saves(typeof(AllianceResearchListPanel), "itemTemplate", typeof(AllianceResearchListItem));
		Host.Holds<AllianceResearchDetail>(d => d.gameObject.AddComponent<ScrollView>());
		Host.Holds<AllianceResearchDetail>(d => Sends(d.gameObject, "Research", d.researchButton));
		// The base shop's rows buy, or show an item's exchange; the exchange's button stocks it.
		Host.Holds<AllianceShopListItem>(i => Sends(i.gameObject, "BuyItem", i.buyButton.transform, "ItemPressed", i.btnBg));
		Host.Holds<AllianceShopListItemInfoPanel>(p => Sends(p.gameObject, "ExchangeShopItem", p.exchangeItemBtn.transform));
		// The alliance info page scrolls.
		Host.Holds<AllianceInfoContent>(c => c.gameObject.AddComponent<ScrollView>());
		// The grotto: a relic's explore button, the reminder's explore and cancel buttons, the
		// running exploration's share (or, once finished, claim) button and its chest's opening
		// (its one clip opens the reward at its end), the reward's confirm button, the help page's
		// rows and help-all button.
		Host.Holds<GrottoExploreItem>(i => Sends(i.gameObject, "ManuExplore", i.exploreBtn));
		Host.Holds<GrottoExploreReminderPanel>(p => { Button(p, "ExploreButton", "ManuExploreOnclick"); Button(p, "CancelButton", "ManuCancelOnclick"); });
		Host.Holds<GrottoExploringFinish>(f => Sends(f.gameObject, "ShareOrGift", f.shareButton));
		Host.Holds<GrottoExploringFinish>(f =>
		{
			f.openChestAnimation.AddComponent<OpenBoxAnimation>();
			Animation chest = f.openChestAnimation.AddComponent<Animation>();
			chest.clip = new AnimationClip { name = "open_box" };
			chest.clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "OpenDialog" });
			chest.AddClip(chest.clip, chest.clip.name);
		});
		Host.Holds<GrottoExploreRewardPanel>(p => Button(p.bottom.transform, "ConfirmButton", "ManuConfirmOnclick", p.gameObject));
		Host.Holds<GrottoHelpItem>(i => Sends(i.gameObject, "HelpOneOnclick", i.helpButton));
		Host.Holds<GrottoHelpPanel>(p => Sends(p.gameObject, "HelpAllOnclick", p.helpAllButton));
		// The relics' and the helps' grids are the content of scroll views' panels, the running
		// exploration's panel is a scroll view's.
		Host.Holds<GrottoExploreReady>(r => InScrollView(r.relicGrids.transform));
		Host.Holds<GrottoHelpPanel>(p => InScrollView(p.grid.transform));
		Host.Holds<GrottoExploringFinish>(f => InScrollView(f.draggablePanel.transform, true));
	}

	// Puts content in a scroll view where it was: in the view's draggable panel, or (being the
	// panel) as the view's panel.
	static void InScrollView(Transform content, bool isThePanel = false)
	{
		GameObject view = new GameObject("ScrollView");
		view.transform.parent = content.parent;
		Transform panel = content;
		if (!isThePanel)
		{
			panel = new GameObject("DraggablePanel").transform;
			panel.gameObject.AddComponent<UIDraggablePanel>();
			panel.parent = view.transform;
		}
		content.parent = isThePanel ? view.transform : panel;
		if (panel.GetComponent<UIPanel>() == null) panel.gameObject.AddComponent<UIPanel>();
		view.AddComponent<ScrollView>();
	}

	// A button a prefab holds without a field naming it: a child of the parent, by name, sending
	// its function to the target (the parent when none).
	static Transform Button(Component parent, string name, string function, GameObject target = null)
	{
		GameObject button = new GameObject(name);
		button.transform.parent = parent.transform;
		button.AddComponent<BoxCollider>();
		Sends(target ?? parent.gameObject, function, button.transform);
		return button.transform;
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
