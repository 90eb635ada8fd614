/*
 * Runs the main menu: Update steps a UI_STATE sequence (policy, big banner, social login,
 * join/login, social link, other games, attendance) until READY_TOUCH, after which the menu
 * buttons open popups under m_PopupParent. SetState does each state's entry work. Flags in
 * STD.I.m_skeleton_json can skip states, and login, join and link coroutines call SetState when
 * they finish. The popup states instead wait for a CallBack key to turn a shared STD.I view flag
 * from SHOWING to OPENED. Server pushes come in through Event. Reaching READY_TOUCH loads the
 * player's offline data into the managers and may grant the weekly reward.
 */
#undef STEAMWORKS
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;

public class SceneMain : MonoBehaviour, MonoBehaviour_Event
{
    #region(540) UI_STATE    
    /// <summary>
    /// The order of these values matters, because Update compares them as integers to decide when
    /// the offline fallback applies.
    /// </summary>
    public enum UI_STATE
    {
        CREATED, //생성됨
        CHECK_POLICY, //정책인가?
        CHECK_NOTICE, //공지를 띄우나?
        CHECK_LOGIN_SOCIAL,  //소셜인가?
        CHECK_JOIN, //조인인가?
        CHECK_LOGIN,  //로그인인가?
        CHECK_SOCIAL,  //소셜로 로그인인가?
        CHECK_OTHRTGAME, //다른게임을 보여주는가?
        CHECK_ATTENDANCE, //출석을 보여주는가?
        READY_TOUCH, //터치 직전
    };
    /// <summary>
    /// The current step of the menu flow. Start resets it to CREATED; after that SetState changes
    /// it, and Update reads it every frame.
    /// </summary>
    public UI_STATE m_UI_SATATE;
    #endregion

    public enum TYPE_MEDIA
    {
        NONE,
        FACEBOOK,
        YOUTUBE
    };
    public TYPE_MEDIA m_MEDIA = 0;

    #region(560) UI_연결    
    //UI 연결
    public GameObject m_PopupParent; //팝업 레이어 연결
    public GameObject m_PopupAttendance; //출석보상 연결
    public GameObject m_PopupInven; //인벤 연결
    public GameObject m_PopupShop; //상점 연결
    public GameObject m_PopupCoupon; //쿠폰 연결
    public GameObject m_PopupGacha; //가챠 연결
    public GameObject m_PopupCatra; //캐릭터선택 연결
    public GameObject m_PopupQuest; //캐릭터선택 연결
    public GameObject m_PopupRanking; //멀티랭킹 연결
    public GameObject m_PopupLeaveAccount; //계정탈퇴 연결
    public GameObject m_PopupMail; //메일 연결
    public GameObject m_PopupBigBanner;//배너팝업 연결
    public GameObject m_PopupOption; //설정 팝업창
    public GameObject m_PopupPolicy; //약관 팝업창
    public GameObject m_PopupTutorial; //튜토리얼 팝업창
    public GameObject m_PopupFiveStar; //별점 팝업창
    public GameObject m_PopupSocial; //소셜 팝업창
    public GameObject m_Eyecatch; //아이캐치연결
    public GameObject m_MoneyPanel; //돈표시 텝스프라이트 연결
    public GameObject m_top_message; //서버상 팝업
    public UILabel m_nickname; //닉네임표시
    public UILabel m_stage_now; //플레이중인 스테이지

    public UILabel m_rank_now; //내랭킹
    public GameObject m_Gem; //인벤토리 라벨 연결

    public FbNativeAdCoverNgui FbNativeAdCover; //페북 연결: 앱카피 연결용
    public GameObject m_Media_FB; //미디어 : 페북
    public GameObject m_Media_YT; //미디어 : 유튜브

    //출석, 원형 상자 애니메이션
    public AF_SPRITE_ANI m_RewardBox_Time; //보상상자 연결
    /// <summary>
    /// The two gacha buttons act only while their box's animation ID equals the value checked in
    /// Show_Gacha_Per and Show_Gacha_Time.
    /// </summary>
    public AF_SPRITE_ANI m_RewardBox_Per; //보상상자 연결

    public CatFishingUI m_CatFishUI;//캣피쉬표시연결
    public QuestNotiCheck m_QuestNotiCheck;//퀘스트 연결

    #endregion

    #region (615) SERVER - 상태확인

    /// <summary>
    /// The connection state from the previous frame. Comparing it with the current state lets
    /// Update react only to a change from disconnected to connected.
    /// </summary>
    private bool m_lastConnectState; //지난 연결 상태

    #region(620) Update - 지속적인 상태확인

    /// <summary>
    /// Starting at -1 makes the first Update write the rank label, unless PLAYING_RANK is itself
    /// -1.
    /// </summary>
    int m_rank = -1; //내랭킹
    private void Update()
    {
        // -- 연결 상태에 변화가 있었다면, 재로딩을 진행한다.
        bool isNowConnected = Net_ST.I.IsConnect(); //현재상태 연결확인
        // Inventory and money are refreshed only on a reconnect while the menu is ready. A
        // connection made during the login steps is left to those steps.
        if (isNowConnected && m_lastConnectState == false && m_UI_SATATE == UI_STATE.READY_TOUCH)
        {
            Net_ST.I.Call_InvenMoney(null); //표시정보갱신
        }
        m_lastConnectState = isNowConnected;

        // -- 내랭킹 확시
        if (m_rank != STD.I.PLAYING_RANK)
        {
            string local_th = "th";
            m_rank = STD.I.PLAYING_RANK;
            if (m_rank % 10 == 1) local_th = "st";
            if (m_rank % 10 == 2) local_th = "nd";
            if (m_rank % 10 == 3) local_th = "rd";
            if (m_rank == 11 || m_rank == 12 || m_rank == 13) local_th = "th";
            m_rank_now.text = m_rank + local_th;
        }

        // -- 지속적으로 실행 하는 명령들 밑의 명령들은 특정시갑이나 상태로만 넘어간다. 그동안은 지금 돌고 있는 자기 상태에서 패스한다.
        if (m_PopupParent.transform.childCount != 0)
        {
            // While any popup (including the start eyecatch) is a child of m_PopupParent, the
            // state machine, back-button handling and nickname refresh all wait. Each step
            // therefore pauses until its popup has been removed.
            return;
        }

        // -- 지속적으로 체크실행 : 메인매뉴상의 오프라인 체크
        if (((int)m_UI_SATATE > (int)UI_STATE.CHECK_POLICY) && ((int)m_UI_SATATE < (int)UI_STATE.READY_TOUCH))
        {
            // In the states from CHECK_NOTICE to CHECK_ATTENDANCE, losing the connection jumps
            // straight to READY_TOUCH. The remaining login, banner and attendance steps are
            // skipped.
            if (Net_ST.I.IsConnect() == false)
            {
                if (Debug.isDebugBuild) STM.I.ShowToast("[오프라인 감지] READY_TOUCH 상태로 변환", "");
                SetState(UI_STATE.READY_TOUCH);
            }
        }

        // -- 상태 연결자 --------
        switch (m_UI_SATATE)
        {
            // The popup states call their Show_ method every frame. It opens the popup once (flag
            // NONE to SHOWING) and advances once the flag reads OPENED. The login states do
            // nothing here, because the coroutines started by SetState advance them.
            case UI_STATE.CREATED: SetState(UI_STATE.CHECK_POLICY); break;
            case UI_STATE.CHECK_POLICY: Show_Policy(); break;
            case UI_STATE.CHECK_NOTICE: Show_BigBanner(); break;
            case UI_STATE.CHECK_LOGIN_SOCIAL: break;
            case UI_STATE.CHECK_JOIN: break;
            case UI_STATE.CHECK_LOGIN: break;
            case UI_STATE.CHECK_SOCIAL: break;
            case UI_STATE.CHECK_OTHRTGAME: Show_Othergame(); break;
            case UI_STATE.CHECK_ATTENDANCE: Show_Attendence(); break;
            case UI_STATE.READY_TOUCH: break;
            default: break;
        }

        //-- 지속적으로 체크실행 : 안드로이드 뒤로가기
        if ((m_UI_SATATE == UI_STATE.READY_TOUCH) && STM.I.Is_PRESS_BACK(this))
        {
            for (int i = 0; i < m_PopupParent.transform.childCount; ++i)
            {
                if (Debug.isDebugBuild) STM.I.ShowToast(i + " : " + m_PopupParent.transform.GetChild(i).name, "");
            }

            if (m_PopupParent.transform.childCount == 0)
            {
                // The exit dialog's buttons route through CallBack: "ok_게임종료" disconnects and
                // quits, and "ok_게임종료취소" leaves the menu as it is.
                STM.I.PopupExit(this, m_PopupParent.transform, "게임 종료", "게임을 종료 하시겠습니까?", "CallBack", "ok_게임종료", "CallBack", "ok_게임종료취소", ScriptPopupExit.POPUP_TYPE.EXIT);
            }
        }
        // Copies the global nickname into the label whenever the two differ, so a change made by
        // login or by a nickname edit shows up on the next free frame.
        if (STD.I.m_myNick != m_nickname.text)
        {
            m_nickname.enabled = false;
            m_nickname.text = STD.I.m_myNick;
            m_nickname.enabled = true;
        }
    }
    #endregion

    #region(730) SetState - 내부 상태확인

    // -- 내부상태함수
    private void SetState(UI_STATE _satate)
    {
        // Stores the new state first and then runs its entry action. An entry action may call
        // SetState again, so one call can move through several states in the same frame.
        if (Debug.isDebugBuild) STM.I.ShowToast(_satate.ToString(), "");
        m_UI_SATATE = _satate;
        switch (m_UI_SATATE)
        {
            case UI_STATE.CREATED: //생성상태
                break;
            case UI_STATE.CHECK_POLICY: //
                break;
            case UI_STATE.CHECK_NOTICE: //
                try
                {
                    // A false view_bigbanner skips the banner. If the key is missing or is not a
                    // bool, the error is logged and the state stays CHECK_NOTICE, so Update shows
                    // the banner.
                    if (((bool)JsonMapper.ToObject(STD.I.m_skeleton_json)["view_bigbanner"]) == false)
                    {
                        SetState(UI_STATE.CHECK_LOGIN_SOCIAL);
                    }
                }
                catch { Debug.LogError(@"SetState 오류: skeleton_json 에 view_bigbanner 값이 없음"); }
                break;
            case UI_STATE.CHECK_LOGIN_SOCIAL: //로그인전 소셜 계정확인
                StartCoroutine(Check_Login_Social());
                break;
            case UI_STATE.CHECK_JOIN: //조인시도
                // The join coroutine reports through the callback. Success retries the login, and
                // failure gives up and leaves the menu ready for offline play.
                StartCoroutine(Net_ST.I.QUICK_JOIN((result) =>
                {
                    SetState(result.IsSuccess ? UI_STATE.CHECK_LOGIN : UI_STATE.READY_TOUCH);
                }));
                break;
            case UI_STATE.CHECK_LOGIN: //로그인시도
                StartCoroutine(Check_Login());
                break;
            case UI_STATE.CHECK_SOCIAL: //소셜 계정확인
                StartCoroutine(Check_Social());
                break;
            case UI_STATE.CHECK_OTHRTGAME: //
                try
                {
                    // Same pattern as the banner: false skips to attendance, and a missing key
                    // leaves the other-games popup to Update.
                    if (((bool)JsonMapper.ToObject(STD.I.m_skeleton_json)["view_moregame"]) == false)
                    {
                        SetState(UI_STATE.CHECK_ATTENDANCE);
                    }
                }
                catch { Debug.LogError(@"SetState 오류: skeleton_json 에 view_moregame 값이 없음"); }
                break;
            case UI_STATE.CHECK_ATTENDANCE:
                try
                {
                    // A false view_attendance goes straight to READY_TOUCH. A missing key leaves
                    // Show_Attendence to decide from the saved date.
                    if (((bool)JsonMapper.ToObject(STD.I.m_skeleton_json)["view_attendance"]) == false)
                    {
                        SetState(UI_STATE.READY_TOUCH);
                    }
                }
                catch { Debug.LogError(@"SetState 오류: skeleton_json 에 view_attendance 값이 없음"); }
                break;
            case UI_STATE.READY_TOUCH:
                // Entering READY_TOUCH clears the first-play marker and starts the offline data
                // load that fills the player, quest and catfish UI state.
                Net_ST.I.SAVETEXT("IS_FIRST_PLAY", "false"); //첫로그인 확인

                Show_Test_OffLine_GET();

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Picks the login route. With no saved social type, a saved guest UID goes to guest login.
    /// Otherwise the platform account (Google on Android, Game Center on iPhone) is tried, and its
    /// ID is saved when it differs from the stored one. With still no type, the player logs in as a
    /// guest. Otherwise a social login is sent; on success the nickname is read from the reply and
    /// the flow moves to CHECK_OTHRTGAME.
    /// </summary>
    private IEnumerator Check_Login_Social()
    {
        string _s_type = Net_ST.I.LOADTEXT("SOCIAL_TYPE", string.Empty);
        string _s_id = Net_ST.I.LOADTEXT("SOCIAL_ID", string.Empty);
        //로컬에 소셜표식이 없을 때 소셜확인함
        if (string.IsNullOrEmpty(_s_type))
        {
            //GUEST계정임을 확인
            string GuestID = Net_ST.I.LOADTEXT("LOGIN_UID", string.Empty);
            if (string.IsNullOrEmpty(GuestID) == false)
            {
                Debug.LogWarning(@"Check_Login_Social 진행중에 소셜이 빈값이라 조인하려했지만 게스트계정이발견되어 로그인으로 이동");
                SetState(UI_STATE.CHECK_LOGIN);
                yield break;
            }

            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    // The auth result is only logged here. The IsAuth check that follows decides
                    // whether the account is read.
                    if (G.Platform.IsAuth(ServiceType.Google) == false)
                    {
                        // -- 구글로그인 시도
                        yield return StartCoroutine(ProcessStartAuth(ServiceType.Google, (result) =>
                        {
                            Debug.Log("구글 로그인:" + result.IsSuccess);
                        }));
                    }
                    // -- 구글 로그인 되어 있다면
                    if (G.Platform.IsAuth(ServiceType.Google))
                    {
                        SocialInfo _info = new SocialInfo();
                        // -- 구글 정보 확인                        
                        yield return StartCoroutine(G.Platform.ProcessGetSocialInfo(ServiceType.Google, _info));

                        // -- 구글 정보 연결
                        if (_s_id != _info.Id)
                        {
                            _s_type = "google";
                            _s_id = _info.Id;
                            Net_ST.I.SAVETEXT("SOCIAL_TYPE", _s_type);
                            Net_ST.I.SAVETEXT("SOCIAL_ID", _s_id);
                        }
                    }
                    break;
                case RuntimePlatform.IPhonePlayer:
                    if (G.Platform.IsAuth(ServiceType.GameCenter) == false)
                    {
                        // -- 게임센터 로그인 시도
                        yield return StartCoroutine(ProcessStartAuth(ServiceType.GameCenter, (result) =>
                        {
                            Debug.Log("게임센터 로그인:" + result.IsSuccess);

                        }));
                    }

                    // -- 게임센터 로그인 되어 있다면
                    if (G.Platform.IsAuth(ServiceType.GameCenter))
                    {
                        SocialInfo _info = new SocialInfo();
                        // -- 게임센터 정보을 확인                        
                        yield return StartCoroutine(G.Platform.ProcessGetSocialInfo(ServiceType.GameCenter, _info));
                        // -- 게임센터 정보 연결
                        if (_s_id != _info.Id)
                        {
                            _s_type = "gamecenter";
                            _s_id = _info.Id;
                            Net_ST.I.SAVETEXT("SOCIAL_TYPE", _s_type);
                            Net_ST.I.SAVETEXT("SOCIAL_ID", _s_id);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        // -- 일단 게스트로 플레이
        if (string.IsNullOrEmpty(_s_type))
        {
            SetState(UI_STATE.CHECK_LOGIN);
            yield break;
        }

        // The build type sent with the social login depends only on the runtime platform; any
        // platform other than Android or iPhone reports "pc_web".
        string _apkType = string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.Android: _apkType = "android_free"; break;
            case RuntimePlatform.IPhonePlayer: _apkType = "ios_free"; break;
            default: _apkType = "pc_web"; break;
        }

        Net_ST.QueueObj _result = new Net_ST.QueueObj();
        // The request is queued first, and Receive_Coroutine then waits for the reply and fills
        // _result. Both calls are needed to get a response.
        Net_ST.I.Call_SocialLogin(this, _s_type, _s_id, string.Empty, _apkType);
        yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));

        if (_result.IsError != ERROR_TYPE.NONE)
        {
            // If the server does not know the saved social ID, the local pair is cleared and a
            // guest login is started. m_UI_SATATE stays CHECK_LOGIN_SOCIAL until Check_Login sets
            // the next state.
            if (_result.m_netType == MSG_TYPE.SERVER_MSG_NOT_FOUND_ID)
            {
                Debug.LogError(@"네트워크 에러 Check_Login  - 소셜정보가 있지만 서버에는 없으므로 소셜정보를지운다");
                Net_ST.I.SAVETEXT("SOCIAL_TYPE", string.Empty);
                Net_ST.I.SAVETEXT("SOCIAL_ID", string.Empty);
                StartCoroutine(Check_Login());
            }
            else
            {
                Debug.LogError(@"네트워크 에러 Check_Login_2: " + _result.m_netType + "[" + _result.m_msg_sand + "]");
                STM.I.Default_Event(this, m_PopupParent.transform, _result.m_netType, _result.m_msg_receive);
                // Any other failure shows the server's message and then a popup whose OK reloads
                // the logo scene through "ok_로고로이동".
                STM.I.PopupOk(this, m_PopupParent.transform, "소셜 로그인 실패", "게임을 재시작 합니다.", "CallBack", "ok_로고로이동");
            }
            yield break;
        }

        Debug.Log("로그인 - " + _result.m_msg_receive.GetText());
        // The reply uses fixed token positions: four tokens are skipped, the fifth is the
        // nickname, and six more are skipped.
        _result.m_msg_receive.Skip(4);
        STD.I.m_myNick = _result.m_msg_receive.NextToken();
        _result.m_msg_receive.Skip(6);
        SetState(UI_STATE.CHECK_OTHRTGAME);
    }

    // -- 로그인조인
    private IEnumerator Check_Login()
    {
        // -- 최신정보를 서버로부터 강제로 갱신해버림
        bool _login = false;
        // On failure the callback itself moves to CHECK_JOIN, and the _login flag stops this
        // coroutine from also starting the load.
        yield return StartCoroutine(Net_ST.I.QUICK_LOGIN((result) =>
        {
            _login = result.IsSuccess;
            if (result.IsSuccess == false) SetState(UI_STATE.CHECK_JOIN);
        }));
        if (_login == false) yield break;

        //결과는 Load 완료후에...
        StartCoroutine(Net_ST.I.OFF_Load(null, () =>
        {
            SetState(UI_STATE.CHECK_SOCIAL);
        }, false));
        yield break;
    }

    /// <summary>
    /// Runs after a successful login. It reads the platform account, and if its ID differs from the
    /// saved one it asks the server to link it to the current account. When the account is already
    /// linked elsewhere, it logs out, resets the local account and restarts at CHECK_LOGIN_SOCIAL
    /// with the new pair saved, so the social login picks up that account. Every other path ends at
    /// CHECK_OTHRTGAME.
    /// </summary>
    private IEnumerator Check_Social()
    {
        //로컬 체크
        string _s_type = Net_ST.I.LOADTEXT("SOCIAL_TYPE", string.Empty);
        string _s_id = Net_ST.I.LOADTEXT("SOCIAL_ID", string.Empty);

        SocialInfo _info = new SocialInfo();
        bool _is_LinkNow = false;

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                if (G.Platform.IsAuth(ServiceType.Google) == false)
                {
                    // -- 구글로그인 시도
                    yield return StartCoroutine(ProcessStartAuth(ServiceType.Google, (result) =>
                    {
                        Debug.Log("구글 로그인:" + result.IsSuccess);
                    }));
                }
                // -- 구글 로그인 되어 있다면
                if (G.Platform.IsAuth(ServiceType.Google))
                {
                    // -- 구글 정보 확인                        
                    yield return StartCoroutine(G.Platform.ProcessGetSocialInfo(ServiceType.Google, _info));
                    // -- 구글 정보 연결
                    if (_s_id != _info.Id)
                    {
                        _is_LinkNow = true;
                        _s_type = "google";
                        _s_id = _info.Id;
                    }
                }
                break;
            case RuntimePlatform.IPhonePlayer:
                if (G.Platform.IsAuth(ServiceType.GameCenter) == false)
                {
                    // -- 게임센터 로그인 시도
                    yield return StartCoroutine(ProcessStartAuth(ServiceType.GameCenter, (result) =>
                    {
                        Debug.Log("구글 로그인:" + result.IsSuccess);
                    }));
                }
                // -- 게임센터 로그인 되어 있다면
                if (G.Platform.IsAuth(ServiceType.GameCenter))
                {
                    // -- 게임센터 정보을 확인                        
                    yield return StartCoroutine(G.Platform.ProcessGetSocialInfo(ServiceType.GameCenter, _info));
                    // -- 게임센터 정보 연결
                    if (_s_id != _info.Id)
                    {
                        _is_LinkNow = true;
                        _s_type = "gamecenter";
                        _s_id = _info.Id;
                    }
                }
                break;
            default:
                break;
        }

        if (_is_LinkNow)
        {
            Net_ST.QueueObj _result = new Net_ST.QueueObj();
            // Sends the link request; Receive_Coroutine then waits for the answer in _result.
            Net_ST.I.Call_SocialLink(this, _s_type, _s_id, false);
            yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
            if (_result.IsError != ERROR_TYPE.NONE)
            {
                //이미 매핑된 놈이라면
                //로그인을 하지 못하면,
                //매핑을 시도를 하지 않음
                if (_result.m_netType == MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL)
                {
                    // ALREADY_USE_VAL means the social ID belongs to another account. The flow
                    // logs out here and, on success, switches to that account.
                    Net_ST.I.Call_Logout(this);
                    yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
                    if (_result.IsError == ERROR_TYPE.NONE)
                    {
                        Net_ST.I.ACCOUNT_Init();
                        // The shown stage is reset to "0" along with the account data, so the
                        // label does not keep the old account's progress.
                        STD.I.PLAYING_STAGE = "0";
                        m_stage_now.text = STD.I.PLAYING_STAGE;
                        Net_ST.I.Call_Logout(this);
                        Net_ST.I.SAVETEXT("SOCIAL_TYPE", _s_type);
                        Net_ST.I.SAVETEXT("SOCIAL_ID", _s_id);
                        // Re-enters the social login through the same CallBack key the popups use.
                        // The yield break stops this coroutine from also advancing to
                        // CHECK_OTHRTGAME.
                        CallBack("ok_소셜로그인시도");
                        yield break;
                    }
                }
                else
                {
                    Debug.LogError(@"네트워크 에러 Check_Social: " + _result.m_netType + "[" + _result.m_msg_sand + "]");
                    STM.I.Default_Event(this, m_PopupParent.transform, _result.m_netType, _result.m_msg_receive);
                }
            }
            else
            {
                string returnVal = _result.m_msg_receive.NextToken();
                // The pair is saved locally only when the server's first token is "ok". Any other
                // value is logged, and the flow continues without the link.
                if (returnVal == "ok")
                {
                    Net_ST.I.SAVETEXT("SOCIAL_TYPE", _s_type);
                    Net_ST.I.SAVETEXT("SOCIAL_ID", _s_id);
                }
                else
                {
                    Debug.Log("소셜 연결 실패:" + returnVal);
                }
            }
        }
        SetState(UI_STATE.CHECK_OTHRTGAME);
    }

    #region(935) ProcessStartAuth - 로그인 진행

    /// <summary>
    /// Runs the platform auth for the given service and, when it has finished, hands the filled
    /// AuthResult to the optional callback. Callers that pass no callback only wait for the auth.
    /// </summary>
    private IEnumerator ProcessStartAuth(ServiceType serviceType, System.Action<AuthResult> completeAction = null)
    {
        AuthResult authResult = new AuthResult();
        yield return StartCoroutine(G.Platform.ProcessAuth(serviceType, authResult));

        if (completeAction != null)
        {
            completeAction(authResult);
        }

    }
    #endregion

    /// <summary>
    /// Asks the server for the "nick" private value and shows the server's error through
    /// Default_Event when the request fails. It returns early when offline.
    /// </summary>
    private IEnumerator Call_NickFind()
    {
        if (Net_ST.I.IsConnect() == false) yield break;
        Net_ST.QueueObj _result = new Net_ST.QueueObj();
        Net_ST.I.Call_PrivateValGet(this, "nick");
        yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));

        if (_result.IsError != ERROR_TYPE.NONE)
        {
            Debug.LogError(@"네트워크 에러 Check_PrivateVal_FOR_TEST: " + _result.m_netType + "[" + _result.m_msg_sand + "]");
            STM.I.Default_Event(this, m_PopupParent.transform, _result.m_netType, _result.m_msg_receive);
            yield break;
        }
        string _nick = _result.m_msg_receive.NextToken();
    }
    /// <summary>
    /// Validates and stores a new nickname. Each local rejection reopens the text popup with the
    /// "ok_닉네임변경_요청" key so the player can retry. For example, "A" (1 character) and an
    /// 11-character name fail the 2 to 10 length rule. A name the server reports as taken also
    /// reopens the popup; other server errors go to Default_Event.
    /// </summary>
    private IEnumerator Call_NickChange(string _nick)
    {
        if (_nick.Length > 10 || _nick.Length < 2)
        {
            STM.I.PopupText(this, m_PopupParent.transform, "CallBack", "ok_닉네임변경_요청", "닉네임 설정", string.Empty, STM.I.Trans("잘못된 닉네임입니다. (2~10 글자)"), false, true);
            yield break;
        }
        if (NickNameChecker.badNameCheck(_nick))
        {
            STM.I.PopupText(this, m_PopupParent.transform, "CallBack", "ok_닉네임변경_요청", "닉네임 설정", string.Empty, STM.I.Trans("금지된 단어를 사용한 닉네임입니다."), false, true);
            yield break;
        }
        Debug.Log("변경할 닉네임 : " + _nick);
        Net_ST.QueueObj _result = new Net_ST.QueueObj();
        Net_ST.I.Call_PrivateValSet(this, "nick", _nick);
        yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));

        if (_result.IsError != ERROR_TYPE.NONE)
        {
            Debug.LogError(@"네트워크 에러 Check_PrivateVal_FOR_TEST: " + _result.m_netType + "[" + _result.m_msg_sand + "]");
            if (_result.m_netType == MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL)
            {
                STM.I.PopupText(this, m_PopupParent.transform, "CallBack", "ok_닉네임변경_요청", "닉네임 설정", string.Empty, STM.I.Trans("중복된 닉네임입니다."), false, true);
            }
            else
            {
                STM.I.Default_Event(this, this.transform, _result.m_netType, _result.m_msg_receive);
            }
            yield break;
        }

        // Once the server has accepted the name, the global nickname is set and the ranking popup
        // opens. _isMust is true, so the popup opens even if another one is still attached.
        STD.I.m_myNick = _nick;
        Debug.Log("변경한 닉네임 : " + _nick);
        GameObject _go = Make_Popup(m_PopupRanking, true);
        _go.GetComponent<ScriptPopupRanking>().Init(m_PopupParent.transform, "랭킹", "score_week");

        Dictionary<string, string> _data = new Dictionary<string, string>();
        _data.Add("nick", STD.I.m_myNick);
        // Passes the new nickname to OFF_Load and logs the dictionary contents when it finishes.
        StartCoroutine(Net_ST.I.OFF_Load(_data, () =>
        {
            string _str = "[닉네임이 제대로 저장되었나, 확인해보세요]";
            foreach (string _key in _data.Keys)
            {
                _str += "  [" + _key + ":" + _data[_key] + "]";
            }
            Debug.LogWarning(_str);
        }, false));
    }
    #endregion[메인]
    #endregion


    /// <summary>
    /// Grants 100 stars once per Wednesday or Saturday 12:30 deadline. Once the saved deadline has
    /// passed, the next deadline is computed and saved. The gems are added only when an earlier
    /// deadline existed, so the first run only sets the schedule. The method returns at once for
    /// the two publisher types checked on its first line.
    /// </summary>
    void PushReward()
    {
        if (G.BuildSettings.PublisherType == PublisherType.Beltenex || G.BuildSettings.PublisherType == PublisherType.Beltenexmolpay) return;
        long last_week_val = 0;
        // The deadline is saved as DateTime ticks. "0" means no deadline yet, and a value that is
        // not a number makes long.Parse throw.
        last_week_val = long.Parse(Net_ST.I.LOADTEXT("last_week", "0"));
        System.DateTime last_week = new System.DateTime(last_week_val);
        if (Debug.isDebugBuild) STM.I.ShowToast(last_week.ToString(), "");
        System.DateTime now_time = System.DateTime.Now;
        if (last_week <= now_time)
        {
            if ((now_time.DayOfWeek == System.DayOfWeek.Wednesday || now_time.DayOfWeek == System.DayOfWeek.Saturday))
            {
                // On a Wednesday or Saturday at or after 12:30, today's slot has already passed,
                // so the search starts from tomorrow. For example, Wednesday 13:00 moves to
                // Thursday, and the loop then stops on Saturday.
                if (now_time.Hour > 12 || (now_time.Hour == 12 && now_time.Minute >= 30))
                {
                    now_time = now_time.AddDays(1);
                }
            }
            // Moves forward one day at a time until Wednesday or Saturday. Seven steps are enough
            // to reach one of them. For example, Monday 09:00 gives Wednesday, so the deadline is
            // Wednesday 12:30.
            for (int i = 0; i < 7; ++i)
            {
                if (now_time.DayOfWeek == System.DayOfWeek.Wednesday) break;
                if (now_time.DayOfWeek == System.DayOfWeek.Saturday) break;
                now_time = now_time.AddDays(1);
            }

            System.DateTime result = new System.DateTime(now_time.Year, now_time.Month, now_time.Day, 12, 30, 00);

            // First run: only the schedule is stored, with no reward.
            if (last_week_val <= 0)
            {
                Net_ST.I.SAVETEXT("last_week", result.Ticks.ToString());
                return;
            }
            else
            {
                Net_ST.I.SAVETEXT("last_week", result.Ticks.ToString());

                Dictionary<string, string> _data = new Dictionary<string, string>();
                // The new gem total is an absolute value computed from the local INVEN_GEM plus
                // 100, not an increment done on the server.
                _data.Add("gem", (Net_ST.I.INVEN_GEM + 100).ToString());

                StartCoroutine(Net_ST.I.OFF_Save(_data, () =>
                {
                    STM.I.PopupOk(this, m_PopupParent.transform, STM.I.Trans("보상 받기"), "100 " + STM.I.Trans("별"), null, null);
                }, false));
            }
        }
    }


    #region(1217) Show_ 팝업창 ======================================================================================

    /// <summary>
    /// In the NONE state, the terms popup is skipped when the system language is not English or the
    /// terms were already accepted (MAINMENU_POLICY). Otherwise it opens once and the flag is set
    /// to SHOWING. SHOWING does nothing, so the flow waits until "ok_약관동의" sets OPENED; "ok_약관거부"
    /// sends the player back to the logo scene.
    /// </summary>
    public void Show_Policy()
    {
        switch (STD.I.m_isView_MainPolicy)
        {
            case VIEW_STATE.NONE:
                //약관에 언어 체크
                if (Application.systemLanguage != SystemLanguage.English || STD.I.MAINMENU_POLICY == true)
                {
                    SetState(UI_STATE.CHECK_NOTICE);
                    return;
                }
                GameObject _go = Make_Popup(m_PopupPolicy);
                _go.GetComponent<ScriptPopupPolicy>().Init_Callback(this, "CallBack", "ok_약관동의", "ok_약관거부");
                STD.I.m_isView_MainPolicy = VIEW_STATE.SHOWING;
                break;
            case VIEW_STATE.OPENED:
                SetState(UI_STATE.CHECK_NOTICE);
                break;
            default: break;
        }


    }
    /// <summary>
    /// The big banner opens once (NONE to SHOWING). The flow continues to social login only after
    /// "ok_전면팝업종료" sets the flag to OPENED.
    /// </summary>
    public void Show_BigBanner()
    {
        switch (STD.I.m_isView_MainNotice)
        {
            case VIEW_STATE.NONE:
                GameObject _go = Make_Popup(m_PopupBigBanner);
                _go.GetComponent<ScriptPopupBannerBig>().Init_Callback(this, "CallBack", "ok_전면팝업종료");
                STD.I.m_isView_MainNotice = VIEW_STATE.SHOWING;
                break;
            case VIEW_STATE.OPENED:
                SetState(UI_STATE.CHECK_LOGIN_SOCIAL);
                break;
            default: break;
        }
    }
    /// <summary>
    /// The tutorial step does not open a popup: in READY_TOUCH it goes straight to the eyecatch
    /// that loads GameScene.
    /// </summary>
    public void Show_Tutorial()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        CallBack("ok_튜토리얼종료");
    }
    /// <summary>
    /// Keeps a launch counter as text under FIVE_STAR_VIEW. For example, "0" becomes 1 and no
    /// popup; "1" becomes 2 and the rating popup opens; "2" becomes 3 and is reset to "0". The
    /// value "end", or text that is not a number, stops the popup for good. Every path that opens
    /// no popup ends with the same callback key that the popup uses.
    /// </summary>
    public void Show_FiveStar()
    {
        string value = Net_ST.I.LOADTEXT("FIVE_STAR_VIEW", "0");
        if (value == "end")
        {
            CallBack("ok_별점평가종료");
            return;
        }

        int count = 0;
        if (int.TryParse(value, out count))
        {
            Net_ST.I.SAVETEXT("FIVE_STAR_VIEW", (++count).ToString());
            if (count == 2)
            {
                GameObject _go = Make_Popup(m_PopupFiveStar);
                _go.GetComponent<ScriptPopupFiveStar>().Init_Callback(this, "CallBack", "ok_별점평가종료");
                return;
            }
            else if (count > 2)
            {
                Net_ST.I.SAVETEXT("FIVE_STAR_VIEW", "0");
            }
        }
        else
        {
            Net_ST.I.SAVETEXT("FIVE_STAR_VIEW", "end");
        }

        CallBack("ok_별점평가종료");
    }

    /// <summary>
    /// The other-games popup opens once. "ok_추천게임창닫음" (or "ok_내부오퍼월팝업종료") sets OPENED, and the flow
    /// moves on to attendance.
    /// </summary>
    public void Show_Othergame()
    {
        switch (STD.I.m_isView_MainOthergame)
        {
            case VIEW_STATE.NONE:
                Show_Othergame_Must();
                STD.I.m_isView_MainOthergame = VIEW_STATE.SHOWING;
                break;
            case VIEW_STATE.OPENED:
                SetState(UI_STATE.CHECK_ATTENDANCE);
                break;
            default: break;
        }
    }
    public void Show_Othergame_Must()
    {
        STM.I.PopupOtherGame(this, m_PopupParent.transform, "추천 게임", "---", "CallBack", "ok_추천게임창닫음", "CallBack", "ok_추천게임창닫음", ScriptPopupExit.POPUP_TYPE.OTHERS);
    }

    /// <summary>
    /// Shows the attendance popup at most once per calendar day. The check is an exact match
    /// between the saved date string and today's date string. "ok_출석보상팝업종료" writes that string.
    /// </summary>
    public void Show_Attendence()
    {
        //출석보상가능날짜 확인해서 무조건 보여줄지 안보여줄건지 확인
        switch (STD.I.m_isView_MainAttendance)
        {
            case VIEW_STATE.NONE:
                if (Net_ST.I.LOADTEXT("ATTENDANCE_DATE", string.Empty) == System.DateTime.Now.Date.ToString())
                {
                    STD.I.m_isView_MainAttendance = VIEW_STATE.OPENED;
                    SetState(UI_STATE.READY_TOUCH);
                }
                else
                {
                    GameObject _go = Make_Popup(m_PopupAttendance);
                    _go.GetComponent<ScriptPopupAttendance>().Init_Callback(this, "CallBack", "ok_출석보상팝업종료");
                    STD.I.m_isView_MainAttendance = VIEW_STATE.SHOWING;
                }
                break;
            // Update calls this only when no popup is attached, so SHOWING here means the
            // attendance popup has closed. The flow then advances whether or not its callback ran.
            case VIEW_STATE.SHOWING:
                STD.I.m_isView_MainAttendance = VIEW_STATE.OPENED;
                SetState(UI_STATE.READY_TOUCH);
                break;
            case VIEW_STATE.OPENED:
                SetState(UI_STATE.READY_TOUCH);
                break;
            default: break;
        }
    }

    #region(1394) Show_ 일반버튼 팝업창

    /// <summary>
    /// Like the other button handlers below, this acts only in READY_TOUCH, and Make_Popup adds
    /// nothing while another popup is open.
    /// </summary>
    public void Show_Mail()//메일팝업창
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        Make_Popup(m_PopupMail);
    }

    public void Show_Inven()//인벤팝업창
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        Make_Popup(m_PopupInven);
    }

    public void Show_Coupon()//쿠폰팝업창
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        Make_Popup(m_PopupCoupon);
    }

    /// <summary>
    /// The shop also needs a live connection, and the new popup is given the gem label so it can
    /// update the shown amount.
    /// </summary>
    public void Show_Shop() //상점팝업창
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        if (Net_ST.I.IsConnect() == false) return;
        GameObject _go = Make_Popup(m_PopupShop);
        _go.GetComponent<ScriptPopupShopLite>().Link_Label(m_Gem);
    }

    public void Show_Option()//환경설정버튼팝업창
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        Make_Popup(m_PopupOption);
    }
    /// <summary>
    /// Shares a promo text followed by the build's share link. The two publisher types in the check
    /// get a translated title; all other builds use a fixed title.
    /// </summary>
    public void Show_Message()
    {
        Debug.Log("메세지보내기 팝업");
        if (G.BuildSettings.PublisherType == PublisherType.Beltenex || G.BuildSettings.PublisherType == PublisherType.Beltenexmolpay)
        {
            Device.ShareText(STM.I.Trans("벽돌깨기 캣하우스"),
               STM.I.Trans("귀여운 고양이와 함께 볼을 던지고, \r\n커다란 물고기를 잡아보세요!")
               + "\r\n" + STM.I.Trans("지금 같이 즐겨보세요~ 아래 버튼 터치~") + "\r\n " + G.BuildSettings.ShareLink);
        }
        else
        {
            Device.ShareText("CAT vs BLOCK",
               STM.I.Trans("귀여운 고양이와 함께 볼을 던지고, \r\n커다란 물고기를 잡아보세요!")
               + "\r\n" + STM.I.Trans("지금 같이 즐겨보세요~ 아래 버튼 터치~") + "\r\n " + G.BuildSettings.ShareLink);
        }
    }

    public void Show_Gacha_Per()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        if (m_RewardBox_Time == null || m_RewardBox_Per.GetAnimationID() != 40009) return;
        GameObject _go = Make_Popup(m_PopupGacha);
        _go.GetComponent<ScriptPopupGacha>().Init(@"동영상 뽑기 (바꿔줄것)", "normal");
    }

    /// <summary>
    /// Shows a loading popup and then plays a rewarded ad. In the Windows editor the ad is skipped
    /// and the reward is granted at once. Popups are built inside the ad callback, and the loading
    /// popup is destroyed there too, so it stays until the ad finishes.
    /// </summary>
    public void Show_Gacha_Time()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        if (m_RewardBox_Time == null || m_RewardBox_Time.GetAnimationID() != 40009) return;
        GameObject _loading = STM.I.PopupLoading(base.transform);
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            UnityEngine.Object.Destroy(_loading);
            StartCoroutine(Dec_Heart2_AD());
            return;
        }

        Debug.Log("OnRewardVideoAdButtonClicked");
        StartCoroutine(G.Ads.RewardAd.ProcessShow((result) =>
        {
            if (G.BuildSettings.PublisherType == PublisherType.Beltenex || G.BuildSettings.PublisherType == PublisherType.Beltenexmolpay)
            {
                if (result.IsSuccess)
                {
                    STM.I.PopupOk(this, m_PopupParent.transform, "광고 보상", STM.I.Trans("리워드 동영상 광고\n보상: ★50"), "CallBack", "ok_패키지실패");
                }
                else
                {
                    STM.I.PopupOk(this, m_PopupParent.transform, "광고 보상", (result.IsUserCancelled ? "실패" : "광고가 모두 소진되었습니다"), "CallBack", "ok_패키지실패");
                }
            }
            else
            {
                // Builds with the other publisher types show either the fixed 50-star amount or
                // "실패" (failed), based only on result.IsSuccess.
                STM.I.PopupOk(this, m_PopupParent.transform, "광고 보상", (result.IsSuccess ? (50 + " " + STM.I.Trans("별")) : "실패"), "CallBack", "ok_패키지실패");
            }

            // The reward is granted only on success; the result popups above are shown either way.
            if (result.IsSuccess)
            {
                StartCoroutine(Dec_Heart2_AD());
            }

            UnityEngine.Object.Destroy(_loading);
        }, "동영상 광고 - 무료상자 Time"));
    }
    /// <summary>
    /// Spends one "heart2" and, if the server accepts that, adds 50 gems and refreshes the money
    /// display. Clear_Coroutine(this) is called before the request is queued. The gem and money
    /// calls that follow are not awaited.
    /// </summary>
    private IEnumerator Dec_Heart2_AD()
    {
        Net_ST.QueueObj _result = new Net_ST.QueueObj();
        Net_ST.I.Clear_Coroutine(this);
        Net_ST.I.Call_PrivateValAdd(this, "heart2", -1);
        yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));
        if (_result.IsError != ERROR_TYPE.NONE)
        {
            Debug.LogError(@"네트워크 에러 Dec_Heart2: " + _result.m_netType + "[" + _result.m_msg_sand + "]");
            STM.I.Default_Event(this, this.transform, _result.m_netType, _result.m_msg_receive);
            yield break;
        }

        Net_ST.I.Call_PrivateValAdd(this, "gem", 50);
        Net_ST.I.Call_InvenMoney(this);
    }
    #endregion


    public void Show_Character()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        Make_Popup(m_PopupCatra, true);
    }

    public void Show_Quset()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        Make_Popup(m_PopupQuest, true);
    }

    /// <summary>
    /// The ranking needs a nickname, so an empty one first leads to the nickname input popup and
    /// the ranking opens only after the name is saved.
    /// </summary>
    public void Show_Ranking()//랭킹팝업창
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        if (Net_ST.I.IsConnect() == false) return;
        if (string.IsNullOrEmpty(STD.I.m_myNick))
        {
            CallBack("ok_닉네임변경_입력"); return;
        }
        GameObject _go = Make_Popup(m_PopupRanking);
        _go.GetComponent<ScriptPopupRanking>().Init(m_PopupParent.transform, "랭킹", "score_week");
    }

    public void Show_LeaveAccount()
    {
        // A "yes" answer routes to "ok_탈퇴한다", which opens the account-leave popup.
        STM.I.PopupYesNo(this, m_PopupParent.transform, "안내", "계정 탈퇴를 진행하시겠습니까?\n탈퇴를 결정하신 이후 철회는 불가능합니다.", "CallBack", "ok_탈퇴한다", null, null);
    }

    public void Show_SandMail() //신고및 건의 팝업창
    {
        // The typed text comes back appended after '|' in the "ok_건의한다" key. CallBack mails it to
        // the admin, and the server's answer arrives in Event as MAIL_ADMIN.
        STM.I.PopupText(this, m_PopupParent.transform, "CallBack", "ok_건의한다", "신고및 건의", "이런점이 불만 입니다.", "신고및 건의사항을 적어주세요", true, false);
    }

    /// <summary>
    /// Opens the social popup right away if the platform account for G.Platform.GameType is signed
    /// in; otherwise it signs in first. The loading popup is destroyed on every path.
    /// </summary>
    public void Show_Social() //소셜 팝업창
    {
        Debug.Log("소셜 팝업창 호출");

        GameObject _loading = STM.I.PopupLoading(base.transform);
        if (G.Platform.IsAuth(G.Platform.GameType))
        {
            Make_Popup(m_PopupSocial);
            UnityEngine.Object.Destroy(_loading);
        }
        else
        {
            // -- 소셜 로그인 시도
            StartCoroutine(ProcessStartAuth(G.Platform.GameType, (result) =>
            {
                Debug.Log(G.Platform.GameType.ToString() + " 로그인:" + result.IsSuccess);
                UnityEngine.Object.Destroy(_loading);
                if (result.IsSuccess)
                {
                    Make_Popup(m_PopupSocial);
                }
                else if (result.IsGameCenterFail)
                {
                    STM.I.PopupOk(this, m_PopupParent.transform, "연결 실패", "Game Center 로그인을 해주세요.", null, null);
                }
                else
                {
                    STM.I.PopupOk(this, m_PopupParent.transform, "연결 실패", "소셜 연동에 실패했습니다.", null, null);
                }
            }));
        }
    }

    public void Show_Test()
    {
        SceneManager.LoadScene("MainTestScene");
    }

    /// <summary>
    /// Loads the data tables and asks OFF_Load for the listed keys, with the given defaults. The
    /// callback copies the values into the global nickname, gem count and the player and quest
    /// managers, then starts the catfish and quest UI and checks the weekly reward.
    /// </summary>
    public void Show_Test_OffLine_GET()
    {
        Singleton<DataManager>.Instance.Table_Load();
        //테스트메세지
        Dictionary<string, string> _data = new Dictionary<string, string>();
        _data.Add("nick", string.Empty);
        _data.Add("gem", "0");
        _data.Add("gold", "0");
        _data.Add("up_ball", "0");
        _data.Add("up_beam", "0");
        _data.Add("up_luck", "0");
        _data.Add("up_price", "0");
        _data.Add("get_cat", string.Empty);
        _data.Add("quest_state", string.Empty);
        _data.Add("death_stage", "0");
        StartCoroutine(Net_ST.I.OFF_Load(_data, () =>
        {
            STD.I.m_myNick = _data["nick"];
            Net_ST.I.INVEN_GEM = int.Parse(_data["gem"]);

            string _str = "[GET]";
            foreach (string _key in _data.Keys)
            {
                _str += "  [" + _key + ":" + _data[_key] + "]";
            }
            Debug.LogWarning(_str);


            //MA_4-1 : 게임업그레이드 시작
            int getCount = 1;

            // The upgrade count starts at 1 and adds each stored level, with an empty value
            // counting as 0. For example, up_ball "2", up_beam "0", up_luck "1" and up_price ""
            // give 1+2+0+1+0 = 4.
            getCount += (!string.IsNullOrEmpty(_data["up_ball"]) ? int.Parse(_data["up_ball"]) : 0);
            getCount += (!string.IsNullOrEmpty(_data["up_beam"]) ? int.Parse(_data["up_beam"]) : 0);
            getCount += (!string.IsNullOrEmpty(_data["up_luck"]) ? int.Parse(_data["up_luck"]) : 0);
            getCount += (!string.IsNullOrEmpty(_data["up_price"]) ? int.Parse(_data["up_price"]) : 0);

            //MA_4-2 : 캐릭터해금 시작
            if (!string.IsNullOrEmpty(_data["get_cat"]))
            {
                // get_cat and quest_state hold JSON for Unity's JsonUtility. Each is applied only
                // when non-empty, so an empty value leaves the manager's current data in place.
                UserData_Catra catra = JsonUtility.FromJson<UserData_Catra>(_data["get_cat"]);
                Singleton<PlayerManager>.Instance.CatraGet = catra.CatraUnlock;
            }

            //MA_4-3 : 퀘스트수행정보 시작
            if (!string.IsNullOrEmpty(_data["quest_state"]))
            {
                UserData_Quest quest = JsonUtility.FromJson<UserData_Quest>(_data["quest_state"]);
                Singleton<QuestManager>.Instance.userdata = quest;
            }

            Singleton<PlayerManager>.Instance.getCount = getCount;
            Singleton<PlayerManager>.Instance.death_stage = !string.IsNullOrEmpty(_data["death_stage"]) ? int.Parse(_data["death_stage"]) : 0;

            // The catfish and quest UI are set up only after the managers hold the loaded data.
            m_CatFishUI.Init();

            m_QuestNotiCheck.Init();


            //리워드
            PushReward();
        }, false));
    }
    /// <summary>
    /// Saves gem and gold as the same value from testCount, which is increased first. Starting from
    /// 1, the first call saves 2 for both.
    /// </summary>
    public void Show_Test_OffLine_SET()
    {
        //테스트메세지
        Dictionary<string, string> _data = new Dictionary<string, string>();
        _data.Add("gem", (++testCount).ToString());
        _data.Add("gold", testCount.ToString());
        StartCoroutine(Net_ST.I.OFF_Save(_data, () =>
        {
            string _str = "[SET]";
            foreach (string _key in _data.Keys)
            {
                _str += "  [" + _key + ":" + _data[_key] + "]";
            }
            Debug.LogWarning(_str);
        }, false));
    }
    int testCount = 1;
    /// <summary>
    /// Clears the saved BIG_BANNER_OFFTIME value.
    /// </summary>
    public void Show_BigBanner_reset()
    {
        Net_ST.I.SAVETEXT("BIG_BANNER_OFFTIME", string.Empty);
    }

    /// <summary>
    /// Opens the publisher's Facebook page. Publisher types without their own case use the default
    /// page.
    /// </summary>
    public void Click_Facebook()
    {
        switch (G.BuildSettings.PublisherType)
        {
            case PublisherType.Lanlarel: Application.OpenURL("https://www.facebook.com/example-publisher-one"); break;
            case PublisherType.Beltenexmolpay:
            case PublisherType.Beltenex: Application.OpenURL("https://www.facebook.com/example-publisher-two/"); break;
            case PublisherType.Pelnono: default: Application.OpenURL("https://www.facebook.com/example-publisher-three"); break;
        }
    }
    /// <summary>
    /// Opens the publisher's YouTube channel, with the same fallback rule as Click_Facebook.
    /// </summary>
    public void Click_Youtube()
    {
        switch (G.BuildSettings.PublisherType)
        {
            case PublisherType.Lanlarel: Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID_1"); break;
            case PublisherType.Beltenexmolpay:
            case PublisherType.Beltenex: Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID_2"); break;
            case PublisherType.Pelnono: default: Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID_3"); break;
        }
    }
    #endregion========
    /// <summary>
    /// Unless _isMust is set, refuses to open a second popup: it returns null while m_PopupParent
    /// has any child, so callers get null in that case. Otherwise it creates the prefab, activates
    /// it, attaches it under m_PopupParent and copies the parent's local scale.
    /// </summary>
    private GameObject Make_Popup(GameObject _Prefab, bool _isMust = false)
    {
        if (_isMust == false)
        {
            if (m_PopupParent.transform.childCount != 0)
            {
                for (int i = 0; i < m_PopupParent.transform.childCount; ++i)
                {
                    if (Debug.isDebugBuild) STM.I.ShowToast(i + " : " + m_PopupParent.transform.GetChild(i).name, "");

                }
                return null;
            }
        }

        GameObject _go = Object.Instantiate(_Prefab);
        _go.SetActive(true);
        _go.transform.parent = m_PopupParent.transform;
        _go.transform.localScale = m_PopupParent.transform.localScale;
        return _go;
    }

    /// <summary>
    /// G.Init runs before the network connect. Registering this object as the alert form routes
    /// server pushes to Event. Only the policy flag is reset here. The eyecatch popup attached at
    /// the end holds the state machine at CREATED until it is removed.
    /// </summary>
    private void Start()
    {
        G.Init();
        Net_ST.I.Connect(true, this);
        Net_ST.I.Regist_AlertForm(this);
        STD.I.m_isView_MainPolicy = VIEW_STATE.NONE;

        Singleton<PlayerManager>.Instance.Set_Tapjoy();

        m_UI_SATATE = UI_STATE.CREATED;
        //현재 스테이지 표시
        m_stage_now.text = STD.I.PLAYING_STAGE;
        STM.I.PopupEyecatch(m_PopupParent.transform, false);
        G.Ads.BannerAd.Start();
    }

    private void OnDestroy()
    {
        // Clears resources through AF_STM when the scene is destroyed.
        AF_STM.I.Resource_Clear();
    }

    //서버에서 받은 Event
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        // Handles server pushes. For MAIL_ADMIN, an "ok" first token means the mail was sent; any
        // other value shows the not-configured message. SERVER_ALERT replays the top banner tween
        // from its start with the message text. The three login-related types are ignored here
        // because the login coroutines read those results themselves. All other types go to STM's
        // default handler.
        switch (_msg_type)
        {
            case MSG_TYPE.MAIL_ADMIN:
                switch (_msg.NextToken())
                {
                    case "ok":
                        STM.I.PopupOk(this, m_PopupParent.transform, "문의메일 발송성공", "빠른시일내 답변 드리겠습니다.");
                        break;
                    default:
                        STM.I.PopupOk(this, m_PopupParent.transform, "메일발송 실패", "서버에 문의 메일이 설정되어있지 않습니다.");
                        break;
                }
                break;
            case MSG_TYPE.SERVER_ALERT:
                {
                    m_top_message.GetComponent<TweenPosition>().PlayForward();
                    m_top_message.GetComponent<TweenPosition>().ResetToBeginning();
                    m_top_message.GetComponent<TweenPosition>().Play(true);
                    m_top_message.transform.Find("Label").GetComponent<UILabel>().text = _msg.NextToken();
                }
                break;
            case MSG_TYPE.SERVER_MSG_NOT_FOUND_ID:
                {

                }
                break;
            case MSG_TYPE.SERVER_MSG_LOG_OUT_FIRST:
                break;
            case MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL:
                break;
            default:
                STM.I.Default_Event(this, m_PopupParent.transform, _msg_type, _msg);
                break;
        }
    }

    //각종 콜백
    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);
        if (string.IsNullOrEmpty(_type)) return;
        // Popup keys are "key" or "key|payload". Only the first part chooses the case, and payload
        // cases take everything after the first '|'. If there is no '|', IndexOf returns -1, so
        // Substring(0) returns the whole string.
        string[] _param = _type.Split('|');
        switch (_param[0])
        {
            case "ok_추천게임창닫음":
                STD.I.m_isView_MainOthergame = VIEW_STATE.OPENED;
                break;
            case "ok_튜토리얼종료":
                STM.I.PopupEyecatch(m_PopupParent.transform, true, "GameScene");
                break;
            case "ok_게임종료":
                // The network connection is closed before the app quits.
                Net_ST.I.Exit();
                Application.Quit();
                break;
            case "ok_게임종료취소":
                break;
            case "ok_로고로이동":
                SceneManager.LoadScene("CiScene");
                break;
            case "ok_탈퇴한다":
                Make_Popup(m_PopupLeaveAccount);
                break;
            case "ok_문의한다":

                break;
            case "ok_건의한다":
                {
                    string _menssge = _type.Substring(_type.IndexOf('|') + 1);
                    Debug.Log("내용전달 : " + _menssge);
                    Net_ST.I.Call_MailAdmin(this, @"건의합니다", _menssge, @"신고");
                }
                break;
            case "ok_닉네임변경_입력":
                STM.I.PopupText(this, m_PopupParent.transform, "CallBack", "ok_닉네임변경_요청", "닉네임 설정", string.Empty, STM.I.Trans("랭킹에 등록할 닉네임 설정"), false, false);
                break;
            case "ok_닉네임변경_요청":
                {
                    // For example, "ok_닉네임변경_요청|Kitty" passes "Kitty" to Call_NickChange, which
                    // checks it before sending.
                    string _phone_number = _type.Substring(_type.IndexOf('|') + 1);
                    StartCoroutine(Call_NickChange(_phone_number));
                }
                break;
            case "ok_약관동의":
                STD.I.m_isView_MainPolicy = VIEW_STATE.OPENED;
                STD.I.MAINMENU_POLICY = true;
                break;
            case "ok_약관거부":
                STM.I.PopupOk(this, m_PopupParent.transform, "게임진행 안내", "약관 동의가 필요합니다.\r\n게임을 종료합니다.", "CallBack", "ok_로고로이동");
                break;
            case "ok_전면팝업종료":
                STD.I.m_isView_MainNotice = VIEW_STATE.OPENED;
                break;
            case "ok_출석보상팝업종료":
                // Saves today's date as a string so Show_Attendence skips the popup until the date
                // changes.
                Net_ST.I.SAVETEXT("ATTENDANCE_DATE", System.DateTime.Now.Date.ToString());
                STD.I.m_isView_MainAttendance = VIEW_STATE.OPENED;
                break;
            case "ok_내부오퍼월팝업종료":
                STD.I.m_isView_MainOthergame = VIEW_STATE.OPENED;
                break;
            case "ok_소셜로그인시도":
                // Sends the flow back to the social login step, used after Check_Social switches
                // to the account already linked to the social ID.
                SetState(UI_STATE.CHECK_LOGIN_SOCIAL);
                break;
            default:
                break;
        }
    }



}
