/*
 * Turns item manifest data into ShopItemVO views for shop tabs, dragon skill and action lists, and
 * speedup choices for a job. The single-item ItemManifestToShopItem is the hub: it caches the
 * static manifest fields per item name and recomputes owned count, buyability and usability from
 * the player's inventory on every call. The list overload runs manifest entries through
 * visibility, sale-event, blacklist and egg checks, then keeps buyable or owned items.
 * GetSpeedUpsFor ranks speedups for a job as Hashtables holding item, effect and duration before
 * converting them. The proxy is a lazily created singleton that Clear drops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Patterns;
using PrivetorUtilities;
using UnityEngine;

public class ItemProxy : Proxy
{
	public new const string NAME = "itemsProxy";
	#region private fields
	Dictionary<string, List<ItemManifestVO>> items;
	Dictionary<string, ItemManifestVO> itemsByType;
	/// <summary>
	/// Keyed by item name; entries live until ClearShopItemCache runs or the instance is cleared.
	/// </summary>
	Dictionary<string, ShopItemVO> shopItemCache;	
	/// <summary>
	/// Shop tab categories, in the order GetAllShopData and GetShopItems walk them.
	/// </summary>
	List<string> keys;

	private static ItemProxy instance = null;

	#endregion

	//Constructor
	private ItemProxy() : base(NAME){
		this.shopItemCache = new Dictionary<string, ShopItemVO>();
		this.keys = new List<string>(){
				ItemType.featured,
				ItemType.resource,
				ItemType.speedup,
				ItemType.general,
				ItemType.chest
		};
	}

	public static ItemProxy getInstance()
	{
		// Built on first call; after Clear the next call creates a new proxy with an empty cache.
		if(instance == null){
			instance = new ItemProxy();
		}
		return instance;
	}

	
	public static void Clear()
	{
		instance = null;
	}

	public void ClearShopItemCache()
	{
		this.shopItemCache = new Dictionary<string, ShopItemVO>();

	}
	
	/// <summary>
	/// Return all shop items data.
	/// </summary>
	/// <returns></returns>
	public ArrayList GetAllShopData(bool haveUseAndBuy = false, bool showAll = true)
	{
		ArrayList result = new ArrayList();
		
		for(int i = 0; i < this.keys.Count; i++)
		{
			result.Add(ItemManifestToShopItem(ItemsManifestProxy.itemsManifestVO.Items(this.keys[i]), keys[i], haveUseAndBuy, false, showAll));
		}
		
		return result;
	}

	/// <summary>
	///Return shop item by name
	/// </summary>
	/// <param name="name"></param>
	/// <param name="haveUseAndBuy"></param>
	/// <returns></returns>
	public ShopItemVO GetShopItemByName(string name, string category = "", bool haveUseAndBuy = false)
	{
		// category becomes the VO's tabType.
		ItemManifestVO manifestVO = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(name);
		return ItemManifestToShopItem (manifestVO, category, haveUseAndBuy);	
	}
	

	public bool CheckVisible(ShopItemVO shop)
	{
		if(shop == null)
		{
			return false;
		}
		
		if(!shop.visible)
		{
			return false;
		}
		
		// An item that can't be bought is still visible while the player owns at least one.
		if(!shop.buyable && 0 >= PlayerProxy.Instance.PlayerVO.GetItemQuantity(shop.name))
		{
			return false;
		}
		
		return true;
	}

	public ArrayList ItemManifestToShopItem(List<ItemManifestVO> list, string key, bool haveUseAndBuy = false, bool filterNotForSaleItems = true, bool showAll = true)
	{
		ArrayList result = new ArrayList();
		foreach(ItemManifestVO manifestVO in list)
		{
			if(!ItemsManifestProxy.itemsManifestVO.CheckVisible(manifestVO))
			{
				continue;
			}
			
			if(!ItemsManifestProxy.itemsManifestVO.CheckSaleEventVisible(manifestVO))
			{
				continue;
			}
			
			// Cached VOs are shared, so this call also updates the owned and buyable fields of any
			// copy already shown elsewhere.
			ShopItemVO shopVO = ItemManifestToShopItem(manifestVO, key, haveUseAndBuy);
			// With showAll, items that are buyable or owned are kept; otherwise only owned items
			// are kept.
			if(showAll)
			{				
				if(IsFiltered(shopVO))
				{
					continue;
				}
				if(shopVO.buyable || shopVO.ownedNum > 0)
				{
					result.Add(shopVO);
				}
			}
			else
			{
				if(IsFiltered(shopVO))
				{
					continue;
				}
				if(shopVO.ownedNum > 0)
				{
					result.Add(shopVO);
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Blacklisted items are hidden, and a dragon egg is hidden once the player holds that egg or
	/// already has a dragon of its type.
	/// </summary>
	private bool IsFiltered(ShopItemVO itemvo)
	{
		if(ManifestProxy.manifestVO.item_blacklist.Contains(itemvo.name)){
			return true;
		}
		//Filter egg 
		if(itemvo.type != null && //it exists in some conditon
			itemvo.type == "Items::Types::DragonEgg" && itemvo.ext_args != null && 
			itemvo.ext_args.dragon_type != null)
		{
			
			string dragonType = itemvo.ext_args.dragon_type.ToString();
			DragonProxy dragonProxy = Facade.RetrieveProxy("DragonProxy") as DragonProxy;
			if(PlayerProxy.Instance.PlayerVO.GetItemQuantity(itemvo.name) > 0 || dragonProxy.IsHaveDragon(dragonType))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Gets the sale price by name.
	/// </summary>
	/// <returns>The sale price by item name.</returns>
	/// <param name="name">Name.</param>
	public int GetSalePriceByItemName(string name)
	{
		// The item must exist in the manifest; the sale price is used only while on_sale is true.
		ShopItemVO shopItemVO = GetShopItemByName(name, string.Empty, false);
		if(true == shopItemVO.on_sale)
		{
			return shopItemVO.sale_price;
		}
		return shopItemVO.price;
	}


	private string GetMysteryChestDescKey(string itemName)
	{
		return "items."+itemName+".detail";
	}

	public ShopItemVO ItemManifestToShopItem(ItemManifestVO manifestVO, string key = "", bool haveUseAndBuy = false)
	{
		ShopItemVO vo = null;
		// Static manifest fields are copied once per name; later calls reuse the object, so
		// tabType and haveUseAndBuy hold whatever the most recent caller passed.
		if(shopItemCache.ContainsKey(manifestVO.name)){
			vo = shopItemCache[manifestVO.name];
		}
		else{
			vo = new ShopItemVO();
			vo.manifest = manifestVO;
			vo.name = manifestVO.name;
			vo.icon = manifestVO.icon;
			vo.type = manifestVO.type;
			vo.price = manifestVO.price;
			vo.visible = manifestVO.visible;
			vo.player_level = manifestVO.player_level;
			vo.contained_items = manifestVO.ContainedItems;
			vo.contained_eqs = manifestVO.ContainedEqs;
			vo.requirements = manifestVO.Requirements;
			vo.ext_args = manifestVO.ext_args;
			vo.title = manifestVO.title;
			vo.desc = manifestVO.desc;
			vo.toaster_use = manifestVO.toaster_use;
			// Because && binds tighter than ||, this is true when either contained dictionary is
			// non-empty.
			vo.showDtail = vo.contained_items != null && vo.contained_items.Keys.Count > 0 || 
							vo.contained_eqs != null && vo.contained_eqs.Keys.Count > 0;
			vo.showMysteryDetail = PrivetorUtilities.DI18n.Exist(GetMysteryChestDescKey(vo.name));
			if(vo.showMysteryDetail){
				vo.mysteryDetailDesc = PrivetorUtilities.DI18n.T(GetMysteryChestDescKey(vo.name));
			}
			shopItemCache[manifestVO.name] = vo;
		}
		vo.haveUseAndBuy = haveUseAndBuy;
		vo.tabType = key;

		vo.ownedNum = PlayerProxy.Instance.PlayerVO.GetItemQuantity(manifestVO.name);
		vo.unique = manifestVO.unique;
		vo.buyable = manifestVO.buyable;
		// A unique item the player already owns can't be bought again, which also turns off
		// use-and-buy.
		if(vo.buyable && vo.unique && vo.ownedNum > 0)
		{
			vo.buyable = false;
			vo.haveUseAndBuy = false;
        }
		// useable needs both the manifest flag and at least one owned; canUse ignores ownership.
		vo.useable = manifestVO.usable && vo.ownedNum > 0;
		vo.canUse = manifestVO.usable;


		return vo;
	}
	
	public ArrayList GetShopItems(bool haveUseAndBuy = false)
	{
		ArrayList result = new ArrayList();
		
		for(int i = 0; i < this.keys.Count; i++)
		{
			ArrayList itemsArray = ItemManifestToShopItem(ItemsManifestProxy.itemsManifestVO.Items(this.keys[i]), keys[i], haveUseAndBuy, true);
			//Add all items into 
			foreach(object obj in itemsArray)
			{
				// The cache returns one object per item name, so an item listed under several tabs
				// is added once, and its tabType ends as the last tab processed.
				if(!result.Contains(obj))
				{
					result.Add(obj);
				}
			}
		}
		
		return result;
	}

	public ArrayList GetSpeedUpsFor(JobVO job)
	{
		bool speedupBoost = false;
		// For a non-avamarch job that resolves to a march while the feature flag is on, only
		// by_percent speedups are kept below.
		if(job != null && job.queue != "avamarch"){
			March marchJob = job.GetMarch(CityProxy.GetInstance().City);
			if(marchJob != null && ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.MARCH_SPEED_UP)){
				speedupBoost = true;
			}
		}
		ArrayList itemHashArray;

		if(job != null && job.RemainingTime() > 0)
		{			
			// get all eligible speedups for current job type
			List<Hashtable> allItems = 
				GetSpeedupsByJobType(job.queue == "avamarch" ? "avamarch" : "all", job);
			
			// filter the item list to include only best speedups to sync with current remaining time best speedups
			List<Hashtable> bestItems = FilterBestSpeedups(job, allItems);
			
			// removing already added best items from item list to prevent repetition
			List<Hashtable> leftItems = RemoveObjectsFromArray(bestItems, allItems);
			
			// filter the left item list to leave only owned left speedups
			List<Hashtable> ownedItems = FilterOwnedSpeedups(leftItems);
			
			// concact best & owned items list
			List<Hashtable> eligibleItems = new List<Hashtable>();
			eligibleItems.AddRange(bestItems);
			eligibleItems.AddRange(ownedItems);
			
			// adding audit (special) items into combined item list
			List<Hashtable> output =  AddSpecialSpeedupsToItems(eligibleItems, job);
			
			// convert the list items into an arraylist with hashtables
			itemHashArray = new ArrayList(output);
		}
		else
		{
			itemHashArray = new ArrayList();
		}
		
		List<ItemManifestVO> local = new List<ItemManifestVO>();
		
		// convert the item array into ItemManifestVOs
		if(itemHashArray.Count > 0)
		{
			foreach(Hashtable item in itemHashArray)
			{
				if(speedupBoost){
					ItemManifestVO im = (ItemManifestVO)item["item"];
					if(im.ext_args.value_type == "by_percent"){
						local.Add( (ItemManifestVO)item["item"]);
					}
				}
				else{
					local.Add( (ItemManifestVO)item["item"]);
				}
			}
		}
		
		
		// The final conversion runs the list overload, so visibility, blacklist and egg filters
		// still apply, and only buyable or owned items remain.
		return ItemManifestToShopItem(local, "speedup", true, true  , true);
	}
	
	public ShopItemVO[] GetDragonSkills(string dragonType)
	{
		int[] skills = null;
		
		// dragonType must be one of the ten names below; any other value leaves skills null, and
		// the Length read throws.
		switch (dragonType){
		case "GreatDragon":
			skills = ItemConstants.GREAT_DRAGON_SKILLS;
			break;
		case "WaterDragon":
			skills = ItemConstants.WATER_DRAGON_SKILLS;
			break;
		case "NightshadeDragon":
			skills = ItemConstants.NIGHTSHADE_DRAGON_SKILLS;
			break;
		case "EarthDragon":
			skills = ItemConstants.EARTH_DRAGON_SKILLS;
			break;
		case "FireDragon":
			skills = ItemConstants.FIRE_DRAGON_SKILLS;
			break;
		case "ToxicDragon":
			skills = ItemConstants.TOXIC_DRAGON_SKILLS;
			break;
		case "FrostDragon":
			skills = ItemConstants.FROST_DRAGON_SKILLS;
			break;
		case "DarkDragon":
			skills = ItemConstants.BLACK_DRAGON_SKILLS;
			break;
		case "SilverDragon":
			skills = ItemConstants.SILVER_DRAGON_SKILLS;
			break;
		case "VoidDragon":
			skills = ItemConstants.VOID_DRAGON_SKILLS;
			break;
		}
		
		int skillNum = skills.Length;
		ShopItemVO[] result = new ShopItemVO[skillNum];
		
		for(int i = 0; i < skillNum; i++)
		{
			// Each entry of the per-dragon array is an index into DARGON_SKILLS.
			result[i] = GetShopItemByName(ItemConstants.DARGON_SKILLS[skills[i]]);
		}
		
		return result;
	}
	
	public ShopItemVO[] GetDragonActions(string dragonType)
	{
		int[] actions = null;
		
		switch (dragonType){
		case "GreatDragon":
			actions = ItemConstants.GREAT_DRAGON_ACTIONS;
			break;
		case "WaterDragon":
			actions = ItemConstants.WATER_DRAGON_ACTIONS;
			break;
		case "NightshadeDragon":
			actions = ItemConstants.NIGHTSHADE_DRAGON_ACTIONS;
			break;
		case "EarthDragon":
			actions = ItemConstants.EARTH_DRAGON_ACTIONS;
			break;
		case "FireDragon":
			actions = ItemConstants.FIRE_DRAGON_ACTIONS;
			break;
		case "ToxicDragon":
			actions = ItemConstants.TOXIC_DRAGON_ACTIONS;
			break;
		case "FrostDragon":
			actions = ItemConstants.FROST_DRAGON_ACTIONS;
			break;
		case "DarkDragon":
			actions = ItemConstants.BLACK_DRAGON_ACTIONS;
			break;
		case "SilverDragon":
			actions = ItemConstants.SILVER_DRAGON_ACTIONS;
			break;
		case "VoidDragon":
			actions = ItemConstants.VOID_DRAGON_ACTIONS;
			break;
		}
		
		int skillNum = actions.Length;
		ShopItemVO[] result = new ShopItemVO[skillNum];
		
		for(int i = 0; i < skillNum; i++)
		{
			// Actions are tagged with the dragonitems tab, unlike skills, which get an empty
			// category.
			result[i] = GetShopItemByName(ItemConstants.DARGON_ACTIONS[actions[i]], ItemType.dragonitems);
		}
		
		return result;
	}
	private List<Hashtable> RemoveObjectsFromArray(List<Hashtable> FromList, List<Hashtable> TargetList) {
		// Changes TargetList in place and returns that same list; Hashtable uses reference
		// equality, so only the exact entries from FromList are removed.
		List<Hashtable> resultList = TargetList;	
		foreach(Hashtable hash in FromList) {
			resultList.Remove(hash);
		}
		return resultList;
	}
	
	private List<Hashtable> GetSpeedupsByJobType(string jobType, JobVO job) {
		List<Hashtable> resultList = new List<Hashtable>();
		float effect;
		Dictionary<string, List<ItemManifestVO>> applSpeedUps = ItemsManifestProxy.itemsManifestVO.ApplicableSpeedUps;
		if(applSpeedUps.ContainsKey(jobType))
		{
			foreach(ItemManifestVO itemVo in applSpeedUps[jobType])
			{
				if(ItemsManifestProxy.itemsManifestVO.CheckVisible(itemVo))
				{
					effect = GetSpeedupEffect(itemVo);
					Hashtable kvpHash = new Hashtable();
					kvpHash.Add("item", itemVo);
					kvpHash.Add("effect", effect);
					// duration is the job time left after this item, as computed by
					// CalcRemainingTime.
					kvpHash.Add("duration", CalcRemainingTime(job, effect));
					resultList.Add(kvpHash);
				}
			}
		}
		return resultList;
	}
	
	private List<Hashtable> FilterBestSpeedups(JobVO job, List<Hashtable> eligibleItems) {
		List<Hashtable> source = eligibleItems;
		// Sorts the caller's list in place, so the output shares Hashtable references with
		// allItems, which lets RemoveObjectsFromArray match them by reference.
		source.Sort(new ItemComparerByEffectDesc());
		
		int numSources = source.Count;
		int lastIndex = 0;
		int remainTime = job.RemainingTime();
		
		// Scans from the end for the first entry whose effect reaches the remaining time, then
		// keeps it and everything after it. With the order [3600, 900, 300] and 600 remaining, 300
		// fails and 900 matches, so [900, 300] is kept. If nothing matches, lastIndex stays 0 and
		// every entry is kept.
		for(int i = numSources - 1; i >= 0; i--)
		{
			// get current effect of current item
			int currentEffect = Convert.ToInt32(source[i]["effect"]);
			
			// check if remaningTime has been covered
			if(currentEffect >= remainTime)
			{
				lastIndex = i;
				break;
			}
		}
		
		List<Hashtable> output = source.GetRange(lastIndex, numSources - lastIndex);
		
		return output;
	}
	
	private List<Hashtable> FilterOwnedSpeedups(List<Hashtable> leftItems)
	{
		PlayerVO playerVo = PlayerProxy.Instance.PlayerVO;
		List<Hashtable> result = leftItems.FindAll((Hashtable itemHash) => 
		{
			string itemName = (itemHash["item"] as ItemManifestVO).name;
			return playerVo.GetItemQuantity(itemName) > 0;
		});
		
		// Owned speedups that were not among the best are listed after them, sorted with the
		// ascending comparer.
		result.Sort(new ItemComparerByEffectAsc());
		return result;
	}
	
	private List<Hashtable> AddSpecialSpeedupsToItems(List<Hashtable> eligibleItems, JobVO job)
	{
		// Adds the queue-specific list onto eligibleItems in place; for avamarch this list was
		// already the starting list, so it is skipped.
		List<Hashtable> specialSpeedup =  GetSpeedupsByJobType(job.queue, job);
		List<Hashtable> output = eligibleItems;
		if(job.queue != "avamarch" && specialSpeedup != null)
		{
			foreach(Hashtable spcItem in specialSpeedup)
			{
				output.Add(spcItem);
			}
		}
		return output;
	}
	
	private float GetSpeedupEffect(ItemManifestVO itemVo)
	{
		return ItemsManifestProxy.itemsManifestVO.SpeedUpEffects[itemVo.name];
	}
	
	private int CalcRemainingTime(JobVO job, float curItemEffect)
	{
		int rt;
		// An effect below 1 acts as a fraction: 1000 remaining with 0.25 gives ceil(250) = 250.
		// Otherwise the effect is subtracted: 1000 - 300 = 700, never below 0.
		if(curItemEffect < 1)
		{
			rt = Convert.ToInt32(Math.Ceiling(job.RemainingTime() * curItemEffect));
		}
		else
		{
			rt = Math.Max(0, job.RemainingTime() - Convert.ToInt32(curItemEffect));
		}
		return rt;
	}
	
	public Dictionary<string, string> GetArmorByType(string armorType)
	{
        Dictionary<string, string> iconKeyDict = new Dictionary<string, string>();
        iconKeyDict["helmet"] = "greatdragonhelmet";
		iconKeyDict["body"] = "greatdragonbodyarmor";
		iconKeyDict["claw"] = "greatdragonclawguards";
		iconKeyDict["tail"] = "greatdragontailguard";
		iconKeyDict["random"] = "Random";
		
        Dictionary<string, string> infoDict = new Dictionary<string, string>();
		// armorType must be helmet, body, claw, tail or random; any other key throws, and the
		// localized title and desc come from items.<key>.name and .description.
		infoDict["name"] = iconKeyDict[armorType];
		infoDict["title"] = DI18n.T("items." + iconKeyDict[armorType] + ".name");
		infoDict["desc"] = DI18n.T("items." + iconKeyDict[armorType] + ".description");
		infoDict["ico"] = iconKeyDict[armorType];
		
		return infoDict;
	}
}
