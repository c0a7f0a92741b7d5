/*
 * Holds a city detail and armor packs, plus the Capital and Outpost type strings.
 */
using System.Collections.Generic;

public class CityVO : BaseVO
{
	public CityVO()
	{
	}

    public CityDetail city;
    public Dictionary<string, Dictionary<string, DragonArmorPack>> armor_packs;

    public const string MAIN_CITY = "Capital";

    public const string OUTPOST = "Outpost";
}
