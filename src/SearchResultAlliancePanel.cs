/*
 * Alliance search result page that sets its translated texts in Start, hides the back button in
 * InitUI, and raises events when the filter or view-all buttons are used.
 */
using PrivetorUtilities;
using System;

public class SearchResultAlliancePanel : BasicUIPage
{
    public TableView tableView;
    public SearchAllianceResultItem itemTemplate;
    public UILabel lblViewAll;
    public UILabel lblFilter;
    public UILabel lblTipTitle;
    public UILabel lblTip;

    public event EventHandler ViewFilterHandler;

    public event EventHandler ViewAllAllianceHandler;

    public void Start()
    {
        this.lblViewAll.text = DI18n.T("common.viewall");
        this.lblFilter.text = DI18n.T("dialogs.alliance.recommended-filter");
        this.lblTip.text = DI18n.T("dialogs.alliance.recommended-tiptitle") + ": " + DI18n.T("dialogs.alliance.recommended-tip");
    }

    public void InitUI()
    {
        base.GoBackButton.gameObject.SetActive(false);
    }

    public void ViewFilter()
    {
        // Both events need a subscriber, since raising a null event throws.
        this.ViewFilterHandler(this, EventArgs.Empty);
    }

    public void ViewAllAlliance()
    {
        this.ViewAllAllianceHandler(this, EventArgs.Empty);
    }
}
