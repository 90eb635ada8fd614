// Stand-in for the Unity engine (not Unity's code): the player loop. Scenes are registered by the
// host as builder functions; prefabs are built into an asset store that gets no lifecycle calls.
// A fixed frame step: Start once before the first Update, Update, coroutines, the 2D physics
// step, then the destroys of the frame and a pending scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public readonly string name;
        public SceneData(string n) { name = n; }
    }

    public static class Player
    {
        internal static readonly SceneData Assets = new SceneData("(assets)");
        internal static readonly SceneData Persistent = new SceneData("DontDestroyOnLoad");
        internal static SceneData Active = new SceneData("(none)");
        internal static SceneData Building;
        internal static bool deferring;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Behaviour> pendingEnable = new List<Behaviour>();
        static string pendingScene;

        /// <summary>Where PlayerPrefs and persistentDataPath live; GAME_DATA_DIR moves it.</summary>
        public static string DataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? System.IO.Path.Combine(Environment.CurrentDirectory, "data");
        public static float FrameStep = 1f / 60f;
        public static readonly List<string> Urls = new List<string>();
        public static bool QuitRequested;
        public static string MissingScene;
        public static Action<string> LogSink = s => Console.WriteLine(s);

        public static string ActiveSceneName { get { return Active.name; } }
        /// <summary>The objects of the loaded scenes, parents before children.</summary>
        public static IEnumerable<GameObject> Objects { get { return SceneObjects(); } }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterResource(string path, Object o) { resources[path] = o; }
        internal static Object Resource(string path) { resources.TryGetValue(path, out var o); return o; }

        /// <summary>Builds prefab templates: objects made inside stay outside every scene.</summary>
        public static T Prefab<T>(Func<T> build)
        {
            var before = Building; Building = Assets;
            try { return build(); } finally { Building = before; }
        }

        /// <summary>Forgets every scene object, routine and registration: a fresh player.</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToList()) MarkDestroyed(r);
            roots.Clear(); routines.Clear(); destroyQueue.Clear(); pendingEnable.Clear();
            scenes.Clear(); resources.Clear(); Urls.Clear();
            pendingScene = null; MissingScene = null; QuitRequested = false;
            Active = new SceneData("(none)");
            Time.Reset(); Input.Clear(); PlayerPrefs.Reload();
        }

        public static void LoadScene(string name)
        {
            // A scene missing from the registry is recorded in MissingScene and logged as plain
            // info; Unity logs an error for a scene that is not in the build.
            if (!scenes.ContainsKey(name)) { MissingScene = name; Debug.Log("scene not in this build: " + name); return; }
            pendingScene = name;
        }

        /// <summary>Loads a scene at once (used at start-up and for a pending load).</summary>
        public static void LoadSceneNow(string name)
        {
            pendingScene = null;
            foreach (var r in roots.Where(r => r.scene != Persistent).ToList()) DestroyNow(r);
            FlushDestroys();
            Active = new SceneData(name);
            Building = Active; deferring = true;
            try { scenes[name](); }
            finally { Building = null; deferring = false; }
            foreach (var b in pendingEnable.ToList()) ActiveChanged(b, false);
            pendingEnable.Clear();
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            var stack = new Stack<GameObject>(roots.ToArray().Reverse());
            while (stack.Count > 0)
            {
                var g = stack.Pop();
                if (g.destroyed) continue;
                yield return g;
                for (int i = g.transform.childCount - 1; i >= 0; i--) stack.Push(g.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>The scripts on the loaded scenes' objects, as they stand now.</summary>
        static List<MonoBehaviour> Scripts() { return SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }

        internal static List<Behaviour> BehavioursUnder(GameObject g)
        {
            var list = new List<Behaviour>();
            void walk(GameObject o) { foreach (var c in o.components) if (c is Behaviour b) list.Add(b); foreach (var ch in o.transform.children) walk(ch.go); }
            walk(g);
            return list;
        }

        /// <summary>Fires Awake/OnEnable/OnDisable when a behaviour's active-and-enabled state flips.</summary>
        internal static void ActiveChanged(Behaviour b, bool was)
        {
            if (b.go == null || b.go.IsAsset) return;
            if (deferring) { if (!pendingEnable.Contains(b)) pendingEnable.Add(b); return; }
            bool now = b.isActiveAndEnabled;
            if (now == was) return;
            if (b is AudioSource a) { if (now && a.playOnAwake) a.Play(); else if (!now) a.Stop(); }
            var m = b as MonoBehaviour;
            if (m == null) return;
            if (now)
            {
                // Awake fires only when the behaviour becomes active and enabled, so a script
                // disabled from the start is never awoken; Unity runs Awake for disabled scripts
                // on active objects.
                if (!m.awoken) { m.awoken = true; Messages.Send(m, "Awake"); }
                Messages.Send(m, "OnEnable");
            }
            else
            {
                if (!b.go.activeInHierarchy) StopCoroutines(m);
                Messages.Send(m, "OnDisable");
            }
        }

        internal static void Activate(GameObject root)
        {
            foreach (var b in BehavioursUnder(root)) ActiveChanged(b, false);
        }

        public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // A coroutine on an inactive object still runs to its first yield here and only dies
            // at the next Step; Unity refuses to start it and logs an error.
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in routines) if (c.owner == (object)owner) c.done = true;
        }

        static bool Waiting(Coroutine c)
        {
            switch (c.waiting)
            {
                case WaitForSeconds w: return Time.time < c.until;
                case Coroutine other: return !other.done;
                case CustomYieldInstruction y: return y.keepWaiting;
                case WWW w: return !w.isDone;
                default: return false;
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.owner is null || c.owner.destroyed || c.owner.go == null || c.owner.go.destroyed) { c.done = true; return; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waiting = y;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Step(float dt = -1)
        {
            Time.Advance(dt < 0 ? FrameStep : dt);
            var all = Scripts();
            foreach (var m in all)
                if (!m.started && m.isActiveAndEnabled) { m.started = true; Messages.Send(m, "Start"); }
            foreach (var m in all)
                if (m.started && m.isActiveAndEnabled) Messages.Send(m, "Update");
            foreach (var c in routines.ToList())
            {
                if (c.done) continue;
                if (c.owner is null || c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (!Waiting(c)) { c.waiting = null; Advance(c); }
            }
            routines.RemoveAll(c => c.done);
            // Physics runs after Update and coroutines; in Unity the fixed-step physics update
            // comes before Update.
            Physics2D.Step(Time.deltaTime);
            FlushDestroys();
            Input.EndFrame();
            if (pendingScene != null) LoadSceneNow(pendingScene);
        }

        /// <summary>The app goes to the background for the given real seconds, with no frames, and
        /// comes back: OnApplicationFocus and OnApplicationPause as a phone sends them.</summary>
        public static void Background(float seconds)
        {
            void send(string name, bool value) { foreach (var m in Scripts()) Messages.Send(m, name, value); }
            send("OnApplicationFocus", false); send("OnApplicationPause", true);
            Time.Away(seconds);
            send("OnApplicationPause", false); send("OnApplicationFocus", true);
        }

        /// <summary>Runs frames for the given unscaled seconds.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += FrameStep) Step();
        }

        internal static void Destroy(Object o)
        {
            if (o is null || o.destroyed) return;
            if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
        }

        static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is Component comp && !(o is Transform))
            {
                if (comp is MonoBehaviour m && m.isActiveAndEnabled && !comp.go.IsAsset) { Messages.Send(m, "OnDisable"); }
                // OnDestroy is sent even to a script that was never awoken, unlike the
                // whole-object path below and unlike Unity, which skips objects that were never
                // active.
                if (comp is MonoBehaviour md && !comp.go.IsAsset) Messages.Send(md, "OnDestroy");
                comp.destroyed = true;
                comp.go.components.Remove(comp);
                return;
            }
            // Destroying a Transform destroys its whole GameObject; Unity refuses to destroy a
            // Transform and logs an error.
            var g = o as GameObject ?? (o as Component)?.go;
            if (g == null) { o.destroyed = true; return; }
            if (!g.IsAsset)
            {
                foreach (var b in BehavioursUnder(g).OfType<MonoBehaviour>())
                {
                    if (b.isActiveAndEnabled) Messages.Send(b, "OnDisable");
                    if (b.awoken) Messages.Send(b, "OnDestroy");
                }
            }
            var p = g.transform.parent;
            if (p != null) p.children.Remove(g.transform); else roots.Remove(g);
            MarkDestroyed(g);
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) { c.destroyed = true; if (c is MonoBehaviour m) StopCoroutines(m); }
            foreach (var ch in g.transform.children) MarkDestroyed(ch.go);
        }
    }

    /// <summary>Instantiate: a deep copy of the tree, components and serialized fields, with
    /// references into the original tree pointing into the copy.</summary>
    internal static class Cloner
    {
        public static Object Clone(Object original)
        {
            var srcGo = original as GameObject ?? (original as Component)?.go;
            // Anything that is neither a GameObject nor a Component is returned as is, not copied,
            // whereas Unity's Instantiate copies such objects too.
            if (srcGo == null) return original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(srcGo, null, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var kv in map.ToList())
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
            root.scene = Player.Building == Player.Assets ? Player.Assets : Player.Active;
            if (root.scene != Player.Assets) { Player.roots.Add(root); Player.Activate(root); }
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var before = Player.Building; Player.Building = Player.Assets;
            var g = new GameObject(src.name);
            Player.Building = before;
            g.tag = src.tag; g.layer = src.layer;
            typeof(GameObject).GetField("_active", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(g, src.activeSelf);
            map[src] = g;
            var t = g.transform; var st = src.transform;
            map[st] = t;
            t.localPosition = st.localPosition; t.localScale = st.localScale; t.localEulerAngles = st.localEulerAngles;
            if (parent != null)
            {
                typeof(Transform).GetField("_parent", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(t, parent);
                parent.children.Add(t);
                g.scene = null;
            }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = g; nc.name = g.name;
                g.components.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in st.children) CopyTree(ch.go, t, map);
            return g;
        }

        static IEnumerable<FieldInfo> Serialized(Type t)
        {
            for (var k = t; k != null && k != typeof(Component); k = k.BaseType)
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    yield return f;
                }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Serialized(src.GetType()))
            {
                if (!Copyable(f.FieldType)) continue;
                f.SetValue(dst, Copy(f.GetValue(src), map, 0));
            }
        }

        static bool Copyable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>)) return false;
            if (t.IsClass && t != typeof(string) && !t.IsArray && !typeof(Object).IsAssignableFrom(t) && !t.IsGenericType && !t.IsSerializable) return false;
            return true;
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || depth > 8) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList l && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in l) nl.Add(Copy(e, map, depth + 1));
                return nl;
            }
            if (t.IsSerializable)
            {
                var n = Activator.CreateInstance(t, true);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsNotSerialized && Copyable(f.FieldType)) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }
    }
}
