/*
 * Scroll list that builds one row from ListItemTemplate for each recommended troop and keeps a
 * private copy of the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVERecommendedTroopsList : DScrollList
{
	public PVERecommendedTroopsListItem ListItemTemplate;
		
	public IList<PVERecommendedTroopVO> RecommendedTroops
	{
		get 
		{ 
			// Returns a copy, so callers cannot change the stored list.
			return new List<PVERecommendedTroopVO>(recommendedTroops);
		}
		set
		{
			recommendedTroops = new List<PVERecommendedTroopVO>(value);
			
			foreach (PVERecommendedTroopVO troop in recommendedTroops)
			{		
				PVERecommendedTroopsListItem newTroop = Instantiate(ListItemTemplate) as PVERecommendedTroopsListItem;
				newTroop.Troop = troop;
				AddItem(newTroop.gameObject);
			}
			
			Scrollable = (recommendedTroops.Count > 0);
		}
	}
	
	private IList<PVERecommendedTroopVO> recommendedTroops;
}
