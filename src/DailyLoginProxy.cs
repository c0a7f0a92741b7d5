/*
 * Keeps the player's daily login reward calendar as a DailyLoginVO built from server data.
 * RequestCurrentStatus calls the login_rewards endpoint and hands the result, or null on error, to
 * SeedCurrentStatusServerData. That method builds the VO and sends a dailyLoginUpdated
 * notification. ClaimReward posts a claim, reseeds the player, marks the day claimed locally and
 * shows a toaster. Server day keys are one-based strings, while the VO's reward dictionary uses
 * zero-based int keys.
 */
using PureMVC.Patterns;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class DailyLoginProxy : Proxy
{
	public const string NAME = "dailyLoginProxy";
	
	// VO updated locally but matching the server data structure (see CurrentStatusServerData)
	private DailyLoginVO currentStatus;
	
	public DailyLoginProxy() : base(NAME)
	{
	}
	
	public DailyLoginVO CurrentStatus
	{
		get
		{
			return currentStatus;
		}
	}
	
	public void SeedCurrentStatusServerData( CurrentStatusServerData data )
	{
		// A fresh VO replaces the old one even when data is null. Listeners are still notified,
		// with a VO whose reward fields stay at their defaults.
		currentStatus = new DailyLoginVO();
		
		if ( data != null )
		{
			var itemsManifest = ItemsManifestProxy.itemsManifestVO;

			var rewards = new Dictionary<int, DailyLoginVO.Reward>();
			
			foreach ( var entry in data.items )
			{
				var serverDataItem = entry.Value;
				var day = entry.Key;
				
				var item = itemsManifest.GetItemManifestByName( serverDataItem.item_name );
				// Claimed is matched against the raw string key, so rewards_claimed must use the
				// same text form as the items keys.
				var claimed = data.rewards_claimed.Contains( day );
				
				var reward = new DailyLoginVO.Reward
				{
					Item = item,
					Quantity = serverDataItem.amount,
					Claimed = claimed,
					SpecialReward = serverDataItem.highlight,
				};
				
				// Converts the one-based server key to a zero-based index; e.g. "1" becomes key 0.
				rewards.Add( Convert.ToInt32(day)-1, reward );
			}
			
			currentStatus.DayRewards = rewards;
			currentStatus.NumEventCalendarDays = data.days;
			currentStatus.NumPlayerLoginDays = data.login_times;
			currentStatus.CurrentMonth = data.month;
			AdaptStatusData( ref currentStatus );
		}


		SendNotification( "dailyLoginUpdated", CurrentStatus );
	}
	
	public void RequestCurrentStatus( Action<DailyLoginVO> onComplete = null )
	{
		Action<CurrentStatusServerData> onRequestComplete = delegate( CurrentStatusServerData data )
		{
			SeedCurrentStatusServerData( data );
			
			if ( onComplete != null )
			{
				onComplete( currentStatus );
			}
		};

		Action<GetCurrentStatusResponse> onServerRequestComplete = delegate( GetCurrentStatusResponse obj )
		{
			onRequestComplete( obj.result.login_reward );
		};
		
		ErrorCallBack onError = delegate( ErrorVO vo )
		{
			//On error it means there's no data to be got (no rewards avaialble)
			onRequestComplete( null );
		};
		
		DServerConnection.instance.Get<GetCurrentStatusResponse>( "login_rewards", onServerRequestComplete, onError, true, true, false );
	}
	
	public void ClaimReward( int day, Action onComplete, string biEntryPoint = null )
	{	
		Action<ClaimServerResponse> action = delegate(ClaimServerResponse response)
		{
            PlayerProxy pp = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
            pp.Seed(response.result.player);
			
			// Looks up the zero-based day and writes the modified reward back into the dictionary.
			// A day missing from DayRewards throws KeyNotFoundException.
			var reward = currentStatus.DayRewards[day];
			reward.Claimed = true;
			currentStatus.DayRewards[day] = reward;
			
			var toasterProxy = Facade.RetrieveProxy("toaster") as ToasterProxy;
			toasterProxy.ShowMessage (string.Format(DI18n.T ("daily-login.toaster.reward-claimed"), reward.Item.title, reward.Quantity), "toaster_i", false);
			
			if ( onComplete != null )
			{
				onComplete();
			}
		};
		
		// The server expects the one-based day, so the zero-based index is incremented; e.g. index
		// 0 is sent as "1".
		var data = new Dictionary<string, string>() {
            {"day", (day+1).ToString() },
            {"bi_entry_point", biEntryPoint},

        };

        DServerConnection.instance.Post<ClaimServerResponse>("login_rewards/claim", data, action, null, true, true, false, true);
	}
	
	/// <summary>
	/// Stamps each reward with its own zero-based day key and the player's login-day count. It
	/// iterates a copy of the dictionary, because assigning into DayRewards while enumerating its
	/// own keys would throw.
	/// </summary>
	private static void AdaptStatusData( ref DailyLoginVO data )
	{
		var days = new Dictionary<int, DailyLoginVO.Reward>( data.DayRewards );
		foreach ( var day in days.Keys )
		{
			var reward = data.DayRewards[day];
			reward.Day = day;
			reward.NumPlayerLoginDays = data.NumPlayerLoginDays;
			
			data.DayRewards[day] = reward;						
		}
	}

	public class CurrentStatusServerData
	{
		public int days;
		public int login_times;
		public List<string> rewards_claimed;
		public Dictionary<string, Item> items;
		public int month;

        public class Item
		{
			public string item_name;
			public int amount;
			public bool highlight;
		}
	}

    public class GetCurrentStatusResponse : BaseVO
    {
        public Result result;
        public class Result
        {
           public DailyLoginProxy.CurrentStatusServerData   login_reward;

        }
    }
    public class ClaimServerResponse : BaseVO
    {
        public Result result;
        public class Result
        {
            public PlayerVO player;

        }
    }




}
