/*
 * Holds the string names of building types for city slots, field slots, dragon keeps and alliance
 * bases, plus lookups from a dragon keep type to its dragon. GetDragonByBuildingType relies on
 * DRAGON_KEEPS having the same order as DragonConstants.DRAGONS, and it reads the current city
 * through CityProxy.instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingConstants {
	public const string SCIENCE_CENTER = "ScienceCenter", GARRISON = "Garrison", BUILDING = "Building", METALSMITH = "Metalsmith", FORTRESS = "Fortress", HOME = "Home",
	DRAGONS_KEEP = "DragonKeep", OFFICERS_QUARTERS = "OfficerQuarter", MUSTER_POINT = "MusterPoint", ROOKERY = "Rookery", STORAGE_VAULT = "StorageVault", 
	THEATER = "Theater", WALL = "Wall", SENTINEL = "Sentinel", FACTORY = "Factory", WATER_RESOURCE = "WaterResource", NIGHTSHADE_RESOURCE = "NightshadeResource",
	EARTH_RESOURCE = "EarthResource", FIRE_RESOURCE = "FireResource", HOSPITAL = "Hospital", DRAGON_QUEST = "dragonquest_entry", FARM = "Farm", MINE = "Mine", QUARRY="Quarry",
	LUMBERMILL = "Lumbermill", BASILICA = "Basilica", SANCTUARY = "Altar";

	public const int CITY_MAX_BUILDING_SLOT = 36;

	public static string[] CITY_BUILDINGS = new string[]{
		SCIENCE_CENTER, GARRISON, METALSMITH, FORTRESS, HOME, OFFICERS_QUARTERS, MUSTER_POINT, ROOKERY, STORAGE_VAULT, THEATER, WALL, SENTINEL, FACTORY, HOSPITAL,
		BASILICA, SANCTUARY};

	public static string[] FIELD_BUILDINGS = new string[]{
		FARM, MINE, QUARRY, LUMBERMILL};

	public static int kFieldSlotBaseIndex = 100;

	/// <summary>
	/// Order matters here: GetDragonByBuildingType takes an entry's index and uses it to pick the
	/// dragon type at the same index in DragonConstants.DRAGONS. Four entries repeat the literals
	/// of the constants declared below instead of referencing them.
	/// </summary>
	public static readonly List<string> DRAGON_KEEPS = new List<string> {
		DRAGONS_KEEP, "WaterDragonKeep", "NightshadeDragonKeep", "EarthDragonKeep", "FireDragonKeep"};

	public const string WATER_DRAGON_KEEP = "WaterDragonKeep", NIGHTSHADE_DRAGON_KEEP = "NightshadeDragonKeep", EARTH_DRAGON_KEEP = "EarthDragonKeep", FIRE_DRAGON_KEEP = "FireDragonKeep";

	/// <summary>
	/// Only FireDragonKeep has an entry, so lookups for any other keep type find no key.
	/// </summary>
	public static System.Collections.Generic.Dictionary<string, Vector3> dragonKeepBuildingAniPos = new System.Collections.Generic.Dictionary<string, Vector3> 
		{{"FireDragonKeep",new Vector3(-0.16f,-0.50f,0.53f)}};

	// alliance building type
	public const string ALLIANCEBASE_CASTLE = "Fortress", ALLIANCEBASE_SHOP = "Shop", 
		ALLIANCEBASE_RESEARCH = "ScienceCenter", ALLIANCEBASE_WAREHOUSE = "Warehouse", 
		ALLIANCEBASE_HOSPITAL = "Hospital",ALLIANCEBASE_GROTTO = "Grotto";

	/// <summary>
	/// Castle, research and hospital use the same strings as FORTRESS, SCIENCE_CENTER and HOSPITAL,
	/// so a type string alone can't tell a city building from an alliance one.
	/// </summary>
	public static string[] ALLIANCEBASE_BUILDINGS = new string[]{
		ALLIANCEBASE_CASTLE, ALLIANCEBASE_SHOP, ALLIANCEBASE_RESEARCH, 
		ALLIANCEBASE_WAREHOUSE, ALLIANCEBASE_HOSPITAL,ALLIANCEBASE_GROTTO};

	public static bool IsDragonKeep(string buildtype){
		return DRAGON_KEEPS.Contains(buildtype);
	}

	public static GreatDragon GetDragonByBuildingType(string buildtype){
		// For example, "EarthDragonKeep" gives index 3. A type that is not in DRAGON_KEEPS gives
		// -1 from IndexOf, and indexing the array with -1 throws, so callers check IsDragonKeep
		// first.
		var dragontype = DragonConstants.DRAGONS[DRAGON_KEEPS.IndexOf(buildtype)];
		return CityProxy.instance.City.GetDragonByType(dragontype);
	}

	public const string GROUND = "Ground";
}
