/*
 * Builds a block on the map from its kind and tracks its hit points as Glood, with a number label.
 * The setter snaps the label to a new value, while AddGlood lets Update count toward it one step
 * per frame. Init creates the block, fills the holder's fields and runs block.Init before the
 * holder enters BlockManager's blockMap. The row slide runs as a coroutine that ends in
 * block.AfterWave, and BoomServe takes the holder off the map.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Places one block on the map and drives it: owns the hit points, the on-screen counter that
/// counts toward them, and the row slide each wave. The look and behaviour come from the child
/// Block it holds.
/// </summary>
public class BlockHolder : MapHolder
{
	[System.NonSerialized]
	public Block block;
	[System.NonSerialized]
	public int id;

	[System.NonSerialized]
	int glood;
	/// <summary>
	/// Assigning snaps the shown count to the new value; maxGlood only takes it while maxGlood is
	/// still 0, so setting 12 and then 8 leaves maxGlood at 12.
	/// </summary>
	public int Glood
	{
		get { return glood;}
		set
		{
			glood = value;
			if (maxGlood == 0)
				maxGlood = glood;
			if (gloodLabel != null)
			{
				showGlood = glood;
				gloodLabel.SetNumber(showGlood, imBoss);
			}
			if (block != null)
				block.InitGloodColor();
		}
	}
	public int maxGlood;
	int showGlood;
	public ImageNumber gloodLabel;
	[System.NonSerialized]
	public int kind;

	int gloodLabelsort = 50;
	void Start ()
	{
		if (gloodLabel != null)
		{
			gloodLabel.SetSort(gloodLabelsort);
		}
	}

	public void SetGloodLabelSort(int _sort)
	{
		gloodLabelsort = _sort; 
		gloodLabel.SetSort(gloodLabelsort);
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

	void Update ()
	{
		// Steps the shown count by one per frame toward glood: going from 10 to 7 shows 9, 8 and 7
		// over three frames.
		if (gloodLabel != null && showGlood != glood)
		{
			if (showGlood > glood)
				showGlood--;
			if(showGlood < glood)
				showGlood++;
			gloodLabel.SetNumber(showGlood, imBoss);
		}
	}

	protected override void BeforeWave (int _mapX, int _mapY)
	{
		block.BeforeWave(_mapX, _mapY);
	}

	protected override void OverTrigger ()
	{
		Singleton<BallManager>.Instance.GameOver();
	}

	protected override void MoveVisualize ()
	{
		StartCoroutine(SmoothMoveRoutine());
 	}

	bool isSub;
	BlockHolder boss;

	/// <summary>
	/// Snaps the counter to the old value first so the per-frame count starts from the true number;
	/// glood then changes without the setter, so Update animates it, and only gains raise maxGlood.
	/// </summary>
	public void AddGlood(int _glood)
	{
		if (showGlood != glood)
			showGlood = glood;
		glood += _glood; 
		if (_glood > 0)
			maxGlood += _glood;
	}

	public void BoomServe()
	{
		// A sub holder passes its boss to the boom instead of itself.
		Singleton<BlockManager>.Instance.MakeNewBoom(isSub ? boss : this);
		if (!fakeHolder)
			Singleton<BlockManager>.Instance.BlockMapRemove(this);
		transform.gameObject.SetActive(false);
		Singleton<BlockManager>.Instance.AllClearCheck();
	}

	/// <summary>
	/// Speed is distance over g_WaveTime and the loop runs for g_WaveTime seconds of frame time;
	/// the last frame can land short or past, so the position is snapped to goal before moving is
	/// cleared and block.AfterWave runs.
	/// </summary>
	IEnumerator SmoothMoveRoutine()
	{
		Vector3 goal = new Vector3(GlobalDefines.g_BlockStartX + mapX * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + mapY *GlobalDefines.g_BlockTermY);
		Vector3 direct = goal - transform.localPosition;

		float waveSpeed = direct.magnitude / GlobalDefines.g_WaveTime;
		float rollTime = GlobalDefines.g_WaveTime;
		while (rollTime >0.0f)
		{
			transform.localPosition += direct.normalized * Time.deltaTime * waveSpeed;
			rollTime -= Time.deltaTime;
			yield return null;
		}

		transform.localPosition = goal;
		moving = false;
		block.AfterWave();
 	}

	public void Init(int _kind, int _mapX, int _mapY, int _glood)
	{	
		if (fakeHolder)
			return;
		if (block != null)
			Destroy(block.gameObject);

		GameObject blockObject = null;
		// The TRIFIX kinds (2 to 5) share sample 1, the FISH kinds (14 and up) share sample 8, and
		// kinds 6 to 13 map to samples 2 to 9 (for example ICE, kind 9, uses sample 5).
		if ((int)GlobalDefines.g_BlockKind.TRIFIX_1 <= _kind &&  _kind <= (int)GlobalDefines.g_BlockKind.TRIFIX_4)
		{
			blockObject = Instantiate(Singleton<BlockManager>.Instance.blockSamples[1]);
		}
		else if (_kind >= (int)GlobalDefines.g_BlockKind.FISH_1)
		{
			blockObject = Instantiate(Singleton<BlockManager>.Instance.blockSamples[8]);
		}
		else if (_kind > (int)GlobalDefines.g_BlockKind.TRIFIX_4)
		{
			blockObject = Instantiate(Singleton<BlockManager>.Instance.blockSamples[_kind - 4]);
		}
		else
		{
			blockObject = Instantiate(Singleton<BlockManager>.Instance.blockSamples[_kind]);
		}
		holderKind = (int)GlobalDefines.g_HolderKind.BLOCK;
		blockObject.transform.parent = transform;
		blockObject.transform.localScale = Vector3.one;
		blockObject.transform.localPosition = Vector3.zero;
		blockObject.name = "Block_"+id;
		this.mapX = _mapX;
		this.mapY = _mapY;
		this.kind = _kind;
		this.maxGlood = 0;
		gloodLabel.gameObject.SetActive(true);
		gloodLabel.transform.localPosition = new Vector3(0,0.5f);
		SetGloodLabelSort(50);

		block = blockObject.GetComponent<Block>();
		this.maxGlood = _glood;
		// The backing field is set directly so the setter does not fire before block.Init has
		// run.
		this.glood = _glood;
		
		waveMoved = false;
		block.Init(this);
		Singleton<BlockManager>.Instance.blockMap[mapX,mapY] = this;
		
		if (gloodLabel != null)
		{
			showGlood = _glood;
			gloodLabel.SetNumber(showGlood, imBoss);
		}
		if (block != null)
			block.InitGloodColor();
	}

	/// <summary>
	/// Reuses the Block already under this holder and ties it to a boss holder; it sets no map
	/// position and does not enter blockMap.
	/// </summary>
	public void SubInit(BlockHolder _boss)
	{
		block = GetComponentInChildren<Block>();
		if (gloodLabel != null)
		{
			gloodLabel.SetSort(gloodLabelsort);
		}

		isSub = true;
		boss = _boss;
		block.Init(this);
	}

	public bool imBoss = false;

}
