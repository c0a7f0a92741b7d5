using System;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace PrivetorUtilities
{
    /// <summary>
    /// The game's helpers: number and time formatting, label measuring and layout, walking
    /// transform trees, and a few device and player settings. The formatting and label helpers are
    /// extension methods too (e.g. 1234.FormattedNumber(), label.Size()).
    /// </summary>
    public static class Utils
    {
        public static readonly Vector3 VECTOR3_ZERO = Vector3.zero;

        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // The arena's fight list restores its skip box from the same key (DragonArenaFightListPage).
        private const string SkipFightKey = "isskipfight";
        private const string FirstPlayLinkKey = "first_play_link";

        /// <summary>
        /// True while a guidance task (the "go to" of a quest) leads the player through screens.
        /// </summary>
        public static bool WhesherTaskGuidance;

        private static long totalReceiveBytes;

        private static readonly int LaunchTime = ToUnixTime(DateTime.Now);

        #region numbers

        /// <summary>
        /// The number with thousands separators, e.g. 1234567 gives "1,234,567".
        /// </summary>
        public static string FormattedNumber(this long number)
        {
            return number.ToString("#,0", CultureInfo.InvariantCulture);
        }

        public static string FormattedNumber(this int number)
        {
            return FormattedNumber((long)number);
        }

        /// <summary>
        /// With separators and at most two decimals, e.g. 1234.5 gives "1,234.5".
        /// </summary>
        public static string FormattedNumber(this double number)
        {
            return number.ToString("#,0.##", CultureInfo.InvariantCulture);
        }

        public static string FormattedNumber(this float number)
        {
            return FormattedNumber((double)number);
        }

        /// <summary>
        /// Large numbers shortened from a thousand up: 1234 gives "1.2K", 5600000 gives "5.6M",
        /// 7000000000 gives "7B"; below a thousand the number as it is.
        /// </summary>
        public static string NumSimlify(this long number)
        {
            return Abbreviate(number, 1000L);
        }

        public static string NumSimlify(this int number)
        {
            return NumSimlify((long)number);
        }

        /// <summary>
        /// Shortened from a million up ("5.6M", "7B"); below a million with separators.
        /// </summary>
        public static string NumSimlify2(long number)
        {
            return Abbreviate(number, 1000000L);
        }

        /// <summary>
        /// The power shown in the chrome header: as NumSimlify2.
        /// </summary>
        public static string AbbrevFormattedNumber(long number)
        {
            return NumSimlify2(number);
        }

        /// <summary>
        /// Shortens numbers of at least "from" (a power of a thousand) to one decimal with K, M or
        /// B; smaller ones get separators.
        /// </summary>
        internal static string Abbreviate(long number, long from)
        {
            long magnitude = Math.Abs(number);
            if (magnitude < from)
            {
                return FormattedNumber(number);
            }
            string[] units = { "K", "M", "B" };
            long scale = 1000L;
            int unit = 0;
            while (unit < units.Length - 1 && magnitude >= scale * 1000L)
            {
                scale *= 1000L;
                unit++;
            }
            // Truncated, not rounded, so 1999 shows as "1.9K" and never as "2K" early.
            double value = Math.Truncate(number * 10.0 / scale) / 10.0;
            return value.ToString("0.#", CultureInfo.InvariantCulture) + units[unit];
        }

        #endregion

        #region time

        /// <summary>
        /// The local date and time of a Unix time in seconds.
        /// </summary>
        public static DateTime FromUnixTime(this int unixTime)
        {
            return FromUnixTime((long)unixTime);
        }

        public static DateTime FromUnixTime(this long unixTime)
        {
            return UnixEpoch.AddSeconds(unixTime).ToLocalTime();
        }

        /// <summary>
        /// The Unix time in seconds of a date (a local or UTC one).
        /// </summary>
        public static int ToUnixTime(DateTime time)
        {
            return (int)(time.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// A Unix time as seconds since the game started: small enough for a float to keep whole
        /// seconds (march lines and job bars move in that unit).
        /// </summary>
        public static float ToShortSeconds(int unixTime)
        {
            return (float)(unixTime - LaunchTime);
        }

        #endregion

        #region labels

        /// <summary>
        /// The size of the label's text in the units of its parent (text size times the label's
        /// scale).
        /// </summary>
        public static Vector2 Size(this UILabel label)
        {
            Vector2 size = label.relativeSize;
            Vector3 scale = label.transform.localScale;
            return new Vector2(size.x * scale.x, size.y * scale.y);
        }

        public static float GetUILabelScreenWidth(UILabel label)
        {
            return Size(label).x;
        }

        /// <summary>
        /// Cuts the label's text so that it is at most maxWidth wide, ending it with "...".
        /// </summary>
        public static void Trunk(this UILabel label, float maxWidth)
        {
            string text = label.text;
            if (string.IsNullOrEmpty(text) || Size(label).x <= maxWidth)
            {
                return;
            }
            int length = text.Length;
            do
            {
                length--;
                label.text = text.Substring(0, length) + "...";
            }
            while (length > 0 && Size(label).x > maxWidth);
        }

        /// <summary>
        /// Places second right after first (gap units between them, offset moving it up or down),
        /// or, when vertical, right below first (offset moving it sideways).
        /// </summary>
        public static void ConnectLabel(UILabel first, UILabel second, float gap = 0f, bool vertical = false, float offset = 0f)
        {
            Vector3 position = first.transform.localPosition;
            Vector2 size = Size(first);
            if (vertical)
            {
                position.y -= size.y + gap;
                position.x += offset;
            }
            else
            {
                position.x += size.x + gap;
                position.y += offset;
            }
            second.transform.localPosition = position;
        }

        #endregion

        #region transforms

        /// <summary>
        /// Calls action for each T on root and under it (inactive ones too), parents first.
        /// </summary>
        public static void TraverseChild<T>(Transform root, Action<T> action) where T : Component
        {
            foreach (T component in root.GetComponentsInChildren<T>(true))
            {
                action(component);
            }
        }

        /// <summary>
        /// Puts child under parent with a zero local position, no rotation, unit scale and the
        /// parent's layer.
        /// </summary>
        public static void AddChild(Transform parent, GameObject child)
        {
            Transform t = child.transform;
            t.parent = parent;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            child.layer = parent.gameObject.layer;
        }

        /// <summary>
        /// The first T on t or on one of its parents; null when there is none.
        /// </summary>
        public static T FindParent<T>(Transform t) where T : Component
        {
            for (; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The child of root named name: a direct child, or with recursive anywhere below root;
        /// inactive children count only when includeInactive. Null when there is none.
        /// </summary>
        public static GameObject getChildGameObject(GameObject root, string name, bool includeInactive, bool recursive)
        {
            foreach (Transform child in root.transform)
            {
                if (child.name == name && (includeInactive || child.gameObject.activeInHierarchy))
                {
                    return child.gameObject;
                }
            }
            if (recursive)
            {
                foreach (Transform child in root.transform)
                {
                    GameObject found = getChildGameObject(child.gameObject, name, includeInactive, true);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The position of from in the space of target.
        /// </summary>
        public static Vector3 LocalPositionRelativeToTarget(Transform from, Transform target)
        {
            return target.InverseTransformPoint(from.position);
        }

        /// <summary>
        /// The position of child in the space of parent (one of its ancestors).
        /// </summary>
        public static Vector3 LocalToParentPosition(Transform child, Transform parent)
        {
            return parent.InverseTransformPoint(child.position);
        }

        /// <summary>
        /// The position of t relative to the UIAnchor above it (its position in the anchor's
        /// space); relative to its root when there is no anchor.
        /// </summary>
        public static Vector3 CalcOffsetFromAnchor(Transform t)
        {
            Transform anchor = t.parent;
            while (anchor != null && anchor.GetComponent<UIAnchor>() == null && anchor.parent != null)
            {
                anchor = anchor.parent;
            }
            return anchor == null ? t.localPosition : anchor.InverseTransformPoint(t.position);
        }

        /// <summary>
        /// Looks under parent for the first transform that match accepts; when found, result is
        /// offsetOf(it) carried into parent's space (through the positions of its ancestors below
        /// parent) and the answer is true.
        /// </summary>
        public static bool CalcOffsetInParent(Transform parent, Func<Transform, bool> match, Func<Transform, Vector3> offsetOf, ref Vector3 result)
        {
            foreach (Transform t in parent.GetComponentsInChildren<Transform>(true))
            {
                if (t == parent || !match(t))
                {
                    continue;
                }
                Vector3 offset = offsetOf(t);
                for (Transform up = t.parent; up != null && up != parent; up = up.parent)
                {
                    offset = up.localPosition + Vector3.Scale(up.localScale, offset);
                }
                result = offset;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes the texture off the UITexture and unloads it.
        /// </summary>
        public static void UnloadUITexture(UITexture texture)
        {
            if (texture == null || texture.mainTexture == null)
            {
                return;
            }
            Texture old = texture.mainTexture;
            texture.mainTexture = null;
            Resources.UnloadAsset(old);
        }

        #endregion

        #region device and settings

        /// <summary>
        /// Devices with 1 GB of memory or less get the low-memory paths (no battle scenes, low
        /// definition city).
        /// </summary>
        public static bool IsLowMemoryDevice
        {
            get { return SystemInfo.systemMemorySize <= 1024; }
        }

        /// <summary>
        /// The city uses its low definition art on low-memory devices and when the player turned
        /// high definition off.
        /// </summary>
        public static bool UseSdSetting
        {
            get { return IsLowMemoryDevice || !GameSettings.HdSetting; }
        }

        /// <summary>
        /// The player's choice to skip battle scenes (stored with IsSetSkipFight).
        /// </summary>
        public static bool IsSkipFight
        {
            get { return PlayerPrefs.HasKey(SkipFightKey) && PlayerPrefs.GetInt(SkipFightKey) == 1; }
        }

        public static void IsSetSkipFight(bool skip)
        {
            PlayerPrefs.SetInt(SkipFightKey, skip ? 1 : 0);
        }

        /// <summary>
        /// Whether the link game still asks before spending rubies on a box (true unless the tip's
        /// box is ticked, IsFirstPlayLink(true); the board shown and the tip's cancel set false).
        /// </summary>
        public static bool IsFirstPlay
        {
            get { return PlayerPrefs.GetInt(FirstPlayLinkKey) != 1; }
        }

        public static void IsFirstPlayLink(bool firstPlay)
        {
            PlayerPrefs.SetInt(FirstPlayLinkKey, firstPlay ? 1 : 0);
        }

        public static string GetOSSystem()
        {
            return Application.platform.ToString();
        }

        public static string GetOSVersion()
        {
            return SystemInfo.operatingSystem;
        }

        /// <summary>
        /// Counts the bytes downloaded from the asset servers; returns the total so far.
        /// </summary>
        public static long TotalReceiveBytes(int bytes)
        {
            totalReceiveBytes += bytes;
            return totalReceiveBytes;
        }

        #endregion

        /// <summary>
        /// Reads UTF-8 JSON into a T; null (default) when the data does not parse.
        /// </summary>
        public static T JsonDeserialize<T>(byte[] data)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data));
            }
            catch (JsonException e)
            {
                Debuger.LogWarning("JsonDeserialize<" + typeof(T).Name + ">: " + e.Message);
                return default(T);
            }
        }
    }
}
