/*
 * Marks the item used and turns the ball's velocity by a random angle between -70 and 70 degrees.
 */
using UnityEngine;

public class RandomShotItem : FieldItem {

	protected override void ActiveAbility(Collider2D col)
	{
		holder.used = true;
		Broker data = col.transform.GetComponent<Broker>();
		
		float p = Random.Range(-70f,70f);
		
		data.ownBody.velocity 
			= Quaternion.Euler(0, 0, p)
			* data.ownBody.velocity;
	}
}
