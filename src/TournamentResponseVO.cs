using System.Collections.Generic;

public class TournamentResponseVO
{
	//Server Response Tournament Type

	//Highest Might Tournament
	public const int TOURNAMENT_TYPE_MIGHT_GROWTH = 1;
	
	//Troop Kills Contest
	public const int TOURNAMENT_TYPE_TROOP_KILLS = 2;
	
	//Troop Training Contest
	public const int TOURNAMENT_TYPE_TROOP_TRAINING = 3;
	
	//Alliance Might Increase Contest
	public const int TOURNAMENT_TYPE_ALLIANCE_MIGHT_GROWTH = 4;

	//Train Troops By Level Contest
	public const int TOURNAMENT_TYPE_TROOP_TRAINING_WITH_LEVELS = 5;

	//Alliance Trained Troops By Level Contest
	public const int TOURNAMENT_TYPE_ALLIANCE_TROOP_TRAINING = 6;

	//Dragon Trained Contest
	public const int TOURNAMENT_TYPE_DRAGON_TRAINING = 7;

	public string title;
	/// <summary>
	/// Holds one of the TOURNAMENT_TYPE_ codes above. The numbers come from the server response, so
	/// they must not be renumbered.
	/// </summary>
	public int tournament_type;
	public string description ;
	public int id;
	public bool cross_realm ;
	public List<LeaderBoardPlayerVO> list;
	public LeaderBoardPlayerVO self;//分身进度
	public LeaderBoardPlayerVO self_alliance;//联盟分身进度
	public List<TournamentRewardVO> rewards;
	public Dictionary<string, int> display_reward;
	public Dictionary<string, TournamentTroopVO> troops_list;
	public ParamsResult tournament_params;
	public List<ProgressPrize> progress_prize;
	/// <summary>
	/// When false, progress_prize is not used for display.
	/// </summary>
	public bool progress_enable;//活动进度功能开启

	/// <summary>
	/// One tier of the progress reward track. index orders the tiers and need_point is the score
	/// needed to reach this one.
	/// </summary>
	public class ProgressPrize
	{
		public string 	reward_name;//礼包名	
		public int 		index;//奖励档位	
		public int 		need_point;//所需积分	
		public Dictionary<string, int>     items;//礼包内容
		public ProgressPrize() {}
	}
	public class ParamsResult
	{
		public int page;
		public int total_page;
		public Dictionary<string, object> times;
		public ParamsResult() {}
	}
	public class TournamentTroopVO
	{
		public string unit_type;
		public int bonus_point;
		public int trained;
		public TournamentTroopVO() {}
	}
}
