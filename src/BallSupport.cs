/*
 * Copies the prefabs, scene references and settings set on this component onto the shared
 * BallManager singleton once, when Start runs.
 */
using UnityEngine;

public class BallSupport : MonoBehaviour
{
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
	public bool inited = false;
	// Use this for initialization
	void Start ()
	{
		// Each value is copied only here, so changes made to this component's fields after Start
		// do not reach BallManager.
		Singleton<BallManager>.Instance.ballSample = ballSample;
		Singleton<BallManager>.Instance.copyballSample = copyballSample;
		Singleton<BallManager>.Instance.bounceballSample = bounceballSample;
		Singleton<BallManager>.Instance.bcballSample = bcballSample;
		Singleton<BallManager>.Instance.ballParent = ballParent;
		Singleton<BallManager>.Instance.IngreLabel = IngreLabel;
		Singleton<BallManager>.Instance.ShootArrow = ShootArrow;
		Singleton<BallManager>.Instance.ArrowMaker = ArrowMaker;
		Singleton<BallManager>.Instance.Catapult = Catapult;
		Singleton<BallManager>.Instance.startIngre = startIngre;
		Singleton<BallManager>.Instance.continuePopup = continuePopup;
		Singleton<BallManager>.Instance.BGWidget = BGWidget;
		Singleton<BallManager>.Instance.Meow = Meow;
		// Set last, after every assignment above, so a true value means BallManager already holds
		// this component's references.
		inited = true;
	}
}
