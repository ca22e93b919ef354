// Stand-in for UnityEngine.PlayerPrefs (engine not rebuilt): integer preferences kept in
// <Application.persistentDataPath>/playerprefs.json (a JSON object of name -> integer), read on first use and again
// whenever the data folder changes, written on every set.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "playerprefs.json";

        private static Dictionary<string, int> values;
        private static string loadedFrom;

        public static bool HasKey(string key)
        {
            return Values().ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Values().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            Write();
        }

        internal static void ResetState()
        {
            values = null;
            loadedFrom = null;
        }

        private static Dictionary<string, int> Values()
        {
            var path = Path.Combine(Application.persistentDataPath, FileName);
            if (values == null || loadedFrom != path)
            {
                values = Read(path);
                loadedFrom = path;
            }
            return values;
        }

        private static Dictionary<string, int> Read(string path)
        {
            var result = new Dictionary<string, int>();
            if (!File.Exists(path))
            {
                return result;
            }
            try
            {
                using (var document = JsonDocument.Parse(File.ReadAllBytes(path)))
                {
                    foreach (var property in document.RootElement.EnumerateObject())
                    {
                        int value;
                        if (property.Value.ValueKind == JsonValueKind.Number && property.Value.TryGetInt32(out value))
                        {
                            result[property.Name] = value;
                        }
                    }
                }
            }
            catch (JsonException)
            {
                // A damaged file reads as empty preferences, as a lost preferences file does on a device.
            }
            catch (System.InvalidOperationException)
            {
                // The root is not an object: same as a damaged file.
            }
            return result;
        }

        private static void Write()
        {
            var temp = loadedFrom + ".tmp";
            using (var stream = File.Create(temp))
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                writer.WriteStartObject();
                foreach (var pair in values)
                {
                    writer.WriteNumber(pair.Key, pair.Value);
                }
                writer.WriteEndObject();
            }
            File.Move(temp, loadedFrom, true);
        }
    }
}
