/*
 * Keeps the client's world boss state in one shared WorldBossActivityVO and moves it between the
 * server and the UI. Data comes in three ways: RequireBaseInfo pulls the activity and its config
 * over HTTP; the Rust* and reward senders issue socket requests whose replies return through
 * HandleWorldBossResponse, keyed by sub-code; and HandleSocketMessage reacts to pushed state
 * changes. The player's own boss marches and their jobs are tracked in rustMarches and rustJobs,
 * added on enter or attack and removed in CompletedRustJob. Changes are announced through facade
 * notifications rather than return values. RequireBaseInfo must have succeeded before Config,
 * tplId and bossLevel hold server values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
using comm;
using city;
using job;
using march;
using world_boss;

/// <summary>
/// Instance resolves to whatever proxy is registered with the facade under NAME.
/// </summary>
public class WorldBossProxy : Proxy {
    #region property
    public const string NAME = "worldbossproxy";
    /// <summary>
    /// The SOCKET_KEY_* values are compared with SocketData.type in HandleSocketMessage. Only
    /// SOCKET_KEY_STATECHANGE does any work there; the other keys are matched and dropped.
    /// </summary>
    public const string SOCKET_KEY_LOG = "world_boss_socket";
    public const string SOCKET_KEY_FINISHE = "world_boss_finish";
    public const string SOCKET_KEY_STATECHANGE = "world_boss";
    public const string SOCKET_KEY_JOBCOMPLETED = "world_boss_job_completed";
    public const string MARCH_QUEUE = "worldbossmarch";
    /// <summary>
    /// Caps the history list in the live-update branch: once an append pushes the count past this
    /// value, the entry at index 0 is removed.
    /// </summary>
    public const int MAX_HISTORY_NUMS = 50; 
    /// <summary>
    /// Speed-up count reported by the server for the current march. It is taken from the job's
    /// world_boss_job.speed_up_times on a new attack and after each accepted speed-up.
    /// </summary>
    private int haveSpeedUpTimeOnceMarch = 0;

    public bool enableSpeed
    {
        get
        {
            // Compares the count against a fifth of Config.max_speedup_time. For example, if
            // max_speedup_time were 20, the limit is 4, so speed-up stays enabled for counts 0 to
            // 3 and turns off at 4. This needs Config, which only a successful RequireBaseInfo
            // sets.
            return haveSpeedUpTimeOnceMarch < (Config.max_speedup_time / 5);
        }
    }
    public bool bAbleAttack
    {
        get
        {
            // Attacking is blocked while any tracked job is still running. With no jobs, the
            // answer rests on the cooldown alone.
            for (int i = 0; i < rustJobs.Count; i++)
            {
               if (!RustJob.IsComplete(rustJobs[i]))
               {
                   return false;
               }
            }
            // The attack reply sets coolEndTimeStamp to server time plus attack_colddown_time, so
            // a new attack becomes possible only after that moment has passed.
            return worldBossAcitivityVO.coolEndTimeStamp < ApplicationVO.CurrentServerTime;
        }
    }

    private static WorldBossProxy instance;
    /// <summary>
    /// Marches and jobs of the player's own boss attacks, matched by id. They are refilled on
    /// enter, appended on attack and pruned in CompletedRustJob.
    /// </summary>
    public List<march.March> rustMarches = new List<march.March>();
    public List<job.Job> rustJobs = new List<job.Job>();
    
    public static WorldBossProxy Instance
    {
        get
        {
            // Resolved lazily from the facade and cached in the static field. Clear drops the
            // cache so the next access looks it up again.
            if (instance == null)
            {
                instance = ApplicationFacade.Instance.RetrieveProxy(NAME) as WorldBossProxy;
            }
            return instance;
        }
    }

    private WorldBossVO.Config worldBossConfig;

    public WorldBossVO.Config Config
    {
        get
        {
            return this.worldBossConfig;
        }
    }

    /// <summary>
    /// Created once and never reassigned. Every response branch writes into this same object, and
    /// RequireBaseInfo hands it to callbacks by reference, so holders see later updates.
    /// </summary>
    private WorldBossActivityVO worldBossAcitivityVO = new WorldBossActivityVO();

    public WorldBossActivityVO WorldBossActivityVo
    {
        get
        {
            return worldBossAcitivityVO;
        }
    }

	//界面显示等级
	public int DisPlayerLevel
	{
		get
		{
			// Before the config has been fetched, a fixed fallback level is used instead of the
			// server value.
			if (Config == null) {
				return 25;
            }
            // The threshold differs between new and old realms, as decided by
            // ApplicationVO.IsNewServer.
            int level = ApplicationVO.IsNewServer() ? Config.new_realm_display_level : Config.old_realm_display_level;
            return level;
		}
	}

	//允许打开界面等级
	public int EnabledPlayerLevel
	{
        get
        {
            // Same fallback pattern as DisPlayerLevel, with its own default while Config is still
            // null.
            if (Config == null) {
                return 30;
            }
            int level = ApplicationVO.IsNewServer() ? Config.new_realm_enter_level : Config.old_realm_enter_level;
            return level;
		}
	}

	//出征时间
	public int TroopTime
	{
		get
		{
			// Falls back to a fixed value until the config arrives.
			if (Config == null) {
				return 120;
			}
			return Config.attack_time;
		}
	}

    #endregion

    #region proxychild
    public WorldBossProxy() : base(NAME) { }
    public override void OnRegister() { base.OnRegister(); }
    public override void OnRemove() { }
    #endregion

    #region Functions
    /// <summary>
    /// 是否开启世界BOSS活动显示icon
    /// </summary>
    /// <returns></returns>
    public bool HasShowIcon()
    {
        // The checks run in order: activity status, then player level, then end time, and finally
        // the state name.
        if (!this.worldBossAcitivityVO.status)
        {
            return false;
        }

		int level = DisPlayerLevel;
		// The level gate is skipped while Config is null, even though DisPlayerLevel returns a
		// fallback then. Before the config arrives, any player level passes this check.
		if (this.Config != null && level > PlayerProxy.Instance.PlayerVO.level)
        {
            return false;
        }

        if (ApplicationVO.CurrentServerTime > this.worldBossAcitivityVO.endTimeStamp)
        {
            return false;
        }

        string state = this.worldBossAcitivityVO.state;
        // Only these four states show the icon. "over", which is set when the info request fails,
        // and any other value hide it.
        return state == "attack" || state == "prepare" || state == "show" || state == "wait";
    }

    public void RequireBaseInfo(bool showLoadingFlag, Action<WorldBossActivityVO> callback)
    {
        // Copies the server snapshot into the shared VO field by field. status and error_msg are
        // written whatever the outcome.
        DServerConnection.instance.Get<WorldBossInfoResponseVO>("world_bosses/info", (response) =>
        {
            this.worldBossAcitivityVO.status = response.status;
            this.worldBossAcitivityVO.error_msg = response.error_msg;
            if (response.status)
            {
                this.worldBossConfig = response.result.config;
                this.worldBossAcitivityVO.state = response.result.state;
                this.worldBossAcitivityVO.tplId = (int)response.result.tpl_id;
                this.worldBossAcitivityVO.world_boss_realm_id = response.result.world_boss_realm_id;
                this.worldBossAcitivityVO.attackBuff = response.result.attack_buff;
                this.worldBossAcitivityVO.bossDead = response.result.is_dead;
                this.worldBossAcitivityVO.bossLevel = response.result.level;
                this.worldBossAcitivityVO.endTimeStamp = response.result.end_at;
                this.worldBossAcitivityVO.rank_list = response.result.rank_list;
                this.worldBossAcitivityVO.rewards = response.result.rewards;
                this.worldBossAcitivityVO.self_rank_info = response.result.self_rank_info;
                this.worldBossAcitivityVO.self_reward_info = response.result.self_reward_info;
            }
            else
            {
                // A failed info request marks the activity over. This hides the icon and gives
                // HandleSocketMessage a non-empty state to work with.
                this.worldBossAcitivityVO.state = "over";
            }

            // The callback is reached only from the first handler. The second handler ignores its
            // argument, so on that path the caller is never called back.
            if (callback != null)
            {
                callback(this.worldBossAcitivityVO);
            }
        }, (_) => { }, showLoadingFlag);
    }

    private DialogsProxy dialogProxy
    {
        get
        {
            return ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        }
    }

    /// <summary>
    /// Sends sub-code 0, the value HandleWorldBossResponse uses for its EnterWorldBossRes branch.
    /// That branch rebuilds HP, logs, ranks, marches and jobs, then calls sucCallBack with null.
    /// </summary>
    public void RustEnter(SocketRequestVO.OnSucCallBack sucCallBack, SocketRequestVO.OnFailCallBack failCallBack)
    {
        MainContainer.Instance.socket.SendProtobufNotCommonRequest(14,
            0,
            sucCallBack,
            failCallBack,
            true, 
            true
        );
    }

    public void BuyAttackBuff(Action<WorldBossVO.AttackBuff> callback)
    {
        // Posts with no body; the reply carries the resulting buff and the new ruby balance.
        DServerConnection.instance.Post<WorldBossVO.BuyBuffResponse>("world_bosses/buy_attack_buff", null, (response) =>
        {
            if(response.status){
                // Copies the outer status into the result so the callback can read it from that
                // one object.
                response.result.status = response.status;
                this.worldBossAcitivityVO.attackBuff = response.result.final_buff;
                // The new ruby balance is taken from the reply, and updateRuby tells the UI to
                // refresh it.
                PlayerProxy.Instance.PlayerVO.rubies = response.result.rubies;
                ApplicationFacade.Instance.SendNotification("updateRuby");
                if (callback != null)
                {
                    callback(response.result);
                }
            }else{
                // On failure only the error dialog appears; callback is not invoked.
                ConfirmationVO fatalErrorVo = new ConfirmationVO(response.error_msg, string.Empty, false, ConfirmationVO.CONFIRM_BIT, string.Empty, null, null, false, false, string.Empty, null, string.Empty);
                ApplicationFacade.Instance.PopupConfirmDialog(fatalErrorVo);            
            }
        });
    }

    public void RustAttack(Dictionary<string, int> units, int generalId, int dragonId)
    {
        world_boss.AttackWorldBossReq req = new AttackWorldBossReq();
        req.general_id = generalId;
        // Zero is treated as no dragon, so dragon_id is left unset in the request rather than sent
        // as 0.
        if (dragonId != 0)
        {
            req.dragon_id = (uint)dragonId;
        }

        // Each entry of units becomes one TroopQty holding the troop name and its count.
        foreach (var pair in units)
        {
            comm.TroopQty qty = new comm.TroopQty();
            qty.troop = pair.Key;
            qty.qty = pair.Value;
            req.troops.Add(qty);
        }
        // No callbacks are passed. The outcome arrives in branch 2 of HandleWorldBossResponse,
        // which updates troops, the dragon, the general and the job lists, or shows an error
        // dialog.
        MainContainer.Instance.socket.SendProtobufRequest<AttackWorldBossReq>((int)fc.WORLD_BOSS,
            2, req, null, null, true, true);
    }

    /// <summary>
    /// Merges dst into src by dragon type after CityProxy.FilterDragons has run on dst. A dragon
    /// whose type is already in src replaces that entry in place. A new type is appended and gets a
    /// DragonMediator registered under its type if none exists. src is modified and returned.
    /// </summary>
    List<GreatDragon> MergeDragons(List<GreatDragon> src, List<GreatDragon> dst){
        
        CityProxy.FilterDragons(dst);

        for (int i = 0; i < dst.Count; i++){
            bool IsNewDragon = false;
            for (int j = 0; j < src.Count; j++){
                if (src[j].type == dst[i].type){
                    src[j] = dst[i];
                    IsNewDragon = true;
                    break;
                }
            }

            if(!IsNewDragon){    
                src.Add(dst[i]);
                // add mediator
                var mediator = Facade.RetrieveMediator(dst[i].type) as DragonMediator;
                if (mediator == null){
                    Facade.RegisterMediator(DragonMediator.CreateInstance(dst[i].type, null, "city", 1));
                }
            }
        }
        return src;
    }

    /// <summary>
    /// Sub-code 4 matches the SpeedUpAttackJobRes branch. That branch updates the job's run_at and
    /// the speed-up count before calling sucCallBack, or calls failCallBack on a non-zero result
    /// code.
    /// </summary>
    public void RustSpeedUp(SocketRequestVO.OnSucCallBack sucCallBack, SocketRequestVO.OnFailCallBack failCallBack)
    {
        MainContainer.Instance.socket.SendProtobufNotCommonRequest(
            14,
            4,
            sucCallBack,
            failCallBack
        );
    }

    /// <summary>
    /// Sub-code 6 matches the instant-finish branch, which updates the ruby balance and the job's
    /// run_at; no callbacks are passed.
    /// </summary>
    public void RustInstantFinish()
    {
        MainContainer.Instance.socket.SendProtobufNotCommonRequest(
            14,
            6);
    }

    /// <summary>
    /// Adds an unknown march, or, for a known id, copies only its march_status.
    /// </summary>
    private void UpdateRustMarch(march.March rustMarch)
    {
        var march = rustMarches.Find((m) => m.id == rustMarch.id);
        if (march == null)
        {
            rustMarches.Add(rustMarch);
        }
        else
        {
            march.march_status = rustMarch.march_status;
        }
    }

    /// <summary>
    /// Copies only run_at, and only onto a job already tracked; a job id not in rustJobs is
    /// ignored.
    /// </summary>
    private void UpdateRustJob(job.Job rustJob)
    {
        var job = rustJobs.Find((j) => j.id == rustJob.id);
        if (job == null)
        {
            return;
        }

        job.run_at = rustJob.run_at;
    }

    /// <summary>
    /// Called with a time value. Sends JOB_RUST_UPDATED on every call while at least one job is not
    /// complete at that time, and nothing once all are done or the list is empty.
    /// </summary>
    public void Update(int time)
    {
        if (this.worldBossAcitivityVO == null)
        {
            return;
        }

        if (this.rustJobs.Count == 0)
        {
            return;
        }

        bool isEndRustJob = false;
        for (var i = this.rustJobs.Count - 1; i >= 0; i--)
        {
            var job = this.rustJobs[i];
            if (!RustJob.IsComplete(job, time))
            {
                isEndRustJob = true;
            }
        }

        if (isEndRustJob)
        {
            this.SendNotification("JOB_RUST_UPDATED");
        }
    }

    /// <summary>
    /// Returns true only when the job was actually added. A null job or an id already present
    /// leaves the list unchanged.
    /// </summary>
    private bool AddRustJob(job.Job rustJob)
    {
        if (rustJob == null || this.rustJobs == null)
        {
            return false;
        }

		for (int i = 0; i < this.rustJobs.Count; i++)
		{
			if (this.rustJobs[i].id == rustJob.id)
			{
				return false;
			}
		}

        this.rustJobs.Add(rustJob);
		return true;
    }

    #endregion
    #region Responses
    /// <summary>
    /// Dispatches socket replies on featureFunCode. Each branch reads its own protobuf message from
    /// stream, so the code must match the message type that was written.
    /// </summary>
    public void HandleWorldBossResponse(NetMessage message, SocketRequestVO requestVO, MemoryStream stream)
    {
        int featureFunCode = message.featureFunCode;
        switch (featureFunCode)
        {
            case 0:
                {
                    EnterWorldBossRes res = ProtoBuf.Serializer.Deserialize<EnterWorldBossRes>(stream);
                    // The enter reply replaces the whole view: HP, history and leaderboard are
                    // rebuilt rather than merged.
                    this.worldBossAcitivityVO.bossCurrentHp = res.cur_world_boss_life;
                    this.worldBossAcitivityVO.bossTotalHp = res.max_world_boss_life;
                    this.worldBossAcitivityVO.history = new List<WorldBossVO.History>();
                    if (res.attack_logs != null)
                    {
                        for (var i = 0; i < res.attack_logs.Count; i++)
                        {
							AttackLog attlLog = res.attack_logs [i];
							WorldBossVO.History history = new WorldBossVO.History();
							history.damage = attlLog.damage;
							history.player_name = attlLog.player_name;
							history.timestamp = (int)attlLog.created_at;
                            // Inserting at i appends, keeping the order the server sent. The
                            // live-update branch treats the last entry's timestamp as the newest.
                            this.worldBossAcitivityVO.history.Insert(i, history);
                        }
                    }

                    if (res.my_rank != null)
                    {
                        string name = PlayerProxy.Instance.PlayerVO.name;
                        // my_rank carries no name, so the local player's name is filled in.
                        this.worldBossAcitivityVO.self_rank_info = new WorldBossVO.RankInfo(res.my_rank.rank, name, res.my_rank.damage);
                    }
                    this.worldBossAcitivityVO.rank_list = new List<WorldBossVO.RankInfo>();
                    if (res.leaderboard != null)
                    {
                        for (int i = 0; i < res.leaderboard.Count; i++)
                        {
						    WorldBossVO.RankInfo history = new WorldBossVO.RankInfo(res.leaderboard[i].rank, res.leaderboard[i].player_name, res.leaderboard[i].damage);
                            this.worldBossAcitivityVO.rank_list.Add(history);
                        }
                    }

                    #region march
                    // Tracked marches and jobs are reset to what this reply reports, so entries
                    // from an earlier enter do not survive.
                    this.rustMarches.Clear();
                    this.rustJobs.Clear();
                    // Exactly one of JOB_RUST_ADDED or JOB_RUST_INIT is sent, so listeners can set
                    // up their job view either way.
                    bool hasNotNotice = true;
                    if(res.march != null)
                    {
                        this.rustMarches.Add(res.march);
                        if(res.march.job != null)
                        {
                            this.rustJobs.Add(res.march.job);
                            this.SendNotification("JOB_RUST_ADDED", res.march.job);
                            hasNotNotice = false;
                        }
                    }
                    if(hasNotNotice)
                    {
                        this.SendNotification("JOB_RUST_INIT");
                    }
                    #endregion

                    // A successful enter marks the activity active, whatever the previous status
                    // was.
                    this.worldBossAcitivityVO.status = true;
                    if(requestVO != null && requestVO.onSucCallBack != null)
                    {
                        requestVO.onSucCallBack(null);
                    }
                }
                break;
            case 2:
                {
                    AttackWorldBossRes res = ProtoBuf.Serializer.Deserialize<AttackWorldBossRes>(stream);
                    Debuger.LogWarning("world boss attack code : " + res.res_code);
                    string errorTip = string.Empty;
                    // Code 0 is success. The cooldown starts from ApplicationVO's server time when
                    // the reply arrives, and city troop counts are then overwritten from the
                    // reply.
                    if (res.res_code == 0)
                    {
                        // 攻击成功
                        this.worldBossAcitivityVO.coolEndTimeStamp = ApplicationVO.CurrentServerTime + Config.attack_colddown_time;
                        for (int i = 0; i < res.city_troops.Count; i++)
                        {
                            TroopQty qty = res.city_troops[i];
                            CityProxy.instance.City.UpdateTroopNum(qty);
                        }
                        if (res.march != null)
                        {
                           // dragon_type is an index into DragonConstants.RustDRAGON; the matching
                           // city dragon is marked as away.
                           if(res.march.dragon_typeSpecified)
                           {
                               GreatDragon dragon = CityProxy.instance.City.GetDragonByType(DragonConstants.RustDRAGON[res.march.dragon_type]);
                               if(dragon != null)
                               {
                                   dragon.is_in_city = false;
                               }
                           }

                           if(res.march.general_idSpecified)
                           {
                               GeneralProxy.Instance.UpdateGeneralByRustMarch(res.march);
                           }
                           // These side effects run only for a job not yet tracked, so a repeated
                           // reply does not add the march twice or replay the sounds. A null job
                           // also returns false here.
                           if(this.AddRustJob(res.march.job))
                           {   
							   haveSpeedUpTimeOnceMarch = (int)res.march.job.world_boss_job.speed_up_times;
							   Debuger.LogWarning("haveSpeedUpTimeOnceMarch : " + haveSpeedUpTimeOnceMarch);

                               this.SendNotification("JOB_RUST_ADDED", res.march.job);
                               this.rustMarches.Add(res.march);
                               // The sound proxy is fetched directly from the facade here, not
                               // through the cached soundProxy property.
                               SoundProxy soundProxy = Facade.RetrieveProxy("sound") as SoundProxy;
                               soundProxy.PlayMainBGM("battle_track");
                               soundProxy.PlaySound("SFX/start_march", SoundChannel.SFX, 0);
                           }
                        }  
                    }
                    else if (res.res_code == world_boss.AttackWorldBossResCode.ATTACK_COLD_DOWN)
                    {
                        errorTip = "code : attack cold down";
                    }
                    else if (res.res_code == world_boss.AttackWorldBossResCode.ATTACK_DRAGON_IS_BUSY)
                    {
                        errorTip = PrivetorUtilities.DI18n.T("activerecord.errors.models.attack-march.attributes.great-dragon.cannot-march-yet");
                    }
                    else if (res.res_code == world_boss.AttackWorldBossResCode.ATTACK_GENERAL_IS_BUSY)
                    {
                        errorTip = "general has been occupied";
                    }
                    else if (res.res_code == world_boss.AttackWorldBossResCode.ATTACK_TOO_MANY_MARCH)
                    {
                        errorTip = DI18n.T("wordlboss.error_march_limit");
                    }
                    else if (res.res_code == world_boss.AttackWorldBossResCode.ATTACK_TOO_MANY_TROOP)
                    {
                        errorTip = DI18n.T("confirm.attack-cannot-exceed-maximum.description");
                    }
                    else if (res.res_code == world_boss.AttackWorldBossResCode.ATTACK_BOSS_DIED)
                    {
                        errorTip = "code : ATTACK_BOSS_DIED";
                    }
                    else if (res.res_code == world_boss.AttackWorldBossResCode.ATTACK_BOSS_END)
                    {
                        errorTip = "code : ATTACK_BOSS_END";
                    }

                    // Each listed failure code maps to a message. A non-zero code not listed
                    // leaves errorTip empty, and no dialog is shown.
                    if(!string.IsNullOrEmpty(errorTip))
                    {
                        ConfirmationVO confirmVO = new ConfirmationVO(errorTip, string.Empty, true, 2);
                        SendNotification("showConfirmation", confirmVO);
                    }
                }
                break;

            case 4:
                SpeedUpAttackJobRes speedRes = ProtoBuf.Serializer.Deserialize<SpeedUpAttackJobRes>(stream);
                // Zero means accepted. Only then are run_at and the speed-up count refreshed and
                // sucCallBack called with null.
                if (speedRes.res_code == 0)
                {
                    if (speedRes.job != null)
                    {
						UpdateRustJob(speedRes.job);
						haveSpeedUpTimeOnceMarch = (int)speedRes.job.world_boss_job.speed_up_times;
						Debuger.LogWarning("haveSpeedUpTimeOnceMarch : " + haveSpeedUpTimeOnceMarch);
                    }
                    if (requestVO != null && requestVO.onSucCallBack != null)
                    {
                        requestVO.onSucCallBack(null);
                    }
                }
                else
                {
                    if (requestVO != null && requestVO.onFailCallBack != null)
                    {
                        requestVO.onFailCallBack();
                    }
                    break;
                }
                break;

            case 6:
                {
                    InstantFinishAttackJobRes finishRes = ProtoBuf.Serializer.Deserialize<InstantFinishAttackJobRes>(stream);
                    if (finishRes.res_code == 0)
                    {
                        PlayerProxy.Instance.PlayerVO.rubies = (int)finishRes.ruby;
                        this.SendNotification("updateRuby");
                        if (finishRes.job != null)
                        {
                            UpdateRustJob(finishRes.job);
                        }
                    }
                }
                break;

            case 14:
                {
                    // Pushed updates are dropped outside the world boss scene, without reading the
                    // stream.
                    if(!SceneSwitch.IsInWorldBoss())
                    {
                        break;
                    }
                   
                    WorldBossUpdatedRes res = ProtoBuf.Serializer.Deserialize<WorldBossUpdatedRes>(stream);
                    // The live update replaces HP and the leaderboard but merges attack logs into
                    // the existing history.
                    this.worldBossAcitivityVO.bossCurrentHp = res.world_boss_life;

                    this.worldBossAcitivityVO.rank_list = new List<WorldBossVO.RankInfo>();
                    if(res.leaderboard != null)
                    {
                        for (int i = 0; i < res.leaderboard.Count; i++)
                        {
                            WorldBossVO.RankInfo rank = new WorldBossVO.RankInfo(res.leaderboard[i].rank, res.leaderboard[i].player_name, res.leaderboard[i].damage);
                            this.worldBossAcitivityVO.rank_list.Add(rank);
                        }
                    }
					// lastTime is the newest stored timestamp, or 0 with no history, so on the
					// first update every log with a positive time is taken.
					long lastTime = 0;
					if(worldBossAcitivityVO.history == null){
						worldBossAcitivityVO.history = new List<WorldBossVO.History>(); 
					}
					int historyCount = worldBossAcitivityVO.history.Count;
					if(historyCount > 0){
						lastTime = worldBossAcitivityVO.history[historyCount - 1].timestamp; 
					}
					for (int i = 0; i < res.attack_logs.Count; i++)
                    {
						world_boss.AttackLog attLog = res.attack_logs[i];
						// Only logs strictly newer than lastTime are appended. For example, with
						// the last stored entry at 1000, logs at 990, 1000 and 1010 add only the
						// one at 1010.
						if(attLog.created_at > lastTime)
                        {
                            WorldBossVO.History history = new WorldBossVO.History();
                            history.damage = attLog.damage;
                            history.player_name = attLog.player_name;
                            history.timestamp = (int)attLog.created_at;
                            worldBossAcitivityVO.history.Insert(worldBossAcitivityVO.history.Count, history);
                            // Trims from the front to keep at most MAX_HISTORY_NUMS entries: with
                            // 50 stored, appending a 51st removes entry 0, leaving 50.
                            if (worldBossAcitivityVO.history.Count > MAX_HISTORY_NUMS)
                            {
                                worldBossAcitivityVO.history.RemoveAt(0);
                            }
                        }
                    }
                    // Sent whenever the server included logs, even if all of them were already
                    // stored.
                    if (res.attack_logs.Count > 0)
                    {
                        ApplicationFacade.Instance.SendNotification("woldboss_add_history");
                    }
                    ApplicationFacade.Instance.SendNotification("world_boss_battlelog_updated");
                }
                break;
            case 12:
                {
                    Debuger.LogWarning("worldboss finish");
                    WorldBossFinishedRes res = ProtoBuf.Serializer.Deserialize<WorldBossFinishedRes>(stream);
                    // The result is built only when the player can see the boss, either in its
                    // scene or with the info dialog open.
                    if (SceneSwitch.IsInWorldBoss() || dialogProxy.IsDialogOpened("WorldBossInfoDialog"))
                    {   
                        dialogProxy.CloseDialogByID("worldbossMarchDialog");
                        WorldBossResultVO resultVO = new WorldBossResultVO();
                        resultVO.defeat = res.is_died;
                        resultVO.defeat_player = res.last_hit_player;
                        resultVO.boss_cur_level = res.cur_lv;
                        resultVO.boss_next_level = res.next_lv;
                        
                        dialogProxy.CloseDialogByID("worldbossMarchDialog");
                        // The result dialog opens after GetMyReward comes back through branch 8
                        // with a MyRewardRes. The fail callback is empty, so no dialog appears if
                        // that request fails.
                        GetMyReward((obj) => {
                            MyRewardRes rewardRes = obj as MyRewardRes;
                            if (rewardRes.my_rank != null)
                            {
                                resultVO.rank = (int)rewardRes.my_rank.rank;
                                resultVO.damage = rewardRes.my_rank.damage;
                            }
                            resultVO.rewards = new WorldBossVO.ResultReward();
                            // Each reward list becomes an item-to-quantity map; a missing list
                            // stays null.
                            resultVO.rewards.last_hit = ParseItemListToDicionary(rewardRes.last_hit_reward);
                            resultVO.rewards.participate = ParseItemListToDicionary(rewardRes.participate_reward);
                            resultVO.rewards.rank = ParseItemListToDicionary(rewardRes.rank_reward);
                            resultVO.rewards.damage = ParseItemListToDicionary(rewardRes.damage_reward);
                            this.dialogProxy.OpenDialog("WordBossResultDialog", resultVO);
                        }, () => {
                        });
                    }
                }
                break;
            case 8:
                // Branches 8 and 10 only parse the message and hand it to the requester's success
                // callback.
                MyRewardRes myRewardRes = ProtoBuf.Serializer.Deserialize<MyRewardRes>(stream);
                if (requestVO != null && requestVO.onSucCallBack != null)
                {
                    requestVO.onSucCallBack(myRewardRes);
                }
                break;
            case 10:
                {
                    SyncRewardRes syncres = ProtoBuf.Serializer.Deserialize<SyncRewardRes>(stream);
                    if (requestVO != null && requestVO.onSucCallBack != null)
                    {
                        requestVO.onSucCallBack(syncres);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Sums quantities per item. For example, [("gem",2),("gem",3),("food",1)] gives gem=5 and
    /// food=1. A null list returns null; an empty one returns an empty map.
    /// </summary>
    private Dictionary<string, int> ParseItemListToDicionary(List<comm.ItemQty> items)
    {
        if(items == null)
        {
            return null;
        }

        Dictionary<string, int> reward = new Dictionary<string, int>();
        for (int i = 0; i < items.Count; i++)
        {       
            if (reward.ContainsKey(items[i].item))
            {
                reward[items[i].item] += (int)items[i].qty;
            }
            else
            {
                reward.Add(items[i].item, (int)items[i].qty);
            }
        }
        return reward;
    }
    /// <summary>
    /// Identifies the boss run by tplId, bossLevel and realm id as stored by RequireBaseInfo. The
    /// reply comes back through branch 8.
    /// </summary>
    private void GetMyReward(SocketRequestVO.OnSucCallBack sucCallBack, SocketRequestVO.OnFailCallBack failCallBack)
    {
        MyRewardReq req = new MyRewardReq();
        req.tpl_id = this.worldBossAcitivityVO.tplId;
        req.world_boss_lv = this.worldBossAcitivityVO.bossLevel;
        req.world_boss_realm_id = this.worldBossAcitivityVO.world_boss_realm_id;
        MainContainer.Instance.socket.SendProtobufRequest<MyRewardReq>((int)fc.WORLD_BOSS,
            8, req, sucCallBack, failCallBack);
    }

    /// <summary>
    /// Reads self_rank_info, so it must be set beforehand; CompletedRustJob fills it before
    /// calling. The reply comes back through branch 10.
    /// </summary>
    private void SyncReward(SocketRequestVO.OnSucCallBack sucCallBack, SocketRequestVO.OnFailCallBack failCallBack)
    {
        SyncRewardReq req = new SyncRewardReq();
        req.tpl_id = this.worldBossAcitivityVO.tplId;
        req.world_boss_lv = this.worldBossAcitivityVO.bossLevel;
        req.my_rank = new job.WorldBossMyRank();
        req.my_rank.rank = this.worldBossAcitivityVO.self_rank_info.rank;
        req.my_rank.damage = this.worldBossAcitivityVO.self_rank_info.damage;
        MainContainer.Instance.socket.SendProtobufRequest((int)fc.WORLD_BOSS,
            10, req, sucCallBack, failCallBack, false, false);
    }
    #endregion
    #region HandleSocketMessage
    /// <summary>
    /// Pushes are ignored until a state is known. RequireBaseInfo sets the state, writing "over"
    /// when the request fails.
    /// </summary>
    public void HandleSocketMessage(SocketData data)
    {
        if (string.IsNullOrEmpty(this.worldBossAcitivityVO.state)){
            return;
        }

        string type = data.type;
        Debuger.Log("WorldBossProxy : " + type);
        switch (type)
        {
            case SOCKET_KEY_LOG:
                break;
            case SOCKET_KEY_FINISHE:
                break;
            case SOCKET_KEY_STATECHANGE:
                {
                    string state = data.data["state"] as string;
                    int endTime = 0;
                    // end_at is optional; when it is absent, the end time is parsed from "0".
                    string endTimeStr = "0"; 
                    if(data.data.ContainsKey("end_at"))
                    {
                        endTimeStr = data.data["end_at"].ToString();
                    }
                    endTime = int.Parse(endTimeStr);

					Debuger.LogWarning("world boss state is " + state);

                    // A move to prepare refetches the full activity and config and notifies only
                    // after that reply. Other states are applied directly from the push.
                    if (state == "prepare" || this.worldBossAcitivityVO == null)
                    {
                        // 重新加载界面
                        this.RequireBaseInfo(false, (response) =>
                        {
                            ApplicationFacade.Instance.SendNotification("world_boss_statechanged", state);
                            ApplicationFacade.Instance.SendNotification("world_boss_state_notify", state);
                        });
                    }
                    else
                    {
                        if (this.worldBossAcitivityVO != null)
                        {
                            this.worldBossAcitivityVO.endTimeStamp = endTime;
                            this.worldBossAcitivityVO.state = state;
                            // Every state except "over" counts as active.
                            this.worldBossAcitivityVO.status = state != "over";
                            ApplicationFacade.Instance.SendNotification("world_boss_state_notify", state);
                            ApplicationFacade.Instance.SendNotification("world_boss_statechanged", state);
                        }
                    }
                }
                break;
            case SOCKET_KEY_JOBCOMPLETED:
				break;
        }
    }
    #endregion
    
    /// <summary>
    /// Linear search by id; returns null when the march is not tracked.
    /// </summary>
    public march.March GetRustMarch(long marchId)
    {
        return this.rustMarches.Find((m) => m.id == marchId);
    }

    /// <summary>
    /// Handles completion of one tracked job. It refreshes the player's rank, troops and dragon,
    /// drops the job and its march, then asks the server for reward eligibility. A null completeRes
    /// or an unknown jobId changes nothing.
    /// </summary>
    public void CompletedRustJob(long jobId, JobCompleteRes completeRes)
    {
        if (completeRes == null)
        {
            return;
        }

        for(var i = this.rustJobs.Count - 1; i >= 0; i--)
        {
            if (this.rustJobs[i].id == jobId)
            {   
                // The march to drop is identified by the completion payload, not looked up from
                // the job.
                long marchId = completeRes.world_boss_job_complete.march_id;
                if (this.worldBossAcitivityVO.self_rank_info == null)
                {
                    // A placeholder rank entry is created first, so damage and rank can be written
                    // and SyncReward has values to send.
                    this.worldBossAcitivityVO.self_rank_info = new WorldBossVO.RankInfo(0, PlayerProxy.Instance.PlayerVO.name, 0);
                }
                this.worldBossAcitivityVO.self_rank_info.damage = completeRes.world_boss_job_complete.my_rank.damage;
                this.worldBossAcitivityVO.self_rank_info.rank = completeRes.world_boss_job_complete.my_rank.rank;
                for (int j = 0; j < completeRes.world_boss_job_complete.city_troop.Count; j++)
                {
                    TroopQty qty = completeRes.world_boss_job_complete.city_troop[j];
                    CityProxy.instance.City.UpdateTroopNum(qty);
                }

                if (completeRes.world_boss_job_complete.dragon_typeSpecified)
                {
                    GreatDragon dragon = CityProxy.instance.City.GetDragonByType(DragonConstants.RustDRAGON[completeRes.world_boss_job_complete.dragon_type]);
                    if (dragon != null)
                    {
                        // The dragon is marked as back in the city, mirroring the attack branch
                        // that marked it away.
                        dragon.is_in_city = true;
                    }
                }

                // The job is kept so it can be passed with JOB_RUST_COMPLETED after it leaves the
                // list.
                Job job = rustJobs[i];       
                this.rustJobs.RemoveAt(i);
                for (var j = 0; j < this.rustMarches.Count; j++)
				{
					if(this.rustMarches[j] != null && this.rustMarches[j].id == marchId)
					{
						// The march's general is released before the march is removed; only the
						// first matching march is dropped.
						GeneralProxy.Instance.ResetGeneralMarchState((int)this.rustMarches[j].general_id);
						this.rustMarches.RemoveAt(j);
						break;
					}
                }

                this.SendNotification("JOB_RUST_COMPLETED", job);
                // Reward names are rebuilt in the order rank, damage, participate, and
                // receive_rewards is reset to false after each completion.
                SyncReward((obj) => {
                    SyncRewardRes rewardRes = obj as SyncRewardRes;
                    if(this.worldBossAcitivityVO.self_reward_info == null)
                    {
                        this.worldBossAcitivityVO.self_reward_info = new WorldBossVO.RewardOfSelf();
                    }
                    this.worldBossAcitivityVO.self_reward_info.receive_rewards = false;
                    this.worldBossAcitivityVO.self_reward_info.reward_names = new List<string>();
                    if (rewardRes.rank_reward)
                    {
                        this.worldBossAcitivityVO.self_reward_info.reward_names.Add("rank");
                    }
                    if (rewardRes.damage_reward)
                    {
                        this.worldBossAcitivityVO.self_reward_info.reward_names.Add("damage");
                    }
                    if (rewardRes.participate_reward)
                    {
                        this.worldBossAcitivityVO.self_reward_info.reward_names.Add("participate");
                    }
                    ApplicationFacade.Instance.SendNotification("world_boss_battlelog_updated");
                }, () => 
                {
                });
                // Stops after the first job with this id.
                break;
            }
        }
    }

    /// <summary>
    /// Sound proxy cached on first use.
    /// </summary>
    private SoundProxy _soundProxy;
    private SoundProxy soundProxy
    {
        get
        {
            if (_soundProxy == null)
            {
                _soundProxy = Facade.RetrieveProxy("sound") as SoundProxy;
            }
            return _soundProxy;
        }
    }

    /// <summary>
    /// Drops the cached static so that Instance looks the proxy up from the facade again.
    /// </summary>
    public static void Clear()
    {
        instance = null;
    }
}
