// Replacement for the in-house network framework (Net_ST and its message types), written from the
// game's calls. It is connected to GameServer, a plain in-process stand-in for the game's server.
// Replies go to a Receive_Coroutine waiting for the sender, or else, a frame later, to sender.Event.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using LitJson;
using UnityEngine;

public interface MonoBehaviour_Event
{
    void Event(MSG_TYPE _msg_type, MSG_paser _msg);
}

/// <summary>A plain sender for calls made outside a MonoBehaviour.</summary>
public class ScriptNet : MonoBehaviour_Event
{
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg) { Debug.Log("ScriptNet: " + _msg_type + " " + _msg.GetText()); }
}

public enum ERROR_TYPE { NONE = 0, SERVER = 1 }

public enum MSG_TYPE
{
    SOCIAL_LOGIN, SOCIAL_LINK, LOG_OUT,
    VALUE_GET, VALUE_SET, INVEN_MONEY,
    MAIL_ADMIN, MAIL_LIST, MAIL_GET, MAIL_DEL,
    RANK_INFO, RANK_MY,
    PAKAGE_DB, PAKAGE_BUY, INVEN_DB, INVEN_NOW, INVEN_BUY,
    SERVER_ALERT,
    SERVER_MSG_LOG_OUT_FIRST, SERVER_MSG_NOT_FOUND_ID, SERVER_MSG_ALREADY_USE_VAL, SERVER_MSG_NOT_ENOUGH,
}

/// <summary>Reads a reply token by token; tokens are separated by a control character that no
/// payload holds.</summary>
public class MSG_paser
{
    public const char SEP = '\u001f';
    readonly string m_text;
    int m_pos;
    public MSG_paser(string _text, int _pos) { m_text = _text ?? string.Empty; m_pos = _pos; }
    public static MSG_paser Of(params object[] tokens) { return new MSG_paser(string.Join(SEP.ToString(), tokens), 0); }
    public string NextToken()
    {
        if (m_pos > m_text.Length) return string.Empty;
        int end = m_text.IndexOf(SEP, m_pos);
        if (end < 0) end = m_text.Length;
        string t = m_text.Substring(m_pos, end - m_pos);
        m_pos = end + 1;
        return t;
    }
    public void Skip(int _count) { for (int i = 0; i < _count; i++) NextToken(); }
    public string GetText() { return m_text; }
}

public class Net_ST
{
    static Net_ST s_I;
    public static Net_ST I { get { return s_I ?? (s_I = new Net_ST()); } }
    /// <summary>Drops the instance (a fresh start of the program).</summary>
    public static void Restart() { s_I = null; }

    public static class ERROR_BIT { public const ERROR_TYPE NONE = ERROR_TYPE.NONE; }

    public class QueueObj
    {
        public static class ERROR { public const ERROR_TYPE NONE = ERROR_TYPE.NONE; }
        public ERROR_TYPE IsError;
        public MSG_TYPE m_netType;
        public string m_msg_sand = string.Empty;
        public MSG_paser m_msg_receive = new MSG_paser(string.Empty, 0);
    }

    public class Result { public bool IsSuccess; }

    class Reply { public MonoBehaviour_Event sender; public QueueObj obj; public int frame; }

    readonly List<Reply> m_replies = new List<Reply>();
    readonly List<MonoBehaviour_Event> m_alertForms = new List<MonoBehaviour_Event>();
    bool m_connected;
    Dictionary<string, string> m_local;

    public int INVEN_GEM;
    public string m_LANG = "en";
    public Dictionary<int, JsonData> DIC_JSON_PRICE_DB;
    public JsonData JSON_INVEN_NOW;
    public Dictionary<string, Texture2D> eventImage = new Dictionary<string, Texture2D>();

    public GameServer Server { get { return GameServer.I; } }
    string Uid { get { return LOADTEXT("LOGIN_UID", string.Empty); } }

    #region local store
    string LocalFile { get { return Path.Combine(Player.DataPath, "local.json"); } }
    Dictionary<string, string> Local
    {
        get
        {
            if (m_local == null)
                m_local = File.Exists(LocalFile) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(LocalFile)) : new Dictionary<string, string>();
            return m_local;
        }
    }
    public void SAVETEXT(string _key, string _val)
    {
        Local[_key] = _val;
        Directory.CreateDirectory(Player.DataPath);
        File.WriteAllText(LocalFile, JsonSerializer.Serialize(Local));
    }
    public string LOADTEXT(string _key, string _default)
    {
        return Local.TryGetValue(_key, out var v) ? v : _default;
    }
    public void ACCOUNT_Init()
    {
        foreach (var k in new[] { "LOGIN_UID", "SOCIAL_TYPE", "SOCIAL_ID", "userData", "Stage" }) Local.Remove(k);
        SAVETEXT("IS_FIRST_PLAY", "true");
        STD.I.m_myNick = string.Empty;
        INVEN_GEM = 0;
    }
    #endregion

    #region session
    public void Connect(bool _auto, MonoBehaviour_Event _sender)
    {
        m_connected = true;
        STD.I.m_skeleton_json = Server.SkeletonJson();
        NetPump.Ensure();
    }
    public bool IsConnect() { return m_connected; }
    public void Exit() { m_connected = false; }
    public void Regist_AlertForm(MonoBehaviour_Event _sender)
    {
        m_alertForms.RemoveAll(f => f == null || (f is UnityEngine.Object o && o == null));
        if (!m_alertForms.Contains(_sender)) m_alertForms.Add(_sender);
        // The server pushes the alerts waiting in its store (SERVER_ALERT text) to the registered forms.
        foreach (var text in Server.TakeAlerts())
            foreach (var f in m_alertForms) Ok(f, MSG_TYPE.SERVER_ALERT, "alert", text);
    }

    public IEnumerator QUICK_JOIN(Action<Result> _done)
    {
        yield return null;
        string uid = Server.Join();
        SAVETEXT("LOGIN_UID", uid);
        _done(new Result { IsSuccess = uid != null });
    }
    public IEnumerator QUICK_LOGIN(Action<Result> _done)
    {
        yield return null;
        bool ok = m_connected && Server.Find(Uid) != null;
        if (ok) INVEN_GEM = Server.GetInt(Uid, "gem");
        _done(new Result { IsSuccess = ok });
    }
    #endregion

    #region offline values: the account's private values on the server, kept locally when offline
    public IEnumerator OFF_Load(Dictionary<string, string> _data, Action _done, bool _flag)
    {
        yield return null;
        if (_data != null)
            foreach (var k in _data.Keys.ToList())
            {
                string v = Server.Find(Uid) != null ? Server.Get(Uid, k) : LOADTEXT("OFF_" + k, null);
                if (v != null) _data[k] = v;
            }
        _done?.Invoke();
    }
    public IEnumerator OFF_Save(Dictionary<string, string> _data, Action _done, bool _flag)
    {
        foreach (var kv in _data)
        {
            SAVETEXT("OFF_" + kv.Key, kv.Value);
            if (Server.Find(Uid) != null) Server.Set(Uid, kv.Key, kv.Value);
            if (kv.Key == "gem") INVEN_GEM = int.Parse(kv.Value);
        }
        yield return null;
        _done?.Invoke();
    }
    #endregion

    #region replies
    void Post(MonoBehaviour_Event _sender, MSG_TYPE _type, ERROR_TYPE _err, string _sent, params object[] _tokens)
    {
        var q = new QueueObj { IsError = _err, m_netType = _type, m_msg_sand = _sent, m_msg_receive = MSG_paser.Of(_tokens) };
        if (_sender == null) return;
        m_replies.Add(new Reply { sender = _sender, obj = q, frame = Time.frameCount });
    }
    void Ok(MonoBehaviour_Event _s, MSG_TYPE _t, string _sent, params object[] _tokens) { Post(_s, _t, ERROR_TYPE.NONE, _sent, _tokens); }
    void Fail(MonoBehaviour_Event _s, MSG_TYPE _t, string _sent) { Post(_s, _t, ERROR_TYPE.SERVER, _sent, _t.ToString()); }

    public IEnumerator Receive_Coroutine(MonoBehaviour_Event _sender, QueueObj _result)
    {
        Reply r;
        while ((r = m_replies.FirstOrDefault(x => x.sender == _sender)) == null) yield return null;
        m_replies.Remove(r);
        _result.IsError = r.obj.IsError;
        _result.m_netType = r.obj.m_netType;
        _result.m_msg_sand = r.obj.m_msg_sand;
        _result.m_msg_receive = r.obj.m_msg_receive;
    }
    public void Clear_Coroutine(MonoBehaviour_Event _sender) { m_replies.RemoveAll(x => x.sender == _sender); }

    /// <summary>Replies nobody waited for go to the sender's Event a frame after they came.</summary>
    internal void Pump()
    {
        foreach (var r in m_replies.Where(x => x.frame < Time.frameCount).ToList())
        {
            m_replies.Remove(r);
            if (r.sender is UnityEngine.Object o && o == null) continue;
            r.sender.Event(r.obj.m_netType, r.obj.m_msg_receive);
        }
    }
    #endregion

    #region calls
    bool Online(MonoBehaviour_Event _s, MSG_TYPE _t, string _sent)
    {
        if (m_connected && Server.Find(Uid) != null) return true;
        Post(_s, MSG_TYPE.SERVER_MSG_LOG_OUT_FIRST, ERROR_TYPE.SERVER, _sent, "login first");
        return false;
    }

    public void Call_SocialLogin(MonoBehaviour_Event _s, string _type, string _id, string _pw, string _apk)
    {
        string uid = Server.FindSocial(_type, _id);
        if (uid == null) { Fail(_s, MSG_TYPE.SERVER_MSG_NOT_FOUND_ID, "SocialLogin"); return; }
        SAVETEXT("LOGIN_UID", uid);
        Ok(_s, MSG_TYPE.SOCIAL_LOGIN, "SocialLogin", uid, _type, _id, _apk, Server.Get(uid, "nick") ?? "", Server.GetInt(uid, "gem"), Server.GetInt(uid, "heart2"), 0, 0, 0, 0);
    }
    public void Call_SocialLink(MonoBehaviour_Event _s, string _type, string _id, bool _force = false)
    {
        if (!Online(_s, MSG_TYPE.SOCIAL_LINK, "SocialLink")) return;
        if (!Server.Link(Uid, _type, _id)) { Fail(_s, MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL, "SocialLink"); return; }
        Ok(_s, MSG_TYPE.SOCIAL_LINK, "SocialLink", "ok");
    }
    public void Call_Logout(MonoBehaviour_Event _s)
    {
        Ok(_s, MSG_TYPE.LOG_OUT, "Logout", "ok");
    }
    public void Call_PrivateValGet(MonoBehaviour_Event _s, string _key)
    {
        if (!Online(_s, MSG_TYPE.VALUE_GET, "PrivateValGet")) return;
        Ok(_s, MSG_TYPE.VALUE_GET, "PrivateValGet " + _key, Server.Get(Uid, _key) ?? string.Empty);
    }
    public void Call_PrivateValSet(MonoBehaviour_Event _s, string _key, string _val)
    {
        if (!Online(_s, MSG_TYPE.VALUE_SET, "PrivateValSet")) return;
        if (_key == "nick" && !Server.NickFree(Uid, _val)) { Fail(_s, MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL, "PrivateValSet nick"); return; }
        Server.Set(Uid, _key, _val);
        Ok(_s, MSG_TYPE.VALUE_SET, "PrivateValSet " + _key, _val);
    }
    public void Call_PrivateValAdd(MonoBehaviour_Event _s, string _key, int _delta)
    {
        if (!Online(_s, MSG_TYPE.VALUE_SET, "PrivateValAdd")) return;
        int v = Server.GetInt(Uid, _key) + _delta;
        if (v < 0) { Fail(_s, MSG_TYPE.SERVER_MSG_NOT_ENOUGH, "PrivateValAdd " + _key); return; }
        Server.Set(Uid, _key, v.ToString());
        if (_key == "gem") INVEN_GEM = v;
        Ok(_s, MSG_TYPE.VALUE_SET, "PrivateValAdd " + _key, v);
    }
    public void Call_InvenMoney(MonoBehaviour_Event _s)
    {
        if (!Online(_s, MSG_TYPE.INVEN_MONEY, "InvenMoney")) return;
        INVEN_GEM = Server.GetInt(Uid, "gem");
        Ok(_s, MSG_TYPE.INVEN_MONEY, "InvenMoney", INVEN_GEM, Server.GetInt(Uid, "gold"), Server.GetInt(Uid, "heart2"));
    }
    public void Call_MailAdmin(MonoBehaviour_Event _s, string _title, string _text, string _kind)
    {
        if (!Online(_s, MSG_TYPE.MAIL_ADMIN, "MailAdmin")) return;
        Server.MailAdmin(Uid, _title, _text, _kind);
        Ok(_s, MSG_TYPE.MAIL_ADMIN, "MailAdmin", "ok");
    }
    public void Call_MailList(MonoBehaviour_Event _s, int _start, int _count)
    {
        if (!Online(_s, MSG_TYPE.MAIL_LIST, "MailList")) return;
        var mails = Server.Mails(Uid);
        var tokens = new List<object> { mails.Count };
        foreach (var m in mails.Skip(_start).Take(_count))
            tokens.AddRange(new object[] { m.id, m.date, m.isNew ? 1 : 0, m.senderId, m.senderNick, m.title, m.attach });
        tokens.Add(string.Empty);
        Ok(_s, MSG_TYPE.MAIL_LIST, "MailList", tokens.ToArray());
    }
    public void Call_MailGet(MonoBehaviour_Event _s, string _id)
    {
        if (!Online(_s, MSG_TYPE.MAIL_GET, "MailGet")) return;
        var m = Server.TakeMail(Uid, _id, false);
        if (m == null) { Fail(_s, MSG_TYPE.SERVER_MSG_NOT_FOUND_ID, "MailGet"); return; }
        Ok(_s, MSG_TYPE.MAIL_GET, "MailGet", m.id, m.title, m.attach);
    }
    public void Call_MailDel(MonoBehaviour_Event _s, string _id)
    {
        if (!Online(_s, MSG_TYPE.MAIL_DEL, "MailDel")) return;
        var m = Server.TakeMail(Uid, _id, true);
        if (m == null) { Fail(_s, MSG_TYPE.SERVER_MSG_NOT_FOUND_ID, "MailDel"); return; }
        Ok(_s, MSG_TYPE.MAIL_DEL, "MailDel", "ok");
    }
    public void Call_RankInfo(MonoBehaviour_Event _s, string _type)
    {
        if (!Online(_s, MSG_TYPE.RANK_INFO, "RankInfo")) return;
        var rows = Server.RankRewards();
        var tokens = new List<object> { rows.Count };
        foreach (var r in rows) tokens.AddRange(new object[] { r[0], r[1], r[2] });
        tokens.Add(Server.WeekEnd().ToString("yyyy-MM-dd-HH"));
        Ok(_s, MSG_TYPE.RANK_INFO, "RankInfo " + _type, tokens.ToArray());
    }
    public void Call_RankMy(MonoBehaviour_Event _s, string _type, int _start, int _length, object _extra)
    {
        if (!Online(_s, MSG_TYPE.RANK_MY, "RankMy")) return;
        var ranking = Server.Ranking(_type);
        int my = ranking.FindIndex(r => r.uid == Uid);
        int myPoint = my < 0 ? 0 : ranking[my].point;
        var page = ranking.Skip(_start).Take(_length).ToList();
        var tokens = new List<object> { (my + 1) + ":" + myPoint, ranking.Count, page.Count };
        foreach (var r in page) tokens.AddRange(new object[] { r.nick, r.point });
        Ok(_s, MSG_TYPE.RANK_MY, "RankMy " + _type, tokens.ToArray());
    }
    public void Call_PakageDB(MonoBehaviour_Event _s)
    {
        if (!Online(_s, MSG_TYPE.PAKAGE_DB, "PakageDB")) return;
        Ok(_s, MSG_TYPE.PAKAGE_DB, "PakageDB", "db", Server.PackageJson());
    }
    public void Call_InvenDB(MonoBehaviour_Event _s)
    {
        if (!Online(_s, MSG_TYPE.INVEN_DB, "InvenDB")) return;
        var db = JsonMapper.ToObject(Server.PriceJson());
        DIC_JSON_PRICE_DB = new Dictionary<int, JsonData>();
        for (int i = 0; i < db.Count; i++) DIC_JSON_PRICE_DB[(int)db[i]["uid"]] = db[i];
        Ok(_s, MSG_TYPE.INVEN_DB, "InvenDB", "ok");
    }
    public void Call_InvenNow(MonoBehaviour_Event _s)
    {
        if (!Online(_s, MSG_TYPE.INVEN_NOW, "InvenNow")) return;
        JSON_INVEN_NOW = JsonMapper.ToObject(Server.InventoryJson(Uid));
        Ok(_s, MSG_TYPE.INVEN_NOW, "InvenNow", "ok");
    }
    public void Call_InvenBuy(MonoBehaviour_Event _s, string _uidCount)
    {
        if (!Online(_s, MSG_TYPE.INVEN_BUY, "InvenBuy")) return;
        string answer = Server.Buy(Uid, _uidCount);
        INVEN_GEM = Server.GetInt(Uid, "gem");
        JSON_INVEN_NOW = JsonMapper.ToObject(Server.InventoryJson(Uid));
        Ok(_s, MSG_TYPE.INVEN_BUY, "InvenBuy " + _uidCount, answer);
    }
    #endregion
}

/// <summary>Hands unawaited replies to their senders each frame; lives across scene loads.</summary>
public class NetPump : MonoBehaviour
{
    static NetPump s_pump;
    public static void Ensure()
    {
        if (s_pump != null) return;
        var go = new GameObject("NetPump");
        s_pump = go.AddComponent<NetPump>();
        DontDestroyOnLoad(go);
    }
    void Update() { Net_ST.I.Pump(); }
}
