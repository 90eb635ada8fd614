using UnityEngine;

public class boomDestroy : MonoBehaviour {

	float timer = 0;
	public float deadLine =10.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Destroys this object once more than deadLine seconds of scaled time have passed.
		timer += Time.deltaTime;
		if (timer > deadLine) {
			Destroy(gameObject);				
		}
	}
}
