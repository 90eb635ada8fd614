/*
 * Hosts the pause popup. Enabling it stops all balls and shows the pause dialog. Disabling it
 * resumes the balls and restores the game state held in saveState, which PauseButton records.
 */
using UnityEngine;

public class PauseUI : MonoBehaviour {
	[System.NonSerialized]
	public int saveState;
	
    public PopupParent popPa;

	public bool sceneMoved;
	void OnEnable()
	{
		Singleton<BallManager>.Instance.StopAllBall();
		popPa.PausePopup();
	}
	void OnDisable()
	{
		if(Singleton<BallManager>.Instance != null)
		{
			// PopupParent sets sceneMoved on the path that loads MainScene; then coroutines are
			// stopped and shootFreeze is cleared instead of resuming balls.
			if(!sceneMoved)
			{
				Singleton<BallManager>.Instance.PlayAllBall();
			}
			else
			{
				Singleton<BallManager>.Instance.StopAllCoroutines();
				Singleton<BallManager>.Instance.shootFreeze = false;
			}

			Debug.Log (saveState);
			Singleton<BallManager>.Instance.gameState = saveState;
		}
	}
	public void GoHome()
	{
	}

    //OK 버튼 후 처리
    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);

        // Only the text before the first '|' selects the case; keys that match no case do nothing.
        switch (_type.Split('|')[0]) {
            case "ok_홈으로":
                {
                    STM.I.PopupEyecatch(this.transform, true, "MainScene");
                }
                break;
            case "ok_게임종료":
                {
                    Net_ST.I.Exit();

                    Application.Quit();
                }
                break;
            case "ok_일시정지취소":
                {
                    this.gameObject.SetActive(false);
                }
                break;
            case "ok_게임종료취소":
                {

                }
                break;
        }
        
    }
}
