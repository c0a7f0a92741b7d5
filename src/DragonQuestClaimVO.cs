/*
 * Response wrapper for a claim, whose result carries success, player, cave, int-keyed dragon
 * experience and levels, level-up messages and resource amounts by name.
 */
#region

using System.Collections.Generic;
using privetor;

#endregion

public class DragonQuestClaimVO : BaseVO
{
    public DragonQuestClaimVO.Result result;

    public class Result
    {
        public bool success;

        public PlayerVO player;

        public DragonQuestCaveVO dragon_cave;

        public Dictionary<int, int> dragon_exp;

        public Dictionary<int, int> dragon_level;

        public LevelupMessage[] levelup_message;

        public Dictionary<string, long> resources;
    }

    public DragonQuestClaimVO()
    {
    }
}
