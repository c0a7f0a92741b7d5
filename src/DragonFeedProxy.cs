/*
 * PureMVC proxy that holds dragon feeding state and talks to the server for feeding, upgrading,
 * buying food and raising skills. The seeding methods store server dictionaries in DragonExtVO
 * statics, which DragonDetailsVO reads. SeedDragon selects a dragon type, and CurrentDragon lazily
 * resolves it from DragonList, which rebuilds details from the city's dragons and the level table.
 * Each server callback reseeds the statics, syncs the city dragon, sends notifications and passes
 * level-up messages to CheckLevelUp. The food and level tables are read from the manifest once and
 * cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivetorUtilities;
using KBN.DataTable;
using PureMVC.Patterns;
using UnityEngine;

public class DragonFeedProxy : Proxy
{
	/// <summary>
	/// Numeric entry points; SaveEnterDragonFeedBI sends whichever value it gets as the entry_point
	/// string.
	/// </summary>
	public const int DRAGON_FEED_CITY_BUILDING = 0;

	public const int DRAGON_FEED_DRAGON_LIST = 1;

	public const int DRAGON_FEED_ARENA = 2;
	
	public const int DRAGON_FEED_ACTIVITY = 3;

	public const string NAME = "DragonFeedProxy";
	
	public static int CurrentEnterDragonFeedBI;

	private string dragonType;
	private DragonDetailsVO _currentDragon;
	private List<DragonFoodVO> _foodList;
	private List<DragonLevelTemplateVO> _dragonLevelList;
	private List<DragonDetailsVO> _dragonList;

	public DragonFeedProxy() : base(NAME)
	{
	}

	/// <summary>
	/// Resets the entry point to -1 and nulls several DragonExtVO dictionaries, so values from an
	/// earlier registration are not read as current.
	/// </summary>
	public override void OnRegister()
	{
		CurrentEnterDragonFeedBI = -1;
		DragonExtVO.DragonExp = null;
		DragonExtVO.DragonLevel = null;
		DragonExtVO.DragonFeed = null;
		DragonExtVO.DragonSkillLevels = null;
		DragonExtVO.DragonSkillLevel = null;
		DragonExtVO.DragonFeedBoughtTime = null;
	}
	
	
	/// <summary>
	/// Posts a log record nested under "log" and ignores the response. It reads
	/// CurrentDragon.dragonType, so a dragon must already be seeded and resolvable.
	/// </summary>
	public void SaveEnterDragonFeedBI(int entry_point)
	{
		var puzzle = new Dictionary<string, IDictionary<string, string>>();
		
		var metaArgs = new Dictionary<string, string>();
		metaArgs.Add("naid", GameSettings.GetNaID());
		metaArgs.Add("mobile_id", ApplicationVO.mobileID);
		metaArgs.Add("type", "dragon_feed");
		metaArgs.Add("entry_point", entry_point.ToString());
		metaArgs.Add("dragon_type", CurrentDragon.dragonType);
		
		puzzle.Add("log", metaArgs);
		

		((DefaultServerConnection)DServerConnection.instance).Post<BaseVO>("log?naid=" + GameSettings.GetNaID(), puzzle, delegate(BaseVO response)
		{
		}, null, false, false, false);
	}
	
	
	/// <summary>
	/// Stores the server dictionary reference itself. Later reads by DragonDetailsVO see exactly
	/// this object until the next seed replaces it.
	/// </summary>
	public void SeedPostLoginDragonExp(Dictionary<int, int> dragon_exp)
	{
		DragonExtVO.DragonExp = dragon_exp;
	}
	
	public void SeedPostLoginDragonLevel(Dictionary<int, int> dragon_level)
	{
		DragonExtVO.DragonLevel = dragon_level;
	}

	public void SeedPostLoginFood(Dictionary<int, int> dragon_feed)
	{
		DragonExtVO.DragonFeed = dragon_feed;
	}
	public void SeedPostLoginSkillLevels(Dictionary<int, int[]> dragon_skills)
	{
		DragonExtVO.DragonSkillLevels = dragon_skills;
	}
	
	/// <summary>
	/// Only replaces skill arrays for dragon ids already present. On a new realm the login seeds
	/// no DragonSkillLevels (the battle skills go to DragonSkillProxy), and there is none to replace.
	/// </summary>
	public void SeedArenaSkillLevels(Dictionary<int, int[]> dragon_skills)
	{
		if (DragonExtVO.DragonSkillLevels == null)
		{
			return;
		}
		foreach (var kv in dragon_skills)
		{
			if (DragonExtVO.DragonSkillLevels.ContainsKey(kv.Key))
			{
				DragonExtVO.DragonSkillLevels[kv.Key] = kv.Value;
			}
		}
	}
	
	public void SeedPostLoginSkillLevel(Dictionary<int, int> dragon_skill)
	{
		DragonExtVO.DragonSkillLevel = dragon_skill;
	}
	
	public void SeedPostLoginSkillExps(Dictionary<int, int[]> dragon_skill_exps)
	{
		DragonExtVO.DragonSkillExps = dragon_skill_exps;
	}
	
	public void SeedPostLoginSkillExp(Dictionary<int, int> dragon_skill_exp)
	{
		DragonExtVO.DragonSkillExp = dragon_skill_exp;
	}

	
	public void SeedPostLoginFoodBoughtTime(Dictionary<int, int> dragon_feed_bought_time)
	{
		DragonExtVO.DragonFeedBoughtTime = dragon_feed_bought_time;
	}
	public void SeedPostLoginFoodPriceChange(Dictionary<int, bool> dragon_feed_price_change)
	{
		DragonExtVO.DragonFeedPriceChange = dragon_feed_price_change;
	}
	public void PostLoginDataReady()
	{
		SendNotification("dragonfeeddataready");
	}

	/// <summary>
	/// Drops the cached dragon so the next CurrentDragon access resolves the new type.
	/// </summary>
	public void SeedDragon(string dragonType)
	{
		_currentDragon = null;
		this.dragonType = dragonType;
	}

	public void SeedDragonKeep(DragonkeepVO dragonKeepVO)
	{

	}

	public List<DragonFoodVO> FoodList
	{
		get
		{
			// Food entries for ids 1 to ObjCount are built once and reused. ProcessFood later
			// writes canEat and DisplayNum onto these same objects, so those values carry over
			// between calls.
			if (_foodList == null)
			{
				_foodList = new List<DragonFoodVO>();
				DataTable table = ManifestProxy.manifestVO.dragonFoodTable;
				for (int i = 1; i <= DragonFoodTemplateVO.ObjCount; i++)
				{
					DragonFoodVO vo = new DragonFoodVO();
					vo.template = table.GetItem<DragonFoodTemplateVO>(new string[] {
						i.ToString()
					});
					_foodList.Add(vo);
				}
			}
			return _foodList;
		}
	}

	public List<DragonLevelTemplateVO> DragonLevelList
	{
		get
		{
			// Built once from the level table; items that are not DragonLevelTemplateVO are
			// skipped.
			if (_dragonLevelList == null)
			{
				_dragonLevelList = new List<DragonLevelTemplateVO>();
				DataTable table = ManifestProxy.manifestVO.dragonLevelTable;
				table.Each(delegate(IDataItem obj)
				{
					DragonLevelTemplateVO vo = obj as DragonLevelTemplateVO;
					if (vo != null)
					{
						_dragonLevelList.Add(vo);
					}
				});
			}
			return _dragonLevelList;
		}
	}

	public void ClearDragonList()
	{
		if(_dragonList != null)
		{
			_dragonList.Clear();
			_dragonList = null;
		}
	}

	public List<DragonDetailsVO> DragonList
	{
		get
		{
			// A new list is built on every access, so the instance cached in CurrentDragon is not
			// the same object as the entries from a later DragonList call.
			_dragonList = new List<DragonDetailsVO>();
			List<GreatDragon> dragons = CityProxy.instance.City.Dragons;
			// Created here so the level write below never hits a null dictionary.
			if (DragonExtVO.DragonLevel == null) {
				DragonExtVO.DragonLevel = new Dictionary<int, int>();
			}
			for (int i = 0; i < dragons.Count; i++)
			{
				GreatDragon dragon = dragons[i];
				// Only dragons at level 2 or higher get details, but every city dragon's level is
				// written into DragonLevel, overwriting any server-seeded value for that id.
				if (dragon.level >= 2)
				{
					DragonDetailsVO dragonDetails = new DragonDetailsVO();
					dragonDetails.dragonType = dragon.type;
					// Each dragon keeps only the level rows whose dragon_id matches its own ID.
					dragonDetails.template = DragonLevelList.FindAll(delegate(DragonLevelTemplateVO template) { return template.dragon_id == dragonDetails.ID; });
					_dragonList.Add(dragonDetails);
				}
				DragonExtVO.DragonLevel[DragonConstants.DRAGON_IDS[dragon.type]] = dragon.level;
			}

			return _dragonList;
		}
	}

	public DragonDetailsVO CurrentDragon
	{
		get
		{
			// If no dragon matches, for example one below level 2, the field stays null and the
			// search runs again on each access.
			if (_currentDragon == null)
			{
				_currentDragon = DragonList.Find(delegate(DragonDetailsVO dragon)
				{
					return dragon.dragonVO.type == this.dragonType;
				});
			}
			return _currentDragon;
		}
	}

	/// <summary>
	/// True only when some food count is positive, the current dragon is not injured, and no dialog
	/// is open. CurrentDragon must resolve, or the injury check throws.
	/// </summary>
	public bool ReadyForFTE()
	{
		bool hasFood = false;
		if (DragonExtVO.DragonFeed != null)
		{
			foreach (var kv in DragonExtVO.DragonFeed)
			{
				if (kv.Value > 0)
				{
					hasFood = true;
					break;
				}
			}
		}
		DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		return hasFood && !CurrentDragon.dragonVO.IsInjured && !dialogsProxy.HasOpenedDialog;
	}

	public class UpgradeResponse : BaseVO
	{
		public class UpgradeResponseResult
		{
			public Dictionary<int, int> dragon_exp;
			public Dictionary<int, int> dragon_level;
			public Dictionary<string, int> items;

			public LevelupMessage[] levelup_message;
			public Dictionary<int, int[]> dragon_skills;
		}

		public UpgradeResponseResult result;
	}
	
	public void UpgradeDragon(int dragon_id)
	{
		// Captured before the request, because the callback reseeds DragonExtVO and CurrentLevel
		// then returns the new level.
		int oldLevel = CurrentDragon.CurrentLevel;
		DServerConnection.instance.Post<UpgradeResponse>("dragon/upgrade/" + dragon_id, new Dictionary<string, string>(), delegate(UpgradeResponse response)
		{
			SeedPostLoginDragonExp(response.result.dragon_exp);
			SeedPostLoginDragonLevel(response.result.dragon_level);
			SeedPostLoginSkillLevels(response.result.dragon_skills);
			PlayerProxy.Instance.PlayerVO.UpdateItems(response.result.items);
			
			// Copies the new level into the city dragon, and the transform from the template row
			// at that new level.
			GreatDragon cityDragon = CityProxy.instance.City.GetDragonByType(CurrentDragon.dragonType);
			cityDragon.level = CurrentDragon.CurrentLevel;
			cityDragon.transform = CurrentDragon.transform;
			
			SendNotification("dragonfeedupgradecomplete");
			
			// Player exp is the level squared times ten, computed in long. For example, new level
			// 12 gives 1440.
			var exp = (long)cityDragon.level * cityDragon.level * 10;
			var data = new System.Collections.Generic.Dictionary<string, long>();
			data["dragon"] = DragonConstants.DRAGON_IDS[CurrentDragon.dragonType];
			data["old"] = oldLevel;
			data["exp"] = exp;
			SendNotification("dragon_level_up", data);
			SendNotification("PLAYER_EXP_GAIN", exp);
			
			CheckLevelUp(response.result.levelup_message);
		}, null, true, true, false);
	}

	public List<DragonFoodVO> GetFoodsByDragonType(string dragonType)
	{
		int currentLevel = CurrentDragon.CurrentLevel;
		// Owned foods whose min_level–max_level range contains the current level are edible; the
		// rest are kept but marked inedible. For example, at level 15 a 10–20 food is edible.
		// Edible stacks come first in the returned list.
		List<DragonFoodVO> foodList = FoodList.FindAll(delegate(DragonFoodVO food) { return food.Num > 0 && (currentLevel >= food.template.min_level && currentLevel <= food.template.max_level); });
		List<DragonFoodVO> cantEatList = FoodList.FindAll(delegate(DragonFoodVO food) { return food.Num > 0 && !(currentLevel >= food.template.min_level && currentLevel <= food.template.max_level); });
		ProcessFood(foodList, true);
		ProcessFood(cantEatList, false);
		foodList.AddRange(cantEatList);
		return foodList;
	}

	/// <summary>
	/// Marks each food, sorts by template exp from highest to lowest, then splits counts into
	/// stacks of 20. Num 45 becomes two clones showing 20 plus the original showing 5. Num 40
	/// becomes two clones, and the original is not added. List.Sort is not stable, so equal-exp
	/// foods may swap order.
	/// </summary>
	private void ProcessFood(List<DragonFoodVO> foodList, bool canEat)
	{
		foreach (DragonFoodVO food in foodList)
		{
			food.canEat = canEat;
		}
		foodList.Sort(delegate(DragonFoodVO x, DragonFoodVO y) 
		{     
            if (x.template.exp < y.template.exp) return 1; 
            else if (x.template.exp == y.template.exp) return 0; 
            else return -1;
		});
		List<DragonFoodVO> splitedList = new List<DragonFoodVO>();
		foreach (DragonFoodVO food in foodList)
		{
			int bigLoop = food.Num / 20;
			int smallLoop = food.Num % 20;
			for (int i = 0; i < bigLoop; i++)
			{
				DragonFoodVO foodClone = food.Clone();
				foodClone.DisplayNum = 20;
				splitedList.Add(foodClone);
			}
			if (smallLoop != 0)
			{
				food.DisplayNum = smallLoop;
				splitedList.Add(food);
			}
		}
		foodList.Clear();
		foodList.AddRange(splitedList);
	}
	public class FeedResponse : BaseVO
	{
		public class FeedResponseResult
		{
			public Dictionary<int, int> dragon_exp;
			public Dictionary<int, int> dragon_level;
			public Dictionary<int, int> dragon_feed;
			public Dictionary<int, int[]> dragon_skills;
			public int exp;

			public LevelupMessage[] levelup_message;
		}

		public FeedResponseResult result;
	}
	public void FeedDragon(int dragon_id, int dragon_feed_id, int quantity, Action callBack)
	{
		DServerConnection.instance.Post<FeedResponse>("dragon/feed/" + dragon_id + "/" + dragon_feed_id + "/" + quantity, new Dictionary<string, string>(), delegate(FeedResponse response)
		{
			// Old level and exp are read before the reseed below replaces the dictionaries.
			int oldDragonLevel = CurrentDragon.CurrentLevel;
			int oldDragonExp = CurrentDragon.CurrentExp;
			int newDragonLevel = response.result.dragon_level[CurrentDragon.ID];
			int newDragonExp = response.result.dragon_exp[CurrentDragon.ID];
			int levelExp = 0;
			// Adds totalExp for each level gained. From level 5 to 7, rows 6 and 7 are added. If
			// the old exp was 300, the new exp 50, and rows 6 and 7 sum to 900, then expDiff = 50
			// + 900 − 300 = 650.
			for (int i = oldDragonLevel; i < newDragonLevel; i++)
			{
				levelExp += CurrentDragon.template.Find(delegate(DragonLevelTemplateVO vo) { return vo.level == (i + 1); }).totalExp;
			}
			int levelDiff = newDragonLevel - oldDragonLevel;
			int expDiff = (newDragonExp + levelExp) - oldDragonExp;
			
			// Fetched before reseeding; the level is assigned from the response value below.
			GreatDragon cityDragon = CityProxy.instance.City.GetDragonByType(CurrentDragon.dragonType);
			
			SeedPostLoginDragonExp(response.result.dragon_exp);
			SeedPostLoginDragonLevel(response.result.dragon_level);
			SeedPostLoginFood(response.result.dragon_feed);
			SeedPostLoginSkillLevels(response.result.dragon_skills);
			// The delta is taken before PlayerVO.exp is overwritten.
			long playerExp = response.result.exp - PlayerProxy.Instance.PlayerVO.exp;
			PlayerProxy.Instance.PlayerVO.exp = response.result.exp;
			cityDragon.level = newDragonLevel;
			// Transform and skill levels are refreshed only when at least one level was gained.
			if (levelDiff > 0)
			{
				cityDragon.transform = CurrentDragon.transform;
				DragonSkillProxy dragonSkillProxy = Facade.RetrieveProxy("DragonSkillProxy") as DragonSkillProxy;
				dragonSkillProxy.RefreshDragonSkillLevel(response.result.dragon_skills);
			}


			
			if (levelDiff > 0)
			{
				var data = new System.Collections.Generic.Dictionary<string, long>();
				data["dragon"] = DragonConstants.DRAGON_IDS[CurrentDragon.dragonType];
				data["old"] = oldDragonLevel;
				data["exp"] = playerExp;
				SendNotification("dragon_level_up", data);
				
				// Only calculate how much player exp needed for the new level after level up happened
				long levelUpBaseExp = newDragonLevel;
				long levelUpExp = 0;
				// Sums i² × 10 over each level gained. From 5 to 7 that is 360 + 490 = 850. This
				// value goes to PLAYER_EXP_GAIN, while the dragon_level_up data carries the server
				// delta playerExp.
				for (int i = oldDragonLevel + 1; i <= levelUpBaseExp; i++)
					levelUpExp += i * i * 10;
				SendNotification("PLAYER_EXP_GAIN", levelUpExp);
			}
			SendNotification("UPDATE_DRAGON_FOOD");
			var paras = new Dictionary<string, object>();
			paras["exp"] = expDiff.ToString();
			// The toaster shows expDiff, the dragon exp gained including levels crossed.
			var message = DI18n.T("toaster.dragonfeedexp", paras);
			ShowToaster(message);
			// The caller's callback runs before level-up handling.
			if (callBack != null)
			{
				callBack();
			}
			CheckLevelUp(response.result.levelup_message);
		}, null, true, true, false);
	}

	private void ShowToaster(string message)
	{
		ToasterProxy toasterProxy = Facade.RetrieveProxy("toaster") as ToasterProxy;
		toasterProxy.ShowMessage(message, "toaster_i", false);
	}

	public class BuyFeedResponse : BaseVO
	{
		public class BuyFeedResponseResult
		{
			public Dictionary<int, int> dragon_feed_bought_time;
			public Dictionary<int, int> dragon_feed;
			public Dictionary<int, bool> dragon_feed_price_change;
		}

		public BuyFeedResponseResult result;
	}

	public void BuyDragonFood(int dragon_feed_id, int amount)
	{
		// On success, replaces the bought-time, food count and price-change dictionaries, then
		// notifies with true.
		DServerConnection.instance.Post<BuyFeedResponse>("dragon/buy_feed/" + dragon_feed_id, new Dictionary<string, string>(), delegate(BuyFeedResponse response)
		{
			SeedPostLoginFoodBoughtTime(response.result.dragon_feed_bought_time);
			SeedPostLoginFood(response.result.dragon_feed);
			SeedPostLoginFoodPriceChange(response.result.dragon_feed_price_change);
			bool isBuySuccess = true;
			SendNotification("UPDATE_DRAGON_FOOD", isBuySuccess);
		}, null, true, true, false);
	}

	/// <summary>
	/// pos is one-based: it is stored at index pos − 1 in the per-dragon arrays, and position 1 is
	/// also mirrored into the single-value DragonSkillLevel and DragonSkillExp dictionaries.
	/// </summary>
	public void UpgradeDragonSkill(string dragon_id, int qty, int pos)
	{
		var data = new Dictionary<string, string>();
		data.Add("dragon_id", dragon_id);
		data.Add("quantity", qty.ToString());
		data.Add("position", pos.ToString());
		DServerConnection.instance.Put<SkillLvUpResponse>("dragon_arenas/add_dragon_skill_exp.json", data, delegate(SkillLvUpResponse response) {
			if (response.result.success)
			{
				PlayerProxy.Instance.PlayerVO.UpdateItems(response.result.items);
				int old_skill_level = 1;
				DragonDetailsVO currentDragon = (ApplicationFacade.Instance.RetrieveProxy(DragonFeedProxy.NAME) as DragonFeedProxy).CurrentDragon;
				// Skill levels are updated only when DragonSkillLevel exists. An id with no array
				// gets a four-slot array before updateArray writes the new level.
				if (DragonExtVO.DragonSkillLevel != null)
				{
					// The old level is read before the update, so the comparison below detects a
					// level gained.
					old_skill_level = currentDragon.getSkilllLevelByPos(pos - 1);
					if (!DragonExtVO.DragonSkillLevels.ContainsKey(CurrentDragon.ID))
						DragonExtVO.DragonSkillLevels[CurrentDragon.ID] = new int[4];
					if (pos == 1)
						DragonExtVO.DragonSkillLevel[CurrentDragon.ID] = response.result.skill_level;
					int[] skillLevels = DragonExtVO.DragonSkillLevels[CurrentDragon.ID];
					DragonExtVO.DragonSkillLevels[CurrentDragon.ID] = DragonExtVO.updateArray(skillLevels, pos - 1, response.result.skill_level);
				}
				if (DragonExtVO.DragonSkillExp != null)
				{
					if (!DragonExtVO.DragonSkillExps.ContainsKey(CurrentDragon.ID))
						DragonExtVO.DragonSkillExps[CurrentDragon.ID] = new int[4];
					if (pos == 1)
						DragonExtVO.DragonSkillExp[CurrentDragon.ID] = response.result.skill_exp;
					int[] skillexps = DragonExtVO.DragonSkillExps[CurrentDragon.ID];
					DragonExtVO.DragonSkillExps[CurrentDragon.ID] = DragonExtVO.updateArray(skillexps, pos - 1, response.result.skill_exp);

				}

				// The notification and toaster fire only when the skill level rose; otherwise only
				// the info-update notification is sent.
				if (response.result.skill_level > old_skill_level)
				{
					SendNotification("dragonfeedskillupcomplete");

					privetor.DragonSkillValueVO skillValues = (ApplicationFacade.Instance.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO.dragonSkillValueVO;
					ToasterProxy toasterProxy = Facade.RetrieveProxy("toaster") as ToasterProxy;
					var paras = new Dictionary<string, object>();
					paras["skill_name"] = DI18n.T(DragonConstants.GetSkillName(CurrentDragon.ID));
					// The name key gets "0" plus the position for positions above 1, and for
					// DarkDragon at position 1. For example, position 3 appends "03".
					if (pos > 1)
					{
						paras["skill_name"] = DI18n.T(DragonConstants.GetSkillName(CurrentDragon.ID) + "0" + pos);
					}
					else if (CurrentDragon.dragonType == "DarkDragon")
					{
						paras["skill_name"] = DI18n.T(DragonConstants.GetSkillName(CurrentDragon.ID) + "0" + pos);
					}
					paras["skill_level"] = response.result.skill_level;
					// The toaster shows the gain in add_might between the new level and the one
					// before. At level 1 the previous value counts as 0.
					int lastPower = response.result.skill_level - 2 < 0 ? 0 : skillValues.dragon_skill_values[CurrentDragon.ID - 1].dragon[response.result.skill_level - 2].add_might;
					paras["power"] = skillValues.dragon_skill_values[CurrentDragon.ID-1].dragon[response.result.skill_level - 1].add_might - lastPower;
					toasterProxy.ShowMessage(DI18n.T("toaster.dragon.skill_up",paras), "toaster_i", false);
					CheckLevelUp(response.result.levelup_message);
				}
				else
				{
					SendNotification("dragonpvpskillupgradeinfoupdate");
				}
			}
			
		}, delegate(ErrorVO error) {
		}, true, true);
	}

	/// <summary>
	/// Stores the new messages even when they are null. PlayerProxy.CheckLevelUp runs only when the
	/// first message's level differs from the one stored before, so a repeated level does not
	/// trigger it again.
	/// </summary>
	public void CheckLevelUp(LevelupMessage[] levelup_message)
	{
		PlayerVO playerVO = PlayerProxy.Instance.PlayerVO;
		int oldLevel = playerVO != null && playerVO.levelup_message != null && playerVO.levelup_message.Length > 0 ? playerVO.levelup_message[0].level : 0;
		playerVO.levelup_message = levelup_message;
		if (playerVO.levelup_message != null && playerVO.levelup_message.Length > 0 && playerVO.levelup_message[0].level != oldLevel)
		{
			PlayerProxy.Instance.CheckLevelUp();
		}
	}
	
	public List<DragonFoodVO> GetShopItems()
    {
        List<DragonFoodVO> shopItemList = new List<DragonFoodVO>();
		
		ItemProxy itemProxy = Facade.RetrieveProxy("itemsProxy") as ItemProxy;
		System.Collections.ArrayList tmpList = itemProxy.GetShopItems(true);		
		foreach (ShopItemVO item in tmpList)
		{			
			// Includes owned DragonFeedBundle items, plus any item whose ext_args.show_shops lists
			// "dragon shop", each wrapped in a DragonFoodExVO.
			if ((item.type == "Items::Types::DragonFeedBundle" && item.ownedNum > 0) || (item.ext_args != null && item.ext_args.show_shops != null && item.ext_args.show_shops.Contains("dragon shop")))
			{					
				DragonFoodExVO dfvo = new DragonFoodExVO();
				dfvo.itemTemplate = item;
				shopItemList.Add(dfvo);
			}
		}
		
        return shopItemList;
    }
}
