// Stand-in for UnityEngine.PlayerPrefs: saved ints, floats and strings by key, kept in prefs.json in
// Application.persistentDataPath. The file is read on first use and written on Save() and on each Set*.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;   // int, float or string

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null) s_Values = Read();
                return s_Values;
            }
        }

        // The file holds {"key": {"int": 1}, "key2": {"float": 0.5}, "key3": {"string": "x"}}.
        static Dictionary<string, object> Read()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path)) return values;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    foreach (JsonProperty v in p.Value.EnumerateObject())
                    {
                        if (v.Name == "int") values[p.Name] = v.Value.GetInt32();
                        else if (v.Name == "float") values[p.Name] = v.Value.GetSingle();
                        else if (v.Name == "string") values[p.Name] = v.Value.GetString();
                    }
                }
            }
            return values;
        }

        static void Write()
        {
            string path = FilePath;
            string temp = path + ".tmp";
            using (FileStream fs = File.Create(temp))
            using (Utf8JsonWriter w = new Utf8JsonWriter(fs, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> kv in Values)
                {
                    w.WriteStartObject(kv.Key);
                    if (kv.Value is int) w.WriteNumber("int", (int)kv.Value);
                    else if (kv.Value is float) w.WriteNumber("float", (float)kv.Value);
                    else w.WriteString("string", (string)kv.Value);
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
            File.Move(temp, path, true);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : 0f;
        }

        public static string GetString(string key)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : "";
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Unity writes prefs to disk only on Save and when the application quits; here every
            // Set rewrites the whole file.
            Write();
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
            Write();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            Write();
        }

        public static void Save()
        {
            Write();
        }

        // Forgets what was read, so the next use reads the file again (the data folder may have changed).
        internal static void Unload()
        {
            s_Values = null;
        }
    }
}
