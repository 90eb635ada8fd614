/*
 * The first bottom hit only hides the shield; later hits pass this ball straight to
 * BallManager.DownTrigger, skipping the base reset, x clamp and trigger flag.
 */
using UnityEngine;

public class BounceBroker : Broker
{
    [System.NonSerialized]
    public bool once = false;
    public SpriteRenderer shield;
	// Use this for initialization
	void Start () 
    {
	}
	
    public override void DownTrigger()
    {
        if (!once)
        {
            once = true;
            shield.gameObject.SetActive(false);
        }
        else
        {
            BallManager.Instance.DownTrigger(this);
        }
    }
}
