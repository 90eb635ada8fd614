using UnityEngine;
using System.Collections;

public class ItemHolder : MapHolder {
	[System.NonSerialized]
	// 독립적으로 움직일 수 있도록 필드아이템을 참조한다
	public FieldItem item;

	[System.NonSerialized]
	// 아이템만의 id 값이 필요함 (개별적으로 빔을 쏘기 위해 필요)
	public int id = 0;

	[System.NonSerialized]
	// 지울 때 체크해야 함
	// 해당 아이템이 획득됐는지 확인(획득시 true)
	public bool used = false;
	
	public TweenRotation ownTween;

	[System.NonSerialized]
	public int kind;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// The rotation tween pauses while the ball manager's gameState is POPUP.
		if(Singleton<BallManager>.Instance.gameState == (int)GlobalDefines.g_GameState.POPUP)
			ownTween.enabled = false;
		else
			ownTween.enabled = true;
	}

	/// <summary>
	/// Stops any running slide so a disabled holder does not keep moving.
	/// </summary>
	void OnDisable()
	{
		StopAllCoroutines();
	}

	protected override void OverTrigger()
	{
		gameObject.SetActive(false);
	}

	protected override void MoveVisualize()
	{
		// Coroutines cannot start on an inactive object, so the slide is skipped then.
		if (!gameObject.activeInHierarchy)
			return;

		StartCoroutine(SmoothMoveRoutine());
	}

	IEnumerator SmoothMoveRoutine()
	{
		// Slides at constant speed toward the cell position over g_WaveTime, then snaps to goal to
		// absorb frame overshoot. moving is cleared only at the end.
		Vector3 goal = new Vector3(
			GlobalDefines.g_BlockStartX + mapX * GlobalDefines.g_BlockTermX, 
			GlobalDefines.g_BlockStartY + mapY * GlobalDefines.g_BlockTermY);

		Vector3 direct = goal - transform.localPosition;
		float waveSpeed = direct.magnitude / GlobalDefines.g_WaveTime;
		float rollTime = GlobalDefines.g_WaveTime;
		
		while(rollTime > 0)
		{
			transform.localPosition
				= transform.localPosition 
					+ direct.normalized * Time.deltaTime * waveSpeed;
			rollTime -= Time.deltaTime;
			yield return 0;
		}
		
		transform.localPosition = goal;
		moving = false;
	}

	// 이전 생성된 아이템의 필드 위치 리턴을 위해서 사용
	public void Init(int _kind, int _mapX, int _mapY)
	{	
		// Reinitialising replaces the previous item instance. _kind must index Samples. The holder
		// registers itself in blockMap at the new cell.
		if (item != null) 
			Destroy(item.gameObject);

		transform.localEulerAngles = Vector3.zero;
		 
		GameObject obj =
			Instantiate(Singleton<FieldItemManager>.Instance.Samples[_kind]);
	
		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localEulerAngles = Vector3.zero;
		obj.transform.localPosition = Vector3.zero;
		
		
		obj.name = "Item_" + id;
		item = obj.GetComponent<FieldItem>();
		
		item.holder = this;
		this.mapX = _mapX;
		this.mapY = _mapY;
		
		kind = _kind;
		
		used = false;
		waveMoved = false;
		
		this.holderKind = (int)GlobalDefines.g_HolderKind.ITEM;
		
		Singleton<BlockManager>.Instance.blockMap[mapX,mapY] = this;
	}
}
