/*
 * Marks the item used and reverses the touching ball's velocity.
 */
using UnityEngine;

public class ReturnItem : FieldItem {

	protected override void ActiveAbility(Collider2D col)
	{
		holder.used = true;
		Broker data = col.transform.GetComponent<Broker>();
		
		data.ownBody.velocity = -data.ownBody.velocity;
	}
}
