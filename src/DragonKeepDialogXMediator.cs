/*
 * Drives the dragon keep dialog. On creation it lists the unlocked dragons in the cover table and
 * selects the requested one. SetDragon hides every other city dragon and frames that dragon's fly
 * camera against the keep background, then InitMainFrame fills either the egg page or the
 * owned-dragon tab panel. Selection events, item updates and transform notifications repeat
 * SetDragon followed by InitMainFrame, so dragonType, dragonImpl and the two proxies are state
 * that each step reads from the one before. Closing and removal show all city dragons again,
 * restore the map camera depth and the top bar scale, and remove the three sub-mediators.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PrivetorUtilities;
using GameAsset;

public class DragonKeepDialogXMediator : DialogMediator<DragonKeepDialogX> 
{
	public new const string NAME = "DragonKeepDialogX";
	
	/// <summary>
	/// Id of the selected dragon, written only by SetDragon; it keys item ext_args matching,
	/// translation keys, sprite names and the dialogs opened from here.
	/// </summary>
	private string dragonType;
	/// <summary>
	/// Scene dragon of the selected type, kept null when the player does not own that type so
	/// camera and transform code can skip it through the Dragon property.
	/// </summary>
	private Dragon dragonImpl;
	
	public DragonKeepDialogX dragonKeepDialogX;
	
	private DragonKeepProxy dragonKeepProxy;
	private DragonProxy dragonProxy;
	
	private float dragonBgViewPointCenterY;
	private float dragonBgY;
	private Vector2 oldVector2;
	
	/// <summary>
	/// Level-up payload stored by "dragon_level_up" and cleared once "dragon_anim_end" opens the
	/// level-up dialog; whether it is non-null is also passed to UpdateExp.
	/// </summary>
	private Dictionary<string,long> dragonExpDic;

	/// <summary>
	/// The dialog id given here is the one OnDialogClosed compares before sending its hide
	/// notifications.
	/// </summary>
	public DragonKeepDialogXMediator() : base(NAME, "dragon_keep_dialogx") {}
	
	protected override void OnDialogCreated (DialogOpeningRequestVO request)
	{
		base.OnDialogCreated (request);

		// Modify Dialog Title Position
		dragonKeepDialogX = this.DialogContentComponent;
		Vector3 pos = (Dialog as MainDialog).TitleLabel.transform.localPosition;
		pos.x = -40f;
		(Dialog as MainDialog).TitleLabel.transform.localPosition = pos;
        
		InitListeners();
		
		// request.Data must be a DragonKeepPageVO; its dragonType picks the first dragon and its
		// pageIndex the opening tab.
		var vo = request.Data as DragonKeepProxy.DragonKeepPageVO;
		
		// InitDragons retrieves dragonKeepProxy and dragonProxy, which SetDragon and InitMainFrame
		// both use, so it has to run first.
		InitDragons(vo.dragonType);
		SetDragon(vo.dragonType);
		
		InitMainFrame();
		InitSubFrame();
		
		this.Dialog.OpeningComplete += this.Dialog_OpeningComplete;

		SendNotification("OPEN_DRAGON_KEEP_DIALOG");

		// Keeps the city view from refreshing dragon visibility while the dialog is open, so the
		// hiding done by HideDragon holds; OnDialogClosed switches this back off.
		CityMeditor cityMeditor = Facade.RetrieveMediator("cityview") as CityMeditor;
		cityMeditor.DisableRefreshDragonVisibility = true;

		var dkt = DialogContentComponent.tabPanel;
		dkt.OpenPageAt(vo.pageIndex);

		// A visible world map camera is dropped to depth -4 so it draws before the dialog's
		// cameras; OnDialogClosed puts it back to -1.
		if (SceneSwitch.IsInWorldMap())
		{
			var mapView = Facade.RetrieveMediator("mapView") as MapMeditor;
			if (mapView != null && mapView.IsVisible())
			{
				var cam = mapView.Camera;
				cam.depth = -4f;
			}
		}
	}

	protected override void OnDialogClosed (DialogVO dialog)
	{
		// Shows every city dragon again after HideDragon hid all but the selected one.
		RecoveryDragonStatus();
		
		CityMeditor cityMeditor = Facade.RetrieveMediator("cityview") as CityMeditor;
		cityMeditor.DisableRefreshDragonVisibility = false;
		// Only this dialog's own id sends the hide notifications and turns off the fly cameras.
		if (dialog.ID == "dragon_keep_dialogx")
		{
			SendNotification ("HIDE_DRAGON_KEEP_DIALOG");
			SendNotification("refreshdragonVISIBILITYinview");
			
			updateCamera();
		}

		if (SceneSwitch.IsInWorldMap())
		{
			var mapView = Facade.RetrieveMediator("mapView") as MapMeditor;
			if (mapView != null && mapView.IsVisible())
			{
				var cam = mapView.Camera;
				cam.depth = -1f;
			}
		}
	}

	/// <summary>
	/// Deactivates the fly camera of each city dragon that has a mediator, undoing the
	/// SetActive(true) at the end of UpdateCamera; it differs from UpdateCamera only by letter
	/// case.
	/// </summary>
	private void updateCamera()
	{
		CityDetail cityDetail = CityProxy.GetInstance().City;
		
		int length = cityDetail.Dragons.Count;
		for(int i = 0; i < length; i++)
		{
			GreatDragon gd = cityDetail.Dragons[i];
			DragonMediator cdm = ApplicationFacade.Instance.RetrieveMediator(gd.type) as DragonMediator;
			if(cdm != null)
			{
				cdm.Dragon.flyCamera.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Once the opening animation ends, continues the dragon armor guidance step if that guidance
	/// is active.
	/// </summary>
	void Dialog_OpeningComplete(object sender, EventArgs e)
	{
		if (GuidanceTaskMeditor.Instance.IsDragonArmor)
		{
			GuidanceTaskMeditor.Instance.DragonArmorType();
		}
	}
	
	private void InitListeners ()
	{
		DialogContentComponent.OnEditNameHandler += HandleOnEditNameHandler;
		DialogContentComponent.OnEnterDragonKeepHandler += HandleOnEnterDragonKeepHandler;
		DialogContentComponent.OnEnterDragonTrainHandler += HandleOnEnterDragonTrainHandler;
		DialogContentComponent.EquipGearHander += EquipGear;
		DialogContentComponent.OnNavigationButtonSelectedHandler += HandleOnNavigationButtonSelectedHandler;
		DialogContentComponent.GUIHandler += HandleGUIHandler;
		
		DialogContentComponent.DragonSelectedHandler += HandleDragonSelectedHandler;
		DialogContentComponent.dragonCoverTable.CoverTableStateHandler += HandleDragonSelectionChangingHandler;

		DialogContentComponent.dragonEggKeep.OnSummonEgg += this.HandleDragonEggSummon;
	}
	
	/// <summary>
	/// Any GUI event from the view re-frames the fly camera.
	/// </summary>
	private void HandleGUIHandler (object sender, EventArgs e)
	{
		UpdateCamera();
	}
	
	/// <summary>
	/// Picks one of two layouts: without the dragon it shows the egg page with egg and summon
	/// status, otherwise the tab panel with gear, training and stats.
	/// </summary>
	private void InitMainFrame()
	{
		HideMask();
		
		var tabpanel = DialogContentComponent.tabPanel;
		var dragonEggKeep = DialogContentComponent.dragonEggKeep;

		bool isHaveDragon = this.dragonProxy.IsHaveDragon(this.dragonType);

		if (!isHaveDragon)
		{
			tabpanel.gameObject.SetActive(false);
			dragonEggKeep.gameObject.SetActive(true);

			bool isHaveEgg = false;

			ItemManifestVO dragonEggVO = null;
			ItemManifestVO dragonBadgeVO = null;
			var items = ItemsManifestProxy.itemsManifestVO.GetItemsByType("Items::Types::DragonEgg", false);

			// Stops at the first egg item whose ext_args name this dragon, even if the player
			// holds none of it, so dragonEggVO still supplies the title text and icon.
			foreach (var itemManifestVO in items.Values)
			{
				if (itemManifestVO.ext_args != null
					&& itemManifestVO.ext_args.dragon_type != null
					&& itemManifestVO.ext_args.dragon_type == this.dragonType)
				{
					if(PlayerProxy.Instance.PlayerVO.GetItemQuantity(itemManifestVO.name) > 0)
					{
						isHaveEgg = true;
					}
					dragonEggVO = itemManifestVO;
					break;
				}
			}

			dragonEggKeep.UpdateEggStatus(isHaveEgg);
			// Summoning is offered when egg obtaining is unlocked for this type or an egg is
			// already held.
			dragonEggKeep.UpdateSummonStatus(this.dragonProxy.IsObtainDragonEggUnlocked(this.dragonType) || isHaveEgg);

			items = ItemsManifestProxy.itemsManifestVO.GetItemsByType("Items::Types::DragonFragment", false);
			// There is no break here, so if several fragment items match, the last one found
			// supplies the crest title.
			foreach (var itemManifestVO in items.Values)
			{
				if (itemManifestVO.ext_args != null
					&& itemManifestVO.ext_args.dragon_type != null
					&& itemManifestVO.ext_args.dragon_type == this.dragonType)
				{
					dragonBadgeVO = itemManifestVO;
				}
			}

			dragonEggKeep.lblSummon.text = isHaveEgg ? DI18n.T ("dialogs.dragon-egg-keep.summon") : DI18n.T ("dialogs.dragon-egg-keep.obtain");

			var dragonName = DI18n.T ("common.dragon-name." + this.dragonType.ToLower());
			var pairs = new Dictionary<string, object>();
			pairs["dragon"] = dragonName;
			// A missing egg or crest item leaves its placeholder as an empty string in the
			// translated texts.
			pairs["dragon-egg"] = (dragonEggVO != null) ? dragonEggVO.title : String.Empty;
			pairs["dragon-egg-crest"] = (dragonBadgeVO != null) ? dragonBadgeVO.title : String.Empty;
			this.Dialog.Title = DI18n.T("dialogs.title.dragon-egg-keep", pairs);
			dragonEggKeep.lblOwned1.text = DI18n.T("dialogs.dragon-egg-keep.has-egg-good");
			dragonEggKeep.lblOwned2.text = DI18n.T("dialogs.dragon-egg-keep.has-egg", pairs);
			dragonEggKeep.lblLacked.text = DI18n.T("dialogs.dragon-egg-keep.no-egg", pairs);

			if(this.dragonProxy.IsObtainDragonEggUnlocked(this.dragonType) || isHaveEgg)
			{
				dragonEggKeep.lblGoalDesc.text = DI18n.T("dialogs.dragon-egg-keep.hatch", pairs);
			}
			else
			{
				dragonEggKeep.lblGoalDesc.text = DI18n.T("dialogs.dragon-egg-keep.cannotbuy", pairs);
			}

			if(dragonEggVO != null)
			{
				dragonEggKeep.eggIcon.spriteName = dragonEggVO.icon;
			}
			else
			{
				// Without an egg item the icon name is built from the type; for a type "Ice" this
				// gives "iceegg", while eggImg below uses "ice_egg".
				dragonEggKeep.eggIcon.spriteName = this.dragonType.ToLower() + "egg";
			}

			if(isHaveEgg)
			{
				this.DialogContentComponent.eggImg.gameObject.SetActive(true);
				this.DialogContentComponent.shadowImg.gameObject.SetActive(false);
				this.DialogContentComponent.eggImg.spriteName = this.dragonType.ToLower() + "_egg";
			}
			else
			{
				this.DialogContentComponent.eggImg.gameObject.SetActive(false);
				this.DialogContentComponent.shadowImg.gameObject.SetActive(true);
				this.DialogContentComponent.shadowImg.spriteName = "no_dragon_shadows";
			}

			DialogContentComponent.SetDragonName(this.dragonType);
			DialogContentComponent.GearGroup.gameObject.SetActive(false);
			DialogContentComponent.trainGroup.gameObject.SetActive(false);
			DialogContentComponent.btnEdit.gameObject.SetActive(false);
			DialogContentComponent.btnEnterDragonKeep.gameObject.SetActive(false);
		}
		else
		{
			DialogContentComponent.dragonEggKeep.gameObject.SetActive(false);
			DialogContentComponent.tabPanel.gameObject.SetActive(true);
			DialogContentComponent.eggImg.gameObject.SetActive(false);
			DialogContentComponent.shadowImg.gameObject.SetActive(false);
			var pairs = new Dictionary<string, object>();
			pairs["dragon"] = DI18n.T ("common.dragon-name." + this.dragonType.ToLower());
			this.Dialog.Title = DI18n.T ("dialogs.title.dragon-egg-keep", pairs);
			// The dragon controls and SetData are shown only when the keep proxy holds a current
			// dragon; otherwise only the name is set and the controls are hidden.
			if(dragonKeepProxy.CurrentDragon != null)
			{
				DialogContentComponent.SetDragonName(this.dragonType);
				DialogContentComponent.GearGroup.gameObject.SetActive(true);
				DialogContentComponent.trainGroup.gameObject.SetActive(true);
				DialogContentComponent.btnEdit.gameObject.SetActive(true);
				DialogContentComponent.btnEnterDragonKeep.gameObject.SetActive(true);
				DialogContentComponent.SetData(dragonKeepProxy.CurrentDragon, dragonKeepProxy.HaveArmor, dragonKeepProxy.IsNewReam);
			}
			else
			{
				DialogContentComponent.SetDragonName(this.dragonType);
				DialogContentComponent.GearGroup.gameObject.SetActive(false);
				DialogContentComponent.trainGroup.gameObject.SetActive(false);
				DialogContentComponent.btnEdit.gameObject.SetActive(false);
				DialogContentComponent.btnEnterDragonKeep.gameObject.SetActive(false);
				DialogContentComponent.SetDragonName(this.dragonType);
			}
		}
	}
	
	/// <summary>
	/// Each sub-mediator drives one panel of the view; OnRemove removes them by the names
	/// "dragonKeepStatsMediator", "dragonKeepSkillMediator" and "dragonKeepFeedMediator".
	/// </summary>
	private void InitSubFrame()
	{
		Facade.RegisterMediator(new DragonKeepStatsMediator(DialogContentComponent.dragonKeepStats));
		Facade.RegisterMediator(new DragonKeepSkillMediator(DialogContentComponent.dragonKeepSkill));
		Facade.RegisterMediator(new DragonKeepFeedMediator(DialogContentComponent.dragonKeepFeed));
	}
	
	/// <summary>
	/// Builds the cover table in DragonConstants.DRAGONS order, skipping locked dragons except
	/// "GreatDragon", which is always listed. selected counts only listed entries: for
	/// [GreatDragon, A, B] with A locked and B current, the list is [GreatDragon, B] and selected
	/// is 1. A current dragon that is not listed leaves selected at 0.
	/// </summary>
	private void InitDragons(string currentDragon)
	{
		dragonKeepProxy = Facade.RetrieveProxy("DragonKeepProxy") as DragonKeepProxy;
		dragonProxy = Facade.RetrieveProxy("DragonProxy") as DragonProxy;
		
		var data = new List<object>(8);

		int index = 0;
		int selected = 0;
		
		foreach(string dragonID in DragonConstants.DRAGONS)
		{
			if(dragonID != "GreatDragon" && ! dragonProxy.IsDragonUnlocked(dragonID))
					continue;
			if (dragonID == currentDragon)
				selected = index;
			index ++;
			var vo = new DragonQuestDialogItem.Vo
			{
				dragon = dragonID,
				level = 0,
				available = true
			};
			data.Add(vo);
		}
		DialogContentComponent.dragonCoverTable.LoadData(data, selected);
	}
	
	/// <summary>
	/// The scene dragon comes from the mediator registered under the type name; it is kept only
	/// when the player owns that type.
	/// </summary>
	private void SetDragon(string dragonType)
	{
		this.dragonType = dragonType;
		
		dragonKeepProxy.SeedDragon(dragonType);
		
		Dragon dragon = (Facade.RetrieveMediator(dragonType) as DragonMediator).Dragon;
		
		var haveDragon = this.dragonProxy.IsHaveDragon(this.dragonType);
		if(haveDragon)
		{
			dragonImpl = dragon;
		}
		else
		{
			dragonImpl = null;
		}

		// Activates only this type's city dragon and hides the rest before the camera is framed on
		// it.
		SaveDragonStatus();
		
		UpdateCamera();
	}
	
	/// <summary>
	/// Does nothing without an owned dragon. The parent transform is zeroed while the camera is
	/// placed, so the world positions set here are measured as if from the origin; the parent pose
	/// is put back at the end.
	/// </summary>
	void UpdateCamera ()
	{
		if(Dragon == null) return;

		Camera cam = Dragon.flyCamera;
		
		Vector3 trans = cam.transform.parent.position;
		Quaternion rot = cam.transform.parent.rotation;
		cam.transform.parent.position = Vector3.zero;
		cam.transform.parent.rotation = Quaternion.identity;
		
		Vector3 relatePos = Dragon.DragonContainer.transform.position;
		// Starts the camera at the dragon's x and y, 15 units in front, then orbits it by the
		// dragon's horizontal and vertical angles and aims it at the dragon.
		cam.transform.position = new Vector3(relatePos.x, relatePos.y, -15.0f);
		cam.transform.rotation = new Quaternion(0.0f, 0.0f, 0.0f, 0.0f);
		float hAngle = Dragon.hAngle;
		float vAngle = Dragon.vAngle;
		cam.transform.RotateAround(relatePos, Vector3.up, -hAngle);
        cam.transform.RotateAround(relatePos, Vector3.left, -vAngle);
        cam.transform.LookAt(relatePos);
		// Form 0 uses orthographic size 6.8 and any other form 10, so transformed dragons get a
		// wider view.
		cam.orthographicSize = ((int)Dragon.Transformat) == 0 ? 6.8f : 10f;
		
		Camera bgCamera = MainContainer.Instance.dragonKeepBg.cam;
		// Maps the background's view point centre to screen space through the background camera,
		// then into this camera's viewport.
		var center = bgCamera.WorldToScreenPoint(MainContainer.Instance.dragonKeepBg.viewPointCenter.position);
		var dragonPos = cam.ScreenToViewportPoint(center);
		// Moves the camera to the world point at the y-flipped viewport position, with z 0 keeping
		// it in the camera's plane; a centre at (0.5, 0.3) sends the camera to viewport (0.5,
		// 0.7).
		cam.transform.position = cam.ViewportToWorldPoint(new Vector3(dragonPos.x, 1f - dragonPos.y));
		
		cam.transform.parent.position = trans;
		cam.transform.parent.rotation = rot;
		cam.enabled = true;
		cam.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Selections arriving before the dialog has opened are ignored; otherwise the chosen dragon is
	/// set, made visible and the main frame rebuilt.
	/// </summary>
	void HandleDragonSelectedHandler (string dragon)
	{
		if(DialogOpened)
		{
			this.SetDragon(dragon);

			if (this.Dragon != null)
				this.Dragon.Visible = true;
			this.InitMainFrame();
			SendNotification("SWITCH_DRAGON_KEEP_DRAGON");
		}
	}
	
	public void HandleDragonSelectionChangingHandler(bool enable)
	{
		if(DialogOpened)
		{
			var pos = DialogContentComponent.btm_bg.localPosition;
			// The bottom background goes to z 50 while the cover table reports enabled and to -50
			// otherwise.
			pos.z = enable ? 50 : -50;
			DialogContentComponent.btm_bg.localPosition = pos;
		}
	}

	/// <summary>
	/// Looks for an egg of this type that the player holds while not yet owning the dragon.
	/// </summary>
	private void HandleDragonEggSummon()
	{
		bool isHaveEgg = false;
		
		ItemManifestVO playerDragonEgg = null;
		var items = ItemsManifestProxy.itemsManifestVO.GetItemsByType("Items::Types::DragonEgg", false);
		
		foreach (var itemManifestVO in items.Values)
		{
			if (itemManifestVO.ext_args != null
				&& itemManifestVO.ext_args.dragon_type != null
				&& itemManifestVO.ext_args.dragon_type == this.dragonType
				&& PlayerProxy.Instance.PlayerVO.GetItemQuantity(itemManifestVO.name) > 0
				&& !dragonProxy.IsHaveDragon (this.dragonType))
			{
				isHaveEgg = true;
				playerDragonEgg = itemManifestVO;
				break;
			}
		}

		// With no egg, nothing happens unless the dragon is unlocked and egg obtaining is unlocked
		// too.
		if(!isHaveEgg)
		{
			if(!this.dragonProxy.IsDragonUnlocked(this.dragonType) || !this.dragonProxy.IsObtainDragonEggUnlocked(this.dragonType))
			{
				return;
			}
		}

		if(isHaveEgg&&playerDragonEgg!=null)
		{
			// Masks dragon selection during hatching; the "after_got_new_dragon" handler lifts the
			// mask.
			this.DialogContentComponent.SetSelectionMask(true);
			
			// When the "<type>born" preload key is still loading, hatching waits for it; otherwise
			// it runs at once.
			var preloadKey = this.dragonType.ToLower() + "born";
			Action action = () =>{
				var proxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
				// Uses one egg; on success shows a toast naming the dragon and clears the feed
				// proxy's dragon list.
				proxy.UseItem(playerDragonEgg.name, () =>{
					var toaster = Facade.RetrieveProxy("toaster") as ToasterProxy;
					var pairs = new Dictionary<string, object>();
					pairs["DragonType"] = DI18n.T ("common.dragon-name." + this.dragonType.ToLower());
					toaster.ShowMessage(DI18n.T("items.dragonegg.toaster-use", pairs), "toaster_i", false);
					
					var proxyDF = Facade.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy;
					proxyDF.ClearDragonList();
				}, 1);
				
				// Pass "this.dragonType" to Track Egg, analyse how many people hatch the egg
				SendNotification("dragon_egg_record", this.dragonType);
			};
			
			if (Singleton<PreloadManager>.Instance.IsInPreload(preloadKey))
				Singleton<PreloadManager>.Instance.Load(preloadKey, action);
			else
				action();
		}
		else
		{
			var dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
			// Without an egg in hand but with obtaining unlocked, the egg dialog opens for this
			// type.
			dialogsProxy.OpenDialog("dragon_egg_dialog", this.dragonType, false);
		}
	}

	private void HandleOnTransformOver(object sender = null, EventArgs e = null)
	{
		if(DialogOpened
		   && this.Dragon.DragonGo != null
		   && DialogContentComponent != null
		   && DialogContentComponent.dragonController != null)
		{
			DialogContentComponent.dragonController.Init(this.Dragon.DragonContainer.transform);
		}
	}
	
	/// <summary>
	/// Only when this is the sole open dialog is the shared mask hidden and the top bar stretched
	/// to 250; OnRemove sets it back to 320.
	/// </summary>
	void HideMask ()
	{
		DialogsManager manager = (Facade.RetrieveMediator("dialogsManager") as DialogsManagerMediator).Manager;
		
		if(manager.DialogCount < 2)
		{
			manager.ShowMask = false;
			UpdateDialogTopGameobjectSize(250f);
		}
	}
	
	private void UpdateDialogTopGameobjectSize(float scaleY)
	{
		GameObject top = (Dialog as MainDialog).top;
		// A dialog without a top object is left as it is.
		if(top != null)
		{
			top.gameObject.SetActive(true);
			var tempScale = top.transform.localScale;
			tempScale.y = scaleY;
			top.transform.localScale = tempScale;
		}
	}
	
	/// <summary>
	/// Shows the city dragons again and restores the top bar before the base removal, then removes
	/// the sub-mediators that InitSubFrame registered.
	/// </summary>
	public override void OnRemove ()
	{
		RecoveryDragonStatus();
		
		UpdateDialogTopGameobjectSize(320f);
		
		base.OnRemove ();
		
		Facade.RemoveMediator("dragonKeepStatsMediator");
		Facade.RemoveMediator("dragonKeepSkillMediator");
		Facade.RemoveMediator("dragonKeepFeedMediator");
		
		SendNotification ("HIDE_DRAGON_KEEP_DIALOG");
	}

	/// <summary>
	/// Of all city dragons, only the one matching dragonType stays active.
	/// </summary>
	private void HideDragon()
	{
		string uId = dragonType;
		CityDetail cityDetail = CityProxy.GetInstance().City;
		
		int length = cityDetail.Dragons.Count;
		for(int i = 0; i < length; i++)
		{
			GreatDragon gd = cityDetail.Dragons[i];
			DragonMediator cdm = ApplicationFacade.Instance.RetrieveMediator(gd.type) as DragonMediator;
			if(gd.type != uId)
			{
				cdm.Dragon.gameObject.SetActive(false);
			}
			else
			{
				cdm.Dragon.gameObject.SetActive(true);
			}
		}
	}
	
	private void ShowDragon()
	{
		CityDetail cityDetail = CityProxy.GetInstance().City;
		
		int length = cityDetail.Dragons.Count;
		for(int i = 0; i < length; i++)
		{
			GreatDragon gd = cityDetail.Dragons[i];
			var cdm = ApplicationFacade.Instance.RetrieveMediator(gd.type) as DragonMediator;
			if(cdm != null)
			{
				// ShowDragon turns on the dragon's whole game object, which HideDragon switched,
				// and its DragonContainer.
				cdm.Dragon.gameObject.SetActive(true);
				cdm.Dragon.DragonContainer.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Called from SetDragon; RecoveryDragonStatus is its counterpart on close and removal.
	/// </summary>
	private void SaveDragonStatus()
	{
		HideDragon();
	}
	
	private void RecoveryDragonStatus()
	{
		ShowDragon();
	}
	
	#region Handlers
	
	/// <summary>
	/// Opens the general rename dialog aimed at this dragon in the current city.
	/// </summary>
	private void HandleOnEditNameHandler(object sender, ListItem.ItemEventArgs e)
	{
		var data = new Dictionary<string, object>();
		data["target"] = "dragon";
		data["city_id"] = city.id.ToString();
		data["name"] = "dragon";
		data["dragon_type"] = this.dragonType;
		(Facade.RetrieveProxy("dialogs") as DialogsProxy).OpenDialog("generalRenameDialog", data);
	}
	
	private void HandleOnEnterDragonKeepHandler(object sender, EventArgs e)
	{
		// Opens the dragon keep for this type with an empty completion callback.
		DragonFeedHelper.LoadDragonKeep(this.dragonType, () => { });
	}
	
	private void HandleOnEnterDragonTrainHandler(object sender, EventArgs e)
	{
		Facade.SendNotification("openDragonQuest");
	}
	
	private void EquipGear (object sender, ListItem.ItemEventArgs e)
	{
		// e.body carries the armor item that was clicked; it is passed along with the dragon type
		// to the armor pack dialog.
		var armor = e.body as DragonArmor;
		
		var pairs = new Dictionary<string, object>();
		pairs["armor"] = armor;
		pairs["dragon_type"] = this.dragonType;
		
		this.DialogsProxy.OpenDialog("dragonArmorPack", pairs);
	}
	
	private void HandleOnNavigationButtonSelectedHandler(object sender, ButtonsListNavigation.EventArgs e)
	{
		Debuger.Log("sender:==."+e.SelectedButtonID);
	}
	
	#endregion
	
	#region Sub Module Getter
	
	private CityProxy CityProxy
	{
		get { return Facade.RetrieveProxy("cityProxy") as CityProxy; }
	}
	
	/// <summary>
	/// Looks up the full city detail by the current city's id.
	/// </summary>
	private CityDetail city
	{
		get	{ return CityProxy.GetCityById(CityProxy.City.id).city; }
	}

	protected Dragon Dragon
	{
		get
		{
			return this.dragonImpl;
		}
	}
	
	#endregion
	
	#region Notifactions
	
	/// <summary>
	/// Extends the base interests; each name added here has a case in HandleDialogNotification.
	/// </summary>
	public override IList<string> ListNotificationInterests ()
	{
		var list = base.ListNotificationInterests ();
		list.Add("dragonproperties");
		list.Add("CITY_UPDATED");
		list.Add("updateDragonArmor");
		list.Add("UPDATE_DRAGON_ATTR");
		list.Add("UPDATE_DRAGON_FOOD");
		list.Add("dragon_level_up");
		list.Add("JUMP_DRAGON_KEEP_STATS");
		list.Add("dialogSystem_closeCurrentDialog");

		list.Add("dragonfeedupgradecomplete");
		list.Add("dragon_anim_end");
		list.Add("ITEM_UPDATED");
		
		list.Add ("dragon_egg_record");
		list.Add("after_got_new_dragon");
		
		list.Add("dragonTransformOver");
		
		return list;
	}

	public override void HandleDialogNotification (INotification notification)
	{
		base.HandleDialogNotification (notification);
		
		switch(notification.Name)
		{
		case "dragonproperties":
			DialogContentComponent.SetDragonName(null);
			break;
		case "CITY_UPDATED":
		case "updateDragonArmor":

			// Refreshes armors and experience, and attributes as well when the stats panel has a
			// level chosen above 0.
			this.DialogContentComponent.UpdateArmors(this.dragonKeepProxy.HaveArmor);
			
			int show_level = this.DialogContentComponent.dragonKeepStats.show_level;
			
			if(show_level > 0)
			{
				this.DialogContentComponent.UpdateAttr(show_level);
			}
			
			this.DialogContentComponent.UpdateExp();
			break;
		case "UPDATE_DRAGON_ATTR":
			// The body is a level; the dragon takes the transform form listed for that level in
			// its template.
			int showLevel = (int) notification.Body;
			int transform = this.dragonKeepProxy.CurrentDragon.template.Find(vo => vo.level == showLevel).transform;
			this.Dragon.DragonTransform(transform);
			break;
		case "UPDATE_DRAGON_FOOD":

			// A body of true skips the refresh; a missing current dragon or view stops handling.
			if(notification.Body != null && (bool)notification.Body == true) break;
			
			if(this.dragonKeepProxy.CurrentDragon == null) return;
			if(DialogContentComponent == null) return;
			
			this.DialogContentComponent.UpdateAttr(dragonKeepProxy.CurrentDragon.CurrentLevel);
			
			// Animates the experience bar, flagging a pending level-up, and sends
			// "dragon_anim_end" once it finishes.
			this.DialogContentComponent.UpdateExp(true, this.dragonExpDic != null, delegate {
				ApplicationFacade.Instance.SendNotification("dragon_anim_end");
			});
			break;
		case "dragon_level_up":
			
			if(this.dragonKeepProxy.CurrentDragon.TotalExp >= this.dragonKeepProxy.CurrentDragon.CurrentExp)
			{
				// Keeps the level-up payload for "dragon_anim_end" and switches the dragon to its
				// current form.
				this.dragonExpDic = notification.Body as Dictionary<string, long>;
				
				this.Dragon.DragonTransform(this.dragonKeepProxy.CurrentDragon.dragonVO.transform);

			}
			break;
		case "dragon_anim_end":
			if(this.dragonKeepProxy.CurrentDragon.TotalExp > this.dragonKeepProxy.CurrentDragon.CurrentExp)
			{
				// The level-up dialog opens only if the payload's "dragon" entry equals the
				// current dragon's id; clearing the payload keeps it from opening twice.
				if(this.dragonExpDic != null
				   && this.dragonExpDic["dragon"] == DragonConstants.DRAGON_IDS[this.dragonKeepProxy.CurrentDragon.dragonType])
				{
					DialogsProxy.OpenDialog("dragon_keep_levelup", this.dragonExpDic);
					this.dragonExpDic = null;
				}
			}
			break;
		case "dialogSystem_closeCurrentDialog":
			// When another dialog closes, the mask and top bar are re-checked for this dialog.
			HideMask();
			break;
		case "JUMP_DRAGON_KEEP_STATS":
			DialogContentComponent.tabPanel.OpenPageAt(0);
			break;
		case "dragonfeedupgradecomplete":
			DialogContentComponent.SetData(this.dragonKeepProxy.CurrentDragon, dragonKeepProxy.HaveArmor, this.dragonKeepProxy.IsNewReam);
			break;
		case "ITEM_UPDATED":
			// Item counts may have changed egg ownership, so the dragon and main frame are
			// rebuilt.
			SetDragon(dragonType);
			InitMainFrame();
			break;
		case "after_got_new_dragon":
			// Only a new dragon of this type rebuilds the frame, but the selection mask is lifted
			// in every case.
			if(this.dragonType == (notification.Body as string))
			{
				SetDragon(dragonType);
				InitMainFrame();
			}
			this.DialogContentComponent.SetSelectionMask(false);
			break;
		case "dragonTransformOver":
			if(this.Dragon != null)
			{
				// After a form change the dragon is set again so the camera is re-framed for the
				// new size.
				SetDragon(dragonType);
			}
			break;
		default: 
			break;
		}
	}
	#endregion
}
