// Drives the host's scenes like a user: a fresh data folder per test, the start-up popups passed.
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static string Dir;
    public static readonly List<string> Errors = new List<string>();
    public static readonly List<string> Logs = new List<string>();

    /// <summary>Starts the program; a fresh data folder unless it is a restart.</summary>
    public static void Start(bool restart = false)
    {
        if (!restart) Dir = Path.Combine(Path.GetTempPath(), "cat-tests", Guid.NewGuid().ToString("N"));
        Errors.Clear(); Logs.Clear();
        Player.LogSink = s => { Logs.Add(s); if (s.StartsWith("[exception]")) Errors.Add(s); };
        Host.Boot(Dir);
        Host.Wait(1f);
    }

    public static void Tap(string path)
    {
        Assert.True(Host.Tap(path), "nothing to tap at " + path + "\n" + Host.Screen());
        Host.Pace();
        Assert.Empty(Errors);
    }

    /// <summary>Terms (both toggles), notice, other games, attendance: the menu is ready.</summary>
    public static void ToMenu()
    {
        Start();
        Tap("Toggle_Terms"); Tap("Toggle_Privacy"); Tap("PopupPolicy(Clone)/Btn_Ok");
        Tap("PopupBigBanner(Clone)/Btn_Ok");
        Tap("PopupOtherGame/Btn_Ok");
        Tap("PopupAttendance(Clone)/Btn_Ok");
        Assert.Equal(SceneMain.UI_STATE.READY_TOUCH, Main.m_UI_SATATE);
    }

    public static void ToGame()
    {
        ToMenu();
        Tap("Btn_Play");
        Host.Wait(1.5f);
        Assert.Equal("GameScene", Player.ActiveSceneName);
    }

    /// <summary>The components of a type on the active objects of the scene.</summary>
    public static T[] All<T>() where T : Component { return Player.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray(); }
    public static SceneMain Main { get { return UnityEngine.Object.FindObjectOfType<SceneMain>(); } }
    public static string Screen { get { return Host.Screen(); } }
    public static GameObject Popup(string name) { return Host.Find("PopupParent/" + name); }
    public static BallManager Balls { get { return Singleton<BallManager>.Instance; } }
    public static BlockManager Blocks { get { return Singleton<BlockManager>.Instance; } }

    /// <summary>An empty board at the given stage, through the game's own GameOver of the pools.</summary>
    public static void EmptyBoard(int stage)
    {
        Blocks.GameOver();
        Singleton<FieldItemManager>.Instance.GameOver();
        Blocks.stage = stage;
        Host.Wait(0.1f);
    }

    /// <summary>A block one row above the end line moves onto it with the next wave: game over.</summary>
    public static void ToGameOver()
    {
        ToGame();
        EmptyBoard(9);
        Blocks.CreateNewBlock(0, 2, 7, 9);
        Balls.NextTurn();
    }

    /// <summary>Shoots up and to the side and waits until the turn is over. At the last look before
    /// the turn ends, a ball still in the air is within one look of the floor (unless a dead item
    /// drops it from the air).</summary>
    public static void Shoot(float dx = -60, float seconds = 20, Action look = null, bool fall = true)
    {
        Host.Drag(360, 300, 360 + dx, 700);
        var high = new List<string>();
        for (float t = 0; t < seconds && Balls.gameState != 0; t += 0.05f)
        {
            look?.Invoke();
            high = All<Broker>().Where(b => !b.ownCollider.isTrigger && b.transform.localPosition.y > -b.ownBody.velocity.y * 0.05f)
                .Select(b => b.kind + " at " + b.transform.localPosition).ToList();
            Host.Wait(0.05f);
        }
        Assert.Equal(0, Balls.gameState);
        if (fall) Assert.Empty(high);
        Assert.Empty(Errors);
    }
}
