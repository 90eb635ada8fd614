using UnityEngine;

public class PauseButton : MonoBehaviour {
	public GameObject Popup;
	public PauseUI UImama;

    private bool losing = false;
    private float losingTimer = 0;
    private float losingStart = 0;

    public void DoYourJob()
    {
        // POPUP means a popup is already up, so the state before it is saved only once and is
        // not overwritten by POPUP.
        if (Singleton<BallManager>.Instance.gameState == (int)GlobalDefines.g_GameState.POPUP)
            return;

        Popup.SetActive(true);
        if (Singleton<BallManager>.Instance.gameState != (int)GlobalDefines.g_GameState.POPUP)
            UImama.saveState = Singleton<BallManager>.Instance.gameState;

        Singleton<BallManager>.Instance.gameState = (int)GlobalDefines.g_GameState.POPUP;
    }

    private void Update()
    {
        if (Singleton<BallManager>.Instance.gameState != (int)GlobalDefines.g_GameState.POPUP && (Input.GetKeyUp(KeyCode.Escape)))
        {
            Popup.SetActive(true);
            if (Singleton<BallManager>.Instance.gameState != (int)GlobalDefines.g_GameState.POPUP)
                UImama.saveState = Singleton<BallManager>.Instance.gameState;

            Singleton<BallManager>.Instance.gameState = (int)GlobalDefines.g_GameState.POPUP;
        }

        if(losing)
        {
            losingTimer += Time.deltaTime;
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Focus and pause events are skipped in the Windows editor.
        if (Application.platform == RuntimePlatform.WindowsEditor)
            return;

        if (Singleton<BallManager>.Instance.gameState == (int)GlobalDefines.g_GameState.POPUP)
            return;

        // Going to the background pauses the game and starts timing, except when an ad caused the
        // pause.
        if (pauseStatus && !Singleton<PersonalADManager>.Instance.AdShow)
        {
            losing = true;
            losingStart = Time.realtimeSinceStartup;
            DoYourJob();
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
            return;

        // Update does not run in the background, so the time away is taken from the real clock.
        if (losing)
            losingTimer = Time.realtimeSinceStartup - losingStart;

        // Returning after more than 10 seconds away while paused shows an interstitial; if the ad
        // flag is still set, it is cleared instead and the timer is not reset. Any other return
        // clears the ad flag too.
        if (losingTimer > 10 && Singleton<BallManager>.Instance.gameState == (int)GlobalDefines.g_GameState.POPUP && hasFocus)
        {
            if (Singleton<PersonalADManager>.Instance.AdShow)
            {
                Singleton<PersonalADManager>.Instance.AdShow = false;
                return;
            }
            else
                Singleton<PersonalADManager>.Instance.IntersitialAd("백그라운드 복귀");

        }
        else if (hasFocus)
            Singleton<PersonalADManager>.Instance.AdShow = false;
        
        losing = false;
        losingTimer = 0;
    }
}
