/*
 * Shape of a socket message: a type and id, a loose string-keyed payload, and optional job, city,
 * player, items, quest and daily activity updates.
 */
using System.Collections.Generic;

public class SocketData
{
	public string type;
	public int id;
	public Dictionary<string, object> data;
	public JobVO job;
	public CityDetail city;
	public PlayerVO player;
	public List<Dictionary<string, string>> items;
	public PlayerQuestsVO player_quests;
    public List<DailyActivityProxy.DailyTaskVO> daily_activity_status;
}
