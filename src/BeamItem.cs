using UnityEngine;

public class BeamItem : FieldItem {
	// 빔의 종류 (가로, 세로, ㅗ자 십자, 十자 십자, 대각선)
	public int kind = 0;
	public int power = 1;

	protected override void ActiveAbility(Collider2D col)
	{
		Broker data = col.GetComponent<Broker>();
		
		// Marked used before erasing. The erase strength comes from the ball's power, not this
		// item's own power field.
		holder.used = true;
		
		Singleton<BlockManager>.Instance.EraseLine(kind, holder.mapX, holder.mapY, data.power);
	}
}
