using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace PrivetorUtilities
{
    /// <summary>
    /// The game's translations: one table of key to text for the current language, read from
    /// Resources/Locale/&lt;language&gt; (a flat JSON object, e.g. {"common.ok": "OK"}). A language
    /// without a table falls back to English. A key the table lacks, or any key before the table is
    /// loaded, comes back as the key itself. Parameters are written %{name} in the text.
    /// </summary>
    public static class DI18n
    {
        public const string DefaultLanguage = "en";
        private const string LocaleFolder = "Locale/";

        private static Dictionary<string, string> table;

        public static bool IsInitialized()
        {
            return table != null;
        }

        /// <summary>
        /// Reads the table of the language and then calls onComplete (if any).
        /// </summary>
        public static void Load(string language, Action onComplete)
        {
            TextAsset asset = Resources.Load(LocaleFolder + language) as TextAsset;
            if (asset == null && language != DefaultLanguage)
            {
                Debuger.LogWarning("DI18n: no table for language " + language + ", using " + DefaultLanguage);
                asset = Resources.Load(LocaleFolder + DefaultLanguage) as TextAsset;
            }
            table = asset != null
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
            if (onComplete != null)
            {
                onComplete();
            }
        }

        public static void Clear()
        {
            table = null;
        }

        public static bool Exist(string key)
        {
            return table != null && key != null && table.ContainsKey(key);
        }

        public static string T(string key)
        {
            string text;
            if (table != null && key != null && table.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }

        /// <summary>
        /// The text of key with each %{name} replaced by args[name].
        /// </summary>
        public static string T(string key, IDictionary args)
        {
            return ReplaceString(T(key), args);
        }

        /// <summary>
        /// Replaces each %{name} in text by the value of name in args; placeholders without a value
        /// stay as written.
        /// </summary>
        public static string ReplaceString(string text, IDictionary args)
        {
            if (string.IsNullOrEmpty(text) || args == null)
            {
                return text;
            }
            StringBuilder result = new StringBuilder(text);
            foreach (DictionaryEntry entry in args)
            {
                result.Replace("%{" + entry.Key + "}", entry.Value == null ? string.Empty : entry.Value.ToString());
            }
            return result.ToString();
        }
    }
}

/// <summary>
/// The "key".T() form of DI18n.T, visible to every file.
/// </summary>
public static class DI18nExtensions
{
    public static string T(this string key)
    {
        return PrivetorUtilities.DI18n.T(key);
    }

    public static string T(this string key, IDictionary args)
    {
        return PrivetorUtilities.DI18n.T(key, args);
    }
}
