// Stand-in for UnityEngine.PlayerPrefs (Unity engine): typed key/value settings kept as JSON in a file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string kFileName = "PlayerPrefs.json";

        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store m_store;
        static string m_loadedPath;

        //////////
        // FILE (loaded on first use, and again when the host moves persistentDataPath)
        static string filePath { get { return Path.Combine(Application.persistentDataPath, kFileName); } }

        static Store store
        {
            get
            {
                string path = filePath;
                if (m_store == null || m_loadedPath != path)
                {
                    m_store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : null;
                    if (m_store == null) m_store = new Store();
                    m_loadedPath = path;
                }
                return m_store;
            }
        }

        public static void Save()
        {
            Store s = store;
            File.WriteAllText(m_loadedPath, JsonConvert.SerializeObject(s, Formatting.Indented));
        }

        //////////
        // KEYS
        public static bool HasKey(string _key)
        {
            Store s = store;
            return s.ints.ContainsKey(_key) || s.strings.ContainsKey(_key);
        }

        public static void DeleteKey(string _key)
        {
            remove(_key);
            // Unlike Unity, which writes changed keys to disk only on Save or when the application
            // quits, this stub rewrites the file after every delete and every set.
            Save();
        }

        static void remove(string _key)
        {
            Store s = store;
            s.ints.Remove(_key);
            s.strings.Remove(_key);
        }

        //////////
        // VALUES (a set replaces a value of another type under the same key)
        public static int GetInt(string _key) { return GetInt(_key, 0); }
        public static int GetInt(string _key, int _default)
        {
            int v;
            return store.ints.TryGetValue(_key, out v) ? v : _default;
        }
        public static void SetInt(string _key, int _value)
        {
            remove(_key);
            store.ints[_key] = _value;
            Save();
        }

        public static string GetString(string _key) { return GetString(_key, string.Empty); }
        public static string GetString(string _key, string _default)
        {
            string v;
            return store.strings.TryGetValue(_key, out v) ? v : _default;
        }
        public static void SetString(string _key, string _value)
        {
            remove(_key);
            store.strings[_key] = _value;
            Save();
        }
    }
}
