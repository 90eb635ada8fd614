/*
 * A block that picks a random column in its row before each wave and plays a two-step hand
 * animation after each wave. Init recolours it when its glood exceeds the stage number, and
 * FrameCheck is overridden to do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NinjaBlock : Block
{
    bool walkToggle = false;
    public SpriteRenderer ownLeftHand;
    public SpriteRenderer ownRightHand;
    
    public override void Init(BlockHolder _holder)
    {
        base.Init(_holder);
        // The stage is compared as an int; the colour comes from stepColor at g_BlockColorType.
        if (_holder.Glood > (int)BlockManager.Instance.stage)
        {
            ownColor = BlockManager.Instance.stepColor[GlobalDefines.g_BlockColorType];
            ownSprite.color = ownColor;
        }
    }

    public override void BeforeWave(int _mapX, int _mapY)
    {
        // Rows at or before 0 do not move; the hands are hidden until AfterWave shows them again.
        if (_mapY <= 0)
            return;
        ownLeftHand.gameObject.SetActive(false);
        ownRightHand.gameObject.SetActive(false);

        // A column is excluded if it is the block's own column, is occupied in this row, or holds
        // a holder in row mapY + 1 that has waveMoved. waveX is stored as an offset: with mapX 2
        // and 5 picked, waveX is 3.
        List<int> candidate = new List<int>();
        bool[] check = new bool[GlobalDefines.g_BlockCountPerLine];
        for (int i = 0; i < check.Length; i++)
        {
            check[i] = false;
            if (i == holder.mapX)
            {
                check[i] = true;
                continue;
            }
            if (BlockManager.Instance.blockMap[i, holder.mapY] != null || (BlockManager.Instance.blockMap[i, holder.mapY + 1] != null && BlockManager.Instance.blockMap[i, holder.mapY + 1].waveMoved))
            {
                check[i] = true;
            }
        }
        for (int i = 0; i < check.Length; i++)
        {
            if (!check[i])
            {
                candidate.Add(i);
            }
        }
        // If every other column is excluded, the block stays in its own column.
        if (candidate.Count == 0)
            candidate.Add(holder.mapX);
        int rand = UnityEngine.Random.Range(0, candidate.Count);
        holder.waveX = candidate[rand] - holder.mapX;

    }

    protected override void FrameCheck()
    {
    
    }

    public override void AfterWave()
    {
        // Each wave swaps the phase, which swaps which hand sits at y 0.2 and which at -0.16.
        walkToggle = !walkToggle;
        if (walkToggle)
        {
            ownLeftHand.transform.localPosition = new Vector3(ownLeftHand.transform.localPosition.x, 0.2f);
            ownRightHand.transform.localPosition = new Vector3(ownRightHand.transform.localPosition.x, -0.16f);
        }
        else
        {
            ownLeftHand.transform.localPosition = new Vector3(ownLeftHand.transform.localPosition.x, -0.16f);
            ownRightHand.transform.localPosition = new Vector3(ownRightHand.transform.localPosition.x, 0.2f);
        }
        StartCoroutine(CatWalk());
    }

    /// <summary>
    /// Shows the leading hand 0.3 s after the wave and the other hand 0.1 s later, in phase order.
    /// </summary>
    IEnumerator CatWalk()
    {
        yield return new WaitForSeconds(0.3f);
        if (walkToggle)
        {
            ownLeftHand.gameObject.SetActive(true);
        }
        else
        {
            ownRightHand.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(0.1f);
        if (walkToggle)
        {
            ownRightHand.gameObject.SetActive(true);
        }
        else
        {
            ownLeftHand.gameObject.SetActive(true);
        }
    }
}
