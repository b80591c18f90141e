// Stand-in for Unity's PlayerPrefs (UnityEngine): typed key/value store kept in memory and, when the host
// names a file (Engine.UsePrefsFile), written to it on every change so progress survives a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Values are int or string; reading a key as another type gives the default, as in Unity.
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string filePath;

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static void Save()
        {
            if (filePath == null)
            {
                return;
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
            Directory.CreateDirectory(dir);
            using (var stream = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    // { "key": { "int": 1 } } or { "key": { "string": "text" } }
                    w.WriteStartObject();
                    foreach (KeyValuePair<string, object> kv in values)
                    {
                        w.WriteStartObject(kv.Key);
                        if (kv.Value is int i)
                        {
                            w.WriteNumber("int", i);
                        }
                        else
                        {
                            w.WriteString("string", (string)kv.Value);
                        }
                        w.WriteEndObject();
                    }
                    w.WriteEndObject();
                }
                // Write beside the file, then swap, so a crash never leaves half a file.
                string temp = filePath + ".tmp";
                File.WriteAllBytes(temp, stream.ToArray());
                File.Move(temp, filePath, true);
            }
        }

        private static void Set(string key, object value)
        {
            values[key] = value;
            Save();
        }

        internal static void Use(string path)
        {
            values.Clear();
            filePath = path;
            if (path == null || !File.Exists(path))
            {
                return;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonProperty entry in doc.RootElement.EnumerateObject())
                {
                    foreach (JsonProperty typed in entry.Value.EnumerateObject())
                    {
                        switch (typed.Name)
                        {
                            case "int": values[entry.Name] = typed.Value.GetInt32(); break;
                            case "string": values[entry.Name] = typed.Value.GetString(); break;
                        }
                    }
                }
            }
        }
    }
}

namespace UnityStandIn
{
    public static partial class Engine
    {
        // null: prefs in memory only, starting empty (tests). Otherwise load that file if present and write it on every change.
        public static void UsePrefsFile(string path) => PlayerPrefs.Use(path);
    }
}
