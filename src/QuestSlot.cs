/*
 * Fills one quest row from QuestManager data and user progress by id, and claims its reward
 * through QuestManager when pressed.
 */
using UnityEngine;

public class QuestSlot : MonoBehaviour {
	public QuestUI UImama;

	public int id;

	public UISprite ownIcon;
	public UILabel ownTitle;
	public UILabel ownSub;
	public UILabel ownDoing;
	public UIProgressBar ownProg;

	public GameObject footParent;

	public GameObject starParent;
	public GameObject catraParent;

	public UILabel rewardStar;
	public UISprite rewardCatra;

	public UISprite ownStatIcon;

	public GameObject notiObj;

	public void Init(int _id){
		id = _id;

		var _data = Singleton<QuestManager>.Instance.data[_id];

		ownIcon.spriteName = "quest_icon_" + _data.type.ToString("D2");
		// All but the last two characters of the name go through translation and the last two are
		// added unchanged, so a name needs at least two characters.
		ownTitle.text = STM.I.Trans(_data.name.Substring(0, _data.name.Length - 2)) + _data.name.Substring(_data.name.Length - 2, 2);
		ownSub.text = _data.content;

		// Progress is clamped to 0..cost: with cost 10, a count of 13 shows "10/10" and a full
		// bar.
		ownDoing.text = Mathf.Clamp(Singleton<QuestManager>.Instance.userdata.act_count[_data.type], 0, _data.cost) + "/" + _data.cost;
		ownProg.value = (float)Mathf.Clamp(Singleton<QuestManager>.Instance.userdata.act_count[_data.type], 0, _data.cost) / _data.cost;


		// clear_state 1 shows the notice dot; 2 shows the foot marker and hides both rewards.
		if(Singleton<QuestManager>.Instance.userdata.clear_state[_id] == 1)
		{
			notiObj.SetActive(true);
		}else{
			notiObj.SetActive(false);
		}

		if(Singleton<QuestManager>.Instance.userdata.clear_state[_id] == 2)
		{
			footParent.SetActive(true);
			starParent.SetActive(false);
			catraParent.SetActive(false);
		}else{
			starParent.SetActive(_data.reward_type == 1 ? true : false);
			catraParent.SetActive(_data.reward_type == 2 ? true : false);

			footParent.SetActive(false);

			if(_data.reward_type == 1)
			{
				rewardStar.text = "" + _data.reward_cost;
			}
			if(_data.reward_type == 2)
			{
				// reward_cost picks the character: 0 shows sprite cat_1 and reads catraType[0] for
				// the stat icon; types outside 1 to 4 leave the icon unchanged.
				rewardCatra.spriteName = "cat_" + (_data.reward_cost + 1);
				rewardCatra.MakePixelPerfect();

				switch(Singleton<PlayerManager>.Instance.catraType[_data.reward_cost])
				{
				case 1:
					ownStatIcon.spriteName = "cha_ball_copy";
					break;
				case 2:
					ownStatIcon.spriteName = "cha_beam";
					break;
				case 3:
					ownStatIcon.spriteName = "cha_crover";
					break;
                case 4:
                    ownStatIcon.spriteName = "cha_skill";
                    break;
                }
			}
		}

		this.gameObject.SetActive(true);
	}
	public void DoYourJob () {
		Singleton<QuestManager>.Instance.GetReward(id, UImama.transform);
		// ResetState on the owning QuestUI runs after the reward is granted.
		UImama.ResetState();
	}
}
