/*
 * Pools the ItemHolder objects placed on the block grid. A new holder reuses an inactive pooled
 * object when one exists and otherwise instantiates holderSample under itemParent. GameStart must
 * run before the other methods, because itemCont is excluded from serialization and starts null.
 * Grid moves, line breaks and ClearUsedItem act only on active holders and hide them rather than
 * destroy them, while GameOver destroys every pooled object and empties the list. Star effects
 * with an optional "+N" label are spawned separately and are not pooled.
 */
using System.Collections.Generic;
using UnityEngine;

public class FieldItemManager : Singleton<FieldItemManager>
{
    public List<GameObject> Samples;
    [System.NonSerialized]
    public List<ItemHolder> itemCont;
    public GameObject holderSample;
    public GameObject starEffectSample;
    public GameObject starLabelSample;
    public Transform itemParent;
    public Transform starLabelParent;
    public Transform starIconTrans;
    public Transform PopupParent;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void GameStart()
    {
        // An existing list is emptied and reused, so later calls always see an empty pool rather
        // than a null one.
        if(itemCont == null)
        {
            itemCont = new List<ItemHolder>();
        }
        else
        {
            itemCont.Clear();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void WaveItems(int _xpos, int _ypos)
    {
        for(int i=0; i<itemCont.Count; i++)
        {
            // Inactive entries are pooled spares and are not moved.
            if (!itemCont[i].gameObject.activeInHierarchy) continue;
            itemCont[i].MovePos(_xpos, _ypos);
        }
    }

    public void BreakHorizonLine(int _start, int _end)
    {
        for (int i = 0; i < itemCont.Count; i++)
        {
            if (!itemCont[i].gameObject.activeInHierarchy) continue;
            // Both bounds are inclusive: with _start 2 and _end 4, holders on rows 2, 3 and 4 are
            // hidden.
            if (itemCont[i].mapY < _start || itemCont[i].mapY > _end) continue;
            itemCont[i].gameObject.SetActive(false);
        }
    }

    public void CreateStarEffect(Vector3 _position, int _starValue = 0, float _starScale = 1.5f)
    { // 0이면 라벨생성까지 할 필요 없음
        GameObject obj;

        obj = GameObject.Instantiate(starEffectSample);
        obj.transform.parent = itemParent;
        // The effect is scaled by 100 on x and y, so the default _starScale of 1.5 gives 150.
        obj.transform.localScale = new Vector3(100f, 100f) * _starScale;
        obj.transform.localPosition = _position;
        obj.name = "Stars";

        // A _starValue of 0 means no label; a value of 5 produces a label reading "+5" at the
        // centre of starLabelParent.
        if (_starValue == 0) return;
        obj = GameObject.Instantiate(starLabelSample);
        obj.transform.parent = starLabelParent;
        obj.transform.localScale = new Vector3(1f, 1f);
        obj.transform.localPosition = Vector3.zero;
        obj.name = "StarLabel";
        obj.GetComponent<UILabel>().text = "+" + _starValue.ToString();
    }

    public void CreateStarEffectDelay(Vector3 _position, int _starValue, float _starScale, float _delayTime, Vector3 _delayMove)
    {
        GameObject obj;

        obj = GameObject.Instantiate(starEffectSample);
        obj.transform.parent = itemParent;
        obj.transform.localScale = new Vector3(100f, 100f) * _starScale;
        obj.transform.localPosition = _position;
        obj.name = "Stars";
        // Differs from CreateStarEffect only in passing the delay and the offset to the spawned
        // StarEffect component.
        StarEffect script = obj.GetComponent<StarEffect>();
        script.delayTime = _delayTime;
        script.delayMove = _delayMove;

        if (_starValue == 0) return;
        obj = GameObject.Instantiate(starLabelSample);
        obj.transform.parent = starLabelParent;
        obj.transform.localScale = new Vector3(1f, 1f);
        obj.transform.localPosition = Vector3.zero;
        obj.name = "StarLabel";
        obj.GetComponent<UILabel>().text = "+" + _starValue.ToString();
    }

    public void CreateNewHolder(int _kind, int _xPoint, int _yPoint)
    {
        bool hasOwn = false;
        GameObject obj = null;
        ItemHolder have = null;
        for (int i = 0;i < itemCont.Count;i++)
        {
            // The first inactive holder found is recycled, and it keeps the name and id it was
            // given when first created.
            if (itemCont[i].gameObject.activeInHierarchy) continue;
            obj = itemCont[i].gameObject;
            have = itemCont[i];
            obj.SetActive(true);
            obj.transform.localScale = new Vector3(100f, 100f);
            // Grid cell to local position: column 2 lands at g_BlockStartX + 2 * g_BlockTermX, and
            // rows use the Y start and step the same way.
            obj.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + _xPoint * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + _yPoint * GlobalDefines.g_BlockTermY);
            hasOwn = true;
            break;
        }
        if(!hasOwn)
        {
            obj = GameObject.Instantiate(holderSample);
            obj.transform.parent = itemParent;
            obj.transform.localScale = new Vector3(100f, 100f);
            obj.transform.localPosition = new Vector3(GlobalDefines.g_BlockStartX + _xPoint * GlobalDefines.g_BlockTermX, GlobalDefines.g_BlockStartY + _yPoint * GlobalDefines.g_BlockTermY);
            obj.name = "Item_" + itemCont.Count;

            have = obj.GetComponent<ItemHolder>();
            // The id equals the holder's index in itemCont, because Count is read before the Add.
            have.id = itemCont.Count;
            itemCont.Add(have);
        }
        if (have != null)
        {
            have.Init(_kind, _xPoint, _yPoint);
        }
    }

    public void ClearUsedItem()
    {
        for (int i = 0; i < itemCont.Count; i++)
        {
            if (!itemCont[i].gameObject.activeInHierarchy) continue;
            if (!itemCont[i].used) continue;
            // A used item is taken out of BlockManager's map before it is hidden, which leaves it
            // free for CreateNewHolder to hand out again.
            Singleton<BlockManager>.Instance.BlockMapRemove(itemCont[i]);

            itemCont[i].gameObject.SetActive(false);
        }
    }

    public void GameOver()
    {
        for (int i = 0; i < itemCont.Count; i++)
        {
            // Inactive spares are destroyed too, so the next game rebuilds the pool from scratch.
            GameObject.Destroy(itemCont[i].gameObject);
        }
        itemCont.Clear();
    }
}
