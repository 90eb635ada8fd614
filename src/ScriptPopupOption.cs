/*
 * Runs the options popup: sound, effect and notification toggles stored in STD.I, a version label,
 * language and tutorial subpopups, a support mail composer, and social account linking. Start
 * fills the version label by platform and syncs the toggle visuals, and each toggle button flips
 * its setting and redraws through ResetState. Social linking runs as coroutines: log in if needed,
 * fetch the social id, ask the server to link it, then report through popups. Those popups'
 * answers return into CallBack as '|'-separated strings. Update, Close and Closed follow the same
 * opening, back key and closing-tween states as the OK popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScriptPopupOption : MonoBehaviour, MonoBehaviour_Event
{
    public enum UI_STATE
    {
        CREATED = 0,
        READY_TOUCH,
        CLOSE_ANI,
        CLOSED,
    }
    public UI_STATE m_UI_SATATE = UI_STATE.CREATED;

    public UILabel m_Label_title;
    public UILabel m_Label_version;
    public GameObject m_sprite_shadow;
    public GameObject m_group_BGM;
    public GameObject m_group_SFX;
    public GameObject m_group_NOTI;
    public GameObject m_PopupTutorial;
    public GameObject m_PopupLanguage;
    /// <summary>
    /// Button_Support mails this recipient unless the build's publisher type selects the other
    /// address.
    /// </summary>
    public string m_support_mail = "cs@game-support.example";
    public string m_support_mail_titan = "casualcs@publisher-support.example";


    void Start()
    {
        m_UI_SATATE = UI_STATE.CREATED;

        // Only iPhone shows the Apple build version; Android and every unlisted platform show the
        // Google one. Either way the server app version follows in brackets.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                m_Label_version.text = "Ver." + G.BuildSettings.ApkVersion_APPLE + " (sv." + STD.I.m_server_app_ver + ")";
                break;
            case RuntimePlatform.Android:
            default:
                m_Label_version.text = "Ver." + G.BuildSettings.ApkVersion_GOOGLE + " (sv." + STD.I.m_server_app_ver + ")";
                break;
        }
        // This syncs the On/Off children with the stored options, so the popup opens showing the
        // current values.
        ResetState();
    }

    void Update()
    {
        switch (m_UI_SATATE)
        {
            case UI_STATE.CREATED:
                //열리는 Animation 종료이면 활성화
                if (m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false)
                {
                    m_UI_SATATE = UI_STATE.READY_TOUCH;
                }
                break;
            case UI_STATE.READY_TOUCH:
                break;
        }


        //Back Key touch
        if (m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this) == true)
        {
            // Unlike the OK popup, the back key here calls Close directly instead of clicking a
            // button.
            Close();
        }
    }


    #region Event

    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
    }
    public void CallBack(string _type)
    {
        UnityEngine.Debug.Log("CallBack: " + _type);
        // Return strings may carry extra fields after '|'. For example, "X|facebook|123" splits
        // into three parts, and only the first part picks the case.
        string[] _type_sp = _type.Split('|');
        switch (_type_sp[0])
        {
            case "ok_소셜_연동실패":
                STM.I.PopupOk(this, transform, "연결 실패", "소셜 연동에 실패했습니다.");
                break;
            case "ok_소셜_연동실패_GameCenter":
                STM.I.PopupOk(this, transform, "연결 실패", "Game Center 로그인을 해주세요.");
                break;
            // This case is reached from the yes answer of the already-used popup in Check_Social.
            // That popup's return string appends the social type and id, so _type_sp has at least
            // three parts here.
            case "ok_소셜로_재그인":
                //상태초기화
                Net_ST.I.ACCOUNT_Init();
                STD.I.PLAYING_STAGE = "0";
                Net_ST.I.Call_Logout(this);
                //재그인
                string _STX_SOCIAL_TYPE = _type_sp[1];
                string _STX_SOCIAL_ID = _type_sp[2];
                Net_ST.I.SAVETEXT("SOCIAL_TYPE", _STX_SOCIAL_TYPE);
                Net_ST.I.SAVETEXT("SOCIAL_ID", _STX_SOCIAL_ID);
                UnityEngine.SceneManagement.SceneManager.LoadScene("CiScene");
                break;


        }
    }

    #endregion


    #region Func

    public void Button_BGM()
    {
        // Each toggle flips its flag in STD.I and redraws all three groups, so the visuals stay in
        // step with the stored values.
        STD.I.OPTION_BGM = !STD.I.OPTION_BGM;
        ResetState();
    }
    public void Button_FX()
    {
        STD.I.OPTION_FX = !STD.I.OPTION_FX;
        ResetState();
    }
    public void Button_NOTI()
    {
        STD.I.OPTION_NOTI = !STD.I.OPTION_NOTI;
        ResetState();
    }

    public void Button_Language()
    {
        // The language prefab opens as a child popup drawn above this one; see Make_Popup for
        // placement and depth.
        Make_Popup(m_PopupLanguage);
    }

    public void Button_Support()
    {
        // The subject starts empty and is overwritten by one of the two language branches below.
        string _subject = this.EscapeURL(string.Empty);
        // The mail shows the login UID. If none is saved, it shows the social type and id joined
        // by " - ", for example "facebook - 123".
        string _account2 = Net_ST.I.LOADTEXT("LOGIN_UID", string.Empty);
        if (string.IsNullOrEmpty(_account2))
        {
            _account2 = Net_ST.I.LOADTEXT("SOCIAL_TYPE", string.Empty) + " - " + Net_ST.I.LOADTEXT("SOCIAL_ID", string.Empty);
        }
        string str = string.Empty;
        // A Korean system language gets a Korean template, and every other language gets an
        // English one whose first line comes from STM.I.Trans. Within each, Android adds a line
        // asking for a Google payment receipt number.
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            _subject = this.EscapeURL("버그 리포트 / 기타 문의사항");
            if (Application.platform == RuntimePlatform.Android)
            {
                // Each array element is a chunk already joined with +, and string.Concat joins the
                // chunks in order. The whole body is then escaped for the mailto URL.
                str = this.EscapeURL(string.Concat(new object[]
                {
                    "________\n\n"+
                    "유저 ID : ",
                    _account2,
                    "\n\n"+
                    "유저 정보: 유저 닉네임 / 이용 국가\n\n"+
                    "Device Model : ",
                    SystemInfo.deviceModel,
                    "\n\n"+
                    "Device OS : ",
                    SystemInfo.operatingSystem,
                    "\n\n"+
                    "결제 문제: 구글 결제 영수증 번호를 적어주세요.\n\n"+
                    "요청 사항: \n\n"+
                    "________"
                }));
            }
            else
            {
                str = this.EscapeURL(string.Concat(new object[]
                {
                    "________\n\n"+
                    "유저 ID : ",
                    _account2,
                    "\n\n"+
                    "유저 정보: 유저 닉네임 / 이용 국가\n\n"+
                    "Device Model : ",
                    SystemInfo.deviceModel,
                    "\n\n"+
                    "Device OS : ",
                    SystemInfo.operatingSystem,
                    "\n\n"+
                    "요청 사항: \n\n"+
                    "________"
                }));
            }
        }
        else
        {
            _subject = this.EscapeURL("Bug report / Other inquiry");
            if (Application.platform == RuntimePlatform.Android)
            {
                str = this.EscapeURL(string.Concat(new object[]
                {
                    "________\n\n"+
                    STM.I.Trans("※ 내용을 영어로 작성 해 주세요. ")+
                    "\n\n"+
                    "User ID : ",
                    _account2,
                    "\n\n"+
                    "User info: Nickname  / country \n\n"+
                    "Device Model : ",
                    SystemInfo.deviceModel,
                    "\n\n"+
                    "Device OS : ",
                    SystemInfo.operatingSystem,
                    "\n\n"+
                    "Payment issue : Attach a google wallet receipt number.\n\n"+
                    "Requests : \n\n"+
                    "________"
                }));
            }
            else
            {
                str = this.EscapeURL(string.Concat(new object[]
                {
                    "________\n\n"+
                    STM.I.Trans("※ 내용을 영어로 작성 해 주세요. ")+
                    "\n\n"+
                    "User ID : ",
                    _account2,
                    "\n\n"+
                    "User info: Nickname  / country \n\n"+
                    "Device Model : ",
                    SystemInfo.deviceModel,
                    "\n\n"+
                    "Device OS : ",
                    SystemInfo.operatingSystem,
                    "\n\n"+
                    "Requests : \n\n"+
                    "________"
                }));
            }
        }

        // Two publisher types send to m_support_mail_titan and all others to m_support_mail; the
        // mailto URL is otherwise built the same way.
        if ((G.BuildSettings.PublisherType == PublisherType.Beltenex) || (G.BuildSettings.PublisherType == PublisherType.Beltenexmolpay))
        {
            Application.OpenURL(string.Concat(new object[]
            {
                "mailto:",
                m_support_mail_titan,
                "?subject=",
                _subject,
                "&body=",
                str
            }));

        }
        else
        {
            Application.OpenURL(string.Concat(new object[]
            {
                "mailto:",
                m_support_mail,
                "?subject=",
                _subject,
                "&body=",
                str
            }));
        }
    }


    public void Button_Tutorial()
    {
        Make_Popup(m_PopupTutorial);
    }

    public void Button_Social()
    {
        // This runs as a coroutine because the login, the profile lookup and the server call each
        // wait across frames.
        StartCoroutine(Check_Social());
    }
    IEnumerator Check_Social()
    {
        // Only one social service is handled. _s_type is both the type sent to the server and the
        // value saved locally on success.
        string _s_type = "facebook";
        string _s_id = string.Empty;

        //로그인 시작
        if (G.Platform.IsAuth(ServiceType.Facebook) == false)
        {
            // A login is attempted only in the Windows editor, on iPhone and on Android. On other
            // platforms no login is tried, and the auth check below decides what happens.
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    yield return StartCoroutine(ProcessStartAuth(ServiceType.Facebook, (AuthResult result) =>
                    {
                        UnityEngine.Debug.Log("페북 로그인:" + result.IsSuccess.ToString());
                    }));
                    break;
            }
        }

        //get social id
        if (G.Platform.IsAuth(ServiceType.Facebook))
        {
            // Authentication is checked again because the login above may have failed or been
            // skipped. If it is still missing the coroutine ends here, and any failure popup has
            // already come from ProcessStartAuth.
            SocialInfo _info = new SocialInfo();
            yield return StartCoroutine(G.Platform.ProcessGetSocialInfo(ServiceType.Facebook, _info));

            _s_id = _info.Id;
            if (UnityEngine.Debug.isDebugBuild == true)
                STM.I.ShowToast("페북아이디 : " + _s_id);

            //소셜 연동
            if (string.IsNullOrEmpty(_s_id))
            {
                // An empty id after a successful login is treated as a link failure.
                CallBack("ok_소셜_연동실패");
            }
            else
            {
                // Receive_Coroutine fills _result with the error state, the message type and the
                // reply, and this coroutine waits for it.
                Net_ST.QueueObj _result = new Net_ST.QueueObj();
                ScriptNet _sander = new ScriptNet();
                Net_ST.I.Call_SocialLink(_sander, _s_type, _s_id);
                yield return StartCoroutine(Net_ST.I.Receive_Coroutine(_sander, _result));
                if (_result.IsError != Net_ST.QueueObj.ERROR.NONE)
                {
                    // An id already bound to another account leads to an offer to switch. The yes
                    // return embeds the type and id so CallBack can save them.
                    if (_result.m_netType == MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL)
                    {
                        STM.I.PopupYesNo(this, transform, "사용중인 소셜아이디", "연결된 계정을 불러올까요?\n주의:현재 진행중인 게임은 소실됩니다.", "CallBack", "ok_소셜로_재그인|" + _s_type + "|" + _s_id);

                    }
                    else
                    {
                        UnityEngine.Debug.LogError("네트워크 에러 Check_Social: " + _result.m_netType + "[" + _result.m_msg_sand + "]");
                        // All other server errors are logged and handed to the shared default
                        // handler with the received message.
                        STM.I.Default_Event(this, transform, _result.m_netType, _result.m_msg_receive);
                    }
                }
                else
                {
                    // On success, the reply's first token must be "ok" for the link to count.
                    // Anything else shows the generic failure popup.
                    string _text = _result.m_msg_receive.NextToken();
                    if (_text == "ok")
                    {
                        Net_ST.I.SAVETEXT("SOCIAL_TYPE", _s_type);
                        Net_ST.I.SAVETEXT("SOCIAL_ID", _s_id);
                        STM.I.PopupOk(this, transform, "연결 성공", "소셜 계정이 등록되었습니다.");
                    }
                    else
                        CallBack("ok_소셜_연동실패");
                }
            }
        }
    }

    /// <summary>
    /// completeAction runs whether or not the login succeeded, and it runs before any failure
    /// popup. A Game Center failure gets its own message, and every other failure gets the generic
    /// one.
    /// </summary>
    IEnumerator ProcessStartAuth(ServiceType serviceType, Action<AuthResult> completeAction = null)
    {
        AuthResult authResult = new AuthResult();

        yield return StartCoroutine(G.Platform.ProcessAuth(serviceType, authResult));

        if (completeAction != null)
        {
            completeAction(authResult);
        }

        if (authResult.IsSuccess == false)
        {
            if (authResult.IsGameCenterFail)
            {
                CallBack("ok_소셜_연동실패_GameCenter");
            }
            else
            {
                CallBack("ok_소셜_연동실패");
            }
        }
    }

    string EscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    #endregion


    #region Util

    GameObject Make_Popup(GameObject _Prefab)
    {
        // The copy is parented to this popup at the same scale and placed one unit closer on z.
        // Its panel depth is raised by 10 (for example 20 when this panel is 10), so it draws on
        // top.
        GameObject _Pop = Instantiate(_Prefab);
        _Pop.SetActive(true);
        _Pop.transform.parent = transform;
        _Pop.transform.localScale = transform.localScale;
        _Pop.transform.localPosition = transform.localPosition + new Vector3(0, 0, -1);
        _Pop.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 10;
        return _Pop;
    }

    void ResetState()
    {
        // Each group needs children named On and Off. Find returns null otherwise, and the
        // SetActive call then throws.
        m_group_BGM.transform.Find("On").gameObject.SetActive(STD.I.OPTION_BGM);
        m_group_BGM.transform.Find("Off").gameObject.SetActive(!STD.I.OPTION_BGM);

        m_group_SFX.transform.Find("On").gameObject.SetActive(STD.I.OPTION_FX);
        m_group_SFX.transform.Find("Off").gameObject.SetActive(!STD.I.OPTION_FX);

        m_group_NOTI.transform.Find("On").gameObject.SetActive(STD.I.OPTION_NOTI);
        m_group_NOTI.transform.Find("Off").gameObject.SetActive(!STD.I.OPTION_NOTI);
    }

    #endregion


    public void Close()
    {
        //이미 닫히는 중이면
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
            return;

        // As in the OK popup, the guard makes repeated requests no-ops, and the tween plays
        // forward to animate the popup out.
        m_UI_SATATE = UI_STATE.CLOSE_ANI;
        GetComponent<UIPlayTween>().Play(true);
        UnityEngine.Debug.Log("옵션 닫기 요청");
    }
    public void Closed()
    {
        //shadow가 안보이면
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            // The object is destroyed only once the shadow alpha has dropped below 0.1; earlier
            // calls leave it in place.
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(base.gameObject);
        }
    }
}
