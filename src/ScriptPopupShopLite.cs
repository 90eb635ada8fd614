using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;
using System.Security.Cryptography;

#if Store_AdReward
using store_client;
#endif


/// <summary>
/// 라이트 상점 (별 구매)
/// </summary>
public class ScriptPopupShopLite : MonoBehaviour, MonoBehaviour_Event {

    public enum UI_STATE { CREATED, READY_TOUCH, CLOSE_ANI, CLOSED, }
    public UI_STATE m_UI_SATATE = UI_STATE.CREATED;

    public GameObject m_sprite_shadow;

    public GameObject m_shop_0_item_panel;
    public GameObject m_shop_0_item_table;
    public GameObject m_RowBase_item;

    public GameObject m_ShopDetail;
    public GameObject m_ShopDetail_Pakage;
    public GameObject m_pelnono_set;
    public GameObject m_titan_set;
    public GameObject m_titanmolpay_set;
    public GameObject m_Restore_button;

    public UILabel m_Label_Gem;

    private Vector3 m_Fly_item_target;
    private GameObject m_Buy_Target;

    private bool m_tableRepaint = false;

    public Dictionary<string, JsonData> DIC_JSON_PAKAGE_DB = null;    //패키지 상품 DB

    Dictionary<GameObject, JsonData> m_dic_Items = new Dictionary<GameObject, JsonData>();
    Dictionary<GameObject, JsonData> m_dic_Package = new Dictionary<GameObject, JsonData>();

    // Use this for initialization
    void Start()
    {
        G.EventSystem.RegisterListener<OnSpendTapjoyCurrency>(OnSpendTapjoyCurrency);

        m_UI_SATATE = UI_STATE.CREATED;
        m_RowBase_item.SetActive(false);

        DIC_JSON_PAKAGE_DB = new Dictionary<string, JsonData>();
        Net_ST.I.Call_PakageDB(this);

        LoadInven();

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            for (int i = 0; i < m_Price_Gems.Length; i++)
            {
                m_Price_Gems[i].text = G.Store.GetLocalizedPrice("InAppProductConsumable"+(i+1));
            }
        }

        //퍼블리셔별 광고 호출 버튼 비/활성화
        if (G.BuildSettings.PublisherType == PublisherType.Beltenex)
        {
            m_titan_set.SetActive(true);
        }
        else if (G.BuildSettings.PublisherType == PublisherType.Beltenexmolpay)
        {
            m_titanmolpay_set.SetActive(true);
        }
        else
        {
            m_pelnono_set.SetActive(true);
        }
    }

    public void CallBack(string _type)
    {
        Debug.Log("CallBack: " + _type);
        switch (_type)
        {
            case "ok_아이템구입":
                Net_ST.I.Call_InvenBuy(this, m_dic_Items[m_Buy_Target]["uid"] + ":1");
                break;
        }
    }

    void Update()
    {
        if (m_tableRepaint)
        {
            m_tableRepaint = false;
            m_shop_0_item_table.GetComponent<UITable>().Reposition();
            m_shop_0_item_panel.GetComponent<UIScrollView>().ResetPosition();
        }

        switch (m_UI_SATATE)
        {
            case UI_STATE.CREATED:
                if (m_sprite_shadow.GetComponent<TweenAlpha>().isActiveAndEnabled == false)
                {
                    m_UI_SATATE = UI_STATE.READY_TOUCH;
                }
                break;
            case UI_STATE.READY_TOUCH:
                break;
        }

        m_Label_Gem.text = Net_ST.I.INVEN_GEM.ToString();
        m_Gem_Container.transform.localPosition =
            new Vector3(
                (-(m_Label_Gem.width - 24) / 2)
                , m_Gem_Container.transform.localPosition.y);

        if (m_UI_SATATE == UI_STATE.READY_TOUCH)
        {
            if (STM.I.Is_PRESS_BACK(this))
            {
                Close();
            }
        }
    }

    #region ■■■■■ 네트워크 컨트롤 ■■■■■
    public void Event(MSG_TYPE _msg_type, MSG_paser _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.PAKAGE_DB:
                {
                    switch (_msg.NextToken())
                    {
                        case "db":
                            {
                                string _Json = _msg.NextToken();
                                JsonData jd = JsonMapper.ToObject(_Json);

                                DIC_JSON_PAKAGE_DB.Clear();

                                int _MAX = jd.Count;
                                for (int i = 0; i < _MAX; i++)
                                {
                                    this.DIC_JSON_PAKAGE_DB.Add((string)jd[i]["pid"], jd[i]);
                                }

                                this.SetLayout_pakage();
                            }
                            break;

                        default:
                            {
                                STM.I.PopupOk(this, transform, "패키지상품 정보 오류", "패키지 정보 수신을 \r\n 실패했습니다.", "CallBack", "ok_패키지실패");
                            }
                            break;
                    }
                }
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;
            case MSG_TYPE.PAKAGE_BUY:
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;

            #region ■■■■■ 인벤 ■■■■■
            case MSG_TYPE.INVEN_DB:
                {
                    string _result = _msg.NextToken();
                    if (_result != "ok")
                    {
                        STM.I.PopupOk(this, transform, "인벤 정보 오류", "인벤토리 정보 수신을 \r\n 실패했습니다.", "CallBack", "ok_인벤실패");
                    }
                }
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;
            case MSG_TYPE.INVEN_NOW:
                {
                    string _result = _msg.NextToken();
                    if (_result == "ok")
                    {
                        SetLayout();
                    }
                    else
                    {
                        STM.I.PopupOk(this, transform, "인벤 정보 오류", "인벤토리 정보 수신을 \r\n 실패했습니다.", "CallBack", "ok_인벤실패");
                    }
                }
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;
            case MSG_TYPE.INVEN_BUY:
                {
                    string _result = _msg.NextToken();
                    switch (_result)
                    {
                        case "ok":
                            STM.I.FlyItem(this, m_Buy_Target.transform.position, m_Fly_item_target, m_dic_Items[m_Buy_Target]["uid"].ToString());
                            SetLayout();
                            break;
                        default:
                            STM.I.PopupOk(this, transform, "아이템 구입 실패", _result + "로 아이템 구입을 \r\n 실패했습니다.", "CallBack", "ok_구입실패");
                            break;
                    }
                }
                m_UI_SATATE = UI_STATE.READY_TOUCH;
                break;
            #endregion

            default:
                STM.I.Default_Event(this, transform, _msg_type, _msg);
                break;
        }
    }
    #endregion

    #region ■■■■■ 기능 함수 ■■■■■
    /// <summary>
    /// 탭이 바뀌었으면 DB로딩 및 표시를 해주자.
    /// </summary>
    public void ToggleChange(GameObject _go)
    {
        if (_go.name == "Tab 2" && DIC_JSON_PAKAGE_DB == null && _go.GetComponent<UIToggle>().value)
        {
            DIC_JSON_PAKAGE_DB = new Dictionary<string, JsonData>();
            Net_ST.I.Call_PakageDB(this);
        }
    }

    /// <summary>
    /// 인벤토리 불러오기
    /// </summary>
    private void LoadInven()
    {
        Net_ST.I.Call_InvenDB(this);
        Net_ST.I.Call_InvenNow(this);
    }
    public void SetLayout()
    {
        m_tableRepaint = true;
        foreach (var i in m_dic_Items.Keys)
        {
            i.SetActive(false);
            Destroy(i);
        }
        m_dic_Items.Clear();
        List<string> templeteList = new List<string>();
        templeteList.Add("normal");

        try
        {
            Dictionary<int, JsonData> _DB = Net_ST.I.DIC_JSON_PRICE_DB;
            foreach (int _id in _DB.Keys)
            {
                int row_num = STM.I.Table_FindRow("item", 0, _id.ToString());
                if ((bool)_DB[_id]["is_buy"] == false)
                    continue;

                //에러 처리 - 클라/서버간 버전이 틀리면 뜬다.
                if (row_num == -1)
                {
                    Debug.LogError("Design_AttachSlot 에러 {서버와 클라간 아이템 테이블 불일치 [id:" + _id + "]}");
                    continue;
                }

                //재화 찾기
                int iType = 0;
                int iPrice = 0;
                if ((int)_DB[_id]["buy_gem"] > 0)
                {
                    iPrice = (int)_DB[_id]["buy_gem"];
                    iType = 1;
                }
                else if ((int)_DB[_id]["buy_gold"] > 0)
                {
                    iPrice = (int)_DB[_id]["buy_gold"];
                    iType = 0;
                }
                else if ((int)_DB[_id]["buy_heart"] > 0)
                {
                    iPrice = (int)_DB[_id]["buy_heart"];
                    iType = 2;
                }
                else
                    continue;

                GameObject go;

                #region ■■■■■ 아이템 UI 배치 ■■■■■
                if (templeteList.Contains(STM.I.Table_Text("item", 1, row_num)))
                {
                    go = GameObject.Instantiate(m_RowBase_item);
                    go.transform.parent = m_shop_0_item_table.transform;
                    go.transform.localScale = m_shop_0_item_table.transform.localScale;
                }
                else
                {
                    go = GameObject.Instantiate(m_RowBase_item);
                    go.transform.parent = m_shop_0_item_table.transform;
                    go.transform.localScale = m_shop_0_item_table.transform.localScale;
                }

                string itemName = STM.I.Table_Text("item", 4, row_num);
                string m_iconTxtFile = "NguiAtlas/" + STM.I.Table_Text("item", 2, row_num);

                go.name = "Item_" + itemName;
                int iHaveCnt = 0;
                for (int i = 0; i < Net_ST.I.JSON_INVEN_NOW["item_list"].Count; i++)
                {
                    if ((int)Net_ST.I.JSON_INVEN_NOW["item_list"][i]["id"] == _id)
                        iHaveCnt += (int)Net_ST.I.JSON_INVEN_NOW["item_list"][i]["count"];
                }
                go.transform.Find("Sprite_보유백판").gameObject.SetActive(iHaveCnt > 0);
                go.transform.Find("Sprite_보유백판/Label_개수").GetComponent<UILabel>().text = iHaveCnt.ToString();
                go.transform.Find("Sprite_아이콘").GetComponent<UISprite>().atlas = Resources.Load(m_iconTxtFile, typeof(UIAtlas)) as UIAtlas;  //기본
                go.transform.Find("Sprite_아이콘").GetComponent<UISprite>().spriteName = STM.I.Table_Text("item", 3, row_num);               //기본
                go.transform.Find("Sprite_정보백판/Label_아이템이름").GetComponent<UILabel>().text = STM.I.Table_Text("item", 4, row_num);    //기본

                go.transform.Find("Sprite_금액백판/Sprite_아이콘").GetComponent<UISprite>().spriteName = STM.I.Table_Text("item", 3, iType);  //가격
                go.transform.Find("Sprite_금액백판/Label_금액").GetComponent<UILabel>().text = iPrice.ToString();  //가격
                #endregion

                m_dic_Items.Add(go, _DB[_id]);
                go.SetActive(true);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("SetLayout 에러:" + e.Message);
        }
    }
    public void SetLayout_pakage()
    {
        m_tableRepaint = true;
        foreach (var i in m_dic_Package.Keys)
        {
            i.SetActive(false);
            Destroy(i);
        }
        m_dic_Package.Clear();

        try
        {
            Dictionary<string, JsonData> _DB = DIC_JSON_PAKAGE_DB;
            foreach (string _id in _DB.Keys)
            {
                //재화 찾기
                int iType = 0;
                int iPrice = 0;
                if ((int)DIC_JSON_PAKAGE_DB[_id]["buy_gem"] > 0)
                {
                    iPrice = (int)DIC_JSON_PAKAGE_DB[_id]["buy_gem"];
                    iType = 1;
                }
                else if ((int)DIC_JSON_PAKAGE_DB[_id]["buy_gold"] > 0)
                {
                    iPrice = (int)DIC_JSON_PAKAGE_DB[_id]["buy_gold"];
                    iType = 0;
                }
                else if ((int)DIC_JSON_PAKAGE_DB[_id]["buy_heart"] > 0)
                {
                    iPrice = (int)DIC_JSON_PAKAGE_DB[_id]["buy_heart"];
                    iType = 2;
                }
                else
                    continue;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("SetLayout 에러:" + e.Message);
        }
    }
    public GameObject m_Gem_Container;

    /// <summary>
    /// 날아갈 아이템의 위치 링크
    /// </summary>
    public void Link_Label(GameObject _target)
    {
        m_Fly_item_target = _target.gameObject.transform.position;
    }

    /// <summary>
    /// 클릭된 상점 아이템 정보 표출
    /// </summary>
    public void ShopDetail(GameObject _obj)
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
        {
            return;
        }

        m_Buy_Target = _obj;
        STM.I.PopupYesNo(this, transform, "상품 구매", _obj.transform.Find("Sprite_정보백판/Label_아이템이름").GetComponent<UILabel>().text + " 상품을\n구매 하시겠습니까?", "CallBack", "ok_아이템구입");
    }

    public UILabel[] m_Price_Gems;

    #region ■■■■■ 별 구매 ■■■■■
    /// <summary>
    /// 선불 PIN 결제로 별 구매
    /// </summary>
    public void Shop_Mol_PinPay()
    {
        if (G.BuildSettings.PublisherType != PublisherType.Beltenexmolpay)
        {
            return;
        }

        MolPayStoreManager molPayStore = G.Store.GetMolPayStore();
        molPayStore.BuyMolPinPay(100f, "Star", result =>
        {
            if (result.IsSuccess)
            {
                AddStar(result.VirtualCurrencyAmount);
            }
            STM.I.PopupOk(this, transform, "별 구매", result.IsSuccess ? result.VirtualCurrencyAmount + STM.I.Trans("별") : "실패");
        });
    }

    public void ShopDetail_Cash_Remove_AD()
    {
    }

    public void ShopDetail_Cash_Buy_Gem_0()
    {
        G.Store.BuyItem("InAppProductConsumable1", transform, result =>
        {
            STM.I.PopupOk(this, transform, "별 구매", result.IsSuccess ? "성공" : "실패");
            if (result.IsSuccess)
            {
                AddStar(100);
            }
        });
    }

    public void ShopDetail_Cash_Buy_Gem_1()
    {
        G.Store.BuyItem("InAppProductConsumable2", transform, result =>
        {
            STM.I.PopupOk(this, transform, "별 구매", result.IsSuccess ? "성공" : "실패");
            if (result.IsSuccess)
            {
                AddStar(550);
            }
        });
    }

    public void ShopDetail_Cash_Buy_Gem_2()
    {
        G.Store.BuyItem("InAppProductConsumable3", transform, result =>
        {
            STM.I.PopupOk(this, transform, "별 구매", result.IsSuccess ? "성공" : "실패");
            if (result.IsSuccess)
            {
                AddStar(1200);
            }
        });
    }

    public void ShopDetail_Cash_Buy_Gem_3()
    {
        G.Store.BuyItem("InAppProductConsumable4", transform, result =>
        {
            STM.I.PopupOk(this, transform, "별 구매", result.IsSuccess ? "성공" : "실패");
            if (result.IsSuccess)
            {
                AddStar(2600);
            }
        });
    }

    public void ShopDetail_Cash_Buy_Gem_4()
    {
        G.Store.BuyItem("InAppProductConsumable5", transform, result =>
        {
            STM.I.PopupOk(this, transform, "별 구매", result.IsSuccess ? "성공" : "실패");
            if (result.IsSuccess)
            {
                AddStar(7500);
            }
        });
    }

    /// <summary>
    /// 별 서버 저장
    /// </summary>
    private void AddStar(int _value)
    {
        Net_ST.I.Call_PrivateValAdd(this, "gem", _value);
        Net_ST.I.Call_InvenMoney(this);
    }

    /// <summary>
    /// 결제 복구
    /// </summary>
    public void Cash_RESTORE()
    {
        G.Store.Restore(restoreResult =>
        {
            STM.I.PopupOk(this, transform, "결제 복구", restoreResult.IsSuccess ? "성공" : "실패");
        },
        restoreProductResult =>
        {
            STM.I.PopupOk(this, transform, restoreProductResult.InAppProductKey + " 결제 복구", restoreProductResult.IsSuccess ? "성공" : "실패");
        });
    }
    #endregion

    /// <summary>
    /// 클릭된 상점 아이템 정보 표출(패키지 아이템)
    /// </summary>
    public void ShopDetail_Pakage(GameObject _obj)
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
        {
            return;
        }

        if (Net_ST.I.DIC_JSON_PRICE_DB == null)
        {
            return;
        }
        GameObject _sd = GameObject.Instantiate(m_ShopDetail_Pakage);
        _sd.SetActive(true);
        _sd.transform.parent = this.transform;
        _sd.transform.localScale = this.transform.localScale;
        _sd.GetComponent<ScriptPopupShopDetail>().InvenDetail_Init(this.gameObject, m_dic_Package[_obj], Net_ST.I.DIC_JSON_PRICE_DB);
    }
    #endregion

    #region ■■■■■ 텍스처 불러오기 ■■■■■
    /// <summary>
    /// 외부 이미지 로딩(DB)
    /// </summary>
    /// <returns></returns>
    public IEnumerator TextureLoad(UITexture target, string url)
    {
        yield return StartCoroutine(ImageLoad(target, url));
    }
    private IEnumerator ImageLoad(UITexture texture, string url)
    {
        if (url != null)
        {
            if (Net_ST.I.eventImage.ContainsKey(url))
            {
                texture.mainTexture = Net_ST.I.eventImage[url];
                m_tableRepaint = true;
                yield break;
            }

            using (WWW www = new WWW(url))
            {
                while (www.isDone == false)
                {
                    yield return www;
                }
                if (www.error != null) { yield break; }

                texture.mainTexture = www.texture;
                m_tableRepaint = true;
                Net_ST.I.eventImage[url] = www.texture;
            }

            yield return new WaitForEndOfFrame();
        }
    }
    #endregion

    #region ■■■■■ 광고 호출 ■■■■■

    /// <summary>
    /// 리워드 동영상 광고 호출
    /// </summary>
    public void Show_VideoAd()
    {
        GameObject _loading = STM.I.PopupLoading(this.transform);

        Debug.Log("OnRewardVideoAdButtonClicked");
        StartCoroutine(G.Ads.RewardAd.ProcessShow(result =>{
            if (result.IsSuccess)
            {
                if (G.BuildSettings.PublisherType == PublisherType.Beltenex
                    || G.BuildSettings.PublisherType == PublisherType.Beltenexmolpay)
                {
                    STM.I.PopupOk(this, this.transform, "광고 보상", STM.I.Trans("리워드 동영상 광고\n보상: ★15"));
                }
                else
                {
                    STM.I.PopupOk(this, this.transform, "광고 보상", "15 " + STM.I.Trans("별"));
                }
                Net_ST.I.Call_PrivateValAdd(this, "gem", 15);
                Net_ST.I.Call_InvenMoney(this);
            }
            else if (result.IsUserCancelled)
            {
                STM.I.PopupOk(this, this.transform, "광고 보상", "실패");
            }
            else
            {
                if (G.BuildSettings.PublisherType == PublisherType.Beltenex
                    || G.BuildSettings.PublisherType == PublisherType.Beltenexmolpay)
                {
                    STM.I.PopupOk(this, this.transform, "광고 보상", "광고가 모두 소진되었습니다");
                }
                else
                {
                    STM.I.PopupOk(this, this.transform, "광고 보상", "실패");
                }
            }
            Destroy(_loading);
        },
            "동영상 광고 - 상점"
            ));
    }

    /// <summary>
    /// 오퍼월 광고 호출
    /// </summary>
    public void Show_Tapjoy()
    {
        Debug.Log("탭조이 오퍼월 호출");
        StartCoroutine(G.TapjoyManager.ProcessShowPlacement(this.transform));
    }
    #endregion

    #region ■■■■■ 결제 복구 ■■■■■

    public void Show_Restore()
    {

        if (SceneManager.GetActiveScene().name == "GameScene")
        {
        StartCoroutine(ProcessShowLoading(Singleton<FieldItemManager>.Instance.PopupParent));
        }
        else
        StartCoroutine(ProcessShowLoading(this.transform));
    }

    public IEnumerator ProcessShowLoading(Transform _parent)
    {
        GameObject _loading = STM.I.PopupLoading(_parent);
        yield return new WaitForUnscaledSeconds(2);
        Destroy(_loading);
    }
    #endregion

    #region ▶▶▶▶▶ G.TapjoyManager 으로 처리 ◀◀◀◀◀


    private void OnSpendTapjoyCurrency(OnSpendTapjoyCurrency e)
    {
        string title = "광고 보상";
        string text = string.Format("{0}" + STM.I.Trans("별"), e.Balance);

        Debug.Log(title + " :: " + text);
        STM.I.PopupOk(this, transform, title, text);
    }
    #endregion

    #region ■■■■■ 팝업 종료 루틴 ■■■■■
    public void Close()
    {
        if (m_UI_SATATE != UI_STATE.READY_TOUCH)
        {
            return;
        }

        m_UI_SATATE = UI_STATE.CLOSE_ANI;
        this.GetComponent<UIPlayTween>().Play(true);
        Debug.Log("상점라이트 닫기 요청");
    }

    /// <summary>
    /// 종료 애니 마치면 호출
    /// </summary>
    public void Closed()
    {
        if (m_sprite_shadow.GetComponent<UISprite>().alpha < 0.1f)
        {
            G.EventSystem.UnregisterListenerAll(this);

            if (SceneManager.GetActiveScene().name == "GameScene" && Singleton<BallManager>.Instance.gameState == (int)GlobalDefines.g_GameState.POPUP)
            {
                Singleton<BallManager>.Instance.gameState = Singleton<PlayerManager>.Instance.shopState;
                transform.parent.SendMessage("CallBack", "ok_상점종료");
            }

            m_UI_SATATE = UI_STATE.CLOSED;
            Destroy(this.gameObject);
        }
    }
    #endregion
}
