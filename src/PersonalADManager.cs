/*
 * Shows interstitial and rewarded ads through G.Ads, and builds the exit and pause popups through
 * STM, which route their button keys back to CallBack. In the Windows editor, interstitials are
 * skipped and rewarded ads report success at once. AdShow is raised by either ad request, and
 * nothing in this class sets it back to false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PersonalADManager : Singleton<PersonalADManager>, MonoBehaviour_Event
{
    public bool AdShow = false;

    // 전면 광고
    public void IntersitialAd(string _adname)
    {
        AdShow = true;
        // 에디터 플레이에선 실행되지 않음
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            return;
        }
        StartCoroutine(G.Ads.InterstitialAd.ProcessShow("전면광고 " + _adname, null));
    }

    // 리워드 광고
    public void RewardVideoAd(Transform PopPa, VideoCallback SuccessCallback, VideoCallback FasleCallback, string _adname)
    {
        AdShow = true;
        // 에디터 플레이에선 바로 실행
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            SuccessCallback();
            return;
        }
        // The loading popup stays up until the reward result arrives and is destroyed after
        // whichever callback runs.
        GameObject loading = STM.I.PopupLoading(PopPa);
        loading.transform.localScale = Vector3.one;
        loading.transform.localPosition = Vector3.zero;

        StartCoroutine(G.Ads.RewardAd.ProcessShow(result =>
        {
            if (result.IsSuccess)
            {
                SuccessCallback();
            }
            else
            {
                FasleCallback();
            }

            Destroy(loading);

        }, "리워드 동영상 광고 " + _adname));
    }

    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
    }
    public void ExitPopup(Transform _parent)
    {
        // The popup invokes CallBack by name, with "ok_게임종료" to confirm or "ok_게임종료취소" to cancel.
        GameObject popup = STM.I.PopupExit(this, _parent, "게임 종료", "게임을 종료 하시겠습니까?", "CallBack", "ok_게임종료", "CallBack", "ok_게임종료취소", ScriptPopupExit.POPUP_TYPE.EXIT);
        popup.transform.parent = _parent.transform;
        popup.layer = LayerMask.NameToLayer("UI");
    }

    GameObject pausePopup;
    public void PausePopup(Transform _parent, Transform _parentparent)
    {
        // Keeps the pause panel so the cancel key can hide it later; the new popup itself is
        // created under _parentparent.
        pausePopup = _parent.gameObject;
        STM.I.PopupPause(this, _parentparent, "게임 종료", "게임을 종료 하시겠습니까?", "CallBack", "ok_홈으로", "CallBack", "ok_일시정지취소", ScriptPopupPause.POPUP_TYPE.EXIT);
    }
    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);
        // Only the text before the first '|' selects the action, so "ok_홈으로|extra" still loads
        // MainScene.
        string[] values = _type.Split('|');
        switch (values[0])
        {
            case "ok_홈으로":
                SceneManager.LoadScene("MainScene");
                break;

            case "ok_게임종료":
                Net_ST.I.Exit();
                Application.Quit();
                break;

            case "ok_일시정지취소":
                pausePopup.gameObject.SetActive(false);
                break;
            case "ok_게임종료취소":
                break;
        }
    }
}
