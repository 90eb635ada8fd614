/*
 * A block that balls break by lowering a hit-point count its BlockHolder keeps as Glood. Each
 * frame, Update eases the sprite's scale back to ownScale, fades the white flash, counts down the
 * sound cooldown and tints the block toward white as Glood falls below maxGlood. A ball collision
 * leads to CollapseSelf, which lowers Glood and plays a sound at most once per cooldown. When
 * Glood reaches zero it calls BeforeDestroy and then holder.BoomServe. Init must set holder before
 * Update or a collision runs; the empty virtual methods are hooks for subclasses.
 */
using UnityEngine;
using System;
using System.Timers;

public class Block : MonoBehaviour
{
    [NonSerialized]
    public int id ;
    public SpriteRenderer whiteBail;
    public SpriteRenderer ownSprite;

    public Vector3 ownScale = new Vector3(1f, 1f, 1f);

    public Color ownColor;
    public Color whiteMagino = new Color(0.9f, 0.9f, 0.9f);
    [NonSerialized]
    public BlockHolder holder;

    /// <summary>
    /// Seconds left before another collapse sound may play.
    /// </summary>
    private float soundTimer;

    float bloomScale = (0.2f);

    private int spriteType;
    private float spriteBright;

    public int iron = 1;

    int soundType;

    void Start()
    {

    }

    void Update()
    {
        if (Singleton<BallManager>.Instance.gameState == BallManager.GAME_STATE.DIE)
        {
            return;
        }
        //커짐 효과
        if (ownSprite.transform.localScale.x < ownScale.x)
        {
            // Deltatime already shrinks with timeScale, so dividing by it keeps the easing speed
            // tied to real time: about 6.4 ownScale per second, so a 1.2 bump settles to 1 in
            // about 0.03 s.
            ownSprite.transform.localScale += new Vector3(ownScale.x, ownScale.y, 0) * Time.deltaTime * bloomScale * 32f / Time.timeScale;
            if (ownSprite.transform.localScale.x > ownScale.x)
            {
                ownSprite.transform.localScale = ownScale;
            }
        }
        else if (ownSprite.transform.localScale.x > ownScale.x)
        {
            ownSprite.transform.localScale -= new Vector3(ownScale.x, ownScale.y, 0) * Time.deltaTime * bloomScale * 32f / Time.timeScale;
            if (ownSprite.transform.localScale.x < ownScale.x)
            {
                ownSprite.transform.localScale = ownScale;
            }
        }

        //하얀색 끄기
        if (whiteBail != null)
        {
            if (whiteBail.color.a > 0)
            {
                whiteBail.color = whiteBail.color - new Color(0, 0, 0, 1) * Time.deltaTime * 5f / Time.timeScale;
            }
        }

        if (soundTimer > 0)
        {
            soundTimer = soundTimer - Time.deltaTime;
            if (soundTimer < 0)
            {
                soundTimer = 0;
            }
        }

        // The maxGlood check avoids dividing by zero; spriteBright keeps its old value in that
        // case.
        if (holder.maxGlood != 0 && (float)holder.Glood / holder.maxGlood != spriteBright)
        {

            spriteBright = (float)holder.Glood / holder.maxGlood;
        }

        if (spriteBright < 1)
        {
            var color = ownColor - whiteMagino;
            color = color * 0.8f;
            // Eases the color a deltaTime fraction per frame toward ownColor minus
            // 0.8*(ownColor-whiteMagino)*(1-spriteBright); at spriteBright 0 that is 0.2*ownColor
            // plus 0.8*whiteMagino.
            ownSprite.color = ownSprite.color + (ownColor - color * (1f - spriteBright) - ownSprite.color) * Time.deltaTime;
        }

        FrameCheck();
    }

    void OnDisable()
    {

    }

    public void InitGloodColor()
    {
        // Sets a color only when none is assigned yet (alpha zero or less); a Glood above stage
        // takes index g_BlockColorType, which SetGloodColor then clamps.
        if(ownColor.a <= 0)
        {
            if (holder.Glood> (int)Singleton<BlockManager>.Instance.stage)
            {
                spriteType = GlobalDefines.g_BlockColorType;
            }
            else
            {
                spriteType = holder.Glood % GlobalDefines.g_BlockColorType;
            }

            SetGloodColor(spriteType);
        }
    }

    public virtual void SetGloodColor(int _colorType)
    {

        // With five stepColor entries, a type of 7 becomes index 4.
        int r = Mathf.Clamp(_colorType, 0, Singleton<BlockManager>.Instance.stepColor.Length-1);
        ownSprite.color = Singleton<BlockManager>.Instance.stepColor[r];
        ownColor = Singleton<BlockManager>.Instance.stepColor[r];

    }

   

    void OnCollisionEnter2D(Collision2D col)
    {
        // Ball 에 충돌을 처리함.
        if (holder.Glood == 0)
        {
            return;
        }
        if (col.gameObject.tag == "Ball")
        {
            Broker ballScript = col.transform.GetComponent<Broker>();
            ballScript.stoped = false;
            ballScript.stopTimer = 0;
            //분할
            if (iron == 1 && ballScript.power > holder.Glood && holder.Glood>0)
            {
                Singleton<BallManager>.Instance.CreateDivideBall(ballScript, col, holder.Glood);

            }
            // Iron scales the damage, and an iron of 0 does no damage because CollapseSelf returns
            // on 0.
            CollapseSelf(ballScript.power * iron);
        }
    }

    public void CollapseSelf()
    {
        // Removes all remaining Glood in one call.
        CollapseSelf(holder.Glood);
    }

    public void CollapseSelf(int _power)
    {

        // A negative power adds Glood and still bumps and flashes, but it skips AfterHit.
        if (_power == 0)
        {
            return;
        }
        holder.AddGlood(-_power);

        if (ownSprite.transform.localScale.x >= ownScale.x)
        {
            ownSprite.transform.localScale = new Vector3(ownScale.x + bloomScale, ownScale.x + bloomScale, 1);
        }
        else if (ownSprite.transform.localScale.x < ownScale.x)
        {
            ownSprite.transform.localScale = ownScale;
        }

        if (_power > 0)
        {
            AfterHit();
        }

        whiteBail.color = new Color(1f, 1f, 1f, 0.2f);

        //폭팔
        if (soundTimer <= 0)
        {
            soundTimer = GlobalDefines.g_CollapseSoundTimeTerm;
            // Maps the remaining fraction of stage onto sound indices 0 to 7; a Glood of 0 clamps
            // up to 1 and rings bell 0.
            soundType = Mathf.CeilToInt((float)holder.Glood / (float)Singleton<BlockManager>.Instance.stage * GlobalDefines.g_BlockColorType);
            soundType = Mathf.Clamp(soundType, 1, 8);
            Singleton<BlockManager>.Instance.RingBell(soundType - 1);
        }

        if (holder.Glood <= 0)
        {

            whiteBail.color = new Color(1f, 1f, 1f, 0f);
            // BeforeDestroy runs before holder.BoomServe, so subclasses still see the holder as it
            // is.
            BeforeDestroy();
            holder.BoomServe();
        }
    }

    protected virtual void AfterHit()
    {

    }
    protected virtual void FrameCheck()
    {

    }

    public virtual void Init(BlockHolder _holder)
    {
        holder = _holder;
        // Resets iron to 1 on every Init, which overrides any value set in the inspector.
        iron = 1;
    }

    public virtual void BeforeWave(int _mapX, int _mapY)
    {
    }

    public virtual void AfterWave()
    {
    }

    public virtual void BeforeDestroy()
    {
    }
}
