/*
 * Drives the event page of the info-bar dialog. When the dialog opens, it takes the dialog's
 * eventPage, gives its table callbacks that read the private event list, and asks InfoBarProxy to
 * load events. The loaded list comes back as infobar_event_list_loaded. It is then filtered by end
 * time, which also evicts ended events from the proxy cache, and either fills the table or shows
 * the empty tip. On each heartbeat the rows re-check their time, and rows whose syncTime returns
 * true are evicted from the cache.
 */
using System;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using System.Collections.Generic;

public class InfoBarEventMediator : Mediator
{
	public const string NAME = "infoBarEventMediator";
	/// <summary>
	/// Filtered list that the table callbacks read; it stays null until the first load, and
	/// GetNumOfRow reports 0 in that case.
	/// </summary>
	private List<InfoBarProxy.EventInfo> _events;

	public InfoBarEventMediator() : base(NAME)
	{
	}

	public override void OnRegister()
	{
		base.OnRegister();
	}

	public override System.Collections.Generic.IList<string> ListNotificationInterests ()
	{
		var ret = base.ListNotificationInterests ();
		ret.Add("infoBarDialogOpened");
		ret.Add("infobar_event_list_loaded");
		ret.Add("heartBeatCmd");
		ret.Add("minigameEventUpdated");
		return ret;
	}

	public override void HandleNotification (INotification notification)
	{
		base.HandleNotification (notification);

		switch (notification.Name)
		{
		case "infoBarDialogOpened":
			// The callbacks are wired before the load request so they are in place when the loaded
			// list triggers a table reload.
			ViewComponent = (notification.Body as InfoBarDialog).eventPage;
			ViewComponent.tableView.numOfRows = GetNumOfRow;
			ViewComponent.tableView.itemForRowAtIndexPath = GetItem;
			
			InfoBarProxy proxy = Facade.RetrieveProxy("InfoBarProxy") as InfoBarProxy;
			proxy.LoadEventInfoList();
			break;
		case "infobar_event_list_loaded":
			ReloadData(notification.Body as List<InfoBarProxy.EventInfo>);
			break;
		case "heartBeatCmd":
			SyncTime();
			break;
		case "minigameEventUpdated":
			break;
		}
	}

	public InfoBarEventPage ViewComponent
	{
		get { return m_viewComponent as InfoBarEventPage; }
		set { m_viewComponent = value; }
	}

	public void ReloadData(List<InfoBarProxy.EventInfo> events)
	{
		_events = VerifyCache(events);
		// The null check is kept, but VerifyCache always returns a list, so only the count decides
		// which view is shown.
		if (_events == null || _events.Count == 0)
		{
			ViewComponent.emptyTips.gameObject.SetActive(true);
			ViewComponent.tableView.gameObject.SetActive(false);
		}
		else
		{
			ViewComponent.emptyTips.gameObject.SetActive(false);
			ViewComponent.tableView.gameObject.SetActive(true);

			ViewComponent.tableView.ReloadData ();
			// After new data the scroll position is reset so the list starts from the top.
			ViewComponent.tableView.ResetPosition ();
		}
	}

	private List<InfoBarProxy.EventInfo> VerifyCache(List<InfoBarProxy.EventInfo> events)
	{
		InfoBarProxy proxy = Facade.RetrieveProxy("InfoBarProxy") as InfoBarProxy;

		// Events stay only if end_at is strictly later than the server time. For example, at time
		// 1000 an event with end_at 1000 is dropped and its id is deleted from the proxy cache.
		int currentTime = ApplicationVO.CurrentServerTime;
		List<InfoBarProxy.EventInfo> shown = new List<InfoBarProxy.EventInfo>(events.Count);

		foreach (var evt in events)
		{
			if(evt.end_at > currentTime)
				shown.Add(evt);
			else
				proxy.DeleteCacheEvent(evt.id);
		}

		return shown;
	}

	private ListItem GetItem(TableView tableView, int index)
	{
		InfoBarEventItem gumpItem = tableView.DequeueReusableItem (InfoBarEventItem.TypeName) as InfoBarEventItem;
		
		if (gumpItem == null) {
			gumpItem = tableView.CreatNewItem (ViewComponent.itemTemplate) as InfoBarEventItem;
		}

		// An index outside the list returns the item without new data or handlers.
		if (index >= 0 && index < _events.Count) {
			var evt = _events[index];

			gumpItem.Data = evt;
			// Removing before adding keeps a recycled item from holding the same handler twice.
			gumpItem.OpenDetailsHandler -= HandleOpenDetails;
			gumpItem.OpenDetailsHandler += HandleOpenDetails;

			gumpItem.GotoHandler -= HandleGoTo;
			gumpItem.GotoHandler += HandleGoTo;
		}
		
		return gumpItem;
	}
	
	private int GetNumOfRow(TableView tableView)
	{
		return _events != null ? _events.Count : 0;
	}

	private void SyncTime()
	{
		if(ViewComponent != null)
		{
			TableView tableView = ViewComponent.tableView;

			// Rows that have no cell return null and are skipped.
			for (int i = 0; i < GetNumOfRow(tableView); i++) 
			{		
				InfoBarEventItem item = tableView.CellForRowAtIndexPath(i) as InfoBarEventItem;
				if(item != null && item.syncTime())
				{
					InfoBarProxy proxy = Facade.RetrieveProxy("InfoBarProxy") as InfoBarProxy;
					proxy.DeleteCacheEvent(item.Data.id);
				}
			}
		}
	}

	private void HandleOpenDetails(object sender, EventArgs e)
	{
		InfoBarEventItem item = sender as InfoBarEventItem;	
		// Opens the detail dialog, whose mediator casts this data back to EventInfo.
		InfoBarEventDetail.Show(item.Data);
	}

	private void HandleGoTo(object sender, EventArgs e)
	{
		SendNotification ("INFOBAR_GOTO", (sender as InfoBarEventItem).Data.event_type);
	}
}
