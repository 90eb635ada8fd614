/*
 * A boss block that slides along its row and absorbs the ordinary blocks it meets, adding their
 * glood to its own. At either end of the row it shakes in place and turns around. The code treats
 * it as covering columns mapX and mapX + 1, so the row limits are columns 0 and
 * g_BlockCountPerLine - 2. FrameCheck moves it each frame, and both the speed and the shake grow
 * as glood drops below maxGlood. Crossing a cell boundary updates BlockManager's map. BeforeWave
 * steps mapX by one cell, Init picks the fish type and its art, and BeforeDestroy grants the star
 * reward once.
 */
using UnityEngine;

public class MetalBlock : BigBlock
{
    /// <summary>
    /// True moves the holder toward smaller x; the direction reverses after each shake ends and at
    /// the row limits in BeforeWave.
    /// </summary>
    bool leftmove = true;
    float moveSpeed = 100;
    float crashPower = 0.04f;
    int prevMapX;
    bool crashed = false;
    public SpriteRenderer ownFish;
    float originX;
    float crashMove;
    float crashWatch;
    float crashTime = 1.25f;
    public Sprite[] plateSprite;

    public Sprite[] fishCuts;
    int fishOrder;
    int fishType;

    protected override void FrameCheck()
    {   
        if (holder.moving)
            return;
        if (ownFish.flipX != !leftmove)
            ownFish.flipX = !leftmove;
        // The frame index comes from lost glood: Glood 30 of maxGlood 100 gives floor(0.7 * 7) =
        // 4.
        if (fishOrder != Mathf.FloorToInt((1 - (float)holder.Glood / holder.maxGlood) * 7))
        {
            fishOrder = Mathf.FloorToInt((1 - (float)holder.Glood / holder.maxGlood) * 7);
            ownFish.sprite = fishCuts[fishOrder];
        }
        if (crashed)
        {
            // Each frame the sprite moves by crashMove and then sets crashMove = (originX - x) *
            // 1.9. This flips the offset and scales it by 0.9, so a start of +0.08 goes to -0.072
            // and then +0.0648, a shrinking wobble around originX.
            ownSprite.transform.localPosition += new Vector3(crashMove, 0f);
            crashMove = (originX - ownSprite.transform.localPosition.x) * 1.9f;
            crashWatch += Time.deltaTime;
            // After crashTime (1.25 s), the sprite snaps back to originX and the direction flips.
            if (crashWatch > crashTime)
            {
                crashed = false;
                crashWatch = 0;
                crashMove = 0;
                leftmove = !leftmove;
                ownSprite.transform.localPosition = new Vector3(originX, ownSprite.transform.localPosition.y);
            }
        }
        else
        {
            CrashCheck();

            // At full glood this gives speed 200 and shake 0.08; at half glood, 350 and 0.12.
            moveSpeed = (1 - (float)holder.Glood / holder.maxGlood) * 300 + 200;
            crashPower = (1 - (float)holder.Glood / holder.maxGlood) * 0.08f + 0.08f;
            holder.transform.localPosition -= new Vector3(leftmove ? 1 : -1, 0f, 0f) * moveSpeed * Time.deltaTime;
            // Past one full g_BlockTermX from prevMapX's cell, the holder snaps onto the next
            // cell. It is removed from the map before mapX changes so the old cell is cleared, and
            // CrashCheck collapses blocks in the new cells before the holder is added there.
            if (holder.transform.localPosition.x - (prevMapX * GlobalDefines.g_BlockTermX + GlobalDefines.g_BlockStartX) > GlobalDefines.g_BlockTermX)
            {
                holder.transform.localPosition = new Vector3((prevMapX + 1) * GlobalDefines.g_BlockTermX + GlobalDefines.g_BlockStartX, holder.transform.localPosition.y);
                prevMapX++;
                BlockManager.Instance.BlockMapRemove(holder);
                holder.mapX++;
                CrashCheck();
                BlockManager.Instance.BlockMapAdd(holder);
                AfterWave();
            }
            if (holder.transform.localPosition.x - (prevMapX * GlobalDefines.g_BlockTermX + GlobalDefines.g_BlockStartX) < -GlobalDefines.g_BlockTermX)
            {
                holder.transform.localPosition = new Vector3((prevMapX - 1) * GlobalDefines.g_BlockTermX + GlobalDefines.g_BlockStartX, holder.transform.localPosition.y);
                prevMapX--;
                BlockManager.Instance.BlockMapRemove(holder);
                holder.mapX--;
                CrashCheck();
                BlockManager.Instance.BlockMapAdd(holder);
                AfterWave();
            }
            if (leftmove)
            {

                // Past the left limit: clamp to column 0 and start a shake of strength crashPower.
                // The right branch does the same at column g_BlockCountPerLine - 2.
                if (holder.transform.localPosition.x < GlobalDefines.g_BlockStartX)
                {
                    prevMapX = 0;
                    holder.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX, holder.transform.localPosition.y);
                    originX = ownSprite.transform.localPosition.x;
                    crashed = true;
                    crashMove = crashPower;
                }
            }
            else
            {
                if (holder.transform.localPosition.x > GlobalDefines.g_BlockStartX + (GlobalDefines.g_BlockCountPerLine - 2) * GlobalDefines.g_BlockTermX)
                {
                    prevMapX = (GlobalDefines.g_BlockCountPerLine - 2);
                    holder.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + (GlobalDefines.g_BlockCountPerLine - 2) * GlobalDefines.g_BlockTermX, holder.transform.localPosition.y);
                    originX = ownSprite.transform.localPosition.x;
                    crashed = true;
                    crashMove = crashPower;
                }
            }
        }
    }

    public override void BeforeWave(int _mapX, int _mapY)
    {
        if (holder.mapY == 1)//닿을때
            return;
        
        // While not shaking, step one cell in the current direction, clamp to [0,
        // g_BlockCountPerLine - 2] and turn around at either end: mapX 1 moving left becomes 0
        // with leftmove false. prevMapX is synced so FrameCheck tracks cells from the new column.
        if (!crashed)
        {
            holder.mapX += leftmove ? -1 : 1;
            if(holder.mapX >= GlobalDefines.g_BlockCountPerLine - 2)
            {
                holder.mapX = GlobalDefines.g_BlockCountPerLine - 2;
                leftmove = true;
            }
            if (holder.mapX <= 0)
            {
                holder.mapX = 0;
                leftmove = false;
            }
            prevMapX = holder.mapX;
        }
    }

    /// <summary>
    /// Collapses every BLOCK-kind holder in the covered cells, mapX to mapX + width - 1, adding
    /// each one's Glood to the boss first. It then checks the single cell ahead: mapX - 1 when
    /// moving left, mapX + 2 when moving right. At the row limit the cell ahead is skipped, since
    /// it would fall outside the map.
    /// </summary>
    public void CrashCheck()
    {
        MapHolder target = null;
        for(int i = 0; i < width; i++)
        {
            target = BlockManager.Instance.blockMap[holder.mapX + i, holder.mapY];
            if (target != null && target != holder && target.holderKind == (int)GlobalDefines.g_HolderKind.BLOCK)//머리
            {
                BlockHolder h = target.GetComponent<BlockHolder>();
                holder.AddGlood(h.Glood);
                h.block.CollapseSelf();
            }
        }
        if (leftmove)
        {
            if (holder.mapX <= 0)
            {
                return;
            }
            target = BlockManager.Instance.blockMap[holder.mapX - 1, holder.mapY];
            if (target != null && target != holder && target.holderKind == (int)GlobalDefines.g_HolderKind.BLOCK)//머리
            {
                BlockHolder h = target.GetComponent<BlockHolder>();
                holder.AddGlood(h.Glood);
                h.block.CollapseSelf();
            }
        }
        else
        {
            if (holder.mapX >= GlobalDefines.g_BlockCountPerLine - 2)
            {
                return;
            }
            target = BlockManager.Instance.blockMap[holder.mapX + 2, holder.mapY];
            if (target != null && target != holder && target.holderKind == (int)GlobalDefines.g_HolderKind.BLOCK)//머리
            {
                BlockHolder h = target.GetComponent<BlockHolder>();
                holder.AddGlood(h.Glood);
                h.block.CollapseSelf();
            }
        }
    }

    /// <summary>
    /// The star reward is gated by bossStarGet and saved at once. It is 10 stars, a centre star and
    /// nine stars at 40° steps on radius 400, or for the last fish type 20 stars plus a ring of ten
    /// at 36° on radius 200. Quest progress counts every destroyed boss.
    /// </summary>
    public override void BeforeDestroy()
    {
        base.BeforeDestroy();
        holder.imBoss = false;
        if (!PlayerManager.Instance.bossStarGet)
        {
            if (fishType != GlobalDefines.g_FishCount - 1)
            {
                PlayerManager.Instance.AddStar(10);
                FieldItemManager.Instance.CreateStarEffectDelay(holder.transform.localPosition, 10, 0.5f, GlobalDefines.g_FireworkDelay, Vector3.zero);
                for (int i = 0; i < 9; i++)
                    FieldItemManager.Instance.CreateStarEffectDelay(holder.transform.localPosition, 0, 0.5f, GlobalDefines.g_FireworkDelay, Quaternion.Euler(0f, 0f, i * 40) * new Vector3(0f, 400f));
            }
            else
            {
                PlayerManager.Instance.AddStar(20);
                FieldItemManager.Instance.CreateStarEffectDelay(holder.transform.localPosition, 10, 0.5f, GlobalDefines.g_FireworkDelay, Vector3.zero);
                for (int i = 0; i < 9; i++)
                    FieldItemManager.Instance.CreateStarEffectDelay(holder.transform.localPosition, 0, 0.5f, GlobalDefines.g_FireworkDelay, Quaternion.Euler(0f, 0f, i * 40) * new Vector3(0f, 400f));
                for (int i = 0; i < 10; i++)
                    FieldItemManager.Instance.CreateStarEffectDelay(holder.transform.localPosition, 0, 0.5f, GlobalDefines.g_FireworkDelay, Quaternion.Euler(0f, 0f, i * 36) * new Vector3(0f, 200f));
            }
            PlayerManager.Instance.bossStarGet = true;
            DataManager.Instance.Save_playerData();
        }

        QuestManager.Instance.RenewProgress((int)GlobalDefines.g_QuestType.FISH, 1);
    }

    public override void Init(BlockHolder _holder)
    {
        // METAL is an unresolved boss. It is rewritten to FISH_1 + fishType, so a reload with kind
        // >= FISH_1 rebuilds the same fish.
        if (_holder.kind == (int)GlobalDefines.g_BlockKind.METAL)
        {
            // Past stage 50 the type is random. A roll equal to the current fishType moves to the
            // next type, so a roll of g_FishCount - 1 wraps to 0; up to stage 50 the type is
            // always 0.
            if ((int)BlockManager.Instance.stage > 50)
            {
                int rand = UnityEngine.Random.Range(0, GlobalDefines.g_FishCount);
                if (rand == fishType)
                    rand = (rand + 1) % GlobalDefines.g_FishCount;
                fishType = rand;
            }
            else
                fishType = 0;
            // The last fish type doubles its starting glood.
            _holder.kind += 2 + fishType;
            if (fishType == GlobalDefines.g_FishCount - 1)
                _holder.AddGlood(_holder.Glood);
        }
        else if (_holder.kind >= (int)GlobalDefines.g_BlockKind.FISH_1)
        {
            fishType = _holder.kind - (int)GlobalDefines.g_BlockKind.FISH_1;
        }

        // holder must be assigned before CrashCheck, which reads it; prevMapX is taken after
        // base.Init.
        holder = _holder;
        holder.imBoss = true;
        CrashCheck();
        base.Init(_holder);
        prevMapX = holder.mapX;
        holder.SetGloodLabelSort(55);

        // Copies this fish type's animation frames from BlockManager's table; the plate sprite is
        // index 1 only for the last type.
        for (int i = 0; i < GlobalDefines.g_FishCut; i++)
            fishCuts[i] = BlockManager.Instance.fishCuts[fishType, i];

        ownSprite.sprite = plateSprite[fishType == GlobalDefines.g_FishCount - 1 ? 1 : 0];
        ownFish.flipX = !leftmove;

        holder.gloodLabel.transform.localPosition = new Vector3(0.5f, 1.5f);

        ownFish.sprite = fishCuts[0];
        
    }
}
