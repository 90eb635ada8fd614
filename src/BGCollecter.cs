/*
 * Loops background music that follows the OPTION_BGM setting, checked every frame. It also scales
 * the camera and the paper sprite for tall 720-wide screens, and steps the paper sprite forward on
 * BGLotto.
 */
using UnityEngine;

public class BGCollecter : MonoBehaviour 
{
	public Sprite[] bgs;
	
	public SpriteRenderer paper;
	AudioSource m_target;
	public Camera ingameCam;

	public UIWidget screenWidget;
	public float bgscale;

	bool m_beforState = true;

	void Start()
	{
		m_target = GetComponent<AudioSource>();
		if(m_target == null)
		{
			enabled = false;
			return;
		}
		if(m_target.enabled) 
		{
			m_target.Play ();
			m_target.loop = true;
		}
		
		Switcher();
	}
	
	void Update()
	{
		Switcher();
		// For example, a height 1.25 times g_FixedHeight gives bgscale 1.25 and camera size 6.25,
		// and the paper grows by 1.25 over the previous factor. Shorter screens go back to 1.
		if(screenWidget.width == 720 && bgscale != screenWidget.height / (float)GlobalDefines.g_FixedHeight)
		{
			// The paper's scale is taken back from the previous factor before the new one is applied.
			float before = bgscale == 0 ? 1 : bgscale;
			if(screenWidget.width == 720 && screenWidget.height > GlobalDefines.g_FixedHeight)
			{
				bgscale = screenWidget.height / (float)GlobalDefines.g_FixedHeight;
			}
			else
			{
				bgscale = 1;
			}
			ingameCam.orthographicSize = bgscale * 5;
			paper.transform.localScale = new Vector3(paper.transform.localScale.x*bgscale/before, paper.transform.localScale.y*bgscale/before, 1);
		}
		if(bgscale == 0)
		{
			bgscale = 1;
		}
	}


	
	
	void Switcher()
	{

		// m_beforState starts true, so nothing changes until the option differs from the last
		// applied value.
		if(STD.I.OPTION_BGM == m_beforState)
			return;
		m_beforState = STD.I.OPTION_BGM;
		m_target.enabled = m_beforState;
		if(m_target.enabled)
		{
			m_target.Play();
			m_target.loop = true;
		}
		else
		{
			m_target.Stop();
		}

	}


	public void BGLotto()
	{
		int a = Singleton<PlayerManager>.Instance.bgKind;
		
		// Wraps around: with three sprites, kind 2 becomes 0.
		a = (a + 1) % bgs.Length;
		paper.sprite = bgs[a];
		Singleton<PlayerManager>.Instance.bgKind = a;
	}
}
