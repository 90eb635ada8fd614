// Stand-in for the Unity engine (not Unity's code): time, input fed by the host, logging, the
// application, PlayerPrefs in a data folder, Resources, JsonUtility, scenes, yield instructions and
// the blank art and sound types (no renderer, no audio output).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt; deltaTime = dt * timeScale;
            time += deltaTime; realtimeSinceStartup += dt; frameCount++;
        }
        internal static void Away(float s) { realtimeSinceStartup += s; }
        internal static void Reset() { timeScale = 1; deltaTime = 0; time = 0; realtimeSinceStartup = 0; frameCount = 0; }
    }

    public enum KeyCode { None = 0, Escape = 27, Mouse0 = 323 }

    /// <summary>Fed by the host: keys released this frame, the touch position and button.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static bool down0, up0;
        public static Vector3 mousePosition;
        static bool held;
        public static void PressKey(KeyCode k) { up.Add(k); }
        public static void Touch(Vector3 screen, bool pressed)
        {
            mousePosition = screen;
            if (pressed && !held) down0 = true;
            if (!pressed && held) up0 = true;
            held = pressed;
        }
        public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
        public static bool GetMouseButtonDown(int b) { return b == 0 && down0; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && up0; }
        public static bool GetMouseButton(int b) { return b == 0 && held; }
        internal static void EndFrame() { up.Clear(); down0 = up0 = false; }
        internal static void Clear() { EndFrame(); held = false; }
    }

    public static class Debug
    {
        /// <summary>
        /// This is always false in this stub; in Unity it is true in the Editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object o) { Player.LogSink("[log] " + o); }
        public static void LogWarning(object o) { Player.LogSink("[warning] " + o); }
        public static void LogError(object o) { Player.LogSink("[error] " + o); }
        public static void LogException(Exception e) { Player.LogSink("[exception] " + e); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { Korean = 23, English = 10 }

    public static class Application
    {
        /// <summary>
        /// This is always Android here, whatever machine runs the code, unlike Unity, which reports
        /// the real platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string persistentDataPath { get { Directory.CreateDirectory(Player.DataPath); return Player.DataPath; } }
        /// <summary>
        /// The URL is only recorded and logged here; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Player.Urls.Add(url); Player.LogSink("[url] " + url); }
        /// <summary>
        /// This only sets a flag for the host and logs it; Unity closes the player.
        /// </summary>
        public static void Quit() { Player.QuitRequested = true; Player.LogSink("[quit]"); }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "desktop"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    /// <summary>Kept in prefs.json in the data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string File { get { return Path.Combine(Player.DataPath, "prefs.json"); } }
        static Dictionary<string, string> Data
        {
            get
            {
                if (data == null)
                    data = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
                return data;
            }
        }
        internal static void Reload() { data = null; }
        /// <summary>
        /// A stored value that is not an integer makes int.Parse throw here instead of giving def.
        /// </summary>
        public static int GetInt(string k, int def = 0) { return Data.TryGetValue(k, out var v) ? int.Parse(v) : def; }
        /// <summary>
        /// Every Set writes prefs.json at once, unlike Unity, which keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        public static void SetInt(string k, int v) { Data[k] = v.ToString(); Save(); }
        public static string GetString(string k, string def = "") { return Data.TryGetValue(k, out var v) ? v : def; }
        public static void SetString(string k, string v) { Data[k] = v; Save(); }
        public static void Save() { Directory.CreateDirectory(Player.DataPath); System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Data)); }
    }

    public class TextAsset : Object
    {
        public string text;
        public TextAsset() { }
        public TextAsset(string t) { text = t; }
    }
    /// <summary>Blank art: a sprite with a pixel rect and nothing to draw.</summary>
    public class Sprite : Object { public Rect rect = new Rect(0, 0, 100, 100); }
    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture { }
    /// <summary>A silent clip with a length.</summary>
    public class AudioClip : Object { public float length = 0.5f; }

    public class Renderer : Component { public int sortingOrder; public bool enabled = true; }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; public bool flipX, flipY; }
    public class MeshRenderer : Renderer { }
    /// <summary>Plays nothing audible; remembers whether it is playing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip; public bool loop; public float volume = 1f; public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
    public class Camera : Behaviour { public float orthographicSize = 1; public Color backgroundColor; }

    public static class Resources
    {
        /// <summary>The folder holding the game's Resources files.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        /// <summary>
        /// Lookup order: first an object the host registered for the path, then a .json, .txt,
        /// .bytes or extension-less file under Root as a TextAsset, and otherwise a new blank
        /// instance named after the path. Unity instead returns null for a path that has no asset;
        /// here only GameObject, Object, TextAsset and abstract types give null.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            var o = Player.Resource(path);
            if (o != null) return type.IsInstanceOfType(o) ? o : null;
            foreach (var ext in new[] { ".json", ".txt", ".bytes", "" })
            {
                var f = Path.Combine(Root, path + ext);
                if (System.IO.File.Exists(f) && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(System.IO.File.ReadAllText(f)) { name = Path.GetFileName(path) };
            }
            if (type == typeof(GameObject) || type == typeof(Object) || type == typeof(TextAsset) || type.IsAbstract) return null;
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = Path.GetFileName(path);
            return blank;
        }
    }

    /// <summary>Public fields (not [NonSerialized]) to and from JSON.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Only public fields are written and read here; Unity's JsonUtility also includes private
        /// fields marked [SerializeField].
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type t) { return t.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsNotSerialized); }
        public static string ToJson(object o) { return ToJson(o, false); }
        public static string ToJson(object o, bool pretty)
        {
            var opts = new JsonWriterOptions { Indented = pretty };
            using (var ms = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(ms, opts)) Write(w, o);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
        static void Write(Utf8JsonWriter w, object v)
        {
            switch (v)
            {
                case null: w.WriteNullValue(); return;
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case float f: w.WriteNumberValue(f); return;
                case double d: w.WriteNumberValue(d); return;
                case Enum e: w.WriteNumberValue(Convert.ToInt64(e)); return;
                case IConvertible c when v.GetType().IsPrimitive: w.WriteNumberValue(Convert.ToInt64(c)); return;
                case IEnumerable list: w.WriteStartArray(); foreach (var x in list) Write(w, x); w.WriteEndArray(); return;
            }
            w.WriteStartObject();
            foreach (var f in Fields(v.GetType())) { w.WritePropertyName(f.Name); Write(w, f.GetValue(v)); }
            w.WriteEndObject();
        }
        public static T FromJson<T>(string json) { return (T)Read(JsonDocument.Parse(json).RootElement, typeof(T)); }
        static object Read(JsonElement e, Type t)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return e.ToString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t.IsArray)
            {
                var items = e.EnumerateArray().Select(x => Read(x, t.GetElementType())).ToArray();
                var a = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in e.EnumerateArray()) l.Add(Read(x, t.GetGenericArguments()[0]));
                return l;
            }
            var o = Activator.CreateInstance(t, true);
            foreach (var f in Fields(t))
                if (e.TryGetProperty(f.Name, out var fe)) f.SetValue(o, Read(fe, f.FieldType));
            return o;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float s) { seconds = s; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal bool done;
        internal object waiting;
        internal float until;
    }

    /// <summary>No network here: every request ends at once with an error.</summary>
    public sealed class WWW : IDisposable
    {
        public readonly string url;
        public WWW(string url) { this.url = url; }
        public bool isDone { get { return true; } }
        public string error { get { return "no network: " + url; } }
        public Texture2D texture { get { return null; } }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Player.ActiveSceneName }; }
        public static void LoadScene(string name) { Player.LoadScene(name); }
    }
}
