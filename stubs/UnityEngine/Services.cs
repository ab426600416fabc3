// 替身（stand-in）：这不是 Unity 引擎，只是它的一个小替身。时间、输入、存储、JSON、资源、随机数和场景切换，
// 只有游戏脚本调用到的成员，按调用方写成。
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    /// <summary>
    /// Only these two keys exist here; Unity's KeyCode names every key.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color cyan { get { return new Color(0, 1, 1); } }
        public static Color magenta { get { return new Color(1, 0, 1); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
    }

    public class Sprite : Object { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input
    {
        /// <summary>
        /// Always the zero vector; Unity reports the pointer's screen position.
        /// </summary>
        public static Vector3 mousePosition { get { return new Vector3(); } }
        public static bool GetKeyUp(KeyCode key) { return Frames.keysNow.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// 1920 unless set; Unity's width is read-only and reflects the real screen or window.
        /// </summary>
        public static int width { get; set; } = 1920;
    }

    public static class Mathf
    {
        public static float Abs(float v) { return Math.Abs(v); }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        /// <summary>整数：max 不含</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        /// <summary>浮点：max 含</summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    /// <summary>路径是设置：环境变量 GAME_DATA_PATH / GAME_STREAMING_ASSETS，或宿主设置</summary>
    public static class Application
    {
        /// <summary>
        /// Settable and read from the environment; Unity's path is read-only and chosen by the
        /// engine per platform.
        /// </summary>
        public static string persistentDataPath { get; set; } = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CampusRPG");
        public static string streamingAssetsPath { get; set; } = Environment.GetEnvironmentVariable("GAME_STREAMING_ASSETS")
            ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static event Action quitting;
        public static void Quit() { quitting?.Invoke(); }
    }

    /// <summary>键值存在 persistentDataPath 下的 PlayerPrefs.json 里，每次改动都写盘</summary>
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, JsonElement> prefs;

        static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, JsonElement> Prefs
        {
            get
            {
                if (prefs == null || loadedFrom != File_)
                {
                    loadedFrom = File_;
                    prefs = File.Exists(File_)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(File_))
                        : new Dictionary<string, JsonElement>();
                }
                return prefs;
            }
        }

        static void Put(string key, object value)
        {
            Prefs[key] = JsonSerializer.SerializeToElement(value);
            // Writes the file on every change; Unity keeps changes in memory until Save is called
            // or the application quits.
            Save();
        }

        public static void SetInt(string key, int value) { Put(key, value); }
        public static void SetString(string key, string value) { Put(key, value); }
        public static int GetInt(string key) { return Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : 0; }
        public static string GetString(string key) { return Prefs.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : ""; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(File_, JsonSerializer.Serialize(Prefs, JsonUtility.options));
        }
    }

    /// <summary>像 Unity 一样只映射公有字段和 [SerializeField] 私有字段；解析交给 System.Text.Json</summary>
    public static class JsonUtility
    {
        internal static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var chain = new List<Type>();
            for (; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            return chain.SelectMany(c => c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)));
        }

        public static string ToJson(object obj) { return ToNode(obj, obj.GetType()).ToJsonString(options); }

        static JsonNode ToNode(object v, Type t)
        {
            if (t == typeof(string)) return JsonValue.Create((string)v ?? "");
            if (t == typeof(float) || t == typeof(double)) return JsonValue.Create(Convert.ToDouble(v));
            if (t.IsPrimitive) return JsonValue.Create(Convert.ToInt64(v));
            if (typeof(IList).IsAssignableFrom(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var arr = new JsonArray();
                if (v != null) foreach (var x in (IList)v) arr.Add(ToNode(x, e));
                return arr;
            }
            var o = new JsonObject();
            if (v != null) foreach (var f in Fields(t)) o[f.Name] = ToNode(f.GetValue(v), f.FieldType);
            return o;
        }

        public static T FromJson<T>(string json) { return (T)FromNode(JsonNode.Parse(json), typeof(T)); }

        static object FromNode(JsonNode n, Type t)
        {
            if (t == typeof(string)) return n == null ? "" : n.GetValue<JsonElement>().ToString();
            if (t.IsPrimitive) return n == null ? Activator.CreateInstance(t) : Convert.ChangeType(n.GetValue<JsonElement>().GetDouble(), t);
            if (typeof(IList).IsAssignableFrom(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = (n as JsonArray ?? new JsonArray()).Select(x => FromNode(x, e)).ToList();
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(e, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in items) list.Add(x);
                return list;
            }
            // 游戏的数据类没有无参构造函数：和 Unity 一样不调用构造函数
            object obj = RuntimeHelpers.GetUninitializedObject(t);
            var o = n as JsonObject ?? new JsonObject();
            foreach (var f in Fields(t)) f.SetValue(obj, FromNode(o[f.Name], f.FieldType));
            return obj;
        }
    }

    /// <summary>读本地文件（Unity 的 WWW 也用于读 StreamingAssets）</summary>
    public class WWW
    {
        public string text { get; }
        public bool isDone { get { return true; } }
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            // Reads the file at once, so isDone is always true; a missing file gives empty text
            // rather than Unity's error.
            text = File.Exists(path) ? File.ReadAllText(path) : "";
        }
    }

    /// <summary>按名字给出预制体：一个空白的占位，每个名字和类型只有一个（宿主可以给它加上组件）</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        public static T Load<T>(string name) where T : Object { return (T)Load(name, typeof(T)); }

        public static Object Load(string name, Type type)
        {
            string key = type.Name + ":" + name;
            if (prefabs.TryGetValue(key, out var found)) return found;
            // Unity returns null for a name with no asset in a Resources folder.
            Object made;
            if (type == typeof(Sprite)) made = new Sprite { name = name };
            else
            {
                var g = new GameObject(name) { isPrefab = true };
                Frames.objects.Remove(g);
                made = type == typeof(GameObject) ? (Object)g : g.AddComponent(type);
            }
            prefabs[key] = made;
            return made;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static string pending;
        public static string current { get; private set; }

        /// <summary>和 Unity 一样，在这一帧结束时换场景</summary>
        public static void LoadScene(string name) { pending = name; }

        internal static void Swap()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            Frames.Clear();
            current = name;
            Frames.loading = true;
            try { Frames.sceneBuilder?.Invoke(name); }
            finally { Frames.loading = false; }
            Frames.AwakeAll();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) { listeners.Add(a); }
        public void Invoke() { foreach (var a in listeners.ToList()) a(); }
        internal UnityEvent Copy() { var e = new UnityEvent(); e.listeners.AddRange(listeners); return e; }
    }
}
