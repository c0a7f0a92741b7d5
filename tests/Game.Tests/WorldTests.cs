using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandInServer;
using UnityEngine;
using Xunit;

// The world part's jobs, each started as the player starts the game and worked through
// the chrome's buttons, the map's tiles and the dialogs' buttons against the stand-in server.
[Collection("Game")]
public class WorldTests : GameTest
{
	public WorldTests() : base(Start.Player)
	{
	}

	// A fresh process holds no AvA mail proxy (one made in an earlier test keeps its battle's
	// mail table, which the new player's database lacks) and no field boss proxy (its Instance
	// keeps the first one found, an earlier test's).
	protected override void Reset()
	{
		AvAMailProxy.Reset();
		typeof(FieldBossProxy).GetField("_fieldBossProxy", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	// The chrome's map button shows the map around the capital.
	static MapView ShowMap()
	{
		Chrome.SwitchToMap();
		Assert.True(Host.RunUntil(() => Tile(GameServer.CAPITAL_X, GameServer.CAPITAL_Y) != null, 300), "no map");
		return UnityEngine.Object.FindObjectOfType<MapView>();
	}

	// The map tile showing (x, y), or null.
	static MapTile Tile(int x, int y)
	{
		return UnityEngine.Object.FindObjectsOfType<MapTile>().FirstOrDefault(t => t.gameObject.activeInHierarchy && t.coord.x == x && t.coord.y == y);
	}

	// The player types coordinates into the map header and presses search.
	static void Search(int x, int y)
	{
		Chrome.mapheader.inputX.text = x.ToString();
		Chrome.mapheader.inputY.text = y.ToString();
		Chrome.Search();
		Assert.True(Host.RunUntil(() => Tile(x, y) != null, 300), "the map did not go to " + x + ", " + y);
	}

	// The player taps the map tile at (x, y): its popup opens (a second tap waits the map's second).
	static MapPop TapTile(int x, int y, string popup = "mapPopDialog")
	{
		Host.Run(31);
		Host.Tap(Tile(x, y).bg);
		Assert.True(Host.RunUntil(() => IsOpen(popup), 120), "no popup on " + x + ", " + y);
		return Shown<MapPop>();
	}

	// The shown view of a class (a dialog's content).
	static T Shown<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>().First(t => t.gameObject.activeInHierarchy);
	}

	// The player presses a button he sees enabled.
	static void Press(Component button)
	{
		AssertPressable(button.gameObject);
		button.SendMessage("OnClick");
		Host.Run(2);
	}

	// The search takes the map to typed coordinates; two tiles tapped there are bookmarked
	// from their popups; the bookmarks dialog lists both and deletes one. On a new realm (wild
	// production changed), a bog shows as a plain, without a level, on the map, its pop-up and its bookmark.
	[Fact]
	public void SearchedTilesAreBookmarkedAndOneBookmarkIsDeleted()
	{
		MoveToNewRealm();
		ShowMap();
		// The leader's city's pop-up opens his alliance's details.
		Press(TapTile(102, 100).btnAlliance);
		Assert.True(Host.RunUntil(() => IsOpen("allianceDetailsInfo"), 120), "no alliance details");
		PressClose("allianceDetailsInfo");
		PressClose("mapPopDialog");
		Search(200, 210);
		foreach (int x in new[] { 201, 199 })
		{
			MapPop pop = TapTile(x, 211);
			if (x == 199) Assert.Equal("map.plain.name False", pop.txtMapTypeName.text + " " + Tile(x, 211).level.activeSelf);
			Press(pop.btnBookMark);
			pop.txtMapTypeName.text = "Mark " + x;
			Press(pop.btnSave);
			Assert.True(Host.RunUntil(() => !IsOpen("mapPopDialog"), 120), "the popup stayed");
		}

		Chrome.OpenBookmarks();
		Assert.True(Host.RunUntil(() => IsOpen("bookmark"), 120));
		BookmarkContent bookmarks = Shown<BookmarkContent>();
		Press(bookmarks.TopTabPanel.Navigation.GetButtonAt(1));
		Press(bookmarks.btnEdit);
		Host.Run(15);
		Assert.Equal(2, bookmarks.customizeList.DataCount);
		BookmarkItem first = (BookmarkItem)bookmarks.customizeList.CellForRowAtIndexPath(0);
		Assert.Equal("Mark 201", first.title.text);
		Press(first.checkDelete);
		Press(first.btnDelete);
		Assert.True(Host.RunUntil(() => bookmarks.customizeList.DataCount == 1, 120));
		BookmarkItem bog = (BookmarkItem)bookmarks.customizeList.CellForRowAtIndexPath(0);
		Assert.Equal("Mark 199 [199, 211] map.plain.name", bog.title.text + " " + bog.coordinate.text);
		Assert.Equal(2, requests.Count(r => r == "POST api/bookmarks.json 200"));
		// Out of the edit, its detail shows it; the detail's back returns to the list.
		Press(bookmarks.btnQuitEdit);
		Press(bog.btnDetail);
		Assert.Equal("[199, 211]", bookmarks.bookmarkDetail.lCoordinate.text);
		// Its edit's star box lights its star; saved starred, it is the star filter's one row, the sword's none.
		Press(bookmarks.btnEdit);
		Press(bookmarks.bookmarkDetail.cbStar);
		Assert.Equal("Type_xingdi2", bookmarks.bookmarkDetail.spStar.spriteName);
		Press(bookmarks.btnDone);
		Assert.True(Host.RunUntil(() => Proxy<BookmarkProxy>("BookmarkProxy").Bookmarks.customs[0].tag_star, 120), "not starred");
		Press(bookmarks.bookmarkDetail.btnBack);
		Assert.True(bookmarks.customizeTab.CurrentPageIndex == 0 && bookmarks.btnEdit.gameObject.activeInHierarchy, "not back on the list");
		Transform filter = bookmarks.customizeListPage.transform.Find("tagFilter");
		Press(filter.Find("Star"));
		Assert.Equal(1, bookmarks.customizeList.DataCount);
		Press(filter.Find("Sword"));
		Assert.True(bookmarks.customizeList.DataCount == 0 && !filter.Find("Star").GetComponent<UICheckbox>().isChecked, "sword lists a row");
		Press(filter.Find("All"));
		// The preset page lists the player's wilds, one of which he adds to his own.
		Press(bookmarks.TopTabPanel.Navigation.GetButtonAt(0));
		PresetBookmarkItem wild = OnlyPreset(bookmarks, "wildsButton");
		Assert.Equal("[101, 102] Grassland", wild.coordinate.text);
		Press(wild.btnAdd);
		Assert.True(Host.RunUntil(() => Proxy<BookmarkProxy>("BookmarkProxy").Bookmarks.customs.Count == 2, 120), "not added");
		Press(bookmarks.presetListPage.transform.Find("backButton"));
		// His battles name no player he attacked; the attackers' list names the raider of his city,
		// to which the row takes the map.
		Press(bookmarks.presetTypes.transform.Find("targetsButton"));
		Assert.True(bookmarks.presetListPage.gameObject.activeInHierarchy && bookmarks.emptyPresetListMark.activeInHierarchy, "targets listed");
		Press(bookmarks.presetListPage.transform.Find("backButton"));
		Assert.True(bookmarks.emptyPresetListMark.transform.parent == bookmarks.presetListPage.transform && bookmarks.presetListPage.transform.localPosition.x == SliderSwapPanel.PARKED_X, "\"empty list\" on the categories");
		PresetBookmarkItem raider = OnlyPreset(bookmarks, "attackersButton");
		Assert.Equal(GameServer.RAIDER_NAME + " [104, 100] City", raider.title.text + " " + raider.coordinate.text);
		Press(raider.bgButton);
		Assert.Equal(GameServer.RAIDER_NAME, TapTile(104, 100).txtName.text);
		PressClose("mapPopDialog");
		// His own bookmark of the bog takes the map there.
		Chrome.OpenBookmarks();
		Assert.True(Host.RunUntil(() => IsOpen("bookmark"), 120));
		bookmarks = Shown<BookmarkContent>();
		Press(bookmarks.TopTabPanel.Navigation.GetButtonAt(1));
		BookmarkItem mark = null;
		Assert.True(Host.RunUntil(() => (mark = bookmarks.customizeList.VisibleItems.OfType<BookmarkItem>().FirstOrDefault(i => i.title.text == "Mark 199")) != null, 120), "no bookmark");
		Press(mark.bgButton);
		Assert.True(Host.RunUntil(() => !IsOpen("bookmark") && Tile(199, 211) != null, 300), "the map is not at the bookmark");

		// A march's speed-up (march speed-ups on the new realm) offers no instant finish, only the
		// speed-up by percent: bought and used, it takes half of what is left of the march.
		MarchSwapPanel march = MarchFrom(201, 211, pop => pop.btnAttack);
		ChooseTroops(march, "Conscript", 30);
		Press(march.marchButton);
		Press(march.marchButton);
		if (IsOpen(ConfirmationMediator.DIALOG_ID)) Press(Shown<LoadingSceneConfirmationDialog>().confirmButton);
		JobVO job = null;
		Assert.True(Host.RunUntil(() => (job = Chrome.jobView.marchJobTabs.Keys.Where(j => CityProxy.GetInstance().City.GetJob(j.id) != null).OrderBy(j => j.id).LastOrDefault()) != null, 120), "no march");
		if (!Chrome.jobView.marchTab.activeInHierarchy) Press(Chrome.jobView.btnMarch);
		if (!Chrome.jobView.IsExpanded) Press(Chrome.jobView.toggle);
		Press(Chrome.jobView.marchJobTabs.First(t => t.Key.id == job.id).Value.transform.FindChild("SpeedupButton"));
		Assert.True(Host.RunUntil(() => IsOpen(JobSpeedupDialogMediator.NAME), 120), "no speed-up");
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<JobSpeedupDialog>().Any(d => d.gameObject.activeInHierarchy), 120), "no speed-up shown " + string.Join("\n", Host.Exceptions));
		Host.Run(5);
		JobSpeedupDialog speedUp = Shown<JobSpeedupDialog>();
		Assert.False(speedUp.btnInstant.gameObject.activeInHierarchy, "an instant finish");
		ShopListItem row = speedUp.tableView.VisibleItems.Cast<ShopListItem>().Single();
		Assert.Equal(GameServer.MARCH_SPEEDUP, ((ShopItemVO)row.Data).name);
		Func<int> left = () => { lock (server.City.Lock) return (int)server.City.Jobs.Find(j => (long)j["id"] == job.id)["run_at"] - (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); };
		int before = left(), rubies = server.City.Rubies;
		Press(row.buyAndUseButton);
		Assert.True(Host.RunUntil(() => left() <= before / 2 + 2, 120), "the march is not sped up");
		Assert.Equal(rubies - GameServer.MARCH_SPEEDUP_PRICE, server.City.Rubies);
		Assert.Empty(Host.Exceptions);
	}

	// The player opens a kind of the bookmarks' presets, which lists one row: the row.
	static PresetBookmarkItem OnlyPreset(BookmarkContent bookmarks, string kind)
	{
		Press(bookmarks.presetTypes.transform.Find(kind));
		Assert.True(Host.RunUntil(() => bookmarks.presetList.DataCount == 1 && !bookmarks.emptyPresetListMark.activeSelf, 120), "not one of " + kind);
		return (PresetBookmarkItem)bookmarks.presetList.CellForRowAtIndexPath(0);
	}

	// The player taps a tile and presses one of its popup's buttons: the march dialog opens.
	static MarchSwapPanel MarchFrom(int x, int y, Func<MapPop, Component> button)
	{
		Press(button(TapTile(x, y)));
		Assert.True(Host.RunUntil(() => IsOpen("marchDialog"), 120), "no march dialog");
		return Shown<MarchSwapPanel>();
	}

	// The player presses next up to the troop page and types the troops into their rows.
	internal static void ChooseTroops(MarchSwapPanel march, params object[] typesAndCounts)
	{
		for (int i = 0; i < 5 && march.CurrentPageID != "selectTroopList"; i++)
			Press(march.nextButton);
		Assert.Equal("selectTroopList", march.CurrentPageID);
		for (int i = 1; march.selectTroopsList.GetItem(i) != null; i++)
		{
			TroopUnitListItem row = march.selectTroopsList.GetItem(i).GetComponent<TroopUnitListItem>();
			int at = Array.IndexOf(typesAndCounts, row.type);
			if (at >= 0) row.inputTroopNum.text = typesAndCounts[at + 1].ToString();
		}
	}

	// The march the server took last: its type and its troops.
	string LastMarch()
	{
		Dictionary<string, object> march;
		lock (server.City.Lock) march = server.City.Marches[server.City.Marches.Count - 1];
		return march["march_type"] + " " + march["x"] + "," + march["y"] + " " + string.Join(",", ((Dictionary<string, int>)march["units"]).Select(u => u.Key + "=" + u.Value));
	}

	// An attack without troops is refused; an attack on a wild with two troop types goes
	// once its weak attack's warning is answered, and its line is drawn on the map; it occupies the
	// wild, and its report's dropped items show in the generic pop-up: those the tile's pop-up
	// listed for the Forest of level 10, not those of a Mountain of level 5.
	[Fact]
	public void AnAttackOnAWildMarchesTwoTroopTypesAndDrawsItsLine()
	{
		ShowMap();
		Func<MapPop, string[]> dropsListed = pop => { Assert.Single(pop.GetComponentsInChildren<DropListItem>()); return pop.droplistitem.grid.GetComponentsInChildren<DropItempanel>().Select(d => d.itemspr.spriteName).ToArray(); };
		MapPop mountain = TapTile(103, 101);
		Assert.Equal(new[] { GameServer.FOOD_BOOST, GameServer.SPEEDUP_5M }, dropsListed(mountain));
		// A drop's icon shows the item in the item info pop-up (hidden until then).
		Assert.False(MainContainer.Instance.itemPopuFrame.gameObject.activeSelf);
		Press(mountain.droplistitem.grid.GetComponentInChildren<DropItempanel>());
		Assert.True(MainContainer.Instance.itemPopuFrame.gameObject.activeInHierarchy);
		ItemPopuPanel shown = Shown<ItemPopuPanel>();
		Assert.Equal("items." + GameServer.FOOD_BOOST + ".name", shown.ItemNameLbl.text);
		// A tap on its name (on its background's collider) keeps it shown, one on the drop closes it.
		Host.Tap(shown.bg.gameObject);
		Host.Run(3);
		Assert.True(shown.gameObject.activeInHierarchy);
		// A second on (the map's tap waits a second), the tap on the drop reaches only the UI: no
		// tile is taken of it (none blank), no second map pop-up asks for its drops' cooldown.
		Func<int> cooldowns = () => requests.Count(r => r.StartsWith("GET api/wildness_drops/cd.json"));
		int asked = cooldowns();
		Host.Run(31);
		Host.Tap(mountain.droplistitem.grid.GetComponentInChildren<DropItempanel>().gameObject);
		Host.Run(40);
		Assert.False(shown.gameObject.activeInHierarchy);
		Assert.Equal(asked, cooldowns());
		Assert.Single(Dialogs.OpenedDialogIdentifiers, "mapPopDialog");
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<MapTile>(), t => t.transform.root == MainContainer.Instance.transform.root);
		PressClose("mapPopDialog");
		string[] forest = null;
		MarchSwapPanel march = MarchFrom(100, 99, pop => { forest = dropsListed(pop); return pop.btnAttack; });
		Assert.Equal(new[] { GameServer.SPEEDUP_5M, GameServer.FOOD_BOOST, GameServer.WOOD_BOOST }, forest);
		ChooseTroops(march);
		Press(march.marchButton);
		Assert.True(IsOpen("marchDialog") && Shown<LoadingSceneConfirmationDialog>() != null, "an attack without troops went on");
		Press(Shown<LoadingSceneConfirmationDialog>().confirmButton);
		ChooseTroops(march, "Porter", 4, "Conscript", 30);
		Press(march.marchButton);
		Press(march.marchButton);
		Press(Shown<LoadingSceneConfirmationDialog>().confirmButton);
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<MarchLine>().Any(l => l.marchVO != null && l.marchVO.x == 100 && l.marchVO.y == 99), 120), "no march line");
		Assert.Equal("AttackMarch 100,99 Porter=4,Conscript=30", LastMarch());
		Assert.Equal(70, CityProxy.GetInstance().City.units["Conscript"]);
		// A tile's pop-up collapses the job bar; its arrow expands it, to the march's speed-up.
		TapTile(103, 101);
		PressClose("mapPopDialog");
		JobView bar = Chrome.jobView;
		Assert.False(bar.IsExpanded || bar.marchTab.activeInHierarchy);
		Press(bar.toggle);
		AssertPressable(bar.marchJobTabs.OrderBy(t => t.Key.id).Last().Value.transform.Find("SpeedupButton").gameObject);

		// Sped to its end, the attack takes the wild and holds it: the map, still shown, offers to
		// abandon or reinforce it; the fortress lists it; its report, opened from the mail, shows
		// the box of the items the wild dropped.
		FinishTheMarch();
		Assert.Equal("encamped", CityProxy.GetInstance().City.marches.Last().status);
		MapPop held = TapTile(100, 99);
		Assert.True(Host.RunUntil(() => Offers(held) == "common.abondan common.reinforce", 120), "the map offers " + Offers(held));
		PressClose("mapPopDialog");
		Assert.Equal(new[] { "[101, 102]", "[100, 99]" }, FortressWilds());
		// The city status's tax rate entered above its bounds is set to the highest.
		Chrome.SendMessage("OnResource");
		Assert.True(Host.RunUntil(() => IsOpen("cityStatusDialog"), 120), "no city status");
		CityStatusDialog status = Shown<CityStatusDialog>();
		Press(status.TopTabPanel.Navigation.GetButtonAt(1));
		FortressOverview taxes = status.Taxes;
		taxes.inputTax.text = string.Empty;
		taxes.inputTax.SendMessage("OnInput", "150\r");
		Assert.Equal("100", taxes.inputTax.text);
		PressClose("cityStatusDialog");
		OpenReport("Forest");
		Assert.True(Host.RunUntil(() => IsOpen("GENERIC_POP_DIALOG"), 300), "no drops shown");
		TableView drops = Shown<DropItemAndArmor>().tableView;
		Assert.Equal(forest.Select(item => "items." + item + ".name"), drops.VisibleItems.Cast<DropItem>().Select(i => i.ItemName.text));

		// The box closes by its confirm button. Abandoned from its popup (confirmed), the wild is
		// offered to attack or spy on again, and the fortress no longer lists it.
		Press(Shown<DropItemAndArmor>().btnConfirm);
		Assert.True(Host.RunUntil(() => !IsOpen("GENERIC_POP_DIALOG"), 120), "the drops' confirm did not close them");
		PressClose("messageDialog");
		ShowMap();
		Press(TapTile(100, 99).btnAttack);
		Press(Shown<LoadingSceneConfirmationDialog>().confirmButton);
		Assert.True(Host.RunUntil(() => server.City.Wilds.Count == 1, 120), "the wild was not let go");
		held = TapTile(100, 99);
		Assert.True(Host.RunUntil(() => Offers(held) == "common.attack common.spy", 120), "the map offers " + Offers(held));
		PressClose("mapPopDialog");
		Assert.Equal(new[] { "[101, 102]" }, FortressWilds());
		ShowMap();

		// The wild's march home, the raider's city is attacked from its tile: 30 troops beat his
		// 20, losing 10, and come home; the report names him, and the bookmarks' targets list him.
		FinishTheMarch();
		march = MarchFrom(104, 100, pop => pop.btnAttack);
		ChooseTroops(march, "Porter", 4, "Conscript", GameServer.CITY_GUARDS + 6);
		Press(march.marchButton);
		Press(march.marchButton);
		if (IsOpen(ConfirmationMediator.DIALOG_ID)) Press(Shown<LoadingSceneConfirmationDialog>().confirmButton);
		FinishTheMarch();
		Func<March> raid = () => CityProxy.GetInstance().City.marches.LastOrDefault(m => m.x == 104);
		Assert.True(Host.RunUntil(() => raid()?.status == "retreating" && raid().units.Values.Sum() == GameServer.CITY_GUARDS, 120), "no survivors on their way home");
		Assert.Equal(0, server.CityTroops[GameServer.RAIDER_ID]["Conscript"]);
		FinishTheMarch();
		Assert.True(Host.RunUntil(() => raid() == null, 120), "the march is not home");
		MessageDialog mail = OpenReport(GameServer.RAIDER_NAME);
		Assert.True(Host.RunUntil(() => mail.ReportView.defenderArmy?.lblPlayerName.text.StartsWith(GameServer.RAIDER_NAME + " (") == true, 120), "no report names him");
		PressClose("messageDialog");
		Chrome.OpenBookmarks();
		Assert.True(Host.RunUntil(() => IsOpen("bookmark") && Proxy<BookmarkProxy>("BookmarkProxy").Bookmarks != null, 120), "no bookmarks");
		PresetBookmarkItem target = OnlyPreset(Shown<BookmarkContent>(), "targetsButton");
		Assert.Equal(GameServer.RAIDER_NAME + " [104, 100] City", target.title.text + " " + target.coordinate.text);
		Assert.Empty(Host.Exceptions);
	}

	// The wilds the fortress's conquests tab lists, opened from the city.
	static string[] FortressWilds()
	{
		Chrome.SwitchToCity();
		Assert.True(Host.RunUntil(() => PlayerHost.CityViewUp() && MainContainer.Instance.MouseEnabled && !Dialogs.HasOpenedDialog, 300), "no city");
		TapSlot(0);
		Assert.True(Host.RunUntil(() => IsOpen("fortressDlg"), 120), "no fortress");
		FortressDialog fortress = Shown<FortressDialog>();
		Press(fortress.TopTabPanel.Navigation.GetButtonAt(1));
		string[] wilds = fortress.ConquestsPanel.GetComponentsInChildren<Conquest.Item>().Where(i => i.Terrain != null).Select(i => i.lblCoord.text).ToArray();
		PressClose("fortressDlg");
		return wilds;
	}

	// What the tile's popup offers: its two action buttons' labels.
	static string Offers(MapPop pop)
	{
		return string.Join(" ", new[] { pop.btnAttack, pop.btnSpy }.Where(b => b.gameObject.activeInHierarchy).Select(b => b.GetComponentInChildren<UILabel>().text));
	}

	// The player opens his mail from the chrome and, on the reports' tab, the report from this
	// sender.
	static MessageDialog OpenReport(string from)
	{
		Chrome.SendMessage("OpenMessageListDialog");
		Assert.True(Host.RunUntil(() => IsOpen("messageDialog"), 120), "no mail");
		MessageDialog mail = Shown<MessageDialog>();
		Press(mail.Messages.Navigation.GetButtonAt(1));
		MessageListItem report = null;
		Assert.True(Host.RunUntil(() => (report = mail.Messages.tableView.VisibleItems.OfType<MessageListItem>().FirstOrDefault(r => r.messageVo.from_player_name == from)) != null, 300), "no report");
		Press(report.bgButton);
		return mail;
	}

	// The player taps a bog tile (a plain opens nothing on this realm) and presses its warp: the
	// warp device's dialog opens.
	static SingleItemUsage WarpDialog(int x, int y)
	{
		MapPop pop = TapTile(x, y);
		Assert.Equal("common.warp", Offers(pop));
		Press(pop.btnAttack);
		Assert.True(Host.RunUntil(() => IsOpen("singleItemUsage"), 120), "no warp dialog");
		return Shown<SingleItemUsage>();
	}

	// The city stands at (x, y) at client and server, the map centred on it (once its tiles are
	// loaded; the server's pushes of the two tiles may come first) shows it there and the bog at
	// (oldX, oldY) it left, and its marches (out, and the last one sent) set out from and come home there.
	void CityMoved(int x, int y, int oldX, int oldY)
	{
		Assert.True(Host.RunUntil(() => !IsOpen("singleItemUsage") && Tile(x, y)?.txtTileType == "City" && Tile(oldX, oldY)?.txtTileType == "Bog"
			&& Chrome.mapheader.inputX.text == x.ToString() && Chrome.mapheader.inputY.text == y.ToString(), 300), "the city did not move");
		CityDetail city = CityProxy.GetInstance().City;
		Assert.Equal(new[] { x, y, x, y }, new[] { city.x, city.y, Chrome.mapheader.xCoord, Chrome.mapheader.yCoord });
		Assert.Equal(new[] { x, y }, server.City.Place);
		Assert.All(city.marches, m => Assert.Equal(x + "," + y, m.start_x + "," + m.start_y));
		lock (server.City.Lock) Assert.All(server.City.Marches, m => Assert.Equal(x + "," + y, m["start_x"] + "," + m["start_y"]));
	}

	// Spies scout a wild: sped to its end, their report opens from the mail on the wild
	// they saw, at the time they saw it; the general and troops reinforce the player's own wild.
	// First a warp device bought and used at once (its price shown) takes the city to the bog
	// at (99, 101), from where the spies set out; then one bought in the shop and held takes it on to
	// the bog at (101, 99), where the marches out come home; a third, with too few rubies, is
	// refused at once (the payment list opens).
	[Fact]
	public void SpiesScoutAWildAndTroopsReinforceTheOwnWild()
	{
		ShowMap();
		SingleItemUsage warp = WarpDialog(99, 101);
		Assert.Equal("items." + GameServer.WARP_DEVICE + ".name " + GameServer.WARP_PRICE, warp.lName.text + " " + warp.ItemPriceLabel.text);
		Press(warp.BuyAndUseButton.transform);
		CityMoved(99, 101, GameServer.CAPITAL_X, GameServer.CAPITAL_Y);
		Assert.Equal(100 - GameServer.WARP_PRICE, PlayerProxy.Instance.PlayerVO.rubies);
		MarchSwapPanel march = MarchFrom(103, 101, pop => pop.btnSpy);
		ChooseTroops(march, "Spy", 5);
		Press(march.marchButton);
		Assert.True(Host.RunUntil(() => LastMarch().StartsWith("SpyMarch"), 120), "no scouts sent");
		Assert.Equal("SpyMarch 103,101 Spy=5", LastMarch());
		CityMoved(99, 101, GameServer.CAPITAL_X, GameServer.CAPITAL_Y);
		FinishTheMarch();
		ReportView report = OpenReport("Mountain").ReportView;
		Assert.True(Host.RunUntil(() => report.reportSpy != null && report.reportSpy.gameObject.activeInHierarchy, 300), "no spy report");
		Assert.Equal("Mountain (common.level-abbreviation 5)", report.reportSpy.lblTargetName.text);
		Assert.Equal("[103,101]", report.reportSpy.lblTargetCoord.text);
		Assert.Equal("5", report.reportSpy.SpyHead.lblFought.text);
		Assert.InRange(DateTime.ParseExact(report.Head.lblTime.text, "MMM d, HH:mm", null), DateTime.UtcNow.AddMinutes(-10), DateTime.UtcNow);
		// The target's coordinates take the map there.
		Press(report.reportSpy.btnTargetCoord);
		Assert.True(Host.RunUntil(() => !IsOpen("messageDialog") && Chrome.mapheader.inputX.text == "103" && Chrome.mapheader.inputY.text == "101", 300), "the map is not at the target");
		Chrome.SendMessage("OpenShopItem");
		Assert.True(Host.RunUntil(() => IsOpen("shopDialog"), 120), "no shop");
		ShopDialog shop = Shown<ShopDialog>();
		Press(shop.Navigation.GetButtonAt(3));
		Press(shop.tableView.VisibleItems.OfType<ShopListItemEx>().First(r => ((ShopItemVO)r.Data).name == GameServer.WARP_DEVICE).buyButton);
		Assert.True(Host.RunUntil(() => PlayerProxy.Instance.PlayerVO.GetItemQuantity(GameServer.WARP_DEVICE) == 1, 120), "no device bought");
		PressClose("shopDialog");
		Press(WarpDialog(101, 99).UseItemButton.transform);
		CityMoved(101, 99, 99, 101);
		Assert.Equal(0, PlayerProxy.Instance.PlayerVO.GetItemQuantity(GameServer.WARP_DEVICE));
		Press(WarpDialog(102, 98).BuyAndUseButton.transform);
		// The payment list opens (with the blue light's offer and, on its first list, the beginner
		// protection's), nothing asked of the server; each closes, the warp's dialog last.
		Assert.True(Host.RunUntil(() => IsOpen("blueLightDialog") && IsOpen("beginner_protection_dialog"), 300), "no payment list");
		Assert.Single(requests, r => r.StartsWith("POST api/player_items/buy_and_use.json"));
		foreach (string dialog in new[] { "blueLightDialog", "paymentDialog", "beginner_protection_dialog", "singleItemUsage" })
		{
			PressClose(dialog);
			Assert.True(Host.RunUntil(() => !IsOpen(dialog), 120), dialog + " stays: " + string.Join(",", Dialogs.OpenedDialogIdentifiers));
		}

		march = MarchFrom(101, 102, pop => pop.btnSpy);
		Assert.Equal("selectGeneralList", march.CurrentPageID);
		// A general's picture shows him.
		Press(march.selectGeneralList.GetComponentInChildren<SelectGeneralListItem>().image);
		Assert.True(Host.RunUntil(() => IsOpen("GNEERAL_DETAIL"), 120), "no general shown");
		PressClose("GNEERAL_DETAIL");
		Assert.True(Host.RunUntil(() => !IsOpen("GNEERAL_DETAIL"), 120), "the general stays");
		ChooseTroops(march, "Conscript", 20);
		Press(march.marchButton);
		Press(march.marchButton);
		Assert.True(Host.RunUntil(() => LastMarch().StartsWith("AttackMarch 101,102"), 120), "no reinforcement sent");
		Assert.Equal(80, CityProxy.GetInstance().City.units["Conscript"]);
		// Spies go again, with no general.
		march = MarchFrom(103, 101, pop => pop.btnSpy);
		ChooseTroops(march, "Spy", 5);
		Press(march.marchButton);
		Assert.True(Host.RunUntil(() => LastMarch() == "SpyMarch 103,101 Spy=5" && !IsOpen("marchDialog"), 120), "no scouts sent again");
		// The muster point lists it: its general shows him; its march button opens a march, whose
		// bookmark button opens the bookmarks.
		Chrome.SwitchToCity();
		Assert.True(Host.RunUntil(() => PlayerHost.CityViewUp() && MainContainer.Instance.MouseEnabled && !Dialogs.HasOpenedDialog, 300), "no city");
		TapSlot(CityProxy.GetInstance().City.GetBuildingByType("MusterPoint").slot);
		Assert.True(Host.RunUntil(() => IsOpen("musterPointDialog"), 120), "no muster point");
		MusterPointDialog muster = Shown<MusterPointDialog>();
		Press(muster.tabPanel.Navigation.GetButtonAt(1));
		DeploymentListItem row = null;
		Assert.True(Host.RunUntil(() => (row = muster.GetComponentsInChildren<DeploymentListItem>().FirstOrDefault(r => r.march?.x == 101)) != null, 120), "not listed");
		Press(row.icoGroup);
		Assert.True(Host.RunUntil(() => IsOpen("GNEERAL_DETAIL"), 120), "no general shown");
		PressClose("GNEERAL_DETAIL");
		// Its details' general shows him too; their back returns to the list.
		Press(row.bgButton);
		Press(muster.deploymentSwapPanel.deploymentDetail.generalItem.icoGroup);
		Assert.True(Host.RunUntil(() => IsOpen("GNEERAL_DETAIL"), 120), "no general shown in the details");
		PressClose("GNEERAL_DETAIL");
		DeploymentGeneralItem general = muster.deploymentSwapPanel.deploymentDetail.generalItem;
		Assert.StartsWith(" common.level-abbreviation", general.level.text);
		Press(muster.deploymentSwapPanel.deploymentDetail.backButton);
		// The spies' details show no general, nor the previous one's level.
		Press(muster.GetComponentsInChildren<DeploymentListItem>().First(r => r.march?.x == 103 && r.march.generalVO == null).bgButton);
		Assert.Equal(new[] { "empty_general", "" }, new[] { general.image.spriteName, general.level.text });
		Press(muster.deploymentSwapPanel.deploymentDetail.backButton);
		Press(muster.deploymentSwapPanel.marchTroopsButton);
		Assert.True(Host.RunUntil(() => IsOpen("marchDialog"), 120), "no march");
		Press(Shown<MarchSwapPanel>().selectMarchType.bookMarkButton);
		Assert.True(Host.RunUntil(() => IsOpen("bookmark") && !IsOpen("marchDialog"), 120), "no bookmarks");
		Assert.Empty(Host.Exceptions);
	}

	// The campaign dialog's spy button sends spies to the player's stage: their report, from
	// the mail, holds the stage's troops, and the player's stage stays.
	[Fact]
	public void SpiesScoutTheCampaignsStage()
	{
		PlayerTests.OpenCampaignMap();
		Press(PlayerTests.StageTile(1).building);
		Assert.True(Host.RunUntil(() => IsOpen("campaign"), 120), "no campaign dialog");
		Press(Shown<CampaignDialog>().transform.Find("SpyButton"));
		Assert.True(Host.RunUntil(() => IsOpen("marchDialog") && !IsOpen("campaign"), 120), "no march dialog");
		MarchSwapPanel march = Shown<MarchSwapPanel>();
		ChooseTroops(march, "Spy", 5);
		Press(march.marchButton);
		Assert.True(Host.RunUntil(() => LastMarch() == "SpyCampaignMarch 0,0 Spy=5", 120), "no spies sent");
		long arrives = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + GameServer.CAMPAIGN_MARCH_SECONDS;
		PressClose("quests");
		RunUntil(() => DateTimeOffset.UtcNow.ToUnixTimeSeconds() > arrives);
		ReportView report = OpenReport("stage 1").ReportView;
		Assert.True(Host.RunUntil(() => report.reportSpy != null && report.reportSpy.gameObject.activeInHierarchy, 300), "no spy report");
		Assert.Equal(new[] { "troops.conscript.name 40" }, report.reportSpy.detectedTable.GetComponentsInChildren<UILabel>().Where(l => l.name == "count")
			.Select(l => l.transform.parent.Find("name").GetComponent<UILabel>().text + " " + l.text));
		Assert.Equal(1, server.CampaignStage());
		Assert.Empty(Host.Exceptions);
	}

	// The muster point's march troops, an attack on a typed place: Next leads on to the troop
	// page, and the troops march there.
	[Fact]
	public void TheMusterPointAttacksATypedPlace()
	{
		TapSlot(CityProxy.GetInstance().City.GetBuildingByType("MusterPoint").slot);
		Assert.True(Host.RunUntil(() => IsOpen("musterPointDialog"), 120), "no muster point");
		MusterPointDialog muster = Shown<MusterPointDialog>();
		Press(muster.tabPanel.Navigation.GetButtonAt(1));
		Press(muster.deploymentSwapPanel.marchTroopsButton);
		Assert.True(Host.RunUntil(() => IsOpen("marchDialog"), 120), "no march");
		MarchSwapPanel march = Shown<MarchSwapPanel>();
		Press(march.selectMarchType.attackRadio);
		march.selectMarchType.xInput.text = "97";
		march.selectMarchType.yInput.text = "103";
		ChooseTroops(march, "Conscript", 30);
		Press(march.marchButton);
		Press(march.marchButton);
		if (IsOpen(ConfirmationMediator.DIALOG_ID)) Press(Shown<LoadingSceneConfirmationDialog>().confirmButton);
		Assert.True(Host.RunUntil(() => CityProxy.GetInstance().City.marches.Any(m => m.x == 97 && m.y == 103), 120), "no march to 97,103");
		Assert.Equal("AttackMarch 97,103 Conscript=30", LastMarch());
		Assert.Empty(Host.Exceptions);
	}

	// The chrome's world boss button shows the event's ranks; the first buff is free; the
	// player enters, attacks with his troops, finishes the march at once (its confirmation
	// answered) and the last hit's result shows his damage and rank.
	[Fact]
	public void TheWorldBossIsAttackedWithAFreeBuffAndItsResultShows()
	{
		Chrome.SendMessage("ClickWorldBoss");
		Assert.True(Host.RunUntil(() => IsOpen("WorldBossInfoDialog"), 120), "no world boss info");
		WorldBossInfoPanel info = Shown<WorldBossInfoPanel>();
		Assert.Equal("Champion", info.rankItems[0].lblPlayerName.text);
		Press(info.btnBuyBuff);
		Assert.True(Host.RunUntil(() => info.lblFinalBuff.text == "5%", 120), "no buff");
		Assert.Equal(100, PlayerProxy.Instance.PlayerVO.rubies);
		// A chest shows the four rewards, the instruction its help.
		Press(info.chest2);
		Assert.True(Host.RunUntil(() => IsOpen("WorldBossRewardDialog"), 120), "no rewards");
		Assert.Equal(4, Shown<WorldBossRewardPanel>().GetComponentsInChildren<WorldBossRewardDetail>().Length);
		PressClose("WorldBossRewardDialog");
		Press(info.transform.Find("InstructionButton"));
		PlayerTests.AssertHelpShownAndClosed("worldboss.introduce");
		Press(info.imageBtnEnter);
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<WorldBossMainDialog>().Length > 0 && !MainContainer.Instance.sceneSwitch.gameObject.activeSelf, 300), "not in the world boss");
		// An attack that leaves the boss alive (finished at once, for rubies): the chrome's mail
		// downloads its report, which pops up in the boss scene; the attack's general shows, his
		// part folds by its button, and OK closes the pop-up.
		Attack("Conscript", 10);
		Finish();
		Assert.True(Host.RunUntil(() => Chrome.jobView.worldBossMarchTabs.Count == 0, 300), "the march stays");
		Assert.True(Chrome.footer.gameObject.activeInHierarchy, "no chrome");
		Chrome.SendMessage("OpenMessageListDialog");
		Assert.True(Host.RunUntil(() => IsOpen("WorldBossReportPopu"), 300), "no report pop-up");
		WorldBossReportArmy army = Shown<WorldBossBattleReportPanel>().army;
		Assert.True(army.generalDetail.gameObject.activeSelf, "no general");
		Press(army.btnGeneralFold);
		Assert.True(Host.RunUntil(() => army.generalDetail.fold, 120), "the general doesn't fold");
		Press(army.btnOk.transform);
		Assert.True(Host.RunUntil(() => !IsOpen("WorldBossReportPopu"), 120), "the pop-up stays");
		PressClose("messageDialog");
		// The header's city button leaves the boss scene; the player enters it again.
		Press(Shown<WorldBossHeader>().btnCity.transform);
		Assert.True(Host.RunUntil(PlayerHost.CityViewUp, 300), "not back in the city");
		Chrome.SendMessage("ClickWorldBoss");
		Assert.True(Host.RunUntil(() => IsOpen("WorldBossInfoDialog"), 120), "no world boss info");
		Press(Shown<WorldBossInfoPanel>().imageBtnEnter);
		Assert.True(Host.RunUntil(() => SceneSwitch.IsInWorldBoss() && !MainContainer.Instance.sceneSwitch.gameObject.activeSelf, 300), "not in the world boss again");

		// Its board (one, made by its tab) folds up by its arrow and unfolds, and has the chests too.
		WorldBossMainSwapPanel tabs = Shown<WorldBossMainDialog>().mainSwapPanel;
		Press(tabs.arrow);
		Assert.True(Host.RunUntil(() => tabs.swapPanel.transform.parent.localPosition.y == 312 && tabs.bg.transform.localScale.y == 100, 120), "not folded");
		Press(tabs.arrow);
		Assert.True(Host.RunUntil(() => tabs.swapPanel.transform.parent.localPosition.y == 0 && tabs.bg.transform.localScale.y == 412, 120), "not unfolded");
		Press(UnityEngine.Object.FindObjectsOfType<WorldBossMainBoardsPanel>().Single().chest3);
		Assert.True(Host.RunUntil(() => IsOpen("WorldBossRewardDialog"), 120), "no rewards");
		PressClose("WorldBossRewardDialog");
		// Its cool-down over, the attack that kills it.
		Assert.True(Host.RunUntil(() => !Shown<WorldBossMainDialog>().lblCoolDown.gameObject.activeSelf && WorldBossProxy.Instance.bAbleAttack, 900), "no end to the cool-down");
		long altar = server.City.AltarTroops["Conscript"];
		Attack("Porter", 10, "Conscript", 90);
		// The speed-up's game: eight taps on its clock, a third of a second apart, speed the march up.
		job.Job boss = WorldBossProxy.Instance.rustJobs.Single();
		long runAt = boss.run_at;
		Press(Shown<WorldBossMainDialog>().btnSpeedUp.transform);
		WorldBossWasteTimeGamePanel game = Shown<WorldBossWasteTimeGamePanel>();
		for (int i = 0; i < 8; i++) { System.Threading.Thread.Sleep(350); Press(game.mainPanel.transform); }
		Assert.True(Host.RunUntil(() => boss.run_at == runAt - 5, 120), "no speed-up");
		Finish();
		Assert.True(Host.RunUntil(() => IsOpen("WordBossResultDialog"), 300), "no result");
		WorldBossResultPanel result = Shown<WorldBossResultPanel>();
		Assert.Equal("2", result.lblRank.text);
		Assert.Equal("1K", result.lbltotalDamage.text);
		Assert.Equal(60, PlayerProxy.Instance.PlayerVO.rubies);
		Press(result.transform.Find("okButton"));
		Assert.True(Host.RunUntil(() => !SceneSwitch.IsInWorldBoss() && IsOpen("WorldBossInfoDialog"), 600), "not back in the city");
		// The info tells of the next event after a win.
		Assert.Equal("worldboss.next_event_win", Shown<WorldBossInfoPanel>().lblTimeTag.text);
		// The attack's report, opened from the mail: its army's troops (a tenth fallen) and their
		// recovery, which the city's altar offers (the row without its button): half the fallen
		// wait there.
		PressClose("WorldBossInfoDialog");
		ReportView report = OpenReport(GameServer.WORLD_BOSS_NAME).ReportView;
		Assert.True(Host.RunUntil(() => report.worldBossArmy != null && report.worldBossArmy.gameObject.activeInHierarchy, 300), "no world boss report");
		army = report.worldBossArmy;
		Assert.Equal(new[] { "9", "81" }, army.GetComponentsInChildren<UILabel>().Where(l => l.name == "survived").Select(l => l.text).OrderBy(t => t.Length));
		Assert.True(army.recoverTemplate.activeSelf && !army.recoverTemplate.transform.Find("BtnRecover").gameObject.activeSelf, "no recovery at the altar");
		Assert.Equal(altar + 4, server.City.AltarTroops["Conscript"]);
		PressClose("messageDialog");
		Assert.Empty(Host.Exceptions);
	}

	// The boss scene's attack button sends a march of these troops.
	static void Attack(params object[] typesAndCounts)
	{
		Press(Shown<WorldBossMainDialog>().btnAttack.transform);
		Assert.True(Host.RunUntil(() => IsOpen("worldbossMarchDialog"), 120), "no march dialog");
		MarchSwapPanel march = Shown<MarchSwapPanel>();
		ChooseTroops(march, typesAndCounts);
		Press(march.marchButton);
		Assert.True(Host.RunUntil(() => Chrome.jobView.worldBossMarchTabs.Count == 1, 120), "no march on the job bar");
	}

	// The boss march's job bar speed-up finishes it at once (confirmed).
	static void Finish()
	{
		Chrome.jobView.worldBossMarchTabs.First().Value.transform.FindChild("SpeedupButton").SendMessage("OnClick");
		Host.Run(2);
		Press(Shown<LoadingSceneConfirmationDialog>().confirmButton);
	}

	// The chrome's field boss panel goes to the map; the boss's tile there shows the attacks
	// left, and the player's attack on it takes one (the server tells his socket).
	[Fact]
	public void TheFieldBossIsFoundOnTheMapAndAttacked()
	{
		Chrome.SendMessage("OnFieldClicked");
		Assert.True(Host.RunUntil(() => IsOpen("fieldBossPanel"), 120), "no field boss panel");
		Host.Run(31);
		Press(Shown<FieldBossPanel>().UIButtonGO.transform);
		Assert.True(Host.RunUntil(() => !IsOpen("fieldBossPanel") && Tile(GameServer.CAPITAL_X, GameServer.CAPITAL_Y) != null, 300), "no map");
		Search(GameServer.FIELD_BOSS_X, GameServer.FIELD_BOSS_Y);
		MapPop pop = TapTile(GameServer.FIELD_BOSS_X, GameServer.FIELD_BOSS_Y);
		Assert.True(Host.RunUntil(() => pop.AttTimesLbl.text == "3", 120), "no attacks shown");
		// Its drops: the chest's icon shows the chest's contents.
		Press(pop.dropGrid.GetComponentsInChildren<DropItempanel>().First(d => d.itemspr.spriteName == ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(GameServer.CHEST_ITEM).icon));
		Assert.True(Host.RunUntil(() => IsOpen("shopItemDetails"), 120), "no chest contents");
		PressClose("shopItemDetails");

		Press(pop.btnAttack);
		Assert.True(Host.RunUntil(() => IsOpen("marchDialog"), 120), "no march dialog");
		MarchSwapPanel march = Shown<MarchSwapPanel>();
		// The first saved troop's row: a new troop of 50 Conscripts is saved (no dragon ticked:
		// the level-1 dragon can't march); selected, it marches.
		SelectCustomTroopsListItem saved = march.selectCustomTroopsList.GetComponentInChildren<SelectCustomTroopsListItem>();
		Press(saved.btnNew.transform);
		ChooseTroops(march, "Conscript", 50);
		Press(march.marchButton);
		Assert.True(Host.RunUntil(() => march.CurrentPageID == "selectCustomTroopsList" && saved.btnSelect.activeSelf, 120), "no troop saved");
		Press(saved.btnSelect.transform);
		Assert.Equal("selectBoostList", march.CurrentPageID);
		Press(march.marchButton);
		Assert.True(Host.RunUntil(() => LastMarch().StartsWith("AttackWildBossMarch"), 120), "no attack on the boss");
		Assert.Equal("AttackWildBossMarch 105,105 Conscript=50", LastMarch());
		Assert.True(Host.RunUntil(() => !IsOpen("marchDialog"), 120), "the march dialog stayed");
		pop = TapTile(GameServer.FIELD_BOSS_X, GameServer.FIELD_BOSS_Y);
		Assert.True(Host.RunUntil(() => pop.AttTimesLbl.text == "2", 120), "the attack was not counted");
		Assert.Contains("GET api/wild_bosses/boss 200", requests);

		// A saved troop led by a paid draw's general (an assistant slot open) with all 20
		// Spies, 5 of whom then go scouting, is refused for its Spies, not offered to march past
		// the open slot.
		PressClose("mapPopDialog");
		Chrome.SwitchToCity();
		Assert.True(Host.RunUntil(PlayerHost.CityViewUp, 300), "no city");
		TapSlot(CityProxy.GetInstance().City.GetBuildingByType("OfficerQuarter").slot);
		Assert.True(Host.RunUntil(() => IsOpen("generalDlg") && Shown<GeneralDialog>().recruitGeneralPage.free_item != null, 300), "no recruit page");
		GeneralDialog generalDialog = Shown<GeneralDialog>();
		Press(UnityEngine.Object.FindObjectsOfType<GachaListItem>().First(i => i.vo != null && i.vo.id == GameServer.GACHA_TIME_1).buyButton);
		Assert.True(Host.RunUntil(() => generalDialog.CurrentPageID == GeneralDialog.RECRUIT_GENERAL_RESULT_ID && generalDialog.recruitGeneralResultPage.BackButton.activeInHierarchy, 300), "no general drawn");
		Press(generalDialog.recruitGeneralResultPage.BackButton.transform);
		PressClose("generalDlg");
		Chrome.SwitchToMap();
		Search(103, 101);
		march = MarchFrom(103, 101, p => p.btnAttack);
		SelectCustomTroopsListItem second = march.selectCustomTroopsList.GetComponentsInChildren<SelectCustomTroopsListItem>().First(r => r.TroopIdx == 1);
		Press(second.btnNew.transform);
		Assert.Equal(3, march.selectGeneralList.General.quality);
		Press(march.nextButton);
		Assert.Equal(PrivetorUtilities.DI18n.T("assistantgeneral.empty.tips"), ShownConfirmation().description.text);
		Press(ShownConfirmation().confirmButton);
		ChooseTroops(march, "Spy", 20);
		Press(march.marchButton);
		Assert.True(Host.RunUntil(() => march.CurrentPageID == "selectCustomTroopsList" && second.btnSelect.activeSelf, 120), "no troop saved");
		PressClose("marchDialog");
		Assert.True(Host.RunUntil(() => !IsOpen("marchDialog"), 120), "the march dialog stayed");
		march = MarchFrom(103, 101, p => p.btnSpy);
		ChooseTroops(march, "Spy", 5);
		Press(march.marchButton);
		Assert.True(Host.RunUntil(() => LastMarch() == "SpyMarch 103,101 Spy=5" && !IsOpen("marchDialog"), 120), "no scouts sent");
		march = MarchFrom(103, 101, p => p.btnAttack);
		Press(march.selectCustomTroopsList.GetComponentsInChildren<SelectCustomTroopsListItem>().First(r => r.TroopIdx == 1).btnSelect.transform);
		Assert.True(Host.RunUntil(() => ShownConfirmation() != null, 120), "no warning");
		Assert.Equal(PrivetorUtilities.DI18n.T("dialogs.notmeettheconditions.popupnotic", new Dictionary<string, object> { { "notice", PrivetorUtilities.DI18n.T("troops.Spy.name") } }),
			ShownConfirmation().description.text);
		Assert.Empty(Host.Exceptions);
	}

	// The player founds an alliance from the chrome's alliance button (the AvA event is the
	// alliances'); with a member, he takes the first player asking to join into it.
	static void FoundAlliance(bool member = false)
	{
		Chrome.SendMessage("OpenAlliance");
		Assert.True(Host.RunUntil(() => IsOpen("noAlliancePanel"), 120), "no alliance panel");
		Press(Shown<NoAlliancePanel>().btnCreateAlliance);
		Assert.True(Host.RunUntil(() => IsOpen("createAlliancePanel"), 120), "no alliance form");
		CreateAlliancePanel form = Shown<CreateAlliancePanel>();
		form.txtName.text = "Allies";
		Press(form.btnCreateAlliance);
		Assert.True(Host.RunUntil(() => PlayerProxy.Instance.PlayerVO.alliance != null && Dialogs.OpenedDialogIdentifiers.Count == 0, 300), "no alliance founded");
		Chrome.SendMessage("OpenAlliance");
		Assert.True(Host.RunUntil(() => IsOpen("allianceDialog") && AvAProxy.Instance.HasAvAActivity, 300), "no AvA event");
		AllianceInfoSwapPanel info = Shown<AllianceDialog>().infoSwapPanel;
		if (member)
		{
			Press(info.infoContent.itemsList.Select(o => o.GetComponent<AllianceInfoListItem>()).First(i => i.id == AllianceInfoListItemType.REQUEST).btnBg);
			Assert.True(Host.RunUntil(() => info.pendingRequest.tableView.DataCount == 2, 120), "no applicants");
			Press((AlliancePendingRequestListItem)info.pendingRequest.tableView.CellForRowAtIndexPath(0));
			Press(info.requestMemberInfo.approveButton);
			Assert.True(Host.RunUntil(() => info.pendingRequest.tableView.DataCount == 1, 120), "not approved");
		}
		PressClose("allianceDialog");
		Host.Run(10);
	}

	// The player founds an alliance (with a member), signs it up from the chrome's AvA entry and,
	// once the battle begins, enters its map from there.
	static void EnterAvA(bool member = false)
	{
		FoundAlliance(member);
		AvAProxy ava = AvAProxy.Instance;
		Chrome.ClickAvAEntry();
		Assert.True(Host.RunUntil(() => IsOpen("AvA_Leaderboard"), 120), "no AvA leaderboard");
		AvALeaderboardDialog board = Shown<AvALeaderboardDialog>();
		Host.Run(30);
		Press(GoButton(board));
		Assert.True(Host.RunUntil(() => ava.BattleDelegate.AlreadySignUp, 120), "not signed up");
		Assert.True(Host.RunUntil(() => ava.CanGotoAvAMap() && GoButton(board).isEnabled, 1500), "no battle");
		Press(GoButton(board));
		// The map's tiles come before the AvA alliances; meanwhile the scores are those of the
		// tiles' players' alliances.
		Assert.True(Host.RunUntil(() => ava.BattleDelegate.TilesTiles != null, 300), "no AvA tiles");
		Assert.Null(ava.PeerGroupAlliances);
		Assert.NotEmpty(ava.CurrentScores);
		Assert.True(Host.RunUntil(() => MainContainer.Instance.sceneSwitch.CurrentViewType == SceneSwitch.ViewType.AVA && Tile(5, 5) != null, 300), "not on the AvA map");
	}

	static UIImageButton GoButton(AvALeaderboardDialog board)
	{
		return board.LABEL_GO2AVA.transform.parent.GetComponent<UIImageButton>();
	}

	// With an alliance, the chrome's AvA entry signs the player up; when the battle begins he
	// enters its map, gives troops of three types of his city to the AvA (back on the troops' list
	// for each), scouts a tile with his spies, sends troops against it from its popup (the march's
	// line drawn) and, once they hold it, recalls them from the job bar; his second troops take it
	// again and he abandons it from its popup. The tile was the rival alliance's: the battle's and
	// the spies' reports are opened from his AvA mailbox (their links go to the map), the battle's
	// from the AvA alliance's reports. The troops' page trains troops in the city. A
	// plain tile's warp warns while a march is out; the warp device, held or bought, moves his camp.
	[Fact]
	public void AvASignUpTroopsAMarchAndItsRecall()
	{
		EnterAvA();
		AvAProxy ava = AvAProxy.Instance;

		Chrome.OpenAvATroopsDialog();
		Assert.True(Host.RunUntil(() => IsOpen("AvA_troops"), 120), "no AvA troops");
		AvATroopSwapPanel troops = Shown<AvATroopDialog>().troopSwapPanel;
		foreach (KeyValuePair<string, int> given in new Dictionary<string, int> { { "Conscript", 60 }, { "Porter", 5 }, { "Spy", 5 } })
		{
			AvATroopDetail shown = AvATroopPage(troops, given.Key);
			// The Spies' page (no evolution) shows their plain stats alone, the others' their
			// evolved ones.
			Assert.True(Host.RunUntil(() => shown.troopProperties.activeInHierarchy == (given.Key != "Spy"), 120), given.Key + "'s stats");
			Press(shown.assignButton);
			Assert.True(Host.RunUntil(() => IsOpen("AvA_troop_assignment"), 120), "no assignment");
			AvATroopReinforce assignment = Shown<AvATroopReinforce>();
			assignment.inputTroopNum.text = given.Value.ToString();
			Press(assignment.assignLabel.transform.parent);
			Assert.True(Host.RunUntil(() => !IsOpen("AvA_troop_assignment"), 120), "not assigned");
			Assert.Equal(given.Value, CityProxy.GetInstance().City.freeze_units[given.Key]);
			Press(troops.troopDetail.GoBackButton.transform);
			Host.Run(10);
		}
		// The page trains in the city: none asked is warned of; ten Conscripts train, two
		// Porters at once. The Minotaur's page (Metallurgy not researched) hides the count, the
		// Conscripts' after it shows it.
		AvATroopPage(troops, "Minotaur");
		Press(troops.troopDetail.GoBackButton.transform);
		Host.Run(10);
		AvATroopDetail page = AvATroopPage(troops, "Conscript");
		Assert.True(page.slider.gameObject.activeInHierarchy && page.inputText.gameObject.activeInHierarchy, "no count to choose");
		page.inputText.text = "0";
		Press(page.trainButton);
		Press(Shown<LoadingSceneConfirmationDialog>().confirmButton);
		Assert.True(Host.RunUntil(() => !IsOpen(ConfirmationMediator.DIALOG_ID), 120), "the warning stays");
		page.inputText.text = "10";
		Press(page.trainButton);
		Assert.True(Host.RunUntil(() => CityProxy.GetInstance().City.GetJobs(CityProxy.WHERE_TRAIN_UNITS).Count == 1, 120), "no training");
		lock (server.City.Lock) Assert.Equal(new object[] { "Conscript", 10 }, server.City.Jobs.Where(j => (string)j["queue"] == "units").SelectMany(j => new[] { j["unit_type"], j["quantity"] }));
		Press(troops.troopDetail.GoBackButton.transform);
		Host.Run(10);
		long porters = server.City.Units["Porter"];
		page = AvATroopPage(troops, "Porter");
		page.inputText.text = "2";
		Press(page.instantTroopButton);
		Assert.True(Host.RunUntil(() => server.City.Units["Porter"] == porters + 2 && CityProxy.GetInstance().City.GetTroopNum("Porter") == porters + 2, 300), "no Porters trained at once");
		PressClose("AvA_troops");

		// His spies scout the rival's tile and come back.
		AvAMarchTo("Spy", 5, true);
		Assert.True(Host.RunUntil(() => ava.BattleDelegate.AvAMarches.Count == 0, 900), "the spies are not home");
		Assert.Equal("Conscript=60 Porter=5 Spy=5", AvAMarchTo("Conscript", 40));
		Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<MarchLine>().Length == 1, 120), "no march line");
		// With a march out, a plain tile's warp warns and the camp stays.
		Press(TapTile(3, 7, "AvA_Tile").btnAttack);
		Assert.Equal(PrivetorUtilities.DI18n.T("activerecord.errors.models.city.attributes.base.currently-marching"), ShownConfirmation().description.text);
		Press(ShownConfirmation().confirmButton);
		PressClose("AvA_Tile");
		Assert.False(IsOpen("singleItemUsage") || Tile(3, 5).txtTileType != "Camp");
		Assert.True(Host.RunUntil(() => Chrome.jobView.encampedAvAMarchTabs.Count == 1, 900), "the march holds no tile");
		Chrome.jobView.encampedAvAMarchTabs.First().Value.transform.FindChild("SpeedupButton").SendMessage("OnClick");
		Assert.True(Host.RunUntil(() => ava.BattleDelegate.AvAMarches[0].status == 3, 120), "not recalled");
		// The recalled march's 40 Conscripts are taken from the 60 given once, not again.
		Assert.Equal(20, ava.BattleDelegate.TroopPool["Conscript"]);
		Assert.Contains(requests, r => r.EndsWith(" api/ava/march/recall 200"));
		// Once his general is home, Porters take the tile again; it is the player's, and its
		// popup abandons it (confirmed).
		Assert.True(Host.RunUntil(() => ava.BattleDelegate.AvAMarches.Count == 0, 900), "not home");
		// The warp device, bought in the AvA shop and held, moves the camp to 3, 7; another,
		// bought and used, to 2, 7, as the stand-in's player list (read again by the overview) says.
		int rubies = server.City.Rubies;
		AvAShopDialog shop = OpenFromChrome<AvAShopDialog>("OpenAvAShop", "AvA_shop");
		Press(shop.Navigation.GetButtonAt(2));
		Press(((ShopListItemEx)shop.tableView.CellForRowAtIndexPath(1)).buyButton);
		Assert.True(Host.RunUntil(() => PlayerProxy.Instance.PlayerVO.GetItemQuantity(GameServer.AVA_WARP) == 1, 120), "no warp device bought");
		PressClose("AvA_shop");
		foreach ((int x, bool held) in new[] { (3, true), (2, false) })
		{
			Press(TapTile(x, 7, "AvA_Tile").btnAttack);
			SingleItemUsage warp = Shown<SingleItemUsage>();
			Press((held ? warp.UseItemButton : warp.BuyAndUseButton).transform);
			Assert.True(Host.RunUntil(() => !IsOpen("singleItemUsage") && Tile(x, 7).txtTileType == "Camp" && Tile(3, held ? 5 : 7).txtTileType == "Plain", 120), "the camp is not moved to " + x + ", 7");
		}
		int read = requests.Count(r => r.EndsWith("api/ava/maps/player_and_wilds 200"));
		AvAOverviewDialog overview = OpenFromChrome<AvAOverviewDialog>("OpenAvAOverview", "AvA_Overview");
		Press(overview.Navigation.GetButtonAt(1));
		Assert.True(Host.RunUntil(() => requests.Count(r => r.EndsWith("api/ava/maps/player_and_wilds 200")) > read && overview.tableView2.DataCount > 1, 120), "the players are not read");
		Assert.Equal(new[] { "Player", null, null }, new[] { (2, 7), (3, 7), (3, 5) }.Select(t => ava.BattleDelegate.TilesTiles.GetCamp(t.Item1, t.Item2)?.name));
		Assert.Equal(rubies - 2 * GameServer.AVA_WARP_PRICE, server.City.Rubies);
		Assert.Contains("POST api/player_items/buy_and_use.json 200", requests);
		PressClose("AvA_Overview");
		// The Porters go from the new camp.
		AvAMarchTo("Porter", 5);
		Assert.Equal(2, ava.BattleDelegate.AvAMarches[0].from_x);
		Assert.True(Host.RunUntil(() => Chrome.jobView.encampedAvAMarchTabs.Count == 1 && ava.BattleDelegate.TilesTiles.GetWild(5, 5)?.ava_player_id == ava.BattleDelegate.PlayerPlayer.id, 900), "the Porters hold no tile");
		Press(TapTile(5, 5, "AvA_Tile").btnCurse);
		Press(Shown<LoadingSceneConfirmationDialog>().confirmButton);
		Assert.True(Host.RunUntil(() => ava.BattleDelegate.AvAMarches[0].status == 3 && ava.BattleDelegate.TilesTiles.GetWild(5, 5) == null, 120), "not abandoned");
		Assert.Contains(requests, r => r.EndsWith(" api/ava/maps/abandon_wild 200"));

		// The player's AvA mailbox holds the battle's and the spies' reports; the battle's title's
		// enemy and own troops and the spies' target and head go to the map (the mailbox opened
		// again for each).
		foreach ((string type, Func<AvAReportView, Component> link) in new (string, Func<AvAReportView, Component>)[] { ("Attack", v => v.Title.enemyInfo.link),
			("Attack", v => v.Title.myInfo.link), ("Spy", v => v.reportSpy.btnTargetCoord), ("Spy", v => v.Head.btnLink) })
		{
			AvAMailBoxDialog box = OpenFromChrome<AvAMailBoxDialog>("OpenAvAMailBox", "AvAMailDialog");
			AvAReportView view = box.swapPanel.reportView;
			Press(box.swapPanel.mailListDialog.Navigation.GetButtonAt(1));
			Assert.True(Host.RunUntil(() => MailRows(box).Length == 2, 120), "no reports in the mailbox");
			Press(MailRows(box).First(r => r.mailVo.report_type == "Ava::Report::" + type).bgButton);
			Assert.True(Host.RunUntil(() => type == "Spy" ? view.reportSpy != null && view.reportSpy.gameObject.activeInHierarchy : view.attackerArmy != null, 120), "the mailbox's report is not shown");
			Assert.StartsWith("Raider", type == "Spy" ? view.reportSpy.lblTargetName.text : view.defenderArmy.lblPlayerName.text);
			// No blank spy part beside the battle, no blank armies beside the spies.
			Assert.Equal(type == "Spy" ? new[] { 0, 1 } : new[] { 2, 0 }, new[] { view.GetComponentsInChildren<AvAReportArmy>().Length, view.GetComponentsInChildren<AvAReportSpy>().Length });
			Press(link(view));
			Assert.True(Host.RunUntil(() => !IsOpen("AvAMailDialog"), 120), "the mailbox stays open");
		}

		AvAAllianceDialog alliance = OpenFromChrome<AvAAllianceDialog>("OpenAvAAlliance", "AvA_AllianceDialog");
		Press(alliance.tabPanel.Navigation.GetButtonAt(2));
		TableView reports = alliance.reportswapPanel.allianceReportsTab.tableView;
		Assert.True(Host.RunUntil(() => reports.DataCount == 2, 120), "no reports");
		// The incoming box lists the rival's attack on the alliance, outgoing its own, whose
		// report shows the player's side and the rival's and no blank spy part.
		foreach ((UICheckbox box, string from) in new[] { (alliance.reportswapPanel.allianceReportsTab.cbxIncoming, "Raider"), (alliance.reportswapPanel.allianceReportsTab.cbxOutGoing, "Player") })
		{
			Press(box);
			Assert.True(Host.RunUntil(() => reports.DataCount == 1 && ((AvAAllianceReportItem)reports.CellForRowAtIndexPath(0)).lblFrom.text.EndsWith(from), 120), from + " is not listed alone");
		}
		Press((Component)reports.CellForRowAtIndexPath(0));
		Assert.True(Host.RunUntil(() => IsOpen("AVA_BattlereportDialog"), 120), "no battle report");
		AvAReportView report = Shown<AvAReportDialog>().reportView;
		Assert.StartsWith("Player (", report.attackerArmy.lblPlayerName.text);
		Assert.StartsWith("Raider (", report.defenderArmy.lblPlayerName.text);
		Assert.Empty(report.GetComponentsInChildren<AvAReportSpy>());
		Assert.Equal("report_win_icon", report.attackerArmy.icoResult.spriteName);
		Assert.Contains("GET api/ava/alliances/report 200", requests);
		// The attacker's coordinates go to his place on the map.
		Press(report.attackerArmy.btnAttackerCoord);
		Assert.True(Host.RunUntil(() => Dialogs.OpenedDialogIdentifiers.Count == 0, 120), "the report stays");
		Assert.Empty(Host.Exceptions);
	}

	// The AvA troops' page of a troop type pressed in its list.
	static AvATroopDetail AvATroopPage(AvATroopSwapPanel troops, string type)
	{
		Press(troops.troopList.tableView.VisibleItems.Select(i => ((Component)i).GetComponent<TroopListItem>()).First(r => ((TroopManifestVO)r.Data).type == type).bgButton);
		return troops.troopDetail;
	}

	// The player taps the AvA map's tile at 5, 5 and sends troops of his AvA pool against it (or
	// spies to scout it); the troops the march listed.
	static string AvAMarchTo(string type, int count, bool spy = false)
	{
		MapPop popup = TapTile(5, 5, "AvA_Tile");
		Press(spy ? popup.btnSpy : popup.btnAttack);
		Assert.True(Host.RunUntil(() => IsOpen("avaMarchDialog"), 120), "no AvA march dialog");
		MarchSwapPanel march = Shown<MarchSwapPanel>();
		ChooseTroops(march, type, count);
		// A spy march lists the spies alone, with no title row.
		if (spy) march.selectTroopsList.GetComponentsInChildren<TroopUnitListItem>().Single(r => r.type == type).inputTroopNum.text = count.ToString();
		string listed = string.Join(" ", march.selectTroopsList.GetComponentsInChildren<TroopUnitListItem>().Select(r => r.type + "=" + r.maxNum).OrderBy(r => r));
		Press(march.marchButton);
		if (IsOpen("avaMarchDialog")) Press(march.marchButton);
		Assert.True(Host.RunUntil(() => !IsOpen("avaMarchDialog"), 120), "no " + type + " sent");
		return listed;
	}

	// The player opens a popup list and picks one of its items.
	static void Pick(UIPopupList list, string item)
	{
		Press(list);
		Press(list.transform.parent.Find("Drop-down List").GetComponentsInChildren<UILabel>().First(l => l.text == item));
	}

	// The rows the AvA mailbox lists.
	static AvAMailListItem[] MailRows(AvAMailBoxDialog box)
	{
		return box.swapPanel.mailListDialog.tableView.VisibleItems.OfType<AvAMailListItem>().ToArray();
	}

	// The player presses a chrome button and the dialog it opens shows; its content.
	static T OpenFromChrome<T>(string button, string dialog) where T : Component
	{
		Chrome.SendMessage(button);
		Assert.True(Host.RunUntil(() => IsOpen(dialog), 120), dialog + " did not open");
		Host.Run(30);
		return Shown<T>();
	}

	// In the AvA battle, the leaderboard's rows and its season rewards, the AvA alliance's
	// info and members, the overview's rival's score (from the battle's start) and tiles, the
	// round's rewards and the AvA shop's items.
	[Fact]
	public void AvAAllianceOverviewLeaderboardRewardsAndShop()
	{
		EnterAvA(true);
		AvALeaderboardDialog board = OpenFromChrome<AvALeaderboardDialog>("ClickAvAEntry", "AvA_Leaderboard");
		Assert.Equal("Allies", ((AvALeaderboardListItem)board.tableView.CellForRowAtIndexPath(0)).LABEL_NAME.text);
		Press(board.transform.Find("detailButton"));
		Assert.True(board.DetailHelpDialog.activeInHierarchy && board.LABEL_UPPER_TIP1.gameObject.activeInHierarchy, "no help");
		Assert.Equal(PrivetorUtilities.DI18n.T("ava.event1.description"), board.LABEL_UPPER_TIP1.text);
		Press(board.DetailHelpDialog.transform.Find("closeButton"));
		Assert.False(board.DetailHelpDialog.activeInHierarchy, "the help stays");
		Press(board.LABEL_REWARDS.transform.parent);
		Assert.True(Host.RunUntil(() => IsOpen("AvA_season_rewards"), 120), "no season rewards");
		Host.Run(10);
		Assert.Equal(2, Shown<AvASeasonRewardPanel>().itemList.Count);
		PressClose("AvA_season_rewards");
		PressClose("AvA_Leaderboard");

		AvAAllianceInfoContent info = OpenFromChrome<AvAAllianceDialog>("OpenAvAAlliance", "AvA_AllianceDialog").infoSwapPanel.infoContent;
		Assert.True(Host.RunUntil(() => info.allianceName.text.EndsWith(": Allies"), 120), "no AvA alliance info");
		// Its founder edits the message of the day.
		Press(info.messageEditButton);
		Assert.True(Host.RunUntil(() => IsOpen("allianceMessageOfDay"), 120), "no message editor");
		AllianceMessageOfDay editor = Shown<AllianceMessageOfDay>();
		editor.input.selected = true;
		editor.input.text = "Hold the wonders.";
		editor.input.selected = false;
		Press(editor.doneButton);
		Assert.True(Host.RunUntil(() => info.allianceMessage.text == "Hold the wonders." && info.allianceMessage.gameObject.activeInHierarchy, 120), "the message is not shown");
		// Its sign-in, flag and description buttons open the alliance's sign-in, flag design and details.
		foreach (KeyValuePair<UIImageButton, string> opens in new Dictionary<UIImageButton, string> { { info.allianceSignInBtn, "alliancesignindialog" }, { info.flagButton, AllianceCustomFlagMediator.DIALOG_ID },
			{ info.descriptionDisplayButton, AllianceInfoEditorMediator.DIALOG_ID } })
		{
			Press(opens.Key);
			Assert.True(Host.RunUntil(() => IsOpen(opens.Value), 120), "no " + opens.Value);
			PressClose(opens.Value);
			Assert.True(Host.RunUntil(() => !IsOpen(opens.Value), 120), opens.Value + " stays");
		}
		// Its members (the player, signed up, and the one he took in) turn their sort (by might) and
		// sort by name, turned again by a second press; from the new member's page he writes to him.
		AvAAllianceMembersPanel members = Shown<AvAAllianceDialog>().allianceMember;
		Func<string> first = () => ((AllianceMembersItem)members.tableView.CellForRowAtIndexPath(0)).lblName.text;
		Press(Shown<AvAAllianceDialog>().tabPanel.Navigation.GetButtonAt(1));
		Assert.True(Host.RunUntil(() => members.tableView.DataCount == 2 && first() == "Player", 120), "no members");
		Press(members.btnSort);
		Assert.True(Host.RunUntil(() => first() == GameServer.APPLICANT_NAME, 120), "the sort is not turned");
		Press(members.btnName);
		Assert.True(members.bg0.gameObject.activeSelf && first() == GameServer.APPLICANT_NAME, "not by name");
		Press(members.btnName);
		Assert.True(Host.RunUntil(() => first() == "Player", 120), "the name sort is not turned");
		Press(members.tableView.VisibleItems.Cast<AllianceMembersItem>().First(m => m.lblName.text == GameServer.APPLICANT_NAME).bgButton);
		Assert.True(Host.RunUntil(() => members.swapPanel.MemberDetails.txtName.text == GameServer.APPLICANT_NAME, 120), "no member's page");
		Press(members.swapPanel.MemberDetails.btnSendMsg);
		Assert.True(Host.RunUntil(() => IsOpen("composeMessageDialog"), 120), "no mail to write");
		ComposeMessageDialog mail = Shown<ComposeMessageDialog>();
		Assert.Equal(GameServer.APPLICANT_NAME, mail.ToInput.text);
		mail.BodyInput.text = "Hold the east.";
		Press(mail.SendButton);
		Assert.True(Host.RunUntil(() => !IsOpen("composeMessageDialog"), 120), "not sent");
		Assert.Contains(server.AvANotifications.ToList(), n => ((string)n["detail"]).Contains("Hold the east."));
		PressClose("AvA_AllianceDialog");
		AvAOverviewDialog overview = OpenFromChrome<AvAOverviewDialog>("OpenAvAOverview", "AvA_Overview");
		Assert.Equal(1, overview.tableView.DataCount);
		Press(overview.Navigation.GetButtonAt(2));
		Assert.True(Host.RunUntil(() => overview.tableView3.VisibleItems.OfType<AvAOverviewListItemPlayerRank>().Any(r => r.Name.text == "Raider" && int.Parse(r.Score.text) is >= 0 and < 100000), 120), "the rival's score is not from the battle's start");
		// Its tiles' page: the filters to the wonders and to the player's own; a tile located on the map.
		Press(overview.Navigation.GetButtonAt(1));
		Assert.True(Host.RunUntil(() => overview.tableView2.DataCount > 1, 120), "no tiles");
		Pick(overview.cbxTile, PrivetorUtilities.DI18n.T("ava.map.wonder.name"));
		Assert.True(Host.RunUntil(() => overview.tableView2.DataCount == 5, 120), "not the five wonders");
		Pick(overview.cbxAlliance, PrivetorUtilities.DI18n.T("common.mine"));
		Assert.True(Host.RunUntil(() => overview.tableView2.DataCount == 0, 120), "the wonders are not the player's");
		Pick(overview.cbxAlliance, PrivetorUtilities.DI18n.T("common.all"));
		Assert.True(Host.RunUntil(() => overview.tableView2.DataCount == 5, 120), "no wonders");
		Press(((AvAOverviewListItemTile)overview.tableView2.CellForRowAtIndexPath(0)).Coordinate.transform.parent);
		Assert.True(Host.RunUntil(() => !IsOpen("AvA_Overview"), 120), "the overview stays");
		Assert.Equal(2, OpenFromChrome<AvABattleRewardDialog>("OpenAvARewards", "AvA_battle_rewards").tableView.DataCount);
		PressClose("AvA_battle_rewards");
		AvAShopDialog shop = OpenFromChrome<AvAShopDialog>("OpenAvAShop", "AvA_shop");
		Press(shop.Navigation.GetButtonAt(1));
		Assert.Equal("SpeedUp15m_AvA", ((ShopItemVO)((ListItem)shop.tableView.CellForRowAtIndexPath(0)).Data).name);
		Assert.Empty(Host.Exceptions);
	}

	// The herald's mail, waiting as the battle begins, is pushed to the player's chat socket;
	// his client downloads it into the AvA mailbox (the mail count on the chrome). The chat bar
	// opens the battle's chat, where the player speaks and, from the herald's card, writes to him
	// (a mail without text is refused); the chrome's AvA mail button opens the mailbox, where he
	// reads the herald's mail (the chrome's count goes), deletes it and closes the box.
	[Fact]
	public void AvAMailArrivesTheBattleChatSpeaksAndTheHeraldIsWritten()
	{
		EnterAvA();
		Assert.True(Host.RunUntil(() => Chrome.footer.lblMailCnt_AvA.text == "1", 300), "no AvA mail");
		Assert.Contains("GET api/ava/notifications 200", requests);
		Assert.Equal(1, (int)AvAMailProxy.GetInstance().QueryMailsByType("Mail")["totalCount"]);

		Host.Tap(MainContainer.BackgroundButton);
		Assert.True(Host.RunUntil(() => IsOpen("AVA_chat"), 120), "no AvA chat");
		Host.Run(1);
		ChatPanel chat = Shown<ChatPanel>();
		AllianceTests.Say(chat, "Hold the wonder.");
		Func<string, PlayerChatMessageItem> said = text => chat.GetComponentsInChildren<PlayerChatMessageItem>().FirstOrDefault(m => m.Message != null && m.Message.Text == text);
		Assert.True(Host.RunUntil(() => said("The gates are open.") != null && said("Hold the wonder.") != null && said("Hold the wonder.").Message.SendStatus == PlayerChatMessageVO.SendStatusValues.Sent, 120), "not said");
		Press(said("The gates are open."));
		Assert.True(Host.RunUntil(() => IsOpen("chatPlayerDetails"), 120), "no herald's card");
		Press(Shown<ChatPlayerDetails>().SendMessageButton);
		Assert.True(Host.RunUntil(() => IsOpen("composeMessageDialog"), 120), "no mail to write");
		ComposeMessageDialog mail = Shown<ComposeMessageDialog>();
		Assert.Equal("Herald", mail.ToInput.text);
		Press(mail.SendButton);
		Assert.True(Host.RunUntil(() => IsOpen("confirmation"), 120), "an empty mail went");
		PressClose("confirmation");
		mail.BodyInput.text = "We hold the east.";
		Press(mail.SendButton);
		Assert.True(Host.RunUntil(() => !IsOpen("composeMessageDialog"), 120), "not sent");
		Assert.Contains(server.AvANotifications.ToList(), n => ((string)n["detail"]).Contains("We hold the east."));
		PressClose("AVA_chat");

		AvAMailBoxDialog box = OpenFromChrome<AvAMailBoxDialog>("OpenAvAMailBox", "AvAMailDialog");
		Assert.True(Host.RunUntil(() => MailRows(box).Length == 1 && MailRows(box)[0].MessageFrom.text == "Herald", 120), "no mail listed");
		Press(MailRows(box)[0].bgButton);
		AvAMailDetail read = box.swapPanel.mailDetail;
		Assert.True(Host.RunUntil(() => read.Subject.text.EndsWith(": The battle begins"), 120), "the mail is not shown");
		Assert.EndsWith(": Herald", read.SenderName.text);
		Assert.True(Host.RunUntil(() => !Chrome.footer.lblMailCnt_AvA.gameObject.activeSelf, 120), "the mail is not read");
		// The mail's go-back (in place of the close button) shows the list again.
		MainDialog frame = UnityEngine.Object.FindObjectsOfType<MainDialog>().Last(d => d.ID == "AvAMailDialog");
		Press(frame.GoBackButton.transform);
		Assert.True(Host.RunUntil(() => box.swapPanel.CurrentPageIndex == 0 && frame.CloseButton.activeInHierarchy && MailRows(box).Length == 1, 120), "the list is not shown");
		Press(MailRows(box)[0].bgButton);
		Assert.True(Host.RunUntil(() => box.swapPanel.CurrentPageIndex == 1, 120), "the mail is not shown again");
		Press(read.DeleteButton);
		Assert.True(Host.RunUntil(() => (int)AvAMailProxy.GetInstance().QueryMailsByType("Mail")["totalCount"] == 0 && box.swapPanel.mailListDialog.lblNoMessage.gameObject.activeInHierarchy, 120), "the mail is not deleted");
		// After the block list's go-back, Edit shows Cancel where it stood before (not off to the left), and Cancel leaves edit mode.
		Press(box.swapPanel.mailListDialog.EditButton);
		float cancelAt = box.swapPanel.mailListDialog.QuitEditButton.transform.localPosition.x;
		Press(box.swapPanel.mailListDialog.QuitEditButton);
		Press(box.blockListButton.transform);
		Assert.True(Host.RunUntil(() => IsOpen("blockListDialog"), 120), "no block list");
		Press(UnityEngine.Object.FindObjectsOfType<MainDialog>().Last(d => d.ID == "blockListDialog").GoBackButton.transform);
		Assert.True(Host.RunUntil(() => IsOpen("AvAMailDialog") && !IsOpen("blockListDialog"), 120), "no go-back");
		box = Shown<AvAMailBoxDialog>();
		Press(box.swapPanel.mailListDialog.EditButton);
		Assert.Equal(cancelAt, box.swapPanel.mailListDialog.QuitEditButton.transform.localPosition.x);
		Press(box.swapPanel.mailListDialog.QuitEditButton);
		Assert.True(box.swapPanel.mailListDialog.EditButton.gameObject.activeInHierarchy && !AvAMailListItem.IsEditStatus);
		PressClose("AvAMailDialog");
		Assert.True(Host.RunUntil(() => !IsOpen("AvAMailDialog"), 120), "the mailbox stays open");
		// Back from the city in a new round, he enters the map again though the AvA alliances'
		// request fails: the loading screen goes and the alliances held stay.
		Chrome.SwitchToCity();
		Assert.True(Host.RunUntil(PlayerHost.CityViewUp, 300), "no city");
		server.AvARoundId = 2;
		server.Routes["api/ava/alliances"] = request => Reply.Error(500, "The alliances are away.");
		Press(GoButton(OpenFromChrome<AvALeaderboardDialog>("ClickAvAEntry", "AvA_Leaderboard")));
		Assert.True(Host.RunUntil(() => MainContainer.Instance.sceneSwitch.CurrentViewType == SceneSwitch.ViewType.AVA && !IsOpen("AvA_Leaderboard") && !MainContainer.Instance.screenLoading.Visible, 300), "not on the AvA map again");
		Assert.Contains("GET api/ava/alliances 500", requests);
		Assert.NotEmpty(AvAProxy.Instance.PeerGroupAlliances.alliances);
		Assert.Empty(Host.Exceptions);
	}
}
