using System.Collections.Generic;
using PrivetorUtilities;

/// <summary>
/// The dialogs of the player's part: generals and gacha, quests and the PvE campaign, the player's
/// profile (with the realm list), level-up and the PvP notice. Each id gets the mediators that
/// claim it and the content prefab the mediators read (Prefabs/Dialogs/DialogContents/ plus the
/// content class). "quests" leaves out CampaignMapMediator, which InitializeViewCommand registers
/// for good; "generalDlg" also carries BuildingDetailsMediator, which fills its details tab.
/// </summary>
public partial class InitializeDialogsCommand
{
	private const string PLAYER_CONTENT_ROOT = "Prefabs/Dialogs/DialogContents/";
	private const string PLAYER_MAIN_DIALOG = DialogsTypes.MAIN_DEFAULT;
	private const string PLAYER_POPUP_DIALOG = "popup";

	partial void RegisterPlayerDialogs(DialogsProxy dialogs)
	{
		RegisterPlayerDialog(dialogs, "generalDlg", "GeneralDialog", PLAYER_MAIN_DIALOG, typeof(GeneralDialogMediator), typeof(BuildingDetailsMediator));
		RegisterPlayerDialog(dialogs, DialogConstants.GENERAL_DETAIL, "GeneralDetail", PLAYER_POPUP_DIALOG, typeof(GeneralDetailMediator));
		RegisterPlayerDialog(dialogs, "GENERAL_FILTER_DIALOG", "GeneralFilterDialog", PLAYER_POPUP_DIALOG, typeof(GeneralFilterMediator));
		RegisterPlayerDialog(dialogs, EnumDialogType.GENERAL_ASSISTANT, "AssistantGeneralPanel", PLAYER_POPUP_DIALOG, typeof(AssistantGeneralPanelMediator));
		RegisterPlayerDialog(dialogs, "generalRenameDialog", "GeneralRenameDialog", PLAYER_POPUP_DIALOG, typeof(GeneralRenameDialogMediator));
		RegisterPlayerDialog(dialogs, "generalSaveDialog", "GeneralSaveDialog", PLAYER_POPUP_DIALOG, typeof(GeneralSaveDialogMediator));
		RegisterPlayerDialog(dialogs, "quests", "QuestsDialog", PLAYER_MAIN_DIALOG, typeof(QuestsDialogMediator), typeof(QuestsPanelMediator));
		RegisterPlayerDialog(dialogs, "campaign", "CampaignDialog", PLAYER_POPUP_DIALOG, typeof(CampaignDialogMediator));
		RegisterPlayerDialog(dialogs, "campaignboss", "CampaignDialog", PLAYER_POPUP_DIALOG, typeof(CampaignDialogMediator));
		RegisterPlayerDialog(dialogs, "playerInfo", "PlayerInfoDialog", PLAYER_MAIN_DIALOG, typeof(PlayerInfoDialogMediator), typeof(RealmSelectionMediator), typeof(ChallengeMediator));
		RegisterPlayerDialog(dialogs, "levelup", "LevelUp", PLAYER_POPUP_DIALOG, typeof(LevelUPMediator));
		RegisterPlayerDialog(dialogs, "PVPInfoPanel", "PvPInfoPanel", PLAYER_POPUP_DIALOG, typeof(PvPInfoDialogMediator));
	}

	private static void RegisterPlayerDialog(DialogsProxy dialogs, string id, string content, string type, params System.Type[] mediators)
	{
		dialogs.RegisterDialog(new List<System.Type>(mediators), PLAYER_CONTENT_ROOT + content, id, type);
	}
}
