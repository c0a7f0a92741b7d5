/// <summary>
/// Plain holder for the grotto settings that GrottoDataTables fills from the relic_config JSON.
/// </summary>
public class GrottoConfig
{
	public int max_reward_times_of_ally_help;

	public int reward_of_ally_help;

	public int relic_count_of_explor;

	public int minutes_of_daily_explor;

	public int refresh_times_for_free;

	public int pieces_to_soul;

	public int buff_of_ally_help;

	public int max_count_of_relic_allies;

	public int refresh_rubies;

	public int max_explor_times;
}
