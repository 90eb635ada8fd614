using UnityEngine;

public class InputZone : MonoBehaviour {
	public bool green;

	// This method is called by NGUI when the hover state changes
	void OnHover (bool isDown)
	{
		Debug.Log(this.gameObject.name + " / " + green);
		// Sets zonePressed to this zone's flag on every hover change, whether entering or leaving.
		Singleton<BallManager>.Instance.zonePressed = green;
	}
}
