/*
 * Forwards three loading-phase notifications to the LoadingPanel view component. A progress
 * dictionary goes to setProgress, and a background rotator entry goes to SetImage. An auto-retry
 * end shows a localized failure message and cancels the panel's pending invokes.
 */
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;

public class LoadingPanelMediator : PureMVC.Patterns.Mediator {
    public new const string NAME = "loadingPanelMediator";

    public LoadingPanelMediator(LoadingPanel view) : base(NAME, view) {
    }

    public override void OnRegister() {
        base.OnRegister();
    }

    public override System.Collections.Generic.IList<string> ListNotificationInterests() {
        IList<string> notificationList = base.ListNotificationInterests();

        notificationList.Add("preloadingProgress");
        notificationList.Add("changeLoadingBackground");
        notificationList.Add("autoRetryEnd");
        return notificationList;
    }

    public override void HandleNotification(INotification notification) {
        base.HandleNotification(notification);
        switch (notification.Name) {

            case "preloadingProgress":
                Dictionary<string, string> sizeInfo = notification.Body as Dictionary<string, string>;
                loadingPanel.setProgress(sizeInfo);
                break;
            case "changeLoadingBackground":
                SignInVO.LoadingRotator loadingBg = notification.Body as SignInVO.LoadingRotator;
                loadingPanel.SetImage(loadingBg);
                break;
            case "autoRetryEnd":
                loadingPanel.errorTip.text = DI18n.T("confirm.error.autoretry-failure");
                // CancelInvoke with no arguments stops every pending Invoke call scheduled on the
                // panel.
                loadingPanel.CancelInvoke();
                break;
        }
    }

    /// <summary>
    /// Casts ViewComponent on each access, giving null if the view is not a LoadingPanel.
    /// </summary>
    public LoadingPanel loadingPanel { get { return this.ViewComponent as LoadingPanel; } }
}
