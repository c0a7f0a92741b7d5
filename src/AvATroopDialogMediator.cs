/*
 * Runs the AvA troop dialog. On creation it builds the troop list from the manifest and wires list
 * clicks, normal and instant training, and the general filter checkbox. Training requests go to
 * the city proxy only after checks on the count, the training queue and, for instant training, the
 * player's rubies. Troop-count notifications refresh the list and clear the detail panel, and city
 * updates refresh the list only.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PrivetorUtilities;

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
            // Both properties read through the content component, so they are valid only once the
            // dialog exists.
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
        troopDetail.trainHandler += StartTrainHandler;
        troopDetail.instantTrainHandler += InstantTrainHandler;
        // The filter starts checked and is wired only when the list has a checkbox.
        // ShowGeneralHandler ignores its flag and rebuilds the selection from the manifest.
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

                // Notifications can arrive while the dialog has no content, so the list is touched
                // only when the content is present.
                if (DialogContentComponent != null && DialogContentComponent is AvATroopDialog)
                {
                    troopList.UpdateList();
                    // The detail panel is refreshed with nulls after a troop-count change.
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

    // The page's train buttons train in the city (the page shows the city's limits, time and
    // price), as the city's troop page does: none asked, or a full queue, is warned of; too few
    // rubies for instant training open the quick shop.
    void StartTrainHandler(object sender, AvATroopDetail.TroopEventArgs e)
    {
        CityProxy cityProxy = CityProxy.GetInstance();
        // The queue counts as full when its job count reaches its length; for example, a queue of
        // length 2 that already holds 2 jobs gets the queue warning.
        if (e.num < 1 || cityProxy.City.GetJobs(CityProxy.WHERE_TRAIN_UNITS).Count >= cityProxy.City.queue_lengths[CityProxy.WHERE_TRAIN_UNITS])
        {
            string tip = e.num < 1 ? "confirm.train-troops-zero.tip" : "confirm.train-queue.tip";
            SendNotification(NotificationConstants.SHOW_CONFIRMATION, new ConfirmationVO(tip.T(), "common.warning".T(), true, ConfirmationVO.CONFIRM_BIT));
        }
        else
        {
            cityProxy.RequestTrainJob(cityProxy.City.id, e.num, e.vo);
        }
    }

    void InstantTrainHandler(object sender, AvATroopDetail.TroopEventArgs e)
    {
        if (e.num < 1)
        {
            SendNotification(NotificationConstants.SHOW_CONFIRMATION, new ConfirmationVO("confirm.train-troops-zero.tip".T(), "common.warning".T(), true, ConfirmationVO.CONFIRM_BIT));
        }
        else if (PlayerProxy.Instance.PlayerVO.rubies < e.ruby)
        {
            SendNotification(NotificationConstants.REQUEST_PAYMENT_LIST, StoreKitManager.TYPE_QUICK_SHOP);
        }
        else
        {
            // The instant job is requested only through RubyWarn's check for the InstantTrain
            // point at cost e.ruby. The city is fetched again inside the callback.
            RubyWarn.CheckAndExecute(RubyWarn.WarnPoint.InstantTrain, e.ruby, delegate() {
                CityProxy.GetInstance().RequestInstantTrainJob(CityProxy.GetInstance().City.id, e.num, e.vo);
            });
        }
    }

	
}
