/*
 * Lists the city's deployments in AvA view mode. On creation it flags the deployment list for AvA
 * view and builds the list from the city. The detail panel's general button opens a general-detail
 * dialog when the march has a general. JOB_ADDED and JOB_COMPLETED for the "march" queue rebuild
 * the list, so marches appear and disappear as they start and end.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class AvAViewTroopsDialogMediator : DialogMediator<AvAViewTroopsDialog>
{
    public const string NAME = "AvAViewTroopsDialogMediator";

    private CityProxy cityProxy;
    private DialogsProxy dialogProxy;

    public AvAViewTroopsDialogMediator()
        : base(NAME, "AvA_ViewTroops")
    {

    }

    public override void OnRegister()
    {
        base.OnRegister();
        // Proxies are cached at registration, so the handlers below rely on registration having
        // happened first.
        cityProxy = Facade.RetrieveProxy("cityProxy") as CityProxy;
        dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;

    }
    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);
        // The flag is set before CreateContent so that the build runs in AvA view mode.
        DialogContentComponent.deploymentSwapPanel.deploymentList.isAvAViewTroopsFunc = true;
		DialogContentComponent.deploymentSwapPanel.deploymentList.CreateContent(cityProxy.City);
        DialogContentComponent.deploymentSwapPanel.deploymentDetail.generalDetailsHandler += HandlegeneralDetailsHandler;
    }
    private void HandlegeneralDetailsHandler(object sender, DeploymentDetail.DetailEventArgs e)
    {
        // Marches without a general do nothing when their detail button is clicked.
        if(e.march.generalVO != null)
        {
            dialogProxy.OpenDialog("GNEERAL_DETAIL", new GeneralDetail.OpenRequest() { general = e.march.generalVO });
        }
    }
    // PureMVC is about to push notification at us
    // We respond to it. Typical!
    public override IList<string> ListNotificationInterests()
    {
        IList<string> notifications = base.ListNotificationInterests();
        notifications.Add("JOB_COMPLETED");
        notifications.Add("JOB_ADDED");
        return notifications;
    }
    // PureMVC is pushing notifications at us
    // Responding accordingly
    public override void HandleDialogNotification(INotification notification)
    {
        base.HandleDialogNotification(notification);
        switch (notification.Name)
        {
            case "JOB_COMPLETED":
                // Both job cases rebuild the whole list, only while a dialog is open and content
                // exists, and only for march-queue jobs; jobs on other queues are ignored.
                if (dialogProxy.CurrentOpenedDialogID != null && DialogContentComponent != null)
                {
                    JobVO job = notification.Body as JobVO;
                    if (job.queue == "march")
                    {
						DialogContentComponent.deploymentSwapPanel.deploymentList.CreateContent(cityProxy.City);
                    }
                }
                break;
            case "JOB_ADDED":
                if (dialogProxy.CurrentOpenedDialogID != null && DialogContentComponent != null)
                {
                    JobVO job = notification.Body as JobVO;
                    if (job.queue == "march")
                    {
						DialogContentComponent.deploymentSwapPanel.deploymentList.CreateContent(cityProxy.City);
                    }
                }
                break;
        }
    }
}
