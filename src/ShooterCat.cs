/*
 * Eases the character sideways toward a target x, and uses the game state read each frame to pause
 * one tween during popups and switch three tweens between fast and very slow playback. Call Init
 * first so the target starts at the current x.
 */
using UnityEngine;

public class ShooterCat : MonoBehaviour {

  [System.NonSerialized]
  float nextGoal;

  public float Goal {
    get {
      return nextGoal;
    }
    set {
      // Shifts the target 50 toward zero, so 200 gives 150 and -200 gives -150.
      if (value < 0f) nextGoal = value + 50;
      else nextGoal = value - 50;
    }
  }

  public TweenPosition tween1;
  public TweenScale tween2;
  public TweenScale tween3;
  public TweenRotation tween4;

  public SpriteRenderer ownCat;
  public SpriteRenderer ownTail;
  public int nowChara;

  bool once;

  public void Init () {
    nextGoal = transform.localPosition.x;
    nowChara = Singleton<PlayerManager>.Instance.chosenChara;
    ownCat.sprite = Singleton<PlayerManager>.Instance.charaZip[nowChara];
    ownTail.sprite = Singleton<PlayerManager>.Instance.tailZip [nowChara];
  }

  // Update is called once per frame
  void Update () {

    if (Singleton<BallManager>.Instance.gameState == (int)GlobalDefines.g_GameState.POPUP) {
      tween4.enabled = false;
    } else tween4.enabled = true;

    if (Singleton<BallManager>.Instance.gameState == (int)GlobalDefines.g_GameState.DRAG || Singleton<BallManager>.Instance.gameState == (int)GlobalDefines.g_GameState.SHOOT) {
      // The once flag makes each tween reset happen only when the state changes, not on every
      // frame.
      if (once) {
        once = false;
        tween1.tweenFactor = 0f;
        tween1.duration = 0.5f;
        tween2.tweenFactor = 0f;
        tween2.duration = 0.5f;
        tween3.tweenFactor = 0f;
        tween3.duration = 0.5f;
      }
    } else {
      if (!once) {
        once = true;
        tween1.tweenFactor = 0f;
        tween1.duration = 10000f;
        tween2.tweenFactor = 0.2f;
        tween2.duration = 10000f;
        tween3.tweenFactor = 0f;
        tween3.duration = 10000f;
      }
    }

    // Each frame closes deltaTime*3 of the x gap, which at 60 fps is about 5% of the remaining
    // distance.
    transform.localPosition += new Vector3(nextGoal - transform.localPosition.x, 0f) * Time.deltaTime * 3f;
  }
}
