/*
 * Holds one page-indexed list of dragon armors. Refresh merges a block of fetched armors into it
 * at an offset, and ContainAll reports whether the loaded count covers total_page pages.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragonArmorPack {

	public static int numPerPage = 10; // 每页数量
	public static DragonArmorPack empty = new DragonArmorPack();

	public int total_page;
	public List<DragonArmor> list = new List<DragonArmor>();

	public bool ContainAll
	{
		get
		{
			// Uses 10 per page, so 23 armors give ceil(2.3) = 3 pages.
			return Mathf.CeilToInt((float)list.Count / 10f) == total_page;
		}
	}

	public void Refresh(int start, List<DragonArmor> armors)
	{
		for (int i = 0; i < armors.Count; ++i)
		{
			int index = i + start;
			if (index >= list.Count)
			{
				list.Add(armors[i]);
			}
			else
			{
				list[index] = armors[i]; 
			}
		}
		// Entries after the refreshed block are removed. With 25 entries, start 10 and 10 armors,
		// indexes 20 to 24 are dropped.
		if (start + armors.Count < list.Count)
		{
			list.RemoveRange(start + armors.Count, list.Count - (start + armors.Count));
		}
	}
}
