/*
 * Mediates the AvA overview dialog, which has three tabbed tables: alliances, tiles and player
 * ranks. On creation it hooks each table's row, count and height callbacks to this mediator and
 * listens for tab changes. A tab change asks the AvA proxy for that tab's data. When the data
 * arrives, the list is cached, the table is scrolled back, the tab index is recorded and the rows
 * are reloaded. Rows at an index past the data show a "more" item, and heights fall back to 200.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

public class AvAOverviewDialogMediator : DialogMediator<AvAOverviewDialog>
{
	public new const string NAME = "AvAOverviewDialog";
	private AvAOverviewDialog overviewDlg;
	private DialogsProxy dialogsProxy;

	/// <summary>
	/// Starts at -1 so that the first tab selection always sends a request.
	/// </summary>
	private int currentIndex = -1;
	/// <summary>
	/// The cached lists stay null until their tab's first load. Until then, the row count callbacks
	/// return 0.
	/// </summary>
	private List<AvAProxy.OverviewAllianceInfo> contents;
	private List<AvAProxy.OverviewTileInfo> contents2;
	private List<AvAProxy.OverviewPlayerRank> contents3;


	public AvAOverviewDialogMediator() : base(AvAOverviewDialogMediator.NAME, "AvA_Overview")
	{}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);

		dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		overviewDlg = request.DialogTypeTemplate.Dialog.Content.GetComponent<AvAOverviewDialog>();

		// Each table gets four delegates: a row builder, a row count, a row height and a total
		// height.
		overviewDlg.tableView.itemForRowAtIndexPath = CellOfList;
		overviewDlg.tableView.numOfRows = GetTotalNum;
		overviewDlg.tableView.heightForRowAtIndexPath = ItemHeight;
		overviewDlg.tableView.GetTotalHeight = getTotalHeight;

		overviewDlg.tableView2.itemForRowAtIndexPath = CellOfList2;
		overviewDlg.tableView2.numOfRows = GetTotalNum2;
		overviewDlg.tableView2.heightForRowAtIndexPath = ItemHeight2;
		overviewDlg.tableView2.GetTotalHeight = getTotalHeight2;

		overviewDlg.tableView3.itemForRowAtIndexPath = CellOfList3;
		overviewDlg.tableView3.numOfRows = GetTotalNum3;
		overviewDlg.tableView3.heightForRowAtIndexPath = ItemHeight3;
		overviewDlg.tableView3.GetTotalHeight = getTotalHeight3;

		overviewDlg.changeCurrentIndex += ChangeCurrentIndex;
		overviewDlg.OpenCurrentPage();
		
		// Every visible item in the alliance table is cast to the alliance item type and
		// initialized.
		OverviewDlg.tableView.VisibleItems.ForEach(i => (i as AvAOverviewListItemAlliance).Init());
	}

	public bool isTileFilterOpen()
	{
		return overviewDlg.cbxTile.isOpen;
	}

	public bool isAllianceFilterOpen()
	{
		return overviewDlg.cbxAlliance.isOpen;
	}

	public float getTotalHeight()
	{
		return overviewDlg.tableView.getTotalHeight();
	}

	public float getTotalHeight2()
	{
		// The tile table's total height adds a fixed 130 to the table's own height.
		return overviewDlg.tableView2.getTotalHeight() + 130f;
	}

	public float getTotalHeight3()
	{
		return overviewDlg.tableView3.getTotalHeight();
	}

	public AvAOverviewDialog OverviewDlg
	{
		get
		{
			return overviewDlg;
		}
	}

	public override IList<string> ListNotificationInterests()
	{
		// Extends the base interests with the rank score update, which this mediator handles
		// itself.
		IList<string> list = base.ListNotificationInterests();
		list.Add("avaUpdatePlayerRankScore");
		return list;
	}

	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);

		switch (notification.Name)
		{
		case "ITEM_UPDATED":
			if (OverviewDlg != null)
			{
				UpdateItems();
				OverviewDlg.tableView.VisibleItems.ForEach(i =>
				{
				});
			}
			break;
		case "use_dark_warp_device":
			if (OverviewDlg != null)
			{
				dialogsProxy.CloseDialogByID("shopDialog");
			}
			break;
		case "avaUpdatePlayerRankScore":
			if (OverviewDlg != null)
			{
				OverviewDlg.UpdatePlayerRankScoreTexts();
			}
			break;
		}
	}

	private void UpdateItems()
	{
	}

	private void ChangeCurrentIndex(int index, bool updateAnyway)
	{
		// A request goes out when the tab changes or updateAnyway is set. currentIndex is updated
		// only inside the callbacks, so a second request for the same tab before data arrives is
		// still sent.
		if (updateAnyway || currentIndex != index)
		{
			AvAProxy proxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
			if (index == 0)
			{
				proxy.RequestAllianceData(() => 
				{
					contents = proxy.AllianceData;
					overviewDlg.tableView.ResetPosition();
					currentIndex = index;
					overviewDlg.tableView.ReloadData();
					// Visible alliance items reset their heights after the reload, because those
					// heights can depend on the rendered cell.
					overviewDlg.tableView.VisibleItems.ForEach(i => (i as AvAOverviewListItemAlliance).ResetHeight());
				}, true);
			}
			else if (index == 1)
			{
				proxy.RequestTileData(() => 
				{
					// The tile list is filtered by both dropdown selections as they stand when the
					// data arrives.
					contents2 = proxy.GetOverviewTileInfo(overviewDlg.cbxTile.selection, overviewDlg.cbxAlliance.selection);
					overviewDlg.tableView2.ResetPosition();
					currentIndex = index;
					overviewDlg.tableView2.ReloadData();
				});
			}
			else if (index == 2)
			{
				proxy.RequestPlayerRankData(() => 
				{
					contents3 = proxy.PlayerRankData;
					overviewDlg.tableView3.ResetPosition();
					currentIndex = index;
					overviewDlg.tableView3.ReloadData();
				});
			}
		}
	}

	/// <summary>
	/// Items are reused from the table's pool when possible. FoldHandler is attached only to newly
	/// created items, so a reused item is never subscribed twice. An index outside the alliance
	/// data gets a "more" item in the Normal state.
	/// </summary>
	private ListItem CellOfList(TableView tableView, int index)
	{
		AvAOverviewListItemAlliance item = tableView.DequeueReusableItem(AvAOverviewListItemAlliance.TypeName) as AvAOverviewListItemAlliance;
		if (item == null)
		{
			item = tableView.CreatNewItem(overviewDlg.itemTemplate) as AvAOverviewListItemAlliance;
			item.FoldHandler += HandleItemFoldHandler;
		}
		AvAProxy proxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
		if (index >= 0 && index < proxy.AllianceData.Count)
		{
			item.m_data = proxy.AllianceData[index];
			item.UpdateContent();
		}
		else
		{
			TableViewItemMore moreItem = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
			if (moreItem == null)
			{
				moreItem = tableView.CreatNewItem(overviewDlg.LeaderBoardListItemMoreTemplate) as TableViewItemMore;
			}
			moreItem.state = TableViewItemMore.State.Normal;
			return moreItem;
		}
		return item;
	}
	private ListItem CellOfList2(TableView tableView, int index)
	{
		AvAOverviewListItemTile item = tableView.DequeueReusableItem(AvAOverviewListItemTile.TypeName) as AvAOverviewListItemTile;
		if (item == null)
		{
			item = tableView.CreatNewItem(overviewDlg.itemTemplate2) as AvAOverviewListItemTile;
		}
		AvAProxy proxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
		// Bounds are checked against the filtered contents2, the same list the row count comes
		// from.
		if (index >= 0 && index < contents2.Count)
		{
			item.m_data = contents2[index];
			item.UpdateContent();
		}
		else
		{
			TableViewItemMore moreItem = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
			if (moreItem == null)
			{
				moreItem = tableView.CreatNewItem(overviewDlg.LeaderBoardListItemMoreTemplate) as TableViewItemMore;
			}
			moreItem.state = TableViewItemMore.State.Normal;
			return moreItem;
		}
		return item;
	}
	private ListItem CellOfList3(TableView tableView, int index)
	{
		// Built the same way as the alliance rows, with rank data from the proxy and no fold
		// handler.
		AvAOverviewListItemPlayerRank item = tableView.DequeueReusableItem(AvAOverviewListItemPlayerRank.TypeName) as AvAOverviewListItemPlayerRank;
		if (item == null)
		{
			item = tableView.CreatNewItem(overviewDlg.itemTemplate3) as AvAOverviewListItemPlayerRank;
		}
		AvAProxy proxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
		if (index >= 0 && index < proxy.PlayerRankData.Count)
		{
			item.m_data = proxy.PlayerRankData[index];
			item.UpdateContent();
		}
		else
		{
			TableViewItemMore moreItem = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
			if (moreItem == null)
			{
				moreItem = tableView.CreatNewItem(overviewDlg.LeaderBoardListItemMoreTemplate) as TableViewItemMore;
			}
			moreItem.state = TableViewItemMore.State.Normal;
			return moreItem;
		}
		return item;
	}

	/// <summary>
	/// Folding an alliance item reloads the whole table so row heights are asked for again.
	/// </summary>
	private void HandleItemFoldHandler(object sender, ListItem.ItemEventArgs e)
	{
		overviewDlg.tableView.ReloadData();
		overviewDlg.tableView.VisibleItems.ForEach(i =>
		{
		});
	}

	private int GetTotalNum(TableView tableView)
	{
		return (contents != null) ? contents.Count : 0;
	}

	private int GetTotalNum2(TableView tableView)
	{
		return (contents2 != null) ? contents2.Count : 0;
	}

	private int GetTotalNum3(TableView tableView)
	{
		return (contents3 != null) ? contents3.Count : 0;
	}

	/// <summary>
	/// A stored height of -999 means no height is cached, and the cell's CurrentHeight is used
	/// instead. If the index is out of range, or that cell is not an alliance item, the height is
	/// 200. For example, a row with m_itemHeight = 150 returns 150.
	/// </summary>
	public float ItemHeight(TableView tableView, int index)
	{
		if (index >= 0 && index < contents.Count)
		{
			if (contents[index].m_itemHeight != -999)
			{
				return contents[index].m_itemHeight;
			}
			else
			{
				AvAOverviewListItemAlliance item = tableView.CellForRowAtIndexPath(index) as AvAOverviewListItemAlliance;
				if (item != null)
				{
					return item.CurrentHeight;
				}
			}
		}
		return 200f;
	}

	/// <summary>
	/// Tile and rank rows take their height straight from the cached data, with 200 for an index
	/// outside the list.
	/// </summary>
	public float ItemHeight2(TableView tableView, int index)
	{
		if (index >= 0 && index < contents2.Count)
		{
			AvAProxy.OverviewTileInfo data = contents2[index];
			return data.m_itemHeight;
		}
		return 200f;
	}

	public float ItemHeight3(TableView tableView, int index)
	{
		if (index >= 0 && index < contents3.Count)
		{
			AvAProxy.OverviewPlayerRank data = contents3[index];
			return data.m_itemHeight;
		}
		return 200f;
	}
}
