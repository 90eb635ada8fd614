/*
 * Awards one star with an effect at the holder's position and clears this cell's saved entry in
 * the per-row arrays. It then removes the holder from the block map, hides it and saves the data.
 */
using UnityEngine;

public class StarItem : FieldItem {

	protected override void ActiveAbility(Collider2D col)
	{
		Singleton<PlayerManager>.Instance.AddStar(1);
		
		Singleton<FieldItemManager>.Instance.CreateStarEffect(
			holder.transform.localPosition, 1, 1.5f);

		// 비워주자
		UserData data = Singleton<DataManager>.Instance.userData;
		// Only mapBlockGlood1 is checked. If it is null or empty, all eighteen arrays are replaced
		// by zeroed arrays with one slot per column.
		if( data.mapBlockGlood1 == null
		   || 1 > data.mapBlockGlood1.Length )
		{
			data.mapBlockGlood1 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockGlood2 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockGlood3 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockGlood4 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockGlood5 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockGlood6 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockGlood7 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockGlood8 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockGlood9 = new int[GlobalDefines.g_BlockCountPerLine];
			
			data.mapBlockKind1 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockKind2 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockKind3 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockKind4 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockKind5 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockKind6 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockKind7 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockKind8 = new int[GlobalDefines.g_BlockCountPerLine];
			data.mapBlockKind9 = new int[GlobalDefines.g_BlockCountPerLine];
		}
		
		// The row picks the array: mapY 0 clears mapBlockGlood1, and mapY 8 clears mapBlockGlood9.
		// Other rows leave the saved data unchanged, and the Kind arrays are never touched here.
		switch (holder.mapY)
		{
			
		case 0:
			data.mapBlockGlood1[holder.mapX] = 0;
			break;
		case 1:
			data.mapBlockGlood2[holder.mapX] = 0;
			break;
		case 2:
			data.mapBlockGlood3[holder.mapX] = 0;
			break;
		case 3:
			data.mapBlockGlood4[holder.mapX] = 0;
			break;
		case 4:
			data.mapBlockGlood5[holder.mapX] = 0;
			break;
		case 5:
			data.mapBlockGlood6[holder.mapX] = 0;
			break;
		case 6:
			data.mapBlockGlood7[holder.mapX] = 0;
			break;
		case 7:
			data.mapBlockGlood8[holder.mapX] = 0;
			break;
		case 8:
			data.mapBlockGlood9[holder.mapX] = 0;
			break;
		}

		Singleton<BlockManager>.Instance.BlockMapRemove(
			holder);
		
		holder.gameObject.SetActive(false);
		
		// Runs after the saved entry is cleared, so the stored data matches the emptied cell.
		Singleton<DataManager>.Instance.Save_nowData();
	}
}
