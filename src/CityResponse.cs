/*
 * Response wrapper whose nested result carries a city detail and armor packs keyed by two string
 * levels.
 */
using System.Collections.Generic;

public class CityResponse : BaseVO
{


	public CityResponse.CityResponseResult result;
    public class CityResponseResult
    {
        public CityDetail city;
        public Dictionary<string, Dictionary<string, DragonArmorPack>> armor_packs;

        public CityResponseResult()
	    {
	    }

    }

	public CityResponse()
	{
	}
}
