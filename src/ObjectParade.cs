/*
 * Keeps a pool of dot sprites that march up local y from startPoint toward goal. Dots that pass
 * the end are recycled to the bottom of the line. Init sizes the line, and AnchorLine tints the
 * dots and slows them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectParade : MonoBehaviour {
	public GameObject Sample;

	List<GameObject> pool;

	float goal;
	float arrowSpeed = 2.0f;
	int dotGap = 2;
	
	bool anchored = false;
	float startPoint = 0;

    // Use this for initialization
	void Start () 
	{
		if(pool == null || pool.Count == 0)
		{
			pool = new List<GameObject>();
		}
	}
	
	/// <summary>
	/// Dots sit 0.1 apart. For example, goal 1.0 and dotGap 2 need indices 0 to 7, which is eight
	/// dots at y 0 to 0.7. Pooled dots are reused first, leftover dots are hidden, and new ones are
	/// instantiated only when the pool runs short.
	/// </summary>
	public void Init(float _goal, int _dotGap, float _startPoint = 0f)
	{
		bool reachLimit = false;
		
		dotGap = _dotGap;
		startPoint = _startPoint;
		
		anchored = false;
		
		int i = 0;
		goal = _goal;

		for(; i < pool.Count; i++)
		{
			pool[i].SetActive(true);
			pool[i].transform.localPosition
				= new Vector3(0, startPoint + 0.1f * i);
			pool[i].GetComponent<SpriteRenderer>().color = Color.white;

			if(i >= goal * 10 - dotGap)
			{
				reachLimit = true;
				break;
			}
		}
		for(int j = i; j < pool.Count; j++)
		{
			pool[j].SetActive(false);
		}
		
		GameObject obj = null;
		if(!reachLimit)
		{
			for(; i < goal * 10 - dotGap; i++)
			{
				obj = Instantiate(Sample);
				obj.transform.parent = transform;
				obj.transform.localPosition 
					= new Vector3(0, startPoint + 0.1f * i);
				obj.transform.localScale
					= new Vector3(0.1f, 0.1f);
				obj.name = "Arrow_" + i;
				
				pool.Add(obj);
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(pool != null && pool.Count > 0)
		{
			// Dots rise 0.2 units per second, or half that speed once anchored.
			float speed = anchored ? 0.5f : 1.0f;
			
			int moveHere = -1;
			for(int i = 0; i < pool.Count; i++)
			{
				if(pool[i].activeInHierarchy)
				{
					pool[i].transform.localPosition
						+= new Vector3(0,0.1f) * arrowSpeed
						* Time.deltaTime * speed;
					
					// With goal 1.0 and dotGap 2, a dot is hidden above y 0.825.
					if(pool[i].transform.localPosition.y
					   > goal - (0.1f*dotGap-0.025f))
					{
						moveHere = i;
						pool[i].SetActive(false);
					}
				}
			}

			// At most one hidden dot per frame is moved 0.1 below the front dot, and only after
			// the front dot has risen past 0.025, so spacing stays even.
			if(moveHere != -1)
			{
				if(pool[0].transform.localPosition.y > 0.025f)
				{
					GameObject temp = pool[moveHere];
					temp.SetActive(true);
					pool.RemoveAt(moveHere);
					temp.transform.localPosition
						= pool[0].transform.localPosition - new Vector3(0,0.1f);
					pool.Insert(0,temp);
				}
			}
		}
	}
	
	/// <summary>
	/// Only active dots are recolored: a fixed tint when anchored, white otherwise.
	/// </summary>
	public void AnchorLine(bool _anchored)
	{
		if(_anchored)
		{
			for(int i = 0; i < pool.Count; i++)
			{
				if(pool[i].activeInHierarchy)
				{
					pool[i].GetComponent<SpriteRenderer>().color
						= new Color(237f/255,151f/255,52f/255);
				}
			}
		}
		else
		{
			for(int i = 0; i < pool.Count; i++)
			{
				if(pool[i].activeInHierarchy)
				{
					pool[i].GetComponent<SpriteRenderer>().color
						= Color.white;
				}
			}
		}
		
		anchored = _anchored;
	}
}
