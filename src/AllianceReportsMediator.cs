/*
 * Drives the alliance dialog's swap panel, which has a message wall, paged battle reports and help
 * requests. PureMVC notifications steer it: the open-dialog notification resets the caches and
 * page counters and hooks the UI events. Tab notifications start page-1 fetches through the
 * alliance and request proxies. Update notifications bring the fetched data back; it is added to
 * the caches and shown by reloading the table views. The table views pull their row counts and
 * cells through delegate callbacks that read those same cache fields, adding a trailing "load
 * more" row while pages remain.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using PrivetorUtilities;

public class AllianceReportsMediator : Mediator
{

    public const string NAME = "allianceReportsMediator";

    /// <summary>
    /// Detailed battle reports keyed by report id, filled on the first detail fetch and not reset
    /// when the dialog is reopened, so a second click on the same report opens it without asking
    /// the proxy.
    /// </summary>
    private Dictionary<int, BattleReportVO> battleCache = new Dictionary<int, BattleReportVO>();

    private DialogsProxy dialogProxy;
    private AllianceProxy allianceProxy;
    private AllianceRequestProxy requestProxy;

    private AllianceReportsSwapPanel reportsTabPanel;
    private AllianceDialog allianceDialog;

    /// <summary>
    /// Latest wall page as received, kept apart from cacheWalls so that per-message UI flags
    /// (isShowRemove, selected) can be copied onto the next response by UpdateWallList.
    /// </summary>
    private List<AllianceWallResponse.AllianceMessage> cacheWallList;
    /// <summary>
    /// Last wall page received and the server's count, which is compared against page numbers;
    /// GetTotalNum and SearchAllianceWall use them to decide whether another page exists.
    /// </summary>
    private int currentWallPage, wallTotal;
    /// <summary>
    /// A report type of -1 means no category filter; any other value keeps only reports whose
    /// category equals it.
    /// </summary>
    private int currentReportPage, reportTotal, currentReportType = -1;

    /// <summary>
    /// cacheWalls and cacheReports accumulate every page fetched since the last page-1 request;
    /// cacheReportsFinal is the filtered subset that the report table actually renders.
    /// </summary>
    private List<AllianceWallResponse.AllianceMessage> cacheWalls;
    private List<AllianceReportsResponse.ReportItem> cacheReports;
    private List<AllianceRequestVO> cacheRequest;
    private List<AllianceReportsResponse.ReportItem> cacheReportsFinal;

    public AllianceReportsMediator() : base(NAME)
    {
    }

    /// <summary>
    /// Proxies are looked up once at registration, so they must already be registered with the
    /// facade before this mediator is.
    /// </summary>
    override public void OnRegister()
    {
        base.OnRegister();
        dialogProxy = this.Facade.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy;
        allianceProxy = this.Facade.RetrieveProxy(AllianceProxy.NAME) as AllianceProxy;
        requestProxy = this.Facade.RetrieveProxy(AllianceRequestProxy.NAME) as AllianceRequestProxy;
    }

    /// <summary>
    /// 通知列表
    /// </summary>
    /// <returns></returns>
    override public IList<string> ListNotificationInterests()
    {
        IList<string> list = base.ListNotificationInterests();
        list.Add("openAllianceReportsDialog");
        list.Add("open_alliance_reports_tab");
        list.Add("open_alliance_reports_wall_tab");
        list.Add("open_alliance_reports_report_tab");
        list.Add("open_alliance_reports_request_tab");
        list.Add("update_alliance_reports_wall_data");
        list.Add("update_alliance_reports_report_data");
        list.Add("update_alliance_reports_request_data");

        // The heartbeat is handled only to refresh the server-clock label.
        list.Add("heartBeatCmd"); //update lblTime
        return list;
    }

    /// <summary>
    /// 处理通知
    /// </summary>
    /// <param name="notification"></param>
    override public void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "openAllianceReportsDialog":  //打开对话框
                // Reopening the dialog starts from fresh empty lists and page 1, with the filter
                // cleared; the counters start at 1 so GetTotalNum adds no "more" row before data
                // arrives.
                allianceDialog = notification.Body as AllianceDialog;

                cacheWalls = new List<AllianceWallResponse.AllianceMessage>();
                cacheReports = new List<AllianceReportsResponse.ReportItem>();
                cacheRequest = new List<AllianceRequestVO>();
                cacheReportsFinal = new List<AllianceReportsResponse.ReportItem>();
                currentReportPage = 1;
                currentWallPage = 1;
                wallTotal = 1;
                reportTotal = 1;
                currentReportType = -1;

                this.InitListeners();
                break;
            case "open_alliance_reports_tab":
                if (notification.Body != null)
                {
                    // The panel and its report-table delegates are bound only the first time a
                    // panel body arrives; later notifications reuse the stored panel.
                    if (reportsTabPanel == null)
                    {
                        reportsTabPanel = notification.Body as AllianceReportsSwapPanel;
                        reportsTabPanel.allianceReportsTab.tableView.itemForRowAtIndexPath = CellOfReportList;
                        reportsTabPanel.allianceReportsTab.tableView.numOfRows = GetReportTotalNum;
                    }
                    // The fetch follows whichever page the tab panel is currently showing; an
                    // unrecognised page id falls back to the wall.
                    if (reportsTabPanel.tabPanel.CurrentPageID == "allianceWall")  //到达慧网墙
                    {
                        GetWallList();
                    }
                    else if (reportsTabPanel.tabPanel.CurrentPageID == "allianceReport") //到达联盟战报
                    {
                        GetReportList();
                    }
                    else if (reportsTabPanel.tabPanel.CurrentPageID == "allianceRequest") //到达联盟求助
                    {
                        GetRequestList();
                    }
                    else
                    {
                        GetWallList();
                    }
                }
                break;
            case "open_alliance_reports_wall_tab": //打开慧网墙
                GetWallList();
                break;
            case "open_alliance_reports_report_tab": //打开联盟战报
                GetReportList();
                break;
            case "open_alliance_reports_request_tab": //打开联盟求助
                GetRequestList();
                break;
            case "update_alliance_reports_request_data":  //更新联盟求助列表
                if (notification.Body != null && reportsTabPanel != null)
                {
                    // The `as` cast yields null for a body of any other type, which takes the
                    // empty-state branch.
                    cacheRequest = notification.Body as List<AllianceRequestVO>;
                    if (cacheRequest == null || cacheRequest.Count == 0)
                    {
                        allianceDialog.reportswapPanel.allianceRequestTab.SetEmpty(true);
                    }
                    else
                    {
                        allianceDialog.reportswapPanel.allianceRequestTab.SetEmpty(false);
                        allianceDialog.reportswapPanel.allianceRequestTab.tableView.ResetPosition();
                        allianceDialog.reportswapPanel.allianceRequestTab.tableView.ReloadData();
                    }
                }
                break;
            case "update_alliance_reports_wall_data":  //更新慧网墙
                if (notification.Body != null)
                {
                    allianceDialog.reportswapPanel.allianceWallTab.ResetTxtInputTip();
                    // A wall response sets the current page and count first, so the row count
                    // computed during ReloadData already reflects them.
                    AllianceWallResponse.AllianceWall wallRes = notification.Body as AllianceWallResponse.AllianceWall;
                    currentWallPage = wallRes.current_page;
                    wallTotal = wallRes.count;
                    // The first response is stored as-is; later ones go through UpdateWallList so
                    // messages that were selected or showing remove keep that state.
                    if (cacheWallList == null)
                    {
                        cacheWallList = wallRes.list;
                    }
                    else
                    {
                        UpdateWallList(wallRes.list);
                    }
                    // Pages accumulate here because SearchAllianceWall clears cacheWalls only for
                    // page 1; for example, pages 1 and 2 of ten messages each give 20 rows.
                    cacheWalls.AddRange(wallRes.list);
                    // Only a page-1 response scrolls back to the top; loading a later page keeps
                    // the user's scroll position.
                    if (currentWallPage == 1) //刷新时回到顶部
                    {
                        allianceDialog.reportswapPanel.allianceWallTab.tableView.ResetPosition();
                    }
                    allianceDialog.reportswapPanel.allianceWallTab.tableView.ReloadData();
                }
                break;
            case "update_alliance_reports_report_data": //更新联盟战报
                if (notification.Body != null && reportsTabPanel != null)
                {
                    AllianceReportsResponse.AllianceReport res = notification.Body as AllianceReportsResponse.AllianceReport;
                    currentReportPage = res.current_page;
                    reportTotal = res.count;
                    cacheReports.AddRange(res.list);
                    // The filtered list is rebuilt from scratch on every report response, from all
                    // accumulated reports rather than only the new page.
                    cacheReportsFinal.Clear();
                    if (cacheReports == null)
                    {
                        reportsTabPanel.allianceReportsTab.SetEmpty(true);

                    }
                    if (cacheReports.Count == 0)
                    {
                        reportsTabPanel.allianceReportsTab.SetEmpty(true);

                    }
                    else
                    {
                        reportsTabPanel.allianceReportsTab.SetEmpty(false);
                    }
                    // Filtering example: with currentReportType 2 and cached categories [1, 2, 2],
                    // two reports are copied; with -1 all three are copied.
                    for (int i = 0; i < cacheReports.Count; i++)
                    {
                        if (currentReportType == -1)
                            cacheReportsFinal.Add(cacheReports[i]);
                        else
                        {
                            if (cacheReports[i].category == currentReportType)
                            {
                                cacheReportsFinal.Add(cacheReports[i]);
                            }
                        }
                    }
                    reportsTabPanel.allianceReportsTab.tableView.ReloadData();
                }
                break;
            case "heartBeatCmd":
                if (allianceDialog != null)
                {
                    // Converts the current server Unix time into a DateTime and shows it in short
                    // time format.
                    allianceDialog.reportswapPanel.lblTime.text = Utils.FromUnixTime(ApplicationVO.CurrentServerTime).ToShortTimeString();
                }
                break;
        }
    }


    /// <summary>
    /// For each incoming message it scans the cached page for the same id and copies its two UI
    /// flags across, then makes the incoming list the cache; the cost is incoming count times
    /// cached count.
    /// </summary>
    private void UpdateWallList(List<AllianceWallResponse.AllianceMessage> wallList)
    {
        for (int i = 0; i < wallList.Count; i++)
        {
            for (int j = 0; j < cacheWallList.Count; j++)
            {
                if (cacheWallList[j].id == wallList[i].id)
                {
                    wallList[i].isShowRemove = cacheWallList[j].isShowRemove;
                    wallList[i].selected = cacheWallList[j].selected;
                }
            }
        }
        cacheWallList.Clear();
        cacheWallList = wallList;
    }

    /// <summary>
    /// 队列中删除
    /// </summary>
    /// <param name="msgId"></param>
    private void RemoveWallListById(int msgId)
    {
        // Removes only the first message with a matching id and stops scanning.
        for (int i = 0; i < cacheWallList.Count; i++)
        {
            if (cacheWallList[i].id == msgId)
            {
                cacheWallList.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// 初始化监听
    /// </summary>
    void InitListeners()
    {
        // Wires the panel's tab, send and report-filter events, plus the wall table's row
        // delegates, to this mediator.
        allianceDialog.reportswapPanel.tabPanel.PageOpened += HandleDialogContentComponentreportswapPaneltabPanelPageOpened;
        allianceDialog.reportswapPanel.allianceWallTab.OnSendMessageHandler += HandleDialogContentComponentreportswapPanelallianceWallTabOnSendMessageHandler;
        allianceDialog.reportswapPanel.allianceReportsTab.OnReportReadioSelectHandler += HandleDialogContentComponentreportswapPanelallianceReportsTabOnReportReadioSelectHandler;

        allianceDialog.reportswapPanel.allianceWallTab.tableView.itemForRowAtIndexPath = CellOfList;
        allianceDialog.reportswapPanel.allianceWallTab.tableView.numOfRows = GetTotalNum;

        // The request tab is shown only when the feature is open, and only then are its table
        // delegates and its donate and reinforce events connected.
        allianceDialog.reportswapPanel.ShowRequestTab(requestProxy.IsRequestFeaturedOpen);
        if (requestProxy.IsRequestFeaturedOpen)
        {
            allianceDialog.reportswapPanel.allianceRequestTab.tableView.itemForRowAtIndexPath = RequestCellOfList;
            allianceDialog.reportswapPanel.allianceRequestTab.tableView.numOfRows = RequestGetTotalnum;
            // Both lambdas pass the request carried by the event arguments straight to the request
            // proxy.
            allianceDialog.reportswapPanel.allianceRequestTab.OnAllianceRequestDonate += (sender, e) =>
            {
                requestProxy.DonateRequest(e.AllianceRequest);
            };
            allianceDialog.reportswapPanel.allianceRequestTab.OnAllianceRequestReinforce += (sender, e) =>
            {
                requestProxy.ReinforceRequest(e.AllianceRequest);
            };
        }
    }

    /// <summary>
    /// 战报列表加载more
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void HandleAllianceDialogreportswapPanelallianceReportsTabreportListonEndHandler(object sender, System.EventArgs e)
    {
        // The pre-increment asks for the page after the last one received; SearchAllianceReport
        // sends nothing if that page exceeds reportTotal.
        this.SearchAllianceReport(++currentReportPage);
    }

    /// <summary>
    /// wall列表加载more
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void HandleAllianceDialogreportswapPanelallianceWallTabwallListonEndHandler(object sender, System.EventArgs e)
    {
        // Called from the wall's "load more" row; it asks for the next page without the
        // full-screen loading indicator.
        this.SearchAllianceWall(++currentWallPage, false);
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void HandleDialogContentComponentreportswapPanelallianceWallTabOnSendMessageHandler(object sender, System.EventArgs e)
    {
        // An empty input is not sent; instead a small warning with no buttons is shown, closing
        // itself after two seconds.
        if (allianceDialog.reportswapPanel.allianceWallTab.txtInput.text == string.Empty)
        {
            string message = DI18n.T("activerecord.errors.messages.empty");
            string title = DI18n.T("common.warning");
            bool useSmallSize = true; //小的提示框
            uint closeInSeconds = 2; //2秒自动关闭
            string okLabel = string.Empty;
            ConfirmationVO.ConfirmCallback okHandler = null;
            ConfirmationVO.CancelCallback cancelHandler = null;
            bool okCloseable = false;
            bool cancelCloseable = false;
            string okPrefabPath = string.Empty;
            ConfirmationVO.CheckCallback clickHandler = null;
            string details = string.Empty;
            ConfirmationVO vo = new ConfirmationVO(message, title, useSmallSize, closeInSeconds, okLabel, okHandler, cancelHandler, okCloseable, cancelCloseable, okPrefabPath, clickHandler, details);
            this.SendNotification("showConfirmation", vo);
        }
        else
        {
            // Sending a message leaves edit mode and resets the edit button label before the
            // request goes out.
            allianceDialog.reportswapPanel.allianceWallTab.tableView.QuitEditMod();
            allianceDialog.reportswapPanel.EditButton.GetComponentInChildren<UILabel>().text = DI18n.T("common.edit");
            allianceProxy.CreateWallList(allianceDialog.reportswapPanel.allianceWallTab.txtInput.text,
                @PlayerProxy.Instance.PlayerVO.alliance.id, @PlayerProxy.Instance.PlayerVO.alliance.realm_id,
                response =>
                {
                    // On success the accumulated wall is cleared and the returned walls are sent
                    // through this mediator's own update notification, so the list is rebuilt from
                    // the server's response.
                    cacheWalls.Clear();
                    SendNotification("update_alliance_reports_wall_data", response.result.walls);
                    allianceDialog.reportswapPanel.allianceWallTab.tableView.ReloadData();
                }
            );
        }
    }

    void HandleDialogContentComponentreportswapPanelallianceWallTabwallListclickItemHandler(object sender, ListItem.ItemEventArgs e)
    {
    }

    /// <summary>
    /// 展示详情
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void HandleDialogContentComponentreportswapPanelallianceReportsTabreportListclickItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        // The `as` cast gives null for any other body type, in which case the click does nothing.
        AllianceReportsResponse.ReportItem reportItem = (e.body as AllianceReportsResponse.ReportItem);

        if (reportItem != null)
        {
            // Display from cache
            if (battleCache.ContainsKey(reportItem.id))
            {
                this.dialogProxy.OpenDialog("battlereportDialog", battleCache[reportItem.id]);
            }
            else
            {
                allianceProxy.GetBattleReportOfReport(
                reportItem,
                @PlayerProxy.Instance.PlayerVO.alliance.id,
                battleReportVO =>
                {
                    // The win flag comes from the list item's result (1 means a win) and is set
                    // before caching, so cached copies carry it too.
                    battleReportVO.isWin = reportItem.result == 1;
                    battleCache[reportItem.id] = battleReportVO;
                    this.dialogProxy.OpenDialog("battlereportDialog", battleReportVO);
                }
            );
            }
        }
    }

    /// <summary>
    ///  tab page open...
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void HandleDialogContentComponentreportswapPaneltabPanelPageOpened(object sender, UIPageDataContainer.PageOpenedEventArgs e)
    {

        // The edit button is visible only on the wall page; each case sends a notification that
        // this mediator handles itself to start the fetch.
        switch (e.PageID)
        {
            case "allianceWall":  //wall page
                allianceDialog.reportswapPanel.EditButton.gameObject.SetActive(true);
                SendNotification("open_alliance_reports_wall_tab");
                break;
            case "allianceReport": //report page
                allianceDialog.reportswapPanel.EditButton.gameObject.SetActive(false);
                SendNotification("open_alliance_reports_report_tab");
                break;
            case "allianceRequest": //request page
                allianceDialog.reportswapPanel.EditButton.gameObject.SetActive(false);
                SendNotification("open_alliance_reports_request_tab");
                break;
        }
    }

    /// <summary>
    /// 战报类型筛选
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void HandleDialogContentComponentreportswapPanelallianceReportsTabOnReportReadioSelectHandler(object sender, System.EventArgs e)
    {
        // The selected item's body is converted to an integer category; Convert.ToInt32 turns a
        // null body into 0.
        ListItem.ItemEventArgs eventArgs = e as ListItem.ItemEventArgs;
        if (currentReportType != Convert.ToInt32(eventArgs.body))
            cacheReports.Clear();
        currentReportType = Convert.ToInt32(eventArgs.body);
        cacheReports.Clear();
        // A filter change always requests page 1 with the new type, so the report cache refills
        // only from the server response.
        allianceProxy.GetReportList(@PlayerProxy.Instance.PlayerVO.alliance.id, 1, currentReportType, true);
    }

    /// <summary>
    /// 删除消息
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void HandleAllianceDialogreportswapPanelallianceWallTabwallListdeleteItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        // The accumulated list is cleared at once, while the per-id UI cache is trimmed only in
        // the proxy's completion callback.
        AllianceWallResponse.AllianceMessage msg = e.body as AllianceWallResponse.AllianceMessage;
        cacheWalls.Clear();
        allianceProxy.DeleteWall(msg.id, @PlayerProxy.Instance.PlayerVO.alliance.id,
                () =>
                {
                    if (cacheWallList != null)
                        RemoveWallListById(msg.id);
                }
        );
    }

    /* 获取联盟消息墙 */

    private void SearchAllianceWall(int page, bool screenLoadingFlag = true)
    {
        // Page 1 always clears the cache and fetches; a later page is fetched only when it does
        // not exceed wallTotal. For example, with wallTotal 3, page 4 sends no request.
        bool flag = false;

        if (page == 1)
        {
            cacheWalls.Clear();
            flag = true;
        }
        else if (page > wallTotal)
            flag = false;
        else
            flag = true;
        if (flag)
        {
            allianceProxy.GetWallList(page, @PlayerProxy.Instance.PlayerVO.alliance.id, screenLoadingFlag);
        }
    }

    /// <summary>
    /// 查联盟战报
    /// </summary>
    /// <param name="page"></param>
    private void SearchAllianceReport(int page)
    {
        bool flag = false;
        // Uses the same paging rule as the wall: page 1 resets and fetches, and pages beyond
        // reportTotal are skipped.
        if (page == 1)
        {
            cacheReports.Clear();
            flag = true;
        }
        else if (page > reportTotal)
            flag = false;
        else
            flag = true;

        if (flag)
        {
            // The type sent to the server is read from the tab's UI, not from currentReportType.
            int type = allianceDialog.reportswapPanel.allianceReportsTab.GetReportType();
            allianceProxy.GetReportList(@PlayerProxy.Instance.PlayerVO.alliance.id, page, type, true);
        }
    }

    /// <summary>
    /// 查联盟求助
    /// </summary>
    /// <param name="page"></param>
    private void SearchAllianceRequest(int page)
    {
        // The page argument is not used; the request proxy is asked for the alliance's requests
        // with null as its second argument.
        requestProxy.AllianceRequests(@PlayerProxy.Instance.PlayerVO.alliance.id, null);
    }



    /// <summary>
    /// 拉取消息墙数据
    /// </summary>
    private void GetWallList()
    {
        // Resets the edit label and leaves edit mode before reloading the wall from page 1.
        allianceDialog.reportswapPanel.EditButton.GetComponentInChildren<UILabel>().text = DI18n.T("common.edit");
        allianceDialog.reportswapPanel.allianceWallTab.tableView.QuitEditMod();
        SearchAllianceWall(1);
    }

    /// <summary>
    /// 拉取联盟战报数据
    /// </summary>
    private void GetReportList()
    {
        // Switching to reports or requests also leaves wall edit mode, so no half-finished
        // selection remains when the wall is shown again.
        allianceDialog.reportswapPanel.allianceWallTab.tableView.QuitEditMod();
        SearchAllianceReport(1);
    }

    /// <summary>
    /// 拉取盟友求助
    /// </summary>
    private void GetRequestList()
    {
        allianceDialog.reportswapPanel.allianceWallTab.tableView.QuitEditMod();
        SearchAllianceRequest(1);
    }

    /// <summary>
    /// 更新盟友求助列表
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    private IListItem RequestCellOfList(TableView tableView, int index)
    {
        // Cells are recycled: a reusable item of this type is dequeued and, only if none exists,
        // one is created from the tab's template.
        AllianceDonateItem allianceDonateItem = tableView.DequeueReusableItem(AllianceDonateItem.TypeName) as AllianceDonateItem;

        if (allianceDonateItem == null)
        {
            allianceDonateItem = tableView.CreatNewItem(allianceDialog.reportswapPanel.allianceRequestTab.itemTemplate) as AllianceDonateItem;
        }

        // The index is expected to be below RequestGetTotalnum's count, which is
        // cacheRequest.Count.
        allianceDonateItem.Data = cacheRequest[index];
        return allianceDonateItem;
    }

    /// <summary>
    /// 联盟求助数量
    /// </summary>
    /// <returns></returns>
    private int RequestGetTotalnum(TableView tableView)
    {
        if (cacheRequest == null)
        {
            return 0;
        }
        return (cacheRequest.Count);
    }


    /// <summary>
    /// 联盟墙列表
    /// </summary>
    /// <returns></returns>
    private ListItem CellOfList(TableView tableView, int index)
    {
        // Indices past the cached messages can only be the single extra row that GetTotalNum adds,
        // which becomes the "load more" cell.
        if (index < cacheWalls.Count)
        {
            AllianceWallItem allianceWallItem = tableView.DequeueReusableItem(AllianceWallItem.TypeName) as AllianceWallItem;

            if (allianceWallItem == null)
            {
                allianceWallItem = tableView.CreatNewItem(allianceDialog.reportswapPanel.allianceWallTab.itemTemplate) as AllianceWallItem;
                // The delete handler is attached only when the cell is created, so a recycled cell
                // is not subscribed twice.
                allianceWallItem.DeleteHandler += HandleAllianceDialogreportswapPanelallianceWallTabwallListdeleteItemHandler;
            }

            allianceWallItem.Data = cacheWalls[index];
            return allianceWallItem;
        }
        else
        {
            TableViewItemMore tvMore = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;

            if (tvMore == null)
            {
                tvMore = tableView.CreatNewItem(allianceDialog.reportswapPanel.allianceWallTab.itemMoreTemplate) as TableViewItemMore;
                tvMore.clickItemHandler += HandleAllianceDialogreportswapPanelallianceWallTabwallListonEndHandler;
                // The colour components are divided by 255 to map byte values into Unity's 0–1
                // colour range.
                tvMore.loadMoreLabel.color = new Color(80.0f / 255, 48.0f / 255, 27.0f / 255);
            }

            // Recycled "more" cells are set back to Normal so a previous loading state does not
            // carry over.
            tvMore.state = TableViewItemMore.State.Normal;
            return tvMore;
        }
    }


    /// <summary>
    /// 列表数量
    /// </summary>
    /// <returns></returns>
    private int GetTotalNum(TableView tableView)
    {
        if (cacheWalls == null)
        {
            return 0;
        }
        // On the last page or with no messages, the row count equals the cache size; otherwise one
        // "more" row is added. For example, page 1 of 3 with 10 messages gives 11 rows.
        if (currentWallPage == wallTotal || (cacheWalls.Count == 0))
            return cacheWalls.Count;
        else
            return cacheWalls.Count + 1;
    }



    /// <summary>
    /// 战报
    /// </summary>
    /// <returns></returns>
    private ListItem CellOfReportList(TableView tableView, int index)
    {
        // Renders from the filtered list; indices beyond it become the "load more" row, whose
        // click fetches the next report page.
        if (index < cacheReportsFinal.Count)
        {
            AllianceReportItem allianceReportItem = tableView.DequeueReusableItem(AllianceReportItem.TypeName) as AllianceReportItem;

            if (allianceReportItem == null)
            {
                allianceReportItem = tableView.CreatNewItem(reportsTabPanel.allianceReportsTab.itemTemplate) as AllianceReportItem;
                allianceReportItem.clickItemHandler += HandleDialogContentComponentreportswapPanelallianceReportsTabreportListclickItemHandler;
            }
            allianceReportItem.Data = cacheReportsFinal[index];
            // UpdateContent is called after each data assignment, so recycled cells redraw for
            // their new report.
            allianceReportItem.UpdateContent();
            return allianceReportItem;
        }
        else
        {
            TableViewItemMore tvMore = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;

            if (tvMore == null)
            {
                tvMore = tableView.CreatNewItem(reportsTabPanel.allianceReportsTab.itemMoreTemplate) as TableViewItemMore;
                tvMore.clickItemHandler += HandleAllianceDialogreportswapPanelallianceReportsTabreportListonEndHandler;
                tvMore.loadMoreLabel.color = new Color(80.0f / 255, 48.0f / 255, 27.0f / 255);
            }

            tvMore.state = TableViewItemMore.State.Normal;
            return tvMore;
        }
    }

    /// <summary>
    /// 列表数量
    /// </summary>
    /// <returns></returns>
    private int GetReportTotalNum(TableView tableView)
    {
        if (cacheReportsFinal == null)
        {
            return 0;
        }
        // Applies the wall's rule to the filtered list: the filtered count is used, while the
        // "more" row depends on server paging.
        if (currentReportPage == reportTotal || (cacheReportsFinal.Count == 0))
            return cacheReportsFinal.Count;
        else
            return cacheReportsFinal.Count + 1;
    }

}
