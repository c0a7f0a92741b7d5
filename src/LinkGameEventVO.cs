using System;

/// <summary>
/// A running link game event: its id and name (the i18n prefix), its end, the cost of a hint in
/// tokens or rubies and of a refresh in rubies, and the seconds between free refreshes.
/// </summary>
public class LinkGameEventVO
{
	public int id;
	public string name;
	public DateTime end;
	public int tokens_cost;
	public int rubies_cost;
	public int refresh_rubies_cost;
	public int free_refresh_interval;
}
