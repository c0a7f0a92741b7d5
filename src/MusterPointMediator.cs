/*
 * Mediator for the muster point dialog: it caches the city and dialog proxies on register, fills
 * the deployment list from the city when the dialog is created, and hooks the deployment panel's
 * events. Recall, reinforce and send-home each close the current dialog before acting, and job
 * notifications on the "march" queue rebuild the list while a dialog is open.
 */
using System;

public class MusterPointMediator : DialogMediator<MusterPointDialog>
{
	public const string NAME = "musterPointDialogMediator";

	private CityProxy cityProxy;

	private DialogsProxy dialogProxy;

	public MusterPointMediator()
		: base(NAME, "musterPointDialog")
	{
	}

	/// <summary>
	/// The handlers below use these cached proxies, so registration has to happen before the dialog
	/// is created.
	/// </summary>
	public override void OnRegister()
	{
		base.OnRegister();
		cityProxy = Facade.RetrieveProxy("cityProxy") as CityProxy;
		dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		DialogContentComponent.deploymentSwapPanel.openMarchHandler += OpenMarchDialog;
		// Builds the deployment list from the city's current state; the job notifications repeat
		// this to keep it current.
		DialogContentComponent.deploymentSwapPanel.deploymentList.CreateContent(cityProxy.City);
		DialogContentComponent.deploymentSwapPanel.deploymentDetail.recallHandler += RecallHandler;
		DialogContentComponent.deploymentSwapPanel.deploymentDetail.reinforceHandler += ReinforceHandler;
		DialogContentComponent.deploymentSwapPanel.deploymentDetail.sendHomeHandler += SendHomeHandler;
		DialogContentComponent.deploymentSwapPanel.deploymentDetail.generalDetailsHandler += HandlegeneralDetailsHandler;
	}

	private void HandlegeneralDetailsHandler(object sender, DeploymentDetail.DetailEventArgs e)
	{
		// A march without a general ignores the details request.
		if (e.march.generalVO != null)
		{
			GeneralDetail.OpenRequest value = new GeneralDetail.OpenRequest
			{
				general = e.march.generalVO
			};
			dialogProxy.OpenDialog("GNEERAL_DETAIL", value, false);
		}
	}

	public override System.Collections.Generic.IList<string> ListNotificationInterests()
	{
		System.Collections.Generic.IList<string> list = base.ListNotificationInterests();
		list.Add("JOB_COMPLETED");
		list.Add("JOB_ADDED");
		return list;
	}

	public override void HandleDialogNotification(PureMVC.Interfaces.INotification notification)
	{
		base.HandleDialogNotification(notification);
		switch (notification.Name)
		{
		case "JOB_COMPLETED":
			// Refreshes only while some dialog is open and this dialog's component exists, and
			// only for jobs in the "march" queue.
			if (dialogProxy.CurrentOpenedDialogID != null && DialogContentComponent != null)
			{
				JobVO completedJob = notification.Body as JobVO;
				if (completedJob.queue == "march")
				{
					DialogContentComponent.deploymentSwapPanel.deploymentList.CreateContent(cityProxy.City);
				}
			}
			break;
		case "JOB_ADDED":
			if (dialogProxy.CurrentOpenedDialogID != null && DialogContentComponent != null)
			{
				JobVO addedJob = notification.Body as JobVO;
				if (addedJob.queue == "march")
				{
					DialogContentComponent.deploymentSwapPanel.deploymentList.CreateContent(cityProxy.City);
				}
			}
			break;
		}
	}

	private void OpenMarchDialog(object sender, System.EventArgs e)
	{
		SendNotification("openMarchDialog");
	}

	private void RecallHandler(object sender, DeploymentDetail.DetailEventArgs e)
	{
		// The muster dialog is closed before the city proxy recalls the march.
		dialogProxy.CloseCurrentDialog();
		cityProxy.RecallMarch(e.march);
	}

	private void ReinforceHandler(object sender, DeploymentDetail.DetailEventArgs e)
	{
		dialogProxy.CloseCurrentDialog();
		// Targets the reinforce dialog at the march's map coordinates with an empty name, a zero
		// value and no further data.
		MapTerrainVO value = new MapTerrainVO(e.march.x, e.march.y, string.Empty, 0, null);
		value.playerId = 1;
		SendNotification("openReinforceDialog", value);
	}

	private void SendHomeHandler(object sender, DeploymentDetail.DetailEventArgs e)
	{
		dialogProxy.CloseCurrentDialog();
		cityProxy.SendHomeMarch(e.march);
	}
}
