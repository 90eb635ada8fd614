/*
 * A block that takes ball power times iron as damage from any collision with an object tagged
 * "Ball". Init shows one of three shields, picked at random.
 */
using UnityEngine;

public class MirrorBlock : Block
{
    public int handDirection = 0;

    public GameObject[] ownShields;

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Ball")
        {
            Broker b = col.transform.GetComponent<Broker>();
            CollapseSelf(b.power * iron);
        }
    }

    public override void Init(BlockHolder _holder)
    {
        base.Init(_holder);
        // The integer Range excludes its upper bound, so the direction is 1 to 3 and it selects
        // shield index direction - 1.
        handDirection = UnityEngine.Random.Range(1, 4);
        for (int i = 0; i < 3; i++)
            ownShields[i].SetActive(i==handDirection -1);
    }
}
