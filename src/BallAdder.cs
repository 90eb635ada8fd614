/*
 * A grid item that can be collected: a "Ball"-tagged collider entering it, or OverTrigger,
 * increments BallManager.Instance.BallIngre, spawns a copy of effectSample at its spot, clears its
 * blockMap cell and deactivates it. OnEnable resets the collected flag that guards the trigger
 * path. MoveVisualize glides it to its grid cell over g_WaveTime and then clears moving. Its
 * rotation tween is paused while the game state is POPUP.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallAdder : MapHolder
{
	public int id;
	public int feed;
	public GameObject effectSample;
	private bool collected = false;
	public TweenRotation ownTween;

	float blockSpeed = 300f;
	// Use this for initialization
	void Start()
	{
		this.holderKind = (int)GlobalDefines.g_HolderKind.ITEM;
	}

	void OnEnable()
	{
		collected = false;
	}

	// Update is called once per frame
	void Update()
	{
		if(BallManager.Instance.gameState == (int)GlobalDefines.g_GameState.POPUP)
		{
			ownTween.enabled = false;
		}
		else
		{
			ownTween.enabled = true;
		}
	}

	void OnDisable()
	{
		// A move stopped here never reaches the line that clears moving.
		StopAllCoroutines();
	}

	protected override void OverTrigger()
	{
		this.PlayerGetAdder();
	}

	protected override void MoveVisualize()
	{
		// A coroutine cannot start on an inactive object, so the move is skipped and moving is
		// left as it was.
		if (!this.gameObject.activeInHierarchy)
			return;

		StartCoroutine(SmoothMoveRoutine());
	}

	void PlayerGetAdder()
	{
		BallManager.Instance.BallIngre += 1;

		GameObject get = GameObject.Instantiate(effectSample);
		get.transform.parent = transform.parent;
		get.transform.localScale = new Vector3(10f, 10f, 1f);
		get.transform.localPosition = transform.localPosition;
		get.name = "plusBallMessage";
		get.SetActive(true);

		BlockManager.Instance.blockMap[mapX, mapY] = null;
		gameObject.SetActive(false);
		collected = true;
	}

	IEnumerator SmoothMoveRoutine()
	{
		// Cell position, e.g. mapX 2, mapY 3 gives (-309 + 206, 421 - 309) = (-103, 112).
		Vector3 goal = new Vector3(GlobalDefines.g_BlockStartX + mapX * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + mapY * GlobalDefines.g_BlockTermY);
		Vector3 direct = goal - transform.localPosition;
		// Frame steps can overshoot the goal, so the position is snapped to it after the loop.
		float waveSpeed = direct.magnitude / GlobalDefines.g_WaveTime;
		float rollTime = GlobalDefines.g_WaveTime;

		// drop move
		while (rollTime > 0)
		{
			transform.localPosition += direct.normalized * Time.deltaTime * waveSpeed;
			rollTime -= Time.deltaTime;
			yield return null;
		}
		transform.localPosition = goal;
		this.moving = false; 
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (collected)
			return;

		if (col.gameObject.tag == "Ball")  // player get item
		{
			UIPlaySound soundObj = GetComponent<UIPlaySound>();
			// The UIPlaySound component is assumed present; it only plays if it is enabled.
			if(soundObj.enabled)
				soundObj.Play();
			this.PlayerGetAdder();
		}
	}
}
