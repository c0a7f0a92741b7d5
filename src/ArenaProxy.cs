/*
 * Keeps the player's arena state as a PureMVC proxy: base info with troops and rank, competitors,
 * the rank list, store items with per-item purchase counts, and recent battle reports. Request
 * methods post to or get from the server through DServerConnection, and their callbacks overwrite
 * the cached state and send a notification string so views can refresh. Reports live in memory and
 * are mirrored in a per-realm, per-player SQLite table. The newest report id is kept in
 * PlayerPrefs, so only newer reports are fetched. Store items are cached on disk under a
 * server-sent cache-break number, and a change in that number loads a different file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
using Microsoft.Data.Sqlite;
using System.Reflection;
using Newtonsoft.Json;
using PrivetorUtilities;

public class ArenaProxy : Proxy
{
	public const string NAME = "ArenaProxy";
	/// <summary>
	/// Sent as the "source" value by every RequestCompetitor call. Being static, it must be set
	/// before that call to take effect.
	/// </summary>
	public static int open_source = 0;
	public class JsonCompetitor
	{
		public List<ArenaCompetitor> competitor_list;
	}

	/// <summary>
	/// Player arena info as sent by the server. SetBaseInfoVO fills each troop's levels and may
	/// overwrite prevRank.
	/// </summary>
	public class ArenaBaseInfoVO
	{
		public int free_times;
		public int bought_pvp_times;
		public string arena_title;
		public int prevRank;
		public int rank;
		public int troop_index;
		/// <summary>
		/// Compared by DownloadReports with the id stored in PlayerPrefs to decide whether newer
		/// reports exist.
		/// </summary>
		public int max_arena_report_id;
		public int pvp_times_price;
		public int points;
		public int power_limit;
		public Dictionary<string, ArenaTroopVO> troops;
	}
		
	/// <summary>
	/// One arena troop: unit counts keyed by unit type, a dragon name and a general id. Its
	/// properties derive load, march time and might through other proxies.
	/// </summary>
	public class ArenaTroopVO
	{
		public Dictionary<string, int> units;
		public Dictionary<string, int> levels;
		public string dragon;
		public int general;
		public int power;
		public void Log()
		{
			string str = "ArenaTroopVO dragon " + dragon + " general " + general + " ";
			if (units != null)
			{
				foreach (KeyValuePair<string, int> it in units)
				{
					str += it.Key + " " + it.Value + ", ";
				}
			}
			Debuger.Log(str);
		}
		/// <summary>
		/// Returns 0 when there are no units or the general id is not found; otherwise CityProxy
		/// computes the load for these units with that general.
		/// </summary>
		public long LoadCapacity {
			get {
				if (units == null) return 0;
				GeneralVO gvo = GeneralProxy.Instance.GetGeneralById (general);
				if (gvo == null) return 0;
				return CityProxy.GetInstance ().TroopsLoad (units, gvo);
			}
		}

        /// <summary>
        /// The march target comes from MarchSwapPanel's static selection. The dragon flag is true
        /// only for a non-empty dragon name.
        /// </summary>
        public void SetListItemTime(UITimer timer)
        {
            if (units == null)
            {
                units = new Dictionary<string, int>();
            }
            GeneralVO gvo = GeneralProxy.Instance.GetGeneralById(general);
            CityProxy.instance.SetMarchTime(new Vector2(MarchSwapPanel.static_selectMarchType.xCoord, MarchSwapPanel.static_selectMarchType.yCoord),
                                                            units, SelectMarchTypeContent.selected, gvo, !string.IsNullOrEmpty(dragon),
                                                            false, 0, 0, dragon, timer);
        }

		/// <summary>
		/// Reading this getter replaces null units with an empty dictionary. After that,
		/// TroopsMight and TroopsTotal iterate an empty set instead of returning early. The getter
		/// returns 0 when the general is not found.
		/// </summary>
		public int MarchTime {
			get {
                if (units == null)
                {
                    units = new Dictionary<string, int>();
                }
				GeneralVO gvo = GeneralProxy.Instance.GetGeneralById (general);
				if (gvo == null) return 0;
				return CityProxy.instance.CalculateMarchTime (new Vector2 (MarchSwapPanel.static_selectMarchType.xCoord, MarchSwapPanel.static_selectMarchType.yCoord), units, SelectMarchTypeContent.selected, gvo,
				                                              !string.IsNullOrEmpty (dragon), false, 0, 0, dragon);
			}
		}
		
		/// <summary>
		/// Sums count times the manifest's might per unit type. For example, 100 of a type with
		/// might 3 plus 50 of a type with might 5 gives 550.
		/// </summary>
		public long TroopsMight
		{
			get
			{
				if (units == null) return 0;
				long might = 0;
				foreach (KeyValuePair<string, int> it in units)
				{
					might += it.Value * ManifestProxy.manifestVO.GetTroopManifestVO(it.Key).might;
				}
				return might;
			}
		}
		
		/// <summary>
		/// Plain sum of unit counts, e.g. 100 and 50 give 150; null units give 0.
		/// </summary>
		public int TroopsTotal
		{
			get
			{
				if (units == null) return 0;
				int num = 0;
				foreach (KeyValuePair<string, int> it in units)
				{
					num += it.Value;
				}
				return num;
			}
		}
	}

	public class ArenaCompetitor
	{
		public int player_id;
		public string player_name;
		public string alliance_name;
		public int power;
		public int level;
		public int rank;
		public string arena_title;
	}
	
	public class ArenaRankVO
	{
		public int player_id;
		public string player_name;
		public string alliance_name;
		public int rank;
		public int level;
		public string arena_title;
		public int power;
	}
	
	/// <summary>
	/// A battle report as stored in the ArenaReport table. GenerateData maps each public field to a
	/// column of the same name by reflection, so a new public field needs a matching column. The
	/// private _report_detail and the report_detail property are not public fields, so that mapping
	/// skips them.
	/// </summary>
	public class ArenaReportVO
	{
		public int id;
		public int arena_report_id;
		public bool be_challenged;
		public int created_at;
		public int player_id;
		public int rank;
		public bool win;
		/// <summary>
		/// JSON text that GetArenaReports parses on demand into report_detail.
		/// </summary>
		public string message_detail;

		private Detail _report_detail;
		
		public class DragonStatus 
		{
			public int life;
			public int maximum_life;
			public string type;
			public int level;
			public string name;
		}
		
		public class Troops
		{
			public Dictionary<string,int[]> units;
			public List<List<int>> general;
			public List<List<List<int>>> assistant_general;
			public List<int> g_slot;
			public DragonStatus dragon;
		}
		
		/// <summary>
		/// Parsed form of message_detail, with both sides' ids, names, ranks and troops.
		/// </summary>
		public class Detail 
		{
			public int attacker_id;
			public int attacker_level;
			public string attacker_name;
			public int attacker_rank;
			public string attacker_title;
			public string attacker_alliance_name;
			
			public Troops attacker_troops;
			
			public bool challenger_win;
			public DateTime created_at;
			
			public int defender_id;
			public int defender_level;
			public string defender_name;
			public int defender_rank;
			public string defender_title;
			public string defender_alliance_name;
			
			public Troops defender_troops;
		}	
		
		public Detail report_detail
		{
			get{return _report_detail;}
			
			set{_report_detail = value;}
		}	
	}

	public class ArenaStoreItemVO
	{
		public string item_name;
		public int points;
		public int allow_times;
	}

	/// <summary>
	/// Only the report list and the used-times dictionary exist at construction. _baseInfoVO stays
	/// null until SetBaseInfoVO, so Point, GetPowerLimit and DownloadReports need that call first.
	/// </summary>
	public ArenaProxy() : base(NAME) {
		_reports = new List<ArenaReportVO>();
		_item_used_times = new Dictionary<string, int> ();
	}

	static ArenaProxy _arenaProxy;
	/// <summary>
	/// Looks the proxy up in the facade on first use and caches it. Clear drops the cached
	/// reference, so the next access looks it up again.
	/// </summary>
	public static ArenaProxy Instance {
		get {
			if(_arenaProxy == null)
				_arenaProxy = ApplicationFacade.Instance.RetrieveProxy(ArenaProxy.NAME) as ArenaProxy;
			return _arenaProxy;
		}
	}

	public static void Clear()
	{
		_arenaProxy = null;
	}

	public privetor.ArenaVO GetRewardManifest () {
		return ManifestProxy.manifestVO.arenaVO;
	}

	/// <summary>
	/// Stays -1 until a caller sets it.
	/// </summary>
	private int _arena_end_at = -1;

	public List<ArenaStoreItemVO> Store_items {
		get{ return _store_items; }
		set{ _store_items = value; }
	}

	public int Store_end_time {
		get{ return _store_end_time; }
		set{ _store_end_time = value; }
	}

	/// <summary>
	/// A changed value triggers LoadStoreManifest before the field is stored. Because the field
	/// starts at 0, a first value of 0 loads nothing, while a first value of 5 loads the store for
	/// id 5.
	/// </summary>
	public int Cache_break_arena_store {
		set {
			if(value != _cache_break_arena_store)
			{
				LoadStoreManifest(value);
			}
			_cache_break_arena_store = value;
		}
		get { return _cache_break_arena_store; }
	}

	public int Arena_end_at {
		get { return _arena_end_at; }
		set {
			_arena_end_at = value;
		}
	}

	public int Point {
		get {
			return _baseInfoVO.points;
		}

		set {
			_baseInfoVO.points = value;
		}
	}

	public Dictionary<string, int> Item_used_times {
		get {
			return _item_used_times;
		}
		set {
			_item_used_times = value;
		}
	}

	/// <summary>
	/// Merges rather than adds. Existing {"a":1} with incoming {"a":2,"b":1} becomes {"a":2,"b":1}.
	/// A null argument throws in the foreach.
	/// </summary>
	public void AddItemUsedTimes (Dictionary<string, int> item_used_times) {
		foreach (KeyValuePair<string, int> kvo in item_used_times) {
			if(_item_used_times.ContainsKey(kvo.Key))
			{
				_item_used_times[kvo.Key] = kvo.Value;
			}
			else
			{
				_item_used_times.Add(kvo.Key, kvo.Value);
			}
		}
	}

	/// <summary>
	/// Replaces the base info, copies the city's current unit levels into each troop, updates
	/// generals from the troops, then checks for new reports. Callers in this file use the default
	/// refreshUI = false.
	/// </summary>
	public void SetBaseInfoVO(ArenaBaseInfoVO baseInfo, bool refreshUI = false)
	{
		int lastArenaRank = -1;
		// -1 marks the first call, in which prevRank keeps whatever the server sent.
		if (_baseInfoVO != null) lastArenaRank = _baseInfoVO.rank;
		_baseInfoVO = baseInfo;
		// troops must not be null here, or the foreach throws.
		foreach (KeyValuePair<string, ArenaTroopVO> kvp in _baseInfoVO.troops) 
		{
			if (kvp.Value.levels == null) 
			{
				kvp.Value.levels = new Dictionary<string, int> ();
			}
			if(kvp.Value.units != null)
			{
				foreach (KeyValuePair<string, int> kv in kvp.Value.units)
				{
					// Only unit types the city has a level for get one; other types have no entry
					// in levels.
					if(CityProxy.instance.City.unit_levels.ContainsKey(kv.Key))
					{
						kvp.Value.levels.Add(kv.Key, CityProxy.instance.City.unit_levels[kv.Key]);
					}
				}
			}
		}

		if (lastArenaRank != -1) _baseInfoVO.prevRank = lastArenaRank;

		GeneralProxy.Instance.UpdateGeneralByArena(_baseInfoVO.troops);

		// Reads the new max_arena_report_id, so it has to come after _baseInfoVO is replaced.
		DownloadReports ();

		if (refreshUI) {
			SendNotification ("arenarefreshcompetitor");
		}
	}
	
	public ArenaBaseInfoVO GetBaseInfoVO()
	{
		return _baseInfoVO;
	}

	/// <summary>
	/// RequestFight assigns _CompetitorsVO directly and does not send this notification.
	/// </summary>
	public void SetCompetitorVO(List<ArenaCompetitor> competitors)
	{
		_CompetitorsVO = competitors;
		SendNotification("arenarefreshcompetitor");
	}

	public List<ArenaCompetitor> GetCompetitorsVO()
	{
		return _CompetitorsVO;
	}
	
	public List<ArenaRankVO> GetArenaRankList()
	{
		return _arenaRankList;
	}

	public int GetPowerLimit()
	{
		return _baseInfoVO.power_limit;
	}

	/// <summary>
	/// Parses the detail JSON only for reports that do not have it yet. A failed parse is logged
	/// and leaves report_detail null, so the next call tries again. The live list is returned, not
	/// a copy.
	/// </summary>
	public List<ArenaReportVO> GetArenaReports()
	{
		foreach (ArenaReportVO vo in _reports) 
		{
			if(vo.report_detail == null)
			{
				try
				{
					ArenaReportVO.Detail detail = JsonConvert.DeserializeObject<ArenaReportVO.Detail>(vo.message_detail);
					vo.report_detail = detail;
				}
				catch (Exception)
				{
					Debuger.LogError("arena report Json deserialize error");
				}
			}
		}
		return _reports;
	}

	/// <summary>
	/// Opens the report database, creating the directory and table if needed, and loads the saved
	/// reports.
	/// </summary>
	public void PostLoginDone()
	{
		DbInstance ();
	}

	/// <summary>
	/// Sends the last stored report id, which PlayerPrefs gives as 0 if none was ever saved.
	/// </summary>
	public void RequestFight(int target_rank)
	{
		string url = "arena/fight";
		Dictionary<string, string> vars = new Dictionary<string, string>();
		vars.Add("target_rank", target_rank.ToString());
		vars.Add("latest_report_id", PlayerPrefs.GetInt(MessageIdNameInPlayerPrefs()).ToString());
		DServerConnection.instance.Post<ArenaFightResponse>(url, vars, response =>
		                                                    {
			if(response.result.success)
			{
				// The new max id is stored before SetBaseInfoVO. DownloadReports then sees equal
				// ids and does not fetch the reports that AddNewReports just added.
				PlayerPrefs.SetInt(MessageIdNameInPlayerPrefs(), response.result.player_arena_info.max_arena_report_id);
				AddNewReports(response.result.report_notifications);
				SetBaseInfoVO(response.result.player_arena_info);
				_CompetitorsVO = response.result.competitor_list;
				PlayerProxy.Instance.PlayerVO.UpdateItems(response.result.items);
				SendNotification("arenafightresponse", response.result.win);
			}
		}, error =>
		                                                    {
			// Any error reloads the arena state with the refresh flag set to 1.
			RequestCompetitor(1);
		}
		);
	}

	/// <summary>
	/// On success only the local troop_index changes; nothing else is reloaded.
	/// </summary>
	public void RequestSetTroopIndex(int index)
	{
		string url = "arena/set_active_troops";
		Dictionary<string, string> vars = new Dictionary<string, string>();
		vars.Add("index", index.ToString());
		DServerConnection.instance.Post<ArenaResponse>(url, vars, (response) => {
			if(response.result.success)
			{
				_baseInfoVO.troop_index = index;
				SendNotification("arenateamindexchanged");
			}
		});
	}
	
	/// <summary>
	/// Units are sent as "key,count," pairs with a trailing comma, e.g. {"a":10,"b":5} gives
	/// "a,10,b,5,". Assistant ids are joined without a trailing comma, e.g. [7,9] gives "7,9", and
	/// an empty list gives "". A null dragon is sent as an empty string.
	/// </summary>
	public void RequestSetTroops(int index, int general, string dragon, Dictionary<string,int> units, List<int> assistant_general_ids)
	{
		Dictionary<string, string> vars = new Dictionary<string, string>();
		string unitsString = string.Empty;
		foreach (KeyValuePair<string,int> it in units)
		{
			unitsString += it.Key.ToString() + "," + it.Value.ToString() + ",";
		}
		string general_ids = string.Empty;
		for (int i = 0; i < assistant_general_ids.Count; i++) 
		{
			if (i == assistant_general_ids.Count - 1) {
				general_ids += assistant_general_ids [i];
			} 
			else 
			{
				general_ids += assistant_general_ids [i] + ",";
			}
		}
		vars.Add("units", unitsString);
		vars.Add("general", general.ToString());
		vars.Add("dragon", dragon == null ? string.Empty : dragon);
		vars.Add("index", index.ToString());
		vars.Add ("assistant_general_ids", general_ids);
		string url = "arena/set_troops";
		DServerConnection.instance.Post<ArenaTroopsResponse>(url, vars, (response) => {

			if (response.result.success) {
				// On success the assistant generals, the base info and the city's unit counts are
				// replaced. City figures are reseeded, with CITY_UPDATED, only when the response
				// includes them.
				GeneralProxy.Instance.SeedAssistantGenerals (response.result.general_slot);
				SetBaseInfoVO (response.result.player_arena_info);
				CityProxy.instance.City.units = response.result.city_units;
				if (response.result.city_figures != null) {
					CityProxy.instance.Seed (response.result.city_figures);
					SendNotification ("CITY_UPDATED");
				}
				SendNotification ("arenatroopschanged", index);
			}
		});
	}

	/// <summary>
	/// Same success handling as RequestSetTroops, except that assistant generals are not reseeded.
	/// </summary>
	public void RequestDismissTroop(int index)
	{
		string url = "arena/dismiss_troops";
		Dictionary<string, string> vars = new Dictionary<string, string>();
		vars.Add("index", index.ToString());
		DServerConnection.instance.Post<ArenaTroopsResponse>(url, vars, (response) => {
			
			if(response.result.success)
			{
				SetBaseInfoVO(response.result.player_arena_info);
				CityProxy.instance.City.units = response.result.city_units;
				if (response.result.city_figures != null) {
					CityProxy.instance.Seed(response.result.city_figures);
					SendNotification("CITY_UPDATED");
				}
				SendNotification("arenatroopschanged", index);
			}
		});
	}

	/// <summary>
	/// On success the points, purchase counts and inventory are updated before the notification and
	/// the toast naming the item's title.
	/// </summary>
	public void RequestBuyItem(string item_name)
	{
		string url = "arena/buy_item_with_point.json";
		Dictionary<string, string> vars = new Dictionary<string, string>();
		vars.Add("item_name", item_name);
		DServerConnection.instance.Post<ArenaBuyItemResponse>(url, vars, (response) => {
			if (!response.result.success) return;
			Point = response.result.point;
			AddItemUsedTimes(response.result.item_used_times);
			PlayerProxy.Instance.PlayerVO.UpdateItems(response.result.items);
			SendNotification("arenabuyitem");
			ItemManifestVO itemVO = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(item_name);
            ToasterProxy toaster = Facade.RetrieveProxy("toaster") as ToasterProxy;
			toaster.ShowMessage(PrivetorUtilities.DI18n.T("toaster.itembuy", new Dictionary<string,object>{{"item_name",itemVO.title}}), "toaster_i");
		});
	}

	private static string ArenaStoreCachedId( int id ) {
		// For example, id 12 in realm 3 gives "12_v8.4_3_" followed by naid. A new cache-break
		// value therefore reads from a separate file.
		return id + "_v8.4_" + ApplicationVO.realmId + "_" + ApplicationVO.naid;
	}
	
	/// <summary>
	/// Uses the cached store for this cache-break id if its file exists; otherwise it asks the
	/// server.
	/// </summary>
	private void LoadStoreManifest (int id) {
		string filepath = FileSystem.CacheFilePath("arena_store_cache", ArenaStoreCachedId(id));
		if (FileSystem.CacheFileExists(filepath))
		{
			string jsonString = FileSystem.ReadAllText(filepath);
			// The cache file holds the ReportJson written by RequestStoreManifest: the items and the
			// store's end_time.
			ReportJson report = JsonConvert.DeserializeObject<ReportJson>(jsonString);
			Store_items = report.reports; 
			Store_end_time = report.end_time; 
			SendNotification("arenastorechanged");
		}
		else
		{
			RequestStoreManifest ();
		}
	}
	
	/// <summary>
	/// The callback sets the backing field, not Cache_break_arena_store, so it does not call
	/// LoadStoreManifest again. The cache file is then written under the id the server just sent.
	/// </summary>
	public void RequestStoreManifest()
	{
		string url = "arena/store_change";
		DServerConnection.instance.Get<ArenaStoreManifestResponse>(url,
			response =>
			{
				_cache_break_arena_store = response.result.cache_break_arena_store;
				Store_end_time = response.result.end_time;
				Store_items = response.result.items;
				SendNotification("arenastorechanged");
				
				ReportJson report = new ReportJson();
				report.end_time = Store_end_time;
				report.reports = Store_items;
				// The items and the end_time are written together.
				FileSystem.WriteToCacheFile("arena_store_cache", FileSystem.CacheFilePath("arena_store_cache", ArenaStoreCachedId(Cache_break_arena_store)), JsonConvert.SerializeObject(report) as string, true);
			}
		);
	}

	/// <summary>
	/// refresh is sent as 0 or 1. The callback does not check success.
	/// </summary>
	public void RequestCompetitor(int refresh = 0)
	{
		string url = "arena.json";
		Dictionary<string, string> vars = new Dictionary<string, string>();
		vars.Add("refresh", refresh.ToString());
		vars.Add ("source", open_source.ToString ());
		DServerConnection.instance.Get<ArenaCompetitorResponse>(url, vars, response => 
		                                                        {
			// Goes through the property, so a new cache-break value loads the store, from disk or
			// the server, before the base info is replaced.
			Cache_break_arena_store = response.result.cache_break_arena_store;
			SetBaseInfoVO(response.result.player_arena_info);
			_CompetitorsVO = response.result.competitor_list;
			SendNotification("arenarefreshcompetitor");
		});
	}
                                                      
	/// <summary>
	/// Response shapes for the requests above, each holding its data under result.
	/// </summary>
	public class ArenaResponse : BaseVO {
		public class Result {
			public bool success;
		}
		public Result result;
	}

	public class ArenaFightResponse : BaseVO {
		public class Result {
			public bool success;
			public bool win;
			public ArenaBaseInfoVO player_arena_info;
			public List<ArenaCompetitor> competitor_list;
			public List<ArenaProxy.ArenaReportVO> report_notifications;
			public int max_id;
			public Dictionary<string, int> items;

		}
		public Result result;
	}

	public class ArenaTroopsResponse : BaseVO {
		public class Result {
			public bool success;
			public ArenaBaseInfoVO player_arena_info;
			public Dictionary<string,int> city_units;
			public CityFigureVO city_figures;
			public List<CityDetail.AssistantVO> general_slot;
		}
		public Result result;
	}

	public class ArenaBuyItemResponse : BaseVO {
		public class Result {
			public bool success;
			public int point;
			public Dictionary<string, int> item_used_times;
			public Dictionary<string, int> items;
		}
		public Result result;
	}

	public class ArenaStoreManifestResponse {
		public class Result {
			public bool success;
			public int cache_break_arena_store;
			public int end_time;
			public List<ArenaStoreItemVO> items;
		}
		public Result result;
	}

	/// <summary>
	/// On-disk shape of the store cache. reports holds the store items.
	/// </summary>
	public class ReportJson {
		public int end_time;
		public List<ArenaStoreItemVO> reports;
	}
	
	public class ArenaCompetitorResponse {
		public class Result {
			public bool success;
			public int cache_break_arena_store;
			public ArenaBaseInfoVO player_arena_info;
			public List<ArenaCompetitor> competitor_list;
		}
		public Result result;
	}
	
	public class ArenaRankListResponse {
		public class Result {
			public bool success;
			public List<ArenaRankVO> rank_list;
		}
		public Result result;
	}

	public class ArenaBoughtListResponse{
		public class Result {
			public bool success;
			public int point;
			/// <summary>
			/// The initializer leaves an empty dictionary when the response has no item_used_times
			/// key.
			/// </summary>
			public Dictionary<string, int> item_used_times = new Dictionary<string, int>();
		}
		public Result result;
	}

	public class ArenaReportResponse {
		public class Result {
			public bool success;
			public List<ArenaReportVO> report_notifications;
			public int max_id;
		}
		public Result result;
	}
	
	/// <summary>
	/// Replaces the rank list without checking success.
	/// </summary>
	public void RequestRankList()
	{
		string url = "arena/rank_list.json";
		DServerConnection.instance.Get<ArenaRankListResponse>(url, response =>
		                                                      {
			_arenaRankList = response.result.rank_list;
			SendNotification("arenarefreshranklist");
		});
	}

	/// <summary>
	/// Replaces the purchase counts wholesale, unlike AddItemUsedTimes, which merges them.
	/// </summary>
	public void RequestBoughtList()
	{
		string url = "arena/get_bought_list.json";
		DServerConnection.instance.Get<ArenaBoughtListResponse>(url, response => {
			if(response.result.success)
			{
				Item_used_times = response.result.item_used_times;
				SendNotification("arenastoreusedtimeschanged");
			}
		});
	}

	private DbAccess db;
	/// <summary>
	/// Set before any database work, so the nested DbInstance calls made while loading reports do
	/// not run the setup again.
	/// </summary>
	private bool _db_init = false;
	private string dbPath;
	private const string messageTableName = "ArenaReport";

	/// <summary>
	/// Keyed by realm only, e.g. realm 3 gives "ArenaReport_maxid_3".
	/// </summary>
	public string MessageIdNameInPlayerPrefs()
	{					
		return "ArenaReport_maxid_"+ApplicationVO.realmId;
	}
	
	/// <summary>
	/// The first call builds the path, creates the table and loads reports. Every call, the first
	/// included, returns the handle from DbAccess.GetInstance for the same path.
	/// </summary>
	public DbAccess DbInstance()
	{
		if (_db_init == false)
		{
			_db_init = true;
			CreateDefaultDirectory();
			db = DbAccess.GetInstance(dbPath, "arena_report");
			CreateMessageTable();
			LoadReports();
		}
		
		db = DbAccess.GetInstance(dbPath, "arena_report");
		return db;
	}
	
	/// <summary>
	/// Fetches only when the server's id is greater than the stored one; an equal or smaller id
	/// does nothing.
	/// </summary>
	public void DownloadReports()
	{
		if (_baseInfoVO.max_arena_report_id > PlayerPrefs.GetInt(MessageIdNameInPlayerPrefs())) 
		{
			RequestReport();
		}
	}
	
	private void CreateDefaultDirectory()
	{
		// For example, realm 3 and player 42 give persistentDataPath +
		// "/realm_3/player_42/v011_arenaReportDb.sqdb".
		string dbDir = Application.persistentDataPath + "/realm_" + ApplicationVO.realmId + "/player_" + ApplicationVO.playerId + "/";
		dbPath = dbDir + "v011_arenaReportDb.sqdb";
		if (!Directory.Exists(dbDir))
		{
			Directory.CreateDirectory(dbDir); 
		}
	}
	
	private void CreateMessageTable()
	{
		// Eight columns in the same order as the fields AddNewReports writes. Booleans are stored
		// as integers.
		string[] fieldName = new string[] { "id", "arena_report_id", "be_challenged", "created_at", "player_id", "rank",
											"win", "message_detail" };
		string[] fieldType = new string[] { "integer", "integer", "integer", "integer", "integer", "integer", "integer", "text" };
		
		try
		{
			db.CreateTable(messageTableName, fieldName, fieldType);
			db.CloseSqlConnection();
		}
		catch (Exception e)
		{
			// Any exception is only logged, so LoadReports still runs afterwards.
			Debuger.Log("create table ArenaReport error: " + e.Message);
		}
	}

	/// <summary>
	/// For each row, every public field of ArenaReportVO is read from the column with its name and
	/// converted by field type. A field of another type keeps its default.
	/// </summary>
	private void GenerateData(SqliteDataReader sqReader)
	{
		FieldInfo[] fieldInfo = typeof(ArenaReportVO).GetFields();
		
		// clear reports
		_reports.Clear();

		while (sqReader.Read()) 
		{
			ArenaReportVO vo = new ArenaReportVO();
			
			foreach (FieldInfo fInfo in fieldInfo) 
			{
				string name = fInfo.Name.ToString();
				
				// GetOrdinal throws when no column has this field's name, and LoadReports logs
				// that.
				int ordinal = sqReader.GetOrdinal(name);
				object ov = sqReader.GetValue(ordinal);
				
				switch (fInfo.FieldType.ToString()) 
				{
					case "System.Boolean":
						// 1 gives true; any other stored value gives false.
						fInfo.SetValue(vo, Convert.ToInt32(ov) == 1 ? true : false);
						break;
					case "System.Int32":
						fInfo.SetValue(vo, Convert.ToInt32(ov));
						break;
					case "System.Int64":
						fInfo.SetValue(vo, Convert.ToInt64(ov));
						break;
					case "System.String":
						fInfo.SetValue(vo, Convert.ToString(ov));
						break;
				}
			}
			
			_reports.Add(vo);
		}
	}

	/// <summary>
	/// Reads every saved report into _reports and logs any failure. The connection is closed in
	/// both cases.
	/// </summary>
	private void LoadReports()
	{
		string commandMessage = "SELECT * FROM ArenaReport";
		SqliteDataReader sqReader = null;
		try
		{
			 sqReader = DbInstance().ExecuteQuery(commandMessage);
			GenerateData(sqReader);
			sqReader.Close();
		}
		catch (Exception e)
		{
			Debuger.Log("error load reports: " + e.Message);
		}
		
		DbInstance().CloseSqlConnection();
	}

	/// <summary>
	/// Newest reports go first and only 10 are kept. For example, 8 saved plus 4 new gives 12, and
	/// the last 2, the oldest, are dropped. A null list returns before the table is touched.
	/// </summary>
	private void AddNewReports(List<ArenaReportVO> report_notifications)
	{
		if (report_notifications == null) return;

		_reports.InsertRange (0, report_notifications);
        if (_reports.Count > 10)
        {
            _reports.RemoveRange(10, _reports.Count - 10);
        }

		// The table is emptied and refilled from the kept list, so it always mirrors memory.
		string remove_old="DELETE FROM ArenaReport";
		DbInstance().ExecuteNonQuery(remove_old, null);
		foreach (ArenaReportVO report in _reports) 
		{
			string[] fieldName = new string[] { "id", "arena_report_id", "be_challenged", "created_at", "player_id", "rank",
												"win", "message_detail" };
			// Booleans are written as "1"/"0", which matches what GenerateData reads back.
			string[] data = new string[] { report.id.ToString(), report.arena_report_id.ToString(), report.be_challenged ? "1" : "0", report.created_at.ToString(), report.player_id.ToString(),
											report.rank.ToString(), report.win ? "1" : "0", report.message_detail };
			DbInstance().InsertIntoSpecific(messageTableName, fieldName, data);
		}
		DbInstance().CloseSqlConnection();
	}

	private void RequestReport()
	{
		string url = "arena_reports";
		Dictionary<string, string> vars = new Dictionary<string, string>();
		// Asks for reports newer than the stored id.
		vars["max_arena_report_id"] = PlayerPrefs.GetInt(MessageIdNameInPlayerPrefs()).ToString();
        DServerConnection.instance.Get<ArenaReportResponse>(url, vars,
		                                                    response =>
		                                                    {
					                                            // The server's max_id is saved in PlayerPrefs and in
					                                            // the base info before the reports are added, so a
					                                            // later DownloadReports will not request them again.
					                                            PlayerPrefs.SetInt(MessageIdNameInPlayerPrefs(), response.result.max_id);
			                                                    _baseInfoVO.max_arena_report_id = response.result.max_id;
			                                                    AddNewReports(response.result.report_notifications);
			                                                    SendNotification("arenareportchanged");
		                                                    }
                                                            , null, false
		);
	}

	/// <summary>
	/// Each field stays null until the response that fills it arrives.
	/// </summary>
	ArenaBaseInfoVO _baseInfoVO;
	List<ArenaCompetitor> _CompetitorsVO;
	List<ArenaRankVO> _arenaRankList;
	List<ArenaReportVO> _reports;
	Dictionary<string, int> _item_used_times;
	int _cache_break_arena_store;
	int _store_end_time;
	public List<ArenaStoreItemVO> _store_items;

	/// <summary>
	/// Maps a rank to an icon band, e.g. 7 gives "rank5" and 250 gives "rank11". Zero, negative
	/// ranks and ranks above 3000 give "rank0".
	/// </summary>
	public String GetRankIcon(int rank) {
		if (rank == 1)
			return "rank1";
		if (rank == 2)
			return "rank2";
		if (rank == 3)
			return "rank3";
		if (rank >= 4 && rank <= 5)
			return "rank4";
		if (rank >= 6 && rank <= 10)
			return "rank5";
		if (rank >= 11 && rank <= 20)
			return "rank6";
		if (rank >= 21 && rank <= 30)
			return "rank7";
		if (rank >= 31 && rank <= 50)
			return "rank8";
		if (rank >= 51 && rank <= 100)
			return "rank9";
		if (rank >= 101 && rank <= 200)
			return "rank10";
		if (rank >= 201 && rank <= 500)
			return "rank11";
		if (rank >= 501 && rank <= 1000)
			return "rank12";
		if (rank >= 1001 && rank <= 3000)
			return "rank13";
		return "rank0";
	}
}
