using System.Collections.Generic;
using System;
using UnityEngine;

using PrivetorUtilities;

public class PlayerVO : BaseVO
{
	public Dictionary<string, int> research; // 研究

	public Dictionary<string, int> items;   // items

	public int id;							// player id

	public int alliance_battle_player_id;

    public int alliance_battle_player_alliance_id;
	/// <summary>
	/// 玩家国王 id
	/// </summary>
	public int realm_id;

	/// <summary>
	/// 玩家 名称
	/// </summary>
	public string name;

	/// <summary>
	/// 国王 名称
	/// </summary>
	public string realm_name;

	/// <summary>
	/// 玩家的城市列表
	/// </summary>
	public List<int> city_ids;

	/// <summary>
	/// 玩家类型 player or npc
	/// </summary>
	public string type;

	/// <summary>
	/// 玩家等级
	/// </summary>
	public int level;

	/// <summary>
	/// 总经验
	/// </summary>
	public long exp;

	/// <summary>
	/// 战力
	/// </summary>
	public long might;

    /// <summary>
    /// 周战力
    /// </summary>
    public long might_week;

	/// <summary>
	/// 荣耀
	/// </summary>
	public long glory;

	/// <summary>
	/// 玩家的 等级提示
	/// </summary>
	public LevelupMessage[] levelup_message;   

    /// <summary>
    /// 玩家所拥有的td技能buff
    /// </summary>
    public Dictionary<string, long> boosts;

    public string arena_title = "rank0";

	/// <summary>
	/// 玩家属性
	/// </summary>
	public string alliance_role;

    /// <summary>
    /// Bank
    /// </summary>
    public int alliance_tokens;
    public int normal_resources_tokens_limit;
    public int dragon_resources_tokens_limit;
    public int items_tokens_limit;



    /// <summary>
    /// 已经点击领取的Quests列表
    /// </summary>
    public List<string> completed_quests;

    /// <summary>
    /// 已经点击领取的Quests列表
    /// </summary>
    public List<string> claimed_quests;

	/// <summary>
	/// 玩家 所拥有的 世界地图
	/// </summary>
	public List<MapTerrainVO> player_wildernesses;

	/// <summary>
	/// 安装游戏时间
	/// </summary>
	public string installed_at;

	public int cents_spent;

    /// <summary>
    /// 安装时间 时间戳
    /// </summary>
    public int installed_timestamp;

    public int user_id;

	/// <summary>
	/// FTE 剧情
	/// </summary>
	public bool general_fte_complete;

	public int[] assigned_generals;

	public Dictionary<string, object> message_ids;

	public int rubies;

	public bool beginner_protection_extension; 

	public bool be_attacked_after_beginner_protection;

    public bool ChatMuted;

    /// <summary>
    /// chest_completed_at
    /// </summary>
    public bool has_completed_chest;

    public bool claimed_all_chest;

    public bool name_unchanged;

	/// <summary>
	/// NPC instance 
	/// </summary>
	public int current_npc_instance_id;

    /// <summary>
    /// 战报
    /// </summary>
    public Dictionary<string, string> npc_instance_reports;

    /// <summary>
    /// last_login_at
    /// </summary>
    public int last_login_at;

    public DateTime LastLogin;

    public BookmarksVO bookmarks;
    
    public List<DailyActivityProxy.DailyTaskVO> daily_activity_status;
    
	public AllianceVO alliance
	{
		get{return _alliance;}
		// Every assignment, null included, calls PlayerProxy.Instance.UpdateFreeSpeedUpTime.
		// PlayerProxy.Instance must therefore exist whenever this is set, including inside
		// CreateFromJSONFXDic.
		set {
			_alliance = value;
            PlayerProxy.Instance.UpdateFreeSpeedUpTime();
		}
	}

    private AllianceVO _alliance;

	public long Might
	{
		get {return might;}
		set {might = value;}
	}

    public bool IsHaveBuff(string buff)
	{
		if(boosts == null)
			return false;
		else
		{
			return boosts.ContainsKey(buff);
		}
	}

	/// <summary>
	/// Keeps the caller's dictionary by reference, so later changes made by the caller show here.
	/// </summary>
	public void UpdateItems(Dictionary<string, int> items)
	{
		this.items = items;
	}

	/// <summary>
	/// Sets an absolute quantity, not a delta, and adds the name if it is new. items must be
	/// non-null.
	/// </summary>
	public void UpdateItem(string name, int quantity)
	{
		items[name] = quantity;
	}

    public string PlayerTitle
    {
        get {
            // Level is padded to three digits: level 7 reads "levels.level-007.title", and 1234
            // stays four digits.
            return PrivetorUtilities.DI18n.T(string.Format("levels.level-{0}.title", level.ToString("000")));
        }
    }

    /// <summary>
    /// research must be non-null. An unknown type counts as level 0.
    /// </summary>
    public int GetResearchLevel(string research_type)
	{
		int level = 0;
		if(research.ContainsKey(research_type))
		{
			level = research[research_type];
		}
		
		return level;
	}

	public int GetAllianceResearchLevel(string research_type)
	{
		int level = 0;
		if(research.ContainsKey(research_type))
			level = research[research_type];
		return level;
	}

	/// <summary>
	/// The first upgrade of a type stores 1; later ones add 1.
	/// </summary>
	public void UpdateResearchLevel(string research_type)
	{
		if(research.ContainsKey(research_type))
		{
			research[research_type]++;
		}
		else 
		{
			research.Add(research_type, 1);
		}
	}

	/// <summary>
	/// An unknown name counts as 0. items must be non-null.
	/// </summary>
	public int GetItemQuantity(string item_name)
	{
		int quantity = 0;
		if(items.ContainsKey(item_name))
		{
			quantity = items[item_name];
		}
		return quantity;
	}

    public void RemovePlayerWilderness(int id)
	{
		for (int i = 0; i < player_wildernesses.Count; i++)
		{
			if(player_wildernesses[i].id == id)
			{
				player_wildernesses.RemoveAt(i);
			}
		}
	}
	/// <summary>
	/// Readers of either list must expect null after this.
	/// </summary>
	public void ClearPlayerQuestList()
	{
		claimed_quests = null;
		completed_quests = null;
	}


	public override string ToString()
	{
		return string.Format ("[PlayerVO] ({0})", name);
    }

    /// <summary>
    /// id, name, level, might, alliance_role and alliance are required keys; a missing one throws
    /// KeyNotFoundException. user_id and arena_title are optional, and arena_title keeps "rank0"
    /// when absent.
    /// </summary>
    public static PlayerVO CreateFromJSONFXDic(IDictionary<string, object> dic)
    {
        PlayerVO playerVO = new PlayerVO();


        playerVO.id = Convert.ToInt32(dic["id"]);
        playerVO.name = (string) dic["name"];
        playerVO.level = Convert.ToInt32(dic["level"]);
        playerVO.might = Convert.ToInt64(dic["might"]);
        if (dic.ContainsKey("user_id")) {
            playerVO.user_id = Convert.ToInt32(dic["user_id"]);
        }
        if (dic.ContainsKey("arena_title"))
        {
            playerVO.arena_title = (string)dic["arena_title"];
        }

        playerVO.alliance_role = (string)dic["alliance_role"];

        if (dic.ContainsKey("alliance_tokens"))
        {
            // Parsing the text form accepts boxed integers of any type and numeric strings. A
            // fractional value such as "1.5", or one beyond int range, throws. Missing token keys
            // give 0.
            playerVO.alliance_tokens = int.Parse(dic["alliance_tokens"].ToString());
        }
        else 
        {
            playerVO.alliance_tokens = 0;
        }

        if (dic.ContainsKey("normal_resources_tokens_limit"))
        {
            playerVO.normal_resources_tokens_limit = int.Parse(dic["normal_resources_tokens_limit"].ToString());
        }
        else
        {
            playerVO.normal_resources_tokens_limit = 0;
        }

        if (dic.ContainsKey("dragon_resources_tokens_limit"))
        {
            playerVO.dragon_resources_tokens_limit = int.Parse(dic["dragon_resources_tokens_limit"].ToString());
        }
        else
        {
            playerVO.dragon_resources_tokens_limit = 0;
        }

        if (dic.ContainsKey("items_tokens_limit"))
        {
            playerVO.items_tokens_limit = int.Parse(dic["items_tokens_limit"].ToString());
        }
        else
        {
            playerVO.items_tokens_limit = 0;
        }

        // A null or non-dictionary alliance leaves alliance unset, so the setter and its speed-up
        // update do not run.
        IDictionary<string, object> allianceDic = dic["alliance"] as IDictionary<string, object>;
        
		if (allianceDic != null)
        {
            playerVO.alliance = AllianceVO.CreateFromJSONFXDic(allianceDic);
        }

        return playerVO;
    }
}

public class Retention
{
    public int claim_before;
    public int claim_after;
    public Dictionary<string, int> items;
    public string name;
}

public class PostLoginData : BaseVO
{
    public PostResponseResult result;

    /// <summary>
    /// Keeps the id in at most one of the two lists: it is added to friends if absent and removed
    /// from foes. Checking Contains before Add keeps duplicates out.
    /// </summary>
    public void AddFriendAlliance(int allianceId)
    {
        if (result == null)
        {
            return;
        }
        PostResponseResult current = ApplicationVO.postLoginData.result;
        if (!current.alliance_friend_ids.Contains(allianceId))
        {
            current.alliance_friend_ids.Add(allianceId);
        }
        if (current.alliance_foe_ids.Contains(allianceId))
        {
            current.alliance_foe_ids.Remove(allianceId);
        }
    }

    public void AddEnemyAlliance(int allianceId)
    {
        if (result == null)
        {
            return;
        }
        PostResponseResult current = ApplicationVO.postLoginData.result;
        if (!current.alliance_foe_ids.Contains(allianceId))
        {
            current.alliance_foe_ids.Add(allianceId);
        }
        if (current.alliance_friend_ids.Contains(allianceId))
        {
            current.alliance_friend_ids.Remove(allianceId);
        }
    }

    /// <summary>
    /// Neutral means the id is in neither list.
    /// </summary>
    public void AddNeutralAlliance(int allianceId)
    {
        if (result == null)
        {
            return;
        }
        PostResponseResult current = ApplicationVO.postLoginData.result;
        if (current.alliance_foe_ids.Contains(allianceId))
        {
            current.alliance_foe_ids.Remove(allianceId);
        }
        if (current.alliance_friend_ids.Contains(allianceId))
        {
            current.alliance_friend_ids.Remove(allianceId);
        }
    }

    public class PostResponseResult
    {
        public bool has_gift;
        public Dictionary<string, Retention> nday_retention;
        public bool rebuild_retention_noti;
        public Dictionary<string, string>[][] nday_retention_push_notification;
        public bool flappy_dragon;
        public int remain_count;
        public long try_again_at = -1;
        public AllianceVO top_recommended_alliance; // 联盟推荐
        /// <summary>
        /// Both lists start empty so Contains and Add work before any list is assigned.
        /// </summary>
        public List<int> alliance_friend_ids = new List<int>();
        public List<int> alliance_foe_ids = new List<int>();
        public List<FestivalProxy.FestivalResponse.FestivalItem> festival_sales;
        public int free_speedup_base = -1;
        public int ava_cb = -1;
        public MinigameProxy.CurrentEventServerData mini_game;

        public WheelGameProxy.WheelGameCurrentEventServerData wheel_game;
        public LinkGameEventVO link_game;
        public DragonQuestInfoVO dragon_training;
        public Dictionary<string, object> alliance_gifts;// 数字类型需要转换
        
        /// <summary>
        /// 被佔領礦場 時間(posix time)
        /// </summary>
        public List<RubymineStatus> ruby_mine_status;
        
        public GeneralProxy.GachaResponse.Result general_gacha_list; 
        
        //Arena lastAt
        public int arena_end_at = 0;
        public int cache_break_arena_store;
        //Arena player info
        public ArenaProxy.ArenaBaseInfoVO player_arena_info;
        public DailyLoginProxy.CurrentStatusServerData login_reward;
        
        /// <summary> 已經購買屬性堆疊通知 (天為單位) </summary>
        public Dictionary<int, int> dragon_feed_bought_time;
        /// <summary>  龙的技能经验  key：podragonid | value: experience </summary>
        public Dictionary<int, int> dragon_exp;
        /// <summary> 龙的技能等级  key：podragonid | value:  level</summary>
        public Dictionary<int, int> dragon_level;
        /// <summary> 龙的能量  key：podragonid | value: 能量 </summary>
        public Dictionary<int, int> dragon_feed;
        /// <summary> 龙的技能  key：podragonId | value:dragonSkill1、2、3，每个值为skillcode  </summary>
        public Dictionary<int, int[]> dragon_skills;
        /// <summary> 龙的技能经验 key：podragonId | value: exp1,exp2,exp3  （skill_code顺序  ） </summary>
        public Dictionary<int, int[]> skill_exp;
		
		/// <summary> 暗龙试炼入口 </summary>
		public bool has_dragon_arena;
		
        public int free_speedup_alliance;
        public int free_speedup_pay;
        /// <summary> 能不能领加速 | 付费后为false</summary> 
        public bool is_pay;
    }
}

public class PromotionResponse
{
    public Result result;
    
    public class Result
    {
        public List<PromotionVO> offers;
    }
}

/// <summary>
/// Promotion value object.
/// </summary>
public class PromotionVO
{
    public class TypeValue {
        public const string BEGINNER_OFFER = "beginnerOffer";
        public const string OFFER_TOOL = "offerTool";
    }
    
    public class OfferTypeValue{
        public const string BEGINNER_OFFER = "beginner";
        public const string PERSISTENT_OFFER = "persistent";
        public const string LAPSE_OFFER = "lapse";
        public const string LIVE_OPS_OFFER = "live_ops";
        public const string PAYMENT_OFFER = "payment";
    }
    
    public class PositionValue {
        public const string CHROME = "0";
        public const string CITY_VIEW = "1";
    }
    
    public class ThemeValue {
        public const string COMMON_OFFER_THEME = "0";
        public const string BEGINNER_OFFER_THEME = "1";
        public const string PERSISTENT_OFFER_THEME = "2";
    }
    
    public class DisplayType{
        public const string BIG_TYPE        = "big";
        public const string NORMAL_TYPE     = "normal";
        public const string PAYMENT_TYPE    = "payment";
    }
    
	public string id;
	public string offer_type;
    public string title;
    public string description;
    public string show_icon = "BeginnersOffer_1";
    public int ruby_package;

    public int end_at;

	public List<ItemDataVO> bonus_items;
    
    /// <summary>
    /// Each get builds a new list of all non-ruby entries, so editing it does not touch
    /// bonus_items. The setter replaces bonus_items whole, ruby entries included. Null bonus_items
    /// gives an empty list.
    /// </summary>
    public List<ItemDataVO> attr_bonus_items
    {
        get{
            if (bonus_items == null) {
                return new List<ItemDataVO>();
            }
            return bonus_items.FindAll(delegate (ItemDataVO vo) {
                return vo.type != "ruby";
            });
        }
        set{
            bonus_items = value;
        }
    }
    
    /// <summary>
    /// Returns the first ruby entry, or null when there is none or bonus_items is null.
    /// </summary>
    public ItemDataVO bonus_ruby
    {
        get{
            if (bonus_items == null) {
                return null;
            }
            return bonus_items.Find(delegate (ItemDataVO vo) {
                return vo.type == "ruby";
            });
        }
    }

	public string theme;

	public string tip;

	public bool show_chrome;

	public bool show_city;

	public string detail_icon;
    
    public string display_type;
	//use to call 1220.jpg or 1333.jpg
    public string lapse_type;
    
    public int priority;
    
    public string title_font_color;
    
    public string title_border_color;
    
    public string subtitle_font_color;
    
    public string subtitle_border_color;
    
    public string background;
    
    public string decoration_head;
    
    public string decoration_title;
    
    public string decoration_left;
    
    public string decoration_right;
    
    public bool havePay;
    
    /// <summary>
    /// TraackingData 需要
    /// </summary>
    public PayoutVo.Payout payout;
    
    /// <summary>
    /// 富文本框 需要
    /// </summary>
    public string formattedPrice;
    
    public bool havaGift;
    
    public int giftLevel;

    public AllianceGiftProxy.AllianceGiftManifestVO.GiftVO giftVO;
    
    public bool haveRubyMine;
    
    public string rubyMineDesc;
    
    public int rubyMineNum = -1;    // 访问RESTAPI的结果，如果仍为-1，表示访问失败

    public int itemSummaryCount;
    
    public bool haveSentNoti;
    
    public int RemainingTime;

    /// <summary>
    /// Sums the non-ruby rewards at shop price, so every entry needs a manifest. With the sample
    /// payload on PromotionSocketVO, 6 Ore1 at 5 plus 1 Summon1 at 399 gives 30 + 399 = 429; the
    /// 10-ruby entry is not counted.
    /// </summary>
    public int BeginnerRubies
    {
        get {
                int tempRubies = 0;
                foreach (ItemDataVO vo in attr_bonus_items) {
                    if (vo.type == "ruby") {
                        tempRubies += vo.amount;
                    }
                    else {
                        tempRubies += vo.amount * vo.manifest.price;
                    }
                }
            
                return tempRubies;
            }
    }

    //宣传DialogView 就有两类Dialog 1 男主Dialog 2 普通Dialog 传入背景图名字
    public string bg;
    //播放男主背景的Npcid
    public string npc;
    
    /// <summary>
    /// The values do not follow declaration order: persistent 0, live ops 1, lapse 2, beginner 3.
    /// </summary>
    private enum TypeInt{
        LIVE_OPS_OFFER = 1,
        PERSISTENT_OFFER = 0, 
        LAPSE_OFFER = 2,
        BEGINNER_OFFER = 3,
    }

    /// <summary>
    /// NEW offerTypes regarding either beginner or public type
    /// In future to support different mix-match
    /// </summary>
    public int OfferTypeInt
    {
        // Any offer_type not matched, including "live_ops", "payment" and null, yields live ops
        // (1).
        get {
            TypeInt typeInt = TypeInt.LIVE_OPS_OFFER;
            if (offer_type == OfferTypeValue.BEGINNER_OFFER) {
                typeInt = TypeInt.BEGINNER_OFFER;
            }else if(offer_type == OfferTypeValue.PERSISTENT_OFFER) {
                typeInt = TypeInt.PERSISTENT_OFFER;
            }else if(offer_type == OfferTypeValue.LAPSE_OFFER) {
                typeInt = TypeInt.LAPSE_OFFER;
            }
            
            return (int)typeInt;
        }
    }
    
    //10-13版本 tool 與 beginner 區分，要轉計算結果為 type 值
    public string Type
    {
        get {
                // Only "beginner" maps to beginnerOffer. Every other offer_type, null included,
                // gives offerTool.
                return offer_type == OfferTypeValue.BEGINNER_OFFER ?  TypeValue.BEGINNER_OFFER : TypeValue.OFFER_TOOL;
            }
    }

    //To view dialog
    public string DialogID
    {
        get {
                // Only "beginner" opens beginner_offer_dialog; all other offer types open
                // offer_tool.
                return offer_type == OfferTypeValue.BEGINNER_OFFER ? "beginner_offer_dialog" : "offer_tool";
            }
    }

	public class ItemDataVO
	{
		public string type;
		public int amount;
		public string item_name;
        
        public ItemManifestVO manifest;
	}
}

/// <summary>
/// Promotion socket V.
/// </summary>
/// Time to begin displaying the offer - 1480619944
/// Time to stop displaying the offer - 1480706344
/// It is being hidden from display at 1480651314
/// It will be reinstated at 1480751314
/// {"world":{"101":{"player":{"offer":{"end_at":1480706344,"bonus_items":[{"type":"ruby","amount":10},{"type":"item","amount":6,"item_name":"Items::Ore1","manifest":{"name":"Items::Ore1","icon":"Items::Ore1","type":"Items::Types::Resource","price":5,"buyable":true,"usable":false,"visible":true,"unique":false,"player_level":1,"ext_args":{"target":"ore","value":1000,"value_type":"absolute"},"timer":28800}},{"type":"item","amount":1,"item_name":"Items::Summon1","manifest":{"name":"Items::Summon1","icon":"Items::Summon1","type":"Items::Types::Summon","price":399,"buyable":true,"usable":true,"visible":true,"unique":true,"player_level":1,"ext_args":{"points":40}}}],"display_type":"big","lapse_type":2,"theme":2,"id":"000-000-000","tip":"","show_chrome":false,"title":"",
/// "description":"",
/// "show_city":false,
/// "offer_type":"persistent",
/// "detail_icon":"BeginnersOffer_0"}}}}}
public class PromotionSocketVO
{
    public PromotionVO offer;
}

/// <summary>
/// 這個可以去讀 item_manifest.json ， 程式可對齊服務器。
/// </summary>
/// 
/// "item_order": {
/// "resource": [ "Icons::Items::Food1", "Icons::Items::Wood1", "Icons::Items::Stone1", "Icons::Items::Iron1"],
/// "production": [ "Icons::Items::Food2", "Icons::Items::Wood2", "Icons::Items::Stone2",
/// "Icons::Items::Iron2", "Icons::Items::Dsp2", "Icons::Items::Dv", "Icons::Items::Magic"],
/// "consumable_health": [ "Icons::Items::Cph2", "Icons::Icons::Items::Ihs2",
/// "Icons::Items::Ihs3", "Icons::Items::Ihc", "Icons::Items::Ahc", "Icons::Items::Chc", "Icons::Items::Cr"],
/// "rally": [ "Icons::Items::Rpl2", "Icons::Items::Rpl3", "Icons::Items::Rpx",
/// "Icons::Items::Rc", "Icons::Items::Rac", "Icons::Items::Cre"],

/// "item_sale_events": {
/// "850001": [{ "id": 440, "begin_at": 0, "end_at": 1792000000, "price": 200,
/// "featured": false, "max_count": 0, "show_timer": false}],
/// "850017": [{ "id": 445, "begin_at": 0, "end_at": 1792000000, "price": 20,
/// "featured": true, "max_count": 1, "show_timer": false}],
/// "Items::EnhanceBonus6": [{ "id": 399, "begin_at": 1428940800, "end_at": 1429027200,
/// "price": 88, "featured": false, "max_count": 1, "show_timer": true },
/// { "id": 400, "begin_at": 1429027200, "end_at": 1429113600, "price": 188,
/// "featured": false, "max_count": 1, "show_timer": true },
/// { "id": 401, "begin_at": 1429113600, "end_at": 1429200000, "price": 388,
/// "featured": false, "max_count": 2, "show_timer": true },
/// { "id": 402, "begin_at": 1429200000, "end_at": 1429286400, "price": 688,
/// "featured": false, "max_count": 5, "show_timer": true }
/// ]}

/// 
public class ProtoItemsManifestVO
{
    private Dictionary<string, List<ItemManifestVO>> item_orders = null;
	public Dictionary<string, ItemManifestVO> protoItemsByName = null;  // Returns ITEM Manifest By Name
    private Dictionary<string, List<ItemManifestVO>> applicableSpeedUps = null;
    private Dictionary<string, float> speedupItemsEffects = null;
    public List<ItemManifestVO> speedupItemsByValue = null;
    
	public List<ItemManifestVO> sanctuarySpeedItemList = null;
    
    /// <summary>
    /// 加速道具上的时间点
    /// </summary>
    public List<int> speedupItemsTimePoints;

    ItemManifestVO defaultItem;

	public Dictionary<string,List<ItemSalesVO>> itemsWithSaleEvent = new Dictionary<string, List<ItemSalesVO>>();

	//每个sale event的 limit_count  道具ID作为key，值作为数量
	public Dictionary<string,int> itemsLeftCount = new Dictionary<string, int>();

	/// <summary>
	/// Keys are sale event ids as strings, matched elsewhere through string.Empty + id. The map is
	/// replaced wholesale. A non-numeric value makes Convert.ToInt32 throw partway, leaving the map
	/// partly filled.
	/// </summary>
	private void CompleteSalesLeftCountCallBack(Dictionary<string,object> dic)
	{
		itemsLeftCount.Clear();
		foreach (KeyValuePair<string, object> kvp in dic)
		{
			string key = kvp.Key;
			int value = Convert.ToInt32(dic[key]);
			itemsLeftCount[key] = value;
		}
		ApplicationFacade.Instance.SendNotification("ITEM_UPDATED");
		
		this.updateItemSaleDisplayOnChromeFooter();

	}

	public void getSaleEventLeftCountFromServer()
	{
		DServerConnection.instance.Get<Dictionary<string, object>>(
			"v8.3/item_sale_events/sale_count/" + ApplicationVO.realmId + ".json",
			CompleteSalesLeftCountCallBack, null, false, true, true);
	}

	/// <summary>
	/// Reads the bundled manifest synchronously: the empty loop spins the calling thread until WWW
	/// finishes. Every container is recreated first, so a reload starts from scratch and the steps
	/// that append below do not stack.
	/// </summary>
	public void LoadProtoItems(privetor.ProtoItemsManifest diffItems = null)
	{
		//init container
		protoItemsByName = new Dictionary<string, ItemManifestVO>();
		item_orders = new Dictionary<string, List<ItemManifestVO>>();
		speedupItemsEffects = new Dictionary<string, float>();
		applicableSpeedUps = new Dictionary<string, List<ItemManifestVO>>();
		speedupItemsByValue = new List<ItemManifestVO>();
		sanctuarySpeedItemList = new List<ItemManifestVO>();
		//deserialize proto file (include formal file, diff file)
		string path = ItemsManifestProxy.ProtoFilePath();
		WWW www = new WWW(path);
		while (!www.isDone)
		{}
		System.IO.MemoryStream ms = new System.IO.MemoryStream(www.bytes);
		privetor.ProtoItemsManifest items = ProtoBuf.Serializer.Deserialize<privetor.ProtoItemsManifest>(ms);
        //insert from diff file into protoItemsByName
		if(diffItems!=null&&diffItems.store!=null)
			foreach(var itemData in diffItems.store)
				protoItemsByName[itemData.name] = new ItemManifestVO(itemData);
        //insert items from formal file(items which diff file doesn't have)
		foreach(var itemData in items.store)
		{
			// Diff entries were inserted first, so skipping names already present lets a diff
			// entry win over the formal file's entry of the same name.
			if(protoItemsByName.ContainsKey(itemData.name))
				continue;
			protoItemsByName[itemData.name] = new ItemManifestVO(itemData);
		}
        //insert from diff file into item_orders
		if(diffItems!=null&&diffItems.sorted_items!=null)
			foreach(var item in diffItems.sorted_items)
			{
				// A diff order list replaces the formal list of that order_type whole; it is not
				// merged. Names missing from protoItemsByName are dropped silently.
				item_orders[item.order_type] = new List<ItemManifestVO>();
				foreach(string key in item.order_list)
					if(protoItemsByName.ContainsKey(key))
					{
						ItemManifestVO temp = protoItemsByName[key];
						// The list holds the same objects as protoItemsByName, so this flag also
						// shows when the item is fetched by name.
						if(item.order_type==ItemType.featured)
							temp.featured = true;
						item_orders[item.order_type].Add(temp);
					}
			}
		//insert items from formal file(items which diff file doesn't have)
		foreach(var item in items.sorted_items)
		{
			// Formal lists fill only the order types the diff did not supply.
			if(item_orders.ContainsKey(item.order_type))
				continue;
			item_orders[item.order_type] = new List<ItemManifestVO>();
			foreach(string key in item.order_list)
				if(protoItemsByName.ContainsKey(key))
				{
					ItemManifestVO temp = protoItemsByName[key];
					if(item.order_type==ItemType.featured)
					  temp.featured = true;    
					item_orders[item.order_type].Add(temp);
				}
		}

		// Order matters here. AdjustItems needs the finished item_orders, and the speed-up and
		// sanctuary lists read the merged protoItemsByName.
		AdjustItems();
		UpdateSpeedupItems();
		GetSanctuarySpeedupItemList();//get the list which sanctuary needs
	}

	/// <summary>
	/// Order: drop old sale data from every manifest, load the new events, refresh the footer with
	/// the old left counts, then ask the server. Its reply replaces the counts and refreshes the
	/// footer again.
	/// </summary>
	public void seed_sales_event(Dictionary<string, object> dic)
	{
		this.clearItemsSalesEvent();
		this.initItemsSalesEvent(dic);
		this.updateItemSaleDisplayOnChromeFooter();
		this.getSaleEventLeftCountFromServer();
		
	}

	private void clearItemsSalesEvent()
	{
		foreach (KeyValuePair<string, ItemManifestVO> kvp in protoItemsByName)
		{
			kvp.Value.clearItemSales();
		}
	}

	private void initItemsSalesEvent(Dictionary<string, object> dic)
	{
		itemsWithSaleEvent.Clear();
		foreach (KeyValuePair<string, object> kvp  in dic)
		{
			ItemManifestVO itemManifest = GetItemManifestByName(kvp.Key);
			if (itemManifest != null && itemManifest != defaultItem)
			{
				// Only a Dictionary<string, object>[] passes this cast; any other shape, or null,
				// is logged and skipped.
				Dictionary<string, object>[] itemsSales = kvp.Value as Dictionary<string, object>[];
				if (itemsSales == null) {
                    Debuger.Log(kvp.Key + " is empty!!!!!!!!!!!!!!!!!!!!");
                    continue;
                }
                
				// LoadSalesEvent gets the whole array, while the list below keeps only entries
				// that carry all eight keys.
				itemManifest.LoadSalesEvent(itemsSales);

				this.AddFeaturedItem(itemManifest);

				List<ItemSalesVO> list = new List<ItemSalesVO>();
				foreach (Dictionary<string, object> d in itemsSales)
				{
                    if (d == null)
                    {
                        Debuger.Log("d is null in initItemsSalesEvent()");
                        continue;
                    }
                    if (!d.ContainsKey("begin_at"))
                    {
                        Debuger.Log("dic_begin_at is null in initItemsSalesEvent()");
                        continue;
                    }
                    if (!d.ContainsKey("end_at"))
                    {
                        Debuger.Log("dic_end_at is null in initItemsSalesEvent()");
                        continue;
                    }
                    if (!d.ContainsKey("price"))
                    {
                        Debuger.Log("dic_price is null in initItemsSalesEvent()");
                        continue;
                    }
                    if (!d.ContainsKey("featured"))
                    {
                        Debuger.Log("dic_featured is null in initItemsSalesEvent()");
                        continue;
                    }
                    if (!d.ContainsKey("max_count"))
                    {
                        Debuger.Log("dic_max_count is null in initItemsSalesEvent()");
                        continue;
                    }
                    if (!d.ContainsKey("id"))
                    {
                        Debuger.Log("dic_id is null in initItemsSalesEvent()");
                        continue;
                    }
                    if (!d.ContainsKey("show_timer")) {
                        Debuger.Log("dic_show_timer is null in LoadSalesEvent()");
                        continue;
                    }
                    ItemSalesVO vo = new ItemSalesVO();
                    vo.begin_at = Convert.ToInt32(d["begin_at"]);
                    vo.end_at = Convert.ToInt32(d["end_at"]);
                    vo.price = Convert.ToInt32(d["price"]);
                    vo.featured = Convert.ToBoolean(d["featured"]);
                    vo.max_count = Convert.ToInt32(d["max_count"]);
                    vo.id = Convert.ToInt32(d["id"]);
                    vo.show_timer = Convert.ToBoolean(d["show_timer"]);
                    
                    list.Add(vo);
				}

				if (!itemsWithSaleEvent.ContainsKey(kvp.Key))
				{
					itemsWithSaleEvent[kvp.Key] = list;
				}

			}
		}
	}

	/// <summary>
	/// Needs a featured entry in item_orders, else KeyNotFoundException. Names are compared, so an
	/// item appears in that list at most once.
	/// </summary>
	public void AddFeaturedItem(ItemManifestVO vo)
	{
		if (vo != null)
		{
			List<ItemManifestVO> list = item_orders[ItemType.featured];
			ItemManifestVO item = list.Find(delegate(ItemManifestVO o) {
				return o.name == vo.name;
			});
			if (item == null) {
				list.Add(vo);
			}
		}
    }

    /// <summary>
    /// 根据ITEM名称返回 Item管理
    /// </summary>
    /// <returns>Itemmanifest by name.</returns>
    /// <param name="name">Name.</param>
    public ItemManifestVO GetItemManifestByName(string name)
	{
		// Never returns null. A miss returns one shared placeholder, created on the first miss,
		// with empty name, icon and type, price 0, and not buyable, usable or visible. Changes
		// made to it show on every later miss.
		if(protoItemsByName.ContainsKey(name))
			return protoItemsByName[name];
		else {
			if (defaultItem == null) {
                privetor.ProtoItemsManifest.ItemManifestVO vo = new privetor.ProtoItemsManifest.ItemManifestVO();
				vo.name=string.Empty;
				vo.icon=string.Empty;
				vo.type=string.Empty;
				vo.price=0;
				vo.buyable=false;
				vo.usable=false;
				vo.visible=false;
				vo.unique=false;
				vo.player_level=1;
                
                defaultItem = new ItemManifestVO(vo);
			}
			
			return defaultItem;
		}
	}

    /// <summary>
    /// 根据类型返回数据
    /// </summary>
    /// <returns>The items by type.</returns>
    /// <param name="type">Type.</param>
    public Dictionary<string, ItemManifestVO> GetItemsByType(string type, bool check = true)
	{
		var items = new Dictionary<string, ItemManifestVO>();
		foreach(var kvp in protoItemsByName)
		{
			string key = kvp.Key;
			ItemManifestVO value = kvp.Value;
			if(value.type==type)
			{
				if(!check||CheckVisible(value))
				{
					items[key]=value;
				}
			}
		}
		return items; 
	}

	public Dictionary<string, ItemManifestVO> GetItemsByTypeAndTarget(string type, string target)
	{
		var items = new Dictionary<string, ItemManifestVO>();
		foreach(var kvp in protoItemsByName)
		{
			string key = kvp.Key;
			ItemManifestVO value = kvp.Value;
			if(value.type==type && target == value.ext_args.target.ToString() && this.CheckVisible(value))
			{
				items[key]=value;
			}
		}
		return items;
    }

    public Dictionary<string, ItemManifestVO> GetItemsByTypeTargetSkin(string type, string target, string skin)
    {
        var items = new Dictionary<string, ItemManifestVO>();
        foreach (var kvp in protoItemsByName)
        {
            string key = kvp.Key;
            ItemManifestVO value = kvp.Value;
            if (value.type == type && target == value.ext_args.target.ToString() && skin == value.ext_args.skin && this.CheckVisible(value))
            {
                items[key] = value;
            }
        }
        return items;
    }

    /// <summary>
    /// 根据KEY 返回item列表 eg:"rally"
    /// </summary>
    /// <returns>The by shop tab key.</returns>
    /// <param name="key">Key.</param>
    public List<ItemManifestVO> GetItemByShopTabKey(string key)
	{
		// Throws KeyNotFoundException for an unknown key. Returns the stored list, not a copy.
		return item_orders[key];
	}

	/// <summary>
	/// 来自于ShopView
	/// </summary>
	/// <returns><c>true</c>, if visible was checked, <c>false</c> otherwise.</returns>
	/// <param name="vo">Vo.</param>
	public bool CheckVisible(ItemManifestVO vo)
	{
		// An item shows only when it is visible and either buyable or already owned by the player.
		// Null gives false.
		if(vo==null)
			return false;        if (!vo.visible)
			return false;
        
        return vo.buyable || PlayerProxy.Instance.PlayerVO.GetItemQuantity (vo.name) > 0;
    }

    /// <summary>
    /// 筛选出在Item Sale Event中最高价格的那一级
    /// </summary>
    /// <returns><c>true</c>, if visible was checked, <c>false</c> otherwise.</returns>
    /// <param name="vo">Vo.</param>
    public bool CheckSaleEventVisible(ItemManifestVO vo)
    {
        // Owned items always show, and so do items with no sale event. Only the first sale in
        // period counts, because of the break. A limited sale (max_count nonzero) hides the item
        // when its id has no left-count entry, as before the server count arrives, or when the
        // count is 0.
        if (PlayerProxy.Instance.PlayerVO.GetItemQuantity(vo.name) > 0) return true;
        if (!itemsWithSaleEvent.ContainsKey(vo.name)) return true;
        
        List<ItemSalesVO> salesEvent = itemsWithSaleEvent[vo.name];
        for (int i = 0; i < salesEvent.Count; i++) {
            if (salesEvent[i].InPeriod(ApplicationVO.CurrentServerTime)) {
                if (salesEvent[i].max_count != 0) {
                    if (
                        !itemsLeftCount.ContainsKey(string.Empty + salesEvent[i].id) ||
                        itemsLeftCount[string.Empty + salesEvent[i].id] == 0
                    ) {
                        return false;
                    }
                }
                break;
            }
        }
        return true;
    }

	/// <summary>
	/// Returns the seconds left on the soonest-ending timed sale that is in period and either
	/// unlimited or still in stock, or 0 when there is none. Remaining times of 3600 and 600 give
	/// 600. 0 also means "not found yet", so a sale with 0 seconds left does not pin the result.
	/// </summary>
	public int GetItemSaleDisplayOnChromeFooterTime()
	{
		if (itemsWithSaleEvent == null) {
            return 0;
        }
        int countdown = 0;
        foreach (KeyValuePair<string, List<ItemSalesVO>> kvp in itemsWithSaleEvent) 
        {
            List<ItemSalesVO> salesEvent = kvp.Value;
            for (int i = 0; i < salesEvent.Count; i++) {
                if (salesEvent[i].show_timer && salesEvent[i].InPeriod(ApplicationVO.CurrentServerTime)) {
                    if (salesEvent[i].max_count == 0 ||
                        (
                            itemsLeftCount.ContainsKey(string.Empty + salesEvent[i].id) &&
                            itemsLeftCount[string.Empty + salesEvent[i].id] != 0
                    )) {
                        int remain = salesEvent[i].end_at - ApplicationVO.CurrentServerTime;
                        if (countdown == 0 || remain < countdown) {
                             countdown = remain;
                        }
                    }
                }
            }
        }
        return countdown;
	}

	private void updateItemSaleDisplayOnChromeFooter()
	{
        if (MainContainer.Instance == null)
        {
            return;
        }
        Mainchrome mainchrome = MainContainer.Instance.mainchrome;
        if (mainchrome == null) {
            return;
        }
        int countdown = this.GetItemSaleDisplayOnChromeFooterTime();
        mainchrome.SetItemSaleDiscountCountdown(countdown);
        
	}

    /// <summary>
    /// 用在shopview
    /// </summary>
    /// <returns>The items.</returns>
    /// <param name="type">Type.</param>
    public List<ItemManifestVO> Items(string type)
	{
		// For the featured tab this returns a new list of the entries whose featured flag is set.
		// Sale-featured entries come first and each group keeps its stored order: [A, B*, C, D*]
		// gives [B*, D*, A, C]. Other tabs return the stored list itself, so a caller's changes
		// alter the catalogue.
		if(type == ItemType.featured)
		{
			List<ItemManifestVO> temp = new List<ItemManifestVO>();
			foreach(ItemManifestVO value in item_orders[type])
			{
				if(value.featured)
				{
					temp.Add(value);
				}
			}
            //将featured的数据内部 根据salesID 分为两部分 然后组合
		    List<ItemManifestVO> front = new List<ItemManifestVO>();
            List<ItemManifestVO> back = new List<ItemManifestVO>();
            foreach (ItemManifestVO value in temp) {
                if (value.sales_featured) {
                    front.Add(value);
                }
                else {
                    back.Add(value);
                }
            }
			back.InsertRange(0, front);
			return back;
		}
        return item_orders[type];
	}

    public Dictionary<string, List<ItemManifestVO>> ApplicableSpeedUps
    {
        get { return applicableSpeedUps; }
    }

    public Dictionary<string, float> SpeedUpEffects
    {
        get { return speedupItemsEffects; }
	}

	/// <summary>
	/// In Region - UnitDetail - UpgradeViewMediator - SpeedUps will be used
	/// In Sanctuary - TempleView - JoinRitualUpdateMediator - SpeedUps will be used
	/// </summary>
	private void GetSanctuarySpeedupItemList()
	{
		// Appends to sanctuarySpeedItemList, which only LoadProtoItems resets.
		foreach(var item in protoItemsByName)
		{
			ItemManifestVO itemVO = item.Value;
			if (itemVO.type == "Items::Types::AltarSpeedUp")
			{
				sanctuarySpeedItemList.Add(itemVO);
			}
		}
		sanctuarySpeedItemList.Sort( new SpeedupItemsCompareByTime());
	}
    /// <summary>
    /// 加速道具 编数组
    /// </summary>
    public void UpdateSpeedupItems()
	{//SpeedupView PropertyToolTab

        // SpeedUp items are sorted by ext_args.target into "all", "units" (target "unit") and
        // "march". Other targets get an effect entry but no list. Every AvaSpeedUp goes to
        // "avamarch" whatever its target. These four lists are replaced on each call, while
        // speedupItemsByValue is reset only by LoadProtoItems.
        applicableSpeedUps["all"] = new List<ItemManifestVO>();
        applicableSpeedUps["units"] = new List<ItemManifestVO>();
        applicableSpeedUps["march"] = new List<ItemManifestVO>();
        applicableSpeedUps["avamarch"] = new List<ItemManifestVO>();
        
        foreach (var item in protoItemsByName)
        {
            ItemManifestVO value = item.Value;
            if (value.type == "Items::Types::SpeedUp" || value.type == "Items::Types::AvaSpeedUp")
            {
                if (value.type == "Items::Types::SpeedUp")
                {
                    switch (value.ext_args.target.ToString())
                    {
						case "all":
							applicableSpeedUps["all"].Add(value);//cityspeedupitem
							break;
						case "unit":
							applicableSpeedUps["units"].Add(value);
							break;
						case "march":
							applicableSpeedUps["march"].Add(value);
							break;

                    }
                }
                else 
                {
                    applicableSpeedUps["avamarch"].Add(value);
                }

				float speedupValue = value.ext_args.value;
				// Percent items store a multiplier: value 20 becomes 1 - 20 * 0.01 = 0.8. Other
				// value types keep the raw value and also join speedupItemsByValue, which feeds
				// the time points.
				if (value.ext_args.value_type.ToString() == "by_percent")
				{
					speedupValue = 1 - speedupValue * 0.01f;
				}
				else {
					speedupItemsByValue.Add(value);
				}
				speedupItemsEffects[value.name] = speedupValue;
			}
		}
		speedupItemsByValue.Sort(new SpeedupItemsCompareByTime());
		AdjustSpeedUpTimePoints();


	}

	/// <summary>
	/// Builds size + 1 thresholds: 0 first, then one per adjacent pair for the time cheaper items
	/// buy at the next item's price, then 600000000 last. With prices 10 and 50 and a first value
	/// of 60, the list is 0, 300, 600000000. The list is rebuilt on each call.
	/// </summary>
	private void AdjustSpeedUpTimePoints()
	{
		speedupItemsTimePoints = new List<int>();
        int size = speedupItemsByValue.Count; 
		speedupItemsTimePoints.Add(0);
        for (int i = 0; i < size - 1; i++) {
            speedupItemsTimePoints.Add( 
                Pick(i, speedupItemsByValue[i + 1].price, speedupItemsByValue[i].price)
            );
        }
		speedupItemsTimePoints.Add(600000000);
	}

	/// <summary>
	/// Recursively turns a price into time bought with cheaper absolute speed-ups: whole copies of
	/// item index at price min, plus the remainder passed to index-1 at that item's price. Example
	/// with prices 10, 50, 120 and values 60, 300, 900: Pick(1, 120, 50) = 120/50*300 + Pick(0, 20,
	/// 10) = 600 + 20/10*60 = 720. The division is integer division, so min must never be zero. At
	/// index -1 it still reads element 0 but returns 0.
	/// </summary>
	private int Pick(int index, int max, int min)
	{
		int value = System.Convert.ToInt32(speedupItemsByValue[index<0?0:index].ext_args.value);
		int rep = speedupItemsByValue[index-1<0?0:index-1].price;
        return index<0?0:(max/min*value)+Pick(index-1,max%min,rep);
	}

    /// <summary>
    /// 将打包好的item 合并到 item_order 中
    /// </summary>
    private void AdjustItems()
	{
		// Appends the production list to the resource list. The indexer throws
		// KeyNotFoundException if either key is absent; the null check only covers a stored null.
		if (item_orders[ItemType.resource] != null)
		{
			item_orders[ItemType.resource].AddRange(item_orders["production"]);
		}
	}
}

/// <summary>
/// The signed-in player (PlayerVO) and the server calls that change it: items used, bought or
/// bought and used, free speed-ups, quests, level-up and retention rewards, renaming, alliance
/// creation and the tutorial's end. The requirement checks (what a building, research or troop
/// asks of the player's city, items and research) live here too. Requests:
///   player.json (GET load, PUT rename), player_items/{item}.json (DELETE: use),
///   player_items.json (POST: buy), player_items/buy_and_use.json, player_items/free_speedup,
///   player_quests/claim.json?quest_name=, player/claim_levelup, player/claim_retention,
///   player/fte_complete, alliances.json, chat_abuse_reports.json, log.
/// </summary>
public class PlayerProxy : PureMVC.Patterns.Proxy
{
    public new const string NAME = "PlayerProxy";

    /// <summary>
    /// Set when the daily login reward should pop once the post-login data is in.
    /// </summary>
    public static bool shouldPopDailyLogin;

    private static PlayerProxy _instance;
    private PlayerVO playerVO = new PlayerVO();

    /// <summary>
    /// Becomes the current player proxy (InitializeModelCommand registers it at each start).
    /// </summary>
    public PlayerProxy() : base(NAME)
    {
        _instance = this;
    }

    public static PlayerProxy Instance
    {
        get
        {
            if (_instance == null)
            {
                new PlayerProxy();
            }
            return _instance;
        }
    }

    public PlayerVO PlayerVO
    {
        get { return playerVO; }
    }

    /// <summary>
    /// Seconds left in the running tournament (0 or less when none runs).
    /// </summary>
    public int CurrentTournamentTime
    {
        get { return playerVO.current_tournament_end < 0 ? 0 : playerVO.current_tournament_end - ApplicationVO.CurrentServerTime; }
    }

    public bool HasDummyEvent
    {
        get { return playerVO.has_dummyitem_event == true; }
    }

    #region player data

    /// <summary>
    /// Takes the player of a response: the quest lists (seeded apart, from player_quests) carry
    /// over when it has none; listeners hear PLAYER_UPDATED and updateRuby, and allianceAccept when
    /// the player had no alliance and now has one.
    /// </summary>
    public void Seed(PlayerVO vo)
    {
        if (vo == null)
        {
            return;
        }
        if (vo.completed_quests == null)
        {
            vo.completed_quests = playerVO.completed_quests;
        }
        if (vo.claimed_quests == null)
        {
            vo.claimed_quests = playerVO.claimed_quests;
        }
        bool accepted = playerVO.alliance == null && vo.alliance != null;
        playerVO = vo;
        UpdateFreeSpeedUpTime();
        SendNotification("PLAYER_UPDATED", playerVO);
        SendNotification("updateRuby");
        // The player has been taken into an alliance (its chat room is joined).
        if (accepted)
        {
            SendNotification("allianceAccept");
        }
    }

    /// <summary>
    /// Reads the completed and claimed quests from their bit strings (PlayerQuestsVO: one bit per
    /// recommended quest of the manifest, slot 0 the lowest bit of the last hex digit).
    /// </summary>
    public void SeedPlayerQuests(PlayerQuestsVO quests)
    {
        playerVO.completed_quests = QuestsFromBitStr(quests == null ? null : quests.completed);
        playerVO.claimed_quests = QuestsFromBitStr(quests == null ? null : quests.claimed);
    }

    private static List<string> QuestsFromBitStr(string bits)
    {
        List<string> quests = new List<string>();
        if (string.IsNullOrEmpty(bits))
        {
            return quests;
        }
        string[] slots = ManifestProxy.manifestVO.recommended_quests;
        for (int digit = 0; digit < bits.Length; digit++)
        {
            int value = Convert.ToInt32(bits[bits.Length - 1 - digit].ToString(), 16);
            for (int bit = 0; bit < 4; bit++)
            {
                int slot = digit * 4 + bit;
                if ((value & (1 << bit)) != 0 && slot < slots.Length)
                {
                    quests.Add(slots[slot]);
                }
            }
        }
        return quests;
    }

    /// <summary>
    /// Fetches the player; the three flags are the request's loading screen, retry and automatic
    /// retry.
    /// </summary>
    public void load(Action onComplete = null, bool showLoading = true, bool retry = true, bool autoRetry = true)
    {
        DServerConnection.instance.Get<PlayerVO>("player.json", delegate(PlayerVO vo)
        {
            Seed(vo);
            if (onComplete != null)
            {
                onComplete();
            }
        }, null, showLoading, retry, autoRetry);
    }

    public void Rename(string name, Action onRenamed, ErrorCallBack onRefused)
    {
        Dictionary<string, string> body = new Dictionary<string, string> { { "player[name]", name } };
        DServerConnection.instance.Put<PlayerVO>("player.json", body, delegate(PlayerVO vo)
        {
            Seed(vo);
            if (onRenamed != null)
            {
                onRenamed();
            }
        }, onRefused);
    }

    /// <summary>
    /// The free speed-up seconds: the base, plus the alliance's share while in an alliance, plus
    /// the paying player's share.
    /// </summary>
    public void UpdateFreeSpeedUpTime()
    {
        int seconds = Math.Max(0, ApplicationVO.free_speedup_base);
        if (playerVO != null && playerVO.alliance != null)
        {
            seconds += ApplicationVO.free_speedup_alliance;
        }
        if (ApplicationVO.is_pay)
        {
            seconds += ApplicationVO.free_speedup_pay;
        }
        ApplicationVO.free_speedup = seconds;
    }

    public void ClearBeginnerProtectionExtension()
    {
        playerVO.beginner_protection_extension = false;
        playerVO.be_attacked_after_beginner_protection = false;
        SendNotification("PLAYER_UPDATED", playerVO);
    }

    #endregion

    #region items

    /// <summary>
    /// Uses quantity of the item; onComplete runs after the player and city are updated. A chest
    /// used is told with its item (use_chest_item: its box opens with what the answer says came,
    /// all the chests' contents).
    /// </summary>
    public void UseItem(string name, Action onComplete = null, int quantity = 1)
    {
        Dictionary<string, string> args = new Dictionary<string, string> { { "quantity", quantity.ToString() } };
        UseItem(name, args, delegate(ItemResponse vo)
        {
            ShopItemVO used = ItemProxy.getInstance().GetShopItemByName(name);
            if (used != null && used.type == ItemConstants.TYPE_CHEST)
            {
                // The shop's item is shared with its lists: the box gets its own, which shows what came.
                ItemResponse.ItemUsedResult came = vo.result.item_response;
                ShopItemVO box = new ShopItemVO { name = used.name, type = used.type, title = used.title, desc = used.desc, icon = used.icon,
                    show_items = new Dictionary<string, object>(), show_eqs = came.chest_equipments };
                if (came.chest_items != null)
                {
                    foreach (KeyValuePair<string, int> item in came.chest_items)
                    {
                        box.show_items[item.Key] = item.Value;
                    }
                }
                SendNotification("use_chest_item", box);
            }
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    /// <summary>
    /// Uses the item with the arguments its use takes (target, quantity...); the reply updates the
    /// player, the cities and the item count, then onComplete gets it.
    /// </summary>
    public void UseItem(string name, Dictionary<string, string> args, Action<ItemResponse> onComplete, ErrorCallBack onError = null, bool showLoading = true)
    {
        SendUseItem(name, args, delegate(ItemResponse vo)
        {
            ApplyItemResponse(vo, name, Quantity(args));
            if (onComplete != null)
            {
                onComplete(vo);
            }
        }, onError, showLoading);
    }

    /// <summary>
    /// Opens a chest dropped in a battle report or a campaign.
    /// </summary>
    public void UseDropChest(string chestName, Action<ItemResponse> onComplete)
    {
        UseItem(chestName, new Dictionary<string, string> { { "quantity", "1" } }, onComplete);
    }

    /// <summary>
    /// Uses a troop upgrade item: the reply's player and city are taken (the items, the troop's
    /// level, the gold), TroopUpgradeProxy reads the upgrade from the reply.
    /// </summary>
    public void UseItemForTroopUpgrade(string name, Dictionary<string, string> args, Action<ItemResponse> onComplete, Action onError = null)
    {
        SendUseItem(name, args, delegate(ItemResponse vo)
        {
            ApplyItemResponse(vo, name, Quantity(args));
            onComplete(vo);
        }, onError == null ? null : (ErrorCallBack)delegate(ErrorVO error) { onError(); }, true);
    }

    private void SendUseItem(string name, Dictionary<string, string> args, Action<ItemResponse> onReply, ErrorCallBack onError, bool showLoading)
    {
        DServerConnection.instance.Delete<ItemResponse>("player_items/" + name + ".json", args ?? new Dictionary<string, string>(), onReply, onError, showLoading);
    }

    private static int Quantity(Dictionary<string, string> args)
    {
        string quantity;
        return args != null && args.TryGetValue("quantity", out quantity) ? int.Parse(quantity) : 1;
    }

    private void TakeItems(string name, int quantity)
    {
        if (playerVO.items != null)
        {
            playerVO.UpdateItem(name, Math.Max(0, playerVO.GetItemQuantity(name) - quantity));
        }
    }

    /// <summary>
    /// The player of the reply when it sends one, else the used items are taken off; its cities
    /// go to the city proxy, and their views are told as the city's own updates tell them. Boosts
    /// the reply changed are read again by the boosts' proxy, and their views rebuilt.
    /// </summary>
    private void ApplyItemResponse(ItemResponse vo, string usedItem, int usedQuantity)
    {
        PlayerVO player = vo.result == null ? null : (vo.result.player ?? (vo.result.item_response == null ? null : vo.result.item_response.player));
        Dictionary<string, long> boosts = playerVO.boosts;
        if (player != null)
        {
            Seed(player);
        }
        else if (usedItem != null)
        {
            TakeItems(usedItem, usedQuantity);
        }
        if (vo.result != null && vo.result.item_response != null && vo.result.item_response.cities != null)
        {
            string dragons = Dragons();
            CityProxy.GetInstance().Seed(vo.result.item_response.cities);
            SendNotification("RESOURCE_CHANGED");
            // A rename item used on a dragon: the keep's profile (on the city's update) and the
            // keep's top and dialog (on the dragon's properties) show its new name. An egg used:
            // the dragon's model follows its new level (on the city's update).
            if (Dragons() != dragons)
            {
                SendNotification("CITY_UPDATED");
                SendNotification("dragonproperties");
            }
            // An egg used: the city finds the dragon hatched since its record (the egg's use) and
            // the hatch (its guidance, its birth) runs.
            SendNotification("dragon_egg_compare");
        }
        // An unlock item used on an assistant slot: the reply's slots are its general's.
        if (vo.result != null && vo.result.item_response != null && vo.result.item_response.general_slot != null)
        {
            GeneralProxy.Instance.SeedAssistantGeneral(vo.result.item_response.general_slot);
        }
        SendNotification("ITEM_UPDATED");
        if (!SameBoosts(boosts, playerVO.boosts))
        {
            BuffInfoProxy.Instance.UpdateBoosts();
            SendNotification("buffinfoupdate");
        }
    }

    // The capital's dragons' names and levels, by type.
    private static string Dragons()
    {
        CityDetail city = CityProxy.GetInstance().City;
        if (city == null || city.Dragons == null)
        {
            return string.Empty;
        }
        return string.Join("\n", city.Dragons.ConvertAll(dragon => dragon.type + "=" + dragon.name + " " + dragon.level).ToArray());
    }

    private static bool SameBoosts(Dictionary<string, long> before, Dictionary<string, long> after)
    {
        if (before.Count != after.Count)
        {
            return false;
        }
        foreach (KeyValuePair<string, long> boost in before)
        {
            long end;
            if (!after.TryGetValue(boost.Key, out end) || end != boost.Value)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Whether the player's rubies pay for quantity of the item (at its sale price when on sale).
    /// </summary>
    public bool VerifyRuby(string itemName, int quantity)
    {
        return playerVO.rubies >= ItemProxy.getInstance().GetSalePriceByItemName(itemName) * quantity;
    }

    /// <summary>
    /// Buys quantity of the item from the shop tab; without the rubies the payment list opens
    /// for the source instead.
    /// </summary>
    public void BuyItem(string name, string tabType, string source, Action onComplete = null, int quantity = 1, Dictionary<string, string> args = null)
    {
        if (!VerifyRuby(name, quantity))
        {
            SendNotification("requestPaymentList", source);
            return;
        }
        Dictionary<string, string> body = args == null ? new Dictionary<string, string>() : new Dictionary<string, string>(args);
        body["item_name"] = name;
        body["quantity"] = quantity.ToString();
        body["tab_type"] = tabType;
        DServerConnection.instance.Post<ItemResponse>("player_items.json", body, delegate(ItemResponse vo)
        {
            ApplyItemResponse(vo, null, 0);
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    /// <summary>
    /// Buys buyQuantity of the item and uses useQuantity of it at once; without the rubies the
    /// payment list opens for the source instead.
    /// </summary>
    public void BuyAndUse(string name, string tabType, string source = "", Action onComplete = null, int buyQuantity = 1, int useQuantity = 1, Dictionary<string, string> args = null)
    {
        if (!VerifyRuby(name, buyQuantity))
        {
            SendNotification("requestPaymentList", source);
            return;
        }
        Dictionary<string, string> body = args == null ? new Dictionary<string, string>() : new Dictionary<string, string>(args);
        body["item_name"] = name;
        body["quantity"] = buyQuantity.ToString();
        body["use_quantity"] = useQuantity.ToString();
        body["tab_type"] = tabType;
        DServerConnection.instance.Post<ItemResponse>("player_items/buy_and_use.json", body, delegate(ItemResponse vo)
        {
            ApplyItemResponse(vo, null, 0);
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    /// <summary>
    /// Buys one of the item and uses it with the arguments its use takes.
    /// </summary>
    public void BuyAndUse(string name, Dictionary<string, string> args, string tabType, string source, Action onComplete)
    {
        BuyAndUse(name, tabType, source, onComplete, 1, 1, args);
    }

    /// <summary>
    /// Finishes the job with the free speed-up time; the reply's city and player are taken.
    /// </summary>
    public void FreeSpeedUp(JobVO job, Action onComplete = null)
    {
        Dictionary<string, string> body = new Dictionary<string, string> { { "job_id", job.id.ToString() } };
        DServerConnection.instance.Post<InstantResponse>("player_items/free_speedup", body, delegate(InstantResponse vo)
        {
            CityProxy.GetInstance().Seed(vo.result.city);
            Seed(vo.result.player);
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    /// <summary>
    /// The store's ruby packages (through the store listener), for the payment dialog.
    /// </summary>
    public void Pay(Action<List<PayoutVo.Payout>> onList)
    {
        StoreKitListener.RequestPayout(onList, true);
    }

    #endregion

    #region requirements

    private CityDetail City
    {
        get { return CityProxy.GetInstance().City; }
    }

    /// <summary>
    /// Everything the requirement asks: resources, idle population, items, buildings, research and
    /// dragon levels.
    /// </summary>
    public bool checkRequirement(RequirementsVO requirements)
    {
        return CheckRequirementWithResources(requirements) && CheckRequirementWithItems(requirements)
            && CheckRequirementWithBuildings(requirements) && CheckRequirementWithResearch(requirements)
            && CheckRequirementWithDragons(requirements);
    }

    /// <summary>
    /// An instant (ruby) training pays the resources and items: the buildings, research and dragon
    /// levels remain.
    /// </summary>
    public bool CheckInstantTrainRequirement(RequirementsVO requirements)
    {
        return CheckRequirementWithBuildings(requirements) && CheckRequirementWithResearch(requirements)
            && CheckRequirementWithDragons(requirements);
    }

    /// <summary>
    /// An instant (ruby) research pays the resources and items: the buildings and research remain.
    /// </summary>
    public bool CheckInstantResearchRequirement(RequirementsVO requirements)
    {
        return CheckRequirementWithBuildings(requirements) && CheckRequirementWithResearch(requirements);
    }

    /// <summary>
    /// The city holds each resource asked and the idle population.
    /// </summary>
    public bool CheckRequirementWithResources(RequirementsVO requirements)
    {
        foreach (KeyValuePair<string, int> resource in requirements.resources)
        {
            long held;
            if (!City.resources.TryGetValue(resource.Key, out held) || held < resource.Value)
            {
                return false;
            }
        }
        return City.idlePopulation >= requirements.population;
    }

    public bool CheckRequirementWithItems(RequirementsVO requirements)
    {
        foreach (KeyValuePair<string, int> item in requirements.items)
        {
            if (playerVO.GetItemQuantity(item.Key) < item.Value)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The city has a building of each type asked at the level asked or higher.
    /// </summary>
    public bool CheckRequirementWithBuildings(RequirementsVO requirements)
    {
        foreach (KeyValuePair<string, int> building in requirements.buildings)
        {
            if (City.GetMaxBuildingLevel(building.Key) < building.Value)
            {
                return false;
            }
        }
        return true;
    }

    private bool CheckRequirementWithResearch(RequirementsVO requirements)
    {
        foreach (KeyValuePair<string, int> research in requirements.research)
        {
            if (playerVO.GetResearchLevel(research.Key) < research.Value)
            {
                return false;
            }
        }
        return true;
    }

    private bool CheckRequirementWithDragons(RequirementsVO requirements)
    {
        foreach (KeyValuePair<string, int> dragon in requirements.dragon_levels)
        {
            GreatDragon cityDragon = City.GetDragonByType(dragon.Key);
            if (cityDragon == null || cityDragon.level < dragon.Value)
            {
                return false;
            }
        }
        return true;
    }

    #endregion

    #region rewards and quests

    /// <summary>
    /// Opens the level-up dialog while a level-up message waits to be claimed.
    /// </summary>
    public void CheckLevelUp()
    {
        if (playerVO.levelup_message != null && playerVO.levelup_message.Length > 0)
        {
            (Facade.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy).OpenDialog("levelup");
        }
    }

    /// <summary>
    /// Claims the rewards of the level; the dialog closes and the next waiting level-up opens.
    /// </summary>
    public void LevelClaim(int level)
    {
        Dictionary<string, string> body = new Dictionary<string, string> { { "level", level.ToString() } };
        DServerConnection.instance.Post<LevelClaimResponse>("player/claim_levelup", body, delegate(LevelClaimResponse vo)
        {
            CityProxy.GetInstance().Seed(vo.result.city);
            playerVO.levelup_message = vo.result.levelup_message;
            (Facade.RetrieveProxy(DialogsProxy.NAME) as DialogsProxy).CloseDialogByID("levelup");
            CheckLevelUp();
        });
    }

    public void ClaimQuest(QuestVO quest)
    {
        DServerConnection.instance.Put<ClaimQuestResponse>("player_quests/claim.json?quest_name=" + quest.name, delegate(ClaimQuestResponse vo)
        {
            if (vo.result.cities != null)
            {
                CityProxy.GetInstance().Seed(vo.result.cities);
            }
            Seed(vo.result.player);
            if (vo.player_quests != null)
            {
                SeedPlayerQuests(vo.player_quests);
            }
            if (vo.result.items != null)
            {
                playerVO.UpdateItems(vo.result.items);
            }
            SendNotification("questClaimed", quest);
        });
    }

    /// <summary>
    /// Claims the retention reward; it leaves the post-login list, so the next one comes up.
    /// </summary>
    public void ClaimRetention(string name, Action onComplete)
    {
        Dictionary<string, string> body = new Dictionary<string, string> { { "name", name } };
        DServerConnection.instance.Post<ItemResponse>("player/claim_retention", body, delegate(ItemResponse vo)
        {
            ApplyItemResponse(vo, null, 0);
            if (ApplicationVO.postLoginData != null && ApplicationVO.postLoginData.result != null && ApplicationVO.postLoginData.result.nday_retention != null)
            {
                foreach (KeyValuePair<string, Retention> retention in new List<KeyValuePair<string, Retention>>(ApplicationVO.postLoginData.result.nday_retention))
                {
                    if (retention.Value.name == name)
                    {
                        ApplicationVO.postLoginData.result.nday_retention.Remove(retention.Key);
                    }
                }
            }
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    /// <summary>
    /// A quest claim's reply: the player, the cities and items after the reward.
    /// </summary>
    public class ClaimQuestResponse : BaseVO
    {
        public Result result;

        public class Result
        {
            public bool success;
            public PlayerVO player;
            public List<CityDetail> cities;
            public Dictionary<string, int> items;
        }
    }

    #endregion

    #region tutorial, alliance, chat, logs

    /// <summary>
    /// Tells the server the first-time tutorial is done; its answer is a new sign-in, handed on.
    /// </summary>
    public void FteComplete(Action<SignInVO> onSignedIn)
    {
        DServerConnection.instance.Post<SignInVO>("player/fte_complete", new Dictionary<string, string>(), delegate(SignInVO vo)
        {
            onSignedIn(vo);
        });
    }

    /// <summary>
    /// Records the tutorial step reached (a BI id), so the server knows the tutorial's progress.
    /// </summary>
    public void SaveGuidanceSteps(string biID)
    {
        SaveLog(new Dictionary<string, string> { { "type", "fte-bi" }, { "step-id", biID } });
    }

    /// <summary>
    /// Records the answer to the rate-the-app question asked from source.
    /// </summary>
    public void SaveLogs(string source, string answer)
    {
        SaveLog(new Dictionary<string, string> { { "type", "app_rater" }, { "source", source }, { "answer", answer ?? string.Empty } });
    }

    /// <summary>
    /// Posts a "log" record (its fields as log[name] form fields); the answer is not used.
    /// </summary>
    private void SaveLog(IDictionary<string, string> payload)
    {
        Dictionary<string, string> body = new Dictionary<string, string>();
        foreach (KeyValuePair<string, string> field in payload)
        {
            body["log[" + field.Key + "]"] = field.Value;
        }
        DServerConnection.instance.Post<BaseVO>("log", body, null, null, false, false);
    }

    public void CreateAlliance(string name, string description, Action onCreated)
    {
        Dictionary<string, string> body = new Dictionary<string, string>
        {
            { "alliance[name]", name },
            { "alliance[description]", description },
        };
        DServerConnection.instance.Post<CreateAllianceResponse>("alliances.json", body, delegate(CreateAllianceResponse vo)
        {
            playerVO.alliance = vo.result.alliance;
            // The founder is the alliance's overlord as soon as it is made.
            playerVO.alliance_role = "overlord";
            if (vo.result.completed_quests != null)
            {
                playerVO.completed_quests = vo.result.completed_quests;
            }
            SendNotification("PLAYER_UPDATED", playerVO);
            SendNotification("createAllianceSucess", vo.result.alliance);
            SendNotification("allianceCreated");
            if (onCreated != null)
            {
                onCreated();
            }
        }, delegate(ErrorVO error)
        {
            // The server's reason (a name missing or taken), and no retry.
            ApplicationFacade.Instance.PopupConfirmDialog(new ConfirmationVO(error.result.title));
        }, true, false);
    }

    /// <summary>
    /// Reports the message's sender for abuse, with the room's messages around it as context.
    /// </summary>
    public void ReportChatAbuse(ChatMessageVO[] context, PlayerChatMessageVO message, Action onReported)
    {
        List<string> lines = new List<string>();
        foreach (ChatMessageVO line in context)
        {
            PlayerChatMessageVO playerLine = line as PlayerChatMessageVO;
            lines.Add((playerLine != null && playerLine.Sender != null ? playerLine.Sender.name + ": " : string.Empty) + line.Text);
        }
        Dictionary<string, string> body = new Dictionary<string, string>
        {
            { "reported_player_id", message.Sender.id.ToString() },
            { "message", message.Text },
            { "room", message.Room.ToString() },
            { "context", Newtonsoft.Json.JsonConvert.SerializeObject(lines) },
        };
        DServerConnection.instance.Post<BaseVO>("chat_abuse_reports.json", body, delegate(BaseVO vo)
        {
            if (onReported != null)
            {
                onReported();
            }
        });
    }

    #endregion
}
