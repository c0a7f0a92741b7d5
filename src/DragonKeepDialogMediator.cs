/*
 * Mediator for the dragon keep dialog. Show stores the given DragonkeepVO, seeds the feed proxy
 * and wires the dialog's events, then shows the top, right, bottom and stage panels. Job
 * notifications refresh a recovery bar driven by the city's "dragon" job whose dragon_type matches
 * the shown dragon; while that job exists the right panel stays hidden. Tab handlers switch
 * between the close and back-home buttons. "dragonfeeddataready" re-runs Show with the last VO, so
 * it does nothing until Show has run once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using PrivetorUtilities;

public class DragonKeepDialogMediator : Mediator
{
	public new const string NAME = "dragonKeepDialog";

	string dragonType;
	DragonkeepVO dragonKeepVO;
	DragonFeedProxy dragonFeedProxy;

	//显示龙恢复的提示文字
	private string sHealDragon;
	private DragonDialog dragonDialog;
	/// <summary>
	/// True while HandleMoveRight has raised the right panel 150 units above its origin.
	/// </summary>
	private bool posChanged = false;
	private static Dictionary<string, int> cdr = new Dictionary<string, int>();

	public DragonKeepDialogMediator(DragonDialog dragonKeepChrome) : base(NAME, dragonKeepChrome)
	{
	}

	public override void OnRegister()
	{
		base.OnRegister();
	}

	public override IList<string> ListNotificationInterests()
	{
		IList<string> nots = base.ListNotificationInterests();
		nots.Add("JOB_UPDATED");
		nots.Add("JOB_ADDED");
		nots.Add("JOB_COMPLETED");
		nots.Add("showDragonFeedDragFoodGuide");
		nots.Add("dragonfeeddataready");
		return nots;
	}

	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		// Notifications are ignored while the view has no dragonKeep component.
		if (DragonKeepDialog == null)
		{
			return;
		}

		switch (notification.Name)
		{
		case "JOB_UPDATED":
		case "JOB_ADDED":
		case "JOB_COMPLETED":
			UpdateRecovery();
			break;
		case "showDragonFeedDragFoodGuide":
			ShowDragonFeedDragFoodGuide();
			break;
		case "dragonfeeddataready":	
			// dragonKeepVO is set only by Init, so this re-show needs an earlier Show call; it
			// repeats the full Init.
			if (dragonKeepVO != null)
				Show(dragonKeepVO);
			break;
		}
	}

	private void ShowDragonFeedDragFoodGuide() 
	{
		Debuger.Log("@@@ ShowDragonFeedDragFoodGuide" );
	}	
	#region Functions

	public void Show(DragonkeepVO dragonKeep)
	{
		Init(dragonKeep);
		DragonKeepDialog.Top.Show(dragonType);
		DragonKeepDialog.Right.Show(dragonType);
		DragonKeepDialog.Bottom.Show(dragonType);
		DragonKeepDialog.Stage.Show(DragonKeepDialog);
		// dragonFeedProxy is fetched in Init, so this call depends on Init running first.
		dragonFeedProxy.SaveEnterDragonFeedBI(DragonFeedProxy.CurrentEnterDragonFeedBI);
	}

	void InitGuidance()
	{
		GuidanceProxy guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
		guidanceProxy.RegisterDisplayObject(DragonKeepDialog.Bottom.buttonList.tabButtons[1].gameObject, "feedfoodslot"); 
		guidanceProxy.StartTask("dragonFeed", true);
	}

	#endregion

	#region Logic

	void Init(DragonkeepVO keepVO)
	{
		if (ApplicationVO.fte_complete)
			DragonProxy.Instance.GetSetArmorsConfig();
		dragonKeepVO = keepVO;
		dragonType = dragonKeepVO.dragonType;

		dragonFeedProxy = Facade.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy;
		// The proxy is seeded with the dragon type and VO before any panel's Show reads from it.
		dragonFeedProxy.SeedDragon(dragonType);
		dragonFeedProxy.SeedDragonKeep(dragonKeepVO); 
				
		dragonDialog = ViewComponent as DragonDialog;
				
		dragonDialog.Title = DI18n.T("dialogs.title.dragon-egg-keep", new Dictionary<string, object> { { "dragon", DI18n.T("common.dragon-name." + dragonType.ToLower()) } });
		// Removing before adding keeps one subscription each when Show runs again, as it does on
		// "dragonfeeddataready".
		dragonDialog.OnClose -= CloseDialog;
		dragonDialog.OnClose += CloseDialog;
		dragonDialog.BackCustomizeListHandler -= HandleBackCustomizeListHandler;
		dragonDialog.BackCustomizeListHandler += HandleBackCustomizeListHandler;
		dragonDialog.HasCloseButton = true;
		dragonDialog.HasBackHomeButton = false;

		DragonKeepDialog.transform.localPosition = new Vector3(0f, 0f, -1.0f);
				
		// Recovery
		UpdateRecovery();
		DragonKeepDialog.OnSpeedUp -= HandleDragonRecoverySpeedupButtonClicked;
		DragonKeepDialog.OnSpeedUp += HandleDragonRecoverySpeedupButtonClicked;
		// The right panel is visible only when no recovery job exists for this dragon.
		DragonKeepDialog.Right.gameObject.SetActive(RecoveryJob == null);
				
		// Description
		sHealDragon = DI18n.T("dialogs.dragon.healdragon");
				
		// Bottom
		DragonKeepDialog.Bottom.MoveRightHandler = HandleMoveRight;
		DragonKeepDialog.Bottom.OpenTabPanelHandler = OpenTabPanelHandler;
		DragonKeepDialog.Bottom.CloseTabPanelHandler = CloseTabPanelHandler;
	}

	void HandleBackCustomizeListHandler (object sender,EventArgs e )
	{
		dragonDialog.HasCloseButton = true;
		dragonDialog.HasBackHomeButton = false;
		DragonKeepDialog.Bottom.CloseTabPanel ();
	}

	void OpenTabPanelHandler(int id)
	{
		// Tabs 0 and 2 swap the close button for back-home; for example id 1 keeps the close
		// button.
		bool showBackHome = (id == 0 || id == 2);
		dragonDialog.HasCloseButton = !showBackHome;
		dragonDialog.HasBackHomeButton = showBackHome;
	}

	void CloseTabPanelHandler(int id)
	{
		dragonDialog.HasCloseButton = true;
		dragonDialog.HasBackHomeButton = false;
	}

	void HandleMoveRight(bool moveUp)
	{
		// Nothing happens while the right panel is inactive, and posChanged keeps its value.
		if (DragonKeepDialog.Right.gameObject.activeInHierarchy)
		{
			Vector3 localPosition = DragonKeepDialog.Right.transform.localPosition;
			DragonKeepDialog.Right.useFire.isEnabled = !moveUp;
			DragonKeepDialog.Right.useRoar.isEnabled = !moveUp;
			// A first moveUp raises y by 150 and disables fire and roar; a second moveUp while
			// raised falls to the else branch and resets y to originPos.y, with fire and roar
			// still disabled.
			if (moveUp && !posChanged)
			{
				localPosition.y += 150f;
				posChanged = true;
			}
			else
			{
				localPosition.y = DragonKeepDialog.Right.originPos.y;
				posChanged = false;
			}
			DragonKeepDialog.Right.transform.localPosition = localPosition;
		}
	}

	void HandleDragonRecoverySpeedupButtonClicked(object sender, EventArgs e)
	{
		JobVO jobVO = RecoveryJob;
		if (jobVO != null)
		{
			OpenSpeedupDialog(jobVO);
		}
	}

	private void OpenSpeedupDialog(JobVO jobVO)
	{
		DialogsProxy dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		dialogProxy.OpenDialog("jobSpeedupDialog", jobVO, false);
	}
	
	private void UpdateRecovery()
	{
		if (RecoveryJob != null)
		{
			// Active
			if (!DragonKeepDialog.recoveryBar.activeInHierarchy)
			{
				DragonKeepDialog.recoveryBar.SetActive(true);
				Vector3 localPosition = DragonKeepDialog.recoveryBar.transform.localPosition;
				// The bar is placed 148 units above the bottom panel only when it is first
				// activated.
				localPosition.y = DragonKeepDialog.Bottom.transform.localPosition.y + 148f;
				DragonKeepDialog.recoveryBar.transform.localPosition = localPosition;
			}
			DragonKeepDialog.Right.gameObject.SetActive(false);
			// Progress is divided by 100 for the slider; a progress of 40 gives 0.4.
			DragonKeepDialog.recoveryProgress.sliderValue = RecoveryJob.Progress() / 100f;
			DragonKeepDialog.recoveryTime.text = this.sHealDragon + ": " + RecoveryJob.FormattedRemainningTime();
			
			DragonKeepDialog.Bottom.dragonFeed.dragonHurtGroup.gameObject.SetActive(true);
			DragonKeepDialog.Bottom.dragonFeed.lblDragonHurtTip.text = DI18n.T("dialogs.dragonkeep.dragonhurt");
		}
		else
		{
			// The right panel is restored only when the bar was showing, that is when recovery has
			// just ended.
			if (DragonKeepDialog.recoveryBar.activeInHierarchy)
			{
				DragonKeepDialog.recoveryBar.SetActive(false);
				DragonKeepDialog.Right.gameObject.SetActive(true);
			}
			DragonKeepDialog.Bottom.dragonFeed.dragonHurtGroup.gameObject.SetActive(false);
		}
	}
	
	JobVO RecoveryJob
	{
		get
		{
			// Each read of RecoveryJob queries the city proxy again, and UpdateRecovery reads it
			// several times.
			IList<JobVO> jobs = city.GetJobs("dragon");
			if( jobs == null )
			{
				return null;
			}
			// Find returns the first job for the current dragon's type, or null when none matches.
			return ((List<JobVO>)jobs).Find(delegate(JobVO job)
			{ 
				return job.dragon_type == DragonVO.type; 
			});
		}
	}
	
	protected GreatDragon DragonVO
	{
		// The dragon is looked up by the type stored in Init.
		get { return city.GetDragonByType(dragonType); }
	}
	
	protected CityDetail city
	{
		// The city detail is fetched by the current city id on every access.
		get { return CityProxy.GetCityById(CityProxy.City.id).city; }
	}
	
	protected CityProxy CityProxy
	{
		get { return Facade.RetrieveProxy("cityProxy") as CityProxy; }
	}

	#endregion

	#region Disposal
	
	void CloseDialog(object sender, EventArgs e)
	{
		// Closing unloads the whole dragon keep chrome through MainContainer.
		MainContainer.Instance.UnLoadDragonKeepChrome();
	}
		
	private DragonKeepDialog DragonKeepDialog
	{
		// The keep panels live in the dragonKeep member of the DragonDialog view component.
		get { return (ViewComponent as DragonDialog).dragonKeep; }
	}

	#endregion
}
