/*
 * Shows one block of world boss rewards: a title line and a grid of reward items, with the
 * background sprite stretched to fit the rows. Rank rewards are titled by their place range. Other
 * rewards are passed with start and end both 0 and are titled by reward type. Items accumulate in
 * itemsList until ClearItems destroys them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldBossRewardDetail : MonoBehaviour
{
	public LeaderBoardRewardsItem itemTemplate;
	public UIGrid grid;
	public UISprite bg;

	public UILabel lblRankTitle;
	public UILabel lbltargetTitle;

	public UIAtlas itemBgAtlas;
	public string itemBgName;
	public int itemBgAlpha;
	public Color itemBgColor;
	public Color itemOwnedColor;
	public Color itemTitleColor;

	List<GameObject> itemsList = new List<GameObject>();

	private void UpdateContent(int start, int end, Dictionary<string, int> items, WorldBossVO.RewardType rewardType = WorldBossVO.RewardType.Last_Hit, long limit = 0)
	{
		LeaderBoardRewardsItem lin = null;
		// Start and end both 0 mark a non-rank reward. Last-hit rewards get no title; damage and
		// participation rewards show their limit.
		if(start == 0 && end == 0)
		{
			lblRankTitle.gameObject.SetActive(false);
			switch(rewardType)
			{
			case WorldBossVO.RewardType.Last_Hit:
				lblRankTitle.gameObject.SetActive(false);
			break;
			case WorldBossVO.RewardType.Damage:
				lblRankTitle.gameObject.SetActive(true);
				Dictionary<string, object> damageLimitDic = new Dictionary<string, object>();
				damageLimitDic.Add("Target",PrivetorUtilities.Utils.NumSimlify(limit));
				lblRankTitle.text =	PrivetorUtilities.DI18n.T("worldboss.reward_target_title",damageLimitDic);
			break;
			case WorldBossVO.RewardType.Participate:
				lblRankTitle.gameObject.SetActive(true);
				Dictionary<string, object> participateDic = new Dictionary<string, object>();
				participateDic.Add("Participate",PrivetorUtilities.Utils.NumSimlify(limit));
				lblRankTitle.text = PrivetorUtilities.DI18n.T("worldboss.reward_participate_title",participateDic);
			break;
			}
		}
		else
		{
			lblRankTitle.gameObject.SetActive(true);
			// A single place reads like 3 place, and a range like 4-10 place.
			if(start ==  end)
			{
				lblRankTitle.text = start + " " +  PrivetorUtilities.DI18n.T("common.place");
			}
			else
			{
				lblRankTitle.text = start + "-" + end + " " +  PrivetorUtilities.DI18n.T("common.place");
			}
		}

		foreach(KeyValuePair<string, int> kvp in items)
		{
			ShopItemVO vo = ItemProxy.getInstance().GetShopItemByName(kvp.Key, string.Empty, false);
			vo.ownedNum = kvp.Value;
			lin = (LeaderBoardRewardsItem)Instantiate(itemTemplate);
			// Each row's collider is disabled and its colors come from the inspector fields;
			// itemBgAlpha is on a 0 to 255 scale.
			lin.GetComponent<BoxCollider>().enabled = false;
			lin.bg.atlas = itemBgAtlas;
			lin.bg.spriteName = itemBgName;
			lin.bg.color = itemBgColor;
			lin.bg.alpha = itemBgAlpha/255.0f;
			lin.name.color = itemTitleColor;
			lin.owned.color = itemOwnedColor;

			// Local position and scale are read before reparenting and written back after, so the
			// grid parent does not change them.
			Vector3 localPos = lin.transform.localPosition;
			Vector3 localScale = lin.transform.localScale;
			lin.transform.parent = grid.transform;
			lin.transform.localPosition = localPos;
			lin.transform.localScale = localScale;
			lin.SetData(vo);
			itemsList.Add(lin.gameObject);
		}
		grid.Reposition();
		// Height covers the filled grid rows plus 66: 5 items at 4 per line with a cell height of
		// 100 give 2 rows and 266.
		float height = ((float)Math.Ceiling(items.Count/(double)grid.maxPerLine) * grid.cellHeight) + 66;
		bg.transform.localScale = new Vector3(bg.transform.localScale.x, height, bg.transform.localScale.z);
	}

	public void ClearItems()
	{
		// Children are detached before being destroyed so the grid no longer holds them.
		grid.transform.DetachChildren();
		for(int i = 0, c = itemsList.Count; i < c; i++)
		{
			Destroy(itemsList[i]);
		}
		itemsList.Clear();
	}

	public void UpdateContent(Dictionary<string, int> rewards, WorldBossVO.RewardType type, long limit)
	{
		UpdateContent(0, 0, rewards, type, limit);
	}

	/// <summary>
	/// Rank rewards pass no type or limit; those defaults only matter if start and end are both 0.
	/// </summary>
	public void UpdateContent(WorldBossVO.RewardItem item)
	{
		UpdateContent(item.start, item.end, item.rewards);
	}
}
