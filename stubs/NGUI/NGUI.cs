// Replacement for the NGUI user-interface plug-in (not NGUI's code), written from the game's calls:
// widgets hold their values, buttons run their EventDelegates on a click, tweens change their
// values over unscaled time and disable themselves when done, UIPlayTween runs onFinished when its
// tweens end. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>A method of a MonoBehaviour called by name; each parameter may be bound to a field of
/// another object, read when the delegate runs.</summary>
[Serializable]
public class EventDelegate
{
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;
        public object value;
        public object Value
        {
            get
            {
                if (obj == null || string.IsNullOrEmpty(this.field)) return value ?? obj;
                var t = obj.GetType();
                var f = t.GetField(this.field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) return f.GetValue(obj);
                return t.GetProperty(this.field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(obj);
            }
        }
    }

    public MonoBehaviour target;
    public string methodName;
    [SerializeField] Parameter[] mParameters;

    public EventDelegate() { }
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
        var m = target == null ? null : Find(target, methodName);
        mParameters = m == null ? new Parameter[0] : m.GetParameters().Select(p => new Parameter()).ToArray();
    }

    static MethodInfo Find(MonoBehaviour t, string name)
    {
        for (var k = t.GetType(); k != null; k = k.BaseType)
        {
            var m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            if (m != null) return m;
        }
        return null;
    }

    public Parameter[] parameters { get { return mParameters ?? (mParameters = new Parameter[0]); } }
    public bool isValid { get { return target != null && !string.IsNullOrEmpty(methodName); } }

    public bool Execute()
    {
        if (!isValid) return false;
        var m = Find(target, methodName);
        if (m == null) { Debug.LogWarning("EventDelegate: no method " + methodName + " on " + target.GetType().Name); return false; }
        var ps = m.GetParameters();
        var args = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++) args[i] = i < parameters.Length ? parameters[i].Value : null;
        try
        {
            var r = m.Invoke(target, args);
            if (r is System.Collections.IEnumerator e) target.StartCoroutine(e);
        }
        catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        return true;
    }

    public static void Add(List<EventDelegate> list, EventDelegate d)
    {
        if (list == null || d == null) return;
        if (list.Any(x => x.target == d.target && x.methodName == d.methodName)) return;
        list.Add(d);
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToList()) d.Execute();
    }
}

public class UIAtlas : UnityEngine.Object { }

public class UIRect : MonoBehaviour
{
    [Serializable]
    public class AnchorPoint { public Transform target; public int absolute; }
    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();
}

public class UIWidget : UIRect
{
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
    /// <summary>
    /// This does nothing in this stub; in NGUI it adjusts the widget's size and position to whole
    /// pixels (for a sprite or texture, to its image size).
    /// </summary>
    public void MakePixelPerfect() { }
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        Transform t = go == null ? null : go.transform;
        leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
        leftAnchor.absolute = left; bottomAnchor.absolute = bottom; rightAnchor.absolute = right; topAnchor.absolute = top;
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    public Flip flip;
    public float fillAmount = 1f;
    public FillDirection fillDirection;
    public bool invert;
}

public class UISprite : UIBasicSprite
{
    public string spriteName;
    public UIAtlas atlas;
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

public class UILabel : UIWidget
{
    public string text = "";
    public int maxLineCount;
    public int fontSize = 20;
}

public class UIPanel : UIRect
{
    public int depth;
    public float alpha = 1f;
    public Vector2 clipOffset;
}

/// <summary>Runs its onClick list on the OnClick message (a tap, or SendMessage).</summary>
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    void OnClick()
    {
        if (isActiveAndEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    void OnClick()
    {
        if (isActiveAndEnabled) EventDelegate.Execute(onClick);
    }
}

/// <summary>A tap flips the value and runs onChange.</summary>
public class UIToggle : MonoBehaviour
{
    public bool value;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    void OnClick()
    {
        if (!isActiveAndEnabled) return;
        value = !value;
        EventDelegate.Execute(onChange);
    }
}

public class UIInput : MonoBehaviour
{
    public string value = "";
    public string defaultText = "";
    public Color defaultColor = Color.black;
}

/// <summary>Lays its active children out in a column.</summary>
public class UITable : MonoBehaviour
{
    public Vector2 padding;
    public float rowHeight = 100;
    /// <summary>
    /// Each active child gets a fixed row of rowHeight plus padding.y, going down from y 0; for
    /// example, with rowHeight 100 and padding.y 10, the rows sit at 0, -110 and -220. NGUI's
    /// UITable instead sizes rows from each child's bounds and can lay out columns.
    /// </summary>
    public void Reposition()
    {
        float y = 0;
        foreach (Transform c in transform)
        {
            if (!c.gameObject.activeSelf) continue;
            c.localPosition = new Vector3(c.localPosition.x, y);
            y -= rowHeight + padding.y;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// This only moves the view's local y to 0; NGUI's ResetPosition places the view against the
    /// bounds of its content.
    /// </summary>
    public void ResetPosition() { transform.localPosition = new Vector3(transform.localPosition.x, 0); }
}

public class UIProgressBar : MonoBehaviour
{
    public float value;
}

/// <summary>Plays nothing: there is no audio output. Its volume is what the effects option sets.</summary>
public class UIPlaySound : MonoBehaviour
{
    public float volume = 1f;
    /// <summary>
    /// This does nothing in this stub; NGUI's UIPlaySound plays its clip at this volume.
    /// </summary>
    public void Play() { }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }
    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    public bool ignoreTimeScale = true;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    [SerializeField] float mFactor;
    [SerializeField] float mDirection = 1f;

    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); Sample(mFactor); } }
    public float amountPerDelta { get { return duration > 0 ? mDirection / duration : 1000f * mDirection; } }

    void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        mFactor += amountPerDelta * dt;
        if (style == Style.Loop) { if (mFactor > 1f) mFactor -= 1f; }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -mDirection; }
            else if (mFactor < 0f) { mFactor = -mFactor; mDirection = -mDirection; }
        }
        if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor);
            enabled = false;
            EventDelegate.Execute(onFinished);
            return;
        }
        Sample(mFactor);
    }

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }
    public void PlayForward() { Play(true); }
    public void ResetToBeginning() { mFactor = mDirection < 0 ? 1f : 0f; Sample(mFactor); }

    protected abstract void Sample(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    protected override void Sample(float f)
    {
        float a = Mathf.Lerp(from, to, f);
        var w = GetComponent<UIWidget>();
        if (w != null) w.alpha = a;
        var p = GetComponent<UIPanel>();
        if (p != null) p.alpha = a;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void Sample(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float f) { transform.localEulerAngles = Vector3.Lerp(from, to, f); }
}

/// <summary>Plays the tweens of one group on a target and runs onFinished once they all end.</summary>
public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup;
    public bool includeChildren = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    [NonSerialized] List<UITweener> playing;

    public void Play(bool forward)
    {
        var target = tweenTarget != null ? tweenTarget : gameObject;
        var all = includeChildren ? target.GetComponentsInChildren<UITweener>(true) : target.GetComponents<UITweener>();
        playing = all.Where(t => t.tweenGroup == tweenGroup).ToList();
        foreach (var t in playing)
        {
            if (!t.gameObject.activeSelf) t.gameObject.SetActive(true);
            t.Play(forward);
            t.ResetToBeginning();
        }
    }

    void Update()
    {
        if (playing == null || playing.Any(t => t != null && t.enabled)) return;
        playing = null;
        EventDelegate.Execute(onFinished);
    }
}
