/*
 * Keeps its own block hidden and untouchable while a chain of sub holders is cleared one at a
 * time, then shows the block, its label and its collider again.
 */
using UnityEngine;
using System.Collections.Generic;

public class DominoBlock : Block
{
	public List<BlockHolder> blockCont;
	public int nowDomino;
	public AudioClip deathrattle;

	// Use this for initialization
	void Start () {
		
	}
	

	protected override void FrameCheck()
	{
		// Reached once nowDomino has moved past the last sub.
		if (nowDomino == blockCont.Count)
		{
			ownSprite.gameObject.SetActive(true);
			holder.gloodLabel.gameObject.SetActive(true);
			BoxCollider2D col = GetComponent<BoxCollider2D>();
			col.enabled = true;
		}
		else if (nowDomino < blockCont.Count && 
		    !blockCont[nowDomino].gameObject.activeInHierarchy)
		{
			// A sub counts as gone once it is inactive; the next one is then shown, and past the
			// end nothing more is activated.
			nowDomino ++;
			if (nowDomino >= blockCont.Count) return;
			blockCont[nowDomino].gameObject.SetActive(true);
		}
	}

	public override void BeforeDestroy ()
	{
		base.BeforeDestroy ();	
		Singleton<BlockManager>.Instance.RingBell(deathrattle);
		Singleton<QuestManager>.Instance.RenewProgress((int)GlobalDefines.g_QuestType.RAINBOW, 1);
	}

	public override void Init (BlockHolder _holder)
	{
		base.Init (_holder);
		nowDomino = 0;
		for (int i=0; i< blockCont.Count; i++)
		{
			blockCont[i].kind = 0;
			// SubInit runs before the Glood assignment so the sub's block exists when the setter
			// refreshes its colour; each sub starts with the holder's full Glood.
			blockCont[i].SubInit(_holder);
			blockCont[i].maxGlood = _holder.Glood;
			blockCont[i].Glood = _holder.Glood;
		}

		BoxCollider2D col = GetComponent<BoxCollider2D>();
		col.enabled = false;

		_holder.maxGlood = _holder.Glood;
		holder.gloodLabel.gameObject.SetActive(false);

	}
}
