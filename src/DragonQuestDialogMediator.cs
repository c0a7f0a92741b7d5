/*
 * Runs the dragon quest dialog: it shows one quest cave at a time over a 3D dragon stage and lets
 * the player pick a dragon, start normal or advanced training, speed up a running job, unlock
 * caves and buy rubies. OnDialogCreated wires the view's events, shows the stage with the dialog
 * frame hidden, and draws cave 1. The frame and mask come back only when the stage reports its
 * fade-in finished. MoveToCave is the central redraw; several notifications call it with
 * forceRedraw for the current cave. The handlers share _cave_id, _dragon_type and the per-cave
 * unlock-button states, and play runs level check, free-play check, cost check, then the proxy's
 * Play request.
 */
using PureMVC.Interfaces;
using PrivetorUtilities;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * 
 * description: 
 * Show all dragon quests, require resource to play or speed up.
 * 
 */	
public class DragonQuestDialogMediator : DialogMediator<DragonQuestDialog> {

    /// <summary>
    /// Small coroutine helper whose static method waits and then calls back with no result and a
    /// true flag, so a delayed step can reuse the same callback type as a cave-unlock reply.
    /// </summary>
    public class DelayToInvoke : MonoBehaviour
    {
        /// <summary>
        /// Must be started through StartCoroutine on an active MonoBehaviour (ActionDelay uses the
        /// dialog content component); WaitForSeconds follows Time.timeScale, so a paused game
        /// delays the call.
        /// </summary>
        public static IEnumerator DelayToInvokeDo(Action<DragonQuestUnlockCaveVO.Result, bool> action, float delaySeconds)
        {
            yield return new WaitForSeconds(delaySeconds);
            action(null, true);
        }
    }



	/// <summary>
	/// Serves both as this mediator's registered name and as the dialog ID checked in RefreshJobs.
	/// </summary>
	public const string NAME = "DragonQuestMediator";
	private DragonStage dragon_stage;
	private SpinWithMouse dragon_ctrl;

	//	current show stage id
	private int _cave_id;	
	/// <summary>
	/// Used as a key into DragonConstants.DRAGON_IDS and as the name of a registered
	/// DragonMediator, so it must hold a known dragon type; empty values are replaced by
	/// "GreatDragon" before use.
	/// </summary>
	private string _dragon_type = string.Empty;

	private JobVO jobVo;		// record training job
	
	public DragonQuestDialogMediator() : base(NAME, "dragon_quest_dialog") {}

	private bool[] availableDragons = new bool[]{false, false, false, false, false};
	private bool[] playableDragons = new bool[]{false, false, false, false, false};
	private Dictionary<string, bool> dragonStatus;
	/// <summary>
	/// request.Data must be a dictionary with a "city_view" entry, otherwise the cast or lookup
	/// fails before the stage is shown. The stage must be assigned before MoveToCave, which reads
	/// dragon_stage, and the frame stays hidden with the mask on until HandleStageFadedInCompleted
	/// reverses both.
	/// </summary>
	protected override void OnDialogCreated (DialogOpeningRequestVO request)
	{
		base.OnDialogCreated (request);
		SetDialogFrameVisibility(false);
		MainContainer.Instance.SetDialogMask(true);
		DialogContentComponent.NextCaveHandler += HandleGoNextCaveHandler;
		DialogContentComponent.PrevCaveHandler += HandleGoPrevCaveHandler;
		DialogContentComponent.PlayQuestHandler += HandlePlayQuestHandler;
		DialogContentComponent.TrainningHandler += HandleTrainningHandler;
		DialogContentComponent.SpeedupHandler += HandleSpeedupHandler;
		DialogContentComponent.buyRubiesButton.Clicked += HandleBuyRuby;
		DialogContentComponent.HelpHandler += HandleHelpHandler;
		DialogContentComponent.UnlockCaveHandler += HandleUnlockHandler;

		var obj = request.Data as Dictionary<string,object>;
		var city_view = obj["city_view"] as SlotBuildComponent;
		if(string.IsNullOrEmpty(_dragon_type))
		{
			_dragon_type = "GreatDragon";
		}
		SaveDragonData();
		dragon_stage = MainContainer.Instance.dragonStage;
		dragon_stage.Show(city_view, _dragon_type);
		// Set after Show so the fade-in completion reaches HandleStageFadedInCompleted, which
		// reveals the frame and removes the mask.
		dragon_stage.stageFadedInCompleted = HandleStageFadedInCompleted;

		// forceRedraw makes cave 1 draw even when _cave_id already equals 1.
		MoveToCave(1, true);	
		// Picking a dragon icon in the view goes straight to SwitchDragon, which also re-aims the
		// camera and re-evaluates the start button.
		DialogContentComponent._DragonChanged = SwitchDragon;

		if(dragon_ctrl!= null && dragon_ctrl.collider != null)
		{
			dragon_ctrl.collider.enabled = false;			// prevent 3d dragons respond within popup
		}
		updateRubyBalance();

		// Only during the first-time experience are the start button, train button and table
		// highlight registered with the guidance proxy and the guidance task started.
		if(!this.GetProxyImpl().is_fte_completed)
		{
			GuidanceProxy proxy = Facade.RetrieveProxy(GuidanceProxy.NAME) as GuidanceProxy;
			
			proxy.RegisterDisplayObject(DialogContentComponent.btnStart.gameObject, GuidanceDisplayObjectID.DRAGON_QUESTS_START_BUTTON);
			proxy.RegisterDisplayObject(DialogContentComponent.btnTrain.gameObject, GuidanceDisplayObjectID.DRAGON_QUESTS_TRAIN_BUTTON);
			proxy.RegisterDisplayObject(DialogContentComponent.goFTEHighlight, "dragonQuests_tableview");
			
			proxy.StartTask("misc_startDragonQuestsGuidance", false);
		}

		SendNotification(Constants.Notification_dragon_quest_opening);
	}

	/// <summary>
	/// Fills both training panels with experience, cost resource, cost amount and duration from the
	/// cost row that matches the current dragon's level.
	/// </summary>
	private void initTrainMode()
	{
		DragonTrainConsumeVO consumeVO = GetDragonTrainConsume();
		
		DialogContentComponent.uiNormalTraining.sync_data(consumeVO.normal_exp, consumeVO.normal_train_name, consumeVO.normal_train_value, consumeVO.duration);
		DialogContentComponent.uiAdvancedTraining.sync_data(consumeVO.advance_exp, consumeVO.advance_train_name, consumeVO.advance_train_value, consumeVO.duration);

	}

	/// <summary>
	/// Reads the current dragon's level from the proxy (1 when the map is null or has no entry),
	/// then returns the first manifest row with that level, or null when no row matches. Example:
	/// dragon ID 2 with dragon_level {2: 3} picks the first row whose level is 3. Callers
	/// dereference the result, so every reachable level needs a row.
	/// </summary>
	DragonTrainConsumeVO GetDragonTrainConsume()
	{
		List<DragonTrainConsumeVO> voList = ManifestProxy.manifestVO.dragon_train.dragon_train_consume;
		DragonTrainConsumeVO retValue = null;
		int dragonID = DragonConstants.DRAGON_IDS[_dragon_type];
		int level = 1;
		if ((GetProxyImpl().dragon_level != null) && GetProxyImpl().dragon_level.ContainsKey(dragonID))
		{
			level = GetProxyImpl().dragon_level[dragonID];
		}
		foreach(DragonTrainConsumeVO vo in voList)
		{
			if(vo.level == level)
			{
				retValue = vo;
				break;
			}
		}
		
		return retValue;
	}

	void SaveDragonData()
	{
	}
	
	void RestoreDragonData()
	{
	}

	/// <summary>
	/// Hides the stage, then tells listeners the quest dialog closed and that dragon visibility in
	/// the city view should refresh.
	/// </summary>
	protected override void OnDialogClosed (DialogVO dialog)
	{
		base.OnDialogClosed (dialog);
		dragon_stage.Hide();
		SendNotification(Constants.Notification_dragon_quest_closed);
		SendNotification("refreshdragonVISIBILITYinview");
		RestoreDragonData();
	}

	void CloseDialog(object sender = null,EventArgs e = null)
	{
	}
	
	public DragonQuestProxy GetProxyImpl()
	{
		return Facade.RetrieveProxy(DragonQuestProxy.NAME) as DragonQuestProxy;
	}
	
	/// <summary>
	/// The content component exists only while the dialog is built, so job updates are ignored
	/// otherwise.
	/// </summary>
	private bool CheckDialogIsOpened()
	{
		return DialogContentComponent != null;
	}
	
	/// <summary>
	/// Extends the base interest list; every name added here has a case in
	/// HandleDialogNotification, some of them empty.
	/// </summary>
	public override IList<string> ListNotificationInterests ()
	{
		IList<string> retInterests = base.ListNotificationInterests();
		
		retInterests.Add(Constants.Notification_JOB_UPDATED);
		retInterests.Add(Constants.Notification_JOB_ADDED);
		retInterests.Add(Constants.Notification_JOB_COMPLETED);
		retInterests.Add(Constants.Notification_heartBeatCmd);
		retInterests.Add(Constants.Notification_dragon_quest_update);
		retInterests.Add(Constants.Notification_dragonTransformOver);
		retInterests.Add(Constants.Notification_CITY_UPDATED);
		retInterests.Add(Constants.Notification_ITEM_UPDATED);
		retInterests.Add(Constants.Notification_dragonInjured);
		retInterests.Add(Constants.Notification_dragon_heal_complete);
		retInterests.Add(Constants.Notification_dialogOpeningComplete);
		retInterests.Add(Constants.Notification_dialogClosingComplete);
		retInterests.Add(Constants.Notification_updateRuby);
		retInterests.Add(Constants.Notification_quest_reward_dialog_cloased);
		retInterests.Add(Constants.Notification_dragon_quest_refresh);

		retInterests.Add("SERVER_RETRY_DIALOG_CLOSED");

		return retInterests;
	}
	
	public override void HandleDialogNotification (INotification notification)
	{
		base.HandleDialogNotification (notification);
		switch(notification.Name)
		{
		case Constants.Notification_JOB_UPDATED:
			if(this.CheckDialogIsOpened())
			{
				_updateJobs();	
			}
			
			break;
		case Constants.Notification_JOB_COMPLETED:
		{
			JobVO newJobVo = notification.Body as JobVO;
			// notification.Body must be a JobVO. Only training-queue jobs are handled, and a job
			// that is the same object as the jobVo field is skipped.
			if(newJobVo.queue== "dragon_train" && !object.ReferenceEquals(jobVo, newJobVo))
			{
				RefreshJobs(newJobVo);
			}
		}
			break;
		case Constants.Notification_heartBeatCmd:
			
			break;
		case Constants.Notification_dragon_quest_refresh:
		case Constants.Notification_dragon_quest_update:
		case Constants.Notification_dragonTransformOver:
			// Refresh, update and transform-over all redraw the current cave in place, even though
			// its ID did not change.
			MoveToCave(_cave_id, true);
			break;
		case Constants.Notification_CITY_UPDATED:
		case Constants.Notification_ITEM_UPDATED:			

			break;
			
		case Constants.Notification_dialogOpeningComplete:
			
			break;
		case Constants.Notification_dialogClosingComplete:
			//	if current dialog is dragon quest dialog ,mask cannot disappear.
			DialogsManager manager = (Facade.RetrieveMediator(DialogsManagerMediator.NAME) as DialogsManagerMediator).Manager;
			// With fewer than two dialogs counted, the mask alpha is set to 0; with two or more it
			// is left untouched.
			if(manager.DialogCount< 2)
			{
				manager.MaskAlpha= 0f;
			}
			
			break;
		case Constants.Notification_updateRuby:
			updateRubyBalance();
			break;
		case Constants.Notification_quest_reward_dialog_cloased:
			// Re-sends the update notification, which this mediator also receives, so the cave is
			// redrawn once the reward dialog is gone.
			this.SendNotification(Constants.Notification_dragon_quest_update);
			break;
		case "SERVER_RETRY_DIALOG_CLOSED":
			DialogsProxy dp =  ApplicationFacade.Instance.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy;
			// If either reward dialog is open, both reward dialogs are closed by ID and the quest
			// dialog itself is closed too.
			if(dp.IsDialogOpened("dragon_quest_show_reward_dialog") ||
			    dp.IsDialogOpened("dragon_quest_show_reward_extra_dialog"))
			{
				dp.CloseDialogByID("dragon_quest_show_reward_dialog");
				dp.CloseDialogByID("dragon_quest_show_reward_extra_dialog");
				
				dp.CloseDialogByID(DialogsProxy.DRAGON_QUEST_DIALOG);
			}
			break;
		}

	}

	/// <summary>
	/// Returns early when the cave is already shown and no redraw is forced. _cave_id is stored
	/// before the lookup, so an unknown cave still becomes current with nothing drawn. Available
	/// caves list owned dragons and select the first; training caves show their dragon and job;
	/// completed caves open the reward dialog; any other status shows the default dragon inactive
	/// and restores the unlock button.
	/// </summary>
	public void MoveToCave(int cave_id, bool forceRedraw = false)
	{
		if(_cave_id == cave_id && forceRedraw == false) return;
		
		_cave_id = cave_id;
		DragonQuestCaveVO cave = GetProxyImpl().GetCaveById(_cave_id);		
		if(cave == null)
		{
			return;
		}

		if(cave.cave_status == DragonQuestCaveStatus.AVAILABLE)
		{
			InitDragons();
			// With no owned dragon the default type is shown but set inactive on the stage.
			if(DialogContentComponent.dragons.Count == 0)
			{
				SwitchDragon(string.Empty);
				dragon_stage.SetDragonsActivity(false, string.Empty);
				
			} else {
				SwitchDragon((DialogContentComponent.dragons[0] as DragonQuestDialogItem.Vo).dragon);
			}

		}
		else if(cave.cave_status == DragonQuestCaveStatus.TRAINNING)
		{
			SwitchDragon(cave.dragon);
			_updateJobs();
		} else if(cave.cave_status == DragonQuestCaveStatus.COMPLETED)
		{
			SwitchDragon(string.Empty);
			if(cave.cave_id == _cave_id)
			{
				OpenRewardDialog(cave);
			}
		} else {
			SwitchDragon(string.Empty);
			dragon_stage.SetDragonsActivity(false, string.Empty);

            // A cave seen for the first time gets an enabled unlock button; a cave seen before
            // gets its remembered state, so an unlock still in flight stays disabled after
            // switching away and back.
            if(!unlockCaveEnableDic.ContainsKey(_cave_id))
            {
                this.SetUnlockCaveEnable(true);
            }
            else
            {
                this.SetUnlockCaveEnable(unlockCaveEnableDic[_cave_id]);
            }
			
		}
		
		ShowUIElements(cave);

        // Every status except LOCKED plays the stage's cave unlock, but not while a cave fade is
        // running.
        if(cave.cave_status != DragonQuestCaveStatus.LOCKED && !dragon_stage.cave.isFading)
        {
            dragon_stage.cave.Unlock();
        }

	}

    /// <summary>
    /// Returns when the content is gone. The label shows a localized prefix plus today's free plays
    /// for the current cave; e.g. 2 shows the start button with white text, while 0 hides the
    /// button and turns the text red.
    /// </summary>
    private void ShowUIElements(DragonQuestCaveVO caveVO)
	{
		if(DialogContentComponent == null) return;
        

		DialogContentComponent.ShowCave(caveVO.cave_id, caveVO.cave_status, caveVO.unlock_category, caveVO.unlock_number, false);

		int remainingFreePlays = GetProxyImpl().GetTodayRemainingFreePlayCount(_cave_id);
		DialogContentComponent.lblFreePlayRemainning.text = DI18n.T("dragonquest.uitext.012")+remainingFreePlays.ToString();

		if(remainingFreePlays > 0)
        {
			DialogContentComponent.btnStart.gameObject.SetActive(true);
			DialogContentComponent.lblFreePlayRemainning.color = Color.white;

        }else{

			DialogContentComponent.btnStart.gameObject.SetActive(false);
			DialogContentComponent.lblFreePlayRemainning.color = Color.red;
		}
	}
	
	/// <summary>
	/// Used when moving between caves: it passes -1 cave and status with empty unlock data to the
	/// view and disables the previous and next buttons during the transition.
	/// </summary>
	private void AnimateUIElementsOnFading(bool isClick = false)
	{
		DialogContentComponent.ShowCave(-1, -1,string.Empty,0,isClick);
		DialogContentComponent.btnCavePrev.enabled = false;
		DialogContentComponent.btnCaveNext.enabled = false;
	}

	/// <summary>
	/// Rebuilds the dragon list from DragonConstants.DRAGONS in that order, adding only owned
	/// dragons with their proxy level (default 1). Vo is a reference type (it is cast with "as" in
	/// MoveToCave), so setting available after Add still changes the listed item. Availability
	/// needs both ownership and the quest proxy's IsDragonAvailable.
	/// </summary>
	private void InitDragons()
	{
		DragonProxy dragonProxy = Facade.RetrieveProxy(DragonProxy.NAME) as DragonProxy;
		DragonQuestProxy dragonQuestProxy = Facade.RetrieveProxy(DragonQuestProxy.NAME) as DragonQuestProxy;
		
        //not used anymore
		DialogContentComponent.coverTable.gameObject.SetActive(false);
		DialogContentComponent.dragons.Clear();
		foreach(var dragon in DragonConstants.DRAGONS)
		{
			var vo = new DragonQuestDialogItem.Vo() {dragon= dragon};
			if(dragonProxy.IsHaveDragon(dragon))
			{
                int dragonID = DragonConstants.DRAGON_IDS[dragon];
                int level;

                if ((GetProxyImpl().dragon_level !=null ) && GetProxyImpl().dragon_level.ContainsKey(dragonID))
                {
                    level = GetProxyImpl().dragon_level[dragonID];
                }
                else
                {
                    level = 1;
                }
				vo.level = level;
				
				DialogContentComponent.dragons.Add(vo);
			} else {
				vo.level = 1;
			}

			vo.available = dragonProxy.IsHaveDragon(dragon) && dragonQuestProxy.IsDragonAvailable(dragon);
		} 

		DialogContentComponent.InitDragonIcons();
	}

	/// <summary>
	/// An empty type falls back to "GreatDragon" for the displayed model, but the stage activity
	/// call and the start button check still receive the original argument. A DragonMediator must
	/// be registered under the resolved type name, or the cast yields null and the Dragon read
	/// fails.
	/// </summary>
	private void SwitchDragon(string dragonType)
	{
		if(string.IsNullOrEmpty(dragonType))
		{
			_dragon_type = "GreatDragon";
		}else
		{
			_dragon_type = dragonType;
		}

		Dragon vo = (Facade.RetrieveMediator(_dragon_type) as DragonMediator).Dragon;
		vo.Visible = true;
		
		dragon_stage.SetDragonsActivity(false, dragonType);
		DisplayDragon3D (vo);
		DialogContentComponent.btnStart.isEnabled = GetProxyImpl().IsDragonAvailable(dragonType);
	}
	
	/// <summary>
	/// Takes the type from the Dragon object so _dragon_type matches the model the stage switches
	/// to.
	/// </summary>
	private void DisplayDragon3D(Dragon dragon)
	{
		_dragon_type = dragon.dragonType;

		dragon_stage.SwitchDragon(dragon.dragonType);

		_updateCameraByDragon(dragon);
	}

	/// <summary>
	/// The parent is moved to the origin and reset so world coordinates equal parent-local ones
	/// while the pose is built, then restored so the camera keeps that pose relative to the parent.
	/// The camera sits 15 units in front of the dragon root, is swung 45° around the up axis and
	/// 50° around the left axis about that root, and looks at it. The orthographic size and
	/// viewport offset then depend on growth stage and dragon type.
	/// </summary>
	private void _updateCameraByDragon(Dragon dragon)
	{
		Camera cam = dragon.flyCamera;
        
        Vector3 parentPosition = cam.transform.parent.position;
        Quaternion parentRotation = cam.transform.parent.rotation;
        cam.transform.parent.position = Vector3.zero;
        cam.transform.parent.rotation = Quaternion.identity;

		Vector3 offsetPosition;
        if(dragon.DragonTrans != null) {
            offsetPosition = dragon.DragonTrans.GetComponent<DragonModel>().root.position;
        } else {
            offsetPosition = Vector3.zero;
        }

		cam.transform.position = new Vector3(offsetPosition.x, offsetPosition.y, -15);
		cam.transform.localRotation = new Quaternion(0, 0, 0, 0);

		float rotateAngle = 45f;
		float rotateVerticalAngle = 50f;
        //rotate in xoz plane
        cam.transform.RotateAround(offsetPosition, Vector3.up, -rotateAngle);
		//rotate in yoz plane
        cam.transform.RotateAround(offsetPosition, Vector3.left, -rotateVerticalAngle);
        //lookat center of world
        cam.transform.LookAt(offsetPosition);

        cam.transform.parent.position = parentPosition;
        cam.transform.parent.rotation = parentRotation;

		Vector2 viewOffsetPosition = Vector2.zero;
		float dqCameraSize = 0;

		switch(dragon.Transformat)
		{
		case DragonTransformat.ADULT:
            // Adult earth and water dragons use size 4, other adults 6; young dragons 5.5; baby
            // earth and fire dragons 5, other babies 4.5; unknown stages use the adult values.
            dqCameraSize = (dragon.dragonType == Constants.EARTH_DRAGON || dragon.dragonType == Constants.WATER_DRAGON) ? 4f : 6f;
            viewOffsetPosition = dragon.DQadultCameraOffset;
            break;
		case DragonTransformat.YOUNG:
			dqCameraSize = 5.5f;
            viewOffsetPosition = dragon.DQadolescenttCameraOffset;
            break;
		case DragonTransformat.BABY:
            dqCameraSize = (dragon.dragonType == Constants.EARTH_DRAGON || dragon.dragonType == Constants.FIRE_DRAGON) ? 5 : 4.5f;
            viewOffsetPosition = dragon.DQbabyCameraOffset;
            break;
		default:
			dqCameraSize = (dragon.dragonType == Constants.EARTH_DRAGON || dragon.dragonType == Constants.WATER_DRAGON) ? 4f : 6f;
			viewOffsetPosition = dragon.DQadultCameraOffset;
			break;
		}

		// Adding (0.5, 0.5) turns the offset into a viewport point relative to screen centre. For
		// an orthographic camera, ViewportToWorldPoint at depth 0 returns the camera's own
		// position at centre, so an x offset of 0.1 with size 6 and a 16:9 aspect shifts the
		// camera about 0.1 × 2 × 6 × 16/9 ≈ 2.13 units to the right.
		viewOffsetPosition += new Vector2(0.5f , 0.5f);
		cam.orthographicSize = dqCameraSize;
		cam.transform.position = cam.ViewportToWorldPoint(viewOffsetPosition);
	}
	
	/// <summary>
	/// Shows the running job of the current cave; with no job the view is left unchanged.
	/// </summary>
	private void _updateJobs()
	{
		JobVO jobVo = GetProxyImpl().TryGetJob(_cave_id);
		if(jobVo != null)
		{
			DialogContentComponent.ShowJobBreathing(jobVo);
		}
	}
	
	/**
	 * 
	 * If a job that just completed is the same cave that player currently selected ,need to refresh ui.
	 * @param jobVo
	 */
	private void RefreshJobs(JobVO jobVo)
	{
		// Returns when this dialog is not open. Otherwise a coroutine on the content component,
		// with a 1.0 argument, asks the proxy for fresh quest data; the callback then does nothing
		// during a cave fade, and only for the current cave hides the progress bar and opens that
		// cave's reward dialog.
		if(!DialogsProxy.IsDialogOpened(NAME)) return;

		Action callback = ()=>{
			if(dragon_stage.cave.isFading) return;
			
			if(jobVo.cave_id == _cave_id)
			{
				DialogContentComponent.goTrainningProgress.SetActive(false);
				DragonQuestCaveVO cave = GetProxyImpl().GetCaveById(jobVo.cave_id);
				OpenRewardDialog(cave);
			}
			return;
		};
		
		DialogContentComponent.StartCoroutine(DragonExpInfo.DelayToInvoke.DelayToInvokeDo(()=>{
			GetProxyImpl().Request(callback, false, true);
		}, 1.0f));
		
	}
	
	/// <summary>
	/// Does nothing during a cave fade or for a cave that is not COMPLETED. Caves with
	/// completed_quest_rewards set use the extra reward dialog, others the plain one, and an
	/// already open dialog is not reopened.
	/// </summary>
	public void OpenRewardDialog(DragonQuestCaveVO caveVo)
	{
		if(dragon_stage.cave.isFading) return;
		
		DialogsProxy d = Facade.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy;
		
		if(caveVo!= null && caveVo.cave_status == DragonQuestCaveStatus.COMPLETED)
		{
			var dragonRewardDialogID=(caveVo.completed_quest_rewards==null)?
				"dragon_quest_show_reward_dialog"
				:"dragon_quest_show_reward_extra_dialog";
			
			if(!d.IsDialogOpened(dragonRewardDialogID))
			{
				d.OpenDialog(dragonRewardDialogID, caveVo,false,null,true);
			}
		}
	}

	private void updateRubyBalance()
	{
		PlayerProxy pp = Facade.RetrieveProxy(PlayerProxy.NAME) as PlayerProxy;
		int newRubyValue = pp.PlayerVO.rubies;
		DialogContentComponent.buyRubiesButton.Balance = Utils.FormattedNumber(newRubyValue);
	}

    /// <summary>
    /// Builds a requirement holding only the missing resource and no items for the quick shop.
    /// </summary>
    private void ShowQuickShop(string resourceName, int resourceNeeded)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        RequirementsVO requirements = new RequirementsVO();
        requirements.resources.Add(resourceName, resourceNeeded);
        parameters[QuickShopDialog.RESOURCES_KEY] = requirements;
        parameters[QuickShopDialog.ITEMS_KEY] = null;
        DialogsProxy.OpenDialog(DialogsProxy.QUICK_SHOP_DIALOG, parameters);
    }

    /// <summary>
    /// Initialises the training panels only when the toaster is being shown, so costs match the
    /// current dragon's level at that moment.
    /// </summary>
    private void ToggleTrainingModeToaster(bool show)
    {
        DialogContentComponent.ToggleTrainingModeToaster(show);

        if (show)
        {
            this.initTrainMode();
        }
    }
    #region Event handlers

    /// <summary>
    /// The dragon and UI reset only when the stage actually moved to the neighbouring cave; the fly
    /// camera is turned off for the transition.
    /// </summary>
    private void HandleGoPrevCaveHandler(object sender, EventArgs e)
    {
        if(dragon_stage.GotoStageNeighbour(-1) == true)
        {
            SwitchDragon(string.Empty);
            dragon_stage.dragon.flyCamera.enabled = false;
            AnimateUIElementsOnFading(true);
        }
	}

	private void HandleGoNextCaveHandler(object sender, EventArgs e)
	{
        if(dragon_stage.GotoStageNeighbour(1) == true)
        {
            SwitchDragon(string.Empty);
            dragon_stage.dragon.flyCamera.enabled = false;
            AnimateUIElementsOnFading(true);
        }
	}
	
	/// <summary>
	/// During the first-time experience the level check is skipped. At maximum level, confirming
	/// plays and cancelling does nothing; when the level needs enhancing, confirming plays and the
	/// other button opens the dragon keep. States without a case do nothing.
	/// </summary>
	private void HandlePlayQuestHandler(object sender, EventArgs e)
	{
        if (!this.GetProxyImpl().is_fte_completed)
		{
			DoPlayQuest();
			return;
		}

		ConfirmationVO.ConfirmCallback confirmCallback = delegate() {
			DoPlayQuest();
		};

		ConfirmationVO.CancelCallback cancelCallback = delegate() {
		};

		ConfirmationVO.CancelCallback enhanceCallback = delegate() {
			DoEnhanceDragon();
		};

		DragonQuestProxy.DragonLevelState state = GetProxyImpl().CheckDragonLevelAvailable(DragonConstants.DRAGON_IDS[_dragon_type]);
		switch(state)
		{
		case DragonQuestProxy.DragonLevelState.dragonLevelMax:
			ConfirmationVO confirmationMax = new ConfirmationVO(DI18n.T("dialogs.dragonkeep.highestleveltip"),
			                                                    DI18n.T("common.warning"),
			                                                    false,
			                                                    ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
                                                                DI18n.T("dragonquest.uitext.013"),
			                                                    confirmCallback,
			                                                    cancelCallback,
			                                                    false, false, DI18n.T("dragonquest.uitext.014"));
			SendNotification("showConfirmation", confirmationMax);
			break;
		case DragonQuestProxy.DragonLevelState.dragonLevelNeedEnhance:
			ConfirmationVO confirmAvailable = new ConfirmationVO(DI18n.T("toaster.dragongatinglevel") +
			                                                     "\n" +
			                                                     DI18n.T("common.whether_continue"),
			                                                     DI18n.T("common.warning"),
			                                                     false,
			                                                     ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
                                                                 DI18n.T("dragonquest.uitext.013"),
			                                                     confirmCallback,
			                                                     enhanceCallback,
			                                                     false, false, DI18n.T("dialogs.general.detail.upgrade"));
			SendNotification("showConfirmation", confirmAvailable);
			break;		                                                     
		case DragonQuestProxy.DragonLevelState.dragonLevelAvailable:
			DoPlayQuest();			
			break;
		}
	}
	
	/// <summary>
	/// Closes the quest dialog first, then opens the dragon keep for the dragon that was shown.
	/// </summary>
	private void DoEnhanceDragon()
	{
		DialogsProxy dp = ApplicationFacade.Instance.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy;
		dp.CloseDialogByID(DialogsProxy.DRAGON_QUEST_DIALOG);
		DragonKeepProxy.Instance.OpenDragonKeepDialog(_dragon_type);
	}

	//	check trainning resource 
    private void DoPlayQuest()
    {
        if (GetProxyImpl().GetTodayRemainingFreePlayCount(_cave_id) > 0)
        {
            ToggleTrainingModeToaster(true);
        }
        else
        {
            ToggleTrainingModeToaster(false);
            ConfirmationVO confirmCrystalMaxInCity =
                new ConfirmationVO(DI18n.T("common.dragon_quest_over_time"),
                                   DI18n.T("common.warning"),
                                   true, ConfirmationVO.CONFIRM_BIT, "");

            SendNotification("showConfirmation", confirmCrystalMaxInCity);

        }
    }
	
	private void HandleTrainningHandler(object sender, DragonQuestDialog.QuestEventArgs e)
	{
		DoTraining(e.advanced);
	}

	/// <summary>
	/// Cost name and amount come from the level's cost row; "ruby" is checked against the player's
	/// rubies, any other name against city resources. Advanced training without enough funds closes
	/// the dialog and opens payment; normal training without enough goes to the quick shop, except
	/// during the first-time experience, which plays regardless. The callback runs after the
	/// proxy's Play reply and refreshes the job display and resource listeners.
	/// </summary>
	private void DoTraining(bool isAdvanced)
	{
		Action<JobVO> callback = delegate(JobVO jobVo) {
			this._updateJobs();

			SendNotification(Constants.Notification_dragon_quest_started,jobVo);
			SendNotification(Constants.Notification_RESOURCE_CHANGED);
		};

		DragonTrainConsumeVO consumeVO = GetDragonTrainConsume();
		//resources determines type of training
		string trainingTypeName;
		//value determines cost of the training
		int trainingTypeValue;

		if (isAdvanced)
		{
			trainingTypeName = consumeVO.advance_train_name;
			trainingTypeValue = consumeVO.advance_train_value;
		}
		else
		{
			trainingTypeName = consumeVO.normal_train_name;
			trainingTypeValue = consumeVO.normal_train_value;
		}

		bool verify = false;

		if(trainingTypeName.Equals("ruby"))
		{
			verify = VerifyRuby(trainingTypeValue);
		}else{
			verify = VerifyResource(trainingTypeName, trainingTypeValue);
		}


		if(isAdvanced)
		{
			if(verify)
			{
				GetProxyImpl().Play(_cave_id, _dragon_type, true,callback);
				ToggleTrainingModeToaster(false);
			} else {
				OpenPayMent();
			}
		} else {
			if(this.GetProxyImpl().is_fte_completed == false || verify == true)
			{
				GetProxyImpl().Play(_cave_id, _dragon_type, false,callback);
                ToggleTrainingModeToaster(false);
            } else {
                ShowQuickShop(trainingTypeName, trainingTypeValue);
			}
		}
	}

	/// <summary>
	/// The resource name must be a key of the city's resource dictionary or the indexer throws.
	/// Example: 500 available against 300 needed returns true.
	/// </summary>
	public bool VerifyResource(string resourceName, int neededResource)
	{

		ResourcesVO v = CityProxy.GetInstance().CityResources;
		if (v.resources[resourceName] >= neededResource)
		{
			//enough resource to train
			return true;
		}
		else
		{
			//not enough resource
			return false;
			
		}
		
	}
	
	public bool VerifyRuby(int neededRubies)
	{
		return (PlayerProxy.Instance.PlayerVO.rubies >= neededRubies);
	}

	/// <summary>
	/// The quest dialog is closed before the payment list is requested, tagged with "dragonquest".
	/// </summary>
	private void OpenPayMent()
	{
		DialogsProxy dp = ApplicationFacade.Instance.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy;
		dp.CloseDialogByID(DialogsProxy.DRAGON_QUEST_DIALOG);
		SendNotification(Constants.Notification_requestPaymentList,"dragonquest");
	}

	/// <summary>
	/// With a running job for the current cave the speed-up dialog opens; without one, fresh data
	/// is requested and the refresh notification then forces a redraw of the cave.
	/// </summary>
	private void HandleSpeedupHandler(object sender, System.EventArgs e)
	{	
		DialogsProxy d = Facade.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy;
		DragonQuestProxy p = Facade.RetrieveProxy(DragonQuestProxy.NAME) as DragonQuestProxy;
		JobVO jobVo = p.TryGetJob(_cave_id);
		if(jobVo != null)
		{
			d.OpenDialog(DialogsProxy.DIALOG_SPEEDUP_JOB, jobVo);
		} else {
			//If job data is not a available ,send request to get newest job data for quest from server.
			Action callback = ()=>{
				SendNotification(Constants.Notification_dragon_quest_refresh);
			};
			p.Request(callback,false, true);
		}
	}
	
	
	private void HandleBuyRuby(object sender, System.EventArgs e)
	{
		OpenPayMent();
	}
	
	private void HandleHelpHandler(object sender, System.EventArgs e)
	{
        DialogsProxy d = ApplicationFacade.Instance.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy;
        d.OpenDialog(DialogsProxy.HELP_CONTENT_DIALOG, "dragontrain.introduce");

        
	}
	
	/// <summary>
	/// Cave 4 always goes to payment. Cave 5 reads its ruby price from the training cave list, so
	/// that list must contain cave 5; when the rubies suffice it unlocks, otherwise payment opens.
	/// Every other cave unlocks directly.
	/// </summary>
	private void HandleUnlockHandler(object sender, System.EventArgs e)
	{
		if(_cave_id == 4)
		{
			OpenPayMent();

		}else if(_cave_id == 5){ 

            DragonQuestProxy dqp = Facade.RetrieveProxy(DragonQuestProxy.NAME) as DragonQuestProxy;
            int rubiesNeedToUnlockCave = dqp.dragon_caves_trainning.Find(p => p.cave_id == this._cave_id).unlock_number;

            if (VerifyRuby(rubiesNeedToUnlockCave))
            {
                UnlockCave();
            }
            else
            {
                OpenPayMent();
            }

		} else {
            UnlockCave();
		}
	}


    /// <summary>
    /// Remembered unlock-button state per cave ID, kept across cave switches for this mediator's
    /// lifetime.
    /// </summary>
    private Dictionary<int,bool> unlockCaveEnableDic = new Dictionary<int , bool>();

    /// <summary>
    /// Stores the state under the current cave and toggles the button's UIButtonMessage component,
    /// so the stored state and the button stay in step.
    /// </summary>
    private void SetUnlockCaveEnable(bool isEnable)
    {
        if (!unlockCaveEnableDic.ContainsKey(_cave_id))
        {
            unlockCaveEnableDic.Add(_cave_id, true);
        }

        unlockCaveEnableDic[_cave_id] = isEnable;

        this.DialogContentComponent.btnUnlockAction.GetComponent<UIButtonMessage>().enabled = isEnable;
    }

    private void UnlockCave()
	{

        // The button is disabled before anything else so repeated clicks cannot start a second
        // unlock while one is pending.
        SetUnlockCaveEnable(false);

        // The cave only redraws after the break animation finishes, not when the server replies.
        // Each attempt replaces the one listener, so a retry after a failure does not add another.
        DialogContentComponent.GetComponentInChildren<DragonQuestUnlockCaveAnim>().UnlockAnimFinishedHandler = 
            (object e, System.EventArgs args)=>{
                SendNotification(Constants.Notification_dragon_quest_refresh);
            };

        // The shake plays during the one-second wait before the request is sent.
        DialogContentComponent.UnlockCaveShake();

        // The delayed callback's arguments are ignored; the real result and success flag come from
        // the proxy's UnlockCave reply.
        ActionDelay(1, (a, b) => {
            this.GetProxyImpl().UnlockCave(_cave_id, (result, success) =>
            {
                // Success plays the break animation, whose finish handler triggers the refresh;
                // failure re-enables the button and returns the cave to idle so the player can
                // retry.
                if (success == true)
                {
                    DialogContentComponent.UnlockCaveBreak();
                    ToasterProxy.ShowToaster(DI18n.T("dragonquest.cave_unlock_success"), "toaster_i");
                }
                else
                {
                    UnityEngine.Debug.Log("unlock cave failed");
                    SetUnlockCaveEnable(true);
                    DialogContentComponent.UnlockCaveIdle();
                }
            });
        });

    }

    /// <summary>
    /// The int delay becomes float seconds, and the coroutine runs on the content component, so
    /// hiding or destroying that component's object stops the pending call.
    /// </summary>
    private void ActionDelay(int secondsDelay = 1, Action<DragonQuestUnlockCaveVO.Result, bool> callback = null)
    {
        DialogContentComponent.StartCoroutine(DelayToInvoke.DelayToInvokeDo(callback, secondsDelay));
    }




    /// <summary>
    /// Reverses what OnDialogCreated set up: the frame becomes visible, the opened notification is
    /// sent and the global dialog mask is removed.
    /// </summary>
    private void HandleStageFadedInCompleted()
    {
        this.SetDialogFrameVisibility(true);
        SendNotification(Constants.Notification_dragon_quest_opened);

        MainContainer.Instance.SetDialogMask(false);
    }


    /// <summary>
    /// base.Dialog must be a DragonDialog; the back-home button and the content object are shown or
    /// hidden together.
    /// </summary>
    private void SetDialogFrameVisibility(bool visible)
    {
        DragonDialog dialog = base.Dialog as DragonDialog;
        dialog.HasBackHomeButton = visible;
        this.DialogContentComponent.gameObject.SetActive(visible);
    }




	#endregion
}
