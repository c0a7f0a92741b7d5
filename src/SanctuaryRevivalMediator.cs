/*
 * Mediator for the revive job list. On creation it fills the list with running revive jobs from
 * RustProxy and subscribes to the panel's cancel and speed-up events. Heartbeat notifications
 * refresh each row's remaining time. Job added, canceled or completed notifications rebuild the
 * list from the current running jobs. A cancel asks for confirmation, except in a job's last
 * minute, when only a notice is shown and nothing is canceled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using job;
using comm;
using KBN;
using PrivetorUtilities;

public class SanctuaryRevivalMediator : DialogMediator<SanctuaryRevival>
{
	public const string NAME = "SanctuaryRevival";
	/// <summary>
	/// Stays null until OnDialogCreated, so the handlers skip any notification that arrives
	/// earlier.
	/// </summary>
	private SanctuaryRevival _panel;
	
	public SanctuaryRevivalMediator() : base (NAME, "sanctuary_dialog" ) {}

	protected override void OnDialogCreated (DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		_panel = DialogContentComponent;
		InitSanctuaryTrainingList(RustProxy.Instance.GetRunningJobByType(JobType.JOB_TYPE_REVIVE));
		_panel.cancelHandler += CanelTrain;
		_panel.speedUpHandler += SpeedUpTrain;
	}

	#region INotification Handler implementation

	public override IList<string> ListNotificationInterests ()
	{
		IList<string> retVal = base.ListNotificationInterests ();
		retVal.Add("heartBeatCmd");
		retVal.Add("JOB_RUST_ADDED");
		retVal.Add("JOB_RUST_CANCELED");
		retVal.Add("JOB_RUST_COMPLETED");
		return retVal;
	}

	public override void HandleNotification (PureMVC.Interfaces.INotification notification)
	{
		base.HandleNotification (notification);
		switch(notification.Name)
		{
		case "heartBeatCmd":
			if (null != _panel)
				_panel.UpdateItemTime ();
			break;
		case "JOB_RUST_ADDED":
		case "JOB_RUST_CANCELED":
		case "JOB_RUST_COMPLETED":
			List<Job> jobList = RustProxy.Instance.GetRunningJobByType(JobType.JOB_TYPE_REVIVE);
			if(null != _panel) {
				_panel.UpdateData(jobList);
			}
			break;
		}
	}
	#endregion

	private void InitSanctuaryTrainingList(List<Job> jobList)
	{
		DialogContentComponent.UpdateData(jobList);
	}

	void SpeedUpTrain(object sender, ListItem.ItemEventArgs e)
	{
		var proxy = Facade.RetrieveProxy ("dialogs") as DialogsProxy;
		// The job carried in the event body is passed unchanged as the speed-up dialog's
		// parameter.
		proxy.OpenDialog ("sanctuary_speedup_dialog", e.body, false);
	}

	void CanelTrain (object sender, ListItem.ItemEventArgs e) 
	{
		Job jobItem = (Job)e.body;
		// In the job's last minute, cancelling is refused with a notice.
		if(RustJob.IsLastOneMin(jobItem))
		{
			ConfirmationVO reviveEmptyConfirm = new ConfirmationVO (
				DI18n.T ("sanctuary.cancelrevive.tips3"),
				DI18n.T ("confirm.build-warning.title"),
				true, 2, string.Empty,
				null, null,
				true, false, string.Empty, null, string.Empty);
			ApplicationFacade.Instance.PopupConfirmDialog(reviveEmptyConfirm);
		}
		else
		{
		ConfirmationVO confirm = new ConfirmationVO(
			DI18n.T("sanctuary.cancelrevive.tips4"),
			DI18n.T("confirm.build-warning.title"), true, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
			DI18n.T("common.confirm"), () => {
				// The job is canceled only from the confirm button's callback, and no completion
				// callback is passed.
				RustProxy.Instance.CancelJob(jobItem.id, null);	
			}, null, false,false,string.Empty, null, string.Empty);
			ApplicationFacade.Instance.PopupConfirmDialog(confirm);
		}
	}
}
