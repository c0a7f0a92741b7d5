/*
 * Shows the arena report history in a TableView. SetData stores the report list, gives the table
 * its row-count and cell callbacks, reloads it, and shows an empty tip when there are no rows.
 * Each cell is reused or cloned from the template. When its index is in range, the cell is filled
 * and given a click action that opens the battle report dialog for that report. Open only invokes
 * OpenHandler.
 */
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;
using System;

public class ArenaHistoryPage : MonoBehaviour, IUIPage
{
    #region Events
    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;
    #endregion

    #region Outlets
    public UILabel lblNoReportTip;
    public TableView historyList;
    public ArenaHistoryItem historyItemTemplate;
    
    #endregion

    #region properties

    private List<ArenaProxy.ArenaReportVO> reports;

    #endregion

    #region delegate
    public System.Action OpenHandler;
    public System.Action<ArenaProxy.ArenaReportVO> ClickedHandler;
    #endregion

    #region method
    public void SetData(List<ArenaProxy.ArenaReportVO> areports)
    {
        reports = areports;
        historyList.itemForRowAtIndexPath = CellOfList;
        historyList.numOfRows = t=> { return NumOfRows(); };
        historyList.ReloadData();
        lblNoReportTip.text = DI18n.T("dialogs.arena.history.empty");
        lblNoReportTip.gameObject.SetActive(NumOfRows() <= 0);
    }

    private int NumOfRows()
    {
        // A null list counts as zero rows, so SetData(null) shows the empty tip instead of
        // failing.
        return reports == null ? 0 : reports.Count;
    }

    ListItem CellOfList(TableView tableView, int index)
    {
        // The dequeue key is the same string that ArenaHistoryItem.Type returns. When no recycled
        // row is found, a new one is cloned from the template.
        ArenaHistoryItem item = tableView.DequeueReusableItem("ArenaHistoryPage") as ArenaHistoryItem;

        if (item == null)
        {
            item = tableView.CreatNewItem(historyItemTemplate) as ArenaHistoryItem;
        }

        // Clears any handler left over from the row's earlier use, so a row outside the range
        // can't open an old report.
        item.ClickedHandler = null;

        if (index < NumOfRows())
        {
            var report = reports[index];
            item.SetData(report);
            // The lambda captures this row's report object, not the index, so the click opens the
            // report shown when the cell was filled.
            item.ClickedHandler = () => {
                DialogsProxy dialogs = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
                dialogs.OpenDialog("battlereportDialog", report, false);
            };
        }
        return item;
    }
    #endregion

    #region IUIPage implementation
    public void Open()
    {
        if (OpenHandler != null)
        {
            OpenHandler();
        }
    }

    public void Close()
    {

    }

    public object Data
    {
        get{ return data; }
        set{ data = value; }
    }

    private object data;
    #endregion
}
