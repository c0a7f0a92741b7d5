/*
 * Lays out reward cells in a two-column grid. Each Data assignment copies the dictionary, destroys
 * the previous cells and instantiates one cell from ItemTemplate per entry, in enumeration order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class QuestRewardsTable : MonoBehaviour
{
	private const int NUM_COLS = 2;
	
	private const float ITEM_HEIGHT = 140f;
	public float ITEM_TOP = 48f;
	
	private float[] ITEM_LEFT = {20f, 310f};
	
	public QuestRewardItem ItemTemplate;
	
	private Dictionary<ItemManifestVO, int> data;
	
	private List<QuestRewardItem> items = new List<QuestRewardItem>();
	
	public IDictionary<ItemManifestVO, int> Data
	{
		// Both accessors copy, so callers cannot change the table's contents without assigning
		// again. Reading before any assignment throws because data is still null.
		get{ return new Dictionary<ItemManifestVO, int>(data); }
		set
		{
			data = new Dictionary<ItemManifestVO, int>(value);
			UpdateItems();
		}
	}

	#region Data
	
	private void UpdateItems()
	{
		while(items.Count > 0)
		{
			QuestRewardItem itemToRemove = items[0];
			items.Remove(itemToRemove);
			UnityEngine.Object.Destroy(itemToRemove.gameObject);
		}
		
		foreach(KeyValuePair<ItemManifestVO, int> itemData in data)
		{
			QuestRewardItem item = UnityEngine.Object.Instantiate(ItemTemplate) as QuestRewardItem;
			item.transform.parent = gameObject.transform;
			item.transform.localScale = Vector3.one;
			
			int itemIndex = items.Count;
            float x = ITEM_LEFT[itemIndex % NUM_COLS];
            // Index 3 lands in column 1 at x 310, and in row 1 at y -(1*140)-48 = -188.
            float y = -(Mathf.Floor(itemIndex/NUM_COLS) * ITEM_HEIGHT) - ITEM_TOP;

            item.transform.localPosition = new Vector3(x, y, 0f);
			item.SetData(itemData.Key, itemData.Value);
			
			items.Add(item);
		}
	}
	#endregion Data
}
