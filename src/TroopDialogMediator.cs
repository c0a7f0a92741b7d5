/*
 * Mediator for the troop dialog. When the dialog is created it fills the troop list, detail and
 * in-training panels and hooks their events to the handlers here. It then refreshes those panels
 * on job, troop-count, city and heartbeat notifications. A train request passes through checks in
 * order: the count, the player's boost, an offer of a training item, then the queue length. Only
 * after those does it reach cityProxy.RequestTrainJob. The vo field is shared state: CancelTrain
 * writes it and CancelTrainConfirm reads it.
 */
using PureMVC.Interfaces;

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PrivetorUtilities;

public class TroopDialogMediator : DialogMediator<TroopDialog>
{
	new public const string NAME = "troopDialogMediator";

	private CityProxy			cityProxy;
	private DialogsProxy		dialogProxy;
	
	/// <summary>
	/// Resolved through the facade singleton when the object is constructed, not in OnRegister. Its
	/// CurrentRubyMine count sets when StartTrainHandler offers a training item.
	/// </summary>
	RubymineProxy rubymineProxy = (RubymineProxy)ApplicationFacade.Instance.RetrieveProxy(RubymineProxy.NAME);

	
	/// <summary>
	/// The job whose cancel button was last clicked. The confirmation callback acts on this value,
	/// so a later click replaces the target.
	/// </summary>
	private JobVO				vo;
	private int					currentSlot;
	private string				currentLocation;
	private static Dictionary<string, int> bow;
	
	public TroopDialogMediator() : base(NAME, TroopDialog.NAME)
	{

		
	}
	
	public override void OnRegister()
	{
		base.OnRegister();
		
		// OnDialogCreated and every handler below read these two proxies, so they stay null until
		// registration has run.
		cityProxy = (CityProxy)Facade.RetrieveProxy(CityProxy.NAME);
		dialogProxy = (DialogsProxy)Facade.RetrieveProxy(DialogsProxy.NAME);
	}
	
	private TroopList troopList
	{
		// These accessors read DialogContentComponent on every call. That is why the notification
		// handlers check the component for null before calling them.
		get { return DialogContentComponent.troopSwapPanel.troopList ; }
	}
	
	private TroopDetail troopDetail
	{
		get { return DialogContentComponent.troopSwapPanel.troopDetail; }
	}
	
	private InTrainingList inTrainingList
	{
		get { return DialogContentComponent.inTrainingList ; }
	}
	
	private TabPanel tabPanel
	{
		get { return DialogContentComponent.tabPanel; }
	}
	
	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
		
		// The list is filled before the events are hooked, so filling it cannot fire these
		// handlers.
		troopList.CreateContent(ManifestProxy.manifestVO);
		troopList.clickItemHandler += ClickTroopListItemHandler;
		troopDetail.trainHandler += StartTrainHandler;
		troopDetail.dismissTroops = DismissTroops;
		troopDetail.instantTrainHandler += InstantTrainHandler;
		
		troopDetail.playerVO = PlayerProxy.Instance.PlayerVO;
		troopDetail.cityDetail = cityProxy.City;
		
		inTrainingList.cancelHandler += CancelTrain;
		inTrainingList.speedUpHandler += SpeedUpTrain;
		inTrainingList.openQueueHandler += OpenQueue;
		inTrainingList.CreateContent(cityProxy.City.GetJobs(CityProxy.WHERE_TRAIN_UNITS));
			
		// request.Data is cast directly, so any data other than a BuildingVO throws. jumpTab is
		// reset after use, so the same VO opened again lands on the default page.
		BuildingVO buildingRequestVO = (BuildingVO)request.Data;
		if (buildingRequestVO.jumpTab) 
		{
			tabPanel.OpenPage( "TroopSwapPanel");
			buildingRequestVO.jumpTab = false;
		}
		
		if(troopList.GeneralCheckBox)
		{
			troopList.GeneralCheckBox.isChecked = true;
			troopList.showGeneralHandler = ShowGeneralHandler;
		}
	}
	
	// Swap to the detail page and show the given troop
	public void OpenTroopInfo(string troopType)
	{
		// The page is chosen by index rather than by name, as OpenPage does elsewhere.
		DialogContentComponent.tabPanel.OpenPageAt (1, null);
		TroopManifestVO troopvo = ManifestProxy.manifestVO.GetTroopManifestVO(troopType);
		DialogContentComponent.troopSwapPanel.TroopListItemInfo(troopvo);
	}
	
	override public IList<string> ListNotificationInterests()
	{
		// The base list is extended rather than replaced, so the base dialog notifications still
		// arrive.
		IList<string> notifications = base.ListNotificationInterests();
		
		notifications.Add(NotificationConstants.JOB_UPDATED);
		notifications.Add(NotificationConstants.JOB_COMPLETED);
		notifications.Add(NotificationConstants.TROOPS_NUM_CHANGED);
		notifications.Add(NotificationConstants.CITY_UPDATED);
		notifications.Add(NotificationConstants.HEART_BEAT_COMMAND);
		
		return notifications;
	}
	
	override public void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		
		switch (notification.Name)
		{
			case NotificationConstants.JOB_UPDATED:
				// Progress is refreshed only while this dialog is the one currently opened. An
				// empty job list leaves the existing rows untouched.
				if(dialogProxy.CurrentOpenedDialogID != null && dialogProxy.CurrentOpenedDialogID == TroopDialog.NAME)
				{
					IList<JobVO> runningTroopJobs = cityProxy.City.GetJobs(CityProxy.WHERE_TRAIN_UNITS);
					if(runningTroopJobs.Count > 0)
					{
						inTrainingList.UpdateProgress(runningTroopJobs);
					}
				}
			break;
		
			case NotificationConstants.JOB_COMPLETED:
				JobVO jobVo = notification.Body as JobVO;
				// The sound plays only for training-queue jobs. The list below is rebuilt after
				// any completed job whenever the dialog content exists.
				if(jobVo != null && jobVo.queue == CityProxy.WHERE_TRAIN_UNITS)
				{
					SoundManager.Instance.PlaySound("FEMALE/training_complete");
				}
				
				IList<JobVO> jobs = cityProxy.City.GetJobs(CityProxy.WHERE_TRAIN_UNITS);
				if(DialogContentComponent != null && DialogContentComponent is TroopDialog)
				{
					inTrainingList.CreateContent(jobs);
				}
			break;
			
			case NotificationConstants.TROOPS_NUM_CHANGED:
				if(DialogContentComponent != null && DialogContentComponent is TroopDialog)
				{
					troopList.UpdateList();
					troopDetail.UpdateContent(null,null);
				}
				
				break;
		
			case NotificationConstants.CITY_UPDATED:
				if(DialogContentComponent != null && DialogContentComponent is TroopDialog)
				{
					troopList.UpdateList();
					// The detail gets the current city object before it is redrawn.
					troopDetail.cityDetail = cityProxy.City;
					troopDetail.UpdateContent(null,null);

					
					DialogContentComponent.inTrainingList.CreateContent(cityProxy.City.GetJobs(CityProxy.WHERE_TRAIN_UNITS));
				}
			break;
		
			case NotificationConstants.HEART_BEAT_COMMAND:
				if(DialogContentComponent != null && DialogContentComponent is TroopDialog)
				{
					// Runs on every heartbeat while the dialog is shown, which keeps the
					// requirement table current.
					troopDetail.UpdateReqTable();
				}
			break;
		}
	}
	
	private void ClickTroopListItemHandler(object sender, ListItem.ItemEventArgs e)
	{
	}

	void StartTrainHandler (object sender, TroopDetail.TroopEventArgs e)
	{
		// A count of zero or less only shows a warning and sends no request.
		if(e.num < 1)
		{
			ConfirmationVO confirmationVO = new ConfirmationVO("confirm.train-troops-zero.tip".T(),"common.warning".T(), true, ConfirmationVO.CONFIRM_BIT);
			SendNotification(NotificationConstants.SHOW_CONFIRMATION, confirmationVO);
		}
		else
		{
			bool isBoostTrain = PlayerProxy.Instance.PlayerVO.boosts.ContainsKey(BuffConstants.TROOP_TRAINING);
			
			IList<JobVO> trainingTroopJobs = cityProxy.City.GetJobs(CityProxy.WHERE_TRAIN_UNITS);
	
			int isrun = cityProxy.City.GetIsRunningJobs(CityProxy.WHERE_TRAIN_UNITS).Count;
			// With the training boost and fewer than 2 running training jobs, the request goes
			// straight out and skips the queue-length check. For example, a boost with 1 running
			// job trains at once.
			if (isBoostTrain&&isrun<2)
			{
				RequestTrainJob (e);
			}
			else 
			{
				Dictionary<string,ItemManifestVO> buffs = ItemsManifestProxy.itemsManifestVO.GetItemsByType(ItemConstants.TYPE_TROOP_TRAIN);

				if(this.rubymineProxy.CurrentRubyMine == null)
					rubymineProxy.CurrentRubyMine = new List<int>();
				// An item is offered only if training items exist and the training jobs number
				// exactly one more than CurrentRubyMine's entries. For example, with
				// CurrentRubyMine empty and 1 queued job, the item dialog opens; with 2 jobs it
				// falls through to the queue check.
				if(buffs.Count > 0 &&(trainingTroopJobs.Count == rubymineProxy.CurrentRubyMine.Count+1))
				{
					string itemName = string.Empty;
					string title = "dialogs.title.usetrainbuff".T();
					// Takes whichever key the enumeration yields first.
					foreach(KeyValuePair<string,ItemManifestVO> kvp in buffs)
					{
						itemName = kvp.Key;
						break;
					}
					
					ItemDialogArgs args = new ItemDialogArgs();
					args.title = title;
					// Both delegates capture hasUse. After the item is used, cancelling does
					// nothing, and the fallback runs at most once.
					bool hasUse = false;
					PlayerProxy playerProxy = (PlayerProxy) Facade.RetrieveProxy(PlayerProxy.NAME);
					
					args.useHandler = delegate(ShopItemVO itemvo) 
					{
						hasUse= true;
						// Training is requested only in the UseItem callback, after the item has
						// been consumed.
						playerProxy.UseItem(itemvo.name, delegate{
							RequestTrainJob(e);
						});
						DialogsProxy.CloseDialogByID("singleItemUsage"); 
					};
					args.cancelHandler = delegate(ShopItemVO itemvo) 
					{ 
						if(!hasUse)
						{
							hasUse = true;
							NoTroopTrainBuff(trainingTroopJobs, e);
						}
					};
					args.buyAndUse = buffs[itemName].buyable;
					args.item = ItemProxy.getInstance().GetShopItemByName(itemName,string.Empty);
					dialogProxy.OpenDialog("singleItemUsage",args);
				}
				else
				{
					NoTroopTrainBuff(trainingTroopJobs, e);
				}
			}
		}
	}
	
	void NoTroopTrainBuff(IList<JobVO> trainingTroopJobs, TroopDetail.TroopEventArgs e)
	{
		// For example, with a queue length of 2, one queued job lets the request go ahead, while
		// two jobs show the full-queue warning.
		if(trainingTroopJobs.Count < cityProxy.City.queue_lengths[CityProxy.WHERE_TRAIN_UNITS]) 
		{
			RequestTrainJob(e);
		}
		else
		{
			ConfirmationVO confirmationVO = new ConfirmationVO("confirm.train-queue.tip".T(),"common.warning".T(), true, ConfirmationVO.CONFIRM_BIT);
			SendNotification(NotificationConstants.SHOW_CONFIRMATION, confirmationVO);
		}
	}
	
	private void RequestTrainJob(TroopDetail.TroopEventArgs e)
	{
		cityProxy.RequestTrainJob(cityProxy.City.id, e.num, e.vo, delegate(TrainResponse response) {
			// The response can arrive after the dialog has closed. In that case the UI is left
			// alone.
			if(DialogContentComponent == null)
				return;
			
			DialogContentComponent.inTrainingList.CreateContent(cityProxy.City.GetJobs(CityProxy.WHERE_TRAIN_UNITS));
			DialogContentComponent.tabPanel.OpenPage("InTraining");
			
			// The server may train fewer troops than asked for. For example, if 100 are requested
			// and the job quantity is 60, the warning shows num "60".
			if(e.num > response.result.job.quantity)
			{
				Dictionary<string,object> param = new Dictionary<string, object>();
				param["num"] = response.result.job.quantity.ToString();
				ConfirmationVO confirmationVO = new ConfirmationVO("common.train-less-description".T(param),"common.warning".T(), true, ConfirmationVO.CONFIRM_BIT);
				
				SendNotification(NotificationConstants.SHOW_CONFIRMATION, confirmationVO);
			}
		});
	}
	
	private void ShowGeneralHandler(bool isGeneral)
	{
		// The isGeneral flag is ignored; the list is always rebuilt from the manifest.
		troopList.selectTroopList(ManifestProxy.manifestVO);
	}
	
	void InstantTrainHandler (object sender, TroopDetail.TroopEventArgs e)
	{
		
		if(e.num < 1)
		{
			ConfirmationVO confirmationVO = new ConfirmationVO("confirm.train-troops-zero.tip".T(),"common.warning".T(), true, ConfirmationVO.CONFIRM_BIT);
			SendNotification(NotificationConstants.SHOW_CONFIRMATION, confirmationVO);
		}
		else
		{
			// If rubies are short, the quick shop payment list opens. Otherwise RubyWarn checks
			// the cost, and the instant train request runs inside its callback.
			if(PlayerProxy.Instance.PlayerVO.rubies < e.ruby)
			{
				SendNotification (NotificationConstants.REQUEST_PAYMENT_LIST,
				                  StoreKitManager.TYPE_QUICK_SHOP);
			}
			else 
			{
				RubyWarn.CheckAndExecute(RubyWarn.WarnPoint.InstantTrain, e.ruby,
				                         delegate() {
					cityProxy.RequestInstantTrainJob(cityProxy.City.id, e.num, e.vo);
				});
			}
		}
	}
	
	private void CancelTrain( object sender, ListItem.ItemEventArgs e)
	{
		vo = e.body as JobVO;
		
		// Both confirm and cancel buttons are shown. CancelTrainConfirm is the only callback
		// passed, so it handles the confirm.
		ConfirmationVO confirmationVO = new ConfirmationVO("confirm.intraining.cancel.description".T(),"common.warning".T(), true, ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,"common.confirm".T(), CancelTrainConfirm);
		SendNotification(NotificationConstants.SHOW_CONFIRMATION, confirmationVO);
	}
	
	private void CancelTrainConfirm()
	{
		// Uses the job stored by the latest CancelTrain call.
		cityProxy.CancelJob(vo.id);
	}
	
	private void SpeedUpTrain( object sender, ListItem.ItemEventArgs e)
	{
		dialogProxy.OpenDialog("jobSpeedupDialog", e.body);
	}
	
	// A waiting training's open-queue button: the ruby mine (which opens more queues) in place of
	// the garrison, as the city status opens it.
	private void OpenQueue(object sender, ListItem.ItemEventArgs e)
	{
		// This dialog is closed first. The ruby mine dialog then opens only if it is not already
		// open, so a second copy is never stacked.
		CloseCurrentDialog();
		if (!dialogProxy.OpenedDialogIdentifiers.Contains("rubymine_dialog"))
		{
			dialogProxy.OpenDialog("rubymine_dialog");
		}
	}
	
	private void DismissTroops(string type)
	{
		// The troop type is passed as the dismiss dialog's data.
		dialogProxy.OpenDialog("dismissTroopsDialog", type);
	}
}
