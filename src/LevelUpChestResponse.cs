/*
 * Level-up chest list with completion flags. Each chest carries display text, a level, a status
 * and a reward of items and rubies.
 */
using System.Collections.Generic;

public class LevelUpChestResponse : BaseVO
{
	
	public List<LevelUpChestItemVO>	levelup_chests;
	public bool						has_completed_chest;
	public bool						claimed_all_chest;
	
	
	public class LevelUpChestItemVO
	{
		public int 						id;
		public string					title;
		public string					summary;
		public int						level;
		public string					description;
		public int						prize_ruby;
		public string					display_icon;
		
		public int 						status;
		public LevelUpChestItemRewardVO	prize_datas;
	}

	public class LevelUpChestItemRewardVO
	{
		/// <summary>
		/// The counts are stored as object and must be converted on read.
		/// </summary>
		public Dictionary<string, object> contained_items;
		public int						contained_rubies;
	}
}
