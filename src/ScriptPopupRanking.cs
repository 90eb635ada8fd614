/*
 * Shows a ranking popup: it first consumes pending server mail, then loads the player's weekly
 * score and the ranking, and fills a scrollable table with rows and reward icons. Init starts the
 * RewardCheck coroutine, which finishes by calling RankCheck; RankCheck, sometimes via RankCall,
 * requests the reward tiers and one page of rankings. The answers arrive through Event: RANK_INFO
 * fills m_listReward in Parsing_Reward, and RANK_MY builds the rows in Parsing_Rank, which reads
 * those tiers through Set_ICON. Update re-lays out the table after parsing and drives the CREATED,
 * READY_TOUCH, CLOSE_ANI, CLOSED state flow.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Receives network replies through the MonoBehaviour_Event interface, since `this` is passed to
/// every Net_ST call and the replies are routed to Event.
/// </summary>
public class ScriptPopupRanking : MonoBehaviour, MonoBehaviour_Event
{
    /// <summary>
    /// Input is accepted only in READY_TOUCH, so Close and the back button do nothing while the
    /// popup is still opening, loading or already closing.
    /// </summary>
    public enum UI_STATE { CREATED, READY_TOUCH, CLOSE_ANI, CLOSED }
    public UI_STATE m_UI_SATATE = UI_STATE.CREATED;
    public UILabel m_titleLabel;
    public UILabel m_finishDayLabel;
    public GameObject m_sprite_shadow;
    public GameObject m_item_panel;
    public GameObject m_item_table;
    public GameObject m_row_rank;

    public UILabel m_info_full_user;
    public UILabel m_my_rank;
    public UILabel m_my_nick;
    public UILabel m_my_point;
    public GameObject m_my_reward;

    public enum ROW_TYPE { ITEM, MSG, VISIT }
    public struct item_obj
    {
        public ROW_TYPE type;
        public string mail_id;
        public DateTime date;
        public bool is_new;
        public string sander_id;
        public string sander_nick;
        public string title;
        public string text;
        public string attach;
    }

    public enum REWARD_TYPE {PER_UP, POINT_UP, RANK_UP,RANK_DOWN}

    /// <summary>
    /// One reward tier: a_val is the threshold that the tier's type is tested against, and item_row
    /// and item_count pick the icon and amount from the "item" table.
    /// </summary>
    public struct reward_obj
    {
        public REWARD_TYPE type;
        public int a_val;
        public int item_row;
        public int item_count;
    }

    /// <summary>
    /// Offset of the loaded ranking page; Parsing_Rank adds it to the row index to get each row's
    /// rank number.
    /// </summary>
    int m_mail_startPos = 0;
    int m_mail_length = 0;
    /// <summary>
    /// Set by Parsing_Rank and cleared by Update, so the table is repositioned once, on the frame
    /// after the rows are added.
    /// </summary>
    bool m_tableRepaint = false;
    /// <summary>
    /// Weekly score loaded from the server in RankCheck; RankCall compares it with the local
    /// highscore.
    /// </summary>
    int m_net_highscore = 0;
    GameObject m_loading = null;
    int m_rewardValue = 0;


    /// <summary>
    /// Tiers in server order; Set_ICON uses the first tier that matches, so the order decides which
    /// reward is shown.
    /// </summary>
    List<reward_obj> m_listReward = new List<reward_obj>(); //수신 리스트
    string m_click_rank_type = string.Empty;
    /// <summary>
    /// Raw RANK_INFO text, handed unchanged to the detail popup, which parses it again.
    /// </summary>
    string m_reward_info = string.Empty;

    public UILabel m_RankingRewardText;
    public UILabel m_RankingRewardVal;

    /// <summary>
    /// Page size requested by LoadRank, always from position 0.
    /// </summary>
    int m_rank_count = 100;
    // Use this for initialization
    void Start()
    {
        m_UI_SATATE = UI_STATE.CREATED;
        // The row is only a template that Parsing_Rank clones; it is hidden so it does not show up
        // as an empty row.
        m_row_rank.SetActive(false);
    }

    /// <summary>
    /// Shows a loading indicator under the parent and starts the mail check; the ranking is
    /// requested only after that coroutine ends.
    /// </summary>
    public void Init(Transform _poppa, string _title,string _type)
    {
        m_loading = STM.I.PopupLoading(_poppa);
        m_loading.transform.localPosition = Vector3.zero;
        m_loading.transform.localScale = Vector3.one;
        
        m_click_rank_type = _type;
        StartCoroutine(RewardCheck(_poppa));
        m_titleLabel.GetComponent<UILabel>().text = _title;
    }

    /// <summary>
    /// Works through the mailbox one mail at a time, getting and deleting each. Non-ranking mail is
    /// only removed; the first ranking-reward mail pays out its stars and ends the loop. Each
    /// network error stops the loop; every exit except a thrown parse error reaches RankCheck.
    /// </summary>
    IEnumerator RewardCheck(Transform _poppa)
    {
        //메일 리스트
        Net_ST.QueueObj result = new Net_ST.QueueObj();
        // Lists one mail from position 0; because each handled mail is deleted, position 0 is the
        // next unhandled mail on every pass.
        Net_ST.I.Call_MailList(this,0,1);
        yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, result));
        if (result.IsError != Net_ST.ERROR_BIT.NONE)
        {
            Debug.LogError("네트워크 에러 mList : " + result.m_netType + "[" + result.m_msg_sand + "]");
            Destroy(m_loading);
            RankCheck();
            yield break;
        }
        // The first token is the total mail count; zero skips the loop and goes straight to the
        // ranking.
        int mail_allCount = int.Parse(result.m_msg_receive.NextToken());
        while (mail_allCount > 0)
        {
            string m_rewardMailId = result.m_msg_receive.NextToken();
            if (string.IsNullOrEmpty(m_rewardMailId)) break;

            // Skips the four fields between the mail id and the title that this code does not use.
            result.m_msg_receive.Skip(4);
            string title = result.m_msg_receive.NextToken();
            // Any mail whose title is not the ranking-reward marker is still fetched before it is
            // deleted.
            if (title != "$@#__Rank~Mail__!%&")
            {
                //기타 메일 지운다.
                result = new Net_ST.QueueObj();
                Net_ST.I.Call_MailGet(this, m_rewardMailId);
                yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, result));

                result = new Net_ST.QueueObj();
                Net_ST.I.Call_MailDel(this, m_rewardMailId);
                yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, result));

                if (result.IsError != Net_ST.ERROR_BIT.NONE)
                {
                    Debug.LogError("네트워크 에러 mList : " + result.m_netType + "[" + result.m_msg_sand + "]");
                    break;
                }
            }
            else
            {
                //랭킹 보상 메일도 받고 지운다.
                Net_ST.QueueObj mail = new Net_ST.QueueObj();
                Net_ST.I.Call_MailGet(this, m_rewardMailId);
                yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, mail));

                mail = new Net_ST.QueueObj();
                Net_ST.I.Call_MailDel(this, m_rewardMailId);
                yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, mail));

                if (mail.IsError != Net_ST.ERROR_BIT.NONE)
                {
                    Debug.LogError("네트워크 에러 mList : " + mail.m_netType + "[" + mail.m_msg_sand + "]");
                    break;
                }
                try
                {
                    string load_season_no =  string.Empty;
                    // The attach field is read from the listing reply, after the title. Example:
                    // "3:50," loses its trailing comma and becomes ["3:50"]; the backwards loop
                    // takes the last non-empty entry, giving season "3" and a reward of 50.
                    string[] attachArray = result.m_msg_receive.NextToken().Trim().Trim(new char[] { ',' }).Split(new char[] { ',' });
                    for (int n = attachArray.Length - 1; n >= 0; n--)
                    {
                        if (string.IsNullOrEmpty(attachArray[n])) continue;
                        Debug.Log(attachArray[n].Trim());
                        string[] rewards = attachArray[n].Trim().Split(new char[] { ':' });
                        load_season_no = rewards[0];
                        m_rewardValue = int.Parse(rewards[1]);
                        Debug.Log("ser : " + load_season_no + "|" + attachArray[n]);
                        break;
                    }
                    // A parse error skips the popup and the stars, and the catch below lets the
                    // loop go on to the next mail.
                    STM.I.PopupOk(this, _poppa, STM.I.Trans("랭킹 보상"), m_rewardValue + " " + STM.I.Trans("별"), null, null);
                    AddStar(m_rewardValue);
                    // Leaves the mail loop after the first paid ranking reward, so any later mail
                    // stays in the box until the next time the popup opens.
                    break;
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e.Message);
                }
            }


            //메일 리스트
            Net_ST.I.Call_MailList(this,0,1);
            yield return StartCoroutine(Net_ST.I.Receive_Coroutine(this, result));
            if (result.IsError != Net_ST.ERROR_BIT.NONE)
            {
                Debug.LogError("네트워크 에러 mList : " + result.m_netType + "[" + result.m_msg_sand + "]");
                break;
            }
            mail_allCount = int.Parse(result.m_msg_receive.NextToken());
        }
        

        // Removes the loading indicator before the ranking requests, whether the loop ended
        // normally, at zero mail or on a network error.
        Destroy(m_loading);
        RankCheck();
    }

    /// <summary>
    /// Saves the new gem total as the current INVEN_GEM plus the reward; the callback only logs the
    /// saved pairs.
    /// </summary>
    private void AddStar(int _value)
    {
        Dictionary<string, string> netdata = new Dictionary<string, string>();
        netdata.Add("gem", (Net_ST.I.INVEN_GEM + _value).ToString());
        StartCoroutine(Net_ST.I.OFF_Save(netdata, () =>
        {
            string log = "[SET]";
            foreach (string key in netdata.Keys)
            {
                log += "  [" + key + ":" + netdata[key] + "]";
            }
            Debug.LogWarning(log);
        }, false));
    }

    /// <summary>
    /// Loads the weekly score and nickname from saved data. In "GameScene" it goes through RankCall
    /// to sync the highscore first; in any other scene it requests the reward tiers and the first
    /// ranking page directly.
    /// </summary>
    void RankCheck()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameScene")
        {
            Dictionary<string, string> netdata = new Dictionary<string, string>();
           
            // The values passed in act as defaults for the keys to load; the callback reads the
            // same dictionary after the load.
            netdata.Add("score_week", "0");
            netdata.Add("nick", string.Empty);
            StartCoroutine(Net_ST.I.OFF_Load(netdata, () =>
            {
                string log = "[GET]";
                foreach (string key in netdata.Keys)
                {
                    log += "  [" + key + ":" + netdata[key] + "]";
                }
                Debug.LogWarning(log);

                // An empty score counts as 0, so any positive local highscore will be uploaded in
                // RankCall.
                string temp = netdata["score_week"];
                if (!string.IsNullOrEmpty(temp))
                {
                    m_net_highscore = int.Parse(temp);
                }
                else
                {
                    m_net_highscore = 0;
                }

                string temp_nick = netdata["nick"];
                if (!string.IsNullOrEmpty(temp_nick))
                {
                    // An empty nickname keeps the current m_myNick.
                    STD.I.m_myNick = temp_nick;
                }

                RankCall();
            }, false));
        }
        else
        {
            Dictionary<string, string> netdata = new Dictionary<string, string>();

            netdata.Add("score_week", "0");
            netdata.Add("nick", string.Empty);
            StartCoroutine(Net_ST.I.OFF_Load(netdata, () =>
            {
                string log = "[GET]";
                foreach (string key in netdata.Keys)
                {
                    log += "  [" + key + ":" + netdata[key] + "]";
                }
                Debug.LogWarning(log);

                string temp = netdata["score_week"];
                if (!string.IsNullOrEmpty(temp))
                {
                    m_net_highscore = int.Parse(temp);
                }
                else
                {
                    m_net_highscore = 0;
                }

                string temp_nick = netdata["nick"];
                if (!string.IsNullOrEmpty(temp_nick))
                {
                    STD.I.m_myNick = temp_nick;
                }

                // Requests the reward tiers before the ranking page; Parsing_Rank uses the tiers
                // through Set_ICON.
                Net_ST.I.Call_RankInfo(this, m_click_rank_type);
                LoadRank(0, m_rank_count);
            }, false));
        }
    }

    /// <summary>
    /// Syncs the best score before requesting the ranking. The local highscore is first raised to
    /// the current stage if that is higher. If local beats the server, it is saved and reported to
    /// the leaderboard, and the ranking is requested once the save callback runs; otherwise the
    /// server value replaces the local one.
    /// </summary>
    void RankCall()
    {
        if (Singleton<PlayerManager>.Instance.highscore < (int)Singleton<BlockManager>.Instance.stage)
            Singleton<PlayerManager>.Instance.highscore = (int)Singleton<BlockManager>.Instance.stage;
        if (m_net_highscore < Singleton<PlayerManager>.Instance.highscore)
        {
            m_net_highscore = Singleton<PlayerManager>.Instance.highscore;
            Dictionary<string, string> netdata = new Dictionary<string, string>();
            netdata.Add("score_week", Singleton<PlayerManager>.Instance.highscore.ToString());
            G.Platform.Game.ReportLeaderboardScore("LeaderboardId", Singleton<PlayerManager>.Instance.highscore);
            StartCoroutine(Net_ST.I.OFF_Save(netdata, () =>
            {
                string log = "[GET]";
                foreach (string key in netdata.Keys)
                {
                    log += "  [" + key + ":" + netdata[key] + "]";
                }
                Debug.LogWarning(log);

                Net_ST.I.Call_RankInfo(this, m_click_rank_type);
                LoadRank(0, m_rank_count);
            }, false));
        }
        else
        {
            // The server score wins here, so a local highscore lower than the saved weekly score
            // is raised to it.
            Singleton<PlayerManager>.Instance.highscore = m_net_highscore;
            Net_ST.I.Call_RankInfo(this, m_click_rank_type);
            LoadRank(0, m_rank_count);
        }
    }

    /// <summary>
    /// Stores the page window so that Parsing_Rank can number rows; the reply arrives later as
    /// RANK_MY.
    /// </summary>
    void LoadRank(int _startPos, int _length)
    {
        m_mail_startPos = _startPos;
        m_mail_length = _length;
        Net_ST.I.Call_RankMy(this, m_click_rank_type, m_mail_startPos, m_mail_length, null);
    }

    /// <summary>
    /// Token layout: "myRank:myPoint", total user count, row count, then a nickname and point pair
    /// for each row. A bad header is ignored silently, but a bad row is logged and rethrown.
    /// </summary>
    void Parsing_Rank(MSG_paser msg)
    {
        // Set before parsing, so Update still re-lays out the table even if a row throws partway
        // through.
        m_tableRepaint = true;
        string info = msg.NextToken();
        int user_count = int.Parse(msg.NextToken());
        int count = int.Parse(msg.NextToken());

        try
        {
            m_info_full_user.text = user_count.ToString();
            m_my_nick.text = STD.I.m_myNick;
            // The header has the form "rank:point"; e.g. "12:3400" gives rank 12 and 3400 points,
            // and the rank is also stored in STD.I.PLAYING_RANK.
            int d = int.Parse(info.Split(':')[0]);
            int e = int.Parse(info.Split(':')[1]);
            STD.I.PLAYING_RANK = d;
            m_my_rank.text = d.ToString();
            m_my_point.text = e.ToString();

            Set_ICON(user_count, d, e, m_my_reward.transform);
        }
        catch { }

        for (int i = 0; i < count; i++)
        {
            try
            {
                GameObject instance = Instantiate<GameObject>(m_row_rank);

                string nick = msg.NextToken();
                // Rank comes from position, not from the reply: with a start of 0, the third row
                // (i = 2) is rank 3.
                int rank = m_mail_startPos + 1 + i;
                int point = int.Parse(msg.NextToken());

                // Rows whose nickname equals the player's show "my" instead of a number.
                instance.transform.Find("Label_<#112>순위").GetComponent<UILabel>().text = (nick == STD.I.m_myNick) ? "my" : rank.ToString();

                instance.transform.Find("Sprite_본문박스").Find("Label_<#112>닉네임").GetComponent<UILabel>().text = nick;
                instance.transform.Find("Sprite_본문박스").Find("Label_<#112>점수").GetComponent<UILabel>().text = point.ToString();

                Set_ICON(user_count, rank, point, instance.transform.Find("Sprite_보상박스"));


                instance.transform.parent = m_item_table.transform;
                instance.transform.localScale = m_item_table.transform.localScale;
                instance.SetActive(true);
            }
            catch (Exception e)
            {
                Debug.Log("ScriptPopupMail.파싱 [" + i + "]열 에러:" + e.Message);
                throw;
            }
        }
    }

    /// <summary>
    /// Shows the first tier in m_listReward that the rank or point qualifies for, or hides the icon
    /// when none does. Example: 200 users, rank 10, a PER_UP tier with a_val 10 gives 10*100/200 =
    /// 5, which is at most 10, so it matches. An empty list or a user count of 0 throws, and the
    /// empty catch leaves the icon unchanged.
    /// </summary>
    public void Set_ICON(int _userCount,int _rank,int _point, Transform _icon)
    {
        try
        {
            int n = 0;
            reward_obj reward = m_listReward[n];
            bool _flag = true;
            while (_flag)
            {
                switch (reward.type)
                {
                    case REWARD_TYPE.PER_UP:
                       // Integer division, so the percentile rounds down; rank 3 of 200 gives 1.
                       if (_rank * 100 / _userCount <= reward.a_val)
                            _flag = false;
                        break;
                    case REWARD_TYPE.POINT_UP:
                        if (_point >= reward.a_val)
                            _flag = false;
                        break;
                    case REWARD_TYPE.RANK_UP:

                        if (_rank <= reward.a_val)
                            _flag = false;
                        break;
                    case REWARD_TYPE.RANK_DOWN:
                        if (_rank > reward.a_val)
                            _flag = false;
                        break;
                }
                if (_flag == false)
                {
                    _icon.Find("Label_갯수").GetComponent<UILabel>().text = "x" + reward.item_count;
                    string path =     "NguiAtlas/" +      STM.I.Table_Text("item", 2, reward.item_row);
                    _icon.Find("Sprite_아이콘").GetComponent<UISprite>().atlas = Resources.Load(path, typeof(UIAtlas)) as UIAtlas;
                    _icon.Find("Sprite_아이콘").GetComponent<UISprite>().spriteName = STM.I.Table_Text("item", 3, reward.item_row);
                    break;
                }
                else
                {
                    n++;
                    // Hides the icon once every tier has been tested without a match.
                    if (m_listReward.Count <= n ) { _icon.gameObject.SetActive(false); break; }
                    reward = m_listReward[n];
                }
            }
        }
        catch
        {
        }
    }
    
    /// <summary>
    /// Opens the reward-detail popup as a sibling at the same scale and panel depth, one unit
    /// closer on z, then closes this popup; Close only acts in READY_TOUCH.
    /// </summary>
    public void Show_RewardList()
    {
        GameObject popup = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Ui_Popup/PopupRanking_Detail"));
        popup.GetComponent<ScriptPopupRanking_Detail>().Init("랭킹 보상", m_reward_info);
        popup.SetActive(true);
        popup.transform.parent = base.transform.parent;
        popup.transform.localScale = base.transform.localScale;
        popup.transform.localPosition = base.transform.localPosition + new Vector3(0, 0, -1);
        popup.GetComponent<UIPanel>().depth = base.transform.GetComponent<UIPanel>().depth;
        Close();
    }

    /// <summary>
    /// Plays the closing tween only once, from READY_TOUCH; the state change blocks repeat calls
    /// and the back button.
    /// </summary>
    public void Close()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        m_UI_SATATE = UI_STATE.CLOSE_ANI;
        GetComponent<UIPlayTween>().Play(true);
        Debug.Log("랭킹 닫기 요청");
    }

    /// <summary>
    /// Destroys the popup only once the shadow has faded below 0.1 alpha; earlier calls do nothing.
    /// </summary>
    public void Closed()
    {
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(this.gameObject);
        }
    }
    
    /// <summary>
    /// Logs the callback type only; no case changes state.
    /// </summary>
    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);
        switch (_type)
        {

            case "ok_방문":
                break;
            default:
                break;

        }
    }

    // Update is called once per frame
    void Update()
    {
        // Re-lays out the table once and scrolls it back to the top after new rows are added.
        if (m_tableRepaint)
        {
            m_tableRepaint = false;
            m_item_table.GetComponent<UITable>().Reposition();
            m_item_panel.GetComponent<UIScrollView>().ResetPosition();
        }

        switch (m_UI_SATATE)
        {
            case UI_STATE.CREATED:
                // The popup counts as opened once the shadow's alpha tween is no longer active and
                // enabled.
                if (m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false)
                {
                    m_UI_SATATE = UI_STATE.READY_TOUCH;
                }
                break;
            case UI_STATE.READY_TOUCH:
                break;
        }
        // The back button closes the popup only when it is ready for input.
        if (m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this) == true)
        {
            Close();
        }
    }
    /// <summary>
    /// RANK_MY marks the popup ready after its rows are built; any other message is passed to the
    /// default handler and also unlocks input.
    /// </summary>
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.RANK_INFO:
                Parsing_Reward(_msg);
                break;
            case MSG_TYPE.RANK_MY:
                Parsing_Rank(_msg);
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;
            default:                
                STM.I.Default_Event(this, base.transform, _msg_type, _msg);
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;
        }
    }
    void OnDragFinished()
    {
    }

    /// <summary>
    /// Token layout: tier count, then for each tier a label, a threshold and a comma-separated
    /// "id:count" list, then an optional end date. Each tier keeps only the first item that
    /// resolves to a table row.
    /// </summary>
    private void Parsing_Reward(MSG_paser msg)
    {
        // Keeps the whole text before any token is read, so the detail popup can parse it from the
        // start with the same layout.
        m_reward_info = msg.GetText();
        int count = int.Parse(msg.NextToken());


        // Clearing first means that a repeated RANK_INFO replaces the tiers instead of adding to
        // them.
        m_listReward.Clear();
        for (int i = 0; i < count; i++)
        {
            try
            {
                reward_obj obj = new reward_obj();
                string tar = msg.NextToken();
                obj.a_val = int.Parse(msg.NextToken());
                string[] rewardList = msg.NextToken().Split(new char[] {','});

                foreach (var row in rewardList)
                {
                    string item_id = row.Split(':')[0];
                    obj.item_count = int.Parse(row.Split(':')[1]);

                    int item_row = -1;
                    switch (item_id)
                    {
                        case "gold":
                            item_row = 0;
                            break;
                        case "gem":
                            item_row = 1;
                            break;
                        case "heart":
                            item_row = 2;
                            break;
                        default:
                            int conv_value = 0;
                            // An id that is not a number is skipped without a log; a number
                            // missing from the table gives -1 and is logged below.
                            if (!int.TryParse(item_id, out conv_value)) continue;
                            item_row = STM.I.Table_FindRow("item", 0, conv_value.ToString());
                            break;
                    }

                    if (item_row == -1)
                    {
                        Debug.LogError("Design_AttachSlot 에러 {서버와 클라간 아이템 테이블 불일치 [id:" + item_id + "]}");
                        continue;
                    }
                    obj.item_row = item_row;

                    // The percent label and any unknown label both become PER_UP.
                    switch (tar)
                    {
                        case "A% 이내":
                        default:
                            obj.type = REWARD_TYPE.PER_UP;
                            break;
                        case "A점 이상":
                            obj.type = REWARD_TYPE.POINT_UP;
                            break;
                        case "A위 이내":
                            obj.type = REWARD_TYPE.RANK_UP;
                            break;
                        case "A위 이외":
                            obj.type = REWARD_TYPE.RANK_DOWN;
                            break;
                    }
                    // Stops after the first resolved item. If none resolves, the tier is still
                    // added with the struct defaults: PER_UP and row 0.
                    break;
                }
                m_listReward.Add(obj);
            }
            catch (Exception e)
            {
                Debug.Log("ScriptPopupMail.파싱 [" + i + "]열 에러:" + e.Message);
                throw;
            }
        }
       
        try
        {
            // Turns the end date into a countdown: 1 day, 3 hours and 5 minutes left gives "1d 3h
            // 5m ". Zero days or hours are left out, but minutes always show.
            string endDate = msg.NextToken();
            if (!string.IsNullOrEmpty(endDate))
            {
                TimeSpan span = DateTime.ParseExact(endDate, "yyyy-MM-dd-HH", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal) - DateTime.Now;
                endDate = string.Empty;
                if (span.Days > 0) endDate += span.Days + "d ";
                if (span.Hours > 0) endDate += span.Hours + "h ";
                endDate += span.Minutes + "m ";
            }
            m_finishDayLabel.text = endDate;
        }
        catch (Exception e)
        {
            // A missing or unparsable date is only logged, and the label keeps its previous text.
            Debug.Log("랭킹 초기화가 없는 영구테이블:" + e.Message);
        }
    }
}
