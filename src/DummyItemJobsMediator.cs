/*
 * Drives the in-training list on the jobs page of the dummy item dialog from the city's
 * "dummy_items" job queue. Opening the dialog caches the page and routes the list's speed-up
 * requests to SpeedUp. Trade-ins, job completions, city updates and event list replies rebuild the
 * list through CreateContent, while JOB_UPDATED only refreshes progress on the existing rows. The
 * city proxy is looked up again on each access, so it holds no cached state. Every refresh is
 * skipped while no page is cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class DummyItemJobsMediator : PureMVC.Patterns.Mediator {

    public new const string NAME = "dummyItemJobsMediator";
    private DummyItemDialog _dummyItemDialog;
    private DummyItemJobsPage _jobsPage;

    public DummyItemJobsMediator() : base(NAME) {}

    public override void OnRegister() {
        base.OnRegister();
    }
	
    public override IList<string> ListNotificationInterests() {
        IList<string> notificationList = base.ListNotificationInterests();
        notificationList.Add("dummyItemDialogOpened");
        notificationList.Add("dummyItemDialogClosed");
        notificationList.Add("JOB_UPDATED");
        notificationList.Add("JOB_COMPLETED");
        notificationList.Add("CITY_UPDATED");
        notificationList.Add("dummyitemeventlist");
        notificationList.Add("dummyitemtradein");
        return notificationList;
    }

    public override void HandleNotification(PureMVC.Interfaces.INotification notification) {
        base.HandleNotification(notification);
        switch(notification.Name) {
            case "dummyItemDialogOpened":
                _dummyItemDialog = notification.Body as DummyItemDialog;
                _jobsPage = (notification.Body as DummyItemDialog).jobsPage;
                // Each speed-up request from a list row opens the job speedup dialog through
                // SpeedUp.
                _jobsPage.inTrainingList.speedUpHandler += SpeedUp;

                break;
            case "dummyItemDialogClosed":
                _dummyItemDialog = null;
                _jobsPage = null;
                break;

            case "dummyitemtradein":
                IList<JobVO> jobList8 = CityProxy.City.GetJobs("dummy_items");
                if (_jobsPage != null && jobList8 != null)
                {
                    _jobsPage.inTrainingList.CreateContent(jobList8, true);
                }
                break;

            case "JOB_UPDATED":
                {
                    // Progress is updated in place rather than rebuilt, and an empty queue leaves
                    // the list as it is.
                    IList<JobVO> jobList2 = CityProxy.City.GetJobs("dummy_items");
                    if (_jobsPage != null && jobList2 != null && jobList2.Count > 0){
                        _jobsPage.inTrainingList.UpdateProgress(jobList2);
                    }
                }
                break;
            case "JOB_COMPLETED":
                {
                    JobVO jobVO = notification.Body as JobVO;
                    // The sound depends only on the queue, so it plays even while the dialog is
                    // closed.
                    if(jobVO != null && jobVO.queue == "dummy_items"){
                        SoundManager.Instance.PlaySound("FEMALE/training_complete");
                    }

                    // Unlike the sound, the rebuild runs for a completion in any queue as long as
                    // the page is open.
                    IList<JobVO> jobList3 = CityProxy.City.GetJobs("dummy_items");
                    if (_jobsPage != null && jobList3 != null)
                    {
                        _jobsPage.inTrainingList.CreateContent(jobList3, true);
                    }
                }
                break;
            case "CITY_UPDATED":
                IList<JobVO> jobList4 = CityProxy.City.GetJobs("dummy_items");
                if (_jobsPage != null && jobList4 != null)
                {
                    _jobsPage.inTrainingList.CreateContent(jobList4, true);
                }
                break;
            case "dummyitemeventlist":
                IList<JobVO> jobList1 = CityProxy.City.GetJobs("dummy_items");
                if (_jobsPage != null && jobList1 != null)
                {
                    _jobsPage.inTrainingList.CreateContent(jobList1, true);
                }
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

    private CityProxy CityProxy
    {
        get
        {
            // Goes through ApplicationFacade.Instance instead of the mediator's own Facade,
            // performing a fresh lookup on each access.
            return ApplicationFacade.Instance.RetrieveProxy("cityProxy") as CityProxy;
        }
    }

    private void SpeedUp(object sender, ListItem.ItemEventArgs e) {
        // The row's event body is passed unchanged as the speedup dialog's data, and "dialogs"
        // must be registered because the result is used without a null check.
        var dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dialogsProxy.OpenDialog("jobSpeedupDialog", e.body);
    }

}
