/*
 * Shows the five-point event's rewards in a popup dialog. The dialog is filled from the proxy's
 * current vo when it is created, then refilled with the body of each PointEventUpdated
 * notification. On PointEventStop it is closed through DialogsProxy by the same id that the
 * constructor registers.
 */
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;


/// <summary>
/// Mediator for the full reward list dialog; redraws on every event update and closes when the
/// event stops.
/// </summary>
public class FiveRewardMediator : DialogMediator<FiveRewardPanel>
{
    public new const string NAME = "FiveRewardMediator";
    public FiveRewardMediator() : base(NAME, "five_reward_dialog")
    {
    }

    override public void OnRegister()
    {
        base.OnRegister();
    }

    override protected void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        Dialog.Title = PrivetorUtilities.DI18n.T("common.reward");
        DialogContentComponent.UpdateContent(FivePointEventProxy.Instance.fivePointVo);
        (Dialog as PopupDialog).UpdateSize();
    }

    override public IList<string> ListNotificationInterests()
    {
        // The base list is extended rather than replaced, so the notifications the base mediator
        // handles still arrive.
        IList<string> lstNotificationArray = base.ListNotificationInterests();
        lstNotificationArray.Add("PointEventUpdated");
        lstNotificationArray.Add("PointEventStop");
        return lstNotificationArray;
    }
    override public void HandleNotification(PureMVC.Interfaces.INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "PointEventUpdated":
                // The body is cast with "as", so a body of any other type passes null to
                // UpdateContent.
                DialogContentComponent.UpdateContent(notification.Body as FivePointVo);
                break;
            case "PointEventStop":
                DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
                // This id matches the dialog name given to the base constructor, so this closes
                // the dialog this mediator drives.
                dialogsProxy.CloseDialogByID("five_reward_dialog");
                break;
        }
    }
}
