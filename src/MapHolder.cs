using UnityEngine;

// 맵 상에 올라가는 모든 오브젝트들이 가질 공통 사항들
// 이전에는 BlockData라고 불렀음
public class MapHolder : MonoBehaviour {
	public int mapX, mapY;

	[System.NonSerialized]
	// 밀려있는 정도
	public int waveX;
	[System.NonSerialized]
	public int waveY;
	[System.NonSerialized]
	// 현재 이동 중인가
	public bool moving;
	[System.NonSerialized]
	// 현재 넘침발판으로 위치를 옮겼나? (다른 애니메이션 처리 가능하게)
	public bool waveMoved;

	// 일반 타일보다 먼저 지워지는 경우 문제 방지용
	public bool fakeHolder;
	
	// 입구부터 어떤 역할을 위해 배치된 곳이길 바라는지
	// 1 : 블록, 2 : 아이템, 3 : 코인
	public int holderKind;

	// 넘침발판을 위한 블록 위치 연계
	// 입구까지 이동
	public void MovePos(int _xPos, int _yPos)
	{
		// Fake or inactive holders never move.
		if (fakeHolder || !gameObject.activeInHierarchy) 
			return;

		// A new move cancels the running slide.
		if(moving)
		{
			StopAllCoroutines();
			moving = false;
		}

		BeforeWave(_xPos, _yPos);

		// Removed from the old cell before the coordinates change, then re-registered at the
		// clamped new cell.
		Singleton<BlockManager>.Instance.BlockMapRemove(this);
		mapX += _xPos + waveX;
		
		// 가로로 넘칠 때 무시
		mapX = Mathf.Clamp(mapX, 0, GlobalDefines.g_BlockCountPerLine - 1); 
		
		
		// Downward moves advance one row at a time so OverTrigger fires on reaching g_EndLine. A
		// holder already at g_EndLine clears its wave offsets and returns without re-registering.
		int nextY = _yPos + waveY;
		if(nextY > 0)
		{// 넘치는거 처리해야 됨
			for(int i = 0; i < nextY; i++)
			{	
				if(mapY >= GlobalDefines.g_EndLine)
				{	// 이미 최대치까지 이동했는데 또 반복시킨다
					waveX = 0;
					waveY = 0;
					return;
				}
				
				mapY++;
				
				// 다음이 경계선이니까 Trigger
				if(mapY >= GlobalDefines.g_EndLine)
					OverTrigger();
			}
		}
		else
		{
			mapY += nextY;
		}
		
		mapY = Mathf.Clamp(mapY, 0, GlobalDefines.g_EndLine);

		waveX = 0;
		waveY = 0;

		Singleton<BlockManager>.Instance.blockMap[mapX,mapY] = this;

		waveMoved = true;
		moving = true;
		MoveVisualize();
	}

	// 가로 이전, 세로 이동 (오버축)
	protected virtual void BeforeWave(int _mapX, int _mapY)
	{

	}

	// 최전방 라인에 다다랐을 때 처리
	protected virtual void OverTrigger()
	{
	}
	
	// 시각적 이동
	protected virtual void MoveVisualize()
	{
	}
}
