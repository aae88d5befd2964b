// Stand-in for Unity's UnityEngine.PlayerPrefs: int and string values kept in the JSON file
// prefs.txt under Application.persistentDataPath, read on first use and written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>Saved player preferences.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); }
        }

        /// <summary>The int at key, or 0.</summary>
        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        /// <summary>The int at key, or defaultValue.</summary>
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out object v) && (v is long || v is int) ? (int)System.Convert.ToInt64(v) : defaultValue;
        }

        /// <summary>The string at key, or "".</summary>
        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        /// <summary>The string at key, or defaultValue.</summary>
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        /// <summary>Sets an int and saves.</summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        /// <summary>Sets a string and saves.</summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        /// <summary>Removes every key and saves.</summary>
        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        /// <summary>Writes the file.</summary>
        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        /// <summary>Forgets the values read, so the next use reads the file again.</summary>
        internal static void DropCache()
        {
            values = null;
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }
    }
}
