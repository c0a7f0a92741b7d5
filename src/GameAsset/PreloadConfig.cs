/*
 * Holds a list of named groups, each a string-to-string dictionary, and formats them as multi-line
 * text with one line per group header, name and key/value pair.
 */
using System.Text;
using System.Collections.Generic;

namespace GameAsset
{
    public class PreloadConfig
    {
        /// <summary>
        /// Must be non-null before ToString, which iterates it directly.
        /// </summary>
        public List<Config> config;

        public override string ToString()
        {
            StringBuilder result = new StringBuilder("PreloadConfig is \n");
            foreach (var item in config)
            {
                result.Append(item.ToString() + "\n");
            }
            
            return result.ToString();
        }

        public class Config
        {
            public string name;
            /// <summary>
            /// Must also be non-null before ToString; each pair becomes its own line.
            /// </summary>
            public Dictionary<string, string> content;

            public override string ToString()
            {
                StringBuilder result = new StringBuilder("Config is \n");

                result.Append("name is " + name + "\n");
                foreach (var item in content)
                {
                    result.Append("key is " + item.Key + " value is " + item.Value + "\n");
                }

                return result.ToString();
            }
        }
    }
}
