/*
 * Shows a modal popup with a title, a text and either one OK button or a yes/no pair, and sends
 * each choice back to a caller's method. The init methods attach NGUI event delegates to the
 * buttons, the close button and the shadow. Each delegate's first parameter is bound by field name
 * to a return string kept on this component. Update waits for the opening alpha tween to stop
 * before it accepts the back key, which replays the close button's click. Close starts the closing
 * tween, and Closed destroys the object once the shadow has faded.
 */
using System.Diagnostics;
using UnityEngine;

public class ScriptPopupOk : MonoBehaviour
{
    public enum UI_STATE
    {
        CREATED = 0,
        READY_TOUCH,
        CLOSE_ANI,
        CLOSED,
    }
    /// <summary>
    /// Update moves this from CREATED to READY_TOUCH, and Close moves it from READY_TOUCH to
    /// CLOSE_ANI. Back key and close requests are honoured only in READY_TOUCH, and CLOSED is set
    /// just before destruction.
    /// </summary>
    public UI_STATE m_UI_SATATE = UI_STATE.CREATED;

    public GameObject m_titleLabel;
    public GameObject m_textLabel;
    public GameObject m_sprite_shadow;
    public GameObject m_BtnOk;
    /// <summary>
    /// This is the value handed to the OK or yes callback. It is read through the delegate's field
    /// binding, so changing it before a click changes what the caller receives.
    /// </summary>
    public string m_Ok_return = string.Empty;
    public GameObject m_BtnCancel;
    /// <summary>
    /// This is the value handed to the no callback, read the same way through the field binding in
    /// init_yes_no.
    /// </summary>
    public string m_Cancel_return = string.Empty;
    public GameObject m_BtnClose;

    //확인팝업
    public void init_ok(MonoBehaviour _sender, string _Ok_method, string _Ok_return, string _title, string _text)
    {
        // Without a sender or a method name no delegate is attached, but the layout and texts
        // below are still set.
        if (_sender != null && _Ok_method != null)
        {
            //버튼에 추가할 이벤트 생성
            m_Ok_return = _Ok_return;

            EventDelegate newEventDelegate = new EventDelegate(_sender, _Ok_method);
            // This binds the target method's first parameter to this component's m_Ok_return
            // field, so the target receives the return string. The target method must therefore
            // declare at least one parameter.
            newEventDelegate.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupOk>();
            newEventDelegate.parameters[0].field = "m_Ok_return";	//팝업 리턴값

            //UIButton에 OnClick()메서드를 호출할 때 gameObject를 파라미터로 보낸다.
            EventDelegate.Add(m_BtnOk.GetComponent<UIButton>().onClick, newEventDelegate);
            // The same delegate also goes on the close button and the shadow. Closing, tapping
            // outside, and the back key in Update (which clicks the close button) all count as OK.
            EventDelegate.Add(m_BtnClose.GetComponent<UIButton>().onClick, newEventDelegate);
            EventDelegate.Add(m_sprite_shadow.GetComponent<UIEventTrigger>().onClick, newEventDelegate);
        }

        //버튼 좌표설정 중앙
        m_BtnOk.GetComponent<UISprite>().leftAnchor.absolute = -115;
        m_BtnOk.GetComponent<UISprite>().rightAnchor.absolute = 115;
        m_BtnCancel.SetActive(false);

        //Title, text
        m_titleLabel.GetComponent<UILabel>().text = _title;
        m_textLabel.GetComponent<UILabel>().text = _text;
    }
    /// <summary>
    /// This works like the string overload but takes a ready-made delegate, so any parameter
    /// binding must already be set on it. _sender is not used here.
    /// </summary>
    public void init_ok(MonoBehaviour _sender, EventDelegate _ok_ED, string _title, string _text)
    {
        if (_ok_ED != null)
        {
            //UIButton에 OnClick()메서드를 호출할 때 gameObject를 파라미터로 보낸다.
            EventDelegate.Add(m_BtnOk.GetComponent<UIButton>().onClick, _ok_ED);
            EventDelegate.Add(m_BtnClose.GetComponent<UIButton>().onClick, _ok_ED);
            EventDelegate.Add(m_sprite_shadow.GetComponent<UIEventTrigger>().onClick, _ok_ED);
        }

        //버튼 좌표설정 중앙
        m_BtnOk.GetComponent<UISprite>().leftAnchor.absolute = -115;
        m_BtnOk.GetComponent<UISprite>().rightAnchor.absolute = 115;
        m_BtnCancel.SetActive(false);

        //Title, text
        m_titleLabel.GetComponent<UILabel>().text = _title;
        m_textLabel.GetComponent<UILabel>().text = _text;
    }

    //예/아니요 팝업
    public void init_yes_no(MonoBehaviour _sender, string _Yes_method, string _Yes_return, string _No_method, string _No_return, string _title, string _text)
    {
        // Delegates are attached only when a yes method is given, and the no delegate is optional
        // on top of that.
        if (_sender != null && _Yes_method != null)
        {
            //버튼에 추가할 이벤트 생성
            m_Ok_return = _Yes_return;
            m_Cancel_return = _No_return;

            EventDelegate yes_newEventDelegate = new EventDelegate(_sender, _Yes_method);
            yes_newEventDelegate.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupOk>();
            // This binds the yes target's first parameter to m_Ok_return, the same way init_ok
            // does.
            yes_newEventDelegate.parameters[0].field = "m_Ok_return";   //팝업 리턴값

            //UIButton에 OnClick()메서드를 호출할 때 gameObject를 파라미터로 보낸다.
            EventDelegate.Add(m_BtnOk.GetComponent<UIButton>().onClick, yes_newEventDelegate);



            //아니요
            if (_No_method != null)
            {
                EventDelegate no_newEventDelegate = new EventDelegate(_sender, _No_method);
                no_newEventDelegate.parameters[0].obj = base.gameObject.GetComponent<ScriptPopupOk>();
                no_newEventDelegate.parameters[0].field = "m_Cancel_return";	//팝업 리턴값

                //UIButton에 OnClick()메서드를 호출할 때 gameObject를 파라미터로 보낸다.
                EventDelegate.Add(m_BtnCancel.GetComponent<UIButton>().onClick, no_newEventDelegate);
                // The close button and the shadow get the no delegate, so dismissing or pressing
                // back counts as no. Without a no method they get nothing from this setup.
                EventDelegate.Add(m_BtnClose.GetComponent<UIButton>().onClick, no_newEventDelegate);
                EventDelegate.Add(m_sprite_shadow.GetComponent<UIEventTrigger>().onClick, no_newEventDelegate);
            }
        }

        //Title, text
        m_titleLabel.GetComponent<UILabel>().text = _title;
        m_textLabel.GetComponent<UILabel>().text = _text;
    }




    // Use this for initialization
    void Start()
    {
        m_UI_SATATE = UI_STATE.CREATED;
    }

    // Update is called once per frame
    void Update()
    {
        // CREATED lasts while the shadow's TweenAlpha component is still active. Once it disables
        // itself at the end of the opening fade, touches are accepted.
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




        //Back Key: 확인 or 예
        if (m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this) == true)
        {
            // Sending OnClick to the close button makes the back key run whatever delegates the
            // init methods put on that button.
            m_BtnClose.GetComponent<UIButton>().SendMessage("OnClick");
        }
    }

    //확인
    public void Button_OK()
    {

    }

    //아니요
    public void Button_CANCEL()
    {

    }

    public void Close()
    {
        //이미 닫히는 중이면
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
            return;

        // The guard above turns repeated close requests into no-ops. Play(true) runs the closing
        // tween forward.
        m_UI_SATATE = UI_STATE.CLOSE_ANI;
        GetComponent<UIPlayTween>().Play(true);
        UnityEngine.Debug.Log("확인팝업 닫기 요청");
    }
    public void Closed()
    {
        //shadow가 안보이면
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            // Destruction waits until the shadow alpha is below 0.1, so a call made mid-fade does
            // nothing and a later call must finish the job.
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(base.gameObject);
        }
    }
}
