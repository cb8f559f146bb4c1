// Stand-in for Unity's PlayerPrefs (engine not available here): kept in a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public static string FilePath = Path.Combine(AppContext.BaseDirectory, "playerprefs.json");
        static Dictionary<string, object> data;

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    try
                    {
                        foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        {
                            if (p.Value.Type == JTokenType.Integer) data[p.Name] = (int)p.Value;
                            else if (p.Value.Type == JTokenType.Float) data[p.Name] = (float)p.Value;
                            else data[p.Name] = (string)p.Value;
                        }
                    }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
                }
                return data;
            }
        }

        public static void Save()
        {
            var o = new JObject();
            foreach (var kv in Data) o[kv.Key] = JToken.FromObject(kv.Value);
            string dir = Path.GetDirectoryName(FilePath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, o.ToString());
        }

        /// <summary>
        /// Each set writes the whole file to disk at once in this stub, unlike Unity, which keeps
        /// changes in memory until Save or a normal quit.
        /// </summary>
        static void Set(string key, object value) { Data[key] = value; Save(); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key, int defaultValue = 0) { return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }

        internal static void ResetCache() { data = null; }
    }
}
