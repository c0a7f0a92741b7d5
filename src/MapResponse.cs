/*
 * Describes a map query result: the cities and wildernesses found around a point, each tied to a
 * player record and that player's alliance.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapResponse : BaseVO
{
	public MapResponseResult result;

	public class MapResponseResult
	{
		public List<MapWilderness> city_wildernesses;
		public List<MapCityVO> map_cities;
		public int x;
		public int y;
	}

	/// <summary>
	/// Nested type, separate from the top-level MapPlayerVO, and the one this file's other classes
	/// refer to.
	/// </summary>
	public class MapPlayerVO
    {
		public int id;
		public string name;
		public long might;
		public int level;
		public string protected_until;
		public bool has_christ;
        public MapAllianceVO alliance;
        /// <summary>
        /// The copy gets its own alliance object when there is one; strings are shared, which is
        /// harmless because they are immutable.
        /// </summary>
        public MapPlayerVO DeepCopy()
        {
            MapPlayerVO mapPlayerVO = new MapPlayerVO();
            mapPlayerVO.id = this.id;
            mapPlayerVO.name = this.name;
            mapPlayerVO.might = this.might;
            mapPlayerVO.level = this.level;
            mapPlayerVO.protected_until = this.protected_until;
            mapPlayerVO.has_christ = this.has_christ;
            if(this.alliance != null)
                mapPlayerVO.alliance = this.alliance.DeepCopy();
            return mapPlayerVO;
        }
    }

	public class MapAllianceVO
    {
		public int id;
		public string name;
        public string friend;
        public MapAllianceVO DeepCopy()
        {
			MapAllianceVO mapAllianceVO = new MapAllianceVO ();
			mapAllianceVO.id = this.id;
			mapAllianceVO.name = this.name;
			mapAllianceVO.friend = this.friend;
			return mapAllianceVO;
        }
    }

	public class MapCityVO
	{
		public int id;
		public string name;
		public string type;
		public int x;
		public int y;
		public int level;
		public Dictionary<string, int> boosts;
		public MapPlayerVO player;
	}

	public class MapWilderness
	{
		public int id;
		public int x;
		public int y;
		public MapPlayerVO player;
	}
}
