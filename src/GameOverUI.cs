/*
 * Shows the final stage as the score when the game-over screen opens, and reconciles the local
 * high score with stored values. Without a network connection it reads week score, best score and
 * nickname through OFF_Load. RankCall then compares them and writes back when the local score is
 * higher. With a connection it opens the ranking popup instead. While the screen is shown, Update
 * keeps the game in POPUP state and handles Escape.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameOverUI : MonoBehaviour {
	public UILabel finalScore;
    
    public PopupParent PopPa;
    public GameObject bestScore;

    private int m_net_highscore;
    private int m_net_bestscore;

    private bool gameExitPause = true;

	void OnEnable()
	{
		finalScore.text = Singleton<BlockManager>.Instance.stage.ToString();

        if (!Net_ST.I.IsConnect())
        {
            // Each key gets a default before OFF_Load runs, and the callback reads the same
            // dictionary afterwards.
            Dictionary<string, string> _netdata = new Dictionary<string, string>();
            _netdata.Add("score_week", "0");
            _netdata.Add("score_best", "0");
            _netdata.Add("nick", string.Empty);

            StartCoroutine(Net_ST.I.OFF_Load(_netdata, () =>
            {
                string debug_massage = "[GET]";
                foreach (var key in _netdata.Keys)
                {
                    debug_massage += ("  [" + key + ":" + _netdata[key] + "]");
                }

                Debug.LogWarning(debug_massage);


                string _receive_val = _netdata["score_week"];

                // An empty or null entry counts as 0; a non-numeric entry makes int.Parse throw.
                if (!string.IsNullOrEmpty(_receive_val))
                {
                    m_net_highscore = int.Parse(_receive_val);
                }
                else
                {
                    m_net_highscore = 0;
                }

                _receive_val = _netdata["score_best"];

                if (!string.IsNullOrEmpty(_receive_val))
                {
                    m_net_bestscore = int.Parse(_receive_val);
                }
                else
                {
                    m_net_bestscore = 0;
                }


                _receive_val = _netdata["nick"];

                // An empty nickname leaves m_myNick as it was.
                if (!string.IsNullOrEmpty(_receive_val))
                {
                    STD.I.m_myNick = _receive_val;
                }

                RankCall();

            }, false));
        }
        else
        {
            PopPa.RankingPopup();
        }
    }

    /// <summary>
    /// First raises the local high score to this run's stage, then compares it with the loaded week
    /// score. A higher local score is saved together with the larger of the stored and local best
    /// scores, and the best score goes to ReportLeaderboardScore. Otherwise the loaded week score
    /// replaces the local one.
    /// </summary>
    private void RankCall()
    {
        if (Singleton<PlayerManager>.Instance.highscore < (int)Singleton<BlockManager>.Instance.stage)
        {
            Singleton<PlayerManager>.Instance.highscore = ((int)Singleton<BlockManager>.Instance.stage);
        }

        if (m_net_highscore < Singleton<PlayerManager>.Instance.highscore)
        {
            // 새로운 값으로 갱신,AOS도 최고기록을 세운 것이다.
            // 베스트 스코어는 이전에 AOS가 기록한 점수가 더 높을테니 갱신
            m_net_highscore = Singleton<PlayerManager>.Instance.highscore;

            Dictionary<string, string> _netdata = new Dictionary<string, string>();

            _netdata.Add("score_week", Singleton<PlayerManager>.Instance.highscore.ToString());
            // The best score only moves up: a stored 120 and a local 90 make the local best 120
            // before it is saved.
            if (m_net_bestscore > Singleton<PlayerManager>.Instance.bestscore)
            {
                Singleton<PlayerManager>.Instance.bestscore = m_net_bestscore;
            }
            
            _netdata.Add("score_best", Singleton<PlayerManager>.Instance.bestscore.ToString());

            G.Platform.Game.ReportLeaderboardScore("LeaderboardId", Singleton<PlayerManager>.Instance.bestscore);

            StartCoroutine(Net_ST.I.OFF_Save(_netdata, () =>
            {
                string debug_massage = "[GET]";
                foreach (var key in _netdata.Keys)
                {
                    debug_massage += ("  [" + key + ":" + _netdata[key] + "]");
                }

                Debug.LogWarning(debug_massage);
            }, false));
        }
        else
        {
            Singleton<PlayerManager>.Instance.highscore = m_net_highscore;
        }

    }


    private void Update()
    {
        // POPUP is set every frame, so no gameplay input resumes while this screen is shown.
        Singleton<BallManager>.Instance.gameState = (int)GlobalDefines.g_GameState.POPUP;
        // gameExitPause starts true, so the first Escape only flips it and the second opens the
        // pause popup; after that the presses alternate.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (!gameExitPause)
            {
                PopPa.PausePopup();
            }

            gameExitPause = !gameExitPause;
        }
    }

    public void GoToHome ()
	{
		// A new game is set up before the transition popup loads MainScene.
		Singleton<BallManager>.Instance.MakeNewGame();
        GameObject _go = STM.I.PopupEyecatch(this.transform, true, "MainScene");
        _go.transform.localPosition = Vector3.zero;
        _go.layer = LayerMask.NameToLayer("UI");
    }
	
	public void ResetGame ()
	{
		// Hiding this screen first stops its Update from forcing POPUP state.
		this.gameObject.SetActive(false);
		Singleton<BallManager>.Instance.MakeNewGame();
	}
}
