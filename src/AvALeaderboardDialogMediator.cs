/*
 * Runs the AvA leaderboard dialog. It fills a TableView with alliance rankings from AvAProxy and
 * fills the banner for the player's own alliance. OnDialogCreated installs the table callbacks and
 * button handlers, shows placeholder labels and checks sign-up. A successful check stores the
 * tier, opens that tier's page and sends avaUpdateLeaderboardAllianceRank, and
 * HandleDialogNotification answers it by writing rank, name, score, realm and flag from the last
 * sign-up result. Paging goes through ChangeCurrentIndex, and a trailing "more" row requests
 * further rows for the current page.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using PrivetorUtilities;
using UnityEngine;

public class AvALeaderboardDialogMediator : DialogMediator<AvALeaderboardDialog>
{
    public new const string NAME = "AvALeaderboardDialog";

    private AvALeaderboardDialog leaderboardDlg;
    private DialogsProxy dialogsProxy ;
    
    /// <summary>
    /// Null until the first ChangeCurrentIndex response is applied; GetTotalNum reports zero rows
    /// until then.
    /// </summary>
    private AvAProxy.LeaderboardInfo contents;
    /// <summary>
    /// Starts at -1, so any non-negative first index triggers a load.
    /// </summary>
    private int currentIndex=-1;
    public TableViewItemMore LeaderBoardListItemMoreTemplate;

    public AvALeaderboardDialogMediator()
        : base(NAME, "AvA_Leaderboard")
    {
    }
    
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
	    // Cached for HandleClickGotoAvAView. The sign-up callback below looks the proxy up again.
	    dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        leaderboardDlg = request.DialogTypeTemplate.Dialog.Content.GetComponent<AvALeaderboardDialog>();
        leaderboardDlg.tableView.itemForRowAtIndexPath = CellOfList;
        leaderboardDlg.tableView.numOfRows = GetTotalNum;
        leaderboardDlg.changeCurrentIndex += ChangeCurrentIndex;
        leaderboardDlg.tableView.heightForRowAtIndexPath = ItemHeight;
	    leaderboardDlg.tableView.GetTotalHeight = getTotalHeight;
        leaderboardDlg.OnClickAvADetail += HandleClickAvADetail;
	    leaderboardDlg.OnClickAvAReward += HandleClickAvAReward;
	    leaderboardDlg.OnClickGotoAvAView += HandleClickGotoAvAView;
	    
	    leaderboardDlg.LABEL_PLAYER_RANK.text = "...";
	    leaderboardDlg.LABEL_PLAYER_ALLIANCE_NAME.text = "...";
	    leaderboardDlg.LABEL_PLAYER_SCORE.text = "...";
	    leaderboardDlg.LABEL_PLAYER_REALM.text = "...";
	    AvAProxy ava = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
	    Dialog.Title = DI18n.T("ava." + ava.AvAStatus.name + ".name");
	    ava.BattleDelegate.CheckSignUp(delegate(AvABattleDelegate.SignUpResult signUpResult)
		{
	    	if (signUpResult != null)
			{
	    		// A no_ava_event error shows a notice and closes AvA instead of filling the
	    		// dialog. The remaining updates apply only if the leaderboard is still open when
	    		// the asynchronous result arrives.
	    		if(signUpResult.ava_error != null && signUpResult.ava_error == "no_ava_event")
	    		{
	    			ava.BattleDelegate.ShowErr(DI18n.T("infobar.name.noticebar"));
	    			ava.CloseAvA();
	    			
	    			return;
	    		}
	    		
	    		var d = Facade.RetrieveProxy("dialogs") as DialogsProxy;
	    		if (d.IsDialogOpened("AvA_Leaderboard"))
				{
	    			ava.MyTier = signUpResult.tier;
					ava.BattleDelegate.LastRoundIdOnEnterMap = signUpResult.event_round_id;
					leaderboardDlg.OpenPageAt(ava.MyTier);
					SendNotification("avaUpdateLeaderboardAllianceRank");
					// Tier is zero-based: tier 0 reads the key ava.tier1.name, and that text fills
					// the tier parameter of the tip.
					var s = DI18n.T("ava.tier" + (ava.MyTier+1) + ".name");
					var parameters = new Dictionary<string, object>();
		            parameters.Add("tier", s);
		            leaderboardDlg.LABEL_PLAYER_TIER_TIP.text = DI18n.T("ava.alliance.tier", parameters);
				}
			}
	    });
    }
	
	public float getTotalHeight()
	{
		return leaderboardDlg.tableView.getTotalHeight();
	}

    public AvALeaderboardDialog LeaderboardDialog
    {
        get
        {
            return leaderboardDlg;
        }
    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> notificationInterests = base.ListNotificationInterests();
        notificationInterests.Add("avaUpdateLeaderboardAllianceRank");
        return notificationInterests;
    }
    
    public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
		
		AvAProxy proxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
		
		switch (notification.Name)
		{
		    case "avaUpdateLeaderboardAllianceRank":
		    {
		        AvABattleDelegate.SignUpResult data = proxy.BattleDelegate.LastSignUpResult;
                if (data != null)
                {
                    //update ava leaderboard banner
                    if (leaderboardDlg.LABEL_PLAYER_RANK == null || data.my_alliance_rank == null) break;
                    // Rank is zero-based and a negative rank shows NA, so rank 0 displays as 1 and
                    // rank 4 as 5. The break above leaves the banner untouched when the label or
                    // the rank is missing.
                    leaderboardDlg.LABEL_PLAYER_RANK.text = data.my_alliance_rank.rank >= 0? "" + (data.my_alliance_rank.rank+ 1): "NA";
					leaderboardDlg.LABEL_PLAYER_ALLIANCE_NAME.text = data.my_alliance_rank.ava_alliance.name;
					leaderboardDlg.LABEL_PLAYER_SCORE.text = "" + data.my_alliance_rank.score;
					leaderboardDlg.LABEL_PLAYER_REALM.text = "(" + findRealmName("" + data.my_alliance_rank.realm_id) + ")";
                    if (data.my_alliance_rank.ava_alliance.flag != null)
                    {
                        leaderboardDlg.MY_ALLIANCE_FLAG.SetFlag(data.my_alliance_rank.ava_alliance.flag);
                    }
                }
		    }
		        break;
		}
	}
	
	private void ChangeCurrentIndex(int index, bool showLoadingScreen = true)
	{
		// Requests for the index already loaded are ignored. A response is applied only while
		// AvA_Leaderboard is open. It takes the proxy's LeaderboardData instead of the callback
		// argument, resets the scroll, records the index and reloads.
		if(currentIndex == index) return;
		AvAProxy avaProxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
		avaProxy.RequestLeaderboardData(index, delegate(AvAProxy.LeaderboardInfo obj) {
            if ((Facade.RetrieveProxy("dialogs") as DialogsProxy).IsDialogOpened("AvA_Leaderboard"))
            {
                contents = avaProxy.LeaderboardData;
                leaderboardDlg.tableView.ResetPosition();
                currentIndex = index;
                leaderboardDlg.tableView.ReloadData();
            }
		}, showLoadingScreen);
	}

    private string findRealmName(string Id)
    {
        AvAProxy avaProxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
        for (int i = 0; i < avaProxy.Realms.Count; i++)
        {
            // Ids are compared as strings. With no match, a fallback text containing the id is
            // returned, so CellOfList's empty check catches only a realm whose name is empty.
            if ("" + avaProxy.Realms[i].id == Id) return avaProxy.Realms[i].name;
        }
        return "Unknown Id: " + Id;
    }
	
	ListItem CellOfList(TableView tableView, int index)
	{
		// Rows inside the loaded list show a 1-based rank with name, realm, score and flag. Any
		// other index, which is the trailing row GetTotalNum adds, gets a "more" item reset to its
		// normal state.
		if (index >= 0 && index < contents.list.Count)
		{
			AvALeaderboardListItem listItem = tableView.DequeueReusableItem( AvALeaderboardListItem.TypeName ) as AvALeaderboardListItem;
			if( listItem == null )
				listItem = tableView.CreatNewItem( leaderboardDlg.itemTemplate ) as AvALeaderboardListItem;
			
			AvALeaderboardListItem.ItemData d = new AvALeaderboardListItem.ItemData();
			d.m_id = "" + (index + 1);
			d.m_name = contents.list[index].name;
			d.m_realmName = findRealmName("" + contents.list[index].rid);
            if (string.IsNullOrEmpty(d.m_realmName)) d.m_realmName = "" + contents.list[index].rid;
			d.m_score = "" + contents.list[index].score;
            d.m_flag = contents.list[index].flag;
			
			listItem.Data = d;
			listItem.UpdateContent();
			return listItem;

		}
		
		TableViewItemMore listItem1 = tableView.DequeueReusableItem( TableViewItemMore.TypeName ) as TableViewItemMore;
		if( listItem1 == null )
			listItem1 = tableView.CreatNewItem( leaderboardDlg.LeaderBoardListItemMoreTemplate ) as TableViewItemMore;
		
		listItem1.state = TableViewItemMore.State.Normal;
		
		// The handler is removed before it is added, so a reused row keeps a single handler.
		listItem1.clickItemHandler -= HandleMoreItemClick;
		listItem1.clickItemHandler += HandleMoreItemClick;
		return listItem1;
	}

	private void HandleMoreItemClick(object target, ListItem.ItemEventArgs eventArgs)
	{
		AvAProxy avaProxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
	    // Asks for more rows for the current page, passing the current row count, and then reloads
	    // the table.
	    avaProxy.RequestLeaderboardData(currentIndex, contents.list.Count, delegate {
			leaderboardDlg.tableView.ReloadData();
	    });
	}

	void HandleItemFoldHandler(object sender, ListItem.ItemEventArgs e)
	{
		leaderboardDlg.tableView.ReloadData();
		leaderboardDlg.tableView.VisibleItems.ForEach(delegate(IListItem i) {
		});
	}
    
    int GetTotalNum(TableView tableView)
    {
		if (contents == null || contents.list == null) return 0;
		AvAProxy avaProxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
		// Example: if the last download returned 20 items and the list holds 40, the table has 41
		// rows; with 15 items it has exactly the list count.
		if(avaProxy.LastLeaderboardItemsDownloaded < 20)//如果已经拿到了全部的alliance，就不显示more按钮
			return contents.list.Count;
		return contents.list.Count + 1;
        
	}
    
    private void HandleClickAvADetail(object sender, System.EventArgs e)
	{
		leaderboardDlg.DetailHelpDialog.SetActive(true);
	}
	  
	private void HandleClickAvAReward(object sender, System.EventArgs e)
	{
        // The navigation's current page index is passed as text and clamped so that a negative
        // index becomes "0".
        string secondId =
            System.Math.Max(0, DialogContentComponent.Navigation.CurrentPageIndex).ToString();
        this.DialogsProxy.OpenDialog("AvA_season_rewards", secondId);
	}
	
	public void HandleClickGotoAvAView(object sender, System.EventArgs e)
	{
	    AvAProxy avaProxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
	    leaderboardDlg.onClickAvAButton(this, avaProxy, dialogsProxy);
	}
	
	public float ItemHeight(TableView tableView,int index)
	{
		// Every row, including the "more" row, has a fixed height of 75.
		return 75f;
	}
}
