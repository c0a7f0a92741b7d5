/*
 * Runs a dialog for dismissing troops. When the dialog is created, the mediator passes it the
 * request data as a string and hands it Dismiss as its callback. Dismiss sends the count and type
 * to CityProxy, then closes the dialog through the proxy fetched in OnRegister.
 */
using PureMVC.Interfaces;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// Dialog for dismissing troops of one type.
/// </summary>
public class DismissTroopsMediator : DialogMediator<DismissTroopsDialog>
{
    new public const string NAME = "dismissTroopsMediator";

    private DialogsProxy dialogProxy;

    public DismissTroopsMediator()
        : base(DismissTroopsMediator.NAME, "dismissTroopsDialog")
	{
	}

    public override void OnRegister()
    {
        base.OnRegister();
        // Dismiss uses this proxy to close the dialog, so registration must come before any
        // dismissal.
        this.dialogProxy = (Facade.RetrieveProxy("dialogs") as DialogsProxy);
    }

    public override IList<string> ListNotificationInterests()
    {
        var baseInterests = base.ListNotificationInterests();

        // No interests are added; the base list is returned unchanged.
        return baseInterests;

    }


    #region DIalog handling
    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // Data that is not a string reaches UpdateContent as null.
        this.DialogContentComponent.UpdateContent(request.Data as string);
        this.DialogContentComponent.dismissTroops = Dismiss;


    }

    #endregion

    /// <summary>
    /// A count below 1 shows a warning and keeps the dialog open; otherwise the troops are
    /// dismissed and the dialog closes.
    /// </summary>
    private void Dismiss(int num,string type)
    {
        if (num < 1)
        {
            ConfirmationVO confirmation = new ConfirmationVO(DI18n.T("dialogs.dismiss-troops-zero.tip"), DI18n.T("common.warning"), true, ConfirmationVO.CONFIRM_BIT, string.Empty, null, null, false, false, string.Empty, null, string.Empty);
            this.SendNotification("showConfirmation", confirmation);
            return;
        }
        CityProxy.GetInstance().DismissTroops(num, type);
        this.dialogProxy.CloseCurrentDialog();
    }
}
