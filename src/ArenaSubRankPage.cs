/*
 * Shows the arena ranking in a TableView backed by 20 RankVO slots. InitSubRankPage creates the
 * slots and wires the table callbacks. Open asks ArenaProxy for the rank list immediately and then
 * every 300 seconds, and Close stops those requests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaSubRankPage : MonoBehaviour, IUIPage
{
	[HideInInspector]
	public const int itemnum = 20;
	
	public TableView tableView;
	
	public ArenaSubRankItem itemTemplate;
	
	[HideInInspector]
	public List<ArenaSubRankItem.RankVO> subRankItem;
	
	private object data;

	public event EventHandler OpeningComplete;

	public event EventHandler ClosingComplete;

	public event EventHandler GoBack;

	public void InitSubRankPage()
	{
		// Populated slots mean initialization already ran, so existing data is kept and the
		// callbacks are not wired again.
		if (subRankItem != null && subRankItem.Count > 0)
		{
			return;
		}
		subRankItem = new List<ArenaSubRankItem.RankVO>();
		for (int i = 0; i < 20; i++)
		{
			ArenaSubRankItem.RankVO item = new ArenaSubRankItem.RankVO();
			subRankItem.Add(item);
		}
		tableView.itemForRowAtIndexPath = CellOfList;
		tableView.numOfRows = GetTotalNum;
	}

	private ListItem CellOfList(TableView tableView, int index)
	{
		ArenaSubRankItem arenaSubRankItem = (tableView.DequeueReusableItem(ArenaSubRankItem.TypeName) as ArenaSubRankItem);
		if (arenaSubRankItem == null)
		{
			arenaSubRankItem = (tableView.CreatNewItem(itemTemplate) as ArenaSubRankItem);
		}
		if (index >= 0 && index < subRankItem.Count)
		{
			arenaSubRankItem.Data = subRankItem[index];
			arenaSubRankItem.lblRank.color = new Color(1f, 1f, 1f);
			arenaSubRankItem.lblPlayerName.color = new Color(1f, 1f, 1f);
			arenaSubRankItem.lblPlayerRank.color = new Color(1f, 1f, 1f);
			arenaSubRankItem.lblAllianceName.color = new Color(1f, 230f / 255f, 181f / 255f);
			arenaSubRankItem.lblMightLabel.color = new Color(1f, 230f / 255f, 181f / 255f);
			arenaSubRankItem.lblMight.color = new Color(1f, 1f, 1f);
		}
		return arenaSubRankItem;
	}

	private int GetTotalNum(TableView tableView)
	{
		// Rows are counted up to the first slot without a player name, e.g. names in slots 0 to 6
		// and none in slot 7 give 7 rows. Newly created slots have no names, so the table starts
		// empty.
		for (int i = 0; i < subRankItem.Count; i++)
		{
			if (subRankItem[i].playername == null)
			{
				return i;
			}
		}
		return 20;
	}

	public object Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public void Open()
	{
		// Cancelling first keeps a repeated Open from scheduling a second refresh timer.
		CancelInvoke("RefreshRankList");
		InvokeRepeating("RefreshRankList", 0f, 300f);
	}

	public void Close()
	{
		CancelInvoke("RefreshRankList");
	}

	public void RefreshRankList()
	{
		ArenaProxy.Instance.RequestRankList();
	}
}
