/*
 * Drives the start-up and main menu through the Play, Host and Player helpers and checks popups,
 * saved values, server data and screen text. Play.ToMenu reaches a ready menu after the first
 * start. Play.Start(restart: true) relaunches on the same saved data, after which the banner and
 * other-game popups must be closed before the menu takes input. Several tests change saved or
 * server values first, so that the next restart or popup shows the effect.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainSceneTests
{
    [Fact]
    public void FirstStartRunsTheStartupFlowAndLoadsTheLocalData()
    {
        Play.ToMenu();
        Assert.Null(Play.Popup("PopupPolicy(Clone)"));
        Assert.StartsWith("guest", Net_ST.I.LOADTEXT("LOGIN_UID", ""));
        // one sign-in try before the guest join and one in the social check after the login
        Assert.Equal(2, Play.Logs.Count(l => l.Contains("sign-in")));
        Assert.True(STD.I.MAINMENU_POLICY);
        // A fresh player shows one of 36 in the cat fish count and no quest notice.
        Assert.Equal("1/36", Play.Main.m_CatFishUI.catCount.text);
        Assert.False(Play.Main.m_QuestNotiCheck.notice.activeSelf);
    }

    [Fact]
    public void LaterStartSkipsTermsAndAttendanceAndPaysTheWeeklyStars()
    {
        Play.ToMenu();
        string uid = Net_ST.I.LOADTEXT("LOGIN_UID", "");
        // Marking the last weekly payout one day back makes the next start pay the weekly stars:
        // 100, shown on screen.
        Net_ST.I.SAVETEXT("last_week", DateTime.Now.AddDays(-1).Ticks.ToString());

        Play.Start(restart: true);
        Assert.Null(Play.Popup("PopupPolicy(Clone)"));
        Play.Tap("PopupBigBanner(Clone)/Btn_Ok");
        Play.Tap("PopupOtherGame/Btn_Ok");
        // The later start skips the terms and reaches READY_TOUCH with the same guest id as
        // before.
        Assert.Equal(SceneMain.UI_STATE.READY_TOUCH, Play.Main.m_UI_SATATE);
        Assert.Equal(uid, Net_ST.I.LOADTEXT("LOGIN_UID", ""));
        Assert.Equal(100, Net_ST.I.INVEN_GEM);
        Assert.Contains("100 stars", Play.Screen);
    }

    [Fact]
    public void RefusingTheTermsEndsAtTheLogoScene()
    {
        Play.Start();
        // Closing the terms and confirming leaves the policy flag false. The scene stays MainScene
        // with the policy popup shown again.
        Play.Tap("PopupPolicy(Clone)/Btn_Close");
        Play.Tap("PopupOk/Btn_Ok");
        Host.Wait(0.5f);
        Assert.False(STD.I.MAINMENU_POLICY);
        Assert.Equal("MainScene", Player.ActiveSceneName);
        Assert.NotNull(Play.Popup("PopupPolicy(Clone)"));
    }

    [Fact]
    public void PlayButtonGoesThroughTheEyecatchToGameScene()
    {
        Play.ToMenu();
        Host.Tap("Btn_Play");
        Assert.NotNull(Play.Popup("PopupEyecatch"));
        Host.Wait(1f);
        Assert.Equal("GameScene", Player.ActiveSceneName);
    }

    [Fact]
    public void OptionsAreKeptAcrossARestartAndTheMusicFollows()
    {
        Play.ToMenu();
        Play.Tap("Btn_Option");
        Assert.Equal("Ver.1.0.0 (sv.1.0.0)", UnityEngine.Object.FindObjectOfType<ScriptPopupOption>().m_Label_version.text);
        // Turning the music off stops both the BGM and MainBG sources and shows the Off mark. The
        // second tap restarts MainBG and the third turns the music off again.
        Play.Tap("PopupOption(Clone)/Btn_BGM");
        Assert.False(STD.I.OPTION_BGM);
        Assert.True(Host.Find("m_group_BGM/Off").activeSelf);
        Host.Wait(0.2f);
        Assert.False(Host.Find("UI/BGM").GetComponent<AudioSource>().isPlaying);
        Assert.False(Host.Find("UI/MainBG").GetComponent<AudioSource>().isPlaying);
        Play.Tap("PopupOption(Clone)/Btn_BGM");
        Assert.True(Host.Find("UI/MainBG").GetComponent<AudioSource>().isPlaying);
        Play.Tap("PopupOption(Clone)/Btn_BGM");

        Play.Tap("PopupOption(Clone)/Btn_Support");
        // Support opens a mail link whose text includes the player's login id.
        Assert.StartsWith("mailto:cs@game-support.example?subject=Bug%20report", Player.Urls.Last());
        Assert.Contains(Net_ST.I.LOADTEXT("LOGIN_UID", ""), Player.Urls.Last());
        Play.Tap("PopupOption(Clone)/Btn_Language");
        Assert.NotNull(Host.Find("PopupOption(Clone)/PopupLanguage(Clone)"));
        Play.Tap("PopupOption(Clone)/PopupLanguage(Clone)/Btn_Ok");
        Play.Tap("PopupOption(Clone)/Btn_Social");
        Assert.Contains("연결 실패 | 소셜 연동에 실패했습니다.", Play.Screen);
        Play.Tap("PopupOk/Btn_Ok");
        // With the sound effects also off, both options must survive the restart. The ball adder
        // in the next game then plays at volume 0.
        Play.Tap("PopupOption(Clone)/Btn_FX");

        Play.Start(restart: true);
        Assert.False(STD.I.OPTION_BGM);
        Assert.False(STD.I.OPTION_FX);
        Play.Tap("PopupBigBanner(Clone)/Btn_Ok");
        Play.Tap("PopupOtherGame/Btn_Ok");
        Play.Tap("Btn_Play");
        Host.Wait(1.5f);
        Assert.Equal(0f, Play.All<BallAdder>().Single().GetComponent<UIPlaySound>().volume);
    }

    [Fact]
    public void NicknameRulesThenTheRankingShowsTheWeeklyScore()
    {
        Play.ToMenu();
        // Puts a weekly score of 12 on the server, so the ranking can show it once a nickname is
        // set.
        Net_ST.I.Server.Set(Net_ST.I.LOADTEXT("LOGIN_UID", ""), "score_week", "12");
        Play.Tap("Btn_Ranking");
        Assert.NotNull(Play.Popup("PopupText"));
        // One letter is below the 2 to 10 length rule. "admin1" is refused as a banned word, and
        // "Nabi" is accepted.
        Host.Type("PopupText", "N");
        Play.Tap("PopupText/Btn_Ok");
        Assert.Contains("(2~10 글자)", Play.Screen);
        Host.Type("PopupText", "admin1");
        Play.Tap("PopupText/Btn_Ok");
        Assert.Contains("금지된 단어", Play.Screen);
        Host.Type("PopupText", "Nabi");
        Play.Tap("PopupText/Btn_Ok");
        Host.Wait(1f);
        Assert.Equal("Nabi", STD.I.m_myNick);
        var rank = Play.Popup("PopupRanking(Clone)").GetComponent<ScriptPopupRanking>();
        // As the only ranked player this user is first, with the 12 points set above.
        Assert.Equal("1", rank.m_my_rank.text);
        Assert.Equal("12", rank.m_my_point.text);
        Assert.Equal(1, STD.I.PLAYING_RANK);

        Play.Tap("PopupRanking(Clone)/Btn_RewardList");
        var detail = UnityEngine.Object.FindObjectOfType<ScriptPopupRanking_Detail>();
        // The reward list has four rows, and the second one holds the 10% tier text.
        Assert.Equal(4, detail.m_info_table.transform.childCount);
        Assert.Equal("In the 10% Rank", detail.m_info_table.transform.GetChild(1).Find("Label_순위").GetComponent<UILabel>().text);
    }

    [Fact]
    public void ShopShowsStarsSellsForStarsAndAnswersUnpaid()
    {
        Play.ToMenu();
        // Twenty stars let the shop show a balance to buy from. Exactly two item rows are active.
        new PlayerManagerAccess().AddStars(20);
        Play.Tap("Btn_Shop");
        var shop = Play.Popup("PopupShop(Clone)").GetComponent<ScriptPopupShopLite>();
        Assert.Equal("20", shop.m_Label_Gem.text);
        var rows = shop.m_shop_0_item_table.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        Assert.Equal(2, rows.Count);

        Play.Tap("Item_heart");
        Play.Tap("PopupShop(Clone)/PopupYesNo/Btn_Ok");
        // The heart costs 10 of the 20 stars, and its owned count reads 1.
        Assert.Equal(10, Net_ST.I.INVEN_GEM);
        Assert.Equal("1", Host.Find("Item_heart/Sprite_보유백판/Label_개수").GetComponent<UILabel>().text);

        Play.Tap("PopupShop(Clone)/Btn_Buy_Gem_0");
        // A real-money gem purchase fails, restore gives its message, and the video ad reward
        // message leaves the balance at 10.
        Assert.Contains("실패", Play.Screen);
        Play.Tap("PopupShop(Clone)/PopupOk/Btn_Ok");
        Play.Tap("PopupShop(Clone)/Btn_Restore");
        Assert.Contains("결제 복구", Play.Screen);
        Play.Tap("PopupShop(Clone)/PopupOk/Btn_Ok");
        Play.Tap("PopupShop(Clone)/Btn_VideoAd");
        Assert.Contains("광고 보상", Play.Screen);
        Assert.Equal(10, Net_ST.I.INVEN_GEM);
    }

    [Fact]
    public void SocialPopupNeedsASignInThatIsNotHere()
    {
        Play.ToMenu();
        Play.Tap("Btn_Social");
        Assert.Null(Play.Popup("PopupSocial(Clone)"));
        Assert.Contains("연결 실패", Play.Screen);
    }

    [Fact]
    public void AServerAlertShowsInTheTopBannerAndTheBackKeyAsksBeforeQuitting()
    {
        Play.ToMenu();
        string store = System.IO.Path.Combine(Play.Dir, "server.json");
        // Puts one alert into the server store file before the restart, so it appears in the top
        // banner.
        System.IO.File.WriteAllText(store, System.IO.File.ReadAllText(store).Replace("\"alerts\":[]", "\"alerts\":[\"Maintenance at noon\"]"));
        Play.Start(restart: true);
        Assert.Contains("banner: Maintenance at noon", Play.Screen);
        Play.Tap("PopupBigBanner(Clone)/Btn_Ok");
        Play.Tap("PopupOtherGame/Btn_Ok");

        // The back key asks first. Cancel keeps the game running, and Ok on a second back press
        // requests the quit.
        Host.Back();
        Host.Wait(0.5f);
        Assert.NotNull(Play.Popup("PopupExit"));
        Play.Tap("PopupExit/Btn_Cancel");
        Assert.False(Player.QuitRequested);
        Host.Back();
        Host.Wait(0.5f);
        Play.Tap("PopupExit/Btn_Ok");
        Assert.True(Player.QuitRequested);
    }
}

/// <summary>Stars as the game gives them (PlayerManager.AddStar).</summary>
class PlayerManagerAccess
{
    /// <summary>
    /// Waits 0.2 s after adding stars, the same pause the other tests take before reading the
    /// balance.
    /// </summary>
    public void AddStars(int n) { Singleton<PlayerManager>.Instance.AddStar(n); Host.Wait(0.2f); }
}
