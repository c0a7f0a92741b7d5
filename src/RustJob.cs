/*
 * Extension methods that compute timing and display data for a job.Job. run_at is treated as the
 * end time and run_at minus duration as the start, both in the units of
 * ApplicationVO.CurrentServerTime. The overloads without a time argument use the current server
 * time. Further methods build a display name by queue type, return a world boss march id, and
 * convert dragon-queue jobs to JobVO.
 */
using System;
using UnityEngine;

public static class RustJob
{
    /// <summary>
    /// There is no upper bound, so a job that has already ended still counts as running.
    /// </summary>
    public static bool IsRunning(this job.Job job)
    {
        return job.run_at - job.duration <= ApplicationVO.CurrentServerTime;
    }

    public static bool IsComplete(this job.Job job)
    {
        return job.IsComplete(ApplicationVO.CurrentServerTime);
    }

    public static bool IsComplete(this job.Job job,int time)
    {
        // Completes one second after run_at. With run_at 1000, the result is false at 1000 and
        // true at 1001.
        return (long)time >= job.run_at + 1L;
    }

    public static bool IsPassed(this job.Job job, int time)
    {
        // Counts as passed 30 units after run_at. With run_at 1000, this starts at 1030.
        return (long)time >= job.run_at + 30L;
    }
    
    public static float Progress(this job.Job job,int time)
    {
        // With run_at 1000, duration 200 and time 950, the result is (950 - 800) * 100 / 200 = 75.
        // The value is not clamped: it goes below 0 before the start and above 100 after the end.
        return (float)(((long)time - (job.run_at - job.duration)) * 100L) / (float)job.duration;
    }

    public static float Progress(this job.Job job)
    {
        return job.Progress(ApplicationVO.CurrentServerTime);
    }

    public static int RemainingTime(this job.Job job, int time)
    {
        // Clamped to the range 0 to duration. With run_at 1000 and duration 200, time 700 gives
        // min(200, 300) = 200, and time 1100 gives 0.
        return (int)Math.Max(0L, Math.Min(job.duration, job.run_at - (long)time));
    }

    public static int RemainingTime(this job.Job job)
    {
        return job.RemainingTime(ApplicationVO.CurrentServerTime);
    }

    public static string FormattedRemainningTime(this job.Job job)
    {
        return StringFormatter.FormatTime5D(job.RemainingTime());
    }

    public static bool IsLastOneMin(this job.Job job)
    {
        // Also true once run_at has passed, because the difference goes negative.
        return job.run_at - ApplicationVO.CurrentServerTime < 60L;
    }

    public static string DisplayName(this job.Job rustJob)
    {
        switch (rustJob.job_queue)
        {
            case job.JobQueue.JOB_QUEUE_REVIVE:
                string troop = string.Empty;
                long revivedCount = 0;
                if (rustJob.revive_job != null)
                {
                    comm.TroopQty troopQty = rustJob.revive_job.job_troop;
                    troop = troopQty.troop;
                    revivedCount = troopQty.qty;
                }
                return string.Format("{0} {1} ({2})", PrivetorUtilities.DI18n.T("sanctuary.revive.button"), PrivetorUtilities.DI18n.T(string.Format("troops.{0}.name", troop)), PrivetorUtilities.Utils.NumSimlify(revivedCount));

            case job.JobQueue.JOB_QUEUE_WORLD_BOSS:
                return PrivetorUtilities.DI18n.T("common.march");
        }
        // Any queue other than revive and world boss gets this text.
        return "Invalid job";
    }

    public static float ProgressInShortSeconds(this job.Job rustJob, float time)
    {
        // run_at is converted with ToShortSeconds, so the time passed in must already be in that
        // unit.
        return (time - ((float)PrivetorUtilities.Utils.ToShortSeconds((int)rustJob.run_at) - (float)rustJob.duration)) * 100f / rustJob.duration;
    }

    public static long GetWorldBossMarchId(this job.Job rustJob)
    {
        if (rustJob.world_boss_job != null)
        {
            return rustJob.world_boss_job.march_id;
        }
        
        // Returns -1 when the job carries no world boss payload.
        return -1;
    }

    public static JobVO ToJobVO(this job.Job rustJob)
    {
        JobVO ret = new JobVO();
        ret.id = rustJob.id;
        ret.run_at = (int)rustJob.run_at;
        ret.duration = (int)rustJob.duration;
        // Only the dragon queue fills queue and the dragon fields. That case needs heal_dragon_job
        // to be set and uses its dragon_type as the index into RustDRAGON.
        switch (rustJob.job_queue)
        {
            case job.JobQueue.JOB_QUEUE_DRAGON:
                ret.queue = "dragon";
                ret.dragon_type = DragonConstants.RustDRAGON[rustJob.heal_dragon_job.dragon_type];
                ret.dragon_name = PrivetorUtilities.DI18n.T("troops." + ret.dragon_type.ToLower() + ".name");
                break;
        }
        return ret;
    }
}
