/*
 * A star that flies to the fixed point (-320, 530) over allTime seconds while shrinking, after an
 * optional delay in which it drifts along delayMove and grows. xSpeed is the x gap, taken at Start
 * and again when the delay ends, so x closes at a steady rate. Until the last 0.2 s, y closes at
 * twice the remaining gap per second; after that it keeps the last ySpeed.
 */
using UnityEngine;

public class StarEffect : MonoBehaviour 
{
    float allTime = 1f;
    float Timer = 1f;
    Vector3 target = new Vector3(-320f, 530f);
    float xSpeed;
    float ySpeed;
    public float delayTime;
    public Vector3 delayMove;

	// Use this for initialization
	void Start () 
    {
        xSpeed = target.x - transform.localPosition.x; 
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (delayTime > 0)
        {
            delayTime -= Time.deltaTime;
            if(delayTime <= 0)
            {
                xSpeed = target.x - transform.localPosition.x;
                delayTime = 0;
            }
            else
            {
                // The drift scales with the remaining delayTime, so it slows to zero as the delay
                // ends. The star grows 100 / g_FireworkDelay units per second on each axis.
                transform.localPosition += delayMove * delayTime * Time.deltaTime * 4 / GlobalDefines.g_FireworkDelay;
                transform.localScale += new Vector3(50f, 50f) * Time.deltaTime * 2 / GlobalDefines.g_FireworkDelay;
                return;
            }
        }
        Timer -= Time.deltaTime;
        // Shrinks 75 units per axis over allTime.
        transform.localScale -= new Vector3(75, 75) / allTime * Time.deltaTime;
        if (Timer < 0.2f)
        {
            transform.localPosition += new Vector3(xSpeed, ySpeed) * Time.deltaTime / allTime;
        }
        else
        {
            transform.localPosition += new Vector3(xSpeed, (target.y - transform.localPosition.y) * 2f) * Time.deltaTime / allTime;
            // The y gap divided by the time left, kept for the final 0.2 s so y lands near the
            // target.
            ySpeed = (target.y - transform.localPosition.y) / Timer;
        }
        if (Timer < 0f)
        {
            GameObject.Destroy(gameObject);
        }

	}
}
