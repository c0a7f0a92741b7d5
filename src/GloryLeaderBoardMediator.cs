/*
 * Drives the glory leaderboard dialog. On creation it runs the tab handler for the leaderboard
 * tab, fills the type list and wires the table view's cell and row-count callbacks to
 * LeaderBoardPlayers. Each updateLeaderBoard notification replaces that list and reloads the
 * table. Picking a type sets leaderboardCurrentTab, which the filter and load-more handlers need
 * before they request pages from the LeaderBoardProxy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PrivetorUtilities;

public class GloryLeaderBoardMediator : DialogMediator<GloryLeaderBoardDialog>
{
	public new const string NAME = "GloryLeaderBoardMediator";
	
	private LeaderBoardProxy leaderBoardProxy;
	
	/// <summary>
	/// Set to Leaderboards when the GloryLeaderboards page opens and cleared on each dialog
	/// creation; being static, it is shared across instances.
	/// </summary>
	public static string currentTab;
	
	/// <summary>
	/// The type chosen in the type list; it stays null until one is clicked, and the filter and
	/// load-more handlers do nothing while it is null.
	/// </summary>
	private string leaderboardCurrentTab;
	
	/// <summary>
	/// The latest page list from updateLeaderBoard; while it is null the table reports no rows.
	/// </summary>
	private List<LeaderBoardPlayerVO> LeaderBoardPlayers;
	
	public GloryLeaderBoardMediator()
		: base(NAME, "glory_leaderboard_dialog")
	{
	}
	
	public override void OnRegister()
	{
		base.OnRegister();
		leaderBoardProxy = Facade.RetrieveProxy("LeaderBoardProxy") as LeaderBoardProxy;
	}
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated (request);
				
		// Cleared before page 0 is set up, which sets it again through changeTabHandler. The tab
		// already stands on its only page, so opening it raises no PageOpened: the handler is called.
		currentTab = null;
		DialogContentComponent.tab.PageOpened += new EventHandler<UIPageDataContainer.PageOpenedEventArgs>(changeTabHandler);
		
		changeTabHandler(DialogContentComponent.tab, new UIPageDataContainer.PageOpenedEventArgs(GloryLeaderBoardDialog.LEADERBOARD_TAB, 0));
		
		// The alliance entry is offered only when the player belongs to an alliance.
		List<string> listItems = new List<string>();
		if(PlayerProxy.Instance.PlayerVO.alliance == null)
		{
			listItems.Add(DI18n.T ("common.player"));
		}
		else
		{
			listItems.Add(DI18n.T ("common.player"));
			listItems.Add(DI18n.T ("common.alliance"));
		}
		DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.combox.items = listItems;
		DialogContentComponent.leaderBoardTypeSwapPanel.clickTypeListItemHandler = ClickLeaderBoardTypeItemHandler;
		DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.selectHandler = MightPageChangeFilter;
		// Rows past the player list become a load-more row whose click calls MightListEndHandler.
		DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.tableView.itemForRowAtIndexPath = ( tableView,  index)=>{
			return CellOfList(tableView,index,LeaderBoardPlayers,
			                  DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.LeaderBoardListItemTemplate,
			                  DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.LeaderBoardListItemMoreTemplate,MightListEndHandler,null);
		};
		DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.tableView.numOfRows = ( tableView)=>{
			return GetTotalNum(LeaderBoardPlayers);
		};
	}
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> notificationInterests = base.ListNotificationInterests();
		
		notificationInterests.Add("updateLeaderBoard");
		
		return notificationInterests;
	}
	
	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
		
		switch (notification.Name)
		{
		case "updateLeaderBoard":
			// A body that is not a List<LeaderBoardPlayerVO> becomes null here, so the table
			// reloads with no rows.
			DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.UpdateList(notification.Body as List<LeaderBoardPlayerVO>, leaderBoardProxy.latestVO);
			LeaderBoardPlayers = notification.Body as List<LeaderBoardPlayerVO>;
			DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.tableView.ReloadData();
			break;
		}
	}
	
	private void changeTabHandler(object sender, UIPageDataContainer.PageOpenedEventArgs e)
	{
		// Only the GloryLeaderboards page acts; it resets the list and requests page 1 of this
		// week's might board with the player filter.
		switch (e.PageID)
		{
		case "GloryLeaderboards":
			currentTab = "Leaderboards";
			DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.Init();
			leaderBoardProxy.LoadLeaderBoardList(LeaderBoardResponse.MIGHT_TYPE
			                                     , 1
			                                     , LeaderBoardResponse.PER_PAGE
			                                     , LeaderBoardResponse.THIS_WEEK
			                                     , LeaderBoardResponse.FILTER_PLAYER, "chrome", true);
			break;
		}
	}
	
	/// <summary>
	/// Reloads from page 1 of the chosen type with the newly selected filter.
	/// </summary>
	private void MightPageChangeFilter(string filter)
	{
		if(leaderboardCurrentTab == null)
		{
			return;
		}
		
		leaderBoardProxy.LoadLeaderBoardList(leaderboardCurrentTab, 1, LeaderBoardResponse.PER_PAGE, LeaderBoardResponse.THIS_WEEK
		                                     , filter, "chrome", true);
	}
	
	private void MightListEndHandler(object sender, EventArgs e){
		if(leaderboardCurrentTab == null)
		{
			return;
		}
		// Requests the page after the one latestVO last held, keeping the combo's filter.
		leaderBoardProxy.LoadLeaderBoardList(leaderboardCurrentTab, leaderBoardProxy.latestVO.leaderboard.leaderboard_params.page + 1, LeaderBoardResponse.PER_PAGE, LeaderBoardResponse.THIS_WEEK
		                                     , DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.selectFilter, "chrome", false);
	}
	
	private ListItem CellOfList(TableView tableView, int index, List<LeaderBoardPlayerVO> content, IListItem itemTemplate, IListItem itemMoreTemplate, EventHandler<ListItem.ItemEventArgs> moreHandler, EventHandler<ListItem.ItemEventArgs> clickHandler){
		// Indexes inside the list get a player cell, and the one past it a load-more cell; both
		// reuse dequeued items and create from the template only when none is free.
		if(index<content.Count)
		{
			LeaderBoardListItem item= tableView.DequeueReusableItem(LeaderBoardListItem.TypeName) as LeaderBoardListItem;
			if(item==null){
				item = tableView.CreatNewItem(itemTemplate) as LeaderBoardListItem;
				// Handlers are attached only when an item is created, so a reused item keeps a
				// single subscription.
				if (clickHandler != null)
				{
					item.clickItemHandler += clickHandler;
				}
			}
			item.Data=content[index];
			return item;
		}else{
			TableViewItemMore item= tableView.DequeueReusableItem(TableViewItemMore.TypeName) as TableViewItemMore;
			if(item==null){
				item = tableView.CreatNewItem(itemMoreTemplate) as TableViewItemMore;
				item.clickItemHandler+= moreHandler;
				item.loadMoreLabel.color = new Color(255/255f,217/255f,145/255f);
			}
			// Reset on every use, since a reused load-more item may carry an earlier state.
			item.state=TableViewItemMore.State.Normal;
			return item;
		}
		
	}
	
	private int GetTotalNum(List<LeaderBoardPlayerVO> content){
		// Any missing link in the proxy's latest response counts as no rows.
		if(content == null || leaderBoardProxy == null 
		    || leaderBoardProxy.latestVO == null 
		    || leaderBoardProxy.latestVO.leaderboard == null 
		    || leaderBoardProxy.latestVO.leaderboard.leaderboard_params == null){
			return 0;
		}
		int curpage = leaderBoardProxy.latestVO.leaderboard.leaderboard_params.page;
		int totalpage = leaderBoardProxy.latestVO.leaderboard.leaderboard_params.total_page;
		// One extra load-more row is added while pages remain: 20 entries on page 1 of 3 give 21
		// rows, and on page 3 of 3 give 20; an empty list gives 0.
		if(curpage == totalpage || content.Count == 0)
		{
			return content.Count;
		}
		return content.Count+1;
	}
	
	private void ClickLeaderBoardTypeItemHandler(string type, string title)
	{
		// Gain/loss display and the filter combo default to on; the exp type turns off both, and
		// the glory type turns off the combo. Types not listed keep the previous help key.
		DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.GainLoss=true;
		bool showcob = true;
		if(type == LeaderBoardResponse.MIGHT_TYPE)
		{
			DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.GetComponent<HelpButtonManager>().I18NHelpKey = "info.leaderboard.might.desc";
		}
		else if(type == LeaderBoardResponse.MIGHT_GAINED_TYPE)
		{
			DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.GetComponent<HelpButtonManager>().I18NHelpKey = "info.leaderboard.desc";
		}
		else if(type == LeaderBoardResponse.TROOP_KILLED_TYPE)
		{
			DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.GetComponent<HelpButtonManager>().I18NHelpKey = "info.leaderboard.troopskilled.desc";
		}
		else if(type == LeaderBoardResponse.EXP_TYPE)
		{
			DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.GetComponent<HelpButtonManager>().I18NHelpKey = "info.leaderboard.exp.desc";
			DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.GainLoss=false;
			showcob = false;
		}
		else if(type == LeaderBoardResponse.GLORY_TYPE)
		{
			DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.GetComponent<HelpButtonManager>().I18NHelpKey = "info.leaderboard.glory.desc";
			showcob = false;
		}
		
		DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.SetCombox(showcob);
		// Stored so the filter and load-more handlers can request this type.
		leaderboardCurrentTab = type;
		// Sets the static of LeaderBoardMediator, not this class's currentTab.
		LeaderBoardMediator.currentTab = "Leaderboards";
		DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.title.text = title;
		DialogContentComponent.leaderBoardTypeSwapPanel.mightPage.Init();
		// Restarts at page 1 with the player filter, whatever the combo currently shows.
		leaderBoardProxy.LoadLeaderBoardList(type
		                                     , 1
		                                     , LeaderBoardResponse.PER_PAGE
		                                     , LeaderBoardResponse.THIS_WEEK
		                                     , LeaderBoardResponse.FILTER_PLAYER, "chrome", true);
	}
}
