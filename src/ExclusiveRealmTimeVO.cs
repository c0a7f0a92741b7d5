/// <summary>
/// Plain data for an exclusive realm's time window, its dummy-item end time, its minimum player
/// level and a realm ids string.
/// </summary>
public class ExclusiveRealmTimeVO
{
    public int id;
    public int begin_at;
    public int end_at;
    public int dummy_item_end_at;
    public int min_player_level;
    public string realm_ids;
}
