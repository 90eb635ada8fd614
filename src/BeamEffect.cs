using UnityEngine;

public class BeamEffect : MonoBehaviour 
{
    public SpriteRenderer ownSprite;

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Stretches vertically while it fades, and is destroyed once its y scale passes 100.
        transform.localScale += new Vector3(0f, 100f) * Time.deltaTime * GlobalDefines.g_BeamSpeed;
        ownSprite.color -= new Color(0f, 0f, 0f, 1f) * Time.deltaTime * GlobalDefines.g_BeamSpeed;
        if (transform.localScale.y > 100)
        {
            GameObject.Destroy(gameObject);
        }
	}
}
