/*
 * Draws an aim guide: a circle cast finds the first wall opposite _direction, mainLine fills dots
 * up to that distance, a cap marks the hit point, and subLine sits there turned to show the
 * bounce. MakeLine has to run again whenever the aim changes, and AnchorLine tints both lines.
 */
using UnityEngine;

public class ArrowLiner : MonoBehaviour {
	// GUI에서 맨 처음 보여줄 화살표
	public GameObject CapSample;
	public GameObject BallSample;
	
	GameObject cap;
	
	float goal;
	bool anchored;
	public ObjectParade mainLine;
	
	public ObjectParade subLine;
	bool subLineInited = false;
	// Use this for initialization
	void Start () 
	{
	}
	
	int dotGap = 2;

	float subLineLength = 2.16f;
	
	public void MakeLine(Vector2 _origin, Vector2 _direction)
	{
		// The cap is hidden first, so a cast that hits nothing leaves no marker at an old hit
		// point.
		if(cap != null)
		{
			cap.SetActive(false);
		}

		// The cast starts at this object's position, runs opposite _direction for up to 1800
		// units, checks the Wall layer only, and uses a radius scaled by the ball size.
		RaycastHit2D hit = Physics2D.CircleCast(new Vector2(transform.position.x,transform.position.y),
		                                        0.002f*GlobalDefines.g_BallScale,
		                                        -_direction,
		                                        180f*10, 
		                                        1 << LayerMask.NameToLayer ("Wall"));
		if(hit.transform == null)
			return;
		
		// goal is a world distance, but it is reused as a local y height for the dots, the cap and
		// subLine.
		goal = hit.distance;
		
		mainLine.Init(goal, dotGap, 0);
		
		anchored = false;
		
		if(cap == null)
		{
			GameObject obj = Instantiate(CapSample);
			obj.transform.parent = transform;
			obj.transform.localPosition 
				= new Vector3(0,goal);
			obj.transform.localScale
				= new Vector3(GlobalDefines.g_BallScale / 128f,
				              GlobalDefines.g_BallScale / 128f);

			obj.name = "Cap";
			
			cap = obj;
		}
		else
		{
			cap.gameObject.SetActive(true);
			cap.transform.localPosition
				= new Vector3(0,goal);
		}
		
		SubLineRotate(hit, _direction);
	}

	/// <summary>
	/// Unanchors subLine, moves it to the hit height, builds its dots on the first call only, then
	/// sets its z rotation from the hit normal and _direction.
	/// </summary>
	void SubLineRotate(RaycastHit2D _hit, Vector3 _direction)
	{
		subLine.AnchorLine(false);
		
		subLine.transform.localPosition = new Vector3(0, goal);


		if(!subLineInited)//초기화가 안되었을경우 
		{
			subLineInited = true;//한번만 실행시키기 위한 변수
			subLine.Init(subLineLength, 0, 0.3f);//점선을 뿌려줌
		}

		float value = 0;
		
		// Axis-aligned walls use the angle to straight down. For example, normal right with
		// _direction (1,-1) gives 45, which is doubled and negated to -90.
		if(_hit.normal == Vector2.left 
		   || _hit.normal == Vector2.right
		   || _hit.normal == Vector2.down)
		{
			value = Vector3.Angle(_direction, Vector3.down);
			
			if(_hit.normal == Vector2.left)
				value *= 2;
			else if(_hit.normal == Vector2.right)
				value *= -2;
			else if(_hit.normal == Vector2.down)
			{
				if(_direction.x > 0)
					value = 180 - value * 2;
				else
					value = -180 + value * 2;
			}
			
			subLine.transform.localEulerAngles 
				= new Vector3(0,0,value);
		}
		else
		{
			// surf_normal is the cast's travel direction d. With dot = -(d·n), direct_step2 below
			// is d - 2(d·n)n/|n|², the mirror of d about the hit normal.
			Vector3 surf_normal = -_direction.normalized;
			
			float dot = _hit.normal.x * -surf_normal.x + _hit.normal.y * -surf_normal.y;
			float normalSqr = _hit.normal.x * _hit.normal.x + _hit.normal.y * _hit.normal.y;
			
			Vector3 direct_step2
				= 2 * dot / normalSqr 
				* new Vector3(_hit.normal.x, _hit.normal.y, 0) + surf_normal;
			
			float rotation = 0;
			
			Quaternion m;
			m = new Quaternion();
			
			bool reverse_bool = false;
			
			//포인트 설정시 방향에 따라 각도가 다르게 결과값이 튀어나오기 때문에 0보다 작냐 크냐로
			if(surf_normal.x < 0)
			{
				rotation = -Vector3.Angle(surf_normal, Vector3.up);
				m = Quaternion.Euler(0,0,rotation);
				
				Vector3 rotated = m * direct_step2;
				if(rotated.x < 0)//뒤집힘 판단
				{
					reverse_bool = true;
				}
			}
			else
			{
				rotation = Vector3.Angle(surf_normal, Vector3.up);
				
				m = Quaternion.Euler(0,0,rotation);
				Vector3 rotated = m * direct_step2;
				if(rotated.x < 0)//뒤집힘 판단
				{
					reverse_bool = true;
				}
			}
			
			// The turn size is the angle between the incoming and reflected directions, and
			// reverse_bool picks its sign.
			value = Vector3.Angle(direct_step2, surf_normal);
			
			if(reverse_bool)
				subLine.transform.localEulerAngles 
					= new Vector3(0,0,value);
			else
				subLine.transform.localEulerAngles 
					= new Vector3(0,0,-value);
		}
	}

	void Update()
	{

	}

	void TempBallCreate(Transform parent)
	{
		GameObject obj = Instantiate(BallSample);
		
		// Ball 샘플은 회전 정보를 가진 루트를 갖는다 
		// 그래서 그냥 붙이면 크기에 문제가 생김
		obj.transform.parent = transform;
		
		obj.transform.localPosition
			= parent.transform.localPosition - new Vector3(0,0.1f);
		
		obj.transform.localScale = new Vector3(1,1);
		obj.GetComponent<Broker>().ownBody.AddForce
			((Singleton<BallManager>.Instance.Catapult
			 ? Singleton<BallManager>.Instance.mouseStart - Singleton<BallManager>.Instance.mouseEnd
			 : Singleton<BallManager>.Instance.mouseEnd - Singleton<BallManager>.Instance.mouseStart).normalized
			 * 20.0f);
	}

	/// <summary>
	/// Tints both lines and halves their dot speed. The next MakeLine clears this through
	/// mainLine.Init and SubLineRotate.
	/// </summary>
	public void AnchorLine()
	{
		mainLine.AnchorLine(true);
		subLine.AnchorLine(true);
	}
}
