/*
 * Turns a quest's configured target, or a missing-resource prompt, into navigation: switching
 * scenes, opening dialogs, or moving the camera to a building slot and highlighting it.
 * SetTaskGuidance and ResourceLackGoTo are the entry points. They first set the shared flags
 * (Utils.WhesherTaskGuidance, IsDragonType, IsDragonArmor) and the stored guidanceTaskVO or
 * armorTypeVO, then call a routing method. When a scene has to change first, the routing method
 * only starts the switch. CityFieldslotBuildComplate, DragonKeepFeedType and DragonKeepArmorType
 * can later finish the job from that stored state, so the state must be set before the routing
 * call.
 */
using PrivetorUtilities;
using PureMVC.Patterns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A single shared instance reached through Instance holds the pending guidance state between a
/// scene switch and the follow-up highlight.
/// </summary>
public class GuidanceTaskMeditor
{
	/// <summary>
	/// Created on the first read of Instance and then reused.
	/// </summary>
	private static GuidanceTaskMeditor _instance;

	/// <summary>
	/// Only ever set to true in this class, by OpenResearchDialog and the research branch of
	/// ResourceLackGoTo.
	/// </summary>
	public bool istResearchTypeInfo;

	/// <summary>
	/// Dragon whose keep dialog DragonKeepFeedType opens; assign it before DragonKeepType.
	/// </summary>
	public string dragonType = string.Empty;

	/// <summary>
	/// Set by SetDragonFeedFlag; DragonKeepFeedType acts on it only once and then clears it.
	/// </summary>
	public bool IsDragonType;

	/// <summary>
	/// Set by SetDragonArmorFlag; DragonKeepArmorType and DragonArmorType clear it after acting.
	/// </summary>
	public bool IsDragonArmor;

	/// <summary>
	/// Result of the most recent empty-slot search: true only when a slot was found and
	/// highlighted. When it is false, a localized error popup is shown.
	/// </summary>
	private bool buildsEmpty;

	public bool IstArmorView;

	/// <summary>
	/// Written with the research name just before OpenResearchDialog is called.
	/// </summary>
	public string researchType = string.Empty;

	/// <summary>
	/// The pending build or update task. Its taskType selects the branch in
	/// CityFieldslotBuildComplate, and the focus callbacks check its taskItemType to decide whether
	/// to drop the guidance flag.
	/// </summary>
	private TaskGuidanceYieldVO guidanceTaskVO;

	/// <summary>
	/// Dragon and armor slot used by DragonKeepArmorType and DragonArmorType; replaced by each
	/// SetArmorTypeVO call.
	/// </summary>
	private DragonKeepArmorVO armorTypeVO;

	public QuestVO taskGuidanceRunningVO;

	public ResourceLackVO resourceVO;

	public static GuidanceTaskMeditor Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GuidanceTaskMeditor();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Opens the Garrison troop dialog at the given troop. With no Garrison in the city, it
	/// switches to guidance for building one.
	/// </summary>
	public void OpenTroopTrainPanel(string troopType)
	{
		if (CityProxy.GetInstance().City.GetBuildingByType("Garrison") == null)
		{
			Utils.WhesherTaskGuidance = true;
			// A fresh task record is needed here because BuildingOrUpdateOfIslandAndCity writes
			// guidanceTaskVO.taskItemType when no building of that type exists yet.
			guidanceTaskVO = new TaskGuidanceYieldVO();
			guidanceTaskVO.taskType = "CityAndIsland";
			guidanceTaskVO.buildType = "Garrison";
			guidanceTaskVO.taskItemType = "build";
			BuildingOrUpdateOfIslandAndCity("Garrison", "build");
		}
		else
		{
			DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["target"] = "player";
			// The dialog is opened on the city's Garrison building. The troop mediator is fetched
			// only after this call and then pointed at the requested troop.
			dialogsProxy.OpenDialog("troopDialog", CityProxy.GetInstance().City.GetBuildingByType("Garrison"), false);
			TroopDialogMediator troopDialogMediator = (TroopDialogMediator)Facade.Instance.RetrieveMediator("troopDialogMediator");
			troopDialogMediator.OpenTroopInfo(troopType);
		}
	}

	/// <summary>
	/// Opens the city status dialog, then asks its mediator to show the tax panel.
	/// </summary>
	public void OpenCityStatusTaxPanel()
	{
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
		dialogsProxy.OpenDialog("cityStatusDialog");
		CityStatusDialogMediator cityStatusDialogMediator = (CityStatusDialogMediator)Facade.Instance.RetrieveMediator("cityStatusDialogMediator");
		cityStatusDialogMediator.DialogContentOpenTaxPanel();
	}

	/// <summary>
	/// Opens the quests dialog and jumps straight to its campaign map.
	/// </summary>
	public void OpenQuestFightDialog()
	{
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
		dialogsProxy.OpenDialog("quests");
		QuestsDialogMediator questsDialogMediator = (QuestsDialogMediator)Facade.Instance.RetrieveMediator("questsDialog");
		questsDialogMediator.openCampaignMapDirectly();
	}

	/// <summary>
	/// The guidance flag is raised before the dialog opens, so it is already set while the dialog
	/// handles the open.
	/// </summary>
	public void OpenGeneralDialog()
	{
		Utils.WhesherTaskGuidance = true;
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
		dialogsProxy.OpenDialog("generalDlg", CityProxy.GetInstance().City.GetBuildingByType("OfficerQuarter"), false);
	}

	public void OpenMusterPointDialog()
	{
		Utils.WhesherTaskGuidance = true;
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
		dialogsProxy.OpenDialog("musterPointDialog", CityProxy.GetInstance().City.GetBuildingByType("MusterPoint"), false);
	}

	public void OpenWallDialog()
	{
		Utils.WhesherTaskGuidance = true;
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
		dialogsProxy.OpenDialog("wallDialog", CityProxy.GetInstance().City.GetBuildingByType("Wall"), false);
	}

	public void OpenFortressDialog()
	{
		Utils.WhesherTaskGuidance = true;
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
		dialogsProxy.OpenDialog("fortressDlg", CityProxy.GetInstance().City.GetBuildingByType("Fortress"), false);
	}

	public void OpenScienceCenterDialog()
	{
		Utils.WhesherTaskGuidance = true;
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
		dialogsProxy.OpenDialog("researchDialog", CityProxy.GetInstance().City.GetBuildingByType("ScienceCenter"), false);
	}

	/// <summary>
	/// Opens the player info dialog; it does not touch the guidance flag.
	/// </summary>
	public void OpenPlayerInfoDialog()
	{
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
		dialogsProxy.OpenDialog("playerInfo");
	}

	/// <summary>
	/// Opens the no-alliance UI and logs the step. It then broadcasts "checkAlliance" and resets
	/// the static AllianceProxy.CurrentJoinAllianceBI counter to 0.
	/// </summary>
	public void OpenNoAllianceDialog()
	{
		AllianceProxy allianceProxy = (AllianceProxy)Facade.Instance.RetrieveProxy("AllianceProxy");
		allianceProxy.OpenNoAllianceUI();
		allianceProxy.SaveAllianceStepLogs("chrome_enter_alliance");
		ApplicationFacade.Instance.SendNotification("checkAlliance");
		AllianceProxy.CurrentJoinAllianceBI = 0;
	}

	/// <summary>
	/// Opens the shop dialog, then switches the shop to page index 1.
	/// </summary>
	public void OpenItemShopDialog()
	{
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
		dialogsProxy.OpenDialog("shopDialog");
		ShopDialogMeditor shopDialogMeditor = (ShopDialogMeditor)Facade.Instance.RetrieveMediator("shopDLG");
		shopDialogMeditor.ShopDLG.OpenCurrentPage(1);
	}

	public void OpenShopDialog()
	{
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
		dialogsProxy.OpenDialog("shopDialog");
	}

	/// <summary>
	/// Sets istResearchTypeInfo before opening the research dialog on the ScienceCenter building,
	/// so the flag is already up during the open.
	/// </summary>
	public void OpenResearchDialog()
	{
		istResearchTypeInfo = true;
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
		dialogsProxy.OpenDialog("researchDialog", CityProxy.GetInstance().City.GetBuildingByType("ScienceCenter"), false);
	}

	/// <summary>
	/// Opens the same research dialog as OpenResearchDialog but leaves istResearchTypeInfo
	/// unchanged.
	/// </summary>
	public void OpenResearchNeedDialog(string buildingType)
	{
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
		dialogsProxy.OpenDialog("researchDialog", CityProxy.GetInstance().City.GetBuildingByType("ScienceCenter"), false);
	}

	/// <summary>
	/// Opens the Fortress dialog on the city's Fortress building.
	/// </summary>
	public void OpenFortressNeedDialog(string buildingType)
	{
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
		dialogsProxy.OpenDialog("fortressDlg", CityProxy.GetInstance().City.GetBuildingByType("Fortress"), false);
	}

	/// <summary>
	/// Clears guidance, then uses the transition that matches the current scene. If already on the
	/// world map, no branch matches and nothing happens.
	/// </summary>
	public void SwitchMapFromTaskGuidance()
	{
		Utils.WhesherTaskGuidance = false;
		if (SceneSwitch.IsInCity())
		{
			((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToMap();
		}
		else if (SceneSwitch.IsInDragonIsland())
		{
			((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToMapFromIsland();
		}
		else if (SceneSwitch.IsInWorldBoss())
		{
			((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToMapFromWorldBoss();
		}
		else if (SceneSwitch.IsInAllianceBase())
		{
			((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToMapFromAllianceBase();
		}
	}

	/// <summary>
	/// Opens the city status dialog with no panel selected.
	/// </summary>
	public void OpenCityStatusPanel()
	{
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
		dialogsProxy.OpenDialog("cityStatusDialog");
	}

	/// <summary>
	/// When the general tutorial is done, the dialog opens with the guidance flag raised. Without
	/// isUpdateAndMerge, it then jumps to the general page and drops the flag again. Before the
	/// tutorial is done, the flag is cleared first so the dialog opens without guidance.
	/// </summary>
	public void GeneralsType(bool isUpdateAndMerge = false)
	{
		DialogsProxy dialogsProxy = (DialogsProxy)Facade.Instance.RetrieveProxy("dialogs");
		if (((PlayerProxy)Facade.Instance.RetrieveProxy("PlayerProxy")).PlayerVO.general_fte_complete)
		{
			dialogsProxy.OpenDialog("generalDlg", CityProxy.GetInstance().City.GetBuildingByType("OfficerQuarter"), false);
			Utils.WhesherTaskGuidance = true;
			if (!isUpdateAndMerge)
			{
				GeneralDialogMediator generalDialogMediator = (GeneralDialogMediator)Facade.Instance.RetrieveMediator("generalDialog");
				generalDialogMediator.SetGeneralCurrentPage();
				Utils.WhesherTaskGuidance = false;
			}
		}
		else
		{
			Utils.WhesherTaskGuidance = false;
			dialogsProxy.OpenDialog("generalDlg", CityProxy.GetInstance().City.GetBuildingByType("OfficerQuarter"), false);
		}
	}

	/// <summary>
	/// Only opens the keep when already in the city. From any other scene it just starts the switch
	/// to the city. IsDragonType stays set, so a later DragonKeepFeedType call can still open the
	/// keep.
	/// </summary>
	public void DragonKeepType()
	{
		if (SceneSwitch.IsInDragonIsland())
		{
			((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToCityFromIsland();
		}
		else if (SceneSwitch.IsInAllianceBase())
		{
			((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToCityFromAllianceBaseHome();
		}
		else if (SceneSwitch.IsInWorldMap())
		{
			((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToCity();
		}
		else if (SceneSwitch.IsInWorldBoss())
		{
			((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToCityFromWorldBoss();
		}
		else if (SceneSwitch.IsInCity())
		{
			DragonKeepFeedType();
		}
	}

	/// <summary>
	/// Opens the keep for dragonType at tab 0 and then selects page index 2. The flag is cleared
	/// afterwards, so each SetDragonFeedFlag yields at most one opening.
	/// </summary>
	public void DragonKeepFeedType()
	{
		if (IsDragonType)
		{
			DragonKeepProxy.Instance.OpenDragonKeepDialog(dragonType, 0);
			DragonKeepDialogXMediator dragonKeepDialogXMediator = (DragonKeepDialogXMediator)Facade.Instance.RetrieveMediator("DragonKeepDialogX");
			dragonKeepDialogXMediator.dragonKeepDialogX.tabPanel.OpenPageAt(2, null);
			IsDragonType = false;
		}
	}

	/// <summary>
	/// Armor counterpart of DragonKeepType: outside the city it only switches scene and leaves
	/// IsDragonArmor set for DragonKeepArmorType.
	/// </summary>
	public void DragonKeepTypeArmor()
	{
		if (SceneSwitch.IsInDragonIsland())
		{
			((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToCityFromIsland();
		}
		else if (SceneSwitch.IsInAllianceBase())
		{
			((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToCityFromAllianceBaseHome();
		}
		else if (SceneSwitch.IsInWorldMap())
		{
			((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToCity();
		}
		else if (SceneSwitch.IsInWorldBoss())
		{
			((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToCityFromWorldBoss();
		}
		else if (SceneSwitch.IsInCity())
		{
			DragonKeepArmorType();
		}
	}

	/// <summary>
	/// With a named armor piece, it opens that dragon's keep dialog. With no armor piece, it
	/// highlights a fixed city slot chosen by dragon type through ShowGuidanceMask. A dragon
	/// outside the four listed cases gets nothing. In every path where IsDragonArmor was set, all
	/// guidance flags are cleared.
	/// </summary>
	public void DragonKeepArmorType()
	{
		if (IsDragonArmor)
		{
			if (armorTypeVO != null)
			{
				// Armor quests pass a piece such as "claw". Egg and first-keep quests call
				// SetArmorTypeVO without one and take the else branch.
				if (armorTypeVO.armorType != string.Empty)
				{
					DragonKeepProxy.Instance.OpenDragonKeepDialog(armorTypeVO.dragonType, 0);
				}
				else
				{
					switch (armorTypeVO.dragonType)
					{
					case "WaterDragon":
						ShowGuidanceMask(31);
						break;
					case "NightshadeDragon":
						ShowGuidanceMask(32);
						break;
					case "EarthDragon":
						ShowGuidanceMask(33);
						break;
					case "FireDragon":
						ShowGuidanceMask(34);
						break;
					}
				}
			}
			IsDragonArmor = false;
			Utils.WhesherTaskGuidance = false;
			IsDragonType = false;
		}
	}

	/// <summary>
	/// Picks the keep dialog widget for armorTypeVO.armorType ("body" maps to the chest widget). It
	/// then focuses the city view on that widget's "icon" child. armorTypeVO must already be set.
	/// An unrecognized armor type focuses nothing but still clears IsDragonArmor.
	/// </summary>
	public void DragonArmorType()
	{
		DragonKeepDialogXMediator dragonKeepDialogXMediator = (DragonKeepDialogXMediator)Facade.Instance.RetrieveMediator("DragonKeepDialogX");
		switch (armorTypeVO.armorType)
		{
		case "claw":
		{
			Transform transform = dragonKeepDialogXMediator.dragonKeepDialogX.claw.transform.Find("icon").transform;
			if (transform != null)
			{
				SetRenderSlotLocation(transform);
			}
			break;
		}
		case "body":
		{
			Transform transform = dragonKeepDialogXMediator.dragonKeepDialogX.chest.transform.Find("icon").transform;
			if (transform != null)
			{
				SetRenderSlotLocation(transform);
			}
			break;
		}
		case "tail":
		{
			Transform transform = dragonKeepDialogXMediator.dragonKeepDialogX.tail.transform.Find("icon").transform;
			if (transform != null)
			{
				SetRenderSlotLocation(transform);
			}
			break;
		}
		case "helmet":
		{
			Transform transform = dragonKeepDialogXMediator.dragonKeepDialogX.helmet.transform.Find("icon").transform;
			if (transform != null)
			{
				SetRenderSlotLocation(transform);
			}
			break;
		}
		}
		IsDragonArmor = false;
	}

	/// <summary>
	/// Moves the city camera to the armor icon. Once the focus finishes, it sends
	/// "opendialog_guidance_task" with whetherNgui true, because the target is a UI element, and
	/// then ends guidance.
	/// </summary>
	private void SetRenderSlotLocation(Transform dragonAmor)
	{
		CityMeditor cityMeditor = (CityMeditor)Facade.Instance.RetrieveMediator("cityview");
		TaskGuidanceVO taskVO = new TaskGuidanceVO();
		taskVO.goTarget = dragonAmor.gameObject;
		taskVO.whetherNgui = true;
		Action doAfterFocus = delegate
		{
			ApplicationFacade.Instance.SendNotification("opendialog_guidance_task", taskVO);
			Utils.WhesherTaskGuidance = false;
		};
		cityMeditor.GetCityView().FocusOnTransfrom(dragonAmor, 1f, 1f, 0.5f, doAfterFocus);
	}

	/// <summary>
	/// Returns the highest-level building of this type that is below the city's top level for that
	/// type. Example: levels 3, 5, 5 with top level 5 return the level-3 building. It returns null
	/// when the list is empty or every building is at the top level. Callers treat null as "build a
	/// new one". Ties go to the first in list order because the comparison is strict.
	/// </summary>
	private BuildingVO GetViewTypeByBuildTypeMaxLevel(string buildingType)
	{
		int num = 0;
		int buildingTopLevel = CityProxy.instance.City.GetBuildingTopLevel(buildingType);
		BuildingVO result = null;
		List<BuildingVO> buildingListByType = CityProxy.instance.City.GetBuildingListByType(buildingType);
		for (int i = 0; i < buildingListByType.Count; i++)
		{
			// Because num starts at 0 and the test is strict, a building at level 0 is never
			// chosen.
			if (buildingListByType[i].level != buildingTopLevel && buildingListByType[i].level > num)
			{
				num = buildingListByType[i].level;
				result = buildingListByType[i];
			}
		}
		return result;
	}

	/// <summary>
	/// Returns true when the current scene name contains viewType, ignoring case. On the world map
	/// it always returns false. Example: scene "WaterDragon_island" with "waterdragon" gives true.
	/// </summary>
	public bool EnterSwitchView(string viewType)
	{
		if (SceneSwitch.IsInWorldMap())
		{
			return false;
		}
		if (MainContainer.Instance.sceneSwitch.CurSceneName.ToLower().Contains(viewType.ToLower()))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Field buildings use city-view slot indices offset by 100, the same range ViewSlotField
	/// scans. Example: slot 3 becomes index 103. With no building, it searches for an empty field
	/// slot instead.
	/// </summary>
	public void UpdateBuildSlot(BuildingVO buildVO)
	{
		if (buildVO != null)
		{
			ShowGuidanceUpdateMask(100 + buildVO.slot);
		}
		else
		{
			ViewSlotField();
		}
	}

	/// <summary>
	/// Scans city-view slots 100 to 134 and highlights the first one that exists and is empty. If
	/// none is found, guidance ends and the "quest.error1.goto" popup appears.
	/// </summary>
	public void ViewSlotField()
	{
		CityMeditor cityMeditor = (CityMeditor)Facade.Instance.RetrieveMediator("cityview");
		buildsEmpty = false;
		for (int i = 100; i < 135; i++)
		{
			GameObject slot = cityMeditor.GetCityView().GetSlot(i);
			if (slot != null)
			{
				if (cityMeditor.IsEmptySlot(i))
				{
					ShowGuidanceMask(i);
					buildsEmpty = true;
					break;
				}
			}
			else
			{
				buildsEmpty = false;
			}
		}
		if (!buildsEmpty)
		{
			Utils.WhesherTaskGuidance = false;
			ConfirmationVO data = new ConfirmationVO(DI18n.T("quest.error1.goto"), DI18n.T("confirm.error.title"));
			ApplicationFacade.Instance.PopupConfirmDialog(data);
			buildsEmpty = false;
		}
	}

	/// <summary>
	/// Same search as ViewSlotField, but over inner city slots 6 through CITY_MAX_BUILDING_SLOT
	/// inclusive, with the same error popup when nothing is free.
	/// </summary>
	public void ViewSlotLocationNoIsland()
	{
		CityMeditor cityMeditor = (CityMeditor)Facade.Instance.RetrieveMediator("cityview");
		for (int i = 6; i <= BuildingConstants.CITY_MAX_BUILDING_SLOT; i++)
		{
			GameObject slot = cityMeditor.GetCityView().GetSlot(i);
			if (slot != null)
			{
				if (cityMeditor.IsEmptySlot(i))
				{
					ShowGuidanceMask(i);
					buildsEmpty = true;
					break;
				}
				buildsEmpty = false;
			}
			else
			{
				buildsEmpty = false;
			}
		}
		if (!buildsEmpty)
		{
			Utils.WhesherTaskGuidance = false;
			ConfirmationVO data = new ConfirmationVO(DI18n.T("quest.error1.goto"), DI18n.T("confirm.error.title"));
			ApplicationFacade.Instance.PopupConfirmDialog(data);
			buildsEmpty = false;
		}
	}

	/// <summary>
	/// Highlights the first empty resource slot on the named dragon's island. The name is used both
	/// as part of the mediator key "&lt;dragonType&gt;_island" and, lower-cased, in the switch.
	/// Water and fire scan slots 0 to 7. Earth and nightshade scan 0 to 3 and then 10 to 13.
	/// Finding nothing, an unknown dragon, or a missing mediator all end silently, with no popup
	/// and no change to buildsEmpty.
	/// </summary>
	public void IslandEmptySlotAniNoisCurrency(string dragonType)
	{
		DragonIslandMediator dragonIslandMediator = (DragonIslandMediator)ApplicationFacade.Instance.RetrieveMediator(dragonType + "_island");
		if (dragonIslandMediator != null)
		{
			switch (dragonType.ToLower())
			{
			case "waterdragon":
				for (int n = 0; n < 8; n++)
				{
					if (dragonIslandMediator.IsEmptySlotByLocation(n, "WaterDragon"))
					{
						ShowWaterGuidanceMask(n, dragonIslandMediator);
						break;
					}
				}
				break;
			case "earthdragon":
			{
				bool foundEmptySlot = false;
				for (int m = 0; m < 4; m++)
				{
					if (dragonIslandMediator.IsEmptySlotByLocation(m, "EarthDragon"))
					{
						ShowWaterGuidanceMask(m, dragonIslandMediator);
						foundEmptySlot = true;
						break;
					}
				}
				if (!foundEmptySlot)
				{
					for (int k = 10; k < 14; k++)
					{
						if (dragonIslandMediator.IsEmptySlotByLocation(k, "EarthDragon"))
						{
							ShowWaterGuidanceMask(k, dragonIslandMediator);
							break;
						}
					}
				}
				break;
			}
			case "nightshadedragon":
			{
				bool flag = false;
				for (int j = 0; j < 4; j++)
				{
					if (dragonIslandMediator.IsEmptySlotByLocation(j, "NightshadeDragon"))
					{
						ShowWaterGuidanceMask(j, dragonIslandMediator);
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					for (int i = 10; i < 14; i++)
					{
						if (dragonIslandMediator.IsEmptySlotByLocation(i, "NightshadeDragon"))
						{
							ShowWaterGuidanceMask(i, dragonIslandMediator);
							break;
						}
					}
				}
				break;
			}
			case "firedragon":
				for (int l = 0; l < 8; l++)
				{
					if (dragonIslandMediator.IsEmptySlotByLocation(l, "FireDragon"))
					{
						ShowWaterGuidanceMask(l, dragonIslandMediator);
						break;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Finds and highlights the first empty slot for the view returned by
	/// CityMeditor.SetCurrentEmptyCityView. The city case scans 6 through CITY_MAX_BUILDING_SLOT.
	/// Water scans island slots 8 to 11 and fire scans 8 to 19. Earth and nightshade scan 4 to 9
	/// and, only if their island slots are not locked, 14 to 19. Any miss ends guidance with the
	/// error popup.
	/// </summary>
	public void CommonBuildEmptySlotAni(string viewType)
	{
		CityMeditor cityMeditor = (CityMeditor)Facade.Instance.RetrieveMediator("cityview");
		buildsEmpty = false;
		switch (viewType.ToLower())
		{
		case "city":
			for (int slot = 6; slot <= BuildingConstants.CITY_MAX_BUILDING_SLOT; slot++)
			{
				if (cityMeditor.IsEmptySlot(slot))
				{
					ShowGuidanceMask(slot);
					buildsEmpty = true;
					break;
				}
			}
			break;
		case "waterdragon":
		{
			// The island mediator key is built from viewType as passed in, and
			// GetViewNameByBuildVO maps only lower-case names.
			DragonIslandMediator dragonIslandMediator4 = (DragonIslandMediator)ApplicationFacade.Instance.RetrieveMediator(GetViewNameByBuildVO(viewType) + "_island");
			for (int i = 8; i < 12; i++)
			{
				if (dragonIslandMediator4.IsEmptySlotByLocation(i, "WaterDragon"))
				{
					ShowWaterGuidanceMask(i, dragonIslandMediator4);
					buildsEmpty = true;
					break;
				}
			}
			break;
		}
		case "earthdragon":
		{
			DragonIslandMediator dragonIslandMediator3 = (DragonIslandMediator)ApplicationFacade.Instance.RetrieveMediator(GetViewNameByBuildVO(viewType) + "_island");
			bool flag = false;
			for (int j = 4; j < 10; j++)
			{
				if (dragonIslandMediator3.IsEmptySlotByLocation(j, "EarthDragon"))
				{
					ShowWaterGuidanceMask(j, dragonIslandMediator3);
					flag = true;
					buildsEmpty = true;
					break;
				}
			}
			// The second range is tried only when the first found nothing and DragonProxy reports
			// this island's extra slots as unlocked.
			if (!DragonProxy.Instance.IsDragonIslandSlotLocked("EarthDragon") && !flag)
			{
				for (int k = 14; k < 20; k++)
				{
					if (dragonIslandMediator3.IsEmptySlotByLocation(k, "EarthDragon"))
					{
						ShowWaterGuidanceMask(k, dragonIslandMediator3);
						buildsEmpty = true;
						break;
					}
				}
			}
			break;
		}
		case "nightshadedragon":
		{
			DragonIslandMediator dragonIslandMediator2 = (DragonIslandMediator)ApplicationFacade.Instance.RetrieveMediator(GetViewNameByBuildVO(viewType) + "_island");
			bool foundEmptySlot = false;
			for (int l = 4; l < 10; l++)
			{
				if (dragonIslandMediator2.IsEmptySlotByLocation(l, "NightshadeDragon"))
				{
					ShowWaterGuidanceMask(l, dragonIslandMediator2);
					foundEmptySlot = true;
					buildsEmpty = true;
					break;
				}
			}
			if (!DragonProxy.Instance.IsDragonIslandSlotLocked("NightshadeDragon") && !foundEmptySlot)
			{
				for (int m = 14; m < 20; m++)
				{
					if (dragonIslandMediator2.IsEmptySlotByLocation(m, "NightshadeDragon"))
					{
						ShowWaterGuidanceMask(m, dragonIslandMediator2);
						buildsEmpty = true;
						break;
					}
				}
			}
			break;
		}
		case "firedragon":
		{
			DragonIslandMediator dragonIslandMediator = (DragonIslandMediator)ApplicationFacade.Instance.RetrieveMediator(GetViewNameByBuildVO(viewType) + "_island");
			for (int n = 8; n < 20; n++)
			{
				if (dragonIslandMediator.IsEmptySlotByLocation(n, "FireDragon"))
				{
					ShowWaterGuidanceMask(n, dragonIslandMediator);
					buildsEmpty = true;
					break;
				}
			}
			break;
		}
		}
		if (!buildsEmpty)
		{
			Utils.WhesherTaskGuidance = false;
			ConfirmationVO data = new ConfirmationVO(DI18n.T("quest.error1.goto"), DI18n.T("confirm.error.title"));
			ApplicationFacade.Instance.PopupConfirmDialog(data);
			buildsEmpty = false;
		}
	}

	/// <summary>
	/// Shared slot highlighter for every dragon island, not only water. A slot with no MainRenderer
	/// is skipped. HitEffect starts at once while the camera focuses. The notification is sent only
	/// after the focus completes. Guidance ends there only for build tasks, so update tasks keep
	/// the flag raised.
	/// </summary>
	public void ShowWaterGuidanceMask(int i, DragonIslandMediator islandMediator)
	{
		BuildingSlot component = islandMediator.DragonIsland.GetSlot(i).GetComponent<BuildingSlot>();
		if (!(component.MainRenderer == null))
		{
			TaskGuidanceVO taskVO = new TaskGuidanceVO();
			taskVO.goTarget = component.gameObject;
			taskVO.whetherNgui = false;
			Action doAfterFocus = delegate
			{
				ApplicationFacade.Instance.SendNotification("opendialog_guidance_task", taskVO);
				if (guidanceTaskVO != null && guidanceTaskVO.taskItemType == "build")
				{
					Utils.WhesherTaskGuidance = false;
				}
			};
			islandMediator.DragonIsland.FocusOn(component.transform, 0.7f, 0.1f, 0.5f, doAfterFocus);
			component.HitEffect();
		}
	}

	/// <summary>
	/// City-view version of ShowWaterGuidanceMask. It uses the same skip on a missing renderer and
	/// the same focus callback.
	/// </summary>
	public void ShowGuidanceMask(int i)
	{
		CityMeditor cityMeditor = (CityMeditor)Facade.Instance.RetrieveMediator("cityview");
		BuildingSlot component = cityMeditor.GetCityView().GetSlot(i).GetComponent<BuildingSlot>();
		if (!(component.MainRenderer == null))
		{
			// A slot whose slotId is 1 is not focused. The wall dialog opens directly and guidance
			// ends.
			if (component.slotId == 1)
			{
				OpenWallDialog();
				Utils.WhesherTaskGuidance = false;
				return;
			}
			TaskGuidanceVO taskVO = new TaskGuidanceVO();
			taskVO.goTarget = component.gameObject;
			taskVO.whetherNgui = false;
			Action doAfterFocus = delegate
			{
				ApplicationFacade.Instance.SendNotification("opendialog_guidance_task", taskVO);
				if (guidanceTaskVO != null && guidanceTaskVO.taskItemType == "build")
				{
					Utils.WhesherTaskGuidance = false;
				}
			};
			cityMeditor.GetCityView().FocusOn(component.transform, 0.7f, 0.1f, 0.5f, doAfterFocus);
			component.HitEffect();
		}
	}

	/// <summary>
	/// Like ShowGuidanceMask but for upgrades: no slotId 1 shortcut and no HitEffect, only the
	/// camera focus and the notification.
	/// </summary>
	public void ShowGuidanceUpdateMask(int i)
	{
		CityMeditor cityMeditor = (CityMeditor)Facade.Instance.RetrieveMediator("cityview");
		BuildingSlot component = cityMeditor.GetCityView().GetSlot(i).GetComponent<BuildingSlot>();
		if (!(component.MainRenderer == null))
		{
			TaskGuidanceVO taskVO = new TaskGuidanceVO();
			taskVO.goTarget = component.gameObject;
			taskVO.whetherNgui = false;
			Action doAfterFocus = delegate
			{
				ApplicationFacade.Instance.SendNotification("opendialog_guidance_task", taskVO);
				if (guidanceTaskVO != null && guidanceTaskVO.taskItemType == "build")
				{
					Utils.WhesherTaskGuidance = false;
				}
			};
			cityMeditor.GetCityView().FocusOn(component.transform, 0.7f, 0.1f, 0.5f, doAfterFocus);
		}
	}

	/// <summary>
	/// Reports whether the dragon's area in the city view has a free slot, without highlighting
	/// anything. It expects lower-case dragon names and returns false for any other name. Earth and
	/// nightshade check slots 10 to 13 before 0 to 3. This order only changes which check stops the
	/// search, not the result.
	/// </summary>
	public bool SetDragonIslandSlotEmpty(string DragonType)
	{
		bool result = false;
		bool flag = false;
		CityMeditor cityMeditor = (CityMeditor)Facade.Instance.RetrieveMediator("cityview");
		switch (DragonType)
		{
		case "waterdragon":
			for (int k = 0; k < 8; k++)
			{
				if (cityMeditor.IsEmptySlotByCityView(k, "waterdragon"))
				{
					result = true;
					break;
				}
			}
			break;
		case "earthdragon":
			for (int i = 10; i < 14; i++)
			{
				if (cityMeditor.IsEmptySlotByCityView(i, "earthdragon"))
				{
					result = true;
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				for (int m = 0; m < 4; m++)
				{
					if (cityMeditor.IsEmptySlotByCityView(m, "earthdragon"))
					{
						result = true;
						break;
					}
				}
			}
			break;
		case "nightshadedragon":
			for (int j = 10; j < 14; j++)
			{
				if (cityMeditor.IsEmptySlotByCityView(j, "nightshadedragon"))
				{
					result = true;
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				for (int l = 0; l < 4; l++)
				{
					if (cityMeditor.IsEmptySlotByCityView(l, "nightshadedragon"))
					{
						result = true;
						break;
					}
				}
			}
			break;
		case "firedragon":
			for (int n = 0; n < 8; n++)
			{
				if (cityMeditor.IsEmptySlotByCityView(n, "firedragon"))
				{
					result = true;
					break;
				}
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Decides between building and upgrading a field resource. No upgradable building forces
	/// "build", which ends guidance and searches field slots. Otherwise guidance stays raised and
	/// the chosen building's field slot is focused.
	/// </summary>
	private void CityFieldSlotBuild(string buildType, string taskType)
	{
		BuildingVO buildingVO = GetViewTypeByBuildTypeMaxLevel(buildType);
		if (buildingVO == null)
		{
			taskType = "build";
		}
		if (taskType == "build")
		{
			Utils.WhesherTaskGuidance = false;
			ViewSlotField();
		}
		else
		{
			Utils.WhesherTaskGuidance = true;
			UpdateBuildSlot(buildingVO);
		}
	}

	/// <summary>
	/// Focuses an existing building. A "city" location uses the city view. Any other location is
	/// read as a lower-case dragon name whose island mediator is "&lt;Name&gt;_island". buildVO
	/// must not be null.
	/// </summary>
	private void CityLocalSlotBuildUpdate(BuildingVO buildVO)
	{
		if (buildVO.location == "city")
		{
			ShowGuidanceMask(buildVO.slot);
			return;
		}
		DragonIslandMediator islandMediator = (DragonIslandMediator)ApplicationFacade.Instance.RetrieveMediator(GetViewNameByBuildVO(buildVO.location) + "_island");
		ShowWaterGuidanceMask(buildVO.slot, islandMediator);
	}

	/// <summary>
	/// Maps a lower-case dragon name to the capitalized form used in mediator and scene names, e.g.
	/// "firedragon" becomes "FireDragon". Any other input gives an empty string.
	/// </summary>
	private string GetViewNameByBuildVO(string type)
	{
		string result = string.Empty;
		switch (type)
		{
		case "waterdragon":
			result = "WaterDragon";
			break;
		case "earthdragon":
			result = "EarthDragon";
			break;
		case "nightshadedragon":
			result = "NightshadeDragon";
			break;
		case "firedragon":
			result = "FireDragon";
			break;
		}
		return result;
	}

	/// <summary>
	/// A view name found inside "cityview", such as "city", counts as unlocked without asking
	/// DragonProxy. Otherwise, ownership of the mapped dragon decides. Example: "waterdragon" asks
	/// IsHaveDragon("WaterDragon").
	/// </summary>
	private bool IsDragonUnlocked(string dragonType)
	{
		if ("cityview".ToLower().Contains(dragonType.ToLower()))
		{
			return true;
		}
		return ((DragonProxy)ApplicationFacade.Instance.RetrieveProxy("DragonProxy")).IsHaveDragon(GetViewNameByBuildVO(dragonType));
	}

	/// <summary>
	/// Routes buildings that can sit in the city or on an island. guidanceTaskVO must be set first,
	/// because it is written when nothing is upgradable. For building, the target view comes from
	/// SetCurrentEmptyCityView. A locked dragon view shows the "quest.error2.goto" popup. If the
	/// player is not in that view yet, only the scene switch starts, and CityFieldslotBuildComplate
	/// can finish the highlight later from the stored task.
	/// </summary>
	public void BuildingOrUpdateOfIslandAndCity(string buildType, string taskType)
	{
		CityMeditor cityMeditor = (CityMeditor)Facade.Instance.RetrieveMediator("cityview");
		BuildingVO buildingVO = GetViewTypeByBuildTypeMaxLevel(buildType);
		if (buildingVO == null)
		{
			taskType = "build";
			guidanceTaskVO.taskItemType = "build";
		}
		if (taskType == "build")
		{
			if (IsDragonUnlocked(cityMeditor.SetCurrentEmptyCityView()))
			{
				if (EnterSwitchView(cityMeditor.SetCurrentEmptyCityView()))
				{
					EnterSwitchViewComplate(cityMeditor.SetCurrentEmptyCityView());
					CommonBuildEmptySlotAni(cityMeditor.SetCurrentEmptyCityView());
				}
				else
				{
					EnterSwitchViewComplate(cityMeditor.SetCurrentEmptyCityView());
				}
			}
			else
			{
				Utils.WhesherTaskGuidance = false;
				ConfirmationVO data = new ConfirmationVO(DI18n.T("quest.error2.goto"), DI18n.T("confirm.error.title"));
				ApplicationFacade.Instance.PopupConfirmDialog(data);
			}
		}
		else if (!EnterSwitchView(buildingVO.location))
		{
			EnterSwitchViewComplate(buildingVO.location);
		}
		else
		{
			EnterSwitchViewComplate(buildingVO.location);
			CityLocalSlotBuildUpdate(buildingVO);
		}
	}

	/// <summary>
	/// Moves to the requested view only when the current scene does not already match it. "city"
	/// and "map" use the transition that fits the current scene. Any other value is treated as a
	/// dragon name: that dragon's city object is activated if hidden, its island scene is entered,
	/// and an ISLAND view switch is broadcast.
	/// </summary>
	public void EnterSwitchViewComplate(string viewType)
	{
		CityMeditor cityMeditor = (CityMeditor)Facade.Instance.RetrieveMediator("cityview");
		if (!EnterSwitchView(viewType))
		{
			switch (viewType)
			{
			case "city":
				if (SceneSwitch.IsInDragonIsland())
				{
					((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToCityFromIsland();
				}
				else if (SceneSwitch.IsInAllianceBase())
				{
					((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToCityFromAllianceBaseHome();
				}
				else if (SceneSwitch.IsInWorldMap())
				{
					((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToCity();
				}
				else if (SceneSwitch.IsInWorldBoss())
				{
					((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToCityFromWorldBoss();
				}
				break;
			case "map":
				if (SceneSwitch.IsInDragonIsland())
				{
					((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToMapFromIsland();
				}
				else if (SceneSwitch.IsInAllianceBase())
				{
					((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToMapFromAllianceBase();
				}
				else if (SceneSwitch.IsInCity())
				{
					((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToMap();
				}
				else if (SceneSwitch.IsInWorldBoss())
				{
					((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToMapFromWorldBoss();
				}
				break;
			default:
				if (!cityMeditor.GetDragonFromType(GetViewNameByBuildVO(viewType.ToLower())).gameObject.activeSelf)
				{
					cityMeditor.GetDragonFromType(GetViewNameByBuildVO(viewType.ToLower())).gameObject.SetActive(true);
				}
				MainContainer.Instance.sceneSwitch.EnterScene(GetViewNameByBuildVO(viewType.ToLower()) + "_island");
				MainContainer.Instance.mainchrome.SetInIsland();
				ApplicationFacade.Instance.SendNotification("switchView", SceneSwitch.ViewType.ISLAND);
				break;
			}
		}
		else if (viewType == "city")
		{
			((MainchromeMediator)ApplicationFacade.Instance.RetrieveMediator("mainchrome")).Mainchrome.SwitchToCity();
		}
	}

	/// <summary>
	/// City-only version of BuildingOrUpdateOfIslandAndCity. Every branch switches to "city". Slots
	/// are searched or focused only when the scene name already contains "cityview" (for building)
	/// or the building's location (for upgrading). guidanceTaskVO must be set beforehand.
	/// </summary>
	public void BuildingOrUpdateOfCity(string buildType, string taskType)
	{
		BuildingVO buildingVO = GetViewTypeByBuildTypeMaxLevel(buildType);
		if (buildingVO == null)
		{
			taskType = "build";
			guidanceTaskVO.taskItemType = "build";
		}
		if (taskType == "build")
		{
			if (EnterSwitchView("cityview"))
			{
				EnterSwitchViewComplate("city");
				ViewSlotLocationNoIsland();
			}
			else
			{
				EnterSwitchViewComplate("city");
			}
		}
		else if (!EnterSwitchView(buildingVO.location))
		{
			EnterSwitchViewComplate("city");
		}
		else
		{
			EnterSwitchViewComplate("city");
			CityLocalSlotBuildUpdate(buildingVO);
		}
	}

	/// <summary>
	/// Drops guidance and both dragon flags; clearState does the same.
	/// </summary>
	public void ClearState()
	{
		Utils.WhesherTaskGuidance = false;
		IsDragonType = false;
		IsDragonArmor = false;
	}

	/// <summary>
	/// Resumes the stored task once guidance is still active, typically after a scene change. It
	/// does nothing if the flag is down or no task is stored. The task's taskType chooses the
	/// search or focus method. Build tasks lower the flag before searching.
	/// </summary>
	public void CityFieldslotBuildComplate()
	{
		CityMeditor cityMeditor = (CityMeditor)Facade.Instance.RetrieveMediator("cityview");
		if (!Utils.WhesherTaskGuidance || guidanceTaskVO == null)
		{
			return;
		}
		switch (guidanceTaskVO.taskType)
		{
		case "CityOut":
			CityFieldSlotBuild(guidanceTaskVO.buildType, guidanceTaskVO.taskItemType);
			break;
		case "CityAndIsland":
			if (guidanceTaskVO.taskItemType == "build")
			{
				Utils.WhesherTaskGuidance = false;
				CommonBuildEmptySlotAni(cityMeditor.SetCurrentEmptyCityView());
			}
			else
			{
				// For upgrades, the upgradable building is looked up again, because the scene
				// switch may have happened since the task was stored.
				CityLocalSlotBuildUpdate(GetViewTypeByBuildTypeMaxLevel(guidanceTaskVO.buildType));
			}
			break;
		case "Island":
			if (guidanceTaskVO.taskItemType == "build")
			{
				Utils.WhesherTaskGuidance = false;
				// viewType is only filled when SetGuidanceTaskInfo was called with taskIst true,
				// as the island routes do.
				IslandEmptySlotAniNoisCurrency(guidanceTaskVO.viewType);
			}
			else
			{
				CityLocalSlotBuildUpdate(GetViewTypeByBuildTypeMaxLevel(guidanceTaskVO.buildType));
			}
			break;
		case "City":
			if (guidanceTaskVO.taskItemType == "build")
			{
				Utils.WhesherTaskGuidance = false;
				ViewSlotLocationNoIsland();
			}
			else
			{
				CityLocalSlotBuildUpdate(GetViewTypeByBuildTypeMaxLevel(guidanceTaskVO.buildType));
			}
			break;
		}
	}

	/// <summary>
	/// Field resources live outside the inner city. The slot work happens only when the scene
	/// already contains "cityview"; otherwise this call only switches to the city.
	/// </summary>
	public void BuildingOrUpdateOfCityOut(string buildType, string taskType)
	{
		if (EnterSwitchView("cityview"))
		{
			EnterSwitchViewComplate("city");
			CityFieldSlotBuild(buildType, taskType);
		}
		else
		{
			EnterSwitchViewComplate("city");
		}
	}

	/// <summary>
	/// Rejects dragons the player does not own, using the "quest.error2.goto" popup. Otherwise it
	/// follows the same build-or-upgrade pattern as the other routes. dragonType may be
	/// capitalized, because EnterSwitchView ignores case and EnterSwitchViewComplate lower-cases
	/// it. guidanceTaskVO must be set first.
	/// </summary>
	public void BuildingOrUpdateOfDragonIsland(string dragonType, string buildType, string taskType)
	{
		bool flag = IsDragonUnlocked(dragonType.ToLower());
		if (!flag)
		{
			Utils.WhesherTaskGuidance = false;
			ConfirmationVO data = new ConfirmationVO(DI18n.T("quest.error2.goto"), DI18n.T("confirm.error.title"));
			ApplicationFacade.Instance.PopupConfirmDialog(data);
			return;
		}
		BuildingVO buildingVO = GetViewTypeByBuildTypeMaxLevel(buildType);
		if (buildingVO == null)
		{
			taskType = "build";
			guidanceTaskVO.taskItemType = "build";
		}
		if (taskType == "build")
		{
			if (EnterSwitchView(dragonType))
			{
				EnterSwitchViewComplate(dragonType);
				IslandEmptySlotAniNoisCurrency(dragonType);
			}
			else
			{
				EnterSwitchViewComplate(dragonType);
			}
		}
		else if (!EnterSwitchView(buildingVO.location))
		{
			EnterSwitchViewComplate(dragonType);
		}
		else
		{
			EnterSwitchViewComplate(dragonType);
			CityLocalSlotBuildUpdate(buildingVO);
		}
	}

	/// <summary>
	/// Maps an island resource building type to its dragon name, e.g. "EarthResource" becomes
	/// "EarthDragon". Other types give an empty string.
	/// </summary>
	public string GetViewFromBuildType(string buildType)
	{
		string result = string.Empty;
		switch (buildType)
		{
		case "WaterResource":
			result = "WaterDragon";
			break;
		case "EarthResource":
			result = "EarthDragon";
			break;
		case "NightshadeResource":
			result = "NightshadeDragon";
			break;
		case "FireResource":
			result = "FireDragon";
			break;
		}
		return result;
	}

	/// <summary>
	/// True only when the quest table is loaded and contains the quest's name;
	/// ReadTaskTableSuccessful returns the same result.
	/// </summary>
	public bool IstHaveQuest(QuestVO quest)
	{
		if (CSVReader.DT_QUEST_ITEM_TABLE == null)
		{
			return false;
		}
		return CSVReader.DT_QUEST_ITEM_TABLE.Contains(quest.name);
	}

	/// <summary>
	/// Replaces the stored task instead of editing it, so fields not passed come back at their
	/// defaults. viewType is derived from buildType only when taskIst is true.
	/// </summary>
	public void SetGuidanceTaskInfo(string taskType = "", string buildType = "", string taskItemType = "", bool taskIst = false)
	{
		guidanceTaskVO = new TaskGuidanceYieldVO();
		guidanceTaskVO.taskType = taskType;
		guidanceTaskVO.buildType = buildType;
		guidanceTaskVO.taskItemType = taskItemType;
		if (taskIst)
		{
			guidanceTaskVO.viewType = GetViewFromBuildType(buildType);
		}
	}

	/// <summary>
	/// Leaving armorType out routes DragonKeepArmorType to its slot-mask branch instead of opening
	/// the keep dialog.
	/// </summary>
	public void SetArmorTypeVO(string dragonType = "", string armorType = "")
	{
		armorTypeVO = new DragonKeepArmorVO();
		armorTypeVO.dragonType = dragonType;
		armorTypeVO.armorType = armorType;
	}

	/// <summary>
	/// Prepares a building route: guidance on and both dragon flags off, so a stale dragon request
	/// cannot fire later.
	/// </summary>
	public void SetSlotFlag()
	{
		Utils.WhesherTaskGuidance = true;
		IsDragonType = false;
		IsDragonArmor = false;
	}

	/// <summary>
	/// Guidance off and only the armor flag on, ready for DragonKeepTypeArmor.
	/// </summary>
	public void SetDragonArmorFlag()
	{
		Utils.WhesherTaskGuidance = false;
		IsDragonType = false;
		IsDragonArmor = true;
	}

	public void clearState()
	{
		Utils.WhesherTaskGuidance = false;
		IsDragonType = false;
		IsDragonArmor = false;
	}

	/// <summary>
	/// Guidance off and only the feed flag on; the caller must also set dragonType before
	/// DragonKeepType.
	/// </summary>
	public void SetDragonFeedFlag()
	{
		Utils.WhesherTaskGuidance = false;
		IsDragonType = true;
		IsDragonArmor = false;
	}

	/// <summary>
	/// Guards the table lookup so SetTaskGuidance does nothing for quests that are missing from it
	/// or when the table is not loaded.
	/// </summary>
	private bool ReadTaskTableSuccessful(QuestVO quest)
	{
		bool result = false;
		if (CSVReader.DT_QUEST_ITEM_TABLE != null && CSVReader.DT_QUEST_ITEM_TABLE.Contains(quest.name))
		{
			result = true;
		}
		return result;
	}

	public void SetTaskGuidance(QuestVO quest)//当开启了任务时的 设置任务指引
	{
		if (ReadTaskTableSuccessful(quest))
		{
			CSV_Quest_ItemTable infoByName = CSVReader.DT_QUEST_ITEM_TABLE.GetItem<CSV_Quest_ItemTable>(quest.name);
			if (infoByName != null)
			{
				// task_affects from the quest table selects the route. A value not listed here
				// produces no action.
				switch (infoByName.task_affects)
				{
				// Farm, Lumbermill, Quarry and Mine are field buildings. Their order is flags,
				// then stored task, then route, because the route may write to the stored task.
				case "Buildings::Farm":
					SetSlotFlag();
					SetGuidanceTaskInfo("CityOut", "Farm", infoByName.task_type);
					BuildingOrUpdateOfCityOut("Farm", infoByName.task_type);
					break;
				case "Buildings::Lumbermill":
					SetSlotFlag();
					SetGuidanceTaskInfo("CityOut", "Lumbermill", infoByName.task_type);
					BuildingOrUpdateOfCityOut("Lumbermill", infoByName.task_type);
					break;
				case "Buildings::Quarry":
					SetSlotFlag();
					SetGuidanceTaskInfo("CityOut", "Quarry", infoByName.task_type);
					BuildingOrUpdateOfCityOut("Quarry", infoByName.task_type);
					break;
				case "Buildings::Mine":
					SetSlotFlag();
					SetGuidanceTaskInfo("CityOut", "Mine", infoByName.task_type);
					BuildingOrUpdateOfCityOut("Mine", infoByName.task_type);
					break;
				// Home, Garrison and Hospital can be placed in the city or on an island, so they
				// use the combined route.
				case "Buildings::Home":
					SetSlotFlag();
					SetGuidanceTaskInfo("CityAndIsland", "Home", infoByName.task_type);
					BuildingOrUpdateOfIslandAndCity("Home", infoByName.task_type);
					break;
				case "Buildings::Theater":
					SetSlotFlag();
					SetGuidanceTaskInfo("City", "Theater", infoByName.task_type);
					BuildingOrUpdateOfCity("Theater", infoByName.task_type);
					break;
				case "Buildings::Factory":
					SetSlotFlag();
					SetGuidanceTaskInfo("City", "Factory", infoByName.task_type);
					BuildingOrUpdateOfCity("Factory", infoByName.task_type);
					break;
				case "Buildings::Metalsmith":
					SetSlotFlag();
					SetGuidanceTaskInfo("City", "Metalsmith", infoByName.task_type);
					BuildingOrUpdateOfCity("Metalsmith", infoByName.task_type);
					break;
				case "Buildings::Rookery":
					SetSlotFlag();
					SetGuidanceTaskInfo("City", "Rookery", infoByName.task_type);
					BuildingOrUpdateOfCity("Rookery", infoByName.task_type);
					break;
				// Unique buildings go straight to their dialog, without a stored task or slot
				// search.
				case "Buildings::OfficerQuarter":
					OpenGeneralDialog();
					break;
				case "Buildings::MusterPoint":
					OpenMusterPointDialog();
					break;
				case "Buildings::ScienceCenter":
					OpenScienceCenterDialog();
					break;
				case "Buildings::Fortress":
					OpenFortressDialog();
					break;
				case "Buildings::Wall":
					OpenWallDialog();
					break;
				case "Buildings::Sentinel":
					SetSlotFlag();
					SetGuidanceTaskInfo("City", "Sentinel", infoByName.task_type);
					BuildingOrUpdateOfCity("Sentinel", infoByName.task_type);
					break;
				case "Buildings::StorageVault":
					SetSlotFlag();
					SetGuidanceTaskInfo("City", "StorageVault", infoByName.task_type);
					BuildingOrUpdateOfCity("StorageVault", infoByName.task_type);
					break;
				case "Buildings::Garrison":
					SetSlotFlag();
					SetGuidanceTaskInfo("CityAndIsland", "Garrison", infoByName.task_type);
					BuildingOrUpdateOfIslandAndCity("Garrison", infoByName.task_type);
					break;
				// Island resources store a task with taskIst true, so that viewType is derived for
				// CityFieldslotBuildComplate.
				case "Buildings::WaterResource":
					SetSlotFlag();
					SetGuidanceTaskInfo("Island", "WaterResource", infoByName.task_type, true);
					BuildingOrUpdateOfDragonIsland("WaterDragon", "WaterResource", infoByName.task_type);
					break;
				case "Buildings::NightshadeResource":
					SetSlotFlag();
					SetGuidanceTaskInfo("Island", "NightshadeResource", infoByName.task_type, true);
					BuildingOrUpdateOfDragonIsland("NightshadeDragon", "NightshadeResource", infoByName.task_type);
					break;
				case "Buildings::Hospital":
					SetSlotFlag();
					SetGuidanceTaskInfo("CityAndIsland", "Hospital", infoByName.task_type);
					BuildingOrUpdateOfIslandAndCity("Hospital", infoByName.task_type);
					break;
				case "Buildings::EarthResource":
					SetSlotFlag();
					SetGuidanceTaskInfo("Island", "EarthResource", infoByName.task_type, true);
					BuildingOrUpdateOfDragonIsland("EarthDragon", "EarthResource", infoByName.task_type);
					break;
				case "Buildings::FireResource":
					SetSlotFlag();
					SetGuidanceTaskInfo("Island", "FireResource", infoByName.task_type, true);
					BuildingOrUpdateOfDragonIsland("FireDragon", "FireResource", infoByName.task_type);
					break;
				// Map-related goals only switch to the world map.
				case "Wilderness":
					SwitchMapFromTaskGuidance();
					break;
				case "Anthropus":
					SwitchMapFromTaskGuidance();
					break;
				case "Bookmark":
					SwitchMapFromTaskGuidance();
					break;
				// Armor quests store dragon and piece, then open that dragon's keep through
				// DragonKeepTypeArmor.
				case "EarthDragonClaw":
					SetDragonArmorFlag();
					SetArmorTypeVO("EarthDragon", "claw");
					DragonKeepTypeArmor();
					break;
				case "EarthDragonBody":
					SetDragonArmorFlag();
					SetArmorTypeVO("EarthDragon", "body");
					DragonKeepTypeArmor();
					break;
				case "EarthDragonTail":
					SetDragonArmorFlag();
					SetArmorTypeVO("EarthDragon", "tail");
					DragonKeepTypeArmor();
					break;
				case "EarthDragonHelmet":
					SetDragonArmorFlag();
					SetArmorTypeVO("EarthDragon", "helmet");
					DragonKeepTypeArmor();
					break;
				// Egg quests store no armor piece, so DragonKeepArmorType highlights that dragon's
				// fixed city slot instead of opening the keep.
				case "EarthDragonEgg":
					SetDragonArmorFlag();
					SetArmorTypeVO("EarthDragon");
					DragonKeepTypeArmor();
					break;
				case "FireDragonClaw":
					SetDragonArmorFlag();
					SetArmorTypeVO("FireDragon", "claw");
					DragonKeepTypeArmor();
					break;
				case "FireDragonBody":
					SetDragonArmorFlag();
					SetArmorTypeVO("FireDragon", "body");
					DragonKeepTypeArmor();
					break;
				case "FireDragonTail":
					SetDragonArmorFlag();
					SetArmorTypeVO("FireDragon", "tail");
					DragonKeepTypeArmor();
					break;
				case "FireDragonHelmet":
					SetDragonArmorFlag();
					SetArmorTypeVO("FireDragon", "helmet");
					DragonKeepTypeArmor();
					break;
				case "FireDragonEgg":
					SetDragonArmorFlag();
					SetArmorTypeVO("FireDragon");
					DragonKeepTypeArmor();
					break;
				// Only GeneralQuality keeps guidance raised after the general dialog opens; the
				// other general goals jump to the general page.
				case "GeneralQuality":
					GeneralsType(true);
					break;
				case "GeneralEat":
					GeneralsType();
					break;
				case "GeneralMerge":
					GeneralsType();
					break;
				case "GeneralLevel":
					GeneralsType();
					break;
				case "GeneralSkillLevel":
					GeneralsType();
					break;
				case "GreatDragonClaw":
					SetDragonArmorFlag();
					SetArmorTypeVO("GreatDragon", "claw");
					DragonKeepTypeArmor();
					break;
				case "GreatDragonBody":
					SetDragonArmorFlag();
					SetArmorTypeVO("GreatDragon", "body");
					DragonKeepTypeArmor();
					break;
				case "GreatDragonTail":
					SetDragonArmorFlag();
					SetArmorTypeVO("GreatDragon", "tail");
					DragonKeepTypeArmor();
					break;
				case "GreatDragonHelmet":
					SetDragonArmorFlag();
					SetArmorTypeVO("GreatDragon", "helmet");
					DragonKeepTypeArmor();
					break;
				case "Conquer":
					SwitchMapFromTaskGuidance();
					break;
				case "ResourceItem":
					OpenItemShopDialog();
					break;
				case "Alliance":
					OpenNoAllianceDialog();
					break;
				case "Player":
					OpenPlayerInfoDialog();
					break;
				case "NightshadeDragonClaw":
					SetDragonArmorFlag();
					SetArmorTypeVO("NightshadeDragon", "claw");
					DragonKeepTypeArmor();
					break;
				case "NightshadeDragonBody":
					SetDragonArmorFlag();
					SetArmorTypeVO("NightshadeDragon", "body");
					DragonKeepTypeArmor();
					break;
				case "NightshadeDragonTail":
					SetDragonArmorFlag();
					SetArmorTypeVO("NightshadeDragon", "tail");
					DragonKeepTypeArmor();
					break;
				case "NightshadeDragonHelmet":
					SetDragonArmorFlag();
					SetArmorTypeVO("NightshadeDragon", "helmet");
					DragonKeepTypeArmor();
					break;
				case "NightshadeDragonEgg":
					SetDragonArmorFlag();
					SetArmorTypeVO("NightshadeDragon");
					DragonKeepTypeArmor();
					break;
				case "NpcInstance":
					OpenQuestFightDialog();
					break;
				// Population goals are treated as a Home upgrade.
				case "Population":
					SetSlotFlag();
					SetGuidanceTaskInfo("CityAndIsland", "Home", "update");
					BuildingOrUpdateOfIslandAndCity("Home", "update");
					break;
				// Resource amount goals all open the city status dialog.
				case "Food":
					OpenCityStatusPanel();
					break;
				case "Wood":
					OpenCityStatusPanel();
					break;
				case "Stone":
					OpenCityStatusPanel();
					break;
				case "Ore":
					OpenCityStatusPanel();
					break;
				case "Gold":
					OpenCityStatusPanel();
					break;
				case "Water":
					OpenCityStatusPanel();
					break;
				case "Nightshade":
					OpenCityStatusPanel();
					break;
				case "Earth":
					OpenCityStatusPanel();
					break;
				case "Fire":
					OpenCityStatusPanel();
					break;
				// Research goals record the research name and open the ScienceCenter research
				// dialog.
				case "Agriculture":
					researchType = "Agriculture";
					OpenResearchDialog();
					break;
				case "Woodcraft":
					researchType = "Woodcraft";
					OpenResearchDialog();
					break;
				case "Masonry":
					researchType = "Masonry";
					OpenResearchDialog();
					break;
				case "Mining":
					researchType = "Mining";
					OpenResearchDialog();
					break;
				case "Metallurgy":
					researchType = "Metallurgy";
					OpenResearchDialog();
					break;
				case "Clairvoyance":
					researchType = "Clairvoyance";
					OpenResearchDialog();
					break;
				case "RapidDeployment":
					researchType = "RapidDeployment";
					OpenResearchDialog();
					break;
				case "Ballistics":
					researchType = "Ballistics";
					OpenResearchDialog();
					break;
				case "Levitation":
					researchType = "Levitation";
					OpenResearchDialog();
					break;
				case "Medicine":
					researchType = "Medicine";
					OpenResearchDialog();
					break;
				case "AerialCombat":
					researchType = "AerialCombat";
					OpenResearchDialog();
					break;
				case "DragonHeal":
					researchType = "DragonHeal";
					OpenResearchDialog();
					break;
				case "DefenseMastery":
					researchType = "DefenseMastery";
					OpenResearchDialog();
					break;
				case "MeleeMastery":
					researchType = "MeleeMastery";
					OpenResearchDialog();
					break;
				case "Dragonry":
					researchType = "Dragonry";
					OpenResearchDialog();
					break;
				case "TaxRate":
					OpenCityStatusTaxPanel();
					break;
				// Troop goals open the Garrison dialog at that troop, or start guidance to build a
				// Garrison if there is none.
				case "Porter":
					OpenTroopTrainPanel(TroopConstants.PORTER);
					break;
				case "Conscript":
					OpenTroopTrainPanel(TroopConstants.CONSCRIPT);
					break;
				case "Longbowman":
					OpenTroopTrainPanel(TroopConstants.LONGBOWMAN);
					break;
				case "Spy":
					OpenTroopTrainPanel(TroopConstants.SPY);
					break;
				case "Halberdsman":
					OpenTroopTrainPanel(TroopConstants.HALBERDSMAN);
					break;
				case "Minotaur":
					OpenTroopTrainPanel(TroopConstants.MINOTAUR);
					break;
				case "ArmoredTransport":
					OpenTroopTrainPanel(TroopConstants.ARMORED_TRANSPORT);
					break;
				case "SwiftStrikeDragon":
					OpenTroopTrainPanel(TroopConstants.SWIFT_STRIKE_DRAGON);
					break;
				case "BattleDragon":
					OpenTroopTrainPanel(TroopConstants.BATTLE_DRAGON);
					break;
				case "Giant":
					OpenTroopTrainPanel(TroopConstants.GIANT);
					break;
				case "Fangtooth":
					OpenTroopTrainPanel(TroopConstants.FANG_TOOTH);
					break;
				case "NightshadeDragonTroop":
					OpenTroopTrainPanel(TroopConstants.NIGHTSHADE_DRAGON_TROOP);
					break;
				case "EarthDragonTroop":
					OpenTroopTrainPanel(TroopConstants.EARTH_DRAGON_TROOP);
					break;
				case "FireDragonTroop":
					OpenTroopTrainPanel("FireDragonTroop");
					break;
				// For each keep, the quest named with the "_01" suffix takes the armor path with
				// no piece. Every other quest on that keep opens it at the feed page through
				// DragonKeepType.
				case "Buildings::DragonKeep":
					if (infoByName.name == "great_dragon_01")
					{
						SetDragonArmorFlag();
						SetArmorTypeVO("GreatDragon");
						DragonKeepTypeArmor();
						break;
					}
					SetDragonFeedFlag();
					dragonType = "GreatDragon";
					DragonKeepType();
					break;
				case "Buildings::WaterDragonKeep":
					if (infoByName.name == "water_dragon_01")
					{
						SetDragonArmorFlag();
						SetArmorTypeVO("WaterDragon");
						DragonKeepTypeArmor();
						break;
					}
					SetDragonFeedFlag();
					dragonType = "WaterDragon";
					DragonKeepType();
					break;
				case "Buildings::NightshadeDragonKeep":
					if (infoByName.name == "nightshade_dragon_01")
					{
						SetDragonArmorFlag();
						SetArmorTypeVO("NightshadeDragon");
						DragonKeepTypeArmor();
						break;
					}
					SetDragonFeedFlag();
					dragonType = "NightshadeDragon";
					DragonKeepType();
					break;
				case "Buildings::EarthDragonKeep":
					if (infoByName.name == "earth_dragon_01")
					{
						SetDragonArmorFlag();
						SetArmorTypeVO("EarthDragon");
						DragonKeepTypeArmor();
						break;
					}
					SetDragonFeedFlag();
					dragonType = "EarthDragon";
					DragonKeepType();
					break;
				case "Buildings::FireDragonKeep":
					if (infoByName.name == "fire_dragon_01")
					{
						SetDragonArmorFlag();
						SetArmorTypeVO("FireDragon");
						DragonKeepTypeArmor();
						break;
					}
					SetDragonFeedFlag();
					dragonType = "FireDragon";
					DragonKeepType();
					break;
				case "WaterDragonClaw":
					SetDragonArmorFlag();
					SetArmorTypeVO("WaterDragon", "claw");
					DragonKeepTypeArmor();
					break;
				case "WaterDragonBody":
					SetDragonArmorFlag();
					SetArmorTypeVO("WaterDragon", "body");
					DragonKeepTypeArmor();
					break;
				case "WaterDragonTail":
					SetDragonArmorFlag();
					SetArmorTypeVO("WaterDragon", "tail");
					DragonKeepTypeArmor();
					break;
				case "WaterDragonHelmet":
					SetDragonArmorFlag();
					SetArmorTypeVO("WaterDragon", "helmet");
					DragonKeepTypeArmor();
					break;
				case "WaterDragonEgg":
					SetDragonArmorFlag();
					SetArmorTypeVO("WaterDragon");
					DragonKeepTypeArmor();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Sends the player to whatever fixes a missing requirement, chosen by resourceVO.type. An
	/// unknown type does nothing.
	/// </summary>
	public void ResourceLackGoTo(ResourceLackVO resourceVO)
	{
		switch (resourceVO.type)
		{
		case "item":
			Utils.WhesherTaskGuidance = false;
			OpenShopDialog();
			break;
		case "dragon":
		{
			Utils.WhesherTaskGuidance = false;
			// The dragon is looked up in the city by requireType, and its own type is what gets
			// stored for DragonKeepFeedType.
			GreatDragon dragonByType = CityProxy.instance.City.GetDragonByType(resourceVO.requireType);
			SetDragonFeedFlag();
			dragonType = dragonByType.type;
			DragonKeepType();
			break;
		}
		case "resource":
		{
			Utils.WhesherTaskGuidance = false;
			OpenCityStatusPanel();
			CityStatusDialogMediator cityStatusDialogMediator = (CityStatusDialogMediator)Facade.Instance.RetrieveMediator("cityStatusDialogMediator");
			// Opens the status dialog, then hands the missing resource's info to its mediator so
			// the related items can be shown.
			ResourceItem.ResourceInfo resourceInfoByName = cityStatusDialogMediator.GetResourceInfoByName(resourceVO.requireType);
			cityStatusDialogMediator.SetResourceInfoAboutTaskAndUpdateItems(resourceInfoByName);
			break;
		}
		case "research":
		{
			istResearchTypeInfo = true;
			// The research is looked up in the manifest, and its type is stored before the
			// research dialog opens.
			ResearchManifestVO researchManifestVO = ((ManifestProxy)Facade.Instance.RetrieveProxy("ManifestProxy")).ManifestVO.getResearchManifestVO(resourceVO.requireType);
			Instance.researchType = researchManifestVO.type;
			Instance.OpenResearchDialog();
			break;
		}
		// ScienceCenter and Fortress open their dialogs directly. Other buildings are routed by
		// manifest location: "city" (combined route for Home, Garrison and Hospital, city-only
		// route for the rest), "field", or anything else, which is passed on as the dragon island
		// name. All of them are upgrades.
		case "building":
			Utils.WhesherTaskGuidance = true;
			if (resourceVO.requireType == "ScienceCenter")
			{
				OpenResearchNeedDialog("ScienceCenter");
			}
			else if (resourceVO.requireType == "Fortress")
			{
				OpenFortressNeedDialog("Fortress");
			}
			else
			{
				SetSlotFlag();
				BuildingManifestVO buildingManifestVO = ((ManifestProxy)Facade.Instance.RetrieveProxy("ManifestProxy")).ManifestVO.getBuildingManifestVO(resourceVO.requireType);
				if (buildingManifestVO.location == "city")
				{
					if (buildingManifestVO.type == "Home" || buildingManifestVO.type == "Garrison" || buildingManifestVO.type == "Hospital")
					{
						SetGuidanceTaskInfo("CityAndIsland", buildingManifestVO.type, "update");
						BuildingOrUpdateOfIslandAndCity(buildingManifestVO.type, "update");
					}
					else
					{
						SetGuidanceTaskInfo("City", buildingManifestVO.type, "update");
						BuildingOrUpdateOfCity(buildingManifestVO.type, "update");
					}
				}
				else if (buildingManifestVO.location == "field")
				{
					SetGuidanceTaskInfo("CityOut", buildingManifestVO.type, "update");
					BuildingOrUpdateOfCityOut(buildingManifestVO.type, "update");
				}
				else
				{
					SetGuidanceTaskInfo("Island", buildingManifestVO.type, "update", true);
					BuildingOrUpdateOfDragonIsland(buildingManifestVO.location, buildingManifestVO.type, "update");
				}
			}
			break;
		}
	}
}
