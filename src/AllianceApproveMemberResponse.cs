/*
 * Response body whose result carries a membership record, a player and a count of unapproved
 * members.
 */
using UnityEngine;
using PrivetorUtilities;

public class AllianceApproveMemberResponse : BaseVO
{
	public ApproveResult result;
	public class ApproveResult
	{
		public AllianceMemberVO alliance_membership;
		public int unapproved_members_size;
		public PlayerVO player;
	}
}
