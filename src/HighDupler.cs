/*
 * Runs once on the first Update. It stacks copies of Sample upward under this transform to cover
 * screen height beyond g_FixedHeight. Each copy sits 200 units above the previous one and has a
 * sorting order one lower.
 */
using UnityEngine;

public class HighDupler : MonoBehaviour
{
	public UIWidget ScreenWidget;
	public GameObject Sample;

	bool once;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		if (!once)
		{
			int index = 1;
			// One copy per 400 units of extra height. With a height of 1680, only i = 1280 passes,
			// giving one copy at +200 with order 12.
			for (int i = GlobalDefines.g_FixedHeight; i < ScreenWidget.height; i += 400)
			{
				GameObject obj = GameObject.Instantiate(Sample);
				
				SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
				renderer.sortingOrder = 13 - index;
				
				obj.transform.parent = this.transform;
				obj.transform.localScale = Sample.transform.localScale;
				obj.transform.localPosition = Sample.transform.localPosition + new Vector3(0f, 200 * index);
				
				index++;
			}
			once = true;
		}
	}
}
