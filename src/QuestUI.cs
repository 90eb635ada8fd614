using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quest popup: one QuestSlot per quest in the table, refreshed after a reward is taken.
/// </summary>
public class QuestUI : MonoBehaviour
{
	public QuestSlot slotSample;
	public UITable table;

	List<QuestSlot> slots = new List<QuestSlot>();

	void Start()
	{
		slotSample.gameObject.SetActive(false);
		for (int i = 0; i < Singleton<QuestManager>.Instance.data.Length; i++)
		{
			GameObject obj = Instantiate(slotSample.gameObject);
			obj.transform.parent = table.transform;
			obj.transform.localScale = Vector3.one;
			obj.name = "Quest_" + i;
			QuestSlot slot = obj.GetComponent<QuestSlot>();
			slot.UImama = this;
			slot.Init(i);
			slots.Add(slot);
		}
		table.Reposition();
	}

	public void ResetState()
	{
		for (int i = 0; i < slots.Count; i++)
			slots[i].Init(slots[i].id);
	}

	public void Close()
	{
		Destroy(gameObject);
	}
}
