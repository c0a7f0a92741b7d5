/*
 * Drives the panels shown to a player with no alliance and decides when to pop them up unprompted.
 * On creation it closes itself if the player already has an alliance, wires the panel buttons to
 * join, create or list actions on the alliance proxy, and shows the top alliance. JOB_UPDATED runs
 * JobUpdate, which opens the panels when the city and player meet the pop conditions, or sets
 * waitforPop when another dialog is open. The next close-dialog notification that leaves no dialog
 * open then performs the deferred pop. prePopTime records each pop so that pops are spaced at
 * least 3*3600 apart in server time.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;
using System.Collections;

public class NoAllianceMediator : DialogMediator<NoallianceBase>
{
	public const string NAME = "NoAllianceMediator";	
	private DialogsProxy dialogProxy;
	private AllianceProxy allianceProxy;
	private AllianceGiftProxy giftProxy;
	/// <summary>
	/// Set when a pop is due while another dialog is open. The close-dialog notification clears it,
	/// and while it is set JobUpdate returns early.
	/// </summary>
	private bool waitforPop = false;
	/// <summary>
	/// Starts at 0, so until a pop is recorded the spacing check compares against zero.
	/// </summary>
	private int prePopTime = 0;

	public NoAllianceMediator() : base(NAME, new string[] { 
		"noAlliancePanel",
		"noAllianceNocommendPanel"
	})
    {
    }
	
    /// <summary>
    /// Each proxy reference is fetched from the facade on first use and cached.
    /// </summary>
    public DialogsProxy DialogProxyRef
    {
        get
        {
			if(dialogProxy == null) dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
			return dialogProxy;
        }
    }	
	
	public AllianceProxy AllianceProxyRef
	{
		get
		{
			if( allianceProxy == null ) allianceProxy = Facade.RetrieveProxy( "AllianceProxy" ) as AllianceProxy;
			return allianceProxy;
		}
	}

	public AllianceGiftProxy AllianceGiftProxyRef
	{
		get
		{
			if( giftProxy == null ) giftProxy = Facade.RetrieveProxy( "AllianceGiftProxy" ) as AllianceGiftProxy;
			return giftProxy;
		}
	}

	#region Lifecycle methods
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		// A player already in an alliance has the dialog closed before base setup runs, so no
		// handlers are attached.
		if (PlayerProxy.Instance.PlayerVO.alliance != null)
		{
			this.DialogsProxy.CloseCurrentDialog();
			return;
		}

		base.OnDialogCreated(request);
		
		// The open panel decides the wiring: in the no-recommendation panel, the join button
		// requests the alliance list instead of joining topAlliance.
		if(DialogsProxy.IsDialogOpened("noAlliancePanel")) {
			NoAlliancePanel panel = DialogContentComponent as NoAlliancePanel;
			panel.OnJoinAllianceClicked += HandleDialogContentComponentOnJoinAllianceClicked;
			panel.OnCreateAllianceClicked += HandleDialogContentComponentOnCreateAllianceClicked;
			panel.OnAllianceListClicked += HandleDialogContentComponentOnAllianceListClicked;
		} else if(DialogsProxy.IsDialogOpened("noAllianceNocommendPanel")) {
			NoAllianceNoRecommendPanel panel = DialogContentComponent as NoAllianceNoRecommendPanel;
			panel.OnJoinAllianceClicked += HandleDialogContentComponentOnAllianceListClicked;
			panel.OnCreateAllianceClicked += HandleDialogContentComponentOnCreateAllianceClicked;
		}
		DialogContentComponent.OnDialogCreated();

		AllianceVO topAlliance = AllianceProxyRef.topAlliance;
		DialogContentComponent.UpdateAlliance( topAlliance, AllianceGiftProxyRef.IsGiftFeaturedOpen );
	}
	
	void HandleDialogContentComponentOnCreateAllianceClicked (object sender, EventArgs e)
	{
		AllianceProxyRef.SaveAllianceStepLogs("enter_create_alliance");
		DialogProxyRef.OpenDialog("createAlliancePanel");
	}
	
	void HandleDialogContentComponentOnJoinAllianceClicked (object sender, EventArgs e)
	{
		// Joins the top alliance shown on the panel, so topAlliance must already be loaded.
		AllianceProxyRef.JoinAlliance( AllianceProxyRef.topAlliance.id );
		AllianceProxyRef.SaveAllianceStepLogs("enter_join_alliance");
	}
	
	void HandleDialogContentComponentOnAllianceListClicked (object sender, EventArgs e)
	{
		// Get player preferences and request list.
		Dictionary<string, int[]> preferences = new Dictionary<string, int[]>();
		// Saved tag and time preferences are passed as the filters for the recommended alliance
		// request.
		preferences["tags"] = GameSettings.GetAllianceTags();
		preferences["availablities"] = GameSettings.GetAllianceTimes();
		    
		AllianceProxyRef.RecommendedAlliances( preferences["tags"],
		                                       preferences["availablities"] );
		
		AllianceProxyRef.SaveAllianceStepLogs("enter_alliance_list");
	}
	
	#endregion
	
	#region INotificationHandler
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> list = base.ListNotificationInterests();
		list.Add("JOB_UPDATED");
		list.Add("noalliancedataloaded");
		return list;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);		
		switch (notification.Name)
		{
		case "noalliancedataloaded":
			if(DialogsProxy.IsDialogOpened("noAlliancePanel"))
			{
				AllianceVO topAlliance = AllianceProxyRef.topAlliance;
				
				DialogContentComponent.UpdateAlliance( topAlliance, AllianceGiftProxyRef.IsGiftFeaturedOpen );
			}			
			break;
        case "JOB_UPDATED":
            JobUpdate();
            break;
        case "dialogSystem_closeCurrentDialog":
			// The deferred pop fires only once no dialog remains open. A close whose type is
			// noAlliancePanel still clears the wait and records the time, but opens nothing.
			if(waitforPop && !DialogProxyRef.HasOpenedDialog)
			{
				waitforPop = false;
				prePopTime = ApplicationVO.CurrentServerTime;
				if( notification.Type != "noAlliancePanel" )
					OpenDialog();
			}
            break;
		default:
			break;
		}
	}
	#endregion
	private bool IsMatchPopCondition(JobVO job)
	{
		int timeNow = ApplicationVO.CurrentServerTime;
		int appLaunchTime =  ApplicationVO.ConvertToServerTime(ApplicationVO.appLaunchTime);
		// True only for a job that started after app launch and 10 to 15 seconds ago, inclusive.
		// For example, a job started at 1000 passes at server times 1010 through 1015.
		if(job!=null && (job.start_at - appLaunchTime) >0 &&(timeNow - job.start_at) >= 10   &&(timeNow - job.start_at) <= 15 )
			return true;
		return false;
	}
	
	private void OpenDialog()
	{
		PlayerProxy playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
		// The alliance is checked again because the player may have joined one while the pop was
		// waiting.
		if(playerProxy.PlayerVO.alliance == null)
			AllianceProxyRef.OpenNoAllianceUI();
	}
	
	public void JobUpdate()
	{
		if(waitforPop)
			return;
		bool match = CityProxy.GetInstance().City.IsMatchAlliancePopCondition();
		PlayerVO playerVo =  PlayerProxy.Instance.PlayerVO;
		int serverTime = ApplicationVO.CurrentServerTime;
		// All four conditions must hold: the city pop condition, player level 3 or more, no more
		// than 259200 since install, and at least three hours since prePopTime.
		if(match && (playerVo.level >= 3) && ( serverTime - playerVo.installed_timestamp <= 259200) && (serverTime - prePopTime)>=3*3600)//3 hours
		{
			if(!DialogProxyRef.HasOpenedDialog)
			{
				prePopTime = ApplicationVO.CurrentServerTime;
				OpenDialog();
			}
			else
			{
				waitforPop = true;
			}
		}
	}
}
