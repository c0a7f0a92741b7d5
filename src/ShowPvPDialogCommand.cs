/*
 * Opens the PVPInfoPanel dialog through the dialogs proxy, passing the same name as its data and
 * false as the last argument.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

using UnityEngine;

public class ShowPvPDialogCommand : SimpleCommand
{
    #region override


	public override void Execute (INotification notification)
	{
		base.Execute(notification);

		var dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		dialogsProxy.OpenDialog("PVPInfoPanel", "PVPInfoPanel", false);
	}

    #endregion
}
