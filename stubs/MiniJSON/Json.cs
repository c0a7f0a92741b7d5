// Stand-in for the MiniJSON parser bundled with the Facebook Unity SDK (namespace Facebook.MiniJSON).
// The game calls only Json.Deserialize(string). Parsing is handed on to Newtonsoft.Json and the
// result is turned into plain objects: Dictionary<string, object> for objects, List<object> for
// arrays, string, long for whole numbers, double for other numbers, bool, and null.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // Returns null when the text is null or not valid JSON.
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            JToken token;
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    token = JToken.ReadFrom(reader);
                    while (reader.Read())
                    {
                        if (reader.TokenType != JsonToken.Comment)
                            return null;
                    }
                }
            }
            catch (JsonReaderException)
            {
                return null;
            }
            return ToPlain(token);
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                        dict[property.Name] = ToPlain(property.Value);
                    return dict;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token)
                        list.Add(ToPlain(item));
                    return list;
                case JTokenType.Integer:
                    object value = ((JValue)token).Value;
                    if (value is long)
                        return value;
                    return (double)token;
                case JTokenType.Float:
                    return (double)token;
                case JTokenType.Boolean:
                    return (bool)token;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return (string)token;
            }
        }
    }
}
