/*
 * Plays looping background music that follows the BGM option, and on start moves on to the next
 * background in BGname. The chosen sprite may carry a backsize script or a backcolor script. With
 * backsize, the nemo sprite is stretched over screenWidget each frame. With backcolor, the
 * background camera is tinted.
 */
using UnityEngine;

public class MainBGUI : MonoBehaviour {
    public string[] BGname;

    public AF_SPRITE_ANI main;
    public AF_SPRITE_ANI nemo;
    public Camera cameraBG;

    private AudioSource m_target;

    public UIWidget screenWidget;
    int bgtype = 0;
    int graWidth;
    int graHeight;
    // Use this for initialization
    private void Start()
    {
        m_target = this.GetComponent<AudioSource>();

        if (m_target == null)
        {
            // Without an AudioSource the component disables itself, so Update and Switcher never
            // use a null source and no background is chosen.
            this.enabled = false;
            return;
        }

        if (m_target.enabled)
        {
            m_target.Play();
            m_target.loop = true;
        }

        Switcher();
        BGLotto();
    }

    /// <summary>
    /// Starts true, so Switcher acts only when the option reads false or changes later.
    /// </summary>
    private bool m_beforState = true;

    // Update is called once per frame
    private void Update()
    {
        Switcher();

        if (bgtype == 1)
        {
            nemo.transform.localScale = new Vector3(screenWidget.width / (float)graWidth, screenWidget.height / (float)graHeight, 1f);
        }
    }

    private void Switcher()
    {
        if (STD.I.OPTION_BGM == m_beforState)
        {
            return;
        }

        m_beforState = STD.I.OPTION_BGM;

        // The source is enabled to match the option first, then played or stopped.
        m_target.enabled = m_beforState;

        if (m_target.enabled)
        {
            m_target.Play();
            m_target.loop = true;
        }
        else
        {
            m_target.Stop();
        }
    }

    private void BGLotto()
    {
        var _i = Singleton<PlayerManager>.Instance.bgKind;
        // Cycles through the list and stores the pick: with 3 names, a saved 2 becomes 0.
        _i = (_i + 1) % BGname.Length;


        string _Case_name = BGname[_i] + ".spb";

        Singleton<PlayerManager>.Instance.bgKind = _i;

        main.SetSprite(_Case_name);

        string _new_script = string.Empty;

        _new_script = main.GetScript("backsize");

        if (!string.IsNullOrEmpty(_new_script))
        {
            bgtype = 1;

            // backsize holds "width,height" of the art; the scale on each axis is screen size
            // divided by art size.
            graWidth = int.Parse(_new_script.Split(',')[0]);
            graHeight = int.Parse(_new_script.Split(',')[1]);

            nemo.gameObject.SetActive(true);
            nemo.SetSprite(_Case_name);
            nemo.SetAnimation("back");

            nemo.transform.localScale = new Vector3(screenWidget.width / (float)graWidth, screenWidget.height / (float)graHeight, 1f);
        }
        else
        {
            nemo.gameObject.SetActive(false);
        }

        _new_script = main.GetScript("backcolor");

        if (!string.IsNullOrEmpty(_new_script))
        {
            // If both scripts exist, bgtype ends as 2 and Update stops rescaling nemo, though nemo
            // stays active.
            bgtype = 2;

            // backcolor holds channel values from 0 to 255, divided by 255 for Color.
            int _r = int.Parse(_new_script.Split(',')[0]);
            int _g = int.Parse(_new_script.Split(',')[1]);
            int _b = int.Parse(_new_script.Split(',')[2]);

            Color _colorü = new Color(_r / 255.0f, _g / 255.0f, _b / 255.0f);

            cameraBG.backgroundColor = _colorü;
        }
    }
}
