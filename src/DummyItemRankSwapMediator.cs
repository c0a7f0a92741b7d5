/*
 * Subscribes to the dummy item dialog's open and close notifications but takes no action on
 * either, so it leaves the dialog unchanged. Its DummyItemProxy property looks the proxy up again
 * on each access.
 */
using UnityEngine;
using System.Collections.Generic;

public class DummyItemRankSwapMediator : PureMVC.Patterns.Mediator {

    public new const string NAME = "dummyItemRankSwapMediator";

    public DummyItemRankSwapMediator() : base(NAME) {}

    public override void OnRegister() {
        base.OnRegister();
    }
	
    public override IList<string> ListNotificationInterests() {
        IList<string> notificationList = base.ListNotificationInterests();
        notificationList.Add("dummyItemDialogOpened");
        notificationList.Add("dummyItemDialogClosed");
        return notificationList;
    }

    public override void HandleNotification(PureMVC.Interfaces.INotification notification) {
        base.HandleNotification(notification);
        switch(notification.Name) {
            // Both cases only break, so neither notification changes anything.
            case "dummyItemDialogOpened":
                break;
            case "dummyItemDialogClosed":
                break;
        }
    }

    private DummyItemProxy DummyItemProxy {
        get {
            return Facade.RetrieveProxy("DummyItemProxy") as DummyItemProxy;
        }
    }
}
