using System.Collections.Generic;
using PrivetorUtilities;

/// <summary>
/// The dialogs of the alliance part: the alliance dialog and its pop-ups (member info, message of
/// the day, diplomacy, flag, officers), creating, finding and joining an alliance, gifts, daily
/// sign-in, the alliance base (building, donation, research, shop, warehouse, grotto), chat and
/// its player card, the block list, and mail with its reports. Each id gets the mediators that
/// claim it and the content prefab they read (Prefabs/Dialogs/DialogContents/ plus the content
/// class). The chat and alliance-search mediators stay registered for the whole main scene, so
/// their dialogs are registered without them; a dialog whose content no mediator claims is
/// driven by the mediator that opens it.
/// </summary>
public partial class InitializeDialogsCommand
{
	private const string ALLIANCE_CONTENT_ROOT = "Prefabs/Dialogs/DialogContents/";
	private const string ALLIANCE_MAIN_DIALOG = DialogsTypes.MAIN_DEFAULT;
	private const string ALLIANCE_POPUP_DIALOG = "popup";

	partial void RegisterAllianceDialogs(DialogsProxy dialogs)
	{
		// The alliance dialog and what it opens.
		RegisterAllianceDialog(dialogs, DialogsTypes.ALLIANCE, "AllianceDialog", ALLIANCE_MAIN_DIALOG, typeof(AllianceMediator));
		RegisterAllianceDialog(dialogs, "allianceRequestMemberInfo", "AllianceRequestMemberInfo", ALLIANCE_POPUP_DIALOG, typeof(AllianceRequestMemberInfoMediator));
		RegisterAllianceDialog(dialogs, "allianceMessageOfDay", "AllianceMessageOfDay", ALLIANCE_POPUP_DIALOG, typeof(AllianceMessageOfDayMediator));
		RegisterAllianceDialog(dialogs, "setDiplymaticdialog", "SetDiplomaticPanel", ALLIANCE_POPUP_DIALOG, typeof(SetAllianceDiplymaticMediator));
		RegisterAllianceDialog(dialogs, "allianceDetailsInfo", "AllianceDetailsInfo", ALLIANCE_MAIN_DIALOG, typeof(AllianceDetailsInfoMediator));
		RegisterAllianceDialog(dialogs, "alliance_info_DIY_flag_dialog", "AllianceCustomFlagDialog", ALLIANCE_POPUP_DIALOG);
		RegisterAllianceDialog(dialogs, "alliance_info_editor_dialog", "AllianceInfoEditorDialog", ALLIANCE_POPUP_DIALOG);
		RegisterAllianceDialog(dialogs, "allianceAssignLeader", "AllianceAssignLeaderList", ALLIANCE_POPUP_DIALOG);

		// Without an alliance: create, browse, search, join.
		RegisterAllianceDialog(dialogs, "noAlliancePanel", "NoallianceBase", ALLIANCE_POPUP_DIALOG, typeof(NoAllianceMediator));
		RegisterAllianceDialog(dialogs, "noAllianceNocommendPanel", "NoallianceBase", ALLIANCE_POPUP_DIALOG, typeof(NoAllianceMediator));
		RegisterAllianceDialog(dialogs, "createAlliancePanel", "CreateAlliancePanel", ALLIANCE_MAIN_DIALOG, typeof(CreateAllianceMediator));
		RegisterAllianceDialog(dialogs, "browseAlliancePanel", "BrowseAlliance", ALLIANCE_MAIN_DIALOG, typeof(BrowseAlliancePanelMediator));
		RegisterAllianceDialog(dialogs, "searchAllianceResultPanel", "SearchResultAlliancePanel", ALLIANCE_MAIN_DIALOG);
		RegisterAllianceDialog(dialogs, DialogNames.JOIN_ALLIANCE_SELECT_PANEL, "SearchAlliancePanel", ALLIANCE_POPUP_DIALOG, typeof(JoinAllianceSelectPanelMediator));
		RegisterAllianceDialog(dialogs, "applyjoinalliancepanel", "ApplyAlliance", ALLIANCE_POPUP_DIALOG, typeof(ApplyJoinAllianceMediator));

		// Daily sign-in.
		RegisterAllianceDialog(dialogs, "alliancesignindialog", "AllianceSignInDialog", ALLIANCE_POPUP_DIALOG, typeof(AllianceSignInDialogMediator));
		RegisterAllianceDialog(dialogs, "alliancesigninrewarddialog", "AllianceSignInRewardDialog", ALLIANCE_POPUP_DIALOG, typeof(AllianceSignInRewardDialogMediator));

		// The alliance base; its building dialogs also carry the building details mediator.
		RegisterAllianceDialog(dialogs, "AllianceBaseCreateDialog", "AllianceBaseCreate", ALLIANCE_POPUP_DIALOG, typeof(AllianceBaseCreateDialogMediator));
		RegisterAllianceDialog(dialogs, "AllianceBaseInfoPopuDialog", "AllianceBaseInfoPopu", ALLIANCE_POPUP_DIALOG, typeof(AllianceBaseInfoPopuMediator));
		RegisterAllianceDialog(dialogs, "AllianceBaseBuildingDetailDialog", "BuildingDetails", ALLIANCE_MAIN_DIALOG, typeof(AllianceBaseBuildingDetailsMediator));
		RegisterAllianceDialog(dialogs, "alliancebasemoreinfoDialog", "MoreInfoPanel", ALLIANCE_MAIN_DIALOG, typeof(AlliancebaseMoreInfoMediator));
		RegisterAllianceDialog(dialogs, "allianceDonatePanel", "AllianceDonatePanel", ALLIANCE_MAIN_DIALOG, typeof(AllianceDonateMeditor));
		RegisterAllianceDialog(dialogs, "five_donate_dialog", "FiveDonatePanel", ALLIANCE_POPUP_DIALOG, typeof(FiveDonateMediator));
		RegisterAllianceDialog(dialogs, AllianceResearchmediator.NAME, "AllianceResearchPanel", ALLIANCE_MAIN_DIALOG, typeof(AllianceResearchmediator), typeof(AllianceBaseBuildingDetailsMediator));
		RegisterAllianceDialog(dialogs, AllianceShopMediator.NAME, "AllianceShopDialog", ALLIANCE_MAIN_DIALOG, typeof(AllianceShopMediator), typeof(AllianceBaseBuildingDetailsMediator));
		RegisterAllianceDialog(dialogs, AllianceShopInfoMediator.NAME, "AllianceInfoPanel", ALLIANCE_POPUP_DIALOG, typeof(AllianceShopInfoMediator));
		RegisterAllianceDialog(dialogs, AllianceStoreMediator.NAME, "AllianceStoreDialog", ALLIANCE_MAIN_DIALOG, typeof(AllianceStoreMediator));
		RegisterAllianceDialog(dialogs, "allianceGrotto", "GrottoDialog", ALLIANCE_MAIN_DIALOG, typeof(GrottoDialogMediator), typeof(GrottoExchangeMediator), typeof(GrottoHelpMediator), typeof(AllianceBaseBuildingDetailsMediator));
		RegisterAllianceDialog(dialogs, "allianceGrottoReminderPanel", "GrottoExploreReminderPanel", ALLIANCE_POPUP_DIALOG, typeof(GrottoExploreReminderMediator));
		RegisterAllianceDialog(dialogs, "allianceGrottoRewardPanel", "GrottoExploreRewardPanel", ALLIANCE_POPUP_DIALOG, typeof(GrottoExploreRewardMediator));

		// Chat.
		RegisterAllianceDialog(dialogs, DialogsTypes.CHAT, "ChatPanel", ALLIANCE_MAIN_DIALOG);
		RegisterAllianceDialog(dialogs, "chatPlayerDetails", "ChatPlayerDetails", ALLIANCE_POPUP_DIALOG);
		RegisterAllianceDialog(dialogs, ChoosePlayerNameMediator.NAME, "ChoosePlayerName", ALLIANCE_POPUP_DIALOG, typeof(ChoosePlayerNameMediator));
		RegisterAllianceDialog(dialogs, "chatrotators", "ChatRotatorDialog", ALLIANCE_MAIN_DIALOG, typeof(ChatRotatorDialogMediator));
		RegisterAllianceDialog(dialogs, "blockListDialog", "BlockListDialog", ALLIANCE_MAIN_DIALOG, typeof(BlockListMediator));

		// Mail and reports.
		RegisterAllianceDialog(dialogs, MessageDialogMediator.DIALOG_ID, "MessageDialog", ALLIANCE_MAIN_DIALOG, typeof(MessageDialogMediator));
		RegisterAllianceDialog(dialogs, ComposeMessageDialogMediator.NAME, "ComposeMessageDialog", ALLIANCE_POPUP_DIALOG, typeof(ComposeMessageDialogMediator));
		RegisterAllianceDialog(dialogs, "defaultDialog", "DefaultMessageDetails", ALLIANCE_MAIN_DIALOG, typeof(DefaultMessageDetailsMediator));
		RegisterAllianceDialog(dialogs, "battlereportDialog", "ReportDialog", ALLIANCE_MAIN_DIALOG, typeof(ReportDialogMediator));
		RegisterAllianceDialog(dialogs, "battlereportrounddetailsDialog", "ReportRoundDetailsDialog", ALLIANCE_MAIN_DIALOG, typeof(ReportRoundDetailsDialogMediator));
	}

	private static void RegisterAllianceDialog(DialogsProxy dialogs, string id, string content, string type, params System.Type[] mediators)
	{
		if (mediators.Length == 0)
		{
			dialogs.RegisterDialog(ALLIANCE_CONTENT_ROOT + content, id, type);
		}
		else
		{
			dialogs.RegisterDialog(new List<System.Type>(mediators), ALLIANCE_CONTENT_ROOT + content, id, type);
		}
	}
}
