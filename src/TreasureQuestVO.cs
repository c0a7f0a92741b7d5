/*
 * Treasure and activity payloads grouped by TreasureQuestVO. CountdownGiftVO keeps its chests in
 * list order and finds the current chest by chestid. From that chest it counts or returns the
 * chests that follow. The other types are plain data for daily activity tasks, daily treasure
 * windows and experience-back tiers.
 */
using System.Collections.Generic;

public class CountdownGiftVO
{
  public bool is_active;
  /// <summary>
  /// Starts as an empty list, so the methods below work even when no treasures were loaded.
  /// </summary>
  public List<CountDownGift> treasures = new List<CountDownGift>();

  /// <summary>
  /// Returns null when no chest has this id.
  /// </summary>
  public CountDownGift GetChest(int chestid)
  {
    int index = treasures.FindIndex(g => g.chestid == chestid);
    if (index != -1)
      return treasures[index];
    return null;
  }

  /// <summary>
  /// Counts the chests after the current one. Example: 5 chests with the current one at index 1
  /// gives 5-1-1 = 3. If the current one is last or is not found, the result is 0.
  /// </summary>
  public int GetCount(int currentid)
  {
    if (treasures.Count == 0)
      return 0;
    int index = treasures.FindIndex(g => g.chestid == currentid);
    if (index != -1 && treasures.Count > index + 1)
      return treasures.Count - index - 1;
    return 0;
  }

  /// <summary>
  /// When time is 0, the treasures list itself is returned, not a copy.
  /// </summary>
  public List<CountDownGift> GetChests(int currentid, int time)
  {
    if (treasures.Count == 0)
      return new List<CountDownGift>();
    if (time == 0)
      return treasures;
    int index = treasures.FindIndex(g => g.chestid == currentid);
    // Example: 5 chests with the current one at index 1 gives GetRange(2, 3), a new list of the
    // last three. If the current one is not found or is last, an empty list is returned.
    if (index != -1 && treasures.Count > index + 1)
      return treasures.GetRange(index + 1, treasures.Count - index - 1);
    return new List<CountDownGift>();
  }

  public class GiftItem
  {
    public string item;
    public int num;
  }

  public class CountDownGift
  {
    public int chestid;
    public int countdown;
    public string icon_name;
    public List<CountdownGiftVO.GiftItem> items;
    public int value;
  }
}

public class DailyActivityRewardVO
{
  public bool enabled;
  /// <summary>
  /// Tasks keyed by string, each with its own reward levels.
  /// </summary>
  public Dictionary<string, DailyActivityRewardVO.Task> daily_activity;

  public class Task
  {
    public string name;
    public string version;
    public string mission_image;
    public string mission_title;
    public string mission_description;
    public string time;
    public string jump;
    public string unlock_condition_type;
    public int unlock_condition;
    public List<DailyActivityRewardVO.Task.Reward> reward_list;

    public class Reward
    {
      public int level;
      public Dictionary<string, int> item_list;
    }
  }
}

public class DailyTreasureVO
{
  /// <summary>
  /// Activity and UTC flags are ints here, not bools.
  /// </summary>
  public int is_active;
  public List<DailyTreasureVO.Treasures> treasures;
  public int is_utc;
  public int first_begin_at;
  public int first_end_at;
  public int second_begin_at;
  public int second_end_at;

  public class Treasures
  {
    public string name;
    public int amount;
  }
}

public class ExpBackVO : BaseVO
{
  public int id;
  public string name;
  public string type;
  public string target;
  public int begin_at;
  public int end_at;
  public int reward_min;
  public int reward_max;
  /// <summary>
  /// Tiers pairing a value with a percent.
  /// </summary>
  public List<ExpBackVO.Tiers> tiers;

  public class Tiers
  {
    public int value;
    public float percent;
  }
}

/// <summary>
/// Socket wrapper pairing a type string with its payload.
/// </summary>
public class ExpBackSocketVO
{
  public string type;
  public ExpBackVO data;
}

public class TreasureQuestVO
{
  public DailyActivityRewardVO daily_activity;
  public DailyTreasureVO daily_treasure;
  public CountdownGiftVO countdown_treasure;
}
