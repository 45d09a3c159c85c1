// Stand-in for the game engine (UnityEngine): Application, Time, Input, Screen, PlayerPrefs,
// Resources, Debug, the leaderboard service (Social) and the Android activity (AndroidJavaObject),
// as the scripts call them. The device and its services are not rebuilt: their calls are logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum KeyCode { None, Space, Escape, Return, R, A, D, S, W }

    public enum ForceMode2D { Force, Impulse }

    public static class Application
    {
        /// <summary>False: the stand-in is a player build, so the device calls run.</summary>
        public static bool isEditor => false;
        /// <summary>
        /// Setting this does nothing here, since every frame advances by Engine.FrameTime, whereas
        /// Unity paces its frames by it.
        /// </summary>
        public static int targetFrameRate;

        /// <summary>Set by the host (the `net` command).</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>GAME_DATA_DIR/files: LevelAsyncLoading deletes every file here.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(PlayerPrefs.DataDir, "files");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int loadedLevel => SceneManager.loadedIndex;

        /// <summary>
        /// Only logs the address, where Unity hands it to the device to open.
        /// </summary>
        public static void OpenURL(string url) => Engine.Write("[device] open URL " + url);

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadLevel(int index) => Scene.RequestLoad(SceneManager.Get(index));

        public static AsyncOperation LoadLevelAsync(int index)
        {
            AsyncOperation op = new AsyncOperation(SceneManager.Get(index));
            Scene.asyncOps.Add(op);
            return op;
        }
    }

    /// <summary>Progress rises to 0.9 while allowSceneActivation is false; the scene loads once it
    /// is true.</summary>
    public class AsyncOperation : YieldInstruction
    {
        readonly SceneManager.Entry scene;
        int steps;
        public bool allowSceneActivation = true;
        public float progress { get; private set; }
        public bool isDone { get; private set; }

        internal AsyncOperation(SceneManager.Entry scene) { this.scene = scene; }

        internal void Tick()
        {
            // Progress here rises 0.1 per Tick instead of following real loading: it reaches 0.9
            // on the ninth Tick, and on the tenth, if activation is allowed, the load is requested
            // and runs at the end of that same frame.
            if (progress < 0.9f) progress = Math.Min(0.9f, ++steps / 10f);
            else if (allowSceneActivation)
            {
                Scene.asyncOps.Remove(this);
                Scene.RequestLoad(scene);
                progress = 1f;
                isDone = true;
            }
        }
    }

    public static class Time
    {
        internal static double now, sinceLoad;
        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float timeSinceLevelLoad => (float)sinceLoad;
    }

    /// <summary>Set by the host: keys down for one frame, the pointer, the joystick axes.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static bool pointerHeld;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>"Fire1" is held while the pointer is.</summary>
        public static bool GetButton(string buttonName) => buttonName == "Fire1" && pointerHeld;

        /// <summary>
        /// An axis the host never set gives 0 here, where Unity throws ArgumentException for an
        /// axis not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

        internal static void Clear()
        {
            keysDown.Clear();
            axes.Clear();
            pointerHeld = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            // The fullscreen flag is ignored, and only the reported size changes.
            width = w;
            height = h;
        }
    }

    /// <summary>Kept in GAME_DATA_DIR/prefs.json, which survives runs; written on Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        /// <summary>The setting GAME_DATA_DIR, by default the user's local data folder.</summary>
        internal static string DataDir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "TargetRange");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        static string FilePath => Path.Combine(DataDir, "prefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        internal static void Reload() => values = null;

        static void Set(string key, object value) => Values[key] = JsonSerializer.SerializeToElement(value);

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static int GetInt(string key) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : 0;

        public static float GetFloat(string key) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : 0f;

        public static string GetString(string key) =>
            Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : "";

        public static void DeleteAll() => Values.Clear();

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Files under Resources/ in the build output: text files load as TextAsset, a
    /// placeholder .prefab file as a blank prefab named after it.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem)
                : null;
            if (file == null) return null;
            // Any file that is not a .prefab is read as text, so a texture or sound that Unity
            // would load by type comes back here as a TextAsset, or as null when another type is
            // asked for.
            bool prefab = Path.GetExtension(file) == ".prefab";
            if (prefab && !systemTypeInstance.IsAssignableFrom(typeof(GameObject))) return null;
            if (!prefab && !systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            if (!loaded.TryGetValue(file, out Object asset))
            {
                // A prefab is a blank object holding only a Transform, unlike Unity, where it
                // carries the components saved with it.
                asset = prefab ? Engine.Prefab(stem, _ => { }) : new TextAsset(File.ReadAllText(file));
                asset.name = stem;
                loaded[file] = asset;
            }
            return asset;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Write(message?.ToString() ?? "Null");
        public static void LogError(object message) => Engine.Write("ERROR: " + message, true);
        public static void LogException(Exception e) => Engine.Write("EXCEPTION: " + e.GetType().Name + ": " + e.Message +
            " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim(), true);
    }

    /// <summary>The leaderboard service's stand-in: logs each report and answers the callback.</summary>
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Engine.Write("[leaderboard] report " + score + " to " + board);
            // The callback always hears success, and nothing is sent anywhere.
            callback?.Invoke(true);
        }
    }

    /// <summary>The Android activity's stand-in (ads, analytics, vibration, rating): logs each call
    /// with its arguments and answers nothing by itself.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        /// <summary>
        /// Returns a fresh wrapper named after the field instead of reading a Java static field.
        /// </summary>
        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(fieldName);

        public void Call(string methodName, params object[] args) =>
            Engine.Write("[device] " + methodName + "(" + string.Join(", ", args.Select(a => "\"" + a + "\"")) + ")");

        /// <summary>
        /// Empty, because there is no Java reference to release, unlike Unity, where disposing
        /// frees it.
        /// </summary>
        public void Dispose() { }

        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    /// <summary>AddComponent adds the required components first.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scene registry that the host fills, by build index and by name.</summary>
    public static class SceneManager
    {
        internal sealed class Entry
        {
            internal int index;
            internal string name;
            internal Action build;
        }

        static readonly List<Entry> scenes = new List<Entry>();
        internal static int loadedIndex = -1;

        /// <summary>index -1: a scene loaded by name only.</summary>
        public static void Register(int index, string name, Action build)
        {
            scenes.RemoveAll(s => s.name == name || (index >= 0 && s.index == index));
            scenes.Add(new Entry { index = index, name = name, build = build });
        }

        internal static Entry Get(int index) => scenes.FirstOrDefault(s => s.index == index && index >= 0)
            ?? throw new ArgumentException("Scene with build index " + index + " is not registered.");

        internal static Entry Get(string name) => scenes.FirstOrDefault(s => s.name == name)
            ?? throw new ArgumentException("Scene '" + name + "' is not registered.");
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The base of the UI components.</summary>
    public class UIBehaviour : MonoBehaviour { }
}
