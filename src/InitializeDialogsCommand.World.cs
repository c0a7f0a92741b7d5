using PrivetorUtilities;

/// <summary>
/// The dialogs of the world part: the world map's tile popup, bookmarks, marches and sending
/// resources, the fortress and muster point, the field and world bosses, and the AvA event (its map
/// tile, marches, troops, alliance, overview, leaderboards, rewards, shop, mail, chat and reports).
/// Each id gets the mediators that claim it and the content prefab the mediators read
/// (Prefabs/Dialogs/DialogContents/ plus the content class). Ids whose mediator stays registered
/// for good (InitializeViewCommand: the march, AvA march and send-resources mediators and the AvA
/// chat; the world boss scene: the world boss march) get no mediator here, as closing a dialog
/// removes the mediators it lists.
/// </summary>
public partial class InitializeDialogsCommand
{
	partial void RegisterWorldDialogs(DialogsProxy dialogs)
	{
		// World map, bookmarks, marches.
		RegisterContent(dialogs, "mapPopDialog", "MapPop", POPUP_DIALOG, typeof(MapPopDialogMediator));
		RegisterContent(dialogs, "bookmark", "BookmarkContent", MAIN_DIALOG, typeof(BookmarksMediator));
		RegisterContent(dialogs, "marchDialog", "MarchSwapPanel", MAIN_DIALOG);
		RegisterContent(dialogs, "sendResourcesDialog", "SendResourcesContent", MAIN_DIALOG);
		RegisterContent(dialogs, "fortressDlg", "FortressDialog", MAIN_DIALOG, typeof(FortressDialogMediator), typeof(BuildingDetailsMediator));
		RegisterContent(dialogs, "musterPointDialog", "MusterPointDialog", MAIN_DIALOG, typeof(MusterPointMediator), typeof(BuildingDetailsMediator));

		// Field boss and world boss.
		RegisterContent(dialogs, EnumDialogType.fieldBossPanel, "FieldBossPanel", POPUP_DIALOG, typeof(FieldBossMediator));
		RegisterContent(dialogs, "WorldBossInfoDialog", "WorldBossInfoPanel", POPUP_DIALOG, typeof(WorldBossInfoMediator));
		RegisterContent(dialogs, "worldbossMarchDialog", "WorldBossMarchSwapPanel", MAIN_DIALOG);
		RegisterContent(dialogs, "WorldBossReportPopu", "WorldBossBattleReportPanel", POPUP_DIALOG, typeof(WorldBossBattleReportMediator));
		RegisterContent(dialogs, "WordBossResultDialog", "WorldBossResultPanel", POPUP_DIALOG, typeof(WorldBossResultMediator));
		RegisterContent(dialogs, "WorldBossRewardDialog", "WorldBossRewardPanel", POPUP_DIALOG, typeof(WorldBossRewardMediator));

		// AvA.
		RegisterContent(dialogs, "AvA_Tile", "AvAMapPop", POPUP_DIALOG, typeof(AvAMapPopDialogMediator));
		RegisterContent(dialogs, "avaMarchDialog", "AvAMarchSwapPanel", MAIN_DIALOG);
		RegisterContent(dialogs, "AvA_troops", "AvATroopDialog", MAIN_DIALOG, typeof(AvATroopDialogMediator));
		RegisterContent(dialogs, "AvA_troop_assignment", "AvATroopReinforce", POPUP_DIALOG, typeof(AvATroopReinforceMediator));
		RegisterContent(dialogs, "AvA_ViewTroops", "AvAViewTroopsDialog", POPUP_DIALOG, typeof(AvAViewTroopsDialogMediator));
		RegisterContent(dialogs, "AvA_BattleResult", "AvABattleResultDialog", POPUP_DIALOG, typeof(AvABattleResultDialogMediator));
		RegisterContent(dialogs, DialogsTypes.AVA_ALLIANCE, "AvAAllianceDialog", MAIN_DIALOG, typeof(AvAAllianceMediator));
		RegisterContent(dialogs, "AvA_Overview", "AvAOverviewDialog", MAIN_DIALOG, typeof(AvAOverviewDialogMediator));
		RegisterContent(dialogs, "AvA_Leaderboard", "AvALeaderboardDialog", MAIN_DIALOG, typeof(AvALeaderboardDialogMediator));
		RegisterContent(dialogs, "AvA_LeaderboardTop", "AvALeaderTop", MAIN_DIALOG, typeof(AvALeaderTopmediator));
		RegisterContent(dialogs, "AvA_season_rewards", "AvASeasonRewardPanel", POPUP_DIALOG, typeof(AvASeasonRewardMediator));
		RegisterContent(dialogs, "AvA_battle_rewards", "AvABattleRewardDialog", POPUP_DIALOG, typeof(AvABattleRewardMediator));
		RegisterContent(dialogs, "AvA_shop", "AvAShopDialog", MAIN_DIALOG, typeof(AvAShopDialogMediator));
		RegisterContent(dialogs, AvAMailDialogMediator.DIALOG_ID, "AvAMailBoxDialog", MAIN_DIALOG, typeof(AvAMailDialogMediator));
		RegisterContent(dialogs, DialogsTypes.AVA_CHAT, "AvAChatPanel", MAIN_DIALOG);
		RegisterContent(dialogs, "AVA_BattlereportDialog", "AvAReportDialog", MAIN_DIALOG, typeof(AvAReportDialogMediator));
	}
}
