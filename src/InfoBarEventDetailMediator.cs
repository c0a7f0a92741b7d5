/*
 * Shows the full details of one info-bar event in a dialog. On creation it makes one content item
 * from the dialog's template and adds it to the details list. It then puts the event from the
 * request data into the dialog and subscribes to its goto event before announcing that the dialog
 * is open. While the dialog exists, each heartbeat lets the content re-check its time, and a true
 * result evicts that event's id from the InfoBarProxy cache.
 */
using System;
using PureMVC.Patterns;
using PureMVC.Interfaces;

public class InfoBarEventDetailMediator : DialogMediator<InfoBarEventDetail>
{
	public new const string NAME = "infobar_event_detail";
	/// <summary>
	/// Holds the request data as an EventInfo; the `as` cast leaves it null when the data is of
	/// another type.
	/// </summary>
	private InfoBarProxy.EventInfo detail;
	public InfoBarEventDetailMediator () :base(NAME, "INFOBAR_EVENT_DETAIL")
	{
	}

	protected override void OnDialogCreated (DialogOpeningRequestVO request)
	{
		base.OnDialogCreated (request);

		// The content item is created and added before ReloadData runs, so the list already holds
		// it when the event is assigned.
		var template = DialogContentComponent.detailItemTemplate;
		var detailSlot = UnityEngine.Object.Instantiate(template) as InfoBarEventContent;
		DialogContentComponent.lstDetails.AddItem (detailSlot.gameObject);

		ReloadData (request.Data);

		// The handler is added once per dialog creation and is never removed here.
		DialogContentComponent.GotoHandler += HandleGoTo;

		SendNotification("infoBar_EVENT_DETAIL_Opened", DialogContentComponent);
	}

	protected override void OnDialogClosed (DialogVO dialog)
	{
		base.OnDialogClosed (dialog);

		SendNotification("infoBar_EVENT_DETAIL_Closed");
	}

	public override System.Collections.Generic.IList<string> ListNotificationInterests ()
	{
		var ret = base.ListNotificationInterests ();
		ret.Add("heartBeatCmd");
		return ret;
	}

	public override void HandleDialogNotification (INotification notification)
	{
		base.HandleDialogNotification (notification);

		switch (notification.Name)
		{
		case "heartBeatCmd":
			// The component is tested first because heartbeats can arrive when no dialog content
			// exists.
			if(DialogContentComponent && DialogContentComponent.syncTime())
			{
				InfoBarProxy proxy = Facade.RetrieveProxy("InfoBarProxy") as InfoBarProxy;
				proxy.DeleteCacheEvent(DialogContentComponent.Data.id);
			}
			break;
		}
	}

	public override void OnRegister ()
	{
		base.OnRegister ();
	}

	public override void OnRemove ()
	{
		base.OnRemove ();
	}

	private void ReloadData(object data)
	{
		detail = data as InfoBarProxy.EventInfo;
		DialogContentComponent.Data = detail;
	}

	private void HandleGoTo(object sender, EventArgs e)
	{
		// The event type of the shown event is sent as the body, the same payload the event list
		// page sends.
		SendNotification ("INFOBAR_GOTO", (sender as InfoBarEventDetail).Data.event_type);
	}
}
