/*
 * Drives one ball: it caches its physics components on first use and, each frame, spins while
 * moving, nudges near-horizontal motion up or down, boosts slow powered balls, detects a stuck
 * ball and resets one that leaves bounds. After a bottom hit, DownTrigger zeroes the ball, pins it
 * to y 0 and hands it to BallManager. RollToPoint starts a coroutine that slides the ball to a
 * goal and then calls BallManager.DownCallback. Freeze and UnFreeze pause and restore its
 * velocity.
 */
using UnityEngine;
using System.Collections;
using System;

public class Broker : MonoBehaviour
{
    [System.NonSerialized]
    public int id;

    public enum g_BallKind
    {
        BASE = 0,
        COPY = 1,
        BOUNCE = 2,
        BOUNCY_COPY = 3,
        END = 4,
    }

    public g_BallKind kind;

    [System.NonSerialized]
    private Rigidbody2D body;
    [System.NonSerialized]
    private CircleCollider2D colly;
    private SpriteRenderer face;
    /// <summary>
    /// Speed in local units per second used by RollRoutine, three times the ball speed.
    /// </summary>
    float rollSpeed = GlobalDefines.g_BallSpeed * 3f;
    public float stopTimer;
    /// <summary>
    /// Each getter fetches its component on first use and caches it; the setter replaces the cached
    /// value.
    /// </summary>
    public Rigidbody2D ownBody
    {
        get
        {
            if (body == null)
                body = GetComponent<Rigidbody2D>();
            return body;
        }
        set
        {
            body = value;
        }
    }
    public CircleCollider2D ownCollider
    {
        get
        {
            if (colly == null)
                colly = GetComponent<CircleCollider2D>();
            return colly;
        }
        set
        {
            colly = value;
        }
    }
    public SpriteRenderer ownSprite
    {
        get
        {
            if (face == null)
                face = GetComponent<SpriteRenderer>();
            return face;
        }
        set
        {
            face = value;
        }
    }

    void Update()
    {
        if (!stoped)
        {
            if (ownBody.velocity.magnitude > 1f)
            {
                // Spins 1080 degrees per second while the speed is above 1.
                transform.localEulerAngles += new Vector3(0f, 0f, Time.deltaTime * 360 * 3f);
            }
        }

        if(ownBody != null)
        {
            // True when the direction's x is outside ±0.1 and its y is inside ±0.1, so travel is
            // nearly horizontal. A small vertical force then keeps the y sign: for velocity (10,
            // 0.5), normalized y is about 0.05, so the force points up. With y exactly 0, the ball
            // is pushed down above y 2.5 and up otherwise.
            if (!(-0.1f < ownBody.velocity.normalized.x && ownBody.velocity.normalized.x < 0.1f) && -0.1f < ownBody.velocity.normalized.y && ownBody.velocity.normalized.y < 0.1f)
            {
                if (ownBody.velocity.normalized.y < 0f)
                    ownBody.AddForce(new Vector2(0f, -1f));
                else if(ownBody.velocity.normalized.y > 0f)
                    ownBody.AddForce(new Vector2(0f, 1f));
                else
                {
                    if (transform.localPosition.y > 2.5f)
                        ownBody.AddForce(new Vector2(0f, -1f));
                    else
                        ownBody.AddForce(new Vector2(0f, 1f));
                }
            }

            // A ball with non-zero power, a solid collider and no gravity gets a push of 5 along
            // its own direction each frame while its squared speed is under 60, which is a speed
            // of about 7.75.
            if (power != 0 && !ownCollider.isTrigger)
                if (ownBody.velocity.sqrMagnitude < 60)
                    if (ownBody.gravityScale == 0)
                    {
                        ownBody.AddForce(ownBody.velocity.normalized * 5);
                    }
                    
            // Stuck detection: squared speed below 5 for more than 3 seconds in a row sets stoped,
            // and any faster frame restarts the count. It is skipped while rolling, frozen or
            // already stopped.
            if(!rolled && !freeze && !stoped)
            {
                if (ownBody.velocity.sqrMagnitude < 5)
                {
                    stopTimer += Time.deltaTime;
                    if (stopTimer > 3)
                    {
                        stoped = true;
                    }
                }
                else
                    stopTimer = 0;
            }
        }

        // Past ±1000 on either axis, the ball returns to the local origin with gravity off.
        if(transform.localPosition.x > 1000 || transform.localPosition.x < -1000 || transform.localPosition.y > 1000 || transform.localPosition.y < -1000)
        {
            transform.localPosition = new Vector3(0, 0);
            ownBody.gravityScale = 0;
        }
    }

    public int power;

    public void RollToPoint(Vector3 _goal)
    {
        goalPoint = _goal;
        rolled = true;
        StartCoroutine(RollRoutine());
    }

    Vector3 goalPoint;

    IEnumerator RollRoutine()
    {
        Vector3 direct = goalPoint - transform.localPosition;
        // Roll time is distance over rollSpeed, minus 0.01 s: a distance of three times rollSpeed
        // gives 2.99 s. Time is not spent while shootFreeze holds, so the ball waits, and the snap
        // to goalPoint afterwards covers the final step.
        float rollTime = direct.magnitude / rollSpeed - 0.01f;
        while (rollTime > 0)
        {
            if (!BallManager.Instance.shootFreeze)
            {
                transform.localPosition += direct.normalized * Time.deltaTime * rollSpeed;
                rollTime -= Time.deltaTime;
            }
            yield return null;
        }
        rolled = false;
        transform.localPosition = goalPoint;
        Refresh();
        BallManager.Instance.DownCallback(this);
    }

    Vector2 innerVelo;

    bool freeze = false;
    
    /// <summary>
    /// Set by the stuck check in Update; nothing in this class sets it back to false.
    /// </summary>
    public bool stoped = false;

    /// <summary>
    /// The freeze flag keeps a second Freeze from overwriting the saved velocity with the sleeping
    /// body's. It also pauses the stuck timer.
    /// </summary>
    public void Freeze()
    {
        if (!freeze)
        {
            innerVelo = ownBody.velocity;
            ownBody.Sleep();
            freeze = true;
        }
    }

    public void UnFreeze()
    {
        if (freeze)
        {
            ownBody.WakeUp();
            ownBody.velocity = innerVelo;
            freeze = false;
        }
    }

    bool rolled;
    /// <summary>
    /// True when the two vectors share a sign, or are both zero, on at least one axis. (1, -1)
    /// against (2, 3) matches on x and gives true; against (-2, 3) it gives false.
    /// </summary>
    bool DirectCheck(Vector3 _origin, Vector3 _nuway)
    {
        bool sameX = false;
        bool sameY = false;
        if(_origin.x > 0)
        {
            if (_nuway.x > 0)
                sameX = true;
        }
        else if(_origin.x == 0)
        {
            if (_nuway.x == 0)
                sameX = true;
        }
        else
        {
            if (_nuway.x < 0)
                sameX = true;
        }

        if (_origin.y > 0)
        {
            if (_nuway.y > 0)
                sameY = true;
        }
        else if (_origin.y == 0)
        {
            if (_nuway.y == 0)
                sameY = true;
        }
        else
        {
            if (_nuway.y < 0)
                sameY = true;
        }

        return sameX || sameY;
    }

    public void Refresh()
    {
        ownBody.velocity = Vector2.zero;
        transform.localEulerAngles = Vector3.zero;
        ownBody.gravityScale = 0f;
    }

    /// <summary>
    /// Order: stop and unrotate, clamp x to [-343, 343] with y set to 0 (x 400 becomes 343), and
    /// make the collider a trigger so it no longer collides physically, before handing the ball to
    /// BallManager.
    /// </summary>
    public virtual void DownTrigger()
    {
        Refresh();
        ownBody.transform.localPosition = new Vector3(Mathf.Clamp(ownBody.transform.localPosition.x, -343, 343), 0f);
        ownCollider.isTrigger = true;
        BallManager.Instance.DownTrigger(ownBody.gameObject.GetComponent<Broker>());
    }
}
