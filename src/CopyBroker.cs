/*
 * A copied ball that reports its bottom hit to BallManager and destroys itself, without the base
 * reset.
 */
using UnityEngine;

public class CopyBroker : Broker
{
    public override void DownTrigger()
    {
        BallManager.Instance.CopyDownTrigger();
        GameObject.Destroy(gameObject);
    }
}
