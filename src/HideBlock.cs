/*
 * Alternates between hidden and shown each wave, with its collider on only while shown; FrameCheck
 * swaps the sprite only when the state changes.
 */
using UnityEngine;

public class HideBlock : Block
{
	bool hide = true;
	bool spriteHide;
	public Sprite showSprite;
	public Sprite hideSprite;					
	
	public override void BeforeWave(int _mapX, int _mapY)
	{
		hide = !hide;
		
		BoxCollider2D col = GetComponent<BoxCollider2D>();
		col.enabled = !hide;
	}
	
	protected override void FrameCheck()
	{
		if (hide != spriteHide)
		{ 
			spriteHide = hide;
			ownSprite.sprite = spriteHide ? hideSprite : showSprite;
		}
	}
	
	public override void BeforeDestroy ()
	{
		base.BeforeDestroy ();	
		Singleton<QuestManager>.Instance.RenewProgress((int)GlobalDefines.g_QuestType.BEE, 1);
	}
	
	public override void Init (BlockHolder _holder)
	{
		base.Init (_holder);
		// Blocks on even rows start hidden, so they are first shown after one wave.
		hide = holder.mapY % 2 == 0;
		BoxCollider2D col = GetComponent<BoxCollider2D>();
		col.enabled = !hide;
	}
}
