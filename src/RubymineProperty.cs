using System.Collections.Generic;

/// <summary>
/// The ruby mine settings of the manifest: the mines (pack and daily rubies), the reward rates
/// and the length of a round in minutes.
/// </summary>
public class RubymineProperty
{
	public List<privetor.MineVO> mine;
	public int[] reward_rates;
	public int round_in_minute;
	public int renew_advenced_days;

	public RubymineProperty(privetor.RubyMineConfigVO protoVO)
	{
		mine = new List<privetor.MineVO>(protoVO.mine);
		reward_rates = protoVO.reward_rates.ToArray();
		round_in_minute = protoVO.round_in_minute;
		renew_advenced_days = protoVO.renew_advenced_days;
	}
}
