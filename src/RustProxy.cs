/*
 * Keeps the client's copy of server-side "rust" jobs (troop revives, dragon healing, world boss)
 * and turns server replies into local state changes and notifications. Seed rebuilds the store
 * from the login reply. Dragon-heal jobs go into the city's job list, and every other job goes
 * into rustCapital. The cancel, speedup and buy-and-speedup methods send protobuf requests under
 * fc.RUST. HandleSocketRespone then decodes the matching reply types by featureFunCode and updates
 * rustCapital, the city, the dragons, the player's items and rubies, or SanctuaryProxy.
 */
using UnityEngine;
using System.Collections;

using PureMVC.Interfaces;
using PureMVC.Patterns;

using ProtoBuf;
using System.IO;
using System.Collections.Generic;

public class RustProxy : Proxy
{
	public new const string NAME = "rustproxy";
	/// <summary>
	/// Local store for every rust job that is not a dragon-heal job; the lookups, updates and
	/// removals below all go through it.
	/// </summary>
	public RustCityDetails rustCapital = new RustCityDetails();

	private static RustProxy _instance;

	public RustProxy() : base(NAME)
	{
		
	}

	/// <summary>
	/// Looks the proxy up in the facade once and caches it; Clear drops the cache, so the next
	/// access looks it up again.
	/// </summary>
	public static RustProxy Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = ApplicationFacade.Instance.RetrieveProxy(NAME) as RustProxy;
			}
			return _instance;
		}
	}

	/// <summary>
	/// A null reply leaves existing state untouched; otherwise rustCapital is emptied first, so
	/// jobs from an earlier session cannot survive a fresh login.
	/// </summary>
	public void Seed(login.Login2Res res)
	{
		if(res == null) return;
		rustCapital.Clear();
		
		for(int i=0;i<res.jobs.Count;i++)
		{
			job.Job j = res.jobs[i];
			//---seed相当于玩家登陆，此时不显示任何飘窜，如果Rust中有龙的job，说明上次这个job未完成，直接将job转换成JobVO放到city.job中即可
            if (j.job_queue == job.JobQueue.JOB_QUEUE_DRAGON)
            {
                // When the city has no "dragon" job list (null), the unfinished dragon job from
                // the login reply is not stored anywhere.
                IList<JobVO> dragonJobList = CityProxy.GetJobs("dragon");
                if (dragonJobList != null)
                {
                    // Maps the server's dragon_type value to the string type that the city's JobVO
                    // entries carry, so the two can be compared.
                    string dragonType = DragonConstants.RustDRAGON[j.heal_dragon_job.dragon_type];

                    //----判断当前龙的血瓶是否存在队列中
                    bool isDragonExist = false;
                    for (int dl = 0; dl < dragonJobList.Count; dl++)
                    {
                        if (dragonJobList[dl].dragon_type == dragonType)
                        {
                            isDragonExist = true;
                            break;
                        }
                    }
                    // Adds the job only if the city has no dragon job of the same type, so a
                    // second login does not queue a duplicate heal.
                    if (!isDragonExist)
                    {
                        CityProxy.instance.City.AddJob(RustJob.ToJobVO(j));
                    }
                }
            }
			else
			{
				rustCapital.AddJob(j);
			}			
		}

		// Listeners are told to initialise only when the login reply carried at least one job.
		if(res.jobs!=null && res.jobs.Count>0)
		{
			SendNotification("JOB_RUST_INIT");
		}
	}

	public void AddJob(job.Job job)
	{
		rustCapital.AddJob(job);
	}

	public void SeedJobs(List<job.Job> jobs)
	{
		rustCapital.SeedJobs(jobs);
	}

	public List<job.Job> GetRunningJobByType(job.JobType type)
	{
		return rustCapital.GetRunningJobByType(type);
	}

	public job.Job GetJobById(long id)
	{
		return rustCapital.GetJob(id);
	}

	#region Protly Code
	/// <summary>
	/// The reply is a CancelJobRes and is handled in the featureFunCode 2 branch of
	/// HandleSocketRespone.
	/// </summary>
	public void CancelJob(long id,SocketRequestVO.OnSucCallBack callBack)
	{
		job.CancelJobReq req = new job.CancelJobReq();
		req.id = id;
		MainContainer.Instance.socket.SendProtobufRequest<job.CancelJobReq>((int)fc.RUST, 2, req, callBack, null);
	}

	public void SpeedupJob(long id,string item,SocketRequestVO.OnSucCallBack callBack)
	{
		job.SpeedupJobReq req = new job.SpeedupJobReq();
		req.id = id;
		req.item_name = item;
		MainContainer.Instance.socket.SendProtobufRequest<job.SpeedupJobReq>((int)fc.RUST, 4, req, callBack, null);
	}
	
	/// <summary>
	/// Besides the item name, sends the ruby amount the client expects to pay; the reply sets the
	/// player's ruby total outright.
	/// </summary>
	public void BuyAndSpeedupJob(long id,string item,long ruby,SocketRequestVO.OnSucCallBack callBack)
	{
		job.BuyAndSpeedupJobReq req = new job.BuyAndSpeedupJobReq();
		req.id = id;
		req.item_name = item;
		req.ruby = ruby;
		MainContainer.Instance.socket.SendProtobufRequest<job.BuyAndSpeedupJobReq>((int)fc.RUST, 6, req, callBack, null);
	}

    public void HandleSocketRespone(NetMessage message, SocketRequestVO requestVO, MemoryStream stream)
    {
        switch (message.featureFunCode)
        {
            case 0:
                // Completion reply: what happens depends on the job type, and types not listed are
                // ignored.
                job.JobCompleteRes res = Serializer.Deserialize<job.JobCompleteRes>(stream);
                long jobId = res.id;
                job.JobType type = res.job_type;
                Debuger.LogWarning("job completed type : " + type);
                switch (type)
                {
                    case job.JobType.JOB_TYPE_REVIVE:
                        // Revive jobs live in rustCapital, so completion is resolved there along
                        // with the reply data.
                        rustCapital.CompletedJob(jobId, res);
                        break;
                    case job.JobType.JOB_TYPE_HEAL_DRAGON:
                        {
                            //-----这个完成了才回血
                            GreatDragon dragon = CityProxy.instance.City.GetDragonByType(DragonConstants.RustDRAGON[res.heal_dragon_job_complete.dragon_type]);
                            // The dragon was set to zero life when the heal job was created and
                            // gets its full maximum_life back only now, when the job completes.
                            dragon.is_in_city = true;
                            dragon.life = dragon.maximum_life;

                            JobVO jobVO = CityProxy.instance.City.GetJob(jobId);

                            if (jobVO != null)
                            {
                                // The city job is completed only if it is still present, which
                                // avoids acting on a job the city has already dropped.
                                CityProxy.instance.CompleteJob(jobVO, null);
                            }
                        }
                        break;
                    case job.JobType.JOB_TYPE_WORLD_BOSS:
                        WorldBossProxy.Instance.CompletedRustJob(jobId, res);
                        break;
                    default:
                        break;
                }
                break;
            //---取消Job
            case 2:
                job.CancelJobRes cancelRes = Serializer.Deserialize<job.CancelJobRes>(stream);
                // The job is fetched before RemoveJob so the cancel notification can still carry
                // it afterwards.
                job.Job j = null;
                if (cancelRes.mini_job != null)
                {
                    long id = cancelRes.mini_job.id;
                    j = rustCapital.GetJob(id);
                    rustCapital.RemoveJob(id);
                }

                // Cancelling a revive returns troops, and possibly stones, to the altar, so
                // SanctuaryProxy is brought in line with the server's remaining amounts.
                if (cancelRes.revive_job_cancel != null) {
                    SanctuaryProxy.Instance.UpdateTroop(cancelRes.revive_job_cancel.altar_remain_troop);
                    if(cancelRes.revive_job_cancel.remain_stones != null)
                    {
                        SanctuaryProxy.Instance.UpdateStones(cancelRes.revive_job_cancel.remain_stones);
                    }
                }
                // No notification is sent if the cancelled job was unknown locally or the reply
                // had no mini_job.
                if (j!=null)
                {
                    SendNotification("JOB_RUST_CANCELED", j);
                }
                break;
            //---加速Job
            case 4:
                job.SpeedupJobRes speedupRes = Serializer.Deserialize<job.SpeedupJobRes>(stream);
                if (speedupRes.mini_job != null)
                {
                    long id = speedupRes.mini_job.id;
                    long runTime = speedupRes.mini_job.run_at;
                    // Only the job's new run_at time is applied; the job keeps its place in
                    // rustCapital.
                    rustCapital.UpdateJob(id, runTime);
                }
                PlayerProxy.Instance.PlayerVO.UpdateItem(speedupRes.remain_item.item, (int)speedupRes.remain_item.qty);
                if (requestVO != null && requestVO.onSucCallBack != null)
                {
                    // The caller's callback receives the remaining item entry, so the UI can show
                    // the new count.
                    requestVO.onSucCallBack(speedupRes.remain_item);
                }
                break;
            //---购买并立即加速Job
            case 6:
                job.BuyAndSpeedupJobRes buyAndspeedRes = Serializer.Deserialize<job.BuyAndSpeedupJobRes>(stream);
                if (buyAndspeedRes.mini_job != null)
                {
                    long id = buyAndspeedRes.mini_job.id;
                    long runTime = buyAndspeedRes.mini_job.run_at;
                    rustCapital.UpdateJob(id, runTime);
                }
                PlayerProxy.Instance.PlayerVO.UpdateItem(buyAndspeedRes.remain_item.item, (int)buyAndspeedRes.remain_item.qty);
                // The server's ruby total replaces the local one outright, narrowed to int;
                // "updateRuby" lets ruby displays refresh.
                PlayerProxy.Instance.PlayerVO.rubies = (int)buyAndspeedRes.ruby;
                ApplicationFacade.Instance.SendNotification("updateRuby");
                if (requestVO != null && requestVO.onSucCallBack != null)
                {
                    requestVO.onSucCallBack(buyAndspeedRes.remain_item);
                }
                break;
            case 8:
                job.JobCreatedRes jobCreatedRes = Serializer.Deserialize<job.JobCreatedRes>(stream);
                Debuger.LogWarning("job create : " + jobCreatedRes.job.job_type + " duration : " + jobCreatedRes.job.duration);
                //-------如果是血瓶，直接放进city.job中
                if (jobCreatedRes.job.job_type == job.JobType.JOB_TYPE_HEAL_DRAGON)
                {
                    GreatDragon dragon = CityProxy.instance.City.GetDragonByType(DragonConstants.RustDRAGON[jobCreatedRes.job.heal_dragon_job.dragon_type]);
                    dragon.is_in_city = true;
                    // Life is zeroed while the dragon heals; the completion branch above restores
                    // it to maximum_life.
                    dragon.life = 0;

                    JobVO jobVo = RustJob.ToJobVO(jobCreatedRes.job);

                    CityProxy.instance.City.AddJob(jobVo);

                    SendNotification("JOB_ADDED" ,jobVo);
                }
                break;
            default:
                break;
        }
    }
	#endregion

    public void UpdateJob(int time)
	{
		rustCapital.UpdateJob(time);
	}

    /// <summary>
    /// Static so it can be called even when no instance has been fetched; it empties the cached
    /// proxy's store and forgets the cache.
    /// </summary>
    public static void Clear()
    {
        if(_instance != null)
        {
            _instance.rustCapital.Clear();
        }
        _instance = null;
    }
}
