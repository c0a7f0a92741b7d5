using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Each dialog the chrome's buttons and the city's buildings open, opened as the player opens it:
// the game started as player/ starts it, the chrome button pressed or the building tapped, and the
// dialog open with its Awake, OnDialogCreated and first tab run without an exception.
[Collection("Game")]
public class DialogTests : GameTest
{
	public DialogTests() : base(Start.Player)
	{
	}

	// The entry (a chrome button, or a building tapped: "tap <type>", "tap empty <location>") and
	// the dialog it opens.
	public static IEnumerable<object[]> Entries()
	{
		string[] rows = {
			// Core
			"OpenSettings settingsDialog",
			// City
			"OnResource cityStatusDialog", "OpenTroopsDialog troopDialog", "ClickHospital hospitalDialog",
			"tap Home buildingDetails", "tap Farm buildingDetails", "tap Garrison troopDialog", "tap ScienceCenter researchDialog",
			"tap Hospital hospitalDialog", "tap Wall wallDialog", "tap MusterPoint musterPointDialog", "tap Altar sanctuary_dialog",
			"tap Fortress fortressDlg", "tap empty city buildingsList", "tap empty field buildingsList",
			// Dragon
			"tap DragonKeep dragon_keep_dialogx", "tap WaterDragonKeep dragon_keep_dialog", "tap Basilica soul_dialog",
			"OpenDragonArenaDialog DRAGON_ARENA_DIALOG",
			// Alliance
			"OpenAlliance noAlliancePanel", "OpenMessageListDialog messageDialog", "ClickChatRotator chatrotators",
			// World
			"OpenBookmarks bookmark", "ClickWorldBoss WorldBossInfoDialog", "OnFieldClicked fieldBossPanel",
			// Commerce
			"OpenShopItem shopDialog", "OpenDailySale daily_sale_dialog", "OpenLeaderBoard leaderboard_dialog",
			"OpenGloryEntry glory_leaderboard_dialog", "OpenArenaDialog arenaDlg", "OpenOfferDialog infoBarDlg",
			"ClickOfferTool beginner_offer_dialog", "ClickMinigame minigame", "OpenWheelGame wheelGame",
			"ClickLinkgame LinkGameMediator_DIALOG", "ClickFive five_dialog", "ClickOfferEvent offer_event_dialog",
			"ClickDailyLogin dailyLogin", "OnDummyItemClicked DUMMY_ITEM_DIALOG", "OnDailyActivityClicked dailyactivityreward",
			"OnDailyTreasureClicked dailyTreasure", "OnCountdownGiftClicked COUNT_DOWN_GIFT_DIALOG",
			"SevenLoginRewardClicked sevenloginrewarddialog", "ExpBackActivityClicked expBackActivity",
			"ClickRetention retention_dialog",
			// Player
			"OnPlayerInfo playerInfo", "OpenQuests quests", "OpenGeneralDialog generalDlg",
			"tap OfficerQuarter generalDlg",
		};
		return rows.Select(r => new object[] { r.Substring(0, r.LastIndexOf(' ')), r.Substring(r.LastIndexOf(' ') + 1) });
	}

	[Theory]
	[MemberData(nameof(Entries))]
	public void TheEntryOpensItsDialog(string entry, string dialogId)
	{
		Host.Exceptions.Clear();
		if (entry.StartsWith("tap "))
			TapSlot(ViewSlot(entry.Substring(4)));
		else
			Chrome.SendMessage(entry);
		bool open = Host.RunUntil(() => IsOpen(dialogId), 300);
		Host.Run(30);
		Assert.True(open && Host.Exceptions.Count == 0, entry + " -> " + dialogId + (open ? " opened" : " did not open")
			+ (Host.Exceptions.Count > 0 ? ", threw " + Host.Exceptions[0] : "") + "; open: " + string.Join(", ", Dialogs.OpenedDialogIdentifiers));
	}

	// The city view's slot of a building type ("Farm"), or the first empty slot ("empty field").
	static int ViewSlot(string what)
	{
		CityDetail city = CityProxy.GetInstance().City;
		if (what.StartsWith("empty "))
		{
			string location = what.Substring(6);
			for (int slot = 0; ; slot++)
				if (city.GetBuilding(slot, location) == null)
					return location == "field" ? BuildingConstants.kFieldSlotBaseIndex + slot : slot;
		}
		BuildingVO building = city.GetBuildingByType(what);
		Assert.True(building != null, "no " + what + " in the city");
		return building.location == "field" ? BuildingConstants.kFieldSlotBaseIndex + building.slot : building.slot;
	}
}
