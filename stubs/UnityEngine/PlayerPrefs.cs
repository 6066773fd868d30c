// Stand-in for UnityEngine.PlayerPrefs: a real string key store kept in Application.persistentDataPath/PlayerPrefs.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        private static readonly object sync = new object();
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        static PlayerPrefs()
        {
            StubHost.WorldReset += () => { lock (sync) { values = null; loadedFrom = null; } };
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (sync)
            {
                string value;
                return Store().TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (sync)
            {
                Store()[key] = value ?? "";
                // The file is rewritten on every SetString and DeleteAll here, whereas Unity keeps
                // changes in memory until Save or quitting.
                Write();
            }
        }

        public static bool HasKey(string key)
        {
            lock (sync) { return Store().ContainsKey(key); }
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
            lock (sync) { Store(); Write(); }
        }

        // The key store of the current persistentDataPath, read from its file the first time (or after the folder changed).
        private static Dictionary<string, string> Store()
        {
            string path = FilePath();
            if (values == null || loadedFrom != path)
            {
                values = new Dictionary<string, string>();
                loadedFrom = path;
                if (File.Exists(path))
                {
                    Dictionary<string, string> read = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
                    if (read != null) values = read;
                }
            }
            return values;
        }

        private static void Write()
        {
            string path = FilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        private static string FilePath()
        {
            return Path.Combine(Path.GetFullPath(Application.persistentDataPath), FileName);
        }
    }
}
