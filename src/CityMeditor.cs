/*
 * Runs the city scene. It ties the CityView to game proxies when registered and rebuilds the city
 * with its special buildings each time the view is shown. It also reacts to game notifications by
 * adding, hiding or refreshing buildings, dragons, tags and event icons. OnRegister sets the view
 * callbacks and creates a DragonMediator for each city dragon. ShowView reruns OnRegister if the
 * city object is gone, shows the city, fills the view's specialBuildingConfigs map through
 * InitSpecialBuildings, then runs each Update method. HandleNotification ignores everything except
 * showcityview while the city object is null. Shared state is the city object, needRefresh, the
 * queued AvA show/hide request and that config map, whose click, show and after-load delegates
 * call back into this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using PrivetorUtilities;

using DI = PrivetorUtilities.DI18n;

public class CityMeditor : CitySceneMediator
{
	/// <summary>
	/// Hides the base NAME. It is passed to the base constructor as this mediator's name, which
	/// ShowView later sends in the relocateDragon notification.
	/// </summary>
	public new const string NAME = "cityview";

	/// <summary>
	/// Starts true. The showcityview handler clears it, and fteComplete sets it again when the
	/// tutorial ends while the city is not on screen.
	/// </summary>
	private bool needRefresh = true;

	/// <summary>
	/// The refresh-visibility switch starts off, so RefreshDragonVisibility is free to run until
	/// something turns it on. OnRegister resets it again.
	/// </summary>
	public CityMeditor(GameObject view) : base(NAME, view)
	{
		DisableRefreshDragonVisibility = false; // default
	}

	// 0 -> none 1 -> show 2 -> hide
	public int ShowOrHideAvABuilding { get; set; }

	/// <summary>
	/// Consumes the queued AvA entry request, where 1 shows and 2 hides the building. The heartbeat
	/// calls this method. The request is reset to 0 afterwards, so each request is applied once and
	/// later heartbeats do nothing until a new value is set.
	/// </summary>
	public void UpdateAvABuilding()
	{
		CityView view = GetCityView() as CityView;
		if (ShowOrHideAvABuilding == 1)
		{
			view.AddSpecialBuilding(CityView.SpecialBuildingType.AVA_ENTRY);
		}
		else if (ShowOrHideAvABuilding == 2)
		{
			view.HideSpecialBuilding(CityView.SpecialBuildingType.AVA_ENTRY);
		}
		ShowOrHideAvABuilding = 0;
	}

	/// <summary>
	/// When true, RefreshDragonVisibility returns at once and leaves each dragon's active state as
	/// it is.
	/// </summary>
	public bool DisableRefreshDragonVisibility { get; set; }

	/// <summary>
	/// Runs after base registration and wires the view to data. It sets the dragon-egg and
	/// dragon-unlocked callbacks, the fade-in and muster point handlers, the festival getter and
	/// the city animation. It also registers the dragon mediators and syncs the wheel game and ruby
	/// mine state.
	/// </summary>
	public override void OnRegister()
	{
		base.OnRegister();

		// The egg callback captures this proxy instance once. The unlocked and festival callbacks
		// below look their proxies up on every call instead.
		DragonProxy dragonProxy = Facade.RetrieveProxy("DragonProxy") as DragonProxy;
		GetCityView().HaveDragonEgg = dragonType =>
		{
			return dragonProxy.IsHaveDragonEgg(dragonType);
		};
		
		// The city object is kept hidden after registration. ShowView activates it when the city
		// is actually displayed.
		city.SetActive(false);		

		(GetCityView() as CityView).FadeinOver += FadeinBuildingsOver;

		(GetCityView() as CityView).isDragonOpened = dragonType =>
		{
			// Lets the view ask whether a dragon type is unlocked without holding a proxy
			// reference itself.
			return (ApplicationFacade.Instance.RetrieveProxy("DragonProxy") as DragonProxy).IsDragonUnlocked(dragonType);
		};

		(GetCityView() as CityView).updateMusterpoint += UpdateMusterpointSts;
		(GetCityView() as CityView).getFestival = () =>
		{
			return (ApplicationFacade.Instance.RetrieveProxy("ManifestProxy") as ManifestProxy).Festival;
		};

		(GetCityView() as CityView).LoadCityAnimation();

		// The city's dragons, each with its mediator at its point (CityProxy.MergeDragons adds
		// those a later city update brings).
		foreach (GreatDragon dragon in CityProxy.GetInstance().City.Dragons)
			if (!Facade.HasMediator(dragon.type)) Facade.RegisterMediator(DragonMediator.CreateInstance(dragon.type, GetDragonPoint(dragon.type), "city", 1));

		// The wheel game icon is set here because later refreshes, such as the one in
		// UpdatePromotion, only run on certain events.
		UpdateWheelGameIcon();

		// The ruby mine state is pushed from the application proxy's ruby_mine_status, but only
		// when the feature is on.
		RubymineProxy rubymineProxy = ApplicationFacade.Instance.RetrieveProxy("RubymineProxy") as RubymineProxy;
		if (rubymineProxy.IsRubyMineFeaturedOn)
		{
			ApplicationProxy appProxy = ApplicationFacade.Instance.RetrieveProxy("ApplicationProxy") as ApplicationProxy;
			rubymineProxy.UpdateRubyMineState(appProxy.ruby_mine_status,true);
		}

		// Clears the switch on every registration, including the re-registration done by ShowView
		// when the city object has been destroyed.
		DisableRefreshDragonVisibility = false;
	}

	/// <summary>
	/// Ignores slot and type. Any building whose location is "city" or "field" counts as part of
	/// this view, and every other location is rejected.
	/// </summary>
	public override bool HaveBuilding(int slot, string location, string type)
	{
		// many buildings have been recycyled to field, so show both.
		return location == "city" || location == "field";
	}

	/// <summary>
	/// Splits a single view slot index into a location and a slot. Indices below
	/// kFieldSlotBaseIndex are city slots taken as they are. Anything at or above it is a field
	/// slot, offset by the base. For example, kFieldSlotBaseIndex + 4 gives field slot 4.
	/// </summary>
	protected override void ViewSlot2Location(int viewSlot, out int slot, out string location)
	{
		if (viewSlot < BuildingConstants.kFieldSlotBaseIndex)
		{
			slot = viewSlot;
			location = "city";
		}
		else
		{
			location = "field";
			slot = viewSlot - BuildingConstants.kFieldSlotBaseIndex;
		}
	}

	/// <summary>
	/// Opens the build list for an empty slot. It creates a blank BuildingVO that carries only the
	/// slot, location and city id, and passes it as the dialog's Slot parameter.
	/// </summary>
	public override void OnClickEmptySlot(int slotId)
	{
		DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		BuildingVO building = new BuildingVO();
		// Uses the same city/field split as ViewSlot2Location, so the dialog receives a
		// per-location slot rather than the raw view index.
		if (slotId >= BuildingConstants.kFieldSlotBaseIndex)
		{
			building.slot = slotId - BuildingConstants.kFieldSlotBaseIndex;
			building.location = "field";
		}
		else
		{
			building.slot = slotId;
			building.location = "city";
		}
		// Ties the new building to the current city taken from CityProxy.
		building.city_id = CityProxy.instance.City.id;
		BuildingsList.Parameters args = new BuildingsList.Parameters() { Slot = building };
		dialogsProxy.OpenDialog("buildingsList", args);
	}

	/// <summary>
	/// Handles the plain DragonKeep itself and the four typed keeps. Every other building type
	/// falls through to the base click handling.
	/// </summary>
	public override void OnClickBuilding(BuildingVO building)
	{
		switch (building.type)
		{
			case "DragonKeep":
				{
					// The dragon type is derived from the keep's building type through
					// DragonConstants. It drives both the dialog argument and the preload asset
					// name.
					string dragonType = DragonConstants.DragonKeep2DragonType(building.type);

					if (ApplicationVO.fte_complete)
					{
						DragonFeedProxy.CurrentEnterDragonFeedBI = 0;
						DragonKeepProxy.Instance.OpenDragonKeepDialog(dragonType);
					}
					else
					{
						// Before the tutorial is complete, the keep dialog is built directly from
						// the clicked building. After it, DragonKeepProxy opens the dialog
						// instead.
						Action onLoad = () =>
						{
							DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
							DragonkeepVO args = new DragonkeepVO();
							args.Seed(building);
							args.dragonType = dragonType;
							dialogsProxy.OpenDialog("dragon_keep_dialog", args);
						};

						// If the dragon's asset is part of the preload set, the egg asset (dragon
						// type lowercased plus "egg") is loaded first and the dialog opens in its
						// callback. Otherwise the dialog opens at once.
						if (Singleton<GameAsset.PreloadManager>.Instance.IsInPreload(dragonType.ToLower()))
						{
							Singleton<GameAsset.PreloadManager>.Instance.Load(dragonType.ToLower() + "egg", onLoad);
						}
						else
						{
							onLoad();
						}
					}
				}
				break;
			// These four keeps are handled by ClickOnAppendDragonKeep, which chooses between the
			// dragon's island and its keep dialog.
			case "NightshadeDragonKeep":
			case "WaterDragonKeep":
			case "EarthDragonKeep":
			case "FireDragonKeep":
				ClickOnAppendDragonKeep(building);
				break;
			default:
				base.OnClickBuilding(building);
				break;
		}
	}

	/// <summary>
	/// An owned dragon sends the player to that dragon's island scene. An unlocked but unowned
	/// dragon opens the keep dialog. If the dragon is neither owned nor unlocked, the click does
	/// nothing.
	/// </summary>
	private void ClickOnAppendDragonKeep(BuildingVO dragonKeepBuilding)
	{
		DragonProxy dragonProxy = Facade.RetrieveProxy("DragonProxy") as DragonProxy;
		string dragonType = DragonConstants.DragonKeep2DragonType(dragonKeepBuilding.type);

		// The island path switches to the "<dragonType>_island" scene, puts the main chrome in
		// island mode and notifies switchView with ISLAND. When the dragon asset is in the preload
		// set, all of this waits for it to load.
		if (dragonProxy.IsHaveDragon(dragonType))
		{
			Action onLoad = () =>
			{
				MainContainer.Instance.sceneSwitch.EnterScene(dragonType + "_island");
				MainContainer.Instance.mainchrome.SetInIsland();
				this.SendNotification("switchView", SceneSwitch.ViewType.ISLAND);
			};

			// The island is entered only when this dragon's mediator has clicks enabled. The
			// mediator is the one registered under the dragon type in OnRegister.
			DragonMediator dragonMed = ApplicationFacade.Instance.RetrieveMediator(dragonType) as DragonMediator;
			if(dragonMed.disableClick == false)
			{
				if (Singleton<GameAsset.PreloadManager>.Instance.IsInPreload(dragonType.ToLower()))
				{
					Singleton<GameAsset.PreloadManager>.Instance.Load(dragonType.ToLower(), onLoad);
				}
				else
				{
					onLoad();
				}
			}
		}
		else
		{
			// This branch loads the egg asset rather than the dragon asset before opening the
			// dialog, the same as the pre-tutorial branch of OnClickBuilding.
			if (dragonProxy.IsDragonUnlocked(dragonType))
			{
				Action onLoad = () =>
				{
					DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
					DragonkeepVO args = new DragonkeepVO();
					args.Seed(dragonKeepBuilding);
					args.dragonType = dragonType;
					dialogsProxy.OpenDialog("dragon_keep_dialog", args);
				};

				if (Singleton<GameAsset.PreloadManager>.Instance.IsInPreload(dragonType.ToLower()))
				{
					Singleton<GameAsset.PreloadManager>.Instance.Load(dragonType.ToLower() + "egg", onLoad);
				}
				else
				{
					onLoad();
				}
			}
		}
	}

	/// <summary>
	/// Points the guidance system at city objects. It returns early when the slot component is not
	/// a CityView, and then no guidance objects are registered.
	/// </summary>
	public override void RegisterGuidanceObjects()
	{
		SlotBuildComp = GetCityView();

		CityView cv = SlotBuildComp as CityView;
		if (cv == null)
		{
			return;
		}

		// Registers fixed slot indices under the guidance names the tutorial steps look up.
		RegisterGuidanceSlotByIndex(30, "cityEmptySlot");
		RegisterGuidanceSlotByIndex(107, "fieldEmptySlot");
		RegisterGuidanceSlotByIndex(3, "cityResearchCenter");
		RegisterGuidanceSlotByIndex(2, "dragonKeepBuilding");

		// The alliance building is unregistered first and then registered again, so guidance
		// always refers to the current object. When the building is absent, null is registered
		// under the name.
		GuidanceProxy.UnregisterDisplayObject("cityAllianceBuilding");
		BuildingSlotDynamic allianceBuilding = cv.GetSpecialBuilding(CityView.SpecialBuildingType.ALLIANCE);
		GuidanceProxy.RegisterDisplayObject(allianceBuilding == null ? null : allianceBuilding.gameObject, "cityAllianceBuilding");
	}

	/// <summary>
	/// Combines the base interests with this view's names. The Contains check skips any name
	/// already present, including names the base list supplies and the one name repeated in the
	/// list below.
	/// </summary>
	public override IList<string> ListNotificationInterests()
	{
		List<string> notifications = new List<string>(base.ListNotificationInterests());
		List<string> toPush = new List<string>()
		{
			"showcityview",
			"hidecityview",
			"BUILDING_ADDED",
			"BUILDING_UPDATED",
			"BUILDING_REMOVED",
			"CANCEL_BUILDING",
			"JOB_ADDED",
			"JOB_CANCELED",
			"JOB_UPDATED",
			"CITY_UPDATED",
			"LEVELUP",
			"buffinfoupdate",
			"dialogOpeningComplete",
			"dialogSystem_closeCurrentDialog",
			"fteComplete",
			"promotionUpdated",
			"dragon_egg_record",
			"dragon_egg_compare",
			"before_got_new_dragon",
			"show_tourname_ico",
			"after_got_new_dragon",
			"allianceAccept",
			"allianceCreated",
			"allianceDismiss",
			"allianceRemove",
			"payout_list_ready",

			"update_festival",

			"minigameEventUpdated",
			"linkgameEventUpdated",

			"show_alliance_gift",
			"focusOnDragonQuestsEntrance",
			"focusOnTroopUpgradeBuilding",
			"dragon_level_up",
			"dragon_quest_update",
			"dragon_heal_complete",
			"update_alliacne_gift_list",
			"checkAlliance",
			"leadertop",
			"heartBeatCmd",
			"updateTroopUpgradeBuildingStatus",
			"updateTroopSaleEventBegin",
			"updateTroopSaleEventEnd",
			"update_rubymine_status",
			"updateTroopUpgradeBuildingStatus",

			"focusOnAllianceBuilding",
			"focusOnCitySecondEmptySlot",

			"show_gacha_free_times",
			"menifestLoadedComplete",
			"CITY_DATA_ARRIVED",
			"CITY_VIEW_UPDATED",
			"new_christmas_enjoying",
			"add_normal_dummy_shop",
			"CITY_DEFENSE_CHANGED",
			"crossTournamentOpened",
			"PointEventStart",
			"PointEventStop",

			"offer_event_start",
			"offer_event_end",
		};

		// Adding only missing names keeps each name once in the returned list, so the same
		// notification does not appear twice in the interests.
		foreach (string name in toPush)
		{
			if (!notifications.Contains(name))
			{
				notifications.Add(name);
			}
		}

		return notifications;
	}

	/// <summary>
	/// Runs the base handling first and then the city-specific reaction for each notification name.
	/// </summary>
	public override void HandleNotification(PureMVC.Interfaces.INotification notification)
	{
		/*
		 * BUG 14833 中描述，在非本城主视角给出城内奇怪奖励时会引用此方法导致crash
		 * 因非本城主视角时，city为null，故此处用此为判断标准
		 */
		if (this.city == null && notification.Name != "showcityview")
		{
			return;
		}

		// Reached only when the city object exists or when the notification is showcityview. In
		// that case ShowView rebuilds the city before anything else in the case touches it.
		base.HandleNotification(notification);

		switch (notification.Name)
		{
			// Fresh city data clears every field building from the view before the view is shown
			// again.
			case "CITY_DATA_ARRIVED":
				CityView cv = GetCityView() as CityView;
				if (null != cv)
				{
					cv.DestroyAllFieldBuilding();
				}
				break;
			// Redraws the city only when the main chrome is in its city state, so the update does
			// nothing while another view is active.
			case "CITY_VIEW_UPDATED":
				MainchromeMediator mainchrome = Facade.RetrieveMediator("mainchrome") as MainchromeMediator;
				if (mainchrome != null && mainchrome.ViewStateValue == MainchromeMediator.ViewState.CITY)
				{
					ShowView();
				}
				break;
			case "menifestLoadedComplete":
				ShowView();
				break;
			// ShowView always runs with its default full refresh. needRefresh is only cleared
			// here, and the dragon quest entrance is refreshed afterwards with no progress, so no
			// job search runs.
			case "showcityview":
				ShowView();

				if (needRefresh)
				{
					needRefresh = !needRefresh;
				}
				RefreshDragonTrainning();
				break;
			case "hidecityview":
				HideView();
				break;
			case "JOB_CANCELED":
				CancelJob(notification.Body as JobVO);
				RefreshHospital();
				break;
			// When the tutorial ends, the city is redrawn right away if it is on screen. Otherwise
			// needRefresh records the pending change. Either way the science, garrison and officer
			// tags are re-evaluated, the science center is set idle and the leader flag is
			// redrawn.
			case "fteComplete":
				{
					if (IsInCityView)
					{
						ShowView();
					}
					else
					{
						needRefresh = true;
					}

					// The science center tag is added only while some research is below its
					// maximum level.
					if (!IsAllResearchCompleted())
					{
						AddBuildingTag("ScienceCenter");
					}

					AddBuildingTag("Garrison");
					AddBuildingTag("OfficerQuarter");

					SetBuildingState("ScienceCenter", CityBuilding.BuildingState.Idle);
					UpdateLeaderFlag();
				}
				break;
			case "promotionUpdated": //活动banner显示
			case "payout_list_ready":
				UpdatePromotion();
				break;
			case "show_tourname_ico":
				UpdateTournament();
				break;
			case "show_gacha_free_times":
				CheckBuildingTag();
				break;
			case "after_got_new_dragon":
				RefreshDragonKeep(notification.Body as string);
				break;
			case "allianceCreated":
			case "allianceAccept":
			case "allianceDismiss":
			case "allianceRemove":
			case "leadertop":
				UpdateLeaderFlag();
				break;
			// Refreshes the alliance icon, the alliance gift icon and the AvA status after an
			// alliance check.
			case "checkAlliance":
				{
					AllianceGiftProxy agProxy = Facade.RetrieveProxy("AllianceGiftProxy") as AllianceGiftProxy;

					// When the check comes from leaving an alliance, the gift count is zeroed
					// before the gift icon is re-evaluated.
					if ((notification.Body as string) == "allianceRemove")
					{
						agProxy.TotalGift = 0;
					}

					UpdateAllianceIco();
					UpdateAllainceGiftIco();
					(Facade.RetrieveProxy("AvAProxy") as AvAProxy).RequestCurrentStatus();
				}
				break;
			case "show_alliance_gift":
			case "update_alliacne_gift_list":
				UpdateAllainceGiftIco();
				break;

			case "update_festival":
				UpdateFestivalAnim();
				break;
			// The notification type selects which event changed. A minigame update carries its
			// event in the body for the lucky island, while a wheel game update rereads the wheel
			// proxy itself.
			case "minigameEventUpdated":
				if(notification.Type == "minigame")
				{
					MinigameEventVO minigameEventVO = notification.Body as MinigameEventVO;
					UpdateLuckyIsland(minigameEventVO);
				}
				if (notification.Type == "wheelGame")
					UpdateWheelGameIcon();

				break;
			case "linkgameEventUpdated":
				LinkGameEventVO linkgameData = notification.Body as LinkGameEventVO;
				UpdateLinkGameIsland(linkgameData);
				break;
			// A new job refreshes the dragon quest entrance and the hospital.
			case "JOB_ADDED":
				{
					RefreshDragonTrainning();
					RefreshHospital();

					//针对boost不更新问题
					JobVO jobVO = notification.Body as JobVO;
					if(jobVO != null)
					{
						switch(jobVO.queue)
						{
							// A safety boost changes how the Fortress looks, so that slot is
							// redrawn when the city has a Fortress.
							case "boosts":
								if(jobVO.args != null && jobVO.args is string)
								{
									string boostType = jobVO.args as string;
									if(boostType == "safety")
									{
										BuildingVO vo =  CityProxy.instance.City.GetBuildingByType("Fortress");
										if(vo != null)
										{									
											RefreshSlot(vo.slot, "city");
										}
									}
								}
								break;
						}
					}
				}
				break;
				
			// Passing 100 to RefreshDragonTrainning makes it search for dragon jobs again.
			// Completed boosts get the same Fortress redraw as added boosts.
			case "JOB_COMPLETED":
				{
					JobVO job = notification.Body as JobVO;
					
					// Only a finished dragon_train job triggers the job search.
					if(job != null && job.queue == "dragon_train")
					{
						RefreshDragonTrainning(100);
					}

					//针对boost不更新问题
					if(job != null && job.queue == "boosts")
					{
						if(job.args != null && job.args is string)
						{
							string boostType = job.args as string;
							if(boostType == "safety")
							{
								BuildingVO vo =  CityProxy.instance.City.GetBuildingByType("Fortress");
								if (vo != null)
								{									
									RefreshSlot(vo.slot, "city");
								}
							}
						}
					}

					RefreshHospital();
				}
				break;
			// A progress of 50 stays below the job-search threshold in RefreshDragonTrainning, so
			// job updates only move the shown progress.
			case "JOB_UPDATED":
				RefreshDragonTrainning(50);
				RefreshHospital();
				break;
			// Refreshes the dragon quest entrance and the hospital, then the leader flag. A full
			// Refresh runs only when the body is the Fortress building.
			case "CITY_UPDATED":
				{
					//Bugfix : 从野地回来后，如果有龙出窝侦查会更新坐标
					RefreshDragonTrainning();

					// The body is read as a BuildingVO. Any other body type, or a building other
					// than the Fortress, skips the full Refresh.
					BuildingVO funcFortress = notification.Body as BuildingVO;
					if (funcFortress != null && funcFortress.type == "Fortress")
					{
						Refresh();
					}

					RefreshHospital();
				}
				UpdateLeaderFlag();
				break;
			// Any dragon level, quest or heal change refreshes the whole view and then the dragon
			// quest entrance.
			case "dragon_level_up":
			case "dragon_quest_update":
			case "dragon_heal_complete":
				//所有的龙刷新一次
				Refresh();
				RefreshDragonTrainning();
				break;
			// The periodic heartbeat updates the special buildings, applies any queued AvA
			// request, recomputes whether the ruby mine is open, and reapplies the troop upgrade
			// half offer time.
			case "heartBeatCmd":
				UpdateSpecialBuildings();
				UpdateAvABuilding();

				//5ruby镐状态更新
				RubymineProxy rubymineProxy = Facade.RetrieveProxy("RubymineProxy") as RubymineProxy;
				// The newbie window counts as open only when its end time is nonzero and still
				// ahead of server time.
				bool newerr = rubymineProxy.NewbieEnd(0) != 0 ? (rubymineProxy.NewbieEnd(0) - ApplicationVO.CurrentServerTime > 0) : false;
				// Slot 0 counts as open when its end is -1 or still ahead, and its cooldown ended
				// at least 3 before now. For example, with server time 1000, end -1 and cooldown
				// 990, the gap is -10, which is at most -3, so it is open. With cooldown 999 the
				// gap is -1, so it is not. Slots 1 and 2 below need a real future end time.
				bool be = (rubymineProxy.RubyEnd(0) == -1 || rubymineProxy.RubyEnd(0) - ApplicationVO.CurrentServerTime > 0) && (rubymineProxy.RubyCooldown(0) - ApplicationVO.CurrentServerTime) <= -3;
				bool be1 = (rubymineProxy.RubyEnd(1) - ApplicationVO.CurrentServerTime) > 0 && (rubymineProxy.RubyCooldown(1) - ApplicationVO.CurrentServerTime) <= -3;
				bool be2 = (rubymineProxy.RubyEnd(2) - ApplicationVO.CurrentServerTime) > 0 && (rubymineProxy.RubyCooldown(2) - ApplicationVO.CurrentServerTime) <= -3;

				// IsRubyOpen is written only when the feature is on and the ruby mine data is
				// ready. Otherwise it keeps its last value.
				if (rubymineProxy.IsRubyMineFeaturedOn && rubymineProxy.IsRubymineDataOk)
				{
					if (newerr || be || be1 || be2)
					{
						rubymineProxy.IsRubyOpen = true;
					}
					else 
					{
						rubymineProxy.IsRubyOpen = false;
					}
				}

				// The half-offer end time is reapplied on each heartbeat while the offer is on.
				CityView cView = GetCityView() as CityView;
				TroopUpgradeProxy upgradeProxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
				if (upgradeProxy.IsHalfOfferOn)
				{
					cView.SetTroopUpgradeHalfOffer(upgradeProxy.CurrentHalfOfferEndTime);
				}

				break;
			case "update_rubymine_status":
				UpdateRubyMine();
				break;
			case "updateTroopUpgradeBuildingStatus":
				UpdateTroopupgradeBuilding();
				break;
			case "updateTroopSaleEventBegin":
			case "updateTroopSaleEventEnd":
				(GetCityView() as CityView).UpdateTroopUpgradeHalfOfferTime((Facade.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy).CurrentHalfOfferEndTime);
				break;
			case "focusOnDragonQuestsEntrance":
				FocusOnBuilding((GetCityView() as CityView).GetSpecialBuilding(CityView.SpecialBuildingType.DRAGON_QUEST).gameObject, 1.5f);
				break;
			case "focusOnTroopUpgradeBuilding":
				FocusOnBuilding((GetCityView() as CityView).GetSpecialBuilding(CityView.SpecialBuildingType.TROOPUPGRADE_CLOSE).gameObject, 1.5f);
				break;
			case "focusOnAllianceBuilding":
				FocusOnBuilding((GetCityView() as CityView).GetSpecialBuilding(CityView.SpecialBuildingType.ALLIANCE).gameObject, 1);
				break;
			case "focusOnCitySecondEmptySlot":
				FocusOnBuilding((GetCityView() as CityView).GetSlot(6), 1);
				break;

			case "refreshdragonVISIBILITYinview":
				RefreshDragonVisibility();
				break;

			// Rebuilds the dummy shop entry with a fresh config, but only while the view exists
			// and is active. The entry is hidden, its config is recreated and then it is added
			// again.
			case "add_normal_dummy_shop":
				if (GetView() == null || !GetView().gameObject.activeSelf)
					break;

				GetView().HideSpecialBuilding(CityView.SpecialBuildingType.DUMMY_ITEM_ENTER);

				UpdateDummyEnterForFestival();

				GetView().AddSpecialBuilding(CityView.SpecialBuildingType.DUMMY_ITEM_ENTER);
				break;
			// Does the same rebuild as the dummy shop case, then reloads the view's assets and
			// redraws each dragon keep slot.
			case "new_christmas_enjoying":
				if (GetView() == null || !GetView().gameObject.activeSelf)
					break;

				GetView().HideSpecialBuilding(CityView.SpecialBuildingType.DUMMY_ITEM_ENTER);

				UpdateDummyEnterForFestival();

				GetView().AddSpecialBuilding(CityView.SpecialBuildingType.DUMMY_ITEM_ENTER);

				GetCityView().ReLoadAssets();

				RefreshDragonKeeps();

				break;

				// 切换城内防御
			case "CITY_DEFENSE_CHANGED":
				// An empty or missing mode string leaves the wall color unchanged.
				string resultData = notification.Body as string;
				if (string.IsNullOrEmpty(resultData))
					break;

				GetView().SetWallColorByMode(resultData);
				break;
			// Switches the tournament building to the Leaderboard_1 texture, but only while the
			// view is active.
			case "crossTournamentOpened":
				if (GetView() == null || !GetView().gameObject.activeSelf)
					break;

				CityView.SpecialBuildingConfig stBc = null;
				GetView().specialBuildingConfigs.TryGetValue(CityView.SpecialBuildingType.TOURNAMENT, out stBc);
				// If the config already uses Leaderboard_1, nothing is rebuilt. This keeps
				// repeated notifications from hiding and re-adding the building.
				if (stBc != null && stBc.BuildingName == "Leaderboard_1")
					break;

				GetView().HideSpecialBuilding(CityView.SpecialBuildingType.TOURNAMENT);

				GetView().UpdateSpecialBuildingTexture(CityView.SpecialBuildingType.TOURNAMENT, "Leaderboard_1");

				GetView().AddSpecialBuilding(CityView.SpecialBuildingType.TOURNAMENT);
				break;
			case "PointEventStart":
				UpdateFivePointEvent(false);
				break;
			case "PointEventStop":
				UpdateFivePointEvent(true);
				break;
			// The offer building is hidden before it is added, so a start notification that
			// arrives while the building is shown rebuilds it rather than adding it twice.
			case "offer_event_start":
				GetView().HideSpecialBuilding(CityView.SpecialBuildingType.OFF_EVENT);
				GetView().AddSpecialBuilding(CityView.SpecialBuildingType.OFF_EVENT);
				break;
			case "offer_event_end":
				GetView().HideSpecialBuilding(CityView.SpecialBuildingType.OFF_EVENT);
				break;
		}
	}

	/// <summary>
	/// Shorthand for the base view cast to CityView. It returns null when the view is of another
	/// type.
	/// </summary>
	private CityView GetView()
	{
		return GetCityView() as CityView;
	}

	/// <summary>
	/// Redraws the city slot of each dragon keep type in BuildingConstants.DRAGON_KEEPS that the
	/// current city has. Keep types the city lacks are skipped.
	/// </summary>
	private void RefreshDragonKeeps()
	{
		for (int i = 0; i < BuildingConstants.DRAGON_KEEPS.Count; ++i)
		{
			string eachKeep = BuildingConstants.DRAGON_KEEPS[i];

			BuildingVO building = CityProxy.instance.City.GetBuildingByType(eachKeep);
			if (building == null)
			{
				continue;
			}

			// Skips the refresh when the current city is null, as the guard is written here.
			if (CityProxy.GetInstance().City == null)
			{
				continue;
			}

			GetView().RefreshSlot(building.slot, "city", CityProxy.GetInstance().GetCityById(CityProxy.GetInstance().City.id));
		}
	}


	/// <summary>
	/// Passes the negations of the hospital proxy's "troops recovering" and "available troops"
	/// flags. It does nothing when the view is not a CityView.
	/// </summary>
	private void RefreshHospital()
	{
		CityView cityView = GetCityView() as CityView;
		if (cityView == null)
		{
			return;
		}

		HospitalProxy hospitalProxy = Facade.RetrieveProxy("hospital") as HospitalProxy;

		// For example, troops recovering and none available yields (false, true).
		cityView.RefreshHospital(!hospitalProxy.HasTroopsRecovering, !hospitalProxy.HasAvailableTroops);
	}

	/// <summary>
	/// Moves the city camera onto the building's transform at the given scale. When the move ends
	/// it sends the camera focus completion notification.
	/// </summary>
	private void FocusOnBuilding(GameObject building, float scale = 1)
	{
		Action onCompleted = () =>
		{
			this.SendNotification("cityCameraFocusComplete ");
		};

		GetCityView().FocusOn(
			building.transform,
			scale,
			1f,
			0.7f,
			onCompleted);
	}

	/// <summary>
	/// Shows the festival animation while the festival has time remaining above zero, and removes
	/// it otherwise.
	/// </summary>
	private void UpdateFestivalAnim()
	{
		if ((Facade.RetrieveProxy("festivalProxy") as FestivalProxy).FestivalRemainingTime > 0)
		{
			(GetCityView() as CityView).AddFestivalAnimation();
		}
		else
		{
			(GetCityView() as CityView).RemoveFestivalAnimation();
		}
	}

	/// <summary>
	/// closed is true for PointEventStop and false for PointEventStart.
	/// </summary>
	private void UpdateFivePointEvent(bool closed)
	{
		if (closed)
			(GetCityView() as CityView).RemoveFifthFestivalAnimation();
		else
			(GetCityView() as CityView).AddFifthFestivalAnimation();
	}

	/// <summary>
	/// Resets the building state after a job is cancelled. Jobs on other queues leave the buildings
	/// as they are.
	/// </summary>
	private void CancelJob(JobVO job)
	{
		switch (job.queue)
		{
			// The garrison goes idle only when no training job remains, because another queued
			// training job keeps it active.
			case "units":
				if (!HaveTrainningJob)
				{
					SetBuildingState("Garrison", CityBuilding.BuildingState.Idle);
				}
				break;
			case "research":
				SetBuildingState("ScienceCenter", CityBuilding.BuildingState.Idle);
				break;
		}
	}

	/// <summary>
	/// The tournament building is shown only when the tournament position is -1 or 2 and the
	/// player's tournament time is above zero. Every other position hides it.
	/// </summary>
	private void UpdateTournament()
	{
		if (ApplicationVO.tournament_position == -1 || ApplicationVO.tournament_position == 2)
		{
			int remainingTime = PlayerProxy.Instance.CurrentTournamentTime;

			if (remainingTime > 0)
				(GetCityView() as CityView).AddSpecialBuilding(CityView.SpecialBuildingType.TOURNAMENT);
			else
				(GetCityView() as CityView).HideSpecialBuilding(CityView.SpecialBuildingType.TOURNAMENT);
		}
		else
		{
			(GetCityView() as CityView).HideSpecialBuilding(CityView.SpecialBuildingType.TOURNAMENT);
		}


	}

	/// <summary>
	/// Adds the ruby mine with the open state last computed on the heartbeat. It does nothing when
	/// the feature is off or the view is not a CityView.
	/// </summary>
	private void UpdateRubyMine()
	{
		RubymineProxy rubymineProxy = Facade.RetrieveProxy("RubymineProxy") as RubymineProxy;
		if (rubymineProxy.IsRubyMineFeaturedOn && ((GetCityView() as CityView) != null))
		{
			(GetCityView() as CityView).AddRubyMine(rubymineProxy.IsRubyOpen);
		}
	}

	/// <summary>
	/// The alliance entrance is shown only to players without an alliance and is hidden once they
	/// join one.
	/// </summary>
	private void UpdateAllianceIco()
	{
		PlayerProxy playerProxy = PlayerProxy.Instance;

		if (playerProxy.PlayerVO.alliance == null)
			(GetCityView() as CityView).AddSpecialBuilding(CityView.SpecialBuildingType.ALLIANCE);
		else
			(GetCityView() as CityView).HideSpecialBuilding(CityView.SpecialBuildingType.ALLIANCE);
	}

	/// <summary>
	/// Shows the gift building only when the player is in an alliance, has a gift and the gift
	/// feature is open.
	/// </summary>
	private void UpdateAllainceGiftIco()
	{
		AllianceGiftProxy agProxy = Facade.RetrieveProxy("AllianceGiftProxy") as AllianceGiftProxy;
		// Gift data is cleared for a player without an alliance, so stale gifts cannot show the
		// icon after the player leaves.
		if (PlayerProxy.Instance.PlayerVO.alliance == null)
		{
			agProxy.ClearData();
		}

		bool hasGift = agProxy.Hasgift;
		bool isDisplay = agProxy.IsGiftFeaturedOpen;

		if (hasGift && isDisplay && PlayerProxy.Instance.PlayerVO.alliance != null)
			(GetCityView() as CityView).AddSpecialBuilding(CityView.SpecialBuildingType.ALLIANCE_GIFT);
		else
			(GetCityView() as CityView).HideSpecialBuilding(CityView.SpecialBuildingType.ALLIANCE_GIFT);
	}

	/// <summary>
	/// Does nothing before the tutorial is complete. With the feature on, it shows the open variant
	/// when the building is unlocked and the click status is set, and the closed variant otherwise.
	/// With the feature off, it hides both variants.
	/// </summary>
	private void UpdateTroopupgradeBuilding()
	{
		if (!ApplicationVO.fte_complete)
			return;

		TroopUpgradeProxy upgradeProxy = Facade.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
		CityView cityView = GetCityView() as CityView;

		if (upgradeProxy.IsTroopUpgradeFeaturedOn)
		{
			if (upgradeProxy.IsTroopBuildingUnLock && GameSettings.GetTroopUpgradeClickStatus())
			{
				cityView.AddSpecialBuilding(CityView.SpecialBuildingType.TROOPUPGRADE_OPEN);
			}
			else
			{
				cityView.AddSpecialBuilding(CityView.SpecialBuildingType.TROOPUPGRADE_CLOSE);
			}
		}
		else
		{
			cityView.HideSpecialBuilding(CityView.SpecialBuildingType.TROOPUPGRADE_OPEN);
			cityView.HideSpecialBuilding(CityView.SpecialBuildingType.TROOPUPGRADE_CLOSE);
		}
	}

	/// <summary>
	/// Redraws the keep slot that matches a newly gained dragon. It does nothing for an empty type
	/// or when the city has no such keep.
	/// </summary>
	private void RefreshDragonKeep(string dragonType)
	{
		if (string.IsNullOrEmpty(dragonType)) return;

		CityDetail cityDetail = CityProxy.GetInstance().City;

		BuildingVO func = cityDetail.GetBuildingByType(DragonConstants.DragonType2DragonKeep(dragonType));
		if (func != null)
		{
			RefreshSlot(func.slot, func.location);
		}
	}

	/// <summary>
	/// Activates the object of each city dragon whose type maps to a dragon keep and deactivates
	/// the others. Dragons without a registered mediator are skipped.
	/// </summary>
	public void RefreshDragonVisibility()
	{
		if (DisableRefreshDragonVisibility) return;

		CityDetail city = CityProxy.GetInstance().City;

		for (int i = 0, length = city.Dragons.Count; i < length; ++i)
		{
			GreatDragon dragon = city.Dragons[i];
			var mediator = ApplicationFacade.Instance.RetrieveMediator(dragon.type) as DragonMediator;
			if (mediator != null)
			{
				// The rule is "has a keep type", not "has a keep building". DragonType2DragonKeep
				// returning null is the only case that hides the dragon.
				mediator.Dragon.gameObject.SetActive(DragonConstants.DragonType2DragonKeep(dragon.type) != null);
			}
		}
	}

	/// <summary>
	/// 更新活动banner显示
	/// </summary>
	public void UpdatePromotion()
	{
		// All four checks must pass: a promotion exists, it is flagged for the city, the payout
		// list has loaded and its remaining time is above zero.
		PromotionsProxy promotionsProxy = Facade.RetrieveProxy("PromotionsProxy") as PromotionsProxy;
		if (promotionsProxy.HasPromotion && promotionsProxy.Promotion.show_city && ApplicationVO.payoutList != null && promotionsProxy.PromotionRemainingTime(promotionsProxy.Promotion) > 0)
		{
			(GetCityView() as CityView).AddSpecialBuilding(CityView.SpecialBuildingType.PROMOTION);
		}
		else
		{
			(GetCityView() as CityView).HideSpecialBuilding(CityView.SpecialBuildingType.PROMOTION);
			// When the promotion is hidden, the wheel game icon is re-evaluated as well, because
			// its show condition depends on the current promotion.
			UpdateWheelGameIcon();//offerTool or beginneroffer
		}
	}

	/// <summary>
	/// Hides the city buildings and resets the camera to the default scale so the dragon scene can
	/// be shown over the city.
	/// </summary>
	public void ShowDragonScene()
	{
		(GetCityView() as CityView).HideBuildings();

		GetCityView().ScaleTo(SlotBuildComponent.DEFAULT_SCALE_FACTOR);
	}

	public void FadeinCityBuildings()
	{
		(GetCityView() as CityView).FadeInBuildings();
	}

	/// <summary>
	/// 活动banner点击事件
	/// </summary>
	private void OnPromotionClick()
	{
		// Ignores the click while any of the three offer dialogs is open, so the promotion dialog
		// cannot stack on top of them.
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		PromotionsProxy promotionsProxy = ApplicationFacade.Instance.RetrieveProxy("PromotionsProxy") as PromotionsProxy;
		if (dialogsProxy.OpenedDialogIdentifiers.Contains("beginner_offer_dialog") ||
			dialogsProxy.OpenedDialogIdentifiers.Contains("offer_tool") ||
			dialogsProxy.OpenedDialogIdentifiers.Contains("beginnerOfferBonusDialog"))
			return;

		promotionsProxy.OpenPromotionDialogByTheme(promotionsProxy.Promotion);
	}
	/// <summary>
	/// Show condition for the promotion chest, paired with ShowWheelgame. While the wheel game
	/// building is shown, an offerTool promotion is refused, and a beginnerOffer promotion hides
	/// the wheel and takes its place.
	/// </summary>
	private bool ShowPromotion()
	{
		PromotionsProxy promotionsProxy = Facade.RetrieveProxy("PromotionsProxy") as PromotionsProxy;
		PromotionVO promotionVO = promotionsProxy.Promotion;
		CityView cityView = (GetCityView() as CityView);
		if (cityView.IsSpecialBuildingShow(CityView.SpecialBuildingType.WHEEL_GAME))
		{
			if (promotionVO.Type == "offerTool")
			{
				return false;
			}
			if (promotionVO.Type == "beginnerOffer")
			{
				cityView.HideSpecialBuilding(CityView.SpecialBuildingType.WHEEL_GAME);
			}
		}
		
		return true;
	}


	/// <summary>
	/// Show condition for the wheel game. It hides the promotion chest for an offerTool promotion
	/// or an expired beginnerOffer, and refuses to show while a beginnerOffer has time left. With
	/// no promotion it always allows showing.
	/// </summary>
	private bool ShowWheelgame()
	{
		PromotionsProxy promotionsProxy = Facade.RetrieveProxy("PromotionsProxy") as PromotionsProxy;
		PromotionVO promotionVO = promotionsProxy.Promotion;
		CityView cityView = (GetCityView() as CityView);
		if (promotionVO != null)
		{
			// A beginnerOffer with RemainingTime exactly 0 matches neither check, so nothing is
			// hidden and the wheel may show.
			if (promotionVO.Type == "offerTool" || (promotionVO.Type == "beginnerOffer" && promotionVO.RemainingTime < 0))
			{
				cityView.HideSpecialBuilding(CityView.SpecialBuildingType.PROMOTION);
			}
			if (promotionVO.Type == "beginnerOffer" && promotionVO.RemainingTime > 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Opens the leaderboard dialog unless it is already open.
	/// </summary>
	private void OnTournamentClick()
	{
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		if (dialogsProxy.OpenedDialogIdentifiers.Contains("leaderboard_dialog")) return;

		dialogsProxy.OpenDialog("leaderboard_dialog");
	}

	/// <summary>
	/// Only players without an alliance get a response. The no-alliance UI opens with source 5 and
	/// the entry step is logged, unless that panel is already open.
	/// </summary>
	private void OnAllianceClick()
	{
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		if (PlayerProxy.Instance.PlayerVO.alliance == null)
		{
			if (dialogsProxy.OpenedDialogIdentifiers.Contains("noAlliancePanel")) return;
			AllianceProxy allianceProxy = ApplicationFacade.Instance.RetrieveProxy("AllianceProxy") as AllianceProxy;
			allianceProxy.OpenNoAllianceUI(5);
			allianceProxy.SaveAllianceStepLogs("cityview_enter_alliance");
		}
	}

	/// <summary>
	/// Opens the AvA leaderboard through the AvA proxy.
	/// </summary>
	private void OnAvAEntryClick()
	{

		AvAProxy avaproxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
		avaproxy.openAvALeaderboardDialog();

	}

	/// <summary>
	/// Opens the alliance dialog unless it is already open.
	/// </summary>
	private void OnAllianceGiftClick()
	{
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		if (dialogsProxy.OpenedDialogIdentifiers.Contains("allianceDialog")) return;

		dialogsProxy.OpenDialog("allianceDialog");
	}

	/// <summary>
	/// Show condition shared by both troop upgrade variants. It hides both before either is shown,
	/// so at most one variant is on screen, and it always allows showing.
	/// </summary>
	private bool ShowTroopupgradeBuilding()
	{
		(GetCityView() as CityView).HideSpecialBuilding(CityView.SpecialBuildingType.TROOPUPGRADE_OPEN);
		(GetCityView() as CityView).HideSpecialBuilding(CityView.SpecialBuildingType.TROOPUPGRADE_CLOSE);

		return true;
	}

	/// <summary>
	/// Runs after the open variant loads. It sets tubState true and the ready flag, then applies
	/// the half offer end time if the offer is on.
	/// </summary>
	private void AfterTroopupgradeBuildingOpenLoad()
	{
		CityView cityView = GetCityView() as CityView;
		cityView.tubState = true;
		cityView.isTroopupgradeBuildingOK = true;

		TroopUpgradeProxy upgradeProxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
		if (upgradeProxy.IsHalfOfferOn)
		{
			cityView.SetTroopUpgradeHalfOffer(upgradeProxy.CurrentHalfOfferEndTime);
		}
	}
    /// <summary>
    /// Re-targets a running guidance step at a newly loaded closed troop upgrade building.
    /// </summary>
    private IEnumerator ResetGuidanceTroopUpgrade()
    {
        // Waits one frame before inspecting the building and guidance state.
        yield return null;

        CityView cityView = GetCityView() as CityView;
        bool guidanceFrameDisplay = MainContainer.Instance.GuidanceFrame.FrameActivated;
        GuidanceProxy guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
        if (guidanceFrameDisplay && guidanceProxy.HasTaskRunning)
        {
            BuildingSlotDynamic newBuilding = cityView.GetSpecialBuilding(CityView.SpecialBuildingType.TROOPUPGRADE_CLOSE);
            GuidanceStepVO step = MainContainer.Instance.GuidanceFrame.CurrentStep;
            if (step != null && newBuilding != null)
            {
                GuidanceHighlightedObjectVO highlightedObj = step.HighlighteObject;
                // Only the first step of a task that highlights troopUpgradeBuilding is moved to
                // watch the new object.
                if (highlightedObj != null && highlightedObj.ID == "troopUpgradeBuilding" && step.Index == 0)
                {
                    Debuger.LogWarning("MonitorHighlightedTriggerWhenOriginTargetDestroyed ...");

                    MainContainer.Instance.GuidanceFrame.MonitorHighlightedTriggerWhenOriginTargetDestroyed(newBuilding.gameObject);
                }
            }
        }
    }

	/// <summary>
	/// Runs after the closed variant loads. It sets tubState false and the ready flag.
	/// </summary>
	private void AfterTroopupgradeBuildingCloseLoad()
	{
		CityView cityView = GetCityView() as CityView;
		cityView.tubState = false;
		cityView.isTroopupgradeBuildingOK = true;

		TroopUpgradeProxy upgradeProxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
		// An unlocked building that has not been clicked yet starts the troop upgrade tutorial.
		if (upgradeProxy.IsTroopBuildingUnLock && !GameSettings.GetTroopUpgradeClickStatus())
		{
			cityView.isTroopupgradeBuildingOK = true;

			upgradeProxy.StartFTE();
		}

		//—— Start:奇迹之门点击监控引导更新(当城内又出现奇迹之门时触发监控) ——
		if (cityView.gameObject.activeSelf)
		{
			// A coroutine cannot run on an inactive object, so the guidance re-targeting is
			// started only while the view is active.
			cityView.StartCoroutine(ResetGuidanceTroopUpgrade());
		}
		//—— End ——
	}

	/// <summary>
	/// Opens the new troop dialog during an evolution and the troop upgrade dialog otherwise. If
	/// the chosen dialog is already open, it returns before the main chrome is hidden.
	/// </summary>
	private void OnTroopupgradeBuildingOpenClick()
	{
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;		
		TroopUpgradeProxy proxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;

		if (proxy.IsEvolution) 
		{
			if(dialogsProxy.OpenedDialogIdentifiers.Contains("new_troop_dialog")) return;
			dialogsProxy.OpenDialog("new_troop_dialog");
		}else
		{
			if(dialogsProxy.OpenedDialogIdentifiers.Contains("troop_upgrade_dialog")) return;
			dialogsProxy.OpenDialog("troop_upgrade_dialog");
		}
		// The main chrome is hidden only after a dialog has actually been opened.
		this.SendNotification("hide_mainchrome_ui");
	}

	/// <summary>
	/// Shows the unlock popup when the building is unlocked and the lock popup when it is not. Each
	/// popup is skipped if it is already open.
	/// </summary>
	private void OnTroopupgradeBuildingCloseClick()
	{
		TroopUpgradeProxy proxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;

		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		if (proxy.IsTroopBuildingUnLock)
		{
			if (dialogsProxy.OpenedDialogIdentifiers.Contains("troop_upgradebuilding_unlock_popup")) return;
			dialogsProxy.OpenDialog("troop_upgradebuilding_unlock_popup");
		}
		else
		{
			if (dialogsProxy.OpenedDialogIdentifiers.Contains("troop_upgradebuilding_lock_popup")) return;
			dialogsProxy.OpenDialog("troop_upgradebuilding_lock_popup");
		}
	}

	/// <summary>
	/// Fills the view's specialBuildingConfigs. Each entry is added only when its key is missing,
	/// so the first config registered for a type stays for the view's lifetime. The dummy shop
	/// entry is the exception: UpdateDummyEnterForFestival replaces it.
	/// </summary>
	private void InitSpecialBuildings()
	{
		CityView cityView = GetCityView() as CityView;

		// The arena entrance's condition delegate returns true only from player level 10 upward.
		CityView.SpecialBuildingConfig arenaEntry = new CityView.SpecialBuildingConfig("ArenaEnter", () =>
		{
			ArenaDialog.Show();
		}, () =>
		{
			return PlayerProxy.Instance.PlayerVO.level >= 10;
		});

		if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.ARENA_ENTER))
		{
			cityView.specialBuildingConfigs.Add(CityView.SpecialBuildingType.ARENA_ENTER, arenaEntry);
		}

	    // The dragon arena entrance needs a dragon of level 8 or more. With the PvP arena feature
	    // flag on, the player must also be level 15 or more.
	    CityView.SpecialBuildingConfig dragonArenaEntry = new CityView.SpecialBuildingConfig("DragonArenaEnter",() =>
	    {
	        DragonArenaDialog.Show(DragonArenaDialog.ENTRY_BUILDING, DragonArenaDialog.Status.ArenaList);
	    }, () =>
	    {
            if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.DRAGON_PVP_ARENA))
            {
                return CityProxy.instance.City.Dragons.Find(d => d.level >= 8) != null &&
                                PlayerProxy.Instance.PlayerVO.level >= 15;
            }
            else
            {
                return CityProxy.instance.City.Dragons.Find(d => d.level >= 8) != null;
            }
        });

	    if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.DRAGON_ARENA_ENTER))
	    {
	        cityView.specialBuildingConfigs.Add(CityView.SpecialBuildingType.DRAGON_ARENA_ENTER, dragonArenaEntry);
	    }
		// 联盟排行榜显示按钮
		CityView.SpecialBuildingConfig allianceTop = new CityView.SpecialBuildingConfig("AllianceTop", () =>
		{
			(ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).OpenDialog("AvA_LeaderboardTop");

		}, () => { return true; });

		if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.ALLIANCE_TOP))
		{
			cityView.specialBuildingConfigs.Add(CityView.SpecialBuildingType.ALLIANCE_TOP, allianceTop);
		}

		// The dummy shop entry is built only once the festival proxy has finished initialising.
		// The dummy shop and holiday notifications rebuild it later.
		if (NewFestivalProxy.Instance.IsInitCompleted)
		{
			UpdateDummyEnterForFestival();
		}

		// The promotion chest and the wheel game use each other's show conditions, ShowPromotion
		// and ShowWheelgame, to decide which of the two is visible.
		if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.PROMOTION))
			cityView.specialBuildingConfigs.Add(CityView.SpecialBuildingType.PROMOTION, new CityView.SpecialBuildingConfig("Chest", OnPromotionClick)
			{
				showCondition = ShowPromotion,
				persistentBuild = false
			});

		if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.WHEEL_GAME))
			cityView.specialBuildingConfigs.Add(CityView.SpecialBuildingType.WHEEL_GAME, new CityView.SpecialBuildingConfig("Roulette", () =>
			{
				(ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).OpenDialog("wheelGame");
			})
			{
				showCondition = ShowWheelgame,
				yoffset= 10,
				persistentBuild = false
			});

		// The tournament texture is chosen when the config is first added: Leaderboard_1 for a
		// cross-server tournament and Leaderboard_0 otherwise. crossTournamentOpened can switch it
		// to Leaderboard_1 later.
		LeaderBoardProxy leaderProxy = ApplicationFacade.Instance.RetrieveProxy("LeaderBoardProxy") as LeaderBoardProxy;
		string leadername = "Leaderboard_0";
		if (leaderProxy.IsCrossServerTournament())
		{
			leadername = "Leaderboard_1";
		}
		// The ALLIANCE and AVA_ENTRY entries below use the same building name and differ only in
		// their click handlers.
		if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.TOURNAMENT))
			cityView.specialBuildingConfigs.Add(
				CityView.SpecialBuildingType.TOURNAMENT,
				new CityView.SpecialBuildingConfig(leadername, OnTournamentClick)
				{
					persistentBuild = false
				});

		if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.ALLIANCE))
			cityView.specialBuildingConfigs.Add(
				CityView.SpecialBuildingType.ALLIANCE,
				new CityView.SpecialBuildingConfig("City_Alliance", OnAllianceClick)
				{
					persistentBuild = false
				});

		if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.AVA_ENTRY))
			cityView.specialBuildingConfigs.Add(
				CityView.SpecialBuildingType.AVA_ENTRY,
				new CityView.SpecialBuildingConfig("City_Alliance", OnAvAEntryClick)
				{
					persistentBuild = false
				});

		if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.ALLIANCE_GIFT))
			cityView.specialBuildingConfigs.Add(
				CityView.SpecialBuildingType.ALLIANCE_GIFT,
				new CityView.SpecialBuildingConfig("City_Alliance_Gift", OnAllianceGiftClick)
				{
					persistentBuild = false
				});

		if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.TROOPUPGRADE_OPEN))
			cityView.specialBuildingConfigs.Add(
				CityView.SpecialBuildingType.TROOPUPGRADE_OPEN,
				new CityView.SpecialBuildingConfig("Troopupgrade_Open", OnTroopupgradeBuildingOpenClick)
				{
					persistentBuild = false,
					showCondition = ShowTroopupgradeBuilding,
					afterLoad = AfterTroopupgradeBuildingOpenLoad
				});

		if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.TROOPUPGRADE_CLOSE))
			cityView.specialBuildingConfigs.Add(
				CityView.SpecialBuildingType.TROOPUPGRADE_CLOSE,
				new CityView.SpecialBuildingConfig("Troopupgrade_Close", OnTroopupgradeBuildingCloseClick)
				{
					persistentBuild = false,
					showCondition = ShowTroopupgradeBuilding,
					afterLoad = AfterTroopupgradeBuildingCloseLoad
				});

		if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.MINI_GAME))
			cityView.specialBuildingConfigs.Add(
				CityView.SpecialBuildingType.MINI_GAME,
				new CityView.SpecialBuildingConfig("lucky_island", () =>
				{
					(ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).OpenDialog("minigame");
				})
				{
					persistentBuild = false,
				});
		if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.LINK_GAME))
			cityView.specialBuildingConfigs.Add(
				CityView.SpecialBuildingType.LINK_GAME,
				new CityView.SpecialBuildingConfig("linkgame_island", () =>
				{
					(ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).OpenDialog("LinkGameMediator_DIALOG");
				})
				{
					persistentBuild = false,
				});
		if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.INFO_BAR))
			cityView.specialBuildingConfigs.Add(
				CityView.SpecialBuildingType.INFO_BAR,
				new CityView.SpecialBuildingConfig("InfoBarEnter", () =>
				{
					InfoBarDialog.Show("eventpageid");
				}));
		
		if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.DRAGON_QUEST))
			cityView.specialBuildingConfigs.Add(
				CityView.SpecialBuildingType.DRAGON_QUEST,
				new CityView.SpecialBuildingConfig("dragonquest_entry", () =>
				{
					ShowDragonTraning();
				}));

		if (!cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.OFF_EVENT))
		{
			// After loading, the offer event building is moved to a fixed local position.
			cityView.specialBuildingConfigs.Add(CityView.SpecialBuildingType.OFF_EVENT, new CityView.SpecialBuildingConfig("city_offer_event_1", () =>
			{
				var dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
				dialogsProxy.OpenDialog("offer_event_dialog");
			})
			{
				persistentBuild = false,
				afterLoadWithObj = (obj) =>
				{
					obj.transform.localPosition = new Vector3(-6.22f, 10, -7.38f);
				}
			});
		}

	}

	/// <summary>
	/// Replaces the dummy shop config. It picks the anniversary asset while the dummy event is
	/// being enjoyed and the plain asset otherwise, and adds a tag labelled with the dummy event
	/// title after load.
	/// </summary>
	private void UpdateDummyEnterForFestival()
	{
		CityView cityView = GetCityView() as CityView;

		// The old entry is removed first because Dictionary.Add throws on a key that already
		// exists.
		if (cityView.specialBuildingConfigs.ContainsKey(CityView.SpecialBuildingType.DUMMY_ITEM_ENTER))
		{
			cityView.specialBuildingConfigs.Remove(CityView.SpecialBuildingType.DUMMY_ITEM_ENTER);
		}

		string buildingName = "DummyItemEnter";
		// The enjoy state is captured when the config is built. The after-load delegate uses that
		// value even if the state changes before the asset loads.
		bool isEnjoy = NewFestivalProxy.Instance.IsEnjoyingDummy();
		if (isEnjoy) buildingName = buildingName + "_anniversary5th";
		CityView.SpecialBuildingConfig dummyItemEnter = new CityView.SpecialBuildingConfig(buildingName, () =>
		{
			DummyItemDialog.Show();

		}, () =>
		{
			return true;
		});

		// Does nothing if the view is gone or inactive when the asset finishes loading.
		dummyItemEnter.afterLoadWithObj = (obj) =>
		{
			if (GetCityView() == null) return;

			if (!GetCityView().gameObject.activeSelf) return;
			if (isEnjoy)
			{
				// In the anniversary variant, a tag prefab is created and attached to the object's
				// "tag" child with a zeroed rotation and unit scale.
				var buildingTag = GameObject.Instantiate(Resources.Load<GameObject>("Scenes/City/Buildings/buildingTag")) as GameObject;
				var buildingTagHook = obj.transform.Find("tag");
				buildingTag.transform.parent = buildingTagHook;
				buildingTag.transform.localPosition = new Vector3(0, 0, 0.3f);
				buildingTag.transform.localScale = Vector3.one;
				buildingTag.transform.localRotation = Quaternion.identity;
				buildingTag.GetComponentInChildren<BuildingTag>().Text = DI18n.T("dummyevent.title");

				var spriteActivity = obj.transform.Find("Activities").GetComponent<tk2dSprite>();
				// The activities sprite is drawn at order 5 and the optional animated sprites at
				// order 6, so the animations draw over it.
				spriteActivity.SortingOrder = 5;

				var activity1Transform = obj.transform.Find("Animated_1");
				if(activity1Transform != null)
				{
					var spriteActivity1 = activity1Transform.GetComponent<tk2dSprite>();
					spriteActivity1.SortingOrder = 6;
				}

				var activity2Transform = obj.transform.Find("Animated_2");
				if(activity2Transform != null)
				{
					var spriteActivity2 = activity2Transform.GetComponent<tk2dSprite>();
					spriteActivity2.SortingOrder = 6;
				}
			}
			else
			{
				obj.GetComponentInChildren<BuildingTag>().Text = DI18n.T("dummyevent.title");
			}
		};


		// Added only after the after-load delegate is set, so the stored config already carries
		// the delegate.
		cityView.specialBuildingConfigs.Add(CityView.SpecialBuildingType.DUMMY_ITEM_ENTER, dummyItemEnter);
	}

	/// <summary>
	/// Asks the view to update its special buildings. The heartbeat calls this method.
	/// </summary>
	private void UpdateSpecialBuildings()
	{
		(GetCityView() as CityView).UpdateSpecialBuildings();
	}

	/// <summary>
	/// Registers the configs first so the view's AddSpecialBuildings has every config in place when
	/// it runs.
	/// </summary>
	private void AddSpecialBuildings()
	{
		InitSpecialBuildings();

		(GetCityView() as CityView).AddSpecialBuildings();
	}

	/// <summary>
	/// Returns false at the first research below its maximum level. An empty research list counts
	/// as complete.
	/// </summary>
	public bool IsAllResearchCompleted()
	{
		for (int i = 0; i < ManifestProxy.manifestVO.researchsList.Count; i++)
		{
			string type = ManifestProxy.manifestVO.researchsList[i].type;
			int lv = PlayerProxy.Instance.PlayerVO.GetResearchLevel(type);

			if (lv < ManifestProxy.manifestVO.GetResearachMaxLv(type))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Removes the science center tag once every research is at its maximum level.
	/// </summary>
	public void RemoveResearchWhenAllComplete()
	{
		if (IsAllResearchCompleted())
		{
			RemoveBuildingTag("ScienceCenter");
		}
	}

	/// <summary>
	/// Activates and draws the city, then re-applies every special building, tag, building state,
	/// guidance object and dragon state. With isRefresh false, it reloads assets instead of
	/// redrawing from city data.
	/// </summary>
	public override void ShowView(bool isRefresh = true)
	{
		//重新建筑的时候，这里才会被调用
		if (city == null)
		{
			// A null city object means the city has to be rebuilt. Registration runs again, the
			// festival animation is re-evaluated and a full refresh is forced.
			OnRegister();
			UpdateFestivalAnim();
			isRefresh = true;
		}

		// The city object is activated before the camera and view calls below.
		city.SetActive(true);

		GetCityView().designHeight = 2560;
		GetCityView().AdjustCameraRegion();

		// A full refresh redraws the view from the current city's data in CityProxy.
		if (isRefresh)
		{
			GetCityView().Show(CityProxy.GetInstance().GetCityById(CityProxy.GetInstance().City.id));
		}
		else
		{
			GetCityView().ReLoadAssets();
		}

		// Tells the dragons to reposition, using this mediator's name as the body.
		SendNotification("relocateDragon", MediatorName);

		// This must run before the Update calls below, because they add or hide special buildings
		// by type and need the configs registered here.
		AddSpecialBuildings();

		//lucky island event
		MinigameProxy minigameProxy = Facade.RetrieveProxy("minigame") as MinigameProxy;
		UpdateLuckyIsland(minigameProxy.CurrentEvent);

		UpdateLeaderFlag();

		UpdatePromotion();
		UpdateTournament();
		UpdateAllianceIco();
		UpdateTroopupgradeBuilding();
		UpdateOfferEventBuilding();
		LinkGameProxy linkgameProxy = Facade.RetrieveProxy("GreatDragonChestProxy") as LinkGameProxy;
		UpdateLinkGameIsland(linkgameProxy.CurrentEvent);

		if (!IsAllResearchCompleted())
		{
			AddBuildingTag("ScienceCenter");
		}

		AddBuildingTag("Garrison");
		AddBuildingTag("OfficerQuarter");

		// The garrison and science center are set active while a training or research job exists.
		if (HaveTrainningJob)
		{
			SetBuildingState("Garrison", CityBuilding.BuildingState.Active);
		}

		if (HaveResearchJob)
		{
			SetBuildingState("ScienceCenter", CityBuilding.BuildingState.Active);
		}
		// Guidance objects are registered after the special buildings are added, so the alliance
		// building can be found.
		RegisterGuidanceObjects();

		UpdateMusterpointSts();

		RefreshHospital();
		// A progress of 100 is above the threshold, so each show also searches for dragon jobs.
		RefreshDragonTrainning(100);

		RefreshDragonVisibility();
	}

	/// <summary>
	/// Destroys the city game object. ShowView treats the resulting null city as a request to
	/// rebuild.
	/// </summary>
	public override void Remove()
	{
		GameObject.Destroy(city);
	}

	/// <summary>
	/// Decides whether a building gets a tag. Nothing is tagged before the tutorial is complete.
	/// The garrison is tagged without a training job, the science center without a research job and
	/// the officer quarter while free draws remain. Every other type gets no tag.
	/// </summary>
	protected override bool NeedBuildingTag(string buildingType)
	{
		if (!ApplicationVO.fte_complete)
		{
			return false;
		}

		if (buildingType == "Garrison")
		{
			return !HaveTrainningJob;
		}
		else if (buildingType == "ScienceCenter")
		{
			return !HaveResearchJob;
		}
		else if (buildingType == "OfficerQuarter")
		{
			return GeneralProxy.Instance.free_times > 0;
		}

		return false;
	}

	/// <summary>
	/// Handler for the view's FadeinOver event, hooked in OnRegister. It announces that the city
	/// has finished fading in.
	/// </summary>
	private void FadeinBuildingsOver(object target, EventArgs args)
	{
		SendNotification("city_fadein_complete");
	}

	/// <summary>
	/// Builds a localisation key from the lowercased type. For example, "Garrison" gives
	/// "buildings.garrison.tag".
	/// </summary>
	private string GetTagContent(string buildingType)
	{
		return DI18n.T("buildings." + buildingType.ToLower() + ".tag");
	}

	/// <summary>
	/// True only when the city object exists and is active in the hierarchy. fteComplete uses it to
	/// choose between redrawing now and setting needRefresh.
	/// </summary>
	private bool IsInCityView
	{
		get
		{
			return city != null && city.activeInHierarchy;
		}
	}

	/// <summary>
	/// Uses the view's current location. See IsEmptySlotByLocation for the emptiness rule.
	/// </summary>
	public bool IsEmptySlot(int slotId)
	{
		CityDetail city = CityProxy.GetInstance().City;

		BuildingVO srcBuilding = city.GetBuilding(slotId, GetCityView().location);

		// A slot counts as empty only when the city data has no building there, the slot object
		// has no CityBuilding component and no "ani" child.
		return srcBuilding == null && (GetCityView() as CityView).GetSlotByIndex(slotId).GetComponent<CityBuilding>() == null && (GetCityView() as CityView).GetSlotByIndex(slotId).transform.Find("ani") == null;
	}

	/// <summary>
	/// Same three checks as IsEmptySlot, but the data lookup uses the given location. The view slot
	/// is still looked up by index alone.
	/// </summary>
	public bool IsEmptySlotByLocation(int slotId, string location)
	{
		CityDetail city = CityProxy.GetInstance().City;

		BuildingVO srcBuilding = city.GetBuilding(slotId, location);
		return srcBuilding == null && (GetCityView() as CityView).GetSlotByIndex(slotId).GetComponent<CityBuilding>() == null && (GetCityView() as CityView).GetSlotByIndex(slotId).transform.Find("ani") == null;
	}

	public string SetCurrentEmptyCityView()
	{
		// Returns the first location with a free slot, checked in this order: city slots from 6 up
		// to CITY_MAX_BUILDING_SLOT, then the water, earth, nightshade and fire dragon islands for
		// dragons the player owns. It returns String.Empty when none is found. Only the city data
		// is checked, not the view objects.
		bool IsFind = false;
		string value = String.Empty;

		//cityview 在插槽6~36
		for (int i = 6; i <= BuildingConstants.CITY_MAX_BUILDING_SLOT; i++)
		{
			if (IsEmptySlotByCityView(i, "city"))
			{
				value = "city";
				IsFind = true;
				break;
			}
		}

		//waterDragon 在插槽8~12
		if ((ApplicationFacade.Instance.RetrieveProxy("DragonProxy") as DragonProxy).IsHaveDragon("WaterDragon") && !IsFind)
		{
			// The water island checks slots 8 to 11, since the bound is exclusive.
			for (int i = 8; i < 12; i++)
			{
				if (IsEmptySlotByCityView(i, "waterdragon"))
				{
					value = "waterdragon";
					IsFind = true;
					break;
				}
			}
		}

		//earthDragon 在插槽4~9 14-19
		if ((ApplicationFacade.Instance.RetrieveProxy("DragonProxy") as DragonProxy).IsHaveDragon("EarthDragon") && !IsFind)
		{
			// The earth island checks slots 4 to 9 first. Slots 14 to 19 are checked only when
			// that island's extra slots are unlocked and nothing has been found yet.
			for (int i = 4; i < 10; i++)
			{
				if (IsEmptySlotByCityView(i, "earthdragon"))
				{
					value = "earthdragon";
					IsFind = true;
					break;
				}
			}

			//snow isla
			if (!DragonProxy.Instance.IsDragonIslandSlotLocked("EarthDragon") && !IsFind)
			{
				// The extra island slots are reached only if slots 4 to 9 are all taken.
				for (int i = 14; i < 20; i++)
				{
					if (IsEmptySlotByCityView(i, "earthdragon"))
					{
						value = "earthdragon";
						IsFind = true;
						break;
					}
				}
			}
		}

		//nightshadedragon 在插槽4~9 14-19
		if ((ApplicationFacade.Instance.RetrieveProxy("DragonProxy") as DragonProxy).IsHaveDragon("NightshadeDragon") && !IsFind)
		{
			for (int i = 4; i < 10; i++)
			{
				if (IsEmptySlotByCityView(i, "nightshadedragon"))
				{
					value = "nightshadedragon";
					IsFind = true;
					break;
				}
			}

			//snow isla
			if (!DragonProxy.Instance.IsDragonIslandSlotLocked("NightshadeDragon") && !IsFind)
			{
				for (int i = 14; i < 20; i++)
				{
					if (IsEmptySlotByCityView(i, "nightshadedragon"))
					{
						value = "nightshadedragon";
						IsFind = true;
						break;
					}
				}
			}
		}

		//fireDragon 在插槽8~20
		if ((ApplicationFacade.Instance.RetrieveProxy("DragonProxy") as DragonProxy).IsHaveDragon("FireDragon") && !IsFind)
		{
			// The fire island checks slots 8 to 19.
			for (int i = 8; i < 20; i++)
			{
				if (IsEmptySlotByCityView(i, "firedragon"))
				{
					value = "firedragon";
					IsFind = true;
					break;
				}
			}
		}

		// The first match wins, so a free city slot hides free island slots from the result.
		return value;
	}

	/// <summary>
	/// A data-only check. The slot is empty when the city has no building at that slot under the
	/// given location name.
	/// </summary>
	public bool IsEmptySlotByCityView(int slotId, string cityViewName)
	{
		CityDetail city = CityProxy.GetInstance().City;
		BuildingVO building = city.GetBuilding(slotId, cityViewName);

		return building == null;
	}

	/// <summary>
	/// The lucky island is shown only when an event exists and is flagged to show in the city. A
	/// null event hides it.
	/// </summary>
	private void UpdateLuckyIsland(MinigameEventVO minigameEventVO)
	{
		bool shouldShow = minigameEventVO != null && minigameEventVO.ShowInCity;
		if (shouldShow)
		{
			(GetCityView() as CityView).AddSpecialBuilding(CityView.SpecialBuildingType.MINI_GAME);
		}
		else
		{
			(GetCityView() as CityView).HideSpecialBuilding(CityView.SpecialBuildingType.MINI_GAME);
		}
	}

	/// <summary>
	/// Shows the offer event building while the offer event proxy reports itself active, and hides
	/// it otherwise.
	/// </summary>
	private void UpdateOfferEventBuilding()
	{
		OfferEventProxy proxy = ApplicationFacade.Instance.RetrieveProxy("offerevent") as OfferEventProxy;

		bool showEvent = proxy.IsActive;

		if (showEvent)
		{
			(GetCityView() as CityView).AddSpecialBuilding(CityView.SpecialBuildingType.OFF_EVENT);
		}
		else
		{
			(GetCityView() as CityView).HideSpecialBuilding(CityView.SpecialBuildingType.OFF_EVENT);
		}
	}

	//LinkGame
	private void UpdateLinkGameIsland(LinkGameEventVO linkgameData)
	{
		// Any link game event shows the island, and a null event hides it.
		if (linkgameData != null)
		{
			(GetCityView() as CityView).AddSpecialBuilding(CityView.SpecialBuildingType.LINK_GAME);
		}
		else
		{
			(GetCityView() as CityView).HideSpecialBuilding(CityView.SpecialBuildingType.LINK_GAME);
		}
	}

	/// <summary>
	/// Rebuilds the top-alliance flag from scratch on each call, so repeated calls never stack
	/// duplicate flags.
	/// </summary>
	private void UpdateLeaderFlag()
	{
		var view = GetCityView() as CityView;
		bool isShow = AvALeaderTopProxy.Instance.isshow;

		// Unity's Destroy takes effect at the end of the frame, so removing the children while
		// enumerating the transform does not disturb the loop.
		foreach (Transform tr in view.alliancetop.transform)
		{
			GameObject.Destroy(tr.gameObject);
		}
		if (isShow)
		{
			(GetCityView() as CityView).AddSpecialBuilding(CityView.SpecialBuildingType.ALLIANCE_TOP);
			// The flag and name tag are made and placed under the top-alliance object only when
			// the response has an alliance name and that object is active.
			if (AvALeaderTopProxy.Instance.flagResponse != null
			    && AvALeaderTopProxy.Instance.flagResponse.result.flagpole.alliance_name != null
			    && view.alliancetop.activeSelf)
			{
				// The flag and tag are copies of the view's prefabs, parented under the
				// top-alliance object after the flag is set and the tag text is filled in.
				var flagView = GameObject.Instantiate(view.allianflag) as AllianceFlagView;
				var info = GameObject.Instantiate(view.tag) as BuildingTag;
				flagView.SetFlag(AvALeaderTopProxy.Instance.flagResponse.result.flagpole.alliance_flag);
				flagView.transform.localPosition = new Vector3(7.62f, 26, -10.37f);
				info.lInfo.text = AvALeaderTopProxy.Instance.flagResponse.result.flagpole.alliance_name.ToString();
				flagView.transform.parent = view.alliancetop.transform;
				info.transform.parent = view.alliancetop.transform;
			}
		}
		else
		{
			view.HideSpecialBuilding(CityView.SpecialBuildingType.ALLIANCE_TOP);
		}
	}

	/// <summary>
	/// Shows the wheel game building when the wheel proxy's current event is flagged for the city,
	/// and hides it otherwise. ShowWheelgame can still block it while a beginner offer is running.
	/// </summary>
	private void UpdateWheelGameIcon()
	{
		MinigameProxy wheelGameProxy = Facade.RetrieveProxy("wheelGame") as MinigameProxy;
		MinigameEventVO wheelEventVO = wheelGameProxy.CurrentEvent;

		if (wheelEventVO != null && wheelEventVO.ShowInCity)
		{
			(GetCityView() as CityView).AddSpecialBuilding(CityView.SpecialBuildingType.WHEEL_GAME);
		}
		else
		{
			(GetCityView() as CityView).HideSpecialBuilding(CityView.SpecialBuildingType.WHEEL_GAME);
		}
	}
	
	/// <summary>
	/// Sets the dragon quest entrance state. Locked comes first, then a running job with its
	/// progress, then unclaimed rewards when no jobs remain, then explore, then normal. A progress
	/// above 99.9 (callers pass 100) makes the proxy search for jobs first.
	/// </summary>
	public void RefreshDragonTrainning(float progress = 0)
	{
		CityView cityView = GetCityView() as CityView;
		if(cityView == null)
		{
			return;
		}
		
		DragonQuestProxy dragonQuestProxy = Facade.RetrieveProxy("DragonQuestProxy") as DragonQuestProxy;
		if(!dragonQuestProxy.IsUnlocked())
		{
			cityView.SetDragonTrainingStatus(DragonQuestStates.LOCKED);
			return;
		}
		// Only the 100 passed after a show or a finished dragon_train job triggers the search. 0
		// and 50 skip it.
		if(progress > 99.9f)
			dragonQuestProxy.FindJobs();
		
		JobVO job = dragonQuestProxy.GetJob();
		if(job != null)
		{
			// The job's Progress() is divided by 100 before it is passed to the view.
			cityView.SetDragonTrainingStatus(DragonQuestStates.JOB, job.dragon_type, job.Progress() / 100);
		}
		else if(!dragonQuestProxy.HasJobs() && dragonQuestProxy.HasRewardsUnclaimed())
		{
			cityView.SetDragonTrainingStatus(DragonQuestStates.AWARD);
		}
		else if (dragonQuestProxy.CanExplore())
		{
			cityView.SetDragonTrainingStatus(DragonQuestStates.EXPLORE);
		}
		else
		{
			cityView.SetDragonTrainingStatus(DragonQuestStates.NORMAL);
		}
	}

}
