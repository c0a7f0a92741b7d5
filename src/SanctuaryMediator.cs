/*
 * Mediator for the sanctuary dialog, which holds a troop panel and the exchange panel. On creation
 * it routes the troop panel's revive requests to ReviveTroop, refreshes the revive list and
 * updates the player info. The stone-quantity notification refreshes the owned-stone labels and
 * the troop detail. Revive-job notifications only raise a flag on the troop panel. ReviveTroop
 * compares running revive jobs with the queue length for the altar's current level, and either
 * shows a queue-full message or sends the revive request.
 */
using System.Collections.Generic;
using comm;
using job;
using KBN;
using PrivetorUtilities;

public class SanctuaryMediator : DialogMediator<SanctuaryDialog>
{
	public const string NAME = "SanctuaryDialog";
	
	public SanctuaryMediator() : base (NAME, "sanctuary_dialog") { }

	protected override void OnDialogCreated (DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		SanctuaryTroopPanel.reviveTroopHandler = ReviveTroop;
		SanctuaryTroopPanel.troopList.RefreshReviveTroopList();
		InitSanctuaryTroopsList();
	}

	private SanctuaryTroops SanctuaryTroopPanel {
		get {
			return DialogContentComponent.troops;
		}
	}

	public SanctuaryExchange SanctuaryExchangePanel {
		get {
			return DialogContentComponent.exchange;
		}
	}

	#region INotification Handler implementation

	public override IList<string> ListNotificationInterests ()
	{
		IList<string> retVal = base.ListNotificationInterests ();
		retVal.Add("sanctuary_stone_quantity_fresh");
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
		case "sanctuary_stone_quantity_fresh":
			DialogContentComponent.exchange.FreshStoneOwned();
			InitSanctuaryTroopsList();
			break;
		case "JOB_RUST_ADDED":	
		case "JOB_RUST_CANCELED":
		case "JOB_RUST_COMPLETED":
			// Only sets the flag; no list is rebuilt by this mediator.
			SanctuaryTroopPanel.IsChangeAboutTroopList = true;
			break;
		}
	}
	#endregion


	void InitSanctuaryTroopsList()
	{
		SanctuaryTroopPanel.troopDetail.UpdatePlayerInfo();
	}

	private void ReviveTroop(string type , long currentNum)
	{
		// A full queue stops the request before anything is sent to the server.
		if (IsMaxSanctuaryQueueCount ())
		{
			ConfirmationVO confirmVO = new ConfirmationVO (DI18n.T ("activerecord.errors.models.chrono-job.queue-is-full"),
			                                               DI18n.T ("confirm.error.title"),
			                                               true, 2, "",
			                                               null, null,
			                                               true, false, "", null, string.Empty);
			ApplicationFacade.Instance.PopupConfirmDialog(confirmVO);
		} else 
		{
			// After the revive request succeeds, the dialog content is opened at index 2.
			SanctuaryProxy.Instance.ReviveTroop (type, currentNum, (obj) => {
				DialogContentComponent.OpenAt(2);});
		}
	}

	/// <summary>
	/// Looks up queue_len in the revive table, keyed by the altar building's level as a string:
	/// level 3 reads row "3". The queue counts as full once the running count reaches or passes
	/// that value.
	/// </summary>
	private bool IsMaxSanctuaryQueueCount()
	{
		int runningCount = RustProxy.Instance.GetRunningJobByType (JobType.JOB_TYPE_REVIVE).Count;
		int maxQueueCount = SanctuaryTables.DT_AltarReviveData.GetItem<CSV_SANCTUARY_REVIVEDATA> (
			CityProxy.instance.City.GetBuildingByType("Altar").level.ToString()
			).queue_len;
		if (runningCount >= maxQueueCount)
			return true;
		return false;
	}
}
