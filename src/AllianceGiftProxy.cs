/*
 * Keeps the client's copy of an alliance's gift list and gift configuration, and syncs both with
 * the server. RequestAllianceGiftConfiguration fetches the configuration, and InitGift turns it
 * into giftManifest, whose per-level point totals allianceGiftVO and SeedAllianceGift use as the
 * level target. LoadAllianceGiftInfo fills the lazily built allianceGiftVO page by page. Open and
 * Clear act on one gift and then reload page one. Views hear of changes through the notifications
 * that the Hasgift and TotalGift setters send.
 */
using PureMVC.Patterns;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class AllianceGiftProxy : Proxy
{
	public new const string NAME = "AllianceGiftProxy";

	private const int PAGE = 10;

	public AllianceGiftManifestVO giftManifest;

	private bool _hasgift;

	private int _totalGift;

	private AllianceGiftVO _allianceGiftVO;

	public AllianceGiftProxy()
		: base("AllianceGiftProxy")
	{
	}

	public bool IsGiftFeaturedOpen
	{
		get
		{
			return ManifestProxy.manifestVO.open_alliance_gift == true;
		}
	}

	/// <summary>
	/// Writes the backing fields directly, so unlike the property setters it sends no
	/// notifications.
	/// </summary>
	public void ClearData()
	{
		_totalGift = 0;
		_hasgift = false;
	}

	public bool Hasgift
	{
		get
		{
			return _hasgift;
		}
		set
		{
			_hasgift = value;
			// Sent on every assignment, even when the value is unchanged.
			SendNotification("show_alliance_gift");
		}
	}

	public int TotalGift
	{
		get
		{
			return _totalGift;
		}
		set
		{
			_totalGift = value;
			// A count of zero or less also clears Hasgift, so "show_alliance_gift" goes out before
			// "updatePlayerAlliance". A positive count never sets Hasgift to true.
			if (_totalGift <= 0)
			{
				Hasgift = false;
			}
			SendNotification("updatePlayerAlliance");
		}
	}

	/// <summary>
	/// The object is built once, so title, texts and the first level values are fixed then. Later
	/// reads only refresh totalLevelTotalGiftPoint, and SeedAllianceGift updates the level fields.
	/// </summary>
	public AllianceGiftVO allianceGiftVO
	{
		get
		{
			AllianceVO alliance = PlayerProxy.Instance.PlayerVO.alliance;
			// With no alliance, both level and points start at 0.
			int giftLevel = ((alliance != null) ? alliance.gift_level : 0);
			int giftPoints = ((alliance != null) ? alliance.gift_points : 0);
			if (_allianceGiftVO == null)
			{
				_allianceGiftVO = new AllianceGiftVO();
				_allianceGiftVO.title = PrivetorUtilities.DI18n.T("dialogs.alliance-gift.title");
				_allianceGiftVO.level = new StringBuilder().Append(PrivetorUtilities.DI18n.T("common.level-abbreviation")).Append(giftLevel).ToString();
				_allianceGiftVO.currentLevel = giftLevel;
				_allianceGiftVO.currentLevelGiftPoint = giftPoints;
				_allianceGiftVO.pointDesc = PrivetorUtilities.DI18n.T("dialogs.alliance-gift.giftdesc");
				_allianceGiftVO.desc = PrivetorUtilities.DI18n.T("dialogs.alliance-gift.helpdesc");
				_allianceGiftVO.noGiftDesc = string.Empty;
				_allianceGiftVO.gifts = new List<AllianceGiftVO.GiftVO>();
			}
			if (giftManifest != null && giftManifest.gift_level != null)
			{
				// A level of 0 or less uses level 1's entry. For example, giftLevel 3 reads
				// gift_level[3]. A level absent from the table makes the indexer throw
				// KeyNotFoundException.
				_allianceGiftVO.totalLevelTotalGiftPoint = ((giftLevel > 0) ? giftManifest.gift_level[giftLevel] : giftManifest.gift_level[1]);
			}
			else
			{
				// Until InitGift has built the manifest, the target stays 1.
				_allianceGiftVO.totalLevelTotalGiftPoint = 1;
			}
			return _allianceGiftVO;
		}
	}

	public void LoadAllianceGiftInfo(int allianceId, int page)
	{
		// Page 1 empties the list so that a reload replaces it. Later pages are appended in the
		// callback.
		if (page == 1)
		{
			allianceGiftVO.gifts.Clear();
		}
		IDictionary<string, string> parameters = new Dictionary<string, string>
		{
			{
				"page",
				page.ToString()
			}
		};
		DServerConnection.instance.Get<AllianceGiftResponse>("alliance_gifts.json", parameters, delegate(AllianceGiftResponse response)
		{
			// Runs first so that level and points match this response before the list notification
			// goes out.
			SeedAllianceGift(response.alliance);
			allianceGiftVO.currentPage = response.page;
			// Stores the count on the view object and the proxy. The TotalGift setter then sends
			// its notifications.
			TotalGift = (allianceGiftVO.totalGift = response.gift_num);
			foreach (AllianceGiftResponse.Gift alliance_gift in response.alliance_gifts)
			{
				AllianceGiftVO.GiftVO giftVO = new AllianceGiftVO.GiftVO();
				giftVO.id = alliance_gift.id;
				giftVO.gift_id = alliance_gift.gift_id;
				giftVO.title = PrivetorUtilities.DI18n.T(alliance_gift.desc);
				giftVO.endTime = alliance_gift.expired_at;
				allianceGiftVO.gifts.Add(giftVO);
			}
			// Sent once, after every gift on this page has been appended.
			SendNotification("update_alliacne_gift_list");
		}, null, true, true, false);
	}

	public void RequestAllianceGiftConfiguration(Action callback)
	{
		DServerConnection.instance.Get<Dictionary<string, object>>("alliance_gifts/configuration", delegate(Dictionary<string, object> response)
		{
			// A null response skips both InitGift and the callback.
			if (response != null)
			{
				// The response must contain "alliance_gifts", or the indexer throws.
				InitGift(response["alliance_gifts"] as Dictionary<string, object>);
				if (callback != null)
				{
					callback();
				}
			}
		}, null, false, true, false);
	}

	public void InitGift(Dictionary<string, object> alliance_gifts)
	{
		if (alliance_gifts != null)
		{
			int expireDuration = Convert.ToInt32(alliance_gifts["gift_expire_duration"]);
			Dictionary<string, object> gifts = alliance_gifts["gifts"] as Dictionary<string, object>;
			Dictionary<string, object> giftLevels = alliance_gifts["gift_level"] as Dictionary<string, object>;
			// Each call replaces the whole manifest rather than merging into it.
			giftManifest = new AllianceGiftManifestVO();
			giftManifest.gift_expire_duration = expireDuration;
			giftManifest.gifts = new Dictionary<int, AllianceGiftManifestVO.GiftVO>();
			giftManifest.gift_level = new Dictionary<int, int>();
			foreach (KeyValuePair<string, object> item in gifts)
			{
				// Keys arrive as strings, so "3" becomes 3. Two keys that convert to the same
				// number make Add throw.
				int key = Convert.ToInt32(item.Key);
				Dictionary<string, object> giftData = item.Value as Dictionary<string, object>;
				AllianceGiftManifestVO.GiftVO giftVO = new AllianceGiftManifestVO.GiftVO();
				giftVO.points = Convert.ToInt32(giftData["points"]);
				giftVO.rubies = Convert.ToInt32(giftData["rubies"]);
				giftVO.desc = (giftData["desc"] as string);
				giftManifest.gifts.Add(key, giftVO);
			}
			foreach (KeyValuePair<string, object> levelEntry in giftLevels)
			{
				int level = Convert.ToInt32(levelEntry.Key);
				// Maps a level to the points it needs. This is the value read as
				// totalLevelTotalGiftPoint.
				int levelPoints = Convert.ToInt32(levelEntry.Value);
				giftManifest.gift_level.Add(level, levelPoints);
			}
		}
	}

	private void ShowToaster(string toaster_message)
	{
		ToasterProxy toasterProxy = Facade.RetrieveProxy("toaster") as ToasterProxy;
		toasterProxy.ShowMessage(toaster_message, "toaster_i", false);
	}

	public void Open(AllianceGiftVO.GiftVO giftVO)
	{
		Dictionary<string, string> payload = new Dictionary<string, string>();
		DServerConnection.instance.Post<OpenGiftResponse>("alliance_gifts/" + giftVO.id + "/open", payload, delegate(OpenGiftResponse response)
		{
			if (response != null)
			{
				// A missing result counts as success. Only a result whose success is false skips
				// the reward.
				if (response.result == null || (response.result != null && response.result.success))
				{
					SeedAllianceGift(response.alliance);
					string item = response.item;
					int point = response.point;
					PlayerProxy.Instance.PlayerVO.UpdateItems(response.items);
					ShowGift(giftVO, item, point);
				}
			}
			// Page one is reloaded whatever the outcome, so the list reflects the server
			// afterwards.
			LoadAllianceGiftInfo(PlayerProxy.Instance.PlayerVO.alliance.id, 1);
		}, null, true, true, false, true);
	}

	private void SeedAllianceGift(AllianceVO allianceVO)
	{
		// The response's alliance replaces the player's. It must not be null, because its fields
		// are read next.
		PlayerProxy.Instance.PlayerVO.alliance = allianceVO;
		AllianceVO alliance = PlayerProxy.Instance.PlayerVO.alliance;
		// Clamps the level to 1..20, so 0 becomes 1 and 25 becomes 20. The clamped value is
		// written back into the player's alliance, and the level-1 fallback below is never
		// reached.
		alliance.gift_level = ((alliance.gift_level < 1) ? 1 : alliance.gift_level);
		alliance.gift_level = ((alliance.gift_level > 20) ? 20 : alliance.gift_level);
		allianceGiftVO.level = new StringBuilder().Append(PrivetorUtilities.DI18n.T("common.level-abbreviation")).Append(alliance.gift_level).ToString();
		allianceGiftVO.currentLevel = alliance.gift_level;
		allianceGiftVO.currentLevelGiftPoint = alliance.gift_points;
		if (giftManifest != null && giftManifest.gift_level != null)
		{
			allianceGiftVO.totalLevelTotalGiftPoint = ((alliance.gift_level > 0) ? giftManifest.gift_level[alliance.gift_level] : giftManifest.gift_level[1]);
		}
		else
		{
			allianceGiftVO.totalLevelTotalGiftPoint = 1;
		}
	}

	/// <summary>
	/// Shows the opened item in a reward dialog with a chest animation, then a toaster with the
	/// points gained.
	/// </summary>
	private void ShowGift(AllianceGiftVO.GiftVO giftVO, string item, int point)
	{
		DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		SingleItemRewardArgs singleItemRewardArgs = new SingleItemRewardArgs();
		singleItemRewardArgs.title = giftVO.title;
		// The item's manifest entry is looked up by the name the server returned.
		singleItemRewardArgs.item = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(item);
		singleItemRewardArgs.num = 1;
		dialogsProxy.OpenDialog("single_item_reward_dialog_with_chest_anim", singleItemRewardArgs, false);
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary["points"] = point.ToString();
		ShowToaster(PrivetorUtilities.DI18n.T("toaster.openalliancegift", dictionary));
	}

	public void Clear(AllianceGiftVO.GiftVO giftVO)
	{
		DServerConnection.instance.Delete<BaseVO>("alliance_gifts/" + giftVO.id, delegate(BaseVO response)
		{
			// After the delete, page one is reloaded whatever the response.
			LoadAllianceGiftInfo(PlayerProxy.Instance.PlayerVO.alliance.id, 1);
		}, null, true, true, false);
	}

	/// <summary>
	/// Parsed configuration. gifts is keyed by the numeric keys of the "gifts" object, and
	/// gift_level maps each level to its point total.
	/// </summary>
	public class AllianceGiftManifestVO
	{
		public int gift_expire_duration;

		public Dictionary<int, GiftVO> gifts;

		public Dictionary<int, int> gift_level;

		public class GiftVO
		{
			public int points;

			public int rubies;

			public string desc;
		}
	}

	/// <summary>
	/// Result of opening a gift. The gift's reward fields apply only when result is absent or
	/// succeeded.
	/// </summary>
	public class OpenGiftResponse : BaseVO
	{
		public Result result;

		public string item;

		public int point;

		public AllianceVO alliance;

		public Dictionary<string, int> items;

		public class Result
		{
			public bool success;
		}
	}

	public class AllianceGiftResponse
	{
		public List<Gift> alliance_gifts;

		public int page;

		public int gift_num;

		public AllianceVO alliance;

		public class Gift
		{
			public int id;

			public int gift_id;

			/// <summary>
			/// Copied unchanged into GiftVO.endTime.
			/// </summary>
			public int expired_at;

			public string desc;
		}
	}
}
