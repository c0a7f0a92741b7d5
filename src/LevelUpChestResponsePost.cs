/*
 * Carries the same chest list and flags as LevelUpChestResponse under result, adding the updated
 * player.
 */
using System.Collections.Generic;
using PrivetorUtilities;

public class LevelUpChestResponsePost : BaseVO
{
	public LevelUpChestResponsePostResult	result;
	
	public class LevelUpChestResponsePostResult
	{
		public List<LevelUpChestResponse.LevelUpChestItemVO>	levelup_chests;
		public bool									has_completed_chest;
		public bool									claimed_all_chest;
		
		public PlayerVO	player;
	}
	
}
