using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// The daily login calendar: a cell a day with its reward (claimed ones marked), the days the
/// player has logged in, and the claim button for the first reward unlocked and not claimed, which
/// raises RewardClaimed.
/// </summary>
public class DailyLoginPanel : MonoBehaviour
{
	public class RewardClaimedEventArgs : EventArgs
	{
		public DailyLoginVO.Reward Reward;

		public RewardClaimedEventArgs(DailyLoginVO.Reward reward)
		{
			Reward = reward;
		}
	}

	public UILabel lblDays;
	public ItemsGrid grid;
	public ShopItemDetailsItem dayTemplate;
	public UIImageButton btnClaim;
	public GameObject festivalBg;

	public event EventHandler<RewardClaimedEventArgs> RewardClaimed;

	private DailyLoginVO data;
	private readonly List<ShopItemDetailsItem> cells = new List<ShopItemDetailsItem>();

	public DailyLoginVO Data
	{
		get { return data; }
		set
		{
			data = value;
			Refresh();
		}
	}

	/// <summary>
	/// The reward to claim now: the first day unlocked and not claimed, if any.
	/// </summary>
	public DailyLoginVO.Reward? ClaimableReward
	{
		get
		{
			if (data.DayRewards == null)
			{
				return null;
			}
			List<int> days = new List<int>(data.DayRewards.Keys);
			days.Sort();
			foreach (int day in days)
			{
				DailyLoginVO.Reward reward = data.DayRewards[day];
				if (reward.Unlocked && !reward.Claimed)
				{
					return reward;
				}
			}
			return null;
		}
	}

	private void Refresh()
	{
		Dictionary<string, object> args = new Dictionary<string, object>();
		args["num"] = data.NumPlayerLoginDays.ToString();
		lblDays.text = DI18n.T("dialogs.dailylogin.days", args);

		grid.Reset();
		int index = 0;
		if (data.DayRewards != null)
		{
			List<int> days = new List<int>(data.DayRewards.Keys);
			days.Sort();
			foreach (int day in days)
			{
				DailyLoginVO.Reward reward = data.DayRewards[day];
				if (index >= cells.Count)
				{
					cells.Add(Instantiate(dayTemplate) as ShopItemDetailsItem);
				}
				ShopItemDetailsItem cell = cells[index++];
				cell.UpdateData(reward.Item != null ? reward.Item.title : string.Empty, reward.Item != null ? reward.Item.icon : string.Empty, reward.Quantity);
				cell.image.alpha = reward.Claimed ? 0.5f : 1f;
				grid.AddItem(cell.gameObject);
			}
		}
		btnClaim.isEnabled = ClaimableReward.HasValue;
	}

	public void OnClaim()
	{
		DailyLoginVO.Reward? reward = ClaimableReward;
		if (reward.HasValue && RewardClaimed != null)
		{
			RewardClaimed(this, new RewardClaimedEventArgs(reward.Value));
		}
	}
}
