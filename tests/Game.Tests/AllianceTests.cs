using System;
using System.Collections.Generic;
using System.Linq;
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

	// The content of the open dialog of this class.
	static T Open<T>() where T : Component
	{
		T found = null;
		Assert.True(Host.RunUntil(() => (found = UnityEngine.Object.FindObjectOfType<T>()) != null, 300), "no " + typeof(T).Name + " open");
		return found;
	}

	// The player presses an enabled button.
	static void Press(Component button)
	{
		UIImageButton image = button.GetComponent<UIImageButton>();
		Assert.True(image == null || image.isEnabled, button.name + " is disabled");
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
		return Open<LoadingSceneConfirmationDialog>().description.text;
	}

	static void Dump(Transform t, string indent)
	{
		Console.WriteLine("DBG " + indent + t.name + (t.gameObject.activeSelf ? "" : " (off)") + " [" + string.Join(",", t.gameObject.GetComponents<Component>().Select(c => c.GetType().Name)) + "]");
		if (indent.Length < 2) foreach (Transform c in t) Dump(c, indent + "  ");
	}

	// The player founds an alliance of this name from the chrome's alliance button, and opens the
	// alliance dialog.
	static AllianceDialog Found(string name)
	{
		Chrome.SendMessage("OpenAlliance");
		Wait("noAlliancePanel");
		Press(Open<NoAlliancePanel>().btnCreateAlliance);
		CreateAlliancePanel form = Open<CreateAlliancePanel>();
		Type(form.txtName, name);
		Press(form.btnCreateAlliance);
		Until(() => Player.alliance != null && Dialogs.OpenedDialogIdentifiers.Count == 0, "not founded");
		Chrome.SendMessage("OpenAlliance");
		Wait("allianceDialog");
		Until(() => Player.alliance_role != null, "no role");
		return Open<AllianceDialog>();
	}

	// The row of the alliance info page of this kind.
	static AllianceInfoListItem InfoRow(AllianceDialog dialog, AllianceInfoListItemType type)
	{
		return dialog.infoSwapPanel.infoContent.itemsList.Select(o => o.GetComponent<AllianceInfoListItem>()).First(i => i.id == type);
	}

	static PlayerVO Player { get { return PlayerProxy.Instance.PlayerVO; } }

	// Job 29: the chrome's alliance button, with no alliance, offers to found one; a nameless one is
	// refused with the server's reason; the named one is founded with the player its overlord.
	[Fact]
	public void FoundingAnAllianceMakesThePlayerItsOverlord()
	{
		Chrome.SendMessage("OpenAlliance");
		Wait("noAlliancePanel");
		Press(Open<NoAlliancePanel>().btnCreateAlliance);
		Wait("createAlliancePanel");
		CreateAlliancePanel form = Open<CreateAlliancePanel>();
		Press(form.btnCreateAlliance);
		Assert.Equal("The alliance needs a name.", Confirmation());
		Assert.Null(Player.alliance);
		PressClose(ConfirmationMediator.DIALOG_ID);

		Type(form.txtName, "Second");
		Type(form.txtDesc, "Ours.");
		Press(form.btnCreateAlliance);
		Until(() => Player.alliance != null && !IsOpen("createAlliancePanel"), "not founded");
		Assert.True(Requested("POST api/alliances.json 200"));
		Assert.Equal("Second", Player.alliance.name);
		Chrome.SendMessage("OpenAlliance");
		Wait("allianceDialog");
		Until(() => Player.alliance_role == "overlord", "not the overlord");
		Assert.Empty(Host.Exceptions);
	}

	// Job 29: the player finds Alliance One by name in the alliance list (a name no alliance holds
	// finds none) and applies from its details; then joins the recommended alliance by its button.
	[Fact]
	public void FindingAnAllianceAndJoiningIt()
	{
		Chrome.SendMessage("OpenAlliance");
		Wait("noAlliancePanel");
		Press(Open<NoAlliancePanel>().btnJoinAlliance);
		Wait("searchAllianceResultPanel");
		Press(Open<SearchResultAlliancePanel>().lblViewAll);
		Wait("browseAlliancePanel");
		BrowseAlliance list = Open<BrowseAlliance>();
		Type(list.txtSearch, "nothing");
		Press(list.btnSearch);
		Until(() => Requested("GET api/alliances 200") && list.btnSearch.isEnabled, "no search");
		Assert.Equal(0, list.tableView.DataCount);
		Type(list.txtSearch, "One");
		Press(list.btnSearch);
		Until(() => list.tableView.DataCount == 1, "Alliance One not found");
		Press((BrowseAllianceItem)list.tableView.CellForRowAtIndexPath(0));
		Wait("allianceDetailsInfo");
		AllianceDetailsInfo details = Open<AllianceDetailsInfo>();
		Assert.Equal(GameServer.LEADER_NAME, details.txtChancellor.text);
		Press(details.btnApply);
		Wait("applyjoinalliancepanel");
		Press(Open<ApplyAlliance>().btnApply);
		Until(() => Requested("POST api/alliances/1/memberships 200"), "no application");

		Dialogs.CloseAllDialogs();
		Chrome.SendMessage("OpenAlliance");
		Wait("noAlliancePanel");
		Press(Open<NoAlliancePanel>().btnRecommend);
		Wait("allianceDialog");
		Assert.Equal(GameServer.ALLIANCE_NAME, Player.alliance.name);
		Until(() => Player.alliance_role == "vassal", "not a member");
		Assert.Empty(Host.Exceptions);
	}

	// Job 28: the overlord of a new alliance sees the two players asking to join on the requests
	// page, approves the first from their card and denies the second; the first is a member.
	[Fact]
	public void TheOverlordApprovesOneApplicantAndDeniesTheOther()
	{
		AllianceDialog dialog = Found("Second");
		Press(InfoRow(dialog, AllianceInfoListItemType.REQUEST).btnBg);
		AlliancePendingRequest requests = dialog.infoSwapPanel.pendingRequest;
		Until(() => requests.tableView.DataCount == 2, "no applicants");
		Func<int, AlliancePendingRequestListItem> row = i => (AlliancePendingRequestListItem)requests.tableView.CellForRowAtIndexPath(i);
		Assert.Equal(GameServer.APPLICANT_NAME, row(0).nameLabel.text);
		Press(row(0));
		AllianceRequestMemberInfo card = dialog.infoSwapPanel.requestMemberInfo;
		Assert.Equal("Let me in.", card.comments.text);
		Press(card.approveButton);
		Until(() => requests.tableView.DataCount == 1, "not approved");
		Assert.Equal(GameServer.NEWCOMER_NAME, row(0).nameLabel.text);
		Press(row(0));
		Press(card.rejectButton);
		Until(() => requests.tableView.DataCount == 0, "not denied");

		Press(dialog.tabPanel.Navigation.GetButtonAt(1));
		TableView members = dialog.allianceMember.tableView;
		Until(() => members.DataCount == 2, "the applicant is no member");
		Assert.Contains(members.VisibleItems, m => ((AllianceMembersItem)m).lblName.text == GameServer.APPLICANT_NAME);

		Assert.Empty(Host.Exceptions);
	}

	// Job 28: a member writes two messages on the alliance wall from the reports tab, each shown
	// with its time; with nothing written the send button stays off.
	[Fact]
	public void AMemberWritesOnTheAllianceWall()
	{
		AllianceDialog dialog = Found("Second");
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
		Assert.Equal(2, wall.tableView.DataCount);
		AllianceWallItem first = (AllianceWallItem)wall.tableView.CellForRowAtIndexPath(0);
		Assert.Equal(DateTime.UtcNow.ToString("yy-MM-dd"), first.lblDate.text.Substring(0, 8));
		Assert.False(wall.btnSend.isEnabled);
		Assert.Empty(Host.Exceptions);
	}
}
