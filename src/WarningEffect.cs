/*
 * When its sprite animation reports a pause, rewinds it to frame 0, clears the pause and hides the
 * animation object.
 */
using UnityEngine;

public class WarningEffect : MonoBehaviour 
{
    public AF_SPRITE_ANI ownAni;
	
    void Update()
    {
        if(ownAni.m_isPause)
        {
            ownAni.SetFrame(0f);
            ownAni.m_isPause = false;
            ownAni.gameObject.SetActive(false);
        }
    }
}
