/*
 * Shows a one-button duplicate-login warning when the player token changes, with at most one open
 * at a time. Automatic socket reconnection is off while the warning is shown. Confirming turns
 * reconnection back on and sends "refreshGame".
 */
using System.Collections;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
using PrivetorUtilities;
public class PlayerTokenChangedCommand : SimpleCommand {
	public const string PLAYER_TOKEN_CHANGED_CONFIRMATION_DIALOG_TYPE = "playerTokenChanged";

	public override void Execute(INotification notification) {
		var confirmationMediator = (Facade.RetrieveMediator ("confirmationMediator") as ConfirmationMediator);
		// Without the confirmation mediator, nothing is shown and reconnection is left unchanged.
		if (confirmationMediator == null) {
			return ;
		}
		if (confirmationMediator.HasConfirmationTypeOpened (PLAYER_TOKEN_CHANGED_CONFIRMATION_DIALOG_TYPE))
		{
			return ;
		}

		var confirmationVO = new ConfirmationVO (DI18n.T("confirm.duplicated-login.desc"), DI18n.T("common.warning"), false,
                                                ConfirmationVO.CONFIRM_BIT, DI18n.T("common.restart"), delegate {
				DefaultSocketConnection.autoTryConnect = true;
				SendNotification("refreshGame");
			});
		confirmationVO.confirmationType = PLAYER_TOKEN_CHANGED_CONFIRMATION_DIALOG_TYPE;

		DefaultSocketConnection.autoTryConnect = false;
        SendNotification("showConfirmation", confirmationVO);
	}
	
	
	IEnumerator Wait() {
		yield return new WaitForSeconds(1);
	}
}
