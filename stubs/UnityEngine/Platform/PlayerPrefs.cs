// Stand-in for the Unity engine: PlayerPrefs kept as JSON in persistentDataPath/PlayerPrefs.json, written on Save and each change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly object sync = new object();
        private static Dictionary<string, object> values;
        private static string loadedFile;

        private static Dictionary<string, object> Store()
        {
            string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (values != null && file == loadedFile)
                return values;
            values = new Dictionary<string, object>();
            loadedFile = file;
            if (File.Exists(file))
            {
                try
                {
                    foreach (var pair in JObject.Parse(File.ReadAllText(file)))
                    {
                        var v = pair.Value;
                        if (v.Type == JTokenType.Integer)
                            values[pair.Key] = (int)v;
                        else if (v.Type == JTokenType.Float)
                            values[pair.Key] = (float)v;
                        else if (v.Type == JTokenType.String)
                            values[pair.Key] = (string)v;
                    }
                }
                catch (JsonException)
                {
                    Debug.LogWarning("PlayerPrefs: unreadable file " + file);
                }
            }
            return values;
        }

        private static void Write()
        {
            var obj = new JObject();
            foreach (var pair in values)
                obj[pair.Key] = JToken.FromObject(pair.Value);
            string tmp = loadedFile + ".tmp";
            File.WriteAllText(tmp, obj.ToString(Formatting.Indented));
            File.Move(tmp, loadedFile, true);
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (sync)
                return Store().TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        private static void Set(string key, object value)
        {
            lock (sync)
            {
                Store()[key] = value;
                // Unity holds changes in memory and writes them to disk on Save or at quit, but
                // here every SetInt, SetString and DeleteAll rewrites the whole store at once,
                // through a .tmp file that then replaces the JSON file.
                Write();
            }
        }

        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static bool HasKey(string key)
        {
            lock (sync)
                return Store().ContainsKey(key);
        }

        public static void DeleteAll()
        {
            lock (sync)
            {
                Store().Clear();
                Write();
            }
        }

        public static void Save()
        {
            lock (sync)
            {
                Store();
                Write();
            }
        }

        internal static void Unload()
        {
            lock (sync)
            {
                values = null;
                loadedFile = null;
            }
        }
    }
}
