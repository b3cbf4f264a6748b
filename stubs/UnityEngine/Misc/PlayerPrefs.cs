// Stand-in for UnityEngine.PlayerPrefs (engine stand-in): typed key/value pairs kept in PlayerPrefs.json in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Ints, floats and strings by key. The file is read again whenever persistentDataPath
    /// changes and written after every Set or Delete, so values persist across runs.
    /// </summary>
    public sealed class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store store;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Store Current
        {
            get
            {
                string path = FilePath;
                if (store == null || path != loadedFrom)
                {
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                    loadedFrom = path;
                }
                return store;
            }
        }

        private static void Write()
        {
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static bool HasKey(string key)
        {
            Store s = Current;
            return s.Ints.ContainsKey(key) || s.Floats.ContainsKey(key) || s.Strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Store s = Current;
            s.Ints.Remove(key);
            s.Floats.Remove(key);
            s.Strings.Remove(key);
            Write();
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Current.Ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        /// <summary>0 when the key has no float.</summary>
        public static float GetFloat(string key)
        {
            return Current.Floats.TryGetValue(key, out float value) ? value : 0f;
        }

        /// <summary>"" when the key has no string.</summary>
        public static string GetString(string key)
        {
            return Current.Strings.TryGetValue(key, out string value) ? value : "";
        }

        /// <summary>A key holds one value: setting it as one type removes it from the others.</summary>
        public static void SetInt(string key, int value)
        {
            DeleteFromAll(key);
            store.Ints[key] = value;
            Write();
        }

        public static void SetFloat(string key, float value)
        {
            DeleteFromAll(key);
            store.Floats[key] = value;
            Write();
        }

        public static void SetString(string key, string value)
        {
            DeleteFromAll(key);
            store.Strings[key] = value;
            Write();
        }

        private static void DeleteFromAll(string key)
        {
            Store s = Current;
            s.Ints.Remove(key);
            s.Floats.Remove(key);
            s.Strings.Remove(key);
        }
    }
}
