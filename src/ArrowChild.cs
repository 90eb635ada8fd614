using UnityEngine;

public class ArrowChild : MonoBehaviour {
	public float limit_y = 1.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Above limit_y in world space the sprite is hidden by alpha only. Otherwise it is fully
		// shown.
		if(transform.position.y > limit_y)
		{
			Color mycol = GetComponent<SpriteRenderer>().color;
			mycol.a = 0;
			GetComponent<SpriteRenderer>().color = mycol;
		}
		else
		{
			Color mycol = GetComponent<SpriteRenderer>().color;
			mycol.a = 1;
			GetComponent<SpriteRenderer>().color = mycol;
		}
	}
}
