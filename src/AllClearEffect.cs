/*
 * Plays a bell once, as soon as its bell component is enabled, and then, while allClear is set,
 * spawns five star effects in a row, 0.2 seconds apart. The object destroys itself about two
 * seconds after it appears. Start raises the mesh sorting order to 100 so the effect draws above
 * renderers with lower orders in its sorting layer.
 */
using UnityEngine;

public class AllClearEffect : MonoBehaviour 
{
    float timer = 5f;
    public UILabel localText;
    public UIPlaySound bell;
    bool bellPlayed;
    /// <summary>
    /// Counts the stars still to spawn, from 5 down to 0; each time gate below checks the count, so
    /// each star fires exactly once even across slow frames.
    /// </summary>
    int starCount = 5;

	void Start () 
    {

        GetComponent<MeshRenderer>().sortingOrder = 100;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // bellPlayed makes the bell ring only on the first frame bell.enabled is true.
        if(!bellPlayed && bell.enabled)
        {
            bellPlayed = true;
            bell.Play();
        }
        timer -= Time.deltaTime;

        if (allClear)
        {
            if (timer < 4.8f && starCount == 5)
            {
                // The position is offset by (300 - 100 * starCount, 100): count 5 puts the star
                // 200 left of centre, and counts 4 to 1 step right by 100 each, ending 200 right;
                // only this first call passes 5 where the others pass 0.
                FieldItemManager.Instance.CreateStarEffect(transform.localPosition - new Vector3(-300 + starCount * 100, -100f), 5, 1.5f);
                starCount = 4;
            }
            if (timer < 4.6f && starCount == 4)
            {
                FieldItemManager.Instance.CreateStarEffect(transform.localPosition - new Vector3(-300 + starCount * 100, -100), 0, 1.5f);
                starCount = 3;
            }
            if (timer < 4.4f && starCount == 3)
            {
                FieldItemManager.Instance.CreateStarEffect(transform.localPosition - new Vector3(-300 + starCount * 100, -100), 0, 1.5f);
                starCount = 2;
            }
            if (timer < 4.2f && starCount == 2)
            {
                FieldItemManager.Instance.CreateStarEffect(transform.localPosition - new Vector3(-300 + starCount * 100, -100), 0, 1.5f);
                starCount = 1;
            }
            if (timer < 4f && starCount == 1)
            {
                FieldItemManager.Instance.CreateStarEffect(transform.localPosition - new Vector3(-300 + starCount * 100, -100), 0, 1.5f);
                starCount = 0;
            }
        }
        if (timer < 3f)
        {
            GameObject.Destroy(gameObject);
        }
	}
    public bool allClear = true;
}
