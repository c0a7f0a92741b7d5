/*
 * Keeps the event info page of the dummy item dialog in step with the city's "dummy_items" job
 * queue. Opening the dialog caches the dialog and its page and pushes the current jobs. Later job
 * and trade-in notifications refresh the page only while that cached page is set. Closing clears
 * it, so notifications that arrive while the dialog is closed are dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class DummyItemEventInfoMediator : PureMVC.Patterns.Mediator {

    /// <summary>
    /// The new modifier hides the base NAME; this value is the key the mediator is registered and
    /// looked up under.
    /// </summary>
    public new const string NAME = "dummyItemEventInfoMediator";
    private DummyItemDialog _dummyItemDialog;
    private DummyItemEventInfoPage _eventInfoPage;
    private CityProxy cityProxy;

    public DummyItemEventInfoMediator() : base(NAME) {}

    public override void OnRegister() {
        base.OnRegister();
        // The city proxy is fetched once here, so "cityProxy" must already be registered; every
        // handler below dereferences it without a null check.
        cityProxy = Facade.RetrieveProxy("cityProxy") as CityProxy;
    }
	
    public override IList<string> ListNotificationInterests() {
        IList<string> notificationList = base.ListNotificationInterests();
        notificationList.Add("dummyItemDialogOpened");
        notificationList.Add("dummyItemDialogClosed");
        notificationList.Add("JOB_UPDATED");
        notificationList.Add("JOB_COMPLETED");
        notificationList.Add("CITY_UPDATED");
        notificationList.Add("dummyitemtradein");
        return notificationList;
    }

    public override void HandleNotification(PureMVC.Interfaces.INotification notification) {
        base.HandleNotification(notification);
        switch(notification.Name) {
            case "dummyItemDialogOpened":
                _dummyItemDialog = notification.Body as DummyItemDialog;
                _eventInfoPage = (notification.Body as DummyItemDialog).eventInfoPage;
                // With zero jobs SetJobList is not called, so the page keeps whatever list it
                // already held.
                IList<JobVO> jobList = cityProxy.City.GetJobs("dummy_items");
                if(jobList.Count > 0) {
                    _eventInfoPage.SetJobList(jobList);
                }
                break;
            case "dummyItemDialogClosed":
                _dummyItemDialog = null;
                _eventInfoPage = null;
                break;
            case "JOB_COMPLETED":
                JobVO jobVO = notification.Body as JobVO;
                // Only completions from the "dummy_items" queue refresh the page, and the list is
                // passed even when empty, so finishing the last job clears it.
                if(jobVO != null && jobVO.queue == "dummy_items" && _eventInfoPage != null) {
                    IList<JobVO> jobList2 = cityProxy.City.GetJobs("dummy_items");
                    _eventInfoPage.SetJobList(jobList2);
                    _eventInfoPage.UpdateContent();
                }
                break;
            case "CITY_UPDATED":
                break;
            case "JOB_UPDATED":
                IList<JobVO> jobList3 = cityProxy.City.GetJobs("dummy_items");
                // Unlike JOB_COMPLETED, an empty list is skipped here, leaving the previous list
                // on the page.
                if(jobList3.Count > 0 && _eventInfoPage != null) {
                    _eventInfoPage.SetJobList(jobList3);
                }
                break;
            case "dummyitemtradein":
                // A dummy items job that completes while the dialog is closed sends this too.
                if(_eventInfoPage == null) {
                    break;
                }
                IList<JobVO> dummyItemJobList1 = cityProxy.City.GetJobs("dummy_items");
                _eventInfoPage.SetJobList(dummyItemJobList1);
                _eventInfoPage.UpdateContent();

                // A body of any other type casts to null; the list is still refreshed but no claim
                // popup opens.
                DummyItemProxy.DummyItemResponseVO.TradeInInfoVO tradeInInfoVO = notification.Body as DummyItemProxy.DummyItemResponseVO.TradeInInfoVO;
                if (tradeInInfoVO != null)
                {
                    _eventInfoPage.PopupClaim(tradeInInfoVO);
                }
                break;
        }
    }

    private BasicDialog Dialog {
        get {
            // Yields null while no dialog is open or when the dialog's Dialog is not a
            // BasicDialog.
            if(_dummyItemDialog != null) {
                return _dummyItemDialog.Dialog as BasicDialog;
            }
            return null;
        }
    }
}
