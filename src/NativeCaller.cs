using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using UnityEngine;

/// <summary>
/// The game's calls into the device's native side (iOS/Android plug-ins). On this host there is
/// no native side: device facts come from the machine (a per-install id, the system language,
/// the network card's address), phone-only facts (carrier, Android and advertising ids, safe
/// area) are empty, local notifications are kept in a schedule of their own, and the trackers,
/// SDK set-ups and native screens are written to the log.
/// </summary>
public static class NativeCaller
{
    private const string MobileIdKey = "native_mobile_id";

    private class LocalNotification
    {
        public string Tag;
        public int Id;
        public string Message;
        public DateTime FireTime;
    }

    private static readonly List<LocalNotification> notifications = new List<LocalNotification>();

    #region device

    /// <summary>
    /// An id of this installation, made once and kept in PlayerPrefs.
    /// </summary>
    public static string GetMobileId()
    {
        if (!PlayerPrefs.HasKey(MobileIdKey))
        {
            PlayerPrefs.SetString(MobileIdKey, Guid.NewGuid().ToString("N"));
        }
        return PlayerPrefs.GetString(MobileIdKey);
    }

    public static string OpenUDID()
    {
        return GetMobileId();
    }

    /// <summary>
    /// The system's language, e.g. "en-US" (GameSettings maps it to the game's languages).
    /// </summary>
    public static string GetSystemLanguage()
    {
        string name = CultureInfo.CurrentUICulture.Name;
        return string.IsNullOrEmpty(name) ? "en" : name;
    }

    public static string GetAndroidPhoneType()
    {
        return SystemInfo.deviceModel;
    }

    public static string GetFacturer()
    {
        return SystemInfo.deviceModel;
    }

    /// <summary>
    /// The address of the first network card that is up, as hex digits; empty without one.
    /// </summary>
    public static string GetMacAddress()
    {
        NetworkInterface card = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
            n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
        return card == null ? string.Empty : card.GetPhysicalAddress().ToString();
    }

    /// <summary>
    /// The top inset of the iPhone's safe area in pixels; 0 elsewhere.
    /// </summary>
    public static float GetIosSafeAreaInset()
    {
        return 0f;
    }

    public static string GetAndroidId()
    {
        return string.Empty;
    }

    public static string GetGoogleplayAdvertisingId()
    {
        return string.Empty;
    }

    public static void GetGoogleplayAdvertisingInfo()
    {
        Debuger.Log("NativeCaller: no Google Play advertising info on this device");
    }

    public static string IFA()
    {
        return string.Empty;
    }

    public static string Carrier()
    {
        return string.Empty;
    }

    public static string MNC()
    {
        return string.Empty;
    }

    public static string MCC()
    {
        return string.Empty;
    }

    /// <summary>
    /// Whether another app plays music (the game's music then stays muted); no other app here.
    /// </summary>
    public static bool OtherAudioIsPlaying()
    {
        return false;
    }

    #endregion

    #region local notifications

    /// <summary>
    /// Schedules a notification seconds from now; one of the same tag and id is replaced.
    /// </summary>
    public static void Notify(string tag, int id, string message, int seconds)
    {
        CancelNotification(tag, id);
        notifications.Add(new LocalNotification { Tag = tag, Id = id, Message = message, FireTime = DateTime.Now.AddSeconds(seconds) });
    }

    public static void CancelNotification(string tag, int id)
    {
        notifications.RemoveAll(n => n.Tag == tag && n.Id == id);
    }

    private static IEnumerable<LocalNotification> Delivered()
    {
        DateTime now = DateTime.Now;
        return notifications.Where(n => n.FireTime <= now);
    }

    /// <summary>
    /// Whether no scheduled notification has come due.
    /// </summary>
    public static bool IsNotificationEmpty()
    {
        return !Delivered().Any();
    }

    public static int[] GetNotificationIds()
    {
        return Delivered().Select(n => n.Id).ToArray();
    }

    /// <summary>
    /// The message of the due notification with the id; null when there is none.
    /// </summary>
    public static string GetNotification(int id)
    {
        LocalNotification delivered = Delivered().FirstOrDefault(n => n.Id == id);
        return delivered == null ? null : delivered.Message;
    }

    /// <summary>
    /// The app's icon badge counts the due notifications: they are taken away.
    /// </summary>
    public static void ClearBadgeNumber()
    {
        DateTime now = DateTime.Now;
        notifications.RemoveAll(n => n.FireTime <= now);
    }

    #endregion

    #region native screens

    public static void ShowLeaderboardUI()
    {
        Social.ShowLeaderboardUI();
    }

    public static void ShowAchievementsUI()
    {
        Social.ShowAchievementsUI();
    }

    public static void ShowChallengeUI()
    {
        Debuger.Log("NativeCaller: no Game Center challenges on this device");
    }

    public static void OpenRaterAlert(string title, string message, string rateNow, string rateLater, string rateNever, string appId, string key, bool showNever)
    {
        Debuger.Log("NativeCaller: rate-the-app alert \"" + title + "\" for app " + appId + " (no native alert here)");
    }

    public static void OpenUserVoice(int playerId, string playerName, int realmId, string hash)
    {
        Debuger.Log("NativeCaller: feedback page for player " + playerId + " (" + playerName + ") of realm " + realmId + " (no native page here)");
    }

    #endregion

    #region trackers and SDKs

    public static void InitNanigans()
    {
        Debuger.Log("NativeCaller: install tracker set up");
    }

    public static void InitFacebook()
    {
        Debuger.Log("NativeCaller: Facebook SDK set up");
    }

    public static void Chartboost()
    {
        Debuger.Log("NativeCaller: Chartboost set up");
    }

    public static void TrackNanigansInstall(string naid)
    {
        Debuger.Log("[tracker] install " + naid);
    }

    public static void TrackNanigansTutorial(string naid)
    {
        Debuger.Log("[tracker] tutorial complete " + naid);
    }

    public static void TrackNanigansPurchase(string naid, string value)
    {
        Debuger.Log("[tracker] purchase " + naid + " value " + value);
    }

    #endregion
}
