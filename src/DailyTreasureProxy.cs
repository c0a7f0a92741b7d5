/*
 * Tracks the daily treasure claim status and performs claims over HTTP. GetClaimSts stores the
 * server's status and broadcasts it as dailytreaturests. Claim posts a claim, merges the granted
 * items into the player and broadcasts success as dailytreaturersl.
 */
using System.Collections.Generic;
using PureMVC.Patterns;
using Newtonsoft.Json;

public class DailyTreasureProxy : Proxy
{
	public const string NAME = "dailyTreasureProxy";

	/// <summary>
	/// The bits of Status: the first and the second claim of the day.
	/// </summary>
	public enum DailyTreasureStatus
	{
		FirstClaim = 1,
		SecondClaim = 2,
	}
	
	private int status;
	
	public DailyTreasureProxy() : base(NAME)
	{			
	}
	
	/// <summary>
	/// Per the DailyTreasureStatus summary, value 1 marks the first claim and value 2 the second,
	/// so e.g. 3 would have both set.
	/// </summary>
	public int Status {
		get {
			return this.status;
		}
		set {
			this.status = value;
		}
	}
	
	public void GetClaimSts() {
        string url = "daily_treasures/show.json";

        DServerConnection.instance.Get<ClaimStsVO>(url,delegate(ClaimStsVO response){

            Status = response.status;
            this.Facade.SendNotification("dailytreaturests", Status);
        });
	}
	
	public void Claim() {
        string url = "daily_treasures/claim.json";

        DServerConnection.instance.SendRequest<ClaimRslVO>(url,null,DRequestMethodType.POST,delegate(ClaimRslVO response){
            // An unsuccessful result returns early, leaving items unchanged and sending no
            // notification, so listeners only ever receive true.
            if(!response.result.success) {
                        return;
                    }

                    PlayerProxy.Instance.PlayerVO.UpdateItems(response.result.items);

                    this.Facade.SendNotification("dailytreaturersl", response.result.success);
        });
	}
	
	public class ClaimStsVO {
		public int status;
	}
	
	public class ClaimRslVO : BaseVO
	{
		public Result result;
		public class Result
		{
			public bool success;
            public Dictionary<string, int> items;
        }
	}
}
