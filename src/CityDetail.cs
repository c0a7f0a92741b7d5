/*
 * Holds one city's state as plain fields and answers queries over it. Buildings and jobs are
 * looked up by slot, location, type or queue through List Find and FindAll, so lookups give null
 * or an empty list when nothing matches. Troop counts in units are edited in place by AddTroopNum,
 * UpdateTroopNum and ResetUnits. Resources are kept twice: whole values in _resources and a double
 * copy in _realResources that carries fractions between ticks. Assigning resources rebuilds the
 * double copy, and each IncrementResources call then advances both by one 3600th of each rate.
 */
using System;
using System.Collections.Generic;

public class CityDetail
{
	public string type;
	public int id;
	public int x;
	public int y;
	public string name;
	public int realm_id;
	public List<BuildingVO> buildings;
	
	public int defense_mode;
	public DefenseTroop defense_troop;
	public bool defended;
	
	public Dictionary<string, long> boosts;
	public Dictionary<string, Dictionary<string, long>> resource_rates;
	public Dictionary<string, int> slots;
	public Dictionary<string, int> units;
	public Dictionary<string, int> freeze_units;
	public Dictionary<string, int> unit_levels;
	public Dictionary<string, int> hospital_units;
	public Dictionary<string, int> queue_lengths;
	public int max_wildernesses;
	public int maximum_marches;
	public int maximum_troops;
	public decimal march_speed_multiplier;
	
	public List<GreatDragon> dragons = null;
	/// <summary>
	/// Reads and writes all_dragons; the separate dragons field is not touched by this property.
	/// </summary>
	public List<GreatDragon> Dragons {
		get {return all_dragons;}
		set {all_dragons = value;}
	}
	
	public List<March> stationed_marches;
	public List<March> marches;
	
	public Dictionary<string, int> population;
	public Dictionary<string, long> resources {
		get { return _resources;}
		// Each assignment rebuilds _realResources from whole values, so any fraction carried by
		// IncrementResources is dropped and the double copy restarts at the stored amounts.
		set { 
			_resources = value;
			_realResources = new Dictionary<string, double>();
			foreach(KeyValuePair<string, long> item in _resources) {
				_realResources.Add(item.Key, item.Value);
			}
		}
	}
	
	public int tax_rate;
	public int happiness;

	public int storage_vault_protected_amount;
	public decimal building_speed_multiplier;
	
	public List<JobVO> jobs;
	
	public List<List<List<int>>> generals;
	public List<AssistantVO> general_slot;
	public class AssistantVO{
		public int id;
		public List<int> slot;
	}
	
	public List<GreatDragon> all_dragons;

	
	private Dictionary<string, long> _resources;

	private Dictionary<string, double> _realResources;
	
	public int food_protection;
	
	public float recover_unit_multiplier;
	public float recover_hospital_multiplier;
	public int recover_capacity;
	/// <summary>
	/// Returns the first building whose slot and location both match, or null.
	/// </summary>
	public BuildingVO GetBuilding(int slot, string location)
	{
		return buildings.Find(delegate(BuildingVO building)
			{
				return building.slot == slot 
					&& building.location == location;
			}
		);
	}
	
	//get basilica buff
	public int GetBasilicaLv()
	{
		// Looks in CityProxy.instance.City rather than in this instance; if no building sits at
		// that slot, basilica is null and reading level throws.
		BuildingVO basilica = CityProxy.instance.City.GetBuilding(35, "city");
		return basilica.level;
	}
	//get the current upgrade buidling
	public List<BuildingVO> GetCurrentBuilding()
	{
		List<BuildingVO> ls = new List<BuildingVO>();
		IList<JobVO> arr = this.GetJobs("building");
		// Returns null, not an empty list, when the building queue has no jobs. Each job is mapped
		// through GetBuilding(JobVO), so a job with no matching building adds a null entry.
		if(arr.Count > 0)
		{
			for(int i=0; i<arr.Count; i++)
			{
				ls.Add(this.GetBuilding(arr[i]));
			}
			return ls;
		}
		return null;
	}

	public March GetMarchById(long id)
	{
		return marches.Find(
			delegate(March m)
			{
				return m.id == id;
			}
		);
	}
	
	public IList<March> EncampedMarches () {
		return marches.FindAll(delegate(March march) {
			return march.status == "encamped";
		});
	}
	
	public void UpdateResource(Dictionary<string, long> res){
		resources = res;
	}
	
	public BuildingVO GetBuildingByType(string type)
	{
		return buildings.Find(
			delegate(BuildingVO building)
			{
				return building.type == type;
			}
		);
	}
	
	public GreatDragon GetDragonByType(string type)
	{
		return Dragons.Find(
			delegate(GreatDragon dragon)
			{
				return dragon.type == type;
			}
		);
	}
	/// <summary>
	/// Replaces an existing dragon of the same type with ndragon, which goes to the end of the
	/// list; if Dragons is null or holds no dragon of that type, nothing is added.
	/// </summary>
	public void SeedDragon(GreatDragon ndragon)
	{
		if(Dragons != null)
		{
			GreatDragon tmp = GetDragonByType(ndragon.type);
			if(tmp != null)
			{
				Dragons.Remove(tmp);
				Dragons.Add(ndragon);
			}
		}
	}
	
	public BuildingVO GetBuildingWithHighestLevelByType(string type)
	{
		// GetBuildingListByType already sorts by level descending, so element 0 has the highest
		// level.
		List<BuildingVO> buildingList = GetBuildingListByType(type);
		if(buildingList.Count == 0)
		{
			return null; 
		}
		
		buildingList.Sort(SortBuildingByLevel);
		
		return buildingList[0];
	}
	
	/// <summary>
	/// Filters by type and sorts by level descending, then filters by location when one is given;
	/// FindAll keeps the order, so the result stays sorted.
	/// </summary>
	public List<BuildingVO> GetBuildingListByType(string type, string location = null)
	{
		List<BuildingVO> buildingList = buildings.FindAll(
			delegate(BuildingVO building)
			{
				return building.type == type;
			}
		);
		
		buildingList.Sort(SortBuildingByLevel);
		
		if(!String.IsNullOrEmpty(location)){
			return buildingList.FindAll(
				delegate(BuildingVO vo){
					return vo.location == location;
				}
			);
		}
		return buildingList;
	}
	
	/// <summary>
	/// Comparison for List.Sort that puts higher levels first: levels 5 and 3 give -1, so the level
	/// 5 building goes ahead.
	/// </summary>
	public int SortBuildingByLevel(BuildingVO building1, BuildingVO building2)
	{
		if(building1.level > building2.level)
		{
			return -1;
		}
		else if(building1.level < building2.level)
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}
	
	public IList<BuildingVO> GetBuildingsByLocation(string location)
	{
		return buildings.FindAll(
			delegate(BuildingVO building)
			{
				return building.location == location;
			}
		);
	}
	
	public IList<BuildingVO> GetBuildingsByType(string type, bool containConstructing = true)
	{
		// Level-0 buildings are left out only when containConstructing is false and a running
		// building job exists; otherwise every building of the type is returned.
		JobVO job = GetJob("building", true);
		if (job != null && !containConstructing) {
			return buildings.FindAll(
				delegate(BuildingVO building)
				{
					return building.type == type && building.level > 0;
				}
			);
		}
		return buildings.FindAll(
			delegate(BuildingVO building)
			{
				return building.type == type;
			}
		);
	}
	
	public BuildingVO GetBuilding(JobVO job)
	{
		return GetBuilding(job.slot, job.location);
	}
	
	/// <summary>
	/// With checkRunning false, any job in the queue matches whether running or not; the first in
	/// list order wins.
	/// </summary>
	public JobVO GetJob(string type, bool checkRunning = true)
	{
		return jobs.Find(
			delegate(JobVO job)
			{
				return job.queue == type && (!checkRunning || job.IsRunning());
			}
		);
	}
	
	public JobVO GetJob(long jobId)
	{
		return jobs.Find(
			delegate(JobVO job)
			{
				return job.id == jobId;
			}
		);
	}

	public JobVO GetJobByType(string jobtype)
	{
		return jobs.Find(
				delegate(JobVO job)
				{
					return job.building_type == jobtype;
				}
				);
	}

	public JobVO GetJobBySlot(int slot)
	{
		return jobs.Find(
				delegate(JobVO job)
				{
					return job.slot == slot;
				}
				);
	}

	public IList<JobVO> GetJobs(string type)
	{
		return jobs.FindAll(
			delegate(JobVO job)
			{
				return job.queue == type;
			}
		);
	}
	
	public List<JobVO> GetIsRunningJobs(string type)
	{
		return jobs.FindAll(
			delegate(JobVO job)
			{
				return job.queue == type && job.IsRunning();
			}
		);
	}

	public void AddJob(JobVO job)
	{
		jobs.Add(job);
	}
	
	public void RemoveJob(long jobId)
	{
		// Removes every job with that id, so duplicates go too.
		jobs.RemoveAll(delegate(JobVO job)
			{
				return job.id == jobId;
			}
		);
	}
	
	public void AddBuilding(BuildingVO building)
	{
		buildings.Add(building);
	}
	
	public void RemoveBuilding(int slot, string location)
	{
		buildings.RemoveAll(delegate(BuildingVO building)
			{
			    return building.slot == slot && building.location == location;
			}
		);
	}
	
	public int idlePopulation {
		get {
			// Population above the limit does not count: current 120, limit 100, laborers 30 and
			// armed_forces 50 give 100 - 80 = 20. A negative result is clamped to 0, and a missing
			// key throws KeyNotFoundException.
			int pop = Math.Min(population["current"], population["limit"]);
			int idlepop = pop - (population["laborers"] + population["armed_forces"]);
			return idlepop > 0 ? idlepop : 0;
		}
	}
	
	public int GetMaxBuildingLevel(string building_type) {
		int maxlevel = 0;
		// Passes true so buildings still under construction count; with none of the type the
		// result is 0.
		IList<BuildingVO> buildings = GetBuildingsByType(building_type, true);
		foreach (BuildingVO building in buildings) {
			maxlevel = Math.Max(building.level, maxlevel);
		}
		return maxlevel;
	}
	
	public int GetTroopNum(string troop_type)
	{
		int num = 0;
		// Frozen units are subtracted from the count; a type absent from units gives 0 even if
		// freeze_units lists it.
		if(units.ContainsKey(troop_type)){
			num = units[troop_type];
			if(freeze_units != null && freeze_units.ContainsKey(troop_type)){
				num -= freeze_units[troop_type];
			}
		}
		return num;
	}
	
	public void AddTroopNum(comm.TroopQty troop) {
		if (troop == null || units == null) {
			return;
		}
		int oldQty = 0;
		// TryGetValue leaves oldQty at 0 for a new troop type, so the first add creates the entry.
		units.TryGetValue(troop.troop, out oldQty);
		units[troop.troop] = oldQty + (int)troop.qty;
	}
	
	public void UpdateTroopNum(comm.TroopQty troop) {
		if (troop == null || units == null) {
			return;
		}
		// A quantity of 0 deletes the key instead of storing a zero entry.
		if (troop.qty == 0) {
			units.Remove(troop.troop);
			return;
		}
		units[troop.troop] = (int)troop.qty;
	}
	
	public void ResetUnits(List<comm.TroopQty> troops) {
		if (troops == null) {
			return;
		}
		if (units == null) {
			units = new Dictionary<string, int>();
		}
		// Clears first and goes through UpdateTroopNum, so units ends up holding exactly the
		// non-zero entries of troops.
		units.Clear();
		for (int i = 0, len = troops.Count; i < len; ++i) {
			UpdateTroopNum(troops[i]);
		}
	}
	
	
	public void IncrementResources()
	{
		// The fraction of rate/3600 carries over between calls in the double copy, so a rate of
		// 1800 adds 1 every second call. Gold has no capacity cap.
		double goldReal = _resources["gold"] + (_realResources["gold"] - Math.Floor(_realResources["gold"])) + resource_rates["gold"]["rate"]/3600.0;
		_resources["gold"] = (long)Math.Floor(goldReal);
		// Clamping to 0 breaks the match on the next line, so the double copy resets to the
		// clamped whole value instead of keeping a negative amount.
		_resources["gold"] = Math.Max(0L, _resources["gold"]);
		_realResources["gold"] = _resources["gold"] == (long)Math.Floor(goldReal) ? goldReal : _resources["gold"];
		
		// Net food change after unit and stationed consumption; realOwned below uses the gross
		// rate and calReal the net one.
		float rate = resource_rates["food"]["rate"] - (resource_rates["food"]["unit_consumption"] + resource_rates["food"]["stationed_consumption"]);
		double foodReal = _resources["food"] + (_realResources["food"] - Math.Floor(_realResources["food"]));
		double realOwned = foodReal + resource_rates["food"]["rate"]/3600.0;
		double calReal = foodReal + rate/3600.0;
		long newOwned = (long)Math.Floor(realOwned);
		long newCal = (long)Math.Floor(calReal);
		
		// food_protection acts as a floor for consumption. If the gross gain leaves stock above it
		// but the net result would fall below it, stock is pinned there: with protection 1000,
		// stock 1000, gross 3600 and consumption 7200, realOwned is 1001 and calReal 999, so stock
		// stays 1000. At or above the floor the net result is used; below it a negative net rate
		// leaves stock unchanged, and otherwise the gross gain applies.
		if (newOwned > food_protection && newCal  < food_protection) {
			newOwned = food_protection;
			realOwned = food_protection;
		} else if (newCal >= food_protection) {
			newOwned = newCal;
			realOwned = calReal;
		} else if (rate < 0) {
			newOwned = _resources["food"];
			realOwned = foodReal;
		}
		
		// With a non-negative net rate, stock already over capacity is kept as it is and otherwise
		// is capped at capacity; with a negative rate only the 0 floor applies.
		if (rate >= 0) {
			_resources["food"] = _resources["food"] > resource_rates["food"]["capacity"] ? _resources["food"] : Math.Max(0L, Math.Min(newOwned, resource_rates["food"]["capacity"]));
		} else {
			_resources["food"] = Math.Max(0L, newOwned);
		}
		// The fractional carry survives only when no cap or floor changed the value.
		_realResources["food"] = _resources["food"] == newOwned ? realOwned : _resources["food"];
		
		// Each of these types is advanced only if _resources holds its key.
		CalcResource("ore");
		CalcResource("stone");
		CalcResource("wood");
		CalcResource("water");
		CalcResource("nightshade");
		CalcResource("earth");
	}
	
	private void CalcResource(string resourceType) {
		if(_resources.ContainsKey(resourceType)){
		_resources[resourceType] = Math.Max(0L, CalcOwned(resourceType, resource_rates[resourceType]["rate"], resource_rates[resourceType]["capacity"]));
		}
	}
	
	/// <summary>
	/// Works on the double copy alone: once it exceeds capacity it stops growing and its truncated
	/// value is returned. Otherwise rate/3600 is added and the result capped: 499.7 with rate 3600
	/// and capacity 500 becomes 500.7 and returns 500, and the next call sees 500.7 above capacity
	/// and returns 500 without adding.
	/// </summary>
	private long CalcOwned (string resourceType, long rate, long capacity) {
		if (_realResources[resourceType] > capacity) {
			return (long)_realResources[resourceType];
		} 
		
		long newCapacity = capacity;
		return Math.Min(newCapacity, (long)(_realResources[resourceType] += rate * 1.0 /  3600));
	}
	
	/// <summary>
	/// True when some running job began after the app launched, both in server time, and is now
	/// between 10 and 15 units past its start_at, inclusive.
	/// </summary>
	public bool IsMatchAlliancePopCondition() {
		int serverTime = ApplicationVO.CurrentServerTime;
		int appLaunchTime = ApplicationVO.ConvertToServerTime(ApplicationVO.appLaunchTime);
		IList<JobVO> runningJobs = jobs.FindAll(delegate(JobVO job) {return job.IsRunning();});
		foreach(JobVO job in runningJobs) {
			if (job != null && job.start_at - appLaunchTime > 0 && serverTime - job.start_at >= 10 && serverTime - job.start_at <= 15) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Every requested type must exist in units with at least the requested count, and an empty
	/// request returns true; frozen units are not subtracted here, unlike in GetTroopNum.
	/// </summary>
	public bool IsTroopEnough(Dictionary<string, int> troops) {
		foreach(string key in troops.Keys) {
			if (!units.ContainsKey(key) || units[key] < troops[key]) {
				return false;
			}
		}
		return true;
	}
	
	public int GetHospitalQueueLength() {
		return 1;
	}

	/// <summary>
	/// Returns 0 when the manifest lacks the type or its levels, otherwise the level of the last
	/// entry in levels; an empty levels array throws.
	/// </summary>
	public int GetBuildingTopLevel (string buildingType) {
		if (!ManifestProxy.manifestVO.buildings.ContainsKey(buildingType)) {
			return 0;
		}
		BuildingManifestVO detail = ManifestProxy.manifestVO.buildings[buildingType];
		if (detail == null || detail.levels == null) {
			return 0;
		}
		return detail.levels[detail.levels.Length - 1].level;
	}
	public class DefenseTroop {
		public Dictionary<string, int> units;
		public int num;
		public int general;
		public string dragon;
		
		/// <summary>
		/// Builds a new ArenaTroopVO on each read, passing num as power and handing over the same
		/// units dictionary.
		/// </summary>
		public ArenaProxy.ArenaTroopVO arenaVO {
			get {
				return new ArenaProxy.ArenaTroopVO(){
					general = general , 
					dragon = dragon,
					units = units , 
					power = num
				};
			}
		}
	}
}
