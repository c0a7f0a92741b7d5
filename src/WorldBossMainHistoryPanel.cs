/*
 * Lists world boss history rows in a reusable table view, fed by the CellOfList and GetTotalNum
 * delegates that Awake sets. The panel keeps the list it was given, so UpdateHistory redraws
 * whatever that same list object holds at the time.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldBossMainHistoryPanel : MonoBehaviour
{
    public List<WorldBossVO.History> historyList = new List<WorldBossVO.History>();
	public TableView tableView;
	public UILabel lblEmptyTxt;
	public WorldBossMainHistoryItem historyItemPrefab;

	void Awake()
	{
		tableView.itemForRowAtIndexPath = CellOfList;
		tableView.numOfRows = GetTotalNum;
		tableView.ScrollHadler += delegate( object sender, System.EventArgs e )
		{
			tableView.IsOnTheBottom();
		};
	}

	ListItem CellOfList( TableView tableView, int index )
	{
		// Reuses a pooled row if one exists and creates one from the prefab only when needed.
		// Indexes out of range return the row without data.
		WorldBossMainHistoryItem cell = tableView.DequeueReusableItem( WorldBossMainHistoryItem.TypeName ) as WorldBossMainHistoryItem;
		if ( cell == null )
		{
			cell = tableView.CreatNewItem( historyItemPrefab ) as WorldBossMainHistoryItem;
		}
		if ( index >= 0 && index < GetTotalNum( tableView ) )
		{
			cell.Init(historyList[index], index );
		}
		return cell;
	}

	int GetTotalNum( TableView tableView )
	{
		return historyList.Count;
	}

	public void CreateHistoryList(List<WorldBossVO.History> newhistoryList)
	{
		lblEmptyTxt.gameObject.SetActive(newhistoryList.Count == 0);

        // Keeps a reference to the caller's list, so entries added to that list later appear on
        // the next UpdateHistory.
        historyList = newhistoryList;
        tableView.ResetPosition();
		tableView.UpdateBounds();

		tableView.MoveToBottom();
		tableView.ReloadData();  
	}

    public void UpdateHistory()
    {
		lblEmptyTxt.gameObject.SetActive(historyList.Count == 0);

        // Resets, moves to the bottom and reloads, so the newest entries at the end of the list
        // come into view.
        tableView.ResetPosition();
        tableView.UpdateBounds();

        tableView.MoveToBottom();
        tableView.ReloadData();  
    }
}
