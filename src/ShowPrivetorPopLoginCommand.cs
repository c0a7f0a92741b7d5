/*
 * Opens the privetor_pop_login_panel dialog when no email is saved and neither it nor the
 * blueLightDialog or shopItemDetailsBoxAnim dialog is open.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

using UnityEngine;

public class ShowPrivetorPopLoginCommand : SimpleCommand
{
    #region override


	public override void Execute (INotification notification)
	{
		base.Execute(notification);

		var dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        if (string.IsNullOrEmpty(GameSettings.GetEmail())
            && !dialogsProxy.IsDialogOpened("blueLightDialog")
            && !dialogsProxy.IsDialogOpened("shopItemDetailsBoxAnim")
            && !dialogsProxy.IsDialogOpened("privetor_pop_login_panel"))
        {
            if(notification.Body != null)
            {
                // A non-null body also records in PlayerPrefs, under a key ending in the
                // upper-cased naid, that the popup was shown.
                string ss = "privetor_login_popped_once_" + ApplicationVO.naid.ToString().ToUpper();
                PlayerPrefs.SetInt(ss, 1);
            }
		    dialogsProxy.OpenDialog("privetor_pop_login_panel", null, false);
        }
        
	}

    #endregion
}
