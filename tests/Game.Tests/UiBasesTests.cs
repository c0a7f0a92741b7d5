/*
 * Tests the table view, the page containers and the small widgets against scene objects built in
 * code, with the host reset before each test. Each table is built inactive with a clipping panel
 * and a drag panel, then switched on. It is filled in one of two ways: through
 * SimpleBufferList.AddData, or through the numOfRows, heightForRowAtIndexPath and
 * itemForRowAtIndexPath callbacks, where DequeueReusableItem is tried before CreatNewItem copies a
 * template. The assertions check which rows are visible, where they sit and which objects were
 * reused. Animated containers and tweens are advanced with Host.Run and checked afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// UI bases: the table view filled by its data source (rows made, reused and laid out
	/// by height, a "load more" row), the page containers and the small widgets with rules.
	/// </summary>
	[Collection("Game")]
	public class UiBasesTests
	{
		/// <summary>
		/// Height of every casualty row: the template's background is scaled to it, and the
		/// position checks are multiples of it, e.g. row 5 at -500.
		/// </summary>
		const float RowHeight = 100f;

		/// <summary>
		/// xUnit builds a new instance for each test, so the shared host is reset before every
		/// test.
		/// </summary>
		public UiBasesTests()
		{
			Host.Reset();
		}

		/// <summary>
		/// A table whose clip area is `height` tall, its content starting at the top.
		/// </summary>
		static T MakeTable<T>(float height) where T : TableView
		{
			GameObject root = new GameObject("table");
			// Kept inactive until the drag panel is assigned, so Unity defers the table's Awake
			// and OnEnable until its fields are set below.
			root.SetActive(false);
			GameObject clip = new GameObject("drag");
			clip.transform.parent = root.transform;
			UIPanel panel = clip.AddComponent<UIPanel>();
			panel.clipping = UIDrawCall.Clipping.HardClip;
			// clipRange is centre x, centre y, width, height: centring at -height/2 puts the top
			// edge at y = 0 and the bottom at -height, e.g. 0 to -300 for a height of 300.
			panel.clipRange = new Vector4(320f, -height / 2f, 640f, height);
			T table = root.AddComponent<T>();
			table.dragPanel = clip.AddComponent<UIDraggablePanel>();
			root.SetActive(true);
			return table;
		}

		static UILabel Label(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go.AddComponent<UILabel>();
		}

		/// <summary>
		/// A casualty row of the report screen, RowHeight tall (its background).
		/// </summary>
		static CasualtyItem CasualtyRowTemplate()
		{
			GameObject go = new GameObject("casualty");
			CasualtyItem row = go.AddComponent<CasualtyItem>();
			row.troopName = Label(go, "troopName");
			row.fought = Label(go, "fought");
			row.survived = Label(go, "survived");
			GameObject bg = new GameObject("bg");
			bg.transform.parent = go.transform;
			UISprite sprite = bg.AddComponent<UISprite>();
			sprite.pivot = UIWidget.Pivot.TopLeft;
			// With a top-left pivot, the 600 by RowHeight scale spans the row downward from its
			// origin, which gives the row its height.
			bg.transform.localScale = new Vector3(600f, RowHeight, 1f);
			return row;
		}

		/// <summary>
		/// Row data in the order troop name, fought, survived: i = 1 gives "Troop1", "101", "1".
		/// </summary>
		static List<string> Casualty(int i)
		{
			return new List<string> { "Troop" + i, (100 + i).ToString(), i.ToString() };
		}

		static string[] Names(TableView table)
		{
			// Reads the troop names in VisibleItems order, so the result shows both which rows are
			// shown and their order.
			return table.VisibleItems.Select(row => ((CasualtyItem)row).troopName.text).ToArray();
		}

		[Fact]
		public void CasualtyListShowsTheRowsInViewAndReusesScrolledOutRows()
		{
			// A 300-tall view holds exactly three 100-tall rows.
			SimpleBufferList list = MakeTable<SimpleBufferList>(300f);
			CasualtyItem template = CasualtyRowTemplate();
			for (int i = 0; i < 10; i++)
			{
				list.AddData(new ListContent(template, Casualty(i), false));
			}
			Assert.Equal(new[] { "Troop0", "Troop1", "Troop2" }, Names(list));
			CasualtyItem second = (CasualtyItem)list.CellForRowAtIndexPath(1);
			Assert.Equal("101", second.fought.text);
			Assert.Equal(-RowHeight, second.Position.y);
			Assert.Same(list, second.TableView);
			// Snapshot of the three row objects, so the test can later check that scrolling reused
			// them.
			HashSet<IListItem> first = new HashSet<IListItem>(list.VisibleItems);

			// Scrolling by five rows brings rows 5 to 7 into view; their items must be the ones
			// that scrolled out.
			list.dragPanel.MoveRelative(new Vector3(0f, 5 * RowHeight, 0f));

			Assert.Equal(new[] { "Troop5", "Troop6", "Troop7" }, Names(list));
			Assert.All(list.VisibleItems, row => Assert.Contains(row, first));
			Assert.Equal(-5 * RowHeight, list.CellForRowAtIndexPath(5).Position.y);
			// Three visible rows plus the template: no extra rows were instantiated.
			Assert.Equal(3 + 1, UnityEngine.Object.FindObjectsOfType<CasualtyItem>().Length);

			// Removing row 0's data shifts the later data up, so index 5 now shows Troop6.
			list.RemoveData(list.GetItemDataAt(0));
			Assert.Equal(9, list.DataCount);
			Assert.Equal("Troop6", ((CasualtyItem)list.CellForRowAtIndexPath(5)).troopName.text);
		}

		[Fact]
		public void RowsAreLaidOutByTheirHeightsAndOnlyThoseInViewAreAsked()
		{
			// Row 0 spans 0 to -50 and row 1 spans -50 to -200, so a 180-tall view reaches into
			// row 1 but stops before row 2; only rows 0 and 1 are asked for.
			TableView table = MakeTable<TableView>(180f);
			CasualtyItem template = CasualtyRowTemplate();
			float[] heights = { 50f, 150f, 100f };
			List<int> asked = new List<int>();
			table.numOfRows = t => heights.Length;
			table.heightForRowAtIndexPath = (t, i) => heights[i];
			table.itemForRowAtIndexPath = (t, i) =>
			{
				asked.Add(i);
				// The reuse pool is tried first; the template is copied only when no row of that
				// type is free.
				IListItem row = t.DequeueReusableItem(ListItem.TypeName) ?? t.CreatNewItem(template);
				row.Data = Casualty(i);
				return row;
			};

			table.ReloadData();

			Assert.Equal(new[] { 0, 1 }, asked);
			Assert.Equal(0f, table.CellForRowAtIndexPath(0).Position.y);
			Assert.Equal(-50f, table.CellForRowAtIndexPath(1).Position.y);
			Assert.Equal(300f, table.getTotalHeight());

			// The content scrolls at most 300 - 180 = 120, which lies inside row 1 (50 to 200);
			// after focusing row 2 the test expects index 1.
			table.Focus(2, 0f, true);
			Assert.Equal(-200f, table.CellForRowAtIndexPath(2).Position.y);
			Assert.Equal(1, table.FocusedItemIndex());
		}

		[Fact]
		public void LoadMoreRowAsksForTheNextPageOnceUntilTheTableResetsIt()
		{
			TableView table = MakeTable<TableView>(1000f);
			CasualtyItem rowTemplate = CasualtyRowTemplate();
			TableViewItemMore moreTemplate = new GameObject("more").AddComponent<TableViewItemMore>();
			List<List<string>> loaded = new List<List<string>>();
			int pages = 3;
			int requests = 0;
			// Adds the next two casualty rows and counts the request; sender and arguments are
			// unused, so the test can also call it directly with nulls.
			EventHandler<ListItem.ItemEventArgs> loadNextPage = (sender, e) =>
			{
				requests++;
				for (int i = 0; i < 2; i++)
				{
					loaded.Add(Casualty(loaded.Count));
				}
			};
			// Three pages of two rows: until six are loaded, the count adds one row at the end for
			// the load-more item.
			table.numOfRows = t => loaded.Count < 2 * pages ? loaded.Count + 1 : loaded.Count;
			table.itemForRowAtIndexPath = (t, i) =>
			{
				if (i < loaded.Count)
				{
					IListItem row = t.DequeueReusableItem(ListItem.TypeName) ?? t.CreatNewItem(rowTemplate);
					row.Data = loaded[i];
					return row;
				}
				TableViewItemMore more = t.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
				if (more == null)
				{
					more = (TableViewItemMore)t.CreatNewItem(moreTemplate);
					// The handler is attached only when a load-more item is first made; attaching
					// it on every reuse would stack handlers, and one click would load several
					// pages.
					more.clickItemHandler += loadNextPage;
				}
				// A reused load-more item comes back still in Loading; resetting it here is what
				// lets it fire again after a reload.
				more.state = TableViewItemMore.State.Normal;
				return more;
			};
			table.ReloadData();
			// Loads the first page by hand (loaded = 2, requests = 1), so the next reload puts the
			// load-more item at index 2.
			loadNextPage(null, null);
			table.ReloadData();

			TableViewItemMore moreRow = (TableViewItemMore)table.CellForRowAtIndexPath(2);
			// The second click lands while the item is Loading and is ignored: requests goes from
			// 1 to 2, not 3.
			moreRow.gameObject.SendMessage("OnClick");
			moreRow.gameObject.SendMessage("OnClick");
			Assert.Equal(2, requests);
			Assert.Equal(TableViewItemMore.State.Loading, moreRow.state);

			// With four rows loaded, the same load-more object reappears at index 4, reset to
			// Normal.
			table.ReloadData();
			Assert.Same(moreRow, table.CellForRowAtIndexPath(4));
			Assert.Equal(TableViewItemMore.State.Normal, moreRow.state);
			moreRow.gameObject.SendMessage("OnClick");
			// The third page brings loaded to six, where numOfRows stops adding the load-more row,
			// so it is hidden.
			table.ReloadData();

			Assert.Equal(3, requests);
			Assert.Equal(6, table.DataCount);
			Assert.Equal("Troop5", ((CasualtyItem)table.CellForRowAtIndexPath(5)).troopName.text);
			Assert.False(moreRow.Visible);
		}

		static BasicUIPage Page(string name)
		{
			return new GameObject(name).AddComponent<BasicUIPage>();
		}

		[Fact]
		public void SliderSwapPanelSlidesToTheOpenedPageAndBackWhenThePageAsks()
		{
			SliderSwapPanel panel = new GameObject("slider").AddComponent<SliderSwapPanel>();
			// A 600-wide clip: an opened page slides in from x = 600, and a page returned to
			// slides in from -600.
			panel.clipRange = new Vector4(300f, -400f, 600f, 800f);
			List<string> opened = new List<string>();
			int openingComplete = 0;
			int previousClosed = 0;
			panel.PageOpened += (sender, e) => opened.Add(e.PageID + "@" + e.PageIndex);
			panel.OpeningComplete += (sender, e) => openingComplete++;
			panel.PreviousContentClosed += (sender, e) => previousClosed++;
			BasicUIPage list = Page("list");
			BasicUIPage detail = Page("detail");

			// The first page added is opened at once; later pages wait parked at PARKED_X.
			panel.AddPage("list", list.gameObject);
			panel.AddPage("detail", detail.gameObject);
			Assert.True(list.Opened);
			Assert.Equal(SliderSwapPanel.PARKED_X, detail.transform.localPosition.x);

			// Opening detail closes list at once and places detail one width to the right; the
			// slide itself runs on later host runs.
			panel.OpenPage("detail", "report 7");
			Assert.Equal("report 7", detail.Data);
			Assert.True(detail.Opened);
			Assert.Equal(600f, detail.transform.localPosition.x);
			Assert.Equal(1, previousClosed);
			Assert.False(list.Opened);

			// After the slide, list is parked, detail rests at 0, and OpeningComplete has fired
			// for both pages opened so far.
			Host.Run(20);
			Assert.Equal(SliderSwapPanel.PARKED_X, list.transform.localPosition.x);
			Assert.Equal(0f, detail.transform.localPosition.x);
			Assert.Equal(1, previousClosed);
			Assert.Equal(2, openingComplete);

			// Going back reopens list from the left at -600; detail is closed only once that slide
			// finishes.
			detail.gameObject.SendMessage("RaiseGoBackEvent");
			Assert.Equal("list", panel.CurrentPageID);
			Assert.Equal(-600f, list.transform.localPosition.x);
			Host.Run(20);
			Assert.False(detail.Opened);
			Assert.Equal(new[] { "list@0", "detail@1", "list@0" }, opened);
		}

		[Fact]
		public void SwapPanelShowsOnePageAndKeepsTheCurrentOneAcrossInsertsAndRemoves()
		{
			SwapPanel panel = new GameObject("swap").AddComponent<SwapPanel>();
			BasicUIPage a = Page("a");
			BasicUIPage b = Page("b");
			panel.AddPage("a", "A", a.gameObject);
			panel.AddPage("b", "B", b.gameObject);
			Assert.Equal(0f, a.transform.localPosition.x);
			Assert.Equal(SliderSwapPanel.PARKED_X, b.transform.localPosition.x);

			panel.OpenPage("b");
			// Inserting at index 0 shifts the open page b from index 1 to 2, while its ID stays
			// the same.
			panel.AddPageAt(0, "z", Page("z").gameObject);
			Assert.Equal(2, panel.CurrentPageIndex);
			Assert.Equal("b", panel.CurrentPageID);

			// Opening index 1 (now a) passes it the data; b is parked but left active, only not
			// opened.
			panel.OpenPageAt(1, "data");
			Assert.Equal(0f, a.transform.localPosition.x);
			Assert.Equal("data", a.Data);
			Assert.Equal(SliderSwapPanel.PARKED_X, b.transform.localPosition.x);
			Assert.True(b.gameObject.activeSelf);
			Assert.False(b.Opened);

			// Removing the open page leaves no current page: index -1 and ID null.
			panel.RemovePage("a");
			Assert.Equal(-1, panel.CurrentPageIndex);
			Assert.Null(panel.CurrentPageID);
			Assert.Equal(2, panel.NumPages);
		}

		[Fact]
		public void ItemsGridWrapsRowsAndRefillsItsKeptCellsAfterReset()
		{
			ItemsGrid grid = new GameObject("grid").AddComponent<ItemsGrid>();
			List<GameObject> cells = new List<GameObject>();
			for (int i = 0; i < 5; i++)
			{
				cells.Add(new GameObject("cell" + i));
				grid.AddItem(cells[i]);
			}
			// Cell 4 opening the second row at x = 0 means a row holds four cells; each step adds
			// the cell size plus its padding.
			Assert.Equal(new Vector3(0f, -(ItemsGrid.cellHeight + ItemsGrid.cellPaddingVertical), 0f), cells[4].transform.localPosition);
			Assert.Equal(ItemsGrid.cellWidth + ItemsGrid.cellPaddingHorizontal, cells[1].transform.localPosition.x);

			// Reset hides the cells but keeps them by index, so TryGetItem returns cell 3, and
			// null past the five cells made.
			grid.Reset();
			Assert.All(cells, cell => Assert.False(cell.activeSelf));
			GameObject kept = grid.TryGetItem(3);
			Assert.Same(cells[3], kept);
			Assert.Null(grid.TryGetItem(5));
			// Adding a kept cell again after reset puts it in the first slot at the origin and
			// shows it.
			grid.AddItem(kept);
			Assert.True(kept.activeSelf);
			Assert.Equal(Vector3.zero, kept.transform.localPosition);
		}

		[Fact]
		public void AnchorAdjustorLaysWidgetsOutFromTheAnchorWithTheirGaps()
		{
			GameObject row = new GameObject("row");
			UILabel points = Label(row, "points");
			UILabel icon = Label(row, "icon");
			points.transform.localScale = new Vector3(20f, 20f, 1f);
			icon.transform.localScale = new Vector3(20f, 20f, 1f);
			points.pivot = UIWidget.Pivot.Left;
			icon.pivot = UIWidget.Pivot.Left;
			points.text = "1234";
			icon.text = "xx";

			// Right anchor at 480: each widget's right edge sits at the previous widget's left
			// edge minus its gap. The positions imply widths of 40 for "1234" and 20 for "xx": 480
			// - 40 = 440, then 440 - 5 - 20 = 415.
			UIAnchorAdjustor.AdjustUIToAnchor(true, new List<UIWidget> { points, icon }, new List<float> { 480f, 5f });
			Assert.Equal(440f, points.transform.localPosition.x);
			Assert.Equal(415f, icon.transform.localPosition.x);

			UIAnchorAdjustor adjustor = row.AddComponent<UIAnchorAdjustor>();
			adjustor.rightAnchor = true;
			adjustor.widgets = new List<UIWidget> { points, icon };
			// Records the anchor and gaps from the current layout, so UpdateLayout places from 480
			// with a gap of 5 again.
			adjustor.GetOrgOffsets();
			points.text = "123456";
			// Six characters widen points to 60: 480 - 60 = 420, then 420 - 5 - 20 = 395.
			adjustor.UpdateLayout();
			Assert.Equal(420f, points.transform.localPosition.x);
			Assert.Equal(395f, icon.transform.localPosition.x);
		}

		/// <summary>
		/// 3725 s is 1 h 2 min 5 s; 90061 s is 86400 (one day) plus 3661, shown with a day prefix;
		/// negative input shows zero.
		/// </summary>
		[Theory]
		[InlineData(59f, "00:00:59")]
		[InlineData(3725f, "01:02:05")]
		[InlineData(90061f, "1d 01:01:01")]
		[InlineData(-5f, "00:00:00")]
		public void TimerShowsHoursMinutesSecondsAndDaysFromOneDay(float seconds, string shown)
		{
			UITimer timer = new GameObject("timer").AddComponent<UITimer>();
			timer.label = Label(timer.gameObject, "label");
			// Setting Time rewrites the label at once, with no host run needed.
			timer.Time = seconds;
			Assert.Equal(shown, timer.label.text);
		}

		[Fact]
		public void ItweenUtilCallsBackWhenAnAnimationEndsAndStopDropsThem()
		{
			ItweenUtil util = new GameObject("tweens").AddComponent<ItweenUtil>();
			UISprite highlight = new GameObject("highlight").AddComponent<UISprite>();
			int done = 0;

			// Twinkle calls back once when its cycles end and leaves alpha at 0; the first 16 host
			// runs end before that, and 32 finish it.
			util.Twinkle(highlight, 0.25f, 2, 0f, 1f, () => done++);
			Host.Run(16);
			Assert.Equal(0, done);
			Host.Run(16);
			Assert.Equal(1, done);
			Assert.Equal(0f, highlight.alpha);

			util.TransformAlpha(highlight, 0f, 1f, 1f, () => done++);
			Host.Run(5);
			// Stop halts the fade midway and drops its callback: after 40 more runs alpha stays
			// between 0.1 and 0.3, and done stays at 1.
			util.Stop();
			Host.Run(40);
			Assert.Equal(1, done);
			Assert.InRange(highlight.alpha, 0.1f, 0.3f);
		}
	}
}
