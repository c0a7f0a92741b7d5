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
	partial void RegisterAllianceDialogs(DialogsProxy dialogs)
	{
		// The alliance dialog and what it opens.
		RegisterContent(dialogs, DialogsTypes.ALLIANCE, "AllianceDialog", MAIN_DIALOG, typeof(AllianceMediator));
		RegisterContent(dialogs, "allianceRequestMemberInfo", "AllianceRequestMemberInfo", POPUP_DIALOG, typeof(AllianceRequestMemberInfoMediator));
		RegisterContent(dialogs, "allianceMessageOfDay", "AllianceMessageOfDay", POPUP_DIALOG, typeof(AllianceMessageOfDayMediator));
		RegisterContent(dialogs, "setDiplymaticdialog", "SetDiplomaticPanel", POPUP_DIALOG, typeof(SetAllianceDiplymaticMediator));
		RegisterContent(dialogs, "allianceDetailsInfo", "AllianceDetailsInfo", MAIN_DIALOG, typeof(AllianceDetailsInfoMediator));
		RegisterContent(dialogs, AllianceCustomFlagMediator.DIALOG_ID, "AllianceCustomFlagDialog", POPUP_DIALOG, typeof(AllianceCustomFlagMediator));
		RegisterContent(dialogs, AllianceInfoEditorMediator.DIALOG_ID, "AllianceInfoEditorDialog", POPUP_DIALOG, typeof(AllianceInfoEditorMediator));
		RegisterContent(dialogs, AllianceAssignLeaderMediator.DIALOG_ID, "AllianceAssignLeaderList", POPUP_DIALOG, typeof(AllianceAssignLeaderMediator));

		// Without an alliance: create, browse, search, join.
		RegisterContent(dialogs, "noAlliancePanel", "NoAlliancePanel", POPUP_DIALOG, typeof(NoAllianceMediator));
		RegisterContent(dialogs, "noAllianceNocommendPanel", "NoAllianceNoRecommendPanel", POPUP_DIALOG, typeof(NoAllianceMediator));
		RegisterContent(dialogs, "createAlliancePanel", "CreateAlliancePanel", MAIN_DIALOG, typeof(CreateAllianceMediator));
		RegisterContent(dialogs, "browseAlliancePanel", "BrowseAlliance", MAIN_DIALOG, typeof(BrowseAlliancePanelMediator));
		RegisterContent(dialogs, "searchAllianceResultPanel", "SearchResultAlliancePanel", MAIN_DIALOG);
		RegisterContent(dialogs, DialogNames.JOIN_ALLIANCE_SELECT_PANEL, "SearchAlliancePanel", POPUP_DIALOG, typeof(JoinAllianceSelectPanelMediator));
		RegisterContent(dialogs, "applyjoinalliancepanel", "ApplyAlliance", POPUP_DIALOG, typeof(ApplyJoinAllianceMediator));

		// Daily sign-in.
		RegisterContent(dialogs, "alliancesignindialog", "AllianceSignInDialog", POPUP_DIALOG, typeof(AllianceSignInDialogMediator));
		RegisterContent(dialogs, "alliancesigninrewarddialog", "AllianceSignInRewardDialog", POPUP_DIALOG, typeof(AllianceSignInRewardDialogMediator));

		// The alliance base; its building dialogs also carry the building details mediator.
		RegisterContent(dialogs, "AllianceBaseCreateDialog", "AllianceBaseCreate", POPUP_DIALOG, typeof(AllianceBaseCreateDialogMediator));
		RegisterContent(dialogs, "AllianceBaseInfoPopuDialog", "AllianceBaseInfoPopu", POPUP_DIALOG, typeof(AllianceBaseInfoPopuMediator));
		RegisterContent(dialogs, "AllianceBaseBuildingDetailDialog", "BuildingDetails", MAIN_DIALOG, typeof(AllianceBaseBuildingDetailsMediator));
		RegisterContent(dialogs, "alliancebasemoreinfoDialog", "MoreInfoPanel", MAIN_DIALOG, typeof(AlliancebaseMoreInfoMediator));
		RegisterContent(dialogs, "allianceDonatePanel", "AllianceDonatePanel", MAIN_DIALOG, typeof(AllianceDonateMeditor));
		RegisterContent(dialogs, "five_donate_dialog", "FiveDonatePanel", POPUP_DIALOG, typeof(FiveDonateMediator));
		RegisterContent(dialogs, AllianceResearchmediator.NAME, "AllianceResearchPanel", MAIN_DIALOG, typeof(AllianceResearchmediator), typeof(AllianceBaseBuildingDetailsMediator));
		RegisterContent(dialogs, AllianceShopMediator.NAME, "AllianceShopDialog", MAIN_DIALOG, typeof(AllianceShopMediator), typeof(AllianceBaseBuildingDetailsMediator));
		RegisterContent(dialogs, AllianceShopInfoMediator.NAME, "AllianceInfoPanel", POPUP_DIALOG, typeof(AllianceShopInfoMediator));
		RegisterContent(dialogs, AllianceStoreMediator.NAME, "AllianceStoreDialog", MAIN_DIALOG, typeof(AllianceStoreMediator));
		RegisterContent(dialogs, "allianceGrotto", "GrottoDialog", MAIN_DIALOG, typeof(GrottoDialogMediator), typeof(GrottoExchangeMediator), typeof(GrottoHelpMediator), typeof(AllianceBaseBuildingDetailsMediator));
		RegisterContent(dialogs, "allianceGrottoReminderPanel", "GrottoExploreReminderPanel", POPUP_DIALOG, typeof(GrottoExploreReminderMediator));
		RegisterContent(dialogs, "allianceGrottoRewardPanel", "GrottoExploreRewardPanel", POPUP_DIALOG, typeof(GrottoExploreRewardMediator));

		// Chat.
		RegisterContent(dialogs, DialogsTypes.CHAT, "ChatPanel", MAIN_DIALOG);
		RegisterContent(dialogs, "chatPlayerDetails", "ChatPlayerDetails", POPUP_DIALOG);
		RegisterContent(dialogs, ChoosePlayerNameMediator.NAME, "ChoosePlayerName", POPUP_DIALOG, typeof(ChoosePlayerNameMediator));
		RegisterContent(dialogs, "chatrotators", "ChatRotatorDialog", MAIN_DIALOG, typeof(ChatRotatorDialogMediator));
		RegisterContent(dialogs, "blockListDialog", "BlockListDialog", MAIN_DIALOG, typeof(BlockListMediator));

		// Mail and reports.
		RegisterContent(dialogs, MessageDialogMediator.DIALOG_ID, "MessageDialog", MAIN_DIALOG, typeof(MessageDialogMediator));
		RegisterContent(dialogs, ComposeMessageDialogMediator.NAME, "ComposeMessageDialog", POPUP_DIALOG, typeof(ComposeMessageDialogMediator));
		RegisterContent(dialogs, "defaultDialog", "DefaultMessageDetails", MAIN_DIALOG, typeof(DefaultMessageDetailsMediator));
		RegisterContent(dialogs, "battlereportDialog", "ReportDialog", MAIN_DIALOG, typeof(ReportDialogMediator));
		RegisterContent(dialogs, "battlereportrounddetailsDialog", "ReportRoundDetailsDialog", MAIN_DIALOG, typeof(ReportRoundDetailsDialogMediator));
	}
}
