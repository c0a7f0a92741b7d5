/*
 * Mediates the reward dialog shown after an exploration is claimed. On creation, it passes the
 * ClaimReward to the panel, hides the close button, and resizes the popup for the one or two rows
 * the panel lays out. Confirm closes the dialog, requests the player's exploration state again,
 * and broadcasts "grotto_status_changed" once the reply arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Patterns;
using PureMVC.Interfaces;

public class GrottoExploreRewardMediator : DialogMediator<GrottoExploreRewardPanel>
{
    public new const string NAME = "grottodialogExploreReward";

    public GrottoExploreRewardMediator()
        : base(NAME, "allianceGrottoRewardPanel")
    {

    }

    protected override void OnDialogCreated( DialogOpeningRequestVO request )
    {
        base.OnDialogCreated(request);
        // The as cast yields null when the data is not a ClaimReward.
        GrottoVO.ClaimReward data = request.Data as GrottoVO.ClaimReward;
        DialogContentComponent.onClickConfirm = OnClickConfirm;

        DialogContentComponent.SetData(data);


        // Hides the close button, leaving the confirm handler to close the dialog. The resize runs
        // after SetData because SetData sets the content collider's height from the reward count.
        DialogContentComponent.Dialog.HasCloseButton = false;
        ((PopupDialog) Dialog).UpdateSize();
    }


    public override IList<string> ListNotificationInterests()
    {
        IList<string> interests = base.ListNotificationInterests();
      
        return interests;
    }
    
    public override void HandleNotification( INotification notification )
    {
        base.HandleNotification(notification);
        
    }


    void OnClickConfirm()
    {
        DialogsProxy.CloseDialogByID("allianceGrottoRewardPanel");
        // No failure callback is given, so a failed request sends no status notification.
        GrottoProxy.Instance.RequireMyExplore(( obj ) =>
        {

            ApplicationFacade.Instance.SendNotification("grotto_status_changed", GrottoProxy.Instance.Status);
        }, null, true, true, false);
    }
}
