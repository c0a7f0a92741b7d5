/*
 * Describes one dragon quest cave: its id, status, play count, dragon, gained experience, a gained
 * resource item, quest reward items and its unlock requirement.
 */
using System.Collections.Generic;


public class DragonQuestCaveVO
{
    public class ItemVO
    {
        public string name;
        public int count;

        public ItemVO()
        {
        }
    }

    public int cave_id;
    public int cave_status;
    public int play_count;
    public string dragon;
    public int gain_exp;
    public int transform;
    public ItemVO gain_res;
    public List<ItemVO> completed_quest_rewards;
    public string unlock_category;
    public int unlock_number;

    public DragonQuestCaveVO()
    {
    }
}
