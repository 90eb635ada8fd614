/*
 * Turns the ball's velocity by its angle from straight up, signed by its horizontal direction,
 * plus a random offset within plus or minus power degrees.
 */
using UnityEngine;

public class JumpItem : FieldItem {
	public float power = 70f;
	
	protected override void ActiveAbility(Collider2D col)
	{
		holder.used = true;
		Broker data = col.transform.GetComponent<Broker>();
		float deg 	= Vector3.Angle(data.ownBody.velocity, Vector3.up);
		
		float p = Random.Range(-power, power);
		
		if(data.ownBody.velocity.x < 0)
			p -= deg;
		else
			p += deg;
		
		data.ownBody.velocity 
			= Quaternion.Euler(0, 0, p) * data.ownBody.velocity;
	}
}
