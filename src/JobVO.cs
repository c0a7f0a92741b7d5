/*
 * Describes one timed job from a named queue (building, research, troop training, march and
 * others), whose run_at is its end time and duration its length, both in server seconds.
 * DisplayName and NotificationBody switch on queue to build localized text through DI18n.T. For
 * marches, the job is matched to a March either in a city by march_id or in the AvA proxy's march
 * list by id. The timing methods derive start, progress and remaining time from run_at and
 * duration. Their parameterless overloads read ApplicationVO.CurrentServerTime, and args is read
 * as a string-keyed dictionary for alliance research and dummy-item data.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class JobVO {
    public long id;
    public string queue;
    public int run_at;
    public int duration;
    public long march_id;
    public int slot;
    public string location;
    public string research_type;
    public string building_type;
    public int level;
    public string unit_type;
    public string dragon_name;
    public int quantity;
    public string dragon_type;
    public object args;

	public int second_point;
	public int ava_marchline_type;
    public int cave_id;
    public int event_id;

	public bool passed;
    
    #region for ally upgrade
    /// <summary>
    /// Returns the "research_name" entry from args, or an empty string when args is null or lacks
    /// that key.
    /// </summary>
    public string alliance_research_type
    {
        get
        {
            if (this.args != null)
            {
                var args = this.args as Dictionary<string, object>;
                if (args.ContainsKey("research_name"))
                {
                    return args["research_name"].ToString();
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Parses "research_level" through its string form, so a non-numeric value makes int.Parse
    /// throw; it defaults to level 1 when args is null or lacks the key.
    /// </summary>
    public int alliance_research_level
    {
        get
        {
            if (this.args != null)
            {
                var args = this.args as Dictionary<string, object>;
                if (args.ContainsKey("research_level"))
                {
                    return int.Parse(args["research_level"].ToString());
                }
            }
            return 1;
        }
    }
    #endregion

    static Dictionary<string,int> att;
    static Dictionary<string,int> atu;
    static Dictionary<string,int> atv;
        
	/// <summary>
	/// The city argument is used only by the "march" case. For "recover_units" with quantity 5, the
	/// result is the recover label, then the troop name, then "(5)". Any queue not listed gives
	/// "Invalid job".
	/// </summary>
	public string DisplayName(CityDetail city = null)
	{
		switch (queue)
		{
            case "building": return BuildingName();
            case "research": return ResearchName();
            case "units": return TrainingName();
            case "recover_units": return string.Format("{0} {1} ({2})", DI18n.T("dialogs.report.recover"), DI18n.T(string.Format("troops.{0}.name", unit_type)), quantity);
			case "march":	return MarchName (city);
			case "avamarch": return AvAMarchName();
            case "dragon": return DragonName();
            case "dragon_train": return DI18n.T("common.dragon-quest-name");
            case "dummy_items": return DI18n.T("dummyevent.button-produce");
            case "alliance_upgrade_building": return AlliancebaseBuildingName();
            case "alliance_upgrade_research": return AlliancebaseResearchName();
		}

		return "Invalid job";
	}

    /// <summary>
    /// Returns null for queues with no notification text, such as "march", "avamarch" and
    /// "dummy_items". Callers must handle that.
    /// </summary>
    public string NotificationBody()
    {
        switch (queue)
        {
            case "building":
                return DI18n.T("common.notification.building", new Dictionary<string, object>()
                {
                    {"level", level},
                    {"buildingname", DI18n.T(String.Format("buildings.{0}.name", building_type))},
                });
            case "research":
                return DI18n.T("common.notification.research", new Dictionary<string, object>()
                {
                    {"level", level},
                    {"research", DI18n.T(String.Format("research.{0}.name", research_type))},
                });
            case "units":
                return DI18n.T("common.notification.training", new Dictionary<string, object>()
                {
                    {"number", quantity},
                    {"trooptype",DI18n.T(String.Format("troops.{0}.name",unit_type))},
                });
            case "recover_units":
                return DI18n.T("common.notification.recover_units", new Dictionary<string, object>()
                {
                    {"number", quantity},
                    {"trooptype",DI18n.T(String.Format("troops.{0}.name",unit_type))},
                });
            case "dragon":
                return DI18n.T("common.notification.dragonheal", new Dictionary<string, object>()
                {
                    {"dragonname",dragon_name},
                });
            // dragon_type is lowercased to build the translation key, so it must be non-null for
            // this queue.
            case "dragon_train":
                return DI18n.T("common.notification.dragon-quest", new Dictionary<string, object>()
                {
                    {"dragonname",DI18n.T("troops."+dragon_type.ToLower()+".name")},
                });
            // Reuses the ordinary building template, but the name key takes the alliance prefix
            // and the converted building type.
            case "alliance_upgrade_building":
                return DI18n.T("common.notification.building", new Dictionary<string, object>()
                {
                    {"level", level},
                    {"buildingname", DI18n.T(String.Format("buildings.alliance{0}.name", AllianceBaseProxy.buildingType2string(building_type)))},
                });
            case "alliance_upgrade_research":
                var args = new Dictionary<string, object>()
                {
                    {"level", alliance_research_level},
                    {"research", DI18n.T(String.Format("allianceresearch.{0}.name", alliance_research_type))},
                };
                Debuger.LogError("notification : " + DI18n.T("common.notification.research", args));
                return DI18n.T("common.notification.research", args);
        }

        return null;
    }

	/// <summary>
	/// Once the job is complete, transport marches show the transporting label and other marches
	/// show return while retreating, otherwise fighting. While the job is still running, the
	/// march's DisplayType is shown, followed by its x and y coordinates unless worldbossJobId is
	/// set. A null march gives an empty string.
	/// </summary>
	private string MarchName(March march)
	{
		if (march != null)
		{
			if (IsComplete())
			{
				switch (march.march_type)
				{
					case "TransportMarch":
						return DI18n.T("common.transporting");

					default:
						return (march.status == "retreating") ? DI18n.T("common.return") : DI18n.T("common.fighting");
				}
			}

			if (march.worldbossJobId != 0)
			{
				return march.DisplayType;
			}
			else
			{
				return string.Format("{0} [{1}, {2}]", march.DisplayType, march.x, march.y);
			}
		}

		return string.Empty;
	}

    /// <summary>
    /// Looks up this job's march in the given city by march_id. A null city gives an empty string
    /// rather than an exception.
    /// </summary>
    public string MarchName(CityDetail city)
    {
        if (city == null)
            return string.Empty;

        March march = city.GetMarchById(march_id);
        return MarchName(march);
    }

    /// <summary>
    /// Scans the AvA battle marches in order for the first one whose avaJobId equals this job's id.
    /// It returns an empty string when nothing matches or the march list is not loaded.
    /// </summary>
    public string AvAMarchName()
    {
        AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        if (proxy.BattleDelegate != null && proxy.BattleDelegate.Marches != null)
        {
            for (int i = 0; i < proxy.BattleDelegate.Marches.Count; i++)
            {
                if (proxy.BattleDelegate.Marches[i].avaJobId == this.id)
                {
                    return MarchName(proxy.BattleDelegate.Marches[i]);
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Unlike MarchName(CityDetail), this has no null check, so city must be non-null.
    /// </summary>
    public March GetMarch(CityDetail city)
    {
        March march = city.GetMarchById(march_id);
        return march;
    }

    /// <summary>
    /// Uses the same first-match search as AvAMarchName but returns the March itself, or null.
    /// </summary>
    public March GetAvAMarch()
    {
        AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        if (proxy.BattleDelegate != null && proxy.BattleDelegate.Marches != null)
        {
            for (int i = 0; i < proxy.BattleDelegate.Marches.Count; i++)
            {
                if (proxy.BattleDelegate.Marches[i].avaJobId == this.id)
                {
                    return proxy.BattleDelegate.Marches[i];
                }
            }
        }
        return null;
    }

    public string TrainingName()
	{
        return string.Format("{0} ({1})", DI18n.T(string.Format("troops.{0}.name", unit_type)), quantity);
	}

    public string BuildingName()
	{
        // The level abbreviation sits directly before the number. For level 3 the result is the
        // building name followed by "(<abbreviation>3)".
        return string.Format("{0} ({1}{2})", DI18n.T(string.Format("buildings.{0}.name", building_type)), DI18n.T("common.level-abbreviation"), level);
	}

    public string AlliancebaseBuildingName()
    {
        return string.Format("{0} ({1}{2})", DI18n.T(string.Format("buildings.alliance{0}.name", AllianceBaseProxy.buildingType2string(building_type))), DI18n.T("common.level-abbreviation"), level);
    }

    public string ResearchName()
	{
        return string.Format("{0} ({1}{2})", DI18n.T(string.Format("research.{0}.name", research_type)), DI18n.T("common.level-abbreviation"), level);
	}

    public string AlliancebaseResearchName()
    {
        return string.Format("{0} ({1}{2})", DI18n.T(string.Format("allianceresearch.{0}.name", alliance_research_type.ToString())), DI18n.T("common.level-abbreviation"), alliance_research_level);
    }

    /// <summary>
    /// Always looks the dragon up in the current city held by CityProxy, whatever city the job came
    /// from.
    /// </summary>
    public string DragonName()
	{
        return CityProxy.instance.City.GetDragonByType(dragon_type).name;
	}

	/// <summary>
	/// Complete one second after run_at. With run_at 1000, time 1000 gives false and time 1001
	/// gives true.
	/// </summary>
	public bool IsComplete(int time)
	{
        return time >= run_at + 1;
	}

    /// <summary>
    /// Counts as passed only 30 seconds after run_at.
    /// </summary>
    public bool IsPassed(int time)
    {
        return time >= run_at + 30;
    }

	/// <summary>
	/// Percentage measured from the start time run_at - duration, with no clamping. With run_at
	/// 1000, duration 200 and time 900: (900 - 800) * 100 / 200 = 50. Before the start it is
	/// negative, after the end it is above 100, and a zero duration divides by float zero.
	/// </summary>
	public float Progress(int time)
	{
		return (float) ((time - (run_at - duration)) * 100) / (float) duration;
    }

    /// <summary>
    /// Same formula, but run_at is converted with Utils.ToShortSeconds, so time must be given in
    /// those same short-second units.
    /// </summary>
    public float ProgressInShortSeconds(float time)
    {
        return (time - ((float)Utils.ToShortSeconds(run_at) - (float) duration)) * 100.0f / (float) duration;
    }

	/// <summary>
	/// Clamped to the range 0 to duration. With run_at 1000 and duration 200: time 700 gives
	/// min(200, 300) = 200, and time 1100 gives 0.
	/// </summary>
	public int RemainingTime(int time)
	{
		return Math.Max(0, Math.Min(duration, run_at - time));
	}

	public int start_at {
		get{
			return run_at-duration;
		}
	}
    
    /// <summary>
    /// A building job is free only while its remaining time is above 0 and at most
    /// ApplicationVO.free_speedup. A finished job therefore does not count.
    /// </summary>
    public bool  IsFreeJob()
    {
        bool  bIsFreeJob = false;
       
        if(this.queue == "building") //当前只有建筑 可以免费加速
        {
            int cur_JobLeftTimeSec =this.RemainingTime();
            bIsFreeJob = cur_JobLeftTimeSec <= ApplicationVO.free_speedup && cur_JobLeftTimeSec>0;
        }
        return bIsFreeJob;
    }
    
    /// <summary>
    /// Becomes true once the start time is reached and stays true after the job completes.
    /// </summary>
    public bool IsRunning()
    {
        return (this.run_at - this.duration) <= ApplicationVO.CurrentServerTime;
    }

    public bool IsComplete()
    {
        return IsComplete(ApplicationVO.CurrentServerTime);
    }

    public float Progress()
    {
        return Progress(ApplicationVO.CurrentServerTime);
    }

    public int RemainingTime()
    {
        return RemainingTime(ApplicationVO.CurrentServerTime);
    }

    public string FormattedRemainningTime()
    {
        return StringFormatter.FormatTime(RemainingTime());
    }

    /// <summary>
    /// args must be a dictionary here, since there is no null check as in the alliance properties.
    /// The result is -1 when "trade_in_id" is absent.
    /// </summary>
    public int GetDummyItemTradeInId()
    {
        var args = this.args as Dictionary<string, object>;
        if (args.ContainsKey("trade_in_id"))
        {
            return Convert.ToInt32(args["trade_in_id"]);
        }

        return -1;
    }

    /// <summary>
    /// Requires both "name" and "type" keys in args. It fills the ref outputs through
    /// DummyItemProxy and returns that call's result.
    /// </summary>
    public bool GetDummyItemInfo(ref string icon, ref long count, ref string displayName)
    {
        string name = (this.args as Dictionary<string, object>)["name"].ToString();
        string type = (this.args as Dictionary<string, object>)["type"].ToString();

        return DummyItemProxy.GetDummyItemDesc(name, type, ref icon, ref count, ref displayName);
    }

    /// <summary>
    /// Seconds until run_at, floored at 0. Unlike RemainingTime, it is not capped at duration.
    /// </summary>
    public int NotificationTime()
    {
        int time = this.run_at - ApplicationVO.CurrentServerTime;
        return Math.Max(0, time);
    }
}
