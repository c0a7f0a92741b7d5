/*
 * Keeps alliance-battle mails and reports from the server in a per-player SQLite file, one table
 * per battle, and answers paged queries, counts, and read and delete updates against that table.
 * CreateDBTable must run first. It sets dbPath and dbMailTableName, drops every other table in the
 * file, creates the battle's table, and resets the stored download cursor. DownloadMails fetches
 * notifications newer than that PlayerPrefs cursor. AddMails then sorts each one into a category
 * and inserts its public fields by reflection, and CreateMailVO maps rows back into AvAMailVO the
 * same way. Download, read and delete send PureMVC notifications so views can refresh, while
 * per-category counts stay cached in _total and _unread.
 */
using System;
using System.Collections;
using PrivetorUtilities;
using UnityEngine;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using System.Reflection;
using PureMVC.Patterns;

public class AvAMailProxy : Proxy
{
	public const string NAME = "AvAMailProxy";
	
	private const string dbName = "AvAMailsDb.sqdb";
	
	/// <summary>
	/// Prefixed to dbName to form the database file name inside the player's folder.
	/// </summary>
	private const string dbVersion = "v011_";
	
	private DbAccess db;
	
	/// <summary>
	/// Holds whichever per-player instance GetInstance returned most recently.
	/// </summary>
	public static AvAMailProxy instance;

	/// <summary>
	/// Keyed by ApplicationVO.playerId as a string, so each player has a separate proxy and
	/// therefore a separate table name and download state.
	/// </summary>
	public static Dictionary<string,AvAMailProxy> _instances;

	/// <summary>
	/// Base PlayerPrefs key for the download cursor; MailIdNameInPlayerPrefs appends the realm id.
	/// </summary>
	public static string MAX_MAIL_ID_NAME = "AvA_max_mail_id";

	/// <summary>
	/// The values 1, 2 and 4 are what the report_category column stores and what every query
	/// filters on.
	/// </summary>
	public static int CATEGOY_REPORT_TYPE = 1;

	public static int CATEGORY_MESSAGE_TYPE = 2;

	public static int CATEGORY_SENT_MESSAGE_TYPE = 4;

	/// <summary>
	/// Page size used both in the LIMIT clause and in the totalPage calculation.
	/// </summary>
	public static int MAILS_PER_PAGE = 10;
		
	public int max_mail_id=0;
	
	/// <summary>
	/// Unix seconds of the last download response; 0 until a response arrives.
	/// </summary>
	private int lastDownloadTimestamp = 0;

	/// <summary>
	/// Id of the last alliance report received, sent as from_report_id on the next request.
	/// </summary>
	private int last_report_radix=0;
	
	private string dbPath = string.Empty;
	
	/// <summary>
	/// Set to "mails_&lt;battleId&gt;" by CreateDBTable; while it is empty, GetUnreadMailsCount
	/// returns 0.
	/// </summary>
	private string dbMailTableName = string.Empty;
	
	/// <summary>
	/// Per-category count caches, filled by GetTotalMailsCount and GetNewMailsCountByType and
	/// emptied by ClearCachedMails.
	/// </summary>
	private Dictionary<int,int> _total = new Dictionary<int, int>();
	
	private Dictionary<int,int> _unread = new Dictionary<int, int>();

	/// <summary>
	/// Paired by index with dbMailTableColTypes. AddMails inserts and CreateMailVO reads by
	/// AvAMailVO public field names, so these names line up with those fields.
	/// </summary>
	private static string[] dbMailTableCols = new string[] 
	{ 
		"id","report_id", "report_type", "report_category", "detail", "created_at", "read_at"
	};
			
	private static string[] dbMailTableColTypes = new string[] 
	{ 
		"integer", "integer", "text", "integer", "text", "integer", "integer"
	};



	/// <summary>
	/// Private so that instances come only from GetInstance.
	/// </summary>
	private AvAMailProxy()
	{
	}

	public static AvAMailProxy GetInstance()
	{
		string playerId = ApplicationVO.playerId.ToString();
		if (_instances == null) {
			_instances = new Dictionary <string,AvAMailProxy>();
		}
		// A stored entry is reused only when it is non-null; otherwise a fresh proxy is created
		// and added under the current player id.
		if (_instances.ContainsKey (playerId) && _instances [playerId] != null) {
				instance = _instances [playerId];
		}else{
			instance = new AvAMailProxy();
			_instances.Add(playerId, instance);
		}
		return instance;
	}

	/// <summary>
	/// Drops every per-player proxy, so the next GetInstance starts with no table name, which means
	/// CreateDBTable has to run again.
	/// </summary>
	public static void Reset()
	{
		instance = null;
		_instances = null;
	}

	public bool HasNewMails()
	{
		return true;
	}


	/// <summary>
	/// For example, realm 3 gives the key "AvA_max_mail_id_3". The cursor is shared by all players
	/// and battles in that realm.
	/// </summary>
	public string MailIdNameInPlayerPrefs(){
		return AvAMailProxy.MAX_MAIL_ID_NAME + "_" + ApplicationVO.realmId.ToString();
	}

	public void CheckHasMailsToDownload( int max_id)
	{
		// Passes bforce as false, so the throttling checks in DownloadMails decide whether a
		// request is made.
		DownloadMails(false);
	}

	public void DownloadMails( bool bforce = false)
	{
		Debuger.LogWarning("Download Mails:!!!");
		// Downloads when more than 10 seconds have passed since the last response, or when
		// max_mail_id is at least 5 ahead of the stored cursor. For example, max_mail_id 20 and
		// cursor 14 give a difference of 6, so the request goes out even within 10 seconds.
		bool bdownload = HasNewMails() && ((Utils.ToUnixTime(System.DateTime.Now) - lastDownloadTimestamp > 10)
	                || !((max_mail_id - PlayerPrefs.GetInt(MailIdNameInPlayerPrefs()) < 5)));		
		if (bforce || bdownload) {
			Debuger.LogWarning("Download Mails:~~~");
			Dictionary<string, string> reqParams = new Dictionary<string, string> ();
			// The stored cursor is 0 right after a new table is created, which asks the server for
			// everything.
			reqParams.Add("from_id", PlayerPrefs.GetInt(MailIdNameInPlayerPrefs()).ToString());
			DServerConnection.instance.Get<AvAMailResponse>( "ava/notifications",reqParams ,delegate(AvAMailResponse response) {
				// The timestamp and max_mail_id update on every response, even one with no
				// notifications.
				lastDownloadTimestamp = Utils.ToUnixTime(System.DateTime.Now);
				Debuger.LogWarning("---report id:"+ response.max_notification_id.ToString());
				Debuger.LogWarning("---report player id:"+ response.player_max_notification_id.ToString());
				max_mail_id = response.player_max_notification_id;
				// The cursor only advances when notifications arrived and were handed to AddMails,
				// so an empty response leaves the next from_id unchanged.
				if(response.notifications!=null && response.notifications.Count > 0){
						Debuger.LogWarning("---report content:"+ response.notifications[0].id.ToString());
						AddMails(response.notifications);
						SendNotification("AVA_MSG_DOWNLOAD");
						PlayerPrefs.SetInt(MailIdNameInPlayerPrefs(), Convert.ToInt32(response.player_max_notification_id)); //set max report and message id.
				}
			},null,false,false,false);			
		}
	}
	
	
	/// <summary>
	/// Classifies each mail by report_type, then inserts it. An insert failure is only logged, and
	/// the loop moves on to the next mail.
	/// </summary>
	public void AddMails(List<AvAMailVO> mails)
	{		
		if(mails.Count>0)
		{
			foreach(AvAMailVO vo in mails)
			{
				switch(vo.report_type)
				{
				case "Ava::Report::Mail":
						var detail_vo = vo.GetDetailVO<AvAMailContentVO>();
					// A mail whose sender is the current player's alliance-battle id is this
					// player's own sent copy.
					if(((ChatProxy)Facade.RetrieveProxy("chat")).alliance_battle_playerId == detail_vo.from_ava_player_id)
					{
						vo.report_category = CATEGORY_SENT_MESSAGE_TYPE;
						// Marking sent copies as read at once keeps them out of unread counts,
						// which treat read_at = 0 as unread.
						vo.read_at = Utils.ToUnixTime(System.DateTime.Now);
					}else{
						vo.report_category = CATEGORY_MESSAGE_TYPE;
					}
						break;
				case "Ava::Report::Attack":
				case "Ava::Report::Reinforce":
				case "Ava::Report::Spy":
				case "Ava::Report::SentinelWarning":
					vo.report_category = CATEGOY_REPORT_TYPE;
					break;
				default:
					// Other report types keep whatever report_category they arrived with, so they
					// only show up in queries if that value matches a category constant.
					break;
				}		
				

				FieldInfo[] fields = typeof(AvAMailVO).GetFields(BindingFlags.Public | BindingFlags.Instance);
				int nfields = fields.Length;
				string[] names = new string[nfields];
				string[] values = new string[nfields];

				int j=0;
				// Names and values are filled in the same pass, so each value stays paired with
				// its field name whatever order GetFields returns; null fields are stored as empty
				// strings.
				foreach(FieldInfo fi in fields)
				{
					names[j] = fi.Name.ToString();
					object o = fi.GetValue(vo);
					if (o == null) {
							values[j] = string.Empty;
					} else {
							values [j] = o.ToString ();
					}
					j++;
				}
				
				if(DbInstance().InsertIntoSpecific(dbMailTableName, names, values)==1)
				{				
					Debuger.LogWarning("insert mail: ");
				}
				else{
					Debuger.LogWarning("failed to store AvA mail into db.");
				}
			}
		}
	}
	
	public bool ReadMail(AvAMailVO mailVo)
	{
		// Returns true without looking at the database result.
		BulkUpdateMails(new AvAMailVO[] {mailVo}, true);
		return true;
	}



	public bool ReadMails(AvAMailVO[] mails)
	{
		BulkUpdateMails(mails, true);
		return true;
	}

	/// <summary>
	/// Groups ids by category and runs one UPDATE per category, setting read_at to the current
	/// server time. For example, ids 5 and 7 in category 2 plus id 9 in category 1 produce two
	/// statements. The _unread cache is not touched, so callers see new counts only with isRefresh
	/// or after ClearCachedMails.
	/// </summary>
	public void BulkUpdateMails(AvAMailVO[] mails, bool isRead = false)
	{
		Dictionary<string, List<string>> updated = new Dictionary<string, List<string>>();
		foreach (AvAMailVO mail in mails) {
			string category = mail.report_category.ToString();
			string id = mail.id.ToString();
			if (!updated.ContainsKey (category)) {
					updated [category] = new List<string> ();
			}
			updated [category].Add (id);
		}

		foreach (KeyValuePair<string, List<string>> item in updated) {
			string category = item.Key.ToString ();
			string ids = string.Join (",",item.Value.ToArray ());
			// Category and ids come from integer fields, so the IN list is a plain comma-separated
			// list of numbers.
			string sql = "UPDATE " + dbMailTableName + " SET read_at = " + ApplicationVO.CurrentServerTime + " WHERE report_category = " + category + " AND id IN (" + ids + ")";
			DbInstance ().ExecuteNonQuery (sql,null);
			DbInstance ().CloseSqlConnection ();
		}
		// Sent even when the array is empty and no statement ran.
		base.SendNotification("AVA_MSG_READ");
	}

	public bool DeleteMail(AvAMailVO mailVo)
	{		
		BulkDeleteMails(new AvAMailVO[] {mailVo}, true);
		return true;
	}
	public bool DeleteMails(AvAMailVO[] mails)
	{		
		BulkDeleteMails(mails, true);
		return true;
	}


	/// <summary>
	/// Same grouping as BulkUpdateMails, but deletes rows; the cached counts are left as they are.
	/// </summary>
	public void BulkDeleteMails(AvAMailVO[] mails, bool isDelete = false)
	{
		Dictionary<string, List<string>> updated = new Dictionary<string, List<string>>();
		foreach (AvAMailVO mail in mails) {
			string category = mail.report_category.ToString();
			string id = mail.id.ToString();
			if (!updated.ContainsKey (category)) {
					updated [category] = new List<string> ();
			}
			updated [category].Add (id);
		}
		
		foreach (KeyValuePair<string, List<string>> item in updated) {
			string category = item.Key.ToString ();
			string ids = string.Join (",",item.Value.ToArray ());
			string sql = "DELETE FROM " + dbMailTableName + " WHERE report_category = " + category + " AND id IN (" + ids + ")";
			DbInstance ().ExecuteNonQuery (sql,null);
			DbInstance ().CloseSqlConnection ();
		}		

		base.SendNotification("AVA_MSG_DELETE");
	}


	public void DeleteAllMails(int category)
	{		
		// Removes every row of one category value, for example 2 for received messages.
		string sql = "DELETE FROM " + dbMailTableName + " WHERE report_category = " + category;
		DbInstance ().ExecuteNonQuery (sql,null);
		DbInstance ().CloseSqlConnection ();
		SendNotification("AVA_MSG_DELETE");
	}
		
	/// <summary>
	/// Posts only the recipient, title and body. The local table is not written here, so a sent
	/// copy appears locally only when a later download returns it.
	/// </summary>
	public void SendMail(SendMessageVO msgVo,Action callback=null,Action error=null)
	{
		Dictionary<string,string> param = new Dictionary<string, string>();
		param["to_ava_player_id"]=msgVo.to_alliance_battle_player;
		param["title"]=msgVo.subject;
		param["desc"]=msgVo.body;
		AvAMailContentVO detailVo = new AvAMailContentVO();
		detailVo.to_ava_player_id = msgVo.to_alliance_battle_player;
		detailVo.from_ava_player_id = ((ChatProxy)Facade.RetrieveProxy("chat")).alliance_battle_playerId;
		detailVo.from_ava_player_name = PlayerProxy.Instance.PlayerVO.name.ToString();
		detailVo.title = msgVo.subject;
		detailVo.desc = msgVo.body;

		DServerConnection.instance.Post<AvAComposeMailResponse>("ava/notifications/send_mail", param, delegate(AvAComposeMailResponse response) {
			if(!response.success)
			{
				// A reply with success false shows the server's err_msg in a confirmation dialog;
				// the error delegate below only handles request failures.
				ConfirmationVO confirmation = new ConfirmationVO(response.err_msg, DI18n.T("confirm.error.title"), true, ConfirmationVO.CONFIRM_BIT);
				SendNotification( "showConfirmation", confirmation);
			}
			else{
				ToasterProxy toasterProxy = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
				toasterProxy.ShowMessage(DI18n.T("toaster.messagesent"));
				if(callback!=null)
					callback();
			}
		}, delegate(ErrorVO err) {
			if(error!=null)
				error();
		}, true, true , false, true);	
	}
	
	public void DownloadAllianceReports(bool forceToDownload)
	{
		// Forcing resets the cursor so the server returns reports from the beginning.
		if (forceToDownload) {
			last_report_radix = 0;
		}
		IDictionary<string,string> reqParams = new Dictionary<string, string> ();
		reqParams ["from_report_id"] = last_report_radix.ToString ();
		DServerConnection.instance.Get<AvAAllianceReportsResponse> ("ava/alliances/reports", reqParams, delegate(AvAAllianceReportsResponse response) {
			var length = response.reports.Count;
			if( length>0){
				// Moves the cursor to the id of the last report in the list, so the next call
				// continues after it.
				last_report_radix = response.reports[length-1].id;
			}
			SendNotification("update_AVA_alliance_reports_report_data",response);
		}, null, true, true, false);
			
	}


	public void DownloadAllianceBattleReportByID (int report_id, Action<BattleReportVO> callback)
	{

		IDictionary<string, string> reqParams = new Dictionary<string, string> ();
		reqParams ["report_id"] = report_id.ToString ();

		// No error delegate is passed, so the callback runs only on a successful response.
		DServerConnection.instance.Get<AvAAllianceBattleReportResponse>( "ava/alliances/report", reqParams, delegate(AvAAllianceBattleReportResponse response) {
			if (callback != null) {
				callback (response.report);
			}
		}, null, true,true,false);

	}

		
	public Hashtable QueryTotalMailsByTypeAndPage(string mailType, int page=1){
		if (page < 1) {
				page = 1;
		}		
		// Always queries with offset 0, so contentList holds the first page; the requested page is
		// only written into currentPage.
		Hashtable ht = QueryMails (mailType, 0);
		ht ["currentPage"] = page;
		return ht;
	}

	public Hashtable QueryMailsByType(string mailType, int page=1)
	{
		if (page < 1) {
				page = 1;
		}
		// For example, page 3 gives offset 20, which returns rows 21 to 30.
		int offset = (page - 1) * MAILS_PER_PAGE;

		Hashtable ht = QueryMails (mailType, offset);
		ht ["currentPage"] = page;
		return ht;
	}	
	
	//return ht with contentlist and totalpage.
	private Hashtable QueryMails(string mailType, int offset){
		

		SqliteDataReader sqReader;
		
		// The count comes first, from a separate query and connection, before the page query opens
		// its reader.
		Hashtable countht = QueryMailCount (mailType);
		int totalCount = (int)countht ["totalCount"];
		int totalPage = (int)countht ["totalPage"];
		// An empty category still reports one page.
		if (totalPage < 1) {
				totalPage = 1;
		}
		string sql = "";
		
		switch (mailType) {
		case "Mail":
			// Sorts newest first, with id breaking ties in created_at, so the order between pages
			// stays stable. Unknown mail types fall back to received messages.
			sql = "SELECT * FROM " + dbMailTableName + " WHERE report_category  = " + CATEGORY_MESSAGE_TYPE + " ORDER BY created_at DESC, id DESC LIMIT " + offset + ", " + MAILS_PER_PAGE;
			break;
		case "Report":			
			sql = "SELECT * FROM " + dbMailTableName + " WHERE report_category = " + CATEGOY_REPORT_TYPE + " ORDER BY created_at DESC, id DESC LIMIT " + offset + ", " + MAILS_PER_PAGE;
			break;
		case "Sent":
			sql = "SELECT * FROM " + dbMailTableName + " WHERE report_category = " + CATEGORY_SENT_MESSAGE_TYPE + " ORDER BY created_at DESC, id DESC LIMIT " + offset + ", " + MAILS_PER_PAGE;
			break;
		default:
			sql = "SELECT * FROM " + dbMailTableName + " WHERE report_category  = " + CATEGORY_MESSAGE_TYPE + " ORDER BY created_at DESC, id DESC LIMIT " + offset + ", " + MAILS_PER_PAGE;
			break;
		}
		
		sqReader = DbInstance().ExecuteQuery(sql);		
		Hashtable ht = new Hashtable ();
		
		// The reader is fully consumed into VOs before it and the connection are closed.
		ht ["contentList"] = CreateMailVO (sqReader);
		ht ["totalPage"] = totalPage;
		ht ["totalCount"] = totalCount;
		sqReader.Close ();
		DbInstance ().CloseSqlConnection ();
		return ht;
	}			
	
	public AvAMailVO QueryMailById(string id)
	{
		long mailId;
		// Non-numeric ids return null without a query; parsing to long means only a number ever
		// reaches the SQL.
		if (!long.TryParse (id, out mailId)) {
			return null;
		}
		string sql = "SELECT * FROM " + dbMailTableName + " WHERE id = " + mailId;
		
		SqliteDataReader sqReader = DbInstance ().ExecuteQuery (sql);

		ArrayList list = CreateMailVO (sqReader);

		sqReader.Close ();
		DbInstance ().CloseSqlConnection ();

		if (list != null && list.Count > 0) {
						return list [0] as AvAMailVO;
		}

		return null;
	}	

	public Hashtable QueryMailCount(string mailType)
	{
		SqliteDataReader sqReader;
		
		string sql;
		
		switch(mailType)
		{
		case "Mail":
			sql = "SELECT COUNT(1) as cnt FROM " + dbMailTableName + " WHERE report_category = " + CATEGORY_MESSAGE_TYPE;
			break;
		case "Report":			
			sql = "SELECT COUNT(1) as cnt FROM " + dbMailTableName + " WHERE report_category = " + CATEGOY_REPORT_TYPE;
			break;
		case "Sent":
			sql = "SELECT COUNT(1) as cnt FROM " + dbMailTableName + "  WHERE report_category = " + CATEGORY_SENT_MESSAGE_TYPE;
			break;
		default:
			sql = "SELECT COUNT(1) as cnt FROM " + dbMailTableName + "  WHERE report_category = " + CATEGORY_MESSAGE_TYPE;
			break;
		}

		sqReader = DbInstance().ExecuteQuery(sql);
		
		sqReader.Read();
		var totalCountOrdinal = sqReader.GetOrdinal("cnt");
		
		
		// Reading the count as a double makes the division below floating point. For example, 23
		// rows give 2.3, which rounds up to 3 pages, and 0 rows give 0 pages.
		double totalCount = sqReader.GetDouble(totalCountOrdinal);
		
		sqReader.Close();
		DbInstance().CloseSqlConnection();
		
		Hashtable ht = new Hashtable ();
		ht ["totalCount"] = Convert.ToInt32 (totalCount);
		
		ht ["totalPage"] = Convert.ToInt32 (Math.Ceiling (totalCount / MAILS_PER_PAGE));//ceiling rounds up automatically,eg ceiling(3.4) = 4.
		
		return ht;
	}
	
	public void ClearCachedMails()
	{
		_total.Clear ();
		_unread.Clear ();
	}


	public int GetTotalMailsCount(int category, bool isRefresh=false)
	{		
		int count = 0;
		// Queries again when the category isn't cached, when its cached value is 0, or when
		// isRefresh is set, so empty categories go to the database on every call.
		if (!_total.ContainsKey (category) || (_total [category] == 0 || isRefresh)) {
				string sql = "SELECT COUNT(1) AS cnt FROM " + dbMailTableName + " WHERE report_category = ";
				if (category == CATEGORY_MESSAGE_TYPE) {
						sql += CATEGORY_MESSAGE_TYPE;
				} else if (category == CATEGOY_REPORT_TYPE) {
						sql += CATEGOY_REPORT_TYPE;
				} else if (category == CATEGORY_SENT_MESSAGE_TYPE) {
						sql += CATEGORY_SENT_MESSAGE_TYPE;
				}
				SqliteDataReader sqReader = DbInstance ().ExecuteQuery (sql);
				
				string column = "cnt";
				
				int c = 0;
				// COUNT returns a single row, so the loop adds exactly one value.
				while (sqReader.Read()) {
						c = sqReader.GetInt32 (sqReader.GetOrdinal (column));
						count += c;
				}			
				sqReader.Close ();
				sqReader = null;
				DbInstance ().CloseSqlConnection ();
				_total [category] = count;
		} else {
			count = _total[category];
		}
		if (count < 0)
			count = 0;
		return count;
	}


	public int GetNewMailsCountByType(int category, bool isRefresh=false)
	{		
		int count=0;
		// Uses the same caching rule as GetTotalMailsCount, but stored in _unread.
		if (!_unread.ContainsKey (category) || (_unread [category] == 0 || isRefresh)) {		
			string sql = "SELECT COUNT(1) as cnt FROM " + dbMailTableName + " WHERE ";
			if(category==CATEGORY_MESSAGE_TYPE)
			{
				sql = sql + "report_category="+ CATEGORY_MESSAGE_TYPE;
			}
			else if(category == CATEGOY_REPORT_TYPE)
			{
				sql = sql +  "report_category="+ CATEGOY_REPORT_TYPE;
			}
			else if(category == CATEGORY_SENT_MESSAGE_TYPE)
			{
				sql = sql +  "report_category="+CATEGORY_SENT_MESSAGE_TYPE;
			}		
			// A read_at of 0 marks a row as unread; BulkUpdateMails and sent-copy handling in
			// AddMails set it to a time.
			sql +=" and read_at = 0";
			
			SqliteDataReader sqReader = DbInstance().ExecuteQuery(sql);
			
			string column = "cnt";			
			int c=0;			
			while(sqReader.Read())
			{		
				c = sqReader.GetInt32(sqReader.GetOrdinal(column));			
				count += c;
			}			
			sqReader.Close();
			sqReader = null;
			DbInstance().CloseSqlConnection();
			_unread[category] = count;
		}else{
			count = _unread[category];			 
		}
		if (count < 0) {
				count = 0;
		}
		return count;
	}
	
	/// <summary>
	/// Counts unread rows in every category at once and never uses or fills a cache.
	/// </summary>
	public int GetUnreadMailsCount()
	{
		if (string.IsNullOrEmpty(dbMailTableName))
		{
			return 0;
		}
		
		int count=0;
		string sql = "SELECT COUNT(1) AS cnt FROM " + dbMailTableName + " WHERE read_at = 0";
		
		SqliteDataReader sqReader = DbInstance().ExecuteQuery(sql);
		
		while(sqReader.Read())
		{
			string column = "cnt";
			int columnOrdinal = sqReader.GetOrdinal(column);
			int i = sqReader.GetInt32(columnOrdinal);
			
			count += i;
		}
		
		sqReader.Close();
		DbInstance().CloseSqlConnection();
		
		if(count < 0)
			count = 0;
		
		return count;
	}
	
	
	/// <summary>
	/// Builds one AvAMailVO per row, reading each public field from the column with the same name.
	/// A field is skipped when its ordinal is -1.
	/// </summary>
	private ArrayList CreateMailVO(SqliteDataReader sqReader)
	{
		
		FieldInfo[] fields = typeof(AvAMailVO).GetFields(BindingFlags.Public | BindingFlags.Instance);
		ArrayList voList = new ArrayList();
		while(sqReader.Read())
		{
			AvAMailVO vo = new AvAMailVO();
			foreach(FieldInfo fi in fields)
			{
				string column = fi.Name.ToString();
				int columnOrdinal = sqReader.GetOrdinal(column);
				if(columnOrdinal == -1)
					continue;
				object o = sqReader.GetValue(columnOrdinal);
				
				// Only Int32, Int64 and String fields are assigned; fields of any other type keep
				// their default value.
				switch ( fi.FieldType.ToString() )
				{
					case "System.Int32": fi.SetValue(vo, Convert.ToInt32(o)); break;
					case "System.Int64": fi.SetValue(vo, Convert.ToInt64(o)); break;
					case "System.String": fi.SetValue(vo, Convert.ToString(o)); break;
				}
			}
				
			voList.Add(vo);
		}
		
		return voList;
	}
	
	public DbAccess DbInstance()
	{
		// Fetches the DbAccess for the current dbPath on every call, so it follows any path change
		// made by CreateDBTable.
		db = DbAccess.GetInstance(dbPath, "ava_mail");
		return db;
	}	
	
	public bool CreateDBTable(int battleId)
	{		
		// For example, realm 3, player 42 and battle 7 give
		// persistentDataPath/realm_3/player_42/v011_AvAMailsDb.sqdb with table mails_7.
		string path = UnityEngine.Application.persistentDataPath + "/realm_" + ApplicationVO.realmId.ToString()
				+ "/player_" + ApplicationVO.playerId.ToString() + "/";
		if (!System.IO.Directory.Exists (path)) {
			System.IO.Directory.CreateDirectory (path);
		}
		dbPath = path + dbVersion + dbName;
		try {
			string mailtablename="mails_"+battleId.ToString();
			// Selecting the table that is already current returns false and does nothing else, so
			// no tables are dropped and the cursor is not reset.
			if(dbMailTableName == mailtablename){
				return false;
			}
			dbMailTableName = mailtablename;
			return _CreateMailDBTable();
		} catch (Exception ex) {
			Debuger.LogError ("AvAProxy::CreateDefaultTables() - Error on create DB Tables");
			Debuger.LogError ("MessageProxy::CreateDefaultTables() - " + ex.Message);
			Debuger.LogError ("MessageProxy::CreateDefaultTables() - " + ex.StackTrace);	
			return (true);
		}
	}
	
	/// <summary>
	/// Returns true only when the battle's table had to be created and false when it already
	/// existed. Every other table in the file is dropped, so the file holds one battle's mails at a
	/// time.
	/// </summary>
	private bool _CreateMailDBTable()
	{
		// clean up all other tables
		bool exist = false;
		List<string> otherTables = new List<string> ();
		SqliteDataReader r = DbInstance().ExecuteQuery ("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY 1");
		// Table names are collected and the reader closed before any DROP runs.
		while (r.Read()) {
			string name = r.GetString (0);
			if (dbMailTableName == name) {
				exist = true;
			} else {
				otherTables.Add (name);
			}
		}
		r.Close();
		DbInstance().CloseSqlConnection();
		
		// A failed drop is logged, and table creation still goes ahead.
		try {
			foreach (string name in otherTables) {
				DbInstance ().ExecuteNonQuery ("DROP TABLE IF EXISTS " + name);
				Debuger.LogWarning("drop table if exists: "+name);
			}
			DbInstance ().CloseSqlConnection ();			
		} catch (Exception ex) {
			Debuger.LogError ("MessageProxy::CreateMailDBTable() - " + ex.Message);
		}
		
		if (!exist) {
			try {
				DbInstance().CreateTable(dbMailTableName, dbMailTableCols, dbMailTableColTypes );			
				String[] sqls = new String[] {
					"CREATE UNIQUE INDEX index_on_"+dbMailTableName+"_id ON "+dbMailTableName+" (id) "
			   }; 

				foreach(var sql in sqls)
				{
					DbInstance ().ExecuteNonQuery (sql);
				}
				
				DbInstance ().CloseSqlConnection ();
				Debuger.LogWarning ("create table: " + dbMailTableName);
			} catch (Exception ex) {
				Debuger.LogError ("MessageProxy::CreateMessageTable() - " + ex.Message);
				Debuger.LogError ("MessageProxy::CreateMessageTable() - " + ex.StackTrace);
			}
			// Sits outside the creation try block, so the download cursor resets to 0 even if
			// creation threw, and the next DownloadMails asks for everything from id 0.
			PlayerPrefs.SetInt(MailIdNameInPlayerPrefs(),0);
			return true;
		}
		
		return false;
	}
	
}
