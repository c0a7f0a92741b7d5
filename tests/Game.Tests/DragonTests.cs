using System;
using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;

// The dragon jobs, each started as the player starts the game and done through the city's
// buildings (the keeps, the Basilica), the chrome and the dialogs' buttons, against the stand-in
// server's dragons (DragonRoutes): a great dragon at level 8 and a water dragon's egg.
[Collection("Game")]
public class DragonTests : GameTest
{
	public DragonTests() : base(Start.Player)
	{
		Host.Exceptions.Clear();
	}

	public override void Dispose()
	{
		Assert.Empty(Host.Exceptions);
		base.Dispose();
	}

	// The content of the open dialog with this id (the newest shown), once it opened and takes
	// the player's input.
	static T Open<T>(string dialogId) where T : Component
	{
		Assert.True(Host.RunUntil(() => IsOpen(dialogId) && UnityEngine.Object.FindObjectsOfType<T>().Any(c => c.gameObject.activeInHierarchy) && MainContainer.Instance.MouseEnabled, 300),
			dialogId + " did not open; open: " + string.Join(", ", Dialogs.OpenedDialogIdentifiers));
		return UnityEngine.Object.FindObjectsOfType<T>().Last(c => c.gameObject.activeInHierarchy);
	}

	// The player presses a button he could press.
	static void Press(Component button)
	{
		AssertPressable(button.gameObject);
		button.gameObject.SendMessage("OnClick");
		Host.Run(5);
	}

	// The player opens a popup list and picks one of its items.
	static void Pick(UIPopupList list, string item)
	{
		Press(list);
		Press(list.transform.parent.Find("Drop-down List").GetComponentsInChildren<UILabel>().First(l => l.text == item));
	}

	void Until(Func<bool> done, string what)
	{
		Assert.True(Host.RunUntil(done, 300), what + "; open: " + string.Join(", ", Dialogs.OpenedDialogIdentifiers)
			+ string.Concat(UnityEngine.Object.FindObjectsOfType<LoadingSceneConfirmationDialog>().Where(c => c.gameObject.activeInHierarchy).Select(c => " (" + c.description.text + ")")) + "; last requests: "
			+ string.Join(", ", requests.Reverse().Take(4)) + (Host.Exceptions.Count > 0 ? "; threw " + Host.Exceptions[0] : string.Empty));
	}

	// The player taps the building of this type.
	static void Tap(string building)
	{
		TapSlot(CityProxy.GetInstance().City.GetBuildingByType(building).slot);
	}

	static GreatDragon Dragon(string type)
	{
		return CityProxy.GetInstance().City.GetDragonByType(type);
	}

	// ---- the keep ----

	// The row of a food in the keep's feed tab.
	static DragonKeepShopListItemEx FoodRow(DragonKeepDialogX keep, string food)
	{
		return keep.dragonKeepFeed.GetComponentsInChildren<DragonKeepShopListItemEx>().First(r => r.gameObject.activeSelf && r.food.template.name == food);
	}

	[Fact]
	public void KeepFeedsTwoFoodsLevelsUpUpgradesASkillDressesTheDragonChangesItsFormAndItsSceneIsEnteredItsActionsAndTabsUsedAndLeft()
	{
		Tap("DragonKeep");
		DragonKeepDialogX keep = Open<DragonKeepDialogX>("dragon_keep_dialogx");
		Assert.EndsWith("8", keep.lblDragonLevel.text);

		// Its covers are the dragons' cards: the arrows pick the water dragon (its egg), then the
		// great dragon again.
		Func<string> picked = () => string.Join(",", keep.dragonCoverTable.covers.Cast<DragonQuestDialogItem>().Select(c => c.vo.dragon + (c.border.enabled ? "*" : "")));
		Assert.Equal("GreatDragon*,WaterDragon", picked());
		// The keep gives its cards no level: their badges, and the levels in them, stay hidden.
		Assert.DoesNotContain(keep.dragonCoverTable.covers.Cast<DragonQuestDialogItem>(), c => c.lblLevel.gameObject.activeInHierarchy);
		Press(keep.dragonCoverTable.transform.Find("NextButton"));
		Until(() => picked() == "GreatDragon,WaterDragon*" && keep.dragonEggKeep.gameObject.activeSelf, "no egg picked");
		Press(keep.dragonCoverTable.transform.Find("PrevButton"));
		Until(() => picked() == "GreatDragon*,WaterDragon" && !keep.dragonEggKeep.gameObject.activeSelf && keep.tabPanel.gameObject.activeSelf, "the great dragon not picked again");

		// Meat: fifty is more than the twenty held, ten are fed. Then fish up to the level that
		// takes an upgrade: the game tells so and shows the stats tab, whose upgrade takes the item.
		// One set of pages stands (the stats', the feed's, the skills').
		Assert.Single(keep.GetComponentsInChildren<DragonKeepStats>());
		Press(keep.tabPanel.Navigation.GetButtonAt(2));
		Assert.Single(keep.GetComponentsInChildren<DragonKeepFeed>());
		Assert.DoesNotContain(keep.dragonKeepFeed.GetComponentsInChildren<DragonKeepShopListItemEx>(), r => r.food == null);
		Press(FoodRow(keep, "Meat").fold_bt);
		Until(() => FoodRow(keep, "Meat").popupUse.gameObject.activeInHierarchy, "the meat row does not open");
		Pick(FoodRow(keep, "Meat").popupUse, "x50");
		Assert.False(FoodRow(keep, "Meat").useButton.isEnabled);
		Pick(FoodRow(keep, "Meat").popupUse, "x10");
		Press(FoodRow(keep, "Meat").useButton);
		Until(() => Requested("POST api/dragon/feed/1/1/10 200"), "no meat fed");
		// A meat bought at the day's first price.
		Assert.Equal("10", FoodRow(keep, "Meat").saleGroup.saleGemLabel.text);
		Assert.True(FoodRow(keep, "Meat").BuyBtn.gameObject.activeInHierarchy);
		Press(FoodRow(keep, "Meat").BuyBtn);
		Until(() => server.DragonFeed[1] == 11 && server.City.Rubies == 90 && Chrome.header.buyRubiesButton.Balance == "90", "no meat bought");
		Press(FoodRow(keep, "Fish").useButton);
		Press(Open<LoadingSceneConfirmationDialog>(ConfirmationMediator.DIALOG_ID).confirmButton);
		Until(() => Requested("POST api/dragon/feed/1/2/1 200"), "no fish fed");
		Assert.Equal("800/800", keep.lblTime.text);
		Press(keep.dragonKeepStats.btnUpgrade);
		Until(() => Dragon("GreatDragon").level == 9, "no level up");
		Assert.Equal(9, server.DragonLevel[1]);
		PressClose("dragon_keep_levelup");

		// The arena skill, raised a level with the skill book.
		Press(keep.tabPanel.Navigation.GetButtonAt(1));
		Press(keep.dragonKeepSkill.dragonPVPSkills.dragonPVPSkillItem);
		DragonPVPSkillItemPop arenaPop = Open<DragonPVPSkillItemPop>("dragon_pvp_skill_pop");
		string arenaDesc = arenaPop.lblDesc.text;
		Press(arenaPop.btnUpgrade);
		Until(() => server.DragonSkills[1][0] == 2, "no skill raised");
		PressClose("dragon_pvp_skill_pop");

		// The growth form: the common skill's item turns the grown dragon back to its young form;
		// a second item, bought and used from the item dialog, turns it grown again.
		Press(keep.dragonKeepSkill.dragonCommonSkills.commonItems[2].btnBuy);
		Press(Open<SingleItemUsage>("singleItemUsage").UseItemButton.transform);
		Press(Open<ChooseTransformat>("dragonTransform").transform.Find("ConfirmButton"));
		Until(() => Dragon("GreatDragon").transform == 0, "no form changed");
		Press(keep.dragonKeepSkill.dragonCommonSkills.commonItems[2].btnBuy);
		SingleItemUsage usage = Open<SingleItemUsage>("singleItemUsage");
		Assert.Equal(GameServer.TRANSFORM_PRICE.ToString(), usage.ItemPriceLabel.text);
		Press(usage.BuyAndUseButton.transform);
		Press(Open<ChooseTransformat>("dragonTransform").transform.Find("ConfirmButton"));
		Until(() => Dragon("GreatDragon").transform == 1 && server.DragonForms[1] == 1, "the form not changed back");
		Assert.Equal(90 - GameServer.TRANSFORM_PRICE, server.City.Rubies);
		// The attack boost, bought and used from its row, runs: the row shows its time left. The
		// defense's row, above the dragon's level, stays locked and tells its level.
		DragonSkillItem[] common = keep.dragonKeepSkill.dragonCommonSkills.commonItems.ToArray();
		Press(common[0].btnBuy);
		Press(Open<SingleItemUsage>("singleItemUsage").BuyAndUseButton.transform);
		Until(() => common[0].progressBar.gameObject.activeInHierarchy && common[0].elaspedtime.text.StartsWith("4m ") && !IsOpen("singleItemUsage"), "no attack boost");
		Assert.True(server.City.Rubies == 20 && server.PlayerItems["CrimsonBull"] == 0 && PlayerProxy.Instance.PlayerVO.boosts.ContainsKey("great_dragon_attack"));
		Assert.True(common[1].locked.gameObject.activeSelf && !common[1].btnBuy.gameObject.activeSelf && common[1].lRequire.text.EndsWith(" 10"));
		// The rows without a boost show no time; the water dragon's, hatched and picked by the
		// arrows, show none of the great dragon's.
		Assert.DoesNotContain(common.Skip(1), r => r.elaspedtime.gameObject.activeInHierarchy);
		PressClose("dragon_keep_dialogx");
		// A tap on the great dragon in the city opens its keep; closed, the city takes taps again.
		Until(() => !IsOpen("dragon_keep_dialogx"), "the keep stays");
		Host.Tap(KeptDragon().DragonGo);
		Open<DragonKeepDialogX>("dragon_keep_dialogx");
		PressClose("dragon_keep_dialogx");
		Until(() => !IsOpen("dragon_keep_dialogx"), "the keep stays");
		Tap("Basilica");
		Open<SoulDialog>("soul_dialog");
		PressClose("soul_dialog");
		// The egg hatched from the keep's egg page: once born, the keep's cards are unmasked and show
		// the water dragon with its tabs.
		Tap("DragonKeep");
		keep = Open<DragonKeepDialogX>("dragon_keep_dialogx");
		Press(keep.dragonCoverTable.transform.Find("NextButton"));
		Until(() => picked() == "GreatDragon,WaterDragon*" && keep.dragonEggKeep.gameObject.activeSelf, "no egg picked");
		HatchWaterDragon(keep.dragonEggKeep);
		Until(() => keep.dragonSelectionMask.localPosition.z > 0 && keep.tabPanel.gameObject.activeSelf && !keep.dragonEggKeep.gameObject.activeSelf, "the keep stays masked");
		Press(keep.dragonCoverTable.transform.Find("PrevButton"));
		Until(() => picked() == "GreatDragon*,WaterDragon", "the great dragon not picked again");
		Press(keep.tabPanel.Navigation.GetButtonAt(1));
		common = keep.dragonKeepSkill.dragonCommonSkills.commonItems.ToArray();
		Until(() => common[0].elaspedtime.gameObject.activeInHierarchy, "no boost's time");
		Press(keep.dragonCoverTable.transform.Find("NextButton"));
		Until(() => picked() == "GreatDragon,WaterDragon*" && keep.dragonKeepSkill.dragonCommonSkills.dragonType == "WaterDragon" && keep.tabPanel.gameObject.activeSelf, "no water dragon picked");
		Assert.DoesNotContain(common, r => r.elaspedtime.gameObject.activeInHierarchy);
		Press(keep.dragonCoverTable.transform.Find("PrevButton"));

		// The helmet put on from the helmet slot's pack, then taken off.
		Press(keep.helmet.btnBuy);
		ArmorPack pack = Open<ArmorPack>("dragonArmorPack");
		Until(() => pack.GetComponentsInChildren<ArmorPackItem>().Any(i => i != pack.equipedArmor && i.Armor != null && i.Armor.id == "1"), "no helmet listed");
		Press(pack.GetComponentsInChildren<ArmorPackItem>().First(i => i != pack.equipedArmor && i.Armor != null && i.Armor.id == "1").btnEquip);
		Until(() => Dragon("GreatDragon").Helmet.id == "1", "no helmet on");
		Press(pack.equipedArmor.btnEquip);
		Until(() => string.IsNullOrEmpty(Dragon("GreatDragon").Helmet.id), "the helmet stays on");
		// Its chest row sells the dragon's chest; its go-to button leads to the campaign.
		ShopListItem chest = pack.armorList.VisibleItems.OfType<ShopListItem>().Single();
		Assert.True(((ShopItemVO)chest.Data).name == GameServer.GREAT_DRAGON_CHEST && chest.buyButton.gameObject.activeInHierarchy, "no chest row");
		// Its details list what the chest holds.
		Press(chest.detailIco);
		ShopItemDetails details = Open<ShopItemDetails>("shopItemDetails");
		Until(() => details.GetComponentsInChildren<ShopItemDetailsItem>().Any(), "the chest's details list nothing");
		Assert.Equal("dragonheartx1,dragonskillupgradex2", string.Join(",", details.GetComponentsInChildren<ShopItemDetailsItem>().Select(i => i.image.spriteName + i.lblnum.text)));
		PressClose("shopItemDetails");
		Until(() => !IsOpen("shopItemDetails"), "the details stay");
		Press(pack.btnGoTo);
		Open<QuestsDialog>("quests");
		PressClose("quests");
		Until(() => !Dialogs.HasOpenedDialog, "the campaign stays");

		// The keep's scene, entered from the keep: the dragon in it and the keep's chrome.
		DragonDialog keepChrome = MainContainer.Instance.dragonKeepChrome;
		Action enterKeep = () => {
			Tap("DragonKeep");
			Press(Open<DragonKeepDialogX>("dragon_keep_dialogx").btnEnterDragonKeep);
			Until(() => SyveNia.GIGRoot.Instance.Fsm.GetCurrentState() is GIGDragonKeep.DragonKeepState && keepChrome.gameObject.activeInHierarchy, "no keep scene");
		};
		enterKeep();
		Assert.Equal("feed", KeptDragon().scene);
		Assert.True(KeptDragon().DragonGo.activeInHierarchy);

		// The top's toggle slides its dragons' list in.
		DragonKeepTop top = keepChrome.dragonKeep.Top;
		Press(top.sprArrow1.transform.parent);
		Until(() => top.dragon_selection.transform.localPosition.x == 0 && top.sprArrow1.gameObject.activeSelf && !top.sprArrow2.gameObject.activeSelf, "the dragons' list stays");

		// The chrome's breath, bought from the item dialog, is breathed; held, it is breathed again.
		DragonActionItem breath = keepChrome.dragonKeep.Right.actionItems[0];
		Press(breath.btnUse);
		Press(Open<SingleItemUsage>("singleItemUsage").BuyAndUseButton.transform);
		Animation acts = KeptDragon().DragonGo.GetComponent<Animation>();
		Until(() => server.PlayerItems["BreatheFire"] == 1 && server.City.Rubies == 10 && acts["breathe_fire"].time > 0 && !IsOpen("singleItemUsage"), "no breath bought");
		Until(() => acts["breathe_fire"].time == 0, "the breath goes on");
		Press(breath.btnUse);
		Until(() => acts["breathe_fire"].time > 0, "no breath");
		Assert.False(IsOpen("singleItemUsage"));

		// Its tabs: the profile's page, left by its go-back, and the feed's, where the meat's row
		// is let go off the dragon, then the fish's and the meat's are dragged onto it: the rows
		// of the foods held stay. With the experience the server adds, the fish brings the dragon
		// to level 11 and five meats fill it up to its gated level: then a meat is refused with
		// the toaster, and the list takes a later drag. The chrome's close leads back to the city,
		// where the dragon stands again.
		DragonKeepBottom tabs = keepChrome.dragonKeep.Bottom;
		Press(tabs.buttonList.tabButtons[0]);
		Until(() => tabs.dragonProfile.lblTitle.text.EndsWith("9 " + Dragon("GreatDragon").name) && keepChrome.button_back.gameObject.activeInHierarchy, "no profile");
		Press(keepChrome.button_back);
		Until(() => tabs.tabPanel.CurrentPageIndex == -1 && keepChrome.CloseButton.activeInHierarchy, "the profile stays");
		Press(tabs.buttonList.tabButtons[1]);
		Until(() => tabs.tabPanel.CurrentPageIndex == 1 && tabs.dragonFeed.feedList.GetComponentsInChildren<DragonFeedItem>().Any() && !keepChrome.button_back.gameObject.activeInHierarchy, "no feed");
		Assert.DoesNotContain(tabs.dragonFeed.GetComponentsInChildren<DragonFeedItem>(), r => r.food == null);
		// Its food button opens the feed shop, which lists the foods.
		Press(tabs.dragonFeed.btnFood);
		FeedShopDialog shop = Open<FeedShopDialog>("feedShopDialog");
		Until(() => shop.GetComponentsInChildren<FeedShopListItemEx>().Any(), "no food in the shop");
		// Its rows hold no go-to (only the keep's rows show one).
		Assert.DoesNotContain(shop.GetComponentsInChildren<FeedShopListItemEx>(), r => r.food == null || r.gotoButton.gameObject.activeInHierarchy);
		PressClose("feedShopDialog");
		Until(() => !IsOpen("feedShopDialog"), "the shop stays open");
		Func<string> rows = () => string.Join(",", tabs.dragonFeed.feedList.GetComponentsInChildren<DragonFeedItem>().Select(r => r.food.template.name + r.foodNum.text));
		string[] foods = { "Meat", "Fish", "Meat", "Meat", "Meat" }, left = { "FishX1,MeatX11", "MeatX11", "MeatX6", "MeatX6", "MeatX6" };
		server.DragonExp[1] = GameServer.LevelNeed(10) + GameServer.LevelNeed(11) + GameServer.LevelNeed(12) - 150;
		RaycastHit hit;
		for (int i = 0; i < 5; i++)
		{
			DragonFeedItem row = tabs.dragonFeed.feedList.GetComponentsInChildren<DragonFeedItem>().First(r => r.food.template.name == foods[i]);
			row.SendMessage("OnPress", true);
			row.SendMessage("OnDrag", new Vector2(0f, 10f));
			Assert.NotNull(row.proxyItem);
			// The UI camera's ray at the release: the row itself, then the dragon.
			Host.Tap(i % 4 == 0 ? row.gameObject : tabs.dragDropContainer.gameObject);
			Host.Run(1);
			UICamera.Raycast(Vector3.zero, out hit);
			row.SendMessage("OnPress", false);
			// A feed ends when the dragon has eaten (at the latest in 18 s).
			RunUntil(() => rows() == left[i] && tabs.dragonFeed.isEnabled && row.proxyItem == null);
			// The list scrolls again once the feed has ended.
			Assert.True(tabs.dragonFeed.feedList.dragPanel.enabled);
			if (i == 3) Assert.Equal(PrivetorUtilities.DI18n.T("toaster.dragongatinglevel"), MainContainer.Instance.Toaster.LabelField.text);
		}
		Assert.True(server.DragonFeed[1] == 6 && server.DragonFeed[2] == 0 && server.DragonExp[1] == GameServer.LevelNeed(12) && Dragon("GreatDragon").level == 11);
		// The profile's arrows show level 12 and back; its upgrade takes the dragon there with the
		// second upgrade item.
		DragonProfile profile = tabs.dragonProfile;
		Press(tabs.buttonList.tabButtons[0]);
		Until(() => profile.gameObject.activeInHierarchy && profile.btnUpgrade.isEnabled, "no upgrade offered");
		Press(profile.btnRight);
		Assert.StartsWith(PrivetorUtilities.DI18n.T("common.level-abbreviation") + "12 ", profile.lblTitle.text);
		Press(profile.btnLeft);
		// Its rename renames the dragon with the rename item (a name of one letter is refused).
		Press(profile.btnEdit);
		GeneralRenameDialog rename = Open<GeneralRenameDialog>("generalRenameDialog");
		rename.inputName.text = "E";
		Press(rename.btnUse);
		Until(() => Requested("POST api/player_items/GeneralRename.json 422") && IsOpen(ConfirmationMediator.DIALOG_ID), "no refusal");
		CloseConfirmation();
		rename.inputName.text = "Ember";
		Press(rename.btnUse);
		Until(() => !IsOpen("generalRenameDialog") && Dragon("GreatDragon").name == "Ember", "no dragon renamed");
		Assert.True(server.DragonNames[1] == "Ember" && server.PlayerItems[GameServer.RENAME_ITEM] == GameServer.RENAME_ITEMS - 1);
		// Still in the keep, the profile's title and the top's dragon show the new name.
		Until(() => profile.lblTitle.text == PrivetorUtilities.DI18n.T("common.level-abbreviation") + "11 Ember" && top.go_big.lblName.text == "Ember", "the keep shows the old name: " + profile.lblTitle.text + ", " + top.go_big.lblName.text);
		Press(profile.btnUpgrade);
		Until(() => Dragon("GreatDragon").level == 12 && server.DragonLevel[1] == 12 && server.PlayerItems[GameServer.DRAGON_UPGRADE_ITEM] == 3 && tabs.tabPanel.CurrentPageIndex == -1 && keepChrome.CloseButton.activeInHierarchy, "no upgrade");
		Press(keepChrome.CloseButton.transform);
		Until(PlayerHost.CityViewUp, "no city again");
		Assert.False(keepChrome.gameObject.activeInHierarchy);
		Assert.Equal("city", KeptDragon().scene);
		Assert.True(KeptDragon().DragonGo.activeInHierarchy);
		// With the keep open, a tap on the great dragon opens nothing; the keep closed, the city
		// takes taps (the Wall's) and the water dragon stands in it.
		Tap("DragonKeep");
		Open<DragonKeepDialogX>("dragon_keep_dialogx");
		Host.Tap(KeptDragon().DragonGo);
		Host.Run(60);
		Assert.Equal("dragon_keep_dialogx", string.Join(",", Dialogs.OpenedDialogIdentifiers));
		PressClose("dragon_keep_dialogx");
		Until(() => !IsOpen("dragon_keep_dialogx"), "the keep stays");
		Tap("Wall");
		Open<WallDialog>("wallDialog");
		PressClose("wallDialog");
		Until(() => !Dialogs.HasOpenedDialog, "the Wall stays");
		GameObject water = (Facade.RetrieveMediator("WaterDragon") as DragonMediator).Dragon.DragonGo;
		Assert.True(water.activeInHierarchy);
		// The water dragon leads to its island, as its keep's tap does; back in the city, buildings
		// take taps again.
		Host.Tap(water);
		SceneSwitch scenes = MainContainer.Instance.sceneSwitch;
		Until(() => scenes.CurSceneName == "WaterDragon_island" && !scenes.gameObject.activeSelf, "no island");
		Chrome.SwitchToCityFromIsland();
		Until(PlayerHost.CityViewUp, "no city again");
		Tap("Basilica");
		Open<SoulDialog>("soul_dialog");
		PressClose("soul_dialog");

		// The caves' tab (twice: each entry starts with no tab chosen) and the arena's leave the
		// keep for the city, with the caves or the arena.
		foreach (int tab in new[] { 2, 2, 3 })
		{
			enterKeep();
			Press(keepChrome.dragonKeep.Bottom.buttonList.tabButtons[tab]);
			if (tab == 2) Open<DragonQuestDialog>("dragon_quest_dialog"); else Open<DragonArenaDialog>("DRAGON_ARENA_DIALOG");
			Until(() => PlayerHost.CityViewUp() && !keepChrome.gameObject.activeInHierarchy, "the tab stays in the keep");
			if (tab == 2) PressClose("dragon_quest_dialog");
			Until(() => !IsOpen("dragon_quest_dialog"), "the caves stay open");
		}

		// The profile's armour slot opens the pack, whose go-to leaves the keep for the city and
		// the campaign.
		PressClose("DRAGON_ARENA_DIALOG");
		Until(() => !Dialogs.HasOpenedDialog, "the arena stays");
		enterKeep();
		Press(keepChrome.dragonKeep.Bottom.buttonList.tabButtons[0]);
		Until(() => profile.gameObject.activeInHierarchy && profile.helmet.btnBuy.gameObject.activeInHierarchy, "no profile");
		Press(profile.helmet.btnBuy);
		Press(Open<ArmorPack>("dragonArmorPack").btnGoTo);
		QuestsDialog quests = Open<QuestsDialog>("quests");
		Until(() => PlayerHost.CityViewUp() && quests.campaignMap.gameObject.activeInHierarchy, "no campaign");
		PressClose("quests");
		Until(() => !Dialogs.HasOpenedDialog, "the campaign stays");

		// In the keep's feed tab a meat at a time (the stand-in adding the experience up to each
		// gated level, as above), and an upgrade at levels 15, 18 and 21, take the dragon to 22.
		Tap("DragonKeep");
		keep = Open<DragonKeepDialogX>("dragon_keep_dialogx");
		Press(keep.tabPanel.Navigation.GetButtonAt(2));
		Action levelUps = () => { Host.Run(60); while (IsOpen("dragon_keep_levelup")) Press(Open<DragonKeepLevelUp>("dragon_keep_levelup").lblOk.transform.parent); };
		foreach (int gate in new[] { 15, 18, 21, 22 })
		{
			int from = Dragon("GreatDragon").level, to = gate == 22 ? 22 : gate - 1;
			server.DragonExp[1] = Enumerable.Range(from + 1, gate - from).Sum(GameServer.LevelNeed) - 10;
			Press(FoodRow(keep, "Meat").useButton);
			Until(() => Dragon("GreatDragon").level == to && server.DragonLevel[1] == to, "not fed to " + to);
			levelUps();
			if (gate == 22) break;
			Press(keep.dragonKeepStats.btnUpgrade);
			Until(() => Dragon("GreatDragon").level == gate && server.DragonLevel[1] == gate, "no upgrade to " + gate);
			levelUps();
		}
		// The skill tab's first PvP skill is open, the others ask their levels; its pop-up shows it,
		// raised with the skill book left.
		Press(keep.tabPanel.Navigation.GetButtonAt(1));
		Assert.Single(keep.GetComponentsInChildren<DragonPVPSkills>());
		DragonPVPSkills pvp = keep.dragonKeepSkill.dragonPVPSkills;
		string pvpName = PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.greatdragonskillname02"), lv = PrivetorUtilities.DI18n.T("common.level-abbreviation");
		Assert.True(pvp.pvpSkillItemList[0].btnBuy.gameObject.activeInHierarchy && pvp.pvpSkillItemList[0].lName.text == pvpName && pvp.pvpSkillItemList[0].lCount.text == lv + "1");
		Assert.Equal(new[] { 31, 41 }.Select(l => PrivetorUtilities.DI18n.T("common.require-level") + " " + l), pvp.pvpSkillItemList.Skip(1).Where(r => !r.btnBuy.gameObject.activeInHierarchy).Select(r => r.lRequire.text));
		// No PvP row, nor the arena skill's, shows a blank time or requirement.
		Assert.DoesNotContain(pvp.pvpSkillItemList.Cast<DragonSkillItemBase>().Append(pvp.dragonPVPSkillItem), r => new[] { r.elaspedtime, r.lRequire }.Any(l => l.gameObject.activeInHierarchy && string.IsNullOrEmpty(l.text)));
		Press(pvp.pvpSkillItemList[0].btnBuy);
		DragonPVPSkillItemPop skillPop = Open<DragonPVPSkillItemPop>("dragon_pvp_skill_pop");
		Assert.Equal(pvpName + " " + lv + "1", skillPop.lblpvpItemName.text + " " + skillPop.lblpvpLevel.text);
		Press(skillPop.btnUpgrade);
		Until(() => server.DragonSkills[1][1] == 2 && skillPop.lblpvpLevel.text == lv + "2", "no PvP skill raised");
		// Its description is its own (from the skills' level table), not the arena skill's.
		Assert.True(skillPop.lblDesc.text == PrivetorUtilities.DI18n.T("dialogs.dragonkeep.skill.greatdragonskilldesc02") && arenaDesc != skillPop.lblDesc.text, skillPop.lblDesc.text);
		Assert.Equal(new[] { 2, 2, 0, 0 }, server.DragonSkills[1]);
		PressClose("dragon_pvp_skill_pop");

		// The fish, none left, goes for more: its confirmation tells of the map.
		Press(keep.tabPanel.Navigation.GetButtonAt(2));
		Assert.False(FoodRow(keep, "Fish").useButton.isEnabled);
		Press(FoodRow(keep, "Fish").gotoButton);
		LoadingSceneConfirmationDialog go = Open<LoadingSceneConfirmationDialog>(ConfirmationMediator.DIALOG_ID);
		Assert.Equal(PrivetorUtilities.DI18n.T("goto.dragontips"), go.description.text);
		// Its "go to" closes the keep and shows the map.
		Press(go.confirmButton);
		Until(() => !IsOpen("dragon_keep_dialogx") && SceneSwitch.IsInWorldMap(), "the go-to showed no map");
	}

	// The great dragon's model, where its mediator (the city's or the keep scene's) placed it.
	static Dragon KeptDragon()
	{
		return (Facade.RetrieveMediator("GreatDragon") as DragonMediator).Dragon;
	}

	// ---- a new realm: the battle skills and the wall's dragon formation ----

	[Fact]
	public void OnANewRealmBattleSkillsUnlockAndRiseAndTheWallPlacesTheDragon()
	{
		MoveToNewRealm();

		// The keep's skill tab shows the battle skills: the second, locked, opens with a skill book
		// (the great dragon has its level 8); the first rises a level with the other book, up to
		// where the dragon's level stops it.
		Tap("DragonKeep");
		DragonKeepDialogX keep = Open<DragonKeepDialogX>("dragon_keep_dialogx");
		Press(keep.tabPanel.Navigation.GetButtonAt(1));
		DragonBattleSkills skills = keep.dragonKeepSkill.dragonBattleSkills;
		Assert.True(skills.gameObject.activeInHierarchy && !keep.dragonKeepSkill.dragonPVPSkills.gameObject.activeInHierarchy);
		Assert.True(skills.battleSkillItemList[1].locked.gameObject.activeSelf);
		Press(skills.battleSkillItemList[1].btnBuy);
		Press(Open<SingleItemUsage>("singleItemUsage").UseItemButton.transform);
		Until(() => server.DragonSkills[1][1] == 1 && !skills.battleSkillItemList[1].locked.gameObject.activeSelf, "no skill unlocked");
		Press(skills.battleSkillItemList[0].btnBuy);
		DragonBattleSkillItemPop pop = Open<DragonBattleSkillItemPop>("dragon_battle_skill_pop");
		Press(pop.btnSkillUpgrade);
		Until(() => server.DragonSkills[1][0] == 2 && pop.lblSkillLevel.text.EndsWith("2"), "no skill raised");
		Assert.True(pop.lblCannotUpgradeDesc.gameObject.activeInHierarchy);
		Assert.Equal(0, server.PlayerItems[GameServer.SKILL_BOOK]);
		PressClose("dragon_battle_skill_pop");

		// With the dragon's shorter recovery, the keep holds no armour, nor its scene's profile.
		Assert.False(keep.helmet.gameObject.activeSelf);
		Press(keep.btnEnterDragonKeep);
		DragonDialog keepChrome = MainContainer.Instance.dragonKeepChrome;
		Until(() => SyveNia.GIGRoot.Instance.Fsm.GetCurrentState() is GIGDragonKeep.DragonKeepState && keepChrome.gameObject.activeInHierarchy, "no keep scene");
		Press(keepChrome.dragonKeep.Bottom.buttonList.tabButtons[0]);
		DragonProfile profile = keepChrome.dragonKeep.Bottom.dragonProfile;
		Until(() => profile.gameObject.activeInHierarchy, "no profile");
		Assert.False(profile.GearGroup.activeSelf);
		Press(keepChrome.button_back);
		Until(() => keepChrome.CloseButton.activeInHierarchy, "the profile stays");
		Press(keepChrome.CloseButton.transform);
		Until(() => PlayerHost.CityViewUp() && !Dialogs.HasOpenedDialog, "no city again");

		// The wall's tab holds the dragons: the great dragon moved from the first slot to the third.
		Tap("Wall");
		WallDialog wall = Open<WallDialog>("wallDialog");
		Press(wall.TopTabPanel.Navigation.GetButtonAt(1));
		WallDragonSelectDetail formation = Open<WallDragonSelectDetail>("wallDialog");
		Func<int, WallDragonSelectItem> slot = i => formation.grid.GetComponentsInChildren<WallDragonSelectItem>().First(s => s.Index == i);
		Until(() => slot(0).DragonType == "greatdragon" && slot(2).IsValid && !slot(3).IsValid, "no dragon on the wall");
		slot(0).SendMessage("OnPress", true);
		Host.Tap(slot(2).gameObject);
		Host.Run(1);
		slot(0).SendMessage("OnPress", false);
		Press(formation.saveButton);
		Until(() => string.Join(",", server.WallFormation) == ",,GreatDragon", "no formation saved");
		Assert.Equal("greatdragon", slot(2).DragonType);
		PressClose("wallDialog");

		// The quests hold no campaign.
		Chrome.SendMessage("OpenQuests");
		QuestsDialog quests = Open<QuestsDialog>("quests");
		Assert.True(quests.campaignMap == null && !quests.GetComponentsInChildren<CampaignMap>(true).Any());
		PressClose("quests");

		// The arena asks the player's level (30 reaches the 15 it takes) and opens; a fight's
		// result shows its skill experience group: a row for the great dragon, the one dragon that
		// fought, with the experience the fight gave its first skill (a hundred a level, half of it).
		Func<DragonBattleResponseDialog> fight = () => {
			Chrome.SendMessage("OpenDragonArenaDialog");
			DragonArenaDialog arena = Open<DragonArenaDialog>("DRAGON_ARENA_DIALOG");
			Until(() => arena.mainPage.tvArenas.GetComponentsInChildren<DragonArenaEntryItem>().Any(), "no arena listed");
			Press(arena.mainPage.tvArenas.GetComponentsInChildren<DragonArenaEntryItem>().First().sprEnterButton);
			DragonArenaFightListPage fights = arena.fightlistPage;
			Until(() => fights.gameObject.activeInHierarchy && fights.tvEnemies.GetComponentsInChildren<DragonArenaFightListItem>().Length == 3, "not in the arena");
			if (!fights.CbxSkipFight.isChecked) Press(fights.CbxSkipFight);
			Press(fights.tvEnemies.GetComponentsInChildren<DragonArenaFightListItem>().First().sprBattle);
			return Open<DragonBattleResponseDialog>(DialogsProxy.DRAGON_BATTLERESPONSE_DIALOG);
		};
		Func<DragonBattleResponseDialog, string> rows = shown => string.Join(",", Enumerable.Range(1, 6).Select(i => shown.expGroup.transform.Find("exp" + i)).Where(r => r.gameObject.activeSelf)
			.Select(r => r.name + ":" + r.Find("lblSkill").GetComponent<UILabel>().text + " " + r.Find("lblExp").GetComponent<UILabel>().text + " " + r.Find("lblLvUp").GetComponent<UILabel>().text));
		string skill = PrivetorUtilities.DI18n.T(DragonConstants.GetSkillName(1)), exp = "+ " + GameServer.ARENA_SKILL_EXP + " " + PrivetorUtilities.DI18n.T("common.exp");
		DragonBattleResponseDialog result = fight();
		Assert.True(result.expGroup.activeInHierarchy && !result.loseHint.activeSelf && result.lblMatchLeftValue.text == "2");
		Assert.Equal("exp1:" + skill + " " + exp + " ", rows(result));
		Assert.True(server.DragonSkills[1][0] == 2 && server.DragonSkillExp[1][0] == GameServer.ARENA_SKILL_EXP);
		PressClose(DialogsProxy.DRAGON_BATTLERESPONSE_DIALOG);
		PressClose("DRAGON_ARENA_DIALOG");
		Until(() => !Dialogs.HasOpenedDialog, "the arena stays");

		// Fed its two fish (the second, which fills the level, past the keep's warning) and raised
		// to level 9 in its keep (at 8 it stops the skill at 2, as it stops the skill book), the
		// dragon lets the skill rise: the next fight fills its hundred and takes it to 3, and its
		// row says so.
		Tap("DragonKeep");
		keep = Open<DragonKeepDialogX>("dragon_keep_dialogx");
		Press(keep.tabPanel.Navigation.GetButtonAt(2));
		for (int fish = 0; fish < 2; fish++)
		{
			Press(FoodRow(keep, "Fish").useButton);
			if (fish == 1) Press(Open<LoadingSceneConfirmationDialog>(ConfirmationMediator.DIALOG_ID).confirmButton);
			Until(() => server.DragonFeed[2] == 1 - fish && !IsOpen(ConfirmationMediator.DIALOG_ID), "no fish fed");
		}
		Press(keep.dragonKeepStats.btnUpgrade);
		Until(() => Dragon("GreatDragon").level == 9 && server.DragonLevel[1] == 9 && MainContainer.Instance.MouseEnabled, "no level up");
		// A meat fed after it: once the experience bar has filled, the level-up shows, closed by its OK.
		Press(FoodRow(keep, "Meat").useButton);
		DragonKeepLevelUp levelUp = Open<DragonKeepLevelUp>("dragon_keep_levelup");
		Assert.Equal(PrivetorUtilities.DI18n.T("common.level-abbreviation") + "9", levelUp.lblCurrentLevel.text);
		Press(levelUp.lblOk.transform.parent);
		Until(() => !IsOpen("dragon_keep_levelup") && server.DragonFeed[1] == 19, "the level-up stays");
		PressClose("dragon_keep_dialogx");
		Until(() => !Dialogs.HasOpenedDialog, "the keep stays");
		result = fight();
		Assert.Equal("exp1:" + skill + " " + exp + " " + PrivetorUtilities.DI18n.T("common.levelupsuccess"), rows(result));
		Assert.True(server.DragonSkills[1][0] == 3 && server.DragonSkillExp[1][0] == 2 * GameServer.ARENA_SKILL_EXP - GameServer.SKILL_BOOK_EXP);
	}

	// ---- eggs and the island ----

	// The player hatches the egg held from an egg page (by default the water dragon keep's dialog,
	// opened by its tap); the hatch's guidance shows, its steps gone through by their next button,
	// and the dragon is born in the city with its young (level 2) model.
	void HatchWaterDragon(DragonEggKeep keep = null)
	{
		if (keep == null)
		{
			Tap("WaterDragonKeep");
			keep = Open<DragonEggKeep>("dragon_keep_dialog");
		}
		Assert.True(keep.owned.activeSelf);
		Press(keep.summon);
		Until(() => Dragon("WaterDragon").level == 2, "no dragon hatched");
		GuidanceProxy guidance = Proxy<GuidanceProxy>("guidance");
		GuidanceFrame frame = MainContainer.Instance.GuidanceFrame;
		Until(() => guidance.CurrentTaskID == "dragons_gotNewDragon_WaterDragon", "no hatch guidance");
		var shown = new System.Collections.Generic.List<string>();
		for (int i = 0; i < 60 && guidance.HasTaskRunning; i++, Host.Run(10))
		{
			if (!frame.gameObject.activeInHierarchy || !frame.Avatar.HasNextButton) continue;
			// The first press shows the whole text, the second goes on.
			AssertPressable(frame.Avatar.NextButton);
			Host.Tap(frame.Avatar.NextButton);
			Host.Run(3);
			if (shown.LastOrDefault() != frame.Avatar.TextLabel.text) shown.Add(frame.Avatar.TextLabel.text);
			Host.Tap(frame.Avatar.NextButton);
		}
		Assert.Equal(6, shown.Count);
		Dragon water = (Facade.RetrieveMediator("WaterDragon") as DragonMediator).Dragon;
		Until(() => water.gameObject.activeInHierarchy && water.DragonGo != null && water.DragonGo.name.StartsWith("waterdragon_baby") && water.DragonGo.layer == 10, "the dragon not born in the city");
	}

	[Fact]
	public void EggHatchesInTheSecondKeep()
	{
		HatchWaterDragon();
		Assert.Equal(2, server.DragonLevel[2]);
		Assert.Equal(0, PlayerProxy.Instance.PlayerVO.GetItemQuantity(GameServer.WATER_DRAGON_EGG));
		Assert.False(IsOpen("dragon_keep_dialog"));

		// A march's dragon choice (the wall's custom troop's) offers both dragons, under no title bar.
		Tap("Wall");
		Press(Open<WallDialog>("wallDialog").TopTabPanel.Navigation.GetButtonAt(1));
		WallDefensePanel defence = Open<WallDefensePanel>("wallDialog");
		Press(defence.customButton);
		Press(Open<LoadingSceneConfirmationDialog>(ConfirmationMediator.DIALOG_ID).confirmButton);
		Until(() => defence.customTroopGroup.activeInHierarchy, "no custom mode");
		Press(defence.setTroopButton);
		MarchSwapPanel march = Open<MarchSwapPanel>("marchDialog");
		Press(march.nextButton);
		Until(() => march.CurrentPageID == "selectDragonList", "no dragon choice");
		Assert.Equal("GreatDragon,WaterDragon", string.Join(",", march.selectDragonList.GetComponentsInChildren<SelectDragonListItem>().Select(i => i.vo.type)));
		Assert.Empty(march.selectDragonList.GetComponentsInChildren<SelectTitleBar>(true));
	}

	[Fact]
	public void IslandOfTheHatchedDragonIsEnteredFromItsKeepAndLeftForTheCity()
	{
		HatchWaterDragon();
		Tap("WaterDragonKeep");
		SceneSwitch scenes = MainContainer.Instance.sceneSwitch;
		Until(() => scenes.CurrentViewType == SceneSwitch.ViewType.ISLAND && scenes.CurSceneName == "WaterDragon_island" && Facade.HasMediator("WaterDragon_island")
			&& !scenes.gameObject.activeSelf, "no island");
		Chrome.SwitchToCityFromIsland();
		Until(PlayerHost.CityViewUp, "no city again");
	}

	// ---- training caves ----

	[Fact]
	public void CavesTrainTheDragonOpenACaveForRubiesAndKeepOneLockedByLevel()
	{
		HatchWaterDragon();
		Tap("DragonKeep");
		Press(Open<DragonKeepDialogX>("dragon_keep_dialogx").btnTrain);
		DragonQuestDialog caves = Open<DragonQuestDialog>("dragon_quest_dialog");

		// The caves' frame's back (beside its close) leads back home to the city: the main scene
		// doesn't load again (its start's requests aren't sent again). The keep's training opens
		// them again.
		int treasures = requests.Count(r => r == "GET api/daily_treasures/show.json 200");
		DragonDialog frame = UnityEngine.Object.FindObjectsOfType<DragonDialog>().Single(d => d.ID == "dragon_quest_dialog");
		Assert.True(frame.CloseButton.activeInHierarchy);
		Press(frame.button_back);
		Until(() => !IsOpen("dragon_quest_dialog") && PlayerHost.CityViewUp(), "the caves stay open");
		Host.Run(60);
		Assert.Equal(treasures, requests.Count(r => r == "GET api/daily_treasures/show.json 200"));
		Tap("DragonKeep");
		Press(Open<DragonKeepDialogX>("dragon_keep_dialogx").btnTrain);
		caves = Open<DragonQuestDialog>("dragon_quest_dialog");

		// The covers are the two dragons' cards, laid out in a row: a tap on the water dragon's
		// picks it, then one on the great dragon's it again.
		Func<CoverItem[]> cards = () => caves.coverTable.covers.ToArray();
		Until(() => cards().Length == 2 && cards()[1].transform.position.x > cards()[0].transform.position.x, "no covers");
		Assert.Equal("GreatDragon,WaterDragon", string.Join(",", cards().Cast<DragonQuestDialogItem>().Select(c => c.vo.dragon)));
		foreach (int card in new[] { 1, 0 })
		{
			UICamera.lastTouchPosition = UICamera.currentCamera.WorldToScreenPoint(cards()[card].transform.position);
			Press(caves.coverTable);
			Until(() => ((DragonQuestDialogItem)cards()[card]).border.enabled && !((DragonQuestDialogItem)cards()[1 - card]).border.enabled && caves.btnStart.isEnabled, "no dragon picked");
		}

		// The great dragon trains in the first cave, for rubies, then its reward is claimed.
		Press(caves.btnStart);
		Press(caves.goTrainingModes.transform.Find("advanced/train_btn"));
		Until(() => Requested("POST api/dragon_train/play 200") && Chrome.header.buyRubiesButton.Balance == "60", "no training");
		Press(Open<DragonQuestRewardDialog>("dragon_quest_show_reward_dialog").GetRewardBtn.transform);
		Until(() => Requested("POST api/dragon_train/claim 200") && server.DragonExp[1] == 800, "no reward claimed");

		// Cave 3 takes level 40: no unlock. Cave 5 opens for 50 of the 60 rubies.
		Press(caves.btnCaveNext);
		Press(caves.btnCaveNext);
		Until(() => caves.goLocked.activeSelf, "cave 3 is not locked");
		Assert.False(caves.btnUnlockAction.gameObject.activeSelf);
		Press(caves.btnCaveNext);
		Press(caves.btnCaveNext);
		Press(caves.btnUnlockAction);
		Until(() => Requested("POST api/dragon_train/unlock_cave 200") && server.City.Rubies == 10 && Chrome.header.buyRubiesButton.Balance == "10", "cave 5 not opened");
		Until(() => !caves.goLocked.activeSelf, "cave 5 stays locked");

		// Advanced training there (past the warning that the dragon's level is short of the cave's), for
		// rubies the 10 left don't reach: the caves close and the payment list opens (its sales come
		// while the caves' frame closes).
		Press(caves.btnStart);
		LoadingSceneConfirmationDialog warning = Open<LoadingSceneConfirmationDialog>(ConfirmationMediator.DIALOG_ID);
		Assert.Equal(PrivetorUtilities.DI18n.T("dialogs.general.detail.upgrade"), warning.cancelButton.transform.Find("Label").GetComponent<UILabel>().text);
		Press(warning.confirmButton);
		Until(() => caves.goTrainingModes.activeInHierarchy, "no training modes");
		Press(caves.goTrainingModes.transform.Find("advanced/train_btn"));
		Until(() => IsOpen("paymentDialog") && !IsOpen("dragon_quest_dialog"), "no payment list");
		Host.Run(60);
	}

	// ---- the dragon arena ----

	[Fact]
	public void ArenaIsEnteredItsFormationChangedAFightReplayedAnotherFoughtWithoutItAndItsRanksAndRewardsShown()
	{
		DragonArenaDialog arena = null;
		Func<DragonArenaFightListPage> enter = () => {
			Chrome.SendMessage("OpenDragonArenaDialog");
			arena = Open<DragonArenaDialog>("DRAGON_ARENA_DIALOG");
			Until(() => arena.mainPage.tvArenas.GetComponentsInChildren<DragonArenaEntryItem>().Any(), "no arena listed");
			Press(arena.mainPage.tvArenas.GetComponentsInChildren<DragonArenaEntryItem>().First().sprEnterButton);
			return arena.fightlistPage;
		};
		DragonArenaFightListPage fights = enter();
		// Its pages are the ones its tabs show, once each.
		Assert.Single(arena.GetComponentsInChildren<DragonArenaFightListPage>(true));
		Assert.Single(arena.GetComponentsInChildren<DragonArenaRankPage>(true));
		Assert.Single(arena.GetComponentsInChildren<DragonArenaRewardPage>(true));
		Until(() => fights.gameObject.activeInHierarchy && fights.tvEnemies.GetComponentsInChildren<DragonArenaFightListItem>().Length == 3, "not in the arena");

		// The great dragon dragged from the first slot of the formation to the third, and saved.
		Press(fights.btnChangeFormation);
		DragonBattleFormationPage formation = Open<DragonBattleFormationPage>("DRAGON_BATTLEFOMATION_DIALOG");
		formation.GetSlot(0).SendMessage("OnDrag", new Vector2(0f, 10f));
		Host.Tap(formation.GetSlot(2).gameObject);
		Host.Run(1);
		formation.GetSlot(0).SendMessage("OnPress", false);
		Press(formation.btnSave.transform);
		Until(() => server.DragonFormation == ",,1,,," && !IsOpen("DRAGON_BATTLEFOMATION_DIALOG"), "no formation saved: " + server.DragonFormation);

		// A fight with its replay: the arena's scene shows the dragons of both sides and plays the
		// rounds, where the opponent's two dragons fall and the great dragon is hit; then the
		// result, whose next leads back to the city and the fight list.
		Press(fights.tvEnemies.GetComponentsInChildren<DragonArenaFightListItem>().First().sprBattle);
		Until(() => SyveNia.GIGRoot.Instance.Fsm.GetCurrentState() is JalroVo.DragonPvPState, "no replay");
		DragonArenaPvpDialog hud = Open<DragonArenaPvpDialog>("DRAGON_ARENA_PVP_DIALOG");
		Assert.Equal(new[] { "GreatDragon", "GreatDragon", "WaterDragon" }, hud.GetComponentsInChildren<DragonStatus>().Select(d => d.lblDragonName.text).OrderBy(n => n));
		DragonBattleResponseDialog replayed = Open<DragonBattleResponseDialog>(DialogsProxy.DRAGON_BATTLERESPONSE_DIALOG);
		DragonStatus standing = hud.GetComponentsInChildren<DragonStatus>().Single();
		Assert.True(standing.lblDragonName.text == "GreatDragon" && standing.sprLife.transform.localScale.x < 1f);
		Assert.Equal("2", replayed.lblMatchLeftValue.text);
		Until(() => replayed.dialogBody.activeInHierarchy, "the result's body stays hidden");
		// Its replay offers the skip at once: skipped, the result shows again.
		Press(replayed.btnReplay.transform);
		Until(() => !IsOpen(DialogsProxy.DRAGON_BATTLERESPONSE_DIALOG) && hud.buttons.activeInHierarchy, "no skip in the replay");
		Press(hud.lblSkip.transform.parent);
		replayed = Open<DragonBattleResponseDialog>(DialogsProxy.DRAGON_BATTLERESPONSE_DIALOG);
		Until(() => replayed.dialogBody.activeInHierarchy, "the result's body stays hidden");
		Press(replayed.lblNext.transform.parent);
		arena = Open<DragonArenaDialog>("DRAGON_ARENA_DIALOG");
		fights = arena.fightlistPage;
		Until(() => PlayerHost.CityViewUp() && fights.gameObject.activeInHierarchy && fights.tvEnemies.GetComponentsInChildren<DragonArenaFightListItem>().Length == 3, "not back in the fight list");
		// The win's ten points (1 -> 11) take the player past the third opponent's ten: he is
		// third, the opponent fourth.
		Func<UILabel, string> rank = l => l.text.Substring(l.text.LastIndexOf(' ') + 1);
		Assert.Equal("3", fights.lblRankValue.text);
		Assert.Equal("1,2,4", string.Join(",", fights.tvEnemies.GetComponentsInChildren<DragonArenaFightListItem>().Select(e => rank(e.lblRank))));

		// A fight without its animation: the result shows at once.
		Press(fights.CbxSkipFight);
		Press(fights.tvEnemies.GetComponentsInChildren<DragonArenaFightListItem>().First().sprBattle);
		DragonBattleResponseDialog result = Open<DragonBattleResponseDialog>(DialogsProxy.DRAGON_BATTLERESPONSE_DIALOG);
		Assert.Equal("1", result.lblMatchLeftValue.text);

		// The ranks and the rewards: with 21 points the player is second in the list, and so on
		// his own row and the reward page.
		PressClose(DialogsProxy.DRAGON_BATTLERESPONSE_DIALOG);
		Press(arena.tabPanel.Navigation.GetButtonAt(1));
		Until(() => arena.rankPage.tbRankListView.GetComponentsInChildren<DragonArenaRankPageListItem>().Length == 4, "no ranks");
		Assert.Equal("30,21,20,10", string.Join(",", arena.rankPage.tbRankListView.GetComponentsInChildren<DragonArenaRankPageListItem>().Select(r => r.lblPoints.text)));
		DragonArenaRankPageListItem listed = arena.rankPage.tbRankListView.GetComponentsInChildren<DragonArenaRankPageListItem>().Single(r => r.lblPoints.text == "21");
		Assert.True(listed.lblRank.text == "2" && listed.lblPlayerName.text == PlayerProxy.Instance.PlayerVO.name, "the player's row in the list: " + listed.lblRank.text + " " + listed.lblPlayerName.text);
		Assert.Equal("2 21", arena.rankPage.goPlayerRankItem.lblRank.text + " " + arena.rankPage.goPlayerRankItem.lblPoints.text);
		Press(arena.tabPanel.Navigation.GetButtonAt(2));
		Until(() => arena.rewardPage.GetComponentsInChildren<DragonArenaRewardPageListItem>().Any(), "no rewards");
		Assert.Equal("2", rank(arena.rewardPage.GetComponentsInChildren<DragonArenaRewardRankPage>(true).Single().lblMyRank));
		// Its points and rank pages, once each (their templates are prefabs).
		Assert.Single(arena.rewardPage.GetComponentsInChildren<DragonArenaRewardPointsPage>(true));
		Assert.Single(arena.rewardPage.GetComponentsInChildren<DragonArenaRewardRankPage>(true));

		// Closed and entered again, the arena's fight list (a new one) keeps its skip box ticked.
		PressClose("DRAGON_ARENA_DIALOG");
		Until(() => !Dialogs.HasOpenedDialog, "the arena stays");
		DragonArenaFightListPage ticked = fights;
		fights = enter();
		Assert.True(fights != ticked && fights.CbxSkipFight.isChecked);

		// The last free fight: its result's next shows the arena's reward, whose next leads to the
		// arena list, where the arena stays (it runs seven days) with no free fight left; its entry
		// asks rubies for a further fight.
		// A fight from the list of three, none left after it: its result.
		Func<DragonBattleResponseDialog> lastFight = () => {
			Until(() => fights.gameObject.activeInHierarchy && fights.tvEnemies.GetComponentsInChildren<DragonArenaFightListItem>().Length == 3, "no fight list");
			Press(fights.tvEnemies.GetComponentsInChildren<DragonArenaFightListItem>().First().sprBattle);
			DragonBattleResponseDialog fought = Open<DragonBattleResponseDialog>(DialogsProxy.DRAGON_BATTLERESPONSE_DIALOG);
			Assert.Equal("0", fought.lblMatchLeftValue.text);
			Until(() => fought.dialogBody.activeInHierarchy, "the result's body stays hidden");
			return fought;
		};
		result = lastFight();
		// A tap beside its buttons goes nowhere.
		result.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Host.Run(5);
		Assert.True(IsOpen(DialogsProxy.DRAGON_BATTLERESPONSE_DIALOG));
		Press(result.lblNext.transform.parent);
		DragonBattleRewardDialog reward = Open<DragonBattleRewardDialog>(DialogsProxy.DRAGON_BATTLEREWARD_DIALOG);
		Assert.Equal("3 10", reward.lblWinValue.text + " " + reward.lblTotalPointValue.text);
		Press(reward.btnNext.transform);
		Until(() => !IsOpen(DialogsProxy.DRAGON_BATTLEREWARD_DIALOG) && arena.mainPage.gameObject.activeInHierarchy, "no arena list");
		DragonArenaEntryItem entry = arena.mainPage.tvArenas.GetComponentsInChildren<DragonArenaEntryItem>().Single();
		Assert.Equal("0", entry.lblArenaFreeLeft.text);
		Press(entry.sprEnterButton);
		LoadingSceneConfirmationDialog buy = Open<LoadingSceneConfirmationDialog>(ConfirmationMediator.DIALOG_ID);
		Assert.Equal(PrivetorUtilities.DI18n.T("dialogs.arena.fightlist.no-times.tip"), buy.description.text);
		Assert.True(IsOpen("DRAGON_ARENA_DIALOG"));
		// Bought (100 rubies held), the fight is fought; the next one, for 60 with 40 left, is
		// refused: the payment list opens.
		Assert.Equal(GameServer.ARENA_FIGHT_PRICE.ToString(), buy.confirmButton.transform.Find("Label").GetComponent<UILabel>().text);
		Press(buy.confirmButton);
		Until(() => server.City.Rubies == 100 - GameServer.ARENA_FIGHT_PRICE, "no fight bought");
		Press(lastFight().lblNext.transform.parent);
		Press(Open<DragonBattleRewardDialog>(DialogsProxy.DRAGON_BATTLEREWARD_DIALOG).btnNext.transform);
		Until(() => !IsOpen(DialogsProxy.DRAGON_BATTLEREWARD_DIALOG) && arena.mainPage.gameObject.activeInHierarchy, "no arena list");
		Press(arena.mainPage.tvArenas.GetComponentsInChildren<DragonArenaEntryItem>().Single().sprEnterButton);
		Press(Open<LoadingSceneConfirmationDialog>(ConfirmationMediator.DIALOG_ID).confirmButton);
		Until(() => IsOpen("paymentDialog"), "no payment list");
		Assert.Equal(100 - GameServer.ARENA_FIGHT_PRICE, server.City.Rubies);
	}

	// ---- souls ----

	[Fact]
	public void SoulOfTheBasilicaIsShownUpgradedExchangedAndRemoved()
	{
		Tap("Basilica");
		SoulDialog basilica = Open<SoulDialog>("soul_dialog");
		Press(basilica.tabPanel.Navigation.GetButtonAt(1));
		SoulEquipSlotItem slot = basilica.GetComponentInChildren<SoulEquipDialog>().soulCircles[0].slots[0];
		uint attack1 = SoulProxy.CreateSoul(0, 1), attack2 = SoulProxy.CreateSoul(0, 2);

		// The first ring's centre shows its bonus.
		Press(basilica.GetComponentInChildren<SoulEquipDialog>().soulCircles[0].transform.Find("Center"));
		Press(Open<SoulBuffPopuPanel>("soul_buff_popu").transform.Find("OkButton"));
		Until(() => !IsOpen("soul_buff_popu"), "the bonus stays open");

		// The first slot's attack soul, raised a level with two more from the store.
		Press(slot);
		Press(Open<SoulItemPopu>("soul_item_popu").btnUpgrade);
		Press(Open<SoulUpgradePopu>("soul_upgrade_popu").btnUpgradeTran);
		Until(() => server.SoulSlots[0] == attack2 && SoulProxy.Instance.GetSoul(0) == attack2, "no soul upgraded");

		// Exchanged for a level-1 soul from the store, then taken off.
		Press(slot);
		Press(Open<SoulItemPopu>("soul_item_popu").btnExchange);
		SoulEquipExPopu exchange = Open<SoulEquipExPopu>("soul_equip_ex_popu");
		Press(exchange.btnListTran.Find("btnOK"));
		Until(() => server.SoulSlots[0] == attack1 && SoulProxy.Instance.GetSoul(0) == attack1, "no soul exchanged");
		Press(slot);
		Press(Open<SoulItemPopu>("soul_item_popu").equipBtnList.Find("btnDrop"));
		Until(() => !server.SoulSlots.ContainsKey(0) && SoulProxy.Instance.IsSlotEmpty(0), "no soul taken off");
		Assert.Equal(4, server.SoulWare[attack1]);

		// The store's soul pieces tell where they are won: the pop-up's cancel lets it go; its
		// confirm leaves the Basilica for the grotto (none without an alliance).
		Func<SoulWareItem> pieces = () => {
			Press(basilica.tabPanel.Navigation.GetButtonAt(2));
			SoulWareItem piece = null;
			Until(() => (piece = basilica.GetComponentsInChildren<SoulWareItem>().FirstOrDefault(i => i.texture.spriteName == "soulpiece")) != null, "no soul pieces");
			return piece;
		};
		Press(pieces());
		Press(Open<ItemJumpPop>("itemJumpPop").transform.Find("CancelButton"));
		Until(() => !IsOpen("itemJumpPop") && IsOpen("soul_dialog"), "the pieces' pop-up stays");
		Press(pieces());
		Press(Open<ItemJumpPop>("itemJumpPop").transform.Find("ConfirmButton"));
		Until(() => !Dialogs.HasOpenedDialog, "the Basilica stays");
		Tap("Basilica");
		basilica = Open<SoulDialog>("soul_dialog");

		// In the store, three of the four level-1 souls make a level-2 one (five asked: one).
		Press(basilica.tabPanel.Navigation.GetButtonAt(2));
		SoulWareItem stored = null;
		Until(() => (stored = basilica.GetComponentsInChildren<SoulWareItem>().FirstOrDefault(i => i.lblQuanlity.text == "x4")) != null, "no souls stored");
		Press(stored);
		Press(Open<SoulItemPopu>("soul_item_popu").btnComposite);
		SoulUpgradePopu combine = Open<SoulUpgradePopu>("soul_upgrade_popu");
		combine.numInput.text = "5";
		Assert.Equal("1", combine.numInput.text);
		Press(combine.btnCompositeTran);
		Until(() => server.SoulWare[attack2] == 2 && SoulProxy.Instance.GetSoulCountInWare(attack2) == 2, "no souls combined");
		Assert.Equal(1, server.SoulWare[attack1]);
	}
}
