using UnityEngine;

public class AdderEffect : MonoBehaviour 
{
    float Timer = 0.5f;
	// Use this for initialization
	void Start () 
    {
       
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Floats up at 100 units/s and is destroyed after 0.5 s.
        Timer -= Time.deltaTime;
        transform.localPosition += new Vector3(0f, 100f) * Time.deltaTime;
        if (Timer < 0)
            GameObject.Destroy(gameObject);
	}
}
