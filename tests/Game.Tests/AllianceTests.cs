using System;
using System.Collections.Generic;
using System.Linq;
using PrivetorUtilities;
using StandInServer;
using UnityEngine;
using Xunit;

// The alliance part's jobs, each started as the player starts the game (outside any alliance) and
// done through the chrome, the dialogs' buttons and the map, against the stand-in server's
// alliances (AllianceRoutes): "Alliance One", led by another player, and those the player founds.
[Collection("Game")]
public class AllianceTests : GameTest
{
	public AllianceTests() : base(Start.Player)
	{
	}

	// The alliance base's and the grotto's proxies, kept by their classes from an earlier game.
	protected override void Reset()
	{
		AllianceBaseProxy.Clear();
		GrottoProxy.Clear();
	}

	// The content of the open dialog with this id, once it opened.
	static T Open<T>(string dialogId) where T : Component
	{
		Wait(dialogId);
		BasicDialog dialog = UnityEngine.Object.FindObjectsOfType<BasicDialog>().Last(d => d.ID == dialogId && d.Content != null);
		return dialog.Content.GetComponent<T>();
	}

	// The player presses a button he could press.
	static void Press(Component button)
	{
		AssertPressable(button.gameObject);
		button.gameObject.SendMessage("OnClick");
		Host.Run(2);
	}

	// The player types into a text field.
	static void Type(UIInput input, string text)
	{
		input.selected = true;
		input.text = text;
		input.selected = false;
	}

	static void Wait(string dialogId)
	{
		Assert.True(Host.RunUntil(() => IsOpen(dialogId), 300), dialogId + " did not open; open: " + string.Join(", ", Dialogs.OpenedDialogIdentifiers));
	}

	static void Until(Func<bool> done, string what)
	{
		Assert.True(Host.RunUntil(done, 300), what);
	}

	// The confirmation the game shows, its text.
	static string Confirmation()
	{
		return Open<Transform>(ConfirmationMediator.DIALOG_ID).GetComponentInChildren<LoadingSceneConfirmationDialog>().description.text;
	}

	// The player founds an alliance of this name from the chrome's alliance button, and opens the
	// alliance dialog (unless not asked to).
	static AllianceDialog Found(string name, bool open = true)
	{
		Chrome.SendMessage("OpenAlliance");
		Press(Open<NoAlliancePanel>("noAlliancePanel").btnCreateAlliance);
		CreateAlliancePanel form = Open<CreateAlliancePanel>("createAlliancePanel");
		Type(form.txtName, name);
		Press(form.btnCreateAlliance);
		Until(() => Player.alliance != null && Dialogs.OpenedDialogIdentifiers.Count == 0, "not founded");
		if (!open) return null;
		Chrome.SendMessage("OpenAlliance");
		AllianceDialog dialog = Open<AllianceDialog>("allianceDialog");
		Until(() => Player.alliance_role != null, "no role");
		return dialog;
	}

	// The player joins Alliance One, recommended on the no-alliance panel, by its join button.
	internal static void JoinAllianceOne()
	{
		Chrome.SendMessage("OpenAlliance");
		Press(Open<NoAlliancePanel>("noAlliancePanel").btnRecommend);
		Wait("allianceDialog");
		Until(() => Player.alliance != null && Player.alliance.name == GameServer.ALLIANCE_NAME, "not in Alliance One");
		PressClose("allianceDialog");
		Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0, "the alliance dialog stays open");
	}

	static ChatProxy Chat { get { return Proxy<ChatProxy>(ChatProxy.NAME); } }

	// The player types a message in the open chat and presses send, on the native bar that takes
	// the NGUI bar's place 0.1 s after the chat opens (ChatMessageInput.InitAndroid).
	internal static void Say(ChatPanel chat, string text)
	{
		Host.Run(4);
		UIImageButton send = chat.MessageInput.SendButton;
		Assert.False(send.gameObject.activeInHierarchy && send.isEnabled, "the NGUI send shows");
		Assert.True(KChatBarMgr.DeviceType(text) && KChatBarMgr.DevicePressSend(), "no native bar");
		Host.Run(2);
	}

	// The player's messages in a chat room (or a private discussion) that the server has echoed.
	static IEnumerable<string> Sent(ChatRoomType.RoomType room)
	{
		return Sent(Chat.GetRoomMessagesQueue(room));
	}

	static IEnumerable<string> Sent(IEnumerable<ChatMessageVO> queue)
	{
		return queue.OfType<PlayerChatMessageVO>().Where(m => m.IsOwnMessage && m.SendStatus == PlayerChatMessageVO.SendStatusValues.Sent).Select(m => m.Text);
	}

	// The player taps through the guidance the game shows (the first map visit's).
	static void TapThroughGuidance()
	{
		GuidanceProxy guidance = Proxy<GuidanceProxy>("guidance");
		for (int i = 0; i < 20 && guidance.HasTaskRunning; i++)
		{
			Host.Tap(MainContainer.Instance.GuidanceFrame.gameObject);
			Host.Run(10);
		}
		Assert.False(guidance.HasTaskRunning, "the guidance goes on");
	}

	// The row of the alliance info page of this kind.
	static AllianceInfoListItem InfoRow(AllianceDialog dialog, AllianceInfoListItemType type)
	{
		return dialog.infoSwapPanel.infoContent.itemsList.Select(o => o.GetComponent<AllianceInfoListItem>()).First(i => i.id == type);
	}

	// The overlord opens the requests page from the info page, where two players ask to join, and
	// approves the first from their card ("Let me in.").
	static AlliancePendingRequest ApproveTheFirstApplicant(AllianceDialog dialog)
	{
		Press(InfoRow(dialog, AllianceInfoListItemType.REQUEST).btnBg);
		AlliancePendingRequest requests = dialog.infoSwapPanel.pendingRequest;
		Until(() => requests.tableView.DataCount == 2, "no applicants");
		Press((AlliancePendingRequestListItem)requests.tableView.CellForRowAtIndexPath(0));
		Assert.Equal("Let me in.", dialog.infoSwapPanel.requestMemberInfo.comments.text);
		Press(dialog.infoSwapPanel.requestMemberInfo.approveButton);
		Until(() => requests.tableView.DataCount == 1, "not approved");
		return requests;
	}

	// The player presses the info page's leave (its last row) and confirms the question asked.
	static string Leave(AllianceDialog dialog)
	{
		Press(dialog.infoSwapPanel.infoContent.itemsList.Last().GetComponent<AllianceInfoListItem>().btnBg);
		string asked = Confirmation();
		Press(ShownConfirmation().confirmButton);
		return asked;
	}

	// How many times the stand-in server has answered this request.
	int Count(string line)
	{
		return requests.Count(r => r == line);
	}

	static PlayerVO Player { get { return PlayerProxy.Instance.PlayerVO; } }

	// The chrome's alliance button, with no alliance, offers to found one; a nameless one is
	// refused with the server's reason; the named one is founded with the player its overlord.
	[Fact]
	public void FoundingAnAllianceMakesThePlayerItsOverlord()
	{
		Chrome.SendMessage("OpenAlliance");
		Press(Open<NoAlliancePanel>("noAlliancePanel").btnCreateAlliance);
		CreateAlliancePanel form = Open<CreateAlliancePanel>("createAlliancePanel");
		Press(form.btnCreateAlliance);
		Assert.Equal("The alliance needs a name.", Confirmation());
		Assert.Null(Player.alliance);
		CloseConfirmation();

		Type(form.txtName, "Second");
		Type(form.txtDesc, "Ours.");
		Press(form.btnCreateAlliance);
		Until(() => Player.alliance != null && !IsOpen("createAlliancePanel"), "not founded");
		Assert.True(Requested("POST api/alliances.json 200"));
		Assert.Equal("Second", Player.alliance.name);
		Chrome.SendMessage("OpenAlliance");
		Wait("allianceDialog");
		Until(() => Player.alliance_role == "overlord", "not the overlord");
		// The info page's resources request: it asks for 1, its covers are the resources, the third
		// picked; a tap on the first picks it.
		AllianceDialog dialog = Open<AllianceDialog>("allianceDialog");
		Press(InfoRow(dialog, AllianceInfoListItemType.RESOURCES).btnBg);
		AllianceRequest ask = dialog.infoSwapPanel.allianceRequest;
		Until(() => ask.table.covers.Count == 5 && ask.table.covers[1].transform.position.x > ask.table.covers[0].transform.position.x, "no resources");
		Assert.Equal(new object[] { "1", 1 }, new object[] { ask.txtNum.text, ask.requestCount });
		Assert.Equal(ResourceType.RESOURCE_BASE_LIST[2], ask.sub_type);
		UICamera.lastTouchPosition = UICamera.currentCamera.WorldToScreenPoint(ask.table.covers[0].transform.position);
		Press(ask.table);
		Until(() => ask.sub_type == ResourceType.RESOURCE_BASE_LIST[0] && ((AllianceRequestItem)ask.table.covers[0]).lblOwend.text == PrivetorUtilities.DI18n.T("common." + ask.sub_type), "no resource picked");
		// Back on the info page, the reinforcement request's covers (a second page of covers) are the
		// troops, the only ones laid out; a tap on the first picks it.
		Press(ask.transform.Find("back"));
		Press(InfoRow(dialog, AllianceInfoListItemType.REINFORCEMENT).btnBg);
		List<TroopManifestVO> troops = ManifestProxy.manifestVO.city_troops_list["capital"];
		Until(() => ask.table.covers.Count == troops.Count && ask.table.covers[1].transform.position.x > ask.table.covers[0].transform.position.x, "no troops");
		UICamera.lastTouchPosition = UICamera.currentCamera.WorldToScreenPoint(ask.table.covers[0].transform.position);
		Press(ask.table);
		Until(() => ask.sub_type == troops[0].type, "no troop picked");
		// The overlord alone leaves at the plain question, which disbands the alliance.
		Press(ask.transform.Find("back"));
		Assert.Equal("dialogs.alliance.leave-alliance-tip", Leave(dialog));
		Until(() => Player.alliance == null, "not left");
		BrowseAlliance list = Browse();
		Find(list, "Second");
		Assert.Equal(0, list.tableView.DataCount);
		Assert.Empty(Host.Exceptions);
	}

	// The player finds Alliance One by name in the alliance list (a name no alliance holds
	// finds none); open to all, its details' button reads "join now" and makes the player a member
	// at once: the alliance dialog opens on Alliance One, which counts one member more.
	[Fact]
	public void FindingAnAllianceAndJoiningIt()
	{
		// A recommended alliance's row opens its details; closed once shown, the join lists them again.
		Chrome.SendMessage("OpenAlliance");
		Press(Open<NoAlliancePanel>("noAlliancePanel").btnJoinAlliance);
		SearchResultAlliancePanel recommended = Open<SearchResultAlliancePanel>("searchAllianceResultPanel");
		Until(() => recommended.tableView.DataCount == 1, "nothing recommended");
		Press(((SearchAllianceResultItem)recommended.tableView.CellForRowAtIndexPath(0)).bgButton);
		Until(() => UnityEngine.Object.FindObjectsOfType<BasicDialog>().Any(d => d.ID == "allianceDetailsInfo" && d.TransitionComplete), "no details");
		PressClose("allianceDetailsInfo");
		// The list's filter page (newbie checked at first) searches by the interests and
		// times checked, which it keeps: raiding alone finds the Raiders; newbie with the night and
		// the evening finds Alliance One (two of three) before the Raiders (one).
		Until(() => !IsOpen("allianceDetailsInfo"), "the details stay open");
		Func<Func<SearchAlliancePanel, UICheckbox>[], string[]> filter = boxes =>
		{
			if (!IsOpen("searchAllianceResultPanel"))
			{
				Chrome.SendMessage("OpenAlliance");
				Press(Open<NoAlliancePanel>("noAlliancePanel").btnJoinAlliance);
			}
			Press(Open<SearchResultAlliancePanel>("searchAllianceResultPanel").lblFilter);
			SearchAlliancePanel page = Open<SearchAlliancePanel>("joinAllianceSelectPanel");
			foreach (Func<SearchAlliancePanel, UICheckbox> box in boxes) Press(box(page));
			int searches = Count("GET api/recommended_alliances 200");
			Press(page.btnSearch);
			Until(() => Count("GET api/recommended_alliances 200") > searches && !IsOpen("joinAllianceSelectPanel"), "no search");
			recommended = Open<SearchResultAlliancePanel>("searchAllianceResultPanel");
			Host.Run(2);
			return Enumerable.Range(0, recommended.tableView.DataCount).Select(i => (SearchAllianceResultItem)recommended.tableView.CellForRowAtIndexPath(i)).Select(r => r.lblName.text + " " + r.lblMatch.text).ToArray();
		};
		Assert.Equal(new[] { "Raiders 100%" }, filter(new Func<SearchAlliancePanel, UICheckbox>[] { p => p.chkNewBie, p => p.chkRaiding }));
		Assert.Equal(new[] { GameServer.ALLIANCE_NAME + " 67%", "Raiders 34%" }, filter(new Func<SearchAlliancePanel, UICheckbox>[] { p => p.chkRaiding, p => p.chkNewBie, p => p.chkTime1, p => p.chkTime4 }));
		Press(recommended.lblFilter);
		SearchAlliancePanel kept = Open<SearchAlliancePanel>("joinAllianceSelectPanel");
		Assert.True(kept.chkNewBie.isChecked && !kept.chkRaiding.isChecked && kept.chkTime1.isChecked && !kept.chkTime2.isChecked && kept.chkTime4.isChecked);
		PressClose("joinAllianceSelectPanel");
		// With nothing checked, the one recommended.
		Assert.Equal(new[] { GameServer.ALLIANCE_NAME + " 0%" }, filter(new Func<SearchAlliancePanel, UICheckbox>[] { p => p.chkNewBie, p => p.chkTime1, p => p.chkTime4 }));
		PressClose("searchAllianceResultPanel");
		BrowseAlliance list = Browse();
		Find(list, "nothing");
		Assert.Equal(0, list.tableView.DataCount);

		// The Raiders take players by application only: their details' button opens the
		// application form, whose comment goes to them; they count one player asking more.
		Find(list, "Raid");
		Press((BrowseAllianceItem)list.tableView.CellForRowAtIndexPath(0));
		AllianceDetailsInfo raiders = Open<AllianceDetailsInfo>("allianceDetailsInfo");
		Assert.Equal(PrivetorUtilities.DI18n.T("common.applyforjoin"), raiders.btnApply.GetComponentInChildren<UILabel>().text);
		Press(raiders.btnApply);
		ApplyAlliance form = Open<ApplyAlliance>("applyjoinalliancepanel");
		Type(form.txtComments, "Let me raid.");
		Press(form.btnApply);
		Until(() => Requested("POST api/alliances/" + GameServer.RAIDERS_ID + "/memberships 200") && !IsOpen("applyjoinalliancepanel"), "no application");
		Assert.Null(Player.alliance);
		PressClose("allianceDetailsInfo");
		Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0, "the details stay open");
		list = Browse();
		Find(list, "Raid");
		Assert.Equal(1, ((BrowseAllianceItem)list.tableView.CellForRowAtIndexPath(0)).allianceVO.unapproved_members_size);

		Find(list, "One");
		Press((BrowseAllianceItem)list.tableView.CellForRowAtIndexPath(0));
		AllianceDetailsInfo details = Open<AllianceDetailsInfo>("allianceDetailsInfo");
		Assert.Equal(GameServer.LEADER_NAME, details.txtChancellor.text);
		Assert.Equal(PrivetorUtilities.DI18n.T("dialogs.alliance.join-now"), details.btnApply.GetComponentInChildren<UILabel>().text);
		Assert.Equal("1", details.txtMember.text);
		Press(details.btnApply);
		Wait("allianceDialog");
		Until(() => Player.alliance != null && Player.alliance.name == GameServer.ALLIANCE_NAME && Player.alliance_role == "vassal", "not in Alliance One");
		Assert.Equal(2, Player.alliance.member_count);
		Assert.True(Requested("POST api/alliances/1/memberships/join 200"));
		Assert.Empty(Host.Exceptions);
	}

	// The alliance list, from the chrome's alliance button (with no alliance) and the view-all of
	// the recommended ones.
	static BrowseAlliance Browse()
	{
		Chrome.SendMessage("OpenAlliance");
		Press(Open<NoAlliancePanel>("noAlliancePanel").btnJoinAlliance);
		Press(Open<SearchResultAlliancePanel>("searchAllianceResultPanel").lblViewAll);
		return Open<BrowseAlliance>("browseAlliancePanel");
	}

	// The player searches the alliance list for a name.
	void Find(BrowseAlliance list, string name)
	{
		int searches = Count("GET api/alliances 200");
		Type(list.txtSearch, name);
		Press(list.btnSearch);
		Until(() => Count("GET api/alliances 200") > searches && list.btnSearch.isEnabled, "no search");
	}

	// The overlord of a new alliance sees the two players asking to join on the requests
	// page, approves the first from their card and denies the second in the page's edit mode (not
	// before one is checked); the first is a member.
	[Fact]
	public void TheOverlordApprovesOneApplicantAndDeniesTheOther()
	{
		AllianceDialog dialog = Found("Second");
		AlliancePendingRequest requests = ApproveTheFirstApplicant(dialog);
		AlliancePendingRequestListItem second = (AlliancePendingRequestListItem)requests.tableView.CellForRowAtIndexPath(0);
		Assert.Equal(GameServer.NEWCOMER_NAME, second.nameLabel.text);
		Press(requests.editButton);
		Press(requests.rejectButton);
		Assert.Equal("common.no-selected", Confirmation());
		CloseConfirmation();
		Press(second.checkBox);
		Press(requests.rejectButton);
		Until(() => requests.tableView.DataCount == 0, "not denied");

		Press(dialog.tabPanel.Navigation.GetButtonAt(1));
		TableView members = dialog.allianceMember.tableView;
		Until(() => members.DataCount == 2, "the applicant is no member");
		Func<string> first = () => ((AllianceMembersItem)members.CellForRowAtIndexPath(0)).lblName.text;
		string strongest = first();
		Press(dialog.allianceMember.btnSort);
		Until(() => first() != strongest, "the sort is not turned");
		// The name column sorts them by name (in the order turned), its second press the other way.
		foreach (string top in new[] { GameServer.APPLICANT_NAME, "Player" })
		{
			Press(dialog.allianceMember.btnName);
			Until(() => first() == top && dialog.allianceMember.bg0.gameObject.activeSelf, "not sorted by name");
		}

		// From the new member's page he is promoted (not demoted below a vassal), demoted
		// again from his page, and removed.
		Func<string, AllianceMemberDetailsInfo> page = role =>
		{
			Until(() => Player.alliance.alliance_memberships.Any(m => m.name == GameServer.APPLICANT_NAME && m.role == role), "not a " + role);
			Press(members.VisibleItems.Cast<AllianceMembersItem>().First(m => m.lblName.text == GameServer.APPLICANT_NAME).bgButton);
			AllianceMemberDetailsInfo card = dialog.allianceMember.swapPanel.MemberDetails;
			Until(() => card.txtName.text == GameServer.APPLICANT_NAME && card.btnRemove.gameObject.activeInHierarchy, "no member's page");
			return card;
		};
		Action<UIImageButton> confirmed = button =>
		{
			Press(button);
			Press(Open<Transform>(ConfirmationMediator.DIALOG_ID).GetComponentInChildren<LoadingSceneConfirmationDialog>().confirmButton);
		};
		Assert.False(page("vassal").btnDemote.isEnabled);
		confirmed(page("vassal").btnPromote);
		confirmed(page("leader").btnDemote);
		confirmed(page("vassal").btnRemove);
		Until(() => members.DataCount == 1, "the member stays");
		Assert.Empty(Host.Exceptions);
	}

	// The overlord makes an approved applicant a lord from the officers page (the lords'
	// add button, the assign list), then dismisses him from the lords' edit mode; the lords' back
	// and the officers' back lead to the info page. Then he hands the alliance over and leaves.
	[Fact]
	public void TheOverlordAppointsALordDismissesHimHandsOverAndLeaves()
	{
		AllianceDialog dialog = Found("Second");
		Press(ApproveTheFirstApplicant(dialog).transform.Find("back"));

		Press(InfoRow(dialog, AllianceInfoListItemType.OFFICER).btnBg);
		Func<AllianceOfficersItem> lords = () => dialog.infoSwapPanel.officers.GetComponentsInChildren<AllianceOfficersItem>().FirstOrDefault(i => i.key == "lord");
		Until(() => lords() != null && lords().num.text.EndsWith(": 0"), "no lords' row");
		Press(lords());
		AllianceOfficersMemberList members = dialog.infoSwapPanel.officersMemberList;
		Assert.Equal(0, members.tableView.DataCount);
		Press(members.addButton);
		AllianceAssignLeaderList candidates = Open<AllianceAssignLeaderList>(AllianceAssignLeaderMediator.DIALOG_ID);
		AllianceAssignLeaderListItem applicant = candidates.GetComponentsInChildren<AllianceAssignLeaderListItem>().Single();
		Assert.Equal(GameServer.APPLICANT_NAME, applicant.memberName.text);
		Press(applicant.assignButton);
		Until(() => members.tableView.DataCount == 1 && !IsOpen(AllianceAssignLeaderMediator.DIALOG_ID), "no lord");
		Assert.Equal(GameServer.APPLICANT_NAME, ((AllianceOfficersMemberListItem)members.tableView.CellForRowAtIndexPath(0)).nameLabel.text);

		Press(members.editButton);
		AllianceOfficersMemberListItem lord = (AllianceOfficersMemberListItem)members.tableView.CellForRowAtIndexPath(0);
		Press(lord.checkBox);
		Press(lord.removeButton);
		Until(() => members.tableView.DataCount == 0, "the lord stays");
		Press(members.backButton);
		Until(() => dialog.infoSwapPanel.CurrentPageID == "officers", "not back on the officers");
		Press(dialog.infoSwapPanel.officers.backButton);
		Until(() => dialog.infoSwapPanel.CurrentPageID == "info" && InfoRow(dialog, AllianceInfoListItemType.OFFICER).gameObject.activeInHierarchy, "not back on the info page");

		// The overlord's leave (the info page's last row) asks him to hand over first: the
		// assign list holds the other member, not him; the one picked is the overlord, the player a
		// lord; his next leave asks the plain question and he leaves, the alliance keeping its new
		// overlord.
		Assert.Equal("dialogs.alliance.leave-alliance-tip2", Leave(dialog));
		applicant = Open<AllianceAssignLeaderList>(AllianceAssignLeaderMediator.DIALOG_ID).GetComponentsInChildren<AllianceAssignLeaderListItem>().Single();
		Assert.Equal(GameServer.APPLICANT_NAME, applicant.memberName.text);
		Press(applicant.assignButton);
		Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0, "the alliance stays open");
		Chrome.SendMessage("OpenAlliance");
		dialog = Open<AllianceDialog>("allianceDialog");
		Until(() => Player.alliance_role == "lord" && Player.alliance.overlord.name == GameServer.APPLICANT_NAME, "not handed over");
		Assert.Equal("dialogs.alliance.leave-alliance-tip", Leave(dialog));
		Until(() => Player.alliance == null, "not left");
		BrowseAlliance list = Browse();
		Find(list, "Second");
		Press((BrowseAllianceItem)list.tableView.CellForRowAtIndexPath(0));
		Assert.Equal(GameServer.APPLICANT_NAME, Open<AllianceDetailsInfo>("allianceDetailsInfo").txtChancellor.text);
		Assert.Empty(Host.Exceptions);
	}

	// The player opens the reports tab (its wall) and writes two messages there, each shown once
	// written; with nothing written the send button stays off.
	AllianceWallTabPanel Write(AllianceDialog dialog)
	{
		Press(dialog.tabPanel.Navigation.GetButtonAt(3));
		AllianceWallTabPanel wall = dialog.reportswapPanel.allianceWallTab;
		Until(() => Requested("GET api/alliances/2/walls 200"), "no wall");
		Assert.False(wall.btnSend.isEnabled);
		foreach (string message in new[] { "Hello all.", "Gather at noon." })
		{
			Type(wall.txtInput, message);
			Press(wall.btnSend);
			Until(() => wall.tableView.VisibleItems.Any(w => ((AllianceWallItem)w).lblDesc.text == message), message + " not on the wall");
		}
		return wall;
	}

	// A member writes two messages on the alliance wall from the reports tab, each shown
	// with its time; with nothing written the send button stays off. The tab's reports list the
	// alliance's battle with its time and result, by category, and a row opens its report.
	[Fact]
	public void AMemberWritesOnTheAllianceWall()
	{
		AllianceDialog dialog = Found("Second");
		AllianceWallTabPanel wall = Write(dialog);
		Assert.Equal(2, wall.tableView.DataCount);
		AllianceWallItem first = (AllianceWallItem)wall.tableView.CellForRowAtIndexPath(0);
		Assert.Equal(DateTime.UtcNow.ToString("yy-MM-dd"), first.lblDate.text.Substring(0, 8));
		Assert.False(wall.btnSend.isEnabled);

		// The reports tab lists the raider's battle, lost, at the time it was fought (the time of
		// day), the same when the tab is opened again; the row opens it.
		Press(dialog.reportswapPanel.tabPanel.Navigation.GetButtonAt(1));
		TableView reports = dialog.reportswapPanel.allianceReportsTab.tableView;
		Until(() => reports.DataCount == 1, "no report");
		AllianceReportItem row = (AllianceReportItem)reports.CellForRowAtIndexPath(0);
		string raided = DateTimeOffset.FromUnixTimeSeconds(server.RaidedAt).ToString("HH' : 'mm' : 'ss");
		Assert.Equal(raided, row.lblDate.text);
		Assert.True(row.failIco.gameObject.activeSelf && !row.winIco.gameObject.activeSelf);
		Press(dialog.reportswapPanel.tabPanel.Navigation.GetButtonAt(0));
		Press(dialog.reportswapPanel.tabPanel.Navigation.GetButtonAt(1));
		Until(() => requests.Count(r => r == "GET api/alliances/2/reports 200") == 2 && reports.DataCount == 1, "not listed again");
		row = (AllianceReportItem)reports.CellForRowAtIndexPath(0);
		Assert.Equal(raided, row.lblDate.text);
		// Its boxes list the battles where the alliance was attacked (the raid), its attacks (none), all.
		AllianceReportsTabPanel tab = dialog.reportswapPanel.allianceReportsTab;
		int asked = 2;
		foreach (UICheckbox box in new[] { tab.cbxIncoming, tab.cbxOutGoing, tab.cbxAll })
		{
			Press(box);
			asked++;
			Until(() => requests.Count(r => r == "GET api/alliances/2/reports 200") == asked && reports.DataCount == (box == tab.cbxOutGoing ? 0 : 1), box.name + " lists otherwise");
		}
		row = (AllianceReportItem)reports.CellForRowAtIndexPath(0);
		Press(row);
		Until(() => IsOpen("battlereportDialog"), "no battle report");
		ReportArmy raider = null;
		Until(() => (raider = Open<ReportDialog>("battlereportDialog").reportView.defenderArmy) != null, "the report is not shown");
		Assert.StartsWith(GameServer.RAIDER_NAME + " (", raider.lblPlayerName.text);
		Assert.Empty(Host.Exceptions);
	}

	// The overlord deletes one of two messages from the wall: its edit button (its label
	// turns to cancel) shows the rows' check boxes, a ticked row its delete button; the other
	// message stays, also when the wall is listed again; the edit button again leaves edit mode.
	[Fact]
	public void TheOverlordDeletesAMessageFromTheWall()
	{
		AllianceDialog dialog = Found("Second");
		AllianceWallTabPanel wall = Write(dialog);
		UIImageButton edit = dialog.reportswapPanel.EditButton;
		Press(edit);
		Assert.Equal(DI18n.T("common.cancel"), edit.GetComponentInChildren<UILabel>().text);
		AllianceWallItem row = (AllianceWallItem)wall.tableView.CellForRowAtIndexPath(0);
		Until(() => row.checkbox.gameObject.activeInHierarchy, "no check box");
		Assert.False(row.removeButton.gameObject.activeInHierarchy);
		Press(row.checkbox);
		Press(row.removeButton);
		Until(() => Requested("POST api/alliances/2/walls/2.json 200") && wall.tableView.DataCount == 1, "not deleted");
		Assert.Equal("Hello all.", ((AllianceWallItem)wall.tableView.CellForRowAtIndexPath(0)).lblDesc.text);
		Press(edit);
		Assert.Equal(DI18n.T("common.edit"), edit.GetComponentInChildren<UILabel>().text);
		Until(() => !wall.tableView.VisibleItems.Any(w => ((AllianceWallItem)w).checkbox.gameObject.activeInHierarchy), "still editing");
		Press(dialog.reportswapPanel.tabPanel.Navigation.GetButtonAt(1));
		Press(dialog.reportswapPanel.tabPanel.Navigation.GetButtonAt(0));
		Until(() => Count("GET api/alliances/2/walls 200") == 2 && wall.tableView.DataCount == 1, "not listed again");
		Assert.Equal("Hello all.", ((AllianceWallItem)wall.tableView.CellForRowAtIndexPath(0)).lblDesc.text);
		Assert.Empty(Host.Exceptions);
	}

	// The overlord writes the message of the day from the info page, then the alliance's
	// description from its details (shown there at once); the details' ok button closes them.
	// He renames the alliance there.
	[Fact]
	public void TheOverlordWritesTheMessageOfTheDayAndTheDescription()
	{
		AllianceDialog dialog = Found("Second");
		AllianceInfoContent info = dialog.infoSwapPanel.infoContent;
		Press(info.messageEditButton);
		AllianceMessageOfDay editor = Open<AllianceMessageOfDay>("allianceMessageOfDay");
		Type(editor.input, "Gather at noon.");
		Press(editor.doneButton);
		Until(() => info.allianceMessage.text == "Gather at noon.", "the message is not shown");

		Press(info.descriptionDisplayButton);
		AllianceInfoEditorDialog details = Open<AllianceInfoEditorDialog>(AllianceInfoEditorMediator.DIALOG_ID);
		Press(details.descriptionEditButton);
		editor = Open<AllianceMessageOfDay>("allianceMessageOfDay");
		Type(editor.input, "We hold the north.");
		Press(editor.doneButton);
		Until(() => details.allianceDescribe.text == "We hold the north.", "the description is not shown");
		Assert.Equal(2, Count("POST api/alliances/2 200"));
		Press(details.transform.Find("ok"));
		Until(() => !IsOpen(AllianceInfoEditorMediator.DIALOG_ID), "the details stay open");

		// The overlord renames the alliance from the info page, for rubies: a one-letter name is
		// refused; the new one shows there at once, and is still the stand-in's after the recruitment's save.
		int rubies = Player.rubies;
		Press(info.btnEditAllianceName.transform);
		GeneralRenameDialog rename = Open<GeneralRenameDialog>("generalRenameDialog");
		// Its field tells the name's limit and keeps to it: a 23-letter name is cut to 16.
		Assert.Equal(PrivetorUtilities.DI18n.T("dialogs.general.newname") + ": " + PrivetorUtilities.DI18n.T("common.inputlimit-2-16"), rename.inputName.label.text);
		Type(rename.inputName, "NorthmenOfTheColdCoasts");
		Assert.Equal("NorthmenOfTheCol", rename.inputName.text);
		Type(rename.inputName, "N");
		Press(rename.btnBuyAndUse);
		Assert.Equal("The name takes 2 to 16 characters.", Confirmation());
		CloseConfirmation();
		Type(rename.inputName, "Northmen");
		Press(rename.btnBuyAndUse);
		Until(() => !rename.gameObject.activeInHierarchy && info.allianceName.text.EndsWith(": Northmen"), "not renamed");
		Assert.Equal(rubies - GameServer.ALLIANCE_RENAME_PRICE, Player.rubies);

		// From the info list's recruitment page the overlord closes the alliance to all and
		// marks the evening as its time; a level that is no number is refused; saved, the page
		// shows the settings again in the alliance dialog opened anew.
		Func<AllianceRecruitment> recruitment = () =>
		{
			Press(InfoRow(dialog, AllianceInfoListItemType.RECRUIMENT).btnBg);
			return dialog.infoSwapPanel.recruitment;
		};
		AllianceRecruitment page = recruitment();
		Assert.True(page.enrollment.isChecked && !page.time4.isChecked);
		Press(page.enrollment);
		Press(page.time4);
		Type(page.minLevel, "ten");
		Press(page.saveButton);
		Assert.Equal("A level is a number.", Confirmation());
		CloseConfirmation();
		Type(page.minLevel, "3");
		Press(page.saveButton);
		Until(() => dialog.infoSwapPanel.CurrentPageID == "info", "not saved");
		PressClose("allianceDialog");
		Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0, "the alliance dialog stays open");
		Chrome.SendMessage("OpenAlliance");
		dialog = Open<AllianceDialog>("allianceDialog");
		page = recruitment();
		Assert.True(!page.enrollment.isChecked && page.time4.isChecked && page.accept.isChecked && !page.time1.isChecked);
		Assert.Equal("3", page.minLevel.text);
		Assert.EndsWith(": Northmen", dialog.infoSwapPanel.infoContent.allianceName.text);
		Assert.Empty(Host.Exceptions);
	}

	// The overlord designs the alliance's flag from the info page: picks a shape (not a
	// locked one) and its colour, and saves it; the info page shows it.
	[Fact]
	public void TheOverlordDesignsTheAllianceFlag()
	{
		AllianceDialog dialog = Found("Second");
		Press(dialog.infoSwapPanel.infoContent.flagButton);
		AllianceCustomFlagDialog design = Open<AllianceCustomFlagDialog>(AllianceCustomFlagMediator.DIALOG_ID);
		Func<string, AllianceCustomFlagIcon> icon = name => design.GetComponentsInChildren<AllianceCustomFlagIcon>().First(i => i.flagItem != null && i.flagItem.name == name);
		Assert.True(design.submitButton.gameObject.activeSelf);
		Assert.True(icon("shape3").lockIcon.gameObject.activeSelf);
		Assert.False(icon("shape2").lockIcon.gameObject.activeSelf);
		Press(icon("shape2").flagIcon);
		Press(icon("shape3").flagIcon);
		Assert.Equal("shape2", design.flagView.flagVo.shape);
		Press(design.flagShapeDecorator.colorButton);
		Assert.True(design.colorPicker.gameObject.activeSelf);
		Press(design.colorPicker.GetComponentsInChildren<UISprite>().First(c => c.name == "surface" && c.color == Color.blue).transform.parent);
		Assert.Equal(AllianceFlagView.Hex(Color.blue), design.flagView.flagVo.shape_color);
		Press(design.submitButton);
		Until(() => Requested("POST api/alliances/change_flag 200") && Player.alliance.flag.shape == "shape2", "the flag is not saved");
		Assert.Equal("shape2", dialog.infoSwapPanel.infoContent.flagView.flagVo.shape);
		Assert.Equal(AllianceFlagView.Hex(Color.blue), dialog.infoSwapPanel.infoContent.flagView.flagVo.shape_color);
		Assert.Empty(Host.Exceptions);
	}

	// The overlord finds Alliance One in the alliances tab (whose name column sorts the
	// alliances by name, and its sort button turns the order) and calls it hostile from its
	// details; its details say so after.
	[Fact]
	public void TheOverlordCallsAnotherAllianceHostile()
	{
		AllianceDialog dialog = Found("Second");
		Press(dialog.tabPanel.Navigation.GetButtonAt(2));
		AllianceSearchAllPanel tab = dialog.searchAlliance;
		Func<string> listed = () => string.Join(", ", Enumerable.Range(0, tab.tableView.DataCount).Select(i => (tab.tableView.CellForRowAtIndexPath(i) as BrowseAllianceItem)?.allianceVO.name));
		Until(() => listed() == "Second, Alliance One, Raiders", "not listed by might");
		Assert.Equal("1, 2, 3", string.Join(", ", Enumerable.Range(0, 3).Select(i => ((BrowseAllianceItem)tab.tableView.CellForRowAtIndexPath(i)).lblNo.text)));
		Press(tab.lblAllianceName);
		Until(() => listed() == "Second, Raiders, Alliance One", "not listed by name");
		Press(tab.btnSort);
		Until(() => listed() == "Raiders, Alliance One, Second", "not listed by might, the weakest first");
		// Its drop-down's creator sorts them by their overlords' names.
		Press(tab.cbxSearch);
		Press(tab.cbxSearch.transform.parent.Find("Drop-down List").GetComponentsInChildren<UILabel>().First(l => l.text == PrivetorUtilities.DI18n.T("sort.alliance.creator")));
		Until(() => listed() == "Alliance One, Second, Raiders", "not listed by creator");
		Assert.Equal(Player.name, ((BrowseAllianceItem)tab.tableView.CellForRowAtIndexPath(1)).lblPower.text);
		Func<AllianceDetailsInfo> allianceOne = () =>
		{
			Press(dialog.tabPanel.Navigation.GetButtonAt(2));
			AllianceSearchAllPanel all = dialog.searchAlliance;
			int searches = Count("GET api/alliances 200");
			Type(all.txtSearch, "One");
			Press(all.lblSearch);
			Until(() => Count("GET api/alliances 200") > searches && all.tableView.DataCount == 1, "Alliance One not found");
			Press((BrowseAllianceItem)all.tableView.CellForRowAtIndexPath(0));
			return Open<AllianceDetailsInfo>("allianceDetailsInfo");
		};
		AllianceDetailsInfo details = allianceOne();
		Assert.Equal(AllianceDiplomacyGroup.GetAllianceDiplomacyByIndex(1), details.txtDiplomacy.text);
		Press(details.btnDiplomacy);
		SetDiplomaticPanel stance = Open<SetDiplomaticPanel>("setDiplymaticdialog");
		Press(stance.lblHottile);
		Press(stance.lblSave);
		Until(() => !IsOpen("setDiplymaticdialog"), "not saved");
		Assert.True(Requested("POST api/alliances/2/diplomacy 200"));

		PressClose("allianceDetailsInfo");
		Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0, "still open");
		Chrome.SendMessage("OpenAlliance");
		dialog = Open<AllianceDialog>("allianceDialog");
		Assert.Equal(AllianceDiplomacyGroup.GetAllianceDiplomacyByIndex(2), allianceOne().txtDiplomacy.text);
		Assert.Empty(Host.Exceptions);
	}

	// A member opens the two gifts the alliance's purchases gave them, each showing its
	// chest and adding its points to the alliance, and clears the two expired ones (which show no
	// open button).
	[Fact]
	public void AMemberOpensTwoGiftsAndClearsTwoExpired()
	{
		AllianceDialog dialog = Found("Second");
		Press(InfoRow(dialog, AllianceInfoListItemType.GIFT).btnBg);
		AllianceGift gifts = dialog.infoSwapPanel.allianceGift;
		Func<int, AllianceGiftItem> gift = i => (AllianceGiftItem)gifts.tableView.CellForRowAtIndexPath(i);
		for (int left = 3; left >= 2; left--)
		{
			Until(() => gift(0) != null && gift(0).btnOpen.gameObject.activeSelf, "no gift to open");
			Press(gift(0).btnOpen);
			Open<SingleItemReward>("single_item_reward_dialog_with_chest_anim");
			Until(() => UnityEngine.Object.FindObjectsOfType<ChestDialog>().Any(d => d.CloseButton.activeInHierarchy), "the chest did not open");
			PressClose("single_item_reward_dialog_with_chest_anim");
			Until(() => UnityEngine.Object.FindObjectsOfType<ChestDialog>().Length == 0 && gifts.tableView.VisibleItems.OfType<AllianceGiftItem>().Count() == left, "not opened");
		}
		Assert.Equal(2 * GameServer.GIFT_POINTS, Player.alliance.gift_points);
		for (int left = 1; left >= 0; left--)
		{
			Assert.False(gift(0).btnOpen.gameObject.activeSelf);
			Press(gift(0).btnClear);
			Until(() => gifts.tableView.VisibleItems.OfType<AllianceGiftItem>().Count() == left, "not cleared");
		}
		// The info tab, where it stands, brings the info page back.
		Press(dialog.tabPanel.Navigation.GetButtonAt(0));
		Until(() => dialog.infoSwapPanel.CurrentPageID == "info", "the info page did not come back");
		Assert.Empty(Host.Exceptions);
	}

	// A member signs in for the day from the alliance's info page and claims the first
	// chest their sign-in opened; the second, not yet opened, gives nothing.
	[Fact]
	public void AMemberSignsInAndClaimsTheOpenedChest()
	{
		AllianceDialog dialog = Found("Second");
		Press(dialog.infoSwapPanel.infoContent.allianceSignInBtn);
		AllianceSignInDialog signIn = Open<AllianceSignInDialog>("alliancesignindialog");
		Press(signIn.signInBtn);
		Until(() => !signIn.signInBtn.isEnabled, "not signed in");
		Assert.Equal(1, Player.GetItemQuantity(GameServer.GIFT_ITEM));
		Press(signIn.chestTipTwo);
		Open<Transform>("alliancesigninrewarddialog");
		PressClose("alliancesigninrewarddialog");
		Until(() => !IsOpen("alliancesigninrewarddialog"), "the rewards stay open");
		Assert.Equal(0, AllianceSignInProxy.Instance.signInfoVO.alliance_sign_in_step);
		Press(signIn.chestTipOne);
		Open<Transform>("alliancesigninrewarddialog");
		Until(() => Player.GetItemQuantity(GameServer.GIFT_ITEM) == 2, "not claimed");
		Assert.Equal(1, AllianceSignInProxy.Instance.signInfoVO.alliance_sign_in_step);
		Assert.Empty(Host.Exceptions);
	}

	// Once in Alliance One the player is in its chat room; the chrome's chat bar opens the
	// chat in the realm's room and the alliance dialog's chat bar in the alliance's; two messages
	// go to each, a blank one nowhere; the realm's system line of a general drawn opens the general;
	// the alliance room shows the leader's help requests, no blank row (one is reinforced from there).
	[Fact]
	public void TheChatBarsOpenTheRealmAndAllianceRooms()
	{
		JoinAllianceOne();
		Until(() => Chat.GetJoinedStatus(ChatRoomType.RoomType.ALLIANCE), "not in the alliance room");
		Host.Tap(MainContainer.BackgroundButton);
		ChatPanel chat = Open<ChatPanel>("chat");
		Assert.Equal(ChatRoomType.RoomType.REALM, chat.CurrentRoom);
		Say(chat, "   ");
		Say(chat, "Hello realm.");
		Say(chat, "Anyone near 100,100?");
		Until(() => Sent(ChatRoomType.RoomType.REALM).Count() == 2, "not sent to the realm");
		// The realm's system lines: the welcome opens nothing, the general drawn its details.
		Func<string, SystemChatMessageItem> line = type => chat.GetComponentsInChildren<SystemChatMessageItem>().SingleOrDefault(i => i.Message.Room == ChatRoomType.RoomType.REALM && i.Message.type == type);
		Until(() => line("general") != null, "no general drawn");
		Assert.Equal(GameServer.NEWCOMER_NAME + " drew the general " + GameServer.RARE_GENERAL_NAME + ".", line("general").TextLabel.text);
		Press(line(string.Empty));
		Host.Run(30);
		Assert.False(IsOpen("GNEERAL_DETAIL"));
		Press(line("general"));
		Wait("GNEERAL_DETAIL");
		Assert.Equal(GameServer.GENERAL_TEMPLATE_RARE, ((GeneralVO)UnityEngine.Object.FindObjectsOfType<GeneralDetail>().Single(d => d.gameObject.activeInHierarchy && d.Data != null).Data).template.id);
		PressClose("GNEERAL_DETAIL");
		Until(() => !IsOpen("GNEERAL_DETAIL"), "the general stays");
		PressClose("chat");
		// The alliance dialog opened over the chat replaces it; closed, the chrome's bar is back.
		Host.Tap(MainContainer.BackgroundButton);
		Open<ChatPanel>("chat");
		Chrome.SendMessage("OpenAlliance");
		Open<AllianceDialog>("allianceDialog");
		PressClose("allianceDialog");
		Until(() => !IsOpen("allianceDialog") && !IsOpen("chat"), "the alliance dialog stays");
		Assert.Empty(Host.Exceptions);

		Chrome.SendMessage("OpenAlliance");
		AllianceDialog dialog = Open<AllianceDialog>("allianceDialog");
		Press(dialog.ChatBar.MainContainer.BackgroundButton.transform);
		chat = Open<ChatPanel>("chat");
		Assert.Equal(ChatRoomType.RoomType.ALLIANCE, chat.CurrentRoom);
		Say(chat, "Hello allies.");
		Say(chat, "Gather at noon.");
		Until(() => Sent(ChatRoomType.RoomType.ALLIANCE).SequenceEqual(new[] { "Hello allies.", "Gather at noon." }), "not sent to the alliance");
		Assert.Equal(new[] { "Hello realm.", "Anyone near 100,100?" }, Sent(ChatRoomType.RoomType.REALM));
		// The room's rows are its messages and the leader's help requests, no blank one.
		Until(() => chat.GetComponentsInChildren<AllianceDonateItem>().Count(i => i.Data != null) == 2, "no help requests");
		Assert.Equal(new[] { "Conscripts, please.", "Food, please." }, chat.GetComponentsInChildren<AllianceDonateItem>().Select(i => i.lblMessage.text).OrderBy(t => t));
		Assert.All(chat.GetComponentsInChildren<PlayerChatMessageItem>(), i => Assert.NotNull(i.Message));
		Press(chat.GetComponentsInChildren<AllianceDonateItem>().First(i => i.lblMessage.text == "Conscripts, please.").btnReinforce);
		Wait("marchDialog");
		Assert.Empty(Host.Exceptions);
	}

	// A member of Alliance One sends the leader resources from the leader's page (not before
	// choosing any): they leave the city, and once the march is sped to its end they are the
	// leader's and the porters come home. The leader's help request for food is answered from the
	// reports tab (the request counts the food sent), his request for troops is reinforced from it,
	// and his city on the map offers the supply.
	[Fact]
	public void AMemberSendsResourcesFromTheMembersPageTheHelpRequestAndTheMap()
	{
		JoinAllianceOne();
		Chrome.SendMessage("OpenAlliance");
		AllianceDialog dialog = Open<AllianceDialog>("allianceDialog");
		Press(dialog.tabPanel.Navigation.GetButtonAt(1));
		TableView members = dialog.allianceMember.tableView;
		Until(() => members.DataCount == 2, "no members");
		Press(members.VisibleItems.Cast<AllianceMembersItem>().First(m => m.lblName.text == GameServer.LEADER_NAME).bgButton);
		AllianceMemberDetailsInfo leader = dialog.allianceMember.swapPanel.MemberDetails;
		Until(() => leader.txtName.text == GameServer.LEADER_NAME, "no leader's page");
		Assert.False(leader.btnPromote.gameObject.activeSelf);
		Press(leader.btnSendMsg);
		Assert.Equal(GameServer.LEADER_NAME, Open<ComposeMessageDialog>("composeMessageDialog").ToInput.text);
		PressClose("composeMessageDialog");
		Press(leader.btnRefince);
		Wait("marchDialog");
		PressClose("marchDialog");
		Press(leader.btnSupport);
		SendResourcesContent send = Open<SendResourcesContent>("sendResourcesDialog");
		Press(send.sendButton);
		Assert.Equal("dialogs.send-resource-zero.tip", Confirmation());
		CloseConfirmation();
		Choose(send, "Porter", 3, "wood", 350, "ore", 180);
		Press(send.sendButton);
		Until(() => Requested("POST api/cities/1/marches.json 200") && !IsOpen("sendResourcesDialog"), "not sent");
		lock (server.City.Lock)
		{
			Assert.Equal(new long[] { 9650, 9820 }, new[] { server.City.Resources["wood"], server.City.Resources["ore"] });
			Assert.Equal(7, server.City.Units["Porter"]);
		}
		FinishTheMarch();
		lock (server.City.Lock) Assert.Equal(new long[] { 350, 180 }, new[] { server.Delivered[GameServer.LEADER_ID]["wood"], server.Delivered[GameServer.LEADER_ID]["ore"] });
		FinishTheMarch();
		Until(() => CityProxy.GetInstance().City.units["Porter"] == 10, "the porters are not home");

		// The leader asks for conscripts: his row offers reinforce, not donate; the
		// conscripts march to his city, count toward the request and, arrived, stay there.
		AllianceDonateItem conscripts = TheLeadersHelpRequest("Conscripts, please.");
		Assert.False(conscripts.btnDonate.gameObject.activeSelf);
		Press(conscripts.btnReinforce);
		MarchSwapPanel march = Open<MarchSwapPanel>("marchDialog");
		WorldTests.ChooseTroops(march, "Conscript", 20);
		Press(march.marchButton);
		Press(march.marchButton);
		Until(() => Count("POST api/cities/1/marches.json 200") == 2 && !IsOpen("marchDialog"), "no reinforcement");
		Assert.Equal("40%", TheLeadersHelpRequest("Conscripts, please.").lblPercent.text);
		PressClose("allianceDialog");
		FinishTheMarch();
		lock (server.City.Lock)
		{
			Dictionary<string, object> reinforcement = server.City.Marches.Last();
			Assert.Equal(new object[] { 102, 100, 20, "encamped" }, new[] { reinforcement["x"], reinforcement["y"], ((Dictionary<string, int>)reinforcement["units"])["Conscript"], reinforcement["status"] });
		}

		AllianceDonateItem food = TheLeadersHelpRequest("Food, please.");
		Assert.Equal("40%", food.lblPercent.text);
		Press(food.btnDonate);
		send = Open<SendResourcesContent>("sendResourcesDialog");
		// The 300 food missing preset two porters: the dialog shows their count, load and time.
		Until(() => send.timer.label.text == "00:03:00", "no march time");
		Assert.Equal("common.selected common.troops: 2/10000", send.troopsNum.text);
		Assert.Equal("common.load common.capacity: 400", send.loadCapacity.text);
		Press(send.sendButton);
		Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0 && Count("POST api/cities/1/marches.json 200") == 3, "no food sent");
		Assert.Equal("100%", TheLeadersHelpRequest("Food, please.").lblPercent.text);
		AllianceDialog asking = Open<AllianceDialog>("allianceDialog");
		Press(asking.tabPanel.Navigation.GetButtonAt(0));
		Press(InfoRow(asking, AllianceInfoListItemType.RESOURCES).btnBg);
		Press(asking.infoSwapPanel.allianceRequest.transform.Find("request"));
		Until(() => Requested("POST api/alliances/1/alliance_requests 200") && asking.infoSwapPanel.CurrentPageID == "info", "no help asked");
		PressClose("allianceDialog");

		Chrome.SwitchToMap();
		Func<MapTile> city = () => UnityEngine.Object.FindObjectsOfType<MapTile>().FirstOrDefault(t => t.gameObject.activeInHierarchy && t.coord.x == 102 && t.coord.y == 100);
		Until(() => city() != null, "no map");
		TapThroughGuidance();
		Host.Run(31);
		Host.Tap(city().bg);
		MapPop pop = Open<MapPop>("mapPopDialog");
		Assert.Equal(PrivetorUtilities.DI18n.T("common.supply"), pop.btnSpy.GetComponentInChildren<UILabel>().text);
		Press(pop.btnSpy);
		Wait("sendResourcesDialog");
		Assert.Empty(Host.Exceptions);
	}

	// The leader's help request with this message in the alliance dialog's reports tab.
	static AllianceDonateItem TheLeadersHelpRequest(string message)
	{
		Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0, "dialogs stay open");
		Chrome.SendMessage("OpenAlliance");
		AllianceDialog dialog = Open<AllianceDialog>("allianceDialog");
		Press(dialog.tabPanel.Navigation.GetButtonAt(3));
		Press(dialog.reportswapPanel.tabPanel.Navigation.GetButtonAt(2));
		TableView asked = dialog.reportswapPanel.allianceRequestTab.tableView;
		AllianceDonateItem request = null;
		Until(() => (request = asked.VisibleItems.Cast<AllianceDonateItem>().FirstOrDefault(r => r.lblMessage.text == message)) != null, "no help request");
		return request;
	}

	// The player types counts into the rows of the send-resources dialog.
	static void Choose(SendResourcesContent send, params object[] typesAndCounts)
	{
		for (int i = 0; i < typesAndCounts.Length; i += 2)
			send.GetComponentsInChildren<TroopUnitListItem>().First(r => r.type == (string)typesAndCounts[i]).inputTroopNum.text = typesAndCounts[i + 1].ToString();
	}

	// The chat's rotator lists the realm's news; the alliances' banner takes the
	// player, outside any alliance, to the no-alliance panel. The sign-up banner opens the pop-up
	// login: from its account page, a wrong password's login is refused by the server; the
	// login page's forgot-password has the server mail the account's password; back to the account
	// page, a sign-up whose passwords differ is refused before anything is sent, the right one binds
	// the e-mail at the server and closes the pop-up; opened again, signed in, it offers no
	// change-password or change-account.
	[Fact]
	public void TheChatRotatorShowsTheNewsAndTakesThePlayerOn()
	{
		// The chat's rotator opens the news.
		Action rotator = () => { Host.Tap(MainContainer.BackgroundButton); Press(Open<ChatPanel>("chat").MainSwapPanel.GetComponentInChildren<ChatMainPage>().ChatRotator.transform); };
		rotator();
		ChatRotatorDialog news = Open<ChatRotatorDialog>("chatrotators");
		Func<ChatRotatorListItem[]> banners = () => news.chatRotatorList.GetComponentsInChildren<ChatRotatorListItem>();
		Until(() => banners().Length == 3, "no news");
		Assert.Equal(new[] { "Welcome to the realm.", "Join an alliance.", "Sign up to keep your realm." }, banners().Select(b => b.detail.text));
		Assert.True(Requested("GET api/v8.3/chat_rotators/1/" + (int)Application.platform + "/1_8.3.0.json 200"));
		Press(banners()[1]);
		Wait("noAlliancePanel");
		PressClose("noAlliancePanel");
		rotator();
		news = Open<ChatRotatorDialog>("chatrotators");
		Until(() => banners().Length == 3, "no news");
		Press(banners()[2]);
		PrivetorPopLoginDialog pop = Open<PrivetorPopLoginDialog>("privetor_pop_login_panel");
		PrivetorLoginPanel login = pop.PrivetorLoginPanel;
		// The pages shown, first and after each press that turns them.
		List<string> pages = new List<string> { pop.CurrentPageID };
		Action<Component> turn = button => { Press(button); pages.Add(pop.CurrentPageID); };
		turn(pop.PrivetorAccountPanel.BtnLogin);
		Type(login.txtEmail, GameServer.ACCOUNT_EMAIL);
		Type(login.txtPwd, "wrong-12");
		Press(login.btnLogin);
		Until(() => Requested("POST api/login_by_email 422"), "no refusal");
		CloseConfirmation();
		turn(login.lblForgot);
		Type(pop.PrivetorForgotPwdPanel.input, GameServer.ACCOUNT_EMAIL);
		Press(pop.PrivetorForgotPwdPanel.transform.Find("BtnSend"));
		Assert.Equal(DI18n.T("dialogs.settings.send_password_email"), Confirmation());
		Assert.Equal(new[] { GameServer.ACCOUNT_EMAIL }, server.PasswordMails);
		CloseConfirmation();
		turn(pop.PrivetorForgotPwdPanel.transform.Find("BackHome"));
		turn(login.btnBackHome);
		turn(pop.PrivetorAccountPanel.BtnCreate);
		Assert.Equal(new[] { "privetorAccountPanel", "PrivetorAccountLoginPanel", "PrivetorAccountForgotPwdPanel", "PrivetorAccountLoginPanel", "privetorAccountPanel", "PrivetorAccountLoginPanel" }, pages);
		Type(login.txtEmail, "me@example.com");
		Type(login.txtPwd, "mine-123");
		Type(login.txtRepwd, "mine-124");
		Press(login.btnLogin);
		Assert.Equal(DI18n.T("dialogs.settings.warning-pwd-not-equal"), Confirmation());
		CloseConfirmation();
		Type(login.txtRepwd, "mine-123");
		Press(login.btnLogin);
		Until(() => !IsOpen("privetor_pop_login_panel") && GameSettings.GetEmail() == "me@example.com", "no sign-up");
		Assert.Equal(new[] { "POST api/signup 200" }, requests.Where(line => line.StartsWith("POST api/signup")));
		rotator();
		news = Open<ChatRotatorDialog>("chatrotators");
		Until(() => banners().Length == 3, "no news");
		Press(banners()[2]);
		PrivetorAccountPanel account = Open<PrivetorPopLoginDialog>("privetor_pop_login_panel").PrivetorAccountPanel;
		Assert.True(account.lblAccount.text == "me@example.com" && account.createGroup.activeInHierarchy && account.changePwdGroup.activeInHierarchy);
		Assert.False(account.changePwdGroup.transform.Find("ChangePwdButton").gameObject.activeInHierarchy || account.createGroup.transform.Find("ChangeAccountButton").gameObject.activeInHierarchy);
		Assert.Empty(Host.Exceptions);
	}

	// From the card of a realm player (the newcomer, in no alliance) the player opens a
	// private message to them (to a name no player has it is refused) and says two things in the
	// discussion it starts.
	[Fact]
	public void APrivateDiscussionIsStartedFromAPlayersCard()
	{
		Host.Tap(MainContainer.BackgroundButton);
		ChatPanel chat = Open<ChatPanel>("chat");
		PlayerChatMessageItem said = null;
		Until(() => (said = chat.GetComponentsInChildren<PlayerChatMessageItem>().FirstOrDefault(i => i.Message != null && i.Message.Text == "Anyone trading wood?")) != null, "not said");
		Press(said);
		Press(Open<ChatPlayerDetails>("chatPlayerDetails").PrivateChatButton);
		Until(() => !IsOpen("chatPlayerDetails"), "the card stays open");
		ComposePrivateChatMessagePage compose = chat.GetComponentInChildren<ComposePrivateChatMessagePage>();
		Assert.Equal(GameServer.NEWCOMER_NAME, compose.Recipient);
		Type(compose.RecipientInput, "Nobody");
		Say(chat, "Hello?");
		Until(() => Requested("GET api/player/find_player 404"), "no refusal");
		Assert.Equal(ChatPanel.COMPOSE_PRIVATE_MESSAGE_PAGE_ID, chat.MainSwapPanel.CurrentPageID);
		Type(compose.RecipientInput, GameServer.NEWCOMER_NAME);
		Say(chat, "Hello, newcomer.");
		Until(() => Chat.PrivateDiscussions.Count == 1 && chat.CurrentRoom == ChatRoomType.RoomType.PRIVATE, "no discussion");
		Assert.Equal(GameServer.NEWCOMER_ID, Chat.PrivateDiscussions[0].Interlocutor.id);
		Say(chat, "Trade wood?");
		Until(() => Sent(Chat.PrivateDiscussions[0].Messages).SequenceEqual(new[] { "Hello, newcomer.", "Trade wood?" }), "not said in the discussion");
		Assert.Empty(Host.Exceptions);
	}

	// In the realm's chat the player mutes two players from their cards; the block list
	// lists both and unblocks one; the other is unmuted from its card, and reported.
	[Fact]
	public void PlayersAreMutedUnmutedAndReportedFromTheirCardsAndTheBlockList()
	{
		Host.Tap(MainContainer.BackgroundButton);
		ChatPanel chat = Open<ChatPanel>("chat");
		Func<string, PlayerChatMessageItem> said = text => chat.GetComponentsInChildren<PlayerChatMessageItem>().FirstOrDefault(i => i.Message != null && i.Message.Text == text);
		Action<string> mute = text =>
		{
			Until(() => said(text) != null, text + " not said");
			Press(said(text));
			ChatPlayerDetails card = Open<ChatPlayerDetails>("chatPlayerDetails");
			int blocks = Count("POST api/block_player 200");
			Press(card.MuteButton);
			Until(() => Count("POST api/block_player 200") > blocks, "no block");
			PressClose("chatPlayerDetails");
			Until(() => !IsOpen("chatPlayerDetails"), "the card stays open");
		};
		mute("Welcome to the realm.");
		mute("Anyone trading wood?");
		Assert.True(Chat.GetPlayerMuteStatus(GameServer.LEADER_ID) && Chat.GetPlayerMuteStatus(GameServer.NEWCOMER_ID));

		Press(UnityEngine.Object.FindObjectsOfType<UIButtonMessage>().First(m => m.functionName == "OnBlockListButtonClicked"));
		BlockListDialog blocked = Open<BlockListDialog>("blockListDialog");
		Until(() => blocked.tableView.DataCount == 2, "not both on the block list");
		Press(blocked.EditButton);
		BlockListItem leader = blocked.tableView.VisibleItems.Cast<BlockListItem>().First(i => i.LblBlockTitle.text == GameServer.LEADER_NAME);
		Until(() => leader.checkDelete.gameObject.activeInHierarchy, "no check box");
		Press(leader.checkDelete);
		Press(blocked.DeleteButton);
		Until(() => blocked.tableView.DataCount == 1, "not unblocked");
		Assert.False(Chat.GetPlayerMuteStatus(GameServer.LEADER_ID));
		Press(UnityEngine.Object.FindObjectsOfType<MainDialog>().Last(d => d.ID == "blockListDialog").GoBackButton.transform);
		chat = Open<ChatPanel>("chat");
		Until(() => said("Anyone trading wood?") != null, "the newcomer's message is gone");
		Press(said("Anyone trading wood?"));
		int unblocks = Count("POST api/block_player 200");
		Press(Open<ChatPlayerDetails>("chatPlayerDetails").MuteButton);
		Until(() => Count("POST api/block_player 200") > unblocks && !Chat.GetPlayerMuteStatus(GameServer.NEWCOMER_ID), "not unmuted");
		Press(Open<ChatPlayerDetails>("chatPlayerDetails").ReportAbuseButton);
		Until(() => Requested("POST api/chat_abuse_reports.json 200") && !IsOpen("chatPlayerDetails"), "not reported");
		Assert.Empty(Host.Exceptions);
	}

	// The chrome's mail button lists the leader's mail; the player reads it and replies
	// (refused while the reply names no one), finds the reply in the sent tab (and deletes it), and opens the battle
	// report, whose lost troops the built sanctuary revives (the report offers no recovery); the
	// go-back leads from the mail and from the report back to their tab's list.
	[Fact]
	public void AMailIsReadAndAnsweredAndTheBattleReportOpened()
	{
		Chrome.SendMessage("OpenMessageListDialog");
		MessageDialog mail = Open<MessageDialog>("messageDialog");
		Func<MessageListItem[]> rows = () => mail.Messages.tableView.VisibleItems.OfType<MessageListItem>().ToArray();
		Func<string, MessageListItem> row = type => rows().Single(r => r.messageVo.message_type == type);
		Until(() => rows().Length == 2, "no mail");
		Press(row("PlayerMessage").bgButton);
		DefaultMessageDetails read = mail.MessageDetails;
		Until(() => read.Subject.text.EndsWith(": Hello"), "the mail is not shown");
		Assert.True(read.SenderName.text.EndsWith(": " + GameServer.LEADER_NAME));
		GoBack(mail, 0);
		Press(row("PlayerMessage").bgButton);

		Press(read.ReplyButton);
		ComposeMessageDialog reply = Open<ComposeMessageDialog>("composeMessageDialog");
		Assert.Equal("Re: Hello", reply.SubjectInput.text);
		Type(reply.BodyInput, "Thanks.");
		Type(reply.ToInput, string.Empty);
		Press(reply.SendButton);
		Until(() => Requested("POST api/messages.json 422"), "no refusal");
		Assert.True(IsOpen("composeMessageDialog"));
		Type(reply.ToInput, GameServer.LEADER_NAME);
		Press(reply.SendButton);
		Until(() => !IsOpen("composeMessageDialog"), "not sent");

		PressClose("messageDialog");
		Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0, "the mail stays open");
		Chrome.SendMessage("OpenMessageListDialog");
		mail = Open<MessageDialog>("messageDialog");
		Press(mail.Messages.Navigation.GetButtonAt(2));
		Until(() => rows().Length == 1 && rows()[0].messageVo.message_subject == "Re: Hello", "no sent mail");
		// Checked in the edit mode, the reply is deleted.
		Press(mail.Messages.EditButton);
		float cancelAt = mail.Messages.QuitEditButton.transform.localPosition.x;
		Until(() => rows()[0].checkDelete.gameObject.activeInHierarchy, "no check box");
		Press(rows()[0].checkDelete);
		Press(mail.Messages.DeleteButton);
		Until(() => mail.Messages.lblNoMessage.gameObject.activeInHierarchy && !mail.Messages.DeleteButton.gameObject.activeInHierarchy, "not deleted");
		// After the block list's go-back, Edit shows Cancel where it stood before (not off to the left), and Cancel leaves edit mode.
		Press(mail.blockListButton.transform);
		Open<BlockListDialog>("blockListDialog");
		Press(UnityEngine.Object.FindObjectsOfType<MainDialog>().Last(d => d.ID == "blockListDialog").GoBackButton.transform);
		Until(() => !IsOpen("blockListDialog"), "no go-back");
		mail = Open<MessageDialog>("messageDialog");
		Press(mail.Messages.EditButton);
		Assert.Equal(cancelAt, mail.Messages.QuitEditButton.transform.localPosition.x);
		Press(mail.Messages.QuitEditButton);
		Assert.True(mail.Messages.EditButton.gameObject.activeInHierarchy && !MessageListItem.IsEditStatus);
		Press(mail.Messages.Navigation.GetButtonAt(1));
		Until(() => rows().Length == 1 && rows()[0].messageVo.message_type == "BattleReport", "no report");
		Press(rows()[0].bgButton);
		ReportArmy mine = null;
		Until(() => (mine = mail.ReportView.attackerArmy) != null, "the report is not shown");
		Assert.True(mine.RecoverTemplate.activeSelf && !mine.RecoverTemplate.transform.Find("BtnRecover").gameObject.activeSelf);
		// No blank spy part stands beside it.
		Assert.Empty(mail.ReportView.GetComponentsInChildren<ReportSpy>(true));
		GoBack(mail, 1);

		// The report's own and enemy places link to the map, which shows with no dialog over it;
		// so do the raider's coordinates in his army, the map going to them.
		foreach (Func<ReportView, Component> place in new Func<ReportView, Component>[] { v => v.Title.myInfo.link, v => v.defenderArmy.btnAttackerCoord, v => v.Title.enemyInfo.link })
		{
			Until(() => rows().Length == 1, "no report");
			Press(rows()[0].bgButton);
			Until(() => mail.ReportView.defenderArmy != null && place(mail.ReportView).gameObject.activeInHierarchy && mail.swapPanel.CurrentPageIndex == (int)MessageSwapPanel.Type.Open_Report, "the report is not shown");
			UIButtonLink to = place(mail.ReportView).GetComponent<UIButtonLink>();
			Press(place(mail.ReportView));
			Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0 && MainContainer.Instance.sceneSwitch.CurrentViewType == SceneSwitch.ViewType.MAP
				&& Chrome.mapheader.inputX.text == to.x.ToString() && Chrome.mapheader.inputY.text == to.y.ToString(), "the map is not shown there");
			Chrome.SendMessage("OpenMessageListDialog");
			mail = Open<MessageDialog>("messageDialog");
			Press(mail.Messages.Navigation.GetButtonAt(1));
		}
		// The system's mail shows its link, which takes the player to its destination, the quests.
		Press(mail.Messages.Navigation.GetButtonAt(0));
		Until(() => rows().Length == 2, "no mail");
		Press(row("SystemMessage").bgButton);
		UIButton link = null;
		Until(() => (link = mail.MessageDetails.GetComponentsInChildren<MessageContentItem>().Select(i => i.linkButton).FirstOrDefault(b => b.gameObject.activeInHierarchy)) != null, "no link");
		Assert.Equal(GameServer.SYSTEM_MAIL_LINK, link.GetComponentInChildren<UILabel>().text);
		Press(link);
		Until(() => IsOpen("quests") && !IsOpen("messageDialog"), "the link leads nowhere");
		Assert.Empty(Host.Exceptions);
	}

	// The player presses the mail's go-back (shown in place of the close button): the list of the
	// tab left is shown again, in the open mail.
	static void GoBack(MessageDialog mail, int tab)
	{
		MainDialog frame = UnityEngine.Object.FindObjectsOfType<MainDialog>().Last(d => d.ID == "messageDialog");
		Assert.False(frame.CloseButton.activeInHierarchy);
		Press(frame.GoBackButton.transform);
		Until(() => mail.swapPanel.CurrentPageIndex == (int)MessageSwapPanel.Type.Open_List && frame.CloseButton.activeInHierarchy, "the list is not shown");
		Assert.Equal(tab, mail.Messages.currentIndex);
		Assert.True(IsOpen("messageDialog") && mail.Messages.tableView.VisibleItems.Any());
	}

	// A plain tile near the capital.
	const int BASE_X = 103, BASE_Y = 102;

	// The overlord of a new alliance (who first lets its first applicant in, when asked; else
	// right after founding it) founds its base on the plain tile from the map (the first map
	// visit's guidance tapped through) and enters it from the alliance dialog's base row; the base's view.
	internal static SlotBuildComponent FoundAndEnterTheBase(bool letTheApplicantIn = false)
	{
		AllianceDialog founded = Found("Second", letTheApplicantIn);
		if (letTheApplicantIn)
		{
			ApproveTheFirstApplicant(founded);
			PressClose("allianceDialog");
		}
		Chrome.SwitchToMap();
		Func<MapTile> plain = () => UnityEngine.Object.FindObjectsOfType<MapTile>().FirstOrDefault(t => t.gameObject.activeInHierarchy && t.coord.x == BASE_X && t.coord.y == BASE_Y);
		Until(() => plain() != null, "no map");
		TapThroughGuidance();
		Host.Run(31);
		Host.Tap(plain().bg);
		AllianceBaseCreate create = Open<AllianceBaseCreate>("AllianceBaseCreateDialog");
		Press(create.createStepFirstGroup.transform.Find("bookmark"));
		Until(() => create.swapPanel.CurrentPageIndex == 2, "no bookmark page");
		PressClose("AllianceBaseCreateDialog");
		Host.Run(31);
		Host.Tap(plain().bg);
		create = Open<AllianceBaseCreate>("AllianceBaseCreateDialog");
		Press(create.createStepFirstGroup.btnCreate);
		Until(() => create.createStepSecondGroup.btnCreate.isEnabled, "the base can't be founded");
		Press(create.createStepSecondGroup.btnCreate);
		Until(() => Player.alliance.has_alliance_base && !IsOpen("AllianceBaseCreateDialog"), "not founded");
		Until(() => Proxy<MapProxy>(MapProxy.NAME).GetTerrainVO(BASE_X, BASE_Y).allianceBaseInfo != null, "the map doesn't know the base");
		Host.Run(31);
		Host.Tap(plain().bg);
		Assert.Equal("Second", Open<AllianceBaseInfoPopu>("AllianceBaseInfoPopuDialog").allianceBaseInfoPanel.labelNameValue.text);
		PressClose("AllianceBaseInfoPopuDialog");

		Chrome.SendMessage("OpenAlliance");
		AllianceDialog dialog = Open<AllianceDialog>("allianceDialog");
		Until(() => dialog.infoSwapPanel.infoContent.itemsList.Any(i => i.GetComponent<AllianceInfoListItem>().id == AllianceInfoListItemType.ALLIANCEBASE), "no base row");
		Until(() => InfoRow(dialog, AllianceInfoListItemType.ALLIANCEBASE).label.text.EndsWith(" [" + BASE_X + ", " + BASE_Y + "]"), "the base row gives no tile");
		Press(InfoRow(dialog, AllianceInfoListItemType.ALLIANCEBASE).btnBg);
		Func<SlotBuildComponent> home = () => Facade.HasMediator(AllianceBaseSceneMediator.NAME) ? ((AllianceBaseSceneMediator)Facade.RetrieveMediator(AllianceBaseSceneMediator.NAME)).GetCityView() : null;
		Until(() => home() != null && home().gameObject.activeInHierarchy && home().GetSlot(0) != null, "the base is not shown");
		Assert.Equal(SceneSwitch.ViewType.ALLIANCEBASE, MainContainer.Instance.sceneSwitch.CurrentViewType);
		return home();
	}

	// The overlord founds the alliance base on a plain tile of the map and enters it;
	// upgrades its fortress (a second upgrade while one runs is refused) and donates two
	// resources to it (not a chest the player does not hold); the warehouse logs them.
	[Fact]
	public void TheOverlordFoundsTheBaseUpgradesItAndDonates()
	{
		SlotBuildComponent home = FoundAndEnterTheBase();
		Assert.True(Requested("POST api/alliance_bases/build_alliance_base 200"));
		Host.Tap(home.GetSlot(0));
		BuildingDetails fortress = Open<BuildingDetails>("AllianceBaseBuildingDetailDialog");
		Press(fortress.ConstructButton.transform);
		Until(() => AllianceBaseProxy.Instance.GetBuildingJob("Fortress") != null, "the fortress is not upgraded");
		Assert.True(Requested("POST api/alliance_bases/upgrade_building 200"));

		Host.Tap(home.GetSlot(0));
		fortress = Open<BuildingDetails>("AllianceBaseBuildingDetailDialog");
		Assert.False(fortress.ConstructButton.activeSelf);
		Press(fortress.DonateButton.transform);
		AllianceDonatePanel donations = Open<AllianceDonatePanel>("allianceDonatePanel");
		Func<string, AlliaceDonateListItem> row = thing => donations.tabView.VisibleItems.OfType<AlliaceDonateListItem>().First(i => i.itemNam == thing);
		Until(() => donations.tabView.DataCount == 5, "no donations");
		Assert.False(row(GameServer.GIFT_ITEM).donateButton.GetComponent<UIImageButton>().isEnabled);
		foreach (string resource in new[] { "food", "wood" })
		{
			int donated = Count("POST api/alliance_bases/donate 200");
			Press(row(resource).donateButton.transform);
			Until(() => Count("POST api/alliance_bases/donate 200") > donated, resource + " not donated");
		}
		Until(() => Player.alliance_tokens == 2, "no tokens");
		PressClose("allianceDonatePanel");
		PressClose("AllianceBaseBuildingDetailDialog");

		// The warehouse's log tells of the upgrade and the two donations; the hospital opens.
		Host.Tap(home.GetSlot(3));
		AllianceStoreDialog store = Open<AllianceStoreDialog>("allianceStoreDialog");
		Press(store.TopTabPanel.Navigation.GetButtonAt(1));
		AllianceStoreListPanel log = store.TopTabPanel.GetPageAt(1).Content.GetComponent<AllianceStoreListPanel>();
		Until(() => log.tableView.DataCount == 3, "no log");
		Assert.Equal("dialogs.alliancebase.store-log.donate", ((AllianceStoreListItem)log.tableView.CellForRowAtIndexPath(0)).storeDesLab.text);
		Press(store.TopTabPanel.Navigation.GetButtonAt(0));
		Press(store.GetComponentInChildren<AllianceStoreInfoDialog>().transform.Find("donate"));
		Wait("allianceDonatePanel");
		Until(() => !IsOpen("allianceStoreDialog"), "the warehouse stays open");
		PressClose("allianceDonatePanel");
		Host.Tap(home.GetSlot(4));
		Wait("allianceHospitalDialog");
		PressClose("allianceHospitalDialog");

		// Back on the map, the base's tile opens its pop-up, whose enter leads into the base.
		Chrome.SwitchToMap();
		Func<MapTile> tile = () => UnityEngine.Object.FindObjectsOfType<MapTile>().FirstOrDefault(t => t.gameObject.activeInHierarchy && t.coord.x == BASE_X && t.coord.y == BASE_Y);
		Until(() => tile() != null && MainContainer.Instance.sceneSwitch.CurrentViewType == SceneSwitch.ViewType.MAP, "no map");
		Host.Run(31);
		Host.Tap(tile().bg);
		// Its bookmark page saves the tile (named as typed) and returns; its donate opens the donations.
		AllianceBaseInfoPopu popup = Open<AllianceBaseInfoPopu>("AllianceBaseInfoPopuDialog");
		Press(popup.allianceBaseInfoPanel.transform.Find("bookmark"));
		Until(() => popup.swapPanel.CurrentPageIndex == 1, "no bookmark page");
		Type(popup.bookMarkPanel.txtMapTypeName, "Our base");
		Press(popup.bookMarkPanel.btnSave);
		Until(() => popup.swapPanel.CurrentPageIndex == 0, "the bookmark page stays");
		Assert.Equal("Our base", Proxy<BookmarkProxy>("BookmarkProxy").GetCustomizeBookmark(BASE_X, BASE_Y).name);
		Assert.True(Requested("POST api/bookmarks.json 200"));
		Press(popup.allianceBaseInfoPanel.btnDonate.transform);
		Wait("allianceDonatePanel");
		Until(() => !IsOpen("AllianceBaseInfoPopuDialog"), "the pop-up stays open");
		PressClose("allianceDonatePanel");
		Host.Run(31);
		Host.Tap(tile().bg);
		Press(Open<AllianceBaseInfoPopu>("AllianceBaseInfoPopuDialog").allianceBaseInfoPanel.btnEnter.transform);
		Until(() => MainContainer.Instance.sceneSwitch.CurrentViewType == SceneSwitch.ViewType.ALLIANCEBASE && !IsOpen("AllianceBaseInfoPopuDialog"), "not in the base");
		Assert.Empty(Host.Exceptions);
	}

	// In the base, the overlord researches from the job bar's start (the bar names it, the
	// science center's row shows it running, it ends by itself), stocks the shop with a chest
	// from the base's resources, and buys it with the token a donation earned (not before),
	// kept after an item bought from the chrome's shop.
	[Fact]
	public void TheBaseResearchesAndSells()
	{
		// On the new realm the descriptions take their other form: a building's next level and
		// its more information, the base shop's, a research's (row and page; its tutorial starts).
		MoveToNewRealm();
		TapSlot(CityProxy.GetInstance().City.GetBuildingByType("Home").slot);
		BuildingDetails house = Open<BuildingDetails>("buildingDetails");
		Assert.StartsWith("buildings.classic.Home.level", house.NextLevelDescription);
		Press(house.MoreInfoButton.transform);
		Wait("moreinformationDialog");
		Assert.All(UnityEngine.Object.FindObjectsOfType<MoreInfoItem>(), i => Assert.StartsWith("buildings.classic.Home.level", i.uiDesc.text));
		PressClose("moreinformationDialog");
		PressClose("buildingDetails");
		Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0, "the home stays open");
		SlotBuildComponent home = FoundAndEnterTheBase();
		Press(Chrome.jobView.btnAlliancebaseResearch);
		Press(Chrome.jobView.alliancebaseResearchTab.transform.Find("SpeedupButton"));
		AllianceResearchPanel research = Open<AllianceResearchPanel>("allianceResearchDialog");
		Press(research.tabPanel.Navigation.GetButtonAt(1));
		AllianceResearchSwappanel pages = research.researchSwapPanel.GetComponent<AllianceResearchSwappanel>();
		AllianceResearchListPanel list = pages.researchList.GetComponent<AllianceResearchListPanel>();
		// Each category's tab lists its research.
		foreach (KeyValuePair<UICheckbox, string> tab in new Dictionary<UICheckbox, string> { { list.DragonCheckBox, "AllianceDragonMight" },
			{ list.TroopCheckBox, "AllianceConscriptDrill" }, { list.WofReCheckBox, "AllianceAvAMarch" }, { list.GeneralCheckBox, "AllianceFarming" } })
		{
			Press(tab.Key);
			Assert.Equal(new[] { tab.Value }, list.itemsDic.Keys);
			Assert.Equal("allianceresearch." + tab.Value.ToLower() + ".description", list.itemsDic[tab.Value].description.text);
		}
		AllianceResearchListItem farming = list.itemsDic["AllianceFarming"];
		Press(farming.bgButton);
		AllianceResearchDetail detail = pages.researchDetail.GetComponent<AllianceResearchDetail>();
		Until(() => detail.title.text == "allianceresearch.alliancefarming.name", "the research is not shown");
		Assert.Equal("00:01:00", detail.timer.label.text);
		Press(detail.researchButton);
		Until(() => AllianceBaseProxy.Instance.GetResearchJobs().Count == 1, "not researched");
		Assert.True(Requested("POST api/alliance_bases/upgrade_research 200"));
		Until(() => Chrome.jobView.alliancebaseResearchTab.transform.Find("info").GetComponent<UILabel>().text.StartsWith("allianceresearch.AllianceFarming.name (common.level-abbreviation1)"), "the bar doesn't name it");
		Host.Tap(home.GetSlot(2));
		research = Open<AllianceResearchPanel>("allianceResearchDialog");
		Assert.True(research.researchSwapPanel.GetComponent<AllianceResearchSwappanel>().researchList.GetComponent<AllianceResearchListPanel>().itemsDic["AllianceFarming"].inProgress);
		PressClose("allianceResearchDialog");
		// It ends by itself, on the client and on the server (whose details the socket brings).
		AllianceBaseProxy bases = AllianceBaseProxy.Instance;
		AllianceBaseInfoVO running = bases.AllianceBaseInstanceVO;
		int details = Count("GET api/alliance_bases/details 200");
		Assert.True(Host.RunUntil(() => bases.AllianceBaseInstanceVO != running && bases.GetAllianceResearchlevel("AllianceFarming") == 1 && bases.GetResearchJobs().Count == 0,
			(int)((GameServer.BASE_LEVEL_SECONDS + 5) / Host.FrameStep)), "the research doesn't end");
		Assert.Equal(details, Count("GET api/alliance_bases/details 200"));

		Host.Tap(home.GetSlot(1));
		AllianceShopDialog shop = Open<AllianceShopDialog>("allianceShopDialog");
		Press(shop.BuildingDetails.DisplayDescButton.transform);
		AllianceInfoPanel about = Open<AllianceInfoPanel>("allianceShopInfo");
		Assert.Equal("allianceshop.introduce_f", about.info.text);
		Press(about.transform.Find("ok"));
		Until(() => !IsOpen("allianceShopInfo"), "the shop's description stays open");
		Press(shop.TopTabPanel.Navigation.GetButtonAt(2));
		AllianceShopSwapPanel exchange = shop.TopTabPanel.GetPageAt(2).Content.GetComponent<AllianceShopSwapPanel>();
		Func<TableView, AllianceShopListItem> chest = table => table.VisibleItems.OfType<AllianceShopListItem>().FirstOrDefault();
		// A list shows its items' rows only (no blank row); the detail's go-back returns to the list.
		Func<AllianceShopListEx, IEnumerable<object>> shown = list => list.GetComponentsInChildren<AllianceShopListItem>().Select(r => r.Data);
		Until(() => chest(exchange.AllianceShopList.tableView) != null, "nothing to stock");
		Assert.Equal(exchange.AllianceShopList.currentShoplist, shown(exchange.AllianceShopList));
		Press(chest(exchange.AllianceShopList.tableView).btnBg);
		Press(exchange.AllianceShopDetail.exchangeItemBtn.transform);
		Until(() => AllianceBaseProxy.Instance.AllianceBaseInstanceVO.items.ContainsKey(GameServer.GIFT_ITEM), "the shop is not stocked");
		Press(exchange.AllianceShopDetail.GoBackButton.transform);
		Until(() => exchange.CurrentPageID == "allianceShopList", "the detail stays");

		Press(shop.TopTabPanel.Navigation.GetButtonAt(1));
		AllianceShopListEx store = shop.TopTabPanel.GetPageAt(1).Content.GetComponent<AllianceShopListEx>();
		Until(() => store.objlist.Count == 1, "the stock is not on sale");
		Assert.Equal(store.currentShoplist, shown(store));
		Assert.False(store.objlist[0].GetComponent<AllianceShopListItem>().buyButton.GetComponent<UIImageButton>().isEnabled);

		Press(shop.TopTabPanel.Navigation.GetButtonAt(0));
		Press(shop.BuildingDetails.DonateButton.transform);
		AllianceDonatePanel donations = Open<AllianceDonatePanel>("allianceDonatePanel");
		Until(() => donations.tabView.VisibleItems.Count == 5, "no donations");
		Press(donations.tabView.VisibleItems.OfType<AlliaceDonateListItem>().First(i => i.itemNam == "food").donateButton.transform);
		Until(() => Player.alliance_tokens == 1, "no token");
		PressClose("allianceDonatePanel");
		Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0, "the donations stay open");
		// An item bought from the chrome's shop answers the player, with the token kept.
		Chrome.SendMessage("OpenShopItem");
		ShopDialog items = Open<ShopDialog>("shopDialog");
		Press(items.Navigation.GetButtonAt(1));
		Until(() => items.tableView.VisibleItems.OfType<ShopListItemEx>().Any(r => ((ShopItemVO)r.Data).name == GameServer.FOOD_ITEM), "no food pack");
		Press(items.tableView.VisibleItems.OfType<ShopListItemEx>().First(r => ((ShopItemVO)r.Data).name == GameServer.FOOD_ITEM).buyButton);
		Until(() => Player.GetItemQuantity(GameServer.FOOD_ITEM) == 2, "the food pack was not bought");
		Assert.Equal(1, Player.alliance_tokens);
		PressClose("shopDialog");

		Host.Tap(home.GetSlot(1));
		shop = Open<AllianceShopDialog>("allianceShopDialog");
		Press(shop.TopTabPanel.Navigation.GetButtonAt(1));
		store = shop.TopTabPanel.GetPageAt(1).Content.GetComponent<AllianceShopListEx>();
		Until(() => store.objlist.Count == 1, "the stock is not on sale");
		Press(store.objlist[0].GetComponent<AllianceShopListItem>().buyButton.transform);
		Until(() => Player.GetItemQuantity(GameServer.GIFT_ITEM) == 1, "not bought");
		Assert.True(Requested("POST api/alliance_bases/shop_buy 200"));
		// An exchange's detail offers the donations, in the shop's place.
		Press(shop.TopTabPanel.Navigation.GetButtonAt(2));
		exchange = shop.TopTabPanel.GetPageAt(2).Content.GetComponent<AllianceShopSwapPanel>();
		Until(() => chest(exchange.AllianceShopList.tableView) != null, "nothing to stock");
		Press(chest(exchange.AllianceShopList.tableView).btnBg);
		Press(exchange.AllianceShopDetail.transform.Find("donate"));
		Wait("allianceDonatePanel");
		Until(() => !IsOpen("allianceShopDialog"), "the shop stays open");
		PressClose("allianceDonatePanel");
		Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0, "the donations stay open");

		// The player's attack on a wild, led by a general: its report shows the general, whose
		// part folds, and its details the battle's round.
		Chrome.SwitchToMapFromAllianceBase();
		Func<MapTile> forest = () => UnityEngine.Object.FindObjectsOfType<MapTile>().FirstOrDefault(t => t.gameObject.activeInHierarchy && t.coord.x == 100 && t.coord.y == 99);
		Until(() => forest() != null && MainContainer.Instance.sceneSwitch.CurrentViewType == SceneSwitch.ViewType.MAP, "no map");
		Host.Run(31);
		Host.Tap(forest().bg);
		Press(Open<MapPop>("mapPopDialog").btnAttack);
		MarchSwapPanel march = Open<MarchSwapPanel>("marchDialog");
		WorldTests.ChooseTroops(march, "Conscript", 30);
		Press(march.marchButton);
		Press(march.marchButton);
		Press(Open<Transform>(ConfirmationMediator.DIALOG_ID).GetComponentInChildren<LoadingSceneConfirmationDialog>().confirmButton);
		// It reaches the wild in two minutes.
		Until(() => CityProxy.GetInstance().City.marches.Any(m => m.x == 100 && m.y == 99), "no march");
		Host.Run((int)(125 / Host.FrameStep));
		Chrome.SendMessage("OpenMessageListDialog");
		MessageDialog mail = Open<MessageDialog>("messageDialog");
		Press(mail.Messages.Navigation.GetButtonAt(1));
		MessageListItem battle = null;
		Until(() => (battle = mail.Messages.tableView.VisibleItems.OfType<MessageListItem>().FirstOrDefault(r => r.messageVo.from_player_name == "Forest")) != null, "no report");
		Press(battle.bgButton);
		Press(Open<DropItemAndArmor>("GENERIC_POP_DIALOG").btnConfirm);
		ReportArmy mine = null;
		Until(() => (mine = mail.ReportView.attackerArmy) != null && mine.generalDetail.gameObject.activeInHierarchy, "no general");
		Assert.False(mine.generalDetail.fold);
		// Its general's icon shows the general.
		Press(mine.generalDetail.generalIcon);
		Wait("GNEERAL_DETAIL");
		PressClose("GNEERAL_DETAIL");
		Until(() => !IsOpen("GNEERAL_DETAIL") && IsOpen("messageDialog"), "the general stays");
		Press(mine.btnGeneralFold);
		Until(() => mine.generalDetail.fold, "the general doesn't fold");
		Press(mail.ReportView.Title.btnDetail);
		Wait("battlereportrounddetailsDialog");
		Assert.True(Requested("GET api/battle_detail_reports/" + battle.messageVo.id + " 200"));
		PressClose("battlereportrounddetailsDialog");
		PressClose("messageDialog");
		Until(() => Dialogs.OpenedDialogIdentifiers.Count == 0, "the mail stays open");
		Chrome.SwitchToCity();
		Until(() => MainContainer.Instance.sceneSwitch.CurrentViewType == SceneSwitch.ViewType.CITY && Chrome.jobView.btnResearch.gameObject.activeInHierarchy, "not in the city");
		Press(Chrome.jobView.btnResearch);
		Press(Chrome.jobView.researchTab.transform.Find("SpeedupButton"));
		ResearchSwapPanel researches = Open<ResearchDialog>("researchDialog").researchSwapPanel.GetComponent<ResearchSwapPanel>();
		Until(() => researches.researchList.GetComponent<ResearchList>().itemsDic.ContainsKey("Agriculture"), "no researches");
		ResearchListItem agriculture = researches.researchList.GetComponent<ResearchList>().itemsDic["Agriculture"];
		Assert.Equal("research.classic.agriculture.description", agriculture.description.text);
		Press(agriculture.bgButton);
		Until(() => researches.researchDetail.GetComponent<ResearchDetail>().description.text == "research.classic.agriculture.description", "the research's page");
		Assert.Empty(Host.Exceptions);
	}

	// With the base founded the chrome shows the grotto; the overlord explores a relic
	// (confirming the reminder), shares the exploration, claims its soul pieces and relic ticket
	// once it ends, and helps the member exploring (once); he buys two level-1 souls with the pieces
	// (more than the pieces buy is not taken). Each page's instruction shows the grotto's help.
	[Fact]
	public void TheOverlordExploresARelicInTheGrotto()
	{
		Assert.False(Chrome.HasAllianceGrottoIcon);
		FoundAndEnterTheBase(letTheApplicantIn: true);
		Until(() => Chrome.HasAllianceGrottoIcon, "no grotto on the chrome");
		Chrome.SendMessage("OnAllianceGrottoClicked");
		GrottoDialog grotto = Open<GrottoDialog>("allianceGrotto");
		Func<GrottoExploreItem[]> relics = () => grotto.explorePanel.exploreReady.relicGrids.GetComponentsInChildren<GrottoExploreItem>();
		Until(() => relics().Length == 3, "no relics on offer");
		Assert.Equal("x10", relics()[0].item1Num.text);
		Press(relics()[0].exploreBtn);
		GrottoExploreReminderPanel reminder = Open<GrottoExploreReminderPanel>("allianceGrottoReminderPanel");
		Press(reminder.transform.Find("ExploreButton"));
		GrottoExploringFinish exploring = grotto.explorePanel.exploringFinish;
		Until(() => exploring.gameObject.activeInHierarchy, "not exploring");

		Press(exploring.shareButton);
		Until(() => GrottoProxy.Instance.CurExplore.shared, "not shared");
		Assert.True(Host.RunUntil(() => GrottoProxy.Instance.Status == GrottoVO.Status.FINISHED, 30 * (GameServer.MY_EXPLORE_SECONDS + 5)), "the exploration does not end");
		Press(exploring.shareButton);
		GrottoExploreRewardPanel reward = Open<GrottoExploreRewardPanel>("allianceGrottoRewardPanel");
		Assert.Equal("x " + GameServer.RELIC_PIECES, reward.item1Quanlity.text);
		Assert.Equal(1, Player.items["RelicTicket"]);
		Press(reward.bottom.transform.Find("ConfirmButton"));
		Until(() => grotto.explorePanel.exploreReady.gameObject.activeInHierarchy && relics().Count(r => !r.exploreBtn.isEnabled) == 1, "the explored relic is not shown");

		Press(grotto.tabPanel.Navigation.GetButtonAt(2));
		Func<GrottoHelpItem[]> allies = () => grotto.helpPanel.grid.GetComponentsInChildren<GrottoHelpItem>();
		Until(() => allies().Length == 1, "no ally exploring");
		Assert.Equal(GameServer.APPLICANT_NAME, allies()[0].allyInfo.allyName);
		uint pieces = GrottoProxy.Instance.SoulPieceQuantity;
		Press(allies()[0].helpButton);
		Until(() => GrottoProxy.Instance.SoulPieceQuantity == pieces + GameServer.HELP_PIECES, "not helped");
		Assert.False(allies()[0].helpButton.isEnabled);
		Assert.False(grotto.helpPanel.helpAllButton.isEnabled);

		// The free refresh (confirmed over a rare relic) offers other relics.
		Press(grotto.tabPanel.Navigation.GetButtonAt(0));
		Press(grotto.explorePanel.exploreReady.freshBtn.xlblFresh.transform.parent);
		Press(Open<Transform>(ConfirmationMediator.DIALOG_ID).GetComponentInChildren<LoadingSceneConfirmationDialog>().confirmButton);
		Until(() => GrottoProxy.Instance.RelicList.freeTimes == 0 && relics().Length == 3 && relics().All(r => r.exploreBtn.isEnabled), "not refreshed");
		// A refresh (by the ticket) and, while its relics still appear, another (by rubies)
		// list the last relics once, beside the explored one.
		Until(() => relics().Length == 4, "no relics on offer");
		Action refresh = () =>
		{
			bool rare = GrottoProxy.Instance.IsHaveHighUnExploredRelic();
			Press(grotto.explorePanel.exploreReady.freshBtn.xlblFresh.transform.parent);
			if (rare) Press(Open<Transform>(ConfirmationMediator.DIALOG_ID).GetComponentInChildren<LoadingSceneConfirmationDialog>().confirmButton);
		};
		refresh();
		Until(() => relics().Length == 1, "not refreshed by the ticket");
		int rubies = server.City.Rubies;
		refresh();
		Until(() => server.City.Rubies < rubies, "not refreshed by rubies");
		Host.Run(100);
		Assert.Equal(4, relics().Length);

		Action<Component> instruction = page =>
		{
			Press(page.transform.Find("InstructionButton"));
			Wait("helpContentDialog");
			PressClose("helpContentDialog");
			Until(() => !IsOpen("helpContentDialog"), "the help stays open");
		};
		instruction(grotto.explorePanel);
		Press(grotto.tabPanel.Navigation.GetButtonAt(2));
		instruction(grotto.helpPanel);
		Press(grotto.tabPanel.Navigation.GetButtonAt(3));
		GrottoExchangePanel exchange = grotto.exchangePanel;
		instruction(exchange);
		Until(() => GrottoProxy.Instance.SoulLv1List != null && exchange.grid.GetComponentsInChildren<GrottoExchangePanelItem>().Length == 6, "no souls on offer");
		// The rows' boxes are one group: one row ticked, the first, then the second alone.
		Func<GrottoExchangePanelItem[]> souls = () => exchange.grid.GetComponentsInChildren<GrottoExchangePanelItem>();
		Assert.Equal(new[] { 0 }, Enumerable.Range(0, 6).Where(i => souls()[i].checkSprite.gameObject.activeSelf));
		Press(souls()[1]);
		Assert.Equal(new[] { 1 }, Enumerable.Range(0, 6).Where(i => souls()[i].checkSprite.gameObject.activeSelf));
		Press(souls()[0]);
		ulong held = GrottoProxy.Instance.SoulLv1List[0];
		pieces = GrottoProxy.Instance.SoulPieceQuantity;
		Type(exchange.exchangeInput, "999");
		Assert.Equal((pieces / GameServer.SOUL_PIECE_PRICE).ToString(), exchange.exchangeInput.text);
		Type(exchange.exchangeInput, "2");
		Press(exchange.exchangeButton);
		Until(() => GrottoProxy.Instance.SoulLv1List[0] == held + 2 && GrottoProxy.Instance.SoulPieceQuantity == pieces - 2 * GameServer.SOUL_PIECE_PRICE, "no souls bought");
		Until(() => exchange.grid.GetComponentsInChildren<GrottoExchangePanelItem>().Any(i => i.ownQuanlityLabel.text.EndsWith(":" + (held + 2))), "the souls are not shown");
		Assert.Empty(Host.Exceptions);
	}
}
