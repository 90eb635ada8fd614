using UnityEngine;

/// <summary>
/// A block two cells wide: besides its own cell it keeps the cells to its right in the block map.
/// </summary>
public class BigBlock : Block
{
	public int width = 2;

	public override void Init(BlockHolder _holder)
	{
		base.Init(_holder);
		TakeCells();
	}

	public override void AfterWave()
	{
		TakeCells();
	}

	public override void BeforeDestroy()
	{
		for (int i = 1; i < width; i++)
			if (holder.mapX + i < GlobalDefines.g_BlockCountPerLine)
				Singleton<BlockManager>.Instance.BlockMapRemove(holder, i, 0);
	}

	void TakeCells()
	{
		for (int i = 1; i < width; i++)
			if (holder.mapX + i < GlobalDefines.g_BlockCountPerLine)
				Singleton<BlockManager>.Instance.blockMap[holder.mapX + i, holder.mapY] = holder;
	}
}
