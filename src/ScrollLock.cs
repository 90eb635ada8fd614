/*
 * Each frame, keeps the assigned panel's local y from dropping below limit, but only when both
 * horizontal and positive are false.
 */
using UnityEngine;

public class ScrollLock : MonoBehaviour {

	public bool positive;
	public bool horizontal;

	public float limit;
	public UIPanel ownScroll;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(ownScroll!=null)
		{
			if(!horizontal)
				if(!positive)
					if(ownScroll.transform.localPosition.y < limit)
					{
						ownScroll.transform.localPosition= new Vector3(ownScroll.transform.localPosition.x,limit);
							// The clip offset is set to the negated limit, mirroring the position
							// clamp.
							ownScroll.clipOffset=new Vector2(ownScroll.clipOffset.x,-limit);
					}
		}
	}
}
