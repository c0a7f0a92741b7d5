/*
 * Drives the alliance browse and search panel. InitUI resets the search text, fills the sort popup
 * and the map of sort directions per field, then triggers the first search through
 * OnSelectionChange. Each sort or search action updates currentField, currentSearch or
 * currentSortBy, raises OnSearchAllianceHandler so a listener can run the query from those public
 * fields, and then clears tableView. There are two sort modes: the name header toggles the
 * direction of one field, while the popup picks a field and the sort button flips every direction
 * at once. OnSearchAllianceHandler needs a subscriber before any of these run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class AllianceSearchAllPanel : BasicUIPage
{
    public event EventHandler OnSearchAllianceHandler;
    public UIInput txtSearch;
    public UILabel lblSearch;
    public UILabel lblNo;
    public UILabel lblAllianceName;
    public UIPopupList cbxSearch;
    public UIButton btnSort;
    public UISprite arrow0;
    public UISlicedSprite bg1;
    public UISlicedSprite bg3;

    public AllianceSearchSwapPanel swapPanel;
    public TableView tableView;
    public BrowseAllianceItem itemTemplate;
    public TableViewItemMore itemMoreTemplate;

    /// <summary>
    /// Holds the server field the results are ordered by, which is always one of the keys in
    /// currentSortBy.
    /// </summary>
    public string currentField;
    /// <summary>
    /// Maps each sortable field to "asc" or "desc". InitUI creates all six keys and later code
    /// indexes them directly, so InitUI must run before any sort.
    /// </summary>
    public Dictionary<string, string> currentSortBy;

    public string currentSearch;
    /// <summary>
    /// True when the popup drove the last sort and false after a sort from the name header.
    /// </summary>
    private bool isSelectList = false;
    /// <summary>
    /// Keeps OnSelectionChange from acting on popup change callbacks before InitUI has filled the
    /// items and the direction map.
    /// </summary>
    private bool haveInitUI = false;

    public int currentPage = 1;
    public int total = 1;

    /// <summary>
    /// Sprite names for the descending and ascending arrows. OnSort also reads the sort button's
    /// current sprite to tell which direction is active.
    /// </summary>
    private string btnSortDesc = "Sort_arrow_1";
    private string btnSortASC = "Sort_arrow_2";

    /// <summary>
    /// SearchAlliance treats input equal to this value as no query and leaves currentSearch empty.
    /// </summary>
    protected string defaultString;

    public void InitUI()
    {
        currentSearch = string.Empty;
        txtSearch.text = string.Empty;
        txtSearch.label.text = DI18n.T("common.search");
        lblSearch.text = DI18n.T("common.search");
        lblNo.text = DI18n.T("common.number-abbreviation");
        lblAllianceName.text = DI18n.T("common.alliancename");
        List<string> items = new List<string>() { DI18n.T("sort.alliance.power"), DI18n.T("sort.alliance.members"),
            DI18n.T("sort.alliance.diplomacy"),DI18n.T("sort.alliance.creator"),DI18n.T("sort.alliance.distance") };

        currentSortBy = new Dictionary<string, string>();
        currentSortBy.Add("name", "desc");
        currentSortBy.Add("might", "desc");
        currentSortBy.Add("member_count", "desc");
        currentSortBy.Add("friend", "desc");
        currentSortBy.Add("overlord_name", "desc");
        currentSortBy.Add("distance_level", "desc");

        cbxSearch.items = items;
        // Selecting the first item makes power the initial sort, which matches the currentField
        // set below.
        cbxSearch.selection = items[0];
        haveInitUI = true;

        currentField = "might";
        // Copies the field into BrowseAllianceItem's static searchState. Later sort changes in
        // this class do not update it.
        BrowseAllianceItem.searchState = currentField;

        arrow0.spriteName = btnSortDesc;
        btnSort.GetComponentInChildren<UISlicedSprite>().spriteName = btnSortDesc;

        // Runs the initial search now that haveInitUI is true.
        OnSelectionChange();
    }

    public bool IsSelectList
    {
        get
        {
            return isSelectList;
        }
    }

    public void SortByName()
    {
        SetBgState(0);

        isSelectList = false;

        // For example, while currentField is "might", the first click only switches currentField
        // to "name" and keeps its stored direction. A second click flips "name" from "desc" to
        // "asc" and shows the ascending arrow.
        SetSortState("name");
        if (currentSortBy["name"] == "asc")
        {
            arrow0.spriteName = btnSortASC;
        }
        else
        {
            arrow0.spriteName = btnSortDesc;
        }

        OnSearchAllianceHandler(this, EventArgs.Empty);
        tableView.RemoveAll(true);
    }

    public void OnSelectionChange()
    {
        if (!haveInitUI)
        {
            return;
        }

        isSelectList = true;
        SetBgState(1);

        // Matching compares against translated labels, so these keys must be the same ones used to
        // build the items in InitUI. A selection matching none of them raises no search, but the
        // table is still cleared.
        if (cbxSearch.selection == DI18n.T("sort.alliance.power"))
        {
            SortByPower();
        }
        else if (cbxSearch.selection == DI18n.T("sort.alliance.members"))
        {
            SortByMember();
        }
        else if (cbxSearch.selection == DI18n.T("sort.alliance.diplomacy"))
        {
            SortByFriend();
        }
        else if (cbxSearch.selection == DI18n.T("sort.alliance.creator"))
        {
            SortByOverLoad();
        }
        else if (cbxSearch.selection == DI18n.T("sort.alliance.distance"))
        {
            SortByDistance();
        }

        tableView.RemoveAll(true);
    }

    public void SortByPower()
    {
        currentField = "might";
        OnSearchAllianceHandler(this, EventArgs.Empty);
    }

    public void SortByMember()
    {
        currentField = "member_count";
        OnSearchAllianceHandler(this, EventArgs.Empty);
    }

    public void SortByFriend()
    {
        currentField = "friend";
        OnSearchAllianceHandler(this, EventArgs.Empty);
    }

    public void SortByOverLoad()
    {
        currentField = "overlord_name";
        OnSearchAllianceHandler(this, EventArgs.Empty);
    }

    public void SortByDistance()
    {
        currentField = "distance_level";
        OnSearchAllianceHandler(this, EventArgs.Empty);
    }

    /// <summary>
    /// State 0 shows bg1, used by the name sort, and state 1 shows bg3, used by the popup. Any
    /// other value changes nothing.
    /// </summary>
    private void SetBgState(int state)
    {
        if (0 == state)
        {
            bg1.gameObject.SetActive(true);
            bg3.gameObject.SetActive(false);
        }
        else if (1 == state)
        {
            bg1.gameObject.SetActive(false);
            bg3.gameObject.SetActive(true);
        }
    }

    public void SearchAlliance()
    {
        currentSearch = string.Empty;
        // If the input equals defaultString, the search is sent with an empty currentSearch.
        if (txtSearch.text != defaultString)
        {
            currentSearch = txtSearch.text;
        }
        OnSearchAllianceHandler(this, EventArgs.Empty);
        tableView.RemoveAll(true);
    }

    public void OnSort()
    {
        // If the button shows the ascending arrow, it switches to descending and all six fields
        // become "desc". Otherwise all six become "asc". OnSelectionChange then reruns the popup's
        // current sort with the new directions and switches the panel back to popup mode.
        if (btnSort.GetComponentInChildren<UISlicedSprite>().spriteName == btnSortASC)
        {
            btnSort.GetComponentInChildren<UISlicedSprite>().spriteName = btnSortDesc;
            UpdateSortByState(0);
        }
        else
        {
            btnSort.GetComponentInChildren<UISlicedSprite>().spriteName = btnSortASC;
            UpdateSortByState(1);
        }
        OnSelectionChange();
    }

    private void UpdateSortByState(int state)
    {
        if (state == 0)
        {
            currentSortBy["name"] = "desc";
            currentSortBy["might"] = "desc";
            currentSortBy["member_count"] = "desc";
            currentSortBy["friend"] = "desc";
            currentSortBy["overlord_name"] = "desc";
            currentSortBy["distance_level"] = "desc";
        }
        else
        {
            currentSortBy["name"] = "asc";
            currentSortBy["might"] = "asc";
            currentSortBy["member_count"] = "asc";
            currentSortBy["friend"] = "asc";
            currentSortBy["overlord_name"] = "asc";
            currentSortBy["distance_level"] = "asc";
        }
    }

    /// <summary>
    /// Clicking the active field flips its direction. Clicking another field only makes it active
    /// and keeps the direction it already had.
    /// </summary>
    protected void SetSortState(string key)
    {
        if (currentField == key)
        {
            if (currentSortBy[key] == "desc")
            {
                currentSortBy[key] = "asc";
            }
            else
            {
                currentSortBy[key] = "desc";
            }
        }
        else
        {
            currentField = key;
        }
    }
}
