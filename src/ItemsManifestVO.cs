/*
 * Catalog of store items built from a server dictionary. seed indexes every store entry by name,
 * groups names into shop tab lists and merges some tabs. It then derives speed-up data: a list of
 * speed-ups for each target, and a multiplier or flat value for each speed-up name. The lookup
 * methods filter the by-name index by type and target, applying a visibility rule that also lets
 * owned items through.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemsManifestVO
{
    public Dictionary<string, List<ItemManifestVO>> items;
    public Dictionary<string, ItemManifestVO> itemsByName;
	public List<ItemManifestVO> speedUpItems_byValue = new List<ItemManifestVO>();
	private Dictionary<string, List<ItemManifestVO>> applicableSpeedUps;
	private Dictionary<string, float> speedUpEffects;
	
	public ItemsManifestVO() {}
	
	
	public Dictionary<string, ItemManifestVO> GetItemsByType(string type,bool check = true) {
		Dictionary<string, ItemManifestVO>filteredItems = new Dictionary<string, ItemManifestVO>();
		foreach(KeyValuePair<string, ItemManifestVO> itemByName in itemsByName) {
			string name = itemByName.Key;
			ItemManifestVO item = itemByName.Value;
			if(item.type == type) {
				if(!check || CheckVisible(item)) {
					filteredItems[name] = item;
				}
			}
		}
		return filteredItems;
	}
	
	public Dictionary<string, ItemManifestVO> GetItemsByTypeAndTarget(string type, string target) {
		Dictionary<string, ItemManifestVO>filteredItems = new Dictionary<string, ItemManifestVO>();
		foreach(KeyValuePair<string, ItemManifestVO> itemByName in itemsByName) {
			string name = itemByName.Key;
			ItemManifestVO item = itemByName.Value;
			if(type == item.type && 
			   target == item.ext_args["target"].ToString() && CheckVisible(item)) {
				filteredItems[name] = item;
			}
		}
		return filteredItems;
	}
	
	public bool CheckVisible(ItemManifestVO vo) 
	{
		// if this item is hide, hide it;
		if(!vo.visible) {
			return false;
		}
		
		// A visible but disabled item still shows while the player holds at least one.
		return vo.enabled || PlayerProxy.Instance.PlayerVO.GetItemQuantity(vo.name) > 0;
	}
	public void seed(Dictionary<string, object> dic)
	{
		initItems(dic);
	}
	public List<ItemManifestVO> GetItemByShopTabKey(string key) {
		return items[key];
	}
	public ItemManifestVO GetItemManifestByName(string name) {
		if(itemsByName.ContainsKey(name)) {
			return itemsByName[name];
		}
		return null;
	}
	public Dictionary<string, List<ItemManifestVO>> ApplicableSpeedUps {
		get { return this.applicableSpeedUps; }
	}
	public Dictionary<string, float> SpeedUpEffects {
		get { return this.speedUpEffects; }
	}
	private void initItems(Dictionary<string, object> dic)
	{
		items = new Dictionary<string, List<ItemManifestVO>>();
		itemsByName = new Dictionary<string, ItemManifestVO>();
		applicableSpeedUps = new Dictionary<string, List<ItemManifestVO>>();
		speedUpEffects = new Dictionary<string, float>();
		ItemManifestVO vo;
		// Store entries are indexed first because the sorted_items loop looks names up in this
		// index. A listed name that is missing from it adds a null entry.
		foreach(KeyValuePair<string, object> item in dic["store"] as Dictionary<string, object>) {
			vo = new ItemManifestVO(item.Value as Dictionary<string, object>);
			itemsByName[item.Key] = vo;
		}
		foreach(KeyValuePair<string, object> item in dic["sorted_items"] as Dictionary<string, object>) {
			string shopTab = item.Key;
			items[shopTab] = new List<ItemManifestVO>();
			foreach(string itemName in item.Value as System.Array) {
				items[shopTab].Add(GetItemManifestByName(itemName));
			}
		}
		// The speed-up steps read only itemsByName, so they do not depend on the tab changes made
		// here.
		AdjustItems();
		UpdateApplicableSpeedUps();
		UpdateSpeedUpEffects();
	}

	private void UpdateApplicableSpeedUps() {
		List<ItemManifestVO> allSps = new List<ItemManifestVO>();
		List<ItemManifestVO> marchSps = new List<ItemManifestVO>();
		List<ItemManifestVO> unitSps = new List<ItemManifestVO>();
		foreach(KeyValuePair<string, ItemManifestVO> itemByName in itemsByName) {
			ItemManifestVO item = itemByName.Value;
			if(item.type == "Items::Types::SpeedUp") {
				string target = item.ext_args["target"].ToString();
				switch(target) {
				case "all":
					allSps.Add(item);
					break;
				case "unit":
					unitSps.Add(item);
					break;
				case "march":
					marchSps.Add(item);
					break;
				}
			}
		}
		// Targets other than all, unit and march are dropped, and unit items are stored under the
		// key units.
		applicableSpeedUps["all"] = allSps;
		applicableSpeedUps["march"] = marchSps;
		applicableSpeedUps["units"] = unitSps;
	}

	private void UpdateSpeedUpEffects() {
		foreach(KeyValuePair<string, ItemManifestVO> itemByName in itemsByName) {
			ItemManifestVO item = itemByName.Value;
			if(item.type == "Items::Types::SpeedUp") {
				string type = item.ext_args["value_type"].ToString();
				float value = float.Parse(item.ext_args["value"].ToString());
				if(type == "by_percent") {
					// A percent value becomes a time multiplier: 20 percent gives 1 - 0.2 = 0.8.
					// Other value types keep the raw value and go into the list that is sorted
					// ascending below.
					value = 1f - value * 0.01f;
				}
				else {
					speedUpItems_byValue.Add(item);
				}
				speedUpEffects[item.name] = value;
			}
		}

		speedUpItems_byValue.Sort(new SpeedUpCompareByTime());
	}
	
	private void AdjustItems() {
		if(items[ItemType.resource] != null) {
			// The production tab is appended to the resource tab, so those items appear in both.
			items[ItemType.resource].AddRange(items["production"]);
		}

		// When the group-specific featured tab exists, the general featured items are appended
		// after its own, and the merged list becomes the featured tab. If that key is missing, the
		// indexer throws, the catch swallows it, and the featured tab stays as it was.
		string featuredKey = ItemType.featured + "_" + ApplicationVO.item_group;

		try
		{
			if (items[featuredKey] != null) 
			{
				if(items.ContainsKey(ItemType.featured) && items[ItemType.featured] != null)
				{
					items[featuredKey].AddRange(items[ItemType.featured]);
				}

				items[ItemType.featured] = items[featuredKey];
			}
		}
		catch(System.Exception) 
		{}
	}
}
