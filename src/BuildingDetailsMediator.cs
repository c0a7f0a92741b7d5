/*
 * Drives a PureMVC dialog that shows one city building slot and lets the player build, upgrade,
 * cancel, destroy, speed up or instantly finish it. OnDialogCreated takes the slot from the dialog
 * data and keeps a working BuildingVO whose level starts at 0. UpdateDialog fills every panel from
 * that copy, the city's jobs and the building manifest, and runs again whenever a job, city,
 * player or item notification arrives. Most derived values, such as next level, max level and
 * requirements, are properties recomputed on each read. They are only correct after
 * CheckOutExistingBuilding has copied the real type and level, so the refresh order matters.
 * Button handlers send requests through CityProxy and PlayerProxy, or open other dialogs.
 */
using System;
using System.Collections;
using PrivetorUtilities;
using System.Collections.Generic;
using PureMVC.Interfaces;

/// <summary>
/// DialogContentComponent is the BuildingDetails view this mediator writes to and subscribes to;
/// many members are virtual so subclasses can replace the manifest, requirement or job lookups.
/// </summary>
public class BuildingDetailsMediator : DialogMediator<BuildingDetails>
{
		/// <summary>
		/// Serves as both the mediator name and the first dialog id registered by the parameterless
		/// constructor.
		/// </summary>
		public const string NAME = "buildingDetails";
		/// <summary>
		/// Kept so the go-back handler can reopen the buildings list with the same parameters the
		/// dialog was opened with.
		/// </summary>
		private BuildingsList.Parameters buildingsListParameters;
		/// <summary>
		/// Working copy of the slot. Location, slot and city_id come from the dialog data, while
		/// type and level are overwritten from the city on every refresh.
		/// </summary>
		protected BuildingVO buildingData;
		public BuildingDetails buildingDLG;
		private static Dictionary<string, int> bil;
		private static Dictionary<string, int> bim;
		private static Dictionary<string, int> bin;

		/// <summary>
		/// Registers for several dialog ids, so the notification handling below applies whichever
		/// of these dialogs is open.
		/// </summary>
		public BuildingDetailsMediator():base(NAME,new string[]{NAME,"fortressDlg","researchDialog","troopDialog","wallDialog","musterPointDialog","generalDlg","hospitalDialog","soul_dialog","sanctuary_dialog"})
		{}

		public BuildingDetailsMediator (string name, string registredDialogID):base(name, registredDialogID)
		{
		}

		public BuildingDetailsMediator (string name, IEnumerable<string> registredDialogIDs):base(name, registredDialogIDs) 
		{
		}
		
		/// <summary>
		/// Extends the base interest list; every name added here has to be handled in
		/// HandleDialogNotification to have an effect.
		/// </summary>
		public override IList<string> ListNotificationInterests ()
		{
			IList<string> notifications = base.ListNotificationInterests ();
			notifications.Add("JOB_ADDED");
			notifications.Add("JOB_COMPLETED");
			notifications.Add("JOB_UPDATED");
			notifications.Add("CITY_UPDATED");
			notifications.Add("PLAYER_UPDATED");
			notifications.Add("ITEM_UPDATED");
			notifications.Add("details_guidance_task");
			
			return notifications;
		}
		
		/// <summary>
		/// The base handler runs first. Each data-change notification causes a full refresh instead
		/// of a targeted update.
		/// </summary>
		public override void HandleDialogNotification(INotification notification) {
			base.HandleDialogNotification(notification);
			switch (notification.Name) {
			case "JOB_ADDED":
			case "JOB_COMPLETED":			
			case "JOB_UPDATED":
			case "CITY_UPDATED":
			case "PLAYER_UPDATED":
			case "ITEM_UPDATED":
				UpdateDialog ();
				break;
			case "details_guidance_task":
				ShowGuidacneTaskYield ();
				break;
			}
		}

		/// <summary>
		/// Shows the guidance step only when the building is below max level, this slot has no
		/// running job, and the building prerequisites of the next level are met. Any failed
		/// condition clears Utils.WhesherTaskGuidance instead.
		/// </summary>
		private void ShowGuidacneTaskYield()
		{
			if(!buildingMaxLevel(buildingData.type))
			{
				if(!isCurrentBuildingUnderConstruction)
				{
					if(RequirementWithBuildingsReach)
					{
						DialogContentComponent.ShowGuidacneTaskYield();
					}
					else
						Utils.WhesherTaskGuidance = false;

				}else
				{
					Utils.WhesherTaskGuidance = false;
				}
				
			}else
			{
				Utils.WhesherTaskGuidance = false;
			}
		}

		protected string buildingType
		{
			get { return buildingData.type; }
		}
		
		/// <summary>
		/// Level 0 means the slot is empty, so the dialog offers Build rather than Upgrade.
		/// OnDialogCreated forces 0, and CheckOutExistingBuilding only raises it if the city has a
		/// building in this slot.
		/// </summary>
		private bool isCreate
		{
			get { return buildingData.level == 0;}
		}
		
		private int buildingLevel
		{
			get { return buildingData.level;}
		}
		
		protected int buildingNextLevel
		{
			get { return buildingLevel + 1;}
		}
		
		/// <summary>
		/// The manifest's levels array is indexed by level number. Example: Length 21 covers levels
		/// 0 to 20; at level 20 the next level is 21, and 20 &lt; 21 gives true.
		/// </summary>
		protected virtual bool hasReachedMaxLevel
		{
			get { return buildingManifestLevelRequirements.Length - 1 < buildingNextLevel; }
		}
		
		/// <summary>
		/// Checks only the building prerequisites of the next level, not resources or items; those
		/// are checked separately in UpdateConstructButton.
		/// </summary>
		protected virtual bool RequirementWithBuildingsReach
		{
			get {return playerProxy.CheckRequirementWithBuildings(nextLevelRequirements);}
		}
		
		protected virtual BuildingManifestVO buildingManifest
		{
			get { return ManifestProxy.manifestVO.buildings[buildingType]; }
		}
		
		private string buildingManifestPrimaryLocation
		{
			// Returns the first manifest location, or an empty string when the list is null or
			// empty.
			get {
				return ((buildingManifest.locations != null) && (buildingManifest.locations.Count > 0)) ?
						buildingManifest.locations[0] :
						string.Empty;
			}
		}
		
		protected RequirementsVO[] buildingManifestLevelRequirements
		{
			get { return buildingManifest.levels; }
		}
		
		protected virtual RequirementsVO nextLevelRequirements
		{
			get 
			{ 
				// Clamps the index to the last entry so the property is still readable at max
				// level. Example: Length 11 at level 10 gives next level 11, clamped to index 10,
				// which repeats the current level's requirements.
				int tmpIndex = buildingNextLevel >= buildingManifestLevelRequirements.Length - 1 ? buildingManifestLevelRequirements.Length - 1 :  buildingNextLevel;
				
				return buildingManifestLevelRequirements[tmpIndex]; 
			}
		}
		
		protected virtual JobVO currentBuildingJob
		{
			get { return city.GetJob("building", true);}
		}

		protected virtual IList<JobVO> currentBuildingJobs
		{
			get { return city.GetJobs("building");}
		}

		/// <summary>
		/// Maps each building job to the building it targets and returns null rather than an empty
		/// list when there are none. Each read rebuilds the list from the city.
		/// </summary>
		protected virtual List<BuildingVO> currentBuildingUnderConstruction
		{
			get{
				List<BuildingVO> construction = new List<BuildingVO>();
				if(currentBuildingJobs!=null&&currentBuildingJobs.Count>0)
					for(int i=0;i<currentBuildingJobs.Count;i++)
					{
						construction.Add (city.GetBuilding(currentBuildingJobs[i]));
					}
				return construction.Count>0?construction:null;
			}
		}

		protected virtual bool  hasBuildingUnderConstruction
		{
			// Relies on the property above returning null when empty, so an empty city job list
			// yields false.
			get{ return currentBuildingUnderConstruction!=null?currentBuildingUnderConstruction.Count>0:false; }
		}

		/// <summary>
		/// Matches jobs to this dialog by slot and location, not by type. A job on another slot
		/// leaves this false, even though hasBuildingUnderConstruction is true.
		/// </summary>
		protected virtual bool  isCurrentBuildingUnderConstruction
		{
			get{
				bool ret = false;
				if(currentBuildingUnderConstruction!=null)
				for(int i=0;i<currentBuildingUnderConstruction.Count;i++)
				{
					if(hasBuildingUnderConstruction && 
						currentBuildingUnderConstruction[i].slot == buildingData.slot && 
						currentBuildingUnderConstruction[i].location == buildingData.location)
					{
						ret = true;
					}
				}
				return ret;
			}
		}
		
		/// <summary>
		/// Dialog data is either BuildingsList.Parameters or a bare BuildingVO, which is wrapped as
		/// Slot. UpdateDialog must run before InitDialogHeadMenu, because the head menu reads the
		/// level and construction state that the refresh fills in.
		/// </summary>
		protected override void OnDialogCreated(DialogOpeningRequestVO dialogRequest)
		{
			base.OnDialogCreated (dialogRequest);
			
			object extraData = DialogContentComponent.Data;
			this.buildingDLG = DialogContentComponent;
			this.buildingsListParameters = extraData is BuildingsList.Parameters? (BuildingsList.Parameters) extraData: new BuildingsList.Parameters() {Slot = (BuildingVO) extraData} ;
			this.buildingData = new BuildingVO(buildingsListParameters.Slot);
			buildingData.level = 0;
			UpdateDialog();
			InitDialogHeadMenu();
			InitButtonClickHandlers();
			RegisterGuidanceObjects();
			
			InitSound();
		}

		/// <summary>
		/// Uses the same test as hasReachedMaxLevel, but the manifest entry comes from the type
		/// argument while the level still comes from buildingData.
		/// </summary>
		public bool buildingMaxLevel(string buildingType)
		{	if(ManifestProxy.manifestVO.buildings[buildingType].levels.Length-1<=buildingData.level)
			{
				return true;
			}
			return false;

		}
		
		/// <summary>
		/// CheckOutExistingBuilding comes first because every later step reads buildingType and
		/// buildingLevel, which are wrong until the city data has been copied in.
		/// </summary>
		protected virtual void UpdateDialog()
		{
			CheckOutExistingBuilding ();
			UpdataDialogTitle();
			UpdateConstructionTime();
			UpdateBasicDetails();
			UpdateRequirementsTable();
			UpdateConstructButton();
			UpdateInstantFinish();
			UpdateSpeedUpLabel ();
			
			// The speed-up button shows only while this slot has a building job.
			DialogContentComponent.HasSpeedupConstructionButton = isCurrentBuildingUnderConstruction;
			DialogContentComponent.HasDonateButton = false;
			// Only the Altar gets the description button, which matches the single case handled in
			// OnDisplayDescPressed.
			DialogContentComponent.HasDisplayDescription = buildingType == "Altar";
		}

		private void UpdateSpeedUpLabel()
		{
			// Finds the job by building type rather than by slot. The label is left unchanged when
			// no such job exists.
			JobVO job = global::CityProxy.GetInstance().City.GetJobByType(buildingData.type);
			if(job != null)
			{
				DialogContentComponent.UpdateSpeedUpLabel(job.IsFreeJob());
			}
		}
		
		/// <summary>
		/// Takes the first city building with the same location and slot. When none matches, type
		/// and level keep their previous values, which is level 0 on the first refresh.
		/// </summary>
		protected virtual void CheckOutExistingBuilding()
		{
			List<BuildingVO> t = CityProxy.GetCityById(buildingData.city_id).city.buildings;
			foreach(BuildingVO vo in t)
			{
				if(vo.location == buildingData.location && vo.slot == buildingData.slot)
				{
					buildingData.type = vo.type;
					buildingData.level = vo.level;
					break;
				}
			}
		}
		
		/// <summary>
		/// When a new level can be started, shows its duration scaled by the city's building speed
		/// multiplier. Example: time 600 with multiplier 1.5 gives 400. Otherwise it shows a job's
		/// remaining time with the timer hidden.
		/// </summary>
		protected virtual void UpdateConstructionTime()
		{
			bool timeVisualable;
			if(!isCurrentBuildingUnderConstruction && !hasReachedMaxLevel)
			{
				DialogContentComponent.ConstructionTime = (int)((decimal)nextLevelRequirements.time/city.building_speed_multiplier);
				timeVisualable = true;
			}
			else {
				// With several building jobs, the last one's remaining time is what remains; with
				// none, ConstructionTime is left as it was.
				for(int i=0;i<currentBuildingJobs.Count;i++)
				{
					DialogContentComponent.ConstructionTime = currentBuildingJobs[i].RemainingTime();
				}
				timeVisualable = false;
			}
			
			//if building requirements are not met, don't visualize the construction time
			if(	    ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.WILD_PRODUCTION_CHANGE) && 
				    !RequirementWithBuildingsReach)
			{
				timeVisualable = false;
			}
			
			DialogContentComponent.ConstructionTimerVisible = timeVisualable;
		}
		
		private void UpdataDialogTitle()
		{
			// GetTranslation lowercases the whole key, so type "Farm" reads "buildings.farm.name".
			// The level suffix is added only for existing buildings.
			string title = GetTranslation(buildingTranslationPrefix + "name");
			if(buildingLevel > 0)
				title += " (" + GetTranslation("common.level-abbreviation") + buildingLevel +")";
			Dialog.Title = title;
		}
		
		protected virtual void UpdateBasicDetails()
		{
			if(buildingType == "Garrison")
			{
				DialogContentComponent.Description = GetTranslation(buildingTranslationPrefix + "description-new");
			}else
			{
				DialogContentComponent.Description = GetTranslation(buildingTranslationPrefix + "description");
			}
			
			string nextLevel;
			string nextLevelDescription;
			if(!hasReachedMaxLevel)
			{
				// Going from level 0 to level 1 uses the "common.level" label; all later levels
				// use "common.next-level".
				nextLevel = GetTranslation("common." + (buildingNextLevel == 1? "level":"next-level")) + " " + buildingNextLevel;
				
				if(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.NEW_DESCRIPTION_STRING))
				{
					// If the manifest has a parameter table for this key, the description is
					// filled from GetKeyParams for the next level. Otherwise it falls back to a
					// per-level key with a two-digit suffix, e.g. level 7 gives "...level-07".
					// These keys are not lowercased.
					string i18nKey = "buildings.classic." + buildingType + ".level";
					bool diParamBl = ManifestProxy.manifestVO.DI18nParams != null && ManifestProxy.manifestVO.DI18nParams.Count > 0;
					bool diExistTab = diParamBl && ManifestProxy.manifestVO.DI18nParams.ContainsKey(i18nKey);
					if(diParamBl && diExistTab) 
					{
						var m_param = (ManifestProxy.manifestVO.DI18nParams[i18nKey] as DI18nBuildingParamsVO).GetKeyParams(buildingNextLevel);
						nextLevelDescription = DI18n.T(i18nKey, m_param ); 
					}else
					{
						i18nKey = "buildings.classic." + buildingType + ".level-" + buildingNextLevel.ToString("00");
						nextLevelDescription = DI18n.T(i18nKey ); 
					}
				}else
				{
					// The legacy path looks up resource stats keyed by type plus next level, e.g.
					// "Farm3", and feeds the named fields into that building's description
					// template.
					if(ManifestProxy.manifestVO.resourcebuild!=null && ManifestProxy.manifestVO.resourcebuild.Count>0)
					{
						if(ManifestProxy.manifestVO.resourcebuild.ContainsKey(buildingType + buildingNextLevel))
						{
							if(buildingType == "Farm" || buildingType == "Quarry" || buildingType == "Mine" || buildingType == "Home" || buildingType == "Lumbermill")
							{
								string i=buildingType;
								switch(i)
								{
									case	"Farm": 
										Dictionary<string,object> farmParams = new Dictionary<string,object>();
										farmParams.Add ("labor", ManifestProxy.manifestVO.resourcebuild["Farm" + buildingNextLevel]["labor"]);
										farmParams.Add ("food",ManifestProxy.manifestVO.resourcebuild["Farm" + buildingNextLevel]["food"]);
										farmParams.Add ("foodcap",ManifestProxy.manifestVO.resourcebuild["Farm" + buildingNextLevel]["foodcap"]);
										nextLevelDescription = DI18n.T("buildings.farm.level",farmParams);
										break;
									case	"Quarry": 
										Dictionary<string,object> quarryParams = new Dictionary<string,object>();
										quarryParams.Add ("labor", ManifestProxy.manifestVO.resourcebuild["Quarry" + buildingNextLevel]["labor"]);
										quarryParams.Add ("stone", ManifestProxy.manifestVO.resourcebuild["Quarry" + buildingNextLevel]["stone"]);
										quarryParams.Add ("stonecap", ManifestProxy.manifestVO.resourcebuild["Quarry" + buildingNextLevel]["stonecap"]);
										nextLevelDescription = DI18n.T("buildings.quarry.level",quarryParams);
										break;
									case	"Mine": 
										Dictionary<string,object> mineParams = new Dictionary<string,object>();
										mineParams.Add ("labor", ManifestProxy.manifestVO.resourcebuild["Mine" + buildingNextLevel]["labor"]);
										mineParams.Add ("metal", ManifestProxy.manifestVO.resourcebuild["Mine" + buildingNextLevel]["metal"]);
										mineParams.Add ("metalcap", ManifestProxy.manifestVO.resourcebuild["Mine" + buildingNextLevel]["metalcap"]);
										nextLevelDescription = DI18n.T("buildings.mine.level",mineParams);
										break;
									case	"Lumbermill": 
										Dictionary<string,object> lumbermillParams = new Dictionary<string,object>();
										lumbermillParams.Add ("labor", ManifestProxy.manifestVO.resourcebuild["Lumbermill" + buildingNextLevel]["labor"]);
										lumbermillParams.Add ("lumber", ManifestProxy.manifestVO.resourcebuild["Lumbermill" + buildingNextLevel]["lumber"]);
										lumbermillParams.Add ("lumbercap", ManifestProxy.manifestVO.resourcebuild["Lumbermill" + buildingNextLevel]["lumbercap"]);
										nextLevelDescription = DI18n.T("buildings.lumbermill.level", lumbermillParams);
										break;
									case	"Home": 
										Dictionary<string,object> homeParams = new Dictionary<string,object>();
										homeParams.Add ("popmax", ManifestProxy.manifestVO.resourcebuild["Home" + buildingNextLevel]["popmax"]);
										nextLevelDescription = DI18n.T("buildings.home.level", homeParams);
										break;
									default:
										nextLevelDescription = GetTranslation(buildingTranslationPrefix + "level-" + buildingNextLevel.ToString("00"));
										break;
								}
							}else
							{
								// A Garrison at current level 18 or 19 (next level 19 or 20) uses
								// a "-new" variant of the per-level key; the same rule repeats in
								// the two fallbacks below.
								string i18nKey = buildingTranslationPrefix + "level-" + buildingNextLevel.ToString("00");
								if(buildingType == "Garrison"){
									if(buildingLevel == 18 || buildingLevel == 19)
									{
										i18nKey = i18nKey + "-new";
									}
								}
								nextLevelDescription = GetTranslation(i18nKey);
							}
						}else
						{
							string i18nKey = buildingTranslationPrefix + "level-" + buildingNextLevel.ToString("00");
							if(buildingType == "Garrison"){
								if(buildingLevel == 18 || buildingLevel == 19)
								{
									i18nKey = i18nKey + "-new";
								}
							}
							nextLevelDescription = GetTranslation(i18nKey);
						}
					}else
					{
						string i18nKey = buildingTranslationPrefix + "level-" + buildingNextLevel.ToString("00");
						if(buildingType == "Garrison"){
							if(buildingLevel == 18 || buildingLevel == 19)
							{
								i18nKey = i18nKey + "-new";
							}
						}
						nextLevelDescription = GetTranslation(i18nKey);
					}
				}
				DialogContentComponent.ExpShow = ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL);
				// Example: a next-level time of 120 gives 120 / 60 + 1 = 3.
				DialogContentComponent.ExpCount = nextLevelRequirements.time / 60 + 1;
			}else
			{
				nextLevel = GetTranslation("common.max") + " " + GetTranslation("common.level");
				nextLevelDescription = GetTranslation("common.max-level-tip");
				DialogContentComponent.ExpShow = false;
			}
			
			// Basilica and Altar replace whatever description the generic path produced with
			// figures read from their own tables, and repeat the max-level text when no next level
			// exists.
			if(buildingType == "Basilica")
			{
				if(!hasReachedMaxLevel)
				{
					CSV_Soul_Slot soulSlotInfo = SoulProxy.GetSoulSlotItem(buildingNextLevel);
					nextLevelDescription = DI18n.T("buildings.basilica.level", new Dictionary<string,object>{{"inlaid", soulSlotInfo.slots.ToString()},{"level", soulSlotInfo.max_level.ToString()}} );
				}else
				{
					nextLevel = GetTranslation("common.max") + " " + GetTranslation("common.level");
					nextLevelDescription = GetTranslation("common.max-level-tip");
					DialogContentComponent.ExpShow = false;
				}
			}else if(buildingType == "Altar")
			{
				if(!hasReachedMaxLevel)
				{
					CSV_SANCTUARY_REVIVEDATA info = SanctuaryTables.DT_AltarReviveData.GetItem<CSV_SANCTUARY_REVIVEDATA>(buildingNextLevel.ToString());
					nextLevelDescription = DI18n.T("buildings.altar.level", new Dictionary<string,object>{{"number", info.max_revive.ToString()},{"percent", info.revive_buf.ToString()}} );
				}else
				{
					nextLevel = GetTranslation("common.max") + " " + GetTranslation("common.level");
					nextLevelDescription = GetTranslation("common.max-level-tip");
					DialogContentComponent.ExpShow = false;
				}
			}
			
			DialogContentComponent.ThumbnailName = ThumbnailName;
			DialogContentComponent.NextLevel = nextLevel;
			DialogContentComponent.NextLevelDescription = nextLevelDescription;
			// Destroy is offered only for an existing building whose manifest marks it buildable
			// and whose slot has no running job.
			DialogContentComponent.HasDestroyButton = !isCreate && buildingManifest.buildable && !isCurrentBuildingUnderConstruction;
		}

		protected virtual string ThumbnailName 
		{
			get { return buildingType; }
		}
		
		private void NextLevelDes()
		{

		}

		/// <summary>
		/// At max level there is no next level to require, so the table is hidden instead of
		/// filled.
		/// </summary>
		private void UpdateRequirementsTable()
		{
			bool tableVisible;
			if(!hasReachedMaxLevel)
			{
				SetRequirementsTableData();
				tableVisible = true;
			}
			else
			{
				tableVisible = false;
			}
			
			DialogContentComponent.RequirementsTableVisible = tableVisible;
		}
		
		protected virtual void SetRequirementsTableData()
		{
			DialogContentComponent.SetRequirementsTableData(nextLevelRequirements, city, playerProxy.PlayerVO, false);
		}
		
		/// <summary>
		/// Later assignments override earlier ones. For example, a running job turns the label into
		/// Cancel even at max level, and with the feature flag on, unmet building prerequisites
		/// clear the label again. At most one of the three checks sets a message.
		/// </summary>
		private void UpdateConstructButton()
		{
			string constructButtonLabel = GetTranslation("common." + (isCreate? "build": "upgrade"));
			string constructionImpossibleMessage = null;
			string constructionResourceImpossibleMessage = null;
			
			if(hasReachedMaxLevel)
			{
				constructButtonLabel = null;
			}

			if (hasBuildingUnderConstruction && isCurrentBuildingUnderConstruction)
			{
				constructButtonLabel = GetTranslation("common.cancel");
			}
			if(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.WILD_PRODUCTION_CHANGE))
			{
				if(!RequirementWithBuildingsReach)
				{
					constructButtonLabel = null;
					constructionImpossibleMessage = GetTranslation("common.requirements-not-met");
				}
				else if(!playerProxy.CheckRequirementWithResources(nextLevelRequirements))
				{ 
					constructionResourceImpossibleMessage = GetTranslation("common.resources-not-met");
					if(hasReachedMaxLevel)
					{
						constructionResourceImpossibleMessage = null;
					}
				}
				else if(!playerProxy.checkRequirement(nextLevelRequirements))
				{
					constructionImpossibleMessage = GetTranslation("common.requirements-not-met");
				}
				
			}
			
			DialogContentComponent.ConstructButtonLabel = constructButtonLabel;
			DialogContentComponent.ConstructionImpossibleMessage = constructionImpossibleMessage;
			DialogContentComponent.ConstructionResourceImpossibleMessage = constructionResourceImpossibleMessage;

			UpdateRequirementLablePosition ();
		}

		/// <summary>
		/// Places the requirements message label at one of two fixed heights depending on whether
		/// the instant panel is shown, keeping its x and z.
		/// </summary>
		protected virtual void UpdateRequirementLablePosition ()
		{
			if (!shouldInstantPanelEnable ()) {
				DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition = new UnityEngine.Vector3 (DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition.x,-362f,DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition.z);
			} else {
				DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition = new UnityEngine.Vector3 (DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition.x,-449f,DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition.z);
			}
		}

		/// <summary>
		/// The panel is hidden and nothing else is set when shouldInstantPanelEnable is false;
		/// otherwise the ruby cost of the next level and the button label are filled in.
		/// </summary>
		private void UpdateInstantFinish()
		{
			DialogContentComponent.HasInstantPanel = shouldInstantPanelEnable();
			if(!shouldInstantPanelEnable())
				return;
			if(!hasReachedMaxLevel)
			{
				DialogContentComponent.InstantNeedRubyCount = Convert.ToInt32(nextLevelRequirements.ruby);
			}
			
			DialogContentComponent.InstantUpgradeButtonLabel.text = GetTranslation("common.instantupgrade");
		}

		protected virtual bool shouldInstantPanelEnable ()
		{
			// Instant finish is offered only for an existing building below max level, with no job
			// on this slot and its building prerequisites met.
			return !isCreate && !isCurrentBuildingUnderConstruction && !hasReachedMaxLevel && RequirementWithBuildingsReach;
		}
		
		/// <summary>
		/// The back button is added only for an empty slot with no job, when the dialog allows
		/// going back. The registration check stops repeated calls from attaching OnGoBack twice.
		/// </summary>
		private void InitDialogHeadMenu()
		{
			MainDialog mainDialog = Dialog as MainDialog;
			if(buildingLevel > 0 || isCurrentBuildingUnderConstruction || !mainDialog.Goback)
				return;
			
			mainDialog.HasGoBackButton = true;
			if(!mainDialog.IsHandlerRegistredWithGoBackEvent(OnGoBack))
				mainDialog.GoBack += OnGoBack;
		}
		
		private void OnGoBack(object sender, EventArgs e)
		{
			// Reopens the buildings list with the stored parameters, passing goBack as true.
			OpenDialog("buildingsList", buildingsListParameters, true);
		}
		
		/// <summary>
		/// Handlers are attached each time a dialog is created and are not detached in the code
		/// shown here.
		/// </summary>
		private void InitButtonClickHandlers()
		{
			DialogContentComponent.ConstructButtonPressed += OnConstructButtonPressed;
			DialogContentComponent.DestroyButtonPressed += OnDestroyButtonPressed;
			DialogContentComponent.SpeedupConstructionButtonPressed += OnSpeedupConstructionButtonPressed;
			DialogContentComponent.InstantButtonPressed += OnInstantButtonPressed;
			DialogContentComponent.MoreInfoButtonPressed += OnMoreInfoButtonPressed;
			DialogContentComponent.DisplayDescriptionPressed +=OnDisplayDescPressed;
		}

		/// <summary>
		/// Only the Altar case does anything: it opens the help dialog with the sanctuary unlock
		/// level as a parameter.
		/// </summary>
		private void OnDisplayDescPressed(object sender, EventArgs args)
		{
			switch(buildingType)
			{
			case "Altar":
				HelpContentMediator.DescParam desc = new HelpContentMediator.DescParam();
				desc.key = "sanctuary.introduce";
				desc.param = new Dictionary<string, object>();
				desc.param.Add("level",SanctuaryProxy.UnLockLv());
				DialogsProxy proxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
				proxy.OpenDialog("helpContentDialog",desc,false);
				break;
			}
		}
		
		/// <summary>
		/// There are three outcomes: send a create or upgrade request and close, ask to confirm
		/// cancelling a running job, or open the quick shop for what is missing. The guidance-close
		/// notification is sent in every case.
		/// </summary>
		private void OnConstructButtonPressed(object sender, EventArgs e)
		{
			int cityID = buildingData.city_id;
			int slot = buildingData.slot;
			bool showErrorToaster = false;
			
			// Uses the full requirement check here; a failure falls through to the quick shop
			// below.
			if(!isCurrentBuildingUnderConstruction)
			{
				if (playerProxy.checkRequirement(nextLevelRequirements))
				{
					if(isCreate)
						CityProxy.CreateBuilding(cityID.ToString(), buildingType, slot, buildingData.location);
					else
						CityProxy.UpgradeBuilding(cityID.ToString(), slot, buildingData.location);
					CloseCurrentDialog();
				}
				else
				{
					showErrorToaster = true;
				}
			}
			else
			{
				// Becomes the confirmation's callback. It reads buildingData.type when it runs,
				// not when the dialog is built.
				ConfirmationVO.ConfirmCallback action = () => {
					CityProxy.CancelBuildingJob(cityID, buildingData.type);
					CloseCurrentDialog();
				};
				
				var confirmationVO = new ConfirmationVO(DI18n.T("confirm.building.cancel.description"),
				                                        DI18n.T("confirm.building.cancel.title"),
				                                        true,
				                                        ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
				                                        string.Empty,
				                                        action);
				SendNotification("showConfirmation", confirmationVO);
			}

			if(showErrorToaster){
				var temp = new Dictionary<string, object>();
				// If item requirements are unmet, the shop lists the required items; otherwise it
				// is given the whole requirements object as "res".
				if(!CheckRequirementWithItems(nextLevelRequirements))
				{
					var itemList = new ArrayList();
					foreach (KeyValuePair<string, int> pair in nextLevelRequirements.items)
					{
						ShopItemVO item = ItemProxy.getInstance().GetShopItemByName(pair.Key, string.Empty, false);
						itemList.Add(item);
					}
					temp["res"] = null;
					temp["items"] = itemList;
				}				
				else{
					temp["res"] = nextLevelRequirements;
					temp["items"] = null;
				}	
				DialogsProxy.OpenDialog("quick_shop_dialog",temp,false);
			}

			ApplicationFacade.Instance.SendNotification("closedialog_guidance_task");
		}

		protected virtual bool CheckRequirementWithItems(RequirementsVO vo)
		{ return playerProxy.CheckRequirementWithItems(vo); }
		
		/// <summary>
		/// Destroying consumes a MassNullifier item through the single-item dialog. Both the use
		/// path and the buy-and-use path end in itemCallback, which shows a toaster, closes all
		/// dialogs and removes the building from the city.
		/// </summary>
		private void OnDestroyButtonPressed(object sender, EventArgs e)
		{
			int slot = buildingData.slot;
			string location = buildingData.location;
			int cityID = buildingData.city_id;
			
			// Slot, location and city id are copied to locals and sent as strings so that both
			// item handlers carry the same target.
			var itemParam = new Dictionary<string, string>();
			itemParam.Add("slot", slot.ToString());
			itemParam.Add("location", location);
			itemParam.Add("city_id", cityID.ToString());
			
			var itemCallback = new Action(() => {
				var toaster = Facade.RetrieveProxy("toaster") as ToasterProxy;
				var t = new Dictionary<string, object>();
				t["building"] = DI18n.T("buildings." + buildingData.type + ".name");
				toaster.ShowMessage(DI18n.T("items.massnullifier.toaster-use", t), "toaster_i", false);
				DialogsProxy.CloseAllDialogs();
				CityProxy.RemoveBuilding(slot, location,cityID);
			});
			
			var UseHandler = new ItemDialogArgs.UseItem(delegate(ShopItemVO item) {
				playerProxy.UseItem("MassNullifier", itemParam , delegate(ItemResponse vo){itemCallback();});
			});
			
			var BuyAndUseHandler = new ItemDialogArgs.UseItem(delegate(ShopItemVO item) {
				playerProxy.BuyAndUse("MassNullifier", itemParam, "destroyBuilding", StoreKitManager.TYPE_QUICK_SHOP, itemCallback);
			});
			
			var args = new ItemDialogArgs();
			args.title = DI18n.T("destroy-building-confirmation.title");
			var itemsProxy = Facade.RetrieveProxy("itemsProxy") as ItemProxy;
			args.item = itemsProxy.GetShopItemByName("MassNullifier");
			args.useHandler = UseHandler;
			args.buyAndUseHandler = BuyAndUseHandler;
			
			OpenDialog("singleItemUsage", args);
		}
		
		/// <summary>
		/// A free job is sped up directly; any other job opens the speed-up dialog with that job.
		/// </summary>
		private void OnSpeedupConstructionButtonPressed(object sender, EventArgs e)
		{
			string currentBuildingDemolishType = buildingData.type;
			JobVO job = city.GetJobByType(currentBuildingDemolishType);
			
			// Whether the speed-up is free is read from the job looked up by this building's
			// type, the same job that is passed on.
			if(job.IsFreeJob())
			{
				playerProxy.FreeSpeedUp(job);
			}
			else
			{
				OpenDialog("jobSpeedupDialog", job);
			}
		}
		
		/// <summary>
		/// Does nothing at max level. With too few rubies it asks for the payment list; otherwise
		/// the instant upgrade runs through the RubyWarn check for the next level's ruby cost.
		/// </summary>
		private void OnInstantButtonPressed(object sender, EventArgs e)
		{
			int cityID = buildingData.city_id;
			int slot = buildingData.slot;

			if(!hasReachedMaxLevel)
			{
				if(playerProxy.PlayerVO.rubies < nextLevelRequirements.ruby)
				{
					SendNotification("requestPaymentList",StoreKitManager.TYPE_QUICK_SHOP);
					return ;
				}
				RubyWarn.CheckAndExecute( RubyWarn.WarnPoint.InstantUpgrade, nextLevelRequirements.ruby , delegate(){
					CityProxy.InstantUpgradeBuilding (cityID.ToString (), slot, buildingData.location,buildingData.type);
				});
			}
		}

		private void OnMoreInfoButtonPressed(object sender, EventArgs e)
		{
			OpenMoreInfoDialog();
		}
		
		protected virtual void OpenMoreInfoDialog()
		{
			OpenDialog("moreinformationDialog", buildingData);
		}
		
		/// <summary>
		/// Exposes the construct button to the guidance system under a fixed name.
		/// </summary>
		private void RegisterGuidanceObjects ()
		{
			RegisterGuidanceDisplayObject(DialogContentComponent.ConstructButton, "buildingDetailsConstructButton");
		}
		
		protected virtual void InitSound()
		{
			Dialog.OpeningComplete += OpeningComplete;
		}
		
		/// <summary>
		/// Plays an opening sound keyed by the lowercased type, e.g. "SFX/open_farm", then
		/// unsubscribes. Empty slots return before playing.
		/// </summary>
		private void OpeningComplete(object sender, EventArgs e)
		{
			if(isCreate)
				return;
			
			SoundProxy soundProxy = Facade.RetrieveProxy("sound") as SoundProxy;
			soundProxy.PlaySound("SFX/open_" + buildingType.ToLower());
			Dialog.OpeningComplete -= OpeningComplete;
		}
		
		/// <summary>
		/// The whole key is lowercased, including any building type inserted into it.
		/// </summary>
		private static string GetTranslation(string key)
		{
			return DI18n.T(key.ToLower());
		}
		
		protected virtual string buildingTranslationPrefix
		{
			get { return "buildings." + buildingType + "."; }
		}
		
		// Convenience methods for returning and opening dialogs
		protected PlayerProxy playerProxy { get { return Facade.RetrieveProxy("PlayerProxy") as PlayerProxy; }}
		/// <summary>
		/// Both data and goBack are optional and are passed straight to DialogsProxy.
		/// </summary>
		protected void OpenDialog(string dialogID, object data = null, bool goBack = false)
		{
			DialogsProxy.OpenDialog(dialogID, data, goBack);
		}
		
		/// <summary>
		/// The proxy is fetched from the facade on every access rather than cached.
		/// </summary>
		protected CityProxy CityProxy { get { return Facade.RetrieveProxy("cityProxy") as CityProxy; }}
		
		/// <summary>
		/// Resolved from buildingData.city_id on every read, so it follows the city of the slot
		/// shown.
		/// </summary>
		protected CityDetail city {
			get { return CityProxy.GetCityById(buildingData.city_id).city; }
		}
}
