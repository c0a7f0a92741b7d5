/*
 * Shows alliance search results in a table view. The list arrives either in the dialog-opening
 * request data or in a "searchAllianceByField" notification. If the panel is closed, the
 * notification opens it with the list as request data; if it is open, the list is replaced in
 * place. Before each reload, the leading entries get match-star ratings. The table pulls its row
 * count and cells from CellOfList and GetTotalNum. The filter and view-all buttons open other
 * dialogs, tapping a row opens alliance details, and each of these actions logs a step through the
 * alliance proxy.
 */
using System;
using System.Collections.Generic;

public class SearchResultAlliancePanelMediator: DialogMediator<SearchResultAlliancePanel>
{
	public const string NAME = "SearchResultAllianceMediator";

	/// <summary>
	/// This field is filled on the first read of dialogProxy, and _allianceProxy below works the
	/// same way.
	/// </summary>
	public DialogsProxy _dialogProxy;
	
	public AllianceProxy _allianceProxy;
	
	/// <summary>
	/// The list is null until UpdateData gets a dictionary, and both table callbacks allow for
	/// that.
	/// </summary>
	private List<AllianceVO> alliances;

	public SearchResultAlliancePanelMediator() : base(NAME, "searchAllianceResultPanel")
	{
	}
	
	protected override void OnDialogCreated (DialogOpeningRequestVO request)
	{
		base.OnDialogCreated (request);

		DialogContentComponent.InitUI();
		DialogContentComponent.ViewFilterHandler += HandleDialogContentComponentViewFilterHandler;
		DialogContentComponent.ViewAllAllianceHandler += HandleDialogContentComponentViewAllAllianceHandler;
		// The callbacks are wired before UpdateData so the reload inside it can ask for the row
		// count and cells.
		DialogContentComponent.tableView.itemForRowAtIndexPath = CellOfList;	
        DialogContentComponent.tableView.numOfRows = GetTotalNum;
		// Request data that is not a Dictionary<string,object> becomes null and leaves the list as
		// it was.
		UpdateData(request.Data as Dictionary<string,object>);
			
		
	}
	
	private void UpdateData(Dictionary<string, object> dic)
	{
		
		if(dic != null)
		{
			// The whole list is replaced. The "alliancelist" key must be present, because the
			// indexer throws KeyNotFoundException otherwise.
			alliances = dic["alliancelist"] as List<AllianceVO>;
			processAlliances();
			DialogContentComponent.tableView.ReloadData();
		}	
	}			
	
	private void processAlliances()
	{
		// Stars follow position: indexes 0–1 get 5, and indexes 2–4 get 4. With 7 results that
		// gives 5,5,4,4,4, and the last two keep their existing matchStar.
		for(int i = 0; i < alliances.Count; i++)
		{
			if(i<2)
			{
				alliances[i].matchStar = 5;
			}
			else if(i>=2 && i<5)
			{
				alliances[i].matchStar = 4;
			}
		}
	}
	
	private  void HandleDialogContentComponentViewFilterHandler(object sender,EventArgs e)
	{	
		dialogProxy.OpenDialog("joinAllianceSelectPanel");
		allianceProxy.SaveAllianceStepLogs("view_filter_alliance");
	}
	
	private void HandleDialogContentComponentViewAllAllianceHandler(object sender,EventArgs e)
	{
		// This panel is closed by its own ID before the browse panel opens.
		dialogProxy.CloseDialogByID ("searchAllianceResultPanel");
		dialogProxy.OpenDialog("browseAlliancePanel");
		allianceProxy.SaveAllianceStepLogs("view_all_alliance");
	}
	
	private void HandleDialogContentComponentresultListclickItemHandler (object sender, ListItem.ItemEventArgs e)
	{	
		// The view-all flag is cleared before the details dialog opens with the tapped alliance
		// under "vo".
		allianceProxy.isViewAllAlliance = false;
		Dictionary<string,object> dic = new Dictionary<string, object>();
		dic["vo"] = e.body as AllianceVO;
		dialogProxy.OpenDialog("allianceDetailsInfo",dic);
		allianceProxy.SaveAllianceStepLogs("click_recommend_alliance_item");
	}
		
	private DialogsProxy dialogProxy
	{
		get 
		{
			if (_dialogProxy== null) 
			{
				_dialogProxy = Facade.RetrieveProxy ("dialogs") as DialogsProxy;	
			}
			return _dialogProxy;
		}
	}
	
	private AllianceProxy allianceProxy
	{
		get 
		{
			if (_allianceProxy== null) 
			{
				_allianceProxy = Facade.RetrieveProxy ("AllianceProxy") as AllianceProxy;
			}
			return _allianceProxy; 
		}
	}

	/// <summary>
	/// Lists the notification interests.
	/// </summary>
	/// <returns>The notification interests.</returns>
	public override IList<string> ListNotificationInterests()
	{
		IList<string> result = base.ListNotificationInterests() ; 
		result.Add("searchAllianceByField") ;
		return result;
	}

	public override void HandleNotification (PureMVC.Interfaces.INotification notification)
	{	
		base.HandleNotification (notification);
		switch(notification.Name)
		{
		case "searchAllianceByField":
			
		
			Dictionary<string, object> data = new Dictionary<string, object>();
			data["alliancelist"] = notification.Body as List<AllianceVO>;

			// A closed panel is opened with the results.
			if(!DialogOpened)
			{
				dialogProxy.OpenDialog("searchAllianceResultPanel",data);
			}
			else
			{
				// An open panel keeps its place, and only the list is replaced and the table
				// reloaded.
				UpdateData(data);
			}
			break;
	
		default:
			break;
			
		}
	}
	
	#region TableView
	
	private ListItem CellOfList(TableView tableView, int index)
	{
		// Recycled cells are reused. Only freshly created cells get the click handler, so each
		// cell is subscribed once.
		SearchAllianceResultItem resultItem = tableView.DequeueReusableItem(SearchAllianceResultItem.TypeName) as SearchAllianceResultItem;
		if (resultItem == null)
		{
		
			 resultItem = tableView.CreatNewItem(DialogContentComponent.itemTemplate) as SearchAllianceResultItem;
			resultItem.clickHandler += HandleDialogContentComponentresultListclickItemHandler;
		}

		// An index outside the list leaves the cell showing its previous data.
		if(alliances != null && index < alliances.Count)
		{
			resultItem.Data = alliances[index];
			resultItem.UpdateContent();
		}

		return resultItem;
	}
	
	private int GetTotalNum(TableView tableView)
	{	
		
		// There are zero rows until a list has been received.
		return alliances != null ? alliances.Count : 0;
	}
	
	#endregion
}
