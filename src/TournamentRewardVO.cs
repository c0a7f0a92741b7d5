/*
 * One reward band for the ranks from min_rank to max_rank, mapping a reward category to item
 * counts.
 */
using System.Collections.Generic;

public class TournamentRewardVO
{
  public int min_rank;
  public int max_rank;
  public Dictionary<string, Dictionary<string, int>> rewards;

  public TournamentRewardVO()
  {
  }

  /// <summary>
  /// Puts the source VO's items dictionary under the single key "items", so other categories stay
  /// absent.
  /// </summary>
  public TournamentRewardVO(DummyItemProxy.RewardResponseVO.RewardVO vo)
  {
    this.min_rank = vo.min_rank;
    this.max_rank = vo.max_rank;
    this.rewards = new Dictionary<string, Dictionary<string, int>>();
    this.rewards.Add("items", vo.items);
  }
}
