/*
 * Shows the quest notice marker according to QuestManager.QuestNotiCheck; nothing happens until
 * Init is called, after which Update re-runs Init whenever the result changes.
 */
using UnityEngine;

public class QuestNotiCheck : MonoBehaviour {
	public GameObject notice;
	private bool inited;
	private bool noticeState;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(inited)
		{
			if(noticeState != Singleton<QuestManager>.Instance.QuestNotiCheck())
			{
				Init();
			}
		}
	}

	public void Init()
	{
		inited = true;
		noticeState = Singleton<QuestManager>.Instance.QuestNotiCheck();
		if(noticeState)
		{
			notice.gameObject.SetActive(true);
		}else{
			notice.gameObject.SetActive(false);
		}
	}
}
