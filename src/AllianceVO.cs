using System;
using System.Collections.Generic;

/// <summary>
/// An alliance as the server sends it (alliance details, search results, the player's own
/// alliance with its members).
/// </summary>
public class AllianceVO
{
	/// <summary>
	/// The parts of an alliance flag and their colours.
	/// </summary>
	public class FlagVO
	{
		public string emblem;
		public string emblem_color;
		public string pattern;
		public string pattern_color;
		public string shape;
		public string shape_color;
	}

	public class Coordinates
	{
		public int x = -1;
		public int y = -1;
	}

	public int id;
	public int realm_id;
	public string name;
	public string description;
	public string message;
	public long might;
	public int rank;
	public int member_count;
	public int unapproved_members_size;
	public int min_level;
	public int max_level;
	public bool open_enrollment;
	public bool open_application;
	public List<int> period_list;
	public List<int> tag_list;
	public string friend;
	public int gift_level;
	public int gift_points;
	public int distance_level;
	public float matching_score;
	public int matchStar;
	public bool has_alliance_base;
	public Coordinates alliance_base_coordinates;
	public FlagVO flag;
	// The overlord as the server names a player (as a wall message's sender): its id is the player's.
	public AllianceWallResponse.AlliancePlayer overlord;
	public List<AllianceMemberVO> alliance_memberships;
	public List<int> signed_memberships;
	public List<AllianceFlagPartItemVO> unlocked_flags;

	/// <summary>
	/// The alliance kept with a player (a chat sender, a discussion partner): the fields the
	/// player's JSON holds.
	/// </summary>
	public static AllianceVO CreateFromJSONFXDic(IDictionary<string, object> dic)
	{
		AllianceVO vo = new AllianceVO();
		object value;
		if (dic.TryGetValue("id", out value) && value != null)
			vo.id = Convert.ToInt32(value);
		if (dic.TryGetValue("name", out value))
			vo.name = value as string;
		if (dic.TryGetValue("might", out value) && value != null)
			vo.might = Convert.ToInt64(value);
		if (dic.TryGetValue("distance_level", out value) && value != null)
			vo.distance_level = Convert.ToInt32(value);
		return vo;
	}

	public static string GetDistanceByLevel(int level)
	{
		return PrivetorUtilities.DI18n.T("alliances.distance." + level);
	}

	/// <summary>
	/// The members holding the given role.
	/// </summary>
	public List<AllianceMemberVO> GetSpecialPostList(string role)
	{
		List<AllianceMemberVO> list = new List<AllianceMemberVO>();
		if (alliance_memberships != null)
			list.AddRange(alliance_memberships.FindAll(m => m.role == role));
		return list;
	}

	/// <summary>
	/// The members whose role ranks below the given one: those who can be raised to it.
	/// </summary>
	public List<AllianceMemberVO> GetUnderSpecialPostList(string role)
	{
		int index = AllianceMemberVO.GetIndexByRoleName(role);
		List<AllianceMemberVO> list = new List<AllianceMemberVO>();
		if (alliance_memberships != null)
			list.AddRange(alliance_memberships.FindAll(m => AllianceMemberVO.GetIndexByRoleName(m.role) > index));
		return list;
	}

	/// <summary>
	/// The signed-in player's own membership, or null when the member list doesn't hold it.
	/// </summary>
	public AllianceMemberVO PlayerAllianceMemberVO()
	{
		if (alliance_memberships == null)
			return null;
		int playerId = PlayerProxy.Instance.PlayerVO.id;
		return alliance_memberships.Find(m => m.player_id == playerId);
	}
}
