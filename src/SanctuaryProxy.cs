/*
 * Holds the client's altar state (revivable troops, blue and purple stone counts, and the daily
 * tally of resources exchanged for stones) and sends the altar requests that change it. The static
 * checks decide whether the feature is shown, using the Altar building and the player's level.
 * Request methods send protobuf messages under fc.ALTAR. HandleSocketRespone applies the replies
 * by featureFunCode: a full base-info reply replaces all three lists, and the revive, buy and
 * exchange replies patch single entries. Revive replies also pass the new job to RustProxy, and
 * RustProxy's cancel handling calls back into UpdateTroop and UpdateStones here.
 */
using UnityEngine;

using PureMVC.Interfaces;
using PureMVC.Patterns;

using System;
using System.Collections.Generic;
using comm;
using ProtoBuf;
using altar;
using System.IO;

public class SanctuaryProxy : Proxy {

	public new const string NAME	= "sanctuaryproxy";
    public const int ResToUnitStoneDial = 1000;
	private static SanctuaryProxy _instance;

    private static Dictionary<string,int> asm;
	public SanctuaryProxy() : base(NAME)
    {

    }

	/// <summary>
	/// Looked up from the facade once and cached until Clear sets it back to null.
	/// </summary>
	public static SanctuaryProxy Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = ApplicationFacade.Instance.RetrieveProxy(NAME) as SanctuaryProxy;
			}
			return _instance;
		}
	}
	
    private List<comm.TroopQty> altarTroops = new List<TroopQty>();
    private List<comm.AltarStoneQty> altarStones = new List<AltarStoneQty>();
	private List<ResQty> exchangedRes = new List<ResQty>();
 
    /// <summary>
    /// Both conditions must hold: the city has an Altar building and the player's level is at least
    /// UnLockLv().
    /// </summary>
    public static bool UnLocked()
	{
		BuildingVO altarBuilding = CityProxy.instance.City.GetBuildingByType("Altar");
		
		if(altarBuilding == null)return false;

		int level = PlayerProxy.Instance.PlayerVO.level;
		
		return level >= UnLockLv();
	}

    /// <summary>
    /// Needs only the Altar building; the player's level is not checked, unlike UnLocked.
    /// </summary>
    public static bool Enabled()
    {
		BuildingVO altarBuilding = CityProxy.instance.City.GetBuildingByType("Altar");
		
		if(altarBuilding == null)return false;
		return true;
    }

	/// <summary>
	/// The world boss config, once loaded, decides the level; without it, new servers use 8 and
	/// other servers use 30.
	/// </summary>
	public static int UnLockLv(){
        if (WorldBossProxy.Instance.Config != null)
        {
            return WorldBossProxy.Instance.EnabledPlayerLevel;
        }
        else
        {
            if (ApplicationVO.IsNewServer())
                return 8;
            else
                return 30;
        }		
	}

    public void RequireBaseInfo(bool screenLoading, bool popupDisconnect, SocketRequestVO.OnSucCallBack callBack, SocketRequestVO.OnFailCallBack failCallBack)
    {                 		
        MainContainer.Instance.socket.SendProtobufNotCommonRequest(11, 0, callBack, failCallBack);	
    }
 
	/// <summary>
	/// Sends the troop name and count as one TroopQty; the reply, handled in case 2, updates troops
	/// and stones and may start a rust job.
	/// </summary>
	public void ReviveTroop(string troop, long num, SocketRequestVO.OnSucCallBack callBack)
	{
		var tq = new TroopQty();
        tq.troop = troop;
        tq.qty = num;
        var req = new altar.ReviveTroopReq();
		req.altar_troop = tq;
        MainContainer.Instance.socket.SendProtobufRequest<altar.ReviveTroopReq>((int)fc.ALTAR, 2, req, callBack, null);	
	}

    public void BuyStone(long id, int chunk, SocketRequestVO.OnSucCallBack callBack)
    {
        var req = new BuyStoneReq();
        req.buy_id = id;
        req.qty = chunk;
        MainContainer.Instance.socket.SendProtobufRequest<altar.BuyStoneReq>((int)fc.ALTAR, 6, req, callBack, null);
    }

	public void ExchangeStone(List<ResQty> resList, SocketRequestVO.OnSucCallBack callBack)
	{
		var req = new ExchangeStoneReq();
		// All resource entries go in one request; the reply reports the new city resources, blue
		// stone total and exchange tally.
		req.resources.AddRange(resList);
		MainContainer.Instance.socket.SendProtobufRequest<altar.ExchangeStoneReq>((int)fc.ALTAR, 8, req, callBack, null);
	}

    public void UpdateStones(List<comm.AltarStoneQty> altarStones)
    {
        // Stores the given list itself, replacing the whole stone list; later UpdateStone calls
        // change that same list.
        this.altarStones = altarStones; 
    }

    /// <summary>
    /// Returns 0 when the type has no entry, so a missing stone type and an empty one look the
    /// same.
    /// </summary>
    public long GetStoneQty(comm.AltarStoneType type)
    {
        for (var i = 0; i < altarStones.Count; ++i)
        {
            if (altarStones[i].altar_stone_type == type)
            {
                return altarStones[i].qty;
            }
        }
        return 0;
    }

    public comm.AltarStoneType GetStoneTypeByName(string name)
    {
        // Any name other than the two stone names falls through to the enum's default (zero)
        // value, so the lookup that follows uses that type.
        var type = default(comm.AltarStoneType);
        switch (name)
        {
            case "altar_blue_stone":
                type = comm.AltarStoneType.BLUE;
                break;
            case "altar_purple_stone":
                type = comm.AltarStoneType.PURPLE;
                break;
            default:
                break;
        }
        return type;
    }

    public long GetStoneQtyByName(string name)
    {
        var type = GetStoneTypeByName(name);

        for (var i = 0; i < altarStones.Count; ++i)
        {
            if (altarStones[i].altar_stone_type == type)
            {
                return altarStones[i].qty;
            }
        }
        return 0;
    }

    /// <summary>
    /// Works as an upsert keyed by troop name. For example, if archers are at 5, an update to 0
    /// sets the count and then removes the entry. An unknown troop with 0 is ignored, and an
    /// unknown troop with a positive count is added as the given object.
    /// </summary>
    public void UpdateTroop(comm.TroopQty troopQty)
    {
        var found = false;
        for (var i = 0; i < altarTroops.Count; ++i)
        {
            if (altarTroops[i].troop == troopQty.troop)
            {
                found = true;
                altarTroops[i].qty = troopQty.qty;

                if (troopQty.qty <= 0)
                {
                    altarTroops.RemoveAt(i);
                }
            }
        }

        if (!found && troopQty.qty > 0)
        {
            altarTroops.Add(troopQty);
        }
    }

    public long GetTroopQty(string troop)
    {
        for (var i = 0; i < altarTroops.Count; ++i)
        {
            if (altarTroops[i].troop == troop)
            {
                return altarTroops[i].qty;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns false when no entry of that type exists; callers then append a new entry, since this
    /// method never adds one.
    /// </summary>
    public bool UpdateStone(comm.AltarStoneType type, long qty)
    {
        for (var i = 0; i < altarStones.Count; ++i)
        {
            if (altarStones[i].altar_stone_type == type)
            {
                altarStones[i].qty = qty;
                return true;
            }
        }

        return false;
    }

	public long GetExchangedRes(string type)
	{
		for (int i = 0; i < exchangedRes.Count; i++)
		{
			// Matches against the lowercased enum name, so callers must pass a lowercase resource
			// name; a resource with no entry returns 0.
			if (type == exchangedRes[i].res_type.ToString().ToLower())
			{
				return exchangedRes[i].qty;
			}
		}
		return 0;
	}

	/// <summary>
	/// Empties the exchange tally so that GetExchangedRes returns 0 for every resource until the
	/// server reports new amounts.
	/// </summary>
	public void ResetExchangedResNextDayCmd()
	{
		exchangedRes.Clear();
	}

    public List<comm.TroopQty> TestCurTroopsList
    {
        get { return altarTroops; }
    }

    public void HandleSocketRespone(NetMessage message, SocketRequestVO requestVO, MemoryStream stream)
    {
        switch (message.featureFunCode)
        {
            case 0:
                altar.AltarInfoRes baseInfoRes = Serializer.Deserialize<altar.AltarInfoRes>(stream);

                // The base-info reply is treated as complete: troops, stones and the exchange
                // tally are all replaced by the server's lists.
                altarTroops = baseInfoRes.altar_troops;
                altarStones = baseInfoRes.altar_stones;
				exchangedRes = baseInfoRes.exchanged_resources;
                if (requestVO != null && requestVO.onSucCallBack != null)
                {
                    requestVO.onSucCallBack(null);
                }

                break;
            case 2: 
                {
                    altar.ReviveTroopRes res = Serializer.Deserialize<altar.ReviveTroopRes>(stream);

                    // Stones are replaced only when the reply includes them; the troop count is
                    // always updated.
                    if (res.remain_stones != null) {
                        this.altarStones = res.remain_stones;
                    }

                    UpdateTroop(res.altar_remain_troop);
                    //and service add a job
                    if (res.job != null)
                    {
                        // A revive starts a timed job on the server, which is stored in RustProxy
                        // so it can later be sped up, cancelled or completed.
                        RustProxy.Instance.AddJob(res.job);
                        SendNotification("JOB_RUST_ADDED", res.job);
                    }
                    if (requestVO != null && requestVO.onSucCallBack != null)
                    {
                        requestVO.onSucCallBack(null);
                    }
                }
                break;
            case 6: 
                {
                    altar.BuyStoneRes res = Serializer.Deserialize<altar.BuyStoneRes>(stream);
                    // The server's ruby total replaces the local value, narrowed to int.
                    PlayerProxy.Instance.PlayerVO.rubies = (int)res.ruby;
                    ApplicationFacade.Instance.SendNotification("updateRuby");
                    
                    if (res.remain_stone != null)
                    {
                        var found = UpdateStone(res.remain_stone.altar_stone_type, res.remain_stone.qty);

                        if (!found)
                        {
                            // The stone type had no entry yet, so a new entry is appended with the
                            // server's quantity.
                            altarStones.Add(new comm.AltarStoneQty { altar_stone_type = res.remain_stone.altar_stone_type, qty = res.remain_stone.qty });
                        }
                    }

                    if (requestVO != null && requestVO.onSucCallBack != null)
                    {
                        requestVO.onSucCallBack(null);
                    }
                }
                break;
            case 8: 
                {
                    altar.ExchangeStoneRes res = Serializer.Deserialize<altar.ExchangeStoneRes>(stream);

                    if (res.city_resources != null)
                    {
                        var resDic = CityProxy.instance.City.resources;
                        for (var i = 0; i < res.city_resources.Count; ++i)
                        {
                            var cityRes = res.city_resources[i];
                            // City resource keys are the lowercased enum names, and each reported
                            // quantity overwrites the stored value before the city is told to
                            // refresh.
                            var key = cityRes.res_type.ToString().ToLower();
                            resDic[key] = cityRes.qty;
                        }
                        CityProxy.instance.City.UpdateResource(resDic);
                    }

                    // The exchange always produces blue stones, so the blue entry is set to the
                    // reply's total, or created if it is absent.
                    var found = UpdateStone(comm.AltarStoneType.BLUE, res.blue_stone);

                    if (!found)
                    {
                        altarStones.Add(new comm.AltarStoneQty { altar_stone_type = comm.AltarStoneType.BLUE, qty = res.blue_stone });
                    }
                    exchangedRes = res.exchanged_resources;
                    if (requestVO != null && requestVO.onSucCallBack != null)
                    {
                        requestVO.onSucCallBack(null);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clears SanctuaryTables and drops the cached instance; the next Instance access looks the
    /// proxy up in the facade again.
    /// </summary>
    public static void Clear()
    {
		SanctuaryTables.Clear();
        _instance = null;
    }
}
