/*
 * Drives a three-tab mail list (mails, reports, sent) that loads rows page by page from
 * AvAMailProxy and shows them in a TableView. Awake registers the tabs and hands the table its
 * row, count, select and deselect callbacks. GenerateContents fetches one page and refreshes
 * totalCount, and GetTotalNum reads that count to decide whether to add a trailing "load more"
 * row. Tapping that row calls LoadMoreMails, which appends the next page. Selected rows are
 * tracked by mail id in selectIds, and the delete and mark-as-read events fire only when that list
 * is not empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PrivetorUtilities;

public class AvAMailListDialog : MonoBehaviour
{
    public ButtonsListNavigation Navigation;
    public UIImageButton EditButton;
    public UIImageButton QuitEditButton;
    public UIImageButton DeleteButton;
    public UIImageButton DeleteAllButton;
    public UIImageButton MarkButton;
    public AvAMailListItem mailListItemTemplate;
    public TableViewItemMore mailListItemMoreTemplate;
    public TableView tableView;
    /// <summary>
    /// Loaded rows in display order. Row index N in the table maps to objectList[N], except for the
    /// extra "more" row past the end.
    /// </summary>
    public List<object> objectList;
    public UILabel lblNoMessage;
    public UILabel lblMessageNum;
    public ArrayList contents;
    /// <summary>
    /// Last page requested from the proxy. It starts at 1, and LoadMoreMails recomputes it from the
    /// row count before asking for more.
    /// </summary>
    private int currentPage = 1;
    /// <summary>
    /// Server-side total for the current tab, overwritten by every GenerateContents call and
    /// reduced locally on delete.
    /// </summary>
    private int totalCount;
    public List<long> selectIds;
    public event System.EventHandler ComposeButtonPressed;
    public event System.EventHandler EditButtonPressed;
    public event System.EventHandler QuitEditButtonPressed;
    public event System.EventHandler <System.EventArgs> DeleteSelectButtonPressed;
    public event System.EventHandler<System.EventArgs> DeleteAllPressed;
    public event System.EventHandler<System.EventArgs> MarkAsReadButtonPressed;

    /// <summary>
    /// Tab currently shown. At -1 GenerateContents falls to its default, which is the "Mail" query.
    /// </summary>
    public int currentIndex = -1;

    public void ClearSelectIds()
    {
        selectIds.Clear();
    }

    private void Awake()
    {
        // Creates the lists before any table callback can read them and wires the table to this
        // dialog. Tabs are added in the order 0 Mail, 1 Report, 2 Sent, which must match the index
        // mapping in GenerateContents and UpdateMessageCountAndPageWhenDelete.
        Navigation.Width = 612f;
        Navigation.ButtonSelected += this.OnNavigationButtonSelected;
        DeleteButton.GetComponentInChildren<UILabel>().text = PrivetorUtilities.DI18n.T("common.delete");
        MarkButton.GetComponentInChildren<UILabel>().text = PrivetorUtilities.DI18n.T("common.message-markasread");
        selectIds = new List<long>();
        objectList = new List<object>();
        ArrayList pageNameList = new ArrayList();
        pageNameList.Add (PrivetorUtilities.DI18n.T("common.message-mails"));
        pageNameList.Add (PrivetorUtilities.DI18n.T("common.reports"));
        pageNameList.Add (PrivetorUtilities.DI18n.T("dialogs.tab.sent"));
        for (int i = 0; i < pageNameList.Count; ++i)
        {
            Navigation.AddPageAt(i,i.ToString(), pageNameList[i].ToString());
        }
        lblNoMessage.text = PrivetorUtilities.DI18n.T("dialogs.message.nomessagetip");
        tableView.itemForRowAtIndexPath = this.CellOfMessageList;
        tableView.numOfRows = this.GetTotalNum;
        tableView.selectRow = this.SelectRow;
        tableView.deselectRow = this.DeSelectRow;
        // Starts outside edit mode, so only the delete-all button is visible.
        this.QuitEditButton.gameObject.SetActive(false);
        this.DeleteButton.gameObject.SetActive(false);
        this.DeleteAllButton.gameObject.SetActive(true);
        this.MarkButton.gameObject.SetActive(false);
    }
    public UILabel lblEdit;
    public UILabel lblQuitEditButton;
    // Use this for initialization
    void Start()
    {
        this.lblEdit.text = PrivetorUtilities.DI18n.T("common.edit");
        this.lblQuitEditButton.text = PrivetorUtilities.DI18n.T("common.cancel");
    }
    private void OnEditButtonPressed()
    {
        if (EditButtonPressed != null)
        {
            this.EditButtonPressed(this, System.EventArgs.Empty);
        }
    }

    private void OnQuitEditButtonPressed()
    {
        this.QuitEditButtonPressed(this, System.EventArgs.Empty);
    }
    private void OnComposeButtonPressed()
    {
        this.ComposeButtonPressed(this, System.EventArgs.Empty);
    }

    public void SetHandlers(Dictionary<string, System.EventHandler<ListItem.ItemEventArgs>> handler)
    {
        tableView.SetHandlers(handler);
    }

    private void OnDeleteSelectButtonPressed()
    {
        if(this.selectIds.Count >0 ){
            // Raised only when at least one row is selected, so handlers can assume selectIds is
            // non-empty.
            this.DeleteSelectButtonPressed(this, System.EventArgs.Empty);
        }
    }
    private void OnDeleteAllPressed()
    {
        this.DeleteAllPressed(this, System.EventArgs.Empty);
    }
    private void OnMarkAsReadButtonPressed()
    {
        if(this.selectIds.Count >0 ){
            this.MarkAsReadButtonPressed(this, System.EventArgs.Empty);
        }
    }
 
    private void OnNavigationButtonSelected(object target, ButtonsListNavigation.EventArgs args)
    {
        this.Navigation.OpenPageAt(args.SelectedButtonIndex);
    }

    /// <summary>
    ///  <para>called by tableView, adds the row's mail id to the selection</para>
    /// </summary>
    /// <param name='tableView'>
    ///  the table view.
    /// </param>
    /// <param name='index'>
    ///  position.
    /// </param>
    private void SelectRow(TableView tableView, int index)
    {
        AvAMailVO vo= this.objectList[index] as AvAMailVO;
        // The IndexOf check keeps each id in the selection at most once, even if the table reports
        // the same row twice.
        if(this.selectIds.IndexOf(vo.id) < 0){
            this.selectIds.Add(vo.id);
        }

    }

        
    /// <summary>
    ///  <para> called by TableView, deselectRow</para>
    /// </summary>
    /// <param name='tableView'>
    ///  the table view.
    /// </param>
    /// <param name='index'>
    ///  deselectRow, position.
    ///</param>
    private void DeSelectRow(TableView tableView, int index)
    {
        AvAMailVO vo= this.objectList[index] as AvAMailVO;
        // List.Remove deletes the first match and does nothing if the id was never selected.
        this.selectIds.Remove(vo.id);
    }


    /// <summary>
    /// Builds the view for one table row. An index inside objectList gets a mail item bound to that
    /// row's data. Any index past the end gets the "load more" item.
    /// </summary>
    private ListItem CellOfMessageList(TableView tableView, int index)
    {
        if (index < this.objectList.Count)
        {
            // Reuses a pooled item of the same type when one is available. Handlers and the label
            // colour are set only when a new item is created, so a recycled item is never
            // subscribed twice.
            AvAMailListItem listItem = tableView.DequeueReusableItem(AvAMailListItem.TypeName) as AvAMailListItem;
            if (listItem == null)
            {
                listItem = tableView.CreatNewItem(this.mailListItemTemplate) as AvAMailListItem;
                listItem.SetHandlers(tableView.eventHandlers);
            }
            listItem.Data = this.objectList[index];
            return listItem;
        }
        else
        {
            TableViewItemMore itemMore = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
            if (itemMore == null)
            {
                itemMore = tableView.CreatNewItem(this.mailListItemMoreTemplate) as TableViewItemMore;
                itemMore.clickItemHandler += this.OnListEndHandler;
                itemMore.loadMoreLabel.color = new Color(80f / 255f, 48f / 255f, 27f / 255f);
            }
            // A recycled "more" item may still carry a previous state, so it is reset to Normal
            // each time it is shown.
            itemMore.state = TableViewItemMore.State.Normal;
            return itemMore;
        }
    }

    /// <summary>
    /// Gets the total number.
    /// </summary>
    /// <returns>The total number.</returns>
    private int GetTotalNum(TableView tableView)
    {
        if (this.objectList == null)
        {
            return 0;
        }
        // Adds one row for the "load more" cell while more mails remain on the server. Example: 10
        // loaded of 25 gives 11 rows, and row 10 becomes the "more" cell. With 0 loaded no extra
        // row is added.
        return this.objectList.Count < this.totalCount && this.objectList.Count != 0 ? this.objectList.Count + 1 : this.objectList.Count;
    }

    private void OnListEndHandler(object sender, System.EventArgs e)
    {
        this.LoadMoreMails();
    }

    private void LoadMoreMails()
    {
        if (this.objectList.Count < this.totalCount)
        {
            // Works out the page from the number of loaded rows at 10 per page. Example: 20 rows
            // gives ceil(2.0) = 2, and the pre-increment below then requests page 3.
            this.currentPage = Mathf.CeilToInt(this.objectList.Count / 10.0f);
            this.UpdateMessageList(++currentPage);
        }
    }

    /// <summary>
    /// Resets the dialog to page 1 of the given tab (negative values become 0). The list is cleared
    /// and the scroll position reset before UpdateMessageList appends the fresh rows.
    /// </summary>
    public void SetContent(int index)
    {
        index = index < 0 ? 0 : index;
        this.objectList.Clear();
        tableView.ResetPosition();
        this.currentPage = 1;
        this.currentIndex = index;
        this.UpdateMessageList(currentPage);
    }

    /// <summary>
    /// After a delete, lowers the local total by delTotal. If the server still holds more than is
    /// loaded, the list is cleared and refilled with the current page, taking totalCount from that
    /// response. Unknown type values fall back to "Mail".
    /// </summary>
    public void UpdateMessageCountAndPageWhenDelete(int type, int delTotal = 1)
    {
        this.totalCount -= delTotal;
        if (this.objectList.Count < this.totalCount)
        {
            this.objectList.Clear();
            string identity = "";
            switch (type)
            {
                case 0:
                    identity = "Mail";
                    break;
                case 1:
                    identity = "Report";
                    break;
                case 2:
                    identity = "Sent";
                    break;
                default:
                    identity = "Mail";
                    break;
            }
            Hashtable hash = AvAMailProxy.GetInstance().QueryTotalMailsByTypeAndPage(identity, this.currentPage);
            this.totalCount = (int)hash["totalCount"];
            ArrayList temList = (ArrayList)hash["contentList"];
            this.objectList.AddRange(new List<object>(temList.ToArray()));
        }
    }

    /// <summary>
    /// Appends the requested page to objectList rather than replacing it. Callers clear the list
    /// first when they need a fresh view.
    /// </summary>
    public void UpdateMessageList(int page)
    {
        Hashtable hash = this.GenerateContents(this.currentIndex, page);
        ArrayList temList = (ArrayList)hash["contentList"];
        this.objectList.AddRange(new List<object>(temList.ToArray()));
        // With no rows, the table is hidden and the no-message tip is shown instead.
        if (this.objectList.Count <= 0)
        {
            lblNoMessage.gameObject.SetActive(true);
            this.tableView.Visible = false;
        }
        else
        {
            lblNoMessage.gameObject.SetActive(false);
            this.tableView.Visible = true;
            tableView.ReloadData();
        }
    }

    /// <summary>
    /// Maps a tab index to the proxy's mail type (0 Mail, 1 Report, 2 Sent, anything else Mail) and
    /// fetches one page. As a side effect it stores the response's totalCount, which GetTotalNum
    /// and LoadMoreMails rely on.
    /// </summary>
    private Hashtable GenerateContents(int navigationIndex = -1, int page = 1)
    {
        Hashtable hash;
        switch (navigationIndex)
        {
            case 0:
                hash = AvAMailProxy.GetInstance().QueryMailsByType("Mail", page);
                break;
            case 1:
                hash = AvAMailProxy.GetInstance().QueryMailsByType("Report", page);
                break;
            case 2:
                hash = AvAMailProxy.GetInstance().QueryMailsByType("Sent", page);
                break;
            default:
                hash = AvAMailProxy.GetInstance().QueryMailsByType("Mail", page);
                break;
        }
        this.totalCount = (int)hash["totalCount"];
        return hash;
    }

    /// <summary>
    /// Re-opens the current tab at page 1. With isInit false the list is cleared first. With isInit
    /// true the page is appended unless the tab index has changed.
    /// </summary>
    public void SetContent(bool isInit = false)
    {
        if (isInit)
        {
            this.OpenPageAt(this.currentIndex, null, 1, false);
        }
        else
        {
            this.OpenPageAt(this.currentIndex, null, 1, true);
        }
    }
    /// <summary>
    /// argsHash currentIndex viewPage
    /// </summary>
    /// <param name="argsHash"></param>
    public void SetContent(Hashtable argsHash)
    {
        // Both keys must be present and hold ints, because the unboxing casts throw otherwise.
        int temCurrentIndex = (int)argsHash["currentIndex"];
        int tempViewPage = (int)argsHash["viewPage"];
        this.OpenPageAt(temCurrentIndex, null, tempViewPage, false);
    }
    public void OpenPageAt(int index, object data = null, int page = 1, bool noApped = false)
    {
        index = index < 0 ? 0 : index;
        this.Navigation.OpenPageAt(index, data);
        Hashtable hash = this.GenerateContents(index, page);
        // The list is cleared when a replace is requested or the tab changed. This check has to
        // run before currentIndex is updated at the end of the method.
        if (noApped || this.currentIndex != index)
        {
            this.objectList.Clear();
        }
        // Rows come from the hash returned by GenerateContents.
        ArrayList temList = (ArrayList)hash["contentList"];
        this.objectList.AddRange(new List<object>(temList.ToArray()));
        if (this.objectList.Count <= 0)
        {
            lblNoMessage.gameObject.SetActive(true);
            this.tableView.Visible = false;
        }
        else
        {
            lblNoMessage.gameObject.SetActive(false);
            this.tableView.Visible = true;
            tableView.ReloadData();
        }
        if (currentIndex != index)
            currentIndex = index;
    }
}
