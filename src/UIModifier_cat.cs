/*
 * Editor helper run from the context menu. It restyles a named child sprite with the given atlas
 * and sprite name, renames it, anchors it inside its parent with fixed insets and sets it to
 * white. It then clears the parent sprite's atlas.
 */
using UnityEngine;

public class UIModifier_cat : MonoBehaviour {
	public string childName;
	public UIAtlas atlasName;
	public string spriteName;

	// Use this for initialization
	void Start () {
	
	}

	[ContextMenu ("Do Your Job")]
	public void DoYourJob () {
		Transform tr = this.transform.Find(childName);
		UISprite mySprite = tr.GetComponent<UISprite>();
		mySprite.atlas = atlasName;
		mySprite.gameObject.name = "Sprite_<#Cat>백판";
		mySprite.spriteName = spriteName;
		mySprite.SetAnchor (tr.transform.parent.gameObject, 3, 3, -3, 21);
		mySprite.color = Color.white;
		
		mySprite = tr.transform.parent.GetComponent<UISprite>();
		mySprite.atlas = null;

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
