// Stand-in for Unity's engine (UnityEngine): PlayerPrefs (a text file), Resources (files beside the
// game assembly), Screen, Input, Physics and the inspector attributes. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Kept in memory; Save writes "key TAB type TAB value" lines (key and value URL-escaped) to
    /// playerprefs.txt in the folder named by UNITY_DATA_PATH (default Application.persistentDataPath).
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static Dictionary<string, object> Values => values ?? (values = Load());

        static string FilePath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                return Path.Combine(string.IsNullOrEmpty(dir) ? Application.persistentDataPath : dir, "playerprefs.txt");
            }
        }

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";

        public static void Save()
        {
            var text = new StringBuilder();
            foreach (var kv in Values)
            {
                var (type, value) = kv.Value switch
                {
                    int i => ("int", i.ToString(CultureInfo.InvariantCulture)),
                    float f => ("float", f.ToString("R", CultureInfo.InvariantCulture)),
                    _ => ("string", (string)kv.Value)
                };
                text.Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(type).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
            }
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path + ".tmp", text.ToString());
            File.Move(path + ".tmp", path, true);
        }

        // Forgets the values in memory: the next access reads the file again (EngineHost.Reset).
        internal static void Drop() => values = null;

        static Dictionary<string, object> Load()
        {
            var result = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return result;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                var value = Uri.UnescapeDataString(parts[2]);
                result[Uri.UnescapeDataString(parts[0])] = parts[1] switch
                {
                    "int" => int.Parse(value, CultureInfo.InvariantCulture),
                    "float" => float.Parse(value, CultureInfo.InvariantCulture),
                    _ => value
                };
            }
            return result;
        }
    }

    /// <summary>
    /// Loads from the Resources folder beside the game assembly: the first file of that path with any
    /// extension becomes a TextAsset (its text), Texture2D, Sprite or Material named after it.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var file = Array.Find(Directory.GetFiles(dir), f =>
                string.Equals(Path.GetFileNameWithoutExtension(f), Path.GetFileName(full), StringComparison.OrdinalIgnoreCase));
            if (file == null) return null;
            var t = systemTypeInstance;
            // Any type other than these four gives null in this stub, whereas Unity loads assets
            // of any type.
            Object asset = t == typeof(TextAsset) ? new TextAsset(File.ReadAllText(file)) : t == typeof(Texture2D) ? new Texture2D()
                : t == typeof(Sprite) ? new Sprite() : t == typeof(Material) ? new Material() : null;
            if (asset != null) asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }
        /// <summary>
        /// Does nothing in this stub; Unity's returns an AsyncOperation and unloads assets that
        /// nothing references.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Physics
    {
        public static bool queriesHitBackfaces { get; set; }
    }

    // Window.cs names it; nothing reads input here.
    public static class Input { }

    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class SpaceAttribute : Attribute { }
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header is dropped in this stub; Unity's HeaderAttribute keeps it in a header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped in this stub; Unity's RangeAttribute keeps them in min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }
}
