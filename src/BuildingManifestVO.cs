/*
 * Static definition of a building type: where it may be placed, how many are allowed per city,
 * whether it yields resources, and its per-level requirements. The second constructor copies these
 * from a privetor.BuildingVO and derives the main-city and outpost flags from its city_type list.
 */
using System;
using System.Collections.Generic;

using KBN;
using privetor;

	public class BuildingManifestVO
	{
		public bool buildable;
        public string location;
        public List<string> locations;
		public int per_city;
		public string type;

        public bool canBuildInMainCity;
        public bool canBuildInOutpost;

        public const int CITY_HOME_MAX_NUM = 10;
        public const int DRAGON_ISLAND_HOME_MAX_NUM = 2;

		public bool resource;
		public RequirementsVO[] levels;

		public BuildingManifestVO()
		{}

        public BuildingManifestVO(privetor.BuildingVO protoVO)
        {
            buildable = protoVO.buildable;
            location = protoVO.location;
            per_city = protoVO.per_city;
            type = protoVO.type;
            resource = protoVO.resource;

            locations = new List<string>();
            foreach (string loc in protoVO.locations)
            {
                locations.Add(loc);
            }

            foreach (string item in protoVO.city_type)
            {
                // City type names match case-insensitively, and a type equal to neither name
                // leaves both flags false.
                if (item.Equals(CityTypeConstants.CAPITAL.ToLower(), StringComparison.OrdinalIgnoreCase))
                    canBuildInMainCity = true;

                if (item.Equals(CityTypeConstants.OUTPOST, StringComparison.OrdinalIgnoreCase))
                    canBuildInOutpost = true;
            }
            
            // levels is sized by the level count and filled by each requirement's own level, so
            // levels must run from 0 to count-1. A duplicate level leaves some other slot null,
            // and an out-of-range level throws.
            levels = new RequirementsVO[protoVO.buildinglevels.Count];

            foreach (ProtoRequirementsVO buildingRequire in protoVO.buildinglevels)
            {
                RequirementsVO vo = new RequirementsVO(buildingRequire);
                levels[vo.level] = vo;
            }
        }

        public bool isResource
        {
            get { return resource; }
        }

        public bool CanBuildOnLocation(string location)
        {
            for (int i = 0, len = locations.Count; i < len; ++i)
            {
                // The match is exact and case-sensitive.
                if (location == locations[i])
                {
                    return true;
                }
            }
            return false;
        }
    }
