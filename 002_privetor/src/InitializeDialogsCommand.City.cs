using System.Collections.Generic;
using PrivetorUtilities;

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
	private const string CITY_CONTENT_ROOT = "Prefabs/Dialogs/DialogContents/";
	private const string CITY_MAIN_DIALOG = DialogsTypes.MAIN_DEFAULT;
	private const string CITY_POPUP_DIALOG = "popup";

	partial void RegisterCityDialogs(DialogsProxy dialogs)
	{
		RegisterCityDialog(dialogs, BuildingDetailsMediator.NAME, "BuildingDetails", CITY_MAIN_DIALOG, typeof(BuildingDetailsMediator));
		RegisterCityDialog(dialogs, BuildingsListMediator.NAME, "BuildingsList", CITY_MAIN_DIALOG, typeof(BuildingsListMediator));
		RegisterCityDialog(dialogs, "moreinformationDialog", "MoreInfoPanel", CITY_MAIN_DIALOG, typeof(MoreInfoMediator));
		RegisterCityDialog(dialogs, "cityStatusDialog", "CityStatusDialog", CITY_MAIN_DIALOG, typeof(CityStatusDialogMediator));
		RegisterCityDialog(dialogs, "resourceDetails", "ResourceDetail", CITY_MAIN_DIALOG, typeof(ResourceDetailMediator));
		RegisterCityDialog(dialogs, TroopDialog.NAME, "TroopDialog", CITY_MAIN_DIALOG, typeof(TroopDialogMediator), typeof(BuildingDetailsMediator));
		RegisterCityDialog(dialogs, "dismissTroopsDialog", "DismissTroopsDialog", CITY_POPUP_DIALOG, typeof(DismissTroopsMediator));
		RegisterCityDialog(dialogs, "troop_type_info_dialog", "TroopTypeInfoDialog", CITY_POPUP_DIALOG, typeof(TroopTypeInfoDialogMediator));
		RegisterCityDialog(dialogs, "troop_upgrade_dialog", "TroopUpgradeDialog", CITY_MAIN_DIALOG, typeof(TroopUpgradeDialogMediator));
		RegisterCityDialog(dialogs, "new_troop_dialog", "NewTroopDialog", CITY_MAIN_DIALOG, typeof(TroopUpgradeDialogMediator), typeof(NewTroopUpgradeMediator));
		RegisterCityDialog(dialogs, "TROOP_UPGRADE_BUY_ITEM_DIALOG", "TroopupgradeBuyItemDialog", CITY_POPUP_DIALOG, typeof(TroopUpgradeBuyItemMediator));
		RegisterCityDialog(dialogs, "troop_upgradebuilding_unlock_popup", "TroopUngradeBuildingUnLockPopup", CITY_POPUP_DIALOG, typeof(TroopUpgradeBuildingUnlockMediator));
		RegisterCityDialog(dialogs, "troop_upgradebuilding_lock_popup", "TroopUngradeBuildingLockPopup", CITY_POPUP_DIALOG);
		RegisterCityDialog(dialogs, "researchDialog", "ResearchDialog", CITY_MAIN_DIALOG, typeof(ResearchDialogMediator), typeof(BuildingDetailsMediator));
		RegisterCityDialog(dialogs, HospitalDialogMediator.HOSPITAL_DIALOG, "HospitalDialog", CITY_MAIN_DIALOG, typeof(HospitalDialogMediator), typeof(BuildingDetailsMediator));
		RegisterCityDialog(dialogs, "allianceHospitalDialog", "HospitalDialog", CITY_MAIN_DIALOG, typeof(HospitalDialogMediator));
		RegisterCityDialog(dialogs, "sanctuary_dialog", "SanctuaryDialog", CITY_MAIN_DIALOG, typeof(SanctuaryMediator), typeof(SanctuaryRevivalMediator), typeof(BuildingDetailsMediator));
		RegisterCityDialog(dialogs, "sanctuary_speedup_dialog", "SanctuarySpeedDialog", CITY_POPUP_DIALOG, typeof(SanctuarySpeedMediator));
		RegisterCityDialog(dialogs, "sanctuary_exchange_popup", "SanctuaryExchangePopuDialog", CITY_POPUP_DIALOG, typeof(SanctuaryExchangePopuMediator));
		RegisterCityDialog(dialogs, WallDialogMediator.NAME, "WallDialog", CITY_MAIN_DIALOG, typeof(WallDialogMediator), typeof(BuildingDetailsMediator));
	}

	private static void RegisterCityDialog(DialogsProxy dialogs, string id, string content, string type, params System.Type[] mediators)
	{
		dialogs.RegisterDialog(new List<System.Type>(mediators), CITY_CONTENT_ROOT + content, id, type);
	}
}
