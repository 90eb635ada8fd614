/*
 * Rings a sound whenever a ball collides with this object.
 */
using UnityEngine;

public class IronSub : MonoBehaviour {
	public AudioClip ting;
	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "Ball")
		{
			Singleton<BlockManager>.Instance.RingBell(ting);		
		}
	}
}
