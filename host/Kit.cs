// Host helpers that lay out scene objects as the engine would load them from the scenes and
// prefabs: named nodes, buttons wired to the handlers the scene would call, blank art, and the
// inspector fields a script reads filled with children named after the fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Kit
{
    public static GameObject Node(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    public static GameObject Node(string name, GameObject parent, float x = 0, float y = 0) { return Node(name, parent.transform, x, y); }

    public static T Add<T>(GameObject go) where T : Component
    {
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static UILabel Label(GameObject parent, string name, string text = "")
    {
        var l = Add<UILabel>(Node(name, parent));
        l.text = text;
        return l;
    }

    /// <summary>A button whose onClick runs target.method (a GameObject argument gets the button).</summary>
    public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
    {
        var go = parent.transform.Find(name) != null ? parent.transform.Find(name).gameObject : Node(name, parent);
        Add<UISprite>(go);
        var b = Add<UIButton>(go);
        var d = new EventDelegate(target, method);
        foreach (var p in d.parameters) p.obj = go;
        b.onClick.Add(d);
        return b;
    }

    /// <summary>Fills the null inspector fields of a script: objects and components become
    /// children named after the field, art and sound become blank placeholders.</summary>
    public static T Fill<T>(T c, int depth = 0) where T : Component
    {
        if (depth > 3) return c;
        for (var k = c.GetType(); k != null && k.Assembly.GetName().Name == "Game"; k = k.BaseType)
        {
            if (k.Name.StartsWith("UI") && k != typeof(UIModifier) || k.Name.StartsWith("Tween")) continue;
            foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (f.IsNotSerialized || f.GetValue(c) != null) continue;
                var v = Make(f.FieldType, f.Name, c.gameObject, depth);
                if (v != null) f.SetValue(c, v);
            }
        }
        return c;
    }

    static object Make(Type t, string name, GameObject owner, int depth)
    {
        if (t == typeof(GameObject)) return Node(name, owner);
        if (t == typeof(Transform)) return Node(name, owner).transform;
        if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (depth == 0 || !IsScript(t)))
        {
            var comp = Node(name, owner).AddComponent(t);
            if (comp is MonoBehaviour) Fill(comp, depth + 1);
            return comp;
        }
        if (t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Texture) || t == typeof(UIAtlas))
        {
            var o = (UnityEngine.Object)Activator.CreateInstance(t);
            o.name = name;
            return o;
        }
        if (t.IsArray)
        {
            var e = t.GetElementType();
            int n = e == typeof(Sprite) || e == typeof(AudioClip) || e == typeof(Color) ? 10 : 4;
            if (e == typeof(string) || e.IsPrimitive) return null;
            var a = Array.CreateInstance(e, n);
            for (int i = 0; i < n; i++)
                a.SetValue(e == typeof(Color) ? new Color(1, 1 - i * 0.1f, 0.5f) : Make(e, name + "_" + i, owner, depth), i);
            return a;
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
        return null;
    }

    /// <summary>The game's own scripts (not the engine's or NGUI's components).</summary>
    static bool IsScript(Type t) { return t.Assembly.GetName().Name == "Game" && !t.Name.StartsWith("UI") && !t.Name.StartsWith("Tween"); }

    /// <summary>A popup prefab in the style of the game's ScriptPopup* files: its fields filled, the
    /// shadow with its opening and closing tweens, the closing UIPlayTween wired to Closed.</summary>
    public static T Popup<T>(string name, params string[] buttons) where T : MonoBehaviour
    {
        return Player.Prefab(() =>
        {
            var root = Node(name);
            root.layer = LayerMask.NameToLayer("UI");
            var pop = root.AddComponent<T>();
            var shadow = typeof(T).GetField("m_sprite_shadow");
            if (shadow != null) shadow.SetValue(pop, UiKit.Shadow(root));
            Fill(pop);
            if (typeof(T).GetMethod("Closed") != null) UiKit.Closing(root, pop, "Closed");
            for (int i = 0; i + 1 < buttons.Length; i += 2) Button(root, buttons[i], pop, buttons[i + 1]);
            return pop;
        });
    }

    /// <summary>A ScriptPopupOk-style prefab (ok, cancel and close buttons close it).</summary>
    public static T OkPopup<T>(string name, string title, string text) where T : ScriptPopupOk
    {
        var pop = Popup<T>(name);
        pop.m_titleLabel.AddComponent<UILabel>().text = title;
        pop.m_textLabel.AddComponent<UILabel>().text = text;
        pop.m_BtnOk.name = "Btn_Ok"; pop.m_BtnCancel.name = "Btn_Cancel"; pop.m_BtnClose.name = "Btn_Close";
        foreach (var b in new[] { pop.m_BtnOk, pop.m_BtnCancel, pop.m_BtnClose }) Button(pop.gameObject, b.name, pop, "Close");
        return pop;
    }

    /// <summary>Full path of an object from its scene root.</summary>
    public static string PathOf(Transform t)
    {
        var parts = new List<string>();
        for (; t != null; t = t.parent) parts.Insert(0, t.gameObject.name);
        return string.Join("/", parts);
    }
}
