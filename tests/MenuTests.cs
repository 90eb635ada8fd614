/*
 * Plays the main menu end to end through the Play helpers. Each test starts from a fresh data
 * folder at the ready menu, taps buttons by scene path, and checks labels, the screen text, and
 * the player, quest and inventory state that the taps change. A tap fails at once on an unknown
 * path or any logged exception, so each assertion runs only after the steps before it went through
 * without error.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void QuestsShowProgressAndPayStarsOrACatAndTheBadgeFollows()
    {
        Play.ToMenu();
        var quests = Singleton<QuestManager>.Instance;
        // Three ALL_CLEAR and ten MOUSE progress let the first two quests be claimed, and the menu
        // badge turns on. The wait lets the badge refresh.
        quests.RenewProgress((int)GlobalDefines.g_QuestType.ALL_CLEAR, 3);
        quests.RenewProgress((int)GlobalDefines.g_QuestType.MOUSE, 10);
        Host.Wait(0.2f);
        Assert.Contains("quest badge on  cats 1/36  quest cats 0/12", Play.Screen);

        Play.Tap("Btn_Quest");
        // Slots are picked by their Quest_ name prefix among the active QuestSlot components, and
        // there is one slot per quest data entry.
        var slots = Play.All<QuestSlot>().Where(q => q.name.StartsWith("Quest_")).ToList();
        Assert.Equal(quests.data.Length, slots.Count);
        Assert.Equal("3/3", Host.Find("Quest_1/ownDoing").GetComponent<UILabel>().text);
        Assert.True(Host.Find("Quest_1/notiObj") != null);
        Assert.Equal("20", Host.Find("Quest_1/starParent/rewardStar").GetComponent<UILabel>().text);

        // Claiming pays the 20 stars shown and sets clear_state[1] to 2. Once the popup is closed,
        // the slot's star reward row is gone.
        Play.Tap("Quest_1/Btn_Reward");
        Assert.Equal(20, Net_ST.I.INVEN_GEM);
        Assert.Contains("20 stars", Play.Screen);
        Assert.Equal(2, quests.userdata.clear_state[1]);
        Play.Tap("PopupQuest(Clone)/PopupOk/Btn_Ok");
        Assert.Null(Host.Find("Quest_1/starParent"));

        // The second quest pays a cat, slot 24 of CatraGet, instead of stars. With both quests
        // claimed the badge turns off, and a repeat tap leaves the stars at 20.
        Play.Tap("Quest_2/Btn_Reward");
        Assert.Equal(1, Singleton<PlayerManager>.Instance.CatraGet[24]);
        Host.Wait(0.2f);
        Assert.Contains("quest badge off", Play.Screen);
        Play.Tap("Quest_2/Btn_Reward");
        Assert.Equal(20, Net_ST.I.INVEN_GEM);
    }

    [Fact]
    public void CatDrawPriceRisesWithCatsAndEachOutcomeShows()
    {
        Play.ToMenu();
        Play.Tap("Btn_Gacha");
        var gacha = Play.Popup("PopupGacha(Clone)").GetComponent<ScriptPopupGacha>();
        Assert.Equal("50", gacha.m_priceLabel.text);
        // With no stars, a draw only sets the shortage message in the result label.
        Play.Tap("PopupGacha(Clone)/Btn_Draw");
        Assert.Equal("별이 부족합니다.", gacha.m_resultLabel.text);

        Singleton<PlayerManager>.Instance.AddStar(200);
        Host.Wait(0.2f);
        var player = Singleton<PlayerManager>.Instance;
        // Each new cat raises one upgrade level, so the sum is taken before the paid draw.
        int levels = player.UpgradeLevel.Sum();
        Play.Tap("PopupGacha(Clone)/Btn_Draw");
        Assert.StartsWith("새 고양이", gacha.m_resultLabel.text);
        // 200 stars less the 50 price leaves 150, and owning one more cat lifts the next price
        // from 50 to 62.
        Assert.Equal(150, Net_ST.I.INVEN_GEM);
        Assert.Equal("62", gacha.m_priceLabel.text);
        Assert.Equal(levels + 1, player.UpgradeLevel.Sum());

        // With every gacha cat marked owned, the next draw reports that all are collected.
        for (int i = 0; i < GlobalDefines.g_CatraGachaMax; i++) player.CatraGet[i] = 1;
        Play.Tap("PopupGacha(Clone)/Btn_Draw");
        Assert.Equal("모든 고양이를 모았습니다.", gacha.m_resultLabel.text);
    }

    [Fact]
    public void ReportShareLinksLeaveRatingAndTheOtherButtons()
    {
        Play.ToMenu();
        Play.Tap("Btn_Report");
        // The typed report is sent as an admin mail whose text ends with the report. The
        // half-second wait covers the send.
        Host.Type("PopupText", "the ball got stuck");
        Play.Tap("PopupText/Btn_Ok");
        Host.Wait(0.5f);
        Assert.Contains("문의메일 발송성공", Play.Screen);
        Assert.Contains(Net_ST.I.Server.data.adminMails, m => m.EndsWith("the ball got stuck"));
        Play.Tap("PopupOk/Btn_Ok");

        Play.Tap("Btn_Share");
        // Share hands the build's share link to the device. The two link buttons open their pages
        // in tap order, so Facebook is second to last.
        Assert.Contains(G.BuildSettings.ShareLink, Device.Shared.Last());
        Play.Tap("Btn_Facebook");
        Play.Tap("Btn_Youtube");
        Assert.Contains("facebook", Player.Urls[Player.Urls.Count - 2]);
        Assert.Contains("youtube", Player.Urls.Last());

        // Leaving needs the yes-no confirmation before the leave-account popup opens.
        Play.Tap("Btn_Leave");
        Play.Tap("PopupYesNo/Btn_Ok");
        Assert.NotNull(Play.Popup("PopupLeaveAccount(Clone)"));
        Play.Tap("PopupLeaveAccount(Clone)/Btn_Ok");

        Play.Tap("Btn_Rating");
        // Rating opens no five-star popup.
        Assert.Null(Play.Popup("PopupFiveStar(Clone)"));

        // Each button opens its own popup, which is closed again before the next button is tapped.
        foreach (var (button, popup) in new[] { ("Btn_Mail", "PopupMail(Clone)"), ("Btn_Inven", "PopupInven(Clone)"), ("Btn_Coupon", "PopupCoupon(Clone)"), ("Btn_Character", "PopupCharacter(Clone)") })
        {
            Play.Tap(button);
            Assert.NotNull(Play.Popup(popup));
            Play.Tap(popup + "/Btn_Close");
        }

        // Free box asks for a reward ad, and with the default ad answer it reports failure.
        Play.Tap("Btn_FreeBox");
        Assert.Contains("광고 보상 | 실패", Play.Screen);
    }
}
