using UnityEngine;

public class PopupButton : MonoBehaviour {
	public GameObject Popup;

    public void DoYourJob () {
	
		if(Singleton<BallManager>.Instance.gameState == 4)
			return;

		// Opens only from state 0, and sets state 4 so other buttons ignore input while it is
		// open.
		if(Singleton<BallManager>.Instance.gameState == 0)
		{
			Popup.SetActive(true);
			Singleton<BallManager>.Instance.gameState = 4;

		}
	}
}
