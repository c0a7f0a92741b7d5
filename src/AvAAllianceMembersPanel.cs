/*
 * Drives the sort controls of the AvA alliance member list. A name button, a dropdown of fields
 * and a direction button each update currentField and the currentSortBy map of field to "asc" or
 * "desc". Each also switches the highlighted header background and then raises
 * OnSearchAllianceHandler, so a listener can reload the list with those settings. InitUI must run
 * first: it fills the dropdown, seeds the map and the guard flag, and makes the first request.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class AvAAllianceMembersPanel : BasicUIPage
{
	public UIButton btnName;
	public UIPopupList cbxSearch;
	public UIButton btnSort;
	public UISprite arrow0;
	public UISlicedSprite bg0;
	public UISlicedSprite bg2;
	public AvAAllianceMemberSwapPanel swapPanel;
	public TableView tableView;
	public AllianceMembersItem itemTemplate;
	public string currentField;
	/// <summary>
	/// Per-field direction, keyed by the same strings as currentField; the sort button sets every
	/// entry at once, while the name button toggles only "name".
	/// </summary>
	public Dictionary<string,string> currentSortBy;
	
	private string btnSortDesc = "Sort_arrow_1";
	private string btnSortASC = "Sort_arrow_2"; 
	/// <summary>
	/// Guards OnSelectionChange so that dropdown events fired before InitUI do nothing.
	/// </summary>
	private bool haveInitUI = false;
	/// <summary>
	/// True after a dropdown or sort-button choice and false after a name-header click; readable
	/// through IsSelectList.
	/// </summary>
	private bool isSelectList = false;
	
	public void InitUI()
	{
		this.btnName.GetComponentInChildren<UILabel>().text = DI18n.T("dialogs.alliance.members-name");
		List<string> items = new List<string>{DI18n.T("sort.alliance.power"),DI18n.T("sort.alliance.level"),DI18n.T("sort.alliance.position"),DI18n.T("sort.alliance.joindate")};
		
		this.cbxSearch.items = items;
		// Selecting the first entry makes power the default field.
		this.cbxSearch.selection = items[0];
		
		this.haveInitUI = true;
		this.currentSortBy = new Dictionary<string,string>();
		this.currentSortBy.Add("name","desc");
		this.currentSortBy.Add("might","desc");
		this.currentSortBy.Add("memberLevel","desc");
		this.currentSortBy.Add("memberPosition","desc");
		this.currentSortBy.Add("joinDate","desc");
		this.currentField = "might";
		
		this.arrow0.spriteName = this.btnSortDesc;
		this.btnSort.GetComponentInChildren<UISlicedSprite>().spriteName = this.btnSortDesc;
		// Raises OnSearchAllianceHandler directly, so a handler has to be attached before InitUI
		// is called.
		this.OnSelectionChange();
	}
	
	public bool IsSelectList
	{
		get
		{
			return this.isSelectList;
		}
	}
	
	/// <summary>
	/// name field button clicked
	/// </summary>
	public void SortByName()
	{
		this.SetBgState(0);
		this.isSelectList = false;
		// A first click only switches the field to name; a repeated click flips its direction, and
		// the arrow then shows the result.
		this.SetSortState("name");
		
		if(this.currentSortBy["name"] == "asc")
		{
			this.arrow0.spriteName = this.btnSortASC;
		}
		else
		{
			this.arrow0.spriteName = this.btnSortDesc;
		}
		this.OnSearchAllianceHandler(this, EventArgs.Empty);
	}
	
	/// <summary>
	/// dropdown list clicked
	/// </summary>
	public void OnSelectionChange()
	{
		if(!haveInitUI)
			return;
		
		this.isSelectList = true;
		this.SetBgState(1);
		
		// Matches on localized text, so each branch works only while the dropdown items are built
		// from the same translation keys.
		if(cbxSearch.selection == DI18n.T("sort.alliance.power"))
		{
			this.SortByPower();
		}
		else if(cbxSearch.selection == DI18n.T("sort.alliance.lastlogin"))
		{
			this.SortByLastLogin();
		}
		else if(cbxSearch.selection == DI18n.T("sort.alliance.level"))
		{
			this.SortByMemberLevel();
		}
		else if(cbxSearch.selection == DI18n.T("sort.alliance.position"))
		{
			this.SortByPosition();
		}
		else if(cbxSearch.selection == DI18n.T("sort.alliance.joindate"))
		{
			this.SortByJoinDate();
		}
	}
	
	public void SortByPower()
	{
		this.currentField = "might";
		this.OnSearchAllianceHandler(this, EventArgs.Empty);
	}
	
	public void SortByLastLogin()
	{
		this.currentField = "lastlogin";
		this.OnSearchAllianceHandler(this, EventArgs.Empty);
	}
	
	public void SortByMemberLevel()
	{
		this.currentField = "memberLevel";
		this.OnSearchAllianceHandler(this, EventArgs.Empty);
	}
	
	public void SortByPosition()
	{
		this.currentField = "memberPosition";
		this.OnSearchAllianceHandler(this, EventArgs.Empty);
	}
	
	public void SortByJoinDate()
	{
		// Like the other dropdown sorts, only switches the field; the direction comes from OnSort.
		this.currentField = "joinDate";
		this.OnSearchAllianceHandler(this, EventArgs.Empty);
	}
	
	public event EventHandler OnSearchAllianceHandler;
	public void OnSort()
	{
		// The button's sprite name holds the direction: asc flips to desc and back, and the whole
		// map follows.
		if(this.btnSort.GetComponentInChildren<UISlicedSprite>().spriteName == this.btnSortASC)
		{
			this.btnSort.GetComponentInChildren<UISlicedSprite>().spriteName = this.btnSortDesc;
			UpdateSortByState(0);
		}
		else
		{
			this.btnSort.GetComponentInChildren<UISlicedSprite>().spriteName = this.btnSortASC;
			UpdateSortByState(1);
		}
		
		// Re-applies the dropdown's current field so the new direction is requested at once.
		this.OnSelectionChange();
	}
	
	private void UpdateSortByState(int state)
	{
		if(state == 0)
		{
			this.currentSortBy["name"] = "desc";
			this.currentSortBy["might"] = "desc";
			// Assigning through the indexer adds the "lastlogin" entry, which InitUI does not
			// seed.
			this.currentSortBy["lastlogin"] = "desc";
			this.currentSortBy["memberLevel"] = "desc";
			this.currentSortBy["memberPosition"] = "desc";
			this.currentSortBy["joinDate"] = "desc";
		}
		else
		{
			this.currentSortBy["name"] = "asc";
			this.currentSortBy["might"] = "asc";
			this.currentSortBy["lastlogin"] = "asc";
			this.currentSortBy["memberLevel"] = "asc";
			this.currentSortBy["memberPosition"] = "asc";
			this.currentSortBy["joinDate"] = "asc";
		}
	}
	
	/// <summary>
	/// A state of 0 highlights the name header and 1 highlights the dropdown; any other value
	/// changes nothing.
	/// </summary>
	private void SetBgState(int state)
	{
		if(state == 0)
		{
			this.bg0.gameObject.SetActive(true);
			this.bg2.gameObject.SetActive(false);
		}
		else if(state == 1)
		{
			this.bg0.gameObject.SetActive(false);
			this.bg2.gameObject.SetActive(true);
		}
	}
	
	protected void SetSortState(string key)
	{
		// For example, with currentField "might", a name click sets the field to "name" and keeps
		// its direction; a second click turns "desc" into "asc".
		if(this.currentField == key)
		{
			if(this.currentSortBy[key] == "desc")
			{
				this.currentSortBy[key] = "asc";
			}
			else
			{
				this.currentSortBy[key] = "desc";
			}
		}
		else
		{
			this.currentField = key;
		}
	}
}
