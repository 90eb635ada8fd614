/*
 * Shows this object and plays its clip, then hides it once the clip length plus 0.1 seconds has
 * run down in Update.
 */
using UnityEngine;

public class BellDisableer : MonoBehaviour {
	public UIPlaySound check;

	public AudioSource sound;

	[System.NonSerialized]
	public float stopTimer;

	// Update is called once per frame
	void Update () 
	{
		if(stopTimer > 0)
		{
			stopTimer -= Time.deltaTime;
			
			if(stopTimer < 0)
			{
				stopTimer = 0;
				gameObject.SetActive(false);
			}
		}
	}

	public void Play()
	{
		if (check.enabled) {
			stopTimer = sound.clip.length + 0.1f;
			gameObject.SetActive(true);
			sound.Play();
		}
	}
}
