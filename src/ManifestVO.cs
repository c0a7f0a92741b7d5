/*
 * Holds the game's static configuration, built in one pass by InitProtoData from a ProtoManifest
 * and then read through lookup fields and getters. InitProtoData calls private Init methods in a
 * set order, and some of them read what earlier ones built: the troop and troop-advance switch
 * steps need switches, the ruby mine config needs the ruby mine switches, and the dragon
 * high-level link needs the dragon level table. Most Init methods replace their collection on each
 * call, but city_troops, city_troopupgrades and city_troopadvs are created only when null and so
 * keep entries across repeated loads.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using UnityEngine;
using privetor;

public class ManifestVO : BaseVO
{
	public enum PVEType {
		CAMPAIGN = 0,
		ANTHROPUS_CAMP = 1,
		WILD = 2,
		WILDBOSS = 3
	}

	// MOlDEDU-7558 兼容属性,全部采用静态拷贝方式.
	public bool? open_alliance_request = false;//是否开放联盟建造大厅.
	public bool? open_alliance_gift = false;//是否开放联盟礼包.
	public int alliance_request_cool_down = 15;//友军召唤冷却时间.
	public bool? user_survey_enabled = false;

    /// <summary>
    /// Keyed by unit type; filled by InitTroops, and an existing entry of the same type is
    /// overwritten.
    /// </summary>
    public Dictionary<string,TroopManifestVO>	 city_troops;
    /// <summary>
    /// Rebuilt on each InitTroops call; it holds a single key, the lowercased
    /// CityTypeConstants.CAPITAL, which maps to every troop in input order.
    /// </summary>
    public Dictionary<string, List<TroopManifestVO>> city_troops_list;	// 按城镇分类TroopManifestVO IList
    public Dictionary<string,TroopUpgradeManifestVO>    city_troopupgrades;		// 以兵种名查找TroopInfo
    public Dictionary<string, TroopAdvManifestVO> city_troopadvs;
    public List<TroopUpgradeManifestVO> city_troopupgrades_list; // TroopInfo列表 没啥用
	/// <summary>
	/// Keyed by tier number; stays empty unless the TROOP_TIER feature flag is on when InitTroops
	/// runs.
	/// </summary>
	public Dictionary<int, TroopTierVO> city_trooptiers;
	/// <summary>
	/// Distinct tier numbers in descending order, for example tiers 1, 3, 3, 2 become [3, 2, 1].
	/// </summary>
	public List<int> city_trooptiers_list;
    public Dictionary<string,BuildingManifestVO> buildings;
    public Dictionary<string, ResearchManifestVO> researchesDic;	// 科技
    public List<ResearchManifestVO> researchsList;	// 科技
    public IDictionary<string, IList<QuestVO>> quests = null;	// 任务
	/// <summary>
	/// Builds a new flat dictionary on every read by walking all quest types, so callers should
	/// cache it; it needs InitQuests to have run, and Add throws if two quests in any types share a
	/// name.
	/// </summary>
	public IDictionary<string, QuestVO> AllQuests{
		get{
			var list = new Dictionary<string, QuestVO>();
			foreach(var kv in quests)
			{
				foreach(var d in kv.Value)
				{
					list.Add(d.name, d);
				}
			}
			return list;
		}
	}
    // 目前推荐任务全类型下的, 如果以后限制的话需要按类型返推需要修改
    public string[] recommended_quests = null;
    
    //龙
    public Dictionary<string, List<DragonManifestVO>> dragons;
    public TroopRecoverySettings troop_recovery_settings;
    public Dictionary<string, string[]> permissions;// 权限
    public int alliance_member_limit;// 联盟成员上限
    public int multiplier;
    public int server_type;
    public double garrison_boost; // 城防增幅
	public bool split_test_opening = false;			// 看起来没用
    /// <summary>
    /// Keys start at 1, one per value in the order the manifest lists them.
    /// </summary>
    public Dictionary<int, long> level_for_mights; // 城市等级对应军力
	public Dictionary<string, ConstantsVO> switches;
	public Dictionary<string, ConstantsVO> constants;
	public Dictionary<string, System.Object> common;
	// 装备稀有度颜色映射
	public ConstantsVO armor_rarity_colors;
	// 文件拆分测试
	public bool manifest_split_test;
	public bool item_split_test;
	public bool locale_split_test;

	//测速礼包
	public bool dynamic_instant_train;
	public bool open_samsung_gift;
	public bool open_sony_gift;

	// appRater
	public bool blue_light;
	public bool player_level_6;
	public bool join_alliance;
	public bool login_privetor;

	public ArenaVO arenaVO;

	//龙技能相关
	public DragonSkillValueVO dragonSkillValueVO;

	public Dictionary<string, WildnessProductionVO> wildnessProductions;

	public Dictionary<string, DI18nParamsVO> DI18nParams;


	/// <summary>
	/// Created up front so lookups work before InitPVERecommendedTroops runs; for each type the
	/// outer list is indexed by level and each inner list is one recommended troop set.
	/// </summary>
	public IDictionary<PVEType, IList<IList<TroopVO>>> PVERecommendedTroops = 
		new Dictionary<PVEType, IList<IList<TroopVO>>>();

    public int[][] alliance_request_limitation;

    public AllianceGiftManifestVO giftManifest;


	//楼房图标切换
	public bool rubymineSwitch0;
	public bool rubymineSwitch1;
	public bool rubymineSwitch2;

	public RubymineProperty rubymineProperty;

	// 套装
	public SetArmorConfig[] set_armors;


	public Dictionary<int,bool> feature_flags;
    //物品黑名单
    public List<string> item_blacklist;

	/// <summary>
	/// One value per level, read 1-based through getGarrisonLimitByLv.
	/// </summary>
	private List<int> garrison_limit;
	public DragonTrainVO dragon_train;//训龙
	public int laborers_per_level;
	// 资源
	public Dictionary<string, Dictionary<string, string>> resourcebuild;
	// Common Table
	
	public KBN.DataTable.DataTable dragonFoodTable;
	
	public KBN.DataTable.DataTable dragonLevelTable;
	public KBN.DataTable.DataTable dragonHighLevelTable;
	
	public KBN.DataTable.DataTable dragonSkillLevelTable;
	public KBN.DataTable.DataTable dragonSkillMapTable;
	
	public KBN.DataTable.DataTable dragonSkillEffectsTable;

        /// <summary>
        /// Returns a new list copied from the stored set, so callers can change it without touching
        /// the manifest. With three sets stored for WILD, level 2 copies the third set and level 3
        /// gives an empty list; a type with no entry throws KeyNotFoundException.
        /// </summary>
        public IList<TroopVO> GetPVERecommendedTroops(PVEType pveType, int level)
		{
			IDictionary<PVEType, IList<IList<TroopVO>>> dictionary;
			IList<TroopVO> list;
			dictionary = PVERecommendedTroops;
			if (level <= ((dictionary[pveType]).Count - 1))
			{
				dictionary = PVERecommendedTroops;
                list = new List<TroopVO>(dictionary[pveType][level]);
			}
			else
			{
				list = new List<TroopVO>();
			}
			return list;
		}

		public TroopManifestVO GetTroopManifestVO(string unit_name)
		{
			if (city_troops.ContainsKey(unit_name))
			{
				return city_troops[unit_name];
			}
			return null;
		}
		
		/// <summary>
		/// Fills every section from the proto message. Feature flags and set armors load first;
		/// switches load before InitTroopSwitch and InitTroopAdvSwitch, which read them; the ruby
		/// mine switches load before the ruby mine config, which checks them; buildings load before
		/// InitDI18nParams, which reads buildings through ManifestProxy.manifestVO, so it sees this
		/// instance's buildings only when that reference is this object.
		/// </summary>
		public void InitProtoData(ProtoManifest protoVO )
		{
			this.server_type = protoVO.server_type;
			
			open_alliance_request = protoVO.open_alliance_request;
			open_alliance_gift = protoVO.open_alliance_gift;
			
			manifest_split_test = protoVO.manifest_split_test;
			item_split_test = protoVO.item_split_test;
			locale_split_test = protoVO.locale_split_test;

			dynamic_instant_train = protoVO.dynamic_instant_train;
			Debuger.Log("laborers_per_level === "+protoVO.laborers_per_level);
			laborers_per_level = protoVO.laborers_per_level;
			open_samsung_gift = protoVO.open_samsung_gift;
			open_sony_gift = protoVO.open_sony_gift;

			this.alliance_member_limit = protoVO.alliance_member_limit;
			this.multiplier = protoVO.multiplier;
			garrison_boost = protoVO.garrison_boost;
			
			InitFeatureFlags(protoVO.feature_flag);
			InitSetArmors(protoVO.set_armors);
            
			InitTroops(protoVO.units, protoVO.unit_recovery);
			InitTroopLevels(protoVO.unit_levels);
            
			InitTroopRecovery(protoVO.troop_recovery);

			InitBuildings(protoVO.buildings);
			InitResearch(protoVO.researchs);
			
			InitDragons(protoVO.dragons);
			InitQuests(protoVO.quests);
			InitLevelForMights(protoVO.level_for_mights);
			
			InitPermissions(protoVO.permissions);
			
            
            InitRecommendedQuests(protoVO.recommended_quests);
			InitConstants(protoVO.constants);
			
			InitSwitchs(protoVO.switchs);
			InitTroopSwitch();
			InitTroopAdvSwitch();
			InitCommon(protoVO.common);

			InitRubyMineSwitch(protoVO.ruby_mine_switch);
			InitRubyMineConfig(protoVO.ruby_mine_config);

			InitAlliance(protoVO.alliance_request_limitation);

            InitPVERecommendedTroops(protoVO.recommended_troops);

            this.dragonSkillValueVO = protoVO.dragon_skill_value;

            this.arenaVO = protoVO.arena;

			InitDragonFood(protoVO.dragon_feeds);

			InitDragonLevels(protoVO.dragon_levels);
            
            InitWildnessProduction(protoVO.wildness_production);
			
			item_blacklist = protoVO.item_blacklist;

			garrison_limit = protoVO.garrison_limit;
			
			InitDragonSkillMap(protoVO.dragon_skills_map);

			InitDragonSkillLevel(protoVO.dragon_skill_levels);

			InitDragonTrain(protoVO.dragon_train);

			InitDI18nParams(protoVO);
		}

		/// <summary>
		/// Replaces quests with one list per quest type, keeping the order of the proto entries; a
		/// repeated type replaces the earlier list.
		/// </summary>
		private void InitQuests(IEnumerable<privetor.QuestsVO> protoVO)
		{
			quests = new Dictionary<string,IList<QuestVO>>();
			foreach (var item in protoVO)
			{
				List<QuestVO> list;
				this.quests[item.type] = list = new List<QuestVO>();

					foreach(var questProto in item.list) {
						QuestVO vo = new QuestVO(questProto);
		
						list.Add(vo);
					}

			}
		}

		/// <summary>
		/// Keeps the value only when the sequence is a List&lt;string&gt;; any other input, null
		/// included, leaves recommended_quests unchanged.
		/// </summary>
		private void InitRecommendedQuests(IEnumerable<string> protoVO)
		{
            var list = protoVO as List<string>;
            if (list != null)
		    {
                recommended_quests = list.ToArray();
            }
		}
		
		/// <summary>
		/// Always starts from an empty dictionary, so null input clears earlier permissions; a
		/// repeated type keeps the last array.
		/// </summary>
		private void InitPermissions(IEnumerable<privetor.PermissionVO> protoVO)
		{
			permissions = new Dictionary<string, string[]>();
			if (protoVO == null) return;
			foreach (var item in protoVO){
				permissions[item.type] = item.permission.ToArray();
            }
		}

		

		/// <summary>
		/// Values map to consecutive keys from 1, for example 100, 250, 600 give {1:100, 2:250,
		/// 3:600}.
		/// </summary>
		private void InitLevelForMights(IEnumerable<long> protoVO)
		{
			this.level_for_mights = new Dictionary<int, long>();
			if (protoVO == null)
				return;
		    int i = 1;
			foreach (var item in protoVO)
		    {
		        level_for_mights[i] = item;
                ++i;
			}
		}

        /// <summary>
        /// Null input returns early, leaving any earlier set_armors in place.
        /// </summary>
        private void InitSetArmors(IEnumerable<privetor.SetArmorVO> protoVO)
        {
            if (protoVO == null) return;
            List<SetArmorConfig> armorList = new List<SetArmorConfig>();
            foreach (var item in protoVO)
            {
                SetArmorConfig armorConfig = new SetArmorConfig(item);
                armorList.Add(armorConfig);
            }
            this.set_armors = armorList.ToArray();
        }

		private void InitTroopRecovery(privetor.TroopRecoveryVO protoVO)
        {	
        	this.troop_recovery_settings =  new TroopRecoverySettings(protoVO);
			return;
		}
		
		/// <summary>
		/// When the TROOP_RECOVERY flag is off, every troop is built with a null recovery entry;
		/// when it is on, the first recovery entry whose unit equals the troop type is used. A tier
		/// gets true as its third TroopTierVO argument when none of its troops passes PlayerProxy's
		/// instant-train check.
		/// </summary>
		private void InitTroops(IEnumerable<privetor.UnitVO> protoVO, List<privetor.UnitRecoveryVO> unitRecoveryList)
		{
			
			if (this.city_troops == null)
		    {
                this.city_troops = new Dictionary<string, TroopManifestVO>();
		    }

		    this.city_troops_list = new Dictionary<string, List<TroopManifestVO>>();
		    var troopsList = new List<TroopManifestVO>();
            bool flag = ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_RECOVERY_FLAG);
			foreach (var tuvo in protoVO)
			{
                privetor.UnitRecoveryVO unitRecovery = null;
                if (flag)
                {
                    unitRecovery = unitRecoveryList.Find(vo => vo.unit == tuvo.type);
                }

				var troopVO = new TroopManifestVO(tuvo, unitRecovery);
				this.city_troops[tuvo.type] = troopVO;
				troopsList.Add(troopVO);
			}

			this.city_troops_list.Add(CityTypeConstants.CAPITAL.ToLower(), troopsList);
			this.city_trooptiers_list = new List<int>();
			this.city_trooptiers = new Dictionary<int, TroopTierVO>();
			if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER)) {
				foreach (TroopManifestVO troop in troopsList) {
					if (!this.city_trooptiers_list.Contains(troop.tier)) {
						this.city_trooptiers_list.Add(troop.tier);
					}
				}
				// y - x orders the tiers from highest to lowest.
				this.city_trooptiers_list.Sort (delegate(int x, int y) {
					return y - x;
				});
				foreach (int tierNumber in this.city_trooptiers_list) {
					List<TroopManifestVO> list = new List<TroopManifestVO>();
					bool anyInstantTrainable = false;
					foreach (TroopManifestVO tierTroop in troopsList) {
						if (tierTroop.tier == tierNumber) {
							list.Add(tierTroop);
							if (PlayerProxy.Instance.CheckInstantTrainRequirement(tierTroop.requirementVO)) {
								anyInstantTrainable = true;
							}
						}
					}
					this.city_trooptiers.Add(tierNumber, new TroopTierVO(tierNumber, list, !anyInstantTrainable));
				}
			}
		}

		/// <summary>
		/// The unit key is the second '-' separated part of each level name, for example "a-b-c"
		/// gives "b"; a name without '-' throws IndexOutOfRangeException. Each level is stored by
		/// its level number in troopInfo, and afterwards the flat list is rebuilt from the
		/// dictionary values in enumeration order.
		/// </summary>
		private void InitTroopLevels(IEnumerable<privetor.TroopUnitLevelVO> protoVO)
		{
			if (this.city_troopupgrades == null)
			{
                this.city_troopupgrades = new Dictionary<string, TroopUpgradeManifestVO>();
			}

			foreach (var tule in protoVO)
			{
				string unitType = tule.name.Split(new char[]{'-'})[1];
				if (!city_troopupgrades.ContainsKey(unitType))
				{
					city_troopupgrades.Add(unitType, new TroopUpgradeManifestVO());
				}
				city_troopupgrades[unitType].troopInfo[tule.level] = new TroopUpgradeManifestVO.TroopInfo(tule);
			}
			if (this.city_troopupgrades_list == null)
			{
				city_troopupgrades_list = new List<TroopUpgradeManifestVO>();
			}
			else
			{
				city_troopupgrades_list.Clear();
			}

			foreach (var upgradeEntry in this.city_troopupgrades)
			{
				this.city_troopupgrades_list.Add(upgradeEntry.Value);
			}
		}
		
		private void InitBuildings(IEnumerable<privetor.BuildingVO> protoVO)
		{
			this.buildings = new Dictionary<string, BuildingManifestVO>();
			foreach (var item in protoVO)
			{
				var b = new BuildingManifestVO(item);
				this.buildings[item.type] = b;
			}
		}
        
		/// <summary>
		/// Reads the three switches only from a List&lt;bool&gt; holding at least three values;
		/// otherwise the earlier switch values stay as they were.
		/// </summary>
		private void InitRubyMineSwitch(IEnumerable<bool> protoVO)
		{
            var list = protoVO as List<bool>;
		    if (list != null && list.Count >= 3)
		    {
		        this.rubymineSwitch0 = list[0];
                this.rubymineSwitch1 = list[1];
                this.rubymineSwitch2 = list[2];
		    }
		}

		/// <summary>
		/// Builds rubymineProperty only when at least one switch is on; otherwise it keeps its
		/// earlier value, null on first load.
		/// </summary>
		private void InitRubyMineConfig(privetor.RubyMineConfigVO protoVO)
		{
				if (rubymineSwitch0 || rubymineSwitch1 || rubymineSwitch2) {
					this.rubymineProperty = new RubymineProperty(protoVO);
				}
		}

		/// <summary>
		/// 读Manifest里面的 建筑内容
		/// </summary>
		/// <returns>The building manifestVO.</returns>
		/// <param name="type">Type.</param>
		public BuildingManifestVO getBuildingManifestVO(string type)
		{
			// The indexer throws KeyNotFoundException for a type that is not in buildings.
			return this.buildings[type];
		}

		/// <summary>
		///  读Manifest里面的 建筑内容   建筑升级条件来源
		/// </summary>
		/// <returns>The building level requirement.</returns>
		/// <param name="type">Type.</param>
		/// <param name="level">Level.</param>
		public RequirementsVO getBuildingLevelRequirement(string type,int level)
		{
			BuildingManifestVO buildingMV = this.buildings[type];
			// levels is indexed directly by the requested level number.
			return buildingMV.levels[level];
		}
		
		/// <summary>
		/// The dictionary keeps the last research of a repeated type, while the list keeps every
		/// entry in input order.
		/// </summary>
		private void InitResearch(IEnumerable<privetor.ResearchVO> protoVO)
		{
			this.researchesDic = new Dictionary<string, ResearchManifestVO>();
			this.researchsList = new List<ResearchManifestVO>();
			foreach (var trsvo in protoVO)
			{
				ResearchManifestVO r = new ResearchManifestVO(trsvo);
				this.researchesDic[trsvo.type] = r;
				this.researchsList.Add(r);
			}
		}
		
		public ResearchManifestVO getResearchManifestVO(string type)
		{
			// Throws KeyNotFoundException for an unknown type, unlike GetResearachMaxLv, which
			// returns 0.
			return this.researchesDic[type];
		}

		//科技最高等级
		public int GetResearachMaxLv(string type){
			if(!researchesDic.ContainsKey(type))return 0;
			return this.researchesDic[type].max_level;
		}
		
		public RequirementsVO getResearchLevelRequirement(string type,int level)
		{
			ResearchManifestVO researchMV = this.researchesDic[type];
			return researchMV.levels[level];
		}
        
	   	/// <summary>
	   	/// Each dragon type maps to its level values in input order; a repeated type replaces the
	   	/// earlier list.
	   	/// </summary>
	   	private void InitDragons(IEnumerable<privetor.DragonVO> protoVO)
		{
			dragons = new Dictionary<string, List<DragonManifestVO>>();
		    DragonManifestVO dv;
		    List<DragonManifestVO> dl = null;
			foreach (var item in protoVO)
			{
                dl = new List<DragonManifestVO>();
				foreach (var levelValue in item.level_value)
				{
					dv = new DragonManifestVO(levelValue);
					dl.Add(dv);
				}

				dragons[item.type] = dl;
			}
		}

		/// <summary>
		/// One row per limitation entry, copied from its value list; null input leaves the earlier
		/// array in place.
		/// </summary>
		private void InitAlliance(List<privetor.AllianceRequestLimitationVO> protoVO)
		{
			if (protoVO == null) return;
			alliance_request_limitation = new int[protoVO.Count][];
			for(int i=0;i<protoVO.Count;i++){
				alliance_request_limitation[i] = protoVO[i].value.ToArray();
			}
		}
		
		/// <summary>
		/// Adds an upgrade entry for any unit named in the unit_upgrade switch group, even one with
		/// no level data, then seeds its switch state. The notification is sent whether or not the
		/// group exists.
		/// </summary>
		private void InitTroopSwitch()
		{
			if (this.city_troopupgrades == null)
			{
                this.city_troopupgrades = new Dictionary<string, TroopUpgradeManifestVO>();
			}
			if (switches.ContainsKey("unit_upgrade"))
			{
				var unit_upgrade_Switches = this.switches["unit_upgrade"];
				foreach (KeyValuePair<string, StringValuePair> pair in unit_upgrade_Switches)
				{
					var unit_type = pair.Key;
					var value = pair.Value;
					if (!city_troopupgrades.ContainsKey(unit_type))
					{
						city_troopupgrades.Add(unit_type, new TroopUpgradeManifestVO());
					}
					city_troopupgrades[unit_type].SeedTroopSwichStat(value.value_bool, value.value_int);
				}
			}
			ApplicationFacade.Instance.SendNotification("updateTroopUpgradeBuildingStatus");
		}

		/// <summary>
		/// Only unit types not already present are added, so a later load does not change an
		/// existing TroopAdvManifestVO.
		/// </summary>
		private void InitTroopAdvSwitch()
		{
			if (this.city_troopadvs == null)
			{
				this.city_troopadvs = new Dictionary<string, TroopAdvManifestVO>();
			}
			if (switches.ContainsKey("unit_property_upgrade"))
			{
				var unit_property_upgrade_Switches = this.switches["unit_property_upgrade"];
				foreach (KeyValuePair<string, StringValuePair> pair in unit_property_upgrade_Switches)
				{
					var unit_property_type = pair.Key;
					var value = pair.Value;
					if (!city_troopadvs.ContainsKey(unit_property_type))
					{
						TroopAdvManifestVO tavo = new TroopAdvManifestVO(value.value_bool, value.value_int);
						city_troopadvs.Add(unit_property_type, tavo);
					}
				}
			}
		}
		
		/// <summary>
		/// Dictionary.Add throws if two constants share a type. armor_rarity_colors is reassigned
		/// only when the group exists; otherwise it keeps its earlier value.
		/// </summary>
		private void InitConstants(IEnumerable<privetor.ConstantVO> protoVO)
		{
			this.constants = new Dictionary<string, ConstantsVO>();
			if (protoVO == null) return;
			foreach (var item in protoVO)
			{
				this.constants.Add(item.type, new ConstantsVO(item.values));
			}
			if (this.constants.ContainsKey("armor_rarity_colors"))
			{
				this.armor_rarity_colors = this.constants["armor_rarity_colors"];
			}
		}
		
		/// <summary>
		/// Null input leaves an empty dictionary and skips InitAppRater; a repeated switch type
		/// makes Add throw.
		/// </summary>
		private void InitSwitchs(IEnumerable<privetor.SwitchVO> protoVO)
		{
			this.switches = new Dictionary<string, ConstantsVO>();
			if (protoVO == null) return;
			foreach (var item in protoVO)
			{
				this.switches.Add(item.type, new ConstantsVO(item.values));
			}
			InitAppRater();
		}
		
		/// <summary>
		/// Each of the four flags changes only when its key appears in the app_rater group;
		/// otherwise it keeps its earlier value.
		/// </summary>
		private void InitAppRater()
		{
			if (switches.ContainsKey("app_rater"))
			{
				var appRaterSwtich = this.switches["app_rater"];
				foreach (KeyValuePair<string, StringValuePair> pair in appRaterSwtich)
				{
					if(pair.Key == "blue_light"){
						blue_light = pair.Value.value_bool;
					}
					if(pair.Key == "player_level_6"){
						player_level_6 = pair.Value.value_bool;
					}
					if(pair.Key == "join_alliance"){
						join_alliance = pair.Value.value_bool;
					}
					if(pair.Key == "login_privetor"){
						login_privetor = pair.Value.value_bool;
					}
				}
			}
		}
		
		/// <summary>
		/// Only value_int is kept for each entry, boxed as an object; a repeated key makes Add
		/// throw.
		/// </summary>
		private void InitCommon(IEnumerable<StringValuePair> protoVO)
		{
			this.common = new Dictionary<string, System.Object> ();
			if (protoVO == null)return;
			foreach (var item in protoVO)
			{
				this.common.Add(item.key, item.value_int);
			}
		}

	    /// <summary>
	    /// The type string is uppercased before parsing, so "wild" maps to WILD, and a name with no
	    /// matching PVEType makes Enum.Parse throw ArgumentException. Each outer list position is
	    /// one level, read later by GetPVERecommendedTroops.
	    /// </summary>
	    private void InitPVERecommendedTroops(IEnumerable<privetor.RecommendedTroopsVO> protoVO)
	    {
	        if (protoVO == null) return;
	        List<IList<TroopVO>> troopVOList = null;
	        IList<TroopVO> list = null;
            TroopVO troopVO = null;
	        foreach (var item in protoVO)
	        {
	            troopVOList = new List<IList<TroopVO>>();
	            foreach (var troopSet in item.recommended_troops)
	            {
	                list = new List<TroopVO>();
	                foreach (var troopEntry in troopSet.recommended_troop)
	                {
	                    troopVO = new TroopVO(troopEntry.key, troopEntry.value_int);
	                    list.Add(troopVO);
	                }
	                troopVOList.Add(list);
	            }

	            PVERecommendedTroops[(PVEType)Enum.Parse(typeof (PVEType), item.type.ToUpper())] = troopVOList;
            }
	    }
		
		/// <summary>
		/// The static ObjCount is reset to 0 before parsing, and the same is done for each template
		/// type the dragon tables below load.
		/// </summary>
		private void InitDragonFood(string dragon_feeds)
		{
			this.dragonFoodTable = new KBN.DataTable.DataTable();
			DragonFoodTemplateVO.ObjCount = 0;
			this.dragonFoodTable.UpdateItemsFromString<DragonFoodTemplateVO>(dragon_feeds, new int[] { 0 });
		}
		
		private void InitDragonLevels(string dragon_levels)
		{
			this.dragonLevelTable = new KBN.DataTable.DataTable();
			DragonLevelTemplateVO.ObjCount = 0;
			this.dragonLevelTable.UpdateItemsFromString<DragonLevelTemplateVO>(dragon_levels, new int[] { 0 });

			// Runs only after dragonLevelTable is built, because InitDragonHighLevels returns
			// early when it is null.
			InitDragonHighLevels(CSVReader.dragonAdvTable);
		}

		/// <summary>
		/// Public so a newer advanced table can be linked again later. dragon_id is 1-based into
		/// DragonConstants.DRAGONS, so id 2 at level 5 looks up the key [DRAGONS[1], "5"]; an id
		/// above the list count is skipped, and a level with no matching row keeps its earlier
		/// advLevelTemplateVO.
		/// </summary>
		public void InitDragonHighLevels(KBN.DataTable.DataTable table){
			if (table == null || this.dragonLevelTable == null)return;
			this.dragonHighLevelTable = table;
			this.dragonLevelTable.Each((item) =>{
				DragonLevelTemplateVO vo = item as DragonLevelTemplateVO;
				int a = vo.dragon_id;
				if(a > DragonConstants.DRAGONS.Count)return;
				string id = DragonConstants.DRAGONS[a-1];
				int ds = vo.level;
				if(this.dragonHighLevelTable.Contains(new string[]{id,ds.ToString()}))
					vo.advLevelTemplateVO = this.dragonHighLevelTable.GetItem<DragonAdvLevelTemplateVO>(new string[]{id,ds.ToString()});
			});
		}
		
		/// <summary>
		/// Sends dragonbattleskillchange after the table is rebuilt.
		/// </summary>
		private void InitDragonSkillLevel(string dragonLevels)
		{
			this.dragonSkillLevelTable = new KBN.DataTable.DataTable();
			DragonSkillLevelsVO.ObjCount = 0;
			this.dragonSkillLevelTable.UpdateItemsFromString<DragonSkillLevelsVO>(dragonLevels, new int[] { 0 });
			ApplicationFacade.Instance.SendNotification("dragonbattleskillchange");
		}
		
		private void InitDragonSkillMap(string dragonSkillMap)
		{
			this.dragonSkillMapTable = new KBN.DataTable.DataTable();
			DragonSkillMapVO.ObjCount = 0;
			this.dragonSkillMapTable.UpdateItemsFromString<DragonSkillMapVO>(dragonSkillMap, new int[] { 0 });
		}

		/// <summary>
		/// Null input leaves an empty dictionary; a repeated type makes Add throw.
		/// </summary>
		private void InitWildnessProduction(IEnumerable<privetor.WildnessProductionVO> protoVO)
		{
		    this.wildnessProductions = new Dictionary<string, WildnessProductionVO>();
			if (protoVO == null) return;
			foreach (var item in protoVO)
			{
				this.wildnessProductions.Add(item.type, new WildnessProductionVO(item));
			}
		}

		/// <summary>
		/// Keyed by feature id; null input leaves an empty dictionary, and a repeated id makes Add
		/// throw.
		/// </summary>
		private void InitFeatureFlags(IEnumerable<privetor.FeatureVO> protoVO)
		{
			this.feature_flags = new Dictionary<int, bool>();
			if (protoVO == null) return;
			foreach (var item in protoVO)
			{
				this.feature_flags.Add(item.feature_id, item.enable);
			}
		}
		
		/// <summary>
		/// For each building except Sentinel that appears in ManifestProxy.manifestVO.buildings,
		/// walks levels 1 to levels.Length - 1, so a levels array of length 11 gives levels 1 to
		/// 10. A parameter adds a value for level i only when its list has more than i entries.
		/// Lumbermill, Farm, Quarry, Home and Mine also store their values as strings in
		/// resourcebuild under name plus level, such as "Farm3", and the first entry for a key
		/// wins.
		/// </summary>
		private void InitDI18nParams(ProtoManifest protoVO)
		{
			this.DI18nParams = new Dictionary<string,DI18nParamsVO>();
			if (protoVO==null)
				return;
			
			resourcebuild = new Dictionary<string, Dictionary<string, string>>();
		
			if (protoVO.building_string != null)
			{
				foreach(var itemB in protoVO.building_string.buildings) {
					if(itemB.name == "Sentinel") {
						continue;
					}
					var subKJB = "buildings.classic."+ itemB.name +".level";
					var i18nResourcedbuild = new Dictionary<string, System.Object>();
						if (ManifestProxy.manifestVO.buildings.ContainsKey(itemB.name)) {
							Debuger.LogWarning("Key => "+subKJB);
						for (int i = 1,len = ManifestProxy.manifestVO.buildings[itemB.name].levels.Length-1; i <= len; i++)
						{	
							var i18nBuild = new Dictionary<string, System.Object> ();	
							var resourcedBuild = new Dictionary<string, string> ();		
							foreach (var itemKP in itemB.keyParams) {
								if(i < itemKP.value.Count) {
									i18nBuild.Add(itemKP.key, itemKP.value[i]);
									if(itemB.name == "Lumbermill" || itemB.name == "Farm" || itemB.name == "Quarry" || itemB.name == "Home" || itemB.name == "Mine") {
										resourcedBuild.Add(itemKP.key.ToString(),itemKP.value[i].ToString());
									}
								}
							}
							string stringKey = itemB.name.ToString()+i.ToString();
							if(!resourcebuild.ContainsKey(stringKey)){
								resourcebuild.Add(stringKey,resourcedBuild);
							}
							i18nResourcedbuild.Add(i.ToString(),i18nBuild);
						}
						// Stored under "buildings.classic.<name>.level", mapping each level string
						// to that level's parameters; a repeated building name makes Add throw.
						DI18nParams.Add(subKJB,new DI18nBuildingParamsVO(i18nResourcedbuild));
						}
				}
			}
		}

		/// <summary>
		/// Levels are 1-based: with five limits, level 5 reads index 4, while level 6, level 0 or a
		/// null list return -1.
		/// </summary>
		public int getGarrisonLimitByLv(int level)
		{
			if (level > 0 && garrison_limit != null && garrison_limit.Count >= level)
			{
				return garrison_limit[level-1];
			}
			return -1;
		}
		
		/// <summary>
		/// Null input returns early and keeps the earlier dragon_train; otherwise the proto's
		/// consume fields are copied into the local names, for example normal_consume_type into
		/// normal_train_name.
		/// </summary>
		private void InitDragonTrain(privetor.DragonTrainVO protoVO){
			if(protoVO == null)return;
			this.dragon_train = new DragonTrainVO();
			
			dragon_train.unlock_cave2_level = protoVO.unlock_cave2_level;
			dragon_train.unlock_cave3_level = protoVO.unlock_cave3_level;
			dragon_train.unlock_cave5_resource_type = protoVO.unlock_cave5_resource_type;
			dragon_train.unlock_cave5_resource_number = protoVO.unlock_cave5_resource_number;
			dragon_train.dragon_train_times = protoVO.dragon_train_times;
			dragon_train.dragon_train_consume = new List<DragonTrainConsumeVO>();
			
			foreach(var item in protoVO.dragon_train_consume){
				DragonTrainConsumeVO vo = new DragonTrainConsumeVO();
				
				vo.normal_train_name = item.normal_consume_type;
				vo.normal_train_value = item.normal_consume_number;
				vo.normal_exp = item.normal_exp;
				vo.advance_train_name = item.advance_consume_type;
				vo.advance_train_value = item.advance_consume_number;
				vo.advance_exp = item.advance_exp;
				vo.duration = item.duration;
				vo.level = item.level;
				
				dragon_train.dragon_train_consume.Add(vo);
			}
		}

        public class AllianceGiftManifestVO
        {
            public int gift_expire_duration;
            public Dictionary<int, GiftVO> gifts;
            public Dictionary<int, int> gift_level;

            public class GiftVO
            {
                public int points;
                public int rubies;
                public string icon;
                public string desc;
            }
        }
}
