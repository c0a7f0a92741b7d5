/*
 * Holds the player's one capital city and sends the server requests for its buildings, research,
 * troops, marches, defense troops and jobs. Responses go back into `capital` through the Seed
 * overloads and MergeDragons. PureMVC notifications such as CITY_UPDATED, JOB_ADDED and
 * RESOURCE_CHANGED then tell the views. Jobs can finish in two places: locally in UpdateJob as
 * time passes, and in CompleteJob from pushed data. The completedJobs map links the two so a job
 * is reported once. The class also works out client-side estimates, including ruby prices,
 * training and recovery times, carried load, march troop caps and march durations. SetMarchTime
 * and SetAvAMarchTime ask the server for a march duration and cache the inputs of the last query.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Patterns;
using Newtonsoft.Json;
using PureMVC.Interfaces;
using System;
using PrivetorUtilities;
using privetor;

/**
* 城市代理处理一切与城市数据相关的处理，<br />
* 主要功能包括城市建筑、城市资源及城市产量、作战部队、军事行动等处理机制，<br />
* 所有需要直接或间接或跟城市数据有关的都由此类处理，<br />
* 向后台发送协议及接收并处理响应。<br />
* 由于版本功能的增加，《列王的纷争》的每个城市订阅了一些以后城市会拥有的功能，<br />
* 因此需要获取城市的数据很多功能都在此类里处理，如获取城市、建筑等，也包括与玩家相关的作战部队、军事行动、物品等的处理；<br />
* 目前玩家只有一个主城，但《列王的纷争》为以后多个城市的版本做准备，很多功能默认目前只有一个城市，将后续增加的多个城市整合到这个容器，以待后续解决；<br />
*/
public class CityProxy : Proxy
{
    /// <summary>
    /// Registration name passed to the Proxy base by the constructor; other code finds this proxy
    /// through the facade under this key.
    /// </summary>
    public new const string NAME = "cityProxy"; //代理名
    /// <summary>
    /// The queues of the city's jobs (JobVO.queue).
    /// </summary>
    public const string WHERE_BUILDINGS = "building";
    /// <summary>
    /// These queue names hold the same strings that UpdateJob and CompleteJob compare against
    /// JobVO.queue as literals, for example "building", "research", "units", "march" and
    /// "dragon_train".
    /// </summary>
    public const string WHERE_RESEARCH = "research";
    public const string WHERE_TRAIN_UNITS = "units";
    public const string WHERE_RECOVER_TRAIN_UNITS = "recover_units";
    public const string WHERE_MARCH = "march";
    public const string WHERE_AVA_MARCH = "avamarch";
    public const string WHERE_DRAGON = "dragon";
    public const string WHERE_DRAGON_TRAIN = "dragon_train";
    public const string WHERE_ALLIANCE_BUILDINGS = "alliance_upgrade_building";
    public const string WHERE_ALLIANCE_RESEARCH = "alliance_upgrade_research";
    /// <summary>
    /// Used by Dragon_deployable: a dragon of level L needs at least maximum_life * (1 - 0.01 * L)
    /// life, so a level 10 dragon with 1000 maximum life needs 900.
    /// </summary>
    public const float dragonDelloyable_factor = 0.01f;
    /// <summary>
    /// The single city this proxy keeps. It is null until the first Seed(CityDetail), and
    /// GetCityById returns it whatever id is asked for.
    /// </summary>
    public CityVO capital;
    /// <summary>
    /// Created lazily by GetInstance and reset by ClearInstance; response callbacks call
    /// instance.Seed and instance.load, so they act on whichever proxy is current when the response
    /// arrives.
    /// </summary>
    public static CityProxy instance;

    /// <summary>
    /// Jobs that UpdateJob finished locally, keyed by job id, holding at most one job per queue;
    /// CompleteJob looks a job up here so it does not remove or announce that job a second time.
    /// </summary>
    private Dictionary<long, JobVO> completedJobs = new Dictionary<long, JobVO>();

    /// <summary>
    /// Backing field for the soundProxy property, filled on first use.
    /// </summary>
    private SoundProxy _soundProxy;
    /// <summary>
    /// Last duration SetMarchTime received from the server; it is shown again when inputs are
    /// unchanged, and zero means nothing has been received yet.
    /// </summary>
    private int marchTimeNum;
    /// <summary>
    /// Slowest troop type found by the latest SetMarchTime call; oldname keeps the previous call's
    /// value so a change of slowest troop triggers a new server query.
    /// </summary>
    private string trooplowName = string.Empty;
    private string oldname = string.Empty;
    /// <summary>
    /// Separate last end points for spy and non-spy queries, so switching march type does not
    /// wrongly reuse the other type's cache.
    /// </summary>
    private Vector2 oldSpyEndPoint = default(Vector2);
    private Vector2 oldAttackEndPoint = default(Vector2);
	/// <summary>
	/// Comma-joined assistant general ids for the current and the previous SetMarchTime call,
	/// compared to detect a changed assistant set.
	/// </summary>
	private string str_assistant_ids = string.Empty;
	private string old_assistant_ids = string.Empty;
    public int mapX = 200;
    public int mapY = 200;
    static Action app;
    /// <summary>
    /// Counterparts of the SetMarchTime cache fields, used only by SetAvAMarchTime.
    /// </summary>
    private string troopAvalowName = string.Empty;
    private string oldAvaname = string.Empty;
	private string ava_assistant_ids = string.Empty;
	private string oldava_assistant_ids = string.Empty;
    private Vector2 oldpoint = default(Vector2);
	
    public CityProxy() : base(NAME)
    {
    }

    /// <summary>
    /// Goes through GetInstance, so it builds the proxy if needed, then reads City, which stays
    /// null until a city has been seeded.
    /// </summary>
    public static IList<JobVO> GetJobs(string type)
    {
        return GetInstance().City.GetJobs(type);
    }
    
    public static JobVO GetJob(string type)
    {
        return GetInstance().City.GetJob(type);
    }

    /// <summary>
    /// 加载城市
    /// </summary>
    /// <param name="cityId">城市的id</param>
    /// <param name="callback">回调函数</param>
    public void load(int cityId, long job_id, Action<CityVO> callback = null, bool screenLoadingFlag = true, bool retryFlag = true, bool first = false)
    {
        // A job_id of long.MinValue means no job id is sent; any other value is added to the
        // request body.
        LoadData(cityId, job_id, callback, screenLoadingFlag, retryFlag, first);
    }

    public void load(int cityId, Action<CityVO> callback = null, bool screenLoadingFlag = true, bool retryFlag = true, bool first = false)
    {
        // long.MinValue marks "no job id" for LoadData, so this overload never sends job_id.
        load(cityId, long.MinValue, callback, screenLoadingFlag, retryFlag, first);
    }

    public void load()
    {
        // Reloads the capital by ApplicationVO.capitalId with the defaults: loading screen on,
        // retry on, not the first load.
        load(ApplicationVO.capitalId);
    }

    /// <summary>
    /// The cache path is built from the realm id and the capital id, not from cityId. A cached file
    /// is deserialized and seeded without a network call, and without it the method falls back to a
    /// normal LoadData request.
    /// </summary>
    private void LoadOfflineData(int cityId, long job_id, Action<CityVO> callback = null, bool screenLoadingFlag = true, bool retryFlag = true, bool first = false)
    {
        string filePath = FileSystem.CacheFilePath("cities", ApplicationProxy.JsonCacheFileName(new string[] { "cities", ApplicationVO.realmId.ToString(), ApplicationVO.capitalId.ToString() }));
        if (FileSystem.CacheFileExists(filePath))
        {
            string jsonText = FileSystem.ReadAllText(filePath);

            CityVO cityVO = JsonConvert.DeserializeObject<CityVO>(jsonText);
            CityDetail cityDetail = cityVO.city;
            Seed(cityDetail);

            if (callback != null)
            {
                callback(cityVO);
            }
        }
        else
        {
            LoadData(cityId, job_id, callback, screenLoadingFlag, retryFlag, first);
        }
    }

    private void LoadData(int cityId, long job_id, Action<CityVO> callback = null, bool screenLoadingFlag = true, bool retryFlag = true, bool first = false)
    {
        // First-load de-duplication: the first call with first=true sets the flag and sends the
        // request, and the next first=true call finds the flag set, clears it and returns without
        // a request. A third such call sends again.
        if (first && ApplicationVO.DuplicateRequestForCityJson)
        {
            ApplicationVO.DuplicateRequestForCityJson = false;
            return;
        }
        Dictionary<string, string> body = new Dictionary<string, string>();
        if (first)
        {
            // The ras_counter=F parameter is only added to the first-load request.
            body.Add("ras_counter", "F");
            ApplicationVO.DuplicateRequestForCityJson = true;
        }
        if (job_id != long.MinValue)
        {
            body.Add("job_id", job_id.ToString());
        }
        DServerConnection.instance.Get<CityVO>("cities/" + cityId + ".json",
                  body,
                (city) =>
                {
                    // The city is seeded and CITY_UPDATED is sent before the caller's callback, so
                    // the callback already sees the merged data.
                    Seed(city.city);
                    SendNotification("CITY_UPDATED");
                    if (callback != null)
                    {
                        callback(city);
                    }
                }, null, screenLoadingFlag, retryFlag);
    }

    /// <summary>
    /// Copies only the listed city figures onto the existing capital and leaves jobs, buildings,
    /// units and dragons alone; figures that arrive while capital is still null are dropped.
    /// </summary>
    public void Seed(CityFigureVO cf)
    {
        if (capital != null)
        {
            capital.city.resource_rates = cf.resource_rates;
            capital.city.slots = cf.slots;
            capital.city.queue_lengths = cf.queue_lengths;
            capital.city.maximum_marches = cf.maximum_marches;
            capital.city.maximum_troops = cf.maximum_troops;
            capital.city.march_speed_multiplier = cf.march_speed_multiplier;
            capital.city.max_wildernesses = cf.max_wildernesses;
            capital.city.population = cf.population;
            capital.city.tax_rate = cf.tax_rate;
            capital.city.happiness = cf.happiness;
            capital.city.storage_vault_protected_amount = cf.storage_vault_protected_amount;
            capital.city.building_speed_multiplier = cf.building_speed_multiplier;
        }
    }

    public void FilterDragons(CityDetail c)
    {
        // Filters the all_dragons list of the detail; Seed later merges the Dragons list, which
        // MergeDragons filters on its own.
        FilterDragons(c.all_dragons);
    }

    public static void FilterDragons(List<GreatDragon> dragons)
    {
        // A null list is accepted and left as is.
        if (dragons == null)
        {
            return;
        }
        // remove non-vaild dragons which possibly comes from old server.
        // we need to filter them because when a battle_report comes
        // it will indirectly create the dragons. and so the number will be wrong
        // for first page of the game while ViewDragonRecord hard code to 3
        for (int i = 0; i < dragons.Count; i++)
        {
            // A dragon is kept only if its type string is a key of DragonConstants.DRAGON_IDS.
            if (!DragonConstants.DRAGON_IDS.ContainsKey(dragons[i].type))
            {
                dragons.RemoveAt(i);
                break;
            }
        }
    }

    public void Seed(CityDetail c)
    {
        // CITY_DATA_ARRIVED goes out before capital is replaced, so its listeners still read the
        // previous city; CITY_VIEW_UPDATED at the end fires after the new data and generals are in
        // place.
        FilterDragons(c);
        SendNotification("CITY_DATA_ARRIVED");

        if (capital == null)
        {
            // First seed: the detail is wrapped in a new CityVO as is, so no dragon merge is
            // needed.
            capital = new CityVO();
            capital.city = c;
        }
        else
        {
            // The merge must run before capital.city is overwritten, because afterwards the old
            // dragon list would no longer be reachable; dragons missing from the new detail stay
            // in the merged list.
            List<GreatDragon> mergedDragons = MergeDragons(capital.city.Dragons, c.Dragons);

            capital.city = c;
            capital.city.Dragons = mergedDragons;
        }
        // Generals, assistant slots and the general refresh are rebuilt from the new detail on
        // every full seed.
        GeneralProxy.Instance.SeedGenerals(capital.city.generals);
        GeneralProxy.Instance.SeedAssistantGenerals(capital.city.general_slot);
        GeneralProxy.Instance.RefreshGenrals();
        SendNotification("CITY_VIEW_UPDATED");
    }

    public void Seed(IList<CityDetail> cities)
    {
        // Each entry is applied through GetCityById, which returns capital for any id. Several
        // entries therefore overwrite capital in turn while their dragons keep merging, capital
        // must already exist, and no notification is sent.
        foreach (CityDetail cd in cities)
        {
            var city = GetCityById(cd.id);
            var mergedDragons = MergeDragons(city.city.Dragons, cd.Dragons);
            city.city = cd;
            city.city.Dragons = mergedDragons;
        }
    }

    private List<GreatDragon> MergeDragons(List<GreatDragon> src, List<GreatDragon> dst)
    {
        // Merges dst into src in place and returns src. A dst dragon replaces the src dragon of
        // the same type, and an unseen type is appended with a DragonMediator registered under its
        // type name if none exists. Example: src [A lv5, B] and dst [A lv6, C] give [A lv6, B, C]
        // plus a new mediator for C.
        FilterDragons(dst);
        for (int i = 0; i < dst.Count; i++)
        {
            var dragonExistent = false;
            for (int j = 0; j < src.Count; j++)
            {
                if (src[j].type == dst[i].type)
                {
                    src[j] = dst[i];
                    dragonExistent = true;
                    break;
                }
            }
            if (!dragonExistent)
            {
                src.Add(dst[i]);
                var dragonMediator = Facade.RetrieveMediator(dst[i].type) as DragonMediator;
                // A mediator already registered under this type is reused rather than registered
                // twice.
                if (dragonMediator==null)
                {
                    Facade.RegisterMediator(DragonMediator.CreateInstance(dst[i].type, null, "city", 1));
                }
            }
        }
        return src;
    }

    public void UpdateCapitalRessources(Dictionary<string,long> resources)
    {
        // Updates the resources through CityDetail.UpdateResource, then sends RESOURCE_CHANGED so
        // resource displays refresh.
        City.UpdateResource(resources);

        SendNotification("RESOURCE_CHANGED");
    }

    /// <summary>
    /// Hides the base member with `new`; the id is ignored because this proxy holds a single city.
    /// </summary>
    public new CityVO GetCityById(int cityId)
    {
        return capital;
    }

    public void CancelBuildingJob(int cityId, string type)
    {
        // Finds the running job by building type on the capital; if there is none, no request is
        // made and no notification is sent.
        JobVO job = capital.city.GetJobByType(type);
        if (job == null)
        {
            return;
        }
        // CANCEL_BUILDING is sent from CancelJob's callback, so it follows the server's
        // confirmation and the local removal.
        CancelJob(job.id, () =>
        {
            SendNotification("CANCEL_BUILDING", job);
        });
    }

    public void CancelJob(long jobId, Action callback = null)
    {
        // The job is read before the request so that JOB_CANCELED can still carry it after
        // RemoveJob has dropped it from the city.
        JobVO job = City.GetJob(jobId);
        DServerConnection.instance.Delete<BaseResponseVO>("jobs/" + jobId + ".json",
             (response) =>
             {
                 // After a successful DELETE the job is removed locally, the returned city is
                 // seeded, the scheduled local notification is cancelled and then the optional
                 // callback runs.
                 City.RemoveJob(jobId);
                 instance.Seed(response.result.city);

                 SendNotification("JOB_UPDATED");
                 SendNotification("CITY_UPDATED");
                 SendNotification("JOB_CANCELED", job);
                 notificationProxy.CancelJobNotification(jobId);

                 if (callback != null)
                 {
                     callback();
                 }

             }, null);
    }

    /// <summary>
    /// Posts a nested city_building form (type, slot, location). On success it adds the new job,
    /// resources and building in place instead of reseeding the whole city.
    /// </summary>
    public void CreateBuilding(string cityId, string building_type, int slot, string location, Action<string, string, int> callback = null)
    {
        ((DefaultServerConnection)DServerConnection.instance).Post<BuildingResponse>("cities/" + cityId + "/buildings.json",
             new Dictionary<string, IDictionary<string, string>>
             {
                { 
                    "city_building", new Dictionary<string, string> 
                    {  
                        {"building_type", building_type},
                        {"slot", slot.ToString()},
                        {"location", location}
                    } 
                } },
             (buildingResponse) =>
             {
                 City.AddJob(buildingResponse.result.job);
                 City.UpdateResource(buildingResponse.result.resources);
                 City.AddBuilding(buildingResponse.result.city_building);

                 SendNotification("JOB_ADDED", buildingResponse.result.job);
                 SendNotification("BUILDING_ADDED", buildingResponse.result.city_building);
                 SendNotification("RESOURCE_CHANGED");

                 if (callback != null)
                 {
                     callback(cityId, building_type, slot);
                 }

                 soundProxy.PlaySound("SFX/start_construction");

                 notificationProxy.ScheduleJobNotification(buildingResponse.result.job);

                 // When the guidance proxy reports no task running, the city is reloaded quietly
                 // (no loading screen, no retry) to resync with the server; during a guided task
                 // this reload is skipped.
                 GuidanceProxy guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;
                 bool hasNewTaskRunning = guidanceProxy.HasTaskRunning;
                 if (!hasNewTaskRunning)
                 {
                     GetInstance().load(GetInstance().City.id, null, false, false);
                 }
             }, null);
    }

    /// <summary>
    /// Purely local: the server is not contacted. A throwaway BuildingVO carries slot and location
    /// so BUILDING_REMOVED listeners know which building went.
    /// </summary>
    public void RemoveBuilding(int slot, string location, int cityID)
    {
        CityDetail city = GetCityById(cityID).city;
        BuildingVO building = new BuildingVO();
        building.slot = slot;
        building.location = location;
        city.RemoveBuilding(slot, location);
        SendNotification("BUILDING_REMOVED", building);
    }

    /// <summary>
    /// Starts a timed upgrade. The building level is not changed here; it changes when UpdateJob or
    /// CompleteJob sees the job finish.
    /// </summary>
    public void UpgradeBuilding(string cityId, int slot, string location, Action<string, int> callback = null)
    {
        DServerConnection.instance.Put<BuildingResponse>("cities/" + cityId + "/buildings/" + slot + ".json",
            new Dictionary<string, string> 
            {             
               { "location", location },
            },
            (buildingResponse) =>
            {
                Debuger.Log("ruby is :" + buildingResponse.player_rubies);
                City.AddJob(buildingResponse.result.job);
                City.UpdateResource(buildingResponse.result.resources);

                SendNotification("JOB_ADDED", buildingResponse.result.job);
                SendNotification("BUILDING_UPDATED", buildingResponse.result.city_building);
                // Upgrading the OfficerQuarter sends an extra OFFICE_QUARTER_UPGRADED
                // notification.
                if (buildingResponse.result.city_building.type == "OfficerQuarter") { SendNotification("OFFICE_QUARTER_UPGRADED"); }
                // The player's whole item collection is replaced by the response's items, which
                // may reflect items spent on the upgrade.
                PlayerProxy.Instance.PlayerVO.items = buildingResponse.result.items;
                SendNotification("RESOURCE_CHANGED");
                SendNotification("ITEM_UPDATED");
                if (callback != null)
                {
                    callback(cityId, slot);
                }

                soundProxy.PlaySound("SFX/start_construction");

                notificationProxy.ScheduleJobNotification(buildingResponse.result.job);
            }, null);
    }

    public void InstantUpgradeBuilding(string cityId, int slot, string location, string buildingType, Action<string, int> callback = null)
    {
        DServerConnection.instance.Put<InstantUpgradeResponse>("cities/" + cityId + "/buildings/" + slot + "/update_by_ruby.json",
            new Dictionary<string, string> 
            {             
               { "location", location },
            },
            (response) =>
            {
                // Experience is read at the start of the callback, before the player is reseeded
                // below, so PLAYER_EXP_GAIN at the end reports the difference.
                long curExp = PlayerProxy.Instance.PlayerVO.exp;
                BuildingVO building = null;
                // The caller's callback runs before the city and player data are applied.
                if (callback != null)
                {
                    callback(cityId, slot);
                }

                if (response.result.city != null)
                {
                    Seed(response.result.city);
                    // The building is looked up only when the response contains a city; when it
                    // does not, building stays null and no toaster is shown.
                    building = instance.City.GetBuilding(slot, location);

                    SendNotification("RESOURCE_CHANGED");
                    SendNotification("CITY_UPDATED", building);
                }

                if (response.result.player != null)
                {
                    PlayerProxy.Instance.Seed(response.result.player);
                }
                if (buildingType == "OfficerQuarter")
                {
                    //获得自由召唤次数
                    BuildingVO officerQuarterBuilding = instance.City.GetBuildingByType("OfficerQuarter");
                    // The OfficerQuarter level is treated as just raised by one. For example,
                    // level 5 adds GetFreeGachaTimes(5) - GetFreeGachaTimes(4) free summons.
                    UpdateGeneralGachaFreeTimes(officerQuarterBuilding.level - 1, officerQuarterBuilding.level);                    
                }

                soundProxy.PlaySound("FEMALE/building_complete");
                SendNotification("report_gamecenter_achievement", "building");

                if (building != null)
                {
                    ToasterProxy toasterProxy = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
                    toasterProxy.ShowMessage(DI18n.T("toaster.instant-upgrade",
                        new Dictionary<string, System.Object>{
                            {"building",DI18n.T("buildings."+building.type+".name")},
                            {"level",building.level}
                            }), "toaster_i");
                }

                if (response.result.player != null)
                {
                    SendNotification("PLAYER_EXP_GAIN", response.result.player.exp - curExp);
                }
            }, null);
    }
    
    /// <summary>
    /// Goes over the game socket as a protobuf request, not over HTTP. cityDefended must be numeric
    /// text, because int.Parse throws FormatException otherwise, and the number is cast straight to
    /// WallMode.
    /// </summary>
    public void ToggleCityDefenseType(string cityId, string cityDefended, SocketRequestVO.OnSucCallBack callback)
    {
        var request = new city.ChangeWallModeReq();
        request.wall_mode = (city.WallMode)(int.Parse(cityDefended));
        GameSocket.SendProtobufRequest((int)MsgType.CHANGE_WALL_MODE_REQUEST, 0, request, callback);
    }

    public SocketConnection GameSocket
	{
        // Read from the facade's main container on every access rather than cached.
        get { return ApplicationFacade.Instance.MainContainer.socket; }
	}

    /// <summary>
    /// Wraps UpdateCity with a single tax_rate field and the RESOURCE_RATE_CHANGED notification.
    /// </summary>
    public void ChangeCityTaxRate(string cityId, string taxrate, Action<string, CityDetail> callback = null)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>() { { "tax_rate", taxrate } };
        UpdateCity(cityId, dict, "RESOURCE_RATE_CHANGED", callback);
    }

    /// <summary>
    /// Generic city PUT. The player is seeded before the city, then the caller-chosen notification
    /// is sent, then the callback receives the id and the new city detail.
    /// </summary>
    public void UpdateCity(string cityId, Dictionary<string, string> dict, string notification_name, Action<string, CityDetail> callback)
    {
        DServerConnection.instance.Put<UpdateCityResponse>("cities/" + cityId + ".json", dict,
            (response) =>
            {
                if (response.player != null)
                {
                    PlayerProxy.Instance.Seed(response.player);
                }
                Seed(response.city);
                SendNotification(notification_name);
                if (callback != null)
                {
                    callback(cityId, response.city);
                }
            }, null);
    }

    public void BeginResearch(ResearchManifestVO vo)
    {

        IDictionary<string, IDictionary<string, string>> body = new Dictionary<string, IDictionary<string, string>>();
        body["research"] = new Dictionary<string, string>();
        // The server gets only the research type; the cost and the job come back in the response.
        body["research"].Add("research_type", vo.type);
        ((DefaultServerConnection)DServerConnection.instance).Post<BuildingResponse>("cities/" + City.id + "/researches.json", body, HandleResearchCallBack);
    }

    public void HandleResearchCallBack(BuildingResponse vo)
    {
        // Resources are updated, with RESOURCE_CHANGED, before the new research job is added and
        // announced.
        UpdateCapitalRessources(vo.result.resources);
        City.AddJob(vo.result.job);
        SendNotification("JOB_ADDED", vo.result.job);

        soundProxy.PlaySound("SFX/start_research");

        notificationProxy.ScheduleJobNotification(vo.result.job);
    }

    public void RequestInstantResearch(ResearchManifestVO vo)
    {
        // Experience is read before the request here, whereas InstantUpgradeBuilding reads it
        // inside its callback.
        long curExp = PlayerProxy.Instance.PlayerVO.exp;

        IDictionary<string, IDictionary<string, string>> body = new Dictionary<string, IDictionary<string, string>>();
        body["research"] = new Dictionary<string, string>();
        body["research"].Add("research_type", vo.type);
        ((DefaultServerConnection)DServerConnection.instance).Post<InstantUpgradeResponse>("cities/" + City.id + "/researches/update_by_ruby.json",
            body,
            (response) =>
            {
                // The level shown in the toaster is read after the player has been reseeded, so it
                // is the new research level.
                HandleInstantResearchCallBack(response);
                ToasterProxy toasterProxy = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
                toasterProxy.ShowMessage(DI18n.T("toaster.instant-research",
                    new Dictionary<string, System.Object>{
                        {"level",PlayerProxy.Instance.PlayerVO.GetResearchLevel(vo.type)},
                        {"research",DI18n.T("research."+vo.type+".name")}
                        }), "toaster_i");

                if (response.result.player != null)
                {
                    SendNotification("PLAYER_EXP_GAIN", response.result.player.exp - curExp);
                }
            }, null);
    }

    public void RequestInstantAllianceResearch(AllianceResearchManifestVO vo)
    {
        long curExp = PlayerProxy.Instance.PlayerVO.exp;

        IDictionary<string, IDictionary<string, string>> body = new Dictionary<string, IDictionary<string, string>>();
        body["research"] = new Dictionary<string, string>();
        body["research"].Add("research_type", vo.type);
        ((DefaultServerConnection)DServerConnection.instance).Post<InstantUpgradeResponse>("cities/" + City.id + "/researches/update_by_ruby.json",
            body,
            (response) =>
            {
                HandleInstantResearchCallBack(response);
                ToasterProxy toasterProxy = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
                toasterProxy.ShowMessage(DI18n.T("toaster.instant-research",
                    new Dictionary<string, System.Object>{
                        {"level",PlayerProxy.Instance.PlayerVO.GetResearchLevel(vo.type)},
                        {"research",DI18n.T("research."+vo.type+".name")}
                        }), "toaster_i");
                if (response.result.player != null)
                {
                    SendNotification("PLAYER_EXP_GAIN", response.result.player.exp - curExp);
                }
            }, null);
    }

    public void HandleInstantResearchCallBack(InstantUpgradeResponse response)
    {
        // The player is seeded before the city, and RESOURCE_CHANGED and CITY_UPDATED are sent
        // only when a city came back.
        if (response.result.player != null)
        {
            PlayerProxy.Instance.Seed(response.result.player);
        }
        if (response.result.city != null)
        {
            Seed(response.result.city);
            SendNotification("RESOURCE_CHANGED");
            SendNotification("CITY_UPDATED");
        }
        SendNotification("report_gamecenter_achievement", "research");

        soundProxy.PlaySound("FEMALE/research_complete");
    }

    public void RequestTrainJob(int cityId, int total, TroopManifestVO vo, System.Action<TrainResponse> callBack = null)
    {
        IDictionary<string, IDictionary<string, string>> body = new Dictionary<string, IDictionary<string, string>>();
        body["units"] = new Dictionary<string, string>();
        body["units"].Add("unit_type", vo.type);
        body["units"].Add("quantity", total.ToString());
        ((DefaultServerConnection)DServerConnection.instance).Post<TrainResponse>("cities/" + cityId + "/units.json",
                body,
                (response) =>
                {
                    HandleTrainCallBack(response);

                    if (callBack != null)
                    {
                        callBack(response);
                    }
                }, null);
        // This achievement report is sent as soon as the request is issued, outside the response
        // callback, and carries the troop count.
        SendNotification("report_gamecenter_achievement", total);
    }

    public void RecoverTroops(string unit_type, int quantity, System.Action onComplete = null)
    {
        System.Action<TrainResponse> callback = (obj) =>
        {
            // On success the city is reseeded and a local notification is scheduled for the
            // returned recovery job.
            Seed(obj.result.city);
            SendNotification("CITY_UPDATED");
            notificationProxy.ScheduleJobNotification(obj.result.job);

            if (onComplete != null)
            {
                onComplete();
            }
        };
        // Flat form body, unlike RequestTrainJob's nested one, sent to the recover endpoint for
        // the capital.
        DServerConnection.instance.Post<TrainResponse>("cities/" + ApplicationVO.capitalId + "/units/recover.json",
        new Dictionary<string, string>()
            {
                {"unit_type", unit_type},
                {"quantity", quantity.ToString()}
            }, callback, null, true, true, false, true);
    }

    public void RecoverTroopsByRuby(string unit_type, int quantity, System.Action onComplete = null)
    {
        List<SelectedTroopsVO> selectedTroopsVect = new List<SelectedTroopsVO>();
        selectedTroopsVect.Add(new SelectedTroopsVO(0, quantity, unit_type));
        // The ruby price comes from BattleReportVO.CalcRecoverableRubies for a single selection of
        // this type and quantity.
        int totalRubyCost = BattleReportVO.CalcRecoverableRubies(selectedTroopsVect);
        // When the player has fewer rubies than the price, the payment list is requested and
        // nothing is sent.
        if (PlayerProxy.Instance.PlayerVO.rubies < totalRubyCost)
        {
            SendNotification("requestPaymentList", "troopRecovery");
            return;
        }
        System.Action<CityResponse> onRequestComplete = (obj) =>
        {
            Seed(obj.result.city);
            SendNotification("CITY_UPDATED");

            if (onComplete != null)
            {
                onComplete();
            }
        };
        var instant_recovery_click = new System.Action(() =>
        {
            DServerConnection.instance.Post<CityResponse>(
                "cities/" + ApplicationVO.capitalId + "/units/recover_by_ruby.json",
                new Dictionary<string, string>() { { "unit_type", unit_type}, { "quantity", quantity.ToString() } }, onRequestComplete, null, true, true, false, true);
        });
        // The recovery request is wrapped in an action and handed to RubyWarn.CheckAndExecute with
        // the price, so the POST happens only when that call runs the action.
        RubyWarn.CheckAndExecute(RubyWarn.WarnPoint.InstantRecovery, totalRubyCost, instant_recovery_click);
    }

    public void DismissHospitalUnits(string unit_type, int quantity, System.Action onComplete = null)
    {
        System.Action<BaseVO> callback = (obj) =>
        {
            // The local hospital count is reduced by the quantity instead of reseeding the city;
            // the unit type must already be a key of hospital_units, or the dictionary indexer
            // throws KeyNotFoundException.
            City.hospital_units[unit_type] -= quantity;
            SendNotification("CITY_UPDATED");

            if (onComplete != null)
            {
                onComplete();
            }
        };
        DServerConnection.instance.Delete<BaseVO>("cities/" + ApplicationVO.capitalId + "/units/dismiss_hospital_units.json",
            new Dictionary<string, string>()
            {
                {"unit_type", unit_type},
                {"quantity", quantity.ToString()}
            },
            callback);
    }

    void HandleTrainCallBack(TrainResponse vo)
    {
        // The job is added and the returned city is seeded before JOB_ADDED is sent and a local
        // notification is scheduled.
        City.AddJob(vo.result.job);
        Seed(vo.result.city);
        SendNotification("JOB_ADDED", vo.result.job);

        soundProxy.PlaySound("SFX/start_training");

        notificationProxy.ScheduleJobNotification(vo.result.job);
    }


    public void RequestInstantTrainJob(int cityId, int total, TroopManifestVO vo)
    {
        // Experience is captured before the request so the gain can be reported once the player is
        // reseeded.
        long curExp = PlayerProxy.Instance.PlayerVO.exp;

        IDictionary<string, IDictionary<string, string>> body = new Dictionary<string, IDictionary<string, string>>();
        body["units"] = new Dictionary<string, string>();
        body["units"].Add("unit_type", vo.type);
        body["units"].Add("quantity", total.ToString());
        ((DefaultServerConnection)DServerConnection.instance).Post<TrainResponse>("cities/" + cityId + "/units/create_by_ruby.json",
                body,
                (response) =>
                {
                    HandleInstantTrainCallBack(response);
                    ToasterProxy toasterProxy = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
                    toasterProxy.ShowMessage(DI18n.T("toaster.instant-train",
                        new Dictionary<string, System.Object>{
                        {"num",total.FormattedNumber()},
                        {"troop",DI18n.T("troops."+vo.type+".name")}
                        }), "toaster_i");

                    if (response.result.player != null)
                    {
                        SendNotification("PLAYER_EXP_GAIN", response.result.player.exp - curExp);
                    }
                }, null);
        // As in RequestTrainJob, the achievement report goes out right after the request is
        // issued, not in the response callback.
        SendNotification("report_gamecenter_achievement", total);
    }

    void HandleInstantTrainCallBack(TrainResponse vo)
    {
        // Instant training creates no job: the returned city already includes the trained units.
        Seed(vo.result.city);
        SendNotification("CITY_UPDATED");

        soundProxy.PlaySound("FEMALE/training_complete");

        if (vo.result.player != null)
        {
            PlayerProxy.Instance.Seed(vo.result.player);
        }
    }

    public void RequestMarch(March vo, GreatDragon dragon = null, string breakProtection = "false", AllianceRequestVO requestvo = null)
    {
        // Builds the nested march form. Optional fields are added only when present: dragon type,
        // general id (left out for spy, transport and spy-campaign marches), resources and
        // alliance request id.
        IDictionary<string, IDictionary<string, string>> body = new Dictionary<string, IDictionary<string, string>>();
        body["march"] = new Dictionary<string, string>();
        if (dragon != null)
        {
            body["march"].Add("dragon_type", dragon.type);
        }
        // Units and resources are sent as JSON strings inside the form fields.
        body["march"].Add("units", JsonConvert.SerializeObject(vo.units));
        if (vo.march_type != MarchType.SPY_MARCH && vo.march_type != MarchType.TRANSPORT_MARCH && vo.march_type != MarchType.SPY_CAMPAIGN)
        {
            body["march"].Add("general_id", vo.general_id + "");
        }
        if (vo.resources != null)
        {
            body["march"].Add("resources", JsonConvert.SerializeObject(vo.resources));
        }
        body["march"].Add("breakProtection", breakProtection);

        if (requestvo != null)
        {
            body["march"].Add("alliance_request_id", requestvo.id + "");
        }

        // When FieldBossProxy says the target is a field boss, the sent type is replaced: spy
        // marches become SPY_WILDBOSS and every other type becomes ATTACK_WILDBOSS.
        if (FieldBossProxy.Instance.JudgeFieldBossForCurrentMap(vo.x, vo.y))
        {
            if (vo.march_type == MarchType.SPY_MARCH)
            {
                body["march"].Add("type", MarchType.SPY_WILDBOSS);
            }
            else
            {
                body["march"].Add("type", MarchType.ATTACK_WILDBOSS);
            }
        }
        else
        {
            body["march"].Add("type", vo.march_type);
        }
        // Campaign marches send instance_id instead of coordinates, and their response only tells
        // CampaignProxy to mark the campaign attacked and sends CAMPAIGN_UPDATE.
        if (vo.march_type == MarchType.ATTACK_CAMPAIGN || vo.march_type == MarchType.SPY_CAMPAIGN)
        {
            body["march"].Add("instance_id", vo.campaign_id + "");

            ((DefaultServerConnection)DServerConnection.instance).Post<MarchResponseVO>("cities/" + ApplicationVO.capitalId + "/marches.json", body, (marchresponse) =>
            {
                CampaignProxy prCampaign = Facade.RetrieveProxy("CampaignProxy") as CampaignProxy;
                prCampaign.Attack(vo.campaign_id);
                SendNotification("CAMPAIGN_UPDATE");
            });
        }
        else
        {
            body["march"].Add("x", vo.x + "");
            body["march"].Add("y", vo.y + "");

            ((DefaultServerConnection)DServerConnection.instance).Post<CreateMarchResponseVO>("cities/" + ApplicationVO.capitalId + "/marches.json", body,
            (response) =>
            {
                // The response carries city parts rather than a full city, so each field is
                // replaced on capital one by one and dragons are merged; a null dragons list
                // leaves them untouched.
                City.AddJob(response.result.job);

                capital.city.boosts = response.result.boosts;
                capital.city.resources = response.result.resources;

                if (response.result.dragons != null)
                {
                    List<GreatDragon> mergedDragons = MergeDragons(capital.city.Dragons, response.result.dragons);
                    capital.city.Dragons = mergedDragons;
                }
                
                capital.city.units = response.result.units;
                capital.city.jobs = response.result.jobs;
                capital.city.marches = response.result.marches;
                capital.city.resource_rates = response.result.resource_rates;

                // GeneralProxy gets the new march list so it can update the generals' march state.
                GeneralProxy.Instance.UpdateGeneralByMarch(response.result.marches);
                PlayerProxy.Instance.PlayerVO.boosts = response.result.boosts;

                SendNotification("JOB_ADDED", response.result.job);
                // The march is found through the job's march_id; attack and spy marches switch to
                // battle music and play the start sound.
                string  mType = City.GetMarchById(response.result.job.march_id).march_type;
                if (mType == MarchType.ATTACK_MARCH || mType == MarchType.SPY_MARCH)
                {
                    soundProxy.PlayMainBGM("battle_track");
                    soundProxy.PlaySound("SFX/start_march");
                }

                // An alliance request returned with the march is passed on to
                // AllianceRequestProxy.
                if (response.result.alliance_request != null)
                {
                    (Facade.RetrieveProxy("AllianceRequestProxy") as AllianceRequestProxy).SeedAllianceRequest(response.result.alliance_request);
                }
            }, null);
        }

    }

    public void HandleRecallMarch(MarchResponseVO vo)
    {
        // After applying the recall, default music comes back only when no attack or spy march is
        // still marching.
        HandleMarch(vo);
        if (!HaveAttackMarchingJob)
        {
            soundProxy.PlayDefaultMainBGM();
        }
    }

    public void HandleSendHomeMarch(MarchResponseVO vo)
    {
        HandleMarch(vo);
    }

    /// <summary>
    /// Shared by recall and send-home responses: adds the job, seeds the city, copies the city
    /// boosts to the player, then sends JOB_ADDED.
    /// </summary>
    public void HandleMarch(MarchResponseVO vo)
    {
        City.AddJob(vo.result.job);
        Seed(vo.result.city);
        PlayerProxy.Instance.PlayerVO.boosts = vo.result.city.boosts;
        SendNotification("JOB_ADDED", vo.result.job);
    }

    public void RecallMarch(March march)
    {
        // Uses the march's own city_id in the URL, while SendHomeMarch uses this proxy's City.id.
        DServerConnection.instance.Delete<MarchResponseVO>("cities/" + march.city_id + "/marches/" + march.id + ".json",
             (response) => HandleRecallMarch(response), null);
    }

    public void SendHomeMarch(March march)
    {
        DServerConnection.instance.Delete<MarchResponseVO>("cities/" + City.id + "/marches/" + march.id + ".json",
             (response) => HandleSendHomeMarch(response), null);
    }

    public void AbandonTerrain(MapTerrainVO vo, Action callback = null)
    {
        IDictionary<string, string> body = new Dictionary<string, string>();
        body.Add("x", vo.x + "");
        body.Add("y", vo.y + "");

        // DELETE with the target coordinates. On success the city is reseeded, the wilderness is
        // dropped from the player, and a toaster names the terrain using its lower-cased type as
        // the translation key.
        DServerConnection.instance.Delete<AbandonWildVO>("cities/" + ApplicationVO.capitalId + "/wildernesses/abandon.json",
            body,
            (wildVO) =>
            {
                HandleAbandon(wildVO);
                PlayerProxy.Instance.PlayerVO.RemovePlayerWilderness(vo.id);
                SendNotification(NotificationConstants.ABANDON_TERRAIN_SUCCESS, vo);
                ToasterProxy toasterProxy = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
                toasterProxy.ShowMessage(DI18n.T("toaster.wildabandon", new Dictionary<string, System.Object> { { "wild_type", DI18n.T("map." + vo.type.ToLower() + ".name") } }), "toaster_i");
                if (callback != null)
                {
                    callback();
                }
            }, null);
    }


    public void DismissTroops(int num, string type)
    {
        IDictionary<string, IDictionary<string, string>> body = new Dictionary<string, IDictionary<string, string>>();
        body["units"] = new Dictionary<string, string>();
        body["units"].Add("unit_type", type);
        body["units"].Add("quantity", num + "");

        // DELETE carrying a nested units form. After the city is reseeded, troopsNumChanged is
        // sent and a toaster reports the amount.
        DServerConnection.instance.Delete<DismissTroopsVO>("cities/" + ApplicationVO.capitalId + "/units/dismiss.json", body,
            (response) =>
            {
                HandleDismissTroopsComplete(response);
                ToasterProxy toasterProxy = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
                toasterProxy.ShowMessage(DI18n.T("toaster.dismiss-train",
                    new Dictionary<string, System.Object>{
                        {"num",num.FormattedNumber()},
                        {"troop",DI18n.T("troops."+type+".name")}
                        }), "toaster_i");
            }
        ,null);
    }

    void HandleDismissTroopsComplete(DismissTroopsVO vo)
    {
        // Sends troopsNumChanged rather than CITY_UPDATED.
        Seed(vo.result.city);
        SendNotification("troopsNumChanged");
    }

    void HandleAbandon(AbandonWildVO vo)
    {
        Seed(vo.result.city);
        SendNotification("CITY_UPDATED");
    }

    public void UpdateJob(int time)
    {
        // Meant to run with the current time. It walks a copy of the job list, because finished
        // jobs are removed from City.jobs inside the loop.
        if (City.jobs.Count > 0)
        {
            new List<JobVO>(City.jobs).ForEach((job) =>
                {
                    if (job.IsComplete(time))
                    {
                        if (job.queue == "building")
                        {
                            BuildingVO building = City.GetBuilding(job);
                            if (building != null)
                            {
                                // For an OfficerQuarter whose level changes, extra free summons
                                // are granted for the difference between the old level and the
                                // job's target level.
                                if (building.level != job.level)
                                {
                                    if (building.type == "OfficerQuarter")
                                    {
                                        UpdateGeneralGachaFreeTimes(building.level, job.level);
                                    }
                                }     
                               
                                // The building jumps straight to the job's target level, even if
                                // that is more than one level up.
                                building.level = job.level;                                
                            }
                        }
                        else if (job.queue == "research")
                        {
                            // Research jobs raise the player's research level for that type.
                            PlayerProxy.Instance.PlayerVO.UpdateResearchLevel(job.research_type);
                        }

                        if (job.queue == "units")
                        {
                            long d = job.duration;
                            long i = job.quantity;
                            Debuger.Log("duration == " + d);
                            Debuger.Log("quantity == " + i);
                            // Training experience is duration * quantity / 60 + 1 using whole
                            // numbers. For example, 120 s for 30 units gives 120*30/60+1 = 61.
                            SendNotification("PLAYER_EXP_GAIN", d * i / 60 + 1);
                        }

                        // March jobs stay in the list; only CompleteJob removes them, when the
                        // server reports the battle.
                        if (job.queue != "march")
                        {
                            City.RemoveJob(job.id);

                            // Drops the remembered job of the same queue; the loop breaks right
                            // after Remove, so the modified dictionary is never enumerated
                            // further.
                            foreach (long id in completedJobs.Keys)
                            {
                                if (completedJobs[id].queue == job.queue)
                                {
                                    completedJobs.Remove(id);
                                    break;
                                }
                            }

                            // Records this job as completed locally so that a later CompleteJob
                            // for the same id only clears the entry.
                            if (!completedJobs.ContainsKey(job.id))
                            {
                                completedJobs.Add(job.id, job);
                            }
                            else
                            {
                                completedJobs[job.id] = job;
                            }

                            SendNotification("JOB_COMPLETED", job);
                            SendNotification("report_gamecenter_achievement", job.queue);
                        }

                        // The first time a finished job reports IsPassed, the city is reloaded
                        // quietly with this job's id; the passed flag stops a reload on every
                        // later tick.
                        if (!job.passed && job.IsPassed(time))
                        {
                            instance.load(City.id, job.id, null, false, false);
                            job.passed = true;
                        }

                        if (job.queue == "dragon_train")
                        {
                            DragonQuestProxy dqp = Facade.RetrieveProxy("DragonQuestProxy") as DragonQuestProxy;
                            DialogsProxy _dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
                            // Status 3 is written to the job's cave only while the dragon quest
                            // dialog is closed; the quest data is requested again either way, and
                            // then the city view refreshes dragon training with 100.
                            if (!_dialogsProxy.IsDialogOpened("dragon_quest_dialog"))
                            {
                                DragonQuestCaveVO cv = dqp.GetCaveById(job.cave_id);
                                if (cv != null)
                                {
                                    cv.cave_status = 3;
                                    dqp.SetCaveVOById(cv.cave_id, cv);
                                }
                            }

                            dqp.Request(()=> {
                                var _mediator = ApplicationFacade.Instance.RetrieveMediator("cityview") as CityMeditor;
                                _mediator.RefreshDragonTrainning(100);
                            });
                        }
                    }
                });

            // Sent once per call after all jobs are processed, and only when the city had jobs.
            SendNotification("JOB_UPDATED");
        }
    }

    SoundProxy soundProxy
    {
        get
        {
            // Looked up from the facade on first use and cached afterwards.
            if (_soundProxy == null)
            {
                _soundProxy = Facade.RetrieveProxy("sound") as SoundProxy;
            }
            return _soundProxy;
        }
    }

    public static CityProxy GetInstance()
    {
        // Creates the proxy on first call; registering it with the facade is not done here.
        if (instance == null)
        {
            instance = new CityProxy();
        }
        return instance;
    }

    public static void ClearInstance()
    {
        // After this, the next GetInstance call builds a fresh proxy with no capital.
        instance = null;
    }

    public CityDetail City
    {
        get
        {
            // Null before the first seed, so callers that read City properties need a city loaded
            // first.
            return capital == null ? null : capital.city;
        }
    }

    public ResourcesVO CityResources
    {
        get
        {
            // Returns null without a city; otherwise it returns a new ResourcesVO with population,
            // resources and resource rates taken from the city.
            ResourcesVO vo = null;
            if (City != null)
            {
                vo = new ResourcesVO();
                vo.population = City.population;
                vo.resources = City.resources;
                vo.resource_rates = City.resource_rates;
            }
            return vo;
        }
    }

    //根据当前城市资源计算可以建造几个该建筑
    public int GetMaxToBuild(RequirementsVO vo)
    {
        // Collects one cap per limiting factor and returns the smallest, or 0 when nothing limits.
        // Example: 1000 food at cost 300 gives 3, 500 wood at cost 100 gives 5, and 10 idle
        // population at cost 1 gives 10, so the result is 3.
        List<int> maxNums = new List<int>();
        int maxNum = 0;
        if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.GARRISON_LIMIT))
        {
            // With the garrison feature on, the garrison limit for the highest Garrison level is
            // one of the caps.
            maxNums.Add(ManifestProxy.manifestVO.getGarrisonLimitByLv(City.GetMaxBuildingLevel("Garrison")));
        }

        foreach (KeyValuePair<string, int> kp in vo.resources)
        {
            long hasOwn = City.resources[kp.Key];
            long cost = kp.Value;
            // Resources with a cost of zero or less add no cap; the division here is between whole
            // numbers, so it already rounds down.
            if (cost > 0)
            {
                maxNum = (int)Math.Floor((double)(hasOwn / cost));
                maxNums.Add(maxNum);
            }
        }
        foreach (KeyValuePair<string, int> kp in vo.items)
        {
            // Every required item adds a cap, and the item must be present in the player's items
            // dictionary.
            int hasOwn = PlayerProxy.Instance.PlayerVO.items[kp.Key];
            int cost = kp.Value;
            maxNum = (int)Math.Floor((double)(hasOwn / cost));
            maxNums.Add(maxNum);
        }

        if (vo.population > 0)
        {
            int hasOwn = City.idlePopulation;
            int cost = vo.population;
            maxNum = (int)Math.Floor((double)(hasOwn / cost));
            maxNums.Add(maxNum);
        }
        // After an ascending sort, element 0 is the tightest limit.
        maxNums.Sort();

        return maxNums.Count > 0 ? maxNums[0] : 0;
    }

    public int GetInstantTrainRubies(TroopManifestVO vo, int num, int trainTime)
    {
        //脉冲最小单位1秒
        int timeCost = GetInstantTimeRubies(trainTime);
        // The price is the time part plus 0.00022 per unit of resource cost plus 0.00275 per unit
        // of population, each scaled by the count. Example: resources totalling 500 for 100 troops
        // give round(11) = 11.
        int goldResCost = 0;
        foreach (StringIntPair pair in vo.requirements.resources) { goldResCost += pair.value; }
        goldResCost = (int)Math.Round(0.00022 * goldResCost * num);
        int popResCost = 0;
        // The population part is added only when the troop needs population; Math.Round rounds
        // halves to the nearest even number.
        if (vo.requirements.population > 0) { popResCost = (int)Math.Round(0.00275 * vo.requirements.population * num); }
        return timeCost + goldResCost + popResCost;
    }

    public int GetInstantTimeRubies(int jobTime)
    {
        // Piecewise linear in minutes, with each band having its own slope and offset. Examples:
        // 600 s gives floor(10*0.2+2.5) = 4 and 3600 s gives floor(60*0.055556+7) = 10.
        float seconds = jobTime;
        int rubies = 0;
        if (seconds < 300f)
        {
            // Below 300 s the price is minutes*0.5+0.5, but never less than 1: 120 s gives
            // floor(1.5) = 1, and 0 or negative input also gives 1.
            rubies = (int)Math.Floor(seconds / 60 * 0.5f + 0.5f > 1f ? seconds / 60 * 0.5f + 0.5f : 1);
        }
        else if (seconds >= 300 && seconds < 900)
        {
            rubies = (int)Math.Floor(seconds / 60d * 0.2f + 2.5);
        }
        else if (seconds >= 900 && seconds < 3600)
        {
            rubies = (int)Math.Floor(seconds / 60d * 0.111112f + 4);
        }
        else if (seconds >= 3600 && seconds < 9000)
        {
            rubies = (int)Math.Floor(seconds / 60d * 0.055556f + 7);
        }
        else if (seconds >= 9000 && seconds < 28800)
        {
            rubies = (int)Math.Floor(seconds / 60d * 0.075758f + 4);
        }
        else if (seconds >= 28800 && seconds < 54000)
        {
            rubies = (int)Math.Floor(seconds / 60d * 0.059524f + 12);
        }
        else if (seconds >= 54000 && seconds < 86400)
        {
            rubies = (int)Math.Floor(seconds / 60d * 0.055556f + 15);
        }
        else if (seconds >= 86400 && seconds < 216000)
        {
            rubies = (int)Math.Floor(seconds / 60d * 0.053241f + 19);
        }
        else if (seconds >= 216000 && seconds < 345600)
        {
            rubies = (int)Math.Floor(seconds / 60d * 0.030093f + 102);
        }
        else
        {
            // From 345600 s upward there is no offset, only minutes * 0.047744.
            rubies = (int)Math.Floor(seconds / 60d * 0.047744f);
        }
        return rubies;
    }

    //————————更新训练时间计算
    public long GetTrainTroopTime(string type, int unitTime, int num, out long baseTime)
    {
        // baseTime is 10 even when num is 0; in that case the method returns 0 without touching
        // any building.
        baseTime = 10;
        if (num == 0)
        {
            return 0;
        }

        // All Garrison buildings are counted, and their levels are summed into lvSum.
        IList<BuildingVO> gbs = City.GetBuildingsByType("Garrison", false);

        int lvSum = 0;
        foreach (BuildingVO gb in gbs)
        {
            lvSum += gb.level;
        }

        float teamTimeReduceRadio = 0;
        // General slot 3 is the talent slot (see Get_MarchMaxTroops). All of its unlocked
        // train_time skills that target this troop type or all troops are summed as boost/10000.
        GeneralVO cGeneralStr = GeneralProxy.Instance.slots[3];
        if (cGeneralStr != null)
        {
            foreach (GeneralVO.GeneralSkill s in cGeneralStr.skills)
            {
                if (cGeneralStr.level >= s.unlockLevel && s.template.category == GeneralConsts.SkillCategory.train_time.ToString()
                    && (s.template.target == TroopConstants.ALL || type == s.template.target))
                {
                    teamTimeReduceRadio += s.boost / 10000f;
                }
            }
        }
        // The speed factor is (0.9 per garrison + garrison_boost per summed level) * (1 + skill
        // ratio), where garrison_boost defaults to 0.1 when the manifest value is not positive.
        // Example: two level-5 garrisons with no skills give 1.8 + 1.0 = 2.8.
        double beishu = (0.9 * gbs.Count + (ManifestProxy.manifestVO.garrison_boost > 0 ? ManifestProxy.manifestVO.garrison_boost : 0.1) * lvSum) * (1 + teamTimeReduceRadio);
        if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL))
        {
            // With the separate-power flag, the factor becomes (1 + 0.02 * lvSum) * (1 + ratio),
            // so the same two garrisons give 1.2.
            beishu = (1 + 0.02 * lvSum) * (1 + teamTimeReduceRadio);
        }
        // Multiplied as long so large unit times and counts do not overflow int.
        double realTime = (long)unitTime * num;
        //战龙的训练速度受龙巢等级加成
        if (type == TroopConstants.BATTLE_DRAGON || type == TroopConstants.SWIFT_STRIKE_DRAGON)
        {
            IList<BuildingVO> rooker = City.GetBuildingsByType("Rookery", true);
            if (rooker.Count > 0)
            {
                int ryLv = rooker[0].level;
                // Battle and swift strike dragons get a further factor from the first Rookery's
                // level, scaled by 0.01 / manifest multiplier per level.
                beishu = beishu * (1 + 0.01 / ManifestProxy.manifestVO.multiplier * ryLv);
            }
        }
        // The factor is never allowed below 1, so bonuses can only shorten the time.
        if (beishu < 1)
        {
            beishu = 1;
        }
        // baseTime is the time before bonuses and the result is the time after them, each at least
        // 10 s. Example: unitTime 20, num 100 and factor 2.8 give 2000 and 714.
        baseTime = (long)Math.Max(10, realTime);
        return (long)Math.Max(10, realTime / beishu);
    }

    public int Get_RecoverTroopsTime(TroopManifestVO troopManifest, int troops)
    {
        // Only the first recover_time skill of the slot 3 general counts, whatever troop it
        // targets.
        float dragonPayRecoverTimeReduceRadio = 0;
        GeneralVO cGeneralStr = GeneralProxy.Instance.slots[3];
        if (cGeneralStr != null)
        {
            foreach (GeneralVO.GeneralSkill s in cGeneralStr.skills)
            {
                if (cGeneralStr.level >= s.unlockLevel && s.template.category == GeneralConsts.SkillCategory.recover_time.ToString())
                {
                    dragonPayRecoverTimeReduceRadio = s.boost / 10000f;
                    break;
                }
            }
        }

        int recoverTime=0;
        if (troopManifest.recoveryVO != null)
        {
            // With recovery data, the time is recovery_time * troops / hospital multiplier / (1 +
            // ratio), rounded up. Example: 10 * 50 / 2 / 1.25 = 200.
            recoverTime = (int)Mathf.Ceil(troopManifest.recoveryVO.recovery_time * troops / City.recover_hospital_multiplier / (1 + dragonPayRecoverTimeReduceRadio));
        }
        else
        {
            // Without recovery data, the troop's recover multiplier and its normal training time
            // are used instead of recovery_time.
            float fSpeed = troopManifest.recover_time_multiplier / City.recover_hospital_multiplier;
            recoverTime = (int)Mathf.Ceil(fSpeed * troopManifest.time * troops / (1 + dragonPayRecoverTimeReduceRadio));
        }

        return recoverTime;
    }

    public long TroopsLoad(Dictionary<string, int> Troops, GeneralVO General = null)
    {
        // Per-troop-type load bonus from the passed general's load skills: the first skill whose
        // target is that type counts.
        Dictionary<string, float> TroopSpeedReduceRadio = new Dictionary<string, float>();
        //计算士兵相应移动速度时间的的加成
        if (General != null)
        {
            foreach (KeyValuePair<string, int> kp in Troops)
            {
                foreach (GeneralVO.GeneralSkill s in General.skills)
                {
                    if (s.template.category == GeneralConsts.SkillCategory.load.ToString() && s.template.target == kp.Key)
                    {                        
                        TroopSpeedReduceRadio[kp.Key] = s.boost / 10000f;
                        break;
                    }
                }
            }
        }     
        float armyAllTimeReduceRadio = 0;
        // General slot 0 adds one all-troop load bonus plus per-type bonuses, which are added on
        // top of the passed general's.
        GeneralVO cGeneralStr = GeneralProxy.Instance.slots[0];
        if (cGeneralStr != null)
        {
            foreach (GeneralVO.GeneralSkill s in cGeneralStr.skills)
            {
                if (s.template.category == GeneralConsts.SkillCategory.load.ToString() && s.template.target == TroopConstants.ALL)
                {
                    armyAllTimeReduceRadio = s.boost / 10000f;
                    break;
                }
            }
            //加上世界将军天赋
            foreach (KeyValuePair<string, int> kp in Troops)
            {
                foreach (GeneralVO.GeneralSkill s in cGeneralStr.skills)
                {
                    if (s.template.category == GeneralConsts.SkillCategory.load.ToString() && s.template.target == kp.Key)
                    {
                        float unitRaido = 0;
                        TroopSpeedReduceRadio.TryGetValue(kp.Key, out unitRaido);
                        TroopSpeedReduceRadio[kp.Key] = unitRaido + s.boost / 10000f;
                        break;
                    }
                }
            }  
        }
        float total = 0;
        foreach (KeyValuePair<string, int> kp in Troops)
        {
            // Each type carries count * manifest load * (1 + type bonus + all-troop bonus).
            // Example: 100 units of load 20 with bonuses 0.1 and 0.05 carry 2300.
            total += (long)kp.Value * ManifestProxy.manifestVO.GetTroopManifestVO(kp.Key).load * (1 + (TroopSpeedReduceRadio.ContainsKey(kp.Key) ? TroopSpeedReduceRadio[kp.Key] : 0) + armyAllTimeReduceRadio);
        }
        // The float total is rounded down before the conversion to long.
        return Convert.ToInt64(Math.Floor(total));
    }

    public int Get_MarchMaxTroops(GeneralVO vo = null)
    {
        // troopLimitRatio starts from the general's first troop_limit skill; assistant and
        // talent-slot bonuses are added to it for the final multiplier.
        float troopLimitRatio = 0;
        float generalSkillRation = 0;
        if (vo != null)
        {
            foreach (GeneralVO.GeneralSkill s in vo.skills)
            {
                if (s.template.category == GeneralConsts.SkillCategory.troop_limit.ToString())
                {
                    troopLimitRatio = s.boost / 10000f;
                    break;
                }
            }
            //武将有副将
            if (GeneralProxy.Instance.IsAssistantSwitch)
            {
                // The ratio carries over between assistants: quality 3 sets 0.2 and quality 4 sets
                // 0.5, while other qualities use the value left by the previous assistant, or 1
                // for the first.
                float BuffRatio = 1;
                for (int i = 0; i < vo.assistantSnap_List.Count; i++)
                {
                    GeneralVO subVO = GeneralProxy.Instance.GetGeneralById(vo.assistantSnap_List[i]);
                    if (subVO != null)
                    {
                        if (subVO.quality == 3)
                        {
                            BuffRatio = 0.2f;
                        }
                        else if (subVO.quality == 4)
                        {
                            BuffRatio = 0.5f;
                        }
                        // Each assistant adds its leadership times the ratio, and its first
                        // troop_limit skill times the ratio.
                        generalSkillRation += subVO.leadership * BuffRatio;
                        foreach (GeneralVO.GeneralSkill s in subVO.skills)
                        {
                            if (s.template.category == GeneralConsts.SkillCategory.troop_limit.ToString())
                            {
                                troopLimitRatio += s.boost / 10000f * BuffRatio;
                                break;
                            }
                        }
                    }
                }
            }
        }
        float worldGeneralSkillRatio = 0;
        // The talent-slot general's first troop_limit skill adds a further ratio.
        GeneralVO cGeneralStr = GeneralProxy.Instance.slots[3];//天赋位
        if (cGeneralStr != null)
        {
            foreach (GeneralVO.GeneralSkill s in cGeneralStr.skills)
            {
                if (s.template.category == GeneralConsts.SkillCategory.troop_limit.ToString())
                {
                    worldGeneralSkillRatio = s.boost / 10000f;
                    break;
                }
            }
        }
        // (maximum_troops + leadership + assistant leadership) * (1 + all ratios), rounded down.
        // Example: (1000 + 200 + 50) * (1 + 0.1 + 0.05 + 0.05) = 1500.
        return Convert.ToInt32(Math.Floor((double)((City.maximum_troops + (vo == null ? 0 : vo.leadership + (GeneralProxy.Instance.IsAssistantSwitch ? generalSkillRation : 0))) * (1 + troopLimitRatio + worldGeneralSkillRatio))));
    }
    //计算从城市到目的地坐标所需士兵的行军时间
    public int CalculateMarchTime(Vector2 endPoint, Dictionary<string, int> troopDic, string marchType, GeneralVO general, bool isDragon, bool useAssignedStartPos = false, int startX = 0, int startY = 0, string dragontype = "")
    {
        // With no troops the march time is 0.
        if (troopDic.Count == 0)
        {
            return 0;
        }             

        // The MARCH_SPEED_UP flag decides between two formulas, whether upgraded troop speeds are
        // used, the 1000 speed cap and the 5 s or 30 s fixed addition.
        bool isOpenSpeedUp = ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.MARCH_SPEED_UP);

        // Stays a default GreatDragon unless the dark dragon is requested, in which case that
        // dragon's level adds 0.02 per level to the speed bonus.
        GreatDragon vo = new GreatDragon();
        if (dragontype == "DarkDragon")
        {
            vo = City.GetDragonByType("DarkDragon");
        }
       

        // The march starts at the city unless explicit start coordinates are requested.
        Vector2 startPoint = useAssignedStartPos ? new Vector2(startX, startY) : new Vector2(City.x, City.y);
        double campDistance = MapProxy.CaculateDistance(MapConstants.COLS, MapConstants.ROWS, startPoint, endPoint);

        //所有部队中最低行军速度为部队速度值，开启加速时最高不能超过1000，超过1000的使用1000计算
        int minSpeed = 9999;
        // The slowest troop sets the march speed; 9999 means no speed has been seen yet, so the
        // first troop always sets it.
        string troopName = string.Empty;

        int troopSpeed = 0;

        foreach (KeyValuePair<string, int> kp in troopDic)
        {
            if(isOpenSpeedUp)
            {
                // for cases when speed up enabled
                int lv = 0;
                // With speed-up on, a troop at an upgraded level uses the speed from
                // city_troopupgrades for that level; level 0 or an unknown type uses the manifest
                // speed.
                if(City.unit_levels.ContainsKey(kp.Key))
                {
                    lv = City.unit_levels[kp.Key];
                }
                if(lv == 0)
                {
                    troopSpeed = ManifestProxy.manifestVO.GetTroopManifestVO(kp.Key).speed;
                }
                else
                {
                    troopSpeed = ManifestProxy.manifestVO.city_troopupgrades[kp.Key].troopInfo[lv].stats.speed;
                }
            }
            else
            {
                troopSpeed = ManifestProxy.manifestVO.GetTroopManifestVO(kp.Key).speed;
            }
            

            if (troopSpeed < minSpeed || minSpeed == 9999)
            {
                minSpeed = troopSpeed;
                troopName = kp.Key;
            }
        }

        // With speed-up on, the slowest speed is capped at 1000.
        minSpeed = isOpenSpeedUp ? Mathf.Min(1000, minSpeed) : minSpeed;

        //科技——获取可以加速移动加成伤害
        float marchSpeedReduceRatio = 0;
        GeneralVO cGeneralStr = GeneralProxy.Instance.slots[3];
        string key;

        // The skill category depends on the march type: transport, spy, or anything else, which
        // counts as attack.
        if (marchType == MarchType.TRANSPORT)
        {
            key = GeneralConsts.SkillCategory.transport_march_speed.ToString();
        }
        else if (marchType == MarchType.SPY)
        {
            key = GeneralConsts.SkillCategory.spy_march_speed.ToString();
        }
        else
        {
            key = GeneralConsts.SkillCategory.attack_march_speed.ToString();
        }

        if (cGeneralStr != null)
        {
            foreach (GeneralVO.GeneralSkill s in cGeneralStr.skills)
            {
                if (s.template.category == key)
                {
                    marchSpeedReduceRatio = s.boost / 10000f;
                    break;
                }
            }
        }

        //武将对行军时间的加成 debuff
        float generalSpeedReduceRatio = 0;
        // The passed general's first skill of the same category adds its own ratio.
        if (general != null)
        {
            foreach (GeneralVO.GeneralSkill s in general.skills)
            {
                if (s.template.category == key)
                {
                    generalSpeedReduceRatio = s.boost / 10000f;
                    break;
                }
            }
        }

        // Dragon marches led by a battle or swift strike dragon as the slowest unit get an extra
        // 0.5 ratio.
        float dragonTypeReduceRatio = 0;
        if (isDragon)
        {
            if (troopName == "BattleDragon" || troopName == "SwiftStrikeDragon")
            {
                dragonTypeReduceRatio = 0.5f;
            }
        }

        int baseMinus = isOpenSpeedUp ? 5 : 30;
        // In the speed-up formula, spy marches use 15 times the speed value.
        float spyMarchRatio = marchType == MarchType.SPY ? 15 : 1;
        double duration = 0;

        //行军时间加成：(unit.speed * (1+march_speed_multiplier-1+general+科技) * (1 + min(500, camp_distance)/500+min(500, camp_distance)/500) + 30)
        if (dragontype == "DarkDragon")
        {
            if (isOpenSpeedUp)
            {
                // Rate for the dark dragon with speed-up, the same as the general speed-up formula
                // below plus the dragon's level bonus.
                duration = Convert
                    .ToDouble(minSpeed * spyMarchRatio * (1 + (float)(City.march_speed_multiplier - 1) + marchSpeedReduceRatio + generalSpeedReduceRatio + dragonTypeReduceRatio + vo.level* 0.02f) * (1 + campDistance / 950) / (1000 + minSpeed * 15));
            }
            else
            {
                // Dark dragon without speed-up: the legacy formula plus 0.02 per dragon level.
                duration = minSpeed * Convert
                .ToDouble((float)City.march_speed_multiplier * (1 + marchSpeedReduceRatio + generalSpeedReduceRatio + vo.level * 0.02f)) / 6000;
            }
        }
        else
        {
            if (isOpenSpeedUp)
            {
                // Rate with speed-up grows with distance through (1 + distance/950). Example:
                // speed 600, no bonuses, distance 95 gives 600*1.1/10000 = 0.066.
                duration = Convert
                .ToDouble(minSpeed * spyMarchRatio * (1 + (float)(City.march_speed_multiplier - 1) + marchSpeedReduceRatio + generalSpeedReduceRatio + dragonTypeReduceRatio) * (1 + campDistance / 950) / (1000 + minSpeed * 15));
            }
            else
            {
                // Rate without speed-up: speed * march multiplier * (1 + bonuses) / 6000. Example:
                // speed 600 with no bonuses gives 0.1.
                duration = minSpeed * Convert
                .ToDouble((float)City.march_speed_multiplier * (1 + marchSpeedReduceRatio + generalSpeedReduceRatio)) / 6000;
            }
        }
        


        double travelTime = Convert.ToDouble(campDistance / duration);
        // Travel time is rounded up and the fixed addition applied. Example: distance 95 at 0.066
        // gives 1440 + 5 = 1445 s, and distance 10 at 0.1 gives 100 + 30 = 130 s.
        int targetTime = Convert.ToInt32(Math.Ceiling(travelTime)) + baseMinus;
        return targetTime; // 向上取整秒数，然后额外+30或5秒（开启加速时）
    }

    public void SetMarchTime(Vector2 endPoint, Dictionary<string, int> troopDic, string marchType, GeneralVO general, bool isDragon, bool useAssignedStartPos = false, int startX = 0, int startY = 0, string dragontype = "", UITimer timer = null, bool isList = false)
    {
        // An empty troop selection only clears oldname, so the next non-empty call always queries
        // the server.
        if (troopDic.Count > 0)
        {
            // Large starting value so the first troop's speed becomes the minimum.
            int minSpeed = 100000000;
            if (marchType == MarchType.SPY)
            {
                // Spy marches query again only when the end point changed and a Spy unit is in the
                // selection.
                if (oldSpyEndPoint != endPoint && troopDic.ContainsKey("Spy"))
                {
                    isList = true;
                    oldSpyEndPoint = endPoint;
                }
            }
            else if(!isList)
            {
                // For other marches the slowest troop is found by manifest speed, ignoring
                // upgrades.
                foreach (KeyValuePair<string, int> kp in troopDic)
                {
                    if (ManifestProxy.manifestVO.GetTroopManifestVO(kp.Key).speed < minSpeed)
                    {
                        minSpeed = ManifestProxy.manifestVO.GetTroopManifestVO(kp.Key).speed;
                        trooplowName = kp.Key;
                    }
                }
                str_assistant_ids = string.Empty;
				//计算副将
				if (GeneralProxy.Instance.IsAssistantSwitch && general != null && general.assistantSnap_List!=null)
				{
					// Assistant ids are joined with commas and no trailing comma; for example, ids
					// 12, 34 and 56 give "12,34,56".
					for (int j = 0; j < general.assistantSnap_List.Count; j++)
					{
						if (j == general.assistantSnap_List.Count - 1)
						{
							str_assistant_ids +=general.assistantSnap_List[j];
						}
						else
						{
							str_assistant_ids = str_assistant_ids + general.assistantSnap_List[j] + ",";
						}
					}
				}
                // A new query is needed when the slowest troop, the end point or the assistants
                // changed, or no slowest troop was found; a caller can also force one by passing
                // isList as true.
                if (oldname != trooplowName || trooplowName == string.Empty || oldAttackEndPoint != endPoint || old_assistant_ids != str_assistant_ids)
                {
                    isList = true;
                    oldAttackEndPoint = endPoint;
                }
            }

            if (isList)
            {
                #region set march time
                string generalID = string.Empty;
                if (general != null)
                {
                    generalID = general.id.ToString();
                }
                else
                {
                    generalID = string.Empty;
                }

                if (dragontype == null || dragontype == string.Empty)
                {
                    dragontype = string.Empty;
                }


                string marchTypeStr = string.Empty;
                if (marchType == MarchType.TRANSPORT)
                {
                    marchTypeStr = MarchType.TRANSPORT_MARCH;
                }
                else if (marchType == MarchType.SPY)
                {
                    marchTypeStr = MarchType.SPY_MARCH;

                    // A spy query without any Spy unit gets an empty type, so no request is sent.
                    if (!troopDic.ContainsKey("Spy"))
                    {
                        marchTypeStr = string.Empty;
                    }
                }
                else
                {
                    marchTypeStr = MarchType.ATTACK_MARCH;
                }

                // No request is sent when either end point coordinate is 0.
                if (marchTypeStr != string.Empty && endPoint.x != 0 && endPoint.y != 0)
                {
                    IDictionary<string, IDictionary<string, string>> body = new Dictionary<string, IDictionary<string, string>>();
                    body["marches1"] = new Dictionary<string, string>();
                    body["marches1"].Add("type", marchTypeStr);
                    body["marches1"].Add("x", endPoint.x.ToString());
                    body["marches1"].Add("y", endPoint.y.ToString());
                    body["marches1"].Add("general_id", generalID);
                    body["marches1"].Add("assistant_general_ids",str_assistant_ids);
                    body["marches1"].Add("units", JsonConvert.SerializeObject(troopDic));
                    body["marches1"].Add("dragon_type", dragontype);

                    string url = "cities/" + GetInstance().City.id.ToString() + "/marches/durations";
                    DServerConnection.instance.Get<marchTime>(url, body, (marchlist) =>
                    {
                        // The first returned duration sets the timer and is cached for later calls
                        // with unchanged inputs; timer must be non-null when a response arrives.
                        timer.Time = int.Parse(marchlist.result.durations[0]);
                        marchTimeNum = int.Parse(marchlist.result.durations[0]);

                    }, null, true, false);
                }
                #endregion
            }
            else
            {
                // No query needed: the cached duration is shown if one has been received,
                // otherwise the timer is left alone.
                if (marchTimeNum != 0)
                {
                    timer.Time = marchTimeNum;
                }
            }

            // The current slowest troop and assistants become the comparison values for the next
            // call.
            oldname = trooplowName;
            old_assistant_ids = str_assistant_ids;
            isList = false;
        }
        else
        {
            oldname = string.Empty;
        }
    }

    public void SetAvAMarchTime(Vector2 endPoint, Dictionary<string, int> troopDic, string marchType, GeneralVO general, bool isDragon, bool useAssignedStartPos = false, int startX = 0, int startY = 0, int dragontype = 0, UITimer timer = null)
    {
        // Same caching idea for the AvA duration endpoint, but without a spy special case and
        // without keeping the duration, so an unchanged query leaves the timer as it is.
        if (troopDic.Count > 0)
        {
            int minSpeed = 100000000;
            foreach (KeyValuePair<string, int> kp in troopDic)
            {
                if (ManifestProxy.manifestVO.GetTroopManifestVO(kp.Key).speed < minSpeed)
                {
                    minSpeed = ManifestProxy.manifestVO.GetTroopManifestVO(kp.Key).speed;
                    troopAvalowName = kp.Key;
                }
            }

            // Here the assistant list is read without a null check, unlike in SetMarchTime.
            ava_assistant_ids = string.Empty;
			//计算副将
			if (GeneralProxy.Instance.IsAssistantSwitch && general != null)
			{
				for (int j = 0; j < general.assistantSnap_List.Count; j++)
				{
					if (j == general.assistantSnap_List.Count - 1)
					{
						ava_assistant_ids +=general.assistantSnap_List[j];
					}
					else
					{
						ava_assistant_ids = ava_assistant_ids + general.assistantSnap_List[j] + ",";
					}
				}
			}
            // Any change of slowest troop, end point or assistants, or an empty slowest troop,
            // leads to a fresh query.
            if (oldAvaname != troopAvalowName || troopAvalowName == string.Empty || oldpoint != endPoint || oldava_assistant_ids != ava_assistant_ids)
            {
                string generalID = string.Empty;
                if (general != null)
                {
                    generalID = general.id.ToString();
                }
                else
                {
                    generalID = string.Empty;
                }

                string marchTypeStr = string.Empty;
                if (marchType == MarchType.TRANSPORT)
                {
                    // Transport gets an empty type, so no AvA duration request is sent for it.
                    marchTypeStr = string.Empty;
                }
                else if (marchType == MarchType.SPY)
                {
                    marchTypeStr = "spy_march";
                }
                else
                {
                    marchTypeStr = "attack_march";
                }

                if (marchTypeStr != string.Empty && endPoint.x != 0 && endPoint.y != 0)
                {
                    IDictionary<string, IDictionary<string, string>> body = new Dictionary<string, IDictionary<string, string>>();
                    body["marches1"] = new Dictionary<string, string>();
                    // The AvA endpoint uses march_type, to_x, to_y and a numeric dragon_id instead
                    // of the city endpoint's type, x, y and dragon_type.
                    body["marches1"].Add("march_type", marchTypeStr);
                    body["marches1"].Add("to_x", endPoint.x.ToString());
                    body["marches1"].Add("to_y", endPoint.y.ToString());
                    body["marches1"].Add("general_id", generalID);//如果 output 是0则取消General
                    body["marches1"].Add("assistant_general_ids", ava_assistant_ids);
                    body["marches1"].Add("units", JsonConvert.SerializeObject(troopDic));
                    body["marches1"].Add("dragon_id", dragontype.ToString());

                    string url = "ava/march/durations";
                    DServerConnection.instance.Get<marchTime>(url, body, (marchlist) =>
                    {
                        timer.Time = int.Parse(marchlist.result.durations[0]);
                    }, null, true, false);
                }
                // The cache values are updated whenever the change check passes, even when no
                // request went out.
                oldAvaname = troopAvalowName;
                oldpoint = endPoint;
                oldava_assistant_ids = ava_assistant_ids;
            }
        }
        else
        {
            // Clearing the slowest-troop name makes the next non-empty call query again.
            oldAvaname = string.Empty;
        }
    }

    /// <summary>
    ///  龙的HP是否达到了出战的标准（服务器端和客户端都进行了计算）
    /// </summary>
    /// <returns></returns>
    public bool Dragon_deployable(GreatDragon dragon)
    {
        // Deployable means level 8 or higher, positive maximum life, life at or above the minimum
        // derived from dragonDelloyable_factor, and being in the city.
        bool isDragonArmored = true;
        double minimalLife = dragon.maximum_life * (1 - dragonDelloyable_factor * dragon.level);
        if (dragon.level >= 8 && dragon.maximum_life > 0 && Convert.ToDouble(dragon.life) >= minimalLife && dragon.is_in_city && isDragonArmored)
        {
            return true;
        }
        return false;
    }

    public void PlayBattleConcludedMusic(Dictionary<string, object> data)
    {
        // Data without march_type is ignored.
        if (!data.ContainsKey("march_type"))
        {
            return;
        }

        if (Convert.ToString(data["march_type"]) == MarchType.ATTACK_MARCH || Convert.ToString(data["march_type"]) == MarchType.SPY_MARCH)
        {
            // Only attack or spy marches that started from the capital's coordinates play the
            // concluded voice; the default music returns only when no other attack or spy march is
            // still marching.
            if (Convert.ToInt16(data["start_x"]) == City.x && Convert.ToInt16(data["start_y"]) == City.y)
            {
                if (!HaveAttackMarchingJob)
                {
                    soundProxy.PlayDefaultMainBGM();
                }
                soundProxy.PlaySound("FEMALE/battle_concluded");
            }
        }
    }

    public bool HaveAttackMarchingJob
    {
        get
        {
            bool _HaveAttackMarchingJob = false;
            // Scans the march-queue jobs for a march of attack or spy type whose status is
            // "marching".
            List<JobVO> jobVOList = City.GetJobs("march") as List<JobVO>;
            if (jobVOList.Count > 0)
            {
                jobVOList.ForEach((jobVO) =>
                {
                    if (jobVO != null)
                    {
                        if (jobVO.GetMarch(City) != null)
                        {
                            if (jobVO.GetMarch(City).march_type == MarchType.ATTACK_MARCH || jobVO.GetMarch(City).march_type == MarchType.SPY_MARCH)
                            {
                                if (jobVO.GetMarch(City).status == "marching")
                                {
                                    _HaveAttackMarchingJob = true;
                                }
                            }
                        }
                    }
                }
                    );
            }
            return _HaveAttackMarchingJob;
        }
    }

    public bool DragonArmored(GreatDragon dragon)
    {
        // True only when body, claw, helmet and tail are all filled.
        return !(dragon.armors.body == DragonArmor.Empty || dragon.armors.claw == DragonArmor.Empty || dragon.armors.helmet == DragonArmor.Empty || dragon.armors.tail == DragonArmor.Empty);
    }

    public DragonManifestVO GetDragonProperties(int cityId, int level, string dragonType)
    {
        // Levels are 1-based, so level 1 reads index 0 of the manifest list; cityId is not used.
        return ManifestProxy.manifestVO.dragons[dragonType][level - 1];
    }

    public void CompleteJob(JobVO job, Dictionary<string, object> data)
    {
        // March jobs are never stored in completedJobs, so they are removed and announced here
        // directly after the battle music is handled.
        if (job.queue == "march")
        {
            PlayBattleConcludedMusic(data);
            City.RemoveJob(job.id);
            SendNotification("JOB_COMPLETED", job);
        }
        else
        {
            if (job.queue == "building")
            {
                var bv = City.GetBuilding(job);
                if (bv != null)
                {                    
                    if (bv.level != job.level )
                    {
                        if (bv.type == "OfficerQuarter")
                        {
                            //获得自由召唤次数
                            UpdateGeneralGachaFreeTimes(bv.level, job.level);
                        }
                    }
                    // As in UpdateJob, the building takes the job's target level and
                    // OfficerQuarter free summons are topped up for the difference.
                    bv.level = job.level;
                    SendNotification("CITY_UPDATED", bv);
                }
                // Finishing a dragon keep building sends dragon_level_up with the dragon type
                // mapped from the keep type.
                if (BuildingConstants.IsDragonKeep(job.building_type))
                {
                    SendNotification("dragon_level_up", DragonConstants.DragonKeep2DragonType(job.building_type));
                }

                if (bv != null)
                {
                    BuildingManifestVO bmv = ManifestProxy.manifestVO.buildings[bv.type];

                    // Experience is based on the build time of the level just reached: time / 60 +
                    // 1, so 600 s gives 11.
                    SendNotification("PLAYER_EXP_GAIN", bmv.levels[bv.level].time / 60 + 1L);
                }

                SoundManager.Instance.PlaySound("FEMALE/building_complete");
            }

            if (job.queue == "research")
            {
                // Research experience is duration / 60 + 1 and, like building experience, is sent
                // whether or not UpdateJob already finished the job.
                SendNotification("PLAYER_EXP_GAIN", job.duration / 60 + 1L);
            }

            // Same cave status update and quest refresh as in UpdateJob.
            if (job.queue == "dragon_train")
            {
                DragonQuestProxy dqp = Facade.RetrieveProxy("DragonQuestProxy") as DragonQuestProxy;
                DialogsProxy _dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
                if (!_dialogsProxy.IsDialogOpened("dragon_quest_dialog"))
                {
                    DragonQuestCaveVO cv = dqp.GetCaveById(job.cave_id);
                    if (cv != null)
                    {
                        cv.cave_status = 3;
                        dqp.SetCaveVOById(cv.cave_id, cv);
                    }
                }
                dqp.Request(() => {
                    var _mediator = ApplicationFacade.Instance.RetrieveMediator("cityview") as CityMeditor;
                    _mediator.RefreshDragonTrainning(100);
                });
            }

            if (job.queue == "dummy_items")
            {
                this.Facade.SendNotification("dummyitemtradein");
            }

            // A job UpdateJob has not finished locally is removed and announced here; one it
            // already finished only has its completedJobs entry cleared, so JOB_COMPLETED is sent
            // once.
            if (!completedJobs.ContainsKey(job.id))
            {
                City.RemoveJob(job.id);

                SendNotification("JOB_COMPLETED", job);
                SendNotification("report_gamecenter_achievement", job.queue);
            }
            else
            {
                completedJobs.Remove(job.id);
            }
        }
    }

    /// <summary>
    /// 升级军营后，根据建筑等级重新计算召唤可用次数，并保存
    /// </summary>
    private void UpdateGeneralGachaFreeTimes(int preLevel, int currentLevel)
    {
        // Adds the difference in free summon counts between the two levels; a drop or no change
        // adds nothing.
        int increaseTimes = GeneralManifestProxy.Instance.GetFreeGachaTimes(currentLevel) - GeneralManifestProxy.Instance.GetFreeGachaTimes(preLevel);
        if (increaseTimes>0)
        {           
            GeneralProxy.Instance.free_times += increaseTimes;
        }
    }

    NotificationProxy notificationProxy
    {
        get
        {
            // Looked up from the facade on every access, unlike the cached soundProxy.
            return Facade.RetrieveProxy("NotificationProxy") as NotificationProxy;
        }
    }

    //前端传入的武将ID
    public void setDefenseTroops(int general, string dragon, Dictionary<string, int> units, List<int> assistant_general_ids)
    {
        // Units are sent as "type,count," pairs with a trailing comma, in dictionary enumeration
        // order, for example "Infantry,10,"; assistant ids are joined with commas and no trailing
        // comma.
        Dictionary<string, string> dict = new Dictionary<string, string>();
        string tempTroopString = string.Empty;
        foreach (KeyValuePair<string, int> kp in units)
        {
            tempTroopString += kp.Key + "," + kp.Value + ",";
        }
        string assistantTroopString = string.Empty;
        for (int j = 0; j < assistant_general_ids.Count; j++)
        {
            if (j == assistant_general_ids.Count - 1)
            {
                assistantTroopString += assistant_general_ids[j];
            }
            else
            {
                assistantTroopString = assistantTroopString + assistant_general_ids[j] + ",";
            }
        }
        dict.Add("units", tempTroopString);
        dict.Add("general", general.ToString());
        dict.Add("dragon", dragon == null ? string.Empty : dragon);
        dict.Add("assistant_general_ids", assistantTroopString);
        string urlContiner = "cities/" + City.id + "/set_defense_troop";
        // The general currently defending is captured before the request so it can be released
        // once the new defense is set.
        int dismiss_general = City.defense_troop.general;
        DServerConnection.instance.Post<DefenseTroopResponse>(urlContiner, dict, (response) =>
        {
            // The city is only touched when the server reports success.
            if (response.result.success)
            {
                City.defense_troop = response.result.defense_troop;
                instance.City.units = response.result.city_units;
    
                //武将修改
                GeneralProxy.Instance.UpdateGeneralByDefenseTroop(general, false);
                GeneralProxy.Instance.SeedAssistantGenerals(response.result.general_slot);
                GeneralProxy.Instance.UpdateGeneralByDefenseTroop(dismiss_general, false);
                GeneralProxy.Instance.UpdateGeneralByDefenseTroop(response.result.defense_troop.general, true);
                //龙传过来的都是城里的瘫，但是更新武将需要都更新
                //需要判断龙是否在军队中，有些龙已经出去了没回来
                if (response.result.all_dragons != null)
                {
                    // Dragons are merged rather than replaced, so dragons outside the city keep
                    // their entries.
                    List<GreatDragon> mergedDragons = MergeDragons(capital.city.Dragons, response.result.all_dragons);
                    capital.city.Dragons = mergedDragons;
                }
                
                if (response.result.city_figures != null)
                {
                    // Figures go through Seed(CityFigureVO), which changes nothing if capital is
                    // null.
                    Seed(response.result.city_figures);
                    SendNotification("CITY_UPDATED");
                }
                SendNotification("CITY_DEFENSE_CHANGED");
            }
        }, null, true, true, false, true);
    }

    //dismiss必须要传武将ID了
    public void dismissDefenseTroops()
    {
        // The request has an empty body; the general to release is read from the current defense
        // troop beforehand.
        Dictionary<string, string> dict = new Dictionary<string, string>();
        string urlContiner = "cities/" + City.id + "/dismiss_defense_troop";
        int dismiss_general = City.defense_troop.general;
        DServerConnection.instance.Post<DefenseTroopResponse>(urlContiner, dict, (response) =>
        {
            if (response.result.success)
            {
                City.defense_troop = response.result.defense_troop;
                instance.City.units = response.result.city_units;

                //更新武将
                GeneralProxy.Instance.UpdateGeneralByDefenseTroop(dismiss_general, false);
                if (response.result.all_dragons != null)
                {
                    List<GreatDragon> mergedDragons = MergeDragons(capital.city.Dragons, response.result.all_dragons);
                    capital.city.Dragons = mergedDragons;
                }
                
                if (response.result.city_figures != null)
                {
                    Seed(response.result.city_figures);
                    SendNotification("CITY_UPDATED");
                }

                SendNotification("CITY_DEFENSE_CHANGED");
            }
        }, null, true, true, false, true);
    }
    /// <summary>
    /// Both fields may be missing; every handler checks them for null before use.
    /// </summary>
    public class InstantUpgradeResponse : BaseVO
    {
        public Result result;
        public class Result
        {
            public CityDetail city;
            public PlayerVO player;

        }
    }
    /// <summary>
    /// PUT response for UpdateCity, whose handler reads the player and the city but not the
    /// bookmarks.
    /// </summary>
    private class UpdateCityResponse : BaseVO
    {
        public CityDetail city;
        public PlayerVO player;
        public BookmarksVO bookmarks;
    }
    /// <summary>
    /// Parts of the city returned by a non-campaign march, applied field by field in RequestMarch
    /// instead of through Seed.
    /// </summary>
    public class CreateMarchResponseVO
    {
        public MarchResult result;
        public class MarchResult
        {
            public JobVO job;
            public Dictionary<string, Dictionary<string, long>> resource_rates;
            public Dictionary<string, long> resources;
            public Dictionary<string, long> boosts;
            public Dictionary<string, int> units;
            public List<JobVO> jobs;
            public List<March> marches;
            public List<GreatDragon> dragons;
            public AllianceRequestVO alliance_request;
        }
    }
    /// <summary>
    /// Shared by setting and dismissing defense troops. The success flag gates every update, and
    /// all_dragons and city_figures are optional.
    /// </summary>
    public class DefenseTroopResponse : BaseVO
    {
        public Result result;
        public class Result
        {
            public bool success;

            public CityDetail.DefenseTroop defense_troop;
            public Dictionary<string, int> city_units;
            public List<GreatDragon> dragons;
            public List<GreatDragon> all_dragons;
            public CityFigureVO city_figures;
            public List<CityDetail.AssistantVO> general_slot;
        }
    }
}
