/*
 * Keeps the client-side state for two capital troop progressions: level upgrades and advancement
 * attributes. Upgrade data comes over HTTP: GetUpgradeTroopInfo rebuilds the troop list from the
 * manifest, applies the server's free and luck state, and sorts it, while FreeUpgrade and Upgrade
 * send requests and reseed that state from their replies. A sale event is set either by
 * HandleSocketMessage or by GetTroopUpgradeSaleEvent, and its id is attached to Upgrade requests
 * while IsHalfOfferOn holds. Advancement data uses protobuf socket requests.
 * HandleAdvSocketMessage routes each reply by its function code and updates the cached
 * dictionaries; the refresh and save replies update detail cached by an earlier get reply.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;
using Newtonsoft.Json;
using PureMVC.Patterns;
using System.Linq;
using PrivetorUtilities;

public class TroopUpgradeProxy : Proxy
{
	public const string NAME = "TroopUpgradeProxy";
	/// <summary>
	/// Socket message types matched in HandleSocketMessage to set or clear the sale event.
	/// </summary>
	public const string TroopUpgradeEventBegin = "troop_upgrade_sale_event_appear";
	public const string TroopUpgradeEventEnd = "troop_upgrade_sale_event_disappear";

	/// <summary>
	/// Upgradeable capital troops; null until SeedUpgradeTroopList runs, rebuilt on each
	/// GetUpgradeTroopInfo reply.
	/// </summary>
	List<TroopUpgradeVO> troops;
	/// <summary>
	/// Current sale event, or null when none; set by socket or HTTP, cleared only by the end socket
	/// message.
	/// </summary>
	TroopUpgradeEvent troopUpgradeEvent;
	/// <summary>
	/// Capital troops whose advancement switch is on, ordered by tier then manifest index once
	/// SetAdvTroopListTier runs; built lazily.
	/// </summary>
	List<TroopAdvVO> conditionalAdvTroops;
	/// <summary>
	/// Advancement attributes per troop type, filled by the list reply; null until that reply
	/// arrives.
	/// </summary>
	Dictionary<string, adv.TroopAdv> troopAdvList;
	/// <summary>
	/// Per-troop detail replies cached by troop type from get requests, later changed in place by
	/// refresh, save and upgrade replies.
	/// </summary>
	Dictionary<string, adv.GetTroopAdvRes> troopAdvInfoList;

	/// <summary>
	/// Troop type whose manifest switch and requirements gate the whole upgrade feature.
	/// </summary>
	public string UnLockBuildingTroopType
	{
		get { return TroopConstants.MINOTAUR; }
	}
	
	public bool IsTroopUpgradeFeaturedOn
	{
		get { return CheckSwitch (); }
	}

	public bool IsHalfOfferOn
	{
		// True only while an event is held and its end_at is later than the current server time;
		// an expired event stays stored but no longer counts.
		get { return troopUpgradeEvent != null && troopUpgradeEvent.end_at > ApplicationVO.CurrentServerTime; }
	}

	/// <summary>
	/// Reads the upgrade switch of the gating troop from the manifest; false when the manifest has
	/// no upgrade entry for it.
	/// </summary>
	bool CheckSwitch ()
	{
		if(ManifestProxy.manifestVO.city_troopupgrades.ContainsKey(UnLockBuildingTroopType))
		{
			return ManifestProxy.manifestVO.city_troopupgrades[UnLockBuildingTroopType].troopSwitchStat.status;
		}

		return false;
	}
	
	//is troop level up lock
	public bool IsTroopBuildingUnLock
	{
		get { return CheckUnlockTroop(); }
	}
	
	/// <summary>
	/// True when the gating troop has a manifest entry and the player meets its requirement,
	/// checked with the instant-train requirement test.
	/// </summary>
	bool CheckUnlockTroop()
	{
		var troopUpgradeVO = ManifestProxy.manifestVO.GetTroopManifestVO(UnLockBuildingTroopType);
		if (troopUpgradeVO != null) {
			return PlayerProxy.Instance.CheckInstantTrainRequirement (troopUpgradeVO.requirementVO);
		}
		return false;
	}
	
	public int CurrentHalfOfferEndTime
	{
		// Returns 0 only when no event is held; the end_at of an expired event that is still
		// stored is returned as is.
		get { return troopUpgradeEvent != null ? troopUpgradeEvent.end_at : 0; }
	}

	public TroopUpgradeProxy () : base (NAME) { }

	public void StartFTE ()
	{
		SendNotification("startTroopUpgradeGuidance");
	}
	
	public bool CanFTE
	{
		get 
		{
			// True only when the list is loaded and the gating troop is at level 0, has an unlock
			// item owned at least once and meets its requirement; the ES server check then forces
			// false.
			if(troops != null)
			{
				var unlockTroopUpgradeVO = troops.Find(vo => vo.troopType == UnLockBuildingTroopType);
				if(unlockTroopUpgradeVO != null && unlockTroopUpgradeVO.UnLockItem.item != null
					&& unlockTroopUpgradeVO.UnLockItem.Owned > 0 
					&& unlockTroopUpgradeVO.CheckTroopRequirement
					&& unlockTroopUpgradeVO.level == 0)
				{
					if (ApplicationVO.IsEsServer ())
					{
						return false;
					}

					return true;
				}
			}
			return false;
		}
	}
	
	//update troop information
	public void GetUpgradeTroopInfo (Action callback = null, bool showLoading = false)
	{
		// Reply steps run in order: drop counts go to a static shared by every TroopUpgradeVO, the
		// list is rebuilt from the manifest so status has items to update, then status is applied
		// and the list sorted before the callback.
		int cityId = CityProxy.instance.City.id;  
		DServerConnection.instance.Get<TroopUpgradeInfoResponse> ("cities/" + cityId + "/units/upgrade_info", (TroopUpgradeInfoResponse vo) => {
			TroopUpgradeVO.item_drop_counts = vo.item_drop_counts;
			SeedUpgradeTroopList();
			SeedUpgradeTroopStatus(vo);
			SortTroopUpgradeList();
			if (callback != null) 
			{
				callback ();
			}
		}, null, showLoading, true);
	}

	public void SeedUpgradeTroopList()
	{
		// Replaces the list, discarding status from earlier replies; only troops with an upgrade
		// manifest entry whose switch is on are kept.
		troops = new List<TroopUpgradeVO>();
		var manifestTroops = ManifestProxy.manifestVO.city_troops_list[CityTypeConstants.CAPITAL.ToLower()];
		for (var i = 0; i < manifestTroops.Count; i++)
		{
			var troop = manifestTroops[i];
			var isHave = ManifestProxy.manifestVO.city_troopupgrades.ContainsKey(troop.type);
			if(isHave && ManifestProxy.manifestVO.city_troopupgrades[troop.type].troopSwitchStat.status)
			{
				var upgradeVo = new TroopUpgradeVO();
				upgradeVo.troopManifest = troop;
				upgradeVo.upgradeManifest = ManifestProxy.manifestVO.city_troopupgrades[troop.type];
				upgradeVo.troopName = DI18n.T("troops."+troop.type.ToLower()+".name");
				upgradeVo.troopType = troop.type;
				// index is the position in the manifest's capital list, not in troops, so skipped
				// troops leave gaps; the comparers use it as the base order.
				upgradeVo.index = i;
				upgradeVo.ico = troop.type.ToLower();
				troops.Add(upgradeVo);
			}
		}
	}

	public void SeedUpgradeTroopStatus(TroopUpgradeInfoResponse response)
	{
		// Expects both free_unit_upgrade and unit_upgrade to be non-null; for each troop, later
		// checks override earlier ones.
		foreach (var upgradeTroopItem in troops)
		{
			upgradeTroopItem.haveFreeTimes = false;

			// A free troop starts with luck cleared; if it also appears in unit_upgrade, the next
			// step restores its luck values while haveFreeTimes stays true.
			if (response.free_unit_upgrade.IndexOf(upgradeTroopItem.troopType) >= 0)
			{
				upgradeTroopItem.luckyEndTime = 0;
				upgradeTroopItem.luckValue = 0;
				upgradeTroopItem.haveFreeTimes = true;
			}

			if (response.unit_upgrade.ContainsKey(upgradeTroopItem.troopType))
			{
				// Each array is read as luck end time then luck value; for example [900, 35] sets
				// luckyEndTime to 900 and luckValue to 35.
				upgradeTroopItem.luckyEndTime = response.unit_upgrade[upgradeTroopItem.troopType][0];
				upgradeTroopItem.luckValue = response.unit_upgrade[upgradeTroopItem.troopType][1];
			}

			// A troop at max level ends with no luck and no free times, whatever the reply said.
			if (upgradeTroopItem.HasRearchMaxLevel)
			{
				upgradeTroopItem.luckyEndTime = 0;
				upgradeTroopItem.luckValue = 0;
				upgradeTroopItem.haveFreeTimes = false;
			}

		}
		
		SendNotification ("updateTroopUpgradeList");
	}

	public void SortTroopUpgradeList()
	{
		// This pass only groups unlocked troops ahead of locked ones; List.Sort is not stable, so
		// order inside each group is set by the range sorts below.
		troops.Sort((x, y) =>
		{
			if (!x.IsLock && y.IsLock)
			{
				return -1;
			}
			else if (x.IsLock && !y.IsLock)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		});
		// After the grouping sort this count is also the index where locked troops start; for 7
		// troops with 4 unlocked, ranges 0..3 and 4..6 are sorted separately.
		var unlockTroopCount = troops.FindAll(vo => !vo.IsLock).Count;
		// With the tier flag, order is tier then manifest index; without it, manifest index alone.
		// If the gating troop is locked, the whole list is sorted as one range, dropping the
		// unlocked-first grouping.
		if(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER))
		{
			var minotaurTroopUpgradeVO = troops.Find(troop=>troop.troopType == TroopConstants.MINOTAUR);
			if(minotaurTroopUpgradeVO.IsLock)
			{
				//全部排序
				troops.Sort (0, troops.Count, new TroopsCompareByTier ());
			}
			else
			{
				//分两部分来排序
				troops.Sort (0, unlockTroopCount, new TroopsCompareByTier ());
				troops.Sort (unlockTroopCount, troops.Count - unlockTroopCount, new TroopsCompareByTier ());	
			}
		}
		else
		{
			var minotaurTroopUpgradeVO = troops.Find(troop=>troop.troopType == TroopConstants.MINOTAUR);
			if(minotaurTroopUpgradeVO.IsLock)
			{
				//全部排序
				troops.Sort (0, troops.Count, new TroopsCompareByIndex ());
			}
			else
			{
				//分两部分来排序
				troops.Sort (0, unlockTroopCount, new TroopsCompareByIndex ());
				troops.Sort (unlockTroopCount, troops.Count - unlockTroopCount, new TroopsCompareByIndex ());	
			}
		}
	}
	
	public List<TroopUpgradeVO> GetTroopUpgradeList()
	{
		// When nothing is loaded, starts a fetch with the loading indicator and returns the field
		// as it stands, which may still be null until the fetch's callback fills it; otherwise
		// re-sorts so order follows current lock state.
		if(troops == null)
		{
			GetUpgradeTroopInfo(null,true);
		}
		else
		{
			SortTroopUpgradeList();
		}
		return troops;
	}

	public void ShowToaster (string toaster_message)
	{
		ToasterProxy toaster = Facade.RetrieveProxy("toaster") as ToasterProxy;
		toaster.ShowMessage (toaster_message, "toaster_i", false);
	}
	
	public void FreeUpgrade(string unit_type, string upgradeLuckItem, int upgradeTimes,
		Action<TroopUpgradeResult> callBack, Action errorCallback)
	{
		// Sends upgrade_times and, only when a luck item name is given, bonus_item_name; no
		// quantity or sale event id is sent on this path.
		int cityId = CityProxy.instance.City.id;   
		Dictionary<string, string> parameters = new Dictionary<string, string>(); 
		parameters["unit_type"] = unit_type;
		parameters["upgrade_times"] = upgradeTimes.ToString();
		
		if (!string.IsNullOrEmpty(upgradeLuckItem))
		{
			parameters["bonus_item_name"] = upgradeLuckItem;
		}
		
		DServerConnection.instance.Put<TroopUpgradeResult>("cities/" + cityId + "/units/upgrade", parameters, (TroopUpgradeResult vo) => {
			// A null reply is passed straight to the callback without reseeding anything.
			if(vo == null)
			{
				callBack(vo);
				return;
			}
			
			// City, player and upgrade status are each reseeded only when present, and all before
			// the callback sees the reply.
			if (vo.city != null) 
			{
				CityProxy.instance.Seed (vo.city);
			}
			if (vo.player != null) 
			{
				PlayerProxy.Instance.Seed (vo.player);
			}
			if (vo.upgrade_info != null)
			{				
				SeedUpgradeTroopStatus(vo.upgrade_info);
			}
			callBack(vo);
		}, (ErrorVO error) => {
			// The error details are dropped; the error callback takes no arguments.
			errorCallback();
		});
	}
	
	public void Upgrade(string unit_type, string upgradeItem, string upgradeLuckItem, int quantity, int upgradeTimes, 
		Action<TroopUpgradeResult> callBack, Action errorCallBack) 
	{
		// Goes through the item use path with quantity, and adds the sale event id only while
		// IsHalfOfferOn holds, so an expired event id is not sent.
		Dictionary<string,string> parameters = new Dictionary<string,string>();
		parameters["quantity"] = quantity.ToString();
		parameters["unit_type"] = unit_type;
		parameters["upgrade_times"] = upgradeTimes.ToString();
        if (!string.IsNullOrEmpty(upgradeLuckItem))
        {
            parameters["bonus_item_name"] = upgradeLuckItem;
        }
        if (IsHalfOfferOn)
        {
            parameters["troop_upgrade_sale_event_id"] = troopUpgradeEvent.id.ToString();
        }
		PlayerProxy.Instance.UseItemForTroopUpgrade(upgradeItem, parameters, (ItemResponse vo) => 
		{	
			// Builds a TroopUpgradeResult from the item reply so callers get the same shape as
			// FreeUpgrade; only response is filled, and city and player stay null.
			var result = new TroopUpgradeResult();
			result.response = new TroopUpgradeResult.Result();
			result.response.batch_upgrade_infos = vo.result.item_response.batch_upgrade_infos;
			result.response.might = vo.result.item_response.might;            		
			result.response.success = vo.result.item_response.success;
			if(vo.result.item_response.upgrade_info != null)
			{
				SeedUpgradeTroopStatus(vo.result.item_response.upgrade_info);
			}
			callBack(result);
		}, () => {
			errorCallBack();
		});
	}
	
	public int GetTroopLevelInfoByTroopType(string type)
	{
		// Level comes from the current city's unit_levels; 0 for a type with no entry.
		if(CityProxy.instance.City.unit_levels.ContainsKey (type))
		{
			return CityProxy.instance.City.unit_levels [type];
		}
		return 0;
	}

    public bool IsTroopInUpgradeSale(string troop)
    {
        if (troopUpgradeEvent == null || troopUpgradeEvent.troops_config == null)
        {
            return false;
        }
        return troopUpgradeEvent.troops_config.ContainsKey(troop);
    }

    public double GetTroopUpgradeEventDisCount(string troop)
    {
        // Returns 1 when there is no event, no config or no entry for the troop; otherwise the
        // configured value for that troop type.
        if (troopUpgradeEvent == null || troopUpgradeEvent.troops_config == null)
        {
            return 1f;
        }
        if (troopUpgradeEvent.troops_config.ContainsKey(troop))
        {
            return troopUpgradeEvent.troops_config[troop];
        }
        return 1f;
    }

    #region Socket
    public void HandleSocketMessage(SocketData data)
    {
        // Socket types other than the two sale event types fall through the switch and are
        // ignored.
        if (data == null)
        {
            return;
        }

        var type = data.type;
        switch (type)
        {
            case TroopUpgradeEventBegin:
                // Replaces any held event with the one in the message payload.
                troopUpgradeEvent = JsonFx.Json.JsonReader.CoerceType<TroopUpgradeEvent>(data.data);
                SendNotification("updateTroopSaleEventBegin");
                break;
            case TroopUpgradeEventEnd:
                troopUpgradeEvent = null;
                SendNotification("updateTroopSaleEventEnd");
                break;
        }
    }

    public void GetTroopUpgradeSaleEvent()
    {
        DServerConnection.instance.Get<HttpUpgradeSaleEventResponse>("troop_upgrade_sale_events",
            (vo) => {
                // Only a reply with status true sets the event; a failed or null reply leaves the
                // current event as it was, including null.
                if (vo != null && vo.status)
                {
                    troopUpgradeEvent = vo.result;
                    SendNotification("updateTroopSaleEventBegin");
                }
            },
            null,
            false,
            false);
    }
    #endregion

    #region Troop中级晋升
    public List<TroopAdvVO> GetTroopAdvList()
    {
        // Null until SeedAdvTroopList runs through RequestTroopAdvList or IsEvolution.
        return conditionalAdvTroops;
    }

    public TroopAdvVO GetTroopAdvVoByTroopName(string troop)
    {
        // Null when no listed troop has that type.
        return conditionalAdvTroops.Find(vo => troop == vo.troopType);
    }

    public void RequestTroopAdvList(SocketRequestVO.OnSucCallBack onSucCallBack, SocketRequestVO.OnFailCallBack onFailCallBack = null, bool screenLoading = true)
    {
        // The troop list is seeded first because the list reply handler adds placeholders for each
        // of its troops.
        if (conditionalAdvTroops == null)
        {
            SeedAdvTroopList();
        }

        // The full load runs only while no attribute list is held: data tables load first because
        // tiers are read from them, then the attribute list is requested; the loading screen is
        // hidden on every success and failure path.
        if (troopAdvList == null)
        {
            MainContainer.Instance.screenLoading.Visible = screenLoading;
            TroopAdvDataTables.ReadDataTables(ApplicationVO.gds_group
                , () => {
                SetAdvTroopListTier();
                RequestListTroopAttrAdv(obj =>
                    {
                        MainContainer.Instance.screenLoading.Visible = false;
                        if (onSucCallBack != null)
                        {
                            onSucCallBack(obj);
                        }
                    },
                    () =>
                    {
                        MainContainer.Instance.screenLoading.Visible = false;
                        if (onFailCallBack != null)
                        {
                            onFailCallBack();
                        }
                    });
            }
                , () => {
                MainContainer.Instance.screenLoading.Visible = false;
                if (onFailCallBack != null)
                {
                    onFailCallBack();
                }
            });
        }
        else
        {
            // Already loaded: succeeds at once with a null payload and nothing is refreshed.
            if (onSucCallBack != null)
            {
                onSucCallBack(null);
            }
        }
    }

    void SeedAdvTroopList()
    {
        // Mirrors SeedUpgradeTroopList but keeps troops whose advancement switch is on, with index
        // again the manifest position.
        conditionalAdvTroops = new List<TroopAdvVO>();
        var manifestTroops = ManifestProxy.manifestVO.city_troops_list[CityTypeConstants.CAPITAL.ToLower()];
        for (var i = 0; i < manifestTroops.Count; i++)
        {
            var troop = manifestTroops[i];
            var isHave = ManifestProxy.manifestVO.city_troopadvs.ContainsKey(troop.type);
            if (isHave && ManifestProxy.manifestVO.city_troopadvs[troop.type].advSwitch.status)
            {
                //开关功能启动
                var advVo = new TroopAdvVO();
                advVo.troopType = troop.type;
                advVo.troopManifestVO = troop;
                advVo.troopAdvManifestVO = ManifestProxy.manifestVO.city_troopadvs[troop.type];
                advVo.troopName = DI18n.T("troops." + troop.type.ToLower() + ".name");
                advVo.index = i;
                advVo.ico = troop.type.ToLower();
                conditionalAdvTroops.Add(advVo);
            }            
        }
    }

    void SetAdvTroopListTier()
    {
        for (int i = 0, totalCount = conditionalAdvTroops.Count; i < totalCount; i++)
        {
            var troopAdvVO = conditionalAdvTroops[i];
            // Tier comes from the advancement data table keyed by troop type, so the tables must
            // be loaded before this runs.
            troopAdvVO.tier = TroopAdvDataTables.AdvTroopTables.GetItem<Adv_Troop>(new string[] { troopAdvVO.troopType }).tier;
        }
        // Sorted by tier, then by manifest index within a tier.
        conditionalAdvTroops.Sort(0, conditionalAdvTroops.Count, new AdvTroopsCompareByTier());
    }
    #endregion

    #region Advanced troop socket message
    public Dictionary<string, adv.TroopAdv> GetTroopAdvAttrList()
    {
        return troopAdvList;
    }

    public adv.TroopAdv GetTroopAdvAttr(string troop)
    {
        if (troopAdvList == null)
        {
            // Null both when the list is not loaded and when the type is absent, since TryGetValue
            // leaves the default.
            return null;
        }
        adv.TroopAdv retVal;
        troopAdvList.TryGetValue(troop, out retVal);
        return retVal;
    }

    public adv.GetTroopAdvRes GetTroopAdvInfo(string troop)
    {
        if (troopAdvInfoList != null)
        {
            if (troopAdvInfoList.ContainsKey(troop))
            {
                return troopAdvInfoList[troop];
            }
        }
        return null;
    }
    
    /// <summary>
    /// 返回带有属性的TroopAdv列表
    /// 刚开始调用此方法的时候TroopAdv列表会初始化
    /// </summary>
    public void RequestListTroopAttrAdv(SocketRequestVO.OnSucCallBack onSucCall, SocketRequestVO.OnFailCallBack onFailCall, bool bShowLoading = false)
    {
        MainContainer.Instance.socket.SendProtobufNotCommonRequest(16, 0, onSucCall, onFailCall, true, bShowLoading);
    }

    public void RequestTroopAdv(string troopType, SocketRequestVO.OnSucCallBack onSucCall)
    {
        var request = new adv.GetTroopAdvReq();
        request.troop_type = troopType;
        // Subcode 2 matches the handler branch that casts requestVO.param back to this request to
        // key the cached reply by troop_type.
        MainContainer.Instance.socket.SendProtobufRequest((int)fc.TROOP_ADV, 
            2,
            request,
            onSucCall);
    }
    
    public void RefreshTroopAdv(string troopType, bool bUseItem, SocketRequestVO.OnSucCallBack onSucCall)
    {
        var request = new adv.RefreshTroopAdvReq();
        request.troop_type = troopType;
        request.use_guarantee_item = bUseItem;
        // Subcode 4 matches the handler branch that updates this troop's cached detail and item
        // counts.
        MainContainer.Instance.socket.SendProtobufRequest((int)fc.TROOP_ADV,
            4,
            request,
            onSucCall);
    }
    
    public void SaveTroopAdv(string troopType, SocketRequestVO.OnSucCallBack onSucCall)
    {
        var request = new adv.SaveTroopAdvReq();
        request.troop_type = troopType;
        // Subcode 6 matches the handler branch that commits the draft attributes and adjusts
        // might.
        MainContainer.Instance.socket.SendProtobufRequest((int)fc.TROOP_ADV,
            6,
            request,
            onSucCall);
    }
    
    public void UpgradeTroopAdv(string troopType, SocketRequestVO.OnSucCallBack onSucCall)
    {
        var request = new adv.UpgradeTroopAdvReq();
        request.troop_type = troopType;
        // Subcode 8 matches the handler branch that stores the new level and resets cached
        // attributes.
        MainContainer.Instance.socket.SendProtobufRequest((int)fc.TROOP_ADV,
            8,
            request,
            onSucCall);
    }

    public void HandleAdvSocketMessage(NetMessage message, SocketRequestVO requestVO, MemoryStream stream)
    {
        // Dispatches on the reply's function code; requestVO.param holds the request object sent
        // and is cast back to find the troop type.
        switch (message.featureFunCode)
        {
            case 0:
                var resListTroopAdv = ProtoBuf.Serializer.Deserialize<adv.ListTroopAdvRes>(stream);
                if (troopAdvList == null)
                {
                    troopAdvList = new Dictionary<string, adv.TroopAdv>();
                }

                // The dictionary is cleared and refilled, so troops missing from this reply lose
                // any earlier data.
                troopAdvList.Clear();
                for (int i = 0, listSize = resListTroopAdv.troop_advs.Count; i < listSize; i++)
                {
                    var troopAdvItem = resListTroopAdv.troop_advs[i];
                    this.troopAdvList[troopAdvItem.troop_type] = troopAdvItem;
                }

                for (int i = 0, typeCount = conditionalAdvTroops.Count; i < typeCount; i++)
                {
                    var troopType = conditionalAdvTroops[i].troopType;
                    // Each switched-on troop absent from the reply gets a level 0 entry with empty
                    // attributes, so GetTroopAdvAttr finds every listed troop.
                    if (!this.troopAdvList.ContainsKey(troopType))
                    {
                        var troopAdv = new adv.TroopAdv();
                        troopAdv.adv_lv = 0;
                        troopAdv.troop_type = troopType;
                        troopAdv.adv_attrs = new adv.AdvAttrs();
                        this.troopAdvList.Add(troopType, troopAdv);
                    }
                }

                // This is the only branch that checks requestVO for null.
                if (requestVO != null && requestVO.onSucCallBack != null)
                {
                    requestVO.onSucCallBack(null);
                }
                break;
            case 2:
                var resTroopAdv = ProtoBuf.Serializer.Deserialize<adv.GetTroopAdvRes>(stream);
                var reqTroopAdv = requestVO.param as adv.GetTroopAdvReq;
                var troop = reqTroopAdv.troop_type;
                if (troopAdvInfoList == null)
                {
                    troopAdvInfoList = new Dictionary<string, adv.GetTroopAdvRes>();
                }
                // Keyed by the troop in the request, replacing any earlier reply for that troop.
                troopAdvInfoList[troop] = resTroopAdv;
                if (requestVO.onSucCallBack != null)
                {
                    requestVO.onSucCallBack(resTroopAdv);
                }
                break;
            case 4:
                var resRefreshTroopAdv = ProtoBuf.Serializer.Deserialize<adv.RefreshTroopAdvRes>(stream);
                var reqRefreshTroopAdv = requestVO.param as adv.RefreshTroopAdvReq;
                // Updates the cached get reply in place, so a get for this troop must have been
                // cached first.
                var advInfo = GetTroopAdvInfo(reqRefreshTroopAdv.troop_type);
                advInfo.curr_adv_attrs = resRefreshTroopAdv.curr_adv_attrs;
                advInfo.draft_adv_attrs = resRefreshTroopAdv.draft_adv_attrs;
                advInfo.draft_adv_attr_power = resRefreshTroopAdv.draft_adv_attr_power;
                var guaranteeItem = resRefreshTroopAdv.guarantee_item;
                if (guaranteeItem != null)
                {
                    // Item counts from the reply are written as given, for guarantee and refresh
                    // items alike.
                    PlayerProxy.Instance.PlayerVO.UpdateItem(guaranteeItem.item, (int)guaranteeItem.qty);
                }
                var refreshItem = resRefreshTroopAdv.refresh_item;
                if (refreshItem != null)
                {
                    PlayerProxy.Instance.PlayerVO.UpdateItem(refreshItem.item, (int)refreshItem.qty);
                }
                if (requestVO.onSucCallBack != null)
                {
                    requestVO.onSucCallBack(null);
                }
                break;
            case 6:
                var resSaveTroopAdv = ProtoBuf.Serializer.Deserialize<adv.SaveTroopAdvRes>(stream);
                var reqSaveTroopAdv = requestVO.param as adv.SaveTroopAdvReq;
                var troopAdvInfo = GetTroopAdvInfo(reqSaveTroopAdv.troop_type);

                // Might changes by draft power minus current power before current is overwritten;
                // for example current 1200 and draft 1500 add 300.
                UpdateTotalPower(reqSaveTroopAdv.troop_type, troopAdvInfo.curr_adv_attr_power, troopAdvInfo.draft_adv_attr_power);

                troopAdvInfo.curr_adv_attr_power = troopAdvInfo.draft_adv_attr_power;
                // The troop's total attributes drop the old current attributes and gain the saved
                // ones; Del must run before curr_adv_attrs is replaced below, or the new values
                // would be subtracted.
                ProtobufExtend.Del(troopAdvList[reqSaveTroopAdv.troop_type].adv_attrs, troopAdvInfo.curr_adv_attrs);
                ProtobufExtend.Add(troopAdvList[reqSaveTroopAdv.troop_type].adv_attrs, resSaveTroopAdv.curr_adv_attrs);
                troopAdvInfo.curr_adv_attrs = resSaveTroopAdv.curr_adv_attrs;
                if (requestVO.onSucCallBack != null)
                {
                    requestVO.onSucCallBack(null);
                }
                break;
            case 8:
                var resUpgradeTroopAdv = ProtoBuf.Serializer.Deserialize<adv.UpgradeTroopAdvRes>(stream);
                var reqUpgradeTroopAdv = requestVO.param as adv.UpgradeTroopAdvReq;
                // The upgrade reply's attributes and level replace those in the list entry when
                // one exists.
                var upgradedTroopAdv = GetTroopAdvAttr(reqUpgradeTroopAdv.troop_type);
                if (upgradedTroopAdv != null)
                {
                    upgradedTroopAdv.adv_attrs = resUpgradeTroopAdv.troop_adv.adv_attrs;
                    upgradedTroopAdv.adv_lv = resUpgradeTroopAdv.troop_adv.adv_lv;
                }
                var troopAdvInfo2 = GetTroopAdvInfo(reqUpgradeTroopAdv.troop_type);
                if (troopAdvInfo2 != null)
                {
                    // After an upgrade the cached current and draft attributes are zeroed and the
                    // new max attributes stored.
                    ProtobufExtend.SetZero(troopAdvInfo2.curr_adv_attrs);
                    ProtobufExtend.SetZero(troopAdvInfo2.draft_adv_attrs);
                    troopAdvInfo2.max_adv_attrs = resUpgradeTroopAdv.max_adv_attrs;
                }
                var upgradeItem = resUpgradeTroopAdv.item;
                if (upgradeItem != null)
                {
                    PlayerProxy.Instance.PlayerVO.UpdateItem(upgradeItem.item, (int)upgradeItem.qty);
                }
                if (requestVO.onSucCallBack != null)
                {
                    requestVO.onSucCallBack(null);
                }
                break;
        }
    }

    void UpdateTotalPower(string troop, long originPower, long currPower)
    {
        // Adds the power difference to the player's might; a negative difference lowers it.
        PlayerProxy.Instance.PlayerVO.might += (currPower - originPower) * 1;
    }

    public bool IsEvolution
    {
        get
        {
            // Seeds the advancement list when needed; true when at least one capital troop has the
            // advancement switch on.
            if (conditionalAdvTroops == null)
            {
                SeedAdvTroopList();
            }
            return conditionalAdvTroops.Count > 0;
        }
    }

    public static long CalculateAttrPower(adv.AdvAttrs attr)
    {
        // Weighted sum of the eight attributes kept in 64 bits by the long literals; for example
        // life 10 and attack 2 with the rest 0 give 10*50 + 2*500 = 1500.
        return attr.life * 50L + attr.attack * 500L + attr.penetrate * 400L + attr.defense * 400L
            + attr.crit * 300L + attr.offset * 300L + attr.block * 200L + attr.destruct * 200L;
    }
    #endregion
    
    #region class

    /// <summary>
    /// Orders by luckyEndTime, latest first.
    /// </summary>
    class TroopsCompareByTime : IComparer<TroopUpgradeVO>
    {
        public TroopsCompareByTime()
        {
        }
        public int Compare(TroopUpgradeVO troopA, TroopUpgradeVO troopB)
        {
            if (troopA.luckyEndTime > troopB.luckyEndTime)
            {
                return -1;
            }
            else if (troopA.luckyEndTime == troopB.luckyEndTime)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// Orders by manifest index, ascending.
    /// </summary>
    class TroopsCompareByIndex : IComparer<TroopUpgradeVO>
    {
        public TroopsCompareByIndex()
        {
        }
        public int Compare(TroopUpgradeVO troopA, TroopUpgradeVO troopB)
        {
            if (troopA.index > troopB.index)
            {
                return 1;
            }
            else if (troopA.index < troopB.index)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Orders by manifest tier ascending, then by manifest index to break ties.
    /// </summary>
    class TroopsCompareByTier : IComparer<TroopUpgradeVO>
    {
        public TroopsCompareByTier()
        {
        }
        public int Compare(TroopUpgradeVO troopA, TroopUpgradeVO troopB)
        {
            if (troopA.troopManifest.tier > troopB.troopManifest.tier)
            {
                return 1;
            }
            else if (troopA.troopManifest.tier < troopB.troopManifest.tier)
            {
                return -1;
            }
            else
            {
                if (troopA.index > troopB.index)
                {
                    return 1;
                }
                else if (troopA.index < troopB.index)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
                
            }
        }
    }

    /// <summary>
    /// Same order as TroopsCompareByTier, using the tier read from the advancement table.
    /// </summary>
    class AdvTroopsCompareByTier : IComparer<TroopAdvVO>
    {
        public AdvTroopsCompareByTier()
        {
        }
        public int Compare(TroopAdvVO troopA, TroopAdvVO troopB)
        {
            if (troopA.tier > troopB.tier)
            {
                return 1;
            }
            else if (troopA.tier < troopB.tier)
            {
                return -1;
            }
            else
            {
                if (troopA.index > troopB.index)
                {
                    return 1;
                }
                else if (troopA.index < troopB.index)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }

            }
        }
    }
    #endregion
    
	#region JSON
	/// <summary>
	/// Reply shape for FreeUpgrade; Upgrade builds one itself with only response filled.
	/// </summary>
	public class TroopUpgradeResult : BaseVO 
	{
		public CityDetail city;
		public Result response;
		public TroopUpgradeInfoResponse upgrade_info;
		public PlayerVO player;

		public class Result
		{
			public List<BatchUpgradeInfo> batch_upgrade_infos;
            public int might;
			public bool success;
            public int actual_quantity;

            public int value
            {
                get
                {
                    // Value of the last batch, so it expects at least one batch.
                    return batch_upgrade_infos[batch_upgrade_infos.Count - 1].value;
                }
            }

            public int inc
            {
                get
                {
                    // Sum of every batch's inc; batches with inc 2 and 3 give 5.
                    int currentInc = 0;

                    foreach (var batch_upgrade_info in batch_upgrade_infos)
                    {
                        currentInc += batch_upgrade_info.inc;
                    }
                    
                    return currentInc;
                }
            }
		}
	}
	
	public class TroopUpgradeInfoResponse
	{
		public List<string> free_unit_upgrade;
		/// <summary>
		/// Each array is read by SeedUpgradeTroopStatus as luck end time then luck value.
		/// </summary>
		public Dictionary<string,int[]> unit_upgrade;
		public Dictionary<string, int> item_drop_counts;
	}

	public class  BatchUpgradeInfo
	{
		public int level;
		public int value;
		public int inc;
	}

    public class TroopUpgradeEvent : BaseVO
    {
        public int id;
        public int begin_at;
        /// <summary>
        /// Compared with server time by IsHalfOfferOn; troops_config maps troop type to the value
        /// returned by GetTroopUpgradeEventDisCount.
        /// </summary>
        public int end_at;
        public Dictionary<string, double> troops_config; 
    }

    public class HttpUpgradeSaleEventResponse : BaseVO
    {
        /// <summary>
        /// Only a true status lets GetTroopUpgradeSaleEvent take result.
        /// </summary>
        public bool status;
        public TroopUpgradeEvent result;
    }
	#endregion
}
