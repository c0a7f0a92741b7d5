/*
 * Client-side state and server calls for dragon training caves. Request fetches
 * "dragon_train/info" and stores caves, per-dragon exp and levels through Seed, then collects this
 * city's "dragon_train" jobs. Play, UnlockCave and Claim post cave actions and write the returned
 * cave into dragon_caves_trainning by its 1-based cave id. Claim also refreshes exp, level, player
 * and resources, and may raise level-up notifications. Level templates from the manifest are
 * grouped per dragon id and cached on first use to report whether a dragon is maxed, ready to
 * enhance or still leveling.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;
using UnityEngine;
using KBN.DataTable;

public class DragonQuestProxy : Proxy
{
	public const int DRAGON_QUEST_ENTRANCE_BUILDING = 0;
	public const int DRAGON_QUEST_ENTRANCE_FEED_BUTTON = 1;
	
    public const string NAME = "DragonQuestProxy";

    private const int DELAY_TIME = 3;
    private const int TIMER_ID = 2;

    public DragonQuestProxy() : base(NAME)
    {

    }
	
	/// <summary>
	/// Posts a "dragon_quest" analytics record with the entry point. The reply is ignored and the
	/// request runs without loading or retry options.
	/// </summary>
	public void LogBI(int entry_point)
    {
        Dictionary<string, string> logData = new Dictionary<string, string>();
        logData.Add("naid", GameSettings.GetNaID());
        logData.Add("mobile_id", ApplicationVO.mobileID);
        logData.Add("type", "dragon_quest");
		logData.Add("entry_point", entry_point.ToString());
		
		Dictionary<string, IDictionary<string, string>> postData = new Dictionary<string, IDictionary<string, string>>();
        postData.Add("log", logData);
		
		
		((DefaultServerConnection)DServerConnection.instance).Post<BaseVO>("log" + "?naid="+GameSettings.GetNaID(), postData, (BaseVO response) =>
        {
        }, null, false, false, false);
    }
	
    public void Request( Action callback = null, bool withScreenLoading = false, bool delayRequestWhenError = true )
    {
        DServerConnection.instance.Get<DragonQuestInfoVO>("dragon_train/info", delegate (DragonQuestInfoVO response)
        {
			// State is seeded and the callback runs only when the reply has a training list;
			// otherwise both are skipped and the callback is never called.
			if( response.dragon_training != null )
			{
				this.Seed(response);
				// Jobs are read after Seed, from the city that CityProxy already holds.
				this.FindJobs();
				
				if( callback != null )
				{
					callback();
				}
			}
        }, null, 
        withScreenLoading, true, false );
    }

    Action _RequestDelayed; private void DelayRequest()
    {
        // Re-requests with the stored callback, no loading screen and delayRequestWhenError set to
        // false.
        this.Request(_RequestDelayed, false, false);
    }

    public List<DragonQuestCaveVO> dragon_caves_trainning;
    public Dictionary<int, int> dragon_exp;
    public Dictionary<int, int> dragon_level;
    public List<JobVO> dragon_jobs;
    public bool is_fte_completed;

    public void Seed(DragonQuestInfoVO info)
    {
        // Stores the reply's own collections directly, so later SetCaveVOById calls write into the
        // list received from the server.
        this.dragon_caves_trainning = info.dragon_training;
        this.dragon_exp = info.dragon_exp;
        this.dragon_level = info.dragon_level;
        this.SendNotification("dragon_quest_update");
        // Assigned after the notification, so observers running during "dragon_quest_update" still
        // read the previous value.
        this.is_fte_completed = info.server_fte_completed;
    }

    public void Play(int caveId, string dragonType, bool isAdvanced, Action<JobVO> callback)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data["dragon"] = dragonType;
        data["cave_id"] = caveId.ToString();
        data["play_mode"] = isAdvanced ? "1" : "0";
        // The flag is inverted for the server: "true" is sent while the first-time flow is not yet
        // completed.
        data["fte"] = this.is_fte_completed ? "false" : "true";
        DServerConnection.instance.Post<DragonQuestPlayVO>("dragon_train/play", data, delegate (DragonQuestPlayVO response)
        {
            if (response != null && response.result != null && response.result.success)
            {
                // The returned cave replaces the cached one at its own cave_id before the city is
                // reseeded.
                this.SetCaveVOById(response.result.dragon_cave.cave_id, response.result.dragon_cave);
                CityProxy cityProxy = Facade.RetrieveProxy("cityProxy") as CityProxy;
                if (cityProxy != null && response.result.city != null)
                {
                    cityProxy.Seed(response.result.city);
                }

                if (response.result.job != null)
                {
                    response.result.job.DisplayName(null);
                    // The new job is added to dragon_jobs so TryGetJob and IsDragonAvailable see
                    // it without a refetch.
                    this.dragon_jobs.Add(response.result.job);
                    if (callback != null)
                    {
                        callback(response.result.job);
                    }
                    SendNotification( "JOB_ADDED" , response.result.job );
                }
                this.SendNotification("dragon_quest_update");
				
				NotificationProxy.Instance.ScheduleJobNotification(response.result.job);
            }
        }, delegate (ErrorVO error)
        {
		    // On failure, the cave state is resynced by a full info request with no callback.
		    this.Request(null, false, true);
        }, 
        true, true, false, true );
    }

    private bool isUnlockingCave = false;
    public void UnlockCave(int caveId, Action<DragonQuestUnlockCaveVO.Result, bool> callback = null)
    {
        if (isUnlockingCave)
        {
            // WARNING: prevent the player from repeatedly clicking "unlock" after city roam (with non-vip player)
            return;
        }
        // Set before the request and cleared in both the success and error handlers, so a later
        // unlock call is only accepted after a reply or an error.
        isUnlockingCave = true;
        Dictionary<string, string> data = new Dictionary<string, string>();
        data["cave_id"] = caveId.ToString();
        DServerConnection.instance.Post<DragonQuestUnlockCaveVO>("dragon_train/unlock_cave", data, delegate (DragonQuestUnlockCaveVO response)
        {
            isUnlockingCave = false;
            if (response != null && response.result != null && response.result.success)
            {
                this.SetCaveVOById(response.result.dragon_cave.cave_id, response.result.dragon_cave);
                if (callback != null)
                {
                    callback(response.result, response.result.success);
                }
            }
            else if (callback != null)
            {
                // Callers get (null, false) both for an unsuccessful reply and for a transport
                // error.
                callback(null, false);
            }
        }, delegate (ErrorVO error)
        {
            isUnlockingCave = false;
            if (callback != null)
            {
                callback(null, false);
            }
        },
        true, true, false, true);
    }

    private delegate void ClaimeHandler();
    public void Claim(int caveId, string dragonType, Action callback = null)
    {
        CityProxy cityProxy = CityProxy.GetInstance();
        // Starts a reload of the current city before the claim; the claim request does not wait
        // for it.
        cityProxy.load(cityProxy.City.id, null);

        Dictionary<string, string> data = new Dictionary<string, string>();
        data["dragon"] = dragonType;
        data["cave_id"] = caveId.ToString();
        DServerConnection.instance.Put<DragonQuestClaimVO>("dragon_train/claim", data, delegate (DragonQuestClaimVO response)
        {
            if (response != null && response.result != null && response.result.success)
            {
                int dragonId = DragonConstants.DRAGON_IDS[dragonType];
                // The old level is read before the handler replaces dragon_level, so
                // CheckDragonLevelUp can compare before and after.
                int oldLevel = this.dragon_level[dragonId];
                ClaimeHandler handler = () =>
                {
                    // Claimed exp and level replace the cached dictionaries wholesale.
                    this.dragon_exp = response.result.dragon_exp;
                    this.dragon_level = response.result.dragon_level;

                    if (response.result.player != null) PlayerProxy.Instance.Seed(response.result.player);


                    if (callback != null)
                    {
                        callback();
                    }
                    // The player level check runs after the callback, then the dragon level check,
                    // which needs the already replaced dragon_exp.
                    CheckLevelup(response.result.levelup_message);
                    CheckDragonLevelUp(dragonType, oldLevel, response.result);
                    CityProxy.GetInstance().UpdateCapitalRessources(response.result.resources);
                    this.SendNotification("RESOURCE_CHANGED");
                };
                // If the reply has no cave, the info is fetched again and the handler runs after
                // that fetch seeds the caves; if the fetch returns no training list, the handler
                // never runs.
                if (response.result.dragon_cave != null)
                {
                    this.SetCaveVOById(response.result.dragon_cave.cave_id, response.result.dragon_cave);
                    handler();
                }
                else
                {
                    this.Request(() =>
                    {
                        handler();
                    });
                }
            }
        }, null,
        true, true, false);
    }

    public bool IsReady()
    {
        return this.dragon_caves_trainning != null;
    }

    public DragonQuestCaveVO GetCaveById(int id)
    {
        if (this.dragon_caves_trainning == null)
        {
            return null;
        }
        // Cave ids are 1-based: cave 1 is index 0, and an id past the end returns null.
        if (id - 1 >= this.dragon_caves_trainning.Count)
        {
            return null;
        }
        DragonQuestCaveVO cave = this.dragon_caves_trainning[id - 1];
        return cave;
    }

    public void SetCaveVOById(int id, DragonQuestCaveVO vo)
    {
        // Uses the same 1-based mapping as GetCaveById, but without null or range checks, so the
        // list must already be seeded.
        this.dragon_caves_trainning[id - 1] = vo;
    }
    
    public bool IsCaveLocked(int id)
    {
        return this.dragon_caves_trainning[id - 1].cave_status == 0;
    }

    public JobVO TryGetJob(int caveId)
    {
        JobVO job = this.dragon_jobs.Find(delegate (JobVO jobvo)
        {
            return jobvo != null && jobvo.cave_id == caveId;
        });
        return job;
    }

    public void FindJobs()
    {
        CityProxy cityProxy = Facade.RetrieveProxy("cityProxy") as CityProxy;
        if (cityProxy != null)
        {
            CityVO cityVo = cityProxy.GetCityById(cityProxy.City.id);
            if (cityVo != null && cityVo.city != null)
            {
                // Keeps the city's job collection only when it is a List<JobVO>; any other
                // collection type leaves dragon_jobs null.
                this.dragon_jobs = cityVo.city.GetJobs("dragon_train") as List<JobVO>;
                if (this.dragon_jobs == null)
                {
                    this.dragon_jobs = null;
                }
            }
        }
    }

    public bool HasJobs()
    {
        return this.dragon_jobs != null && this.dragon_jobs.Count > 0;
    }

    public JobVO GetJob()
    {
        JobVO jobRetured = null;
        // Picks the job with the smallest RemainingTime, so the first job to finish wins; on a tie
        // the earlier job stays, and an empty list gives null.
        int min = int.MaxValue;
        if (this.dragon_jobs == null)
        {
            return null;
        }
        foreach (var job in this.dragon_jobs)
        {
            if (min > job.RemainingTime())
            {
                min = job.RemainingTime();
                jobRetured = job;
            }
        }
        return jobRetured;
    }

    public bool HasRewardsUnclaimed()
    {
        if (this.dragon_jobs == null || this.dragon_caves_trainning == null)
        {
            return false;
        }
        foreach (var cave in this.dragon_caves_trainning)
        {
            // Cave status 3 is counted as an unclaimed reward.
            if (cave.cave_status == 3)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsDragonAvailable(string dragonType)
    {
        // Jobs are re-read from the city first, so this reflects jobs added outside this proxy.
        this.FindJobs();
        JobVO job = this.dragon_jobs.Find(delegate (JobVO jobvo)
        {
            return jobvo != null && jobvo.dragon_type == dragonType;
        });
        foreach (var cave in this.dragon_caves_trainning)
        {
            // A dragon sitting in any cave with status 2 or 3 is unavailable even without a job.
            if (cave.cave_status == 2 ||
                cave.cave_status == 3)
            {
                if (cave.dragon == dragonType)
                {
                    return false;
                }
            }
        }
        return job == null;
    }

    public void CheckLevelup(LevelupMessage[] levelup_message)
    {
        PlayerVO playerVO = PlayerProxy.Instance.PlayerVO;
        // The previous player level is taken from the first stored level-up message, or 0 when
        // there is none.
        int oldLevel = playerVO != null && playerVO.levelup_message != null && playerVO.levelup_message.Length > 0 ?
            playerVO.levelup_message[0].level : 0;
        playerVO.levelup_message = levelup_message;
        if (playerVO.levelup_message != null && playerVO.levelup_message.Length > 0 &&
            playerVO.levelup_message[0].level != oldLevel)
        {
            PlayerProxy.Instance.CheckLevelUp();
        }
    }

    private void CheckDragonLevelUp(string dragonType, int oldLevel, DragonQuestClaimVO.Result result)
    {
        int dragonId = DragonConstants.DRAGON_IDS[dragonType];
        // dragon_exp here is the dictionary the Claim handler just replaced; a dragon missing from
        // it skips all level-up handling.
        if (!this.dragon_exp.ContainsKey(dragonId)){
            return;
    }

        GreatDragon greatDragon = CityProxy.instance.City.GetDragonByType(dragonType);
        this.SeedPostLoginDragonExp(result.dragon_exp);
        this.SeedPostLoginDragonLevel(result.dragon_level);
        // The city's dragon takes the claimed level, and the cave's transform when a cave came
        // back.
        greatDragon.level = result.dragon_level[dragonId];
        if( null != result.dragon_cave )
        {
            greatDragon.transform = result.dragon_cave.transform;
        }
        
        if (oldLevel < greatDragon.level)
        {
            SendNotification("dragon_level_up");
            SendNotification("dragon_quest_dragon_level_up");
            long exp = (long)greatDragon.level;
            // The exp gain is level squared times 10: reaching level 4 sends 4 * 4 * 10 = 160. It
            // is computed in long to keep the product wide.
            SendNotification("PLAYER_EXP_GAIN", exp * exp * 10);
        }
    }

    public void SeedPostLoginDragonExp(Dictionary<int, int> dragon_exp)
    {
        DragonExtVO.DragonExp = dragon_exp;
    }

    public void SeedPostLoginDragonLevel(Dictionary<int, int> dragon_level)
    {
        DragonExtVO.DragonLevel = dragon_level;
    }

    public bool IsUnlocked()
    {
        bool result = true;
        return result;
    }

    public bool CanExplore()
    {
        bool result = true;
        return result;
    }

    #region Free play chance
    public int GetFreePlayCount()
    {
        if (ManifestProxy.manifestVO == null)
        {
            // 5 free plays are assumed when no manifest is loaded.
            return 5;
        }
        return ManifestProxy.manifestVO.dragon_train.dragon_train_times;
    }

    public int GetTodayRemainingFreePlayCount(int caveId)
    {
        int result = this.GetFreePlayCount() - this.dragon_caves_trainning[caveId - 1].play_count;
        // Clamped at zero: 5 free plays with a play_count of 7 gives -2, reported as 0.
        return result > 0 ? result : 0;
    }
    #endregion

    #region Get next day
    public DateTime GetNextDay()
    {
        DateTime currentTime = PrivetorUtilities.Utils.FromUnixTime(ApplicationVO.CurrentServerTime);
        // Builds UTC midnight of the server day's year, month and day, then adds one day. Example:
        // a server time of 15:30 gives 00:00 of the following day.
        return new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 0, 0, 0, DateTimeKind.Utc).AddDays(1);
    }
    #endregion

    #region Dragon Level Handling
    private List<DragonLevelTemplateVO> _dragonLevelList;
    private List<DragonLevelTemplateVO> DragonLevelList
    {
        get
        {
            // Built once from the manifest's level table and kept for the life of the proxy; rows
            // that are not DragonLevelTemplateVO are skipped.
            if (_dragonLevelList == null)
            {
                _dragonLevelList = new List<DragonLevelTemplateVO>();
                DataTable dragonLevelDataTable = ManifestProxy.manifestVO.dragonLevelTable;
                dragonLevelDataTable.Each((IDataItem obj) =>
                {
                    DragonLevelTemplateVO item = obj as DragonLevelTemplateVO;
                    if( item != null )
                        _dragonLevelList.Add(item);
                });
            }
            return _dragonLevelList;
        }
    }
    
    //按照龙id返回对应的配置列表
    private Dictionary<int, List<DragonLevelTemplateVO>> _dragonLevelTemplate;
    public List<DragonLevelTemplateVO> GetDragonLevelTemplate(int dragonID)
    {
        if (_dragonLevelTemplate == null)
        {
            _dragonLevelTemplate = new Dictionary<int, List<DragonLevelTemplateVO>>();

            // Groups templates by dragon_id and keeps table order within each group; an unknown id
            // returns null.
            foreach (DragonLevelTemplateVO template in DragonLevelList)
            {
                List<DragonLevelTemplateVO> list;
                if (_dragonLevelTemplate.ContainsKey(template.dragon_id))
                {
                    list = _dragonLevelTemplate[template.dragon_id];
                }
                else
                {
                    list = new List<DragonLevelTemplateVO>();
                    _dragonLevelTemplate.Add(template.dragon_id, list);
                }
                list.Add(template);
            }
        }
        if (_dragonLevelTemplate.ContainsKey(dragonID))
        {
            return _dragonLevelTemplate[dragonID];
        }
        return null;
    }

    /// <summary>
    /// With 10 templates, level 10 or more is max. NeedEnhance needs exp at the next level's
    /// totalExp and that level to list an item. A dragon missing from dragon_level counts as level
    /// 1; templates must exist.
    /// </summary>
    public DragonLevelState CheckDragonLevelAvailable(int dragonId)
    {
        DragonLevelState result = DragonLevelState.dragonLevelAvailable;
        List<DragonLevelTemplateVO> list = GetDragonLevelTemplate(dragonId);

        // Missing exp counts as 0, so an unrecorded dragon is at level 1 with no exp.
        int curLv = dragon_level.ContainsKey(dragonId) ? dragon_level[dragonId] : 1;
    
        int exp = dragon_exp.ContainsKey(dragonId) ? dragon_exp[dragonId] : 0;

        // Example: with 10 templates, level 10 returns dragonLevelMax before any template lookup.
        if (curLv >= list.Count)
        {
            return DragonLevelState.dragonLevelMax;
        }
        // Both checks look up the template for curLv + 1. Example: at level 3 with 500 exp, a
        // level 4 template with totalExp 400 and a non-empty item gives dragonLevelNeedEnhance;
        // with no item, or with 350 exp, the result is dragonLevelAvailable.
        if (exp >= list.Find((vo) => { return vo.level == curLv + 1; }).totalExp 
            && !String.IsNullOrEmpty(list.Find((vo) => { return vo.level == curLv + 1; }).item)
            )
        {
            return DragonLevelState.dragonLevelNeedEnhance;
        }

        return result;
    }

    public enum DragonLevelState
    {
        dragonLevelMax,
        dragonLevelNeedEnhance,
        dragonLevelAvailable
    }
    #endregion
}
