using System;
using UnityEngine;

namespace PrivetorUtilities
{
    /// <summary>
    /// Game Center facts of the device: the signed-in local player (Unity's Social API) and whether
    /// the system is iOS 7 or later (Game Center challenges).
    /// </summary>
    public static class GameCenter
    {
        public static bool IsIOSSeven()
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer) return false;
            // operatingSystem reads e.g. "iPhone OS 7.1.2".
            string os = SystemInfo.operatingSystem;
            int start = os.IndexOfAny("0123456789".ToCharArray());
            if (start < 0) return false;
            int end = start;
            while (end < os.Length && char.IsDigit(os[end])) end++;
            return int.Parse(os.Substring(start, end - start)) >= 7;
        }

        public static bool IsPlayerAuthenticated()
        {
            return Social.localUser.authenticated;
        }

        public static string GameCenterId()
        {
            return Social.localUser.id;
        }

        public static bool SupportChallenge()
        {
            return IsIOSSeven() && IsPlayerAuthenticated();
        }
    }
}
