using UnityEngine;

/// <summary>
/// The rating popup: closing it answers the caller.
/// </summary>
public class ScriptPopupFiveStar : ScriptPopupOk
{
    public void Init_Callback(MonoBehaviour _sender, string _method, string _return)
    {
        init_ok(_sender, _method, _return, m_titleLabel.GetComponent<UILabel>().text, m_textLabel.GetComponent<UILabel>().text);
    }
}
