/*
 * The same socket message shape as SocketData, except that the payload is typed as T instead of a
 * string-keyed dictionary.
 */
using System.Collections.Generic;

public class SocketData<T>
{
    public string type;
    public int id;
    public T data;
    public JobVO job;
    public CityDetail city;
    public PlayerVO player;
    public List<Dictionary<string, string>> items;
    public PlayerQuestsVO player_quests;
    public List<DailyActivityProxy.DailyTaskVO> daily_activity_status;
}
