/*
 * Checks game rules through the same Play helpers: nicknames, weekly ranking rewards and their
 * mail, star purchases, skill prices, block and ball behaviour in play, saved ball counts, and
 * continues after game over. Several tests set state directly on the in-process server or on the
 * managers before tapping, then compare both the screen and the stored values. Uid is read from
 * saved data on each use, so the test's later reads follow a changed LOGIN_UID.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Falls back to an empty string when no login uid is saved.
    /// </summary>
    static string Uid { get { return Net_ST.I.LOADTEXT("LOGIN_UID", ""); } }

    [Fact]
    public void Nickname_TakenByAnotherAccountIsRefused()
    {
        Play.ToMenu();
        var server = Net_ST.I.Server;
        // Join creates a second account that already holds the nickname. The same name typed at
        // the ranking prompt is therefore refused, and the player's own nickname stays empty.
        server.Set(server.Join(), "nick", "Nabi");
        Play.Tap("Btn_Ranking");
        Host.Type("PopupText", "Nabi");
        Play.Tap("PopupText/Btn_Ok");
        Assert.Contains("중복된 닉네임입니다.", Play.Screen);
        Assert.Equal("", STD.I.m_myNick);
    }

    [Fact]
    public void RankingReward_ClosingTheWeekMailsTheRewardThatTheRankingPays()
    {
        Play.ToMenu();
        var server = Net_ST.I.Server;
        // The player's 30 beats the other account's 10 for the week. Closing the week mails the
        // reward, and opening the ranking pays it: 100 stars.
        server.Set(Uid, "score_week", "30");
        string other = server.Join();
        server.Set(other, "score_week", "10");
        server.CloseWeek();
        // With a nickname set, tapping ranking goes on to load the ranking.
        STD.I.m_myNick = "Nabi";

        Play.Tap("Btn_Ranking");
        Host.Wait(0.5f);
        Assert.Equal(100, Net_ST.I.INVEN_GEM);
        Assert.Contains("랭킹 보상 | 100 stars", Play.Screen);
        // the reward mail is taken: the next opening pays nothing
        Assert.Empty(server.Mails(Uid));
        Play.Tap("PopupOk/Btn_Ok");
        Play.Tap("PopupRanking(Clone)/Btn_Close");
        Play.Tap("Btn_Ranking");
        Assert.Equal(100, Net_ST.I.INVEN_GEM);
    }

    [Fact]
    public void RankingMail_AnUnreadableRewardOrAMailListErrorStillLoadsTheRanking()
    {
        Play.ToMenu();
        var server = Net_ST.I.Server;
        STD.I.m_myNick = "Nabi";
        // A rank mail with an unreadable body is still removed, the loading popup does not stay
        // up, and the ranking shows the nickname.
        server.SendMail(Uid, GameServer.RankMailTitle, "bad");
        Play.Tap("Btn_Ranking");
        Assert.Empty(server.Mails(Uid));
        Assert.Null(Play.Popup("PopupLoading"));
        Assert.Equal("Nabi", Play.Popup("PopupRanking(Clone)").GetComponent<ScriptPopupRanking>().m_my_nick.text);
        Play.Tap("PopupRanking(Clone)/Btn_Close");

        // the server no longer knows the account: the mail list fails
        Net_ST.I.SAVETEXT("LOGIN_UID", "guest-gone");
        // The ranking popup opens and loading closes even though the mail list request fails.
        Play.Tap("Btn_Ranking");
        Assert.NotNull(Play.Popup("PopupRanking(Clone)"));
        Assert.Null(Play.Popup("PopupLoading"));
    }

    [Fact]
    public void ShopStars_APaidPurchaseAddsItsStars()
    {
        Play.ToMenu();
        Play.Tap("Btn_Shop");
        // 30 stars granted on the server meanwhile stay beside the purchase
        Net_ST.I.Server.Set(Uid, "gem", "30");
        // The store answers the next purchase as paid. The first star pack adds 550, so 30 plus
        // 550 gives 580 both in the inventory and on the server.
        G.Store.NextPurchasePaid = true;
        Play.Tap("PopupShop(Clone)/Btn_Buy_Gem_1");
        Assert.Contains("별 구매 | 성공", Play.Screen);
        Assert.Equal(580, Net_ST.I.INVEN_GEM);
        Assert.Equal(580, Net_ST.I.Server.GetInt(Uid, "gem"));
    }

    [Fact]
    public void SkillPrices_StepUpWithUseAndFallWithTheCatDiscount()
    {
        Play.ToMenu();
        var player = Singleton<PlayerManager>.Instance;
        // Each use steps item 0 from 10 to 20, then 30, then 50. Cat upgrade 3 at level 2 takes 50
        // to 40, a fifth off.
        Assert.Equal(10, player.GetItemPrice(0));
        player.UseItem(0);
        Assert.Equal(20, player.GetItemPrice(0));
        player.UseItem(0);
        Assert.Equal(30, player.GetItemPrice(0));
        player.UseItem(0);
        Assert.Equal(50, player.GetItemPrice(0));
        player.UpgradeLevel[3] = 2;
        Assert.Equal(40, player.GetItemPrice(0));
        // GameOver resets the use steps, so item 0 is back to its base of 10 with a fifth off,
        // which is 8, and item 1 costs 16.
        player.GameOver();
        Assert.Equal(8, player.GetItemPrice(0));
        Assert.Equal(16, player.GetItemPrice(1));
    }

    [Fact]
    public void Ninja_JumpsToAnotherFreeColumnAndStaysWhenTheRowIsFull()
    {
        Play.ToGame();
        Play.EmptyBoard(5);
        // Kind 7 at column 3, row 2 is a NinjaBlock. Over 30 tries its planned move waveX is never
        // 0.
        Play.Blocks.CreateNewBlock(7, 3, 2, 5);
        var ninja = (BlockHolder)Play.Blocks.blockMap[3, 2];
        Assert.IsType<NinjaBlock>(ninja.block);
        for (int i = 0; i < 30; i++)
        {
            ninja.block.BeforeWave(0, 1);
            Assert.NotEqual(0, ninja.waveX);
        }
        // Filling every other column from 0 to 6 in row 2 leaves it no free cell, so waveX stays
        // 0.
        foreach (int x in new[] { 0, 1, 2, 4, 5, 6 }) Play.Blocks.CreateNewBlock(0, x, 2, 5);
        ninja.block.BeforeWave(0, 1);
        Assert.Equal(0, ninja.waveX);
    }

    [Fact]
    public void Aim_ADragIsHeldAboveTheFloorAndADownwardOrOutsideDragDoesNotShoot()
    {
        Play.ToGame();
        // A drag downward from 300 to 200, or one starting at height 50, leaves the state at WAIT,
        // so no shot is fired.
        Host.Drag(360, 300, 360, 200);
        Assert.Equal((int)GlobalDefines.g_GameState.WAIT, Play.Balls.gameState);
        Host.Drag(360, 50, 360, 500);
        Assert.Equal((int)GlobalDefines.g_GameState.WAIT, Play.Balls.gameState);

        // A nearly flat drag, one unit up over 340 across, still shoots. The first ball leaves at
        // about 10 degrees from the horizontal.
        Host.Drag(360, 300, 700, 301);
        Assert.Equal((int)GlobalDefines.g_GameState.SHOOT, Play.Balls.gameState);
        Host.Wait(0.05f);
        var v = Play.All<Broker>().Single().ownBody.velocity;
        Assert.InRange(Vector3.Angle(new Vector3(1, 0), v), 9.9f, 10.1f);
    }

    [Fact]
    public void BallCount_IsSavedWithoutTheBallUpgradeSoARestartDoesNotCountItTwice()
    {
        Play.ToMenu();
        // The up_ball upgrade of 2 gives 3 balls in play. After one turn the save holds ballIngre
        // 1, the count without the upgrade.
        Net_ST.I.Server.Set(Uid, "up_ball", "2");
        Play.Tap("Btn_Play");
        Host.Wait(1.5f);
        Assert.Equal(3, Play.Balls.BallIngre);
        Play.Shoot();
        Assert.Contains("\"ballIngre\": 1", Net_ST.I.LOADTEXT("userData", ""));

        // A restart keeps the data folder, and only the banner and other-games popups are passed.
        // Loading the saved 1 and adding the upgrade gives 3 again, not 5.
        Play.Start(restart: true);
        Play.Tap("PopupBigBanner(Clone)/Btn_Ok");
        Play.Tap("PopupOtherGame/Btn_Ok");
        Play.Tap("Btn_Play");
        Host.Wait(1.5f);
        Assert.Equal(3, Play.Balls.BallIngre);
    }

    [Fact]
    public void Continue_PaysStarsOrAWatchedVideoToReviveOnceEachAndCountsOneGamePlayed()
    {
        Play.ToGameOver();
        var cont = Object.FindObjectOfType<ContinueUI>();
        // The first game over offers a continue for 30 stars.
        Assert.Equal("30", cont.priceLabel.text);

        // Without stars, the star button pauses on a shop prompt, and cancelling the prompt clears
        // poorPause.
        Play.Tap("Continue/Btn_Star");
        Assert.True(cont.poorPause);
        Assert.Contains("상점으로 이동하시겠습니까?", Play.Screen);
        Play.Tap("PopupYesNo/Btn_Cancel");
        Assert.False(cont.poorPause);

        Play.Tap("Continue/Btn_Video");
        Host.Wait(0.5f);
        Assert.Contains("광고 보상 | 실패", Play.Screen);
        Play.Tap("PopupOk/Btn_Ok");

        Singleton<PlayerManager>.Instance.AddStar(100);
        Host.Wait(0.2f);
        // With 100 stars the paid continue closes the popup, counts one reattack, returns to WAIT
        // and leaves no active block at row 7 or beyond. The stars end at 75 (100, less 30, plus
        // 5).
        Play.Tap("Continue/Btn_Star");
        Assert.Null(Host.Find("PopupParent/Continue"));
        Assert.Equal(100 - 30 + 5, Net_ST.I.INVEN_GEM);
        Assert.Equal(1, Singleton<PlayerManager>.Instance.useReattackChance);
        Assert.Equal((int)GlobalDefines.g_GameState.WAIT, Play.Balls.gameState);
        Assert.DoesNotContain(Play.Blocks.blockCont, b => b.gameObject.activeSelf && b.mapY >= 7);

        Play.Blocks.CreateNewBlock(0, 2, 7, 9);
        Play.Balls.NextTurn();
        // A second game over, revived by a successful ad, uses up rescueChance.
        G.Ads.RewardAd.NextAnswer = new G.Ads.Result { IsSuccess = true };
        Play.Tap("Continue/Btn_Video");
        Host.Wait(0.5f);
        Assert.Null(Host.Find("PopupParent/Continue"));
        Assert.False(Singleton<PlayerManager>.Instance.rescueChance);
        Assert.Equal((int)GlobalDefines.g_GameState.WAIT, Play.Balls.gameState);

        Play.Blocks.CreateNewBlock(0, 2, 7, 9);
        Play.Balls.NextTurn();
        Host.Wait(0.1f);
        // At the third game over the video button is gone. Giving up counts a single GAME_PLAY
        // even though the game was revived twice.
        Assert.Null(Host.Find("Continue/Btn_Video"));
        Play.Tap("Continue/Btn_GiveUp");
        Assert.Equal(1, Singleton<QuestManager>.Instance.userdata.act_count[(int)GlobalDefines.g_QuestType.GAME_PLAY]);
    }

    [Fact]
    public void FieldItems_CopyBounceAndDeadBallsAllEndTheTurn()
    {
        Play.ToGame();
        // Items 4, 5 and 7 each get a fresh board at stage 5, and every shot must end its turn,
        // moving the stage to 6.
        foreach (int item in new[] { 4, 5, 7 })
        {
            Play.EmptyBoard(5);
            Singleton<FieldItemManager>.Instance.CreateNewHolder(item, 3, 4);
            var seen = new HashSet<Broker.g_BallKind>();
            Play.Balls.BallIngre = item == 7 ? 1 : 4;
            Play.Balls.BallIngre = 4;
            // The look records each ball kind seen in flight: item 4 yields copy balls and item 5
            // bounce balls. Item 7 drops balls from the air, so the in-air check is turned off for
            // it.
            Play.Shoot(dx: 0, look: () => { foreach (var b in Play.All<Broker>()) seen.Add(b.kind); }, fall: item != 7);
            if (item == 4) Assert.Contains(Broker.g_BallKind.COPY, seen);
            if (item == 5) Assert.Contains(Broker.g_BallKind.BOUNCE, seen);
            Assert.Equal(6, (int)Play.Blocks.stage);
        }
    }

    [Fact]
    public void Split_ABallStrongerThanTheBlockSplitsAndTwoWideBlocksKeepBothCells()
    {
        Play.ToGame();
        Play.EmptyBoard(5);
        Play.Blocks.CreateNewBlock(0, 3, 5, 1);
        // Doubling the balls sets multiplyUsed. Hitting the block in column 3 gives at most two
        // balls at once, and the flag is cleared after the turn.
        Play.Balls.MultiplyBallIngre(2);
        Assert.True(Play.Balls.multiplyUsed);
        int most = 0;
        Play.Shoot(dx: 0, look: () => most = System.Math.Max(most, Play.All<Broker>().Length));
        Assert.Equal(2, most);
        Assert.False(Play.Balls.multiplyUsed);

        Play.EmptyBoard(5);
        // Kind 10 at column 2 fills cells [2,3] and [3,3] with the same object. One wave moves it
        // so that [3,4] holds it and [3,3] is empty.
        Play.Blocks.CreateNewBlock(10, 2, 3, 5);
        var cloud = Play.Blocks.blockMap[2, 3];
        Assert.Same(cloud, Play.Blocks.blockMap[3, 3]);
        Play.Blocks.WaveBlocks(1);
        Host.Wait(0.5f);
        Assert.Same(cloud, Play.Blocks.blockMap[3, 4]);
        Assert.Null(Play.Blocks.blockMap[3, 3]);
    }
}
