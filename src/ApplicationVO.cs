using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

/// <summary>
/// The session state of the running game: what the server lookup, the sign-in and the post-login
/// responses carry (ApplicationProxy seeds it), the store's products, and the server clock.
/// RefreshGameCommand clears it (Clear) before signing in again.
/// </summary>
public static class ApplicationVO
{
    /// <summary>
    /// Features the manifest switches on or off by number (ManifestVO.feature_flags).
    /// </summary>
    public enum EFeatureID
    {
        SEPARATE_POWER_FROM_PLAYER_LEVEL = 1,
        WILD_PRODUCTION_CHANGE = 2,
        TROOP_TIER = 3,
        NEW_DESCRIPTION_STRING = 4,
        GLORY_POINT = 5,
        NEW_DRAGON_SKILL = 6,
        MARCH_SPEED_UP = 7,
        REDUCE_DRAGON_RECOVER_TIME = 8,
        GARRISON_LIMIT = 9,
        DRAGON_PVP_ARENA = 10,
        DRAGON_SKILL_EXP = 11,
        TROOP_RECOVERY_FLAG = 12,
    }

    private const string ServerLookupPath = "get_server";
    /// <summary>
    /// The tag of retention notifications; a body ending with it marks one (NotificationProxy).
    /// </summary>
    private const string RetentionFlag = "retention";
    private const int EsServerType = 3;
    private const string NewServerGdsGroup = "f";
    private const string HcServerGdsGroup = "h";

    #region server and session

    public static string rootServer;
    public static string apiServer;
    public static string assetServer;
    public static string logServer;
    public static string socketServer;
    public static int socketPort;
    public static bool gate_flag;
    public static int gate_port;
    public static int gate_port_new;
    public static int socketReconnectTimes;

    public static string mobileID;
    public static string sessionId;
    public static string loginToken;
    public static string access_token;
    public static long naid;
    public static int playerId;
    public static int capitalId;
    public static string realmId;
    public static string gangster;
    public static int server_type;
    public static string gds_group;
    public static string item_group;
    public static bool needMergeServer;
    public static bool hasMergeServer;
    public static bool IsWeltevelPlatform;
    public static bool facebook_connected;
    public static bool InformationBarPopup;
    public static int tournament_position;
    public static bool fte_complete;
    public static bool SessionHadFTE;
    public static bool isOpenGuidanceTask;
    public static bool alliance_base_switch;
    public static List<string> feature_turn_off;
    public static PlayerQuestsVO player_quests_on_login;
    public static int month;

    public static int appLaunchTime;
    public static int lastPausedTimeStamp;
    public static string enter_app_rater;
    public static bool forceDownloadMessage;
    public static bool chatRotatorIsBool;
    public static bool DuplicateRequestForCityJson;
    public static Dictionary<string, string> newWhiteChatList;
    /// <summary>
    /// Chat level limit by server type (as text), read from the world_chat_level_limit table.
    /// </summary>
    public static Dictionary<string, string> worldChatLvLimit = new Dictionary<string, string>();

    private static PostLoginData _postLoginData;

    /// <summary>
    /// The post-login response; setting it also takes the chat rotator cachebreaker it carries.
    /// </summary>
    public static PostLoginData postLoginData
    {
        get { return _postLoginData; }
        set
        {
            _postLoginData = value;
            if (value != null)
            {
                chat_rotator_cachebreaker = value.chat_rotator_cachebreaker;
            }
        }
    }

    #endregion

    #region cachebreakers

    public static string clientCachebreaker;
    public static string localeCachebreaker;
    public static string localeDbCachebreaker;
    public static string itemManifestDbCachebreaker;
    public static string manifestDbCachebreaker;
    public static string manifestCachebreaker;
    public static string itemsManifestCachebreaker;
    public static string item_sale_events_cachebreaker;
    public static bool item_sale_events_cachebreaker_changed;
    public static string general_manifest_cachebreaker;
    public static string ab_version_cachebreaker;
    public static string chat_rotator_cachebreaker;
    public static string treasure_quest_cachebreak;
    public static string version_info_cachebreak;
    public static string event_info_cachebreak;

    /// <summary>
    /// The cache file of the items manifest diff between the item database and the manifest.
    /// </summary>
    public static string ItemsManifestCacheId
    {
        get { return itemManifestDbCachebreaker + "_" + itemsManifestCachebreaker; }
    }

    public static string GeneralManifestCacheId
    {
        get { return general_manifest_cachebreaker; }
    }

    public static string AssetBundleCacheId
    {
        get { return ab_version_cachebreaker; }
    }

    public static string Treasure_quest_cachebreakId
    {
        get { return treasure_quest_cachebreak; }
    }

    public static string event_info_cachebreakId
    {
        get { return event_info_cachebreak; }
    }

    public static string version_info_cachebreakId
    {
        get { return version_info_cachebreak; }
    }

    #endregion

    #region speed-ups and store

    /// <summary>
    /// Free speed-up seconds: the base for everyone, plus the alliance's and the paying player's
    /// shares (PlayerProxy.UpdateFreeSpeedUpTime sums them into free_speedup).
    /// </summary>
    public static int free_speedup;
    public static int free_speedup_base = -1;
    public static int free_speedup_alliance;
    public static int free_speedup_pay;
    public static bool is_pay;

    public static PayoutVo payoutResponse;
    public static List<PayoutVo.Payout> payoutList;
    public static List<PayoutVo.Payout> invisible_products;
    public static List<StoreKitProduct> allProducts;

    #endregion

    #region server clock

    private static int serverTimeOffset;

    /// <summary>
    /// The server's Unix time now. Setting it (from a response's timestamp) sets the offset of the
    /// server clock from this device's clock.
    /// </summary>
    public static int CurrentServerTime
    {
        get { return Utils.ToUnixTime(DateTime.Now) + serverTimeOffset; }
        set { serverTimeOffset = value - Utils.ToUnixTime(DateTime.Now); }
    }

    public static int ConvertToServerTime(int localTime)
    {
        return localTime + serverTimeOffset;
    }

    public static int ConvertToLocalTime(int serverTime)
    {
        return serverTime - serverTimeOffset;
    }

    #endregion

    /// <summary>
    /// The path of the server lookup, after the root server's address.
    /// </summary>
    public static string GetServerUrl()
    {
        return ServerLookupPath;
    }

    /// <summary>
    /// Whether the manifest switches the feature on; off when the manifest is not loaded or does
    /// not name it.
    /// </summary>
    public static bool CheckFeatureFlag(EFeatureID feature)
    {
        if (ManifestProxy.manifestVO == null || ManifestProxy.manifestVO.feature_flags == null)
        {
            return false;
        }
        bool enabled;
        return ManifestProxy.manifestVO.feature_flags.TryGetValue((int)feature, out enabled) && enabled;
    }

    /// <summary>
    /// Exclusive realms (server type 3, as RealmVO maps the codes).
    /// </summary>
    public static bool IsEsServer()
    {
        return server_type == EsServerType;
    }

    /// <summary>
    /// Realms of the "f" game data group (the tables and texts with the "f" variants).
    /// </summary>
    public static bool IsNewServer()
    {
        return gds_group == NewServerGdsGroup;
    }

    public static bool IsHcServer()
    {
        return gds_group == HcServerGdsGroup;
    }

    #region retention rewards

    /// <summary>
    /// The retention reward of the post-login data still to come or open: of those whose window
    /// (claim_before after the install) has not closed, the one that opens first. Null when none.
    /// </summary>
    public static Retention CurRetention
    {
        get
        {
            if (postLoginData == null || postLoginData.result == null || postLoginData.result.nday_retention == null)
            {
                return null;
            }
            int installed = PlayerProxy.Instance.PlayerVO.installed_timestamp;
            int now = CurrentServerTime;
            Retention current = null;
            foreach (Retention retention in postLoginData.result.nday_retention.Values)
            {
                if (retention.claim_before + installed <= now)
                {
                    continue;
                }
                if (current == null || retention.claim_after < current.claim_after)
                {
                    current = retention;
                }
            }
            return current;
        }
    }

    /// <summary>
    /// Schedules one device notification for each retention reward whose window opens later, at
    /// that moment (ids 1, 2, ... in the order of the rewards); the body ends with the retention
    /// flag that NotificationProxy looks for.
    /// </summary>
    public static void ScheduleRetentionNotification()
    {
        if (postLoginData == null || postLoginData.result == null || postLoginData.result.nday_retention == null)
        {
            return;
        }
        int installed = PlayerProxy.Instance.PlayerVO.installed_timestamp;
        int now = CurrentServerTime;
        int id = 0;
        foreach (Retention retention in postLoginData.result.nday_retention.Values)
        {
            id++;
            NativeCaller.CancelNotification(RetentionFlag, id);
            int seconds = retention.claim_after + installed - now;
            if (seconds > 0)
            {
                string message = DI18n.T("dialogs.title." + retention.name) + " " + RetentionFlag;
                NativeCaller.Notify(RetentionFlag, id, message, seconds);
            }
        }
    }

    /// <summary>
    /// The game was opened from a retention notification: recorded for the analytics.
    /// </summary>
    public static void OnRetentionNotification(int notificationId)
    {
        GATABI.Log("retention_notification_open", notificationId.ToString());
    }

    #endregion

    /// <summary>
    /// Back to the state before sign-in (the device id and the servers stay).
    /// </summary>
    public static void Clear()
    {
        sessionId = null;
        loginToken = null;
        access_token = null;
        naid = 0;
        playerId = 0;
        capitalId = 0;
        realmId = null;
        gangster = null;
        server_type = 0;
        gds_group = null;
        item_group = null;
        fte_complete = false;
        SessionHadFTE = false;
        feature_turn_off = null;
        player_quests_on_login = null;
        _postLoginData = null;
        free_speedup = 0;
        free_speedup_base = -1;
        free_speedup_alliance = 0;
        free_speedup_pay = 0;
        is_pay = false;
        payoutResponse = null;
        payoutList = null;
        invisible_products = null;
        allProducts = null;
        newWhiteChatList = null;
        worldChatLvLimit = new Dictionary<string, string>();
        socketReconnectTimes = 0;
        DuplicateRequestForCityJson = false;
        lastPausedTimeStamp = 0;
    }
}
