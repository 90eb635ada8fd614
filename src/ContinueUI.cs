using UnityEngine;

/// <summary>
/// The continue offer after a game over: revive by a rewarded video (once a game, rescueChance)
/// or by paying the roll-up skill's price in stars (useReattackChance times a game); declining
/// shows the game over screen.
/// </summary>
public class ContinueUI : MonoBehaviour
{
	public PopupParent PopPa;
	public GameObject gameOverPopup;
	public UILabel priceLabel;
	public UILabel chanceLabel;
	public GameObject videoButton;

	// Set while the star shortage popup or the exit popup is up; PopupParent clears them.
	public bool poorPause;
	public bool gameExitPause;

	int Price { get { return Singleton<PlayerManager>.Instance.GetItemPrice((int)GlobalDefines.g_UseItem.ROLLUP - 1); } }

	void OnEnable()
	{
		poorPause = false;
		gameExitPause = false;
		priceLabel.text = Price.ToString();
		chanceLabel.text = Singleton<PlayerManager>.Instance.useReattackChance.ToString();
		videoButton.SetActive(Singleton<PlayerManager>.Instance.rescueChance);
	}

	void Update()
	{
		// Like the game over screen, the offer holds the popup state so no play or pause runs under it.
		Singleton<BallManager>.Instance.gameState = (int)GlobalDefines.g_GameState.POPUP;
		if (poorPause)
			return;
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (!gameExitPause)
				PopPa.PausePopup();
			gameExitPause = !gameExitPause;
		}
	}

	public void ContinueStar()
	{
		if (poorPause || Singleton<PlayerManager>.Instance.useReattackChance <= 0)
			return;
		if ((int)Net_ST.I.INVEN_GEM < Price)
		{
			poorPause = true;
			PopPa.PoorPopup();
			return;
		}
		Singleton<PlayerManager>.Instance.AddStar(-Price);
		Singleton<PlayerManager>.Instance.useReattackChance--;
		Revive();
	}

	public void ContinueVideo()
	{
		if (poorPause || !Singleton<PlayerManager>.Instance.rescueChance)
			return;
		Singleton<PersonalADManager>.Instance.RewardVideoAd(PopPa.transform, VideoSuccess, VideoFail, "부활");
	}

	void VideoSuccess()
	{
		Singleton<PlayerManager>.Instance.rescueChance = false;
		Revive();
	}

	void VideoFail()
	{
		STM.I.PopupOk(this, PopPa.transform, "광고 보상", "실패");
	}

	/// <summary>Everything moves up a row and the row above the end line is broken.</summary>
	void Revive()
	{
		gameObject.SetActive(false);
		Singleton<BallManager>.Instance.Revive();
		Singleton<BlockManager>.Instance.BreakRollUp(1);
		Singleton<BlockManager>.Instance.RescueOneTime();
	}

	public void GiveUp()
	{
		Singleton<QuestManager>.Instance.RenewProgress((int)GlobalDefines.g_QuestType.GAME_PLAY, 1);
		gameObject.SetActive(false);
		gameOverPopup.SetActive(true);
	}
}
