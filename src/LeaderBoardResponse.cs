/*
 * Leaderboard response. The static string codes name time frames, filters and board types, and
 * leaderboard holds one page of entries with paging data.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class LeaderBoardResponse : BaseVO
{
	// Const
	public static readonly int PER_PAGE = 10;
		
	// leaderboard time frame
	public static readonly String ALL_TIME = "3";
	/// <summary>
	/// The codes count down from all time (3) to last week (1).
	/// </summary>
	public static readonly String THIS_WEEK = "2";
	public static readonly String LAST_WEEK = "1";
	
	// leaderboard filter
	public static readonly String FILTER_PLAYER = "1";
	public static readonly String FILTER_ALLIANCE = "2";
	
	// leaderboard type
	public static readonly String MIGHT_TYPE = "2";
	/// <summary>
	/// The type codes reuse strings from the other groups; for instance "2" is also THIS_WEEK and
	/// FILTER_ALLIANCE.
	/// </summary>
	public static readonly String MIGHT_GAINED_TYPE = "1";
	public static readonly String TROOP_KILLED_TYPE = "3";
	public static readonly String EXP_TYPE = "4";
	public static readonly String GLORY_TYPE = "5";
		
	public LeaderBoardResultVO leaderboard;
}

public class LeaderBoardResultVO 
{
	public List<LeaderBoardPlayerVO> list;
	/// <summary>
	/// A single entry kept apart from list.
	/// </summary>
	public LeaderBoardPlayerVO self;
	public ParamsResult leaderboard_params;

	public class ParamsResult//leaderboard_params 解析类
	{
		public int page;
		public int total_page;
		public Dictionary<string, object> times;
	}
}


public class LeaderBoardPlayerVO
{
	public int id;
	public String rank;
	public long might_change;
	public String name;
	public String level;
	public String alliance_name;
	public Dictionary<String, Dictionary<String, int>> rewards;
	public bool showImage;
	public string arena_title;
	public string realm_name;
}
