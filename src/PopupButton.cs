using UnityEngine;

public class PopupButton : MonoBehaviour {
	public GameObject Popup;

    public void DoYourJob () {
	
		if(Singleton<BallManager>.Instance.gameState == (int)GlobalDefines.g_GameState.POPUP)
			return;

		// Opens only from WAIT, and sets POPUP so other buttons ignore input while it is
		// open.
		if(Singleton<BallManager>.Instance.gameState == (int)GlobalDefines.g_GameState.WAIT)
		{
			Popup.SetActive(true);
			Singleton<BallManager>.Instance.gameState = (int)GlobalDefines.g_GameState.POPUP;

		}
	}
}
