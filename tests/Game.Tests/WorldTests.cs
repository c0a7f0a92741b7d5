using System;
using System.Collections.Generic;
using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;

// The world part's jobs (#40-#46), each started as the player starts the game and worked through
// the chrome's buttons, the map's tiles and the dialogs' buttons against the stand-in server.
[Collection("Game")]
public class WorldTests : GameTest
{
	public WorldTests() : base(Start.Player)
	{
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
	static MapPop TapTile(int x, int y)
	{
		Host.Run(31);
		Host.Tap(Tile(x, y).bg);
		Assert.True(Host.RunUntil(() => IsOpen("mapPopDialog"), 120), "no popup on " + x + ", " + y);
		return Shown<MapPop>();
	}

	// The shown view of a class (a dialog's content).
	static T Shown<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>().First(t => t.gameObject.activeInHierarchy);
	}

	static void Press(Component button)
	{
		button.SendMessage("OnClick");
		Host.Run(2);
	}

	// #40: the search takes the map to typed coordinates; two tiles tapped there are bookmarked
	// from their popups; the bookmarks dialog lists both and deletes one.
	[Fact]
	public void SearchedTilesAreBookmarkedAndOneBookmarkIsDeleted()
	{
		ShowMap();
		Search(200, 210);
		foreach (int x in new[] { 201, 202 })
		{
			MapPop pop = TapTile(x, 211);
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
		Assert.Equal("Mark 202", ((BookmarkItem)bookmarks.customizeList.CellForRowAtIndexPath(0)).title.text);
		Assert.Equal(2, requests.Count(r => r == "POST api/bookmarks.json 200"));
		Assert.Empty(Host.Exceptions);
	}
}
