/*
 * Keeps the client-side state of an alliance base and the server calls that change it. That state
 * is a detail response (buildings, jobs, resources, items, research levels) and a manifest (shop
 * prices, per-type research values, build requirements, research CSV table). Detail data is
 * replaced whenever a server call through DServerConnection succeeds, or a socket message about a
 * created or finished alliance job arrives. A failed call shows a confirmation dialog and skips
 * the caller's callback. UpdateJob ticks jobs locally, and the requirement checks and hospital
 * values read levels from the current detail data plus CSV tables. The instance is fetched once
 * from the facade and cached in a static field until Clear resets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using KBN;
using PrivetorUtilities;
using Newtonsoft.Json;
public class AllianceBaseProxy : Proxy
{
    /// <summary>
    /// Hides the base Proxy name with new; Instance looks the proxy up with this same string, so
    /// registration and lookup must agree on it.
    /// </summary>
    public new const string NAME = "alliancebaseproxy";
    /// <summary>
    /// The two queue names are compared against JobVO.queue to tell building jobs from research
    /// jobs in GetJobs, GetBuildingJob and UpdateJob.
    /// </summary>
    public const string JOB_ALLIANCEBASE_BUILDING = "alliance_upgrade_building";
    public const string JOB_ALLIANCEBASE_RESEARCH = "alliance_upgrade_research";

    /// <summary>
    /// Cached facade lookup; Clear sets it back to null so the next Instance access asks the facade
    /// again.
    /// </summary>
    private static AllianceBaseProxy _instance;

    /// <summary>
    /// Starts as an empty response object rather than null, so until a server response replaces it
    /// IsEmpty reports true only because result is still null.
    /// </summary>
    private AllianceBaseDetailResponseVO detailInfo = new AllianceBaseDetailResponseVO();
    /// <summary>
    /// Manifest data: purchases maps shop item names to token prices, research maps research types
    /// to a level value, and it also holds build requirements and the research CSV table.
    /// </summary>
    private AllianceBaseManifestResponse formInfo = new AllianceBaseManifestResponse();
    /// <summary>
    /// Rebuilt by every GetResearchListByType call, so it mirrors the list returned for the most
    /// recently requested category.
    /// </summary>
    public List<AllianceResearchManifestVO> ResearchManifest = new List<AllianceResearchManifestVO>();

    /// <summary>
    /// Hospital level to cumulative queue length, built on first use in
    /// GetAllianceHospitalQueueLength and not rebuilt afterwards.
    /// </summary>
    private Dictionary<int, int> hospitalQueue;

    #region calculated params
    private static Dictionary<string, int> cachedLevels;
    private static Dictionary<string, int> cachedSlots;

    private static ErrorCallBack cachedErrorCallBack;
    #endregion

    public AllianceBaseProxy() : base(NAME)
    {
    }

    public static AllianceBaseProxy Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
            // A failed or mistyped lookup gives null through as, leaving _instance null so the
            // facade is asked again on the next access.
            return _instance = ApplicationFacade.Instance.RetrieveProxy(AllianceBaseProxy.NAME) as AllianceBaseProxy;
        }
    }

    public SocketConnection socket
    {
        get
        {
            return ApplicationFacade.Instance.MainContainer.socket;
        }
    }

    public bool IsEmpty()
    {
        // True before the first successful detail or build response, and also when a response
        // carried no result.
        if (detailInfo == null || detailInfo.result == null)
            return true;
        else
            return false;
    }

    private AllianceBaseDetailResponseVO DetailInfo
    {
        get
        {
            return detailInfo;
        }
        set
        {
            detailInfo = value;
        }
    }

    /// <summary>
    /// Result of the latest stored response; null until one succeeds, which is why most readers
    /// below check it first.
    /// </summary>
    public AllianceBaseInfoVO AllianceBaseInstanceVO
    {
        get
        {
            return DetailInfo.result;
        }
    }

    public AllianceBaseManifestResponse FormInfo
    {
        get
        {
            return formInfo;
        }
        set
        {
            formInfo = value;
        }
    }

    /// <summary>
    /// Builds one entry per name whose count is nonzero and which has a price in
    /// formInfo.purchases; others are skipped. Example: {"A":2,"B":0} with both priced gives only
    /// A, with ownHave 2 and A's token price. Icon and description come from the shop item of the
    /// same name.
    /// </summary>
    public List<AllianceShopItem> GetCurrentShopItem(Dictionary<string, int> items)
    {
        List<AllianceShopItem> shopitems = new List<AllianceShopItem>();
        foreach (string name in items.Keys)
        {
            if (items[name] != 0 && formInfo.purchases.ContainsKey(name))
            {
                ShopItemVO shop = ItemProxy.getInstance().GetShopItemByName(name);
                AllianceShopItem item = new AllianceShopItem();
                item.name = name;
                item.token = formInfo.purchases[name];
                item.ownHave = items[name];
                item.icon = shop.icon;
                item.des = shop.desc;
                shopitems.Add(item);
            }
        }

        return shopitems;
    }


    /// <summary>
    /// Unlike GetCurrentShopItem there is no filter: every key yields an entry, priced from
    /// formInfo.purchases. The exchange-condition values are not read and ownHave keeps its
    /// default.
    /// </summary>
    public List<AllianceShopItem> GetCurrentExchangeShopItem(Dictionary<string, AllianceBaseManifestResponse.ExchangeConditionItem> items)
    {
        List<AllianceShopItem> shopitems = new List<AllianceShopItem>();
        foreach (string name in items.Keys)
        {
            ShopItemVO shop = ItemProxy.getInstance().GetShopItemByName(name);
            AllianceShopItem item = new AllianceShopItem();
            item.name = name;
            item.token = formInfo.purchases[name];
            item.icon = shop.icon;
            item.des = shop.desc;
            shopitems.Add(item);
        }
        return shopitems;
    }


    /// <summary>
    /// On success the response becomes DetailInfo, the player's alliance is flagged as having a
    /// base, and only then is the callback invoked; on a null or failed response a dialog is shown
    /// and the callback is skipped.
    /// </summary>
    public void BuildAllianceBase(int alliance_id,
        int tile_x, int tile_y, Action<AllianceBaseBuildResponseVO> onSuccessCallBack)
    {
        Dictionary<string, string> info = new Dictionary<string, string>();
        info.Add("alliance_id", alliance_id.ToString());
        info.Add("x", tile_x.ToString());
        info.Add("y", tile_y.ToString());
        DServerConnection.instance.Post("alliance_bases/build_alliance_base", info,
            
        delegate (AllianceBaseBuildResponseVO response)
        {
            if (response == null || response.status == false)
            {
                // A null response has no error_msg, so fixed text is shown instead of the server's
                // message.
                var confirmVO = new ConfirmationVO(
                    response == null ? "Build Error" : response.error_msg,
                              string.Empty,
                              true,
                              ConfirmationVO.CONFIRM_BIT,
                              DI18n.T("common.confirm"),
                              null,
                              null,
                              false,
                              false,
                              string.Empty,
                              null,
                              string.Empty
                );
                ApplicationFacade.Instance.PopupConfirmDialog(confirmVO);
                return;
            }
            
            DetailInfo = response;
            // HandleSocketData, IsHaveHospital and JumpToShop all return early while this flag is
            // false, so it must be set once the base exists.
            PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base = true;

            if (onSuccessCallBack != null)
            {
                onSuccessCallBack.Invoke(response);
            }
        });
    }
    
    /// <summary>
    /// onFailCallBack and bscreenloadflag are handed straight to the GET; needCsvData only matters
    /// while the manifest is not valid.
    /// </summary>
    public void GetAllianceBaseDetailInfo(int alliance_id, 
        Action<AllianceBaseDetailResponseVO> onSuccessCallBack = null, 
        bool bscreenloadflag = false,
        ErrorCallBack onFailCallBack = null,
        bool needCsvData=false)
    {
        // The CSV tables are read only when both hold, so a valid manifest is never reloaded here.
        if (!formInfo.IsValid() && needCsvData)
        {
            AllianceBaseCSV.ReadCSVTables(ApplicationVO.gds_group);
        }

        Dictionary<string, string> info = new Dictionary<string, string>();
        info.Add("alliance_id", alliance_id.ToString());
         DServerConnection.instance.Get("alliance_bases/details", info,
                delegate (AllianceBaseDetailResponseVO response)
                {
                    if (response == null || response.status == false)
                    {
                        var confirmVO = new ConfirmationVO(
                    response == null ? "Get Alliancebase Info Error" : response.error_msg,
                              string.Empty,
                              true,
                              ConfirmationVO.CONFIRM_BIT,
                              DI18n.T("common.confirm"),
                              null,
                              null,
                              false,
                              false,
                              string.Empty,
                              null,
                              string.Empty
                );
                        ApplicationFacade.Instance.PopupConfirmDialog(confirmVO);
                        return;
                    }

                    // The whole response is replaced, including the jobs list that UpdateJob and
                    // the socket handlers work on.
                    DetailInfo = response;


                    if (onSuccessCallBack != null)
                    {
                        onSuccessCallBack.Invoke(response);
                    }
                },
                onFailCallBack,
                bscreenloadflag);
        // Runs as soon as the request is issued, not inside the response callback, so formInfo
        // takes the current CSV research table whether or not the request succeeds.
        ReadCurrentResearchInfolist();
    }


    /// <summary>
    /// Does nothing when already in the alliance base scene; otherwise loads details with the
    /// screen-load flag and CSV data, and switches scene only after that load succeeds.
    /// </summary>
    public void EnterAllianceBase(Action<AllianceBaseDetailResponseVO> onSuccessCallBack = null)
    {
        if (SceneSwitch.IsInAllianceBase()) return;
        GetAllianceBaseDetailInfo(PlayerProxy.Instance.PlayerVO.alliance.id, delegate (AllianceBaseDetailResponseVO detailInfo)
        {
            // Order: enter the scene, mark the main chrome, broadcast switchView with
            // ALLIANCEBASE, then run the caller's callback.
            MainContainer.Instance.sceneSwitch.EnterScene("alliancebase_home");
            MainContainer.Instance.mainchrome.SetInAllianceBase();
            SendNotification("switchView", SceneSwitch.ViewType.ALLIANCEBASE);

            if (onSuccessCallBack != null)
            {
                onSuccessCallBack.Invoke(detailInfo);
            }
        }, true, null, true);
    }

    /// <summary>
    /// Local state is not touched on success; DetailInfo changes only through other paths such as
    /// HandleSocketData or GetAllianceBaseDetailInfo.
    /// </summary>
    public void UpgradeBuilding(int alliancebaseId, string buildingType, Action onSuccessCallBack=null)
    {
        Dictionary<string, string> info = new Dictionary<string, string>();
        info.Add("alliance_id", alliancebaseId.ToString());
        info.Add("building_type", buildingType);

        DServerConnection.instance.Post("alliance_bases/upgrade_building", info,
            delegate (AllianceBaseBuildUpgrageResponseVO response)
            {
                if (response == null || response.status == false)
                {
                    var confirmVO = new ConfirmationVO(
                    response == null ? "Alliancebase Upgrade Building Error" : response.error_msg,
                              string.Empty,
                              true,
                              ConfirmationVO.CONFIRM_BIT,
                              DI18n.T("common.confirm"),
                              null,
                              null,
                              false,
                              false,
                              string.Empty,
                              null,
                              string.Empty
                );
                    ApplicationFacade.Instance.PopupConfirmDialog(confirmVO);
                    return;
                }

                if (onSuccessCallBack != null)
                {
                    onSuccessCallBack.Invoke();
                }
            });
    }

    /// <summary>
    /// List.Find gives the first building in that slot, or null when none matches.
    /// </summary>
    public BuildingVO GetBuildingVO(int slot)
    {
        if (detailInfo == null || detailInfo.result == null) return null;
        return detailInfo.result.buildings.Find(delegate (BuildingVO building) {
            return building.slot == slot;
        });
    }

    public BuildingVO GetBuildingVO(string type)
    {
        if (detailInfo == null || detailInfo.result == null) return null;
        return detailInfo.result.buildings.Find(delegate (BuildingVO building) {
            return building.type == type;
        });
    }

    /// <summary>
    /// One building per building-queue job, matched by building_type; jobs whose type has no
    /// building are skipped, and two jobs of one type add that building twice.
    /// </summary>
    public List<BuildingVO> GetCurrentBuildings()
    {
        List<BuildingVO> buildings = new List<BuildingVO>();
        IList<JobVO> jobs = this.GetBuildingJobs();
        if (jobs != null)
        {
            for (int index = 0; index < jobs.Count; ++index)
            {
                BuildingVO b = this.GetBuildingVO(jobs[index].building_type);
                if (b != null) buildings.Add(b);
            }

        }
        return buildings;
    }


    /// <summary>
    /// TryGetValue leaves 0 for a missing key, so an item not listed counts as zero; result must
    /// already be loaded.
    /// </summary>
    public int GetItemQuantity(string key)
    {
        int num;
        detailInfo.result.items.TryGetValue(key, out num);
        return num;
    }

    /// <summary>
    /// Same lookup for resources, held as long; a missing resource reads 0.
    /// </summary>
    public long GetResourceCount(string key)
    {
        long armshackamount;
        detailInfo.result.resources.TryGetValue(key, out armshackamount);
        return armshackamount;
    }
    public int GetReseachLv(string key)
    {
        int retvalue;
        detailInfo.result.researches.TryGetValue(key, out retvalue);
        return retvalue;
    }

    /// <summary>
    /// Next research level, capped at maxlevel: level 3 with max 5 gives 4, level 5 with max 5
    /// gives 5.
    /// </summary>
    public int GetMaxResearchLv(string type, int maxlevel)
    {
        return GetReseachLv(type) + 1 > maxlevel ? maxlevel : GetReseachLv(type) + 1;
    }

    public RequirementsVO GetBuildAllianceBaseRequirements()
    {
        return formInfo.build_requirementVO;
    }

    public ResourcesVO GetResourceVO()
    {
        return new ResourcesVO { resources = detailInfo.result.resources };
    }

    /// <summary>
    /// With checkrunning true, the default, only a running job of that type matches; passing false
    /// matches any building-queue job of that type.
    /// </summary>
    public JobVO GetBuildingJob(string type, bool checkrunning = true)
    {
        if (AllianceBaseInstanceVO == null || AllianceBaseInstanceVO.jobs == null) return null;
        return AllianceBaseInstanceVO.jobs.Find(delegate (JobVO job)
        {
            return job.queue == JOB_ALLIANCEBASE_BUILDING && job.building_type == type && (checkrunning==false ||job.IsRunning());
        });
    }

    public IList<JobVO> GetBuildingJobs()
    {
        return GetJobs(JOB_ALLIANCEBASE_BUILDING);
    }

    public IList<JobVO> GetResearchJobs()
    {
        return GetJobs(JOB_ALLIANCEBASE_RESEARCH);
    }

    /// <summary>
    /// FindAll returns a new list, empty when nothing matches; null only when there is no result or
    /// no jobs list.
    /// </summary>
    public IList<JobVO> GetJobs(string queue)
    {
        if (AllianceBaseInstanceVO == null || AllianceBaseInstanceVO.jobs == null) return null;
        return AllianceBaseInstanceVO.jobs.FindAll(delegate (JobVO job)
        {
            return job.queue == queue;
        });
    }

    /// <summary>
    /// Every required building must be at or above its level; the first shortfall returns false,
    /// and an empty requirement map returns true.
    /// </summary>
    public bool CheckRequirementWithBuildings(RequirementsVO vo)
    {
        foreach (KeyValuePair<string, int> kvp in vo.buildings)
        {
            int level = GetBuildingVO(kvp.Key).level;

            int limit = kvp.Value;
            if (level < limit)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Unlisted items count as 0, so any positive requirement for an item not held fails.
    /// </summary>
    public bool CheckRequirementWithItems(RequirementsVO vo)
    {
        foreach (KeyValuePair<string, int> kvp in vo.items)
        {
            int haveNum = GetItemQuantity(kvp.Key);
            int requestCount = kvp.Value;
            if (haveNum < requestCount)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Dragon levels come from the city, with a missing dragon treated as level 0; a null or empty
    /// dragon map always passes.
    /// </summary>
    public bool CheckRequirementWithDragons(RequirementsVO vo)
    {
        Dictionary<string, int> dragons = vo.dragon_levels;
        if (dragons != null && dragons.Count > 0)
        {
            foreach (var dragon in vo.dragon_levels)
            {
                var gdragonVO = CityProxy.GetInstance().City.GetDragonByType(dragon.Key);
                int level = gdragonVO == null ? 0 : gdragonVO.level;
                int require_level = dragon.Value;
                if (level < require_level)
                {
                    return false;
                } 
            }
        }

        return true;
    }

    /// <summary>
    /// Research levels come from the detail data; an unresearched type reads 0.
    /// </summary>
    public bool CheckRequirementWithResearch(RequirementsVO vo)
    {
        foreach (KeyValuePair<string, int> kvp in vo.research)
        {
            int level = GetReseachLv(kvp.Key);
            int limit = kvp.Value;
            if (level < limit)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Reads formInfo.research, giving 0 for a type it does not list.
    /// </summary>
    public int GetAllianceMaxResearchLevel(string research_type)
    {
        int maxlevel = 0;
        if (formInfo.research.ContainsKey(research_type))
        {
            maxlevel = formInfo.research[research_type];
        }
        return maxlevel;
    }

    /// <summary>
    /// Reads through Instance rather than this, returning the current level from the detail data,
    /// or 0 when there is no result or the type is absent.
    /// </summary>
    public int GetAllianceResearchlevel(string research_type)
    {
        int maxlevel = 0;
        if (Instance.DetailInfo.result != null && Instance.DetailInfo.result.researches.ContainsKey(research_type))
        {
            maxlevel = Instance.DetailInfo.result.researches[research_type];
        }
        return maxlevel;
    }

    /// <summary>
    /// Increments the type's value in formInfo.research, or adds it at 1; the detail research
    /// levels are not changed, and nothing happens if the map is null.
    /// </summary>
    public void UpdateResearchLevel(string research_type)
    {
        if (formInfo.research != null)
        {
            if (formInfo.research.ContainsKey(research_type))
            {
                int num = formInfo.research[research_type];
                formInfo.research[research_type] = num + 1;
            }
            else
            {
                formInfo.research.Add(research_type, 1);
            }
        }
    }

    public void ReadCurrentResearchInfolist()
    {
        formInfo.allianceResearchInfo = AllianceBaseCSV.DT_ALLIANCE_RESEARCH_LIST;
    }

    /// <summary>
    /// For each type listed in formInfo.research it takes the CSV row keyed by that type and "1",
    /// skipping types with no such row, and keeps rows of the given category. Dragon rows with a
    /// single target other than GreatDragon are kept only if DragonProxy reports that dragon
    /// unlocked. Output follows dictionary enumeration order.
    /// </summary>
    public List<CSV_Research_List> GetResearchListByType(string type)
    {
        List<CSV_Research_List> the_list = new List<CSV_Research_List>();
        // Reset here so the manifest holds only this call's categories.
        ResearchManifest = new List<AllianceResearchManifestVO>();
        Dictionary<string, int> research = formInfo.research;
        foreach (string research_type in research.Keys)
        {
            if (!formInfo.allianceResearchInfo.Contains(new string[] { research_type, "1" })) continue;
            CSV_Research_List item = formInfo.allianceResearchInfo.GetItem<CSV_Research_List>(new string[] { research_type, "1" });
            if (item.category == type)
            {
                if (type == "dragon" && item.target.Length == 1 )
                {
                    if (item.target[0] != "GreatDragon")
                    {
                        
                        if (DragonProxy.Instance.IsDragonUnlocked(item.target[0])==false)
                        {
                            continue;
                        }
                    }
                }

                the_list.Add(item);
                AllianceResearchManifestVO info = new AllianceResearchManifestVO(item);
                ResearchManifest.Add(info);
            }
        }
        return the_list;
    }

    /// <summary>
    /// Resource counts are long and requirement values int, which is widened to long for the
    /// comparison.
    /// </summary>
    public bool CheckRequirementWithResources(RequirementsVO vo)
    {
        foreach (KeyValuePair<string, int> kvp in vo.resources)
        {
            long num = GetResourceCount(kvp.Key);
            long limit = kvp.Value;
            if (num < limit)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Checks resources, research, buildings, then items; &amp;&amp; stops at the first failure, so
    /// later checks such as the building lookup never run then. Dragon levels are not checked here.
    /// </summary>
    public bool checkRequirement(RequirementsVO vo)
    {
        return CheckRequirementWithResources(vo) && CheckRequirementWithResearch(vo) && CheckRequirementWithBuildings(vo) && CheckRequirementWithItems(vo);
    }

    /// <summary>
    /// Research, buildings and dragons only; resources and items are not checked.
    /// </summary>
    public bool CheckAllianceInstantResearchRequirement(RequirementsVO vo)
    {
        return CheckRequirementWithResearch(vo) && CheckRequirementWithBuildings(vo) && CheckRequirementWithDragons(vo);
    }

    /// <summary>
    /// Same four groups in the same order as checkRequirement.
    /// </summary>
    public bool checkAllianceRequirement(RequirementsVO vo)
    {
        return CheckRequirementWithResources(vo) && CheckRequirementWithResearch(vo) && CheckRequirementWithBuildings(vo)
            && CheckRequirementWithItems(vo);
    }
	
	/// <summary>
	/// Does nothing without detail data or outside the alliance base scene. A completed building
	/// job sets the building in its slot to the job's level, and a completed research job raises
	/// that research level in the result. JOB_UPDATED is sent once per call whenever the list is
	/// non-empty, even if nothing completed.
	/// </summary>
	public void UpdateJob(int time)
	{
		if (AllianceBaseInstanceVO==null)
		{
			return;
		}

        if (SceneSwitch.IsInAllianceBase() == false) return;
		List<JobVO> jobs=AllianceBaseInstanceVO.jobs;
		if(jobs!=null && jobs.Count>0)
		{
			// Jobs are removed inside this ForEach through RemoveJob, so a copy of the list is
			// walked.
			new List<JobVO>(jobs).ForEach(delegate(JobVO job)
			{
				if(job.IsComplete(time))
				{
                    if (job.queue == JOB_ALLIANCEBASE_BUILDING)
                    {
                        // Matched by slot here, whereas GetCurrentBuildings matches by building
                        // type.
                        BuildingVO bvo = GetBuildingVO(job.slot);
                        if (bvo != null) bvo.level = job.level;
                    }
                    else if (job.queue == JOB_ALLIANCEBASE_RESEARCH)
                    {
                        AllianceBaseInstanceVO.UpdateResearchLevel(job.alliance_research_type);
                    }
                    // March-queue jobs fall through both branches above and are left in the list
                    // with no JOB_COMPLETED notification.
                    if (job.queue != "march")
                    {
                        AllianceBaseInstanceVO.RemoveJob(job.id);
                        SendNotification("JOB_COMPLETED", job);
                    }
				}
			});
            SendNotification("JOB_UPDATED");
		}
	}

    /// <summary>
    /// Building jobs play the completion sound; any other queue reloads the player's city through
    /// CityProxy instead. JOB_COMPLETED is sent in both cases.
    /// </summary>
    public void CompleteJob(JobVO job)
    {
        if (job == null)
        {
            return;
        }
        if (job.queue== JOB_ALLIANCEBASE_BUILDING)
        {
            SoundManager.Instance.PlaySound("FEMALE/building_complete", null, 0, false);
        }
        else
        {
            CityProxy.GetInstance().load(CityProxy.GetInstance().City.id, null, false, false);
        }

        SendNotification("JOB_COMPLETED", job);
    }

    /// <summary>
    /// JOB_ADDED goes out first; building jobs then also send BUILDING_UPDATED with the building of
    /// the job's type from the current result, and every added job plays the start sound.
    /// </summary>
    private void AddJob(JobVO job)
    {
        if (job == null)
        {
            return;
        }

        SendNotification("JOB_ADDED", job);
        if (job.queue == JOB_ALLIANCEBASE_BUILDING)
        {
            BuildingVO buildingVO = DetailInfo.result.GetBuildingVO(job.building_type);
            SendNotification("BUILDING_UPDATED", buildingVO);
        }

        SoundProxy soundProxy = (Facade.RetrieveProxy("sound") as SoundProxy);
        soundProxy.PlaySound("SFX/start_construction", SoundChannel.SFX);


    }

    /// <summary>
    /// A missing building is logged and reported as level 1, not 0.
    /// </summary>
    public int GetBuildingLevel(string type)
    {
        BuildingVO buildingVO = GetBuildingVO(type);
        if (buildingVO == null)
        {
            Debuger.LogError("cannot find building " + type + " in alliancebase");
            return 1;
        }
        return buildingVO.level;
    }

	/// <summary>
	/// Ignored when there is no data, the player has no alliance or base, or DetailInfo is null.
	/// Only the two job messages are handled; their payload is coerced by JsonFx and acted on only
	/// when it carries details.
	/// </summary>
	public void HandleSocketData(SocketData data)
    {
        if (data == null) return;
        if (PlayerProxy.Instance.PlayerVO.alliance == null ||
            PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base == false) return;
        if (DetailInfo == null) return;
        switch (data.type)
        {
            case "create_alliance_job":
                {
                    AllianceBaseBuildUpgrageResponseVO response = JsonFx.Json.JsonReader.CoerceType<AllianceBaseBuildUpgrageResponseVO>(data.data);
                    if(response.details!=null)
                    {
                        // The result is replaced first because the new job is looked up in the new
                        // details.
                        DetailInfo.result = response.details;
                        if (SceneSwitch.IsInAllianceBase())
                        {
                            JobVO job = DetailInfo.result.GetJobById(response.job_id);
                            AddJob(job);
                        } 

                    }
                    break;
                }
            case "finish_alliance_job":
                {
                    AllianceBaseBuildUpgrageResponseVO response = JsonFx.Json.JsonReader.CoerceType<AllianceBaseBuildUpgrageResponseVO>(data.data);
                    if (response.details != null)
                    {

                        // The job is read from the old result before it is replaced, so
                        // CompleteJob receives the job as it was held locally.
                        JobVO job = DetailInfo.result.GetJobById(response.job_id);
                        DetailInfo.result = response.details;
                        if (SceneSwitch.IsInAllianceBase() && job!=null)
                        {
                            CompleteJob(job);
                        }
                            
                       
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Both outputs are 0 without a hospital; otherwise they come from the hospital bonus row keyed
    /// by the level as a string, e.g. level 3 reads row "3".
    /// </summary>
    public void GetAllianceHospitalParams(out float resource_rate, out int capacity)
    {
        bool ishavehospital = IsHaveHospital();
        if (ishavehospital == false)
        {
            resource_rate = 0;
            capacity = 0;
            return;
        }

        BuildingVO hospital = GetBuildingVO("Hospital");
        int level = hospital.level;
        CSV_AllianceBase_HospitalBonus config= AllianceBaseCSV.DT_ALLIANCEBASE_HOSPITAL_BONUS.GetItem<CSV_AllianceBase_HospitalBonus>(level.ToString());
        resource_rate = config.resource_rate;
        capacity = config.capacity;
    }

    /// <summary>
    /// Requires an alliance flagged as having a base, loaded detail data, and a building of type
    /// Hospital.
    /// </summary>
    private bool IsHaveHospital()
    {
        if (PlayerProxy.Instance.PlayerVO.alliance == null ||
            PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base == false)
        {
            return false;
        }

        if (DetailInfo == null || DetailInfo.result == null)
        {
            return false;
        }
        BuildingVO hospital = GetBuildingVO("Hospital");
        if (hospital == null)
        {
            return false;
        }

        return true;
    }

    public int GetAllianceHospitalCapacity()
    {
        if (IsHaveHospital() == false) return 0;

        BuildingVO hospital = GetBuildingVO("Hospital");
        int level = hospital.level;
        CSV_AllianceBase_HospitalBonus config = AllianceBaseCSV.DT_ALLIANCEBASE_HOSPITAL_BONUS.GetItem<CSV_AllianceBase_HospitalBonus>(level.ToString());

        int capacity = config.capacity;

        return capacity;
    }

    public float GetAllianceHospitalResourceRate()
    {
        if (IsHaveHospital() == false) return 0;
        BuildingVO hospital = GetBuildingVO("Hospital");
        int level = hospital.level;
        CSV_AllianceBase_HospitalBonus config = AllianceBaseCSV.DT_ALLIANCEBASE_HOSPITAL_BONUS.GetItem<CSV_AllianceBase_HospitalBonus>(level.ToString());
        
        var resource_rate = config.resource_rate;
        return resource_rate;
    }

    /// <summary>
    /// Running total over the table in its iteration order: rows for levels 1, 2, 3 with queue 2,
    /// 3, 1 give {1:2, 2:5, 3:6}, so a level 2 hospital returns 5. A level not in the table gives
    /// 0.
    /// </summary>
    public int GetAllianceHospitalQueueLength()
    {
        if (IsHaveHospital() == false) return 0;
        BuildingVO hospital = GetBuildingVO("Hospital");
       
        if(hospitalQueue==null)
        {
            hospitalQueue = new Dictionary<int, int>();
            int totalQueue = 0;
            AllianceBaseCSV.DT_ALLIANCEBASE_HOSPITAL_BONUS.Each(item =>
            {
                CSV_AllianceBase_HospitalBonus configitem = item as CSV_AllianceBase_HospitalBonus;
                totalQueue += configitem.queue;
                hospitalQueue.Add(configitem.level, totalQueue);
            });
        }
        int level = hospital.level;
        int len = 0;
        hospitalQueue.TryGetValue(level, out len);

        return len;
    }

    /// <summary>
    /// Fortress and Shop keep their casing, four types map to other words, and any other type is
    /// lowercased, e.g. "Barracks" becomes "barracks".
    /// </summary>
    public static string buildingType2string(string type)
    {
        switch (type)
        {
            case "Fortress":
                return type;
            case "ScienceCenter":
                return "research";
            case "Shop":
                return type;
            case "Warehouse":
                return "storage";
            case "Hospital":
                return "hospital";
            case "Grotto":
                return "relic";
        }
        return type.ToLower();
    }

    /// <summary>
    /// Empties the jobs list in place; buildings, resources and the rest of the result stay.
    /// </summary>
    public void ClearJobs()
    {
        if (AllianceBaseInstanceVO == null)
        {
            return;
        }

        if (AllianceBaseInstanceVO.jobs != null)
        {
            AllianceBaseInstanceVO.jobs.Clear();
        }
    }

    /// <summary>
    /// Returns when the player has no alliance base. With a known Shop building the dialog opens at
    /// once; otherwise details are fetched first and the dialog opens from the success callback.
    /// The failure handler is empty, so a failed fetch opens nothing.
    /// </summary>
    public static void JumpToShop()
    {
        if(PlayerProxy.Instance.PlayerVO.alliance==null||
                PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base == false)
        {
            return;
        }

        BuildingVO building = Instance.GetBuildingVO("Shop");

       
        // The lambda captures building, so after a fetch it looks the Shop up again from the new
        // detail data before opening the dialog.
        Action ac=()=> {
            if (building == null)
            {
                building = Instance.GetBuildingVO("Shop");
            }
            DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
            dialogsProxy.OpenDialog("allianceShopDialog", building);
        };

        if (building == null)
        {
            Instance.GetAllianceBaseDetailInfo(PlayerProxy.Instance.PlayerVO.alliance.id, response=> {
                ac();
            }, true,error=> {

            });
            return;
        }
        ac();
    }

    /// <summary>
    /// Drops only the cached reference; the facade still holds the proxy, so the next Instance
    /// access fetches it again.
    /// </summary>
    public static void Clear()
    {
        _instance = null;
    }
}
