// Stand-in for JsonFx's JsonWriter (Pathfinding build); hands the work on to Newtonsoft.Json.
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Pathfinding.Serialization.JsonFx
{
    public class JsonWriter
    {
        public static string Serialize(object data)
        {
            return JsonConvert.SerializeObject(data, Formatting.None, JsonFxSettings.Settings);
        }
    }

    // What JsonFx does that Newtonsoft does not by default: read-only properties are left out,
    // enums are written by name, and a field that starts with a list gets a new one, not an appended one.
    internal static class JsonFxSettings
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new WritableMembersResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            CheckAdditionalContent = true,
            Converters = { new StringEnumConverter() },
        };

        private class WritableMembersResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                PropertyInfo info = member as PropertyInfo;
                if (info != null && info.GetSetMethod() == null) property.Ignored = true;
                return property;
            }
        }
    }
}
