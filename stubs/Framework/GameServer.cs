// Stand-in for the game's server (a game's server is not rebuilt): plain and in-process, kept in
// server.json in the data folder. Guest accounts, social links, private values with a unique nick,
// the weekly ranking from each account's score_week (closing a week mails the rank rewards), a
// mail box, an item price list, an empty package DB and an inventory per account, and the skeleton
// config. Every reply is computed from this store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class GameServer
{
    public class Mail { public string id { get; set; } public string date { get; set; } public bool isNew { get; set; } public string senderId { get; set; } public string senderNick { get; set; } public string title { get; set; } public string attach { get; set; } }
    public class Account
    {
        public Dictionary<string, string> values { get; set; } = new Dictionary<string, string>();
        public List<Mail> mails { get; set; } = new List<Mail>();
        public Dictionary<string, int> items { get; set; } = new Dictionary<string, int>();
    }
    public class Store
    {
        public int nextId { get; set; } = 1;
        public long weekEnd { get; set; }
        public int season { get; set; } = 1;
        public Dictionary<string, Account> accounts { get; set; } = new Dictionary<string, Account>();
        public Dictionary<string, string> social { get; set; } = new Dictionary<string, string>();
        public List<string> adminMails { get; set; } = new List<string>();
        /// <summary>Alert texts its operator puts here; each is handed out once.</summary>
        public List<string> alerts { get; set; } = new List<string>();
        /// <summary>Weekly rank rewards: condition, value, rewards.</summary>
        public List<string[]> rankRewards { get; set; } = new List<string[]>
        {
            new[] { "A위 이내", "1", "gem:100" },
            new[] { "A% 이내", "10", "gem:50" },
            new[] { "A% 이내", "50", "gem:20" },
            new[] { "A% 이내", "100", "gem:10" },
        };
        /// <summary>Items sold for stars (gem), gold or hearts: uid, price.</summary>
        public List<Dictionary<string, JsonElement>> prices { get; set; }
        public Dictionary<string, bool> skeleton { get; set; } = new Dictionary<string, bool> { { "view_bigbanner", true }, { "view_moregame", true }, { "view_attendance", true } };
    }

    static GameServer s_I;
    public static GameServer I { get { return s_I ?? (s_I = new GameServer()); } }
    public static void Restart() { s_I = null; }

    public readonly Store data;
    string File { get { return Path.Combine(Player.DataPath, "server.json"); } }

    GameServer()
    {
        data = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Store>(System.IO.File.ReadAllText(File)) : new Store();
        if (data.weekEnd == 0) data.weekEnd = NextWeekEnd(DateTime.UtcNow).Ticks;
        if (data.prices == null)
            data.prices = JsonSerializer.Deserialize<List<Dictionary<string, JsonElement>>>(
                "[{\"uid\":1,\"is_buy\":true,\"buy_gem\":5,\"buy_gold\":0,\"buy_heart\":0},{\"uid\":3,\"is_buy\":true,\"buy_gem\":10,\"buy_gold\":0,\"buy_heart\":0}]");
    }

    void Save()
    {
        Directory.CreateDirectory(Player.DataPath);
        System.IO.File.WriteAllText(File, JsonSerializer.Serialize(data));
    }

    static DateTime NextWeekEnd(DateTime from)
    {
        var d = from.Date.AddHours(15);
        while (d.DayOfWeek != DayOfWeek.Monday || d <= from) d = d.AddDays(1);
        return d;
    }

    public List<string> TakeAlerts()
    {
        var taken = data.alerts.ToList();
        data.alerts.Clear();
        if (taken.Count > 0) Save();
        return taken;
    }

    public string SkeletonJson() { return JsonSerializer.Serialize(data.skeleton); }

    public Account Find(string uid) { return uid != null && data.accounts.TryGetValue(uid, out var a) ? a : null; }

    public string Join()
    {
        string uid = "guest" + (data.nextId++);
        data.accounts[uid] = new Account();
        data.accounts[uid].values["heart2"] = "5";
        Save();
        return uid;
    }

    public string FindSocial(string type, string id) { data.social.TryGetValue(type + ":" + id, out var uid); return uid; }
    public bool Link(string uid, string type, string id)
    {
        var owner = FindSocial(type, id);
        if (owner != null && owner != uid) return false;
        data.social[type + ":" + id] = uid; Save();
        return true;
    }

    public string Get(string uid, string key) { var a = Find(uid); return a != null && a.values.TryGetValue(key, out var v) ? v : null; }
    public int GetInt(string uid, string key) { int.TryParse(Get(uid, key), out int v); return v; }
    public void Set(string uid, string key, string val) { var a = Find(uid); if (a == null) return; a.values[key] = val; Save(); }
    public bool NickFree(string uid, string nick) { return !data.accounts.Any(kv => kv.Key != uid && kv.Value.values.TryGetValue("nick", out var n) && n == nick); }

    public void MailAdmin(string uid, string title, string text, string kind) { data.adminMails.Add(uid + "|" + kind + "|" + title + "|" + text); Save(); }

    public List<Mail> Mails(string uid)
    {
        CloseWeekIfDue();
        return Find(uid).mails.ToList();
    }
    public Mail TakeMail(string uid, string id, bool delete)
    {
        var a = Find(uid); var m = a.mails.FirstOrDefault(x => x.id == id);
        if (m != null && delete) { a.mails.Remove(m); Save(); }
        return m;
    }
    public void SendMail(string uid, string title, string attach)
    {
        Find(uid).mails.Add(new Mail { id = "m" + (data.nextId++), date = DateTime.UtcNow.ToString("yyyy-MM-dd"), isNew = true, senderId = "admin", senderNick = "admin", title = title, attach = attach });
        Save();
    }

    public const string RankMailTitle = "$@#__Rank~Mail__!%&";
    public class Rank { public string uid; public string nick; public int point; }

    /// <summary>Accounts with a weekly score, best first.</summary>
    public List<Rank> Ranking(string type)
    {
        CloseWeekIfDue();
        return Ranked();
    }

    List<Rank> Ranked()
    {
        return data.accounts.Select(kv => new Rank { uid = kv.Key, nick = kv.Value.values.TryGetValue("nick", out var n) ? n : kv.Key, point = GetInt(kv.Key, "score_week") })
            .Where(r => r.point > 0).OrderByDescending(r => r.point).ToList();
    }
    public List<string[]> RankRewards() { return data.rankRewards; }
    public DateTime WeekEnd() { return new DateTime(data.weekEnd, DateTimeKind.Utc); }

    void CloseWeekIfDue() { if (DateTime.UtcNow.Ticks >= data.weekEnd) CloseWeek(); }

    /// <summary>Ends the week: mails each ranked account its reward and clears the weekly scores.</summary>
    public void CloseWeek()
    {
        var ranking = Ranked();
        for (int i = 0; i < ranking.Count; i++)
        {
            int rank = i + 1;
            foreach (var row in data.rankRewards)
            {
                int a = int.Parse(row[1]);
                bool hit = row[0] == "A점 이상" ? ranking[i].point >= a : row[0] == "A위 이내" ? rank <= a : row[0] == "A위 이외" ? rank > a : rank * 100 / ranking.Count <= a;
                if (!hit) continue;
                SendMail(ranking[i].uid, RankMailTitle, data.season + ":" + row[2].Split(',')[0].Split(':')[1] + ",");
                break;
            }
        }
        foreach (var acc in data.accounts.Values) acc.values.Remove("score_week");
        data.season++;
        data.weekEnd = NextWeekEnd(DateTime.UtcNow).Ticks;
        Save();
    }

    public string PackageJson() { return "[]"; }
    public string PriceJson() { return JsonSerializer.Serialize(data.prices); }
    public string InventoryJson(string uid)
    {
        var items = Find(uid).items.Select(kv => "{\"id\":" + kv.Key + ",\"count\":" + kv.Value + "}");
        return "{\"item_list\":[" + string.Join(",", items) + "]}";
    }

    /// <summary>Buys "uid:count" with the price's currency; "ok" or the reason.</summary>
    public string Buy(string uid, string uidCount)
    {
        var parts = uidCount.Split(':');
        var row = data.prices.FirstOrDefault(p => p["uid"].GetInt32().ToString() == parts[0]);
        if (row == null) return "no_item";
        int count = int.Parse(parts[1]);
        foreach (var cur in new[] { "gem", "gold", "heart" })
        {
            int price = row["buy_" + cur].GetInt32() * count;
            if (price <= 0) continue;
            string key = cur == "heart" ? "heart2" : cur;
            if (GetInt(uid, key) < price) return "not_enough_" + cur;
            Set(uid, key, (GetInt(uid, key) - price).ToString());
            break;
        }
        var items = Find(uid).items;
        items[parts[0]] = (items.TryGetValue(parts[0], out var n) ? n : 0) + count;
        Save();
        return "ok";
    }
}
