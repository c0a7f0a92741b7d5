using System.Collections.Generic;

/// <summary>
/// Groups of dialog ids. BuildingDialogIDs: the dialogs a tap on a city building or slot opens,
/// with the building (a BuildingVO, or a BuildingsList.Parameters for an empty slot) as their data
/// (see CitySceneMediator and BuildingDetailsMediator).
/// </summary>
public static class DialogID
{
	public static readonly IList<string> BuildingDialogIDs = new List<string>
	{
		"buildingDetails",
		"buildingsList",
		"fortressDlg",
		"researchDialog",
		"troopDialog",
		"wallDialog",
		"musterPointDialog",
		"generalDlg",
		"hospitalDialog",
		"soul_dialog",
		"sanctuary_dialog",
	}.AsReadOnly();
}
