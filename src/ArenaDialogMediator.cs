/*
 * Opens the arena dialog and manages four child mediators for its sections. Registering this
 * mediator also registers the fight list, rank, history and store mediators. Removing it removes
 * them by name, so those names must match the names the children register under. The dialog's
 * opening and closing are announced through arenaDialogOpened and arenaDialogClosed notifications.
 */
using System.Collections;
using System.Collections.Generic;

using PureMVC.Interfaces;
using PureMVC.Patterns;

public class ArenaDialogMediator : DialogMediator<ArenaDialog>
{
	public new const string NAME = "arenaDialog";
	
	public ArenaDialogMediator() : base(NAME, "arenaDlg")
	{
	}
	
	protected override void OnDialogCreated( DialogOpeningRequestVO request )
	{
		base.OnDialogCreated( request );
		// The view component travels as the notification body, so listeners can reach it without a
		// reference to this mediator.
		SendNotification ("arenaDialogOpened", DialogContentComponent );
		
	}
	
	protected override void OnDialogClosed( DialogVO dialog )
	{
		base.OnDialogClosed(dialog);
		// Sent only after the base close handling has finished, with no body.
		SendNotification ("arenaDialogClosed");
	}
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> list =  base.ListNotificationInterests();
		
		return list;
	}
	
	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
	}
	
	public override void OnRegister()
	{
		base.OnRegister();
		Facade.RegisterMediator(new ArenaFightListMediator());
		Facade.RegisterMediator(new ArenaRankMediator());
		Facade.RegisterMediator(new ArenaHistoryMediator());
		Facade.RegisterMediator(new ArenaStoreMediator()); 
	}
	
	public override void OnRemove()
	{
		base.OnRemove();
		Facade.RemoveMediator("arenaFightListMediator");
		Facade.RemoveMediator("arenaRankMediator");
		Facade.RemoveMediator("arenaHistoryMediator");
		Facade.RemoveMediator("arenaStoreMediator");
	}
}
