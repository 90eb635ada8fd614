// The start: does the Unity player's part and no more. Registers the scenes, starts at MainScene,
// runs the fixed-step player loop and takes the user's input as typed commands; prints the screen
// as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>The logo scene the game returns to: it starts MainScene again.</summary>
public class CiLogo : MonoBehaviour
{
    /// <summary>
    /// Loading this scene leads straight back to MainScene on the first Start.
    /// </summary>
    void Start() { SceneManager.LoadScene("MainScene"); }
}

public static class Host
{
    /// <summary>
    /// Screen height in the same units as Drag's y, used to turn a touch height into a 0 to 1
    /// fraction.
    /// </summary>
    public const int ScreenH = 1280;

    /// <summary>A fresh start of the program on the given data folder.</summary>
    public static void Boot(string dataDir = null, int seed = 1)
    {
        // Player.Reset comes first, so the data path and scene registrations below start from an
        // empty player.
        Player.Reset();
        if (dataDir != null) Player.DataPath = dataDir;
        PlayerPrefs.Save();
        Net_ST.Restart(); STD.Restart(); STM.Restart(); GameServer.Restart();
        G.Ads.RewardAd.NextAnswer = null;
        G.Platform.Game.Achievements.Clear();
        G.Store.NextPurchasePaid = false;
        // Seeding Random makes two boots with the same seed replay the same sequence.
        UnityEngine.Random.InitState(seed);
        Player.RegisterScene("MainScene", MainScene.Build);
        Player.RegisterScene("GameScene", GameScene.Build);
        Player.RegisterScene("CiScene", () => Kit.Node("Logo").AddComponent<CiLogo>());
        // All three scenes are registered before loading, so later loads by name, including
        // CiLogo's, find their builders.
        Player.LoadSceneNow("MainScene");
    }

    public static void Wait(float seconds) { Player.Run(seconds); }

    /// <summary>A user's pace: the game runs on a moment after an action, and on until the popups
    /// that opened are ready for a touch.</summary>
    public static void Pace()
    {
        Wait(0.5f);
        // After the half second, waits up to ten more 0.1 s steps while any active ScriptPopupOk
        // is still CREATED. A pace therefore lasts at most 1.5 s.
        for (int i = 0; i < 10 && Player.Objects.Any(g => g.activeInHierarchy && g.GetComponent<ScriptPopupOk>()?.m_UI_SATATE == ScriptPopupOk.UI_STATE.CREATED); i++)
            Wait(0.1f);
    }

    /// <summary>An object by its path from the scene root, or by the end of its path.</summary>
    public static GameObject Find(string path)
    {
        var all = Player.Objects.Where(g => g.activeInHierarchy).ToList();
        // An exact full path wins. Otherwise the last active object in Player.Objects whose path
        // ends in "/" + path is used: "Menu/Btn_Play" matches "UI/Menu/Btn_Play".
        return all.FirstOrDefault(g => Kit.PathOf(g.transform) == path)
            ?? all.LastOrDefault(g => Kit.PathOf(g.transform).EndsWith("/" + path));
    }

    /// <summary>An NGUI click on the object.</summary>
    public static bool Tap(string path)
    {
        var go = Find(path);
        if (go == null) return false;
        // One Step follows the message, so the click's results settle before Pace.
        go.SendMessage("OnClick");
        Player.Step();
        return true;
    }

    public static bool Type(string path, string text)
    {
        // The UIInput may sit on the found object or any child of it.
        var input = Find(path)?.GetComponentInChildren<UIInput>();
        if (input == null) return false;
        input.value = text;
        return true;
    }

    public static void Back()
    {
        Input.PressKey(KeyCode.Escape);
        Player.Step();
    }

    /// <summary>A touch drag in screen units (origin bottom left), over frames. An open popup takes
    /// the press, so then no zone gets it.</summary>
    public static void Drag(float x1, float y1, float x2, float y2)
    {
        float f = y1 / ScreenH;
        // For example, y1 = 640 gives f = 0.5. The press counts as a shot only if f lies between
        // the two GlobalDefines shoot-line bounds.
        bool shootZone = GlobalDefines.g_ShootLineYStart <= f && f <= GlobalDefines.g_ShootLineYEnd;
        // OnHover goes to a zone only when no popup is open.
        if (!Popups().Any())
            Find(shootZone ? "InputZone_Shoot" : "InputZone_Menu")?.SendMessage("OnHover", true);
        Input.Touch(new Vector3(x1, y1), true);
        Player.Step();
        for (int i = 1; i <= 10; i++)
        {
            // Ten evenly spaced moves follow the press; i = 5 is the midpoint. With press and
            // release the drag takes twelve steps.
            Input.Touch(new Vector3(x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10), true);
            Player.Step();
        }
        Input.Touch(new Vector3(x2, y2), false);
        Player.Step();
    }

    /// <summary>
    /// A block's letter comes from its kind, clamped to the last entry: kind 25 gives "F". The
    /// letter is followed by its Glood value.
    /// </summary>
    static readonly string[] Kinds = { "B", "T", "T", "T", "T", "T", "R", "N", "Z", "I", "C", "H", "M", "X", "F", "F", "F", "F", "F", "F" };
    /// <summary>
    /// Indexed by an item's kind in the same order as GameScene's items.Samples, with "" at 0.
    /// </summary>
    static readonly string[] Items = { "", "BX", "BY", "B+", "CP", "BO", "RS", "DE", "JU", "ST" };

    public static string Screen()
    {
        var sb = new StringBuilder();
        sb.AppendLine("== " + Player.ActiveSceneName + " ==");
        if (Player.ActiveSceneName == "MainScene")
        {
            var main = UnityEngine.Object.FindObjectOfType<SceneMain>();
            sb.AppendLine("state " + main.m_UI_SATATE + "  nick '" + main.m_nickname.text + "'  stage " + main.m_stage_now.text + "  rank " + main.m_rank_now.text + "  stars " + Net_ST.I.INVEN_GEM);
            sb.AppendLine("quest badge " + (main.m_QuestNotiCheck.notice.activeSelf ? "on" : "off") + "  cats " + main.m_CatFishUI.catCount.text + "  quest cats " + main.m_CatFishUI.questCatCount.text);
            // The banner is printed only while its TweenPosition has moved off 0. MainScene builds
            // that tween disabled.
            if (main.m_top_message.GetComponent<TweenPosition>().tweenFactor > 0)
                sb.AppendLine("banner: " + main.m_top_message.transform.Find("Label").GetComponent<UILabel>().text);
        }
        if (Player.ActiveSceneName == "GameScene")
        {
            var bm = Singleton<BlockManager>.Instance;
            sb.AppendLine("stage " + bm.stage + "  balls " + Singleton<BallManager>.Instance.BallIngre + "  stars " + Net_ST.I.INVEN_GEM + "  state " + Singleton<BallManager>.Instance.gameState);
            if (bm.blockMap != null)
                for (int y = 0; y < GlobalDefines.g_BlockMapHeight; y++)
                {
                    sb.Append(y).Append(' ');
                    for (int x = 0; x < GlobalDefines.g_BlockCountPerLine; x++)
                    {
                        var h = bm.blockMap[x, y];
                        // Inactive or empty cells print ".", and unknown holder types print "?".
                        // Every cell is padded to five characters so the columns line up.
                        string cell = h == null || !h.gameObject.activeInHierarchy ? "." :
                            h is BlockHolder b ? Kinds[Math.Min(b.kind, Kinds.Length - 1)] + b.Glood :
                            h is BallAdder ? "+1" : h is ItemHolder i ? Items[i.kind] : "?";
                        sb.Append(cell.PadRight(5));
                    }
                    sb.AppendLine();
                }
        }
        foreach (var popup in Popups())
        {
            var texts = popup.GetComponentsInChildren<UILabel>().Where(l => !string.IsNullOrEmpty(l.text)).Select(l => l.text.Replace("\n", " ").Replace("\r", ""))
                .Concat(popup.GetComponentsInChildren<UIInput>().Select(i => "input: " + (i.value.Length > 0 ? i.value : "[" + i.defaultText + "]")));
            var buttons = popup.GetComponentsInChildren<UIButton>().Select(b => b.gameObject.name);
            sb.AppendLine("[" + popup.name + "] " + string.Join(" | ", texts) + "  (" + string.Join(", ", buttons) + ")");
        }
        return sb.ToString();
    }

    static IEnumerable<Transform> Popups()
    {
        // Both scenes name their popup holder PopupParent. Only active children of active holders
        // are listed.
        return Player.Objects.Where(g => g.name == "PopupParent" && g.activeInHierarchy).ToList()
            .SelectMany(p => p.transform.Cast<Transform>()).Where(t => t.gameObject.activeInHierarchy);
    }

    /// <summary>Reads one command a line until quit, printing the screen after each.</summary>
    public static void Run(TextReader input, TextWriter output)
    {
        output.Write(Screen());
        string line;
        while ((line = input.ReadLine()) != null)
        {
            // At most three parts: "type <path> <text>" keeps spaces inside the text.
            var w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            string note = string.Empty;
            switch (w[0])
            {
                case "quit": return;
                case "tap": if (!Tap(line.Trim().Substring(4))) note = "no such object"; break;
                case "type": if (w.Length < 3 || !Type(w[1], w[2])) note = "no input there"; break;
                case "drag":
                    // drag reads the numbers from the whole trimmed line, in order x1 y1 x2 y2.
                    var n = line.Trim().Split(' ').Skip(1).Select(float.Parse).ToArray();
                    Drag(n[0], n[1], n[2], n[3]);
                    break;
                case "back": Back(); break;
                case "wait": Wait(w.Length > 1 ? float.Parse(w[1]) : 1f); break;
                case "show": break;
                default: note = "commands: tap <path>, drag x1 y1 x2 y2, type <path> <text>, back, wait <s>, show, quit"; break;
            }
            // Every command except wait and show is followed by a user's pace, including unknown
            // ones, before the note and the screen print.
            if (w[0] != "wait" && w[0] != "show") Pace();
            if (note.Length > 0) output.WriteLine(note);
            if (Player.QuitRequested) { output.WriteLine("the game quit"); return; }
            // A missing scene is reported once, and then the flag is cleared.
            if (Player.MissingScene != null) { output.WriteLine("scene not in this build: " + Player.MissingScene); Player.MissingScene = null; }
            output.Write(Screen());
        }
    }
}
