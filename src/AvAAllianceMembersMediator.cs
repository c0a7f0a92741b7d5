/*
 * Drives the members tab of the alliance dialog: it keeps the member list shown in a table view
 * and sorts it by the field and direction the panel selects. It also turns the member-detail
 * buttons into confirmations, dialogs and alliance requests. The dialog arrives first with
 * "openAllianceMemberDialog", which subscribes the detail listeners. Opening the tab binds the
 * table callbacks and asks the AvA proxy to load the members. "updateAllianceAVAMemberList" then
 * fills or patches the list, and "remove_alliance_members" drops one entry. The list, the
 * signed-up id list and the panel are shared between the notification handlers and the table
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PrivetorUtilities;

public class AvAAllianceMembersMediator : Mediator
{
	public new const string NAME = "AVA_allianceMemberMediator";

	private DialogsProxy dialogProxy = null;
	
	private AllianceProxy allianceProxy = null;
	
	private AvAAllianceMembersPanel memberPanel = null;
	
	private AvAAllianceDialog allianceDialog = null;
	
	/// <summary>
	/// Rows shown by the table. The list is replaced wholesale on the list page and patched in
	/// place from the detail page.
	/// </summary>
	private List<AllianceMemberVO> list = null;
	
	/// <summary>
	/// Player ids taken from the AvA proxy. Rows whose player_id is in this list are drawn with
	/// SetSignedListData.
	/// </summary>
	private List<int> signed_list = null;
	
	public AvAAllianceMembersMediator () : base (NAME)
	{
	}

    public override void OnRegister()
    {
        base.OnRegister();

		dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		allianceProxy = Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
    }
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> notifications = base.ListNotificationInterests();

		notifications.Add("openAllianceMemberDialog");
		notifications.Add("open_alliance_member_tab");
		notifications.Add("updateAllianceAVAMemberList");
		notifications.Add("remove_alliance_members");
		
		return notifications;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);

		switch (notification.Name)
		{
			case "openAllianceMemberDialog":
				allianceDialog = notification.Body as AvAAllianceDialog;
				InitListener();
				break;
			
			// Returns the panel's slider to the list page and binds the table callbacks. It then
			// requests the members, whose arrival is expected to come back as
			// "updateAllianceAVAMemberList".
			case "open_alliance_member_tab":
				if (notification.Body != null)
				{
					memberPanel = notification.Body as AvAAllianceMembersPanel;
					
					if (memberPanel.swapPanel.CurrentPageIndex != 0)
					{
						memberPanel.swapPanel.OpenPageAt(0);
					}
					
					memberPanel.InitUI();
					memberPanel.tableView.itemForRowAtIndexPath = CellOfList;
					memberPanel.tableView.numOfRows = GetTotalNum;

					AvAProxy.Instance.LoadAllianceMembersWhoJoined(PlayerProxy.Instance.PlayerVO.alliance.id);
				}
				break;
			case "remove_alliance_members":
				// Removes only the first entry whose id matches the body's id. It then reloads the
				// table and shows the list page, so a detail page for the removed member is left.
				if (notification.Body != null && memberPanel != null && list != null)
				{
					AllianceMemberVO deleteMember = notification.Body as AllianceMemberVO;
					for(int i=0; i<list.Count; i++)
					{
						if(list[i].id == deleteMember.id)
						{
							list.RemoveAt(i);
							break;
						}
					}
					memberPanel.tableView.ReloadData();
					
					memberPanel.swapPanel.OpenPageAt(0);
				}
			break;
			case "updateAllianceAVAMemberList":
				// Acts only when tab index 1 is the current tab of the alliance dialog. The slider
				// page decides the mode. On page 0 the whole list is replaced, from the body if
				// present and otherwise from the proxy's joined-member list. On any other page the
				// body is one member: the detail view is refreshed with it, and the entry with the
				// same id is replaced before re-sorting.
				if (memberPanel != null && allianceDialog.tabPanel.CurrentPageIndex == 1)
				{	
					signed_list = AvAProxy.Instance.alliance_members_signed_list;
				
					if (memberPanel.swapPanel.CurrentPageIndex == 0)
					{
						if (notification.Body != null)
						{
							list = notification.Body as List<AllianceMemberVO>;
						}
						else
						{
							list = AvAProxy.Instance.alliance_members_who_joined;
						}
						SortMember(list);
						memberPanel.tableView.ReloadData();
					}
					else 
					{			
						if (notification.Body != null)
						{
							AllianceMemberVO AllianceMemberVo = notification.Body as AllianceMemberVO;
							
							if(AllianceMemberVo != null)
							{			
								allianceDialog.allianceMember.swapPanel.MemberDetails.SetData(AllianceMemberVo);		
#region set mambers list								
								for(int i=0; i< list.Count; i++)
								{
									if(list[i].id == AllianceMemberVo.id)
									{
										list[i] = AllianceMemberVo;
										break;
									}
								}

								SortMember(list);
								memberPanel.tableView.ReloadData();
#endregion
							}
						}
						
					}
				}
				break;
		}
	}

	/// <summary>
	/// Runs once per "openAllianceMemberDialog". A second arrival for the same dialog would add
	/// each handler again.
	/// </summary>
	private void InitListener()
	{
		allianceDialog.allianceMember.OnSearchAllianceHandler += HandleDialogContentComponentallianceMemberOnSearchAllianceHandler;		
		allianceDialog.allianceMember.swapPanel.MemberDetails.InitUI();
		allianceDialog.allianceMember.swapPanel.MemberDetails.OnDemoteMemberHandler += HandleDialogContentComponentOnDemoteMemberHandler;
		allianceDialog.allianceMember.swapPanel.MemberDetails.OnPromoteMemberHandler += HandleDialogContentComponentOnPromoteMemberHandler;
		allianceDialog.allianceMember.swapPanel.MemberDetails.OnRemoveMemberHandler += HandleDialogContentComponentOnRemoveMemberHandler;
		allianceDialog.allianceMember.swapPanel.MemberDetails.OnSendMsgMemberHandler += HandleDialogContentComponentOnSendMsgMemberHandler;
		allianceDialog.allianceMember.swapPanel.MemberDetails.OnSupportMemberHandler += HandleDialogContentComponentOnSupportMemberHandler;
		allianceDialog.allianceMember.swapPanel.MemberDetails.OnRefinceMemberHandler += HandleDialogContentComponentOnRefinceMemberHandler;
	}

	/// <summary>
	/// Sorts in place with a comparator that returns -1 when x ranks higher. A "desc" setting
	/// therefore keeps that order, and any other value negates it. For example, with might 500 and
	/// 300 the comparator gives -1, so 500 comes first under "desc" and second otherwise. The sort
	/// returns early when the dialog, its member panel or the list is null.
	/// </summary>
	private void SortMember(List<AllianceMemberVO> memberList)
	{
		if (allianceDialog == null ||
			allianceDialog.allianceMember == null ||
			memberList == null)
		{
			return;
		}
		
		String selection = allianceDialog.allianceMember.currentField;
		
		// The direction comes from the panel's currentSortBy dictionary, keyed by the selected
		// field name.
		String sortBy = allianceDialog.allianceMember.currentSortBy[selection];
		if (allianceDialog.allianceMember.IsSelectList)
		{
			// The selected field is copied to a static on the row type only when IsSelectList is
			// true.
			AllianceMembersItem.searchState = selection;
		}
		
		memberList.Sort((x, y) => {
			int result = 0;
			
			switch (selection)
			{
				case "name":
				{
					if(String.Compare(x.name, y.name, true) > 0)
					{
						result = -1;
					}
					else if(String.Compare(x.name, y.name, true) == 0)
					{
						result = 0;
					}
					else
					{
						result = 1;
					}
					
					break;
				}
				case "might":
				{
					if (x.might > y.might)
					{
						result = -1;
					}
					else if (x.might == y.might)
					{
						result = 0;
					}
					else
					{
						result = 1;
					}
					
					break;
				}
				case "lastlogin":
				{
					// Both timestamps are converted with Convert.ToInt32 before comparing, so the
					// larger value ranks first.
					if (Convert.ToInt32(x.last_login_at_i) > Convert.ToInt32(y.last_login_at_i))
					{
						result = -1;
					}
					else if (Convert.ToInt32(x.last_login_at_i) == Convert.ToInt32(y.last_login_at_i))
					{
						result = 0;
					}
					else
					{
						result = 1;
					}
					
					break;
				}
				case "memberLevel":
				{
					if (x.level > y.level)
					{
						result = -1;
					}
					else if (x.level == y.level)
					{
						result = 0;
					}
					else
					{
						result = 1;
					}
					
					break;
				}
				case "memberPosition":
				{
					// Position is the one field ordered the other way round: a lower role index
					// gives -1. Under "desc", index 0 comes before index 2.
					int indexX = AllianceMemberVO.GetIndexByRoleName(x.role);
					int indexY = AllianceMemberVO.GetIndexByRoleName(y.role);
					
					if (indexX > indexY)
					{
						result = 1;
					}
					else if (indexX == indexY)
					{
						result = 0;
					}
					else
					{
						result = -1;
					}
					break;
				}
				case "joinDate":
				{
					if (Convert.ToInt32(x.created_at_i) > Convert.ToInt32(y.created_at_i))
					{
						result = -1;
					}
					else if (Convert.ToInt32(x.created_at_i) == Convert.ToInt32(y.created_at_i))
					{
						result = 0;
					}
					else
					{
						result = 1;
					}
					
					break;
				}
			}
			
			// A field name outside the listed cases leaves result at 0 for every pair, so the list
			// keeps no defined order from this sort.
			return sortBy == "desc" ? result : -result;
		});
	}
	
	private void HandleDialogContentComponentallianceMemberOnSearchAllianceHandler(object sender, EventArgs e)
	{
		SendNotification("updateAllianceAVAMemberList");
	}
	
	/// <summary>
	/// A tap on a row opens slider page 1 with that row's member as data. This is how the detail
	/// page, which "updateAllianceAVAMemberList" patches, is reached.
	/// </summary>
	private void HandleDialogContentComponentallianceMembermemberListclickItemHandler(object sender,  ListItem.ItemEventArgs e)
	{
		(memberPanel.swapPanel as SliderSwapPanel).OpenPageAt(1, e.body as AllianceMemberVO);
	}
	
	/// <summary>
	/// Builds a terrain target from the member's x and y with playerId set to 1 and sends it to
	/// open the reinforce dialog.
	/// </summary>
	private void HandleDialogContentComponentOnRefinceMemberHandler(object sender, EventArgs e)
	{
		ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
		AllianceMemberVO item = args.body as AllianceMemberVO;
		
		MapTerrainVO terrain = new MapTerrainVO();
		terrain.playerId = 1;
		terrain.x = item.x;
		terrain.y = item.y;
		
		SendNotification("openReinforceDialog", terrain);
	}
	
	private void HandleDialogContentComponentOnSupportMemberHandler(object sender, EventArgs e)
	{
		ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
		AllianceMemberVO item = args.body as AllianceMemberVO;
		
		SendNotification("openTransportDialog", item);
	}
	
	private void HandleDialogContentComponentOnSendMsgMemberHandler(object sender, EventArgs e)
	{
		ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
		
		// Addresses the message by member name and carries the member id as the battle-player
		// field, with message type "ALLIANCE1". The final false is passed through to OpenDialog.
		SendMessageVO sendMailVo = new SendMessageVO();
		AllianceMemberVO allianceMemberVO = args.body as AllianceMemberVO;
		sendMailVo.to = allianceMemberVO.name;
		sendMailVo.to_alliance_battle_player = allianceMemberVO.id.ToString();
		sendMailVo.type = "ALLIANCE1";
		
		dialogProxy.OpenDialog("composeMessageDialog", sendMailVo, false);
	}
	
	private void HandleDialogContentComponentOnRemoveMemberHandler(object sender, EventArgs e)
	{
		ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;

		// Nothing is sent until the user confirms. The delegate then sends a removal through
		// ApproveOrRejectRequest with the argument remove = "1", using the player's alliance id
		// and the member's id.
		ConfirmationVO confirmVO = new ConfirmationVO(
			PrivetorUtilities.DI18n.T("confirm.alliance.member-remove"),
			PrivetorUtilities.DI18n.T("common.warning"), true,
			ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
			PrivetorUtilities.DI18n.T("dialogs.alliance.member-remove"),
			delegate
			{
				Dictionary<string, string> args_content = new Dictionary<string, string>();
				args_content.Add("remove", "1");
				allianceProxy.ApproveOrRejectRequest(
					PlayerProxy.Instance.PlayerVO.alliance.id,
					(args.body as AllianceMemberVO).id, args_content);
			},
			null);
		SendNotification("showConfirmation", confirmVO);
	}
	
	private void HandleDialogContentComponentOnPromoteMemberHandler(object sender, EventArgs e)
	{		
		ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
		AllianceMemberVO memberVO = args.body as AllianceMemberVO;
		ConfirmationVO confirmVO = new ConfirmationVO(
			PrivetorUtilities.DI18n.T("confirm.alliance.member-promote"),
			PrivetorUtilities.DI18n.T("common.warning"), true,
			ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
			PrivetorUtilities.DI18n.T("dialogs.alliance.member-promote"),
			delegate
			{
				// A lower role index is a higher rank. A promotion moves the member one index
				// down, and the request is sent only when the member's index is above 1 and the
				// new index is still greater than the player's own. Example: member 3, self 1
				// gives new index 2, and 2 > 1, so the role at index 2 is requested. With self 2
				// nothing is sent. A member at index 1 or 0 is not changed.
				int index = AllianceMemberVO.GetIndexByRoleName(memberVO.role);
				int selfIndex = AllianceMemberVO.GetIndexByRoleName(PlayerProxy.Instance.PlayerVO.alliance_role);

				if (index > 1)
				{
					index = index - 1;
					if (index > selfIndex)
					{
						allianceProxy.AssignLeaderRequest(PlayerProxy.Instance.PlayerVO.alliance.id, memberVO.id, AllianceMemberVO.GetRoleNameByIndex(index));
					}
				}
				
				UpdateButtonState(index, selfIndex);
			},
			null);
		SendNotification("showConfirmation", confirmVO);
	}
	
	private void HandleDialogContentComponentOnDemoteMemberHandler(object sender, EventArgs e)
	{
		ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
		AllianceMemberVO memberVO = args.body as AllianceMemberVO;
		ConfirmationVO confirmVO = new ConfirmationVO(
			PrivetorUtilities.DI18n.T("confirm.alliance.member-demote"),
			PrivetorUtilities.DI18n.T("common.warning"), true,
			ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
			PrivetorUtilities.DI18n.T("dialogs.alliance.member-demote"),
			delegate
			{
				int index = AllianceMemberVO.GetIndexByRoleName(memberVO.role);
				int selfIndex = AllianceMemberVO.GetIndexByRoleName(PlayerProxy.Instance.PlayerVO.alliance_role);
				
				// A demotion moves one index up, unless the member is already at the last index of
				// post_list. Unlike promotion, it does not compare against the player's own index.
				if (index < AllianceMemberVO.post_list.Count - 1)
				{
					index = index + 1;
					allianceProxy.AssignLeaderRequest(PlayerProxy.Instance.PlayerVO.alliance.id, memberVO.id, AllianceMemberVO.GetRoleNameByIndex(index));
				}
				
				UpdateButtonState(index, selfIndex);
			},
			null);
		SendNotification("showConfirmation", confirmVO);
	}
	
	private void UpdateButtonState(int index, int selfIndex)
	{
	}
	
	private ListItem CellOfList(TableView tableView, int index)
	{
		// An item is reused from the table's pool when possible. The click handler is attached
		// only to newly created items, so a reused item is not subscribed twice.
		AllianceMembersItem item = tableView.DequeueReusableItem(AllianceMembersItem.TypeName) as AllianceMembersItem;
			
		if (item == null)
		{
			item = tableView.CreatNewItem(memberPanel.itemTemplate) as AllianceMembersItem;
			item.clickHandler += HandleDialogContentComponentallianceMembermemberListclickItemHandler;
		}
		
		// For an index at or past the list's end, the item is returned with whatever data it held
		// before.
		if(index < list.Count)
		{
			item.Data = list[index];
			if (signed_list != null && signed_list.Contains(list[index].player_id))
			{
				item.SetSignedListData();
			} else {
				item.UpdateContent();
			}
		}
		return item;
	}
	
	private int GetTotalNum(TableView tableView)
	{
		return list != null ? list.Count : 0;
	}	
}
