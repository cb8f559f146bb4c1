// Stand-in for Unity's Resources and TextAsset (engine not available here): registered objects, else text files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();
        /// <summary>
        /// Only these four extensions are found as text assets here; Unity also loads others such
        /// as .xml and .yaml.
        /// </summary>
        static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".bytes" };

        public static void Register(string path, Object obj) { registry[path] = obj; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (registry.TryGetValue(path, out Object obj) && obj)
                return systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (string ext in textExtensions)
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file))
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }


        internal static void Reset() { registry.Clear(); }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(byte[] bytes) { data = bytes; }

        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
    }
}
