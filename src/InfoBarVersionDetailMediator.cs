/*
 * Shows the content entries of one version entry in a dialog. On creation it wires the table's
 * row-count, item and height callbacks. It then wraps each content entry of the request's ViItem
 * in an NiItem and reloads the table. Row heights come from each NiItem, and opening and closing
 * are announced by notification.
 */
using System;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using System.Collections.Generic;

public class InfoBarVersionDetailMediator : DialogMediator<InfoBarVersionDetail>
{
	public new const string NAME = "infobar_version_detail";
	/// <summary>
	/// This one list is reused across loads and cleared each time; 5 is only its starting capacity.
	/// </summary>
	List<InfoBarNewsItem.NiItem> detail = new List<InfoBarNewsItem.NiItem> (5);
	public InfoBarVersionDetailMediator () :base(NAME, "INFOBAR_VERSION_DETAIL")
	{
	}
	
	protected override void OnDialogCreated (DialogOpeningRequestVO request)
	{
		base.OnDialogCreated (request);
		
		DialogContentComponent.tableView.numOfRows = new TableView.NumOfRows (GetNumOfRow);
		DialogContentComponent.tableView.itemForRowAtIndexPath = new TableView.GetItem (GetItem);
		DialogContentComponent.tableView.heightForRowAtIndexPath = new TableView.ItemHeight (GetItemHeight);
		ReloadData (request.Data);
		
		SendNotification("infoBar_VERSION_DETAIL_Opened", DialogContentComponent);
	}
	
	protected override void OnDialogClosed (DialogVO dialog)
	{
		base.OnDialogClosed (dialog);
		
		SendNotification("infoBar_VERSION_DETAIL_Closed");
	}
	
	public override System.Collections.Generic.IList<string> ListNotificationInterests ()
	{
		var ret = base.ListNotificationInterests ();
		return ret;
	}
	
	public override void HandleDialogNotification (INotification notification)
	{
		base.HandleDialogNotification (notification);
		
		switch (notification.Name)
		{
		case "infoBar_VERSION_DETAIL_Opened":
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
		// The request data must be the ViItem that the version page passes when a row's details
		// are opened.
		InfoBarVersionItem.ViItem viItem = (data as InfoBarVersionItem.ViItem);
		detail.Clear ();
		foreach (var vo in viItem.vo.content) {
			detail.Add(new InfoBarNewsItem.NiItem{vo = vo});	
		}
		// With no content entries the table is not reloaded and keeps whatever rows it showed
		// before.
		if (detail.Count <= 0)
			return;
		DialogContentComponent.tableView.ReloadData ();
	}
	
	private ListItem GetItem(TableView tableView, int index)
	{
		InfoBarNewsItem gumpItem = tableView.DequeueReusableItem (InfoBarNewsItem.TypeName) as InfoBarNewsItem;
		
		if (gumpItem == null) {
			gumpItem = tableView.CreatNewItem (DialogContentComponent.itemTemplate) as InfoBarNewsItem;
		}
		
		// For an index outside the list, the item comes back without data assigned.
		if (index >= 0 && index < detail.Count) {
			var nInfo = detail[index];
			gumpItem.Data = nInfo;
		}
		
		return gumpItem;
	}
	
	private int GetNumOfRow(TableView tableView)
	{
		return detail != null ? detail.Count : 0;
	}
	
	private float GetItemHeight(TableView tableView, int index)
	{
		// Any index outside the list gets height 0.
		if (index >= 0 && index < GetNumOfRow(tableView)) {
			return detail[index].height;
		}
		
		return 0;
	}

}
