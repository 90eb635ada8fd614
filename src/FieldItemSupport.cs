/*
 * Copies the prefab samples and UI transforms set on this scene object into the FieldItemManager
 * singleton in Start. This object's own transform becomes the parent for field items. inited turns
 * true once every reference is assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class FieldItemSupport : MonoBehaviour
{
    public List<GameObject> Samples;
    public GameObject holderSample;
    public GameObject starEffectSample;
    public GameObject starLabelSample;
    public Transform starLabelParent;
    public Transform starIconTrans;
    public Transform PopupParent;
    public bool inited = false;

    // Start is called before the first frame update
    void Start()
    {
        Singleton<FieldItemManager>.Instance.Samples = Samples;
        Singleton<FieldItemManager>.Instance.holderSample = holderSample;
        Singleton<FieldItemManager>.Instance.starEffectSample = starEffectSample;
        Singleton<FieldItemManager>.Instance.starLabelSample = starLabelSample;
        Singleton<FieldItemManager>.Instance.starLabelParent = starLabelParent;
        // itemParent comes from this transform, not from an inspector field.
        Singleton<FieldItemManager>.Instance.itemParent = transform;
        Singleton<FieldItemManager>.Instance.starIconTrans = starIconTrans;
        Singleton<FieldItemManager>.Instance.PopupParent = PopupParent;

        inited = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
