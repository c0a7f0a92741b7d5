/*
 * Keeps the current minigame event for PureMVC listeners, loads it from the server, and plays it.
 * A retrieval first clears the stored event, then sends a GET. A successful reply goes through
 * SeedGameEventData, which turns server data into an event VO and can post "minigameEventUpdated".
 * PlayGame sends a PUT with a multiplay flag, updates the player's items from the reply and builds
 * a result VO. UpdateTime is meant to be called repeatedly: it drops an expired event and, after a
 * countdown of calls, fetches the next one. The protected generic overloads let subclasses swap in
 * their own VO and response types.
 */
using PureMVC.Patterns;
using PrivetorUtilities;
using System;
using System.Collections.Generic;


public class MinigameProxy : Proxy {
    public const string NAME = "minigame";

    /// <summary>
    /// Counts UpdateTime calls, not time units, between an event's expiry and the next
    /// RetrieveCurrentEvent.
    /// </summary>
    private const int REFRESH_DELAY = 30;

    private MinigameEventVO currentEvent;
    private APIUrls apiUrlsValues;
    /// <summary>
    /// -1 means no refresh is pending, a positive value is counted down once per UpdateTime call,
    /// and 0 fires a retrieval on the next call.
    /// </summary>
    private int refreshCountdown = -1;
    

    /// <summary>
    /// Without an explicit URL set, the private default paths under "mini_games/" are used.
    /// </summary>
    public MinigameProxy(string name = NAME, APIUrls apiUrlsValues = null) : base(name) {
        if (apiUrlsValues == null) {
            apiUrlsValues = new MinigameAPIURLs();
        }
        this.apiUrlsValues = apiUrlsValues;
    }

    public MinigameEventVO CurrentEvent {
        get { return currentEvent; }
    }

    /// <summary>
    /// Null data clears the event. The notification body is the new event, which can be null, and
    /// the proxy name is passed as the notification type.
    /// </summary>
    public void RefreshCurrentEventData(CurrentEventServerData data, bool sendUpdateNotification = true) {
        currentEvent = (data != null) ? SeedGameEventData(data) : null;

        if (sendUpdateNotification) {
            SendNotification("minigameEventUpdated", currentEvent, this.ProxyName);
        }
    }

    protected virtual MinigameEventVO SeedGameEventData(CurrentEventServerData data) {
        return SeedGameEventData<MinigameEventVO>(data);
    }

    /// <summary>
    /// Every seeded event gets ShowInCity set to true, because the server's show_city_view flag is
    /// not read. Items always becomes a list, which is empty when data.items is null.
    /// </summary>
    protected TGAME_EVENT_VO SeedGameEventData<TGAME_EVENT_VO>(CurrentEventServerData data) where TGAME_EVENT_VO : MinigameEventVO, new() {
        TGAME_EVENT_VO eventVO = new TGAME_EVENT_VO {
            Title = data.title.T(),
            Description = data.desc.T(),
            Avatar = data.avatar,
            TokenCost = data.tickets,
            RubiesCost = data.rubies,
            MultiplayRubiesCost = data.multiplay_rubies,
            MultiplayTokenCost = data.multiplay_tickets,
            EndTime = data.end_at.FromUnixTime(),
            IsFreePlay = data.free_play,
            ShowInCity = true
        };

        ServerPrize[] serverPrizes = data.items;
        eventVO.Items = ConvertServerPrizesToMinigameItemList(serverPrizes);

        return eventVO;
    }

    /// <summary>
    /// Only prizes of type "item" are resolved through the items manifest. Any other type gets a
    /// new manifest that carries just the name. In both cases MinigameType is written onto the
    /// manifest object that ends up in the result.
    /// </summary>
    private IList<MinigameItemVO> ConvertServerPrizesToMinigameItemList(IList<ServerPrize> serverPrizes) {
        List<MinigameItemVO> minigameItems = new List<MinigameItemVO>();
        if (serverPrizes != null) {
            foreach (ServerPrize serverPrize in serverPrizes) {
                string itemName = serverPrize.item_name;
                string prizeType = serverPrize.type;
                ItemManifestVO itemManifest = (prizeType == "item") ? ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(itemName) : new ItemManifestVO {name = itemName};
                itemManifest.MinigameType = prizeType;

                MinigameItemVO minigameItem = new MinigameItemVO();

                minigameItem.item = itemManifest;
                minigameItem.type = prizeType;
                minigameItem.quantity = serverPrize.quantity;
                minigameItem.position = serverPrize.position;

                minigameItems.Add(minigameItem);
            }
        }

        return minigameItems;
    }

    /// <summary>
    /// Reads protoItemsByName directly, unlike the converter above, which goes through
    /// GetItemManifestByName on the manifest VO.
    /// </summary>
    protected ItemManifestVO GetItemManifestByName(string itemName) {
        return ItemsManifestProxy.itemsManifestVO.protoItemsByName[itemName];
    }

    /// <summary>
    /// Any request failure clears the event and always posts the update notification.
    /// </summary>
    private void OnRequestError(ErrorVO vo) {
        RefreshCurrentEventData(null);
    }

    #region Retrieve Game Event

    /// <summary>
    /// Notifies listeners and shows no loading indicator, whereas RetrieveCurrentGame stays silent
    /// and shows the indicator.
    /// </summary>
    public void RetrieveCurrentEvent(Action<MinigameEventVO> onComplete = null) {
        RetrieveInfo(this.APIUrlsValues.RetrieveCurrentEvent, sendUpdateNotification : true, showLoading : false, onComplete : onComplete);
    }

    public void RetrieveCurrentGame(Action<MinigameEventVO> onComplete = null) {
        RetrieveInfo(this.APIUrlsValues.RetrieveCurrentGame, sendUpdateNotification : false, showLoading : true, onComplete : onComplete);
    }

    protected virtual void RetrieveInfo(string apiURL, bool sendUpdateNotification, bool showLoading, Action<MinigameEventVO> onComplete = null) {
        RetrieveInfo<ServerCurrentEventResponse>(apiURL, sendUpdateNotification, showLoading, onComplete);
    }

    protected void RetrieveInfo<TSERVER_RESPONSE>(string apiURL, bool sendUpdateNotification, bool showLoading, Action<MinigameEventVO> onComplete = null) where TSERVER_RESPONSE : IServerCurrentEventResponse {
        // Clearing first means the previous event is gone while the request is in flight. When
        // notifications are off, this clear is silent too.
        RefreshCurrentEventData(null, sendUpdateNotification);
        Action<TSERVER_RESPONSE> successCallback = delegate (TSERVER_RESPONSE response) {
            RefreshCurrentEventData(response.EventData, sendUpdateNotification);
            if (onComplete != null) {
                // The callback gets the freshly seeded event. On error, onComplete is never
                // called.
                onComplete(this.currentEvent);
            }
        };
        DServerConnection.instance.Get(apiURL, successCallback, new ErrorCallBack(OnRequestError), showLoading: showLoading);
    }

    /// <summary>
    /// Lets response classes with different JSON shapes hand the event data to RetrieveInfo.
    /// </summary>
    protected interface IServerCurrentEventResponse {
        CurrentEventServerData EventData { get; }
    }
    #endregion

    #region Play Game

    public virtual void PlayGame(Action<MinigamePlayResultVO> onComplete = null, bool isMultiplay = false) {
        PlayGame<ServerPlayGameResponse>(onComplete, isMultiplay);
    }

    /// <summary>
    /// On success, the player's items are updated before the result VO is built. This relies on a
    /// PlayerProxy being registered under the name "PlayerProxy".
    /// </summary>
    protected void PlayGame<TServerResponse>(Action<MinigamePlayResultVO> onComplete = null, bool isMultiplay = false) where TServerResponse : IServerPlayGameResponse {
        Action<TServerResponse> successCallback = delegate (TServerResponse response) {
            ServerPlayGameResult serverPlayGameResult = response.Result;

            // update player items
            PlayerProxy playerProxy = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
            playerProxy.PlayerVO.UpdateItems(serverPlayGameResult.items);

            MinigamePlayResultVO minigamePlayResult = SeedPlayResult(serverPlayGameResult);
            if (onComplete != null) {
                onComplete(minigamePlayResult);
            }
        };

        // Failure clears the current event and then calls onComplete with null so callers can tell
        // it failed.
        ErrorCallBack errorCallback = delegate (ErrorVO obj) {
            OnRequestError(obj);
            if (onComplete != null) {
                onComplete(null);
            }
        };

        // bool.ToString gives "True" or "False", so the value is lowercased to send "true" or
        // "false".
        Dictionary<string, string> data = new Dictionary<string, string> {{"multiplay", isMultiplay.ToString().ToLower()}};
        DServerConnection.instance.Put(APIUrlsValues.PlayGame, data, successCallback, errorCallback, showLoading: true);
    }

    protected virtual MinigamePlayResultVO SeedPlayResult(ServerPlayGameResult serverResult) {
        return SeedPlayResult<MinigamePlayResultVO>(serverResult);
    }

    /// <summary>
    /// Expects at least one multiplay reward. The won index is the first reward's position, for
    /// example position 4 gives WonItemIndex 4, and all rewards are converted into
    /// MultiplayRewards.
    /// </summary>
    protected TResultVO SeedPlayResult<TResultVO>(ServerPlayGameResult serverResult) where TResultVO : MinigamePlayResultVO, new() {
        ServerPrize serverPrize = serverResult.multiplay_rewards[0];
        int wonItemIndex = serverPrize.position;
        IList<MinigameItemVO> multiplayRewards = this.ConvertServerPrizesToMinigameItemList(serverResult.multiplay_rewards);

        TResultVO resultVO = new TResultVO {
            WonItemIndex = wonItemIndex,
            MultiplayRewards = multiplayRewards
        };

        return resultVO;
    }

    protected interface IServerPlayGameResponse {
        ServerPlayGameResult Result{ get; }
    }

    #endregion

    /// <summary>
    /// Suppose the event has ended. That call clears it and sets the countdown to 30, which the
    /// same call then lowers to 29. The next 29 calls bring it to 0, and the call after that
    /// retrieves a new event and resets the countdown to -1.
    /// </summary>
    public void UpdateTime(DateTime currentServerTime) {
        if (this.CurrentEvent != null) {
            if ((this.CurrentEvent.EndTime - currentServerTime).TotalSeconds <= 0) {
                this.RefreshCurrentEventData(null);
                this.refreshCountdown = REFRESH_DELAY;
            }
        }

        // This check runs after the expiry block, so the countdown is lowered in the same call
        // that started it.
        if (this.refreshCountdown > 0) {
            this.refreshCountdown = this.refreshCountdown - 1;
        } else if (refreshCountdown == 0) {
            this.RetrieveCurrentEvent ();
            this.refreshCountdown = -1;
        }
    }

    #region API URL

    public APIUrls APIUrlsValues {
        get { return apiUrlsValues; }
    }

    /// <summary>
    /// Holds relative endpoint paths that DServerConnection resolves.
    /// </summary>
    public class APIUrls {
        public string RetrieveCurrentEvent;
        public string RetrieveCurrentGame;
        public string PlayGame;
    }

    private class MinigameAPIURLs : APIUrls {
        public MinigameAPIURLs() {
            RetrieveCurrentEvent = "mini_games/info";
            RetrieveCurrentGame = "mini_games/new_game";
            PlayGame = "mini_games/play_game";
        }
    }

    #endregion

    #region Class/Structs

    public class ServerPrize
    {
        public string type;
        public string item_name;
        public int quantity;
        /// <summary>
        /// Stays -1 when the server sends no position.
        /// </summary>
        public int position = -1;
    }

    public class CurrentEventServerData
    {
        public string title;
        public string desc;
        public string avatar;
        public int rubies;
        public int tickets;
        public int multiplay_rubies;
        public int multiplay_tickets;
        /// <summary>
        /// Converted with FromUnixTime into the event's EndTime.
        /// </summary>
        public int end_at;
        public bool show_chorme;
        public bool show_city_view;
        public bool free_play;
        public ServerPrize[] items;
    }

    public class ServerCurrentEventResponse : BaseVO, IServerCurrentEventResponse {
        public Result result;
        public class Result
        {
            public CurrentEventServerData mini_game;
        }

        /// <summary>
        /// Unwraps the nested result.mini_game node.
        /// </summary>
        public CurrentEventServerData EventData { get { return result.mini_game; } }
    }

    protected class ServerPlayGameResponse : BaseVO, IServerPlayGameResponse {
        public ResultNode result;
        public class ResultNode {
            public bool success;
            public ServerPlayGameResult mini_game;
        }

        public ServerPlayGameResult Result { get { return this.result.mini_game; } }
    }

    protected class ServerPlayGameResult {
        public ServerPrize reward;
        public IList<ServerPrize> multiplay_rewards;
        /// <summary>
        /// Passed unchanged to PlayerVO.UpdateItems after a play.
        /// </summary>
        public Dictionary<string, int> items;
    }

    #endregion
}
