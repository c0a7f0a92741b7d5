/*
 * Adds a reward row's extra badges once: two copies of badgePrefab are parented to the row and
 * spaced badgeGap apart to the right of the prefab's own position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaSubRewardItem : ListItem
{
	public const int badgeNum = 3;
	
	public ArenaSubRewardBadge badgePrefab;
	
	public List<ArenaSubRewardBadge> badges;
	
	public int badgeGap = 100;

	public void InitSubRewardItem()
	{
		if (badges.Count > 0)
		{
			return;
		}
		badges = new List<ArenaSubRewardBadge>();
		for (int i = 0; i < 2; i++)
		{
			ArenaSubRewardBadge arenaSubRewardBadge = UnityEngine.Object.Instantiate(badgePrefab) as ArenaSubRewardBadge;
			arenaSubRewardBadge.transform.parent = base.transform;
			Vector3 localPosition = badgePrefab.transform.localPosition;
			// With the default gap of 100, the copies sit 100 and 200 past the prefab's x.
			localPosition.x = localPosition.x + (float)((i + 1) * badgeGap);
			arenaSubRewardBadge.transform.localPosition = localPosition;
			badges.Add(arenaSubRewardBadge);
		}
	}
}
