using System.Collections.Generic;
using PrivetorUtilities;

/// <summary>
/// The dialogs of the world part: the world map's tile popup, bookmarks, marches and sending
/// resources, the fortress and muster point, the field and world bosses, and the AvA event (its map
/// tile, marches, troops, alliance, overview, leaderboards, rewards, shop, mail, chat and reports).
/// Each id gets the mediators that claim it and the content prefab the mediators read
/// (Prefabs/Dialogs/DialogContents/ plus the content class). Ids whose mediator stays registered
/// for good (InitializeViewCommand: the march, AvA march and send-resources mediators and the AvA
/// chat; the world boss scene: the world boss march) get no mediator here, as closing a dialog
/// removes the mediators it lists. "AvAMailDialog" has none: its views read AvAMailProxy
/// themselves.
/// </summary>
public partial class InitializeDialogsCommand
{
	private const string WORLD_CONTENT_ROOT = "Prefabs/Dialogs/DialogContents/";
	private const string WORLD_MAIN_DIALOG = DialogsTypes.MAIN_DEFAULT;
	private const string WORLD_POPUP_DIALOG = "popup";

	partial void RegisterWorldDialogs(DialogsProxy dialogs)
	{
		// World map, bookmarks, marches.
		RegisterWorldDialog(dialogs, "mapPopDialog", "MapPop", WORLD_POPUP_DIALOG, typeof(MapPopDialogMediator));
		RegisterWorldDialog(dialogs, "bookmark", "BookmarkContent", WORLD_MAIN_DIALOG, typeof(BookmarksMediator));
		RegisterWorldDialog(dialogs, "marchDialog", "MarchSwapPanel", WORLD_MAIN_DIALOG);
		RegisterWorldDialog(dialogs, "sendResourcesDialog", "SendResourcesContent", WORLD_MAIN_DIALOG);
		RegisterWorldDialog(dialogs, "fortressDlg", "FortressDialog", WORLD_MAIN_DIALOG, typeof(FortressDialogMediator));
		RegisterWorldDialog(dialogs, "musterPointDialog", "MusterPointDialog", WORLD_MAIN_DIALOG, typeof(MusterPointMediator));

		// Field boss and world boss.
		RegisterWorldDialog(dialogs, EnumDialogType.fieldBossPanel, "FieldBossPanel", WORLD_MAIN_DIALOG, typeof(FieldBossMediator));
		RegisterWorldDialog(dialogs, "WorldBossInfoDialog", "WorldBossInfoPanel", WORLD_POPUP_DIALOG, typeof(WorldBossInfoMediator));
		RegisterWorldDialog(dialogs, "worldbossMarchDialog", "WorldBossMarchSwapPanel", WORLD_MAIN_DIALOG);
		RegisterWorldDialog(dialogs, "WorldBossReportPopu", "WorldBossBattleReportPanel", WORLD_POPUP_DIALOG, typeof(WorldBossBattleReportMediator));
		RegisterWorldDialog(dialogs, "WordBossResultDialog", "WorldBossResultPanel", WORLD_POPUP_DIALOG, typeof(WorldBossResultMediator));
		RegisterWorldDialog(dialogs, "WorldBossRewardDialog", "WorldBossRewardPanel", WORLD_POPUP_DIALOG, typeof(WorldBossRewardMediator));

		// AvA.
		RegisterWorldDialog(dialogs, "AvA_Tile", "AvAMapPop", WORLD_POPUP_DIALOG, typeof(AvAMapPopDialogMediator));
		RegisterWorldDialog(dialogs, "avaMarchDialog", "AvAMarchSwapPanel", WORLD_MAIN_DIALOG);
		RegisterWorldDialog(dialogs, "AvA_troops", "AvATroopDialog", WORLD_MAIN_DIALOG, typeof(AvATroopDialogMediator));
		RegisterWorldDialog(dialogs, "AvA_troop_assignment", "AvATroopReinforce", WORLD_POPUP_DIALOG, typeof(AvATroopReinforceMediator));
		RegisterWorldDialog(dialogs, "AvA_ViewTroops", "AvAViewTroopsDialog", WORLD_POPUP_DIALOG, typeof(AvAViewTroopsDialogMediator));
		RegisterWorldDialog(dialogs, "AvA_BattleResult", "AvABattleResultDialog", WORLD_POPUP_DIALOG, typeof(AvABattleResultDialogMediator));
		RegisterWorldDialog(dialogs, DialogsTypes.AVA_ALLIANCE, "AvAAllianceDialog", WORLD_MAIN_DIALOG, typeof(AvAAllianceMediator));
		RegisterWorldDialog(dialogs, "AvA_Overview", "AvAOverviewDialog", WORLD_MAIN_DIALOG, typeof(AvAOverviewDialogMediator));
		RegisterWorldDialog(dialogs, "AvA_Leaderboard", "AvALeaderboardDialog", WORLD_MAIN_DIALOG, typeof(AvALeaderboardDialogMediator));
		RegisterWorldDialog(dialogs, "AvA_LeaderboardTop", "AvALeaderTop", WORLD_MAIN_DIALOG, typeof(AvALeaderTopmediator));
		RegisterWorldDialog(dialogs, "AvA_season_rewards", "AvASeasonRewardPanel", WORLD_POPUP_DIALOG, typeof(AvASeasonRewardMediator));
		RegisterWorldDialog(dialogs, "AvA_battle_rewards", "AvABattleRewardDialog", WORLD_POPUP_DIALOG, typeof(AvABattleRewardMediator));
		RegisterWorldDialog(dialogs, "AvA_shop", "AvAShopDialog", WORLD_MAIN_DIALOG, typeof(AvAShopDialogMediator));
		RegisterWorldDialog(dialogs, "AvAMailDialog", "AvAMailBoxDialog", WORLD_MAIN_DIALOG);
		RegisterWorldDialog(dialogs, DialogsTypes.AVA_CHAT, "AvAChatPanel", WORLD_MAIN_DIALOG);
		RegisterWorldDialog(dialogs, "AVA_BattlereportDialog", "AvAReportDialog", WORLD_MAIN_DIALOG, typeof(AvAReportDialogMediator));
	}

	private static void RegisterWorldDialog(DialogsProxy dialogs, string id, string content, string type, params System.Type[] mediators)
	{
		dialogs.RegisterDialog(new List<System.Type>(mediators), WORLD_CONTENT_ROOT + content, id, type);
	}
}
