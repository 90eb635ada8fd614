/*
 * Drives the game scene through the Play, Host, Input and Player helpers and checks the results on
 * the managers, the saved text store and the rendered screen text. Most tests start with
 * Play.ToGame, which gives a fresh game waiting at stage 1. They then shape the board with
 * EmptyBoard and CreateNewBlock, run a turn with Play.Shoot or NextTurn, and assert on stage,
 * block hits, star balance (INVEN_GEM) and game state. Host.Wait advances game time, so the
 * asserts that follow a wait depend on how long it is.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameSceneTests
{
    /// <summary>
    /// Reads a board cell as a BlockHolder. The as-cast gives null when the cell holds something
    /// else or nothing, so a moved or broken block fails the caller's assert instead of throwing
    /// here.
    /// </summary>
    static BlockHolder At(int x, int y) { return Play.Blocks.blockMap[x, y] as BlockHolder; }

    [Fact]
    public void NewGameThenTheSavedBoardIsRestored()
    {
        Play.ToGame();
        Assert.Equal(1, (int)Play.Blocks.stage);
        Assert.Equal(1, Play.Blocks.GetAdderCount());
        Assert.Equal((int)GlobalDefines.g_GameState.WAIT, Play.Balls.gameState);
        Play.Shoot();
        Assert.Equal(2, (int)Play.Blocks.stage);
        // Snapshots the board as text: the screen dump is split into lines, the two header lines
        // are skipped and the nine board rows are joined into one string.
        string board = Play.Screen.Split('\n').Skip(2).Take(9).Aggregate((a, b) => a + b);

        // A restart followed by the menu steps and Play must bring back stage 2 and the same nine
        // rows, so the turn played above has to have been saved.
        Play.Start(restart: true);
        Play.Tap("PopupBigBanner(Clone)/Btn_Ok");
        Play.Tap("PopupOtherGame/Btn_Ok");
        Play.Tap("Btn_Play");
        Host.Wait(1.5f);
        Assert.Equal(2, (int)Play.Blocks.stage);
        Assert.Equal(board, Play.Screen.Split('\n').Skip(2).Take(9).Aggregate((a, b) => a + b));
    }

    [Fact]
    public void DragAimsAndReleaseShootsEveryBallThatComesBackToTheFirstLanding()
    {
        Play.ToGame();
        // Three balls let the test count one Broker per ball once the shot is in flight.
        Play.Balls.BallIngre = 3;
        Host.Find("InputZone_Shoot").SendMessage("OnHover", true);
        Input.Touch(new Vector3(360, 300), true);
        Host.Wait(0.1f);
        Input.Touch(new Vector3(300, 600), true);
        Host.Wait(0.1f);
        Assert.Equal((int)GlobalDefines.g_GameState.DRAG, Play.Balls.gameState);
        Assert.NotNull(Host.Find("ShootArrow/Cap"));
        // A touch from (360,300) to (300,600) points off vertical, so the side line must have
        // turned away from zero degrees.
        Assert.True(Host.Find("ShootArrow/subLine").transform.localEulerAngles.z != 0);
        Host.Wait(0.2f);
        // After 0.2 s the first arrow dot must sit between 0.02 and 0.1 along the main line.
        Assert.InRange(Host.Find("ShootArrow/mainLine/Arrow_0").transform.localPosition.y, 0.02f, 0.1f);
        Input.Touch(new Vector3(300, 600), false);
        Host.Wait(0.02f);
        Assert.Equal((int)GlobalDefines.g_GameState.SHOOT, Play.Balls.gameState);
        Host.Wait(0.5f);
        Assert.Equal(3, Play.All<Broker>().Length);
        Assert.All(Play.All<Broker>(), b => Assert.True(b.ownBody.velocity.y != 0 || b.ownBody.velocity.x != 0));
        // Polls for up to 40 × 0.5 s = 20 s of game time, leaving early once every ball is back
        // and the state returns to WAIT.
        for (int i = 0; i < 40 && Play.Balls.gameState != (int)GlobalDefines.g_GameState.WAIT; i++) Host.Wait(0.5f);
        Assert.Equal((int)GlobalDefines.g_GameState.WAIT, Play.Balls.gameState);
        Assert.Empty(Play.All<Broker>());
        // A non-zero Goal shows a first landing point was recorded for the returning balls.
        Assert.NotEqual(0f, Play.Balls.Meow.Goal);
    }

    [Fact]
    public void HitsCountDownAndClearingTheBoardPaysFiveStarsOnce()
    {
        Play.ToGame();
        Play.EmptyBoard(5);
        Play.Blocks.CreateNewBlock(0, 3, 5, 3);
        // Worked case: the block is made at x=3, y=5 with 3 hits; one hit plus the move down at
        // turn end leaves 2 hits at (3,6).
        Play.Shoot(dx: 0);
        Assert.Equal(2, At(3, 6).Glood);

        Play.EmptyBoard(5);
        // With one hit left the block breaks and the board is empty, which must pay exactly 5
        // stars.
        Play.Blocks.CreateNewBlock(0, 3, 5, 1);
        Play.Shoot(dx: 0);
        Assert.Equal(5, Net_ST.I.INVEN_GEM);
        Assert.True(Play.Blocks.bellCont.Count is > 0 and <= 10);
        // A second AllClearCheck on the already cleared board must not pay again, so the balance
        // stays at 5.
        Play.Blocks.AllClearCheck();
        Host.Wait(0.3f);
        Assert.Equal(5, Net_ST.I.INVEN_GEM);
    }

    [Fact]
    public void TurnEndMovesEverythingDownAndSaves()
    {
        Play.ToGame();
        var first = Play.Blocks.blockCont.First(b => b.gameObject.activeSelf);
        int row = first.mapY;
        // the first balls bounce back from a low block; once it breaks, the others fly on for seconds
        Play.Blocks.CreateNewBlock(0, 3, 7, 3);
        Play.Balls.BallIngre = 16;
        Play.Shoot(dx: 0);
        // The turn end moves every block down one row, so the first active block goes from row to
        // row + 1.
        Assert.Equal(row + 1, first.mapY);
        Assert.Equal(2, (int)Play.Blocks.stage);
        // The new stage is saved as text under "Stage" and copied to PLAYING_STAGE, and the board
        // is written into "userData".
        Assert.Equal("2", Net_ST.I.LOADTEXT("Stage", ""));
        Assert.Equal("2", STD.I.PLAYING_STAGE);
        Assert.Contains("mapBlockGlood2", Net_ST.I.LOADTEXT("userData", ""));
        Assert.Equal(2, Singleton<PlayerManager>.Instance.bestscore);
    }

    [Fact]
    public void AdderAddsABallAndFieldItemsAct()
    {
        Play.ToGame();
        Play.EmptyBoard(5);
        // Places an adder and two field items in column 3, between two 9-hit blocks on row 2 at
        // x=0 and x=6.
        Play.Blocks.CreateNewAdder(3, 6);
        Singleton<FieldItemManager>.Instance.CreateNewHolder(9, 3, 4);
        Play.Blocks.CreateNewBlock(0, 0, 2, 9);
        Play.Blocks.CreateNewBlock(0, 6, 2, 9);
        Singleton<FieldItemManager>.Instance.CreateNewHolder(1, 3, 2);
        int balls = Play.Balls.BallIngre;
        Play.Shoot(dx: 0);
        // After one shot the ball count has grown by one and the stars are 1. Each side block has
        // dropped to row 3 with 7 hits left, 9 − 2.
        Assert.Equal(balls + 1, Play.Balls.BallIngre);
        Assert.Equal(1, Net_ST.I.INVEN_GEM);
        Assert.Equal(7, At(0, 3).Glood);
        Assert.Equal(7, At(6, 3).Glood);
    }

    [Fact]
    public void SpecialBlocksComeWithTheStagesAndTheBossFishEveryThirty()
    {
        Play.ToGame();
        // Starting from stage 4, each BreakBlockAll plus a 1.2 s wait advances one stage, so 24
        // rounds end at 4 + 24 = 28.
        Play.Blocks.stage = 4;
        var kinds = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 24; i++)
        {
            Play.Blocks.BreakBlockAll();
            Host.Wait(1.2f);
            // Gathers the type names of all active blocks seen in any round, so the superset check
            // below covers every stage passed.
            foreach (var b in Play.Blocks.blockCont.Where(b => b.gameObject.activeSelf)) kinds.Add(b.block.GetType().Name);
        }
        Assert.Empty(Play.Errors);
        Assert.Equal(28, (int)Play.Blocks.stage);
        Assert.Contains("achievement_newbie", G.Platform.Game.Achievements);
        Assert.Superset(new System.Collections.Generic.HashSet<string> { "TriBlock", "DominoBlock", "NinjaBlock", "IceBlock" }, kinds);

        // An empty board at 29 followed by NextTurn reaches stage 30, which must bring exactly one
        // active MetalBlock and the warning effect.
        Play.EmptyBoard(29);
        Play.Balls.NextTurn();
        Assert.Equal(30, (int)Play.Blocks.stage);
        var boss = Play.Blocks.blockCont.Single(b => b.gameObject.activeSelf && b.block is MetalBlock);
        Assert.True(Play.Blocks.warnEffect.activeSelf);
        int stars = Net_ST.I.INVEN_GEM;
        boss.block.CollapseSelf();
        Host.Wait(0.5f);
        // Breaking the boss must pay at least 10 stars and count one FISH quest action.
        Assert.True(Net_ST.I.INVEN_GEM >= stars + 10);
        Assert.Equal(1, Singleton<QuestManager>.Instance.userdata.act_count[(int)GlobalDefines.g_QuestType.FISH]);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void SkillsCostStarsAndAShortageOffersTheShop()
    {
        Play.ToGame();
        Play.Tap("Btn_Skill");
        Assert.Equal((int)GlobalDefines.g_GameState.POPUP, Play.Balls.gameState);
        Play.Tap("Skills/Slot_1");
        // With no stars, choosing the first skill brings up the shop prompt text instead of using
        // the skill.
        Assert.Contains("상점으로 이동하시겠습니까?", Play.Screen);
        Play.Tap("PopupYesNo/Btn_Cancel");
        Assert.Equal((int)GlobalDefines.g_GameState.WAIT, Play.Balls.gameState);

        Singleton<PlayerManager>.Instance.AddStar(100);
        Host.Wait(0.2f);
        Play.Tap("Btn_Skill");
        Play.Tap("Skills/Slot_1");
        // 100 stars added, 10 charged for the skill, and 5 back. The board afterwards has no
        // active block at row 2 or lower, which matches the 5-star all-clear payout.
        Assert.Equal(100 - 10 + 5, Net_ST.I.INVEN_GEM);
        Assert.Equal(20, Singleton<PlayerManager>.Instance.GetItemPrice(0));
        Host.Wait(1.5f);
        Assert.Equal(2, (int)Play.Blocks.stage);
        Assert.Equal(0, Play.Blocks.blockCont.Count(b => b.gameObject.activeSelf && b.mapY >= 2));
    }

    [Fact]
    public void PauseFreezesPlayAndResumesOrGoesHome()
    {
        Play.ToGame();
        // The drag starts a shot, so balls are in flight when the pause is tapped.
        Host.Drag(360, 300, 300, 700);
        Play.Tap("Btn_Pause");
        Assert.Equal((int)GlobalDefines.g_GameState.POPUP, Play.Balls.gameState);
        Assert.True(Play.Balls.shootFreeze);
        var ball = Play.All<Broker>().First();
        var at = ball.transform.position;
        Host.Wait(1f);
        // A ball frozen by the pause must not move during a full second of game time.
        Assert.Equal(at, ball.transform.position);
        Play.Tap("PopupPause/Btn_Cancel");
        Assert.Equal((int)GlobalDefines.g_GameState.SHOOT, Play.Balls.gameState);
        Assert.False(Play.Balls.shootFreeze);

        // The back key opens the pause popup. Its Ok button leaves for MainScene, and the next
        // game there starts again at stage 1.
        Host.Back();
        Host.Wait(0.5f);
        Assert.NotNull(Play.Popup("PopupPause"));
        Play.Tap("PopupPause/Btn_Ok");
        Host.Wait(1f);
        Assert.Equal("MainScene", Player.ActiveSceneName);
        Play.Tap("Btn_Play");
        Host.Wait(1.5f);
        Assert.Equal(1, (int)Play.Blocks.stage);
        Assert.Equal((int)GlobalDefines.g_GameState.WAIT, Play.Balls.gameState);
        Play.Shoot();
        Assert.Equal(2, (int)Play.Blocks.stage);

        // an ad's own trip to the background does not pause; a later one does, and more than ten
        // seconds away shows an interstitial on the way back
        Play.Tap("Btn_Fast");
        Player.Background(1);
        Assert.Equal((int)GlobalDefines.g_GameState.WAIT, Play.Balls.gameState);
        // Counts interstitials before a background trip longer than ten seconds, which must add
        // exactly one.
        int ads = G.Ads.InterstitialAd.Shown;
        Player.Background(11);
        Assert.Equal((int)GlobalDefines.g_GameState.POPUP, Play.Balls.gameState);
        Assert.Equal(ads + 1, G.Ads.InterstitialAd.Shown);
    }

    [Fact]
    public void GameOverOffersAContinueThenTheGameOverScreen()
    {
        Play.ToGameOver();
        // ToGameOver leaves the balls in the DIE state, and the continue offer appears within 0.1
        // s.
        Assert.Equal(BallManager.GAME_STATE.DIE, Play.Balls.gameState);
        Host.Wait(0.1f);
        Assert.True(Host.Find("PopupParent/Continue") != null);
        // the offer holds the popup state: one back press, one pause popup, and no shot under it
        Host.Back();
        Assert.Single(Play.Screen.Split('\n'), l => l.Contains("Pause] "));
        Play.Tap("PopupPause/Btn_Cancel");
        // A drag under the continue offer must neither change the popup state nor create any ball.
        Host.Drag(360, 300, 360, 700);
        Assert.Equal((int)GlobalDefines.g_GameState.POPUP, Play.Balls.gameState);
        Assert.Empty(Play.All<Broker>());
        Play.Tap("Continue/Btn_GiveUp");
        // Giving up shows the game-over screen with a final score of 10. Retry starts over at
        // stage 1 in WAIT.
        Assert.Equal("10", Host.Find("GameOver/finalScore").GetComponent<UILabel>().text);
        Play.Tap("GameOver/Btn_Retry");
        Assert.Equal(1, (int)Play.Blocks.stage);
        Assert.Equal((int)GlobalDefines.g_GameState.WAIT, Play.Balls.gameState);
    }

    [Fact]
    public void FastButtonDoublesTheSpeedForAWhile()
    {
        Play.ToGame();
        int ads = G.Ads.InterstitialAd.Shown;
        Play.Tap("Btn_Fast");
        // The first press shows one interstitial and sets double speed, both in fastMove and in
        // Time.timeScale.
        Assert.Equal(ads + 1, G.Ads.InterstitialAd.Shown);
        Assert.Equal(2, Play.Balls.fastMove);
        Assert.Equal(2f, Time.timeScale);
        // Shortening speedTime to 0.1 s makes the double speed run out within the 0.5 s wait.
        Singleton<PlayerManager>.Instance.speedTime = 0.1f;
        Host.Wait(0.5f);
        Assert.Equal(1, Play.Balls.fastMove);
        Assert.Equal(1f, Time.timeScale);
        // a press while the double speed runs ends it, with no ad
        Play.Tap("Btn_Fast");
        Assert.Equal(2, Play.Balls.fastMove);
        Play.Tap("Btn_Fast");
        Assert.Equal(1, Play.Balls.fastMove);
        // Only the press after expiry shows an ad, so the total is two: the first press and that
        // one.
        Assert.Equal(ads + 2, G.Ads.InterstitialAd.Shown);
    }

    [Fact]
    public void PlayCountsQuestProgress()
    {
        Play.ToGame();
        // Ten stars pay for exactly one use of the first skill, which counts one USE_SKILL action.
        Singleton<PlayerManager>.Instance.AddStar(10);
        Host.Wait(0.2f);
        Play.Tap("Btn_Skill");
        Play.Tap("Skills/Slot_1");
        Host.Wait(1.5f);
        // A 9-hit block on row 7, moved down by NextTurn, ends the game, and giving up counts one
        // GAME_PLAY.
        Play.Blocks.CreateNewBlock(0, 2, 7, 9);
        Play.Balls.NextTurn();
        Play.Tap("Continue/Btn_GiveUp");
        var quests = Singleton<QuestManager>.Instance;
        Assert.Equal(1, quests.userdata.act_count[(int)GlobalDefines.g_QuestType.USE_SKILL]);
        Assert.Equal(1, quests.userdata.act_count[(int)GlobalDefines.g_QuestType.GAME_PLAY]);
        Host.Wait(0.2f);
        // The quest counts must also be stored on the server under the player's login id.
        Assert.Contains("\"act_count\"", Net_ST.I.Server.Get(Net_ST.I.LOADTEXT("LOGIN_UID", ""), "quest_state"));
    }
}
