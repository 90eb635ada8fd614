// Replacement for the in-house UI framework (STM, STD, AF_*, D_Int32 and helpers), written from the
// game's calls. STM builds its popups under the given parent from the game's ScriptPopupOk and
// ScriptPopupText; texts and the item table are read from small data files in Data/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum VIEW_STATE { NONE, SHOWING, OPENED }

/// <summary>Options and view states; the options and the policy flag are kept across runs.</summary>
public class STD
{
    static STD s_I;
    public static STD I { get { return s_I ?? (s_I = new STD()); } }
    public static void Restart() { s_I = null; }

    static bool Flag(string k, bool d) { return PlayerPrefs.GetInt(k, d ? 1 : 0) == 1; }
    public bool OPTION_BGM { get { return Flag("OPTION_BGM", true); } set { PlayerPrefs.SetInt("OPTION_BGM", value ? 1 : 0); } }
    public bool OPTION_FX { get { return Flag("OPTION_FX", true); } set { PlayerPrefs.SetInt("OPTION_FX", value ? 1 : 0); } }
    public bool OPTION_NOTI { get { return Flag("OPTION_NOTI", true); } set { PlayerPrefs.SetInt("OPTION_NOTI", value ? 1 : 0); } }
    public bool MAINMENU_POLICY { get { return Flag("MAINMENU_POLICY", false); } set { PlayerPrefs.SetInt("MAINMENU_POLICY", value ? 1 : 0); } }
    public string PLAYING_STAGE { get { return PlayerPrefs.GetString("PLAYING_STAGE", "0"); } set { PlayerPrefs.SetString("PLAYING_STAGE", value); } }
    public string m_myNick = string.Empty;
    public int PLAYING_RANK;
    public string m_server_app_ver = "1.0.0";
    public string m_skeleton_json = "{}";
    public VIEW_STATE m_isView_MainPolicy, m_isView_MainNotice, m_isView_MainOthergame, m_isView_MainAttendance;
}

/// <summary>An int kept as it is; converts both ways and prints the plain number.</summary>
public struct D_Int32
{
    readonly int m_value;
    D_Int32(int v) { m_value = v; }
    public static implicit operator D_Int32(int v) { return new D_Int32(v); }
    public static explicit operator int(D_Int32 d) { return d.m_value; }
    public static bool operator ==(D_Int32 a, int b) { return a.m_value == b; }
    public static bool operator !=(D_Int32 a, int b) { return a.m_value != b; }
    public override bool Equals(object o) { return o is D_Int32 d && d.m_value == m_value; }
    public override int GetHashCode() { return m_value; }
    public override string ToString() { return m_value.ToString(); }
}

public static class NickNameChecker
{
    static string[] s_words;
    /// <summary>True when the nick holds a banned word (Data/banned_words.txt, one a line).</summary>
    public static bool badNameCheck(string _nick)
    {
        if (s_words == null)
        {
            var f = Path.Combine(AppContext.BaseDirectory, "Data", "banned_words.txt");
            s_words = File.Exists(f) ? File.ReadAllLines(f).Select(w => w.Trim().ToLowerInvariant()).Where(w => w.Length > 0).ToArray() : new string[0];
        }
        string n = (_nick ?? string.Empty).ToLowerInvariant();
        return s_words.Any(w => n.Contains(w));
    }
}

public class WaitForUnscaledSeconds : CustomYieldInstruction
{
    readonly float m_until;
    public WaitForUnscaledSeconds(float _seconds) { m_until = Time.realtimeSinceStartup + _seconds; }
    public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_until; } }
}

public class AF_STM
{
    static AF_STM s_I;
    public static AF_STM I { get { return s_I ?? (s_I = new AF_STM()); } }
    public void Resource_Clear() { Debug.Log("AF_STM: sprite bundles released"); }
}

/// <summary>The sprite-animation player: which bundle and animation it shows, its frame and pause
/// flag. Blank art: a bundle's script values come with its art, so none are here.</summary>
public class AF_SPRITE_ANI : MonoBehaviour
{
    public string m_sprite = string.Empty;
    public string m_animation = string.Empty;
    public int m_animationId;
    public float m_frame;
    public bool m_isPause;
    public void SetSprite(string _name) { m_sprite = _name; }
    public string GetScript(string _key) { return string.Empty; }
    public void SetAnimation(string _name) { m_animation = _name; m_frame = 0; }
    public int GetAnimationID() { return m_animationId; }
    public void SetFrame(float _frame) { m_frame = _frame; }
    public void Update(float _dt) { if (!m_isPause) m_frame += _dt; }
    void Update() { Update(Time.deltaTime); }
}

/// <summary>The exit and other-games popups: an ok popup with a yes/no answer.</summary>
public class ScriptPopupExit : ScriptPopupOk
{
    public enum POPUP_TYPE { EXIT, OTHERS }
    public POPUP_TYPE m_type;
}

public class ScriptPopupPause : ScriptPopupOk
{
    public enum POPUP_TYPE { EXIT }
    public POPUP_TYPE m_type;
}

/// <summary>A short cover under the given parent; it loads the named scene, or removes itself.</summary>
public class ScriptPopupEyecatch : MonoBehaviour
{
    public string m_scene;
    public float m_time = 0.3f;
    IEnumerator Start()
    {
        yield return new WaitForUnscaledSeconds(m_time);
        if (!string.IsNullOrEmpty(m_scene)) SceneManager.LoadScene(m_scene);
        else Destroy(gameObject);
    }
}

public class STM
{
    static STM s_I;
    public static STM I { get { return s_I ?? (s_I = new STM()); } }
    public static void Restart() { s_I = null; }

    Dictionary<string, string> m_text;
    Dictionary<string, string[][]> m_tables = new Dictionary<string, string[][]>();

    static string DataFile(string _name) { return Path.Combine(AppContext.BaseDirectory, "Data", _name); }

    /// <summary>The text table (Data/text.json); a missing key comes back as given.</summary>
    public string Trans(string _key)
    {
        if (m_text == null)
            m_text = File.Exists(DataFile("text.json")) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(DataFile("text.json"))) : new Dictionary<string, string>();
        return _key != null && m_text.TryGetValue(_key, out var v) ? v : _key;
    }

    string[][] Table(string _table)
    {
        if (!m_tables.TryGetValue(_table, out var rows))
            m_tables[_table] = rows = File.ReadAllLines(DataFile(_table + ".csv")).Skip(1).Where(l => l.Length > 0).Select(l => l.Split(',')).ToArray();
        return rows;
    }
    public string Table_Text(string _table, int _col, int _row) { return Table(_table)[_row][_col]; }
    public int Table_FindRow(string _table, int _col, string _key) { return Array.FindIndex(Table(_table), r => r[_col] == _key); }

    public bool Is_PRESS_BACK(MonoBehaviour _sender) { return Input.GetKeyUp(KeyCode.Escape); }

    public void ShowToast(string _msg, string _x = "") { Debug.Log("toast: " + _msg); }

    public void FlyItem(MonoBehaviour _sender, Vector3 _from, Vector3 _to, string _itemUid) { Debug.Log("fly item " + _itemUid); }

    /// <summary>Server errors in an ok popup; other unhandled messages are logged.</summary>
    public void Default_Event(MonoBehaviour _sender, Transform _parent, MSG_TYPE _type, MSG_paser _msg)
    {
        if (_type.ToString().StartsWith("SERVER_MSG_")) PopupOk(_sender, _parent, "server", _type.ToString());
        else Debug.Log("unhandled message " + _type + ": " + _msg.GetText());
    }

    #region popups
    /// <summary>The framework's popup template: title, text, shadow with its tweens, ok, cancel and
    /// close buttons wired to Close, the closing UIPlayTween wired to Closed.</summary>
    static T BuildOk<T>(Transform _parent, string _name) where T : ScriptPopupOk
    {
        var root = UiKit.Node(_name, _parent);
        var pop = root.AddComponent<T>();
        pop.m_titleLabel = UiKit.Label("Label_Title", root.transform, "").gameObject;
        pop.m_textLabel = UiKit.Label("Label_Text", root.transform, "").gameObject;
        pop.m_sprite_shadow = UiKit.Shadow(root);
        pop.m_BtnOk = UiKit.Button("Btn_Ok", root.transform, pop, "Close").gameObject;
        pop.m_BtnCancel = UiKit.Button("Btn_Cancel", root.transform, pop, "Close").gameObject;
        pop.m_BtnClose = UiKit.Button("Btn_Close", root.transform, pop, "Close").gameObject;
        UiKit.Closing(root, pop, "Closed");
        // An answered popup leaves the popup layer before the answer reaches the caller, so the
        // caller finds the layer free (SceneMain opens its next popup only on an empty layer).
        var layer = root.AddComponent<PopupLayer>();
        foreach (var b in new[] { pop.m_BtnOk, pop.m_BtnCancel, pop.m_BtnClose })
            b.GetComponent<UIButton>().onClick.Insert(0, new EventDelegate(layer, "Leave"));
        pop.m_sprite_shadow.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(layer, "Leave"));
        return pop;
    }

    public GameObject PopupOk(MonoBehaviour _s, Transform _p, string _title, string _text, string _method = null, string _ret = null)
    {
        var pop = BuildOk<ScriptPopupOk>(_p, "PopupOk");
        pop.init_ok(_s, _method, _ret, Trans(_title), Trans(_text));
        return pop.gameObject;
    }

    public GameObject PopupYesNo(MonoBehaviour _s, Transform _p, string _title, string _text, string _yesMethod, string _yesRet, string _noMethod = null, string _noRet = null)
    {
        var pop = BuildOk<ScriptPopupOk>(_p, "PopupYesNo");
        pop.init_yes_no(_s, _yesMethod, _yesRet, _noMethod, _noRet, Trans(_title), Trans(_text));
        return pop.gameObject;
    }

    public GameObject PopupExit(MonoBehaviour _s, Transform _p, string _title, string _text, string _okMethod, string _okRet, string _cancelMethod, string _cancelRet, ScriptPopupExit.POPUP_TYPE _type)
    {
        var pop = BuildOk<ScriptPopupExit>(_p, "PopupExit");
        pop.m_type = _type;
        pop.init_yes_no(_s, _okMethod, _okRet, _cancelMethod, _cancelRet, Trans(_title), Trans(_text));
        return pop.gameObject;
    }

    public GameObject PopupOtherGame(MonoBehaviour _s, Transform _p, string _title, string _text, string _okMethod, string _okRet, string _cancelMethod, string _cancelRet, ScriptPopupExit.POPUP_TYPE _type)
    {
        var go = PopupExit(_s, _p, _title, _text, _okMethod, _okRet, _cancelMethod, _cancelRet, _type);
        go.name = "PopupOtherGame";
        return go;
    }

    public GameObject PopupPause(MonoBehaviour _s, Transform _p, string _title, string _text, string _okMethod, string _okRet, string _cancelMethod, string _cancelRet, ScriptPopupPause.POPUP_TYPE _type)
    {
        var pop = BuildOk<ScriptPopupPause>(_p, "PopupPause");
        pop.m_type = _type;
        pop.init_yes_no(_s, _okMethod, _okRet, _cancelMethod, _cancelRet, Trans(_title), Trans(_text));
        return pop.gameObject;
    }

    public GameObject PopupPauseOk(MonoBehaviour _s, Transform _p, string _title, string _method, string _ret)
    {
        var pop = BuildOk<ScriptPopupPause>(_p, "PopupPauseOk");
        pop.init_ok(_s, _method, _ret, Trans(_title), string.Empty);
        return pop.gameObject;
    }

    public GameObject PopupText(MonoBehaviour _s, Transform _p, string _method, string _ret, string _title, string _text, string _order, bool _isMultiLine, bool _isNotice)
    {
        var root = UiKit.Node("PopupText", _p);
        var pop = root.AddComponent<ScriptPopupText>();
        pop.m_bodyFramel = UiKit.Node("Sprite_Body", root.transform).AddComponent<UISprite>();
        pop.m_titleLabel = UiKit.Label("Label_Title", root.transform, "").gameObject;
        pop.m_textInput = UiKit.Node("Input", root.transform);
        pop.m_textInput.AddComponent<UIInput>();
        pop.m_textlabel = UiKit.Label("Label", pop.m_textInput.transform, "");
        pop.m_sprite_shadow = UiKit.Shadow(root);
        pop.m_BtnOk = UiKit.Button("Btn_Ok", root.transform, pop, "Button_OK").gameObject;
        UiKit.Closing(root, pop, "Closed");
        pop.init_ok(_s, _method, _ret, Trans(_title), _text, _order, _isMultiLine, _isNotice);
        return root;
    }

    public GameObject PopupLoading(Transform _p)
    {
        return UiKit.Node("PopupLoading", _p);
    }

    public GameObject PopupEyecatch(Transform _p, bool _goScene, string _scene = null)
    {
        var go = UiKit.Node("PopupEyecatch", _p);
        go.AddComponent<ScriptPopupEyecatch>().m_scene = _goScene ? _scene : null;
        return go;
    }
    #endregion
}

/// <summary>Takes an answered popup off its popup layer while it closes.</summary>
public class PopupLayer : MonoBehaviour
{
    public void Leave()
    {
        var layer = transform.parent;
        if (layer != null && layer.parent != null && GetComponent<ScriptPopupOk>().m_UI_SATATE == ScriptPopupOk.UI_STATE.READY_TOUCH)
            transform.parent = layer.parent;
    }
}

/// <summary>Builds the framework's UI objects from code (its prefabs, in the plainest form).</summary>
public static class UiKit
{
    public static GameObject Node(string _name, Transform _parent)
    {
        var go = new GameObject(_name);
        if (_parent != null)
        {
            go.transform.parent = _parent;
            go.layer = _parent.gameObject.layer;
        }
        return go;
    }

    public static UILabel Label(string _name, Transform _parent, string _text)
    {
        var l = Node(_name, _parent).AddComponent<UILabel>();
        l.text = _text;
        return l;
    }

    /// <summary>A button whose onClick calls target.method.</summary>
    public static UIButton Button(string _name, Transform _parent, MonoBehaviour _target, string _method)
    {
        var go = Node(_name, _parent);
        go.AddComponent<UISprite>();
        var b = go.AddComponent<UIButton>();
        if (_target != null) b.onClick.Add(new EventDelegate(_target, _method));
        return b;
    }

    /// <summary>The popup shadow: fades in when the popup opens (group 0), out when it closes (group 1).</summary>
    public static GameObject Shadow(GameObject _root)
    {
        var go = Node("Sprite_Shadow", _root.transform);
        go.AddComponent<UISprite>().alpha = 0f;
        var open = go.AddComponent<TweenAlpha>();
        open.from = 0f; open.to = 0.7f; open.duration = 0.2f;
        var close = go.AddComponent<TweenAlpha>();
        close.from = 0.7f; close.to = 0f; close.duration = 0.2f; close.tweenGroup = 1; close.enabled = false;
        go.AddComponent<UIEventTrigger>();
        return go;
    }

    /// <summary>The closing animation of a popup: plays group 1, then calls target.method.</summary>
    public static UIPlayTween Closing(GameObject _root, MonoBehaviour _target, string _method)
    {
        var pt = _root.AddComponent<UIPlayTween>();
        pt.tweenTarget = _root; pt.tweenGroup = 1;
        pt.onFinished.Add(new EventDelegate(_target, _method));
        return pt;
    }
}
