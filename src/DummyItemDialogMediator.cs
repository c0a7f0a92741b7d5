/*
 * Controls a dialog with an events page and a jobs page. Six child mediators are registered while
 * it is registered and removed by name when it is removed. On creation it binds the content
 * component's page callbacks, shows the events page and broadcasts the component. The page
 * handlers reconfigure the MainDialog back or close button. Each Enter handler clears the old
 * GoBack handlers before adding one, so one back action applies at a time. The selected event is
 * kept on DummyItemProxy.
 */
using System;
using System.Collections.Generic;

using PureMVC.Interfaces;

public class DummyItemDialogMediator : DialogMediator<DummyItemDialog> {
    public new const string NAME = "dummyItemDialog";

    public DummyItemDialogMediator() : base(NAME, "DUMMY_ITEM_DIALOG") { }
    
    public override void OnRegister() {
        base.OnRegister();

        // Removal below goes by name, so each string there must equal the name its child mediator
        // registers under.
        Facade.RegisterMediator(new DummyItemEventsMediator());
        Facade.RegisterMediator(new DummyItemEventInfoMediator());
        Facade.RegisterMediator(new DummyItemRankMediator());
        Facade.RegisterMediator(new DummyItemJobsMediator());
        Facade.RegisterMediator(new DummyItemRankSwapMediator());
        Facade.RegisterMediator(new DummyItemRewardMediator());
    }

    public override void OnRemove() {
        base.OnRemove();

        Facade.RemoveMediator("dummyItemEventsMediator");
        Facade.RemoveMediator("dummyItemEventInfoMediator");
        Facade.RemoveMediator("dummyItemRankMediator");
        Facade.RemoveMediator("dummyItemJobsMediator");
        Facade.RemoveMediator("dummyItemRankSwapMediator");
        Facade.RemoveMediator("dummyItemRewardMediator");
    }

    protected override void OnDialogCreated(DialogOpeningRequestVO request) {
        base.OnDialogCreated(request);
        // The handlers are assigned with "=" rather than "+=", so re-creating the dialog replaces
        // them instead of stacking them.
        DialogContentComponent.enterEventHandler         = EnterEvent;
        DialogContentComponent.enterEventAgainHandler    = EnterEventAgain;
        DialogContentComponent.leaveEventHandler         = LeaveEvent;
        DialogContentComponent.enterJobsHandler          = EnterJobs;
        DialogContentComponent.leaveJobsHandler          = LeaveJobs;
        DialogContentComponent.rankPage.openDetailHandler = EnterRewards;
        DialogContentComponent.enterRankHandler          = EnterRank;
        
        DialogContentComponent.eventsPage.gameObject.SetActive(true);
        DialogContentComponent.jobsPage.gameObject.SetActive(false);

        // Sends the content component as the notification body so the child mediators can reach
        // its pages.
        SendNotification("dummyItemDialogOpened", DialogContentComponent);
    }
    
    protected override void OnDialogClosed(DialogVO dialog) {
        base.OnDialogClosed(dialog);

        SendNotification("dummyItemDialogClosed");
    }
    
    /// <summary>
    /// Hides the rank list first, then requests ranks only if an event is selected.
    /// </summary>
    private void EnterRank() {
        // clear fake rank list
        DialogContentComponent.rankPage.dummyItemRankPage.gameObject.SetActive(false);

        if (DummyItemProxy.CurrentEvent != null) {
            DummyItemProxy.RequestRankList(DummyItemProxy.CurrentEvent.id);
        }
    }

    /// <summary>
    /// Rebinds the back button like EnterEvent but leaves the current event unchanged.
    /// </summary>
    private void EnterEventAgain() {
        MainDialog mainDlg = Dialog as MainDialog;
        mainDlg.HasGoBackButton = true;
        mainDlg.ClearGoBackHandlers();
        mainDlg.GoBack += (object sender, EventArgs e) => {
            DialogContentComponent.LeaveEvent();
        };
    }
    
    private void EnterEvent(DummyItemProxy.DummyItemResponseVO.DummyItemEventVO eventVo) {
        // Stored so that EnterRank can request the rank list for this event.
        DummyItemProxy.CurrentEvent = eventVo;
        
        MainDialog mainDlg = Dialog as MainDialog;
        mainDlg.HasGoBackButton = true;
        mainDlg.ClearGoBackHandlers();
        mainDlg.GoBack += (object sender, EventArgs e) => {
            DialogContentComponent.LeaveEvent();
        };
    }
    
    /// <summary>
    /// Swaps the back button for the close button and drops any back action.
    /// </summary>
    private void LeaveEvent() {
        MainDialog mainDlg = Dialog as MainDialog;
        mainDlg.HasCloseButton = true;
        mainDlg.ClearGoBackHandlers();
    }
    
    /// <summary>
    /// Back from the reward detail goes two levels. The first press leaves the detail, and
    /// LeaveRewards then rebinds back so the next press leaves the event.
    /// </summary>
    private void EnterRewards() {
        MainDialog mainDlg = Dialog as MainDialog;
        mainDlg.HasGoBackButton = true;
        mainDlg.ClearGoBackHandlers();
        mainDlg.GoBack += (object sender, EventArgs e) => {
            DialogContentComponent.rankPage.OnLeaveReward();
            LeaveRewards();
        };
    }

    /// <summary>
    /// Keeps the back button shown, now bound to leaving the event.
    /// </summary>
    private void LeaveRewards() {
        MainDialog mainDlg = Dialog as MainDialog;
        mainDlg.HasGoBackButton = true;
        mainDlg.ClearGoBackHandlers();
        mainDlg.GoBack += (object sender, EventArgs e) => {
            DialogContentComponent.LeaveEvent();
        };
    }
    
    /// <summary>
    /// Back leaves the job list. LeaveJobs then restores the close button.
    /// </summary>
    private void EnterJobs() {
        MainDialog mainDlg = Dialog as MainDialog;
        mainDlg.HasGoBackButton = true;
        mainDlg.ClearGoBackHandlers();
        mainDlg.GoBack += (object sender, EventArgs e) => {
            DialogContentComponent.LeaveJobList();
        };
    }
    
    private void LeaveJobs() {
        MainDialog mainDlg = Dialog as MainDialog;
        mainDlg.HasCloseButton = true;
        mainDlg.ClearGoBackHandlers();
    }

    /// <summary>
    /// Both overrides only defer to the base dialog behaviour.
    /// </summary>
    public override IList<string> ListNotificationInterests() {
        IList<String> notificationList = base.ListNotificationInterests();
        return notificationList;
    }
    
    public override void HandleDialogNotification(INotification notification) {
        base.HandleDialogNotification(notification);
    }

    /// <summary>
    /// The proxy is fetched from the facade by name on every access.
    /// </summary>
    private DummyItemProxy DummyItemProxy {
        get {
            return (DummyItemProxy)Facade.RetrieveProxy("DummyItemProxy");
        }
    }
}
