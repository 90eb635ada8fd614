/*
 * Keeps the block board for the game: it pools block, adder and bell objects, holds a grid of
 * which holder sits in which cell, and builds a new top row each time the stage rises. GameStart
 * must run first to allocate the grid and the pool lists. GameStart1 then either starts a fresh
 * run through CreateWave or rebuilds a saved board through LoadUserdata. CreateWave raises the
 * stage, updates records and the special-wave state, and fills free columns with blocks, one adder
 * and maybe a field item; all of these share one bool array of taken columns. WaveBlocks then
 * shifts the whole board, and SaveUserdata and LoadUserdata turn the board into per-row int arrays
 * and back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlockManager : Singleton<BlockManager>
{
	[System.NonSerialized]
	public D_Int32	stage = 0;

	/// <summary>
	/// Prefabs cloned by this class: holderSample, adderSample and bellSample feed the pools below,
	/// while beamSample and boomSample are spawned as one-off effects that are never pooled here.
	/// </summary>
	public GameObject holderSample;
	public GameObject adderSample;
	public GameObject beamSample;
	public GameObject bellSample;
	public GameObject boomSample;
	public GameObject[] blockSamples;

	[System.NonSerialized]
	public List<BlockHolder>	blockCont;
	[System.NonSerialized]
	public List<BallAdder>		adderCont;
	[System.NonSerialized]
	public MapHolder[,]			blockMap;

	public	Color[]			stepColor;

	public	Sprite[]		triSprite;
	public	AudioClip[]		blockBells;
	[System.NonSerialized]
	public List<BellDisableer>	bellCont;

	// Map and Wave data
	public	UILabel		scoreText;
	/// <summary>
	/// Stage a fresh run counts up from: GameStart1 sets stage to this value and CreateWave adds
	/// one at once, so 0 shows stage 1.
	/// </summary>
	public	int			startStage;
	/// <summary>
	/// Special-wave state kept by SpecialGateCheck: nowWaveConcept is the active concept (0 for
	/// none, otherwise 1, 2 or 4 as drawn there), nowWaveCount the waves it has left,
	/// prevWaveConcept the last finished one, and nextWaveConcept the one queued after it.
	/// </summary>
	public	int			nextWaveConcept = 0;
	/// <summary>
	/// Chooses how CreateWave_Block builds a concept wave: 1 mixes special blocks into an ordinary
	/// row, 2 builds the doubled special wave.
	/// </summary>
	public	int			nextBlockType = 0;
	public	int			nowWaveConcept = 0;
	public	int			prevWaveConcept = 0;
	public	int			nowWaveCount = 0;
	private int			bossDelay = 0;
	/// <summary>
	/// Rows WaveBlocks shifts after a wave is built; CreateWave sets it to 1 and the special
	/// builders set it to 1 again.
	/// </summary>
	public	int			nowWaveStep = 0;

	public	Transform	blockParent;

	public	GameObject	clearEffect;
	public	GameObject	nuRecordEffect;
	public	GameObject	warnEffect;

	/// <summary>
	/// Set once a fresh run has started so GameStart1 does not start a second one; nothing in this
	/// class sets it back to false.
	/// </summary>
	private	bool	playing = false;

	[System.NonSerialized]
	public Sprite[,]	fishCuts;
	private bool		fishCutInited = false;

	/// <summary>
	/// Makes AllClearCheck give its reward at most once per wave; CreateWave clears it for each new
	/// wave.
	/// </summary>
	private	bool	rewarded = false;


	void Start()
	{

	}

	/// <summary>
	/// Must run before any wave or load is built: it allocates a fresh empty grid, empties the pool
	/// lists and loads the fish sprites. Bell objects are destroyed before their list is emptied.
	/// </summary>
	public void GameStart()
	{
		blockMap = new MapHolder[GlobalDefines.g_BlockCountPerLine, GlobalDefines.g_BlockMapHeight];
		if (blockCont == null)
			blockCont = new List<BlockHolder>();
		else
			blockCont.Clear();
		
		if (adderCont == null)
			adderCont = new List<BallAdder>();
		else
			adderCont.Clear();
		
		if (bellCont == null)
			bellCont = new List<BellDisableer>();
		else
		{
			for (int i = 0; i < bellCont.Count; i++)
				Destroy(bellCont[i].gameObject);
			bellCont.Clear();
		}

		// The sprites load only on the first call per instance. Names use one-digit formatting and
		// a 1-based cut number, so fish 0 at cut index 0 loads "Image/Fish/block_big_fish_0_1".
		if (!fishCutInited)
		{
			fishCutInited = true;
			fishCuts = new Sprite[GlobalDefines.g_FishCount, GlobalDefines.g_FishCut];
			string tPath = "Image/Fish/";
			string tName = string.Empty;

			for (int i = 0; i < GlobalDefines.g_FishCount; i++)
			{
				for (int j = 0; j < GlobalDefines.g_FishCut; j++)
				{
					tName = "block_big_fish_" + i.ToString("D1") + "_" + (j + 1).ToString("D1");
					fishCuts[i, j] = Resources.Load<Sprite>(tPath + tName);
				}
			}
		}
	}
	
	/// <summary>
	/// A fresh run starts only when a load was attempted, did not succeed and no run is active:
	/// stage is set to startStage, a two-block wave is built and the data is saved at once. In
	/// every other case the board is rebuilt from the DataManager's user data.
	/// </summary>
	public void GameStart1()
	{
		if (Singleton<DataManager>.Instance.loadTry && !Singleton<DataManager>.Instance.loadSuccess && !playing)
		{
			stage = startStage;
			CreateWave(2);
			Singleton<DataManager>.Instance.Save_userdata();
			playing = true;
		}
		else
			Singleton<BlockManager>.Instance.LoadUserdata(Singleton<DataManager>.Instance.userData);
	}

	void Update()
	{
	}

	// Making new Thing
	public int GetAdderCount()
	{
		int tCount = 0;

		for (int i = 0; i < adderCont.Count; i++)
			if (adderCont[i].gameObject.activeInHierarchy)
				tCount++;

		return tCount;
	}

	/// <summary>
	/// Reuses the first inactive adder, or clones adderSample when none is free; a new adder gets
	/// an id equal to its index in adderCont. Grid indices map to local space as start + index *
	/// term, so column 2 sits at g_BlockStartX + 2 * g_BlockTermX. The adder is written straight
	/// into blockMap, replacing whatever held that cell, and its feed is reset to 1.
	/// </summary>
	public void CreateNewAdder(int _xPoint, int _yPoint)
	{
		bool		tMadeNew = false;
		GameObject	tCreateHolder = null;
		BallAdder	tAdderHolder = null;

		for (int i = 0; i < adderCont.Count; i++)
		{
			if (!adderCont[i].gameObject.activeInHierarchy)
			{
				tCreateHolder = adderCont[i].gameObject;
				tAdderHolder = adderCont[i];
				tCreateHolder.SetActive(true);
				tCreateHolder.transform.localScale = new Vector3(100f, 100f);
				tCreateHolder.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + _xPoint * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + _yPoint * GlobalDefines.g_BlockTermY);
				tMadeNew = true;
				break;
			}
		}

		if (!tMadeNew)
		{
			tCreateHolder = Instantiate(adderSample);
			// The parent is set only on creation; reused adders keep the parent they already have.
			tCreateHolder.transform.parent = blockParent;
			tCreateHolder.transform.localScale = new Vector3(100f, 100f);
			tCreateHolder.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + _xPoint * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + _yPoint * GlobalDefines.g_BlockTermY);
			tCreateHolder.name = "Adder_" + adderCont.Count;
			tAdderHolder = tCreateHolder.GetComponent<BallAdder>();
			tAdderHolder.id = adderCont.Count;
			adderCont.Add(tAdderHolder);
		}

		if (tAdderHolder != null)
		{
			tAdderHolder.mapX = _xPoint;
			tAdderHolder.mapY = _yPoint;
			Singleton<BlockManager>.Instance.blockMap[_xPoint, _yPoint] = tAdderHolder;
			tAdderHolder.feed = 1;
		}
	}

	/// <summary>
	/// Uses the same pooling as CreateNewAdder, but the grid entry and block state are left to
	/// BlockHolder.Init. _doub doubles the strength passed in, so stage 12 with _doub gives 24.
	/// </summary>
	public void CreateNewBlock(int _kind, int _xPoint, int _yPoint, int _glood, bool _doub = false)
	{
		bool		tMadeNew = false;
		GameObject	tCreateHolder = null;
		BlockHolder	tBlockHolder = null;

		for (int i = 0; i < blockCont.Count; i++)
		{
			if (!blockCont[i].gameObject.activeInHierarchy)
			{
				tCreateHolder = blockCont[i].gameObject;
				tBlockHolder = blockCont[i];
				tCreateHolder.SetActive(true);
				tCreateHolder.transform.localScale = new Vector3(GlobalDefines.g_BlockScaleX, GlobalDefines.g_BlockScaleY);
				tCreateHolder.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + _xPoint * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + _yPoint * GlobalDefines.g_BlockTermY);
				tMadeNew = true;
				break;
			}
		}

		if (!tMadeNew)
		{
			tCreateHolder = Instantiate(holderSample);
			tCreateHolder.transform.parent = blockParent;
			tCreateHolder.transform.localScale = new Vector3(GlobalDefines.g_BlockScaleX, GlobalDefines.g_BlockScaleY);
			tCreateHolder.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + _xPoint * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + _yPoint * GlobalDefines.g_BlockTermY);
			tCreateHolder.name = "Block_" + blockCont.Count;
			tBlockHolder = tCreateHolder.GetComponent<BlockHolder>();
			tBlockHolder.id = blockCont.Count;
			blockCont.Add(tBlockHolder);
		}

		if (tBlockHolder != null)
			tBlockHolder.Init(_kind, _xPoint, _yPoint, _doub? _glood* 2 : _glood);
	}
	
	/// <summary>
	/// Steps run in a fixed order. The stage rises first, so the record, achievement and concept
	/// checks and the block strengths all see the new stage. Blocks, the adder and an optional item
	/// then claim columns from the same tBlockAdded array, so no two of them share a column. Items
	/// are skipped when _count is 6 or more. WaveBlocks runs last and moves the new row, together
	/// with everything already on the board, by nowWaveStep rows.
	/// </summary>
	public void CreateWave(int _count)
	{
		// Call if stage increaase
		bool[]	tBlockAdded = new bool[GlobalDefines.g_BlockCountPerLine];

		stage = (D_Int32)((int)stage + 1);

		nowWaveStep = 1;
		rewarded = false;

		BestBreakCheck();
		AchieveStageCheck();
		SpecialGateCheck();

		CreateWave_Block(_count, ref tBlockAdded);
		CreateWave_Adder(ref tBlockAdded);

		if (_count < 6)
			CreateWave_Item(ref tBlockAdded);

		scoreText.text = stage.ToString();
		
		WaveBlocks(nowWaveStep);
	}

	/// <summary>
	/// Runs only when the new stage beats the stored best. A set bestBreak means the record effect
	/// has already played. With no previous best (0 or less) the flag is set before the check, so a
	/// first run never shows the effect. The best score is then raised to the stage on every such
	/// wave.
	/// </summary>
	private void BestBreakCheck()
	{
		if ((int)stage > Singleton<PlayerManager>.Instance.bestscore)
		{
			if (Singleton<PlayerManager>.Instance.bestscore <= 0)
				Singleton<PlayerManager>.Instance.bestBreak = true;

			if (!Singleton<PlayerManager>.Instance.bestBreak)
			{
				Singleton<PlayerManager>.Instance.bestBreak = true;
				//show flag effect
				GameObject tEffect = Instantiate (nuRecordEffect);
				tEffect.transform.parent = blockParent;
				tEffect.transform.localScale = new Vector3(0.0f, 0.0f);
				tEffect.transform.localPosition = new Vector3(0.0f, 0.0f);
				tEffect.name = "NuRecord";
				tEffect.SetActive(true);
			}
			
			Singleton<PlayerManager>.Instance.bestscore = (int)stage;
			G.Platform.Game.ReportLeaderboardScore("LeaderboardId", (int)stage);
		}
	}
	
	/// <summary>
	/// The thresholds use &gt;=, so every later stage repeats the lower calls too; stage 150, for
	/// example, triggers both the 10 and the 100 achievement.
	/// </summary>
	private void AchieveStageCheck()
	{
		if ((int)stage >= 10)
			G.Platform.Game.SetAchievementComplete("achievement_newbie");

		if ((int)stage >= 100)
			G.Platform.Game.SetAchievementComplete("achievement_skilled");

		if ((int)stage >= 777)
			G.Platform.Game.SetAchievementComplete("achievement_lucky_777");

		if ((int)stage >= 1000)
			G.Platform.Game.SetAchievementComplete("achievement_master");
	}
	
	/// <summary>
	/// Counts the concept waves down, once per wave. When an active concept reaches 0 it ends and
	/// is stored in prevWaveConcept; that wave is already ordinary, because CreateWave_Block runs
	/// after this method. On the next wave the count falls to -1, so from stage 5 on a new concept
	/// starts at once. Example: a concept with count 1 ends on stage 20, and stage 21 starts the
	/// queued one.
	/// </summary>
	private void SpecialGateCheck()
	{
		nowWaveCount--;

		if (nowWaveConcept != 0 && nowWaveCount <= 0)
		{
			prevWaveConcept = nowWaveConcept;
			nowWaveConcept = 0;
			nowWaveCount = 0;
		}
		else if (nowWaveCount <= 0 && (int)stage >= 5 && nowWaveConcept == 0)
		{
			// When the queued concept equals the one just finished, it is redrawn up to 10 times;
			// after 10 misses it can still repeat.
			if (prevWaveConcept == nextWaveConcept)
			{
				for (int i = 0; i < 10; i++)
				{
					// Random.Range(1, 4) with ints returns 1 to 3, and 3 is bumped to 4, so the
					// concepts drawn here are only 1, 2 or 4.
					nextWaveConcept = Random.Range(1, 4);
				
					if (nextWaveConcept == 3)
						nextWaveConcept++;
				
					if (prevWaveConcept == nextWaveConcept)
						continue;
					else
						break;
				}
			}
		
			nowWaveConcept = nextWaveConcept;
		
			// Queues the concept after this one, again redrawing up to 10 times so that it differs
			// from the one now starting.
			for (int i = 0; i < 10; i++)
			{
				nextWaveConcept = Random.Range(1, 4);
				
				if (nextWaveConcept == 3)
					nextWaveConcept++;
				
				if (nowWaveConcept == nextWaveConcept)
					continue;
				else
					break;
			}
		
			// The new concept lasts 1 to 3 waves.
			nowWaveCount = Random.Range(1, 4);

			// Below stage 30 a concept wave always opens in the mixed special-block form.
			if ((int)stage < 30)
				nextBlockType = 1;
			else
				nextBlockType = Random.Range(1, 1);
		}

		if (bossDelay > 0)
			bossDelay--;
	}

	/// <summary>
	/// Every fourth stage, one slot index in 0.._count-1 is picked for double strength; at stage 8
	/// with _count 2, for example, either the first or the second block placed is doubled. Boss
	/// stages, the multiples of g_BossTerm, replace the whole row with one boss block.
	/// </summary>
	private void CreateWave_Block(int _count, ref bool[] _check)
	{
		int		tExceptionNum = -1;

		if ((int)stage % 4 == 0)
			tExceptionNum = Random.Range(0, _count);

		if ((int)stage % GlobalDefines.g_BossTerm == 0)
		{
			// Boss waves show the warning effect and clear bossStarGet before the boss is placed.
			warnEffect.SetActive (true);
			Singleton<PlayerManager>.Instance.bossStarGet = false;
			CreateWave_SpecialBoss(_count, ref _check);
		}
		else
		{
			if (nowWaveConcept == 0)
			{
				for (int i = 0; i < _count; i++)
				{
					// A taken column undoes the step and draws again, so the loop ends only after
					// _count distinct free columns have been used; _count must not exceed the
					// number of free columns.
					int		tnum = Random.Range(0, GlobalDefines.g_BlockCountPerLine);
					// Random.Range(0, 5) gives 0 to 4, and integer division by 4 yields 1 only for
					// 4, so kind 1 comes up one time in five and kind 0 otherwise.
					int		tkind = Random.Range(0, 5) / 4;
			
					if (!_check[tnum])
					{
						_check[tnum] = true;
						CreateNewBlock(tkind, tnum, 0, (int)stage, (i == tExceptionNum));
					}
					else
						i--;
				}
			}
			else
			{
				switch (nextBlockType)
				{
					case 1:
						CreateWave_SpecialBlock(_count, ref _check, tExceptionNum);
						break;
					case 2:
						CreateWave_SpecialWave(_count, ref _check);
						break;
				}
				
				// After a type-2 wave the next concept wave goes back to type 1. After a type-1
				// wave at stage 30 or above, type 2 follows on a 50% draw. It is forced when stage
				// % 10 is 9, which also extends the concept by one wave, so stage 39 always queues
				// type 2.
				if (nextBlockType != 1)
				{
					nextBlockType = 1;
				}
				else
				{
					if ((int)stage >= 30)
					{
						int		tspw = Random.Range(0, 2);
						
						// Boss Check
						if ((int)stage % 10 == 9)
						{
							tspw = 0;
							nowWaveCount++;
						}
						
						if (tspw == 0)
							nextBlockType = 2;
					}
				}
			}
		}
	}

	/// <summary>
	/// Places _count blocks in free columns like an ordinary wave, but each block may become the
	/// concept's special kind. The chance starts at 100 and halves after every special block, and
	/// tspec runs from 0 to 99, so the first block is always special, the next has a 50% chance and
	/// the one after 25%.
	/// </summary>
	private void CreateWave_SpecialBlock(int _count, ref bool[] _check, int _doubOrder)
	{
		int		tStarChance = 100;
		bool	tDoublePlus = false;

		for (int i = 0; i < _count; i++)
		{
			int		tnum = Random.Range(0, GlobalDefines.g_BlockCountPerLine);
			int		tkind = Random.Range(0, 5) / 4;
			int		tspec = Random.Range(0, 100);

			if (!_check[tnum])
			{
				_check[tnum] = true;

				if (tspec < tStarChance)
				{
					switch (nowWaveConcept)
					{
						case 1:	// Line Eraser
							// Line-eraser strength is stage / 7 clamped to at least 1: stage 20
							// gives 2, stage 3 gives 1.
							CreateNewBlock((int)GlobalDefines.g_BlockKind.RAINBOW, tnum, 0, Mathf.Clamp((int)stage / 7, 1, (int)stage));
							break;
						case 2:	// Star
							CreateNewBlock((int)GlobalDefines.g_BlockKind.NINJA, tnum, 0, (int)stage, (i == _doubOrder));
							break;
						case 3:	// Heavy
							CreateNewBlock((int)GlobalDefines.g_BlockKind.BOLT, tnum, 0, (int)stage);
							break;
						case 4: // Phantom
							// In the phantom concept only the first special draw becomes ICE;
							// later special draws fall back to the ordinary kinds.
							if (tDoublePlus)
							{
								CreateNewBlock(tkind, tnum, 0, (int)stage, (i == _doubOrder));
							}
							else
							{
								CreateNewBlock((int)GlobalDefines.g_BlockKind.ICE, tnum, 0, (int)stage, (i == _doubOrder));
								tDoublePlus = true;
							}
							break;
					}
					tStarChance = tStarChance / 2;
				}
				else
				{
					CreateNewBlock(tkind, tnum, 0, (int)stage, (i == _doubOrder));
				}
			}
			else
				i--;
		}
	}

	/// <summary>
	/// Builds the doubled form of a concept wave, giving its special blocks strength stage * 2.
	/// Cases 1 and 2 place two HIDE blocks at least two columns apart. The partner column is drawn
	/// up to five times; failing that, it is set two columns to the left, or two to the right when
	/// the left would fall below 0, so tFirst 0 gives partner 2.
	/// </summary>
	private void CreateWave_SpecialWave(int _count, ref bool[] _check)
	{
		int		tFirst = 0;
		bool	tTrue = false;
		int		tRand = 0;

		switch (nowWaveConcept)
		{
			case 1:	// Extra Wave X2

				tFirst = Random.Range(0, GlobalDefines.g_BlockCountPerLine);

				for (int i = 0; i < 5; i++)
				{
					tRand = Random.Range(0, GlobalDefines.g_BlockCountPerLine);
					// A gap of 2 or more leaves at least one column between the pair: columns 3
					// and 5 pass, 3 and 4 do not.
					if (tRand - tFirst >= 2 || tRand - tFirst <= -2)
					{
						tTrue = true;
						break;
					}
				}
				
				if (!tTrue)
				{
					if (tFirst - 2 >= 0)
						tRand = tFirst - 2;
					else
						tRand = tFirst + 2;
				}

				if (!_check[tFirst])
				{
					_check[tFirst] = true;
					_check[tRand] = true;
					CreateNewBlock((int)GlobalDefines.g_BlockKind.HIDE, tFirst, 0, (int)stage * 2);
					CreateNewBlock((int)GlobalDefines.g_BlockKind.HIDE, tRand, 0, (int)stage * 2);

					nowWaveStep = 1;
				}
				break;

			case 3:	// Heavy X2
				// Drawn from 0 to the column count minus 2, so tFirst + 1 stays inside the row.
				tFirst = Random.Range(0, GlobalDefines.g_BlockCountPerLine - 1);

				if (!_check[tFirst])
				{
					_check[tFirst] = true;
					_check[tFirst + 1] = true;
					// One CLOUD block covers two columns. Both flags are set, but only the left
					// column is passed in.
					CreateNewBlock((int)GlobalDefines.g_BlockKind.CLOUD, tFirst, 0, (int)stage * 2);

					nowWaveStep = 1;
				}

				// Fills the rest with _count - 2 ordinary blocks, because the CLOUD takes the
				// place of two of the _count.
				for (int i = 0; i < _count - 2; i++)
				{
					tFirst = Random.Range(0, GlobalDefines.g_BlockCountPerLine);
					int		tkind = Random.Range(0, 5) / 4;
			
					if (!_check[tFirst])
					{
						_check[tFirst] = true;
						CreateNewBlock(tkind, tFirst, 0, (int)stage);
					}
					else
						i--;
				}
				break;

			case 2:	// Fish X2

				tFirst = Random.Range(0, GlobalDefines.g_BlockCountPerLine);
				tTrue = false;
				tRand = 0;

				for (int i = 0; i < 5; i++)
				{
					tRand = Random.Range(0, GlobalDefines.g_BlockCountPerLine);
					if (tRand - tFirst >= 2 || tRand - tFirst <= -2)
					{
						tTrue = true;
						break;
					}
				}
				
				if (!tTrue)
				{
					if (tFirst - 2 >= 0)
						tRand = tFirst - 2;
					else
						tRand = tFirst + 2;
				}
				
				if (!_check[tFirst])
				{
					_check[tFirst] = true;
					_check[tRand] = true;
					CreateNewBlock((int)GlobalDefines.g_BlockKind.HIDE, tFirst, 0, (int)stage * 2);
					CreateNewBlock((int)GlobalDefines.g_BlockKind.HIDE, tRand, 0, (int)stage * 2);
					
					nowWaveStep = 1;
				}
				break;
			
			case 4:	// Phantom X2
				// Only one column is claimed here, so _count - 1 ordinary blocks follow.
				tFirst = Random.Range(0, GlobalDefines.g_BlockCountPerLine - 1);
				
				if (!_check[tFirst])
				{
					_check[tFirst] = true;
					CreateNewBlock((int)GlobalDefines.g_BlockKind.MIRROR, tFirst, 0, (int)stage * 2);
					
					nowWaveStep = 1;
				}
				
				for (int i = 0; i < _count - 1; i++)
				{
					tFirst = Random.Range(0, GlobalDefines.g_BlockCountPerLine);
					int		tkind = Random.Range(0, 5) / 4;
					
					if (!_check[tFirst])
					{
						_check[tFirst] = true;
						CreateNewBlock(tkind, tFirst, 0, (int)stage);
					}
					else
						i--;
				}
				break;
		}
	}

	/// <summary>
	/// The boss is a METAL block of strength stage * 4, placed in row 1 instead of the spawn row.
	/// It claims columns tFirst and tFirst + 1, and the draw stops one short of the last column so
	/// both stay in the row. No ordinary blocks are placed in a boss wave, while the adder and item
	/// still take free columns afterwards.
	/// </summary>
	private void CreateWave_SpecialBoss(int _count, ref bool[] _check)
	{
		int		tFirst = Random.Range(0, GlobalDefines.g_BlockCountPerLine - 1);
		
		
		_check[tFirst] = true;
		_check[tFirst + 1] = true;
		CreateNewBlock((int)GlobalDefines.g_BlockKind.METAL, tFirst, 1, (int)stage * 4);

		nowWaveStep = 1;
	}

	/// <summary>
	/// Tries five random columns first. If all of them were taken, it scans from the left end or
	/// from the right end with equal chance and takes the first free column. A full row gets no
	/// adder.
	/// </summary>
	private void CreateWave_Adder(ref bool[] _check)
	{
		bool	tCreate = false;

		for (int i = 0; i < 5; i++)
		{
			int		tnum = Random.Range(0, GlobalDefines.g_BlockCountPerLine);

			if (!_check[tnum])
			{
				_check[tnum] = true;
				tCreate = true;
				CreateNewAdder(tnum, 0);
				break;
			}
		}

		if (!tCreate)
		{
			int tnum = Random.Range(0, 2);
			if (tnum == 0)
			{
				for (int i = 0; i < GlobalDefines.g_BlockCountPerLine; i++)
				{
					if (!_check[i])
					{
						_check[i] = true;
						tCreate = true;
						CreateNewAdder(i, 0);
						break;
					}
				}
			}
			else
			{
				for (int i = GlobalDefines.g_BlockCountPerLine - 1; i >= 0; i--)
				{
					if (!_check[i])
					{
						_check[i] = true;
						tCreate = true;
						CreateNewAdder(i, 0);
						break;
					}
				}
			}

		}
	}
	
	/// <summary>
	/// An item spawns with a percent chance of g_FieldItemChance plus 5 per drop_item upgrade
	/// level, so level 2 adds 10. tItemKind is drawn from 1 up to END - 1.
	/// </summary>
	private void CreateWave_Item(ref bool[] _check)
	{
		float		tRand = Random.Range(0f, 100f);

		if (tRand < GlobalDefines.g_FieldItemChance + Singleton<PlayerManager>.Instance.UpgradeLevel[(int)E_Upgrade.drop_item] * 5)
		{
			bool		tRandomItem = false;
			int			tItemKind = Random.Range(1, (int)GlobalDefines.g_FieldItem.END);

			// When the roll falls inside the upgrade's share, DEAD is rerolled up to 5 times. So
			// upgraded drops rarely give DEAD.
			if (tRand < (Singleton<PlayerManager>.Instance.UpgradeLevel[(int)E_Upgrade.drop_item] * 5))
			{
				for (int i = 0; i < 5; i++)
				{
					// Reroll the quest item
					if (tItemKind != (int)GlobalDefines.g_FieldItem.DEAD)
						break;
					tItemKind = Random.Range(1, (int)GlobalDefines.g_FieldItem.END);
				}
			}
			
			// First...
			for (int i = 0; i < 5; i++)
			{
				// Five random column tries come first, then a left-to-right scan; a full row
				// leaves the item out.
				int		tnum = Random.Range(0, GlobalDefines.g_BlockCountPerLine);
				if (!_check[tnum])
				{
					_check[tnum] = true;
					tRandomItem = true;
					Singleton<FieldItemManager>.Instance.CreateNewHolder(tItemKind, tnum, 0);
					break;
				}
			}
			
			if (!tRandomItem)
			{
				// Second
				for (int i = 0; i < GlobalDefines.g_BlockCountPerLine; i++)
				{
					if (!_check[i])
					{
						_check[i] = true;
						tRandomItem = true;
						Singleton<FieldItemManager>.Instance.CreateNewHolder(tItemKind, i, 0);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// The three overloads spawn the same unpooled boomSample effect, one unit toward the camera
	/// side on z. This one copies a block holder's position.
	/// </summary>
	public void MakeNewBoom(BlockHolder _holder)
	{
		GameObject	mainHolder = null;
		mainHolder = Instantiate(boomSample);
		
		mainHolder.transform.parent = blockParent;
		mainHolder.transform.localScale = Vector3.one;
		mainHolder.transform.localPosition = _holder.transform.localPosition - new Vector3(0, 0, 1);
		mainHolder.name = "Boom_" + adderCont.Count;
	}
	
	/// <summary>
	/// Uses the position of the Block's parent transform.
	/// </summary>
	public void MakeNewBoom(Block _block)
	{
		GameObject	mainHolder = null;
		mainHolder = Instantiate(boomSample);
		
		mainHolder.transform.parent = blockParent;
		mainHolder.transform.localScale = Vector3.one;
		mainHolder.transform.localPosition = _block.transform.parent.localPosition - new Vector3(0, 0, 1);
		mainHolder.name = "Boom_" + adderCont.Count;
	}

	/// <summary>
	/// Converts a grid cell to local space the same way CreateNewBlock does.
	/// </summary>
	public void MakeNewBoom(int _xPoint, int _yPoint)
	{
		GameObject	mainHolder = null;
		mainHolder = Instantiate(boomSample);

		mainHolder.transform.parent = blockParent;
		mainHolder.transform.localScale = Vector3.one;
		mainHolder.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + _xPoint * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + _yPoint * GlobalDefines.g_BlockTermY) - new Vector3(0, 0, 1);
		mainHolder.name = "Boom_" + adderCont.Count;
	}

	/// <summary>
	/// Gathers every active block, adder and field item, then visits rows from g_EndLine back to 0
	/// and moves each holder on that row by _count. Rows nearer the end line move first. A holder
	/// whose mapY lies outside 0..g_EndLine is not moved.
	/// </summary>
	public void WaveBlocks(int _count = 1)
	{
		List<MapHolder>	tHolders = new List<MapHolder>();

		for (int i = 0; i < blockCont.Count; i++)
			if (blockCont[i].gameObject.activeInHierarchy)
				tHolders.Add(blockCont[i]);

		for (int i = 0; i < adderCont.Count; i++)
			if (adderCont[i].gameObject.activeInHierarchy)
				tHolders.Add(adderCont[i]);

		List<ItemHolder> tItems = Singleton<FieldItemManager>.Instance.itemCont;
		for (int i = 0; i < tItems.Count; i++)
			if (tItems[i].gameObject.activeInHierarchy)
				tHolders.Add(tItems[i]);


		for (int j = GlobalDefines.g_EndLine; j >= 0; j--)
		{
			for (int i = 0; i < tHolders.Count; i++)
			{
				if (tHolders[i].mapY == j)
					tHolders[i].MovePos(0, _count);
			}
		}
	}

	/// <summary>
	/// Scans the whole grid and clears every cell that refers to the holder, so a holder stored in
	/// several cells is removed from all of them.
	/// </summary>
	public void BlockMapRemove(MapHolder _holder)
	{
		for (int i = 0; i < GlobalDefines.g_BlockCountPerLine; i++)
		{
			for (int j = 0; j < GlobalDefines.g_BlockMapHeight; j++)
			{
				if (blockMap[i, j] == (_holder))
				{
					blockMap[i, j] = null;
				}
			}
		}
	}

	/// <summary>
	/// Writes the holder at its own mapX and mapY only when that cell is empty; an occupied cell is
	/// left as it is and only logged.
	/// </summary>
	public void BlockMapAdd(MapHolder _holder)
	{
		if (blockMap[_holder.mapX, _holder.mapY] != null)
		{
			Debug.Log("Something overrapped");
			return;
		}
		blockMap[_holder.mapX, _holder.mapY] = _holder;
	}

	/// <summary>
	/// Clears one cell offset from the holder's position, and only while that cell still points to
	/// this holder, so a cell already taken over by another holder is kept.
	/// </summary>
	public void BlockMapRemove(MapHolder _holder, int _addX, int _addY)
	{
		if (blockMap[_holder.mapX + _addX, _holder.mapY + _addY] == _holder)
		{
			blockMap[_holder.mapX + _addX, _holder.mapY + _addY] = null;
		}
	}

	/// <summary>
	/// Counts BLOCK-kind holders on the row just before g_EndLine and returns true when at least
	/// _count columns hold one; with _count 1, any single block there is enough. Before GameStart
	/// the grid is null and the result is false.
	/// </summary>
	public bool DangerousCheck(int _count)
	{
		// Check if glood is block... or not
		if (blockMap == null)
			return false;
		
		int		tDngr = 0;

		for (int i = 0; i < GlobalDefines.g_BlockCountPerLine; i++)
		{
			if (blockMap[i, GlobalDefines.g_EndLine - 1] != null && blockMap[i, GlobalDefines.g_EndLine - 1].holderKind == (int)GlobalDefines.g_HolderKind.BLOCK)
				tDngr++;
		}

		return tDngr >= _count;
	}

	/// <summary>
	/// Collapses every BLOCK-kind holder on the row that DangerousCheck reads, then records one SOS
	/// quest step and saves.
	/// </summary>
	public void RescueOneTime()
	{
		MapHolder	tHolder = null;
		for (int i = 0; i < GlobalDefines.g_BlockCountPerLine; i++)
		{
			tHolder = blockMap[i, GlobalDefines.g_EndLine - 1];
			if (tHolder != null && tHolder.holderKind == (int)GlobalDefines.g_HolderKind.BLOCK)
			{
				BlockHolder	tRescuer = tHolder.GetComponent<BlockHolder>();
				if (tRescuer != null)
					tRescuer.block.CollapseSelf();
			}
		}

		Singleton<QuestManager>.Instance.RenewProgress((int)GlobalDefines.g_QuestType.SOS, 1);
		Singleton<DataManager>.Instance.Save_userdata();
	}

	/// <summary>
	/// Allocates a new empty grid, resets stage and the concept state, and destroys every pooled
	/// block and adder object along with their lists. Bells, field items, prevWaveConcept and
	/// playing are left as they are.
	/// </summary>
	public void GameOver()
	{
		blockMap = new MapHolder[GlobalDefines.g_BlockCountPerLine, GlobalDefines.g_BlockMapHeight];
		nowWaveConcept = 0;
		nowWaveCount = 0;
		nextWaveConcept = 0;
		nextBlockType = 0;
		stage = 0;

		for (int i = 0; i < blockCont.Count; i++)
			Destroy(blockCont[i].gameObject);
		blockCont.Clear();

		for (int i = 0; i < adderCont.Count; i++)
			Destroy(adderCont[i].gameObject);
		adderCont.Clear();
	}

	// Erase Line effection
	public void EraseLine(int _kind, int _xPoint, int _yPoint, int _power)
	{
		// Kind 1 hits row _yPoint, kind 2 hits column _xPoint and kind 3 hits both; any other kind
		// does nothing. Each active BLOCK holder hit takes _power times (1 + event_power level),
		// so power 3 at level 2 gives 3 + 2 * 3 = 9. In kind 3 both loops visit the crossing cell,
		// and it is hit again only if it is still active.
		switch (_kind)
		{
		case 1: // _yPoint X
			for (int i = 0; i < GlobalDefines.g_BlockCountPerLine; i++)
			{
				if (blockMap[i, _yPoint] != null && blockMap[i, _yPoint].holderKind == (int)GlobalDefines.g_HolderKind.BLOCK
					&& blockMap[i, _yPoint].gameObject.activeInHierarchy)
				{
					BlockHolder	th = blockMap[i, _yPoint].GetComponent<BlockHolder>();
					th.block.CollapseSelf(_power + Singleton<PlayerManager>.Instance.UpgradeLevel[(int)E_Upgrade.event_power] * _power);
				}
			}
			CreateBeamX(_yPoint);
			break;
		case 2: // _xPoint Y
			for (int i = 0; i < GlobalDefines.g_BlockMapHeight; i++)
			{
				if (blockMap[_xPoint, i] != null && blockMap[_xPoint, i].holderKind == (int)GlobalDefines.g_HolderKind.BLOCK
					&& blockMap[_xPoint, i].gameObject.activeInHierarchy)
				{
					BlockHolder	th = blockMap[_xPoint, i].GetComponent<BlockHolder>();
					th.block.CollapseSelf(_power + Singleton<PlayerManager>.Instance.UpgradeLevel[(int)E_Upgrade.event_power] * _power);
				}
			}
			CreateBeamY(_xPoint);
			break;
		case 3: // _yPoint & _xPoint X Y
			for (int i = 0; i < GlobalDefines.g_BlockCountPerLine; i++)
			{
				if (blockMap[i, _yPoint] != null && blockMap[i, _yPoint].holderKind == (int)GlobalDefines.g_HolderKind.BLOCK
					&& blockMap[i, _yPoint].gameObject.activeInHierarchy)
				{
					BlockHolder	th = blockMap[i, _yPoint].GetComponent<BlockHolder>();
					th.block.CollapseSelf(_power + Singleton<PlayerManager>.Instance.UpgradeLevel[(int)E_Upgrade.event_power] * _power);
				}
			}
			
			for (int i = 0; i < GlobalDefines.g_BlockMapHeight; i++)
			{
				if (blockMap[_xPoint, i] != null && blockMap[_xPoint, i].holderKind == (int)GlobalDefines.g_HolderKind.BLOCK
					&& blockMap[_xPoint, i].gameObject.activeInHierarchy)
				{
					BlockHolder	th = blockMap[_xPoint, i].GetComponent<BlockHolder>();
					th.block.CollapseSelf(_power + Singleton<PlayerManager>.Instance.UpgradeLevel[(int)E_Upgrade.event_power] * _power);
				}
			}
			CreateBeamX(_yPoint);
			CreateBeamY(_xPoint);
			break;
			
		default:
			break;
		}
	}
	
	// Special Event
	public void BreakBlockRandom(int _count)
	{
		// Collapses _count active blocks: first the one with the largest mapY, then _count - 1
		// picked at random from the rest. When _count is at least the number of active blocks,
		// BreakBlockAll runs instead; three blocks with _count 3 take that path.
		int tBiggest = 0;
		BlockHolder	tb = null;
		List<BlockHolder>	tbl = new List<BlockHolder>();
		for (int i = 0; i < blockCont.Count; i++)
		{
			if (blockCont[i].gameObject.activeInHierarchy)
			{
				tbl.Add(blockCont[i]);
				if (blockCont[i].mapY > tBiggest)
				{
					tBiggest = blockCont[i].mapY;
					tb = blockCont[i];
				}
			}
		}
		
		if (tbl.Count <= _count)
		{
			BreakBlockAll();
		}
		else
		{
			tbl.Remove(tb);
			tb.block.CollapseSelf();
			for (int i = 0; i < _count - 1; i++)
			{
				// Each pick is removed from tbl, so no block is chosen twice.
				int tRand = Random.Range(0, tbl.Count);
				tbl[tRand].block.CollapseSelf();
				tbl.RemoveAt(tRand);
			}
		}
	}

	/// <summary>
	/// Active blocks are gathered into a separate list before any of them collapse, and the turn is
	/// then handed on through NuSponRoutine.
	/// </summary>
	public void BreakBlockAll()
	{
		List<BlockHolder>	tbl = new List<BlockHolder>();
		for (int i = 0; i < blockCont.Count; i++)
			if (blockCont[i].gameObject.activeInHierarchy)
				tbl.Add(blockCont[i]);
		
		for (int i = 0; i < tbl.Count; i++)
			tbl[i].block.CollapseSelf();

		// The state is set to OVER (the turn change) at once, so input waits during the 1 second respawn below.
		Singleton<BallManager>.Instance.gameState = (int)GlobalDefines.g_GameState.OVER;
		StartCoroutine(NuSponRoutine());
	}

	// Wait 0.5 and Stop, And wait more 0.5 sec for New Ball
	IEnumerator NuSponRoutine()
	{
		// NextTurn runs half a second in. The state is forced back to OVER right after it, so
		// input stays blocked until the last 0.5 seconds pass and WAIT is set.
		yield return new WaitForSeconds(0.5f);
		Singleton<BallManager>.Instance.NextTurn();
		Singleton<BallManager>.Instance.gameState = (int)GlobalDefines.g_GameState.OVER;
		yield return new WaitForSeconds(0.5f);
		Singleton<BallManager>.Instance.gameState = (int)GlobalDefines.g_GameState.WAIT;
	}
	
	/// <summary>
	/// Returns while any block is still active. The first call that finds none spawns the clear
	/// effect, adds one ALL_CLEAR quest step and gives 5 stars. rewarded then blocks repeats until
	/// CreateWave clears it for the next wave.
	/// </summary>
	public void AllClearCheck()
	{
		if (rewarded)
			return;

		for (int i = 0; i < blockCont.Count; i++)
		{
			if (blockCont[i].gameObject.activeInHierarchy)
			{
				return;
			}
		}

		rewarded = true;

		GameObject	tEffect = Instantiate(clearEffect);

		tEffect.transform.parent = blockParent;
		tEffect.transform.localScale = new Vector3(0.0f, 0.0f);
		tEffect.transform.localPosition = new Vector3(0.0f, 0.0f);
		tEffect.name = "Awesome";
		tEffect.SetActive(true);
		Singleton<QuestManager>.Instance.RenewProgress((int)GlobalDefines.g_QuestType.ALL_CLEAR, 1);
		Singleton<PlayerManager>.Instance.AddStar(5);
	}

	// Item Events
	public void BreakHorizonLine(int _start, int _end)
	{
		// Collapses active blocks whose mapY lies in _start.._end inclusive. Adders in that range
		// are deactivated, and each one adds one to BallIngre and refreshes its label. Field items
		// in the range are passed on to FieldItemManager.
		for (int i = 0; i < blockCont.Count; i++)
		{
			if (blockCont[i].gameObject.activeInHierarchy)
			{
				if (_start <= blockCont[i].mapY && blockCont[i].mapY <= _end)
				{
					blockCont[i].block.CollapseSelf();
				}
			}
		}
		
		for (int i = 0; i < adderCont.Count; i++)
		{
			if (adderCont[i].gameObject.activeInHierarchy)
			{
				if (_start <= adderCont[i].mapY && adderCont[i].mapY <= _end)
				{
					adderCont[i].gameObject.SetActive(false);
					Singleton<BallManager>.Instance.BallIngre++;
					Singleton<BallManager>.Instance.IngreLabelRefresh();
				}
			}
		}
		
		Singleton<FieldItemManager>.Instance.BreakHorizonLine(_start, _end);
	}
	
	public void BreakRollUp(int _count)
	{
		// When no active block lies beyond row _count, the whole board is broken through
		// BreakBlockAll. Otherwise rows 1 to _count are cleared and every remaining block, adder
		// and field item moves back by _count rows. With _count 2, rows 1 and 2 are cleared and a
		// block on row 5 moves to row 3. The board is saved afterwards.
		bool	tNoBlock = true;
		
		for (int i = 0; i < blockCont.Count; i++)
		{
			if (blockCont[i].gameObject.activeInHierarchy && blockCont[i].mapY > _count)
			{
				tNoBlock = false;
				break;
			}
		}
		
		if (tNoBlock)
		{
			BreakBlockAll();
			return;
		}
		BreakHorizonLine(1, _count);
		
		for (int i = 0; i < blockCont.Count; i++)
		{
			if (blockCont[i].gameObject.activeInHierarchy)
			{
				blockCont[i].MovePos(0, -_count);
			}
		}
		
		for (int i = 0; i < adderCont.Count; i++)
		{
			if (adderCont[i].gameObject.activeInHierarchy)
			{
				adderCont[i].MovePos(0, -_count);
			}
		}

		Singleton<FieldItemManager>.Instance.WaveItems(0, -_count);
		Singleton<DataManager>.Instance.Save_userdata();
	}
	
	// Effection //
	public void CreateBeamX(int _point)
	{
		// A horizontal beam at the y of grid row _point, centred at x 0.
		GameObject tBeam = Instantiate(beamSample);
		tBeam.transform.parent = blockParent;
		tBeam.transform.localScale = new Vector3(720f, 0f);
		tBeam.transform.localPosition = new Vector3(0f, GlobalDefines.g_BlockStartY + _point * GlobalDefines.g_BlockTermY);
		tBeam.name = "BeamX";
	}
	public void CreateBeamY(int _point)
	{
		// The same beam, turned 90 degrees on z, so it runs vertically through column _point.
		GameObject tBeam = Instantiate(beamSample);
		tBeam.transform.parent = blockParent;
		tBeam.transform.localScale = new Vector3(926f, 0f);
		tBeam.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		tBeam.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + _point * GlobalDefines.g_BlockTermX, 0f);
		tBeam.name = "BeamY";
	}
	public void CreateStarEffect(int _xPoint , int _yPoint)
	{
		// Uses the vertical beam shape but centres it on a single grid cell.
		GameObject tBeam = Instantiate(beamSample);
		tBeam.transform.parent = blockParent;
		tBeam.transform.localScale = new Vector3(926f, 0f);
		tBeam.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		tBeam.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + _xPoint * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + _yPoint * GlobalDefines.g_BlockTermY);
		tBeam.name = "StarEffect";
	}

	// Saving and Loading
	public void SaveUserdata(ref UserData _data)
	{
		// Flattens the board into two [column, row] tables. tGlood holds the strength, where 0
		// means an empty cell. tKind says what sits there: block kind + 1 for a block, 0 for an
		// adder and minus the item kind for a field item. Adders and items are stored with
		// strength 1 and only in cells no block claimed, so a block wins a shared cell.
		int[,]	tGlood = new int[GlobalDefines.g_BlockCountPerLine, GlobalDefines.g_BlockMapHeight];
		int[,]	tKind = new int[GlobalDefines.g_BlockCountPerLine, GlobalDefines.g_BlockMapHeight];

		// The eighteen per-row arrays are allocated together, and only when the first one is
		// missing or empty.
		if (_data.mapBlockGlood1 == null || _data.mapBlockGlood1.Length == 0)
		{
			_data.mapBlockGlood1 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockGlood2 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockGlood3 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockGlood4 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockGlood5 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockGlood6 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockGlood7 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockGlood8 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockGlood9 = new int[GlobalDefines.g_BlockCountPerLine];

			_data.mapBlockKind1 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockKind2 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockKind3 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockKind4 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockKind5 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockKind6 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockKind7 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockKind8 = new int[GlobalDefines.g_BlockCountPerLine];
			_data.mapBlockKind9 = new int[GlobalDefines.g_BlockCountPerLine];
		}

		for (int i = 0; i < blockCont.Count; i++)
		{
			if (blockCont[i].gameObject.activeInHierarchy)
			{
				tGlood[blockCont[i].mapX, blockCont[i].mapY] = blockCont[i].Glood;
				tKind[blockCont[i].mapX, blockCont[i].mapY] = blockCont[i].kind + 1;
			}
		}

		for (int i = 0; i < adderCont.Count; i++)
		{
			if (adderCont[i].gameObject.activeInHierarchy)
				if (tGlood[adderCont[i].mapX, adderCont[i].mapY] == 0)
				{
					tGlood[adderCont[i].mapX, adderCont[i].mapY] = 1;
					tKind[adderCont[i].mapX, adderCont[i].mapY] = 0;
				}
		}
		
		for (int i = 0; i < Singleton<FieldItemManager>.Instance.itemCont.Count; i++)
		{
			if (Singleton<FieldItemManager>.Instance.itemCont[i].gameObject.activeInHierarchy)
				if (tGlood[Singleton<FieldItemManager>.Instance.itemCont[i].mapX, Singleton<FieldItemManager>.Instance.itemCont[i].mapY] == 0)
				{
					tGlood[Singleton<FieldItemManager>.Instance.itemCont[i].mapX, Singleton<FieldItemManager>.Instance.itemCont[i].mapY] = 1;
					tKind[Singleton<FieldItemManager>.Instance.itemCont[i].mapX, Singleton<FieldItemManager>.Instance.itemCont[i].mapY] = -Singleton<FieldItemManager>.Instance.itemCont[i].kind;
				}
		}
		
		// Rows 0 to 8 are copied into the nine arrays, one row each, which needs g_BlockMapHeight
		// of at least 9; rows past 8 are not stored.
		for (int i = 0; i < GlobalDefines.g_BlockCountPerLine; i++)
		{
			_data.mapBlockGlood1[i] = tGlood[i, 0];
			_data.mapBlockGlood2[i] = tGlood[i, 1];
			_data.mapBlockGlood3[i] = tGlood[i, 2];
			_data.mapBlockGlood4[i] = tGlood[i, 3];
			_data.mapBlockGlood5[i] = tGlood[i, 4];
			_data.mapBlockGlood6[i] = tGlood[i, 5];
			_data.mapBlockGlood7[i] = tGlood[i, 6];
			_data.mapBlockGlood8[i] = tGlood[i, 7];
			_data.mapBlockGlood9[i] = tGlood[i, 8];

			_data.mapBlockKind1[i] = tKind[i, 0];
			_data.mapBlockKind2[i] = tKind[i, 1];
			_data.mapBlockKind3[i] = tKind[i, 2];
			_data.mapBlockKind4[i] = tKind[i, 3];
			_data.mapBlockKind5[i] = tKind[i, 4];
			_data.mapBlockKind6[i] = tKind[i, 5];
			_data.mapBlockKind7[i] = tKind[i, 6];
			_data.mapBlockKind8[i] = tKind[i, 7];
			_data.mapBlockKind9[i] = tKind[i, 8];
		}

		// The stage is kept outside the arrays, as text under the "Stage" key that LoadUserdata
		// reads back.
		Net_ST.I.SAVETEXT("Stage", stage.ToString());
	}

	public void LoadUserdata(UserData _data)
	{
		// Reverses SaveUserdata. The nine row arrays fill [column, row] tables, and each cell with
		// nonzero strength is rebuilt by the sign of its kind: positive as block kind - 1, zero as
		// an adder, negative as field item kind. For example, glood 12 with kind 3 recreates a
		// kind 2 block of strength 12.
		int[,]	tGlood = new int[GlobalDefines.g_BlockCountPerLine, GlobalDefines.g_BlockMapHeight];
		int[,]	tKind = new int[GlobalDefines.g_BlockCountPerLine, GlobalDefines.g_BlockMapHeight];

		for (int i = 0; i < GlobalDefines.g_BlockCountPerLine; i++)
		{
			tGlood[i, 0] = _data.mapBlockGlood1[i];
			tGlood[i, 1] = _data.mapBlockGlood2[i];
			tGlood[i, 2] = _data.mapBlockGlood3[i];
			tGlood[i, 3] = _data.mapBlockGlood4[i];
			tGlood[i, 4] = _data.mapBlockGlood5[i];
			tGlood[i, 5] = _data.mapBlockGlood6[i];
			tGlood[i, 6] = _data.mapBlockGlood7[i];
			tGlood[i, 7] = _data.mapBlockGlood8[i];
			tGlood[i, 8] = _data.mapBlockGlood9[i];

			tKind[i, 0] = _data.mapBlockKind1[i];
			tKind[i, 1] = _data.mapBlockKind2[i];
			tKind[i, 2] = _data.mapBlockKind3[i];
			tKind[i, 3] = _data.mapBlockKind4[i];
			tKind[i, 4] = _data.mapBlockKind5[i];
			tKind[i, 5] = _data.mapBlockKind6[i];
			tKind[i, 6] = _data.mapBlockKind7[i];
			tKind[i, 7] = _data.mapBlockKind8[i];
			tKind[i, 8] = _data.mapBlockKind9[i];
		}
		
		string tst = Net_ST.I.LOADTEXT("Stage", "0");
		// int.Parse throws on text that is not a whole number. A stage of 0 starts a new game
		// instead of rebuilding the board.
		stage = int.Parse(tst);
		if (stage == 0)
		{
			Singleton<BallManager>.Instance.MakeNewGame();
		}
		else
		{
			scoreText.text = stage.ToString();
			for (int i = 0; i < GlobalDefines.g_BlockCountPerLine; i++)
			{
				for (int j = 0; j < GlobalDefines.g_BlockMapHeight; j++)
				{
					if (tGlood[i, j] != 0)
					{
						if (tKind[i, j] > 0)
						{
							CreateNewBlock(tKind[i, j] - 1, i, j, tGlood[i, j], false);
							// A block on the last grid row ends the load and starts a new game
							// instead; the columns not yet visited are skipped.
							if (j == GlobalDefines.g_BlockMapHeight - 1)
							{
								Singleton<BallManager>.Instance.MakeNewGame();
								return;
							}
						}
						else if (tKind[i, j] == 0)
							CreateNewAdder(i, j);
						else if (tKind[i, j] < 0)
							Singleton<FieldItemManager>.Instance.CreateNewHolder(-tKind[i, j], i, j);
					}
				}
			}
		}
	}

	/// <summary>
	/// Plays one of blockBells through the bell pool. The first inactive player is reused; while
	/// fewer than 10 exist, a new one is cloned; otherwise the player with the lowest stopTimer is
	/// cut off and reused. Only timers below 7 qualify, so when every player reads 7 or more the
	/// sound is dropped.
	/// </summary>
	public void RingBell(int _bellType)
	{
		// Out-of-range bell types are clamped to the clip list: with 8 clips, 12 plays clip 7 and
		// -1 plays clip 0.
		int		tBell = Mathf.Clamp(_bellType, 0, blockBells.Length - 1);
		
		bool			tMadeNew = false;
		GameObject		tCreateHolder = null;
		BellDisableer	tBellHolder = null;
		
		for (int i = 0; i < bellCont.Count; i++)
		{
			if (!bellCont[i].gameObject.activeInHierarchy)
			{
				tCreateHolder = bellCont[i].gameObject;
				tBellHolder = bellCont[i];
				tMadeNew = true;
				break;
			}
		}
		
		if (!tMadeNew)
		{
			if (bellCont.Count < 10)
			{
				tCreateHolder = Instantiate(bellSample);
				tCreateHolder.transform.parent = blockParent;
				tCreateHolder.transform.localScale = Vector3.one;
				tCreateHolder.transform.localPosition = Vector3.zero;
				tCreateHolder.name = "Bells_" + bellCont.Count;
				tBellHolder = tCreateHolder.GetComponent<BellDisableer>();
				bellCont.Add(tBellHolder);
			}
			else
			{
				float	tMinTimer = 7f;
				int		tMinIndex = -1;
				for (int i = 0; i < bellCont.Count; i++)
				{
					if (tMinTimer > bellCont[i].stopTimer)
					{
						tMinTimer = bellCont[i].stopTimer;
						tMinIndex = i;
					}
				}
				
				if (tMinIndex != -1)
				{
					tCreateHolder = bellCont[tMinIndex].gameObject;
					tBellHolder = bellCont[tMinIndex];
					tBellHolder.sound.Stop();
				}
			}
		}
		
		if (tBellHolder != null)
		{
			tBellHolder.sound.clip = blockBells[tBell];
			tBellHolder.Play();
		}
	}

	/// <summary>
	/// Uses the same pooling as the overload above, but plays the given clip as it is.
	/// </summary>
	public void RingBell(AudioClip _outSound)
	{
		bool			tMadeNew = false;
		GameObject		tCreateHolder = null;
		BellDisableer	tBellHolder = null;
		
		for (int i = 0; i < bellCont.Count; i++)
		{
			if (!bellCont[i].gameObject.activeInHierarchy)
			{
				tCreateHolder = bellCont[i].gameObject;
				tBellHolder = bellCont[i];
				tMadeNew = true;
				break;
			}
		}
		
		if (!tMadeNew)
		{
			if (bellCont.Count < 10)
			{
				tCreateHolder = Instantiate(bellSample);
				tCreateHolder.transform.parent = blockParent;
				tCreateHolder.transform.localScale = Vector3.one;
				tCreateHolder.transform.localPosition = Vector3.zero;
				tCreateHolder.name = "Bells_" + bellCont.Count;
				tBellHolder = tCreateHolder.GetComponent<BellDisableer>();
				bellCont.Add(tBellHolder);
			}
			else
			{
				float	tMinTimer = 7f;
				int		tMinIndex = -1;
				for (int i = 0; i < bellCont.Count; i++)
				{
					if (tMinTimer > bellCont[i].stopTimer)
					{
						tMinTimer = bellCont[i].stopTimer;
						tMinIndex = i;
					}
				}
				
				if (tMinIndex != -1)
				{
					tCreateHolder = bellCont[tMinIndex].gameObject;
					tBellHolder = bellCont[tMinIndex];
					tBellHolder.sound.Stop();
				}
			}
		}
		
		if (tBellHolder != null)
		{
			tBellHolder.sound.clip = _outSound;
			tBellHolder.Play();
		}
	}
}
