/*
 * Keeps a per-realm, per-player SQLite store of inbox messages and battle reports in step with the
 * game server, and answers the UI's paging, counting, read, delete and block requests from it.
 * DownloadMessages sends the highest stored ids to the server. InsertMessages writes each returned
 * MessageVO into the messages table by reflecting over its public fields, and GenerateData maps
 * rows back the same way. The highest downloaded ids live in PlayerPrefs per realm and the
 * server's latest ids live in static fields; comparing the two decides whether another download
 * happens. Most database methods get the connection through DbInstance, close it right after use,
 * and report results to other code through PureMVC notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using PrivetorUtilities;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

/// <summary>
/// Registered under NAME with no initial data; the constructor is private, so instances come only
/// from GetInstance, one per player id.
/// </summary>
public class MessageProxy : Proxy
{
	/// <summary>
	/// Shape of the battle_detail_reports reply: result.report is the detailed report that
	/// DownloadMoreDetailReport caches as JSON in the more_detail column.
	/// </summary>
	public class ArenaFightResponse : BaseVO
	{
		public class Result
		{
			public bool success;
			public MoreDetailReportVO report;
		}
		public MessageProxy.ArenaFightResponse.Result result;
	}
	/// <summary>
	/// Each name is used as a request parameter, as a key in the server's message_ids map and, with
	/// the realm suffix from MessageIdNameInPlayerPrefs, as a PlayerPrefs key.
	/// </summary>
	public static string maxMessageIdName = "max_msg_id";
	public static string maxSystemMessageIdName = "max_sys_msg_id";

	private string messageTableName = "messages";
	private string masterTableName = "master";
	[SerializeField]
	private string dbVersion = "v011_";
	[SerializeField]
	private string dbName = "messageDb.sqdb";
	/// <summary>
	/// Both paths stay empty until the constructor runs SetDbDirPath and CreateDefaultDirectory;
	/// DbInstance hands dbPath to DbAccess.
	/// </summary>
	private string dbPath = string.Empty;
	private string dbDirPath = string.Empty;
	/// <summary>
	/// Page size for the paging queries and for the totalPage figure in SelectMessageCount.
	/// </summary>
	private int numPerPage = 10;

	public const string NAME = "messageProxy";
	public static MessageProxy instance;
	public static Dictionary<string, MessageProxy> _instances;

	/// <summary>
	/// The order matters: dbDirPath must be set before CreateDefaultDirectory builds dbPath from
	/// it, and the tables need that path. CreateDefaultTables ends with DownloadMessages(false);
	/// after Clear this fetches nothing, because both static maxima are 0 and HasNewMessage is
	/// false.
	/// </summary>
	private MessageProxy() : base("messageProxy", null)
	{
		SetDbDirPath();
		CreateDefaultDirectory();
		CreateDefaultTables();
	}

	private DbAccess db;

    /// <summary>
    /// Values of message_category: 1 reports, 2 player messages, 3 system messages, 4 messages this
    /// player sent. Queries treat 2 and 3 together as the inbox.
    /// </summary>
    public static int CATEGOY_REPORT_TYPE = 1;
	public static int CATEGORY_MESSAGE_TYPE = 2;
	public static int CATEGORY_SYSTEM_MESSAGE_TYPE = 3;
    public static int CATEGORY_SENT_MESSAGE_TYPE = 4;

	/// <summary>
	/// Written only by the UnreadMessageCount getter, which recomputes it on every read.
	/// </summary>
	private int unreadMessageCount;

	/// <summary>
	/// Latest ids the server reported through message_ids, shared by all proxy instances; set in
	/// CheckNewMessageFlag and reset by Clear.
	/// </summary>
	public static int maxMessageId;
	public static int maxSystemMessageId;
	/// <summary>
	/// Unix seconds of the last completed download, plus the start of the current five-second call
	/// window and the number of calls made in it; DownloadMessages uses these to throttle itself.
	/// </summary>
	private int lastDownloadTimestamp;
	private int lastFunctionCallTimestamp;
	private int functionCallTimes;
	/// <summary>
	/// Last reports.json reply, kept as received.
	/// </summary>
	public MessageResponse messageResponse;

	/// <summary>
	/// Unless bForce is set, calls are throttled. A call more than five seconds after the window
	/// start opens a new window with a count of 1, later calls in the same window add to the count,
	/// and only the first two calls in a window may download. A download also needs HasNewMessage
	/// and either ten seconds since the last download or at least five undownloaded ids. For
	/// example, calls at t=0, 2 and 4 give counts 1, 2 and 3, so the third is refused even when
	/// messages are waiting.
	/// </summary>
	public void DownloadMessages(bool bForce = false)
	{
		if (Utils.ToUnixTime(DateTime.Now) - this.lastFunctionCallTimestamp > 5)
		{
			this.lastFunctionCallTimestamp = Utils.ToUnixTime(DateTime.Now);
			this.functionCallTimes = 1;
		}
		else
		{
			this.functionCallTimes++;
		}
		bool shouldDownload = this.HasNewMessage() && this.functionCallTimes <= 2 && (Utils.ToUnixTime(DateTime.Now) - this.lastDownloadTimestamp > 10 || this.UndownloadMessageCount() >= 5);
		if (shouldDownload || bForce)
		{
			// Asks for up to 100 notifications newer than the stored highest id of each kind;
			// PlayerPrefs.GetInt yields 0 for a missing key, so a fresh install requests from the
			// start.
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("count", "100");
			dictionary.Add(MessageProxy.maxMessageIdName, PlayerPrefs.GetInt(this.MessageIdNameInPlayerPrefs(MessageProxy.maxMessageIdName)).ToString());
			dictionary.Add(MessageProxy.maxSystemMessageIdName, PlayerPrefs.GetInt(this.MessageIdNameInPlayerPrefs(MessageProxy.maxSystemMessageIdName)).ToString());
			DServerConnection.instance.Get<MessageResponse>("reports.json", dictionary, delegate(MessageResponse response)
			{
				this.lastDownloadTimestamp = Utils.ToUnixTime(DateTime.Now);
				this.messageResponse = response;
				// Rows are inserted before MESSAGE_DOWNLOAD is sent, so listeners that query the
				// table already see them.
				if (response.result.report_notifications.Count > 0)
				{
					this.InsertMessages(response.result.report_notifications);
					this.SendNotification("MESSAGE_DOWNLOAD");
					MessageVO latestWorldBossReport = null;
					long latestWorldBossId = 0L;
					// Of all WorldBossReport notifications in the batch, only the one with the
					// highest id is forwarded, once, after the loop.
					for (int i = 0; i < response.result.report_notifications.Count; i++)
					{
						MessageVO notification = response.result.report_notifications[i];
						if (notification.message_type == "WorldBossReport" && notification.id > latestWorldBossId)
						{
							latestWorldBossId = notification.id;
							latestWorldBossReport = notification;
						}
					}
					if (latestWorldBossReport != null)
					{
						this.SendNotification("worldboss_attack_report_cmd", latestWorldBossReport);
					}
				}
				// Stored ids only ever rise; a smaller or missing server value leaves them as they
				// are. After a full batch they are left to InsertMessages, so the rest is fetched
				// by a later download.
				bool batchComplete = response.result.report_notifications.Count < Convert.ToInt32(dictionary["count"]);
				int newMaxMessageId = 0;
				int storedMaxMessageId = PlayerPrefs.GetInt(this.MessageIdNameInPlayerPrefs(MessageProxy.maxMessageIdName));
				if (response.result.message_ids.ContainsKey(MessageProxy.maxMessageIdName))
				{
					newMaxMessageId = Convert.ToInt32(response.result.message_ids[MessageProxy.maxMessageIdName]);
					if (batchComplete && newMaxMessageId > storedMaxMessageId)
					{
						PlayerPrefs.SetInt(this.MessageIdNameInPlayerPrefs(MessageProxy.maxMessageIdName), newMaxMessageId);
					}
				}
				int storedMaxSystemMessageId = PlayerPrefs.GetInt(this.MessageIdNameInPlayerPrefs(MessageProxy.maxSystemMessageIdName));
				int newMaxSystemMessageId = 0;
				if (response.result.message_ids.ContainsKey(MessageProxy.maxSystemMessageIdName))
				{
					newMaxSystemMessageId = Convert.ToInt32(response.result.message_ids[MessageProxy.maxSystemMessageIdName]);
					if (batchComplete && newMaxSystemMessageId > storedMaxSystemMessageId)
					{
						PlayerPrefs.SetInt(this.MessageIdNameInPlayerPrefs(MessageProxy.maxSystemMessageIdName), newMaxSystemMessageId);
					}
				}
				// CheckNewMessageFlag stores the server's latest ids and calls DownloadMessages
				// again. After a full batch of 100, InsertMessages has already raised the stored
				// ids to the last inserted rows, so the next batch is requested, subject to the
				// same throttle.
				this.CheckNewMessageFlag(response.result.message_ids);
			}, null, false, false, false);
		}
	}

	/// <summary>
	/// Cache first: a report whose more_detail column already holds JSON is sent from the database;
	/// otherwise it is fetched from the server, which also fills that column.
	/// </summary>
	public void LoadMoreDetailReport(int report_id, int stamp)
	{
		if (!this.LoadFromLocalDB(report_id))
		{
			this.DownloadMoreDetailReport(report_id, stamp);
		}
	}

	/// <summary>
	/// On success the report is serialized and written to more_detail for every row with this id,
	/// whatever its category, and then MESSAGE_MOREDETAIL_DOWNLOAD carries the report. On failure
	/// only MOREDETAIL_FAILED is sent, with no body.
	/// </summary>
	private void DownloadMoreDetailReport(int report_id, int stamp)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param["created_at"] = stamp.ToString();
		DServerConnection.instance.Get<MessageProxy.ArenaFightResponse>("battle_detail_reports/" + report_id, param, delegate(MessageProxy.ArenaFightResponse response)
		{
			string value = JsonConvert.SerializeObject(response.result.report);
			this.DbInstance().UpdateIntoSpecific(this.messageTableName, new string[]
			{
				"more_detail"
			}, new string[]
			{
				value
			}, "id = " + report_id);
			this.SendNotification("MESSAGE_MOREDETAIL_DOWNLOAD", response.result.report);
		}, new ErrorCallBack(delegate(ErrorVO error)
		{
			this.SendNotification("MOREDETAIL_FAILED", null);
		}), true, true, false);
	}

	/// <summary>
	/// Returns false, after closing the reader and connection, when the row is missing, the column
	/// ordinal is -1, or the stored value is null, empty or not a string; only then does
	/// LoadMoreDetailReport go to the server. The reader is closed before the JSON is deserialized.
	/// </summary>
	private bool LoadFromLocalDB(int report_id)
	{
		string query = "SELECT * FROM messages WHERE id=" + report_id;
		SqliteDataReader result = this.DbInstance().ExecuteQuery(query);
		if (!result.Read())
		{
			result.Close();
			this.DbInstance().CloseSqlConnection();
			return false;
		}
		int ordinal = result.GetOrdinal("more_detail");
		if (ordinal == -1)
		{
			result.Close();
			this.DbInstance().CloseSqlConnection();
			return false;
		}
		string text = result.GetValue(ordinal) as string;
		result.Close();
		this.DbInstance().CloseSqlConnection();
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		MoreDetailReportVO notification = JsonConvert.DeserializeObject<MoreDetailReportVO>(text);
		this.SendNotification("MESSAGE_MOREDETAIL_DOWNLOAD", notification);
		return true;
	}

	/// <summary>
	/// A missing key leaves the matching static unchanged. The follow-up DownloadMessages(false)
	/// goes through the normal throttle.
	/// </summary>
	public void CheckNewMessageFlag(Dictionary<string, object> message_ids)
	{
		if (message_ids.ContainsKey(MessageProxy.maxMessageIdName))
		{
			MessageProxy.maxMessageId = Convert.ToInt32(message_ids[MessageProxy.maxMessageIdName]);
		}
		if (message_ids.ContainsKey(MessageProxy.maxSystemMessageIdName))
		{
			MessageProxy.maxSystemMessageId = Convert.ToInt32(message_ids[MessageProxy.maxSystemMessageIdName]);
		}
		this.DownloadMessages(false);
	}

	/// <summary>
	/// Sum of the server's latest ids minus the sum of the stored ones: server 120 and 30 against
	/// stored 100 and 25 gives 25. DownloadMessages allows an early download once this reaches 5.
	/// The result is negative when stored ids exceed the statics, as right after Clear.
	/// </summary>
	public int UndownloadMessageCount()
	{
		return MessageProxy.maxMessageId + MessageProxy.maxSystemMessageId - (PlayerPrefs.GetInt(this.MessageIdNameInPlayerPrefs(MessageProxy.maxMessageIdName)) + PlayerPrefs.GetInt(this.MessageIdNameInPlayerPrefs(MessageProxy.maxSystemMessageIdName)));
	}

	/// <summary>
	/// True when either kind has a server id above the stored one.
	/// </summary>
	public bool HasNewMessage()
	{
		return MessageProxy.maxMessageId > PlayerPrefs.GetInt(this.MessageIdNameInPlayerPrefs(MessageProxy.maxMessageIdName)) || MessageProxy.maxSystemMessageId > PlayerPrefs.GetInt(this.MessageIdNameInPlayerPrefs(MessageProxy.maxSystemMessageIdName));
	}

	/// <summary>
	/// Appends the current realm id, so max_msg_id with realm 7 gives max_msg_id_7 and each realm
	/// keeps its own download position. The realm is read at each call, not at construction.
	/// </summary>
	public string MessageIdNameInPlayerPrefs(string messageIdName)
	{
		return messageIdName.ToString() + "_" + ApplicationVO.realmId.ToString();
	}

	/// <summary>
	/// Each public instance field of MessageVO becomes a column named after the field, holding the
	/// value's ToString, with null stored as an empty string. Only messages whose insert returns 1
	/// raise the running maxima, which are kept apart for SystemMessage and everything else. After
	/// the loop each PlayerPrefs id is raised to its maximum and never lowered.
	/// </summary>
	public void InsertMessages(List<MessageVO> messages)
	{
		if (messages.Count > 0)
		{
			int maxSystemId = 0;
			int maxPlayerId = 0;
			foreach (MessageVO message in messages)
			{
				FieldInfo[] fields = typeof(MessageVO).GetFields(BindingFlags.Instance | BindingFlags.Public);
				int fieldCount = fields.Length;
				string[] columns = new string[fieldCount];
				string[] values = new string[fieldCount];
				int index = 0;
				for (int i = 0; i < fields.Length; i++)
				{
					FieldInfo fieldInfo = fields[i];
					columns[index] = fieldInfo.Name.ToString();
					object value = fieldInfo.GetValue(message);
					if (value == null)
					{
						values[index] = string.Empty;
					}
					else
					{
						values[index] = value.ToString();
					}
					index++;
				}
				// Any result other than 1 is logged and that message's id is not counted; the
				// connection is closed after each message either way.
				if (this.DbInstance().InsertIntoSpecific(this.messageTableName, columns, values) == 1)
				{
					if (message.message_type == "SystemMessage")
					{
						if (message.id > (long)maxSystemId)
						{
							// PlayerPrefs holds ints, so Convert.ToInt32 throws OverflowException
							// for an id above int.MaxValue.
							maxSystemId = Convert.ToInt32(message.id);
						}
					}
					else if (message.id > (long)maxPlayerId)
					{
						maxPlayerId = Convert.ToInt32(message.id);
					}
				}
				else
				{
					Logs.log("!!!error", 5, LogData.LogSeverity.NORMAL, string.Empty);
				}
				this.DbInstance().CloseSqlConnection();
				// A won BattleReport against an enemy at a negative x or y location whose
				// player_level is 10 reports full progress on the achievement, unless GameSocial
				// already marks it completed.
				if (message.message_type == "BattleReport")
				{
					BattleReportVO battleReportVO = message.MessageDetailVo<BattleReportVO>();
					bool isBarbarian = battleReportVO.Enemy.location.x < 0 || battleReportVO.Enemy.location.y < 0;
					bool isLevelTenBarbarian = isBarbarian && battleReportVO.Enemy.player_level == 10;
					if (battleReportVO.IsWinner && isBarbarian && isLevelTenBarbarian && !GameSocial.Instance.IsAchievementCompleted("YOUR_ACHIEVEMENT_ID"))
					{
						GameSocial.Instance.ReportAchievementProgress("YOUR_ACHIEVEMENT_ID", 100.0);
					}
				}
			}
			if (maxSystemId > PlayerPrefs.GetInt(this.MessageIdNameInPlayerPrefs(MessageProxy.maxSystemMessageIdName)))
			{
				PlayerPrefs.SetInt(this.MessageIdNameInPlayerPrefs(MessageProxy.maxSystemMessageIdName), maxSystemId);
			}
			if (maxPlayerId > PlayerPrefs.GetInt(this.MessageIdNameInPlayerPrefs(MessageProxy.maxMessageIdName)))
			{
				PlayerPrefs.SetInt(this.MessageIdNameInPlayerPrefs(MessageProxy.maxMessageIdName), maxPlayerId);
			}
		}
	}

	/// <summary>
	/// Counts the rows in the category set for messageType: Report, Sent, or the inbox (categories
	/// 2 and 3) for Message and any other value. totalPage is the count divided by numPerPage and
	/// rounded up: 23 rows give 3 pages, and 0 rows give 0, which the paging methods raise to 1.
	/// </summary>
	public Hashtable SelectMessageCount(string messageType)
	{
		string query;
		if (messageType == "Message")
		{
			query = string.Concat(new object[]
			{
				"SELECT COUNT(1) as cnt FROM messages WHERE message_category IN (",
				MessageProxy.CATEGORY_MESSAGE_TYPE,
				", ",
				MessageProxy.CATEGORY_SYSTEM_MESSAGE_TYPE,
				")"
			});
		}
		else if (messageType == "Report")
		{
			query = "SELECT COUNT(1) as cnt FROM messages WHERE message_category = " + MessageProxy.CATEGOY_REPORT_TYPE;
		}
		else if (messageType == "Sent")
		{
			query = "SELECT COUNT(1) as cnt FROM messages WHERE message_category = " + MessageProxy.CATEGORY_SENT_MESSAGE_TYPE;
		}
		else
		{
			query = string.Concat(new object[]
			{
				"SELECT COUNT(1) as cnt FROM messages WHERE message_category IN (",
				MessageProxy.CATEGORY_MESSAGE_TYPE,
				", ",
				MessageProxy.CATEGORY_SYSTEM_MESSAGE_TYPE,
				")"
			});
		}
		SqliteDataReader sqliteDataReader = this.DbInstance().ExecuteQuery(query);
		// A COUNT without GROUP BY yields exactly one row, so a single Read is enough.
		sqliteDataReader.Read();
		int ordinal = sqliteDataReader.GetOrdinal("cnt");
		double count = sqliteDataReader.GetDouble(ordinal);
		sqliteDataReader.Close();
		this.DbInstance().CloseSqlConnection();
		return new Hashtable
		{
			{
				"totalCount",
				Convert.ToInt32(count)
			},
			{
				"totalPage",
				Convert.ToInt32(Math.Ceiling(count / (double)this.numPerPage))
			}
		};
	}

	/// <summary>
	/// Unlike SelectMessageByType, the offset stays 0 and the limit is page * numPerPage, so the
	/// list holds every row from the newest through the requested page: page 3 returns up to 30
	/// rows. Rows are ordered newest first by created_at, then id. A page below 1 becomes 1, and
	/// page is not capped at totalPage.
	/// </summary>
	public Hashtable SelectTotalMessageByTypeAndPage(string messageType, int page = 1)
	{
		Hashtable hashtable = this.SelectMessageCount(messageType);
		int totalCount = (int)hashtable["totalCount"];
		int totalPage = (int)hashtable["totalPage"];
		if (totalPage < 1)
		{
			totalPage = 1;
		}
		if (page < 1)
		{
			page = 1;
		}
		int offset = 0;
		string query;
		if (messageType == "Message")
		{
			query = string.Concat(new object[]
			{
				"SELECT * FROM messages WHERE message_category  IN (",
				MessageProxy.CATEGORY_MESSAGE_TYPE,
				", ",
				MessageProxy.CATEGORY_SYSTEM_MESSAGE_TYPE,
				") ORDER BY created_at DESC, id DESC LIMIT ",
				offset,
				", ",
				page * this.numPerPage
			});
		}
		else if (messageType == "Report")
		{
			query = string.Concat(new object[]
			{
				"SELECT * FROM messages WHERE message_category = ",
				MessageProxy.CATEGOY_REPORT_TYPE,
				" ORDER BY created_at DESC, id DESC LIMIT ",
				offset,
				", ",
				page * this.numPerPage
			});
		}
		else if (messageType == "Sent")
		{
			query = string.Concat(new object[]
			{
				"SELECT * FROM messages WHERE message_category = ",
				MessageProxy.CATEGORY_SENT_MESSAGE_TYPE,
				" ORDER BY created_at DESC, id DESC LIMIT ",
				offset,
				", ",
				page * this.numPerPage
			});
		}
		else
		{
			query = string.Concat(new object[]
			{
				"SELECT * FROM messages WHERE message_category  IN (",
				MessageProxy.CATEGORY_MESSAGE_TYPE,
				", ",
				MessageProxy.CATEGORY_SYSTEM_MESSAGE_TYPE,
				") ORDER BY created_at DESC, id DESC LIMIT ",
				offset,
				", ",
				page * this.numPerPage
			});
		}
		// GenerateData drains the reader before it is closed, so contentList is complete when the
		// table is returned.
		SqliteDataReader reader = this.DbInstance().ExecuteQuery(query);
		Hashtable result = new Hashtable
		{
			{
				"contentList",
				this.GenerateData(reader)
			},
			{
				"totalPage",
				totalPage
			},
			{
				"currentPage",
				page
			},
			{
				"totalCount",
				totalCount
			}
		};
		reader.Close();
		this.DbInstance().CloseSqlConnection();
		return result;
	}

	/// <summary>
	/// Returns one page of at most numPerPage rows, newest first. The offset is (page - 1) *
	/// numPerPage, so page 3 skips 20 rows and returns rows 21 to 30. A page past totalPage gives
	/// an empty contentList, while currentPage keeps the requested value.
	/// </summary>
	public Hashtable SelectMessageByType(string messageType, int page = 1)
	{
		Hashtable hashtable = this.SelectMessageCount(messageType);
		int totalPage = (int)hashtable["totalPage"];
		int totalCount = (int)hashtable["totalCount"];
		if (totalPage < 1)
		{
			totalPage = 1;
		}
		if (page < 1)
		{
			page = 1;
		}
		int offset = (page - 1) * this.numPerPage;
		string query;
		if (messageType == "Message")
		{
			query = string.Concat(new object[]
			{
				"SELECT * FROM messages WHERE message_category  IN (",
				MessageProxy.CATEGORY_MESSAGE_TYPE,
				", ",
				MessageProxy.CATEGORY_SYSTEM_MESSAGE_TYPE,
				") ORDER BY created_at DESC, id DESC LIMIT ",
				offset,
				", ",
				this.numPerPage
			});
		}
		else if (messageType == "Report")
		{
			query = string.Concat(new object[]
			{
				"SELECT * FROM messages WHERE message_category = ",
				MessageProxy.CATEGOY_REPORT_TYPE,
				" ORDER BY created_at DESC, id DESC LIMIT ",
				offset,
				", ",
				this.numPerPage
			});
		}
		else if (messageType == "Sent")
		{
			query = string.Concat(new object[]
			{
				"SELECT * FROM messages WHERE message_category = ",
				MessageProxy.CATEGORY_SENT_MESSAGE_TYPE,
				" ORDER BY created_at DESC, id DESC LIMIT ",
				offset,
				", ",
				this.numPerPage
			});
		}
		else
		{
			query = string.Concat(new object[]
			{
				"SELECT * FROM messages WHERE message_category  IN (",
				MessageProxy.CATEGORY_MESSAGE_TYPE,
				", ",
				MessageProxy.CATEGORY_SYSTEM_MESSAGE_TYPE,
				") ORDER BY created_at DESC, id DESC LIMIT ",
				offset,
				", ",
				this.numPerPage
			});
		}
		SqliteDataReader reader = this.DbInstance().ExecuteQuery(query);
		Hashtable result = new Hashtable
		{
			{
				"contentList",
				this.GenerateData(reader)
			},
			{
				"totalPage",
				totalPage
			},
			{
				"currentPage",
				page
			},
			{
				"totalCount",
				totalCount
			}
		};
		reader.Close();
		this.DbInstance().CloseSqlConnection();
		return result;
	}

	/// <summary>
	/// A non-numeric id returns null without touching the database. If several rows share the id in
	/// different categories, whichever row SQLite returns first is used.
	/// </summary>
	public MessageVO SelectMessageById(string id)
	{
		long parsedId;
		if (!long.TryParse(id, out parsedId))
		{
			return null;
		}
		string query = "SELECT * FROM messages WHERE id = " + parsedId;
		SqliteDataReader reader = this.DbInstance().ExecuteQuery(query);
		ArrayList arrayList = this.GenerateData(reader);
		reader.Close();
		this.DbInstance().CloseSqlConnection();
		if (arrayList != null && arrayList.Count > 0)
		{
			return arrayList[0] as MessageVO;
		}
		return null;
	}

	/// <summary>
	/// Both overloads delete through BulkDeleteMessages and return true whatever the outcome.
	/// </summary>
	public bool DeleteMessage(MessageVO messageVo)
	{
		this.BulkDeleteMessages(new MessageVO[]
		{
			messageVo
		}, true);
		return true;
	}

	public bool DeleteMessage(MessageVO[] messaegVos)
	{
		this.BulkDeleteMessages(messaegVos, true);
		return true;
	}

	/// <summary>
	/// Ids are grouped by message_category and one DELETE runs per category, so each id is matched
	/// only within its own category; the unique index is on (id, message_category), which lets one
	/// id appear in several categories. MESSAGE_DELETE is sent once at the end, even for an empty
	/// array, which runs no query.
	/// </summary>
	public void BulkDeleteMessages(MessageVO[] messageVos, bool isDelete = false)
	{
		Dictionary<string, List<string>> idsByCategory = new Dictionary<string, List<string>>();
		for (int i = 0; i < messageVos.Length; i++)
		{
			MessageVO messageVO = messageVos[i];
			string category = messageVO.message_category.ToString();
			string item = messageVO.id.ToString();
			if (!idsByCategory.ContainsKey(category))
			{
				idsByCategory[category] = new List<string>();
			}
			idsByCategory[category].Add(item);
		}
		foreach (KeyValuePair<string, List<string>> categoryIds in idsByCategory)
		{
			string categoryKey = categoryIds.Key.ToString();
			string idList = string.Join(",", categoryIds.Value.ToArray());
			string query = "DELETE FROM messages WHERE message_category = " + categoryKey + " AND id IN (" + idList + ")";
			this.DbInstance().ExecuteNonQuery(query, null);
			this.DbInstance().CloseSqlConnection();
		}
		this.SendNotification("MESSAGE_DELETE");
	}

	/// <summary>
	/// Categories 2 and 3 share the inbox, so clearing either one deletes both; any other value
	/// deletes just that category.
	/// </summary>
	public void DeleteAllMessage(int cate)
	{
		string query = null;
		if (MessageProxy.CATEGORY_MESSAGE_TYPE == cate || MessageProxy.CATEGORY_SYSTEM_MESSAGE_TYPE == cate)
		{
			query = string.Concat(new object[]
			{
				"DELETE FROM messages WHERE message_category  IN (",
				MessageProxy.CATEGORY_MESSAGE_TYPE,
				", ",
				MessageProxy.CATEGORY_SYSTEM_MESSAGE_TYPE,
				")"
			});
		}
		else
		{
			query = "DELETE FROM messages WHERE message_category = " + cate;
		}
		this.DbInstance().ExecuteNonQuery(query, null);
		this.DbInstance().CloseSqlConnection();
		this.SendNotification("MESSAGE_DELETE");
	}

	/// <summary>
	/// Asks the server to toggle the block on the sender named in the message's PlayerMessageVO
	/// detail. The reply is ignored, and true is returned whatever it holds.
	/// </summary>
	public bool BlockMessage(MessageVO messageVo)
	{
		PlayerMessageVO playerMessageVO = messageVo.MessageDetailVo<PlayerMessageVO>();
		string value = playerMessageVO.from_player_id.ToString();
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary["player_id"] = value;
		DServerConnection.instance.Post<BaseVO>("block_player/toggle_by_player_id.json", dictionary, delegate(BaseVO response)
		{
		}, null, true, true, false, true);
		return true;
	}

	/// <summary>
	/// Both overloads mark messages read through BulkUpdateMessages and return true.
	/// </summary>
	public bool ReadMessage(MessageVO messageVo)
	{
		this.BulkUpdateMessages(new MessageVO[]
		{
			messageVo
		}, true);
		return true;
	}

	public bool ReadMessage(MessageVO[] messageVos)
	{
		this.BulkUpdateMessages(messageVos, true);
		return true;
	}

	/// <summary>
	/// Groups ids by category as BulkDeleteMessages does and sets read_at to the current server
	/// time. The count queries treat read_at = 0 as unread, so these rows drop out of them once the
	/// count caches are refreshed. MESSAGE_READ is sent once at the end.
	/// </summary>
	public void BulkUpdateMessages(MessageVO[] messageVos, bool isRead = false)
	{
		Dictionary<string, List<string>> idsByCategory = new Dictionary<string, List<string>>();
		for (int i = 0; i < messageVos.Length; i++)
		{
			MessageVO messageVO = messageVos[i];
			string category = messageVO.message_category.ToString();
			string item = messageVO.id.ToString();
			if (!idsByCategory.ContainsKey(category))
			{
				idsByCategory[category] = new List<string>();
			}
			idsByCategory[category].Add(item);
		}
		foreach (KeyValuePair<string, List<string>> categoryIds in idsByCategory)
		{
			string categoryKey = categoryIds.Key.ToString();
			string idList = string.Join(",", categoryIds.Value.ToArray());
			string query = "UPDATE messages SET read_at = " + ApplicationVO.CurrentServerTime + " WHERE message_category = " + categoryKey + " AND id IN (" + idList + ")";
			this.DbInstance().ExecuteNonQuery(query, null);
			this.DbInstance().CloseSqlConnection();
		}
		this.SendNotification("MESSAGE_READ");
	}

	/// <summary>
	/// Builds one MessageVO per row, filling each public field from the column of the same name.
	/// Only int, long and string fields are converted; fields of other types keep their defaults.
	/// Reading moves the reader to its end, and closing it is left to the caller.
	/// </summary>
	private ArrayList GenerateData(SqliteDataReader sqReader)
	{
		FieldInfo[] fields = typeof(MessageVO).GetFields(BindingFlags.Instance | BindingFlags.Public);
		ArrayList arrayList = new ArrayList();
		while (sqReader.Read())
		{
			MessageVO messageVO = new MessageVO();
			for (int i = 0; i < fields.Length; i++)
			{
				FieldInfo fieldInfo = fields[i];
				string name = fieldInfo.Name.ToString();
				int ordinal = sqReader.GetOrdinal(name);
				// A -1 ordinal is taken as a column the row lacks, and the field is skipped.
				if (ordinal != -1)
				{
					object value = sqReader.GetValue(ordinal);
					switch (fieldInfo.FieldType.ToString())
					{
					case "System.Int32":
						fieldInfo.SetValue(messageVO, Convert.ToInt32(value));
						break;
					case "System.Int64":
						fieldInfo.SetValue(messageVO, Convert.ToInt64(value));
						break;
					case "System.String":
						fieldInfo.SetValue(messageVO, Convert.ToString(value));
						break;
					}
				}
			}
			arrayList.Add(messageVO);
		}
		return arrayList;
	}

	/// <summary>
	/// alliance_id wins over to: when the alliance id is non-empty, the message goes to the
	/// alliance and player_name is left out. The detail JSON is built before posting, from a
	/// PlayerMessageVO with id 0; if serialization throws, an error is logged and the stored detail
	/// is empty.
	/// </summary>
	public void SendMessage(SendMessageVO sendMessageVO, Action callBack = null, Action errorCallBack = null)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary["message[subject]"] = sendMessageVO.subject;
		dictionary["message[message]"] = sendMessageVO.body;
		if (sendMessageVO.alliance_id != string.Empty)
		{
			dictionary["alliance_id"] = sendMessageVO.alliance_id;
		}
		else if (sendMessageVO.to != string.Empty)
		{
			dictionary["player_name"] = sendMessageVO.to;
		}
		int currentTimestamp = ApplicationVO.CurrentServerTime;
		PlayerMessageVO playerMessageVO = new PlayerMessageVO();
		playerMessageVO.id = 0L;
		playerMessageVO.from_player_name = PlayerProxy.Instance.PlayerVO.name.ToString();
		playerMessageVO.subject = sendMessageVO.subject;
		playerMessageVO.message = sendMessageVO.body;
		string messageDetail = string.Empty;
		try
		{
			messageDetail = JsonConvert.SerializeObject(playerMessageVO);
		}
		catch (Exception)
		{
			Debuger.LogError("MessageProxy::SendMessage() - Failed to convert PlayerMessageVO to JSON");
		}
		// On success a local copy goes into the sent category. Its id, read_at and created_at all
		// take the server time captured before the post, so it counts as already read, and
		// troop_recovery_state is 2. The count caches are cleared before the insert so later count
		// calls query again. Then message_ids go through CheckNewMessageFlag, a toast is shown and
		// callBack runs; on failure only errorCallBack runs.
		DServerConnection.instance.Post<ComposeMessageResponse>("messages.json", dictionary, delegate(ComposeMessageResponse response)
		{
			string[] columns = new string[]
			{
				"id",
				"to_player_id",
				"to_player_name",
				"from_player_name",
				"message_type",
				"message_subject",
				"message_category",
				"message_detail",
				"realm_id",
				"read_at",
				"created_at",
				"troop_recovery_state"
			};
			string[] args = new string[]
			{
				currentTimestamp.ToString(),
				"0",
				sendMessageVO.to,
				PlayerProxy.Instance.PlayerVO.name.ToString(),
				"PlayerMessage",
				sendMessageVO.subject,
				MessageProxy.CATEGORY_SENT_MESSAGE_TYPE.ToString(),
				messageDetail,
				ApplicationVO.realmId.ToString(),
				currentTimestamp.ToString(),
				currentTimestamp.ToString(),
				"2"
			};
			this.ClearCache();
			this.DbInstance().InsertIntoSpecific(this.messageTableName, columns, args);
			this.DbInstance().CloseSqlConnection();
			this.CheckNewMessageFlag(response.result.message_ids);
			ToasterProxy toasterProxy = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
			toasterProxy.ShowMessage(DI18n.T("toaster.messagesent"), "toaster_i", false);
			if (callBack != null)
			{
				callBack();
			}
		}, new ErrorCallBack(delegate(ErrorVO error)
		{
			if (errorCallBack != null)
			{
				errorCallBack();
			}
		}), true, true, false, true);
	}

	/// <summary>
	/// Per-category count caches for GetTotalMessageByType and GetNewMessageByType; ClearCache
	/// empties both.
	/// </summary>
	private Dictionary<int, int> totalMessageDic = new Dictionary<int, int>();
	private Dictionary<int, int> newMessageDic = new Dictionary<int, int>();

	/// <summary>
	/// A cached value is used only when it is present and nonzero and isRefresh is false, so a
	/// category counted as 0 is queried again on every call. For category 2 or 3 the count covers
	/// both inbox categories but is cached under the key passed in. A negative total is clamped to
	/// 0.
	/// </summary>
	public int GetTotalMessageByType(int category, bool isRefresh = false)
	{
		int total = 0;
		if (!this.totalMessageDic.ContainsKey(category) || this.totalMessageDic[category] == 0 || isRefresh)
		{
			string query = "SELECT COUNT(1) AS cnt FROM messages WHERE message_category = ";
			if (category == MessageProxy.CATEGORY_MESSAGE_TYPE || category == MessageProxy.CATEGORY_SYSTEM_MESSAGE_TYPE)
			{
				query = query + MessageProxy.CATEGORY_MESSAGE_TYPE + " or message_category= " + MessageProxy.CATEGORY_SYSTEM_MESSAGE_TYPE;
			}
			else if (category == MessageProxy.CATEGOY_REPORT_TYPE)
			{
				query += MessageProxy.CATEGOY_REPORT_TYPE;
			}
			else if (category == MessageProxy.CATEGORY_SENT_MESSAGE_TYPE)
			{
				query += MessageProxy.CATEGORY_SENT_MESSAGE_TYPE;
			}
			SqliteDataReader sqliteDataReader = this.DbInstance().ExecuteQuery(query);
			string name = "cnt";
			int count = 0;
			while (sqliteDataReader.Read())
			{
				count = sqliteDataReader.GetInt32(sqliteDataReader.GetOrdinal(name));
				total += count;
			}
			sqliteDataReader.Close();
			sqliteDataReader = null;
			this.DbInstance().CloseSqlConnection();
			this.totalMessageDic[category] = total;
		}
		else
		{
			total = this.totalMessageDic[category];
		}
		if (total < 0)
		{
			total = 0;
		}
		return total;
	}

	/// <summary>
	/// Uses the same caching as GetTotalMessageByType but counts only rows with read_at = 0. The
	/// inbox condition is wrapped in parentheses so that the trailing read_at test applies to both
	/// categories, not just the second.
	/// </summary>
	public int GetNewMessageByType(int category, bool isRefresh = false)
	{
		int total = 0;
		if (!this.newMessageDic.ContainsKey(category) || this.newMessageDic[category] == 0 || isRefresh)
		{
			string query = "SELECT COUNT(1) as cnt FROM messages WHERE ";
			if (category == MessageProxy.CATEGORY_MESSAGE_TYPE || category == MessageProxy.CATEGORY_SYSTEM_MESSAGE_TYPE)
			{
				query = string.Concat(new object[]
				{
					query,
					"(message_category=",
					MessageProxy.CATEGORY_MESSAGE_TYPE,
					" or message_category=",
					MessageProxy.CATEGORY_SYSTEM_MESSAGE_TYPE,
					")"
				});
			}
			else if (category == MessageProxy.CATEGOY_REPORT_TYPE)
			{
				query = query + "message_category=" + MessageProxy.CATEGOY_REPORT_TYPE;
			}
			else if (category == MessageProxy.CATEGORY_SENT_MESSAGE_TYPE)
			{
				query = query + "message_category=" + MessageProxy.CATEGORY_SENT_MESSAGE_TYPE;
			}
			query += " and read_at = 0";
			SqliteDataReader sqliteDataReader = this.DbInstance().ExecuteQuery(query);
			string name = "cnt";
			int count = 0;
			while (sqliteDataReader.Read())
			{
				count = sqliteDataReader.GetInt32(sqliteDataReader.GetOrdinal(name));
				total += count;
			}
			sqliteDataReader.Close();
			sqliteDataReader = null;
			this.DbInstance().CloseSqlConnection();
			this.newMessageDic[category] = total;
		}
		else
		{
			total = this.newMessageDic[category];
		}
		if (total < 0)
		{
			total = 0;
		}
		return total;
	}

	public void ClearCache()
	{
		this.totalMessageDic.Clear();
		this.newMessageDic.Clear();
	}

	/// <summary>
	/// Counts unread rows across every category, recomputed from the database on each read with no
	/// cache. Any exception is swallowed, and the getter returns the count reached so far, or 0 if
	/// it fails before the first row.
	/// </summary>
	public int UnreadMessageCount
	{
		get
		{
			this.unreadMessageCount = 0;
			try
			{
				string query = "SELECT COUNT(1) AS cnt FROM messages WHERE read_at = 0";
				SqliteDataReader sqliteDataReader = this.DbInstance().ExecuteQuery(query);
				while (sqliteDataReader.Read())
				{
					string name = "cnt";
					int ordinal = sqliteDataReader.GetOrdinal(name);
					int count = sqliteDataReader.GetInt32(ordinal);
					this.unreadMessageCount += count;
				}
				sqliteDataReader.Close();
				this.DbInstance().CloseSqlConnection();
				if (this.unreadMessageCount < 0)
				{
					this.unreadMessageCount = 0;
				}
			}
			catch (Exception)
			{
			}
			return this.unreadMessageCount;
		}
	}

	/// <summary>
	/// Posts one troops[name] field per unit with the requested amount, plus the ruby count. On
	/// success the city's units are replaced with the server's list, the report row gets the
	/// returned recovery state, and then callback runs; no error callback is passed.
	/// </summary>
	public void RecoverTroop(long report_id, List<SelectedTroopsVO> units, int rubies, Action<TroopRecoverResponse> callback = null)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		foreach (SelectedTroopsVO troop in units)
		{
			// Dictionary.Add throws ArgumentException if two entries share a troop_name.
			dictionary.Add("troops[" + troop.troop_name + "]", troop.you_want.ToString());
		}
		dictionary.Add("rubies", rubies.ToString());
		DServerConnection.instance.Post<TroopRecoverResponse>("reports/" + report_id.ToString() + "/recover_troops.json", dictionary, delegate(TroopRecoverResponse response)
		{
			CityProxy.GetInstance().City.units = response.result.troop_units;
			this.MarkReportRecovered(response.result.report_notification_id, response.result.recovery_state);
			if (callback != null)
			{
				callback(response);
			}
		}, null, true, true, false, true);
	}

	/// <summary>
	/// Updates every row with this id, whatever its category, then sends MESSAGE_UPDATED through
	/// the facade.
	/// </summary>
	private void MarkReportRecovered(long message_id, int state)
	{
		string query = "UPDATE messages SET troop_recovery_state = " + state.ToString() + " WHERE id = " + message_id.ToString();
		this.DbInstance().ExecuteNonQuery(query, null);
		this.DbInstance().CloseSqlConnection();
		this.Facade.SendNotification("MESSAGE_UPDATED");
	}

	/// <summary>
	/// Asks DbAccess for the database at dbPath on every call and keeps the result in db; callers
	/// close the connection themselves after each query.
	/// </summary>
	public DbAccess DbInstance()
	{
		this.db = DbAccess.GetInstance(this.dbPath, "message");
		return this.db;
	}

	/// <summary>
	/// Creates a proxy for a player id on the first request and reuses it afterwards. The key is
	/// the player id alone, while the database path fixed at construction also holds the realm id.
	/// </summary>
	public static MessageProxy GetInstance()
	{
		string key = ApplicationVO.playerId.ToString();
		if (MessageProxy._instances == null)
		{
			MessageProxy._instances = new Dictionary<string, MessageProxy>();
		}
		if (MessageProxy._instances.ContainsKey(key) && MessageProxy._instances[key] != null)
		{
			MessageProxy.instance = MessageProxy._instances[key];
		}
		else
		{
			MessageProxy.instance = new MessageProxy();
			MessageProxy._instances.Add(key, MessageProxy.instance);
		}
		return MessageProxy.instance;
	}

	/// <summary>
	/// Gives, for example, persistentDataPath/realm_3/player_42/, so each realm and player gets its
	/// own database file.
	/// </summary>
	private void SetDbDirPath()
	{
		this.dbDirPath = Application.persistentDataPath + "/realm_" + ApplicationVO.realmId.ToString() + "/player_" + ApplicationVO.playerId.ToString() + "/";
	}

	/// <summary>
	/// dbPath becomes the directory plus the version prefix plus the file name, such as
	/// .../player_42/v011_messageDb.sqdb.
	/// </summary>
	private void CreateDefaultDirectory()
	{
		this.dbPath = this.dbDirPath + this.dbVersion + this.dbName;
		if (!Directory.Exists(this.dbDirPath))
		{
			Directory.CreateDirectory(this.dbDirPath);
		}
	}

	/// <summary>
	/// Failures are logged, not thrown, so construction continues and the initial DownloadMessages
	/// call still runs.
	/// </summary>
	private void CreateDefaultTables()
	{
		try
		{
			this.CreateMessageTable();
			this.CreateMasterDataTable();
		}
		catch (Exception e)
		{
			Debuger.LogError("MessageProxy::CreateDefaultTables() - Error on create DB Tables");
			Debuger.LogError("MessageProxy::CreateDefaultTables() - " + e.Message);
			Debuger.LogError("MessageProxy::CreateDefaultTables() - " + e.StackTrace);
		}
		this.DownloadMessages(false);
	}

	/// <summary>
	/// The column and type arrays are parallel, with 13 entries each, so a new column needs an
	/// entry at the same position in both. The unique index on (id, message_category) keeps a
	/// message from being stored twice in one category; the other two indexes serve the created_at
	/// ordering and the read_at filters.
	/// </summary>
	private void CreateMessageTable()
	{
		string[] columns = new string[]
		{
			"id",
			"to_player_id",
			"to_player_name",
			"from_player_name",
			"message_type",
			"message_subject",
			"message_category",
			"message_detail",
			"realm_id",
			"read_at",
			"created_at",
			"troop_recovery_state",
			"more_detail"
		};
		string[] types = new string[]
		{
			"integer",
			"integer",
			"text",
			"text",
			"text",
			"text",
			"integer",
			"text",
			"integer",
			"integer",
			"integer",
			"integer",
			"text"
		};
		try
		{
			this.DbInstance().CreateTable(this.messageTableName, columns, types);
			string[] indexQueries = new string[]
			{
				"CREATE UNIQUE INDEX index_on_" + this.messageTableName + "_id_and_message_category ON " + this.messageTableName + " (id, message_category) ",
				"CREATE INDEX index_on_" + this.messageTableName + "_created_at ON " + this.messageTableName + " (created_at) ",
				"CREATE INDEX index_on_" + this.messageTableName + "_read_at ON " + this.messageTableName + " (read_at) "
			};
			for (int i = 0; i < indexQueries.Length; i++)
			{
				string query = indexQueries[i];
				this.DbInstance().ExecuteNonQuery(query, null);
			}
			this.DbInstance().CloseSqlConnection();
		}
		catch (Exception e)
		{
			Debuger.LogError("MessageProxy::CreateMessageTable() - " + e.Message);
			Debuger.LogError("MessageProxy::CreateMessageTable() - " + e.StackTrace);
		}
	}

	/// <summary>
	/// Creates a master table holding one row with id 1 and every counter at 0; nothing else in
	/// this class reads or writes that table.
	/// </summary>
	private void CreateMasterDataTable()
	{
		string[] columns = new string[]
		{
			"id",
			"new_message_count",
			"unread_count",
			"has_new_message"
		};
		string[] types = new string[]
		{
			"integer",
			"integer",
			"integer",
			"integer"
		};
		try
		{
			this.DbInstance().CreateTable(this.masterTableName, columns, types);
			string[] indexQueries = new string[]
			{
				"CREATE UNIQUE INDEX index_on_" + this.masterTableName + "_id ON " + this.masterTableName + " (id) "
			};
			for (int i = 0; i < indexQueries.Length; i++)
			{
				string query = indexQueries[i];
				this.DbInstance().ExecuteNonQuery(query, null);
			}
			this.DbInstance().InsertIntoSpecific(this.masterTableName, new string[]
			{
				"id",
				"new_message_count",
				"unread_count",
				"has_new_message"
			}, new string[]
			{
				"1",
				"0",
				"0",
				"0"
			});
			this.DbInstance().CloseSqlConnection();
		}
		catch (Exception e)
		{
			Debuger.LogError("MessageProxy::CreateMasterDataTable() - " + e.Message);
			Debuger.LogError("MessageProxy::CreateMasterDataTable() - " + e.StackTrace);
		}
	}

	/// <summary>
	/// Resets the static server ids and drops every cached proxy, so the next GetInstance builds a
	/// new one. PlayerPrefs ids and database files are left as they are.
	/// </summary>
	public static void Clear()
	{
		MessageProxy.maxMessageId = 0;
		MessageProxy.maxSystemMessageId = 0;
		MessageProxy.instance = null;
		MessageProxy._instances = null;
	}
}
