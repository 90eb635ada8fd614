using UnityEngine;

public class PopupClose : MonoBehaviour {
	public GameObject target;

    public void DoYourJob () {
		
		// Closing always returns POPUP to WAIT and unfreezes a time scale of zero.
		if(Singleton<BallManager>.Instance.gameState == (int)GlobalDefines.g_GameState.POPUP)
			Singleton<BallManager>.Instance.gameState = (int)GlobalDefines.g_GameState.WAIT;

		if(Time.timeScale == 0)
		{
			Time.timeScale = 1;
		}

		target.SetActive(false);
	}

	private void Update()
	{
		// Escape closes whenever the POPUP state is active.
		if(Singleton<BallManager>.Instance.gameState == (int)GlobalDefines.g_GameState.POPUP && Input.GetKeyUp(KeyCode.Escape))
		{
			DoYourJob();
		}
	}
}
