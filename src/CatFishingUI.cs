using UnityEngine;

/// <summary>
/// The menu's cat collection display: cats owned and quest cats owned.
/// </summary>
public class CatFishingUI : MonoBehaviour
{
	public UILabel catCount;
	public UILabel questCatCount;

	public void Init()
	{
		int owned = 0;
		int[] catras = Singleton<PlayerManager>.Instance.CatraGet;
		for (int i = 0; i < catras.Length; i++)
			if (catras[i] == 1)
				owned++;
		catCount.text = owned + "/" + GlobalDefines.g_CatraAllMax;
		questCatCount.text = Singleton<PlayerManager>.Instance.getQuestCount + "/" + GlobalDefines.g_CatraQuestMax;
	}
}
