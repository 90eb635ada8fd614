using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Ball and turn controller. Starts the game once the scene's Support components have handed in
/// their references, turns a drag in the shoot zone into a shot, launches the balls one by one,
/// gathers them when they land, and ends the turn with a new wave.
/// </summary>
public class BallManager : Singleton<BallManager>
{
	/// <summary>
	/// gameState values beyond GlobalDefines.g_GameState; DIE is set while the game is over.
	/// </summary>
	public static class GAME_STATE
	{
		public const int DIE = (int)GlobalDefines.g_GameState.STOP;
	}

	// Scene references, handed in by BallSupport
	public GameObject ballSample;
	public GameObject copyballSample;
	public GameObject bounceballSample;
	public GameObject bcballSample;
	public Transform ballParent;
	public UILabel IngreLabel;
	public GameObject ShootArrow;
	public ArrowLiner ArrowMaker;
	public bool Catapult;
	public int startIngre = 1;
	public GameObject continuePopup;
	public UIWidget BGWidget;
	public ShooterCat Meow;

	public int gameState = (int)GlobalDefines.g_GameState.STOP;
	public int fastMove = 1;
	public int BallIngre = 1;
	public bool multiplyUsed;
	public bool zonePressed;
	public bool shootFreeze;
	public Vector2 mouseStart;
	public Vector2 mouseEnd;

	BallSupport support;
	bool started;
	bool gameOver;

	// the turn
	List<Broker> balls = new List<Broker>();
	int ballPower = 1;
	int launched;
	int returned;
	int copies;
	int copyId;
	bool shooting;
	bool firstDown;
	float shootX;
	float nextShootX;

	// the drag
	bool pressing;
	bool anchored;
	float anchorTimer;
	Vector2 linePoint;

	void Update()
	{
		if (support == null)
		{
			support = FindObjectOfType<BallSupport>();
			started = false;
			if (support == null)
				return;
		}

		if (!started)
		{
			BlockSupport blockSupport = FindObjectOfType<BlockSupport>();
			FieldItemSupport itemSupport = FindObjectOfType<FieldItemSupport>();
			if (support.inited && blockSupport != null && blockSupport.inited && itemSupport != null && itemSupport.inited)
			{
				started = true;
				StartGame();
			}
			return;
		}

		// Double speed runs the whole game at time scale 2.
		if (Time.timeScale != 0 && Time.timeScale != fastMove)
			Time.timeScale = fastMove;

		Aim();

		// A ball that has crawled in flight for too long is sent down; landed balls are triggers.
		for (int i = 0; i < balls.Count; i++)
			if (balls[i] != null && balls[i].stoped && !balls[i].ownCollider.isTrigger && !shootFreeze)
				SkipBall(balls[i]);
	}

	/// <summary>
	/// The start sequence: the managers' GameStart, the saved data, then the upgrade levels, whose
	/// load ends in GameStart1.
	/// </summary>
	void StartGame()
	{
		gameState = (int)GlobalDefines.g_GameState.STOP;
		gameOver = false;
		balls.Clear();
		shooting = false;
		shootFreeze = false;
		ballPower = 1;
		multiplyUsed = false;
		BallIngre = startIngre;
		shootX = 0;
		ShootArrow.SetActive(false);

		Singleton<BlockManager>.Instance.GameStart();
		Singleton<FieldItemManager>.Instance.GameStart();
		Singleton<PlayerManager>.Instance.GameStart();

		Singleton<DataManager>.Instance.Load_userData();
		if (Singleton<DataManager>.Instance.userData != null)
			LoadUserdata(Singleton<DataManager>.Instance.userData);

		Singleton<PlayerManager>.Instance.Off_Load();
	}

	public void GameStart1()
	{
		Singleton<BlockManager>.Instance.GameStart1();
		PlaceCat();
		IngreLabelRefresh();
		if (!gameOver)
			gameState = (int)GlobalDefines.g_GameState.WAIT;
	}

	void PlaceCat()
	{
		Meow.Goal = shootX;
		Meow.transform.localPosition = new Vector3(Meow.Goal, Meow.transform.localPosition.y);
		Meow.Init();
	}

	#region aim and shoot
	/// <summary>The touch in the board's space: the screen widget centred on the origin.</summary>
	Vector2 TouchPoint()
	{
		Vector3 p = Input.mousePosition;
		return new Vector2(p.x - BGWidget.width / 2f, p.y - BGWidget.height / 2f);
	}

	/// <summary>The shot direction of the drag, held at least g_AngleLimit above the floor; zero when too short or downward.</summary>
	Vector2 ShotDirection()
	{
		Vector2 d = Catapult ? mouseStart - mouseEnd : mouseEnd - mouseStart;
		if (d.magnitude < GlobalDefines.g_AnchorFinger || d.y <= 0)
			return Vector2.zero;
		float angle = Vector3.Angle(new Vector3(d.x < 0 ? -1 : 1, 0), d);
		if (angle < GlobalDefines.g_AngleLimit)
		{
			Vector3 flat = new Vector3(d.x < 0 ? -1 : 1, 0);
			return Quaternion.Euler(0, 0, d.x < 0 ? -GlobalDefines.g_AngleLimit : GlobalDefines.g_AngleLimit) * flat;
		}
		return d.normalized;
	}

	void Aim()
	{
		if (gameState != (int)GlobalDefines.g_GameState.WAIT && gameState != (int)GlobalDefines.g_GameState.DRAG)
		{
			pressing = false;
			return;
		}

		Vector2 p = TouchPoint();
		if (Input.GetMouseButtonDown(0) && gameState == (int)GlobalDefines.g_GameState.WAIT && zonePressed)
		{
			pressing = true;
			mouseStart = p;
			mouseEnd = p;
		}
		if (!pressing)
			return;

		if (Input.GetMouseButton(0))
		{
			mouseEnd = p;
			Vector2 dir = ShotDirection();
			if (dir != Vector2.zero)
			{
				gameState = (int)GlobalDefines.g_GameState.DRAG;
				// The line is rebuilt when the aim moves more than g_AnchorFinger; held still for
				// g_AnchorLockTime it is anchored and kept.
				if (!ShootArrow.activeSelf || (p - linePoint).magnitude > GlobalDefines.g_AnchorFinger)
				{
					linePoint = p;
					anchored = false;
					anchorTimer = 0;
					ShootArrow.SetActive(true);
					ShootArrow.transform.position = ballParent.position + new Vector3(shootX, 0);
					ShootArrow.transform.localEulerAngles = new Vector3(0, 0, dir.x > 0 ? -Vector3.Angle(Vector3.up, dir) : Vector3.Angle(Vector3.up, dir));
					ArrowMaker.MakeLine(ShootArrow.transform.position, -dir);
				}
				else if (!anchored && (anchorTimer += Time.deltaTime) > GlobalDefines.g_AnchorLockTime)
				{
					anchored = true;
					ArrowMaker.AnchorLine();
				}
			}
			else
			{
				gameState = (int)GlobalDefines.g_GameState.WAIT;
				ShootArrow.SetActive(false);
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			pressing = false;
			ShootArrow.SetActive(false);
			Vector2 dir = ShotDirection();
			if (gameState == (int)GlobalDefines.g_GameState.DRAG && dir != Vector2.zero)
				StartCoroutine(ShootRoutine(dir));
			else
				gameState = (int)GlobalDefines.g_GameState.WAIT;
		}
	}

	IEnumerator ShootRoutine(Vector2 _dir)
	{
		gameState = (int)GlobalDefines.g_GameState.SHOOT;
		shooting = true;
		firstDown = false;
		launched = 0;
		returned = 0;
		copies = 0;
		copyId = 1;
		nextShootX = shootX;

		int count = BallIngre;
		for (int i = 0; i < count; i++)
		{
			while (shootFreeze)
				yield return null;
			Broker ball = SpawnBall(ballSample, new Vector3(shootX, 0f), _dir * GlobalDefines.g_BallSpeed);
			ball.id = i;
			ball.kind = Broker.g_BallKind.BASE;
			ball.power = ballPower;
			launched++;
			yield return new WaitForSeconds(GlobalDefines.g_BallDelay);
		}
		shooting = false;
		CheckTurnEnd();
	}

	Broker SpawnBall(GameObject _sample, Vector3 _localPos, Vector2 _velocity)
	{
		GameObject obj = Instantiate(_sample);
		obj.transform.parent = ballParent;
		obj.transform.localPosition = _localPos;
		obj.transform.localScale = _sample.transform.localScale;
		obj.SetActive(true);
		Broker ball = obj.GetComponent<Broker>();
		ball.ownCollider.isTrigger = false;
		ball.ownBody.gravityScale = 0f;
		ball.ownBody.velocity = _velocity;
		balls.Add(ball);
		return ball;
	}

	Broker Replace(Broker _src, GameObject _sample, Broker.g_BallKind _kind)
	{
		Broker ball = SpawnBall(_sample, _src.transform.localPosition, _src.ownBody.velocity);
		ball.id = _src.id;
		ball.power = _src.power;
		ball.kind = _kind;
		balls.Remove(_src);
		_src.gameObject.SetActive(false);
		Destroy(_src.gameObject);
		return ball;
	}
	#endregion

	#region balls landing
	public void DownTrigger(Broker _ball)
	{
		// A ball that comes in still flying (a bounce ball's later drop) is landed first.
		if (!_ball.ownCollider.isTrigger)
		{
			_ball.Refresh();
			_ball.transform.localPosition = new Vector3(Mathf.Clamp(_ball.transform.localPosition.x, -343, 343), 0f);
			_ball.ownCollider.isTrigger = true;
		}
		// The first ball down sets the next launch point; the others roll to it.
		if (!firstDown)
		{
			firstDown = true;
			nextShootX = _ball.transform.localPosition.x;
			Meow.Goal = nextShootX;
			DownCallback(_ball);
		}
		else
			_ball.RollToPoint(new Vector3(nextShootX, 0f));
	}

	public void DownCallback(Broker _ball)
	{
		returned++;
		CheckTurnEnd();
	}

	public void CopyDownTrigger()
	{
		copies--;
		CheckTurnEnd();
	}

	/// <summary>Field item DEAD: the ball drops straight to the floor, its shield spent.</summary>
	public void SkipBall(Broker _ball)
	{
		if (_ball is BounceBroker)
			((BounceBroker)_ball).once = true;
		if (_ball is BCBroker)
			((BCBroker)_ball).Once = true;
		_ball.stoped = false;
		_ball.DownTrigger();
	}

	void CheckTurnEnd()
	{
		if (gameOver || shooting || gameState != (int)GlobalDefines.g_GameState.SHOOT)
			return;
		if (returned < launched || copies > 0)
			return;

		for (int i = 0; i < balls.Count; i++)
			if (balls[i] != null)
				Destroy(balls[i].gameObject);
		balls.Clear();
		shootX = nextShootX;
		NextTurn();
	}

	/// <summary>Ends the turn: used items cleared, the next wave moves everything down, then save.</summary>
	public void NextTurn()
	{
		gameState = (int)GlobalDefines.g_GameState.OVER;
		Singleton<FieldItemManager>.Instance.ClearUsedItem();
		ballPower = 1;
		multiplyUsed = false;

		// 2 to 6 blocks: seven columns, one kept for the adder.
		Singleton<BlockManager>.Instance.CreateWave(Random.Range(2, 7));
		if (gameOver)
			return;

		IngreLabelRefresh();
		Singleton<DataManager>.Instance.Save_userdata();
		gameState = (int)GlobalDefines.g_GameState.WAIT;
	}
	#endregion

	#region field items and skills
	public void MakeCopyBall(Broker _src)
	{
		bool bouncy = _src.kind == Broker.g_BallKind.BOUNCE;
		Vector2 v = _src.ownBody.velocity;
		Broker ball = SpawnBall(bouncy ? bcballSample : copyballSample, _src.transform.localPosition, new Vector2(-v.x, v.y));
		ball.kind = bouncy ? Broker.g_BallKind.BOUNCY_COPY : Broker.g_BallKind.COPY;
		ball.id = copyId++;
		ball.power = _src.power;
		ball.ownSprite.color = GlobalDefines.g_CopyBallColor;
		copies++;
	}

	public void MakeBounceBall(Broker _src)
	{
		if (_src.kind == Broker.g_BallKind.COPY)
			Replace(_src, bcballSample, Broker.g_BallKind.BOUNCY_COPY).ownSprite.color = GlobalDefines.g_CopyBallColor;
		else
			Replace(_src, bounceballSample, Broker.g_BallKind.BOUNCE);
	}

	/// <summary>A ball stronger than the block splits: the new ball carries what the block did not take.</summary>
	public void CreateDivideBall(Broker _ball, Collision2D _col, int _glood)
	{
		Broker ball = SpawnBall(_ball.gameObject, _ball.transform.localPosition, Quaternion.Euler(0, 0, 15f) * (Vector3)_ball.ownBody.velocity);
		ball.kind = _ball.kind;
		ball.power = _ball.power - _glood;
		_ball.power = _glood;
		if (ball.kind == Broker.g_BallKind.COPY || ball.kind == Broker.g_BallKind.BOUNCY_COPY)
		{
			ball.id = copyId++;
			copies++;
		}
		else
			launched++;
	}

	/// <summary>Skill DOUBLE: the balls of this turn hit with the given factor.</summary>
	public void MultiplyBallIngre(int _factor)
	{
		ballPower *= _factor;
		multiplyUsed = true;
		for (int i = 0; i < balls.Count; i++)
			if (balls[i] != null)
				balls[i].power *= _factor;
	}

	public void StopAllBall()
	{
		shootFreeze = true;
		for (int i = 0; i < balls.Count; i++)
			if (balls[i] != null)
				balls[i].Freeze();
	}

	public void PlayAllBall()
	{
		shootFreeze = false;
		for (int i = 0; i < balls.Count; i++)
			if (balls[i] != null)
				balls[i].UnFreeze();
	}
	#endregion

	public void IngreLabelRefresh()
	{
		if (IngreLabel != null)
			IngreLabel.text = "x" + BallIngre;
	}

	/// <summary>A block reached the end line: the game stops and the continue offer opens, once.</summary>
	public void GameOver()
	{
		if (gameOver)
			return;
		gameOver = true;
		gameState = GAME_STATE.DIE;
		StopAllBall();
		Singleton<PlayerManager>.Instance.gameOvered = true;
		continuePopup.SetActive(true);
	}

	/// <summary>The continue offer was taken: play goes on from idle.</summary>
	public void Revive()
	{
		gameOver = false;
		shootFreeze = false;
		Singleton<PlayerManager>.Instance.gameOvered = false;
		gameState = (int)GlobalDefines.g_GameState.WAIT;
	}

	public void MakeNewGame()
	{
		for (int i = 0; i < balls.Count; i++)
			if (balls[i] != null)
				Destroy(balls[i].gameObject);
		balls.Clear();
		StopAllCoroutines();
		shooting = false;
		shootFreeze = false;
		gameOver = false;
		ballPower = 1;
		multiplyUsed = false;

		Singleton<BlockManager>.Instance.GameOver();
		Singleton<FieldItemManager>.Instance.GameOver();
		Singleton<PlayerManager>.Instance.GameOver();

		BallIngre = startIngre + Singleton<PlayerManager>.Instance.UpgradeLevel[(int)E_Upgrade.ball];
		shootX = 0;
		PlaceCat();

		Singleton<BlockManager>.Instance.stage = Singleton<BlockManager>.Instance.startStage;
		Singleton<BlockManager>.Instance.CreateWave(2);
		Singleton<DataManager>.Instance.Save_userdata();
		IngreLabelRefresh();
		gameState = (int)GlobalDefines.g_GameState.WAIT;
	}

	public void SaveUserdata(ref UserData _data)
	{
		if (_data == null)
			_data = new UserData();
		_data.ballIngre = BallIngre - Singleton<PlayerManager>.Instance.UpgradeLevel[(int)E_Upgrade.ball];
		_data.ballPointX = shootX;
	}

	public void LoadUserdata(UserData _data)
	{
		if (_data.ballIngre > 0)
			BallIngre = _data.ballIngre;
		shootX = _data.ballPointX;
	}
}
