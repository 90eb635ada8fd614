/*
 * Runs once on the first Update. It stacks copies of Sample downward under this transform to cover
 * screen height beyond g_FixedHeight. Each copy sits 90 units below the previous one, and it and
 * its child sprites get a sorting order one lower.
 */
using UnityEngine;

public class LowDupler : MonoBehaviour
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
			// One copy per 180 units of extra height. With a height of 1500, i = 1280 and 1460
			// pass, giving copies at -90 and -180 with orders 1 and 0.
			for (int i = GlobalDefines.g_FixedHeight; i < ScreenWidget.height; i += 180)
			{
				GameObject obj = GameObject.Instantiate(Sample);

				SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
				renderer.sortingOrder = 2 - index;
				SpriteRenderer[] Children = obj.GetComponentsInChildren<SpriteRenderer>();
				for(int count = 0; count < Children.Length; count++)
					Children[count].sortingOrder = 2 - index;

				obj.transform.parent = this.transform;
				obj.transform.localScale = Sample.transform.localScale;
				obj.transform.localPosition = Sample.transform.localPosition + new Vector3(0f, -90 * index);

				index++;
			}
			once = true;
		}
	}
}
