/*
 * Alliance browser page with a search box, a name column that sorts by name, and a popup list that
 * sorts by power, members or open enrollment. Every search or sort change updates currentField,
 * currentSortBy or currentSearch and raises OnSearchAllianceHandler, so a listener can issue the
 * query. The table is then emptied for the new results. The chosen list field is also copied to
 * BrowseAllianceItem's shared searchState so each row shows the matching value. InitUI must run
 * first, since it creates the sort table and sets the defaults.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class BrowseAlliance : BasicUIPage {
    public UIInput txtSearch;
    public UIImageButton btnSearch;
    public UILabel lblNo;
    public UIButton btnName;
    public UILabel lblAllianceName;
    public UISprite a0;
    public UISprite a1;
    public UISlicedSprite b0;
    public UISlicedSprite b1;
    public UIPopupList cbxSearch;
    public TableView tableView;
    public BrowseAllianceItem itemTemplate;
    public TableViewItemMore itemMoreTemplate;    

    public int currentPage = 1;
    public int total = 1;
    public string currentField;
    public Dictionary<string, string> currentSortBy;
    public string currentSearch;
    protected string defaultString;
    string btnDesc = "Sort_arrow_1";
    string btnASC = "Sort_arrow_2";
    /// <summary>
    /// Stays false until InitUI finishes, so OnSelectionChange ignores popup events fired earlier.
    /// </summary>
    bool haveInitUI = false;
    bool isSelectList = false;

    public event EventHandler OnSearchAllianceHandler;

    public void Awake() {
    }

    public void InitUI() {
        btnSearch.GetComponentInChildren<UILabel>().text = DI18n.T("common.search");
        txtSearch.label.text = DI18n.T("common.search");
        lblNo.text = DI18n.T("common.number-abbreviation");
        lblAllianceName.text = DI18n.T("common.alliancename");

        List<string> list = new List<string>() {
            DI18n.T("sort.alliance.power"),
            DI18n.T("sort.alliance.members"),
            DI18n.T("sort.alliance.enrollment")
        };

        // Assigning the selection can raise the popup's change callback; haveInitUI is set only
        // afterwards, so that call returns early instead of searching.
        cbxSearch.items = list;
        cbxSearch.selection = list[0];

        haveInitUI = true;
        // One direction per sortable field, each starting as "desc".
        currentSortBy = new Dictionary<string, string>();
        currentSortBy.Add("name", "desc");
        currentSortBy.Add("might", "desc");
        currentSortBy.Add("member_count", "desc");
        currentSortBy.Add("open_enrollment", "desc");
        // Captured after the label shows the localized hint, so SearchAlliance can tell an
        // untouched box from typed text.
        defaultString = txtSearch.label.text;
        currentField = "might";
        BrowseAllianceItem.searchState = "might";
        btnSearch.isEnabled = true;
    }

    public bool IsSelectList {
        get { return isSelectList; }
    }

    /// <summary>
    /// Shows the name background, then either switches to name or, if name is already the field,
    /// flips its direction: coming from might, the first press keeps "desc" and the second gives
    /// "asc".
    /// </summary>
    public void SortByName() {
        SetBgState(0);
        isSelectList = false;
        SetSortState("name");
        if (currentSortBy["name"] == "asc") {
            a0.spriteName = btnASC;
        } else {
            a0.spriteName = btnDesc;
        }
        // Raised with no null check, so a listener must be subscribed before the button is used.
        OnSearchAllianceHandler(this, EventArgs.Empty);
        tableView.RemoveAll(true);
    }

    public void OnSelectionChange() {
        if (!haveInitUI) {
            return;
        }
        isSelectList = true;
        SetBgState(1);
        // The selection is matched against the same localized strings that filled the list in
        // InitUI.
        if (cbxSearch.selection == DI18n.T("sort.alliance.power")) {
            SortByPower();
        } else if (cbxSearch.selection == DI18n.T("sort.alliance.members")) {
            SortByMember();
        } else if (cbxSearch.selection == DI18n.T("sort.alliance.enrollment")) {
            SortByEnrollment();
        }
    }

    public void SortByPower() {
        BrowseAllianceItem.searchState = "might";
        currentField = "might";
        OnSearchAllianceHandler(this, EventArgs.Empty);
    }

    public void SortByMember() {
        BrowseAllianceItem.searchState = ("member_count");
        currentField = "member_count";
        OnSearchAllianceHandler(this, EventArgs.Empty);
    }

    public void SortByEnrollment() {
        BrowseAllianceItem.searchState = "open_enrollment";
        currentField = "open_enrollment";
        OnSearchAllianceHandler(this, EventArgs.Empty);
    }

    /// <summary>
    /// Flips the list arrow and sets might, member count and enrollment to one shared direction,
    /// then repeats the search for the current popup choice.
    /// </summary>
    public void SetState() {
        if (a1.spriteName == btnASC) {
            a1.spriteName = btnDesc;
            UpdateSortByState(0);
        } else {
            a1.spriteName = btnASC;
            UpdateSortByState(1);
        }
        OnSelectionChange();
        tableView.RemoveAll(true);
    }

    void UpdateSortByState(int state) {
        if (state == 0) {
            currentSortBy["might"] = "desc";
            currentSortBy["member_count"] = "desc";
            currentSortBy["open_enrollment"] = "desc";
        } else {
            currentSortBy["might"] = "asc";
            currentSortBy["member_count"] = "asc";
            currentSortBy["open_enrollment"] = "asc";
        }
    }

    public void SetBgState(int state) {
        if (state == 0) {
            b0.gameObject.SetActive(true);
            b1.gameObject.SetActive(false);
        } else if (state == 1) {
            b0.gameObject.SetActive(false);
            b1.gameObject.SetActive(true);
        }
    }

    public void SearchAlliance() {
        // The default hint text counts as an empty search.
        currentSearch = string.Empty;
        if (txtSearch.text != defaultString) {
            currentSearch = txtSearch.text;
        }
        OnSearchAllianceHandler(this, EventArgs.Empty);
        tableView.RemoveAll(true);
    }

    protected void SetSortState(string key) {
        if (currentField == key) {
            if (currentSortBy[key] == "desc") {
                currentSortBy[key] = "asc";
            } else {
                currentSortBy[key] = "desc";
            }
        } else {
            currentField = key;
        }
    }
}
