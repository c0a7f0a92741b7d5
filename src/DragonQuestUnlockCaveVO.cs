/*
 * Response wrapper whose nested result carries success, the player and the cave state.
 */
#region

using privetor;
#endregion

public class DragonQuestUnlockCaveVO : BaseVO
{
    public Result result;

    public class Result
    {
        public bool success;

        public PlayerVO player;

        public DragonQuestCaveVO dragon_cave;
    }

	public DragonQuestUnlockCaveVO()
	{
	}
}
