using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

/// <summary>
/// Mediator for the event troop list; it starts with generals shown and refreshes on troop count or
/// city changes.
/// </summary>
public class AvATroopDialogMediator : DialogMediator<AvATroopDialog>
{
	public const string NAME = "AvATroopDialogMediator";

    public AvATroopDialogMediator()
        : base(NAME, "AvA_troops")
    {

    }

    public override void OnRegister()
    {
        base.OnRegister();
    }

    AvATroopList troopList
    {
        get
        {
            return DialogContentComponent.troopSwapPanel.troopList;
        }
    }

    AvATroopDetail troopDetail
    {
        get
        {
            return DialogContentComponent.troopSwapPanel.troopDetail;
        }
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        troopList.CreateContent(ManifestProxy.manifestVO);
        troopList.clickItemHandler += ClickTroopListItemHandler;
        // Only some layouts have a general checkbox, so its handler is wired only when it exists.
        if (troopList.GeneralCheckBox)
        {
            troopList.GeneralCheckBox.isChecked = true;
            troopList.showGeneralHandler = new TroopList.ShowGeneralHandler(ShowGeneralHandler);
        }
    }

    // PureMVC is about to push notification at us
    // We respond to it. Typical!
    public override IList<string> ListNotificationInterests()
    {
        IList<string> notifications = base.ListNotificationInterests();
        notifications.Add("AvA_troopsNumRefresh");
        notifications.Add("CITY_UPDATED");

        return notifications;
    }
    // PureMVC is pushing notifications at us
    // Responding accordingly
    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        switch (notification.Name)
        {
            case "AvA_troopsNumRefresh":

                // Notifications can arrive while no content is attached; both cases check before
                // touching the list.
                if (DialogContentComponent != null && DialogContentComponent is AvATroopDialog)
                {
                    troopList.UpdateList();
                    // Null arguments clear the detail pane, since the selected troop's count may
                    // now be stale.
                    troopDetail.UpdateContent(null, null);
                }
                break;
            case "CITY_UPDATED":
                if (DialogContentComponent != null && DialogContentComponent is AvATroopDialog)
                {
                    troopList.UpdateList();
                }
                break;
        }
    }

    private void ShowGeneralHandler(bool isGeneral)
    {
        troopList.selectTroopList(ManifestProxy.manifestVO);
    }
    private void ClickTroopListItemHandler(object sender, ListItem.ItemEventArgs e)
    {
    }

	
}
