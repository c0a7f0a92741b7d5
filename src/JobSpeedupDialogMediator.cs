/*
 * Lets the player shorten a running job by paying rubies, by using an owned or purchasable
 * speed-up item, or, for building jobs, by taking a free speed-up. OnDialogCreated takes the JobVO
 * from the request, fills speedUpItemList, and wires the table view and the instant button. Each
 * action handler calls the server or a proxy. On success it applies the new run_at through
 * UpdateSpeedUpEffects, refreshes the job notification and, except on the free path, runs
 * SendJobComplete. Notifications keep the job, the item rows and the ruby label current, and close
 * the dialog once the job disappears or completes. InstantReturn holds back that close while an
 * instant or free request is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using PrivetorUtilities;
using UnityEngine;


public class JobSpeedupDialogMediator : DialogMediator<JobSpeedupDialog>
{
	public new const string NAME = "jobSpeedupDialog";
	
	/// <summary>
	/// Rows shown in the table. Index 0 may hold the locally built free item, which UpdateItems
	/// keeps when it reloads the rest.
	/// </summary>
	private ArrayList speedUpItemList;
	private JobVO currentJobVo = null;
	
	private DialogsProxy currentDialogProxy = null;
	
	/// <summary>
	/// Stays -1 until a job is opened. The CityUpdated and JobCompleted handlers compare against it
	/// to decide whether to close.
	/// </summary>
	private long currentJobId = -1;

	/// <summary>
	/// The row built by InsertFreeItem, kept so that a FreeSpeedUpChanged notification can retitle
	/// it in place.
	/// </summary>
	private ShopItemVO freeShopItem;
    
    /// <summary>
    /// False while an instant or free speed-up request awaits its reply. PrepareCloseDialog will
    /// not close the dialog while it is false.
    /// </summary>
    private bool InstantReturn = true;

	public JobSpeedupDialogMediator ()
		: base(NAME, NAME)
	{
	
	}
	
	public override void OnRegister ()
	{
		base.OnRegister ();
		// Cached once at registration. CloseDialog reaches it through CurrentDialogProxy, and
		// UpdateItems uses the field directly.
		currentDialogProxy = Facade.RetrieveProxy (DialogsProxy.NAME) as DialogsProxy;
	}
	
	protected override void OnDialogCreated (DialogOpeningRequestVO request)
	{
		base.OnDialogCreated (request);
		
		if (request.Data != null) {
            // Reset on each opening so that a pending flag or free row from an earlier job does
            // not carry over.
            InstantReturn = true;
			freeShopItem = null;
			CurrentJobVo = (JobVO)request.Data;
			if (CurrentJobVo != null) {
				DialogContentComponent.lblGemNum.text = Utils.FormattedNumber (PlayerProxy.Instance.PlayerVO.rubies);
				// The table callbacks are set before UpdateItems, which reloads the table through
				// them.
				DialogContentComponent.tableView.itemForRowAtIndexPath = CellOfList;
				DialogContentComponent.tableView.numOfRows = GetTotalNum;
				DialogContentComponent.OnInstantHandler += HandleOnInstantHandler;
				// The list is filled before UpdateItems, which reads speedUpItemList.Count and
				// index 0 and would fail on a null list.
				speedUpItemList = ItemProxy.getInstance ().GetSpeedUpsFor (CurrentJobVo);
				currentJobId = CurrentJobVo.id;
				UpdateItems ();
				March march = CurrentJobVo.GetMarch(CityProxy.GetInstance().City);
				// The march panel is shown only when the job resolves to a march in the current
				// city and the march speed-up feature flag is on.
				if (march != null && ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.MARCH_SPEED_UP))
				{
					DialogContentComponent.initMarchDialog();
					(Dialog as PopupDialog).UpdateSize();
				}
				
				if (DialogContentComponent != null) {
					DialogContentComponent.CloseDialogHandler += CloseDialog;
					DialogContentComponent.RefreshJob (CurrentJobVo, false);
					// Only building jobs get the free speed-up row.
					if (CurrentJobVo != null && CurrentJobVo.queue == "building")  {
						InsertFreeItem();
					}
					DialogContentComponent.lblGemNum.text = Utils.FormattedNumber (PlayerProxy.Instance.PlayerVO.rubies);
					DialogContentComponent.isJobComplete = false;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Maps the job's queue to the warning point passed to RubyWarn. For example, "march" and
	/// "avamarch" both give InstantFinish_March. An unknown job id or an unlisted queue gives
	/// Default.
	/// </summary>
	public RubyWarn.WarnPoint GetRubyWarnPoint (long jobId)
	{
		JobVO job = CityProxy.instance.City.GetJob (jobId);
		
		if (job == null) {
			return RubyWarn.WarnPoint.Default;
		}
		
		RubyWarn.WarnPoint result = RubyWarn.WarnPoint.Default;
		
		switch (job.queue) {
		case "building":
			result = RubyWarn.WarnPoint.InstantFinish_Building;
			break;
		case "research":
			result = RubyWarn.WarnPoint.InstantFinish_Research;
			break;
		case "units":
			result = RubyWarn.WarnPoint.InstantFinish_Troop;
			break;
		case "recover_units":
			result = RubyWarn.WarnPoint.InstantFinish_Hosptial;
			break;
		case "march":
		case "avamarch":
			result = RubyWarn.WarnPoint.InstantFinish_March;
			break;
		case "dragon":
			result = RubyWarn.WarnPoint.InstantFinish_Dragon;
			break;
		}
		
		return result;
	}
	
	private void HandleOnInstantHandler (object sender, JobSpeedupDialog.SpeedUpEventArgs e)
	{
        // Taps are ignored while the dialog tween is still running. The item handlers and the free
        // handler use the same guard.
        if (!IsTweenComplete())
        {
            return;
        }

        // A free building job is finished through the free path, so no rubies are charged.
        if (CurrentJobVo != null && CurrentJobVo.queue == "building" && CurrentJobVo.IsFreeJob())
        {
            HandleFreeSpeedUpHandler();
            return;
        }

		// When the player has enough rubies, the request goes through RubyWarn's confirmation for
		// this queue before posting. Otherwise the payment list opens.
		if (VerifyRuby (e.rubys)) {
			Dictionary<string, string> parameter = new Dictionary<string, string> ();
			
			parameter ["job_id"] = e.jobId.ToString ();
			parameter ["rubies"] = e.rubys.ToString ();
			parameter ["period"] = e.remainingTime.ToString ();
			
			RubyWarn.WarnPoint point = GetRubyWarnPoint (e.jobId);
			
			RubyWarn.CheckAndExecute (point, e.rubys, delegate {
                // Cleared before the post so that a CityUpdated or JobCompleted arriving
                // mid-request only marks the job complete instead of closing the dialog under the
                // pending callback.
                InstantReturn = false;
                DServerConnection.instance.Post<InstantResponse> ("player_items/instant_speedup",
                                                                  parameter,
                                                                  delegate (InstantResponse response) {
                    InstantReturn = true;
					CityProxy.GetInstance ().Seed (response.result.city);
					PlayerProxy.Instance.Seed (response.result.player);
					
					// The last entry of speedupItemsByValue supplies the item type.
					// UpdateSpeedUpEffects reads that entry's SpeedUpEffects value only when the
					// job is no longer found in the city.
					int index = ItemsManifestProxy.itemsManifestVO.speedupItemsByValue.Count;
					UpdateSpeedUpEffects (CurrentJobVo, ItemsManifestProxy.itemsManifestVO.speedupItemsByValue [index - 1].name);
					UpdateJobNotification ();
					
					// Runs after UpdateSpeedUpEffects so that the completion check sees the
					// updated run_at.
					SendJobComplete ();
				});
			});
		} else {
			OpenPayMent("speedup");
		}
	}


    private bool IsTweenComplete()
    {
        return DialogContentComponent != null && DialogContentComponent.isTweenComplete;
    }

    public bool VerifyRuby (int needRuby)
	{
		// Equality counts as enough: 50 rubies against a cost of 50 returns true.
		return PlayerProxy.Instance.PlayerVO.rubies >= needRuby;
	}

    private void OpenPayMent(string source)
    {
		SendNotification(Constants.RequestPaymentList,source);
    }
	
	
	private void SendJobComplete ()
	{
		// so far regardless of jobType, as long as it is complelted, sent out the JOB_COMPLETED notification
		if (CurrentJobVo != null && CurrentJobVo.RemainingTime () <= 0) {
			SendNotification (Constants.JobCompleted, CurrentJobVo);
		}
	}
	
	private void HandleShopDlgshopListBuyItemHandler (object sender, System.EventArgs e)
	{
		
		ListItem.ItemEventArgs listItemArgs = e as ListItem.ItemEventArgs;
		// Calling the buyItem from PlayerProxy
		PlayerProxy playerProxy = Facade.RetrieveProxy (PlayerProxy.NAME) as PlayerProxy;
		playerProxy.BuyItem ((listItemArgs.body as ShopItemVO).name, (listItemArgs.body as ShopItemVO).tabType, StoreKitManager.TYPE_SPEED_UP);
	}
	
	private void UpdateJobNotification ()
	{
		NotificationProxy notificationProxy = Facade.RetrieveProxy (NotificationProxy.NAME) as NotificationProxy;
		notificationProxy.UpdateJobNotification (CurrentJobVo);
	}
	/*
	 *handle when buy and use item from sepuupDIalog 
	 */
	
	private void HandleBuyAndUseItem (object sender, System.EventArgs e)
	{
        // Buys and immediately uses the row's item in one PlayerProxy call. The request carries
        // the item type and this job's id, and the success callback applies the same follow-up
        // steps as the instant path.
        if (!IsTweenComplete())
        {
            return;
        }

		ListItem.ItemEventArgs listItemArgs = e as ListItem.ItemEventArgs;
		PlayerProxy playerProxy = Facade.RetrieveProxy (PlayerProxy.NAME) as PlayerProxy;
		
		string itemType = (listItemArgs.body as ShopItemVO).name;
		System.Collections.Generic.Dictionary<string, string> parameter = new System.Collections.Generic.Dictionary<string, string> ();
		parameter ["_method"] = "post";
		parameter ["item_type"] = itemType;
		parameter ["job_id"] = CurrentJobVo.id.ToString();
		playerProxy.BuyAndUse ((listItemArgs.body as ShopItemVO).name, parameter, "speedupDialog", StoreKitManager.TYPE_SPEED_UP, delegate {
			UpdateSpeedUpEffects (CurrentJobVo, itemType);
			UpdateJobNotification ();
			SendJobComplete ();
		});
	}


	private void HandleUseItem(object sender, System.EventArgs e)
	{
        // Uses an item the player already owns. Apart from that, it follows the same parameters
        // and follow-up steps as buying and using.
        if (!IsTweenComplete())
        {
            return;
        }

		
		ListItem.ItemEventArgs listItemArgs = e as ListItem.ItemEventArgs;
		
		PlayerProxy playerProxy = Facade.RetrieveProxy (PlayerProxy.NAME) as PlayerProxy;
		
		string itemType = (listItemArgs.body as ShopItemVO).name;
		System.Collections.Generic.Dictionary<string, string> parameter = new System.Collections.Generic.Dictionary<string, string> ();
		parameter ["_method"] = "post";
		parameter ["item_type"] = itemType;
		parameter ["job_id"] = CurrentJobVo.id.ToString();
		playerProxy.UseItem (itemType, parameter, delegate(ItemResponse vo) {
			UpdateSpeedUpEffects (CurrentJobVo, itemType);
			UpdateJobNotification ();
			SendJobComplete ();
		});
	}
	
	/// <summary>
	/// Prefers the run_at of the job as re-read from the city after the server update. For
	/// "avamarch" jobs that lookup is skipped. When no refreshed job is found, run_at is estimated
	/// locally from the item's effect. An effect below 1 is a fraction of the remaining time: with
	/// 0.5 and 600 remaining, run_at drops by floor(600 × 0.5) = 300. Any other effect value is
	/// subtracted from run_at directly, so 3600 lowers run_at by 3600.
	/// </summary>
	private void UpdateSpeedUpEffects (JobVO jobVo, string itemType)
	{
		SoundManager.Instance.PlaySound ("SFX/use_speedup", null, -1, false);
		JobVO refreshedJobVO = null;
		if( jobVo.queue != Constants.JobQueue.AVAMARCH ) {
			refreshedJobVO = CityProxy.GetInstance ().City.GetJob (CurrentJobVo.id);
		}
		
		if (refreshedJobVO == null) {
			float speedEffect = (float) ItemsManifestProxy.itemsManifestVO.SpeedUpEffects[itemType];
			int runAt = jobVo.run_at;
			
			if (speedEffect < 1.0f) {
				// 1 = 100% speed which means it's time will be set to now, number less than 1 is percentage
				int remainTime = jobVo.RemainingTime();
				runAt = jobVo.run_at - Convert.ToInt32(Math.Floor(remainTime * (1-speedEffect)));				
			} else {
				runAt = jobVo.run_at - Convert.ToInt32((float)ItemsManifestProxy.itemsManifestVO.SpeedUpEffects[itemType]);
			}
			
			jobVo.run_at = runAt;
		} else {
			jobVo.run_at = refreshedJobVO.run_at;
		}
		
		if (DialogContentComponent != null) {
			DialogContentComponent.RefreshJob (jobVo, true);
		}
		// For AvA marches the new run_at is copied into BattleDelegate. This relies on MarchJobs
		// and AvAMarches sharing the same index for the same march.
		if( jobVo.queue == Constants.JobQueue.AVAMARCH ) {
			AvAProxy avaProxy = ApplicationFacade.Instance.RetrieveProxy( AvAProxy.NAME ) as AvAProxy;
			for( int i = 0; i < avaProxy.BattleDelegate.MarchJobs.Count; i++ ) {
				if( avaProxy.BattleDelegate.MarchJobs[ i ].id == jobVo.id ) {
					avaProxy.BattleDelegate.MarchJobs[ i ].run_at = jobVo.run_at;
					avaProxy.BattleDelegate.AvAMarches[i].run_at = jobVo.run_at;
					break;
				}
			}
		}
	}
    
    /// <summary>
    /// As a workaround we need to get the jobid here out of the city. This is used if we do not know the actual jobid We might not have update the buildingupgradedialog so we do not know the jobid yet.
    /// </summary>
    /// <returns>
    /// The current job vo by type.
    /// </returns>
    /// <param name='jobType'>
    /// Job type.
    /// </param>
    public JobVO CurrentJobVoByType (string jobType)
    {
        JobVO job = CityProxy.GetInstance ().City.GetJob (jobType, true);
        return job;
    }
	
	// Accessors
	
	public JobVO CurrentJobVo {
		get {
			return this.currentJobVo;
		}
		set {
			currentJobVo = value;
		}
	}
		
	
	/* ### NOTIFICATIONS ### */

	public override IList<string> ListNotificationInterests ()
	{
		// Extends the base interests instead of replacing them, so the dialog notifications
		// handled by the base class still arrive.
		IList<string> notificationInterests = base.ListNotificationInterests ();
		notificationInterests.Add (Constants.JobUpdated);
		notificationInterests.Add (Constants.JobCompleted);
		notificationInterests.Add (Constants.ItemUpdated);
		notificationInterests.Add (Constants.CityUpdated);
		notificationInterests.Add (Constants.UpdateRubyDisplay);
		notificationInterests.Add(Constants.FreeSpeedUpChanged);
		return notificationInterests;
	}
	
	public override void HandleDialogNotification (INotification notification)
	{
		// The base handler runs first, before the job-specific cases below.
		base.HandleDialogNotification (notification);
		JobVO job = null;
		
		switch (notification.Name) {
		case Constants.FreeSpeedUpChanged:
			if (freeShopItem != null)
			{
				// The title shows free_speedup divided by 60; for example, 300 gives "5".
				freeShopItem.title = DI18n.T ("items.freespeedup.title", new Dictionary<string, object>(){{"title", (ApplicationVO.free_speedup / 60).ToString()}});
			}
			break;
		
		case Constants.JobUpdated:
			// After a refresh, InsertFreeItem adds the free row again only if it is not already
			// first.
			if (CheckDialogIsOpened() && DialogContentComponent != null) {
				DialogContentComponent.RefreshJob (CurrentJobVo, false);
				if (CurrentJobVo != null && CurrentJobVo.queue == "building")  {
					InsertFreeItem();
				}	
			}
			break;
		
		case Constants.ItemUpdated:
			// Refreshes the ruby label and the job, then rebuilds the item rows, which may close
			// the dialog if none remain.
			if (CheckDialogIsOpened() && DialogContentComponent.tableView != null) {
				DialogContentComponent.lblGemNum.text = Utils.FormattedNumber (PlayerProxy.Instance.PlayerVO.rubies);
				DialogContentComponent.RefreshJob (CurrentJobVo, false);
				UpdateItems ();
			}
			break;
			
		// when the building is completed, the building job does not exist anymore, it needs to close the dialog
		case Constants.CityUpdated:
			job = CityProxy.GetInstance ().City.GetJob (currentJobId);
			if (job == null) {				
				PrepareCloseDialog ();
			} 
			break;
		case Constants.JobCompleted :
			//close speedupdialog when complete
			job = notification.Body as JobVO;
			// Covers both external completions and the ones this mediator sends through
			// SendJobComplete.
			if (currentJobId == job.id) {
				PrepareCloseDialog ();
			}
			break;
		case Constants.UpdateRubyDisplay:
			if (DialogContentComponent != null) {
				DialogContentComponent.lblGemNum.text = Utils.FormattedNumber (PlayerProxy.Instance.PlayerVO.rubies);
			}
			break;
			
		}
	}
	/// <summary>
	/// Always marks the job complete on the content component. The dialog closes only once the
	/// tween has finished and no instant or free request is pending; otherwise only the flag is
	/// set.
	/// </summary>
	private void PrepareCloseDialog() {
		if(CheckDialogIsOpened()) {
			DialogContentComponent.isJobComplete = true;
			if (DialogContentComponent.isTweenComplete && this.InstantReturn)
			{
				CloseDialog(null);
			}
		}
	}

	private void CloseDialog (System.Object sender = null, System.EventArgs args = null)
	{
		CurrentDialogProxy.CloseDialogByID (NAME);
	}
	
	// Accessors
	public DialogsProxy CurrentDialogProxy {
		get {
			return currentDialogProxy;
		}
		set {
			currentDialogProxy = value;
		}
	}
	
	
	/// <summary>
	/// Re-queries the item rows. If the first row is the free item and more rows follow, the free
	/// row stays and the rest are replaced: [free, a, b] with a new query of [a, c] becomes [free,
	/// a, c]. An empty result closes the dialog without reloading the table.
	/// </summary>
	private void UpdateItems() {
		ArrayList tmpList = ItemProxy.getInstance ().GetSpeedUpsFor(CurrentJobVo);
		if (speedUpItemList.Count > 1 && (speedUpItemList[0] as ShopItemVO).isFreeItem) {
			speedUpItemList.RemoveRange(1,speedUpItemList.Count-1);
			speedUpItemList.AddRange(tmpList);
		} else {
			this.speedUpItemList = tmpList;
		}

        if (speedUpItemList.Count == 0)
        {
            if (CheckDialogIsOpened())
            {
                currentDialogProxy.CloseDialogByID(NAME);
            }

            return;
        }

		DialogContentComponent.tableView.ReloadData ();

	}

	/// <summary>
	/// Adds the free row only when the list is non-empty, its first row is not already free, and
	/// free_speedup_base is not negative. The description shows the time left after the free
	/// amount: 900 remaining minus 300 free gives 600, formatted by StringFormatter. A result of
	/// zero or less shows "0s".
	/// </summary>
	private void InsertFreeItem() {
		if (speedUpItemList != null && speedUpItemList.Count >= 1) {
			ShopItemVO firstItem = speedUpItemList[0] as ShopItemVO;
			if (!firstItem.isFreeItem) {
				if (ApplicationVO.free_speedup_base >= 0) {
					freeShopItem = new ShopItemVO();
					freeShopItem.isFreeItem = true;
					freeShopItem.icon = "freespeeditemico";
                    freeShopItem.title = DI18n.T("items.freespeedup.title", new Dictionary<string, object>(){{"title", (ApplicationVO.free_speedup / 60).ToString()}});
					int lefttime = CurrentJobVo.RemainingTime() - ApplicationVO.free_speedup;
                    freeShopItem.desc = DI18n.T("items.freespeedup.desc", new Dictionary<string, object>(){{"lefttime",(lefttime > 0 ? StringFormatter.FormatTime(lefttime) : "0s")}}); 
					speedUpItemList.Insert(0, freeShopItem);
					DialogContentComponent.tableView.ReloadData ();
				}
			}		
		}
	}

	private bool CheckDialogIsOpened() {
		return DialogContentComponent != null;
	}
	/// <summary>
	/// Cells are reused. Handlers are attached only when a new cell is created, so a reused cell is
	/// not subscribed twice. An out-of-range index leaves the cell's previous data in place.
	/// </summary>
	private ListItem CellOfList (TableView tableView, int index)
	{
		ShopListItem cell = tableView.DequeueReusableItem (ShopListItem.TypeName) as ShopListItem;
		if (cell == null) {
			cell = tableView.CreatNewItem (DialogContentComponent.itemTemplate) as ShopListItem;
			cell.BuyAndUseItemHandler += HandleBuyAndUseItem;
			cell.UseItemHandler += HandleUseItem;
			cell.FreeSpeedUpHandler += HandleFreeSpeedUpHandler;
		}
		if (index >= 0 && index < speedUpItemList.Count) {
			cell.Data = speedUpItemList[index];
			cell.UpdateContent ();
		}
		cell.currentJobVO = CurrentJobVo;
		return cell;
	}

	/// <summary>
	/// The default arguments let HandleOnInstantHandler call this without event data. Unlike the
	/// other paths, it does not call SendJobComplete.
	/// </summary>
	private void HandleFreeSpeedUpHandler(object sender = null, ListItem.ItemEventArgs e = null) {
        if (!IsTweenComplete())
        {
            return;
        }
		InstantReturn = false;
		PlayerProxy.Instance.FreeSpeedUp(CurrentJobVo, delegate {
            InstantReturn = true;
			int index = ItemsManifestProxy.itemsManifestVO.speedupItemsByValue.Count;
			UpdateSpeedUpEffects(CurrentJobVo, ItemsManifestProxy.itemsManifestVO.speedupItemsByValue[index - 1].name);
			UpdateJobNotification();
		});
	}
	private int GetTotalNum (TableView tableView)
	{
		// A null list reports zero rows.
		return speedUpItemList != null ? speedUpItemList.Count : 0;
	}
}
