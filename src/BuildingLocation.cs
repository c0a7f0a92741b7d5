/*
 * String identifiers for where a building sits: city, field, alliance base or one of several
 * dragon locations.
 */
using System;

public class BuildingLocation
{
    public const string CITY = "city";
    public const string FIELD = "field";
    public const String WATER_DRAGON = "waterdragon";
    public const String NIGHTSHADE_DRAGON = "nightshadedragon";
    public const String STONE_DRAGON = "stonedragon";
    public const String EARTH_DRAGON = "earthdragon";
    public const String ALLIANCE_BASE = "alliance_base";
    public const String FIRE_DRAGON = "firedragon";

    /// <summary>
    /// Holds only the water and stone dragon locations, not the other three dragon keys.
    /// </summary>
    static public string[] DRAGONS = {WATER_DRAGON, STONE_DRAGON};
}
