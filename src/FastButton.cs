/*
 * Runs the ad-granted speed boost. BallManager.fastMove chooses which icon is lit, and
 * PlayerManager.speedTime holds the boost time left. Start and Update keep the icons matched to
 * fastMove. Update counts speedTime down outside POPUP state and puts fastMove back to 1 once it
 * runs out. DoYourJob either ends a running boost, or requests an interstitial and grants a new
 * boost through VideoSuccess.
 */
using UnityEngine;

public class FastButton : MonoBehaviour {
	public Transform poppa;
	public GameObject[] icons;
	int nowToggle;
	public UILabel leftTimeLabel;
	public AF_SPRITE_ANI speedAni;
	// Use this for initialization
	void Start () {
		nowToggle = Singleton<BallManager>.Instance.fastMove;
		// fastMove 1 lights icons[0] and 2 lights icons[1]; a value with no matching index lights
		// no icon.
		for(int i = 0; i < icons.Length; i++)
		{
			icons[i].gameObject.SetActive(i == nowToggle - 1);
		}
	}
	
	// Update is called once per frame
	void Update () {
		var checkFast = Singleton<BallManager>.Instance.fastMove;
		if(checkFast != nowToggle)
		{
			nowToggle = checkFast;
			for(int i = 0; i < icons.Length; i++)
			{
				icons[i].gameObject.SetActive(i == nowToggle - 1);
			}
		}

		//광고 배속 시간 재기 계산
		if(Singleton<PlayerManager>.Instance.speedTime > 0f){
			if (Singleton<BallManager>.Instance.gameState != (int)GlobalDefines.g_GameState.POPUP) {
				Singleton<PlayerManager>.Instance.speedTime -= Time.deltaTime;
				// The int cast happens before dividing: a speedTime of 250.7 gives 250/60/2 = 2
				// and 250/2%60 = 5, shown as "02:05".
				leftTimeLabel.text = string.Format("{0:D2}:{1:D2}", (int)Singleton<PlayerManager>.Instance.speedTime / 60 / 2, (int)Singleton<PlayerManager>.Instance.speedTime / 2 % 60);
			}
		}else{
			// With no time left this branch runs every frame, so fastMove stays at 1 until
			// VideoSuccess refills speedTime.
			nowToggle = 1;
			for(int i = 0; i < icons.Length; i++)
			{
				icons[i].gameObject.SetActive(i == nowToggle - 1);
			}
			Singleton<BallManager>.Instance.fastMove = nowToggle;
		}

		if(speedAni.gameObject.activeInHierarchy)
		{
			// While its object is active, the speed animation is also advanced by half the frame
			// time here.
			speedAni.Update(Time.deltaTime / 2.0f);
		}
	}

	public void DoYourJob()
	{
		//만약 광고 배속 이용중이면 광고 배속 종료하기
		if(Singleton<BallManager>.Instance.fastMove == 2)
		{
			Singleton<PlayerManager>.Instance.speedTime = 0f;
		}

		//만약 광고 배속 사용중이 아니라면 광고 보기
		if(nowToggle == 1 && Singleton<PlayerManager>.Instance.speedTime <= 0)
		{
			Singleton<PersonalADManager>.Instance.IntersitialAd("배속");
			VideoSuccess();
		}
	}

	public void VideoSuccess()
	{
		Singleton<PlayerManager>.Instance.speedTime = GlobalDefines.g_OneWatchTime;
		
		nowToggle = 2;
		for(int i = 0; i < icons.Length; i++)
		{
			icons[i].gameObject.SetActive(i == nowToggle - 1);
		}
		
		Singleton<BallManager>.Instance.fastMove = nowToggle;

		leftTimeLabel.text = string.Format("{0:D2}:{1:D2}", (int)Singleton<PlayerManager>.Instance.speedTime / 60 / 2, (int)Singleton<PlayerManager>.Instance.speedTime / 2 % 60);
	}

	public void VideoFalse()
	{
	}
}
