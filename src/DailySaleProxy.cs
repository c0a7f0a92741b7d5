/*
 * Keeps the state of the daily and special sale events. The item lists come from an HTTP request;
 * per-item purchase counts, request times and sale ids come from protobuf socket messages.
 * GetAllSaleInfo shows a loading screen, fetches the item lists, then sends the two socket queries
 * built by GetMyDefault and GetMySpecial. HandleDailySaleRespone receives socket replies by
 * function code (0 for a status query, 2 for a purchase), updates the matching dictionary and
 * calls the request's success callback. Purchases also update the player's item count and rubies
 * and may show a toaster.
 */
using System;
using PureMVC.Patterns;
using System.Collections.Generic;
using PrivetorUtilities;
public class DailySaleProxy : Proxy {
    public new const string NAME = "dailysaleproxy";
    private static DailySaleProxy _instance;
    
    public List<DailySaleItemVO> daily;
    public List<DailySaleItemVO> special;
    private int waitToFreshSeconds;

    public long defaultReqAt;
    private long defaultCurrentDailySaleId;
    private Dictionary<string, uint> defaultItemTimesList;

    public long specialReqAt;
    private long specialDailySaleId;
    private Dictionary<string, uint> specialItemTimesList;
    /// <summary>
    /// Starts at int.MaxValue so the special event counts as open until the server sends an end
    /// time.
    /// </summary>
    public long specialEndAt = 2147483647;

    public DailySaleProxy() : base(NAME) {
        defaultItemTimesList = new Dictionary<string, uint>();
        specialItemTimesList = new Dictionary<string, uint>();
    }

    /// <summary>
    /// Looks the proxy up once from the facade and caches it; Clear resets the cache so the next
    /// access looks it up again.
    /// </summary>
    public static DailySaleProxy Instance {
        get {
            if (_instance == null) {
                _instance = ApplicationFacade.Instance.RetrieveProxy(NAME) as DailySaleProxy;
            }
            return _instance;
        }
    }

    public int WaitToFreshSeconds {
        get {
            return waitToFreshSeconds;
        }

        set {
            waitToFreshSeconds = value;
        }
    }

    public long DefaultCurrentDailySaleId {
        get {
            return defaultCurrentDailySaleId;
        }
    }

    public long SpecialDailySaleId {
        get {
            return specialDailySaleId;
        }
    }

    /// <summary>
    /// Returns 0 for an item with no recorded purchases, since TryGetValue leaves times at its
    /// default on a miss.
    /// </summary>
    public uint GetDefaultAlreadyPurchaseTimes(string item) {
        uint times = 0;
        defaultItemTimesList.TryGetValue(item, out times);
        return times;
    }

    public uint GetSpecialAlreadyPurchaseTimes(string item) {
        uint times = 0;
        specialItemTimesList.TryGetValue(item, out times);
        return times;
    }

    public void GetAllSaleInfo(SocketRequestVO.OnSucCallBack callBack, SocketRequestVO.OnFailCallBack failCallBack = null) {
        // Counts successes across three steps: the HTTP list request and the two socket queries.
        // The caller's callback runs and the loading screen closes only on the third. The object
        // passed on is whatever that last success delivered, which the socket handler sends as
        // null.
        int index = 0;
        SocketRequestVO.OnSucCallBack mySucCallBack = (System.Object obj) => {
            index++;
            if (index == 3) {
                if (callBack != null) {
                    callBack(obj);
                }
                MainContainer.Instance.screenLoading.Visible = false; //Need close loading view
            }
        };

        // Each failing step calls this on its own, forwarding to the caller's fail callback and
        // hiding the loading screen.
        SocketRequestVO.OnFailCallBack failAction = delegate () {
            if (failCallBack != null) {
                failCallBack();
            }
            MainContainer.Instance.screenLoading.Visible = false;
        };

        MainContainer.Instance.screenLoading.Visible = true;
        DServerConnection.instance.SendRequest<DailySaleItemListResponse>("daily_sale_events/get_sale_event", null, DRequestMethodType.GET, delegate (DailySaleItemListResponse response) {
            if (response == null) {
                failAction();
                return;
            }
            // Counts the list request as the first of the three successes before the socket
            // queries are sent.
            mySucCallBack(null);
            daily = response.daily ?? new List<DailySaleItemVO>();
            special = response.special ?? new List<DailySaleItemVO>();
            // An end time already earlier than the server clock means the special event is over,
            // so its items are dropped and specialEndAt becomes 0.
            specialEndAt = response.end_at;
            if (specialEndAt < ApplicationVO.CurrentServerTime) {
                special.Clear();
                specialEndAt = 0;
            }


            // Only the first query passes popuDisconnected as true. Neither query shows its own
            // loading indicator, because GetAllSaleInfo manages the loading screen.
            GetMyDefault(mySucCallBack, failAction, true, false);
            GetMySpecial(mySucCallBack, failAction, false, false);

        }, delegate (ErrorVO vo) {
            failAction();
        }, false, true, false, true);
    }
    
    /// <summary>
    /// Sends function code 0 with event type DEFAULT. The reply is handled in
    /// HandleDailySaleRespone, not returned here.
    /// </summary>
    public void GetMyDefault(SocketRequestVO.OnSucCallBack sucCallBack, SocketRequestVO.OnFailCallBack failCallBack, bool popuDisconnected, bool showLoading) {
        daily_sale.MyReq req = new daily_sale.MyReq();
        req.event_type = daily_sale.EventType.DEFAULT;
        MainContainer.Instance.socket.SendProtobufRequest((int)fc.DAILY_SALE, 0, req, sucCallBack, failCallBack, popuDisconnected, showLoading, false);
    }

    /// <summary>
    /// Same query as GetMyDefault but for the SPECIAL event; both replies share function code 0 and
    /// are told apart by the echoed event type.
    /// </summary>
    public void GetMySpecial(SocketRequestVO.OnSucCallBack sucCallBack, SocketRequestVO.OnFailCallBack failCallBack, bool popuDisconnected, bool showLoading) {
        daily_sale.MyReq req = new daily_sale.MyReq();
        req.event_type = daily_sale.EventType.SPECIAL;
        MainContainer.Instance.socket.SendProtobufRequest((int)fc.DAILY_SALE, 0, req, sucCallBack, failCallBack, popuDisconnected, showLoading, false);
    }

    /// <summary>
    /// Sends function code 2 with the event type taken from the argument, so BuyDefault and
    /// BuySpecial build identical requests. The reply is routed by the event type it echoes back.
    /// No fail callback is passed.
    /// </summary>
    public void BuyDefault(daily_sale.EventType type, string item, uint salePrice, SocketRequestVO.OnSucCallBack sucCallBack, bool popuDisconnected = true, bool showLoading = true) {
        daily_sale.BuyReq req = new daily_sale.BuyReq();
        req.event_type = type;
        req.item = item;
        req.sale_price = salePrice;
        MainContainer.Instance.socket.SendProtobufRequest((int)fc.DAILY_SALE, 2, req, sucCallBack, null, popuDisconnected, showLoading, false);
    }

    public void BuySpecial(daily_sale.EventType type, string item, uint salePrice, SocketRequestVO.OnSucCallBack sucCallBack, bool popuDisconnected = true, bool showLoading = true) {
        daily_sale.BuyReq req = new daily_sale.BuyReq();
        req.event_type = type;
        req.item = item;
        req.sale_price = salePrice;
        MainContainer.Instance.socket.SendProtobufRequest((int)fc.DAILY_SALE, 2, req, sucCallBack, null, popuDisconnected, showLoading, false);
    }

    public void HandleDailySaleRespone(NetMessage message, SocketRequestVO requestVO, System.IO.MemoryStream stream) {
        switch (message.featureFunCode) {
            case 0:
                daily_sale.MyRes res = ProtoBuf.Serializer.Deserialize<daily_sale.MyRes>(stream);
                // A status reply replaces the whole purchase-count dictionary for its event type.
                // Add throws if one reply repeats an item name.
                if (res.event_type == daily_sale.EventType.DEFAULT) {
                    defaultItemTimesList.Clear();
                    defaultReqAt = res.req_at;
                    // The refresh countdown is taken only from the DEFAULT reply, counting from
                    // req_at to the end of that day.
                    waitToFreshSeconds = GetWaitToFreshRemainSeconds((int)res.req_at);
                    if (res.daily_sale != null) {
                        defaultCurrentDailySaleId = res.daily_sale.daily_sale_id;
                    } else {
                        defaultCurrentDailySaleId = 0;
                    }
                    if (res.item_times != null) {
                        for (int i = 0; i < res.item_times.Count; i++) {
                            defaultItemTimesList.Add(res.item_times[i].item, res.item_times[i].time);
                        }
                    }

                    if (requestVO.onSucCallBack != null) {
                        requestVO.onSucCallBack(null);
                    }
                } else if (res.event_type == daily_sale.EventType.SPECIAL) {
                    specialItemTimesList.Clear();
                    specialReqAt = res.req_at;
                    if (res.daily_sale != null) {
                        specialDailySaleId = res.daily_sale.daily_sale_id;
                    } else {
                        specialDailySaleId = 0;
                    }
                    if (res.item_times != null) {
                        for (int i = 0; i < res.item_times.Count; i++) {
                            specialItemTimesList.Add(res.item_times[i].item, res.item_times[i].time);
                        }
                    }
                    if (requestVO.onSucCallBack != null) {
                        requestVO.onSucCallBack(null);
                    }
                }
                break;
            case 2:
                daily_sale.BuyRes buyRes = ProtoBuf.Serializer.Deserialize<daily_sale.BuyRes>(stream);
                if (buyRes.event_type == daily_sale.EventType.DEFAULT) {
                    // A purchase reply overwrites the count for just that item, leaving the others
                    // untouched.
                    defaultItemTimesList[buyRes.item_time.item] = buyRes.item_time.time;
                } else if (buyRes.event_type == daily_sale.EventType.SPECIAL) {
                    specialItemTimesList[buyRes.item_time.item] = buyRes.item_time.time;
                }
                // The old quantity is read before UpdateItem, so the toaster shows only when the
                // owned count actually changed.
                int oldQty = PlayerProxy.Instance.PlayerVO.GetItemQuantity(buyRes.item_time.item);
                PlayerProxy.Instance.PlayerVO.UpdateItem(buyRes.item_time.item, (int)buyRes.qty);
				PlayerProxy.Instance.PlayerVO.rubies = (int)buyRes.rubies;
                ApplicationFacade.Instance.SendNotification("updateRuby");
                // The item passed to the callback and the toaster comes from the original request
                // parameter, so requestVO.param must be the BuyReq that was sent.
                daily_sale.BuyReq req = requestVO.param as daily_sale.BuyReq;
                if (requestVO.onSucCallBack != null) {
                    requestVO.onSucCallBack(req.item);
                }
                if (oldQty != (int)buyRes.qty) {
                    ShowBuyToaster(req.item);
                }
                break;
            default:
                break;
        }
    }

    private void ShowBuyToaster(string item_name) {
        ItemManifestVO item = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(item_name);
        var item_title = item.title;
        var data = new Dictionary<string, object>()
        {
                {"item_name", item_title}
        };

        ToasterProxy toaster = Facade.RetrieveProxy("toaster") as ToasterProxy;
        toaster.ShowMessage(DI18n.T("toaster.itembuy", data), "toaster_i", false);
    }

    /// <summary>
    /// Returns the seconds left until the end of the day of the given Unix time; e.g. 18:30:00
    /// gives 86400 - 64800 - 1800 - 0 = 19800. The caller passes the server's req_at cast to int.
    /// </summary>
    private int GetWaitToFreshRemainSeconds(int now) {
        DateTime nowTime = PrivetorUtilities.Utils.FromUnixTime(now);
        int dayLeftSeconds = 24 * 3600 - nowTime.Hour * 3600 - nowTime.Minute * 60 - nowTime.Second;
        return dayLeftSeconds;
    }

    /// <summary>
    /// Drops the cached instance and the loaded sale item table, so Instance looks the proxy up
    /// again and DailySaleTables.IsLoaded reports false until the CSV is read again.
    /// </summary>
    public static void Clear() {
        _instance = null;
        DailySaleTables.Clear();
    }
}
