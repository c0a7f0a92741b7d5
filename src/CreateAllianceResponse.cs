/*
 * Response wrapper carrying an alliance with completed quests in result, plus a page of alliances
 * with a page number and total.
 */
using System.Collections.Generic;

public class CreateAllianceResponse : BaseVO
{


	public CreateAllianceResponse.AllianceResult result;

    public List<AllianceVO> alliances;

    public int page;

    public int total;

    public class AllianceResult
    {
        public AllianceVO alliance;
        public List<string> completed_quests;
    }


	public CreateAllianceResponse()
	{
	}
}
