using System;

/// <summary>
/// The saved game: the board one array per row (glood and kind per column), skill use and the
/// run flags, and the ball state.
/// </summary>
[Serializable]
public class UserData
{
	public int[] mapBlockGlood1, mapBlockGlood2, mapBlockGlood3, mapBlockGlood4, mapBlockGlood5, mapBlockGlood6, mapBlockGlood7, mapBlockGlood8, mapBlockGlood9;
	public int[] mapBlockKind1, mapBlockKind2, mapBlockKind3, mapBlockKind4, mapBlockKind5, mapBlockKind6, mapBlockKind7, mapBlockKind8, mapBlockKind9;

	public int[] itemUseCount;
	public int useReattackChance;
	public int itemUseAchieve;
	public bool gameOvered;
	public bool bestBreak;
	public bool rescueChance;
	public bool bossStarGet;

	// Ball count without the ball upgrade bonus, and the launch point.
	public int ballIngre;
	public float ballPointX;
}

/// <summary>Owned cats: 1 per unlocked cat index.</summary>
[Serializable]
public class UserData_Catra
{
	public int[] CatraUnlock;
}

/// <summary>Quest progress: act_count by quest type, clear_state by quest id (0 open, 1 claimable, 2 claimed).</summary>
[Serializable]
public class UserData_Quest
{
	public int[] act_count;
	public int[] clear_state;
}
