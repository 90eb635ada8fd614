/*
 * Whenever this object is enabled, sets the sibling UIPlaySound's volume to 1 or 0 from the
 * effects option and enables it. Disabling this object switches it off.
 */
using UnityEngine;

public class UIPlaySoundOption : MonoBehaviour {
	private UIPlaySound m_target;
	
	private bool m_beforeState = true;
	
	void OnEnable()
	{
		m_target = GetComponent<UIPlaySound>();
		if(m_target == null)
		{
			enabled = false;
			return;
		}
		m_target.volume = STD.I.OPTION_FX ? 1.0f : 0.0f;
		m_target.enabled = true;
	}
	
	void OnDisable()
	{
		if(m_target != null)
			m_target.enabled = false;
	}
}
