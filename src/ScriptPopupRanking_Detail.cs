/*
 * Shows the reward tiers of the ranking as a scrollable list, built from the raw RANK_INFO text
 * that the ranking popup passes to Init. Parsing_Info turns each tier into a cloned row with a
 * condition label, item name, count and icon. The rows are laid out on the next Update. Opening
 * and closing follow the same CREATED, READY_TOUCH, CLOSE_ANI, CLOSED flow as the ranking popup.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScriptPopupRanking_Detail : MonoBehaviour
{
    public enum UI_STATE { CREATED, READY_TOUCH, CLOSE_ANI, CLOSED }
    public UI_STATE m_UI_SATATE = UI_STATE.CREATED;
    public UILabel m_titleLabel;
    public GameObject m_sprite_shadow;
    public GameObject m_info_panel;
    public GameObject m_info_table;
    public GameObject m_row_info;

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

    /// <summary>
    /// Set by Parsing_Info and cleared by Update, so the table is repositioned once after the rows
    /// are added.
    /// </summary>
    bool m_tableinfoRepaint = false;
    // Use this for initialization
    void Start()
    {
        m_UI_SATATE = UI_STATE.CREATED;
        // Hides the template that Parsing_Info clones for each tier.
        m_row_info.SetActive(false);
    }

    /// <summary>
    /// Init is called right after Instantiate, while the popup is still inactive, so its rows are
    /// built before it is shown.
    /// </summary>
    public void Init(string _title, string _info)
    {
        m_titleLabel.GetComponent<UILabel>().text = _title;
        Parsing_Info(_info);
    }

    // Update is called once per frame
    void Update()
    {
        // Re-lays out the rows once and scrolls back to the top.
        if (m_tableinfoRepaint)
        {
            m_tableinfoRepaint = false;
            m_info_table.GetComponent<UITable>().Reposition();
            m_info_panel.GetComponent<UIScrollView>().ResetPosition();
        }

        switch (m_UI_SATATE)
        {
            case UI_STATE.CREATED:
                // The popup accepts input once the shadow's alpha tween is no longer active and
                // enabled.
                if (m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false)
                {
                    m_UI_SATATE = UI_STATE.READY_TOUCH;
                }
                break;
            case UI_STATE.READY_TOUCH:
                break;
        }
        if (m_UI_SATATE == UI_STATE.READY_TOUCH && STM.I.Is_PRESS_BACK(this) == true)
        {
            Close();
        }
    }

    /// <summary>
    /// Reads the same layout as the ranking popup's Parsing_Reward: a count, then a label, a
    /// threshold and an "id:count" list for each tier. Each tier yields one row filled from its
    /// first resolvable item; a tier with none keeps the template's texts.
    /// </summary>
    private void Parsing_Info(string _text)
    {
        MSG_paser msg = new MSG_paser(_text, 0);
        m_tableinfoRepaint = true;

        string row_count = msg.NextToken();
        int count = int.Parse(row_count);
        for (int i = 0; i < count; i++)
        {
            try
            {
                var tar = msg.NextToken();
                string gap = msg.NextToken();
                // Example list: "gold:100,gem:5" shows only the gold entry, because the loop stops
                // after the first item that resolves.
                string[] rewardList = msg.NextToken().Split(new char[] { ',' });


                GameObject instance = Instantiate<GameObject>(m_row_info);
                foreach (var row in rewardList)
                {
                    string item_id = row.Split(':')[0];
                    string item_count = row.Split(':')[1];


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
                            // A non-numeric id is skipped; a number missing from the item table
                            // gives -1 and is logged below.
                            if (!int.TryParse(item_id, out conv_value)) continue;
                            item_row = STM.I.Table_FindRow("item", 0, conv_value.ToString());
                            break;
                    }
                    if (item_row == -1)
                    {
                        Debug.LogError("Design_AttachSlot 에러 {서버와 클라간 아이템 테이블 불일치 [id:" + item_id + "]}");
                        continue;
                    }

                    // The percent label and any unknown label both use the percent wording; the
                    // threshold text is shown as received.
                    switch (tar)
                    {
                        case "A% 이내":
                        default:
                            instance.transform.Find("Label_순위").GetComponent<UILabel>().text = "In the " + gap + "% Rank";
                            break;
                        case "A점 이상":
                            instance.transform.Find("Label_순위").GetComponent<UILabel>().text = gap + " Score Higher";
                            break;
                        case "A위 이내":
                            instance.transform.Find("Label_순위").GetComponent<UILabel>().text = gap + " Rank Higher";
                            break;
                        case "A위 이외":
                            instance.transform.Find("Label_순위").GetComponent<UILabel>().text = gap + " Rank Lower";
                            break;
                    }
                    // Item table columns used here: 4 is the display name, 2 the atlas under
                    // NguiAtlas, and 3 the sprite name.
                    instance.transform.Find("Label_아이템명").GetComponent<UILabel>().text = STM.I.Table_Text("item", 4, item_row);
                    instance.transform.Find("Label_갯수").GetComponent<UILabel>().text = "x" + item_count;
                    string path = "NguiAtlas/" + STM.I.Table_Text("item", 2, item_row);
                    instance.transform.Find("Sprite_아이콘").GetComponent<UISprite>().atlas = Resources.Load(path, typeof(UIAtlas)) as UIAtlas;
                    instance.transform.Find("Sprite_아이콘").GetComponent<UISprite>().spriteName = STM.I.Table_Text("item", 3, item_row);

                    break;
                }

                instance.transform.parent = m_info_table.transform;
                instance.transform.localScale = m_info_table.transform.localScale;
                instance.SetActive(true);
            }
            catch (Exception e)
            {
                Debug.Log("ScriptPopupMail.파싱 [" + i + "]열 에러:" + e.Message);
                throw;
            }
        }
        // Reads the trailing end-date token in the same "yyyy-MM-dd-HH" format as the ranking
        // popup; a parse failure is only logged.
        try
        {
            string endDate = msg.NextToken();
            if (!string.IsNullOrEmpty(endDate))
            {
                TimeSpan span = DateTime.ParseExact(endDate, "yyyy-MM-dd-HH", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal) - DateTime.Now;
                endDate = string.Empty;
                if (span.Days > 0) endDate += span.Days + "d ";
                if (span.Hours > 0) endDate += span.Hours + "h ";
                endDate += span.Minutes + "m ";
            }
        }
        catch (Exception e)
        {
            Debug.Log("랭킹 초기화가 없는 영구테이블:" + e.Message);
        }
    }

    /// <summary>
    /// Plays the closing tween only once, from READY_TOUCH; repeat calls are ignored.
    /// </summary>
    public void Close()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH) return;
        m_UI_SATATE = UI_STATE.CLOSE_ANI;
        GetComponent<UIPlayTween>().Play(true);
        Debug.Log("랭킹 닫기 요청");

    }
    /// <summary>
    /// Destroys the popup only once the shadow has faded below 0.1 alpha.
    /// </summary>
    public void Closed()
    {
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(this.gameObject);
        }
    }
}
