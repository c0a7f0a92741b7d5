using System.Collections.Generic;

/// <summary>
/// One membership of an alliance (a member or an applicant). id is the membership's id,
/// player_id the player's.
/// </summary>
public class AllianceMemberVO
{
	/// <summary>
	/// The alliance roles from the highest down: promoting moves a member one place up, demoting
	/// one place down.
	/// </summary>
	public static List<string> post_list = new List<string> { "overlord", "lord", "leader", "vassal" };

	public int id;
	public int player_id;
	public string name;
	public string role;
	public int level;
	public long might;
	public int x;
	public int y;
	public string arena_title;
	public string comment;
	public int approved;
	public string created_at;
	public long created_at_i;
	public string last_login_at;
	public long last_login_at_i;
	public bool haveRemoved;

	/// <summary>
	/// The place of a role in post_list; -1 for a role not in it.
	/// </summary>
	public static int GetIndexByRoleName(string role)
	{
		return post_list.IndexOf(role);
	}

	public static string GetRoleNameByIndex(int index)
	{
		return index >= 0 && index < post_list.Count ? post_list[index] : string.Empty;
	}
}
