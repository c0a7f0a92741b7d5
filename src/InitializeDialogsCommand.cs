using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

/// <summary>
/// Registers the dialog types and every dialog id with its mediators and content (the ids of
/// shared/dialog_ids.tsv), so that DialogsProxy.OpenDialog can open them. StartupCommand runs it.
/// Each part of the game registers its own dialogs in a file of its own beside this one
/// (InitializeDialogsCommand.City.cs, ...).
/// </summary>
public partial class InitializeDialogsCommand : SimpleCommand
{
	public override void Execute(INotification notification)
	{
		DialogsProxy dialogs = Facade.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy;
		RegisterDialogTypes(dialogs);
		RegisterCoreDialogs(dialogs);
		RegisterCityDialogs(dialogs);
		RegisterDragonDialogs(dialogs);
		RegisterAllianceDialogs(dialogs);
		RegisterWorldDialogs(dialogs);
		RegisterCommerceDialogs(dialogs);
		RegisterPlayerDialogs(dialogs);
	}

	private const string CONTENT_ROOT = "Prefabs/Dialogs/DialogContents/";
	private const string MAIN_DIALOG = PrivetorUtilities.DialogsTypes.MAIN_DEFAULT;
	private const string POPUP_DIALOG = "popup";

	/// <summary>A dialog id with its content under CONTENT_ROOT, its dialog type and its mediators.</summary>
	private static void RegisterContent(DialogsProxy dialogs, string id, string content, string type, params System.Type[] mediators)
	{
		dialogs.RegisterDialog(new List<System.Type>(mediators), CONTENT_ROOT + content, id, type);
	}

	partial void RegisterDialogTypes(DialogsProxy dialogs);
	partial void RegisterCoreDialogs(DialogsProxy dialogs);
	partial void RegisterCityDialogs(DialogsProxy dialogs);
	partial void RegisterDragonDialogs(DialogsProxy dialogs);
	partial void RegisterAllianceDialogs(DialogsProxy dialogs);
	partial void RegisterWorldDialogs(DialogsProxy dialogs);
	partial void RegisterCommerceDialogs(DialogsProxy dialogs);
	partial void RegisterPlayerDialogs(DialogsProxy dialogs);
}
