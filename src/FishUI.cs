/*
 * Shows how many stages remain until the next multiple of g_BossTerm, and shows the boss marker
 * until the stage reaches one term, then the next marker.
 */
using UnityEngine;

public class FishUI : MonoBehaviour {
    public UILabel fishText;

    public GameObject fishBoss;
    public GameObject fishNext;

    // Use this for initialization
    private void Start()
    {
        fishText.text = ((int)Singleton<BlockManager>.Instance.stage % GlobalDefines.g_BossTerm) == 0 ? GlobalDefines.g_BossTerm.ToString() : (GlobalDefines.g_BossTerm - ((int)Singleton<BlockManager>.Instance.stage % GlobalDefines.g_BossTerm)).ToString();
    }

    // Update is called once per frame
    private void Update()
    {
        // With a term of 10, stage 23 gives 23 % 10 = 3 and shows 7; stage 20 gives 0 and shows
        // the full 10.
        fishText.text = ((int)Singleton<BlockManager>.Instance.stage % GlobalDefines.g_BossTerm) == 0 ? GlobalDefines.g_BossTerm.ToString() : (GlobalDefines.g_BossTerm - ((int)Singleton<BlockManager>.Instance.stage % GlobalDefines.g_BossTerm)).ToString();

        fishBoss.SetActive((int)Singleton<BlockManager>.Instance.stage < GlobalDefines.g_BossTerm);
        fishNext.SetActive((int)Singleton<BlockManager>.Instance.stage >= GlobalDefines.g_BossTerm);
    }
}
