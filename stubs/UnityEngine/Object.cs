// Stand-in for the Unity engine (not Unity's code): the object tree, components, message methods,
// Instantiate as a deep copy and Destroy. The player loop that drives them is in Player.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps Unity's object model as plain C# objects: each GameObject owns a component list whose
    /// first entry is its Transform, activation changes are reported to Player so it can fire
    /// Awake, OnEnable and OnDisable, and message methods are found by reflection and cached.
    /// </summary>
    public class Object
    {
        string _name;
        internal bool destroyed;
        public string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            // Two different destroyed objects compare equal here, whereas Unity compares two such
            // references by identity and gives false.
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object o) { Player.Destroy(o); }
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            // A child's whole root is moved to the persistent scene; Unity accepts only root
            // objects, and otherwise warns and keeps nothing.
            if (go != null) go.transform.root.gameObject.scene = Player.Persistent;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Player.SceneObjects())
                if (go.activeInHierarchy) { var c = go.GetComponent(typeof(T)); if (c != null) return (T)(object)c; }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type t) { return go.GetComponent(t); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool inactive = false) { return go.GetComponentsInChildren<T>(inactive); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public void SendMessage(string method, object arg = null) { go.SendMessage(method, arg); }
        public new string name { get { return go.name; } set { go.name = value; } }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                bool was = isActiveAndEnabled;
                _enabled = value;
                Player.ActiveChanged(this, was);
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && go != null && go.activeInHierarchy && !destroyed; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal bool awoken;
        public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Player.StopCoroutines(this); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneData scene;
        bool _active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            scene = Player.Building ?? Player.Active;
            var t = new Transform();
            t.go = this;
            components.Add(t);
            if (scene != Player.Assets) Player.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy { get { return !destroyed && _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal SceneData SceneOf { get { return transform.root.gameObject.scene; } }
        internal bool IsAsset { get { return SceneOf == Player.Assets; } }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            var all = Player.BehavioursUnder(this);
            var was = all.Select(b => b.isActiveAndEnabled).ToArray();
            _active = value;
            for (int i = 0; i < all.Count; i++) Player.ActiveChanged(all[i], was[i]);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            c.name = name;
            components.Add(c);
            if (c is Behaviour b) Player.ActiveChanged(b, false);
            return c;
        }

        public Component GetComponent(Type t)
        {
            foreach (var c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>() { var c = GetComponent(typeof(T)); return c == null ? default(T) : (T)(object)c; }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            var c = GetComponent<T>();
            if (c != null) return c;
            foreach (Transform ch in transform) { var r = ch.gameObject.GetComponentInChildren<T>(); if (r != null) return r; }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> list, bool inactive)
        {
            if (!inactive && !g.activeInHierarchy) return;
            list.AddRange(g.GetComponents<T>());
            foreach (Transform ch in g.transform) Collect(ch.gameObject, list, inactive);
        }
        public void SendMessage(string method, object arg = null)
        {
            // A method name that no component has is ignored silently, unlike Unity's default
            // RequireReceiver option, which logs an error.
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour m) { if (arg == null) Messages.Send(m, method); else Messages.Send(m, method, arg); }
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }
        /// <summary>
        /// worldStays is ignored and the local values always stay, so the world position changes on
        /// reparenting; Unity's SetParent and parent setter keep the world position by default.
        /// </summary>
        public void SetParent(Transform p, bool worldStays = false)
        {
            if (_parent == p) return;
            var all = Player.BehavioursUnder(go);
            var was = all.Select(b => b.isActiveAndEnabled).ToArray();
            var scene = go.SceneOf;
            if (_parent != null) _parent.children.Remove(this); else Player.roots.Remove(go);
            _parent = p;
            if (p != null) p.children.Add(this);
            else { go.scene = scene; if (scene != Player.Assets) Player.roots.Add(go); }
            for (int i = 0; i < all.Count; i++) Player.ActiveChanged(all[i], was[i]);
        }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Vector3 lossyScale
        {
            get { var s = localScale; return _parent == null ? s : Vector3.Scale(_parent.lossyScale, s); }
        }
        public Vector3 position
        {
            // World position uses only the parent's position and scale; parent rotation is
            // ignored, unlike Unity.
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set
            {
                if (_parent == null) { localPosition = value; return; }
                var s = _parent.lossyScale; var d = value - _parent.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }
        public void Rotate(Vector3 e) { localEulerAngles += e; }
    }

    /// <summary>Finds message methods by name: most-derived declaration, any visibility.</summary>
    public static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        public static MethodInfo Find(Type t, string name, int args)
        {
            var key = (t, name, args);
            if (cache.TryGetValue(key, out var m)) return m;
            for (var k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return cache[key] = m;
        }
        public static bool Send(MonoBehaviour target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args.Length);
            if (m == null) return false;
            object r;
            try { r = m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
            if (r is IEnumerator routine) target.StartCoroutine(routine);
            return true;
        }
    }
}
