/// <summary>
/// Pairs map coordinates x and y with a long relive_at value.
/// </summary>
public class MapTimerCD
{
	public int x;
	public int y;
	public long relive_at;
}
