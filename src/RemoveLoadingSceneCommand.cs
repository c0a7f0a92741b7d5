/*
 * Tears down the sign-in and loading phase: it removes five mediators, unregisters five commands
 * including "removeLoadingScene", then destroys the loading container's GameObject.
 */
using UnityEngine;
using PureMVC.Patterns;
using PureMVC.Interfaces;

public class RemoveLoadingSceneCommand : SimpleCommand
{
	public RemoveLoadingSceneCommand ()
	{
	}

	public override void Execute (INotification notification)
	{
		Facade.RemoveMediator ("signInViewMediator");
		Facade.RemoveMediator ("loadingPanelMediator");
		Facade.RemoveMediator ("loadingSceneConfirmationDialogMediator");
		Facade.RemoveMediator ("emergencyPanelMediator");
		Facade.RemoveMediator ("TosDialogMediator");
		
		Facade.RemoveCommand ("signIn");
		Facade.RemoveCommand ("loadingData");
		Facade.RemoveCommand ("startupLoadingScene");
		Facade.RemoveCommand ("openScene");
		Facade.RemoveCommand ("removeLoadingScene");

		GameObject.Destroy (ApplicationFacade.Instance.LoadingContainer.gameObject);
	}
}
