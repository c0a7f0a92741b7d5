/*
 * Response data for a ruby mine claim: success and claimed flags plus a list of mine statuses.
 */
using System.Collections.Generic;

public class RubymineClaimedVO : BaseVO
{
	public RubymineClaimedResult result;

	public class RubymineClaimedResult
	{
		public bool success;
		public bool claimed;
		public List<RubymineStatus> ruby_mine_status;
	}
}
