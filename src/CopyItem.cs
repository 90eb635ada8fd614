using UnityEngine;

public class CopyItem : FieldItem {
	
	protected override void ActiveAbility(Collider2D col)
	{
		Broker data = col.transform.GetComponent<Broker>();
		
		// Balls that are already copies are ignored, so the item stays unused and can still act on
		// another ball.
		if(data.kind != Broker.g_BallKind.COPY
		   && data.kind != Broker.g_BallKind.BOUNCY_COPY)
		{
			// 코피 공 뿌릴 때 반드시 인덱스를 1번부터 나중에 뿌린 ball 순으로 나와야 함!
			Singleton<BallManager>.Instance.MakeCopyBall(data);
			holder.used = true;
		}
	}
}
