/*
 * Drives the member list's sorting controls: a name button, a popup of other fields, and a
 * direction button. Each action updates currentField and the per-field directions in
 * currentSortBy, then raises OnSearchAllianceHandler so a subscriber can reload the list from that
 * state. InitUI must run first, since it builds the dictionary and sets haveInitUI, without which
 * OnSelectionChange does nothing; it ends by triggering the default might, descending sort. The
 * two background sprites and isSelectList tell whether the name button or the popup picked the
 * current field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class AllianceMembersPanel : BasicUIPage {
	/// <summary>
	/// Raised without a null check, so a handler must be attached before any sort action runs.
	/// </summary>
	public event EventHandler OnSearchAllianceHandler;
  public UIButton btnName;
  public UIPopupList cbxSearch;
  public UIButton btnSort;
  public UISprite arrow0;
  public UISlicedSprite bg0;
  public UISlicedSprite bg2;
  public AllianceMemberSwapPanel swapPanel;
  public TableView tableView;
  public AllianceMembersItem itemTemplate;
  public string currentField;
  public Dictionary<string, string> currentSortBy;
  private bool haveInitUI = false;
  private bool isSelectList = false;
  private string btnSortDesc = "Sort_arrow_1";
  private string btnSortASC = "Sort_arrow_2";

  public void InitUI() {
    btnName.GetComponentInChildren<UILabel>().text = DI18n.T("dialogs.alliance.members-name");
    // Popup choices are matched back to fields by comparing the selection against these same
    // translated strings in OnSelectionChange.
    List<string> _searchList = new List<string>{DI18n.T("sort.alliance.power"), DI18n.T("sort.alliance.lastlogin"), DI18n.T("sort.alliance.level"), DI18n.T("sort.alliance.position"), DI18n.T("sort.alliance.joindate")};
    cbxSearch.items = _searchList;
    cbxSearch.selection = _searchList[0];
    haveInitUI = true;
    currentSortBy = new Dictionary<string, string>();
    currentSortBy.Add ("name","desc");
    currentSortBy.Add ("might","desc");
    currentSortBy.Add ("lastlogin","desc");
    currentSortBy.Add ("memberLevel","desc");
    currentSortBy.Add ("memberPosition","desc");
    currentSortBy.Add ("joinDate","desc");
    currentField = "might";
    arrow0.spriteName = btnSortDesc;
    btnSort.GetComponentInChildren<UISlicedSprite>().spriteName = btnSortDesc;
    OnSelectionChange();
  }

  public bool IsSelectList {
    get {
      return isSelectList;
    }
  }

  /// <summary>
  /// Pressing name while name is already the current field flips its direction; the first press
  /// only selects it.
  /// </summary>
  public void SortByName() {
    SetBgState(0);
    isSelectList = false;
    SetSortState ("name");
    if (currentSortBy["name"] == "asc") {
      arrow0.spriteName = btnSortASC;
    } else {
      arrow0.spriteName = btnSortDesc;
    }
    OnSearchAllianceHandler(this, EventArgs.Empty);
  }

  public void OnSelectionChange() {
    if(!haveInitUI) {
      return;
    }
    isSelectList = true;
    SetBgState(1);
    if (cbxSearch.selection == DI18n.T("sort.alliance.power")) {
       SortByPower();
    } else if (cbxSearch.selection == DI18n.T("sort.alliance.lastlogin")) {
      SortByLastLogin();
    } else if (cbxSearch.selection == DI18n.T("sort.alliance.level")) {
      SortByMemberLevel();
    } else if (cbxSearch.selection == DI18n.T("sort.alliance.position")) {
      SortByPosition();
    } else if (cbxSearch.selection == DI18n.T("sort.alliance.joindate")) {
      SortByJoinDate();
    }
  }

  public void SortByPower() {
    currentField = "might";
    OnSearchAllianceHandler(this, EventArgs.Empty);
  }

  public void SortByLastLogin() {
    currentField = "lastlogin";
    OnSearchAllianceHandler(this, EventArgs.Empty);
  }

  public void SortByMemberLevel() {
    currentField = "memberLevel";
    OnSearchAllianceHandler(this, EventArgs.Empty);
  }

  public void SortByPosition() {
    currentField = "memberPosition";
    OnSearchAllianceHandler(this, EventArgs.Empty);
  }

  public void SortByJoinDate() {
    // Like the other popup sorts, this only switches the field; the direction comes from the
    // sort button.
    currentField = "joinDate";
    OnSearchAllianceHandler(this, EventArgs.Empty);
  }

  /// <summary>
  /// Flips the button sprite and sets every field to the matching direction, then reruns the
  /// popup's current choice, which also switches the background to the popup state.
  /// </summary>
  public void OnSort() {
    if (btnSort.GetComponentInChildren<UISlicedSprite>().spriteName == btnSortASC) {
      btnSort.GetComponentInChildren<UISlicedSprite>().spriteName = btnSortDesc;
      UpdateSortByState(0);
    } else {
      btnSort.GetComponentInChildren<UISlicedSprite>().spriteName = btnSortASC;
      UpdateSortByState(1);
    }
    OnSelectionChange();
  }

  private void UpdateSortByState(int state) {
    if (state == 0) {
      currentSortBy["name"] = "desc";
      currentSortBy["might"] = "desc";
      currentSortBy["lastlogin"] = "desc";
      currentSortBy["memberLevel"] = "desc";
      currentSortBy["memberPosition"] = "desc";
      currentSortBy["joinDate"] = "desc";
    }
    else {
      currentSortBy["name"] = "asc";
      currentSortBy["might"] = "asc";
      currentSortBy["lastlogin"] = "asc";
      currentSortBy["memberLevel"] = "asc";
      currentSortBy["memberPosition"] = "asc";
      currentSortBy["joinDate"] = "asc";
    }
  }

  /// <summary>
  /// State 0 highlights the name button background, state 1 the popup background; any other value
  /// changes nothing.
  /// </summary>
  private void SetBgState(int state) {
    if (state == 0) {
      bg0.gameObject.SetActive(true);
      bg2.gameObject.SetActive(false);
    } else if (state == 1) {
      bg0.gameObject.SetActive(false);
      bg2.gameObject.SetActive(true);
    }
  }

  /// <summary>
  /// With currentField "might", key "name" only selects name and keeps its stored direction;
  /// calling again with "name" turns "desc" into "asc".
  /// </summary>
  protected void SetSortState(string key) {
    if (currentField == key) {
      if (currentSortBy[key] == "desc") {
        currentSortBy[key] = "asc";
      }
      else {
        currentSortBy[key] = "desc";
      }
    } else {
      currentField = key;
    }
  }
}
