/*
 * Fills a dragon arena reward page with a points label, a claimed-rewards label and a scroll list
 * of reward items. Awake shows dash placeholders until SeedData is called with the reward list and
 * arena info. SeedData first writes both labels, then empties the scroll list and adds one clone
 * of the template item per reward.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class DragonArenaRewardPointsPage : MonoBehaviour
{
	[AutoBind ("Mask EF Container/Info Container L/Score Label")]
	public UILabel lblPointsBalance;

	[AutoBind ("./Mask EF Container/Info Container R/Num Claimed Rewards Label")]
	public UILabel lblNumClaimedRewards;

	[AutoBind ("./Mask EF Container/Scroll List Container/Scroll List")]
	public DScrollList tbRewardsList;

	public DragonArenaRewardPointsListItem ListItemTemplate;

	public void Awake()
	{
		// Dashes stand in for values until SeedData runs.
		lblPointsBalance.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.score") + ": -";
		lblNumClaimedRewards.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.reward.claimreward") + ": -/-";
	}

	public void SeedData(List<DragonArenaProxy.DragonArenaRewardsVO.DragonArenaPointRewardVO> rewards, DragonArenaProxy.DragonArenaBaseInfoVO arenaInfo)
	{
		SeedHeaderData(rewards, arenaInfo);
		SeedRewardsListData(rewards);
	}

	private void SeedHeaderData(List<DragonArenaProxy.DragonArenaRewardsVO.DragonArenaPointRewardVO> rewards, DragonArenaProxy.DragonArenaBaseInfoVO arenaInfo)
	{
		lblPointsBalance.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.score") + ": " + arenaInfo.point;

		var total = rewards.Count;
		// Only status 1 counts as claimed, so statuses 1, 0, 1 show "2/3".
		var collected = rewards.Where(arg => arg.status == 1).Count();
		lblNumClaimedRewards.text = PrivetorUtilities.DI18n.T("dialogs.dragonarena.reward.claimreward") + ": " + collected + "/" + total;
	}

	private void SeedRewardsListData(List<DragonArenaProxy.DragonArenaRewardsVO.DragonArenaPointRewardVO> rewards)
	{
		// Emptied first so that calling SeedData again rebuilds the list.
		tbRewardsList.RemoveAll(true);

		foreach (DragonArenaProxy.DragonArenaRewardsVO.DragonArenaPointRewardVO rewardVO in rewards)
		{
			// The template is cloned and never added itself, so it can be reused on each rebuild.
			DragonArenaRewardPointsListItem listItem = (UnityEngine.Object.Instantiate(ListItemTemplate.gameObject) as GameObject).GetComponent<DragonArenaRewardPointsListItem>();
			listItem.Data = rewardVO;
			tbRewardsList.AddItem(listItem.gameObject);
		}
	}
}
