using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dialog types, and the dialogs of the game's core (settings, help, job speed-up, account
/// login, confirmations, generic pop-ups and the develop-build dialogs).
/// </summary>
public partial class InitializeDialogsCommand
{
	/// <summary>
	/// The frames a dialog's content opens in, each a prefab under Prefabs/Dialogs/Types:
	/// "mainDefault", "mainNoBackground" and "payment" (full-screen MainDialog), "dragon" (the
	/// dragon keep's DragonDialog), "popup" (PopupDialog, sized to its content), "swapPopup"
	/// (SwapPopupDialog, one page per content), "transparent" (TransparentDialog, no mask), "chest"
	/// (ChestDialog, the chest opening before its pop-up) and "itemPopu" (ItemPopuDialog). Of an
	/// exclusive type one dialog shows at a time: a new one replaces the one open.
	/// </summary>
	partial void RegisterDialogTypes(DialogsProxy dialogs)
	{
		dialogs.RegisterDialogTypeTemplate("mainDefault", TypePrefab<MainDialog>("MainDialog"), true);
		dialogs.RegisterDialogTypeTemplate("mainNoBackground", TypePrefab<MainDialog>("MainDialogNoBackground"), true);
		dialogs.RegisterDialogTypeTemplate("payment", TypePrefab<MainDialog>("PaymentDialog"), true);
		dialogs.RegisterDialogTypeTemplate("dragon", TypePrefab<DragonDialog>("DragonDialog"), true);
		dialogs.RegisterDialogTypeTemplate("popup", TypePrefab<PopupDialog>("PopupDialog"));
		dialogs.RegisterDialogTypeTemplate("swapPopup", TypePrefab<SwapPopupDialog>("SwapPopupDialog"));
		dialogs.RegisterDialogTypeTemplate("transparent", TypePrefab<TransparentDialog>("TransparentDialog"));
		dialogs.RegisterDialogTypeTemplate("chest", TypePrefab<ChestDialog>("ChestDialog"));
		dialogs.RegisterDialogTypeTemplate("itemPopu", TypePrefab<ItemPopuDialog>("ItemPopuDialog"));
	}

	partial void RegisterCoreDialogs(DialogsProxy dialogs)
	{
		dialogs.RegisterDialog(new List<System.Type> { typeof(SettingsDialogMediator) }, "Prefabs/Dialogs/SettingsDialog", "settingsDialog", "mainDefault");
		dialogs.RegisterDialog(new List<System.Type> { typeof(HelpContentMediator) }, "Prefabs/Dialogs/HelpContentDialog", "helpContentDialog", "popup");
		dialogs.RegisterDialog(new List<System.Type> { typeof(JobSpeedupDialogMediator) }, "Prefabs/Dialogs/JobSpeedupDialog", "jobSpeedupDialog", "popup");
		dialogs.RegisterDialog(new List<System.Type> { typeof(PrivetorPopLoginMediator) }, "Prefabs/Dialogs/PrivetorPopLoginDialog", "privetor_pop_login_panel", "popup");
		dialogs.RegisterDialog(new List<System.Type> { typeof(PrivetorLoginMediator) }, "Prefabs/Dialogs/PrivetorLoginPanel", "privetor_login_panpel", "popup");
		dialogs.RegisterDialog(new List<System.Type> { typeof(GenericPopDialogMediator) }, "Prefabs/Dialogs/GenericPopDialog", "GENERIC_POP_DIALOG", "popup");
		dialogs.RegisterDialog(new List<System.Type> { typeof(DevelopmentMediator) }, "Prefabs/Dialogs/DevelopmentDialog", "development_popu", "popup");
		dialogs.RegisterDialog(new List<System.Type> { typeof(FataErrorMediator) }, "Prefabs/Dialogs/FataErrorPanel", "Error dialog for development", "popup");
		// ConfirmationMediator stays registered for the whole main scene. A confirmation shows its own
		// close (the question's cancel), not the frame's.
		dialogs.RegisterDialog("Prefabs/Dialogs/Confirmation", ConfirmationMediator.DIALOG_ID, "popup", hasCloseButton: false);
	}

	private static T TypePrefab<T>(string name) where T : Component, IDialog
	{
		GameObject prefab = Resources.Load("Prefabs/Dialogs/Types/" + name) as GameObject;
		return prefab.GetComponent<T>();
	}
}
