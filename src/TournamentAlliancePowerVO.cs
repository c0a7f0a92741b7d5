/*
 * Tournament payload that lists alliance memberships.
 */
using System.Collections.Generic;

public class TournamentAlliancePowerVO
{
  public List<AllianceMemberVO> alliance_memberships;
}
