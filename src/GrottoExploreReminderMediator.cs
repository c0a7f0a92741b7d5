/*
 * Mediates the dialog that asks the player to confirm searching a relic. When the dialog is
 * created, it unboxes the relic tier from the request, wires the confirm callback, and fills the
 * panel. On confirm, it closes the dialog, asks GrottoProxy to start exploring, and broadcasts
 * "grotto_status_changed" with the new status once the request succeeds. Notification handling
 * adds nothing to the base mediator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Patterns;
using PureMVC.Interfaces;

public class GrottoExploreReminderMediator:DialogMediator<GrottoExploreReminderPanel>
{
    public new const string NAME = "grottodialogExploreReminder";
    public GrottoExploreReminderMediator()
        : base (NAME, "allianceGrottoReminderPanel")
    {

    }

    protected override void OnDialogCreated( DialogOpeningRequestVO request )
    {
        base.OnDialogCreated(request);
        // Request data must be a boxed uint; unboxing any other type throws an
        // InvalidCastException.
        uint data = (uint)request.Data;
        // The handler is attached before SetData, so it is in place by the time the panel is
        // shown.
        DialogContentComponent.onManuExplore = OnManuExplore;
        DialogContentComponent.SetData(data);
    }

    void OnManuExplore(uint relic)
    {
        DialogsProxy.CloseDialogByID("allianceGrottoReminderPanel");
        // The status notification is sent only from the success callback, after GrottoProxy has
        // updated its status.
        GrottoProxy.Instance.StartExplor(relic,(obj)=>{

            SendNotification("grotto_status_changed", GrottoProxy.Instance.Status);
        }, true, true);
    }

    #region Override from pure mvc
    public override IList<string> ListNotificationInterests()
    {
        IList<string> interests = base.ListNotificationInterests();

        return interests;
    }
    
    public override void HandleNotification( INotification notification )
    {
        base.HandleNotification(notification);
    }
    #endregion

}
