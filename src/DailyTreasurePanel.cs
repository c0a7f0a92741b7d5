using System;
using UnityEngine;

/// <summary>
/// The daily treasure: the reward (its icon, name and amount), the marks of the day's two claims,
/// the time to the next claim window and the claim button, which raises RewardClaimed.
/// </summary>
public class DailyTreasurePanel : MonoBehaviour
{
	public LoadTexture rewardIcon;
	public UILabel rewardtitle;
	public UILabel rewardAmount;
	public GameObject flag1;
	public GameObject flag2;
	public UILabel lefttime;
	public UIImageButton claimBtn;

	public event EventHandler RewardClaimed;

	private DailyTreasureVO data;

	public DailyTreasureVO Data
	{
		get { return data; }
		set
		{
			data = value;
			if (data != null && data.treasures != null && data.treasures.Count > 0)
			{
				DailyTreasureVO.Treasures treasure = data.treasures[0];
				ShopItemVO item = ItemProxy.getInstance().GetShopItemByName(treasure.name);
				rewardIcon.spriteName = item.icon;
				rewardtitle.text = item.title;
				rewardAmount.text = "X" + treasure.amount;
			}
		}
	}

	public void OnClaim()
	{
		if (RewardClaimed != null)
		{
			RewardClaimed(this, EventArgs.Empty);
		}
	}
}
