// Stands in for the Unity engine: Time, Random, Debug, Application, PlayerPrefs, Resources, JsonUtility, Screen, Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Static engine services kept as process-wide state: clocks, seeded random numbers, console
    /// logging, fixed application facts, a JSON-file preference store, resource lookup, field-only
    /// JSON reading, screen values and input sets that hold whatever is set into them.
    /// Resources.Load looks first at registered objects, then at text files under the resources
    /// folder, then returns cached blank art objects. Preference values are tagged with their kind
    /// and written to disk on every change.
    /// </summary>
    public static class Time
    {
        static float dt;
        internal static bool inFixed;
        public static float deltaTime { get => inFixed ? fixedDeltaTime : dt; internal set => dt = value; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        public static int Range(int min, int max) => min >= max ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here, unlike Unity, where it is true only in the editor and development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
        /// <summary>
        /// Both draw methods do nothing in this stub, unlike Unity, which draws the line or ray in
        /// the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0, bool depthTest = true) { }
    }

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { English = 10, Japanese = 22, Korean = 23, ChineseTraditional = 41 }

    public static class Application
    {
        /// <summary>
        /// Fixed values here whatever the machine, unlike Unity, which reports the real platform
        /// and system language.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// Unlike Unity, this does not end the process: it broadcasts OnApplicationQuit once and
        /// sets a flag, and later calls return at once.
        /// </summary>
        public static void Quit()
        {
            if (EngineLoop.QuitRequested) return;
            EngineLoop.Broadcast("OnApplicationQuit", null);
            EngineLoop.QuitRequested = true;
        }
        /// <summary>
        /// Only logs the URL, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    /// <summary>
    /// Unlike Unity, every set or delete writes the whole file at once, and Save is not public.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string dataPath;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        // Read again when the data path changes (another install of the app).
        static Dictionary<string, string> D => data != null && dataPath == FilePath ? data : (data = File.Exists(dataPath = FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>());
        static string Get(string key, char kind) => D.TryGetValue(key, out var v) && v.Length > 0 && v[0] == kind ? v.Substring(2) : null;
        static void Set(string key, char kind, string v) { D[key] = kind + ":" + v; Save(); }
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) { D.Remove(key); Save(); }
        static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(D));
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString());
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value);
        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
        public static float GetFloat(string key, float defaultValue = 0) { var v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        public string text { get; internal set; } = "";
        public byte[] bytes { get; internal set; } = new byte[0];
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();
        const int SheetSize = 100;
        static readonly Type[] art = { typeof(Sprite), typeof(Texture), typeof(AudioClip), typeof(Font), typeof(Material), typeof(AnimationClip) };

        // The player registers the objects a scene author would have put under Resources.
        public static void Register(string path, Object obj)
        {
            if (obj is GameObject g) EngineLoop.Prefab(g);
            registered[path] = obj;
        }

        internal static string Folder
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                if (!string.IsNullOrEmpty(p)) return p;
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppDomain.CurrentDomain.BaseDirectory })
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        var r = Path.Combine(d.FullName, "Assembly-CSharp", "Resources");
                        if (Directory.Exists(r)) return r;
                    }
                return null;
            }
        }

        static TextAsset ReadText(string file, string path)
        {
            var b = File.ReadAllBytes(file);
            return new TextAsset { nm = Path.GetFileName(path), bytes = b, text = File.ReadAllText(file) };
        }

        static TextAsset LoadText(string path)
        {
            var dir = Folder;
            if (dir == null) return null;
            foreach (var ext in new[] { ".txt", ".bytes", ".json" })
            {
                var f = Path.Combine(dir, path + ext);
                if (File.Exists(f)) return ReadText(f, path);
            }
            return null;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// Unity returns null for an asset it cannot find; here a missing sprite, texture, clip,
        /// font, material or animation clip gives a blank object, cached per type and path, so
        /// repeated loads return the same instance.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            var t = systemTypeInstance ?? typeof(Object);
            if (registered.TryGetValue(path, out var o) && o != null)
            {
                if (t.IsInstanceOfType(o)) return o;
                if (o is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
            }
            if (t.IsAssignableFrom(typeof(TextAsset))) { var ta = LoadText(path); if (ta != null) return ta; }
            if (!art.Any(a => a.IsAssignableFrom(t) || t.IsAssignableFrom(a) && t != typeof(Object))) return null;
            var bt = t == typeof(Texture) ? typeof(Texture2D) : t;
            if (bt.IsAbstract) return null;
            var key = bt.FullName + ":" + path;
            if (!blanks.TryGetValue(key, out var b))
            {
                b = (Object)Activator.CreateInstance(bt, true);
                b.nm = Path.GetFileName(path);
                blanks[key] = b;
            }
            return b;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var p = path.TrimEnd('/');
            var r = registered.Where(kv => (kv.Key == p || kv.Key.StartsWith(p + "/")) && systemTypeInstance.IsInstanceOfType(kv.Value)).Select(kv => kv.Value).ToList();
            var dir = Folder == null ? null : Path.Combine(Folder, p);
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && dir != null && Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    if (new[] { ".txt", ".bytes", ".json" }.Contains(Path.GetExtension(f))) r.Add(ReadText(f, Path.GetFileNameWithoutExtension(f)));
            // A sprite sheet whose art is missing: blank sprites named as Unity names a sheet's slices, enough for the indexes callers use.
            if (r.Count == 0 && systemTypeInstance.IsAssignableFrom(typeof(Sprite)) && systemTypeInstance != typeof(Object))
                r.AddRange(Enumerable.Range(0, SheetSize).Select(i => Load(p + "_" + i, typeof(Sprite))));
            return r.ToArray();
        }
    }

    public static class JsonUtility
    {
        // Like Unity's: public and [SerializeField] fields only, no properties.
        sealed class Fields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                 .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), true)).Where(f => !f.IsNotSerialized).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms) { var p = base.CreateProperty(m, ms); p.Readable = p.Writable = true; return p; }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new Fields(), ObjectCreationHandling = ObjectCreationHandling.Replace };
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here, unlike Unity, where width and height are read-only and report the real
        /// screen.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public static class Handheld { public static void Vibrate() { } }

    public enum KeyCode { None = 0, Escape = 27, Minus = 45, Equals = 61, B = 98, E = 101, F = 102, G = 103, R = 114, T = 116, DownArrow = 274, Menu = 319 }

    // Plain input state: keys, buttons and axes hold what the player or a test sets.
    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static readonly HashSet<string> buttonsDown = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<int> mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
        public static Vector3 mousePosition { get; set; }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetMouseButtonDown(int button) => mouseDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => mouseUp.Contains(button);
    }

    public struct LayerMask
    {
        public int value;
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>
        /// Unity returns -1 for an undefined layer name; this stub appends the name and returns its
        /// new index, so the first unknown name gets 6.
        /// </summary>
        public static int NameToLayer(string layerName) { int i = names.IndexOf(layerName); if (i < 0) { names.Add(layerName); i = names.Count - 1; } return i; }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }
}
