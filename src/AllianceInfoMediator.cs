/*
 * Drives the information tab of the alliance dialog by binding its panels to alliance, gift,
 * request and dialog proxies through PureMVC notifications. The openAllianceDialog notification
 * stores the dialog and wires every UI callback, and openAllianceInfoTab then stores the tab panel
 * and triggers data loads. Later notifications refresh only the parts they concern, and most skip
 * work while no tab panel has been stored. User actions go the other way: they become proxy
 * requests, confirmation popups or opened dialogs. Applicant ticks are kept in a selection list
 * shared by the table's select and deselect callbacks and the bulk approve and reject handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Patterns;
using PureMVC.Interfaces;

public class AllianceInfoMediator : Mediator
{
	public new const string NAME = "allianceInfoMediator";

	/// <summary>
	/// Looked up by name in OnRegister; the handlers assume the lookups succeeded, because `as`
	/// leaves a field null when the registered proxy has another type.
	/// </summary>
	private DialogsProxy dialogProxy;

	private AllianceProxy allianceProxy;

	private AllianceRequestProxy requestProxy;

	private AllianceGiftProxy giftProxy;

	/// <summary>
	/// Row count last computed by NumOfRowsGiftList, which CellOfAllianceGiftList reads to decide
	/// whether the row after the gifts is the tip row or the load-more row.
	/// </summary>
	private int giftTableCount;

	/// <summary>
	/// Set by openAllianceInfoTab; while it is null, most notification cases do nothing.
	/// </summary>
	private AllianceInfoSwapPanel infoSwapPanel;

	/// <summary>
	/// Set by openAllianceDialog; the openAllianceInfoTab case and most callbacks dereference it,
	/// so that notification has to arrive first.
	/// </summary>
	private AllianceDialog allianceDialog;

	/// <summary>
	/// Applicants ticked in the pending-request table, compared by reference against entries of the
	/// proxy's cached list; the approve and reject handlers send it as a batch.
	/// </summary>
	private List<AllianceMemberVO> selectedPendingRequestlist = new List<AllianceMemberVO>();

	public AllianceInfoMediator() : base(NAME, null)
	{
	}

	/// <summary>
	/// Proxies are resolved once here so that notification handlers and callbacks can use the
	/// fields directly.
	/// </summary>
	public override void OnRegister()
	{
		base.OnRegister();
		dialogProxy = base.Facade.RetrieveProxy("dialogs") as DialogsProxy;
		allianceProxy = base.Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
		giftProxy = base.Facade.RetrieveProxy("AllianceGiftProxy") as AllianceGiftProxy;
		requestProxy = base.Facade.RetrieveProxy("AllianceRequestProxy") as AllianceRequestProxy;
	}

	/// <summary>
	/// Extends the base interests with the alliance notifications handled below; a name not added
	/// here never reaches HandleNotification.
	/// </summary>
	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("openAllianceInfoTab");
		list.Add("updateAllianceApplicants");
		list.Add("updateAllianceMemberList");
		list.Add("updateAllianceDescription");
		list.Add("updateAllianceName");
		list.Add("openAllianceDialog");
		list.Add("updateAlliancePendingRequest");
		list.Add("removedAllianceOfficersMember");
		list.Add("updatePlayerAlliance");
		list.Add("saveAllianceRecruitment");
		list.Add("deleteAllianceRequestList");
		list.Add("show_alliance_gift");
		list.Add("update_alliacne_gift_list");
		list.Add("heartBeatCmd");
		list.Add("updateAllianceFlagView");
		list.Add("show_alliance_flag_DIY");
		list.Add("alliance_signin_btn");
		list.Add("dialogClosingComplete");
		return list;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		switch (notification.Name)
		{
		case "openAllianceDialog":
		{
			allianceDialog = notification.Body as AllianceDialog;
			InitListener();
			break;
		}
		case "openAllianceInfoTab":
		{
			// A body that is not an AllianceInfoSwapPanel leaves the field null, and the case
			// stops before binding any table.
			infoSwapPanel = notification.Body as AllianceInfoSwapPanel;
			if (!(infoSwapPanel != null))
			{
				break;
			}
			// Binds the officer list table before the member-list load, so CellOfList and
			// GetTotalNum are in place when data arrives.
			infoSwapPanel.officersMemberList.tableView.itemForRowAtIndexPath = CellOfList;
			infoSwapPanel.officersMemberList.tableView.numOfRows = GetTotalNum;
			allianceProxy.LoadAllianceData(PlayerProxy.Instance.PlayerVO.alliance.id);
			allianceProxy.LoadAllianceMemberList(PlayerProxy.Instance.PlayerVO.alliance.id, ManifestProxy.manifestVO.alliance_member_limit);
			UpdateAllianceInfoContent();
			// When AllianceMediator.first is set, the recruitment page opens instead of info;
			// otherwise info is reopened with its scroll reset, but only if another page is
			// current.
			if (AllianceMediator.first)
			{
				allianceDialog.infoSwapPanel.recruitment.UpdateContent(PlayerProxy.Instance.PlayerVO.alliance);
				allianceDialog.infoSwapPanel.OpenPage("recruitment");
			}
			else if (allianceDialog.infoSwapPanel.CurrentPageID != "info")
			{
				allianceDialog.infoSwapPanel.OpenPage("info");
				allianceDialog.infoSwapPanel.infoContent.scrollView.ResetPosition();
			}
			break;
		}
		case "dialogClosingComplete":
		{
			string empty = string.Empty;
			// For this notification the Type carries the name of the dialog that closed.
			empty = notification.Type;
			if (empty == "alliancesignindialog" && infoSwapPanel != null)
			{
				// Closing the sign-in dialog updates the mask box to match whether a sign-in
				// reward can still be claimed.
				if (AllianceSignInProxy.Instance.IsHaveRewardCanClaim())
				{
					infoSwapPanel.infoContent.allianceSignMaskBox.gameObject.SetActive(true);
				}
				else
				{
					infoSwapPanel.infoContent.allianceSignMaskBox.gameObject.SetActive(false);
				}
			}
			break;
		}
		case "updateAllianceApplicants":
			if (infoSwapPanel != null)
			{
				infoSwapPanel.pendingRequest.UpdateContent(allianceProxy.cachedPendingRequestList);
				allianceDialog.infoSwapPanel.pendingRequest.tableView.ReloadData();
				UpdateAllianceInfoContent();
			}
			break;
		case "deleteAllianceRequestList":
			selectedPendingRequestlist.Clear();
			break;
		case "updateAlliancePendingRequest":
			// A decision on an applicant's own page: the reload shows every row unticked.
			selectedPendingRequestlist.Clear();
			if (infoSwapPanel != null)
			{
				infoSwapPanel.pendingRequest.UpdateContent(allianceProxy.cachedPendingRequestList);
				allianceDialog.infoSwapPanel.pendingRequest.tableView.ReloadData();
				UpdateAllianceInfoContent();
			}
			break;
		case "updateAllianceMemberList":
			if (infoSwapPanel != null)
			{
				infoSwapPanel.officers.UpdateContent();
				// The member list under the officers is refreshed only when a post key is
				// selected; an empty key means no member list is shown.
				if (!(infoSwapPanel.officers.currentKey == string.Empty))
				{
					infoSwapPanel.officersMemberList.UpdateContent(infoSwapPanel.officers.currentKey);
				}
			}
			break;
		case "removedAllianceOfficersMember":
			break;
		case "updateAllianceDescription":
			if (infoSwapPanel != null)
			{
				infoSwapPanel.infoContent.UpdateDescription(PlayerProxy.Instance.PlayerVO.alliance);
			}
			break;
		case "updateAllianceName":
			if (infoSwapPanel != null)
			{
				infoSwapPanel.infoContent.UpdateAllianceName(PlayerProxy.Instance.PlayerVO.alliance);
			}
			break;
		case "updatePlayerAlliance":
			if (infoSwapPanel != null)
			{
				UpdateAllianceInfoContent();
			}
			break;
		case "saveAllianceRecruitment":
			if (infoSwapPanel != null)
			{
				UpdateAllianceInfoContent();
				allianceDialog.infoSwapPanel.OpenPage("info");
			}
			break;
		case "update_alliacne_gift_list":
			if (infoSwapPanel != null)
			{
				infoSwapPanel.allianceGift.UpdateContent(giftProxy.allianceGiftVO);
				infoSwapPanel.allianceGift.tableView.ReloadData();
			}
			break;
		case "heartBeatCmd":
			// Each heartbeat refreshes the request cooldown label, but only while the request
			// feature is open.
			if (infoSwapPanel != null && requestProxy.IsRequestFeaturedOpen)
			{
				infoSwapPanel.infoContent.UpdateRequestLabel(requestProxy.CoolDownTime);
			}
			break;
		case "updateAllianceFlagView":
			if (infoSwapPanel != null)
			{
				infoSwapPanel.infoContent.flagView.SetFlag(PlayerProxy.Instance.PlayerVO.alliance.flag);
			}
			break;
		case "show_alliance_flag_DIY":
		{
			dialogProxy.OpenDialog("alliance_info_DIY_flag_dialog");
			break;
		}
		case "alliance_signin_btn":
			if (infoSwapPanel != null)
			{
				infoSwapPanel.infoContent.UpdateAllianceSignInState();
			}
			break;
		}
	}

	/// <summary>
	/// Hooks every callback of the dialog's info panel to a handler here; the table callbacks feed
	/// the UI's row count and cell providers.
	/// </summary>
	private void InitListener()
	{
		allianceDialog.infoSwapPanel.clickInfoListItemHandler = ClickInfoContentListItemHandler;
		allianceDialog.infoSwapPanel.backInfoFromPendingRequest = ClearSelectedPendingRequest;
		allianceDialog.infoSwapPanel.infoContent.messageCallBack = SendMessageHandler;
		allianceDialog.infoSwapPanel.infoContent.leaveCallBack = LeaveAllianceHandler;
		allianceDialog.infoSwapPanel.infoContent.messageEditHandler = EditMessage;
		allianceDialog.infoSwapPanel.infoContent.messageEditAllianceNameHandler = EditAllianceNameHandle;
		allianceDialog.infoSwapPanel.infoContent.descriptionEditHandler = EditDescription;
		allianceDialog.infoSwapPanel.infoContent.DIYAllianceFlagHandler = DIYAllianceFlag;
		allianceDialog.infoSwapPanel.infoContent.DIYAllianceSignHandler = DIYAllianceSignIn;
		allianceDialog.infoSwapPanel.officersMemberList.clickAddButtonHandler = AddOfficersMember;
		allianceDialog.infoSwapPanel.recruitment.saveHandler = SaveRecruitment;
		allianceDialog.infoSwapPanel.pendingRequest.approveHandler = ApproveMoreHandler;
		allianceDialog.infoSwapPanel.pendingRequest.rejectHandler = RejectMoreHandler;
		allianceDialog.infoSwapPanel.pendingRequest.tableView.selectRow = SelectPendingRequestItemHandler;
		allianceDialog.infoSwapPanel.pendingRequest.tableView.deselectRow = DeselectPendingRequestItemHandler;
		allianceDialog.infoSwapPanel.pendingRequest.tableView.itemForRowAtIndexPath = CellOfPendingRequestList;
		// Row count for the applicant table: while the last loaded page differs from its total and
		// some applicants are cached, one extra row is added for loading more. Example: page 1,
		// total 3, 10 cached gives 11 rows, and row 10 becomes the load-more cell.
		allianceDialog.infoSwapPanel.pendingRequest.tableView.numOfRows = delegate(TableView tableView)
		{
			if (allianceProxy.latestPendRequest == null)
			{
				return 0;
			}
			int page = allianceProxy.latestPendRequest.page;
			int total = allianceProxy.latestPendRequest.total;
			return (page != total && allianceProxy.cachedPendingRequestList.Count != 0) ? (allianceProxy.cachedPendingRequestList.Count + 1) : allianceProxy.cachedPendingRequestList.Count;
		};
		allianceDialog.infoSwapPanel.requestMemberInfo.requestCallBack = RequestMemberShip;
		allianceDialog.infoSwapPanel.requestMemberInfo.forwardCallBack = ForwardHandler;
		// The gift table gets its providers only when the gift feature is open, so with the
		// feature closed it has none of these bindings.
		if (giftProxy.IsGiftFeaturedOpen)
		{
			allianceDialog.infoSwapPanel.allianceGift.tableView.itemForRowAtIndexPath = CellOfAllianceGiftList;
			allianceDialog.infoSwapPanel.allianceGift.tableView.numOfRows = NumOfRowsGiftList;
		}
		allianceDialog.infoSwapPanel.allianceRequest.RequestHandler += RequestHandler;
	}

	/// <summary>
	/// Reads the request form, sends it for the player's alliance, and returns to the info page
	/// once the proxy runs the completion callback.
	/// </summary>
	private void RequestHandler(object sender, EventArgs e)
	{
		int id = PlayerProxy.Instance.PlayerVO.alliance.id;
		int requestType = infoSwapPanel.allianceRequest.request_type;
		string subType = infoSwapPanel.allianceRequest.sub_type;
		int requestCount = infoSwapPanel.allianceRequest.requestCount;
		string textString2 = infoSwapPanel.allianceRequest.txtMessage.text;
		// An empty message is replaced by a localized default: request type 0 gets the
		// reinforcement text, any other type the resources text.
		if (string.IsNullOrEmpty(textString2))
		{
			if (requestType == 0)
			{
				textString2 = PrivetorUtilities.DI18n.T("dialogs.alliance.request-reinforce");
			}
			else
			{
				textString2 = PrivetorUtilities.DI18n.T("dialogs.alliance.request-resources");
			}
		}
		requestProxy.SendAllianceRequest(id, requestType, subType, requestCount, textString2, delegate
		{
			allianceDialog.infoSwapPanel.OpenPage("info");
		});
	}

	/// <summary>
	/// Indexes below the cached applicant count get applicant cells; any other index gets the
	/// load-more cell, which matches the extra row from the count delegate.
	/// </summary>
	private ListItem CellOfPendingRequestList(TableView tableView, int index)
	{
		if (index < allianceProxy.cachedPendingRequestList.Count)
		{
			AlliancePendingRequestListItem alliancePendingRequestListItem = tableView.DequeueReusableItem(AlliancePendingRequestListItem.TypeName) as AlliancePendingRequestListItem;
			if (alliancePendingRequestListItem == null)
			{
				alliancePendingRequestListItem = tableView.CreatNewItem(allianceDialog.infoSwapPanel.pendingRequest.pendingRequestListItemTemplate) as AlliancePendingRequestListItem;
				// The click handler is attached only when a cell is created, so a reused cell
				// keeps its single subscription.
				alliancePendingRequestListItem.clickItemHandler += ClickRequestMemberListItemHandler;
			}
			alliancePendingRequestListItem.ItemIndex = index;
			alliancePendingRequestListItem.Data = allianceProxy.cachedPendingRequestList[index];
			return alliancePendingRequestListItem;
		}
		TableViewItemMore tableViewItemMore = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
		if (tableViewItemMore == null)
		{
			tableViewItemMore = tableView.CreatNewItem(allianceDialog.infoSwapPanel.pendingRequest.ItemMoreTemplate) as TableViewItemMore;
			tableViewItemMore.clickItemHandler += ListEndHandler;
			tableViewItemMore.loadMoreLabel.color = new Color(80f / 255f, 48f / 255f, 27f / 255f);
		}
		// A reused load-more cell may still carry an earlier state, so it is set back to Normal
		// each time it is returned.
		tableViewItemMore.state = TableViewItemMore.State.Normal;
		return tableViewItemMore;
	}

	/// <summary>
	/// Fills the applicant detail page from the clicked row's body and switches to it;
	/// RequestMemberShip and ForwardHandler later read that page's vo.
	/// </summary>
	public void ClickRequestMemberListItemHandler(object sender, ListItem.ItemEventArgs e)
	{
		allianceDialog.infoSwapPanel.requestMemberInfo.UpdateContent(e.body as AllianceMemberVO);
		allianceDialog.infoSwapPanel.OpenPage("requestMember");
	}

	/// <summary>
	/// Each info-list entry starts its own load or setup: officer member list, reinforcement or
	/// resource request form with its limit, first gift page, first applicant page of 10,
	/// recruitment form, or the alliance base.
	/// </summary>
	private void ClickInfoContentListItemHandler(AllianceInfoListItemType s)
	{
		switch (s)
		{
		case AllianceInfoListItemType.OFFICER:
			allianceProxy.LoadAllianceMemberList(PlayerProxy.Instance.PlayerVO.alliance.id, ManifestProxy.manifestVO.alliance_member_limit);
			break;
		case AllianceInfoListItemType.REINFORCEMENT:
			infoSwapPanel.allianceRequest.InitUI(AllianceInfoListItemType.REINFORCEMENT, requestProxy.GetLimitByRequestType(0));
			break;
		case AllianceInfoListItemType.RESOURCES:
			infoSwapPanel.allianceRequest.InitUI(AllianceInfoListItemType.RESOURCES, requestProxy.GetLimitByRequestType(1));
			break;
		case AllianceInfoListItemType.GIFT:
			giftProxy.LoadAllianceGiftInfo(PlayerProxy.Instance.PlayerVO.alliance.id, 1);
			break;
		case AllianceInfoListItemType.REQUEST:
			infoSwapPanel.pendingRequest.DisplayContent();
			allianceProxy.LoadAllianceApplicantsData(PlayerProxy.Instance.PlayerVO.alliance.id, 10, 1, "level", string.Empty, screenLoading: true);
			break;
		case AllianceInfoListItemType.RECRUIMENT:
			allianceDialog.infoSwapPanel.recruitment.UpdateContent(PlayerProxy.Instance.PlayerVO.alliance);
			break;
		case AllianceInfoListItemType.ALLIANCEBASE:
		{
			// With a base, the dialog closes and the base is entered; without one, a confirmation
			// explains that it is absent, and its confirm button goes to the map.
			bool hasAllianceBase = PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base;
			if (hasAllianceBase)
			{
				dialogProxy.CloseCurrentDialog();
				AllianceBaseProxy.Instance.EnterAllianceBase();
				break;
			}
			string content2 = "activerecord.errors.messages.alliancebase-absent";
			// Server type 2 uses a different localization key for the absent-base message.
			if (ApplicationVO.server_type == 2)
			{
				content2 = "activerecord.errors.messages.alliancebase-absent-f";
			}
			ConfirmationVO body = new ConfirmationVO(PrivetorUtilities.DI18n.T(content2), string.Empty, hasCloseButton: true, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, PrivetorUtilities.DI18n.T("common.confirm"), delegate
			{
				dialogProxy.CloseCurrentDialog();
				Mainchrome obj = MainContainer.Instance.mainchrome;
				// The map switch has a separate path when the player is currently on the dragon
				// island.
				if (SceneSwitch.IsInDragonIsland())
				{
					obj.SwitchToMapFromIsland();
				}
				else
				{
					obj.SwitchToMap();
				}
			});
			ApplicationFacade.Instance.PopupConfirmDialog(body);
			break;
		}
		}
	}

	/// <summary>
	/// Opens the message composer already addressed to the alliance name, with the alliance id
	/// passed as a string.
	/// </summary>
	private void SendMessageHandler()
	{
		SendMessageVO sendMessageVO2 = new SendMessageVO();
		sendMessageVO2.to = PlayerProxy.Instance.PlayerVO.alliance.name;
		sendMessageVO2.alliance_id = PlayerProxy.Instance.PlayerVO.alliance.id.ToString();
		dialogProxy.OpenDialog("composeMessageDialog", sendMessageVO2);
	}

	/// <summary>
	/// When the player is the overlord and the alliance has more than one membership, leaving first
	/// requires picking a new leader; in every other case a plain leave confirmation is shown.
	/// </summary>
	private void LeaveAllianceHandler()
	{
		if (PlayerProxy.Instance.PlayerVO.id == PlayerProxy.Instance.PlayerVO.alliance.overlord.id && PlayerProxy.Instance.PlayerVO.alliance.alliance_memberships != null && PlayerProxy.Instance.PlayerVO.alliance.alliance_memberships.Count > 1)
		{
			string textString2 = PrivetorUtilities.DI18n.T("common.assign");
			ConfirmationVO confirmationVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("dialogs.alliance.leave-alliance-tip2"), PrivetorUtilities.DI18n.T("dialogs.alliance.leave-alliance"), hasCloseButton: true, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, textString2, AssignAllianceLeader);
			SendNotification("showConfirmation", confirmationVO);
		}
		else
		{
			ConfirmationVO confirmationVO2 = new ConfirmationVO(PrivetorUtilities.DI18n.T("dialogs.alliance.leave-alliance-tip"), PrivetorUtilities.DI18n.T("dialogs.alliance.leave-alliance"), hasCloseButton: true, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, PrivetorUtilities.DI18n.T("common.leave"), ConfirmLeaveAlliance);
			SendNotification("showConfirmation", confirmationVO2);
		}
	}

	/// <summary>
	/// Offers every other member as the new overlord: the membership list is copied and the
	/// player's own entry removed, so the alliance's list itself stays unchanged.
	/// </summary>
	private void AssignAllianceLeader()
	{
		dialogProxy.CloseCurrentDialog();
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("role", "overlord");
		List<AllianceMemberVO> list = new List<AllianceMemberVO>(PlayerProxy.Instance.PlayerVO.alliance.alliance_memberships);
		list.RemoveAll((AllianceMemberVO vo) => vo.player_id == PlayerProxy.Instance.PlayerVO.id);
		dictionary.Add("list", list);
		dictionary.Add("close", "1");
		dialogProxy.OpenDialog("allianceAssignLeader", dictionary);
	}

	/// <summary>
	/// Leaving reuses the applicant removal call with "remove" set to "1" on the player's own
	/// membership id; nothing is sent if that membership cannot be found.
	/// </summary>
	private void ConfirmLeaveAlliance()
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("remove", "1");
		AllianceMemberVO allianceMemberVO = PlayerProxy.Instance.PlayerVO.alliance.PlayerAllianceMemberVO();
		if (allianceMemberVO != null)
		{
			allianceProxy.ApproveOrRejectRequest(PlayerProxy.Instance.PlayerVO.alliance.id, allianceMemberVO.id, dictionary);
		}
	}

	/// <summary>
	/// Opens the same assignment dialog as AssignAllianceLeader, but for the given post, listing
	/// its candidates, and with "close" set to "0" instead of "1".
	/// </summary>
	private void AddOfficersMember(string s)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("role", s);
		dictionary.Add("list", PlayerProxy.Instance.PlayerVO.alliance.GetUnderSpecialPostList(s));
		dictionary.Add("close", "0");
		dialogProxy.OpenDialog("allianceAssignLeader", dictionary);
	}

	private void EditMessage()
	{
		dialogProxy.OpenDialog("allianceMessageOfDay", "message");
	}

	private void EditAllianceNameHandle()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary["target"] = "alliance";
		dialogProxy.OpenDialog("generalRenameDialog", dictionary);
	}

	private void EditDescription(bool edit)
	{
		dialogProxy.OpenDialog("alliance_info_editor_dialog");
	}

	private void DIYAllianceFlag()
	{
		allianceProxy.GetAvailableFlags();
	}

	/// <summary>
	/// The sign-in dialog opens only after the sign-in proxy runs the callback passed to
	/// RequireState.
	/// </summary>
	private void DIYAllianceSignIn()
	{
		AllianceSignInProxy.Instance.RequireState(delegate
		{
			dialogProxy.OpenDialog("alliancesignindialog");
		});
	}

	private void SaveRecruitment(string accept, string enrollment, int[] periods, int[] tags, string min, string max)
	{
		allianceProxy.SaveRecruitment(accept, enrollment, periods, tags, min, max);
	}

	/// <summary>
	/// Sends all ticked applicants at once with "approve"; with none ticked, a warning popup is
	/// shown and nothing is sent.
	/// </summary>
	private void ApproveMoreHandler()
	{
		if (selectedPendingRequestlist.Count > 0)
		{
			allianceProxy.ApproveOrRejectMoreRequest(PlayerProxy.Instance.PlayerVO.alliance.id, selectedPendingRequestlist, "approve");
			return;
		}
		ConfirmationVO body = new ConfirmationVO(PrivetorUtilities.DI18n.T("common.no-selected"), PrivetorUtilities.DI18n.T("common.warning"));
		SendNotification("showConfirmation", body);
	}

	/// <summary>
	/// Same as ApproveMoreHandler, but the batch is sent with "remove".
	/// </summary>
	private void RejectMoreHandler()
	{
		if (selectedPendingRequestlist.Count > 0)
		{
			allianceProxy.ApproveOrRejectMoreRequest(PlayerProxy.Instance.PlayerVO.alliance.id, selectedPendingRequestlist, "remove");
			return;
		}
		ConfirmationVO body = new ConfirmationVO(PrivetorUtilities.DI18n.T("common.no-selected"), PrivetorUtilities.DI18n.T("common.warning"));
		SendNotification("showConfirmation", body);
	}

	/// <summary>
	/// Loads the applicant page after the last loaded one, 10 per page; it relies on
	/// latestPendRequest, which the row count treats as null when nothing has been loaded.
	/// </summary>
	private void ListEndHandler(object sender, EventArgs e)
	{
		allianceProxy.LoadAllianceApplicantsData(PlayerProxy.Instance.PlayerVO.alliance.id, 10, allianceProxy.latestPendRequest.page + 1, "level", string.Empty, screenLoading: false);
	}

	/// <summary>
	/// Sends the role "vassal" for the member behind the clicked officer row.
	/// </summary>
	private void RemoveOfficersMemberHandler(object sender, ListItem.ItemEventArgs e)
	{
		allianceProxy.AssignLeaderRequest(PlayerProxy.Instance.PlayerVO.alliance.id, (e.body as AllianceMemberVO).id, "vassal");
	}

	/// <summary>
	/// REJECT sends remove=1, ACCEPT approved=1 and MAYBE approved=-1; any other type sends an
	/// empty dictionary for the applicant on the detail page.
	/// </summary>
	private void RequestMemberShip(AllianceRequestMemberType type)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		if (type == AllianceRequestMemberType.REJECT)
		{
			dictionary.Add("remove", "1");
		}
		else if (type == AllianceRequestMemberType.ACCEPT)
		{
			dictionary.Add("approved", "1");
		}
		else if (type == AllianceRequestMemberType.MAYBE)
		{
			dictionary.Add("approved", "-1");
		}
		allianceProxy.ApproveOrRejectRequest(PlayerProxy.Instance.PlayerVO.alliance.id, allianceDialog.infoSwapPanel.requestMemberInfo.vo.id, dictionary);
	}

	/// <summary>
	/// Opens the composer with a body that starts with the applicant's localized name label and
	/// name.
	/// </summary>
	private void ForwardHandler()
	{
		Dictionary<string, AllianceMemberVO> dictionary = new Dictionary<string, AllianceMemberVO>();
		dictionary.Add("vo", allianceDialog.infoSwapPanel.requestMemberInfo.vo);
		SendMessageVO sendMessageVO2 = new SendMessageVO();
		sendMessageVO2.body = PrivetorUtilities.DI18n.T("common.name") + ": " + allianceDialog.infoSwapPanel.requestMemberInfo.vo.name + "\r\n";
		dialogProxy.OpenDialog("composeMessageDialog", sendMessageVO2);
	}

	/// <summary>
	/// Indexes past the cached list, such as the load-more row, are ignored, and an applicant
	/// already ticked is not added twice.
	/// </summary>
	private void SelectPendingRequestItemHandler(TableView view, int index)
	{
		if (index < allianceProxy.cachedPendingRequestList.Count && !selectedPendingRequestlist.Contains(allianceProxy.cachedPendingRequestList[index]))
		{
			Debuger.Log("&&&&&&&&&&&&&&&&&&   " + index);
			selectedPendingRequestlist.Add(allianceProxy.cachedPendingRequestList[index]);
		}
	}

	/// <summary>
	/// Needs infoSwapPanel to be set, which every caller checks first; the gift count and the
	/// request cooldown are refreshed only for features that are open.
	/// </summary>
	private void UpdateAllianceInfoContent()
	{
		AllianceVO alliance = PlayerProxy.Instance.PlayerVO.alliance;
		infoSwapPanel.infoContent.UpdateContent(alliance, PlayerProxy.Instance.PlayerVO.alliance_role, giftProxy.IsGiftFeaturedOpen, requestProxy.IsRequestFeaturedOpen, ApplicationVO.alliance_base_switch);
		if (giftProxy.IsGiftFeaturedOpen)
		{
			infoSwapPanel.infoContent.UpdateAllianceGiftNum(giftProxy.TotalGift);
		}
		if (requestProxy.IsRequestFeaturedOpen)
		{
			infoSwapPanel.infoContent.UpdateRequestLabel(requestProxy.CoolDownTime);
		}
	}

	/// <summary>
	/// Removes the applicant at the row only if it is in the selection; indexes past the cache do
	/// nothing.
	/// </summary>
	private void DeselectPendingRequestItemHandler(TableView view, int index)
	{
		if (index < allianceProxy.cachedPendingRequestList.Count && selectedPendingRequestlist.Contains(allianceProxy.cachedPendingRequestList[index]))
		{
			selectedPendingRequestlist.Remove(allianceProxy.cachedPendingRequestList[index]);
		}
	}

	/// <summary>
	/// Called when the user backs out of the applicant page, so ticks do not carry over into the
	/// next visit.
	/// </summary>
	private void ClearSelectedPendingRequest()
	{
		selectedPendingRequestlist.Clear();
	}

	/// <summary>
	/// Fills officer-list cells from the members holding the post given by the list's key;
	/// GetTotalNum reads the same list, so both agree on the row count.
	/// </summary>
	private ListItem CellOfList(TableView tableView, int index)
	{
		List<AllianceMemberVO> specialPostList = PlayerProxy.Instance.PlayerVO.alliance.GetSpecialPostList(infoSwapPanel.officersMemberList.key);
		AllianceOfficersMemberListItem allianceOfficersMemberListItem = tableView.DequeueReusableItem(AllianceOfficersMemberListItem.TypeName) as AllianceOfficersMemberListItem;
		if (allianceOfficersMemberListItem == null)
		{
			allianceOfficersMemberListItem = (tableView.CreatNewItem(infoSwapPanel.officersMemberList.itemTemplate) as AllianceOfficersMemberListItem);
			allianceOfficersMemberListItem.removeItemHandler += RemoveOfficersMemberHandler;
		}
		if (index < specialPostList.Count)
		{
			allianceOfficersMemberListItem.Data = specialPostList[index];
		}
		return allianceOfficersMemberListItem;
	}

	private void OpenAllianceGiftHandler(object sender, ListItem.ItemEventArgs e)
	{
		AllianceGiftVO.GiftVO vO = e.body as AllianceGiftVO.GiftVO;
		AllianceGiftProxy allianceGiftProxy = base.Facade.RetrieveProxy("AllianceGiftProxy") as AllianceGiftProxy;
		allianceGiftProxy.Open(vO);
	}

	private void ClearAllianceGiftHandler(object sender, ListItem.ItemEventArgs e)
	{
		AllianceGiftVO.GiftVO vO = e.body as AllianceGiftVO.GiftVO;
		AllianceGiftProxy allianceGiftProxy = base.Facade.RetrieveProxy("AllianceGiftProxy") as AllianceGiftProxy;
		allianceGiftProxy.Clear(vO);
	}

	private void LoadMoreAllianceGiftHandler(object sender, ListItem.ItemEventArgs e)
	{
		// Advances the gift VO's currentPage before requesting, so the stored page already points
		// at the page being loaded.
		giftProxy.LoadAllianceGiftInfo(PlayerProxy.Instance.PlayerVO.alliance.id, ++giftProxy.allianceGiftVO.currentPage);
	}

	private int GetTotalNum(TableView tableView)
	{
		List<AllianceMemberVO> specialPostList = PlayerProxy.Instance.PlayerVO.alliance.GetSpecialPostList(infoSwapPanel.officersMemberList.key);
		return specialPostList.Count;
	}

	/// <summary>
	/// Rows below the gift count are gifts. The next row is the tip row when the list is complete;
	/// otherwise it is the load-more row and the tip comes after it. Example: 3 of 10 gifts gives
	/// giftTableCount 5, so row 3 is load-more and row 4 the tip; 3 of 3 gives 4, so row 3 is the
	/// tip.
	/// </summary>
	private ListItem CellOfAllianceGiftList(TableView tableView, int index)
	{
		List<AllianceGiftVO.GiftVO> gifts = giftProxy.allianceGiftVO.gifts;
		if (index < gifts.Count)
		{
			AllianceGiftItem allianceGiftItem = tableView.DequeueReusableItem(AllianceGiftItem.TypeName) as AllianceGiftItem;
			if (allianceGiftItem == null)
			{
				allianceGiftItem = (tableView.CreatNewItem(infoSwapPanel.allianceGift.itemTemplate) as AllianceGiftItem);
				allianceGiftItem.OpenHandler += OpenAllianceGiftHandler;
				allianceGiftItem.ClearHandler += ClearAllianceGiftHandler;
			}
			allianceGiftItem.UpdateData(gifts[index]);
			return allianceGiftItem;
		}
		// This depends on giftTableCount having been set by NumOfRowsGiftList for the current
		// data.
		if (giftTableCount == gifts.Count + 1 || index == gifts.Count + 1)
		{
			AllianceGiftTipItem allianceGiftTipItem = tableView.DequeueReusableItem(AllianceGiftTipItem.TypeName) as AllianceGiftTipItem;
			if (allianceGiftTipItem == null)
			{
				allianceGiftTipItem = (tableView.CreatNewItem(infoSwapPanel.allianceGift.TipItemTemplate) as AllianceGiftTipItem);
			}
			return allianceGiftTipItem;
		}
		TableViewItemMore tableViewItemMore = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
		if (tableViewItemMore == null)
		{
			tableViewItemMore = (tableView.CreatNewItem(infoSwapPanel.allianceGift.ItemMoreTemplate) as TableViewItemMore);
			tableViewItemMore.clickItemHandler += LoadMoreAllianceGiftHandler;
		}
		tableViewItemMore.state = TableViewItemMore.State.Normal;
		return tableViewItemMore;
	}

	/// <summary>
	/// Returns 0 for a missing or empty gift list; otherwise it adds one row for the tip, plus one
	/// more for loading more while fewer gifts are loaded than totalGift. The result is stored for
	/// CellOfAllianceGiftList.
	/// </summary>
	private int NumOfRowsGiftList(TableView tableView)
	{
		List<AllianceGiftVO.GiftVO> gifts = giftProxy.allianceGiftVO.gifts;
		if (gifts == null || gifts.Count == 0)
		{
			return 0;
		}
		if (gifts.Count < giftProxy.allianceGiftVO.totalGift && gifts.Count != 0)
		{
			giftTableCount = gifts.Count + 2;
		}
		else
		{
			giftTableCount = gifts.Count + 1;
		}
		return giftTableCount;
	}
}
