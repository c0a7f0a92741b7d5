/// <summary>
/// Shared fields inherited by value objects such as BaseReportVO: cache-breaker strings, timestamp,
/// request counter, login token, upgrade flag, quest data and error keys. Player level, might,
/// rubies and tournament end start at -1 rather than 0, so an unset value differs from a real zero.
/// </summary>
public class BaseVO {

	public string client_cachebreaker;
	public int timestamp;
	public int request_counter;
	public string login_token;
	public bool force_upgrade;
	public string locale_cachebreaker;
	public string locale_db_cb;
	public string im_db_cb;
	public string m_db_cb;
	public string manifest_cachebreaker;
	public string items_manifest_cachebreaker;
	public string item_sale_events_cachebreaker;
	public string chat_rotator_cachebreaker;
	public string general_manifest_cachebreaker;
	public string treasure_quest_cachebreak;
	public string version_info_cachebreak;
	public string event_info_cachebreak;
	public bool? has_dummyitem_event;
	public PlayerQuestsVO player_quests;
	public int player_level = -1;
	public long player_might = -1;
	public int player_rubies = -1;
	public int current_tournament_end = -1;
	public string job_queue;
	public string[] error_keys;
}
