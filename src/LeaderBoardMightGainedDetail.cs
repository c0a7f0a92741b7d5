/*
 * Detail page for one leaderboard entry. UpdateContent fills two translated descriptions using the
 * entry's name, might change and rank. It then rebuilds one reward item under the grid for each
 * pair in the entry's "items" rewards, repositions the grid and refreshes the scroll bounds.
 * ClearItems first removes the items from the previous call, which are tracked in itemsList.
 */
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class LeaderBoardMightGainedDetail : BasicUIPage {
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UILabel description2Label;
	public UILabel rewardTitle;
	public UIGrid grid;
	public LeaderBoardRewardsItem itemTemplate;
	
	public List<GameObject> itemsList = new List<GameObject>();
	
	void Awake()
	{	
		base.Awake();

		titleLabel.text = PrivetorUtilities.DI18n.T("dialogs.leaderboard.rewards.title");
	}
	
	public void UpdateContent(LeaderBoardPlayerVO vo)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("name", vo.name);
		dict.Add("power", vo.might_change + "");
		dict.Add("place", vo.rank + "");
		
		descriptionLabel.text = PrivetorUtilities.DI18n.T("dialogs.leaderboard.rewards.description", dict);
		description2Label.text = PrivetorUtilities.DI18n.T("dialogs.leaderboard.rewards.description2", dict);

		rewardTitle.text = PrivetorUtilities.DI18n.T("dialogs.leaderboard.rewards-items");
		
		ClearItems();
		LeaderBoardRewardsItem item = null;
		// Each key is looked up as a shop item name, and each value is stored in ownedNum on that
		// ShopItemVO before it is displayed.
		foreach(KeyValuePair<string, int> reward in vo.rewards["items"])
		{
			ShopItemVO itemVo = ItemProxy.getInstance().GetShopItemByName(reward.Key, string.Empty, false);
			itemVo.ownedNum = reward.Value;
			item = (LeaderBoardRewardsItem)MonoBehaviour.Instantiate(itemTemplate);
			// The template's local position and scale are saved before reparenting and restored
			// afterwards, so each item keeps the values set on the template.
			Vector3 pos = item.transform.localPosition;
			Vector3 scale = item.transform.localScale;
			item.transform.parent = grid.transform;
			item.transform.localPosition = pos;
			item.transform.localScale = scale;
			
			item.SetData(itemVo);
			
			itemsList.Add(item.gameObject);
		}
		
		grid.Reposition();

		GetComponent<ScrollView>().UpdateBounds();
	}
	
	private void ClearItems()
	{
		// Destroy in Unity only takes effect at the end of the frame, so children are detached
		// first to keep Reposition from laying out the old items.
		grid.transform.DetachChildren();
		int numChildren = itemsList.Count;
		for (int i = 0; i < numChildren; ++i)
		{
			MonoBehaviour.Destroy(itemsList[i]);
		}
		itemsList.Clear();
	}
}
