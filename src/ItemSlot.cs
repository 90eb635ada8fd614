using UnityEngine;

public class ItemSlot : MonoBehaviour {
	public int kind;
	public PopupClose close;
	public ItemUseUI UImama;

    public void DoYourJob () {
	
		// The ball-multiply item (kind 2) can be bought only once, while multiplyUsed is false.
		if(kind == 2 && Singleton<BallManager>.Instance.multiplyUsed)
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
		case 1:
			Singleton<BlockManager>.Instance.BreakBlockRandom(5);
			break;
		case 2:
			Singleton<BallManager>.Instance.MultiplyBallIngre(2);
			break;
		case 3:
			Singleton<BlockManager>.Instance.BreakRollUp(1);
			break;
        case 4:
            Singleton<BlockManager>.Instance.BreakBlockAll();
            break;
        }

		Singleton<PlayerManager>.Instance.UseItem(kind - 1);
        Singleton<DataManager>.Instance.Save_playerData();

        UImama.UIRefresh ();

		close.DoYourJob();
	}
}
