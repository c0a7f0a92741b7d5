/*
 * Holds static script-loading settings shared process-wide: three flags that start false, a
 * six-byte key array, and two getters that return fixed strings.
 */
using UnityEngine;
using KBN;

namespace SyveNia
{
    /// <summary>
    /// Static switches for loading the game and common scripts.
    /// </summary>
    public class LoadScript
    {
        public static bool UseRemote = false;
        public static bool IncludeGameScript = false;
        public static bool IncludeCommonScript = false;

        /// <summary>
        /// Elements of this static array are shared, so any caller writing into it changes the key
        /// for every reader.
        /// </summary>
        public static byte[] ProductKey = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };


        public static string GetGameScriptUrl()
        {
            return "";
        }

        public static string GetCommoScriptUrl()
        {
            return "";
        }
    }
}
