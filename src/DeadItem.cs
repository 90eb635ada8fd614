/*
 * Marks the item used and has the ball manager skip the touching ball.
 */
using UnityEngine;

public class DeadItem : FieldItem {
	protected override void ActiveAbility(Collider2D col)
	{
		holder.used = true;
		Broker data = col.transform.GetComponent<Broker>();
		
		Singleton<BallManager>.Instance.SkipBall(data);
	}
}
