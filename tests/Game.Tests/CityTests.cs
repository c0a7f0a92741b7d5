using System;
using System.Collections.Generic;
using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;

// The city's jobs as the player does them: the game started as player/ starts it, a
// building tapped in the city view, the dialog's buttons pressed, and what the dialog shows and
// the stand-in server (CityRoutes) got read back. The stand-in's capital: Fortress (slot 0), Wall
// (1), Garrison (3, level 2), ScienceCenter (4), Hospital (5, 40 wounded Conscripts, 12 Porters), OfficerQuarter
// (7), MusterPoint (8, two marches out and one holding the wild), Altar (9: 20 Conscripts and 8 Porters to bring back, 50 blue stones),
// Home (10), the fields Farm (0) and Lumbermill (1, level 7: its next level costs more than the city
// holds); 10000 of each resource, 100 rubies, 100 Conscripts; the troop upgrade and the Conscripts'
// evolution switched on.
[Collection("Game")]
public class CityTests : GameTest
{
	public CityTests() : base(Start.Player)
	{
		Host.Exceptions.Clear();
	}

	static CityDetail City
	{
		get { return CityProxy.GetInstance().City; }
	}

	// The player taps the city's building of this type (a field at its view slot from 100), once
	// the dialogs before have closed and the city takes taps.
	static void Tap(string type)
	{
		Assert.True(Host.RunUntil(() => !Dialogs.HasOpenedDialog && MainContainer.Instance.MouseEnabled, 300), "a dialog stays open");
		BuildingVO building = City.GetBuildingByType(type);
		TapSlot(building.location == "field" ? BuildingConstants.kFieldSlotBaseIndex + building.slot : building.slot);
	}

	// The page of this class in the dialog with this id, once the dialog is open and has slid in
	// (the city takes taps again) and the page shows.
	static T Opened<T>(string id) where T : Component
	{
		T page = null;
		Assert.True(Host.RunUntil(() => IsOpen(id) && MainContainer.Instance.MouseEnabled
			&& (page = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(t => t.gameObject.activeInHierarchy)) != null, 300),
			id + " did not open; open: " + string.Join(", ", Dialogs.OpenedDialogIdentifiers));
		return page;
	}

	// The player presses a button he could press.
	static void Press(Component button)
	{
		AssertPressable(button.gameObject);
		button.SendMessage("OnClick");
		Host.Run(2);
	}

	static void Press(GameObject button)
	{
		Press(button.transform);
	}

	// The player answers the confirmation that opens with its confirm button.
	static void Confirm()
	{
		Press(Opened<LoadingSceneConfirmationDialog>(ConfirmationMediator.DIALOG_ID).confirmButton);
	}

	// The stand-in server answers this request ("POST api/cities/1/buildings/10.json 200").
	void Served(string line)
	{
		Assert.True(Host.RunUntil(() => Requested(line), 300), "no " + line + " in " + string.Join(", ", requests));
	}

	static string CityPath(string rest)
	{
		return "api/cities/" + GameServer.CAPITAL_ID + rest;
	}

	// On a city building: the home's more information lists its levels; its upgrade is
	// queued for its cost (no upgrade at once offered meanwhile), cancelled (the confirmation
	// answered) for its cost back, then finished at once for rubies.
	[Fact]
	public void TheHomeIsUpgradedCancelledAndUpgradedWithRubies()
	{
		long food = City.resources["food"];
		Tap("Home");
		Press(Opened<BuildingDetails>("buildingDetails").MoreInfoButton);
		MoreInfoPanel info = Opened<MoreInfoPanel>("moreinformationDialog");
		Assert.Equal(GameServer.MAX_LEVEL, info.GetComponentsInChildren<MoreInfoItem>().Length);
		PressClose("moreinformationDialog");
		Tap("Home");
		Press(Opened<BuildingDetails>("buildingDetails").ConstructButton);
		Served("POST " + CityPath("/buildings/10.json") + " 200");
		Assert.True(Host.RunUntil(() => City.GetJob("building", false) != null, 300));
		Assert.Equal(2, City.GetJob("building", false).level);
		Assert.True(City.resources["food"] <= food - 2 * GameServer.LEVEL_COST);
		// While the job runs, the details offer no upgrade at once.
		Tap("Home");
		BuildingDetails details = Opened<BuildingDetails>("buildingDetails");
		Assert.False(details.InstantUpgradeButton.gameObject.activeInHierarchy, "the upgrade at once shows while the job runs");
		Press(details.ConstructButton);
		Confirm();
		Assert.True(Host.RunUntil(() => City.GetJob("building", false) == null, 300), "the job was not cancelled");
		Assert.Contains(requests, r => r.StartsWith("POST api/jobs/") && r.EndsWith(" 200"));
		Tap("Home");
		Press(Opened<BuildingDetails>("buildingDetails").InstantUpgradeButton);
		Served("POST " + CityPath("/buildings/10/update_by_ruby.json") + " 200");
		Assert.True(Host.RunUntil(() => City.GetBuildingByType("Home").level == 2, 300));
		Assert.Equal(100 - 2 * GameServer.RUBIES_A_LEVEL, PlayerProxy.Instance.PlayerVO.rubies);
		Assert.Empty(Host.Exceptions);
	}

	// On the fields (view slots from 100): the farm's details queue its upgrade; the
	// lumbermill's next level costs more food than the city holds, so its upgrade opens the quick
	// shop with the food pack instead and nothing goes to the server; the quick shop's packs (the
	// held one used, another bought and used) bring their food to the city.
	[Fact]
	public void AFieldIsUpgradedAndAFieldShortOfResourcesOpensTheQuickShop()
	{
		Tap("Farm");
		Press(Opened<BuildingDetails>("buildingDetails").ConstructButton);
		Served("POST " + CityPath("/buildings/0.json") + " 200");
		Assert.True(Host.RunUntil(() => City.GetJob("building", false) != null, 300));
		Assert.Equal("field", City.GetJob("building", false).location);
		int asked = requests.Count;
		Tap("Lumbermill");
		Press(Opened<BuildingDetails>("buildingDetails").ConstructButton);
		ShopList shop = Opened<QuickShopDialog>("quick_shop_dialog").table;
		ShopListItem pack = Assert.Single(shop.GetComponentsInChildren<ShopListItem>());
		Assert.False(pack.btnFreeSpeedUp.gameObject.activeSelf);
		Assert.DoesNotContain(requests.Skip(asked), r => r.Contains("/buildings/"));
		Assert.Equal(7, City.GetBuildingByType("Lumbermill").level);
		// The held food pack is used, then another is bought and used: each brings its food.
		foreach (UIImageButton button in new[] { pack.useButton, pack.buyAndUseButton })
		{
			long food = City.resources["food"];
			Assert.True(Host.RunUntil(() => button.gameObject.activeInHierarchy, 300), button.name + " is hidden");
			Press(button);
			Assert.True(Host.RunUntil(() => City.resources["food"] >= food + GameServer.FOOD_PACK_FOOD, 300), "the pack's food did not reach the city");
		}
		Served("POST api/player_items/buy_and_use.json 200");
		Assert.Equal(100 - GameServer.SHOP_ITEMS[GameServer.FOOD_ITEM], PlayerProxy.Instance.PlayerVO.rubies);
		Assert.Empty(Host.Exceptions);
	}

	// An empty city slot and an empty field slot list what can be built there; the
	// player chooses a building and builds it (it stands at level 0 while its job runs).
	[Theory]
	[InlineData(20, "Rookery", "city")]
	[InlineData(102, "Mine", "field")]
	public void AnEmptySlotListsWhatCanBeBuiltThereAndBuildsTheChoice(int viewSlot, string type, string location)
	{
		TapSlot(viewSlot);
		BuildingsList list = Opened<BuildingsList>("buildingsList");
		DListItem[] rows = list.GetComponentsInChildren<DListItem>();
		Assert.Contains(rows, r => r.image.spriteName == (location == "city" ? "home" : "farm"));
		Assert.DoesNotContain(rows, r => r.image.spriteName == (location == "city" ? "farm" : "home"));
		Press(rows.First(r => r.image.spriteName == type.ToLower()).bgButton);
		// The details' go-back returns to the list, whose choice opens them again.
		Opened<BuildingDetails>("buildingDetails");
		Press(UnityEngine.Object.FindObjectsOfType<MainDialog>().Single(d => d.ID == "buildingDetails" && d.GoBackButton.activeInHierarchy).GoBackButton);
		rows = Opened<BuildingsList>("buildingsList").GetComponentsInChildren<DListItem>();
		Press(rows.First(r => r.image.spriteName == type.ToLower()).bgButton);
		Press(Opened<BuildingDetails>("buildingDetails").ConstructButton);
		Served("POST " + CityPath("/buildings.json") + " 200");
		int slot = viewSlot % BuildingConstants.kFieldSlotBaseIndex;
		Assert.True(Host.RunUntil(() => City.GetBuilding(slot, location) != null, 300), "not built");
		Assert.Equal(type, City.GetBuilding(slot, location).type);
		Assert.Equal(1, City.GetJob("building", false).level);
		Assert.Empty(Host.Exceptions);
	}

	// The destroy button of the building of this type opens the mass nullifier's offer.
	static SingleItemUsage DestroyOffer(string type)
	{
		Tap(type);
		Press(Opened<BuildingDetails>("buildingDetails").DestroyButton);
		return Opened<SingleItemUsage>("singleItemUsage");
	}

	// The building at the slot is gone at the client and the server.
	void Demolished(int slot, string location)
	{
		Assert.True(Host.RunUntil(() => City.GetBuilding(slot, location) == null && !IsOpen("singleItemUsage"), 300), "the building stands");
		lock (server.City.Lock) Assert.Null(server.City.Building(slot, location));
	}

	// The home's destroy button offers the mass nullifier at its price; bought and used at once,
	// it demolishes the home, whose empty slot takes a new home; one bought in the shop and held
	// demolishes the farm; with too few rubies for a third, the payment list opens, nothing asked.
	[Fact]
	public void TheDestroyButtonDemolishesABuildingWhoseSlotIsBuiltOnAgain()
	{
		int price = GameServer.SHOP_ITEMS[GameServer.MASS_NULLIFIER];
		SingleItemUsage offer = DestroyOffer("Home");
		Assert.Equal("items." + GameServer.MASS_NULLIFIER + ".name " + price, offer.lName.text + " " + offer.ItemPriceLabel.text);
		Press(offer.BuyAndUseButton);
		Demolished(10, "city");
		Assert.Equal(100 - price, PlayerProxy.Instance.PlayerVO.rubies);
		TapSlot(10);
		Press(Opened<BuildingsList>("buildingsList").GetComponentsInChildren<DListItem>().First(r => r.image.spriteName == "home").bgButton);
		Press(Opened<BuildingDetails>("buildingDetails").ConstructButton);
		Served("POST " + CityPath("/buildings.json") + " 200");
		Assert.True(Host.RunUntil(() => City.GetBuilding(10, "city") != null, 300), "not built");
		lock (server.City.Lock) Assert.Equal("Home", server.City.Building(10, "city")["type"]);
		Chrome.SendMessage("OpenShopItem");
		ShopDialog shop = Opened<ShopDialog>("shopDialog");
		Press(shop.Navigation.GetButtonAt(3));
		Press(shop.tableView.VisibleItems.OfType<ShopListItemEx>().First(r => ((ShopItemVO)r.Data).name == GameServer.MASS_NULLIFIER).buyButton);
		Assert.True(Host.RunUntil(() => PlayerProxy.Instance.PlayerVO.GetItemQuantity(GameServer.MASS_NULLIFIER) == 1, 300), "none bought");
		PressClose("shopDialog");
		Press(DestroyOffer("Farm").UseItemButton);
		Demolished(0, "field");
		Assert.Equal(0, PlayerProxy.Instance.PlayerVO.GetItemQuantity(GameServer.MASS_NULLIFIER));
		Press(DestroyOffer("Lumbermill").BuyAndUseButton);
		Assert.True(Host.RunUntil(() => IsOpen("paymentDialog"), 300), "no payment list");
		Assert.Single(requests, r => r.StartsWith("POST api/player_items/buy_and_use.json"));
		lock (server.City.Lock) Assert.NotNull(server.City.Building(1, "field"));
		Assert.Empty(Host.Exceptions);
	}

	// The resource bar opens the city status; its taxes tab changes the tax rate at the
	// server (the rate typed in); its boosts tab lists the boosts; the food boost, bought, is
	// added to the food rates shown, and so are, once researched, Agriculture and the alliance
	// base's AllianceFarming.
	[Fact]
	public void TheCityStatusChangesTheTaxRateAndListsTheBoosts()
	{
		Chrome.SendMessage("OnResource");
		CityStatusDialog status = Opened<CityStatusDialog>("cityStatusDialog");
		// Opened again over itself, the city status keeps its mediator.
		Chrome.SendMessage("OnResource");
		Assert.True(Facade.HasMediator(CityStatusDialogMediator.NAME), "the city status opened again has no mediator");
		status = Opened<CityStatusDialog>("cityStatusDialog");
		Press(status.TopTabPanel.Navigation.GetButtonAt(1));
		Assert.Equal("10", status.Taxes.inputTax.text);
		status.Taxes.inputTax.text = "25";
		Press(status.Taxes.btnChangeTaxRate);
		Served("POST " + CityPath(".json") + " 200");
		Assert.True(Host.RunUntil(() => City.tax_rate == 25, 300));
		Assert.Equal(25, server.City.TaxRate);
		Press(status.TopTabPanel.Navigation.GetButtonAt(2));
		Assert.True(Host.RunUntil(() => status.Buffs.tableView.GetComponentsInChildren<BuffinfoListItem>()
			.Any(row => ((BuffInfoVO)row.Data).type == "safety"), 300), "no boosts listed");
		// A resource row's boosts (each row shown once, its click sent once), back, another row's.
		Press(status.TopTabPanel.Navigation.GetButtonAt(0));
		BoostSwapPanel boosts = status.Resources.swapPanel;
		foreach (string[] type in new[] { new[] { "food", GameServer.FOOD_BOOST }, new[] { "wood", GameServer.WOOD_BOOST } })
		{
			Press(status.Resources.tableView.GetComponentsInChildren<ResourceItem>().Single(r => ((ResourceItem.ResourceInfo)r.Data).type == type[0]).bgButton);
			Assert.True(Host.RunUntil(() => boosts.CurrentPageIndex == 1 && MainContainer.Instance.MouseEnabled, 300), type[0] + "'s boosts did not open");
			ShopListItem row = Assert.Single(boosts.GetComponentsInChildren<ShopListItem>());
			Assert.Equal(new object[] { type[1], 1 }, new object[] { ((ShopItemVO)row.Data).name, row.bgButton.GetComponents<UIButtonMessage>().Length });
			Press(UnityEngine.Object.FindObjectsOfType<MainDialog>().Single(d => d.ID == "cityStatusDialog").GoBackButton);
			Assert.True(Host.RunUntil(() => boosts.CurrentPageIndex == 0 && MainContainer.Instance.MouseEnabled, 300), "no way back");
		}
		// The food boost, bought and used, adds a quarter of the base's 7,200 food an hour, not of
		// the wild's 400 (a level-4 grassland) too (as on a new realm).
		Assert.Equal(new[] { "7,200", "0", "400", "1,800", "0", "9,400" }, FoodRates(status, true));
		PressClose("cityStatusDialog");
		// The alliance base's AllianceFarming (the player's new alliance founds a base and
		// researches it there) adds a twentieth of the base's food, as its table's 5 a level says;
		// Agriculture researched (at once, for rubies: its answer brings the city's rates) a tenth.
		AllianceTests.FoundAndEnterTheBase();
		Press(Chrome.jobView.btnAlliancebaseResearch);
		Press(Chrome.jobView.alliancebaseResearchTab.transform.Find("SpeedupButton"));
		AllianceResearchPanel research = Opened<AllianceResearchPanel>("allianceResearchDialog");
		Press(research.tabPanel.Navigation.GetButtonAt(1));
		AllianceResearchSwappanel pages = research.researchSwapPanel.GetComponent<AllianceResearchSwappanel>();
		Press(pages.researchList.GetComponent<AllianceResearchListPanel>().itemsDic["AllianceFarming"].bgButton);
		Press(pages.researchDetail.GetComponent<AllianceResearchDetail>().researchButton);
		PressClose("allianceResearchDialog");
		Assert.True(Host.RunUntil(() => AllianceBaseProxy.Instance.GetAllianceResearchlevel("AllianceFarming") == 1, (int)((GameServer.BASE_LEVEL_SECONDS + 10) / Host.FrameStep)), "AllianceFarming was not researched");
		Chrome.SwitchToCityFromAllianceBaseHome();
		Assert.True(Host.RunUntil(() => MainContainer.Instance.sceneSwitch.CurrentViewType == SceneSwitch.ViewType.CITY && PlayerHost.CityViewUp(), 300), "no city");
		Press(ResearchPage("Agriculture").instantResearchButton);
		Assert.True(Host.RunUntil(() => PlayerProxy.Instance.PlayerVO.GetResearchLevel("Agriculture") == 1, 300), "Agriculture was not researched");
		PressClose("researchDialog");
		Chrome.SendMessage("OnResource");
		Assert.Equal(new[] { "7,200", "720", "400", "1,800", "360", "10,480" }, FoodRates(Opened<CityStatusDialog>("cityStatusDialog")));
		Assert.Empty(Host.Exceptions);
	}

	// The city status's food row's page (its boosts page, opened by the row): its base, research,
	// wild, boosts', alliance research's and total food an hour. boost: the page buys and uses the
	// food boost first (its rates read there, once its answer is taken). The summary stands on the
	// page: out of view (parked with it) on the list.
	string[] FoodRates(CityStatusDialog status, bool boost = false)
	{
		BoostSwapPanel boosts = status.Resources.swapPanel;
		ResourceDetail page = status.Resources;
		Assert.True(Host.RunUntil(() => page.protections.transform.position.x == SliderSwapPanel.PARKED_X, 300), "the summary is in view on the list");
		Press(status.Resources.tableView.GetComponentsInChildren<ResourceItem>().Single(r => ((ResourceItem.ResourceInfo)r.Data).type == "food").bgButton);
		Assert.True(Host.RunUntil(() => boosts.CurrentPageIndex == 1 && MainContainer.Instance.MouseEnabled, 300), "food's boosts did not open");
		if (boost)
		{
			int rubies = PlayerProxy.Instance.PlayerVO.rubies;
			Press(Assert.Single(boosts.GetComponentsInChildren<ShopListItem>()).buyAndUseButton);
			Assert.True(Host.RunUntil(() => server.Boosts.ContainsKey("food") && PlayerProxy.Instance.PlayerVO.rubies == rubies - GameServer.SHOP_ITEMS[GameServer.FOOD_BOOST], 300), "the boost did not run");
		}
		return new[] { page.lPopulation, page.lIdlePopulation, page.lPopulationCap, page.happy, page.lblAllianceBonus, page.protections }.Select(l => l.text.Split(' ', ']').Last()).ToArray();
	}

	// The job bar's research tab's button (speed-up, or start with no research), the tab shown.
	static Transform ResearchJobButton()
	{
		if (!Chrome.jobView.researchTab.activeInHierarchy) Press(Chrome.jobView.btnResearch);
		return Chrome.jobView.researchTab.transform.Find("SpeedupButton");
	}

	// The science center's researches tab (or the job bar's research start's).
	static ResearchSwapPanel Researches(bool start = false)
	{
		if (start) Press(ResearchJobButton()); else Tap("ScienceCenter");
		ResearchDialog dialog = Opened<ResearchDialog>("researchDialog");
		if (!start) Press(dialog.tabPanel.Navigation.GetButtonAt(1));
		return dialog.researchSwapPanel.GetComponent<ResearchSwapPanel>();
	}

	// The researches tab, then the page of a research pressed in its list.
	static ResearchDetail ResearchPage(string type, bool start = false)
	{
		ResearchSwapPanel panel = Researches(start);
		Press(panel.researchList.GetComponent<ResearchList>().itemsDic[type].bgButton);
		return panel.researchDetail.GetComponent<ResearchDetail>();
	}

	// Metallurgy (the Minotaur's requirement) researched from the job bar, its minute ended by a
	// held minute's speed-up, no dialog left open.
	void ResearchMetallurgy()
	{
		Press(ResearchPage(GameServer.MINOTAUR_RESEARCH, true).researchButton);
		Assert.True(Host.RunUntil(() => City.GetJob("research", false) != null, 300), "no research");
		Press(ResearchJobButton());
		JobSpeedupDialog speedUp = Opened<JobSpeedupDialog>(JobSpeedupDialogMediator.NAME);
		Press(speedUp.tableView.VisibleItems.Cast<ShopListItem>().First(r => (r.Data as ShopItemVO).name == GameServer.SPEEDUP_ITEM).useButton);
		Assert.True(Host.RunUntil(() => PlayerProxy.Instance.PlayerVO.GetResearchLevel(GameServer.MINOTAUR_RESEARCH) == 1 && !Dialogs.HasOpenedDialog && MainContainer.Instance.MouseEnabled, 300), "not researched");
		Assert.Equal(1, server.City.Research[GameServer.MINOTAUR_RESEARCH]);
	}

	// The science center's researches tab (opened by the job bar's research start) lists
	// the researches; agriculture is researched over time (its job: the job bar's research speed-up
	// and the research's row open its speed-up, once; a held minute's speed-up ends it, its level the
	// client's as the server's; its next level's unmet requirement leaves no research at once), then
	// woodcraft at once for rubies.
	[Fact]
	public void TheScienceCenterResearchesAndResearchesAtOnce()
	{
		Press(ResearchPage("Agriculture", true).researchButton);
		Served("POST " + CityPath("/researches.json") + " 200");
		Assert.True(Host.RunUntil(() => City.GetJob("research", false) != null, 300));
		Assert.Equal("Agriculture", City.GetJob("research", false).research_type);
		Press(ResearchJobButton());
		Opened<JobSpeedupDialog>(JobSpeedupDialogMediator.NAME);
		PressClose(JobSpeedupDialogMediator.NAME);
		// A tap on the job bar's tab over the city reaches only the UI: the city takes no slot of it.
		Assert.True(Host.RunUntil(() => !Dialogs.HasOpenedDialog && MainContainer.Instance.MouseEnabled, 300), "a dialog stays open");
		Host.Tap(Chrome.jobView.researchTab);
		Host.Run(40);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<BuildingSlot>(), s => s.transform.root == MainContainer.Instance.transform.root);
		ResearchSwapPanel researches = Researches();
		ResearchListItem row = researches.researchList.GetComponent<ResearchList>().itemsDic["Agriculture"];
		Press(row.speedButton);
		JobSpeedupDialog speedUp = Opened<JobSpeedupDialog>(JobSpeedupDialogMediator.NAME);
		Host.Run(30);
		Assert.Single(Dialogs.OpenedDialogIdentifiers, JobSpeedupDialogMediator.NAME);
		Press(speedUp.tableView.VisibleItems.Cast<ShopListItem>().First(r => (r.Data as ShopItemVO).name == GameServer.SPEEDUP_ITEM).useButton);
		Assert.True(Host.RunUntil(() => PlayerProxy.Instance.PlayerVO.GetResearchLevel("Agriculture") == 1, 300));
		Assert.Equal(new object[] { 1, "common.level 1" }, new object[] { server.City.Research["Agriculture"], row.levelLabel.text });
		// Its next level needs the science center at level 2: its page tells so and offers no
		// research at once.
		Press(row.bgButton);
		ResearchDetail page = researches.researchDetail.GetComponent<ResearchDetail>();
		Assert.True(Host.RunUntil(() => page.tip.gameObject.activeInHierarchy, 300), "the unmet requirements are not told");
		Assert.False(page.instantResearchButton.gameObject.activeInHierarchy, "the research at once shows with its requirements unmet");
		PressClose("researchDialog");
		Press(ResearchPage("Woodcraft").instantResearchButton);
		Served("POST " + CityPath("/researches/update_by_ruby.json") + " 200");
		Assert.True(Host.RunUntil(() => PlayerProxy.Instance.PlayerVO.GetResearchLevel("Woodcraft") == 1, 300));
		Assert.Equal(100 - GameServer.RUBIES_A_LEVEL, PlayerProxy.Instance.PlayerVO.rubies);
		Assert.Empty(Host.Exceptions);
	}

	// The troops tab of the garrison's dialog, then the page of a troop type pressed in its list.
	static TroopDetail TroopPage(TroopDialog dialog, string type)
	{
		Press(dialog.tabPanel.Navigation.GetButtonAt(1));
		Assert.True(Host.RunUntil(() => dialog.troopSwapPanel.troopList.tableView.GetComponentsInChildren<TroopListItem>().Any(), 300), "no troops listed");
		Press(dialog.troopSwapPanel.troopList.tableView.GetComponentsInChildren<TroopListItem>()
			.First(row => ((TroopManifestVO)row.Data).type == type).bgButton);
		return dialog.troopSwapPanel.troopDetail;
	}

	// The in-training tab's row of a training (each row shows a training: none stands blank, its
	// click message is one, and its buttons' labels show with them).
	static InTrainingListItem TrainingRow(TroopDialog dialog, long job)
	{
		InTrainingListItem[] rows = dialog.inTrainingList.tableView.GetComponentsInChildren<InTrainingListItem>();
		Assert.All(rows, r => Assert.Single(r.bgButton.GetComponents<UIButtonMessage>()));
		Assert.All(rows, r => Assert.Equal(new[] { r.speedButton.gameObject.activeInHierarchy, r.cancelButton.gameObject.activeInHierarchy },
			new[] { r.speedLabel.gameObject.activeInHierarchy, r.cancellabel.gameObject.activeInHierarchy }));
		return rows.SingleOrDefault(r => r.vo.id == job);
	}

	// The player types a count on a troop page and presses its train button.
	static void Train(TroopDetail page, string count)
	{
		page.inputText.text = count;
		Press(page.trainButton);
	}

	// The food a troop page shows for the count chosen.
	static long ShownFood(TroopDetail page) => page.reqTable.GetComponent<RequirementsTable>().Requirements.resources["food"];

	// The locked Minotaur's page trains none at once; the Conscripts' page tells of their
	// troop type; the garrison trains Conscripts (none asked first: a warning, nothing sent), then
	// Porters in the queue after them, each for the food its page shows; with the queue
	// full it offers the training boost, bought and used, and a Porter trains at once beside the
	// Conscripts. In the in-training tab the Porters' waiting row opens the ruby mine; they are
	// cancelled (the confirmation answered) for their food back and the Conscripts sped up by a held
	// minute. It trains two Spies at once for the rubies shown and dismisses ten Conscripts.
	[Fact]
	public void TheGarrisonTrainsTwoTroopTypesTrainsAtOnceAndDismisses()
	{
		Tap("Garrison");
		TroopDialog dialog = Opened<TroopDialog>(TroopDialog.NAME);
		// The troop list's AvA tab lists the AvA troops (none), its general tab the city's again.
		Press(dialog.tabPanel.Navigation.GetButtonAt(1));
		TroopList list = dialog.troopSwapPanel.troopList;
		Assert.True(Host.RunUntil(() => list.tableView.GetComponentsInChildren<TroopListItem>().Any(), 300), "no troops listed");
		Press(list.TacticsCheckBox);
		Assert.Empty(list.tableView.GetComponentsInChildren<TroopListItem>());
		Press(list.GeneralCheckBox);
		// The Minotaur's page (Metallurgy not researched) trains no troop at once.
		Assert.False(TroopPage(dialog, "Minotaur").instantTroopButton.gameObject.activeInHierarchy);
		TroopDetail conscripts = TroopPage(dialog, "Conscript");
		Press(conscripts.troopType.transform.Find("InfoBtn"));
		Opened<TroopTypeInfoDialog>("troop_type_info_dialog");
		PressClose("troop_type_info_dialog");
		Train(conscripts, "0");
		Confirm();
		Assert.True(Host.RunUntil(() => !IsOpen(ConfirmationMediator.DIALOG_ID), 300), "the warning stays");
		// Each training takes the food its page shows.
		long food = server.City.Resources["food"];
		Train(conscripts, "45");
		long shown = ShownFood(conscripts);
		Served("POST " + CityPath("/units.json") + " 200");
		Assert.True(Host.RunUntil(() => City.GetJobs(CityProxy.WHERE_TRAIN_UNITS).Count == 1, 300));
		TroopDetail porters = TroopPage(dialog, "Porter");
		Train(porters, "3");
		long porterFood = ShownFood(porters);
		Assert.True(Host.RunUntil(() => City.GetJobs(CityProxy.WHERE_TRAIN_UNITS).Count == 2, 300), "the second training was not queued");
		Assert.Equal(new[] { 45 * 80L, 3 * 50L, food - shown - porterFood }, new[] { shown, porterFood, server.City.Resources["food"] });
		Assert.Equal(new[] { "Conscript", "Porter" }, City.GetJobs(CityProxy.WHERE_TRAIN_UNITS).Select(j => j.unit_type));
		porters = TroopPage(dialog, "Porter");
		// The evolved Porters' page shows their evolved stats alone, the Spies' (no evolution) below
		// their plain ones alone.
		Assert.Equal(new[] { false, true }, new[] { porters.originTroopPro.gameObject.activeInHierarchy, porters.troopProperties.activeInHierarchy });
		Train(porters, "1");
		Press(Opened<SingleItemUsage>("singleItemUsage").BuyAndUseButton.transform);
		Assert.True(Host.RunUntil(() => server.Boosts.ContainsKey(BuffConstants.TROOP_TRAINING) && City.queue_lengths["units"] == GameServer.UNITS_QUEUE + 1, 300), "the training boost did not run");
		PressClose("singleItemUsage");
		Assert.True(Host.RunUntil(() => City.GetJobs(CityProxy.WHERE_TRAIN_UNITS).Count == 3 && City.GetIsRunningJobs(CityProxy.WHERE_TRAIN_UNITS).Count == 2, 300), "the third training did not run");
		Press(dialog.tabPanel.Navigation.GetButtonAt(2));
		JobVO waiting = City.GetJobs(CityProxy.WHERE_TRAIN_UNITS).Single(j => !j.IsRunning());
		// The waiting row's open-queue button opens the ruby mine in place of the garrison; it
		// can't be sped up (its button and label hidden), only cancelled.
		Assert.Equal(new[] { false, true }, new[] { TrainingRow(dialog, waiting.id).speedLabel.gameObject.activeInHierarchy, TrainingRow(dialog, waiting.id).cancellabel.gameObject.activeInHierarchy });
		Press(TrainingRow(dialog, waiting.id).openQueueButton);
		Opened<RubymineDialog>("rubymine_dialog");
		Assert.False(IsOpen(TroopDialog.NAME));
		PressClose("rubymine_dialog");
		Tap("Garrison");
		dialog = Opened<TroopDialog>(TroopDialog.NAME);
		Press(dialog.tabPanel.Navigation.GetButtonAt(2));
		food = server.City.Resources["food"];
		Press(TrainingRow(dialog, waiting.id).cancelButton);
		Confirm();
		Assert.True(Host.RunUntil(() => TrainingRow(dialog, waiting.id) == null && !server.City.Jobs.Exists(j => (long)j["id"] == waiting.id), 300), "not cancelled");
		Assert.Equal(food + porterFood, server.City.Resources["food"]);
		Press(TrainingRow(dialog, City.GetJobs(CityProxy.WHERE_TRAIN_UNITS).First(j => j.unit_type == "Conscript").id).speedButton);
		JobSpeedupDialog speedUp = Opened<JobSpeedupDialog>(JobSpeedupDialogMediator.NAME);
		Assert.All(speedUp.GetComponentsInChildren<ShopListItem>(), r => Assert.True(r.Data is ShopItemVO && r.bgButton.GetComponents<UIButtonMessage>().Length == 1, r.name));
		Press(speedUp.tableView.VisibleItems.Cast<ShopListItem>().First(r => (r.Data as ShopItemVO).name == GameServer.SPEEDUP_ITEM).useButton);
		Assert.True(Host.RunUntil(() => server.City.Units["Conscript"] == 145 && !IsOpen(JobSpeedupDialogMediator.NAME), 300), "not sped up");
		// Two Spies at once take the rubies their page shows.
		TroopDetail spies = TroopPage(dialog, "Spy");
		Assert.Equal(new[] { true, false }, new[] { spies.originTroopPro.gameObject.activeInHierarchy, spies.troopProperties.activeInHierarchy });
		spies.inputText.text = "2";
		int rubies = server.City.Rubies - int.Parse(spies.instantTroopLabel.text);
		Assert.Equal("2", spies.instantTroopLabel.text);
		Press(spies.instantTroopButton);
		Served("POST " + CityPath("/units/create_by_ruby.json") + " 200");
		Assert.True(Host.RunUntil(() => City.GetTroopNum("Spy") == 22 && server.City.Rubies == rubies, 300));
		conscripts = TroopPage(dialog, "Conscript");
		Press(conscripts.dismissButton);
		DismissTroopsDialog dismiss = Opened<DismissTroopsDialog>("dismissTroopsDialog");
		dismiss.item.inputTroopNum.text = "10";
		Press(dismiss.dismissButton);
		Assert.True(Host.RunUntil(() => server.City.Units["Conscript"] == 135, 300), "not dismissed");
		Assert.Empty(Host.Exceptions);
	}

	// The hospital's row of the wounded of a type, pressed: its details, so many chosen.
	static HospitalTroopDetails Wounded(HospitalDialog dialog, string type, int chosen)
	{
		Press(dialog.TabPanel.Navigation.GetButtonAt(1));
		DListItem row = null;
		Assert.True(Host.RunUntil(() => (row = dialog.TroopsPage.troopsTable.GetComponentsInChildren<DListItem>()
			.FirstOrDefault(r => ((HospitalVO.HospitalTroopVO)r.Data).Manifest.type == type)) != null, 300), "no wounded listed");
		Press(row.bgButton);
		HospitalTroopDetails details = Assert.Single(dialog.TroopsPage.GetComponentsInChildren<HospitalTroopDetails>());
		details.TroopUnitListItem.inputTroopNum.text = chosen.ToString();
		return details;
	}

	// The recovery the hospital's troop details show (its time), started by their button: the
	// seconds its job (of the troops chosen) takes.
	int Healing(HospitalTroopDetails wounded, string time)
	{
		Assert.True(Host.RunUntil(() => wounded.RecoverTimer.label.text == time, 300), "the recovery shows " + wounded.RecoverTimer.label.text);
		int chosen = wounded.TroopUnitListItem.CurrentNum;
		Press(wounded.RecoverButton);
		Served("POST " + CityPath("/units/recover.json") + " 200");
		Assert.True(Host.RunUntil(() => City.GetJob("recover_units", false) != null, 300), "no recovery");
		Assert.Equal(chosen, City.GetJob("recover_units", false).quantity);
		return City.GetJob("recover_units", false).duration;
	}

	// The hospital lists the 40 wounded Conscripts; ten are dismissed (the confirmation
	// answered), then ten are healed in a recovery job (of the time shown) and five at once for rubies, and four of
	// its 12 Porters at once. Its details show the time and button of its next level, which needs
	// a fortress the player lacks; on a new realm they show that the requirements are not met in
	// their place. On a new realm the city status takes the food boost of the wild's food too, and
	// the troops' views show their tiers, the garrison's limit and the recovery's own costs.
	[Fact]
	public void TheHospitalDismissesAndHealsTheWounded()
	{
		Tap("Hospital");
		HospitalDialog dialog = Opened<HospitalDialog>("hospitalDialog");
		// Its two pages alone stand (the details, the troops), no blank template beside them.
		Assert.Equal(new[] { 1, 1 }, new[] { dialog.GetComponentsInChildren<BuildingDetails>(true).Length, dialog.GetComponentsInChildren<HospitalTroopsPage>(true).Length });
		Func<BuildingDetails> details = () => {
			Press(dialog.TabPanel.Navigation.GetButtonAt(0));
			return Assert.Single(dialog.GetComponentsInChildren<BuildingDetails>());
		};
		Assert.Equal(new object[] { true, true, null }, new object[] { details().ConstructionTimerVisible, details().ConstructButton.activeSelf, details().ConstructionImpossibleMessage });
		Press(Wounded(dialog, "Conscript", 10).DismissButton);
		Confirm();
		Assert.True(Host.RunUntil(() => server.City.HospitalUnits["Conscript"] == 30, 300), "not dismissed");
		// Ten Conscripts' recovery takes a twentieth of their training's 20 seconds each (the
		// level-1 hospital's pace), shown before and taken by the job.
		Assert.Equal(10, Healing(Wounded(dialog, "Conscript", 10), "00:00:10"));
		Assert.Equal(20, server.City.HospitalUnits["Conscript"]);
		Press(Wounded(dialog, "Conscript", 5).InstantRecoverButton);
		Served("POST " + CityPath("/units/recover_by_ruby.json") + " 200");
		Assert.True(Host.RunUntil(() => City.GetTroopNum("Conscript") == 105, 300), "not healed at once");
		Assert.Equal(15, server.City.HospitalUnits["Conscript"]);
		// The wounded Porters, a second kind, healed at once too; the rubies left shown.
		int porters = City.GetTroopNum("Porter");
		Press(Wounded(dialog, "Porter", 4).InstantRecoverButton);
		Assert.True(Host.RunUntil(() => City.GetTroopNum("Porter") == porters + 4, 300), "no Porters healed");
		Assert.Equal(8, server.City.HospitalUnits["Porter"]);
		Assert.Equal(91, PlayerProxy.Instance.PlayerVO.rubies);
		// On a new realm the garrison lists the troops by tier, the Minotaur's above the others'
		// (its fold folds and unfolds it; Metallurgy, researched, meets its requirement, which also
		// opens the troop upgrade building); the Porters' page tells their tier and the garrison's
		// limit (40 at level 2), above which the train button is off.
		PressClose("hospitalDialog");
		ResearchMetallurgy();
		MoveToNewRealm();
		// The wild (a level-4 grassland) adds 400 food an hour to the base's 7,200; the food
		// boost, bought and used, adds a quarter of both (the first realm: of the base alone, 1,800).
		Chrome.SendMessage("OnResource");
		Assert.Equal(new[] { "7,200", "0", "400", "1,900", "0", "9,500" }, FoodRates(Opened<CityStatusDialog>("cityStatusDialog"), true));
		PressClose("cityStatusDialog");
		Tap("Garrison");
		TroopDialog garrison = Opened<TroopDialog>(TroopDialog.NAME);
		Press(garrison.tabPanel.Navigation.GetButtonAt(1));
		TroopList list = garrison.troopSwapPanel.troopList;
		Func<TroopFoldableListItem> minotaurs = () => list.tableView.GetComponentsInChildren<TroopFoldableListItem>().FirstOrDefault(t => t.Id == 2);
		Assert.True(Host.RunUntil(() => minotaurs() != null, 300), "no tiers listed");
		Assert.Equal(new[] { 2, 1 }, list.tableView.GetComponentsInChildren<TroopFoldableListItem>().Select(t => t.Id));
		foreach (bool folded in new[] { !minotaurs().Folded, minotaurs().Folded }) {
			Press(folded ? minotaurs().buttonUnfold : minotaurs().buttonFold);
			Assert.True(Host.RunUntil(() => minotaurs().Folded == folded, 300), "the tier does not fold");
			Assert.Equal(!folded, minotaurs().GetComponentsInChildren<TroopListItem>().Any(r => ((TroopManifestVO)r.Data).type == "Minotaur"));
		}
		TroopDetail page = TroopPage(garrison, "Porter");
		Assert.True(page.tier.gameObject.activeInHierarchy && page.maxCount.gameObject.activeInHierarchy);
		Assert.EndsWith(": 40", page.maxCount.text);
		page.inputText.text = "41";
		Assert.False(page.trainButton.isEnabled);
		Train(page, "30");
		Assert.True(Host.RunUntil(() => server.City.Jobs.Exists(j => (string)j["queue"] == "units" && (int)j["quantity"] == 30), 300), "no Porters trained");
		// The wounded Porters' row tells their tier; their recovery costs the realm's food and time.
		PressClose(TroopDialog.NAME);
		Tap("Hospital");
		dialog = Opened<HospitalDialog>("hospitalDialog");
		Assert.Equal(new object[] { false, false, "common.requirements-not-met" }, new object[] { details().ConstructionTimerVisible, details().ConstructButton.activeSelf, details().ConstructionImpossibleMessage });
		HospitalTroopDetails wounded = Wounded(dialog, "Porter", 4);
		Assert.True(wounded.TroopUnitListItem.lblTier.gameObject.activeInHierarchy);
		Assert.Equal(new Dictionary<string, int> { { "food", 4 * GameServer.RECOVERY_FOOD } }, wounded.RequirementsTable.Requirements.resources);
		long food = server.City.Resources["food"];
		Assert.Equal(4 * GameServer.RECOVERY_SECONDS, Healing(wounded, "00:00:08"));
		Assert.Equal(food - 4 * GameServer.RECOVERY_FOOD, server.City.Resources["food"]);
		// The troop upgrade's rows tell each troop's tier, the Minotaur's last.
		PressClose("hospitalDialog");
		Assert.True(Host.RunUntil(() => !Dialogs.HasOpenedDialog && MainContainer.Instance.MouseEnabled, 300), "a dialog stays open");
		Host.Tap(TroopUpgradeBuilding(CityView.SpecialBuildingType.TROOPUPGRADE_CLOSE));
		Press(Opened<TroopUngradeBuildingUnLockPopup>("troop_upgradebuilding_unlock_popup").btnOK);
		Host.Tap(TroopUpgradeBuilding(CityView.SpecialBuildingType.TROOPUPGRADE_OPEN));
		TroopUpgradeList upgrades = Opened<NewTroopDialog>("new_troop_dialog").upgradeDialog.troopList;
		TroopUpgradeItem[] rows = null;
		Assert.True(Host.RunUntil(() => (rows = upgrades.tableView.GetComponentsInChildren<TroopUpgradeItem>().Where(r => r.vo != null).ToArray()).Length == 3, 300), "no troops to upgrade");
		Assert.All(rows, r => Assert.True(r.lblTier.gameObject.activeInHierarchy && r.lblTier.text.EndsWith(r.vo.troopManifest.tier.ToString())));
		Assert.Equal("Minotaur", rows.Last().vo.troopType);
		Assert.Empty(Host.Exceptions);
	}

	// At the player's level the altar opens (its tables read, its base info asked over the
	// socket); five of its 20 Conscripts are brought back for blue stones (a revive job), ten blue
	// stones are bought for rubies and two thousand food exchanged for two more; the revive opens
	// the revival tab, whose row (the altar reopened) is sped up from there with the altar's
	// speed-up, bought, and the five are back; three of its 8 Porters are brought back next.
	[Fact]
	public void TheAltarRevivesBuysStonesExchangesAndSpeedsUpTheRevival()
	{
		Tap("Altar");
		SanctuaryDialog dialog = Opened<SanctuaryDialog>("sanctuary_dialog");
		// One troops page (its list, its details) and one exchange page.
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { dialog.GetComponentsInChildren<SanctuaryTroops>().Length, dialog.GetComponentsInChildren<SanctuaryTroopsList>().Length,
			dialog.GetComponentsInChildren<SanctuaryTroopsDetail>().Length, dialog.GetComponentsInChildren<SanctuaryExchange>().Length });
		// The troops tab lists a troop the altar holds, so many; the player brings some of them back.
		Action<string, int, string> revive = (troop, held, count) => {
			Press(dialog.tabPanel.Navigation.GetButtonAt(1));
			SanctuaryTroopsListItem row = null;
			Assert.True(Host.RunUntil(() => (row = dialog.troops.troopList.tableView.GetComponentsInChildren<SanctuaryTroopsListItem>()
				.FirstOrDefault(r => r.TroopData.troop == troop)) != null, 300), "no " + troop + " to bring back");
			Assert.Equal(held, row.TroopData.qty);
			Press(row.BackgroundButton);
			dialog.troops.troopDetail.TroopUnitListItem.inputTroopNum.text = count;
			Press(dialog.troops.troopDetail.RecoverButton);
		};
		revive("Conscript", 20, "5");
		Assert.True(Host.RunUntil(() => server.City.RustJobs.Count == 1, 300), "no revive job");
		Assert.Equal(15, server.City.AltarTroops["Conscript"]);
		Assert.Equal(45, server.City.Stones[GameServer.BLUE_STONE]);
		Assert.True(Host.RunUntil(() => dialog.tabPanel.CurrentPageIndex == 2, 300), "no revival tab");
		// The tab lists the revivals running by the client's clock, which may stand a second behind
		// the stand-in's (whole seconds), at the revival's start: the altar, reopened once the
		// revival runs by it, lists it.
		PressClose("sanctuary_dialog");
		Assert.True(Host.RunUntil(() => RustProxy.Instance.GetRunningJobByType(job.JobType.JOB_TYPE_REVIVE).Count == 1, 300), "the revival does not run");
		Tap("Altar");
		dialog = Opened<SanctuaryDialog>("sanctuary_dialog");
		Press(dialog.tabPanel.Navigation.GetButtonAt(2));
		SanctuaryRevival revival = dialog.tabPanel.GetPageAt(2).Content.GetComponent<SanctuaryRevival>();
		SanctuaryTrainingListItem revived = null;
		Assert.True(Host.RunUntil(() => (revived = revival.grids.GetComponentsInChildren<SanctuaryTrainingListItem>().SingleOrDefault()) != null, 300), "no revival row");
		Press(dialog.tabPanel.Navigation.GetButtonAt(3));
		Press(dialog.exchange.transform.Find("BuyBlueButton"));
		BuyItemsListItem pack = Opened<BuyItemsDialog>("buyitems_dialog").GetComponentsInChildren<BuyItemsListItem>().First(p => p.ID == 2);
		pack.popupList.selection = "x1";
		Press(pack.buyBtn);
		Assert.True(Host.RunUntil(() => server.City.Stones[GameServer.BLUE_STONE] == 55, 300), "no stones bought");
		Assert.True(Host.RunUntil(() => PlayerProxy.Instance.PlayerVO.rubies == 90, 300));
		PressClose("buyitems_dialog");
		Press(dialog.exchange.transform.Find("ExchangeBlueButton"));
		SanctuaryExchangePopuDialog exchange = Opened<SanctuaryExchangePopuDialog>("sanctuary_exchange_popup");
		Assert.True(Host.RunUntil(() => exchange.grid.GetComponentsInChildren<SanctuaryExchangeResListItem>().Length == 5, 300));
		exchange.grid.GetComponentsInChildren<SanctuaryExchangeResListItem>().First(r => r.resIcon.spriteName == "resource_Food_icon").input.text = "2";
		Press(exchange.btnExchange);
		Assert.True(Host.RunUntil(() => server.City.Stones[GameServer.BLUE_STONE] == 57, 300), "nothing exchanged");
		Assert.Equal(10000 - 2 * GameServer.RES_A_STONE, server.City.Resources["food"]);
		PressClose("sanctuary_exchange_popup");
		Assert.True(Host.RunUntil(() => !IsOpen("sanctuary_exchange_popup") && MainContainer.Instance.MouseEnabled, 300));
		Press(dialog.tabPanel.Navigation.GetButtonAt(2));
		Press(revived.speedButton);
		SanctuarySpeedDialog speedUp = Opened<SanctuarySpeedDialog>("sanctuary_speedup_dialog");
		ShopListItem item = null;
		Assert.True(Host.RunUntil(() => (item = speedUp.grids.GetComponentsInChildren<ShopListItem>().FirstOrDefault()) != null, 300), "no speed-up listed");
		Press(item.buyAndUseButton);
		Assert.True(Host.RunUntil(() => server.City.Units["Conscript"] == 105, 300), "the revival was not sped up");
		Assert.Equal(90 - GameServer.ALTAR_SPEEDUP_PRICE, server.City.Rubies);
		// The Porters, a second kind, are brought back too, once the revival ends.
		Assert.True(Host.RunUntil(() => RustProxy.Instance.GetRunningJobByType(job.JobType.JOB_TYPE_REVIVE).Count == 0, 300), "the revival runs on");
		revive("Porter", 8, "3");
		Assert.True(Host.RunUntil(() => server.City.RustJobs.Exists(j => j.Troop == "Porter" && j.Qty == 3), 300), "no Porters revived");
		Assert.Equal(5, server.City.AltarTroops["Porter"]);
		Assert.Empty(Host.Exceptions);
	}

	// The wall's defence tab.
	static WallDefensePanel WallDefence()
	{
		Tap("Wall");
		Press(Opened<WallDialog>("wallDialog").TopTabPanel.Navigation.GetButtonAt(1));
		return Opened<WallDefensePanel>("wallDialog");
	}

	// The wall's defence tab sets the troops to hide in the sanctuary: the confirmation is
	// answered, the mode goes over the socket and the city takes the server's answer. Then the
	// custom mode: its troop (a general and 20 Conscripts) is chosen in the march dialog and set at
	// the server, and dismissed again (the warning answered).
	[Fact]
	public void TheWallsDefenceModeChangesAndItsCustomTroopIsSetAndDismissed()
	{
		WallDefensePanel defence = WallDefence();
		Press(defence.evadeButton);
		Confirm();
		Assert.True(Host.RunUntil(() => server.City.DefenseMode == 0, 300), "no mode at the server");
		Assert.True(Host.RunUntil(() => City.defense_mode == 0, 300), "the city kept its mode");
		Press(defence.customButton);
		Confirm();
		Assert.True(Host.RunUntil(() => City.defense_mode == 2 && defence.customTroopGroup.activeInHierarchy, 300), "no custom mode");
		Press(defence.setTroopButton);
		Assert.True(Host.RunUntil(() => IsOpen("marchDialog"), 300), "no troop to choose");
		MarchSwapPanel march = UnityEngine.Object.FindObjectsOfType<MarchSwapPanel>().First(m => m.gameObject.activeInHierarchy);
		for (int i = 0; i < 5 && march.CurrentPageID != "selectTroopList"; i++)
			Press(march.nextButton);
		march.selectTroopsList.GetComponentsInChildren<TroopUnitListItem>().First(r => r.type == "Conscript").inputTroopNum.text = "20";
		Press(march.marchButton);
		Served("POST " + CityPath("/set_defense_troop") + " 200");
		Assert.Equal(80, server.City.Units["Conscript"]);
		Assert.NotEqual(0, server.City.DefenseTroop["general"]);
		Press(WallDefence().dismissTroopButton);
		Confirm();
		Served("POST " + CityPath("/dismiss_defense_troop") + " 200");
		Assert.Equal(100, server.City.Units["Conscript"]);
		Assert.Empty(Host.Exceptions);
	}

	// The fortress's conquests tab lists the player's wild; its abandon button lets it go
	// at the server, and off the list (the reopened fortress lists it no more); the march that held
	// it turns home (the map, shown before, draws its line), and its 15 Conscripts are back in the
	// city when it arrives. Its details tab upgrades it (refused first, short of stone), which
	// lets the hospital go up a level.
	[Fact]
	public void TheFortressListsTheWildsAndAbandonsOne()
	{
		Chrome.SwitchToMap();
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<MapTile>().Length > 0, 300), "no map");
		Chrome.SwitchToCity();
		Assert.True(Host.RunUntil(PlayerHost.CityViewUp, 300), "no city");
		Tap("Fortress");
		FortressDialog dialog = Opened<FortressDialog>("fortressDlg");
		Press(dialog.TopTabPanel.Navigation.GetButtonAt(1));
		Conquest.Item wild = dialog.ConquestsPanel.GetComponentsInChildren<Conquest.Item>().Single(i => i.Terrain != null);
		Assert.Equal("[101, 102]", wild.lblCoord.text);
		Press(wild.transform.Find("AbandonButton"));
		Served("POST " + CityPath("/wildernesses/abandon.json") + " 200");
		Assert.Empty(server.City.Wilds);
		Assert.True(Host.RunUntil(() => !dialog.ConquestsPanel.GetComponentsInChildren<Conquest.Item>().Any(i => i.Terrain != null), 300), "the wild is still listed");
		Assert.Equal("retreating", City.GetMarchById(9).status);
		PressClose("fortressDlg");
		Tap("Fortress");
		dialog = Opened<FortressDialog>("fortressDlg");
		Press(dialog.TopTabPanel.Navigation.GetButtonAt(1));
		Assert.DoesNotContain(dialog.ConquestsPanel.GetComponentsInChildren<Conquest.Item>(), i => i.Terrain != null);
		Assert.Empty(PlayerProxy.Instance.PlayerVO.player_wildernesses);
		PressClose("fortressDlg");
		Chrome.SwitchToMap();
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<MarchLine>().Any(l => l.marchVO != null && l.marchVO.id == 9), 300), "no line home");
		FinishTheMarch();
		Assert.Equal(115, server.City.Units["Conscript"]);
		Assert.True(Host.RunUntil(() => City.GetMarchById(9) == null && City.units["Conscript"] == 115, 300), "the troops are not home");
		// The fortress's details tab upgrades it. Its stone spent meanwhile (at the server),
		// the server refuses and the refusal shows; then it goes up (its job finished at once for
		// rubies) to level 2, which the hospital's second level needs: bought at once, the
		// hospital heals twice as fast.
		Chrome.SwitchToCity();
		Assert.True(Host.RunUntil(PlayerHost.CityViewUp, 300), "no city");
		Func<BuildingDetails> fortress = () => {
			Tap("Fortress");
			FortressDialog opened = Opened<FortressDialog>("fortressDlg");
			Press(opened.TopTabPanel.Navigation.GetButtonAt(0));
			return Assert.Single(opened.GetComponentsInChildren<BuildingDetails>(true));
		};
		lock (server.City.Lock) server.City.Resources["stone"] = GameServer.LEVEL_COST;
		Press(fortress().ConstructButton);
		Served("POST " + CityPath("/buildings/0.json") + " 422");
		Assert.Equal("not enough stone", Opened<LoadingSceneConfirmationDialog>(ConfirmationMediator.DIALOG_ID).description.text);
		Confirm();
		Assert.Equal(1, City.GetBuildingByType("Fortress").level);
		lock (server.City.Lock) server.City.Resources["stone"] = 10000;
		Press(fortress().ConstructButton);
		Served("POST " + CityPath("/buildings/0.json") + " 200");
		Assert.True(Host.RunUntil(() => City.GetJob("building", false) != null, 300), "no upgrade");
		Press(fortress().SpeedupConstructionButton);
		Press(Opened<JobSpeedupDialog>(JobSpeedupDialogMediator.NAME).btnInstant);
		Assert.True(Host.RunUntil(() => City.GetBuildingByType("Fortress").level == 2 && !IsOpen(JobSpeedupDialogMediator.NAME), 300), "the fortress is not at level 2");
		PressClose("fortressDlg");
		Tap("Hospital");
		HospitalDialog hospital = Opened<HospitalDialog>("hospitalDialog");
		Press(Assert.Single(hospital.GetComponentsInChildren<BuildingDetails>()).InstantUpgradeButton);
		Served("POST " + CityPath("/buildings/5/update_by_ruby.json") + " 200");
		Assert.True(Host.RunUntil(() => City.GetBuildingByType("Hospital").level == 2, 300), "the hospital is not at level 2");
		Assert.Equal(5, Healing(Wounded(hospital, "Conscript", 10), "00:00:05"));
		Assert.Empty(Host.Exceptions);
	}

	// The muster point lists the two marches out (spies, each on its way by its march job);
	// each is pressed and recalled, and turns home in a march job in place of its way out's
	// (retreating: its recall is off); the last one home brings its spies back.
	[Fact]
	public void TheMusterPointRecallsTwoMarches()
	{
		foreach (long march in new[] { 7L, 8L })
		{
			long way = City.GetJobs("march").Single(j => j.march_id == march).id;
			Tap("MusterPoint");
			MusterPointDialog dialog = Opened<MusterPointDialog>("musterPointDialog");
			// Its details tab alone stands, filled (the upgrade offered).
			Assert.True(Assert.Single(dialog.GetComponentsInChildren<BuildingDetails>(true)).ConstructButton.activeInHierarchy, "no upgrade offered");
			Press(dialog.tabPanel.Navigation.GetButtonAt(1));
			DeploymentListItem row = null;
			Assert.True(Host.RunUntil(() => (row = dialog.deploymentSwapPanel.deploymentList.GetComponentsInChildren<DeploymentListItem>()
				.FirstOrDefault(r => r.march != null && r.march.id == march)) != null, 300), "march " + march + " not listed");
			Assert.EndsWith(PrivetorUtilities.DI18n.T("common.spy"), row.type.text);
			Press(row.bgButton);
			Press(dialog.deploymentSwapPanel.deploymentDetail.recallButton);
			Served("POST " + CityPath("/marches/" + march + ".json") + " 200");
			Assert.True(Host.RunUntil(() => City.GetJobs("march").Single(j => j.march_id == march).id != way, 300), "march " + march + " not on its way home");
			PressClose("musterPointDialog");
		}
		Assert.Equal(new[] { "retreating", "retreating", "encamped" }, server.City.Marches.Select(m => (string)m["status"]));
		// A march on its way home offers no second recall.
		Tap("MusterPoint");
		MusterPointDialog again = Opened<MusterPointDialog>("musterPointDialog");
		Press(again.tabPanel.Navigation.GetButtonAt(1));
		DeploymentListItem home = null;
		Assert.True(Host.RunUntil(() => (home = again.deploymentSwapPanel.deploymentList.GetComponentsInChildren<DeploymentListItem>()
			.FirstOrDefault(r => r.march != null && r.march.id == 7L)) != null, 300), "march 7 not listed");
		Press(home.bgButton);
		Assert.False(again.deploymentSwapPanel.deploymentDetail.recallButton.isEnabled);
		PressClose("musterPointDialog");
		FinishTheMarch();
		Assert.True(Host.RunUntil(() => City.GetMarchById(8) == null && City.units["Spy"] == 25, 300), "march 8 not home");
		Assert.Empty(Host.Exceptions);
	}

	// The item the open confirmation tells of: its icon shows; its count.
	static string ItemCount()
	{
		Transform item = Opened<LoadingSceneConfirmationDialog>(ConfirmationMediator.DIALOG_ID).transform.Find("Item");
		Assert.True(item.gameObject.activeInHierarchy && item.Find("Icon").GetComponent<UISprite>().spriteName.Length > 0, "no item shown");
		return item.Find("Count").GetComponent<UILabel>().text;
	}

	// The troop upgrade building of the city view (closed or open).
	static GameObject TroopUpgradeBuilding(CityView.SpecialBuildingType type)
	{
		CityView view = (Facade.RetrieveMediator(CityMeditor.NAME) as CityMeditor).GetCityView() as CityView;
		Assert.True(Host.RunUntil(() => view.GetSpecialBuilding(type) != null, 300), "no " + type);
		return view.GetSpecialBuilding(type).gameObject;
	}

	// The stand-in's manifest turns the troop upgrade on (the Minotaur's switch): the
	// closed building, tapped, tells that the Minotaur's requirement is unmet; once Metallurgy is
	// researched it congratulates, and the open one opens the troop dialog; a
	// Conscript's free upgrade takes it up a level, the next one (no manual held) offers the manual
	// to buy, and the manual bought takes it up with a luck charm; its evolution draws new
	// attributes (the first stage's four) and keeps them (module 16 on the socket), buys refresh
	// stones and the guarantee stone in its buy dialog to refresh again (its back button returns to
	// the troops) until, the attributes at their most, it goes up a level.
	[Fact]
	public void TheTroopUpgradeBuildingUpgradesAndEvolvesATroop()
	{
		// Each tap opens its dialog alone (no buildings list): first the lock popup naming the
		// Minotaur, whose OK closes it.
		Host.Tap(TroopUpgradeBuilding(CityView.SpecialBuildingType.TROOPUPGRADE_CLOSE));
		TroopUngradeBuildingLockPopup locking = Opened<TroopUngradeBuildingLockPopup>("troop_upgradebuilding_lock_popup");
		Assert.Equal(new[] { "troop_upgradebuilding_lock_popup" }, Dialogs.OpenedDialogIdentifiers);
		Assert.Equal("troops.minotaur.name", locking.troopName.text);
		Press(locking.btnOK);
		Assert.True(Host.RunUntil(() => !Dialogs.HasOpenedDialog && MainContainer.Instance.MouseEnabled, 300), "the lock popup stays open");
		ResearchMetallurgy();
		Host.Tap(TroopUpgradeBuilding(CityView.SpecialBuildingType.TROOPUPGRADE_CLOSE));
		TroopUngradeBuildingUnLockPopup popup = Opened<TroopUngradeBuildingUnLockPopup>("troop_upgradebuilding_unlock_popup");
		Assert.Equal(new[] { "troop_upgradebuilding_unlock_popup" }, Dialogs.OpenedDialogIdentifiers);
		Assert.Equal("popup.troop-upgrade-dialog.congratulation", popup.unlockMessage.text);
		Press(popup.btnOK);
		Host.Tap(TroopUpgradeBuilding(CityView.SpecialBuildingType.TROOPUPGRADE_OPEN));
		NewTroopDialog dialog = Opened<NewTroopDialog>("new_troop_dialog");
		Assert.Equal(new[] { "new_troop_dialog" }, Dialogs.OpenedDialogIdentifiers);
		// The locked Minotaur's page buys its unlock item and unlocks it (at level 0), then shows
		// its upgrade page, whose back button returns to the list.
		Func<string, TroopUpgradeItem> row = type => dialog.upgradeDialog.troopList.tableView.GetComponentsInChildren<TroopUpgradeItem>().FirstOrDefault(r => r.vo != null && r.vo.troopType == type);
		Assert.True(Host.RunUntil(() => row("Minotaur") != null, 300), "no troops to upgrade");
		Assert.All(dialog.upgradeDialog.troopList.GetComponentsInChildren<TroopUpgradeItem>(), r => Assert.NotNull(r.vo));
		Press(row("Minotaur").btnBG);
		TroopUpgradeLock locked = dialog.upgradeDialog.troopLock;
		Assert.False(locked.btnLock.isEnabled);
		Press(locked.btnBuy);
		Assert.True(Host.RunUntil(() => locked.btnLock.isEnabled, 300), "the unlock item was not bought");
		Press(locked.btnLock);
		Assert.True(Host.RunUntil(() => City.unit_levels.ContainsKey("Minotaur") && dialog.upgradeDialog.swap.CurrentPageID == "unlock", 300), "not unlocked");
		Assert.Equal(0, server.City.UnitLevels["Minotaur"]);
		Press(dialog.upgradeDialog.troopUnLock.backButton);
		TroopUpgradeItem conscript = null;
		Assert.True(Host.RunUntil(() => dialog.upgradeDialog.swap.CurrentPageID == "list" && (conscript = row("Conscript")) != null, 300), "no list");
		Press(conscript.btnBG);
		// The help button shows the page's info, which its mask closes. The upgrade manual's icon
		// tells of it (none held); the levels' arrows turn the comparison a level on and back.
		TroopUpgradeUnLock page = dialog.upgradeDialog.troopUnLock;
		Press(page.helpButton);
		Press(page.infoPrefab.MaskPrefab);
		Assert.False(page.infoPrefab.gameObject.activeSelf);
		Press(page.upgradeItemIco);
		Assert.EndsWith(": 0", ItemCount());
		Confirm();
		int level = page.detailContainer.tableView.FocusedItemIndex();
		Press(page.detailContainer.btnRight);
		Assert.True(Host.RunUntil(() => page.detailContainer.tableView.FocusedItemIndex() == level + 1, 300), "no next level");
		Press(page.detailContainer.btnLeft);
		Assert.True(Host.RunUntil(() => page.detailContainer.tableView.FocusedItemIndex() == level, 300), "no level back");
		Press(dialog.upgradeDialog.troopUnLock.UpgradeButton);
		// The wheel's first step lights one slot of its ring, the one it is on.
		UISprite[] ring = dialog.upgradeDialog.troopUnLock.troopPan.pans;
		Assert.True(Host.RunUntil(() => ring.Any(s => s.alpha > 0), 300), "the wheel doesn't turn");
		Assert.Equal(1, ring.Take(ring.Length - 1).Count(s => s.alpha > 0));
		Served("POST " + CityPath("/units/upgrade") + " 200");
		Assert.True(Host.RunUntil(() => City.unit_levels["Conscript"] == 2, 300), "not upgraded");
		// The upgrade's wheel spins and stops, the level-up shows and the button takes presses again.
		Assert.True(Host.RunUntil(() => dialog.upgradeDialog.troopUnLock.UpgradeButton.isEnabled, 300), "the upgrade button stays off");
		// The next upgrade, the free one used and no upgrade manual held, offers the manual instead.
		int asked = requests.Count;
		Press(dialog.upgradeDialog.troopUnLock.UpgradeButton);
		TroopupgradeBuyItemDialog buy = Opened<TroopupgradeBuyItemDialog>("TROOP_UPGRADE_BUY_ITEM_DIALOG");
		Assert.Equal("UpgradeManual", ((ShopItemVO)buy.GetComponentsInChildren<TroopUpgradeBuyItem>().Single().Data).name);
		Assert.DoesNotContain(requests.Skip(asked), r => r.Contains("/units/upgrade"));
		// The manual bought there (10 rubies) upgrades it with the luck totem chosen (30 times a
		// lucky value fills the level's luck; bought for 10 rubies with the upgrade): level 3, the
		// manual and the level's 300 gold taken.
		int rubies = server.City.Rubies;
		long gold = server.City.Resources["gold"];
		Press(buy.GetComponentsInChildren<TroopUpgradeBuyItem>().Single().buyAndUseButton);
		Assert.True(Host.RunUntil(() => PlayerProxy.Instance.PlayerVO.GetItemQuantity(GameServer.UPGRADE_MANUAL) == 1, 300), "the manual was not bought");
		PressClose("TROOP_UPGRADE_BUY_ITEM_DIALOG");
		Press(dialog.upgradeDialog.troopUnLock.ItemBIco);
		Press(dialog.upgradeDialog.troopUnLock.UpgradeButton);
		Assert.True(Host.RunUntil(() => dialog.upgradeDialog.troopUnLock.lblLevel.text.EndsWith("3"), 300), "not upgraded with the manual");
		Assert.Equal(3, server.City.UnitLevels["Conscript"]);
		Assert.Equal(0, server.PlayerItems[GameServer.UPGRADE_MANUAL]);
		Assert.Equal(gold - 300, server.City.Resources["gold"]);
		Assert.Equal(rubies - 20, server.City.Rubies);
		Assert.True(Host.RunUntil(() => dialog.upgradeDialog.troopUnLock.UpgradeButton.isEnabled, 300), "the upgrade button stays off");
		// The evolution tab's troop opens its evolution page, its first stage's four attributes
		// shown. The stand-in's refreshes add -2 to 5 to each of them (0 to 5 with the guarantee
		// stone; 10 at most at the first level, the other four 0 of 0), drawn here from a seeded draw.
		server.AdvDraw = new System.Random(6);
		Press(dialog.tabPanel.Navigation.GetButtonAt(1));
		Func<string, NewTroopEvolutionPanel> evolve = type => {
			NewTroopAdvItem evolving = null;
			Assert.True(Host.RunUntil(() => (evolving = dialog.evolutionSwapPanel.troopAdvList.tableView.GetComponentsInChildren<NewTroopAdvItem>().FirstOrDefault(i => i.troopName.text == "troops." + type.ToLower() + ".name")) != null, 300), "no " + type + " to evolve");
			Press(evolving);
			Assert.True(Host.RunUntil(() => dialog.evolutionSwapPanel.CurrentPageIndex == 1 && MainContainer.Instance.MouseEnabled, 300), "no evolution page");
			return dialog.evolutionSwapPanel.evolutionPanel;
		};
		NewTroopEvolutionPanel evolution = evolve("Conscript");
		GameServer.TroopAdvState adv = server.City.Advs["Conscript"];
		Assert.Equal(4, evolution.troopAttrItemList.Count(i => i.gameObject.activeSelf));
		Press(evolution.advNeedItem);
		Assert.EndsWith(": 1", ItemCount());
		Confirm();
		// A refresh takes the refresh stone held. Out of stones, it offers the refresh stone and the
		// guarantee stone (10 rubies each) to buy instead: each bought there is kept, the refresh
		// part counts the refresh stones, and (the refresh stone alone bought) the refresh is pressed
		// again. A draw that doesn't lower the power (shown red) is kept (the save button goes off).
		Action<string[]> refresh = stones => {
			Press(evolution.advObj.transform.Find("RefreshButton"));
			if (stones.Length > 0) {
				buy = Opened<TroopupgradeBuyItemDialog>("TROOP_UPGRADE_BUY_ITEM_DIALOG");
				Assert.Equal(new[] { GameServer.ADV_REFRESH_ITEM, GameServer.ADV_GUARANTEE_ITEM }, buy.GetComponentsInChildren<TroopUpgradeBuyItem>().Select(i => ((ShopItemVO)i.Data).name));
				rubies = server.City.Rubies;
				foreach (string stone in stones) {
					Press(buy.GetComponentsInChildren<TroopUpgradeBuyItem>().Single(i => ((ShopItemVO)i.Data).name == stone).buyAndUseButton);
					Assert.True(Host.RunUntil(() => PlayerProxy.Instance.PlayerVO.GetItemQuantity(stone) == 1, 300), stone + " was not kept");
					Assert.Equal(1, server.PlayerItems[stone]);
				}
				Assert.Equal(rubies - 10 * stones.Length, server.City.Rubies);
				Assert.Equal("1/1", evolution.lblAdvNeedItemOwned.text);
				PressClose("TROOP_UPGRADE_BUY_ITEM_DIALOG");
				if (stones.Length > 1) return;
				Press(evolution.advObj.transform.Find("RefreshButton"));
			}
			Assert.True(Host.RunUntil(() => PlayerProxy.Instance.PlayerVO.GetItemQuantity(GameServer.ADV_REFRESH_ITEM) == 0, 300), "not refreshed");
			Assert.Equal(0, server.PlayerItems[GameServer.ADV_REFRESH_ITEM]);
			Host.Run(5);
			if (!evolution.saveBtn.isEnabled || evolution.troopPower.GetComponentsInChildren<UILabel>().Any(l => l.text.Contains("[ff0000]"))) return;
			Press(evolution.saveBtn);
			Assert.True(Host.RunUntil(() => adv.Curr.SequenceEqual(adv.Draft) && !evolution.saveBtn.isEnabled, 300), "the draw was not kept");
		};
		refresh(new string[0]);
		Assert.True(adv.Curr.Take(4).Any(a => a > 0) && adv.Curr.Skip(4).All(a => a == 0), "the first draw was not kept");
		// The guarantee stone bought with the refresh stone, the back button returns to the list and
		// the troop's page opened again ticks the stone's box: its refresh takes the stone too.
		refresh(new[] { GameServer.ADV_REFRESH_ITEM, GameServer.ADV_GUARANTEE_ITEM });
		Press(evolution.transform.Find("BackButton"));
		Assert.True(Host.RunUntil(() => dialog.evolutionSwapPanel.CurrentPageIndex == 0 && MainContainer.Instance.MouseEnabled, 300), "no way back to the list");
		evolution = evolve("Conscript");
		Press(evolution.useItemCheck.transform.parent);
		Assert.True(evolution.useItemCheck.gameObject.activeSelf, "the guarantee stone's box does not tick");
		refresh(new string[0]);
		Assert.Equal(0, server.PlayerItems[GameServer.ADV_GUARANTEE_ITEM]);
		// Refreshed with a stone bought each time, the four reach 10.
		for (int i = 0; i < 5 && !evolution.upgradeToNextLevelObj.activeInHierarchy; i++) refresh(new[] { GameServer.ADV_REFRESH_ITEM });
		Assert.Equal(new long[] { 10, 10, 10, 10, 0, 0, 0, 0 }, adv.Curr);
		// The kept attributes at their most, the upgrade part shows instead of the refresh part: its
		// upgrade stone's icon tells of the stone held, and its button takes the stone and the troop
		// up a level, whose attributes start again from the refresh part.
		Assert.True(Host.RunUntil(() => evolution.upgradeToNextLevelObj.activeInHierarchy && !evolution.advObj.activeSelf, 300), "no upgrade part");
		Press(evolution.upgradeNeedItem);
		Assert.EndsWith(": 3", ItemCount());
		Assert.Equal("advupgradestone", Opened<LoadingSceneConfirmationDialog>(ConfirmationMediator.DIALOG_ID).transform.Find("Item/Icon").GetComponent<UISprite>().spriteName);
		Confirm();
		Press(evolution.upgradeBtn);
		Assert.True(Host.RunUntil(() => adv.Level == 1 && evolution.advObj.activeInHierarchy && !evolution.upgradeToNextLevelObj.activeSelf, 300), "not upgraded");
		Assert.Equal(2, server.PlayerItems[GameServer.ADV_UPGRADE_ITEM]);
		Assert.Equal(2, PlayerProxy.Instance.PlayerVO.GetItemQuantity(GameServer.ADV_UPGRADE_ITEM));
		Assert.All(adv.Curr, a => Assert.Equal(0, a));
		// The Porters, kept at their most at level 5 (the first stage's last), go up to the second
		// stage's six attributes (its stage-up animation played); the Minotaur, at level 10, to the
		// third stage's eight. The page's power (of the stages done too) stays.
		Func<long> power = () => long.Parse(System.Text.RegularExpressions.Regex.Match(string.Concat(evolution.troopPower.GetComponentsInChildren<UILabel>().Select(l => l.text)), @": (\d+)").Groups[1].Value);
		foreach (var stage in new[] { new { troop = "Porter", level = 6, stage = 2, shown = 6 }, new { troop = "Minotaur", level = 11, stage = 3, shown = 8 } }) {
			Press(evolution.transform.Find("BackButton"));
			Assert.True(Host.RunUntil(() => dialog.evolutionSwapPanel.CurrentPageIndex == 0 && MainContainer.Instance.MouseEnabled, 300), "no way back to the list");
			evolution = evolve(stage.troop);
			Assert.Equal(new object[] { stage.shown - 2, (stage.level - 1).ToString() }, new object[] { evolution.troopAttrItemList.Count(i => i.gameObject.activeSelf), evolution.lblTroopLv.text });
			long before = power();
			Press(evolution.upgradeBtn);
			Assert.True(Host.RunUntil(() => evolution.lblTroopLv.text == stage.level.ToString() && evolution.advObj.activeInHierarchy, 300), stage.troop + " not upgraded");
			Assert.Equal(before, power());
			Assert.Equal(new object[] { stage.shown, "troop_quanlity_" + stage.stage }, new object[] { evolution.troopAttrItemList.Count(i => i.gameObject.activeSelf), evolution.troopLvStage.spriteName });
			Assert.Equal(stage.level - 1, server.City.Advs[stage.troop].Level);
		}
		// A draw then shows a gain, kept without the "power decreases" confirmation: the might
		// moves by the power's difference.
		adv = server.City.Advs["Minotaur"];
		long shown = power(), might = PlayerProxy.Instance.PlayerVO.might;
		refresh(new[] { GameServer.ADV_REFRESH_ITEM });
		Assert.True(adv.Curr.Any(a => a > 0) && power() > shown, "the draw was not kept");
		Assert.Equal(new[] { might + power() - shown, might + power() - shown }, new[] { PlayerProxy.Instance.PlayerVO.might, server.PlayerMight() });
		Assert.Equal(0, server.PlayerItems[GameServer.ADV_UPGRADE_ITEM]);
		Assert.Empty(Host.Exceptions);
	}
}
