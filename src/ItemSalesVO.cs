/// <summary>
/// Timed sale window. InPeriod includes both ends, so a time equal to end_at still counts.
/// </summary>
public class ItemSalesVO
{
	public int begin_at;
	public int end_at;
	public int price;
	public bool featured;
	public int max_count;
	public int id;
	public bool show_timer;

	public bool InPeriod(int time)
	{
		return time >= begin_at && time <= end_at;
	}
}
