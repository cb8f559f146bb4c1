// Stand-in for JsonFx's JsonReader (Pathfinding build); hands the work on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pathfinding.Serialization.JsonFx
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            CheckNotEmpty(value);
            return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings);
        }

        // Untyped, as JsonFx: objects become Dictionary<string, object>, arrays object[],
        // whole numbers int (long when too big), other numbers double; strings stay strings.
        public static object Deserialize(string value)
        {
            CheckNotEmpty(value);
            using (JsonTextReader reader = new JsonTextReader(new StringReader(value)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                JToken token = JToken.ReadFrom(reader);
                if (reader.Read()) throw new JsonReaderException("Additional text after the JSON value.");
                return ToPlain(token);
            }
        }

        private static void CheckNotEmpty(string value)
        {
            if (value == null) throw new ArgumentNullException("value");
            if (value.Trim().Length == 0) throw new JsonReaderException("No JSON value in the text.");
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = ToPlain(p.Value);
                    return dict;
                case JTokenType.Array:
                    JArray array = (JArray)token;
                    object[] items = new object[array.Count];
                    for (int i = 0; i < items.Length; i++) items[i] = ToPlain(array[i]);
                    return items;
                case JTokenType.Integer:
                    object n = ((JValue)token).Value;
                    if (n is BigInteger) return (double)(BigInteger)n;
                    long l = Convert.ToInt64(n);
                    if (l >= int.MinValue && l <= int.MaxValue) return (int)l;
                    return l;
                case JTokenType.Float:
                    return Convert.ToDouble(((JValue)token).Value);
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
