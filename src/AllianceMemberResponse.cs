using System.Collections.Generic;

/// <summary>
/// A page of an alliance's memberships (alliances/{id}/memberships): the members or the
/// applicants asked for, the page and the number of pages, the ids of the members who signed in
/// today, and how many applicants wait.
/// </summary>
public class AllianceMemberResponse : BaseVO
{
	public int page;
	public int total;
	public List<AllianceMemberVO> alliance_memberships;
	public List<int> signed_memberships;
	public int unapproved_members_size;
}
