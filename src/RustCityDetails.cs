/*
 * Keeps the city's rust jobs, plus a side table of jobs that finished on the local clock.
 * UpdateJob(int) acts as the tick: it removes jobs whose end time has passed, parks them in
 * completedJobs, and sends JOB_RUST_COMPLETED and then JOB_UPDATED. CompletedJob handles a
 * completion result. If the tick already parked the job, it only drops the parked entry. Otherwise
 * it applies the revive result, removes the job and sends the notification itself, so a listed job
 * is announced once, by whichever path runs first.
 */
using job;
using System.Collections.Generic;

public class RustCityDetails
{
    //jobs main data
    private List<job.Job>  jobs = new List<job.Job >();
    //temp data for completed jobs that is waiting result for showing.
    private Dictionary<long, job.Job> completedJobs = new Dictionary<long, job.Job>(); 

    public void AddJob(job.Job job)
    {
        jobs.Add(job);
    }

    public void AddJobs(List<job.Job> jobs)
    {
        this.jobs.AddRange(jobs);
    }

    /// <summary>
    /// Replaces the list reference with the caller's list, so later adds and removes also change
    /// that list.
    /// </summary>
    public void SeedJobs(List<job.Job> rustJobs)
    {
        jobs = rustJobs;
    }

    /// <summary>
    /// Returns null when no job has the id.
    /// </summary>
    public job.Job GetJob(long id)
    {
        return jobs.Find(delegate(job.Job job)
        {
            return job.id == id;
        });
    }

    public List<job.Job> GetRunningJobByType(job.JobType type)
    {
        return jobs.FindAll(delegate(job.Job job)
        {
            return job.job_type == type && job.IsRunning();
        });
    }

    /// <summary>
    /// Removes only the first job with a matching id.
    /// </summary>
    public void RemoveJob(long id)
    {
        for (int i = 0; i < jobs.Count; i++)
        {
            if (jobs[i].id == id)
            {
                jobs.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// The id must be in the list; otherwise GetJob returns null and setting run_at fails.
    /// </summary>
    public void UpdateJob(long id, long run_at)
    {
        Job rustJob = GetJob(id);
        rustJob.run_at = run_at;
    }

    public void CompletedJob(long jobId, job.JobCompleteRes completedRes)
    {
        //if jobId in completedJobs, maybe the complete signal recived earlier thane here
        if (completedJobs.ContainsKey(jobId))
        {
            completedJobs.Remove(jobId);
        }
        else
        {
            // Troop count and might from the server result are applied only on this path. The tick
            // path adds troops from the job's own data instead.
            if (completedRes.revive_job_complete != null)
            {
                CityProxy.instance.City.UpdateTroopNum(completedRes.revive_job_complete.city_troop);
                PlayerProxy.Instance.PlayerVO.Might = completedRes.revive_job_complete.might;
            }
            
            Job job = GetJob(jobId);
            RemoveJob(jobId);
            ApplicationFacade.Instance.SendNotification("JOB_RUST_COMPLETED", job);
        }
    }

    public void UpdateJob(int time)
    {
        if (jobs.Count > 0)
        {
            // Walks backwards so that RemoveAt(i) does not shift entries that have not been
            // visited yet.
            for (int i = jobs.Count - 1; i >= 0; i--)
            {
                Job job = jobs[i];
                if (job.IsComplete(time))
                {
                    switch (job.job_queue)
                    {
                        case JobQueue.JOB_QUEUE_REVIVE:
                            if (job.revive_job != null)
                            {
                                CityProxy.instance.City.AddTroopNum(job.revive_job.job_troop);
                            }
                            break;
                        case JobQueue.JOB_QUEUE_WORLD_BOSS:
                            break;
                    }
                    // Parking the job lets a later CompletedJob for the same id recognize it and
                    // skip applying it a second time.
                    completedJobs[job.id] = job;
                    jobs.RemoveAt(i);
                    ApplicationFacade.Instance.SendNotification("JOB_RUST_COMPLETED", job);
                }
            }
            // Sent on every tick while the list is non-empty, even when nothing completed.
            ApplicationFacade.Instance.SendNotification("JOB_UPDATED");
        }
    }

    /// <summary>
    /// Empties only the job list; parked entries in completedJobs stay.
    /// </summary>
    public void Clear()
    {
        jobs.Clear();
    }
}
