/*
 * Editor helper run from the context menu. It finds two named children, sets each one's label font
 * size to 36 and anchors the label to this object with fixed offsets.
 */
using UnityEngine;

public class UIModifier : MonoBehaviour {
	public string childName1;
	public string childName2;

	// Use this for initialization
	void Start () {
	
	}

	[ContextMenu ("Do Your Job")]
	public void DoYourJob () {
		// A missing child makes the following GetComponent call throw.
		Transform tr = this.transform.Find(childName1);
		UILabel myLabel = tr.GetComponent<UILabel>();
		myLabel.fontSize = 36;
		myLabel.SetAnchor (this.gameObject, 117, -77+116, -197, -31);
		
		
		tr = this.transform.Find(childName2);
		myLabel = tr.GetComponent<UILabel>();
		myLabel.fontSize = 36;
		myLabel.SetAnchor (this.gameObject, -39-187, -77+116, -26, -31);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
