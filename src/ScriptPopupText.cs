/*
 * Shows a popup with a title and a text input, and passes the typed text back to the sender
 * through an NGUI EventDelegate. Call init_ok after creating the popup to bind the sender's method
 * and set up the input. The OK button closes the popup and then invokes that method with the
 * stored return string, with the typed text appended.
 */
using UnityEngine;

/// <summary>
/// 문장 입력하는 팝업
/// </summary>
public class ScriptPopupText : MonoBehaviour {

    public enum UI_STATE { CREATED, READY_TOUCH, CLOSE_ANI, CLOSED, }
    public UI_STATE m_UI_SATATE = UI_STATE.CREATED;

    public UISprite m_bodyFramel;
    public GameObject m_titleLabel;
    public GameObject m_textInput;
    public UILabel m_textlabel;

    public GameObject m_sprite_shadow;
    public GameObject m_BtnOk;

    public string m_Ok_return = "";

    EventDelegate eventBtn;
    public void init_ok(MonoBehaviour _sender, string _Ok_method, string _Ok_return, string _title, string _text = "", string _order = "", bool _isMultiLine = true, bool _isNotice = false)
    {
        if (_sender != null && _Ok_method != null)
        {
            m_Ok_return = _Ok_return;
            // The delegate targets the named method on the sender, and its first parameter is
            // bound to this component's m_Ok_return field, so the value passed is read when
            // Execute runs, not now.
            eventBtn = new EventDelegate(_sender, _Ok_method);
            eventBtn.parameters[0].obj = gameObject.GetComponent<ScriptPopupText>();
            eventBtn.parameters[0].field = "m_Ok_return";
        }
        m_titleLabel.GetComponent<UILabel>().text = _title;
        m_textInput.GetComponent<UIInput>().value = _text;
        m_textInput.GetComponent<UIInput>().defaultText = _order;
        // A maxLineCount of 0 lets the label wrap onto any number of lines; 1 keeps it to a single
        // line.
        m_textlabel.maxLineCount = _isMultiLine ? 0 : 1;

        // The placeholder text shows in red for notices and in black otherwise.
        m_textInput.GetComponent<UIInput>().defaultColor = _isNotice ? Color.red : Color.black;
        m_bodyFramel.height = 280;
    }
    //프리팹에 달린 객체들은 외부에서 찾을 수 없다.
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
                if(m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false)
        {
                m_UI_SATATE = UI_STATE.READY_TOUCH;
            }
                break;
            case UI_STATE.READY_TOUCH:
                break;
        }

        //백 키 처리
        if (m_UI_SATATE == UI_STATE.READY_TOUCH)
        {
            if (STM.I.Is_PRESS_BACK(this))
            {
                Close();
            }
        }
    }

    #region ■■■■■ 버튼 컨트롤 ■■■■■

    /// <summary>
    /// 확인 버튼
    /// </summary>
    public void Button_OK()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
            return; 

        // Close moves the state out of READY_TOUCH, so a second press returns early and the text
        // is appended only once.
        Close();
        // For a return value of "ok_name" and the input "abc", the method receives "ok_name|abc".
        m_Ok_return += "|" + m_textInput.GetComponent<UIInput>().value;
        // If init_ok got no sender or method, there is no delegate, and OK only closes the popup.
        if (eventBtn != null)
            eventBtn.Execute();
    }
    #endregion

    #region ■■■■■ 팝업 종료 루틴 ■■■■■
    public void Close()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
        {
            return;
        }

        m_UI_SATATE = UI_STATE.CLOSE_ANI;
        this.GetComponent<UIPlayTween>().Play(true);
        Debug.Log("텍스트팝업 닫기 요청");
    }

    /// <summary>
    /// 종료 애니 마치면 호출
    /// </summary>
    public void Closed()
    {
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(this.gameObject);
        }
    }
    #endregion
}
