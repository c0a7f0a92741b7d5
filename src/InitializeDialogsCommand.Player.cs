/// <summary>
/// The dialogs of the player's part: generals and gacha, quests and the PvE campaign, the player's
/// profile (with the realm list), level-up and the PvP notice. Each id gets the mediators that
/// claim it and the content prefab the mediators read (Prefabs/Dialogs/DialogContents/ plus the
/// content class). "quests" leaves out CampaignMapMediator, which InitializeViewCommand registers
/// for good; "generalDlg" also carries BuildingDetailsMediator, which fills its details tab.
/// </summary>
public partial class InitializeDialogsCommand
{
	partial void RegisterPlayerDialogs(DialogsProxy dialogs)
	{
		RegisterContent(dialogs, "generalDlg", "GeneralDialog", MAIN_DIALOG, typeof(GeneralDialogMediator), typeof(BuildingDetailsMediator));
		RegisterContent(dialogs, DialogConstants.GENERAL_DETAIL, "GeneralDetail", POPUP_DIALOG, typeof(GeneralDetailMediator));
		RegisterContent(dialogs, "GENERAL_FILTER_DIALOG", "GeneralFilterDialog", POPUP_DIALOG, typeof(GeneralFilterMediator));
		RegisterContent(dialogs, EnumDialogType.GENERAL_ASSISTANT, "AssistantGeneralPanel", POPUP_DIALOG, typeof(AssistantGeneralPanelMediator));
		RegisterContent(dialogs, "generalRenameDialog", "GeneralRenameDialog", POPUP_DIALOG, typeof(GeneralRenameDialogMediator));
		RegisterContent(dialogs, "generalSaveDialog", "GeneralSaveDialog", POPUP_DIALOG, typeof(GeneralSaveDialogMediator));
		RegisterContent(dialogs, "quests", "QuestsDialog", MAIN_DIALOG, typeof(QuestsDialogMediator), typeof(QuestsPanelMediator));
		RegisterContent(dialogs, "campaign", "CampaignDialog", POPUP_DIALOG, typeof(CampaignDialogMediator));
		RegisterContent(dialogs, "campaignboss", "CampaignDialog", POPUP_DIALOG, typeof(CampaignDialogMediator));
		RegisterContent(dialogs, "playerInfo", "PlayerInfoDialog", MAIN_DIALOG, typeof(PlayerInfoDialogMediator), typeof(RealmSelectionMediator), typeof(ChallengeMediator));
		RegisterContent(dialogs, "levelup", "LevelUp", POPUP_DIALOG, typeof(LevelUPMediator));
		RegisterContent(dialogs, "PVPInfoPanel", "PvPInfoPanel", POPUP_DIALOG, typeof(PvPInfoDialogMediator));
	}
}
