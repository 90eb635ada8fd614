/*
 * A ball that needs two bottom hits: the first only hides its shield, and the second reports to
 * BallManager as a copy and destroys the ball. Setting Once to true hides the shield at once, and
 * Start repeats this for a value set before Start ran.
 */
using UnityEngine;

public class BCBroker : Broker
{
    public SpriteRenderer shield;
    bool once = false;

    public bool Once
    {
        get
        {
            return once;
        }
        set
        {
            once = value;
            if (once)
                shield.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        if (once)
            shield.gameObject.SetActive(false);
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
            BallManager.Instance.CopyDownTrigger();
            GameObject.Destroy(gameObject);
        }
    }
}
