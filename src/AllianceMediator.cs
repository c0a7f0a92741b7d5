/*
 * Drives the alliance dialog's members and all-alliances tabs, leaving the info and reports tabs
 * to two child mediators it registers and removes along with itself. Proxy notifications are
 * ignored while the dialog is closed. A member-list update copies the player's alliance
 * memberships into a local list, sorts it by the panel's chosen field and reloads the member
 * table. Search results arrive a page at a time and are added to a local alliance list. Both
 * tables read these lists through delegates that are set when the dialog is created and cleared
 * when it closes.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PrivetorUtilities;
using UnityEngine;

/// <summary>
/// The alliance dialog ("allianceDialog"): four tabs, info, members, all alliances and reports.
/// It registers the info and reports mediators with itself (they fill those tabs from the
/// notifications sent here) and drives the members tab (the member list, sorted as the panel
/// asks, and a member's details with their actions) and the all-alliances tab (a paged search).
/// </summary>
public class AllianceMediator : DialogMediator<AllianceDialog>
{
	public new const string NAME = "allianceMediator";

	/// <summary>
	/// The number of alliances asked for in each search request.
	/// </summary>
	private const int SEARCH_PAGE_SIZE = 10;

	/// <summary>
	/// True only while the info tab is first opened with "first" as the dialog's data (a newly
	/// created alliance), which opens the recruitment page instead of the info page.
	/// </summary>
	public static bool first = false;

	private AllianceProxy allianceProxy;
	/// <summary>
	/// A copy of the alliance's memberships, so sorting or removing rows here never reorders or
	/// changes the player's own alliance data.
	/// </summary>
	private List<AllianceMemberVO> members = new List<AllianceMemberVO>();
	/// <summary>
	/// Search results gathered across pages; page 1 starts the list again.
	/// </summary>
	private List<AllianceVO> alliances = new List<AllianceVO>();

	public AllianceMediator() : base(NAME, DialogsTypes.ALLIANCE)
	{
	}

	public override void OnRegister()
	{
		base.OnRegister();
		allianceProxy = Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
		// Registered before the dialog is created, so they get its open notifications.
		Facade.RegisterMediator(new AllianceInfoMediator());
		Facade.RegisterMediator(new AllianceReportsMediator());
	}

	public override void OnRemove()
	{
		base.OnRemove();
		Facade.RemoveMediator(AllianceInfoMediator.NAME);
		Facade.RemoveMediator(AllianceReportsMediator.NAME);
	}

	// A closed dialog's tables lose their data source: a page not yet started (the dialog closed
	// in the frame it opened) starts with no rows instead of reading the closed dialog.
	protected override void OnDialogClosed(DialogVO dialog)
	{
		base.OnDialogClosed(dialog);
		// InitMembersTab and InitSearchTab set these delegates again the next time the dialog is
		// created.
		foreach (TableView table in new[] { MembersPanel.tableView, SearchPanel.tableView })
		{
			table.numOfRows = null;
			table.itemForRowAtIndexPath = null;
		}
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> notifications = base.ListNotificationInterests();
		notifications.Add("allianceDismiss");
		notifications.Add("allianceRemove");
		notifications.Add("updateAllianceMemberList");
		notifications.Add("remove_alliance_members");
		notifications.Add("search_all_alliance_result");
		return notifications;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		// A closed dialog's tables have no row delegates, so nothing here would have anything to
		// fill.
		if (!DialogOpened)
			return;

		switch (notification.Name)
		{
		case "allianceDismiss":
		case "allianceRemove":
			// Dismissal of the alliance or removal from it closes every open dialog, not only this
			// one.
			DialogsProxy.CloseAllDialogs();
			break;
		case "updateAllianceMemberList":
			AllianceVO alliance = PlayerProxy.Instance.PlayerVO.alliance;
			// A missing alliance or membership list gives an empty table instead of an exception.
			members = alliance != null && alliance.alliance_memberships != null ? new List<AllianceMemberVO>(alliance.alliance_memberships) : new List<AllianceMemberVO>();
			SortMembers();
			MembersPanel.tableView.ReloadData();
			break;
		case "remove_alliance_members":
			AllianceMemberVO removed = notification.Body as AllianceMemberVO;
			if (removed != null)
			{
				// Rows are matched by id, so a different instance of the same member is still
				// removed; page 0 takes the panel back from that member's details to the list.
				members.RemoveAll(member => member.id == removed.id);
				MembersPanel.tableView.ReloadData();
				MembersPanel.swapPanel.OpenPageAt(0);
			}
			break;
		case "search_all_alliance_result":
			// Results that arrive while another dialog is the current one are dropped.
			if (DialogsProxy.CurrentOpenedDialogID == DialogsTypes.ALLIANCE)
			{
				CreateAllianceResponse response = notification.Body as CreateAllianceResponse;
				// Page 1 (or lower) replaces the list; later pages are appended, so page 2 adds up
				// to ten more rows after the first ten.
				if (response.page <= 1)
					alliances.Clear();
				if (response.alliances != null)
					alliances.AddRange(response.alliances);
				SearchPanel.currentPage = response.page;
				SearchPanel.total = response.total;
				SearchPanel.tableView.ReloadData();
			}
			break;
		}
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);

		// The child mediators hook their listeners before any tab opens.
		SendNotification("openAllianceDialog", DialogContentComponent);
		SendNotification("openAllianceReportsDialog", DialogContentComponent);

		InitMembersTab();
		InitSearchTab();
		DialogContentComponent.tabPanel.PageOpened += OnTabOpened;

		// The flag is raised only around this synchronous notification and lowered right after, so
		// no later tab switch sees it.
		first = request.Data is string && (request.Data as string) == "first";
		SendNotification("openAllianceInfoTab", DialogContentComponent.infoSwapPanel);
		first = false;
	}

	private AllianceMembersPanel MembersPanel
	{
		get { return DialogContentComponent.allianceMember; }
	}

	private AllianceSearchAllPanel SearchPanel
	{
		get { return DialogContentComponent.searchAlliance; }
	}

	private void OnTabOpened(object sender, UIPageDataContainer.PageOpenedEventArgs e)
	{
		switch (e.PageID)
		{
		case AllianceDialog.ALLIANCEINFO_TAB_NAME:
			SendNotification("openAllianceInfoTab", DialogContentComponent.infoSwapPanel);
			break;
		case AllianceDialog.ALLIANCEMEMBER_TAB_NAME:
			// The members tab always opens on the list page, never on a member's details left from
			// an earlier visit.
			if (MembersPanel.swapPanel.CurrentPageIndex != 0)
				MembersPanel.swapPanel.OpenPageAt(0);
			MembersPanel.InitUI();
			// The answer comes back as updateAllianceMemberList, which fills and sorts the table.
			allianceProxy.LoadAllianceMemberList(PlayerProxy.Instance.PlayerVO.alliance.id, ManifestProxy.manifestVO.alliance_member_limit);
			break;
		case AllianceDialog.ALLALLIANCES_TAB_NAME:
			// The page resets, but the earlier results stay until a new search is made.
			SearchPanel.currentPage = 1;
			SearchPanel.InitUI();
			break;
		case AllianceDialog.ALLIANCEREPORTS_TAB_NAME:
			SendNotification("open_alliance_reports_tab", DialogContentComponent.reportswapPanel);
			break;
		}
	}

	#region members

	private void InitMembersTab()
	{
		MembersPanel.tableView.itemForRowAtIndexPath = CellOfMember;
		// The delegate reads the field on every reload, so it still works after the list is
		// replaced.
		MembersPanel.tableView.numOfRows = delegate { return members.Count; };
		// A new sort choice only reorders the loaded members; nothing is asked of the server.
		MembersPanel.OnSearchAllianceHandler += delegate
		{
			SortMembers();
			MembersPanel.tableView.ReloadData();
		};
		AllianceMemberDetailsInfo details = MembersPanel.swapPanel.MemberDetails;
		details.InitUI();
		details.OnSendMsgMemberHandler += (sender, e) =>
		{
			SendMessageVO message = new SendMessageVO();
			message.to = MemberOf(e).name;
			DialogsProxy.OpenDialog("composeMessageDialog", message, false);
		};
		details.OnSupportMemberHandler += (sender, e) => SendNotification("openTransportDialog", MemberOf(e));
		details.OnRefinceMemberHandler += (sender, e) =>
		{
			AllianceMemberVO member = MemberOf(e);
			MapTerrainVO terrain = new MapTerrainVO();
			terrain.playerId = member.player_id;
			terrain.x = member.x;
			terrain.y = member.y;
			SendNotification("openReinforceDialog", terrain);
		};
		// A step of -1 moves the member toward index 0, the highest role.
		details.OnPromoteMemberHandler += (sender, e) => ConfirmRoleChange(MemberOf(e), -1, "member-promote");
		details.OnDemoteMemberHandler += (sender, e) => ConfirmRoleChange(MemberOf(e), 1, "member-demote");
		details.OnRemoveMemberHandler += (sender, e) =>
		{
			AllianceMemberVO member = MemberOf(e);
			Confirm("member-remove", delegate
			{
				Dictionary<string, string> args = new Dictionary<string, string>();
				args.Add("remove", "1");
				allianceProxy.ApproveOrRejectRequest(PlayerProxy.Instance.PlayerVO.alliance.id, member.id, args);
			});
		};
	}

	private static AllianceMemberVO MemberOf(EventArgs e)
	{
		return (e as ListItem.ItemEventArgs).body as AllianceMemberVO;
	}

	/// <summary>
	/// A step up (-1) or down (+1) the roles; a promotion stays below the player's own role.
	/// </summary>
	private void ConfirmRoleChange(AllianceMemberVO member, int step, string key)
	{
		Confirm(key, delegate
		{
			// Example: a member at index 3 being promoted becomes 2. That is sent if the player is
			// at index 1 (2 > 1), but not if the player is at index 2. Index 0 is never reached,
			// and a demotion stops at the last entry of post_list.
			int index = AllianceMemberVO.GetIndexByRoleName(member.role) + step;
			int selfIndex = AllianceMemberVO.GetIndexByRoleName(PlayerProxy.Instance.PlayerVO.alliance_role);
			if (index >= 1 && index < AllianceMemberVO.post_list.Count && (step > 0 || index > selfIndex))
			{
				allianceProxy.AssignLeaderRequest(PlayerProxy.Instance.PlayerVO.alliance.id, member.id, AllianceMemberVO.GetRoleNameByIndex(index));
			}
		});
	}

	private void Confirm(string key, ConfirmationVO.ConfirmCallback proceed)
	{
		ConfirmationVO confirmVO = new ConfirmationVO(DI18n.T("confirm.alliance." + key), DI18n.T("common.warning"), true,
			ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, DI18n.T("dialogs.alliance." + key), proceed, null);
		SendNotification("showConfirmation", confirmVO);
	}

	private ListItem CellOfMember(TableView tableView, int index)
	{
		// The click handler is attached only when a new row is created, so reused rows never
		// gather duplicate handlers.
		AllianceMembersItem item = tableView.DequeueReusableItem(AllianceMembersItem.TypeName) as AllianceMembersItem;
		if (item == null)
		{
			item = tableView.CreatNewItem(MembersPanel.itemTemplate) as AllianceMembersItem;
			item.clickHandler += (sender, e) => MembersPanel.swapPanel.OpenPageAt(1, e.body as AllianceMemberVO);
		}
		item.Data = members[index];
		item.UpdateContent();
		return item;
	}

	/// <summary>
	/// Orders the members by the panel's field and direction; the second column shows that field.
	/// </summary>
	private void SortMembers()
	{
		string field = MembersPanel.currentField;
		if (field == null || MembersPanel.currentSortBy == null)
			return;
		if (MembersPanel.IsSelectList)
			AllianceMembersItem.searchState = field;
		// Example: if currentSortBy["might"] is "desc", the direction is -1 and the highest might
		// comes first.
		int direction = MembersPanel.currentSortBy[field] == "desc" ? -1 : 1;
		members.Sort((x, y) => direction * CompareMembers(x, y, field));
	}

	private static int CompareMembers(AllianceMemberVO x, AllianceMemberVO y, string field)
	{
		switch (field)
		{
		case "name":
			return string.Compare(x.name, y.name, StringComparison.OrdinalIgnoreCase);
		case "might":
			return x.might.CompareTo(y.might);
		case "lastlogin":
			// Both times are converted to Int64 before comparing, whatever type they are stored
			// as.
			return Convert.ToInt64(x.last_login_at_i).CompareTo(Convert.ToInt64(y.last_login_at_i));
		case "memberLevel":
			return x.level.CompareTo(y.level);
		case "memberPosition":
			// The highest role has the lowest index.
			return AllianceMemberVO.GetIndexByRoleName(y.role).CompareTo(AllianceMemberVO.GetIndexByRoleName(x.role));
		case "joinDate":
			return Convert.ToInt64(x.created_at_i).CompareTo(Convert.ToInt64(y.created_at_i));
		}
		// An unknown field compares as equal, so every member counts as a tie.
		return 0;
	}

	#endregion

	#region all alliances

	private void InitSearchTab()
	{
		SearchPanel.tableView.itemForRowAtIndexPath = CellOfAlliance;
		SearchPanel.tableView.numOfRows = delegate
		{
			// One extra "more" row is added while pages remain. Example: on page 2 of 5 with 20
			// alliances there are 21 rows; on page 5 there are 20. An empty list never shows the
			// more row.
			return SearchPanel.currentPage >= SearchPanel.total || alliances.Count == 0 ? alliances.Count : alliances.Count + 1;
		};
		SearchPanel.OnSearchAllianceHandler += delegate
		{
			SearchPanel.currentPage = 1;
			if (SearchPanel.IsSelectList)
				BrowseAllianceItem.searchState = SearchPanel.currentField;
			SearchAlliances(1);
		};
	}

	private void SearchAlliances(int page)
	{
		// Page 1 clears the list before asking; a page past the total asks nothing.
		if (page == 1)
			alliances.Clear();
		else if (page > SearchPanel.total)
			return;
		allianceProxy.GetAllAlliance(page.ToString(), SEARCH_PAGE_SIZE.ToString(), SearchPanel.currentSearch,
			SearchPanel.currentField, SearchPanel.currentSortBy[SearchPanel.currentField], false);
	}

	private ListItem CellOfAlliance(TableView tableView, int index)
	{
		// Any index past the loaded alliances is the "more" row.
		if (index < alliances.Count)
		{
			BrowseAllianceItem item = tableView.DequeueReusableItem(BrowseAllianceItem.TypeName) as BrowseAllianceItem;
			if (item == null)
			{
				item = tableView.CreatNewItem(SearchPanel.itemTemplate) as BrowseAllianceItem;
				item.clickItemHandler += (sender, e) =>
				{
					Dictionary<string, object> data = new Dictionary<string, object>();
					// This tells the details dialog which dialog it was opened from.
					data["dialogId"] = DialogsTypes.ALLIANCE;
					data["vo"] = e.body as AllianceVO;
					DialogsProxy.OpenDialog("allianceDetailsInfo", data, false);
				};
			}
			item.Data = alliances[index];
			return item;
		}
		TableViewItemMore more = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
		if (more == null)
		{
			more = tableView.CreatNewItem(SearchPanel.itemMoreTemplate) as TableViewItemMore;
			more.clickItemHandler += (sender, e) => SearchAlliances(SearchPanel.currentPage + 1);
		}
		// A reused "more" row is set back to its normal state before it is shown.
		more.state = TableViewItemMore.State.Normal;
		return more;
	}

	#endregion
}
