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
		// The keep's rename, enter-the-keep and training buttons.
		Host.Holds<DragonKeepDialogX>(k => Sends(k.gameObject, "OnEditName", k.btnEdit, "OnEnterDragonKeep", k.btnEnterDragonKeep, "OnTrainDragon", k.btnTrain));
		// A food row's buttons feed, buy, fold it open and go for more.
		Host.Holds<FeedShopListItemEx>(r => Sends(r.gameObject, "UseItem", r.useButton, "BuyItem", r.BuyBtn, "Fold", r.fold_bt, "GotoOnClick", r.gotoButton));
		// The keep's stats tab: the upgrade and the arrows through the levels.
		Host.Holds<DragonKeepStats>(t => Sends(t.gameObject, "OnClickUpgrade", t.btnUpgrade, "OnClickLeft", t.btnLeft, "OnClickRight", t.btnRight));
		// The keep's skill rows: a common skill's buy, the arena skill's row, its pop-up's upgrades.
		Host.Holds<DragonSkillItemBase>(i => Sends(i.gameObject, "BuyUse", i.btnBuy));
		Host.Holds<DragonPVPSkillItem>(i => Sends(i.gameObject, "OnClickPvpSkill", i));
		Host.Holds<DragonPVPSkillItemPop>(p => Sends(p.gameObject, "OnClickUpgradeSkill", p.btnUpgrade, "OnClickEnhanceSkill", p.btnEnhance));
		// The keep's armour slots, and in the armour pack a piece's equip (on the worn one: take
		// off) and sell.
		Host.Holds<GearItem>(g => Sends(g.gameObject, "Buy", g.btnBuy));
		Host.Holds<ArmorPackItem>(i => Sends(i.gameObject, "Equip", i.btnEquip, "Sell", i.btnSell));
		// A piece's name takes the colour of its rarity, one of five.
		Host.Saves(typeof(ArmorPackItem), "qualityColor", 5);
		// The growth forms' dialog shows two forms, each with its icon and name.
		Host.Saves(typeof(ChooseTransformat), "formatIcons", 2);
		Host.Saves(typeof(ChooseTransformat), "formatLabel", 2);
		// A slider (the keep's experience bar) holds its foreground.
		Host.Saves(typeof(UISlider), "foreground", typeof(Transform));
		// The keep's skill tab shows a dragon's four common skills.
		Host.Saves(typeof(DragonCommonSkills), "commonItems", 4);
		// A dragon's island (the asset "<dragon>_island" the scene switch loads) holds the island
		// of that dragon.
		foreach (string dragon in DragonConstants.DRAGONS) Host.RegisterPrefab(dragon.ToLower() + "_island", typeof(DragonIsland));
		Host.Holds<DragonIsland>(i => i.dragonType = DragonConstants.DRAGONS.Find(d => d.ToLower() + "_island" == i.name));
		// The training caves: the arrows between caves, start, the normal and advanced training
		// (their modes' buttons), speed-up and unlock; the reward's claim.
		Host.Holds<DragonQuestDialog>(d => Sends(d.gameObject, "OnNextCave", d.btnCaveNext, "OnPrevCave", d.btnCavePrev, "OnPlayQuest", d.btnStart, "OnSpeedup", d.btnSpeedup,
			"OnUnlockCave", d.btnUnlockAction, "OnNormalTrain", d.goTrainingModes.transform.Find("normal/train_btn"), "OnAdvancedTrain", d.goTrainingModes.transform.Find("advanced/train_btn")));
		Host.Holds<DragonQuestRewardDialog>(r => Sends(r.gameObject, "onClameClicked", r.GetRewardBtn.transform));
		// A locked cave's animator: its break ends by telling the unlock animation it finished.
		Host.Holds<DragonQuestDialog>(d => d.aniUnlock.gameObject.AddComponent<DragonQuestUnlockCaveAnim>());
		Host.Holds<DragonQuestDialog>(d => Clips(d.aniUnlock.gameObject.AddComponent<Animation>(), 1f, "AnimFinished", "break"));
		// The dragon arena: an arena's enter button, the fight list's formation button, its skip
		// checkbox telling the page, an opponent's fight button, the formation's save, the fight
		// result's buttons; the six slots of a formation (the player's, an opponent's, the
		// formation dialog's).
		Host.Holds<DragonArenaEntryItem>(i => Sends(i.gameObject, "EnterArena", i.sprEnterButton));
		Host.Holds<DragonArenaFightListPage>(p => Sends(p.gameObject, "OnChangeFormation", p.btnChangeFormation));
		Host.Holds<DragonArenaFightListPage>(p => p.CbxSkipFight.eventReceiver = p.gameObject);
		Host.Holds<DragonArenaFightListItem>(i => Sends(i.gameObject, "OnBattle", i.sprBattle));
		Host.Holds<DragonBattleFormationPage>(p => Sends(p.gameObject, "Save", p.btnSave.transform));
		Host.Holds<DragonBattleResponseDialog>(d => Sends(d.gameObject, "OnReplay", d.btnReplay.transform, "OnNext", d.lblNext.transform.parent));
		foreach (string slots in new[] { "texDragons", "texFormationSlots", "texDragonLvBgs", "lblDragonLvs" }) Host.Saves(typeof(DragonArenaFightListPage), slots, 6);
		Host.Saves(typeof(DragonArenaFightListItem), "dragonList", 6);
		Host.Saves(typeof(DragonBattleFormationPage), "slots", 6);
		// The UI camera holds NGUI's camera, which casts the rays of a drag (a dragon dragged into
		// a formation slot).
		Host.Holds<MainContainer>(m => m.cam.gameObject.AddComponent<UICamera>());
		// The Basilica's dialog: its tabs' buttons are its tab panel's navigation, its store tab's
		// prefab holds the store; the souls' four rings of six slots.
		Host.Holds<SoulDialog>(d => d.btnListNavigation = d.tabPanel.Navigation);
		Host.Holds<SoulDialog>(d => d.soulWarePrefab.AddComponent<SoulWareDialog>());
		Host.Saves(typeof(SoulEquipDialog), "soulCircles", 4);
		Host.Saves(typeof(SoulEquipCircle), "slots", 6);
		// A soul slot opens its soul; a soul's pop-up upgrades, exchanges, combines, drops it or
		// closes; the upgrade's buttons; the soul list's OK and cancel, each row a checkbox (the code
		// checks the first).
		Host.Holds<SoulEquipSlotItem>(i => Sends(i.gameObject, "OnClickItem", i));
		Host.Holds<SoulItemPopu>(p => Sends(p.gameObject, "OnUpgrade", p.btnUpgrade, "OnExchange", p.btnExchange, "OnComposite", p.btnComposite,
			"OnDrop", p.equipBtnList.Find("btnDrop"), "OnCancel", p.equipBtnList.Find("btnCancel")));
		Host.Holds<SoulUpgradePopu>(p => Sends(p.gameObject, "OnAutoUpgrade", p.btnUpgradeTran, "OnComposite", p.btnCompositeTran));
		Host.Holds<SoulEquipExPopu>(p => Sends(p.gameObject, "OnClickOK", p.btnListTran.Find("btnOK"), "OnClickCancel", p.btnListTran.Find("btnCancel")));
		Host.Holds<SoulEquipExItem>(i => { UICheckbox check = i.gameObject.AddComponent<UICheckbox>(); check.startsChecked = false; check.eventReceiver = i.gameObject; check.functionName = "OnSelecteItem"; });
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
