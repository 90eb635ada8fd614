using UnityEngine;

public class ItemSlot : MonoBehaviour {
	public int kind;
	public PopupClose close;
	public ItemUseUI UImama;

    public void DoYourJob () {
	
		// The ball-multiply item (DOUBLE) can be bought only once, while multiplyUsed is false.
		if(kind == (int)GlobalDefines.g_UseItem.DOUBLE && Singleton<BallManager>.Instance.multiplyUsed)
			return;

		// Item kinds start at 1, but price and usage tables start at 0, hence kind - 1.
		if ((int)Net_ST.I.INVEN_GEM >= Singleton<PlayerManager>.Instance.GetItemPrice(kind - 1))
		{
			Singleton<PlayerManager>.Instance.AddStar(-Singleton<PlayerManager>.Instance.GetItemPrice(kind - 1));
		}
		else
		{
			UImama.PopPa.PoorPopup();
            // When the player cannot pay, the game stays in POPUP state while the shortage popup is
            // open.
            Singleton<BallManager>.Instance.gameState = (int)GlobalDefines.g_GameState.POPUP;
            return;
        }
			
		switch(kind){
		case (int)GlobalDefines.g_UseItem.FIVE:
			Singleton<BlockManager>.Instance.BreakBlockRandom(5);
			break;
		case (int)GlobalDefines.g_UseItem.DOUBLE:
			Singleton<BallManager>.Instance.MultiplyBallIngre(2);
			break;
		case (int)GlobalDefines.g_UseItem.ROLLUP:
			Singleton<BlockManager>.Instance.BreakRollUp(1);
			break;
        case (int)GlobalDefines.g_UseItem.ALL:
            Singleton<BlockManager>.Instance.BreakBlockAll();
            break;
        }

		Singleton<PlayerManager>.Instance.UseItem(kind - 1);
        Singleton<DataManager>.Instance.Save_playerData();

        UImama.UIRefresh ();

		close.DoYourJob();
	}
}
