/*
 * Holds dragon quest state: a server completion flag, training caves, and int-keyed dragon
 * experience and levels.
 */
using System.Collections.Generic;


public class DragonQuestInfoVO
{
    public bool server_fte_completed;
    public List<DragonQuestCaveVO> dragon_training;
    public Dictionary<int, int> dragon_exp;
    public Dictionary<int, int> dragon_level;

    public DragonQuestInfoVO()
    {
    }        
}
