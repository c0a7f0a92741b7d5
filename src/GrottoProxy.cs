/*
 * Holds the client state of the alliance grotto feature and exchanges socket messages with the
 * server for it. The request methods only send messages. Each reply comes back through
 * HandleAlliancebaseGrottoResponse, which switches on the function code and deserializes the
 * protobuf reply. It then updates this proxy's fields (status, relic list, current exploration,
 * soul pieces, ally list, level-1 souls) or the player's items and rubies, and calls the request's
 * success callback. Static helpers combine GrottoDataTables lookups with the Grotto building
 * level. JumpToAllianceGrotto chains a base-info fetch, a state request and the dialog opening.
 */
using System.Collections.Generic;

using PureMVC.Patterns;

using soul;

using UnityEngine;

/// <summary>
/// PureMVC proxy registered under NAME. Instance looks it up through the application facade rather
/// than creating it, so the facade must have it registered first.
/// </summary>
public class GrottoProxy : global::PureMVC.Patterns.Proxy
{
	public new const string NAME = "grottoproxy";

	/// <summary>
	/// Cached result of the facade lookup; Clear resets it.
	/// </summary>
	private static global::GrottoProxy _instance;

	/// <summary>
	/// Starts as UNKNOWN and changes only when a case 0 or case 4 reply, or UpdateStatusToFinish,
	/// sets it.
	/// </summary>
	private global::GrottoVO.Status status = global::GrottoVO.Status.UNKNOWN;

	private global::GrottoVO.RelicList relicList;

	private int relicTicket = 1;

	private global::GrottoVO.MyExplor curExplore;

	private uint soulPieceQuantity;

	private uint exploredTimes;

	private Dictionary<int, ulong> soulLv1List;

	private List<global::GrottoVO.AllyExplore> allyExploreList;

	private int leftHelpCount;

	public GrottoProxy() : base(NAME)
	{
	}

	public static global::GrottoProxy Instance
	{
		get
		{
			// Only a null cache triggers the lookup. If the facade holds nothing of this type
			// under NAME, the as cast yields null and the lookup repeats on the next access.
			if (_instance == null)
			{
				_instance = (ApplicationFacade.Instance.RetrieveProxy(NAME) as global::GrottoProxy);
			}
			return _instance;
		}
	}

	public global::GrottoVO.Status Status
	{
		get
		{
			return status;
		}
	}

	public global::GrottoVO.RelicList RelicList
	{
		get
		{
			return relicList;
		}
	}

	public global::GrottoVO.MyExplor CurExplore
	{
		get
		{
			return curExplore;
		}
	}
	
	public uint SoulPieceQuantity
	{
		get
		{
			return soulPieceQuantity;
		}
	}

	public uint ExploredTimes
	{
		get
		{
			return exploredTimes;
		}
	}

	public Dictionary<int, ulong> SoulLv1List
	{
		get
		{
			return soulLv1List;
		}
	}

	public List<global::GrottoVO.AllyExplore> AllyExploreList
	{
		get
		{
			return allyExploreList;
		}
	}

	/// <summary>
	/// Reads the ticket count from the player's items, under the same key that case 3 of the
	/// response handler writes.
	/// </summary>
	public int RelicTicket
	{
		get
		{
			return PlayerProxy.Instance.PlayerVO.GetItemQuantity("RelicTicket");
		}
	}

	public int LeftHelpCount
	{
		get
		{
			return leftHelpCount;
		}
	}


	/// <summary>
	/// Remaining time is runAt, cast to int, minus the server clock. For runAt 5000 and server time
	/// 4700 it returns 300. It goes negative once runAt has passed, and it is 0 when there is no
	/// exploration.
	/// </summary>
	public int GetRunningRemainTime()
	{
		if (null == curExplore)
		{
			return 0;
		}
		return (int)curExplore.runAt - ApplicationVO.CurrentServerTime;
	}

	/// <summary>
	/// True as soon as one unexplored relic value is above 1. For {0, 1, 2} the 2 gives true, while
	/// {0, 1} or a missing list gives false.
	/// </summary>
	public bool IsHaveHighUnExploredRelic()
	{
		if (null == relicList || null == relicList.unExporedlist)
		{
			return false;
		}
		for (int i = 0; i < relicList.unExporedlist.Count; i++)
		{
			if (relicList.unExporedlist[i] > 1u)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sets FINISHED locally without a server round trip; a later case 0 reply may overwrite it.
	/// </summary>
	public void UpdateStatusToFinish()
	{
		status = global::GrottoVO.Status.FINISHED;
	}

	/// <summary>
	/// Multiplies the relic's base production by one plus the buff for the current Grotto building
	/// level, then floors the result. For example, production 100 with buff 0.255 gives 125.5,
	/// returned as 125. Both GrottoDataTables tables must already be loaded.
	/// </summary>
	public int GetProductionTotalSelf(int relic)
	{
		global::CSV_GROTTO_BUFF gROTTO_BUFF = global::GrottoProxy.GetGROTTO_BUFF();
		global::CSV_GROTTO_PRODUCTION gROTTO_PRODUCTION = global::GrottoProxy.GetGROTTO_PRODUCTION(relic);
		return Mathf.FloorToInt((float)gROTTO_PRODUCTION.production * (1f + gROTTO_BUFF.buff));
	}

	public static string GetRelicProductionName(int relic)
	{
		global::CSV_GROTTO_PRODUCTION gROTTO_PRODUCTION = global::GrottoProxy.GetGROTTO_PRODUCTION(relic);
		return gROTTO_PRODUCTION.bonus_item;
	}

	/// <summary>
	/// The Grotto building level, as a string, is the key: level 3 looks up row "3".
	/// </summary>
	public static global::CSV_GROTTO_BUFF GetGROTTO_BUFF()
	{
		int buildingLevel = global::AllianceBaseProxy.Instance.GetBuildingLevel("Grotto");
		global::CSV_GROTTO_BUFF item = global::GrottoDataTables.TBuff.GetItem<global::CSV_GROTTO_BUFF>(new string[]
		{
			buildingLevel.ToString()
		});
		return item;
	}

	/// <summary>
	/// The relic number, converted to a string, is the key into the production table.
	/// </summary>
	public static global::CSV_GROTTO_PRODUCTION GetGROTTO_PRODUCTION(int relic)
	{
		global::CSV_GROTTO_PRODUCTION item = global::GrottoDataTables.TProduction.GetItem<global::CSV_GROTTO_PRODUCTION>(new string[]
		{
			relic.ToString()
		});
		return item;
	}

	/// <summary>
	/// Linear search by ally id over the list built by case 10; returns null when no entry matches.
	/// It expects that list to be filled, since the list is null before the first case 10 reply and
	/// after ClearData.
	/// </summary>
	public global::GrottoVO.AllyExplore GetAllyExplore(long allyId)
	{
		for (int i = 0; i < allyExploreList.Count; i++)
		{
			if (allyExploreList[i].allyId == allyId)
			{
				return allyExploreList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Sends function code 0 with no body. Case 0 of HandleAlliancebaseGrottoResponse handles the
	/// reply and fills status, curExplore and relicList.
	/// </summary>
	public void RequireMyExplore(SocketRequestVO.OnSucCallBack sucCallBack = null, SocketRequestVO.OnFailCallBack failCallBack = null, bool popuDisconnected = true, bool showLoading = true, bool waitInQueue = false)
	{
		MainContainer.Instance.socket.SendProtobufNotCommonRequest(9, 0, sucCallBack, failCallBack, popuDisconnected, showLoading, waitInQueue);
	}

	/// <summary>
	/// Case 3 handles the reply: it replaces the relic list and may update relic tickets and
	/// rubies.
	/// </summary>
	public void RefreshExploreList(relic.RefreshMethod method, SocketRequestVO.OnSucCallBack callBack, bool popuDisconnected = true, bool showLoading = true)
	{
		relic.RefreshRelic3Req refreshRelic3Req = new relic.RefreshRelic3Req();
		refreshRelic3Req.refresh_method = method;
		MainContainer.Instance.socket.SendProtobufRequest<relic.RefreshRelic3Req>((int)fc.ALLIANCE_BASE_GROTTO, 3, refreshRelic3Req, callBack, null, popuDisconnected, showLoading, false);
	}

	/// <summary>
	/// Case 4 handles the reply and sets status to RUNNING even when the reply carries no
	/// exploration.
	/// </summary>
	public void StartExplor(uint relic, SocketRequestVO.OnSucCallBack callBack, bool popuDisconnected = true, bool showLoading = true)
	{
		global::relic.StartExplorReq startExplorReq = new global::relic.StartExplorReq();
		startExplorReq.relic = relic;
		MainContainer.Instance.socket.SendProtobufRequest<global::relic.StartExplorReq>((int)fc.ALLIANCE_BASE_GROTTO, 4, startExplorReq, callBack, null, popuDisconnected, showLoading, false);
	}

	/// <summary>
	/// Case 6 copies the reply's success flag into curExplore.shared.
	/// </summary>
	public void ShareExplor(SocketRequestVO.OnSucCallBack callBack, bool popuDisconnected = true, bool showLoading = true)
	{
		MainContainer.Instance.socket.SendProtobufNotCommonRequest(9, 6, callBack, null, popuDisconnected, showLoading, false);
	}

	/// <summary>
	/// Case 8 passes a ClaimReward to the callback instead of null.
	/// </summary>
	public void ClaimExploreRes(SocketRequestVO.OnSucCallBack callBack, bool popuDisconnected = true, bool showLoading = true)
	{
		MainContainer.Instance.socket.SendProtobufNotCommonRequest(9, 8, callBack, null, popuDisconnected, showLoading, false);
	}

	/// <summary>
	/// Case 10 rebuilds allyExploreList and leftHelpCount from this reply.
	/// </summary>
	public void RequireAllExploreList(SocketRequestVO.OnSucCallBack sucCallBack, SocketRequestVO.OnFailCallBack failCallBack = null, bool popuDisconnected = true, bool showLoading = true)
	{
		MainContainer.Instance.socket.SendProtobufNotCommonRequest(9, 10, sucCallBack, failCallBack, popuDisconnected, showLoading, false);
	}

	/// <summary>
	/// Case 12 reads the ally id back from request.param, so it depends on this HelpOneReq being
	/// kept as the request's parameter. The callback receives a bool.
	/// </summary>
	public void HelpOne(long allyId, SocketRequestVO.OnSucCallBack callBack, bool popuDisconnected = true, bool showLoading = true)
	{
		relic.HelpOneReq helpOneReq = new relic.HelpOneReq();
		helpOneReq.ally_id = allyId;
		MainContainer.Instance.socket.SendProtobufRequest<relic.HelpOneReq>((int)fc.ALLIANCE_BASE_GROTTO, 12, helpOneReq, callBack, null, popuDisconnected, showLoading, false);
	}

	/// <summary>
	/// Case 14 gives the callback the helped ally count as an int.
	/// </summary>
	public void HelpAll(SocketRequestVO.OnSucCallBack callBack, bool popuDisconnected = true, bool showLoading = true)
	{
		MainContainer.Instance.socket.SendProtobufNotCommonRequest(9, 14, callBack, null, popuDisconnected, showLoading, false);
	}

	/// <summary>
	/// Case 16 rebuilds SoulLv1List, which Exchange's reply handling expects to be filled first.
	/// </summary>
	public void RequreSoulListForLv1(SocketRequestVO.OnSucCallBack sucCallBack, SocketRequestVO.OnFailCallBack failCallBack, bool popuDisconnected = true, bool showLoading = true)
	{
		MainContainer.Instance.socket.SendProtobufNotCommonRequest(9, 16, sucCallBack, failCallBack, popuDisconnected, showLoading, false);
	}

	/// <summary>
	/// Case 18 updates the soul piece count and one entry of SoulLv1List.
	/// </summary>
	public void Exchange(SoulType soulType, uint quantity, SocketRequestVO.OnSucCallBack callBack, bool popuDisconnected = true, bool showLoading = true)
	{
		relic.ExchangeReq exchangeReq = new relic.ExchangeReq();
		exchangeReq.soul_type = soulType;
		exchangeReq.soul_qty = quantity;
		MainContainer.Instance.socket.SendProtobufRequest<relic.ExchangeReq>((int)fc.ALLIANCE_BASE_GROTTO, 18, exchangeReq, callBack, null, popuDisconnected, showLoading, false);
	}

	/// <summary>
	/// Each branch deserializes its own reply type from the stream, so featureFunCode must match
	/// the message that was sent. A code with no case does nothing and calls no callback.
	/// </summary>
	public void HandleAlliancebaseGrottoResponse(NetMessage message, SocketRequestVO request, System.IO.MemoryStream stream)
	{
		switch (message.featureFunCode)
		{
		case 0:
        {
            relic.MyExplorRes myExplorRes = ProtoBuf.Serializer.Deserialize<relic.MyExplorRes>(stream);
            // Only a READY reply refreshes the relic list. Any other status copies the exploration
            // into curExplore when one is present. The existing RelicList and MyExplor objects are
            // reused, so references held elsewhere see the new values.
            if (myExplorRes.status == relic.ExplorStatus.READY)
            {
                status = global::GrottoVO.Status.READY;
                if (null != myExplorRes.relic_list)
                {
                    if (null == relicList)
                    {
                        relicList = new global::GrottoVO.RelicList();
                    }
                    relicList.unExporedlist = myExplorRes.relic_list.relic_list;
                    relicList.exportedList = myExplorRes.relic_list.expored_relic_list;
                    relicList.freeTimes = myExplorRes.relic_list.free_times;
                }
            }
            else if (null != myExplorRes.explor)
            {
                if (null == curExplore)
                {
                    curExplore = new global::GrottoVO.MyExplor();
                }
                curExplore.relic = myExplorRes.explor.relic;
                curExplore.runAt = myExplorRes.explor.run_at;
                curExplore.shared = myExplorRes.explor.shared;
                curExplore.allyList = myExplorRes.explor.ally_list;
            }
            // A status other than READY, RUNNING or FINISHED leaves status as it was. Soul pieces
            // and explored times are updated either way.
            if (myExplorRes.status == relic.ExplorStatus.RUNNING)
            {
                status = global::GrottoVO.Status.RUNNING;
            }
            if (myExplorRes.status == relic.ExplorStatus.FINISHED)
            {
                status = global::GrottoVO.Status.FINISHED;
            }
            soulPieceQuantity = myExplorRes.soul_piece_qty;
            exploredTimes = myExplorRes.explored_times;
            if (null != request.onSucCallBack)
            {
                request.onSucCallBack(null);
            }
			break;
		}
		case 3:
        {
            relic.RefreshRelicRes refreshRelicRes = ProtoBuf.Serializer.Deserialize<relic.RefreshRelicRes>(stream);
            if (null != refreshRelicRes.relic_list)
            {
                if (null == relicList)
                {
                    relicList = new global::GrottoVO.RelicList();
                }
                relicList.unExporedlist = refreshRelicRes.relic_list.relic_list;
                relicList.exportedList = refreshRelicRes.relic_list.expored_relic_list;
                relicList.freeTimes = refreshRelicRes.relic_list.free_times;
                // The ticket count is written only when the server marks it as present; otherwise
                // the player's item keeps its value.
                if (refreshRelicRes.relic_list.relic_ticket_qtySpecified)
                {
                    int relicTicket = (int)refreshRelicRes.relic_list.relic_ticket_qty;
                    PlayerProxy.Instance.PlayerVO.UpdateItem("RelicTicket", relicTicket);
                }
            }
            // The updateRuby notification is sent only when the reply carries a ruby total.
            if (refreshRelicRes.rubiesSpecified)
            {
                PlayerProxy.Instance.PlayerVO.rubies = (int)refreshRelicRes.rubies;
                ApplicationFacade.Instance.SendNotification("updateRuby");
            }
            if (null != request.onSucCallBack)
            {
                request.onSucCallBack(null);
            }
			break;
		}
		case 4:
        {
            relic.StartExplorRes startExplorRes = ProtoBuf.Serializer.Deserialize<relic.StartExplorRes>(stream);
            if (null != startExplorRes.explor)
            {
                if (null == curExplore)
                {
                    curExplore = new global::GrottoVO.MyExplor();
                }
                curExplore.relic = startExplorRes.explor.relic;
                curExplore.runAt = startExplorRes.explor.run_at;
                curExplore.shared = startExplorRes.explor.shared;
                curExplore.allyList = startExplorRes.explor.ally_list;
            }
            // Set unconditionally, so a start reply always leaves the status RUNNING.
            status = global::GrottoVO.Status.RUNNING;
            if (null != request.onSucCallBack)
            {
                request.onSucCallBack(null);
            }
			break;
		}
		case 6:
        {
            relic.ShareExplorRes shareExplorRes = ProtoBuf.Serializer.Deserialize<relic.ShareExplorRes>(stream);
            if (null != curExplore)
            {
                curExplore.shared = shareExplorRes.success;
            }
            if (null != request.onSucCallBack)
            {
                request.onSucCallBack(null);
            }
			break;
		}
		case 8:
        {
            relic.ClaimExplorRes claimExplorRes = ProtoBuf.Serializer.Deserialize<relic.ClaimExplorRes>(stream);
            soulPieceQuantity = claimExplorRes.soul_piece_qty;
            List<item.ItemPair> player_items = claimExplorRes.player_items;
            // The player's item dictionary is emptied and rebuilt from the reply's full item list,
            // so items absent from the reply are dropped. A repeated item name would make Add
            // throw.
            if (null == PlayerProxy.Instance.PlayerVO.items)
            {
                PlayerProxy.Instance.PlayerVO.items = new Dictionary<string, int>();
            }
            PlayerProxy.Instance.PlayerVO.items.Clear();
            int j = 0;
            int Count2 = player_items.Count;
            while (j < Count2)
            {
                item.ItemPair itemPair = player_items[j];
                PlayerProxy.Instance.PlayerVO.items.Add(itemPair.item, (int)itemPair.quantity);
                j++;
            }
            global::GrottoVO.ClaimReward claimReward = new global::GrottoVO.ClaimReward();
            claimReward.bonusItem = claimExplorRes.bonus_item;
            claimReward.soulpieceQuantity = claimExplorRes.reward_soul_piece_qty;
            if (null != request.onSucCallBack)
            {
                request.onSucCallBack(claimReward);
            }
			break;
		}
		case 10:
        {
            relic.AlliesExplorListRes alliesExplorListRes = ProtoBuf.Serializer.Deserialize<relic.AlliesExplorListRes>(stream);
            leftHelpCount = (int)alliesExplorListRes.left_help_count;
            List<relic.AllyExplor> allies_explor_list = alliesExplorListRes.allies_explor_list;
            if (null == allyExploreList)
            {
                allyExploreList = new List<global::GrottoVO.AllyExplore>();
            }
            // The list is cleared and rebuilt, so entries from older replies, along with their
            // helped flags, are replaced by fresh entries with helped false.
            allyExploreList.Clear();
            for (int k = 0; k < allies_explor_list.Count; k++)
            {
                global::GrottoVO.AllyExplore allyExplore = new global::GrottoVO.AllyExplore();
                allyExplore.allyId = allies_explor_list[k].ally_id;
                allyExplore.allyName = allies_explor_list[k].ally_name;
                allyExplore.helperCount = allies_explor_list[k].helper_count;
                allyExplore.relic = allies_explor_list[k].relic;
                // The stored run time is 60 less than the server's value; for example, run_at
                // 10000 becomes 9940.
                allyExplore.runAt = allies_explor_list[k].run_at - 60L;
                allyExploreList.Add(allyExplore);
            }
            if (null != request.onSucCallBack)
            {
                request.onSucCallBack(null);
            }
			break;
		}
		case 12:
        {
            relic.HelpOneRes helpOneRes = ProtoBuf.Serializer.Deserialize<relic.HelpOneRes>(stream);
            if (helpOneRes.soul_piece_qtySpecified)
            {
                soulPieceQuantity = helpOneRes.soul_piece_qty;
            }
            if (helpOneRes.left_help_countSpecified)
            {
                leftHelpCount = (int)helpOneRes.left_help_count;
            }
            bool success = helpOneRes.success;
            // Only the first entry with the helped ally's id is updated. It records the reply's
            // success flag rather than simply true.
            relic.HelpOneReq helpOneReq = (relic.HelpOneReq)request.param;
            for (int i = 0; allyExploreList != null && i < allyExploreList.Count; i++)
            {
                if (allyExploreList[i].allyId == helpOneReq.ally_id)
                {
                    allyExploreList[i].helped = success;
                    break;
                }
            }
            if (helpOneRes.reward_soul_piece_qtySpecified)
            {
                uint reward_soul_piece_qty = helpOneRes.reward_soul_piece_qty;
                // The reward toast names a single member because this reply covers one ally.
                string helpOneToast = PrivetorUtilities.DI18n.T("alliancerelic.get_rewards.toaster", new Dictionary<string, object>
                {
                    {
                        "member",
                        "1"
                    },
                    {
                        "number",
                        reward_soul_piece_qty.ToString()
                    }
                });
                ToasterProxy.Instance.ShowMessage(helpOneToast, "toaster_i", false);
            }
            // A failed help shows the full-error toast, after any reward toast.
            if (!success)
            {
                string fullToast = PrivetorUtilities.DI18n.T("alliancerelic.errormessage.full", null);
                ToasterProxy.Instance.ShowMessage(fullToast, "toaster_i", false);
            }
            if (null != request.onSucCallBack)
            {
                request.onSucCallBack(success);
            }
			break;
		}
		case 14:
        {
            relic.HelpAllRes helpAllRes = ProtoBuf.Serializer.Deserialize<relic.HelpAllRes>(stream);
            uint helped_ally_count = helpAllRes.helped_ally_count;
            if (helpAllRes.soul_piece_qtySpecified)
            {
                soulPieceQuantity = helpAllRes.soul_piece_qty;
            }
            if (helpAllRes.left_help_countSpecified)
            {
                leftHelpCount = (int)helpAllRes.left_help_count;
            }
            if (null != allyExploreList)
            {
                // Entries are marked by position, not by id. With helped_ally_count 2 and four
                // entries, indices 0 and 1 become helped and the rest keep their flags.
                for (int i = 0; i < allyExploreList.Count; i++)
                {
                    if ((long)i < (long)((ulong)helped_ally_count))
                    {
                        allyExploreList[i].helped = true;
                    }
                }
            }
            if (helpAllRes.reward_soul_piece_qtySpecified)
            {
                uint reward_soul_piece_qty2 = helpAllRes.reward_soul_piece_qty;
                string helpAllToast = PrivetorUtilities.DI18n.T("alliancerelic.get_rewards.toaster", new Dictionary<string, object>
                {
                    {
                        "member",
                        helpAllRes.helped_ally_count.ToString()
                    },
                    {
                        "number",
                        reward_soul_piece_qty2.ToString()
                    }
                });
                ToasterProxy.Instance.ShowMessage(helpAllToast, "toaster_i", false);
            }
            if (null != request.onSucCallBack)
            {
                request.onSucCallBack((int)helped_ally_count);
            }
			break;
		}
		case 16:
        {
            relic.SoulListForExchangeRes soulListForExchangeRes = ProtoBuf.Serializer.Deserialize<relic.SoulListForExchangeRes>(stream);
            List<soul.SoulTypePair> lv1_soul_list = soulListForExchangeRes.lv1_soul_list;
            if (null == soulLv1List)
            {
                soulLv1List = new Dictionary<int, ulong>();
            }
            // Rebuilt from scratch on each reply. A repeated soul type in the list would make Add
            // throw.
            soulLv1List.Clear();
            int j = 0;
            int Count2 = lv1_soul_list.Count;
            while (j < Count2)
            {
                soul.SoulTypePair soulTypePair = lv1_soul_list[j];
                soulLv1List.Add((int)soulTypePair.soul_type, soulTypePair.quantity);
                j++;
            }
            // Afterwards, keys 0 to 5 are always present, with 0 for each type the server omitted.
            // A reply holding only types 1 and 4 still leaves keys 0, 2, 3 and 5 at zero. Case 18
            // indexes this dictionary directly, so the padding keeps those lookups from failing.
            if (!soulLv1List.ContainsKey(0))
            {
                soulLv1List.Add(0, 0uL);
            }
            if (!soulLv1List.ContainsKey(1))
            {
                soulLv1List.Add(1, 0uL);
            }
            if (!soulLv1List.ContainsKey(2))
            {
                soulLv1List.Add(2, 0uL);
            }
            if (!soulLv1List.ContainsKey(3))
            {
                soulLv1List.Add(3, 0uL);
            }
            if (!soulLv1List.ContainsKey(4))
            {
                soulLv1List.Add(4, 0uL);
            }
            if (!soulLv1List.ContainsKey(5))
            {
                soulLv1List.Add(5, 0uL);
            }
            if (null != request.onSucCallBack)
            {
                request.onSucCallBack(null);
            }
			break;
		}
		case 18:
        {
            relic.ExchangeRes exchangeRes = ProtoBuf.Serializer.Deserialize<relic.ExchangeRes>(stream);
            soulPieceQuantity = exchangeRes.soul_piece_qty;
            soul.SoulTypePair lv1_soul_qty = exchangeRes.lv1_soul_qty;
            // The old quantity is read before the overwrite so that the toast can show the gain: 3
            // before and 8 after gives 5. This needs a case 16 reply to have filled soulLv1List
            // first. The callback runs before the toast is built.
            ulong oldQuantity = soulLv1List[(int)lv1_soul_qty.soul_type];
            soulLv1List[(int)lv1_soul_qty.soul_type] = lv1_soul_qty.quantity;
            if (null != request.onSucCallBack)
            {
                request.onSucCallBack(null);
            }
            // The soul name is translated at level 1, to match the level-1 list being updated.
            string key = global::SoulProxy.GetSoulTranslationPrefix((int)lv1_soul_qty.soul_type) + "name";
            string soulName = PrivetorUtilities.DI18n.T(key, new Dictionary<string, object>
            {
                {
                    "level",
                    "1"
                }
            });
            ulong gainedQuantity = lv1_soul_qty.quantity - oldQuantity;
            string exchangeToast = PrivetorUtilities.DI18n.T("alliancerelic.exchange_successful.toaster", new Dictionary<string, object>
            {
                {
                    "item",
                    soulName
                },
                {
                    "number",
                    gainedQuantity.ToString()
                }
            });
            ToasterProxy.ShowToaster(exchangeToast, "toaster_i");
			break;
		}
		}
	}

	/// <summary>
	/// Returns without doing anything when no proxy is registered or the player's alliance has no
	/// base. If the Grotto building is not cached yet, the base detail is fetched first and the
	/// dialog is shown from that fetch's success callback; otherwise it is shown at once. The
	/// loading overlay is switched on before each request and off on each failure path.
	/// </summary>
	public static void JumpToAllianceGrotto(int grottoIndex)
	{
		if (null == GrottoProxy.Instance)
		{
			return;
		}
		if (null == PlayerProxy.Instance.PlayerVO.alliance || !PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base)
		{
			return;
		}
		BuildingVO building = AllianceBaseProxy.Instance.GetBuildingVO("Grotto");
		global::System.Action showDialogAction = delegate()
		{
			// Looks the building up again, because the detail fetch may have filled it after the
			// first lookup returned null.
			if (null == building)
			{
				building = AllianceBaseProxy.Instance.GetBuildingVO("Grotto");
			}
			MainContainer.Instance.screenLoading.Visible = true;
			GrottoProxy.Instance.RequireMyExplore(delegate(object obj)
			{
				global::GrottoVO.GrottoRequestVO grottoRequestVO = new global::GrottoVO.GrottoRequestVO();
				grottoRequestVO.building = building;
				grottoRequestVO.index = grottoIndex;
				global::DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as global::DialogsProxy;
				dialogsProxy.OpenDialog("allianceGrotto", grottoRequestVO, false);
				// The overlay stays visible when the dialog opens at index 3 while SoulLv1List has
				// not been loaded. In every other case it is hidden here.
				if (grottoRequestVO.index != 3 || null != GrottoProxy.Instance.SoulLv1List)
				{
					MainContainer.Instance.screenLoading.Visible = false;
				}
			}, delegate()
			{
				MainContainer.Instance.screenLoading.Visible = false;
			}, true, false, false);
		};
		if (null == building)
		{
			MainContainer.Instance.screenLoading.Visible = true;
			AllianceBaseProxy.Instance.GetAllianceBaseDetailInfo(PlayerProxy.Instance.PlayerVO.alliance.id, delegate(AllianceBaseDetailResponseVO response)
			{
				showDialogAction.Invoke();
			}, false, delegate(ErrorVO errorVO)
			{
				MainContainer.Instance.screenLoading.Visible = false;
			}, false);
		}
		else
		{
			showDialogAction.Invoke();
		}
	}

	/// <summary>
	/// Drops the soul and ally lists so that the next replies rebuild them. Status, curExplore and
	/// the other fields are kept.
	/// </summary>
	public void ClearData()
	{
		soulLv1List = null;
		allyExploreList = null;
	}

	/// <summary>
	/// Resets only the cached Instance, so the next Instance access looks the proxy up in the
	/// facade again.
	/// </summary>
	public new static void Clear()
	{
		_instance = null;
	}
}
