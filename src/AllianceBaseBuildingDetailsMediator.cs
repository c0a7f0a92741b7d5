/*
 * Drives the alliance base building details dialog, which serves five dialog ids. When the dialog
 * is created it reads the BuildingVO passed as dialog data, and UpdateDialog then refreshes the
 * title, construction timer, texts, requirements table and buttons. Next-level figures come from
 * indexing the building manifest's per-level requirements array with buildingData.level + 1. Most
 * derived properties query AllianceBaseProxy again on every read instead of caching. Job
 * notifications for this slot on the "alliance_upgrade_building" queue reload buildingData and
 * redraw the dialog, and "allianceDismiss" closes it.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Interfaces;
using UnityEngine;

public class AllianceBaseBuildingDetailsMediator : DialogMediator<BuildingDetails>
{
	public const string NAME = "AllianceBaseBuildingDetailsMediator";

	/// <summary>
	/// Set from the dialog data in OnDialogCreated and replaced on matching job notifications;
	/// every derived property reads it, so it must be non-null before any of them is used.
	/// </summary>
	protected BuildingVO buildingData;

	/// <summary>
	/// Reset on each dialog creation so the hospital title offset is applied once per opening, even
	/// though UpdateDialog runs again on job notifications.
	/// </summary>
	private bool hospitalTitleShifted;

	public AllianceBaseBuildingDetailsMediator()
		: base("AllianceBaseBuildingDetailsMediator", new string[5] { "AllianceBaseBuildingDetailDialog", "allianceShopDialog", "allianceResearchDialog", "allianceHospitalDialog", "allianceGrotto" })
	{
	}

	protected JobVO currentBuildingJob => AllianceBaseProxy.Instance.GetBuildingJob(buildingData.type, true);

	protected IList<JobVO> currentBuildingJobs => AllianceBaseProxy.Instance.GetBuildingJobs();

	protected List<BuildingVO> currentBuildingUnderConstruction
	{
		get
		{
			// Maps each job's slot to its BuildingVO and drops slots the proxy cannot resolve; for
			// example, two jobs where one slot is unknown give a one-item list.
			List<BuildingVO> list = new List<BuildingVO>();
			IList<JobVO> jobs = currentBuildingJobs;
			if (jobs != null)
			{
				for (int i = 0; i < jobs.Count; i++)
				{
					list.Add(AllianceBaseProxy.Instance.GetBuildingVO(jobs[i].slot));
				}
			}
			list.RemoveAll((BuildingVO build) => build == null);
			// Returns null instead of an empty list, so every caller has to null-check.
			if (list.Count <= 0)
			{
				return null;
			}
			return list;
		}
	}

	protected bool hasBuildingUnderConstruction
	{
		get
		{
			// The getter runs twice here, and the list is rebuilt from the proxy each time.
			if (currentBuildingUnderConstruction != null)
			{
				return currentBuildingUnderConstruction.Count > 0;
			}
			return false;
		}
	}

	protected bool isCurrentBuildingUnderConstruction
	{
		get
		{
			List<BuildingVO> list = currentBuildingUnderConstruction;
			if (list != null)
			{
				for (int i = 0; i < list.Count; i++)
				{
					// Matches by slot, not by type, so only this exact building counts as
					// upgrading.
					if (list[i].slot == buildingData.slot)
					{
						return true;
					}
				}
			}
			return false;
		}
	}

	protected void UpdateConstructionTime()
	{
		// The next level's build time is shown only while an upgrade is still possible and this
		// slot is not already upgrading.
		if (!isCurrentBuildingUnderConstruction && !hasReachedMaxLevel)
		{
			DialogContentComponent.ConstructionTime = nextLevelRequirements.time;
			DialogContentComponent.ConstructionTimerVisible = true;
		}
		else
		{
			DialogContentComponent.ConstructionTimerVisible = false;
		}
	}

	/// <summary>
	/// Copies type and level from the base instance's building in the same slot; stops at the first
	/// match and leaves buildingData unchanged if no slot matches.
	/// </summary>
	protected void CheckOutExistingBuilding()
	{
		List<BuildingVO> buildings = AllianceBaseProxy.Instance.AllianceBaseInstanceVO.buildings;
		foreach (BuildingVO item in buildings)
		{
			if (item.slot == buildingData.slot)
			{
				buildingData.type = item.type;
				buildingData.level = item.level;
				break;
			}
		}
	}

	protected BuildingManifestVO buildingManifest => AllianceBaseProxy.Instance.FormInfo.building_levels[buildingType];

	protected bool RequirementWithBuildingsReach => AllianceBaseProxy.Instance.CheckRequirementWithBuildings(nextLevelRequirements);

	protected bool CheckRequirementWithItems(RequirementsVO vo)
	{
		return AllianceBaseProxy.Instance.CheckRequirementWithItems(vo);
	}

	protected string buildingTranslationPrefix
	{
		get
		{
			// The proxy's string form of the type is placed between "buildings.alliance" and a
			// trailing dot to build translation keys.
			string text = AllianceBaseProxy.buildingType2string(buildingType);
			return "buildings.alliance" + text + ".";
		}
	}

	/// <summary>
	/// For example, type "Hospital" gives "alliancebase_hospital".
	/// </summary>
	protected string ThumbnailName => "alliancebase_" + buildingType.ToLower();

	protected void SetRequirementsTableData()
	{
		DialogContentComponent.SetRequirementsTableData(nextLevelRequirements, AllianceBaseProxy.Instance.AllianceBaseInstanceVO, false);
	}

	/// <summary>
	/// Level numbers start at 1 and the array at 0, so next level N reads index N-1; once N reaches
	/// the array length it clamps to the last entry. With 5 entries: level 2 reads index 2, and
	/// level 5 (next 6) reads index 4.
	/// </summary>
	protected RequirementsVO nextLevelRequirements => buildingManifestLevelRequirements[(buildingNextLevel >= buildingManifestLevelRequirements.Length) ? (buildingManifestLevelRequirements.Length - 1) : (buildingNextLevel - 1)];

	/// <summary>
	/// With 5 entries, level 5 (next 6) is max, while level 4 (next 5) is not.
	/// </summary>
	protected bool hasReachedMaxLevel => buildingManifestLevelRequirements.Length < buildingNextLevel;

	protected void OpenMoreInfoDialog()
	{
		OpenDialog("alliancebasemoreinfoDialog", buildingData);
	}

	public override IList<string> ListNotificationInterests()
	{
		// Extends the base interests with the job notifications and the alliance dismiss
		// notification.
		IList<string> list = base.ListNotificationInterests();
		list.Add("JOB_ADDED");
		list.Add("JOB_COMPLETED");
		list.Add("JOB_UPDATED");
		list.Add("allianceDismiss");
		return list;
	}

	public override void HandleDialogNotification(INotification notification)
	{
		base.HandleDialogNotification(notification);
		switch (notification.Name)
		{
		case "JOB_ADDED":
		case "JOB_COMPLETED":
		{
			JobVO jobVO = notification.Body as JobVO;
			// Only upgrade-queue jobs for this slot apply; the building is re-read by slot so the
			// dialog shows the level after the job changed.
			if (jobVO != null && jobVO.queue == "alliance_upgrade_building" && jobVO.slot == buildingData.slot)
			{
				buildingData = AllianceBaseProxy.Instance.GetBuildingVO(jobVO.slot);
				UpdateDialog();
			}
			break;
		}
		case "allianceDismiss":
			DialogsProxy.CloseCurrentDialog();
			break;
		}
	}

	protected string buildingType => buildingData.type;

	/// <summary>
	/// Level 0 means not built yet; this selects the "build" label and suppresses the opening
	/// sound.
	/// </summary>
	private bool isCreate => buildingData.level == 0;

	private int buildingLevel => buildingData.level;

	protected int buildingNextLevel => buildingLevel + 1;

	private string buildingManifestPrimaryLocation
	{
		get
		{
			if (buildingManifest.locations != null && buildingManifest.locations.Count > 0)
			{
				return buildingManifest.locations[0];
			}
			return string.Empty;
		}
	}

	protected RequirementsVO[] buildingManifestLevelRequirements => buildingManifest.levels;

	protected override void OnDialogCreated(DialogOpeningRequestVO dialogRequest)
	{
		base.OnDialogCreated(dialogRequest);
		object data = DialogContentComponent.Data;
		// buildingData has to be assigned before UpdateDialog and the other init steps, since all
		// of them read it.
		buildingData = (data as BuildingVO);
		hospitalTitleShifted = false;
		UpdateDialog();
		InitDialogHeadMenu();
		InitButtonClickHandlers();
		RegisterGuidanceObjects();
		InitSound();
	}

	protected virtual void UpdateDialog()
	{
		UpdataDialogTitle();
		UpdateConstructionTime();
		UpdateBasicDetails();
		UpdateRequirementsTable();
		UpdateConstructButton();
		UpdateInstantFinish();
		DialogContentComponent.HasSpeedupConstructionButton = false;
		DialogContentComponent.EnableConstructionButton = EnableConstructionBtn;
		// The construct button is shown only while this slot is not upgrading and the max level is
		// not reached.
		DialogContentComponent.HasConstructionButton = (!isCurrentBuildingUnderConstruction && !hasReachedMaxLevel);
		DialogContentComponent.HasDonateButton = true;
		// The description button exists only for the Shop type.
		DialogContentComponent.HasDisplayDescription = (buildingData.type == "Shop");
	}

	private bool EnableConstructionBtn
	{
		get
		{
			// Only the "overlord" and "lord" alliance roles can press it, and the full requirement
			// check must also pass.
			bool flag = playerProxy.PlayerVO.alliance_role == "overlord" || playerProxy.PlayerVO.alliance_role == "lord";
			return flag && AllianceBaseProxy.Instance.checkRequirement(nextLevelRequirements);
		}
	}

	private void UpdateSpeedUpLabel()
	{
		JobVO jobByType = CityProxy.GetInstance().City.GetJobByType(buildingData.type);
		if (jobByType != null)
		{
			DialogContentComponent.UpdateSpeedUpLabel(jobByType.IsFreeJob());
		}
	}

	private void UpdataDialogTitle()
	{
		string text = GetTranslation(buildingTranslationPrefix + "name");
		// Level 0 gets no suffix; level 3 gives the name followed by " (" plus the level
		// abbreviation, then "3)".
		if (buildingLevel > 0)
		{
			text = text + " (" + GetTranslation("common.level-abbreviation") + buildingLevel + ")";
		}
		Dialog.Title = text;
		MainDialog mainDialog = Dialog as MainDialog;
		// Shifts the hospital title 30 units left, once per dialog opening.
		if (buildingType == "Hospital" && !hospitalTitleShifted)
		{
			hospitalTitleShifted = true;
			Vector3 localPosition = mainDialog.TitleLabel.transform.localPosition;
			localPosition.x -= 30f;
			mainDialog.TitleLabel.transform.localPosition = localPosition;
		}
	}

	protected virtual void UpdateBasicDetails()
	{
		if (buildingType == "Garrison")
		{
			DialogContentComponent.Description = GetTranslation(buildingTranslationPrefix + "description-new");
		}
		else
		{
			DialogContentComponent.Description = GetTranslation(buildingTranslationPrefix + "description");
		}
		string nextLevelText;
		string nextLevelDescription;
		if (!hasReachedMaxLevel)
		{
			// Next level 1 uses the "common.level" text; higher levels use "common.next-level".
			nextLevelText = GetTranslation("common." + ((buildingNextLevel == 1) ? "level" : "next-level")) + " " + buildingNextLevel;
			int nextLevel = buildingNextLevel;
			if (buildingType == "Hospital")
			{
				string textVariant = string.Empty;
				bool sanctuaryEnabled = SanctuaryProxy.Enabled();
				// Next levels 3 and 7 use variant "03", all others "01", prefixed with "f" when
				// the sanctuary is enabled; for example next level 7 with sanctuary gives key
				// suffix "level-f03".
				textVariant = ((nextLevel == 3 || nextLevel == 7) ? (sanctuaryEnabled ? "f03" : "03") : (sanctuaryEnabled ? "f01" : "01"));
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				CSV_AllianceBase_HospitalBonus item = AllianceBaseCSV.DT_ALLIANCEBASE_HOSPITAL_BONUS.GetItem<CSV_AllianceBase_HospitalBonus>(nextLevel.ToString());
				// Converts the rate fraction to a truncated whole percent, for example 0.25 gives
				// 25 and 0.05 gives 5.
				int percent = (int)(item.resource_rate * 100f);
				dictionary.Add("percent", (percent >= 10) ? percent.ToString("00") : percent.ToString("0"));
				dictionary.Add("number", item.capacity.ToString());
				if (sanctuaryEnabled)
				{
					// This placeholder is only filled when the sanctuary is enabled.
					dictionary.Add("quntity", item.altar_stone_exchange_qty.ToString());
				}
				nextLevelDescription = DI18n.T(buildingTranslationPrefix + "level-" + textVariant, dictionary);
			}
			else if (buildingType == "Grotto")
			{
				// The buff is shown as a total multiplier in percent, for example buff 0.1 gives
				// (0.1 + 1) × 100 = 110.
				float buffPercent = (GrottoDataTables.TBuff.GetItem<CSV_GROTTO_BUFF>(nextLevel.ToString()).buff + 1f) * 100f;
				nextLevelDescription = DI18n.T(buildingTranslationPrefix + "level", new Dictionary<string, object>
				{
					{
						"value",
						buffPercent + string.Empty
					}
				});
			}
			else
			{
				// Other building types use a two-digit level key, for example next level 4 gives
				// "level-04".
				string key2 = buildingTranslationPrefix + "level-" + nextLevel.ToString("00");
				nextLevelDescription = GetTranslation(key2);
			}
			DialogContentComponent.ExpShow = false;
			DialogContentComponent.ExpCount = nextLevelRequirements.time / 60 + 1;
		}
		else
		{
			nextLevelText = GetTranslation("common.max") + " " + GetTranslation("common.level");
			nextLevelDescription = GetTranslation("common.max-level-tip");
			DialogContentComponent.ExpShow = false;
		}
		DialogContentComponent.ThumbnailName = ThumbnailName;
		DialogContentComponent.NextLevel = nextLevelText;
		DialogContentComponent.NextLevelDescription = nextLevelDescription;
		DialogContentComponent.HasDestroyButton = false;
	}

	private void UpdateRequirementsTable()
	{
		if (!hasReachedMaxLevel)
		{
			SetRequirementsTableData();
			DialogContentComponent.RequirementsTableVisible = true;
		}
		else
		{
			DialogContentComponent.RequirementsTableVisible = false;
		}
	}

	private void UpdateConstructButton()
	{
		// Later assignments override earlier ones: the label is build or upgrade, then null at max
		// level, then cancel while this slot is upgrading.
		string text = GetTranslation("common." + ((!isCreate) ? "upgrade" : "build"));
		string constructionImpossibleMessage = null;
		string constructionResourceImpossibleMessage = null;
		if (hasReachedMaxLevel)
		{
			text = null;
		}
		if (hasBuildingUnderConstruction && isCurrentBuildingUnderConstruction)
		{
			text = GetTranslation("common.cancel");
		}
		// Messages are only computed under this feature flag; the checks run buildings, then
		// resources, then the full requirement, and only the first failure sets a message.
		if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.WILD_PRODUCTION_CHANGE))
		{
			if (!RequirementWithBuildingsReach)
			{
				constructionImpossibleMessage = GetTranslation("common.requirements-not-met");
			}
			else if (!AllianceBaseProxy.Instance.CheckRequirementWithResources(nextLevelRequirements))
			{
				constructionResourceImpossibleMessage = GetTranslation("common.resources-not-met");
				// At max level no resource-shortage message is shown.
				if (hasReachedMaxLevel)
				{
					constructionResourceImpossibleMessage = null;
				}
			}
			else if (!AllianceBaseProxy.Instance.checkRequirement(nextLevelRequirements))
			{
				constructionImpossibleMessage = GetTranslation("common.requirements-not-met");
			}
		}
		DialogContentComponent.ConstructButtonLabel = text;
		DialogContentComponent.ConstructionImpossibleMessage = constructionImpossibleMessage;
		DialogContentComponent.ConstructionResourceImpossibleMessage = constructionResourceImpossibleMessage;
		UpdateRequirementLablePosition();
	}

	private bool shouldInstantPanelEnable()
	{
		return true;
	}

	protected virtual void UpdateRequirementLablePosition()
	{
		// shouldInstantPanelEnable returns true, so the label goes to y -449; -362 is the other
		// position.
		if (!shouldInstantPanelEnable())
		{
			DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition = new Vector3(DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition.x, -362f, DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition.z);
		}
		else
		{
			DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition = new Vector3(DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition.x, -449f, DialogContentComponent.ConstructionImpossibleLabel.transform.localPosition.z);
		}
	}

	private void UpdateInstantFinish()
	{
		DialogContentComponent.HasInstantPanel = false;
	}

	private void InitDialogHeadMenu()
	{
		MainDialog mainDialog = Dialog as MainDialog;
		// The go-back button appears only for an unbuilt building that is not upgrading, when the
		// dialog was opened with go-back enabled.
		if (buildingLevel <= 0 && !isCurrentBuildingUnderConstruction && mainDialog.Goback)
		{
			mainDialog.HasGoBackButton = true;
			// The check keeps OnGoBack from being subscribed twice when the dialog is created
			// again.
			if (!mainDialog.IsHandlerRegistredWithGoBackEvent(OnGoBack))
			{
				mainDialog.GoBack += OnGoBack;
			}
		}
	}

	private void OnGoBack(object sender, EventArgs e)
	{
		OpenDialog("buildingsList", null, true);
	}

	private void InitButtonClickHandlers()
	{
		// These handlers are added on every OnDialogCreated call.
		DialogContentComponent.ConstructButtonPressed += OnConstructButtonPressed;
		DialogContentComponent.MoreInfoButtonPressed += OnMoreInfoButtonPressed;
		DialogContentComponent.DonateButtonPressed += OnDonateButtonPressed;
		DialogContentComponent.DisplayDescriptionPressed += OnDisplayDescPressed;
	}

	private void OnConstructButtonPressed(object sender, EventArgs e)
	{
		// Requirements are re-checked at press time. After the upgrade request is sent the dialog
		// closes, so no redraw follows.
		if (!isCurrentBuildingUnderConstruction && AllianceBaseProxy.Instance.checkRequirement(nextLevelRequirements))
		{
			AllianceBaseProxy.Instance.UpgradeBuilding(playerProxy.PlayerVO.alliance.id, buildingData.type);
			CloseCurrentDialog();
		}
	}

	private void OnDonateButtonPressed(object sender, EventArgs e)
	{
		// Closes this dialog before opening the donation panel.
		DialogsProxy.CloseCurrentDialog();
		OpenDialog("allianceDonatePanel", null, false);
	}

	private void OnMoreInfoButtonPressed(object sender, EventArgs e)
	{
		OpenMoreInfoDialog();
	}

	private void OnDisplayDescPressed(object sender, EventArgs e)
	{
		OpenDialog("allianceShopInfo", null, false);
	}

	private void RegisterGuidanceObjects()
	{
	}

	protected virtual void InitSound()
	{
		Dialog.OpeningComplete += OpeningComplete;
	}

	private void OpeningComplete(object sender, EventArgs e)
	{
		// The sound plays only for built buildings, as "SFX/open_" plus the lowercase type. The
		// handler then unsubscribes itself; at level 0 it stays subscribed and plays nothing.
		if (!isCreate)
		{
			(Facade.RetrieveProxy("sound") as SoundProxy).PlaySound("SFX/open_" + buildingType.ToLower());
			Dialog.OpeningComplete -= OpeningComplete;
		}
	}

	private static string GetTranslation(string key)
	{
		// Keys are lowercased before lookup, so mixed-case building types map to lowercase keys.
		return DI18n.T(key.ToLower());
	}

	protected PlayerProxy playerProxy => Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;

	protected void OpenDialog(string dialogID, object data = null, bool goBack = false)
	{
		DialogsProxy.OpenDialog(dialogID, data, goBack);
	}
}
