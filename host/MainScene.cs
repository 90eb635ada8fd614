// MainScene as the engine would load it: the menu with SceneMain and every inspector field it
// reads, the popup prefabs, the music objects; buttons wired to SceneMain's handlers. Blank art.
using UnityEngine;

public static class MainScene
{
    public static void Build()
    {
        var ui = Kit.Node("UI");
        ui.layer = LayerMask.NameToLayer("UI");
        // SceneMain is the target of every menu button wired at the end of Build.
        var main = Kit.Node("SceneMain", ui).AddComponent<SceneMain>();
        // This is the PopupParent Host.Popups finds while MainScene is active.
        main.m_PopupParent = Kit.Node("PopupParent", ui);

        // The extra strings come in pairs of button name and handler. "m_buttonOk" is the child
        // Fill created for that field, so Kit.Button wires the existing node to Click_Apply.
        main.m_PopupPolicy = Kit.Popup<ScriptPopupPolicy>("PopupPolicy", "m_buttonOk", "Click_Apply", "Btn_Close", "Close_Back", "Btn_Terms", "CALL_TERMS_OF_USE", "Btn_Privacy", "CALL_PRIVACY").gameObject;
        var policy = main.m_PopupPolicy.GetComponent<ScriptPopupPolicy>();
        Kit.Add<UIToggle>(policy.m_toggle_apply1).name = "Toggle_Terms";
        Kit.Add<UIToggle>(policy.m_toggle_apply2).name = "Toggle_Privacy";
        // The renaming happens after wiring, so the OK button is tapped as Btn_Ok.
        policy.m_buttonOk.name = "Btn_Ok";

        // Each OK popup gets a title and text label. Its ok, cancel and close buttons are wired to
        // Close.
        main.m_PopupBigBanner = Kit.OkPopup<ScriptPopupBannerBig>("PopupBigBanner", "공지", "이벤트 안내").gameObject;
        main.m_PopupAttendance = Kit.OkPopup<ScriptPopupAttendance>("PopupAttendance", "출석 보상", "오늘도 와주셔서 감사합니다").gameObject;
        main.m_PopupFiveStar = Kit.OkPopup<ScriptPopupFiveStar>("PopupFiveStar", "별점 평가", "게임이 마음에 드시나요?").gameObject;
        main.m_PopupInven = Kit.OkPopup<ScriptPopupOk>("PopupInven", "인벤토리", "").gameObject;
        main.m_PopupCoupon = Kit.OkPopup<ScriptPopupOk>("PopupCoupon", "쿠폰", "").gameObject;
        main.m_PopupCatra = Kit.OkPopup<ScriptPopupOk>("PopupCharacter", "캐릭터", "").gameObject;
        main.m_PopupMail = Kit.OkPopup<ScriptPopupOk>("PopupMail", "우편함", "").gameObject;
        main.m_PopupLeaveAccount = Kit.OkPopup<ScriptPopupOk>("PopupLeaveAccount", "계정 탈퇴", "탈퇴가 접수되었습니다").gameObject;
        main.m_PopupTutorial = Kit.OkPopup<ScriptPopupOk>("PopupTutorial", "튜토리얼", "").gameObject;

        // As with the policy popup, the strings alternate between button name and
        // ScriptPopupOption handler.
        var option = Kit.Popup<ScriptPopupOption>("PopupOption", "Btn_BGM", "Button_BGM", "Btn_FX", "Button_FX", "Btn_NOTI", "Button_NOTI",
            "Btn_Language", "Button_Language", "Btn_Support", "Button_Support", "Btn_Tutorial", "Button_Tutorial", "Btn_Social", "Button_Social", "Btn_Close", "Close");
        Kit.Add<UIPanel>(option.gameObject);
        // Each of the three option groups gets On and Off children.
        foreach (var g in new[] { option.m_group_BGM, option.m_group_SFX, option.m_group_NOTI }) { Kit.Node("On", g); Kit.Node("Off", g); }
        // These sub-popups are separate OK popups with a UIPanel, held by the option popup.
        option.m_PopupTutorial = SubPopup("PopupTutorial", "튜토리얼");
        option.m_PopupLanguage = SubPopup("PopupLanguage", "언어");
        main.m_PopupOption = option.gameObject;

        main.m_PopupRanking = Ranking();

        var detail = Kit.Popup<ScriptPopupRanking_Detail>("PopupRanking_Detail", "Btn_Close", "Close");
        Kit.Add<UIPanel>(detail.gameObject);
        Kit.Add<UITable>(detail.m_info_table);
        Kit.Add<UIScrollView>(detail.m_info_panel);
        Kit.Label(detail.m_row_info, "Label_순위");
        Kit.Label(detail.m_row_info, "Label_아이템명");
        Kit.Label(detail.m_row_info, "Label_갯수");
        Kit.Add<UISprite>(Kit.Node("Sprite_아이콘", detail.m_row_info));
        // Registered under this resource path, so code that loads the ranking detail by path gets
        // this prefab.
        Player.RegisterResource("Prefabs/Ui_Popup/PopupRanking_Detail", detail.gameObject);

        main.m_PopupShop = Shop();
        main.m_PopupSocial = Kit.Popup<ScriptPopupSocial>("PopupSocial", "Btn_Achievement", "Show_Achievement", "Btn_Leaderboard", "Show_Leaderboard", "Btn_Close", "Close").gameObject;
        main.m_PopupGacha = Kit.Popup<ScriptPopupGacha>("PopupGacha", "Btn_Draw", "Button_Draw", "Btn_Close", "Close").gameObject;
        main.m_PopupQuest = Quests();

        // The popups are assigned before Fill, so Fill only makes the SceneMain fields still null.
        Kit.Fill(main);
        // The tween starts disabled. Host shows the banner only once tweenFactor rises above 0.
        Kit.Add<TweenPosition>(main.m_top_message).enabled = false;
        Kit.Label(main.m_top_message, "Label");
        Kit.Add<UILabel>(main.m_Gem);
        // The quest badge starts off. Host prints it as the quest badge's on or off state.
        main.m_QuestNotiCheck.notice.SetActive(false);
        main.m_RewardBox_Time.m_animationId = 40009;
        // Both reward boxes get the same m_animationId.
        main.m_RewardBox_Per.m_animationId = 40009;

        var menu = Kit.Node("Menu", ui);
        // Each pair is a menu button and the SceneMain handler it calls, with names as they stand.
        foreach (var (button, handler) in new[] {
            ("Btn_Play", "Show_Tutorial"), ("Btn_Option", "Show_Option"), ("Btn_Ranking", "Show_Ranking"), ("Btn_Shop", "Show_Shop"),
            ("Btn_Quest", "Show_Quset"), ("Btn_Gacha", "Show_Gacha_Per"), ("Btn_FreeBox", "Show_Gacha_Time"), ("Btn_Social", "Show_Social"),
            ("Btn_Report", "Show_SandMail"), ("Btn_Share", "Show_Message"), ("Btn_Facebook", "Click_Facebook"), ("Btn_Youtube", "Click_Youtube"),
            ("Btn_Leave", "Show_LeaveAccount"), ("Btn_Rating", "Show_FiveStar"), ("Btn_Mail", "Show_Mail"), ("Btn_Inven", "Show_Inven"),
            ("Btn_Coupon", "Show_Coupon"), ("Btn_Character", "Show_Character") })
            Kit.Button(menu, button, main, handler);

        var music = Kit.Node("BGM", ui);
        Kit.Add<AudioSource>(music);
        // BGMPlayer is pointed at the AudioSource on its own node.
        music.AddComponent<BGMPlayer>().m_target = music.GetComponent<AudioSource>();
        var bg = Kit.Node("MainBG", ui);
        Kit.Add<AudioSource>(bg).playOnAwake = false; // MainBGUI plays it
        var bgui = bg.AddComponent<MainBGUI>();
        // BGname is set before Fill, so these two names are kept.
        bgui.BGname = new[] { "bg_01", "bg_02" };
        Kit.Fill(bgui);
        var foot = Kit.Node("CatFoot", ui).AddComponent<CatFootPrinter>();
        Kit.Fill(foot);
        // Fill made footSample. It is hidden so only its copies show.
        foot.footSample.gameObject.SetActive(false);
    }

    static GameObject SubPopup(string name, string title)
    {
        // Kit.OkPopup builds and wires a ScriptPopupOk, and this helper adds a UIPanel on top.
        var pop = Kit.OkPopup<ScriptPopupOk>(name, title, "");
        Kit.Add<UIPanel>(pop.gameObject);
        return pop.gameObject;
    }

    static void RewardIcon(GameObject icon)
    {
        Kit.Label(icon, "Label_갯수");
        Kit.Add<UISprite>(Kit.Node("Sprite_아이콘", icon));
    }

    /// <summary>
    /// Public because GameScene builds its own ranking popup from this too.
    /// </summary>
    public static GameObject Ranking()
    {
        // The popup gets a reward-list button and a close button, each wired to the
        // ScriptPopupRanking handler named after it.
        var rank = Kit.Popup<ScriptPopupRanking>("PopupRanking", "Btn_RewardList", "Show_RewardList", "Btn_Close", "Close");
        Kit.Add<UIPanel>(rank.gameObject);
        Kit.Add<UITable>(rank.m_item_table);
        Kit.Add<UIScrollView>(rank.m_item_panel);
        RankRow(rank.m_row_rank);
        // m_my_reward gets the same count label and icon sprite as each row's reward box.
        RewardIcon(rank.m_my_reward);
        return rank.gameObject;
    }

    static void RankRow(GameObject row)
    {
        Kit.Label(row, "Label_<#112>순위");
        var body = Kit.Node("Sprite_본문박스", row);
        Kit.Label(body, "Label_<#112>닉네임");
        Kit.Label(body, "Label_<#112>점수");
        RewardIcon(Kit.Node("Sprite_보상박스", row));
    }

    /// <summary>
    /// Public, shared with GameScene in the same way as Ranking.
    /// </summary>
    public static GameObject Shop()
    {
        var shop = Kit.Popup<ScriptPopupShopLite>("PopupShop", "Btn_Buy_Gem_0", "ShopDetail_Cash_Buy_Gem_0", "Btn_Buy_Gem_1", "ShopDetail_Cash_Buy_Gem_1",
            "Btn_Restore", "Cash_RESTORE", "Btn_VideoAd", "Show_VideoAd", "Btn_Offerwall", "Show_Tapjoy", "Btn_Close", "Close");
        Kit.Add<UITable>(shop.m_shop_0_item_table);
        Kit.Add<UIScrollView>(shop.m_shop_0_item_panel);
        var row = shop.m_RowBase_item;
        var buy = new EventDelegate(shop, "ShopDetail");
        // The row itself is passed as the ShopDetail argument, matching what Kit.Button does for
        // its own buttons.
        buy.parameters[0].obj = row;
        Kit.Add<UIButton>(row).onClick.Add(buy);
        var own = Kit.Node("Sprite_보유백판", row);
        Kit.Label(own, "Label_개수");
        Kit.Add<UISprite>(Kit.Node("Sprite_아이콘", row));
        Kit.Label(Kit.Node("Sprite_정보백판", row), "Label_아이템이름");
        var price = Kit.Node("Sprite_금액백판", row);
        Kit.Add<UISprite>(Kit.Node("Sprite_아이콘", price));
        Kit.Label(price, "Label_금액");
        // The detail popup is a plain OK popup with an empty title and text.
        shop.m_ShopDetail_Pakage = Kit.OkPopup<ScriptPopupShopDetail>("PopupShopDetail", "", "").gameObject;
        shop.m_pelnono_set.SetActive(false);
        shop.m_titan_set.SetActive(false);
        // The three sets Fill created are hidden.
        shop.m_titanmolpay_set.SetActive(false);
        return shop.gameObject;
    }

    static GameObject Quests()
    {
        var quest = Kit.Popup<QuestUI>("PopupQuest", "Btn_Close", "Close");
        Kit.Add<UITable>(quest.table.gameObject);
        var slot = quest.slotSample;
        // The reward button is wired on the slot sample, so copies made from it carry the same
        // click.
        Kit.Button(slot.gameObject, "Btn_Reward", slot, "DoYourJob");
        // The reward star and catra are moved under their own parent nodes inside the slot.
        slot.rewardStar.transform.parent = slot.starParent.transform;
        slot.rewardCatra.transform.parent = slot.catraParent.transform;
        return quest.gameObject;
    }
}
