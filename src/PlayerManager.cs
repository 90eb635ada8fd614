/*
 * Tracks the player's long-term progress and per-run state. This covers four upgrade levels
 * derived from owned cats, per-run skill item use with escalating prices, and the cat ownership
 * array with its counts and gacha pricing. Ownership changes go through CatraOpen, which
 * recomputes the upgrade levels and writes levels, owned cats and the gem balance through
 * Net_ST.OFF_Save. Off_Load reads levels and scores back and then starts BallManager. SaveUserdata
 * and LoadUserdata exchange the per-run fields with UserData, and GameOver resets them for the
 * next run.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : Singleton<PlayerManager>, MonoBehaviour_Event
{
    
    /// <summary>
    /// Slots 0 to 3 are saved as up_ball, up_beam, up_luck and up_price; slot 3 lowers item prices
    /// by 10 percent per level in GetItemPrice.
    /// </summary>
    public int[] UpgradeLevel = new int[4];
    /// <summary>
    /// Counts uses of each of the four skill items in the current run; GetItemPrice and UseItem
    /// branch on whether the count is still 0.
    /// </summary>
    public int[] itemUse = new int[4];
    public bool gameOvered;
    public int dirtyCount = 1;	// 힘 스킬 아이템 사용시 라인 지우기를 어디까지 부술지(오염도)
    public int useReattackChance = 2; // 부활 소지 주머니

    int itemUseAchieve;

    /// <summary>
    /// Base price pair per item kind, first use and second use; GameOver copies these columns back
    /// into itemPrice1 and itemPrice2.
    /// </summary>
    public int[,] itemPrice = new int[,] { { 10, 20 }, { 20, 30 }, { 30, 60 }, { 50, 100 } };
    /// <summary>
    /// itemPrice1 and itemPrice2 are the current pair and advance like a Fibonacci step on each
    /// repeat use, so kind 0 charges 10, 20, 30, 50, 80.
    /// </summary>
    public int[] itemPrice1 = new int[] { 10, 20, 30, 50 };
    public int[] itemPrice2 = new int[] { 20, 30, 60, 100 };
	
    public int[] upgradePrice = new int[] { 50, 75, 75, 100 };

    public int shopState;
    public int highscore = -1;  // 내 주간 점수
    public int bestscore = -1;  // 내 역대 점수
    public int death_stage = 0;
    public bool offlined;	// 오프라인 여부 확인
    public bool bestBreak;

    public bool rescueChance = true;    // 죽고 전면광고 보면 살리기, 게임 시작시 활성화

    /// <summary>
    /// Type of each cat by index. UpgradeLevelRefresh counts owned cats of types 1 to 4 into
    /// UpgradeLevel slots 0 to 3; type 0 counts toward none.
    /// </summary>
    public int[] catraType = new int[] {0, 1, 1, 1, 1, 1, 2, 1, 1, 3, 2, 3, 2, 1, 1, 4, 3, 3, 3, 1, 1,
        3, 2, 4, 1, 1, 1, 1, 4, 3, 4, 4, 3, 3, 2, 2};
    public List<int> nuChara = new List<int>();

	private int chosenCatra;
    /// <summary>
    /// Every assignment is written to PlayerPrefs "nowCatra", which GameStart reads back.
    /// </summary>
    public int chosenChara
    {
        get
        {
			return chosenCatra;
		}
		set
		{
			chosenCatra = value;
			PlayerPrefs.SetInt("nowCatra", chosenCatra);
		}
    }
	private int[] catraGet;
	/// <summary>
	/// When the array is null or empty, reading this creates a g_CatraAllMax array with only cat 0
	/// owned and getCount 1. Methods that use the catraGet field directly need this getter or the
	/// setter to have run first.
	/// </summary>
	public int[] CatraGet
	{
		get
		{
			if (catraGet == null || catraGet.Length == 0)
			{
				catraGet = new int[GlobalDefines.g_CatraAllMax];
				catraGet[0] = 1;
				getCount = 1;
			}
			return catraGet;
		}
		set
		{
			// Copies the given flags into a fresh array and recounts getCount and getQuestCount.
			// gachaComplete is only ever set true here, when indices 0 through g_CatraGachaMax - 1
			// are all 1. For example, with g_CatraGachaMax 3 and input {1,1,1,0,1}, getCount
			// becomes 4, getQuestCount 1 and gachaComplete true.
			int[] newArray = value;
			catraGet = new int[GlobalDefines.g_CatraAllMax];
			getCount = 0;
			getQuestCount = 0;
			bool gachaFlag = true;
			for (int i = 0; i < newArray.Length; i++)
			{
				catraGet[i] = newArray[i];
				if (catraGet[i] == 1)
				{
					getCount++;
					if (i >= GlobalDefines.g_CatraGachaMax)
					{
						getQuestCount++;
					}
				}
				else
				{
					gachaFlag = false;
				}
				if (i == GlobalDefines.g_CatraGachaMax - 1 && gachaFlag)
				{
					gachaComplete = true;
				}
			}
		}
	}
    public int getCount;
    public bool gachaComplete;
    public int getQuestCount;

    public Sprite[] charaZip;
    public Sprite[] ballZip;
    public Sprite[] tailZip;
    public bool imageLoaded;
    public float speedTime;

    private bool isListenerSet = false;

    /// <summary>
    /// The flag keeps the Tapjoy spend listener from being registered more than once.
    /// </summary>
    public void Set_Tapjoy()
    {
        if (false == isListenerSet)
        {
            isListenerSet = true;
            Debug.Log("탭조이 리스너 등록");
            G.EventSystem.RegisterListener<OnSpendTapjoyCurrency>(OnSpendTapjoyCurrency); //포인트 소비 등록 리스너
        }
    }

    private void OnSpendTapjoyCurrency(OnSpendTapjoyCurrency e)
    {
        // Passes the event's Balance to Net_ST under the "gem" key, then asks Net_ST to refresh
        // the inventory money.
        Net_ST.I.Call_PrivateValAdd(this, "gem", e.Balance);
        Net_ST.I.Call_InvenMoney(this);
    }

    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        STM.I.Default_Event(this, this.transform, _msg_type, _msg);
    }

	public void GameStart()
	{
		chosenChara = PlayerPrefs.GetInt("nowCatra", 0);
		if (!imageLoaded)
		{
			charaZip = new Sprite[GlobalDefines.g_CatraAllMax];
			ballZip = new Sprite[GlobalDefines.g_CatraAllMax];
			tailZip = new Sprite[GlobalDefines.g_CatraAllMax];
			string root = "Image/Cat/";
			string bundle = string.Empty;
			for (int i = 0; i < GlobalDefines.g_CatraAllMax; i++)
			{
				// D2 pads the one-based number, so index 0 loads "Image/Cat/cat_01", "cat_01_ball"
				// and "cat_01_tail".
				bundle = root + "cat_" + (i + 1).ToString("D2");
				charaZip[i] = Resources.Load<Sprite>(bundle);
				bundle = root + "cat_" + (i + 1).ToString("D2") + "_ball";
				ballZip[i] = Resources.Load<Sprite>(bundle);
				bundle = root + "cat_" + (i + 1).ToString("D2") + "_tail";
				tailZip[i] = Resources.Load<Sprite>(bundle);
			}
		}
	}

    public bool GachaCompleteCheck()
    {
        // Uses the same rule as the CatraGet setter. A gachaComplete already true is returned as
        // is, even if the check fails now.
        bool flagGacha = true;
        for (int i = 0; i < GlobalDefines.g_CatraGachaMax; i++)
        {
            if (catraGet[i] != 1)
            {
                flagGacha = false;
            }
            if (i == GlobalDefines.g_CatraGachaMax - 1 && flagGacha)
            {
                gachaComplete = true;
                break;
            }
        }
        return gachaComplete;
    }

    public void AddStar(int _value)
    {
        Dictionary<string, string> _netdata = new Dictionary<string, string>();
        // The new gem total is Net_ST.I.INVEN_GEM plus _value, so a negative _value spends; the
        // callback only logs the saved pairs.
        _netdata.Add("gem", ((int)Net_ST.I.INVEN_GEM + _value).ToString());
        StartCoroutine(Net_ST.I.OFF_Save(_netdata, () =>
        {
            string datamessage = "[SET]";
            foreach (string key in _netdata.Keys)
            {
                datamessage += "  [" + key + ":" + _netdata[key] + "]";
            }
            Debug.LogWarning(datamessage);
        }, false));
    }

    public int GetItemPrice(int _kind)
    {
        if(itemUse[_kind] == 0)
        {
            // The int product is taken before dividing by 100f. Price 30 at discount level 2 gives
            // 30 * 80 / 100 = 24, and 25 at level 1 gives 22.5, which Mathf.RoundToInt rounds to
            // 22.
            return Mathf.RoundToInt(itemPrice1[_kind] * (100 - UpgradeLevel[3] * 10) / 100f);
        }
        else
        {
            return Mathf.RoundToInt(itemPrice2[_kind] * (100 - UpgradeLevel[3] * 10) / 100f);
        }
    }

    public int GetQuestCatraIndex(int _order)
    {
        int i = 0, k = 0;
        // Looks only at owned cats from g_CatraGachaMax upward; _order 0 returns the first one
        // found, and -1 means fewer than _order + 1 are owned.
        for (i = GlobalDefines.g_CatraGachaMax; i < GlobalDefines.g_CatraAllMax; i++)
        {
            if (catraGet[i] == 1)
            {
                if (_order == k++) { return i; }
            }
        }
        return -1;
    }

    public void UseItem(int _kind)
    {
        Singleton<QuestManager>.Instance.RenewProgress((int)GlobalDefines.g_QuestType.USE_SKILL, 1); // 스킬 아이템 사용 횟수(퀘스트 9번에 저장)

        itemUseAchieve = itemUseAchieve + 1;
        if (itemUseAchieve >= 1)
        {
            G.Platform.Game.SetAchievementComplete("achievement_1st_skill");
        }
        if (itemUseAchieve >= 10)
        {
            G.Platform.Game.SetAchievementComplete("achievement_i_love_skill");
        }
        if (itemUseAchieve >= 100)
        {
            G.Platform.Game.SetAchievementComplete("achievement_skill_addiction");
        }
        // The shift is skipped on the first use, because GetItemPrice moves from itemPrice1 to
        // itemPrice2 after it.
        if (itemUse[_kind] >= 1)
        {
            int temp = itemPrice1[_kind];
            itemPrice1[_kind] = itemPrice2[_kind];
            itemPrice2[_kind] = temp + itemPrice1[_kind];
        }
        PlayerManager.Instance.itemUse[_kind] = PlayerManager.Instance.itemUse[_kind] + 1;
    }
    private void CatraAhieveCheck()
    {
        if (getCount >= 8)
        {
            G.Platform.Game.SetAchievementComplete("achievement_cats");
        }
        if (getCount >= 16)
        {
            G.Platform.Game.SetAchievementComplete("achievement_cat_house");
        }
        if (getCount >= 24)
        {
            G.Platform.Game.SetAchievementComplete("achievement_cat_kingdom");
        }
    }

    public void UpgradeAchieveCheck()
    {
        int allUpgradeLevel;
        int upgradeAchieve;
        // The PlayerPrefs value ends as the highest tier reached in this call, since later checks
        // overwrite earlier ones; a total of 25 stores 2.
        allUpgradeLevel = UpgradeLevel[0] + UpgradeLevel[1] + UpgradeLevel[2] + UpgradeLevel[3];
        upgradeAchieve = PlayerPrefs.GetInt("AchieveUpgrade", 0);
        if (allUpgradeLevel >= 1)
        {
            G.Platform.Game.SetAchievementComplete("Achievement_Upgrade_Start");
            PlayerPrefs.SetInt("AchieveUpgrade", 1);
            upgradeAchieve = 1;
        }
        if (allUpgradeLevel >= 20)
        {
            G.Platform.Game.SetAchievementComplete("Achievement_Upgrade_InProgress");
            PlayerPrefs.SetInt("AchieveUpgrade", 2);
            upgradeAchieve = 2;
        }
        if (allUpgradeLevel >= 40)
        {
            G.Platform.Game.SetAchievementComplete("Achievement_Upgrade_Complete");
            PlayerPrefs.SetInt("AchieveUpgrade", 3);
            upgradeAchieve = 3;
        }
    }

    public void SetItemPrice(int _kind, int _use)
    {
        // Replays the shifts of _use uses on the current pair, skipping the first use as UseItem
        // does; starting from 10 and 20, _use 3 gives 30 and 50. It expects the pair to hold the
        // base prices when called.
        for(int i=0; i< _use; i++)
        {
            if (i >= 1)
            {
                int temp = itemPrice1[_kind];
                itemPrice1[_kind] = itemPrice2[_kind];
                itemPrice2[_kind] = temp + itemPrice1[_kind];
            }
        }
    }
	public int GetGachaPrice()
	{
        // Each step adds 12 times its index, which sums to 50 + 6 * getCount * (getCount - 1);
        // getCount 3 costs 50 + 12 + 24 = 86.
        int nextPrice = 50;
        for (int i = 1; i < getCount; i++)
        {
            nextPrice += 12 * i;
        }
        return nextPrice;
	}

	public int GachaOneTime()
	{
        // Returns -1 when gems fall short; otherwise returns a random unowned index below
        // g_CatraGachaMax that is now owned. A result of 0 means nothing was opened: either every
        // gacha cat is owned, or index 0 was drawn and CatraOpen rejects it.
        if (Net_ST.I.INVEN_GEM < GetGachaPrice())
        {
            return - 1;
        }
        else
        {
            int randomCatraIndex = 0;

            List<int> catraGacha = new List<int>();
			for (int i = 0; i < GlobalDefines.g_CatraGachaMax; i++)
            {
                if (catraGet[i] == 0)
                {
                    catraGacha.Add(i);
                }
            }
            if (catraGacha.Count == 0)
			{
                return 0;
			}
            randomCatraIndex = Random.Range(0, catraGacha.Count);
            if (catraGet[catraGacha[randomCatraIndex]] == 0)
            {
				// The price is evaluated before CatraOpen raises getCount, so the charge is the
				// price for this draw.
				CatraOpen(catraGacha[randomCatraIndex], GetGachaPrice());
                return catraGacha[randomCatraIndex];
            } else
			{
                return 0;
			}
        }
    }

    public void CatraOpen(int _number, int _pay)
    {
        // CatraGet.Length is read first, which creates the array if needed; index 0, out-of-range
        // indices and cats already owned are ignored.
        if (_number <= 0 || _number >= CatraGet.Length || catraGet[_number] == 1)
            return;
        nuChara.Add(_number);
        catraGet[_number] = 1;

        // Levels are recomputed before saving, so the level keys written by UpgradeSave include
        // the new cat.
        UpgradeLevelRefresh();

        UpgradeSave(-_pay);
        getCount++;
        GachaCompleteCheck();
        if (_number >= GlobalDefines.g_CatraGachaMax)
        {
            getQuestCount++;
        }
    }

    /// <summary>
    /// Each slot becomes the number of owned cats whose catraType is slot + 1; owning cats 1, 6 and
    /// 9 (types 1, 2 and 3) gives levels 1, 1, 1, 0. catraType must be at least as long as
    /// catraGet.
    /// </summary>
    private void UpgradeLevelRefresh()
    {
        int maxLevel = 0;
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < catraGet.Length; j++)
            {
                if (catraType[j] == i + 1 && catraGet[j] == 1)
                {
                    switch (i)
                    {
                        case 0:
                            maxLevel++;
                            break;
                        case 1:
                            maxLevel++;
                            break;
                        case 2:
                            maxLevel++;
                            break;
                        case 3:
                            maxLevel++;
                            break;
                    }
                }
            }
            UpgradeLevel[i] = maxLevel;
            maxLevel = 0;
        }
    }

    public void GameOver()
    {
        // Restores per-run values, including the base item prices from itemPrice, ready for the
        // next run.
        for (int i = 0; i < 4; i++)
        {
            itemUse[i] = 0;
            itemPrice1[i] = itemPrice[i, 0];
            itemPrice2[i] = itemPrice[i, 1];
        }
        useReattackChance = 2;
        gameOvered = false;
        offlined = false;
        bestBreak = false;
        rescueChance = true;
    }

    public void UpgradeSave(int _pay)
    {
        Dictionary<string, string> _netdata = new Dictionary<string, string>();
        _netdata.Add("up_ball", UpgradeLevel[0].ToString());
        _netdata.Add("up_beam", UpgradeLevel[1].ToString());
        _netdata.Add("up_luck", UpgradeLevel[2].ToString());
        _netdata.Add("up_price", UpgradeLevel[3].ToString());

        UserData_Catra _userdata;
        _userdata = new UserData_Catra();
        _userdata.CatraUnlock = new int[catraGet.Length];
        for (int i = 0; i < catraGet.Length; i++)
        {
            _userdata.CatraUnlock[i] = catraGet[i];
        }
        string value = JsonUtility.ToJson(_userdata);
        _netdata.Add("get_cat", value);
        // _pay is added to the current gem total, so CatraOpen passes a negative price to spend
        // gems.
        _netdata.Add("gem", ((int)Net_ST.I.INVEN_GEM + _pay).ToString());

        StartCoroutine(Net_ST.I.OFF_Save(_netdata, () =>
        {
            string datamessage = "[SET]";
            foreach (string key in _netdata.Keys)
            {
                datamessage += "  [" + key + ":" + _netdata[key] + "]";
            }
            Debug.LogWarning(datamessage);
        }, false));
    }

    public void SaveUserdata(ref UserData _data)
    {
        _data.itemUseCount = new int[4];
        for (int i = 0; i < 4; i++)
        {
            _data.itemUseCount[i] = itemUse[i];
        }
        _data.useReattackChance = useReattackChance;
        _data.itemUseAchieve = itemUseAchieve;
        _data.gameOvered = gameOvered;
        _data.bestBreak = bestBreak;
        _data.rescueChance = rescueChance;
        _data.bossStarGet = bossStarGet;
    }


    // 데이터를 로드한다.
    public int bgKind = -1;
    public bool waitStar;
    public void Off_Load()
    {
        // Each key starts at "0" and is overwritten by OFF_Load. An empty result is skipped and
        // leaves the current field unchanged, while non-numeric text makes int.Parse throw.
        Dictionary<string, string> _netdata = new Dictionary<string, string>();
        _netdata.Add("up_ball", "0");
        _netdata.Add("up_beam", "0");
        _netdata.Add("up_luck", "0");
        _netdata.Add("up_price", "0");
        _netdata.Add("score_best", "0");
        _netdata.Add("score_week", "0");

        StartCoroutine(Net_ST.I.OFF_Load(_netdata, () =>
        {
            string m_value = string.Empty;

            m_value = _netdata["up_ball"];
            if (string.IsNullOrEmpty(m_value) == false)
            {
                PlayerManager.Instance.UpgradeLevel[0] = int.Parse(m_value);
                // The ball level is added to BallIngre rather than assigned, so each completed
                // load adds it again.
                BallManager.Instance.BallIngre = BallManager.Instance.BallIngre + PlayerManager.Instance.UpgradeLevel[0];
                BallManager.Instance.IngreLabelRefresh();
            }
            m_value = _netdata["up_beam"];
            if (string.IsNullOrEmpty(m_value) == false)
            {
                PlayerManager.Instance.UpgradeLevel[1] = int.Parse(m_value);
            }
            m_value = _netdata["up_luck"];
            if (string.IsNullOrEmpty(m_value) == false)
            {
                PlayerManager.Instance.UpgradeLevel[2] = int.Parse(m_value);
            }
            m_value = _netdata["up_price"];
            if (string.IsNullOrEmpty(m_value) == false)
            {
                PlayerManager.Instance.UpgradeLevel[3] = int.Parse(m_value);
            }

            m_value = _netdata["score_best"];
            if (string.IsNullOrEmpty(m_value) == false)
            {
                PlayerManager.Instance.bestscore = int.Parse(m_value);
            }

            m_value = _netdata["score_week"];
            if (string.IsNullOrEmpty(m_value) == false)
            {
                PlayerManager.Instance.highscore = int.Parse(m_value);
            }

            BallManager.Instance.GameStart1();	// 레벨 적용이 된 후 ball 설정을 불러온다.
        }, false));
    }
    public void LoadUserdata(UserData _data)
    {
        for (int i = 0; i < 4; i++)
        {
            // Counts are restored before SetItemPrice replays them, so the pair must still hold
            // the base prices; _data.itemUseCount needs at least four entries.
            itemUse[i] = _data.itemUseCount[i];
            SetItemPrice(i, itemUse[i]);
        }
        useReattackChance = _data.useReattackChance;
        itemUseAchieve = _data.itemUseAchieve;
        gameOvered = _data.gameOvered;
        bestBreak = _data.bestBreak;
        rescueChance = _data.rescueChance;
        bossStarGet = _data.bossStarGet;
    }

    public bool bossStarGet;
}
