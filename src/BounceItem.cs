/*
 * Turns a ball that is neither BOUNCE nor BOUNCY_COPY into a bounce ball, and marks the item used
 * only in that case.
 */
using UnityEngine;

public class BounceItem : FieldItem {
	protected override void ActiveAbility(Collider2D col)
	{
		Broker data = col.transform.GetComponent<Broker>();
		
		if(data.kind != Broker.g_BallKind.BOUNCE 
		   && data.kind != Broker.g_BallKind.BOUNCY_COPY)
		{
			Singleton<BallManager>.Instance.MakeBounceBall(data);
			holder.used = true;
		}
	}
}
