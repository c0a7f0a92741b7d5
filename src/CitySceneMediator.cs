/*
 * Connects application notifications to a city scene object. On registration it makes a copy of
 * the view prefab and links the copy's SlotBuildComponent to the main chrome's head and foot
 * heights and to OnClickSlot, then keeps the copy hidden until ShowView turns it on.
 * HandleNotification sends notifications about buildings, jobs, dialogs, level-ups and dragon eggs
 * on to slot refreshes, building tags, Active/Idle building states, the city camera and the
 * dragon-birth effect. A slot click opens a dialog chosen by the building's type, or a build list
 * when the slot is empty. The three tagged-slot fields, the recorded dragon list and
 * gotNewDragon_DragonType keep state between calls, and DragonEggRecord must run before
 * DragonEggCompare, which sets the type used later by before_got_new_dragon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// City scene view.
/// </summary>
public class CitySceneMediator : GuidanceDependantSlotsViewMediator, ISceneMediator
{
		public const string NAME = "CityView";

		/// <summary>
		/// Snapshot of the city's dragons. DragonEggRecord fills it and DragonEggCompare reads it
		/// to find a dragon whose level went from at most 1 to above 1.
		/// </summary>
		private List<GreatDragon> dragons = new List<GreatDragon> ();

		protected int mainBuildingId;

		/// <summary>
		/// City prefab gameobject.
		/// </summary>
		protected GameObject city;

		/// <summary>
		/// City view/controller.
		/// </summary>
		protected SlotBuildComponent cityView;

		// tagged building list
		protected GameObject taggedGarrison;
		/// <summary>
		/// Slot gameobject whose ScienceCenter tag is shown now. AddBuildingTag replaces it and
		/// hides the old slot's tag when the highest-level ScienceCenter moves to a different slot.
		/// </summary>
		protected GameObject scienceCenter;
		/// <summary>
		/// Slot gameobject whose OfficerQuarter tag is shown now. AddBuildingTag and
		/// RemoveBuildingTag manage it in the same way as the other two tagged slots.
		/// </summary>
		protected GameObject officeQuarter;
		
		/// <summary>
		/// last clicked slot id
		/// </summary>
		protected int currentSlotId;

		/// <summary>
		/// Initializes a new instance of the <see cref="CitySceneMediator"/> class.
		/// </summary>
		/// <param name='name'>
		/// Name.
		/// </param>
		/// <param name='view'>
		/// View.
		/// </param>
		public CitySceneMediator(string name, GameObject view) : base(name, view) {
		}

		/// <Summary>
		/// Update city data. Create city gameobject. Hook up event listeners.
		/// <Summary>
		public override void OnRegister() {
				// Makes a copy of the base mediator's view prefab. GetCityView reads from this
				// copy, not from the prefab, and OnRemove destroys it.
				city = GameObject.Instantiate(m_viewComponent as GameObject) as GameObject;
	
				// The view calls these delegates each time it needs the chrome's header or footer
				// height, so the values are read live from MainContainer and not copied here once.
				GetCityView().HeadHeight += () => {
						Mainchrome mainchrome = MainContainer.Instance.mainchrome;

						return mainchrome.HeadHeight;
				};

				GetCityView().FootHeight += () => {
						Mainchrome mainchrome = MainContainer.Instance.mainchrome;

						return mainchrome.FootHeight;
				};
		
				// Every slot click goes through OnClickSlot, which first checks the open dialogs
				// and may drop the click.
				GetCityView().SlotClicked += (object sender, SlotBuildComponent.SlotClickedEventArgs e) => {
						OnClickSlot(e.SlotID);
				};
		
				// The copy starts inactive. ShowView turns it on and loads the city into it.
				city.SetActive(false);
		
				// actually view/controller should not depend this directly. This should be done from mediator.
				GetCityView().buildingsManifest = (Facade.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO.buildings;
		}

		/// <Summary>
		/// Destroy city gameobject.
		/// <Summary>
		public override void OnRemove() {
				GameObject.Destroy(city);
		}

		/// <summary>
		/// Registers the guidance objects.
		/// </summary>
		public virtual void RegisterGuidanceObjects() {
		}

		
		/// <summary>
		/// Zoom in on slot.
		/// </summary>
		/// <param name='slotId'>
		/// Slot identifier.
		/// </param>
		/// <param name='scale'>
		/// Scale.
		/// </param>
		/// <param name='duration'>
		/// Duration.
		/// </param>
		public virtual void FocusOnSlot(int slotId, float scale, float duration) {
				GetCityView().FocusOn(GetCityView().GetSlot(slotId).GetComponent<BuildingSlot>(), scale, duration);
		}
		
		/// <summary>
		/// Zooms in on lately clicked slot.
		/// </summary>
		/// <param name='scale'>
		/// Scale.
		/// </param>
		/// <param name='duration'>
		/// Duration.
		/// </param>
		public virtual void FocusOnCurrentSlot(float scale, float duration){
				GetCityView().FocusOn(GetCityView().GetSlot(currentSlotId).GetComponent<BuildingSlot>(), scale, duration);
		}

		/// <summary>
		/// Registers the notification interests.
		/// </summary>
		/// <returns></returns>
		public override IList<string> ListNotificationInterests() {
				// Starts from a copy of the base interests so the base class keeps its own
				// notifications, then adds the city ones. Listed names that no case below matches,
				// such as show_tourname_ico or after_got_new_dragon, go to the base handler
				// through default.
				List<string> list = new List<string>(base.ListNotificationInterests());
				
				list.AddRange(new List<string>() {
						"BUILDING_ADDED",
						"BUILDING_UPDATED",
						"BUILDING_REMOVED",
						"CANCEL_BUILDING",
						"JOB_COMPLETED",
						"JOB_ADDED",
						"CITY_UPDATED",
						"LEVELUP",
						"buffinfoupdate",
						"dialogOpeningComplete",
						"dialogSystem_closeCurrentDialog",
						"show_tourname_ico",
						"openDragonQuest",
						"refreshdragonVISIBILITYinview",
						"HIDE_DRAGON_KEEP_DIALOG",
						"dragon_egg_record",
						"dragon_egg_compare",
						"before_got_new_dragon",
						"after_got_new_dragon",
				});
				
				return list;
		}

		/// <summary>
		/// Handles the notification.
		/// </summary>
		/// <param name='notification'>
		/// Notification.
		/// </param>
		public override void HandleNotification(PureMVC.Interfaces.INotification notification) {
		  	// GetCityView returns null until OnRegister has created the city copy. Until then
		  	// every notification is dropped, including the ones the base class would handle.
		  	if (GetCityView() == null) {
						return;
					}

				JobVO job = null;

				switch(notification.Name) {
						case "BUILDING_ADDED":
						case "BUILDING_UPDATED":
								// An added building and an updated building both get the
								// construction animation through SetJobBuild, which checks
								// HaveBuilding first.
								SetJobBuild(notification.Body as BuildingVO);
								break;
		
						case "BUILDING_REMOVED":
								RemoveBuilding(notification.Body as BuildingVO);
								break;
		
						case "CANCEL_BUILDING":
								job = notification.Body as JobVO;
								// A cancelled job only redraws its slot. HaveBuilding decides
								// whether that slot and location belong to this scene.
								if (HaveBuilding(job.slot, job.location, job.building_type)) {
										RefreshSlot(job.slot, job.location);
								}
								break;
						
						case "CITY_UPDATED":
								// The CITY_UPDATED body need not be a BuildingVO. When the cast
								// gives null, the slot refresh is skipped, but the muster point
								// and research updates below still run.
								BuildingVO building = notification.Body as BuildingVO;
								if (building != null && HaveBuilding(building.slot, building.location, building.type)) {
										RefreshSlot(building.slot, building.location);
								}
								
								UpdateMusterpointSts();

							// Looks up the mediator registered under "cityview" by name and asks
							// it to drop research when all of it is complete.
							CityMeditor mediator = Facade.RetrieveMediator("cityview") as CityMeditor;
							mediator.RemoveResearchWhenAllComplete();

								break;
		
						case "JOB_COMPLETED":
								job = notification.Body as JobVO;
								if (job != null) {
										// What happens depends on the job's queue. A building job
										// redraws its slot and shows a toast with the new level. A
										// units or research job returns the Garrison or
										// ScienceCenter to its tagged, idle look.
										switch (job.queue) {
												case "building":
														if(HaveBuilding(job.slot, job.location, job.building_type)) {
																RefreshSlot(job.slot, job.location);

															ToasterProxy proxy = (ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy);
															Dictionary<string, object> param = new Dictionary<string, object>();
															// The building name comes from the localisation key
															// buildings.<type>.name, for example
															// "buildings.Garrison.name". It is passed with the
															// job level into the toaster.instant-upgrade text.
															param["building"] = PrivetorUtilities.DI18n.T("buildings." + job.building_type + ".name");
															param["level"] = job.level;
															proxy.ShowMessage(PrivetorUtilities.DI18n.T("toaster.instant-upgrade", param), "toaster_i", false);
														}
														break;
		
												case "units":
														// AddBuildingTag checks HaveTrainningJob itself, so
														// the tag appears only when no other units job is
														// left. The state becomes Active if another units
														// job is still running.
														AddBuildingTag ("Garrison");
														SetBuildingState ("Garrison", HaveTrainningJob ? CityBuilding.BuildingState.Active : CityBuilding.BuildingState.Idle);
														break;
												
												case "research":
														// Unlike the units case, research sets Idle without
														// checking whether another research job is still
														// queued.
														SetBuildingState ("ScienceCenter", CityBuilding.BuildingState.Idle);
														AddBuildingTag ("ScienceCenter");
														break;
										}
										
										// Runs for a job from any queue, after the queue switch.
										if (job.building_type == "MusterPoint") {
												UpdateMusterpointSts ();
										}
								}
								break;
						
						// after dialog showed
						case "dialogOpeningComplete":
								DialogVO dialogOpened = notification.Body as DialogVO;
								
								// These full-screen dialog types turn the city camera off so the
								// scene is not drawn behind them. During task guidance, opening
								// one of the listed building dialogs also sends
								// details_guidance_task.
								if (dialogOpened.Type == "mainDefault" || dialogOpened.Type == "mainNoBackground" || dialogOpened.Type == "dragon" || dialogOpened.Type == "payment") {
										GetCityView().curCamera.gameObject.SetActive(false);
										if (PrivetorUtilities.Utils.WhesherTaskGuidance) {
												if (dialogOpened.ID == "buildingDetails" ||
												    dialogOpened.ID == "researchDialog" ||
							  							dialogOpened.ID == "troopDialog" ||
								 							dialogOpened.ID == "fortressDlg" ||
													 		dialogOpened.ID == "musterPointDialog" ||
													 		dialogOpened.ID == "wallDialog" ||
												     		dialogOpened.ID == "hospitalDialog" ||
												     		dialogOpened.ID == "generalDlg" ||
												     		dialogOpened.ID == "soul_dialog") {
														SendNotification ("details_guidance_task");
												}
										}
								}
								break;
						
						// after dialog closed
						case "dialogSystem_closeCurrentDialog":
							DialogVO dialogCloseCurrentDialog = notification.Body as DialogVO;
							DialogsProxy dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
							
								// Closing any dialog lets the city be dragged again.
								SlotBuildComponent.GlobalMovable = true;
								if (dialogCloseCurrentDialog.Type == "mainDefault" || dialogCloseCurrentDialog.Type == "mainNoBackground" || dialogCloseCurrentDialog.Type == "payment") {
									// The camera comes back only for mainDefault, mainNoBackground
									// and payment, and only if neither dragon dialog is still
									// open. The "dragon" type is not in this list, so closing a
									// dragon-type dialog leaves the camera off.
									if (!dialogProxy.IsDialogOpened ("dragon_quest_dialog") && !dialogProxy.IsDialogOpened ("dragon_keep_dialogx")) {								
										GetCityView().curCamera.gameObject.SetActive(true);
									}
								}
								break;
						
						case "JOB_ADDED":
								job = notification.Body as JobVO;
								// A new units or research job marks its building Active and hides
								// its tag. This is the reverse of the JOB_COMPLETED handling.
								if (job.queue == "units") {
										SetBuildingState ("Garrison", CityBuilding.BuildingState.Active);
										RemoveBuildingTag ("Garrison");
								} else if (job.queue == "research") {
										SetBuildingState ("ScienceCenter", CityBuilding.BuildingState.Active);
										RemoveBuildingTag ("ScienceCenter");
								}
								break;
		
						case "buffinfoupdate":
						case "LEVELUP":
								// A buff change and a level-up can both change whether tags are
								// needed, so all three tag types are checked again.
								CheckBuildingTag();
								break;

						case "openDragonQuest":
							// Entry point 1 is passed through to LogBI. Calls with no argument use
							// 0.
							if(cityView != null)
								ShowDragonTraning(1);
							break;
		
						case "dragon_egg_record":
								// Record and compare surround an update of the city's dragons. The
								// compare step does nothing unless a record was taken before it.
								DragonEggRecord();
								break;
						
						case "dragon_egg_compare":
								DragonEggCompare();
								break;

						case "before_got_new_dragon":
								// DragonEggCompare sets the type when a dragon has hatched. The
								// birth animation uses it and it is cleared here, and the effect's
								// destroy handler later sends after_got_new_dragon. When no type
								// is pending, after_got_new_dragon is sent at once so listeners
								// still go on.
								if(!string.IsNullOrEmpty(gotNewDragon_DragonType)){
										DragonEggBornAnimation(gotNewDragon_DragonType);
										gotNewDragon_DragonType = string.Empty;
								}else{
										SendNotification("after_got_new_dragon");
								}
								break;
						
						default:
								base.HandleNotification(notification);
								break;
				}
		}

	/// <summary>
	/// If the dragon quest is locked, shows a warning confirmation (unless one is already open) and
	/// stops. Otherwise it requests quest data and opens dragon_quest_dialog when the request calls
	/// back.
	/// </summary>
	public void ShowDragonTraning(int entry_point = 0)
	{
		DialogsProxy dialogs = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		DragonQuestProxy dragon_quest = Facade.RetrieveProxy("DragonQuestProxy") as DragonQuestProxy;

		if(!dragon_quest.IsUnlocked())
		{
			// Stops a second confirmation from being stacked when the player taps again.
			if(dialogs.OpenedDialogIdentifiers.Contains("confirmation"))
				return;
			
			ConfirmationVO confirmationVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("confirm.dragon-quest.warning1"), PrivetorUtilities.DI18n.T("common.warning"));
			confirmationVO.sub_description = PrivetorUtilities.DI18n.T("confirm.dragon-quest.warning2");
			confirmationVO.spriteName = string.Empty;
			ApplicationFacade.Instance.SendNotification("showConfirmation", confirmationVO);
			
			return;
		}
				
		// Runs after the proxy's request has finished. The open-dialog check happens at that
		// point, so a dialog opened while loading blocks the quest dialog even though FindJobs has
		// already run. LogBI is called only after the dialog opens.
		System.Action loadedHandler = delegate()
		{	
			dragon_quest.FindJobs();

			var args = new Dictionary<string, object>(2);
			args["city_view"] = GetCityView();

			if(dialogs.HasOpenedDialog)
				return;
			
			dialogs.OpenDialog("dragon_quest_dialog", args);	

			dragon_quest.LogBI(entry_point);
		};

		dragon_quest.Request(loadedHandler);
	}
		
		/// <Summary>
		/// Check current location and slot to see if specified building existed.
		/// Currently only used to check if it's a building in city </Summary>
		/// <Param name="slot">Slot.</Param>
		/// <Param name="location">Location.</Param>
		/// <Param name="type">Building type.</Param>
		public virtual bool HaveBuilding(int slot, string location, string type) {
				// The base version returns false for every building, so in this class the branches
				// guarded by HaveBuilding (slot refresh, construction animation, upgrade toast)
				// never run. An override decides which buildings belong to the scene.
				return false;
		}

		/// <Summary>
		/// Check if building belonged to current city.
		/// <Summary>
		/// <Param name="building"></Param>
		public virtual bool HaveBuilding(BuildingVO building) {
				// Passes the building's slot, location and type to the three-argument overload, so
				// an override of that overload also applies here.
				return HaveBuilding(building.slot, building.location, building.type);
		}

		/// <summary>
		/// Gets or sets the current slot identifier.
		/// </summary>
		/// <value>
		/// The current slot identifier.
		/// </value>
		public int CurrentSlotId {
			get {
				return currentSlotId;
			}
			
			set {
				currentSlotId = value;
			}
		}

		/// <Summary>
		/// Slot click event handler.
		/// <Summary>
		/// <Param name="slotId"></Param>
		protected void OnClickSlot(int slotId) {
				DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
				// A dragon's tap turned the city's taps off (CityView.HitSlot): they come back, a dialog opened or not.
				MainContainer.Instance.MouseEnabled = true;
		
			// The click is dropped while any of these dialogs is open, before currentSlotId is
			// changed.
			if (dialogsProxy.OpenedDialogIdentifiers.Contains("buildingsList") 
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("buildingDetails") 
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("fortressDlg") 
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("wallDialog") 
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("researchDialog") 
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("troopDialog")
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("generalDlg")
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("musterPointDialog") 
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("dragonKeepDialog")
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("dragon_keep_dialog")
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("beginner_offer_dialog")
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("leaderboard_dialog")
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("noAlliancePanel")
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("festival_dialog")
				|| dialogsProxy.OpenedDialogIdentifiers.Contains("minigame")
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("hospitalDialog")
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("allianceDialog")
			    || dialogsProxy.OpenedDialogIdentifiers.Contains("soul_dialog")
				|| dialogsProxy.OpenedDialogIdentifiers.Contains("sanctuary_dialog"))
													return;
			
				
				// Set before the HasOpenedDialog check below, so FocusOnCurrentSlot targets this
				// slot even when no dialog opens.
				currentSlotId = slotId;
				BuildingVO building = GetBuilding(slotId);
				
				// Guidance is told to close its dialog before the open-dialog check, so this
				// notification is sent for any click that got past the list above.
				ApplicationFacade.Instance.SendNotification("closedialog_guidance_task");
				
				// Any other open dialog also stops the click at this point.
				if (dialogsProxy.HasOpenedDialog) {
						return;
				}
				
				// Null means nothing is built at the slot and location that ViewSlot2Location maps
				// to.
				if (building == null) {
						OnClickEmptySlot(slotId);
				} else {
						OnClickBuilding(building);
				}
		}
		
		/// <Summary>
		/// Converts view slot number to slot and location.
		/// Each scene mediator should have it's own implementation, otherwise it'll convert all gotton view slot id to 
		/// building slot id and location.
		/// <Summary>
		/// <Param name="viewSlot"></Param>
		/// <Param name="slot"></Param>
		/// <Param name="location"></Param>
		protected virtual void ViewSlot2Location(int viewSlot, out int slot, out string location) {
				// The default mapping keeps the number and uses location "city". For example, view
				// slot 7 becomes slot 7 in "city".
				slot = viewSlot;
				location = "city";
		}
		
		/// <Summary>
		/// Get building with specified view slot id.
		/// </Summary>
		/// <Returns>The building.</Returns>
		/// <Param name="viewSlotId">View slot identifier.</Param>
		public virtual BuildingVO GetBuilding(int viewSlotId) {
				int slot = 0;
				string location = null;
				
				ViewSlot2Location(viewSlotId, out slot, out location);
				
				// Uses the mapped pair, so an override of ViewSlot2Location changes which building
				// a click resolves to.
				return CityProxy.instance.City.GetBuilding(slot, location);
		}
		
		/// <Summary>
		/// Call when a empty slot is clicked.
		/// </Summary>
		/// <Param name="slotId">Slot identifier.</Param>
		public virtual void OnClickEmptySlot(int slotId) {
				DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
				
				// A placeholder BuildingVO that holds only the target slot, the view's location
				// and the city id. It goes to the buildingsList dialog as the place to build.
				BuildingVO building = new BuildingVO();
				
				building.slot = slotId;
				// Takes the location from the view and keeps the raw view slot id.
				// ViewSlot2Location is not used here.
				building.location = GetCityView().location;
				building.city_id = CityProxy.instance.City.id;
				
				// The types allowed on this slot come from the BuildingSlot component on the slot
				// object and are copied into a new list for the dialog.
				string[] buildingList = this.GetCityView().GetSlot(slotId).GetComponent<BuildingSlot>().buildingList;
				
				dialogsProxy.OpenDialog("buildingsList", 
				                        new BuildingsList.Parameters() { Slot = building, BuildingTypes = new List<string>(buildingList) });
		}
		
		/// <Summary>
		/// Call when exist building is clicked.
		/// </Summary>
		/// <Param name="building">Building.</Param>
		public virtual void OnClickBuilding(BuildingVO building) {
				DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
				
				switch (building.type) {
			case "Fortress":
						dialogsProxy.OpenDialog("fortressDlg", building);
						break;
						
			case "Wall":
								// The wall dialog needs post-login data. Without it the click does
								// nothing.
								if(ApplicationVO.postLoginData != null){
										dialogsProxy.OpenDialog("wallDialog", building);
								}
								break;

			case "Basilica":
					int playerLevel = PlayerProxy.Instance.PlayerVO.level;
					// Below level 25 a confirmation with the level-limit text is shown instead. A
					// level 24 player gets the message; a level 25 player goes on.
					if(playerLevel < 25){
						string content = PrivetorUtilities.DI18n.T("dragonessence.level.limit");
						ConfirmationVO confirmationVO = new ConfirmationVO(content);
						SendNotification("showConfirmation", confirmationVO);
						break;
					}
					// The loading screen stays up across two chained asynchronous steps: soul
					// tables, then soul info. Either failure callback hides it, and soul_dialog
					// opens only after both steps succeed.
					MainContainer.Instance.screenLoading.Visible = true;
					SoulDataTables.ReadSoulDataTables(ApplicationVO.gds_group, () => {
						SoulProxy.Instance.RequireSoulInfo((obj)=>{
							MainContainer.Instance.screenLoading.Visible = false;
							dialogsProxy.OpenDialog("soul_dialog", building);
						}, () => {
							MainContainer.Instance.screenLoading.Visible = false;
						});
					}, () => {
						MainContainer.Instance.screenLoading.Visible = false;
					});
					break;
			case "Altar":
				// A locked sanctuary shows a tip whose level value comes from
				// SanctuaryProxy.UnLockLv.
				if(!SanctuaryProxy.UnLocked()){
					ConfirmationVO unlockConfirmationVO = new ConfirmationVO(PrivetorUtilities.DI18n.T("sanctuary.open.tip", new Dictionary<string, object>{{"level", SanctuaryProxy.UnLockLv()}}));
					SendNotification("showConfirmation", unlockConfirmationVO);
					break;
				}
				// Same two-step pattern: read the CSV tables, then fetch base info. The loading
				// screen is hidden on success or on either failure.
				MainContainer.Instance.screenLoading.Visible = true;
				SanctuaryTables.ReadCSVS(()=>{
					SanctuaryProxy.Instance.RequireBaseInfo(false, true, (obj) => {
						MainContainer.Instance.screenLoading.Visible = false;
						dialogsProxy.OpenDialog("sanctuary_dialog", building);
					}, ()=> {
						MainContainer.Instance.screenLoading.Visible = false;
					});
				}, ()=> {
					MainContainer.Instance.screenLoading.Visible = false;
				});

				break;
						case "ScienceCenter":
								dialogsProxy.OpenDialog("researchDialog", building);
								break;
						
			case "Garrison":
						dialogsProxy.OpenDialog("troopDialog", building);
						break;
			
					case "OfficerQuarter":
								dialogsProxy.OpenDialog("generalDlg", building);
								// The entry point is set after the OpenDialog call.
								GeneralDialog.enter_point = "1";
								break;
						
					case "MusterPoint":
								dialogsProxy.OpenDialog("musterPointDialog", building);
								break;
						
					case "DragonKeep":
					case "WaterDragonKeep":
					case "NightshadeDragonKeep":
					case "EarthDragonKeep":
					case "FireDragonKeep":
						// All five keep types share this path. The keep type maps to its dragon
						// type, which chooses the dragon the keep dialog shows. The feed BI entry
						// is reset to 0.
						DragonFeedProxy.CurrentEnterDragonFeedBI = 0;

						string ActiveDragon = DragonConstants.DragonKeep2DragonType(building.type);
						DragonKeepProxy.Instance.OpenDragonKeepDialog(ActiveDragon);
						
						break;
			case "Hospital":
				// If the player's alliance has a base but AllianceBaseProxy holds no data yet, the
				// base details are fetched first. The hospital dialog opens after the fetch
				// whether it succeeds or fails, so this path only delays the dialog.
				if(PlayerProxy.Instance.PlayerVO.alliance != null 
				   && PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base && AllianceBaseProxy.Instance.IsEmpty())
				{
					System.Action<AllianceBaseDetailResponseVO> dataLoaded = delegate(AllianceBaseDetailResponseVO vo)
					{
						dialogsProxy.OpenDialog("hospitalDialog", building);
					};
					
					ErrorCallBack dataLoadFailed =  delegate(ErrorVO vo)
					{
						dialogsProxy.OpenDialog("hospitalDialog", building);
					};
					
					AllianceBaseProxy.Instance.GetAllianceBaseDetailInfo(PlayerProxy.Instance.PlayerVO.alliance.id,dataLoaded,true,dataLoadFailed);
				}else
				{
					dialogsProxy.OpenDialog("hospitalDialog", building);	
				}
				
				break;
			default:
						
						// Any other type opens the general building details dialog.
						dialogsProxy.OpenDialog("buildingDetails", building);
						break;
				}
		}

		/// <summary>
		/// Maps a dragon type to its anchor transform on the view. An unknown type falls back to
		/// dragonPoint, and null is returned only when there is no city view.
		/// </summary>
		public Transform GetDragonPoint(string dragonType) {				
				SlotBuildComponent slotBuildComponent = GetCityView();
				if(slotBuildComponent != null) {
					switch (dragonType) {
							case "GreatDragon":
									return GetCityView().dragonPoint;	
							case "WaterDragon":
									return GetCityView().waterdragonPoint;
							case "NightshadeDragon":
									return GetCityView().nightshadedragonPoint;
							case "EarthDragon":
									return GetCityView().earthdragonPoint;	
							case "FireDragon":
									return GetCityView().firedragonPoint;	
							default:
									return GetCityView().dragonPoint;
					}
				}	
				return null;
		}

		/// <summary>
		/// Adds the “construction in progress” animation to building.
		/// </summary>
		/// <param name='building'>
		/// Building.
		/// </param>
		protected virtual void SetJobBuild(BuildingVO building) {
				if (HaveBuilding(building)) {
						// The view's CurrentBuilding is set before the construction animation is
						// added to the slot.
						GetCityView().CurrentBuilding = building;
						GetCityView().AddBuildingAnimation(building.slot, building.location, building.type);
				}
		}
		
		/// <summary>
		/// Updates city view and remove the animation of specified building.
		/// </summary>
		/// <param name='building'>
		/// Building.
		/// </param>
		protected void RemoveBuilding(BuildingVO building) {
				if (HaveBuilding(building)) {
						RefreshSlot(building.slot, building.location);
				}
		}
		
		/// <summary>
		/// Refresh everything.
		/// </summary>
		protected void Refresh() {
				// Does nothing while the city copy is missing or hidden. Otherwise it reloads the
				// whole city from CityProxy, using the current city id, and puts the two tags
				// back.
				if (this.city != null && this.city.activeInHierarchy) {
						GetCityView().Show(CityProxy.GetInstance().GetCityById(CityProxy.GetInstance().City.id));
						AddBuildingTag("ScienceCenter");
						AddBuildingTag("Garrison");
				}
		}
		
		/// <summary>
		/// Refresh specified slot/building.
		/// </summary>
		/// <param name='slot'>
		/// Slot.
		/// </param>
		/// <param name='location'>
		/// Location.
		/// </param>
		protected void RefreshSlot(int slot, string location) {
				// After the slot is redrawn, tags and Active/Idle state are worked out again so
				// they match the current jobs.
				GetCityView().RefreshSlot(slot, location, CityProxy.GetInstance().GetCityById(CityProxy.GetInstance().City.id));
				CheckBuildingTag();
				CheckBuildingState(slot);
		}


		/// <summary>
		/// Shows the view.
		/// </summary>
		public virtual void ShowView(bool isRefresh = true) {
				// Registers on demand if the city was never created, and forces a full load
				// because no assets exist yet.
				if (city == null) {
						OnRegister();
						isRefresh = true;
				}

				if (!city.activeInHierarchy) {
						city.SetActive(true);
			// The design height and camera region are set each time the city is turned on, before
			// any content loads.
			GetCityView().designHeight = 1024f;
			GetCityView().AdjustCameraRegion();
						// With isRefresh false, the assets that HideView unloaded are reloaded
						// instead of rebuilding the city from city data.
						if (isRefresh) {
								GetCityView().Show(CityProxy.GetInstance().GetCityById(CityProxy.GetInstance().City.id));
						} else {
								GetCityView().ReLoadAssets();
						}
				}
				
				// Tags and job states are applied on every call, even when the city was already
				// active.
				AddBuildingTag("ScienceCenter");
				AddBuildingTag("Garrison");
				
				if (HaveTrainningJob) {
						SetBuildingState("Garrison", CityBuilding.BuildingState.Active);
				} 
				
				if (HaveResearchJob) {
						SetBuildingState("ScienceCenter", CityBuilding.BuildingState.Active);
				}
				
				// Guidance objects are registered last, after the scene is built. The base
				// RegisterGuidanceObjects does nothing.
				RegisterGuidanceObjects();
		}

	public virtual void Remove(){}
	/// <summary>
	/// Passes through to the view's Lock. With no view, reading gives false and writing is ignored.
	/// </summary>
	public virtual bool LockScene {
		get {
			SlotBuildComponent comp = GetCityView();
			return comp!=null?comp.Lock:false;
		}
		set {
			SlotBuildComponent comp = GetCityView();
			if(comp!=null) comp.Lock = value;
		}
	}
	
		/// <summary>
		/// Hides the view.
		/// </summary>
		protected void HideView() {
		// Turning the city off also unloads its assets; ShowView(false) loads them again.
		if (city.activeInHierarchy) {
						city.SetActive(false);
				GetCityView().UnLoadAssets();
		}
		}
			
		/// <summary>
		/// Adds the building.
		/// </summary>
		/// <param name='build'>
		/// Build.
		/// </param>
		private void AddBuilding(BuildingVO build) {
		if (city.activeInHierarchy) {
						GetCityView().AddBuilding(build.slot, build.location, build.type, build.level);
		}
		}
			
		/// <summary>
		/// Gets the city view controller.
		/// </summary>
		/// <returns></returns>
		public SlotBuildComponent GetCityView() {
		// Returns null before OnRegister. The component is looked up once and kept in cityView for
		// later calls.
		if (city == null) {
			return null;
		}
		
		if (cityView == null) {
						cityView =  city.transform.GetComponent<SlotBuildComponent>();
				}
				
				return cityView;
		}

		/// <summary>
		/// Checks the building tag.
		/// </summary>
		protected virtual void CheckBuildingTag() {
				// Each tag type is shown or hidden by what NeedBuildingTag says right now.
				if (!NeedBuildingTag("Garrison")) {
						RemoveBuildingTag("Garrison");
				} else {
						AddBuildingTag("Garrison");
				}
				
				if (!NeedBuildingTag("ScienceCenter")) {
						RemoveBuildingTag("ScienceCenter");
				} else {
						// The ScienceCenter tag also needs research left to do, as reported by the
						// cityview mediator. When all research is complete, the tag is neither
						// added nor removed here.
						CityMeditor mediator = Facade.RetrieveMediator("cityview") as CityMeditor;
						if (!mediator.IsAllResearchCompleted())
							AddBuildingTag("ScienceCenter");
				}
				
				// With the base NeedBuildingTag, OfficerQuarter always takes the remove branch.
				if (!NeedBuildingTag("OfficerQuarter")) {
						RemoveBuildingTag("OfficerQuarter");
				} else {
						AddBuildingTag("OfficerQuarter");
				}
		}
		
		/// <summary>
		/// Adds the building tag.
		/// </summary>
		/// <param name='buildingType'>
		/// Building type.
		/// </param>
		protected virtual void AddBuildingTag(string buildingType) {
				// Leaves at once when no tag is needed, so callers can call it without checking
				// job state themselves.
				if (!NeedBuildingTag(buildingType)) {
						return;
				}
		
				// The tag goes on the highest-level building of the type, and only when that
				// building is in this view's location.
				BuildingVO building = CityProxy.GetInstance().City.GetBuildingWithHighestLevelByType(buildingType);
				
				if (building == null || building.location != GetCityView().location) {
						return;
				}
				
				GameObject slot = GetCityView().GetSlot(building.slot);
				
				if (buildingType == "Garrison") {
						// When the highest-level building is now in a different slot, the old
						// slot's tag is hidden so only one tag shows for each type.
						if (taggedGarrison != null && taggedGarrison != slot) {
								RemoveBuildingTag(taggedGarrison);
						}
		
						taggedGarrison = slot;
				}
				
				if (buildingType == "ScienceCenter") {
						if (scienceCenter != null && scienceCenter != slot) {
								RemoveBuildingTag(scienceCenter);
						}
						
						scienceCenter = slot;
				}
				
				// The text comes from the key buildings.<lowercased type>.tag, for example
				// buildings.garrison.tag. OfficerQuarter replaces it with common.free.
				string content = GetTagContent(buildingType);
				
				if (buildingType == "OfficerQuarter") {
						content = PrivetorUtilities.DI18n.T("common.free");
						if (officeQuarter != null && officeQuarter != slot) {
								RemoveBuildingTag(officeQuarter);
						}
						
						officeQuarter = slot;
				}
				
			AddBuildingTag(slot, content);
		}
		
		/// <summary>
		/// Sets the state of the building.
		/// </summary>
		/// <param name='buildingType'>
		/// Building type.
		/// </param>
		/// <param name='state'>
		/// State.
		/// </param>
		public virtual void SetBuildingState(string buildingType, CityBuilding.BuildingState state) {
			// Gets every building of the type in this view's location, in the order CityProxy
			// returns them.
			List<BuildingVO> buildings = GetBuildingByType(buildingType);
			for (int i = 0, l = buildings.Count; i < l; i++)
			{
				BuildingVO building = buildings[i];
				if (building == null) {
					return;
				}
				
				CityBuilding slot = GetCityView().GetBuilding(building.slot);
			
			if (slot != null) 
			slot.SetState(i == 0 ? state : CityBuilding.BuildingState.Idle);
			}
		}
		
		/// <summary>
		/// Gets the buildings of specified type.
		/// </summary>
		/// <returns>
		/// The building by type.
		/// </returns>
		/// <param name='buildingType'>
		/// Building type.
		/// </param>
		protected virtual List<BuildingVO> GetBuildingByType(string buildingType) {
			return CityProxy.GetInstance().City.GetBuildingListByType(
				buildingType, 
				GetCityView().location
				);
		}
		
		/// <summary>
		/// Adds the building tag.
		/// </summary>
		/// <param name='slot'>
		/// Slot.
		/// </param>
		/// <param name='content'>
		/// Content.
		/// </param>
		protected void AddBuildingTag(GameObject slot, string content) {
				// Transform.Find with a plain name looks only at direct children. If the "tag"
				// child or its BuildingTag is missing, nothing happens.
				Transform tagTransform = slot.transform.Find("tag");
				
				if (tagTransform != null) {
						BuildingTag tag = tagTransform.GetComponent<BuildingTag>();
						if (tag != null) {
								tag.Text = content;
								tag.Show();
						}
				}
		}
		
		/// <summary>
		/// Removes the building tag.
		/// </summary>
		/// <param name='buildingType'>
		/// Building type.
		/// </param>
		protected virtual void RemoveBuildingTag(string buildingType) {
				// Hides the tag on the stored slot but leaves the field set, so a later
				// AddBuildingTag still compares against that slot.
				if (buildingType == "Garrison" && taggedGarrison != null) {
						RemoveBuildingTag(taggedGarrison);
				}
				
				if (buildingType == "ScienceCenter" && scienceCenter != null) {
						RemoveBuildingTag(scienceCenter);
				}
				
				if (buildingType == "OfficerQuarter" && officeQuarter != null) {
						RemoveBuildingTag(officeQuarter);
				}
		}
		
		/// <summary>
		/// Removes the building tag.
		/// </summary>
		/// <param name='slot'>
		/// Slot.
		/// </param>
		protected void RemoveBuildingTag(GameObject slot) {
				Transform tagTransform = slot.transform.Find("tag");
				
				if (tagTransform != null) {
						BuildingTag tag = tagTransform.GetComponent<BuildingTag>();
						if (tag != null) {
								tag.Hide();
						}
				}
		}
		
		/// <summary>
		/// Determines whether the the building need tag.
		/// </summary>
		/// <returns>
		/// <c>true</c> if building need tag; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='buildingType'>
		/// Building type.
		/// </param>
		protected virtual bool NeedBuildingTag(string buildingType) {
				// No tags are shown until ApplicationVO.fte_complete is true.
				if (!ApplicationVO.fte_complete) {
						return false;
				}
				
				// The manifest lookup throws KeyNotFoundException for a type the manifest does not
				// contain.
				BuildingManifestVO buildingMani = GetBuildingManifest(buildingType);
				
				// A type that cannot be built in the view's location never needs a tag.
				if (!buildingMani.CanBuildOnLocation(GetCityView().location)) {
						return false;
				}
				
				// A tag means the building is idle: no running units job for Garrison, no research
				// job for ScienceCenter. Any other type gets false.
				if (buildingType == "Garrison") {
						return !HaveTrainningJob;
				} else if (buildingType == "ScienceCenter") {
						return !HaveResearchJob;
				}
				
				return false;
		}
		
		/// <summary>
		/// Determines whether the building of the specified type is active.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the building of the specified type is active; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='buildingType'>
		/// Building type.
		/// </param>
		/// <param name='slotId'>
		/// Slot identifier.
		/// </param>
		protected bool IsBuildingActive(string buildingType, int slotId) {
				// slotId is not used. Activity is decided per queue, not per building.
				if (buildingType == "Garrison") {
						return HaveTrainningJob;
				}
				
				if (buildingType == "ScienceCenter") {
						return HaveResearchJob;
				}
				
				return false;
		}
		
		/// <summary>
		/// Checks the state of the building.
		/// </summary>
		/// <param name='slotId'>
		/// Slot identifier.
		/// </param>
		protected void CheckBuildingState(int slotId) {
				// Looks up the slot in the view's location. Only Garrison and ScienceCenter have
				// states, and SetBuildingState then resets every building of that type, not only
				// this slot.
				BuildingVO building = CityProxy.GetInstance().City.GetBuilding(slotId, GetCityView().location);
				
				if (building == null) {
						return;
				}
				
				if (building.type == "Garrison" || building.type == "ScienceCenter") {
						SetBuildingState(building.type, IsBuildingActive(building.type, slotId) ? CityBuilding.BuildingState.Active : CityBuilding.BuildingState.Idle);
				}
		}

		/// <summary>
		/// Has the event-handler signature and passes the finished fade-in on as a
		/// city_fadein_complete notification.
		/// </summary>
		private void FadeinBuildingsOver(object target, EventArgs args) {
				SendNotification("city_fadein_complete");
		}
		private string GetTagContent(string buildingType) {
				return PrivetorUtilities.DI18n.T("buildings." + buildingType.ToLower() + ".tag");
		}
		
		/// <summary>
		/// Gets a value indicating whether have trainning job.
		/// </summary>
		/// <value>
		/// <c>true</c> if have trainning job; otherwise, <c>false</c>.
		/// </value>
		protected bool HaveTrainningJob {
				get {
						// A non-null units job means training is under way. It is read fresh from
						// CityProxy each time the property is used.
						return CityProxy.GetInstance().City.GetJob("units", true) != null;
				}
		}
		
		/// <summary>
		/// Gets a value indicating whether have research job.
		/// </summary>
		/// <value>
		/// <c>true</c> if have research job; otherwise, <c>false</c>.
		/// </value>
		protected virtual bool HaveResearchJob {
				get {
						// Same check for the research queue. It is virtual, so a scene can change
						// what counts as active research.
						return CityProxy.GetInstance().City.GetJob("research", true) != null;
				}
		}
		
		/// <summary>
		/// Gets the building manifest value object.
		/// </summary>
		/// <returns>
		/// The building manifest.
		/// </returns>
		/// <param name='buildingType'>
		/// Building type.
		/// </param>
		protected BuildingManifestVO GetBuildingManifest(string buildingType) {
				Dictionary<string, BuildingManifestVO> buildingManifest = (Facade.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO.buildings;
				return buildingManifest[buildingType];
		}

		/// <summary>
		/// Shows the guard object under the muster point's main building when at least one march is
		/// stationed, and hides it when none are.
		/// </summary>
		public void UpdateMusterpointSts() {
				CityDetail city = CityProxy.instance.City;
				
				BuildingVO buildingVO = city.GetBuildingByType("MusterPoint");
				
				// Returns early when the muster point's slot has no CityBuilding, is in another
				// location, or has no main building.
				CityBuilding cityBuilding = GetCityView().GetBuilding(buildingVO.slot);
				
				if (cityBuilding == null || buildingVO.location != GetCityView().location ||
						cityBuilding.mainBuilding == null) {
						return;
				}
				
				// Inactive children are included, because a hidden guard must still be found so it
				// can be shown again.
				Transform[] allTransforms = cityBuilding.mainBuilding.transform.GetComponentsInChildren<Transform>(true);
				
				Transform musterpoint_guard = null;
				
				for (int i = 0; i < allTransforms.Length;i++) {
						if ("musterpoint_guard" == allTransforms[i].name) {
								musterpoint_guard = allTransforms[i];
								break;
						}
				}
				
				if (musterpoint_guard == null) {
						return;
				}
				
				// For example, 0 stationed marches hide the guard and 3 show it.
				int stationedNumber = city.stationed_marches.Count;
				if (stationedNumber == 0) {
						musterpoint_guard.gameObject.SetActive(false);
				} else if (stationedNumber > 0) {
						musterpoint_guard.gameObject.SetActive(true);
				}
		}
		/// <summary>
		/// Set by DragonEggRecord and cleared by DragonEggCompare, so each record is compared only
		/// once.
		/// </summary>
		private bool hasRecord = false;
		private void DragonEggRecord() {
				// Rebuilds the snapshot from the city's current dragons, dropping the last one.
				dragons.Clear ();
				foreach(GreatDragon greatDragon in CityProxy.GetInstance().City.Dragons) {
						dragons.Add(greatDragon);
				}
				hasRecord = true;
		}

		private void DragonEggCompare() {
				if (!hasRecord) {
						return;
				}
				// Cleared first, so a second compare without a new record does nothing.
				hasRecord = false;
				foreach(GreatDragon greatDragon in CityProxy.GetInstance().City.Dragons) {
						bool isEggBorn = false;
						foreach(GreatDragon record in dragons) {
								if( greatDragon.type == record.type ) {
										// Hatch test: recorded level at most 1 and current level
										// above 1. Record 1 and now 2 counts as hatched; record 0
										// and now 1 does not. A dragon missing from the record
										// never counts.
										if(record.level <= 1 && greatDragon.level > 1) {
												isEggBorn = true;
										}
										break;
								}
						}
						if (isEggBorn) {
								if(!string.IsNullOrEmpty(greatDragon.type))
								{
									gotNewDragon_DragonType = greatDragon.type;
									DragonMediator dragonMed = ApplicationFacade.Instance.RetrieveMediator(gotNewDragon_DragonType) as DragonMediator;
									
									GuidanceProxy guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
									bool isRunningGuidance = guidanceProxy.HasTaskRunning;
									// During running guidance, the dragon mediator's updates are
									// turned back on and the keep's egg is hidden here, with no
									// gotNewDragon notification. Otherwise gotNewDragon is sent.
									// In both cases the type stays pending for
									// before_got_new_dragon.
									if(isRunningGuidance) {
											if(dragonMed != null) {
													dragonMed.disableUpdate = false;
											}
											
											string dragonKeep = DragonConstants.DragonType2DragonKeep(gotNewDragon_DragonType);
											BuildingVO dragonKeepBuildingVO = CityProxy.GetInstance().City.GetBuildingByType(dragonKeep);
											GameObject slot = GetCityView().GetSlot(dragonKeepBuildingVO.slot);
											DragonKeep dragonKeepScript = slot.GetComponent<DragonKeep>();
											if(dragonKeepScript == null) return;
											dragonKeepScript.ShowEgg = false;
									}
									else{
										SendNotification("gotNewDragon",gotNewDragon_DragonType);
									}
								}
								// Only the first hatched dragon is handled in each compare.
								break;
						}
				}
		}

		private void DragonEggBornAnimation(string dragonType){
				// Gets or creates the dragon through its mediator, hides it, points the camera at
				// its keep, then loads the birth effect asynchronously.
				Dragon dragon = GetDragonFromType(dragonType);
				
				//hide Dragon in dragon keep
				dragon.Visible = false;
						
				//dragonKeep
				string dragonKeepConstant = DragonConstants.DragonType2DragonKeep(dragonType);
				DragonKeep dragonKeep = null;
				// Falls back to "DragonKeep" when the type maps to no keep.
				BuildingVO dragonKeepBuildingVO = CityProxy.GetInstance().City.GetBuildingByType(dragonKeepConstant ?? "DragonKeep");
				GameObject slot = GetCityView().GetSlot(dragonKeepBuildingVO.slot);
				
				if(slot != null) {
						dragonKeep = slot.GetComponent<DragonKeep>();
						// The camera moves to the keep while the effect is loading.
						GetCityView().FocusOn(slot.GetComponent<BuildingSlot>(), 1f, 1f, 0.7f);
				}

			string dragonBornEff = "DragonBornEffect_"+dragonType.ToLower();
			AssetManager.Instance.LoadDragonEffect(dragonBornEff,(go)=>{
				GameObject effect = GameObject.Instantiate(go) as GameObject;
				DragonBornTimer dragonBornTimer = effect.GetComponent<DragonBornTimer>();
				if(dragonBornTimer == null)
					dragonBornTimer = effect.AddComponent<DragonBornTimer>();
				// The timer gets fixed born and survive values plus the dragon and keep it acts
				// on.
				dragonBornTimer.bornTime = 2.80f;
				dragonBornTimer.surviveTime = 5.00f;
				
				dragonBornTimer.dragon = dragon;
				dragonBornTimer.dragonKeep = dragonKeep;
				// self-destroy
				dragonBornTimer.HandleOnDestroy = () => {
					// The handler runs when the effect is destroyed. It unloads the effect and
					// sends after_got_new_dragon, which closes the sequence started by
					// before_got_new_dragon.
					AssetManager.Instance.UnloadDragonEffect(dragonBornEff,dragon,dragonType);
					SendNotification("after_got_new_dragon",dragonType);
				};

				if(dragonKeep != null && dragonKeepConstant != null) {
					// An existing prompt effect copy on the keep is destroyed and unloaded before
					// the birth effect is placed.
					Transform effectInDragonKeep = dragonKeep.transform.FindChild("DragonPromptEffect(Clone)");
					if(effectInDragonKeep != null) {
						GameObject.Destroy(effectInDragonKeep.gameObject);
						AssetManager.Instance.UnloadDragonEffect("DragonPromptEffect",dragonKeep,dragonType);
					}
				}
				
				//add effect to scene
				if(dragonType != "GreatDragon") {
					// Any dragon other than GreatDragon gets the effect under its own container,
					// using the per-type offset and rotation from DragonConstants.
					effect.transform.parent = dragon.DragonContainer.transform;
					effect.transform.localPosition = DragonConstants.dragonBornFxPos[dragonType];
					effect.transform.localEulerAngles = DragonConstants.dragonBornFxRot[dragonType];
					effect.transform.localScale = Vector3.one;	
				}
				else {
					// For GreatDragon the effect sits at the origin of the keep's main building.
					effect.transform.parent = dragonKeep.mainBuilding.transform;
					effect.transform.localPosition = Vector3.zero;
					effect.transform.localRotation = Quaternion.identity;
					effect.transform.localScale = Vector3.one;
				}
				
				NGUITools.SetLayer(effect,10);
			}, dragon, dragonType);
		}
			
		public Dragon GetDragonFromType(string dragonType){
				// Reuses the mediator registered under the dragon type name. If there is none, it
				// creates one at the type's anchor point in "city", registers it, and turns off
				// its updates.
				DragonMediator dragonMediator = ApplicationFacade.Instance.RetrieveMediator(dragonType) as DragonMediator;
				if(dragonMediator == null){
						dragonMediator = DragonMediator.CreateInstance(dragonType,GetDragonPoint(dragonType),"city",1);		
						ApplicationFacade.Instance.RegisterMediator(dragonMediator);

						dragonMediator.disableUpdate = true;
				}
				return dragonMediator.Dragon;
		}

	/// <summary>
	/// Type of a dragon that has hatched and is waiting for its birth animation. An empty string
	/// means none is waiting.
	/// </summary>
	public string gotNewDragon_DragonType = string.Empty;
}
