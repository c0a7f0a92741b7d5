// The stand-in Unity player's declarations (not Unity API), in the one place that the start
// (Program.cs) and the tests both use: which root behaviour each scene holds, and what the prefabs the
// game loads hold that the engine stand-in can't tell from the code (Unity saves it in the scenes
// and prefabs, which are not written). One method a part of the game; each declaration a line.
using System;
using System.Collections.Generic;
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
		// The glory flagpole's flag and name tag are prefabs the city copies under the flagpole.
		Host.SavesPrefab(typeof(CityView), "allianflag", "tag");
		// So are the buildings it copies: the palace, the dragon keep and (every home's) other building.
		Host.SavesPrefab(typeof(CityView), "palace", "dragonKeep");
		Host.SavesPrefab(typeof(SlotBuildComponent), "normalBuilding");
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
		// The dragon keep's chrome waits hidden until MainContainer.LoadDragonKeepChrome shows it, the
		// item info pop-up until ItemPopuFrame.OpenReward shows it.
		Host.StartInactive(typeof(MainContainer), "dragonKeepChrome", "itemPopuFrame");
		// The item info pop-up's background holds its collider: a tap on its name or text lands in it.
		Host.Holds<ItemPopuPanel>(p => p.bg.gameObject.AddComponent<BoxCollider>());
		// Its claim (unlock) button tells the pop-up, whose Init names the function.
		Host.Holds<ItemPopuPanel>(p => Sends(p.gameObject, "OnClaimButtonClicked", p.ClaimButton));
		// A list row's check box waits hidden until its edit mode (ListItem.EnterEditMod) shows it.
		Host.StartInactive(typeof(ListItem), "checkBox");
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
		// Its row template is a shop row, a prefab (it doesn't wake).
		Host.SavesPrefab(typeof(JobSpeedupDialog), "itemTemplate");
		// The login page's forgot-password label (shown on logging in) opens the forgot-password page,
		// whose send button sends the e-mail typed. In the pop-up login, the account page's guest
		// button closes it, the login page's back button returns to the account page and the
		// forgot-password page's (hidden until the pop-up shows it) to the login page.
		Host.Holds<PrivetorLoginPanel>(p => Sends(p.gameObject, "OnLogin", p.btnLogin, "OnForgotPwd", p.lblForgot, "OnGoBackButtonPressed", p.btnBackHome));
		Host.Holds<PrivetorAccountForgotPanel>(p => {
			Transform back = Part(p, "BackHome");
			back.gameObject.SetActive(false);
			Sends(p.gameObject, "SendMail", Part(p, "BtnSend"), "OnGoBackButtonPressed", back);
		});
		// The account page's login, sign-up and guest buttons stand in its group (hidden when signed in).
		Host.Holds<PrivetorAccountPanel>(p => {
			Sends(p.gameObject, "OnGuest", p.BtnGuest);
			foreach (UIButton b in new[] { p.BtnLogin, p.BtnCreate, p.BtnGuest }) b.transform.parent = p.group.transform;
		});
		// The gift code button waits hidden until the feature flags open it; it opens the gift code page,
		// the account button the account page, whose buttons open its login and sign-up pages and,
		// signed in, its change-password (in its group) and change-account pages; the change-account
		// page's confirm signs in with the e-mail typed. The help's refresh starts the game again.
		Host.StartInactive(typeof(ServicesSettings), "btnGiftGode");
		Host.Holds<ServicesSettings>(s => Sends(s.gameObject, "OnGiftGodeArea", s.btnGiftGode.transform, "OnLoginAccount", s.btnAccount));
		Host.Holds<PrivetorAccountPanel>(p => Sends(p.gameObject, "OnLogin", p.BtnLogin, "OnCreate", p.BtnCreate,
			"OnChangePwd", Part(p.changePwdGroup.transform, "ChangePwdButton"), "OnChangeAccount", Part(p.createGroup.transform, "ChangeAccountButton")));
		// The pop-up login's account page saves its change-password and change-account buttons hidden
		// (its mediator holds no page for them).
		Host.Holds<PrivetorPopLoginDialog>(d => {
			PrivetorAccountPanel account = d.PrivetorAccountPanelPrefab;
			account.changePwdGroup.transform.Find("ChangePwdButton").gameObject.SetActive(false);
			account.createGroup.transform.Find("ChangeAccountButton").gameObject.SetActive(false);
		});
		Host.Holds<PrivetorChangeAccountPanel>(p => Sends(p.gameObject, "OnChangeAccount", Part(p, "ConfirmButton")));
		// Its save-password box (the box's sprite) turns the saving of the password on and off.
		Host.Holds<PrivetorChangeAccountPanel>(p => Sends(p.gameObject, "SavePassword", p.saveCheckBox));
		// A tap on its e-mail, to type another, clears the password a saved account filled in.
		Host.Holds<PrivetorChangeAccountPanel>(p => Sends(p.gameObject, "OnStartInputAndPopupHide", p.emailInput));
		// The change-password page's button sends the passwords; its forgot-password button opens
		// the forgot-password page.
		Host.Holds<PrivetorChangePasswordPanel>(p => Sends(p.gameObject, "OnChangePassword", Part(p, "BtnChangePwd"), "OnForgotPwd", Part(p, "BtnForgotPwd")));
		Host.Holds<HelpSettings>(h => Sends(h.gameObject, "OnRefresh", h.btnRefresh));
		// The gift code page reads the code from its input's own label; its send button sends it.
		Host.Holds<GiftGodePanel>(p => { p.giftGodeValue = p.CurrentGiftGode.label; Sends(p.gameObject, "SendMessageGiftGodeBtn", Part(p, "SendButton")); });
		// The settings' language row (its label the row's part) opens the language page, whose done
		// button (its label's parent) saves the language chosen; a language row's checkbox tells the
		// row when it is clicked.
		Host.Holds<GeneralSettings>(s => { Group(s.transform, "languageButton", s.lblLanguage); Sends(s.gameObject, "OnSetLanguage", s.lblLanguage.transform.parent); });
		Host.Holds<SettingsLanguagePanel>(p => { Group(p.transform, "doneButton", p.lblDone); Sends(p.gameObject, "OnSettings", p.lblDone.transform.parent); });
		Host.Holds<SettingLanguageItem>(i => Sends(i.gameObject, "OnCheck", i.cbxSettings));
		// The settings' sound effects and music boxes tell the general settings when they change.
		Host.Holds<GeneralSettings>(s => { s.cbxSfx.eventReceiver = s.cbxMusic.eventReceiver = s.gameObject; s.cbxSfx.functionName = "OnActivateSFX"; s.cbxMusic.functionName = "OnActivateMusic"; });
		// The help dialog's row template is a question row, a prefab; its OK button closes it.
		Host.Saves(typeof(HelpContentDialog), "itemTemplate", typeof(AskQuestionItem));
		Host.SavesPrefab(typeof(HelpContentDialog), "itemTemplate");
		Host.Holds<HelpContentDialog>(d => Sends(d.gameObject, "OnClose", d.btnOk));
		// A page's help button (made by its help button manager) opens the page's help.
		Host.Holds<HelpButton>(b => Sends(b.gameObject, "OnHelp", b));
		// The settings list makes its sections from their prefabs.
		Host.SavesPrefab(typeof(SettingsList), "GeneralSettings", "ServicesSettings", "AboutSettings", "HelpSettings", "HelpSettings_Android");
		// The settings' rows: the services' push notifications and Facebook (its title label the
		// button's part), the general device row, the help's bug, forums and suggestions, the about's
		// privacy, terms and version; the notifications page's city box tells the page when it
		// changes; the Facebook page's button (its label's parent) logs in.
		Host.Holds<ServicesSettings>(s => { Group(s.transform, "facebookButton", s.lblFBSNS); Sends(s.gameObject, "OnPushNotification", s.btnPushNotification, "OnFaceBookLogin", s.lblFBSNS.transform.parent); });
		Host.Holds<GeneralSettings>(s => Sends(s.gameObject, "OnSetDevice", s.deviceObj));
		Host.Holds<HelpSettings>(h => Sends(h.gameObject, "OnBug", h.btnBug, "OnForums", h.btnForums, "OnSuggest", h.btnSuggest));
		Host.Holds<AboutSettings>(a => Sends(a.gameObject, "OnPrivacy", a.btnPrivacy, "OnService", a.btnService, "OnVersion", a.btnVersion));
		Host.Holds<NotificationSettingDetails>(d => { d.cbx0.eventReceiver = d.gameObject; d.cbx0.functionName = "OnActivateCity"; });
		// The device page's HD box tells the page when it changes.
		Host.Holds<DeviceSettingsDetail>(d => { d.cbx.eventReceiver = d.gameObject; d.cbx.functionName = "OnCheck"; });
		Host.Holds<FaceBookSettingDetails>(d => { Group(d.transform, "facebookButton", d.lblBtn); Sends(d.gameObject, "OnFacebook", d.lblBtn.transform.parent); });
		// The scene switch's curtain clips end by telling the curtain (its listener's OnSubmit).
		Host.Holds<SceneSwitch>(s => Clips(s.curtain, 1f, "OnSubmit", "CloudGather", "CloudSpread"));
		// The loading scene's emergency panel waits hidden until EmergencyPanel.Show shows it, the
		// re-login panel until a sign-in asks for a re-login; its question is a template (a prefab).
		Host.StartInactive(typeof(LoadingContainer), "emergencyPanel", "loginPanel");
		Host.SavesPrefab(typeof(LoadingContainer), "loadingSceneConfirmationDialog");
		// The terms of service that a sign-in asks for, over the loading scene's anchor: its accept
		// button accepts them.
		Host.RegisterPrefab(TermsOfServicePrefab, typeof(TermsOfService));
		Host.Holds<TermsOfService>(t => Sends(t.gameObject, "OnAcceptClicked", Part(t, "AcceptButton").gameObject.AddComponent<UIButton>()));
		// A mail's content row's link button (a system mail's) follows the link.
		Host.Holds<MessageContentItem>(i => Sends(i.gameObject, "ClickLink", i.linkButton));
		// The help dialog's OK label is its OK button's.
		Host.Holds<HelpContentDialog>(d => d.lblOK.transform.parent = d.btnOk.transform);
	}

	const string TermsOfServicePrefab = "Prefabs/LoadingScene/TermsOfService";

	// The terms of service shown over the loading scene (null: none), and their accept button.
	public static TermsOfService TermsShown()
	{
		foreach (TermsOfService terms in UnityEngine.Object.FindObjectsOfType<TermsOfService>())
			if (terms.gameObject.activeInHierarchy) return terms;
		return null;
	}

	public static GameObject AcceptButton(TermsOfService terms)
	{
		return terms.transform.Find("AcceptButton").gameObject;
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

	// A report army's general fold button (the general part's, a battle's or a world boss's report)
	// folds the general part.
	static void FoldsGeneral(ReportGeneralDetail general, UIButton fold)
	{
		general.btnGeneralFold = fold;
		Sends(general.gameObject, "SwapFold", fold);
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

	// So many parts of a class under an object (a grid's rows).
	static void Parts<T>(Component owner, int count) where T : Component
	{
		for (int i = 0; i < count; i++)
			Part(owner, typeof(T).Name + i).gameObject.AddComponent<T>();
	}

	// A button on while its text fields hold text (a prefab's CheckInput).
	static void OnWithText(UIImageButton button, params UIInput[] inputs)
	{
		CheckInput check = button.gameObject.AddComponent<CheckInput>();
		check.imageButton = button;
		check.inputs = inputs;
	}

	// Parts of an object that its prefab holds under a child of their own.
	static void Group(Transform owner, string child, params Component[] parts)
	{
		Transform group = Part(owner, child);
		foreach (Component part in parts)
			part.transform.parent = group;
	}

	// A page's "at once" part: it holds its button (the button's label its part) and its price, which
	// hide with it.
	static void AtOncePart(GameObject part, UIImageButton button, UILabel buttonLabel, UILabel price)
	{
		button.transform.parent = price.transform.parent = part.transform;
		buttonLabel.transform.parent = button.transform;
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
		// A page's slide tween (a dialog's pages: the buildings list, then the details) stands still
		// until the code plays it.
		Host.Holds<TweenPosition>(t => t.enabled = false);
		// The building details page scrolls: its root is a scroll view too.
		Host.Holds<BuildingDetails>(d => d.gameObject.AddComponent<ScrollView>());
		// Its "at once" part (hidden with no upgrade at once: requirements not met, a job running).
		Host.Holds<BuildingDetails>(d => AtOncePart(d.InstantUpgradePanel, d.InstantUpgradeButton, d.InstantUpgradeButtonLabel, d.InstantUpgradeLabel));
		// The troop and research lists' row templates are their own rows, prefabs (they don't wake).
		Host.Saves(typeof(TroopList), "itemTemplate", typeof(TroopListItem));
		Host.Saves(typeof(TroopList), "foldableitemTemplate", typeof(TroopFoldableListItem));
		Host.Saves(typeof(ResearchList), "itemTemplate", typeof(ResearchListItem));
		Host.SavesPrefab(typeof(TroopList), "itemTemplate", "foldableitemTemplate");
		// A tier's row (a new realm's troop list) folds and unfolds by its buttons.
		Host.Holds<TroopFoldableListItem>(t => Sends(t.gameObject, "OnFold", t.buttonFold, "OnFold", t.buttonUnfold));
		Host.SavesPrefab(typeof(ResearchList), "itemTemplate");
		// The troop list's general and AvA tabs are a pair of checkboxes in their group, the AvA one
		// unchecked, over their background (hidden by the list by tier); each tells the list when
		// clicked.
		Host.Holds<TroopList>(l => {
			Part(l, "tabBg");
			Group(l.transform, "tabs", l.GeneralCheckBox, l.TacticsCheckBox);
			l.GeneralCheckBox.radioButtonRoot = l.TacticsCheckBox.radioButtonRoot = l.GeneralCheckBox.transform.parent;
			l.TacticsCheckBox.startsChecked = false;
			Sends(l.gameObject, "OnSelectGeneral", l.GeneralCheckBox, "OnSelectGeneral", l.TacticsCheckBox);
		});
		// The more-information page's list has its scroll bar.
		Host.Holds<MoreInfoPanel>(p => p.infoListScrollBar.AddComponent<UIScrollBar>());
		// The research dialog's researches tab is a research swap panel (its list and research page);
		// the research page scrolls, and its buttons research and research at once.
		Host.Holds<ResearchDialog>(d => d.researchSwapPanel.AddComponent<ResearchSwapPanel>());
		Host.Holds<ResearchDetail>(d => d.gameObject.AddComponent<ScrollView>());
		Host.Holds<ResearchDetail>(d => Sends(d.gameObject, "Research", d.researchButton, "InstantResearch", d.instantResearchButton));
		// Its "research at once" part.
		Host.Holds<ResearchDetail>(d => AtOncePart(d.instantResearchPanel, d.instantResearchButton, d.instantResearchButtonLabel, d.instantResearchLabel));
		// The troop page scrolls (an evolved troop's part of its own holds its advanced attributes'
		// list, its stats and attributes); its buttons train, train at once and dismiss; the
		// dismissal's button dismisses.
		Host.Holds<TroopDetail>(d => d.gameObject.AddComponent<ScrollView>());
		Host.Holds<TroopDetail>(d => Group(d.transform, "advGroup", d.advScrollView, d.troopProperties.transform, d.advItemList));
		Host.Holds<TroopDetail>(d => Sends(d.gameObject, "Train", d.trainButton, "InstantTrain", d.instantTroopButton, "Dismiss", d.dismissButton));
		// Its "train at once" part.
		Host.Holds<TroopDetail>(d => AtOncePart(d.instantTroopPanel, d.instantTroopButton, d.instantTroopButtonLabel, d.instantTroopLabel));
		Host.Holds<DismissTroopsDialog>(d => Sends(d.gameObject, "Dismiss", d.dismissButton));
		// A troop's type: its info button tells of the troop types.
		Host.Holds<TroopType>(t => Sends(t.gameObject, "OnTroopInfoClicked", t.transform.Find("InfoBtn")));
		// A slider (the troop count's) has its thumb.
		Host.Saves(typeof(UISlider), "thumb", typeof(Transform));
		// The altar's stone packs (the buy-items dialog's rows) are bought by their buttons; the
		// exchange's button exchanges the resources chosen.
		Host.Holds<BuyItemsListItem>(i => Sends(i.gameObject, "BuyItem", i.buyBtn));
		Host.Holds<SanctuaryExchangePopuDialog>(d => Sends(d.gameObject, "Exchange", d.btnExchange));
		// A revival's row at the altar: its buttons speed it up and cancel it.
		Host.Holds<SanctuaryTrainingListItem>(r => Sends(r.gameObject, "SpeedUp", r.speedButton, "Cancel", r.cancelButton));
		// A training's row in the garrison's in-training tab (its template a prefab): its buttons speed
		// it up, cancel it and (a waiting one's) open a queue at the ruby mine.
		Host.SavesPrefab(typeof(InTrainingList), "itemTemplate");
		Host.Holds<InTrainingListItem>(r => Sends(r.gameObject, "SpeedUp", r.speedButton, "Cancel", r.cancelButton, "OpenQueue", r.openQueueButton));
		// Each button's label is its part (hidden with it).
		Host.Holds<InTrainingListItem>(r => { r.speedLabel.transform.parent = r.speedButton.transform; r.cancellabel.transform.parent = r.cancelButton.transform; });
		// The altar's exchange tab: its buttons buy blue or purple stones, exchange resources for blue
		// ones and go for more.
		Host.Holds<SanctuaryExchange>(e => Sends(e.gameObject, "BuyBlue", e.transform.Find("BuyBlueButton"), "BuyPurple", e.transform.Find("BuyPurpleButton"),
			"ExchangeBlue", e.transform.Find("ExchangeBlueButton"), "Obtain", e.transform.Find("ObtainButton")));
		// A wild's row in the fortress's conquests: its buttons abandon it and show it on the map.
		Host.Holds<Conquest.Item>(r => Sends(r.gameObject, "OnAbandon", r.transform.Find("AbandonButton"), "OnGoPosition", r.transform.Find("GoButton")));
		// A march's page at the muster point: its buttons recall it, reinforce it and send it home.
		Host.Holds<DeploymentDetail>(d => Sends(d.gameObject, "Recall", d.recallButton, "Reinforce", d.reinforceButton, "SendHome", d.sendHomeButton));
		// The troop upgrade building's unlock popup: its button unlocks the building.
		Host.Holds<TroopUngradeBuildingUnLockPopup>(p => Sends(p.gameObject, "OnOKButtonPressed", p.btnOK));
		// The troop upgrade dialog: a troop's row shows its page, whose button upgrades it (with the
		// luck charm or hit charm whose icon is chosen); the upgrade manual's icon tells of it, the
		// back button returns to the list.
		Host.Holds<TroopUpgradeItem>(i => Sends(i.gameObject, "OnTroop", i.btnBG));
		Host.Holds<TroopUpgradeUnLock>(u => Sends(u.gameObject, "ClickUpdate", u.UpgradeButton, "OnItemA", u.ItemAIco, "OnItemB", u.ItemBIco, "OnItemC", u.ItemCIco, "OnUpgradeItemInfo", u.upgradeItemIco, "GoBackHome", u.backButton));
		// The list's row template is a row prefab. The page's help button shows its info panel (a
		// part of the page), which its mask closes.
		Host.SavesPrefab(typeof(TroopUpgradeList), "itemTemplate");
		Host.SavesPart(typeof(TroopUpgradeUnLock), "infoPrefab");
		Host.SavesPart(typeof(TroopUpgradeInfo), "MaskPrefab");
		Host.Holds<TroopUpgradeUnLock>(u => Sends(u.gameObject, "OnHelp", u.helpButton));
		Host.Holds<TroopUpgradeInfo>(i => Sends(i.gameObject, "OnMaskClick", i.MaskPrefab));
		// A locked troop's page: its buttons unlock it with the unlock item, buy the item and combine
		// its fragments (in their groups).
		Host.Holds<TroopUpgradeLock>(p => {
			p.btnBuy.transform.parent = p.itemBuyGroup.transform;
			p.btnCombine.transform.parent = p.fragmentGroup.transform;
			Sends(p.gameObject, "OnUnlock", p.btnLock, "OnBuy", p.btnBuy, "OnCombine", p.btnCombine);
		});
		// Its levels' comparison pages turn by the arrows.
		Host.Holds<TroopUpgradeDetailContainer>(c => Sends(c.gameObject, "OnLeft", c.btnLeft, "OnRight", c.btnRight));
		// Its level-up animation, in its group, plays when the group shows and ends in the script
		// that hides the group and tells the page.
		Host.Holds<TroopUpgradeUnLock>(u => {
			u.levelupani.transform.parent = u.aniGroup.transform;
			u.troopLevelUp = u.levelupani.gameObject.AddComponent<TroopLevelUpAnimation>();
			u.troopLevelUp.parent = u.aniGroup.transform;
			u.levelupani.clip = Clips(u.levelupani, 1f, "PlayOver", "levelup");
		});
		// The upgrade's wheel: seven places (the last lit on a success) and the sprite repeating the
		// first, with their labels; the luck of each place short of success.
		Host.Saves(typeof(TroopPan), "pans", 8);
		Host.Saves(typeof(TroopPan), "pans_label", 8);
		Host.Saves(typeof(TroopUpgradeUnLock), "lblLuckys", 6);
		// A troop's row in the evolution list shows its eight attributes.
		Host.Saves(typeof(NewTroopAdvItem), "attrSprites", 8);
		Host.Saves(typeof(NewTroopAdvItem), "lblAttrValue", 8);
		Host.Holds<NewTroopAdvItem>(i => Sends(i.gameObject, "OnTroop", i));
		// The evolution page's troop photo is drawn with its own (masked) material; its buttons keep
		// the drawn attributes, level the troop up and draw new attributes; its back button returns
		// to the troops.
		Host.Holds<NewTroopEvolutionPanel>(p => p.troopPhoto.material = new Material((Shader)null));
		// Its attribute grid holds a row for each of the eight attributes, and a progress effect for
		// each pair of them.
		Host.Holds<NewTroopEvolutionPanel>(p => Parts<NewTroopAttrItem>(p.attriGrid, 8));
		Host.Saves(typeof(NewTroopEvolutionPanel), "progressEffectList", 4);
		Host.Holds<NewTroopEvolutionPanel>(p => Sends(p.gameObject, "ClickSave", p.saveBtn, "ClickUpgrade", p.upgradeBtn, "ClickRefresh", p.advObj.transform.Find("RefreshButton"), "GoBackHome", Part(p, "BackButton")));
		// The refresh stone's icon stands in the refresh part and tells of the stone.
		Host.Holds<NewTroopEvolutionPanel>(p => { p.advNeedItem.transform.parent = p.advObj.transform; Sends(p.gameObject, "OnClickFreshItem", p.advNeedItem); });
		// The upgrade part (shown once the kept attributes are at their most) holds the upgrade
		// button and the upgrade stone's icon, which tells of the stone.
		Host.Holds<NewTroopEvolutionPanel>(p => {
			p.upgradeBtn.transform.parent = p.upgradeToNextLevelObj.transform;
			p.upgradeNeedItem.transform.parent = p.upgradeToNextLevelObj.transform;
			Sends(p.gameObject, "OnClickUpgradeItem", p.upgradeNeedItem);
		});
		// The guarantee stone's box (the tick's parent, its collider on while a stone is held)
		// chooses to refresh with the stone.
		Host.Holds<NewTroopEvolutionPanel>(p => {
			Transform box = Part(p, "UseItemBox");
			box.gameObject.AddComponent<BoxCollider>();
			p.useItemCheck.transform.parent = box;
			Sends(p.gameObject, "SelectItem", box);
		});
		// The city status's taxes tab: its button changes the tax rate.
		Host.Holds<FortressOverview>(o => Sends(o.gameObject, "OnPressChangeTaxBtn", o.btnChangeTaxRate));
		// The city's lists (more information, boosts, resources, troops, sanctuary, deployment, hospital,
		// wall, grotto) make their rows from row prefabs, out of the lists.
		foreach (Type list in new[] { typeof(MoreInfoPanel), typeof(BuffinfoSwapPanel), typeof(BuffinfoDetails), typeof(ResourceDetail), typeof(TroopRecoverPanel), typeof(TroopupgradeBuyItemDialog), typeof(TroopUpgradeDetailContainer), typeof(SanctuaryRevival), typeof(SanctuarySpeedDialog), typeof(DeploymentDetail), typeof(BoostSwapPanel) }) Host.SavesPrefab(list, "itemTemplate");
		// The city status's resources tab: the resources' table is on the boosts panel's first page,
		// a resource's boosts' table on its second.
		Host.Holds<BoostSwapPanel>(p => p.tableView.transform.parent = p.boostDetailsList.transform);
		Host.Holds<ResourceDetail>(d => d.tableView.transform.parent = d.swapPanel.boostList.transform);
		// A resource's summary (its hourly rates' labels) is on its boosts' page too.
		Host.Holds<ResourceDetail>(d => {
			foreach (Component c in new Component[] { d.lblTitle, d.lPopulation, d.lIdlePopulation, d.lPopulationCap, d.happy, d.taxRate, d.protections, d.lblGeneralBonus, d.lblAllianceBonus }) c.transform.parent = d.summary.transform;
			d.summary.transform.parent = d.swapPanel.boostDetailsList.transform; });
		// The hospital's troops tab makes its rows and its details page from prefabs; the hospital
		// its two pages. The fortress and the muster point make their pages themselves (their
		// fields unsaved).
		Host.SavesPrefab(typeof(HospitalTroopsPage), "troopItemTemplate", "troopDetailsTemplate");
		Host.SavesPrefab(typeof(HospitalDialog), "BuildingDetailsTemplate", "TroopsPageTemplate");
		Host.NotSaved(typeof(FortressDialog), "DetailsPanel", "ConquestsPanel");
		Host.NotSaved(typeof(MusterPointDialog), "buildingDetail", "deploymentSwapPanel");
		Host.SavesPrefab(typeof(SanctuaryTroopsList), "ListItemTemplate");
		// The altar's troops tab makes its list and details pages from page prefabs; the altar
		// dialog and its troops tab set their pages themselves (their fields hidden, unsaved).
		Host.SavesPrefab(typeof(SanctuaryTroops), "troopListTemplate", "troopdetailTemplate");
		Host.NotSaved(typeof(SanctuaryTroops), "troopList", "troopDetail");
		Host.NotSaved(typeof(SanctuaryDialog), "troops", "exchange");
		// So do the garrison's, the troop upgrade's and the research's pages; the details pages
		// clone their requirements table from a prefab.
		Host.NotSaved(typeof(TroopDialog), "inTrainingList");
		Host.NotSaved(typeof(TroopSwapPanel), "troopList", "troopDetail");
		Host.NotSaved(typeof(TroopUpgradeDialog), "troopList", "troopLock", "troopUnLock");
		Host.NotSaved(typeof(ResearchSwapPanel), "researchList", "researchDetail");
		Host.SavesPrefab(typeof(BuildingDetails), "RequirementsTable");
		foreach (Type page in new[] { typeof(ResearchDetail), typeof(TroopDetail) }) Host.SavesPrefab(page, "reqTable");
		Host.SavesPrefab(typeof(DeploymentList), "itemTemplate", "titleBar");
		foreach (Type list in new[] { typeof(WallDragonSelectDetail), typeof(GrottoExchangePanel) }) Host.SavesPrefab(list, "itemTemplate");
		Host.SavesPrefab(typeof(GrottoHelpPanel), "grottoItemTemplate");
		// The conquests' rows too; each row's owner is the list that made it (it sets it).
		Host.SavesPrefab(typeof(Conquest), "itemTemplate");
		Host.NotSaved(typeof(Conquest.Item), "owner");
		// The troop upgrade building's lock popup (the Minotaur's requirement unmet): its button
		// closes it.
		Host.Holds<TroopUngradeBuildingLockPopup>(p => Sends(p.gameObject, "OnOKButtonPressed", p.btnOK));
		// The evolution page's stage-up animation (the new stage's sprite and label in its group,
		// hidden) plays when its group shows and ends in the script that hides the group and tells
		// the page.
		Host.Holds<NewTroopEvolutionPanel>(p => {
			Transform group = Part(p, "LevelUpGroup");
			p.troopLevelUpAnimation.transform.parent = p.animStageSprite.transform.parent = p.animPromote.transform.parent = group;
			p.troopLevelUpAnimation.parent = group;
			Animation animation = p.troopLevelUpAnimation.gameObject.AddComponent<Animation>();
			animation.clip = Clips(animation, 1f, "PlayOver", "levelup");
			group.gameObject.SetActive(false);
		});
	}

	static void Dragon()
	{
		// The loading page between the city and a dragon's scenes (the keep, the arena's fight).
		Host.RegisterPrefab("Prefabs/MainScene/InterloadingPage", typeof(InterLoadingPage));
		// A keep's scene ("scn_<dragon>dk", "_low" on low-spec settings) holds its camera, "_camera".
		foreach (string dragon in DragonConstants.DRAGONS) foreach (string low in new[] { "", "_low" }) Host.RegisterScene("scn_" + DragonConstants.DragonType2SceneShorthand(dragon) + low, typeof(DragonKeepCamera));
		Host.Holds<DragonKeepCamera>(c => c.name = GIGDragonKeep.DragonKeepScene.CameraName);
		// The keep's chrome shows a dragon's two actions (its breath and its roar); an action's
		// button buys it (none held) or uses it.
		Host.Saves(typeof(DragonKeepRight), "actionItems", 2);
		Host.Holds<DragonActionItem>(i => Sends(i.gameObject, "BuyUse", i.btnUse));
		// Its four tabs (profile, feed, caves, arena), each with its icon and name; a tab takes
		// its own click.
		Host.Holds<CustomizeButtonsListNavigation>(n => {
			Parts<UITabButton>(n, 4);
			n.tabButtons = n.GetComponentsInChildren<UITabButton>(true);
			foreach (UITabButton t in n.tabButtons) t.gameObject.AddComponent<TabDragonFeedImageButton>().tabButton = t;
		});
		// A dragon's model plays its breath and its roar.
		Host.Holds<DragonModel>(m => Clips(m.GetComponent<Animation>(), 1f, null, "breathe_fire", "roar"));
		// The keep chrome's close button leaves the keep for the city (the dragon frame's, the
		// training caves', only closes its dialog); the keep chrome's go-back closes its page, the
		// dragon frame's (the dialog type's prefab, which the caves show with their content) goes
		// back home to the city: it closes the caves as their close does.
		Host.Holds<MainContainer>(m => Sends(m.dragonKeepChrome.gameObject, "OnClickClose", m.dragonKeepChrome.CloseButton));
		Host.Holds<MainContainer>(m => Sends(m.dragonKeepChrome.gameObject, "BackCustomizeList", m.dragonKeepChrome.button_back));
		Host.Holds<DragonDialog>(d => { if (d.transform.parent == null) Sends(d.gameObject, "OnCloseButtonClicked", d.button_back); });
		// The keep's page is the keep chrome's, which the keep's scene shows: the dragon frame (the
		// training caves') holds none.
		Host.NotSaved(typeof(DragonDialog), "dragonKeep");
		Host.Holds<MainContainer>(m => m.dragonKeepChrome.dragonKeep = Part(m.dragonKeepChrome, "dragonKeep").gameObject.AddComponent<DragonKeepDialog>());
		// The keep's rename, enter-the-keep and training buttons.
		Host.Holds<DragonKeepDialogX>(k => Sends(k.gameObject, "OnEditName", k.btnEdit, "OnEnterDragonKeep", k.btnEnterDragonKeep, "OnTrainDragon", k.btnTrain));
		// Its arrows beside the dragons' covers pick the dragon before and after.
		Host.Holds<DragonKeepDialogX>(k => { Button(k.dragonCoverTable, "PrevButton", "OnPrevDragon", k.gameObject); Button(k.dragonCoverTable, "NextButton", "OnNextDragon", k.gameObject); });
		// Its stats, skills and feed pages are made by the keep from their prefabs (not saved in its prefab).
		Host.NotSaved(typeof(DragonKeepDialogX), "dragonKeepStats", "dragonKeepSkill", "dragonKeepFeed");
		// The keep, its scene chrome's parts (its profile page), the armour pack, the growth forms' and
		// the skills' pop-ups save no go-back: nothing hears theirs (a dialog's or the chrome's content).
		foreach (Type page in new[] { typeof(DragonKeepDialogX), typeof(DragonKeepTop), typeof(DragonKeepRight), typeof(DragonKeepBottom), typeof(DragonKeepStage), typeof(DragonProfile), typeof(ArmorPack), typeof(ChooseTransformat), typeof(DragonBattleSkillItemPop), typeof(DragonPVPSkillItemPop) }) Host.NotSaved(page, "GoBackButton");
		// The keep scene's profile page: its rename, its arrows through the levels and its upgrade;
		// its feed page's food button opens the feed shop.
		Host.Holds<DragonProfile>(p => Sends(p.gameObject, "OnEditName", p.btnEdit, "OnClickLeft", p.btnLeft, "OnClickRight", p.btnRight, "OnClickUpgrade", p.btnUpgrade));
		Host.Holds<DragonFeed>(f => Sends(f.gameObject, "OnClickFood", f.btnFood));
		// The keep scene's bottom makes its profile and feed pages from their prefabs. Its tab panel
		// slides them by a tween of each, from out of view (where a swap panel parks a page) to the
		// page's place, that tells the panel when done (its code gives ends and that receiver only
		// to a tween it adds; a placeholder page's tween is made on demand when asked for).
		Host.SavesPrefab(typeof(DragonKeepBottom), "dragonProfile", "dragonFeed");
		Host.Holds<TweenPosition>(t => { Transform panel = t.transform.parent; if (panel != null && panel.parent != null && panel.GetComponents<BoundSwapPanel>().Length > 0 && panel.parent.GetComponents<DragonKeepBottom>().Length > 0) { t.eventReceiver = panel.gameObject; t.from = new Vector3(SliderSwapPanel.PARKED_X, 0f, 0f); } });
		// The keep scene's top: the button holding its two arrows slides its dragons' list in and out.
		Host.Holds<DragonKeepTop>(t => { Group(t.transform, "toggleButton", t.sprArrow1, t.sprArrow2); Sends(t.gameObject, "OnToggleTable", t.sprArrow1.transform.parent); });
		// A food row of the keep scene's feed page holds no drag copy until a drag makes one.
		Host.NotSaved(typeof(DragonFeedItem), "proxyItem");
		// A food row's buttons feed, buy and fold it open; its go-to is saved hidden (only the
		// keep's row shows it, by its code).
		Host.Holds<FeedShopListItemEx>(r => Sends(r.gameObject, "UseItem", r.useButton, "BuyItem", r.BuyBtn, "Fold", r.fold_bt));
		Host.Holds<FeedShopListItemEx>(r => r.gotoButton.gameObject.SetActive(false));
		// The keep's food row (none held) goes for more on the map.
		Host.Holds<DragonKeepShopListItemEx>(r => Sends(r.gameObject, "GotoOnClick", r.gotoButton));
		// The level-up's OK button holds its label.
		Host.Holds<DragonKeepLevelUp>(l => { Group(l.transform, "btnOK", l.lblOk); Sends(l.gameObject, "OnClickOK", l.lblOk.transform.parent); });
		// The keep's stats tab: the upgrade and the arrows through the levels.
		Host.Holds<DragonKeepStats>(t => Sends(t.gameObject, "OnClickUpgrade", t.btnUpgrade, "OnClickLeft", t.btnLeft, "OnClickRight", t.btnRight));
		// The keep's skill rows: a common skill's buy, the arena skill's row, its pop-up's upgrades;
		// on a new realm the two battle skills' buttons (a skill's level pop-up, or a locked one's
		// unlock) and their pop-up's upgrade.
		Host.Holds<DragonSkillItem>(i => Sends(i.gameObject, "BuyUse", i.btnBuy));
		Host.Saves(typeof(DragonBattleSkills), "battleSkillItemList", 2);
		Host.Holds<DragonBattleSkilItem>(i => Sends(i.gameObject, "OnClickSkill", i.btnBuy));
		// Its pop-up's two effects (now and next level) and their two particle systems.
		foreach (string two in new[] { "curDetailGroupList", "nextDetailGroupList", "paticalSysList" }) Host.Saves(typeof(DragonBattleSkillItemPop), two, 2);
		Host.Holds<DragonBattleSkillItemPop>(p => Sends(p.gameObject, "OnClickUpgrade", p.btnSkillUpgrade, "OnClickBuy", p.btnSkillBuy, "OnClickArena", p.btnSkillGetArena));
		// Its upgrade group holds the upgrade, the books it takes and why it can't; its buy group the
		// books needed, their price, the buy, "or" and the arena's button (a button's label its part);
		// its next level's group its title, background and effects. The top level's label waits
		// hidden until the code shows it.
		Host.Holds<DragonBattleSkillItemPop>(p => { p.lblUpgrade.transform.parent = p.btnSkillUpgrade.transform; p.lblBuy.transform.parent = p.btnSkillBuy.transform; p.lblDragonArena.transform.parent = p.btnSkillGetArena.transform;
			foreach (Component c in new Component[] { p.btnSkillUpgrade, p.skillUpgrateItemIcon, p.lblSkillUpgradeItemNum, p.lblSkillUpgradeItemNumHad, p.lblUpgradeNumOp, p.lblCannotUpgradeDesc }) c.transform.parent = p.skillUpgradeGroup.transform;
			foreach (Component c in new Component[] { p.lblItemNotEnoughDesc, p.skillNeedItemIcon, p.lblSkillNeedItemNum, p.lblSkillNeedItemNumHad, p.lblNotEnoughNumOp, p.lblSkillNeedItemPrice, p.btnSkillBuy, p.lblOR, p.btnSkillGetArena }) c.transform.parent = p.skillGetGroup.transform;
			foreach (Component c in new Component[] { p.lblNextSkillTitle, p.sprNextBg, p.nextDetailGroupList[0], p.nextDetailGroupList[1] }) c.transform.parent = p.nextSkillGroup.transform; });
		Host.StartInactive(typeof(DragonBattleSkillItemPop), "lblMaxLevel");
		// A new realm's wall formation carries the cursor a dragged dragon follows.
		Host.Holds<WallDragonSelectDetail>(d => Part(d, "Cursor").gameObject.AddComponent<KbUICursor>());
		Host.Holds<DragonPVPSkillItem>(i => Sends(i.gameObject, "OnClickPvpSkill", i));
		// Below the arena skill, the three later PvP skills' rows (levels 21, 31, 41); an open one's
		// button shows its pop-up.
		Host.Saves(typeof(DragonPVPSkills), "pvpSkillItemList", 3);
		Host.Holds<DragonPVPSkillItemNew>(i => Sends(i.gameObject, "OnClickPvpSkill", i.btnBuy));
		Host.Holds<DragonPVPSkillItemPop>(p => Sends(p.gameObject, "OnClickUpgradeSkill", p.btnUpgrade, "OnClickEnhanceSkill", p.btnEnhance));
		// Its skill's row shows the skill's icon only (its code sets no more of it).
		Host.Holds<DragonPVPSkillItemPop>(p => { foreach (Component c in new Component[] { p.pvpItem.lName, p.pvpItem.lCount, p.pvpItem.btnBuy }) c.gameObject.SetActive(false); });
		// A skill row's bar holds its time left, its lock its level requirement; both are saved
		// hidden: a row's code shows them (a common skill's bar while a boost runs), the arena
		// skill's never.
		Host.StartInactive(typeof(DragonSkillItemBase), "progressBar", "locked");
		Host.Holds<DragonSkillItemBase>(i => { i.elaspedtime.transform.parent = i.progressBar.transform; i.lRequire.transform.parent = i.locked.transform; });
		// The keep's armour slots, and in the armour pack a piece's equip (on the worn one: take
		// off) and sell.
		Host.Holds<GearItem>(g => Sends(g.gameObject, "Buy", g.btnBuy));
		Host.Holds<ArmorPackItem>(i => Sends(i.gameObject, "Equip", i.btnEquip, "Sell", i.btnSell));
		// A piece's name takes the colour of its rarity, one of five.
		Host.Saves(typeof(ArmorPackItem), "qualityColor", 5);
		// The growth forms' dialog shows two forms, each option holding its icon, name and check box.
		Host.Saves(typeof(ChooseTransformat), "formatIcons", 2);
		Host.Saves(typeof(ChooseTransformat), "formatLabel", 2);
		// Its confirm button takes the form chosen.
		Host.Holds<ChooseTransformat>(d => { Sends(d.gameObject, "OnConfirm", Part(d, "ConfirmButton"));
			d.formatIcons[0].transform.parent = d.formatLabel[0].transform.parent = d.cbx1.transform.parent = d.transform1.transform;
			d.formatIcons[1].transform.parent = d.formatLabel[1].transform.parent = d.cbx2.transform.parent = d.transform2.transform; });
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
		Host.Holds<DragonArenaFightListPage>(p => { p.CbxSkipFight.eventReceiver = p.gameObject; p.CbxSkipFight.functionName = "OnActivate"; });
		Host.Holds<DragonArenaFightListItem>(i => Sends(i.gameObject, "OnBattle", i.sprBattle));
		// The arena's requirement dialog's keep button opens the keep.
		Host.Holds<DragonArenaRequirementDialog>(d => Sends(d.gameObject, "OnDragonKeep", d.sprDragonKeep));
		Host.Holds<DragonBattleFormationPage>(p => Sends(p.gameObject, "Save", p.btnSave.transform));
		Host.Holds<DragonBattleResponseDialog>(d => { Group(d.buttons.transform, "btnNext", d.lblNext); Sends(d.gameObject, "OnReplay", d.btnReplay.transform, "OnNext", d.lblNext.transform.parent); });
		// The arena's reward (after the last fight) goes on with its next; the fight's skip button
		// (shown once a dragon falls, at once in a replay) holds its label.
		Host.Holds<DragonBattleRewardDialog>(d => Sends(d.gameObject, "OnNext", d.btnNext));
		Host.Holds<DragonArenaPvpDialog>(d => { Group(d.buttons.transform, "btnSkip", d.lblSkip); Sends(d.gameObject, "OnSkip", d.lblSkip.transform.parent); });
		// Its skill experience group holds a row for each of the six dragons a side fields
		// ("exp1" to "exp6", each with its dragon's icon, skill, experience and level-up), saved
		// hidden: the result shows one for each dragon that fought.
		Host.Holds<DragonBattleResponseDialog>(d => { for (int i = 1; i <= 6; i++) Part(d.expGroup.transform, "exp" + i).gameObject.SetActive(false); });
		// A dragon of the arena's fight (its model "<dragon>_<age>_lod1") holds its animation's callback;
		// its attack reaches the target halfway and ends the skill.
		foreach (string dragon in DragonConstants.DRAGONS) foreach (string age in new[] { "_baby", "_adult" }) Host.RegisterPrefab(dragon.ToLower() + age + "_lod1", typeof(DragonAnimCallback));
		Host.Holds<DragonAnimCallback>(c => Clips(c.GetComponent<Animation>(), 0.5f, "OnSkillToTarget", "attack_1").AddEvent(new AnimationEvent { time = 1f, functionName = "OnSkillEnd" }));
		foreach (string slots in new[] { "texDragons", "texFormationSlots", "texDragonLvBgs", "lblDragonLvs" }) Host.Saves(typeof(DragonArenaFightListPage), slots, 6);
		Host.Saves(typeof(DragonArenaFightListItem), "dragonList", 6);
		Host.Saves(typeof(DragonBattleFormationPage), "slots", 6);
		// The UI camera holds NGUI's camera, which casts the rays of a drag (a dragon dragged into
		// a formation slot) and of a tap (a dragon's cover picked); it is orthographic, as NGUI's
		// are, its view as high as the UI (whose root the stand-in doesn't scale).
		Host.Holds<MainContainer>(m => { m.cam.isOrthoGraphic = true; m.cam.orthographicSize = 480f; m.cam.gameObject.AddComponent<UICamera>(); });
		// The Basilica's dialog: its tabs' buttons are its tab panel's navigation, its store tab's
		// prefab holds the store; the souls' four rings of six slots.
		Host.Holds<SoulDialog>(d => d.btnListNavigation = d.tabPanel.Navigation);
		Host.Holds<SoulDialog>(d => d.soulWarePrefab.AddComponent<SoulWareDialog>());
		Host.Saves(typeof(SoulEquipDialog), "soulCircles", 4);
		Host.Saves(typeof(SoulEquipCircle), "slots", 6);
		// A ring's centre shows the ring's bonus.
		Host.Holds<SoulEquipCircle>(c => Button(c, "Center", "OnClickCenter"));
		// The bonus pop-up's OK.
		Host.Holds<SoulBuffPopuPanel>(p => Button(p, "OkButton", "OnClickOK"));
		// A soul slot opens its soul; a soul's pop-up upgrades, exchanges, combines, drops it or
		// closes; the upgrade's buttons; the soul list's OK and cancel, each row a checkbox (the code
		// checks the first).
		Host.Holds<SoulEquipSlotItem>(i => Sends(i.gameObject, "OnClickItem", i));
		// A soul in the store opens its soul (to combine).
		Host.Holds<SoulWareItem>(i => Sends(i.gameObject, "OnClickItem", i));
		Host.Holds<SoulItemPopu>(p => Sends(p.gameObject, "OnUpgrade", p.btnUpgrade, "OnExchange", p.btnExchange, "OnComposite", p.btnComposite,
			"OnDrop", p.equipBtnList.Find("btnDrop"), "OnCancel", p.equipBtnList.Find("btnCancel")));
		Host.Holds<SoulUpgradePopu>(p => Sends(p.gameObject, "OnAutoUpgrade", p.btnUpgradeTran, "OnComposite", p.btnCompositeTran));
		Host.Holds<SoulEquipExPopu>(p => Sends(p.gameObject, "OnClickOK", p.btnListTran.Find("btnOK"), "OnClickCancel", p.btnListTran.Find("btnCancel")));
		Host.Holds<SoulEquipExItem>(i => { UICheckbox check = i.gameObject.AddComponent<UICheckbox>(); check.startsChecked = false; check.eventReceiver = i.gameObject; check.functionName = "OnSelecteItem"; });
		// The dragon's lists (eggs, keep, feeds, feed shop, arena, actions, gear, armor, drops) make
		// their rows from row prefabs, out of the lists.
		foreach (Type list in new[] { typeof(DragonEgg), typeof(DragonEggKeep), typeof(DragonFeed), typeof(DragonKeepFeed), typeof(FeedShopDialog), typeof(DragonArenaFightListPage), typeof(DragonArenaMainPage), typeof(DropItemAndArmor) }) Host.SavesPrefab(list, "itemTemplate");
		foreach (Type list in new[] { typeof(DragonArenaRewardPointsPage), typeof(DragonArenaRewardRankPage) }) Host.SavesPrefab(list, "ListItemTemplate");
		Host.SavesPrefab(typeof(DragonKeepTop), "go_s_templete");
		Host.SavesPrefab(typeof(DragonAction), "actionTemplate");
		Host.SavesPrefab(typeof(DragonGear), "gearTemplate");
		Host.SavesPrefab(typeof(ArmorPack), "gearChest", "loadMoreTemplate", "setArmorPartTemplate", "unequipedTemplate");
		Host.SavesPrefab(typeof(DropItemAndArmor), "armorTemplate");
		Host.SavesPrefab(typeof(DragonArenaRewardPrizesList), "PrizeItemTemplate");
		Host.SavesPrefab(typeof(DragonArenaRankPage), "ListItemTemplate");
		// The dragons' (and the alliance requests') cover tables make their covers from a prefab:
		// the keep's and the caves' covers are dragon cards, the alliance request's its own item.
		Host.SavesPrefab(typeof(CoverTable), "ItemTemplate");
		Host.Holds<DragonKeepDialogX>(k => k.dragonCoverTable.ItemTemplate = Holding<DragonQuestDialogItem>(k.dragonCoverTable.ItemTemplate));
		Host.Holds<DragonQuestDialog>(d => d.coverTable.ItemTemplate = Holding<DragonQuestDialogItem>(d.coverTable.ItemTemplate));
		// A dragon card's level stands in its badge, which the card hides below level 1.
		Host.Holds<DragonQuestDialogItem>(i => i.lblLevel.transform.parent = i.lvl.transform);
		Host.SavesPrefab(typeof(AllianceRequest), "ItemTemplate");
		Host.Holds<AllianceRequest>(r => r.table.ItemTemplate = r.ItemTemplate);
		// The arena's reward page makes its points and rank pages from prefabs; the march's dragon
		// choice holds no title bar (its code makes none).
		Host.SavesPrefab(typeof(DragonArenaRewardPage), "PointsPageTemplate", "RankPageTemplate");
		// The arena dialog makes its fight list, rank and reward pages from their prefabs (in Awake).
		Host.NotSaved(typeof(DragonArenaDialog), "fightlistPage", "rankPage", "rewardPage");
		// Its rank page saves no go-back: nothing hears it (a page of the arena's tab panel).
		Host.NotSaved(typeof(DragonArenaRankPage), "GoBackButton");
		Host.SavesPrefab(typeof(SelectDragonList), "titleBar");
	}

	// A prefab's part, made blank as its field's class, that holds a subclass of it (the field's
	// class is shared by owners whose prefabs differ): the subclass in its place.
	static T Holding<T>(Component blank) where T : Component
	{
		GameObject part = blank.gameObject;
		UnityEngine.Object.DestroyImmediate(blank);
		return part.AddComponent<T>();
	}

	static void Alliance()
	{
		// The main scene's UI root (the chat bars lay out by its width). It and all under it are on
		// the UI layer, which the cameras of the map and of the city's (and the other homes')
		// scenes don't see: their rays hit no UI.
		Host.Holds<MainContainer>(m => m.gameObject.AddComponent<UIRoot>());
		Host.Holds<MainContainer>(m => NGUITools.SetLayer(m.gameObject, LayerMask.NameToLayer("UI")));
		Host.Holds<MapView>(v => v.curCamera.cullingMask = ~(1 << LayerMask.NameToLayer("UI")));
		Host.Holds<SlotBuildComponent>(c => c.curCamera.cullingMask = ~(1 << LayerMask.NameToLayer("UI")));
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
		// The alliance info page's sign-in, flag, message, rename and description buttons; the message
		// editor's done button; the details dialog's description and ok buttons; the sign-in
		// dialog's button and chests.
		Host.Holds<AllianceInfoContent>(c => Sends(c.gameObject, "DIYAllianceSignIn", c.allianceSignInBtn, "DIYAllianceFlag", c.flagButton,
			"EditMessage", c.messageEditButton, "EditAllianceNameMessage", c.btnEditAllianceName, "DisplayDescription", c.descriptionDisplayButton));
		// The requests page's back, edit, approve and reject buttons (each its caption under it), a request's (unchecked) check box; the
		// officers page: a role's row, its members' add, edit and back buttons, a member's (unchecked) mark (its change tells the row)
		// and dismiss button; the assign list's assign buttons.
		Host.Holds<AlliancePendingRequest>(p => { Button(p, "back", "Back"); Sends(p.gameObject, "Edit", p.editButton, "Approve", p.approveButton, "Reject", p.rejectButton);
			p.approveButtonLabel.transform.parent = p.approveButton.transform; p.rejectButtonLabel.transform.parent = p.rejectButton.transform; });
		Host.Holds<AlliancePendingRequestListItem>(i => { i.checkBox.eventReceiver = i.gameObject; i.checkBox.startsChecked = false; });
		Host.Holds<AllianceOfficersItem>(i => Sends(i.gameObject, "ClickHandler", i.gameObject));
		Host.Holds<AllianceOfficers>(o => Sends(o.gameObject, "Back", o.backButton));
		Host.Holds<AllianceOfficersMemberList>(l => Sends(l.gameObject, "AddHandler", l.addButton, "Edit", l.editButton, "Back", l.backButton));
		Host.Holds<AllianceOfficersMemberListItem>(i => { Sends(i.gameObject, "Remove", i.removeButton); i.checkBox.eventReceiver = i.gameObject; i.checkBox.functionName = "ClickCheck"; i.checkBox.startsChecked = false; });
		Host.Holds<AllianceAssignLeaderListItem>(i => Sends(i.gameObject, "Assign", i.assignButton));
		Host.Holds<AllianceMessageOfDay>(m => Sends(m.gameObject, "ClickSaveButtonHandler", m.doneButton));
		// The recruitment page's save button.
		Host.Holds<AllianceRecruitment>(r => Sends(r.gameObject, "Save", r.saveButton));
		Host.Holds<AllianceInfoEditorDialog>(d => { Sends(d.gameObject, "EditDescription", d.descriptionEditButton, "DisplayDescription", d.descriptionDisplayButton); Button(d, "ok", "OnClose"); });
		Host.Holds<AllianceSignInDialog>(d => Sends(d.gameObject, "AllianceSignInReward", d.signInBtn, "OnClickChestOne", d.chestTipOne, "OnClickChestTwo", d.chestTipTwo, "OnClickChestThree", d.chestTipThree));
		// A gift's open and clear (once expired) buttons.
		Host.Holds<AllianceGiftItem>(i => Sends(i.gameObject, "Open", i.btnOpen, "Clear", i.btnClear));
		// A member's page: write to them, send them resources, reinforce them, promote, demote and
		// remove them; a help request's donate and reinforce buttons; the send-resources dialog's send.
		Host.Holds<AllianceMemberDetailsInfo>(d => Sends(d.gameObject, "SendMsgMember", d.btnSendMsg, "SupportMember", d.btnSupport, "RefinceMember", d.btnRefince,
			"PromoteMember", d.btnPromote, "DemoteMember", d.btnDemote, "RemoveMember", d.btnRemove));
		Host.Holds<AllianceDonateItem>(i => Sends(i.gameObject, "OnDonate", i.btnDonate, "OnReinforce", i.btnReinforce));
		Host.Holds<SendResourcesContent>(c => Sends(c.gameObject, "Send", c.sendButton));
		// The alliance list tab's search, its name column's sort, its sort direction and its sort drop-down; the diplomacy choices and their save.
		Host.Holds<AllianceSearchAllPanel>(p => { Sends(p.gameObject, "SearchAlliance", p.lblSearch, "SortByName", p.lblAllianceName, "OnSort", p.btnSort); p.cbxSearch.eventReceiver = p.gameObject; });
		Host.Holds<SetDiplomaticPanel>(p => Sends(p.gameObject, "OnFriendly", p.lblFriendly, "OnNeutral", p.lblNeutral, "OnHottile", p.lblHottile, "OnSave", p.lblSave));
		// The alliance wall's and the chat's send buttons, on while their text field holds text.
		Host.Holds<AllianceWallTabPanel>(w => Sends(w.gameObject, "SendMessage", w.btnSend));
		Host.Holds<AllianceWallTabPanel>(w => OnWithText(w.btnSend, w.txtInput));
		// A wall row's (unchecked) check box's change and its delete button tell the row; its delete
		// label is its delete button's. The reports window's edit button (its label its "Label") enters
		// and leaves the wall's edit mode.
		Host.Holds<AllianceWallItem>(i => { i.lblRemove.transform.parent = i.removeButton.transform;
			Sends(i.gameObject, "DeleteWall", i.removeButton); i.checkbox.eventReceiver = i.gameObject; i.checkbox.functionName = "ClickCheck"; i.checkbox.startsChecked = false; });
		Host.Holds<AllianceReportsSwapPanel>(p => { Sends(p.gameObject, "Edit", p.EditButton); Part(p.EditButton, "Label").gameObject.AddComponent<UILabel>(); });
		// A row of the alliance's reports opens its report; the reports' boxes (all, incoming,
		// outgoing) are a radio group, "all" checked at the start, each telling the tab it is pressed.
		Host.Holds<AllianceReportItem>(i => Sends(i.gameObject, "ClickItem", i));
		Host.Holds<AllianceReportsTabPanel>(t => {
			foreach (UICheckbox c in new[] { t.cbxAll, t.cbxIncoming, t.cbxOutGoing }) { c.radioButtonRoot = t.transform; c.startsChecked = c == t.cbxAll; }
			Sends(t.gameObject, "OnRadioSelected", t.cbxAll, "OnRadioSelected", t.cbxIncoming, "OnRadioSelected", t.cbxOutGoing);
		});
		Host.Holds<ChatMessageInput>(i => OnWithText(i.SendButton, i.InputField));
		// The chat's rotator tells the chat it is pressed (the chat sets its target).
		Host.Holds<ChatMainPage>(p => Sends(p.gameObject, "ClickChatRotator", p.ChatRotator));
		// The chat's main, private and compose pages, and a room's rows (a player's message, a help
		// request, a system line), are made from prefabs.
		Host.SavesPrefab(typeof(ChatPanelMessagesFeeds), "PrivateDiscussionsPageTemplate", "PlayerMessageItemTemplate", "AllianceRequestItemTemplate", "SystemMessageItemTemplate");
		// A system line's row takes a tap (its collider); the row tells the chat panel.
		Host.Holds<SystemChatMessageItem>(i => i.gameObject.AddComponent<BoxCollider>());
		Host.SavesPrefab(typeof(ChatPanel), "MainPageTemplate", "ComposePrivateMessagePageTemplate");
		// The chat player card's buttons tell the card which was pressed.
		Host.Holds<ChatPlayerDetails>(c => Sends(c.gameObject, "OnButtonClicked", c.ViewAllianceButton, "OnButtonClicked", c.PrivateChatButton,
			"OnButtonClicked", c.SendMessageButton, "OnButtonClicked", c.ReportAbuseButton, "OnButtonClicked", c.MuteButton));
		// The block list's edit, cancel and delete buttons; a row's check box checks it.
		Host.Holds<BlockListDialog>(d => Sends(d.gameObject, "OnEditButtonPressed", d.EditButton, "OnQuitEditButtonPressed", d.QuitEditButton, "OnDeleteSelectButtonPressed", d.DeleteButton));
		Host.Holds<BlockListItem>(i => { i.checkDelete.eventReceiver = i.gameObject; i.checkDelete.functionName = "OnActive"; });
		// The mail list's buttons (the edit and cancel captions under theirs); a row opens its mail.
		Host.Holds<MessageListDialog>(d => { Sends(d.gameObject, "OnComposeButtonPressed", d.ComposeButton, "OnEditButtonPressed", d.EditButton, "OnQuitEditButtonPressed", d.QuitEditButton,
			"OnDeleteSelectButtonPressed", d.DeleteButton, "OnDeleteAllPressed", d.DeleteAllButton, "OnMarkAsReadButtonPressed", d.MarkButton);
			d.lblEdit.transform.parent = d.EditButton.transform; d.lblQuitEditButton.transform.parent = d.QuitEditButton.transform; });
		Host.Holds<MessageListItem>(i => Sends(i.gameObject, "OpenDetails", i.bgButton));
		// A mail's check box (in the list's edit mode) checks it.
		Host.Holds<MessageListItem>(i => { i.checkDelete.eventReceiver = i.gameObject; i.checkDelete.functionName = "OnActive"; });
		// A report's table, its title, its armies and its spies' part are laid out; the army prefab
		// holds an army, the spy prefab a spy report's part.
		Host.Holds<ReportTitle>(t => t.gameObject.AddComponent<ReportLayout>());
		Host.Holds<ReportTable>(t => t.gameObject.AddComponent<ReportLayout>());
		Host.Holds<ReportView>(v => { v.ArmyPrefab.AddComponent<ReportArmy>(); v.ArmyPrefab.AddComponent<ReportLayout>(); v.SpyPrefab.AddComponent<ReportSpy>(); v.SpyPrefab.AddComponent<ReportLayout>(); });
		// A report's coordinates are buttons that link to the map (an army's and a spy report's tell their part).
		Host.Holds<ReportArmy>(a => { a.btnAttackerCoord.gameObject.AddComponent<UIButtonLink>(); Sends(a.gameObject, "OnLinkButtonClicked", a.btnAttackerCoord); });
		// An army's general fold button (the general part's) folds the general part, whose head (the
		// general's icon, name and stats) is a row of its own height.
		Host.Holds<ReportArmy>(a => FoldsGeneral(a.generalDetail, a.btnGeneralFold));
		Host.Holds<ReportGeneralDetail>(d => d.head.AddComponent<ReportLayout>().height = 120);
		Host.Holds<ReportHead>(h => { h.btnLink.gameObject.AddComponent<UIButtonLink>(); h.btnLinkTitle.gameObject.AddComponent<UIButtonLink>(); });
		Host.Holds<ReportSpy>(s => { s.btnTargetCoord.gameObject.AddComponent<UIButtonLink>(); Sends(s.gameObject, "OnLinkButtonClicked", s.btnTargetCoord); });
		// A report's details button and its title's and head's map links tell the report.
		Host.Holds<ReportView>(v => Sends(v.gameObject, "MoreDetailClick", v.Title.btnDetail, "OnLinkMyInfoLinkButtonClicked", v.Title.myInfo.link, "OnLinkEnemyInfoLinkButtonClicked", v.Title.enemyInfo.link,
			"OnLinkTitleButtonClicked", v.Head.btnLinkTitle, "OnLinkTimeButtonClicked", v.Head.btnLink));
		// Founding the alliance base: the tile's create button, the requirements' create button.
		Host.Holds<AllianceBaseCreateStepFirst>(f => Sends(f.gameObject, "CreateAllianceBase", f.btnCreate));
		Host.Holds<AllianceBaseCreateStepSecond>(f => Sends(f.gameObject, "CreateAllianceBase", f.btnCreate));
		// The tile's bookmark button; the warehouse's donate button; the shop's description's ok.
		Host.Holds<AllianceBaseCreateStepFirst>(f => Button(f, "bookmark", "GoToBookMark"));
		Host.Holds<AllianceStoreInfoDialog>(d => Button(d, "donate", "GoToDonatePanel"));
		Host.Holds<AllianceInfoPanel>(p => Button(p, "ok", "OnOKButtonBACK"));
		// A base's map pop-up: its enter button.
		Host.Holds<AllianceBaseInfoPanel>(p => Sends(p.gameObject, "OnClickEnterAlliancebase", p.btnEnter));
		// Its donate and bookmark buttons; the bookmark page's save button.
		Host.Holds<AllianceBaseInfoPanel>(p => { Sends(p.gameObject, "OnClickDonateBtn", p.btnDonate); Button(p, "bookmark", "OnClickBookMarkBtn"); });
		Host.Holds<BookMarkSinglePanel>(p => Sends(p.gameObject, "OnSaveBookMark", p.btnSave));
		// The alliance base's scene (an asset bundle) holds its home view; a building's model is
		// set as it loads (the building prefab leaves it empty).
		Host.RegisterPrefab("alliancebase_home", typeof(AllianceBaseHome));
		Host.NotSaved(typeof(CityBuilding), "mainBuilding");
		// A donation row's button, and its count list (a popup list shows its choice in its label);
		// the row template is hidden (its copies are shown as rows).
		Host.Holds<AlliaceDonateListItem>(i => Sends(i.gameObject, "OnClickDonate", i.donateButton.transform));
		Host.Saves(typeof(UIPopupList), "textLabel", typeof(UILabel));
		Host.StartInactive(typeof(AllianceDonatePanel), "itemTemplate");
		// The alliance research dialog's research tab is its research pages (list and detail): the
		// list's row template is a research row (a prefab), the detail scrolls and researches by its button.
		Host.Holds<AllianceResearchPanel>(p => { p.ConquestListPrefab = p.researchSwapPanel; p.researchSwapPanel.AddComponent<AllianceResearchSwappanel>(); });
		Host.Saves(typeof(AllianceResearchListPanel), "itemTemplate", typeof(AllianceResearchListItem));
		Host.SavesPrefab(typeof(AllianceResearchListPanel), "itemTemplate");
		Host.Holds<AllianceResearchDetail>(d => d.gameObject.AddComponent<ScrollView>());
		Host.Holds<AllianceResearchDetail>(d => Sends(d.gameObject, "Research", d.researchButton));
		// The research list's categories are a radio group, the first checked at the start.
		Host.Holds<AllianceResearchListPanel>(p => {
			foreach (UICheckbox c in new[] { p.GeneralCheckBox, p.DragonCheckBox, p.TroopCheckBox, p.WofReCheckBox }) { c.radioButtonRoot = p.transform; c.startsChecked = c == p.GeneralCheckBox; }
			Sends(p.gameObject, "OnSelectGeneral", p.GeneralCheckBox, "OnSelectDragon", p.DragonCheckBox, "OnSelectTroop", p.TroopCheckBox, "OnSelectWofRe", p.WofReCheckBox);
		});
		// The base shop's rows buy, or show an item's exchange; the exchange's button stocks it and its
		// go-back (its own Awake skips the page's wiring) returns to the list, its donate opens the donations. The lists' row template is a prefab.
		Host.Holds<AllianceShopListItem>(i => Sends(i.gameObject, "BuyItem", i.buyButton.transform, "ItemPressed", i.btnBg));
		Host.Holds<AllianceShopListItemInfoPanel>(p => { Sends(p.gameObject, "ExchangeShopItem", p.exchangeItemBtn.transform, "RaiseGoBackEvent", p.GoBackButton); Button(p, "donate", "GoToDonatePanel"); });
		Host.SavesPrefab(typeof(AllianceShopListEx), "itemTemplate");
		// The alliance info page and the warehouse's details page scroll.
		Host.Holds<AllianceInfoContent>(c => c.gameObject.AddComponent<ScrollView>());
		Host.Holds<AllianceStoreInfoDialog>(d => d.gameObject.AddComponent<ScrollView>());
		// The flag's design: each part's kind, its colour button and its icons' scroll view; an
		// icon's button; the colour picker's colours (a colour's surface shows it); the done button.
		Host.Holds<AllianceCustomFlagDialog>(d =>
		{
			Sends(d.gameObject, "OnSubmitFlag", d.submitButton);
			foreach (KeyValuePair<string, AllianceCustomFlagDecorator> part in new Dictionary<string, AllianceCustomFlagDecorator> {
				{ "shape", d.flagShapeDecorator }, { "emblem", d.flagEmblemDecorator }, { "pattern", d.flagPatternDecorator } })
			{
				part.Value.flagType = part.Key;
				part.Value.iconList.flagType = part.Key;
			}
		});
		Host.Holds<AllianceCustomFlagDecorator>(d => Sends(d.gameObject, "OnOpenColorPicker", d.colorButton));
		Host.Holds<AllianceCustomFlagIconAutoSort>(l => l.gameObject.AddComponent<ScrollView>());
		Host.Holds<AllianceCustomFlagIcon>(i => Sends(i.gameObject, "OnClicked", i.flagIcon));
		Host.Holds<AllianceCustomFlagColorPicker>(p =>
		{
			foreach (Color colour in new[] { Color.red, Color.green, Color.blue, Color.white })
			{
				Transform surface = new GameObject("surface").transform;
				surface.parent = Button(p, "colour", "OnClicked");
				surface.gameObject.AddComponent<UISprite>().color = colour;
			}
			p.gameObject.SetActive(false);
		});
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
			chest.clip = Clips(chest, 0.5f, "OpenDialog", "open_box");
		});
		Host.Holds<GrottoExploreRewardPanel>(p => Button(p.bottom.transform, "ConfirmButton", "ManuConfirmOnclick", p.gameObject));
		Host.Holds<GrottoHelpItem>(i => Sends(i.gameObject, "HelpOneOnclick", i.helpButton));
		Host.Holds<GrottoHelpPanel>(p => Sends(p.gameObject, "HelpAllOnclick", p.helpAllButton));
		// The explore, help and exchange pages' instruction buttons; the exchange's button; its soul rows'
		// check boxes tell the row it is chosen.
		Host.Holds<GrottoExplorePanel>(p => Sends(p.gameObject, "DisplayInstruction", Part(p, "InstructionButton")));
		Host.Holds<GrottoHelpPanel>(p => Sends(p.gameObject, "DisplayInstruction", Part(p, "InstructionButton")));
		Host.Holds<GrottoExchangePanel>(p => Sends(p.gameObject, "DisplayInstruction", Part(p, "InstructionButton"), "ExchangeSoul", p.exchangeButton));
		Host.Holds<GrottoExchangePanelItem>(i => i.GetComponent<UICheckbox>().functionName = "OnSelecteItem");
		// Its soul rows' boxes are one radio group, the grid's.
		Host.Holds<GrottoExchangePanel>(p => p.itemTemplate.GetComponent<UICheckbox>().radioButtonRoot = p.grid.transform);
		// The relics' refresh button (its label's).
		Host.Holds<GrottoExploreReady>(r => Sends(r.gameObject, "ManuRefresh", r.freshBtn.xlblFresh.transform.parent));
		// The relics' and the helps' grids are the content of scroll views' panels, the running
		// exploration's panel is a scroll view's.
		Host.Holds<GrottoExploreReady>(r => InScrollView(r.relicGrids.transform));
		Host.Holds<GrottoHelpPanel>(p => InScrollView(p.grid.transform));
		Host.Holds<GrottoExploringFinish>(f => InScrollView(f.draggablePanel.transform, true));
		// The alliance's lists (gifts, officers, requests, reports, wall, store, members, search, mail,
		// block list, info, sign-in rewards, flags, chats, members) make their rows (and "more" rows) from row
		// prefabs, out of the lists.
		foreach (Type list in new[] { typeof(AllianceGift), typeof(AllianceOfficersMemberList), typeof(AllianceReportsTabPanel), typeof(AllianceRequestTabPanel), typeof(AllianceStoreListPanel), typeof(AllianceWallTabPanel), typeof(AvAAllianceMembersPanel), typeof(AvAAllianceReportsTabPanel), typeof(BrowseAlliance), typeof(SearchResultAlliancePanel), typeof(DefaultMessageDetails), typeof(MessageContentItem) }) Host.SavesPrefab(list, "itemTemplate");
		foreach (Type list in new[] { typeof(AllianceReportsTabPanel), typeof(AllianceWallTabPanel), typeof(AvAAllianceReportsTabPanel), typeof(BrowseAlliance) }) Host.SavesPrefab(list, "itemMoreTemplate");
		Host.SavesPrefab(typeof(AllianceGift), "TipItemTemplate", "ItemMoreTemplate");
		Host.SavesPrefab(typeof(AlliancePendingRequest), "pendingRequestListItemTemplate", "ItemMoreTemplate");
		Host.SavesPrefab(typeof(MessageListDialog), "messageListItemTemplate", "messageListItemMoreTemplate");
		Host.SavesPrefab(typeof(BlockListDialog), "blockListItemTemplate", "blockListItemMoreTemplate");
		foreach (Type list in new[] { typeof(AllianceAssignLeaderList), typeof(AllianceOfficers), typeof(AllianceInfoContent), typeof(AvAAllianceInfoContent), typeof(AllianceSignInRewardDialog), typeof(AllianceCustomFlagIconAutoSort) }) Host.SavesPrefab(list, "itemTemplate");
		foreach (Type list in new[] { typeof(AllianceSignInDialog), typeof(AllianceSignInRewardItemDialog) }) Host.SavesPrefab(list, "rewardItem");
		Host.SavesPrefab(typeof(PrivateChatDiscussionsList), "ItemTemplate");
		Host.SavesPrefab(typeof(ChatBarMessagesContainer), "MessageItemTemplate");
		Host.SavesPrefab(typeof(AllianceMembersPanel), "itemTemplate");
		// The members' sort direction and name column; a help request's request button.
		Host.Holds<AllianceMembersPanel>(p => Sends(p.gameObject, "OnSort", p.btnSort, "SortByName", p.btnName));
		Host.Holds<AllianceRequest>(r => Button(r, "request", "OnRequest"));
		// The help request's back button returns to the info page.
		Host.Holds<AllianceRequest>(r => Button(r, "back", "Back"));
		Host.SavesPrefab(typeof(AllianceSearchAllPanel), "itemTemplate", "itemMoreTemplate");
		Host.SavesPrefab(typeof(MessageContentItem), "rankTemplate");
		Host.SavesPrefab(typeof(ChatRotatorDialog), "chatRotatorItemTemplate");
		Host.SavesPrefab(typeof(AllianceRequirementsTable), "resourceListItem");
		// The recommended alliances' filter page: its search button, and its boxes tell it when they change.
		Host.Holds<SearchAlliancePanel>(p => {
			Sends(p.gameObject, "SearchAlliance", p.btnSearch);
			foreach (UICheckbox c in new[] { p.chkNewBie, p.chkRaiding, p.chkCasual, p.chkGrowth, p.chkRolePlaying, p.chkEnrollement, p.chkTime1, p.chkTime2, p.chkTime3, p.chkTime4 }) c.eventReceiver = p.gameObject;
		});
		// A report's spy part and armies are made by the report as it is shown (not saved in its prefab).
		Host.NotSaved(typeof(ReportView), "reportSpy", "attackerArmy", "defenderArmy", "worldBossArmy");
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
		// The bookmark detail page's back button returns the dialog to the list; a bookmark row
		// (its background) takes the map to it.
		Host.Holds<BookmarkContent>(c => Sends(c.gameObject, "BackCustomizeList", c.bookmarkDetail.btnBack));
		Host.Holds<BookmarkItem>(i => Sends(i.gameObject, "Go", i.bgButton));
		// A march's details show its general by his picture.
		Host.Holds<DeploymentDetail>(d => Sends(d.gameObject, "OnDetails", d.generalItem.icoGroup));
		// The world boss board's arrow folds and unfolds it; the result's OK button closes it.
		Host.Holds<WorldBossMainSwapPanel>(p => Sends(p.gameObject, "OnFold", p.arrow));
		Host.Holds<WorldBossResultPanel>(p => Button(p, "okButton", "OnClickOK"));
		// The info's and the board's three chests open the rewards; the info's instruction button its help.
		Host.Holds<WorldBossInfoPanel>(p => Sends(p.gameObject, "OnClickChest", p.chest1, "OnClickChest", p.chest2, "OnClickChest", p.chest3, "DisplayInstruction", Part(p, "InstructionButton")));
		Host.Holds<WorldBossMainBoardsPanel>(p => Sends(p.gameObject, "OnClickChest", p.chest1, "OnClickChest", p.chest2, "OnClickChest", p.chest3));
		// The rewards' page scrolls.
		Host.Holds<WorldBossRewardPanel>(p => p.gameObject.AddComponent<ScrollView>());
		// The main panel's tabs make their boards and history pages from their prefabs.
		Host.NotSaved(typeof(WorldBossMainSwapPanel), "leaderBoardPanel", "historyPanel");
		// The speed-up game waits hidden until the speed-up shows it; its clock (its main panel, with
		// eight circles) takes the taps.
		Host.StartInactive(typeof(WorldBossMainDialog), "gamePanel");
		Host.Saves(typeof(WorldBossWasteTimeGamePanel), "spriteShapes", 8);
		Host.Holds<WorldBossWasteTimeGamePanel>(p => Sends(p.gameObject, "OnClickCircleClock", p.mainPanel));
		// The world boss info's ten rank rows and its enter and buff buttons; the world boss scene
		// (its home) and its main panel (with its header), that panel's attack and speed-up buttons,
		// its header's city button (back to the city) and its board's five rank rows.
		Host.Saves(typeof(WorldBossInfoPanel), "rankItems", 10);
		Host.Holds<WorldBossInfoPanel>(p => Sends(p.gameObject, "OnEnter", p.imageBtnEnter, "IncreaseBuffer", p.btnBuyBuff));
		Host.RegisterPrefab("Scenes/WorldBoss/WorldBoss", typeof(WorldBossHome));
		Host.Saves(typeof(WorldBossMainBoardsPanel), "rankItemList", 5);
		Host.RegisterPrefab("Prefabs/Dialogs/DialogContents/WorldBoss/WorldBossMainPanel", typeof(WorldBossMainDialog), typeof(WorldBossHeader));
		Host.Holds<WorldBossMainDialog>(d => Sends(d.gameObject, "OnClickAttack", d.btnAttack.transform, "OnClickSpeedUp", d.btnSpeedUp.transform));
		Host.Holds<WorldBossHeader>(h => Sends(h.gameObject, "SwitchToCityFromWorldBoss", h.btnCity));
		// A world boss report (the mail's, the boss scene's pop-up) lays out its title and an army: its general's
		// fold (which folds the general part, as a battle report's does), its recovery and OK buttons and its
		// recovery row's button.
		Host.Holds<ReportView>(v => { v.worldBossArmyPrefab.AddComponent<WorldBossReportArmy>(); v.worldBossArmyPrefab.AddComponent<ReportLayout>(); v.WorldBossTitle.AddComponent<ReportWorldBossTitle>(); v.WorldBossTitle.AddComponent<ReportLayout>(); });
		Host.Holds<WorldBossReportArmy>(a => FoldsGeneral(a.generalDetail, a.btnGeneralFold));
		Host.Holds<WorldBossReportArmy>(a => Sends(a.gameObject, "OnPressShowTroopRecoverPanelButton", a.btnRecover,
			"OnPressOkButton", a.btnOk, "OnPressShowTroopRecoverPanelButton", a.recoverTemplate.transform.Find("BtnRecover")));
		// The speed-up dialog's instant finish (its button, its price and ruby icon) stands in a
		// group of its own, which a march's speed-up hides on a new realm.
		Host.Holds<JobSpeedupDialog>(d => Group(d.transform, "instantGroup", d.btnInstant, d.lblInstantRuby, d.instantGemIco, d.lblInstantBtn));
		// The map tile popup's buttons (ShowButtons renames the three action buttons' function); its
		// alliance button opens the tile's alliance.
		Host.Holds<MapPop>(p => Sends(p.gameObject, "Attack", p.btnAttack, "Spy", p.btnSpy, "Abondan", p.btnCurse,
			"OnBookMarks", p.btnBookMark, "OnSaveBookMark", p.btnSave, "OnGoBackButtonPressed", p.btnBackHome, "OnEmail", p.btnEmail, "OpenAlliance", p.btnAlliance));
		// The bookmark dialog's edit buttons, a bookmark row's delete and detail buttons and its
		// delete check box.
		Host.Holds<BookmarkContent>(c => Sends(c.gameObject, "OnClickEditButton", c.btnEdit, "OnClickQuitEditButton", c.btnQuitEdit, "OnClickSubmitButton", c.btnDone));
		Host.Holds<BookmarkItem>(i => Sends(i.gameObject, "OnClickDelete", i.btnDelete, "OnClickDetail", i.btnDetail));
		Host.Holds<BookmarkItem>(i => { i.checkDelete.eventReceiver = i.gameObject; i.checkDelete.functionName = "OnActivate"; });
		// The bookmarks' preset page: its rows of the wilds, the marches on the player and the
		// marches' origins open their list, whose back button returns to it; a preset row's add
		// button adds it to the player's own.
		Host.Holds<BookmarkContent>(c => { Button(c.presetTypes, "wildsButton", "OpenWildList", c.gameObject); Button(c.presetTypes, "targetsButton", "OpenTargetList", c.gameObject);
			Button(c.presetTypes, "attackersButton", "OpenAttackerList", c.gameObject); Button(c.presetListPage, "backButton", "BackToPresetType", c.gameObject); });
		Host.Holds<PresetBookmarkItem>(i => Sends(i.gameObject, "OnClickAdd", i.btnAdd));
		// The own page's tag filter: its four boxes (all, star, sword, pigeon), one ticked at a time, tell
		// the page their tick; none starts ticked (the list starts with all, before the bookmarks are
		// loaded). The detail's tag boxes tell the detail theirs.
		Host.Holds<BookmarkContent>(c => { Transform filter = Part(c.customizeListPage, "tagFilter"); foreach (string tag in new[] { "All", "Star", "Sword", "Pigeon" }) { UICheckbox box = Part(filter, tag).gameObject.AddComponent<UICheckbox>();
			box.gameObject.AddComponent<BoxCollider>(); box.radioButtonRoot = filter; box.startsChecked = false; box.eventReceiver = c.customizeListPage.gameObject; box.functionName = "On" + tag; } });
		Host.Holds<BookmarkDetail>(d => { d.cbStar.eventReceiver = d.cbSword.eventReceiver = d.cbPigeon.eventReceiver = d.gameObject; d.cbStar.functionName = "OnStar"; d.cbSword.functionName = "OnSword"; d.cbPigeon.functionName = "OnPigeon"; });
		// Each "empty list" mark (with its label) stands on its list's page.
		Host.Holds<BookmarkContent>(c => { c.emptyPresetListMark.transform.parent = c.presetListPage.transform; c.emptyPresetListMarkLabel.transform.parent = c.emptyPresetListMark.transform;
			c.emptyCustomizeListMark.transform.parent = c.customizeListPage.transform; c.emptyCustomizeListMarkLabel.transform.parent = c.emptyCustomizeListMark.transform; });
		// A drop's icon (the map pop-up's, the seven-day rewards') shows the item.
		Host.Holds<DropItempanel>(p => Sends(p.gameObject, "OnClickItem", p));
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
		// Its detail button shows the event's help, hidden until then.
		Host.StartInactive(typeof(AvALeaderboardDialog), "DetailHelpDialog");
		Host.Holds<AvALeaderboardDialog>(d => Button(d, "detailButton", "OnOpenDetailDialog"));
		// The help holds the event's description and a close button that hides it again.
		Host.Holds<AvALeaderboardDialog>(d => { d.LABEL_UPPER_TIP1.transform.parent = d.DetailHelpDialog.transform;
			UIButtonActivate close = Part(d.DetailHelpDialog.transform, "closeButton").gameObject.AddComponent<UIButtonActivate>(); close.target = d.DetailHelpDialog; close.state = false; });
		// The AvA overview's tile and alliance filters (shown on its tiles' page) filter the tiles; a
		// tile's coordinates (the row's button) locate it on the map.
		Host.Holds<AvAOverviewDialog>(d => { d.cbxTile.transform.parent = d.cbxAlliance.transform.parent = d.tileFilters.transform; d.cbxTile.eventReceiver = d.cbxAlliance.eventReceiver = d.gameObject;
			d.cbxTile.functionName = "OnTileOptChange"; d.cbxAlliance.functionName = "OnAllianceOptChange"; });
		Host.Holds<AvAOverviewListItemTile>(i => { Group(i.transform, "coordinateButton", i.Coordinate); Sends(i.gameObject, "OnLocateTile", i.Coordinate.transform.parent); });
		// The AvA troops' detail page (it scrolls, an evolved troop's part of its own holds its
		// advanced attributes' list, its stats and attributes) assigns a troop; the assignment's
		// reinforce button (its label the button's part).
		Host.Holds<AvATroopDetail>(d => d.gameObject.AddComponent<ScrollView>());
		Host.Holds<AvATroopDetail>(d => Group(d.transform, "advGroup", d.advScrollView, d.troopProperties.transform, d.advItemList));
		Host.Holds<AvATroopDetail>(d => Sends(d.gameObject, "OnAssignTroop", d.assignButton));
		Host.Holds<AvATroopReinforce>(r => Group(r.transform, "reinforceButton", r.assignLabel));
		Host.Holds<AvATroopReinforce>(r => Sends(r.gameObject, "OnReinforce", r.assignLabel.transform.parent));
		// The AvA alliance's info page scrolls; its message edit button edits the message of the day.
		Host.Holds<AvAAllianceInfoContent>(c => c.gameObject.AddComponent<ScrollView>());
		Host.Holds<AvAAllianceInfoContent>(c => Sends(c.gameObject, "EditMessage", c.messageEditButton));
		// The AvA map's view is the AvA one, its march lines (the player's and the others') AvA ones.
		Host.RegisterPrefab("Scenes/Map/AvAView/Map", typeof(AvAMapView));
		Host.Holds<AvAMapView>(v => v.marchLineContainer = Part(v, "marchLines").gameObject.AddComponent<AvAMarchLineContainer>());
		Host.Holds<AvAMapView>(v => v.marchLineContainer2 = Part(v, "otherMarchLines").gameObject.AddComponent<AvAMarchLineContainer>());
		// A row of the AvA alliance's reports opens its report; the AvA report's army prefab holds
		// an AvA army.
		Host.Holds<AvAAllianceReportItem>(i => Sends(i.gameObject, "ClickItem", i));
		Host.Holds<AvAReportView>(v => { v.ArmyPrefab.AddComponent<AvAReportArmy>(); v.ArmyPrefab.AddComponent<ReportLayout>(); });
		// An AvA army's coordinates button is a link to the map, where it goes.
		Host.Holds<AvAReportArmy>(a => { a.btnAttackerCoord.gameObject.AddComponent<UIButtonLink>(); Sends(a.gameObject, "OnLinkButtonClicked", a.btnAttackerCoord); });
		// The AvA mailbox: its list's buttons (the edit and cancel captions under theirs), a row opens
		// its mail (its check box checks it), a mail's delete and neighbour buttons, a report's delete button.
		Host.Holds<AvAMailListDialog>(d => { Sends(d.gameObject, "OnEditButtonPressed", d.EditButton, "OnQuitEditButtonPressed", d.QuitEditButton,
			"OnDeleteSelectButtonPressed", d.DeleteButton, "OnDeleteAllPressed", d.DeleteAllButton, "OnMarkAsReadButtonPressed", d.MarkButton);
			d.lblEdit.transform.parent = d.EditButton.transform; d.lblQuitEditButton.transform.parent = d.QuitEditButton.transform; });
		Host.Holds<AvAMailListItem>(i => { Sends(i.gameObject, "OpenDetails", i.bgButton); i.checkDelete.eventReceiver = i.gameObject; i.checkDelete.functionName = "OnActive"; });
		Host.Holds<AvAMailDetail>(d => Sends(d.gameObject, "OnDeleteButtonPressed", d.DeleteButton, "OnOpenNextMessageButtonClicked", d.nextMessageButton, "OnOpenPrevMessageButtonClicked", d.prevMessageButton));
		Host.Holds<AvAReportView>(v => Sends(v.gameObject, "OnDeleteButtonPressed", v.FootBar.btDelete));
		// Its swap panel makes its list, mail and report pages from their prefabs (in Awake).
		Host.NotSaved(typeof(AvAMailSwapPanel), "mailListDialog", "mailDetail", "reportView");
		// The AvA chat's panel is the chat's.
		Host.RegisterPrefab("Prefabs/Dialogs/DialogContents/AvAChatPanel", typeof(ChatPanel));
		// The march dialog's back, next and march buttons; the march button's label is its "Label".
		Host.Holds<MarchSwapPanel>(p => { Sends(p.gameObject, "Back", p.backButton, "Next", p.nextButton, "March", p.marchButton);
			p.marchButtonLabel.name = "Label"; p.marchButtonLabel.transform.parent = p.marchButton.transform; });
		// The muster point's march button opens the march (its first page the march's type, its
		// radios one group, and target, whose bookmark button opens the bookmarks); a march row's
		// general shows him.
		Host.Holds<DeploymentSwapPanel>(p => Sends(p.gameObject, "OpenMarchDialog", p.marchTroopsButton));
		Host.Holds<SelectMarchTypeContent>(c => { Sends(c.gameObject, "OpenBookMark", c.bookMarkButton);
			foreach (UICheckbox r in new[] { c.attackRadio, c.reinforceRadio, c.spyRadio }) { r.radioButtonRoot = c.transform; r.startsChecked = r == c.attackRadio; } });
		Host.Holds<DeploymentListItem>(i => Sends(i.gameObject, "OnDetails", i.icoGroup));
		// The city status's tax rate, typed and entered, is set within its bounds.
		Host.Holds<FortressOverview>(o => { o.inputTax.eventReceiver = o.gameObject; o.inputTax.functionName = "OnTaxRateSubmit"; });
		// A saved troop's row of the march: an empty one's new button makes one, a saved one's
		// select button marches with it.
		Host.Holds<SelectCustomTroopsListItem>(i => Sends(i.gameObject, "OnNewTroop", i.btnNew, "OnSelectTroop", i.btnSelect));
		// A march's general row's picture shows the general.
		Host.Holds<SelectGeneralListItem>(i => Sends(i.gameObject, "OnCLickIcon", i.image));
		// The AvA march's troops list is the AvA's (it lists the troops given to the AvA).
		Host.Saves(typeof(AvAMarchSwapPanel), "selectTroopsListPrefab", typeof(AvASelectTroopsList));
		// The AvA's, the arena's, the reports', the rewards', the bookmarks' and the march's lists make
		// their rows (and "more" rows) from row prefabs, out of the lists.
		foreach (Type list in new[] { typeof(AvALeaderTop), typeof(AvALeaderboardDialog), typeof(AvAOverviewDialog) }) Host.SavesPrefab(list, "itemTemplate", "LeaderBoardListItemMoreTemplate");
		Host.SavesPrefab(typeof(AvAOverviewDialog), "itemTemplate2", "itemTemplate3");
		Host.SavesPrefab(typeof(AvAMailListDialog), "mailListItemTemplate", "mailListItemMoreTemplate");
		foreach (Type list in new[] { typeof(AvAMailDetail), typeof(AvABattleRewardDialog), typeof(ArenaFightList), typeof(ArenaFightListTroopDetail), typeof(ArenaStoreDetail), typeof(ArenaSubRewardPage), typeof(ChallengeSwapPanel), typeof(ChallengeFriendsDialog), typeof(SelectCustomTroopsList), typeof(SendResourcesContent) }) Host.SavesPrefab(list, "itemTemplate");
		Host.SavesPrefab(typeof(SelectGeneralList), "generalItemTemplate");
		Host.SavesPrefab(typeof(ArenaHistoryPage), "historyItemTemplate");
		Host.SavesPrefab(typeof(ReportRoundDetailsDialog), "RoundItem_T");
		Host.SavesPrefab(typeof(MapPop), "droplistitems");
		Host.SavesPrefab(typeof(DropListItem), "dropitem");
		foreach (Type list in new[] { typeof(WorldBossRewardPanel), typeof(WorldBossRewardDetail), typeof(AvASeasonRewardPanel), typeof(AvASeasonRewardDetail), typeof(AvABattleRewardGroup) }) Host.SavesPrefab(list, "itemTemplate");
		Host.SavesPrefab(typeof(SelectBoostList), "boostItemTemplate");
		Host.SavesPrefab(typeof(SelectDragonList), "dragonItemTemplate");
		// A dragon's box on the march's dragon page starts unticked.
		Host.Holds<SelectDragonListItem>(i => i.checkBox.startsChecked = false);
		Host.SavesPrefab(typeof(PVERecommendedTroopsList), "ListItemTemplate");
		Host.SavesPrefab(typeof(BookmarkContent), "bookmarkTemplate", "presetBookmarkTemplate");
		// The march's troops list makes its title, troop and warning rows from row prefabs; a troop
		// row's owner is the troops list that made it (it sets it), none in other lists.
		Host.SavesPrefab(typeof(SelectTroopsList), "itemTemplate", "titleBar", "warningItem");
		Host.NotSaved(typeof(TroopUnitListItem), "owner");
		Host.SavesPrefab(typeof(SelectGeneralList), "warningItem");
		Host.SavesPrefab(typeof(PVERecommendedTroopsDialogContent), "dropListItem");
		// The map pop-up's drop list is the row it makes from that prefab (it sets it); the
		// send-resources dialog makes its title and warning rows from row prefabs.
		Host.NotSaved(typeof(PVERecommendedTroopsDialogContent), "droplistitem");
		Host.SavesPrefab(typeof(SendResourcesContent), "titleBar", "warningItem");
		// The AvA alliance's info page: its sign-in, flag, name edit and description buttons (as the alliance's).
		Host.Holds<AvAAllianceInfoContent>(c => Sends(c.gameObject, "DIYAllianceSignIn", c.allianceSignInBtn, "DIYAllianceFlag", c.flagButton, "EditAllianceNameMessage", c.btnEditAllianceName,
			"DisplayDescription", c.descriptionDisplayButton));
		// The AvA members' name header and sort direction; a member's page's send-message button.
		Host.Holds<AvAAllianceMembersPanel>(p => Sends(p.gameObject, "SortByName", p.btnName, "OnSort", p.btnSort));
		Host.Holds<AvAAllianceMemberDetailsInfo>(d => Sends(d.gameObject, "SendMsgMember", d.btnSendMsg));
		// The AvA reports window holds no wall page, the only one its Edit button serves: it starts hidden.
		Host.StartInactive(typeof(AvAAllianceReportsSwapPanel), "EditButton");
		// The AvA reports' boxes (all, incoming, outgoing) are a radio group, "all" checked at the
		// start, each telling the tab it is pressed.
		Host.Holds<AvAAllianceReportsTabPanel>(t => {
			foreach (UICheckbox c in new[] { t.cbxAll, t.cbxIncoming, t.cbxOutGoing }) { c.radioButtonRoot = t.transform; c.startsChecked = c == t.cbxAll; }
			Sends(t.gameObject, "OnRadioSelected", t.cbxAll, "OnRadioSelected", t.cbxIncoming, "OnRadioSelected", t.cbxOutGoing);
		});
		// The AvA report's spy prefab holds an AvA spy report's part, whose target's coordinates are
		// a link to the map, where it goes.
		Host.Holds<AvAReportView>(v => { v.SpyPrefab.AddComponent<AvAReportSpy>(); v.SpyPrefab.AddComponent<ReportLayout>(); });
		Host.Holds<AvAReportSpy>(s => { s.btnTargetCoord.gameObject.AddComponent<UIButtonLink>(); Sends(s.gameObject, "OnLinkButtonClicked", s.btnTargetCoord); });
		// An AvA report's title's and head's map links tell the report.
		Host.Holds<AvAReportView>(v => Sends(v.gameObject, "OnLinkMyInfoLinkButtonClicked", v.Title.myInfo.link, "OnLinkEnemyInfoLinkButtonClicked", v.Title.enemyInfo.link,
			"OnLinkTitleButtonClicked", v.Head.btnLinkTitle, "OnLinkTimeButtonClicked", v.Head.btnLink));
		// The AvA troops' detail page trains a troop in the city, as the city's troop page does (its
		// "train at once" part too).
		Host.Holds<AvATroopDetail>(d => Sends(d.gameObject, "Train", d.trainButton, "InstantTrain", d.instantTroopButton));
		Host.Holds<AvATroopDetail>(d => AtOncePart(d.instantTroopPanel, d.instantTroopButton, d.instantTroopButtonLabel, d.instantTroopLabel));
		// An AvA report's armies and spy report are made by the report from its prefabs, not saved
		// in it.
		Host.NotSaved(typeof(AvAReportView), "reportSpy", "attackerArmy", "defenderArmy");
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
		// The wheel's info button shows its help.
		Host.Holds<WheelGame>(w => Sends(w.gameObject, "OnInfoButtonClicked", w.transform.Find("InfoButton")));
		// The item details' claim button (a chest's, a multiplay's prizes).
		Host.Holds<ShopItemDetails>(d => Sends(d.gameObject, "UseItem", d.useButton));
		// The link game's eight boxes, Item0 to Item7, its animation, and its main button (play, then
		// open all).
		Host.Holds<LinkGameDialog>(d => { Children<LinkGameItem>(d.transform, "Item", 8, 0); d.gameObject.AddComponent<LinkgameAnimation>(); Sends(d.gameObject, "ShowAllLinkGameReward", d.transform.Find("PlayButton")); });
		// Its prizes button shows the board's prizes; its refresh button (free once a day) deals a new board.
		Host.Holds<LinkGameDialog>(d => Sends(d.gameObject, "OnPlayButtonMessageClicked", d.transform.Find("PrizesButton"), "RefreshLinkGameClicked", d.freeButton));
		// Its help button shows its first-time panel again.
		Host.Holds<LinkGameDialog>(d => Sends(d.gameObject, "OnHelp", d.transform.Find("HelpButton")));
		// The purchase event's day row (its four reward slots, its claim and more buttons) in a
		// scroll view.
		Host.Holds<OfferEventDialog>(d => { d.rowItemPrefab.AddComponent<OfferEventRowItem>(); Under(d.table, "ScrollView/Panel"); d.transform.Find("ScrollView").gameObject.AddComponent<ScrollView>(); });
		Host.Holds<OfferEventRowItem>(r => { Children<OfferEventItem>(r.table.transform, "Item", 4); Sends(r.gameObject, "OnClickReceive", r.btnReceive, "OpenMore", r.btnMore); });
		// Its banner (buy more rubies) opens the ruby packages.
		Host.Holds<OfferEventDialog>(d => Sends(d.gameObject, "OpenRubyShop", d.banner));
		// The leaderboard's page has its help button, and (the tournament's standings aside) its
		// filter's drop-down (player or alliance) chooses its filter and its back (its own Awake skips
		// the page's wiring) returns to the list; the swap panels make their
		// pages from the page's prefab. A leaderboard type and a past tournament are chosen by their
		// rows.
		Host.Holds<LeaderBoardMightPage>(p => { p.gameObject.AddComponent<HelpButtonManager>(); if (!(p is TournamentPanel)) { p.combox.eventReceiver = p.gameObject; p.combox.functionName = "SelectFilter"; Sends(p.gameObject, "RaiseGoBackEvent", p.GoBackButton); } });
		Host.NotSaved(typeof(LeaderBoardTypeSwapPanel), "mightPage", "typeList");
		Host.NotSaved(typeof(LeaderBoardResultsSwapPanel), "mightPage", "resultsList");
		Host.Holds<LeaderBoardTypeListItem>(i => Sends(i.gameObject, "ClickItem", i));
		// The type list's row template is a prefab of its own, out of the list.
		Host.SavesPrefab(typeof(LeaderBoardTypeList), "itemTemplate");
		Host.Holds<LeaderBoardResultsListItem>(i => Sends(i.gameObject, "ClickItem", i));
		// The tournament tab makes its standings and rewards pages from their prefabs; the standings'
		// rewards button opens the rewards.
		Host.NotSaved(typeof(TournamentSwapPanel), "tournamentPanel", "tournamentRewardDetail");
		Host.Holds<TournamentPanel>(p => Sends(p.gameObject, "OnRewardsClicked", p.transform.Find("RewardsButton")));
		// The point event's tier chests (three), its donate and rewards buttons, and the donation's
		// three rows (hidden, each count at 0) and button.
		Host.Saves(typeof(FiveRewardScoreGroup), "rewardScores", 3);
		Host.Holds<FivePanel>(p => Sends(p.gameObject, "OnDonateCilck", p.transform.Find("DonateButton"), "OnRewardClick", p.transform.Find("RewardButton")));
		// A tier chest opens its rewards, whose OK button (its label's parent) closes them.
		Host.Holds<FiveRewardScore>(s => Sends(s.gameObject, "OpenDetails", s));
		Host.Holds<FiveRewardInfoPanel>(p => { Group(p.transform, "okButton", p.btnOkLabel); Sends(p.gameObject, "OnOkClick", p.btnOkLabel.transform.parent); });
		Host.Saves(typeof(FiveDonatePanel), "fiveDonateItems", 3);
		Host.StartInactive(typeof(FiveDonatePanel), "fiveDonateItems");
		Host.Holds<FiveDonateItem>(i => { i.inputText.useLabelTextAtStart = true; i.inputText.label.text = "0"; });
		Host.Holds<FiveDonatePanel>(p => Sends(p.gameObject, "OnDonateCilck", p.donateButton));
		// A dummy-item event's row opens it; a trade-in row shows three materials, its claim (with
		// its produce caption) and speed-up buttons; the speed-up (with its label), the progress, the
		// time and the price stand in the part its job shows.
		Host.Holds<DummyItemEventEntry>(e => Sends(e.gameObject, "OnClickItem", e));
		// The events page's production button shows the trade-ins under way.
		Host.Holds<DummyItemEventsPage>(p => Sends(p.gameObject, "OnCheckProduce", p.btnCheckProduce));
		Host.Saves(typeof(DummyItemEventCom), "materials", 3);
		Host.Holds<DummyItemEventCom>(c => {
			foreach (Component part in new Component[] { c.speedButton, c.progressBar, c.remiantime, c.lblSpeedRuby }) part.transform.parent = c.jobGO.transform;
			c.lblSpeedup.transform.parent = c.speedButton.transform;
			c.lblProduce.transform.parent = c.btnClaim.transform;
			Sends(c.gameObject, "OnClickClaim", c.btnClaim, "OnClickSpeed", c.speedButton);
		});
		// The dummy-item dialog makes its event and ranking pages from their prefabs.
		Host.NotSaved(typeof(DummyItemDialog), "eventInfoPage", "rankPage");
		// The dummy-item rank page's five prize slots; it makes its own rank row.
		Host.Saves(typeof(DummyItemRankPage), "items", 5);
		Host.NotSaved(typeof(DummyItemRankPage), "selfRankItem");
		// The ranking's rewards button opens the rewards.
		Host.Holds<DummyItemRankSwapPanel>(p => Sends(p.gameObject, "OnOpenReward", p.rankContent.transform.Find("RewardButton")));
		// The payment dialog's frame is a main dialog (its content is the PaymentDialog).
		Host.RegisterPrefab("Prefabs/Dialogs/Types/PaymentDialog", typeof(MainDialog));
		// An offer's buy button.
		Host.Holds<PromotionsDialog>(d => Sends(d.gameObject, "OnPayMent", d.btnPayment));
		// The blue-light bar's chest shows the tier's rewards.
		Host.Holds<BlueLightBar>(b => Sends(b.gameObject, "OnChest", b.transform.Find("ChestButton")));
		// The tier's rewards: a reward's details icon, and the claim (combine) button.
		Host.Holds<BlueLightListItem>(i => Sends(i.gameObject, "OpenDetails", i.detailIco));
		Host.Holds<BlueLightDialog>(d => Sends(d.gameObject, "OnClaim", d.btnCombine));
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
		// A seven-day sign-in day's received label waits hidden (a day after today leaves it so).
		Host.StartInactive(typeof(SevenLoginRewardItem), "receivedLabel");
		// The sign-in's coming rewards pop-up closes by its button.
		Host.Holds<LoginRewardGetDialog>(d => Sends(d.gameObject, "OnClickCloseDialog", d.transform.Find("CloseButton")));
		Host.Holds<DailyActiveRewardListItem>(r => Sends(r.gameObject, "OnClaim", r.btnClaim));
		Host.Holds<DailyTreasurePanel>(p => Sends(p.gameObject, "OnClaim", p.claimBtn));
		Host.Holds<CountdownGiftChest>(c => Sends(c.gameObject, "OpenChest", c.btnOpen));
		// A scroll bar (the item details' list, a general's skill details) holds its background and
		// foreground sprites.
		Host.Saves(typeof(UIScrollBar), "background", typeof(UISprite));
		Host.Saves(typeof(UIScrollBar), "foreground", typeof(UISprite));
		// The info bar's event rows (details, go to) and version rows (details); the server merge's
		// agree and disagree buttons.
		Host.Holds<InfoBarEventItem>(r => Sends(r.gameObject, "OpenDetails", r.btnMore, "Goto", r.btnGoTo));
		Host.Holds<InfoBarVersionItem>(r => Sends(r.gameObject, "OpenDetails", r.btnDetail));
		Host.Holds<ServerMergeDialog>(d => Sends(d.gameObject, "JoinNewRealm", d.transform.Find("AgreeButton"), "DonnotJoinNewRealm", d.transform.Find("DisagreeButton")));
		// An event's details go to the event; the server merge's help button shows its help.
		Host.Holds<InfoBarEventDetail>(d => Sends(d.gameObject, "GoTo", d.btnGoTo));
		Host.Holds<ServerMergeDialog>(d => Sends(d.gameObject, "OnHelpClicked", d.transform.Find("HelpButton")));
		// The merge's bonus pop-up's button.
		Host.Holds<ServerMergedPopup>(p => Sends(p.gameObject, "OnLoginOK", p.btnOK));
		// The troop arena's rival rows (battle), history rows (the report) and store rows (buy).
		Host.Holds<ArenaFightListItem>(i => Sends(i.gameObject, "ClickBattleButtonHandler", i.battleButton));
		Host.Holds<ArenaHistoryItem>(i => Sends(i.gameObject, "OnClicked", i));
		// A report's general shows four stats.
		foreach (string stats in new[] { "sprAttrs", "lblAttrs" }) Host.Saves(typeof(ReportGeneralDetail), stats, ReportGeneralDetail.AttrsCount);
		// A fight's win and loss animations (the troop arena's, AvA's and the dragon arena's) wait
		// hidden; each one's clip pauses halfway while the rank counts, and tells it at its end.
		foreach (Type shows in new[] { typeof(ArenaFightListPage), typeof(AvABattleResultDialog) }) Host.StartInactive(shows, "winAnimation", "failAnimation");
		Host.Holds<ArenaFightAnimation>(a => { Animation clip = a.GetComponent<Animation>(); clip.clip = Clips(clip, 1f, "AnimationComplete", "result"); clip.clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "AnimationPause" }); });
		Host.Holds<ArenaStoreDetailItem>(i => Sends(i.gameObject, "OnBuy", i.transform.Find("BuyButton")));
		// A reward row's first tier is its own badge (the row clones it for the other two).
		Host.SavesPart(typeof(ArenaSubRewardItem), "badgePrefab");
		// The rival list's help button shows its help, whose OK hides it; the troop's team button
		// makes the next team the active one.
		Host.Holds<ArenaFightListPage>(p => Sends(p.gameObject, "OnHelpClicked", p.transform.Find("HelpButton"), "OnHelpOKClicked", p.arenaDetailHelp.transform.Find("OKButton")));
		Host.Holds<ArenaFightListTroopSetting>(s => Sends(s.gameObject, "OnSetTroopIndex", s.sprSetTeam));
		// Its dismiss button dismisses the active team's troop; a troop row (tapped) sets the troop.
		Host.Holds<ArenaFightListTroopSetting>(s => Sends(s.gameObject, "OnDismissTroop", s.sprDismiss));
		Host.Holds<ArenaFightListTroopDetailItem>(i => Sends(i.gameObject, "OnItemClick", i));
		// The ruby mines' buttons (claim, or buy a mine not bought) and their later button (closes).
		Host.Holds<RubymineDialog>(d => Sends(d.gameObject, "OnGet1ButtonPressed", d.mine0.getButton, "OnGet2ButtonPressed", d.mine1.getButton, "OnGet3ButtonPressed", d.mine2.getButton, "OnCloseButtonPressed", d.waitButton));
		// Their info button shows their help, whose OK button hides it.
		Host.Holds<RubymineDialog>(d => Sends(d.gameObject, "OnInfoBtnClicked", d.transform.Find("InfoButton")));
		Host.Holds<RubyMineHelp>(h => Sends(h.gameObject, "OnOKButtonPressed", h.transform.Find("OKButton")));
		// A single reward's claim button (its label's parent).
		Host.Holds<SingleItemReward>(r => { Group(r.transform, "ClaimButton", r.lblClaim); Sends(r.gameObject, "Claim", r.lblClaim.transform.parent); });
		// A jump-to card is tapped.
		Host.Holds<JumpToListItem>(i => Sends(i.gameObject, "JumpTo", i));
		// The retention reward's claim button.
		Host.Holds<RetentionDialog>(d => Sends(d.gameObject, "OnClaim", d.btnClaim));
		// An armor pack's go-to button leads to the campaign (where armor drops); a drop box's
		// confirm button closes it; the soul pieces' pop-up's buttons go where they are won, or not.
		Host.Holds<ArmorPack>(p => Sends(p.gameObject, "go2Campaign", p.btnGoTo));
		Host.Holds<DropItemAndArmor>(p => Sends(p.gameObject, "OnConfirmButtonClick", p.btnConfirm));
		Host.Holds<ItemJumpPop>(p => Sends(p.gameObject, "OnConfirmClick", p.transform.Find("ConfirmButton"), "OnCancelClick", p.transform.Find("CancelButton")));
		// A shop list (the quick shop's) makes its rows from a shop row, a prefab.
		Host.Saves(typeof(ShopList), "itemTemplate", typeof(ShopListItem));
		Host.SavesPrefab(typeof(ShopList), "itemTemplate");
		// The item shop makes its rows (and its "more" row) from prefabs.
		Host.SavesPrefab(typeof(ShopDialog), "itemTemplate", "LeaderBoardListItemMoreTemplate");
		// Its all and owned boxes, one checked in their group (both saved unchecked: the shop checks the
		// one it kept), tell it the one chosen.
		Host.Holds<ShopDialog>(d => { Group(d.transform, "showGroup", d.AllCheckBox, d.OwnedCheckBox); d.AllCheckBox.startsChecked = d.OwnedCheckBox.startsChecked = false;
			foreach (UICheckbox box in new[] { d.AllCheckBox, d.OwnedCheckBox }) { box.radioButtonRoot = box.transform.parent; box.eventReceiver = d.gameObject; box.functionName = "OnSelectAll"; } });
		// A shop row's buttons: buy, use, buy and use, details.
		Host.Holds<ShopListItem>(r => Sends(r.gameObject, "BuyItem", r.buyButton, "UseItem", r.useButton, "BuyAndUseItem", r.buyAndUseButton, "OpenDetails", r.detailIco));
		// Its parts hide with what holds them: the buttons' captions, the price (its gem, sale price
		// and strike line) in its gem group, the recommended mark and the boost's timer in theirs.
		Host.Holds<ShopListItem>(r => { r.buyButtonlbl.transform.parent = r.buyButton.transform; r.useButtonlbl.transform.parent = r.useButton.transform; r.buyAndUseButtonlbl.transform.parent = r.buyAndUseButton.transform;
			r.lblFreeButton.transform.parent = r.btnFreeSpeedUp.transform; r.lblRecommend.transform.parent = r.recommendGroup.transform; r.TimerLabel.transform.parent = r.TimerGroup.transform;
			foreach (Component c in new Component[] { r.costLabel, r.costIco, r.GemBG, r.saleGemIco, r.saleGemLabel, r.saleLineIco }) c.transform.parent = r.gemGroup.transform; });
		// The item dialog's parts likewise: its buttons' captions, its price in its price box (the sale
		// mark, shown alone, stays out).
		Host.Holds<SingleItemUsage>(u => { u.lUse.transform.parent = u.UseItemButton.transform; u.lBuyAndUse.transform.parent = u.BuyAndUseButton.transform; u.lBuyLabel.transform.parent = u.BuyButton.transform;
			foreach (Component c in new Component[] { u.ItemPriceLabel, u.costIco, u.GemBG, u.saleGemIco, u.saleGemLabel, u.saleLineIco }) c.transform.parent = u.ItemPriceBox.transform; });
		// It saves no go-back: nothing hears it (a pop-up's content).
		Host.NotSaved(typeof(SingleItemUsage), "GoBackButton");
		// The item shop's row folds open its quantity choices (buy and use, saved on x1) by its fold
		// button.
		Host.Holds<ShopListItemEx>(r => { r.popupBuy.selection = r.popupUse.selection = "x1"; Sends(r.gameObject, "Fold", r.fold_bt); });
		// The offers', events' and rewards' lists make their rows from row prefabs, out of the lists.
		foreach (Type list in new[] { typeof(BlueLightDialog), typeof(FestivalDialog), typeof(UpsellModalDialog), typeof(ChestRewardsList), typeof(RetentionDialog), typeof(DailyActiveReward), typeof(ShopItemDetails), typeof(InfoBarEventPage), typeof(InfoBarOfferPage), typeof(InfoBarVersionDetail), typeof(InfoBarVersionPage), typeof(DummyItemEventInfoPage) }) Host.SavesPrefab(list, "itemTemplate");
		Host.SavesPrefab(typeof(ShopItemDetails), "armorTemplate", "setArmorTemplate");
		Host.SavesPrefab(typeof(DailyLoginPanel), "dayTemplate");
		Host.SavesPrefab(typeof(CountdownGiftDialog), "chestTemplate");
		Host.SavesPrefab(typeof(BaseOffer), "doubleItem");
		Host.SavesPrefab(typeof(ServerMergeDialog), "bonusItemTemplate", "userItemTemplate");
		Host.SavesPrefab(typeof(ServerMergedPopup), "bonusTemplate", "compensationTemplate");
		foreach (Type list in new[] { typeof(LeaderBoardMightPage), typeof(LeaderBoardMightGainedPage) }) Host.SavesPrefab(list, "LeaderBoardListItemTemplate", "LeaderBoardListItemMoreTemplate");
		Host.SavesPrefab(typeof(LeaderBoardResultsList), "LeaderBoardResultsListItemTemplate", "LeaderBoardListItemMoreTemplate");
		Host.SavesPrefab(typeof(TournamentAlliancePower), "tournamentAlliancePowerListItemTemplate", "tournamentAlliancePowerListItemMoreTemplate");
		Host.SavesPrefab(typeof(DummyItemEventsPage), "ItemTemplate");
		foreach (Type list in new[] { typeof(DummyItemRankPage), typeof(DummyRealmRank) }) Host.SavesPrefab(list, "rankItemTemplate");
		Host.SavesPrefab(typeof(SevenLoginRewardItem), "listitems");
		foreach (Type list in new[] { typeof(SevenLoginRewardDialog), typeof(CountdownGiftChest), typeof(FiveRewardPanel), typeof(FiveRewardInfoPanel), typeof(FiveRewardDetail), typeof(TournamentRewardGroup), typeof(LeaderBoardMightGainedDetail), typeof(LinkGameRewardPanel), typeof(LoginRewardGetDialog) }) Host.SavesPrefab(list, "itemTemplate");
		Host.SavesPrefab(typeof(LinkGameDialog), "rewardItem");
		foreach (Type list in new[] { typeof(TournamentRewardDetail), typeof(DummyItemRewardPage) }) Host.SavesPrefab(list, "rewardGroupTemplate");
		Host.SavesPrefab(typeof(DummyItemRankPage), "dummyItemTemplate");
		Host.SavesPrefab(typeof(OfferToolDialog), "ItemRowTemplate");
		Host.SavesPrefab(typeof(PaymentDialog), "blueLightTemplate", "bigOfferTemplate", "normalOfferTemplate", "paymentOfferTemplate", "freeRubyTemplate");
		// The info bar's pages are made from their prefabs when it wakes (the offer page never): the
		// prefab holds none.
		Host.NotSaved(typeof(InfoBarDialog), "offerPage", "eventPage", "versionPage");
		// An offer's header is a prefab (the bonus dialog clones it); the bonus dialog's buy button.
		Host.SavesPrefab(typeof(BaseOffer), "offerHeader");
		Host.Holds<BeginnerOfferBonusDialog>(d => Sends(d.gameObject, "OnPayment", d.btnButton));
		// A shop row's free speed-up button waits hidden.
		Host.StartInactive(typeof(ShopListItem), "btnFreeSpeedUp");
		// The ruby mine's renewal pop-up's button buys the mine again.
		Host.Holds<RubyminePopup>(p => Sends(p.gameObject, "OnGetButtonPressed", p.getButton));
		// The tournament rewards' score bar has three milestone markers; a marker tapped shows its prize.
		Host.Saves(typeof(TournamentRewardScoreGroup), "rewardScores", 3);
		Host.Holds<TournamentRewardScore>(s => Sends(s.gameObject, "OpenDetails", s));
		// A chest's box (the chest dialog) closes by its pop-up's close button, its own.
		Host.Holds<ChestDialog>(d => d.CloseButton = d.Popup.CloseButton);
		// The link game's first-play tip: its confirm and cancel buttons, and its box (saved
		// unticked: ticked, the tip asks no more).
		Host.Holds<IsFirstOnclickDialog>(d => { Sends(d.gameObject, "ComfirmOnclick", d.transform.Find("ConfirmButton"), "CancelOnclick", d.transform.Find("CancelButton"));
			d.CbxSkipFight.startsChecked = false; d.CbxSkipFight.eventReceiver = d.gameObject; });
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
		// The sign-in form's box that skips the tutorial is saved unchecked.
		Host.Holds<SignInView>(v => v.skipFTECheckbox.startsChecked = false);
		// The general dialog's tabs are general tab buttons (with the assign tab's counter).
		Host.Saves(typeof(TabButtonList), "tabButtonTemplate", typeof(TabGeneralImageButton));
		// A draw row's buy button and its picture (which opens the draw's detail), the free row's
		// ten-draw button; a picture of the recruit page's ads carousel opens its draw's detail.
		Host.Holds<GachaListItem>(i => Sends(i.gameObject, "ClickBuy", i.buyButton, "ClickAdvertisementImage", i.bgTexture));
		Host.Holds<AdsPic>(p => Sends(p.gameObject, "ClickAds", p.image));
		// A draw row's token price (its image and label) stands in its item group, the free row's
		// ten-draw one in its own; the jackpot label and the lucky parts wait hidden until a jackpot
		// row shows them. The free row has no price group of rubies.
		Host.Holds<GachaListItem>(i => i.itemImage.transform.parent = i.itemLabel.transform.parent = i.itemGroup.transform);
		Host.Holds<GachaFreeListItem>(i => i.itemTenImage.transform.parent = i.itemTenLabel.transform.parent = i.itemTenGroup.transform);
		Host.StartInactive(typeof(GachaListItem), "LuckyLabel", "luckydes", "luckyGameObject");
		Host.NotSaved(typeof(GachaFreeListItem), "saleGroup");
		// The carousel makes its pictures from a picture, a prefab (not one shown in the carousel).
		Host.SavesPrefab(typeof(AdsSummary), "adsTemp");
		// A draw's detail: its draw and back buttons; its generals' icons, copies of its slot
		// template, are laid out by the template's width.
		Host.Holds<GachaDetail>(d => {
			Sends(d.gameObject, "OnGachaClicked", d.btnGacha, "OnBackClicked", Part(d, "BackButton"));
			d.generalSlotTemplate.gameObject.AddComponent<ReportLayout>();
		});
		// A draw button's count and its image stand in their group (hidden for a draw paid in rubies),
		// its token price (its image and label) in its item group.
		Host.Holds<GachaButton>(b => Group(b.transform, "countGroup", b.count, b.countImage));
		Host.Holds<GachaButton>(b => b.itemImage.transform.parent = b.itemLabel.transform.parent = b.itemGroup.transform);
		Host.Holds<GachaFreeListItem>(i => Sends(i.gameObject, "OnFreeClick", i.buyTenButton));
		// The general dialog's tab buttons are their pictures (the tab list turns their colliders on
		// and off, the general dialog's tutorial points at the upgrade one); a general's icon and a
		// general list row (the whole row, as the general dialog's tutorial points at it; its
		// general's picture opens the general) take clicks; the list's back, sort and confirm
		// buttons; an assigned general's dismiss.
		Host.Holds<TabImageButton>(b => Sends(b.gameObject, "SetPress", b.target));
		Host.Holds<UpgradeGeneralSlot>(s => Sends(s.gameObject, "ClickGeneral", s));
		Host.Holds<GeneralListItem>(i => Sends(i.gameObject, "Click", i, "OnClickPopGeneral", i.ui_icon));
		Host.Holds<GeneralList>(l => Sends(l.gameObject, "OnClickBack", l.btBack, "OnClickSort", l.btSort, "OnClickConfirm", l.btConfirm));
		Host.Holds<AssignGeneralItem>(i => Sends(i.gameObject, "OnDismissClicked", i.dismissBtn));
		// The assign page's info button shows its info page (made from a prefab), whose close
		// button hides it.
		Host.Holds<AssignGeneralPage>(p => Sends(p.gameObject, "OnInfoBtnClicked", Part(p, "InfoButton")));
		Host.SavesPrefab(typeof(AssignGeneralPage), "infoTemplate");
		Host.Holds<AssignGeneralInfo>(i => Sends(i.gameObject, "HideInfoDialog", Part(i, "CloseButton")));
		// The general list's filter: its four race buttons (each with its background), four skill
		// buttons (each with its icon and name), each with its selected mark and description; its
		// rarity and time sort buttons and its confirm.
		foreach (string parts in new[] { "ui_races", "ui_race_selected", "ui_skills", "ui_skill_selected", "ui_skill_desc", "ui_skill_desc_selected" }) Host.Saves(typeof(GeneralFilterDialog), parts, 4);
		Host.Holds<GeneralFilterDialog>(d => {
			for (int i = 0; i < 4; i++) {
				Part(d.ui_races[i], "Background").gameObject.AddComponent<UISprite>();
				Part(d.ui_skills[i].transform, "icon").gameObject.AddComponent<UISprite>();
				Part(d.ui_skills[i].transform, "name").gameObject.AddComponent<UILabel>();
				Sends(d.gameObject, "OnClickRace" + (i + 1), d.ui_races[i], "OnClickSkill" + (i + 1), d.ui_skills[i]);
			}
			Sends(d.gameObject, "OnClickRare", d.ui_rare_bt, "OnClickTime", d.ui_time_bt, "OnClickConfirm", d.ui_btConfirm);
		});
		// A skill row of a general's details: its description and the block below it (the next and
		// max level) stand in its details part, shown while the row is open; the row's level part
		// (a prefab) has its expand and fold buttons, one shown at a time (fold waiting hidden), each
		// opening or closing the row.
		Host.Holds<SkillDetailItem>(i => {
			i.detailDesc.transform.parent = i.detailsBelowDesc.transform.parent = i.skillDetailsEx.transform;
			foreach (Component c in new Component[] { i.nextLv, i.nextLvlVal, i.maxLv, i.maxLvVal }) c.transform.parent = i.detailsBelowDesc.transform;
		});
		Host.StartInactive(typeof(SkillDetailDetailsSubItem), "foldButton");
		Host.Holds<SkillDetailDetailsSubItem>(s => Sends(s.gameObject, "OnBtnFoldClick", s.expandButton, "OnBtnFoldClick", s.foldButton));
		// A general's details: its back, upgrade and merge buttons; its help button shows its help,
		// whose OK button (its label's parent) hides it.
		Host.Holds<GeneralDetail>(d => Sends(d.gameObject, "OnHelp", Part(d, "HelpButton"), "OnClickBack", d.btnBack, "OnClickUpgrade", d.btnUpgrade, "OnClickMerge", d.btnMerge));
		Host.Holds<GeneralDetailHelp>(h => { Group(h.transform, "OKButton", h.lblOK); Sends(h.gameObject, "OnClickHelpOK", h.lblOK.transform.parent); });
		// A general list row shows its general's skills, four icons.
		Host.Saves(typeof(GeneralListItem), "ui_skills", 4);
		// An assign slot shows its general's skills, a row for each of the most a general has (four:
		// the list row's icons and the filter's skill buttons).
		Host.Saves(typeof(AssignGeneralItem), "propertygroup", 4);
		// The general dialog's background blurs (its material's shader).
		Host.Holds<GeneralDialog>(d => d.generalBG.material = new Material(Shader.Find("ZSL/SimpleBlurShader")));
		// The general dialog's frame is the main dialog it opens in (its mediator sets it).
		Host.NotSaved(typeof(GeneralDialog), "mainDialog");
		// It makes its pages (and its ads) from their prefabs when it wakes.
		Host.NotSaved(typeof(GeneralDialog), "recruitGeneralPage", "recruitGeneralResultPage", "gachaDetail", "generalList", "generalDetail", "upgradeAndMergeBasicPage",
			"upgradeGeneralPage", "mergeGeneralPage", "assignGeneralPage", "assistantGeneralPage", "ads");
		// The upgrade tab's upgrade, evolve and assistant buttons; the upgrade page's buttons, its
		// slots' animation ending in the script that tells the page it played.
		Host.Holds<UpgradeAndMergeBasicPage>(p => Sends(p.gameObject, "OnUpgrade", p.UpgradeButton, "OnMerge", p.lblMerge.transform.parent, "OnAssistant", p.Assistant));
		// The upgrade button is drawn (the general dialog's tutorial points at it).
		Host.Holds<UpgradeAndMergeBasicPage>(p => p.UpgradeButton.AddComponent<UISprite>());
		Host.Saves(typeof(UpgradeGeneralPage), "subSlotGroups", UpgradeGeneralPage.SLOT_COUNT);
		// The assistant page's four assistant slots' places; its back button.
		Host.Saves(typeof(AssistantGeneralPage), "subSlotGroups", 4);
		Host.Holds<AssistantGeneralPage>(p => Sends(p.gameObject, "GoBackHome", Part(p, "BackButton")));
		// The march dialog's general page's four assistant slots, each taking its click (the lead
		// general's slot shows him only); the assistant choice's OK button (its label's parent) sends
		// the general chosen.
		Host.Saves(typeof(SelectAssistantGeneralList), "SlotsList", 4);
		Host.Holds<AssistantGeneralSlot>(s => { if (s.name != "mainSlot") Sends(s.gameObject, "ClickGeneral", s); });
		Host.Holds<AssistantGeneralPanel>(p => { Group(p.transform, "okButton", p.okLabel); Sends(p.gameObject, "OnOkClick", p.okLabel.transform.parent); });
		Host.Holds<UpgradeGeneralPage>(p => {
			Sends(p.gameObject, "ClickUpgrade", p.btnUpgradeGeneral, "AutoSelect", p.btnAutoSelect, "GoBackHome", p.backButton);
			p.aniScript = p.slotAni.gameObject.AddComponent<UpgradeGeneralAni>();
			Clips(p.slotAni, 1f, "PlayOver", "smallAnimation6");
		});
		// The evolve page's merge button and its scroll view; its animation ends in the script that
		// tells the page.
		Host.Holds<MergeGeneralPage>(p => { Sends(p.gameObject, "OnMerge", p.mergeButton); p.gameObject.AddComponent<ScrollView>(); });
		Host.Holds<MergeGeneralAni>(a => a.animation.clip = Clips(a.animation, 1f, "PlayOver", "merge"));
		// The beginner protection dialog's purchase and later buttons (their labels' parents).
		Host.Holds<BeginnerProtectionDialog>(d => {
			Group(d.transform, "purchaseButton", d.btnPurchase);
			Group(d.transform, "laterButton", d.btnLater);
			Sends(d.gameObject, "OnPurchase", d.btnPurchase.transform.parent, "OnLater", d.btnLater.transform.parent);
		});
		// The level-up dialog's claim button.
		Host.Holds<LevelUp>(d => Sends(d.gameObject, "Claim", d.btnClaim));
		// The draw result page's back button (drawn: the general dialog's tutorial points at it), its
		// draw button, and its mask, which takes the clicks while the draw's effect plays.
		Host.Holds<RecruitGeneralResultPage>(p => {
			Sends(p.gameObject, "Back", p.BackButton, "OnGachaButtonClicked", p.GachaButton, "OnMaskClicked", p.Mask);
			p.BackButton.AddComponent<UISprite>();
		});
		// A draw's effect: its animation ends in the script that tells the result page.
		Host.Holds<GachaEffect>(e => { Animation a = e.AnimCallback.gameObject.AddComponent<Animation>(); a.clip = Clips(a, 1f, "Callback", "gacha"); });
		// A general's icon: the six circles of its assistant slots, in their group, which waits
		// hidden until the icon shows a general that takes assistants.
		Host.Saves(typeof(GeneralIcon), "AssistantCircleList", 6);
		Host.StartInactive(typeof(GeneralIcon), "assistantCircle");
		Host.Holds<GeneralIcon>(i => i.AssistantCircleList.ForEach(c => c.transform.parent = i.assistantCircle.transform));
		// A general's icon takes its click (a draw's detail opens the general).
		Host.Holds<GeneralIcon>(i => Sends(i.gameObject, "OnGeneralClicked", i));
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
		// The PvP info (a PvP realm's profile's info button opens it): its OK button closes it.
		Host.Holds<PvPInfoPanel>(p => Sends(p.gameObject, "OnOK", p.btnOK));
		// The profile's Google sign-in button (its label the button's part) stands in its sign-in group.
		Host.Holds<PlayerInfoDetail>(d => { Group(d.gsSignInRoot.transform, "signInButton", d.gsSignInLabel); Sends(d.gameObject, "OnGoogleServicesSignIn", d.gsSignInLabel.transform.parent); });
		// The profile's Game Center part (the challenge button, its background, the labels) stands in
		// its root (shown after a Game Center sign-in); the challenge button sends the challenge. The
		// Google player's name and labels stand in the Google signed-in root.
		Host.Holds<PlayerInfoDetail>(d => {
			foreach (Component c in new Component[] { d.btnChallenge, d.bgChallenge, d.lblChallenge, d.lblLeaderboard, d.lblAchievements }) c.transform.parent = d.challengeRoot.transform;
			foreach (Component c in new Component[] { d.gsPlayerName, d.gsAchievements, d.gsLeaderboard }) c.transform.parent = d.gsAuthenticatedRoot.transform;
			Sends(d.gameObject, "OnChallenge", d.btnChallenge);
		});
		// The profile's glory entry (shown where glory counts) opens the glory leaderboards.
		Host.Holds<PlayerInfoDetail>(d => Sends(d.gameObject, "OpenGloryEntryClicked", d.GloryGO));
		// The profile's experience and might stand in their group, its glory's label and count in the
		// glory entry (each shown where the realm counts them).
		Host.Holds<PlayerInfoDetail>(d => {
			foreach (Component c in new Component[] { d.lblExp, d.powerLabel, d.powerCount }) c.transform.parent = d.ExpGO.transform;
			foreach (Component c in new Component[] { d.gloryLabel, d.gloryCount }) c.transform.parent = d.GloryGO.transform;
		});
		// The profile's challenge page waits hidden: the dialog opens only its details and realms,
		// whose pages (and the details') it sets.
		Host.StartInactive(typeof(PlayerInfoDialog), "goChallengeSwapPanel");
		Host.NotSaved(typeof(PlayerInfoDialog), "playerInfoDetail", "goPlayerInfoDetail", "goRealmSwitcherList");
		// A dialog's close button is drawn (the guidance tells an interface object by its widgets).
		Host.Holds<BasicDialog>(d => d.CloseButton.AddComponent<UISprite>());
		// The chrome's quests button (its label's parent) opens the quests.
		Host.Holds<Mainchrome>(c => { Group(c.footer.transform, "btnQuest", c.footer.lBtnQuest); Sends(c.gameObject, "OpenQuests", c.footer.lBtnQuest.transform.parent); });
		// The chrome's beginner protection icon and its label stand in their group (which the chrome
		// shows or hides); the icon opens the protection's offer.
		Host.Holds<Mainchrome>(c => {
			c.btnBeginnerProtection.transform.parent = c.lblBeginnerProtection.transform.parent = c.beginnerProtectionGroup.transform;
			Sends(c.gameObject, "ClickBeginerProtection", c.btnBeginnerProtection);
		});
		// The job bar's tab buttons and tabs stand in their scene's groups (the AvA, alliance base and
		// world boss ones hidden until their scene shows them); a tab waits hidden until it is chosen
		// (the build tab is, on waking). A tab button switches to its tab (the shown one's collapses
		// or expands the bar), the arrow collapses or expands it; the research tabs' speed-up (start
		// with none running) goes to the bar.
		Host.StartInactive(typeof(JobView), "Tab_groupAvA", "Tab_groupAlliancebase", "Tab_groupWorldBoss", "Bar_groupAvA", "Bar_groupAlliancebase", "Bar_groupWorldBoss",
			"researchTab", "trainTab", "dragonTab", "marchTab", "troopAvATab", "avadragonTab", "alliancebaseBuildTab", "alliancebaseResearchTab", "worldbossMarchTab");
		Host.Holds<JobView>(v => {
			foreach (Component b in new Component[] { v.btnBuild, v.btnResearch, v.btnTrain, v.btnDragon, v.btnMarch }) Under(b, "Tab_groupCity");
			foreach (Component b in new Component[] { v.btnTroopAvA, v.avabtnDragon }) Under(b, "Tab_groupAvA");
			foreach (Component b in new Component[] { v.btnAlliancebaseBuild, v.btnAlliancebaseResearch }) Under(b, "Tab_groupAlliancebase");
			Under(v.btnWorldBossMarch, "Tab_groupWorldBoss");
			foreach (GameObject t in new[] { v.buildTab, v.researchTab, v.trainTab, v.dragonTab, v.marchTab }) Under(t.transform, "Bar_groupCity");
			foreach (GameObject t in new[] { v.troopAvATab, v.avadragonTab }) Under(t.transform, "Bar_groupAvA");
			foreach (GameObject t in new[] { v.alliancebaseBuildTab, v.alliancebaseResearchTab }) Under(t.transform, "Bar_groupAlliancebase");
			Under(v.worldbossMarchTab.transform, "Bar_groupWorldBoss");
			Sends(v.gameObject, "SwitchToBuild", v.btnBuild, "SwitchToResearch", v.btnResearch, "SwitchToTrain", v.btnTrain, "SwitchToDragon", v.btnDragon,
				"SwitchToMarch", v.btnMarch, "SwitchToTroopAvA", v.btnTroopAvA, "SwitchToAvaDragon", v.avabtnDragon, "SwitchToAlliancebaseBuild", v.btnAlliancebaseBuild,
				"SwitchToAlliancebaseResearch", v.btnAlliancebaseResearch, "SwitchToWorldBossMarch", v.btnWorldBossMarch, "Toggle", v.toggle);
			Sends(v.gameObject, "OnResearchJobSpeedupButtonClicked", v.researchTab.transform.Find("SpeedupButton"),
				"OnAlliancebaseResearchJobSpeedupButtonClicked", v.alliancebaseResearchTab.transform.Find("SpeedupButton"));
		});
		// The train tab's bar with no training running: its speed-up goes to the job bar.
		Host.Holds<JobView>(v => Sends(v.gameObject, "OnTrainJobSpeedupButtonClicked", v.emptyTrainBar.transform.Find("SpeedupButton")));
		// A chest dialog's box opens (its default clip), then tells the dialog to show its popup.
		Host.Holds<OpenBoxAnimation>(a => a.animation.clip = Clips(a.animation, 1f, "OpenDialog", "OpenBox"));
		// A campaign map tile takes clicks; the campaign dialog's attack and spy buttons attack and spy
		// on its stage, its chat button plays the stage's chat again. Its chat is told the dialog (it
		// saves none).
		Host.NotSaved(typeof(CampaignChat), "CampaignDialog");
		Host.Holds<CampaignMapTile>(t => Sends(t.gameObject, "OnCampainTileClicked", t.building));
		Host.Holds<CampaignDialog>(d => Sends(d.gameObject, "OnAttackClick", Part(d, "AttackButton"), "OnSpyClick", Part(d, "SpyButton"), "OnChatClick", Part(d, "ChatButton")));
		// The chrome's quest avatar opens the quests.
		Host.Holds<ChromeQuest>(q => Sends(q.gameObject, "OnQuestClick", q.AvatarTexture));
		// The quests panel makes its summary and details pages from prefabs, the quests dialog its
		// quests and campaign pages.
		Host.SavesPrefab(typeof(QuestsPanel), "QuestsSummary", "QuestDetails");
		Host.NotSaved(typeof(QuestsDialog), "questsPanel", "campaignMap");
		// A quest's details' go-to button.
		Host.Holds<QuestDetails>(d => Sends(d.gameObject, "OnGotoButtonClicked", d.GotoButton));
		// A leaderboard page makes its own row from its row template.
		Host.NotSaved(typeof(LeaderBoardMightPage), "selfItem");
		// A quest's and a general's details scroll.
		Host.Holds<QuestDetails>(d => d.gameObject.AddComponent<ScrollView>());
		Host.Holds<GeneralDetail>(d => d.gameObject.AddComponent<ScrollView>());
		// The generals' lists, the skills', the realms', the languages', the quests' and the level-up's
		// make their rows from row prefabs, out of the lists.
		foreach (Type list in new[] { typeof(GeneralList), typeof(UnemployedGeneral), typeof(AssignGeneralPage), typeof(AssignGeneralInfo), typeof(SkillDetails), typeof(SettingsLanguagePanel) }) Host.SavesPrefab(list, "itemTemplate");
		Host.SavesPrefab(typeof(AssistantGeneralPanel), "generalItemTemplate");
		Host.SavesPrefab(typeof(RealmSelection), "RealmItemTemplate");
		// The realms' language and type lists tell the realms page when their choice changes.
		Host.Holds<RealmSelection>(r => { r.cbxLocale.eventReceiver = r.cbxPVP.eventReceiver = r.gameObject; r.cbxLocale.functionName = "Locale_OnSelectionChanged"; r.cbxPVP.functionName = "PVPType_OnSelectionChanged"; });
		Host.SavesPrefab(typeof(QuestsSummary), "questItemTemplate");
		Host.SavesPrefab(typeof(QuestRewardsTable), "ItemTemplate");
		Host.SavesPrefab(typeof(LevelUp), "itemTemplate");
		// The recruit page makes its draw rows from row prefabs, out of its draw list.
		Host.SavesPrefab(typeof(RecruitGeneralPage), "gachaListItemTemplate", "gachaListFreeItemTemplate");
		// An assign row makes its general's slot from the slot prefab when it is set up.
		Host.SavesPrefab(typeof(AssignGeneralItem), "mainGeneralSlotTemplate");
		Host.NotSaved(typeof(AssignGeneralItem), "mainSlot");
		// The PvP info's OK label is its OK button's; its join and create alliance buttons (each its
		// label's, sending its press) and its go-back stand in its button group, which its mediator
		// hides.
		Host.Holds<PvPInfoPanel>(p => {
			p.lblOK.transform.parent = p.btnOK.transform;
			p.joinAllianceLabel.transform.parent = p.btnJoinAlliance.transform;
			p.createAllianceLabel.transform.parent = p.btnCreateAlliance.transform;
			foreach (Component c in new Component[] { p.btnJoinAlliance, p.btnCreateAlliance, p.GoBackButton.transform }) c.transform.parent = p.buttonGroup.transform;
			Sends(p.gameObject, "JoinAlliance", p.btnJoinAlliance, "CreateAlliance", p.btnCreateAlliance);
		});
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
