/*
 * Shows the dummy item event list on the events page of the dummy item dialog. Opening the dialog
 * caches the page and asks the dummy item proxy for the list. The reply arrives later as
 * "dummyitemeventlist", and the proxy's EventList is then handed to the page. Closing clears the
 * page, so a reply that arrives after close is ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class DummyItemEventsMediator : PureMVC.Patterns.Mediator {

    public new const string NAME = "dummyItemEventsMediator";
    private DummyItemDialog _dummyItemDialog;
    private DummyItemEventsPage _eventsPage;
    private DummyItemProxy dummyItemProxy;

    public DummyItemEventsMediator() : base(NAME) {}

    public override void OnRegister() {
        base.OnRegister();
    }
	
    public override IList<string> ListNotificationInterests() {
        IList<string> notificationList = base.ListNotificationInterests();
        notificationList.Add("dummyItemDialogOpened");
        notificationList.Add("dummyitemeventlist");
        notificationList.Add("dummyItemDialogClosed");
        return notificationList;
    }

    public override void HandleNotification(PureMVC.Interfaces.INotification notification) {
        base.HandleNotification(notification);
        switch(notification.Name) {
            case "dummyItemDialogOpened":
                // The proxy is looked up on each open and stays null before the first one;
                // "dummyitemeventlist" is safe before that only because _eventsPage is still null.
                dummyItemProxy = Facade.RetrieveProxy("DummyItemProxy") as DummyItemProxy;
                _dummyItemDialog = notification.Body as DummyItemDialog;
                _eventsPage = (notification.Body as DummyItemDialog).eventsPage;

                // The request is made after _eventsPage is set, so the reply notification finds a
                // page to fill.
                dummyItemProxy.RequestEventList();

                break;
            case "dummyitemeventlist":
                if(_eventsPage != null) {
                    // Reads the proxy's stored EventList rather than the notification body.
                    _eventsPage.SetDummyItemList(dummyItemProxy.EventList);
                }
                break;
            case "dummyItemDialogClosed":
                _dummyItemDialog = null;
                _eventsPage = null;
                break;
        }
    }

    private BasicDialog Dialog {
        get {
            if(_dummyItemDialog != null) {
                return _dummyItemDialog.Dialog as BasicDialog;
            }
            return null;
        }
    }
}
