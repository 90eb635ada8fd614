using UnityEngine;

public class PopupClose : MonoBehaviour {
	public GameObject target;

    public void DoYourJob () {
		
		// Closing always returns state 4 to 0 and unfreezes a time scale of zero.
		if(Singleton<BallManager>.Instance.gameState == 4)
			Singleton<BallManager>.Instance.gameState = 0;

		if(Time.timeScale == 0)
		{
			Time.timeScale = 1;
		}

		target.SetActive(false);
	}

	private void Update()
	{
		// Escape closes whenever any popup state (4) is active.
		if(Singleton<BallManager>.Instance.gameState == 4 && Input.GetKeyUp(KeyCode.Escape))
		{
			DoYourJob();
		}
	}
}
