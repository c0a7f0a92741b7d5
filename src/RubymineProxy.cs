using System.Collections.Generic;
using PureMVC.Patterns;

/// <summary>
/// The three ruby mines (premium mines): each one bought through the store gives rubies once a
/// round and an extra build or training queue slot. Mine 0 starts with a one-time pack and may
/// last for ever (end -1). The state comes from the server (login, payment, claim) through
/// UpdateRubyMineState; "update_rubymine_status" tells the views.
/// </summary>
public class RubymineProxy : Proxy
{
	public new const string NAME = "RubymineProxy";
	public const int MINE_COUNT = 3;
	private const int SECONDS_A_DAY = 86400;

	public int[] rubys = new int[MINE_COUNT];
	public long[] rubyEnd = new long[MINE_COUNT];
	public long[] rubyCooldown = new long[MINE_COUNT];
	public long[] newbieEnd = new long[MINE_COUNT];

	/// <summary>
	/// The indexes of the mines that run now (each holds an extra queue slot).
	/// </summary>
	public List<int> CurrentMineLevels;
	public List<int> CurrentRubyMine;

	/// <summary>
	/// The mine whose rebuy popup is open.
	/// </summary>
	public int OpeningMine;

	/// <summary>
	/// Whether the city shows the mine as open (set from each state, then by CityMeditor's heartbeat).
	/// </summary>
	public bool IsRubyOpen;

	private bool isRubymineDataOk;

	public RubymineProxy() : base(NAME)
	{
	}

	public bool IsRubyMine0On
	{
		get { return ManifestProxy.manifestVO != null && ManifestProxy.manifestVO.rubymineSwitch0; }
	}

	public bool IsRubyMine1On
	{
		get { return ManifestProxy.manifestVO != null && ManifestProxy.manifestVO.rubymineSwitch1; }
	}

	public bool IsRubyMine2On
	{
		get { return ManifestProxy.manifestVO != null && ManifestProxy.manifestVO.rubymineSwitch2; }
	}

	public bool IsRubyMineFeaturedOn
	{
		get { return (IsRubyMine0On || IsRubyMine1On || IsRubyMine2On) && ManifestProxy.manifestVO.rubymineProperty != null; }
	}

	public bool IsRubymineDataOk
	{
		get { return isRubymineDataOk; }
	}

	private bool IsMineOn(int mine)
	{
		return mine == 0 ? IsRubyMine0On : (mine == 1 ? IsRubyMine1On : IsRubyMine2On);
	}

	/// <summary>
	/// When the mine ends (server seconds), -1 for a mine that never ends, 0 for one never bought.
	/// </summary>
	public int TimeLeft(int mine)
	{
		return (int)rubyEnd[mine];
	}

	public long RubyEnd(int mine)
	{
		return rubyEnd[mine];
	}

	public long RubyCooldown(int mine)
	{
		return rubyCooldown[mine];
	}

	public long NewbieEnd(int mine)
	{
		return newbieEnd[mine];
	}

	public bool IsClaimed(int mine)
	{
		return rubyCooldown[mine] > ApplicationVO.CurrentServerTime;
	}

	/// <summary>
	/// A mine never bought, or whose time has run out, must be bought.
	/// </summary>
	public bool NeedBuy(int mine)
	{
		return rubyEnd[mine] == 0 || (rubyEnd[mine] != -1 && rubyEnd[mine] <= ApplicationVO.CurrentServerTime);
	}

	/// <summary>
	/// A running mine may be bought again in its last renew_advenced_days days.
	/// </summary>
	public bool NeedRebuy(int mine)
	{
		if (NeedBuy(mine) || rubyEnd[mine] == -1)
		{
			return false;
		}
		int renewDays = ManifestProxy.manifestVO.rubymineProperty != null ? ManifestProxy.manifestVO.rubymineProperty.renew_advenced_days : 0;
		return rubyEnd[mine] - ApplicationVO.CurrentServerTime <= (long)renewDays * SECONDS_A_DAY;
	}

	/// <summary>
	/// Every mine that is switched on runs already, so no queue slot is left to open.
	/// </summary>
	public bool IsRubyMineMax()
	{
		for (int i = 0; i < MINE_COUNT; i++)
		{
			if (IsMineOn(i) && NeedBuy(i))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Takes the server's state of the mines; a mine the list doesn't name is not bought.
	/// </summary>
	public void UpdateRubyMineState(List<RubymineStatus> status, bool sendNotification)
	{
		if (status == null)
		{
			return;
		}
		for (int i = 0; i < MINE_COUNT; i++)
		{
			rubys[i] = 0;
			rubyEnd[i] = 0;
			rubyCooldown[i] = 0;
			newbieEnd[i] = 0;
		}
		foreach (RubymineStatus mine in status)
		{
			if (mine == null || mine.mine < 0 || mine.mine >= MINE_COUNT)
			{
				continue;
			}
			rubys[mine.mine] = mine.rubies;
			rubyEnd[mine.mine] = mine.end_at;
			rubyCooldown[mine.mine] = mine.cooldown_at;
			newbieEnd[mine.mine] = mine.newbie_end_at;
		}
		CurrentMineLevels = new List<int>();
		for (int i = 0; i < MINE_COUNT; i++)
		{
			if (IsMineOn(i) && !NeedBuy(i))
			{
				CurrentMineLevels.Add(i);
			}
		}
		CurrentRubyMine = new List<int>(CurrentMineLevels);
		// The city shows the mine open while a running mine's rubies wait (its heartbeat keeps
		// this up to date afterwards).
		IsRubyOpen = CurrentMineLevels.Exists(mine => !IsClaimed(mine));
		isRubymineDataOk = true;
		if (sendNotification)
		{
			SendNotification("update_rubymine_status");
		}
	}

	/// <summary>
	/// A mine is bought in the payment dialog, which scrolls to the mine's offer.
	/// </summary>
	public void BuyRubyMine(int mine)
	{
		PromotionsProxy.currentSource = mine.ToString();
		SendNotification("requestPaymentList", StoreKitManager.TYPE_CHROME);
	}

	/// <summary>
	/// Claims the rubies of a running mine; the answer holds the new state of the mines.
	/// </summary>
	public void ClaimRuby(int mine)
	{
		if (NeedBuy(mine) || IsClaimed(mine))
		{
			return;
		}
		int rubies = rubys[mine];
		Dictionary<string, string> args = new Dictionary<string, string>();
		args["mine"] = mine.ToString();
		DServerConnection.instance.Post<RubymineClaimedVO>("ruby_mines/claim.json", args, delegate(RubymineClaimedVO response)
		{
			if (response.result != null && response.result.success)
			{
				if (response.result.claimed)
				{
					PlayerProxy.Instance.PlayerVO.rubies += rubies;
					SendNotification("updateRuby");
				}
				UpdateRubyMineState(response.result.ruby_mine_status, true);
			}
		});
	}
}
