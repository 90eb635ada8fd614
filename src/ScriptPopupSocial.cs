/*
 * Shows a social popup that opens the platform game service's achievements or leaderboard screen.
 * If the player is not yet signed in, it first runs sign-in as a coroutine and opens the screen
 * only if sign-in succeeds. Failed sign-ins are reported through CallBack popups. Like the other
 * popups, it accepts input only in READY_TOUCH, plays a closing tween from Close, and destroys
 * itself in Closed once the shadow has faded.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Security.Cryptography;

public class ScriptPopupSocial : MonoBehaviour, MonoBehaviour_Event {

    public enum UI_STATE { CREATED, READY_TOUCH, CLOSE_ANI, CLOSED, }
    public UI_STATE m_UI_SATATE = UI_STATE.CREATED;

    public GameObject m_sprite_shadow;

    // Use this for initialization
    void Start()
    {
        m_UI_SATATE = UI_STATE.CREATED;
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_UI_SATATE)
        {
            case UI_STATE.CREATED:
                // Input is ignored until the shadow's fade-in tween has finished and disabled
                // itself; only then does the state become READY_TOUCH, which Close and the back
                // key both require.
                if (m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false)
                {
                    m_UI_SATATE = UI_STATE.READY_TOUCH;
                }
                break;
            case UI_STATE.READY_TOUCH:
                break;
        }

        if (m_UI_SATATE == UI_STATE.READY_TOUCH)
        {
            if (STM.I.Is_PRESS_BACK(this))
            {
                Close();
            }
        }
    }

    #region ■■■■■ 네트워크 컨트롤 ■■■■■
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
    }
    /// <summary>
    /// 합수에 문제가 생겨서 새로 만든 매개변수 전달 루틴(2016.06.04)
    /// </summary>
    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);
        // Only the text before the first '|' selects the case, so a type with extra data after a
        // bar, such as "ok_소셜_연동실패|x", still matches; unknown types are only logged.
        switch (_type.Split('|')[0])
        {
            case "ok_소셜_연동실패":
                STM.I.PopupOk(this, transform, "연결 실패", "소셜 연동에 실패했습니다.");
                break;
            case "ok_소셜_연동실패_GameCenter":
                STM.I.PopupOk(this, transform, "연결 실패", "Game Center 로그인을 해주세요.");
                break;
        }
    }
    #endregion

    IEnumerator ProcessStartAuth(ServiceType serviceType, System.Action<AuthResult> completeAction = null)
    {
        AuthResult authResult = new AuthResult();
        // The platform coroutine fills in authResult, and waiting on it here means the callback
        // and the failure popup below see the finished result.
        yield return StartCoroutine(G.Platform.ProcessAuth(serviceType,authResult));

        if(completeAction != null)
        {
            // The caller's callback runs before any failure popup is shown, and it is skipped when
            // null.
            completeAction(authResult);
        }

        if (!authResult.IsSuccess)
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

    #region ■■■■■ 소셜 호출 ■■■■■

    /// <summary>
    /// 게임서비스 업적창 호출
    /// </summary>
    public void Show_Achievement()
    {
        Debug.Log("업적창 호출");

        // When already signed in, the achievements screen opens at once; otherwise sign-in runs
        // first and the screen opens only on success.
        if (G.Platform.IsAuth(G.Platform.GameType))
        {
            G.Platform.Game.ShowAchievementsUi();
        }
        else
        {
            StartCoroutine( ProcessStartAuth(G.Platform.GameType,
                result =>
                {
                    Debug.Log(G.Platform.GameType + " 로그인:" + result.IsSuccess);
                    if (result.IsSuccess)
                    {
                        G.Platform.Game.ShowAchievementsUi();
        }
    }));
        }
    }

    /// <summary>
    /// 게임서비스 랭킹창 호출(리스트)
    /// </summary>
    public void Show_Leaderboard()
    {
        Debug.Log("리더보드창 호출");

        if (G.Platform.IsAuth(G.Platform.GameType))
        {
            G.Platform.Game.ShowLeaderboardUi("LeaderboardId");
        }
        else
        {
            StartCoroutine(ProcessStartAuth(G.Platform.GameType,
                result =>
                {
                    Debug.Log(G.Platform.GameType + " 로그인:" + result.IsSuccess);
                    if (result.IsSuccess)
                    {
                        G.Platform.Game.ShowLeaderboardUi("LeaderboardId");
                    }
                }));
        }
    }
    #endregion

    #region ■■■■■ 팝업 종료 루틴 ■■■■■
    public void Close()
    {
        // Only a ready popup can close, so repeated back or button presses during the closing
        // tween are ignored.
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
        {
            return; 
        }

        m_UI_SATATE = UI_STATE.CLOSE_ANI;
        this.GetComponent<UIPlayTween>().Play(true);
        Debug.Log("옵션 닫기 요청");
    }

    public void Closed()
    {
        // Called when the close tween ends; the popup is destroyed only once the shadow alpha is
        // below 0.1, so an earlier call does nothing.
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(this.gameObject);
        }
    }
    #endregion

}
