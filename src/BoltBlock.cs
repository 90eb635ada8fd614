/*
 * Spins when a ball passes through it: each hit does damage and pushes the spin one way or the
 * other, and FrameCheck slows the spin and rotates the block.
 */
using UnityEngine;

public class BoltBlock : Block
{
	float spinspeed;
	float forceVal = 100;
	float timer;
	float spinAddforce;
	float addforceLose = 100;

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.gameObject.tag =="Ball")
		{
			Broker ball = col.transform.GetComponent<Broker>();
			CollapseSelf(ball.power * iron);

			//공A가 날라오는 방향
			float A = Vector3.Angle(ball.ownBody.velocity, Vector3.up);
			if (ball.ownBody.velocity.x < 0)
				A *= -1;

			// Vector from the ball, shifted 434 down on y, to the holder; its signed angle from up
			// is compared with the ball's signed heading.
			Vector3 B = (holder.transform.localPosition - (col.transform.localPosition - new Vector3(0,434)));
			float C = Vector3.Angle(B, Vector3.up);
			if (B.x < 0)
				C *= -1;

			// C = 내위치 rot, A = 공rot
			float gap = C - A;

			// The bound is checked before each step of 100, so spin tops out at exactly 800 or
			// -800.
			if (gap < 0 && spinspeed < forceVal * 8)
				spinspeed += forceVal;
			if (gap > 0 && spinspeed > -forceVal * 8)
				spinspeed -= forceVal;

		}
	}

	protected override void FrameCheck()
	{
		if (spinAddforce == 0.0f)
		{
			// Decays by 100 per second and is zeroed once within 1, so a spin of 300 stops after
			// about three seconds.
			if(Mathf.Abs(spinspeed) > 1)
				spinspeed -= (addforceLose * (spinspeed/Mathf.Abs(spinspeed))) * Time.deltaTime;
			//0
			else
				spinspeed = 0;
		}
	
		if (spinAddforce > 0)
		{
			spinAddforce -= Time.deltaTime * addforceLose;
			if (spinAddforce < 0)
				spinAddforce = 0;
		}
		if (spinAddforce < 0)
		{
			spinAddforce += Time.deltaTime * addforceLose;
			if (spinAddforce > 0)
				spinAddforce = 0;
		}

		transform.Rotate(new Vector3(0,0,Time.deltaTime * spinspeed));
	}
	
	public override void BeforeDestroy ()
	{
		base.BeforeDestroy ();	
		Singleton<QuestManager>.Instance.RenewProgress((int)GlobalDefines.g_QuestType.WINDCATCHER, 1);
	}
}
