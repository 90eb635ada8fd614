/*
 * Hands the sample prefabs, step colors, sprites, bell clips, score label and effect objects set
 * on this scene component to the BlockManager singleton in Start. It also makes this object's own
 * transform the block parent. The inited flag turns true only after every reference has been
 * copied, so other code can poll it before relying on those BlockManager fields.
 */
using UnityEngine;

public class BlockSupport : MonoBehaviour
{
    public GameObject holderSample;
    public GameObject adderSample;
    public GameObject beamSample;
    public GameObject bellSample;
    public GameObject boomSample;
    public GameObject[] blockSamples;
    public Color[] stepColor;
    public Sprite[] triSprite;
    public AudioClip[] blockBells;
    public UILabel scoreText;
    public GameObject clearEffect;
    public GameObject nuRecordEffect;
    public GameObject warnEffect;
    public int startStage;
    public bool inited = false;
    // Start is called before the first frame update
    void Start()
    {
        Singleton<BlockManager>.Instance.holderSample = holderSample;
        Singleton<BlockManager>.Instance.adderSample = adderSample;
        Singleton<BlockManager>.Instance.beamSample = beamSample;
        Singleton<BlockManager>.Instance.bellSample = bellSample;
        Singleton<BlockManager>.Instance.boomSample = boomSample;
        Singleton<BlockManager>.Instance.stepColor = stepColor;
        Singleton<BlockManager>.Instance.blockSamples = blockSamples;
        Singleton<BlockManager>.Instance.triSprite = triSprite;
        Singleton<BlockManager>.Instance.blockBells = blockBells;
        Singleton<BlockManager>.Instance.scoreText = scoreText;
        Singleton<BlockManager>.Instance.startStage = startStage;

        Singleton<BlockManager>.Instance.clearEffect = clearEffect;
        Singleton<BlockManager>.Instance.nuRecordEffect = nuRecordEffect;
        Singleton<BlockManager>.Instance.warnEffect = warnEffect;

        // BlockManager gets this component's own transform as the parent for blocks, not an
        // inspector field.
        Singleton<BlockManager>.Instance.blockParent = transform;
        inited = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
