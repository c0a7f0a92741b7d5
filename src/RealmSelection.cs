/*
 * Lists realms in a table view that two popup lists filter, one by language and one by server
 * type, and raises events when a row or its description button is clicked. Awake connects the
 * table's row count and row factory to the filtered list. InitUI fills the popups and realmKeys,
 * which Filter reads. Setting Realms copies the input, rebuilds the type popup from the types
 * present, and calls Filter. Filter also runs whenever either popup's selection changes, and it
 * reloads the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class RealmSelection : MonoBehaviour, IUIPage
{
	public TableView tableView;
	public RealmItem RealmItemTemplate;

	//PopupList lang and pvp type
	private List<string> langKeys;//language laber,like zh-tw,en etc.
	/// <summary>
	/// Entry 0 is the localized "all" label. Entry i+1 belongs to langKeys[i], because both lists
	/// grow together only for new languages.
	/// </summary>
	private List<string> realmKeys;//language name like English,Cahnese etc.
	
	private List<string> pvpKeys;//pvp name like all,pvp,classic,exclusive

	public UILabel lblLocale;
	public UIPopupList cbxLocale;
	
	public UILabel lblPVP;
	public UIPopupList cbxPVP;	
	
	/// <summary>
	/// Occurs when realm item selected.
	/// </summary>
	public event EventHandler<RealmItemSelectedEventArgs> RealmItemSelected;
	/// <summary>
	/// Occurs when description Clicked.
	/// </summary>
	public event EventHandler<RealmItemSelectedEventArgs> DescriptionClicked;
	
	/// <summary>
	/// Arguments when realm item selected.
	/// </summary>
	public class RealmItemSelectedEventArgs : EventArgs
	{
		private RealmVO realm;
		
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="RealmItemSelectedEventArgs"/> class.
		/// </summary>
		/// <param name='realm'>
		/// Realm.
		/// </param>
		public RealmItemSelectedEventArgs(RealmVO realm)
		{
			this.realm = realm;
		}
		
		/// <summary>
		/// Gets the realm.
		/// </summary>
		/// <value>
		/// The realm.
		/// </value>
		public RealmVO Realm
		{
			get
			{
				return this.realm;
			}
		}
	}
	
	void Awake() {
        this.lblLocale.text = PrivetorUtilities.DI18n.T("dialogs.settings.language");
		this.lblPVP.text = PrivetorUtilities.DI18n.T("common.type");
		
		this.tableView.numOfRows = TroopNumOfRows;
		this.tableView.itemForRowAtIndexPath = ItemForRowAtIndexPath;
	}
	
	public void InitUI() {
		langKeys = new List<string>();
		realmKeys = new List<string>();
		realmKeys.Add(PrivetorUtilities.DI18n.T("common.all"));
		
		//delete the same language in GameSettings.languageMapping.Values,such as en-us,en-gb,and set en
		foreach (string language in GameSettings.languageMapping.Values) {
			if (langKeys.IndexOf(language) == -1) {
				langKeys.Add(language);
				realmKeys.Add(PrivetorUtilities.HardCodeString.instance().GetLanguageList(language));
			}
		}
		
		this.cbxLocale.items = realmKeys;
		
		pvpKeys = new List<string>();
		pvpKeys.Add(PrivetorUtilities.DI18n.T("common.all"));
		this.cbxPVP.items = pvpKeys;
	}
	
	#region Property
	private IList<RealmVO> realms;
	/// <summary>
	/// The filtered subset the table displays. While it is null, the table reports zero rows.
	/// </summary>
	private IList<RealmVO> __realms;
	public IList<RealmVO> Realms
	{
		get
		{
			return new List<RealmVO>(this.realms);
		}
		set
		{
			this.realms = new List<RealmVO>(value);
			// Four counters indexed by the integer value of ServerType. Only types with a nonzero
			// count get a popup entry, in enum value order.
			List<int> realmTypeCount = new List<int>();
			realmTypeCount.Add(0);
			realmTypeCount.Add(0);
			realmTypeCount.Add(0);
			realmTypeCount.Add(0);
			
			foreach (RealmVO realm in this.realms) {
				realmTypeCount[(int)realm.ServerType]++;
			}
			
			// The first popup entry stays the localized "all" label, and Filter compares against
			// it to skip type filtering.
			this.cbxPVP.items.Clear();
			this.cbxPVP.items.Add(PrivetorUtilities.DI18n.T("common.all"));
			for (int i = 0; i < realmTypeCount.Count; i++) {
				if (realmTypeCount[i] > 0)
					this.cbxPVP.items.Add(GetStringByServerType((RealmVO.eServerType)i));
			}
			Filter();
		}
	}
	
	private string GetStringByServerType(RealmVO.eServerType type) {
		
		if (type == RealmVO.eServerType.pvp)
			return PrivetorUtilities.DI18n.T("common.pvp");
		else if (type == RealmVO.eServerType.pve)
			return PrivetorUtilities.DI18n.T("dialogs.tab.common");
		else if (type == RealmVO.eServerType.exclusive)
			return PrivetorUtilities.DI18n.T("common.exclusive");
		// pvp, pve and exclusive have their own labels, and every other type gets the classic
		// label.
		return PrivetorUtilities.DI18n.T("common.classic");
	}
	#endregion
	
	#region Event handler
	private void OnRealmItemClicked(object sender, EventArgs e)
	{
		// With no subscribers nothing is raised. Otherwise the sender is read as a RealmItem to
		// get its realm.
		if (null == RealmItemSelected) return;
		
		RealmVO realm = (sender as RealmItem).Realm;
		this.RealmItemSelected(this, new RealmItemSelectedEventArgs(realm));
	}
	
	private void OnDescriptionClicked(object sender, EventArgs e)
	{
		if (null == DescriptionClicked) return;
		
		RealmVO realm = (sender as RealmItem).Realm;
		this.DescriptionClicked(this, new RealmItemSelectedEventArgs(realm));
	}
	#endregion
	
	#region IUIPage
	public object Data
	{
		get
		{
			return null;
		}
		set
		{
		}
	}

	#region event handler
	public event EventHandler Opened;
	public event EventHandler OpeningComplete;
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;
	#endregion

	public void Open() {
		if (null != Opened)
			Opened(this, EventArgs.Empty);
	}
	
	public void Close()
	{
	}
	#endregion
	#region implements ITableViewDataSource
	private int TroopNumOfRows(TableView tableView)
	{
		if (this.__realms == null)
			return 0;
		return this.__realms.Count;
	}
	
	private IListItem ItemForRowAtIndexPath(TableView tableView, int index)
	{
		// Reuses a pooled row when one is available. Handlers are attached only when a new row is
		// created, so a recycled row keeps one subscription per event.
		RealmItem realmItem = tableView.DequeueReusableItem(RealmItem.TypeName) as RealmItem;
		if (realmItem == null)
		{
			realmItem = tableView.CreatNewItem(this.RealmItemTemplate) as RealmItem;
			realmItem.Selected += this.OnRealmItemClicked;
			realmItem.DescriptionButtonClicked += this.OnDescriptionClicked;
		}
		// The index runs within __realms, matching the count TroopNumOfRows reports.
		realmItem.Realm = this.__realms[index];
		return realmItem;
	}
	#endregion

	//popuplist event
	public void Locale_OnSelectionChanged() {
		Filter();
	}
	
	public void PVPType_OnSelectionChanged() {
		Filter();
	}
	
	private void Filter() {
		// Clearing first means that while realms is null, the table shows no rows.
		this.__realms = null;
		if (this.realms != null) {
			string lang = this.cbxLocale.selection;
			string pvpType = this.cbxPVP.selection;
			this.__realms = (this.realms as List<RealmVO>).FindAll(x => {
					// A realm passes when the type popup shows "all" or the realm's server-type
					// label, and the locale popup shows "all", equals the realm's Language, or
					// contains it as a substring.
					if (pvpType == this.cbxPVP.items[0] || pvpType == GetStringByServerType(x.ServerType)) {
						if (lang == this.realmKeys[0] || lang == x.Language || lang.Contains(x.Language)) {
							return true;
						}
					}
					return false;
			});
		}
		
		// Resets the table position, then rebuilds its rows from the new __realms.
		this.tableView.ResetPosition();
		this.tableView.ReloadData();
	}
}
