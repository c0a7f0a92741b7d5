/*
 * Runs a two-tab alliance leaderboard dialog. Tab 0 lists dated records, and any other tab lists
 * ranked records with a times column. ChangeCurrentIndex, raised by the view, asks AvAProxy for
 * the chosen tab's data; when the reply arrives it stores that data in contents or contentsK, sets
 * currentIndex and reloads the table. The table then pulls its row count from GetTotalNum and its
 * cells from CellOfList, and both branch on currentIndex. A trailing "more" cell fetches further
 * pages through RequestLeaderTopData or RequestLeaderTopKingData, which replace the stored data
 * and reload again.
 */
using System;
using PureMVC.Interfaces;
using UnityEngine;

public class AvALeaderTopmediator : DialogMediator<AvALeaderTop>
{
    /// <summary>
    /// Mediator name given to the base; the second base argument, "AvA_LeaderboardTop", is the same
    /// id that the IsDialogOpened checks below test.
    /// </summary>
    public const string NAME = "AvALeaderTop";
    /// <summary>
    /// View that the table delegates and the tab event are wired to. It is set in OnDialogCreated,
    /// so every other method here relies on the dialog having been created first.
    /// </summary>
    AvALeaderTop avaLeaderTop;
    private DialogsProxy dialogsProxy;

    /// <summary>
    /// Tab 0 data. Each reply replaces it whole, and its result.page is what the next-page request
    /// sends.
    /// </summary>
    AvAProxy.LeadertopInfo contents;
    /// <summary>
    /// Data for every nonzero tab, replaced the same way as contents.
    /// </summary>
    AvAProxy.LeadertopKingInfo contentsK;

    public AvALeaderTopProxy.AllianceTopFlagResponse flagResponse;

    /// <summary>
    /// Tab whose data is on screen. It stays -1 until the first reply is applied, and while it is
    /// -1 GetTotalNum and CellOfList take the ranked branch and read contentsK, which is still
    /// null, so the table is empty.
    /// </summary>
    int currentIndex = -1;
    /// <summary>
    /// Tab most recently asked for. A reply is applied only if it still matches this value, so
    /// after rapid switching only the last choice is shown.
    /// </summary>
    int requestedIndex = -1;
    private AvALeaderTopProxy expBackActivityProxy
    {
        get
        {
            // Looked up by name on every access rather than cached.
            return Facade.RetrieveProxy("avaleadertop") as AvALeaderTopProxy;
        }
    }

    public AvALeaderTopmediator()
        : base(NAME, "AvA_LeaderboardTop")
    {
    }

    

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        avaLeaderTop = DialogContentComponent;

        avaLeaderTop = request.DialogTypeTemplate.Dialog.Content.GetComponent<AvALeaderTop>();

        // The table pulls its rows on demand, so both delegates must be set before any ReloadData:
        // numOfRows supplies the count and itemForRowAtIndexPath builds each cell.
        avaLeaderTop.tableView.itemForRowAtIndexPath = CellOfList;
        avaLeaderTop.tableView.numOfRows = GetTotalNum;

        // Tab changes from the view go through ChangeCurrentIndex, which fetches the data before
        // switching.
        avaLeaderTop.changeCurrentIndex += ChangeCurrentIndex;

        
        // Asks the leaderboard proxy for alliance flag data; nothing in this method waits on the
        // reply.
        expBackActivityProxy.GetAllianceFlag();

        AvAProxy avaProxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;

        DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
    
        // Only when the dialog already reports as open, the current tab is copied into the proxy's
        // MyTier and the view's page is opened at it.
        if (dialogsProxy.IsDialogOpened("AvA_LeaderboardTop"))
        {
            avaProxy.MyTier = currentIndex;
            avaLeaderTop.OpenPageAt(avaProxy.MyTier, null, false);
        }
  
    }


    // Tableview delegate implementation
    // Instantiate or reuse a prefab cell for a given row and return it to the parent table view
    
    private int GetTotalNum(TableView tableView)
    {
        // The row count is the record count, plus one extra row for the "more" cell when the last
        // download brought at least 10 items. For example, 30 records after a 10-item download
        // give 31 rows, while 30 records after a 4-item download give 30 rows and no "more" cell.
        if (currentIndex == 0)
        {
            // With no reply stored yet, the table is empty.
            if (contents == null || contents.result.records == null)
            {
                return 0;
            }
            else
            {
                AvAProxy avaProxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
                if (avaProxy.LastLeaderboardItemsDownloaded < 10)
                {
                    return contents.result.records.Count;
                }
                return contents.result.records.Count + 01;
            }
        }
        else
        {
            // Same rule for the ranked tabs. This branch also serves currentIndex -1.
            if (contentsK == null || contentsK.result.records == null)
            {
                return 0;
            }
            else
            {
                AvAProxy avaProxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
                if (avaProxy.LastLeaderboardItemsDownloaded < 10)
                {
                    return contentsK.result.records.Count;
                }
                return contentsK.result.records.Count + 01;
            }
        }
    }

    private ListItem CellOfList(TableView tableView, int index)
    {
        // Header labels are retitled and moved on every cell request because the header layout
        // differs by tab. Tab 0 hides the times column and uses a date heading.
        if (currentIndex == 0)
        {
            avaLeaderTop.LABEL_LEADERBOARD_RANK.text = PrivetorUtilities.DI18n.T("common.date");
            avaLeaderTop.LABEL_LEADERBOARD_TIMES.transform.gameObject.SetActive(false);
            avaLeaderTop.LABEL_LEADERBOARD_ALLIANCE_NAME.transform.localPosition = new Vector3(49, -167, -3);
            avaLeaderTop.LABEL_LEADERBOARD_FLAG.transform.localPosition = new Vector3(-118, -167, -3);
            
            // Any index inside the record list gets a data row. The one index past the end, which
            // is the extra row GetTotalNum adds, gets the "more" cell.
            if (index >= 0 && index < contents.result.records.Count)
            {
                AvALeaderboardListItem li = tableView.DequeueReusableItem(AvALeaderboardListItem.TypeName) as AvALeaderboardListItem;

                if (li == null)
                {
                    li = tableView.CreatNewItem(avaLeaderTop.itemTemplate) as AvALeaderboardListItem;
                }
                // A reused cell may have been laid out for the other tab, so the difficulty
                // label's visibility and every position and scale are set again each time.
                li.LABEL_DIFFICULTY.transform.gameObject.SetActive(false);
                li.LABEL_NAME.transform.localPosition = new Vector3(370, -22.2f, -2);
                li.LABEL_NAME.transform.localScale = new Vector3(30, 30, 30);
                li.FLAG_VIEW.transform.localPosition = new Vector3(204, -30, -1);
                li.LABEL_SCORE.transform.localScale = new Vector3(30, 30, 30);
                li.LABEL_INDEX.transform.localScale = new Vector3(25, 25, 25);
                li.LABEL_INDEX.transform.localPosition = new Vector3(88, -28, -2);
                AvALeaderboardListItem.ItemData data = new AvALeaderboardListItem.ItemData();
                // The record time is counted in seconds from 1970-01-01; for example, time 86400
                // shows as 1970-01-02.
                DateTime dtime = new DateTime(1970, 1, 1);
                dtime = dtime.AddSeconds(contents.result.records[index].time);
                data.m_id = dtime.ToString("yyyy-MM-dd");
                // Concatenating with "" turns a null alliance name into an empty string.
                data.m_name = "" + contents.result.records[index].alliance_name;
                // The realm value is shown in the score slot.
                data.m_score = contents.result.records[index].realm + "";
                data.m_flag = contents.result.records[index].alliance_flag;
                li.Data = data;
                li.UpdateContent();

                return li;
            }
            else
            {
                TableViewItemMore tableViewItemMore = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
                if (tableViewItemMore == null)
                {
                    tableViewItemMore = tableView.CreatNewItem(avaLeaderTop.LeaderBoardListItemMoreTemplate) as TableViewItemMore;
                }
                // The click handler is rebound on every use, since a reused "more" cell may come
                // from the other tab. Tab 0 and the ranked tab attach different ones.
                tableViewItemMore.clickItemHandler -= RequestLeaderTopKingData;
                tableViewItemMore.clickItemHandler -= RequestLeaderTopData;
                tableViewItemMore.clickItemHandler += RequestLeaderTopData;
               
                // Each "more" cell is set back to Normal every time it is handed out.
                tableViewItemMore.state = TableViewItemMore.State.Normal;
                return tableViewItemMore;  
            }
            
        }
        else
        {
            // Ranked tabs show a ranking heading and bring the times column back, with the name
            // and flag headings shifted left to make room.
            avaLeaderTop.LABEL_LEADERBOARD_RANK.text = PrivetorUtilities.DI18n.T("common.ranking");
            avaLeaderTop.LABEL_LEADERBOARD_TIMES.transform.gameObject.SetActive(true);
            avaLeaderTop.LABEL_LEADERBOARD_TIMES.transform.localPosition = new Vector3(138, -167, -3);
            avaLeaderTop.LABEL_LEADERBOARD_ALLIANCE_NAME.transform.localPosition = new Vector3(4, -167, -3);
            avaLeaderTop.LABEL_LEADERBOARD_FLAG.transform.localPosition = new Vector3(-147, -167, -3);
            if (index >= 0 && index < contentsK.result.records.Count)
            {
                AvALeaderboardListItem li = tableView.DequeueReusableItem(AvALeaderboardListItem.TypeName) as AvALeaderboardListItem;

                if (li == null)
                {
                    li = tableView.CreatNewItem(avaLeaderTop.itemTemplate) as AvALeaderboardListItem;
                    
                }
                AvALeaderboardListItem.ItemData data = new AvALeaderboardListItem.ItemData();
                // The difficulty label, hidden on tab 0, is shown again here and placed to the
                // right of the name.
                li.LABEL_DIFFICULTY.transform.gameObject.SetActive(true);

                li.LABEL_NAME.transform.localPosition = new Vector3(331, -22.2f, -2);
                li.LABEL_NAME.transform.localScale = new Vector3(30, 30, 30);
                li.FLAG_VIEW.transform.localPosition = new Vector3(175, -30, -1);
                li.LABEL_SCORE.transform.localScale = new Vector3(30, 30, 30);
                li.LABEL_INDEX.transform.localScale = new Vector3(25, 25, 25);
 
                li.LABEL_INDEX.transform.localPosition = new Vector3(88, -28, -2);
                li.LABEL_DIFFICULTY.transform.localPosition = new Vector3(457, -22, -1);
                li.LABEL_DIFFICULTY.transform.localScale = new Vector3(30, 30, 30);
                // For ranked tabs the first column shows the rank, where tab 0 shows the date.
                data.m_id = contentsK.result.records[index].rank.ToString();

                // The times count is carried in m_realmName.
                data.m_realmName = contentsK.result.records[index].times.ToString();
                data.m_name = "" + contentsK.result.records[index].alliance_name;
                data.m_score = contentsK.result.records[index].realm + "";
                data.m_flag = contentsK.result.records[index].alliance_flag;
                li.Data = data;
                li.UpdateContent();

                return li;
            }
            else
            {
                TableViewItemMore tableViewItemMore = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
                if (tableViewItemMore == null)
                {
                    tableViewItemMore = tableView.CreatNewItem(avaLeaderTop.LeaderBoardListItemMoreTemplate) as TableViewItemMore;
                }
                // Removing both handlers before adding one keeps exactly one handler on a cell
                // however often it is reused.
                tableViewItemMore.clickItemHandler -= RequestLeaderTopData;
                tableViewItemMore.clickItemHandler -= RequestLeaderTopKingData;
                tableViewItemMore.clickItemHandler += RequestLeaderTopKingData;
            
                tableViewItemMore.state = TableViewItemMore.State.Normal;
                return tableViewItemMore;
            }
            
        }
    }
    /// <summary>
    /// Fetches more tab 0 data using the page number stored in the current data. The callback swaps
    /// in the proxy's LeaderTopData and reloads, which runs GetTotalNum and CellOfList again. The
    /// "more" row only exists once contents holds data, since GetTotalNum returns 0 before that.
    /// </summary>
    public void RequestLeaderTopData(object sender, ListItem.ItemEventArgs e)
    {
        AvAProxy ava = Facade.RetrieveProxy("AvAProxy") as AvAProxy;

        ava.RequestLeaderTopData(currentIndex, contents.result.page, () =>
        {
            contents = ava.LeaderTopData;

            avaLeaderTop.tableView.ReloadData();
        });
    }

    /// <summary>
    /// Same as RequestLeaderTopData for the ranked tabs; passing currentIndex asks for more of the
    /// tab being shown.
    /// </summary>
    public void RequestLeaderTopKingData(object sender, ListItem.ItemEventArgs e)
    {
        AvAProxy ava = Facade.RetrieveProxy("AvAProxy") as AvAProxy;

        ava.RequestLeaderTopKingData(currentIndex, contentsK.result.page, () =>
        {
            contentsK = ava.LeaderTopKingData;

            avaLeaderTop.tableView.ReloadData();
        });
    }
    public void SetAllianceFlag()
    {

    }
  
    private void ChangeCurrentIndex(int index, bool showLoadingScreen = true)
    {
        // Selecting the tab already shown, with no other tab pending, does nothing, so no repeat
        // request is made.
        if (currentIndex == index && requestedIndex == index)
        {
            return;
        }
        // Recorded before the request so replies for earlier choices are dropped. For example,
        // pick tab 2 and then tab 0 before tab 2 answers: requestedIndex becomes 0, so tab 2's
        // reply is ignored.
        requestedIndex = index;
        
        AvAProxy avaProxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
        if (index == 0)
        {
            avaProxy.RequestLeaderTopData(index, (AvAProxy.LeadertopInfo obj) =>
            {
                DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;

                // The reply may arrive after the dialog closed; the data is applied only while it
                // is still open and this tab is still the one requested.
                if (dialogsProxy.IsDialogOpened("AvA_LeaderboardTop") && requestedIndex == index)
                {
                    contents = avaProxy.LeaderTopData;
                    // Scrolls back to the top so the new tab starts at its first row. currentIndex
                    // is set before ReloadData because the table's delegates branch on it.
                    avaLeaderTop.tableView.ResetPosition();
                    currentIndex = index;
                    avaLeaderTop.tableView.ReloadData();
                }
            }, showLoadingScreen);
        }
        else
        {
            // Every nonzero index takes the ranked request, with the index passed through as the
            // tab.
            avaProxy.RequestLeaderTopKingData(index, (AvAProxy.LeadertopKingInfo obj) =>
            {
                DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;

                if (dialogsProxy.IsDialogOpened("AvA_LeaderboardTop") && requestedIndex == index)
                {
                    contentsK = avaProxy.LeaderTopKingData;
                    avaLeaderTop.tableView.ResetPosition();
                    currentIndex = index;
                    avaLeaderTop.tableView.ReloadData();
                }
            }, showLoadingScreen);
        }
    }
}
