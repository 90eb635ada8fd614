/*
 * Refreshes the gem count label and the item prices every frame.
 */
using UnityEngine;

public class ItemUseUI : MonoBehaviour {

	public UILabel nowStar;
	public UILabel[] Prices;

    public PopupParent PopPa;
    private void OnEnable()
	{
	}

	public void UIRefresh()
	{
		for(int i = 0; i < Prices.Length; i++)
		{
			Prices[i].text = Singleton<PlayerManager>.Instance.GetItemPrice(i).ToString();
		}
	}

	// Update is called once per frame
	void Update () {
		if(nowStar != null)
		{
			nowStar.text = Net_ST.I.INVEN_GEM.ToString();
			
			int dig = 0;
			
			int temp = (int)Net_ST.I.INVEN_GEM;
			while(temp > 0)
			{
				temp /= 10;
				dig++;
			}
			
			// Shifts the label by digit count: 1234 gems gives 4*28/2-22 = 34, and zero gems gives
			// -22.
			nowStar.transform.localPosition = new Vector3(dig * 28 / 2 - 22, nowStar.transform.localPosition.y);
		}

		UIRefresh();
	}
}
