using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

/// <summary>
/// Quest table and progress: play reports counts by quest type, a quest whose count reaches its
/// cost becomes claimable, and claiming pays stars or a quest cat. Progress is kept with OFF_Save
/// under "quest_state".
/// </summary>
public class QuestManager : Singleton<QuestManager>
{
	[Serializable]
	public class Quest
	{
		public int type;
		public string name;
		public string content;
		public int cost;
		public int reward_type;	// 1 stars, 2 cat
		public int reward_cost;	// star amount or cat index
	}

	public Quest[] data = new Quest[0];

	private UserData_Quest m_userdata;
	public UserData_Quest userdata
	{
		get
		{
			if (m_userdata == null)
				m_userdata = new UserData_Quest();
			// Arrays are sized to the quest types and the table, so a shorter saved state still fits.
			if (m_userdata.act_count == null || m_userdata.act_count.Length < (int)GlobalDefines.g_QuestType.END)
				Array.Resize(ref m_userdata.act_count, (int)GlobalDefines.g_QuestType.END);
			if (m_userdata.clear_state == null || m_userdata.clear_state.Length < data.Length)
				Array.Resize(ref m_userdata.clear_state, data.Length);
			return m_userdata;
		}
		set
		{
			m_userdata = value;
		}
	}

	public void QuestDataInit(StringReader _reader)
	{
		data = JsonMapper.ToObject<Quest[]>(_reader);
	}

	public void RenewProgress(int _type, int _amount)
	{
		userdata.act_count[_type] += _amount;
		for (int i = 0; i < data.Length; i++)
		{
			if (data[i].type == _type && userdata.clear_state[i] == 0 && userdata.act_count[_type] >= data[i].cost)
				userdata.clear_state[i] = 1;
		}
		Save();
	}

	public bool QuestNotiCheck()
	{
		for (int i = 0; i < data.Length; i++)
			if (userdata.clear_state[i] == 1)
				return true;
		return false;
	}

	public void GetReward(int _id, Transform _popupParent)
	{
		if (userdata.clear_state[_id] != 1)
			return;
		userdata.clear_state[_id] = 2;
		string text;
		if (data[_id].reward_type == 2)
		{
			Singleton<PlayerManager>.Instance.CatraOpen(data[_id].reward_cost, 0);
			text = STM.I.Trans("새 고양이") + " " + (data[_id].reward_cost + 1);
		}
		else
		{
			Singleton<PlayerManager>.Instance.AddStar(data[_id].reward_cost);
			text = data[_id].reward_cost + " " + STM.I.Trans("별");
		}
		Save();
		STM.I.PopupOk(this, _popupParent, STM.I.Trans("퀘스트 보상"), text);
	}

	void Save()
	{
		Dictionary<string, string> _netdata = new Dictionary<string, string>();
		_netdata.Add("quest_state", JsonUtility.ToJson(userdata));
		StartCoroutine(Net_ST.I.OFF_Save(_netdata, null, false));
	}
}
