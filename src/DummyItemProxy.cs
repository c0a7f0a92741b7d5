/*
 * Fetches dummy-item event data from the game server through DServerConnection, keeps the latest
 * results in properties, and broadcasts them as PureMVC notifications for views to pick up. Each
 * request method builds a relative path, ignores any response whose success flag is false, stores
 * the payload and then notifies; the realm rank request instead hands its result to an optional
 * callback. A trade-in post copies the returned items, units, resources, jobs and dragon feed into
 * the player and city state, refreshes the player info on CurrentEvent, and notifies with the
 * matching trade-in entry. Static helpers turn a reward entry's type and name into an icon, an
 * owned count and a display name. The nested classes give the shape of each response.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using PrivetorUtilities;

public class DummyItemProxy : Proxy
{
    /// <summary>
    /// Hides the base NAME constant; its value matches the name passed to the base constructor, so
    /// a lookup by DummyItemProxy.NAME and the proxy's own name agree.
    /// </summary>
    public new const string NAME = "DummyItemProxy";
    static Dictionary<string, int> tradeIn_pos;

    public DummyItemProxy() : base("DummyItemProxy")
    {

    }

    /// <summary>
    /// Auto property, null until a successful RequestEventList stores the server's list.
    /// </summary>
    public List<DummyItemResponseVO.DummyItemEventVO> EventList { get; set; }
    /// <summary>
    /// Never assigned in this class, yet UpdateTradeIn and GetTradeInVO read it, so a caller must
    /// set it before a trade-in response arrives.
    /// </summary>
    public DummyItemResponseVO.DummyItemEventVO CurrentEvent { get; set; }

    public bool HasDummyItemEvents {get;set;}



    public void RequestEventList()
    {
        string url = "dummy_items.json";

        // EventList changes only inside this callback and only on success; a failed response keeps
        // the previous list and sends no notification.
        DServerConnection.instance.Get<DummyItemResponseVO>(url, response =>
        {
            if (!response.result.success)
                return;

            EventList = response.result.event_list;

            SendNotification("dummyitemeventlist", EventList);
        });
    }


    public List<RewardResponseVO.RewardVO> Reward { get; set; }

    public void RequestReward(int eventid)
    {
        // For eventid 12 the path becomes dummy_items/12/rewards.json.
        string url = "dummy_items/"+eventid+"/rewards.json";
        DServerConnection.instance.Get<RewardResponseVO>(url, response =>
        {
            if (!response.result.success)
                return;

            Reward = response.result.rewards;

            SendNotification("dummyitemeventrewards", Reward);
        });
    }


    /// <summary>
    /// Written by both RequestRankList and RequestRealmRankList, so it holds whichever successful
    /// rank response was stored last.
    /// </summary>
    public RankResponseVO.Result RankResponse { get; set; }
    
    public void RequestRankList(int eventid)
    {
        string url = "dummy_items/"+eventid+"/rank_list.json";
        DServerConnection.instance.Get<RankResponseVO>(url, response =>
        {
            if (!response.result.success)
                return;

            RankResponse = response.result;

            SendNotification("dummyitemranklist", RankResponse);
        });
    }

    /// <summary>
    /// Sends no notification; the result reaches the caller only through callback, which is skipped
    /// when it is null or when the response reports failure.
    /// </summary>
    public void RequestRealmRankList(Action<RankResponseVO.Result> callback = null)
    {
        // Unlike the other paths, this one has no event id and no .json suffix.
        var url = "dummy_items/exclusive_realm_rank_list";
        DServerConnection.instance.Get<RankResponseVO>(url, response =>
        {
            if (!response.result.success)
                return;

            RankResponse = response.result;
            if (callback != null)
                callback(RankResponse);
        });
    }


    public void UpdateTradeIn(int eventid, int tradeinid)
    {
        string url = "dummy_items/trade_in.json";

        // The event and trade-in ids travel as string key/value pairs in the post.
        Dictionary<string, string> pairs = new Dictionary<string, string>();
        pairs.Add("event_id", eventid.ToString());
        pairs.Add("trade_in_id", tradeinid.ToString());

        DServerConnection.instance.Post<TradeInResponseVO>(url, pairs, response =>
        {
            if (!response.result.success)
                return;
            

            // Each slice of player and city state is replaced only when the response carries it; a
            // null field leaves the current value as it was.
            if( response.result.items != null )
                PlayerProxy.Instance.PlayerVO.UpdateItems(response.result.items);

            if (response.result.units != null)
                CityProxy.instance.City.units = response.result.units;

            if (response.result.resources != null )
                CityProxy.instance.City.resources = response.result.resources;

            if (response.result.jobs != null )
                CityProxy.GetInstance().City.jobs = response.result.jobs;

            if(response.result.dragonfeed != null)
            {
                // Dragon feed counts go through the feed proxy's SeedPostLoginFood rather than
                // being assigned directly.
                var dragonFeedProxy = Facade.RetrieveProxy(DragonFeedProxy.NAME) as DragonFeedProxy;
                dragonFeedProxy.SeedPostLoginFood(response.result.dragonfeed);
            }

            // Refreshes the remaining times, rank and points of the current event; CurrentEvent
            // must be non-null at this point.
            CurrentEvent.dummy_item_player_info = response.result.dummy_item_player_info;

            // The payload is the trade-in entry from CurrentEvent with this id, or null when the
            // list has no such id.
            SendNotification("dummyitemtradein", GetTradeInVO(tradeinid));

            return;

        }, dontCache: true, dontShowCover: true);
    }
    /// <summary>
    /// Linear search of CurrentEvent.trade_in_list; the first entry with a matching id wins, and
    /// null comes back when none matches.
    /// </summary>
    DummyItemResponseVO.TradeInInfoVO GetTradeInVO(int tradein_id)
    {

        foreach (var item in CurrentEvent.trade_in_list)
        {
            if (item.id == tradein_id)
            {
                return item;
            }
        }

        return null;
    }



    //used to determine the 'idx' for NO.idx dummy item
    public static int GetDummyItemPos(int count, int idx)
    {
        // Returns idx unchanged whatever count is, so (5, 2) gives 2.
        return idx;
    }

    /// <summary>
    /// Overload for callers that need no display name; the name is written into a local and
    /// discarded.
    /// </summary>
    public static bool GetDummyItemDesc(string itemName, string itemType, ref string iconName, ref long count)
    {
        string displayname = string.Empty;
        return GetDummyItemDesc(itemName, itemType, ref iconName, ref count, ref displayname);
    }

    /// <summary>
    /// Returns true for the five handled types and false for any other itemType, in which case the
    /// ref arguments keep the caller's values.
    /// </summary>
    public static bool GetDummyItemDesc(string itemName, string itemType, ref string iconName, ref long count, ref string displayName)
    {
        switch(itemType)
        {
            case "item":
            {
                ItemManifestVO imanifest = null;
                imanifest = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(itemName);
                // A name missing from the manifest leaves the ref values as passed, yet the method
                // still returns true.
                if (imanifest != null)
                {
                    iconName = imanifest.icon;
                    count = PlayerProxy.Instance.PlayerVO.GetItemQuantity(itemName);
                    displayName = imanifest.title;
                }
                return true;

            }
                
            case "ruby":
            {
                iconName = "ruby_item";
                count = PlayerProxy.Instance.PlayerVO.rubies;
                displayName = DI18n.T("items.ruby.name");
                return true;
            }
                

            case "troop":
            {
                //icon pic same as troop name
                iconName = itemName.ToLower();
                count = CityProxy.instance.City.GetTroopNum(itemName);
                // The localization key uses the lower-cased name, so Archer gives
                // troops.archer.name.
                displayName = DI18n.T("troops." + itemName.ToLower() + ".name");
                return true;
            }

            case "resource":
            {
                iconName = itemName.ToLower();
                // The dictionary indexer throws KeyNotFoundException when the lower-cased name is
                // not a key in resources.
                count = CityProxy.instance.CityResources.resources[itemName.ToLower()];
                displayName = DI18n.T("common." + itemName.ToLower());
                return true;
            }

            case "dragonfeed":
            {
                var dragonFeedProxy = ApplicationFacade.Instance.RetrieveProxy(DragonFeedProxy.NAME) as DragonFeedProxy;
                // itemName holds a 1-based index into FoodList, so "1" reads FoodList[0];
                // int.Parse throws on a non-numeric name.
                DragonFoodVO food = dragonFeedProxy.FoodList[int.Parse(itemName)-1];
                iconName = food.Icon;
                count = food.Num;
                displayName = food.Name;

                return true;
            }
               
            
        }

        return false;
    }


    /// <summary>
    /// A player's progress in one event; the event, rank and trade-in responses all carry this same
    /// type.
    /// </summary>
    public class DummyItemPlayerInfo
    {
        public Dictionary<string, int> remain_times;
        public int rank;
        public int point;
    }


    /// <summary>
    /// Shape of the event list response; RequestEventList reads result.success before it uses
    /// anything else.
    /// </summary>
    public class DummyItemResponseVO
    {
        public Result result;

        
        public class DummyInfoVO
        {
            public string ext_type;
            public string item_name;
            public string desc;
            public int points;

            public override string ToString()
            {
                string str = string.Format("DummyInfoVO: item_name = {0}, item_type = {1}, points = {2}", item_name, desc, points);
                return str;
            }
        }


        public class TradeInInfoVO
        {
            public int id;
            public List<ItemInfo> request_items;
            public List<ItemInfo> target_items;
            public int duration;
            public int times;

            public override string ToString()
            {
                // The times field is printed under the remain_times label.
                string str = string.Format("TradeInInfoVO: id = {0}, duration = {1}, remain_times = {2}", id, duration, times);
                str += "request_item:\n";
                // Throws NullReferenceException when request_items or target_items is null.
                foreach (var req in request_items)
                {
                    str += string.Format("item type = {0}, itme name = {1}, item count = {2}\n", req.type, req.name, req.amount);
                }

                str += "target_item:\n";
                foreach (var tar in target_items)
                {
                    str += string.Format("item type = {0}, itme name = {1}, item count = {2}\n", tar.type, tar.name, tar.amount);
                }

                return str;
            }
        }


        public class DummyItemEventVO
        {
            public int id;
            public int begin_at;
            public int end_at;
            public string title;
            public string desc;
            public string icon;
            public List<DummyInfoVO> dummy_list;
            public List<TradeInInfoVO> trade_in_list;

            public DummyItemPlayerInfo dummy_item_player_info;

            
            public override string ToString()
            {
                // Placeholder {5} takes begin_at, the last argument, so the text reads id,
                // begin_at, end_at in that order.
                string str = string.Format("DummyItemEventVO: id = {0}, begin_at = {5}, end_at = {1}, title = {2}, desc = {3}, icon = {4}", id, end_at, title, desc, icon,begin_at);
                str += "dummy_list:\n";
                foreach (var info in dummy_list)
                {
                    str += info.ToString();
                }

                str += "trade_in_list:\n";
                foreach (var info in trade_in_list)
                {
                    str += info.ToString();
                }

                return str;
            }
        }

        /// <summary>
        /// Type, name and amount of one item that a trade-in asks for or gives.
        /// </summary>
        public class ItemInfo
        {
            public string type;
            public string name;
            public int amount;
        }
        
        public class Result
        {
            public bool success;
            public List<DummyItemEventVO> event_list;
        }

    }




    //response for vo defined for reward
    public class RewardResponseVO
    {
        public Result result;

        public class RewardVO
        {
            /// <summary>
            /// Inclusive-looking rank band the reward covers; its meaning depends on how the server
            /// fills min_rank and max_rank.
            /// </summary>
            public int min_rank;
            public int max_rank;
            /// <summary>
            /// Keyed by item name; ToString prints each value under an id label.
            /// </summary>
            public Dictionary<string, int> items;

            public override string ToString()
            {
                string str = string.Format("RewardVO: min_rank = {0}, max_rank = {1}", min_rank, max_rank);
                str += "items:\n";
                foreach (var item in items)
                {
                    str += string.Format("  item name = {0}, itme id = {1}\n", item.Key, item.Value);
                }

                return str;
            }
        }

        public class Result
        {
            public bool success;
            public List<RewardVO> rewards;
        }

    }



    //response for vo defined for rank
    public class RankResponseVO
    {
        public Result result;

        public class RankVO
        {
            public int id;
            public string name;
            public string alliance_name;
            public int rank;
            public int point;

            public override string ToString()
            {
                string str = string.Format("RankVO: id = {0}, name = {1}, alliance_name = {2}, rank = {3}, point = {4}", id, name, alliance_name,rank,point);
                return str;
            }
        }

        public class Result
        {
            public bool success;
            public List<RankVO> rank_list;
            /// <summary>
            /// Carries the player's own info alongside the ranked list.
            /// </summary>
            public DummyItemPlayerInfo dummy_item_player_info;
            
            
        }

    }


    /// <summary>
    /// Only this response derives from BaseVO; its Result lists the state slices that UpdateTradeIn
    /// copies back.
    /// </summary>
    public class TradeInResponseVO : BaseVO
    {
        public Result result;

        public class Result
        {
            public bool success;
            public DummyItemPlayerInfo dummy_item_player_info;
            public Dictionary<string, int> units;
            public Dictionary<string, long> resources;

            public Dictionary<string, int> items;
            public List<JobVO> jobs;
            /// <summary>
            /// Handed whole to DragonFeedProxy.SeedPostLoginFood, with integer keys and values.
            /// </summary>
            public Dictionary<int,int> dragonfeed;
        }
    }
}
