/*
 * Models a map response covering the area from min_x/min_y to max_x/max_y. It holds string-keyed
 * player and alliance info and a list of alliance bases. A base can be found by exact coordinates.
 * The socket variant of a base adds an operation string, expected to be build or destroy.
 */
using System;
using System.Collections.Generic;

public class NewMapResponse
{
    public bool map_simple_socket;
    public NewMapResponseResult result;

	public class PlayerInfo
	{
		public string city_name;
		public string player_name;
		public Int64 might;
		public string arena_title;
	}
	public class AllianceInfo{
		public string 		name;
	}

	public class NewMapResponseResult
	{
		
		public int min_x;
		public int min_y;
		public int max_x;
		public int max_y;
		
		public Dictionary<string, PlayerInfo> 	player_infos;
		public Dictionary<string, AllianceInfo> alliance_infos;
		public List<AllianceBaseInfo> 			alliance_base_infos;
		
		/// <summary>
		/// Returns the first base at exactly (x, y), or null when none matches; there is no
		/// wrapping or range check.
		/// </summary>
		public AllianceBaseInfo GetAllianceBase(int x, int y)
		{
			return alliance_base_infos.Find(delegate (AllianceBaseInfo baseInfo)
			{
				return (baseInfo.x == x && baseInfo.y == y);
			});
		}
	}

    public class AllianceBaseInfo
    {
        public int alliance_id;
        public int fortress_level;
        public int x;
        public int y;
		public AllianceVO.FlagVO flag;
		public string name;
		public string overlord;
		public Int64 power;
    }

    /// <summary>
    /// Reuses every base field, so a socket build or destroy message carries the full base
    /// description.
    /// </summary>
    public class AllianceBaseSocketInfo : AllianceBaseInfo
    {
        public const string BUILD = "build";
        public const string DESTROY = "destroy";

        public string operation;
    }
}
