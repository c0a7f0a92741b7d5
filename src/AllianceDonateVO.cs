/*
 * Holds the outcome of a donation: a status flag, an error message, and a result that gives
 * updated resources and items separately for the player and for the alliance.
 */
using System.Collections.Generic;

public class AllianceDonateVO : BaseVO
{
	public AllianceDonateVO.Result result;
	public string error_msg;
	public bool status;

	public class Result
	{
		public AllianceDonateVO.Result.Player player;
		public AllianceDonateVO.Result.Alliance alliance;
		public class Player
		{
			public Dictionary<string, long> resources;

			public Dictionary<string, int> items;

			public int alliance_tokens;

			/// <summary>
			/// The player has a separate token limit for each category: normal resources, dragon
			/// resources and items.
			/// </summary>
			public int normal_resources_tokens_limit;

			public int dragon_resources_tokens_limit;

			public int items_tokens_limit;
		}

		public class Alliance
		{
			public Dictionary<string, long> resources;

			public Dictionary<string, int> items;
		}
	}
}
