/*
 * Keeps the countdown chest state for the player: which chest is current and when the last one was
 * claimed, both read from the server or set after a successful claim. RequestCurrentChestInfo and
 * RequestClaimChest write currentChestID and lastClaimTime and clear the cached next claim time.
 * They then call AddNotifer, which derives the next claim time from the chest list and schedules a
 * local notification. Listeners are told through the countDownGiftCurrentInfoResponse and
 * countDownGiftClaimResponse notifications.
 */
using UnityEngine;
using System.Collections.Generic;

using PureMVC.Interfaces;
using PureMVC.Patterns;


public class CountdownGiftProxy : Proxy 
{
	public new const string NAME = "CountdownGiftProxy";
	/// <summary>
	/// Stays -1 until a server response or a successful claim sets it.
	/// </summary>
	public int currentChestID = -1;
	public CountdownGiftVO.CountDownGift CurrentChest { get { return DailyActivityProxy.GetTreasureQuestVO().countdown_treasure.GetChest(currentChestID);} }
	public int lastClaimTime = -1;

	public CountdownGiftProxy() : base(NAME)
	{
	}

    public void RequestCurrentChestInfo()
	{
		string url = "countdown_treasures/show.json";

        DServerConnection.instance.Get<GetCurrentChestInfoResponseVO>(url,
			(res) =>
			{
				if(res.result.success)
				{
					currentChestID = res.result.id;
					lastClaimTime = res.result.time;
					// Clears the cache so NextClaimTime is rebuilt from the new lastClaimTime when
					// AddNotifer reads it.
					_nextClaimTime = -1;
                    AddNotifer();
                    SendNotification("countDownGiftCurrentInfoResponse");
                }
			});
	}

	public void RequestClaimChest(int chestid)
	{
		string url = "countdown_treasures/claim.json";
		Dictionary<string, string> args = new Dictionary<string, string>();
		args.Add("chestid", chestid.ToString());
        DServerConnection.instance.Post<ClaimChestResponseVO>(url, args,
            (res) =>
			{
				if(res.result.success)
				{
					currentChestID = chestid;
					// The claim time is the local view of server time, not a value returned by the
					// claim call.
					lastClaimTime = ApplicationVO.CurrentServerTime;
					_nextClaimTime = -1;
					// Clearing and then reading forces the cached value to be recomputed at once
					// from the chest just claimed.
					_nextClaimTime = NextClaimTime;
					ToasterProxy toaster = Facade.RetrieveProxy("toaster") as ToasterProxy;
					PlayerProxy.Instance.PlayerVO.UpdateItems(res.result.items);
					toaster.ShowMessage(PrivetorUtilities.DI18n.T("countdown.name.toaster"), "toaster_i", false);
                    AddNotifer();
                    SendNotification("countDownGiftClaimResponse");
				}
			},
            (error) =>
            {
            
            }, true, true);
	}

	public class GetCurrentChestInfoResponseVO
	{
		public class Result
		{
			public bool success;
			public int time;
			public int id;
		}
		
		public Result result;
	}
	
	public class ClaimChestResponseVO : BaseVO
	{
		public class Result
		{
			public bool success;
			public Dictionary<string, int> items;
		}
		
		public Result result;
	}

	private static ErrorCallBack apr;
     
    private DailyActivityProxy DailyActivityProxy
    {
        get { return ApplicationFacade.Instance.RetrieveProxy("DailyActivityProxy") as DailyActivityProxy; }
    }

	public CountdownGiftVO CountDownGifts
	{
		get
		{
			if(global::DailyActivityProxy.Instance.treasureQuestVO != null)
			{
				return global::DailyActivityProxy.Instance.treasureQuestVO.countdown_treasure;
			} 
			else 
			{
				return null;
			}
		}
	}
	
	public int ChestCount
	{
		get
		{
			return CountDownGifts.GetCount(currentChestID);
		}
	}
	
	public List<CountdownGiftVO.CountDownGift> Chests
	{
		get
		{
			if(CountDownGifts != null) 
			{
				return CountDownGifts.GetChests(currentChestID, lastClaimTime);
			}
			else
			{
				return new List<CountdownGiftVO.CountDownGift>();
			}
		}
	}

	private int _nextClaimTime = -1;

	public int NextClaimTime
	{
		get
		{
			// -1 marks the value as not computed; it also stays -1 when there are no chests, so it
			// is retried on the next read.
			if(_nextClaimTime != -1)
			{
				return _nextClaimTime;
			}
			
			if(lastClaimTime == 0) 
			{
				// A last claim time of zero yields zero, so the chest counts as claimable at once.
				_nextClaimTime = 0;
			} else
			{
				List<CountdownGiftVO.CountDownGift> chests = Chests;
				if(chests.Count > 0)
				{
					// Example: lastClaimTime 1000 with a first chest countdown of 3600 gives 4600.
					_nextClaimTime = lastClaimTime + chests[0].countdown;
				}
			}
			
			return _nextClaimTime;
		}
	}

	public void AddNotifer()
	{
		NotificationProxy notification = Facade.RetrieveProxy("NotificationProxy") as NotificationProxy;
		// A notification is scheduled only for a future time; the delay is the gap, e.g. 4600 −
		// 4000 = 600.
		if(this.NextClaimTime > ApplicationVO.CurrentServerTime)
		{
			notification.ScheduleCountdownGiftNotification(this.NextClaimTime - ApplicationVO.CurrentServerTime);
		}
	}
}
