/// <summary>
/// The dialogs of the dragons' part: the dragon keep (with its egg and level-up dialogs and the
/// feed shop), the training caves, the dragon arena and its battles, and the Basilica's souls.
/// Each id gets the mediators that claim it and the content prefab they read
/// (Prefabs/Dialogs/DialogContents/ plus the content class). The frames are the dialog types the
/// code names: "mainDefault" and "dragon" (CitySceneMediator), "mainNoBackground" for the arena
/// (which has its own background), and the popup and transparent frames of the pop-ups and the
/// battle replay.
/// </summary>
public partial class InitializeDialogsCommand
{
	private const string DRAGON_DRAGON_TYPE = "dragon";
	private const string DRAGON_TRANSPARENT_TYPE = "transparent";
	// The arena draws its own background; a main dialog of another type (the formation) opens
	// over it rather than replacing it.
	private const string DRAGON_ARENA_TYPE = "mainNoBackground";

	partial void RegisterDragonDialogs(DialogsProxy dialogs)
	{
		// Dragon keep.
		RegisterContent(dialogs, "dragon_keep_dialogx", "DragonKeepDialogX", MAIN_DIALOG, typeof(DragonKeepDialogXMediator));
		RegisterContent(dialogs, "dragon_keep_levelup", "DragonKeepLevelUp", POPUP_DIALOG, typeof(DragonKeepLevelUpMediator));
		RegisterContent(dialogs, "dragonKeepDialogtemp", "BuildingDetails", MAIN_DIALOG, typeof(DragonDetailsMediator));
		RegisterContent(dialogs, "feedShopDialog", "FeedShopDialog", POPUP_DIALOG, typeof(FeedShopDialogMediator));
		// The armour of a slot (its content is its own mediator) and the growth forms to choose.
		RegisterContent(dialogs, "dragonArmorPack", "ArmorPack", MAIN_DIALOG);
		RegisterContent(dialogs, "dragonTransform", "ChooseTransformat", POPUP_DIALOG);
		RegisterContent(dialogs, "dragon_battle_skill_pop", "DragonBattleSkillItemPop", POPUP_DIALOG, typeof(DragonBattleSkillItemPopMediator));
		RegisterContent(dialogs, "dragon_pvp_skill_pop", "DragonPVPSkillItemPop", POPUP_DIALOG, typeof(DragonPVPSkillItemPopMediator));
		// Eggs.
		RegisterContent(dialogs, "dragon_keep_dialog", "DragonEggKeep", MAIN_DIALOG, typeof(DragonEggKeepMediator));
		RegisterContent(dialogs, "dragon_egg_dialog", "DragonEgg", MAIN_DIALOG, typeof(DragonEggMediator));
		// Training caves.
		RegisterContent(dialogs, DialogsProxy.DRAGON_QUEST_DIALOG, "DragonQuestDialog", DRAGON_DRAGON_TYPE, typeof(DragonQuestDialogMediator));
		RegisterContent(dialogs, "dragon_quest_show_reward_dialog", "DragonQuestRewardDialog", POPUP_DIALOG, typeof(DragonQuestRewardDialogMediator));
		RegisterContent(dialogs, "dragon_quest_show_reward_extra_dialog", "DragonQuestRewardDialog", POPUP_DIALOG, typeof(DragonQuestExtraRewardDialogMediator));
		// Arena.
		RegisterContent(dialogs, "DRAGON_ARENA_DIALOG", "DragonArenaDialog", DRAGON_ARENA_TYPE, typeof(DragonArenaDialogMediator));
		RegisterContent(dialogs, DialogsProxy.DRAGON_ARENA_REQUIREMENT_DIALOG, "DragonArenaRequirementDialog", POPUP_DIALOG, typeof(DragonArenaRequirementMediator));
		RegisterContent(dialogs, DialogIDConstants.DRAGON_BATTLEFOMATION_DIALOG, "DragonBattleFormationPage", MAIN_DIALOG, typeof(DragonBattleFormationMediator));
		RegisterContent(dialogs, "DRAGON_ARENA_PVP_DIALOG", "DragonArenaPvpDialog", DRAGON_TRANSPARENT_TYPE, typeof(DragonArenaPvpDialogMediator));
		RegisterContent(dialogs, DialogsProxy.DRAGON_BATTLERESPONSE_DIALOG, "DragonBattleResponseDialog", POPUP_DIALOG, typeof(DragonBattleResponseMediator));
		RegisterContent(dialogs, DialogsProxy.DRAGON_BATTLEREWARD_DIALOG, "DragonBattleRewardDialog", POPUP_DIALOG, typeof(DragonBattleRewardMediator));
		// Souls: the Basilica's dialog holds the building's details beside the soul tabs.
		RegisterContent(dialogs, "soul_dialog", "SoulDialog", MAIN_DIALOG, typeof(BuildingDetailsMediator), typeof(SoulEquipMediator), typeof(SoulWareMediator));
		RegisterContent(dialogs, "soul_item_popu", "SoulItemPopu", POPUP_DIALOG, typeof(SoulItemPopuMediator));
		RegisterContent(dialogs, "soul_upgrade_popu", "SoulUpgradePopu", POPUP_DIALOG, typeof(SoulUpgradePopuMediator));
		RegisterContent(dialogs, "soul_equip_ex_popu", "SoulEquipExPopu", POPUP_DIALOG, typeof(SoulEquipExPopuMediator));
		RegisterContent(dialogs, "soul_buff_popu", "SoulBuffPopuPanel", POPUP_DIALOG, typeof(SoulBuffPopuMediator));
		RegisterContent(dialogs, "soul_buff_help_popu", "SoulHelpPopu", POPUP_DIALOG, typeof(SoulHelpPopuMediator));
	}
}
