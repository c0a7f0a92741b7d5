using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// One daily quest: its title and description, the progress (cur/max), the reward of its level
/// and the claim button, shown once the quest is finished; the claim goes to DailyActivityProxy.
/// </summary>
public class DailyActiveRewardListItem : ListItem
{
	public new static string TypeName = "DailyActiveRewardListItem";

	public UILabel lblTitle;
	public UILabel lblDesc;
	public UILabel lblProgress;
	public UILabel lblReward;
	public UIImageButton btnClaim;

	private DailyActivityProxy.DailyTaskVO task;

	public override string Type
	{
		get { return TypeName; }
	}

	public void SetData(DailyActivityProxy.DailyTaskVO task, DailyActivityRewardVO.Task manifest)
	{
		this.task = task;
		Data = task;
		lblTitle.text = DI18n.T(manifest.mission_title);
		lblDesc.text = DI18n.T(manifest.mission_description);
		lblProgress.text = task.cur + "/" + task.max;
		string reward = string.Empty;
		foreach (DailyActivityRewardVO.Task.Reward level in manifest.reward_list)
		{
			if (level.level == task.reward_index)
			{
				foreach (KeyValuePair<string, int> item in level.item_list)
				{
					reward += (reward.Length > 0 ? ", " : string.Empty) + ItemProxy.getInstance().GetShopItemByName(item.Key).title + " X" + item.Value;
				}
			}
		}
		lblReward.text = reward;
		btnClaim.gameObject.SetActive(task.cur == task.max);
	}

	public void OnClaim()
	{
		DailyActivityProxy.Instance.RequestClaimReward(task.id);
	}
}
