using UnityEngine;

struct GlobalDefines
{
    /// <summary>
    /// Grid origin and cell pitch in UI units; the negative Y pitch makes rows run downward.
    /// </summary>
    public static int g_BlockStartX = -309;
    public static int g_BlockStartY = 421;
    public static int g_BlockTermX = 103;
    public static int g_BlockTermY = -103;
    public static float g_BlockScaleX = 100f;
    public static float g_BlockScaleY = 100f;

    public static float g_BallDelay = 0.12f;
    public static float g_BallSpeed = 400f;
    public static float g_BallScale = 52f;
    /// <summary>
    /// Rows 0 to 7 form the playfield, row 8 being the line that ends the game.
    /// </summary>
    public static int g_EndLine = 8; // 7 + 1
    /// <summary>
    /// Shoot line limits as fractions of screen height.
    /// </summary>
    public static float g_ShootLineYEnd = 0.828f;
    public static float g_ShootLineYStart = 0.107f;
    public static int g_BlockCountPerLine = 7;
    public static int g_BlockMapHeight = 9;
    public static int g_BlockColorType = 7;
    public static float g_WaveSpeed = 300f;
    public static float g_WaveTime = 0.343f;
    public static float g_BeamSpeed = 3f;

    public static float g_FieldItemChance = 50f;
    public static float g_CollapseSoundTimeTerm = 0.1f;
    public static float g_AngleLimit = 10f;
    public static float g_DeadAngle = 90f;
    public static Color g_CopyBallColor = new Color(156f / 255, 1f, 0f);
    public static float g_AnchorFinger = 10f;
    public static float g_AnchorLockTime = 1.25f;

    public static int g_UpgradeBallMax = 10;
    public static int g_UpgradeBeamXMax = 10;
    public static int g_UpgradeBeamYMax = 10;
    public static int g_UpgradeBeamCrossMax = 10;

    public enum g_BlockKind
    {
        TETRA,
        TRI,
        TRIFIX_1,
        TRIFIX_2,
        TRIFIX_3,
        TRIFIX_4,
        RAINBOW,
        NINJA,
        BOLT,
        ICE,
        /// <summary>
        /// Enum values are cast to int and stored, so inserting entries shifts every later value.
        /// </summary>
        CLOUD,		// 10
        HIDE,
		METAL,
		MIRROR,
		FISH_1,

		FISH_2,		// 15
		FISH_3,
		FISH_4,
		FISH_5,
		FISH_6,
    }

    public enum g_GameState
    {
        /// <summary>
        /// STOP is -1 so WAIT starts at 0 and later states keep their order.
        /// </summary>
        STOP = -1,
        WAIT,
        DRAG,   // when set direct
        SHOOT,  // when ball start
        OVER,    // when all ball gathered
        POPUP   // show popup
    }

    public enum g_BlockType
    {
        NORMAL,
        SINGLES,
        WAVE,
		BOSS,
    }

    public enum g_FieldItem
    {
        NONE = 0,
        BEAM_X = 1,      // start x only
        BEAM_Y = 2,      // start y only
        BEAM_CROSS = 3,  // start x and y
        COPY = 4,        // make copy paper
        BOUNCE = 5,      // draw bounce rectangle
        RANDOMSHOT = 6,  // make 5 balls shoot of random direction
        DEAD = 7,        // shot balls down to death
        JUMP = 8,        // start from Jump point
        STAR = 9,        // Goal check ball
        END
    }

    /// <summary>
    /// Reference design height; the duplicators fill only screen height beyond this.
    /// </summary>
    public static int g_FixedHeight = 1280;
    public static float g_EsacpeTerm = 10;
    public static int g_CatraGachaMax = 24;
    public static int g_CatraQuestMax = 12; // name x 4 land
    public static int g_CatraAllMax = 36; // all land

    public static int g_FishCount = 6;
    public static int g_FishCut = 7;

    public static int g_BossTerm = 30;

	public enum g_UseItem
	{
		NONE = 0,
		FIVE = 1,	// shoot 5
		DOUBLE,		// priceless let go Double
		ROLLUP,		// extra one action
		ALL,		// activate field skill all
		END
	}

	public enum g_SpecialWave
	{
		BASE = 0,
		RAINBOW,	// rainbow block
		SHADOW,		// hidden wave risen
		FACTORY,	// strang wave
		FROST		// frost wave
	}
	
	public static float g_FireworkDelay = 1;

    public enum g_HolderKind
    {
        NONE,
        BLOCK,
        ITEM
    }

	public enum g_QuestType
	{
		NONE,
		GAME_PLAY,
		ALL_CLEAR,
		MOUSE,
		CLOUD,
		BEE,
		FISH,
		RAINBOW,
		WINDCATCHER,
		USE_SKILL,
		SOS,
		END
	}

    public static string g_ShareLink = "https://share.example/app";
    public static string g_GoogleShopLink = "https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER";
    public static string g_AppleShopLink = "https://itunes.apple.com/app/idAPP_ID_PLACEHOLDER";    

	public static float g_OneWatchTime = 600;
}
