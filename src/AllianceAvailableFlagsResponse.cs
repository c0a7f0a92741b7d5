/*
 * A response holding a list of flag parts, each with a name and a position.
 */
using System.Collections.Generic;

public class AllianceFlagPartItemVO
{
	public string name;
	public string position;
}

public class AllianceAvailableFlagsResponse
{
	public List<AllianceFlagPartItemVO> flags;
}
