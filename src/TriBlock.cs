/*
 * A triangle block in four orientations. An unresolved TRI kind picks an angle, random 0 to 3
 * unless fixedAngle is set, and stores kind TRI + angle + 1; any other kind derives the angle as
 * kind - 2. InitByAngle rotates in 90° steps and offsets whiteBail, and OnDisable undoes the
 * rotation and the label offset.
 */
using UnityEngine;

public class TriBlock : Block
{
    int angleRand;
    public int fixedAngle = -1;

    void OnDisable()
    {
        // Case 0 of InitByAngle sets no rotation of its own, so this reset is what leaves a later
        // angle-0 Init unrotated.
        transform.localEulerAngles = new Vector3(0f, 0f);
        holder.gloodLabel.transform.localPosition = new Vector3(0f, 0f);
    }

    //4종류 있고, 아직 어느 녀석인지 판별 안됐으면 Init하면서 판별해서 넣어줌
    public override void Init(BlockHolder _holder)
    {
        base.Init(_holder);
        if (_holder.kind == (int)GlobalDefines.g_BlockKind.TRI)
        {
            if (fixedAngle == -1)
                angleRand = UnityEngine.Random.Range(0, 4);
            else
                angleRand = fixedAngle;
            InitByAngle(angleRand);
            _holder.kind += angleRand + 1;
        }
        else
        {
            // Kind 4 gives angle 2, a 180° rotation.
            angleRand = _holder.kind -2;
            InitByAngle(angleRand);
        }

        ownSprite.sprite = BlockManager.Instance.triSprite[angleRand];
    }

    void InitByAngle(int _angle)
    {
        switch (_angle)
        {
            case 0:
                whiteBail.transform.localPosition = Vector3.zero;
                break;
            case 1:
                transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                whiteBail.transform.localPosition = new Vector3(0.008f, 0.01f);
                break;
            case 2:
                transform.localEulerAngles = new Vector3(0f, 0f, 180f);
                whiteBail.transform.localPosition = new Vector3(0.034f, -0.026f);
                break;
            case 3:
                transform.localEulerAngles = new Vector3(0f, 0f, 270f);
                whiteBail.transform.localPosition = new Vector3(0.01f, -0.029f);
                break;
        }
    }
}
