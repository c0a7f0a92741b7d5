using System.Collections.Generic;

/// <summary>
/// The dialogs of the dragons' part: the dragon keep (with its egg and level-up dialogs and the
/// feed shop), the training caves, the dragon arena and its battles, and the Basilica's souls.
/// Each id gets the mediators that claim it and the content prefab they read
/// (Prefabs/Dialogs/DialogContents/ plus the content class). The frames are the dialog types the
/// code names: "mainDefault" and "dragon" (CitySceneMediator), and the popup and transparent
/// frames of the pop-ups and the battle replay.
/// </summary>
public partial class InitializeDialogsCommand
{
	private const string DRAGON_CONTENT_ROOT = "Prefabs/Dialogs/DialogContents/";
	private const string DRAGON_MAIN_TYPE = PrivetorUtilities.DialogsTypes.MAIN_DEFAULT;
	private const string DRAGON_DRAGON_TYPE = "dragon";
	private const string DRAGON_POPUP_TYPE = "popup";
	private const string DRAGON_TRANSPARENT_TYPE = "transparent";

	partial void RegisterDragonDialogs(DialogsProxy dialogs)
	{
		// Dragon keep.
		RegisterDragonDialog(dialogs, "dragon_keep_dialogx", "DragonKeepDialogX", DRAGON_MAIN_TYPE, typeof(DragonKeepDialogXMediator));
		RegisterDragonDialog(dialogs, "dragon_keep_levelup", "DragonKeepLevelUp", DRAGON_POPUP_TYPE, typeof(DragonKeepLevelUpMediator));
		RegisterDragonDialog(dialogs, "dragonKeepDialogtemp", "BuildingDetails", DRAGON_MAIN_TYPE, typeof(DragonDetailsMediator));
		RegisterDragonDialog(dialogs, "feedShopDialog", "FeedShopDialog", DRAGON_POPUP_TYPE, typeof(FeedShopDialogMediator));
		RegisterDragonDialog(dialogs, "dragon_battle_skill_pop", "DragonBattleSkillItemPop", DRAGON_POPUP_TYPE, typeof(DragonBattleSkillItemPopMediator));
		RegisterDragonDialog(dialogs, "dragon_pvp_skill_pop", "DragonPVPSkillItemPop", DRAGON_POPUP_TYPE, typeof(DragonPVPSkillItemPopMediator));
		// Eggs.
		RegisterDragonDialog(dialogs, "dragon_keep_dialog", "DragonEggKeep", DRAGON_MAIN_TYPE, typeof(DragonEggKeepMediator));
		RegisterDragonDialog(dialogs, "dragon_egg_dialog", "DragonEgg", DRAGON_MAIN_TYPE, typeof(DragonEggMediator));
		// Training caves.
		RegisterDragonDialog(dialogs, DialogsProxy.DRAGON_QUEST_DIALOG, "DragonQuestDialog", DRAGON_DRAGON_TYPE, typeof(DragonQuestDialogMediator));
		RegisterDragonDialog(dialogs, "dragon_quest_show_reward_dialog", "DragonQuestRewardDialog", DRAGON_POPUP_TYPE, typeof(DragonQuestRewardDialogMediator));
		RegisterDragonDialog(dialogs, "dragon_quest_show_reward_extra_dialog", "DragonQuestRewardDialog", DRAGON_POPUP_TYPE, typeof(DragonQuestExtraRewardDialogMediator));
		// Arena.
		RegisterDragonDialog(dialogs, "DRAGON_ARENA_DIALOG", "DragonArenaDialog", DRAGON_MAIN_TYPE, typeof(DragonArenaDialogMediator));
		RegisterDragonDialog(dialogs, DialogsProxy.DRAGON_ARENA_REQUIREMENT_DIALOG, "DragonArenaRequirementDialog", DRAGON_POPUP_TYPE, typeof(DragonArenaRequirementMediator));
		RegisterDragonDialog(dialogs, DialogIDConstants.DRAGON_BATTLEFOMATION_DIALOG, "DragonBattleFormationPage", DRAGON_MAIN_TYPE, typeof(DragonBattleFormationMediator));
		RegisterDragonDialog(dialogs, "DRAGON_ARENA_PVP_DIALOG", "DragonArenaPvpDialog", DRAGON_TRANSPARENT_TYPE, typeof(DragonArenaPvpDialogMediator));
		RegisterDragonDialog(dialogs, DialogsProxy.DRAGON_BATTLERESPONSE_DIALOG, "DragonBattleResponseDialog", DRAGON_POPUP_TYPE, typeof(DragonBattleResponseMediator));
		RegisterDragonDialog(dialogs, DialogsProxy.DRAGON_BATTLEREWARD_DIALOG, "DragonBattleRewardDialog", DRAGON_POPUP_TYPE, typeof(DragonBattleRewardMediator));
		// Souls: the Basilica's dialog holds the building's details beside the soul tabs.
		RegisterDragonDialog(dialogs, "soul_dialog", "SoulDialog", DRAGON_MAIN_TYPE, typeof(BuildingDetailsMediator), typeof(SoulEquipMediator), typeof(SoulWareMediator));
		RegisterDragonDialog(dialogs, "soul_item_popu", "SoulItemPopu", DRAGON_POPUP_TYPE, typeof(SoulItemPopuMediator));
		RegisterDragonDialog(dialogs, "soul_upgrade_popu", "SoulUpgradePopu", DRAGON_POPUP_TYPE, typeof(SoulUpgradePopuMediator));
		RegisterDragonDialog(dialogs, "soul_equip_ex_popu", "SoulEquipExPopu", DRAGON_POPUP_TYPE, typeof(SoulEquipExPopuMediator));
		RegisterDragonDialog(dialogs, "soul_buff_popu", "SoulBuffPopuPanel", DRAGON_POPUP_TYPE, typeof(SoulBuffPopuMediator));
		RegisterDragonDialog(dialogs, "soul_buff_help_popu", "SoulHelpPopu", DRAGON_POPUP_TYPE, typeof(SoulHelpPopuMediator));
	}

	private static void RegisterDragonDialog(DialogsProxy dialogs, string id, string content, string type, params System.Type[] mediators)
	{
		dialogs.RegisterDialog(new List<System.Type>(mediators), DRAGON_CONTENT_ROOT + content, id, type);
	}
}
