public class GachaVO
{
    /// <summary>
    /// The numbers are set explicitly. Keep them unchanged when adding or reordering entries.
    /// </summary>
    public enum GachaEventType
    {
        LiveOps = 0, // Liveops_Event, only show up when server send
        Time_10 = 1, // 10 draw in 1 time
        Time_1 = 2,
        Free = 3, // free_event, only count left message here, cd timer in hud
        JackPot = 4,
    }
    public int id;
    public int count;
    public GachaEventType event_type;
    public string name;
    public string icon;
    public long begin_at;
    public long end_at;
    public int rubies;
    public int discount_rubies;
    public int tokens;
    public int min_quality;
    public int max_quality;
    public int[] generals;
    public int draw_times;
    public int event_jackpot;
    public int player_jackpot;
}
