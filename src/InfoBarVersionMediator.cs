/*
 * Drives the version history page of the info-bar dialog. When the dialog opens, it takes the
 * dialog's versionPage, wires row-count, item and height callbacks over the history list, and asks
 * InfoBarProxy to load version info. The loaded list arrives as infobar_version_list_loaded, and
 * each entry is wrapped in a ViItem. The page then shows either the table or the empty tip.
 * Opening a row passes that row's ViItem to the version detail dialog.
 */
using System;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using System.Collections.Generic;

public class InfoBarVersionMediator : Mediator
{
	public const string NAME = "infoBarVersionMediator";
	/// <summary>
	/// Reused across loads and cleared each time, so only the latest loaded list is shown; 3 is
	/// only its starting capacity.
	/// </summary>
	List<InfoBarVersionItem.ViItem> history = new List<InfoBarVersionItem.ViItem>(3);

	public InfoBarVersionMediator() : base(NAME)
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
		ret.Add("infobar_version_list_loaded");
		return ret;
	}

	public override void HandleNotification (INotification notification)
	{
		base.HandleNotification (notification);

		switch (notification.Name)
		{
		case "infoBarDialogOpened":
			ViewComponent = (notification.Body as InfoBarDialog).versionPage;
			ViewComponent.tableView.numOfRows = GetNumOfRow;
			ViewComponent.tableView.itemForRowAtIndexPath = GetItem;
			ViewComponent.tableView.heightForRowAtIndexPath = GetItemHeight;
			InfoBarProxy proxy = Facade.RetrieveProxy("InfoBarProxy") as InfoBarProxy;
			proxy.LoadVersionInfoList();
			break;
		case "infobar_version_list_loaded":
			ReloadData(notification.Body);
			break;
		}
	}

	public InfoBarVersionPage ViewComponent
	{
		get { return m_viewComponent as InfoBarVersionPage; }
		set { m_viewComponent = value; }
	}

	public void ReloadData(object data)
	{
		// The body must be a list of VerInfoList, and each entry becomes one row.
		List<InfoBarProxy.VerInfoList> versionInfoLists = data as List<InfoBarProxy.VerInfoList>;
		history.Clear ();
		foreach (var vo in versionInfoLists) {
			history.Add(new InfoBarVersionItem.ViItem{vo = vo});	
		}
		// The history list is never null here, so only the count decides between the empty tip and
		// the table.
		if (history == null || history.Count == 0)
		{
			ViewComponent.emptyTips.gameObject.SetActive(true);
			ViewComponent.tableView.gameObject.SetActive(false);
		}
		else
		{
			ViewComponent.emptyTips.gameObject.SetActive(false);
			ViewComponent.tableView.gameObject.SetActive(true);
		}
		ViewComponent.tableView.ReloadData();
		ViewComponent.tableView.ReloadData();
	}

	private ListItem GetItem(TableView tableView, int index)
	{
		InfoBarVersionItem gumpItem = tableView.DequeueReusableItem (InfoBarVersionItem.TypeName) as InfoBarVersionItem;
		
		if (gumpItem == null) {
			gumpItem = tableView.CreatNewItem (ViewComponent.itemTemplate) as InfoBarVersionItem;
		}

		// Removing before adding keeps a recycled item from subscribing to the same handler twice.
		if (index >= 0 && index < history.Count) {
			var nInfo = history[index];
			gumpItem.Data = nInfo;
			gumpItem.OpenDetailsHandler -= HandleOpenDetails;
			gumpItem.OpenDetailsHandler += HandleOpenDetails;
		}
		
		return gumpItem;
	}
	
	private int GetNumOfRow(TableView tableView)
	{
		return history != null ? history.Count : 0;
	}

	private float GetItemHeight(TableView tableView, int index)
	{
		// Heights come from each wrapped ViItem, and any index outside the list gets 0.
		if (index >= 0 && index < GetNumOfRow(tableView))
		{
			return history [index].height;
		}
		
		return 0;
	}

	private void HandleOpenDetails(object sender, EventArgs e)
	{
		InfoBarVersionItem item = sender as InfoBarVersionItem;		
		// Passes the row's ViItem, the type that InfoBarVersionDetailMediator reads from its
		// request data.
		InfoBarVersionDetail.Show(item.Data);
	}
	
}
