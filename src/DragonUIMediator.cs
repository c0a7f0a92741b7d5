/*
 * Drives the dragon dialog as a PureMVC mediator. OnDialogCreated reads the dragon type from the
 * request and finds the dragon through the mediator registered under that type. It then wires the
 * SpinWithMouse controller and UI events, and sets the first state of the recovery bar, egg, edit
 * button and tabs. Later notifications refresh the same elements, and the end of a transformation
 * re-targets the controller. The stage under the dragon is placed from where the dragon's ground
 * point lands on screen, scaled by a base factor per growth stage times a clamped pinch factor.
 * The city, dragon data and recovery job are looked up again on each access, keyed by dragonType,
 * which OnDialogCreated sets.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;
using UnityEngine;

public class DragonUIMediator : DialogMediator<DragonUI>
{
	public new const string NAME = "dragonUI";

	/// <summary>
	/// Holds -1 for a level 1 dragon and the dragon's transform value otherwise; it starts at 100.
	/// </summary>
	private int transformat = 100;

	private SpinWithMouse dragonController;

	private string sHealDragon;

	/// <summary>
	/// Stage scale chosen for the current growth stage; OnScale clamps pinch factors against it.
	/// </summary>
	private float baseStageScale;

	private string dragonType;

	public DragonUIMediator() : 
		base("dragonUI", "dragonDialog")
	{
	}
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> interests = base.ListNotificationInterests();
		interests.Add("JOB_UPDATED");
		interests.Add("JOB_ADDED");
		interests.Add("JOB_COMPLETED");
		interests.Add("CITY_UPDATED");
		interests.Add("dragonTransform");
		interests.Add("dragonTransformOver");
		interests.Add("dragonproperties");
		interests.Add("show_dragon_clickable_dragon");
		interests.Add("hide_dragon_clickable_dragon");
		return interests;
	}

	public override void HandleDialogNotification (INotification notification)
	{
		base.HandleDialogNotification(notification);
		// Nothing below runs until the dialog content exists.
		if( DragonUI == null )
		{
			return;
		}
		
		string noteName = notification.Name;
		switch( noteName )
		{
			case "JOB_UPDATED":
			case "JOB_ADDED": 
				UpdateRecovery();
				break;
			case "JOB_COMPLETED":
				UpdateRecovery();
				// Egg and edit visibility are refreshed here too, since level 1 decides both.
				DragonUI.egg.gameObject.SetActive(IsEgg);
				DragonUI.btnEdit.gameObject.SetActive(!IsEgg);
				break;
			case "CITY_UPDATED":
				// For example, a level 1 dragon stores -1 whatever its transform is, while a level
				// 3 dragon with transform 2 stores 2.
				if(transformat != DragonVO.transform)
				{
					transformat = DragonVO.level == 1 ? -1:DragonVO.transform;
				}
				DragonUI.acitonsRoot.gameObject.SetActive(!IsEgg && RecoveryJob == null);
				DragonUI.btnEdit.gameObject.SetActive(!IsEgg);
				DragonUI.Level = DragonVO.level;
				DragonUI.AlignTitle();
				DragonUI.egg.gameObject.SetActive(IsEgg);
				break;
			case "dragonTransform":
				transformat = DragonVO.level == 1 ? -1:DragonVO.transform;
				DragonUI.egg.gameObject.SetActive(DragonVO.level == 1);
				DragonUI.CloseAllTab();
				break;
			case "dragonTransformOver":
				// InitController reads the dragon's transform target and growth stage again, which
				// resets the camera distance and the stage.
				InitController();
				break;
			case "dragonproperties": 
				DragonUI.DragonName = DragonVO.name;
				break;
			case "show_dragon_clickable_dragon":
				StartBlinkCircle();
				break;
			case "hide_dragon_clickable_dragon":
				RemoveClickCircle();
				break;
		}
	}
	
	public override void OnRegister()
	{
		base.OnRegister();
	}
	
	protected override void OnDialogCreated( DialogOpeningRequestVO request )
	{
		base.OnDialogCreated( request );
        if (ApplicationVO.fte_complete) {
            DragonProxy.Instance.GetSetArmorsConfig();
        }
		// request.Data is taken as a DragonkeepVO; the dragon type it carries keys every later
		// lookup.
		dragonType = ( request.Data as DragonkeepVO ).dragonType;
		// The DragonMediator is registered under the dragon type string.
		Dragon dragon = ( Facade.RetrieveMediator( dragonType ) as DragonMediator ).Dragon;
		DragonDialog dialog = Dialog as DragonDialog;
		dialog.OnClose += CloseDialog;
		dialog.dragon = dragon;
		// dragonController has to be set here before InitController uses it.
		dragonController = dialog.dragonTexture.GetComponent<SpinWithMouse>();
		dragonController.flyCamera = dragon.flyCamera;
		
		DragonUI.transform.localPosition = new Vector3( 0, 0, -1 );
		
		InitController();

		DragonUI.OnOpenPanel += OpenPanel;
		
		DragonUI.OnClickEgg += ClickEgg;
		
		// This has to be read before UpdateRecovery, which puts it in front of the remaining time.
		sHealDragon = PrivetorUtilities.DI18n.T( "dialogs.dragon.healdragon" );
		
		UpdateRecovery();
		
		DragonUI.Level = DragonVO.level;
		DragonUI.DragonName = DragonVO.name;
		DragonUI.OnSpeedUp += HandleDragonRecoverySpeedupButtonClicked;
        DragonUI.OnChangeDragonName += ChangeDragonName;
		DragonUI.egg.gameObject.SetActive(IsEgg);
		DragonUI.btnEdit.gameObject.SetActive(!IsEgg);
		HideAllPanel( null, null );
		DragonUI.AlignTitle();
		DragonUI.acitonsRoot.gameObject.SetActive(!IsEgg && RecoveryJob == null);
		
		DragonUI.dragonSkill.Show(dragonType);
		DragonUI.acitonsRoot.Show(dragonType);
		DragonUI.dragonGear.Show(dragonType);

		RegisterGuidanceDisplayObjects ();		
	}

	private void RegisterGuidanceDisplayObjects ()
	{
		// The upgrade button is found by its child name under navigation and registered for
		// guidance under a fixed key.
		GameObject btnUpgradeDragon = DialogContentComponent.navigation.transform.Find ("btnUpgrade").gameObject;
		RegisterGuidanceDisplayObject (btnUpgradeDragon, "dragonKeepUpgradeButton");

		GameObject constructDragon = DialogContentComponent.DragonDetail.ConstructButton;
		RegisterGuidanceDisplayObject (constructDragon, "dragonKeepConstructButton");

		// Each completed tab opening is sent on as a swapPanelOpeningComplete notification.
		DialogContentComponent.tabPanel.OpeningComplete += (sender, e) => {
			SendNotification ("swapPanelOpeningComplete");
		};
	}

	private void InitController()
	{
		Dragon dragon = ( Facade.RetrieveMediator( dragonType ) as DragonMediator ).Dragon;
		dragonController.target = dragon.DagonTransform;
		dragonController.Init();
		// Camera distance and stage scale follow the dragon's growth stage.
		UpdateDragonCamera( dragon.Transformat );
		// Any earlier subscription is removed first, so each handler is attached only once.
		dragonController.OnClickHandler -= OnTouchBG;
		dragonController.OnScaleHandler -= OnScale;
		dragonController.OnClickHandler += OnTouchBG;
		dragonController.OnScaleHandler += OnScale;
	}
	
	private void UpdateDragonCamera( DragonTransformat transformat )
	{
		DragonBg dragonBg = MainContainer.Instance.dragonBg;
		dragonBg.stage.gameObject.SetActive( true );
		float scale = 1f;
		// ADULT and any unlisted stage use the adult camera and 0.65, YOUNG uses 0.9, and BABY
		// uses 1.
		switch( transformat )
		{
		case DragonTransformat.ADULT:
			dragonController.DragonCameraDistance = Dragon.adultCameraSize;
			scale = 0.65f;
			break;
		case DragonTransformat.YOUNG:
			dragonController.DragonCameraDistance = Dragon.adolescenttCameraSize;
			scale = 0.9f;
			break;
		case DragonTransformat.BABY:
			dragonController.DragonCameraDistance = Dragon.babyCameraSize;
			scale = 1f;
			break;
		default:
			dragonController.DragonCameraDistance = Dragon.adultCameraSize;
			scale = 0.65f;
			break;
		}
		dragonController.GetComponent<ScaleGesture>().Reset();
		// Stored so that OnScale can clamp pinch factors against this stage's scale.
		baseStageScale = scale;
		ResetDragonStage( scale );		
	}

	private void ResetDragonStage( float stageScale )
	{
		Dragon dragon = ( Facade.RetrieveMediator( dragonType ) as DragonMediator ).Dragon;
		// For an egg the stage is left where it is.
		if( dragon.IsEgg ) {
			return;
		}
		Vector3 worldPos = dragon.root.localPosition;
		// The ground point is the root's x and z with y set to 0 in its parent's space; flyCamera
		// projects it to a screen height.
		Vector3 screenPos = dragon.root.parent.TransformPoint( new Vector3( worldPos.x, 0, worldPos.z ) );
		float groundScreenY = dragon.flyCamera.WorldToScreenPoint( screenPos ).y;
		DragonBg dragonBg = MainContainer.Instance.dragonBg;
		dragonBg.Scale = stageScale;
		// The projected height becomes a position measured from the bottom of the screen at x 320,
		// and is then raised by 248 times the scale; at scale 0.65 that adds 161.2.
		Vector2 stagePosition = ScreenAdapter.GetOriginPosition( new Vector2( 320, -Screen.height + groundScreenY ) );
		const float basicStageHeight = 248f;
		stagePosition.y += basicStageHeight * stageScale;
		Vector3 position = dragonBg.stage.transform.localPosition;
		position.y = stagePosition.y;
		dragonBg.stage.transform.localPosition = position;
    }
    
	private void UpdateRecovery()
	{
		if( RecoveryJob != null )
		{
			if( !DragonUI.recoveryBar.activeInHierarchy )
				DragonUI.recoveryBar.SetActive( true );
			
			DragonUI.acitonsRoot.gameObject.SetActive(false);
			// Progress is a percentage, so 40 becomes a slider value of 0.4.
			DragonUI.recoveryProgress.sliderValue = RecoveryJob.Progress() / 100f;
			DragonUI.recoveryTime.text = sHealDragon + ": " + RecoveryJob.FormattedRemainningTime();
		}
		else
		{
			// The actions root is shown again only when the bar is being hidden; if the bar was
			// already off, the actions root is left as it is.
			if( DragonUI.recoveryBar.activeInHierarchy )
			{
				DragonUI.recoveryBar.SetActive( false );
				DragonUI.acitonsRoot.gameObject.SetActive(!IsEgg);
			}
		}	
	}

	private bool IsEgg{
		get{
			return DragonVO.level == 1;
		}
	}

	private void CloseDialog( object sender, EventArgs e )
	{
	}
	
	private void OnTouchBG( object sender, EventArgs e )
	{
		HideAllPanel( null, null );
		DragonUI.ShowInputName = false;
	}

	private void OnScale( object sender, EventArgs e )
	{
		// The event body carries the pinch factor as a float.
		float scale = (float)(e as GeneralEventArgs).body;
		// The clamp keeps baseStageScale times the factor between 0.65 and 1. With a base of 0.9
		// the factor lies between about 0.72 and 1.11, so a pinch of 2 gives a stage scale of 1.
		scale = Mathf.Clamp( scale, 0.65f / baseStageScale, 1f / baseStageScale  );
		dragonController.ScaleFactor = scale;
		ResetDragonStage( baseStageScale * scale );
	}
	
	private void OpenPanel( object sender, EventArgs e )
	{
		int index = (int)(e as GeneralEventArgs).body;
		// Index 0 shows skills and 2 shows armor; any other index sends nothing.
		switch( index )
		{
		case 0: 
			SendNotification("show_dragon_skill");
			break;
		case 2:
			SendNotification("show_dragon_armor");
			break;
		default:
			break;
		}
	}
	
	private void HideAllPanel( object sender, EventArgs e )
	{
		DragonUI.CloseAllTab();
	}
	
	private void ClickEgg( object sender, EventArgs e )
	{
		// Tapping the egg opens page 1 in both navigation and the tab panel, unless navigation is
		// already on it.
		if( DragonUI.navigation.CurrentPageIndex != 1 )
		{
			DragonUI.navigation.OpenPageAt(1, null);
			DragonUI.tabPanel.OpenPageAt(1, null);
		}
	}
	
	private void HandleDragonRecoverySpeedupButtonClicked (object sender, System.EventArgs e)
	{
		// RecoveryJob is read once, since each access searches the city's jobs again.
		JobVO jobVo = RecoveryJob;
		if (jobVo != null) 
		{
			OpenSpeedupDialog (jobVo);
		}
	}

    private void ChangeDragonName(object sender, System.EventArgs e) {
        // The rename dialog receives the target kind, the city id as text, a fixed name and the
        // dragon type.
        Dictionary<string, object> dialogData = new Dictionary<string, object>();
        dialogData["target"] = "dragon";
		dialogData["city_id"] = city.id.ToString();
		dialogData["name"] = "dragon";
		dialogData["dragon_type"] = this.dragonType;

        DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        dialogsProxy.OpenDialog("generalRenameDialog", dialogData);
    }
	
	private void OpenSpeedupDialog (JobVO jobVO)
	{
		DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		dialogsProxy.OpenDialog ("jobSpeedupDialog", jobVO);
	}

	private void StartBlinkCircle() {
		dragonController.StartBlinkCircle();
	}

	private void RemoveClickCircle() {
		dragonController.RemoveClickCircle();
	}
	
	public DragonUI DragonUI 
	{
		get 
		{
			return DialogContentComponent;
		}
	}
	
	protected CityProxy CityProxy
	{
		get
		{
			return Facade.RetrieveProxy( "cityProxy" ) as CityProxy;
		}
	}
	
	protected CityDetail city
	{
		get
		{
			return CityProxy.GetCityById( CityProxy.City.id ).city;
		}
	}
	
	protected GreatDragon DragonVO
	{
		get
		{
			return city.GetDragonByType( dragonType );
		}
	}

	protected Dragon Dragon
	{
		get
		{
			return ( Facade.RetrieveMediator( dragonType ) as DragonMediator ).Dragon;
		}
	}

	private JobVO RecoveryJob
	{
		get
		{
			IList<JobVO> jobs = city.GetJobs( "dragon" );
			if( jobs == null )
				return null;
			// Returns the first dragon job whose dragon_type matches this dragon, or null when the
			// city has no dragon job list or no job matches.
			return (jobs as List<JobVO>).Find( job => job.dragon_type == DragonVO.type );
		}		
	}

	public DragonDialog DragonDialog
	{
		get
		{
			return Dialog as DragonDialog;
		}
	}
}
