/*
 * Drives the alliance-base scene from notifications, using the city scene mediator's machinery but
 * looking up buildings through AllianceBaseProxy. Show and close notifications toggle the view.
 * Job notifications update the ScienceCenter tag and state and refresh the hospital display.
 * Removal and dismissal notifications send the player back to the city. The leaveAlliance flag is
 * cleared by ShowView and set by "allianceleave", so a later "allianceDismiss" skips its
 * confirmation popup. ShowView starts a delayed coroutine that applies the first building tags
 * after the view has had a second to load.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using KBN;
using KBN.DataTable;

using PureMVC.Interfaces;

using PrivetorUtilities;
using UnityEngine;

public class AllianceBaseSceneMediator : CitySceneMediator
{
	/// <summary>
	/// Declared with new to hide the base constant, so code that reads NAME through this type gets
	/// the alliance-base key.
	/// </summary>
	public new const string NAME = "alliancebase_home";

	private DialogsProxy dialogProxy;

	/// <summary>
	/// Set by "allianceleave", read by "allianceDismiss" to suppress the popup, and reset to false
	/// on every ShowView.
	/// </summary>
	private bool leaveAlliance;

	public AllianceBaseSceneMediator(string name, GameObject view) : base(name, view)
	{

	}

	public override void OnRegister ()
	{
		base.OnRegister ();

		// The dialogs proxy is cached here for the Shop case in OnClickBuilding. The view must be
		// an AllianceBaseHome: the as cast yields null for any other view type.
		this.dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		
		(GetCityView() as AllianceBaseHome).LoadWater();
	}

	public override IList<string> ListNotificationInterests ()
	{
		// Starts from the base list so city notifications still arrive and fall through to
		// base.HandleNotification in the default case.
		List<string> interests = new List<string>(base.ListNotificationInterests());

		interests.AddRange( new List<string> {
			"alliancebase_home_show",
			"alliancebase_home_close",
			"allianceRemove",
			"allianceDismiss",
			"allianceleave",
			"JOB_CANCELED",
			"JOB_UPDATED"
		});

		return interests;
	}

	public override void HandleNotification (INotification notification)
	{
		// With no view, every notification is dropped, including those the base class would
		// otherwise handle.
		if(GetCityView() == null) {
			return;
		}

		switch(notification.Name) {
		case "alliancebase_home_show":
			ShowView();
			break;
		case "alliancebase_home_close":
			HideView();
			break;
		case "JOB_CANCELED":
			RefreshHospital();
			break;
		case "JOB_ADDED":
			JobVO jobVo = notification.Body as JobVO;

			// A new research job hides the ScienceCenter tag and shows the building active.
			// JOB_COMPLETED below does the reverse.
			if(jobVo.queue == "alliance_upgrade_research") {
				this.RemoveBuildingTag("ScienceCenter");
				this.SetBuildingState("ScienceCenter", CityBuilding.BuildingState.Active);
			}

			RefreshHospital();
			break;
		case "JOB_UPDATED":
			RefreshHospital();
			break;
		case "JOB_COMPLETED":
			JobVO jobVoCompleted = notification.Body as JobVO;

			if(jobVoCompleted != null) {
				switch(jobVoCompleted.queue) {
				case "alliance_upgrade_building":
					// HaveBuilding accepts only the alliance_base location and the known building
					// types, so upgrades anywhere else get no slot refresh and no toast.
					if(HaveBuilding(jobVoCompleted.slot, jobVoCompleted.location, jobVoCompleted.building_type)) {
						RefreshSlot(jobVoCompleted.slot, jobVoCompleted.location);

						ToasterProxy toasterProxy = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
						Dictionary<string, object> args = new Dictionary<string, object>();
						string typeName = AllianceBaseProxy.buildingType2string(jobVoCompleted.building_type);
						args["building"] = DI18n.T("buildings.alliance" + typeName + ".name");
						args["level"] = jobVoCompleted.level;
						toasterProxy.ShowMessage(DI18n.T("toaster.instant-upgrade", args), "toaster_i", false);
					}
					break;
				case "alliance_upgrade_research":
					AddBuildingTag("ScienceCenter");
					SetBuildingState("ScienceCenter", CityBuilding.BuildingState.Idle);
					break;
				}
			}

			RefreshHospital();
			break;

		case "allianceRemove":

			Mainchrome main = (Facade as ApplicationFacade).MainContainer.mainchrome;
			main.SwitchToCityFromAllianceBaseHome();
			break;
		case "allianceleave":
			leaveAlliance = true;
			break;
		case "allianceDismiss":
			// The member who leaves gets "allianceleave" first, so only a dismissal they did not
			// start shows this confirmation.
			if (!this.leaveAlliance)
			{
				ConfirmationVO confirmationVo;

				confirmationVo = new ConfirmationVO (DI18n.T ("activerecord.errors.messages.alliance-left"),
				                                     string.Empty, false, ConfirmationVO.CONFIRM_BIT, DI18n.T ("common.confirm"), delegate() {
						// The scene is checked again at confirm time, because the player may have
						// left the alliance base before pressing confirm.
						if (SceneSwitch.IsInAllianceBase ()) {
							Mainchrome main1 = (Facade as ApplicationFacade).MainContainer.mainchrome;
							main1.SwitchToCityFromAllianceBaseHome ();
						}
					});

				ApplicationFacade.Instance.PopupConfirmDialog (confirmationVo);
			}

			break;
		default:
			base.HandleNotification(notification);
			break;
		}
	}

	public override BuildingVO GetBuilding (int slotId)
	{
		// Slot ids resolve against alliance-base data, not the player's city.
		return AllianceBaseProxy.Instance.GetBuildingVO(slotId);
	}

	public override void OnClickBuilding (BuildingVO building)
	{
		DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;

		switch(building.type)
		{
		case "Fortress":
			dialogsProxy.OpenDialog("AllianceBaseBuildingDetailDialog", building);
			break;
		case "Shop":
			dialogProxy.OpenDialog("allianceShopDialog", building);
			break;
		case "ScienceCenter":
			dialogsProxy.OpenDialog("allianceResearchDialog", building);
			break;
		case "Warehouse":
			// Warehouse opens no dialog here. It only asks AllianceStoreProxy for the base history
			// info.
			AllianceStoreProxy.Instance.GetAllianceBaseHistoryInfo();
			break;
		case "Hospital":
			dialogsProxy.OpenDialog("allianceHospitalDialog", building);
			break;
		case "Grotto":
			// The grotto dialog opens only inside the explore request's callback. Its Data setter
			// passes the building on to the detail page.
			GrottoProxy.Instance.RequireMyExplore(delegate(object reqeust) {
				GrottoVO.GrottoRequestVO resques = new GrottoVO.GrottoRequestVO();
				resques.building = building;
				resques.index = 0;
				dialogsProxy.OpenDialog("allianceGrotto", resques);
			});
			break;
        // Any building type without a case shows a confirmation notification instead of a dialog.
        default: 
            ConfirmationVO confirmationVO = new ConfirmationVO("You Need Update to New Version!!!");
            ApplicationFacade.Instance.SendNotification("showConfirmation", confirmationVO);
            break;
        }
	}

	public override bool HaveBuilding(int slot, string location, string type) {
		// The slot argument is ignored. For example, ("alliance_base", "Shop") gives true, while
		// ("city", "Shop") or ("alliance_base", "Barracks") gives false.
		if(location != "alliance_base") {
			return false;
		}
		return type == "Fortress" 
			|| type == "Shop"
			|| type == "ScienceCenter"
			|| type == "Warehouse"
			|| type == "Grotto"
			|| type == "Hospital";
	}
	
	/// <summary>
	/// Whether the building need the update alarm.
	/// </summary>
	protected override bool NeedBuildingTag(string buildingType) {

		// ScienceCenter is tagged only while some research is below its max level and no research
		// job is running.
		if (buildingType == "ScienceCenter")
		{
			if (IsAllResearchCompleted())
			{
				return false;
			}
			return !HaveResearchJob;
		}
		
		// These four types are never tagged. Any other type, such as Shop, is always tagged.
		if (buildingType == "Fortress" 
		    || buildingType == "Warehouse"
		    || buildingType == "Hospital"
		    || buildingType == "Grotto")
		{
			return false;
		}

		return true;
	}

	protected override void CheckBuildingTag ()
	{
		// Goes through every alliance-base building type and adds or removes its tag, so the tags
		// end up matching NeedBuildingTag.
		for(int i = 0; i < BuildingConstants.ALLIANCEBASE_BUILDINGS.Length; i++) 
		{
			string buildingType = BuildingConstants.ALLIANCEBASE_BUILDINGS[i];

			if (NeedBuildingTag(buildingType))
			{
				AddBuildingTag(buildingType);
				continue;
			}

			RemoveBuildingTag(buildingType);
		}
	}

	protected override void RemoveBuildingTag (string buildingType)
	{
		BuildingVO vo = AllianceBaseProxy.Instance.GetBuildingVO(buildingType);

		// If the building or its slot cannot be found, nothing happens. The same holds in
		// AddBuildingTag.
		if (vo == null)
		{
			return;
		}

		GameObject slot = GetCityView().GetSlot(vo.slot);

		if (slot == null)
		{
			return;
		}

		RemoveBuildingTag(slot);
	}

	protected override void AddBuildingTag (string buildingType)
	{
		// This repeats the NeedBuildingTag check, so callers such as DoAfterLoaded and the job
		// handlers can call it without checking first.
		if (!NeedBuildingTag(buildingType))
		{
			return;
		}
		
		BuildingVO vo = AllianceBaseProxy.Instance.GetBuildingVO(buildingType);
		
		if (vo == null)
		{
			return;
		}

		GameObject slot = GetCityView().GetSlot(vo.slot);

		if (slot == null)
		{
			return;
		}

		string cleanName = AllianceBaseProxy.buildingType2string(buildingType);

		// The label is the localized building name. ScienceCenter uses its own tag key instead.
		string name = DI18n.T("buildings.alliance"+cleanName.ToLower() + ".name");
		if(buildingType == "ScienceCenter") {
			name = DI18n.T("buildings."+buildingType + ".tag");
		}
		
		AddBuildingTag(slot, name);
	}

	public override void SetBuildingState (string buildingType, CityBuilding.BuildingState state) {

		// Here GetBuildingByType always returns a one-element list. A null entry, meaning the
		// building was not found, ends the loop at once.
		List<BuildingVO> vos = GetBuildingByType(buildingType); 
		for (int i = 0, size = vos.Count; i < size; i ++) {
			BuildingVO vo = vos[i];
			if (vo == null) {
				return;
			}
			
			CityBuilding building = GetCityView().GetBuilding(vo.slot);
			if (building != null) {
				// Only the first building gets the requested state. Any later ones are set to
				// Idle.
				building.SetState((i == 0) ? state : CityBuilding.BuildingState.Idle);
			}
		}
	}

	protected override List<BuildingVO> GetBuildingByType (string buildingType) {
		return new List<BuildingVO>() { AllianceBaseProxy.Instance.GetBuildingVO(buildingType) };
	}

	public override void ShowView (bool isRefresh = true)
	{
		// Cleared so that a dismissal arriving after the base is shown again will prompt.
		leaveAlliance = false;

		// If there is no city object yet, re-registering builds the view, and a full Show is
		// forced.
		if(this.city == null) {
			this.OnRegister();
			isRefresh = true;
		}

		// Setup runs only when the city is inactive. isRefresh then chooses a full Show over
		// reloading assets.
		if(!this.city.activeInHierarchy) {
			this.city.SetActive(true);
			this.GetCityView().designHeight = 1024f;
			this.GetCityView().AdjustCameraRegion();
			if(isRefresh) {
				this.GetCityView().Show(null);
			}
			else {
				this.GetCityView().ReLoadAssets();
			}
		}
		this.GetCityView().StartCoroutine(DoAfterLoaded());
		RegisterGuidanceObjects();
	}

	void RefreshHospital() {
		AllianceBaseHome home = this.GetCityView() as AllianceBaseHome;
		if(home == null) {
			return;
		}
		HospitalProxy proxy = Facade.RetrieveProxy("hospital") as HospitalProxy;
		// Both arguments are negated: they mean "no troops recovering" and "no troops available".
		// The "hospital" proxy must be registered.
		home.RefreshHospital(!proxy.HasTroopsRecovering, !proxy.HasAvailableTroops);
	}

	IEnumerator DoAfterLoaded() {
		// Waits one second before applying tags, so the slots can exist by then.
		yield return new WaitForSeconds(1f);
		AddBuildingTag("ScienceCenter");
		AddBuildingTag("Shop");
		if(HaveResearchJob) {
			SetBuildingState("ScienceCenter", CityBuilding.BuildingState.Active);
		}

		RefreshHospital();
	}

	public bool IsAllResearchCompleted ()
	{
		// With no research table loaded, everything counts as completed, so ScienceCenter gets no
		// tag.
		if (AllianceBaseCSV.DT_ALLIANCE_RESEARCH_LIST == null) {
			return true;
		}
		
		bool haveCompleted = true;
		Action<IDataItem> action = delegate (IDataItem item) {
			
			// Each cannot break out early, so once one item is found short, the remaining items
			// are skipped here.
			if (!haveCompleted)
			{
				return;
			}
			
			CSV_Research_List itemList = item as CSV_Research_List;
			
			int level = AllianceBaseProxy.Instance.GetReseachLv(itemList.name);
			int max_level = AllianceBaseProxy.Instance.GetAllianceMaxResearchLevel(itemList.name);

			// Example: level 3 with a max of 5 marks research as incomplete. Level 5 with a max of
			// 5 leaves it complete.
			if (level < max_level)
			{
				haveCompleted = false;
			}
			
		};
		
		AllianceBaseCSV.DT_ALLIANCE_RESEARCH_LIST.Each(action);
		
		return haveCompleted;
	}

	protected override bool HaveResearchJob {
		get {
			IList<JobVO> jobs = AllianceBaseProxy.Instance.GetResearchJobs();
			// A null list and an empty list both mean there is no research job.
			return jobs != null && jobs.Count > 0;
		}
	}

	public override void OnRemove ()
	{
		base.OnRemove();
	}
}
