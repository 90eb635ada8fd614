/*
 * Serves as the central popup hub for the game scene. It hands itself to Net_ST in Connect and
 * Regist_AlertForm, builds the ranking, exit, pause, shortage and shop popups, and receives their
 * button results in CallBack as key strings. The text before a '|' chooses the action, and the
 * nickname key carries the typed name after it. CallBack changes the BallManager game state, the
 * continue popup's flags and the pause popup. Call_NickChange checks and submits a nickname before
 * opening the ranking. Network events it does not handle go to Default_Event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class PopupParent : MonoBehaviour, MonoBehaviour_Event {
    public PauseUI pausePopup;
    public GameObject rankingPop;
    public GameObject m_PopupShop;
    public GameObject m_StarLabel;
    public ContinueUI conPopup;

    // Use this for initialization
    void Start () {
        Net_ST.I.Connect(true, this);

        Net_ST.I.Regist_AlertForm(this);
    }

    /// <summary>
    /// Without a nickname the user is asked for one first; the answer returns through the nickname
    /// key to Call_NickChange, which opens the ranking itself on success.
    /// </summary>
    public void RankingPopup()
    {
        if (string.IsNullOrEmpty(STD.I.m_myNick))
        {
            STM.I.PopupText(this, this.transform, "CallBack", "ok_닉네임변경", "닉네임 설정", string.Empty, STM.I.Trans("랭킹에 등록할 닉네임 설정"), false, false);
        }
        else
        {
            GameObject _go = Make_Popup(rankingPop);
            _go.GetComponent<ScriptPopupRanking>().Init(this.transform, "랭킹", "score_week");
        }

    }

    public void ExitPopup()
    {
        GameObject _go = STM.I.PopupExit(this, this.transform, "게임 종료",
                                              "게임을 종료 하시겠습니까?",
                                              "CallBack", "ok_게임종료",
                                              "CallBack", "ok_게임종료취소", ScriptPopupExit.POPUP_TYPE.EXIT);
        _go.layer = LayerMask.NameToLayer("UI");
    }

    public void PausePopup()
    {
        // Both buttons report to CallBack: confirm sends the key whose case loads MainScene, and
        // cancel sends the key that hides pausePopup.
        GameObject _go = STM.I.PopupPause(this, this.transform, "일시 정지",
                                               "게임을 종료 하시겠습니까?",
                                               "CallBack", "ok_홈으로",
                                               "CallBack", "ok_일시정지취소", ScriptPopupPause.POPUP_TYPE.EXIT);
        _go.layer = LayerMask.NameToLayer("UI");
    }

    public void PausePopupOk()
    {
        GameObject _go = STM.I.PopupPauseOk(this, this.transform, "일시 정지", "CallBack", "ok_일시정지취소");
        _go.layer = LayerMask.NameToLayer("UI");
    }


    /// <summary>
    /// Returns false when offline, where only an OK popup is shown, and true when connected, where
    /// a yes/no popup offers the shop.
    /// </summary>
    public bool PoorPopup()
    {
        GameObject _go = null;
        
        if (!Net_ST.I.IsConnect())
        {
            _go = STM.I.PopupOk(this, this.transform, "별 부족",
                                             "별이 부족합니다.",
                                             "CallBack", "ok_상점가기취소");

            _go.layer = LayerMask.NameToLayer("UI");

            return false;
        }
        else
        {
            _go = STM.I.PopupYesNo(this, this.transform, "별 부족",
                                            "상점으로 이동하시겠습니까?",
                                            "CallBack", "ok_상점으로",
                                            "CallBack", "ok_상점가기취소");
            _go.layer = LayerMask.NameToLayer("UI");

            return true;
        }
    }


    public void ShopLitePopup()
    {
        GameObject _go = Make_Popup(m_PopupShop);
        _go.GetComponent<ScriptPopupShopLite>().Link_Label(m_StarLabel);
    }

    /// <summary>
    /// VALUE_SET and SERVER_MSG_ALREADY_USE_VAL are dropped here; Call_NickChange reads the
    /// already-used result from its own receive object.
    /// </summary>
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_SET:
                break;
            case MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL:
                break;
            default:
                STM.I.Default_Event(this, this.transform, _msg_type, _msg);
                break;
        }

    }

    #region CALL_BACK

    //OK 버튼 후 처리
    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);

        switch (_type.Split('|')[0])
        {
            case "ok_닉네임변경":
                {
                    // The nickname is everything after the first '|'; with no '|', IndexOf gives
                    // -1 and the whole key string is used.
                    string _nick = _type.Substring(_type.IndexOf('|') + 1);
                    StartCoroutine(Call_NickChange(_nick));
                }
                break;
            case "ok_홈으로":
                {
                    // Time.timeScale persists across scene loads, so it is reset to 1 before
                    // leaving.
                    Time.timeScale = 1.0f;

                    // sceneMoved makes PauseUI.OnDisable stop BallManager coroutines and clear
                    // shootFreeze instead of resuming balls.
                    pausePopup.sceneMoved = true;
                    Singleton<PlayerManager>.Instance.offlined = false;
                    Singleton<DataManager>.Instance.Save_playerData();

                    GameObject _go = STM.I.PopupEyecatch(this.transform, true, "MainScene");
                    _go.transform.localPosition = Vector3.zero;
                    _go.layer = LayerMask.NameToLayer("UI");
                }
                break;
            case "ok_상점으로":
                {
                    Singleton<PlayerManager>.Instance.shopState = (int)GlobalDefines.g_GameState.POPUP;
                    ShopLitePopup();
                }
                break;
            case "ok_상점종료":
                {
                    // If the continue popup is open, only its poorPause flag is cleared; otherwise
                    // play returns to WAIT.
                    if (conPopup.gameObject.activeInHierarchy)
                    {
                        conPopup.poorPause = false;
                    }
                    else
                    {
                        Singleton<BallManager>.Instance.gameState = (int)GlobalDefines.g_GameState.WAIT;
                    }
                }
               break;
            case "ok_게임종료":
                {
                    Net_ST.I.Exit();

                    Application.Quit();
                }
                break;
            case "ok_일시정지취소":
                {
                    // Hiding the pause popup runs PauseUI.OnDisable, which restores the saved game
                    // state and resumes the balls.
                    pausePopup.gameObject.SetActive(false);
                    if (conPopup.gameObject.activeInHierarchy)
                    {
                        conPopup.gameExitPause = false;
                    }
                }
                break;
            case "ok_게임종료취소":
                {
                    if (conPopup.gameObject.activeInHierarchy)
                    {
                        conPopup.gameExitPause = false;
                    }
                }
                break;
            case "ok_상점가기취소":
                {
                    if (conPopup.gameObject.activeInHierarchy)
                    {
                        conPopup.poorPause = false;
                    }
                    else
                    {
                        Singleton<BallManager>.Instance.gameState = (int)GlobalDefines.g_GameState.WAIT;
                    }
                }
                break;
        }

    }





    /*****************************************

            닉네임 변경 요청

        ******************************************/

    IEnumerator Call_NickChange(string _nick)
    {
        Debug.Log("변경할 닉네임 : " + _nick);

        // A valid length is 2 to 10 characters inclusive; a failure reopens the same nickname
        // prompt, so the user loops until the name is valid.
        if (_nick.Length > 10 || _nick.Length < 2)
        {
            STM.I.PopupText(this, this.transform, "CallBack", "ok_닉네임변경", "닉네임 설정", string.Empty, STM.I.Trans("잘못된 닉네임입니다. (2~10 글자)"), false, true);

            yield break;
        }

        if (NickNameChecker.badNameCheck(_nick))
        {
            STM.I.PopupText(this, this.transform, "CallBack", "ok_닉네임변경", "닉네임 설정", string.Empty, STM.I.Trans("금지된 단어를 사용한 닉네임입니다."), false, true);
            yield break;
        }

        //성공시 닉네임 변경!
        Net_ST.QueueObj _result = new Net_ST.QueueObj();

        Net_ST.I.Call_PrivateValSet(this, "nick", _nick);

        // The request is sent first, and then this coroutine waits for the reply in _result.
        yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, _result));

        // A duplicate nickname reopens the prompt; other errors go to Default_Event and no
        // nickname is stored.
        if ((int)_result.IsError != 0)
        {
            Debug.LogError("네트워크 에러 Check_PrivateVal_FOR_TEST: " + _result.m_netType + "[" + _result.m_msg_sand + "]");

            if (_result.m_netType == MSG_TYPE.SERVER_MSG_ALREADY_USE_VAL)
            {
                STM.I.PopupText(this, this.transform, "CallBack", "ok_닉네임변경", "닉네임 설정", string.Empty, STM.I.Trans("중복된 닉네임입니다."), false, true);
                yield break;
            }

            STM.I.Default_Event(this, this.transform, _result.m_netType, _result.m_msg_receive);
            yield break;
        }

        // Only on success is the nickname kept in memory, saved offline and the ranking opened.
        STD.I.m_myNick = _nick;
        SaveOffNick(STD.I.m_myNick);


        if (UnityEngine.Debug.isDebugBuild)
            STM.I.ShowToast("Call_NickChange, { nick : " + STD.I.m_myNick, string.Empty);

        Debug.Log("변경한 닉네임 : " + _nick);


        GameObject _go = Make_Popup(rankingPop);
        _go.GetComponent<ScriptPopupRanking>().Init(this.transform, "랭킹", "score_week");
    }



    void SaveOffNick(string _nick)
    {
        Dictionary<string, string> _data = new Dictionary<string, string>();
        _data.Add("nick", _nick);

        StartCoroutine(Net_ST.I.OFF_Save(_data, () => {

            string debug_massage = "[SET]";
            foreach (var key in _data.Keys)
            {
                debug_massage += ("  [" + key + ":" + _data[key] + "]");
            }

            Debug.LogWarning(debug_massage);
        }, false));
    }

    #endregion

    /// <summary>
    /// Instantiates the prefab, activates it, and centers it under this transform with this
    /// transform's scale.
    /// </summary>
    private GameObject Make_Popup(GameObject _Prefab)
    {
        GameObject _go = Instantiate(_Prefab);

        _go.SetActive(true);

        _go.transform.parent = this.transform;
        _go.transform.localScale = this.transform.localScale;
        _go.transform.localPosition = Vector3.zero;
        return _go;
    }
}
