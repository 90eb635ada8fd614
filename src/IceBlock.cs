/*
 * Walks sideways along its row. FrameCheck slides the holder between waves at a speed that grows
 * until the next turn, and each time it crosses a whole cell it snaps to that cell and moves
 * itself in the block map. At a wave, BeforeWave steps mapX by one cell unless the block is on row
 * 0, stuck or blocked. TurnCheck reports a wall or a neighbouring block on one side; Turn reverses
 * toward the free side. When both sides are blocked, StuchCheck makes the block shake in place.
 */
using UnityEngine;

public class IceBlock : Block
{
	bool leftmove;
	float moveSpeed = 100.0f;
	float addedSpeed;
	int prevMapX;
	public	AudioClip 		deathrattle;

	MapHolder eatSomething;

	float stunTimer = 0.0f;

	public GameObject ownSweat1;
	public GameObject ownSweat2;
	public GameObject hitEye;
	float hitEyeTimer = 0.0f;
	float sweatTimer;
	int sweatMode;

	protected override void FrameCheck()
	{
		// Pauses while the holder is sliding during a wave.
		if (holder.moving) return;

		// Speed is 100 plus 100 per second since the last turn, so half a second after a turn it
		// moves at 150.
		addedSpeed += Time.deltaTime * 100.0f;

		moveSpeed = 100.0f + addedSpeed;

		if (hitEyeTimer > 0.0f)
		{
			hitEyeTimer -= Time.deltaTime;
			if(hitEyeTimer <= 0.0f)
			{
				hitEye.SetActive(false);
				hitEyeTimer = 0.0f;
			}
		} 

		// A true leftmove lowers x.
		holder.transform.localPosition -= new Vector3(leftmove ? 1 : -1,0,0) * moveSpeed * Time.deltaTime;

		//끼어있니?
		if (StuchCheck()) 
			return;

		if (ownSprite.flipX != !leftmove)
		{
			ownSprite.flipX = !leftmove;
			ownSweat1.transform.parent.localScale =   new Vector3(ownSprite.flipX ? -1 : 1,ownSweat1.transform.parent.localScale.y);
		}
		// Sweat flashes start half a second after a turn and alternate every 0.2 seconds; the
		// timer resets on each switch, so only one branch fires per frame, and the sweatMode of 2
		// set by Turn makes the first flash show ownSweat1.
		if (addedSpeed > 50.0f)
		{
			sweatTimer += Time.deltaTime;
			if (sweatTimer > 0.2f && sweatMode != 0)
			{
				//스위치
				ownSweat1.SetActive(true);
				ownSweat2.SetActive(false);
				sweatTimer = 0.0f;
				sweatMode = 0;
			}
			if (sweatTimer > 0.2f && sweatMode == 0)
			{
				//스위치
				ownSweat1.SetActive(false);
				ownSweat2.SetActive(true);
				sweatTimer = 0.0f;
				sweatMode =1;
			}
		}

		//돌기 참 간단한 방식

		if (TurnCheck(true))
		{
			Turn(true);
		}
		if (TurnCheck(false))
		{
			Turn(false);
		}

		//한칸 움직임
		if (holder.transform.localPosition.x - (prevMapX * GlobalDefines.g_BlockTermX + GlobalDefines.g_BlockStartX) > GlobalDefines.g_BlockTermX)
		{
			holder.transform.localPosition = new Vector3((prevMapX + 1) * GlobalDefines.g_BlockTermX + GlobalDefines.g_BlockStartX, holder.transform.localPosition.y);
			prevMapX ++;

			//잡아온 개체가 있다면
			Singleton<BlockManager>.Instance.BlockMapRemove(holder);
			// The neighbour noted on the previous crossing goes back into the block map once the
			// block has moved out of its old cell.
			if (eatSomething != null)
			{
				Singleton<BlockManager>.Instance.BlockMapAdd(eatSomething);
				eatSomething = null;
			}

			holder.mapX ++;
			Singleton<BlockManager>.Instance.BlockMapAdd(holder);
			if (TurnCheck(false))
			{
				Turn(false);
			}
			// At the last column there is no cell ahead to look at.
			if (holder.mapX == GlobalDefines.g_BlockCountPerLine -1) return;
			MapHolder eat = Singleton<BlockManager>.Instance.blockMap[holder.mapX + 1 , holder.mapY];
			if (eat != null)
			{
				// Any neighbour ahead whose holderKind isn't 1 is noted, to be added back to the
				// map on the next crossing.
				if (eat.holderKind != 1)
				{
					eatSomething = eat;
				} 
			}
		}
		if (holder.transform.localPosition.x - (prevMapX * GlobalDefines.g_BlockTermX + GlobalDefines.g_BlockStartX) < -GlobalDefines.g_BlockTermX)
		{
			holder.transform.localPosition = new Vector3((prevMapX - 1) * GlobalDefines.g_BlockTermX + GlobalDefines.g_BlockStartX, holder.transform.localPosition.y);
			prevMapX --;

			//잡아온 개체가 있다면
			
			Singleton<BlockManager>.Instance.BlockMapRemove(holder);
			if (eatSomething != null)
			{ 
				Singleton<BlockManager>.Instance.BlockMapAdd(eatSomething);
				eatSomething = null;
			}

			holder.mapX--;
			Singleton<BlockManager>.Instance.BlockMapAdd(holder);
			if (TurnCheck(true))
			{
				Turn(true);
			}

			if (holder.mapX == 0) return;
			MapHolder eat = Singleton<BlockManager>.Instance.blockMap[holder.mapX - 1 , holder.mapY];
			if (eat != null)
			{
				if (eat.holderKind != 1)
				{
					eatSomething = eat;
				} 
			}
			//잡아왔어요 뿅!
		}
	}

	protected override void AfterHit ()
	{
		hitEye.SetActive(true);
		hitEyeTimer = 0.15f;
	}

	/// <summary>
	/// stunTimer starts at 0, so the first stuck frame flips the sprite and shows both sweats at
	/// once, and it repeats every 0.24 seconds after that; leftmove toggles on every stuck frame.
	/// </summary>
	public bool StuchCheck()
	{
		//끼어있니?
		if (TurnCheck(true) && TurnCheck(false))
		{
			stunTimer -= Time.deltaTime;
			leftmove = !leftmove;
			addedSpeed = 0.0f;
			if (stunTimer <= 0.0f)
			{
				ownSweat1.SetActive(true);
				ownSweat2.SetActive(true);
				//turn
				ownSprite.flipX = !ownSprite.flipX;
				ownSweat1.transform.parent.localScale =   new Vector3(ownSprite.flipX ? -1 : 1,ownSweat1.transform.parent.localScale.y);
				// Sets the holder one unit off its cell on x, to the right when flipped and to the
				// left when not.
				holder.transform.localPosition = new Vector3(prevMapX * GlobalDefines.g_BlockTermX + (ownSprite.flipX ? 1 : - 1) + GlobalDefines.g_BlockStartX, holder.transform.localPosition.y);
				stunTimer = 0.24f;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Edges are judged from prevMapX and neighbours from holder.mapX; only holders of kind BLOCK
	/// count as blocking.
	/// </summary>
	public bool TurnCheck(bool _left)
	{
		MapHolder mapId = null;
		if (_left)
		{
			if (prevMapX == 0)
			{
				return true;
			}
			mapId = Singleton<BlockManager>.Instance.blockMap[holder.mapX -1 , holder.mapY];
			if (mapId != null)
			{	
				if (mapId.holderKind == (int)GlobalDefines.g_HolderKind.BLOCK)
				{
					return true;
				}
			}
		}
		else
		{
			if (prevMapX == GlobalDefines.g_BlockCountPerLine -1)
			{
				return true;
			}
			mapId = Singleton<BlockManager>.Instance.blockMap[holder.mapX +1 , holder.mapY];
			if (mapId != null)
			{	
				if (mapId.holderKind == (int)GlobalDefines.g_HolderKind.BLOCK)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// The argument names the blocked side, so the block moves away from it; speed and the sweat
	/// cycle restart.
	/// </summary>
	public void Turn(bool _left)
	{
		leftmove = !_left;
		addedSpeed = 0.0f;
		sweatMode = 2;
		ownSweat1.SetActive(false);
		ownSweat2.SetActive(false);
		if (ownSprite.flipX !=  !leftmove)
		{
			ownSprite.flipX = !leftmove;
			ownSweat1.transform.parent.localScale =   new Vector3(ownSprite.flipX ? -1 : 1,ownSweat1.transform.parent.localScale.y);
		}
	}
	
	public override void BeforeDestroy ()
	{
		base.BeforeDestroy ();	
		Singleton<BlockManager>.Instance.RingBell(deathrattle);
		Singleton<QuestManager>.Instance.RenewProgress((int)GlobalDefines.g_QuestType.MOUSE, 1);
	}

	/// <summary>
	/// Row 0 never steps. The direction reverses on reaching either edge column, so the next step
	/// heads back inward.
	/// </summary>
	public override void BeforeWave (int _mapX, int _mapY)
	{
		if (holder.mapY == 0) return;

		if (StuchCheck()) return;

		//끼어있지 않다.
		//다음 칸을 검사하고
		//검사는 돌리냐 마냐에 따라 달라진다.
		if (TurnCheck(leftmove)) return;

		holder.mapX += leftmove ? -1 : 1;
		prevMapX = holder.mapX;
		if (holder.mapX >= GlobalDefines.g_BlockCountPerLine -1)
		{
			holder.mapX = GlobalDefines.g_BlockCountPerLine -1;
			leftmove = true;
		}
		if (holder.mapX <= 0)
		{
			holder.mapX = 0;
			leftmove = false;
		}
	}

	/// <summary>
	/// prevMapX is synced to the start cell, and a block placed against something on its right
	/// starts out moving left.
	/// </summary>
	public override void Init (BlockHolder _holder)
	{
		base.Init (_holder);
		prevMapX = holder.mapX;	
		if (TurnCheck(false))
		{
			Turn(false);
		}
		if (_holder.Glood > (int)Singleton<BlockManager>.Instance.stage)
		{
			ownColor = Singleton<BlockManager>.Instance.stepColor[GlobalDefines.g_BlockColorType];
			ownSprite.color = ownColor;
		}

		hitEye.SetActive(false);
		hitEyeTimer = 0.0f;
	}

}
