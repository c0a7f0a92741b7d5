// Stand-in for the JsonFx 1.x JSON library (namespace JsonFx.Json), handing on to Newtonsoft.Json.
// The game calls three static entry points: JsonReader.Deserialize<T>(string),
// JsonReader.CoerceType<T>(object) and JsonWriter.Serialize(object).
// Conventions kept for the game's callers:
// - classes are read and written through their public fields and public properties;
// - enums are written as their names and read from names or numbers;
// - where the target type is object (untyped values, Dictionary<string, object> values), JSON
//   becomes plain objects: Dictionary<string, object> for objects, arrays typed by their items
//   (Dictionary<string, object>[] when every item is an object, object[] when mixed, empty or
//   holding null), string (dates are not recognised), int / long for whole numbers (double
//   beyond long), double for the others, bool and null.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            if (value == null)
                return default(T);
            using (JsonTextReader reader = new JsonTextReader(new StringReader(value)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                return JsonSettings.Serializer.Deserialize<T>(reader);
            }
        }

        // Turns an object graph (typically Dictionary<string, object> / arrays / primitives from an
        // untyped read) into an instance of T.
        public static T CoerceType<T>(object value)
        {
            if (value == null)
                return default(T);
            if (value is T)
                return (T)value;
            JToken token = value as JToken ?? JToken.FromObject(value, JsonSettings.Serializer);
            return token.ToObject<T>(JsonSettings.Serializer);
        }
    }

    public static class JsonWriter
    {
        public static string Serialize(object data)
        {
            StringWriter output = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            using (JsonTextWriter writer = new JsonTextWriter(output))
            {
                writer.Formatting = Formatting.None;
                JsonSettings.Serializer.Serialize(writer, data);
            }
            return output.ToString();
        }
    }

    internal static class JsonSettings
    {
        public static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            FloatParseHandling = FloatParseHandling.Double,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Converters = new List<JsonConverter> { new StringEnumConverter(), new PlainObjectConverter() },
        });
    }

    // Reads JSON aimed at a value of static type object into plain objects (see the file comment).
    internal sealed class PlainObjectConverter : JsonConverter
    {
        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(object);
        }

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return ToPlain(JToken.ReadFrom(reader));
        }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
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
                    return ToArray((JArray)token);
                case JTokenType.Integer:
                    object number = ((JValue)token).Value;
                    if (!(number is long))
                        return (double)token;
                    long whole = (long)number;
                    if (whole >= int.MinValue && whole <= int.MaxValue)
                        return (int)whole;
                    return whole;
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

        private static Array ToArray(JArray array)
        {
            object[] items = new object[array.Count];
            Type itemType = null;
            bool mixed = items.Length == 0;
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = ToPlain(array[i]);
                Type type = items[i] == null ? null : items[i].GetType();
                if (type == null || (itemType != null && type != itemType))
                    mixed = true;
                itemType = type;
            }
            if (mixed)
                return items;
            Array typed = Array.CreateInstance(itemType, items.Length);
            Array.Copy(items, typed, items.Length);
            return typed;
        }
    }
}
