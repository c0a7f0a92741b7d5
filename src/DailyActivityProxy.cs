/*
 * Holds the treasure-quest manifest and the player's daily task list for a PureMVC facade.
 * LoadMainifest reads a cached manifest or fetches one from the server, and CompleteCallBack then
 * stores it, schedules daily treasure notifications and broadcasts that it loaded.
 * RequestDailyActivity and RequestClaimReward replace the task list kept on PlayerVO and broadcast
 * a data-changed notification. DailyTasks and DailyTaskVO.Height read treasureQuestVO, so
 * DailyTasks needs the manifest loaded first.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PrivetorUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

public class DailyActivityProxy : PureMVC.Patterns.Proxy {
	#region Properties
	public new const string NAME = "DailyActivityProxy";
	private static DailyActivityProxy _dailyActivityProxy;

	public TreasureQuestVO treasureQuestVO;

	/// <summary>
	/// Reused on every read of DailyTasks, so a list returned earlier changes when the property is
	/// read again.
	/// </summary>
	private List<DailyActivityProxy.DailyTaskVO> filtered = new List<DailyActivityProxy.DailyTaskVO>();

	/// <summary>
	/// A null lookup is not cached, so the facade is asked again on the next access; Clear drops
	/// the cached proxy.
	/// </summary>
	public static DailyActivityProxy Instance {
		get {
			if (_dailyActivityProxy == null) {
				_dailyActivityProxy = ApplicationFacade.Instance.RetrieveProxy(NAME) as DailyActivityProxy;
			}
			return _dailyActivityProxy;
		}
	}

	public static void Clear() {
		_dailyActivityProxy = null;
	}

	public TreasureQuestVO GetTreasureQuestVO() {
		return treasureQuestVO;
	}

	/// <summary>
	/// The getter rebuilds the visible list from PlayerVO's status and the manifest's unlock rules;
	/// the setter only replaces PlayerVO's status list.
	/// </summary>
	public List<DailyActivityProxy.DailyTaskVO> DailyTasks {
		get {
			filtered.Clear();
			var claimedCount = 0;
			foreach (var dailyTask in PlayerProxy.Instance.PlayerVO.daily_activity_status) {
				var self = this.treasureQuestVO.daily_activity.daily_activity;
				// Claimed tasks are never listed, but their count feeds the dailyquest_number rule
				// below.
				if (dailyTask.claimed == 1) {
					claimedCount ++;
				} else {
					// Tasks with no manifest entry are hidden.
					if (!self.ContainsKey(dailyTask.id)) {
						continue;
					}
					if (self[dailyTask.id].unlock_condition_type == "use_level" && PlayerProxy.Instance.PlayerVO.level < self[dailyTask.id].unlock_condition) {
						continue;
					}
					if (self[dailyTask.id].unlock_condition_type == "dragon_level") {
						var dragons = DragonProxy.Instance.GetDragonList().FindAll (dragon => {
							return dragon.level >= self[dailyTask.id].unlock_condition;
						});
						if (dragons == null || dragons.Count == 0) {
							continue;
						}
					}
					// Deferred to the second pass, which needs the final count of listed tasks.
					if (self[dailyTask.id].unlock_condition_type == "dailyquest_number") {
						continue;
					}
					// Hidden only when both hold: the alliance state does not match the condition,
					// and the task is unfinished with a nonzero max. Example: condition 1 with no
					// alliance hides cur 0 of max 1, but shows cur 1 of max 1.
					if (self[dailyTask.id].unlock_condition_type == "has_alliance_base" && (
						    (PlayerProxy.Instance.PlayerVO.alliance == null || PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base != (self[dailyTask.id].unlock_condition == 1))
						    && (dailyTask.max != 0 && dailyTask.cur != dailyTask.max)
					    )) {
						continue;
					}
					if (self[dailyTask.id].unlock_condition_type == "any_dragon_level") {
						var dragons = DragonProxy.Instance.GetDragonList().FindAll (dragon => {
							return dragon.level >= self[dailyTask.id].unlock_condition;
						});
						if (dragons == null || dragons.Count == 0) {
							continue;
						}
					}
					if (self[dailyTask.id].unlock_condition_type == "alliance_signin" && PlayerProxy.Instance.PlayerVO.alliance == null) {
						continue;
					}
					this.filtered.Add(dailyTask);
				}
			}

			// Example: 2 claimed plus 3 listed gives 5, so a rule with unlock_condition 5 is
			// shown. filtered.Count grows inside this loop, so tasks added here count toward later
			// ones.
			foreach (var dailyTask in PlayerProxy.Instance.PlayerVO.daily_activity_status) {
				var self = this.treasureQuestVO.daily_activity.daily_activity;
				if (dailyTask.claimed == 0 && self.ContainsKey(dailyTask.id) && self[dailyTask.id].unlock_condition_type == "dailyquest_number" && claimedCount + filtered.Count >= self[dailyTask.id].unlock_condition ) {
					this.filtered.Add(dailyTask);
				}
			}

			// Finished tasks (cur == max) go first; List.Sort is not stable, so order within each
			// group is not kept.
			this.filtered.Sort ((DailyTaskVO a, DailyTaskVO b) => {
				var aCompleted = a.cur == a.max ? 0 : 1;
				var bCompleted = b.cur == b.max ? 0 : 1;
				return aCompleted.CompareTo(bCompleted);
			});

			return this.filtered;
		}
		set { PlayerProxy.Instance.PlayerVO.daily_activity_status = value; }
	}
	#endregion

	public DailyActivityProxy() : base(NAME) {
	}

	/// <summary>
	/// Does nothing unless realmId converts to a positive integer.
	/// </summary>
	public void LoadMainifest() {
		if (Convert.ToInt32(ApplicationVO.realmId) > 0) {
			string cachePath = FileSystem.CacheFilePath("treasure_quest_manifest", ApplicationVO.Treasure_quest_cachebreakId);

			if (FileSystem.CacheFileExists(cachePath)) {
				var bytes = File.ReadAllBytes(cachePath);
				// An empty cache file is treated as missing.
				if (bytes.Length == 0) {
					this.RequestManifest ();
					return;
				}
				bool isJson = false;
				// A BSON document ends with a zero byte, so a trailing zero selects the BSON
				// reader; anything else is parsed as JSON text.
				if (bytes[bytes.Length - 1] == 0) {
					isJson = true;
				}
				if (isJson) {
					JsonSerializer serializer = new JsonSerializer();
					MemoryStream mem = new MemoryStream(bytes);
					BsonReader bson = new BsonReader(mem);
					var jtq = serializer.Deserialize<TreasureQuestVO>(bson);
					this.CompleteCallBack (jtq);
				} else {
					string jsonContents = FileSystem.ReadAllText(cachePath);
					var importedQuests = JsonConvert.DeserializeObject<TreasureQuestVO>(jsonContents);
					this.CompleteCallBack (importedQuests);
				}
			}
			else {
				this.RequestManifest ();
			}
		}
	}

	public class DailyTaskVO {
		public string id;
		public int claimed;
		public int cur;
		public int max;
		public int reward_index;

		/// <summary>
		/// 330 for an unfinished task whose manifest jump is "0"; 400 otherwise, including when the
		/// manifest has no entry.
		/// </summary>
		public float Height {
			get {
				var daily_activity = DailyActivityProxy.Instance.GetTreasureQuestVO().daily_activity;
				if (daily_activity == null) {
					return 400;
				} 
				if (!daily_activity.daily_activity.ContainsKey(this.id)) {
					return 400;
				}
				var task = daily_activity.daily_activity[this.id];
				if (this.cur != this.max && task.jump == "0") {
					return 330;
				} else {
					return 400;
				}
			}
		}
	}

	public class DailyActivityResponse {
		public List<DailyActivityProxy.DailyTaskVO> daily_activity_status;
	}

	public class ClaimRewardResponse : BaseVO {
		public Result result;

		public class Result {
			public bool success;
			public Dictionary<string, int> items;
			public List<DailyActivityProxy.DailyTaskVO> daily_activity_status;
		}
	}

	/// <summary>
	/// The URL joins realm and cache-break values; the result arrives through CompleteCallBack, as
	/// a cache hit does.
	/// </summary>
	private void RequestManifest() {
		DServerConnection.instance.Get<TreasureQuestVO>(
			"v8.3/treasure_quest_manifest/"
			+ ApplicationVO.realmId + "/"
			+ ApplicationVO.treasure_quest_cachebreak + "_8.3.0.json",
			this.CompleteCallBack,
			null, false, true, true
		);
	}

	private void CompleteCallBack(TreasureQuestVO vo) {
		this.treasureQuestVO = vo;
		this.AddNotifer (vo);
		this.Facade.SendNotification ("dailyacitivitymanifestloaded", this.treasureQuestVO);
	}

	/// <summary>
	/// Each begin time still in the future schedules one notification after the difference from
	/// now, with slot 0 or 1 telling the two apart.
	/// </summary>
	private void AddNotifer(TreasureQuestVO vo) {
		var now = Utils.ToUnixTime(System.DateTime.UtcNow);
		NotificationProxy notificationProxy = this.Facade.RetrieveProxy("NotificationProxy") as NotificationProxy;
		if (vo.daily_treasure.first_begin_at > now) {
			notificationProxy.ScheduleDailyTreasureNotification((vo.daily_treasure.first_begin_at - now), 0);
		}
		if (vo.daily_treasure.second_begin_at > now) {
			notificationProxy.ScheduleDailyTreasureNotification((vo.daily_treasure.second_begin_at - now), 1);
		}
	}

	public void RequestDailyActivity() {
		string path = "daily_activity.json";
		DServerConnection.instance.Get<DailyActivityResponse>(path, (response) => {
			this.DailyTasks = response.daily_activity_status;
			this.Facade.SendNotification("dailyactivitydatachanged");
		}, null, true, true, false);
	}

	public void RequestClaimReward(string id) {
		string path = "daily_activity/" + id + "/claim.json";
		DServerConnection.instance.Put<ClaimRewardResponse>(path, (response) => {
			// A failed claim leaves items and tasks unchanged and sends no notification.
			if (!response.result.success) {
				return ;
			}
			if (response.result.items != null) {
				PlayerProxy.Instance.PlayerVO.UpdateItems (response.result.items);
				this.SendNotification ("ITEM_UPDATED");
			}
			// The server's status list replaces the local one before listeners are told.
			this.DailyTasks = response.result.daily_activity_status;
			this.Facade.SendNotification("dailyactivitydatachanged");
			ToasterProxy toaster = this.Facade.RetrieveProxy("toaster") as ToasterProxy;
			toaster.ShowMessage(DI18n.T("dailyquest.toaster.reward-claimed"), "toaster_i", false);
		}, null, true, true, false);
	}

	/// <summary>
	/// Counts finished, unclaimed tasks over the whole status list, without the manifest filter
	/// DailyTasks applies; returns 0 when player data is absent.
	/// </summary>
	public int GetClaimCount() {
		if (PlayerProxy.Instance.PlayerVO == null || PlayerProxy.Instance.PlayerVO.daily_activity_status == null) {
			return 0;
		}
		int count = 0;
		foreach (var task in PlayerProxy.Instance.PlayerVO.daily_activity_status) {
			if (task.claimed != 1 && task.cur == task.max) {
				count ++;
			}
		}
		return count;
	}

	public void RefreshWhenNextDay() {
		this.RequestDailyActivity ();
	}
}
