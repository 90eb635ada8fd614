/*
 * Shows a terms agreement popup whose confirm button is active only while both agreement toggles
 * are checked. Init_Callback stores a caller method and two return strings. Apply or back copies
 * one of them into m_Callback_return. Close then hooks the caller's delegate, bound to that field,
 * onto the closing tween's finish event, so the caller learns the choice after the popup animates
 * out. The banner ad is hidden in Start and shown again in OnDestroy.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public class ScriptPopupPolicy : MonoBehaviour, MonoBehaviour_Event
{
    public enum UI_STATE
    {
        CREATED = 0,
        OPEN_ANI,
        READY_TOUCH,
        CLOSE_ANI,
        CLOSED,
    }
    public UI_STATE m_UI_SATATE = UI_STATE.CREATED;

    public GameObject m_sprite_shadow;
    public GameObject m_toggle_apply1;
    public GameObject m_toggle_apply2;
    public GameObject m_buttonOk;

    //콜백
    string m_Callback_return_ok;
    string m_Callback_return_cancel;
    /// <summary>
    /// This stays null until Init_Callback receives a sender and a method, and while it is null
    /// closing reports nothing.
    /// </summary>
    EventDelegate m_Callback_Btn;
    public string m_Callback_return = string.Empty;


    //----------------------------------------------------------------------
    // Publie Func
    //----------------------------------------------------------------------
    public void Init_Callback(MonoBehaviour _sender, string _Ok_method, string _Ok_return, string _Cancel_return)
    {
        // Without a sender or method both return strings stay unset, and Close skips the callback.
        if (_sender != null && _Ok_method != null)
        {
            m_Callback_return_ok = _Ok_return;
            m_Callback_return_cancel = _Cancel_return;

            m_Callback_Btn = new EventDelegate(_sender, _Ok_method);
        }
    }

    //----------------------------------------------------------------------
    // Event
    //----------------------------------------------------------------------

    void OnDestroy()
    {
        // This restores the banner that Start hid, however the popup ends up destroyed.
        G.Ads.BannerAd.SetViewStateRef(true);
    }

    void Start()
    {
        G.Ads.BannerAd.SetViewStateRef(false);
        m_UI_SATATE = UI_STATE.CREATED;
        m_Callback_return = string.Empty;
    }

    void Update()
    {
        // The confirm button's state is recomputed every frame, so unchecking either toggle hides
        // it again.
        m_buttonOk.SetActive(m_toggle_apply1.GetComponent<UIToggle>().value && m_toggle_apply2.GetComponent<UIToggle>().value);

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
            Close_Back();
        }
    }

    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
    }

    //신청하기
    public void Click_Apply()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
            return;

        // Apply reports the ok string and back reports the cancel string, both through
        // m_Callback_return.
        m_Callback_return = m_Callback_return_ok;
        Close();
    }

    //뒤로가기
    public void Close_Back()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
            return;

        m_Callback_return = m_Callback_return_cancel;
        Close();
    }

    //Terns of use
    public void CALL_TERMS_OF_USE()
    {
        // Only the exact code "ko" opens the Korean page; every other value opens the English one.
        if (Net_ST.I.m_LANG == "ko")
            Application.OpenURL(G.BuildSettings.LinkUrl_KO_TERMS_OF_USE);
        else Application.OpenURL(G.BuildSettings.LinkUrl_EN_TERMS_OF_USE);
    }

    //Privacy statement
    public void CALL_PRIVACY()
    {
        if (Net_ST.I.m_LANG == "ko")
            Application.OpenURL(G.BuildSettings.LinkUrl_KO_PRIVACY);
        else Application.OpenURL(G.BuildSettings.LinkUrl_EN_PRIVACY);
    }

    //----------------------------------------------------------------------
    // Private Func
    //----------------------------------------------------------------------
    private void Close()
    {
        //이미 닫히는 중이면
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
            return;

        m_UI_SATATE = UI_STATE.CLOSE_ANI;
        GetComponent<UIPlayTween>().Play(true);

        //콜백 호출
        if (m_Callback_Btn != null)
        {
            // The binding is set at close time, after m_Callback_return holds the choice. The
            // delegate runs when the close tween finishes, so the caller receives the value after
            // the animation.
            m_Callback_Btn.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupPolicy>();
            m_Callback_Btn.parameters[0].field = "m_Callback_return";   //팝업 리턴값
            //UIButton에 OnClick()메서드를 호출할 때 gameObject를 파라미터로 보낸다.
            EventDelegate.Add(base.GetComponent<UIPlayTween>().onFinished, m_Callback_Btn);
        }

        UnityEngine.Debug.Log("약관동의 닫기 요청");
    }
    public void Closed()
    {
        //shadow가 안보이면
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            // The object is destroyed only after the shadow alpha falls below 0.1, so an early
            // call leaves the popup alive.
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(base.gameObject);
        }
    }
}
