/*
 * Holds an alliance base's resources, items, buildings, research levels and jobs, with lookups
 * that return zero or null when an entry is absent. The response classes wrap that state with a
 * status flag and an error message, and the upgrade response also carries a job id.
 */
using System.Collections.Generic;


public class AllianceBaseDetailResponseVO : BaseVO
{
    public bool status;
    public string error_msg;
    public AllianceBaseInfoVO result;
}

public class AllianceBaseBuildResponseVO : AllianceBaseDetailResponseVO
{
}

public class AllianceBaseBuildUpgrageResponseVO : BaseVO
{
    public bool status;
    public string error_msg;
    public int job_id;
    public AllianceBaseInfoVO details;
}

public class AllianceBaseInfoVO
{
    public Dictionary<string, long> resources;
    public Dictionary<string, int> items;
    public List<BuildingVO> buildings;
    public Dictionary<string, int> researches;
    public List<JobVO> jobs;

    /// <summary>
    /// Returns the level of the first building whose type matches, not the highest among
    /// duplicates, and returns 0 when none match.
    /// </summary>
    public int GetMaxBuildingLevel(string type)
    {
        for (int index = 0; index < this.buildings.Count; index++)
        {
            BuildingVO building = this.buildings[index];
            if (building.type == type)
            {
                return building.level;
            }
        }
        return 0;
    }

    public int GetItemQuantity(string item_name)
    {
        int num = 0;
        if (this.items.ContainsKey(item_name))
        {
            num = this.items[item_name];
        }
        return num;
    }

    public int GetResearchLevel(string name)
    {
        int num = 0;
        if (this.researches.ContainsKey(name))
        {
            num = this.researches[name];
        }
        return num;
    }

    /// <summary>
    /// Returns null when no job has that id.
    /// </summary>
    public JobVO GetJobById(int jobId)
    {
        return this.jobs.Find(job => (jobId == job.id));
    }

    /// <summary>
    /// Removes every job with this id and does nothing if none match.
    /// </summary>
    public void RemoveJob(long id)
    {
        this.jobs.RemoveAll(job => (job.id == id));
    }

    public BuildingVO GetBuildingVO(string type)
    {

        return this.buildings.Find(building => (building.type == type));
    }

    /// <summary>
    /// Increments an existing level by one, so a research not yet listed starts at 1.
    /// </summary>
    public void UpdateResearchLevel(string research_type)
    {
        if (researches.ContainsKey(research_type))
        {
            researches[research_type] += 1;
        }
        else
        {
            researches.Add(research_type, 1);
        }
    }
}
