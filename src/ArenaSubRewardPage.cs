/*
 * Fills the reward scroll list once with five rows cloned from itemTemplate. Every row except the
 * fifth gets its extra badges, and a list that already holds rows is left unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaSubRewardPage : UIPanel
{
	[HideInInspector]
	public const int itemnum = 5;
	
	public DScrollList contentList;
	
	public UILabel lefttime;
	
	public ArenaSubRewardItem itemTemplate;
	
	[HideInInspector]
	public List<ArenaSubRewardItem> subRewardItem;

	public void InitSubRewardPage()
	{
		if (subRewardItem.Count > 0)
		{
			return;
		}
		subRewardItem = new List<ArenaSubRewardItem>();
		for (int i = 0; i < 5; i++)
		{
			ArenaSubRewardItem arenaSubRewardItem = UnityEngine.Object.Instantiate(itemTemplate) as ArenaSubRewardItem;
			if (i != 4)
			{
				arenaSubRewardItem.InitSubRewardItem();
			}
			contentList.AddItem(arenaSubRewardItem.gameObject);
			subRewardItem.Add(arenaSubRewardItem);
		}
	}
}
