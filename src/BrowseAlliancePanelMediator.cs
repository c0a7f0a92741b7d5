/*
 * Shows a paged list of alliances loaded through AllianceProxy, 10 per request. A search resets to
 * page 1 and disables the search button; the answer arrives as a "search_all_alliance_result"
 * notification, whose alliances are appended to cacheAlliances before the table is reloaded.
 * GetTotalNum adds a trailing "more" row while pages remain, and tapping it requests the next
 * page. Tapping an alliance opens its details dialog, and "sendAllAlliance" notifications forward
 * explicit query parameters to the proxy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using PrivetorUtilities;

public class BrowseAlliancePanelMediator : DialogMediator<BrowseAlliance>
{
    public const string NAME = "BrowseAllianceMediator";

    public DialogsProxy dialogProxy;

    public AllianceProxy allianceProxy;

    private int currentPage;

    /// <summary>
    /// Alliances from all pages loaded so far, in arrival order; the table rows index into it
    /// directly.
    /// </summary>
    private List<AllianceVO> cacheAlliances;

    public BrowseAlliancePanelMediator()
        : base(NAME, "browseAlliancePanel")
    {
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        allianceProxy = Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
        cacheAlliances = new List<AllianceVO>();

        DialogContentComponent.OnSearchAllianceHandler += HandleDialogContentComponentOnSearchAllianceHandler;
        DialogContentComponent.tableView.itemForRowAtIndexPath = CellOfList;
        DialogContentComponent.tableView.numOfRows = GetTotalNum;

        DialogContentComponent.currentPage = 1;
        DialogContentComponent.InitUI();
    }

    private void HandleDialogContentComponentlistonEndHandler(object sender, EventArgs e)
    {
        // The page is incremented before the request; the response later overwrites it with the
        // page the server returns.
        SearchAlliance(++DialogContentComponent.currentPage);
    }

    private void HandleDialogContentComponentOnSearchAllianceHandler(object sender, EventArgs e)
    {
        DialogContentComponent.currentPage = 1;
        // The search button is re-enabled only when a result notification arrives for this dialog.
        DialogContentComponent.btnSearch.isEnabled = false;
        SearchAlliance(DialogContentComponent.currentPage);
    }


    void SearchAlliance(int page = 1)
    {
        bool isRequest = false;
        // Page 1 starts a fresh list; a page above total sends no request.
        if (page == 1)
        {
            cacheAlliances.Clear();
            isRequest = true;
        }
        else if (page > DialogContentComponent.total)
        {
            isRequest = false;
        }
        else
        {
            isRequest = true;
        }
        if (isRequest)
        {
            // Page and count are passed as strings; the sort order is the one stored for the
            // current search field.
            allianceProxy.GetAllAlliance(page + "", "" + 10,
                                         DialogContentComponent.currentSearch,
                                         DialogContentComponent.currentField,
                                         DialogContentComponent.currentSortBy[DialogContentComponent.currentField],
                                         false);
        }
    }


    private void HandleDialogContentComponentlistclickItemHandler(object sender, ListItem.ItemEventArgs e)
    {
        allianceProxy.isViewAllAlliance = true;
        Dictionary<string, object> objs = new Dictionary<string, object>();
        objs["dialogId"] = "browseAlliancePanel";
        objs["vo"] = (e.body as AllianceVO);
        dialogProxy.OpenDialog("allianceDetailsInfo", objs, false);
        allianceProxy.SaveAllianceStepLogs("click_browse_alliance_item");
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> notificationInterests = base.ListNotificationInterests();
        notificationInterests.Add("search_all_alliance_result");
        notificationInterests.Add("sendAllAlliance");
        return notificationInterests;
    }


    public override void HandleNotification(PureMVC.Interfaces.INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "search_all_alliance_result":
                // Results are ignored unless this dialog is the one currently open.
                if (dialogProxy != null && dialogProxy.CurrentOpenedDialogID == "browseAlliancePanel")
                {
                    // Clears again on page 1 in case results arrived in between, so the first page
                    // is never appended twice.
                    if (DialogContentComponent.currentPage == 1)
                    {
                        cacheAlliances.Clear();
                    }
                    CreateAllianceResponse vo = notification.Body as CreateAllianceResponse;
                    List<AllianceVO> list = vo.alliances;
                    DialogContentComponent.currentPage = vo.page;
                    DialogContentComponent.total = vo.total;

                    cacheAlliances.AddRange(list);
                    DialogContentComponent.tableView.ReloadData();
                    DialogContentComponent.btnSearch.isEnabled = true;
                }
                break;
            case "sendAllAlliance":
                if (dialogProxy != null && dialogProxy.CurrentOpenedDialogID == "browseAlliancePanel")
                {
                    Dictionary<string, string> strOrder = notification.Body as Dictionary<string, string>;
                    allianceProxy.GetAllAlliance(strOrder["page"], strOrder["count"], strOrder["q"], strOrder["sort"], strOrder["order"], true);
                }
                break;
        }
    }

    private void AddRanking(List<AllianceVO> allianceList)
    {
    }

    private ListItem CellOfList(TableView tableView, int index)
    {
        // Any index past the cached alliances is the "more" row.
        if (index < cacheAlliances.Count)
        {
            BrowseAllianceItem item = tableView.DequeueReusableItem(BrowseAllianceItem.TypeName) as BrowseAllianceItem;
            if (item == null)
            {
                item = tableView.CreatNewItem(DialogContentComponent.itemTemplate) as BrowseAllianceItem;
                item.clickItemHandler += HandleDialogContentComponentlistclickItemHandler;
            }
            item.Data = cacheAlliances[index];
            return item;
        }
        else
        {
            TableViewItemMore moreItem = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
            if (moreItem == null)
            {
                moreItem = tableView.CreatNewItem(DialogContentComponent.itemMoreTemplate) as TableViewItemMore;
                moreItem.clickItemHandler += HandleDialogContentComponentlistonEndHandler;
                // Text color is set once, when the item is created.
                moreItem.loadMoreLabel.color = new Color(80 / 255f, 48 / 255f, 27 / 255f);
            }
            // Reused "more" rows are reset to their normal state.
            moreItem.state = TableViewItemMore.State.Normal;
            return moreItem;
        }
    }

    private int GetTotalNum(TableView tableView)
    {
        if (cacheAlliances == null || DialogContentComponent == null)
        {
            return 0;
        }
        // Example: 20 cached alliances on page 2 of 5 give 21 rows, the last being "more"; on page
        // 5 of 5 no "more" row is added, and an empty cache gives 0 rows.
        if (DialogContentComponent.currentPage == DialogContentComponent.total || cacheAlliances.Count == 0)
        {
            return cacheAlliances.Count;
        }
        return cacheAlliances.Count + 1;
    }
}
