/*
 * Shows a cat draw popup, draws one cat per press through PlayerManager.GachaOneTime, and writes
 * the outcome and price into its labels. The popup starts CREATED and becomes READY_TOUCH once the
 * shadow's TweenAlpha stops running; only then do draws, the back key and Close act. Close plays
 * the UIPlayTween and moves to CLOSE_ANI, and Closed destroys the object once the shadow has
 * faded.
 */
using UnityEngine;

/// <summary>
/// The cat draw popup: shows the price and draws one cat through PlayerManager.GachaOneTime.
/// </summary>
public class ScriptPopupGacha : MonoBehaviour
{
    public enum UI_STATE { CREATED, READY_TOUCH, CLOSE_ANI, CLOSED, }
    public UI_STATE m_UI_SATATE = UI_STATE.CREATED;

    public UILabel m_titleLabel;
    public UILabel m_priceLabel;
    public UILabel m_resultLabel;
    public UISprite m_catSprite;
    public GameObject m_sprite_shadow;

    public void Init(string _title, string _type)
    {
        m_titleLabel.text = STM.I.Trans(_title);
        m_resultLabel.text = string.Empty;
        m_catSprite.gameObject.SetActive(false);
        m_priceLabel.text = Singleton<PlayerManager>.Instance.GetGachaPrice().ToString();
    }

    void Start()
    {
        m_UI_SATATE = UI_STATE.CREATED;
    }

    void Update()
    {
        // Until the shadow's alpha tween is no longer active and enabled, touches and the back key
        // are ignored.
        if (m_UI_SATATE == UI_STATE.CREATED && m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false)
            m_UI_SATATE = UI_STATE.READY_TOUCH;

        if (m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this))
            Close();
    }

    /// <summary>-1: too few stars, 0: every cat owned, else the new cat.</summary>
    public void Button_Draw()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
            return;

        int result = Singleton<PlayerManager>.Instance.GachaOneTime();
        if (result == -1)
        {
            m_resultLabel.text = STM.I.Trans("별이 부족합니다.");
        }
        else if (result == 0)
        {
            m_resultLabel.text = STM.I.Trans("모든 고양이를 모았습니다.");
        }
        else
        {
            m_catSprite.gameObject.SetActive(true);
            // Cats are shown numbered from one, so a result of 2 shows sprite cat_3 and the number
            // 3.
            m_catSprite.spriteName = "cat_" + (result + 1);
            m_resultLabel.text = STM.I.Trans("새 고양이") + " " + (result + 1);
        }
        // The price label is read again after every draw, whatever its result.
        m_priceLabel.text = Singleton<PlayerManager>.Instance.GetGachaPrice().ToString();
    }

    public void Close()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
            return;

        m_UI_SATATE = UI_STATE.CLOSE_ANI;
        GetComponent<UIPlayTween>().Play(true);
    }

    public void Closed()
    {
        // A call while the shadow's alpha is still 0.1 or more does nothing, and the state stays
        // CLOSE_ANI.
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(gameObject);
        }
    }
}
