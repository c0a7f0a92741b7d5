/// <summary>
/// The dialogs of the city's part: building details and the list of buildings to build, city
/// status and resources, troops (training, dismissal, type info, upgrade and evolution), research,
/// hospital, sanctuary and wall. Each id gets the mediators that claim it and the content prefab
/// the mediators read (Prefabs/Dialogs/DialogContents/ plus the content class). The dialogs of a
/// building carry BuildingDetailsMediator too, which fills their details tab; the wall's defence
/// and formation mediators are registered by WallDialogMediator itself.
/// </summary>
public partial class InitializeDialogsCommand
{
	partial void RegisterCityDialogs(DialogsProxy dialogs)
	{
		RegisterContent(dialogs, BuildingDetailsMediator.NAME, "BuildingDetails", MAIN_DIALOG, typeof(BuildingDetailsMediator));
		RegisterContent(dialogs, BuildingsListMediator.NAME, "BuildingsList", MAIN_DIALOG, typeof(BuildingsListMediator));
		RegisterContent(dialogs, "moreinformationDialog", "MoreInfoPanel", MAIN_DIALOG, typeof(MoreInfoMediator));
		RegisterContent(dialogs, "cityStatusDialog", "CityStatusDialog", MAIN_DIALOG, typeof(CityStatusDialogMediator));
		RegisterContent(dialogs, "resourceDetails", "ResourceDetail", MAIN_DIALOG, typeof(ResourceDetailMediator));
		RegisterContent(dialogs, TroopDialog.NAME, "TroopDialog", MAIN_DIALOG, typeof(TroopDialogMediator), typeof(BuildingDetailsMediator));
		RegisterContent(dialogs, "dismissTroopsDialog", "DismissTroopsDialog", POPUP_DIALOG, typeof(DismissTroopsMediator));
		RegisterContent(dialogs, "troop_type_info_dialog", "TroopTypeInfoDialog", POPUP_DIALOG, typeof(TroopTypeInfoDialogMediator));
		RegisterContent(dialogs, "troop_upgrade_dialog", "TroopUpgradeDialog", MAIN_DIALOG, typeof(TroopUpgradeDialogMediator));
		RegisterContent(dialogs, "new_troop_dialog", "NewTroopDialog", MAIN_DIALOG, typeof(TroopUpgradeDialogMediator), typeof(NewTroopUpgradeMediator));
		RegisterContent(dialogs, "TROOP_UPGRADE_BUY_ITEM_DIALOG", "TroopupgradeBuyItemDialog", POPUP_DIALOG, typeof(TroopUpgradeBuyItemMediator));
		RegisterContent(dialogs, "troop_upgradebuilding_unlock_popup", "TroopUngradeBuildingUnLockPopup", POPUP_DIALOG, typeof(TroopUpgradeBuildingUnlockMediator));
		RegisterContent(dialogs, "troop_upgradebuilding_lock_popup", "TroopUngradeBuildingLockPopup", POPUP_DIALOG);
		RegisterContent(dialogs, "researchDialog", "ResearchDialog", MAIN_DIALOG, typeof(ResearchDialogMediator), typeof(BuildingDetailsMediator));
		RegisterContent(dialogs, HospitalDialogMediator.HOSPITAL_DIALOG, "HospitalDialog", MAIN_DIALOG, typeof(HospitalDialogMediator), typeof(BuildingDetailsMediator));
		RegisterContent(dialogs, "allianceHospitalDialog", "HospitalDialog", MAIN_DIALOG, typeof(HospitalDialogMediator));
		RegisterContent(dialogs, "sanctuary_dialog", "SanctuaryDialog", MAIN_DIALOG, typeof(SanctuaryMediator), typeof(SanctuaryRevivalMediator), typeof(BuildingDetailsMediator));
		RegisterContent(dialogs, "sanctuary_speedup_dialog", "SanctuarySpeedDialog", POPUP_DIALOG, typeof(SanctuarySpeedMediator));
		RegisterContent(dialogs, "sanctuary_exchange_popup", "SanctuaryExchangePopuDialog", POPUP_DIALOG, typeof(SanctuaryExchangePopuMediator));
		RegisterContent(dialogs, WallDialogMediator.NAME, "WallDialog", MAIN_DIALOG, typeof(WallDialogMediator), typeof(BuildingDetailsMediator));
	}
}
