using UnityEngine;

public class FieldItem : MonoBehaviour {
	[System.NonSerialized]
	// 필드 아이템을 포함하고 있는 블록의 정보를 가지고 있다
	public ItemHolder holder;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// After a hit pop, shrinks by 0.3 per second until the scale settles at exactly 1.
		if(transform.localScale.x > 1)
		{	// 아이템이 충돌 후 다시 원상복구
			transform.localScale 
				-= new Vector3(0.3f,0.3f)*Time.deltaTime;
			if(transform.localScale.x < 1)
				transform.localScale = new Vector3(1,1,1);
		}
	}

	protected virtual void ActiveAbility(Collider2D col)
	{
		// 아이템 종류 식별
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		// Only Ball-tagged colliders trigger. The sound plays only if its UIPlaySound is enabled.
		// Each hit grows the scale by 0.1 up to 1.1, then snaps it back to 1.
		if(col.gameObject.tag == "Ball")
		{
			UIPlaySound check = this.GetComponent<UIPlaySound>();
			if(check != null && check.enabled)
			{
				check.Play();
			}

			// 아이템 효과를 실행할 때 크기 애니를 1.1배로 적용
			if(transform.localScale.x < 1.1f)
				transform.localScale += new Vector3(0.1f,0.1f);
			else if(transform.localScale.x >= 1.1f)
				transform.localScale = new Vector3(1,1,1);
		
			ActiveAbility(col);
		}
	}
}
