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

	// The content of the open dialog with this id, once it opened.
	static T Open<T>(string dialogId) where T : Component
	{
		Wait(dialogId);
		BasicDialog dialog = UnityEngine.Object.FindObjectsOfType<BasicDialog>().Last(d => d.ID == dialogId && d.Content != null);
		return dialog.Content.GetComponent<T>();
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
		return Open<Transform>(ConfirmationMediator.DIALOG_ID).GetComponentInChildren<LoadingSceneConfirmationDialog>().description.text;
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
		Press(Open<NoAlliancePanel>("noAlliancePanel").btnCreateAlliance);
		CreateAlliancePanel form = Open<CreateAlliancePanel>("createAlliancePanel");
		Type(form.txtName, name);
		Press(form.btnCreateAlliance);
		Until(() => Player.alliance != null && Dialogs.OpenedDialogIdentifiers.Count == 0, "not founded");
		Chrome.SendMessage("OpenAlliance");
		AllianceDialog dialog = Open<AllianceDialog>("allianceDialog");
		Until(() => Player.alliance_role != null, "no role");
		return dialog;
	}

	// The row of the alliance info page of this kind.
	static AllianceInfoListItem InfoRow(AllianceDialog dialog, AllianceInfoListItemType type)
	{
		return dialog.infoSwapPanel.infoContent.itemsList.Select(o => o.GetComponent<AllianceInfoListItem>()).First(i => i.id == type);
	}

	// How many times the stand-in server has answered this request.
	int Count(string line)
	{
		return requests.Count(r => r == line);
	}

	static PlayerVO Player { get { return PlayerProxy.Instance.PlayerVO; } }

	// Job 29: the chrome's alliance button, with no alliance, offers to found one; a nameless one is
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
		Press(Open<NoAlliancePanel>("noAlliancePanel").btnJoinAlliance);
		Press(Open<SearchResultAlliancePanel>("searchAllianceResultPanel").lblViewAll);
		BrowseAlliance list = Open<BrowseAlliance>("browseAlliancePanel");
		Type(list.txtSearch, "nothing");
		Press(list.btnSearch);
		Until(() => Requested("GET api/alliances 200") && list.btnSearch.isEnabled, "no search");
		Assert.Equal(0, list.tableView.DataCount);
		Type(list.txtSearch, "One");
		Press(list.btnSearch);
		Until(() => list.tableView.DataCount == 1, "Alliance One not found");
		Press((BrowseAllianceItem)list.tableView.CellForRowAtIndexPath(0));
		AllianceDetailsInfo details = Open<AllianceDetailsInfo>("allianceDetailsInfo");
		Assert.Equal(GameServer.LEADER_NAME, details.txtChancellor.text);
		Press(details.btnApply);
		Press(Open<ApplyAlliance>("applyjoinalliancepanel").btnApply);
		Until(() => Requested("POST api/alliances/1/memberships 200"), "no application");

		Dialogs.CloseAllDialogs();
		Chrome.SendMessage("OpenAlliance");
		Press(Open<NoAlliancePanel>("noAlliancePanel").btnRecommend);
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

	// Job 28: the overlord finds Alliance One in the alliances tab and calls it hostile from its
	// details; its details say so after.
	[Fact]
	public void TheOverlordCallsAnotherAllianceHostile()
	{
		AllianceDialog dialog = Found("Second");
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

	// Job 30: a member opens the two gifts the alliance's purchases gave them, each showing its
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
			PressClose("single_item_reward_dialog_with_chest_anim");
			Until(() => gifts.tableView.VisibleItems.OfType<AllianceGiftItem>().Count() == left, "not opened");
		}
		Assert.Equal(2 * GameServer.GIFT_POINTS, Player.alliance.gift_points);
		for (int left = 1; left >= 0; left--)
		{
			Assert.False(gift(0).btnOpen.gameObject.activeSelf);
			Press(gift(0).btnClear);
			Until(() => gifts.tableView.VisibleItems.OfType<AllianceGiftItem>().Count() == left, "not cleared");
		}
		Assert.Empty(Host.Exceptions);
	}
}
