using System.Collections.Generic;

namespace PrivetorUtilities
{
    /// <summary>
    /// Strings that are not translated: each language's name as written in that language, for the
    /// language pickers (codes as in GameSettings.languageMapping).
    /// </summary>
    public class HardCodeString
    {
        private static HardCodeString _instance;

        private readonly Dictionary<string, string> languageNames = new Dictionary<string, string>
        {
            {"en", "English"},
            {"fr", "Français"},
            {"it", "Italiano"},
            {"de", "Deutsch"},
            {"es", "Español"},
            {"ja", "日本語"},
            {"tr", "Türkçe"},
            {"sv", "Svenska"},
            {"ru", "Русский"},
            {"pt", "Português"},
            {"zs", "简体中文"},
            {"zt", "繁體中文"},
            {"ko", "한국어"},
        };

        public static HardCodeString instance()
        {
            if (_instance == null)
            {
                _instance = new HardCodeString();
            }
            return _instance;
        }

        /// <summary>
        /// The name of the language with the given code; an unknown code comes back as it is.
        /// </summary>
        public string GetLanguageList(string language)
        {
            string name;
            return languageNames.TryGetValue(language, out name) ? name : language;
        }
    }
}
