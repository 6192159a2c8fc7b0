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
    /// Kept in memory; Save writes "key TAB type TAB value" lines (tab, newline, backslash escaped) to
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

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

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
                text.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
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
            foreach (var line in File.ReadAllText(FilePath).Split('\n'))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                var value = Unescape(parts[2]);
                result[Unescape(parts[0])] = parts[1] switch
                {
                    "int" => int.Parse(value, CultureInfo.InvariantCulture),
                    "float" => float.Parse(value, CultureInfo.InvariantCulture),
                    _ => (object)value
                };
            }
            return result;
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Loads from the Resources folder beside the game assembly: the first file of that path with any
    /// extension becomes a TextAsset (its text), Texture2D, Sprite, Material or AudioClip named after it.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            var stem = Path.GetFileName(full);
            if (stem == "" || !Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir))
            {
                if (file.EndsWith(".meta") || !string.Equals(Path.GetFileNameWithoutExtension(file), stem, StringComparison.OrdinalIgnoreCase))
                    continue;
                var name = Path.GetFileNameWithoutExtension(file);
                var t = systemTypeInstance;
                if (t == typeof(TextAsset)) return new TextAsset(File.ReadAllText(file)) { name = name };
                if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(0, 0) { name = name };
                if (t == typeof(Sprite)) return Sprite.Create(new Texture2D(0, 0) { name = name }, new Rect(0, 0, 0, 0), new Vector2(0.5f, 0.5f));
                if (t == typeof(Material)) return new Material(Shader.Find("Standard")) { name = name };
                if (t == typeof(AudioClip)) return new AudioClip { name = name };
                return null;
            }
            return null;
        }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static int width => 1080;
        public static int height => 1920;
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

    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
            : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public readonly float height;
        public SpaceAttribute() : this(8f) { }
        public SpaceAttribute(float height) { this.height = height; }
    }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
}
