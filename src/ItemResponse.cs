/*
 * Response for using an item. Its result holds an ItemUsedResult plus the player. The nested
 * classes describe the parts of that result, such as chest equipment, jobs, cities and upgrade
 * data.
 */
using System;
using System.Collections.Generic;

public class ItemResponse : BaseVO
{
	public ItemResult result;

	/// <summary>
	/// Shortcut to result.item_response.cities. It throws NullReferenceException if result or
	/// item_response is null.
	/// </summary>
	public IList<CityDetail> cities
	{
		get
		{
			return result.item_response.cities;
		}
	}

	/** Modules  **/

	//战报中使用的解析类
	public class Chest_equipment
	{
		public String id;
		public String city;
		public int city_id;
		public int player_id;
		public int dragon_type_id;
		public String dragon_type;
		public int armor_type_id;
		public int prefix_id;
		public int prefix_quality;
		public int suffix_id;
		public int suffix_quality;
		public float ranged_attack;
		public float melee_attack;
		public int defense;
		public int life;
		public int range;
		public int speed;
		public int load;
		public DragonExtendData json_data;		
		public String armor_type;

		/// <summary>
		/// Declares no members, so json_data holds no fields of its own.
		/// </summary>
		public class DragonExtendData
		{

		}
	}	

	public class ItemResult//非战报使用
	{
		public ItemUsedResult item_response;
		public PlayerVO player;
	}
	
	public class ItemUsedResult//战报、非战报共用结果类
	{
		public String type;
		public int id;
		public int x;
		public int y;
		public String name;
		public JobVO job;
		public List<JobVO> jobs;

		public CityDetail[] cities;

		public Dictionary<String, int> chest_items;
		public List<DragonArmor> chest_equipments;
		public GreatDragon great_dragon;

		public List<List<List<int>>> generals_added;

		public CityDetail.AssistantVO general_slot;

		public PlayerVO player;

		public DragonQuestUseItemVO dragon_quest;

		public List<TroopUpgradeProxy.BatchUpgradeInfo> batch_upgrade_infos;
		public int actual_quantity;
		public int might;
		public bool success;
		public TroopUpgradeProxy.TroopUpgradeInfoResponse upgrade_info;
		public Dictionary<int, int> dragon_feed;
	}
}
