/*
 * Mail body with sender, recipient, title, description and string-keyed item counts.
 */
using System.Collections.Generic;

public class AvAMailContentVO
{
	public int id;
	public int from_ava_player_id;
	public string from_ava_player_name;
	public string to_ava_player_id;
	public string title;
	public string desc;
	public Dictionary<string, int> items;
}
