/*
 * Connects the alliance dialog's info panel to the alliance, request, gift and dialog proxies.
 * "openAVAAllianceDialog" stores the dialog and wires its callbacks through InitListener.
 * "openAllianceInfoTab" then stores the swap panel, hooks up the officer table, asks for alliance
 * data and members, and opens the recruitment or info page. That handler reads allianceDialog, so
 * the dialog notification must come first. Most later notifications redraw part of the panel, and
 * only once infoSwapPanel is set. Applicants ticked in the pending table collect in
 * selectedPendingRequestlist, and the pending and gift tables add a load-more row while more pages
 * exist.
 */
using System;
using System.Collections.Generic;

public class AvAAllianceInfoMediator : PureMVC.Patterns.Mediator {
    /// <summary>
    /// Key the facade registers this mediator under; declared new so it hides the base class's
    /// NAME.
    /// </summary>
    public new const string NAME = "AVA_allianceInfoMediator";
    /// <summary>
    /// The proxies are looked up once in OnRegister by their facade names, so they stay null until
    /// registration has run.
    /// </summary>
    private DialogsProxy dialogProxy;
    private AllianceProxy allianceProxy;
    private AllianceRequestProxy requestProxy;
    private AllianceGiftProxy giftProxy;
    /// <summary>
    /// Set from the body of "openAllianceInfoTab". Most notification cases do nothing while it is
    /// null, so updates that arrive before the tab opens are dropped.
    /// </summary>
    private AvAAllianceInfoSwapPanel infoSwapPanel;
    /// <summary>
    /// Set from "openAVAAllianceDialog". InitListener and several handlers reach the swap panel
    /// through this field rather than through infoSwapPanel.
    /// </summary>
    private AvAAllianceDialog allianceDialog;
    /// <summary>
    /// Applicants ticked in the pending-request table; approve and reject send this whole list in
    /// one call. Entries are taken from the proxy's cached list, so Contains and Remove compare by
    /// reference unless AllianceMemberVO overrides equality.
    /// </summary>
    private List<AllianceMemberVO> selectedPendingRequestlist = new List<AllianceMemberVO>();
    /// <summary>
    /// Row count last returned by NumOfRowsGiftList. CellOfAllianceGiftList reads it to decide
    /// whether the row after the gifts is a tip or a load-more row.
    /// </summary>
    private int giftTableCount;

    public AvAAllianceInfoMediator() : base(NAME) {

    }

    /// <summary>
    /// Each proxy is fetched with an as cast, which yields null if its name maps to an object of
    /// another type.
    /// </summary>
    public override void OnRegister() {
        base.OnRegister();
        dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        allianceProxy = Facade.RetrieveProxy("AllianceProxy") as AllianceProxy;
        giftProxy = Facade.RetrieveProxy("AllianceGiftProxy") as AllianceGiftProxy;
        requestProxy = Facade.RetrieveProxy("AllianceRequestProxy") as AllianceRequestProxy;
    }

    /// <summary>
    /// Adds to the base list the notification names handled in HandleNotification; a name missing
    /// here never reaches the switch.
    /// </summary>
    public override IList<string> ListNotificationInterests() {
        var interestList = base.ListNotificationInterests();
        interestList.Add("openAllianceInfoTab");
        interestList.Add("updateAllianceApplicants");
        interestList.Add("updateAllianceMemberList");
        interestList.Add("updateAllianceDescription");
        interestList.Add("updateAllianceName");
        interestList.Add("openAVAAllianceDialog");
        interestList.Add("updateAlliancePendingRequest");
        interestList.Add("removedAllianceOfficersMember");
        interestList.Add("updatePlayerAlliance");
        interestList.Add("saveAllianceRecruitment");
        interestList.Add("deleteAllianceRequestList");
        interestList.Add("show_alliance_gift");
        interestList.Add("update_alliacne_gift_list");
        interestList.Add("heartBeatCmd");
        interestList.Add("updateAllianceFlagView");
        interestList.Add("show_alliance_flag_DIY");
        interestList.Add("dialogClosingComplete");
        return interestList;
    }

    public override void HandleNotification(PureMVC.Interfaces.INotification notification) {
        base.HandleNotification(notification);

        switch (notification.Name) {
            // Storing the dialog before wiring lets InitListener and the later cases reach the
            // swap panel through allianceDialog.
            case "openAVAAllianceDialog":
                allianceDialog = notification.Body as AvAAllianceDialog;
                InitListener();
                break;
            case "openAllianceInfoTab":
                // Cast with as, so a body of another type leaves infoSwapPanel null and the whole
                // block is skipped.
                infoSwapPanel = (notification.Body as AvAAllianceInfoSwapPanel);
                if (infoSwapPanel != null) {
                    // The officer member table pulls its rows through CellOfList and GetTotalNum,
                    // both keyed by officersMemberList.key.
                    infoSwapPanel.officersMemberList.tableView.itemForRowAtIndexPath = CellOfList;
                    infoSwapPanel.officersMemberList.tableView.numOfRows = GetTotalNum;
                    // Loads are requested first, then UpdateAllianceInfoContent draws from
                    // whatever PlayerVO.alliance holds now. The "updatePlayerAlliance" and
                    // member-list cases redraw the panel later.
                    allianceProxy.LoadAllianceData(PlayerProxy.Instance.PlayerVO.alliance.id);
                    allianceProxy.LoadAllianceMemberList(PlayerProxy.Instance.PlayerVO.alliance.id, ManifestProxy.manifestVO.alliance_member_limit);
                    UpdateAllianceInfoContent();
                    // With AvAAllianceMediator.first set, the tab opens on recruitment, prefilled
                    // from the alliance. Otherwise it switches to info and rewinds the scroll only
                    // if another page was showing, so an info page that is already open keeps its
                    // position.
                    if (AvAAllianceMediator.first) {
                        allianceDialog.infoSwapPanel.recruitment.UpdateContent(PlayerProxy.Instance.PlayerVO.alliance);
                        allianceDialog.infoSwapPanel.OpenPage("recruitment");
                    } else {
                        if (allianceDialog.infoSwapPanel.CurrentPageID != "info") {
                            allianceDialog.infoSwapPanel.OpenPage("info");
                            allianceDialog.infoSwapPanel.infoContent.scrollView.ResetPosition();
                        }
                    }
                }
                break;
            case "dialogClosingComplete":
                // Only the sign-in dialog's close matters here. The mask box on the info page
                // stays visible while a sign-in reward can still be claimed.
                if (notification.Type == "alliancesignindialog" && infoSwapPanel != null) {
                    if (AllianceSignInProxy.Instance.IsHaveRewardCanClaim()) {
                        infoSwapPanel.infoContent.allianceSignMaskBox.gameObject.SetActive(true);
                    } else {
                        infoSwapPanel.infoContent.allianceSignMaskBox.gameObject.SetActive(false);
                    }
                }
                break;
            // Applicant and pending-request updates redraw the same way. The pending page is
            // refilled from the proxy cache, then its table is reloaded so numOfRows is asked
            // again, then the info page is refreshed.
            case "updateAllianceApplicants":
                if (infoSwapPanel != null) {
                    infoSwapPanel.pendingRequest.UpdateContent(allianceProxy.cachedPendingRequestList);
                    allianceDialog.infoSwapPanel.pendingRequest.tableView.ReloadData();
                    UpdateAllianceInfoContent();
                }
                break;
            case "deleteAllianceRequestList":
                // The selection points at requests that are now deleted, so it is emptied.
                selectedPendingRequestlist.Clear();
                break;
            case "updateAlliancePendingRequest":
                if (infoSwapPanel != null) {
                    infoSwapPanel.pendingRequest.UpdateContent(allianceProxy.cachedPendingRequestList);
                    allianceDialog.infoSwapPanel.pendingRequest.tableView.ReloadData();
                    UpdateAllianceInfoContent();
                }
                break;
            case "updateAllianceMemberList":
                if (infoSwapPanel != null) {
                    infoSwapPanel.officers.UpdateContent();
                    // An empty currentKey means no officer role is open, so only the officer
                    // overview is redrawn.
                    if (infoSwapPanel.officers.currentKey != string.Empty) {
                        infoSwapPanel.officersMemberList.UpdateContent(infoSwapPanel.officers.currentKey);
                    }
                }
                break;
            case "removedAllianceOfficersMember":
                break;
            case "updateAllianceDescription":
                if (infoSwapPanel != null) {
                    infoSwapPanel.infoContent.UpdateDescription(PlayerProxy.Instance.PlayerVO.alliance);
                }
                break;
            case "updatePlayerAlliance":
                if (infoSwapPanel != null) {
                    UpdateAllianceInfoContent();
                }
                break;
            case "updateAllianceName":
                if (infoSwapPanel != null) {
                    infoSwapPanel.infoContent.UpdateAllianceName(PlayerProxy.Instance.PlayerVO.alliance);
                }
                break;
            case "saveAllianceRecruitment":
                if (infoSwapPanel != null) {
                    UpdateAllianceInfoContent();
                    allianceDialog.infoSwapPanel.OpenPage("info");
                }
                break;
            case "update_alliacne_gift_list":
                if (infoSwapPanel != null) {
                    infoSwapPanel.allianceGift.UpdateContent(giftProxy.allianceGiftVO);
                    infoSwapPanel.allianceGift.tableView.ReloadData();
                }
                break;
            case "heartBeatCmd":
                // Runs on every heartbeat; the request label is refreshed with the cooldown only
                // when the request feature is open.
                if (infoSwapPanel != null && requestProxy.IsRequestFeaturedOpen) {
                    infoSwapPanel.infoContent.UpdateRequestLabel(requestProxy.CoolDownTime);
                }
                break;
            case "updateAllianceFlagView":
                if (infoSwapPanel != null) {
                    infoSwapPanel.infoContent.flagView.SetFlag(PlayerProxy.Instance.PlayerVO.alliance.flag);
                }
                break;
            case "show_alliance_flag_DIY":
                dialogProxy.OpenDialog("alliance_info_DIY_flag_dialog");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Wires each panel callback to a method of this mediator and reads allianceDialog, so it runs
    /// only after "openAVAAllianceDialog". RequestHandler is attached with +=, while the other
    /// callbacks are assigned.
    /// </summary>
    void InitListener() {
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
        // Row count for pending requests. It is 0 before any response. It equals the cached count
        // when page equals total or the cache is empty. Otherwise it adds one row for the
        // load-more item. Example: 10 cached on page 1 of 3 gives 11 rows; on page 3 of 3 it gives
        // 10.
        allianceDialog.infoSwapPanel.pendingRequest.tableView.numOfRows =
            (TableView tableView) => {
                if (allianceProxy.latestPendRequest == null) {
                    return 0;
                }
                var curPage = allianceProxy.latestPendRequest.page;
                var total = allianceProxy.latestPendRequest.total;
                if (curPage == total || allianceProxy.cachedPendingRequestList.Count == 0) {
                    return allianceProxy.cachedPendingRequestList.Count;
                }
                return allianceProxy.cachedPendingRequestList.Count + 1;
            };
        allianceDialog.infoSwapPanel.requestMemberInfo.requestCallBack = RequestMemberShip;
        allianceDialog.infoSwapPanel.requestMemberInfo.forwardCallBack = ForwardHandler;
        // Gift table sources are set only while the gift feature is open; otherwise the table
        // keeps whatever sources it had.
        if (giftProxy.IsGiftFeaturedOpen) {
            allianceDialog.infoSwapPanel.allianceGift.tableView.itemForRowAtIndexPath = CellOfAllianceGiftList;
            allianceDialog.infoSwapPanel.allianceGift.tableView.numOfRows = NumOfRowsGiftList;
        }
        allianceDialog.infoSwapPanel.allianceRequest.RequestHandler += RequestHandler;
    }

    /// <summary>
    /// Builds an alliance request from the request panel's fields. When the message box is empty, t
    /// picks the default text: 0 gives the reinforcement text, any other value the resources text.
    /// The callback passed to SendAllianceRequest opens the info page.
    /// </summary>
    private void RequestHandler(object sender, EventArgs e) {
        var aid = PlayerProxy.Instance.PlayerVO.alliance.id;
        var t = infoSwapPanel.allianceRequest.request_type;
        var s = infoSwapPanel.allianceRequest.sub_type;
        var count = infoSwapPanel.allianceRequest.requestCount;
        var msg = infoSwapPanel.allianceRequest.txtMessage.text;
        if (string.IsNullOrEmpty(msg)) {
            if (t == 0) {
                msg = PrivetorUtilities.DI18n.T("dialogs.alliance.request-reinforce");
            } else {
                msg = PrivetorUtilities.DI18n.T("dialogs.alliance.request-resources");
            }
        }
        requestProxy.SendAllianceRequest(aid, t, s, count, msg, () => allianceDialog.infoSwapPanel.OpenPage("info"));
    }

    /// <summary>
    /// Indexes below the cached count get applicant rows; the one extra index added by numOfRows
    /// gets the load-more row. Click handlers are attached only when a cell is created, so a reused
    /// cell keeps a single subscription.
    /// </summary>
    private ListItem CellOfPendingRequestList(TableView tableView, int index) {
        if (index < allianceProxy.cachedPendingRequestList.Count) {
            var item = tableView.DequeueReusableItem(AlliancePendingRequestListItem.TypeName) as AlliancePendingRequestListItem;
            if (item == null) {
                item = tableView.CreatNewItem(allianceDialog.infoSwapPanel.pendingRequest.pendingRequestListItemTemplate) as AlliancePendingRequestListItem;
                item.clickItemHandler += ClickRequestMemberListItemHandler;
            }
            // ItemIndex and Data are set on every call because a dequeued cell may still hold
            // another row's values.
            item.ItemIndex = index;
            item.Data = allianceProxy.cachedPendingRequestList[index];
            return item;
        } else {
            var item = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
            if (item == null) {
                item = tableView.CreatNewItem(allianceDialog.infoSwapPanel.pendingRequest.ItemMoreTemplate) as TableViewItemMore;
                item.clickItemHandler += ListEndHandler;
                // Set once at creation; the RGB components are given on a 0–255 scale and divided
                // into Unity's 0–1 range.
                item.loadMoreLabel.color = new UnityEngine.Color(80.0f / 255, 48.0f / 255, 27.0f / 255);
            }
            // Reset to Normal on every call so a reused load-more row does not keep the state of
            // an earlier load.
            item.state = TableViewItemMore.State.Normal;
            return item;
        }
    }

    /// <summary>
    /// Shows the clicked applicant on the requestMember page; RequestMemberShip and ForwardHandler
    /// later act on that page's vo.
    /// </summary>
    public void ClickRequestMemberListItemHandler(object sender, ListItem.ItemEventArgs e) {
        allianceDialog.infoSwapPanel.requestMemberInfo.UpdateContent(e.body as AllianceMemberVO);
        allianceDialog.infoSwapPanel.OpenPage("requestMember");
    }

    /// <summary>
    /// Prepares the page for the chosen info entry. OFFICER and GIFT reload data. REINFORCEMENT and
    /// RESOURCES set up the request form with the limits for request types 0 and 1, the same values
    /// RequestHandler reads as t.
    /// </summary>
    void ClickInfoContentListItemHandler(AllianceInfoListItemType s) {
        switch (s) {
            case AllianceInfoListItemType.OFFICER:
                allianceProxy.LoadAllianceMemberList(PlayerProxy.Instance.PlayerVO.alliance.id, ManifestProxy.manifestVO.alliance_member_limit);
                break;
            case AllianceInfoListItemType.REINFORCEMENT:
                infoSwapPanel.allianceRequest.InitUI(AllianceInfoListItemType.REINFORCEMENT,requestProxy.GetLimitByRequestType(0));
                break;
            case AllianceInfoListItemType.RESOURCES:
                infoSwapPanel.allianceRequest.InitUI(AllianceInfoListItemType.RESOURCES,requestProxy.GetLimitByRequestType(1));
                break;
            case AllianceInfoListItemType.GIFT:
                giftProxy.LoadAllianceGiftInfo(PlayerProxy.Instance.PlayerVO.alliance.id, 1);
                break;
            case AllianceInfoListItemType.REQUEST:
                infoSwapPanel.pendingRequest.DisplayContent();
                // Asks for page 1 with 10 applicants sorted by "level". The last argument is true
                // here but false in ListEndHandler, which loads the following pages.
                allianceProxy.LoadAllianceApplicantsData(PlayerProxy.Instance.PlayerVO.alliance.id, 10, 1, "level", string.Empty, true);
                break;
            case AllianceInfoListItemType.RECRUIMENT:
                allianceDialog.infoSwapPanel.recruitment.UpdateContent(PlayerProxy.Instance.PlayerVO.alliance);
                break;
            default:
                break;
        }
    }

    void SendMessageHandler() {
        var vo = new SendMessageVO();
        vo.to = PlayerProxy.Instance.PlayerVO.alliance.name;
        // alliance_id is a string, so the numeric id is converted by concatenating it with the
        // empty string.
        vo.alliance_id = PlayerProxy.Instance.PlayerVO.alliance.id + string.Empty;
        vo.type = "ALLIANCE2";
        dialogProxy.OpenDialog("composeMessageDialog", vo);
    }

    /// <summary>
    /// A player who is the alliance's overlord, where it has more than one membership, gets a
    /// prompt whose button reads "common.assign" and leads to AssignAllianceLeader. Anyone else,
    /// including an overlord alone or with a null membership list, confirms leaving through
    /// ConfirmLeaveAlliance.
    /// </summary>
    void LeaveAllianceHandler() {
        if (PlayerProxy.Instance.PlayerVO.id == PlayerProxy.Instance.PlayerVO.alliance.overlord.id
            && PlayerProxy.Instance.PlayerVO.alliance.alliance_memberships != null
            && PlayerProxy.Instance.PlayerVO.alliance.alliance_memberships.Count > 1) {
            var titleString = PrivetorUtilities.DI18n.T("common.assign");
            var confirmVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("dialogs.alliance.leave-alliance-tip2"),
                PrivetorUtilities.DI18n.T("dialogs.alliance.leave-alliance"), true, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, titleString, AssignAllianceLeader);
            SendNotification("showConfirmation", confirmVO);
        } else {
            var confirmVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("dialogs.alliance.leave-alliance-tip"),
                PrivetorUtilities.DI18n.T("dialogs.alliance.leave-alliance"), true, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, PrivetorUtilities.DI18n.T("common.leave"), ConfirmLeaveAlliance);
            SendNotification("showConfirmation", confirmVO);
        }
    }

    /// <summary>
    /// Closes the confirmation and opens the leader-assignment dialog for the "overlord" role,
    /// offering every other member. "close" is "1" here but "0" in AddOfficersMember.
    /// </summary>
    void AssignAllianceLeader() {
        dialogProxy.CloseCurrentDialog();
        var body = new Dictionary<string, object>();
        body.Add("role", "overlord");
        List<AllianceMemberVO> memberList = new List<AllianceMemberVO>(PlayerProxy.Instance.PlayerVO.alliance.alliance_memberships);
        // RemoveAll works on a copy, so the player's entry is left in the alliance's own
        // membership list while it is kept out of the leader candidates.
        memberList.RemoveAll(vo => vo.player_id == PlayerProxy.Instance.PlayerVO.id);
        body.Add("list", memberList);
        body.Add("close", "1");
        dialogProxy.OpenDialog("allianceAssignLeader", body);
    }

    /// <summary>
    /// Leaving uses the same remove request as rejecting an applicant, aimed at the player's own
    /// membership id. If PlayerAllianceMemberVO() returns null, nothing is sent.
    /// </summary>
    void ConfirmLeaveAlliance() {
        var dict = new Dictionary<string, string>();
        dict.Add("remove", "1");
        var memberSelfData = PlayerProxy.Instance.PlayerVO.alliance.PlayerAllianceMemberVO();
        if (memberSelfData != null) {
            allianceProxy.ApproveOrRejectRequest(PlayerProxy.Instance.PlayerVO.alliance.id, memberSelfData.id, dict);
        }
    }

    /// <summary>
    /// s is the role key from the officer list; the dialog is offered whatever
    /// GetUnderSpecialPostList returns for that role.
    /// </summary>
    void AddOfficersMember(string s) {
        var body = new Dictionary<string, object>();
        body.Add("role", s);
        body.Add("list", PlayerProxy.Instance.PlayerVO.alliance.GetUnderSpecialPostList(s));
        body.Add("close", "0");
        dialogProxy.OpenDialog("allianceAssignLeader", body);
    }

    /// <summary>
    /// The sign-in dialog opens only from the callback given to RequireState.
    /// </summary>
    void DIYAllianceSignIn() {
        AllianceSignInProxy.Instance.RequireState(() => {
            dialogProxy.OpenDialog("alliancesignindialog");
        });
    }

    void EditMessage() {
        dialogProxy.OpenDialog("allianceMessageOfDay", "message");
    }

    void EditAllianceNameHandle() {
        var body = new Dictionary<string, object>();
        body["target"] = "alliance";
        dialogProxy.OpenDialog("generalRenameDialog", body);
    }

    void EditDescription(bool edit) {
        dialogProxy.OpenDialog("alliance_info_editor_dialog");
    }

    /// <summary>
    /// Only asks the proxy for available flags; the DIY flag dialog itself is opened by the
    /// "show_alliance_flag_DIY" case.
    /// </summary>
    void DIYAllianceFlag() {
        allianceProxy.GetAvailableFlags();
    }

    void SaveRecruitment(string accept, string enrollment, int[] periods, int[] tags, string min, string max) {
        allianceProxy.SaveRecruitment(accept, enrollment, periods, tags, min, max);
    }

    /// <summary>
    /// Approve and reject send the whole selection in one call, with "approve" or "remove". An
    /// empty selection shows a warning instead. The selection is not cleared here:
    /// "deleteAllianceRequestList" and backInfoFromPendingRequest clear it.
    /// </summary>
    void ApproveMoreHandler() {
        if (selectedPendingRequestlist.Count > 0) {
            allianceProxy.ApproveOrRejectMoreRequest(PlayerProxy.Instance.PlayerVO.alliance.id, selectedPendingRequestlist, "approve");
        } else {
            var confirmVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("common.no-selected"),
                PrivetorUtilities.DI18n.T("common.warning"), true, 2u, string.Empty);
            SendNotification("showConfirmation", confirmVO);
        }
    }

    void RejectMoreHandler() {
        if (selectedPendingRequestlist.Count > 0) {
            allianceProxy.ApproveOrRejectMoreRequest(PlayerProxy.Instance.PlayerVO.alliance.id, selectedPendingRequestlist, "remove");
        } else {
            var confirmVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("common.no-selected"),
                PrivetorUtilities.DI18n.T("common.warning"), true, 2u, string.Empty);
            SendNotification("showConfirmation", confirmVO);
        }
    }

    /// <summary>
    /// Loads the page after latestPendRequest.page, again 10 applicants sorted by level. It runs
    /// only from the load-more row, which numOfRows adds only when latestPendRequest is set.
    /// </summary>
    private void ListEndHandler(object sender, EventArgs e) {
        allianceProxy.LoadAllianceApplicantsData(PlayerProxy.Instance.PlayerVO.alliance.id,
           10, allianceProxy.latestPendRequest.page + 1, "level", string.Empty, false);
    }

    /// <summary>
    /// Demotes the member shown in the clicked row by assigning the "vassal" role.
    /// </summary>
    void RemoveOfficersMemberHandler(object sender, ListItem.ItemEventArgs e) {
        allianceProxy.AssignLeaderRequest(PlayerProxy.Instance.PlayerVO.alliance.id, (e.body as AllianceMemberVO).id, "vassal");
    }

    /// <summary>
    /// Maps the decision to request fields: REJECT sends remove=1, ACCEPT approved=1 and MAYBE
    /// approved=-1, while any other value sends an empty dictionary. The target is the applicant
    /// shown on the requestMember page.
    /// </summary>
    void RequestMemberShip(AllianceRequestMemberType type) {
        var para = new Dictionary<string, string>();
        if (type == AllianceRequestMemberType.REJECT) {
            para.Add("remove", 1 + string.Empty);
        }
        else if (type == AllianceRequestMemberType.ACCEPT) {
            para.Add("approved", 1 + string.Empty);
        }
        else if (type == AllianceRequestMemberType.MAYBE) {
            para.Add("approved", string.Empty + -1);
        }
        allianceProxy.ApproveOrRejectRequest(PlayerProxy.Instance.PlayerVO.alliance.id, allianceDialog.infoSwapPanel.requestMemberInfo.vo.id, para);
    }

    /// <summary>
    /// Opens a compose dialog whose body starts with the applicant's name, followed by CRLF.
    /// </summary>
    void ForwardHandler() {
        var para = new Dictionary<string, AllianceMemberVO>();
        para.Add("vo", allianceDialog.infoSwapPanel.requestMemberInfo.vo);
        var sendMessageVO = new SendMessageVO();
        sendMessageVO.body = PrivetorUtilities.DI18n.T("common.name") + ": " + allianceDialog.infoSwapPanel.requestMemberInfo.vo.name + "\r\n";
        dialogProxy.OpenDialog("composeMessageDialog", sendMessageVO);
    }

    /// <summary>
    /// Adds the row's applicant unless it is already selected or the index is the load-more row, so
    /// the selection holds no duplicates.
    /// </summary>
    private void SelectPendingRequestItemHandler(TableView view, int index) {
        if (index < allianceProxy.cachedPendingRequestList.Count && !selectedPendingRequestlist.Contains(allianceProxy.cachedPendingRequestList[index])) {
            Debuger.Log("&&&&&&&&&&&&&&&&&&   " + index);
            selectedPendingRequestlist.Add(allianceProxy.cachedPendingRequestList[index]);  
        }
    }

    #region Function

    /// <summary>
    /// Redraws the info page from PlayerVO.alliance and the player's role; every caller checks
    /// infoSwapPanel first.
    /// </summary>
    void UpdateAllianceInfoContent() {
        var vo = PlayerProxy.Instance.PlayerVO.alliance;
        infoSwapPanel.infoContent.UpdateContent(vo, PlayerProxy.Instance.PlayerVO.alliance_role);
    }

    /// <summary>
    /// Mirror of the select handler: removes the applicant if present and ignores indexes past the
    /// cache.
    /// </summary>
    private void DeselectPendingRequestItemHandler(TableView view, int index) {
        if (index < allianceProxy.cachedPendingRequestList.Count && selectedPendingRequestlist.Contains(allianceProxy.cachedPendingRequestList[index])) {
            selectedPendingRequestlist.Remove(allianceProxy.cachedPendingRequestList[index]);
        }
    }

    /// <summary>
    /// Runs when leaving the pending page, so the next visit starts with nothing selected.
    /// </summary>
    void ClearSelectedPendingRequest() {
        selectedPendingRequestlist.Clear();
    }

    #endregion

    #region OfficersMemberList

    /// <summary>
    /// Fetches the officer list for the current key on every call. Data is set only when index
    /// falls inside that list.
    /// </summary>
    private ListItem CellOfList(TableView tableView, int index) {
        var tempList = PlayerProxy.Instance.PlayerVO.alliance.GetSpecialPostList(infoSwapPanel.officersMemberList.key);
        var item = tableView.DequeueReusableItem(AllianceOfficersMemberListItem.TypeName) as AllianceOfficersMemberListItem;
        if (item == null) {
            item = tableView.CreatNewItem(infoSwapPanel.officersMemberList.itemTemplate) as AllianceOfficersMemberListItem;
            item.removeItemHandler += RemoveOfficersMemberHandler;
        }
        if (index < tempList.Count) {
            item.Data = tempList[index];
        }
        return item;
    }
    #endregion

    #region AllianceGiftList

    /// <summary>
    /// Open and Clear fetch the gift proxy from the facade again instead of using the giftProxy
    /// field.
    /// </summary>
    private void OpenAllianceGiftHandler(object sender, ListItem.ItemEventArgs e) {
        var giftVO = e.body as AllianceGiftVO.GiftVO;
        var t = Facade.RetrieveProxy("AllianceGiftProxy") as AllianceGiftProxy;
        t.Open(giftVO);
    }

    private void ClearAllianceGiftHandler(object sender, ListItem.ItemEventArgs e) {
        var giftVO = e.body as AllianceGiftVO.GiftVO;
        var t = Facade.RetrieveProxy("AllianceGiftProxy") as AllianceGiftProxy;
        t.Clear(giftVO);
    }

    /// <summary>
    /// Pre-increments currentPage on the proxy's VO before the load call. Example: currentPage 2
    /// becomes 3, and page 3 is requested.
    /// </summary>
    private void LoadMoreAllianceGiftHandler(object sender, ListItem.ItemEventArgs e) {
        giftProxy.LoadAllianceGiftInfo(PlayerProxy.Instance.PlayerVO.alliance.id, ++giftProxy.allianceGiftVO.currentPage);
    }

    /// <summary>
    /// Row count for the officer table, from the same list that CellOfList indexes.
    /// </summary>
    private int GetTotalNum(TableView tableView) {
        var tempList = PlayerProxy.Instance.PlayerVO.alliance.GetSpecialPostList(infoSwapPanel.officersMemberList.key);
        return tempList.Count;
    }

    /// <summary>
    /// Rows below the gift count are gifts. When NumOfRowsGiftList last gave count+1, the next row
    /// is a tip. With count+2, index count is load-more and count+1 is the tip. Example: 5 of 12
    /// gifts gives 7 rows: 0–4 gifts, 5 load-more, 6 tip. 12 of 12 gives 13 rows, with row 12 the
    /// tip.
    /// </summary>
    private ListItem CellOfAllianceGiftList(TableView tableView, int index) {
        var giftList = giftProxy.allianceGiftVO.gifts;
        if (index < giftList.Count) {
            var item = tableView.DequeueReusableItem(AllianceGiftItem.TypeName) as AllianceGiftItem;
            if (item == null) {
                item = tableView.CreatNewItem(infoSwapPanel.allianceGift.itemTemplate) as AllianceGiftItem;
                item.OpenHandler += OpenAllianceGiftHandler;
                item.ClearHandler += ClearAllianceGiftHandler;
            }
            item.UpdateData(giftList[index]);
            return item;
        } else {
            if (giftTableCount == giftList.Count + 1 || index == giftList.Count + 1) {
                var tipItem = tableView.DequeueReusableItem(AllianceGiftTipItem.TypeName) as AllianceGiftTipItem;
                if (tipItem == null) {
                    tipItem = tableView.CreatNewItem(infoSwapPanel.allianceGift.TipItemTemplate) as AllianceGiftTipItem;
                }
                return tipItem;
            }
            // Like the pending table, the load-more handler is attached only at creation, and the
            // state is reset on every reuse.
            var moreItem = tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
            if (moreItem == null) {
                moreItem = tableView.CreatNewItem(infoSwapPanel.allianceGift.ItemMoreTemplate) as TableViewItemMore;
                moreItem.clickItemHandler += LoadMoreAllianceGiftHandler;
            }
            moreItem.state = TableViewItemMore.State.Normal;
            return moreItem;
        }
    }

    /// <summary>
    /// A null or empty gift list gives 0 rows, with no tip. Otherwise there is one tip row, plus a
    /// load-more row while fewer than totalGift gifts are loaded. The result is stored in
    /// giftTableCount for CellOfAllianceGiftList.
    /// </summary>
    private int NumOfRowsGiftList(TableView tableView) {
        var giftList = giftProxy.allianceGiftVO.gifts;
        if (giftList == null || giftList.Count == 0) {
            return 0;
        }
        if (giftList.Count < giftProxy.allianceGiftVO.totalGift && giftList.Count != 0) {
            giftTableCount = giftList.Count + 2;
        } else {
            giftTableCount = giftList.Count + 1;
        }
        return giftTableCount;
    }
    #endregion
}
