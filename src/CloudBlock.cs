/*
 * Catches balls: a hit lifts the ball to a point above the holder, turns on its gravity, gives it
 * a small random sideways speed and damages the block. Every fifth hit in a wave starts a rain
 * drop from a reusable pool, and FrameCheck makes drops fall and hides them below -0.43.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudBlock : BigBlock
{
	public GameObject RainSample;
	List<GameObject> rainCont;
	int rainCount;
	int rainTerm = 3;
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.gameObject.tag =="Ball")
		{
			Broker broker = col.transform.GetComponent<Broker>();
			broker.transform.localPosition = new Vector3(holder.transform.localPosition.x +GlobalDefines.g_BlockTermX /2 , holder.transform.localPosition.y + 400);
			CollapseSelf(broker.power * iron);
			broker.ownBody.gravityScale = 1;
			// Horizontal speed is the old one clamped to [-1, 1] plus a random value in [-1, 1],
			// so it ends in [-2, 2]; vertical speed starts at 0.
			broker.ownBody.velocity = new Vector2(Mathf.Clamp(broker.ownBody.velocity.x,-1,1) + Random.Range(-1f,1f),0);

			// The post-increment compares the old count: with rainTerm 3 the check first passes
			// when the count was 4, on the fifth hit, and then the count restarts at 0.
			if (rainCount ++ > rainTerm)
			{
				CreateRain();
				rainCount = 0;
			}
		}
	}

	public override void BeforeWave(int _mapX, int _mapY)
	{
		rainCount = 0;
	}

	protected override void FrameCheck()
	{
		for (int i=0; i< rainCont.Count; i++)
		{
			if (rainCont[i].gameObject.activeInHierarchy)
			{
				rainCont[i].transform.localPosition += new Vector3(0,-0.43f) * Time.deltaTime; 
			}

			if (rainCont[i].transform.localPosition.y < -0.43f)
			{
				rainCont[i].gameObject.SetActive(false);
			}
		}
	}

	public override void Init(BlockHolder _holder)
	{
		base.Init (_holder);
		// The pool is created here, so FrameCheck needs Init to have run.
		rainCont = new List<GameObject>();

		holder.gloodLabel.transform.localPosition = new Vector3(0.5f,0.5f);
	}

	public override void BeforeDestroy ()
	{
		base.BeforeDestroy ();	
		Singleton<QuestManager>.Instance.RenewProgress((int)GlobalDefines.g_QuestType.CLOUD, 1);
	}


	/// <summary>
	/// Reuses the first inactive drop; a new one is made and added only when none is free, so the
	/// pool grows to the most drops alive at once.
	/// </summary>
	void CreateRain()
	{
		bool make = false;
		GameObject newRain = null;
		for (int i=0; i< rainCont.Count; i++)
		{
			if (!rainCont[i].gameObject.activeInHierarchy)
			{
				newRain = rainCont[i].gameObject;
				newRain.SetActive(true);
				newRain.transform.localScale = new Vector3(1,1);
				newRain.transform.localPosition = new Vector3(Random.Range(-1f,1f),0);
				make = true;
				break;
			}
		}

		if (!make)
		{
			newRain = Instantiate(RainSample);
			newRain.transform.parent = ownSprite.transform;
			newRain.transform.localScale = new Vector3(1,1);
			newRain.transform.localPosition = new Vector3(Random.Range(-1f,1f),0);
			newRain.name = "Rain_"+rainCont.Count;
			rainCont.Add(newRain);
		}
	}
}
