/*
 * Drives the leaderboard dialog by linking its three tab areas (leaderboards, tournament and
 * results) to paged table views whose data arrives through notifications. Requests go out through
 * LeaderBoardProxy, and answers come back as notifications. HandleDialogNotification stores each
 * list in a field and reloads the matching table, and the row count and cell closures set up in
 * OnDialogCreated read that field. Each paged row count adds one extra "more" row while pages
 * remain, and that row's click handler asks the proxy for the next page. The GLORY_POINT feature
 * flag decides whether the plain leaderboard page is wired up and listened for at all.
 */
using System.Collections.Generic;
using PrivetorUtilities;

public class LeaderBoardMediator : DialogMediator<LeaderBoardDialog> {
    public new const string NAME = "LeaderBoardMediator";

    /// <summary>
    /// Compared with tournament_type in TournamentCellOfList and TournamentResultCellOfList; on a
    /// match the cell calls ChangePosition.
    /// </summary>
    private const int TournamentScore = 4;
    private LeaderBoardProxy leaderBoardProxy;
    /// <summary>
    /// Static, and reset to null on every dialog creation. It is set by changeTabHandler and
    /// ClickLeaderBoardTypeItemHandler, and ResultsTournamentChangeFilter acts only while it equals
    /// "Result".
    /// </summary>
    public static string currentTab;

    /// <summary>
    /// Leaderboard type chosen in ClickLeaderBoardTypeItemHandler. While it is null,
    /// MightPageChangeFilter and MightListEndHandler return without loading anything.
    /// </summary>
    private string leaderboardCurrentTab;

    /// <summary>
    /// These lists hold whatever the latest notification body was. They are null until the first
    /// matching notification, and the row count functions return 0 while they are null.
    /// </summary>
    private List<LeaderBoardPlayerVO> LeaderBoardPlayers;
    private List<LeaderBoardPlayerVO> TournamentPlayers;
    private List<TournamentResultsResponseVO.ResultsItem> ResultsList;
    private List<LeaderBoardPlayerVO> ResultsTournamentList;
    private List<LeaderBoardPlayerVO> TournamentAlliancePowerList;

    public LeaderBoardMediator() : base(NAME, "leaderboard_dialog") {
    }

    public override void OnRegister() {
        base.OnRegister();
        // OnDialogCreated and every handler and row count function use this field, so it is
        // resolved once here at registration.
        leaderBoardProxy = Facade.RetrieveProxy("LeaderBoardProxy") as LeaderBoardProxy;
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request) {
        base.OnDialogCreated(request);
        // Cleared so a results filter change is ignored until a tab page reports being opened
        // again.
        currentTab = null;
        // The handler is attached before any page is opened below, so currentTab and the tab's
        // load request follow the pages the tab reports opening from here on.
        DialogContentComponent.tab.PageOpened += changeTabHandler;
        // With the flag off, page index 1 is opened. With it on, page 0 is opened and the first
        // tournament page is requested straight away (page 1, PER_PAGE, true).
        if (!ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.GLORY_POINT))
        {
            DialogContentComponent.tab.OpenPageAt(1, null);
        }
        else
        {
            DialogContentComponent.tab.OpenPageAt(0, null);
            leaderBoardProxy.LoadTournamentList(1, LeaderBoardResponse.PER_PAGE, true);
        }

        // "player" is always offered. "alliance" is added only when the player belongs to an
        // alliance, and the same list feeds both the leaderboard and results combo boxes.
        List<string> comboxContent = new List<string> {DI18n.T("common.player")};
        if (PlayerProxy.Instance.PlayerVO.alliance != null) {
            comboxContent.Add(DI18n.T("common.alliance"));
        }

        // The leaderboard page is wired only when the flag is off, matching
        // ListNotificationInterests, which registers "updateLeaderBoard" only in that case.
        if (!ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.GLORY_POINT)) {
            DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.combox.items = comboxContent;
            DialogContentComponent.leaderBoardTypeSwapPanel.clickTypeListItemHandler = ClickLeaderBoardTypeItemHandler;
            DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.selectHandler = MightPageChangeFilter;
            // The closures read the list fields when the table asks, so a list replaced by a
            // notification is picked up by the next ReloadData.
            DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.tableView.itemForRowAtIndexPath = 
                (tableView, index) => CellOfList(tableView,index,LeaderBoardPlayers,
                    DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.LeaderBoardListItemTemplate,
                    DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.LeaderBoardListItemMoreTemplate,
                    MightListEndHandler);
            DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.tableView.numOfRows = 
                tableView => GetTotalNum(LeaderBoardPlayers);
        }
        
        DialogContentComponent.resultsSwapPanel.mightPage.combox.items = comboxContent;
        DialogContentComponent.resultsSwapPanel.mightPage.selectHandler = ResultsTournamentChangeFilter;

        DialogContentComponent.tournamentSwapPanel.openDetailHandler = OpenRewardDetailHandler;
        DialogContentComponent.tournamentSwapPanel.tournamentPanel.tableView.itemForRowAtIndexPath =
            (tableView, index) => TournamentCellOfList(tableView, index, TournamentPlayers,
                DialogContentComponent.tournamentSwapPanel.tournamentPanel.LeaderBoardListItemTemplate,
                DialogContentComponent.tournamentSwapPanel.tournamentPanel.LeaderBoardListItemMoreTemplate,
                TournamentListEndHandler);
        DialogContentComponent.tournamentSwapPanel.tournamentPanel.tableView.numOfRows =
            tableView => TournamentGetTotalNum(TournamentPlayers);

        // This table has no "more" row: its row count is exactly the list length.
        DialogContentComponent.tournamentSwapPanel.tournamentRewardDetail.tournamentAlliancePower.tableView.itemForRowAtIndexPath =
            (tableView, index) => AlliancePowerCellOfList(tableView, index, TournamentAlliancePowerList);
        DialogContentComponent.tournamentSwapPanel.tournamentRewardDetail.tournamentAlliancePower.tableView.numOfRows =
            AlliancePowerGetTotalNum;

        DialogContentComponent.resultsSwapPanel.resultsList.tableView.itemForRowAtIndexPath =
            (tableView, index) => ResultsCellOfList(tableView, index, ResultsList,
                DialogContentComponent.resultsSwapPanel.resultsList.LeaderBoardResultsListItemTemplate,
                DialogContentComponent.resultsSwapPanel.resultsList.LeaderBoardListItemMoreTemplate,
                ResultsListEndHandler,
                ClickResultListItemHandler);
        DialogContentComponent.resultsSwapPanel.resultsList.tableView.numOfRows =
            tableView => ResultsGetTotalNum(ResultsList);

        DialogContentComponent.resultsSwapPanel.mightPage.tableView.itemForRowAtIndexPath =
            (tableView, index) => TournamentResultCellOfList(tableView, index, ResultsTournamentList,
                DialogContentComponent.resultsSwapPanel.mightPage.LeaderBoardListItemTemplate,
                DialogContentComponent.resultsSwapPanel.resultsList.LeaderBoardListItemMoreTemplate,
                ResultsTournamentListEndHandler);
        DialogContentComponent.resultsSwapPanel.mightPage.tableView.numOfRows =
            tableView => ResultsTournamentGetTotalNum(ResultsTournamentList);
    }

    /// <summary>
    /// Opens the help content dialog through the dialogs proxy, passing the localization key of the
    /// tournament reward help text as its content.
    /// </summary>
    private void HandlehelpHandler(object sender, System.EventArgs e) {   
        string infoText = "dialogs.tourmentreward.helpinfo";

        DialogsProxy dialogProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;

        dialogProxy.OpenDialog("helpContentDialog", infoText, false);
    }

    public override IList<string> ListNotificationInterests() {
        IList<string> notificationList = base.ListNotificationInterests();
        // "updateLeaderBoard" is only listened for when the GLORY_POINT flag is off; the four
        // tournament and results notifications are always registered.
        if (!ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.GLORY_POINT))
        {
            notificationList.Add("updateLeaderBoard");
        }
        notificationList.Add("updateTournament");        
        notificationList.Add("updateTournamentResults");
        notificationList.Add("updateResultsTournament");
        notificationList.Add("updateAlliancePowerTournament");
       
        return notificationList;
    }

    /// <summary>
    /// Each case passes the body and the proxy's latest response to the panel, stores the body in
    /// the field the table closures read, and then reloads. The field must be assigned before
    /// ReloadData so the row count and cells see the new list.
    /// </summary>
    public override void HandleDialogNotification(PureMVC.Interfaces.INotification notification) {
        base.HandleDialogNotification(notification);
        switch (notification.Name) {
            case "updateLeaderBoard":
                if (!ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.GLORY_POINT))
                {
                    DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.UpdateList(notification.Body as List<LeaderBoardPlayerVO>, leaderBoardProxy.latestVO);
                    LeaderBoardPlayers = notification.Body as List<LeaderBoardPlayerVO>;
                    DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.tableView.ReloadData();
                }
                break;
            case "updateTournament":
                // A tournament update returns the tournament panel to its first page and refreshes
                // the reward detail from the same response, with -1 as the second argument.
                DialogContentComponent.tournamentSwapPanel.OpenPageAt(0, null);
                DialogContentComponent.tournamentSwapPanel.tournamentPanel.UpdateList(notification.Body as List<LeaderBoardPlayerVO>, leaderBoardProxy.tournamentLatestVO);
                DialogContentComponent.tournamentSwapPanel.tournamentRewardDetail.UpdateContent(leaderBoardProxy.tournamentLatestVO, -1);
                TournamentPlayers = notification.Body as List<LeaderBoardPlayerVO>;
                DialogContentComponent.tournamentSwapPanel.tournamentPanel.tableView.ReloadData();
                break;

            case "updateTournamentResults":
                DialogContentComponent.resultsSwapPanel.resultsList.UpdateList(notification.Body as List<TournamentResultsResponseVO.ResultsItem>, leaderBoardProxy.resultsLatestVO);
                ResultsList = notification.Body as List<TournamentResultsResponseVO.ResultsItem>;
                DialogContentComponent.resultsSwapPanel.resultsList.tableView.ReloadData();
                break;

            case "updateResultsTournament":
                DialogContentComponent.resultsSwapPanel.mightPage.TournamentUpdateList(notification.Body as List<LeaderBoardPlayerVO>, leaderBoardProxy.resultsTournamentLatestVO);
                ResultsTournamentList = notification.Body as List<LeaderBoardPlayerVO>;
                DialogContentComponent.resultsSwapPanel.mightPage.tableView.ReloadData();
                break;

            case "updateAlliancePowerTournament":
                // The body here is a whole TournamentResponseVO. Only its list is cached, and the
                // response goes to the panel for the rest.
                TournamentResponseVO response = notification.Body as TournamentResponseVO;
                TournamentAlliancePowerList = response.list;
                DialogContentComponent.tournamentSwapPanel.tournamentRewardDetail.tournamentAlliancePower.UpdateContent(response);
                DialogContentComponent.tournamentSwapPanel.tournamentRewardDetail.tournamentAlliancePower.tableView.ReloadData();
                break;
        }
    }

    /// <summary>
    /// Opening the Tournament or Result tab reloads page 1 of its list every time. Opening
    /// Leaderboards only records the tab, because its data loads once a type is chosen.
    /// </summary>
    void changeTabHandler(object sender, UIPageDataContainer.PageOpenedEventArgs e) {
        switch (e.PageID) {
            case "Leaderboards":
                currentTab = "Leaderboards";                
                break;
            case "Tournament":
                currentTab = "Tournament";
                leaderBoardProxy.LoadTournamentList(1, LeaderBoardResponse.PER_PAGE, true);
                break;
            case "Result":
                currentTab = "Result";
                leaderBoardProxy.LoadResultsList(1, LeaderBoardResponse.PER_PAGE, true);
                break;
        }
    }

    /// <summary>
    /// A filter change restarts the current leaderboard type at page 1, this week, with the new
    /// filter.
    /// </summary>
    void MightPageChangeFilter(string filter) {
        if (leaderboardCurrentTab == null) {
            return;
        }
        leaderBoardProxy.LoadLeaderBoardList(leaderboardCurrentTab, 1, LeaderBoardResponse.PER_PAGE, LeaderBoardResponse.THIS_WEEK, filter, "chrome", true);
    }

    /// <summary>
    /// Fired by the "more" row. The next page is the last loaded page plus one, so after page 3 it
    /// requests page 4, keeping the filter currently selected on the page. It passes false where
    /// the first-page loads pass true.
    /// </summary>
    void MightListEndHandler(object sender, System.EventArgs e) {
        if (leaderboardCurrentTab == null) {
            return;
        }
        leaderBoardProxy.LoadLeaderBoardList(leaderboardCurrentTab, leaderBoardProxy.latestVO.leaderboard.leaderboard_params.page + 1, LeaderBoardResponse.PER_PAGE, LeaderBoardResponse.THIS_WEEK, DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.selectFilter, "chrome", false);
    }

    /// <summary>
    /// Same paging rule for the tournament list: the page in tournamentLatestVO plus one.
    /// </summary>
    void TournamentListEndHandler(object sender, System.EventArgs e) {
        leaderBoardProxy.LoadTournamentList(leaderBoardProxy.tournamentLatestVO.tournament.tournament_params.page + 1, LeaderBoardResponse.PER_PAGE, false);
    }

    /// <summary>
    /// Results list paging: the page in resultsLatestVO.tournaments plus one.
    /// </summary>
    void ResultsListEndHandler(object sender, System.EventArgs e) {
        leaderBoardProxy.LoadResultsList(leaderBoardProxy.resultsLatestVO.tournaments.tournament_params.page + 1, LeaderBoardResponse.PER_PAGE, false);
    }

    /// <summary>
    /// Reloads page 1 of the tournament last picked in the results list, with the new filter, but
    /// only while the Result tab is current.
    /// </summary>
    void ResultsTournamentChangeFilter(string filter) {
        if (currentTab != "Result") {
            return;
        }
        leaderBoardProxy.LoadTournamentById(LeaderBoardResultsList.currentTournamentId, 1, LeaderBoardResponse.PER_PAGE, filter, true);
    }

    /// <summary>
    /// Next page of the picked tournament with its current filter. Unlike the other end handlers,
    /// it passes true.
    /// </summary>
    void ResultsTournamentListEndHandler(object sender, System.EventArgs e) {
        leaderBoardProxy.LoadTournamentById(LeaderBoardResultsList.currentTournamentId, leaderBoardProxy.resultsTournamentLatestVO.tournament.tournament_params.page + 1, LeaderBoardResponse.PER_PAGE, DialogContentComponent.resultsSwapPanel.mightPage.selectFilter, true);
    }

    /// <summary>
    /// Picking a result switches the results panel to its detail page and resets that page. It
    /// stores the tournament id in LeaderBoardResultsList.currentTournamentId, which later filter
    /// changes and paging read, and then loads page 1 with the player filter.
    /// </summary>
    void ClickResultListItemHandler(object sender, ListItem.ItemEventArgs e) {
        DialogContentComponent.resultsSwapPanel.OpenPageAt(1, null);
        DialogContentComponent.resultsSwapPanel.mightPage.Init();
        TournamentResultsResponseVO.ResultsItem content = e.body as TournamentResultsResponseVO.ResultsItem;
        LeaderBoardResultsList.currentTournamentId = content.id;
        leaderBoardProxy.LoadTournamentById(content.id, 1, LeaderBoardResponse.PER_PAGE, LeaderBoardResponse.FILTER_PLAYER, true);
    }

    /// <summary>
    /// Rows with index below content.Count get a data cell. The index equal to Count, which exists
    /// only when the row count added one, gets the "more" row. Handlers are attached only when a
    /// cell is newly created, so a recycled cell is not subscribed twice. The "more" state is reset
    /// to Normal on every use.
    /// </summary>
    ListItem CellOfList(TableView tableView, int index, List<LeaderBoardPlayerVO> content, IListItem itemTemplate, IListItem itemMoreTemplate, System.EventHandler<ListItem.ItemEventArgs> moreHandler, System.EventHandler<ListItem.ItemEventArgs> clickHandler = null) {

        if (index < content.Count) {
            LeaderBoardListItem itemCell = tableView.DequeueReusableItem(LeaderBoardListItem.TypeName) as LeaderBoardListItem;
            if (itemCell == null) {
                itemCell = tableView.CreatNewItem(itemTemplate) as LeaderBoardListItem;
                if (clickHandler != null) {
                    itemCell.clickItemHandler += clickHandler;
                }
            }
            itemCell.Data = content[index];

            return itemCell;
        } else {
            //this is the last item where more button
            TableViewItemMore more = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
            if (more == null) {
                more = tableView.CreatNewItem(itemMoreTemplate) as TableViewItemMore;
                more.clickItemHandler += moreHandler;
                more.loadMoreLabel.color = new UnityEngine.Color(1f, 0.8509804f, 0.5686275f);
            }
            more.state = TableViewItemMore.State.Normal;
            return more;
        }
    }

    /// <summary>
    /// Returns 0 when the list or any part of the proxy's latest response is missing. It returns
    /// the list count on the last page or when the list is empty, and otherwise adds one for the
    /// "more" row. For example, 20 players on page 1 of 3 gives 21 rows, with row 20 being the
    /// "more" row.
    /// </summary>
    int GetTotalNum(List<LeaderBoardPlayerVO> content) {

        if (content == null
            || leaderBoardProxy == null
            || leaderBoardProxy.latestVO == null
            || leaderBoardProxy.latestVO.leaderboard == null
            || leaderBoardProxy.latestVO.leaderboard.leaderboard_params == null) {
            return 0;
        }

        int currentPage = leaderBoardProxy.latestVO.leaderboard.leaderboard_params.page;
        int totalPage = leaderBoardProxy.latestVO.leaderboard.leaderboard_params.total_page;
        if (currentPage == totalPage || content.Count == 0) {
            return content.Count;
        } else {
            return content.Count + 1;
        }
    }

    /*tournaments*/
    ListItem TournamentCellOfList(TableView tableView, int index, List<LeaderBoardPlayerVO> content, IListItem itemTemplate, IListItem itemMoreTemplate, System.EventHandler<ListItem.ItemEventArgs> moreHandler, System.EventHandler<ListItem.ItemEventArgs> clickHandler = null) {

        if (index < content.Count) {
            LeaderBoardListItem itemCell = tableView.DequeueReusableItem(LeaderBoardListItem.TypeName) as LeaderBoardListItem;
            if (itemCell == null) {
                itemCell = tableView.CreatNewItem(itemTemplate) as LeaderBoardListItem;
                if (clickHandler != null) {
                    itemCell.clickItemHandler += clickHandler;
                }
            }
            // Cross_realm is set on every call, whether the cell is new or recycled.
            itemCell.Cross_realm = leaderBoardProxy.IsCrossServerTournament();
            itemCell.Data = content[index];
            // Only tournamentLatestVO is null-checked here; its tournament field is read directly.
            if (leaderBoardProxy.tournamentLatestVO != null && leaderBoardProxy.tournamentLatestVO.tournament.tournament_type == TournamentScore) {
                itemCell.ChangePosition();
            }
            return itemCell;
        }
        else {
            //this is the last item where more button
            TableViewItemMore more = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
            if (more == null) {
                more = tableView.CreatNewItem(itemMoreTemplate) as TableViewItemMore;
                more.clickItemHandler += moreHandler;
                more.loadMoreLabel.color = new UnityEngine.Color(1f, 0.8509804f, 0.5686275f);
            }
            more.state = TableViewItemMore.State.Normal;
            return more;
        }
    }

    /// <summary>
    /// Only the list is null-checked. Once the list is set, tournamentLatestVO and its params are
    /// read without checks.
    /// </summary>
    int TournamentGetTotalNum(List<LeaderBoardPlayerVO> content) {

        if (content == null) {
            return 0;
        }

        int currentPage = leaderBoardProxy.tournamentLatestVO.tournament.tournament_params.page;
        int totalPage = leaderBoardProxy.tournamentLatestVO.tournament.tournament_params.total_page;
        if (currentPage == totalPage || content.Count == 0) {
            return content.Count;
        } else {
            return content.Count + 1;
        }
    }

    /*tournaments result*/
    ListItem TournamentResultCellOfList(TableView tableView, int index, List<LeaderBoardPlayerVO> content, IListItem itemTemplate, IListItem itemMoreTemplate, System.EventHandler<ListItem.ItemEventArgs> moreHandler, System.EventHandler<ListItem.ItemEventArgs> clickHandler = null) {

        if (index < content.Count) {
            LeaderBoardListItem itemCell = tableView.DequeueReusableItem(LeaderBoardListItem.TypeName) as LeaderBoardListItem;
            if (itemCell == null) {
                itemCell = tableView.CreatNewItem(itemTemplate) as LeaderBoardListItem;
                if (clickHandler != null) {
                    itemCell.clickItemHandler += clickHandler;
                }
            }
            // Same as the tournament cells, but Cross_realm and the type check come from the
            // results tournament response.
            itemCell.Cross_realm = leaderBoardProxy.IsCrossServerResultsTournament();
            itemCell.Data = content[index];
            if (leaderBoardProxy.resultsTournamentLatestVO != null && leaderBoardProxy.resultsTournamentLatestVO.tournament.tournament_type == TournamentScore) {
                itemCell.ChangePosition();
            }
            return itemCell;
        }
        else {
            //this is the last item where more button
            TableViewItemMore more = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
            if (more == null) {
                more = tableView.CreatNewItem(itemMoreTemplate) as TableViewItemMore;
                more.clickItemHandler += moreHandler;
                more.loadMoreLabel.color = new UnityEngine.Color(1f, 0.8509804f, 0.5686275f);
            }
            more.state = TableViewItemMore.State.Normal;
            return more;
        }
    }


    /// <summary>
    /// Same counting rule as GetTotalNum, driven by resultsTournamentLatestVO.
    /// </summary>
    int ResultsTournamentGetTotalNum(List<LeaderBoardPlayerVO> content) {
        if (content == null) {
            return 0;
        }
        int currentPage = leaderBoardProxy.resultsTournamentLatestVO.tournament.tournament_params.page;
        int totalPage = leaderBoardProxy.resultsTournamentLatestVO.tournament.tournament_params.total_page;
        if (currentPage == totalPage || content.Count == 0) {
            return content.Count;
        } else {
            return content.Count + 1;
        }
    }

    /// <summary>
    /// Uses the results item type. ClickResultListItemHandler is passed as clickHandler here, so
    /// only newly created result cells get it attached.
    /// </summary>
    ListItem ResultsCellOfList(TableView tableView, int index, List<TournamentResultsResponseVO.ResultsItem> content, IListItem itemTemplate, IListItem itemMoreTemplate, System.EventHandler<ListItem.ItemEventArgs> moreHandler, System.EventHandler<ListItem.ItemEventArgs> clickHandler = null) {
        if (index < content.Count) {
            LeaderBoardResultsListItem itemCell = tableView.DequeueReusableItem(LeaderBoardResultsListItem.TypeName) as LeaderBoardResultsListItem;
            if (itemCell == null) {
                itemCell = tableView.CreatNewItem(itemTemplate) as LeaderBoardResultsListItem;
                if (clickHandler != null) {
                    itemCell.clickItemHandler += clickHandler;
                }
            }
            itemCell.Data = content[index];

            return itemCell;
        }
        else {
            //this is the last item where more button
            TableViewItemMore more = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
            if (more == null) {
                more = tableView.CreatNewItem(itemMoreTemplate) as TableViewItemMore;
                more.clickItemHandler += moreHandler;
                more.loadMoreLabel.color = new UnityEngine.Color(1f, 0.8509804f, 0.5686275f);
            }
            more.state = TableViewItemMore.State.Normal;
            return more;
        }
    }

    /// <summary>
    /// Paging for the results list comes from resultsLatestVO.tournaments rather than a tournament
    /// field.
    /// </summary>
    int ResultsGetTotalNum(List<TournamentResultsResponseVO.ResultsItem> content) {
        if (content == null) {
            return 0;
        }
        int currentPage = leaderBoardProxy.resultsLatestVO.tournaments.tournament_params.page;
        int totalPage = leaderBoardProxy.resultsLatestVO.tournaments.tournament_params.total_page;
        if (currentPage == totalPage || content.Count == 0) {
            return content.Count;
        } else {
            return content.Count + 1;
        }
    }

    /// <summary>
    /// There is no bounds check and no "more" row, so the index range rests on
    /// AlliancePowerGetTotalNum returning exactly the list count.
    /// </summary>
    ListItem AlliancePowerCellOfList(TableView tableView, int index, List<LeaderBoardPlayerVO> content) {
        TournamentAlliancePowerListItem itemCell = tableView.DequeueReusableItem(TournamentAlliancePowerListItem.TypeName) as TournamentAlliancePowerListItem;
        if (itemCell == null) {
            itemCell = tableView.CreatNewItem(DialogContentComponent.tournamentSwapPanel.tournamentRewardDetail.tournamentAlliancePower.tournamentAlliancePowerListItemTemplate) as TournamentAlliancePowerListItem;
        }

        itemCell.Data = content[index];
        return itemCell;
    }

    int AlliancePowerGetTotalNum(TableView tableView) {        
        return TournamentAlliancePowerList == null ? 0 : TournamentAlliancePowerList.Count;
    }

    /// <summary>
    /// Picks the help text key by type, and a type matching none of the four keeps the previous
    /// key. It then records the type, marks the Leaderboards tab, sets the title, resets the page,
    /// and loads page 1 with the player filter whatever the combo shows.
    /// </summary>
    void ClickLeaderBoardTypeItemHandler(string type, string title) {
        if (type == LeaderBoardResponse.MIGHT_TYPE) {
            DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.GetComponent<HelpButtonManager>().I18NHelpKey = "info.leaderboard.might.desc";
        } else if (type == LeaderBoardResponse.MIGHT_GAINED_TYPE) {
            DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.GetComponent<HelpButtonManager>().I18NHelpKey = "info.leaderboard.desc";
        } else if (type == LeaderBoardResponse.TROOP_KILLED_TYPE) {
            DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.GetComponent<HelpButtonManager>().I18NHelpKey = "info.leaderboard.troopskilled.desc";
        } else if (type == LeaderBoardResponse.GLORY_TYPE) {
            DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.GetComponent<HelpButtonManager>().I18NHelpKey = "info.leaderboard.glory.desc";
        }
        leaderboardCurrentTab = type;
        currentTab = "Leaderboards";
        DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.title.text = title;
        DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.Init();
        leaderBoardProxy.LoadLeaderBoardList(type, 1, LeaderBoardResponse.PER_PAGE, LeaderBoardResponse.THIS_WEEK, LeaderBoardResponse.FILTER_PLAYER, "chrome", true);
    }

    /// <summary>
    /// The result comes back as "updateAlliancePowerTournament", which fills
    /// TournamentAlliancePowerList.
    /// </summary>
    void OpenRewardDetailHandler() {
        leaderBoardProxy.LoadAlliancePowerTournament();
    }
}
