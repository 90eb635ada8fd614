/*
 * Fades in an overlay once the holder's Glood exceeds the stage value: alpha is (Glood - stage) /
 * stage, so stage 10 and Glood 15 give 0.5.
 */
using UnityEngine;

public class HardMark : MonoBehaviour {
	public Block ownBlock;
	public SpriteRenderer ownSprite;
	
	// Update is called once per frame
	void Update () {
		if (ownBlock.holder.Glood > (int)Singleton<BlockManager>.Instance.stage)
		{
			ownSprite.color = new Color(1,1,1,((float)ownBlock.holder.Glood - (int)Singleton<BlockManager>.Instance.stage) / (int)Singleton<BlockManager>.Instance.stage);
		}
		else
		{
			ownSprite.color = new Color(1,1,1,0);
		}
	}
}
